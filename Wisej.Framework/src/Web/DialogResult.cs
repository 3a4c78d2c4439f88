namespace Wisej.Web {
	/// <summary>
	/// Specifies identifiers to indicate the return value of a dialog box.
	/// </summary>
	public enum DialogResult {
		None = 0,
		OK = 1,
		Cancel = 2,
		Abort = 3,
		Retry = 4,
		Ignore = 5,
		Yes = 6,
		No = 7,
	}
}
