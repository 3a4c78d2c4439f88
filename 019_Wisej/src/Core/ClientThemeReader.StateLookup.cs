/*
 * Builds a combined styles-and-properties object for one state of a theme appearance, cached per
 * appearance and state name. It merges, in order, the inherited appearance's result for the same
 * state, the appearance's "default" state, then the requested state.
 */
namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		private static object GetState(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
			{
				return null;
			}
			// For appearance "button" and state "hovered" the key is "button.state.hovered".
			string cacheKey = (appearanceKey + ".state." + stateName);

			return ReadFromMetricsCache<object>(theme, cacheKey, () =>
			{
				dynamic appearance = theme.GetAppearance(appearanceKey);
				if (appearance != null)
				{
					dynamic result = new DynamicObject(8);
					result.styles = new DynamicObject(4);
					result.properties = new DynamicObject(8);

					if (appearance.inherit != null)
					{
						// The recursion uses the same state name, so the parent's version of that
						// state is merged first.
						var inherited = GetState(theme, appearance.inherit, stateName);
						if (inherited != null)
						{
							result.styles.Merge(inherited.styles);
							result.properties.Merge(inherited.properties);
						}
					}

					if (appearance.states != null)
					{
						// Skipped for "default" so that state is not merged twice.
						if (stateName != "default")
						{
							var defaultState = appearance.states["default"];
							if (defaultState != null)
							{
								result.styles.Merge(defaultState.styles);
								result.properties.Merge(defaultState.properties);
							}
						}

						var state = appearance.states[stateName];
						if (state != null)
						{
							result.styles.Merge(state.styles);
							result.properties.Merge(state.properties);
						}
					}
					return result;
				}
				return null;
			});
		}
	}
}
