/*
 * Base designer for up-down controls: it enables automatic resize handles, limits sizing to left
 * and right when AutoSize is on, adds a text-baseline snap line, and clears Text on newly created
 * components. Its smart-tag panel, which opens by itself, shows AutoSize and the two alignment
 * settings. A derived designer can override ActionLists and build on the nested list's items, as
 * NumericUpDownDesigner does. Most property access goes through descriptors, so only properties
 * the component exposes are used.
 */
using System.Windows.Forms.Design;
using Wisej.Web.Design;
using System.Windows.Forms;
using SR = Wisej.Base.SR;
using Wisej.Core.Design;
using Wisej.Design;
using System.ComponentModel;
using Wisej.Base;
using System.ComponentModel.Design;
using System.Design;
using System.Drawing;
using System.Windows.Forms.Design.Behavior;
using System.Collections.Generic;
using System.Collections;

namespace Wisej.Web.Design
{
	/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner"]/*' />
	internal class UpDownBaseDesigner : Wisej.Core.Design.ControlDesigner
	{
		/// <summary>
		/// Filled on the first ActionLists read; a subclass that overrides ActionLists never fills
		/// it.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.UpDownBaseDesigner"]/*' />
		public UpDownBaseDesigner() : base()
		{
			this.AutoResizeHandles = true;
		}

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionLists"]/*' />
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.SelectionRules"]/*' />
		public override SelectionRules SelectionRules
		{
			get
			{
				var component = Component;

				var r = base.SelectionRules;
				// Every edge is made sizeable first, and the AutoSize mask then removes top and
				// bottom.
				r |= SelectionRules.AllSizeable;

				// Example: AutoSize true leaves move, visible, locked, left and right, so only the
				// width can be dragged.
				if (DesignerUtils.ReadProperty<bool>(component, "AutoSize", true))
				{
					r &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
				}

				return r;
			}
		}

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.SnapLines"]/*' />
		public override IList SnapLines
		{
			get
			{
				// The base list is cast to ArrayList and the baseline line is appended to it.
				ArrayList snapLines = (ArrayList)base.SnapLines;

				// The baseline starts from text measured as top-left aligned and is then adjusted
				// for the border.
				int textBaseline = DesignerUtils.GetTextBaseline(Control, ContentAlignment.TopLeft);
				// Solid is used when the component exposes no BorderStyle property.
				BorderStyle borderStyle = BorderStyle.Solid;

				PropertyDescriptor borderStyleProperty = TypeDescriptor.GetProperties(Component)["BorderStyle"];
				if (borderStyleProperty != null)
				{
					borderStyle = (BorderStyle)borderStyleProperty.GetValue(Component);
				}

				// No border moves the line up one pixel, any other style moves it down two.
				// Example: a measured 13 becomes 12 with None and 15 with Solid.
				textBaseline = borderStyle == BorderStyle.None ? textBaseline - 1 : textBaseline + 2;

				snapLines.Add(new SnapLine(System.Windows.Forms.Design.Behavior.SnapLineType.Baseline, textBaseline, SnapLinePriority.Medium));

				return snapLines;
			}
		}

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.InitializeNewComponent"]/*' />
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			// Text is cleared only for a writable, browsable string Text property; otherwise it is
			// left as base initialization set it.
			PropertyDescriptor textProperty = TypeDescriptor.GetProperties(Component)["Text"];
			if ((textProperty != null) &&
					(textProperty.PropertyType == typeof(string)) &&
					(!textProperty.IsReadOnly) && (textProperty.IsBrowsable))
			{
				textProperty.SetValue(Component, "");
			}
		}

		/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList"]/*' />
		internal class ActionList : DesignerActionList
		{
			public ActionList(UpDownBaseDesigner designer) : base(designer.Component) { }

			/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList.AutoShow"]/*' />
			public override bool AutoShow
			{
				// Always reports true so the panel opens by itself; the setter's value is stored
				// in the base but ignored by this getter.
				get { return true; }
				set { base.AutoShow = value; }
			}

			/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// Two of the display names are literal strings with spaces, not resource lookups;
				// the member names must still match the wrapper properties.
				return new DesignerActionItemCollection() {
					new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("UpDownAlign", "UpDown Alignment", SR.GetString("CatAppearance"), SR.GetString("UpDownBaseAlignmentDescr")),
					new DesignerActionPropertyItem("TextAlign", "Text Alignment", SR.GetString("CatAppearance"), SR.GetString("UpDownBaseTextAlignDescr")),
				};
			}

			/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList.AutoSize"]/*' />
			public bool AutoSize
			{
				get { return DesignerUtils.ReadProperty<bool>(Component, "AutoSize"); }
				// Goes through DesignerUtils, and the getter reads without the third argument that
				// SelectionRules passes.
				set { DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value); }
			}

			/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList.TextAlign"]/*' />
			public HorizontalAlignment TextAlign
			{
				get
				{
					PropertyDescriptor textAlignProperty = TypeDescriptor.GetProperties(Component)["TextAlign"];
					// The value is unboxed as HorizontalAlignment.
					return (HorizontalAlignment)textAlignProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor textAlignProperty = TypeDescriptor.GetProperties(Component)["TextAlign"];
					// Written through the descriptor so the design environment registers the
					// change.
					textAlignProperty.SetValue(Component, value);
				}
			}

			/// <include file='doc\UpDownBaseDesigner.uex' path='docs/doc[@for="UpDownBaseDesigner.ActionList.UpDownAlign"]/*' />
			public LeftRightAlignment UpDownAlign
			{
				get
				{
					PropertyDescriptor updownAlignProperty = TypeDescriptor.GetProperties(Component)["UpDownAlign"];
					// The value is unboxed as LeftRightAlignment.
					return (LeftRightAlignment)updownAlignProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor updownAlignProperty = TypeDescriptor.GetProperties(Component)["UpDownAlign"];
					// Written through the descriptor, as TextAlign is.
					updownAlignProperty.SetValue(Component, value);
				}
			}
		}
	}
}
