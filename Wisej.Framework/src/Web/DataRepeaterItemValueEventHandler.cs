namespace Wisej.Web
{
	/// <summary>
	/// Represents the method that will handle the ItemValueNeeded and ItemValuePushed events of a <see cref="DataRepeater"/>.
	/// </summary>
	public delegate void DataRepeaterItemValueEventHandler(object sender, DataRepeaterItemValueEventArgs e);
}
