using System;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// A wrapper for <see cref="MenuItem"/> that allows for the toggling of the checked state OnClick.
	/// </summary>
	[ApiCategory("Menus")]
	[ToolboxItem(false)]
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	[DesignTimeVisible(false)]
	public class CheckedMenuItem
		: MenuItem {

		#region Methods

		/// <summary>
		/// Inverts the checked state of the menuitem each time it is clicked.
		/// </summary>
		protected override void OnClick(EventArgs e) {
			// Toggled before raising Click so handlers already see the new checked state.
			this.Checked = !this.Checked;
			base.OnClick(e);
		}

		/// <summary>
		/// Gets the menu items in this <see cref="MenuItem"/>.
		/// </summary>
		/// <value>
		/// The collection of menu items in this menu item.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Menu.MenuItemCollection MenuItems => base.MenuItems;

		/// <summary>
		/// Called when rendering the control on the client.
		/// </summary>
		/// <param name="config">The configuration object that will be sent to the client control.</param>
		protected override void OnWebRender(dynamic config) {
			// The base render runs first so the className set below replaces any value it wrote;
			// reversing the order would let the base overwrite it.
			base.OnWebRender((object)config);
			var menu = this.Parent;
			// A missing parent falls through to the regular menu widget.
			if (menu != null && menu.IsMenuBar) {
				config.className = "wisej.web.menu.CheckedMenuBarItem";
			} else {
				config.className = "wisej.web.menu.CheckedMenuItem";
			}
		}

		#endregion
	}
}
