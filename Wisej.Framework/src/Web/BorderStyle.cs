namespace Wisej.Web {
	/// <summary>
	/// Specifies the border style for a control.
	/// </summary>
	public enum BorderStyle {
		None = 0,
		FixedSingle = 1,
		/// <summary>
		/// A solid border.
		/// </summary>
		Solid = 3,
	}
}
