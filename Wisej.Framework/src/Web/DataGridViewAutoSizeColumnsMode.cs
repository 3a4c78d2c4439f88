using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines values for specifying how the widths of the columns are adjusted. The values match
	/// <see cref="DataGridViewAutoSizeColumnMode"/>, which a column inherits from the grid.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewAutoSizeColumnsMode {
		None = 1,
		ColumnHeader = 2,
		AllCellsExceptHeader = 4,
		AllCells = 6,
		DisplayedCellsExceptHeader = 8,
		DisplayedCells = 10,
		Fill = 16,
	}
}
