using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Wisej.Web;
using Wisej.Web.ThemeBuilder;

namespace Wisej.Core {
	internal static partial class ClientThemeReader {

		private static object fontFamilyLock = new object();
		private static string DEFAULT_FONTFAMILY = "Arial";

		/// <summary>
		/// Reads a padding object from the stylesheet group that belongs to the owner, or an empty padding if the owner is null.
		/// </summary>
		private static Wisej.Web.Padding GetRectGroup(this ClientTheme theme, dynamic owner, string name) {
			if (owner == null)
				return Wisej.Web.Padding.Empty;

			// Sides start at zero, so a missing or unparsable group value leaves every side at 0
			// unless a per-side key sets it.
			var trbl = new int[] { 0, 0, 0, 0 };
			ParseGroupValue(owner[name], theme.Settings, ref trbl);

			// Per-side keys override the group value, so "PaddingTop" wins over "Padding"; a side
			// with no key or a non-int result keeps the group value.
			trbl[0] = (int)(ReplaceSettingsValue(owner[name + "Top"], theme.Settings) ?? trbl[0]);
			trbl[1] = (int)(ReplaceSettingsValue(owner[name + "Right"], theme.Settings) ?? trbl[1]);
			trbl[2] = (int)(ReplaceSettingsValue(owner[name + "Bottom"], theme.Settings) ?? trbl[2]);
			trbl[3] = (int)(ReplaceSettingsValue(owner[name + "Left"], theme.Settings) ?? trbl[3]);

			// Padding takes left, top, right, bottom, while trbl holds top, right, bottom, left,
			// so index 3 comes first: [1,2,3,4] gives Left=4, Top=1, Right=2, Bottom=3.
			return new Wisej.Web.Padding(trbl[3], trbl[0], trbl[1], trbl[2]);
		}

		/// <summary>
		/// Parses the value as an array of [1,4] numeric integer values to T, T R B L (which has CSS priority)
		/// </summary>
		private static void ParseGroupValue(object value, DynamicObject settings, ref int[] trbl) {
			if (value is Array values) {
				// An int[] needs no settings lookup and is copied as is; only the first four items
				// are used, and a shorter array leaves the rest of trbl unchanged.
				if (values is int[] identity) {
					Array.Copy(identity, trbl, Math.Min(identity.Length, 4));
				}
				else {
					var count = Math.Min(values.Length, 4);
					for (var i = 0; i < count; i++) {
						var element = ReplaceSettingsValue(values.GetValue(i), settings);
						// Items that don't resolve to an int are skipped and keep their earlier
						// value, so [5, "x"] gives top 5 and right 0.
						if (element is int number) {
							trbl[i] = number;
						}
					}
				}
			}
			else {
				var n = ReplaceSettingsValue(value, settings);
				if (n is int length) {
					// A single number applies to all four sides, the CSS shorthand for one value.
					trbl[0] = trbl[1] = trbl[2] = trbl[3] = (int)length;
				}
			}
		}

		/// <summary>
		/// Implements an in memory cache for all the objects in the theme that process settings to 
		/// speed up the theme loading.
		/// </summary>
		internal static T ReadFromMetricsCache<T>(this ClientTheme theme, string key, Func<T> callback) {

			object entry = null;
			// The first lookup takes no lock, so cache hits never wait on a writer; the second
			// lookup inside the lock keeps two threads from both running the callback for one key.
			if (theme.MetricsCache.TryGetValue(key, out entry))
				return (T)entry;

			lock (theme.MetricsCache) {

				if (theme.MetricsCache.TryGetValue(key, out entry))
					return (T)entry;

				// With a null callback nothing is stored and default(T) comes back for a key that
				// isn't cached.
				if (callback != null) {
					entry = callback();
					theme.MetricsCache[key] = entry;
				}
			}

			return (T)entry;
		}

		/// <summary>
		/// Returns true if the font object is a theme font.
		/// </summary>
		internal static bool IsThemeFont(Font font) {
			var original = GetOriginalFontName(font);
			return original?.StartsWith("@") ?? false;
		}

		/// <summary>
		/// Returns true if the color is a theme color.
		/// </summary>
		internal static bool IsThemeColor(Color color) {
			return color.Name.StartsWith("@");
		}

