using System;

namespace Wisej.Core
{
	/// <summary>
	/// Provides a set of static helper methods to read the metrics from the client theme
	/// with the specified fallback value.
	/// </summary>
	static partial class ClientThemeReader
	{
		/// <summary>
		/// Resolves a slash-separated appearance path against the theme, for example "button/icon":
		/// "button" selects the top-level appearance and "icon" narrows it to that component.
		/// </summary>
		private static object GetAppearance(this ClientTheme theme, string appearanceKey)
		{
			// Null or empty keys return null before touching the metrics cache.
			if (String.IsNullOrEmpty(appearanceKey))
				return null;

			// The resolved appearance is cached under the full path string.
			return theme.ReadFromMetricsCache<object>(appearanceKey, () =>
			{
				dynamic appearance = null;
				var parts = appearanceKey.Split('/');

				// Split always returns at least one element, so this branch always runs.
				if (parts.Length > 0)
				{
					var key = parts[0];
					appearance = theme.Appearances[key];

					if (parts.Length > 1)
					{
						// find the appearance for the specific component
						for (var i = 1; i < parts.Length; i++)
						{
							key = parts[i];
							appearance = ClientThemeReader.FindComponent(theme, appearance, key);
						}
					}
				}

				return appearance;
			});
		}
	}
}
