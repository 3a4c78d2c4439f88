namespace Wisej.Web {
	/// <summary>
	/// Specifies the position of the label of a control.
	/// </summary>
	public enum LabelPosition {
		Top = 0,
		Bottom = 1,
		Inside = 2,
	}
}
