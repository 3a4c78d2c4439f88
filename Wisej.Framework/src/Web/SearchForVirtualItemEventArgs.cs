using System;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.SearchForVirtualItem"/> event.
    /// </summary>
    public class SearchForVirtualItemEventArgs : EventArgs
    {
        //	Methods

        // Constructor takes the text we are searching for, a bool representing
        // whether we are doing a prefix search, includeSubItems
        // indicates we search subitems, and the index where the search starts.
        public SearchForVirtualItemEventArgs(bool isPrefixSearch, bool includeSubItemsInSearch, String text, int startIndex)
        {
            // Index starts at -1, which is not a valid item index. A
            // handler that finds nothing leaves it at that value.
            this.Index = -1;
            this.Text = text;
            this.IsPrefixSearch = isPrefixSearch;
            this.IncludeSubItemsInSearch = includeSubItemsInSearch;
            // StartIndex is stored without a range check, so the handler should clamp it against
            // the virtual item count.
            this.StartIndex = startIndex;
        }

        //	Properties

        // Gets in intial search state with the String we are searching for.
        public string Text { get; private set; }

        // Determines if we also need to include subitems in the search.
        public bool IncludeSubItemsInSearch { get; private set; }

        // Gets or sets the index of the item that we have found.
        public int Index { get; set; }

        // Determines if we are doing a prefix search,
        // meaning Index should contain a virtual item index
        // that is of a prefix of Text.
        public bool IsPrefixSearch { get; private set; }

        // Determines the index for the start of the search.
        public int StartIndex { get; private set; }

    }
}
