using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;
namespace Wisej.Web
{
    /// <summary>
    ///  Represents a Windows control that displays other controls inside a frame.
    /// </summary>
    [
            DefaultProperty("Text"),
            DefaultEvent("PanelCollapsed"),
            ApiCategory("Containers"),
            ToolboxItem(true),
            SRDescription("DescriptionPanel"),
            ToolboxBitmap(typeof(System.Windows.Forms.Control), "Panel.bmp"),
            Designer("Wisej.Design.PanelDesigner, Wisej.Framework.Design"),
            Docking(DockingBehavior.Ask)
    ]
    public class Panel : ScrollableControl, IWisejControl, IImage
    {

        internal BitState32 panelState;
        internal const int PANELSTATE_COLLAPSED = 0x0001;
        internal const int PANELSTATE_COLLAPSING = 0x0002;
        internal const int PANELSTATE_SHOWHEADER = 0x0004;
        internal const int PANELSTATE_SHOWCLOSEBUTTON = 0x0008;

        Color _headerBackColor = Color.Empty;
        Color _headerForeColor = Color.Empty;
        int _headerSize = -1;
        PanelAutoShowMode _autoShowMode = PanelAutoShowMode.OnClick;
        ComponentToolCollection _tools;
        internal ImagePropertySettings _imageSettings;

        BorderStyle _borderStyle;
        HeaderPosition _collapseSide;
        Rectangle _restoreBounds;
        HeaderPosition _headerPosition;
        HorizontalAlignment _headerAlignment;

