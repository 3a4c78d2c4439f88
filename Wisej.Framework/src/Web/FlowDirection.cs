namespace Wisej.Web {
	/// <summary>
	/// Defines constants that specify the direction in which consecutive user interface elements are placed in a linear layout container.
	/// </summary>
	public enum FlowDirection {
		LeftToRight = 0,
		RightToLeft = 2,
	}
}
