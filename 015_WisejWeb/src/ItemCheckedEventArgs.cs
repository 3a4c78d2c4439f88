using System;

using Wisej.Core;


namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.ItemChecked"/> event.
    /// </summary>
    public class ItemCheckedEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes the ListViewItem associated with this event.
        public ItemCheckedEventArgs(ListViewItem item)
        {
            // The item is stored as passed, and the constructor does not reject null.
            this.Item = item;
        }

        //	Properties

        // The ListViewItem associated with this event.
        public ListViewItem Item { get; private set; }

        //Inherited Methods

        // Generates a human-readable string for this event.
        public override string ToString()
        {
            // When Item is null, string concatenation yields ", Item: " followed by nothing
            // instead of throwing.
            return base.ToString() + ", Item: " + this.Item;
        }
    }
}
