namespace Wisej.Web {
	/// <summary>
	/// Specifies the mode for the automatic completion feature used in the <see cref="ComboBox"/> and <see cref="TextBox"/> controls.
	/// </summary>
	public enum AutoCompleteMode {
		None = 0,
	}
}
