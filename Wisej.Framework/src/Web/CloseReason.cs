namespace Wisej.Web {
	/// <summary>
	/// Specifies the reason that a form was closed.
	/// </summary>
	public enum CloseReason {
		None = 0,
		MdiFormClosing = 2,
		UserClosing = 3,
		FormOwnerClosing = 5,
		/// <summary>
		/// The application is exiting.
		/// </summary>
		ApplicationExit = 6,
	}
}
