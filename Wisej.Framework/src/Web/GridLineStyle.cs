namespace Wisej.Web {
	/// <summary>
	/// Specifies which grid lines are shown.
	/// </summary>
	public enum GridLineStyle {
		Vertical = 0,
	}
}
