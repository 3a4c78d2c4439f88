/*
 * Copies header style values from the header cell's inherited style into a client configuration
 * object. For each property, the value is written in design mode or when the style has it set.
 * Otherwise, if the column's existing configuration already holds that property, it is reset so an
 * earlier value does not linger. Background images come from the cell's user-paint URL, else from
 * the style's image or image source.
 */
using System.Drawing;
using Wisej.Core;

namespace Wisej.Web {
	public partial class DataGridViewColumn : DataGridViewBand {

		private void RenderHeaderCellStyle(dynamic config, DataGridViewColumnHeaderCell headerCell) {

			bool designing = ((IWisejComponent)this).DesignMode;
			dynamic columnConfig = ((IWisejComponent)this).Configuration;
			// InheritedStyle merges the cell's own style with inherited ones, so a value may be
			// set at grid level.
			var style = headerCell.InheritedStyle;

			if (designing || style.ShouldSerializeForeColor())
				config.textColor = style.ForeColor;
			else if (columnConfig != null && columnConfig.textColor != null)
				config.textColor = null;

			if (designing || style.ShouldSerializeBackColor())
				config.backgroundColor = style.BackColor;
			else if (columnConfig != null && columnConfig.backgroundColor != null)
				config.backgroundColor = null;

			if (designing || style.ShouldSerializeFont())
				config.font = style.Font;
			else if (columnConfig != null && columnConfig.font != null)
				config.font = null;

			// Ellipsis is on unless WrapMode is True, so NotSet and False both give ellipsis.
			if (designing || style.ShouldSerializeWrapMode())
				config.autoEllipsis = style.WrapMode != DataGridViewTriState.True;
			else if (columnConfig != null && columnConfig.autoEllipsis != null)
				config.autoEllipsis = false;

			if (designing || style.ShouldSerializeAlignment())
				config.textAlign = style.Alignment;
			else if (columnConfig != null && columnConfig.textAlign != null)
				config.textAlign = null;

			// Unlike the other properties, this test uses WrapMode directly, and its reset value
			// is true rather than null.
			if (designing || style.WrapMode != DataGridViewTriState.NotSet)
				config.wrap = style.WrapMode == DataGridViewTriState.True;
			else if (columnConfig != null && columnConfig.wrap != null)
				config.wrap = true;

			if (designing || style.ShouldSerializePadding())
				config.padding = style.Padding;
			else if (columnConfig != null && columnConfig.padding != null)
				config.padding = null;

			// User painting replaces any style background image with the rendered cell image at
			// its original size.
			if (headerCell.UserPaint)
				config.backgroundImages = new { align = ContentAlignment.TopLeft, layout = ImageLayout.OriginalSize, urls = headerCell.GetUserPaintCellUrl() };
			else {
				var bgImage = style.BackgroundImage;
				var bgSource = style.BackgroundImageSource;
				// If both are present, the image object wins and is sent inline as base64.
				if (bgImage != null || bgSource != null)
					config.backgroundImages = new {
						align = style.BackgroundImageAlign,
						layout = style.BackgroundImageLayout,
						urls = bgImage != null ? ResourceManager.GetImageBase64(bgImage) : bgSource
					};
				else if (columnConfig != null && columnConfig.backgroundImages != null)
					config.backgroundImages = null;
			}
		}
	}
}
