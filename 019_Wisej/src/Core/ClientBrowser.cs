using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Globalization;
using System.IO;

namespace Wisej.Core {

	/// <summary>
	/// Provides properties and methods to query the current client browser and its capabilities.
	/// </summary>
	public class ClientBrowser {

		#region Fields

		public readonly LocalStorage LocalStorage;
		public readonly SessionStorage SessionStorage;
		public readonly CookieStorage CookieStorage;
		private string culture;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the current browser type.
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// Gets the version of the current browser.
		/// </summary>
		public int Version { get; private set; }

		/// <summary>
		/// Gets the name of the OS in use.
		/// </summary>
		public string OS { get; private set; }

		/// <summary>
		/// Gets the name of the client device.
		/// </summary>
		public string Device { get; private set; }

		/// <summary>
		/// Gets the language code storied in the current browser setup.
		/// </summary>
		public string Language { get; private set; }

		/// <summary>
		/// Gets the the current browser's size.
		/// </summary>
		public Size Size { get; internal set; }

		/// <summary>
		/// Gets the size of the client's screen.
		/// </summary>
		public Size ScreenSize { get; internal set; }

		/// <summary>
		/// Gets the current pixel ratio.
		/// </summary>
		public double PixelRatio { get; internal set; }

		/// <summary>
		/// Gets whether this browser is using a secure connection.
		/// </summary>
		public bool IsSecure { get; private set; }

		/// <summary>
		/// Gets whether in the current webapp is running in full screen mode.
		/// </summary>
		public bool IsFullScreen { get; internal set; }

		/// <summary>
		/// Gets the culture for this browser.
		/// </summary>
		public CultureInfo CultureInfo { get; private set; }

		/// <summary>
		/// Gets an object containing the HTML 5 features supported in this browser.
		/// </summary>
		public object Features { get; private set; }

		/// <summary>
		/// Gets the timezone offset in this browser.
		/// </summary>
		public int TimezoneOffset { get; private set; }

		#endregion

		#region Constructors

		// can't be externally instantiated.
		internal ClientBrowser(Configuration config) {

			if (config != null) {
				culture = config.Culture;

				// "auto" or an empty culture follows the server culture until Update replaces it
				// with the browser language.
				if (culture == "auto" || String.IsNullOrEmpty(culture))
					this.CultureInfo = CultureInfo.CurrentCulture;
				else
					this.CultureInfo = CultureInfo.GetCultureInfo(culture);

				// client profiles can be overridden or added with another
				// file in the config path.
				string configPath = config.FilePath != "" ? Path.GetDirectoryName(config.FilePath) : String.Empty;
				// Profiles stays null when no configuration is given, since this assignment only
				// runs inside the null check.
				this.Profiles = LoadClientProfiles(configPath).ToArray();
			}

			// Storages are created even without a configuration, so they are never null after
			// construction.
			this.LocalStorage = new LocalStorage(this);
			this.SessionStorage = new SessionStorage(this);
			this.CookieStorage = new CookieStorage(this);
		}

		#endregion

		/// <summary>
		/// Any missing or mistyped field throws inside the try, so the fields assigned before it
		/// keep the new values and the rest keep the old ones; the error is only logged.
		/// </summary>
		internal void Update(dynamic args) {
			try {

				this.OS = args.os ?? "";
				this.Type = args.browser ?? "";
				this.Device = args.device ?? "";
				this.Version = args.version ?? -1;
				this.Language = args.language ?? "";
				this.IsSecure = args.isSecure ?? false;
				this.IsFullScreen = args.fullScreen ?? false;
				this.Features = args.features ?? new DynamicObject();
				// The client reports the offset with the opposite sign, so it is negated here; a
				// reported -120 is stored as 120, and a missing value becomes 0.
				this.TimezoneOffset = -(args.timezoneOffset ?? 0);
				this.PixelRatio = args.pixelRatio ?? 1.0d;

				// The browser and screen sizes read width and height separately, so a missing
				// dimension becomes 0 while the other one keeps its value.
				var size = args.browserSize ?? Size.Empty;
				this.Size = new Size(size.width ?? 0, size.height ?? 0);

				var screenSize = args.screenSize ?? Size.Empty;
				this.ScreenSize = new Size(screenSize.width ?? 0, screenSize.height ?? 0);

				// update the current culture info to the updated browser language
				// only if the locale is specified or culture="auto".
				if (String.IsNullOrEmpty(culture) || culture == "auto")
					this.CultureInfo = CultureInfo.GetCultureInfo(this.Language) ?? CultureInfo.CurrentCulture;
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}
		}

		#region Wisej.Web properties

		public ClientProfile[] Profiles { get; private set; }

		/// <summary>
		/// Loads the stored client profiles and the config sid specific profiles.
		/// They can be overridden by the user.
		/// </summary>
		internal static List<ClientProfile> LoadClientProfiles(string configPath) {

			var profiles = new List<ClientProfile>();

			// A missing or unparsable built-in resource leaves the list empty instead of failing
			// construction.
			try {
				// load built-in client profiles.
				using (var stream = ResourceManager.GetResourceStream("ClientProfiles.json", "bin", typeof(ClientBrowser).Assembly)) {
					object[] clientProfilesJson = WisejSerializer.Parse(stream).profiles;
					if (clientProfilesJson != null) {
						foreach (dynamic jsonProfile in clientProfilesJson) {
							profiles.Add(new ClientProfile(jsonProfile));
						}
					}
				}
			}
			catch {
				// if fails we won't have any client profiles.
			}

			// Runs even when the built-in resource failed to load, so configured profiles alone
			// may make up the list.
			try {
				// check if we have ".\config\application" specific profiles.
				if (!string.IsNullOrEmpty(configPath)) {
					var filePath = Path.Combine(configPath, "ClientProfiles.json");
					if (File.Exists(filePath)) {
						var text = File.ReadAllText(filePath);

						// let the profile creator overwrite profiles.
						object[] clientProfilesJson = WisejSerializer.Parse(text).profiles;
						// An empty list in the configured file leaves the built-in profiles
						// untouched.
						if (clientProfilesJson != null && clientProfilesJson.Length != 0) {
							foreach (dynamic jsonProfile in clientProfilesJson) {
								ClientProfile profile = new ClientProfile(jsonProfile);

								// if already found, remove the old one.
								var toBeRemoved = profiles.FirstOrDefault(o => o.Name == jsonProfile.name);
								if (toBeRemoved != null)
									profiles.Remove(toBeRemoved);

								profiles.Add(profile);
							}
						}
					}
				}
			}
			catch {
			}

			// Never null; an empty list when neither source yields profiles.
			return profiles;
		}

		#endregion
	}
}
