using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

using Wisej.Base;
using System.Drawing.Imaging;
using System.Reflection;
using static Wisej.Web.ImageList;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for <see cref="Wisej.Web.Control.WidgetEvent(Wisej.Web.WidgetEventArgs)"/>.
	/// </summary>
	[ApiCategory("Content/Control")]
	public class WidgetEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetEventArgs"/> class.
		/// </summary>
		public WidgetEventArgs(string type, object data) {
			this.Type = type;
			this.Data = data;
		}

		/// <summary>
		/// Gets whatever custom data was sent by the client with the event.
		/// </summary>
		public object Data { get; private set; }

		/// <summary>
		/// Gets the event name as "server[eventName]".
		/// </summary>
		public string Type { get; private set; }

	}

	/// <summary>
	/// Manages an image collection for use by other controls.
	/// </summary>
	[ApiCategory("Content")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Control), ".ImageList.bmp")]
	[DefaultProperty("Images"), SRDescription(nameof(SR.DescriptionImageList))]
	[TypeConverter(typeof(Wisej.Web.ImageListConverter))]
	[Designer("Wisej.Design.ImageListDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public sealed class ImageList : Component, Core.IWisejHandler {

		private object _tag;
		private ImageCollection _images;
		private Size _imageSize = DefaultImageSize;
		private Color _transparentColor = Color.Transparent;

		private static Size DefaultImageSize = new Size(16, 16);
		private static Size MaxImageSize = new Size(256, 256);

		/// <summary>
		/// Initializes a new instance of the ImageList class.
		/// </summary>
		public ImageList() {
		}

		/// <summary>
		/// Initializes a new instance of the ImageList class with the specified container.
		/// </summary>
		public ImageList(IContainer container) : this() {
			if (container == null) {
				throw new ArgumentNullException(nameof(container));
			}
			container.Add(this);
		}

		/// <summary>
		/// Determines the size of the images stored in the ImageCollection.
		/// </summary>
		[
		Localizable(true),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ImageListSizeDescr)),
		]
		public Size ImageSize {
			get {
				return _imageSize;
			}
			set {
				if (value.IsEmpty) {
					throw new ArgumentException(SR.GetString(SR.InvalidArgument, nameof(ImageSize), Size.Empty));
				}

				// Both dimensions must fall within 1 to 256, since MaxImageSize is 256 by 256.
				if (value.Width <= 0 || value.Width > ImageList.MaxImageSize.Height) {
					throw new ArgumentOutOfRangeException(nameof(ImageSize), SR.GetString(SR.InvalidBoundArgument, "ImageSize.Width", value.Width, 1, ImageList.MaxImageSize.Width));
				}

				if (value.Height <= 0 || value.Height > ImageList.MaxImageSize.Height) {
					throw new ArgumentOutOfRangeException(nameof(ImageSize), SR.GetString(SR.InvalidBoundArgument, "ImageSize.Height", value.Height, 1, ImageList.MaxImageSize.Height));
				}

				// The size is stored and the designer refreshed only on an actual change. The
				// refresh happens only in design mode.
				if (_imageSize.Width != value.Width || _imageSize.Height != value.Height) {
					_imageSize = new Size(value.Width, value.Height);
					if (DesignMode) {
						UpdateControls();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the color to treat as transparent in the ImageList.
		/// </summary>
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ImageListTransparentColorDescr)),
		]
		public Color TransparentColor {
			get {
				return _transparentColor;
			}
			set {
				// Color.Empty is stored as Color.Transparent, so "no transparency" has a single
				// value. ShouldSerializeTransparentColor and TransparentImage compare against that
				// value.
				if (value == Color.Empty) {
					value = Color.Transparent;
				}

				// Cached recolored copies are disposed so the next TransparentImage read rebuilds
				// them with the new color. The rebuild reads TransparentColor lazily, so clearing
				// the cache before the field is assigned is enough.
				if (_transparentColor != value && ImageCount > 0) {
					foreach (ImageListEntry i in this.Images) {
						i.ResetTransparentImage();
					}
				}

				_transparentColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data about the control.
		/// </summary>
		[
		Bindable(true),
		SRCategory(nameof(SR.CatData)),
		Localizable(false),
		DefaultValue(null),
		SRDescription(nameof(SR.ControlTagDescr)),
		TypeConverter(typeof(StringConverter)),
		]
		public object Tag {
			get {
				return _tag;
			}
			set {
				_tag = value;
			}
		}

		/// <summary>
		/// Gets the Images collection of the ImageList.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ImageListImagesDescr)),
		MergableProperty(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DefaultValue(null)
		]
		public ImageCollection Images {
			get {
				// The collection is created on first access. ImageCount reads the field directly
				// to avoid creating it just to count.
				if (_images == null) {
					_images = new ImageCollection(this);
				}
				return _images;
			}
		}

		private int ImageCount {
			get {
				return _images == null ? 0 : _images.Count;
			}
		}

		private void ResetImageSize() {
			this.ImageSize = DefaultImageSize;
		}

		private void ResetTransparentColor() {
			this.TransparentColor = Color.Transparent;
		}

		private bool ShouldSerializeImageSize() {
			return this.ImageSize != DefaultImageSize;
		}

		private bool ShouldSerializeTransparentColor() {
			return !this.TransparentColor.Equals(Color.Transparent);
		}

		/// <summary>
		/// The designer root is invalidated together with its children, so controls that use this
		/// list repaint at the new size. It does nothing when the component is not sited or not
		/// hosted by a designer.
		/// </summary>
		private void UpdateControls() {
			if (this.Site == null) {
				return;
			}
			IDesignerHost host = this.Site.Container as IDesignerHost;
			if (host != null) {
				Control root = host.RootComponent as Control;
				if (root != null) {
					root.Invalidate(true);
				}
			}
		}

		internal string GetSource(int index) {
			var entry = this.GetEntry(index);
			if (entry == null)
				return null;

			// This is the recolored copy when a transparent color is set, otherwise the original
			// Image. It can be null for entries that only have an ImageSource.
			var image = entry.TransparentImage;
			if (this.DesignMode) {
				// In design mode the image is embedded as base64, so the designer can show it
				// without requesting it from this component.
				if (image != null)
					return Core.ResourceManager.GetImageBase64(image);

				// Backslashes become forward slashes so a Windows-style path works as a URL path.
				return entry.ImageSource?.Replace("\\", "/");
			}

			if (image != null) {
				// Outside design mode a bitmap is not sent inline. The control gets a postback URL
				// carrying the index as "i", and the browser then fetches the image through
				// ProcessRequest below.
				return Core.IWisejHandlerExtension.GetPostbackURL(this, $"i={index}");
			}
			return entry.ImageSource?.Replace("\\", "/");
		}

		internal ImagePropertySettings GetImageSettings(int index) {
			var entry = this.GetEntry(index);
			if (entry != null)
				return entry.ImageSettings;

			return null;
		}

		internal ImagePropertySettings GetImageSettings(string key) {
			var entry = this.GetEntry(key);
			if (entry != null)
				return entry.ImageSettings;

			return null;
		}

		private ImageListEntry GetEntry(int index) {
			// An out-of-range index yields null instead of throwing, so callers such as GetSource
			// and ProcessRequest can treat a bad index as "no image".
			if (index < 0 || index >= this.Images.Count)
				return null;

			return this.Images[index];
		}

		private ImageListEntry GetEntry(string key) {
			if (string.IsNullOrEmpty(key))
				return null;

			return this.Images[key];
		}

		internal Image GetImage(int index) {
			return this.GetEntry(index)?.TransparentImage;
		}

		#region ImageCollection

		/// <summary>
		/// Encapsulates the collection of images managed by the <see cref="Wisej.Web.ImageList"/> control.
		/// </summary>
		[ApiCategory("Content/ImageList")]
		public sealed class ImageCollection : IList {
			private ImageList owner;
			private Wisej.Core.SynchronizedList<ImageListEntry> list;

			internal ImageCollection(ImageList owner) {
				this.owner = owner;
				this.list = new Core.SynchronizedList<ImageListEntry>(-1, null, this);
			}

			// PUBLIC PROPERTIES

			public int Count {
				get {
					return this.list.Count;
				}
			}

			public void Clear() {
				this.list.Clear();
			}

			public IEnumerator GetEnumerator() {
				return this.list.GetEnumerator();
			}

			#region Properties

			public void SetKeyName(int index, string name) {
				if (index < 0 || index >= this.Count) {
					throw new IndexOutOfRangeException();
				}

				var currentEntry = this[index];
				if (currentEntry == null)
					this[index] = new ImageListEntry { };

				currentEntry.Name = name;
			}

			public ImageListEntry this[int index] {
				get {
					if (index < 0 || index >= this.Count) {
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString(SR.InvalidArgument, nameof(index), index));
					}

					return this.list[index];
				}
				set {
					if (index < 0 || index >= this.Count) {
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString(SR.InvalidArgument, nameof(index), index));
					}

					if (value == null) {
						throw new ArgumentNullException(nameof(value));
					}

					this.list[index] = value;
					// The replacing entry is attached to this owner. The old entry is neither
					// detached nor disposed.
					value.ImageList = owner;
				}
			}

			public ImageListEntry this[string key] {
				get {
					int index = this.IndexOfKey(key);
					if (index > -1) {
						return this.list[index];
					}
					return null;
				}
			}

			/// <summary>
			/// Gets the keys of the named images.
			/// </summary>
			public List<string> Keys {
				get {
					List<string> keys = new List<string>();
					foreach (var item in this.list) {
						if (!string.IsNullOrEmpty(item.Name))
							keys.Add(item.Name);
					}
					return keys;
				}
			}
			
			#endregion

			#region Public Methods

			public void Add(string key, Image image) {
				if (image == null) {
					throw new ArgumentNullException(nameof(image));
				}
				var entry = new ImageListEntry() { Name = key, Image = image };
				this.Add(entry);
			}

			public void Add(string key, string imageSource) {
				if (imageSource == null) {
					throw new ArgumentNullException(nameof(imageSource));
				}
				var entry = new ImageListEntry() { Name = key, ImageSource = imageSource };
				this.Add(entry);
			}

			public void Add(Image image) {
				if (image == null) {
					throw new ArgumentNullException(nameof(image));
				}
				var entry = new ImageListEntry() { Image = image };
				this.Add(entry);
			}

			public void Add(string imageSource) {
				if (imageSource == null) {
					throw new ArgumentNullException(nameof(imageSource));
				}
				var entry = new ImageListEntry() { ImageSource = imageSource };
				this.Add(entry);
			}

			public void Add(ImageListEntry entry) {
				if (entry == null) {
					throw new ArgumentNullException(nameof(entry));
				}
				// The owner is set before the entry is stored, so TransparentImage can read the
				// list's TransparentColor as soon as the entry is reachable.
				entry.ImageList = this.owner;
				this.list.Add(entry);
			}

			public void AddRange(ImageListEntry[] entries) {
				if (entries == null) {
					throw new ArgumentNullException(nameof(entries));
				}

				if (entries.Length == 0) {
					return;
				}

				foreach (var item in entries) {
					// Every entry gets the owner before the range is added. A null element throws
					// here, before anything is added.
					item.ImageList = this.owner;
				}

				this.list.AddRange(entries);
			}

			public void Insert(int index, ImageListEntry entry) {
				if (entry == null) {
					throw new ArgumentNullException(nameof(entry));
				}
				entry.ImageList = this.owner;
				this.list.Insert(index, entry);
			}

			public bool Contains(Image image) {
				return this.IndexOf(image) > -1;
			}

			public bool ContainsKey(string key) {
				return this.IndexOfKey(key) > -1;
			}

			public int IndexOf(Image image) {
				return this.list.FindIndex(delegate (ImageListEntry o) {
					// Images are compared by reference, so an equal-looking but different Image
					// instance is not found.
					return o.Image == image;
				});
			}

			public int IndexOfKey(string key) {
				if (string.IsNullOrEmpty(key)) {
					return -1;
				}

				return this.list.FindIndex(delegate (ImageListEntry o) {
					// Matching is case-insensitive and returns the first match, so with duplicate
					// names only the earliest entry is reachable by key.
					return string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase);
				});
			}

			public void Remove(Image image) {
				int index = this.IndexOf(image);
				if (index > -1) {
					this.RemoveAt(index);
				}
			}

			public void RemoveAt(int index) {
				if (index < 0 || index >= this.Count) {
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString(SR.InvalidArgument, nameof(index), index));
				}

				this.list.RemoveAt(index);
			}

			public void RemoveByKey(string key) {
				// The loop repeats the lookup until nothing matches, so every entry with the key
				// is removed, not just the first. A null or empty key matches nothing.
				for (int index = this.IndexOfKey(key); index > -1; index = this.IndexOfKey(key)) {
					if (index > -1) {
						this.RemoveAt(index);
					}
				}
			}

			#endregion

			#region IList

			bool IList.IsReadOnly {
				get { return false; }
			}

			bool IList.IsFixedSize {
				get { return false; }
			}

			object ICollection.SyncRoot {
				get { return this; }
			}

			bool ICollection.IsSynchronized {
				get { return false; }
			}

			object IList.this[int index] {
				get {
					return this.list[index];
				}
				set {
					this.list[index] = (ImageListEntry)value;
				}
			}

			int IList.Add(object value) {
				this.Add((ImageListEntry)value);
				return (list.Count - 1);
			}

			bool IList.Contains(object value) {
				return this.list.Contains((ImageListEntry)value);
			}

			int IList.IndexOf(object value) {
				return this.list.IndexOf((ImageListEntry)value);
			}

			void IList.Insert(int index, object value) {
				this.Insert(index, (ImageListEntry)value);
			}

			void IList.Remove(object value) {
				this.list.Remove((ImageListEntry)value);
			}

			void ICollection.CopyTo(Array array, int index) {
				((ICollection)this.list).CopyTo(array, index);
			}

			#endregion
		}

		#endregion

		#region Indexer

		internal sealed class Indexer {
			internal ImagePropertySettings owner;
			private string _key;
			private int _index = -1;

			public Indexer(ImagePropertySettings owner) {
				if (owner == null) {
					throw new ArgumentNullException(nameof(owner));
				}

				this.owner = owner;
			}

			/// <summary>
			/// A stored index takes precedence over the key. The result is -1 when there is no
			/// list, the list is empty, the index is past the end, or no entry matches the key.
			/// </summary>
			public int ActualIndex {
				get {
					if (ImageList == null || ImageList.ImageCount == 0) {
						return -1;
					}

					if (_index > -1) {
						if (_index >= ImageList.ImageCount) {
							return -1;
						}
						else {
							return _index;
						}
					}
					return ImageList.Images.IndexOfKey(Key);
				}
			}

			public ImageList ImageList {
				get {
					return owner.ImageList;
				}
			}

			/// <summary>
			/// Unlike ActualIndex, this getter clamps an index that is too large instead of
			/// returning -1. With 3 images, a stored 5 reads as 2. With 0 images, a stored 2 reads
			/// as 0, while -1 stays -1.
			/// </summary>
			public int Index {
				get {
					if (ImageList != null) {
						if (_index < ImageList.ImageCount) {
							return _index;
						}
						return Math.Max(0, ImageList.ImageCount - 1);
					}
					else {
						return _index;
					}
				}
				set {
					// -1 is allowed and means "no image"; anything below it is rejected.
					if (value < -1) {
						throw new ArgumentOutOfRangeException("ImageIndex", SR.GetString(SR.InvalidLowBoundArgumentEx, "ImageIndex", value, -1));
					}
					// Index and Key are mutually exclusive: setting one clears the other, and only
					// an actual change does so.
					if (_index != value) {
						_key = null;
						_index = value;
					}
				}
			}

			public string Key {
				get {
					return _key;
				}
				set {
					// An empty key is stored as null, so "" and null compare equal and clearing
					// the key does not reset the index needlessly.
					value = (value == string.Empty) ? null : value;
					if (_key != value) {
						_index = -1;
						_key = value;
					}
				}
			}

		}

		#endregion

		#region IWisejComponent

		/// <summary>
		/// The component never reports itself as new or dirty, and the setters ignore assigned
		/// values.
		/// </summary>
		bool Core.IWisejComponent.IsNew {
			get => false;
			set {
			}
		}

		bool Core.IWisejComponent.IsDirty {
			get => false;
			set {
			}
		}

		#endregion

		#region IWisejHandler

		/// <summary>
		/// This handler's responses are not compressed.
		/// </summary>
		bool Core.IWisejHandler.Compress => false;

		void Core.IWisejHandler.ProcessRequest(Wisej.Core.HttpContext context) {
			var request = context.Request;
			var response = context.Response;

			int index = -1;
			// A missing or non-numeric "i" ends the request without writing a body or content
			// type.
			if (!int.TryParse(request["i"], out index)) {
				return;
			}

			var image = GetImage(index);
			if (image != null) {
				try {
					// The image is locked while it is encoded, so concurrent requests for the same
					// index do not use one GDI+ image at the same time.
					lock (image) {
						var format = Core.ResourceManager.GetImageFormat(image);
						var mediaType = Core.ResourceManager.GetImageMediaType(image);

						response.ContentType = mediaType;
						// The browser may cache the image privately for 86400 seconds, which is
						// one day.
						response.AppendHeader("Cache-Control", "private, max-age=86400");
						response.TransmitImage(image, format);
					}
				}
				catch (Exception ex) {
					// Encoding failures are logged and swallowed, so a broken image does not fail
					// the request pipeline.
					Core.LogManager.Log(ex);
				}
			}
		}

		#endregion
	}

	internal class ImageListConverter : ComponentConverter {
		public ImageListConverter() : base(typeof(ImageList)) {
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}

	/// <summary>
	/// Represents a single image in an <see cref="ImageList"/>.
	/// </summary>
	[ApiCategory("Content/ImageList")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[TypeConverter(typeof(ImageListEntryConverter))]
	public class ImageListEntry : IDisposable {
		private string _name = string.Empty;
		private ImageList _imageList;
		internal ImagePropertySettings _imageSettings;
		private Image _transparentImage;

		public ImageListEntry() {
		}

		public ImageListEntry(Image image) {
			this.Image = image;
		}

		public ImageListEntry(Image image, string key) {
			this.Image = image;
			this.Name = key;
		}

		public ImageListEntry(string source) {
			this.ImageSource = source;
		}

		public ImageListEntry(string source, string key) {
			this.ImageSource = source;
			this.Name = key;
		}

		/// <summary>
		/// Called to dispose the images.
		/// Note: the images become invalid. Do not use them afterwards.
		/// </summary>
		public void Dispose() {
			// Only the recolored copy owned by this entry is disposed; the assigned Image is left
			// to its owner.
			this._transparentImage?.Dispose();
			this._imageList = null;
			this._imageSettings = null;
			this._transparentImage = null;
		}

		/// <summary>
		/// Gets or sets the parent <see cref="Wisej.Web.ImageList"/> element.
		/// </summary>
		internal ImageList ImageList {
			get {
				return this._imageList;
			}
			set {
				this._imageList = value;
			}
		}

		internal ImagePropertySettings ImageSettings {
			get {
				if (this._imageSettings == null) {
					this._imageSettings = new ImagePropertySettings(this);
				}
				return this._imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the image assigned to the ImageListEntry.
		/// </summary>
		[SRDescription(nameof(SR.ImageListEntryImageDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Image {
			get {
				return _imageSettings?.Image;
			}
			set {
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets the image with the transparency color replaced.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image TransparentImage {
			get {
				if (_transparentImage == null) {
					// A copy is made only when the owner has a real transparent color. A detached
					// entry (null ImageList) falls through and returns the original Image.
					if (this.ImageList?.TransparentColor != Color.Transparent) {
						Image img = this.Image;
						Color transparent = this.ImageList?.TransparentColor ?? Color.Transparent;
						if (img != null && transparent != Color.Transparent) {
							// The recoloring is applied to a new Bitmap, so the caller's Image is
							// never modified. The copy is cached until ResetTransparentImage or
							// Dispose.
							Bitmap bitmap = new Bitmap(this.Image);
							bitmap.MakeTransparent(transparent);
							this._transparentImage = bitmap;
						}
					}
				}
				// When no copy was made, the original Image is returned (possibly null).
				return _transparentImage ?? Image;
			}
		}

		internal void ResetTransparentImage() {
			// The cached copy is disposed before it is dropped, so replacing it does not leak the
			// bitmap.
			_transparentImage?.Dispose();
			_transparentImage = null;
		}

		/// <summary>
		/// Gets or sets the source of the image assigned to the ImageListEntry.
		/// </summary>
		[SRDescription(nameof(SR.ImageListEntryImageSourceDescr))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageSource {
			get {
				return _imageSettings?.ImageSource;
			}
			set {
				this.ImageSettings.ImageSource = value;

				// if the name is empty, derive it from the image source.
				if (string.IsNullOrEmpty(_name) && !string.IsNullOrEmpty(value)) {
					string name = System.IO.Path.GetFileNameWithoutExtension(value);
					// Any "?color=" suffix is cut from the name. For example, "icon?color=red" has
					// no extension and becomes "icon".
					var index = name.IndexOf("?color=", StringComparison.OrdinalIgnoreCase);
					if (index > -1)
						name = name.Substring(0, index);
					this.Name = name;
				}
			}
		}

		private bool ShouldSerializeImage() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage() {
			_imageSettings?.ResetImage();
		}

		private bool ShouldSerializeImageSource() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource() {
			_imageSettings?.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets the name associated with this image.
		/// </summary>
		[SRDescription(nameof(SR.ImageListEntryNameDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name {
			get {
				return _name;
			}
			set {
				// Null is stored as an empty string, so Name is never null. Keys and IndexOfKey
				// treat that empty string as "no name".
				_name = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets the height and width of the image.
		/// </summary>
		public Size Size {
			get {
				// With no Image (for example, a source-only entry), these properties return empty
				// or zero defaults instead of throwing.
				return this.Image != null ? this.Image.Size : Size.Empty;
			}
		}

		/// <summary>
		/// Gets the width and height of this image in the horizontal and vertical dimensions, in pixels per Inch.
		/// </summary>
		public SizeF PhysicalDimension {
			get {
				return this.Image != null ? this.Image.PhysicalDimension : SizeF.Empty;
			}
		}

		/// <summary>
		/// Gets the pixel format for this ImageListEntry.
		/// </summary>
		public PixelFormat PixelFormat {
			get {
				return this.Image != null ? this.Image.PixelFormat : PixelFormat.DontCare;
			}
		}

		/// <summary>
		/// Gets the file format of the image.
		/// </summary>
		public ImageFormat RawFormat {
			get {
				return this.Image != null ? this.Image.RawFormat : null;
			}
		}

		/// <summary>
		/// Gets the vertical resolution, in pixels per Inch, of this image.
		/// </summary>
		public float VerticalResolution {
			get {
				return this.Image != null ? this.Image.VerticalResolution : 0;
			}
		}

		/// <summary>
		/// Gets the horizontal resolution, in pixels per Inch, of this image.
		/// </summary>
		public float HorizontalResolution {
			get {
				return this.Image != null ? this.Image.HorizontalResolution : 0;
			}
		}

		/// <summary>
		/// Converts the specified ImageListEntry to an Image.
		/// </summary>
		/// <param name="entry">The ImageListEntry to convert.</param>
		/// <returns>The Image that this method converts to.</returns>
		public static implicit operator Image(ImageListEntry entry) {
			return entry?.Image;
		}

		/// <summary>
		/// Initializes a new instance of the ImageListEntry class.
		/// </summary>
		/// <param name="image">An image to use for this ImageListEntry.</param>
		/// <returns>An ImageListEntry.</returns>
		public static implicit operator ImageListEntry(Image image) {
			// The implicit conversion creates an unnamed entry with no owner until it is added to
			// a collection.
			return new ImageListEntry(image);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class ImageListEntryConverter : TypeConverter {
		/// <summary>
		/// Initializes a new instance of the ImageListEntryConverter class.
		/// </summary>
		public ImageListEntryConverter() : base() {
		}

		/// <summary>
		/// Gets a value indicating whether this converter can convert an object in the specified source type to the native type of the converter.
		/// </summary>
		/// <param name="context">The ITypeDescriptorContext that provides the context information.</param>
		/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if the conversion can be performed; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor)) {
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides the context information.</param>
		/// <param name="culture">A CultureInfo that provides the culture information.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null) {
				throw new ArgumentNullException(nameof(destinationType));
			}

			if (destinationType == typeof(InstanceDescriptor) && value is ImageListEntry) {

				MemberInfo member = null;
				var entry = (ImageListEntry)value;
				object[] args = null;

				// create the instance descriptor only if it can be persisted.
				if (!string.IsNullOrEmpty(entry.ImageSource)) {
					// entry with name.
					if (!string.IsNullOrEmpty(entry.Name)) {
						member = typeof(ImageListEntry).GetConstructor(new Type[] { typeof(string), typeof(string) });
						args = new object[] { entry.ImageSource, entry.Name };
					}
					// entry without name.
					else {
						member = typeof(ImageListEntry).GetConstructor(new Type[] { typeof(string) });
						args = new object[] { entry.ImageSource };
					}

				}
				// handle editor bitmaps. (it's impossible to persist them, so just create a new bitmap).
				else if (entry.Image != null) {
					// entry with name.
					if (!string.IsNullOrEmpty(entry.Name)) {
						member = typeof(ImageListEntry).GetConstructor(new Type[] { typeof(System.Drawing.Image), typeof(string) });
						args = new object[] { entry.Image, entry.Name };
					}
					// entry without name.
					else {
						member = typeof(ImageListEntry).GetConstructor(new Type[] { typeof(System.Drawing.Image) });
						args = new object[] { entry.Image };
					}
				}
				else {
					// An entry with neither source nor image is persisted through the
					// parameterless constructor.
					member = typeof(ImageListEntry).GetConstructor(new Type[] { });
					args = new object[0];
				}

				if (member != null) {
					// "false" marks the descriptor as incomplete, so the serializer may still emit
					// property assignments after the constructor call.
					return new InstanceDescriptor(member, args, false);
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
