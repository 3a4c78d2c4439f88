using System.Collections.Concurrent;
using System.Drawing;
using Wisej.Web;

namespace Wisej.Core
{
    /// <summary>
    /// Defines a static class that uses Javascript metadata for retrieving CSS properties.
    /// </summary>
    /// <remarks>
    /// NOTE: These methods are not thread safe.
    /// </remarks>
    internal static partial class ClientThemeReader
    {
        internal const string THEMEFONT_PREFIX = "@";
        internal const string THEMECOLOR_PREFIX = "@";

        private static ThemeFontCollection _themeFontCollection;
        private static FontFamily[] _systemFontFamilies;

        #region Theme Insets

        /// <summary>
        /// Gets a padding object of the AppearanceKey specified.
        /// </summary>
        /// <remarks>
        /// By default it returns the sum of the padding and the border size.
        /// </remarks>
        public static Padding GetInsets(this ClientTheme theme, IWisejControl control, string stateName = "default", bool includePadding = true)
        {
            // Uses the control's AppearanceKey, so a control without one gets empty insets.
            return theme.GetInsets(control.AppearanceKey, stateName, includePadding);
        }

        /// <summary>
        /// Gets a padding object of the key specified.
        /// </summary>
        /// <remarks>
        /// By default it returns the sum of the padding and the border size.
        /// </remarks>
        public static Padding GetInsets(this ClientTheme theme, string appearanceKey, string stateName = "default", bool includePadding = true)
        {
            // A null or empty key yields empty insets without reading the theme.
            if (string.IsNullOrEmpty(appearanceKey))
                return Padding.Empty;

            var padding = Padding.Empty;

            var borderSizeKey = $"{appearanceKey}.{stateName}.borderSize";
            var state = theme.GetState(appearanceKey, stateName);

            if (state != null)
                padding = theme.ReadFromMetricsCache<Padding>(borderSizeKey, () => (Padding)GetRectGroup(state.styles, "width") + (Padding)GetRectGroup(state.styles, "innerWidth"));

            if (includePadding)
            {
                if (state != null)
                    padding = padding + GetRectGroup(state.properties, "padding") + GetRectGroup(state.properties, "contentPadding");
            }

            return padding;
        }
        #endregion

        #region Theme Settings
        internal static bool HasOverlappedScrollbars(this ClientTheme theme)
        {
            var key = "settings.overlapped-scrollbars";
            // The comparison is made on a dynamic value, so only a value equal to true counts; a
            // missing or false setting caches false.
            return theme.ReadFromMetricsCache<bool>(key, () => theme.Settings["overlapped-scrollbars"] == true);
        }
        #endregion
    }
}
