namespace Wisej.Web
{
	/// <summary>
	/// Specifies whether the items of a <see cref="DataRepeater"/> are arranged vertically or horizontally.
	/// </summary>
	[ApiCategory("Containers/DataRepeater")]
	public enum DataRepeaterLayoutStyles
	{
		/// <summary>
		/// The items are stacked vertically; the repeater scrolls vertically.
		/// </summary>
		Vertical = 0,

		/// <summary>
		/// The items are placed side by side; the repeater scrolls horizontally.
		/// </summary>
		Horizontal = 1
	}
}
