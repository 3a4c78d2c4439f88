using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Displays data in a customizable grid: the properties of the grid.
	/// </summary>
	public partial class DataGridView {

		#region Fields

		private DataGridViewColumnCollection _columns;
		private DataGridViewRow _rowTemplate;
		private ComponentToolCollection _tools;
		private Position _toolsPosition = Position.Top;

		private DataGridViewCellStyle _defaultCellStyle;
		private DataGridViewCellStyle _columnHeadersDefaultCellStyle;
		private DataGridViewCellStyle _rowHeadersDefaultCellStyle;

		private BorderStyle _borderStyle = BorderStyle.Solid;
		private DataGridViewCellBorderStyle _cellBorderStyle = DataGridViewCellBorderStyle.Both;
		private ScrollBars _scrollBars = ScrollBars.Both;
		private DataGridViewAutoSizeColumnsMode _autoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		private DataGridViewColumnHeadersHeightSizeMode _columnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
		private DataGridViewColumnSortMode _defaultSortMode = DataGridViewColumnSortMode.Automatic;
		private DataGridViewSelectionMode _selectionMode = DataGridViewSelectionMode.RowHeaderSelect;
		private DataGridViewSortSelectionMode _sortSelectionMode = DataGridViewSortSelectionMode.KeepPosition;
		private DataGridViewEditMode _editMode = DataGridViewEditMode.EditOnKeystrokeOrF2;

		private int _columnHeadersHeight = 32;
		private int _defaultRowHeight = -1;
		private int _indent = 16;
		private int _topScrollOffset;
		private int _firstDisplayedRowIndex;
		internal int _firstDisplayedColumnIndex;

		private bool _readOnly;
		private bool _multiSelect = true;
		private bool _virtualMode;
		private bool _autoGenerateColumns = true;
		private bool _allowUserToAddRows = true;
		private bool _allowUserToDeleteRows = true;
		private bool _allowUserToResizeColumns = true;
		private bool _allowUserToResizeRows = true;
		private bool _allowUserToOrderColumns;
		private bool _columnHeadersVisible = true;
		private bool _rowHeadersVisible = true;
		private bool _showFocusCell = true;
		private bool _showCellErrors = true;
		private bool _showCellToolTips = true;
		private bool _showRowErrors = true;
		private bool _showColumnVisibilityMenu;
		private bool _standardTab;
		private bool _liveResize;
		private bool _keepSameRowHeight;
		private bool _sortFrozenRows;
		private bool _initializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridView"/> class.
		/// </summary>
		public DataGridView() {
			_columns = new DataGridViewColumnCollection(this);
			this.Rows = new DataGridViewRowCollection(this);
		}

		#endregion

		#region Columns and rows

		/// <summary>
		/// Gets the collection of the columns in the grid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public DataGridViewColumnCollection Columns {
			get { return _columns; }
		}

		/// <summary>
		/// Gets the column of the row headers.
		/// </summary>
		internal DataGridViewRowHeaderColumn RowHeaderColumn {
			get { return this.Columns.RowHeaderColumn; }
		}

		/// <summary>
		/// Gets the columns selected by the user.
		/// </summary>
		[Browsable(false)]
		public DataGridViewSelectedColumnCollection SelectedColumns {
			get { return new DataGridViewSelectedColumnCollection(this); }
		}

		/// <summary>
		/// Gets the cells selected by the user.
		/// </summary>
		[Browsable(false)]
		public DataGridViewSelectedCellCollection SelectedCells {
			get { return new DataGridViewSelectedCellCollection(this); }
		}

		/// <summary>
		/// Gets or sets the row that represents the template for all the rows added to the grid.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataGridViewRow RowTemplate {
			get { return _rowTemplate ?? (_rowTemplate = new DataGridViewRow()); }
			set {
				if (value != null && value.DataGridView != null)
					throw new InvalidOperationException(SR.GetString("DataGridView_RowAlreadyBelongsToDataGridView"));

				_rowTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the cell located at the intersection of the specified column and row.
		/// </summary>
		/// <param name="columnIndex">The index of the column.</param>
		/// <param name="rowIndex">The index of the row.</param>
		[Browsable(false)]
		public DataGridViewCell this[int columnIndex, int rowIndex] {
			get { return this.Rows[rowIndex].Cells[columnIndex]; }
			set { this.Rows[rowIndex].Cells[columnIndex] = value; }
		}

		/// <summary>
		/// Gets or sets the cell located at the intersection of the column with the specified name and the specified row.
		/// </summary>
		/// <param name="columnName">The name of the column.</param>
		/// <param name="rowIndex">The index of the row.</param>
		[Browsable(false)]
		public DataGridViewCell this[string columnName, int rowIndex] {
			get { return this.Rows[rowIndex].Cells[columnName]; }
			set { this.Rows[rowIndex].Cells[columnName] = value; }
		}

		/// <summary>
		/// Gets the number of columns frozen on the left side of the grid.
		/// </summary>
		[Browsable(false)]
		public int FrozenColumns {
			get { return this.Columns.GetColumnCount(DataGridViewElementStates.Frozen | DataGridViewElementStates.Visible); }
		}

		/// <summary>
		/// Gets the number of rows frozen at the top of the grid.
		/// </summary>
		[Browsable(false)]
		public int FrozenRows {
			get { return this.Rows.GetRowCount(DataGridViewElementStates.Frozen | DataGridViewElementStates.Visible); }
		}

		#endregion

		#region Appearance

		/// <summary>
		/// Gets or sets the border style of the grid.
		/// </summary>
		[DefaultValue(BorderStyle.Solid)]
		public BorderStyle BorderStyle {
			get { return _borderStyle; }
			set {
				if (_borderStyle != value) {
					_borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the grid lines displayed between the cells.
		/// </summary>
		[DefaultValue(DataGridViewCellBorderStyle.Both)]
		public DataGridViewCellBorderStyle CellBorderStyle {
			get { return _cellBorderStyle; }
			set {
				if (_cellBorderStyle != value) {
					_cellBorderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the scroll bars displayed by the grid.
		/// </summary>
		[DefaultValue(ScrollBars.Both)]
		public ScrollBars ScrollBars {
			get { return _scrollBars; }
			set {
				if (_scrollBars != value) {
					_scrollBars = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default cell style applied to the cells when no other style is set.
		/// </summary>
		public DataGridViewCellStyle DefaultCellStyle {
			get { return _defaultCellStyle ?? (_defaultCellStyle = new DataGridViewCellStyle(this, DataGridViewCellStyleScopes.DataGridView)); }
			set {
				value?.SetOwner(this, DataGridViewCellStyleScopes.DataGridView);
				_defaultCellStyle = value;
				OnDefaultCellStyleChanged(value);
			}
		}

		internal DataGridViewCellStyle DefaultCellStyleInternal {
			get { return _defaultCellStyle; }
		}

		/// <summary>
		/// Gets or sets the default style of the column headers.
		/// </summary>
		public DataGridViewCellStyle ColumnHeadersDefaultCellStyle {
			get { return _columnHeadersDefaultCellStyle ?? (_columnHeadersDefaultCellStyle = new DataGridViewCellStyle(this, DataGridViewCellStyleScopes.ColumnHeaders)); }
			set {
				value?.SetOwner(this, DataGridViewCellStyleScopes.ColumnHeaders);
				_columnHeadersDefaultCellStyle = value;
				OnDefaultCellStyleChanged(value);
			}
		}

		internal DataGridViewCellStyle ColumnHeadersDefaultCellStyleInternal {
			get { return _columnHeadersDefaultCellStyle; }
		}

		/// <summary>
		/// Gets or sets the default style of the row headers.
		/// </summary>
		public DataGridViewCellStyle RowHeadersDefaultCellStyle {
			get { return _rowHeadersDefaultCellStyle ?? (_rowHeadersDefaultCellStyle = new DataGridViewCellStyle(this, DataGridViewCellStyleScopes.RowHeader)); }
			set {
				value?.SetOwner(this, DataGridViewCellStyleScopes.RowHeader);
				_rowHeadersDefaultCellStyle = value;
				OnDefaultCellStyleChanged(value);
			}
		}

		/// <summary>
		/// Gets or sets the height of the column headers.
		/// </summary>
		[DefaultValue(32)]
		public int ColumnHeadersHeight {
			get { return _columnHeadersHeight; }
			set {
				if (value < 4 || value > DataGridViewBand.MAXSIZE)
					throw new ArgumentOutOfRangeException(nameof(ColumnHeadersHeight), SR.GetString("InvalidArgument", "ColumnHeadersHeight", value));

				if (_columnHeadersHeight != value) {
					_columnHeadersHeight = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets how the height of the column headers is adjusted.
		/// </summary>
		[DefaultValue(DataGridViewColumnHeadersHeightSizeMode.EnableResizing)]
		public DataGridViewColumnHeadersHeightSizeMode ColumnHeadersHeightSizeMode {
			get { return _columnHeadersHeightSizeMode; }
			set {
				if (_columnHeadersHeightSizeMode != value) {
					_columnHeadersHeightSizeMode = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the column headers are displayed.
		/// </summary>
		[DefaultValue(true)]
		public bool ColumnHeadersVisible {
			get { return _columnHeadersVisible; }
			set {
				if (_columnHeadersVisible != value) {
					_columnHeadersVisible = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the row headers are displayed.
		/// </summary>
		[DefaultValue(true)]
		public bool RowHeadersVisible {
			get { return _rowHeadersVisible; }
			set {
				if (_rowHeadersVisible != value) {
					_rowHeadersVisible = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the row headers.
		/// </summary>
		public int RowHeadersWidth {
			get { return this.Columns.RowHeaderColumn.Width; }
			set { this.Columns.RowHeaderColumn.Width = value; }
		}

		/// <summary>
		/// Gets or sets the default height of the rows.
		/// </summary>
		public int DefaultRowHeight {
			get { return _defaultRowHeight > 0 ? _defaultRowHeight : 32; }
			set {
				if (_defaultRowHeight != value) {
					_defaultRowHeight = value;
					Update();
				}
			}
		}

		internal bool ShouldSerializeDefaultRowHeight() {
			return _defaultRowHeight > 0;
		}

		private void ResetDefaultRowHeight() {
			this.DefaultRowHeight = -1;
		}

		/// <summary>
		/// Gets or sets the indentation of the child rows, in pixels.
		/// </summary>
		[DefaultValue(16)]
		public int Indent {
			get { return _indent; }
			set {
				if (_indent != value) {
					_indent = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the space, in pixels, between the column headers and the first row.
		/// </summary>
		[DefaultValue(0)]
		public int TopScrollOffset {
			get { return _topScrollOffset; }
			set {
				if (_topScrollOffset != value) {
					_topScrollOffset = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the client keeps the same height for all the rows.
		/// </summary>
		[DefaultValue(false)]
		public bool KeepSameRowHeight {
			get { return _keepSameRowHeight; }
			set {
				if (_keepSameRowHeight != value) {
					_keepSameRowHeight = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the columns and rows are resized while the user drags the divider.
		/// </summary>
		[DefaultValue(false)]
		public bool LiveResize {
			get { return _liveResize; }
			set {
				if (_liveResize != value) {
					_liveResize = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the focused cell is marked on the client.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowFocusCell {
			get { return _showFocusCell; }
			set {
				if (_showFocusCell != value) {
					_showFocusCell = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the cells show their error text.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowCellErrors {
			get { return _showCellErrors; }
			set {
				if (_showCellErrors != value) {
					_showCellErrors = value;
					ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the cells show their tooltip.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowCellToolTips {
			get { return _showCellToolTips; }
			set {
				if (_showCellToolTips != value) {
					_showCellToolTips = value;
					ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the row headers show the error text of the rows.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowRowErrors {
			get { return _showRowErrors; }
			set {
				if (_showRowErrors != value) {
					_showRowErrors = value;
					ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the column headers show the button that opens the column visibility menu.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowColumnVisibilityMenu {
			get { return _showColumnVisibilityMenu; }
			set {
				if (_showColumnVisibilityMenu != value) {
					_showColumnVisibilityMenu = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets the collection of tools displayed by the grid.
		/// </summary>
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools {
			get { return _tools ?? (_tools = new ComponentToolCollection(this)); }
		}

		/// <summary>
		/// Gets or sets the position of the <see cref="Tools"/>.
		/// </summary>
		[DefaultValue(Position.Top)]
		public Position ToolsPosition {
			get { return _toolsPosition; }
			set {
				if (_toolsPosition != value) {
					_toolsPosition = value;
					Update();
				}
			}
		}

		#endregion

		#region Behavior

		/// <summary>
		/// Gets or sets whether the user can edit the cells of the grid.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly {
			get { return _readOnly; }
			set {
				if (_readOnly != value) {
					_readOnly = value;
					if (value)
						EndEdit();

					UpdateNewRow();
					Update();
					ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user can add rows using the new row at the bottom of the grid.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowUserToAddRows {
			get { return _allowUserToAddRows; }
			set {
				if (_allowUserToAddRows != value) {
					_allowUserToAddRows = value;
					UpdateNewRow();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user can delete rows.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowUserToDeleteRows {
			get { return _allowUserToDeleteRows; }
			set { _allowUserToDeleteRows = value; }
		}

		/// <summary>
		/// Gets or sets whether the user can resize the columns.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowUserToResizeColumns {
			get { return _allowUserToResizeColumns; }
			set {
				if (_allowUserToResizeColumns != value) {
					_allowUserToResizeColumns = value;
					UpdateColumns();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user can resize the rows.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowUserToResizeRows {
			get { return _allowUserToResizeRows; }
			set {
				if (_allowUserToResizeRows != value) {
					_allowUserToResizeRows = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user can move the columns.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowUserToOrderColumns {
			get { return _allowUserToOrderColumns; }
			set {
				if (_allowUserToOrderColumns != value) {
					_allowUserToOrderColumns = value;
					UpdateColumns();
				}
			}
		}

		/// <summary>
		/// Gets or sets how the widths of the columns are adjusted.
		/// </summary>
		[DefaultValue(DataGridViewAutoSizeColumnsMode.None)]
		public DataGridViewAutoSizeColumnsMode AutoSizeColumnsMode {
			get { return _autoSizeColumnsMode; }
			set {
				if (_autoSizeColumnsMode != value) {
					_autoSizeColumnsMode = value;
					UpdateColumns();
				}
			}
		}

		/// <summary>
		/// Gets or sets the sort mode of the columns that don't set their own.
		/// </summary>
		[DefaultValue(DataGridViewColumnSortMode.Automatic)]
		public DataGridViewColumnSortMode DefaultSortMode {
			get { return _defaultSortMode; }
			set {
				if (value == DataGridViewColumnSortMode.NotSet)
					throw new ArgumentOutOfRangeException(nameof(DefaultSortMode));

				if (_defaultSortMode != value) {
					_defaultSortMode = value;
					UpdateColumns();
				}
			}
		}

		/// <summary>
		/// Gets or sets how the cells can be selected.
		/// </summary>
		[DefaultValue(DataGridViewSelectionMode.RowHeaderSelect)]
		public DataGridViewSelectionMode SelectionMode {
			get { return _selectionMode; }
			set {
				if (_selectionMode != value) {
					_selectionMode = value;
					ClearSelection();
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user can select more than one row at a time.
		/// </summary>
		[DefaultValue(true)]
		public bool MultiSelect {
			get { return _multiSelect; }
			set {
				if (_multiSelect != value) {
					_multiSelect = value;
					ClearSelection();
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets what happens to the selection when the rows are sorted.
		/// </summary>
		[DefaultValue(DataGridViewSortSelectionMode.KeepPosition)]
		public DataGridViewSortSelectionMode SortSelectionMode {
			get { return _sortSelectionMode; }
			set { _sortSelectionMode = value; }
		}

		/// <summary>
		/// Gets or sets whether sorting also moves the frozen rows.
		/// </summary>
		[DefaultValue(false)]
		public bool SortFrozenRows {
			get { return _sortFrozenRows; }
			set { _sortFrozenRows = value; }
		}

		/// <summary>
		/// Gets or sets how cell editing begins.
		/// </summary>
		[DefaultValue(DataGridViewEditMode.EditOnKeystrokeOrF2)]
		public DataGridViewEditMode EditMode {
			get { return _editMode; }
			set {
				if (_editMode != value) {
					_editMode = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the TAB key moves the focus to the next control instead of the next cell.
		/// </summary>
		[DefaultValue(false)]
		public bool StandardTab {
			get { return _standardTab; }
			set {
				if (_standardTab != value) {
					_standardTab = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the values of the unbound cells are supplied by the application (virtual mode).
		/// </summary>
		[DefaultValue(false)]
		public bool VirtualMode {
			get { return _virtualMode; }
			set {
				if (_virtualMode != value) {
					_virtualMode = value;
					ClientReloadData();
				}
			}
		}

		#endregion

		#region Scrolling

		/// <summary>
		/// Gets or sets the index of the first row displayed by the client.
		/// </summary>
		[Browsable(false)]
		public int FirstDisplayedRowIndex {
			get { return _firstDisplayedRowIndex; }
			set {
				if (value < 0 || (value >= this.Rows.Count && this.Rows.Count > 0))
					throw new ArgumentOutOfRangeException(nameof(FirstDisplayedRowIndex));

				_firstDisplayedRowIndex = value;
				this.Rows.UpdateDisplayedState();
			}
		}

		/// <summary>
		/// Gets the index of the first scrollable column displayed by the client.
		/// </summary>
		[Browsable(false)]
		public int FirstDisplayedColumnIndex {
			get { return _firstDisplayedColumnIndex; }
		}

		/// <summary>
		/// Gets the number of rows the client displays.
		/// </summary>
		[Browsable(false)]
		public int VisibleRowCount { get; internal set; }

		/// <summary>
		/// Gets the horizontal scroll position of the client, in pixels.
		/// </summary>
		[Browsable(false)]
		internal int ScrollX { get; set; }

		#endregion

		#region ISupportInitialize

		/// <summary>
		/// Signals the start of the initialization of the grid.
		/// </summary>
		public void BeginInit() {
			_initializing = true;
		}

		/// <summary>
		/// Signals the end of the initialization of the grid; binds the data source set during the initialization.
		/// </summary>
		public void EndInit() {
			_initializing = false;
			if (this.DataSource != null && this.DataConnection == null)
				SetDataConnection(true);
			else
				UpdateNewRow();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns true when <paramref name="columnIndex"/> is the index of a column.
		/// </summary>
		internal bool IsValidColumn(int columnIndex) {
			return columnIndex > -1 && columnIndex < this.Columns.Count;
		}

		/// <summary>
		/// Returns true when <paramref name="rowIndex"/> is the index of a row.
		/// </summary>
		internal bool IsValidRow(int rowIndex) {
			return rowIndex > -1 && rowIndex < this.Rows.Count;
		}

		/// <summary>
		/// Returns true when the indexes address a data cell.
		/// </summary>
		internal bool IsValidCell(int columnIndex, int rowIndex) {
			return IsValidColumn(columnIndex) && IsValidRow(rowIndex);
		}

		/// <summary>
		/// Returns the cell, header cell or grid that is the target of a drag and drop operation at the specified cell address.
		/// </summary>
		/// <param name="columnIndex">The column index; -1 is the row header.</param>
		/// <param name="rowIndex">The row index; -1 is the column header.</param>
		/// <param name="includeHeaders">true to return header cells.</param>
		internal object GetTargetCell(int columnIndex, int rowIndex, bool includeHeaders) {
			if (IsValidCell(columnIndex, rowIndex))
				return this.Rows[rowIndex].Cells[columnIndex];

			if (includeHeaders) {
				if (columnIndex == -1 && IsValidRow(rowIndex))
					return this.Rows[rowIndex].HeaderCell;
				if (rowIndex == -1 && IsValidColumn(columnIndex))
					return this.Columns[columnIndex].HeaderCell;
			}

			return this;
		}

		/// <summary>
		/// Renders a row with the default values of the cells, shown by the designer.
		/// </summary>
		internal object GenerateDesignRow() {
			var row = (DataGridViewRow)this.RowTemplate.Clone();
			row.DataGridView = this;
			CompleteCellsCollection(row.Cells);
			try {
				return row.Render();
			}
			finally {
				row.DataGridView = null;
			}
		}

		// adds text box columns or removes the last columns to reach the count.
		private void SetColumnCount(int count) {
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(ColumnCount));
			if (count > 0 && _dataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridView_CannotSetColumnCountOnDataBoundDataGridView"));

			var columns = this.Columns;
			while (columns.Count < count)
				columns.Add(new DataGridViewTextBoxColumn());
			while (columns.Count > count)
				columns.RemoveAt(columns.Count - 1);
		}

		// adds rows or removes the last rows, before the row for new records, to reach the count.
		private void SetRowCount(int count) {
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(RowCount));
			if (_dataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridView_CannotSetRowCountOnDataBoundDataGridView"));

			var rows = this.Rows;
			var newRow = this.NewRowIndex > -1 ? 1 : 0;
			count = Math.Max(count, newRow);
			if (rows.Count < count)
				rows.Add(count - rows.Count);
			else if (rows.Count > count)
				rows.RemoveRange(count - newRow, rows.Count - count);
		}

		// pushes all the columns to the client, for the grid properties that columns inherit.
		private void UpdateColumns() {
			foreach (DataGridViewColumn column in this.Columns)
				column.Update();

			Update();
		}

		/// <summary>
		/// Releases the resources used by the grid.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				_dataConnection?.Dispose();
				_dataConnection = null;
				_tools?.Clear(true);
				DisposeEditingControls();
				this.Columns.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
