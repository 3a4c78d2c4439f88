using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines values for specifying how the height of the column headers is adjusted.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewColumnHeadersHeightSizeMode {
		EnableResizing = 0,
		DisableResizing = 1,
		AutoSize = 2,
	}
}
