/*
 * Enumerates the platform providers; QXDesktop is the only value declared.
 */
namespace Wisej.Core
{
	public enum PlatformProvider
	{
		QXDesktop
	}
}
