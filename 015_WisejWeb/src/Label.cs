using Wisej.Base;
using Wisej.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Provides a display window for text. 
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Label))]
	[DefaultProperty("Text")]
	[DefaultBindingProperty("Text")]
	[SRDescription("DescriptionLabel")]
	[Designer("Wisej.Web.Design.LabelDesigner, Wisej.Web.Design")]
	public class Label : Control, IWisejControl
	{
		const long AutoEllipsisState = 0x10L;
		const long AllowHtmlState = 0x400000L;
		const long UseMnemonicState = 0x800000L;

		BorderStyle _borderStyle;
		internal ImagePropertySettings _imageSettings;
		ContentAlignment _textAlign = ContentAlignment.TopLeft;
		ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;

		/// <summary>
		/// Constructs a new instance of this control.
		/// </summary>
		public Label()
		{
			// These are raw state bits set outside the named constants above. 0x1800000 is exactly
			// AllowHtmlState shifted left by one plus UseMnemonicState, so it overlaps
			// UseMnemonicState, which matches UseMnemonic defaulting to true.
			SetState(0x1800000L, true);
			// A label never takes focus by default, which matches the hidden TabStop and Focusable
			// overrides that default to false.
			TabStop = false;
			SetStyle(ControlStyles.Selectable, false);
			// With GrowAndShrink, the label's size follows its preferred size whenever AutoSize is
			// on, so it can become smaller as well as larger.
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text that exceeds the width of the control is shown with an ellipsis.
		/// </summary>
		[Browsable(true)]
		[SRCategory("CatBehavior")]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRDescription("ButtonAutoEllipsisDescr")]
		public bool AutoEllipsis
		{
			get { return GetState(AutoEllipsisState); }
			set
			{
				if (this.AutoEllipsis != value)
				{
					SetState(AutoEllipsisState, value);

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not to automatically size the control to its contents.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Localizable(true)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public override bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add => base.TabStopChanged += value;
			remove => base.TabStopChanged -= value;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public override bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlEnableNativeContextMenuDescr")]
		public override bool EnableNativeContextMenu
		{
			get { return base.EnableNativeContextMenu; }
			set { base.EnableNativeContextMenu = value; }
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			// The preferred size depends on the text, so a new text has to trigger a layout pass
			// when AutoSize is on. Otherwise the label would keep its old size.
			if (this.AutoSize)
				PerformLayout();
		}

		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("LabelUseMnemonicDescr")]
		public bool UseMnemonic
		{
			get { return GetState(UseMnemonicState); }
			set
			{
				if (this.UseMnemonic != value)
				{
					SetState(UseMnemonicState, value);

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text of the control is HTML or plain text.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("AllowHtmlDescr")]
		[RefreshProperties(RefreshProperties.All)]
		public bool AllowHtml
		{
			get { return GetState(AllowHtmlState); }
			set
			{
				if (this.AllowHtml != value)
				{
					SetState(AllowHtmlState, value);

					// HTML and plain text measure differently, so the layout is redone before the
					// client is updated.
					if (this.AutoSize)
						PerformLayout();

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[SettingsBindable(true)]
		[Editor("Wisej.Web.Design.MultilineStringEditorWithAllowHtml, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public override string Text
		{
			get => base.Text;
			set => base.Text = value;
		}

		[DefaultValue(ContentAlignment.TopLeft)]
		[SRCategory("CatAppearance")]
		[Localizable(true)]
		[SRDescription("LabelTextAlignDescr")]
		public virtual ContentAlignment TextAlign
		{
			get { return _textAlign; }

			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the border of the control.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("PanelBorderStyleDescr")]
		[DefaultValue(BorderStyle.None)]
		public virtual BorderStyle BorderStyle
		{
			get { return _borderStyle; }

			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;

					// Update() runs before OnStyleChanged. Style-change handlers therefore run
					// after the new border has been queued for the client.
					Update();

					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets the lazy instance of the class that manages the settings.
		/// </summary>
		internal ImagePropertySettings ImageSettings
		{
			get
			{
				if (this._imageSettings == null)
					this._imageSettings = new ImagePropertySettings(this);

				return this._imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the image to be displayed.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("LabelImageDescr")]
		[PostbackProperty]
		public Image Image
		{
			// The getter never creates the settings, which keeps them absent until an
			// image-related setter runs. The same holds for ImageSource and ImageList.
			get { return _imageSettings != null ? _imageSettings.Image : null; }

			set { ImageSettings.Image = value; }
		}

		/// <summary>
		/// Gets or sets the source for the specified image.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("LabelImageSourceDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageSource
		{
			get { return _imageSettings != null ? _imageSettings.ImageSource : null; }

			set { ImageSettings.ImageSource = value; }
		}

		/// <summary>
		/// Returns true if the Image property should be persisted in code gen
		/// </summary>
		private bool ShouldSerializeImage()
		{
			// Without settings there is nothing to persist, so the designer emits no Image line.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		/// <summary>
		/// Resets the Image property to its default value.
		/// </summary>
		private void ResetImage()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		/// <summary>
		/// Returns true if the ImageSource property should be persisted in code gen
		/// </summary>
		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		/// Resets the ImageSource property to its default value.
		/// </summary>
		private void ResetImageSource()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// The alignment of the image on the label control.
		/// </summary>
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[SRCategory("CatAppearance")]
		[Localizable(true)]
		[SRDescription("LabelImageAlignDescr")]
		public ContentAlignment ImageAlign
		{
			get { return _imageAlign; }

			set
			{
				if (_imageAlign != value)
				{
					_imageAlign = value;

					Update();
				}
			}
		}

		/// <summary>
		/// The index in the image list of the image to be displayed.
		/// </summary>
		[DefaultValue(-1)]
		[SRCategory("CatAppearance")]
		[Localizable(true)]
		[SRDescription("ButtonImageIndexDescr")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public int ImageIndex
		{
			get { return this.GetImageIndex(); }
			set { this.SetImageIndex(value); }
		}

		int GetImageIndex()
		{
			// -1 means no image-list index. It is returned without creating the settings.
			return _imageSettings != null ? _imageSettings.ImageIndex : -1;
		}

		void SetImageIndex(int value)
		{
			// ImageSettings is created lazily, so an index of -1 or less only reaches the settings
			// when they already exist. This keeps a default label from allocating settings just to
			// store "no image".
			if (_imageSettings != null || value > -1)
				ImageSettings.ImageIndex = value;
		}

		/// <summary>
		/// The key in the image list of the image to be displayed.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[Localizable(true)]
		[SRDescription("ButtonImageIndexDescr")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageKey
		{
			get { return GetImageKey(); }
			set { SetImageKey(value); }
		}

		string GetImageKey()
		{
			// This returns an empty key rather than null when no settings exist, which matches the
			// DefaultValue("") attribute.
			return _imageSettings != null ? _imageSettings.ImageKey : string.Empty;
		}

		void SetImageKey(string value)
		{
			// This follows the same lazy rule as SetImageIndex: a null or empty key never creates
			// the settings, but once they exist an empty key is passed through so that it can
			// clear a previous key.
			if (_imageSettings != null || !string.IsNullOrEmpty(value))
				ImageSettings.ImageKey = value;
		}

		/// <summary>
		/// Gets or sets the List of images to be displayed in the control.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatAppearance")]
		[SRDescription("LabelImageListDescr")]
		public ImageList ImageList
		{
			get { return _imageSettings != null ? _imageSettings.ImageList : null; }

			set { ImageSettings.ImageList = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource
		{
			get => base.BackgroundImageSource;
			set => base.BackgroundImageSource = value;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// Returns the default size of the <see cref="Label"/> control.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// Only the height follows the content here; the width is always 100, whatever the
				// text or padding.
				Size preferredSize = this.GetPreferredSizeCore(Size.Empty);

				return new Size(100, preferredSize.Height);
			}
		}

		/// <summary>
		/// Returns the preferred size of the <see cref="Label"/> control.
		/// </summary>
		/// <param name="proposedSize">The size to which the control should be constrained.</param>
		/// <returns></returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			Size preferredSize = base.GetPreferredSizeCore(proposedSize);
			// The padding is added on top of the base preferred size. As a worked case, a base of
			// 60x15 with padding 2 on each side gives 64x19, and the extra 4 below makes 68x19.
			preferredSize += this.Padding.Size;
			// These 4 extra pixels are added to the width only, after the padding, and the height
			// is left as it is.
			preferredSize.Width += 4;

			return preferredSize;
		}

		/// <summary>
		/// Returns a string that represents the current control.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return base.ToString() + ", Text: " + Text;
		}

		#region IWisejControl

		/// <summary>Gets the client side AppearanceKey.</summary>
		string IWisejControl.AppearanceKey => AppearanceKey ?? "textlabel";

		/// <summary>
		/// Called by the framework to render client-side configuration.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.Label";
			config.textAlign = this.TextAlign;
			config.borderStyle = this.BorderStyle;
			config.autoEllipsis = this.AutoEllipsis;
			// The text is escaped according to AllowHtml and UseMnemonic, so changing either flag
			// changes what the client receives even when Text stays the same.
			config.text = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, this.UseMnemonic, true);
			// The client gets an access key only for plain text with UseMnemonic on. When
			// AllowHtml is true the mnemonic is null, even if UseMnemonic is set.
			config.mnemonic = this.UseMnemonic && !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;
			config.padding = this.Padding;

			this.RenderImage(config);
		}

		/// <summary>
		/// Renders the client side configuration for the image.
		/// </summary>
		/// <param name="config"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderImage(dynamic config)
		{
			// This returns early when no image property was ever set, so the config then carries
			// no iconAlign, icon or iconSize at all, not even the ImageAlign value.
			if (_imageSettings == null)
				return;

			config.iconAlign = this.ImageAlign;
			config.icon = _imageSettings.GetSource("Image");
			config.iconSize = _imageSettings.GetImageSize();
		}

		#endregion

	}
}
