/*
 * Designs the DateTimePicker. A smart-tag list edits AutoSize, label, value, format and date
 * range. While AutoSize is on, the selection rules block vertical sizing, and a baseline snap line
 * is added to the base lines.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	internal class DateTimePickerDesigner : ControlDesigner
	{
		/// <summary>
		/// Properties go through the component's descriptors or DesignerUtils, so edits take the
		/// same route as the property grid; Label maps to the LabelText property.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}
			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(base.Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(base.Component, "AutoSize", value);
				}
			}
			public string Label
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(base.Component)["LabelText"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["LabelText"].SetValue(base.Component, value);
				}
			}
			public System.DateTime Value
			{
				get
				{
					return (System.DateTime)TypeDescriptor.GetProperties(base.Component)["Value"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["Value"].SetValue(base.Component, value);
				}
			}
			public DateTimePickerFormat Format
			{
				get
				{
					return (DateTimePickerFormat)TypeDescriptor.GetProperties(base.Component)["Format"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["Format"].SetValue(base.Component, value);
				}
			}
			public System.DateTime MinDate
			{
				get
				{
					return (System.DateTime)TypeDescriptor.GetProperties(base.Component)["MinDate"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["MinDate"].SetValue(base.Component, value);
				}
			}
			public System.DateTime MaxDate
			{
				get
				{
					return (System.DateTime)TypeDescriptor.GetProperties(base.Component)["MaxDate"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["MaxDate"].SetValue(base.Component, value);
				}
			}
			public ActionList(DateTimePickerDesigner designer) : base(designer.Component)
			{
			}
			
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				return new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("AutoSize", SR.GetString("AutoSizeDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("Label", SR.GetString("LabelDisplayName"), SR.GetString("CatAppearance"), SR.GetString("LabelWrapperDescr")),
					new DesignerActionPropertyItem("Value", SR.GetString("ValueDisplayName"), SR.GetString("CatAppearance"), SR.GetString("DateTimePickerValueDescr")),
					new DesignerActionPropertyItem("Format", SR.GetString("FormatDisplayName"), SR.GetString("CatAppearance"), SR.GetString("DateTimePickerFormatDescr")),
					new DesignerActionPropertyItem("MinDate", SR.GetString("MinDateDisplayName"), SR.GetString("CatBehavior"), SR.GetString("DateTimePickerMinDateDescr")),
					new DesignerActionPropertyItem("MaxDate", SR.GetString("MaxDateDisplayName"), SR.GetString("CatBehavior"), SR.GetString("DateTimePickerMaxDateDescr"))
				};
			}
		}
		private DesignerActionListCollection actionLists;
		public override SelectionRules SelectionRules
		{
			get
			{
				IComponent component = base.Component;
				// AutoSize counts as true if it cannot be read; when it is on, the mask drops the
				// top and bottom handles so only the width can be dragged.
				SelectionRules selectionRules = base.SelectionRules | SelectionRules.AllSizeable;
				if (DesignerUtils.ReadProperty(component, "AutoSize", true))
				{
					selectionRules &= (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
				}
				return selectionRules;
			}
		}
		public override IList SnapLines
		{
			get
			{
				// The baseline is measured for middle-left text and moved down 2 pixels; e.g. a
				// measured 13 places the snap line at 15.
				ArrayList arrayList = base.SnapLines as ArrayList;
				int textBaseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.MiddleLeft);
				textBaseline += 2;
				arrayList.Add(new SnapLine(SnapLineType.Baseline, textBaseline, SnapLinePriority.Medium));
				return arrayList;
			}
		}
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once: the base lists, then this picker's list.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new DateTimePickerDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}

		public DateTimePickerDesigner()
		{
			base.AutoResizeHandles = true;
		}
	}
}
