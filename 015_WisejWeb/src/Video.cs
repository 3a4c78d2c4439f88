using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web {    
	/// <summary>
	/// Represents a video control.
	/// </summary>
	[ToolboxItem(true)]
	[Designer("Wisej.Web.Design.ViewerControlDesigner, Wisej.Web.Design")]
	public class Video : Media, IWisejControl {

		#region Properties

		/// <summary>
		/// Created lazily so a video with no poster holds no settings object; every reader checks
		/// it for null instead of going through ImageSettings.
		/// </summary>
		internal ImagePropertySettings _imageSettings;

		internal ImagePropertySettings ImageSettings {
			get {
				if (_imageSettings == null)
					_imageSettings = new ImagePropertySettings(this);
				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the poster image to display while downloading or buffering.
		/// </summary>
		/// <value>
		/// The <see cref="Image"/> to display while downloading or buffering.
		/// The default value is null.
		/// </value>
		[DesignerActionList]
		[Bindable(true), Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance"), SRDescription("VideoPosterImageDescr")]
		public Image PosterImage {
			// Reads the field rather than ImageSettings so a get alone never allocates the
			// settings object.
			get {
				if (_imageSettings != null)
					return _imageSettings.Image;
				return null;
			}
			// Assigning, even null, creates the settings object; from then on OnWebRender always
			// sends posterImage.
			set {
				ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets a URL referencing the poster image to display while downloading or buffering.
		/// </summary>
		/// <value>
		/// A string referencing the <see cref="Image"/> to display while downloading or buffering.
		/// The default value is null.
		/// </value>
		[DesignerActionList]
		[Localizable(true)]
		[SRCategory("CatAppearance"), SRDescription("VideoPosterImageSourceDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public string PosterImageSource {
			get {
				if (_imageSettings != null)
					return _imageSettings.ImageSource;
				return null;
			}
			set {
				ImageSettings.ImageSource = value;
			}
		}

		/// <summary>
		/// Returns true if the PosterImage property needs to be serialized.
		/// </summary>
		private bool ShouldSerializePosterImage() {
			// With no settings object nothing was ever assigned, so there is nothing to serialize.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		/// <summary>
		/// Resets the PosterImage property to its default settings.
		/// </summary>
		private void ResetPosterImage() {
			// Nothing to reset when no settings object exists; resetting never creates one.
			if (_imageSettings != null) {
				_imageSettings.ResetImage();
			}
		}

		/// <summary>
		/// Returns true if the PosterImageSource property needs to be serialized.
		/// </summary>
		private bool ShouldSerializePosterImageSource() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		/// Resets the PosterImageSource property to its default settings.
		/// </summary>
		private void ResetPosterImageSource() {
			if (_imageSettings != null) {
				_imageSettings.ResetImageSource();
			}
		}

		#endregion

		#region IWisejControl

		/// <summary>
		/// Gets the widget's factory key in the runtime widget mapper.
		/// When the AppearanceKey is not set it defaults to "widget".
		/// </summary>
		string IWisejControl.AppearanceKey { 
			// A null AppearanceKey falls back to the shared "widget" factory key.
			get { return AppearanceKey ?? "widget"; }
		}

		#endregion

		#region Properties Overrides

		/// <summary>
		/// Renders the client widget's configuration.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			// Set after the base call so this class name replaces whatever the base wrote.
			config.className = "wisej.web.Video";

			if (_imageSettings != null) {
				// Only sent once a poster has been assigned, so a video that never had one leaves
				// posterImage out of the config.
				config.posterImage = _imageSettings.GetSource("PosterImage");
			}
		}

		#endregion
	}
}
