namespace Wisej.Web {
	/// <summary>
	/// Specifies the position of an image relative to the text.
	/// </summary>
	public enum ImagePosition {
		Left = 0,
		Top = 1,
	}
}
