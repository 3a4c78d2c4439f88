using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the bounds of the control to use when defining a control's size and position.
	/// </summary>
	[Flags()]
	public enum BoundsSpecified {
		None = 0,
		X = 0x1,
		Y = 0x2,
		Location = 0x3,
		Width = 0x4,
		Height = 0x8,
		Size = 0xC,
		All = 0xF,
	}
}
