using System;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the BeforeLabelEdit and AfterLabelEdit events.
    /// </summary>
    public class LabelEditEventArgs : EventArgs
    {
        //	Methods

        // Constructor that takes a ListViewItem as a parameter.
        public LabelEditEventArgs(ListViewItem item)
        {
            // Label stays null with this constructor. That is different from an empty string,
            // which the two-argument constructor can carry.
            this.Item = item;
        }

        // Constructor that takes a ListViewItem as a parameter.
        // And a string representing the LabelEditEventArgs' Label.
        public LabelEditEventArgs(ListViewItem item, String label)
        {
            // CancelEdit starts false with both constructors, so an edit goes ahead unless a
            // handler sets it.
            this.Item = item;
            this.Label = label;
        }

        //	Properties

        // When getting this property value, this property indicates
        // whether the label edit operation has been canceled.
        // When setting this property value, this property determines
        // whether the label edit operation should be canceled.
        public bool CancelEdit { get; set; }

        // The item that contains the label being edited.
        public ListViewItem Item { get; private set; }

        // The new label text of the item.
        public String Label { get; private set; }
    }
}
