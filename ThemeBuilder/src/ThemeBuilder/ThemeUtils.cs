using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Wisej.Core;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Wisej.License;

namespace Wisej.ThemeBuilder
{
	internal static class ThemeUtils
	{
		static dynamic _definition;

		static dynamic _properties;
		static dynamic _styles;

		const int DWMWA_CAPTION_COLOR = 35;

		[DllImport("dwmapi.dll")]
		private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

		/// <summary>
		/// Static constructor.
		/// </summary>
		static ThemeUtils()
		{

			_definition = WisejSerializer.Parse(ThemeResources.GetResource("Properties.json"));
		}

		/// <summary>
		/// Ensures that the project directory exists and returns the theme directory.
		/// </summary>
		/// <returns></returns>
		public static string EnsureThemeFolder()
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			folder = Path.Combine(folder, "Wisej");
			// The project path is the Wisej folder, one level above Themes.
			ClientTheme.ProjectPath = folder;                                               // stick this in the theme object
			folder = Path.Combine(folder, "Themes");
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);

			// Runs on every call, after the folder is guaranteed to exist.
			ThemeResources.ExportThemes(folder);

			return folder;
		}

		/// <summary>
		/// Converts lowercase-dash-separated-names to Proper Names.
		/// </summary>
		/// <param name="text">The text to convert.</param>
		/// <returns></returns>
		public static string ToProperName(string text)
		{
			var sb = new StringBuilder();

			// Splits on both dashes and spaces, and empty tokens from repeated separators are
			// skipped, so "button--primary" gives "Button Primary".
			foreach (var token in text.Split("- ".ToCharArray()))
			{
				if (token.Length == 0)
					continue;

				if (sb.Length > 0)
					sb.Append(' ');

				sb.Append(token.Substring(0, 1).ToUpper() + token.Substring(1));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts Proper Names to lowercase-dash-separated-names.
		/// </summary>
		/// <param name="text">The text to convert.</param>
		/// <returns></returns>
		public static string ToSystemName(string text)
		{
			var sb = new StringBuilder();

			foreach (var token in text.Split("- ".ToCharArray()))
			{
				if (token.Length == 0)
					continue;

				if (sb.Length > 0)
					sb.Append('-');

				// Only the first letter of each token is lowered, so "My Theme" gives "my-theme"
				// but "MY THEME" gives "mY-tHEME".
				sb.Append(token.Substring(0, 1).ToLower() + token.Substring(1));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts a color name or html color to a Color instance.
		/// </summary>
		/// <param name="value">The color to convert.</param>
		/// <returns></returns>
		public static Color ColorFromString(string value)
		{
			// see if it's one on the defined colors.
			var color = Color.Empty;
			try
			{
				// Theme-defined names take priority over HTML and system color names; any
				// exception yields Color.Empty.
				color = GetColorFromTheme(value);
				if (color.IsEmpty)
					color = ClientThemeReader.TranslateColor(value);
			}
			catch
			{ }
			return color;
		}

		/// <summary>
		/// Tries to resolve the named colors against those defined in the theme.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static Color GetColorFromTheme(string name)
		{
			var color = Color.Empty;

			var theme = ThemeBuilder.CurrentTheme;

			// resolve only defined colors.
			if (theme.Colors != null && theme.Colors != null && theme.Colors.Contains(name))
			{
				color = ClientThemeReader.TranslateColor(theme.Colors[name].ToString());
			}

			return color;
		}

		/// <summary>
		/// Converts a Color object to a string usable by CSS.
		/// </summary>
		/// <param name="color">The color to convert.</param>
		/// <returns></returns>
		public static string ColorToString(Color color)
		{
			// Opaque colors use the hex or named HTML form; anything translucent needs rgba with
			// alpha scaled to 0..1, e.g. A=128 gives "0.5".
			if (color.A == 255)
				return ColorTranslator.ToHtml(color);

			return String.Format("rgba({0},{1},{2},{3})",
				color.R, color.G, color.B,
				Math.Round(color.A / 255.0, 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Utility function that can return an image stored in an image dictionary or convert
		/// the raw base64 image to an Image object.
		/// </summary>
		/// <param name="image">The name or raw base64 encoded image value.</param>
		/// <returns></returns>
		public static Image ImageFromString(string image)
		{
			if (string.IsNullOrEmpty(image))
				return null;

			var imageName = image;
			var theme = ThemeBuilder.CurrentTheme;

			// Strings that already hold an inline data URI skip the name lookup and are translated
			// directly.
			if (image.IndexOf("base64,", StringComparison.Ordinal) < 0)
			{
				image = (theme.Images != null)
					? theme.Images[image]
					: image;

				// Falls back to the original text when the name is not in the image dictionary, so
				// a plain path or URL still resolves.
				if (image == null)
					image = imageName;

				imageName = image;
			}

			// Reads "baseUrl" from the theme images, or passes null when there is no
			// image dictionary.
			return ClientThemeReader.TranslateImage(imageName, (theme.Images != null) ? theme.Images["baseUrl"] : null);
		}

		/// <summary>
		/// Gets the default Bootstrap-4 theme.
		/// </summary>
		public static ClientTheme DefaultTheme
			=> ClientTheme.GetInstance("Bootstrap-4");

		/// <summary>
		/// Gets the current license.
		/// </summary>
		public static LicenseInfo CurrentLicense { get; internal set; }

		/// <summary>
		/// Converts an image to a base64 string.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public static string ImageToBase64(Image image)
		{
			if (image == null)
				return string.Empty;

			return ResourceManager.GetImageBase64(image);
		}

		/// <summary>
		/// Returns the properties section.
		/// </summary>
		public static dynamic Properties
		{
			get
			{
				// Resolved on first access from the definition parsed in the static constructor.
				if (_properties == null)
					_properties = _definition.properties;

				return _properties;
			}
		}

		/// <summary>
		/// Returns the styles section.
		/// </summary>
		public static dynamic Styles
		{
			get
			{
				if (_styles == null)
					_styles = _definition.styles;

				return _styles;
			}
		}

		/// <summary>
		/// Loads a url.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		internal static string LoadUrl(string url)
		{
			using(var client = new WebClient())
            {
				return client.DownloadString(url);
			}
		}

		/// <summary>
		/// Converts the svg to base64.
		/// </summary>
		/// <param name="svg"></param>
		/// <returns></returns>
		internal static string SvgToBase64(string svg)
        {
			string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
			return "data:image/svg+xml;base64," + encoded;
		}

		/// <summary>
		/// Save the svg image
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="imageValue"></param>
		internal static void SaveSvg(string filePath, string imageValue)
		{
			try
			{
				var all_Text = "";
				var ext = Path.GetExtension(filePath);
				// The comparison is case-sensitive, so a path ending in ".SVG" gets a second
				// ".svg" appended.
				if (ext != ".svg")
					filePath += ".svg";

				// Assumes the value starts with the SVG data URI prefix; the prefix length is cut
				// off blindly and the rest is decoded as base64.
				all_Text = imageValue.Substring(("data:image/svg+xml;base64,").Length);
				System.IO.File.WriteAllBytes(filePath, Convert.FromBase64String(all_Text));
			}
			catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "File Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Save the image
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="imageValue"></param>
		internal static void SaveImage(string filePath, string imageValue)
		{
			var image = ClientThemeReader.ImageFromBase64(imageValue);
			if (image != null)
			{
				try
				{
					string ext = null;

					var imageFormat = image.RawFormat;
					if (imageFormat.Equals(ImageFormat.Gif))
						ext = ".gif";
					else if (imageFormat.Equals(ImageFormat.Jpeg))
						ext = ".jpeg";
					else
					{
						// Any format other than GIF or JPEG, including BMP or ICO sources, is
						// re-encoded as PNG.
						ext = ".png";
						imageFormat = ImageFormat.Png;
					}

					var extension = Path.GetExtension(filePath);
					// Appends rather than replaces, so "logo.png" saved as a GIF becomes
					// "logo.png.gif".
					if (extension != ext)
						filePath += ext;

					image.Save(filePath, imageFormat);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "File Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Remove empty instances from the theme.
		/// </summary>
		/// <param name="theme"></param>
		/// <returns></returns>
		internal static string RemoveEmptyInstances(ClientTheme theme)
		{
			string themeJson = WisejSerializer.Serialize(theme, WisejSerializerOptions.Formatted);

			String result = null;

			// Remove empty classes series.
			result = Regex.Replace(themeJson, "\\s*\"\\w+\":\\s*{\\s*},?", "", RegexOptions.Compiled);

			// Remove dangling commas after the properties cleanup.
			result = Regex.Replace(result, ",\\s*(?=\\})", "", RegexOptions.Compiled);

			// Remove empty stylesheets.
			result = Regex.Replace(result, ",\\s*\"stylesheet\":\\s*{\\s*\"rules\":\\s*\\[\\]\\s*}", "", RegexOptions.Compiled);

			// Remove duplicate selectors.
			result = Regex.Replace(result, "\\[\\s*([^,]+),\\s*(\\1)\\s*\\]", "$1", RegexOptions.Compiled);
			// Runs after the two-item pass, so a four-item array of equal selectors reaches here
			// only if the earlier pattern did not already match inside it.
			result = Regex.Replace(result, "\\[\\s*([^,]+),\\s*(\\1),\\s*(\\1),\\s*(\\1)\\s*\\]", "$1", RegexOptions.Compiled);

			// If the regex edits left invalid JSON, parsing throws and the original formatted
			// serialization is returned unchanged.
			try
			{
				// returns the clean json.
				themeJson = WisejSerializer.Serialize(WisejSerializer.Parse(result), WisejSerializerOptions.Formatted);
			}
			catch
			{ }
			return themeJson;
		}

		/// <summary>
		/// Sets the caption color to be the same as the default client theme.
		/// It supports Windows 11 22h2 and later only.
		/// </summary>
		/// <returns></returns>
		internal static void SetCaptionColor(IntPtr handle)
		{
			try
			{
				Color color = SystemColors.ButtonFace;
				// DWM expects a COLORREF, which orders bytes as 0x00BBGGRR, so red goes in the low
				// byte; e.g. R=240, G=241, B=242 packs to 0x00F2F1F0.
				int captionColor = color.B << 16 | color.G << 8 | color.R;
				// On Windows builds without this attribute the call returns an error code that is
				// ignored, so the caption keeps its system color.
				DwmSetWindowAttribute(handle, DWMWA_CAPTION_COLOR, ref captionColor, sizeof(int));
			}
			catch { }
		}
	}
}
