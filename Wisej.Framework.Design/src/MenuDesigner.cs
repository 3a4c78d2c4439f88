/*
 * Designer for a menu component that exposes its MenuItems as associated components and shows a
 * smart-tag panel with a single command that opens the menu editor.
 */
using System.ComponentModel.Design;
using System.Collections;
using System.ComponentModel;

using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Summary description for Designer.
	/// </summary>
	class MenuDesigner : ComponentDesigner
	{
		public override ICollection AssociatedComponents
		{
			get
			{
				Menu menu = Component as Menu;
				if (menu != null)
					return menu.MenuItems;
				return null;
			}
		}

		DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					// Starts from an empty collection rather than the base's, so this list is the
					// only one offered; it is created once and cached.
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}

				return actionLists;
			}
		}


		/// <summary>
		/// Provides the ActionList for helping with menu items. 
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			private MenuDesigner owner;

			public ActionList(MenuDesigner designer) : base(designer.Component)
			{
				this.owner = designer;
			}

			public override bool AutoShow
			{
				get
				{
					// Returning true makes the panel open on its own when created; the setter only
					// forwards to the base, which this getter ignores.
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
				items.Add(new DesignerActionMethodItem(this, "EditMenu", SR.GetString("EditMenu"), true));

				return items;
			}

			public void EditMenu()
			{
				// No site is passed here, unlike the menu bar's command, which passes the bar's
				// site.
				MenuEditor me = new MenuEditor(this.Component, null);
				me.Show();
			}
		}
	}
}
