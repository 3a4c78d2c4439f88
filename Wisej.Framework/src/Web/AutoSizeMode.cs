namespace Wisej.Web {
	/// <summary>
	/// Specifies how a control will behave when its AutoSize property is enabled.
	/// </summary>
	public enum AutoSizeMode {
		GrowAndShrink = 0,
		GrowOnly = 1,
	}
}
