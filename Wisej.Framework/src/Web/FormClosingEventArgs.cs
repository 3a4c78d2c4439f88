/*
 * Cancelable event data for a form about to close, carrying the close reason and an initial Cancel
 * value.
 */
namespace Wisej.Web
{
	using System.ComponentModel;

	[ApiCategory("Containers/Form")]
	public class FormClosingEventArgs : CancelEventArgs
	{
		public FormClosingEventArgs(CloseReason closeReason, bool cancel) 
			: base(cancel)
		{
			CloseReason = closeReason;
		}

		public CloseReason CloseReason { get; private set; }

	}
}
