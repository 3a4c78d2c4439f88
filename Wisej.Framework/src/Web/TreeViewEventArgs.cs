namespace Wisej.Web
{
    using System;

    /// <summary>
    /// Provides data for the Wisej.Web.TreeView::BeforeCollapse event, the Wisej.Web.TreeView::BeforeExpand event, 
    /// and the Wisej.Web.TreeView::AfterCollapse event.
    /// </summary>
    [ApiCategory("Lists & Grids/TreeView")]
    public class TreeViewEventArgs : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the TreeViewEventArgs class.
        /// </summary>
        /// <param name="node">The Node to set as the TreeViewEventArgs::Node property.</param>
        public TreeViewEventArgs(TreeNode node)
        {
            // Action is left at the default TreeViewAction value when this overload is used, and
            // Nodes stays null.
            this.Node = node;
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewEventArgs class.
        /// </summary>
        /// <param name="node">The Node to set as the TreeViewEventArgs::Node property.</param>
        /// <param name="action">One of the TreeViewAction values.</param>
        public TreeViewEventArgs(TreeNode node, TreeViewAction action)
        {
            this.Node = node;
            this.Action = action;
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewEventArgs class.
        /// </summary>
        /// <param name="nodes">An array of TreeNode objects to set as the TreeViewEventArgs::Nodes property.</param>
        /// <param name="action">One of the TreeViewAction values.</param>
        public TreeViewEventArgs(TreeNode[] nodes, TreeViewAction action)
        {
            // Nodes is stored as passed, so a null array throws on the Length check below rather
            // than giving an argument error.
            this.Nodes = nodes;
            this.Action = action;
            // For a multi-node event Node is the first element of the array; an empty array leaves
            // Node null while Nodes stays empty.
            this.Node = nodes.Length > 0 ? nodes[0] : null;
        }

        /// <summary>
        /// Gets the way an event was initiated.
        /// </summary>
        /// <returns>Returns one of the TreeViewAction values.</returns>
        public TreeViewAction Action { get; private set; }

        /// <summary>
        /// Gets the tree node that was selected by a mouse or keyboard click event.
        /// </summary>               
        /// <returns>The tree node that was selected by a mouse or keyboard click event.</returns>
        public TreeNode Node { get; private set; }

        /// <summary>
        /// Gets the nodes selected in the tree view. This is used when the tree view allows multi-select of nodes.
        /// </summary>
        /// <returns>An array of TreeNode objects that specify all the nodes selected in the tree view.</returns>
        public TreeNode[] Nodes { get; private set; }
    }
}
