namespace Wisej.Web {
	/// <summary>
	/// Specifies the text alignment used when drawing text on a <see cref="Canvas"/>.
	/// </summary>
	public enum CanvasTextAlign {
		Start = 0,
	}
}
