namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Target is stored as given; Handled starts false.
	/// </summary>
	[ApiCategory("Containers/Control")]
	public class HelpEventArgs : EventArgs
	{
		public HelpEventArgs(Control target)
		{
			Target = target;
		}

		public Control Target { get; private set; }

		/// <summary>
		/// Sets or gets the value indicating that the event was handled and that it is not to be processed by the parent containers.
		/// </summary>
		public bool Handled { get; set; }
	}
}
