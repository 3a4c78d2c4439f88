namespace Wisej.Web {
	/// <summary>
	/// Specifies the border styles for a form.
	/// </summary>
	public enum FormBorderStyle {
		None = 0,
		/// <summary>
		/// A fixed border, not resizable.
		/// </summary>
		Fixed = 1,
		Sizable = 4,
		SizableToolWindow = 6,
	}
}
