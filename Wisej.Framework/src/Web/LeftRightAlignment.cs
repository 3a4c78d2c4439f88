namespace Wisej.Web {
	/// <summary>
	/// Specifies whether an object or text is aligned to the left or right of a reference point.
	/// </summary>
	public enum LeftRightAlignment {
		Left = 0,
		Right = 1,
	}
}
