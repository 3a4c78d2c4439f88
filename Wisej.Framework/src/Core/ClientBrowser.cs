using System.Collections.Generic;

namespace Wisej.Core
{
	/// <summary>
	/// Represents a client browser.
	/// </summary>
	[ApiCategory("General/Application")]
	public class ClientBrowser
	{
		/// <summary>
		/// The browser's local storage.
		/// </summary>
		public readonly LocalStorage LocalStorage;

		/// <summary>
		/// The browser's session storage.
		/// </summary>
		public readonly SessionStorage SessionStorage;

		/// <summary>
		/// The browser's cookie storage.
		/// </summary>
		public readonly CookieStorage CookieStorage;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientBrowser"/> class.
		/// </summary>
		internal ClientBrowser(WisejContext context)
		{
			// Without a context or configuration, the storages, Profiles, CultureInfo and the ids
			// all stay null.
			if (context != null && context.Configuration != null)
			{
				var configuration = context.Configuration;

				// Update the culture settings with the request culture info.
				var culture = configuration.Culture;
				// The configured culture is kept so that Update replaces CultureInfo with the
				// browser language only when it is empty or "auto".
				this.culture = culture;
				try
				{
					// For "auto" or empty, this is only a placeholder until Update receives the
					// browser language.
					if (culture == "auto" || string.IsNullOrEmpty(culture))
						CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
					else
						CultureInfo = System.Globalization.CultureInfo.GetCultureInfo(culture);
				}
				catch (System.Globalization.CultureNotFoundException e)
				{
					LogManager.Log(e);
					// If the configured culture name is unknown, the installed UI culture of the
					// machine is used.
					CultureInfo = System.Globalization.CultureInfo.InstalledUICulture;
				}

				// Check the directory of the configuration file for client configuration files.
				string configPath = configuration.FilePath != "" ? System.IO.Path.GetDirectoryName(configuration.FilePath) : string.Empty;

				// Load the client profiles.
				// Load the base client configuration from ClientProfiles.json.
				Profiles = ClientBrowser.LoadClientProfiles(configPath).ToArray();

				// Create the browser storages.
				this.LocalStorage = new LocalStorage(this);
				this.SessionStorage = new SessionStorage(this);
				this.CookieStorage = new CookieStorage(this);

				// Without a current session, TabId and SessionId stay null.
				var session = Session.Current;
				TabId = session?.Id;
				SessionId = session?.Id;
				IPAddress = context.ServerVariables["REMOTE_ADDR"];
				UserAgent = context.ServerVariables["HTTP_USER_AGENT"];
				
				// Create the browser storages.
				this.LocalStorage = new LocalStorage(this);
				this.SessionStorage = new SessionStorage(this);
				this.CookieStorage = new CookieStorage(this);
			}
		}

		/// <summary>
		/// Gets the type of the client browser.
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// Gets the major version of the client browser.
		/// </summary>
		public int Version { get; private set; }

		/// <summary>
		/// Gets the operating system of the client device.
		/// </summary>
		public string OS { get; private set; }

		/// <summary>
		/// Gets the type of the client device.
		/// </summary>
		public string Device { get; private set; }

		/// <summary>
		/// Gets the language that the client browser is running in.
		/// </summary>
		public string Language { get; private set; }

		/// <summary>
		/// Gets or sets the size of the client browser.
		/// </summary>
		public System.Drawing.Size Size { get; internal set; }

		/// <summary>
		/// Gets or sets the size of the client screen.
		/// </summary>
		public System.Drawing.Size ScreenSize { get; internal set; }

		/// <summary>
		/// Gets or sets the pixel ratio of the client device.
		/// </summary>
		public double PixelRatio { get; internal set; }

		/// <summary>
		/// Gets whether the current page is served over HTTPS.
		/// </summary>
		public bool IsSecure { get; private set; }

		/// <summary>
		/// Gets or sets whether the browser is in full screen mode.
		/// </summary>
		public bool IsFullScreen { get; internal set; }

		/// <summary>
		/// Gets or sets whether the client browser is in dark mode.
		/// </summary>
		public bool IsDarkMode { get; internal set; }

		/// <summary>
		/// Gets the CultureInfo object to format numbers/dates values for the client.
		/// </summary>
		public System.Globalization.CultureInfo CultureInfo { get; private set; }

		private string culture;

		/// <summary>
		/// Gets the object containing the client supported features.
		/// </summary>
		public dynamic Features { get; private set; }

		/// <summary>
		/// Gets the client browser user agent.
		/// </summary>
		public string UserAgent { get; private set; }

		/// <summary>
		/// Gets the client IP address. 
		/// This value is set only during the first connection and cannot be changed by the client.
		/// </summary>
		public string IPAddress { get; private set; }

