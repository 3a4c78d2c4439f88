namespace Wisej.Web
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using Wisej.Base;
	using Wisej.Core;

	/// <summary>
	/// Represents a <see cref="CheckBox">CheckBox</see> that can be switched on or off.
	/// </summary>
	[DefaultBindingProperty("CheckState")]
	[DefaultEvent("CheckedChanged")]
	[DefaultProperty("Checked")]
	[ToolboxItem(true)]
	[ApiCategory("Buttons")]
	[SRDescription("DescriptionCheckBox")]
	[Designer("Wisej.Design.RadioButtonDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.Control), "CheckBox.bmp")]
	public class CheckBox : ButtonBase, IWisejControl, IReadOnly, IValidation
	{
		ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;
		Appearance _appearance;
		Color _checkedForeColor;
		string _invalidMessage;

		/// <summary>
		///	Initializes a new instance of the <see cref="CheckBox"/> class.
		/// </summary>
		public CheckBox()
		{
			this.AutoSize = true;
			// The AutoCheck bit is set directly here, so AutoCheck starts as true to match its
			// DefaultValue.
			this.buttonState[ButtonBase.CheckButtonStates.AutoCheckStateSet] = true;
			this.TextAlign = ContentAlignment.MiddleLeft;
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox"/> class with the specified caption and on checkedchanged event handler.
		/// </summary>
		/// <param name="text">The caption of the control.</param>
		/// <param name="onCheckedChanged">The event handler for the CheckedChanged event.</param>
		public CheckBox(string text, Action<object, EventArgs> onCheckedChanged = null)
			: this()
		{
			this.Text = text;
			if (onCheckedChanged != null)
			{
				this.CheckedChanged += new EventHandler(onCheckedChanged);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox"/> class with the specified caption, location, size, and on checkedchanged event handler.
		/// </summary>
		/// <param name="text">The caption of the control.</param>
		/// <param name="location">The location of the control.</param>
		/// <param name="size">The size of the control.</param>
		/// <param name="onCheckedChanged">The event handler for the CheckedChanged event.</param>
		public CheckBox(string text, Point location, Size size, Action<object, EventArgs> onCheckedChanged = null)
			: this(text, onCheckedChanged)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Occurs when the value of the Appearance property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("CheckBoxOnAppearanceChangedDescr")]
		public event EventHandler AppearanceChanged
		{
			add { this.AddHandler("AppearanceChanged", value); }
			remove { this.RemoveHandler("AppearanceChanged", value); }
		}

		/// <summary>
		/// Occurs when the value of the Checked property changes.
		/// </summary>
		[SRDescription("CheckBoxOnCheckedChangedDescr")]
		public event EventHandler CheckedChanged
		{
			add { this.AddHandler("CheckedChanged", value); }
			remove { this.RemoveHandler("CheckedChanged", value); }
		}

		/// <summary>
		/// Occurs when the value of the CheckState property changes.
		/// </summary>
		[SRDescription("CheckBoxOnCheckStateChangedDescr")]
		public event EventHandler CheckStateChanged
		{
			add { this.AddHandler("CheckStateChanged", value); }
			remove { this.RemoveHandler("CheckStateChanged", value); }
		}

		/// <summary>
		/// Occurs when the value of the ReadOnly property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnReadOnlyChangedDescr")]
		public event EventHandler ReadOnlyChanged
		{
			add { this.AddHandler("ReadOnlyChanged", value); }
			remove { this.RemoveHandler("ReadOnlyChanged", value); }
		}

		/// <summary>
		/// Raises the AppearanceChanged event.
		/// </summary>
		/// <param name="e">The data for the event.</param>
		protected virtual void OnAppearanceChanged(EventArgs e)
		{
			((EventHandler)Events["AppearanceChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the CheckedChanged event.
		/// </summary>
		/// <param name="e">The data for the event.</param>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			((EventHandler)Events["CheckedChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the CheckStateChanged event.
		/// </summary>
		/// <param name="e">The data for the event.</param>
		protected virtual void OnCheckStateChanged(EventArgs e)
		{
			((EventHandler)Events["CheckStateChanged"])?.Invoke(this, e);
		}

		/// <summary>
		///  Raises the Validating event.
		/// </summary>
		/// <param name="e">A System.ComponentModel.CancelEventArgs that contains the event data.</param>
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);

			// Invalid is changed only when validation was cancelled or the control has already
			// been validated. This keeps a first successful validation from marking the control as
			// validated and sending a valid flag it never showed.
			if (e.Cancel || this.state[StateValidated])
				this.Invalid = e.Cancel;
		}

		/// <summary>
		/// Raises the ReadOnlyChanged event.
		/// </summary>
		/// <param name="e">The data for the event.</param>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			((EventHandler)Events["ReadOnlyChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the Click event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnClick(EventArgs e)
		{
			// The state changes before base.OnClick runs, so Click handlers already see the new
			// CheckState. With ThreeState on, the cycle is Unchecked, Checked, Indeterminate,
			// Unchecked. A read-only box still raises Click but keeps its state.
			if (AutoCheck && !this.ReadOnly)
			{
				switch (this.CheckState)
				{
					case CheckState.Unchecked:
						// If the control automatically changes state, set to Checked
						this.CheckState = CheckState.Checked;
						break;
					case CheckState.Checked:
						// If the control automatically changes state, set to Unchecked if ThreeState is false
						// Otherwise, set to Indeterminate
						if (!this.ThreeState)
							this.CheckState = CheckState.Unchecked;
						else
							this.CheckState = CheckState.Indeterminate;
						break;
					// Indeterminate always goes to Unchecked, even when ThreeState is false and
					// the state was set in code.
					default:
						// If the control automatically changes state and current state is Indeterminate, set to 
						// unchecked
						this.CheckState = CheckState.Unchecked;
						break;
				}
			}

			base.OnClick(e);
		}

		/// <summary>
		///  Raises the ForeColorChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			// The background images are sent again when the fore colour changes, but only if image
			// settings exist.
			if (_imageSettings != null)
				Update("backgroundImages");

			base.OnForeColorChanged(e);
		}

		#region Overridden Properties

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		/// <value>The default <see cref="T:System.Drawing.Size"></see> of the control.</value>
		protected override Size DefaultSize
		{
			get
			{
				// Only the height depends on GetDefaultHeight. The width is always 100.
				return new Size(100, GetDefaultHeight());
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the control is automatically resized to display its
		///  entire contents.
		/// </summary>
		/// <value>true if the control is automatically resized; otherwise, false. The default is true.</value>
		[DefaultValue(true)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				base.AutoSize = value;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating the appearance of the <see cref="CheckBox"/>.
		/// </summary>
		/// <remarks>
		/// When <see cref="Appearance"/> is set to <see cref="Appearance.Normal"/>, the control will appear as a CheckBox.
		/// When it is set to <see cref="Appearance.Button"/>, the control will appear as a command button that is flat when Checked is false and is sunken when it is true.
		/// </remarks>
		[Localizable(true)]
		[DefaultValue(Appearance.Normal)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxAppearanceDescr")]
		public Appearance Appearance
		{
			get { return _appearance; }
			set
			{
				if (_appearance != value)
				{
					_appearance = value;
					this.Update();

					this.OnAppearanceChanged(EventArgs.Empty);
					// A change of appearance can change the preferred size, so with AutoSize on
					// the parent lays out again. Without a parent nothing happens.
					if (this.AutoSize)
						this.Parent?.PerformLayout(this, PropertyNames.Appearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control automatically shows a tooltip.
		/// </summary>
		/// <value>True if the control shows a tooltip automatically. The default is false.</value>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlAutoToolTipDescr")]
		[Browsable(true)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool AutoToolTip
		{
			get { return this.state[StateAutoTooltip]; }
			set
			{
				if (this.AutoToolTip != value)
				{
					this.state[StateAutoTooltip] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the control when Checked is true.
		/// </summary>
		/// <value>A <see cref="Color"/> instance or <see cref="Color.Empty"/> to inherit the ForeColor value. The default value is <see cref="Color.Empty"/>.</value>
		[DefaultValue(typeof(Color), "")]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxCheckedForeColorDescr")]
		public Color CheckedForeColor
		{
			get { return _checkedForeColor; }
			set
			{
				if (_checkedForeColor != value)
				{
					_checkedForeColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the checked mode automatically changes when the check box is clicked.
		/// </summary>
		/// <value>True if the Checked mode of the check box is automatically changed on Click; otherwise, false. The default is true.</value>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("CheckBoxAutoCheckDescr")]
		public bool AutoCheck
		{
			get { return this.buttonState[ButtonBase.CheckButtonStates.AutoCheckStateSet]; }
			set { this.buttonState[ButtonBase.CheckButtonStates.AutoCheckStateSet] = value; }
		}

		/// <summary>
		///  Indicates where the text appears on the control.
		/// </summary>
		/// <value>
		///  One of the <see cref="TextImageRelation"/> values.
		/// </value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			get
			{
				return base.TextImageRelation;
			}
			set
			{
				base.TextImageRelation = value;
			}
		}

		/// <summary>
		///  Gets or sets the horizontal and vertical alignment of the check box on the control.
		/// </summary>
		/// <value>Center Left</value>
		/// <returns>
		///  One of the <see cref="ContentAlignment"/> values. The default is Center Left.
		/// </returns>
		[ResponsiveProperty]
		[Bindable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxCheckAlignDescr")]
		public ContentAlignment CheckAlign
		{
			get
			{
				return _checkAlign;
			}
			set
			{
				if (_checkAlign != value)
				{
					_checkAlign = value;
					this.Update();

					this.OnStyleChanged(EventArgs.Empty);
					// The check position takes part in GetCheckRadioPreferredSize, so an
					// auto-sized box asks its parent to lay out again.
					if (this.AutoSize)
						this.Parent?.PerformLayout(this, PropertyNames.CheckAlign);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="CheckBox"/> is in the checked state.
		/// </summary>
		/// <value>true if checked; otherwise, false.<see cref="Checked"/> is true
		/// if <see cref="CheckState"/> is set to either <see cref="CheckState.Checked"/> or
		/// <see cref="CheckState.Indeterminate"/>, even if <see cref="ThreeState"/> is false.
		/// </value>
		[SettingsBindable(true)]
		[Bindable(true)]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxCheckedDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Checked
		{
			get
			{
				// Indeterminate counts as checked, whatever ThreeState is set to.
				return (this.CheckState != CheckState.Unchecked);
			}
			set
			{
				// Setting true on an Indeterminate box does nothing, because Checked already reads
				// true there. Setting false always moves the box to Unchecked.
				if (value != this.Checked)
				{
					this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the check box is checked.
		/// </summary>
		/// <value>
		///  One of the CheckState values. The default is Unchecked.
		/// </value>
		[RefreshProperties(RefreshProperties.All)]
		[Bindable(true)]
		[DefaultValue(CheckState.Unchecked)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxCheckStateDescr")]
		public CheckState CheckState
		{
			get
			{
				if (this.buttonState[ButtonBase.CheckButtonStates.CheckedChecked])
				{
					return CheckState.Checked;
				}
				if (this.buttonState[ButtonBase.CheckButtonStates.CheckedIndeterminate])
				{
					return CheckState.Indeterminate;
				}
				return CheckState.Unchecked;
			}
			set
			{
				if (this.CheckState != value)
				{
					// Captured before the state bits change so CheckedChanged fires only when the
					// Checked value really flips. Going from Checked to Indeterminate raises only
					// CheckStateChanged, because both states report Checked as true.
					var oldChecked = this.Checked;

					// The two bits are always written together, so at most one is ever set.
					// Checked is tested first by the getter, and when neither bit is set the state
					// reads as Unchecked.
					this.buttonState[ButtonBase.CheckButtonStates.CheckedChecked] = value == CheckState.Checked;
					this.buttonState[ButtonBase.CheckButtonStates.CheckedIndeterminate] = value == CheckState.Indeterminate;

					// The client is updated before the events are raised, so handlers that read or
					// change the control see the new state already queued for the browser.
					this.Update();

					if (oldChecked != this.Checked)
						this.OnCheckedChanged(EventArgs.Empty);
					this.OnCheckStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the check box should allow three check states rather than two.
		/// </summary>
		/// <value>
		///  true if the check box should acknowledge three check states; otherwise, false. The default is false.
		/// </value>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("CheckBoxThreeStateDescr")]
		public bool ThreeState
		{
			get { return this.buttonState[ButtonBase.CheckButtonStates.ThreeState]; }
			set
			{
				// Turning ThreeState off leaves an existing Indeterminate state in place. Only the
				// click cycle uses this flag.
				if (this.ThreeState != value)
				{
					this.buttonState[ButtonBase.CheckButtonStates.ThreeState] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is read-only.
		/// </summary>
		/// <value>True if the control is read-only and cannot be modified by the user. The default value is false.</value>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlReadOnlyDescr")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return this.state[StateReadOnly]; }
			set
			{
				if (this.ReadOnly != value)
				{
					this.state[StateReadOnly] = value;
					this.Update();

					this.OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets or sets the alignment of text on the button control.
		/// </summary>
		/// <value>
		///  One of the <see cref="ContentAlignment"/> values. The default is ContentAlignment.MiddleLeft.
		/// </value>
		[DefaultValue(ContentAlignment.MiddleLeft)]
		[Localizable(true)]
		public override ContentAlignment TextAlign
		{
			get
			{
				return base.TextAlign;
			}
			set
			{
				base.TextAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets the message to display in an error tooltip over the control.
		/// </summary>
		/// <value>The error message or <see cref="string.Empty"/> if no error is set. The default is <see cref="string.Empty"/>.</value>
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[SRCategory("CatBehavior")]
		[SRDescription("InvalidMessageDescr")]
		[DefaultValue("")]
		[Localizable(true)]
		public virtual string InvalidMessage
		{
			get
			{
				return _invalidMessage ?? String.Empty;
			}
			set
			{
				// An empty string is stored as null, so setting "" over an unset message counts as
				// no change. The getter still returns string.Empty in both cases.
				if (value == "")
					value = null;

				if (_invalidMessage != value)
				{
					_invalidMessage = value;

					// The message is re-sent only while the control is invalid. Otherwise the new
					// text waits until Invalid is next set.
					if (this.Invalid)
					{
						this.state[StateValidated] = true;
						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is in an invalid state.
		/// </summary>
		/// <value><see langword="true"/> if the control is invalid; otherwise, <see langword="false"/>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get { return this.state[StateInvalid]; }
			set
			{
				if (this.Invalid != value)
				{
					this.state[StateInvalid] = value;
					// Any explicit change of Invalid marks the control as validated, so from then
					// on OnWebRender sends both the valid flag and the message.
					this.state[StateValidated] = true;
					this.Update();
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Get preferred size.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			return this.GetCheckRadioPreferredSize(proposedSize, this.CheckAlign, this.TextAlign);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Generates a Click event for the control, unless a click is already being processed
		/// or validation has been cancelled.
		/// </summary>
		public override void PerformClick()
		{
			// Bit 4 of the state guards against re-entry. A click raised from inside a handler of
			// this same click is ignored, and the finally block clears the guard even when a
			// handler throws.
			if (this.state[4])
				return;

			this.state[4] = true;
			try
			{
				// No click is raised while validation is cancelled, so the check state cannot
				// change while the focus is held by a failed validation.
				if (!this.ValidationCancelled)
					this.OnClick(EventArgs.Empty);
			}
			finally
			{
				this.state[4] = false;
			}
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="CheckBox"/>.
		/// </summary>
		/// <returns>A string that includes the check state of the control.</returns>
		public override string ToString()
		{
			return base.ToString() + ", CheckState: " + this.CheckState;
		}

		#endregion

		#region Interfaces

		#region IWisejControl

		string IWisejControl.AppearanceKey
		{
			get
			{
				// An explicit AppearanceKey always wins. Only when none is set is the key derived
				// from Appearance, and any other value falls back to "checkbox".
				if (this.AppearanceKey == null)
				{
					switch (this.Appearance)
					{
						case Wisej.Web.Appearance.Button:
							return "button";
						case Wisej.Web.Appearance.Switch:
							return "switch";
						default:
							return "checkbox";
					}
				}
				return this.AppearanceKey;
			}
		}

		/// <summary>
		/// Renders the widget to the Wisej client.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.CheckBox";
			config.appearance = ((IWisejControl)this).AppearanceKey;
			config.textAlign = this.TextAlign;
			config.checkAlign = this.CheckAlign;
			config.autoToolTip = this.AutoToolTip;
			config.checkedTextColor = this.CheckedForeColor;

			// The text is escaped according to AllowHtml and UseMnemonic before it goes to the
			// client.
			config.text = TextUtils.EscapeTextInternal(
				Text, this.AllowHtml, this.UseMnemonic, true);

			switch (this.CheckState)
			{
				case CheckState.Checked:
					config.checkedState = true;
					break;
				case CheckState.Indeterminate:
					// The indeterminate state goes to the browser as null, which gives the widget
					// three values: true, null and false.
					config.checkedState = null;
					break;
				case CheckState.Unchecked:
					config.checkedState = false;
					break;
			}

			// Validity and the message are sent only after the control has been validated once.
			// Until then the widget keeps its own default state and shows no error tooltip.
			if (this.state[Control.StateValidated])
			{
				config.valid = !this.Invalid;
				config.invalidMessage = this.InvalidMessage;
			}
		}

		/// <summary>
		/// Sends the images that compose the background of the control
		/// to the Wisej client.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderImage(dynamic config)
		{
			if (_imageSettings == null)
				return;

			// If the base render already added background images, this image is placed first and
			// the existing entry follows it in an array. Otherwise it becomes the only entry.
			if (config.backgroundImages == null)
				config.backgroundImages = new
				{
					align = this.ImageAlign,
					size = _imageSettings.GetImageSize(),
					src = _imageSettings.GetSource("Image"),
				};
			else
				config.backgroundImages = new object[] {
					new
					{
						align = this.ImageAlign,
						size = _imageSettings.GetImageSize(),
						src = _imageSettings.GetSource("Image"),
					},
					config.backgroundImages
				};
		}

		#endregion

		#endregion
	}
}
