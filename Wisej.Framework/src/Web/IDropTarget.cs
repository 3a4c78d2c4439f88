namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that accept dropped data.
	/// </summary>
	public interface IDropTarget
	{
	}
}
