using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using W = System.Web.UI.WebControls;
using Wisej.Core.Design;
using System.Windows.Forms;
using Wisej.Base;
using System.Drawing;
using Wisej.Core;
using System.Web;

namespace Wisej.Web
{
	/// <summary>
	/// Allows users to select and upload files to the server.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Upload))]
	[DefaultEvent("Uploaded")]
	[SRDescription("DescriptionUpload")]
	public class Upload : Control, IWisejControl, IWisejHandler
	{
		#region Fields

		/// <summary>
		/// These are bit flags stored in the control's state word. They must not collide with state
		/// bits used by Control.
		/// </summary>
		private const long STATE_INVALID = 1024;
		private const long STATE_VALID_RENDERED = 2048;

		private bool _allowMultipleFiles;
		private string _value = string.Empty;
		private bool _hideValue;
		internal ImagePropertySettings _imageSettings;
		private string _fileTypes = string.Empty;
		private int _maxFileSize = 0;
		private string _invalidMessage;
		private ContentAlignment _buttonPosition = ContentAlignment.MiddleRight;
		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
		private bool _showLoader = true;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the selected file(s) change.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadValueChangedDescr))]
		public new event EventHandler ValueChanged
		{
			add { base.AddHandler(nameof(ValueChanged), value); }
			remove { base.RemoveHandler(nameof(ValueChanged), value); }
		}

		/// <summary>
		/// Occurs when the file has been uploaded.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadUploadedDescr))]
		public event UploadedEventHandler Uploaded
		{
			add { base.AddHandler(nameof(Uploaded), value); }
			remove { base.RemoveHandler(nameof(Uploaded), value); }
		}

		/// <summary>
		/// Occurs when an upload error occurred.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadErrorDescr))]
		public event UploadErrorEventHandler Error
		{
			add { base.AddHandler(nameof(Error), value); }
			remove { base.RemoveHandler(nameof(Error), value); }
		}

		/// <summary>
		/// Occurs when the upload progress changes.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadProgressDescr))]
		public event UploadProgressEventHandler Progress
		{
			add { base.AddHandler(nameof(Progress), value); }
			remove { base.RemoveHandler(nameof(Progress), value); }
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			var eh = (EventHandler)Events[nameof(ValueChanged)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Uploaded"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="UploadedEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnUploaded(UploadedEventArgs e)
		{
			var eh = (UploadedEventHandler)Events[nameof(Uploaded)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Error"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="UploadErrorEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnError(UploadErrorEventArgs e)
		{
			var eh = (UploadErrorEventHandler)Events[nameof(Error)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Progress"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="UploadProgressEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnProgress(UploadProgressEventArgs e)
		{
			var eh = (UploadProgressEventHandler)Events[nameof(Progress)];
			eh?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the control's 
		/// border and the control's client area (meaningless on these controls).
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Padding always reads as empty and ignores assignments, so nothing can add space
			// inside the control.
			get { return Padding.Empty; }
			set { }
		}

		/// <summary>
		/// Gets or sets whether the control allows multiple files to be uploaded.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadAllowMultipleFilesDescr))]
		public bool AllowMultipleFiles
		{
			get
			{
				return _allowMultipleFiles;
			}
			set
			{
				if (_allowMultipleFiles != value)
				{
					_allowMultipleFiles = value;
					// Every setter below calls Update only when the value actually changes, so
					// assigning the same value causes no re-render.
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the value of the control is hidden.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.UploadHideValueDescr))]
		public bool HideValue
		{
			get
			{
				return _hideValue;
			}
			set
			{
				if (_hideValue != value)
				{
					_hideValue = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value contained in the control.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.UploadValueDescr))]
		public virtual string Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Null is normalized to an empty string, so Value never returns null.
				if (value == null)
					value = string.Empty;

				if (_value != value)
				{
					_value = value;
					this.Update();
					this.OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the file types allowed for upload when the upload button is clicked.
		/// That value will automatically be added to be allowed file types selected in the picker.
		/// The user can still select a different file type if the operating system file picker allow to do so.
		/// Supply a comma separated list of file extensions and/or mime-types.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadFileTypesDescr))]
		public string AllowedFileTypes
		{
			get
			{
				return _fileTypes;
			}
			set
			{
				// Null is normalized to an empty string. The client always receives a string,
				// either a comma-separated list of extensions and/or mime types or "".
				if (value == null)
					value = string.Empty;

				if (_fileTypes != value)
				{
					_fileTypes = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the location of the embedded uploading button.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(ContentAlignment.MiddleRight)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.UploadButtonPositionDescr))]
		public ContentAlignment ButtonPosition
		{
			get
			{
				return _buttonPosition;
			}
			set
			{
				if (_buttonPosition != value)
				{
					_buttonPosition = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the in-control alignment of the text.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.UploadAlignDescr))]
		public virtual ContentAlignment TextAlign
		{
			get
			{
				return _textAlign;
			}
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text shown inside the control when it is enabled (the placeholder text).
		/// </summary>
		[DesignerActionList]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets the defaults property settings that apply here and to the child controls.
		/// </summary>
		internal ImagePropertySettings ImageSettings
		{
			// The settings object is created lazily on first write. The Image and ImageSource
			// getters read the field directly, so reading them never allocates it.
			get { return _imageSettings ?? (_imageSettings = new ImagePropertySettings(this)); }
		}

		/// <summary>
		/// Gets or sets the image that is displayed on the control.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.UploadIconDescr))]
		public Image Image
		{
			get { return _imageSettings?.Image; }
			set
			{
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the url of the image that is displayed on the control.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.UploadImageSourceDescr))]
		[RelatedImageSettings(nameof(ImageSettings))]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public string ImageSource
		{
			get { return _imageSettings?.ImageSource; }
			set
			{
				this.ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeImage()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}
		private void ResetImage()
		{
			_imageSettings?.ResetImage();
		}
		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}
		private void ResetImageSource()
		{
			_imageSettings?.ResetImageSource();
		}

		/// <summary>
		///  Gets or sets the maximum file size allowed. Default is 0 (unlimited).
		/// </summary>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.UploadMaxFileSizeDescr))]
		public int MaxFileSize
		{
			get
			{
				return _maxFileSize;
			}
			set
			{
				if (_maxFileSize != value)
				{
					// Negative sizes are rejected. 0 means no limit, and any positive value is
					// sent to the client unchanged as maxFileSize.
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(MaxFileSize), SR.GetString(nameof(SR.InvalidLowBoundArgumentEx), 0));

					if (_maxFileSize != value)
					{
						_maxFileSize = value;
						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a message to display when the value is invalid.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("InvalidMessageDescr")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public virtual string InvalidMessage
		{
			get
			{
				return _invalidMessage ?? string.Empty;
			}
			set
			{
				// An empty string is stored as null. The getter turns null back into an empty
				// string, so "" and null count as the same value and cause no update.
				if (value == string.Empty)
					value = null;

				if (_invalidMessage != value)
				{
					_invalidMessage = value;
					if (this.Invalid)
					{
						// A new message is re-rendered only while the control is invalid. While
						// valid, the message is stored and goes out with the next render that
						// includes validation data.
						this.SetState(STATE_VALID_RENDERED, true);
						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the control has a validation error.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get
			{
				return this.GetState(STATE_INVALID);
			}
			set
			{
				if (this.Invalid != value)
				{
					this.SetState(STATE_INVALID, value);
					// This is set on every change, including a change back to valid. That way the
					// client receives valid = true instead of keeping the old error state.
					this.SetState(STATE_VALID_RENDERED, true);
					this.Update();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the embedded uploading button shows a loader when is active.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.UploadShowLoaderDescr))]
		public bool ShowLoader
		{
			get
			{
				return _showLoader;
			}
			set
			{
				if (_showLoader != value)
				{
					_showLoader = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// The width is fixed at 200. The height follows the preferred size computed for an empty
		/// constraint.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				var baseSize = this.GetPreferredSizeCore(Size.Empty);
				return new Size(200, baseSize.Height);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Aborts the current upload, if any.
		/// </summary>
		public void Abort()
		{
			// This only asks the client to abort. Whatever was already received is not rolled back
			// here.
			Call("abort");
		}

		#endregion

		#region ProcessWebEvent


		/// <summary>
		/// When no AppearanceKey is set, the client theme appearance "upload" is used.
		/// </summary>
		string IWisejControl.AppearanceKey => AppearanceKey ?? "upload";

		/// <summary>
		/// The client reports the chosen file names, and Value becomes a display text built from
		/// them. With no files it is the localized "no file chosen" text, with one file it is that
		/// name, and with several it is a localized count. For example, three files give the
		/// multiple-files text formatted with 3.
		/// </summary>
		private void ProcessValueChangedWebEvent(WisejEventArgs e)
		{
			string value = "";
			var files = (string[])e.Parameters.Files;
			if (files == null || files.Length == 0)
				value = SR.GetString(nameof(SR.UploadNoFileChosen));
			else if (files.Length == 1)
				value = files[0];
			else
				value = SR.GetString(nameof(SR.UploadMultipleFilesChosen), files.Length);

			// The setter raises ValueChanged only when this text differs from the current one.
			// Picking a different file with the same name therefore raises no event.
			this.Value = value;
		}

		private void ProcessErrorWebEvent(WisejEventArgs e)
		{
			var error = e.Parameters.Error;
			// Only the client error code "fileTooLarge" is recognized. Every other code is
			// reported as Unknown.
			var errorType = (error.error == "fileTooLarge") ? UploadErrorType.FileTooLarge : UploadErrorType.Unknown;

			this.OnError(new UploadErrorEventArgs(errorType, error.message ?? "", 
				error.fileNames, error.fileSizes));
		}

		private void ProcessProgressWebEvent(WisejEventArgs e)
		{
			var data = e.Parameters.Data;

			// Missing loaded or total values default to 0, so handlers may receive total = 0.
			this.OnProgress(new UploadProgressEventArgs(data.loaded ?? 0, data.total ?? 0));
		}

		/// <summary>
		/// Processes a client-side web event.
		/// </summary>
		/// <param name="e">Contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "valueChanged":
					this.ProcessValueChangedWebEvent(e);
					break;
				case "error":
					this.ProcessErrorWebEvent(e);
					break;
				case "progress":
					this.ProcessProgressWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the control properties.
		/// </summary>
		/// <param name="config">An anonymous object containing the properties, or a 
		/// non-empty string for a property preset appearance.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.Upload";

			config.text = this.Text;

			config.submitURL = this.GetPostbackURL();
			config.maxFileSize = this.MaxFileSize;
			config.multiple = this.AllowMultipleFiles;
			config.allowedFileTypes = this.AllowedFileTypes;
			config.value = this.Value;
			config.textAlign = this.TextAlign;
			config.hideValue = this.HideValue;
			config.buttonPosition = this.ButtonPosition;
			config.showLoader = this.ShowLoader;

			// An icon is sent only once image settings exist, which means Image or ImageSource has
			// been assigned at least once.
			if (_imageSettings != null)
				config.icon = _imageSettings.GetSource(nameof(Icon));

			// The valid flag and message are sent only after Invalid or InvalidMessage has changed
			// at least once. Before that, the client keeps its own validation state.
			if (this.GetState(STATE_VALID_RENDERED))
			{
				config.valid = !this.Invalid;
				config.invalidMessage = this.InvalidMessage;
			}

			// Only "valueChanged" and "error" are always wired. Their parameter names, Files and
			// Error, are the names read back through e.Parameters in the web event handlers.
			config.wiredEvents.Add("valueChanged(Files)", "error(Error)");

			// The client sends progress events only when at least one Progress handler exists when
			// the control renders. A handler added later takes effect only after the next render.
			if (Events[nameof(Progress)] != null)
				config.wiredEvents.Add("progress(Data)");
		}

		#endregion

		#region IWisejHandler

		/// <summary>
		/// Response compression is turned off for upload requests to this handler.
		/// </summary>
		bool IWisejHandler.Compress => false;

		/// <summary>
		/// The uploaded files arrive as a postback to the URL sent in config.submitURL. Uploaded is
		/// raised once per request with the request's file collection.
		/// </summary>
		void IWisejHandler.ProcessRequest(HttpContext context)
		{
			this.OnUploaded(new UploadedEventArgs(context.Request.Files));
		}

		#endregion
	}
}
