namespace Wisej.Web {

	using System;
	using System.ComponentModel;
	using Wisej.Base;
	using System.Diagnostics.CodeAnalysis;
	using Wisej.Core;

	using System.Drawing;

	/// <devdoc>
	///      The LinkLabel displays text where all or a part of it is a link.
	///      The LinkArea sets what part of the text is link.
	///      Further customization can be done through LinkColor, ActiveColor and VisitedColor.
	/// </devdoc>
	[
		ToolboxItem(true),
		ToolboxBitmap(typeof(System.Windows.Forms.LinkLabel)),
		DefaultEvent(nameof(LinkClicked)),
		SRDescription(nameof(SR.DescriptionLinkLabel)),
		Designer("Wisej.Web.Design.LinkLabelDesigner, Wisej.Web.Design")
	]
	public class LinkLabel : Label, IButtonControl, IWisejControl {

		private Color _activeLinkColor;
		private Color _disabledLinkColor;
		private LinkArea _linkArea;
		private LinkBehavior _linkBehavior;
		private Color _linkColor = Color.Empty;

		/// <summary>
		/// The default area (0, -1) covers the whole text, so a new label is a link over all of its
		/// text.
		/// </summary>
		public LinkLabel() {
			ResetLinkArea();
		}

		/// <devdoc>
		///     Occurs when a link is clicked
		/// </devdoc>
		[SRCategory("Action"), SRDescription(nameof(SR.LinkLabelLinkClickedDescr))]
		public event LinkLabelLinkClickedEventHandler LinkClicked {
			// Handlers are stored in the Events list under the event name. OnLinkClicked reads the
			// same key, so both must use nameof(LinkClicked).
			add => this.AddHandler(nameof(LinkClicked), value);
			remove => this.RemoveHandler(nameof(LinkClicked), value);
		}

