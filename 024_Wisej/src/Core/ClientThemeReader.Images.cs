using Svg;
using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		/// <summary>
		/// Gets the image associated to the theme.
		/// </summary>
		/// <param name="theme">Theme to use.</param>
		/// <param name="name">Name of the image in the theme's image collection</param>
		/// <param name="color">Color to use for the stroke of SVG images that support the feature.</param>
		/// <returns>The image stored in the theme's image collection under the given name or null.</returns>
		internal static Image GetThemeImage(this ClientTheme theme, string name, string color)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			// The color is part of the cache key, so each recolored version of an image is cached
			// separately from the plain one.
			var metricName = "image." + name;
			if (!string.IsNullOrEmpty(color))
				metricName += "." + color;

			return ReadFromMetricsCache<Image>(theme, metricName,
				() =>
				{
					var c = theme.GetColor(color);
					string baseUrl = theme.Images["baseUrl"];
					// Names missing from the image collection are used as the value itself, so a
					// name may be a data URI or a URL.
					string value = theme.Images[name] ?? name;

					return TranslateImage(value, baseUrl, $"rgb({c.R},{c.G},{c.B})");
				});
		}

		internal static Image TranslateImage(string value, string baseUrl, string color = null)
		{
			if (string.IsNullOrEmpty(value))
				return null;

			// data uri
			if (value.StartsWith("data:image"))
				return ImageFromBase64(value, color);

			Uri uri;
			if (Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out uri))
			{
				if (uri.IsAbsoluteUri || string.IsNullOrEmpty(baseUrl))
				{
					// Any download or decoding failure yields null instead of an exception.
					try
					{
						using (var client = new WebClient())
						{
							var url = uri.ToString();
							// Also treats the URL as SVG when ".svg," appears anywhere in it,
							// which the extension check alone would not see.
							if (Path.GetExtension(url).Equals(".svg", StringComparison.OrdinalIgnoreCase) ||
								(url.IndexOf(".svg,", StringComparison.OrdinalIgnoreCase) > -1))
								return SvgToImage<Image>(client.OpenRead(url), color);
							else
								return Image.FromStream(client.OpenRead(url));
						}
					}
					catch { }
				}
				else
				{
					// relative uri.
					Uri baseUri;
					if (Uri.TryCreate(baseUrl, UriKind.Absolute, out baseUri) && Uri.TryCreate(baseUri, uri, out uri))
						return TranslateImage(uri.ToString(), null, color);
				}
			}

			return null;
		}

		internal static Image ImageFromBase64(string base64, string color = null)
		{
			try
			{
				if (string.IsNullOrEmpty(base64))
					return null;

				// verify it's a base64 string.
				// Format: data:image/jpeg;base64, 
				var metadataIndex = base64.IndexOf("base64,", StringComparison.OrdinalIgnoreCase);
				if (metadataIndex < 0)
					return null;

				// keep track for SVG images.
				var isSvg = base64.IndexOf("image/svg+xml", StringComparison.OrdinalIgnoreCase) > -1;

				// Strip the metadata.
				base64 = base64.Substring(metadataIndex + 7);

				// Malformed base64 throws FormatException, which the catch turns into null.
				var bytes = Convert.FromBase64String(base64);
				if (isSvg)
					return SvgToImage<Image>(bytes, color);

				// The stream is left open because GDI+ reads from it for the lifetime of the
				// Bitmap.
				return new Bitmap(new MemoryStream(bytes));
			}
			catch { }

			return null;
		}

		/// <summary>
		/// Reads a StyleSheet instance from the settings using the name of the control and the state.
		/// <para>If not found, use the following fallback in order: control "empty", state "default".</para>
		/// </summary>
		/// <param name="styleName">Name of the style to retrieve, e.g. "text-color".</param>
		/// <param name="stateName">Name of the state, e.g. "default" or "disabled".</param>
		/// <returns>The value of the style or null.</returns>
		internal static dynamic GetStyle(this ClientTheme theme, IWisejControl control, string styleName, string stateName = "default")
		{
			return GetStyle(theme, control.AppearanceKey, styleName, stateName);
		}

		internal static dynamic GetStyle(this ClientTheme theme, string appearanceKey, string styleName, string stateName = "default")
		{
			// For example "button.disabled.styles.text-color", so every style, state and
			// appearance combination has its own cache entry.
			var metricName = appearanceKey + "." + stateName + ".styles." + styleName;

			return
				ReadFromMetricsCache<dynamic>(theme, metricName,
					() =>
					{
						// Null when the state or its styles are absent; setting references in the
						// found value are resolved before caching.
						dynamic state = GetState(theme, appearanceKey, stateName);
						if (state != null && state.styles != null)
							return ReplaceSettingsValue(state.styles[styleName], theme.Settings);

						return null;
					});
		}

		/// <summary>
		/// Reads a property value from the control's appearance using the name of the control and the state.
		/// <para>If not found, use the following fallback in order: control "empty", state "default".</para>
		/// </summary>
		/// <param name="theme">The reader's theme.</param>
		/// <param name="propertyName">Name of the property in the theme.</param>
		/// <param name="stateName">Name of the state, e.g. "default" or "disabled".</param>
		/// <returns>The value of the property or null.</returns>
		internal static dynamic GetProperty(this ClientTheme theme, IWisejControl control, string propertyName, string stateName = "default")
		{
			return GetProperty(theme, control.AppearanceKey, propertyName, stateName);
		}

		internal static dynamic GetProperty(this ClientTheme theme, string appearanceKey, string propertyName, string stateName = "default")
		{
			var metricName = appearanceKey + "." + stateName + ".properties." + propertyName;

			return
				ReadFromMetricsCache<dynamic>(theme, metricName,
					() =>
					{
						dynamic state = GetState(theme, appearanceKey, stateName);
						if (state != null && state.properties != null)
							return ReplaceSettingsValue(state.properties[propertyName], theme.Settings);

						return null;
					});
		}
	}
}
