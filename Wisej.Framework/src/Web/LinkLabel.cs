namespace Wisej.Web
{
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Windows.Forms;
	using Wisej.Base;
	using Wisej.Core;

	/// <summary>
	/// Represents a Windows label control that can display hyperlinks.
	/// </summary>
	[ApiCategory(ApiCategory.Content)]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "LinkLabel.bmp")]
	[DefaultEvent("LinkClicked")]
	[SRDescription(nameof(SR.DescriptionLinkLabel))]
	[Designer("Wisej.Design.LinkLabelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]

	public class LinkLabel : Label, IButtonControl, IWisejControl
	{
		// guards against re-entrant click processing.
		private const ulong StateClicking = 4;

		#region Contructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Wisej.Web.LinkLabel"/> class.
		/// </summary>
		public LinkLabel() : base()
		{
			// Sets the default whole-text link area, LinkArea(0, -1), before any text is assigned.
			this.ResetLinkArea();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinkLabel" /> class with the specified text.
		/// </summary>
		/// <param name="text">The text to display.</param>
		/// <param name="onLinkClicked"><see cref="LinkClicked"/> handler.</param>
		public LinkLabel(string text, System.Action<object, LinkLabelLinkClickedEventArgs> onLinkClicked = null) : this()
		{
			this.Text = text;

			if (onLinkClicked != null)
				this.LinkClicked += new LinkLabelLinkClickedEventHandler(onLinkClicked);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinkLabel" /> class with the specified text and location.
		/// </summary>
		/// <param name="text">The text to display.</param>
		/// <param name="location">A <see cref="Point" /> that represents the upper-left corner of the control relative to the upper-left corner of its container.</param>
		/// <param name="size">A <see cref="Size" /> representing the size of the control.</param>
		/// <param name="onLinkClicked"><see cref="LinkClicked"/> handler.</param>
		public LinkLabel(string text, Point location, Size size, System.Action<object, LinkLabelLinkClickedEventArgs> onLinkClicked = null) : this(text, onLinkClicked)
		{
			this.Location = location;
			this.Size = size;
		}

		#endregion

		#region Events

		[SRCategory("Action")]
		[SRDescription(nameof(SR.LinkLabelLinkClickedDescr))]
		public event LinkLabelLinkClickedEventHandler LinkClicked
		{
			add { this.AddHandler(nameof(this.LinkClicked), value); }
			remove { this.RemoveHandler(nameof(this.LinkClicked), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.TabStop"/>
		/// property has been changed.
		///
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event System.EventHandler TabStopChanged
		{
			add
			{
				base.TabStopChanged += value;
			}
			remove
			{
				base.TabStopChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ButtonBase.Click"/> event.
		///
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/></param>
		protected override void OnClick(System.EventArgs e)
		{
			(Events["Click"] as System.EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="LinkLabelLinkClickedEventHandler"/> event.
		///
		/// </summary>
		/// <param name="e"><see cref="LinkLabelLinkClickedEventArgs"/></param>
		protected virtual void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
		{
			(Events[nameof(this.LinkClicked)] as LinkLabelLinkClickedEventHandler)?.Invoke(this, e);

			// The bound command runs after the LinkClicked handlers, so handlers see the control
			// before any state change the command makes.
			if (base.Command != null)
			{
				// Assigns Enabled from the command's CanExecute result before running it, so a
				// command that cannot execute also disables the link; the command runs only when
				// the result is true.
				if ((this.Enabled = CommandManager.CanExecuteCommand(this)))
					CommandManager.ExecuteCommand(this);
			}
		}

		#endregion

		#region Properties

		private Color _activeLinkColor = Color.Empty;
		/// <summary>
		/// Gets or sets the color used to display an active hyperlink.
		/// </summary>
		/// <returns>
		/// A <see cref="Color"/> that represents the active link color.
		///
		/// </returns>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LinkLabelActiveLinkColorDescr))]
		public Color ActiveLinkColor
		{
			get
			{
				// The colour is resolved in order: an explicitly set colour, then the theme's
				// "activeLink" colour, then Red.
				Color color = _activeLinkColor;

				if (color.IsEmpty)
					color = ClientThemeReader.GetThemeColor(this.GetTheme(), "activeLink");

				if (color.IsEmpty)
					color = Color.Red;

				return color;
			}
			set
			{
				if (_activeLinkColor != value)
				{
					_activeLinkColor = value;
					// Update is called only when the value actually changes, which avoids sending
					// a redundant refresh to the client.
					this.Update();
				}
			}
		}

		private void ResetActiveLinkColor()
		{
			this.ActiveLinkColor = Color.Empty;
		}

		private bool ShouldSerializeActiveLinkColor()
		{
			// Only an explicitly set colour is serialized; a colour resolved from the theme or the
			// fallback is not.
			return !_activeLinkColor.IsEmpty;
		}

		private Color _disabledLinkColor = Color.Empty;
		/// <summary>
		/// Gets or sets the color used to display disabled hyperlinks.
		/// </summary>
		/// <returns>
		/// A <see cref="Color"/> that represents the disabled link color. The default is <see cref="SystemColors.GrayText"/> color.
		///
		/// </returns>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LinkLabelDisabledLinkColorDescr))]
		public Color DisabledLinkColor
		{
			get
			{
				// The colour is resolved in order: an explicitly set colour, then the theme's
				// "grayText" colour, then SystemColors.GrayText.
				Color color = _disabledLinkColor;

				if (color.IsEmpty)
					color = ClientThemeReader.GetThemeColor(this.GetTheme(), "grayText");

				if (color.IsEmpty)
					color = SystemColors.GrayText;

				return color;
			}
			set
			{
				if (_disabledLinkColor != value)
				{
					_disabledLinkColor = value;
					this.Update();
				}
			}
		}

		private void ResetDisabledLinkColor()
		{
			this.DisabledLinkColor = Color.Empty;
		}

		private bool ShouldSerializeDisabledLinkColor()
		{
			return !_disabledLinkColor.IsEmpty;
		}

		private LinkArea _linkArea;
		/// <summary>
		/// Gets or sets the area of text to treat as a hyperlink.
		/// </summary>
		/// <returns>
		/// A <see cref="Wisej.Web.LinkArea"/>, in characters, that specifies the area of the text to be treated as a hyperlink.
		/// An "empty" link area means the entire text should be treated as a hyperlink.
		/// </returns>
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.LinkLabelLinkAreaDescr))]
		[Editor("Wisej.Design.LinkAreaEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public LinkArea LinkArea
		{
			get { return _linkArea; }
			set
			{
				if (_linkArea != value)
				{
					// An empty LinkArea skips the range checks. Otherwise Start must be zero or
					// more and Length must be at least -1, where -1 means "to the end of the
					// text".
					if (!value.IsEmpty)
					{
						if (value.Start < 0)
							throw new System.ArgumentOutOfRangeException(nameof(LinkArea), value, SR.GetString(nameof(SR.LinkLabelAreaStart)));

						if (value.Length < -1)
							throw new System.ArgumentOutOfRangeException(nameof(LinkArea), value, SR.GetString(nameof(SR.LinkLabelAreaLength)));
					}

					_linkArea = value;
					this.Update();
				}
			}
		}

		private bool ShouldSerializeLinkArea()
		{
			return !_linkArea.IsEmpty;
		}

		private void ResetLinkArea()
		{
			this.LinkArea = new LinkArea(0, -1);
		}

		private LinkBehavior _linkBehavior;
		/// <summary>
		/// Gets or sets a value that represents the link's behavior.
		///
		/// </summary>
		/// <returns>
		/// One of the <see cref="LinkBehavior"/> values. The default is <see cref="F:Wisej.Web.LinkBehavior.SystemDefault"/>.
		///
		/// </returns>
		[DefaultValue(LinkBehavior.SystemDefault)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.LinkLabelLinkBehaviorDescr))]
		public LinkBehavior LinkBehavior
		{
			get { return _linkBehavior; }
			set
			{
				if (_linkBehavior != value)
				{
					_linkBehavior = value;
					this.Update();
				}
			}
		}

		private Color _linkColor = Color.Empty;
		/// <summary>
		/// Gets or sets the <see cref="Color"/> used to display normal hyperlinks before they are accessed.
		/// </summary>
		/// <returns>
		/// A <see cref="Color"/> that represents the color of the normal state of the link displayed in the <see cref="LinkLabel"/>.
		/// </returns>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LinkLabelLinkColorDescr))]
		public Color LinkColor
		{
			get
			{
				// The colour is resolved in order: an explicitly set colour, then the theme's
				// "link" colour, then Blue.
				Color color = _linkColor;

				if (color.IsEmpty)
					color = ClientThemeReader.GetThemeColor(this.GetTheme(), "link");

				if (color.IsEmpty)
					color = Color.Blue;

				return color;
			}
			set
			{
				if (_linkColor != value)
				{
					_linkColor = value;
					this.Update();
				}
			}
		}

		private void ResetLinkColor()
		{
			this.LinkColor = Color.Empty;
		}

		private bool ShouldSerializeLinkColor()
		{
			return !_linkColor.IsEmpty;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to this control using the TAB key.
		///
		/// </summary>
		/// <value>
		/// True if the control can give the focus; otherwise, false. The default is false.
		///
		/// </value>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlTabStopDescr))]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
				// Keeps the Selectable style in step with TabStop, so a link label can take focus
				// only while TabStop is true.
				this.SetStyle(ControlStyles.Selectable, value);
			}
		}

		#endregion

		string IWisejControl.AppearanceKey
		{
			// Falls back to the "linklabel" appearance when no AppearanceKey is set.
			get { return AppearanceKey ?? "linklabel"; }
		}

		#region Methods

		private string GetLink()
		{
			var s = this.Text;

			int start = this.LinkArea.Start;
			int length = this.LinkArea.Length;

			// LinkArea(0, -1) is the default set by ResetLinkArea and means the whole text is the
			// link.
			if ((start == 0) && (length == -1))
				return s;

			// Clamps a start past the text end to the text length, so Substring never throws; for
			// example, text "Hello" with LinkArea(10, 3) yields an empty link.
			start = System.Math.Min(s.Length, start);
			// A negative length (-1) means the link runs to the end of the text; for example,
			// "Hello world" with LinkArea(6, -1) gives length 5 and the link "world".
			if (length < 0)
				length = s.Length - start;
			// Clamps a length that runs past the end of the text; for example, "Hello" with
			// LinkArea(2, 10) gives length 3 and the link "llo".
			length = System.Math.Min(s.Length - start, length);
			return s.Substring(start, length);
		}

		/// <summary>
		/// Generates a Click event for a control.
		///
		/// </summary>
		public override void PerformClick()
		{
			// Ignores a click that arrives while another click is still being handled, so a
			// handler that calls PerformClick cannot recurse.
			if (state[StateClicking])
				return;

			state[StateClicking] = true;
			try
			{
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(GetLink()));
			}
			finally
			{
				// Clears the flag in finally so an exception in a handler does not block all later
				// clicks.
				state[StateClicking] = false;
			}
		}

		/// <summary>
		/// Processes the "linkClick" custom event sent by the client as a
		/// result of the user clicking on a link area within the control.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessLinkClickWebEvent(WisejEventArgs e)
		{
			// Drops link clicks from the client while the control is disabled or hidden, because
			// the browser may still send an event after the state has changed on the server.
			if (!this.Enabled || !this.Visible)
				return;

			if (state[StateClicking])
				return;

			state[StateClicking] = true;
			try
			{
				// The link text comes from the client's "Text" parameter, which is wired in
				// OnWebRender as "linkClick(Text)". It is not recomputed from LinkArea here.
				var link = (string)e.Parameters.Text;
				var args = new LinkLabelLinkClickedEventArgs(link);

				// raise the standard events.
				this.OnClick(args);

				// raise the specialized LinkClicked event.
				this.OnLinkClicked(args);
			}
			finally
			{
				state[StateClicking] = false;
			}
		}

		/// <summary>
		/// Processes the "labelClick" custom event sent by the client as a
		/// result of the user clicking on any area within the control.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessLabelClickWebEvent(WisejEventArgs e)
		{
			// Unlike a link click, a label click is not checked against Enabled or Visible. It
			// only raises Click.
			if (state[StateClicking])
				return;

			state[StateClicking] = true;
			try
			{
				// raise the standard events.
				this.OnClick(System.EventArgs.Empty);
			}
			finally
			{
				state[StateClicking] = false;
			}
		}

		/// <summary>
		/// Handles the custom client events.
		///
		/// </summary>
		/// <param name="e"><see cref="WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "linkClick":
					this.ProcessLinkClickWebEvent(e);
					break;
				case "labelClick":
					this.ProcessLabelClickWebEvent(e);
					break;
				// The "execute" event is consumed here and never reaches the base handler;
				// commands run through OnLinkClicked instead.
				case "execute":
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the web styles and the script objects used to instantiate this control on the client.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// client class.
			config.className = "wisej.web.LinkLabel";

			// properties.
			config.linkColor = this.LinkColor;
			config.behavior = this.LinkBehavior;
			config.activeColor = this.ActiveLinkColor;
			config.disabledColor = this.DisabledLinkColor;
			// Only Start and Length are sent to the client, which uses them to mark the link part
			// of the text.
			config.linkArea = new { this.LinkArea.Start, this.LinkArea.Length };

			// events.
			config.wiredEvents.Add("linkClick(Text)", "labelClick");
		}

		#endregion
	}
}
