using System;

using Wisej.Core;


namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.ColumnWidthChanged"/>
    /// event.
    /// </summary>
    public class ColumnWidthChangedEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes the index of the column that has changed size.
        public ColumnWidthChangedEventArgs(int columnIndex)
        {
            // The index is stored without validation, so handlers should not assume it is within
            // the column collection.
            this.ColumnIndex = columnIndex;
        }

        //	Properties

        // The column's index.
        public int ColumnIndex { get; private set; }
    }
}
