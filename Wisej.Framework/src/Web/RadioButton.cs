using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
    /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton"]/*' />
    /// <devdoc>
    ///    <para>
    ///       Represents a <see cref='Wisej.Web.RadioButton'/>.
    ///    </para>
    /// </devdoc>
    [
    SRDescription("DescriptionRadioButton"),
    DefaultEvent("CheckedChanged"),
    DefaultBindingProperty("Checked"),
    DefaultProperty("Checked"),
    Designer("Wisej.Design.RadioButtonDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
    ToolboxItem(true),
    ToolboxBitmap(typeof(System.Windows.Forms.Control), "RadioButton.bmp"),
    ApiCategory("Buttons")
    ]
    public class RadioButton : ButtonBase, IWisejControl, IReadOnly, IValidation {

        private const uint BUTTONSTATE_CHECKED = 1u;
        private const uint BUTTONSTATE_AUTOCHECK = 16u;
        private const uint BUTTONSTATE_FIRSTFOCUS = 131072u;

        private const ulong STATE_PERFORMINGCLICK = 4ul;
        private const ulong STATE_INVALID = 512ul;
        private const ulong STATE_MUSTREVALIDATE = 1024ul;
        private const ulong STATE_READONLY = 33554432ul;
        private const ulong STATE_AUTOTOOLTIP = 562949953421312ul;

        /// <summary>
        /// Specifies how the <see cref="RadioButton"/> appears on the form.
        /// </summary>
        private Appearance _appearance = Appearance.Normal;

        /// <summary>
        /// Specifies where the checkmark appears on the <see cref="RadioButton"/>.
        /// </summary>
        private ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;

        /// <summary>
        /// The foreground color of the text when <see cref="RadioButton.Checked"/> is <c>true</c>.
        /// </summary>
        private Color _checkedForeColor;

        /// <summary>
        /// The text to present to the user when the value is invalid.
        /// </summary>
        private string _invalidMessage;

        public RadioButton() : base() {
            // New buttons auto-check and have not yet cleared their group's tab stops, so the
            // first check will reset every sibling's TabStop.
            buttonState[BUTTONSTATE_AUTOCHECK] = true;
            buttonState[BUTTONSTATE_FIRSTFOCUS] = true;
            AutoSize = true;
            // Off by default to match AutoCheck being on. See the AutoCheck setter.
            TabStop = false;
            TextAlign = ContentAlignment.MiddleLeft;
            // Grow and shrink lets the auto-sized control also get smaller when the text gets
            // shorter.
            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        }


        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.RadioButton1"]/*' />
        /// <devdoc>
        ///    <para>
        ///       Initializes a new instance of the <see cref='Wisej.Web.RadioButton'/> class with the specified text and change event handler.
        ///    </para>
        /// </devdoc>
        public RadioButton(string text, Action<object, EventArgs> onCheckedChanged = null) : this() {
            this.Text = text;
            // A null handler is allowed and simply not attached.
            if (onCheckedChanged != null)
                CheckedChanged += new EventHandler(onCheckedChanged.Invoke);
        }

        /// <include file='doc\Label.uex' path='docs/doc[@for="RadioButton.RadioButton2"]/*' />
        /// <devdoc>
        ///    <para>
        ///       Initializes a new instance of the <see cref='Wisej.Web.RadioButton'/> class with the specified
        ///       text, location, size and change event handler.
        ///    </para>
        /// </devdoc>
        public RadioButton(string text, Point location, Size size, Action<object, EventArgs> onCheckedChanged = null) : this(text, onCheckedChanged) {
            this.Location = location;
            this.Size = size;
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.AppearanceChanged"]/*' />
        [SRCategory("CatPropertyChanged")]
        [SRDescription("CheckBoxOnAppearanceChangedDescr")]
        public event EventHandler AppearanceChanged {
            add {
                AddHandler("AppearanceChanged", value);
            }
            remove {
                RemoveHandler("AppearanceChanged", value);
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.CheckedChanged"]/*' />
        [SRDescription("CheckBoxOnCheckedChangedDescr")]

        public event EventHandler CheckedChanged {
            add {
                AddHandler("CheckedChanged", value);
            }
            remove {
                RemoveHandler("CheckedChanged", value);
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="RadioButton.ReadOnly"/> property changes.
        /// </summary>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("ControlOnReadOnlyChangedDescr")
        ]
        public event EventHandler ReadOnlyChanged {
            add { AddHandler("ReadOnlyChanged", value); }
            remove { RemoveHandler("ReadOnlyChanged", value); }
        }

        protected virtual void OnAppearanceChanged(EventArgs e) {
            ((EventHandler)Events["AppearanceChanged"])?.Invoke(this, e);
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.OnCheckedChanged"]/*' />
        /// <devdoc>
        ///    <para>
        ///       Raises the <see cref='Wisej.Web.RadioButton.CheckedChanged'/> event.
        ///    </para>
        /// </devdoc>
        protected virtual void OnCheckedChanged(EventArgs e) {
            ((EventHandler)Events["CheckedChanged"])?.Invoke(this, e);
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.OnClick"]/*' />
        protected override void OnClick(EventArgs e) {
            // A read-only or manual button ignores clicks for checking, but Click is still raised.
            if (AutoCheck && !ReadOnly) {
                Checked = true;
            }
            base.OnClick(e);
        }

        /// <summary>
        /// Raises the <see cref="RadioButton.Validating"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected override void OnValidating(CancelEventArgs e) {

            base.OnValidating(e);

            // Invalid is only written when validation fails or a re-send is already pending. A
            // passing validation on a control that was never invalid therefore sends nothing to
            // the client.
            if (e.Cancel || this.state[STATE_MUSTREVALIDATE])
                this.Invalid = e.Cancel;
        }

        /// <summary>
        /// Raises the <see cref="RadioButton.ReadOnlyChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnReadOnlyChanged(EventArgs e) {
            ((EventHandler)Events["ReadOnlyChanged"])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Control.ForeColorChanged">ForeColorChanged</see> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"></see> that contains the event data.</param>
        protected override void OnForeColorChanged(EventArgs e) {
            // force a background image update.
            if (_imageSettings != null)
                this.Update("backgroundImages");

            base.OnForeColorChanged(e);
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        protected override Size DefaultSize {
            get {
                // The width is fixed at 100. The height comes from the theme default, and AutoSize
                // normally replaces both.
                return new Size(100, this.GetDefaultHeight());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control will be automatically resized to fit it's contents.
        /// </summary>
        [
        DefaultValue(true)
        ]
        public override bool AutoSize {
            get {
                return base.AutoSize;
            }
            set {
                base.AutoSize = value;
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.Appearance"]/*' />
        [
        DefaultValue(Appearance.Normal),
        Localizable(true),
        SRCategory("CatAppearance"),
        SRDescription("CheckBoxAppearanceDescr")
        ]
        public Appearance Appearance {
            get {
                return _appearance;
            }
            set {
                // Unchanged values skip the client update, the event and the parent relayout.
                if (_appearance != value) {
                    _appearance = value;
                    this.Update();
                    OnAppearanceChanged(EventArgs.Empty);
                    // Appearance changes the preferred size (button, switch or radio mark), so an
                    // auto-sized control asks its parent to relayout.
                    if (AutoSize)
                        this.Parent?.PerformLayout(this, PropertyNames.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a tooltip will 
        /// be displayed automatically based on the control <see cref="Control.Text"/> property.
        /// </summary>
        /// <remarks>
        /// When <see cref="RadioButton.AutoToolTip" /> is <c>false</c> the tooltip is shown only if it's set in the <see cref="RadioButton.ToolTipText" /> property.
        /// When <see cref="RadioButton.AutoToolTip" /> is <c>true</c> the tooltip is shown automatically if the <see cref="Control.Text" /> is 
        /// truncated because it doesn't fit the size of the control, otherwise if <see cref="RadioButton.ToolTipText" />
        /// is not null the tooltip is set to that text, otherwise no tooltip is shown.
        /// </remarks>
        [
        DefaultValue(false),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always),
        SRCategory("CatBehavior"),
        SRDescription("ControlAutoToolTipDescr")
        ]
        public bool AutoToolTip {
            get {
                return this.state[STATE_AUTOTOOLTIP];
            }
            set {
                if (AutoToolTip != value) {
                    state[STATE_AUTOTOOLTIP] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the text when <see cref="Checked"/> is <c>true</c>.
        /// </summary>
        [
        DefaultValue(typeof(Color), ""),
        SRCategory("CatAppearance"),
        SRDescription("RadioButtonCheckedForeColorDescr")
        ]
        public Color CheckedForeColor {
            get {
                return _checkedForeColor;
            }
            set {
                if (_checkedForeColor != value) {
                    _checkedForeColor = value;
                    this.Update();
                }
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.AutoCheck"]/*' />
        [
        DefaultValue(true),
        SRCategory("CatBehavior"),
        SRDescription("CheckBoxAutoCheckDescr")
        ]
        public bool AutoCheck {
            get {
                return buttonState[BUTTONSTATE_AUTOCHECK];
            }
            set {
                // AutoCheck and TabStop are linked. An AutoCheck button starts out of the tab
                // order and gets a tab stop only when it is checked in PerformAutoUpdates. A
                // manual button stays tabbable.
                TabStop = !value;
                buttonState[BUTTONSTATE_AUTOCHECK] = value;
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.TextImageRelation"]/*' />
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override TextImageRelation TextImageRelation {
            get {
                return base.TextImageRelation;
            }
            set {
                base.TextImageRelation = value;
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.CheckAlign"]/*' />
        [
        Bindable(true),
        Localizable(true),
        DefaultValue(ContentAlignment.MiddleLeft),
        SRCategory("CatAppearance"),
        SRDescription("CheckBoxCheckAlignDescr")
        ]
        public ContentAlignment CheckAlign {
            get {
                return _checkAlign;
            }
            set {
                if (_checkAlign != value) {
                    _checkAlign = value;
                    this.Update();
                    // Moving the check mark changes the content layout, so a style change is
                    // raised and an auto-sized control is relaid out.
                    OnStyleChanged(EventArgs.Empty);
                    if (AutoSize)
                        this.Parent?.PerformLayout(this, PropertyNames.CheckAlign);
                }
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.Checked"]/*' />
        /// <devdoc>
        ///    <para> Indicates whether the control is checked.</para>
        /// </devdoc>
        [
        Bindable(true),
        SettingsBindable(true),
        DefaultValue(false),
        SRCategory("CatAppearance"),
        SRDescription("RadioButtonCheckedDescr")
        ]
        public bool Checked {
            get {
                return this.buttonState[BUTTONSTATE_CHECKED];
            }

            set {
                // The setter is a no-op when the value is unchanged, so setting Checked to true
                // twice does not re-run the sibling sweep or raise CheckedChanged twice.
                if (Checked != value) {
                    buttonState[BUTTONSTATE_CHECKED] = value;
                    // The client update and the sibling sweep both happen before CheckedChanged
                    // fires. Handlers therefore see siblings already unchecked.
                    this.Update();
                    PerformAutoUpdates();
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the editing of the text is allowed.
        /// </summary>
        [
        DefaultValue(false),
        SRCategory("CatBehavior"),
        SRDescription("ControlReadOnlyDescr")
        ]
        public bool ReadOnly {
            get {
                return state[STATE_READONLY];
            }
            set {
                if (ReadOnly != value) {
                    state[STATE_READONLY] = value;
                    this.Update();
                    OnReadOnlyChanged(EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.TextAlign"]/*' />
        [
        Localizable(true),
        DefaultValue(ContentAlignment.MiddleLeft)
        ]
        public override ContentAlignment TextAlign {
            get {
                return base.TextAlign;
            }
            set {
                base.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        [DefaultValue(false)]
        public override bool TabStop {
            get {
                return base.TabStop;
            }
            set {
                base.TabStop = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to present to the user when the value is invalid.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        SRCategory("CatBehavior"),
        SRDescription("InvalidMessageDescr")
        ]
        public virtual string InvalidMessage {
            get { return _invalidMessage ?? string.Empty; }
            set {
                // The empty string is stored as null so that "" and null compare equal and do not
                // trigger a re-send. The getter maps null back to "".
                if (value == "")
                    value = null;

                if (_invalidMessage != value) {
                    _invalidMessage = value;
                    // The message is only pushed to the client while the control is invalid.
                    // Otherwise it goes out with the next Invalid change, which also sets the
                    // re-send flag.
                    if (this.Invalid) {
                        this.state[STATE_MUSTREVALIDATE] = true;
                        this.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value whether the value of the control has been marked as invalid.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public virtual bool Invalid {
            get { return this.state[STATE_INVALID]; }
            set {
                if (this.Invalid != value) {
                    this.state[STATE_INVALID] = value;
                    // Marks that valid and invalidMessage must be included in the next render.
                    // Nothing in this class clears the flag.
                    this.state[STATE_MUSTREVALIDATE] = true;
                    this.Update();
                }
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.PerformAutoUpate"]/*' />
        private void PerformAutoUpdates() {

            // Make sure autocheck is turned on.
            if (AutoCheck) {

                // The first time any AutoCheck button in a group changes state, tab stops across
                // the whole parent are cleared. After that only the checked button keeps a tab
                // stop.
                if (buttonState[BUTTONSTATE_FIRSTFOCUS]) {
                    WipeTabStops();
                }

                // Only the checked button of an AutoCheck group is a tab stop. Unchecked siblings
                // lose theirs when they are unchecked through the loop below.
                TabStop = Checked;

                // Unchecking does not touch siblings. A group can therefore end up with no checked
                // button, but the loop keeps at most one AutoCheck button checked.
                if (Checked) {
                    // Uncheck all other RadioButtons around this one.
                    Control p = Parent;
                    if (p != null) {
                        Control.ControlCollection controlsCollection = p.Controls;
                        for (int i = 0; i < controlsCollection.Count; i++) {
                            Control ctl = controlsCollection[i];
                            // Only direct siblings under the same parent count as a group. Buttons
                            // with AutoCheck off are never unchecked here, so they can stay
                            // checked alongside the group.
                            if (ctl != this && ctl is RadioButton) {
                                RadioButton rb = (RadioButton)ctl;
                                if (rb.AutoCheck && rb.Checked) {
                                    // Unchecking goes through the property descriptor instead of
                                    // assigning rb.Checked directly, so the change passes through
                                    // component change notification when the sibling is sited in a
                                    // designer. The sibling's own setter then runs
                                    // PerformAutoUpdates with Checked false, which only clears its
                                    // TabStop, so the sweep never recurses back into this loop.
                                    TypeDescriptor.GetProperties(this)["Checked"].SetValue(rb, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.WipeTabStops"]/*' />
        private void WipeTabStops() {
            // With no parent there are no siblings, and nothing changes.
            Control p = Parent;
            if (p != null) {
                Control.ControlCollection controlsCollection = p.Controls;
                for (int i = 0; i < controlsCollection.Count; i++) {
                    Control ctl = controlsCollection[i];
                    if (ctl is RadioButton) {
                        RadioButton rb = (RadioButton)ctl;
                        buttonState[BUTTONSTATE_FIRSTFOCUS] = false;
                        // Buttons with AutoCheck off manage their own TabStop and are left alone.
                        if (rb.AutoCheck) {
                            rb.TabStop = false;
                        }
                    }
                }
            }
        }

        // %%%%%%%%%%%% AutoSize %%%%%%%%%%%%%%%%%

        internal override Size GetPreferredSizeCore(Size proposedSize) {
            // Preferred size accounts for the check mark position and the text alignment together.
            return GetCheckRadioPreferredSize(
                proposedSize,
                this.CheckAlign,
                this.TextAlign);
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.PerformClick"]/*' />
        public override void PerformClick() {

            // Re-entrancy guard. A Click handler that calls PerformClick again returns immediately
            // instead of recursing.
            if (state[STATE_PERFORMINGCLICK])
                return;

            state[STATE_PERFORMINGCLICK] = true;
            try {
                // A click is skipped entirely while the last validation was cancelled.
                if (!this.ValidationCancelled)
                    OnClick(EventArgs.Empty);
            }
            finally {
                // Cleared in finally so an exception in a Click handler does not leave the guard
                // stuck and block every later PerformClick.
                state[STATE_PERFORMINGCLICK] = false;
            }
        }

        /// <include file='doc\RadioButton.uex' path='docs/doc[@for="RadioButton.ToString"]/*' />
        ///<internalonly/>
        public override string ToString() {
            return base.ToString() + ", Checked: " + Checked.ToString();
        }

        #region IWisejControl implementation

        /// <include file='IWisejControl.uex' path='docs/doc[@for="IWisejControl.AppearanceKey"]/*' />
        string IWisejControl.AppearanceKey => AppearanceKey ??
                this.Appearance switch {
                    Appearance.Button => "button",
                    Appearance.Switch => "switch",
                    _ => "radiobutton"
                };

        /// <summary>
        /// Called when the control state is being sent out to the client.
        /// Implementers can manipulate the state by avoiding the execution of the base logic.
        /// </summary>
        /// <param name="config">ControlConfig dictionary.</param>
        protected override void OnWebRender(dynamic config) {
            // The base render runs first so that the properties below override anything it set
            // under the same names.
            base.OnWebRender((object)config);
            config.className = "wisej.web.RadioButton";
            config.appearance = ((IWisejControl)this).AppearanceKey;

            config.@checked = this.Checked;
            config.textAlign = this.TextAlign;
            config.checkAlign = this.CheckAlign;
            config.autoToolTip = this.AutoToolTip;
            config.checkedTextColor = this.CheckedForeColor;

            // The text is escaped unless AllowHtml is set, and mnemonics are processed according
            // to UseMnemonic.
            config.text = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, this.UseMnemonic, true);

            // render only if the invalid state changes.
            // default state is valid.
            if (this.state[STATE_MUSTREVALIDATE])
                config.valid = !this.Invalid;

            if (this.state[STATE_MUSTREVALIDATE])
                config.invalidMessage = this.InvalidMessage;
        }

        #endregion

        #region Render

        /// <summary>
        /// Renders the properties related to the image when the BackgroundImage or
        /// BackgroundImageLayout properties change.
        /// </summary>
        /// <param name="config">Configuration object sent to the client.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void RenderImage(dynamic config) {

            // Without image settings nothing is added and any existing background images in config
            // are kept as they are.
            if (_imageSettings == null)
                return;

            // When no background images have been rendered yet, the image becomes the only entry.
            // Otherwise it is prepended.
            if (config.backgroundImages == null) {
                // apply the new image and alignment.
                config.backgroundImages = new {
                    imageAlign = this.ImageAlign,
                    imageSize = _imageSettings.GetImageSize(),
                    url = _imageSettings.GetSource("Image")
                };
            }
            else {
                // place the image ahead of the existing background images.
                config.backgroundImages = new object[] {
                    new {
                        // The image entry is placed first and the existing background images value
                        // follows as the second element, so the foreground image is ahead of it.
                        imageAlign = this.ImageAlign,
                        imageSize = _imageSettings.GetImageSize(),
                        url = _imageSettings.GetSource("Image")
                    },
                    config.backgroundImages
                };
            }
        }
        #endregion
    }
}
