namespace Wisej.Web {
	/// <summary>
	/// Specifies how a column should be resized.
	/// </summary>
	public enum ColumnHeaderAutoResizeStyle {
		None = 0,
		ColumnContent = 2,
	}
}
