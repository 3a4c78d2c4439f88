namespace Wisej.Web {
	/// <summary>
	/// Specifies the position of a popup relative to the component it is aligned to.
	/// </summary>
	public enum Placement {
		BottomLeft = 0,
		LeftTop = 1,
		RightTop = 2,
		RightMiddle = 3,
	}
}
