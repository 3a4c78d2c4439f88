using System;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.ItemSelectionChanged"/> event.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes a ListViewItem representing the ListViewItem
        // that changed, the index of the changed ListViewItem, and a boolean representing
        // whether the ListViewItem is selected or not.
        public ItemSelectionChangedEventArgs(ListViewItem item, int itemIndex, bool isSelected)
        {
            // Nothing checks that itemIndex matches the item's position, or that isSelected
            // matches the item's current state.
            this.Item = item;
            this.ItemIndex = itemIndex;
            this.IsSelected = isSelected;
        }

        //	Properties

        // Indicates wheter the ListViewItem is selected or not.
        public bool IsSelected { get; private set; }

        // Gets the ListViewItem that changed
        public ListViewItem Item { get; private set; }

        // Gets the index of the ListViewItem that changed.
        public int ItemIndex { get; private set; }

        //Inherited Methods

        // Generates a human-readable string for this event.
        public override string ToString()
        {
            // Only the item is included in the text. IsSelected and ItemIndex are left out.
            return base.ToString() + ", Item: " + this.Item;
        }
    }
}
