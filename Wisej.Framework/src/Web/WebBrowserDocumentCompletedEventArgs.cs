/*
 * Holds the Uri given when a browser document finishes loading.
 */
namespace Wisej.Web
{
	using System;

	public class WebBrowserDocumentCompletedEventArgs : EventArgs
	{
		public WebBrowserDocumentCompletedEventArgs(Uri url)
		{
			Url = url;
		}

		public Uri Url { get; private set; }
	}
}
