namespace Wisej.Core
{
	/// <summary>
	/// Provides access and controlled of the application storage. 
	/// </summary>
	[ApiCategory("General")]
	public sealed class LocalStorage : BrowserStorage
	{
		/// <summary>
		/// Kind 0 tells the client to use local storage.
		/// </summary>
		internal LocalStorage(ClientBrowser browser) : base(browser, 0)
		{
		}
	}
}
