using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Flags of the component life cycle stored in the control state (<see cref="ControlBase"/>).
	/// They use the same bits as the matching ControlBase.STATE_* flags.
	/// </summary>
	internal static class ModeBits
	{
		public const long Created = ControlBase.STATE_CREATED;
		public const long CreateHandlePending = ControlBase.STATE_LOADING;
		public const long TopLevel = ControlBase.STATE_TOPLEVEL;
		public const long DesignMode = ControlBase.STATE_DESIGNMODE;
		public const long Dirty = ControlBase.STATE_ISDIRTY;
		public const long Disposed = ControlBase.STATE_DISPOSED;
		public const long Locked = ControlBase.STATE_UILOCKED;
		public const long RenderedEventFired = ControlBase.STATE_WANTSWEBRENDEREDVENTS;
		public const long DirtyEventFired = ControlBase.STATE_WANTSWEBUPDATEDEVENTS;

		/// <summary>
		/// Set once the designer has loaded the widget.
		/// </summary>
		public const long DesignLoaded = 0x100000000000000;
	}
}
