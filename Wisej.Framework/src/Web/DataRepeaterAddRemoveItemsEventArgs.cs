namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the <see cref="DataRepeater.AddedNew"/> and
	/// <see cref="DataRepeater.RemovedItems"/> events.
	/// </summary>
	[ApiCategory("Containers/DataRepeater")]
	public class DataRepeaterAddRemoveItemsEventArgs :
		EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeaterAddRemoveItemsEventArgs"/> class with the specified number of items.
		/// </summary>
		/// <param name="index">The index of the pane containing the added item.</param>
		/// <param name="count">The number of items being added.</param>
		public DataRepeaterAddRemoveItemsEventArgs(int index, int count)
		{
			// Index and count are stored unchecked and cannot be changed after construction, so
			// every handler of the same raise sees the same values. Unlike the cancel variant,
			// this data offers no way to stop the operation.
			ItemIndex = index;
			ItemCount = count;
		}

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		public int ItemCount { get; private set; }

		/// <summary>
		/// Gets the index of the pane containing the item.
		/// </summary>
		/// <value>
		/// The index of the item.
		/// </value>
		public int ItemIndex { get; private set; }
	}
}
