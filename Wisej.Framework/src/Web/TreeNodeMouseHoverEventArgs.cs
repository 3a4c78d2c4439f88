using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TreeView.NodeMouseHover"/> and <see cref="TreeView.NodeMouseLeave"/> events.
	/// </summary>
	[ApiCategory("Lists & Grids/TreeView")]
	public class TreeNodeMouseHoverEventArgs : EventArgs
	{
		/// <summary>
		/// Identifies only the node the mouse is resting over, with no position.
		/// </summary>
		public TreeNodeMouseHoverEventArgs(TreeNode node)
		{
			this.Node = node;
		}

		public TreeNode Node { get; private set; }

		public override string ToString()
		{
			return base.ToString() + ", Node: " + this.Node;
		}
	}
}
