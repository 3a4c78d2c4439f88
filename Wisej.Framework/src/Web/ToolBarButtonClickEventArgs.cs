using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the Wisej.Web.ToolBar.ButtonClick event.
	/// </summary>
	[ApiCategory("Containers/ToolBar")]
    public class ToolBarButtonClickEventArgs : EventArgs
	{
		/// <summary>
		/// The button is stored as given; a null argument is not rejected here.
		/// </summary>
		public ToolBarButtonClickEventArgs(ToolBarButton button)
		{
			this.Button = button;
		}

		/// <summary>
		/// Set only by the constructor; handlers read which toolbar button raised the click.
		/// </summary>
		public ToolBarButton Button { get; private set; }
	}
}
