namespace Wisej.Web {
	/// <summary>
	/// Specifies the behaviors of a link in a <see cref="LinkLabel"/>.
	/// </summary>
	public enum LinkBehavior {
		SystemDefault = 0,
	}
}
