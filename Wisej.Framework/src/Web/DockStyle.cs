namespace Wisej.Web {
	/// <summary>
	/// Specifies the position and manner in which a control is docked.
	/// </summary>
	public enum DockStyle {
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 3,
		Right = 4,
		Fill = 5,
	}
}
