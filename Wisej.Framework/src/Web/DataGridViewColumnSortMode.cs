using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines how a <see cref="DataGridView"/> column can be sorted by the user.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewColumnSortMode {
		/// <summary>
		/// The column inherits the sort mode of the <see cref="DataGridView"/>.
		/// </summary>
		NotSet = 0,
		NotSortable = 1,
		Automatic = 2,
		Programmatic = 3,
	}
}
