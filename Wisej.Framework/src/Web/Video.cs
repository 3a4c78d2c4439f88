using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime;
using Wisej.Base;
using Wisej.Design;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Video control.
	/// </summary>
	[ToolboxItem(true)]
	[ApiCategory("Media")]
	[Designer("Wisej.Design.ViewerControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class Video : Media, IWisejControl {

		#region Fields

		/// <summary>
		/// Created lazily by ImageSettings, so it stays null until a poster image or source is
		/// first set; every reader below checks for null instead of forcing creation.
		/// </summary>
		internal ImagePropertySettings _imageSettings;
		private ObjectFit _objectfit = ObjectFit.Contain;
		private bool _playsInline = false;

		/// <summary>
		/// Gets the wrapper for the poster image for serialization purposes.
		/// </summary>
		internal ImagePropertySettings ImageSettings {
			get {
				// Creating the wrapper on first access means setting PosterImage or
				// PosterImageSource allocates it, while the getters and reset methods never do.
				if (_imageSettings == null) {
					_imageSettings = new ImagePropertySettings(this);
				}
				return _imageSettings;
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the value of the control's 'object-fit' style property.
		/// </summary>
		[DesignerActionList]
		[SRCategory("CatAppearance")]
		[DefaultValue(ObjectFit.Contain)]
		[SRDescription("VideoObjectFitDescr")]
		public ObjectFit ObjectFit {
			get {
				return _objectfit;
			}
			set {
				// Only a real change triggers Update, so assigning the current value again does
				// not cause another render.
				if (_objectfit != value) {
					_objectfit = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the video element will be played "inline" in mobile browsers.
		/// If enabled, the video will be played inside the page without switching to fullscreen
		/// mode automatically on browsers that force it. E.g. iOS Safari.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("VideoPlaysInlineDescr")]
		public bool PlaysInline {
			get {
				return _playsInline;
			}
			set {
				if (_playsInline != value) {
					_playsInline = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the url of an image to use as a placeholder while the download and during the download or buffering of the video. 
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[PostbackProperty]
		[DesignerActionList()]
		[SRCategory("CatAppearance")]
		[SRDescription("VideoPosterImageDescr")]
		public System.Drawing.Image PosterImage {
			get {
				// Reading a poster before any was set returns null without allocating the wrapper.
				if (_imageSettings != null)
					return _imageSettings.Image;
				return null;
			}
			set {
				// Goes through ImageSettings, not the field, so the first assignment creates the
				// wrapper.
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the image or icon used by this <see cref="Video"/>.
		/// </summary>
		/// <value>
		///   A <see cref="String"/> represeting an url to an external image
		///   or a named image in the IconList.Images collection.
		/// </value>
		/// <remarks>
		/// <para>
		/// The value is a <see cref="String"/> that can be empty, the name of the image
		/// stored in the control's <see cref="IconList"/> or the url to any
		/// image that can be loaded by the browser.
		/// </para><para>
		/// Wisej will first check if one of its stored images has the name specified by the
		/// <b>ImageSource</b> and load that one by default, if the object is not found
		/// in the storage it the treated as an external file and the url is used.
		/// </para>
		/// </remarks>
		[Localizable(true)]
		[DesignerActionList()]
		[SRCategory("CatAppearance")]
		[SRDescription("VideoPosterImageSourceDescr")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		public string PosterImageSource {
			get {
				if (_imageSettings != null)
					return _imageSettings.ImageSource;
				return null;
			}
			set {
				this.ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializePosterImage() {
			// With no wrapper there is nothing to persist, so the designer writes no PosterImage
			// entry.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		/// <summary>
		/// A null wrapper means nothing was ever set, so there is nothing to reset.
		/// </summary>
		private void ResetPosterImage() {
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		private bool ShouldSerializePosterImageSource() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetPosterImageSource() {
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// Gets the appearance style of the control.
		/// </summary>
		string IWisejControl.AppearanceKey {
			get {
				// Falls back to "widget" when no AppearanceKey is set, so the client always gets a
				// style name.
				return AppearanceKey ?? "widget";
			}
		}

		/// <summary>
		/// Serializes the object when rendering to the client.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			// The base render runs first so the values written below replace any the base set on
			// the same config.
			base.OnWebRender((object)config);
			config.className = "wisej.web.Video";
			config.objectFit = this.ObjectFit;
			config.playsInline = this.PlaysInline;
			// The poster key is left out when no poster was ever set; it is not sent as null.
			if (_imageSettings != null)
				config.posterImage = _imageSettings.GetSource(nameof(this.PosterImage));
		}
	}
}
