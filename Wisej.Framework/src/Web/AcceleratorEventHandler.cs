namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the <see cref="ContainerControl.Accelerator"/> event.
	/// </summary>
	public delegate void AcceleratorEventHandler(object sender, AcceleratorEventArgs e);
}
