using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design {	
	/// <summary>
	/// Defines an editor for the Menu.MenuItems collection.
	/// </summary>
	class MenuItemCollectionEditor : CollectionEditorBase<MenuItem, Menu.MenuItemCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public MenuItemCollectionEditor()
			: base() {

		}
	}
}
