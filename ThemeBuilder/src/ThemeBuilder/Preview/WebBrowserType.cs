namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// Browser engine hosted by the <see cref="WebBrowser"/> control.
	/// </summary>
	public enum WebBrowserType
	{
		IE,
		Edge
	}
}
