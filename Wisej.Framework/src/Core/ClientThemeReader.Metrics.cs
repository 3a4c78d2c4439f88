using System;
using System.Drawing;
using System.Web;
using Wisej.Web;
namespace Wisej.Core
{
    /// <summary>
    /// Defines extension properties/methods for ClientTheme.
    /// </summary>
    internal static partial class ClientThemeReader
    {
        #region Metrics extensions

        /// <summary>
        /// Gets whether the theme prefers native scrollbars or the design to replace them if the control was not already using native scrollbars.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        internal static bool HasNativeScrollbars(this ClientTheme theme)
        {
            // The cache key is fixed because this setting belongs to the whole theme, not to any
            // appearance.
            var metric = "settings.native-scrollbars";
            return ReadFromMetricsCache(theme, metric, () =>
             {
                 // Only an explicit true counts as native scrollbars; a missing or any other value
                 // returns false.
                 return theme.Settings["native-scrollbars"] == true;
             });
        }

        /// <summary>
        /// Gets the width and height for a theme property.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="stateName">State name.</param>
        internal static Size GetSize(this ClientTheme theme, IWisejControl control, string propertyName, string stateName = State.Default)
        {
            return GetSize(theme, control.AppearanceKey, propertyName, stateName);
        }

        /// <summary>
        /// Gets the width and height for a theme property.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="appearanceKey">Appearance key.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="stateName">State name.</param>
        internal static Size GetSize(this ClientTheme theme, string appearanceKey, string propertyName, string stateName = State.Default)
        {
            dynamic property = GetProperty(theme, appearanceKey, propertyName, stateName);
            // A missing property, or a property without width or height, yields 0 for that
            // dimension. The result is not cached.
            var width = (int)(property?.width ?? 0);
            var height = (int)(property?.height ?? 0);

            return new Size(width, height);
        }

        /// <summary>
        /// Gets the height and width of the scroll bar.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <returns></returns>
        internal static Size GetScrollBarSize(this ClientTheme theme)
        {
            return theme.GetScrollBarSize("scrollbar");
        }

        /// <summary>
        /// Gets the height and width of the scroll bar.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="appearanceKey">scrollbar appearance key.</param>
        /// <returns></returns>
        internal static Size GetScrollBarSize(this ClientTheme theme, string appearanceKey)
        {
            // A null or empty key returns Size.Empty instead of the 17 x 17 default and leaves the
            // cache untouched.
            if (string.IsNullOrEmpty(appearanceKey))
                return Size.Empty;

            var metric = appearanceKey + ".scrollbarSize";
            return ReadFromMetricsCache(theme, metric, () => 
            {
                // Reads the horizontal state first because that is where the bar's height is
                // defined; the default state is only a fallback. Width below mirrors this with the
                // vertical state.
                var height = GetProperty(theme, appearanceKey, "height", "horizontal") ?? GetProperty(theme, appearanceKey, "height", State.Default);
                var width = GetProperty(theme, appearanceKey, "width", "vertical") ?? GetProperty(theme, appearanceKey, "width", State.Default);

                // A theme that defines neither state still yields a usable size: with nothing
                // found the result is 17 x 17. The fallback is applied before caching, so the
                // cached entry is never null.
                width = width ?? 17;
                height = height ?? 17;

                return new Size((int)width, (int)height);
            });
        }

        /// <summary>
        /// Gets the height of the caption bar.
        /// </summary>
        /// <param name="theme">ClientTheme</param>
        /// <param name="control">Control.</param>
        /// <returns></returns>
        internal static int GetCaptionHeight(this ClientTheme theme, IWisejControl control)
        {
            // The cache key is built from the control's appearance key, while the lookup uses the
            // "/captionbar" child key. Two controls that share an appearance key therefore share
            // one cached caption height.
            var metric = control.AppearanceKey + ".captionHeight";
            var appearanceKey = control.AppearanceKey + "/captionbar";
            return ReadFromMetricsCache(theme, metric, () =>
            {
                // The state names are tried in order and the first non-null height wins. One theme
                // layout defines the caption bar under "horizontal", another under "barTop" or
                // "barBottom", and "default" is the last resort.
                var height = GetProperty(theme, appearanceKey, "height", "horizontal") // theme 1
                                ?? GetProperty(theme, appearanceKey, "height", "barTop") // theme 2
                                ?? GetProperty(theme, appearanceKey, "height", "barBottom") // theme 2
                                ?? GetProperty(theme, appearanceKey, "height", State.Default);
                // When no state defines a height the result is 0, and that 0 is cached like any
                // real value.
                return height != null ? (int)height : 0;
            });
        }

