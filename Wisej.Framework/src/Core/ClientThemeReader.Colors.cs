using System;
using System.Drawing;
using Wisej.Base;
using static Wisej.Base.Extensions;
using Wisej.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Helper class with methods to resolve and parse the client theme values for colors, fonts, images and so on.
	/// </summary>
	internal static partial class ClientThemeReader
	{
		/// <summary>
		/// Tries to get the margin for the specified clienttheme, appearance and state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="stateName"></param>
		/// <returns></returns>
		internal static Padding GetMargin(this ClientTheme theme, string appearanceKey, string stateName = "default")
		{
			// An empty key returns right away and never touches the cache.
			if (String.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			Padding margin = Padding.Empty;

			var key = appearanceKey + "." + stateName + ".margin";

			var state = GetState(theme, appearanceKey, stateName);
			// When the state is not found, nothing is cached and an empty padding is returned.
			if (state != null)
			{
				margin = ReadFromMetricsCache(theme,
					key,
					() =>
					{
						return GetRectGroup(state.properties, "margin");
					});
			}

			return margin;
		}

		/// <summary>
		/// Tries to find a pixels value with the specified name for the given appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="name"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		internal static int[] GetPixels(this ClientTheme theme, string appearanceKey, string name, string state = "default")
		{
			if (String.IsNullOrEmpty(appearanceKey))
				return null;

			// A style value takes precedence over a property of the same name. This lookup runs on
			// every call, even when the result is already cached.
			string value = (GetStyle(theme, appearanceKey, name, state)
						?? GetProperty(theme, appearanceKey, name, state)) as string;

			// The state and name are part of the key so that each combination is cached
			// separately.
			var key = appearanceKey + ".pixels." + state + "." + name;

			return ReadFromMetricsCache(theme,
				key,
				() =>
				{
					if (!String.IsNullOrEmpty(value))
					{
						// Only spaces separate values, and repeated spaces produce no extra
						// entries. A string of nothing but spaces yields no entries and returns
						// null.
						var pixels = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						if (pixels.Length > 0)
						{
							var result = new int[pixels.Length];
							for (int i = 0; i < pixels.Length; i++)
							{
								var px = pixels[i];
								// Only a trailing "px" is removed, so other units such as "1em"
								// fail to parse and become 0.
								if (px.EndsWith("px"))
									px = px.Substring(0, px.Length - 2);

								// A token that does not parse stays 0. For example, "2px auto
								// -1px" gives [2, 0, -1].
								int.TryParse(px, out result[i]);
							}
							return result;
						}
					}
					return null;
				});
		}

		/// <summary>
		/// Tries to find a color with the specified name for the given clienttheme and control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color GetColorStyle(this ClientTheme theme, IWisejControl control, string name)
		{
			return GetColorStyle(theme, control.AppearanceKey, name);
		}

		/// <summary>
		/// Tries to find a color with the specified name for the given clienttheme and appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color GetColorStyle(this ClientTheme theme, string appearanceKey, string name)
		{
			return ResolveColor(theme, GetStyle(theme, appearanceKey, name) as string);
		}

		/// <summary>
		/// Tries to find a color with the specified name for the given clienttheme and control.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="control"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color GetColorProperty(this ClientTheme theme, IWisejControl control, string name)
		{
			return GetColorProperty(theme, control.AppearanceKey, name);
		}

		/// <summary>
		/// Tries to find a color with the specified name for the given clienttheme and appearance.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name)
		{
			return GetColorProperty(theme, appearanceKey, name, "default");
		}

		/// <summary>
		/// Tries to find a color with the specified name for the given clienttheme, appearance and state.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="appearanceKey"></param>
		/// <param name="name"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name, string state = "default")
		{
			return ResolveColor(theme, GetProperty(theme, appearanceKey, name, state) as string);
		}

		/// <summary>
		/// Tries to resolve a theme color by its pathname.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color GetThemeColor(this ClientTheme theme, string name)
		{
			if (String.IsNullOrEmpty(name))
				return Color.Empty;

			// The "color." prefix keeps colors apart from fonts, font heights and images that
			// share the same name in the cache.
			return ReadFromMetricsCache(theme,
				"color." + name,
				() =>
				{
					string color = theme.Colors[name];
					return TranslateColor(color, name);
				});
		}

		/// <summary>
		/// Tries to resolve the Font by its pathname.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Font GetThemeFont(this ClientTheme theme, string name)
		{
			if (String.IsNullOrEmpty(name))
				return null;

			return ReadFromMetricsCache(theme,
				"font." + name,
				() =>
				{
					var font = theme.Fonts[name];
					if (font == null)
						return null;

					return TranslateFont(
						font,
						name);
				});
		}

		/// <summary>
		/// Tries to resolve the height of the Font by its pathname.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static int GetThemeFontHeight(this ClientTheme theme, string name)
		{
			if (String.IsNullOrEmpty(name))
				return 0;

			return ReadFromMetricsCache(theme,
				"fontHeight." + name,
				() =>
				{
					// A missing font gives a height of 0.
					var font = theme.Fonts[name];
					if (font == null)
						return 0;

					// The translated font is disposed here because only its measured height is
					// cached.
					using (var resolvedFont = TranslateFont(
						font,
						name))
					{
						return TextUtils.GetFontHeight(resolvedFont);
					}
				});
		}

		/// <summary>
		/// Tries to resolve the Image by its pathname.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Image GetThemeImage(this ClientTheme theme, string name)
		{
			if (String.IsNullOrEmpty(name))
				return null;

			var key = "image." + name;

			return ReadFromMetricsCache(theme,
				key,
				() =>
				{
					// A name that is missing from the image map is used directly as the path.
					string path = theme.Images[name] ?? name;
					// The base URL is stored in the same map under a reserved entry name.
					string baseUrl = theme.Images["baseUrl"];

					return TranslateImage(path, baseUrl, null);
				});
		}
	}
}
