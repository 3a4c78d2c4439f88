namespace Wisej.Web {
	/// <summary>
	/// Specifies constants indicating the locations that an error icon can appear in relation to the control with an error.
	/// </summary>
	public enum ErrorIconAlignment {
		MiddleRight = 3,
	}
}
