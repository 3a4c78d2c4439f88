using System;
namespace Wisej.Web
{
	/// <summary>
	/// Provides information about the click event for a tool in a Toolbar control.
	/// </summary>
	[ApiCategory("Editors")]
	public class ToolClickEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolClickEventArgs"/> class.
		/// </summary>
		/// <param name="item"></param>
		public ToolClickEventArgs(ComponentTool item)
		{
			// The item is stored without a null check, so Tool may be null if the caller passes
			// null.
			this.Tool = item;
		}

		/// <summary>
		/// Gets the tool that was pressed.
		/// </summary>
		public ComponentTool Tool { get; private set; }
	}
}
