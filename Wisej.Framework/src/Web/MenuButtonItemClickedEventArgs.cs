namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="MenuButton.ItemClicked"/> event.
	/// </summary>
	[ApiCategory("Buttons/Button")]
	public class MenuButtonItemClickedEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Creates a new instance of <see cref="MenuButtonItemClickedEventArgs"/>.
		/// </summary>
		/// <param name="item"></param>
		public MenuButtonItemClickedEventArgs(MenuItem item)
		{
			// The clicked item is stored without a null check; the property is private-set, so it
			// never changes after construction.
			this.Item = item;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the <see cref="MenuItem"/> that was clicked.
		/// </summary>
		public MenuItem Item { get; private set; }
	}
}
