using System;
using System.CodeDom;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Web;
using MenuItem = Wisej.Web.MenuItem;

namespace Wisej.Design
{
	/// <summary>
	///  Collection editor for the menu items of a menu.
	/// </summary>
	internal class MenuItemCollectionEditor : CollectionEditorBase<MenuItem, Wisej.Web.Menu.MenuItemCollection>
	{
		protected override Type[] CreateNewItemTypes()
		{
			// add the MenuItem type first.
			var types = base.CreateNewItemTypes();
			// Swap MenuItem into slot 0 so the Add button creates a plain menu item by default.
			// The type it displaces takes MenuItem's old slot.
			var index = Array.IndexOf(types, typeof(MenuItem));
			// Zero means MenuItem is already first and -1 means it is absent. Both leave the array
			// unchanged.
			if (index > 0)
			{
				var type = types[0];
				types[0] = types[index];
				types[index] = type;
			}

			return types;
		}
	}
}
