using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Wisej.Base;
using Wisej.Core;
using Wisej.License;

namespace Wisej.Web
{
	/// <summary>
	/// The object that represents the current application.
	/// </summary>
	public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
	{
		#region Methods

		/// <summary>
		/// Loads a managed assembly and registers its embedded resources and theme mixins.
		/// </summary>
		/// <param name="nameOrFile">
		/// <b>String</b> object that holds the name or the path/filename of the assembly to load
		/// </param>
		/// <returns>
		/// Assembly object describing the requested assembly
		/// </returns>
		public static Assembly LoadAssembly(string nameOrFile)
		{
			var app = TheApp;
			var appAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();

			Assembly asm = null;

			if (File.Exists(nameOrFile))
				asm = Assembly.LoadFrom(nameOrFile);

			if (asm == null)
			{
				var assemblyFullName = nameOrFile;

				// When the name matches an assembly already in the AppDomain, that assembly is
				// returned and no resources are registered twice.
				asm = Array.Find(appAssemblies, (o) => { return o.FullName == assemblyFullName || o.GetName().Name == assemblyFullName; });
				if (asm != null)
					return asm;

				// load the assembly by name.
				asm = Assembly.Load(assemblyFullName);
			}

			// Check if the assembly is already loaded.
			if (Array.Exists(appAssemblies, (o) => { return o.IsDynamic ? o.FullName == asm.FullName : o.Location == asm.Location; }))
				return asm;

			// Check if the assembly has Wisej (embedded) resources.
			if (WisejResourcesAttribute.HasResources(asm))
			{
				var debug = WisejConfiguration.DebugMode;
				var resources = new List<object>();
				var mixins = new List<string>();
				var manifestResourceNames = asm.GetManifestResourceNames();

				foreach (var resourceName in manifestResourceNames)
				{
					// Check if it's a web resource.
					if (resourceName.EndsWith(".js") || resourceName.EndsWith(".css"))
						resources.Add(new { src = resourceName, url = $"resource.wx/{asm.GetName().Name}/{resourceName}?v={DateTime.Now.Ticks}" });
					// Check if it's a theme mixin.
					else if (resourceName.EndsWith(".mixin.theme"))
					{
						using var stream = asm.GetManifestResourceStream(resourceName);
						using var reader = new StreamReader(stream);
						mixins.Add(reader.ReadToEnd());
					}
				}

				// The theme is rebuilt with forceNew so the mixins are applied to a fresh instance
				// instead of piling onto the shared one.
				if (mixins.Count > 0)
					Theme = ClientTheme.GetInstance(Theme.Name, reload: true)
						.ApplyThemeMixins(false, mixins.ToArray());

				if (resources.Count > 0)
				{
					// register all files with the client.
					ComponentManager.RegisterClientFunction(app, "loadParts", new object[] { resources.ToArray() });

					// clear the caches so the new resources get updated on the client when requested.
					ResourceManager.Cache.Remove("wisej-ext.js");
					ResourceManager.Cache.Remove("wisej-ext.min.js");
					ResourceManager.Cache.Remove("wisej-ext.css");
					ResourceManager.Cache.Remove("wisej-ext.min.css");
				}
			}

			return asm;
		}

		/// <summary>
		/// Sends a control to the client to be printed with the browser print dialog. 
		/// </summary>
		/// <param name="control">The control to print.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		public static void Print(IWisejControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			ComponentManager.RegisterClientFunction(TheApp, "print", new object[] { control.Id });
		}

		/// <summary>
		/// Prints the whole page.
		/// </summary>
		public static void Print()
		{
			ComponentManager.RegisterClientFunction(TheApp, "print", null);
		}

		/// <summary>
		/// Registers an event filter that will collect all the events before sending them to the server.
		/// </summary>
		public static void AddEventFilter(IEventFilter filter)
		{
			var app = TheApp;
			if (app._eventFilters == null)
				app._eventFilters = new List<IEventFilter>();

			if (!app._eventFilters.Contains(filter))
				app._eventFilters.Add(filter);
		}

		/// <summary>
		/// Removes a previously registered event filter.
		/// </summary>
		public static void RemoveEventFilter(IEventFilter filter)
		{
			var app = TheApp;
			app._eventFilters?.Remove(filter);
		}

