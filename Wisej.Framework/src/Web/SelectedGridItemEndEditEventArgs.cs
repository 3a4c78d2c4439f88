namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.SelectedGridItemEndEdit"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class SelectedGridItemEndEditEventArgs : System.EventArgs {
        private Control _editor;

        /// <summary>
        /// The constructor mirrors the begin-edit arguments. It reads the current editor of the
        /// value column at the moment editing ends.
        /// </summary>
        internal SelectedGridItemEndEditEventArgs(PropertyGrid.PropertyGridValueCell cell) {
            if (cell == null) {
                throw new System.ArgumentNullException(nameof(cell));
            }
            var row = (PropertyGrid.PropertyGridValueRow)cell.OwningRow;
            this.GridItem = row.GridItem;
            this.Editor = row[1].OwningColumn.Editor;
        }

        /// <summary>
        /// Gets the <see cref="GridItem"/> that is ended being edited.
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
                    // Setting a different editor here updates the shared value column, so the
                    // change outlasts this event and affects later edits.
                    this.GridItem.Row[1].OwningColumn.Editor = value;
                }
            }
        }
    }
}
