using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the user interface (UI) state of a element within a <see cref="DataGridView"/> control.
	/// </summary>
	[Flags]
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewElementStates {
		None = 0,
		Displayed = 0x01,
		Frozen = 0x02,
		ReadOnly = 0x04,
		Resizable = 0x08,
		ResizableSet = 0x10,
		Selected = 0x20,
		Visible = 0x40,
		/// <summary>
		/// A row shared from the row template and not stored in the row collection; never kept in the row states.
		/// </summary>
		Virtual = 0x100,
	}
}
