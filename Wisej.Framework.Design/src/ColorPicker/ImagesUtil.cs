using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.IO;

namespace Wisej.Design.ColorPicker
{
	// Common class for loading images.
	internal class ImagesUtil
	{
		/// <summary>
		/// Manifest resource names are this prefix followed by the file name passed to GetImage.
		/// </summary>
		const string RESOURCE_PATH = "Wisej.Design.Editors.ColorPicker.Resources.";

		// Returns an ImageList containing the buttons of default size and containing
		// multiple images for the different states.
		public static ImageList GetToolbarImageList(string resourceName, Size imageSize, Color transparentColor)
		{
			Bitmap strip = GetImage(resourceName);

			// A missing resource yields one blank image of imageSize, so the list still holds one
			// image.
			if (strip == null)
				strip = new Bitmap(imageSize.Width, imageSize.Height);

			var ilst = new ImageList { ImageSize = imageSize, TransparentColor = transparentColor };
			ilst.Images.AddStrip(strip);
			ilst.ColorDepth = ColorDepth.Depth24Bit;

			return ilst;
		}

		// Load an image from the ColorPiker resources.
		public  static Bitmap GetImage(string resourceName)
		{
			// Returns null instead of throwing when no resource has this name. The stream is left
			// open because a Bitmap built from a stream reads from it for its whole lifetime.
			Stream resource = typeof(ImagesUtil).Assembly.GetManifestResourceStream(RESOURCE_PATH + resourceName);
			if (resource != null)
				return(new Bitmap(resource));
			return null;
		}
	}
}
