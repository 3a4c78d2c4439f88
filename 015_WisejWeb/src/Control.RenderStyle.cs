/*
 * Fills the dynamic client configuration with a control's styling: text and background colors,
 * font, cursor and background image. Each setting is sent when it is serialized or in design mode.
 * Otherwise it is set to null only if the control's existing Configuration already carries it, so
 * a cleared value reaches the client. User-painted controls get their canvas image as the
 * background, and in the designer a root block supplies a default font and the parent's colors.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Web
{

    /// <summary>
    /// Wisej's base class similar to .NET Control class.
    /// </summary>
    public partial class Control : ControlBase, IWisejControl
    {
        #region Methods

        /// <summary>
        /// Sets the Wisej component style.
        /// </summary>
        /// <param name="config">Component configuration object.</param>
        private void RenderStyle(dynamic config)
        {
            var parent = Parent;
            var control = (IWisejControl)this;

            // never send designtime settings to the client.
            var designTime = control.DesignMode;
            dynamic configuration = control.Configuration; // can be null

            // The same rule repeats for back color and font: design mode always sends the value, a
            // non-serialized value becomes null only when Configuration holds one, and otherwise
            // the key is left unset.
            if (designTime || ShouldSerializeForeColor())
                config.textColor = ForeColor;
            else if (configuration != null && configuration.textColor != null)
                config.textColor = null;

            if (designTime || ShouldSerializeBackColor())
                config.backgroundColor = BackColor;
            else if (configuration != null && configuration.backgroundColor != null)
                config.backgroundColor = null;

            if (designTime || ShouldSerializeFont())
                config.font = Font;
            else if (configuration != null && configuration.font != null)
                config.font = null;

            // A null Cursor is written as null through the null-conditional, which clears a cursor
            // already present in Configuration.
            if (Cursor != null || (configuration != null && configuration.cursor != null))
                config.cursor = Cursor?.Css;

            // At runtime the canvas URL gets the current ticks as a 16-digit hex string, so each
            // render yields a new URL and the client reloads the image.
            if (IsUserPaint)
            {
                if (control.DesignMode)
                {
                    // render the design time image in Canvas.
                    using (var image = Canvas)
                    {
                        // The using block disposes the Canvas image once its URL has been built.
                        config.backgroundImages = new
                        {
                            layout = ImageLayout.Zoom,
                            image = this.GetImageUrl(image, "Canvas", null, false)
                        };
                    }
                }
                else
                {
                    // force a change in the image url to refresh the canvas.
                    config.backgroundImages = new
                    {
                        layout = ImageLayout.Zoom,
                        image = this.GetImageUrl((Image)null, "Canvas", DateTime.Now.Ticks.ToString("X16"), true)
                    };
                }
            }
            else if (this.BackgroundImage != null || this.BackgroundImageSource != null || (configuration != null && configuration.backgroundImages != null))
            {
                if (BackgroundImage != null)
                {
                    // The image's hash code, formatted as 8 hex digits, is passed to GetImageUrl
                    // along with the image.
                    config.backgroundImages = new
                    {
                        layout = BackgroundImageLayout,
                        image = this.GetImageUrl(this.BackgroundImage, "BackgroundImage", this.BackgroundImage.GetHashCode().ToString("X8"), false)
                    };
                }
                else if (BackgroundImageSource != null)
                {
                    config.backgroundImages = new
                    {
                        layout = BackgroundImageLayout,
                        image = BackgroundImageSource
                    };
                }
                else
                {
                    // Reached only when neither image property is set but Configuration has
                    // background images, which clears them.
                    config.backgroundImages = null;
                }
            }

            // set the default components' style for the designer.
            if(designTime && parent != null)
            {
                // Designer only: the root defaults take the control's own font but the parent's
                // colors.
                dynamic rootConfig = new DynamicObject();
                config.root = rootConfig;
                rootConfig.font = Font;
                rootConfig.textColor = parent.ForeColor;
                rootConfig.backgroundColor = parent.BackColor;
            }
        }

        #endregion

    }
}
