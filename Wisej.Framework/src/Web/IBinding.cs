namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the data bindings.
	/// </summary>
	public interface IBinding
	{
	}
}
