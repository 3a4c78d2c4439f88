using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines values for specifying how the width of a column is adjusted.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewAutoSizeColumnMode {
		NotSet = 0,
		None = 1,
		ColumnHeader = 2,
		AllCellsExceptHeader = 4,
		AllCells = 6,
		DisplayedCellsExceptHeader = 8,
		DisplayedCells = 10,
		Fill = 16,
	}
}
