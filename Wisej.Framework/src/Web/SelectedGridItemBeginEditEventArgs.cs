namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.SelectedGridItemBeginEdit"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class SelectedGridItemBeginEditEventArgs : System.ComponentModel.CancelEventArgs {
        private Control _editor;

        /// <summary>
        /// Only value cells are accepted. The editor comes from column 1, the value column.
        /// </summary>
        internal SelectedGridItemBeginEditEventArgs(PropertyGrid.PropertyGridValueCell cell) {
            if (cell == null) {
                throw new System.ArgumentNullException(nameof(cell));
            }
            // The cast throws InvalidCastException if the owning row is not a
            // PropertyGridValueRow.
            var row = (PropertyGrid.PropertyGridValueRow)cell.OwningRow;
            this.GridItem = row.GridItem;
            // Assigning through the property setter, not the field, writes the editor back to the
            // column. This is a no-op when the editor is unchanged.
            this.Editor = row[1].OwningColumn.Editor;
        }

        /// <summary>
        /// Gets the <see cref="GridItem"/> that is being edited.
        /// </summary>
        /// <returns>A <see cref="Wisej.Web.GridItem"/> that represents the editing grid item.</returns>
        public GridItem GridItem { get; private set; }

        /// <summary>
        /// Gets and sets the editor control to be used.
        /// </summary>
        /// <returns>A <see cref="Control"/> that represents the editor control.</returns>
        public Control Editor {
            get => _editor;
            set {
                if (_editor != value) {
                    _editor = value;
                    // Swapping the editor replaces it on the shared value column, so the new
                    // editor applies to every row in that column, not only this item.
                    this.GridItem.Row[1].OwningColumn.Editor = value;
                }
            }
        }
    }
}
