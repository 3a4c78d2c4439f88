using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the style and behavior of a control.
	/// </summary>
	[Flags()]
	public enum ControlStyles {
		ContainerControl = 0x1,
		UserPaint = 0x2,
		FixedWidth = 0x20,
		FixedHeight = 0x40,
		Selectable = 0x200,
		SupportsTransparentBackColor = 0x800,
		AllPaintingInWmPaint = 0x2000,
		/// <summary>
		/// The control is embedded in another control (an editor in a cell, a control in a tool bar or status bar) and is not arranged by its parent's layout.
		/// </summary>
		Embedded = 0x100000,
	}
}