		/// <summary>
		/// Ensures that the current .NET thread has the correct culture applied to it.
		/// </summary>
		internal void UpdateThreadCulture()
		{
			// Check that the ClientBrowser was successfully created because it 
			// could still be null.
			if (_browser != null)
			{
				var culture = _culture;
				var thread = Thread.CurrentThread;
				var threadCulture = thread.CurrentCulture;
				var threadUiCulture = thread.CurrentUICulture;

				// For non-neutral cultures, just check the Equals() because it checks
				// them all.
				if (!culture.IsNeutralCulture ?
					(!culture.Equals(threadCulture) || !culture.Equals(threadUiCulture)) :
					// For neutral cultures only check the three-letter ISO language name.
					(culture.ThreeLetterISOLanguageName != threadCulture.ThreeLetterISOLanguageName || culture.ThreeLetterISOLanguageName != threadUiCulture.ThreeLetterISOLanguageName))
				{
					thread.CurrentCulture = culture;
					thread.CurrentUICulture = culture;
				}
			}
		}

		/// <summary>
		/// Checks if the control belongs to a premium extension library 
		/// and applies the "invalid-premium-extension" css class when not licensed.
		/// </summary>
		internal static void CheckPremiumExtensionLicense(Control control)
		{
			if (!RuntimeMode)
				return;

			var invalid = true;
			var assembly = control.GetType().Assembly;
			if (assembly != typeof(Application).Assembly)
			{
				var licenseType = LicenseTypeAttribute.Get(assembly);
				if (licenseType == LicenseType.PremiumExtension)
				{
					var current = Application.CurrentLicense;
					if (current == null || !current.Valid)
						invalid = Application.StartupUri.Host != "localhost";
					else
					{
						if (current.IsTrial || Wisej.License.LicenseInfo.IsPremiumExtensions(current.LicenseType))
							invalid = ReleaseDateAttribute.Get(assembly) > current.ExpirationDate;
					}

					if (invalid)
					{
						control.CssClass = "invalid-premium-extension";
						DisplayPremiumExtensionAlert();
					}
				}
			}
		}

		static void DisplayPremiumExtensionAlert()
		{
			var app = TheApp;
			// The flag is per session, so a page with many unlicensed controls shows the alert
			// once.
			if (!app._invalidPremiumAlertDisplayed)
			{
				app._invalidPremiumAlertDisplayed = true;
				AlertBox.Show(Wisej.Base.SR.GetString("InvalidPremiumExtensionAlert"), MessageBoxIcon.Error,
					alignment: ContentAlignment.TopCenter);
			}
		}

