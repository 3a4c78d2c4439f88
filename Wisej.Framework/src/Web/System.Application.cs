using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Wisej.Base;
using Wisej.Core;
using Wisej.License;
using Wisej.Services;

namespace Wisej.Web
{
    /// <summary>
    /// Main application object retaining global and session information.
    /// </summary>
    [ApiCategory("General")]
    [Platform(PlatformProvider.QXDesktop)]
    public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
    {
        private static int _concurrentCount;
        /// <summary>
        /// Per-instance handler list; handlers are held weakly so that subscribing does not by
        /// itself keep the subscriber alive.
        /// </summary>
        private readonly WeakEventHandlerList WeakEvents = new();

        private object _syncLock = new();

        internal Application()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static event System.EventHandler ThreadBegin;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static event System.EventHandler ThreadEnd;

        public static event System.ComponentModel.HandledEventHandler ImpersonationBegin;

        public static event System.ComponentModel.HandledEventHandler ImpersonationEnd;

        /// <summary>
        /// Raised when the application starts.
        /// </summary>
        public static event System.EventHandler ApplicationStart
        {
            add
            {
                // Subscriptions go through the weak handler list under this name; adding and
                // removing must use the same name string.
                AddWeakHandler("ApplicationStart", value);
            }
            remove
            {
                RemoveWeakHandler("ApplicationStart", value);
            }
        }

        /// <summary>
        /// Raised when the application is terminating.
        /// </summary>
        public static event System.EventHandler ApplicationExit
        {
            add
            {
                AddWeakHandler("ApplicationExit", value);
            }
            remove
            {
                RemoveWeakHandler("ApplicationExit", value);
            }
        }

        /// <summary>
        /// Raised when the application is refreshed.
        /// </summary>
        public static event System.EventHandler ApplicationRefresh
        {
            add
            {
                AddWeakHandler("ApplicationRefresh", value);
            }
            remove
            {
                RemoveWeakHandler("ApplicationRefresh", value);
            }
        }

        /// <summary>
        /// Raised when the application becomes idle.
        /// </summary>
        public static event System.EventHandler Idle
        {
            add
            {
                AddWeakHandler("Idle", value);
            }
            remove
            {
                RemoveWeakHandler("Idle", value);
            }
        }

        /// <summary>
        /// Raised before the thread is entering modality.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static event System.EventHandler EnterThreadModal
        {
            add
            {
                AddWeakHandler("EnterThreadModal", value);
            }
            remove
            {
                RemoveWeakHandler("EnterThreadModal", value);
            }
        }

        /// <summary>
        /// Raised after the thread is leaving modality.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static event System.EventHandler LeaveThreadModal
        {
            add
            {
                AddWeakHandler("LeaveThreadModal", value);
            }
            remove
            {
                RemoveWeakHandler("LeaveThreadModal", value);
            }
        }

        /// <summary>
        /// Raised when an unhandled exception occurs.
        /// </summary>
        public static event System.Threading.ThreadExceptionEventHandler ThreadException
        {
            add
            {
                AddWeakHandler("ThreadException", value);
            }
            remove
            {
                RemoveWeakHandler("ThreadException", value);
            }
        }

        /// <summary>
        /// Raised for license errors.
        /// </summary>
        public static event LicenseErrorEventHandler LicenseError
        {
            add
            {
                AddWeakHandler("LicenseError", value);
            }
            remove
            {
                RemoveWeakHandler("LicenseError", value);
            }
        }

        /// <summary>
        /// Raised when the user session has expired.
        /// </summary>
        public static event System.ComponentModel.HandledEventHandler SessionTimeout
        {
            add
            {
                AddWeakHandler("SessionTimeout", value);
            }
            remove
            {
                RemoveWeakHandler("SessionTimeout", value);
            }

        }

        /// <summary>
        /// Raised at the beginning of each request.
        /// </summary>
        public static event RequestEventHandler BeginRequest
        {
            add
            {
                AddWeakHandler("BeginRequest", value);
            }
            remove
            {
                RemoveWeakHandler("BeginRequest", value);
            }
        }

        /// <summary>
        /// Raised at the end of each request.
        /// </summary>
        public static event RequestEventHandler EndRequest
        {
            add
            {
                AddWeakHandler("EndRequest", value);
            }
            remove
            {
                RemoveWeakHandler("EndRequest", value);
            }
        }

        /// <summary>
        /// Raised when the theme changes.
        /// </summary>
        public static event System.EventHandler ThemeChanged
        {
            add
            {
                AddWeakHandler("ThemeChanged", value);
            }
            remove
            {
                RemoveWeakHandler("ThemeChanged", value);
            }
        }

        /// <summary>
        /// Raised when <see cref="P:ActiveProfile" /> changes.
        /// </summary>
        public static event ResponsiveProfileChangedEventHandler ResponsiveProfileChanged
        {
            add
            {
                AddWeakHandler("ResponsiveProfileChanged", value);
            }
            remove
            {
                RemoveWeakHandler("ResponsiveProfileChanged", value);
            }
        }

        /// <summary>
        /// Raised when the size of the browser changes.
        /// </summary>
        public static event System.EventHandler BrowserSizeChanged
        {
            add
            {
                AddWeakHandler("BrowserSizeChanged", value);
            }
            remove
            {
                RemoveWeakHandler("BrowserSizeChanged", value);
            }
        }

        /// <summary>
        /// Raised when the browser tab is activated.
        /// </summary>
        public static event System.EventHandler BrowserTabActivated
        {
            add
            {
                AddWeakHandler("BrowserTabActivated", value);
            }
            remove
            {
                RemoveWeakHandler("BrowserTabActivated", value);
            }
        }

        /// <summary>
        /// Raised when the browser tab is deactivated.
        /// </summary>
        public static event System.EventHandler BrowserTabDeactivated
        {
            add
            {
                AddWeakHandler("BrowserTabDeactivated", value);
            }
            remove
            {
                RemoveWeakHandler("BrowserTabDeactivated", value);
            }
        }

        /// <summary>
        /// Raised when the <see cref="P:Hash" /> changes.
        /// </summary>
        public static event HashChangedEventHandler HashChanged
        {
            add
            {
                AddWeakHandler("HashChanged", value);
            }
            remove
            {
                RemoveWeakHandler("HashChanged", value);
            }
        }

        /// <summary>
        /// Raised when the <see cref="P:CurrentCulture" /> changes.
        /// </summary>
        public static event System.EventHandler CultureChanged
        {
            add
            {
                AddWeakHandler("CultureChanged", value);
            }
            remove
            {
                RemoveWeakHandler("CultureChanged", value);
            }
        }

        /// <summary>
        /// Raised when the right-to-left setting changes.
        /// </summary>
        public static event System.EventHandler RightToLeftChanged
        {
            add
            {
                AddWeakHandler("RightToLeftChanged", value);
            }
            remove
            {
                RemoveWeakHandler("RightToLeftChanged", value);
            }
        }

        /// <summary>
        /// Raised when the active window changes.
        /// </summary>
        public static event System.EventHandler ActiveWindowChanged
        {
            add
            {
                AddWeakHandler("ActiveWindowChanged", value);
            }
            remove
            {
                RemoveWeakHandler("ActiveWindowChanged", value);
            }
        }

        /// <summary>
        /// Raised when the focused control changes.
        /// </summary>
        public static event System.EventHandler FocusedControlChanged
        {
            add
            {
                AddWeakHandler("FocusedControlChanged", value);
            }
            remove
            {
                RemoveWeakHandler("FocusedControlChanged", value);
            }
        }

        /// <summary>
        /// Occurs when the browser prepares to display the PWA install prompt for the user.
        /// </summary>
        public static event System.EventHandler BeforeInstallPrompt
        {
            add
            {
                AddWeakHandler("BeforeInstallPrompt", value);
            }
            remove
            {
                RemoveWeakHandler("BeforeInstallPrompt", value);
            }
        }

        internal static LicenseInfo CurrentLicense { get; set; }

        /// <summary>
        /// Returns the application instance of the current session, or
        /// the shared instance when there is no current session.
        /// </summary>
        internal static Application TheApp
        {
            get
            {
                var session = Wisej.Core.Session.Current;
                // Falls back to the shared instance when there is no current session or the
                // session has no app, so static members never see a null instance.
                return session?.TheApp ?? SharedApp;
            }
        }

        /// <summary>
        /// Returns the shared singleton for the entire application.
        /// </summary>
        private static Application SharedApp
        {
            get
            {
                // Lazy creation of the designer or no-session fallback; there is no lock, so two
                // threads arriving together can each build an instance and the last assignment
                // wins.
                if (_sharedApp == null)
                {
                    _sharedApp = CreateApplication();
                    // The shared instance gets empty collections so that QueryString, Browser,
                    // Cookies and ServerVariables never return null outside a session.
                    _sharedApp._args = new NameValueCollection();
                    _sharedApp._browser = new ClientBrowser(null);
                    _sharedApp._cookies = new CookieCollection(null);
                    _sharedApp._serverVars = new NameValueCollection();
                }
                return _sharedApp;
            }
        }

        #region Session fields and methods
        private DynamicObject _userData;
        private string _clientId;

        /// <summary>
        /// Returns a session specific object.
        /// </summary>
        public static dynamic Session
        {
            get
            {
                var app = TheApp;
                if (app._userData == null)
                    app._userData = new DynamicObject();

                return app._userData;
            }
        }

        /// <summary>
        /// Returns a count of the concurrent sessions/users currently active in the application.
        /// </summary>
        public static int SessionCount => SessionManager.ActiveSessionCount;

        /// <summary>
        /// Returns a unique session id for the current user.
        /// </summary>
        public static string SessionId
        {
            get
            {
                var session = Wisej.Core.Session.Current;
                return session?.Id;
            }
        }

        /// <summary>
        /// Returns the unique client id for the connected client.
        /// </summary>
        public static string ClientId
        {
            get => TheApp._clientId;
            private set => TheApp._clientId = value;
        }

        /// <summary>
        /// Sets the session timeout in seconds.
        /// </summary>
        /// <remarks>
        /// <para>The minimum timeout is 60 seconds (1 minute).</para>
        /// </remarks>
        /// <param name="seconds">The timeout in seconds</param>
        public static void SetSessionTimeout(int seconds)
        {
            var session = Wisej.Core.Session.Current;

            // With no current session this method does nothing, so a call from a background thread
            // without a session is ignored.
            if (session != null)
            {
                // Negative values are rejected before clamping, so -1 throws instead of silently
                // becoming 60.
                if (seconds < 0)
                    throw new ArgumentOutOfRangeException("seconds", SR.GetString("InvalidLowBoundArgumentEx", "seconds", seconds, 0));

                // Values from 0 to 59 are raised to 60; for example 30 becomes 60 and 600 stays
                // 600.
                seconds = Math.Max(60, seconds);

                SessionManager.SetTimeout(session, seconds);
                // The client expects milliseconds, so 120 seconds are sent as 120000.
                Application.Call("setSessionTimeout", seconds * 1000);
            }
        }

        #endregion

        #region Thread methods

        /// <summary>
        /// Assigns a new id to the current session and updates the client.
        /// </summary>
        public static void RefreshSessionId()
        {
            var session = Wisej.Core.Session.Current;
            if (session == null)
                return;

            var id = session.Id;

            // The new id is assigned here, so the reads of session.Id below see the refreshed
            // value and not the one saved in id.
            SessionManager.RefreshId(session);

            // The response is updated before the client call so that the outgoing data carries the
            // new id.
            ResponseManager.Current.UpdateSessionId(session.Id);

            Application.Call("updateSessionId", session.Id);
        }

        /// <summary>
        /// Returns <c>true</c> is the connection is WebSocket.
        /// </summary>
        public static bool IsWebSocket
        {
            get => ResponseManager.Current?.IsWebSocket ?? false;
        }

        /// <summary>
        /// Returns the current application instance.
        /// </summary>
        public static IWisejComponent Current => TheApp;

        /// <summary>
        /// Returns <c>true</c> if the underlying connection is secure (https).
        /// </summary>
        public static bool IsSecure => ResponseManager.Current?.Context?.IsSecure ?? false;
        #endregion

        #region Security

        private System.Security.Principal.IPrincipal _user;

        /// <summary>
        /// The current session user.
        /// </summary>
        public static System.Security.Principal.IPrincipal User
        {
            get
            {
                // Only a session instance keeps an assigned user; outside runtime mode the request
                // context user is always returned and the setter does nothing.
                if (RuntimeMode)
                {
                    var app = TheApp;
                    // An explicitly assigned user takes precedence over the request context user.
                    if (app._user != null)
                        return app._user;
                }

                return ResponseManager.Current?.Context?.User;
            }
            set
            {
                if (RuntimeMode)
                    TheApp._user = value;
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the user is authenticated.
        /// </summary>
        public static bool IsAuthenticated => User?.Identity?.IsAuthenticated ?? false;

        /// <summary>
        /// The client certificate if we are in mutual-SSL mode.
        /// </summary>
        public static X509Certificate2 ClientCertificate => ResponseManager.Current?.Context?.ClientCertificate;

        #endregion

        #region Configuration

        /// <summary>
        /// Returns the server side configuration.
        /// </summary>
        public static Configuration Configuration => ResponseManager.Current?.Context?.Configuration;

        #endregion

        #region Application state flags

        /// <summary>
        /// Returns <c>true</c> if the session is gone or the application has been terminated.
        /// </summary>
        public static bool IsTerminated => (Wisej.Core.Session.Current?.IsDisposed ?? true) || Terminated;

        /// <summary>
        /// Returns <c>true</c> if the session is gone and the application has expired.
        /// </summary>
        public static bool IsExpired => (Wisej.Core.Session.Current?.IsDisposed ?? true) && Expired;

        /// <summary>
        /// Returns true if Wisej is running in application mode, false
        /// if it's running in designer mode.
        /// </summary>
        public static bool RuntimeMode => TheApp != _sharedApp;
        #endregion

        #region Session properties

        private static ClientPlatform _platform;

        private NameValueCollection _serverVars;

        private ClientBrowser _browser;

        private CookieCollection _cookies;

        /// <summary>
        /// Returns the platform information.
        /// </summary>
        public static ClientPlatform Platform
        {
            get
            {
                if (_platform == null)
                {
                    // Double-checked lock: the second null test stops two threads that both saw
                    // null from each creating a ClientPlatform.
                    lock (typeof(Application))
                    {
                        if (_platform == null)
                            _platform = new ClientPlatform(typeof(Application));
                    }
                }

                return _platform;
            }
        }

        /// <summary>
        /// Returns the <see cref="NameValueCollection" /> for the Web Server variables.
        /// </summary>
        public static NameValueCollection ServerVariables => TheApp._serverVars;

        /// <summary>
        /// Returns the name of the web server.
        /// </summary>
        public static string ServerName => ServerVariables["SERVER_NAME"];

        /// <summary>
        /// Returns the port opened by the web server to receive incoming requests.
        /// </summary>
        public static int ServerPort
        {
            get
            {
                try
                {
                    // Convert.ToInt32 returns 0 for a null value; only a non-numeric string
                    // throws, and that is logged and also gives 0.
                    return Convert.ToInt32(ServerVariables["SERVER_PORT"]);
                }
                catch (Exception ex)
                {
                    LogManager.Log(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the user agent header as sent by the browser.
        /// </summary>
        public static string UserAgent => ServerVariables["HTTP_USER_AGENT"];

        /// <summary>
        /// The user's IP address.
        /// </summary>
        public static string UserHostAddress => ServerVariables["REMOTE_ADDR"];

        /// <summary>
        /// The user's host name.
        /// </summary>
        public static string UserHostName => ServerVariables["REMOTE_HOST"];

        /// <summary>
        /// The list of user's languages as sent by the browser.
        /// </summary>
        public static string[] UserLanguages => ServerVariables["HTTP_ACCEPT_LANGUAGE"]?.Split(new char[] { ',' }) ?? new string[] { };

        #endregion

        #region Client properties

        /// <summary>
        /// Gets or sets the active responsive profile.
        /// </summary>
        public static ClientProfile ActiveProfile
        {
            get => TheApp._activeProfile;
            set
            {
                var app = TheApp;

                // A null assignment means the default profile, so the field is never set to null
                // here.
                value = value ?? ClientProfile.Default;

                if (app._activeProfile == value)
                    return;

                // Profiles with the same name count as unchanged, so no event is raised even when
                // a different instance is assigned.
                if (app._activeProfile != null && app._activeProfile.Name == value.Name)
                    return;

                // The previous profile is kept so handlers receive both the old and the new value.
                var old = app._activeProfile;
                app._activeProfile = value;

                RaiseResponsiveProfileChanged(old, value);
            }
        }

        private ClientProfile _activeProfile = ClientProfile.Default;

        /// <summary>
        /// Returns the information about the client browser.
        /// </summary>
        public static ClientBrowser Browser
        {
            get => TheApp._browser;
        }

        /// <summary>
        /// Returns the <see cref="T:Wisej.Base.CookieCollection" /> sent by
        /// the browser with this request.
        /// </summary>
        public static CookieCollection Cookies => TheApp._cookies;

        /// <summary>
        /// Returns the clients connected to this application.
        /// </summary>
        public static ClientCollection Clients => _clients;

        #endregion

        #region Controls state

        /// <summary>
        /// Manages the creation, execution and collection of commands.
        /// </summary>
        public static CommandManager CommandManager
        {
            get
            {
                var app = TheApp;
                if (app._commandManager == null)
                    app.Lock(() => app._commandManager = new CommandManager());

                return app._commandManager;
            }
        }

        private CommandManager _commandManager;

        /// <summary>
        /// Gets or sets a value indicating whether the client side loader is displayed.
        /// </summary>
        public static bool ShowLoader
        {
            get => ShowLoaderInternal;
            set
            {
                // The client is called only on a real change, and the call comes before the flag
                // is stored.
                if (ShowLoaderInternal != value)
                {
                    Application.Call("showLoader", value);
                    ShowLoaderInternal = value;
                }
            }
        }

        private bool _showLoader = false;

        /// <summary>
        /// Gets or sets the loader flag without updating the client.
        /// </summary>
        internal static bool ShowLoaderInternal
        {
            // Writing here changes only server state; the client loader is not updated.
            get => TheApp._showLoader;
            set => TheApp._showLoader = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the client console is visible.
        /// </summary>
        public static bool ShowConsole
        {
            get => TheApp._showConsole;
            set
            {
                var app = TheApp;
                // Unchanged values skip the client call so repeated assignments send nothing.
                if (app._showConsole != value)
                {
                    app._showConsole = value;
                    Application.Call("showConsole", value);
                }
            }
        }

        private bool _showConsole = false;

        /// <summary>
        /// Gets or sets a value indicating whether to ask the user for confirmation when the application unloads.
        /// </summary>
        public static bool EnableUnloadConfirmation
        {
            get => TheApp._unloadConfirmation;
            set
            {
                var app = TheApp;
                if (app._unloadConfirmation != value)
                {
                    app._unloadConfirmation = value;
                    // The change flag plus IsDirty defer the client update to a later pass instead
                    // of calling the client immediately.
                    app._unloadConfirmationChanged = true;
                    app.IsDirty = true;
                }
            }
        }

        private bool _unloadConfirmation = false;

        private bool _unloadConfirmationChanged = false;

        /// <summary>
        /// Gets or sets the url hash.
        /// </summary>
        public static string Hash
        {
            // Never returns null; a null hash reads as an empty string.
            get => TheApp._hash ?? string.Empty;
            set
            {
                var app = TheApp;
                // Setting the same value leaves the change flag and IsDirty as they were, so no
                // update is queued.
                if (app._hash != value)
                {
                    app._hash = value;
                    // Marked as changed so the new hash is sent later with the dirty state, not
                    // right away.
                    app._hashChanged = true;
                    app.IsDirty = true;
                }
            }
        }

        private string _hash = "";

        private bool _hashChanged = false;

        /// <summary>
        /// Returns the query string arguments.
        /// </summary>
        public static NameValueCollection QueryString => TheApp._args;

        /// <summary>
        /// Returns the <see cref="T:Uri" /> of the application.
        /// </summary>
        public static Uri Uri => TheApp._uri;

        /// <summary>
        /// Returns the string version of the <see cref="Uri" />.
        /// </summary>
        public static string Url => Uri?.GetLeftPart(UriPartial.Path);

        /// <summary>
        /// Returns the <see cref="Uri" /> used to start the application.
        /// </summary>
        public static Uri StartupUri => TheApp._startupUri;

        /// <summary>
        /// Returns the string version of the <see cref="StartupUri" />. 
        /// </summary>
        public static string StartupUrl => StartupUri?.GetLeftPart(UriPartial.Path);

        private NameValueCollection _args;

        private Uri _uri;

        private Uri _startupUri;

        #endregion

        #region Registry

        private static string _appDataPath;

        /// <summary>
        /// Returns the path for the application data that is shared among all users.
        /// </summary>
        public static string CommonAppDataPath
        {
            get
            {
                // No lock here, unlike CompanyName, so concurrent first reads may each run
                // InitializeAppInformation.
                if (_appDataPath == null)
                    InitializeAppInformation();

                return _appDataPath;
            }
        }

        private static RegistryKey _commonAppDataRegistry;

        /// <summary>
        /// Returns a <see cref="RegistryKey" /> to the application data that is shared among all users.
        /// </summary>
        public static RegistryKey CommonAppDataRegistry
        {
            get
            {
                // On other platforms the property always returns null because the registry is used
                // only on Windows.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    if (_commonAppDataRegistry is null)
                    {
                        lock (typeof(Application))
                        {
                            if (_commonAppDataRegistry is null)
                            {
                                var subKeyName = @"Software\{0}\{1}\{2}";
                                // The key path is built from company, product and version, so each
                                // product version gets its own key under the local machine hive.
                                var keyPath = string.Format(CultureInfo.CurrentCulture,
                                                            subKeyName,
                                                            CompanyName,
                                                            ProductName,
                                                            ProductVersion);


                                // CreateSubKey opens the key if it exists and creates it
                                // otherwise; this needs write access to the local machine hive.
                                _commonAppDataRegistry = Registry.LocalMachine.CreateSubKey(keyPath);
                            }
                        }
                    }
                }

                return _commonAppDataRegistry;
            }
        }

        private static string _companyName;

        /// <summary>
        /// Returns the company name.
        /// </summary>
        public static string CompanyName
        {
            get
            {
                // Double-checked lock so InitializeAppInformation runs only once when threads race
                // on the first read.
                if (_companyName == null)
                {
                    lock (typeof(Application))
                    {
                        if (_companyName == null)
                        {
                            InitializeAppInformation();
                        }
                    }
                }
                return _companyName;
            }
        }

        #endregion

        #region Culture

        /// <summary>
        /// Gets or sets the culture of the application.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get => TheApp._culture;
            set
            {
                // Null is rejected, so the branch below always runs.
                if (value == null)
                    throw new ArgumentNullException("CultureInfo");

                if (value != null)
                {
                    var app = TheApp;
                    // Marks the culture as explicitly set even when it equals the current one and
                    // nothing else changes.
                    app._cultureSet = true;
                    // The event is raised only when SetCurrentCulture reports a real change.
                    if (app.SetCurrentCulture(value))
                    {
                        RaiseCultureChanged();
                    }
                }
            }
        }

        private CultureInfo _culture = CultureInfo.CurrentCulture;

        private bool _cultureSet;

        private bool _hasPendingDownloads;

        private bool SetCurrentCulture(CultureInfo value)
        {
            // An equal culture returns false, so neither the thread culture nor the client
            // changes.
            if (value != null && !value.Equals(_culture))
            {
                _culture = value;
                // The thread culture is updated before the client call so that GetCultureInfo
                // works from the new culture.
                UpdateThreadCulture();

                Call("setLang", GetCultureInfo());

                return true;
            }

            return false;
        }

        #endregion

        #region Right to Left

        private bool _rightToLeft = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;

        private bool _rightToLeftSet;

        #endregion

        #region Mode

        private static string _executablePath;

        private WindowCollection _openWindows;

        private static string _productName;

        private static string _productVersion;

        #endregion

        #region Title

        private string _title;

        private System.Drawing.Image _favIcon;

        private string _favIconSource;

        #endregion

        #region Theme

        /// <summary>
        /// Thread-static: each request thread sees its own current event, so the field is not
        /// shared across sessions served in parallel.
        /// </summary>
        [ThreadStatic]
        internal static WisejEventArgs CurrentEvent;

        private bool _themeChanged;

        private ClientTheme _theme;
        #endregion

        #region CultureChanged event

        private bool _cultureChanged;

        #endregion

        #region RightToLeftChanged event

        private bool _rightToLeftChanged;

        #endregion

        #region Client translations

        private bool _translationsChanged;

        private Dictionary<string, string> _translations;

        #endregion


        #region OpenForms and OpenPages

        private FormCollection _openForms;

        private PageCollection _openPages;
        #endregion

        #region Desktop

        private Desktop _desktop;

        private Page _mainPage;

        #endregion

        #region ActiveWindow

        private IWisejWindow _activeWindow;

        private bool _activeWindowChanged;
        #endregion

        #region FocusedControl

        private IWisejControl _focusedControl;

        private bool _focusedControlChanged;
        #endregion

        #region Pending changes to document 

        private string _stateVersion;

        #endregion

        #region Standard debounce handling

        private bool _dropDuplicateClicks;

        #endregion

        #region Polling services

        private bool _hasPendingUpdates;

        #endregion

        private bool _invalidPremiumAlertDisplayed;

        private Session _session;

        private static ServiceProvider _services;

        #region IApplication Members

        /// <summary>
        /// Every instance starts with the same shared drag-drop instance.
        /// </summary>
        private DragDrop _dragDrop = Web.DragDrop.Instance;

        #endregion

        #region Downloads service

        private static List<KeyValuePair<IWisejComponent, Action<string>>> _downloadCallbacks;
        #endregion Downloads service

        #region IWisejSynchronized

        private const int UPDATE_LOCK_TIMEOUT = 1000;
        #endregion

        #region Events

        private List<IEventFilter> _eventFilters;

        #endregion

        #region Singletons

        private const int LOAD_LIMITATION_TIME_HALF = 1000;

        private const int LOAD_LIMITATION_TIME_FULL = 3000;

        private Dictionary<Type, object> _singletons;

        #endregion

        #region Application termination

        private bool _isDirty;

        private bool _terminated;

        private bool _expired = false;

        #endregion
    }
}
