/*
 * Names the control that help is requested for, with a Handled flag handlers can set.
 */
namespace Wisej.Web
{
	public class HelpEventArgs : System.EventArgs
    {
		public HelpEventArgs(Control target)
		{
			this.Target = target;
		}

		public Control Target { get; private set; }

		public bool Handled { get; set; }
	}
}
