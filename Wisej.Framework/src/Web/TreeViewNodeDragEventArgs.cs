namespace Wisej.Web
{
    using System;

    /// <summary>
    /// Provides data for the Wisej.Web.TreeView::ItemDrag event.
    /// </summary>
    /// <remarks>
    /// The ItemDrag event sends a TreeViewNodeDragEventArgs object to your
    /// event handler with more information about the event and the state of the tree view control.
    /// </remarks>
    [ApiCategory("Lists & Grids/TreeView")]
    public class TreeViewNodeDragEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TreeViewNodeDragEventArgs class with the specified mouse button.
        /// </summary>
        /// <param name="button">The TreeViewNodeDragEventArgs::Button value to set as the current
        /// mouse button.</param>    
        public TreeViewNodeDragEventArgs(MouseButtons button)
        {
            // Node stays null with this overload, so handlers must check it before use.
            this.Button = button;
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewNodeDragEventArgs class with the specified mouse button
        /// and the specified node.
        /// </summary>
        /// <param name="button">The mouse button that was depressed during the drag operation.</param>
        /// <param name="node">The TreeNode beneath the mouse cursor.</param>
        public TreeViewNodeDragEventArgs(MouseButtons button, TreeNode node)
        {
            // Node may be null when no node lies under the pointer; nothing here checks it.
            this.Button = button;
            this.Node = node;
        }

        /// <summary>
        /// Gets the mouse button that was depressed during the drag operation.
        /// </summary>
        /// <returns>The mouse button that was depressed during the drag operation.</returns>
        public MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets the tree node underneath the mouse pointer at the time of the dragging.
        /// </summary>
        /// <returns>The tree node underneath the mouse pointer at the time of the dragging.</returns>
        public TreeNode Node { get; private set; }
    }
}
