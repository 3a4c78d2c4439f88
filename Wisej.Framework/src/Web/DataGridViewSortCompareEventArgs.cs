using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.SortCompare"/> event.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewSortCompareEventArgs : HandledEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewSortCompareEventArgs"/> class.
		/// </summary>
		/// <param name="dataGridViewColumn">The column that is being sorted.</param>
		/// <param name="cellValue1">The first cell value to compare.</param>
		/// <param name="cellValue2">The second cell value to compare.</param>
		/// <param name="rowIndex1">The index of the row containing the first cell.</param>
		/// <param name="rowIndex2">The index of the row containing the second cell.</param>
		public DataGridViewSortCompareEventArgs(DataGridViewColumn dataGridViewColumn, object cellValue1, object cellValue2, int rowIndex1, int rowIndex2) {
			this.Column = dataGridViewColumn;
			this.CellValue1 = cellValue1;
			this.CellValue2 = cellValue2;
			this.RowIndex1 = rowIndex1;
			this.RowIndex2 = rowIndex2;
		}

		/// <summary>
		/// Gets the column that is being sorted.
		/// </summary>
		public DataGridViewColumn Column { get; private set; }

		/// <summary>
		/// Gets the first cell value to compare.
		/// </summary>
		public object CellValue1 { get; private set; }

		/// <summary>
		/// Gets the second cell value to compare.
		/// </summary>
		public object CellValue2 { get; private set; }

		/// <summary>
		/// Gets the index of the row containing the first cell.
		/// </summary>
		public int RowIndex1 { get; private set; }

		/// <summary>
		/// Gets the index of the row containing the second cell.
		/// </summary>
		public int RowIndex2 { get; private set; }

		/// <summary>
		/// Gets or sets the result of the comparison: less than zero when the first value precedes the second,
		/// zero when they are equal, greater than zero when the first value follows the second.
		/// </summary>
		public int SortResult { get; set; }
	}
}
