namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that track whether the user modified their value.
	/// </summary>
	public interface IModified
	{
	}
}
