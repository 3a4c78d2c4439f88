using System;
using Wisej.Core;
using Wisej.Web;

namespace Wisej.Web
{
	/// <summary>
	/// Event arguments for the HtmlPanel.ElementClick event.
	/// </summary>
	public class HtmlPanelElementClickArgs : EventArgs
	{
		/// <summary>
		/// Create a new instance of HtmlPanelElementClickArgs.
		/// </summary>
		public HtmlPanelElementClickArgs()
		{
		}

		/// <summary>
		/// Create a new instance of HtmlPanelElementClickArgs.
		/// </summary>
		/// <param name="element">The ID of the element that was clicked.</param>
		/// <param name="role">The role of the element that was clicked.</param>
		public HtmlPanelElementClickArgs(string element, string role)
		{
			// Both strings are stored as given and may be null. The parameterless constructor
			// leaves Element and Role null.
			this.Role = role;
			this.Element = element;
		}

		/// <summary>
		/// The client-side ID of the element that was clicked.
		/// </summary>
		public string Element { get; private set; }

		/// <summary>
		/// The role of the element that was clicked.
		/// </summary>
		public string Role { get; private set; }
	}
}
