namespace Wisej.Web {
	/// <summary>
	/// Specifies how a <see cref="Canvas"/> pattern repeats the image.
	/// </summary>
	public enum CanvasRepeatPattern {
		Repeat = 0,
		RepeatX = 1,
		RepeatY = 2,
		NoRepeat = 3,
	}
}
