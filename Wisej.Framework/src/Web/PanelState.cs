namespace Wisej.Web
{
	/// <summary>
	/// Flags of the <see cref="AccordionPanel"/> stored in <see cref="Panel"/>.panelState.
	/// </summary>
	internal static class PanelState
	{
		/// <summary>
		/// The accordion panel shows the expand button in place of the close button of the panel,
		/// so it uses the same bit and starts set like it.
		/// </summary>
		public const int ShowExpandButton = Panel.PANELSTATE_SHOWCLOSEBUTTON;
	}
}
