/*
 * Reads layout metrics, colors and fonts for a ClientTheme's appearance keys and stores each
 * result in the theme's metrics cache. The cache key is built from the appearance key, the state
 * and the metric name. Each reader first returns an empty result for an empty key, then builds its
 * cache key and hands ReadFromMetricsCache a factory that does the theme lookup. The control
 * overloads pass on the control's AppearanceKey.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		internal static int GetWidth(this ClientTheme theme, string appearanceKey, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return 0;

			var cacheKey = appearanceKey + "." + state + ".width";
			
			return ReadFromMetricsCache(theme, cacheKey, 
				() =>
				{
					// The "width" property is clamped between "minWidth" and "maxWidth". A missing
					// width becomes -1, a missing minWidth int.MinValue and a missing maxWidth
					// int.MaxValue.
					var min = (GetProperty(theme, appearanceKey, "width", state) as int?) ?? -1;
					var max = (GetProperty(theme, appearanceKey, "minWidth", state) as int?) ?? int.MinValue;
					var value = (GetProperty(theme, appearanceKey, "maxWidth", state) as int?) ?? int.MaxValue;

					// Example: width 50, minWidth 80 and maxWidth 200 give Max(80, 50) = 80, then
					// Min(200, 80) = 80. With all three missing the result is -1.
					return Math.Min(value, Math.Max(max, min));
				});
		}

		internal static Padding GetPadding(this ClientTheme theme, IWisejControl control, string stateName = "default")
			=> GetPadding(theme, control.AppearanceKey, stateName);

		internal static Padding GetMargin(this ClientTheme theme, IWisejControl control, string stateName = "default")
			=> GetMargin(theme, control.AppearanceKey, stateName);

		internal static Padding GetPadding(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			Padding padding = Padding.Empty;
			var cacheKey = appearanceKey + "." + stateName + ".padding";
			// The state is looked up on every call, before the cache is checked. If it is null,
			// Padding.Empty is returned without touching the cache.
			dynamic state = GetState(theme, appearanceKey, stateName);
			if (state != null)
				padding = ReadFromMetricsCache(theme, cacheKey, () =>
				{
					// The factory uses the state captured on the first call. Later calls with the
					// same key get the cached value.
					return GetRectGroup(state.properties, "padding");
				});

			return padding;
		}

		internal static Padding GetMargin(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			Padding margin = Padding.Empty;
			var cacheKey = appearanceKey + "." + stateName + ".margin";
			dynamic state = GetState(theme, appearanceKey, stateName);
			if (state != null)
				margin = ReadFromMetricsCache(theme, cacheKey, () =>
				{
					return GetRectGroup(state.properties, "margin");
				});

			return margin;
		}

		internal static int[] GetPixels(this ClientTheme theme, string appearanceKey, string name, string state = "default")
		{
			if (string.IsNullOrEmpty(appearanceKey))
				return null;

			// A style takes precedence over a property of the same name. This lookup runs even
			// when the cache already holds the key.
			var valueString = (GetStyle(theme, appearanceKey, name, state) ?? GetProperty(theme, appearanceKey, name, state)) as string;
			var cacheKey = appearanceKey + ".pixels." + state + "." + name;

			return ReadFromMetricsCache(theme, cacheKey,
				() =>
				{
					if (!String.IsNullOrEmpty(valueString))
					{
						// Example: "4px  8px" splits into "4px" and "8px", which become {4, 8}.
						string[] values = valueString.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						if (values.Length > 0)
						{
							var pixels = new int[values.Length];
							for (var i = 0; i < values.Length; i++)
							{
								var value = values[i];
								if (value.EndsWith("px"))
									value = value.Substring(0, value.Length - 2);

								// A token that fails to parse, such as "auto", leaves 0 in its
								// slot.
								int.TryParse(value, out pixels[i]);
							}
							return pixels;
						}
					}
					return null;
				});
		}

		internal static Color GetColorStyle(this ClientTheme theme, IWisejControl control, string name)
			=> GetColorStyle(theme, control.AppearanceKey, name);

		internal static Color GetColorStyle(this ClientTheme theme, string appearanceKey, string name)
			=> ResolveColor(theme, GetStyle(theme, appearanceKey, name, "default") as string);

		internal static Color GetColorProperty(this ClientTheme theme, IWisejControl control, string name)
			=> GetColorProperty(theme, control.AppearanceKey, name);

		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name)
			=> GetColorProperty(theme, appearanceKey, name, "default");

		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name, string state = "default")
			=> ResolveColor(theme, GetProperty(theme, appearanceKey, name, state) as string);

		internal static Color GetThemeColor(this ClientTheme theme, string name)
		{
			if (string.IsNullOrEmpty(name))
				return Color.Empty;

			var cacheKey = "color." + name;

			return ReadFromMetricsCache(theme, cacheKey,
				() =>
				{
					string colorString = theme.Colors[name];
					if (string.IsNullOrEmpty(colorString))
						colorString = name;

					return TranslateColor(colorString, name);
				});
		}
		internal static Font GetThemeFont(this ClientTheme theme, string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			var cacheKey = "font." + name;

			return ReadFromMetricsCache(theme, cacheKey,
				() => 
				{ 
					var fontString = theme.Fonts[name];
					// Unlike colors, a missing font has no fallback. An empty string still goes on
					// to TranslateFont.
					if (fontString == null)
						return null;

					return TranslateFont(fontString, name);
				});
		}
	}
}
