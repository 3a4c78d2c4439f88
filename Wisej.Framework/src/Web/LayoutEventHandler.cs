namespace Wisej.Web {
	/// <summary>
	/// Represents the method that will handle the Layout event of a <see cref="Control"/>.
	/// </summary>
	public delegate void LayoutEventHandler(object sender, LayoutEventArgs e);
}
