/*
 * Builds the client configuration for a column header cell from the header cell's inherited style.
 * Each property is sent when the style sets it. Otherwise, if the column's existing configuration
 * holds a value, it is sent as null so that value is cleared. User-painted headers take their
 * background from a server URL instead of the style's image.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using Reflector = Wisej.Core.Reflector;

namespace Wisej.Web
{
	public partial class DataGridViewColumn : DataGridViewBand, Wisej.Core.IWisejComponent
	{
		private void RenderHeaderCellStyle(dynamic config, DataGridViewColumnHeaderCell headerCell)
		{
			// The column's existing configuration is read only to decide whether an unset style
			// property must be sent as null.
			dynamic widget = ((Wisej.Core.IWisejComponent)this).Configuration;
			DataGridViewCellStyle style = headerCell.InheritedStyle;

			if (style.ShouldSerializeForeColor())
				config.textColor = style.ForeColor;
			else if (widget != null && widget.textColor != null)
				config.textColor = null;

			if (style.ShouldSerializeBackColor())
				config.backgroundColor = style.BackColor;
			else if (widget != null && widget.backgroundColor != null)
				config.backgroundColor = null;

			if (style.ShouldSerializeFont())
				config.font = style.Font;
			else if (widget != null && widget.font != null)
				config.font = null;

			if (style.ShouldSerializeAlignment())
				config.textAlign = style.Alignment;
			else if (widget != null && widget.textAlign != null)
				config.textAlign = null;

			// WrapMode is tri-state: True sends wrap true, False sends wrap false, and NotSet
			// falls through to the clearing branch.
			if (style.WrapMode != DataGridViewTriState.NotSet)
				config.wrap = style.WrapMode == DataGridViewTriState.True;
			else if (widget != null && widget.wrap != null)
				config.wrap = null;
			// A true wrap always turns autoEllipsis off.
			if (config.wrap == true)
				config.autoEllipsis = false;

			if (style.ShouldSerializePadding())
				config.padding = style.Padding;
			else if (widget != null && widget.padding != null)
				config.padding = null;

			if (!String.IsNullOrWhiteSpace(style.CssClass))
				config.cssClass = style.CssClass;
			else if (widget != null && widget.cssClass != null)
				config.cssClass = null;

			if (!String.IsNullOrWhiteSpace(style.CssStyle))
				config.cssStyle = style.CssStyle;
			else if (widget != null && widget.cssStyle != null)
				config.cssStyle = null;

			// User painting overrides any background image set in the style.
			if (headerCell.UserPaint)
			{
				// paint the background using a user url.
				config.backgroundImages = new
				{
					alignment = System.Drawing.ContentAlignment.TopLeft,
					layout = ImageLayout.OriginalSize,
					image = headerCell.GetUserPaintCellUrl()
				};
			}
			else
			{
				Image image = style.BackgroundImage;
				String imageSrc = style.BackgroundImageSource;

				// When both are set, the Image object wins and is inlined as Base64; imageSrc is
				// used only when there is no Image.
				if (image != null || imageSrc != null)
				{
					config.backgroundImages = new
					{
						alignment = style.BackgroundImageAlign,
						layout = style.BackgroundImageLayout,
						image = (image != null ? Wisej.Core.ResourceManager.GetImageBase64(image) : imageSrc)
					};
				}
				else if (widget != null && widget.backgroundImages != null)
				{
					config.backgroundImages = null;
				}
			}
		}
	}
}
