namespace Wisej.Web {
	/// <summary>
	/// Specifies the appearance of a control.
	/// </summary>
	public enum Appearance {
		Normal = 0,
		Button = 1,
		/// <summary>
		/// The appearance of a switch.
		/// </summary>
		Switch = 2,
	}
}
