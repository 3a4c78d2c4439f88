using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for mouse events raised by a <see cref="DataGridView"/> whenever the mouse is moved within a cell.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellMouseEventArgs : MouseEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellMouseEventArgs"/> class.
		/// </summary>
		/// <param name="columnIndex">The index of the column containing the cell; -1 is the row header.</param>
		/// <param name="rowIndex">The index of the row containing the cell; -1 is the column header.</param>
		/// <param name="localX">The x-coordinate of the pointer within the cell.</param>
		/// <param name="localY">The y-coordinate of the pointer within the cell.</param>
		/// <param name="role">The role of the element in the cell, or null.</param>
		/// <param name="button">The mouse button that was pressed.</param>
		/// <param name="clicks">The number of clicks.</param>
		/// <param name="delta">The number of detents the wheel has rotated.</param>
		public DataGridViewCellMouseEventArgs(int columnIndex, int rowIndex, int localX, int localY, string role, MouseButtons button, int clicks, int delta)
			: base(button, clicks, localX, localY, delta, role) {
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
