namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.PropertyValueChanged"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class PropertyValueChangedEventArgs : System.EventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="changedItem">The <see cref="GridItem"/> whose value has changed.</param>
        /// <param name="oldValue">The previous value of the item.</param>
        public PropertyValueChangedEventArgs(GridItem changedItem, object oldValue) {
            // Both values are stored as given, so a null item or a null old value is kept and
            // passed to handlers unchanged.
            this.OldValue = oldValue;
            this.ChangedItem = changedItem;
        }

        /// <summary>
        /// Gets the <see cref="GridItem"/> whose value has changed.
        /// </summary>
        /// <returns>A <see cref="GridItem"/> that represents the grid item.</returns>
        public GridItem ChangedItem { get; private set; }

        /// <summary>
        /// Gets the value of the property identified by the <see cref="ChangedItem"/> before it was changed.
        /// </summary>
        /// <returns>An <see cref="T:System.Object"/> that represents the previous value of the property.</returns>
        public object OldValue { get; private set; }
    }
}
