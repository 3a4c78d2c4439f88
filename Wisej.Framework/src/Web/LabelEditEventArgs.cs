/*
 * Carries an item and its edited label text to handlers; CancelEdit is the only property they can
 * set.
 */
using System;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
    public class LabelEditEventArgs : EventArgs
    {
	    /// <summary>
	    /// Leaves Label null.
	    /// </summary>
	    public LabelEditEventArgs(ListViewItem item) {
		    this.Item = item;
	    }

	    public LabelEditEventArgs(ListViewItem item, string label) {
		    this.Item = item;
		    this.Label = label;
	    }

	    public bool CancelEdit { get; set; }

	    public ListViewItem Item { get; private set; }

	    public string Label { get; private set; }
    }
}
