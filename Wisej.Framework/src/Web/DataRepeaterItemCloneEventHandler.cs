namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the ItemCloning event of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterItemCloneEventHandler(object sender, DataRepeaterItemCloneEventArgs e);
}
