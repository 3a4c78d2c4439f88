using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows radio button.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.RadioButton))]
	[DefaultBindingProperty("Checked")]
	[DefaultEvent("CheckedChanged")]
	[DefaultProperty("Checked")]
	[SRDescription("DescriptionRadioButton")]
	[Designer("Wisej.Design.RadioButtonDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class RadioButton : ButtonBase, IWisejControl
	{
		// button state flags.
		const uint BUTTON_CHECKED = 1u;
		const uint BUTTON_AUTOCHECK = 16u;

		// control state flags.
		const long CONTROL_INPERFORMCLICK = 4L;
		const long CONTROL_INVALID = 1024L;
		const long CONTROL_UPDATEINFO = 2048L;
		const long CONTROL_READONLY = 33554432L;

		Appearance _appearance;
		Color _checkedForeColor;
		ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;
		string _invalidMessage;

		/// <summary>
		/// Initializes a new instance of the <see cref="RadioButton"/> class.
		/// </summary>
		public RadioButton()
			: base()
		{
			SetButtonState(BUTTON_AUTOCHECK, true);
			SetButtonState(BUTTONSTATE_FIRSTFOCUS, true);

			AutoSize = true;
			TabStop = false;
			TextAlign = ContentAlignment.MiddleLeft;
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Appearance"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("CheckBoxOnAppearanceChangedDescr")]
		public event EventHandler AppearanceChanged
		{
			add => AddHandler("AppearanceChanged", value);
			remove => RemoveHandler("AppearanceChanged", value);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Checked"/> property changes.
		/// </summary>
		[SRDescription("CheckBoxOnCheckedChangedDescr")]
		public event EventHandler CheckedChanged
		{
			add => AddHandler("CheckedChanged", value);
			remove => RemoveHandler("CheckedChanged", value);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ReadOnly"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnReadOnlyChangedDescr")]
		public event EventHandler ReadOnlyChanged
		{
			add => AddHandler("ReadOnlyChanged", value);
			remove => RemoveHandler("ReadOnlyChanged", value);
		}

		/// <summary>
		/// Raises the <see cref="AppearanceChanged"/> event.
		/// </summary>
		/// <param name="e">The arguments for the event.</param>
		protected virtual void OnAppearanceChanged(EventArgs e)
		{
			(Events["AppearanceChanged"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CheckedChanged"/> event.
		/// </summary>
		/// <param name="e">The arguments for the event</param>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			(Events["CheckedChanged"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.Click"/> event.
		/// </summary>
		/// <param name="e">The arguments for the event.</param>
		protected override void OnClick(EventArgs e)
		{
			// A read-only or manual button still raises Click but never changes Checked; clicking
			// an already checked button does not uncheck it.
			if (AutoCheck && !ReadOnly)
			{
				Checked = true;
			}

			base.OnClick(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.Validating"/> event.
		/// </summary>
		/// <param name="e">CancelEventArgs for the event.</param>
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);

			// The Invalid state is changed when validation fails, when the control is currently
			// invalid, or when a re-render of the validation info is already pending, so a
			// successful validation clears an existing invalid mark.
			if (e.Cancel || Invalid || GetState(CONTROL_UPDATEINFO))
			{
				Invalid = e.Cancel;
			}
		}

		/// <summary>
		/// Raises the <see cref="ReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">The arguments for the event.</param>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			(Events["ReadOnlyChanged"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Provides a hint to the control on what would be a good default size.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				var size = this.GetPreferredSizeCore(Size.Empty);
				// The default width is fixed at 100 while the height follows the preferred content
				// height.
				return new Size(100, size.Height);
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates if the button will resize itself to fit its content.
		/// </summary>
		[DefaultValue(true)]
		public override bool AutoSize { get => base.AutoSize; set => base.AutoSize = value; }

		/// <summary>
		/// Gets or sets the appearance of the control.
		/// </summary>
		[DefaultValue(Appearance.Normal)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxAppearanceDescr")]
		public Appearance Appearance
		{
			get => _appearance;
			set
			{
				if (_appearance != value)
				{
					_appearance = value;
					Update();
					OnAppearanceChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the color used to display the text of the control when it is checked.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRCategory("CatAppearance")]
		[SRDescription("RadioButtonCheckedForeColorDescr")]
		public Color CheckedForeColor
		{
			get => _checkedForeColor;
			set
			{
				if (_checkedForeColor != value)
				{
					_checkedForeColor = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="Checked"/> value and the
		/// button's appearance are automatically changed when the control is clicked.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("CheckBoxAutoCheckDescr")]
		public bool AutoCheck
		{
			get => GetButtonState(BUTTON_AUTOCHECK);
			set
			{
				// An auto-check button starts without a tab stop because the group hands it around
				// by Checked; a manual button keeps its own tab stop.
				TabStop = !value;

				SetButtonState(BUTTON_AUTOCHECK, value);
			}
		}

		/// <summary>
		/// Gets or sets the position of the text and the image relative to each other.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override TextImageRelation TextImageRelation { get => base.TextImageRelation; set => base.TextImageRelation = value; }

		/// <summary>
		/// Gets or sets the horizontal and vertical alignment of the
		/// radio button on the control.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("CheckBoxCheckAlignDescr")]
		public ContentAlignment CheckAlign
		{
			get => this._checkAlign;
			set
			{
				if (this._checkAlign != value)
				{
					this._checkAlign = value;
					// The parent lays out again since the check position changes the content size.
					Parent?.PerformLayout(this, PropertyNames.CheckAlign);
					Update();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or set a value indicating whether the radio button is checked.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(false)]
		[SettingsBindable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("RadioButtonCheckedDescr")]
		public bool Checked
		{
			get => GetButtonState(BUTTON_CHECKED);
			set
			{
				// The setter does nothing on an unchanged value, which ends the cascade when
				// siblings are cleared.
				if (this.Checked != value)
				{
					this.SetButtonState(BUTTON_CHECKED, value);
					Update();
					PerformAutoUpdates();
					OnCheckedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can respond to user interaction.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlReadOnlyDescr")]
		public bool ReadOnly
		{
			get => GetState(CONTROL_READONLY);
			set
			{
				if (this.ReadOnly != value)
				{
					SetState(CONTROL_READONLY, value);
					Update();
					OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the control text. This value overrides the CheckAlign property.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		public override ContentAlignment TextAlign { get => base.TextAlign; set => base.TextAlign = value; }

		/// <summary>
		/// Gets or set the message displayed when the control is invalid.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("InvalidMessageDescr")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public virtual string InvalidMessage
		{
			get => _invalidMessage ?? string.Empty;
			set
			{
				// An empty message is stored as null, so setting "" over a null value changes
				// nothing and the getter always returns an empty string rather than null.
				if (value == "")
				{
					value = null;
				}

				if (_invalidMessage != value)
				{
					_invalidMessage = value;
					// The message is sent to the client only while the control is invalid;
					// otherwise it is kept and sent with the next change of Invalid.
					if (Invalid)
					{
						// trigger the re-rendering of this property
						// even if the Invalid doesn't change.
						SetState(CONTROL_UPDATEINFO, true);
						Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets and sets a value indicating whether the control is marked as invalid
		/// after a failed validation.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get => this.GetState(CONTROL_INVALID);
			set
			{
				if (Invalid != value)
				{
					SetState(CONTROL_INVALID, value);
					// trigger the re-rendering of the validation state.
					SetState(CONTROL_UPDATEINFO, true);
					Update();
				}
			}
		}

		/// <summary>
		/// Selects between all the RadioButtons in the group.
		/// </summary>
		private void PerformAutoUpdates()
		{
			if (AutoCheck)
			{
				// Only the first check in a group clears the tab stops of all sibling radio
				// buttons; after that each button hands the tab stop over by itself setting
				// TabStop to its checked state.
				if (GetButtonState(BUTTONSTATE_FIRSTFOCUS))
				{
					WipeTabStops();
				}

				// The checked button in an auto-check group is the one tab stop of the group; an
				// unchecked button drops out of the tab order.
				TabStop = Checked;

				if (Checked)
				{
					// Focus moves to the newly checked button before the siblings are cleared, so
					// the checked one already holds focus when their CheckedChanged events fire.
					Focus();
					var parent = this.Parent;
					if (parent != null)
					{
						var siblings = this.Parent.Controls;

						for (int i = 0; i < siblings.Count; ++i)
						{
							Control ctl = siblings[i];
							if (ctl != this && ctl is RadioButton)
							{
								var b = (RadioButton)ctl;
								if (b.AutoCheck && b.Checked)
								{
									// The Checked descriptor is read from this instance but
									// applied to the sibling, so the sibling goes through its own
									// Checked setter and raises its own CheckedChanged. Only
									// siblings with AutoCheck set are cleared; a manually checked
									// sibling stays checked.
									TypeDescriptor.GetProperties(this)["Checked"].SetValue(b, false);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the tab stop of the sibling radio buttons.
		/// </summary>
		private void WipeTabStops()
		{
			var parent = this.Parent;
			if (parent != null)
			{
				var siblings = this.Parent.Controls;

				for (int i = 0; i < siblings.Count; ++i)
				{
					Control ctl = siblings[i];
					if (ctl is RadioButton)
					{
						var radioButton = (RadioButton)ctl;

						// This clears the first-focus flag on this button, not on the sibling, so
						// the sibling-wide wipe runs once per button that sets Checked.
						SetButtonState(BUTTONSTATE_FIRSTFOCUS, false);
						if (radioButton.AutoCheck)
						{
							radioButton.TabStop = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the preferred size.
		/// </summary>
		/// <param name="proposedSize">The proposed size.</param>
		/// <returns>An ordered pair of type <see cref="T:System.Drawing.Size" /> representing the width and height of a rectangle.</returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			var sizeMinusPadding = base.GetPreferredSizeCore(proposedSize);
			// Adds room for the check glyph, 20 pixels wide and 5 high, to the content size; for
			// example 60 by 15 becomes 80 by 20.
			sizeMinusPadding.Width += 20;
			sizeMinusPadding.Height += 5;

			return sizeMinusPadding;
		}

		/// <summary>
		/// Programmatically performs a mouse-click on the <see cref="Control"/>.
		/// </summary>
		public override void PerformClick()
		{
			// Guards against re-entrance: a Click handler calling PerformClick again returns at
			// once instead of recursing. The flag is cleared in the finally block even when
			// validation or the click throws.
			if (GetState(CONTROL_INPERFORMCLICK))
			{
				return;
			}

			SetState(CONTROL_INPERFORMCLICK, true);

			try
			{
				// ensure the button can validate.
				// windows forms doesn't seem to do it, but the expectation
				// is that the control will validate BEFORE the onclick event is invoked.
				bool fc = false;
				bool validated1 = ValidateActiveControl(out fc, true);

				// The click runs only if validation was not cancelled and either succeeded or
				// reported the flag set by ValidateActiveControl.
				if (!ValidationCancelled && (validated1 || fc))
				{
					OnClick(EventArgs.Empty);
				}
			}
			finally
			{
				SetState(CONTROL_INPERFORMCLICK, false);

			}
		}

		/// <summary>
		/// Returns a <see cref="String"></see> representing this instance.
		/// </summary>
		/// <returns>A <see cref="String"></see> representing this instance.</returns>
		public override string ToString()
		{
			return base.ToString() + ", Checked: " + Checked.ToString(CultureInfo.CurrentCulture);
		}

		#region IWisejControl

		/// <summary>
		/// An explicit AppearanceKey takes precedence; otherwise the key follows Appearance, with
		/// Normal mapping to "radiobutton".
		/// </summary>
		string IWisejControl.AppearanceKey => AppearanceKey == null ? (Appearance == Appearance.Button ? "button" : (Appearance == Appearance.Switch ? "switch" : "radiobutton")) : AppearanceKey;

		/// <summary>
		/// Performs post processsing after the control has been marshaled plus its children.
		/// </summary>
		/// <param name="config">The configuration object sent to the client.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.RadioButton";

			config.appearance = ((IWisejControl)this).AppearanceKey;
			config.@checked = this.Checked;
			config.textAlign = this.TextAlign;
			config.checkAlign = this.CheckAlign;
			config.checkedTextColor = this.CheckedForeColor;
			config.text = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, this.UseMnemonic, true);

			// Validation state and message are sent only when flagged for update, which keeps them
			// out of every other render.
			if (GetState(CONTROL_UPDATEINFO))
			{
				config.valid = !Invalid;
				config.invalidMessage = InvalidMessage;
			}
		}

		/// <summary>
		/// Adds the image of the control to the configuration object sent to the client.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderImage(dynamic config)
		{
			if (_imageSettings == null)
				return;

			// With no background image yet, the control image is sent alone; otherwise it is
			// placed first in a two-element array with the existing value second.
			if (config.backgroundImages == null)
			{
				config.backgroundImages = new { image = this.ImageAlign, size = _imageSettings.GetImageSize(), src = _imageSettings.GetSource("Image") };
				return;
			}

			config.backgroundImages = new dynamic[2] {
				new { image = this.ImageAlign, size = _imageSettings.GetImageSize(), src = _imageSettings.GetSource("Image") },
				config.backgroundImages
			};
		}
		#endregion
	}
}
