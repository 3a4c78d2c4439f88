namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that handles the <see cref="Accordion.Selected"/> and <see cref="Accordion.Deselected"/> events.
	/// </summary>
	[ApiCategory("Containers/Accordion")]
	public delegate void AccordionEventHandler(object sender, AccordionEventArgs e);
}
