/*
 * Reads margins, pixel lists, colors, fonts, font heights and images from a ClientTheme as
 * extension methods. Most readers look up a raw value by appearance key and state through
 * GetState, GetStyle or GetProperty. They then pass a string key and a factory delegate to
 * ReadFromMetricsCache, which returns the result. The color style and property readers skip that
 * step and send the raw string straight to ResolveColor. Each kind of value uses its own key
 * prefix or suffix.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Web;
using Wisej.Web;

namespace Wisej.Core {
	/// <summary>
	/// Provides a set of methods that read values from the application theme.
	/// </summary>
	static internal partial class ClientThemeReader {

		/// <summary>
		/// Read a client theme margin value
		/// </summary>
		/// <param name="theme">Application theme</param>
		/// <param name="appearanceKey">Appearance key</param>
		/// <param name="stateName">State name</param>
		internal static Padding GetMargin(this ClientTheme theme, string appearanceKey, string stateName = "default") {

			if (string.IsNullOrEmpty(appearanceKey))
				return Padding.Empty;

			Padding result = Padding.Empty;
			// For appearance key "button" in the default state, the key is
			// "button.default.margin".
			var cacheKey = $"{appearanceKey}.{stateName}.margin";

			dynamic state = GetState(theme, appearanceKey, stateName);

			// With no matching state, the factory is never passed on and Padding.Empty is
			// returned.
			if (state != null) {
				result = ReadFromMetricsCache(theme, cacheKey, () =>
				{
					return GetRectGroup(theme, state.properties, "margin");
				});
			}

			return result;
		}

		internal static int[] GetPixels(this ClientTheme theme, string appearanceKey, string name, string state = "default") {

			if (string.IsNullOrEmpty(appearanceKey))
				return null;

			// A style wins over a property of the same name. A value that is not a string becomes
			// null.
			var value =
				(GetStyle(theme, appearanceKey, name, state) ??
				GetProperty(theme, appearanceKey, name, state)) as string;

			// The key includes the name because one appearance can hold several pixel lists.
			var cacheKey = $"{appearanceKey}.pixels.{state}.{name}";

			return ReadFromMetricsCache(theme, cacheKey, () =>
			{
				if (!string.IsNullOrEmpty(value)) {
					// For "1px 2px  3" the repeated space is dropped, giving "1px", "2px" and "3",
					// which become 1, 2 and 3.
					var ppx = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (ppx.Length > 0) {
						var result = new int[ppx.Length];
						for (var i = 0; i < ppx.Length; i++) {
							var px = ppx[i];
							if (px.EndsWith("px")) {
								px = px.Substring(0, px.Length - 2);
							}
							// An entry that does not parse, such as "auto", stays 0 in the array.
							int.TryParse(px, out result[i]);
						}
						return result;
					}
				}
				return null;
			});
		}

		internal static Color GetColorStyle(this ClientTheme theme, IWisejControl control, string name) {

			return GetColorStyle(theme, control.AppearanceKey, name);
		}

		internal static Color GetColorStyle(this ClientTheme theme, string appearanceKey, string name) {

			var value = GetStyle(theme, appearanceKey, name, "default") as string;
			return ResolveColor(theme, value);
		}

		internal static Color GetColorProperty(this ClientTheme theme, IWisejControl control, string name) {

			return GetColorProperty(theme, control.AppearanceKey, name);
		}

		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name) {

			return GetColorProperty(theme, appearanceKey, name, "default");
		}

		/// <summary>
		/// A three-argument call binds to the overload above, which then forwards here with
		/// "default".
		/// </summary>
		internal static Color GetColorProperty(this ClientTheme theme, string appearanceKey, string name, string state = "default") {

			var value = GetProperty(theme, appearanceKey, name, state) as string;
			return ResolveColor(theme, value);
		}

		internal static Color GetThemeColor(this ClientTheme theme, string name) {

			if (string.IsNullOrEmpty(name))
				return Color.Empty;

			return ReadFromMetricsCache(theme, $"color.{name}", () =>
			{
				var color = (string)theme.Colors[name];
				return TranslateColor(color, name);
			});
		}

		internal static Font GetThemeFont(this ClientTheme theme, string name) {

			if (string.IsNullOrEmpty(name))
				return null;

			return ReadFromMetricsCache(theme, $"font.{name}", () =>
			{
				dynamic font = theme.Fonts[name];
				if (font == null)
					return null;

				return TranslateFont(theme, font, name);
			});
		}

		internal static int GetThemeFontHeight(this ClientTheme theme, string name) {

			if (string.IsNullOrEmpty(name))
				return 0;

			return ReadFromMetricsCache(theme, $"fontHeight.{name}", () =>
			{
				dynamic font = theme.Fonts[name];
				if (font == null)
					return 0;

				// The Height is read from the translated font, which is disposed before the value
				// is returned.
				dynamic image = TranslateFont(theme, font, name);
				using (image) {
					return image.Height;
				}
			});
		}

		internal static Image GetThemeImage(this ClientTheme theme, string name) {

			if (string.IsNullOrEmpty(name))
				return null;

			var cacheKey = $"image.{name}";

			return ReadFromMetricsCache(theme, cacheKey, () =>
			{
				// get the image and base url from the theme.
				var path = (string)(theme.Images[name] ?? name);
				var baseUrl = (string)theme.Images["baseUrl"];
				// When the theme's image table has no entry for the name, the name itself is used
				// as the path.
				return TranslateImage(path, baseUrl, null);
			});
		}

	}
}
