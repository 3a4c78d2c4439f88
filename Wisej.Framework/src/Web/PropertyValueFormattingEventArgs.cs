namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.PropertyValueFormatting"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class PropertyValueFormattingEventArgs : ConvertEventArgs {
        private bool _cellStyleCloned;
        private DataGridViewCellStyle _cellStyle;

        internal PropertyValueFormattingEventArgs(DataGridViewCell cell, object value, System.Type desiredType, DataGridViewCellStyle cellStyle)
            : base(value, desiredType) {
            _cellStyle = cellStyle;
            // Column 0 holds the property name and any other column holds the value, so IsLabel is
            // true only for the name cell.
            this.IsLabel = cell.ColumnIndex == 0;
            // This cast throws InvalidCastException if the cell's owning row is not a
            // PropertyGridDataRow.
            this.GridItem = ((PropertyGrid.PropertyGridDataRow)cell.OwningRow).GridItem;
        }

        /// <summary>
        /// Gets the <see cref="GridItem"/> whose property is being formatted.
        /// </summary>
        /// <returns>A <see cref="GridItem"/> that represents the grid item being formatted.</returns>
        public GridItem GridItem { get; private set; }

        /// <summary>
        /// Gets or sets the formatted representation of the property value in the <see cref="PropertyGrid"/> class.
        /// </summary>
        /// <returns>An <see cref="T:System.Object"/> that represents the formatted representation of the property value. This is usually a <see cref="T:System.String"/> containing the display value, though it is possible for it to include other data such as <see cref="T:System.Drawing.Bitmap"/> or <see cref="Control"/> objects.</returns>
        public override object Value {
            get => base.Value;
            set {
                // An assignment that leaves the value unchanged does not set FormattingApplied.
                // Assigning a different value marks the event as handled, so setting Value alone
                // is enough.
                if (!object.Equals(base.Value, value)) {
                    base.Value = value;
                    this.FormattingApplied = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the style used to format the cell.
        /// </summary>
        /// <returns>A <see cref="DataGridViewCellStyle"/> that represents the cell's current style. If the <see cref="CellStyle"/> property is not explicitly set, this property returns an existing <see cref="DataGridViewCellStyle"/> object representing the cell's style attributes.</returns>
        public DataGridViewCellStyle CellStyle {
            get {
                // The style is prepared lazily, only on the first read, so events that never touch
                // the style cost nothing.
                if (!_cellStyleCloned) {
                    _cellStyleCloned = true;
                    if (_cellStyle == null) {
                        // With no incoming style, a fresh empty style is created, so handlers
                        // never receive null.
                        _cellStyle = new DataGridViewCellStyle();
                    }
                    else if (_cellStyle.Scope != DataGridViewCellStyleScopes.None) {
                        // A style with a scope is shared with other cells or columns. It is cloned
                        // so that changes made here do not spread to them. A style with no scope
                        // is already private and is returned as is.
                        _cellStyle = _cellStyle.Clone();
                    }
                }
                return _cellStyle;
            }
            set {
                if (_cellStyle != value) {
                    _cellStyle = value;
                    // An assigned style is taken as final and is never cloned later, even when it
                    // is shared.
                    _cellStyleCloned = true;
                }
            }
        }

        /// <summary>
        /// This returns the raw field without the lazy clone, so reading it never allocates. It
        /// stays null when no style was given and none was requested.
        /// </summary>
        internal DataGridViewCellStyle CellStyleInternal => _cellStyle;

        /// <summary>
        /// Gets or sets a value indicating whether this event was handled and no further value conversions are necessary.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if the formatting has been applied; otherwise, <see langword="false"/>.
        /// </value>
        public bool FormattingApplied { get; set; }

        /// <summary>
        /// Gets a value indicating whether the value being formatted is the name or the value of the property.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if value being formatted is the name, otherwise, <see langword="false"/>.
        /// </value>
        public bool IsLabel { get; private set; }
    }
}
