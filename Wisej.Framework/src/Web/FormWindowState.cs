namespace Wisej.Web {
	/// <summary>
	/// Specifies how a form window is displayed.
	/// </summary>
	public enum FormWindowState {
		Normal = 0,
		Minimized = 1,
		Maximized = 2,
	}
}
