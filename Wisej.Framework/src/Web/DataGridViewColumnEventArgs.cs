using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for column-related events of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewColumnEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewColumnEventArgs"/> class.
		/// </summary>
		/// <param name="dataGridViewColumn">The column that the event occurs for.</param>
		public DataGridViewColumnEventArgs(DataGridViewColumn dataGridViewColumn) {
			if (dataGridViewColumn == null)
				throw new ArgumentNullException(nameof(dataGridViewColumn));

			this.Column = dataGridViewColumn;
		}

		/// <summary>
		/// Gets the column that the event occurs for.
		/// </summary>
		public DataGridViewColumn Column { get; private set; }
	}
}