        /// <summary>
        /// Gets the width of the caption bar.
        /// </summary>
        /// <param name="theme">ClientTheme</param>
        /// <param name="control">Control.</param>
        /// <returns></returns>
        internal static int GetCaptionWidth(this ClientTheme theme, IWisejControl control)
        {
            var metric = control.AppearanceKey + ".captionWidth";
            var appearanceKey = control.AppearanceKey + "/captionbar";
            return ReadFromMetricsCache(theme, metric, () =>
            {
                // Same fallback order as the caption height, using the vertical, "barLeft" and
                // "barRight" states instead. The first non-null width wins, otherwise the result
                // is 0.
                var width = GetProperty(theme, appearanceKey, "width", "vertical")  // theme 1
                                 ?? GetProperty(theme, appearanceKey, "width", "barLeft") // theme 2
                                 ?? GetProperty(theme, appearanceKey, "width", "barRight") // theme 2
                                 ?? GetProperty(theme, appearanceKey, "width", State.Default);
                return width != null ? (int)width : 0;
            });
        }

        /// <summary>
        /// Gets the back color for a theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">The control to retrieve for.</param>
        /// <returns></returns>
        internal static Color GetBackColor(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetBackColor(control.AppearanceKey);
        }

        /// <summary>
        /// Gets the back color for a theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="appearanceKey">Appearance key.</param>
        /// <returns></returns>
        internal static Color GetBackColor(this ClientTheme theme, string appearanceKey)
        {
            // A null or empty key returns Color.Empty without reading the theme or the cache.
            if (string.IsNullOrEmpty(appearanceKey))
                return Color.Empty;

            var metric = appearanceKey + ".backgroundColor";
            return ReadFromMetricsCache(theme, metric, () =>
            {
                // Both values are read every time, but the color property takes precedence. The
                // style color is returned only when the property resolves to Color.Empty.
                var backColor = theme.GetColorStyle(appearanceKey, "backgroundColor");
                var color = theme.GetColorProperty(appearanceKey, "backgroundColor");
                if (!color.IsEmpty)
                    return color;
                return backColor;
            });
        }

        /// <summary>
        /// Gets the text color for a theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">The control to retrieve for.</param>
        /// <returns></returns>
        internal static Color GetTextColor(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetTextColor(control.AppearanceKey);
        }

        /// <summary>
        /// Gets the text color for a theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="appearanceKey">Appearance key.</param>
        /// <returns></returns>
        internal static Color GetTextColor(this ClientTheme theme, string appearanceKey)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return Color.Empty;

            var metric = appearanceKey + ".textColor";
            return ReadFromMetricsCache(theme, metric, () =>
            {
                // Unlike the back color, there is no style fallback here. A text color missing
                // from the properties is cached as Color.Empty.
                return theme.GetColorProperty(appearanceKey, "textColor");
            });
        }

        /// <summary>
        /// Gets the theme Font for the specified control.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">Control.</param>
        /// <returns></returns>
        internal static Font GetFont(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetFont(control.AppearanceKey);
        }

        /// <summary>
        /// Gets the theme Font for the specified control.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="appearanceKey">Appearance key.</param>
        /// <returns></returns>
        internal static Font GetFont(this ClientTheme theme, string appearanceKey)
        {
            // A null or empty key returns null rather than the theme default font.
            if (string.IsNullOrEmpty(appearanceKey))
                return null;

            var metric = appearanceKey + ".font";
            return ReadFromMetricsCache(theme, metric, () =>
            {
                // A font missing or unresolvable for this appearance key falls back to the
                // theme-wide default font. The fallback is cached under this key, so later calls
                // return it directly.
                return theme.ResolveFont(GetProperty(theme, appearanceKey, "font", State.Default))
                    ?? GetThemeFont(theme, State.Default);
            });
        }