		/// <devdoc>
		///     Occurs when the TabStop property has changed
		/// </devdoc>
		[
			Browsable(true),
			EditorBrowsable(EditorBrowsableState.Always),
		]
		public new event EventHandler TabStopChanged {
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <devdoc>
		///     Raises the LinkClicked event.
		/// </devdoc>
		protected virtual void OnLinkClicked(LinkLabelLinkClickedEventArgs e) {
			(Events[nameof(LinkClicked)] as LinkLabelLinkClickedEventHandler)?.Invoke(this, e);
		}

		/// <devdoc>
		///     The colors to make the active link...color is NOT alpha blended.
		/// </devdoc>
		[
			SRCategory(nameof(SR.CatAppearance)),
			SRDescription(nameof(SR.LinkLabelActiveLinkColorDescr))
		]
		public Color ActiveLinkColor {
			get {
				var c = _activeLinkColor;
				if (c.IsEmpty) {
					// The colour resolves in this order: the explicit value, then the theme's
					// "hotTrack" colour, then SystemColors.HotTrack. Color.Empty in the field
					// means no explicit value.
					c = ClientThemeReader.GetThemeColor(this.GetTheme(), "hotTrack");
				}
				if (c.IsEmpty)
					c = SystemColors.HotTrack;
				return c;
			}
			set {
				if (_activeLinkColor != value) {
					_activeLinkColor = value;
					// Only a real change triggers Update, so assigning the same colour does not
					// re-render.
					this.Update();
				}
			}
		}

		/// <devdoc>
		///  Resets the ActiveLinkColor to its default values.
		/// </devdoc>
		private void ResetActiveLinkColor() {
			// Setting Empty removes the override, so the getter falls back to the theme colour
			// again.
			ActiveLinkColor = Color.Empty;
		}

		/// <devdoc>
		///  Checks whether the ActiveLinkColor is modified.
		/// </devdoc>
		private bool ShouldSerializeActiveLinkColor() {
			// Only an explicit colour is serialized. The theme-resolved value is not stored, so
			// the label keeps following the theme.
			return !_activeLinkColor.IsEmpty;
		}

		/// <devdoc>
		///     The colors to make a disabled link
		/// </devdoc>
		[
			SRCategory(nameof(SR.CatAppearance)),
			SRDescription(nameof(SR.LinkLabelDisabledLinkColorDescr))
		]
		public Color DisabledLinkColor {
			get {
				var c = _disabledLinkColor;
				if (c.IsEmpty) {
					// Falls back to the theme's "grayText" colour, then to SystemColors.GrayText.
					c = ClientThemeReader.GetThemeColor(this.GetTheme(), "grayText");
				}
				if (c.IsEmpty)
					c = SystemColors.GrayText;
				return c;
			}
			set {
				if (_disabledLinkColor != value) {
					_disabledLinkColor = value;
					this.Update();
				}
			}
		}

		/// <devdoc>
		///  Resets the DisabledLinkColor to its default values.
		/// </devdoc>
		private void ResetDisabledLinkColor() {
			DisabledLinkColor = Color.Empty;
		}

		/// <devdoc>
		///  Checks whether the DisabledLinkColor is modified.
		/// </devdoc>
		private bool ShouldSerializeDisabledLinkColor() {
			return !_disabledLinkColor.IsEmpty;
		}

		/// <devdoc>
		///     Description for property LinkArea.
		/// </devdoc>
		[
			Localizable(true),
			RefreshProperties(RefreshProperties.Repaint),
			SRCategory(nameof(SR.CatBehavior)),
			SRDescription(nameof(SR.LinkLabelLinkAreaDescr)),
			Editor("Wisej.Web.Design.LinkAreaEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))
		]
		public LinkArea LinkArea {
			get => _linkArea;
			set {
				if (!_linkArea.Equals(value)) {
					// An empty area skips validation. Otherwise Start must be at least 0 and
					// Length at least -1, where -1 means up to the end of the text.
					if (!value.IsEmpty) {
						if (value.Start < 0) {
							throw new ArgumentOutOfRangeException(nameof(LinkArea), value, SR.GetString("LinkLabelAreaStart"));
						}
						if (value.Length < -1) {
							throw new ArgumentOutOfRangeException(nameof(LinkArea), value, SR.GetString("LinkLabelAreaLength"));
						}
					}

					// The area is not checked against the current Text, because Text can change
					// later. GetLink clamps it when it is read.
					_linkArea = value;
					this.Update();
				}
			}
		}

		/// <devdoc>
		///  Checks whether the LinkArea property value is modified.
		/// </devdoc>
		private bool ShouldSerializeLinkArea() {
			return !_linkArea.IsEmpty;
		}

		/// <devdoc>
		///  Resets the LinkArea to its default values.
		/// </devdoc>
		private void ResetLinkArea() {
			// Goes through the setter, so the constructor also triggers Update.
			this.LinkArea = new LinkArea(0, -1);
		}

		/// <devdoc>
		///     Description for property LinkBehavior.
		/// </devdoc>
		[
			DefaultValue(LinkBehavior.SystemDefault),
			SRCategory(nameof(SR.CatBehavior)),
			SRDescription(nameof(SR.LinkLabelLinkBehaviorDescr))
		]
		public LinkBehavior LinkBehavior {
			get {
				return _linkBehavior;
			}
			set {
				if (_linkBehavior != value) {
					_linkBehavior = value;
					this.Update();
				}
			}
		}

		/// <devdoc>
		///     The color to make the link...color is NOT alpha blended.
		/// </devdoc>
		[
			SRCategory(nameof(SR.CatAppearance)),
			SRDescription(nameof(SR.LinkLabelLinkColorDescr))
		]
		public Color LinkColor {
			get {
				var c = _linkColor;
				if (c.IsEmpty) {
					// Falls back to the theme's "highlight" colour, then to
					// SystemColors.Highlight.
					c = ClientThemeReader.GetThemeColor(this.GetTheme(), "highlight");
				}
				if (c.IsEmpty)
					c = SystemColors.Highlight;
				return c;
			}
			set {
				if (_linkColor != value) {
					_linkColor = value;
					this.Update();
				}
			}
		}

		/// <devdoc>
		///  Resets the LinkColor to its default values.
		/// </devdoc>
		private void ResetLinkColor() {
			LinkColor = Color.Empty;
		}

		/// <devdoc>
		///  Checks whether the LinkColor is modified.
		/// </devdoc>
		private bool ShouldSerializeLinkColor() {
			return !_linkColor.IsEmpty;
		}

		/// <devdoc>
		///     Retrieves the text that is the contents of the link.
		/// </devdoc>
		private string GetLink() {
			String text = Text;
			int start = LinkArea.Start;
			int length = LinkArea.Length;

			// (0, -1) is the whole-text case and returns Text unchanged.
			if (start == 0 && length == -1)
				return text;
			else {
				// Clamps the area to the text. With "Hello", start 2 and length 10 give start 2
				// and length min(3, 10) = 3, which is "llo". Start 9 gives start 5 and length 0,
				// which is "".
				start = Math.Min(text.Length, start);
				length = length == -1 ? text.Length - start : Math.Min(text.Length - start, length);
				return text.Substring(start, length);
			}
		}

		// Implements IButtonControl.DialogResult. Gets or sets the value returned to the parent form when 
		// the link is clicked.
		/// <include file='doc\LinkLabel.uex' path='docs/doc[@for="LinkLabel.IButtonControl.DialogResult"]/*' />
		/// <internalonly/>
		/// <devdoc>
		///      Gets or sets the value returned to the parent
		///      form when the button is clicked.
		/// </devdoc>
		DialogResult IButtonControl.DialogResult { get; set; } = DialogResult.None;

		// Implements IButtonControl.PerformClick(). Raises the LinkClicked event
		// using the text in the link area.
		/// <internalonly/>
		/// <devdoc>
		///      Generates a click on the link.
		/// </devdoc>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		void IButtonControl.PerformClick() {
			// The validating state blocks re-entry. A handler that causes another click while
			// LinkClicked is running returns here instead of raising the event again.
			if (GetState(States.validating)) {
				return;
			}
			SetState(States.validating, true);
			try {
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(GetLink()));
			}
			finally {
				// Cleared in finally, so an exception thrown by a handler does not leave further
				// clicks blocked.
				SetState(States.validating, false);
			}
		}

