using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents a Windows control that displays data in a customizable grid.
	/// </summary>
	public partial class DataGridView : Control, System.ComponentModel.ISupportInitialize, IWisejControl, IWisejDataStore {

		#region Types
		/// <summary>
		/// Defines the available types in hit test.
		/// </summary>
		public enum HitTestType
		{
			/// <summary>
			/// Not in any cell
			/// </summary>
			None = 0,
			/// <summary>
			/// Hit on cell
			/// </summary>
			Cell = 1,
			/// <summary>
			/// Hit on column header
			/// </summary>
			ColumnHeader = 2,
			/// <summary>
			/// Hit on row header
			/// </summary>
			RowHeader = 3,
			/// <summary>
			/// Hit on top left header
			/// </summary>
			TopLeftHeader = 4
		}

		/// <summary>
		/// Tells the edit-ending code whether to keep the edited value, discard it, or only close
		/// the editor.
		/// </summary>
		internal enum CancelEditAction
		{
			Commit,
			Cancel,
			Close,
		}

		#endregion

		#region Structs
		/// <summary>
		/// Inclusive index bounds of a contiguous block of selected rows or columns, with MinIndex
		/// no greater than MaxIndex.
		/// </summary>
		private struct SelectionRange
		{
			public int MinIndex;
			public int MaxIndex;
		}
		#endregion
	}

	/// <summary>
	/// Provides data for the System.Windows.Forms.DataGridView.CellContextMenuStripNeeded
	/// and System.Windows.Forms.DataGridView.CellMouseClick events.
	/// </summary>
	public class DataGridViewCellContextMenuNeededEventArgs : DataGridViewCellEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the DataGridViewCellContextMenuNeededEventArgs class
		/// for a cell's context menu strip.
		/// </summary>
		/// <param name="columnIndex">
		/// The column index of the cell for which the control's context menu strip is needed.
		/// </param>
		/// <param name="rowIndex">
		/// The row index of the cell for which the control's context menu strip is needed.
		/// </param>
		public DataGridViewCellContextMenuNeededEventArgs(int columnIndex, int rowIndex)
			: base(columnIndex, rowIndex) {
		}

		/// <summary>
		/// Initializes a new instance of the DataGridViewCellContextMenuNeededEventArgs class
		/// for a cell's context menu strip, along with the mouse pointer position at the time of the event.
		/// </summary>
		/// <param name="columnIndex">
		/// The column index of the cell for which the control's context menu strip is needed.
		/// </param>
		/// <param name="rowIndex">
		/// The row index of the cell for which the control's context menu strip is needed.
		/// </param>
		/// <param name="x">
		/// The x-coordinate of the mouse pointer position at the time of the event.
		/// </param>
		/// <param name="y">
		/// The y-coordinate of the mouse pointer position at the time of the event.
		/// </param>
		public DataGridViewCellContextMenuNeededEventArgs(int columnIndex, int rowIndex, int x, int y)
			: base(columnIndex, rowIndex, x, y, null)
		{
		}

		/// <summary>
		/// Gets or sets the cell's context menu strip.
		/// </summary>
		public ContextMenu ContextMenu { get; set; }
	}

	/// <summary>
	/// Provides data for the System.Windows.Forms.DataGridView.CellPainting
	/// events.
	/// </summary>
	public class DataGridViewCellPaintEventArgs : PaintEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the DataGridViewCellPaintEventArgs class for a cell.
		/// </summary>
		/// <param name="columnIndex">The column index of the cell.</param>
		/// <param name="rowIndex">The row index of the cell.</param>
		/// <param name="graphics">The System.Drawing.Graphics used to paint the cell.</param>
		/// <param name="clipRect">The System.Drawing.Rectangle in which to paint the cell.</param>
		public DataGridViewCellPaintEventArgs(int columnIndex, int rowIndex, Graphics graphics, Rectangle clipRect) : base(graphics, clipRect) {

			// -1 is accepted so that header cells can be painted: column -1 is the row header and
			// row -1 is the column header. Anything lower is rejected.
			if (columnIndex < -1)
				throw new ArgumentOutOfRangeException("columnIndex");

			if (rowIndex < -1)
				throw new ArgumentOutOfRangeException("rowIndex");

			// Both indexes are set only here, so handlers always see the values checked above.
			this.RowIndex = rowIndex;
			this.ColumnIndex = columnIndex;
		}

		/// <summary>
		/// Gets the column index of the cell.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets the row index of the cell.
		/// </summary>
		public int RowIndex { get; private set; }
	}
}
