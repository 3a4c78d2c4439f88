using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Web.Layout;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Defines a container control that holds other controls.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Panel))]
	[DefaultEvent("PanelCollapsed")]
	[DefaultProperty("Text")]
	[SRDescription("DescriptionPanel")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[Designer("Wisej.Web.Design.PanelDesigner, Wisej.Web.Design")]
	public class Panel : ScrollableControl, IWisejControl
	{
		#region Members

		/// <summary>
		/// The current panel state.
		/// </summary>
		private uint panelState = 0;
		internal const uint PANELSTATE_COLLAPSED = 1;
		internal const uint PANELSTATE_COLLAPSING = 2;
		internal const uint PANELSTATE_SHOWHEADER = 4;
		internal const uint PANELSTATE_SHOWCLOSEBUTTON = 8;

		// control state flag used by RightToLeftLayout.
		private const long STATE_RTLLAYOUT = 0x1000000000L;

		Color _headerBackColor;
		Color _headerForeColor;
		ComponentToolCollection _tools;
		internal ImagePropertySettings _imageSettings;
		private string _tooltipText = String.Empty;
		private BorderStyle _borderStyle;
		private HeaderPosition _collapseSide;
		private Rectangle _restoreBounds;
		private HeaderPosition _headerPosition = HeaderPosition.Top;
		private HorizontalAlignment _headerAlignment = HorizontalAlignment.Left;
		private int _headerSize = -1;
		private PanelAutoShowMode _autoShowMode = PanelAutoShowMode.OnClick;
		private Rectangle _collapsedBounds;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates new instance of the Panel control with default settings.
		/// </summary>
		public Panel()
		{
			// The close button is on by default, matching the DefaultValue(true) declared on
			// ShowCloseButton.
			this.SetPanelState(PANELSTATE_SHOWCLOSEBUTTON, true);
			this.TabStop = false;
			this.SetAutoSizeMode(AutoSizeMode.GrowOnly);
			this.SetStyle(ControlStyles.Selectable, false);
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the Panel has been collapsed.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("PanelOnPanelCollapsedDescr")]
		public event EventHandler PanelCollapsed {
			add { this.AddHandler("PanelCollapsed", value); }
			remove { this.RemoveHandler("PanelCollapsed", value); }
		}
		/// <summary>
		/// Occurs when the Panel has been expanded.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("PanelOnPanelExpandedDescr")]
		public event EventHandler PanelExpanded {
			add { this.AddHandler("PanelExpanded", value); }
			remove { this.RemoveHandler("PanelExpanded", value); }
		}

		/// <summary>
		/// Occurs when a tool is clicked.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		public event ToolClickEventHandler ToolClick {
			add { this.AddHandler("ToolClick", value); }
			remove { this.RemoveHandler("ToolClick", value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="RightToLeftLayout"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnRightToLeftLayoutChangedDescr")]
		public event EventHandler RightToLeftLayoutChanged {
			add { this.AddHandler("RightToLeftLayoutChanged", value); }
			remove { this.RemoveHandler("RightToLeftLayoutChanged", value); }
		}

		/// <summary>
		/// Raises the <see cref="ToolClick"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="ToolClickEventArgs"/> that contains the event data.
		/// </param>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			var eventHandlerFor = (ToolClickEventHandler)Events["ToolClick"];
			eventHandlerFor?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="PanelCollapsed"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnPanelCollapsed(EventArgs e)
		{
			var eventHandlerFor = (EventHandler)Events["PanelCollapsed"];
			eventHandlerFor?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="PanelExpanded"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnPanelExpanded(EventArgs e)
		{
			var eventHandlerFor = (EventHandler)Events["PanelExpanded"];
			eventHandlerFor?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="RightToLeftLayoutChanged"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnRightToLeftLayoutChanged(EventArgs e)
		{
			var eventHandlerFor = (EventHandler)Events["RightToLeftLayoutChanged"];
			eventHandlerFor?.Invoke(this, e);
		}

		#endregion

		#region Properties
		#region Text

		/// <summary>
		/// Gets or sets the matching text on the Panel.
		/// </summary>
		[DesignerActionList]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelTextDescr")]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				if (base.Text != value) {
					base.Text = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text to be displayed to the user.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelToolTipTextDescr")]
		public string ToolTipText {
			get {
				return this._tooltipText;
			}
			set {
				if (value == null)
					value = string.Empty;
				if (_tooltipText != value) {
					this._tooltipText = value;
					this.Update();
				}
			}
		}
		#endregion
		#region Tools

		/// <summary>
		/// Gets the collection of tools of the Panel.
		/// </summary>
		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual ComponentToolCollection Tools {
			get {
				return this._tools ?? (this._tools = new ComponentToolCollection(this));
			}
		}
		#endregion
		#region HeaderBackColor

		/// <summary>
		/// Gets or sets the back color of the header area.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("PanelHeaderBackColorDescr")]
		public Color HeaderBackColor {
			get {
				if (!this._headerBackColor.IsEmpty)
					return this._headerBackColor;

				return GetThemeHeaderBackColor();
			}
			set {
				if (_headerBackColor != value) {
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

		internal virtual Color GetThemeHeaderBackColor()
		{
			return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "backgroundColor", "default");
		}
		#endregion
		#region HeaderForeColor

		/// <summary>
		/// Gets or sets the foreground color of the header area.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("PanelHeaderForeColorDescr")]
		public Color HeaderForeColor {
			get {
				if (!this._headerForeColor.IsEmpty)
					return this._headerForeColor;

				return GetThemeHeaderForeColor();
			}
			set {
				if (_headerForeColor != value) {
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

		internal virtual Color GetThemeHeaderForeColor()
		{
			return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "textColor", "default");
		}
		#endregion
		#region ImageList

		/// <summary>
		/// Gets or sets the image list used to source the image displayed on the control.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelImageListDescr")]
		public ImageList ImageList {
			get {
				return _imageSettings == null ? null : _imageSettings.ImageList;
			}
			set {
				ImageSettings.ImageList = value;
			}
		}

		internal virtual ImagePropertySettings ImageSettings {
			get {
				return _imageSettings ?? (_imageSettings = new PanelImageProperties(this));
			}
		}

		/// <summary>
		/// Gets or sets the image that is displayed on the Panel.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelImageDescr")]
		public Image Image {
			get {
				return _imageSettings == null ? null : _imageSettings.Image;
			}
			set {
				ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the index value of the image displayed on the Panel.
		/// </summary>
		[DefaultValue(-1)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelImageIndexDescr")]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public int ImageIndex {
			get {
				return GetImageIndex();
			}
			set {
				SetImageIndex(value);
			}
		}

		private int GetImageIndex()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageIndex;

			return -1;
		}

		private void SetImageIndex(int value)
		{
			// ImagePropertySettings are not created for the default index -1, so an untouched
			// panel never allocates them.
			if (_imageSettings != null || value > -1)
				ImageSettings.ImageIndex = value;
		}

		/// <summary>
		/// Gets or sets the key accessor for the image in the <see cref="ImageList"/> that is displayed on the Panel.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelImageKeyDescr")]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public string ImageKey {
			get {
				return GetImageKey();
			}
			set {
				SetImageKey(value);
			}
		}

		private string GetImageKey()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageKey;

			return string.Empty;
		}

		private void SetImageKey(string value)
		{
			// As with the index, an empty key does not create the image settings.
			if (_imageSettings != null || !string.IsNullOrEmpty(value))
				ImageSettings.ImageKey = value;
		}

		/// <summary>
		/// Gets or sets the URL or the HTML for the image.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelImageSourceDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public string ImageSource {
			get {
				return _imageSettings == null ? null : _imageSettings.ImageSource;
			}
			set {
				ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeImage()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}
		#endregion
		#region AutoSize

		/// <summary>
		/// Gets or sets whether the control resizes based on its contents.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public override bool AutoSize {
			get {
				return base.AutoSize;
			}
			set {
				base.AutoSize = value;
			}
		}

		/// <summary>
		/// Determines whether the control has a fixed size or it can grow.
		/// </summary>
		[Localizable(true)]
		[Browsable(true)]
		[DefaultValue(AutoSizeMode.GrowOnly)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlAutoSizeModeDescr")]
		public virtual AutoSizeMode AutoSizeMode {
			get {
				return this.GetAutoSizeMode();
			}
			set {
				if (this.AutoSizeMode != value) {
					this.SetAutoSizeMode(value);

					// align the parent contents.
					Parent?.PerformLayout(this, PropertyNames.AutoSize);
				}
			}
		}
		#endregion
		#region Header

		/// <summary>
		/// Gets or sets whether the header is shown when the control is not collapsed.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelShowHeaderDescr")]
		public virtual bool ShowHeader {
			get {
				return this.GetPanelState(PANELSTATE_SHOWHEADER);
			}
			set {
				if (this.ShowHeader != value) {
					this.SetPanelState(PANELSTATE_SHOWHEADER, value);

					// Showing or hiding the header changes the size of the collapsed strip, so a
					// collapsed panel is resized to match.
					if (Collapsed)
						Bounds = CollapsedBounds;

					Refresh();
				}
			}
		}
		#endregion
		#region Collapsed

		/// <summary>
		/// Gets or sets whether the content of the control is visible.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelCollapsedDescr")]
		public virtual bool Collapsed {
			get {
				return this.GetPanelState(PANELSTATE_COLLAPSED);
			}
			set {
				if (Collapsed != value) {
					// A fill-docked panel cannot collapse; the request is ignored silently, so no
					// Collapsed or Expanded event is raised and the state flag stays unchanged.
					if (this.Dock == DockStyle.Fill)
						return;

					// The flag is set before the bounds change so that CollapsedBounds, IsVertical
					// and AdjustBounds already see the new state while the bounds are being
					// assigned.
					this.SetPanelState(PANELSTATE_COLLAPSED, value);

					this.SuspendLayout();
					// Collapsing makes SetBoundsCore pass the new bounds straight through; without
					// it, assigning CollapsedBounds would be treated as a user move and would
					// overwrite RestoreBounds.
					this.Collapsing = true;
					try {
						if (value) {
							// Saved before shrinking, so expanding can return to exactly this
							// rectangle.
							this.RestoreBounds = Bounds;
							Bounds = CollapsedBounds;
							OnPanelCollapsed(EventArgs.Empty);
						} else {
							Bounds = this.RestoreBounds;
							OnPanelExpanded(EventArgs.Empty);
						}
					} finally {
						// Cleared in finally so that a throwing event handler cannot leave
						// SetBoundsCore bypassing its restore-bounds bookkeeping.
						this.Collapsing = false;
						this.ResumeLayout(true);
					}

					Update();
				}
			}
		}

		bool Collapsing {
			get {
				return this.GetPanelState(PANELSTATE_COLLAPSING);
			}
			set {
				this.SetPanelState(PANELSTATE_COLLAPSING, value);
			}
		}
		#endregion
		#region ShowCloseButton

		/// <summary>
		/// Gets or sets whether the close button is visible on the panel header.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelShowCloseButtonDescr")]
		public virtual bool ShowCloseButton {
			get {
				return this.GetPanelState(PANELSTATE_SHOWCLOSEBUTTON);
			}
			set {
				if (this.ShowCloseButton != value) {
					this.SetPanelState(PANELSTATE_SHOWCLOSEBUTTON, value);
					Update();
				}
			}
		}
		#endregion
		#region BorderStyle

		/// <summary>
		/// Gets or sets the border style for a control.
		/// </summary>
		[DefaultValue(BorderStyle.None)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelBorderStyleDescr")]
		public virtual BorderStyle BorderStyle {
			get {
				return _borderStyle;
			}
			set {
				if (_borderStyle != value) {
					_borderStyle = value;

					Refresh();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region CollapseSide

		/// <summary>
		/// Gets or sets the side where the panel's content is hidden.
		/// </summary>
		[DefaultValue(HeaderPosition.Top)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelCollapseSideDescr")]
		public virtual HeaderPosition CollapseSide {
			get {
				return _collapseSide;
			}
			set {
				if (_collapseSide != value) {
					_collapseSide = value;

					if (Collapsed)
						this.Bounds = CollapsedBounds;

					Update();
				}
			}
		}
		#endregion
		#region RestoreBounds

		/// <summary>
		/// Gets or sets the size and location of the control when it is expanded.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Rectangle RestoreBounds {
			get {
				return _restoreBounds;
			}
			set {
				_restoreBounds = value;
			}
		}

		private bool ShouldSerializeRestoreBounds()
		{
			// RestoreBounds is serialized only while collapsed; otherwise the actual Bounds
			// already hold the expanded size.
			return Collapsed && _restoreBounds.IsEmpty == false;
		}
		#endregion
		#region HeaderPosition

		/// <summary>
		/// Gets or sets the position of the header on the control.
		/// </summary>
		[DefaultValue(HeaderPosition.Top)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelHeaderPositionDescr")]
		public virtual HeaderPosition HeaderPosition {
			get {
				return _headerPosition;
			}
			set {
				if (_headerPosition != value) {
					// keep collapse side in synch unless
					// it has been set intentionaly.
					if (_collapseSide == _headerPosition)
						_collapseSide = value;

					_headerPosition = value;

					if (Collapsed)
						this.Bounds = CollapsedBounds;

					Refresh();
				}
			}
		}
		#endregion
		#region HeaderSize

		/// <summary>
		/// Gets or sets the size of the header if visible or collapsed.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("PanelHeaderSizeDescr")]
		public int HeaderSize {
			get {
				// -1 auto.
				if (_headerSize <= 0)
					return IsVertical ?
						ClientThemeReader.GetCaptionWidth(this.GetTheme(), this) :
						ClientThemeReader.GetCaptionHeight(this.GetTheme(), this);

				return _headerSize;
			}
			set {
				if (_headerSize != value) {
					if (value < -1)
						throw new ArgumentOutOfRangeException("HeaderSize");

					_headerSize = value;

					Refresh();
				}
			}
		}

		private bool ShouldSerializeHeaderSize()
		{
			return _headerSize > 0;
		}

		private void ResetHeaderSize()
		{
			HeaderSize = -1;
		}
		#endregion
		#region HeaderAlignment

		/// <summary>
		/// Gets or sets the horizontal alignment of the control's header.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelHeaderAlignmentDescr")]
		public virtual HorizontalAlignment HeaderAlignment {
			get {
				return _headerAlignment;
			}
			set {
				if (_headerAlignment != value) {
					_headerAlignment = value;

					Update();
				}
			}
		}
		#endregion
		#region AutoShow

		/// <summary>
		/// Gets or sets how the panel is shown when it's collapsed.
		/// </summary>
		[DefaultValue(PanelAutoShowMode.OnClick)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelAutoShowDescr")]
		public virtual PanelAutoShowMode AutoShow {
			get {
				return _autoShowMode;
			}
			set {
				if (AutoShow != value) {
					_autoShowMode = value;
					Update();
				}
			}
		}
		#endregion
		#region DefaultSize

		/// <summary>
		/// Gets the default size of a control.
		/// </summary>
		/// <value>The default <see cref="T:System.Drawing.Size"/> of a control.</value>
		protected override Size DefaultSize {
			get {
				return new Size(200, 100);
			}
		}
		#endregion
		#region TabStop

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to this control using the TAB key.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop {
			get {
				return base.TabStop;
			}
			set {
				base.TabStop = value;
			}
		}
		#endregion
		#region Focusable

		/// <summary>
		/// Gets or sets a value indicating whether the component can receive the focus.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable {
			get {
				return base.Focusable;
			}
			set {
				base.Focusable = value;
			}
		}
		#endregion
		#region DisplayRectangle

		/// <summary>
		/// Gets a value indicating the area on the page that is actually assigned to the container.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Return the <see cref="RestoreBounds"/> if the container is collapsed so that the container
		/// children area is calculated using the full extent of the container.
		/// </para>
		/// </remarks>
		public override Rectangle DisplayRectangle {
			get {
				var location = DesignMode ? base.DisplayRectangle.Location : Point.Empty;

				// When collapsed, children are laid out against the expanded size from
				// AdjustBounds, so the content keeps its arrangement while it is hidden.
				var rectangle = this.Collapsed ?
					new Rectangle(location, this.AdjustBounds(RestoreBounds, true).Size) :
					new Rectangle(location, ClientArea.Size);

				if (!rectangle.IsEmpty) {
					if (VScroll || HScroll) {
						var scrollSize = ScrollBarSize;
						if (VScroll) rectangle.Width -= scrollSize.Width;
						if (HScroll) rectangle.Height -= scrollSize.Height;
					}

					var insets = Padding;
					if (this.DesignMode) {
						// In design mode, the base location already includes the padding, so it is
						// taken back out before AdjustRect applies the padding again.
						rectangle.X -= insets.Left;
						rectangle.Y -= insets.Top;
					}

					rectangle = LayoutEngine.AdjustRect(rectangle, insets);
				}

				return rectangle;
			}
		}
		#endregion
		#region ClientArea

		/// <summary>
		/// Gets the rectangle that represents the client area of the control, adjusted for the collapsed or visibility state of the header.
		/// </summary>
		/// <returns>
		/// Overriden to return the bounds of the client area adjusted for the collapsed or visibility state
		/// of the header.
		/// </returns>
		internal override Rectangle ClientArea {
			get {
				return AdjustBounds(base.ClientArea, false);
			}
		}

		/// <summary>
		/// Adjusts the bounds of the control if the header is visible.
		/// </summary>
		/// <param name="bounds"></param>
		/// <param name="display"></param>
		/// <returns></returns>
		Rectangle AdjustBounds(Rectangle bounds, bool display)
		{
			// adjust the border.
			var theme = this.GetTheme();
			var style = "border" + this.BorderStyle.ToString();
			var insets = ClientThemeReader.GetInsets(theme, this, style, true);

			// A display rectangle keeps its own location; only client-area rectangles are shifted
			// past the border and the header.
			if (!display) {
				bounds.Y += insets.Top;
				bounds.X += insets.Left;
			}

			bounds.Width -= insets.Horizontal;
			bounds.Height -= insets.Vertical;

			// adjust for caption.
			if (ShowHeader) {
				var captionSize = this.HeaderSize;
				// When collapsed, the header takes space only if it runs along the collapsed axis.
				// A header at a right angle to that axis leaves the size as it is, although client
				// coordinates are still offset.
				if (Collapsed) {
					// if the control is collapsed and there 
					// is a caption then reduce the size where needed.
					if (this.IsVertical) {
						if (HeaderPosition == HeaderPosition.Left ||
						   HeaderPosition == HeaderPosition.Right)
							bounds.Width -= captionSize;

						if (!display)
							bounds.X += captionSize;
					} else {
						if (this.HeaderPosition == HeaderPosition.Top ||
							this.HeaderPosition == HeaderPosition.Bottom)
							bounds.Height -= captionSize;

						if (!display)
							bounds.Y += captionSize;
					}
				} else {
					if (IsVertical) {
						// When expanded, the header always takes its size from the width or
						// height, but it moves the origin only when it sits at the Left or Top; a
						// Right or Bottom header leaves the origin in place.
						bounds.Width -= captionSize;
						if (this.HeaderPosition == HeaderPosition.Left)
							bounds.X += captionSize;
					} else {
						bounds.Height -= captionSize;
						if (this.HeaderPosition == HeaderPosition.Top)
							bounds.Y += captionSize;
					}
				}
			}

			// Borders and the header can be larger than the bounds, so the size is clamped to
			// avoid negative dimensions.
			bounds.Width = Math.Max(0, bounds.Width);
			bounds.Height = Math.Max(0, bounds.Height);

			return bounds;
		}
		#endregion
		#region CollapsedBounds

		/// <summary>
		/// Gets a rectangle that represents the control bounds when it's collapsed.
		/// </summary>
		protected internal virtual Rectangle CollapsedBounds {
			get {
				var cy = 0;
				var theme = this.GetTheme();

				// While collapsed, the current Bounds are already the strip, so the strip is
				// computed from the expanded RestoreBounds instead.
				var bounds = this.Collapsed ? RestoreBounds : Bounds;

				if (this.ShowHeader) {
					cy = HeaderSize;
					// This fallback happens only if the theme caption size comes back as 0 or
					// less. For example, a 13 pixel font gives a 22 pixel header before the border
					// is added.
					if (cy <= 0)
						cy = this.Font.Height + 9;
				}

				// add the border.
				var style = "border" + this.BorderStyle.ToString();
				var insets = ClientThemeReader.GetInsets(theme, this, style, true);
				// Only the border thickness across the collapse direction counts. For a Left or
				// Right strip, that is the left inset plus the right inset added to the header
				// width.
				if (IsVertical)
					cy += insets.Left + insets.Right;
				else
					cy += insets.Top + insets.Bottom;

				switch (this.CollapseSide) {
					case HeaderPosition.Left:
						bounds.Width = cy;
						break;
					case HeaderPosition.Right:
						// Anchors the strip to the right edge. For example, X=100, Width=200 and
						// cy=30 give X=270, Width=30.
						bounds.X = bounds.Right;
						bounds.Width = cy;
						bounds.X -= bounds.Width;
						break;
					case HeaderPosition.Top:
						bounds.Height = cy;
						break;
					case HeaderPosition.Bottom:
						bounds.Y = bounds.Bottom;
						bounds.Height = cy;
						bounds.Y -= bounds.Height;
						break;
				}

				// Cached so that SetBoundsCore can keep the collapsed dimension while the user
				// moves the panel.
				return _collapsedBounds = bounds;
			}
		}
		#endregion
		#region IsVertical

		/// <summary>
		/// Gets a value indicating whether the control is vertical or horizontal.
		/// </summary>
		protected internal bool IsVertical {
			get {
				// While collapsed, orientation comes from CollapseSide rather than HeaderPosition,
				// because the two can differ.
				if (Collapsed)
					return CollapseSide == HeaderPosition.Left ||
						CollapseSide == HeaderPosition.Right;

				return HeaderPosition == HeaderPosition.Left ||
					HeaderPosition == HeaderPosition.Right;
			}
		}
		#endregion
		#region RightToLeftLayout

		/// <summary>
		/// Gets or sets a value indicating whether controls in this container are
		/// laid out to accommodate right-to-left languages.
		/// </summary>
		[DefaultValue(false)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlRightToLeftLayoutDescr")]
		public virtual bool RightToLeftLayout {
			get {
				return GetState(STATE_RTLLAYOUT);
			}
			set {
				if (RightToLeftLayout != value) {
					SetState(STATE_RTLLAYOUT, value);

					SuspendLayout();
					try {
						// re-create the handle in design mode.
						if (this.DesignMode)
							this.RecreateHandle();

						OnRightToLeftLayoutChanged(EventArgs.Empty);
					} finally {
						// Layout resumes without an immediate pass; the explicit PerformLayout
						// that follows supplies the RightToLeft property name to the layout
						// engine.
						ResumeLayout(false);
						PerformLayout(this, PropertyNames.RightToLeft);
					}
					Update();
				}
			}
		}
		#endregion
		#endregion
		#region Methods

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
            {
				// The tools are cleared before the base dispose, and the field is nulled so the
				// Tools getter would create a new collection.
				_tools?.Clear(true);
				_tools = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Determines the size of the entire control from the size of its client area.
		/// </summary>
		/// <param name="clientSize">The size of the client area.</param>
		protected override Size SizeFromClientSize(Size clientSize)
		{
			var size = clientSize;

			// adjust the border.
			var theme = this.GetTheme();
			var style = "border" + this.BorderStyle.ToString();
			var insets = ClientThemeReader.GetInsets(theme, this, style, true);

			size.Width += insets.Horizontal;
			size.Height += insets.Vertical;

			// adjust for caption.
			if (ShowHeader) {
				if (IsVertical)
					size.Width += HeaderSize;
				else
					size.Height += HeaderSize;
			}

			return size;
		}

		/// <summary>
		/// Sets the bounds of the control, keeping the collapsed size and updating the restore bounds when collapsed.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Set the restore bounds.
			if (Collapsed && !Collapsing) {
				switch (CollapseSide) {
					case HeaderPosition.Top:
						// keep the x & Width.
						_restoreBounds.X = x;
						_collapsedBounds.X = x;
						_restoreBounds.Y = y;
						_collapsedBounds.Y = y;
						_restoreBounds.Width = width;
						_collapsedBounds.Width = width;
						// keep original height.
						height = _collapsedBounds.Height;
						break;
					case HeaderPosition.Bottom:
						// keep the x & Width.
						// collapse on the bottom so we have to change the location
						// and exclude the height to make it at the same spot where
						// the full area is.
						_restoreBounds.X = x;
						_collapsedBounds.X = x;
						// Keeps the bottom edge of the expanded rectangle on the bottom edge of
						// the collapsed strip. For example, y=200, height=30 and a restore height
						// of 150 give a restore Y of 80, so expanding grows the panel upward.
						_restoreBounds.Y = y + height - _restoreBounds.Height;
						_collapsedBounds.Y = y;
						_restoreBounds.Width = width;
						_collapsedBounds.Width = width;
						// keep original height.
						height = _collapsedBounds.Height;
						break;
					case HeaderPosition.Left:
						// keep the y & Hheight.
						_restoreBounds.X = x;
						_collapsedBounds.X = x;
						_restoreBounds.Y = y;
						_collapsedBounds.Y = y;
						_restoreBounds.Height = height;
						_collapsedBounds.Height = height;
						// keep original width.
						width = _collapsedBounds.Width;
						break;
					case HeaderPosition.Right:
						// keep the y & Hheight.
						// collapse on the right so we have to change the location
						// and exclude the width to make it at the same spot where
						// the full area is.
						_restoreBounds.X = x + width - _restoreBounds.Width;
						_collapsedBounds.X = x;
						_restoreBounds.Y = y;
						_collapsedBounds.Y = y;
						_restoreBounds.Height = height;
						_collapsedBounds.Height = height;
						// keep original width.
						width = _collapsedBounds.Width;
						break;
				}

				// when not in online mode the designer
				// thinks the control is scrolled when inside a container that
				// AutoScrolls.
				if (this.DesignMode) {
					// The designer reports positions relative to the scrolled parent. Removing the
					// scroll offset stores unscrolled coordinates, so expanding does not shift the
					// panel.
					var parent = Parent;
					if (parent != null && parent.AutoScroll) {
						var scrollPosition = parent.AutoScrollPosition;
						_restoreBounds.Offset(-scrollPosition.X, -scrollPosition.Y);
						_collapsedBounds.Offset(-scrollPosition.X, -scrollPosition.Y);
					}
				}
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Indicates whether the value of the given flags are set.
		/// </summary>
		/// <param name="flag"></param>
		/// <returns></returns>
		internal bool GetPanelState(uint flag)
		{
			return ((panelState & flag) != 0);
		}

		/// <summary>
		/// Sets or clears the given flag in the panelState field.
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="value"></param>
		internal void SetPanelState(uint flag, bool value)
		{
			this.panelState = value ? (this.panelState | flag) : (this.panelState & ~flag);
		}
		#region Layout

		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// A collapsed panel reports its current size, so auto-size never grows it back to full
			// size.
			if (Collapsed)
				return Size;

			// This is the non-client overhead (border, header and padding). It is removed from the
			// proposed size before the layout engine measures the children and added back
			// afterwards.
			var innerSize = SizeFromClientSize(Size.Empty) + Padding.Size;

			return LayoutEngine.GetPreferredSize(this, proposedSize - innerSize) + innerSize;
		}
		#endregion
		#endregion
		#region Wisej.Core.IWisejControl

		#region Properties

		string IWisejControl.AppearanceKey {
			get {
				return this.AppearanceKey ?? "panel";
			}
		}
		#endregion
		#region Sealed

		/// <summary>
		/// Returns a string that represents the control.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return base.ToString() + ", BorderStyle: " + this.BorderStyle;
		}
		#endregion
		#region Processing

		void ProcessToolClickWebEvent(WisejEventArgs e)
		{
			ComponentTool tool = e.Parameters.Tool;
			// A click that arrives without a tool raises no event.
			if (tool != null) {
				OnToolClick(new ToolClickEventArgs(tool));
			}
		}
		#endregion

		#endregion
		#region Web Methods

		/// <summary>
		/// Notifies the <see cref="Control"/> that some event occured
		/// and it should update its state.
		/// </summary>
		/// <param name="state">User-defined state object.</param>
		protected override void OnWebUpdate(object state)
		{
			dynamic configuration = state;

			// A missing collapsed value counts as false. While collapsed, the size along the
			// collapse axis belongs to the strip and must not overwrite the expanded size.
			if (configuration.collapsed ?? false) {
				// clear the update for the size
				// if collapsed so that the client doesn't
				// even try to save it.
				if (this.IsVertical)
					configuration.Delete("width");
				else
					configuration.Delete("height");
			}

			base.OnWebUpdate(state);
		}

		/// <summary>
		/// Processes a web event sent by the client.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type) {
				case "collapse":
					this.Collapsed = true;
					break;

				case "expand":
					this.Collapsed = false;
					break;

				case "toolClick":
					this.ProcessToolClickWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Notifies the <see cref="Control"/> to initialize
		/// the client component.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(object config)
		{
			base.OnWebRender(config);
			var c = (dynamic)config;

			c.className = "wisej.web.Panel";
			c.appearance = ((IWisejControl)this).AppearanceKey;

			// A transparent back color is sent as null so the client falls back to the theme
			// background.
			if (this.BackColor != Color.Transparent)
				c.backgroundColor = this.BackColor;
			else
				c.backgroundColor = null;

			RenderPanelProperties(c);

			// The parameter name Tool in "toolClick(Tool)" must match e.Parameters.Tool read in
			// ProcessToolClickWebEvent.
			c.wiredEvents.Add("collapse", "expand", "toolClick(Tool)");
		}

		/// <summary>
		/// Renders custom properties of the control to the client.
		/// </summary>
		/// <param name="config"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderPanelProperties(dynamic config)
		{
			var c = this as IWisejControl;

			config.autoShow = this.AutoShow;
			config.collapsed = this.Collapsed;
			config.showCaption = this.ShowHeader;
			config.borderStyle = this.BorderStyle;
			config.collapseSide = this.CollapseSide;
			config.captionPosition = this.HeaderPosition;
			config.captionAlignment = this.HeaderAlignment;
			config.showCloseButton = this.ShowCloseButton;
			config.caption = TextUtils.EscapeTextInternal(this.Text);
			if (ShowHeader) {
				// Only explicit colors are sent; an empty color lets the client keep its theme
				// color.
				config.headerTextColor = _headerForeColor;
				config.headerBackgroundColor = _headerBackColor;
				// Only an explicit HeaderSize is sent; null lets the client use its theme default.
				if (ShouldSerializeHeaderSize())
					config.headerSize = HeaderSize;
				else
					config.headerSize = null;
			}
			if (_imageSettings != null) {
				config.icon = _imageSettings.GetSource("Image");
				config.iconSize = _imageSettings.GetImageSize();
			}

			// The tooltip is left out in design mode.
			if (!c.DesignMode)
				config.toolTipText = ToolTipText;

			if (Collapsed) {
				config.restoreBounds = this.RestoreBounds;

				// When collapsed, the client draws the caption on the collapse side, since that is
				// where the visible strip is.
				if (ShowHeader && CollapseSide != this.HeaderPosition)
					config.captionPosition = this.CollapseSide;

			}

			if (_tools != null)
				config.tools = _tools.Render();
		}
		#endregion

		#region PanelImageProperties

		/// <summary>
		/// Custom image properties to track the changes.
		/// </summary>
		private class PanelImageProperties : ImagePropertySettings
		{
			#region Members

			private Panel panel;

			#endregion

			#region Constructor

			/// <summary>
			/// Initialize a new instance of PanelImageProperties.
			/// </summary>
			/// <param name="owner"></param>
			public PanelImageProperties(Panel owner) : base(owner)
			{
				this.panel = owner;
			}
			#endregion

			#region Methods

			/// <summary>
			/// Refreshes the owner panel.
			/// </summary>
			protected override void Update()
			{
				this.panel.Refresh();
			}
			#endregion
		}
		#endregion
	}
}
