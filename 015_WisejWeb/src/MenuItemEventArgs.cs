using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for menu item-related events.
	/// </summary>
	public class MenuItemEventArgs : EventArgs
	{
		/// <summary>
		/// The item is stored as given and is not checked for null. The setter is private, so
		/// handlers only read it.
		/// </summary>
		public MenuItemEventArgs(MenuItem item)
		{
			this.MenuItem = item;
		}

		/// <summary>
		/// Gets the item being clicked.
		/// </summary>
		public MenuItem MenuItem { get; private set; }
	}
}
