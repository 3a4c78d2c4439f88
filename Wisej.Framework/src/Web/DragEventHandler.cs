namespace Wisej.Web {
	/// <summary>
	/// Represents the method that will handle the DragDrop, DragEnter and DragOver events of a <see cref="Control"/>.
	/// </summary>
	public delegate void DragEventHandler(object sender, DragEventArgs e);
}
