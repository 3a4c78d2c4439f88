#region using...
#endregion

namespace Wisej.Core
{
    /// <summary>
    /// Themes methods.
    /// </summary>
    internal static partial class ClientThemeReader
    {

        /// <summary>
        /// Gets the value of the specific property of the specific appearance state.
        /// </summary>
        internal static object GetProperty(this ClientTheme theme, string appearanceKey, string propertyName, string stateName = "default")
        {
            // The cache key joins appearance, state and property. For example, "button", default
            // state and "textColor" give "button.default.properties.textColor".
            var key = appearanceKey + "." + stateName + ".properties." + propertyName;

            return ReadFromMetricsCache<object>(theme, key,
                () =>
                {
                    dynamic appearance = GetState(theme, appearanceKey, stateName);
                    // Reading members of a null dynamic value throws at runtime, so both the state
                    // and its properties are checked first.
                    if (appearance != null && appearance.properties != null)
                        return ReplaceSettingsValue(appearance.properties[propertyName], theme.Settings);

                    return null;
                });
        }

        /// <summary>
        /// Searches for the component with the specific name in the parent's components,
        /// then recursively in the appearance inherited by the parent.
        /// </summary>
        private static object FindComponent(ClientTheme theme, dynamic parent, string name)
        {
            // A null parent returns null before any dynamic member is read.
            if (parent == null)
                return null;

            var appearance = parent.components;

            // find a matching sub-appearance in the parent appearance.
            var component = appearance != null ? appearance[name] : null;

            // nothing defined in the parent, check if the parent is inheriting the search result.
            if (component == null && parent.inherit != null)
                component = FindComponent(theme, theme.Appearances[parent.inherit], name);

            return component;
        }
    }
}
