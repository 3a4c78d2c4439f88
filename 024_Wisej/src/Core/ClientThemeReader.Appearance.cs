/*
 * Resolves theme appearance entries from slash-separated keys, falling back through inherited
 * appearances when a component is missing. GetAppearance takes the first segment from the theme's
 * appearances and walks each later segment with FindComponent, returning the result through
 * ReadFromMetricsCache. GetState forwards to GetStateCore with the last flag false.
 */
namespace Wisej.Core
{
    using System;
    using System.Dynamic;

    internal static partial class ClientThemeReader
    {

        static dynamic FindComponent(ClientTheme theme, dynamic parent, string name)
        {
            // A null parent ends the search, so a missing segment or broken inherit chain yields
            // null.
            if (parent == null)
                return null;

            var cmp = parent.components;
            var component = cmp != null ? cmp[name] : null;

            // find it in the inherited appearance
            if (component == null && parent.inherit != null)
                component = FindComponent(theme, theme.Appearances[parent.inherit], name);

            return component;
        }

        static dynamic GetAppearance(this ClientTheme theme, string appearanceKey)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return null;

            return ReadFromMetricsCache(theme, appearanceKey, () =>
             {
                 dynamic at = null;

                 var appearanceKeys = appearanceKey.Split('/');
                 if (appearanceKeys.Length > 0)
                 {
                     var key = appearanceKeys[0];

                     // get the component
                     at = theme.Appearances[key];

                     // appearance keys are in the format $componentName/$componentName...
                     // so, we skip the said part and get each 
                     // component by its name until the last.
                     if (appearanceKeys.Length > 1)
                     {
                         for (int i = 1; i < appearanceKeys.Length; i++)
                         {
                             key = appearanceKeys[i];
                             // For "a/b/c": Appearances["a"], then component "b" within it, then
                             // "c" within that result.
                             at = FindComponent(theme, at, key);
                         }
                     }
                 }
                 return at;
             });
        }

        static dynamic GetState(this ClientTheme theme, string appearanceKey, string stateName = "default")
        {
            return GetStateCore(theme, appearanceKey, stateName, false);
        }


    }
}
