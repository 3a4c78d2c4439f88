namespace Wisej.Web
{
	using System.ComponentModel;

	/// <summary>
	/// Provides data for the <see cref="DataRepeater.AddingNew"/> event.
	/// </summary>
	[ApiCategory("Containers/DataRepeater")]
	public class DataRepeaterAddRemoveItemsCancelEventArgs
		: System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeaterAddRemoveItemsCancelEventArgs"/> class with the specified number of items.
		/// </summary>
		/// <param name="index">The index of the pane containing the added item.</param>
		/// <param name="count">The number of items being added.</param>
		public DataRepeaterAddRemoveItemsCancelEventArgs(int index, int count)
		{
			// The values are stored exactly as given, with no range check, so a negative index or
			// zero count reaches the handler unchanged. The setters are private, so a handler can
			// change only Cancel, inherited from CancelEventArgs.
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
