using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace Wisej.Core {
    /// <summary>
    /// Contains client profile information that applies to a user-agent, device, browser size and screen size.
    /// </summary>
    [TypeConverter("Wisej.Core.Design.ResponsiveClientProfileConverter, Wisej.Core.Design")]
    public class ClientProfile {
        private Image _designSkinImage;

        #region Static

        /// <summary>
        /// Gets the default ClientProfile with all properties set to their defaults.
        /// </summary>
        public readonly static ClientProfile Default = new ClientProfile(null) { Name = "Default" };

        #endregion

        #region Properties

        /// <summary>
        /// An arbitrary name for the client profile.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The device type, matched against the client's device type, this profile applies to.
        /// </summary>
        public string Device { get; private set; }

        /// <summary>
        /// A regular expression to match the user agent.
        /// </summary>
        public string UserAgent { get; private set; }

        /// <summary>
        /// The UserAgent Regex compiled.
        /// </summary>
        private Regex UserAgentRegex { get; set; }

        /// <summary>
        /// The minimum width of the drawable area of the browser window, in pixels.
        /// The browser window is considered to be the viewport; it includes any scroll bars that are present.
        /// </summary>
        public int MinWidth { get; set; }

        /// <summary>
        /// The maximum width of the window the browser is running in, in pixels.
        /// </summary>
        public int MaxWidth { get; private set; }

        /// <summary>
        /// The minimum width of the device's screen, in pixels.
        /// </summary>
        public int MinScreenWidth { get; set; }

        /// <summary>
        /// The maximum width of the device's screen, in pixels.
        /// </summary>
        public int MaxScreenWidth { get; private set; }

        /// <summary>
        /// true to indicate that the browser window was rotated to better display the viewport.
        /// </summary>
        public bool? Landscape { get; private set; }

        /// <summary>
        /// An embedded image used to launch the profile from the IDE at design time.
        /// </summary>
        internal string DesignSkin { get; private set; }

        /// <summary>
        /// The rectangle inside the skin image where the form is located.
        /// </summary>
        internal Rectangle DesignRect { get; private set; }

        /// <summary>
        /// Returns the image loaded from DesignSkin, rotated when the profile is in landscape.
        /// </summary>
        internal Image DesignSkinImage {

            get {
                // The image is loaded and rotated only once, then cached. When DesignSkin is
                // empty, the result is null.
                if (_designSkinImage == null && !string.IsNullOrEmpty(DesignSkin)) {
                    _designSkinImage = Image.FromStream(ResourceManager.GetResourceStream(DesignSkin, "bin", null));
                    if (this.Landscape != null) {
                        // A 270 degree rotation turns the portrait skin into landscape, in line
                        // with the swapped DesignRect.
                        if (this.Landscape.Value) {
                            if (_designSkinImage != null)
                                _designSkinImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        }
                    }
                }
                return _designSkinImage;
            }
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the ClientProfile.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // A null Landscape appears as an empty value in the text.
            return this.Name
                + ", Device: " + this.Device
                + ", Landscape: " + this.Landscape
                + ", MaxWidth: " + this.MaxWidth
                + ", MaxScreenWidth: " + this.MaxScreenWidth
                + ", MinWidth: " + this.MinWidth
                + ", MinScreenWidth: " + this.MinScreenWidth
                + ", UserAgent: " + this.UserAgent;
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="definition"></param>
        internal ClientProfile(dynamic definition) {

            // With a null definition, as for Default, every property keeps its default value: null
            // strings, zero widths and a null Landscape.
            if (definition != null) {
                // Missing fields fall back to an empty string or 0, and 0 leaves the width range
                // open.
                this.Name = definition.name ?? string.Empty;
                this.MinWidth = definition.minWidth ?? 0;
                this.MaxWidth = definition.maxWidth ?? 0;
                this.MinScreenWidth = definition.minScreenWidth ?? 0;
                this.MaxScreenWidth = definition.maxScreenWidth ?? 0;
                this.Device = definition.device ?? string.Empty;
                this.DesignSkin = definition.designSkin ?? string.Empty;
                this.UserAgent = definition.userAgent ?? string.Empty;
                // Left null when absent, which means orientation is not checked in Match.
                this.Landscape = definition.landscape;
                // DesignRect stays Rectangle.Empty when the definition has no designRect.
                if (definition.designRect != null) {
                    this.DesignRect = new Rectangle(
                        definition.designRect.x ?? 0,
                        definition.designRect.y ?? 0,
                        definition.designRect.width ?? 0,
                        definition.designRect.height ?? 0);

                    if (this.Landscape != null) {
                        if (this.Landscape.Value) {
                            // In landscape the skin image is rotated, so the form's rectangle
                            // swaps X with Y and Width with Height. For example, (10, 20, 300,
                            // 500) becomes (20, 10, 500, 300).
                            this.DesignRect = new Rectangle(
                                this.DesignRect.Y, this.DesignRect.X,
                                this.DesignRect.Height, this.DesignRect.Width);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(this.UserAgent)) {
                    // If the pattern is invalid, the error is only logged and UserAgentRegex stays
                    // null, so Match then skips the user agent test.
                    try {
                        this.UserAgentRegex = new Regex(this.UserAgent, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    }
                    catch (Exception ex) {
                        LogManager.Log(ex);
                    }
                }

            }
        }

        /// <summary>
        /// Returns true if the client profile matches the conditions specified.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="userAgent"></param>
        /// <param name="browserSize"></param>
        /// <param name="screenSize"></param>
        /// <returns></returns>
        internal bool Match(string device, string userAgent, Size browserSize, Size screenSize) {

            // Every test below must pass for a match. An empty Device matches any device, because
            // IndexOf of an empty string returns 0. Otherwise Device only has to appear somewhere
            // in the client's device string, ignoring case.
            if (device.IndexOf(this.Device, StringComparison.InvariantCultureIgnoreCase) < 0)
                return false;

            // The regex was built with IgnoreCase, so the user agent test ignores case.
            if ((this.UserAgentRegex != null) && !this.UserAgentRegex.IsMatch(userAgent))
                return false;

            // A limit of 0 means no limit. The bounds are inclusive: MaxWidth 768 still matches a
            // width of 768.
            if ((this.MaxWidth > 0) && this.MaxWidth < browserSize.Width)
                return false;

            if ((this.MinWidth > 0) && this.MinWidth > browserSize.Width)
                return false;

            if ((this.MaxScreenWidth > 0) && this.MaxScreenWidth < screenSize.Width)
                return false;

            if ((this.MinScreenWidth > 0) && this.MinScreenWidth > screenSize.Width)
                return false;

            if (this.Landscape != null) {
                if (this.Landscape.Value) {
                    // Landscape requires both the screen and the browser to be at least as wide as
                    // they are tall, so a square size passes. When Landscape is false, both must be
                    // at least as tall as they are wide.
                    if (screenSize.Height > screenSize.Width || browserSize.Height > browserSize.Width)
                        return false;
                }
                else {
                    if (screenSize.Width > screenSize.Height || browserSize.Width > browserSize.Height)
                        return false;
                }
            }

            return true;
        }

    }
}
