namespace Wisej.Web {
	/// <summary>
	/// Specifies the different types of automatic scaling modes used by controls.
	/// </summary>
	public enum AutoScaleMode {
		Font = 1,
		Dpi = 2,
	}
}
