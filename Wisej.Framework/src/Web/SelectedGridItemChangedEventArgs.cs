namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.SelectedGridItemChanged"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class SelectedGridItemChangedEventArgs : System.EventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedGridItemChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldSelection">A <see cref="GridItem"/> that represents the previously selected item.</param>
        /// <param name="newSelection">A <see cref="GridItem"/> indicating the currently selected item.</param>
        public SelectedGridItemChangedEventArgs(GridItem oldSelection, GridItem newSelection) {
            // Either selection may be null, for example when nothing was selected before or
            // nothing is selected now.
            this.OldSelection = oldSelection;
            this.NewSelection = newSelection;
        }

        /// <summary>
        /// Gets a grid item representing the new currently selected grid item in the <see cref="PropertyGrid"/>.
        /// </summary>
        /// <returns>A <see cref="GridItem"/> that represents the currently selected grid item in the <see cref="PropertyGrid"/>.</returns>
        public GridItem NewSelection { get; private set; }

        /// <summary>
        /// Gets a grid item representing the previously selected grid item in the <see cref="PropertyGrid"/>.
        /// </summary>
        /// <returns>A <see cref="GridItem"/> that represents the previously selected grid item in the <see cref="PropertyGrid"/>.</returns>
        public GridItem OldSelection { get; private set; }
    }
}
