namespace Wisej.Core
{
	/// <summary>
	/// Provides access and controlled of the application storage. 
	/// </summary>
	[ApiCategory("General")]
	public sealed class CookieStorage : BrowserStorage
	{
		/// <summary>
		/// Kind 2 tells the client to use cookie storage.
		/// </summary>
		internal CookieStorage(ClientBrowser browser) : base(browser, 2)
		{
		}
	}
}
