/*
 * Designs the ToolBar control: it enables automatic resize handles, reports the toolbar's Buttons
 * as its associated components, narrows the sizing handles when AutoSize is on, and offers a
 * smart-tag panel. The panel binds AutoSize and Dock items to wrapper properties on the nested
 * list and adds a link that opens the editor for the Buttons collection. The SelectionRules getter
 * and the Dock wrapper read the component through property descriptors, so only properties the
 * component actually exposes affect the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Design;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;
using SR = Wisej.Base.SR;

namespace Wisej.Web.Design
{
	/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner"]/*' />
	internal class ToolBarDesigner : Wisej.Core.Design.ControlDesigner
	{
		/// <summary>
		/// Created on the first ActionLists read and reused afterwards.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.Initialize"]/*' />
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AutoResizeHandles = true;
		}

		/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.AssociatedComponents"]/*' />
		public override ICollection AssociatedComponents
		{
			get
			{
				// Returning the Buttons collection makes designer operations on associated
				// components, such as copying, include the buttons; a non-ToolBar component falls
				// back to the base set.
				var toolbar = Control as ToolBar;
				if (toolbar != null)
					return toolbar.Buttons;
				else
					return base.AssociatedComponents;
			}
		}

		/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.SelectionRules"]/*' />
		public override SelectionRules SelectionRules
		{
			get
			{
				var component = Component;

				var r = base.SelectionRules;

				var dockPropertyDescriptor = TypeDescriptor.GetProperties(component)["Dock"];
				var autoSizeProperty = TypeDescriptor.GetProperties(component)["AutoSize"];
				// Handles are narrowed only when both descriptors exist and AutoSize is true;
				// otherwise the base rules are returned unchanged.
				if ((dockPropertyDescriptor != null) && (autoSizeProperty != null) && (bool)autoSizeProperty.GetValue(component))
				{
					DockStyle dockStyle = (DockStyle)dockPropertyDescriptor.GetValue(component);
					// Masking drops top and bottom sizing, so with AutoSize on only the width can
					// be dragged.
					r &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;

					// A docked toolbar loses left and right sizing too. Example: AutoSize true and
					// Dock Top leaves only move, visible and locked, so no sizing handles show.
					if (dockStyle != DockStyle.None)
						r &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked;
				}

				return r;
			}
		}

		/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionLists"]/*' />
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

		/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionList"]/*' />
		internal class ActionList : DesignerActionList
		{
			public ActionList(ToolBarDesigner designer) : base(designer.Component) { }

			/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// A fresh collection is built on each call; the final true also exposes
				// EditButtons as a designer verb alongside the panel link.
				return new DesignerActionItemCollection() {
					new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("Dock", "Dock", SR.GetString("CatLayout"), SR.GetString("ControlDockDescr")),
					new DesignerActionMethodItem(this, "EditButtons", SR.GetString("ToolBarEditButtons"), true)
				};
			}

			/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionList.AutoSize"]/*' />
			public bool AutoSize
			{
				// The panel item named AutoSize binds to this wrapper by member name, so renaming
				// either side breaks the link.
				get { return DesignerUtils.ReadProperty<bool>(Component, "AutoSize"); }
				set { DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value); }
			}

			/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionList.Dock"]/*' />
			public DockStyle Dock
			{
				get
				{
					var dockPropertyDescriptor = TypeDescriptor.GetProperties(Component)["Dock"];
					// The descriptor value is unboxed as DockStyle.
					return (DockStyle)dockPropertyDescriptor.GetValue(Component);
				}
				set
				{
					var dockPropertyDescriptor = TypeDescriptor.GetProperties(Component)["Dock"];
					// Set through the descriptor so the design environment sees the change.
					dockPropertyDescriptor.SetValue(Component, value);
				}
			}

			/// <include file='doc\ToolBarDesigner.uex' path='docs/doc[@for="ToolBarDesigner.ActionList.EditButtons"]/*' />
			public void EditButtons()
			{
				// Opens the editor registered for the component's Buttons property.
				DesignerUtils.EditValue(Component, "Buttons");
			}

		}
	}
}
