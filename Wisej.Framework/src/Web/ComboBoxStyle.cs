namespace Wisej.Web {
	/// <summary>
	/// Specifies the <see cref="ComboBox"/> style.
	/// </summary>
	public enum ComboBoxStyle {
		Simple = 0,
		DropDown = 1,
		DropDownList = 2,
	}
}
