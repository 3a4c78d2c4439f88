using System;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Represents a linear collection of elements in a <see cref="DataGridView"/> control: the base of
	/// <see cref="DataGridViewColumn"/> and <see cref="DataGridViewRow"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewBand : ICloneable, IDisposable, IHasPropertyStore {

		/// <summary>
		/// The largest width or height a band can have.
		/// </summary>
		internal const int MAXSIZE = 65536;

		internal static readonly int _defaultCellStyleKey = PropertyStore.NewKey;
		internal static readonly int _sizeKey = PropertyStore.NewKey;
		internal static readonly int _minimumSizeKey = PropertyStore.NewKey;
		internal static readonly int _maximumSizeKey = PropertyStore.NewKey;
		private static readonly int _contextMenuKey = PropertyStore.NewKey;
		private static readonly int _headerCellKey = PropertyStore.NewKey;
		private static readonly int _tagKey = PropertyStore.NewKey;

		/// <summary>
		/// The state of the band when it's not stored by the grid (columns, detached rows and
		/// the flags that the row collection doesn't keep).
		/// </summary>
		internal DataGridViewElementStates _state;

		private DataGridView _dataGridView;
		private int _index = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewBand"/> class.
		/// </summary>
		internal DataGridViewBand() {
			_state = DataGridViewElementStates.Visible;
		}

		PropertyStore IHasPropertyStore.Properties { get; set; }

		#region Properties

		/// <summary>
		/// Gets the <see cref="DataGridView"/> control associated with this element.
		/// </summary>
		[Browsable(false)]
		public virtual DataGridView DataGridView {
			get { return _dataGridView; }
			internal set {
				if (_dataGridView != value) {
					_dataGridView = value;
					OnDataGridViewChanged();
				}
			}
		}

		/// <summary>
		/// Gets the relative position of the band within the <see cref="DataGridView"/> control.
		/// </summary>
		[Browsable(false)]
		public int Index {
			get { return _index; }
			internal set { _index = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the band represents a row.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsRow {
			get { return false; }
		}

		/// <summary>
		/// Gets the user interface (UI) state of the element.
		/// </summary>
		[Browsable(false)]
		public virtual DataGridViewElementStates State {
			get { return StateInternal; }
			internal set { StateInternal = value; }
		}

		internal virtual DataGridViewElementStates StateInternal {
			get { return _state; }
			set { _state = value; }
		}

		/// <summary>
		/// Gets or sets the shortcut menu for the band.
		/// </summary>
		[DefaultValue(null)]
		public virtual ContextMenu ContextMenu {
			get { return this.GetProperty<ContextMenu>(_contextMenuKey, default(ContextMenu)); }
			set { this.SetProperty(_contextMenuKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the default cell style of the band.
		/// </summary>
		[Browsable(false)]
		public virtual DataGridViewCellStyle DefaultCellStyle {
			get {
				var style = DefaultCellStyleInternal;
				if (style == null) {
					style = new DataGridViewCellStyle(this, this.IsRow ? DataGridViewCellStyleScopes.Row : DataGridViewCellStyleScopes.Column);
					this.SetProperty(_defaultCellStyleKey, style);
				}
				return style;
			}
			set {
				value?.SetOwner(this, this.IsRow ? DataGridViewCellStyleScopes.Row : DataGridViewCellStyleScopes.Column);
				if (this.SetProperty(_defaultCellStyleKey, value, null))
					OnBandChanged();
			}
		}

		internal DataGridViewCellStyle DefaultCellStyleInternal {
			get { return this.GetProperty<DataGridViewCellStyle>(_defaultCellStyleKey, default(DataGridViewCellStyle)); }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="DefaultCellStyle"/> property has been set.
		/// </summary>
		[Browsable(false)]
		public bool HasDefaultCellStyle {
			get { return this.HasProperty(_defaultCellStyleKey); }
		}

		/// <summary>
		/// Gets a value indicating whether the band is currently displayed on screen.
		/// </summary>
		[Browsable(false)]
		public virtual bool Displayed {
			get { return StateIncludes(DataGridViewElementStates.Displayed); }
			internal set { SetState(DataGridViewElementStates.Displayed, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the band will move when a user scrolls through the <see cref="DataGridView"/>.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Frozen {
			get { return StateIncludes(DataGridViewElementStates.Frozen); }
			set {
				if (this.Frozen != value) {
					SetState(DataGridViewElementStates.Frozen, value);
					this.DataGridView?.OnBandFrozenChanged(this);
				}
			}
		}

		/// <summary>
		/// Changes the frozen state without notifying the grid.
		/// </summary>
		internal bool FrozenInternal {
			get { return StateIncludes(DataGridViewElementStates.Frozen); }
			set { SetState(DataGridViewElementStates.Frozen, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can edit the band's cells.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool ReadOnly {
			get {
				return StateIncludes(DataGridViewElementStates.ReadOnly)
					|| (this.DataGridView != null && this.DataGridView.ReadOnly);
			}
			set {
				if (StateIncludes(DataGridViewElementStates.ReadOnly) != value) {
					SetState(DataGridViewElementStates.ReadOnly, value);
					OnBandChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the band can be resized in the user interface (UI).
		/// </summary>
		public virtual DataGridViewTriState Resizable {
			get {
				var state = this.State;
				if (state.HasFlag(DataGridViewElementStates.ResizableSet))
					return state.HasFlag(DataGridViewElementStates.Resizable) ? DataGridViewTriState.True : DataGridViewTriState.False;

				// not set: inherited from the grid.
				var dataGridView = this.DataGridView;
				if (dataGridView != null) {
					var allow = this.IsRow ? dataGridView.AllowUserToResizeRows : dataGridView.AllowUserToResizeColumns;
					return allow ? DataGridViewTriState.True : DataGridViewTriState.False;
				}
				return DataGridViewTriState.NotSet;
			}
			set {
				var state = this.StateInternal;
				switch (value) {
					case DataGridViewTriState.NotSet:
						state &= ~(DataGridViewElementStates.ResizableSet | DataGridViewElementStates.Resizable);
						break;
					case DataGridViewTriState.True:
						state |= DataGridViewElementStates.ResizableSet | DataGridViewElementStates.Resizable;
						break;
					case DataGridViewTriState.False:
						state = (state | DataGridViewElementStates.ResizableSet) & ~DataGridViewElementStates.Resizable;
						break;
				}
				if (state != this.StateInternal) {
					this.StateInternal = state;
					OnBandChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the band is in a selected user interface (UI) state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Selected {
			get { return StateIncludes(DataGridViewElementStates.Selected); }
			set {
				if (this.Selected != value) {
					SetState(DataGridViewElementStates.Selected, value);
					this.DataGridView?.OnBandSelectedChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the band is visible to the user.
		/// </summary>
		[DefaultValue(true)]
		public virtual bool Visible {
			get { return StateIncludes(DataGridViewElementStates.Visible); }
			set {
				if (this.Visible != value) {
					SetState(DataGridViewElementStates.Visible, value);
					this.DataGridView?.OnBandVisibleChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data to associate with the band.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public object Tag {
			get { return this.GetProperty<object>(_tagKey, default(object)); }
			set { this.SetProperty(_tagKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the header cell of the band; created on first access.
		/// </summary>
		[Browsable(false)]
		protected DataGridViewHeaderCell HeaderCellCore {
			get {
				var headerCell = this.GetProperty<DataGridViewHeaderCell>(_headerCellKey, default(DataGridViewHeaderCell));
				if (headerCell == null) {
					headerCell = this.IsRow ? new DataGridViewRowHeaderCell() : new DataGridViewColumnHeaderCell();
					AttachHeaderCell(headerCell);
					this.SetProperty(_headerCellKey, headerCell);
				}
				return headerCell;
			}
			set {
				var headerCell = this.GetProperty<DataGridViewHeaderCell>(_headerCellKey, default(DataGridViewHeaderCell));
				if (headerCell != value) {
					if (headerCell != null) {
						headerCell.DataGridView = null;
						headerCell.OwningColumn = null;
						headerCell.OwningRow = null;
					}

					if (value == null) {
						this.RemoveProperty(_headerCellKey);
					}
					else {
						AttachHeaderCell(value);
						this.SetProperty(_headerCellKey, value);
					}
					OnBandChanged();
				}
			}
		}

		/// <summary>
		/// Returns true when the header cell has been created.
		/// </summary>
		internal bool HasHeaderCell {
			get { return this.HasProperty(_headerCellKey); }
		}

		private void AttachHeaderCell(DataGridViewHeaderCell headerCell) {
			if (this.IsRow)
				headerCell.OwningRow = (DataGridViewRow)this;
			else
				headerCell.OwningColumn = (DataGridViewColumn)this;

			headerCell.DataGridView = this.DataGridView;
		}

		/// <summary>
		/// Gets or sets the width of a column or the height of a row.
		/// </summary>
		internal virtual int Size {
			get { return this.GetProperty(_sizeKey, this.DefaultSize); }
			set {
				var min = this.MinimumSize;
				if (value < min)
					value = min;

				var max = this.MaximumSize;
				if (max > 0 && value > max)
					value = max;

				if (value > MAXSIZE)
					throw new ArgumentOutOfRangeException("Size", SR.GetString("InvalidHighBoundArgumentEx", "Size", value, MAXSIZE));

				// stored even when equal to the default: HasSize tells whether the size was set.
				if (this.Size != value || !this.HasSize) {
					this.SetProperty(_sizeKey, value);
					this.DataGridView?.OnBandSizeChanged(this);
				}
			}
		}

		internal bool HasSize {
			get { return this.HasProperty(_sizeKey); }
		}

		internal void ResetSize() {
			if (this.HasSize) {
				this.RemoveProperty(_sizeKey);
				this.DataGridView?.OnBandSizeChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the minimum width of a column or the minimum height of a row.
		/// </summary>
		internal int MinimumSize {
			get { return this.GetProperty(_minimumSizeKey, this.DefaultMinimumSize); }
			set {
				if (value < 2 || value > MAXSIZE)
					throw new ArgumentOutOfRangeException("MinimumSize", SR.GetString("InvalidArgument", "MinimumSize", value));

				this.SetProperty(_minimumSizeKey, value, this.DefaultMinimumSize);
				// the current size is clamped to the new minimum.
				if (this.Size < value)
					this.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum width of a column or the maximum height of a row.
		/// </summary>
		internal int MaximumSize {
			get { return this.GetProperty(_maximumSizeKey, 32000); }
			set {
				if (value < 0 || value > MAXSIZE)
					throw new ArgumentOutOfRangeException("MaximumSize", SR.GetString("InvalidArgument", "MaximumSize", value));

				this.SetProperty(_maximumSizeKey, value, 32000);
				if (value > 0 && this.Size > value)
					this.Size = value;
			}
		}

		/// <summary>
		/// Gets the default width of a column or height of a row.
		/// </summary>
		protected internal virtual int DefaultSize {
			get { return 100; }
		}

		/// <summary>
		/// Gets the default minimum width of a column or height of a row.
		/// </summary>
		protected internal virtual int DefaultMinimumSize {
			get { return 2; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates an exact copy of this band.
		/// </summary>
		public virtual object Clone() {
			var band = (DataGridViewBand)Activator.CreateInstance(GetType());

			// the copy has no grid and no index; only the flags that describe the band are copied.
			band._state = _state & ~(DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed);
			band.CloneProperties(this, _sizeKey, _minimumSizeKey, _maximumSizeKey, _contextMenuKey, _tagKey);

			var style = DefaultCellStyleInternal;
			if (style != null)
				band.DefaultCellStyle = style.Clone();

			return band;
		}

		/// <summary>
		/// Releases all resources used by the band.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the band and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				var contextMenu = this.ContextMenu;
				if (contextMenu != null)
					this.RemoveProperty(_contextMenuKey);
			}
		}

		/// <summary>
		/// Called when the band is associated with a different <see cref="DataGridView"/>.
		/// </summary>
		protected virtual void OnDataGridViewChanged() {
		}

		/// <summary>
		/// Returns a string that represents the band.
		/// </summary>
		public override string ToString() {
			return "DataGridViewBand { Index=" + this.Index + " }";
		}

		internal bool StateIncludes(DataGridViewElementStates states) {
			return (this.State & states) == states;
		}

		internal bool StateExcludes(DataGridViewElementStates states) {
			return (this.State & states) == 0;
		}

		private void SetState(DataGridViewElementStates flag, bool value) {
			if (value)
				this.StateInternal |= flag;
			else
				this.StateInternal &= ~flag;
		}

		// pushes a changed property of the band to the client.
		private void OnBandChanged() {
			if (this is DataGridViewColumn column)
				column.Update();
			else if (this is DataGridViewRow row)
				row.Update();
		}

		#endregion
	}
}
