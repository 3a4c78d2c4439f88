namespace Wisej.Web
{
	/// <summary>
	/// Displays the error messages of the controls.
	/// </summary>
	public interface IErrorProvider
	{
		/// <summary>
		/// Returns the error message of the control.
		/// </summary>
		string GetError(Control control);

		/// <summary>
		/// Sets the error message of the control; null or empty clears it.
		/// </summary>
		void SetError(Control control, string value);
	}
}
