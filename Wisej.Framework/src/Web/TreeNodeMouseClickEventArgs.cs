namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TreeView.NodeMouseClick"/> and <see cref="TreeView.NodeMouseDoubleClick"/> events.
	/// </summary>
	[ApiCategory("Lists & Grids/TreeView")]
	public class TreeNodeMouseClickEventArgs : MouseEventArgs
	{
		public TreeNodeMouseClickEventArgs(TreeNode node, MouseButtons button, int clicks, int x, int y, string role)
			: base(button, clicks, x, y, 0, role)
		{
			this.Node = node;
		}

		/// <summary>
		/// Gets the node that was clicked.
		/// </summary>
		public TreeNode Node { get; private set; }
	}
}
