namespace Wisej.Web {
	/// <summary>
	/// Specifies how the end points of lines are drawn on a <see cref="Canvas"/>.
	/// </summary>
	public enum CanvasLineCap {
		Butt = 0,
	}
}
