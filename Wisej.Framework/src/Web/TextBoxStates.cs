namespace Wisej.Web
{
	/// <summary>
	/// Flags stored in <see cref="TextBoxBase"/>.textBoxState.
	/// </summary>
	internal static class TextBoxStates
	{
		public const int DontFormatOnEnter = TextBoxBase.TEXTBOXSTATE_KEEPFORMATONENTER;
	}
}
