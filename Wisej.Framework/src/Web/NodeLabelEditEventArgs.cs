using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TreeView.BeforeLabelEdit"/> and <see cref="TreeView.AfterLabelEdit"/> events.
	/// </summary>
	[ApiCategory("Lists & Grids/TreeView")]
	public class NodeLabelEditEventArgs : EventArgs
	{
		/// <summary>
		/// Label stays null with this overload, so no new text is carried.
		/// </summary>
		public NodeLabelEditEventArgs(TreeNode node)
		{
			this.Node = node;
		}

		public NodeLabelEditEventArgs(TreeNode node, string label)
		{
			this.Node = node;
			this.Label = label;
		}

		/// <summary>
		/// A handler sets this to true to reject the edit.
		/// </summary>
		public bool CancelEdit { get; set; }

		public TreeNode Node { get; private set; }

		public string Label { get; private set; }
	}
}