		/// <summary>
		/// Checks the server license.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		internal bool CheckServerLicense(WisejContext context)
		{
			var valid = true;
			this.Lock(() =>
			{
				// this check applies to the development server only.
				var isLocalIISExpress = IsDebugServer(context);
				var current = CurrentLicense;
				var key = WisejConfiguration.LicenseKey;

				try
				{
					current?.ValidateLicenseSignature();

					// On the development server, reload the license before validating the current one.
					if (isLocalIISExpress)
					{
						// The development server rereads the license file on each check, so a
						// license changed during development is picked up without a restart. An
						// empty key keeps whatever was read from the file.
						current = LicenseManager.Read(LicenseTypeAttribute.Get(typeof(Application).Assembly));
						if (current?.Key != key && !string.IsNullOrEmpty(key))
							current = LicenseManager.CheckLicense(key, typeof(Application).Assembly);
					}
					else
					{
						// A fresh check runs only when the configured key differs from the cached
						// license, and this includes a null license against a non-empty key.
						if (current?.Key != key)
							current = LicenseManager.CheckLicense(key, typeof(Application).Assembly);
					}

					CurrentLicense = current;

					// Copy the license file to the application folder.
					if (!string.IsNullOrEmpty(key) && current != null)
					{
						try
						{
							// If there is no license in the bin folder, save it there.
							var targetPath = Path.Combine(Application.StartupPath, Path.GetFileName(current.FilePath));
							// An existing file is never overwritten. Copy failures are logged and
							// do not stop validation.
							if (!File.Exists(targetPath))
								File.Copy(current.FilePath, targetPath);
						}
						catch (Exception ex)
						{
							LogManager.Log(ex);
						}
					}

					// The development server shows no alerts and no limits beyond those applied in
					// finally.
					if (isLocalIISExpress)
						return;

					if (current != null)
					{
						// check if the license is valid.
						if (current.Valid)
						{
							// display an alert for trial, beta and student licenses.
							if (current.IsTrial || current.IsBeta || current.IsStudent)
								DisplayLicenseAlert(current);

							// check if the desktop runtime license is a desktop license.
							if (WisejConfiguration.DesktopMode && current.LicenseType != LicenseType.TechnologyPartnerDesktop)
							{
								current.Valid = false;
								current.Status = LicenseStatus.WrongProductName;
								DisplayLicenseAlert(current);
							}

							if (current != null && current.LicenseType == LicenseType.ExpressServer)
								AlertBox.Show("Powered by\r\nWisej.NET Server Express", MessageBoxIcon.Information,
									autoCloseDelay: 5000, alignment: ContentAlignment.BottomRight);

							return;
						}
						else
						{
							// Moved and MaxedOut licenses show no alert here and keep the main
							// window and main method.
							if (current.Status != LicenseStatus.Moved && current.Status != LicenseStatus.MaxedOut)
							{
								// display an alert so the user knows it's an invalid license.
								DisplayLicenseAlert(current);

								// Disable calls to main window or main method if it's an expired license.
								if (current.IsTrial || current.IsBeta)
								{
									// Positive once the expiration moment has passed, so an
									// expired trial or beta starts with neither a main window nor
									// a main method.
									if ((DateTime.Now - current.ExpirationDate).TotalDays > 0)
									{
										MainMethod = null;
										MainWindowType = null;
									}
								}

								if (current.Status == LicenseStatus.Revoked)
								{
									MainMethod = null;
									MainWindowType = null;
								}
							}
						}
					}
					else
					{
						// Unable to load a license file.
						DisplayLicenseAlert(null);
					}
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}
				finally
				{
					// Runs even when validation throws, so session limits are applied with
					// whatever license was resolved. A null license is treated as Trial and gets
					// no limit there.
					ApplyLicenseLimits(current, context);
				}
				valid = false;
			});

			return valid;
		}

		static bool IsDebugServer(WisejContext context)
		{
			return context.IsLocal && !WisejConfiguration.DesktopMode;
		}

		/// <summary>
		/// Displays the license alert message.
		/// </summary>
		/// <param name="license"></param>
		static void DisplayLicenseAlert(LicenseInfo license)
		{
			// Only missing, invalid, beta, trial or student licenses reach the alerts below.
			if (license != null && license.Valid && !license.IsBeta && !license.IsTrial && !license.IsStudent)
				return;

			var version = Platform.Version;

			if (license == null)
			{
				AlertBox.Show(
					Wisej.Base.SR.GetString("LicenseMissingAlert"),
					MessageBoxIcon.Error, autoCloseDelay: 0, alignment: ContentAlignment.TopCenter);

				RaiseLicenseError(LicenseStatus.Invalid.ToString());
				return;
			}

			try
			{
				var status = license.Status.ToString();

				if (license.Status == LicenseStatus.WrongProductName)
					status = license.Status.ToString() + "<br/>" + license.ProductName;

				// MaxValue and MinValue both mean there is no real expiration, and both show as
				// "-".
				var expirationDate = license.ExpirationDate == DateTime.MaxValue ? "-" :
					license.ExpirationDate == DateTime.MinValue ? "-" :
					license.ExpirationDate.ToShortDateString();

				if (license.Valid)
				{
					string message = "";
					var icon = MessageBoxIcon.Information;

					switch (license.LicenseType)
					{
						case LicenseType.Trial:
							message = Wisej.Base.SR.GetString("LicenseTrialAlert", expirationDate);
							break;
						case LicenseType.Beta:
							message = Wisej.Base.SR.GetString("LicenseBetaAlert", expirationDate);
							break;
						case LicenseType.Student:
							message = Wisej.Base.SR.GetString("LicenseStudentAlert", expirationDate);
							break;
						default:
							icon = MessageBoxIcon.Error;
							message = Wisej.Base.SR.GetString("LicenseErrorAlert", status);
							break;
					}

					AlertBox.Show(message, icon,
						alignment: ContentAlignment.BottomRight);
				}
				else
				{
					AlertBox.Show(
						Wisej.Base.SR.GetString("LicenseInvalidAlert", status, expirationDate, version),
						MessageBoxIcon.Error, autoCloseDelay: 0, alignment: ContentAlignment.TopCenter);
				}
			}
			finally
			{
				// In finally so the error event is raised even if building or showing the alert
				// throws.
				RaiseLicenseError(license.Status.ToString());
			}
		}

