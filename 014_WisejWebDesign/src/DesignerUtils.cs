/*
 * Resolves a design-time image: an explicit Image wins; otherwise a source string, optionally
 * ending in "?color=…", is split into path and color and looked up in the application theme.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Web.Design {

	public class DesignerUtils : Wisej.Core.Design.DesignerUtils {

		internal DesignerUtils() {
		}

		/// <summary>
		/// Returns the image object defined by the settings, the context value property or the settings string.
		/// </summary>
		public static Image GetImage(ImagePropertySettings settings, ITypeDescriptorContext context, string source = null) {

			if (settings != null && settings.Image != null) {
				return settings.Image;
			}

			// Without a design component from the context, no theme lookup happens, even when a
			// source is given.
			if (FindDesignComponent(context) == null) {
				return null;
			}

			// An explicit source argument takes precedence over settings.ImageSource.
			if (settings != null && string.IsNullOrEmpty(source)) {
				source = settings.ImageSource;
			}

			// unitialized value.
			if (string.IsNullOrEmpty(source)) {
				return null;
			}

			var imageSource = GetImageSource(source);
			var color = GetImageColor(source);

			return Wisej.Core.ClientThemeReader.GetThemeImage(Wisej.Base.ApplicationBase.Theme, imageSource, color);
		}

		internal static string GetImageSource(string imageSource) {

			if (string.IsNullOrEmpty(imageSource))
				return string.Empty;

			// Example: "icon?color=red" gives "icon"; a string without the marker is returned
			// unchanged.
			var pos = imageSource.IndexOf("?color=");
			if (pos > -1) {
				return imageSource.Substring(0, pos);
			}
			return imageSource;
		}

		internal static string GetImageColor(string imageSource) {

			if (string.IsNullOrEmpty(imageSource))
				return null;

			var pos = imageSource.IndexOf("?color=");
			if (pos > -1) {
				// "icon?color=red" gives "red"; "icon?color=" gives an empty string.
				return imageSource.Substring(pos + "?color=".Length);
			}
			return null;
		}
	}
}
