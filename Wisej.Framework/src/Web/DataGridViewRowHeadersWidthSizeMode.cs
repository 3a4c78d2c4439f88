using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines values for specifying how the row header width is adjusted.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewRowHeadersWidthSizeMode {
		EnableResizing = 0,
		DisableResizing = 1,
		AutoSizeToAllHeaders = 2,
		AutoSizeToDisplayedHeaders = 3,
		AutoSizeToFirstHeader = 4,
	}
}
