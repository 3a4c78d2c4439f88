/*
 * Reports a property-grid item whose value changed, along with the value it held before, both
 * fixed at construction.
 */
using System;

namespace Wisej.Web
{
    public class PropertyValueChangedEventArgs : System.EventArgs
    {
        public PropertyValueChangedEventArgs(GridItem changedItem, object oldValue)
        {
            OldValue = oldValue;
            ChangedItem = changedItem;
        }

        public GridItem ChangedItem { get; private set; }

        public object OldValue { get; private set; }
    }
}
