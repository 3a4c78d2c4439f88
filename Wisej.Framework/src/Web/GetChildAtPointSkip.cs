using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies which child controls to skip when looking for the child at a point (same values
	/// as System.Windows.Forms.GetChildAtPointSkip, to which it is cast).
	/// </summary>
	[Flags]
	public enum GetChildAtPointSkip {
		None = 0,
		Invisible = 1,
		Disabled = 2,
		Transparent = 4,
	}
}
