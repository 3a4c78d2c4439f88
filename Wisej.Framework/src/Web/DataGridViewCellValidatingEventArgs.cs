using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.CellValidating"/> event.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellValidatingEventArgs : CancelEventArgs {
		internal DataGridViewCellValidatingEventArgs(int columnIndex, int rowIndex, object formattedValue) {
			this.ColumnIndex = columnIndex;
			this.RowIndex = rowIndex;
			this.FormattedValue = formattedValue;
		}

		/// <summary>
		/// Gets the index of the column containing the cell that is being validated.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets the index of the row containing the cell that is being validated.
		/// </summary>
		public int RowIndex { get; private set; }

		/// <summary>
		/// Gets the formatted contents of the cell that needs to be validated.
		/// </summary>
		public object FormattedValue { get; private set; }
	}
}
