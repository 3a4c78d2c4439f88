using System;

using Wisej.Core;


namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.ItemMouseHover"/> event.
    /// </summary>
    public class ItemMouseHoverEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes the ListView item that the cursor is hovering over.
        public ItemMouseHoverEventArgs(ListViewItem item)
        {
            // The item is stored as passed, and the constructor does not reject null.
            this.Item = item;
        }

        //	Properties

        // The ListView item that the cursor is hovering over.
        public ListViewItem Item { get; private set; }


        //Inherited Methods

        // Generates a human-readable string for this event.
        public override string ToString()
        {
            // A null Item is concatenated as an empty string, so ToString never throws because of
            // it.
            return base.ToString() + ", Item: " + this.Item;
        }
    }
}
