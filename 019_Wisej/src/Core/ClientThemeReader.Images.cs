using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Wisej.Core;

namespace Wisej.Core {
	internal static partial class ClientThemeReader {

		/// <summary>
		/// Gets the height of the font with the specified name.
		/// </summary>
		internal static int GetThemeFontHeight(this ClientTheme theme, string name) {
			if (string.IsNullOrEmpty(name))
				return 0;

			// Heights are cached per font name; a missing font caches 0 as well.
			return (int)ReadFromMetricsCache(theme, "fontHeight." + name, () => {
				var font = theme.Fonts[name];
				if (font == null)
					return 0;

				using (var image = TranslateFont(font))
					return image.Height;
			});
		}

		/// <summary>
		/// Gets the system image with the specified name.
		/// </summary>
		internal static System.Drawing.Image GetThemeImage(this ClientTheme theme, string name) {
			if (string.IsNullOrEmpty(name))
				return null;

			var key = "image." + name;

			return ReadFromMetricsCache(theme, key, () => {
				// When the theme has no entry for the name, the name itself is used as the image
				// reference.
				var value = (string)(theme.Images[name] ?? name);
				var baseUrl = (string)theme.Images["baseUrl"];

				return TranslateImage(value, baseUrl);
			});
		}

		/// <summary>
		/// Gets the themed icon with the specified name.
		/// </summary>
		internal static System.Drawing.Image GetThemeImage(this ClientTheme theme, string name, string color) {
			if (string.IsNullOrEmpty(name))
				return null;

			// The color is part of the cache key, so the same icon tinted differently is cached as
			// separate entries and an untinted request uses the plain "image." key.
			var key = "image." + name;
			if (!string.IsNullOrEmpty(color))
				key += "." + color;

			return ReadFromMetricsCache(theme, key, () => {
				var value = (string)(theme.Images[name] ?? name);
				var baseUrl = (string)theme.Images["baseUrl"];

				return TranslateImage(value, baseUrl, color);
			});
		}

		/// <summary>
		/// Translate an image reference into a valid <seealso cref="Image"/> object.
		/// </summary>
		internal static Image TranslateImage(string value, string baseUrl, string color = null) {
			if (string.IsNullOrEmpty(value))
				return null;

			// if it's a data url.
			if (value.StartsWith("data:image"))
				return ImageFromBase64(value, color);

			// url to a file.
			Uri uri;
			if (Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out uri)) {
				// if the url is relative and the baseUrl is specified.
				if (!uri.IsAbsoluteUri && !string.IsNullOrEmpty(baseUrl)) {
					Uri baseUri;
					if (Uri.TryCreate(baseUrl, UriKind.Absolute, out baseUri)) {
						// If the combination fails, uri is left as the relative value and the
						// file-on-disk branch below handles it.
						Uri.TryCreate(baseUri, uri, out uri);
					}
				}

				// if it's a file on disk.
				if (!uri.IsAbsoluteUri && !uri.OriginalString.StartsWith("resource.wx")) {
					try {
						var path = Path.Combine(Wisej.Core.ClientTheme.ProjectPath, uri.OriginalString);
						// FileShare.ReadWrite lets the image be read while another process still
						// has the file open for writing.
						using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
							if (Path.GetExtension(path).Equals(".svg"))
								return SvgToImage(stream, color);

							return Image.FromStream(stream);
						}
					}
					catch {
						// skip errors.
					}
				} else {
					try {
						using (var wc = new WebClient()) {
							var url = uri.ToString();
							// Besides the extension, ".svg," anywhere in the url also counts as
							// SVG, so a url carrying ".svg" before a comma is still rasterized as
							// SVG.
							if (Path.GetExtension(url).Equals(".svg", StringComparison.InvariantCultureIgnoreCase) ||
								url.IndexOf(".svg,", StringComparison.InvariantCultureIgnoreCase) > -1)
								return SvgToImage(wc.OpenRead(url), color);

							return Image.FromStream(wc.OpenRead(url));
						}
					}
					catch {
						// skip errors.
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets an <seealso cref="Image"/> from the base64 encoding data url 
		/// in a form of <code>data:[<mime type>][;charset=<charset>][;base64],<encoded data>
		/// </code>
		/// </summary>
		internal static Image ImageFromBase64(string base64, string color = null) {
			try {
				if (string.IsNullOrEmpty(base64))
					return null;

				var i = base64.IndexOf("base64,");
				if (i < 0)
					return null;

				// The SVG check looks at the whole string, so the mime type is tested before the
				// header is cut off.
				var isSvg = base64.IndexOf("image/svg+xml") > -1;

				// Skips the 7 characters of "base64," so only the encoded payload reaches
				// Convert.FromBase64String.
				base64 = base64.Substring(i + 7);

				var buffer = Convert.FromBase64String(base64);

				if (isSvg)
					return SvgToImage(buffer, color);

				return new System.Drawing.Bitmap(new MemoryStream(buffer));
			}
			catch {
			}
			return null;
		}

		/// <summary>
		/// Gets a style object by looking up the control appearance, on a specific state and getting the appropriate control related style.
		/// E.g. BaseColor
		///	</summary>
		/// <returns>A Style object</returns>
		internal static dynamic GetStyle(this ClientTheme theme, IWisejControl control, string styleName, string stateName = "default") {
			return GetStyle(theme, control.AppearanceKey, styleName, stateName);
		}
		internal static dynamic GetStyle(this ClientTheme theme, string appearanceKey, string styleName, string stateName = "default") {
			// The state and its styles may be missing, and null is then returned rather than
			// throwing.
			var state = GetState(theme, appearanceKey, stateName);

			// not every control state has all the styles so we return null if it's not there.
			if (state != null && ((dynamic)state).styles != null)
				return ((dynamic)state).styles[styleName];

			return null;
		}

		/// <summary>
		/// Gets a property value by looking up the control appearance, on a specific state.
		/// E.g. ShowTextPrompt
		/// </summary>
		internal static dynamic GetProperty(this ClientTheme theme, IWisejControl control, string propertyName, string stateName = "default") {
			return GetProperty(theme, control.AppearanceKey, propertyName, stateName);
		}
	}
}
