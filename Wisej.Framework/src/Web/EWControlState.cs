using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Validation flags stored in the control state, on the bits of ControlBase.STATE_INVALID and STATE_INVALIDSET.
	/// </summary>
	internal static class EWControlState
	{
		/// <summary>
		/// The control is invalid.
		/// </summary>
		public const long invalid = ControlBase.STATE_INVALID;

		/// <summary>
		/// The validity and the invalid message must be sent to the client.
		/// </summary>
		public const long settingInvalidMessage = ControlBase.STATE_INVALIDSET;
	}
}
