using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Displays data in a customizable grid: the current cell, cell editing and the selection.
	/// </summary>
	public partial class DataGridView {

		#region Fields

		private Point _currentCellAddress = new Point(-1, -1);
		private bool _editing;
		private bool _currentCellDirty;
		private bool _selectionPending;
		private Control _editingControl;
		private Dictionary<Type, Control> _editingControls;

		#endregion

		#region Current cell

		/// <summary>
		/// Gets or sets the current cell.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewCell CurrentCell {
			get {
				var address = _currentCellAddress;
				return IsValidCell(address.X, address.Y) ? this.Rows[address.Y].Cells[address.X] : null;
			}
			set {
				if (value == null) {
					if (EndEdit())
						SetCurrentCell(-1, -1);
					return;
				}

				if (value.DataGridView != this || value.RowIndex < 0 || value.ColumnIndex < 0)
					throw new ArgumentException(SR.GetString("DataGridView_CellDoesNotBelongToDataGridView"));

				SetCurrentCell(value.ColumnIndex, value.RowIndex);
			}
		}

		/// <summary>
		/// Gets the column (X) and row (Y) index of the current cell; -1,-1 when there is no current cell.
		/// </summary>
		[Browsable(false)]
		public Point CurrentCellAddress {
			get { return _currentCellAddress; }
		}

		/// <summary>
		/// Gets whether the current cell is being edited.
		/// </summary>
		[Browsable(false)]
		public bool IsCurrentCellInEditMode {
			get { return _editing; }
		}

		/// <summary>
		/// Gets whether the current cell has changes that have not been committed.
		/// </summary>
		[Browsable(false)]
		public bool IsCurrentCellDirty {
			get { return _currentCellDirty; }
		}

		/// <summary>
		/// Gets the control hosted by the current cell while it's being edited.
		/// </summary>
		[Browsable(false)]
		public Control EditingControl {
			get { return _editing ? _editingControl : null; }
		}

		/// <summary>
		/// True while the editing control is being initialized; changes of its value don't mark the cell dirty.
		/// </summary>
		internal bool InEditorSetup { get; set; }

		/// <summary>
		/// Makes the cell at the address the current cell, after committing the cell being edited.
		/// </summary>
		/// <returns>false when the edit of the current cell could not be committed.</returns>
		private bool SetCurrentCell(int columnIndex, int rowIndex) {
			if (_currentCellAddress.X == columnIndex && _currentCellAddress.Y == rowIndex)
				return true;

			if (!EndEdit())
				return false;

			_currentCellAddress = IsValidCell(columnIndex, rowIndex) ? new Point(columnIndex, rowIndex) : new Point(-1, -1);
			OnCurrentCellChanged(EventArgs.Empty);

			if (_editMode == DataGridViewEditMode.EditOnEnter && _currentCellAddress.X > -1)
				BeginEditInternal(true, true);

			return true;
		}

		/// <summary>
		/// Clears the current cell without committing its edit, when the structure of the grid changes.
		/// </summary>
		internal void ResetCurrentCell() {
			if (_editing)
				CloseEditor();

			_editing = false;
			_currentCellDirty = false;
			_currentCellAddress = new Point(-1, -1);
		}

		#endregion

		#region Editing

		/// <summary>
		/// Marks the current cell as changed, or unchanged, by its editing control.
		/// </summary>
		/// <param name="dirty">true when the cell has changes that are not committed.</param>
		public void NotifyCurrentCellDirty(bool dirty) {
			// the editor is being loaded with the value of the cell.
			if (this.InEditorSetup)
				return;

			if (_currentCellAddress.X > -1)
				_currentCellDirty = dirty;
		}

		/// <summary>
		/// Puts the current cell in edit mode.
		/// </summary>
		/// <param name="selectAll">true to select all the content of the cell.</param>
		/// <returns>true if the current cell is in edit mode.</returns>
		public bool BeginEdit(bool selectAll) {
			return BeginEditInternal(selectAll, true);
		}

		/// <summary>
		/// Puts the current cell in edit mode after raising <see cref="CellBeginEdit"/>.
		/// </summary>
		/// <param name="selectAll">true to select all the content of the cell.</param>
		/// <param name="showEditor">false for cells that change their value without an editor, such as check boxes.</param>
		internal bool BeginEditInternal(bool selectAll, bool showEditor) {
			var cell = this.CurrentCell;
			if (cell == null)
				return false;

			if (_editing)
				return true;

			if (cell.ReadOnly)
				return false;

			var e = new DataGridViewCellCancelEventArgs(cell.ColumnIndex, cell.RowIndex);
			OnCellBeginEdit(e);
			if (e.Cancel)
				return false;

			_editing = true;
			_currentCellDirty = false;

			if (showEditor)
				ShowEditor(cell, selectAll);

			return true;
		}

		/// <summary>
		/// Commits and ends the edit of the current cell.
		/// </summary>
		/// <returns>false when the value could not be committed; the cell stays in edit mode.</returns>
		public bool EndEdit() {
			return EndEditInternal(CancelEditAction.Commit);
		}

		/// <summary>
		/// Ends the edit of the current cell discarding the changes.
		/// </summary>
		public bool CancelEdit() {
			return EndEditInternal(CancelEditAction.Cancel);
		}

		private bool EndEditInternal(CancelEditAction action) {
			if (!_editing)
				return true;

			var cell = this.CurrentCell;
			if (action == CancelEditAction.Commit && _currentCellDirty && cell != null) {
				object formattedValue = (_editingControl as IDataGridViewEditingControl)?.GetEditingControlFormattedValue() ?? _editingControl?.Text;
				if (CommitEditInternal(formattedValue) != CommitResult.Ok)
					return false;

				// committing the row for new records may have moved the current cell.
				cell = this.CurrentCell;
			}

			_editing = false;
			_currentCellDirty = false;
			CloseEditor();

			if (cell != null)
				OnCellEndEdit(new DataGridViewCellEventArgs(cell.ColumnIndex, cell.RowIndex));

			return true;
		}

		/// <summary>
		/// Validates, parses and stores the formatted value in the current cell.
		/// </summary>
		/// <param name="formattedValue">The value in the format displayed by the cell.</param>
		internal CommitResult CommitEditInternal(object formattedValue) {
			var cell = this.CurrentCell;
			if (cell == null)
				return CommitResult.Failed;

			var validating = new DataGridViewCellValidatingEventArgs(cell.ColumnIndex, cell.RowIndex, formattedValue);
			OnCellValidating(validating);
			if (validating.Cancel)
				return CommitResult.Cancelled;

			object value;
			try {
				value = cell.ParseFormattedValue(formattedValue, cell.GetInheritedStyle(false), null, null);
			}
			catch (Exception ex) {
				if (Application.IsCriticalException(ex))
					throw;

				var dataError = new DataGridViewDataErrorEventArgs(ex, cell.ColumnIndex, cell.RowIndex);
				RaiseDataError(dataError);
				if (dataError.ThrowException)
					throw dataError.Exception;

				return CommitResult.Failed;
			}

			// the first value entered in the row for new records creates the record.
			if (cell.OwningRow != null && cell.OwningRow.IsNewRow)
				cell = CommitNewRow(cell);

			if (cell == null || !cell.SetValueInternal(value))
				return CommitResult.Failed;

			_currentCellDirty = false;
			return CommitResult.Ok;
		}

		/// <summary>
		/// Turns the row for new records into a record and adds a new row for new records;
		/// returns the cell that receives the value.
		/// </summary>
		private DataGridViewCell CommitNewRow(DataGridViewCell cell) {
			var columnIndex = cell.ColumnIndex;
			var rowIndex = cell.OwningRow.Index;

			if (_dataConnection != null) {
				// the list adds the item and notifies the grid, which inserts its row before the
				// row for new records.
				try {
					_dataConnection.AddNew();
				}
				catch (Exception ex) {
					if (Application.IsCriticalException(ex))
						throw;

					var dataError = new DataGridViewDataErrorEventArgs(ex, columnIndex, rowIndex);
					RaiseDataError(dataError);
					if (dataError.ThrowException)
						throw dataError.Exception;

					return null;
				}

				_currentCellAddress = new Point(columnIndex, rowIndex);
				return IsValidCell(columnIndex, rowIndex) ? this.Rows[rowIndex].Cells[columnIndex] : null;
			}

			// unbound: the row keeps its values and a new row for new records is added after it.
			_newRow = null;
			UpdateNewRow();
			return cell;
		}

		// loads the editing control of the cell and shows it on the client.
		private void ShowEditor(DataGridViewCell cell, bool selectAll) {
			var editor = cell.OwningColumn?.EditorInternal;
			if (editor == null && cell.EditType != null)
				editor = GetEditingControl(cell.EditType);

			if (editor == null)
				return;

			var style = cell.GetInheritedStyle(true);
			this.InEditorSetup = true;
			try {
				if (editor is IDataGridViewEditingControl editingControl)
					editingControl.DataGridView = this;

				cell.InitializeEditingControl(editor, style);

				if (editor is IDataGridViewEditingControl initialized) {
					initialized.ApplyCellStyleToEditingControl(style);
					initialized.PrepareEditingControlForEdit(selectAll);
				}
			}
			finally {
				this.InEditorSetup = false;
			}

			_editingControl = editor;

			// the client places the editor over the cell: column and row are client indexes.
			if (IsClientCreated)
				Call("editCell", cell.OwningColumn.ClientIndex, cell.OwningRow.ClientIndex, ((IWisejComponent)editor).Id);
		}

		private void CloseEditor() {
			var editor = _editingControl;
			_editingControl = null;
			if (editor != null && IsClientCreated)
				Call("closeEditor", ((IWisejComponent)editor).Id);
		}

		// true when the grid exists on the client and can receive calls.
		private bool IsClientCreated {
			get {
				var component = (IWisejComponent)this;
				return !this.IsDisposed && !component.DesignMode && !component.IsNew;
			}
		}

		/// <summary>
		/// Returns the editing control of the type, created once and hosted by the grid.
		/// </summary>
		private Control GetEditingControl(Type editType) {
			if (_editingControls == null)
				_editingControls = new Dictionary<Type, Control>();

			if (!_editingControls.TryGetValue(editType, out var editor)) {
				editor = (Control)Activator.CreateInstance(editType);
				editor.SetStyle(ControlStyles.Embedded, true);
				editor.CreateControl();
				editor.Parent = this;
				_editingControls[editType] = editor;
			}
			return editor;
		}

		private void DisposeEditingControls() {
			if (_editingControls != null) {
				foreach (var editor in _editingControls.Values)
					editor.Dispose();

				_editingControls = null;
			}
			_editingControl = null;
		}

		/// <summary>
		/// Passes the keys to the current cell before the grid.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			var cell = this.CurrentCell;
			if (cell != null) {
				cell.OnKeyDown(e);
				if (e.Handled)
					return;
			}

			base.OnKeyDown(e);
		}

		#endregion

		#region Selection

		/// <summary>
		/// Clears the selection of rows, columns and cells.
		/// </summary>
		public void ClearSelection() {
			var changed = false;

			var rows = this.Rows;
			for (int i = 0; i < rows.Count; i++) {
				var state = rows.GetRowState(i);
				if ((state & DataGridViewElementStates.Selected) != 0) {
					rows.SetRowStateInternal(i, state & ~DataGridViewElementStates.Selected);
					changed = true;
				}
			}

			foreach (DataGridViewColumn column in this.Columns) {
				if ((column.StateInternal & DataGridViewElementStates.Selected) != 0) {
					column.StateInternal &= ~DataGridViewElementStates.Selected;
					column.Update();
					changed = true;
				}
			}

			if (rows.SelectedCells.Count > 0) {
				rows.SelectedCells.Clear();
				changed = true;
			}

			if (changed) {
				ClientUpdateSelection();
				OnSelectionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Sends the ranges of selected rows to the client.
		/// </summary>
		private void ClientUpdateSelection() {
			if (_selectionPending || !IsClientCreated)
				return;

			_selectionPending = true;
			Application.Post(() => {
				_selectionPending = false;
				if (!this.IsDisposed)
					Call("setSelectionRanges", CollectSelectionRanges());
			});
		}

		// the selected visible rows as ranges of client indexes.
		private SelectionRange[] CollectSelectionRanges() {
			var ranges = new List<SelectionRange>();
			var rows = this.Rows;
			var clientIndex = -1;
			for (int i = 0; i < rows.Count; i++) {
				var state = rows.GetRowState(i);
				if ((state & DataGridViewElementStates.Visible) == 0)
					continue;

				clientIndex++;
				if ((state & DataGridViewElementStates.Selected) == 0)
					continue;

				if (ranges.Count > 0 && ranges[ranges.Count - 1].MaxIndex == clientIndex - 1) {
					var last = ranges[ranges.Count - 1];
					last.MaxIndex = clientIndex;
					ranges[ranges.Count - 1] = last;
				}
				else {
					ranges.Add(new SelectionRange { MinIndex = clientIndex, MaxIndex = clientIndex });
				}
			}
			return ranges.ToArray();
		}

		#endregion

		#region Web events

		/// <summary>
		/// Adds the client events handled by the grid to the configuration.
		/// </summary>
		private void WireWebEvents(dynamic config) {
			dynamic wiredEvents = config.wiredEvents;
			wiredEvents.Add(
				"beginEdit(Data)",
				"endEdit(Data)",
				"cancelEdit(Data)",
				"focusCellChanged(Data)",
				"selectionChanged(Data)",
				"rowHeightChanged(Data)",
				"columnWidthChanged(Data)",
				"columnPositionChanged(Data)",
				"columnVisibilityChanged(Data)",
				"gridCellTap(Data)",
				"gridCellDblTap(Data)",
				"gridCellClick(Data)",
				"gridCellDblClick(Data)",
				"lastCellTab(Col)",
				"toolClick(Tool)",
				"copy");

			// optional events are wired only when used, so the client doesn't send messages that
			// nothing handles.
			if (this.AllowRemove)
				wiredEvents.Add("deleteRow(Row)");

			if (Events[nameof(CellMouseDown)] != null || Events[nameof(CellMouseUp)] != null || Events["MouseDown"] != null || Events["MouseUp"] != null)
				wiredEvents.Add("gridCellMouseDown(Data)", "gridCellMouseUp(Data)");

			if (Events[nameof(CellMouseMove)] != null || Events["MouseMove"] != null)
				wiredEvents.Add("gridCellMouseMove(Data)");

			if (Events[nameof(CellMouseEnter)] != null || Events[nameof(CellMouseLeave)] != null)
				wiredEvents.Add("gridCellMouseEnter(Data)", "gridCellMouseLeave(Data)");

			if (Events["Scroll"] != null)
				wiredEvents.Add("scroll(Data)");
		}

		/// <summary>
		/// Invoked when the user starts editing a cell.
		/// Data format: { "row": client row index, "col": client column index }
		/// </summary>
		private void ProcessBeginEditWebEvent(WisejEventArgs e) {
			dynamic data = e.Parameters.Data;
			int col = (int)(data.col ?? 0) - 1;
			int row = this.Rows.ToRealIndex((int)(data.row ?? -1));

			if (IsValidCell(col, row) && SetCurrentCell(col, row))
				BeginEditInternal(false, true);
		}

		/// <summary>
		/// Invoked when the user ends editing a cell. The value is taken from the editing control,
		/// or from "value" when the client sends it.
		/// Data format: { "row": client row index, "col": client column index, "value": the text entered }
		/// </summary>
		private void ProcessEndEditWebEvent(WisejEventArgs e) {
			dynamic data = e.Parameters.Data;
			int col = (int)(data.col ?? 0) - 1;
			int row = this.Rows.ToRealIndex((int)(data.row ?? -1));
			object value = data.value;

			// the value of another cell is not written into the cell being edited.
			if (!_editing || _currentCellAddress != new Point(col, row)) {
				if (!IsValidCell(col, row) || !SetCurrentCell(col, row) || !BeginEditInternal(false, true))
					return;
			}

			if (value != null && _editing) {
				if (_editingControl != null)
					_editingControl.Text = Convert.ToString(value);

				NotifyCurrentCellDirty(true);
			}

			EndEdit();
		}

		/// <summary>
		/// Invoked when the user cancels the edit of a cell.
		/// </summary>
		private void ProcessCancelEditWebEvent(WisejEventArgs e) {
			CancelEdit();
		}

		/// <summary>
		/// Invoked when the user moves the focus to another cell.
		/// Data format: { "row": client row index, "col": client column index }
		/// </summary>
		private void ProcessFocusCellChangedWebEvent(WisejEventArgs e) {
			dynamic data = e.Parameters.Data;
			int col = (int)(data.col ?? 0) - 1;
			int row = this.Rows.ToRealIndex((int)(data.row ?? -1));

			SetCurrentCell(col, row);
		}

		/// <summary>
		/// Invoked when the user changes the selected rows.
		/// Data format: [{ "minIndex": first client row, "maxIndex": last client row }, ...]
		/// </summary>
		private void ProcessSelectionChangedWebEvent(WisejEventArgs e) {
			var rows = this.Rows;
			var selected = new HashSet<int>();

			var ranges = e.Parameters.Data as object[];
			if (ranges != null) {
				foreach (dynamic range in ranges) {
					int min = (int)(range.minIndex ?? -1);
					int max = (int)(range.maxIndex ?? -1);
					if (min < 0 || max < min)
						continue;

					for (int i = min; i <= max; i++) {
						var index = rows.ToRealIndex(i);
						if (IsValidRow(index))
							selected.Add(index);
					}
				}
			}

			var changed = false;
			for (int i = 0; i < rows.Count; i++) {
				var state = rows.GetRowState(i);
				var isSelected = selected.Contains(i);
				if (((state & DataGridViewElementStates.Selected) != 0) != isSelected) {
					rows.SetRowStateInternal(i, isSelected ? state | DataGridViewElementStates.Selected : state & ~DataGridViewElementStates.Selected);
					changed = true;
				}
			}

			if (changed)
				OnSelectionChanged(EventArgs.Empty);
		}

		#endregion
	}
}
