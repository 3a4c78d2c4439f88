namespace Wisej.Web
{
	/// <summary>
	/// Flags stored in the item state of the <see cref="ListView"/>.
	/// </summary>
	internal static class Selection
	{
		/// <summary>
		/// The item is selected (same bit as ListView's ItemStateSelected).
		/// </summary>
		public const uint SelectionState = 0x01;
	}
}
