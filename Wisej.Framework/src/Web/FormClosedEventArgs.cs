/*
 * Event data reporting why a form closed, fixed at construction.
 */
namespace Wisej.Web
{
	[ApiCategory("Containers/Form")]
	public class FormClosedEventArgs : System.EventArgs
	{
		public FormClosedEventArgs(CloseReason closeReason)
		{
			CloseReason = closeReason;
		}

		public CloseReason CloseReason { get; private set; }

	}
}
