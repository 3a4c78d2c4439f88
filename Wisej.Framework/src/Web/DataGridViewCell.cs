using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents an individual cell in a <see cref="DataGridView"/> control.
	/// </summary>
	/// <remarks>
	/// The cell of a data bound column reads and writes its value through the grid's data connection;
	/// the cell of an unbound column keeps its own value.
	/// </remarks>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCell : ICloneable, IDisposable, IHasPropertyStore {

		private static readonly int _styleKey = PropertyStore.NewKey;
		private static readonly int _valueTypeKey = PropertyStore.NewKey;
		private static readonly int _errorTextKey = PropertyStore.NewKey;
		private static readonly int _toolTipTextKey = PropertyStore.NewKey;
		private static readonly int _tagKey = PropertyStore.NewKey;
		private static readonly int _controlKey = PropertyStore.NewKey;

		private object _value;
		private DataGridView _dataGridView;
		private DataGridViewElementStates _state;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCell"/> class.
		/// </summary>
		public DataGridViewCell() {
		}

		PropertyStore IHasPropertyStore.Properties { get; set; }

		#region Properties

		/// <summary>
		/// Gets the <see cref="DataGridView"/> control associated with this cell.
		/// </summary>
		[Browsable(false)]
		public DataGridView DataGridView {
			get { return _dataGridView; }
			internal set {
				if (_dataGridView != value) {
					_dataGridView = value;
					OnDataGridViewChanged();
				}
			}
		}

		/// <summary>
		/// Gets the column that contains this cell.
		/// </summary>
		[Browsable(false)]
		public DataGridViewColumn OwningColumn { get; internal set; }

		/// <summary>
		/// Gets the row that contains this cell.
		/// </summary>
		[Browsable(false)]
		public DataGridViewRow OwningRow { get; internal set; }

		/// <summary>
		/// Gets the column index for this cell; -1 when the cell is not in a column.
		/// </summary>
		[Browsable(false)]
		public int ColumnIndex {
			get { return this.OwningColumn?.Index ?? -1; }
		}

		/// <summary>
		/// Gets the index of the cell's parent row; -1 when the cell is not in a row.
		/// </summary>
		[Browsable(false)]
		public int RowIndex {
			get { return this.OwningRow?.Index ?? -1; }
		}

		/// <summary>
		/// Gets the index of the column of the cell on the client, where 0 is the row header column.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual int ClientColIndex {
			get { return this.OwningColumn?.ClientIndex ?? this.ColumnIndex + 1; }
		}

		/// <summary>
		/// The name under which the cell's data, style, error and tooltip are sent to the client.
		/// </summary>
		internal string ColumnDataName {
			get { return this.ClientColIndex.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Gets or sets the value associated with this cell.
		/// </summary>
		[Browsable(false)]
		public object Value {
			get { return GetValue(); }
			set { SetValueInternal(value); }
		}

		/// <summary>
		/// Gets or sets the value stored by the cell, without going through the data connection.
		/// </summary>
		internal object ValueInternal {
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets the data type of the values in the cell.
		/// </summary>
		[Browsable(false)]
		public virtual Type ValueType {
			get {
				var valueType = this.GetProperty<Type>(_valueTypeKey, default(Type));
				if (valueType == null && this.OwningColumn != null)
					valueType = this.OwningColumn.ValueType;

				return valueType;
			}
			set {
				this.SetProperty(_valueTypeKey, value, null);
			}
		}

		/// <summary>
		/// Gets the type of the formatted value associated with the cell.
		/// </summary>
		[Browsable(false)]
		public virtual Type FormattedValueType {
			get { return typeof(string); }
		}

		/// <summary>
		/// Gets the value of the cell as formatted for display.
		/// </summary>
		[Browsable(false)]
		public object FormattedValue {
			get {
				DataGridViewCellStyle style = null;
				return GetFormattedValue(GetValue(), ref style, null, null);
			}
		}

		/// <summary>
		/// Gets the current, formatted value of the cell, taken from the editing control while the cell is being edited.
		/// </summary>
		[Browsable(false)]
		public object EditedFormattedValue {
			get {
				if (this.IsInEditMode && this.DataGridView.EditingControl is IDataGridViewEditingControl editingControl)
					return editingControl.GetEditingControlFormattedValue();

				return this.FormattedValue;
			}
		}

		/// <summary>
		/// Gets the default value for a cell in the row for new records.
		/// </summary>
		[Browsable(false)]
		public virtual object DefaultNewRowValue {
			get { return null; }
		}

		/// <summary>
		/// Gets the type of the cell's hosted editing control.
		/// </summary>
		[Browsable(false)]
		public virtual Type EditType {
			get { return typeof(DataGridViewTextBoxEditingControl); }
		}

		/// <summary>
		/// Gets the name of the client renderer of the cell; null uses the default text renderer.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual string CellRenderer {
			get { return null; }
		}

		/// <summary>
		/// Gets the converter used to convert the value of the cell.
		/// </summary>
		protected virtual TypeConverter ValueTypeConverter {
			get {
				var column = this.OwningColumn;
				if (column != null && column.BoundColumnConverter != null)
					return column.BoundColumnConverter;

				var valueType = this.ValueType;
				return valueType == null ? null : TypeDescriptor.GetConverter(valueType);
			}
		}

		/// <summary>
		/// Gets the converter used to convert the formatted value of the cell.
		/// </summary>
		protected virtual TypeConverter FormattedValueTypeConverter {
			get {
				var formattedValueType = this.FormattedValueType;
				return formattedValueType == null ? null : TypeDescriptor.GetConverter(formattedValueType);
			}
		}

		/// <summary>
		/// Gets or sets the style of the cell.
		/// </summary>
		[Browsable(true)]
		public DataGridViewCellStyle Style {
			get {
				var style = this.StyleInternal;
				if (style == null) {
					style = new DataGridViewCellStyle(this, DataGridViewCellStyleScopes.Cell);
					this.SetProperty(_styleKey, style);
				}
				return style;
			}
			set {
				value?.SetOwner(this, DataGridViewCellStyleScopes.Cell);
				if (this.SetProperty(_styleKey, value, null))
					Update();
			}
		}

		internal DataGridViewCellStyle StyleInternal {
			get { return this.GetProperty<DataGridViewCellStyle>(_styleKey, default(DataGridViewCellStyle)); }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Style"/> property has been set.
		/// </summary>
		[Browsable(false)]
		public bool HasStyle {
			get { return this.HasProperty(_styleKey); }
		}

		/// <summary>
		/// Gets the style currently applied to the cell, merged with the styles of the row, the column and the grid.
		/// </summary>
		[Browsable(false)]
		public DataGridViewCellStyle InheritedStyle {
			get { return GetInheritedStyle(true); }
		}

		/// <summary>
		/// Gets or sets the text describing an error condition associated with the cell.
		/// </summary>
		[Browsable(false)]
		public string ErrorText {
			get { return GetErrorText(); }
			set {
				if (this.SetProperty(_errorTextKey, string.IsNullOrEmpty(value) ? null : value, null))
					Update();
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text associated with this cell.
		/// </summary>
		[DefaultValue("")]
		public string ToolTipText {
			get { return this.GetProperty(_toolTipTextKey, string.Empty); }
			set {
				if (this.SetProperty(_toolTipTextKey, string.IsNullOrEmpty(value) ? null : value, null))
					Update();
			}
		}

		/// <summary>
		/// Gets or sets the object that contains supplemental data about the cell.
		/// </summary>
		[Browsable(false)]
		public object Tag {
			get { return this.GetProperty<object>(_tagKey, default(object)); }
			set { this.SetProperty(_tagKey, value, null); }
		}

		/// <summary>
		/// Gets or sets a child control displayed in the cell.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Control {
			get { return this.GetProperty<Control>(_controlKey, default(Control)); }
			set {
				var control = this.Control;
				if (control != value) {
					if (control != null) {
						control.Parent = null;
						control.SetStyle(ControlStyles.Embedded, false);
					}

					if (value == null) {
						this.RemoveProperty(_controlKey);
					}
					else {
						// the control is hosted by the grid and placed in the cell by the client.
						value.SetStyle(ControlStyles.Embedded, true);
						value.CreateControl();
						value.Parent = this.DataGridView;
						this.SetProperty(_controlKey, value);
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cell is read-only, either by itself or through its row, column or grid.
		/// </summary>
		[Browsable(false)]
		public virtual bool ReadOnly {
			get {
				return _state.HasFlag(DataGridViewElementStates.ReadOnly)
					|| (this.OwningRow?.ReadOnly ?? false)
					|| (this.OwningColumn?.ReadOnly ?? false)
					|| (this.DataGridView?.ReadOnly ?? false);
			}
			set {
				if (value)
					_state |= DataGridViewElementStates.ReadOnly;
				else
					_state &= ~DataGridViewElementStates.ReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell has been selected.
		/// </summary>
		[Browsable(false)]
		public virtual bool Selected {
			get {
				var dataGridView = this.DataGridView;
				if (dataGridView != null && this.RowIndex > -1 && this.ColumnIndex > -1) {
					return dataGridView.Rows.IsCellSelected(this.ColumnIndex, this.RowIndex)
						|| (this.OwningRow?.Selected ?? false)
						|| (this.OwningColumn?.Selected ?? false);
				}
				return _state.HasFlag(DataGridViewElementStates.Selected);
			}
			set {
				var dataGridView = this.DataGridView;
				if (dataGridView != null && this.RowIndex > -1 && this.ColumnIndex > -1) {
					if (dataGridView.Rows.SetSelectedCell(this.ColumnIndex, this.RowIndex, value))
						dataGridView.OnSelectionChanged(EventArgs.Empty);
				}
				else if (value)
					_state |= DataGridViewElementStates.Selected;
				else
					_state &= ~DataGridViewElementStates.Selected;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cell is in a row or column that has been frozen.
		/// </summary>
		[Browsable(false)]
		public bool Frozen {
			get { return (this.OwningRow?.Frozen ?? false) || (this.OwningColumn?.Frozen ?? false); }
		}

		/// <summary>
		/// Gets a value indicating whether the cell is in a row and column that are visible.
		/// </summary>
		[Browsable(false)]
		public bool Visible {
			get { return (this.OwningRow?.Visible ?? true) && (this.OwningColumn?.Visible ?? true); }
		}

		/// <summary>
		/// Gets a value indicating whether the cell is in a row and column that are displayed.
		/// </summary>
		[Browsable(false)]
		public bool Displayed {
			get { return (this.OwningRow?.Displayed ?? false) && (this.OwningColumn?.Displayed ?? false); }
		}

		/// <summary>
		/// Gets the user interface (UI) state of the cell.
		/// </summary>
		[Browsable(false)]
		public virtual DataGridViewElementStates State {
			get {
				var state = DataGridViewElementStates.None;
				if (this.ReadOnly)
					state |= DataGridViewElementStates.ReadOnly;
				if (this.Selected)
					state |= DataGridViewElementStates.Selected;
				if (this.Frozen)
					state |= DataGridViewElementStates.Frozen;
				if (this.Visible)
					state |= DataGridViewElementStates.Visible;
				if (this.Displayed)
					state |= DataGridViewElementStates.Displayed;
				return state;
			}
		}

		/// <summary>
		/// Gets or sets the flags stored by the cell itself.
		/// </summary>
		internal DataGridViewElementStates StateInternal {
			get { return _state; }
			set { _state = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the cell is the current cell of the grid.
		/// </summary>
		internal bool IsCurrentCell {
			get {
				var dataGridView = this.DataGridView;
				return dataGridView != null
					&& this.RowIndex > -1
					&& dataGridView.CurrentCellAddress == new Point(this.ColumnIndex, this.RowIndex);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this cell is currently being edited.
		/// </summary>
		[Browsable(false)]
		public bool IsInEditMode {
			get { return this.IsCurrentCell && this.DataGridView.IsCurrentCellInEditMode; }
		}

		/// <summary>
		/// Gets a value indicating whether the user can change the value of the cell.
		/// </summary>
		internal bool Editable {
			get { return this.DataGridView != null && !this.ReadOnly; }
		}

		/// <summary>
		/// Gets a value indicating whether the cell is painted on the server by the CellPaint event.
		/// </summary>
		[Browsable(false)]
		public virtual bool UserPaint {
			get { return this.OwningColumn?.UserPaint ?? false; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the value of the cell: from the data connection for a bound column, otherwise the stored value.
		/// </summary>
		protected virtual object GetValue() {
			var dataGridView = this.DataGridView;
			var column = this.OwningColumn;
			var row = this.OwningRow;
			if (dataGridView != null && column != null && row != null && row.Index > -1) {
				var dataConnection = dataGridView.DataConnection;
				if (dataConnection != null && column.IsDataBound && column.BoundColumnIndex > -1 && !row.IsNewRow)
					return dataConnection.GetValue(column.BoundColumnIndex, row.Index);
			}
			return _value;
		}

		/// <summary>
		/// Sets the value of the cell: into the data connection for a bound column, otherwise in the cell.
		/// </summary>
		/// <returns>true if the value was accepted.</returns>
		internal bool SetValueInternal(object value) {
			var dataGridView = this.DataGridView;
			var column = this.OwningColumn;
			var row = this.OwningRow;
			if (dataGridView != null && column != null && row != null && row.Index > -1) {
				var dataConnection = dataGridView.DataConnection;
				if (dataConnection != null && column.IsDataBound && column.BoundColumnIndex > -1 && !row.IsNewRow) {
					if (!dataConnection.PushValue(column.BoundColumnIndex, row.Index, value))
						return false;

					dataGridView.OnCellValueChanged(this);
					return true;
				}
			}

			if (!object.Equals(_value, value)) {
				_value = value;
				dataGridView?.OnCellValueChanged(this);
			}
			return true;
		}

		/// <summary>
		/// Returns the style applied to the cell merged with the styles of the row, the column and the grid.
		/// </summary>
		/// <param name="includeVisualProperties">true to merge the visual values (colors, font, alignment...) too.</param>
		public virtual DataGridViewCellStyle GetInheritedStyle(bool includeVisualProperties) {
			var own = this.StyleInternal;
			var style = own != null ? own.Clone() : new DataGridViewCellStyle();

			DataGridViewCellStyle.Merge(style, this.OwningRow?.DefaultCellStyleInternal, includeVisualProperties);
			DataGridViewCellStyle.Merge(style, this.OwningColumn?.DefaultCellStyleInternal, includeVisualProperties);
			DataGridViewCellStyle.Merge(style, this.DataGridView?.DefaultCellStyleInternal, includeVisualProperties);
			return style;
		}

		/// <summary>
		/// Gets the value of the cell as formatted for display, after raising the CellFormatting event.
		/// </summary>
		/// <param name="value">The value to be formatted.</param>
		/// <param name="cellStyle">The style in effect for the cell; null uses the inherited style.</param>
		/// <param name="valueTypeConverter">The converter of the value type, or null.</param>
		/// <param name="formattedTypeConverter">The converter of the formatted value type, or null.</param>
		protected virtual object GetFormattedValue(object value, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedTypeConverter) {
			if (cellStyle == null)
				cellStyle = GetInheritedStyle(true);

			var formattedValueType = this.FormattedValueType;
			if (this.DataGridView != null) {
				var e = new DataGridViewCellFormattingEventArgs(this.ColumnIndex, this.RowIndex, value, formattedValueType, cellStyle);
				OnCellFormatting(e);

				// handlers may replace the style used for this value.
				cellStyle = e.CellStyle ?? cellStyle;
				if (e.FormattingApplied)
					return e.Value;

				value = e.Value;
			}

			try {
				return Formatter.FormatObject(
					value,
					formattedValueType,
					valueTypeConverter ?? this.ValueTypeConverter,
					formattedTypeConverter ?? this.FormattedValueTypeConverter,
					cellStyle.Format,
					cellStyle.FormatProvider ?? CultureInfo.CurrentCulture,
					cellStyle.NullValue,
					cellStyle.DataSourceNullValue);
			}
			catch (Exception ex) {
				if (Application.IsCriticalException(ex))
					throw;

				var dea = new DataGridViewDataErrorEventArgs(ex, this.ColumnIndex, this.RowIndex);
				RaiseDataError(dea);
				if (dea.ThrowException)
					throw dea.Exception;

				return null;
			}
		}

		/// <summary>
		/// Gets the value of the cell formatted for display with the specified style.
		/// </summary>
		internal object GetFormattedValue(ref DataGridViewCellStyle cellStyle) {
			return GetFormattedValue(GetValue(), ref cellStyle, null, null);
		}

		/// <summary>
		/// Converts a value formatted for display to an actual cell value.
		/// </summary>
		/// <param name="formattedValue">The display value of the cell.</param>
		/// <param name="cellStyle">The style in effect for the cell.</param>
		/// <param name="formattedValueTypeConverter">The converter of the display value type, or null.</param>
		/// <param name="valueTypeConverter">The converter of the cell value type, or null.</param>
		public virtual object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {
			if (cellStyle == null)
				throw new ArgumentNullException(nameof(cellStyle));

			var valueType = this.ValueType ?? typeof(object);
			var formattedValueType = this.FormattedValueType ?? typeof(string);

			return Formatter.ParseObject(
				formattedValue,
				valueType,
				formattedValue?.GetType() ?? formattedValueType,
				valueTypeConverter ?? this.ValueTypeConverter,
				formattedValueTypeConverter ?? this.FormattedValueTypeConverter,
				cellStyle.FormatProvider ?? CultureInfo.CurrentCulture,
				cellStyle.NullValue,
				cellStyle.DataSourceNullValue ?? Formatter.GetDefaultDataSourceNullValue(valueType));
		}

		/// <summary>
		/// Raises the <see cref="DataGridView.CellFormatting"/> event of the grid.
		/// </summary>
		/// <param name="e">The formatting event data.</param>
		protected internal virtual void OnCellFormatting(DataGridViewCellFormattingEventArgs e) {
			this.DataGridView?.OnCellFormatting(e);
		}

		/// <summary>
		/// Returns the data sent to the client for this cell: the formatted value, escaped for display.
		/// </summary>
		/// <param name="cellStyle">The style of the cell; null uses the inherited style and returns it.</param>
		/// <param name="includeVisualProperties">true to include the visual values in the inherited style.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties) {
			var value = GetValue();
			cellStyle = cellStyle ?? GetInheritedStyle(includeVisualProperties);

			var formattedValue = GetFormattedValue(value, ref cellStyle, null, null);
			if (formattedValue is string text) {
				if (text.Length == 0)
					return null;

				return TextUtils.EscapeTextInternal(text, this.OwningColumn?.AllowHtml ?? false, false, true);
			}
			return formattedValue;
		}

		/// <summary>
		/// Renders the cell into the row data sent to the client, keyed by <see cref="ColumnDataName"/>.
		/// </summary>
		/// <param name="data">Receives the value of the cell.</param>
		/// <param name="styles">Receives the style of the cell, when it has one.</param>
		/// <param name="errors">Receives the error text of the cell; null when errors are not shown.</param>
		/// <param name="tooltips">Receives the tooltip of the cell; null when tooltips are not shown.</param>
		protected internal virtual void Render(dynamic data, dynamic styles, dynamic errors, dynamic tooltips) {
			var name = this.ColumnDataName;

			// the cell's own visual values plus the inherited formatting values; CellFormatting
			// handlers may change it.
			var style = GetInheritedStyle(false);

			var control = this.Control;
			if (control != null) {
				dynamic widget = new DynamicObject();
				widget.widget = ((IWisejComponent)control).Id;
				widget.widgetDock = control.Dock;
				data[name] = widget;
			}
			else {
				var value = GetCellDataValue(ref style, false);
				if (value != null)
					data[name] = value;
			}

			dynamic cellStyle = style.Render();
			if (this.UserPaint) {
				// the cell is painted on the server and shown as its background image.
				cellStyle.backgroundImages = new {
					alignment = ContentAlignment.TopLeft,
					layout = ImageLayout.OriginalSize,
					image = GetUserPaintCellUrl()
				};
			}
			if (!((DynamicObject)cellStyle).IsEmpty)
				styles[name] = cellStyle;

			if (errors != null) {
				var errorText = this.ErrorText;
				if (!string.IsNullOrEmpty(errorText))
					errors[name] = TextUtils.EscapeTextInternal(errorText);
			}

			if (tooltips != null) {
				var toolTipText = this.ToolTipText;
				if (!string.IsNullOrEmpty(toolTipText))
					tooltips[name] = TextUtils.EscapeTextInternal(toolTipText);
			}
		}

		/// <summary>
		/// Returns the error text of the cell: its own text or, for a bound cell, the error of the data item.
		/// </summary>
		protected virtual string GetErrorText() {
			var errorText = this.GetProperty<string>(_errorTextKey, default(string));
			if (string.IsNullOrEmpty(errorText)) {
				var dataGridView = this.DataGridView;
				var column = this.OwningColumn;
				var row = this.OwningRow;
				if (dataGridView?.DataConnection != null && column != null && column.IsDataBound && row != null && row.Index > -1 && !row.IsNewRow)
					errorText = dataGridView.DataConnection.GetError(column.BoundColumnIndex, row.Index);
			}
			return errorText ?? string.Empty;
		}

		/// <summary>
		/// Returns the url that the client loads to show the cell painted by the CellPaint event.
		/// </summary>
		internal string GetUserPaintCellUrl() {
			var dataGridView = this.DataGridView;
			if (dataGridView == null)
				return null;

			return dataGridView.GetPostbackURL(
				"c=" + this.ColumnIndex.ToString(CultureInfo.InvariantCulture),
				"r=" + this.RowIndex.ToString(CultureInfo.InvariantCulture),
				"v=" + DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Attaches and initializes the control used to edit the cell.
		/// </summary>
		/// <param name="editor">The editing control.</param>
		/// <param name="style">The style of the cell.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void InitializeEditingControl(Control editor, DataGridViewCellStyle style) {
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			var dataGridView = this.DataGridView;
			if (dataGridView == null)
				throw new InvalidOperationException(SR.GetString("DataGridView_CellNeedsDataGridViewForEditing"));

			// the editor shows the formatted value of the cell.
			DataGridViewCellStyle cellStyle = style;
			var formattedValue = GetFormattedValue(GetValue(), ref cellStyle, null, null);
			editor.Text = formattedValue as string ?? Convert.ToString(formattedValue, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns true when the cell must be rendered again even if its value didn't change.
		/// </summary>
		public virtual bool ShouldUpdate() {
			return false;
		}

		/// <summary>
		/// Called when the cell is clicked.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnClick(DataGridViewCellEventArgs e) {
		}

		/// <summary>
		/// Called when a key is pressed while the cell is the current cell.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnKeyDown(KeyEventArgs e) {
		}

		/// <summary>
		/// Called when the cell is associated with a different <see cref="DataGridView"/>.
		/// </summary>
		protected virtual void OnDataGridViewChanged() {
		}

		internal void RaiseCellClick(DataGridViewCellEventArgs e) {
			this.DataGridView?.OnCellClick(e);
		}

		internal void RaiseDataError(DataGridViewDataErrorEventArgs e) {
			this.DataGridView?.RaiseDataError(e);
		}

		/// <summary>
		/// Pushes the cell's row, or the column of a column header cell, to the client.
		/// </summary>
		internal void Update() {
			if (this.OwningRow != null)
				this.OwningRow.Update();
			else
				this.OwningColumn?.Update();
		}

		internal bool StateIncludes(DataGridViewElementStates states) {
			return (this.State & states) == states;
		}

		internal bool StateExcludes(DataGridViewElementStates states) {
			return (this.State & states) == 0;
		}

		/// <summary>
		/// Creates an exact copy of this cell; the copy is not associated with a grid, row or column.
		/// </summary>
		public virtual DataGridViewCell Clone() {
			var cell = (DataGridViewCell)Activator.CreateInstance(GetType());
			cell._value = _value;
			cell._state = _state & ~DataGridViewElementStates.Selected;

			// every property of the cell and of its subclass is copied.
			cell.CloneProperties(this);
			cell.RemoveProperty(_controlKey);
			cell.StyleInternal?.SetOwner(cell, DataGridViewCellStyleScopes.Cell);

			return cell;
		}

		object ICloneable.Clone() {
			return Clone();
		}

		/// <summary>
		/// Releases the resources used by the cell.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources used by the cell.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources.</param>
		protected virtual void Dispose(bool disposing) {
			if (disposing)
				this.Control = null;
		}

		/// <summary>
		/// Returns a string that represents the cell.
		/// </summary>
		public override string ToString() {
			return "DataGridViewCell { ColumnIndex=" + this.ColumnIndex.ToString(CultureInfo.CurrentCulture) + ", RowIndex=" + this.RowIndex.ToString(CultureInfo.CurrentCulture) + " }";
		}

		#endregion
	}
}
