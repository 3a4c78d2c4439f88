namespace Wisej.Web
{
	/// <summary>
	/// Flags of the client widget events stored in the control state.
	/// </summary>
	internal static class WidgetState
	{
		/// <summary>
		/// The client generates the generic DOM events for the widget.
		/// </summary>
		public const long StateGeneratingDomEvents = 0x200000000000000;

		/// <summary>
		/// The client generates the events of the child widgets.
		/// </summary>
		public const long StateGeneratingSubWidgetEvents = 0x400000000000000;
	}
}
