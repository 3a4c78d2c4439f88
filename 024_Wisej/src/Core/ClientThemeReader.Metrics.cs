using System.Drawing;
using Wisej.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Extension methods to read theme appearance values from the theme's metric caches.
	/// </summary>
	static partial class ClientThemeReader
	{
		/// <summary>
		/// Returns true if native scrollbars are preferred.
		/// </summary>
		/// <param name="theme"></param>
		/// <returns></returns>
		internal static bool HasNativeScrollbars(this ClientTheme theme)
        {
			// Cached once per theme under a fixed key that holds no appearance name. Comparing
			// with true makes a null setting read as false.
			var key = "settings.native-scrollbars";
			return ReadFromMetricsCache(theme, key, () => theme.Settings["native-scrollbars"] == true);
		}

		/// <summary>
		/// Returns a <see cref="Size"/> property of a control.
		/// </summary>
		/// <param name="theme">The theme object.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>The value of the property or <see cref="Size.Empty"/> is not defined or not a valid <see cref="Size"/> value.</returns>
		/// <remarks>
		/// This method doesn't return the value dynamically based on a specific state like focus or hover.
		/// </remarks>
		internal static Size GetSize(this ClientTheme theme, IWisejControl control, string propertyName, string stateName = "default")
		{
			return GetSize(theme, control.AppearanceKey, propertyName, stateName);
		}

		/// <summary>
		/// Returns a <see cref="Size"/> property of a control.
		/// </summary>
		/// <param name="theme">The theme object.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>The value of the property or <see cref="Size.Empty"/> is not defined or not a valid <see cref="Size"/> value.</returns>
		internal static Size GetSize(this ClientTheme theme, string appearanceKey, string propertyName, string stateName = "default")
		{
			// Not cached and read for one state only, so every call queries the theme again.
			dynamic value = GetProperty(theme, appearanceKey, propertyName, stateName);

			// A missing property or missing members give 0, so an undefined size comes back as
			// Size(0, 0), which equals Size.Empty.
			var width = value?.width ?? 0;
			var height = value?.height ?? 0;

			return new Size(width, height);
		}

		/// <summary>
		/// Returns the <see cref="Size"/> defined for the scrollbar.
		/// </summary>
		/// <param name="theme">The theme object.</param>
		/// <returns>The horizontal and vertical scrollbar sizes.</returns>
		internal static Size GetScrollBarSize(this ClientTheme theme)
		{
			return GetScrollBarSize(theme, "scrollbar");
		}

		/// <summary>
		/// Returns the <see cref="Size"/> defined for the scrollbar appearance.
		/// </summary>
		/// <param name="theme">The theme object.</param>
		/// <param name="appearanceKey">The scrollbar appearance key.</param>
		/// <returns>The horizontal and vertical scrollbar sizes.</returns>
		internal static Size GetScrollBarSize(this ClientTheme theme, string appearanceKey)
		{
			// An empty key returns before the cache, so nothing is stored for it.
			if (string.IsNullOrEmpty(appearanceKey))
				return Size.Empty;

			var key = appearanceKey + ".scrollbarSize";
			// The key holds no state, so the first size computed for an appearance is reused by
			// every later call.
			return ReadFromMetricsCache(theme, key, () =>
            {
				// Height comes from the "horizontal" state and width from the "vertical" state,
				// each falling back to "default". With a horizontal height of 12 and no width
				// anywhere, the result is Size(17, 12).
				object defaultHeight = GetProperty(theme, appearanceKey, "height", "horizontal") ?? GetProperty(theme, appearanceKey, "height", "default");
				object defaultWidth = GetProperty(theme, appearanceKey, "width", "vertical") ?? GetProperty(theme, appearanceKey, "width", "default");

				// these are the default sizes defined in our scrollbar theme but we set them to 17 just in case.
				if (defaultWidth == null)
					defaultWidth = 17;

				defaultHeight = defaultHeight ?? 17;

				// The casts unbox, so the theme values must be boxed ints.
				return new Size((int)defaultWidth, (int)defaultHeight);
			});
		}

		/// <summary>
		/// Returns the height of the caption bar.
		/// </summary>
		/// <param name="control"></param>
		/// <returns>Returns height of the caption bar.</returns>
		internal static int GetCaptionHeight(this ClientTheme theme, IWisejControl control)
		{
			// Cached per control appearance and not per state, so a state change does not refresh
			// it.
			var key = control.AppearanceKey + ".captionHeight";
			// Sizes are read from the captionbar child part, not from the control's own
			// appearance.
			var partKey = control.AppearanceKey + "/captionbar";
			return ReadFromMetricsCache(theme, key, () =>
			{
				// The first non-null state wins, in this order: "horizontal", "barTop",
				// "barBottom", "default". If none is defined the height is 0.
				object height = GetProperty(theme, partKey, "height", "horizontal") ?? GetProperty(theme, partKey, "height", "barTop") ??
					GetProperty(theme, partKey, "height", "barBottom") ?? GetProperty(theme, partKey, "height", "default");

				return height != null ? (int)height : 0;
			});
		}

		/// <summary>
		/// Returns the width of the caption bar.
		/// </summary>
		/// <param name="control"></param>
		/// <returns>Returns width of the caption bar.</returns>
		internal static int GetCaptionWidth(this ClientTheme theme, IWisejControl control)
		{
			var key = control.AppearanceKey + ".captionWidth";
			var partKey = control.AppearanceKey + "/captionbar";
			return ReadFromMetricsCache(theme, key, () =>
			{
				// Same lookup as the height, but through the vertical bar states: "vertical",
				// "barLeft", "barRight", then "default".
				object width = GetProperty(theme, partKey, "width", "vertical") ?? GetProperty(theme, partKey, "width", "barLeft") ??
					GetProperty(theme, partKey, "width", "barRight") ?? GetProperty(theme, partKey, "width", "default");

				return width != null ? (int)width : 0;
			});
		}

		/// <summary>
		/// Returns the background color for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A Color object or Color.Empty.</returns>
		internal static Color GetBackColor(this ClientTheme theme, IWisejControl control)
		{
			return GetBackColor(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the background color for the appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A Color object or Color.Empty.</returns>
		internal static Color GetBackColor(this ClientTheme theme, string appearanceKey)
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Color.Empty;

			var key = appearanceKey + ".backgroundColor";
			return ReadFromMetricsCache(theme, key, () =>
			{
				// Both values are computed on every cache miss. The explicit backgroundColor
				// property takes precedence, and the color from the style is used only when the
				// property is empty.
				var backgroundColorName = GetColorStyle(theme, appearanceKey, "backgroundColor");
				var backgroundColor = GetColorProperty(theme, appearanceKey, "backgroundColor");

				// The key holds no state, so hover or focus colors are never returned here.
				return backgroundColor.IsEmpty ? backgroundColorName : backgroundColor;
			});
		}

		/// <summary>
		/// Returns the text color for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A Color object or Color.Empty.</returns>
		internal static Color GetTextColor(this ClientTheme theme, IWisejControl control)
		{
			return GetTextColor(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the text color for the appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A Color object or Color.Empty.</returns>
		internal static Color GetTextColor(this ClientTheme theme, string appearanceKey)
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Color.Empty;

			var key = appearanceKey + ".textColor";
			return ReadFromMetricsCache(theme, key, () =>
			{
				return GetColorProperty(theme, appearanceKey, "textColor");
			});
		}


		/// <summary>
		/// Returns the font for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A Font object.</returns>
		internal static Font GetFont(this ClientTheme theme, IWisejControl control)
		{
			return GetFont(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the font for the appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A Font object.</returns>
		internal static Font GetFont(this ClientTheme theme, string appearanceKey)
		{
			// Returns null, not the theme's default font, when there is no appearance.
			if (string.IsNullOrEmpty(appearanceKey))
				return null;

			var key = appearanceKey + ".font";
			return ReadFromMetricsCache(theme, key, () =>
			{
				// Only the "default" state is read. If it does not resolve to a font, the theme's
				// "default" font is used, and the result is cached per appearance.
				var font = ResolveFont(theme, GetProperty(theme, appearanceKey, "font", "default"));
				return font ?? GetThemeFont(theme, "default");
			});
		}

		/// <summary>
		/// A three-argument call binds to this overload, because C# prefers it over the one with an
		/// optional parameter. It passes the "default" state.
		/// </summary>
		internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name)
		{
			return GetFontProperty(theme, control, name, "default");
		}

		internal static Font GetFontProperty(this ClientTheme theme, IWisejControl control, string name, string state = "default")
        {
			// Not cached and with no fallback to the theme font, unlike GetFont.
			return ResolveFont(theme, GetProperty(theme, control, name, state));
        }

		/// <summary>
		/// Returns the preferred height for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A height or -1 if not present.</returns>
		internal static int GetHeight(this ClientTheme theme, IWisejControl control)
		{
			return GetHeight(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred width for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A width or -1 if not present.</returns>
		internal static int GetWidth(this ClientTheme theme, IWisejControl control)
		{
			return GetWidth(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred height for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A height or -1 if not present.</returns>
		internal static int GetHeight(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			// An empty key gives 0, while a missing property gives -1, so callers can tell the two
			// apart.
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			// Uses `as int?`, so a value that is not a boxed int counts as absent and yields -1.
			return GetProperty(theme, appearanceKey, "height", state) as int? ?? -1;
		}

		/// <summary>
		/// Returns the preferred width for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A width or -1 if not present.</returns>
		internal static int GetWidth(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			return GetProperty(theme, appearanceKey, "width", state) as int? ?? -1;
		}

		/// <summary>
		/// Returns the preferred minimum height for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A height or int.MinValue if not present.</returns>
		internal static int GetMinHeight(this ClientTheme theme, IWisejControl control)
		{
			return GetMinHeight(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred minimum width for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A width or int.MinValue if not present.</returns>
		internal static int GetMinWidth(this ClientTheme theme, IWisejControl control)
		{
			return GetMinWidth(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred minimum height for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A height or int.MinValue if not present.</returns>
		internal static int GetMinHeight(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			// int.MinValue marks a missing minimum, so any real minimum compares greater. An empty
			// key still returns 0.
			return GetProperty(theme, appearanceKey, "minHeight", state) as int? ?? int.MinValue;
		}

		/// <summary>
		/// Returns the preferred minimum width for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A width or int.MinValue if not present.</returns>
		internal static int GetMinWidth(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			return GetProperty(theme, appearanceKey, "minWidth", state) as int? ?? int.MinValue;
		}

		/// <summary>
		/// Returns the preferred maximum height for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A height or int.MaxValue if not present.</returns>
		internal static int GetMaxHeight(this ClientTheme theme, IWisejControl control)
		{
			return GetMaxHeight(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred maximum width for the control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <returns>A width or int.MaxValue if not present.</returns>
		internal static int GetMaxWidth(this ClientTheme theme, IWisejControl control)
		{
			return GetMaxWidth(theme, control.AppearanceKey);
		}

		/// <summary>
		/// Returns the preferred maximum height for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A height or int.MaxValue if not present.</returns>
		internal static int GetMaxHeight(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			// int.MaxValue marks a missing maximum, so it never limits a size. An empty key still
			// returns 0.
			return GetProperty(theme, appearanceKey, "maxHeight", state) as int? ?? int.MaxValue;
		}

		/// <summary>
		/// Returns the preferred maximum width for the appearance given the state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <returns>A width or int.MaxValue if not present.</returns>
		internal static int GetMaxWidth(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			return GetProperty(theme, appearanceKey, "maxWidth", state) as int? ?? int.MaxValue;
		}

		/// <summary>
		/// Returns the padding defined for the specified appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <param name="stateName">The state name.</param>
		/// <returns>Padding values. Defaults to <see cref="Padding.Empty"/> if undefined.</returns>
		internal static Padding GetPadding(this ClientTheme theme, IWisejControl control, string stateName = "default")
		{
			return GetPadding(theme, control.AppearanceKey, stateName);
		}

		internal static Padding GetContentPadding(this ClientTheme theme, IWisejControl control, string stateName = "default")
		{
			return GetContentPadding(theme, control.AppearanceKey, stateName);
		}

		internal static Padding GetMargin(this ClientTheme theme, IWisejControl control, string stateName = "default")
		{
			return GetMargin(theme, control.AppearanceKey, stateName);
		}

		/// <summary>
		/// Returns the padding defined for the specified appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="stateName">The state name.</param>
		/// <returns>Padding values. Defaults to <see cref="Padding.Empty"/> if undefined.</returns>
		internal static Padding GetPadding(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			var padding = Padding.Empty;
			// This key holds the state, so each state's padding is cached separately.
			var key = $"{appearanceKey}.{stateName}.padding";
			// The state is resolved before the cache is consulted. When it is missing,
			// Padding.Empty is returned and nothing is cached, so a state added later is still
			// picked up.
			dynamic style = GetState(theme, appearanceKey, stateName);
			if (style != null)
			{
				padding = ReadFromMetricsCache(theme, key, () =>
				{
					// The lambda runs only on a cache miss. It reads the captured style's
					// properties as they were on that first call.
					return GetRectGroup(theme, style.properties, "padding");
				});
			}

			return padding;
		}

		/// <summary>
		/// Returns the interior padding defined for the specified appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="stateName">The state name.</param>
		/// <returns>Padding values. Defaults to <see cref="Padding.Empty"/> if undefined.</returns>
		internal static Padding GetContentPadding(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			var padding = Padding.Empty;
			// Cached per appearance and state, under a key separate from the outer padding so the
			// two never collide.
			var key = $"{appearanceKey}.{stateName}.contentPadding";
			dynamic style = GetState(theme, appearanceKey, stateName);
			if (style != null)
			{
				padding = ReadFromMetricsCache(theme, key, () =>
				{
					return GetRectGroup(theme, style.properties, "contentPadding");
				});
			}

			return padding;
		}
	}
}
