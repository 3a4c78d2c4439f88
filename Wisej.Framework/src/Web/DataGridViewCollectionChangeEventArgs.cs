using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the CollectionChanged event of the <see cref="DataGridViewRowCollection"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCollectionChangeEventArgs : CollectionChangeEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCollectionChangeEventArgs"/> class.
		/// </summary>
		/// <param name="action">The action that changed the collection.</param>
		/// <param name="element">The element that changed, or null.</param>
		/// <param name="recreateNewRow">Whether the collection was cleared and the new row must be recreated.</param>
		public DataGridViewCollectionChangeEventArgs(CollectionChangeAction action, object element, bool recreateNewRow)
			: base(action, element) {
			this.RecreateNewRow = recreateNewRow;
		}

		/// <summary>
		/// Gets whether the new row of the <see cref="DataGridView"/> must be recreated.
		/// </summary>
		public bool RecreateNewRow { get; private set; }
	}
}
