using System;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Core
{
    /// <summary>
    /// Contains methods to read and resolve the values of a <see cref="ClientTheme"/>.
    /// </summary>
    internal static partial class ClientThemeReader
    {
        #region ReplaceSettingsValue

        /// <summary>
        /// Replaces all settings values with their final values.
        /// </summary>
        /// <param name="value">The value to be replaced.</param>
        /// <param name="settings">The dynamic object that contains the settings used to replace all $keys.</param>
        /// <returns>The original value or the replaced value with the setting's value if found.</returns>
        private static object ReplaceSettingsValue(object value, DynamicObject settings)
        {
            string text = value as string;

            // Only text starting with "$" is a setting reference; any other value, including
            // non-strings, comes back unchanged.
            if (text != null && text.StartsWith("$"))
            {
                string name = text.Substring(1);

                // replace it with the setting's value.
                var setting = 
                    settings[name];

                // An unknown setting leaves the original "$name" text in place instead of
                // replacing it with null.
                if (setting != null)
                    value = setting;
            }

            return value;
        }
        #endregion

        #region Reading from client.theme file

        #region ResolveColors

        /// <summary>
        /// Resolves all "$" color values in the theme.
        /// </summary>
        /// <param name="theme">The theme.</param>
        /// <returns>Returns a Color instance or Color.Empty if the color is not found.</returns>
        private static Color ResolveColor(this ClientTheme theme, string value)
        {
            if (string.IsNullOrEmpty(value))
                return Color.Empty;

            // A theme entry takes precedence; the text is parsed as a literal color only when the
            // theme has nothing for it.
            var color = GetThemeColor(theme, value);
            if (color.IsEmpty)
                color = TranslateColor(value);

            return color;
        }

        /// <summary>
        /// Parses a color using the optionally provided format and names it for serialization.
        /// </summary>
        /// <param name="value">The color in the form "rgba(r,g,b,a)" or Html format ": #00FF00" or ": red"</param>
        /// <param name="name">The name of the color. When specified the color is named by prepending the name with a @ eg. "@normalFill" for seriailzation.</param>
        /// <returns>Color.Empty if the color could not be parsed or Color instance otherwise.</returns>
        /// <example>
        /// TranslateColor("rgba(0,0,0,0.5)")
        /// TranslateColor("#00FF00")
        /// TranslateColor("red")
        /// </example>
        internal static Color TranslateColor(string value, string name = null)
        {
            var color = Color.Empty;
            var culture = System.Globalization.CultureInfo.InvariantCulture;

            // With no value, the name alone is tried as an Html color, and this result is returned
            // unnamed because the naming step below only runs when a value is present.
            if (string.IsNullOrEmpty(value))
            {
                try
                {
                    // original client style has no color value, just the name.
                    color = ColorTranslator.FromHtml(name);
                }
                catch { }
            }

            if (!string.IsNullOrEmpty(value))
            {
                value = value.Trim();

                if (value.StartsWith("rgb", StringComparison.InvariantCultureIgnoreCase))
                {
                    // parse rgba() color.
                    try
                    {
                        // Splitting on "(", "," and ")" makes parts[0] the "rgb"/"rgba" prefix, so
                        // the channels start at index 1; "rgba(0,0,0,0.5)" gives five parts.
                        var parts = value.Split("(,)".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // Fewer than four parts means at least one channel is absent, and the
                        // color stays Empty.
                        if (parts.Length > 3)
                        {
                            // rgba(
                            var alpha = 255;
                            var r = 0;
                            var g = 0;
                            var b = 0;

                            // A channel that does not parse leaves zero, so a malformed component
                            // reads as black rather than failing the whole color.
                            int.TryParse(parts[1], System.Globalization.NumberStyles.Any, culture, out r);
                            int.TryParse(parts[2], System.Globalization.NumberStyles.Any, culture, out g);
                            int.TryParse(parts[3], System.Globalization.NumberStyles.Any, culture, out b);

                            // Only a fifth part carries opacity, given as 0 to 1; without it the
                            // color is fully opaque.
                            if (parts.Length > 4)
                            {
                                // An unparsable opacity reads as zero, which makes the color fully
                                // transparent; 0.5 becomes Math.Round(127.5) = 128.
                                double a = 0.0;
                                double.TryParse(parts[4], System.Globalization.NumberStyles.Any, culture, out a);

                                // remove the decimal part from the opacity.
                                alpha = (int)Math.Round(a * 255);

                                // clip the value
                                alpha = Math.Min(Math.Max(alpha, 0), 255);
                            }

                            // Color.FromArgb throws for channels outside 0-255; the surrounding
                            // catch then leaves the color Empty.
                            color = Color.FromArgb(alpha, r, g, b);
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        color = ColorTranslator.FromHtml(value);
                    }
                    catch { }
                }

                // Only a parsed color is named, with "@" prepended, so an Empty result never
                // carries a name.
                if (!color.IsEmpty && !string.IsNullOrEmpty(name))
                {
                    color = CreateNamedColor(color, "@" + name);
                }
            }

            return color;
        }

        /// <summary>
        /// Creates a color with a custom name for design time serialization.
        /// </summary>
        /// <param name="color">The color instance.</param>
        /// <param name="name">The color name.</param>
        /// <returns>Returns a Color instance with the assigned custom name.</returns>
        internal static Color CreateNamedColor(Color color, string name)
        {
            return PlatformLayer.CreateNamedColor(color, name);
        }
        #endregion

        #region ResolveFonts

        /// <summary>
        /// Resolves all "$" font values in the theme.
        /// </summary>
        /// <param name="theme">The theme.</param>
        /// <returns>Returns a Font instance.</returns>
        internal static Font ResolveFont(this ClientTheme theme, object value)
        {
            if (value == null)
                return null;

            // A string is treated as a reference to a theme font; any other object is read as a
            // font configuration.
            if (value is string)
                return GetThemeFont(theme, (string)value);

            // translate the font configuration into a Font instance.
            return TranslateFont(value, null);
        }

        /// <summary>
        /// Parses a object configuration into a Font instance.
        /// </summary>
        /// <param name="config">The font configuration</param>
        /// <returns>Returns a Font instance.</returns>
        internal static Font TranslateFont(object config, string name)
        {
            dynamic font = config;
            if (font != null)
            {
                // Every missing entry falls back to a default, so an empty configuration yields a
                // 13 pixel regular font in the default family.
                double size = font.size ?? 13;
                bool bold = font.bold ?? false;
                bool italic = font.italic ?? false;
                string unit = font.unit ?? "px";
                string decoration = font.decoration ?? null;
                int weight = font.weight ?? 0;
                var families = font.family as string[];
                // Only the first family in the list is used; an empty or missing list falls back
                // to DEFAULT_FONTFAMILY.
                string family = families != null && families.Length > 0 ? families[0] : null;
                family = string.IsNullOrEmpty(family) ? DEFAULT_FONTFAMILY : family;

                // weight >= 700 is BOLD.
                bold |= weight >= 700;

                var style =
                      (bold ? FontStyle.Bold : FontStyle.Regular)
                    | (italic ? FontStyle.Italic : FontStyle.Regular)
                    | (decoration == "underline" ? FontStyle.Underline : FontStyle.Regular)
                    | (decoration == "line-through" ? FontStyle.Strikeout : FontStyle.Regular);

                // Any unit other than "pt" is treated as pixels.
                var unitType = unit == "pt" ? GraphicsUnit.Point : GraphicsUnit.Pixel;

                var fontFamily = FindFontFamily(Web.Application.Theme, family);

                // When the family is not found through the theme, the font is created from the
                // family name.
                var font_ = fontFamily == null
                    ? new Font(family, (float)size, style, unitType)
                    : new Font(fontFamily, (float)size, style, unitType);

                if (!string.IsNullOrEmpty(name))
                    font_ = PlatformLayer.SetOriginalFontName(font_, "@" + name);

                return font_;
            }

            return null;
        }
        #endregion

        #region ResolveRectGroups

        /// <summary>
        /// Reads a group of four values (top, right, bottom, left) and returns them as a padding.
        /// </summary>
        /// <param name="owner">The dynamic object that contains the group.</param>
        /// <param name="name">The name of the group.</param>
        /// <returns>The padding built from the group or Padding.Empty when the owner is null.</returns>
        private static Web.Padding GetRectGroup(dynamic owner, string name)
        {
            if (owner != null)
            {
                var rectGroup = owner[name];
                var padding = new int[4];

                // A single integer applies the same value to all four sides.
                if (rectGroup is int)
                {
                    padding[0] =
                    padding[1] =
                    padding[2] =
                    padding[3] = rectGroup;
                }
                else
                {
                    // An array group fills the sides in top, right, bottom, left order; a shorter
                    // array leaves the remaining sides at zero and anything past the fourth entry
                    // is ignored.
                    var group = owner[name] as int[];
                    if (group != null)
                        Array.Copy(group, padding, Math.Min(group.Length, 4));
                }

                // setting groups are specified in top, right, bottom, left sequence.
                padding[0] = owner[name + "Top"] ?? padding[0];
                // Individual side entries such as "paddingRight" override the value from the
                // group, so a theme can set the group once and adjust a single side.
                padding[1] = owner[name + "Right"] ?? padding[1];
                padding[2] = owner[name + "Bottom"] ?? padding[2];
                padding[3] = owner[name + "Left"] ?? padding[3];

                // Web.Padding takes left, top, right, bottom, so the top/right/bottom/left array
                // is reordered here; e.g. a group [1,2,3,4] gives left 4, top 1, right 2, bottom
                // 3.
                return new Web.Padding(padding[3], padding[0], padding[1], padding[2]);
            }

            return Web.Padding.Empty;
        }

        #endregion

        #endregion
    }
}
