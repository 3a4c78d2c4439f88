using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Implements a <see cref="UpDownBase"/> control.
	/// </summary>
	[Designer("Wisej.Web.Design.UpDownBaseDesigner, Wisej.Web.Design")]
	public abstract class UpDownBase : Control, IWisejControl
	{
		/// <summary>
		/// Last size asked for through SetBoundsCore. GetPreferredSizeCore starts from it, so an
		/// explicit width survives autosizing while the height is always recomputed.
		/// </summary>
		Size requestedSize;
		private string _invalidMessage;
		private HorizontalAlignment _textAlign;
		private bool _wrap;
		private bool _editable = true;
		private BorderStyle _borderStyle = BorderStyle.Solid;
		private bool _interceptArrowKeys = true;
		private LeftRightAlignment _upDownAlign = LeftRightAlignment.Right;

		/// <summary>
		/// Creates a new instance of the <see cref="UpDownBase"/> class with default values.
		/// </summary>
		public UpDownBase()
		{
			// used to override the Forms.Control bounds setter.
			this.requestedSize = this.Size;

			// Always use autosize behaviour in the web.
			this.AutoSize = true;

			// force an update client side
			this.SetState(States.StyleChanged, true);

			// Google guidelines say that input base controls
			// should have a fixed height and dynamic width.
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// Occurs when the AutoSize property value has changed.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnAutoSizeChangedDescr")]
		public event EventHandler AutoSizeChanged
		{
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="ReadOnly"/> property value has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnReadOnlyChangedDescr")]
		public event EventHandler ReadOnlyChanged
		{
			add { this.AddHandler("ReadOnlyChanged", value); }
			remove { this.RemoveHandler("ReadOnlyChanged", value); }
		}

		/// <summary>
		/// Occurs when the <see cref="Editable"/> property value has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnEditableChangedDescr")]
		public event EventHandler EditableChanged
		{
			add { this.AddHandler("EditableChanged", value); }
			remove { this.RemoveHandler("EditableChanged", value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="BackgroundImage"/> property changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler BackgroundImageChanged
		{
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="BackgroundImageLayout"/> property changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler BackgroundImageLayoutChanged
		{
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <summary>
		/// Raises the <see cref="ReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			((EventHandler)this.Events["ReadOnlyChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="EditableChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnEditableChanged(EventArgs e)
		{
			((EventHandler)this.Events["EditableChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:Validating" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			// Writes Invalid only when validation was cancelled or a validity change is already
			// pending. A passing validation therefore leaves an untouched control alone, yet still
			// clears a pending invalid state, so the client is told the value became valid again.
			if (e.Cancel || this.GetState(States.InvalidChanged))
			{
				// Cancel becomes Invalid, so a handler that cancels Validating marks the control
				// invalid without setting Invalid itself.
				this.Invalid = e.Cancel;
			}
		}

		#region Public methods and properties

		/// <summary>
		/// Gets or sets the background image displayed in the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		/// <summary>
		/// Gets or sets the url to a background image displayed in the control.
		/// </summary>
		/// <value>A Uri instance that represents the address of an image to use for the background of the control.</value>
		/// <example>
		/// Creates and image in the resource folder of the application.
		/// <code>
		/// control.BackgroundImageSource = MyApplication.UserResources.Images.MyImage.ImageSource
		/// </code>
		/// <para>
		/// The full path to an image hosted on a server.
		/// <code>
		/// control.BackgroundImageSource = "http://images.example/background.jpg";
		/// </code>
		/// </para>
		/// </example>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string BackgroundImageSource
		{
			get { return base.BackgroundImageSource; }
			set { base.BackgroundImageSource = value; }
		}

		/// <summary>
		/// Gets or sets the layout of the background image displayed in the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to automatically size the control to fit its contents.
		/// </summary>
		[Localizable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		/// <summary>
		/// Gets or Sets whether the control is editable or it's just read only text.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("UpDownBaseReadOnlyDescr")]
		public bool ReadOnly
		{
			get
			{
				return this.GetState(States.UpDownBaseReadOnly);
			}
			set
			{
				if (ReadOnly != value)
				{
					this.SetState(States.UpDownBaseReadOnly, value);
					this.Update();
					this.OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or Sets whether the control is editable or it's just read only text.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlEditableDescr")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Editable
		{
			get
			{
				return _editable;
			}
			set
			{
				if (_editable != value)
				{
					_editable = value;
					this.Update();
					this.OnEditableChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or set whether to allow using the browser context menu, copy paste,
		/// select from the context menu.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlEnableNativeContextMenuDescr")]
		public override bool EnableNativeContextMenu
		{
			get { return base.EnableNativeContextMenu; }
			set { base.EnableNativeContextMenu = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the border style for the control.
		/// </summary>
		[DefaultValue(BorderStyle.Solid)]
		[SRCategory("CatAppearance")]
		[SRDescription("UpDownBaseBorderStyleDescr")]
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					this.Refresh();
					this.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the message to display to the user when the contents of the control are invalid.
		/// </summary>
		/// <value>The message to display to the user when the contents of the control are invalid.The default is an empty string ("").</value>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("InvalidMessageDescr")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string InvalidMessage
		{
			get => _invalidMessage ?? "";

			set
			{
				// Empty input is stored as null, so "" and null compare equal and assigning ""
				// over an unset message raises no update. The getter maps null back to "".
				if (value == "")
					value = null;

				if (_invalidMessage != value)
				{
					_invalidMessage = value;

					// invalidate the display to reflect the new
					// message.
					if (this.Invalid)
					{
						// Without this flag OnWebRender would skip the validity block, and the
						// client would keep showing the old message.
						this.SetState(States.InvalidChanged, true);
						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the content of this control is valid and ready to be used.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get => this.GetState(States.Invalid);

			set
			{
				// update the control only when 
				// the state changes.
				if (this.Invalid != value)
				{
					this.SetState(States.Invalid, value);
					// This flag gates the valid and invalidMessage entries in OnWebRender. Setting
					// it on every change makes a return to valid reach the client as well.
					this.SetState(States.InvalidChanged, true);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the user can use 
		/// the UP ARROW and DOWN ARROW keys to select values.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("UpDownBaseInterceptArrowKeysDescr")]
		public bool InterceptArrowKeys
		{
			get
			{
				return _interceptArrowKeys;
			}
			set
			{
				if (_interceptArrowKeys != value)
				{
					_interceptArrowKeys = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum size the control can be resized to.
		/// </summary>
		public override Size MaximumSize
		{
			get { return base.MaximumSize; }
			// Height is always stored as 0, which leaves it unconstrained, because the height
			// comes from the preferred size. For example, a value of (200, 40) is kept as (200,
			// 0).
			set { base.MaximumSize = new Size(value.Width, 0); }
		}

		/// <summary>
		/// Gets or sets the minimum size the control can be resized to.
		/// </summary>
		public override Size MinimumSize
		{
			get { return base.MinimumSize; }
			// Same rule as MaximumSize: only the width limit is kept, and the height limit is
			// forced to 0.
			set { base.MinimumSize = new Size(value.Width, 0); }
		}

		#endregion

		#region Layout

		protected override Size DefaultSize
		{
			// Width defaults to 120 while the height is the computed preferred height, so a new
			// control already has the fixed height.
			get => new Size(120, GetPreferredSizeCore(Size.Empty).Height);
		}
		#endregion

		#region Misc stuff

		/// <summary>
		/// Gets or sets the alignment of the up down control on the form.
		/// </summary>
		[DefaultValue(LeftRightAlignment.Right)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("UpDownBaseAlignmentDescr")]
		public LeftRightAlignment UpDownAlign
		{
			get
			{
				return _upDownAlign;
			}
			set
			{
				if (_upDownAlign != value)
				{
					_upDownAlign = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the control's text.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("UpDownBaseTextAlignDescr")]
		public HorizontalAlignment TextAlign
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
		/// Gets or sets a value that indicates whether the value wraps
		/// around when it reaches the first or last item.
		/// </summary>
		[DefaultValue(false)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("DomainUpDownWrapDescr")]
		public bool Wrap
		{
			get
			{
				return _wrap;
			}
			set
			{
				if (_wrap != value)
				{
					_wrap = value;
					this.Update();
				}
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Returns the preferred size of the control: fixed height and dynamic width.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// Starts from the requested size rather than the current bounds, so the width the
			// caller asked for is the default result.
			Size calculatedSize = this.requestedSize;

			// fixed height, dynamic width.
			if (proposedSize.Width != Int32.MaxValue && Wisej.Web.Layout.LayoutEngine.IsWidthDynamic(this))
				calculatedSize.Width = proposedSize.Width;

			// Height always comes from the base calculation and ignores any requested height,
			// which keeps the height fixed.
			calculatedSize.Height = base.GetPreferredSizeCore(proposedSize).Height;

			return calculatedSize;
		}

		/// <summary>
		/// Performs the work of setting the specified bounds of this
		/// control.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Only the dimensions named in specified are recorded. A move that passes just X or Y
			// leaves the remembered size unchanged.
			if ((specified & BoundsSpecified.Height) != 0)
				this.requestedSize.Height = height;

			if ((specified & BoundsSpecified.Width) != 0)
				this.requestedSize.Width = width;

			// The requested size is recorded before calling base, so a layout pass triggered
			// inside base already sees the new values.
			base.SetBoundsCore(x, y, width, height, specified);
		}
		#endregion

		/// <summary>
		/// When overridden in a derived class, updates the text displayed in the spin box (also known as an up-down control). 
		/// </summary>
		protected virtual void UpdateEditText()
		{
		}

		/// <summary>
		///  Validates the text displayed in the up-down control
		/// </summary>
		protected virtual void ValidateEditText()
		{
		}

		string IWisejControl.AppearanceKey
		{
			// When no appearance key has been set, "spinner" is used.
			get => this.AppearanceKey ?? "spinner";
		}

		/// <summary>
        /// Handles the WebRender and renders the control on the client.
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender(config);

            config.className = "wisej.web.UpDownBase";
            config.editable = this.Editable;
            config.readOnly = this.ReadOnly;
            config.borderStyle = this.BorderStyle;
            config.useArrowKeys = this.InterceptArrowKeys;
            config.textAlign = this.TextAlign;
            config.upDownAlign = this.UpDownAlign;
            config.wrap = this.Wrap;

            // Validity fields are sent only while the InvalidChanged flag is set, which
            // OnValidating, Invalid and InvalidMessage raise. Other renders leave the client's
            // validation display as it is.
            if (this.GetState(States.InvalidChanged))
            {
                config.valid = !this.Invalid;
                config.invalidMessage = this.InvalidMessage;
            }
        }
	}
}
