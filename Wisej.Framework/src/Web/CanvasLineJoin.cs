namespace Wisej.Web {
	/// <summary>
	/// Specifies how two connecting lines are joined on a <see cref="Canvas"/>.
	/// </summary>
	public enum CanvasLineJoin {
		Miter = 0,
	}
}
