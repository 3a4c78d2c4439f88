using System;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.RetrieveVirtualItem"/> event.
    /// </summary>
    public class RetrieveVirtualItemEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes an integer representing the index of the ListViewItem requested.
        public RetrieveVirtualItemEventArgs(int itemIndex)
        {
            // Item starts null. Whoever raised the event reads it back after the handlers run, so
            // a handler is expected to assign it.
            this.ItemIndex = itemIndex;
        }

        //	Properties

        // The ListViewItem that has been requested.
        public ListViewItem Item { get; set; }

        // The index of the ListViewItem that has been requested.
        public int ItemIndex { get; private set; }

    }
}
