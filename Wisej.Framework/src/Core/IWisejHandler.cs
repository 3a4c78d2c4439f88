using System;
using System.Web;

namespace Wisej.Core {
	/// <summary>
	/// Wisej http handler service. Register the http handler in the config file and implement this interface.
	/// </summary>
	public interface IWisejHandler: IWisejComponent, IDisposable {
		/// <summary>
		/// Returns true if the response stream must be compressed.
		/// </summary>
		bool Compress { get; }
		/// <summary>
		/// Handles one request routed to this handler; Compress decides whether the response stream
		/// is compressed.
		/// </summary>
		void ProcessRequest(HttpContext context);
	}
}
