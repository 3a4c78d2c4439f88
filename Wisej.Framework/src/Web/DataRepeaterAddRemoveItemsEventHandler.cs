namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the ItemsAdded, ItemsRemoved, UserAddedItems and UserDeletedItems events of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterAddRemoveItemsEventHandler(object sender, DataRepeaterAddRemoveItemsEventArgs e);
}
