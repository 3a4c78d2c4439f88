using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.CellBeginEdit"/> event and for cell events that can be canceled.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellCancelEventArgs : CancelEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellCancelEventArgs"/> class.
		/// </summary>
		/// <param name="columnIndex">The index of the column containing the cell.</param>
		/// <param name="rowIndex">The index of the row containing the cell.</param>
		public DataGridViewCellCancelEventArgs(int columnIndex, int rowIndex) {
			if (columnIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(columnIndex));
			if (rowIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(rowIndex));

			this.ColumnIndex = columnIndex;
			this.RowIndex = rowIndex;
		}

		/// <summary>
		/// Gets the index of the column containing the cell.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets the index of the row containing the cell.
		/// </summary>
		public int RowIndex { get; private set; }
	}
}
