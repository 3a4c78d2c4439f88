using System.Drawing.Design;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web.Design;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System;
using System.Web;
using Wisej.Core;
using System.Text;
using Wisej.Platform;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace Wisej.Web {
	/// <summary>
	/// Represents an <see cref="T:System.Windows.Forms.ImageList" /> that you can use to manage <see cref="T:System.Windows.Forms.Image" /> objects.
	/// </summary>
	[
	ToolboxItem(true),
	ToolboxBitmap(typeof(System.Windows.Forms.ImageList)),
	DefaultProperty("Images"),
	SRDescription("DescriptionImageList"),
	TypeConverter(typeof(ImageListConverter)),
	Designer("Wisej.Web.Design.ImageListDesigner, Wisej.Web.Design")
	]
	public sealed class ImageList : Component, IWisejHandler, IWisejComponent {

		private object _tag;
		private ImageCollection _images;
		private Size _imageSize = DefaultImageSize;
		private Color _transparentColor = Color.LightGray;
		private static Size DefaultImageSize = new Size(16, 16);
		private static Size MaxImageSize = new Size(256, 256);

		/// <summary>
		/// Initializes a new instance of <see cref="T:System.Windows.Forms.ImageList" />.
		/// </summary>
		public ImageList() {
		}

		/// <summary>
		/// Initializes a new instance of <see cref="T:System.Windows.Forms.ImageList" />
		/// and adds it to the specified container.
		/// </summary>
		public ImageList(IContainer container) : this() {
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			container.Add(this);
		}

		/// <summary>
		/// Gets and sets the size of the images in the ImageList.
		/// </summary>
		[
		Localizable(true),
		SRCategory("CatBehavior"),
		SRDescription("ImageListSizeDescr")
		]
		public Size ImageSize {
			get {
				return _imageSize;
			}
			// The accepted range is 1 through 256 on each side; an empty size is rejected before
			// the range checks. Controls are only repainted in the designer, and only when the
			// size actually changes.
			set {
				if (value.IsEmpty) {
					throw new ArgumentException(SR.GetString("InvalidArgument", "ImageSize", Size.Empty));
				}

				if (value.Width <= 0 || value.Width > MaxImageSize.Height) {
					throw new ArgumentOutOfRangeException("ImageSize", SR.GetString("InvalidBoundArgument", "ImageSize.Width", value.Width, 1, MaxImageSize.Width));
				}

				if (value.Height <= 0 || value.Height > MaxImageSize.Height) {
					throw new ArgumentOutOfRangeException("ImageSize", SR.GetString("InvalidBoundArgument", "ImageSize.Height", value.Height, 1, MaxImageSize.Height));
				}

				if (_imageSize.Width != value.Width || _imageSize.Height != value.Height) {
					_imageSize = new Size(value.Width, value.Height);

					if (DesignMode) {
						UpdateControls();
					}
				}
			}
		}

		/// <summary>
		/// Gets and sets the color treated as transparent in the ImageList.
		/// </summary>
		[
		SRCategory("CatBehavior"),
		SRDescription("ImageListTransparentColorDescr")
		]
		public Color TransparentColor {
			get {
				return _transparentColor;
			}
			set {
				_transparentColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the user-defined data associated with the control.
		/// </summary>
		[
		Bindable(true),
		DefaultValue(null),
		Localizable(false),
		SRCategory("CatData"),
		SRDescription("ControlTagDescr"),
		TypeConverter(typeof(StringConverter))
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
		/// Gets and sets the collection of images in the ImageList.
		/// </summary>
		[
		DefaultValue(null),
		MergableProperty(false),
		SRCategory("CatAppearance"),
		SRDescription("ImageListImagesDescr"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ImageCollection Images {
			// The collection is created lazily on first access, so a list whose images were never
			// touched has no collection at all.
			get {
				if (_images == null) {
					_images = new ImageCollection(this);
				}
				return _images;
			}
		}

		/// <summary>
		/// Reads the backing field directly so counting never creates the collection.
		/// </summary>
		private int ImageCount {
			get {
				if (_images == null)
					return 0;
				return _images.Count;
			}
		}

		/// <summary>
		/// Resets <see cref="P:System.Windows.Forms.ImageList.ImageSize" />
		/// to its default value.
		/// </summary>
		private void ResetImageSize() {
			ImageSize = DefaultImageSize;
		}

		/// <summary>
		/// Resets <see cref="P:System.Windows.Forms.ImageList.TransparentColor" />
		/// to its default value.
		/// </summary>
		private void ResetTransparentColor() {
			TransparentColor = Color.LightGray;
		}

		/// <summary>
		/// Determines, whether a size should be serialized or not.
		/// </summary>
		private bool ShouldSerializeImageSize() {
			return (ImageSize != DefaultImageSize);
		}

		/// <summary>
		/// Determines, whether a color should be serialized or not.
		/// </summary>
		private bool ShouldSerializeTransparentColor() {
			// If the color of the property transparent does equal to the 
			// default color for the property, we do not need to serialize it.
			return (!TransparentColor.Equals(Color.LightGray));
		}

		/// <summary>
		/// For the Windows Forms Designer only, do not use.
		/// </summary>
		/// <value>The image stream.</value>
		[
		Browsable(false),
		DefaultValue(null),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public System.Windows.Forms.ImageListStreamer ImageStream {
			get {
				return null;
			}

			// Assigning a streamer always replaces the whole collection. Assigning null just
			// empties it, and the getter always returns null so the designer never writes the
			// stream back.
			set {
				// this is just sending a colection of images to us.
				Images.Clear();

				if (value == null) {
					return;
				}

				InitializeFromStreamer(value);
			}
		}

		/// <summary>
		/// Copies the images out of a designer-serialized streamer through a temporary Windows
		/// Forms ImageList, which is disposed once the copy is done. Named images are added first
		/// so they keep their keys; the second pass adds only the images not already added, so each
		/// image appears once. A null streamer adds nothing.
		/// </summary>
		private void InitializeFromStreamer(System.Windows.Forms.ImageListStreamer value) {

			if (value == null) {
				return;
			}

			using (var imageList = new System.Windows.Forms.ImageList()) {

				imageList.ImageStream = value;
				// The size comes from the streamer, so it must pass the same range checks as any
				// other ImageSize value.
				ImageSize = imageList.ImageSize;

				foreach (string key in imageList.Images.Keys) {
					Image image = imageList.Images[key];
					if (image != null)
						this.Images.Add(key, image);
				}

				for (int i = 0; i < imageList.Images.Count; i++) {
					if (!string.IsNullOrEmpty(imageList.Images.Keys[i]))
						continue;
					Image image = imageList.Images[i];
					if (image != null)
						this.Images.Add(image);
				}
			}
		}

		/// <summary>
		/// Forces and immediate refresh of all the controls where the ImageList is used.
		/// </summary>
		private void UpdateControls() {

			if (Site == null)
				return;

			IDesignerHost dh = Site.Container as IDesignerHost;
			if (dh != null) {
				Control ctl = dh.RootComponent as Control;
				if (ctl != null) {
					ctl.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Returns the URL the client uses to load the image at index, or null when index is out of
		/// range or the entry has neither an image nor a source. In design mode an in-memory image
		/// is inlined as base64 because there is no postback handler to serve it; at run time it is
		/// served by ProcessRequest through the postback URL with an "ix" query argument, e.g.
		/// "...&amp;ix=3". Source paths have backslashes turned into forward slashes so they work
		/// as URL paths.
		/// </summary>
		internal string GetSource(int index) {

			var entry = GetEntry(index);
			if (entry == null)
				return null;

			if (DesignMode) {
				if (entry.Image != null) {
					return ResourceManager.GetImageBase64(entry.Image);
				}
				else {
					return entry.ImageSource?.Replace(@"\", "/");
				}
			}

			if (entry.Image != null) {
				var url = this.GetPostbackURL();
				return $"{url}&ix={index}";
			}

			return entry.ImageSource?.Replace(@"\", "/");
		}

		internal ImagePropertySettings GetImageSettings(int index) {
			var entry = this.GetEntry(index);
			return entry?.ImageSettings;
		}

		internal ImagePropertySettings GetImageSettings(string key) {
			var entry = this.GetEntry(key);
			return entry?.ImageSettings;
		}

		/// <summary>
		/// Returns null rather than throwing for an out-of-range index, so callers can treat a bad
		/// index as "no image".
		/// </summary>
		private ImageListEntry GetEntry(int index) {
			if (index < 0 || index >= this.Images.Count)
				return null;

			return this.Images[index];
		}

		/// <summary>
		/// A null or empty key always means "no image" and never matches an unnamed entry.
		/// </summary>
		private ImageListEntry GetEntry(string key) {
			if (string.IsNullOrEmpty(key))
				return null;
			return this.Images[key];
		}

		#region ImageCollection class

		/// <summary>
		/// Represents a collection of <see cref="T:System.Windows.Forms.ImageList" /> objects.
		/// </summary>
		public sealed class ImageCollection : IList {

			ImageList owner;
			SynchronizedList<ImageListEntry> list;

			/// <summary>
			/// Initializes a new instance of
			/// <see cref="T:System.Windows.Forms.ImageList.ImageCollection" />.
			/// </summary>
			internal ImageCollection(ImageList owner) {
				this.owner = owner;
				this.list = new SynchronizedList<ImageListEntry>(-1, null, this);
			}

			/// <summary>
			/// Gets the number of images stored in <see cref="T:System.Windows.Forms.ImageList" />.<see cref="T:System.Windows.Forms.ImageList.ImageCollection" />.
			/// </summary>
			public int Count {
				get {
					return list.Count;
				}
			}

			/// <summary>
			/// Removes all images.
			/// </summary>
			public void Clear() {
				this.list.Clear();
			}

			/// <summary>
			/// Returns an enumerator that can be used to iterate through the image collection.
			/// </summary>
			public IEnumerator GetEnumerator() {
				return list.GetEnumerator();
			}

			/// <summary>
			/// Sets the name of the image in the specified index within the image list.
			/// </summary>
			public void SetKeyName(int index, string name) {
				// Throws for an index outside 0 through Count-1. A null slot is replaced with a
				// new empty entry so the name has somewhere to live.
				if (index < 0 || index >= Count)
					throw new System.IndexOutOfRangeException();

				var entry = this[index];
				if (entry == null)
					this[index] = entry = new ImageListEntry();

				entry.Name = name;
			}

			/// <summary>
			/// Gets the image at the specified index.
			/// </summary>
			/// <param name="index">The index of the image to retrieve.</param>
			public ImageListEntry this[int index] {
				get {
					if (index < 0 || index >= Count) {
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
					}

					return list[index];
				}
				set {
					if (index < 0 || index >= Count) {
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
					}
					if (value == null)
						throw new ArgumentNullException("value");

					list[index] = value;
					value.ImageList = owner;
				}
			}

			/// <summary>
			/// Returns the image with the specified key.
			/// </summary>
			public ImageListEntry this[string key] {
				get {
					int index = IndexOfKey(key);
					if (index > -1) {
						return list[index];
					}

					return null;
				}
			}

			/// <summary>
			/// Gets the collection of assigned keys.
			/// </summary>
			public List<string> Keys {
				get {
					var keys = new List<string>();
					foreach (var entry in this.list) {
						if (!string.IsNullOrEmpty(entry.Name)) {
							keys.Add(entry.Name);
						}
					}
					return keys;
				}
			}

			/// <summary>
			/// Adds a new image to the end of the list.
			/// </summary>
			public void Add(string key, Image image) {
				// Null images and null sources are rejected, but a null or empty key is allowed
				// and leaves the entry unnamed.
				if (image == null) {
					throw new ArgumentNullException("image");
				}

				var entry = new ImageListEntry() { Name = key, Image = image };
				this.Add(entry);
			}

			/// <summary>
			/// Adds a new image source to the end of the list.
			/// </summary>
			public void Add(string key, string imageSource) {
				if (imageSource == null) {
					throw new ArgumentNullException("imageSource");
				}

				var entry = new ImageListEntry() { Name = key, ImageSource = imageSource };
				this.Add(entry);
			}

			/// <summary>
			/// Adds a new unnamed image to the end of the list.
			/// </summary>
			public void Add(Image image) {
				if (image == null) {
					throw new ArgumentNullException("image");
				}

				var entry = new ImageListEntry() { Image = image };
				this.Add(entry);
			}

			/// <summary>
			/// Adds a new unnamed image source to the end of the list.
			/// </summary>
			public void Add(string imageSource) {
				if (imageSource == null) {
					throw new ArgumentNullException("imageSource");
				}

				var entry = new ImageListEntry() { ImageSource = imageSource };
				this.Add(entry);
			}

			/// <summary>
			/// Adds a new image to the end of the list.
			/// </summary>
			public void Add(ImageListEntry entry) {
				if (entry == null)
					throw new ArgumentNullException("entry");

				entry.ImageList = owner;
				list.Add(entry);
			}

			/// <summary>
			/// Adds a new image to the end of the list.
			/// </summary>
			public void AddRange(ImageListEntry[] entries) {
				if (entries == null) {
					throw new ArgumentNullException("entries");
				}

				// An empty array is a no-op.
				if (entries.Length == 0)
					return;

				foreach (var entry in entries)
					entry.ImageList = owner;

				list.AddRange(entries);
			}

			/// <summary>
			/// Inserts a new image into the list at the given index.
			/// </summary>
			public void Insert(int index, ImageListEntry entry) {
				if (entry == null)
					throw new ArgumentNullException("entry");

				entry.ImageList = owner;
				list.Insert(index, entry);
			}

			/// <summary>
			/// Returns <code>true</code> if the collection contains an image with the given image.
			/// </summary>
			public bool Contains(Image image) {
				return IndexOf(image) > -1;
			}

			/// <summary>
			/// Returns <code>true</code> if the collection contains an image with the given key.
			/// </summary>
			public bool ContainsKey(string key) {
				return (IndexOfKey(key) > -1);
			}

			/// <summary>
			/// Returns the index of the image in the collection, or -1 if the image is not in the
			/// collection.
			/// </summary>
			public int IndexOf(Image image) {
				// Matches by instance (reference equality), not by pixel content, so two identical
				// bitmaps loaded separately are two different images. Returns the first match, or
				// -1 if there is none.
				return list.FindIndex(o => o.Image == image);
			}

			/// <summary>
			/// Returns the zero-based index of the first occurrence of the image with the specified
			/// key in the collection.
			/// </summary>
			public int IndexOfKey(string key) {
				if (string.IsNullOrEmpty(key)) {
					return -1;
				}
				// Keys are matched without regard to case, so "Save" and "save" are the same key,
				// and the first entry with that key wins. Empty keys never match.
				return list.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
			}

			/// <summary>
			/// Removes the image from the list.
			/// </summary>
			public void Remove(Image image) {
				var index = IndexOf(image);
				if (index > -1)
					this.RemoveAt(index);
			}

			/// <summary>
			/// Removes the image at the given index from the list.
			/// </summary>
			public void RemoveAt(int index) {
				if (index < 0 || index >= Count) {
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				list.RemoveAt(index);
			}

			/// <summary>
			/// Removes the image with the given key from the list.
			/// </summary>
			public void RemoveByKey(string key) {
				// Removes every entry whose name matches the key, not only the first one, because
				// names are not required to be unique.
				for (int index = IndexOfKey(key); index > -1; index = IndexOfKey(key)) {
					if (index > -1) {
						this.RemoveAt(index);
					}
				}
			}

			#region IList explicit implementation

			/// <summary>
			///	Returns if the collection has a fixed size.
			/// </summary>
			bool IList.IsReadOnly {
				get {
					return false;
				}
			}

			/// <summary>
			/// Returns if the collection has a fixed size.
			/// </summary>
			bool IList.IsFixedSize {
				get {
					return false;
				}
			}

			/// <summary>
			/// Gets the synchronization root for this collection.
			/// </summary>
			object ICollection.SyncRoot {
				get { return this; }
			}

			/// <summary>
			/// Gets if this collection is synchornized.
			/// </summary>
			bool ICollection.IsSynchronized {
				get { return false; }
			}

			object IList.this[int index] {
				get { return list[index]; }
				set { list[index] = (ImageListEntry)value; }
			}

			int IList.Add(object value) {
				Add((ImageListEntry)value);
				// The new entry always goes at the end, so its index is the last position.
				return (list.Count - 1);
			}

			bool IList.Contains(object value) {
				return list.Contains((ImageListEntry)value);
			}

			int IList.IndexOf(object value) {
				return list.IndexOf((ImageListEntry)value);
			}

			void IList.Insert(int index, object value) {
				this.Insert(index, (ImageListEntry)value);
			}

			void IList.Remove(object value) {
				list.Remove((ImageListEntry)value);
			}

			void ICollection.CopyTo(Array array, int index) {
				((ICollection)list).CopyTo(array, index);
			}

			#endregion IList explicit implementation
		}

		#endregion ImageCollection class

		#region IWisejHandler Members

		bool IWisejComponent.IsNew {
			get { return false; }
			set {
			}
		}

		bool IWisejComponent.IsDirty {
			get { return false; }
			set {
			}
		}

		bool IWisejHandler.Compress {
			get { return false; }
		}

		/// <summary>
		/// Serves the in-memory image selected by the "ix" query argument. A missing or non-numeric
		/// "ix", an out-of-range index or an entry that only has a source path write nothing and
		/// are not flushed.
		/// </summary>
		void IWisejHandler.ProcessRequest(System.Web.HttpContext context) {
			var ctx = context;
			var request = ctx.Request;
			var response = ctx.Response;

			int index = -1;
			if (!int.TryParse(request["ix"], out index)) {
				return;
			}

			var entry = this.GetEntry(index);
			if (entry?.Image != null) {
				try {
					var image = entry.Image;
					// The image is locked while it is saved because one Image instance can be
					// requested by several concurrent requests and is not meant to be read by
					// several threads at once.
					lock (image) {
						var imageFormat = ResourceManager.GetImageFormat(image);
						var mediaType = ResourceManager.GetImageMediaType(image);
						response.ContentType = mediaType;
						// The client caches the image privately for one day, and the sliding
						// expiration renews that day on each request, so repeated renders of the
						// same list do not re-download it.
						response.Cache.SetSlidingExpiration(true);
						response.Cache.SetMaxAge(TimeSpan.FromDays(1));
						response.Cache.SetCacheability(HttpCacheability.Private);
						image.Save(response.OutputStream, imageFormat);
					}
				} catch (Exception ex) {
					// Failures are logged rather than rethrown so a broken image does not fail the
					// whole request; the response may then be partial or empty.
					LogManager.Log(ex);
				}

				response.Flush();
			}
		}
		#endregion

		#region Indexer class

		internal sealed class Indexer {

			internal ImagePropertySettings owner;
			private string _key;
			private int _index = -1;

			/// <summary>
			/// Initializes a new instance of the class.
			/// </summary>
			public Indexer(ImagePropertySettings owner) {
				if (owner == null) {
					throw new ArgumentNullException("owner");
				}

				this.owner = owner;
			}

			/// <summary>
			/// Gets the actual index calculated using the _imageList.
			/// </summary>
			public int ActualIndex {
				get {
					if (ImageList == null || ImageList.ImageCount == 0)
						return -1;

					if (_index > -1) {
						return _index >= ImageList.ImageCount ? -1 : _index;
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
			/// The indexed value.
			/// </summary>
			public int Index {
				// With a list attached, an index past the end is clamped to the last image, e.g. 7
				// in a 3-image list reads as 2, and an empty list reads as 0. Without a list the
				// stored value is returned unchanged.
				get {
					if (ImageList != null) {
						return ((_index < ImageList.ImageCount) ? (_index) : (Math.Max(0, ImageList.ImageCount - 1)));
					}
					return _index;
				}
				set {
					// -1 means "no index". Setting an index clears the key, so only one of the two
					// is ever in effect.
					if (value < -1) {
						throw new ArgumentOutOfRangeException("ImageIndex", SR.GetString("InvalidLowBoundArgumentEx", "ImageIndex", value));
					}

					if (_index != value) {
						_key = null;
						_index = value;
					}
				}
			}

			/// <summary>
			/// The keyed value.
			/// </summary>
			public string Key {
				get {
					return _key;
				}
				set {
					// An empty key is stored as null so "" and null compare as the same value;
					// setting a key clears the index.
					value = (string.IsNullOrEmpty(value) ? null : value);
					if (_key != value) {
						_index = -1;
						_key = value;
					}
				}
			}
		}
		#endregion
	}

	#region ImageListConverter class

	/// <summary>
	/// Converter for the <see cref="ImageList"/> component that supports listing its properties.
	/// </summary>
	internal class ImageListConverter : ComponentConverter {
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ImageListConverter() : base(typeof(ImageList)) {
		}

		/// <summary>
		/// Indicates whether this object supports properties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }
	}

	#endregion
}
