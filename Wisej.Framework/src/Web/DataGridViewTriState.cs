using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines a Boolean value that can also be inherited.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewTriState {
		NotSet = 0,
		True = 1,
		False = 2,
	}
}