		/// <summary>
		/// Gets the session id for the client browser.
		/// </summary>
		public string SessionId { get; private set; }

		/// <summary>
		/// Gets the current browser tab id.
		/// </summary>
		public string TabId { get; private set; }

		/// <summary>
		/// Gets the user data sent from the client.
		/// </summary>
		public dynamic UserData { get; private set; }

		/// <summary>
		/// Gets the offset of the client browser's time-zone from UTC, in minutes.
		/// </summary>
		public int TimezoneOffset { get; private set; }

		/// <summary>
		/// Updates the client's information from a <see cref="ClientRequest"/>.
		/// </summary>
		/// <param name="args"></param>
		internal void Update(dynamic args)
		{
			// If any step throws, the properties assigned before it keep their new values and the
			// rest keep their previous ones.
			try
			{
				OS = args.os ?? "";
				Type = args.browser ?? "";
				Device = args.device ?? "";
				// -1 marks an unknown version.
				Version = args.version ?? -1;
				// Without a reported language, "en-US" is used, and it also drives the culture
				// chosen below.
				Language = args.language ?? "en-US";
				IsSecure = args.isSecure ?? false;
				IsDarkMode = args.darkMode ?? false;
				IsFullScreen = args.fullScreen ?? false;
				// The client value is stored with its sign flipped, so a received 300 becomes
				// -300. A missing value gives 0.
				TimezoneOffset = -(args.timezoneOffset ?? 0);
				Features = args.features ?? new DynamicObject();
				UserData = args.userData ?? new DynamicObject();
				PixelRatio = args.pixelRatio ?? 1.0;

				var size = args.browserSize;
				// A missing size object or dimension gives 0, so an unreported size reads as 0x0.
				Size = new System.Drawing.Size(size?.width ?? 0, size?.height ?? 0);

				var screenSize = args.screenSize;
				ScreenSize = new System.Drawing.Size(screenSize?.width ?? 0, screenSize?.height ?? 0);

				// try to get the culture from the browser language.
				if (string.IsNullOrEmpty(culture) || culture == "auto")
				{
					// GetCultureInfo throws CultureNotFoundException for an unknown language tag
					// instead of returning null. The catch below logs it and leaves CultureInfo as
					// it was.
					CultureInfo = System.Globalization.CultureInfo.GetCultureInfo(Language) ?? System.Globalization.CultureInfo.CurrentCulture;
				}
			}
			catch (System.Exception e)
			{
				LogManager.Log(e);
			}
		}

		/// <summary>
		/// Gets the client profiles. They can be overridden by Application.ConfigureBrowser event.
		/// </summary>
		public ClientProfile[] Profiles { get; private set; }

		/// <summary>
		/// Loads the "ClientProfiles.json" file into an array of <see cref="ClientProfile"/>.
		/// When no file is found in <paramref name="configPath"/>, the embedded resource named "ClientProfiles.json" in the "bin" folder is used.
		/// </summary>
		internal static List<ClientProfile> LoadClientProfiles(string configPath)
		{
			var list = new List<ClientProfile>();
			// Read and parse errors are swallowed. If one happens partway through the loop, the
			// profiles added so far are kept and the embedded resource is skipped.
			try
			{
				// Check the configuration directory for client configuration files.
				if (!string.IsNullOrEmpty(configPath))
				{
					var clientProfileFile = System.IO.Path.Combine(configPath, "ClientProfiles.json");
					if (System.IO.File.Exists(clientProfileFile))
					{
						var configFile = System.IO.File.ReadAllText(clientProfileFile);
						var config = WisejSerializer.Parse(configFile);
						var profiles = (object[])config.profiles;
						// A file with an empty or missing profiles array counts as not loaded, so
						// the embedded resource is used instead.
						if (profiles != null && profiles.Length > 0)
						{
							foreach (var item in profiles)
							{
								list.Add(new ClientProfile(item));
							}
						}
					}
				}
			}
			catch
			{
			}

			// if no ClientProfiles.json file was loaded, try to load an embedded resource named "ClientProfiles.json".
			if (list.Count == 0)
			{
				try
				{
					// Failures here are also swallowed, so the result can be empty but is never
					// null.
					using (var stream = ResourceManager.GetResourceStream("ClientProfiles.json", "bin", typeof(ClientBrowser).Assembly))
					{
						var config = WisejSerializer.Parse(stream);
						var profiles = (object[])config.profiles;
						if (profiles != null)
						{
							foreach (var item in profiles)
							{
								list.Add(new ClientProfile(item));
							}
						}
					}
				}
				catch { }
			}

			return list;
		}
	}
}
