/*
 * Design-time support for the panel control: a collapsed panel loses the resize handles along its
 * collapsed axis, a new panel gets empty text, the border outline is drawn only when the panel has
 * none of its own, and a smart-tag panel exposes Collapsed, BorderStyle and Dock. The action list
 * collection is built on first request and cached. Toggling Collapsed from the panel changes what
 * the SelectionRules getter returns.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Summary description for PanelDesigner.
	/// </summary>
	public class PanelDesigner : ScrollableControlDesigner
	{
		public PanelDesigner()
		{
			// Makes the resize handles depend on the control's AutoSize value.
			this.AutoResizeHandles = true;
		}
		DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the <see cref="DesignerActionListCollection"/> supported by the designer.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					// Created once by adding this list to the base collection; later calls reuse
					// it.
					actionLists = base.ActionLists;
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				IComponent component = this.Component;
				SelectionRules selectionRules = base.SelectionRules;

				// Only a collapsed panel is restricted, and an expanded one keeps the base rules;
				// the masks can only remove bits the base granted.
				if (DesignerUtils.ReadProperty<bool>(component, "Collapsed", false))
				{
					// restrict the resizable sides while in collapsed state.
					HeaderPosition tcs = DesignerUtils.ReadProperty<HeaderPosition>(component, "CollapseSide", HeaderPosition.Left);
					// Left is passed as the fallback for CollapseSide; for example, a collapsed
					// panel with CollapseSide Top keeps only left and right sizing, and a value
					// outside the four cases leaves the rules unchanged.
					switch (tcs)
					{
						case HeaderPosition.Left:
						case HeaderPosition.Right:
							// Collapsed to a left or right side, the width is the header's, so only
							// vertical resizing is kept.
							selectionRules &= SelectionRules.Moveable | SelectionRules.Visible |
								SelectionRules.Locked | SelectionRules.TopSizeable | SelectionRules.BottomSizeable;
							break;
						case HeaderPosition.Bottom:
						case HeaderPosition.Top:
							// Collapsed to the top or bottom, the height is the header's, so only
							// horizontal resizing is kept.
							selectionRules &= SelectionRules.Moveable | SelectionRules.Visible |
								SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
							break;
					}
				}
				return selectionRules;
			}
		}

		public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
		{
			// make sure the Panel has 
			// no text.
			base.InitializeNewComponent(defaultValues);
			// The base initialization runs first, so any text it assigned is replaced by an empty
			// string.
			PropertyDescriptor prop = TypeDescriptor.GetProperties(this.Component)["Text"];
			// Text is written only when it is a string property that is writable and browsable;
			// otherwise it is left as it is.
			if (prop != null && prop.PropertyType == typeof(string) && !prop.IsReadOnly && prop.IsBrowsable)
			{
				prop.SetValue(this.Component, "");
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// True only when BorderStyle is None, with Solid passed as the fallback, which gives
			// borderless panels a design-time outline.
			return DesignerUtils.ReadProperty<BorderStyle>(Component, "BorderStyle", BorderStyle.Solid) == BorderStyle.None;
		}

		/// <summary>
		/// Provides the ActionList for the panel designer. 
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			public ActionList(PanelDesigner designer) : base(designer.Component)
			{
			}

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

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// Each item is bound by name to the same-named property below.
				items.Add(new DesignerActionPropertyItem("Collapsed", SR.GetString("CollapsedDisplayName"), SR.GetString("CatAppearance"), SR.GetString("PanelCollapsedDescr")));
				items.Add(new DesignerActionPropertyItem("BorderStyle", SR.GetString("BorderStyleDisplayName"), SR.GetString("CatAppearance"), SR.GetString("PanelBorderStyleDescr")));
				items.Add(new DesignerActionPropertyItem("Dock", SR.GetString("DockDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlDockDescr")));

				return items;
			}

			public BorderStyle BorderStyle
			{
				get
				{
					// None is the fallback here, while ShouldDrawBorder passes Solid.
					return DesignerUtils.ReadProperty<BorderStyle>(this.Component, "BorderStyle", BorderStyle.None);
				}
				set
				{
					DesignerUtils.WriteProperty<BorderStyle>(this.Component, "BorderStyle", value);
				}
			}

			public DockStyle Dock
			{
				get
				{
					return DesignerUtils.ReadProperty<DockStyle>(this.Component, "Dock", DockStyle.None);
				}
				set
				{
					DesignerUtils.WriteProperty<DockStyle>(this.Component, "Dock", value);
				}
			}

			public bool Collapsed
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(this.Component, "Collapsed", false);
				}
				set
				{
					// Writing Collapsed changes the result of the SelectionRules getter above.
					DesignerUtils.WriteProperty<bool>(this.Component, "Collapsed", value);
				}
			}
		}
	}
}
