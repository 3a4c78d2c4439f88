using System.Web;
using Wisej.Base;
using System.ComponentModel;
using System.Drawing;
using System;
using System.IO;
using System.Drawing.Imaging;

using System.Drawing.Design;
namespace Wisej.Web {

	/// <summary>
	/// Defines an image in the <see cref="ImageList"/> collection that can be referenced by source of by instance.
	/// </summary>
	[TypeConverter(typeof(ImageListEntryConverter))]
	public class ImageListEntry : IDisposable {

		private ImageList _imageList;
		internal ImagePropertySettings _imageSettings;
		private string _name = string.Empty;

		/// <summary>
		/// Initializes a new empty instance of the class.
		/// </summary>
		public ImageListEntry() {
		}

		/// <summary>
		/// Initializes a new instance of the class with the specified image.
		/// </summary>
		public ImageListEntry(Image image) {
			this.Image = image;
		}

		/// <summary>
		/// Initializes a new instance of the class with the specified image and name.
		/// </summary>
		public ImageListEntry(Image image, string key) {
			this.Image = image;
			this.Name = key;
		}

		/// <summary>
		/// Initializes a new instance of the class with the specified image source.
		/// </summary>
		public ImageListEntry(string source) {
			this.ImageSource = source;
		}

		/// <summary>
		/// Initializes a new instance of the class with the specified image source and name.
		/// </summary>
		public ImageListEntry(string source, string key) {
			this.ImageSource = source;
			this.Name = key;
		}

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public void Dispose() {
			this._imageList = null;
			this._imageSettings = null;
		}

		internal ImageList ImageList {
			get {
				return this._imageList;
			}
			set {
				this._imageList = value;
			}
		}

		/// <summary>
		/// The settings object is created lazily, and it owns both Image and ImageSource for this
		/// entry.
		/// </summary>
		internal ImagePropertySettings ImageSettings {
			get {
				if (this._imageSettings == null) {
					this._imageSettings = new ImagePropertySettings(this);
				}
				return this._imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the the source of the image.
		/// </summary>
		[
		SRDescription("ImageListEntryImageDescr"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Image Image {
			// Reads through the backing field so that reading an entry's image never creates the
			// settings object; an entry that was never given an image or a source returns null.
			get {
				return this._imageSettings?.Image;
			}

			set {
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the the source of the image.
		/// </summary>
		[
		SRDescription("ImageListEntryImageSourceDescr"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design"),
		Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))
		]
		public string ImageSource {
			get {
				return this._imageSettings?.ImageSource;
			}

			// When the entry has no name yet, it is named after the source file without its
			// extension, cutting off any "?color=" suffix. For example "icons/save.png" becomes
			// "save", and "icons/save?color=red" also becomes "save". A name set earlier is never
			// overwritten.
			set {
				this.ImageSettings.ImageSource = value;
				if (string.IsNullOrEmpty(this._name) && !string.IsNullOrEmpty(value)) {
					var name = Path.GetFileNameWithoutExtension(value);
					var pos = name.IndexOf("?color=");
					if (pos > -1)
						name = name.Substring(0, pos);

					this.Name = name;
				}
			}
		}

		private bool ShouldSerializeImage() {
			return this._imageSettings != null && this._imageSettings.ShouldSerializeImage();
		}

		private void ResetImage() {
			if (this._imageSettings != null) {
				this._imageSettings.ResetImage();
			}
		}

		private bool ShouldSerializeImageSource() {
			return this._imageSettings != null && this._imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource() {
			if (this._imageSettings != null) {
				this._imageSettings.ResetImageSource();
			}
		}

		/// <summary>
		/// Gets or sets the name of the image.
		/// </summary>
		[
		SRDescription("ImageListEntryNameDescr"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string Name {
			get {
				return this._name;
			}
			set {
				// Null is stored as an empty string, so Name never returns null and unnamed
				// entries are left out of Keys.
				this._name = value == null ? string.Empty : value;
			}
		}

		/// <summary>
		/// Specifies the width and height of the image.
		/// </summary>
		public Size Size {
			// An entry that only has a source path reports Size.Empty here, and likewise empty,
			// undefined, null or zero values from the properties below, because the source is not
			// loaded into memory.
			get {
				if (this.Image != null) {
					return this.Image.Size;
				}

				return Size.Empty;
			}
		}

		/// <summary>
		/// Gets the height and width of the image.
		/// </summary>
		public SizeF PhysicalDimension {
			get {
				if (this.Image != null) {
					return this.Image.PhysicalDimension;
				}

				return SizeF.Empty;
			}
		}

		/// <summary>
		/// Get the pixel format for the image.
		/// </summary>
		public PixelFormat PixelFormat {
			get {
				if (this.Image != null) {
					return this.Image.PixelFormat;
				}

				return PixelFormat.Undefined;
			}
		}

		/// <summary>
		/// Gets the file format of the image.
		/// </summary>
		public ImageFormat RawFormat {
			get {
				if (this.Image != null) {
					return this.Image.RawFormat;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the vertical resolution, in dots per inch, of the image.
		/// </summary>
		public float VerticalResolution {
			get {
				if (this.Image != null) {
					return this.Image.VerticalResolution;
				}

				return 0;
			}
		}

		/// <summary>
		/// Gets the horizontal resolution, in dots per inch, of the image.
		/// </summary>
		public float HorizontalResolution {
			get {
				if (this.Image != null) {
					return this.Image.HorizontalResolution;
				}

				return 0;
			}
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="ImageListEntry"/> to <see cref="System.Drawing.Image"/>.
		/// </summary>
		public static implicit operator Image(ImageListEntry entry) {
			return entry?.Image;
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="System.Drawing.Image"/> to <see cref="ImageListEntry"/>.
		/// </summary>
		public static implicit operator ImageListEntry(Image image) {
			return new ImageListEntry(image);
		}
	}
}
