namespace Wisej.Web {
	/// <summary>
	/// Specifies how list view column headers behave.
	/// </summary>
	public enum ColumnHeaderStyle {
		/// <summary>
		/// The column headers do not respond to the click of a mouse.
		/// </summary>
		NonClickable = 1,
		Clickable = 2,
	}
}
