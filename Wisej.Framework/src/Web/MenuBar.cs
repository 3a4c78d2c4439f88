using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.CompilerServices;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;
using Wisej.Web.Design;

namespace Wisej.Web
{
	/// <summary>
	///	MenuBar is a container control for Menu objects. MenuBar is the same as Menu in every respect, except that Menu
	///	objects are children of MenuBar objects and appear at the top of a form by default. MenuBar is
	/// only visible if it contains MenuItem objects, and the MenuBar.Visible property is set to true.
	/// New Menu objects can be created, added to a MenuBar, and also deleted or hidden at any time during an
	///	application's execution.
	/// </summary>
	[ApiCategory("Menus")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(MenuBar))]
	[Designer("Wisej.Design.MenuBarDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public partial class MenuBar : Control, IWisejControl
	{

		/// <summary>
		///	Initializes a new instance of the <see cref='MenuBar'/> class.
		/// </summary>
		public MenuBar()
			: base()
		{
			// The bar sizes itself to its content, so the width and height come from the stored
			// proposed size rather than from explicit bounds.
			this.AutoSize = true;
			// The bar never takes keyboard focus through tabbing, and entering it does not trigger
			// validation of other controls.
			this.TabStop = false;
			this.CausesValidation = false;
			// This seeds the value returned by GetPreferredSizeCore. Without it, auto-sizing would
			// report an empty size until a width is set while undocked.
			this.proposedSize = DefaultSize;
			// GrowAndShrink lets the bar both expand and contract to the preferred size.
			// Auto-sizing then uses the stored proposed size in both directions.
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		#region Events

		/// <summary>
		/// Occurs when the value of the <see cref="Control.BackgroundImage"/> property has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageChanged
		{
			add => base.BackgroundImageChanged += value;
			remove => base.BackgroundImageChanged -= value;
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.BackgroundImageLayout"/> property has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add => base.BackgroundImageLayoutChanged += value;
			remove => base.BackgroundImageLayoutChanged -= value;
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.ImeMode"/> property has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler ImeModeChanged
		{
			add => base.ImeModeChanged += value;
			remove => base.ImeModeChanged -= value;
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.Text"/> property has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler TextChanged
		{
			add => base.TextChanged += value;
			remove => base.TextChanged -= value;
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.Padding"/> property has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler PaddingChanged
		{
			add => base.PaddingChanged += value;
			remove => base.PaddingChanged -= value;
		}

		/// <summary>
		/// Occurs when a menu item on the MenuBar is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.MenuItemOnClickedDescr))]
		public event MenuItemEventHandler MenuItemClicked
		{
			add => this.AddHandler(nameof(MenuItemClicked), value);
			remove => this.RemoveHandler(nameof(MenuItemClicked), value);
		}

		/// <summary>
		/// Occurs when a new item is added to the MenuBar.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MenuItemOnMenuItemAddedDescr))]
		public event MenuItemEventHandler MenuItemAdded
		{
			add => this.AddHandler(nameof(MenuItemAdded), value);
			remove => this.RemoveHandler(nameof(MenuItemAdded), value);
		}

		/// <summary>
		/// Occurs when a item is removed from the MenuBar.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MenuItemOnMenuItemRemovedDescr))]
		public event MenuItemEventHandler MenuItemRemoved
		{
			add => this.AddHandler(nameof(MenuItemRemoved), value);
			remove => this.RemoveHandler(nameof(MenuItemRemoved), value);
		}

		/// <summary>
		///	Raises the <see cref="MenuItemClicked"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MenuItemEventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuItemClicked(MenuItemEventArgs e)
		{
			((MenuItemEventHandler)(Events[nameof(MenuItemClicked)]))?.Invoke(this, e);
		}

		/// <summary>
		///	Raises the <see cref="MenuItemAdded"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MenuItemEventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuItemAdded(MenuItemEventArgs e)
		{
			((MenuItemEventHandler)(Events[nameof(MenuItemAdded)]))?.Invoke(this, e);
		}

		/// <summary>
		///	Raises the <see cref="MenuItemRemoved"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MenuItemEventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuItemRemoved(MenuItemEventArgs e)
		{
			((MenuItemEventHandler)(Events[nameof(MenuItemRemoved)]))?.Invoke(this, e);
		}
		#endregion

		/// <summary>
		///	Raises the <see cref="Control.ParentChanged"/> event.
		/// </summary>
		/// <remarks>If the new parent is a form, its MDI child events are tracked.</remarks>
		protected override void OnParentChanged(EventArgs e)
		{
			// unsubscribe events from _mdiParent
			if (_mdiParent != null)
			{
				// Detach from the previous form before attaching to a new one. Otherwise the old
				// form keeps the bar alive and keeps refreshing its MDI list after a reparent.
				_mdiParent.MdiChildActivate -= MdiParent_MdiChildActivate;
				_mdiParent.MdiChildAdded -= MdiParent_MdiChildAddedRemoved;
				_mdiParent.MdiChildRemoved -= MdiParent_MdiChildAddedRemoved;
			}

			// Only a Form parent is tracked. When the new parent is not a form, _mdiParent keeps
			// the old reference even though its events were removed above.
			if (Parent is Form form)
			{
				// update the list with the current mdi children.
				Menu?.MdiListItem?.PopulateMdiList();

				// subscribe events from new _mdiParent
				_mdiParent = form;
				// Adding and removing children rebuilds the whole list, while activation only
				// refreshes the existing entries.
				_mdiParent.MdiChildActivate += MdiParent_MdiChildActivate;
				_mdiParent.MdiChildAdded += MdiParent_MdiChildAddedRemoved;
				_mdiParent.MdiChildRemoved += MdiParent_MdiChildAddedRemoved;
			}

			// The base event is raised after the handlers are rewired, so ParentChanged
			// subscribers see the bar already tracking the new form.
			base.OnParentChanged(e);
		}

		private void MdiParent_MdiChildActivate(object sender, EventArgs e)
		{
			// Activation does not change which children exist, so the existing list entries are
			// only updated.
			Menu?.MdiListItem?.UpdateMdiList();
		}

		private void MdiParent_MdiChildAddedRemoved(object sender, ControlEventArgs e)
		{
			// A child was added or removed, so the list is rebuilt to match the form's current
			// children.
			Menu?.MdiListItem?.PopulateMdiList();
		}

		/// <summary>
		///	Raises the <see cref="Control.EnabledChanged"/> event.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			// Uses the Menu property rather than _menu, so disabling a bar creates its menu if it
			// has none. The menu then pushes the state down to each top-level item.
			Menu.Enabled = this.Enabled;

			base.OnEnabledChanged(e);
		}

		/// <summary>
		///	Raises the <see cref="Control.BindingContextChanged"/> event.
		/// </summary>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			// The base runs first so the bar's own binding context is current before the menu
			// reads it. A menu that was never created is not forced into existence here.
			base.OnBindingContextChanged(e);

			// Propagate to the menu.
			if (_menu != null)
			{
				_menu.OnParentBindingContextChanged(e);
			}
		}

		/// <summary>
		///	Gets or sets the background image displayed in
		///	the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage
		{
			get => base.BackgroundImage;
			set => base.BackgroundImage = value;
		}

		/// <summary>
		///	Gets or sets the background image file name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource
		{
			get => base.BackgroundImageSource;
			set => base.BackgroundImageSource = value;
		}

		/// <summary>
		///	Gets or sets a value indicating how the <see cref="Control.BackgroundImage"/> property will be
		///	displayed on this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override ImageLayout BackgroundImageLayout
		{
			get => base.BackgroundImageLayout;
			set => base.BackgroundImageLayout = value;
		}

		/// <summary>
		///	Gets or sets a value indicating whether the control can be moved.
		///	The MenuBar is never movable.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			// The setter ignores every value, so designer or code assignments can never make the
			// bar movable.
			get => false;
			set { }
		}

		/// <summary>
		///	Gets or sets which edges of the control can be resized.
		///	The MenuBar is never resizable.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges
		{
			// The setter ignores every value. The bar always reports no resizable edges.
			get => AnchorStyles.None;
			set { }
		}

		/// <summary>
		///	Gets or sets the Input Method Editor (IME) mode of the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ImeMode ImeMode
		{
			get => base.ImeMode;
			set => base.ImeMode = value;
		}

		/// <summary>
		///	Overridden. See <see cref="Control.Padding"/>.
		/// </summary>
		/// <remarks>
		///	Padding is not supported.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Always reports empty padding and discards assignments, so layout never reserves
			// padding inside the bar.
			get => Padding.Empty;
			set { }
		}

		/// <summary>
		///	Gets or sets the caption associated with the MenuBar.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ControlTextDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			get => base.Text;
			set => base.Text = value;
		}

		/// <summary>
		///	Gets or sets which edge of the parent container a control
		///	is docked to.
		/// </summary>
		public override DockStyle Dock
		{
			get => base.Dock;
			set
			{
				// Setting the current value again returns before validation, so it never throws.
				if (base.Dock != value)
				{
					// Only Top, Bottom and None are accepted. Left, Right and Fill throw an
					// ArgumentException, because a horizontal bar cannot fill a side or the whole
					// parent.
					switch (value)
					{
						case DockStyle.Top:
						case DockStyle.Bottom:
						case DockStyle.None:
							base.Dock = value;
							break;

						default:
							throw new ArgumentException(SR.GetString(nameof(SR.InvalidMenuBarDockValue), value));
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the border style for the menu bar
		/// </summary>
		[DefaultValue(BorderStyle.None)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.MenuBarBorderStyleDescr))]
		public BorderStyle BorderStyle
		{
			get => _borderStyle;
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					// The client needs a redraw because the border style is sent in OnWebRender.
					this.Update();
				}
			}
		}

		/// <summary>
		///	Indicates whether entering the control causes validation on the 
		///	controls requiring validation.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlCausesValidationDescr))]
		public new bool CausesValidation
		{
			get => base.CausesValidation;
			set => base.CausesValidation = value;
		}

		/// <summary>
		///	Gets the collection of MenuItem objects assigned to the menu.
		/// </summary>
		[Browsable(true)]
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MenuMenuItemsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Menu.MenuItemCollection MenuItems => this.Menu.MenuItems;

		/// <summary>
		///	Retrieves the menu attached to this menu bar.
		/// </summary>
		/// <returns>The <see cref="MenuBarMenu"/> that contains the items of this <see cref="MenuBar"/>.</returns>
		internal MenuBarMenu Menu
		{
			get
			{
				// The menu is created lazily on first access and then reused. Every public path
				// (MenuItems, AutoOverflow, ToString, rendering) goes through here, so it is never
				// null for them.
				if (_menu == null)
				{
					_menu = new MenuBarMenu(this);
				}
				return _menu;
			}
		}
		/// <summary>
		/// Holds the size reported to auto-sizing. Only the width is ever changed after
		/// construction, in SetBoundsCore.
		/// </summary>
		private Size proposedSize;
		/// <summary>
		/// The form whose MDI events are currently subscribed. It is kept so the same handlers can
		/// be removed on reparent or dispose.
		/// </summary>
		private Form _mdiParent;
		private BorderStyle _borderStyle;
		private MenuBarMenu _menu;

		/// <summary>
		///	Retrieves the default size for a control.
		/// </summary>
		protected override Size DefaultSize => new Size(100, GetDefaultHeight());

		/// <summary>
		///	Indicates what should happen to the item if there is not enough room to draw
		///	it within the bounds of the paint area. This occurs with menu items on a MenuBar,
		///	to the right of the location where the form's MDI children are listed if the
		///	menu item is not moved to the overflow button after all.
		/// </summary>
		[DefaultValue(true)]
		[SRDescription(nameof(SR.MenuBarAutoOverflowDescr))]
		public bool AutoOverflow
		{
			get => this.Menu.AutoOverflow;
			set
			{
				// Comparing first avoids an extra client update when the value is unchanged. The
				// getter also forces creation of the menu.
				if (this.AutoOverflow != value)
				{
					this.Menu.AutoOverflow = value;
					this.Update();
				}
			}
		}

		/// <summary>
		///	Releases the unmanaged resources used by the MenuBar and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">Release both managed and unmanaged resources; 
		///	false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The menu is disposed only if it was created. Using _menu here avoids creating a
				// menu just to dispose it.
				if (_menu != null)
				{
					_menu.Dispose();
				}

				// unsubscribe events from _mdiParent
				if (_mdiParent != null)
				{
					// Detach from the form so a form that outlives the bar does not keep a
					// reference to it or call into a disposed menu.
					_mdiParent.MdiChildActivate -= MdiParent_MdiChildActivate;
					_mdiParent.MdiChildAdded -= MdiParent_MdiChildAddedRemoved;
					_mdiParent.MdiChildRemoved -= MdiParent_MdiChildAddedRemoved;
				}

				// Clearing both fields lets a later access to Menu build a fresh menu instead of
				// returning a disposed one.
				_menu = null;
				_mdiParent = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///	Queries the theme for the default height of the control.
		/// </summary>
		internal override int GetDefaultHeight()
		{
			IWisejControl wisejControl = this;

			// The theme may define a default height under this control's appearance key.
			object height = ClientThemeReader.GetProperty(this.GetTheme(), wisejControl.AppearanceKey, "height", "default");

			// Only an int is accepted. Any other type or a missing entry falls back to the
			// font-based height.
			if (height is int)
				return (int)height;

			// Font height plus a 4-pixel margin; for example, a 16-pixel font gives a 20-pixel
			// bar.
			return this.FontHeight + 4;
		}

		/// <summary>
		///	Returns the stored proposed size.
		/// </summary>
		/// <param name="proposedSize">The proposed size.</param>
		/// <returns>The returned size.</returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// The incoming size is ignored. Auto-sizing always returns the stored size, so the
			// default height stays fixed and the width follows the last undocked width.
			return this.proposedSize;
		}

		/// <summary>
		///	Sets the bounds of the control.
		/// </summary>
		/// <param name="x">The new <see cref="P:Control.Left" /> property value of the control. </param>
		/// <param name="y">The new <see cref="P:Control.Top" /> property value of the control. </param>
		/// <param name="width">The new <see cref="P:Control.Width" /> property value of the control. </param>
		/// <param name="height">The new <see cref="P:Control.Height" /> property value of the control. </param>
		/// <param name="specified">A bitwise combination of the <see cref="T:BoundsSpecified" />  values. </param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);

			// When docked, the parent's layout sets the width, so it is not remembered. Only an
			// explicit width while undocked becomes the preferred width.
			if (this.Dock == DockStyle.None &&
				specified.HasFlag(BoundsSpecified.Width))
			{
				this.proposedSize.Width = width;
			}
		}

		/// <summary>
		///	Returns a string that represents the control.
		/// </summary>
		public override string ToString()
		{
			// Reading MenuItems creates the menu if it does not exist yet.
			return base.ToString() + ", MenuItems.Count: " + this.MenuItems.Count.ToString();
		}

		// #### IWisejControl ####

		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "menubar";

		protected override void OnAddReferences(System.Collections.IList items)
		{
			base.OnAddReferences(items);

			// Registers the menu as a referenced component so the client can resolve it by the id
			// sent in OnWebRender.
			items.Add(this.Menu);
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var idOwner = (IWisejComponent)this;
			config.className = "wisej.web.MenuBar";
			config.borderStyle = this.BorderStyle;

			var menu = (IWisejComponent)this.Menu;
			// In design mode the menu is not a live client component, so its full configuration is
			// rendered inline. At run time only its id is sent, and the client links the two
			// components.
			if (idOwner.DesignMode)
			{
				// The menu must render in design mode too, so that its output matches the inline
				// rendering.
				menu.DesignMode = true;

				dynamic properties = new DynamicObject();
				menu.Render(properties);

				config.menuBar = properties;
			}
			else
			{

				config.menuBar = menu.Id;
			}
		}
	}
}