        /// <summary>
        /// Returns the Font for the specified Theme Property.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <param name="name">Property name.</param>
        /// <returns></returns>
        internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name)
        {
            return theme.GetFontProperty(control, name, State.Default);
        }

        /// <summary>
        /// Returns the Font for the specified Theme Property and state.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name, string state = State.Default)
        {
            // This lookup is not cached, unlike GetFont, so the property is resolved again on
            // every call.
            return theme.ResolveFont(GetProperty(theme, control, name, state));
        }

        /// <summary>
        /// Returns the height of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetHeight(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetHeight(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the width of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetWidth(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetWidth(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the height of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <returns></returns>
        internal static int GetHeight(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // A missing or non-integer value returns -1, which lets callers tell "not defined"
            // apart from a real 0. An empty appearance key returns 0 instead, so the two cases are
            // not distinguishable by value alone.
            return GetProperty(theme, appearanceKey, "height", state) as int? ?? -1;
        }

        /// <summary>
        /// Returns the width of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <returns></returns>
        internal static int GetWidth(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // A missing or non-integer width returns -1, the same convention as GetHeight. This
            // value is not cached and is read again on every call.
            return GetProperty(theme, appearanceKey, "width", state) as int? ?? -1;
        }

        /// <summary>
        /// Returns the minimum height of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetMinHeight(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetMinHeight(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the minimum width of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetMinWidth(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetMinWidth(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the minimum height of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <returns></returns>
        internal static int GetMinHeight(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // A missing minimum returns Int32.MinValue, so clamping against it never raises a
            // size. An empty appearance key returns 0 instead.
            return GetProperty(theme, appearanceKey, "minHeight", state) as int? ?? Int32.MinValue;
        }

        /// <summary>
        /// Returns the minimum width of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <returns></returns>
        internal static int GetMinWidth(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // Same as the minimum height: a missing value returns Int32.MinValue and places no
            // lower bound on the width.
            return GetProperty(theme, appearanceKey, "minWidth", state) as int? ?? Int32.MinValue;
        }

        /// <summary>
        /// Returns the maximum height of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetMaxHeight(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetMaxHeight(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the maximum width of the theme element.
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">IWisejControl</param>
        /// <returns></returns>
        internal static int GetMaxWidth(this ClientTheme theme, IWisejControl control)
        {
            return theme.GetMaxWidth(control.AppearanceKey);
        }

        /// <summary>
        /// Returns the maximum height of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <param name="state">State name.</param>
        /// <returns></returns>
        internal static int GetMaxHeight(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // A missing maximum returns Int32.MaxValue, so clamping against it never shrinks a
            // size. An empty appearance key returns 0, which as a maximum would collapse the
            // height.
            return GetProperty(theme, appearanceKey, "maxHeight", state) as int? ?? Int32.MaxValue;
        }

        /// <summary>
        /// Returns the maximum width of the theme element.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <param name="state">State name.</param>
        /// <returns></returns>
        internal static int GetMaxWidth(this ClientTheme theme, string appearanceKey, string state = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return 0;

            // Same as the maximum height: a missing value returns Int32.MaxValue, while an empty
            // key returns 0.
            return GetProperty(theme, appearanceKey, "maxWidth", state) as int? ?? Int32.MaxValue;
        }

        /// <summary>
        /// Returns the padding for the specifed theme appearance key
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">Control</param>
        /// <returns></returns>
        internal static Padding GetPadding(this ClientTheme theme, IWisejControl control, string stateName = State.Default)
        {
            return theme.GetPadding(control.AppearanceKey, stateName);
        }

        /// <summary>
        /// Returns the content padding for the specifed theme appearance key
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">Control</param>
        /// <returns></returns>
        internal static Padding GetContentPadding(this ClientTheme theme, IWisejControl control, string stateName = State.Default)
        {
            return theme.GetContentPadding(control.AppearanceKey, stateName);
        }

        /// <summary>
        /// Returns the margin for the specifed theme appearance key
        /// </summary>
        /// <param name="theme">ClientTheme.</param>
        /// <param name="control">Control</param>
        /// <returns></returns>
        internal static Padding GetMargin(this ClientTheme theme, IWisejControl control, string stateName = State.Default)
        {
            return theme.GetMargin(control.AppearanceKey, stateName);
        }

        /// <summary>
        /// Returns the padding for the specifed theme appearance key
        /// </summary>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <param name="stateName">State name</param>
        internal static Padding GetPadding(this ClientTheme theme, string appearanceKey, string stateName = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return Padding.Empty;

            var result = Padding.Empty;
            // The state name is part of the cache key, so each state keeps its own padding. For
            // example, "button" in state "hovered" is cached as "button.hovered.padding".
            var key = appearanceKey + "." + stateName + ".padding";
            // The state is looked up before the cache is consulted. When the state does not exist
            // the result is Padding.Empty, and nothing is cached for it.
            var h = GetState(theme, appearanceKey, stateName);
            if (h != null)
            {
                result = ReadFromMetricsCache(theme, key, () =>
                {
                    return GetRectGroup(h.properties, "padding");
                });
            }
            return result;
        }

        /// <summary>
        /// Returns the content padding for the specifed theme appearance key
        /// </summary>
        /// <param name="appearanceKey">Theme element appearance key.</param>
        /// <param name="stateName">State name</param>
        internal static Padding GetContentPadding(this ClientTheme theme, string appearanceKey, string stateName = State.Default)
        {
            if (string.IsNullOrEmpty(appearanceKey))
                return Padding.Empty;

            var result = Padding.Empty;
            // The key is built the same way as for padding, with a ".contentPadding" suffix. This
            // keeps the two values apart when they share an appearance key and state.
            var key = appearanceKey + "." + stateName + ".contentPadding";
            // A missing state returns Padding.Empty without writing to the cache.
            var h = GetState(theme, appearanceKey, stateName);
            if (h != null)
            {
                result = ReadFromMetricsCache(theme, key, () =>
                {
                    return GetRectGroup(h.properties, "contentPadding");
                });
            }
            return result;
        }
        #endregion
    }
}
