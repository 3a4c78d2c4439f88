namespace Wisej.Web {
	/// <summary>
	/// Specifies shortcut keys that can be used by menu items and buttons.
	/// </summary>
	public enum Shortcut {
		None = 0,
	}
}
