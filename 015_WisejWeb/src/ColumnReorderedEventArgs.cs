using System.ComponentModel;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the <see cref="ListView.ColumnReordered"/> event.
    /// </summary>
    public class ColumnReorderedEventArgs : CancelEventArgs
    {
        //	Methods

        // Constructor that takes the old and new display index of the column and the column header.
        public ColumnReorderedEventArgs(int oldDisplayIndex, int newDisplayIndex, ColumnHeader header)
        {
            // The constructor does no range check, so the indices are stored exactly as passed.
            // Because the class derives from CancelEventArgs, a handler can set Cancel to refuse
            // the move.
            this.OldDisplayIndex = oldDisplayIndex;
            this.NewDisplayIndex = newDisplayIndex;
            this.Header = header;
        }

        //	Properties

        // The ColumnHeader that has changed.
        public ColumnHeader Header { get; private set; }

        // The current display position of the column.
        public int NewDisplayIndex { get; private set; }

        // The column's previous display position.
        public int OldDisplayIndex { get; private set; }
    }
}
