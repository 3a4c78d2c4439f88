/*
 * Event data carrying a single control, set once by the constructor.
 */
namespace Wisej.Web
{
	using System;

	[ApiCategory("Containers/Control")]
	public class ControlEventArgs : EventArgs
	{
		public ControlEventArgs(Control control)
		{
			Control = control;
		}

		public Control Control { get; private set; }
	}
}
