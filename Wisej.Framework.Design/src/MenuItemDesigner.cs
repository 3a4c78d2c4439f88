/*
 * Designer that reports a component's MenuItems as its associated components when the component is
 * a Menu, and null otherwise.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	class MenuItemDesigner : ComponentDesigner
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
	}
}
