namespace Wisej.Core
{
	/// <summary>
	/// Provides access and controlled of the application storage. 
	/// </summary>
	[ApiCategory("General")]
	public sealed class SessionStorage : BrowserStorage
	{
		/// <summary>
		/// Kind 1 tells the client to use session storage.
		/// </summary>
		internal SessionStorage(ClientBrowser browser) : base(browser, 1)
		{
		}
	}
}
