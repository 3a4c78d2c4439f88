namespace Wisej.Web
{
	/// <summary>
	/// Flags stored in <see cref="ListView"/>.listViewState.
	/// </summary>
	internal static class ListViewStates
	{
		/// <summary>
		/// Set while the selection received from the client is applied: the selection and
		/// focus changes are not pushed back to the client.
		/// </summary>
		public const uint ignoreSelectionEvent = 0x2000000;
	}
}
