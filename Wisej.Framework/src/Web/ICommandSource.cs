namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the objects that execute an <see cref="ICommand"/>.
	/// </summary>
	public interface ICommandSource
	{
		/// <summary>
		/// The command executed by this object.
		/// </summary>
		ICommand Command { get; }
	}
}
