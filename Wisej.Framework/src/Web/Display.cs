namespace Wisej.Web {
	/// <summary>
	/// Specifies what a button shows.
	/// </summary>
	public enum Display {
		/// <summary>
		/// Shows the icon and the label.
		/// </summary>
		Both = 0,
		Icon = 1,
		Label = 2,
	}
}
