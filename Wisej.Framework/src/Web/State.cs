using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Flags of the text and interaction options stored in the control state, on the bits of the matching ControlBase.STATE_* flags.
	/// </summary>
	internal static class State
	{
		public const long TextEllipsis = ControlBase.STATE_AUTOELLIPSIS;
		public const long AllowHtml = ControlBase.STATE_ALLOWHTML;
		public const long Mnemonic = ControlBase.STATE_USEMNEMONIC;
		public const long Interactive = ControlBase.STATE_SELECTABLE;
	}
}
