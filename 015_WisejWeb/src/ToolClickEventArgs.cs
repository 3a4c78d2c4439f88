using System;

namespace Wisej.Web
{
	/// <summary>
	/// Specifies the event type for events that occur when a <see cref="ComponentTool"/> is clicked.
	/// </summary>
	public class ToolClickEventArgs : EventArgs
	{
		/// <summary>
		/// The tool is stored as given and is not checked for null. Tool is the only data this
		/// event carries.
		/// </summary>
		public ToolClickEventArgs(ComponentTool item)
		{
			this.Tool = item;
		}

		/// <summary>
		/// Gets the <see cref="ComponentTool"/> clicked.
		/// </summary>
		public ComponentTool Tool { get; private set; }
	}
}
