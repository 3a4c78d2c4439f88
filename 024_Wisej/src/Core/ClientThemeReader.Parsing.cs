using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Wisej.Core
{
    /// <summary>
    /// Provides methods for reading theme descriptors from file as XML | JSON.
    /// </summary>
    internal static partial class ClientThemeReader
    {

        #region Read Theme

        /// <summary>
        /// Returns all expression names contained in the stateName string,
        /// projected against the given theme definitions using BOTH full and partial matches.
        /// 
        /// "default" is never returned.
        /// </summary>
        /// <param name="definitions">Theme definitions object.</param>
        /// <param name="stateName">"default"|"toggled"|"invalid"|"partiallycompleted"|"selected"|"selected-focused"|"pressed"|"hovered"|"rootchecked" or composit expression as e.g. "invalid-selected,toggled,hovered"</param>
        /// <returns>A sequence of state names from the theme definitions.</returns>
        private static IEnumerable<string> GetActiveStateNames(DynamicObject definitions, string stateName)
        {
            // Matching is exact and case-sensitive on each comma-separated piece, so
            // "hovered,selected" activates "hovered" and "selected" but spaces around commas are
            // kept in the names.
            var active = new HashSet<string>(stateName.Split(','));
            // The "$order" array, when present, fixes the order in which states are returned and
            // therefore layered; otherwise the definitions' own member order is used.
            var names = (definitions["$order"] as Array)?.Cast<string>() ?? definitions.Select((item) => item.Name);

            foreach (string name in names)
            {
                // "default" is skipped because callers treat the default state separately from the
                // active states.
                if (name != "default")
                {
                    // Request included the state name explicitly.
                    if (!active.Contains(name))
                    {
                        // Doesn't contain, but it might be a multi-match split state.
                        if (name.IndexOf('-') <= 1)
                            continue;

                        // Split state names must match all.
                        if (!name.Split('-').All(active.Contains))
                            continue;
                    }

                    // The result is a lazy iterator, so the definitions are read only when the
                    // caller enumerates it.
                    yield return name;
                }
            }
        }

        private static void ApplyThemeState(dynamic target, DynamicObject definition, dynamic inherited, bool isDefault)
        {
            if (definition == null)
                return;

            // Inherited values are kept only when an inherited state exists and
            // "preserveInherited" is exactly the boolean true. A string such as "true" does not
            // count.
            bool preserveInherited = inherited != null && Equals(definition["preserveInherited"], true);

            // Properties are applied before styles. The two sets are layered independently, each
            // against its own active map.
            ApplyThemeStateField(target.properties, target.activeProperties, definition["properties"] as DynamicObject, preserveInherited ? inherited.activeProperties : null, isDefault);
            ApplyThemeStateField(target.styles, target.activeStyles, definition["styles"] as DynamicObject, preserveInherited ? inherited.activeStyles : null, isDefault);
        }

        private static void ApplyThemeStateField(DynamicObject target, DynamicObject active, DynamicObject source, DynamicObject preserved, bool isDefault)
        {
            if (source == null)
                return;

            foreach (var item in source)
            {
                // A preserved inherited value overrides the value in this state, and it is
                // recorded as active so that later states keep seeing it.
                if (preserved != null && preserved.Contains(item.Name))
                {
                    target[item.Name] = preserved[item.Name];
                    active[item.Name] = preserved[item.Name];
                }
                else
                {
                    target[item.Name] = item.Value;

                    // A default value still sets the target, but it is removed from the active
                    // map. As a result, the active map holds only values that come from
                    // non-default states.
                    if (isDefault)
                    {
                        active.Delete(item.Name);
                    }
                    else
                    {
                        active[item.Name] = item.Value;
                    }
                }
            }
        }

        private static object ReplaceSettingsValue(object value, DynamicObject settings)
        {
            if (value is string text && text.StartsWith("$"))
            {
                // For example, "$Background" looks up settings["Background"]. If that setting is
                // missing, the original "$Background" string is returned unchanged.
                var key = text.Substring(1);
                var setting = settings[key];
                if (setting != null)
                    value = setting;
            }

            return value;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Resolves a string to a real color.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="value">Value to conver.t</param>
        /// <returns>A value of type <see cref="Color"/> or empty.</returns>
        /// <example>
        /// Theme named colors:
        /// color:"#Background"
        /// color:"Background"
        /// color:"$Background"
        /// 
        /// Real colors:
        /// color:"#00FF00"
        /// color:"#FF00FF00"
        /// color:"RGB(0,255,0)"
        /// color:"RGB(0,255,0,1)"
        /// color:"rgb(0,255,0,0.5)"
        /// color:"rgba(0,255,0,0.5)"
        /// color:"Green"
        /// </example>
        private static Color ResolveColor(this ClientTheme theme, string value)
        {
            if (string.IsNullOrEmpty(value))
                return Color.Empty;

            // Theme-named colors take priority over literal colors, so a theme color named like an
            // HTML color replaces it.
            var color = GetThemeColor(theme, value);
            if (color.IsEmpty)
                color = TranslateColor(value);

            return color;
        }

        /// <summary>
        /// Resolves a string to a real color.
        /// </summary>
        /// <param name="value">Value to conver.t</param>
        /// <returns>A value of type <see cref="Color"/> or empty.</returns>
        /// <example>
        /// color:"#00FF00"
        /// color:"#FF00FF00"
        /// color:"RGB(0,255,0)"
        /// color:"RGB(0,255,0,1)"
        /// color:"rgb(0,255,0,0.5)"
        /// color:"rgba(0,255,0,0.5)"
        /// color:"Green"
        /// </example>
        internal static Color TranslateColor(string value, string name = null)
        {
            Color result = Color.Empty;
            var culture = System.Globalization.CultureInfo.InvariantCulture;

            if (string.IsNullOrEmpty(value))
            {
                // fallback to use the property name to find the color.
                // i.e. ChildWindowBackground => rgb(255, 255, 255) 
                try
                {
                    result = ColorTranslator.FromHtml(name);
                }
                catch { }
            }

            if (!string.IsNullOrEmpty(value))
            {
                value = value.Trim();

                if (value.StartsWith("rgb", StringComparison.InvariantCultureIgnoreCase))
                {
                    // resolve RGB|RGBA colors.
                    try
                    {
                        // The prefix stays in slot 0. For example, "rgba(0,255,0,0.5)" splits into
                        // "rgba","0","255","0","0.5", so at least four entries are needed for the
                        // three components.
                        var values = value.Split("(,)".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (values.Length > 3)
                        {
                            int alpha = 255, red = 0, green = 0, blue = 0;

                            // A component that cannot be parsed becomes 0. A component outside
                            // 0-255 makes Color.FromArgb throw, and the catch leaves the result
                            // empty.
                            int.TryParse(values[1], System.Globalization.NumberStyles.Any, culture, out red);
                            int.TryParse(values[2], System.Globalization.NumberStyles.Any, culture, out green);
                            int.TryParse(values[3], System.Globalization.NumberStyles.Any, culture, out blue);

                            // optional alpha as 0-1
                            if (values.Length > 4)
                            {
                                double alphaValue = 0;
                                double.TryParse(values[4], System.Globalization.NumberStyles.Any, culture, out alphaValue);
                                // Alpha is given as a 0-1 fraction. For example, 0.5 * 255 =
                                // 127.5, which Math.Round turns into 128; the value is then
                                // clamped to 0-255.
                                alpha = (int)Math.Round(alphaValue * 255);
                                alpha = Math.Min(Math.Max(alpha, 0), 255);
                            }

                            result = Color.FromArgb(alpha, red, green, blue);
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // Hex strings, named colors and system color names are handled here.
                        // Unrecognized text is swallowed by the catch and returns Color.Empty.
                        result = ColorTranslator.FromHtml(value);
                    }
                    catch { }

                }
            }

            return result;
        }

        /// <summary>
        /// Resolves any kind of value to a real font.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="value">Value to convert.</param>
        /// <returns>A value of type <see cref="Font"/> or null .</returns>
        /// <example>
        /// Theme named fonts:
        /// font:"#Primary"
        /// font:"DefaultWidget"
        /// font:"$BoldOverride"
        /// 
        /// Object fonts:
        /// font:{size:16}
        /// font:{name:Arial}
        /// font:{size:16, bolt:true, italic:false, name:"Arial, Trebuchet"}
        /// </example>
        internal static Font ResolveFont(this ClientTheme theme, object value)
        {
            if (value == null)
                return null;

            // Strings are treated as font names; any other value is handed to TranslateFont as a
            // font object.
            if (value is string name)
            {
                // the name corresponds to a known font: GetThemeFont works fine in case of fallback too.
                return GetThemeFont(theme, name);
            }

            // tranaslate the DynamicObject font into real Font.
            return TranslateFont(theme, value, null);
        }

        #endregion
    }
}
