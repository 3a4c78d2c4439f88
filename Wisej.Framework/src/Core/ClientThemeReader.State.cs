namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		/// <summary>
		/// Names of the appearance states in the theme.
		/// </summary>
		internal static class State
		{
			/// <summary>
			/// The state used when the widget is in no other state.
			/// </summary>
			public const string Default = "default";
		}
	}
}
