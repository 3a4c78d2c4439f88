using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	/// Encapsulates the properties of an image that can be set to be retained or controlled.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImagePropertySettings : INotifyPropertyChanged {

		/// <summary>
		/// Initializes a new instance of the <see cref="ImagePropertySettings"/> class.
		/// </summary>
		public ImagePropertySettings(object owner) {
			this.owner = owner;
			this.lastModified = DateTime.Now;
		}

		object owner;
		DateTime lastModified;

		bool DesignMode {
			get {
				// The owner's own design-mode flag takes priority; a plain component uses its
				// site, and having no site means runtime.
				if (owner is IWisejComponent)
					return ((IWisejComponent)owner).DesignMode;

				if (owner is Component)
					return ((Component)owner).Site?.DesignMode ?? false;

				return false;
			}
		}
		/// <summary>
		/// Occurs when the value of a property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#region Image

		/// <summary>
		/// Holds the value of the Image property.
		/// </summary>
		Image _image;

		/// <summary>
		/// Gets or sets the image that is displayed by the control.
		/// </summary>
		public Image Image {
			get {
				// outside of design mode, fall back to the image in the ImageList.
				if (_image == null && !DesignMode && ImageList != null && _imageIndexer != null && _imageIndexer.ActualIndex > -1)
					return ImageList.Images[_imageIndexer.ActualIndex];

				return _image;
			}
			set {
				// Setting a new image clears the source and the list index, so only one kind of
				// picture is active at a time.
				if (this._image != value) {
					this._image = value;
					this._imageSource = null;
					if (_imageIndexer != null)
						_imageIndexer.Index = -1;
					this.Update();
					this.OnPropertyChanged(nameof(Image));
				}
				else if (value == null) {
					this._imageSource = null;

					if (_imageIndexer != null)
						_imageIndexer.Index = -1;
				}
			}
		}

		#endregion

		#region ImageSource

		/// <summary>
		/// Holds the value of the ImageSource.
		/// </summary>
		string _imageSource;

		/// <summary>
		/// Gets or sets the url to an image to display by the control.
		/// </summary>
		public string ImageSource {
			get {
				return this._imageSource;
			}
			set {
				// An empty string is stored as null, so "" and null count as the same unset value.
				if (value == string.Empty)
					value = null;

				if (this._imageSource != value) {
					this._image = null;
					if (_imageIndexer != null)
						_imageIndexer.Index = -1;

					this._imageSource = value;
					this.Update();
					this.OnPropertyChanged(nameof(ImageSource));
				}
				else if (value == null) {
					this._image = null;

					if (_imageIndexer != null)
						_imageIndexer.Index = -1;
				}
			}
		}

		#endregion

		#region ImageSize

		/// <summary>
		/// Holds the value of the ImageSize property.
		/// </summary>
		Size _imageSize;

		/// <summary>
		/// Gets or sets the size of the Image.
		/// </summary>
		public Size ImageSize {
			get {
				return this._imageSize;
			}
			set {
				if (this._imageSize != value) {
					this._imageSize = value;
					this.Update();
				}
			}
		}

		#endregion

		#region ImageList

		/// <summary>
		/// Holds the value of the ImageList property.
		/// </summary>
		ImageList _imageList;

		/// <summary>
		/// The images to display.
		/// </summary>
		public virtual ImageList ImageList {
			get {
				return _imageList;
			}
			set {
				if (this._imageList != value) {
					if (this._imageList != null) {
						// Unhooking the old list keeps its disposal from clearing a list this
						// object no longer uses.
						this._imageList.Disposed -= OnImageListDisposed;
					}

					this._imageList = value;

					if (value != null) {
						value.Disposed += OnImageListDisposed;
					}

					this.Update();
					this.OnPropertyChanged(nameof(ImageList));
				}
			}
		}

		/// <summary>
		/// Clears the reference to the <see cref="ImageList"/> when it is disposed.
		/// </summary>
		void OnImageListDisposed(object sender, EventArgs e) {
			// Dropping the disposed list stops GetSource and the Image getter from reading from
			// it.
			this._imageList = null;
			this.Update();
		}


		#endregion

		#region ImageIndex, ImageKey, ImageIndexer


		/// <summary>
		/// Initializes a new instance of the <see cref="Indexer"/> helper class.
		/// </summary>
		ImageList.Indexer ImageIndexer {
			get {
				// The indexer is created only on first use; the other members check the field for
				// null so that they don't create it.
				if (_imageIndexer == null)
					_imageIndexer = new ImageList.Indexer(this);

				return _imageIndexer;
			}
		}

		/// <summary>
		/// Holds the value of the property ImageIndexer.
		/// </summary>
		private ImageList.Indexer _imageIndexer;

		/// <summary>
		/// Gets or sets the image list index value of the image displayed on the control.
		/// </summary>
		/// <returns>
		/// The zero-based index of the image displayed on the control. -1 if no ImageList is assigned or no index is set.
		/// </returns>
		public int ImageIndex {
			get {
				return this.ImageIndexer.Index;
			}
			set {
				// The index, image and source are all set every time, with no equality check, so
				// an update and a change event are raised even when the value is unchanged.
				this.ImageIndexer.Index = value;
				this._image = null;
				this._imageSource = null;

				this.Update();
				this.OnPropertyChanged(nameof(ImageIndex));
			}
		}

		/// <summary>
		/// Gets or sets the image list key accessor for the image that is displayed on the control.
		/// </summary>
		/// <returns>
		/// The key for the image in the image list assigned to the control; otherwise, if the image list is null or does not contain an image with the specified key, null.
		/// </returns>
		public string ImageKey {
			get {
				// A missing key reads as an empty string and never as null.
				return this.ImageIndexer.Key ?? string.Empty;
			}
			set {
				// The key goes through the same indexer as ImageIndex and also clears the image
				// and source.
				this.ImageIndexer.Key = value;
				this._image = null;
				this._imageSource = null;

				this.Update();
				this.OnPropertyChanged(nameof(ImageKey));
			}
		}


		#endregion

		#region ShouldSerialize and Reset

		/// <summary>
		/// Returns flag whether to serialize the Image or not.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeImage() {
			// always serialize if there is an image.
			return this._image != null;
		}

		/// <summary>
		/// Resets the Image property.
		/// </summary>
		public void ResetImage() {
			// clear the image.
			this.Image = null;
		}

		/// <summary>
		/// Returns flag whether to serialize the ImageSource or not.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeImageSource() {
			// serialize if there is an image source and no image.
			return !string.IsNullOrEmpty(this._imageSource) && this._image == null;
		}

		/// <summary>
		/// Resets the ImageSource property.
		/// </summary>
		public void ResetImageSource() {
			// clear the image source.
			this.ImageSource = null;
		}
		#endregion

		/// <summary>
		/// Updates the owner object and refreshes the UI.
		/// </summary>
		protected virtual void Update() {
			// The timestamp goes into the image url built by GetSource, so a new value gives a new
			// url after any change.
			lastModified = DateTime.Now;

			// we support settings the icon on widgets too.
			if (owner is IWisejComponent widget)
				widget.UpdateWidget();
		}

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event with the specified property name.
		/// </summary>
		/// <param name="name"></param>
		protected virtual void OnPropertyChanged(string name) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Gets the icon image source url to use in the "icon" property of the widget.
		/// </summary>
		/// <param name="propertyName">The name of the widget property where the source is assigned.</param>
		/// <returns></returns>
		public string GetSource(string propertyName = null) {

			// The explicit source wins over any image or list entry, with backslashes turned into
			// forward slashes for the browser.
			if (!string.IsNullOrEmpty(_imageSource))
				return _imageSource.Replace("\\", "/");

			// A direct image needs a property name and a Wisej component owner to get a url;
			// without them it falls through to the image list.
			if (Image != null && !string.IsNullOrEmpty(propertyName) && owner is IWisejComponent component)
				return component.GetImageUrl(Image, propertyName, lastModified.Ticks.ToString("X16"), false);

			// Only reached when neither a source nor a usable image applied; an index below zero
			// means no entry is selected.
			if (ImageList != null && _imageIndexer != null && _imageIndexer.ActualIndex > -1)
				return ImageList.GetSource(_imageIndexer.ActualIndex);

			return null;
		}

		/// <summary>
		/// Returns the image size as an instance of <see cref="Size"/> or a string
		/// that describes the size of the image.
		/// </summary>
		/// <returns></returns>
		public object GetImageSize() {
			// The list's size takes priority over ImageSize; an empty size gives null.
			if (ImageList != null)
				return ImageList.ImageSize;

			if (!_imageSize.IsEmpty)
				return _imageSize;

			return null;
		}
	}
}
