using System.Windows.Forms;
using System.ComponentModel.Design;
using Wisej.Base;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design {
	/// <summary>
	/// Defines an editor for the ListView.Columns collection.
	/// </summary>
	class ColumnHeaderCollectionEditor : CollectionEditorBase<ColumnHeader, ListView.ColumnHeaderCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public ColumnHeaderCollectionEditor()
			: base() {
		}
	}
}
