using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies which grid lines separate the cells of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewCellBorderStyle {
		Both = 0,
		Horizontal = 1,
		Vertical = 2,
		None = 3,
	}
}
