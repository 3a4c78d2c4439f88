using System;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for <see cref="DataGridView"/> events related to cell and row operations.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellEventArgs"/> class.
		/// </summary>
		/// <param name="columnIndex">The index of the column containing the cell; -1 is the row header.</param>
		/// <param name="rowIndex">The index of the row containing the cell; -1 is the column header.</param>
		public DataGridViewCellEventArgs(int columnIndex, int rowIndex)
			: this(columnIndex, rowIndex, -1, -1, null) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellEventArgs"/> class.
		/// </summary>
		/// <param name="columnIndex">The index of the column containing the cell; -1 is the row header.</param>
		/// <param name="rowIndex">The index of the row containing the cell; -1 is the column header.</param>
		/// <param name="x">The x-coordinate of the pointer within the cell, or -1.</param>
		/// <param name="y">The y-coordinate of the pointer within the cell, or -1.</param>
		/// <param name="role">The role of the element in the cell that was clicked, or null.</param>
		public DataGridViewCellEventArgs(int columnIndex, int rowIndex, int x, int y, string role) {
			// -1 is accepted for header cells; anything lower is rejected.
			if (columnIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(columnIndex));
			if (rowIndex < -1)
				throw new ArgumentOutOfRangeException(nameof(rowIndex));

			this.ColumnIndex = columnIndex;
			this.RowIndex = rowIndex;
			this.Location = new Point(x, y);
			this.Role = role;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellEventArgs"/> class for the cell at the specified address.
		/// </summary>
		/// <param name="cellAddress">The column (X) and row (Y) index of the cell.</param>
		public DataGridViewCellEventArgs(Point cellAddress)
			: this(cellAddress.X, cellAddress.Y) {
		}

		internal DataGridViewCellEventArgs(DataGridViewCell cell)
			: this(cell.ColumnIndex, cell.RowIndex) {
		}

		/// <summary>
		/// Gets the index of the column containing the cell.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets the index of the row containing the cell.
		/// </summary>
		public int RowIndex { get; private set; }

		/// <summary>
		/// Gets the location of the pointer within the cell; -1,-1 when not known.
		/// </summary>
		public Point Location { get; private set; }

		/// <summary>
		/// Gets the role of the element in the cell that generated the event, or null.
		/// </summary>
		public string Role { get; private set; }
	}
}
