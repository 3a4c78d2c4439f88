/*
 * Design-time support for the menu bar control: it reports the bar's menu items as associated
 * components, narrows the resize handles when the bar is auto-sized, and adds a smart-tag panel
 * with the Dock property and a command that opens the menu editor. The action list collection is
 * built on first request and then cached. The panel's Dock entry reads and writes the component
 * through its property descriptor.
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
	/// Summary description for MenuBarDesigner.
	/// </summary>
	class MenuBarDesigner : ControlDesigner
	{
		public MenuBarDesigner()
		{
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Makes the resize handles depend on the control's AutoSize value.
			this.AutoResizeHandles = true;
		}

		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				MenuBar menubar = Control as MenuBar;
				// A control that is not a MenuBar yields null, so no components are associated.
				if (menubar != null)
					return menubar.MenuItems;
				return null;
			}
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				IComponent component = this.Component;
				SelectionRules selectionRules = base.SelectionRules;
				PropertyDescriptor dockProperty = TypeDescriptor.GetProperties(component)["Dock"];
				PropertyDescriptor autoSizeProperty = TypeDescriptor.GetProperties(component)["AutoSize"];

				// The narrowing applies only when both properties exist and AutoSize is true, so a
				// bar with AutoSize off keeps every rule from the base; the masks only clear bits,
				// so a rule the base did not grant is never added.
				if (	(dockProperty != null) && 
						(autoSizeProperty != null) && 
						(bool)autoSizeProperty.GetValue(component)
					)
				{
					DockStyle dock = (DockStyle)dockProperty.GetValue(component);
					// allow to resize the bar until docked.
					selectionRules &= SelectionRules.Moveable | SelectionRules.Visible |
						SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
					// Any dock value other than None also drops the left and right sizing bits,
					// e.g. Dock=Top with AutoSize on leaves only Moveable, Visible and Locked.
					if (dock != DockStyle.None)
					{
						// locked with docking.
						selectionRules &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked;
					}
				}
				return selectionRules;
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// True only when BorderStyle is None, with Solid passed as the fallback, so the
			// design-time outline appears only for a bar without a border of its own.
			return DesignerUtils.ReadProperty<BorderStyle>(Component, "BorderStyle", BorderStyle.Solid) == BorderStyle.None;
		}


		DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once: the base collection is extended with this designer's list, and the
				// same instance is returned afterwards.
				if (actionLists == null)
				{
					actionLists = base.ActionLists;
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Provides the ActionList for helping to edit menu bar items. 
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			private MenuBarDesigner owner;

			public ActionList(MenuBarDesigner designer) : base(designer.Component)
			{
				this.owner = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("Dock", SR.GetString("DockDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlDockDescr")));
				// The method item is bound by name to EditMenu below, and the true flag also lists
				// it as a designer verb.
				items.Add(new DesignerActionMethodItem(this, "EditMenu", SR.GetString("EditMenu"), true));

				return items;
			}

			public DockStyle Dock
			{
				get
				{
					return (DockStyle)TypeDescriptor.GetProperties(this.Component)["Dock"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["Dock"].SetValue(this.Component, value);
				}
			}

			public void EditMenu()
			{
				MenuBar menubar = (MenuBar)this.Component;

				// Opens the editor on the bar's Menu object and passes the bar's site.
				MenuEditor me = new MenuEditor(menubar.Menu, menubar.Site);
				me.Show();
			}
		}
	}
}
