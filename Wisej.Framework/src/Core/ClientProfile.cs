using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Wisej.Core {

	/// <summary>
	/// Describes a client profile to optimize the application for.
	/// </summary>
	[ApiCategory("General/Application")]
	[TypeConverter("Wisej.Design.ResponsiveClientProfileConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class ClientProfile {

		/// <summary>
		/// The default client profile. 
		/// </summary>
		public static readonly ClientProfile Default = new ClientProfile(null) { Name = "Default" };

		/// <summary>
		/// The name of the profile. Used to load the profile in the client application.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// A regex expression to match against the client device. e.g. /(iPhone|iPod|iPad)/i
		/// </summary>
		public string Device { get; private set; }

		/// <summary>
		/// A regex expression to match against the client User-Agent. e.g. /OS 5(_\d)+ like Mac OS X/i
		/// </summary>
		public string UserAgent { get; private set; }

		/// <summary>
		/// Gets or sets the minimum browser client area width.
		/// </summary>
		public int MinWidth { get; set; }

		/// <summary>
		/// Gets the maximum browser client area width.
		/// </summary>
		public int MaxWidth { get; private set; }

		/// <summary>
		/// Gets or sets the minimum device screen width.
		/// </summary>
		public int MinScreenWidth { get; set; }

		/// <summary>
		/// Gets the maximum device screen width.
		/// </summary>
		public int MaxScreenWidth { get; private set; }

		/// <summary>
		/// Gets the value that indicates if the device orientation should be landscape.
		/// </summary>
		public bool? Landscape { get; private set; }

		/// <summary>
		/// Gets the skin to use to render the application on this profile 
		/// during the design time.
		/// </summary>
		internal string DesignSkin { get; private set; }

		/// <summary>
		/// Gets the size and position of the application to use to render the application
		/// on this profile during the design time.
		/// </summary>
		internal Rectangle DesignRect { get; private set; }

		/// <summary>
		/// Gets the compiled regular expression for the Device.
		/// </summary>
		private Regex DeviceRegex { get; set; }

		/// <summary>
		/// Gets the compiled regular expression for the UserAgent.
		/// </summary>
		private Regex UserAgentRegex { get; set; }

		/// <summary>
		/// Returns a description of the profile.
		/// </summary>
		public override string ToString() {
			return this.Name
				+ ", Device: " + this.Device
				+ ", Landscape: " + this.Landscape.ToString()
				+ ", MaxWidth: " + this.MaxWidth.ToString()
				+ ", MaxScreenWidth: " + this.MaxScreenWidth.ToString()
				+ ", MinWidth: " + this.MinWidth.ToString()
				+ ", MinScreenWidth: " + this.MinScreenWidth.ToString()
				+ ", UserAgent: " + this.UserAgent;
		}

		/// <summary>
		/// Builds a ClientProfile from a json definition.
		/// </summary>
		internal ClientProfile(dynamic definition) {
			// A null definition leaves every property at its default, which is how Default is
			// built: all limits zero, no patterns and no orientation, so it matches any client.
			if (definition != null) {
				this.Name = definition.name ?? string.Empty;
				// Zero means no limit. Match skips any width bound that is not positive.
				this.MinWidth = (int)(definition.minWidth ?? 0);
				this.MaxWidth = (int)(definition.maxWidth ?? 0);
				this.MinScreenWidth = (int)(definition.minScreenWidth ?? 0);
				this.MaxScreenWidth = (int)(definition.maxScreenWidth ?? 0);
				this.Device = definition.device ?? string.Empty;
				this.DesignSkin = definition.designSkin ?? string.Empty;
				this.UserAgent = definition.userAgent ?? string.Empty;
				// Landscape stays null when the definition omits it, and Match then accepts both
				// orientations.
				this.Landscape = definition.landscape;

				// parse the designRect.
				if (definition.designRect != null) {
					var designRect = definition.designRect;
					this.DesignRect = new Rectangle(
						(int)(designRect.x ?? 0),
						(int)(designRect.y ?? 0),
						(int)(designRect.width ?? 0),
						(int)(designRect.height ?? 0));

					// When landscape is true the design rectangle is transposed, swapping X with Y
					// and width with height, so a definition of {x:0, y:0, width:375, height:667}
					// renders as 667 wide by 375 high. A null or false landscape keeps the
					// rectangle as given.
					if (this.Landscape != null) {
						if (this.Landscape == true)
							this.DesignRect = new Rectangle(this.DesignRect.Y, this.DesignRect.X, this.DesignRect.Height, this.DesignRect.Width);
					}
				}

				// compile the device regex.
				if (!string.IsNullOrEmpty(this.Device)) {
					// A pattern that fails to compile is logged and left null, so the profile then
					// matches any device instead of throwing while the profiles load.
					try {
						this.DeviceRegex = new Regex(this.Device, RegexOptions.IgnoreCase | RegexOptions.Compiled);
					}
					catch(Exception exc) {
						LogManager.Log(exc);
					}
				}

				// compile the user agent regex.
				if (!string.IsNullOrEmpty(this.UserAgent)) {
					// As with the device pattern, an invalid user agent pattern is logged and
					// leaves the regex null, which skips the user agent test in Match.
					try {
						this.UserAgentRegex = new Regex(this.UserAgent, RegexOptions.IgnoreCase | RegexOptions.Compiled);
					}
					catch (Exception exc) {
						LogManager.Log(exc);
					}
				}
			}
		}

		/// <summary>
		/// Tests the profile for a match.
		/// </summary>
		/// <param name="device">Device</param>
		/// <param name="userAgent">User agent string.</param>
		/// <param name="browserSize">Client browser size.</param>
		/// <param name="screenSize">Client screen size.</param>
		internal bool Match(string device, string userAgent, Size browserSize, Size screenSize) {
			// match device regex.
			if (this.DeviceRegex != null && !this.DeviceRegex.IsMatch(device))
				return false;

			// match user agent regex.
			if (this.UserAgentRegex != null && !this.UserAgentRegex.IsMatch(userAgent))
				return false;

			// match Browser size.
			if (this.MaxWidth > 0 && this.MaxWidth < browserSize.Width)
				return false;

			// Both bounds are inclusive: with MinWidth 320 and MaxWidth 768, widths from 320 to
			// 768 match.
			if (this.MinWidth > 0 && this.MinWidth > browserSize.Width)
				return false;

			// match Screen size.
			if (this.MaxScreenWidth > 0 && this.MaxScreenWidth < screenSize.Width)
				return false;

			// Screen limits are checked apart from browser limits, so a profile can require a
			// small screen whatever the window size.
			if (this.MinScreenWidth > 0 && this.MinScreenWidth > screenSize.Width)
				return false;

			// match orientation.
			if (this.Landscape != null && this.Landscape != (screenSize.Height < screenSize.Width || browserSize.Height < browserSize.Width))
				return false;

			// Reaching here means every configured condition held. A profile with nothing
			// configured always matches.
			return true;
		}
	}
}
