using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Describes how cells of a <see cref="DataGridView"/> control can be selected.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewSelectionMode {
		CellSelect = 0,
		FullRowSelect = 1,
		FullColumnSelect = 2,
		RowHeaderSelect = 3,
		ColumnHeaderSelect = 4,
	}
}
