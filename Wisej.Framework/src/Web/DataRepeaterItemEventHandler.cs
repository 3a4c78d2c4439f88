namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the ItemCloned, ItemSelected and ItemUpdate events of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterItemEventHandler(object sender, DataRepeaterItemEventArgs e);
}
