using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the effects of a drag-and-drop operation.
	/// </summary>
	[Flags()]
	public enum DragDropEffects {
		None = 0,
	}
}
