using System.Windows.Forms;

namespace Wisej.Design {
	using Wisej.Web;

	/// <summary>
	/// Defines an editor for the DesktopTaskBar.Items collection.
	///</summary>
	class DesktopTaskBarItemCollectionEditor : CollectionEditorBase<DesktopTaskBarItem, DesktopTaskBarItemCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public DesktopTaskBarItemCollectionEditor()
			:base() {

		}
	}

	/// <summary>
	/// Defines an editor for the StatusBarPanel collection.
	///</summary>
	class StatusBarPanelCollectionEditor : CollectionEditorBase<StatusBarPanel, StatusBar.StatusBarPanelCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public StatusBarPanelCollectionEditor()
			:base() {

		}
	}

}
