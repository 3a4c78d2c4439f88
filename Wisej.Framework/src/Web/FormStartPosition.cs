namespace Wisej.Web {
	/// <summary>
	/// Specifies the initial position of a form.
	/// </summary>
	public enum FormStartPosition {
		Manual = 0,
		CenterScreen = 1,
		/// <summary>
		/// The form is positioned at the default location and has the dimensions specified in the form's size.
		/// </summary>
		DefaultLocation = 2,
	}
}
