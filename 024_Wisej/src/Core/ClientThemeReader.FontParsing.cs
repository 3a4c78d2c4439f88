/*
 * Builds a System.Drawing.Font from a dynamic theme font configuration, filling absent fields with
 * defaults, folding weight and decoration into FontStyle flags, and picking points or pixels as
 * the unit.
 */
using System.Drawing;
using ExCSS;
using Wisej.Design;
using Wisej.Theme;
using FontStyle = System.Drawing.FontStyle;

namespace Wisej.Core
{
    static partial class ClientThemeReader
    {
        internal static System.Drawing.Font TranslateFont(this ClientTheme theme, dynamic config, string name)
        {
            
            if (config != null)
            {
                double size = config.size ?? 13;
                bool bold = config.bold ?? false;
                bool italic = config.italic ?? false;
                string fontSizeUnit = config.unit ?? "px";
                string decoration = config.decoration ?? null;
                int weight = config.weight ?? 0;
                string[] fontFamilies = config.family as string[];
                // Only the first listed family is used; a missing or empty one falls back to
                // DEFAULT_FONTFAMILY.
                var fontfamily = fontFamilies?.Length >= 1 ? fontFamilies[0] : null;
                fontfamily = string.IsNullOrEmpty(fontfamily) ? DEFAULT_FONTFAMILY : fontfamily;

                // A weight of 700 or more forces bold, so weight 600 with bold unset stays
                // regular.
                bold = bold || weight >= 700;

                FontStyle style =
                    (bold ? FontStyle.Bold : FontStyle.Regular) |
                    (italic ? FontStyle.Italic : FontStyle.Regular) |
                    (decoration == "underline" ? FontStyle.Underline : FontStyle.Regular) |
                    (decoration == "line-through" ? FontStyle.Strikeout : FontStyle.Regular);

                // Any unit other than "pt", such as "em", is read as pixels.
                GraphicsUnit unit =
                    fontSizeUnit == "pt" ? GraphicsUnit.Point : GraphicsUnit.Pixel;

                return new Font(fontfamily, (float)size, style, unit);
            }
            // A null config yields null instead of a default font.
            return null;
        }
    }
}
