namespace Wisej.Web {

    using System;
    using System.Drawing;
    using System.ComponentModel;
    using Wisej.Base;
    using Wisej.Design;
    using Wisej.Core;

    /// <summary>
    /// Implements a panel in a <see cref='Wisej.Web.StatusBar'/> control.
    /// </summary>
    [
    DefaultProperty("Text"),
    ToolboxItem(false),
    DesignTimeVisible(false),
    ApiCategory("Containers/StatusBar"),
    ]
    public class StatusBarPanel : BindableComponent {

        HorizontalAlignment _alignment;
        StatusBarPanelAutoSize _autoSize;
        internal ImagePropertySettings _iconSettings;
        string _name;
        StatusBarPanelBorderStyle _borderStyle= StatusBarPanelBorderStyle.Solid;
        object _tag;
        bool _allowHtml = false;
        Padding _padding = Padding.Empty;
        int _minWidth = 10;
        string _text = string.Empty;
        string _toolTipText = string.Empty;
        int _width = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref='Wisej.Web.StatusBarPanel'/> class.
        /// </summary>
        public StatusBarPanel() {
        }

        /// <summary>
        /// Occurs when a panel is clicked.
        /// </summary>	
        [
        SRCategory(nameof(SR.CatAction)),
        SRDescription(nameof(SR.ControlOnClickDescr))
        ]
        public new event EventHandler Click {
            add {
                // Handlers are stored in the shared Events list under the "Click" key; OnClick
                // reads them back with the same key, so the two strings must match.
                AddHandler("Click", value);
            }
            remove {
                RemoveHandler("Click", value);
            }
        }

        /// <summary>
        /// Raises the <see cref='Wisej.Web.StatusBarPanel.Click'/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref='System.EventArgs'/> that contains the event data.
        /// </param>
        protected internal virtual void OnClick(EventArgs e) {
            ((EventHandler)Events["Click"])?.Invoke(this, e);
        }

