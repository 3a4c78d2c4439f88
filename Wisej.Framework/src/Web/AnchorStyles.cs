using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies how a control anchors to the edges of its container.
	/// </summary>
	[Flags()]
	public enum AnchorStyles {
		None = 0,
		Top = 0x1,
		Bottom = 0x2,
		Left = 0x4,
		Right = 0x8,
	}
}
