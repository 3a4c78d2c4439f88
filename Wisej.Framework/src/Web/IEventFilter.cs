using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Filters the events received from the client before they are dispatched.
	/// </summary>
	public interface IEventFilter
	{
		/// <summary>
		/// Returns true to stop the event from being dispatched.
		/// </summary>
		bool PreFilterEvent(WisejEventArgs e);
	}
}
