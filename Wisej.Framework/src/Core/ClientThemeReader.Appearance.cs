using System;
using System.Runtime.CompilerServices;

namespace Wisej.Core
{
    /// <summary>
    /// Provides methods to read the client theme values.
    /// </summary>
    static partial class ClientThemeReader
    {
        /// <summary>
        /// Finds the selected appearance.
        /// </summary>
        /// <param name="theme">Instance of <see cref="ClientTheme"/>.</param>
        /// <param name="appearanceKey">Appearance key in the form of "Control/SubComponent".</param>
        /// <returns>Returns an instance of <see cref="Appearance"/> or <see cref="GridAppearance"/>.</returns>
        static private dynamic GetAppearance(this ClientTheme theme, string appearanceKey)
        {
            // Null or empty keys return null before the cache is consulted.
            if (string.IsNullOrEmpty(appearanceKey))
                return null;

            // cache this key.
            var key = appearanceKey;

            return ReadFromMetricsCache<dynamic>(theme, key, () =>
            {
                dynamic appearance = null;
                // A doubled or trailing slash produces an empty segment, which is still passed on
                // as a component name.
                var parts = appearanceKey.Split('/');

                if (parts.Length > 0)
                {
                    var componentName = parts[0];

                    appearance = theme.Appearances[componentName];

                    if (parts.Length > 1)
                    {
                        for (int i = 1; i < parts.Length; i++)
                        {
                            componentName = parts[i];
                            // Each segment resolves inside the previous result, so "Button/icon"
                            // yields FindComponent(theme, Appearances["Button"], "icon").
                            appearance = ClientThemeReader.FindComponent(theme, appearance, componentName);
                        }
                    }
                }

                return appearance;
            });
        }
    }
}
