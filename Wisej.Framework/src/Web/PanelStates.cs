namespace Wisej.Web
{
	/// <summary>
	/// Flags stored in <see cref="Panel"/>.panelState.
	/// </summary>
	internal static class PanelStates
	{
		public const int ShowHeader = Panel.PANELSTATE_SHOWHEADER;
	}
}
