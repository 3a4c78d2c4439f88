namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the controls that act as a button on a form.
	/// </summary>
	public interface IButtonControl
	{
		/// <summary>
		/// The value returned to the parent form when the button is clicked.
		/// </summary>
		DialogResult DialogResult { get; set; }

		/// <summary>
		/// Raises the Click event of the button.
		/// </summary>
		void PerformClick();
	}
}
