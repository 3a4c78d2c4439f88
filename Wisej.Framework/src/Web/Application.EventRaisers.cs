using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the Wisej application.
	/// </summary>
	public sealed partial class Application : IWisejComponent, IWisejSynchronized
	{
		#region Static Methods
		/// <summary>
		/// Reloads the session by reconnecting to a new instance of the back-end process.
		/// </summary>
		/// <param name="context">The request context.</param>
		/// <param name="message">The reload message sent by the client.</param>
		static internal void Reload(WisejContext context, dynamic message)
		{
			// Reload rebinds the existing session app to the new request: URI, query string,
			// server variables and cookies all come from the new context.
			Application app = TheApp;
			app._uri = context.Uri;
			app._args = context.QueryString;
			// A title already set on the server wins; the client's title is used only while none
			// has been set.
			app._title = app._title ?? message.title;
			// A missing hash becomes an empty string, so _hash is never null after a reload.
			app._hash = message.hash ?? string.Empty;
			app._serverVars = context.ServerVariables;
			app._cookies = new CookieCollection(context.Cookies);

			// clear the query string sid, if any.
			app._args.Remove("sid");

			app._browser.Update(message);
			// Web sockets are enabled only when the browser reports the feature; a missing value
			// counts as unsupported.
			context.SupportsWebSocket = app._browser.Features.webSocket ?? false;
			// Runs after the browser update so the title, icon, loader and console calls go to the
			// reloaded client.
			app.UpdateAppState();

			// Both flags are reset on every reload so Refresh raises the change events only for
			// changes detected by this reload.
			app._cultureChanged = false;
			app._rightToLeftChanged = false;

			// The browser culture is applied only when the code has not set a culture explicitly.
			if (!app._cultureSet)
				app._cultureChanged = app.SetCurrentCulture(app._browser.CultureInfo);

			if (!app._rightToLeftSet)
			{
				// Configuration.IsRightToLeft is null by default, when it's not set by the developer
				// then we use the client's culture info to determine the direction.
				app._rightToLeftChanged = app.SetRightToLeft(Configuration.IsRightToLeft ?? app._culture.TextInfo.IsRightToLeft);
			}

			// The license check runs before OnReload, so derived handlers see a session that has
			// already been checked.
			app.CheckServerLicense(context);

			// allow derivate classes to handle the reload.
			app.OnReload(context);
		}

		/// <summary>
		/// The title falls back in order: explicit title, then the main page text, then the desktop
		/// text; if all are null, no title call is made.
		/// </summary>
		private void UpdateAppState()
		{
			// we add App.Text only (from Application.Desktop.Text)
			// to the document.title because there can be 
			// multiple Desktops in the same App.

			if (this._title != null)
			{
				Call("setTitle", _title);
			}
			else
			{
				if (this._mainPage != null)
					Call("setTitle", this._mainPage.Text);
				else if (this._desktop != null)
					Call("setTitle", this._desktop.Text);
			}

			// A favicon source takes precedence over the icon image; the image is sent inline as
			// base64.
			if (this._favIconSource != null)
			{
				Call("setFavIcon", this._favIconSource);
			}
			else if (this._favIcon != null)
			{
				Call("setFavIcon", ResourceManager.GetImageBase64(this._favIcon));
			}

			if (this._showLoader)
			{
				Call("showLoader", true);
			}
			if (this._showConsole)
			{
				Call("showConsole", true);
			}
		}

		internal static void Refresh()
		{
			var app = TheApp;

			// Both finally blocks make sure the components are refreshed and ApplicationRefresh
			// fires even if a profile or change handler throws.
			try
			{
				// updates the active responsive profile.
				app.UpdateResponsiveProfile();

				// fire the events before refreshing the components.
				// because triggers might add new widows to the app.
				if (app._cultureChanged)
					RaiseCultureChanged();

				if (app._rightToLeftChanged)
					RaiseRightToLeftChanged();
			}
			finally
			{
				try
				{
					// Refreshes after the culture and direction events, so windows created by
					// those handlers are included.
					ComponentManager.RefreshAll(true);
				}
				finally
				{
					RaiseApplicationRefresh();
				}
			}
		}

		private void CloseAllWindows(CloseReason reason)
		{
			// close all the open windows.
			if (this._openWindows != null)
			{
				// The list is copied and detached before any window closes, so a Close that
				// touches the open windows list cannot alter the sequence being enumerated.
				var mw = this._openWindows.ToArray<IWisejWindow>();

				this._openWindows.Clear();
				this._openWindows = null;

				// close them in reverse order in case one is the parent of another.
				Array.Reverse(mw);

				foreach (IWisejWindow window in mw)
				{
					if (window == null)
						continue;
					try
					{
						// A failure in one window's Close is swallowed so the remaining windows
						// are still closed.
						window.Close(reason);
					}
					catch { }
				}
			}
		}

		private static void AddWeakHandler(string name, Delegate handler)
		{
			TheApp.WeakEvents.AddHandler(name, handler);
		}

		private static void RemoveWeakHandler(string name, Delegate handler)
		{
			TheApp.WeakEvents.RemoveHandler(name, handler);
		}

		internal static void RaiseApplicationStart()
		{
			// All application-wide events are dispatched through the weak event table with a null
			// sender.
			TheApp.WeakEvents.Raise("ApplicationStart", null, EventArgs.Empty);
		}

		internal static void RaiseApplicationRefresh()
		{
			TheApp.WeakEvents.Raise("ApplicationRefresh", null, EventArgs.Empty);
		}

		internal static void RaiseApplicationExit()
		{
			var app = TheApp;

			// Download callbacks are removed before ApplicationExit fires.
			RemoveDownloadCallbacks(app);

			app.WeakEvents.Raise("ApplicationExit", null, EventArgs.Empty);
		}

		internal static void RaiseIdle()
		{
			var app = TheApp;
			// Idle is suppressed once the app is terminated.
			if (!app._terminated)
				app.WeakEvents.Raise("Idle", null, EventArgs.Empty);
		}

		internal static void RaiseEnterThreadModal()
		{
			// A thread entering a modal wait stops counting as an active request;
			// RaiseLeaveThreadModal restores the count, so the two must stay paired.
			Interlocked.Decrement(ref _concurrentCount);

			var app = TheApp;
			app.ResetSharedPointerKeyboardInfo();
			app.WeakEvents.Raise("EnterThreadModal", null, EventArgs.Empty);
		}

		internal static void RaiseLeaveThreadModal()
		{
			// Mirrors the decrement in RaiseEnterThreadModal so the count matches the Begin/End
			// request pairs again.
			Interlocked.Increment(ref _concurrentCount);

			var app = TheApp;
			app.ResetSharedPointerKeyboardInfo();
			app.WeakEvents.Raise("LeaveThreadModal", null, EventArgs.Empty);
		}

		/// <summary>
		/// Returns false for a null exception, for a missing or disposed session, or when no
		/// handler is attached; otherwise it returns the result of the handler dispatch.
		/// </summary>
		internal static bool RaiseThreadException(Exception exception)
		{
			if (exception == null)
				return false;

			var session = Wisej.Core.Session.Current;
			if (session == null || session.IsDisposed)
				return false;

			try
			{
				Application app = TheApp;
				// Checking for a handler first avoids creating event args that nobody would
				// receive.
				if (app.WeakEvents.HasHandler("ThreadException"))
				{
					ThreadExceptionEventArgs args = new ThreadExceptionEventArgs(exception);
					return app.WeakEvents.Raise("ThreadException", null, args);
				}
			}
			finally
			{
				// since we are in an Application.ThreadException handler, there is no "Monitor.Exit" call
				// to unlock the session.
				if (IWisejSynchronizedImplementation.IsLocked(session))
					IWisejSynchronizedImplementation.Unlock(session);
			}
			return false;
		}

		internal static void RaiseThreadBegin()
		{
			ImpersonateBegin();

			ThreadBegin?.Invoke(null, EventArgs.Empty);
		}

		internal static void RaiseThreadEnd()
		{
			ImpersonateEnd();

			ThreadEnd?.Invoke(null, EventArgs.Empty);
		}

		private static void ImpersonateBegin()
		{
			// The Impersonate setting is read once and cached; null means it has not been read
			// yet.
			if (_impersonationEnabled == null)
				_impersonationEnabled = Configuration?.Impersonate;

			if (_impersonationEnabled == true)
				RaiseImpersonationBegin();
		}

		private static void ImpersonateEnd()
		{
			// No begin check is repeated here, so End is raised only if the cached setting enabled
			// Begin.
			if (_impersonationEnabled == true)
				RaiseImpersonationEnd();
		}

		private static bool RaiseImpersonationBegin()
		{
			HandledEventArgs args = new HandledEventArgs();
			ImpersonationBegin?.Invoke(null, args);
			return args.Handled;
		}

		private static bool RaiseImpersonationEnd()
		{
			HandledEventArgs args = new HandledEventArgs();
			ImpersonationEnd?.Invoke(null, args);
			return args.Handled;
		}

		internal static void RaiseLicenseError(string error)
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("LicenseError"))
			{
				LicenseErrorEventArgs args = new LicenseErrorEventArgs(error);
				app.WeakEvents.Raise("LicenseError", null, args);
			}
		}

		internal static bool RaiseSessionTimeout()
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("SessionTimeout"))
			{
				HandledEventArgs args = new HandledEventArgs();
				app.WeakEvents.Raise("SessionTimeout", null, args);
				// Handled stays false when no handler sets it, which makes OnSessionTimeout show
				// the default form.
				return args.Handled;
			}

			return false;
		}

		/// <summary>
		/// Notifies the listeners that a request has begun.
		/// </summary>
		internal static void RaiseBeginRequest(RequestType type)
		{
			// The wait happens before the increment, so a request that is held back is not counted
			// as running.
			WaitIfTooManyRequests();

			Interlocked.Increment(ref _concurrentCount);

			TheApp.WeakEvents.Raise("BeginRequest", null, new RequestEventArgs(type));
		}

		/// <summary>
		/// Notifies the listeners that a request has ended.
		/// </summary>
		internal static void RaiseEndRequest(RequestType type)
		{
			// Must pair with the increment in RaiseBeginRequest, or the concurrent request count
			// drifts.
			Interlocked.Decrement(ref _concurrentCount);

			TheApp.WeakEvents.Raise("EndRequest", null, new RequestEventArgs(type));
		}

		internal static void RaiseThemeChanged()
		{
			// refreshes all the components immediately to
			// give us a chance to capture their layouts.
			ComponentManager.RefreshAll(false);
			// Runs after the immediate refresh so auto-sized controls measure against the new
			// theme.
			UpdateAllAutoSizeComponents();

			// notify listeners.
			TheApp.WeakEvents.Raise("ThemeChanged", null, EventArgs.Empty);
		}

		private static void UpdateAllAutoSizeComponents()
		{
			// find all the top-level container controls.
			var containers = Application.FindComponents(c => c.IsTopLevel && c is ContainerControl);

			// find all the components with AutoSize = true.
			var components = Application.FindComponents(c => c is Control control && control.AutoSize == true);

			// When there are no auto-size controls, the containers are never suspended.
			if (components.Count > 0)
			{
				try
				{
					// Layout is suspended on every top-level container so each PerformLayout does
					// not cascade; the resume is in finally so a throwing layout cannot leave
					// containers suspended.
					foreach (ContainerControl container in containers)
					{
						container.SuspendAllLayout(container);
					}

					foreach (IWisejComponent component in components)
					{
						((Control)component).PerformLayout();
					}
				}
				finally
				{
					foreach (ContainerControl container in containers)
					{
						container.ResumeAllLayout(container, true);
					}
				}
			}
		}

		internal static void RaiseResponsiveProfileChanged(ClientProfile oldValue, ClientProfile newValue)
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("ResponsiveProfileChanged"))
			{
				ResponsiveProfileChangedEventArgs args = new ResponsiveProfileChangedEventArgs(oldValue, newValue);
				app.WeakEvents.Raise("ResponsiveProfileChanged", null, args);
			}
		}

		internal static void RaiseBrowserSizeChanged()
		{
			TheApp.WeakEvents.Raise("BrowserSizeChanged", null, EventArgs.Empty);
		}

		internal static void RaiseBrowserTabActivated()
		{
			TheApp.WeakEvents.Raise("BrowserTabActivated", null, EventArgs.Empty);
		}

		internal static void RaiseBrowserTabDeactivated()
		{
			TheApp.WeakEvents.Raise("BrowserTabDeactivated", null, EventArgs.Empty);
		}

		internal static void RaiseHashChanged(string hash)
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("HashChanged"))
			{
				HashChangedEventArgs args = new HashChangedEventArgs(hash);
				app.WeakEvents.Raise("HashChanged", null, args);
			}
		}

		/// <summary>
		/// Raises the CultureChanged event.
		/// </summary>
		internal static void RaiseCultureChanged()
		{
			TheApp.WeakEvents.Raise("CultureChanged", null, EventArgs.Empty);
		}

		/// <summary>
		/// Raises the RightToLeftChanged event.
		/// </summary>
		internal static void RaiseRightToLeftChanged()
		{
			TheApp.WeakEvents.Raise("RightToLeftChanged", null, EventArgs.Empty);
		}

		/// <summary>
		/// Notifies the listeners that the <see cref="Application.ActiveWindow"/> 
		/// has changed to <paramref name="window"/> (which can be <b>null</b>).
		/// </summary>
		/// <param name="window">The new active window or <b>null</b>.</param>
		internal static void RaiseActiveWindowChanged(Control window)
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("ActiveWindowChanged"))
			{
				ControlEventArgs args = new ControlEventArgs(window);
				// The sender is the value currently held in _activeWindow; the args carry the
				// window passed in.
				app.WeakEvents.Raise("ActiveWindowChanged", app._activeWindow, args);
			}
		}

		/// <summary>
		/// Notifies the listeners that the <see cref="Application.FocusedControl"/> 
		/// has changed to <paramref name="control"/> (which can be <b>null</b>).
		/// </summary>
		/// <param name="control">The new focused control or <b>null</b>.</param>
		internal static void RaiseFocusedControlChanged(Control control)
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("FocusedControlChanged"))
			{
				ControlEventArgs args = new ControlEventArgs(control);
				app.WeakEvents.Raise("FocusedControlChanged", app._focusedControl, args);
			}
		}

		/// <summary>
		/// Raises the BeforeInstallPrompt event.
		/// </summary>
		internal static void RaiseBeforeInstallPrompt()
		{
			var app = TheApp;
			if (app.WeakEvents.HasHandler("BeforeInstallPrompt"))
			{
				app.WeakEvents.Raise("BeforeInstallPrompt", null, EventArgs.Empty);
			}
		}

		#endregion

		#region Class Methods

		internal static bool OnThreadException(Exception ex)
		{
			return RaiseThreadException(ex);
		}

		internal static void OnSessionTimeout()
		{
			if (RaiseSessionTimeout() == false)
			{
				// if user didn't handle the event we
				// notify the user by opening an
				// error dialog.
				var windows = OpenWindows;
				// At most one timeout form is shown at a time; when OpenWindows is null, no form
				// is shown.
				if (windows != null && windows[typeof(SessionTimeoutForm).FullName] == null)
				{
					SessionTimeoutForm form = new SessionTimeoutForm();
					form.Show();
				}
			}
		}

		internal static bool IsCriticalException(Exception ex)
		{
			// These exception types are classed as critical; every other type, including
			// subclasses of none of these, returns false.
			if (ex is NullReferenceException ||
				ex is StackOverflowException ||
				ex is OutOfMemoryException ||
				ex is System.Threading.ThreadAbortException ||
				ex is IndexOutOfRangeException ||
				ex is AccessViolationException ||
				ex is System.Security.SecurityException)
				return true;

			return false;
		}
		#endregion

		#region Translations

		/// <summary>
		/// Adds a translation to the global table of string translations used by the <see cref="Wisej.Web.Translator"/>.
		/// </summary>
		/// <param name="text">Original string.</param>
		/// <param name="translation">Translated string.</param>
		/// <remarks>
		/// The translation table is sent to the client with each request and associates "text" with "translation" for each string translated on the server.
		/// </remarks>
		public static void AddTranslation(string text, string translation)
		{
			// App isn't initialized yet when attribute translations are in the Form constructor, etc.
			TheApp?.AddTranslationInternal(text, translation);
		}

		/// <summary>
		/// Adds a translation to the translation table for the current session.
		/// </summary>
		/// <param name="text">Original string.</param>
		/// <param name="translation">Translated string.</param>
		internal void AddTranslationInternal(string text, string translation)
		{
			// Translations can be added from any thread, so the table is created and written under
			// the app lock; the changed flag marks it to be sent to the client.
			IWisejSynchronizedImplementation.Lock(this, () =>
			{
				if (this._translations == null)
					this._translations = new Dictionary<string, string>();

				this._translationsChanged = true;
				// The indexer overwrites, so a duplicate text keeps the last translation.
				this._translations[text] = translation;
			});
		}

		#endregion

		#region App Configuration (Impersonate)

		internal static System.Reflection.Assembly GetMainAssembly()
		{
			var app = TheApp;
			// The startup method's assembly takes precedence over the main window's assembly.
			if (app.MainMethod != null)
				return app.MainMethod.DeclaringType.Assembly;

			if (app.MainWindowType != null)
				return app.MainWindowType.Assembly;

			return null;
		}

		internal static System.Reflection.Assembly GetMainAssembly(Configuration configuration)
		{
			var app = TheApp;

			// Any resolution error, including the not-found exceptions, is swallowed here and the
			// result is null.
			try
			{
				app.ResolveMainMethod(configuration);
				app.ResolveMainWindowType(configuration);

				if (app.MainMethod != null)
					return app.MainMethod.DeclaringType.Assembly;

				if (app.MainWindowType != null)
					return app.MainWindowType.Assembly;
			}
			catch { }

			return null;
		}

		/// <summary>
		/// Creates a new server-side app instance.
		/// </summary>
		/// <returns></returns>
		private static Application CreateApplication()
		{
			return new Application();
		}

		private void ResolveMainWindowType(Configuration configuration)
		{
			// Double-checked: the unlocked test skips the lock once resolved, and the locked test
			// stops a second thread from resolving again.
			if (this.MainWindowType == null)
			{
				lock (this)
				{
					if (this.MainWindowType == null)
					{
						System.Reflection.Assembly assembly = null;
						string assemblyName = null;
						var mainWindow = configuration.MainWindow;

						if (string.IsNullOrEmpty(mainWindow))
							return;

						var typeName = mainWindow;

						// find the main window type name.
						int index = mainWindow.IndexOf(',');
						// "MyApp.MainPage, MyApp" gives type "MyApp.MainPage" and assembly
						// "MyApp"; Assembly.Load is tried first, then LoadFrom("MyApp.dll").
						if (index > -1)
						{
							assemblyName = mainWindow.Substring(index + 1).Trim();
							typeName = mainWindow.Substring(0, index).Trim();
							try { assembly = System.Reflection.Assembly.Load(assemblyName); } catch { }
							if (assembly == null)
								try { assembly = System.Reflection.Assembly.LoadFrom(assemblyName + ".dll"); } catch { }
						}

						// The full string is tried with Type.GetType first; the loaded assembly is
						// only a fallback.
						var declaringType = Type.GetType(mainWindow) ?? assembly?.GetType(typeName);
						if (declaringType != null)
						{
							// make sure the class implements IWisejWindow.
							if (declaringType.GetInterface("IWisejWindow") == null)
								throw new ApplicationException(SR.GetString("MainWindowIsNotValid", mainWindow, System.IO.Path.GetFileName(configuration.FilePath)));

							// make sure it has a public empty constructor.
							if (declaringType.GetConstructor(new Type[] { }) != null)
							{
								this.MainWindowType = declaringType;

								try
								{
									// The static constructor is run eagerly; its failure is logged
									// and does not stop resolution.
									System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(declaringType.TypeHandle);
								}
								catch (Exception ex)
								{
									LogManager.Log(ex);
								}
							}
						}

						if (this.MainWindowType == null)
							throw new ApplicationException(SR.GetString("MainWindowNotFound", mainWindow, System.IO.Path.GetFileName(configuration.FilePath)));

					}
				}
			}
		}

		internal Type MainWindowType { get; set; }

		private void ResolveMainMethod(Configuration configuration)
		{
			if (this.MainMethod == null)
			{
				lock (this)
				{
					if (this.MainMethod == null)
					{
						System.Reflection.Assembly assembly = null;
						string assemblyName = null, methodName = null, className = null;
						var startUp = configuration.StartUp;

						if (string.IsNullOrEmpty(startUp))
							return;

						// find the startup method name.
						int index = startUp.IndexOf(',');
						// "MyApp.Program.Main, MyApp" gives class "MyApp.Program", method "Main",
						// assembly "MyApp"; without a comma or a dot, methodName stays null and
						// the not-found error is thrown.
						if (index > -1)
						{
							assemblyName = startUp.Substring(index + 1).Trim();
							className = startUp.Substring(0, index).Trim();
							index = className.LastIndexOf('.');
							if (index > -1)
							{
								methodName = className.Substring(index + 1);
								className = className.Substring(0, index);
							}
							try { assembly = System.Reflection.Assembly.Load(assemblyName); } catch { }
							if (assembly == null)
								try { assembly = System.Reflection.Assembly.LoadFrom(assemblyName + ".dll"); } catch { }
						}

						if (methodName != null && className != null)
						{
							var declaringType = Type.GetType($"{className},{assemblyName}") ?? assembly?.GetType(className);
							if (declaringType != null)
							{
								MethodInfo startupMethod = null;
								MethodInfo[] methods = declaringType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
								// A one-parameter overload wins and ends the search; a
								// parameterless one is kept only until such an overload appears;
								// overloads with two or more parameters are ignored.
								foreach (var method in methods)
								{
									if (method.Name == methodName)
									{
										int pcount = method.GetParameters().Count();
										if (pcount == 0)
										{
											startupMethod = method;
										}
										else if (pcount == 1)
										{
											startupMethod = method;
											break;
										}
									}
								}

								// Static methods of any visibility qualify, because the search
								// includes NonPublic.
								this.MainMethod = startupMethod;
								if (startupMethod != null)
								{
									try
									{
										System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(declaringType.TypeHandle);
									}
									catch (Exception ex)
									{
										LogManager.Log(ex);
									}
								}
							}
						}

						if (this.MainMethod == null)
							throw new ApplicationException(SR.GetString("StartupNotFound", startUp, System.IO.Path.GetFileName(configuration.FilePath)));
					}
				}
			}
		}
		#endregion

		#region Application ResourceManager

		internal static string GetResourceString(string name)
		{
			try
			{
				var resmgr = GetResManager();
				var text = resmgr?.GetString(name);
				// An empty resource string is treated the same as a missing one and yields null.
				if (!string.IsNullOrEmpty(text))
					return text;
			}
			catch { }

			return null;
		}

		/// <summary>
		/// Loads the resources from the assembly that contains the startup method or the main window of this session.
		/// </summary>
		/// <returns></returns>
		private static System.Resources.ResourceManager GetResManager()
		{
			// The not-found flag is set before the lock, so only the first caller searches; it is
			// cleared again only when a resource is found.
			if (_resManager == null && _resManagerNotFound == false)
			{
				_resManagerNotFound = true;
				lock (typeof(Application))
				{
					if (_resManager == null)
					{
						var app = Application.TheApp;
						var type = app.MainMethod?.DeclaringType ?? app.MainWindowType;

						if (type != null)
						{
							var resNames = type.Assembly.GetManifestResourceNames();
							// The order of RES_NAMES sets the priority; for namespace "MyApp" and
							// name "Resources", the lookup is "MyApp.Resources.resources".
							foreach (string resName in RES_NAMES)
							{
								var fullResName = $"{type.Namespace}.{resName}.resources";
								if (Array.IndexOf(resNames, fullResName) > -1)
								{
									_resManagerNotFound = false;
									_resManager = new System.Resources.ResourceManager($"{type.Namespace}.{resName}", type.Assembly);
									break;
								}
							}
						}
					}
				}
			}

			return _resManager;
		}

		internal static bool GetAppSwitch(string name, bool defaultValue)
		{
			bool value;
			// A switch that was never defined returns the caller's default.
			if (AppContext.TryGetSwitch(name, out value) == false)
				return defaultValue;
			return value;
		}
		#endregion

		#region IWisejComponent Members

		internal void Update()
		{
			// Forces the next update to resend the active window and the focused control along
			// with the rest of the state.
			this.IsDirty = true;
			this._activeWindowChanged = true;
			this._focusedControlChanged = true;
		}

		/// <summary>
		/// Updates the <see cref="ActiveProfile"/> based on the current client size.
		/// </summary>
		private void UpdateResponsiveProfile()
		{
			var profile = (ClientProfile)null;
			var browser = Browser;
			if (browser != null)
			{
				var size = browser.Size;
				var screenSize = browser.ScreenSize;
				var device = browser.Device;
				var userAgent = this._serverVars["HTTP_USER_AGENT"];

				var profiles = browser.Profiles;
				if (profiles != null)
				{
					// The first matching profile wins; if none matches, ActiveProfile becomes
					// null; if there is no profile list, ActiveProfile is left unchanged.
					foreach (ClientProfile sro in profiles)
					{
						if (sro.Match(device, userAgent, size, screenSize))
						{
							profile = sro;
							break;
						}
					}

					ActiveProfile = profile;
				}
			}
		}

		private void ProcessTabFocusWebEvent(WisejEventArgs e)
		{
			var session = (Wisej.Core.Session)((IWisejComponent)this).Session;
			// With "local" storage, tabs share one session, so a tab whose page id no longer
			// matches must reload instead of taking over.
			if (session != null && session.Configuration.SessionStorage == "local")
			{
				// we do this check only when using "localStorage" for the session
				// because multiple tabs in the same session/browser use the
				// same storage. With "sessionStorage" each tab is independent
				// and no other validation needs to be done.
				var pageId = (int)(e.Parameters.pageId ?? 0);
				if (session.PageId != pageId)
				{
					// the server detected a change in the pageId.
					// it needs to be changed by this tab.
					Call("reload");
					// A reloading tab skips the cookie refresh and the activation event.
					return;
				}
			}

			// update the web socket with the latest authentication cookie.
			var context = ResponseManager.Current?.Context;
			// Both focus and blur push the latest authentication cookie to the web socket before
			// the event is raised.
			context?.UpdateWebSocketAuthentication();

			// notify the app.
			RaiseBrowserTabActivated();
		}

		private void ProcessTabBlurWebEvent(WisejEventArgs e)
		{
			var context = ResponseManager.Current?.Context;
			context?.UpdateWebSocketAuthentication();
			RaiseBrowserTabDeactivated();
		}

		#endregion
	}
}
