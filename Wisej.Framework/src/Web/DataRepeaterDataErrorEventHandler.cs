namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the DataError event of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterDataErrorEventHandler(object sender, DataRepeaterDataErrorEventArgs e);
}
