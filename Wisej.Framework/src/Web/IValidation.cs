namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that show their own validation error.
	/// </summary>
	public interface IValidation
	{
		/// <summary>
		/// The message shown while the control is invalid; empty clears it.
		/// </summary>
		string InvalidMessage { get; set; }
	}
}
