namespace Wisej.Web {
	/// <summary>
	/// Specifies the animation used to signal an error.
	/// </summary>
	public enum ErrorAnimationType {
		Blink = 0,
	}
}
