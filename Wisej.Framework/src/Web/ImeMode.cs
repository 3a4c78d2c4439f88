namespace Wisej.Web {
	/// <summary>
	/// Specifies a value that determines the Input Method Editor (IME) status of the object when the object is selected.
	/// </summary>
	public enum ImeMode {
		/// <summary>
		/// The IME mode is left to the browser.
		/// </summary>
		Auto = 0,
	}
}
