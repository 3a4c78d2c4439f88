namespace Wisej.Web {
	/// <summary>
	/// Specifies whether the browser can complete the text of an input field automatically.
	/// </summary>
	public enum AutoComplete {
		/// <summary>
		/// The browser decides.
		/// </summary>
		Default = 0,
		Off = 1,
	}
}
