using System;
using System.ComponentModel;
using Wisej.Base;

#if USE_SYSTEM_DRAWING
namespace System.Windows.Forms
#else
namespace Wisej.Web
#endif
{

	/// <summary>
	/// Represents a Linkable <see cref="MenuItem"/>
	/// </summary>
	[DefaultProperty("Text")]
	[DefaultEvent("Click")]
	[ApiCategory("Menus")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class LinkMenuItem : MenuItem
	{
		private string _href = string.Empty;
		private string _target = string.Empty;

		#region Events

		/// <summary>
		/// Occurs when the HRef property has changed.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged)), SRDescription(nameof(SR.LinkMenuItemOnHRefChangedDescr))]
		public event EventHandler HRefChanged
		{
			add { AddHandler(nameof(HRefChanged), value); }
			remove { RemoveHandler(nameof(HRefChanged), value); }
		}

		#endregion

		#region Event dispatchers

		/// <summary>
		/// Raises the <see cref="HRefChanged"/> event.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnHRefChanged(EventArgs e)
		{
			(Events[nameof(HRefChanged)] as EventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the destination <see cref="Uri"/> to navigate to when the <see cref="MenuItem"/> is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.LinkMenuItemHRefDescr))]
		[DefaultValue("")]
		public string HRef
		{
			get { return _href; }
			set
			{
				value = value ?? string.Empty;
				if (_href != value)
				{
					_href = value;
					OnHRefChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the window where the target <see cref="Uri"/> is loaded.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.LinkMenuItemTargetDescr))]
		[DefaultValue("")]
		public string Target
		{
			get { return _target; }
			set
			{
				value = value ?? string.Empty;
				if (_target != value)
				{
					_target = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets an array of <see cref="MenuItem"/> objects that represents submenu items.
		/// </summary>
		/// <value></value>
		/// <returns>An array of <see cref="MenuItem"/> objects that represents submenu items..</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new MenuItemCollection MenuItems { get { return base.MenuItems; } }

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="LinkMenuItem"/> class.
		/// </summary>
		public LinkMenuItem()
		{
		}

		/// <summary>
		/// Callback function which provides the component an opportunity to provide custom client initialization logic.
		/// </summary>
		/// <param name="config">JSON configuration object.</param>
		/// <remarks>
		/// This method is called every time logical changes to the control take place. Developer controls
		/// should implement custom logic to send statically configured or dynamic data to the web client.
		/// This function will be called in a thread-safe manner.
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			Menu parent = this.Parent;
			if (parent != null && parent.IsMenuBar)
				config.className = "wisej.web.menu.LinkMenuBarItem";
			else
				config.className = "wisej.web.menu.LinkMenuItem";
			config.href = HRef;
			config.target = Target;
		}
	}

}
