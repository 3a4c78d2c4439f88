using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.UserDeletingRow"/> event.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewRowCancelEventArgs : CancelEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewRowCancelEventArgs"/> class.
		/// </summary>
		/// <param name="dataGridViewRow">The <see cref="DataGridViewRow"/> the event occurred for.</param>
		public DataGridViewRowCancelEventArgs(DataGridViewRow dataGridViewRow) {
			this.Row = dataGridViewRow;
		}

		/// <summary>
		/// Gets the row that the user is deleting.
		/// </summary>
		public DataGridViewRow Row { get; private set; }
	}
}
