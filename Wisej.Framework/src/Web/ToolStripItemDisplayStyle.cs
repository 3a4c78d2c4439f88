namespace Wisej.Web {
	/// <summary>
	/// Specifies whether both text and an image are displayed together or only one of them.
	/// </summary>
	public enum ToolStripItemDisplayStyle {
		/// <summary>
		///  No text and no image is displayed.
		/// </summary>
		None = 0,

		/// <summary>
		/// Only text is displayed.
		/// </summary>
		Text = 1,

		/// <summary>
		///  Only the image is displayed.
		/// </summary>
		Image = 2,

		/// <summary>
		///  Both text and image displayed together.
		/// </summary>
		ImageAndText = 3,
	}
}
