namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the ItemDrag event of a <see cref="ListView"/>.
	/// </summary>
	public class ListViewItemDragEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ListViewItemDragEventArgs"/> class.
		/// </summary>
		/// <param name="button">The mouse button pressed during the drag operation.</param>
		/// <param name="item">The <see cref="ListViewItem"/> being dragged.</param>
		public ListViewItemDragEventArgs(MouseButtons button, ListViewItem item)
		{
			this.Button = button;
			this.Item = item;
		}

		/// <summary>
		/// Gets the mouse button pressed during the drag operation.
		/// </summary>
		public MouseButtons Button { get; private set; }

		/// <summary>
		/// Gets the <see cref="ListViewItem"/> being dragged.
		/// </summary>
		public ListViewItem Item { get; private set; }
	}
}
