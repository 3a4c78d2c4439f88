namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that handles the <see cref="Accordion.Selecting"/> and <see cref="Accordion.Deselecting"/> events.
	/// </summary>
	[ApiCategory("Containers/Accordion")]
	public delegate void AccordionCancelEventHandler(object sender, AccordionCancelEventArgs e);
}
