namespace Wisej.Web {
	/// <summary>
	/// Specifies on which side of its control a <see cref="ComponentTool"/> is placed.
	/// </summary>
	public enum ToolAlignment {
		Left = 0,
		Right = 1,
	}
}
