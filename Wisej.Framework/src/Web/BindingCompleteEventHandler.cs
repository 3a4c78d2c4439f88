namespace Wisej.Web {
	/// <summary>
	/// Represents the method that handles the BindingComplete event.
	/// </summary>
	public delegate void BindingCompleteEventHandler(object sender, BindingCompleteEventArgs e);

}