		/// <summary>
		/// Processes the link click client event.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessLinkClickWebEvent(WisejEventArgs e) {

			// Clicks from the client are ignored while the control is disabled or hidden.
			if (!Enabled || !Visible)
				return;

			if (GetState(States.validating)) {
				return;
			}
			SetState(States.validating, true);
			try {
				// Uses the link text sent by the client, not GetLink().
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(e.Parameters.Text));
			}
			finally {
				SetState(States.validating, false);
			}
		}

		/// <summary>
		/// The default name of the widget to render.
		/// </summary>
		string IWisejControl.AppearanceKey => AppearanceKey ??  "linklabel";

		/// <summary>
		/// Processes the event from the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> that contains the event data.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected override void OnWebEvent(WisejEventArgs e) {

			switch (e.Type) {
				case "linkClick":

					this.ProcessLinkClickWebEvent(e);
					break;

				default:
					// Events other than "linkClick" go to the base Label handling.
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the client component.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			// base widget properties and events (Text).
			base.OnWebRender((object)config);

			// widget class name.
			config.className = "wisej.web.LinkLabel";

			// custom widget properties.
			config.linkColor = LinkColor;
			config.activeColor = ActiveLinkColor;
			config.disabledColor = DisabledLinkColor;
			config.behavior = LinkBehavior;
			// The raw area is sent, including Length -1. The client must treat -1 as "to the end
			// of the text".
			config.linkArea = new { start = LinkArea.Start, length = LinkArea.Length };
            
			// Asks the client to send Text with linkClick. ProcessLinkClickWebEvent reads it as
			// e.Parameters.Text.
			config.wiredEvents.Add("linkClick(Text)");
		}
	}
}