		/// <summary>
		/// Applies lifetime limits.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="context"></param>
		void ApplyLicenseLimits(LicenseInfo license, WisejContext context)
		{
			var type = license?.LicenseType ?? LicenseType.Trial;

			switch (type)
			{
				// Community and Time server limits.
				case LicenseType.CommunityServer:
				case LicenseType.TimeServer:
					// More than 10 connected clients turns these sessions away: they are
					// redirected and get no main window or main method.
					if (Clients.Count > 10)
					{
						MainMethod = null;
						MainWindowType = null;
						Navigate(context.Configuration.NotAvailableUrl);
					}
					break;

				// partner embedded.
				// if MaxUsers == 0 ignores the check.
				case LicenseType.TechnologyPartnerEmbedded:
					// A MaxUsers of 0 means unlimited for this type. The license is non-null here,
					// because a null license resolves to Trial above.
					if (license.MaxUsers > 0 && Clients.Count > license.MaxUsers)
					{
						MainMethod = null;
						MainWindowType = null;
						Navigate(context.Configuration.NotAvailableUrl);
					}
					break;
			}
		}

		/// <summary>
		/// Controls the number of concurrent sessions depending on the license type.
		/// </summary>
		static void WaitIfTooManyRequests()
		{
			bool logged = false;
			int maxCount = 10;

			// check for distributed mode and limits.
			var license = Application.CurrentLicense;
			var licenseType = LicenseType.Trial;

			if (license != null && license.Valid)
			{
				maxCount = license.MaxUsers;
				licenseType = license.LicenseType;
			}

			// A valid license with MaxUsers 0 falls back to the default limit for its type. A
			// missing or invalid license keeps the Trial type and the starting value of 10.
			if (maxCount == 0)
			{
				switch (licenseType)
				{
					case LicenseType.Trial:
					case LicenseType.Beta:
						maxCount = 10;
						break;
					case LicenseType.Server:
						maxCount = 100;
						break;
					case LicenseType.DataCenterServer:
						maxCount = 10000;
						break;
					case LicenseType.CommunityServer:
						maxCount = 10;
						break;
					case LicenseType.EnterpriseServer:
						maxCount = 1000;
						break;
					case LicenseType.ProfessionalServer:
						maxCount = 100;
						break;
					case LicenseType.CustomServer:
						maxCount = 100;
						break;
					case LicenseType.TechnologyPartnerEmbedded:
						maxCount = 25;
						break;
					case LicenseType.TechnologyPartnerServer:
						maxCount = 1000;
						break;
					case LicenseType.ExpressServer:
						maxCount = 100;
						break;
					case LicenseType.StandardServer:
						maxCount = 250;
						break;
					case LicenseType.AdvancedServer:
						maxCount = 1000;
						break;
					case LicenseType.DataCenterT1Server:
						maxCount = 2500;
						break;
					case LicenseType.DataCenterT2Server:
						maxCount = 5000;
						break;
					case LicenseType.DataCenterT3Server:
						maxCount = 10000;
						break;
					default:
						maxCount = 10;
						break;
				}
			}

			// Enforce the license restrictions.
			if (maxCount > 0)
			{
				var limit = maxCount;
				// Integer division, so a limit of 25 gives a threshold of 12 and a limit of 1
				// gives 0.
				var limitHalf = (int)(maxCount / 2);

				// The wait is entered once more than half the limit is in use, so load is slowed
				// before the limit is hit: with maxCount 100, callers wait while more than 50 are
				// running and wait longer while more than 100 are running. The loop never ends
				// unless another thread lowers _concurrentCount.
				while (_concurrentCount > limitHalf)
				{
					if (!logged)
					{
						logged = true;
						LogManager.Log($"Exceeded load limit {_concurrentCount}/{maxCount}.");
					}

					if (_concurrentCount > limit)
						Thread.Sleep(LOAD_LIMITATION_TIME_FULL);
					else
						Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// Called when loading the Application instance for the first time.
		/// </summary>
		/// <param name="context"></param>
		internal void OnLoad(WisejContext context)
		{
			LoadControlTranslations();
		}

		/// <summary>
		/// Called when the session has been reloaded and synced by the client.
		/// </summary>
		/// <param name="context"></param>
		internal void OnReload(WisejContext context)
		{
			LoadControlTranslations();
			// The session has been restored, so any session timeout prompt still open is closed.
			OpenWindows?[typeof(SessionTimeoutForm).FullName]?.Close(CloseReason.None);
		}

		/// <summary>
		/// Loads the known labels.
		/// </summary>
		private void LoadControlTranslations()
		{
			string resourceKey = null;
			string text = null;
			foreach (var resource in KnownLabels)
			{
				// The first character of each known label is dropped to form the translation key,
				// so "$Ok" is stored as "Ok".
				resourceKey = resource.Substring(1);
				// Call GetResourceString() first, as this will perform a safe lookup
				// in the resources to see if "resourceKey" is really there.
				text = GetResourceString(resource) ?? SR.GetString(resource);
				if (!string.IsNullOrEmpty(text))
				{
					AddTranslationInternal(resourceKey, text);
				}
			}
		}

		#endregion

		#region Property values

		/// <summary>
		/// Gets a flag indicating that the application has been changed
		/// and must save itself.
		/// </summary>
		internal bool IsDirty
		{
			get => _isDirty;
			set => _isDirty = value;
		}

		/// <summary>
		/// Gets or sets the sequence number of the current instance of the current session.
		/// </summary>
		internal int InstanceId { get; set; }

		#endregion

		#region Singleton code

		/// <summary>
		/// Get or create a singleton object specific to the current session.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="reference"></param>
		/// <param name="builder"></param>
		/// <returns></returns>
		public static T GetInstance<T>(ref SessionReference<T> reference, Func<T> builder = null) where T : class
		{
			var session = Wisej.Core.Session.Current;

			// ensure it's a valid session reference.
			var id = session?.ResourceId;
			if (RuntimeMode && string.IsNullOrEmpty(id))
				throw new ApplicationException(SR.GetString("InvalidSession"));

			// ensure that the owning object of the reference is the current session.
			if (reference != null && reference.Instance != null && reference.Id == id &&
				reference.Instance.TryGetTarget(out var instance))
				return instance;

			var app = TheApp;

			if (app._singletons == null)
				lock (app)
					if (app._singletons == null)
						app._singletons = new Dictionary<Type, object>(32);

			// Hold the app lock to prevent recursive calls to a given T, which will cause deadlocks.
			var singletons = app._singletons;
			lock (singletons)
			{
				var type = typeof(T);
				if (singletons.TryGetValue(type, out var ret))
					return (T)ret;

				// Without a builder, T needs a public parameterless constructor, or Activator
				// throws.
				instance = builder != null ? builder() : Activator.CreateInstance<T>();
				singletons[type] = instance;

				// The caller's reference is replaced with a weak reference tagged with the session
				// id, so the dictionary, not the reference, keeps the instance alive.
				reference = new SessionReference<T>() { Id = id, Instance = new WeakReference<T>(instance) };

				return instance;
			}
		}

		/// <summary>
		/// Set the singleton for the specific type.
		/// T must match the requested instance type.
		/// </summary>
		/// <param name="instance"></param>
		public static void SetInstance<T>(ref SessionReference<T> reference, T instance) where T : class
		{
			var session = Wisej.Core.Session.Current;

			// ensure it's a valid session reference.
			var id = session?.ResourceId;
			if (RuntimeMode && string.IsNullOrEmpty(id))
				throw new ApplicationException(SR.GetString("InvalidSession"));

			var app = TheApp;

			if (app._singletons == null)
				lock (app)
					if (app._singletons == null)
						app._singletons = new Dictionary<Type, object>(32);

			var type = typeof(T);

			// Hold the app lock to prevent recursive calls to a given T, which will cause deadlocks.
			var singletons = app._singletons;
			lock (singletons)
			{
				singletons[type] = instance;
				// A reference created for another session is replaced rather than updated, so it
				// never points at this session's instance under the old id.
				if (reference == null || reference.Id != id)
					reference = new SessionReference<T>() { Id = id, Instance = new WeakReference<T>(instance) };
				else
					reference.Instance = new WeakReference<T>(instance);
			}
		}

		#endregion

		#region Session state

		/// <summary>
		/// Gets a value indicating that the session has been terminated.
		/// </summary>
		internal static bool Terminated => TheApp._terminated;

		/// <summary>
		/// Gets a value indicating that the session has expired.
		/// </summary>
		internal static bool Expired => TheApp._expired;

		/// <summary>
		/// Gets or sets a value indicating that there are pending downloads.
		/// </summary>
		static bool HasPendingDownloads
		{
			get => TheApp._hasPendingDownloads;
			set
			{
				var app = TheApp;
				// Only the first set in a cycle posts a reset. The value given is ignored, and the
				// flag returns to false when the posted action runs.
				if (!app._hasPendingDownloads)
				{
					app._hasPendingDownloads = true;
					Post(() => app._hasPendingDownloads = false);
				}
			}
		}

		#endregion

		#region Application Events

		/// <summary>
		/// Called when the client connects to the server for the first time.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="message"></param>
		internal static void Load(WisejContext context, dynamic message)
		{
			var session = Wisej.Core.Session.Current ?? throw new ApplicationException(SR.GetString("InvalidSession"));

			// resolve the real application folder only once, for the lifetime of the application.
			_startupPath = _startupPath ?? context.MapPath("");

			// create the application instance.
			var app = CreateApplication();
			// The session must own the app before the resolve steps and the TheApp calls below
			// run.
			session.TheApp = app;

			// store the session in the application.
			app._session = session;

			var configuration = context.Configuration;

			// resolve the main method.
			app.ResolveMainMethod(configuration);

			// resolve the main window type.
			app.ResolveMainWindowType(configuration);

			// set local variables.
			app._uri = context.Uri;
			app._startupUri = context.Uri;
			app._args = context.QueryString;
			app._clientId = message.clientId;
			app._title = app._title ?? message.title;
			app._hash = message.hash ?? string.Empty;
			app._serverVars = context.ServerVariables;
			app._browser = new ClientBrowser(context);
			app._cookies = new CookieCollection(context.Cookies);
			app._dropDuplicateClicks = configuration.DropDuplicateClicks;
			app._theme = ClientTheme.GetInstance(configuration.ThemeName)
				.ApplyThemeMixins(false);

			// remove the session id from the arguments.
			app._args.Remove("sid");

			app._browser.Update(message);
			// The browser must be updated from the message first, so the culture and features read
			// below reflect the client.
			app._culture = app._browser.CultureInfo;
			app._rightToLeft = configuration.IsRightToLeft ?? app._culture.TextInfo.IsRightToLeft;
			// "auto" or empty means the culture follows the browser and was not fixed by
			// configuration.
			app._cultureSet = configuration.Culture != "auto" && !string.IsNullOrEmpty(configuration.Culture);
			app._rightToLeftSet = configuration.RightToLeft != "auto" && !string.IsNullOrEmpty(configuration.RightToLeft);

			// client supports web socket connections.
			context.SupportsWebSocket = app._browser.Features.webSocket ?? false;

			// register with the client manager.
			_clients.Add(app._clientId, app._browser);

			// setup the thread culture.
			app.UpdateThreadCulture();

			// check license.
			app.CheckServerLicense(context);

			// give the app a chance for initialization.
			app.OnLoad(context);

			configuration.Validate();
		}

		/// <summary>
		/// Called to start the application.
		/// </summary>
		internal static void Start()
		{
			var app = TheApp;

			// create the main window, if any.
			if (app.MainWindowType != null)
			{
				var window = (IWisejWindow)Activator.CreateInstance(app.MainWindowType);
				window.Show();
			}

			try
			{
				app.UpdateThreadCulture();
				app.UpdateResponsiveProfile();

				// call the main method with (string[])args.
				if (app.MainMethod != null)
				{
					var parameters = app.MainMethod.GetParameters();
					// Main methods without parameters are called with no arguments. Otherwise the
					// query string arguments are passed as the single argument.
					if (parameters.Count() == 0)
						app.MainMethod.Invoke(null, new object[] { });
					else
						app.MainMethod.Invoke(null, new object[] { app._args });
				}

				RaiseApplicationStart();
			}
			catch (TargetInvocationException ex)
			{
				// Rethrows the exception raised inside the main method with its original stack,
				// instead of the reflection wrapper.
				ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
			}
		}

		#endregion
	}
}
