/*
 * Lets a handler cancel the start of editing a property-grid value or pick another editor; the
 * editor starts as the value column's editor, and each new one is written back to that column.
 */
using System;

namespace Wisej.Web
{
    public class SelectedGridItemBeginEditEventArgs : System.ComponentModel.CancelEventArgs
    {
        internal SelectedGridItemBeginEditEventArgs(PropertyGrid.PropertyGridValueCell cell)
        {
            // Checked first, since the cast and row lookup below need a cell.
            if (cell == null)
                throw new ArgumentNullException("cell");

            var row = (PropertyGrid.PropertyGridValueRow)cell.OwningRow;
            this.GridItem = row.GridItem;

            // get the default editor, if any.
            Control defaultEditor = row[1].OwningColumn.Editor;
            this.Editor = defaultEditor;
        }

        public GridItem GridItem { get; private set; }

        Control _editor;
        public Control Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                if (_editor != value)
                {
                    _editor = value;

                    var editor = value;
                    // The new editor is stored on the value column, reached through the grid
                    // item's row.
                    this.GridItem.Row[1].OwningColumn.Editor = editor;
                }
            }
        }
    }
}
