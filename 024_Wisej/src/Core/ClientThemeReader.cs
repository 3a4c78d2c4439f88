/*
 * Extension methods read layout metrics from a client theme. GetInsets adds a state's border width
 * and innerWidth, cached per appearance key and state, then adds padding and contentPadding on
 * each call when asked. The overlapped-scrollbars setting is also cached.
 */
namespace Wisej.Core {
    using System.Drawing;
    using Wisej.Web;

    internal static partial class ClientThemeReader {
        internal const string THEMEFONT_PREFIX = "@";
        internal const string THEMECOLOR_PREFIX = "@";

        private static ThemeFontCollection _themeFontCollection;

        private static FontFamily[] _systemFontFamilies;

        /// <summary>
        /// Resolves the control's appearance key and uses the string overload.
        /// </summary>
        public static Padding GetInsets(this ClientTheme theme, IWisejControl control, string stateName = "default", bool includePadding = true)
            => theme.GetInsets(control.AppearanceKey, stateName, includePadding);

        public static Padding GetInsets(this ClientTheme theme, string appearanceKey, string stateName = "default", bool includePadding = true)
        {
            // No appearance key means no insets.
            if (string.IsNullOrEmpty(appearanceKey))
                return Padding.Empty;

            var margins = Padding.Empty;

            // The state name is part of the cache key, so each state's border is cached
            // separately.
            var name = $"{appearanceKey}.{stateName}.borderSize";
            dynamic state = theme.GetState(appearanceKey, stateName);

            // When the theme has no such state, the result stays Padding.Empty, even with
            // includePadding.
            if (state != null) {
                margins = theme.ReadFromMetricsCache(name,
                    () => {
                        // the border is the sum of the state's width and innerWidth.
                        Padding borderWidth = GetRectGroup(theme, state.styles, "width");
                        Padding innerWidth = GetRectGroup(theme, state.styles, "innerWidth");
                        return borderWidth + innerWidth;
                    });
            }

            // always re-read to avoid caching padding.
            if (includePadding && state != null) {
                // Arguments taken from the dynamic state make the sum dynamic, so it is cast back
                // to Padding.
                margins = (Padding)(margins
                    + GetRectGroup(theme, state.properties, "padding")
                    + GetRectGroup(theme, state.properties, "contentPadding"));
            }
            return margins;
        }

        internal static bool HasOverlappedScrollbars(this ClientTheme theme) {
            var name = $"settings.overlapped-scrollbars";
            // Only a setting equal to true counts.
            return theme.ReadFromMetricsCache(name,
                () => theme.Settings["overlapped-scrollbars"] == true);
        }
    }
}
