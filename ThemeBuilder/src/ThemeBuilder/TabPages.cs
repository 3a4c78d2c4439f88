namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Indexes of the main window's tab pages, as passed to ThemeBuilder.ShowTab.
	/// </summary>
	internal static class TabPages
	{
		/// <summary>
		/// The Browser tab that hosts the preview of a running application.
		/// </summary>
		public const int OptionsServer = 3;
	}
}
