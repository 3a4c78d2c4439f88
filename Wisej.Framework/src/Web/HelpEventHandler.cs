namespace Wisej.Web {
	/// <summary>
	/// Represents the method that will handle the HelpRequested event of a <see cref="Control"/>.
	/// </summary>
	public delegate void HelpEventHandler(object sender, HelpEventArgs e);
}
