using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies how a user starts cell editing in the <see cref="DataGridView"/> control.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewEditMode {
		/// <summary>
		/// Editing begins when the cell receives focus.
		/// </summary>
		EditOnEnter = 0,
		/// <summary>
		/// Editing begins when a key is pressed or the cell is clicked while it has focus.
		/// </summary>
		EditOnKeystrokeOrF2 = 1,
		/// <summary>
		/// Editing begins only when the BeginEdit method is called.
		/// </summary>
		EditProgrammatically = 2,
	}
}
