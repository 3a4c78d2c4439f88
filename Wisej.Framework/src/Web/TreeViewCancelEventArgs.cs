namespace Wisej.Web
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Provides data for the cancelable TreeView control events.
    /// </summary>
    [ApiCategory("Lists & Grids/TreeView")]
    public class TreeViewCancelEventArgs : CancelEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the TreeViewCancelEventArgs class.
        /// </summary>
        /// <param name="node">The tree node to cancel its selection.</param>
        /// <param name="cancel">true to cancel the event; otherwise false.</param>
        /// <param name="action">An options TreeViewAction to associate with the cancellation.</param>
        public TreeViewCancelEventArgs(TreeNode node, bool cancel, TreeViewAction action) : base(cancel)
        {
            // Nodes stays null with the single-node overload, so code that reads Nodes must handle
            // null.
            this.Node = node;
            this.Action = action;
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewCancelEventArgs class.
        /// </summary>
        /// <param name="nodes">An array of tree nodes to cancel their selection.</param>
        /// <param name="cancel">true to cancel the event; otherwise false.</param>
        /// <param name="action">An options TreeViewAction to associate with the cancellation.</param>
        public TreeViewCancelEventArgs(TreeNode[] nodes, bool cancel, TreeViewAction action) : base(cancel)
        {
            // Unlike TreeViewEventArgs, this overload rejects a null array up front instead of
            // failing on Length.
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            this.Nodes = nodes;
            this.Action = action;
            // Node is the first element of the array, as in TreeViewEventArgs;
            // an empty array gives a null Node.
            this.Node = nodes.Length != 0 ? nodes[0] : null;
        }

        /// <summary>
        /// Gets the way an event was initiated.
        /// </summary>
        /// <returns>Returns one of the TreeViewAction values.</returns>
        public TreeViewAction Action { get; private set; }

        /// <summary>
        /// Get the tree node that was selected by a mouse or keyboard click event.
        /// </summary>
        /// <returns>The tree node that was selected by a mouse or keyboard click event.</returns>
        public TreeNode Node { get; private set; }

        /// <summary>
        /// Gets the nodes selected in the tree view when none or more than one nodes are selected in
        /// the tree. This is used when the tree view allows multi-select of nodes.
        /// </summary>
        /// <returns>An array of TreeNode objects that specify all the nodes selected in the tree view.</returns>
        public TreeNode[] Nodes { get; private set; }
    }
}
