/*
 * Exposes the request and response of an HttpContext to event handlers; a null context is rejected
 * when the object is constructed.
 */
namespace Wisej.Web
{
	using System;
	using Wisej.Core;

	public class WebRequestEventArgs : EventArgs
	{
		public WebRequestEventArgs(HttpContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			this.Request = context.Request;
			this.Response = context.Response;
		}

		public HttpRequest Request { get; private set; }

		public HttpResponse Response { get; private set; }
	}
}