        /// <summary>
        /// Gets or sets the alignment of text within the panel.
        /// </summary>
        [
        DefaultValue(HorizontalAlignment.Left),
        SRCategory(nameof(SR.CatAppearance)),
        Localizable(true),
        SRDescription(nameof(SR.StatusBarPanelAlignmentDescr))
        ]
        public virtual HorizontalAlignment Alignment {
            get {
                return _alignment;
            }

            set {
                // All of these setters call Update only on a real change, so assigning the same
                // value again sends nothing to the client.
                if (_alignment != value) {
                    _alignment = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref='Wisej.Web.StatusBarPanel'/> resizes to
        /// its contents or the contents of the parent control.
        /// </summary>	
        [SRDescription(nameof(SR.StatusBarPanelAutoSizeDescr))]
        [DefaultValue(StatusBarPanelAutoSize.None)]
        [SRCategory(nameof(SR.CatAppearance))]
        public virtual StatusBarPanelAutoSize AutoSize {
            get {
                return _autoSize;
            }

            set {
                if (_autoSize != value) {
                    _autoSize = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style of a <see cref='Wisej.Web.StatusBarPanel'/>.
        /// </summary>
        [
        DefaultValue(StatusBarPanelBorderStyle.Solid),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelBorderStyleDescr))
        ]
        public StatusBarPanelBorderStyle BorderStyle {
            get {
                return _borderStyle;
            }

            set {
                if (_borderStyle != value) {
                    _borderStyle = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the space between the contents of a panel and its edges.
        /// </summary>
        [
        SRCategory(nameof(SR.CatLayout)),
        SRDescription(nameof(SR.ControlPaddingDescr))
        ]
        public virtual Padding Padding {
            get {
                return _padding;
            }
            set {
                if (_padding != value) {
                    _padding = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Padding has no DefaultValue attribute, so these methods tell the designer that only
        /// non-empty padding is saved and that reset means empty.
        /// </summary>
        private bool ShouldSerializePadding() {
            return Padding != Padding.Empty;
        }

        private void ResetPadding() {
            Padding = Padding.Empty;
        }

        internal virtual ImagePropertySettings IconSettings {
            get {
                // Created lazily so panels without an icon carry no image settings. The getters
                // for Icon, IconSource, IconIndex and ImageKey read the field directly and return
                // defaults instead of creating it.
                if (_iconSettings == null) {
                    _iconSettings = new ImagePropertySettings(this);
                }
                return _iconSettings;
            }
        }

        /// <summary>
        /// Gets or sets the icon the is shown in the panel.
        /// </summary>
        [
        Localizable(true),
        PostbackProperty,
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelIconDescr))
        ]
        public Image Icon {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.Image;
                }
                return null;
            }
            set {
                // Setting any icon property, even to null, creates the settings object through
                // IconSettings.
                IconSettings.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the icon the is shown in the panel.
        /// </summary>
        [
        Localizable(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelIconLocationDescr)),
        RelatedImageSettings("IconSettings")
        ]
        [TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design")]
        [Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IconSource {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.ImageSource;
                }
                return null;
            }
            set {
                IconSettings.ImageSource = value;
            }
        }

        /// <summary>
        /// The index of the image in the associated image list that is displayed on this panel.
        /// </summary>
        [
        Localizable(true),
        DefaultValue(-1),
        SRDescription(nameof(SR.StatusBarPanelIconIndexDescr)),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),        
        ]
        public int IconIndex {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.ImageIndex;
                }
                // Matches the DefaultValue(-1) of the property, so an untouched panel is seen as
                // having no index to serialize.
                return -1;
            }
            set {
                IconSettings.ImageIndex = value;
            }
        }

        /// <summary>
        /// The key of the Image that is displayed on the panel.
        /// </summary>
        [
        Localizable(true),
        DefaultValue(""),
        SRDescription(nameof(SR.StatusBarPanelIconKeyDescr)),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        ]
        public string ImageKey {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.ImageKey;
                }
                // Matches DefaultValue(""), so the designer treats an untouched panel as having no
                // key.
                return string.Empty;
            }
            set {
                IconSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Without settings there is no icon to save, so serialization is skipped and the settings
        /// object is not created.
        /// </summary>
        private bool ShouldSerializeIcon() {
            return _iconSettings != null && _iconSettings.ShouldSerializeImage();
        }

        /// <summary>
        /// Reset does nothing when no settings exist, and never creates them just to clear them.
        /// </summary>
        private void ResetIcon() {
            if (_iconSettings != null)
                _iconSettings.ResetImage();
        }

        private bool ShouldSerializeIconSource() {
            return _iconSettings != null && _iconSettings.ShouldSerializeImageSource();
        }

        private void ResetIconSource() {
            if (_iconSettings != null)
                _iconSettings.ResetImageSource();
        }

        /// <summary>
        /// Gets or sets the minimum width, in pixels, of a panel.
        /// </summary>	
        [
        SRCategory(nameof(SR.CatBehavior)),
        DefaultValue(10),
        Localizable(true),
        SRDescription(nameof(SR.StatusBarPanelMinWidthDescr))
        ]
        public int MinWidth {
            get {
                return _minWidth;
            }

            set {
                if (_minWidth != value) {
                    // Only checked when the value differs, so setting the current value never
                    // throws. Zero is allowed; any negative value throws and leaves both MinWidth
                    // and Width unchanged.
                    if (value < 0) {
                        throw new ArgumentOutOfRangeException("MinWidth", SR.GetString(SR.InvalidLowBoundArgumentEx, "MinWidth", value, 0));
                    }

                    _minWidth = value;

                    // Raising MinWidth above the current Width pushes Width up first, so the rule
                    // Width >= MinWidth holds. This goes through the Width setter, which runs its
                    // own Update; a second Update follows below. Example: Width 100 and MinWidth
                    // set to 150 gives Width 150.
                    if (value > this.Width)
                        this.Width = value;

                    this.Update();
                }
            }
        }

        /// <summary>
        /// The name of the control as specified by the name parameter of the Creation Procedure.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelNameDescr))
        ]
        public string Name {
            get {
                return Component.GetComponentName(this, ref _name);
            }
            set {
                // Update runs only when SetComponentName reports that it changed the name.
                if (Component.SetComponentName(this, value, ref _name)) {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref='Wisej.Web.StatusBar'/>
        /// that the <see cref='Wisej.Web.StatusBarPanel'/> is contained in.
        /// </summary>	
        [Browsable(false), ]
        public StatusBar Parent {
            // The owner is cast to StatusBar, so the panel expects to be owned only by a
            // StatusBar.
            get { return (StatusBar)((IBindableComponent)this).Owner; }
            internal set { ((IBindableComponent)this).Owner = value; }
        }

        /// <summary>
        /// Gets or sets user-defined data associated with the control.
        /// </summary>
        [
        DefaultValue(null),
        Localizable(false),
        SRCategory(nameof(SR.CatData)),
        SRDescription(nameof(SR.ControlTagDescr)),
        TypeConverter(typeof(StringConverter))
        ]
        public object Tag {
            get {
                return _tag;
            }
            // Tag is stored without calling Update, because it is never sent to the client.
            set {
                _tag = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a panel interprets HTML formatting.
        /// </summary>
        [
        DefaultValue(false),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.AllowHtmlDescr))
        ]
        public bool AllowHtml {
            get {
                return _allowHtml;
            }
            set {
                if (_allowHtml != value) {
                    _allowHtml = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to be displayed in the panel.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelTextDescr)),
        Editor("Wisej.Design.MultilineStringEditorWithAllowHtml, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")
        ]
        public string Text {
            get {
                // Never returns null, so ToString and rendering can use Text as it is.
                return _text ?? string.Empty;
            }
            set {
                // Null becomes empty so that null and "" count as the same value and trigger no
                // needless Update.
                value = value ?? string.Empty;

                if (_text != value) {
                    _text = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text that is displayed when the mouse hovers over the panel.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.StatusBarPanelToolTipTextDescr))
        ]
        public string ToolTipText {
            get {
                return _toolTipText;
            }
            set {
                // Null is normalized to empty for the same reason as Text; the getter can then
                // return the field as it is.
                if (value == null) {
                    value = string.Empty;
                }

                if (_toolTipText != value) {
                    _toolTipText = value;
                    this.Update();
                }
            }
        }


        /// <summary>
        /// Gets or sets the width of the panel.
        /// </summary>	
        [
        Localizable(true),
        SRCategory(nameof(SR.CatAppearance)),
        DefaultValue(100),
        SRDescription(nameof(SR.StatusBarPanelWidthDescr))
        ]
        public int Width {
            get {
                return _width;
            }

            set {
                if (_width != value) {
                    // Width may never drop below MinWidth. Example: with MinWidth 10, setting
                    // Width to 5 throws and the stored width stays as it was. To shrink both,
                    // lower MinWidth first.
                    if (value < this.MinWidth) {
                        throw new ArgumentOutOfRangeException("Width", SR.GetString(SR.WidthGreaterThanMinWidth));

                    }
                    _width = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing) {

            // Removes the panel from its parent's collection so a disposed panel is no longer kept
            // in the status bar. Only done on explicit dispose, not from a finalizer.
            if (disposing && this.Parent != null) {
                this.Parent.Panels.Remove(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designers use this method to determine when the component is initializing.
        /// </summary>
        public virtual void BeginInit() {
        }

        /// <summary>
        /// Designers use this method to determine when the component is finished initializing.
        /// </summary>
        public virtual void EndInit() {
        }

        /// <summary>
        /// Refreshes the current panel.
        /// </summary>
        public override void Update() {

            // At design time the parent status bar is also refreshed so the designer shows the
            // change. At run time only the panel itself is updated.
            base.Update();
            // refresh the panel
            if (((IWisejComponent)this).DesignMode)
                this.Parent?.Refresh();
        }

        /// <summary>
        /// Returns a string that represents the current panel.
        /// </summary>
        public override string ToString() {
            return GetType().FullName + ", Text: " + Text;
        }

        /// <summary>
        /// Renders the panel configuration for the client.
        /// </summary>
        /// <param name="config">Dynamic configuration object.</param>
        protected override void OnWebRender(object config) {

            base.OnWebRender(config);

            dynamic panel = config;
            // The class name chooses the client-side widget that shows this configuration.
            panel.className = "wisej.web.statusbar.Panel";
            panel.padding = this.Padding;
            panel.minWidth = this.MinWidth;
            panel.alignment = this.Alignment;
            panel.autoSize = this.AutoSize;
            panel.borderStyle = this.BorderStyle;
            panel.toolTipText = TextUtils.EscapeTextInternal(this.ToolTipText, false, false, true);

            // An auto-sized panel sends a null width, so the client sizes it and the stored Width
            // is ignored. MinWidth is still sent in every mode.
            if (this.AutoSize == StatusBarPanelAutoSize.None)
                panel.width = this.Width;
            else
                panel.width = null;

            // The label is escaped as HTML only when AllowHtml is false; the tooltip is always
            // escaped with fixed flags, whatever AllowHtml is.
            panel.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, false, false);

            // The icon fields are sent only once any icon property has created the settings
            // object. A panel that never had an icon sends no icon or iconSize.
            if (_iconSettings != null) {
                panel.icon = _iconSettings.GetSource("Icon");
                // The icon size is sent with the source so the client can lay out the panel.
                panel.iconSize = _iconSettings.GetImageSize();
            }
        }
    }
}
