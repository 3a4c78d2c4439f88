using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Web;

namespace Wisej.Core {
	/// <summary>
	/// Extensions for the ClientTheme class that reads theme properties on demands instead of parsing it all at the startup.
	/// </summary>
	internal static partial class ClientThemeReader {

		/// <summary>
		/// Both prefixes are the same character, so a font reference and a color reference cannot
		/// be told apart by their prefix alone.
		/// </summary>
		internal const string THEMEFONT_PREFIX = "@";
		internal const string THEMECOLOR_PREFIX = "@";

		/// <summary>
		/// Returns the Padding of the border.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">The control.</param>
		/// <param name="stateName">The name of the control state.</param>
		/// <param name="includePadding">True to include the padding in the insets.</param>
		/// <returns></returns>
		public static Padding GetInsets(this ClientTheme theme, IWisejControl control, string stateName = "default", bool includePadding = true) {
			// This throws NullReferenceException when control is null; an empty AppearanceKey
			// returns Padding.Empty.
			return theme.GetInsets(control.AppearanceKey, stateName, includePadding);
		}

		/// <summary>
		/// Returns the Padding of the border.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key.</param>
		/// <param name="stateName">The name of the control state.</param>
		/// <param name="includePadding">True to include the padding in the insets.</param>
		/// <returns></returns>
		public static Padding GetInsets(this ClientTheme theme, string appearanceKey, string stateName = "default", bool includePadding = true) {
			// A null or empty appearance key returns Padding.Empty before anything is read or
			// cached.
			if (String.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			var insets = Padding.Empty;
			// The cache key includes the state name, so each state keeps its own border insets.
			var key = appearanceKey + "." + stateName + ".borderSize";
			var state = theme.GetState(appearanceKey, stateName);
			if (state != null) {
				// Only the border widths are cached. Padding and contentPadding are added again on
				// every call, so the same cache entry serves calls with includePadding both true
				// and false.
				insets = ReadFromMetricsCache(theme, key, () => {
					Padding insets2 = GetRectGroup(state.styles, "width");
					Padding insets3 = GetRectGroup(state.styles, "innerWidth");
					// The insets add the outer border width and the inner border width on each
					// side.
					return insets2 + insets3;
				});
			}

			// When the state is missing, both the border and the padding are skipped, and the
			// result is Padding.Empty.
			if (includePadding && state != null) {
				// dynamic lets the operator + on line 60 bind at run time to whatever type
				// GetRectGroup returns for these properties.
				dynamic padding = GetRectGroup(state.properties, "padding");
				dynamic contentPadding = GetRectGroup(state.properties, "contentPadding");

				insets = insets + padding + contentPadding;
			}

			return insets;
		}

		/// <summary>
		/// Returns the width/height of the scroll bar.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <returns></returns>
		internal static Size GetScrollBarSize(this ClientTheme theme) {
			return theme.GetScrollBarSize("scrollbar");
		}
		
		/// <summary>
		/// Returns the width/height of the scroll bar.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key of the scrollbar.</param>
		/// <returns></returns>
		internal static Size GetScrollBarSize(this ClientTheme theme, string appearanceKey) {
			if (String.IsNullOrEmpty(appearanceKey))
				return Size.Empty;

			// The cache key depends only on the appearance key, so the "scrollbar" default and
			// custom scrollbar keys are cached apart.
			var key = appearanceKey + ".scrollbarSize";

			return ReadFromMetricsCache(theme, key, () => {
				// The horizontal state holds the scrollbar height and the vertical state holds its
				// width. Each falls back to the default state, and then to the Windows system
				// metric.
				object height = theme.GetProperty(appearanceKey, "height", "horizontal") ?? theme.GetProperty(appearanceKey, "height", "default");
				object width = theme.GetProperty(appearanceKey, "width", "vertical") ?? theme.GetProperty(appearanceKey, "width", "default");
				width = width ?? SystemInformation.VerticalScrollBarWidth;
				height = height ?? SystemInformation.HorizontalScrollBarHeight;
				// The casts assume the theme stores these sizes as boxed ints; any other boxed
				// type throws InvalidCastException.
				return new Size((int)width, (int)height);
			});
		}

		/// <summary>
		/// Returns the height of the caption bar.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns></returns>
		internal static int GetCaptionHeight(this ClientTheme theme, IWisejControl control) {
			var key = control.AppearanceKey + ".captionHeight";
			// The caption bar is a child appearance, so its key is "<appearanceKey>/captionbar",
			// while the cache key keeps the parent key.
			var appearanceKey = control.AppearanceKey + "/captionbar";

			return ReadFromMetricsCache(theme, key, () => {
				// The lookup checks the horizontal state, then barTop, then barBottom, and finally
				// default. The first non-null value wins, and 0 is returned when none is found.
				var height = (theme.GetProperty(appearanceKey, "height", "horizontal") ??
							  theme.GetProperty(appearanceKey, "height", "barTop") ??
							  theme.GetProperty(appearanceKey, "height", "barBottom") ??
							  theme.GetProperty(appearanceKey, "height", "default"));
				if (height != null)
					return (int)height;

				return 0;
			});
		}

		/// <summary>
		/// Returns the width of the caption bar.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns></returns>
		internal static int GetCaptionWidth(this ClientTheme theme, IWisejControl control) {
			var key = control.AppearanceKey + ".captionWidth";
			var appearanceKey = control.AppearanceKey + "/captionbar";

			return ReadFromMetricsCache(theme, key, () => {
				// The width lookup mirrors the caption height, with vertical, barLeft and barRight
				// in place of the horizontal states.
				var width = (theme.GetProperty(appearanceKey, "width", "vertical") ??
							 theme.GetProperty(appearanceKey, "width", "barLeft") ??
							 theme.GetProperty(appearanceKey, "width", "barRight") ??
							 theme.GetProperty(appearanceKey, "width", "default"));
				if (width != null)
					return (int)width;

				return 0;
			});
		}

		/// <summary>
		/// Returns the background color for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Instance of the control.</param>
		/// <returns></returns>
		internal static Color GetBackColor(this ClientTheme theme, IWisejControl control) {
			return theme.GetBackColor(control.AppearanceKey);
		}

		/// <summary>
		/// Returns the background color for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key to use.</param>
		/// <returns></returns>
		internal static Color GetBackColor(this ClientTheme theme, string appearanceKey) {

			if (String.IsNullOrEmpty(appearanceKey))
				return Color.Empty;

			var key = appearanceKey + ".backgroundColor";

			return ReadFromMetricsCache(theme, key, () => {
				var styleColor = theme.GetColorStyle(appearanceKey, "backgroundColor");
				var propertyColor = theme.GetColorProperty(appearanceKey, "backgroundColor");

				// A backgroundColor property takes priority over a backgroundColor style. The
				// style value is used only when the property resolves to Color.Empty.
				return propertyColor.IsEmpty ? styleColor : propertyColor;
			});
		}

		/// <summary>
		/// Returns the forecolor color for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Instance of the control.</param>
		/// <returns></returns>
		internal static Color GetTextColor(this ClientTheme theme, IWisejControl control) {
			return theme.GetTextColor(control.AppearanceKey);
		}

		/// <summary>
		/// Returns the forecolor color for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key to use.</param>
		/// <returns></returns>
		internal static Color GetTextColor(this ClientTheme theme,  string appearanceKey) {
			if (string.IsNullOrEmpty(appearanceKey))
				return Color.Empty;

			var key = appearanceKey + ".textColor";

			return ReadFromMetricsCache(theme, key, () => {
				return theme.GetColorProperty(appearanceKey, "textColor");
	
			});
		}

		/// <summary>
		/// Returns the font for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Instance of the control.</param>
		/// <returns></returns>
		internal static Font GetFont(this ClientTheme theme, IWisejControl control) {
			return theme.GetFont(control.AppearanceKey);
		}

		/// <summary>
		/// Returns the font for the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key to use.</param>
		/// <returns></returns>
		internal static Font GetFont(this ClientTheme theme, string appearanceKey) {

			if (String.IsNullOrEmpty(appearanceKey))
				return null;

			var key = appearanceKey + ".font";

			return ReadFromMetricsCache(theme, key, () => {
				var font = theme.ResolveFont(theme.GetProperty(appearanceKey, "font", "default"));
				// When the appearance defines no font, or it does not resolve, the theme's
				// "default" font is used, so the result can still be null only if that lookup
				// fails.
				return font ?? theme.GetThemeFont("default");
			});
		}

		/// <summary>
		/// Returns the specified font property.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Control whose appearance key to use.</param>
		/// <param name="name">Name of the property.</param>
		/// <returns></returns>
		internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name) {
			return theme.GetFontProperty(control, name, "default");
		}


