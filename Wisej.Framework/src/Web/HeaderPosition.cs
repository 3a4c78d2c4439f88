namespace Wisej.Web {
	/// <summary>
	/// Specifies the position of the header of a panel.
	/// </summary>
	public enum HeaderPosition {
		Top = 0,
		Left = 1,
		Right = 2,
		Bottom = 3,
	}
}
