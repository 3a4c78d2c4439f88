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
	/// <summary>
	/// Provides a customized designer for the UpDown controls.
	/// </summary>
	internal class UpDownBaseDesigner : ControlDesigner
	{
		#region List class

		/// <summary>
		/// Defines SmartTag verbs.
		/// </summary>
		internal class ActionList : DesignerActionList
		{

			/// <summary>
			/// Initializes a new instance of ActionList class.
			/// </summary>
			/// <param name="designer"></param>
			public ActionList(UpDownBaseDesigner designer)
				: base(designer.Component) { }

			/// <summary>
			/// Forcing true makes the smart-tag panel open by itself when the control is dropped on
			/// the form; the setter still forwards to the base.
			/// </summary>
			[DefaultValue(true)]
			public override bool AutoShow
			{
				get { return true; }
				set { base.AutoShow = value; }
			}

			/// <summary>
			/// Returns the collection of <see cref="DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>A <see cref="DesignerActionItemCollection"/> containing
			/// the <see cref="DesignerActionItem"/> objects in the list.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("AutoSize",SR.GetString("AutoSizeDisplayName"),
						SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),

					new DesignerActionPropertyItem("Label",SR.GetString("LabelDisplayName"),
						SR.GetString("CatAppearance"), SR.GetString("LabelWrapperDescr")),

					new DesignerActionPropertyItem("UpDownAlign",SR.GetString("UpDownAlignDisplayName"),
						SR.GetString("CatAppearance"), SR.GetString("UpDownBaseAlignmentDescr")),

					new DesignerActionPropertyItem("TextAlign", SR.GetString("TextAlignDisplayName"),
						SR.GetString("CatAppearance"), SR.GetString("UpDownBaseTextAlignDescr")),
				};
				return items;
			}

			public bool AutoSize
			{
				// When the component has no AutoSize property, this reads as false.
				get { return DesignerUtils.ReadProperty(this.Component, "AutoSize", false); }
				set { DesignerUtils.WriteProperty(this.Component, "AutoSize", value); }
			}

			public string Label
			{
				// The panel item is named "Label" but it edits the component's "LabelText"
				// property.
				get { return (string)TypeDescriptor.GetProperties(this.Component)["LabelText"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["LabelText"].SetValue(this.Component, value); }
			}

			public HorizontalAlignment TextAlign
			{
				get { return (HorizontalAlignment)TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value); }
			}

			public HorizontalAlignment UpDownAlign
			{
				get { return (HorizontalAlignment)TypeDescriptor.GetProperties(this.Component)["UpDownAlign"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["UpDownAlign"].SetValue(this.Component, value); }
			}
		}

		#endregion

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Initializes a new instance of UpDownBaseDesigner class.
		/// </summary>
		public UpDownBaseDesigner()
		{
			this.AutoResizeHandles = true;
		}

		/// <summary>
		/// Gets the design-time action lists supported by the component associated with the 
		/// System.Windows.Forms.Design.ComponentDesigner.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new UpDownBaseDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Gets the set of rules that determine how the control can be moved or resized.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get
			{
				var component = this.Component;
				// Starts from every sizing direction and may narrow them below.
				var rules = base.SelectionRules | SelectionRules.AllSizeable;
				// When no AutoSize property exists, this defaults to true, so such a control is
				// treated as auto-sized and loses vertical resizing.
				if (DesignerUtils.ReadProperty(component, "AutoSize", true))
				{
					// Auto-sized height follows the content, so only the top and bottom grips are
					// dropped; move, lock and horizontal sizing stay.
					rules = rules & (SelectionRules.Moveable | SelectionRules.Visible |
						SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
				}
				return rules;
			}
		}

		/// <summary>
		/// Gets a collection of SnapLine objects representing the SnapLines that are provided by the System.ComponentModel.Design.ComponentDesigner.
		/// </summary>
		public override IList SnapLines
		{
			get
			{
				// The base list is cast to ArrayList so that the baseline can be added to it.
				ArrayList snapLines = (ArrayList)base.SnapLines;
				int baseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.TopLeft); 
				// With no BorderStyle property, the offset for a bordered control is used.
				BorderStyle borderStyle = BorderStyle.FixedSingle;
				PropertyDescriptor borderProp = TypeDescriptor.GetProperties(this.Component)["BorderStyle"];
				if (borderProp != null)
				{
					borderStyle = (BorderStyle)borderProp.GetValue(this.Component);
				}
				// The offset depends on the border: -1 without one and +2 with one. For example, a
				// measured baseline of 13 snaps at 12 with no border and at 15 with a border.
				baseline = (borderStyle == BorderStyle.None) ? baseline - 1 : baseline + 2;
				snapLines.Add(new SnapLine(SnapLineType.Baseline, baseline, SnapLinePriority.Medium));
				return snapLines;
			}
		}

		/// <summary>
		/// Initializes this designer with the specified component and all 
		/// default values.
		/// </summary>
		/// <param name="defaultValues"></param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			// empty out the text.
			PropertyDescriptor textProp = TypeDescriptor.GetProperties(this.Component)["Text"];
			// Text is cleared only if it is a browsable, writable string property. This way the
			// text the designer assigns by default does not show in a new spin box.
			if (textProp != null && textProp.PropertyType == typeof(string) && !textProp.IsReadOnly && textProp.IsBrowsable)
			{
				textProp.SetValue(this.Component, "");
			}
		}
	}
}