		/// <summary>
		/// Returns the specified font property.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Control whose appearance key to use.</param>
		/// <param name="name">Name of the property.</param>
		/// <param name="state">Name of the state where to find the property.</param>
		/// <returns></returns>
		internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name, string state = "default") {
			// Unlike GetFont, this call is not cached and does not fall back to the default font.
			return theme.ResolveFont(theme.GetProperty(control, name, state));
		}

		/// <summary>
		/// Returns the height of the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Control whose appearance key to use.</param>
		/// <returns></returns>
		internal static int GetHeight(this ClientTheme theme, IWisejControl control) {
			return theme.GetHeight(control.AppearanceKey, "default");
		}

		/// <summary>
		/// Returns the width of the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="control">Control whose appearance key to use.</param>
		/// <returns></returns>
		internal static int GetWidth(this ClientTheme theme, IWisejControl control) {
			return theme.GetWidth(control.AppearanceKey, "default");
		}

		/// <summary>
		/// Returns the height of the control.
		/// </summary>
		/// <param name="theme">Theme instance.</param>
		/// <param name="appearanceKey">The appearance key to use.</param>
		/// <param name="state">Name of the theme state.</param>
		/// <returns></returns>
		internal static int GetHeight(this ClientTheme theme, string appearanceKey, string state = "default") {

			if (String.IsNullOrEmpty(appearanceKey))
				return 0;

			var key = appearanceKey + "." + state + ".height";

			return ReadFromMetricsCache(theme, key, () => {
				// "as int?" turns a missing value or one of another type into the fallback, so a
				// non-integer theme value counts as absent.
				var height = theme.GetProperty(appearanceKey, "height", state) as int? ?? -1;
				var minHeight = theme.GetProperty(appearanceKey, "minHeight", state) as int? ?? int.MinValue;
				var maxHeight = theme.GetProperty(appearanceKey, "maxHeight", state) as int? ?? int.MaxValue;

				// Clamps the theme height into [minHeight, maxHeight]. A missing height gives -1,
				// so with no minHeight the result is -1. Example: height 20, minHeight 24,
				// maxHeight 30 gives 24. The cache key includes the state, so each state keeps its
				// own height.
				return Math.Min(maxHeight, Math.Max(minHeight, height));
			});
		}
	}
}
