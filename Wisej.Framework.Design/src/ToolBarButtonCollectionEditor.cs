using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Design {
	using Wisej.Web;
	/// <summary>
	/// Defines an editor for the ToolBar.Buttons collection.
	/// </summary>
	class ToolBarButtonCollectionEditor : CollectionEditorBase<ToolBarButton, ToolBar.ToolBarButtonCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public ToolBarButtonCollectionEditor()
			: base() {

		}
	}

}
