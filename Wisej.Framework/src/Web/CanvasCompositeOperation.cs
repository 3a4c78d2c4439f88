namespace Wisej.Web {
	/// <summary>
	/// Specifies the type of compositing operation to apply when drawing new shapes on a <see cref="Canvas"/>.
	/// </summary>
	public enum CanvasCompositeOperation {
		/// <summary>
		/// Draws new shapes on top of the existing content (the default).
		/// </summary>
		SourceOver = 0,
		SourceIn = 1,
		SourceOut = 2,
		SourceAtop = 3,
		DestinationOver = 4,
		DestinationIn = 5,
		DestinationOut = 6,
		DestinationAtop = 7,
		Lighter = 8,
		Copy = 9,
		Xor = 10,
	}
}
