using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="DataGridView.DataError"/> event.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewDataErrorEventArgs : DataGridViewCellCancelEventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewDataErrorEventArgs"/> class.
		/// </summary>
		/// <param name="exception">The exception that occurred.</param>
		/// <param name="columnIndex">The column index of the cell that raised the error.</param>
		/// <param name="rowIndex">The row index of the cell that raised the error.</param>
		public DataGridViewDataErrorEventArgs(Exception exception, int columnIndex, int rowIndex)
			: base(columnIndex, rowIndex) {
			this.Exception = exception;
		}

		/// <summary>
		/// Gets the exception that represents the error.
		/// </summary>
		public Exception Exception { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether to throw the exception after the
		/// <see cref="DataGridView.DataError"/> event handlers have run.
		/// </summary>
		public bool ThrowException { get; set; }
	}
}
