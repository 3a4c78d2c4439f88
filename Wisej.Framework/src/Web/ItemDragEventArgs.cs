/*
 * Obsolete event data for dragging a tree item, recording the mouse button and optionally the
 * TreeNode being dragged.
 */
namespace Wisej.Web
{
	using System;
	using System.Windows.Forms;

	#region ItemDragEventArgs

	[ApiCategory("Lists & Grids/TreeView")]
	[Obsolete("This class is deprecated. Use TreeViewNodeDragEventArgs.")]
	public class ItemDragEventArgs : EventArgs
	{
		#region Constructors (2) 

		/// <summary>
		/// Leaves Item null; only the two-argument constructor sets the node.
		/// </summary>
		public ItemDragEventArgs(MouseButtons button) : base()
		{
			this.Button = button;
		}

		public ItemDragEventArgs(MouseButtons button, TreeNode node)
			: base()
		{
			this.Button = button;
			this.Item = node;
		}

		#endregion Constructors 

		#region Properties (2) 

		public MouseButtons Button
		{
			get;
			private set;
		}

		public TreeNode Item
		{
			get;
			private set;
		}

		#endregion Properties 
	}

	#endregion ItemDragEventArgs 
}
