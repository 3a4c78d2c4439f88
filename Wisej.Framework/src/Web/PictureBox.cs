using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Wisej.Base;

#nullable enable

namespace Wisej.Web
{
	/// <summary>
	/// Displays a graphic image.
	/// </summary>
	[ApiCategory("Content")]
	[ToolboxItem(true)]
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.Control), "PictureBox.bmp")]
	[DefaultBindingProperty("Image")]
	[DefaultProperty("Image")]
	[Designer("Wisej.Design.PictureBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[SRDescription(nameof(Wisej.Base.SR.DescriptionPictureBox))]
	public class PictureBox : Control, ISupportInitialize, Wisej.Core.IWisejControl, IButtonControl, IImage, ICommandSource
	{
		/// <summary>
		/// Bit flag in the control's state field used by PerformClick to detect re-entrance.
		/// </summary>
		private const ulong IS_PERFORMING_CLICK = 4;

		BorderStyle _borderStyle;
		internal ImagePropertySettings? _imageSettings;
		Size _savedSize;
		PictureBoxSizeMode _sizeMode;
		ICommand? _command;

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class.
		/// </summary>
		public PictureBox()
		{
			// A picture box takes no keyboard focus by default: it is neither a tab stop nor
			// selectable.
			TabStop = false;
			SetStyle(ControlStyles.Selectable, false);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class with the specified <see cref="Image"/> and <see cref="PictureBoxSizeMode"/>.
		/// </summary>
		/// <param name="image">An <see cref="Image"/> to display.</param>
		/// <param name="sizeMode">One of <see cref="PictureBoxSizeMode"/> values.</param>
		public PictureBox(System.Drawing.Image image, PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal)
			: this()
		{
			Image = image;
			SizeMode = sizeMode;
		}

		private string? _filter;
		/// <summary>
		/// Gets or sets the filter expression rendered on the client.
		/// </summary>
		/// <value>A string with the filter expression, or null when no filter is set.</value>
		[DefaultValue(null)]
		[SRCategory(nameof(Wisej.Base.SR.CatAppearance))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxFilterDescr))]
		public string? Filter
		{
			get
			{
				return this._filter;
			}
			set
			{
				// An empty string is stored as null, so "" and null count as the same value and do
				// not cause an extra update.
				value = value == "" ? null : value;
				if (this._filter != value)
				{
					this._filter = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class with the specified url and <see cref="PictureBoxSizeMode"/>.
		/// </summary>
		/// <param name="imageSource">The url of an image to display.</param>
		/// <param name="sizeMode">One of <see cref="PictureBoxSizeMode"/> values.</param>
		public PictureBox(string imageSource, PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal) : this()
		{
			ImageSource = imageSource;
			SizeMode = sizeMode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class with the specified location and size.
		/// </summary>
		/// <param name="location">A Point that represents the upper-left corner of the control relative to the upper-left corner of its container. </param>
		/// <param name="size">A Size that represents the width and height of the control.</param>
		public PictureBox(Point location, Size size) : this()
		{
			Location = location;
			Size = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class with the specified <see cref="Image"/>, location, size and <see cref="PictureBoxSizeMode"/>.
		/// </summary>
		/// <param name="image">An <see cref="Image"/> to display.</param>
		/// <param name="location">A Point that represents the upper-left corner of the control relative to the upper-left corner of its container. </param>
		/// <param name="size">A Size that represents the width and height of the control.</param>
		/// <param name="sizeMode">One of <see cref="PictureBoxSizeMode"/> values.</param>
		public PictureBox(Image image, Point location, Size size, PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal) : this(location, size)
		{
			Image = image;
			SizeMode = sizeMode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureBox"/> class with the specified url, location, size and <see cref="PictureBoxSizeMode"/>.
		/// </summary>
		/// <param name="imageSource">The url of an image to display.</param>
		/// <param name="location">A Point that represents the upper-left corner of the control relative to the upper-left corner of its container. </param>
		/// <param name="size">A Size that represents the width and height of the control.</param>
		/// <param name="sizeMode">One of <see cref="PictureBoxSizeMode"/> values.</param>
		public PictureBox(string imageSource, Point location, Size size, PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal) : this(location, size)
		{
			ImageSource = imageSource;
			SizeMode = sizeMode;
		}

		#region Events


		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? CausesValidationChanged
		{
			add { base.CausesValidationChanged += value; }
			remove { base.CausesValidationChanged -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? Enter
		{
			add { base.Enter += value; }
			remove { base.Enter -= value; }
		}

		/// <summary>
		/// Not supported. Specifies that the value of the <see cref="P:Wisej.Web.Control.Font" /> property has changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? FontChanged
		{
			add { base.FontChanged += value; }
			remove { base.FontChanged -= value; }
		}

		/// <summary>
		/// Not Supported. Specifies that the value of the <see cref="P:Wisej.Web.Control.ForeColor" /> property has changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? ForeColorChanged
		{
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? ImeModeChanged
		{
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler? KeyDown
		{
			add { base.KeyDown += value; }
			remove { base.KeyDown -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyPressEventHandler? KeyPress
		{
			add { base.KeyPress += value; }
			remove { base.KeyPress -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler? KeyUp
		{
			add { base.KeyUp += value; }
			remove { base.KeyUp -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? Leave
		{
			add { base.Leave += value; }
			remove { base.Leave -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? RightToLeftChanged
		{
			add { base.RightToLeftChanged += value; }
			remove { base.RightToLeftChanged -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? TabIndexChanged
		{
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <summary>
		/// Not supported. Specifies that the value of the <see cref='P:Wisej.Web.Control.Text'/> property has changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler? TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref='P:Wisej.Web.PictureBox.SizeMode'/> property value changes.
		/// </summary>
		[SRCategory(nameof(Wisej.Base.SR.CatPropertyChanged))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxOnSizeModeChangedDescr))]
		public event EventHandler SizeModeChanged
		{
			add
			{
				AddHandler(nameof(SizeModeChanged), value);
			}
			remove
			{
				RemoveHandler(nameof(SizeModeChanged), value);
			}
		}


		/// <summary>
		/// Occurs when the <see cref='P:Wisej.Web.PictureBox.Image'/> or <see cref='P:Wisej.Web.PictureBox.ImageSource'/> has loaded.
		/// </summary>
		[SRCategory(nameof(Wisej.Base.SR.CatAsynchronous))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxLoadCompletedDescr))]
		public event EventHandler? LoadCompleted
		{
			add
			{
				AddHandler(nameof(LoadCompleted), value);
			}
			remove
			{
				RemoveHandler(nameof(LoadCompleted), value);
			}
		}


		/// <summary>
		/// Raises the <see cref="SizeModeChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSizeModeChanged(System.EventArgs e)
		{
			((EventHandler)Events[nameof(SizeModeChanged)])?.Invoke(this, e);
		}


		/// <summary>
		/// Raises the <see cref="LoadCompleted"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnLoadCompleted(System.EventArgs e)
		{
			((EventHandler)Events[nameof(LoadCompleted)])?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs whenever the value of the <see cref="Command"/> property changes.
		/// </summary>
		/// <remarks>
		///	When a <see cref="Command"/> is assigned to the <see cref="Control"/>, the Control processes the events from
		/// the Command's <see cref="ICommand.CanExecuteChanged"/> event and calls the CanExecute() method
		/// to determine whether the Command should be enabled or disabled.
		/// <para>
		///	If the Command can be executed, clicking the Control executes the Command.
		///	</para>
		/// </remarks>
		[SRCategory(nameof(Wisej.Base.SR.CatPropertyChanged))]
		[SRDescription(nameof(Wisej.Base.SR.CommandChangedDescr))]
		public event EventHandler? CommandChanged
		{
			add
			{
				AddHandler(nameof(CommandChanged), value);
			}
			remove
			{
				RemoveHandler(nameof(CommandChanged), value);
			}
		}

		/// <summary>
		/// Raises the <see cref="CommandChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCommandChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(CommandChanged)])?.Invoke(this, e);
		}

		#endregion

		#region Overrides


		/// <summary>
		/// Raises the Click event and performs the <see cref="PictureBox.Command"/>, if applicable.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(EventArgs e)
		{
			((EventHandler)Events[nameof(Click)])?.Invoke(this, e);

			if (Command != null)
			{
				// The assignment is intentional: Enabled is refreshed from CanExecute on every
				// click, and the command runs only when that result is true.
				if (this.Enabled = CommandManager.CanExecuteCommand(this))
					CommandManager.ExecuteCommand(this);
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoSize
		{
			// Always reports false and ignores assignment; automatic sizing is handled through
			// SizeMode.AutoSize instead.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets or sets the border style of the control.
		/// </summary>
		/// <value>One of the <see cref="BorderStyle"/> values.</value>
		[DefaultValue(BorderStyle.None)]
		[SRCategory(nameof(Wisej.Base.SR.CatAppearance))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxBorderStyleDescr))]
		public BorderStyle BorderStyle
		{
			get
			{
				return this._borderStyle;
			}
			set
			{
				if (this._borderStyle != value)
				{
					this._borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool CausesValidation
		{
			get { return base.CausesValidation; }
			set { base.CausesValidation = value; }
		}


		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				return new Size(100, 100);
			}
		}

		/// <summary>
		/// Gets or set the font of the text displayed by the control. Not supported.
		/// </summary>
		/// <value>The <see cref="T:System.Drawing.Font"/> to apply to the text displayed by the control.</value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
			}
		}


		/// <summary>
		/// Gets the value of the ImageSettings property.
		/// </summary>
		internal virtual ImagePropertySettings ImageSettings
		{
			get
			{
				// Created lazily; members that only read use _imageSettings directly so that
				// reading never allocates the settings object.
				if (this._imageSettings == null)
				{
					this._imageSettings = new ImagePropertySettings(this);
				}
				return this._imageSettings;
			}
		}

		/// <summary>
		/// Gets the <see cref='T:System.Drawing.Image' /> to display.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory(nameof(Wisej.Base.SR.CatAppearance))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxImageDescr))]
		public Image? Image
		{
			get
			{
				return this._imageSettings?.Image;
			}
			set
			{
				// Every assignment, even of the same image, rechecks whether the image must be
				// drawn on the server.
				if (this.UnsupportedImage != null && this.UnsupportedImage == this.Image)
					this.UnsupportedImage = null;
				ImageSettings.Image = value;
				this.EnableImagePaintIfNecessary();
			}
		}

		/// <summary>
		/// Gets or sets the url of the image to display.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(Wisej.Base.SR.CatAppearance))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxImageLocationDescr))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string? ImageSource
		{
			get
			{
				return this._imageSettings?.ImageSource;
			}
			set
			{
				if (this.UnsupportedImage != null && this.UnsupportedImage == this.Image)
					this.UnsupportedImage = null;
				ImageSettings.ImageSource = value;
				this.EnableImagePaintIfNecessary();
			}
		}

		private bool ShouldSerializeImage()
		{
			return (this._imageSettings != null && this._imageSettings.ShouldSerializeImage());
		}

		private void ResetImage()
		{
			if (this._imageSettings != null)
			{
				this._imageSettings.ResetImage();
			}
		}

		private bool ShouldSerializeImageSource()
		{
			return (this._imageSettings != null && this._imageSettings.ShouldSerializeImageSource());
		}

		private void ResetImageSource()
		{
			if (this._imageSettings != null)
			{
				this._imageSettings.ResetImageSource();
			}
		}


		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			set
			{
				base.RightToLeft = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how an image is positioned within a Wisej.PictureBox.
		/// </summary>
		[ResponsiveProperty]
		[DefaultValue(PictureBoxSizeMode.Normal)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxSizeModeDescr))]
		public PictureBoxSizeMode SizeMode
		{
			get
			{
				return this._sizeMode;
			}
			set
			{
				if (this._sizeMode != value)
				{
					// Entering AutoSize remembers the current size so that leaving AutoSize can
					// restore it; the size is then kept at least 1x1.
					if (value == PictureBoxSizeMode.AutoSize)
					{
						this._savedSize = Size;
						Width = System.Math.Max(1, Width);
						Height = System.Math.Max(1, Height);
					}
					else if (this._sizeMode == PictureBoxSizeMode.AutoSize && !this._savedSize.IsEmpty)
					{
						Size = _savedSize;
						Update("width");
						Update("height");
					}

					// The mode is stored only after the size work above, so SetBoundsCore still
					// sees the old mode while the size is restored.
					this._sizeMode = value;
					Update();

					OnSizeModeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int TabIndex
		{
			get
			{
				return base.TabIndex;
			}
			set
			{
				base.TabIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can tab to the PictureBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can focus to the PictureBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get
			{
				return base.Focusable;
			}
			set
			{
				base.Focusable = value;
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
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
		/// Gets or sets the command associated with this control.
		/// </summary>
		/// <value>
		/// An instance of a class that implements the <see cref="ICommand"/> interface
		/// that defines the command to execute when the PictureBox is clicked or
		/// null if no command is associated with this control.
		/// </value>
		[Bindable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(Wisej.Base.SR.CatAction))]
		[SRDescription(nameof(Wisej.Base.SR.CommandDescr))]
		public ICommand? Command
		{
			get { return this._command; }
			set
			{
				if (this._command != value)
				{
					// Detaches from the previous command before switching, so a replaced command
					// no longer toggles this control's Enabled state.
					if (this._command != null)
						this._command.CanExecuteChanged -= this.Command_CanExecuteChanged;

					this._command = value;

					if (this._command != null)
						this._command.CanExecuteChanged += this.Command_CanExecuteChanged;

					OnCommandChanged(EventArgs.Empty);

					// Registers on every change, including when the command is set to null.
					Application.CommandManager.RegisterCommandSource(this);
				}

				// Runs even when the same command is assigned again, so reassigning re-evaluates
				// the enabled state.
				if (this._command != null)
					this.Enabled = CommandManager.CanExecuteCommand(this);
			}
		}

		/// <summary>
		/// Updates the enabled state of the control when the <see cref="Command"/>
		/// reports a change in its ability to execute.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Command_CanExecuteChanged(object? sender, EventArgs e)
		{
			if (this._command != null)
				this.Enabled = CommandManager.CanExecuteCommand(this);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases the unmanaged resources used by the Wisej.PictureBox and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to releases only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (disposing)
				{
					// The Image property's object is left for its owner to dispose; only a
					// downloaded image is released here.
					if (this.UnsupportedImage != null && this.UnsupportedImage != this.Image)
					{
						this.UnsupportedImage.Dispose();
					}
					this.UnsupportedImage = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Loads and displays an image at the specified path on the server.
		/// </summary>
		/// <param name="url">The url to load the image from.</param>
		[SRCategory(nameof(Wisej.Base.SR.CatAsynchronous))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxLoad1Descr))]
		public void Load(string url)
		{
			ImageSource = url;
		}

		/// <summary>
		/// Loads and displays an image asynchronously.
		/// </summary>
		/// <param name="url"></param>
		[SRCategory(nameof(Wisej.Base.SR.CatAsynchronous))]
		[SRDescription(nameof(Wisej.Base.SR.PictureBoxLoadAsync1Descr))]
		public void LoadAsync(string url)
		{
			ImageSource = url;
		}

		/// <summary>
		/// Implements ISupportInitialize.BeginInit.
		/// </summary>
		void ISupportInitialize.BeginInit() { }

		/// <summary>
		/// Implements ISupportInitialize.EndInit.
		/// </summary>
		void ISupportInitialize.EndInit() { }

		/// <summary>
		/// Keeps the size of the <see cref="PictureBox" /> at least 1x1 when <see cref='P:Wisej.Web.PictureBox.SizeMode'/> is set to <see cref='F:Wisej.Web.PictureBoxSizeMode.AutoSize'/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// In AutoSize mode a requested width or height of zero or less becomes 1, so the
			// control never collapses to nothing.
			if (this.SizeMode == PictureBoxSizeMode.AutoSize)
			{
				width = System.Math.Max(1, width);
				height = System.Math.Max(1, height);
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:Wisej.Web.PictureBox" />.
		/// </summary>
		/// <returns>A String that represents the current PictureBox.</returns>
		public override string ToString()
		{
			return base.ToString() + ", SizeMode: " + SizeMode.ToString("G");
		}

		/// <summary>
		/// Holds the current image to draw for formats not supported by the browsers.
		/// </summary>
		private Image? UnsupportedImage { get; set; }

		/// <summary>
		/// Draws the current image.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PictureBox_Paint(object? sender, PaintEventArgs e)
		{
			var g = e.Graphics;
			var bounds = this.DisplayRectangle;
			var image = this.UnsupportedImage;

			if (image == null)
				return;

			switch (SizeMode)
			{
				case PictureBoxSizeMode.StretchImage:
					g.DrawImage(image, bounds);
					break;

				case PictureBoxSizeMode.CenterImage:
					// Centers the unscaled image; when the image is larger than the bounds the
					// offsets become negative and the image is clipped evenly on both sides.
					// Example: a 60-pixel image in a 100-pixel box starts at 20.
					bounds.X = (bounds.Width - image.Width) / 2;
					bounds.Y = (bounds.Height - image.Height) / 2;
					g.DrawImageUnscaled(image, bounds);
					break;

				case PictureBoxSizeMode.Normal:
				case PictureBoxSizeMode.AutoSize:
					g.DrawImageUnscaled(image, bounds);
					break;

				case PictureBoxSizeMode.Zoom:
					var size = image.Size;
					var clientRect = this.ClientRectangle;
					// Zoom uses the smaller of the two scale ratios so the whole image fits.
					// Example: a 200x100 image in a 100x100 client gives min(0.5, 1.0) = 0.5,
					// drawn 100x50 at Y = 25.
					var resizeRatio = System.Math.Min((float)clientRect.Width / (float)size.Width, (float)clientRect.Height / (float)size.Height);
					bounds.Width = (int)(size.Width * resizeRatio);
					bounds.Height = (int)(size.Height * resizeRatio);
					bounds.X = (clientRect.Width - bounds.Width) / 2;
					bounds.Y = (clientRect.Height - bounds.Height) / 2;
					g.DrawImage(image, bounds);
					break;

				case PictureBoxSizeMode.Cover:
					var imgSize = image.Size;
					// Cover keeps the aspect ratio by deriving one side from the other. Example: a
					// 100x200 portrait image in a 300x100 landscape box gets height 300 * 2.0 =
					// 600; otherwise, for a 200x100 image in a 100x100 box, the width becomes 100
					// * 2.0 = 200.
					if ((float)imgSize.Width / (float)imgSize.Height < (float)bounds.Width / (float)bounds.Height)
					{
						var ratioY = (float)imgSize.Height / (float)imgSize.Width;
						bounds.Height = (int)(bounds.Width * ratioY);
					}
					else
					{
						var ratioX = (float)imgSize.Width / (float)imgSize.Height;
						bounds.Width = (int)(bounds.Height * ratioX);
					}
					g.DrawImage(image, bounds);
					break;
			}
		}

		/// <summary>
		/// Sets up the Paint event to draw file formats not supported by the browsers.
		/// Releases the current image if custom drawn, resets the <see cref="UnsupportedImage"/>.
		/// </summary>
		private void EnableImagePaintIfNecessary()
		{
			// Unhooks the paint handler first so that the handler is attached at most once and
			// stays attached only while a server-drawn image exists; it is re-added at the end
			// only when UnsupportedImage is set.
			this.Paint -= this.PictureBox_Paint;

			// The image taken from the Image property belongs to the caller, so it is disposed
			// only when UnsupportedImage is a separate image this control downloaded itself.
			if (this.UnsupportedImage != this.Image)
				this.UnsupportedImage?.Dispose();

			this.UnsupportedImage = null;

			// An assigned Image takes priority over ImageSource; the URL is only fetched when no
			// Image needs server drawing and the URL's extension is one of the listed TIFF or
			// metafile extensions.
			if (this.Image != null && ShouldPaint(this.Image.RawFormat))
				this.UnsupportedImage = this.Image;
			else if (!string.IsNullOrEmpty(this.ImageSource) && ShouldPaint(this.ImageSource))
			{
				// Any failure to resolve, download or decode the image is swallowed, leaving
				// UnsupportedImage null so the control falls back to rendering the source on the
				// client.
				try
				{
					if (Uri.TryCreate(this.ImageSource, UriKind.RelativeOrAbsolute, out var uri))
					{
						// A relative source such as "images/a.tif" is resolved against the
						// application's startup URL so the server can download it; if the startup
						// URL is not absolute, the relative URI is passed on unchanged.
						if (!uri.IsAbsoluteUri && Uri.TryCreate(Application.StartupUrl, UriKind.Absolute, out var serverUri))
							Uri.TryCreate(serverUri, uri, out uri);

						using (var client = new WebClient())
						{
							var source = uri.ToString();
							// The extension only suggests the format, so the decoded RawFormat is
							// checked again; an image that turns out to be browser-displayable is
							// disposed and left to the client.
							var image = Image.FromStream(client.OpenRead(source));
							if (image != null && ShouldPaint(image.RawFormat))
								this.UnsupportedImage = image;
							else
								image?.Dispose();
						}
					}
				}
				catch
				{
				}
			}

			if (this.UnsupportedImage != null)
				this.Paint += this.PictureBox_Paint;
		}

		/// <summary>
		/// Determines whether the file type is supported by the client or we have to custom draw it.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private bool ShouldPaint(string fileName)
		{
			// Comparison is by lower-cased extension, so ".TIF" and ".tif" both match; a path with
			// no extension yields false.
			var ext = System.IO.Path.GetExtension(fileName).ToLower();
			if (ext == ".tif" || ext == ".tiff" || ext == ".wmf" || ext == ".emf")
				return true;
			return false;
		}

		/// <summary>
		/// Determines whether the file type is supported by the client or we have to custom draw it.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		private bool ShouldPaint(System.Drawing.Imaging.ImageFormat format)
		{
			// Only TIFF and the two metafile formats are drawn on the server; all other formats
			// are left to the browser.
			return format.Equals(System.Drawing.Imaging.ImageFormat.Tiff) ||
				format.Equals(System.Drawing.Imaging.ImageFormat.Emf) ||
				format.Equals(System.Drawing.Imaging.ImageFormat.Wmf);
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		int IImage.ImageIndex { get { return -1; } set { } }

		/// <summary>
		/// Not supported.
		/// </summary>
		string IImage.ImageKey { get { return null!; } set { } }

		/// <summary>
		/// Not supported.
		/// </summary>
		ContentAlignment IImage.ImageAlign { get { return ContentAlignment.MiddleLeft; } set { } }

		/// <summary>
		/// Not supported.
		/// </summary>
		ImageList IImage.ImageList { get { return null!; } set { } }

		#endregion

		#region IButtonControl Implementation


		DialogResult _dialogResult;

		/// <summary>
		/// Not supported.
		/// </summary>
		[DefaultValue(DialogResult.None)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.ButtonDialogResultDescr))]
		public virtual DialogResult DialogResult
		{
			get { return this._dialogResult; }
			set { this._dialogResult = value; }
		}

		/// <summary>
		/// Implements the IButtonControl interface.
		/// </summary>
		public virtual void PerformClick()
		{
			// Guards against re-entrance: a click handler or command that calls PerformClick again
			// returns at once instead of recursing.
			if (this.state[IS_PERFORMING_CLICK])
				return;

			this.state[IS_PERFORMING_CLICK] = true;

			try
			{
				this.OnClick(EventArgs.Empty);
			}
			finally
			{
				// Cleared in finally so an exception thrown by a click handler does not leave the
				// control unable to be clicked.
				this.state[IS_PERFORMING_CLICK] = false;
			}
		}

		#endregion

		#region IWisejControl Support

		/// <summary>
		/// Handles the "resize" event from the client.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessResizeWebEvent(Wisej.Core.WisejEventArgs e)
		{
			// Only in AutoSize mode does the client-reported natural image size become the
			// control's size; other modes ignore this event.
			if (this.SizeMode == PictureBoxSizeMode.AutoSize)
			{
				var size = e.Parameters.Size;

				if (size != null)
					this.Size = new System.Drawing.Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
			}

		}

		#endregion

		#region Wijit Implementation

		/// <summary>
		/// Template for the PictureBox control.
		/// </summary>
		string Wisej.Core.IWisejControl.AppearanceKey => this.AppearanceKey ?? "picturebox";

		/// <summary>
		/// Sets the default metrics provided by the theme.
		/// </summary>
		/// <param name="metrics"></param>
		void Wisej.Core.IWisejControl.SetDesignMetrics(dynamic metrics)
		{
			if (metrics != null)
			{
				// Theme metrics size the control only in AutoSize mode and only when neither
				// dimension is controlled by the layout engine; zero or missing metrics leave the
				// size alone.
				if (this.SizeMode == PictureBoxSizeMode.AutoSize && !Wisej.Web.Layout.LayoutEngine.IsHeightDynamic(this) && !Wisej.Web.Layout.LayoutEngine.IsWidthDynamic(this))
				{
					int w = metrics.width ?? 0;
					int h = metrics.height ?? 0;
					if (w > 0 && h > 0)
					{
						this.Width = w;
						this.Height = h;
					}
				}
			}
		}

		/// <summary>
		/// Handles the events sent by the client.
		/// </summary>
		/// <param name="e">An object of type <see cref="Wisej.Core.WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(Wisej.Core.WisejEventArgs e)
		{
			switch (e.Type)
			{
				// Raised by the client once the image has finished loading.
				case "loaded":
					this.OnLoadCompleted(EventArgs.Empty);
					break;

				case "tap":
					OnTap(EventArgs.Empty);
					break;

				case "execute":
					PerformClick();
					break;

				case "resize":
					this.ProcessResizeWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Called before the control is rendered, sets the properties on the
		/// client-side control.
		/// </summary>
		/// <param name="config">Configuration object</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.PictureBox";
			config.filter = this.Filter;
			config.padding = this.Padding;
			config.sizeMode = this.SizeMode;
			config.borderStyle = this.BorderStyle;

			// The "loaded" event is wired only when a LoadCompleted handler exists, avoiding a
			// round trip per image load otherwise.
			if (this.Events[nameof(this.LoadCompleted)] != null)
				config.wiredEvents.Add("loaded");

			// The client sends resize events only while AutoSize is active, matching the check in
			// ProcessResizeWebEvent.
			if (this.SizeMode == PictureBoxSizeMode.AutoSize)
				config.wiredEvents.Add("resize(Size)");

			// When the image is drawn on the server, no source is sent, so the browser never tries
			// to display a format it cannot show.
			if (this._imageSettings != null && this.UnsupportedImage == null)
				config.source = this._imageSettings.GetSource(nameof(Image));

			// "execute" is always wired so that client-side execution reaches PerformClick and the
			// attached command.
			config.wiredEvents.Add("execute");
		}

		#endregion

	}
}
