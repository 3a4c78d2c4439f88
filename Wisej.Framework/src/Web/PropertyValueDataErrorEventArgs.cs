namespace Wisej.Web {

    /// <summary>
    /// Contains information about a <see cref="PropertyGrid.PropertyValueDataError"/> event.
    /// </summary>
    [System.ComponentModel.ApiCategory("Lists & Grids/PropertyGrid")]
    public class PropertyValueDataErrorEventArgs : System.ComponentModel.CancelEventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueDataErrorEventArgs"/> class.
        /// </summary>
        /// <param name="changingItem">The <see cref="GridItem"/> that is having its value changed.</param>
        /// <param name="exception">The exception that is the cause of the validation failure.</param>
        public PropertyValueDataErrorEventArgs(GridItem changingItem, System.Exception exception) {
            // The exception is kept as given and not rethrown here. Handlers read it and use the
            // inherited Cancel flag to decide the outcome.
            this.Exception = exception;
            this.ChangingItem = changingItem;
        }

        /// <summary>
        /// Gets the <see cref="GridItem"/> that is having its value changed.
        /// </summary>
        /// <returns>A <see cref="GridItem"/> that represents the grid item.</returns>
        public GridItem ChangingItem { get; private set; }

        /// <summary>
        /// Gets an exception that is the cause of the validation failure.
        /// </summary>
        /// <returns>A <see cref="T:System.Exception"/> that represents the cause of the validation failure.</returns>
        public System.Exception Exception { get; private set; }
    }
}
