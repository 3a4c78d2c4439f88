namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the VirtualItemsSelectionRangeChanged event of a <see cref="ListView"/>.
	/// </summary>
	public class ListViewVirtualItemsSelectionRangeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ListViewVirtualItemsSelectionRangeChangedEventArgs"/> class.
		/// </summary>
		/// <param name="startIndex">The index of the first item in the range that has changed.</param>
		/// <param name="endIndex">The index of the last item in the range that has changed.</param>
		/// <param name="isSelected">true when the items in the range are selected.</param>
		public ListViewVirtualItemsSelectionRangeChangedEventArgs(int startIndex, int endIndex, bool isSelected)
		{
			this.StartIndex = startIndex;
			this.EndIndex = endIndex;
			this.IsSelected = isSelected;
		}

		/// <summary>
		/// Gets the index of the first item in the range that has changed.
		/// </summary>
		public int StartIndex { get; internal set; }

		/// <summary>
		/// Gets the index of the last item in the range that has changed.
		/// </summary>
		public int EndIndex { get; internal set; }

		/// <summary>
		/// Gets whether the items in the range are selected.
		/// </summary>
		public bool IsSelected { get; private set; }
	}
}
