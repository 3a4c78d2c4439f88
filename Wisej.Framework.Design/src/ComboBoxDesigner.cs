/*
 * Designs ComboBox controls. It limits resizing according to AutoSize and DropDownStyle, adds a
 * text baseline snap line, starts new instances with empty Text, and shows a data-binding
 * smart-tag list followed by the combo's own list. SelectionRules reads AutoSize and DropDownStyle
 * through DesignerUtils with fallbacks, so a component lacking them still gets rules. The nested
 * ActionList creates its items on every request and offers Sorted only while no DataSource is set,
 * so the panel reflects the current binding.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a designer for the ComboBox class.
	/// </summary>
	internal class ComboBoxDesigner : ControlDesigner
	{
		/// <summary>
		/// Built on the first read of ActionLists and reused afterwards.
		/// </summary>
		DesignerActionListCollection actionLists;

		public ComboBoxDesigner()
		{
			this.AutoResizeHandles = true;
		}

		ComboBox ComboBox
		{
			get { return (ComboBox)this.Control; }
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					// The data-binding list is added before the combo's own list, so its entries
					// come first.
					this.actionLists.Add(new ListControlDataActionList(this));
					this.actionLists.Add(new ComboBoxDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				var component = this.Component;

				// Starts fully sizable; the mask below can only remove handles.
				var selectionRules = base.SelectionRules | SelectionRules.AllSizeable;

				// A missing AutoSize counts as true and a missing DropDownStyle as DropDown, so
				// such a component gets the restricted rules.
				bool autoSize = DesignerUtils.ReadProperty<bool>(component, "AutoSize", true);
				ComboBoxStyle style = DesignerUtils.ReadProperty<ComboBoxStyle>(component, "DropDownStyle", ComboBoxStyle.DropDown);

				// With AutoSize on and a DropDown or DropDownList style, the top and bottom
				// handles are masked out, leaving moving and horizontal resizing. For example,
				// AutoSize true with Simple, or AutoSize false with DropDown, keeps all edges
				// sizable.
				if (autoSize && (style == ComboBoxStyle.DropDown || style == ComboBoxStyle.DropDownList))
				{
					selectionRules &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
				}

				return selectionRules;
			}
		}

		public override IList SnapLines
		{
			get
			{
				ArrayList snapLines = base.SnapLines as ArrayList;
				// The baseline is measured as for top-left text and then shifted down 3 pixels; a
				// raw baseline of 12 gives a snap line at 15.
				var textBaseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.TopLeft);
				textBaseline += 3;
				snapLines.Add(new SnapLine(SnapLineType.Baseline, textBaseline, SnapLinePriority.Medium));

				return snapLines;
			}
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Must run first so that the clearing below overwrites whatever Text the base
			// assigned.
			base.InitializeNewComponent(defaultValues);

			// clears the designer created Text in the ComboBox.
			var textProperty = TypeDescriptor.GetProperties(this.Component)["Text"];
			// Text is cleared only when it is a writable, browsable string property; otherwise the
			// value set by the base is kept.
			if (textProperty != null && textProperty.PropertyType == typeof(string) && !textProperty.IsReadOnly && textProperty.IsBrowsable)
			{
				textProperty.SetValue(this.Component, "");
			}
		}

		internal class ActionList : DesignerActionList
		{
			public ActionList(ComboBoxDesigner designer)
				: base(designer.Component)
			{

			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The cast assumes a Wisej ListControl; its DataSource decides whether Sorted is
				// offered.
				var control = ((Wisej.Web.ListControl)this.Component);

				DesignerActionItemCollection items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("AutoSize", SR.GetString("AutoSizeDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")));
				items.Add(new DesignerActionPropertyItem("AllowHtml", SR.GetString("AllowHtmlDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.AllowHtmlDescr)));

				// Sorting is offered only for unbound lists; once DataSource is set, the entry
				// disappears the next time the panel asks for items.
				if (control.DataSource == null)
				{
					items.Add(new DesignerActionPropertyItem("Sorted", SR.GetString("SortedDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ComboBoxSortedDescr")));

				}

				// The Label entry binds to the Label wrapper below, not directly to a component
				// property of that name.
				items.Add(new DesignerActionPropertyItem("Label", SR.GetString("LabelDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.LabelWrapperDescr)));
				items.Add(new DesignerActionPropertyItem("DropDownStyle", SR.GetString("DropDownStyleDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ComboBoxStyleDescr")));
				items.Add(new DesignerActionPropertyItem("Watermark", SR.GetString("WatermarkDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.ControlWatermarkDescr)));
				return items;
			}

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false);
				}

				set
				{
					DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value);
				}
			}

			public bool Sorted
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(this.Component)["Sorted"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["Sorted"].SetValue(this.Component, value);
				}
			}

			public bool AllowHtml
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowHtml"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["AllowHtml"].SetValue(this.Component, value);
				}
			}

			public string Label
			{
				get
				{
					// The panel shows this as Label, but the value is stored in the component's
					// LabelText property.
					return (string)TypeDescriptor.GetProperties(this.Component)["LabelText"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["LabelText"].SetValue(this.Component, value);
				}
			}

			public ComboBoxStyle DropDownStyle
			{
				get
				{
					return (ComboBoxStyle)TypeDescriptor.GetProperties(this.Component)["DropDownStyle"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["DropDownStyle"].SetValue(this.Component, value);
				}
			}

			public string Watermark
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(this.Component)["Watermark"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["Watermark"].SetValue(this.Component, value);
				}
			}
		}
	}
}
