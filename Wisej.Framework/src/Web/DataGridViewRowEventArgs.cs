using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for row-related <see cref="DataGridView"/> events.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewRowEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewRowEventArgs"/> class.
		/// </summary>
		/// <param name="row">The <see cref="DataGridViewRow"/> that the event occurred for.</param>
		public DataGridViewRowEventArgs(DataGridViewRow row) {
			if (row == null)
				throw new ArgumentNullException(nameof(row));

			this.Row = row;
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewRow"/> associated with the event.
		/// </summary>
		public DataGridViewRow Row { get; private set; }
	}
}
