using System.Collections.Generic;
using System.Linq;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Provides access to the client that has connected to the application and eventually opened one or more browsers.
	/// </summary>
	[ApiCategory("General/Application")]
	public class Client
	{
		/// <summary>
		/// One entry per browser SessionId; AddBrowser skips duplicates.
		/// </summary>
		List<ClientBrowser> _browsers = new List<ClientBrowser>();

		internal Client(string clientId, string IPAddress)
		{
			this.ID = clientId;
			this.IPAddress = IPAddress;
		}

		/// <summary>
		/// Gets the unique id associated with the client.
		/// </summary>
		public string ID { get; private set; }

		/// <summary>
		/// Gets the IP Address as reported by the web server.
		/// </summary>
		public string IPAddress { get; private set; }

		/// <summary>
		/// Gets the collection of browsers opened by the client.
		/// </summary>
		public ClientBrowser[] Browsers => _browsers.ToArray();

		/// <summary>
		/// Gets the count of browser sessions opened by the client.
		/// </summary>
		public int SessionCount => _browsers.Count;

		/// <summary>
		/// Adds the browser to the collection of registered browsers for this client.
		/// </summary>
		internal void AddBrowser(ClientBrowser browser)
		{
			// multiple browser instances can use the same id to indicate that they are using the same window.
			// we'll only manage the browsers once.
			if (_browsers.FirstOrDefault(b => b.SessionId == browser.SessionId) == null)
				_browsers.Add(browser);
		}

		/// <summary>
		/// Removes a browser from the collection of registered browsers for this client.
		/// </summary>
		internal void RemoveBrowser(ClientBrowser browser)
		{
			// Matches by SessionId rather than by reference, so any instance with the same id
			// removes the registered one.
			_browsers.RemoveAll(b => b.SessionId == browser.SessionId);
		}
	}
}
