namespace Wisej.Core
{
	/// <summary>
	/// Reflection helpers.
	/// </summary>
	internal static class Reflector
	{
	}
}
