using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the state of a control, such as a check box, that can be checked, unchecked, or set to an indeterminate state.
	/// </summary>
	[TypeConverter(typeof(CheckStateConverter))]
	public enum CheckState {
		Unchecked = 0,
		Checked = 1,
		Indeterminate = 2,
	}
}
