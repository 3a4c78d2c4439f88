using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies what happens to the selection when the rows of a <see cref="DataGridView"/> are sorted.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewSortSelectionMode {
		/// <summary>
		/// The selection stays at the same positions while the rows move under it.
		/// </summary>
		KeepPosition = 0,
		/// <summary>
		/// The selection follows the rows to their new positions.
		/// </summary>
		UpdatePosition = 1,
	}
}
