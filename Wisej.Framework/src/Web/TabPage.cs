using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a page in a tab control.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	[ApiCategory("Containers/TabControl")]
	[DesignTimeVisible(false)]
	[Designer(AssemblyInfo.WisejDesignerNamespace + ".TabPageDesigner, " + AssemblyInfo.WisejDesignerAssembly)]
	public class TabPage : Panel, IWisejControl
	{
		#region Fields

		// the display properties for the page.
		internal const int TABPAGESTATE_HIDDEN = 0x0000000000001000;
		/// <summary>
		/// These values are flags in panelState. They must not collide with the PanelStates bits
		/// used by the base Panel.
		/// </summary>
		internal const int TABPAGESTATE_SHOWINVISMENU = 0x0000000000002000;

		/// <summary>
		/// Bits of the control state used by the page.
		/// </summary>
		internal static new class States
		{
			internal const long AllowMnemonic = 1L << 46;
			internal const long UseMnemonic = STATE_USEMNEMONIC;
			internal const long AllowHtml = STATE_ALLOWHTML;
			internal const long ContextMenu = STATE_HASCONTEXTMENU;
			internal const long ChildIndexChanged = STATE_ZINDEXCHANGED;
		}

		TabControl _tabControl;
		CharacterCasing _characterCasing;
		Rectangle _tabRect;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TabPage()
		{
			// Text gets mnemonic processing through UseMnemonic, which defaults to true, and not
			// through the AllowMnemonic path.
			state[States.AllowMnemonic] = false;
			state[States.UseMnemonic] = true;

			// A page never shows a panel header. The tab button shows its caption instead.
			panelState[PanelStates.ShowHeader] = false;
			// Pages are listed in the visibility menu by default, which matches the DefaultValue
			// of ShowInVisibilityMenu.
			panelState[TABPAGESTATE_SHOWINVISMENU] = true;

			// A page starts invisible, and the TabControl shows only the selected page. It also
			// takes no z-order, because pages are stacked by the tab control.
			PlatformLayer.SetVisible(this, false);
			PlatformLayer.SetNoZOrder(this, true);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text"></param>
		public TabPage(string text)
			: this()
		{
			this.Text = text;
		}

		#endregion

		#region Events

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler PanelCollapsed
		{
			add => base.PanelCollapsed += value;
			remove => base.PanelCollapsed -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler PanelExpanded
		{
			add => base.PanelExpanded += value;
			remove => base.PanelExpanded -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler AutoSizeChanged
		{
			add => base.AutoSizeChanged += value;
			remove => base.AutoSizeChanged -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DockChanged
		{
			add => base.DockChanged += value;
			remove => base.DockChanged -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler LocationChanged
		{
			add => base.LocationChanged += value;
			remove => base.LocationChanged -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabIndexChanged
		{
			add => base.TabIndexChanged += value;
			remove => base.TabIndexChanged -= value;
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add => base.TabStopChanged += value;
			remove => base.TabStopChanged -= value;
		}

		/// <inheritdoc/>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler TextChanged
		{
			add => base.TextChanged += value;
			remove => base.TextChanged -= value;
		}

		/// <summary>
		/// Occurs when the TabPage text is changed.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the TabControl that contains the page.
		/// </summary>
		[Browsable(false)]
		public TabControl TabControl
		{
			get
			{
				if (_tabControl == null)
				{
					// The owner is resolved lazily from Parent and then cached. AssignParent
					// clears the cache, so the next read picks up the new parent. The cast throws
					// if Parent is some other control, but AssignParent only ever lets a
					// TabControl become the parent.
					_tabControl = (TabControl)this.Parent;
				}
				return _tabControl;
			}
			internal set
			{
				_tabControl = value;
			}
		}

		/// <summary>
		/// Enables you to specify whether the tab text is treated as HTML.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public bool AllowHtml
		{
			get
			{
				return state[States.AllowHtml];
			}
			set
			{
				if (this.AllowHtml != value)
				{
					state[States.AllowHtml] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the text of the TabControl items should appear as uppercase, lowercase, or as title case.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			get
			{
				return _characterCasing;
			}
			set
			{
				if (_characterCasing != value)
				{
					_characterCasing = value;

					Update();
				}
			}
		}

		internal override string RenderText
		{
			get => TextUtils.ApplyCharacterCasing(this.Text, this.CharacterCasing);
		}

		/// <summary>
		/// If true, the Tab Page is hidden in the tab control.
		/// </summary>
		[ResponsiveProperty]
		[Localizable(true), DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TabPageHiddenDescr))]
		public bool Hidden
		{
			get
			{
				return panelState[TABPAGESTATE_HIDDEN];
			}
			set
			{
				if (this.Hidden != value)
				{
					panelState[TABPAGESTATE_HIDDEN] = value;

					// When the page has no owner yet, only the flag is stored. The page is not
					// hidden in any TabControl until it gets one.
					if (this.TabControl != null)
					{
						if (value)
						{
							// this will remove the tab page from the control
							// after shifting the selected tab page down the page
							// tree if needed.
							this.TabControl.HideTabPage(this);
						}
						else
						{
							// this will show the tab page again, at the original tab
							// index world wide taking into account pages that are
							// hidden and cannot be selected.
							this.TabControl.ShowTabPage(this);
						}
					}

					Update();
				}
			}
		}

		/// <summary>
		/// If true, the Tab Page is shown in the "Tabs Visibility" menu. By default the menu
		/// shows all the tab pages that are not hidden.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TabPageShowInVisibilityMenuDescr))]
		public bool ShowInVisibilityMenu
		{
			get
			{
				return panelState[TABPAGESTATE_SHOWINVISMENU];
			}
			set
			{
				if (this.ShowInVisibilityMenu != value)
				{
					panelState[TABPAGESTATE_SHOWINVISMENU] = value;

					Update();
				}
			}
		}

		/// <inheritdoc/>
		[Browsable(false), Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// ignored.
			}
		}


		/// <summary>
		/// Gets or sets whether the control is visible or hidden.
		/// </summary>
		internal bool VisibleInternal
		{
			get => base.Visible;
			set => base.Visible = value;
		}
		

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowDrag
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			get => false;
			set { }
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges
		{
			get
			{
				return AnchorStyles.None;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ComponentToolCollection Tools => null;

		/// <summary>
		/// Enables you to specify whether the Close button in the Tab is to be shown.
		/// </summary>
		/// <remarks>
		/// To get the Close event add "tabclose" to the appearance keys.
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabControlShowCloseButtonDescr))]
		public override bool ShowCloseButton
		{
			get
			{
				return base.ShowCloseButton;
			}
			set
			{
				base.ShowCloseButton = value;
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles Anchor
		{
			get
			{
				return AnchorStyles.None;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Collapsed
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override HeaderPosition CollapseSide
		{
			get
			{
				return HeaderPosition.Top;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override PanelAutoShowMode AutoShow
		{
			get
			{
				return PanelAutoShowMode.Never;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override HeaderPosition HeaderPosition
		{
			get
			{
				return HeaderPosition.Top;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override HorizontalAlignment HeaderAlignment
		{
			get
			{
				return HorizontalAlignment.Left;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowHeader
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string AppearanceKey
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoSize
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override AutoSizeMode AutoSizeMode
		{
			get
			{
				return AutoSizeMode.GrowOnly;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderStyle BorderStyle
		{
			get
			{
				// The page uses the tab control's border style. With no owner, it has no border.
				return this.TabControl?.BorderStyle ?? BorderStyle.None;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override DockStyle Dock
		{
			get
			{
				return DockStyle.None;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Point Location
		{
			get
			{
				return Point.Empty;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Size MaximumSize
		{
			get
			{
				return Size.Empty;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Size MinimumSize
		{
			get
			{
				return Size.Empty;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size PreferredSize
		{
			get
			{
				return base.PreferredSize;
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int TabIndex
		{
			get
			{
				return base.TabIndex;
			}
			set
			{
				base.TabIndex = value;
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
			}
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageList ImageList
		{
			get
			{
				return null;
			}
			set
			{
			}

		}

		/// <inheritdoc/>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Localizable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <inheritdoc/>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabPageUseMnemonicDescr))]
		public bool UseMnemonic
		{
			get
			{
				return state[States.UseMnemonic];
			}

			set
			{
				if (this.UseMnemonic != value)
				{
					state[States.UseMnemonic] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text that appears when the mouse hovers over the tab item.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabItemToolTipTextDescr))]
		public string ToolTipText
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
		/// Gets or sets the image index of the tab item.
		/// </summary>
		[DefaultValue(-1)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("TabControl.ImageList")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabItemImageIndexDescr))]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, " + AssemblyInfo.WisejDesignerAssembly, typeof(UITypeEditor))]
		public new int ImageIndex
		{
			get
			{
				return base.ImageIndex;
			}
			set
			{
				base.ImageIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the key of the tab item image.
		/// </summary>
		/// <remarks>
		/// Set this property only to a key that exists in the corresponding ImageList will cause
		/// the control to display a blank image.
		/// </remarks>
		[DefaultValue("")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("TabControl.ImageList")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabItemImageIndexDescr))]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, " + AssemblyInfo.WisejDesignerAssembly, typeof(UITypeEditor))]
		public new string ImageKey
		{
			get
			{
				return base.ImageKey;
			}
			set
			{
				base.ImageKey = value;
			}
		}

		/// <summary>
		/// Gets or sets the background color of the TabPage.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabPageBackColorDescr))]
		public Color TabBackColor
		{
			// The tab colors are stored in the panel header colors. Those are hidden on this class
			// but still rendered through RenderPanelProperties.
			get => this.HeaderBackColor;
			set => this.HeaderBackColor = value;
		}

		/// <summary>
		/// Gets or sets the foreground color of the TabPage.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TabPageTabForeColorDescr))]
		public Color TabForeColor
		{
			get => this.HeaderForeColor;
			set => this.HeaderForeColor = value;
		}

		#region Removed/Hidden properties

		/// <inheritdoc/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Color HeaderBackColor
		{
			get => base.HeaderBackColor;
			set => base.HeaderBackColor = value;
		}

		/// <inheritdoc/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Color HeaderForeColor
		{
			get => base.HeaderForeColor;
			set => base.HeaderForeColor = value;
		}

		/// <inheritdoc/>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int HeaderSize
		{
			get => base.HeaderSize;
			set { }
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Updates the rendering.
		/// </summary>
		public override void Update()
		{
			base.Update();

			// make sure the tab header gets updated too.
			if (this.DesignMode && this.Parent != null)
				this.Parent.Update();
		}

		/// <summary>
		/// Assigns the Control as being the parent of this Component.
		/// </summary>
		/// <param name="parent"></param>
		internal override void AssignParent(Control parent)
		{
			// A null parent is allowed here because it means the page is being detached. Any
			// non-null parent that is not a TabControl is rejected.
			if (parent != null && !(parent is TabControl))
			{
				throw new ArgumentException(SR.GetString("TABCONTROLTabPageNotOnTabControl", parent.GetType().FullName));
			}

			// The cached owner must be cleared before the parent changes. Otherwise the TabControl
			// getter keeps returning the old control after the page has been moved or removed.
			this.TabControl = null;

			// NOTE: setting the TabControl requires the TabPage.Parent to be set.
			base.AssignParent(parent);
		}

		/// <summary>
		/// Returns the collection of <see cref="Control"/>s within this <see cref="TabPage"/>.
		/// </summary>
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new TabPageControlCollection(this);
		}

		/// <summary>
		/// Selects this page in the owner <see cref="TabControl"/>.
		/// </summary>
		protected new void Select()
		{
			if (this.TabControl != null)
				this.TabControl.SelectedTab = this;
		}

		/// <summary>
		/// Gets the <see cref="TabPage"/> that contains the specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public static TabPage GetTabPageOfComponent(Control control)
		{
			// walk up the parent chain to locate the parent TabPage
			if (control == null)
				return null;

			Control parent = control;
			// The walk starts with the control itself, so passing a TabPage returns that same
			// page. If no ancestor is a TabPage, the result is null.
			while (parent != null && !(parent is TabPage))
				parent = parent.Parent;

			return parent as TabPage;
		}

		// used by TabControl so it can call the protected and internal methods
		// in the TabPage.

		/// <summary>
		/// Used by <see cref="TabControl"/>.
		/// </summary>
		/// <param name="e"></param>
		internal void FireEnter(EventArgs e)
		{
			OnEnter(e);
		}

		/// <summary>
		/// Used by <see cref="TabControl"/>.
		/// </summary>
		/// <param name="e"></param>
		internal void FireLeave(EventArgs e)
		{
			OnLeave(e);
		}

		/// <inheritdoc/>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			Control parent = this.Parent;
			if (parent is TabControl)
			{
				// Make sure the bounds are the set to the available size
				// inside the tab control.
				var bounds = parent.DisplayRectangle;
				x = bounds.X;
				y = bounds.Y;
				width = bounds.Width;
				height = bounds.Height;
				// The incoming coordinates are always replaced by the tab control's display
				// rectangle, so a page can never be moved or resized on its own. A None request
				// stays None, and any other request becomes All so that all four values are
				// applied.
				specified = specified == BoundsSpecified.None ? BoundsSpecified.None : BoundsSpecified.All;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Returns the bounding rectangle of the tab, including the header.
		/// </summary>
		public Rectangle GetTabRect()
		{
			var bounds = _tabRect;

			var tabControl = this.TabControl;
			if (tabControl != null)
			{
				// _tabRect holds the position reported by the client, before scrolling. The scroll
				// offset is subtracted here to get the current position. For example, a tab at
				// X=120 with ScrollX=40 gives X=80.
				bounds.X -= tabControl.ScrollX;
				bounds.Y -= tabControl.ScrollY;

				// In right-to-left mode the tab is mirrored inside the control. For example, with
				// Width=500, X=80 and width 100, the result is 500-80-100=320.
				if (tabControl.RightToLeft == RightToLeft.Yes)
					bounds.X = tabControl.Width - bounds.X - bounds.Width;
			}

			return bounds;
		}

		internal void UpdateTabButtonSize(dynamic rect)
		{
			if (rect != null)
			{
				// This handler only updates the size and leaves the last reported X and Y as they
				// are. UpdateTabButtonRect is the one that replaces the whole rectangle.
				_tabRect.Width = Convert.ToInt32(rect.width);
				_tabRect.Height = Convert.ToInt32(rect.height);
			}
		}

		internal void UpdateTabButtonRect(dynamic rect)
		{
			if (rect != null)
			{
				_tabRect.X = Convert.ToInt32(rect.left);
				_tabRect.Y = Convert.ToInt32(rect.top);
				_tabRect.Width = Convert.ToInt32(rect.width);
				_tabRect.Height = Convert.ToInt32(rect.height);
			}
			else
			{
				// A null rect resets the stored tab rectangle, so GetTabRect returns only the
				// scroll and right-to-left adjustment applied to an empty rectangle.
				_tabRect = Rectangle.Empty;
			}
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return "TabPage: {" + this.Text + "}";
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Gets the Image properties that are wrapped into an ImageList when
		/// they can be updated as a set on the client.
		/// </summary>
		internal override ImagePropertySettings ImageSettings
		{
			get
			{
				if (_imageSettings == null)
					_imageSettings = new TabPageImageProperties(this);

				return _imageSettings;
			}
		}

		/// <inheritdoc/>
		string IWisejControl.AppearanceKey { get => this.AppearanceKey ?? (((IWisejControl)this.TabControl)?.AppearanceKey ?? "tabview") + "/page"; }
		
		/// <inheritdoc/>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// The "resizeTabButton" event is handled entirely here and is not passed to the base
			// class. It is wired in OnWebRender only when not in design mode.
			if (e.Type == "resizeTabButton")
				UpdateTabButtonSize(e.Parameters.Rect);
			else
				base.OnWebEvent(e);
		}

		/// <inheritdoc/>
		protected override void OnWebUpdate(object state)
		{ }

		/// <summary>
		/// Called when Wisej is rendering the dynamic html of the page and the component.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.tabcontrol.TabPage";
			// The page position and visibility are controlled by the tab control, so these values
			// are removed from the config. The page's own context menu is removed too, because it
			// is sent below as tabContextMenu for the tab button.
			config.Delete("x");
			config.Delete("y");
			config.Delete("visible");
			config.Delete("contextMenu");

			if (!DesignMode)
				config.Delete("appearance");

			// to allow the user to set a context menu for the tab.
			if (state[States.ContextMenu])
			{
				// A null value is sent on purpose, so that a context menu removed from the page is
				// also cleared on the client.
				if (this.ContextMenu == null)
					config.tabContextMenu = null;
				else
					config.tabContextMenu = ((IWisejComponent)this.ContextMenu).Id;
			}

			config.hidden = this.Hidden;
			config.showCloseButton = this.ShowCloseButton;
			config.showInVisibilityMenu = this.ShowInVisibilityMenu;
			// The caption is built from RenderText, which applies CharacterCasing, so changing the
			// casing resends the caption. The mnemonic on the next line is read from the raw Text
			// instead, so casing never changes which character it picks.
			config.caption = TextUtils.EscapeTextInternal(this.RenderText, this.AllowHtml, this.UseMnemonic, false);
			config.mnemonic = this.UseMnemonic ? TextUtils.GetMnemonicInternal(this.Text) : null;

			IWisejComponent parent = this.Parent;
			// The child index is sent only when the parent is already on the client and the index
			// changed. The flag is cleared as soon as it is sent, so the index goes out once per
			// change. A new parent renders its pages in collection order anyway.
			if (parent != null && state[States.ChildIndexChanged] && !parent.IsNew)
			{
				state[States.ChildIndexChanged] = false;
				// This is the position in TabPages, which is the TabControl's collection of pages,
				// not the raw control order.
				config.childIndex = this.TabControl.TabPages.IndexOf(this);
			}

			config.icon = _imageSettings?.GetSource(nameof(Image));

			if (!DesignMode)
			{
				// define the rect event.
				config.wiredEvents.Add("resizeTabButton(Rect)");
			}
		}

		/// <summary>
		/// Renders the Panel properties.
		/// </summary>
		/// <param name="config"></param>
		protected override void RenderPanelProperties(dynamic config)
		{
			// render the text color by default
			config.tabTextColor = this.TabForeColor;

			// render the background color by default
			config.tabBackgroundColor = this.TabBackColor;
		}

		#endregion

		#region Internal Classes

		/// <summary>
		/// Used by the TabPage.Controls, TabPage.Components collections.
		/// </summary>
		public class TabPageControlCollection : Control.ControlCollection
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="owner"></param>
			public TabPageControlCollection(TabPage owner)
				: base(owner)
			{
			}

			/// <summary>
			/// Overridden to throw an exception if the 'value' is a TabPage being added to another TabPage.
			/// </summary>
			/// <param name="value"></param>
			public override void Add(Control value)
			{
				// A TabPage can only be placed inside a TabControl. Nesting one directly inside
				// another page is rejected before it is added.
				if (value is TabPage)
					throw new ArgumentException(SR.GetString("TABCONTROLTabPageOnTabPage"));

				base.Add(value);
			}
		}

		/// <summary>
		/// Provides an ImageList for the TabPage, accessible by the TabControl.
		/// </summary>
		class TabPageImageProperties : ImagePropertySettings
		{
			// reference to the tab page.
			TabPage page;

			public TabPageImageProperties(TabPage owner) : base(owner)
			{
				page = owner;
			}

			/// <inheritdoc/>
			public override ImageList ImageList
			{
				// The images come from the ImageList of the parent TabControl, so ImageIndex and
				// ImageKey are looked up there. If the page has no such parent, there is no list.
				get => (page?.Parent as TabControl)?.ImageList;
				set { }
			}

			// pass on the change to the TabPage.
			protected override void Update()
			{
				base.Update();
				// Image changes re-render the page, which in design mode also refreshes the tab
				// header.
				page?.Update();
			}
		}

		#endregion
	}

}
