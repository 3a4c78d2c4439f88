using System;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Displays data in a customizable grid: the events of the grid.
	/// </summary>
	public partial class DataGridView {

		#region Events

		/// <summary>
		/// Occurs when any part of a cell is clicked.
		/// </summary>
		public event DataGridViewCellEventHandler CellClick {
			add { AddHandler(nameof(CellClick), value); }
			remove { RemoveHandler(nameof(CellClick), value); }
		}

		/// <summary>
		/// Occurs when the user double-clicks anywhere in a cell.
		/// </summary>
		public event DataGridViewCellEventHandler CellDoubleClick {
			add { AddHandler(nameof(CellDoubleClick), value); }
			remove { RemoveHandler(nameof(CellDoubleClick), value); }
		}

		/// <summary>
		/// Occurs when the user clicks anywhere on a cell with the mouse.
		/// </summary>
		public event DataGridViewCellMouseEventHandler CellMouseClick {
			add { AddHandler(nameof(CellMouseClick), value); }
			remove { RemoveHandler(nameof(CellMouseClick), value); }
		}

		/// <summary>
		/// Occurs when the user double-clicks anywhere on a cell with the mouse.
		/// </summary>
		public event DataGridViewCellMouseEventHandler CellMouseDoubleClick {
			add { AddHandler(nameof(CellMouseDoubleClick), value); }
			remove { RemoveHandler(nameof(CellMouseDoubleClick), value); }
		}

		/// <summary>
		/// Occurs when the user presses a mouse button while the pointer is over a cell.
		/// </summary>
		public event DataGridViewCellMouseEventHandler CellMouseDown {
			add { AddHandler(nameof(CellMouseDown), value); }
			remove { RemoveHandler(nameof(CellMouseDown), value); }
		}

		/// <summary>
		/// Occurs when the user releases a mouse button while the pointer is over a cell.
		/// </summary>
		public event DataGridViewCellMouseEventHandler CellMouseUp {
			add { AddHandler(nameof(CellMouseUp), value); }
			remove { RemoveHandler(nameof(CellMouseUp), value); }
		}

		/// <summary>
		/// Occurs when the mouse pointer moves over a cell.
		/// </summary>
		public event DataGridViewCellMouseEventHandler CellMouseMove {
			add { AddHandler(nameof(CellMouseMove), value); }
			remove { RemoveHandler(nameof(CellMouseMove), value); }
		}

		/// <summary>
		/// Occurs when the mouse pointer enters a cell.
		/// </summary>
		public event DataGridViewCellEventHandler CellMouseEnter {
			add { AddHandler(nameof(CellMouseEnter), value); }
			remove { RemoveHandler(nameof(CellMouseEnter), value); }
		}

		/// <summary>
		/// Occurs when the mouse pointer leaves a cell.
		/// </summary>
		public event DataGridViewCellEventHandler CellMouseLeave {
			add { AddHandler(nameof(CellMouseLeave), value); }
			remove { RemoveHandler(nameof(CellMouseLeave), value); }
		}

		/// <summary>
		/// Occurs when the contents of a cell need to be formatted for display.
		/// </summary>
		public event DataGridViewCellFormattingEventHandler CellFormatting {
			add { AddHandler(nameof(CellFormatting), value); }
			remove { RemoveHandler(nameof(CellFormatting), value); }
		}

		/// <summary>
		/// Occurs when the value entered in a cell is about to be committed; the change can be canceled.
		/// </summary>
		public event DataGridViewCellValidatingEventHandler CellValidating {
			add { AddHandler(nameof(CellValidating), value); }
			remove { RemoveHandler(nameof(CellValidating), value); }
		}

		/// <summary>
		/// Occurs when the value of a cell changes.
		/// </summary>
		public event DataGridViewCellEventHandler CellValueChanged {
			add { AddHandler(nameof(CellValueChanged), value); }
			remove { RemoveHandler(nameof(CellValueChanged), value); }
		}

		/// <summary>
		/// Occurs when edit mode starts for the current cell; the edit can be canceled.
		/// </summary>
		public event DataGridViewCellCancelEventHandler CellBeginEdit {
			add { AddHandler(nameof(CellBeginEdit), value); }
			remove { RemoveHandler(nameof(CellBeginEdit), value); }
		}

		/// <summary>
		/// Occurs when edit mode stops for the current cell.
		/// </summary>
		public event DataGridViewCellEventHandler CellEndEdit {
			add { AddHandler(nameof(CellEndEdit), value); }
			remove { RemoveHandler(nameof(CellEndEdit), value); }
		}

		/// <summary>
		/// Occurs when a cell of a column with <see cref="DataGridViewColumn.UserPaint"/> needs to be painted.
		/// </summary>
		public event DataGridViewCellPaintEventHandler CellPaint {
			add { AddHandler(nameof(CellPaint), value); }
			remove { RemoveHandler(nameof(CellPaint), value); }
		}

		/// <summary>
		/// Occurs when a tool of the editor of a cell is clicked.
		/// </summary>
		public event DataGridViewToolClickEventHandler CellToolClick {
			add { AddHandler(nameof(CellToolClick), value); }
			remove { RemoveHandler(nameof(CellToolClick), value); }
		}

		/// <summary>
		/// Occurs when a tool of the grid is clicked.
		/// </summary>
		public event ToolClickEventHandler ToolClick {
			add { AddHandler(nameof(ToolClick), value); }
			remove { RemoveHandler(nameof(ToolClick), value); }
		}

		/// <summary>
		/// Occurs when the current cell changes.
		/// </summary>
		public event EventHandler CurrentCellChanged {
			add { AddHandler(nameof(CurrentCellChanged), value); }
			remove { RemoveHandler(nameof(CurrentCellChanged), value); }
		}

		/// <summary>
		/// Occurs when the selection changes.
		/// </summary>
		public event EventHandler SelectionChanged {
			add { AddHandler(nameof(SelectionChanged), value); }
			remove { RemoveHandler(nameof(SelectionChanged), value); }
		}

		/// <summary>
		/// Occurs when an external data parsing or validation operation throws an exception.
		/// </summary>
		public event DataGridViewDataErrorEventHandler DataError {
			add { AddHandler(nameof(DataError), value); }
			remove { RemoveHandler(nameof(DataError), value); }
		}

		/// <summary>
		/// Occurs when the user deletes a row; the deletion can be canceled.
		/// </summary>
		public event DataGridViewRowCancelEventHandler UserDeletingRow {
			add { AddHandler(nameof(UserDeletingRow), value); }
			remove { RemoveHandler(nameof(UserDeletingRow), value); }
		}

		/// <summary>
		/// Occurs after the user deleted a row.
		/// </summary>
		public event DataGridViewRowEventHandler UserDeletedRow {
			add { AddHandler(nameof(UserDeletedRow), value); }
			remove { RemoveHandler(nameof(UserDeletedRow), value); }
		}

		/// <summary>
		/// Occurs when the error text of a row of a bound grid or of a grid in virtual mode is needed.
		/// </summary>
		public event DataGridViewRowErrorTextNeededEventHandler RowErrorTextNeeded {
			add { AddHandler(nameof(RowErrorTextNeeded), value); }
			remove { RemoveHandler(nameof(RowErrorTextNeeded), value); }
		}

		/// <summary>
		/// Occurs when a parent row is expanded.
		/// </summary>
		public event DataGridViewRowEventHandler RowExpanded {
			add { AddHandler(nameof(RowExpanded), value); }
			remove { RemoveHandler(nameof(RowExpanded), value); }
		}

		/// <summary>
		/// Occurs when a parent row is collapsed.
		/// </summary>
		public event DataGridViewRowEventHandler RowCollapsed {
			add { AddHandler(nameof(RowCollapsed), value); }
			remove { RemoveHandler(nameof(RowCollapsed), value); }
		}

		/// <summary>
		/// Occurs when the display position of a column changes.
		/// </summary>
		public event DataGridViewColumnEventHandler ColumnDisplayIndexChanged {
			add { AddHandler(nameof(ColumnDisplayIndexChanged), value); }
			remove { RemoveHandler(nameof(ColumnDisplayIndexChanged), value); }
		}

		/// <summary>
		/// Occurs when the grid compares two cell values to sort the rows.
		/// </summary>
		public event DataGridViewSortCompareEventHandler SortCompare {
			add { AddHandler(nameof(SortCompare), value); }
			remove { RemoveHandler(nameof(SortCompare), value); }
		}

		/// <summary>
		/// Occurs when the user scrolls the grid.
		/// </summary>
		public new event ScrollEventHandler Scroll {
			add { AddHandler(nameof(Scroll), value); }
			remove { RemoveHandler(nameof(Scroll), value); }
		}

		/// <summary>
		/// Occurs when the user presses TAB in the last cell of the grid.
		/// </summary>
		public event DataGridViewCellEventHandler LastCellTab {
			add { AddHandler(nameof(LastCellTab), value); }
			remove { RemoveHandler(nameof(LastCellTab), value); }
		}

		#endregion

		#region Raising methods

		/// <summary>
		/// Raises the <see cref="CellClick"/> event after the clicked cell has handled the click.
		/// </summary>
		protected internal virtual void OnCellClick(DataGridViewCellEventArgs e) {
			if (IsValidCell(e.ColumnIndex, e.RowIndex))
				this.Rows[e.RowIndex].Cells[e.ColumnIndex].OnClick(e);

			((DataGridViewCellEventHandler)Events[nameof(CellClick)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellDoubleClick"/> event.
		/// </summary>
		protected virtual void OnCellDoubleClick(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(CellDoubleClick)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseClick"/> event.
		/// </summary>
		protected virtual void OnCellMouseClick(DataGridViewCellMouseEventArgs e) {
			((DataGridViewCellMouseEventHandler)Events[nameof(CellMouseClick)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseDoubleClick"/> event.
		/// </summary>
		protected virtual void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e) {
			((DataGridViewCellMouseEventHandler)Events[nameof(CellMouseDoubleClick)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseDown"/> event.
		/// </summary>
		protected virtual void OnCellMouseDown(DataGridViewCellMouseEventArgs e) {
			((DataGridViewCellMouseEventHandler)Events[nameof(CellMouseDown)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseUp"/> event.
		/// </summary>
		protected virtual void OnCellMouseUp(DataGridViewCellMouseEventArgs e) {
			((DataGridViewCellMouseEventHandler)Events[nameof(CellMouseUp)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseMove"/> event.
		/// </summary>
		protected virtual void OnCellMouseMove(DataGridViewCellMouseEventArgs e) {
			((DataGridViewCellMouseEventHandler)Events[nameof(CellMouseMove)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseEnter"/> event.
		/// </summary>
		protected virtual void OnCellMouseEnter(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(CellMouseEnter)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellMouseLeave"/> event.
		/// </summary>
		protected virtual void OnCellMouseLeave(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(CellMouseLeave)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellFormatting"/> event.
		/// </summary>
		protected internal virtual void OnCellFormatting(DataGridViewCellFormattingEventArgs e) {
			((DataGridViewCellFormattingEventHandler)Events[nameof(CellFormatting)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellValidating"/> event.
		/// </summary>
		protected virtual void OnCellValidating(DataGridViewCellValidatingEventArgs e) {
			((DataGridViewCellValidatingEventHandler)Events[nameof(CellValidating)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellValueChanged"/> event.
		/// </summary>
		protected virtual void OnCellValueChanged(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(CellValueChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellBeginEdit"/> event.
		/// </summary>
		protected virtual void OnCellBeginEdit(DataGridViewCellCancelEventArgs e) {
			((DataGridViewCellCancelEventHandler)Events[nameof(CellBeginEdit)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellEndEdit"/> event.
		/// </summary>
		protected virtual void OnCellEndEdit(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(CellEndEdit)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CellPaint"/> event.
		/// </summary>
		protected virtual void OnCellPaint(DataGridViewCellPaintEventArgs e) {
			((DataGridViewCellPaintEventHandler)Events[nameof(CellPaint)])?.Invoke(this, e);
		}

		/// <summary>
		/// Handles the ToolClick event of the editor of the current cell: raises the <see cref="CellToolClick"/> event.
		/// </summary>
		internal void OnCellToolClick(object sender, ToolClickEventArgs e) {
			var handler = (DataGridViewToolClickEventHandler)Events[nameof(CellToolClick)];
			handler?.Invoke(this, new DataGridViewToolClickEventArgs(e.Tool, this.CurrentCellAddress));
		}

		/// <summary>
		/// Raises the <see cref="ToolClick"/> event.
		/// </summary>
		protected virtual void OnToolClick(ToolClickEventArgs e) {
			((ToolClickEventHandler)Events[nameof(ToolClick)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CurrentCellChanged"/> event.
		/// </summary>
		protected virtual void OnCurrentCellChanged(EventArgs e) {
			((EventHandler)Events[nameof(CurrentCellChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="SelectionChanged"/> event.
		/// </summary>
		protected internal virtual void OnSelectionChanged(EventArgs e) {
			((EventHandler)Events[nameof(SelectionChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DataError"/> event; without handlers the error is logged.
		/// </summary>
		protected virtual void OnDataError(DataGridViewDataErrorEventArgs e) {
			var handler = (DataGridViewDataErrorEventHandler)Events[nameof(DataError)];
			if (handler != null)
				handler(this, e);
			else
				LogManager.Log(e.Exception);
		}

		internal void RaiseDataError(DataGridViewDataErrorEventArgs e) {
			OnDataError(e);
		}

		/// <summary>
		/// Raises the <see cref="UserDeletingRow"/> event.
		/// </summary>
		protected virtual void OnUserDeletingRow(DataGridViewRowCancelEventArgs e) {
			((DataGridViewRowCancelEventHandler)Events[nameof(UserDeletingRow)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="UserDeletedRow"/> event.
		/// </summary>
		protected virtual void OnUserDeletedRow(DataGridViewRowEventArgs e) {
			((DataGridViewRowEventHandler)Events[nameof(UserDeletedRow)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ColumnDisplayIndexChanged"/> event.
		/// </summary>
		protected virtual void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e) {
			this.Columns.ClearSortedColumnsCache();
			((DataGridViewColumnEventHandler)Events[nameof(ColumnDisplayIndexChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Scroll"/> event.
		/// </summary>
		protected virtual void OnScroll(ScrollEventArgs e) {
			((ScrollEventHandler)Events[nameof(Scroll)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="LastCellTab"/> event.
		/// </summary>
		protected virtual void OnLastCellTab(DataGridViewCellEventArgs e) {
			((DataGridViewCellEventHandler)Events[nameof(LastCellTab)])?.Invoke(this, e);
		}

		#endregion
	}
}
