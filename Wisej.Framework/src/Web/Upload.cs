/*
 * Mirrors a file-upload widget in the browser and turns what the browser reports into server
 * events. Each property setter stores its value and calls Update only on a real change, and
 * OnWebRender then writes the whole state into the client config, including the postback URL.
 * Browser notifications arrive through OnWebEvent, which sends "valueChanged", "error", "progress"
 * and "uploading" to handlers that build typed event args. The posted files themselves come in
 * through IWisejHandler.ProcessRequest, which raises Uploaded. The "progress" and "uploading"
 * notifications are only requested from the client while a Progress or Uploading handler is
 * attached, and during "uploading" the server calls "sendFiles" unless a handler cancels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;
using SRCategories = Wisej.Base.SR;
using SRDescriptions = Wisej.Base.SR;

namespace Wisej.Web
{
	#region Enumerations

	/// <summary>
	/// Defines how the client browser captures the input of the upload control.
	/// </summary>
	public enum CaptureMode
	{
		/// <summary>
		/// The "Default" tag allows the client browser decide the capture mode,
		/// operation may cause the system to open a file browser or a capture camera or microphone
		/// depending on the [AllowedFileTypes] property.
		/// </summary>
		[SRDescription("EnumUploadCaptureModeDefault")]
		Default = 0,
		/// <summary>
		/// The "Camera" tag directs the client browser to bypass the file selection
		/// and capture an image or a video if [AllowedFileTypes] is set to video/* 
		/// directly from the device's camera.
		/// </summary>
		[SRDescription("EnumCaptureModeCameraDescr")]
		Camera,
		/// <summary>
		/// The "Microphone" tag directs the client browser to bypass the file selection
		/// and capture an audio directly from the device's microphone.
		/// </summary>
		[SRDescription("EnumCaptureModeMicrophoneDescr")]
		Microphone
	}


	#endregion

	/// <summary>
	/// Implements an Upload control.
	/// </summary>
	[ApiCategory("Content")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Upload))]
	[DefaultEvent("Uploaded")]
	[SRDescription(nameof(SRDescriptions.DescriptionUpload))]
	public class Upload : Control, IWisejControl, IWisejHandler, IValidation
	{
		#region Events

		/// <summary>
		/// Occurs when the selected file(s) or the value of the button have been changed.
		/// </summary>
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadValueChangedDescr))]
		public event EventHandler ValueChanged
		{
			// The handler is stored in the control's Events list under the event name, which is
			// the key OnValueChanged reads back.
			add { this.AddHandler(nameof(ValueChanged), value); }
			remove { this.RemoveHandler(nameof(ValueChanged), value); }
		}

		/// <summary>
		/// Occurs when the selected file(s) has been uploaded to the server.
		/// </summary>
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadUploadedDescr))]
		public event UploadedEventHandler Uploaded
		{
			add { this.AddHandler(nameof(Uploaded), value); }
			remove { this.RemoveHandler(nameof(Uploaded), value); }
		}

		/// <summary>
		/// Occurs when the selected file(s) has encountered an error.
		/// </summary>
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadErrorDescr))]
		public event UploadErrorEventHandler Error
		{
			add { this.AddHandler(nameof(Error), value); }
			remove { this.RemoveHandler(nameof(Error), value); }
		}

		/// <summary>
		/// Occurs when the selected file(s) upload progress is changed.
		/// </summary>
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadProgressDescr))]
		public event UploadProgressEventHandler Progress
		{
			// OnWebRender checks this Events entry to decide whether to ask the client for
			// "progress" notifications, so subscribing changes what the browser reports.
			add { this.AddHandler(nameof(Progress), value, true); }
			remove { this.RemoveHandler(nameof(Progress), value, true); }
		}

		/// <summary>
		/// Occurs when one or more files are about to be uploaded to the server.
		/// </summary>
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadUploadingDescr))]
		public event UploadingEventHandler Uploading
		{
			// OnWebRender checks this entry as well; without an Uploading handler the client is
			// never asked for "uploading" notifications, so ProcessUploadingWebEvent never runs.
			add { this.AddHandler(nameof(Uploading), value, true); }
			remove { this.RemoveHandler(nameof(Uploading), value, true); }
		}

		/// <summary>
		/// Raises the <see cref="Upload.ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(ValueChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Upload.Uploaded"/> event.
		/// </summary>
		protected virtual void OnUploaded(UploadedEventArgs e)
		{
			((UploadedEventHandler)Events[nameof(Uploaded)])?.Invoke(this, e);
		}
		/// <summary>
		/// Raises the <see cref="Upload.Uploading"/> event.
		/// </summary>
		protected virtual void OnUploading(UploadingEventArgs e)
		{
			((UploadingEventHandler)Events[nameof(Uploading)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Upload.Error"/> event.
		/// </summary>
		protected virtual void OnError(UploadErrorEventArgs e)
		{
			((UploadErrorEventHandler)Events[nameof(Error)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Upload.Progress"/> event.
		/// </summary>
		protected virtual void OnProgress(UploadProgressEventArgs e)
		{
			((UploadProgressEventHandler)Events[nameof(Progress)])?.Invoke(this, e);
		}
		#endregion

		#region Properties

		// hide the padding.
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// The getter always returns Padding.Empty and the setter discards its input, so no
			// padding value is ever stored or rendered for this control.
			get { return Padding.Empty; }
			set { /* do nothing */ }
		}

		private bool _allowMultipleFiles;

		[DefaultValue(false)]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadAllowMultipleFilesDescr))]
		public bool AllowMultipleFiles
		{
			get { return this._allowMultipleFiles; }
			set
			{
				// Update is only called when the value really changes, so assigning the same value
				// does not trigger a new render.
				if (this._allowMultipleFiles != value)
				{
					this._allowMultipleFiles = value;

					this.Update();
				}
			}
		}

		private bool _allowFolders;

		[DefaultValue(false)]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadAllowFoldersDescr))]
		public bool AllowFolders
		{
			get { return this._allowFolders; }
			set
			{
				if (this._allowFolders != value)
				{
					this._allowFolders = value;

					this.Update();
				}
			}
		}

		private bool _hideValue;

		[ResponsiveProperty]
		[DesignerActionList]
		[DefaultValue(false)]
		[SRCategory(nameof(SRCategories.CatLayout))]
		[SRDescription(nameof(SRDescriptions.UploadHideValueDescr))]
		public bool HideValue
		{
			get { return this._hideValue; }
			set
			{
				if (this._hideValue != value)
				{
					this._hideValue = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Holds the file names reported by the client, joined with ";" (for example
		/// "a.txt;b.txt"), or text set in code; the setter keeps it from ever being null.
		/// </summary>
		private string _value = String.Empty;

		[DefaultValue("")]
		[SRCategory(nameof(SRCategories.CatAppearance))]
		[SRDescription(nameof(SRDescriptions.UploadValueDescr))]
		public virtual string Value
		{
			get { return this._value; }
			set
			{
				// Null is turned into an empty string, so assigning null while the value is
				// already empty is not a change and raises no ValueChanged.
				value = value ?? String.Empty;

				if (this._value != value)
				{
					this._value = value;

					this.Update();

					// ValueChanged is raised after Update and only for a real change, both when
					// code assigns Value and when ProcessValueChangedWebEvent writes the client
					// selection through this setter.
					OnValueChanged(EventArgs.Empty);
				}
			}
		}


		private string _fileTypes = String.Empty;

		[DefaultValue("")]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadFileTypesDescr))]
		public string AllowedFileTypes
		{
			get { return this._fileTypes; }
			set
			{
				// Null is stored as an empty string, and the text is passed unchanged to
				// config.allowedFileTypes in OnWebRender.
				value = value ?? String.Empty;

				if (this._fileTypes != value)
				{
					this._fileTypes = value;

					this.Update();
				}
			}
		}

		private CaptureMode _capture;
		[DefaultValue(CaptureMode.Default)]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadCaptureModeDescr))]
		public CaptureMode CaptureMode
		{
			get { return this._capture; }
			set
			{
				if (this._capture != value)
				{
					this._capture = value;

					this.Update();
				}
			}
		}

		private ContentAlignment _buttonPosition = ContentAlignment.MiddleRight;

		[ResponsiveProperty]
		[DesignerActionList]
		[DefaultValue(ContentAlignment.MiddleRight)]
		[SRCategory(nameof(SRCategories.CatLayout))]
		[SRDescription(nameof(SRDescriptions.UploadButtonPositionDescr))]
		public ContentAlignment ButtonPosition
		{
			get { return this._buttonPosition; }
			set
			{
				if (this._buttonPosition != value)
				{
					this._buttonPosition = value;

					this.Update();
				}
			}
		}

		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;

		[ResponsiveProperty]
		[DesignerActionList]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[Localizable(true)]
		[SRCategory(nameof(SRCategories.CatAppearance))]
		[SRDescription(nameof(SRDescriptions.UploadAlignDescr))]
		public virtual ContentAlignment TextAlign
		{
			get { return this._textAlign; }
			set
			{
				if (this._textAlign != value)
				{
					this._textAlign = value;

					this.Update();
				}
			}
		}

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
		/// Created on first write, not on first read: the Image and ImageSource getters use a
		/// null-conditional read, so reading them never allocates the settings object.
		/// </summary>
		internal ImagePropertySettings _imageSettings = null;

		internal ImagePropertySettings ImageSettings
		{
			get
			{
				if (_imageSettings == null)
				{
					_imageSettings = new ImagePropertySettings(this);
				}
				return _imageSettings;
			}
		}

		[Bindable(true)]
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory(nameof(SRCategories.CatAppearance))]
		[SRDescription(nameof(SRDescriptions.UploadIconDescr))]
		public Image Image
		{
			// Returns null while no image settings exist yet, without creating them.
			get { return _imageSettings?.Image; }
			set { this.ImageSettings.Image = value; }
		}

		[Localizable(true)]
		[RelatedImageSettings(nameof(ImageSettings))]
		[SRCategory(nameof(SRCategories.CatAppearance))]
		[SRDescription(nameof(SRDescriptions.UploadImageSourceDescr))]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		public string ImageSource
		{
			get { return _imageSettings?.ImageSource; }
			set { this.ImageSettings.ImageSource = value; }
		}

		private bool ShouldSerializeImage()
		{
			// ShouldSerialize and Reset methods are found by name by the component model; with no
			// settings object there is nothing to serialize or reset.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage()
		{
			if (_imageSettings != null)
			{
				_imageSettings.ResetImage();
			}
		}

		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource()
		{
			if (_imageSettings != null)
			{
				_imageSettings.ResetImageSource();
			}
		}

		/// <summary>
		/// Zero is the default and is sent to the client as maxFileSize like any other value.
		/// </summary>
		private int _maxFileSize = 0;

		[DefaultValue(0)]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.UploadMaxFileSizeDescr))]
		public int MaxFileSize
		{
			get
			{
				return this._maxFileSize;
			}
			set
			{
				if (_maxFileSize != value)
				{
					// Negative sizes throw; zero is accepted. This check sits inside the change
					// test, so setting -1 throws (the stored value is never negative), while
					// setting 0 when the value is already 0 skips the check and does nothing.
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException(
							"MaxFileSize",
							SR.GetString("InvalidLowBoundArgumentEx", "MaxFileSize", value, 0));
					}

					if (this._maxFileSize != value)
					{
						this._maxFileSize = value;

						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Null stands for "no message"; the getter maps it to an empty string.
		/// </summary>
		private string _invalidMessage;

		[DefaultValue("")]
		[SRCategory(nameof(SRCategories.CatBehavior))]
		[SRDescription(nameof(SRDescriptions.InvalidMessageDescr))]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Localizable(true)]
		public virtual string InvalidMessage
		{
			get
			{
				return this._invalidMessage ?? string.Empty;
			}
			set
			{
				// An empty string is stored as null, so clearing an unset message counts as no
				// change and causes no Update.
				if (value == string.Empty)
					value = null;

				if (this._invalidMessage != value)
				{
					this._invalidMessage = value;

					// A new message only triggers a render while the control is invalid; the
					// settingInvalidMessage flag makes OnWebRender include valid and
					// invalidMessage in the config.
					if (this.Invalid)
					{
						this.state[EWControlState.settingInvalidMessage] = true;

						Update();
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get
			{
				return this.state[EWControlState.invalid];
			}
			set
			{
				if (this.Invalid != value)
				{
					// The invalid state lives in the control's state flags. Each toggle also sets
					// settingInvalidMessage, so the next render sends both the flag and the
					// current message.
					this.state[EWControlState.invalid] = value;
					this.state[EWControlState.settingInvalidMessage] = true;

					Update();
				}
			}
		}


		private bool _showLoader = true;

		[DefaultValue(true)]
		[SRCategory(nameof(SRCategories.CatAppearance))]
		[SRDescription(nameof(SRDescriptions.UploadShowLoaderDescr))]
		public bool ShowLoader
		{
			get { return this._showLoader; }
			set
			{
				if (this._showLoader != value)
				{
					this._showLoader = value;

					this.Update();
				}
			}
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// Width is fixed at 200 and height comes from GetDefaultHeight.
		/// </summary>
		protected override Size DefaultSize => new Size(200, this.GetDefaultHeight());

		#endregion

		#region methods

		public void Abort()
		{
			// Sends the "abort" call to the client widget; nothing changes on the server.
			this.Call("abort");
		}

		public void UploadFiles()
		{
			// Sends the "upload" call to the client widget; the server sees the result only
			// through the later web events and ProcessRequest.
			this.Call("upload");
		}

		private string BuildErrorMessage(long[] fileSizes, string[] fileNames)
		{
			// The message starts with the localized text and adds one line per file. For names
			// ["a.png","b.png"] and sizes [5000,7000] it appends "\n a.png (5000 bytes)" and "\n
			// b.png (7000 bytes)". The loop runs over fileNames, so fileSizes must have at least
			// as many entries.
			var error = SR.GetString("UploadFileTooLargeErrorMsg");

			for (int exceeded = 0; exceeded < fileNames.Length; exceeded++)
			{
				error += $"\n {fileNames[exceeded]} ({fileSizes[exceeded]} bytes)";
			}

			return error;
		}
		#endregion

		#region IWisejControl

		string IWisejControl.AppearanceKey
		{
			// Falls back to the "upload" appearance when no AppearanceKey is set.
			get { return this.AppearanceKey ?? "upload"; }
		}

		private void ProcessValueChangedWebEvent(WisejEventArgs e)
		{
			// A null or empty file list leaves the value empty; for ["a.txt","b.txt"] the value
			// becomes "a.txt;b.txt".
			string value = "";

			// the client sends the selected files as a string[]; the value joins them in a string.
			string[] files = e.Parameters.Files;
			if (files != null && files.Length > 0)
			{
				value = String.Join(";", files);
			}
			// Assigning through the Value property, not the field, is what raises ValueChanged,
			// and only when the joined text differs from the current value.
			this.Value = value;
		}

		private void ProcessErrorWebEvent(WisejEventArgs e)
		{
			// when a client-side error occurs we receive a "fileTooLarge" type
			UploadErrorType errorType = e.Parameters.Error.error == "fileTooLarge" ? UploadErrorType.FileTooLarge : UploadErrorType.Upload;
			string[] fileNames = e.Parameters.Error.fileNames;
			long[] fileSizes = ToLongArray(e.Parameters.Error.fileSizes);
			// For FileTooLarge the client message is ignored and rebuilt from the names and sizes;
			// otherwise the client message is used, or an empty string if it is null.
			string message = errorType == UploadErrorType.FileTooLarge
				? BuildErrorMessage(fileSizes, fileNames)
				: (e.Parameters.Error.message ?? "");

			OnError(new UploadErrorEventArgs(errorType, message, fileNames, fileSizes));
		}

		private long[] ToLongArray(Array fileSizes)
		{
			// Null or empty input gives an empty array instead of null, so Error handlers always
			// get an array.
			if (fileSizes == null || fileSizes.Length == 0)
			{
				return new long[0];
			}

			long[] list = new long[fileSizes.Length];
			for (int cnt = 0; cnt < list.Length; cnt++)
			{
				// some casting issue with csharp
				list[cnt] = (long)Convert.ChangeType(fileSizes.GetValue(cnt), typeof(long));
			}
			return list;
		}

		private void ProcessProgressWebEvent(WisejEventArgs e)
		{
			var data = e.Parameters.Data;
			// A missing loaded or total value becomes 0 before the cast to long, so a report with
			// no total gives Total 0.
			OnProgress(new UploadProgressEventArgs((long)(data.loaded ?? 0), (long)(data.total ?? 0)));
		}

		private void ProcessUploadingWebEvent(WisejEventArgs e)
		{
			var data = e.Parameters.Data;
			// With no data nothing is raised and "sendFiles" is never called.
			if (data != null)
			{
				List<string> names = new List<string>();
				List<long> sizes = new List<long>();

				// Names and sizes are added in the same order, so index i in both arrays refers to
				// the same file.
				foreach (var file in data)
				{
					names.Add(file.name);
					sizes.Add(file.size);
				}
				UploadingEventArgs uploadingArgs = new UploadingEventArgs(names.ToArray(), sizes.ToArray());

				// Handlers can set Cancel on these args; the check below reads it after all
				// handlers have run.
				OnUploading(uploadingArgs);

				// only send the request if not cancelled in the event
				if (!uploadingArgs.Cancel)
				{
					this.Call("sendFiles");
				}
			}
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			// Unknown event types go to the base class, so events shared by all controls keep
			// working.
			switch (e.Type)
			{
				case "valueChanged":
					ProcessValueChangedWebEvent(e);
					break;
				case "error":
					ProcessErrorWebEvent(e);
					break;
				case "progress":
					ProcessProgressWebEvent(e);
					break;
				case "uploading":
					ProcessUploadingWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			// The base config is filled first, and the control-specific fields below are added to
			// it.
			base.OnWebRender((object)config);

			config.className = "wisej.web.Upload";
			config.text = this.Text;
			// The URL the client submits files to; a request reaching this control as a handler is
			// handled in IWisejHandler.ProcessRequest.
			config.submitURL = this.GetPostbackURL();
			config.maxFileSize = this.MaxFileSize;

			// configure the upload control
			config.folders = this.AllowFolders;
			config.multiple = this.AllowMultipleFiles;
			config.allowedFileTypes = this.AllowedFileTypes;
			config.capture = this.CaptureMode;

			config.value = this.Value;
			config.textAlign = this.TextAlign;
			config.hideValue = this.HideValue;
			config.buttonPosition = this.ButtonPosition;
			config.showLoader = this.ShowLoader;

			// icon source.
			if (_imageSettings != null)
			{
				// An icon is only sent once image settings exist, so a control that never had an
				// image sends no icon field.
				config.icon = this._imageSettings.GetSource("Icon");
			}

			// send the invalid message only when validating the control
			if (this.state[EWControlState.settingInvalidMessage])
			{
				config.valid = !this.Invalid;
				config.invalidMessage = this.InvalidMessage;
			}

			// send the events to the client only if there's a listener attached to the event.
			config.wiredEvents.Add("valueChanged(Files)", "error(Error)");
			if (this.Events[nameof(Progress)] != null)
			{
				config.wiredEvents.Add("progress(Data)");
			}
			if (this.Events[nameof(Uploading)] != null)
			{
				config.wiredEvents.Add("uploading(Data)");
			}
		}

		#endregion

		#region IWisejHandler Members

		/// <summary>
		/// Returns false indicating that the response should not be compressed.
		/// </summary>
		bool IWisejHandler.Compress => false;

		/// <summary>
		/// Invokes the server-side file upload event.
		/// </summary>
		void IWisejHandler.ProcessRequest(HttpContext context)
		{
			// A request that fails ValidateRequest returns without raising Uploaded.
			if (!this.ValidateRequest(context))
				return;

			// Handlers receive the request's posted file collection as it came in with this
			// request.
			OnUploaded(new UploadedEventArgs(context.Request.Files));
		}

		#endregion
	}
}
