using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a selectable option displayed in a <see cref="Menu"/> control that also supports
	/// a url link using the http:// or mailto: protocol and a target attribute for it.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	[DesignTimeVisible(false)]
	public class LinkMenuItem : MenuItem
	{
		string _href = string.Empty;
		string _target = string.Empty;

		#region Properties

		/// <summary>
		/// Occurs when the <see cref="LinkMenuItem" /> <see cref="HRef" /> property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.LinkMenuItemOnHRefChangedDescr))]
		public event EventHandler HRefChanged
		{
			add { this.AddHandler(nameof(HRefChanged), value); }
			remove { this.RemoveHandler(nameof(HRefChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="HRefChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected virtual void OnHRefChanged(EventArgs e)
		{
			(this.Events[nameof(HRefChanged)] as EventHandler)?.Invoke(this, e);
		}


		/// <summary>
		/// Get/Sets a value that indicates the url to jump to when the item is selected.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.LinkMenuItemHRefDescr))]
		public string HRef
		{
			get
			{
				return _href;
			}
			set
			{
				// A null value is stored as an empty string, so HRef never returns null and
				// setting null over an empty value raises no event.
				value = value ?? string.Empty;
				if (_href != value)
				{
					_href = value;
					OnHRefChanged(EventArgs.Empty);

					// Only a real change raises HRefChanged and updates the item, so assigning the
					// same url again does nothing.
					this.Update();
				}
			}
		}

		/// <summary>
		/// Get/Sets a value that determines whether the link is targeted to the current window or 
		/// a new window/iframe.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.LinkMenuItemTargetDescr))]
		public string Target
		{
			get
			{
				return _target;
			}
			set
			{
				// A null value is stored as an empty string. Unlike HRef, a change here updates
				// the item but raises no change event.
				value = value ?? string.Empty;
				if (_target != value)
				{
					_target = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Menu.MenuItemCollection MenuItems
		{
			get
			{
				return base.MenuItems;
			}
		}

		#endregion

		#region Rendering

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// A link item placed directly in a menu bar uses a different client class than one
			// placed inside a drop-down menu.
			var parent = this.Parent;
			if (parent != null && parent.IsMenuBar)
				config.className = "wisej.web.menu.LinkMenuBarItem";
			else
				config.className = "wisej.web.menu.LinkMenuItem";

			// HRef and Target are sent as they are and are never null, because both setters turn
			// null into an empty string.
			config.href = this.HRef;
			config.target = this.Target;
		}

		#endregion

	}
}
