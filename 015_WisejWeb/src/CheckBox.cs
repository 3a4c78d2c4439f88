using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	///  Displays a check box control.
	/// </summary>
	[SRDescription(nameof(SR.DescriptionCheckBox))]
	[Designer("Wisej.Web.Design.RadioButtonDesigner, Wisej.Web.Design")]
	[DefaultBindingProperty(nameof(CheckState))]
	[DefaultEvent(nameof(CheckedChanged))]
	[DefaultProperty(nameof(Checked))]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.CheckBox))]
	public class CheckBox : ButtonBase, IWisejControl
	{
		#region Fields

		Appearance _appearance = Appearance.Normal;
		ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;
		Color _checkedForeColor = Color.Empty;

		string _invalidMessage = null;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		///  Initializes a new instance of the <see cref='CheckBox'/> class.
		/// </summary>
		public CheckBox() : base()
		{
			this.AutoSize = true;

			// Bit 16 backs AutoCheck, so new check boxes toggle on click by default, matching the
			// [DefaultValue(true)] on AutoCheck.
			this.SetButtonState(16u, true);
			this.TextAlign = ContentAlignment.MiddleLeft;
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		#endregion

		#region Events

		/// <summary>
		///  Occurs when the value of the <see cref='Appearance'/> property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.CheckBoxOnAppearanceChangedDescr))]
		public event EventHandler AppearanceChanged
		{
			add => this.AddHandler(nameof(AppearanceChanged), value);
			remove => this.RemoveHandler(nameof(AppearanceChanged), value);
		}

		/// <summary>
		///  Occurs when the value of the <see cref='Checked'/> property
		///  has changed.
		/// </summary>
		[SRDescription(nameof(SR.CheckBoxOnCheckedChangedDescr))]
		public event EventHandler CheckedChanged
		{
			add => this.AddHandler(nameof(CheckedChanged), value);
			remove => this.RemoveHandler(nameof(CheckedChanged), value);
		}

		/// <summary>
		///  Occurs when the value of the <see cref='CheckState'/> property has changed.
		/// </summary>
		[SRDescription(nameof(SR.CheckBoxOnCheckStateChangedDescr))]
		public event EventHandler CheckStateChanged
		{
			add => this.AddHandler(nameof(CheckStateChanged), value);
			remove => this.RemoveHandler(nameof(CheckStateChanged), value);
		}

		/// <summary>
		///     Fires when the read-only state of the control changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnReadOnlyChangedDescr))]
		public event EventHandler ReadOnlyChanged
		{
			add => this.AddHandler(nameof(ReadOnlyChanged), value);
			remove => this.RemoveHandler(nameof(ReadOnlyChanged), value);
		}

		#endregion

		#region Event Dispatching

		/// <summary>
		///  Raises the <see cref='AppearanceChanged'/> event.
		/// </summary>
		protected virtual void OnAppearanceChanged(EventArgs e)
		{
			((EventHandler)this.Events[nameof(AppearanceChanged)])?.Invoke(this, e);
		}

		/// <summary>
		///  Raises the <see cref='CheckedChanged'/> event.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			((EventHandler)this.Events[nameof(CheckedChanged)])?.Invoke(this, e);
		}

		/// <summary>
		///  Raises the <see cref='CheckStateChanged'/> event.
		/// </summary>
		protected virtual void OnCheckStateChanged(EventArgs e)
		{
			((EventHandler)this.Events[nameof(CheckStateChanged)])?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the control is validating.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);

			// Validation feedback is recorded only when it was cancelled, or when the 2048 flag is
			// already set from an earlier validation or message change. A first successful
			// validation therefore sends nothing to the client, and once the flag is set a later
			// success clears Invalid.
			if (e.Cancel || this.GetState(2048L))
				this.Invalid = e.Cancel;
		}

		/// <summary>
		///     Called when the read-only state of the control is changed.
		/// </summary>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			((EventHandler)this.Events[nameof(ReadOnlyChanged)])?.Invoke(this, e);
		}

		/// <summary>
		///  <para>Inheriting classes should
		///  override this method to handle this event. Call <c>super.OnClick</c> to send the event
		///  to any registered event listeners.</para>
		///  <para>Raises <c>CheckedChanged</c>
		///  and <c>CheckStateChanged</c> events when the check state of the
		///  <see cref='CheckBox'/> changes.</para>
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (this.AutoCheck && !this.ReadOnly)
			{
				// The cycle is Unchecked, Checked, then Indeterminate when ThreeState is on, back
				// to Unchecked. Indeterminate always goes back to Unchecked, even when ThreeState
				// is off.
				switch (this.CheckState)
				{
					case CheckState.Unchecked:
						this.CheckState = CheckState.Checked;
						break;
					case CheckState.Checked:
						if (this.ThreeState)
							this.CheckState = CheckState.Indeterminate;
						else
							this.CheckState = CheckState.Unchecked;
						break;
					default:
						this.CheckState = CheckState.Unchecked;
						break;
				}
			}
			// The state change runs before the base click, so Click handlers already see the new
			// CheckState. ReadOnly or AutoCheck off still raises Click but leaves the state
			// unchanged.
			base.OnClick(e);
		}

		#endregion

		#region Properties

		#endregion

		#region Properties (publics)

		/// <summary>
		///  Gets the default size of the control.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// Only the height comes from the preferred size; the default width is fixed at
				// 100.
				var sugSize = this.GetPreferredSizeCore(Size.Empty);
				return new Size(100, sugSize.Height);
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether
		///  the control will be automatically resized to fit its content.
		/// </summary>
		[DefaultValue(true)]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		/// <summary>
		///  Gets or sets the appearance of the control.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(Appearance.Normal)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CheckBoxAppearanceDescr))]
		public Appearance Appearance
		{
			get
			{
				return this._appearance;
			}
			set
			{
				if (this._appearance != value)
				{
					this._appearance = value;

					this.Update();
					OnAppearanceChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets or sets the text color used when the check box is checked.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CheckBoxCheckedForeColorDescr))]
		[DefaultValue(typeof(Color), "")]
		public Color CheckedForeColor
		{
			get
			{
				return this._checkedForeColor;
			}
			set
			{
				if (this._checkedForeColor != value)
				{
					this._checkedForeColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value
		///  indicating whether the
		///  <see cref='Checked'/> or
		///  <see cref='CheckState'/> values and the appearance of the control
		///  automatically change when the control is clicked.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckBoxAutoCheckDescr))]
		public bool AutoCheck
		{
			get
			{
				return this.GetButtonState(16u);
			}
			set
			{
				this.SetButtonState(16u, value);
			}
		}

		/// <summary>
		///   TextImageRelation is not supported for CheckBox and RadioButton controls.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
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
		///  Gets or sets the horizontal and vertical alignment of the check mark on the check box control.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CheckBoxCheckAlignDescr))]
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

					// A new check alignment can change the preferred size, so the parent layout is
					// refreshed before the client update.
					this.Parent?.PerformLayout(this, PropertyNames.CheckAlign);
					this.Update();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the control is checked.
		/// </summary>
		[Bindable(true)]
		[SettingsBindable(true)]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CheckBoxCheckedDescr))]
		public bool Checked
		{
			get
			{
				return this.GetButtonState(1u) || this.GetButtonState(2u);
			}
			set
			{
				// The Indeterminate test is needed because Checked already reads true for
				// Indeterminate. Without it, setting Checked = true on an indeterminate box would
				// be skipped and the box would stay indeterminate.
				if (value != Checked || this.CheckState == CheckState.Indeterminate)
				{
					this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the
		///  control is checked,
		///  unchecked, or gets a third indeterminate state.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(CheckState.Unchecked)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CheckBoxCheckStateDescr))]
		public CheckState CheckState
		{
			get
			{
				return GetButtonState(1u)
					? CheckState.Checked
					: GetButtonState(2u) ? CheckState.Indeterminate : CheckState.Unchecked;
			}
			set
			{
				if (this.CheckState != value)
				{
					// Checked is captured before the state bits change, so CheckedChanged fires
					// only when the boolean view flips. Going from Checked to Indeterminate raises
					// only CheckStateChanged, because both states read as checked.
					var changed = this.Checked;

					// Both bits are written every time, so at most one of bit 1 (Checked) and bit
					// 2 (Indeterminate) is ever set; Unchecked clears both.
					this.SetButtonState(1u, value == CheckState.Checked);
					this.SetButtonState(2u, value == CheckState.Indeterminate);

					this.Update();

					if (changed != Checked)
					{
						OnCheckedChanged(EventArgs.Empty);
					}

					// CheckStateChanged is raised after CheckedChanged and after Update, so
					// handlers of either event see the new state.
					OnCheckStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Determines whether the <see cref='CheckBox'/> Control
		///  allows three check states rather than two.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckBoxThreeStateDescr))]
		public bool ThreeState
		{
			get
			{
				return this.GetButtonState(32u);
			}

			set
			{
				if (ThreeState != value)
				{
					this.SetButtonState(32u, value);

					this.Update();
				}
			}
		}

		/// <summary>
		///     Gets/sets if readonly.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlReadOnlyDescr))]
		public bool ReadOnly
		{
			get => GetState(33554432L);

			set
			{
				if (ReadOnly != value)
				{
					SetState(33554432L, value);
					this.Update();
					OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///  Gets or sets the horizontal and vertical alignment of the caption text on the  button control.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		public override ContentAlignment TextAlign
		{
			get => base.TextAlign;

			set => base.TextAlign = value;
		}

		/// <summary>
		///     Provides additional information about why the value is invalid.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.InvalidMessageDescr))]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public virtual string InvalidMessage
		{
			get
			{
				return _invalidMessage ?? string.Empty;
			}
			set
			{
				// An empty string is stored as null, so "" and null count as the same value and
				// the getter never returns null.
				if (value == "")
					value = null;

				if (_invalidMessage != value)
				{
					_invalidMessage = value;

					// A new message is pushed to the client only while the control is invalid;
					// otherwise it waits until Invalid becomes true.
					if (Invalid)
					{
						this.SetState(2048L, true);
						this.Update();
					}
				}
			}
		}

		/// <summary>
		///   Gets/sets the control's validation state. True mean invalid and must fix the data.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get => this.GetState(1024L);

			set
			{
				if (Invalid != value)
				{
					this.SetState(1024L, value);
					// Bit 2048 marks that validation data must be sent. Once set it stays set, so
					// every later render includes valid and invalidMessage.
					this.SetState(2048L, true);
					this.Update();
				}
			}
		}

		#endregion

		#region Methods (privates/protected)

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			var prefSize = base.GetPreferredSizeCore(proposedSize);
			// Switch looks take their extra width and minimum height from the theme's "default"
			// state of the switch appearance key. Other looks add a fixed 20 pixels of width and 5
			// of height, for example 40x15 becomes 60x20.
			if (this.Appearance == Appearance.Switch)
			{
				var thc = (IWisejControl)this;
				var theme = this.GetTheme();
				var minWidth = theme.GetProperty<int>(thc.AppearanceKey, "minWidth", "default");
				var minHeight = theme.GetProperty<int>(thc.AppearanceKey, "minHeight", "default");

				prefSize.Width += minWidth;
				prefSize.Height = Math.Max(minHeight, prefSize.Height);
			}
			else
			{
				prefSize.Width += 2 * 10;
				prefSize.Height += 5;
			}

			return prefSize;
		}

		/// <summary>
		///  Generates a click event for the control after validating the active control.
		/// </summary>
		public override void PerformClick()
		{
			// Re-entrancy guard: a PerformClick issued from inside a click or validation handler
			// returns at once instead of recursing. The finally block always clears the flag, even
			// when a handler throws.
			if (GetState(4L))
			{
				return;
			}

			SetState(4L, true);

			try
			{
				bool fClose = false;
				bool flag = ValidateActiveControl(out fClose, true);

				// The click is raised only if validating the active control did not cancel. The
				// bitwise OR evaluates both flags, either of which lets the click through.
				if ((!this.ValidationCancelled && (flag | fClose)))
				{
					OnClick(EventArgs.Empty);
				}
			}
			finally
			{
				SetState(4L, false);
			}
		}

		/// <summary>
		///  Returns a string that represents the control, including its check state.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ", CheckState: " + CheckState;
		}

		#endregion

		#region Widget Rendering

		string IWisejControl.AppearanceKey
		{
			get
			{
				// An explicit AppearanceKey takes precedence; otherwise the theme key follows the
				// Appearance property.
				if (this.AppearanceKey == null)
				{
					switch (this.Appearance)
					{
						case Appearance.Button:
							return "button";
						case Appearance.Switch:
							return "switch";
						default:
							return "checkbox";
					}
				}

				return this.AppearanceKey;
			}
		}

		/// <summary>
		///  Performs the rendering during third pass.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.CheckBox";

			config.appearance = ((IWisejControl)this).AppearanceKey;
			config.textAlign = this.TextAlign;
			config.checkAlign = this.CheckAlign;
			config.checkedTextColor = this.CheckedForeColor;
			// The text is escaped according to AllowHtml and UseMnemonic before being sent to the
			// client.
			config.text = TextUtils.EscapeTextInternal(this.Text, AllowHtml, UseMnemonic, true);
			// Indeterminate is sent to the client as a null checkedState, separate from true or
			// false.
			if (this.CheckState == CheckState.Indeterminate)
				config.checkedState = null;
			else
				config.checkedState = this.Checked;
			if (GetState(2048L))
			{
				config.valid = !Invalid;
				config.invalidMessage = this.InvalidMessage;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderImage(dynamic config)
		{
			// When no image settings exist, config is left untouched.
			if (_imageSettings == null)
				return;

			// With no existing background image the image is sent alone. Otherwise it is placed in
			// an array ahead of the existing entry, so both reach the client.
			if (config.backgroundImages == null)
				config.backgroundImages = new { align = this.ImageAlign, size = _imageSettings.GetImageSize(), url = _imageSettings.GetSource("Image") };
			else
				config.backgroundImages = new Object[] { new { align = this.ImageAlign, size = _imageSettings.GetImageSize(), url = _imageSettings.GetSource("Image") }, config.backgroundImages };
		}

		#endregion

	}
}
