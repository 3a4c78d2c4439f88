/*
 * Implements a desktop container with a taskbar of items. It either fills the browser when it has
 * no parent or sits on a Page, and it is rendered to the client and driven by events the client
 * sends back. Showing it through SetVisibleCore creates the control, runs a one-time layout and
 * Load, and stores it as the application's current desktop. Active compares against that shared
 * Application.Desktop slot, and Dispose clears the slot. OnWebRender sends the wallpaper, taskbar
 * settings and items, and wires client events that OnWebEvent routes to the resize,
 * taskbar-visibility and item-click handlers. In the designer, SetDesignMetrics stores each item's
 * rectangle so a left-click can hit-test and select the item under the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Container with a taskbar that can be parented only to a Page or left without a parent. Many
	/// inherited scroll, tab, padding and sizing members are pinned to fixed values or hidden from
	/// the designer.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultEvent("Load")]
	[ToolboxBitmap(typeof(Desktop))]
	[DesignerCategory("UserControl")]
	[Designer("Wisej.Web.Design.DesktopControlDesigner, Wisej.Web.Design")]
	[Designer("Wisej.Web.Design.DesktopDocumentDesigner, Wisej.Web.Design", typeof(IRootDesigner))]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[SRDescription("DescriptionDesktop")]
	public class Desktop : ContainerControl, IWisejControl, IWisejComponent, IWisejWindow, Wisej.Core.Design.IWisejDesignTarget
	{
		/// <summary>
		/// Starts unselectable and out of the tab order, and assumes the taskbar is shown until the
		/// client reports taskbarHidden. State flag 2 starts false here and is switched on by
		/// OnParentChanged once a parent is assigned.
		/// </summary>
		public Desktop()
		{
			SetState(2, false);
			TabStop = false;
			IsTaskbarVisible = true;
			SetStyle(ControlStyles.Selectable, false);
		}

		#region Events

		#region Public

		/// <summary>
		/// Re-declared only to hide the inherited event from the property grid and IntelliSense.
		/// Handlers attach through a cast to the System.Windows.Forms.Control view of this object
		/// rather than through base.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler AutoSizeChanged
		{
			add { ((System.Windows.Forms.Control)this).AutoSizeChanged += value; }
			remove { ((System.Windows.Forms.Control)this).AutoSizeChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged
		{
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabIndexChanged
		{
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event ScrollEventHandler Scroll
		{
			// Both accessors discard the handler, so subscribing to Scroll has no effect, in line
			// with the scroll properties below that return fixed values.
			add { }
			remove { }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("DesktopOnLoadDescr")]
		public event EventHandler Load
		{
			// Handlers are kept in the control's event list under the string key "Load", which
			// OnLoad reads back. The key strings here and in the matching On methods must stay
			// identical.
			add { AddHandler("Load", value); }
			remove { RemoveHandler("Load", value); }
		}

		[SRCategory("CatFocus")]
		[SRDescription("DesktopOnActivateDescr")]
		public event EventHandler Activated
		{
			add { this.AddHandler("Activated", value); }
			remove { this.RemoveHandler("Activated", value); }
		}

		[SRCategory("CatFocus")]
		[SRDescription("DesktopOnDeactivateDescr")]
		public event EventHandler Deactivate
		{
			add { this.AddHandler("Deactivate", value); }
			remove { this.RemoveHandler("Deactivate", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("TaskbarVisibleChangedDescr")]
		public event EventHandler TaskbarVisibleChanged
		{
			add { this.AddHandler("TaskbarVisibleChanged", value); }
			remove { this.RemoveHandler("TaskbarVisibleChanged", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("TaskbarPositionChangedDescr")]
		public event EventHandler TaskbarPositionChanged
		{
			add { this.AddHandler("TaskbarPositionChanged", value); }
			remove { this.RemoveHandler("TaskbarPositionChanged", value); }
		}

		#endregion

		#region Protected

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLoad(EventArgs e)
		{
			// Called from SetVisibleCore at most once, the first time the desktop is shown outside
			// the designer.
			var eventHandle = (EventHandler)Events["Load"];
			eventHandle?.Invoke(this, e);
		}

		/// <summary>
		/// Called by the internal Active setter after the desktop is made visible and focus has
		/// been restored.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnActivated(EventArgs e)
		{
			((EventHandler)Events["Activated"])?.Invoke(this, e);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDeactivate(EventArgs e)
		{
			((EventHandler)Events["Deactivate"])?.Invoke(this, e);
		}

		/// <summary>
		/// Called only when the client's taskbarShown or taskbarHidden notification actually
		/// changes IsTaskbarVisible.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnTaskbarVisibleChanged(EventArgs e)
		{
			((EventHandler)Events["TaskbarVisibleChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Called by the TaskbarPosition setter after Update, and only when the new value differs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnTaskbarPositionChanged(EventArgs e)
		{
			((EventHandler)Events["TaskbarPositionChanged"])?.Invoke(this, e);
		}

		#endregion

		#region Internal

		protected override void OnParentChanged(EventArgs e)
		{
			// The Page check runs after base.OnParentChanged, so base processing has already seen
			// the new parent when the exception is thrown.
			base.OnParentChanged(e);

			// Desktop can be parented only on Page.
			if (Parent != null && !(Parent is Page))
				throw new InvalidOperationException(SR.GetString("DesktopControlCanBeParentedOnlyToPageControl"));

			// Removing the parent leaves state flag 2 untouched; in this class it is set to true
			// only here.
			if (Parent != null)
				SetState(2, true);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentVisibleChanged(EventArgs e)
		{
			base.OnParentVisibleChanged(e);

			// When the parent's visibility changes and this desktop is itself marked visible,
			// SetVisibleCore(true) runs again. That can trigger the first-time Load and makes this
			// the application desktop.
			if (VisibleInternal)
				SetVisibleCore(true);
		}

		#endregion

		#endregion

		#region Public Events

		[SRCategory("CatBehavior")]
		[SRDescription("DesktopTaskBarItemClickDescr")]
		public event DesktopTaskBarItemClickEventHandler ItemClick
		{
			add { AddHandler("ItemClick", value); }
			remove { RemoveHandler("ItemClick", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("DesktopTaskBarItemDoubleClickDescr")]
		public event DesktopTaskBarItemClickEventHandler ItemDoubleClick
		{
			add { AddHandler("ItemDoubleClick", value); }
			remove { RemoveHandler("ItemDoubleClick", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("DesktopTaskBarItemClickDescr")]
		protected internal virtual void OnItemClick(DesktopTaskBarItemClickEventArgs e)
		{
			// A null item is rejected. The web handlers only build args for non-null, visible and
			// enabled items, so this check matters for direct callers.
			if (e.Item == null)
				throw new ArgumentNullException("item");

			((DesktopTaskBarItemClickEventHandler)Events["ItemClick"])?.Invoke(this, e);
		}

		[SRCategory("CatBehavior")]
		[SRDescription("DesktopTaskBarItemDoubleClickDescr")]
		protected internal virtual void OnItemDoubleClick(DesktopTaskBarItemClickEventArgs e)
		{
			if (e.Item == null)
				throw new ArgumentNullException("item");

			((DesktopTaskBarItemClickEventHandler)Events["ItemDoubleClick"])?.Invoke(this, e);
		}

		#endregion

		#region Public Properties

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}

		[Browsable(false)]
		public new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlLocationDescr")]
		public override Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		/// <summary>
		/// Location goes into designer code only for a parented desktop. A top-level desktop has
		/// its x and y removed from the render config.
		/// </summary>
		private bool ShouldSerializeLocation()
		{
			return Parent != null;
		}

		/// <summary>
		/// Movable not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			// Always reports false, and assignments are ignored.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Focusable not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get { return true; }
			set { }
		}

		/// <summary>
		/// ResizableEdges not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges
		{
			get { return AnchorStyles.None; }
			set { }
		}

		/// <summary>
		/// AutoScroll not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoScroll
		{
			// Reports true only at design time, and assignments are ignored.
			get { return DesignMode; }
			set { }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMargin
		{
			get { return Size.Empty; }
			set { }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMinSize
		{
			get { return Size.Empty; }
			set { }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Point AutoScrollPosition
		{
			get { return Point.Empty; }
			set { }
		}

		/// <summary>
		/// ScrollBars not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScrollBars ScrollBars
		{
			get { return Wisej.Web.ScrollBars.None; }
			set { }
		}

		/// <summary>
		/// TabStop not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// TabIndex not supported.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int TabIndex
		{
			get { return 0; }
			set { }
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Only real changes are applied. While this instance is the application's current
				// desktop, the browser title is set to the new text as well.
				if (base.Text != value)
				{
					base.Text = value;

					if (this == Application.Desktop)
						ApplicationBase.Title = value;
				}
			}
		}

		/// <summary>
		/// Forces Padding to be 0.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Always empty and assignments are ignored, so the padding sent by OnWebRender is
			// always empty.
			get { return Padding.Empty; }
			set { }
		}

		/// <summary>
		/// Hide BackgroundImage on visual designers.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		/// <summary>
		/// Hide BackgroundImageSource on visual designers.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource
		{
			get { return base.BackgroundImageSource; }
			set { base.BackgroundImageSource = value; }
		}

		/// <summary>
		/// Hide BackgroundImageLayout on visual designers.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		[Browsable(false)]
		public bool Active
		{
			// Derived entirely from the single Application.Desktop slot, so at most one desktop
			// instance reports active at a time.
			get 
			{
				return this == Application.Desktop;
			}
			// Visible is assigned first, so the desktop is shown before focus is moved and
			// Activated is raised. Setting false hides it and raises Deactivate.
			internal set
			{
				Visible = value;

				if (value == true)
				{
					((IWisejWindow)this).Activate();
					OnActivated(EventArgs.Empty);
				}
				else
					OnDeactivate(EventArgs.Empty);
			}
		}

		public override DockStyle Dock
		{
			get { return base.Dock; }
			set
			{
				base.Dock = value;
			}
		}

		/// <summary>
		/// Dock is serialized only for parented desktops, matching ShouldSerializeLocation.
		/// </summary>
		private bool ShouldSerializeDock()
		{
			return Parent != null;
		}

		private void ResetDock()
		{
			// Reset fills the browser when there is no parent and clears docking when the desktop
			// sits on a Page.
			base.Dock = (Parent == null ? DockStyle.Fill : DockStyle.None);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Null means no wallpaper has been set; the getter maps it to an empty string.
		/// </summary>
		string _wallpaper;

		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[SRDescription("DesktopWallpaperDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string Wallpaper
		{
			get
			{
				return _wallpaper ?? string.Empty;
			}
			set
			{
				// Null is normalized to empty before the comparison, so assigning null to an unset
				// wallpaper does nothing. Backslashes become slashes only after the comparison.
				// For example, "img\bg.png" is stored as "img/bg.png", and assigning the backslash
				// form again differs from the stored value, so it is stored again and Update runs
				// again.
				value = value ?? string.Empty;

				if (_wallpaper != value)
				{
					value = value.Replace('\\', '/');

					_wallpaper = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Defaults to Bottom, matching the DefaultValue attribute. TaskbarSize and
		/// DisplayRectangle both switch on this value.
		/// </summary>
		Position _taskbarPosition = Position.Bottom;

		[DefaultValue(Position.Bottom)]
		[SRCategory("CatLayout")]
		[SRDescription("DesktopTaskbarPositionDescr")]
		public Position TaskbarPosition
		{
			get { return _taskbarPosition; }
			set
			{
				if (_taskbarPosition != value)
				{
					_taskbarPosition = value;

					Update();
					OnTaskbarPositionChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Created lazily by the Items getter and set back to null in Dispose.
		/// </summary>
		DesktopTaskBarItemCollection _items;

		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("DesktopTaskbarItemsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DesktopTaskBarItemCollection Items
		{
			get
			{
				if (_items == null)
					_items = new DesktopTaskBarItemCollection(this);

				return _items;
			}
		}

		/// <summary>
		/// Counts items without forcing the lazy collection to be created, and returns 0 when it
		/// does not exist yet.
		/// </summary>
		internal int ItemCount
		{
			get
			{
				return _items?.Count ?? 0;
			}
		}

		bool _autoHideTaskbar = false;

		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("DesktopAutoHideTaskbarDescr")]
		public bool AutoHideTaskbar
		{
			get { return _autoHideTaskbar; }
			set
			{
				if (_autoHideTaskbar != value)
				{
					_autoHideTaskbar = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Mirrors the client. It starts true in the constructor and changes only when the browser
		/// sends taskbarHidden or taskbarShown; setting AutoHideTaskbar does not change it
		/// directly.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsTaskbarVisible
		{
			get;
			private set;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TaskbarSize
		{
			// Reads the taskbar thickness from the client theme under the appearance key plus
			// "/taskbar", for example "desktop/taskbar" when AppearanceKey is unset. Left and
			// Right use the theme width; Top, Bottom and any other value use the height.
			get
			{
				var theme = this.GetTheme();

				switch (TaskbarPosition)
				{
					case Position.Right:
					case Position.Left:
						return ClientThemeReader.GetWidth(theme, ((IWisejControl)this).AppearanceKey + "/taskbar", "default");

					case Position.Top:
					case Position.Bottom:
					default:
						return ClientThemeReader.GetHeight(theme, ((IWisejControl)this).AppearanceKey + "/taskbar", "default");
				}
			}
		}

		/// <summary>
		/// Only the width or the height is reduced by the taskbar thickness, and X and Y are left
		/// as they are for every position. Example: a base rectangle of 1024x768 with a visible
		/// bottom taskbar 40 high gives 1024x728; with the taskbar hidden the base rectangle is
		/// returned unchanged.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rect = base.DisplayRectangle;

				if (IsTaskbarVisible)
				{
					switch (TaskbarPosition)
					{
						case Position.Right:
						case Position.Left:
							rect.Width -= TaskbarSize;
							break;

						case Position.Top:
						case Position.Bottom:
						default:
							rect.Height -= TaskbarSize;
							break;
					}
				}
				return rect;
			}
		}

		#endregion

		#region Methods

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);

			// Top-level status is recomputed on every visibility change from whether a parent
			// exists.
			SetTopLevel(Parent == null);

			// In the designer only base visibility and the top-level flag change; no creation,
			// Load or activation happens.
			if (base.DesignMode == false)
			{

				// Perform first-time initialization.
				if (!Created)
					CreateControl();

				// Load runs at most once. Flag 256 is held while layout and Load execute, so a
				// re-entrant show skips this block. Flag 8 is set in finally, even if a Load
				// handler throws, so later shows never repeat it.
				if (value && !GetState(8) && !GetState(256))
				{
					SetState(256, true);
					try
					{
						PerformLayout();
						OnLoad(EventArgs.Empty);
					}
					finally
					{
						SetState(8, true);
						SetState(256, false);

						((IWisejComponent)this).IsDirty = true; // force update.
					}
				}

				// Every show outside the designer, not just the first, makes this the
				// application's current desktop, which is the value Active compares against.
				if (value == true)
				{
					Application.Desktop = this;
				}
			}
		}

		#region WebEvent Handlers

		/// <summary>
		/// Clicks are ignored unless the original target is a taskbar item that is both visible and
		/// enabled. The last argument is 1 here and 2 in the double-click handler.
		/// </summary>
		void ProcessItemClickWebEvent(Wisej.Core.WisejEventArgs e)
		{
			var item = e.OriginalTarget as DesktopTaskBarItem;
			if (item != null && item.Visible && item.Enabled)
				OnItemClick(new DesktopTaskBarItemClickEventArgs(item, e, 1));
		}

		void ProcessItemDblClickWebEvent(Wisej.Core.WisejEventArgs e)
		{
			var item = e.OriginalTarget as DesktopTaskBarItem;
			if (item != null && item.Visible && item.Enabled)
				OnItemDoubleClick(new DesktopTaskBarItemClickEventArgs(item, e, 2));
		}

		/// <summary>
		/// Only a top-level desktop takes its size from the client, and resize is wired only in
		/// that case. The width and height are converted to int, for example 1280.0 and 720.0
		/// become a Size of 1280x720; a missing Size parameter is ignored.
		/// </summary>
		void ProcessResizeWebEvent(Wisej.Core.WisejEventArgs e)
		{
			// only for level 0.
			if (Parent == null)
			{
				dynamic parameters = e.Parameters;

				dynamic size = parameters.Size;
				if (size != null)
				{
					Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
				}
			}
		}

		/// <summary>
		/// Repeated notifications for the current state are ignored. Otherwise the flag is updated
		/// before layout, so children laid out here see the new DisplayRectangle, and then
		/// TaskbarVisibleChanged is raised.
		/// </summary>
		void ProceessTaskBarChangeVisibilityWebEvent(bool shown)
		{
			if (IsTaskbarVisible != shown)
			{
				IsTaskbarVisible = shown;

				// notify child controls that their display rectangle are changing.
				PerformLayout(this, "IsTaskbarVisible");

				// bubble events.
				OnTaskbarVisibleChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region IWisejWindow

		void IWisejWindow.Show()
		{
			this.Show();
		}

		/// <summary>
		/// Every close reason disposes the desktop, which also releases Application.Desktop if it
		/// points here.
		/// </summary>
		void IWisejWindow.Close(Wisej.Base.CloseReason reason)
		{
			this.Dispose();
		}

		/// <summary>
		/// If no control has focus, selects the next selectable child starting from the beginning.
		/// Focus then goes to the innermost active control, when there is one.
		/// </summary>
		void IWisejWindow.Activate()
		{
			if (ActiveControl == null)
				SelectNextControl(null, true, true, true, false);

			if (InnerMostActiveControl != null)
			{
				InnerMostActiveControl.FocusActiveControl();
			}
		}

		bool IWisejWindow.Active
		{
			get
			{
				return Active;
			}
		}

		#endregion

		#region IWisejControl

		/// <summary>
		/// Falls back to "desktop" as the theme key, which TaskbarSize extends with "/taskbar".
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			get { return AppearanceKey ?? "desktop"; }
		}

		#endregion

		/// <summary>
		/// The item collection is added only when it holds items; ItemCount avoids creating an
		/// empty collection just for this check.
		/// </summary>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			if (ItemCount > 0)
				items.Add(Items);
		}

		/// <summary>
		/// Routes client events by type string. These names must match the ones wired in
		/// OnWebRender, and unknown types go to the base handler.
		/// </summary>
		protected override void OnWebEvent(Wisej.Core.WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "resize":
					ProcessResizeWebEvent(e);
					break;
				case "taskbarHidden":
					ProceessTaskBarChangeVisibilityWebEvent(false);
					break;
				case "taskbarShown":
					ProceessTaskBarChangeVisibilityWebEvent(true);
					break;
				case "itemClick":
					ProcessItemClickWebEvent(e);
					break;
				case "itemDblClick":
					ProcessItemDblClickWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// Using an interface to mask the actual dynamic config object
			// and avoid accidentally exporting dynamic properties that
			// are not to be exported.
			var meta = (IWisejControl)this;

			// Computed once so that the wired events and the removal of position and size keys
			// agree for this render.
			var topLevel = Parent == null;

			config.className = "wisej.web.Desktop";

			config.name = "Desktop";
			config.wallpaper = Wallpaper;
			config.padding = this.Padding;
			config.autoHideTaskbar = this.AutoHideTaskbar;
			config.taskbarPosition = TaskbarPosition;

			if (meta.DesignMode == false)
			{
				config.topLevel = topLevel;
				config.active = this.Active;

				// Web methods are listed only on the first render of this object.
				if (meta.IsNew == true)
				{
					var methods = Wisej.Core.WebMethodAttribute.GetMethods(this.GetType());
					if (methods != null && methods.Count > 0)
						config.webMethods = methods;
				}

				// notify the remote object when certain events occur.
				var wiredEvents = config.wiredEvents;
				// Wired on every render outside the designer. A top-level desktop also gets resize
				// with a Size parameter and has its position and size keys removed, so the client
				// sizes it to the browser.
				wiredEvents.Add("taskbarHidden", "taskbarShown", "itemClick", "itemDblClick");

				if (topLevel == true)
				{
					wiredEvents.Add("resize(Size)");
					config.Delete("x");
					config.Delete("y");
					config.Delete("width");
					config.Delete("height");
				}
			}

			// Items are sent only when the collection exists. In the designer they are resent when
			// the desktop is new or dirty; at run time, when the desktop is new or the collection
			// itself is dirty.
			if (_items != null)
			{
				if (meta.DesignMode == true)
				{
					if (meta.IsNew == true || meta.IsDirty == true)
						config.items = Items.Render();
				}
				else
				{
					if (meta.IsNew == true || Items.IsDirty == true)
						config.items = Items.Render();
				}
			}
		}

		/// <summary>
		/// Intentionally empty, so no scroll settings are rendered, in line with the fixed scroll
		/// properties above.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderScrollableProperties(dynamic config)
		{
		}

		/// <summary>
		/// Outside the designer, subscribes to responsive profile changes within the application
		/// context, and Dispose removes the same handler. If the desktop is already active, it
		/// takes the browser's size at this point.
		/// </summary>
		protected override void OnCreateControl()
		{
			if (!DesignMode)
			{
				ApplicationBase.RunInContext(this, () =>
				{
					ApplicationBase.ResponsiveProfileChanged += Application_ResponsiveProfileChanged;
					if (Active)
					{
						Size = ApplicationBase.Browser.Size;
					}
				});
			}

			base.OnCreateControl();
		}

		void Application_ResponsiveProfileChanged(object sender, Core.ResponsiveProfileChangedEventArgs e)
		{
			OnResponsiveProfileChanged(e);
		}

		/// <summary>
		/// Undoes the OnCreateControl subscription, clears the items with true passed to Clear, and
		/// releases the application's desktop slot if it holds this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				ApplicationBase.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;

				if (_items != null)
				{
					_items.Clear(true);
					_items = null;
				}

				// NOTE: always leave the application object, if any, clean!
				if (Application.Desktop == this)
					Application.Desktop = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region IWisejDesignTarget

		/// <summary>
		/// Only left-button-down is handled, and the result is whether SelectClickedItem selected a
		/// taskbar item; every other message returns false.
		/// </summary>
		bool Wisej.Core.Design.IWisejDesignTarget.DesignerWndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				case NativeMethods.WM_LBUTTONDOWN:
					int lParam = (int)m.LParam.ToInt64();

					return SelectClickedItem(lParam);
			}

			return false;
		}

		/// <summary>
		/// The design-time selected item is kept in UserData. Changing it calls Update.
		/// </summary>
		IWisejComponent DesignItem
		{
			get { return (IWisejComponent)this.UserData.DesignItem; }
			set
			{
				if (this.DesignItem != value)
				{
					this.UserData.DesignItem = value;
					Update();
				}
			}
		}

		private bool SelectClickedItem(int lParam)
		{
			// The low 16 bits hold x and the high 16 bits hold y, each cast to short so negative
			// coordinates keep their sign. For example, lParam 0x00C80064 gives the point (100,
			// 200).
			var point = new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));

			var selectedChild = FindDesignChildComponent(point);

			// With no hit item, no site or no selection service, DesignItem is cleared and false
			// is returned.
			if (selectedChild != null && this.Site != null)
			{
				// notify the system that the child is now the selected component.
				var s = (ISelectionService)this.Site.GetService(typeof(ISelectionService));
				if (s != null)
				{
					// if the selection changes, make sure it sticks to the update control.
					s.SelectionChanged -= OnDesignComponentSelectionChanged;
					s.SelectionChanged += OnDesignComponentSelectionChanged;

					// select the new control and update the owner.
					s.SetSelectedComponents(new[] { selectedChild });
					DesignItem = selectedChild;

					return true;
				}
			}

			// no change.
			DesignItem = null;

			return false;
		}

		/// <summary>
		/// When something else changes the selection while the desktop itself is selected, the
		/// selection is redirected back to the remembered item.
		/// </summary>
		private void OnDesignComponentSelectionChanged(object server, EventArgs e)
		{
			var selected = DesignItem;
			if (selected != null && this.Site != null)
			{
				// if the tool window or any other thing changes the selection
				// restore the provider as the first selected control.
				var s = (ISelectionService)this.Site.GetService(typeof(ISelectionService));
				if (s != null && s.GetComponentSelected(this))
				{
					s.SetSelectedComponents(new[] { selected });
				}
			}
		}

		/// <summary>
		/// Update the metrics of the taskbar items.
		/// </summary>
		/// <param name="metrics"></param>
		void IWisejControl.SetDesignMetrics(dynamic metrics)
		{
			if (metrics != null)
			{
				// Items.
				if (metrics.itemMetrics != null)
				{
					foreach (dynamic item in (object[])metrics.itemMetrics)
					{
						var id = item.id;
						var rect = item.rect;
						// An id may belong to an item or to the control hosted by a
						// DesktopTaskBarItemControl. Ids that match neither are skipped.
						IWisejComponent component = FindDesignChildComponent(id);
						if (component != null)
						{
							// set the rectangle used by SelectClickedItem().
							component.DesignRect = new Rectangle(rect.left, rect.top, rect.width, rect.height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks for a child component with the given id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		IWisejComponent FindDesignChildComponent(string id)
		{
			// Checks each item's own id first and then, for control items, the hosted control's
			// id. The first match wins, and null means nothing matched.
			foreach (IWisejComponent item in Items)
			{
				if (item.Id == id)
					return item;

				if (item is DesktopTaskBarItemControl)
				{
					var taskBarItemControl = (DesktopTaskBarItemControl)item;
					if (((IWisejComponent)taskBarItemControl.Control)?.Id == id)
						return taskBarItemControl.Control;
				}
			}

			return null;
		}

		/// <summary>
		/// Find a child control at the specific location.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		IWisejComponent FindDesignChildComponent(Point location)
		{
			// Returns the first item, in collection order, whose DesignRect from SetDesignMetrics
			// contains the point. Hosted controls are not hit-tested here.
			IWisejComponent selectedChild = null;

			// designers consider them as children.
			foreach (IWisejComponent item in Items)
			{
				if (item.DesignRect.Contains(location))
				{
					selectedChild = item;
					break;
				}
			}

			return selectedChild;
		}

		#endregion
	}
}
