namespace Wisej.Web
{
	/// <summary>
	/// Flags of the <see cref="TagTextBox"/> stored in <see cref="TextBoxBase"/>.textBoxState.
	/// </summary>
	internal static class TextBoxStateFlags
	{
		public const int KeepWatermark = TextBoxBase.TEXTBOXSTATE_KEEPWATERMARK;
		public const int ShowToolTips = TextBoxBase.TEXTBOXSTATE_SHOWTOOLTIPS;
		public const int AllowDuplicateTags = TextBoxBase.TEXTBOXSTATE_ALLOWDUPLICATETAGS;
	}
}
