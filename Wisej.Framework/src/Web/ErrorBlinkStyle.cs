namespace Wisej.Web {
	/// <summary>
	/// Specifies constants indicating when the error icon, supplied by an <see cref="ErrorProvider"/>, should blink to alert the user that an error has occurred.
	/// </summary>
	public enum ErrorBlinkStyle {
		BlinkIfDifferentError = 0,
		NeverBlink = 2,
	}
}
