/*
 * Reports a property-grid selection change by giving the previously selected item and the newly
 * selected one.
 */
using System;

namespace Wisej.Web
{
    public class SelectedGridItemChangedEventArgs : System.EventArgs
    {
        public SelectedGridItemChangedEventArgs(GridItem oldSelection, GridItem newSelection)
        {
            OldSelection = oldSelection;
            NewSelection = newSelection;
        }

        public GridItem NewSelection { get; private set; }

        public GridItem OldSelection { get; private set; }
    }
}
