/*
 * Copies the control's visual style into the dynamic config object sent to the client: colors,
 * font, cursor, background image and, in design mode, styling for the host element.
 */
using System;

using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Defines the base class for controls.
	/// </summary>
	public partial class Control : ControlBase,
		IWisejControl, IBindableComponent,
		IHasPropertyStore, IHasResponsiveProfiles,
		IDropTarget
	{

		private void RenderStyle(dynamic config)
		{
			var parent = this.Parent;
			var control = (IWisejControl)this;

			bool designMode = control.DesignMode;
			var configuration = control.Configuration;

			// Each style is sent in design mode or when set; otherwise it is reset to null only if
			// the previous configuration already carried a value, so a cleared value still reaches
			// the client.
			if (designMode || ShouldSerializeForeColor())
				config.textColor = ForeColor;
			else if (configuration != null && configuration.textColor != null)
				config.textColor = null;

			if (designMode || ShouldSerializeBackColor())
				config.backgroundColor = BackColor;
			else if (configuration != null && configuration.backgroundColor != null)
				config.backgroundColor = null;

			if (designMode || ShouldSerializeFont())
				config.font = Font;
			else if (configuration != null && configuration.font != null)
				config.font = null;

			// Same rule for the cursor: a removed cursor is sent as null only when one was
			// configured before.
			if (this.Cursor != null || (configuration != null && configuration.cursor != null))
				config.cursor = this.Cursor?.Css;

			// background image.
			if (IsUserPaint)
			{
				// The tick count in the URL differs on every render, so the painted canvas gets a
				// new URL each time.
				if (!DesignMode)
					config.backgroundImages = new Pair<ImageLayout, string>(ImageLayout.Zoom, this.GetImageUrl(null, "Canvas", DateTime.Now.Ticks.ToString("X16"), true));
			}
			else if (BackgroundImage != null || BackgroundImageSource != null || (configuration != null && configuration.backgroundImages != null))
			{
				if (BackgroundImage != null)
				{
					// The hash code ties the URL to the current image object.
					config.backgroundImages = new Pair<ImageLayout, string>(BackgroundImageLayout, this.GetImageUrl(BackgroundImage, "BackgroundImage", BackgroundImage.GetHashCode().ToString("X8"), false));
				}
				else if (BackgroundImageSource != null)
					config.backgroundImages = new Pair<ImageLayout, string>(BackgroundImageLayout, BackgroundImageSource);
				else
					config.backgroundImages = null;
			}

			if (DesignMode && parent != null)
			{
				// create sub-object for design time styling to prevent
				// overwriting the user's custom css.
				dynamic userhost = new DynamicObject();
				config.root = userhost;

				userhost.font = Font;
				userhost.textColor = parent.ForeColor;
				userhost.backgroundColor = parent.BackColor;
				userhost.backgroundImage = GetOverlappedBackground();
			}
		}
	}
}
