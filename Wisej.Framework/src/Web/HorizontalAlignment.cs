namespace Wisej.Web {
	/// <summary>
	/// Specifies how an object or text in a control is horizontally aligned relative to an element of the control.
	/// </summary>
	public enum HorizontalAlignment {
		Left = 0,
		Right = 1,
		Center = 2,
	}
}
