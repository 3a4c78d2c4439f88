namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing.Design;
	using Wisej.Base;
	using Wisej.Core;
	using Wisej.Core.Design;
	using Wisej.Design;

	/// <summary>
	/// Represents the desktop of the web application.
	/// </summary>
	[ToolboxItem(true)]
	[ApiCategory("Containers")]
	[DefaultEvent(nameof(Load))]
	[Designer("Wisej.Design.DesktopControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[Designer("Wisej.Design.DesktopDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.ComponentModel.Design.IRootDesigner))]
	[ToolboxBitmap(typeof(Desktop))]
	[DesignerCategory("UserControl")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[SRDescription("DescriptionDesktop")]
	public class Desktop: ContainerControl, IWisejControl, IWisejWindow, IWisejDesignTarget, IHasResponsiveProfiles
	{
		private String _wallpaper;
		private HorizontalAlignment _taskbarAlignment;
		private Position _taskbarPosition = Position.Bottom;
		private DesktopTaskBarItemCollection _items;
		private bool _autoHideTaskbar;

		/// <summary>
		/// Initializes an empty instance of <see cref="Desktop"/> class.
		/// </summary>
		public Desktop()
		{
			// state[2] starts false and becomes true once a parent is assigned.
			this.state[2] = false;
			this.TabStop = false;
			// The taskbar is assumed visible until the client reports otherwise, so the display
			// rectangle excludes it from the start.
			this.IsTaskbarVisible = true;
			this.SetStyle(ControlStyles.Selectable, false);
			// inject the app services.
			Application.Services.Inject(this);
		}

		#region Hidden Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler AutoSizeChanged
		{
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageChanged
		{
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler TabIndexChanged
		{
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event ScrollEventHandler Scroll
		{
			add { }
			remove { }
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the desktop is loaded.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopOnLoadDescr))]
		public event EventHandler Load
		{
			add { AddHandler(nameof(Load), value); }
			remove { RemoveHandler(nameof(Load), value); }
		}

		/// <summary>
		/// Occurs when the desktop is activated.
		/// </summary>
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.DesktopOnActivateDescr))]
		public event EventHandler Activated
		{
			add { this.AddHandler(nameof(Activated), value); }
			remove { this.RemoveHandler(nameof(Activated), value); }
		}

		/// <summary>
		/// Occurs when the desktop is deactivated.
		/// </summary>
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.DesktopOnDeactivateDescr))]
		public event EventHandler Deactivate
		{
			add { this.AddHandler(nameof(Deactivate), value); }
			remove { this.RemoveHandler(nameof(Deactivate), value); }
		}

		/// <summary>
		/// Occurs when the taskbar is shown or hidden.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TaskbarVisibleChangedDescr))]
		public event EventHandler TaskbarVisibleChanged
		{
			add { AddHandler(nameof(TaskbarVisibleChanged), value); }
			remove { RemoveHandler(nameof(TaskbarVisibleChanged), value); }
		}

		/// <summary>
		/// Occurs when the taskbar position is changed.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TaskbarPositionChangedDescr))]
		public event EventHandler TaskbarPositionChanged
		{
			add { AddHandler(nameof(TaskbarPositionChanged), value); }
			remove { RemoveHandler(nameof(TaskbarPositionChanged), value); }
		}

		/// <summary>
		/// Occurs when the taskbar alignment is changed.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TaskbarAlignmentChangedDescr))]
		public event EventHandler TaskbarAlignmentChanged
		{
			add { AddHandler(nameof(TaskbarAlignmentChanged), value); }
			remove { RemoveHandler(nameof(TaskbarAlignmentChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="Load"/> event.
		/// </summary>
		protected virtual void OnLoad(EventArgs e)
		{
			(Events[nameof(Load)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Activated"/> event.
		/// </summary>
		protected virtual void OnActivated(EventArgs e)
		{
			(Events[nameof(Activated)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Deactivate"/> event.
		/// </summary>
		protected virtual void OnDeactivate(EventArgs e)
		{
			(Events[nameof(Deactivate)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="TaskbarVisibleChanged"/> event.
		/// </summary>
		protected virtual void OnTaskbarVisibleChanged(EventArgs e)
		{
			(Events[nameof(TaskbarVisibleChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="TaskbarPositionChanged"/> event.
		/// </summary>
		protected virtual void OnTaskbarPositionChanged(EventArgs e)
		{
			(Events[nameof(TaskbarPositionChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="TaskbarAlignmentChanged"/> event.
		/// </summary>
		protected virtual void OnTaskbarAlignmentChanged(EventArgs e)
		{
			(Events[nameof(TaskbarAlignmentChanged)] as EventHandler)?.Invoke(this, e);
		}

		#endregion

		/// <summary>
		/// Overridden to test that the desktop must be a top-level control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// verify that we are being set up to be a top-level
			if (this.Parent != null && !(this.Parent is Page) && !this.GetTopLevel())
				throw new InvalidOperationException(SR.GetString(nameof(SR.DesktopControlCanBeParentedOnlyToPageControl)));

			// state[2] is false from construction until a non-null parent is first assigned, and
			// it is not reset when the parent is later set to null.
			if (this.Parent != null)
				this.state[2] = true;
		}

		/// <summary>
		/// Overridden to ensure that visibility is still enforced correctly
		/// on controls that are already created when the parent's visibility changes
		/// (since SetVisibibleCore is not called, due to the optimization checks for
		/// an unchanged state).
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentVisibleChanged(EventArgs e)
		{
			base.OnParentVisibleChanged(e);
			// This re-applies visibility for a visible desktop when the parent's visibility
			// changes. The Load guard in SetVisibleCore keeps it from raising Load twice.
			if (this.VisibleInternal)
				this.SetVisibleCore(true); // this will elide twice and stop if we've done this before
		}

		#region Public Events

		/// <summary>
		/// Occurs when a <see cref="DesktopTaskBarItem"/> is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemClickDescr))]
		public event DesktopTaskBarItemClickEventHandler ItemClick
		{
			add { AddHandler(nameof(ItemClick), value); }
			remove { RemoveHandler(nameof(ItemClick), value); }
		}

		/// <summary>
		/// Occurs when a <see cref="DesktopTaskBarItem"/> is double clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemDoubleClickDescr))]
		public event DesktopTaskBarItemClickEventHandler ItemDoubleClick
		{
			add { AddHandler(nameof(ItemDoubleClick), value); }
			remove { RemoveHandler(nameof(ItemDoubleClick), value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemClick"/> event.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemClickDescr))]
		protected internal virtual void OnItemClick(DesktopTaskBarItemClickEventArgs e)
		{
			// Item click events require an item. A null item throws before any handler runs.
			if (e.Item == null)
				throw new ArgumentNullException("item");

			(Events[nameof(ItemClick)] as DesktopTaskBarItemClickEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ItemDoubleClick"/> event.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemDoubleClickDescr))]
		protected internal virtual void OnItemDoubleClick(DesktopTaskBarItemClickEventArgs e)
		{
			if (e.Item == null)
				throw new ArgumentNullException("item");

			(Events[nameof(ItemDoubleClick)] as DesktopTaskBarItemClickEventHandler)?.Invoke(this, e);
		}

		#endregion

		#region IWisejControl Hidden Properties

		/// <summary>
		/// Gets or sets the height of the desktop.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		/// <summary>
		/// Gets or sets the width of the desktop.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}

		/// <summary>
		/// Size in design-time is ignored and represents the screen size on web.
		/// </summary>
		[Browsable(false)]
		[ResponsiveProperty(false)]
		public new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// Location in design-time always represents the current location of the desktop on web ({0,0}).
		/// </summary>
		[ResponsiveProperty(false)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlLocationDescr))]
		[Localizable(true)]
		public override Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		/// <summary>
		/// Location is serialized only when the desktop is hosted, because a root desktop always
		/// sits at the origin.
		/// </summary>
		private bool ShouldSerializeLocation()
		{
			return this.Parent != null;
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Overridden to hide this property.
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
		/// Overridden to hide this property.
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
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoScroll
		{
			get
			{
				// Scrolling is reported only in design mode, so large layouts can be scrolled in
				// the designer. At run time the desktop never scrolls.
				return this.DesignMode;
			}
			set
			{
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size AutoScrollMargin
		{
			get
			{
				return Size.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size AutoScrollMinSize
		{
			get
			{
				return Size.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point AutoScrollPosition
		{
			get
			{
				return Point.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScrollBars ScrollBars
		{
			get { return ScrollBars.None; }
			set { }
		}

		#endregion

		#region Control methods and properties overrides

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get
			{
				return false; // always...
			}
			set
			{
				// do nothing.
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int TabIndex
		{
			get
			{
				return 0; // always...
			}
			set
			{
				// do nothing.
			}
		}
		/// <summary>
		/// Gets or sets the current text that is associated with this control.
		/// </summary>
		/// <returns>
		/// The text associated with this control.
		/// </returns>
		public override String Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// also update the application title when this is the active desktop.
				if (base.Text != value)
				{
					base.Text = value;
					// The browser title follows the text only for the active desktop. Other
					// desktops keep their text without changing the title.
					if (this == Application.Desktop)
						Application.Title = value;
				}
			}
		}

		/// <summary>
		/// Overridden to hide this property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new Padding Padding
		{
			get { return Padding.Empty; }
			set { }
		}

		/// <summary>
		/// Overridden to hide this property.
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
		/// Overridden to hide this property.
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
		/// Overridden to hide this property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		#endregion

		/// <summary>
		/// Returns a value indicating whether the desktop is the currently active desktop.
		/// </summary>
		[Browsable(false)]
		public bool Active
		{
			get { return (this == Application.Desktop); }
			internal set
			{
				// A disposed desktop is never reactivated or deactivated.
				if (this.IsDisposed)
					return;

				// Activation toggles visibility first, so SetVisibleCore can raise Load and
				// register the desktop before Activated fires.
				this.Visible = value;

				if (value)
				{
					((IWisejWindow)this).Activate();
					this.OnActivated(EventArgs.Empty);
				}
				else
				{
					this.OnDeactivate(EventArgs.Empty);
				}
			}
		}


		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}

		private bool ShouldSerializeDock()
		{
			return this.Parent != null;
		}

		private void ResetDock()
		{
			// A root desktop fills the browser by default, while a hosted desktop is not docked.
			base.Dock = (this.Parent == null ? DockStyle.Fill : DockStyle.None);
		}


		/// <summary>
		/// Gets or sets the wallpaper for the desktop background.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[SRDescription(nameof(SR.DesktopWallpaperDescr))]
		public string Wallpaper
		{
			get { return _wallpaper ?? String.Empty; }
			set
			{
				// Null is stored as empty, and backslashes become forward slashes so the wallpaper
				// is usable as a URL path. Example: "img\\bg.png" is stored as "img/bg.png".
				value = value ?? String.Empty;
				if (_wallpaper != value)
				{
					// The comparison above uses the value before its backslashes are replaced, so
					// setting the same path again with backslashes still calls Update even though
					// the stored value does not change.
					value = value.Replace('\\', '/');
					_wallpaper = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the position of the taskbar.
		/// </summary>
		[DefaultValue(Position.Bottom)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.DesktopTaskbarPositionDescr))]
		public Position TaskbarPosition
		{
			get { return _taskbarPosition; }
			set
			{
				if (_taskbarPosition != value)
				{
					_taskbarPosition = value;
					this.Update();

					// Handlers run before layout, so they still see the layout based on the old
					// position.
					this.OnTaskbarPositionChanged(EventArgs.Empty);

					// layout.
					this.PerformLayout(this, nameof(TaskbarPosition));
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the taskbar.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.DesktopTaskbarAlignmentDescr))]
		public HorizontalAlignment TaskbarAlignment
		{
			get { return _taskbarAlignment; }
			set
			{
				if (_taskbarAlignment != value)
				{
					_taskbarAlignment = value;
					this.Update();

					this.OnTaskbarAlignmentChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the collection of taskbar items.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskbarItemsDescr))]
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
		/// Safely returns the item count without creating an empty item collection.
		/// </summary>
		internal int ItemCount
		{
			// This reads the count without creating the collection, so rendering and reference
			// collection don't allocate empty collections.
			get { return _items?.Count ?? 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the taskbar will automatically hide itself when the mouse moves away from it.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DesktopAutoHideTaskbarDescr))]
		public bool AutoHideTaskbar
		{
			get { return _autoHideTaskbar; }
			set
			{
				if (_autoHideTaskbar != value)
				{
					_autoHideTaskbar = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the taskbar is visible.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsTaskbarVisible { get; private set; }

		/// <summary>
		/// Gets the size of used by the taskbar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int TaskbarSize
		{
			get
			{
				var theme = this.GetTheme();

				switch (TaskbarPosition)
				{
					case Position.Left:
					case Position.Right:
						// The taskbar's thickness comes from the theme: its width when it is
						// docked left or right, and its height otherwise.
						return ClientThemeReader.GetWidth(theme, $"{((IWisejControl)this).AppearanceKey}/taskbar", "default");
					default:
						return ClientThemeReader.GetHeight(theme, $"{((IWisejControl)this).AppearanceKey}/taskbar", "default");
				}
			}
		}

		/// <summary>
		/// Gets the rectangle that represents the display area of the control.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rc = base.DisplayRectangle;

				// The taskbar's size is removed only while it is shown. After a "taskbarHidden"
				// event, children lay out over the full client area. Example: a 1024x768 desktop
				// with a 40-pixel bottom taskbar has a 1024x728 display rectangle.
				if (this.IsTaskbarVisible)
				{
					switch (TaskbarPosition)
					{
						case Position.Left:
							// Only the width or height is reduced, and X and Y are not shifted, so
							// the area keeps its origin even when the taskbar is on the left or
							// top.
							rc.Width -= this.TaskbarSize;
							break;
						case Position.Right:
							rc.Width -= this.TaskbarSize;
							break;
						case Position.Top:
							rc.Height -= this.TaskbarSize;
							break;
						case Position.Bottom:
							rc.Height -= this.TaskbarSize;
							break;
					}
				}

				return rc;
			}
		}

		/// <summary>
		/// Sets the specified control to be visible or invisible, while bypassing the Control.Visible 
		/// property.
		/// </summary>
		/// <param name="value">true to make the control visible; otherwise, false.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void SetVisibleCore(bool value)
		{
			// this should be called first, since value == actual visible, and Control expects
			// to know beforehand whether it's visible.
			base.SetVisibleCore(value);

			// mark the desktop as the top level.
			this.SetTopLevel(this.Parent == null);

			if (!this.DesignMode)
			{
				if (!this.Created)
				{
					this.CreateControl();
				}

				if (value)    // Showing
				{
					// state[8] records that Load has already been raised, and state[256] guards
					// against reentry while PerformLayout or a Load handler shows the desktop
					// again. Together they make Load fire only once per instance.
					if (!this.state[8] && !this.state[256])
					{
						this.state[256] = true;
						try
						{
							// Layout runs before Load so handlers see child controls already sized
							// to the display rectangle.
							this.PerformLayout();

							// Raise the event.
							OnLoad(EventArgs.Empty);
						}
						finally
						{
							// This is set in finally so a Load handler that throws doesn't cause
							// Load to be raised again on the next show, and state[256] is always
							// cleared.
							this.state[8] = true;
							this.state[256] = false;
							((IWisejComponent)this).IsDirty = true;
						}
					}
				}

				// Only a visible top-level desktop becomes the application's active desktop. A
				// desktop parented to a Page is never registered.
				if (value && this.GetTopLevel())
				{
					// set the app driver as active.
					Application.Desktop = this;

				}
			}
		}

		#region Process Web Events

		/// <summary>
		/// Processes click events.
		/// </summary>
		private void ProcessItemClickWebEvent(WisejEventArgs e)
		{
			DesktopTaskBarItem item = e.OriginalTarget as DesktopTaskBarItem;
			// Clicks on hidden or disabled items, or on targets that are not taskbar items, are
			// dropped.
			if (item != null && item.Visible && item.Enabled)
				this.OnItemClick(new DesktopTaskBarItemClickEventArgs(item, e, 1));
		}

		/// <summary>
		/// Processes double click events.
		/// </summary>
		private void ProcessItemDblClickWebEvent(WisejEventArgs e)
		{
			DesktopTaskBarItem item = e.OriginalTarget as DesktopTaskBarItem;
			if (item != null && item.Visible && item.Enabled)
				this.OnItemDoubleClick(new DesktopTaskBarItemClickEventArgs(item, e, 2));
		}

		/// <summary>
		/// Processes resize events.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessResizeWebEvent(WisejEventArgs e)
		{
			// Browser resizes apply only to a root desktop. A desktop hosted in a Page keeps its
			// layout size.
			if (this.Parent == null)
			{
				var size = e.Parameters.Size;

				if (size != null)
				{
					// update the application's view with the size of the layout in the browser.
					this.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
				}
			}
		}

		/// <summary>
		/// Processes the taskbar visibility change event.
		/// </summary>
		/// <param name="shown"></param>
		private void ProceessTaskBarChangeVisibilityWebEvent(bool shown)
		{
			// Duplicate shown or hidden notifications are ignored, so the event and the relayout
			// happen only on a real change.
			if (this.IsTaskbarVisible != shown)
			{
				this.IsTaskbarVisible = shown;

				// notify.
				this.OnTaskbarVisibleChanged(EventArgs.Empty);

				// layout.
				this.PerformLayout(this, nameof(IsTaskbarVisible));
			}
		}

		#endregion

		#region IWisejWindow Implementation

		void IWisejWindow.Show()
		{
			this.Show();
		}

		void IWisejWindow.Close(CloseReason reason)
		{
			// closing the desktop disposes it.
			this.Dispose();
		}

		void IWisejWindow.Activate()
		{
			// check if it's disposed because if yes it can be EITHER because it was closed, 
			// meaning that we should show another window OR because the App is shutting down 
			// and someone closed the last window from the IDE.
			if (this.IsDisposed)
				return;

			// When nothing has focus yet, the first focusable child is selected before focus is
			// restored to the innermost active container.
			if (this.ActiveControl == null)
				this.SelectNextControl(null, true, true, true, false);

			var activeChild = this.InnerMostActiveContainerControl;
			if (activeChild != null)
				activeChild.FocusActiveControl();
		}

		bool IWisejWindow.Active { get { return this.Active; } }

		#endregion

		#region IWisejControl Implementation

		String IWisejControl.AppearanceKey
		{
			get { return this.AppearanceKey ?? "desktop"; }
		}

		// Adds the taskbar items to the referenced components.
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			// The item collection is added to the referenced components only when it holds items.
			if (this.ItemCount > 0)
				items.Add(this.Items);
		}


		#endregion

		#region IWisejComponent overrides

		/// <summary>
		/// Triggered when the server receives a web event for this component.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> object that contains information about the 
		/// event.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "resize":
					this.ProcessResizeWebEvent(e);
					break;

				case "taskbarHidden":
					this.ProceessTaskBarChangeVisibilityWebEvent(false);
					break;

				case "taskbarShown":
					this.ProceessTaskBarChangeVisibilityWebEvent(true);
					break;

				case "itemClick":
					this.ProcessItemClickWebEvent(e);
					break;

				case "itemDblClick":
					this.ProcessItemDblClickWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}


		/// <summary>
		/// Renders the control by sending only the changed properties to the client.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl component = this;
			bool isRootContainer = this.Parent == null;

			config.className = "wisej.web.Desktop";
			config.name = "Desktop";
			config.wallpaper = this.Wallpaper;
			config.padding = this.Padding;

			config.autoHideTaskbar = this.AutoHideTaskbar;
			config.taskbarPosition = this.TaskbarPosition;
			config.taskbarAlignment = this.TaskbarAlignment;

			if (component.DesignMode == false)
			{
				config.topLevel = isRootContainer;
				config.active = this.Active;

				// get the names of all the methods marked with the webMethodAttribute.
				if (component.IsNew)
				{
					// Web methods are sent only with the first render of the component.
					var methods = WebMethodAttribute.GetMethods(this);
					if (methods != null && methods.Count > 0)
						config.webMethods = methods;
				}

				// list of events to wire on the client.
				config.wiredEvents.Add(
					"taskbarHidden",
					"taskbarShown",
					"itemClick",
					"itemDblClick");

				// top level control can resize the web application.
				if (isRootContainer)
				{
					// A root desktop is sized by the browser through "resize" events, so position
					// and size are removed from the config and never pushed to the client.
					config.wiredEvents.Add("resize(Size)");
					config.Delete("x");
					config.Delete("y");
					config.Delete("width");
					config.Delete("height");
				}
			}

			if (_items != null)
			{
				// We render the taskbar when the component is new,
				// otherwise if need to check if its "dirty"
				if (component.DesignMode)
				{
					// At design time a dirty desktop re-renders all items. At run time, only a
					// dirty item collection causes a re-render.
					if (component.IsNew || component.IsDirty)
						config.items = Items.Render();
				}
				else
				{
					if (component.IsNew || Items.IsDirty)
						config.items = Items.Render();
				}
			}
		}

		/// <summary>
		/// Renders the scrollable properties.
		/// Desktop cannot scroll.
		/// </summary>
		/// <param name="config"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderScrollableProperties(dynamic config)
		{
			// do nothing.
		}

		#endregion

		#region Creation and Destruction


		/// <summary>
		/// Raises the OnCreateControl method.
		/// </summary>
		protected override void OnCreateControl()
		{
			if (this.DesignMode)
			{
				base.OnCreateControl();

				if (this.GetTopLevel())
					this.OnBindingContextChanged(EventArgs.Empty);
			}
			else
			{
				// Client-side creation runs inside the application context because it reads
				// Application.Browser and Application.Desktop.
				Application.RunInContext(this, () =>
				{
					// size it to the browser if it's the active desktop.
					if (this.GetTopLevel())
					{
						// Only the active top-level desktop takes the browser's size. An inactive
						// one keeps its current size until it is activated.
						if (this.Active)
							this.Size = Application.Browser.Size;

						base.OnCreateControl();

						this.OnBindingContextChanged(EventArgs.Empty);
						return;
					}

					base.OnCreateControl();

					// if the component is being attacched to a form
					// that is already on the screen, it should store it in its bindingContext.
					if (this.GetTopLevel())
					{
						this.OnBindingContextChanged(EventArgs.Empty);
					}
					else
					{
						// A non-top-level desktop propagates binding context only if it already
						// has one, for example when it is attached to a form that is already
						// displayed.
						if (this.HasBindingContext)
							this.OnBindingContextChanged(EventArgs.Empty);
					}
				});
			}
		}

		/// <summary>
		/// Disposes the resources used by this control.
		/// </summary>
		/// <param name="disposing">True if the control is disposing and the Dispose() method was called.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_items != null)
				{
					// Items are cleared with true before the reference is dropped, and the
					// application's desktop reference is released so a disposed desktop is never
					// left as the active one.
					_items.Clear(true);
					_items = null;
				}

				// remove the reference if this is the app driver.
				if (Application.Desktop == this)
					Application.Desktop = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region IHasResponsiveProfiles implementation

		/// <summary>
		/// Gets a value indicating whether the component is a container of responsive components
		/// and executes the <see cref="IResponsiveComponent.MatchDefaultProfile"/> using its children
		/// to let them adapt to the responsive profile before the component is rendered.
		/// </summary>
		/// <returns></returns>
		bool IHasResponsiveProfiles.IsResponsiveContainer => true;

		#endregion

		#region IWisejDesignTarget implementation

		private const int WM_LBUTTONDOWN = 0x0201;

		/// <summary>
		/// A Designer window procedure. An <see cref="IWisejDesignTarget"/> implementation 
		/// can handle this method to intercept windows messages sent to them from the full .net windows form. 
		/// A handled message can change the return value.
		/// </summary>
		/// <returns>
		/// true if handled or false otherwise
		/// </returns>
		bool IWisejDesignTarget.DesignerWndProc(ref System.Windows.Forms.Message m)
		{
			if (m.Msg == WM_LBUTTONDOWN)
			{
				// Only the low 32 bits of LParam carry the click coordinates, so the value is
				// narrowed to int before the x and y words are split out.
				int lParam = (int)m.LParam.ToInt64();
				return SelectClickedItem(lParam);
			}

			return false;
		}

		/// <summary>
		/// Gets or sets the designer's selection.
		/// </summary>
		IWisejComponent DesignItem
		{
			get
			{
				// Get the designer's selection.
				return (IWisejComponent)this.UserData.DesignItem;
			}
			set
			{
				if ((object)this.DesignItem != value)
				{
					// Update the designer's selection.
					this.UserData.DesignItem = value;

					// Update the desktop.
					Update();
				}
			}
		}

		/// <summary>
		/// Checks if any tab item has been clicked and selects it in the designer.
		/// </summary>
		/// <param name="lParam"></param>
		/// <returns></returns>
		private bool SelectClickedItem(int lParam)
		{
			// The low 16 bits of lParam hold x and the high 16 bits hold y; each is cast to short
			// so coordinates left of or above the client origin stay negative. Example: lParam
			// 0x0032_0064 gives the point (100, 50), and a low word of 0xFFF6 gives x = -10.
			Point point = new Point((short)(lParam & 0xffff), (short)((lParam >> 16) & 0xffff));
			IWisejComponent component = FindDesignChildComponent(point);
			if (component != null)
			{
				if (this.Site != null)
				{
					ISelectionService selection = (ISelectionService)this.Site.GetService(typeof(ISelectionService));
					if (selection != null)
					{
						// hook this event to catch the loss of selection.
						selection.SelectionChanged -= new EventHandler(OnDesignComponentSelectionChanged);
						selection.SelectionChanged += new EventHandler(OnDesignComponentSelectionChanged);

						// select the item.
						selection.SetSelectedComponents(new IWisejComponent[] { component });

						this.DesignItem = component;
						return true;
					}
				}
			}

			// A click that misses every item, or that lands where no selection service is
			// available, clears the design item and returns false so the designer handles the
			// click normally.
			this.DesignItem = null;

			return false;
		}

		/// <summary>
		/// Catches changed in the designers selection and resets the tabpages selection
		/// if we lost the selection on this tabcontrol.
		/// </summary>
		/// <param name="server"></param>
		/// <param name="e"></param>
		private void OnDesignComponentSelectionChanged(object server, EventArgs e)
		{
			var selected = this.DesignItem;
			if (selected != null && Site != null)
			{
				var selection = (ISelectionService)Site.GetService(typeof(ISelectionService));
				// When the designer selects the desktop itself while a taskbar item is the design
				// item, the item selection is cleared and the item is reselected. This keeps the
				// item selected instead of the desktop.
				if (selection != null && selection.GetComponentSelected(this))
				{
					this.DesignItem = null;
					selection.SetSelectedComponents(new IWisejComponent[] { selected });
				}
			}
		}

		/// <summary>
		/// Called by the designer to set up the designer metrics to support:
		/// - Selectable regions
		/// </summary>
		/// <param name="metrics"></param>
		void IWisejControl.SetDesignMetrics(dynamic metrics)
		{
			if (metrics != null)
			{
				if (metrics.itemMetrics != null)
				{
					foreach (dynamic item in (object[])metrics.itemMetrics)
					{
						var id = item.id;
						var r = item.rect;
						IWisejComponent component = FindDesignChildComponent(id);
						if (component != null)
						{
							// Rectangles reported by the client metrics are stored on each item so
							// SelectClickedItem can hit-test later clicks. Ids that match no item
							// are ignored.
							component.DesignRect = new Rectangle((int)r.left, (int)r.top, (int)r.width, (int)r.height);
						}
					}
				}
			}

		}

		/// <summary>
		/// Finds a child component that has the give id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private IWisejComponent FindDesignChildComponent(string id)
		{
			foreach (IWisejComponent item in this.Items)
			{
				if (item.Id == id)
				{
					return item;
				}
				else if (item is DesktopTaskBarItemControl control)
				{
					// check the child control.
					IWisejComponent child = control.Control;
					// Besides the item itself, only the direct child control of a
					// DesktopTaskBarItemControl is matched. Deeper descendants are not searched.
					if (child?.Id == id)
					{
						return child;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds a child component that contains the given location.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		private IWisejComponent FindDesignChildComponent(Point location)
		{
			IWisejComponent selected = null;

			foreach (IWisejComponent item in this.Items)
			{
				// Items are tested in collection order and the first rectangle that contains the
				// point wins, so with overlapping DesignRects the earlier item is selected.
				if (item.DesignRect.Contains(location))
				{
					// select the item.
					selected = item;
					break;
				}
			}

			return selected;
		}

		#endregion
	}
}
