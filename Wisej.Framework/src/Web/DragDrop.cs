using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Holds the state of the single drag-and-drop operation in progress. It renders that state to
	/// the browser and receives files dropped from the desktop through its postback handler.
	/// </summary>
	internal class DragDrop : Component, IWisejComponent, IWisejHandler {

		private DragDrop() {
		}

		#region Static Methods

		internal static DragDrop Instance {
			// Returns the DragDrop already registered with the component manager. Only if none is
			// found is a new one created, so callers share one instance.
			get => (DragDrop)ComponentManager.FindComponent(o => {
				return o is DragDrop;
			}) ?? new DragDrop();
		}

		#endregion

		#region Components

		/// <summary>
		/// Gets the source control of the drag-drop action. 
		/// </summary>
		/// <value>A reference to the control initiating the drag-drop action.</value>
		public Control DropSource {
			get => _dropSource;
			private set {
				// Update is only pushed when the source actually changes. Assigning the same
				// control again sends nothing to the client.
				if (_dropSource != value) {
					_dropSource = value;
					Update();
				}
			} 
		}

		/// <summary>
		/// Gets or sets the component where the dragged item is dropped.
		/// </summary>
		public IWisejComponent DropTarget {
			get => _dropTarget;
			set => _dropTarget = value;
		}

		/// <summary>
		/// Gets or sets the original target component of a drag-drop action.
		/// This component is assigned the first time a user starts a drag-drop,
		/// remaining unchanged during additional events until completion.
		/// </summary>
		public object OriginalTarget {
			get => _originalTarget;
			set => _originalTarget = value;
		}

		/// <summary>
		/// Gets or sets the image of the drag drop ghost image.
		/// </summary>
		/// <value>The image of the drag drop ghost image.</value>
		[PostbackProperty]
		public System.Drawing.Image Image {
			get => _imageSettings?.Image;
			set => ImageSettings.Image = value;
		}

		/// <summary>
		/// Gets or sets the source of the drag drop ghost image.
		/// </summary>
		/// <value>The main source URL of the drag drop ghost image.</value>
		public string ImageSource {
			get => _imageSettings?.ImageSource;
			set => ImageSettings.ImageSource = value;
		}

		/// <summary>
		/// Gets or sets the size of the ghost image when it is an <see cref="ImageSource"/>.
		/// </summary>
		/// <value>The value with the width and height of the image.</value>
		public Size ImageSize {
			get => _imageSettings?.ImageSize ?? Size.Empty;
			set => ImageSettings.ImageSize = value;
		}

		/// <summary>
		/// Gets the ImagePropertySettings.
		/// </summary>
		internal ImagePropertySettings ImageSettings {
			get {
				if (_imageSettings == null) {
					// Created on first write so that reading image properties on an operation
					// without a ghost image allocates nothing.
					_imageSettings = new ImagePropertySettings(this);
				}
				return _imageSettings;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the data being dragged.
		/// </summary>
		/// <value>The data that is associated with this drag-and-drop operation. By default, the value of this property is <see langword="null"/>.</value>
		public object Data {
			get => _data;
			set {
				if (_data != value) {
					_data = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the data for a drag action initiated from the
		/// browser client.
		/// </summary>
		public object ClientData {
			get => _clientData;
			set {
				if (_clientData != value) {
					_clientData = value;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the drop effects that are possible for a particular <see cref="BeginDragDrop(Control, object, DragDropEffects)"/>.
		/// </summary>
		public DragDropEffects AllowedEffects {
			get => _allowedEffects;
			set {
				_allowedEffects = value;
				Update();
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the drag action represents a move, copy, or a move and copy drag-and-drop action.
		/// </summary>
		public DragAction DragAction {
			get => _dragAction;
			set {
				_dragAction = value;
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the target drop effect in a drag-and-drop operation.
		/// </summary>
		public DragDropEffects DropEffect {
			get => _dropEffect;
			set {
				_dropEffect = value;
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the allowed file types.
		/// <para/>Only used when the <see cref="DropSource"/> is <see langword="null"/>.
		/// </summary>
		public string AllowedFileTypes {
			get => _fileTypes ?? string.Empty;
			set {
				// An empty string is stored as null, so "" and null count as the same value and
				// never cause a redundant Update.
				if (value == string.Empty) {
					value = null;
				}

				if (_fileTypes != value) {
					_fileTypes = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum file size.
		/// <para/>Only used when the <see cref="DropSource"/> is <see langword="null"/>.
		/// </summary>
		public int MaxFileSize {
			get => _maxFileSize;
			set {
				if (_maxFileSize != value) {
					_maxFileSize = value;

					Update();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Updates the itself in the target client application. This method is called when any of the components of the object change. 
		/// </summary>
		public override void Update() {
			base.Update();

			var js = (IWisejComponent)this;
			// Once the component has been rendered, the saved base configuration replaces the
			// current one. The next render then starts from the original state rather than from
			// the previous operation's values.
			if (!js.IsNew) {
				js.Configuration = __baseConfig;
			}
		}

		/// <summary>
		/// Called by a control to initiate a drag-and-drop operation.
		/// </summary>
		/// <param name="source">The <see cref="Control"/> that initiates the drag-and-drop operation.</param>
		/// <param name="data">The data to associate with this drag-and-drop operation. This argument is required for all drag-and-drop operations.</param>
		/// <param name="allowedEffects">One of the <see cref="DragDropEffects"/> values.</param>
		public void BeginDragDrop(Control source, object data, DragDropEffects allowedEffects) {

			// Clears any previous operation first. This also runs when source is null, so a failed
			// call still leaves the state reset.
			EndDragDrop();

			if (source == null)
				throw new ArgumentNullException("source");

			// Data is set before DropSource because the DropSource setter calls Update, which then
			// sees the new data.
			Data = data;
			DropSource = source;
			AllowedEffects = allowedEffects;
		}
		
		/// <summary>
		/// Called by a control to initiate a drag-and-drop operation
		/// to/from the browser client.
		/// </summary>
		/// <param name="source">The <see cref="Control"/> that initiates the drag-and-drop operation.</param>
		/// <param name="data">The data to associate with this drag-and-drop operation. This argument is required for all drag-and-drop operations.</param>
		/// <param name="allowedEffects">One of the <see cref="DragDropEffects"/> values.</param>
		public void BeginBrowserDragDrop(Control source, object data, DragDropEffects allowedEffects) {

			EndDragDrop();

			if (source == null)
				throw new ArgumentNullException("source");

			// Browser drags keep their payload in ClientData. OnWebRender sends that payload to
			// the client, while Data stays server-side.
			ClientData = data;
			DropSource = source;
			AllowedEffects = allowedEffects;
		}
		
		/// <summary>
		/// Called by a control to clear itself after a drag-and-drop operation.
		/// </summary>
		public void EndDragDrop() {
			// reset.
			DropSource = null;
			// DropTarget, OriginalTarget, Data and ClientData have plain setters and trigger no
			// Update. The property resets that follow do trigger one each.
			DropTarget = null;
			OriginalTarget = null;
			Data = null;
			ClientData = null;
			MaxFileSize = 0;
			Image = null;
			ImageSource = null;
			AllowedFileTypes = "";
			DropEffect = DragDropEffects.None;
			AllowedEffects = DragDropEffects.None;
		}

		/// <summary>
		/// Raises the <see cref="WebEvent"/> in response to a new event.
		/// </summary>
		/// <param name="e">The arguments of the event.</param>
		protected override void OnWebEvent(WisejEventArgs e) {

			base.OnWebEvent(e);
		}

		/// <summary>
		/// Renders the control configuration to the configuration object.
		/// </summary>
		/// <param name="config">The JSON object containing the current state of the control on the server.</param>
		protected override void OnWebRender(dynamic config) {

			base.OnWebRender((object)config);

			config.className = "wisej.web.DragDrop";

			// send the postback url.
			config.submitURL = ((IWisejHandler)this).GetPostbackURL();

			// clone the base configuration before we apply
			// the component changes to it.
			if (__baseConfig == null) {
				// Captured only on the first render, before drag state is applied. This is the
				// snapshot that Update restores.
				__baseConfig = config.Clone();
			}

			config.dropSource = ((IWisejComponent)DropSource)?.Id;
			config.dropTarget = DropTarget?.Id;

			// other properties.
			config.dragAction = DragAction;
			config.allowedEffects = (int)AllowedEffects;
			config.dropEffect = (int)DropEffect;
			config.maxFileSize = MaxFileSize;
			config.allowedFileTypes = AllowedFileTypes;

			// With no image source, empty values are sent explicitly so that a ghost image from an
			// earlier operation is cleared on the client.
			var imageSource = _imageSettings?.GetSource("Image");
			if (imageSource != null) {
				config.image = imageSource;
				config.imageSize = _imageSettings.GetImageSize();
			} else {
				config.image = string.Empty;
				config.imageSize = Size.Empty;
			}

			// always reset dragging data.
			config.dragData = null;
			config.dragDataType = null;

			// is it a browser client drag-drop?
			if (ClientData is IDataObject wdo) {

				// Only the first format is sent. For example, if the formats are ["Text", "Html"],
				// only the "Text" data reaches the browser.
				var formats = wdo.GetFormats(false);
				if (formats.Length > 0) {
					config.dragDataType = formats[0];
					config.dragData = wdo.GetData(formats[0]);
				}
			}
		}

		#endregion

		#region Properties - Private

		private Control _dropSource;
		private IWisejComponent _dropTarget;
		private object _originalTarget;
		internal ImagePropertySettings _imageSettings;
		private object _data;
		private object _clientData;
		private DragDropEffects _allowedEffects;
		private DragAction _dragAction;
		private DragDropEffects _dropEffect;
		private string _fileTypes;
		private int _maxFileSize;

		private object __baseConfig;

		#endregion

		#region IWisejHandler

		/// <see cref="IWisejHandler.Compress"/>
		bool IWisejHandler.Compress { get => false; }

		/// <summary>
		/// Processes the http request.
		/// </summary>
		/// <param name="context">The <see cref="HttpContext"/> for the current request.</param>
		void IWisejHandler.ProcessRequest(HttpContext context) {

			// requires a drop target.
			if (DropTarget == null)
				return;

			// requires a request context.
			if (context.Request == null)
				return;

			// validate the request.
			if (((IWisejHandler)this).ValidateRequest(context) == false)
				return;

			// request must be multi-part.
			var files = context.Request.Files;
			// If the request carries no file collection, Data becomes an empty DataObject and no
			// drop event is raised.
			if (files == null) {
				// no files.
				this.Data = new DataObject();
				return;
			}

			// get the drop location.
			var location = GetLocation(context.Request["loc"]);

			// create a drag-drop string array with the full
			// file path of each file being dropped.
			var fileNames = new string[files.Count];
			for (int i = 0; i < fileNames.Length; i++) {
				fileNames[i] = files[i].FileName;
			}

			// create a DataObject and wrap the files
			// into it like windows does.
			var data = new DataObject();
			// Data is stored both as the raw file collection and as a name array in the FileDrop
			// format, so handlers can read either one.
			data.SetData(DataFormats.Files, files);
			data.SetData(DataFormats.FileDrop, fileNames);

			// assign it to the drag-drop object.
			this.Data = data;

			// Data is only available while the nativedrop event is raised. The finally block
			// clears it even if a handler throws.
			try {
				// assign the drop location.
				Application.TheApp.MousePosition = location;

				// raise the drop event on the drop target.
				var args = new WisejEventArgs(DropTarget, "nativedrop", null);
				((IWisejComponent)Application.TheApp).Event(args);
			} finally {
				this.Data = null;
			}
		}

		/// <summary>
		/// Parses "x,y" into a point. For example, "120,45" becomes (120, 45). A null or empty
		/// string, or one without exactly two parts, gives Point.Empty, and a part that fails to
		/// parse becomes 0.
		/// </summary>
		private static Point GetLocation(string value) {

			Point location = Point.Empty;

			if (!string.IsNullOrEmpty(value)) {
				var coords = value.Split(',');
				if (coords.Length == 2) {
					int.TryParse(coords[0], out var x);
					int.TryParse(coords[1], out var y);
					location = new Point(x, y);
				}
			}

			return location;
		}

		#endregion
	}
}
