using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.CellFormatting"/> event.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellFormattingEventArgs : ConvertEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellFormattingEventArgs"/> class.
		/// </summary>
		/// <param name="columnIndex">The column index of the cell that caused the event.</param>
		/// <param name="rowIndex">The row index of the cell that caused the event.</param>
		/// <param name="value">The cell's contents.</param>
		/// <param name="desiredType">The type to convert value to.</param>
		/// <param name="cellStyle">The style of the cell that caused the event.</param>
		public DataGridViewCellFormattingEventArgs(int columnIndex, int rowIndex, object value, Type desiredType, DataGridViewCellStyle cellStyle)
			: base(value, desiredType) {
			if (columnIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(columnIndex));
			if (rowIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(rowIndex));

			this.ColumnIndex = columnIndex;
			this.RowIndex = rowIndex;
			this.CellStyle = cellStyle;
		}

		/// <summary>
		/// Gets or sets the style of the cell that is being formatted.
		/// </summary>
		public DataGridViewCellStyle CellStyle { get; set; }

		/// <summary>
		/// Gets the column index of the cell that is being formatted.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets the row index of the cell that is being formatted.
		/// </summary>
		public int RowIndex { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the cell value has been successfully formatted;
		/// when true the grid doesn't apply its own formatting to <see cref="ConvertEventArgs.Value"/>.
		/// </summary>
		public bool FormattingApplied { get; set; }
	}
}
