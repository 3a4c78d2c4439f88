namespace Wisej.Web {
	/// <summary>
	/// Represents the method that handles the DataError event of the BindingManagerBase class.
	/// </summary>
	public delegate void BindingManagerDataErrorEventHandler(object sender, BindingManagerDataErrorEventArgs e);

}
