/*
 * Declares a delegate type for render callbacks taking a sender and configuration.
 */
using System.ComponentModel;

namespace Wisej.Web
{

	/// <summary>
	/// Config is untyped, so handlers must cast it themselves.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public delegate void WebRenderHandler(object sender, object config);

}
