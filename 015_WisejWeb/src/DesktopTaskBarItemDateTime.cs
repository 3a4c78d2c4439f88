using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Displays the server date time.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesktopTaskBarItemDateTime : DesktopTaskBarItem
	{
		/// <summary>
		/// Sets the base AllowHtml directly because the override below discards writes, and sets
		/// Position through the override so it matches the Right default declared on it.
		/// </summary>
		public DesktopTaskBarItemDateTime()
		{
			// AllowHtml is always true because the client side renders it.
			base.AllowHtml = true;

			// set default position to right.
			this.Position = Wisej.Web.LeftRightAlignment.Right;
		}

		/// <summary>
		/// Gets or sets a value indicating the position of the Clock in the desktop taskbar.
		/// </summary>
		[DefaultValue(LeftRightAlignment.Right)]
		public override LeftRightAlignment Position
		{
			get { return base.Position; }
			set { base.Position = value; }
		}

		/// <summary>
		/// Hides the Text property since it is not used by this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			// Always empty and ignores writes, so the label rendered by the base class carries no
			// text of its own.
			get { return string.Empty; }
			set { }
		}

		/// <summary>
		/// Hides the AllowHtml property since it cannot be changed in this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowHtml
		{
			get { return base.AllowHtml; }
			// Writes are ignored so AllowHtml stays true as set in the constructor.
			set { }
		}

		/// <summary>
		/// Adds the rendering information for this component.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// component type
			config.className = "wisej.web.DesktopTaskBarItemDateTime";
		}
	}
}
