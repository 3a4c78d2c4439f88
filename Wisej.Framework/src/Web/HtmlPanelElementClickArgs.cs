/*
 * Click data for an HtmlPanel element and its role; the parameterless constructor leaves both
 * strings null.
 */
namespace Wisej.Web
{
	using System;

	[ApiCategory("Content/HtmlPanel")]
	public class HtmlPanelElementClickArgs : EventArgs
	{
		public HtmlPanelElementClickArgs()
		{
		
		}

		public HtmlPanelElementClickArgs(string element, string role)
		{
			Role = role;
			Element = element;
		}

		public string Element { get; private set; }

		public string Role { get; private set; }
	}	
}
