namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the UserDeletingItems event of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterAddRemoveItemsCancelEventHandler(object sender, DataRepeaterAddRemoveItemsCancelEventArgs e);
}
