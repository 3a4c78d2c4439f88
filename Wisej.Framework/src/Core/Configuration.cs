using System;
using System.Collections.Generic;
using System.IO;
using Wisej.Base;

namespace Wisej.Core
{
	/// <summary>
	/// Represents the configuration file for the application.
	/// </summary>
	[ApiCategory("General/Application")]
	public class Configuration
	{
		/// <summary>
		/// These floors are in the units of their properties: seconds for session timeout and
		/// keep-alive, milliseconds for the others.
		/// </summary>
		internal const int MIN_SESSIONTIMEOUT = 60;
		internal const int MIN_RESPONSETIMEOUT = 300;
		internal const int MIN_KEEPALIVEINTERVAL = 30;
		internal const int MIN_LOADERTIMEOUT = 250;
		internal const int MIN_POLLINGINTERVAL = 1000;

		/// <summary>
		/// The first element is the fallback used when the configured value is not in this list.
		/// </summary>
		readonly static string[] SessionStorageValues = { "session", "local" };

		// last write time of the loaded configuration file.
		private DateTime Timestamp;

		/// <summary>
		/// Fired when a configuration is requested, allows a handler to supply the configuration.
		/// </summary>
		public static event LoadConfigurationEventHandler LoadConfiguration;

		/// <summary>
		/// Creates a new configuration instance from the configuration file loaded with the application.
		/// </summary>
		public Configuration(string json)
		{
			try
			{
				// These defaults are set before parsing so that, if parsing or any later step
				// throws, the instance still holds usable values and the error is kept in
				// Exception.
				this.ShowLoader = true;
				this.LoaderTimeout = 3000;
				this.SessionTimeout = 120;
				this.ResponseTimeout = 300;
				this.KeepAliveInterval = 30;
				this.ThemeName = WisejConfiguration.DefaultTheme;
				this.NotSupportedUrl = "resource.wx/Wisej.Framework/NotSupported.html";
				this.NotAvailableUrl = "resource.wx/Wisej.Framework/NotAvailable.html";

				// A null or unparsable-to-null json gives an empty object, so every lookup below
				// falls back to its default. Empty is built this way, from null.
				dynamic values = WisejSerializer.Parse(json) ?? new DynamicObject();

				this.FilePath = "";
				this.Options = values.options;
				this.StartUp = values.startup ?? "";
				this.Url = values.url;
				this.Loader = values.loader;
				this.Secure = values.secure ?? false;
				this.MainWindow = values.mainWindow ?? "";
				this.ThreadPool = values.threadPool;
				this.Settings = values.settings ?? new DynamicObject(); ;
				this.ThemeName = values.theme ?? WisejConfiguration.DefaultTheme;
				this.Culture = values.culture ?? "auto";
				this.EnablePWA = values.enablePWA ?? false;
				this.OfflineUrl = values.offlineUrl ?? "";
				this.ShowLoader = values.showLoader ?? true;
				this.ValidateClient = values.validateClient ?? true;
				this.ValidateResources = values.validateResources ?? false;
				// rightToLeft may be given as a JSON bool or a string. Strings pass through
				// unchanged.
				this.RightToLeft = this.TranslateRightToleft(values.rightToLeft);
				// Only the exact strings "auto" and "true" are special. Any other string, such as
				// "yes", gives false.
				this.IsRightToLeft = RightToLeft == "auto" ? null : (bool?)(RightToLeft == "true");
				// -1 is the default and means no limit on concurrent sessions.
				this.MaxSessions = values.maxSessions ?? -1;
				this.AutoReload = values.autoReload ?? false;
				this.Impersonate = values.impersonate ?? false;
				this.MaxModalStack = values.maxModalStack ?? 10;
				this.BrowserCheck = values.browserCheck;
				this.EnableWebSocket = values.enableWebSocket ?? true;
				this.SessionStorage = values.sessionStorage ?? "session";
				// The default is the same 1000 ms floor used for polling, but no floor is enforced
				// on explicit values here.
				this.NetworkCheckInterval = values.networkCheckInterval ?? MIN_POLLINGINTERVAL;
				this.DropDuplicateClicks = values.dropDuplicateClicks ?? false;
				this.DisableMinification = WisejConfiguration.MinificationDisabled = values.disableMinification ?? false;
				this.DisableClientObjectModel = values.disableClientObjectModel ?? false;
				this.EnableWebSocketCompression = values.enableWebSocketCompression ?? false;
				this.WebSocketCompressionThreshold = values.webSocketCompressionThreshold ?? 2048;
				// When "debug" is absent, the global debug mode applies. An explicit value in the
				// file overrides it.
				this.Debug = (values.debug == null) ? WisejConfiguration.DebugMode : values.debug ?? false;
				this.EmbeddedResourcesCacheControl = values.embeddedResourcesCacheControl ?? "browser";
				this.NotSupportedUrl = values.notSupportedUrl ?? "resource.wx/Wisej.Framework/NotSupported.html";
				this.NotAvailableUrl = values.notAvailableUrl ?? "resource.wx/Wisej.Framework/NotAvailable.html";
				// For example, "a;;b;" yields ["a", "b"]. An empty or missing value gives null
				// rather than an empty array.
				this.AllowedRoutes = this.ReadAllowedRoutes(values.allowedRoutes);

				// Any value other than exactly "session" or "local" (case-sensitive) falls back to
				// "session".
				if (Array.IndexOf(SessionStorageValues, SessionStorage) == -1)
					this.SessionStorage = SessionStorageValues[0];

				this.SessionTimeout = values.sessionTimeout ?? 120;
				// A zero or negative value disables the timeout (0). A positive value is raised to
				// at least 60 seconds, so 30 becomes 60.
				this.SessionTimeout = this.SessionTimeout > 0
					? Math.Max(MIN_SESSIONTIMEOUT, this.SessionTimeout)
					: 0;

				// This is computed after SessionTimeout is normalized. The default is a quarter of
				// it, for example 120 gives 30 and 600 gives 150, never below 30. With a disabled
				// timeout of 0 it becomes 30.
				this.KeepAliveInterval = Math.Max(MIN_KEEPALIVEINTERVAL,
												  values.keepAliveInterval ?? (this.SessionTimeout / 4));

				this.LoaderTimeout = values.loaderTimeout ?? 3000;
				// A zero or negative value disables the loader timeout. A positive value is raised
				// to at least 250 ms, so 100 becomes 250.
				this.LoaderTimeout = this.LoaderTimeout > 0
					? Math.Max(MIN_LOADERTIMEOUT, this.LoaderTimeout)
					: 0;

				// The result is never below 300. Values of 300 or less, including a missing one,
				// all give 300.
				this.ResponseTimeout = Math.Max(MIN_RESPONSETIMEOUT,
												values.responseTimeout ?? MIN_RESPONSETIMEOUT);

				this.PollingInterval = values.pollingInterval ?? 0;
				// A zero or negative value disables polling. A positive value is raised to at
				// least 1000 ms, so 500 becomes 1000.
				this.PollingInterval = this.PollingInterval > 0
					? Math.Max(MIN_POLLINGINTERVAL, this.PollingInterval)
					: 0;

				// This runs after all reads. If an earlier step throws, InvalidEntries stays null
				// and only Exception is set.
				this.DetectInvalidEntries(values);

				// Thread pool limits are process-wide. They are applied each time a configuration
				// with a "threadPool" entry is constructed, not only once per application.
				this.ApplyThreadPoolSettings(values.threadPool);
			}
			catch (Exception exception)
			{
				LogManager.Log(exception);
				this.Exception = exception;
			}
		}

