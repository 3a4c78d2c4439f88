namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that display a label.
	/// </summary>
	public interface ILabel
	{
	}
}
