using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		private static String DEFAULT_FONTFAMILY = "Arial";

		private static Color ResolveColor(this ClientTheme theme, string value)
		{
			if (String.IsNullOrEmpty(value))
				return Color.Empty;

			// Theme-defined color names take precedence; the literal color syntax is tried only
			// when the theme has no such entry.
			var color = theme.GetThemeColor(value);
			if (color.IsEmpty)
				color = TranslateColor(value);

			return color;
		}

		/// <summary>
		/// Returns a Color structure built from a string value representing a color: #rrggbb or rgb(rrr,ggg,bbb,a) or ColorName
		/// </summary>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Color TranslateColor(string value, string name = null)
		{
			var color = Color.Empty;

			var culture = CultureInfo.InvariantCulture;

			if (!String.IsNullOrEmpty(value))
			{
				// find the color format.
				value = value.Trim();
				// Components are parsed with the invariant culture so that "0.5" reads the same in
				// every locale; malformed numbers throw here, whereas a bad "#" value only yields
				// Color.Empty.
				if (value.StartsWith("rgb", StringComparison.InvariantCultureIgnoreCase))
				{
					var rgba = value.Split("(,)".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

					// Splitting "rgba(10,20,30,0.5)" on "(,)" gives ["rgba","10","20","30","0.5"];
					// the alpha fraction 0.5 is scaled to 127 for FromArgb.
					if (rgba.Length == 5)
						color = Color.FromArgb((int)(decimal.Parse(rgba[4], culture) * 255), int.Parse(rgba[1], culture), int.Parse(rgba[2], culture), int.Parse(rgba[3], culture));
					else if (rgba.Length == 4)
						color = Color.FromArgb(255, int.Parse(rgba[1], culture), int.Parse(rgba[2], culture), int.Parse(rgba[3], culture));
				}
				else if (value.StartsWith("#"))
				{
					try
					{
						color = ColorTranslator.FromHtml(value);
					}
					catch { }
				}
				else
				{
					color = Color.FromName(value);
				}

				// The "@" prefix on the name is what IsThemeColor later tests to recognize a theme
				// color.
				if (!String.IsNullOrEmpty(name))
					color = CreateNamedColor(color, "@" + name);
			}

			return color;
		}

		internal static Color CreateNamedColor(Color color, string name)
		{
			return Wisej.Base.PlatformLayer.CreateNamedColor(color, name);
		}

		/// <summary>
		/// Resolves a theme font from a value of string, int, Font or Wisej.Core.Font.
		/// </summary>
		/// <param name="theme"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static Font ResolveFont(this ClientTheme theme, object value)
		{
			if (value == null)
				return null;

			// Strings are looked up as theme font names, not parsed as font descriptions.
			if (value is string)
				return theme.GetThemeFont((string)value);

			return TranslateFont(value);
		}

		/// <summary>
		/// Translates from a value of string, int, Font or Wisej.Core.Font to a real <see cref="System.Drawing.Font"/>
		/// </summary>
		/// <param name="font"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static Font TranslateFont(dynamic font, string name = null)
		{
			if (font != null)
			{
				// Missing properties fall back to 13px, regular style and no decoration.
				var size = (double)(font.size ?? (double)13);
				var bold = (bool)(font.bold ?? false);
				var italic = (bool)(font.italic ?? false);
				var unit = (string)(font.unit ?? "px");
				var decoration = (string)(font.decoration ?? null);

				if (String.IsNullOrEmpty(name))
				{
					string[] families = font.family as string[];
					name = families?.Length > 0 ? families[0] : null;
					name = String.IsNullOrEmpty(name) ? DEFAULT_FONTFAMILY : name;
				}
				else
				{
					// A supplied name is tagged with "@" so that IsThemeFont recognizes the font
					// through OriginalFontName.
					name = "@" + name;
				}

				// Only "underline" and "line-through" map to a FontStyle; any other decoration
				// value is ignored.
				var style = (FontStyle)((bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) |
					(decoration == "underline" ? FontStyle.Underline : 0) | (decoration == "line-through" ? FontStyle.Strikeout : 0));
				// Any unit other than "pt" is treated as pixels.
				var gu = (unit == "pt" ? GraphicsUnit.Point : GraphicsUnit.Pixel);
				return new Font(name, (float)size, style, gu);
			}
			return null;
		}

		private static Padding GetRectGroup(dynamic owner, string name)
		{
			if (owner != null)
			{
				// Either a single int (same value on all four sides) or an int array in top,
				// right, bottom, left order; a shorter array leaves the remaining sides at zero.
				object value = owner[name];
				var values = new int[4];
				if (value is int)
				{
					values[0] = values[1] = values[2] = values[3] = (int)value;
				}
				else
				{
					var array = owner[name] as int[];
					if (array != null)
						Array.Copy(array, values, Math.Min(array.Length, 4));
				}

				// Per-side keys such as "paddingTop" override the group value, so { padding: 2,
				// paddingLeft: 5 } yields Left 5 and the other sides 2.
				values[0] = owner[name + "Top"] ?? values[0];
				values[1] = owner[name + "Right"] ?? values[1];
				values[2] = owner[name + "Bottom"] ?? values[2];
				values[3] = owner[name + "Left"] ?? values[3];

				// Padding takes left, top, right, bottom, while values is stored top, right,
				// bottom, left, hence the reordering.
				return new Padding(values[3], values[0], values[1], values[2]);
			}

			return Padding.Empty;
		}

		/// <summary>
		/// Returns the cached metrics object. If not present in the cache it invokes the callback method to create and put it in the cache.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="theme"></param>
		/// <param name="key"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		private static T ReadFromMetricsCache<T>(this ClientTheme theme, string key, Func<T> callback)
		{
			object metrics = null;
			// Lock-free fast path for keys already cached; the check is repeated under the lock so
			// that two threads missing together run the callback only once.
			if (theme.MetricsCache.TryGetValue(key, out metrics))
				return (T) metrics;

			lock (theme.MetricsCache)
			{
				if (theme.MetricsCache.TryGetValue(key, out metrics))
					return (T)metrics;

				// With a null callback nothing is cached and default(T) is returned.
				if (callback != null)
				{
					metrics = callback();
					theme.MetricsCache[key] = metrics;
				}
			}
			return (T)metrics;
		}

		/// <summary>
		/// Returns true if the font is tagged as theme font.
		/// </summary>
		/// <param name="font"></param>
		/// <returns></returns>
		internal static bool IsThemeFont(Font font)
		{
			return font != null && font.OriginalFontName != null && font.OriginalFontName.StartsWith("@");
		}

		/// <summary>
		/// Returns true if the color is a tagged as theme color.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		internal static bool IsThemeColor(Color color)
		{
			return color.Name.StartsWith("@");
		}

		#region SVG Rendering

		/// <summary>
		/// Gets or sets the delegate to call back to convert an SVG content into an Image.
		/// </summary>
		public static Func<string, Size, string, Image> SvgRenderer { get; set; }

		/// <summary>
		/// Creates a System.Drawing.Image based on the content of the stream if the stream contains an SVG resource.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		private static Image SvgToImage(Stream stream, string color = null)
		{
			if (SvgRenderer == null)
				return null;

			// Disposing the reader also closes the caller's stream.
			using (var sr = new StreamReader(stream))
			{
				string svg = sr.ReadToEnd();
				// Images are always rendered at a fixed 256x256, whatever size they are displayed
				// at.
				return SvgRenderer(svg, new Size(256, 256), color);
			}
		}

		/// <summary>
		/// Creates a System.Drawing.Image based on the content of the stream if the stream contains an SVG resource.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		private static Image SvgToImage(byte[] data, string color = null)
		{
			if (SvgRenderer == null)
				return null;

			return SvgToImage(new MemoryStream(data), color);
		}

		#endregion
	}
}