		/// <summary>
		/// Builds an array of allowed routes from a string value.
		/// </summary>
		private string[] ReadAllowedRoutes(string allowedRoutes)
		{
			if (string.IsNullOrEmpty(allowedRoutes))
				return null;

			return allowedRoutes.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Translates the rightToLeft configuration to auto | true | false
		/// </summary>
		private string TranslateRightToleft(dynamic value)
		{
			// Any value that is neither a string nor a bool, including numbers, is treated as
			// "auto".
			if (value != null && value is string)
				return (string)value;
			else if (value != null && value is bool)
				return (bool)value ? "true" : "false";

			// default is auto.
			return "auto";
		}

		/// <summary>
		/// Applies the custom thread pool settings.
		/// </summary>
		/// <param name="config"></param>
		private void ApplyThreadPoolSettings(dynamic config)
		{
			if (config == null) return;

			var processorsCount = Environment.ProcessorCount;

			System.Threading.ThreadPool.GetMinThreads(out int workerMinimum, out int completionPortMinimum);
			System.Threading.ThreadPool.GetMaxThreads(out int workerMaximum, out int completionPortMaximun);

			// Every limit is raised to at least the processor count. For example, on 8 cores with
			// "minWorkerThreads": 4 the minimum becomes 8. Values that are not given keep the
			// pool's current values.
			workerMinimum = Math.Max(processorsCount, config.minWorkerThreads ?? workerMinimum);
			completionPortMinimum = Math.Max(processorsCount, config.minCompletionPortThreads ?? completionPortMinimum);
			workerMaximum = Math.Max(processorsCount, config.maxWorkerThreads ?? workerMaximum);
			completionPortMaximun = Math.Max(processorsCount, config.maxCompletionPortThreads ?? completionPortMaximun);

			System.Threading.ThreadPool.SetMinThreads(workerMinimum, completionPortMinimum);
			System.Threading.ThreadPool.SetMaxThreads(workerMaximum, completionPortMaximun);
		}

		private void DetectInvalidEntries(DynamicObject values)
		{
			// find any invalid property.
			var invalid = new List<string>();

			foreach (DynamicObject.Member member in values)
			{
				var name = member.Name;
				// Names are matched exactly and case-sensitively, so "Theme" is reported as
				// invalid while "theme" is accepted.
				if (Array.FindIndex(_validProperties, p => p == name) < 0)
					invalid.Add(member.Name);
			}

			this.InvalidEntries = invalid.ToArray();
		}

		/// <summary>
		/// Only top-level names are checked. Nested content of "options", "settings" or
		/// "threadPool" is not validated.
		/// </summary>
		private static string[] _validProperties = {
			"options", "startup", "url", "secure", "mainWindow", "settings", "theme", "culture", "rightToLeft",
			"loaderTimeout", "sessionTimeout", "sessionStorage", "responseTimeout", "keepAliveInterval",
			"pollingInterval", "networkCheckInterval", "embeddedResourcesCacheControl", "loader", "showLoader", "debug",
			"cookieless", "refreshActiveTab", "validateClient", "validateResources", "enableWebSocket",
			"enableWebSocketCompression", "webSocketCompressionThreshold", "disableClientObjectModel", "maxSessions", "maxModalStack", "browserCheck",
			"dropDuplicateClicks", "disableMinification", "allowedRoutes", "autoReload", "impersonate", "threadPool", "enablePWA", "offlineUrl", "notSupportedUrl", "notAvailableUrl"
		};

		private static Dictionary<string, Configuration> Cache = new Dictionary<string, Configuration>();

		internal static readonly Configuration Empty = new Configuration(null);

		/// <summary>
		/// This per-thread shortcut returns the last configuration for the same path without
		/// checking the file timestamp. Changes on disk are only noticed on a thread once it
		/// requests a different path.
		/// </summary>
		[ThreadStatic]
		private static string _lastFilePath;
		[ThreadStatic]
		private static Configuration _lastConfig;

		/// <summary>
		/// The lookup order is "&lt;page&gt;.json" next to the web root, then "&lt;page&gt;/" plus
		/// the default file name, then the default file in the web root. A null uri returns null,
		/// not Empty.
		/// </summary>
		internal static Configuration GetInstance(WisejContext context, Uri uri)
		{
			if (uri == null)
				return null;

			var webRoot = Path.GetDirectoryName(context.MapPath("~/"));
			var url = Path.GetFileNameWithoutExtension(uri.LocalPath);

			// check if there's a configuration specific to the file being requested. 
			var filePath = Path.Combine(webRoot, Path.ChangeExtension(url, "json"));

			// if the configuration file doesn't exist, try to locate the default configuration file inside a 
			// sub-folder with matching name.
			if (!File.Exists(filePath) && !string.IsNullOrEmpty(url))
			{
				filePath = Path.Combine(webRoot,
										url,
										WisejConfiguration.DEFAULT_JSON);
			}

			if (!File.Exists(filePath))
				filePath = Path.Combine(webRoot, WisejConfiguration.DEFAULT_JSON);

			return GetInstance(filePath, uri);
		}

		/// <summary>
		/// Returns a configuration instance from the specified configuration file. <br/>
		/// When <paramref name="filePath"/> is null it returns an instance of the empty configuration. <br/>
		/// When the configuration file doesn't exist it returns the empty configuration.
		/// </summary>
		public static Configuration GetInstance(string filePath, Uri uri)
		{
			if (filePath == null)
				return Configuration.Empty;

			// check the cached instance and quickly return it if it is the same last one.
			if (_lastFilePath == filePath && _lastConfig != null)
				return _lastConfig;

			try
			{
				// a LoadConfiguration handler may supply the configuration and suppress the cache.
				var useCache = true;
				Configuration config = null;
				// A handler may return a configuration, redirect FilePath, or set SuppressCache. A
				// returned instance is stored under the possibly redirected path unless caching is
				// suppressed.
				if (LoadConfiguration != null)
				{
					var e = new LoadConfigurationEventArgs(filePath, uri);
					config = LoadConfiguration(null, e);
					filePath = e.FilePath;
					useCache = !e.SuppressCache;
				}

				// check the cached instance and check if the file was modified before returning it.
				if (config == null)
				{
					// This is an unlocked read of the cached entry. The entry is dropped when the
					// file on disk is newer than the timestamp recorded when it was loaded.
					if (Cache.TryGetValue(filePath, out config) &&
						File.Exists(filePath) &&
						new FileInfo(filePath).LastWriteTime > config.Timestamp)
					{
						config = null;
					}
				}
				else if (useCache)
				{
					lock (Cache)
						Cache[filePath] = config;
				}

				if (config == null)
				{
					lock (Cache)
					{
						// The check is repeated under the lock because another thread may have
						// reloaded the same path between the unlocked read and acquiring the lock.
						if (!Cache.TryGetValue(filePath, out config) ||
							(File.Exists(filePath) && new FileInfo(filePath).LastWriteTime > config.Timestamp))
						{
							// Timestamp and FilePath are set only for configurations read from
							// disk. Handler-supplied instances keep the default timestamp, so a
							// cached one is replaced by the file if the file exists.
							if (File.Exists(filePath))
							{
								config = new Configuration(File.ReadAllText(filePath));
								var fi = new FileInfo(filePath);
								config.Timestamp = fi.LastWriteTime;
								config.FilePath = filePath;
							}
							else
								config = Configuration.Empty;


							if (useCache)
								Cache[filePath] = config;
						}
					}
				}

				// cache the last retrieved result.
				if (useCache && config != null)
				{
					_lastConfig = config;
					_lastFilePath = filePath;
				}

				return config;
			}
			catch (Exception exception)
			{
				LogManager.Log(exception);
			}

			// Any failure while resolving, including a handler exception, falls back to the empty
			// configuration instead of propagating.
			return Configuration.Empty;
		}

		/// <summary>
		/// Validates the values of the current configuration.
		/// </summary>
		internal void Validate()
		{
			// Unknown entries are reported before a parse or read exception, so only one of the
			// two errors is thrown at a time.
			if (this.InvalidEntries != null && this.InvalidEntries.Length > 0)
				throw new ApplicationException(SR.GetString(
													"InvalidConfigurationEntries",
													new object[] { String.Join(", ", this.InvalidEntries) }));

			if (this.Exception != null)
				throw new ApplicationException(SR.GetString(
													"InvalidConfigurationFile",
													new object[] { this.Exception.Message }));
		}

		/// <summary>
		/// This is reference equality. A configuration parsed from an empty file is a different
		/// instance and is not considered empty.
		/// </summary>
		internal bool IsEmpty => this == Configuration.Empty;

		/// <summary>
		/// The physical file path of the configuration file.
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// The optional class name (with optional dll name) to instantiate at startup.
		/// </summary>
		/// <example>"MyAssembly.Namespace.MyClass,MyAssembly".</example>
		public string StartUp { get; private set; }

		/// <summary>
		/// Recompiles the application when there are new changes. Slows down the startup.
		/// </summary>
		public bool AutoReload { get; private set; }

		/// <summary>
		/// Enables the impersonation of the current windows user while executing in the server.
		/// </summary>
		public bool Impersonate { get; private set; }

		/// <summary>
		/// The name optionally including the assembly name of the class to be used as the MainWindow.
		/// </summary>
		/// <example>"MyAssembly.Namespace.MyMainWindow,MyAssembly".</example>
		public string MainWindow { get; private set; }

		/// <summary>
		/// The name of the theme, included within <theme> that must be applied to the application. 
		/// Use "auto" to apply the default application theme. 
		/// </summary>
		/// <example>
		/// Mine.Default, Mine.Windows, Mine.Vista.
		/// </example>
		public string ThemeName { get; private set; }

		/// <summary>
		/// The original start up url intercepted by the browser before the application was redirected to index.html.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// Sets the allowed routes. Use ";" to separate multiples entries.
		/// <para> Leave null to skip this feature.</para>
		/// </summary>
		public string[] AllowedRoutes { get; private set; }

		/// <summary>
		/// The current culture. Use auto to use the client's CurrentCulture.
		/// </summary>
		public string Culture { get; private set; }

		/// <summary>
		/// Configures the application to use right-to-left language by default: true, false, or auto. The auto option relies on the current culture.
		/// </summary>
		public string RightToLeft { get; private set; }

		/// <summary>
		/// Set by the Translator.
		/// <para>Contains true when RightToLeft mode is enabled in the configuration, false when disabled, and null when set to auto.</para>
		/// </summary>
		internal bool? IsRightToLeft { get; set; }

		/// <summary>
		/// The session timeout in seconds.
		/// <para>This is the time frame within which the client must communicate with the server, either due to an action, 
		/// or by polling for PollingInterval asynchronous requests. 
		/// If no communication occurs within the time frame, the client application and its state were removed from the server.</para>
		/// </summary>
		public int SessionTimeout { get; private set; }

		/// <summary>
		/// Specifies how and where to persist the contents of the session in the client.
		/// <para>Use "session" to store only on browser session lifetime (default),
		/// Use "local" to store on localStorage and have the contents of the session persist through browser restart.</para>
		/// </summary>
		public string SessionStorage { get; private set; }

		/// <summary>
		/// The timeout in milliseconds that measures the maximum time to wait for AJAX replies (PollingInterval, KeepAlive messages and user events).
		/// <para>Default is 300 ms.</para>
		/// </summary>
		public int ResponseTimeout { get; private set; }

		/// <summary>
		/// The timeout in milliseconds that is applied until the wisej client has signaled to the server that initialization 
		/// has completed successfully. If the expire the client will force a reconnection with the server.
		/// <para>Default is 3000ms</para>
		/// </summary>
		public int LoaderTimeout { get; private set; }

		/// <summary>
		/// The interval in seconds between KeepAlive messages sent to the server to confirm that the client is still active.
		/// <para>The value must be less than the value of the SessionTimeout property. Defaults to one quarter of the session timeout.</para>
		/// </summary>
		public int KeepAliveInterval { get; private set; }

		/// <summary>
		/// The interval in milliseconds between polling messages sent to the server to check for new background data.
		/// <para>The value must be less than the SessionTimeout property. Use 0 to disable the feature.</para>
		/// </summary>
		public int PollingInterval { get; private set; }

		/// <summary>
		/// When set to true forces all the connections from the client to use the HTTPS protocol. The value of the Url property must never contain a protocol defined.
		/// </summary>
		public bool Secure { get; private set; }

		/// <summary>
		/// When set to true the client verifies if the application has changed the released version at regular intervals and reloads the main page without losing state.
		/// </summary>
		public bool ValidateClient { get; private set; }

		/// <summary>
		/// When set to true the client validates the signture on all resources, including static resources, against the compiled resources.
		/// </summary>
		public bool ValidateResources { get; private set; }

		/// <summary>
		/// Identifies the url to load before the connection with the server has been established. The loader should use a loading image or gif.
		/// </summary>
		public string Loader { get; private set; }

		/// <summary>
		/// When set to true, shows the loading image when the application is started.
		/// </summary>
		public bool ShowLoader { get; private set; }

		/// <summary>
		/// Enables offline support and progessive web app features.
		/// </summary>
		public bool EnablePWA { get; private set; }

		/// <summary>
		/// The optional Url used when the application is running in offline mode.
		/// </summary>
		public string OfflineUrl { get; private set; }

		/// <summary>
		/// Enabled extended debugging functionalities.
		/// </summary>
		public bool Debug { get; private set; }

		/// <summary>
		/// The object defining all the custom options supported by Wisej.
		/// </summary>
		public dynamic Options { get; private set; }

		/// <summary>
		/// The object defining all the custom client/user settings.
		/// </summary>
		public dynamic Settings { get; private set; }

		/// <summary>
		/// The object defining custom server thread pool settings.
		/// </summary>
		public dynamic ThreadPool { get; private set; }

		/// <summary>
		/// Specifies if the client can use the WebSocket API for the communication with the server. 
		/// <br/>This configuration is ignored by the "response" transport mode.
		/// </summary>
		public bool EnableWebSocket { get; private set; }

		/// <summary>
		/// Enables the web socket compression for large messages. The browser must support permessage-deflate.
		/// </summary>
		public bool EnableWebSocketCompression { get; private set; }

		/// <summary>
		/// The length beyond which to enable websocket compression (when supported).
		/// </summary>
		public int WebSocketCompressionThreshold { get; private set; }

		/// <summary>
		/// Sets the number of concurrent sessions supported. The default value -1 assumes unlimited concurrent sessions.
		/// </summary>
		public int MaxSessions { get; private set; }

		/// <summary>
		/// Limits the depth of the modal windows stack.
		/// </summary>
		public int MaxModalStack { get; private set; }

		/// <summary>
		/// Configures the browser check, set to null to disable.
		/// </summary>
		public string BrowserCheck { get; private set; }

		/// <summary>
		/// Optional url to redirect to when the browser check fails.
		/// </summary>
		public string NotSupportedUrl { get; private set; }

		/// <summary>
		/// Optional url to redirect to when the application is not available.
		/// </summary>
		public string NotAvailableUrl { get; private set; }


		/// <summary>
		/// Contains the invalid entries detected on the configuration file.
		/// </summary>
		internal string[] InvalidEntries { get; private set; }

		/// <summary>
		/// Contains the exception thrown during parsing of the configuration file.
		/// </summary>
		internal Exception Exception { get; private set; }

		/// <summary>
		/// Avoids processing more than one click at a time by disabling the main form. Subsequent clicks will generate an exception until the first click is processed.
		/// </summary>
		public bool DropDuplicateClicks { get; private set; }

		/// <summary>
		/// Disables minification of js, css and html resources. Use this for debugging.
		/// </summary>
		public bool DisableMinification { get; private set; }

		/// <summary>
		/// Disables the client-side object model implementing the local events and local methods on components. 
		/// <br/>Forces the framework to handle all methods and events from the client in server side mode as it used to in Wisej 2.
		/// </summary>
		public bool DisableClientObjectModel { get; private set; }

		/// <summary>
		/// The network check interval and timeout in milliseconds.
		/// </summary>
		public int NetworkCheckInterval { get; private set; }

		/// <summary>
		/// Specifies the technique used to control the client caching of embedded resources.
		/// <para>Values: "browser" | "etag" | "none"</para>
		/// <br>Use "none" to pass-through the http header from the server, the other: "browser" or "etag" to override the
		/// header received from the server.</br>
		/// </summary>
		public string EmbeddedResourcesCacheControl { get; private set; }

	}

}
