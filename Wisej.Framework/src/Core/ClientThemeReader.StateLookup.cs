using Wisej.Web;

namespace Wisej.Core {
	/// <summary>
	/// Reads inheritable ClientThemes encapsulated into one dynmamic object.
	/// </summary>
	internal static partial class ClientThemeReader {
		#region Private Methods
		/// <summary>
		/// Reads the State and Appearances considering the inheritance.
		/// </summary>
		private static dynamic GetState(this ClientTheme theme, string appearanceKey, string stateName="default") {

			if (string.IsNullOrEmpty(appearanceKey))
				return null;

			// Each state is cached under its own key, e.g. "button" and "hover" give
			// "button.state.hover".
			string cacheKey = appearanceKey + ".state." + stateName;
			
			return ReadFromMetricsCache(theme, cacheKey, () => {
				dynamic appearance = GetAppearance(theme, appearanceKey);

				if (appearance != null) {
					dynamic result = new DynamicObject(8);
					result.styles = new DynamicObject(4);  // start with 4 styles.
					result.properties = new DynamicObject(8); // start with 8 properties.

					// handle the state inheritance.
					if (appearance.inherit != null) {
						// The parent is resolved for the same state and merged first, so this
						// appearance's own values are merged after it.
						dynamic inherited = GetState(theme, appearance.inherit, stateName);
						if (inherited != null) {
							result.styles.Merge(inherited.styles);
							result.properties.Merge(inherited.properties);
						}
					}

					// read the state currently requested.
					if (appearance.states != null) {

						// handle the default styles inheritance
						if (stateName != "default") {
							// Default values are merged before the requested state, and skipped
							// when "default" itself is requested so they aren't merged twice.
							dynamic defaultState = appearance.states["default"];
							if (defaultState != null) {
								result.styles.Merge(defaultState.styles);
								result.properties.Merge(defaultState.properties);
							}
						}

						// handle the state inheritance.
						dynamic state = appearance.states[stateName];
						if (state != null) {
							result.styles.Merge(state.styles);
							result.properties.Merge(state.properties);
						}
					}

					return result;
				}
				return null;
			});
		}
		#endregion
    }
}
