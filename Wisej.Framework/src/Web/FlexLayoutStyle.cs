namespace Wisej.Web {
	/// <summary>
	/// Specifies the layout style of a <see cref="FlexLayoutPanel"/>.
	/// </summary>
	public enum FlexLayoutStyle {
		/// <summary>
		/// The child controls keep their position.
		/// </summary>
		Default = 0,
		Horizontal = 1,
		Vertical = 2,
	}
}
