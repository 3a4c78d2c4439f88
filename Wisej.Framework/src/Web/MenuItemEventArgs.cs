using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the base class for event arguments used with <see cref="MenuItem"/> events.
	/// </summary>
	[ApiCategory("Menus")]
	public class MenuItemEventArgs : System.EventArgs
	{
		#region Constructors

		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref='MenuItemEventArgs'/> class.
		/// </summary>
		public MenuItemEventArgs(MenuItem item)
		{
			// No null check is made; handlers receive exactly the item passed, including null.
			this.MenuItem = item;
		}

		#endregion

		#region Properties

		//*********************************************************************/
		/// <summary>
		/// Returns the menu-item that is associated with this event.
		/// </summary>
		public MenuItem MenuItem { get; private set; }

		#endregion
	}
}
