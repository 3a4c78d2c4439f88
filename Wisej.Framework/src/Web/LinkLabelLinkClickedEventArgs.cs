namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="LinkLabel.LinkClicked"/> event.
	/// </summary>
	[ApiCategory("Content/LinkLabel")]
	public class LinkLabelLinkClickedEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Creates a new instance of <see cref="LinkLabelLinkClickedEventArgs"/>.
		/// </summary>
		/// <param name="link"></param>
		public LinkLabelLinkClickedEventArgs(string link)
		{
			// The link string is stored as given, with no null or empty check, so handlers must
			// accept whatever value the caller passed.
			this.Link = link;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the link that was clicked.
		/// </summary>
		public string Link { get; private set; }
	}
}
