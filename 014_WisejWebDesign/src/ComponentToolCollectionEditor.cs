namespace Wisej.Web.Design {

	/// <summary>
	/// Defines an editor for the ComponentTool collection.
	///</summary>
	class ComponentToolCollectionEditor : CollectionEditorBase<ComponentTool, ComponentToolCollection> {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public ComponentToolCollectionEditor()
			: base() {

		}
	}
}
