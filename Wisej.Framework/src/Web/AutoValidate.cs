namespace Wisej.Web {
	/// <summary>
	/// Determines how a control validates its data when it loses user input focus.
	/// </summary>
	public enum AutoValidate {
		Inherit = -1,
		Disable = 0,
		EnablePreventFocusChange = 1,
		EnableAllowFocusChange = 2,
	}
}