		/// <summary>
		/// Gets the original font name from either a runtime or Wisej.Web font object.
		/// </summary>
		private static string GetOriginalFontName(Font font) {
			var name = font?.OriginalFontName;
			if (string.IsNullOrEmpty(name))
				return null;
			// Only the first name in a comma-separated family list is checked for the "@" prefix.
			var index = name.IndexOf(',');
			if (index >= 0) {
				return name.Substring(0, index);
			}
			return name;
		}

		/// <summary>
		/// Callback that points to a delegate implemented by the app that
		/// will render svg markup into an image.  
		/// </summary>
		public static Func<string, Size, string, object> SvgRenderer { get; set; }

		/// <summary>
		/// Handles a svg image via the SvgRenderer.
		/// </summary>
		private static T SvgToImage<T>(Stream stream, string color = null) {
			// The type is compared by full name so either image type passes without a compile-time
			// reference to both.
			if (typeof(T).FullName != "System.Drawing.Image" && typeof(T).FullName != "System.Drawing.Managed.Image") {
				throw new NotSupportedException(typeof(T).FullName + " is not supported.");
			}

			if (SvgRenderer == null)
				return default(T);

			using (var reader = new StreamReader(stream)) {
				// SVG markup is always rendered at 256x256; the renderer's result must be of type
				// T or the cast throws.
				return (T)SvgRenderer(reader.ReadToEnd(), new Size(256, 256), color);
			}
		}
		private static T SvgToImage<T>(byte[] data, string color = null) where T : MarshalByRefObject {
			if (SvgRenderer == null)
				return default(T);

			return SvgToImage<T>(new MemoryStream(data), color);
		}

		/// <summary>
		/// Returns the FontFamily object for the family name if found in the system font collection or
		/// otherwise in the theme fonts, or null if the specified family name is not found.
		/// </summary>
		internal static FontFamily FindFontFamily(string familyName) {
			// Installed fonts are searched first, so an installed family hides a bundled theme
			// font with the same name, ignoring case.
			var ff = SystemFontFamilies.FirstOrDefault(f => string.Equals(f.Name, familyName, StringComparison.OrdinalIgnoreCase));
			if (ff == null) {
				if (_themeFontCollection == null) {
					lock (fontFamilyLock) {
						// Double-checked under the shared lock so the theme fonts folder is loaded
						// only once.
						if (_themeFontCollection == null)
							_themeFontCollection = new ThemeFontCollection(ClientTheme.ThemesPath);
					}
				}
				ff = _themeFontCollection.FindFontFamily(familyName);
			}
			return ff;
		}

		// Helper class to search theme fonts.
		private class ThemeFontCollection {
			private FontFamily[] _privateFontFamilies;
			private PrivateFontCollection _privateFontCollection;

			public ThemeFontCollection(string filePath) {
				var pfc = new PrivateFontCollection();
				try {
					if (string.IsNullOrEmpty(filePath))
						return;

					// theme fonts are loaded from the Fonts directory.
					var fontsFolder = Path.Combine(filePath, "Fonts");
					if (Directory.Exists(fontsFolder)) {
						var files = Directory.GetFiles(fontsFolder, "*.ttf");
						foreach (var file in files) {
							// A font file that fails to load is logged and skipped so the rest
							// still load.
							try {
								pfc.AddFontFile(file);
							}
							catch (Exception ex) {
								LogManager.Log(ex);
							}
						}
					}

					_privateFontCollection = pfc;
					_privateFontFamilies = pfc.Families;
				}
				catch (Exception ex) {
					LogManager.Log(ex);
				}
			}

			public FontFamily FindFontFamily(string familyName) {
				// With no path, no folder or a failed load the families stay null, and every
				// lookup returns null.
				if (_privateFontFamilies == null || _privateFontFamilies.Length == 0)
					return null;
				return _privateFontFamilies.FirstOrDefault(f => string.Equals(f.Name, familyName, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// Cached list of system font families.
		/// </summary>
		private static System.Drawing.FontFamily[] SystemFontFamilies {
			get {
				if (_systemFontFamilies == null) {
					lock (fontFamilyLock) {
						if (_systemFontFamilies == null)
							_systemFontFamilies = new System.Drawing.Text.InstalledFontCollection().Families;
					}
				}
				return _systemFontFamilies;
			}
		}
	}
}