        /// <summary>
        /// Initializes a new instance of the <see cref="Panel"/> class.
        /// </summary>
        public Panel()
        {
            // The close button is shown by default, which matches its DefaultValue(true).
            this.panelState[PANELSTATE_SHOWCLOSEBUTTON] = true;
            this.TabStopInternal = false;

            SetAutoSizeMode(AutoSizeMode.GrowOnly);
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Panel"/> class.
        /// </summary>
        /// <param name="controls">An array of child controls</param>
        public Panel(Control[] controls)
            : this()
        {
            if (controls != null && controls.Length > 0)
                this.Controls.AddRange(controls);
        }

        /// <summary>
        /// Displays a panel that has a defined location, size and optionally a list of child controls.
        /// </summary>
        /// <param name="controls"></param>
        /// <param name="location"></param>
        /// <param name="size"></param>
        public Panel(Point location, Size size, Control[] controls = null)
            : this(controls)
        {
            this.Location = location;
            this.Size = size;
        }
        #region Events

        /// <summary>
        /// Occurs when the value of a tool is clicked.
        /// </summary>				
        [
        SRCategory("CatBehavior"),
        SRDescription("ToolClickDescr")
        ]
        public event ToolClickEventHandler ToolClick
        {
            add { AddHandler(nameof(ToolClick), value); }
            remove { RemoveHandler(nameof(ToolClick), value); }
        }

        /// <summary>
        /// Occurs when the Collapse property value changes.
        /// </summary>
        [
            SRCategory("CatAction"),
            SRDescription("PanelOnPanelCollapsedDescr")
        ]
        public event System.EventHandler PanelCollapsed
        {
            add { AddHandler(nameof(PanelCollapsed), value); }
            remove { RemoveHandler(nameof(PanelCollapsed), value); }
        }

        /// <summary>
        /// Occurs when the Collapse property value changes.
        /// </summary>
        [
            SRCategory("CatAction"),
            SRDescription("PanelOnPanelExpandedDescr")
        ]
        public event System.EventHandler PanelExpanded
        {
            add { AddHandler(nameof(PanelExpanded), value); }
            remove { RemoveHandler(nameof(PanelExpanded), value); }
        }

        /// <summary>
        /// Occurs when the value of the RightToLeftLayout property changes.
        /// </summary>
        [
            SRCategory("CatPropertyChanged"),
            SRDescription("ControlOnRightToLeftLayoutChangedDescr")
        ]
        public event EventHandler RightToLeftLayoutChanged
        {
            add { AddHandler(nameof(RightToLeftLayoutChanged), value); }
            remove { RemoveHandler(nameof(RightToLeftLayoutChanged), value); }
        }

        /// <summary>
        /// Raises the <see cref="E:ToolClick">ToolClick</see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:ToolClickEventArgs"></see> that contains the event data.</param>
        [SRCategory("CatBehavior"), SRDescription("ToolClickDescr")]
        protected virtual void OnToolClick(ToolClickEventArgs e)
        {
            ((ToolClickEventHandler)Events[nameof(ToolClick)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:PanelCollapsed">PanelCollapsed</see> event.
        /// </summary>
        protected virtual void OnPanelCollapsed(System.EventArgs e)
        {
            ((System.EventHandler)Events[nameof(PanelCollapsed)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:PanelExpanded">PanelExpanded</see> event.
        /// </summary>
        protected virtual void OnPanelExpanded(System.EventArgs e)
        {
            ((System.EventHandler)Events[nameof(PanelExpanded)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:RightToLeftLayoutChanged">RightToLeftLayoutChanged</see> event.
        /// </summary>
        protected virtual void OnRightToLeftLayoutChanged(EventArgs e)
        {
            ((EventHandler)Events[nameof(RightToLeftLayoutChanged)])?.Invoke(this, e);
        }

        /// <summary>
        /// Resets the panel and refreshes it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The panel refreshes before the base raises FontChanged, so handlers see the
            // refreshed state.
            Refresh();
            base.OnFontChanged(e);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets and sets the text associated with this panel.
        /// </summary>
        [
        Localizable(true),
        DesignerActionList,
        SRCategory("CatAppearance"),
        SRDescription("PanelTextDescr")
        ]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets and sets the panel's tooltip text.  If AllowHTML is true, the tooltip can contain html tags.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        SRCategory("CatAppearance"),
        SRDescription("PanelToolTipTextDescr")
        ]
        new public string ToolTipText
        {
            get
            {
                return base.ToolTipText;
            }
            set
            {
                base.ToolTipText = value;
            }
        }

        /// <summary>
        /// Gets or sets the header back color.
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("PanelHeaderBackColorDescr")
        ]
        public Color HeaderBackColor
        {
            get
            {
                if (_headerBackColor.IsEmpty)
                    return this.GetThemeHeaderBackColor();

                return _headerBackColor;
            }
            set
            {
                if (_headerBackColor != value)
                {
                    _headerBackColor = value;
                    this.Refresh();
                }
            }
        }

        private bool ShouldSerializeHeaderBackColor()
        {
            return !_headerBackColor.IsEmpty;
        }

        private void ResetHeaderBackColor()
        {
            this.HeaderBackColor = Color.Empty;
        }

        /// <summary>
        /// Returns the color for the panel header.
        /// </summary>
        /// <returns></returns>
        internal virtual Color GetThemeHeaderBackColor()
        {
            return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "backgroundColor", "default");
        }

        /// <summary>
        /// Gets or sets the header fore color.
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("PanelHeaderForeColorDescr")
        ]
        public Color HeaderForeColor
        {
            get
            {
                if (_headerForeColor.IsEmpty)
                    return this.GetThemeHeaderForeColor();

                return _headerForeColor;
            }
            set
            {
                if (_headerForeColor != value)
                {
                    _headerForeColor = value;
                    this.Refresh();
                }
            }
        }

        private bool ShouldSerializeHeaderForeColor()
        {
            return !_headerForeColor.IsEmpty;
        }

        private void ResetHeaderForeColor()
        {
            this.HeaderForeColor = Color.Empty;
        }

        /// <summary>
        /// Returns the caption bar text color.
        /// </summary>
        /// <returns></returns>
        internal virtual Color GetThemeHeaderForeColor()
        {
            return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "textColor", "default");
        }

        /// <summary>
        /// Contains the tool information for the panel's caption.
        /// </summary>
        [
        MergableProperty(false),
        SRCategory("CatBehavior"),
        SRDescription("ToolsDescr"),
        Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public virtual ComponentToolCollection Tools
        {
            get { return _tools = _tools ?? new ComponentToolCollection(this); }
        }

        /// <summary>
        /// Gets or sets the ImageList that contains the <see cref="Image">Images</see> collection and indexer to be displayed in the caption's icon.
        /// </summary>
        [
        DefaultValue((string)null),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("PanelImageListDescr")
        ]
        public ImageList ImageList
        {
            get
            {
                return _imageSettings == null ? null : _imageSettings.ImageList;
            }
            set
            {
                this.ImageSettings.ImageList = value;
            }
        }

        /// <summary>
        /// Returns the image settings of the panel, creating them when needed.
        /// </summary>
        internal virtual ImagePropertySettings ImageSettings
        {
            get
            {
                if (_imageSettings == null)
                    _imageSettings = new PanelImageProperties(this);

                return _imageSettings;
            }
        }

        /// <summary>
        /// Gets or sets the image associated with this control.
        /// </summary>
        [
        Localizable(true),
        SRCategory("CatAppearance"),
        SRDescription("PanelImageDescr"),
        PostbackProperty
        ]
        public Image Image
        {
            get
            {
                return _imageSettings == null ? null : _imageSettings.Image;
            }
            set
            {
                this.ImageSettings.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the image list index value of the image displayed on the control.
        /// </summary>
        [
        DefaultValue(-1),
        Localizable(true),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        SRCategory("CatAppearance"),
        SRDescription("PanelImageIndexDescr")
        ]
        public int ImageIndex
        {
            get
            {
                return GetImageIndex();
            }
            set
            {
                SetImageIndex(value);
            }
        }

        private int GetImageIndex()
        {
            return _imageSettings != null ? _imageSettings.ImageIndex : -1;
        }

        private void SetImageIndex(int value)
        {
            // The settings object is not created just to store the default -1.
            if (_imageSettings != null || value > -1)
                this.ImageSettings.ImageIndex = value;
        }

        /// <summary>
        /// Gets or sets the value of the key used to display the image when the button is visible.
        /// </summary>
        [
        Localizable(true),
        DefaultValue(""),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        SRCategory("CatAppearance"),
        SRDescription("PanelImageKeyDescr")
        ]
        public string ImageKey
        {
            get
            {
                return GetImageKey();
            }
            set
            {
                SetImageKey(value);
            }
        }

        private string GetImageKey()
        {
            return _imageSettings != null ? _imageSettings.ImageKey : string.Empty;
        }

        private void SetImageKey(string value)
        {
            // The settings object is not created for an empty key.
            if (_imageSettings != null || !string.IsNullOrEmpty(value))
                this.ImageSettings.ImageKey = value;
        }

        /// <summary>
        /// Gets or sets the image associated with this control.
        /// </summary>
        [
        Localizable(true),
        TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design"),
        Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        SRCategory("CatAppearance"),
        SRDescription("PanelImageSourceDescr"),
        PostbackProperty
        ]
        public string ImageSource
        {
            get
            {
                return _imageSettings == null ? null : _imageSettings.ImageSource;
            }
            set
            {
                this.ImageSettings.ImageSource = value;
            }
        }

        /// <summary>
        /// Note: method named for compatibility with VS tooling.
        /// </summary>
        private bool ShouldSerializeImage()
        {
            return _imageSettings != null && _imageSettings.ShouldSerializeImage();
        }

        private void ResetImage()
        {
            if (_imageSettings != null)
                _imageSettings.ResetImage();
        }

        /// <summary>
        /// Note: method named for compatibility with VS tooling.
        /// </summary>
        private bool ShouldSerializeImageSource()
        {
            return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
        }

        private void ResetImageSource()
        {
            if (_imageSettings != null)
                _imageSettings.ResetImageSource();
        }

        /// <summary>
        /// Property designates width or height auto-resizing functionality
        /// </summary>
        [
        Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        EditorBrowsable(EditorBrowsableState.Always)
        ]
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
        /// Gets or sets how the Control should automatically resize when setting the AutoSize property is not sufficient. 
        /// </summary>
        /// <value></value>
        [
        Localizable(true),
        Browsable(true),
        DefaultValue(AutoSizeMode.GrowOnly),
        SRCategory("CatLayout"),
        SRDescription("ControlAutoSizeModeDescr")
        ]
        public virtual AutoSizeMode AutoSizeMode
        {
            get
            {
                return GetAutoSizeMode();
            }
            set
            {
                if (this.AutoSizeMode != value)
                {
                    SetAutoSizeMode(value);
                    Parent?.PerformLayout(this, Wisej.Base.PropertyNames.AutoSize);
                }
            }
        }

        /// <summary>
        /// Gets and sets whether to display the header and caption.
        /// </summary>
        [
        DesignerActionList,
        DefaultValue(false),
        SRCategory("CatAppearance"),
        SRDescription("PanelShowHeaderDescr")        
        ]
        public virtual bool ShowHeader
        {
            get
            {
                return this.panelState[PANELSTATE_SHOWHEADER];
            }
            set
            {
                if (ShowHeader != value)
                {
                    this.panelState[PANELSTATE_SHOWHEADER] = value;
                    // The header adds to the collapsed strip size, so a collapsed panel is resized
                    // when the header is shown or hidden.
                    if (this.Collapsed)
                        this.Bounds = this.CollapsedBounds;

                    if (this.AutoSize)
                        this.Parent?.PerformLayout(this, nameof(ShowHeader));

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value whether the panel's container is collapsed.
        /// </summary>
        [
        ResponsiveProperty,
        DefaultValue(false),
        SRCategory("CatAppearance"),
        SRDescription("PanelCollapsedDescr")        
        ]
        public virtual bool Collapsed
        {
            get
            {
                return this.panelState[PANELSTATE_COLLAPSED];
            }
            set
            {
                if (this.Collapsed != value)
                {
                    // A fill-docked panel is never collapsed or expanded; the request is ignored
                    // and no event is raised.
                    if (this.Dock == DockStyle.Fill)
                        return;

                    // The flag is set before the bounds change, because CollapsedBounds and
                    // IsVertical read it. Collapsing is set so that SetBoundsCore lets these
                    // bounds through without rewriting them.
                    this.panelState[PANELSTATE_COLLAPSED] = value;

                    this.SuspendLayout();
                    this.Collapsing = true;
                    try
                    {
                        if (value)
                        {
                            // The bounds must be saved before the collapsed bounds are applied.
                            // CollapsedBounds reads RestoreBounds once Collapsed is true.
                            this.RestoreBounds = this.Bounds;
                            this.Bounds = this.CollapsedBounds;
                            this.OnPanelCollapsed(EventArgs.Empty);
                        }
                        else
                        {
                            this.Bounds = this.RestoreBounds;
                            this.OnPanelExpanded(EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        this.Collapsing = false;
                        this.ResumeLayout();
                    }
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the panel is collapsing.
        /// </summary>
        /// <value>
        /// <c>true</c> if the panel is collapsing; otherwise, <c>false</c>.
        /// </value>
        private bool Collapsing
        {
            get
            {
                return this.panelState[PANELSTATE_COLLAPSING];
            }
            set
            {
                this.panelState[PANELSTATE_COLLAPSING] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to display the close button.
        /// </summary>
        [
        DesignerActionList,
        ResponsiveProperty,
        DefaultValue(true),
        SRCategory("CatAppearance"),
        SRDescription("PanelShowCloseButtonDescr")        
        ]
        public virtual bool ShowCloseButton
        {
            get
            {
                return this.panelState[PANELSTATE_SHOWCLOSEBUTTON];
            }
            set
            {
                if (ShowCloseButton != value)
                {
                    this.panelState[PANELSTATE_SHOWCLOSEBUTTON] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style for this Panel.
        /// </summary>
        [
        DefaultValue(BorderStyle.None),
        SRCategory("CatAppearance"),
        SRDescription("PanelBorderStyleDescr")
        ]
        public virtual BorderStyle BorderStyle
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
                    if (this.AutoSize)
                        this.Parent?.PerformLayout(this, nameof(BorderStyle));
                }
            }
        }

        /// <summary>
        /// Gets or sets the direction of the panel when collapsed.
        /// </summary>
        [
        ResponsiveProperty,
        DefaultValue(HeaderPosition.Top),
        SRCategory("CatAppearance"),
        SRDescription("PanelCollapseSideDescr")
        ]
        public virtual HeaderPosition CollapseSide
        {
            get
            {
                return _collapseSide;
            }
            set
            {
                if (_collapseSide != value)
                {
                    _collapseSide = value;

                    // The strip is recomputed for the new side. Only the size is set here; the
                    // location is left as it is.
                    if (this.Collapsed)
                    {
                        var cb = this.CollapsedBounds;
                        this.Collapsing = true;
                        try
                        {
                            this.Width = cb.Width;
                            this.Height = cb.Height;
                        }
                        finally
                        {
                            this.Collapsing = false;
                        }
                    }

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the previous size and position of the panel.
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Rectangle RestoreBounds
        {
            get
            {
                return _restoreBounds;
            }
            set
            {
                _restoreBounds = value;
            }
        }

        /// <summary>
        /// Note: method named for compatibility with VS tooling.
        /// </summary>
        private bool ShouldSerializeRestoreBounds()
        {
            // The restore bounds are saved only while collapsed, because they are the only record
            // of the expanded size then.
            return (this.Collapsed && !_restoreBounds.IsEmpty);
        }

        /// <summary>
        /// Gets or sets the panel header position.
        /// </summary>
        [
        ResponsiveProperty,
        DefaultValue(HeaderPosition.Top),
        SRCategory("CatAppearance"),
        SRDescription("PanelHeaderPositionDescr")
        ]
        public virtual HeaderPosition HeaderPosition
        {
            get
            {
                return _headerPosition;
            }
            set
            {
                if (_headerPosition != value)
                {
                    // In the designer, if the collapse side followed the header position, it keeps
                    // following it.
                    if (DesignMode && _collapseSide == _headerPosition)
                        _collapseSide = value;
			
                    _headerPosition = value;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the captionbar height.
        /// </summary>
        [
        ResponsiveProperty,
        SRCategory("CatAppearance"),
        SRDescription("PanelHeaderSizeDescr")
        ]
        public int HeaderSize
        {
            get
            {
                // Zero or -1 means the header size comes from the theme: the caption height for
                // horizontal headers, the caption width for vertical ones.
                if (_headerSize <= 0)
                    return !this.IsVertical ? ClientThemeReader.GetCaptionHeight(this.GetTheme(), this) : ClientThemeReader.GetCaptionWidth(this.GetTheme(), this);

                return _headerSize;
            }
            set
            {
                if (_headerSize != value)
                {
                    // -1 is the "use theme" value. Any lower value is rejected, but 0 is accepted
                    // and also falls back to the theme.
                    if (value < -1)
                        throw new ArgumentOutOfRangeException("HeaderSize");

                    _headerSize = value;

                    // Header size changes the collapsed strip, so a collapsed panel is resized at
                    // once.
                    if (this.Collapsed)
                        this.Bounds = this.CollapsedBounds;

                    if (this.AutoSize)
                        this.Parent?.PerformLayout(this, nameof(HeaderSize));

					Refresh();
                }
            }
        }

        /// <summary>
        /// Note: method named for compatibility with VS tooling.
        /// </summary>
        private bool ShouldSerializeHeaderSize()
        {
            // Only an explicit positive size is saved; zero and -1 both mean the theme value.
            return _headerSize > 0;
        }

        private void ResetHeaderSize()
        {
            this.HeaderSize = -1;
        }

        /// <summary>
        /// Gets or sets the caption alignment for captions that fits the width.
        /// </summary>
        [
        DefaultValue(HorizontalAlignment.Left),
        SRCategory("CatAppearance"),
        SRDescription("PanelHeaderAlignmentDescr")
        ]
        public virtual HorizontalAlignment HeaderAlignment
        {
            get
            {
                return _headerAlignment;
            }
            set
            {
                if (_headerAlignment != value)
                {
                    _headerAlignment = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value to automatically expand or collapse the panel as the mouse enters or leaves the collapsed header.
        /// </summary>
        [
        DefaultValue(PanelAutoShowMode.OnClick),
        SRCategory("CatAppearance"),
        SRDescription("PanelAutoShowDescr")
        ]
        public virtual PanelAutoShowMode AutoShow
        {
            get
            {
                return _autoShowMode;
            }
            set
            {
                if (this.AutoShow != value)
                {
                    _autoShowMode = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// The Panel cannot receive focus.
        /// </summary>
        [
        DefaultValue(false)
        ]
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
        /// The panel is not focusable.
        /// </summary>
        [
        DefaultValue(false),
        SRCategory("CatBehavior"),
        SRDescription("ControlFocusableDescr")
        ]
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
        /// Gets the display rectangle for the child controls of this container.  
        /// We adjust the size of the display rectangle to account for the border size and the header size.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                // This is the rectangle we need to adjust the displayrectangle against.
                // The client area of ourselves represents the largest area we can position our scrollbars against.
                var rect = base.DisplayRectangle;
                var offset = DesignMode ? rect.Location : Point.Empty;

                // While collapsed, children are laid out against the display size of the restore
                // bounds, so they keep their layout and do not squeeze into the strip.
                var client = this.Collapsed ? new Rectangle(offset, this.AdjustBounds(this.RestoreBounds, true).Size) :
                                              new Rectangle(offset, this.ClientArea.Size);

                if (!client.IsEmpty)
                {
                    if (this.VScroll || this.HScroll)
                    {
                        var size = this.ScrollBarSize;
                        var overlapped = this.OverlappedScrollbars;

                        if (this.VScroll)
                        {
                            // Non-overlapping scrollbars take space from the client area, except
                            // in the designer.
                            if (!overlapped && !DesignMode) client.Width -= size.Width;
                            client.Height = rect.Height;
                        }

                        if (this.HScroll)
                        {
                            if (!overlapped && !DesignMode) client.Height -= size.Height;
                            client.Width = rect.Width;
                        }
                    }

                    // adjust the display rectangle with the padding.
                    var padding = this.Padding;
                    // The designer adds forced padding, so it is subtracted here before padding is
                    // applied again.
                    if (DesignMode)
                    {
                        // remove the forced padding in DesignMode.
                        client.X -= padding.Left;
                        client.Y -= padding.Top;
                    }
                    client = Wisej.Web.Layout.LayoutEngine.AdjustRect(client, padding);
                }

                return client;
            }
        }

        /// <summary>
        /// Gets the client area of the Panel. 
        /// </summary>
        internal protected override Rectangle ClientArea
        {
            get
            {
                return this.AdjustBounds(base.ClientArea, false);
            }
        }

        /// <summary>
        /// Adjusts the client rectangle based on the panel's border and caption size.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="display"></param>
        /// <returns></returns>
        Rectangle AdjustBounds(Rectangle bounds, bool display)
        {
            var theme = this.GetTheme();
            var borderKey = "border" + this.BorderStyle.ToString();
            var borderInsets = ClientThemeReader.GetInsets(theme, this, borderKey, includePadding: true);

            // When display is true, only the size shrinks and the origin stays put. The result is
            // used as a size, not as a position inside the panel.
            if (!display)
            {
                // remove the border.
                bounds.Y += borderInsets.Top;
                bounds.X += borderInsets.Left;
            }

            bounds.Width -= borderInsets.Horizontal;
            bounds.Height -= borderInsets.Vertical;

            if (this.ShowHeader)
            {
                int captionSize = this.HeaderSize;

                // While collapsed, the caption is subtracted only if the header lies along the
                // collapse axis. The offset is applied on the collapse axis whatever the header
                // position is.
                if (this.Collapsed)
                {
                    if (this.IsVertical)
                    {
                        if (this.HeaderPosition == HeaderPosition.Left || this.HeaderPosition == HeaderPosition.Right)
                            bounds.Width -= captionSize;

                        if (!display)
                            bounds.X += captionSize;
                    }
                    else
                    {
                        if (this.HeaderPosition == HeaderPosition.Top || this.HeaderPosition == HeaderPosition.Bottom)
                            bounds.Height -= captionSize;

                        if (!display)
                            bounds.Y += captionSize;
                    }
                }
                else
                {
                    if (this.IsVertical)
                    {
                        bounds.Width -= captionSize;

                        if (this.HeaderPosition == HeaderPosition.Left)
                            bounds.X += captionSize;
                    }
                    else
                    {
                        bounds.Height -= captionSize;

                        if (this.HeaderPosition == HeaderPosition.Top)
                            bounds.Y += captionSize;
                    }
                }
            }

            // ensure the returned rectangle has valid size at minimum 0.
            bounds.Width = Math.Max(0, bounds.Width);
            bounds.Height = Math.Max(0, bounds.Height);

            return bounds;
        }

        /// <summary>
        /// This is the last value computed by CollapsedBounds. SetBoundsCore moves it with the
        /// restore bounds while collapsed.
        /// </summary>
        Rectangle _collapsedBounds;

        /// <summary>
        /// Gets the bounds of this panel when collapsed.
        /// </summary>
        internal protected virtual Rectangle CollapsedBounds
        {
            get
            {
                int captionSize = 0;
                var theme = this.GetTheme();
                // Once collapsed, the current Bounds are the strip itself, so the saved full
                // bounds are used as the base instead.
                var bounds = this.Collapsed ? this.RestoreBounds : this.Bounds;

                if (this.ShowHeader)
                {
                    captionSize = this.HeaderSize;
                    // If the header size is zero or less, a value from the font is used. For
                    // example, a FontHeight of 16 gives 25.
                    if (captionSize <= 0)
                        captionSize = this.FontHeight + 9; // add some spacing between the caption and the panel text
                }

                var borderKey = "border" + this.BorderStyle.ToString();
                var borderInsets = ClientThemeReader.GetInsets(theme, this, borderKey, includePadding: true);
                // The border thickness across the collapsed strip is added, so the strip holds
                // both the header and the border.
                if (this.IsVertical)
                    captionSize += borderInsets.Left + borderInsets.Right;
                else
                    captionSize += borderInsets.Top + borderInsets.Bottom;

                switch (this.CollapseSide)
                {
                    case HeaderPosition.Left:
                        bounds.Width = captionSize;
                        break;

                    // The right edge stays fixed and the strip is placed against it. For example,
                    // X=10, Width=200 and a caption size of 30 give X=180, Width=30.
                    case HeaderPosition.Right:
                        bounds.X = bounds.Right;
                        bounds.Width = captionSize;
                        bounds.X -= bounds.Width;
                        break;

                    case HeaderPosition.Top:
                        bounds.Height = captionSize;
                        break;

                    // The bottom edge stays fixed, the same way as the Right case but on the
                    // vertical axis.
                    case HeaderPosition.Bottom:
                        bounds.Y = bounds.Bottom;
                        bounds.Height = captionSize;
                        bounds.Y -= bounds.Height;
                        break;
                }

                // The result is cached so that SetBoundsCore can adjust it and use its size while
                // collapsed.
                return _collapsedBounds = bounds;
            }
        }

        /// <summary>
        /// Returns true if the header position/side is vertical.
        /// </summary>
        internal protected bool IsVertical
        {
            get
            {
                // While collapsed, orientation follows CollapseSide; otherwise it follows
                // HeaderPosition. HeaderSize and the bounds math change with Collapsed because of
                // this.
                if (Collapsed)
                    return CollapseSide == HeaderPosition.Left || CollapseSide == HeaderPosition.Right;
                else
                    return HeaderPosition == HeaderPosition.Left || HeaderPosition == HeaderPosition.Right;
            }
        }

        /// <summary>
        /// This bit in the inherited control state holds RightToLeftLayout.
        /// </summary>
        const ulong STATE_RIGHTTOLEFTLAYOUT = 0x1000000000;

        /// <summary>
        /// Gets or sets a value indicating whether controls in this container should be laid out from right to left.
        /// </summary>
        [
        DefaultValue(false),
        Localizable(true),
        SRCategory("CatAppearance"),
        SRDescription("ControlRightToLeftLayoutDescr")
        ]
        public virtual bool RightToLeftLayout
        {
            get
            {
                return this.state[STATE_RIGHTTOLEFTLAYOUT];
            }
            set
            {
                if (this.RightToLeftLayout != value)
                {
                    this.state[STATE_RIGHTTOLEFTLAYOUT] = value;
                    this.SuspendLayout();
                    try
                    {
                        // In the designer, the handle is recreated so that the new layout
                        // direction is picked up.
                        if (this.DesignMode)
                            this.RecreateHandle();

                        this.OnRightToLeftLayoutChanged(EventArgs.Empty);
                    }
                    finally
                    {
                        // Layout resumes without an immediate pass, then runs one explicit pass
                        // tagged as a RightToLeft change.
                        this.ResumeLayout(false);
                        this.PerformLayout(this, Wisej.Base.PropertyNames.RightToLeft);
                    }
                    this.Update();
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Performs cleanup work on a ComponentToolCollection object until it is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">Flag</param>
        protected override void Dispose(bool disposing)
        {
            // The tools are unregistered even when finalizing. They are cleared and released only
            // on explicit dispose.
            ComponentManager.Unregister(_tools);
            if (disposing)
            {
                _tools?.Clear(true);
                _tools = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the panel size based on the client size adding the panel borders.
        /// </summary>
        /// <param name="clientSize"></param>
        /// <returns></returns>
        protected override Size SizeFromClientSize(Size clientSize)
        {
            var size = clientSize;
            var theme = this.GetTheme();
            var borderKey = "border" + this.BorderStyle.ToString();
            var borderInsets = ClientThemeReader.GetInsets(theme, this, borderKey , includePadding: true);

            size.Width += borderInsets.Horizontal;
            size.Height += borderInsets.Vertical;

            if (this.ShowHeader)
            {
                if (this.IsVertical)
                    size.Width += this.HeaderSize;
                else
                    size.Height += this.HeaderSize;
            }

            return size;
        }

        /// <summary>
        /// Resets the bounds when the control is collapsing. 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="specified"></param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // While collapsed, outside moves and resizes are redirected into the restore bounds so
            // that expanding later uses them; the size actually applied stays pinned to the
            // collapsed strip. The Collapsing flag skips this so that Collapsed can set the real
            // bounds itself.
            if (this.Collapsed && !this.Collapsing)
            {
                _restoreBounds.X = x;
                _collapsedBounds.X = x;
                _restoreBounds.Y = y;
                _collapsedBounds.Y = y;
                switch (this.CollapseSide)
                {
                    case HeaderPosition.Top:
                        _restoreBounds.Width = width;
                        _collapsedBounds.Width = width;
                        height = _collapsedBounds.Height;
                        break;

                    // For a bottom-collapsed panel that is undocked or docked to the bottom, the
                    // restore rectangle is moved so that its bottom edge lines up with the new
                    // bottom edge. For example, y=100, height=30 and a restore height of 200 give
                    // a restore Y of -70.
                    case HeaderPosition.Bottom:
                        if (this.Dock == DockStyle.None || this.Dock == DockStyle.Bottom)
                            _restoreBounds.Y = y + height - _restoreBounds.Height;
                        _restoreBounds.Width = width;
                        _collapsedBounds.Width = width;
                        height = _collapsedBounds.Height;						

                        break;

                    case HeaderPosition.Left:
                        _restoreBounds.Height = height;
                        _collapsedBounds.Height = height;
                        width = _collapsedBounds.Width;
                        break;

                    // For a right-collapsed panel that is undocked or docked to the right, the
                    // restore rectangle is moved so that its right edge lines up with the new
                    // right edge, the same way the bottom case does it.
                    case HeaderPosition.Right:
                        if (this.Dock == DockStyle.None || this.Dock == DockStyle.Right)
                            _restoreBounds.X = x + width - _restoreBounds.Width;
                        _restoreBounds.Height = height;
                        _collapsedBounds.Height = height;
                        width = _collapsedBounds.Width;
                        break;
                }

                // In the designer, the position is shifted by the parent's scroll offset so that
                // the stored bounds do not include the current scroll position.
                if (this.DesignMode)
                {
                    // adjust the bounds with the parent's autoscroll position if needed.

                    var parent = this.Parent;

                    if (parent != null && parent.AutoScroll)
                    {
                        var position = parent.AutoScrollPosition;
                        _restoreBounds.Offset(-position.X, -position.Y);
                        _collapsedBounds.Offset(-position.X, -position.Y);
                    }
                }
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Overrides the GetPreferredSize to handle some specific conditions.  
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override Size GetPreferredSize(Size proposedSize)
        {
            var dock = this.Dock;

            // When the panel is docked to the top or bottom, usually the user wants a panel full parent's width.
            if ((dock == DockStyle.Top || dock == DockStyle.Bottom) && proposedSize.Width == 0 && this.Parent != null)
                proposedSize.Width = this.Parent.DisplayRectangle.Width;
            // When the panel is docked to the left or right, usually the user wants a panel full parent's height.
            else if ((dock == DockStyle.Left || dock == DockStyle.Right) && proposedSize.Height == 0 && this.Parent != null)
                proposedSize.Height = this.Parent.DisplayRectangle.Height;

            return base.GetPreferredSize(proposedSize);           
        }

        /// <summary>
        /// Returns the preferred size of the panel based on the proposed size.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        internal override Size GetPreferredSizeCore(Size proposedSize)
        {
            // a collapsed panel is always of the same size.
            if (this.Collapsed)
                return this.Size;

            // Borders, header and padding are taken off the proposed size before the children are
            // measured, and then added back.
            var borders = this.Padding.Size + this.SizeFromClientSize(Size.Empty);

            return (LayoutEngine.GetPreferredSize(this, proposedSize - borders) + borders);
        }

        /// <summary>
        /// Returns pertinent panel information as a sting.
        /// </summary>
        /// <returns></returns>
        override public string ToString()
        {
            return base.ToString() + ", BorderStyle: " + this.BorderStyle;
        }

        #endregion

        #region IImage Members

        ContentAlignment IImage.ImageAlign
        {
            get { return ContentAlignment.MiddleLeft; }
            set { }
        }

        #endregion

        #region IWebUIObject

        void ProcessToolClickWebEvent(WisejEventArgs e)
        {
            ComponentTool tool = e.Parameters.Tool;
            if (tool != null)
                OnToolClick(new ToolClickEventArgs(tool));
        }

        string IWisejControl.AppearanceKey => AppearanceKey ?? "panel";

        protected override void OnWebUpdate(dynamic state)
        {
            // While collapsed, the size along the collapse axis is not taken from the browser; the
            // server keeps the strip size.
            if (state.collapsed ?? false)
            {
                if (this.IsVertical)
                    state.Delete("width");
                else
                    state.Delete("height");
            }

            base.OnWebUpdate((object)state);
        }

        protected override void OnWebEvent(WisejEventArgs e)
        {
            switch (e.Type)
            {
                case "collapse":
                    this.Collapsed = true;
                    break;

                case "expand":
                    this.Collapsed = false;
                    break;

                case "toolClick":
                    ProcessToolClickWebEvent(e);
                    break;

                default:
                    base.OnWebEvent(e);
                    break;
            }
        }

        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            config.className = "wisej.web.Panel";
            config.appearance = ((IWisejControl)this).AppearanceKey;
            this.RenderPanelProperties(config);

            // register for expand/collapse events.
            config.wiredEvents.Add("collapse", "expand", "toolClick(Tool)");
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void RenderPanelProperties(dynamic config)
        {
            config.autoShow = this.AutoShow;
            config.collapsed = this.Collapsed;
            config.showCaption = this.ShowHeader;
            config.borderStyle = this.BorderStyle;
            config.collapseSide = this.CollapseSide;
            config.restoreBounds = this.RestoreBounds;
            config.captionPosition = this.HeaderPosition;
            config.captionAlignment = this.HeaderAlignment;
            config.showCloseButton = this.ShowCloseButton;
            config.caption = this.Text;

            if (this.ShowHeader)
            {
                // The raw fields are sent, not the themed getters. An empty color means the client
                // uses its own theme.
                config.headerTextColor = _headerForeColor;
                config.headerBackgroundColor = _headerBackColor;

                // Without an explicit size, null is sent so that the client uses the theme caption
                // size.
                if (ShouldSerializeHeaderSize())
                    config.headerSize = this.HeaderSize;
                else
                    config.headerSize = null;
            }

            if (_imageSettings != null)
            {
                config.icon = _imageSettings.GetSource("Image");
                config.iconSize = _imageSettings.GetImageSize();
            }

            if (_tools != null)
                config.tools = _tools.Render();

            config.rtlLayout = this.RightToLeftLayout;

            // A transparent back color is sent as null.
            if (this.BackColor != Color.Transparent)
                config.backgroundColor = this.BackColor;
            else
                config.backgroundColor = null;
        }

        private class PanelImageProperties : ImagePropertySettings
        {
            private Panel panel;
            public PanelImageProperties(Panel owner)
                : base(owner)
            {
                this.panel = owner;
            }

            protected override void Update()
            {
                base.Update();
                // Image changes repaint the owning panel.
                this.panel?.Refresh();
            }
        }
        #endregion
    }
}
