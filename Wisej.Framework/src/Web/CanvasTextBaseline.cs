namespace Wisej.Web {
	/// <summary>
	/// Specifies the text baseline used when drawing text on a <see cref="Canvas"/>.
	/// </summary>
	public enum CanvasTextBaseline {
		Alphabetic = 0,
	}
}
