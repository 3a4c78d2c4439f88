namespace Wisej.Web
{
	partial class MenuBar
	{
		/// <summary>
		///	Represents the MenuBar's top-level menu.
		/// </summary>
		internal class MenuBarMenu : Menu
		{
			/// <summary>
			///	Creates a new MenuBarMenu instance.
			/// </summary>
			/// <param name="menuBar">The MenuBar to make this Menu belong to.</param>
			public MenuBarMenu(MenuBar menuBar) : base(null)
			{
				((IBindableComponent)this).Owner = menuBar;
				// Sets a menu state flag at construction. The base menu is created without an
				// owner menu; the owning bar is stored as the bindable owner instead.
				menuState[264u] = true;
			}

			/// <summary>
			/// Gets the MenuBar that owns this MenuBarMenu.
			/// </summary>
			internal MenuBar MenuBar
			{
				get
				{
					return (MenuBar)((IBindableComponent)this).Owner;
				}
			}

			/// <summary>
			///	Indicates what should happen to the item if there is not enough room to draw
			///	it within the bounds of the paint area. This occurs with menu items on a MenuBar,
			///	to the right of the location where the form's MDI children are listed if the
			///	menu item is not moved to the overflow button after all.
			/// </summary>
			public bool AutoOverflow
			{
				get
				{
					// AutoOverflow is kept as a flag in the shared menuState bits, not in its own
					// field.
					return this.menuState[256u];
				}
				set
				{
					this.menuState[256u] = value;
				}
			}

			/// <summary>
			///	Indicates whether or not the control is enabled.
			/// </summary>
			public bool Enabled
			{
				get
				{
					return this.menuState[8u];
				}
				set
				{
					// The cascade to items runs only on an actual change, so items enabled or
					// disabled individually keep their own state until the bar's state changes
					// again.
					if (this.Enabled != value)
					{
						this.menuState[8u] = value;

						var items = this.MenuItems;

						for (var i = 0; i < items.Count; i++)
						{
							// Only top-level items are set here. Whether their sub-items are
							// affected depends on MenuItem.Enabled.
							items[i].Enabled = value;
						}
					}
				}
			}

			/// <summary>
			/// Gets a value indicating whether the item is
			/// in a MenuBar.
			/// </summary>
			internal override bool IsMenuBar
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Raises the MenuItemAdded event and forwards it to the owner MenuBar.
			/// </summary>
			/// <param name="e">
			/// The MenuEventArgs to propagate.
			/// </param>
			protected override void OnMenuItemAdded(MenuItemEventArgs e)
			{
				// A newly added item keeps its own enabled state, but adding to a disabled bar
				// yields a disabled item.
				if (!this.Enabled)
					e.MenuItem.Enabled = false;

				// The owning bar raises its public event before the menu's own handlers run.
				this.MenuBar.OnMenuItemAdded(e);

				base.OnMenuItemAdded(e);
			}

			/// <summary>
			/// Raises the MenuItemRemoved event and forwards it to the owner MenuBar.
			/// </summary>
			/// <param name="e">
			/// The MenuEventArgs to propagate.
			/// </param>
			protected override void OnMenuItemRemoved(MenuItemEventArgs e)
			{
				this.MenuBar.OnMenuItemRemoved(e);

				base.OnMenuItemRemoved(e);
			}

			/// <summary>
			/// Raises the MenuItemClicked event and forwards it to the owner MenuBar.
			/// </summary>
			/// <param name="e">
			/// The MenuEventArgs to propagate.
			/// </param>
			protected override void OnMenuItemClicked(MenuItemEventArgs e)
			{
				this.MenuBar.OnMenuItemClicked(e);

				base.OnMenuItemClicked(e);
			}

			/// <summary>
			/// Makes the MenuBar repaint the area of the menu.
			/// </summary>
			public override void Update()
			{
				base.Update();

				// propagate to the parent MenuBar.
				this.MenuBar?.Update();
			}

			/// <summary>
			/// Renders the menu bar menu into the dynamic object sent to the client.
			/// </summary>
			/// <param name="config"></param>
			protected override void OnWebRender(dynamic config)
			{
				base.OnWebRender((object)config);

				config.className = "wisej.web.menu.MenuBar";

				config.overflowHandling = this.AutoOverflow;

				// Right-to-left comes from the owning bar, not from the menu.
				config.rtl = this.MenuBar.RightToLeft == RightToLeft.Yes;

				config.menuItems = this.MenuItems.Render();

			}
		}
	}
}
