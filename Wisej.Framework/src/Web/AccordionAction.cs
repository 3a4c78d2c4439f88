namespace Wisej.Web
{
	/// <summary>
	/// Specifies the action that raised an <see cref="AccordionEventArgs"/> or <see cref="AccordionCancelEventArgs"/> event.
	/// </summary>
	[ApiCategory("Containers/Accordion")]
	public enum AccordionAction
	{
		/// <summary>
		/// A panel is about to be selected (expanded).
		/// </summary>
		Selecting,

		/// <summary>
		/// A panel was selected (expanded).
		/// </summary>
		Selected,

		/// <summary>
		/// A panel is about to be deselected (collapsed).
		/// </summary>
		Deselecting,

		/// <summary>
		/// A panel was deselected (collapsed).
		/// </summary>
		Deselected
	}
}
