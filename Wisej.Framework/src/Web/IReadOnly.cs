namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that can be made read-only.
	/// </summary>
	public interface IReadOnly
	{
	}
}
