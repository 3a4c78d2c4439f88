/*
 * Wraps either the WinForms Internet Explorer WebBrowser or a WebView2 control as a docked child,
 * chosen by BrowserType and built by CreateWebBrowserControl. Zoom, ScriptErrorsSuppressed,
 * DefaultContextMenuEnabled, ScriptingObject and Html are kept in fields and pushed to the engine
 * directly only while Ready is true. Otherwise the Ready setter replays them once the engine's
 * completion event sets it. Engine events raise BrowserReady on readiness and DocumentLoaded for
 * loaded pages other than about:blank. A static hook loads the managed WebView2 assemblies from
 * embedded resources, and a failed Edge setup falls back to IE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using Wisej.Design;

namespace Wisej.ThemeBuilder.Preview
{
    /// <summary>
    /// Represents a Internet Explorer or Edge web browser control.
    /// </summary>
    [ToolboxItem(true)]
    public class WebBrowser : Control
    {
        /// <summary>
        /// Name under which the scripting object is registered as a WebView2 host object; the
        /// injected scripts copy chrome.webview.hostObjects.NetInterop to window.NetInterop so
        /// pages use one name under both engines.
        /// </summary>
        const string SCRIPTING_OBJECT_NAME = "NetInterop";
        /// <summary>
        /// Escapes text for a single-quoted JavaScript literal. Backslashes are doubled first so
        /// the backslashes added for quotes, tabs and line breaks are not doubled again; for
        /// example a'b becomes a\'b.
        /// </summary>
        private static Func<string, string> EncodeScriptParam { get; set; } = (str) =>
        {
            return str.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        };

        /// <summary>
        /// Source and _html exclude each other: each setter clears the other field, and the Ready
        /// setter loads _html only when it is non-null.
        /// </summary>
        private Uri _source;
        private string _html;
        /// <summary>
        /// Backing field of Ready; BrowserType and a process failure clear it directly, bypassing
        /// the setter, so the next assignment of true replays every stored setting and raises
        /// BrowserReady again.
        /// </summary>
        private bool _ready;
        private WebBrowserType _browserType;
        private object _scriptingObject;

        /// <summary>
        /// Used by IE_SetUserAgent to change the user agent of the urlmon session in this process.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// At most one of ie and edge is non-null, because CreateWebBrowserControl disposes and
        /// clears both before creating the one picked by BrowserType; the members below rely on
        /// this when they try ie first and then edge.
        /// </summary>
        private System.Windows.Forms.WebBrowser ie;
        private Microsoft.Web.WebView2.WinForms.WebView2 edge;

        /// <summary>
        /// Runs once before the first use of the class, so the resolve hook is registered before
        /// any instance builds an Edge control that needs the WebView2 assemblies.
        /// </summary>
        static WebBrowser()
        {
            // These names must match the embedded resource file names without the .dll extension,
            // since CurrentDomain_AssemblyResolve builds resource names from them.
            EdgeFiles = new[] { "Microsoft.Web.WebView2.Core", "Microsoft.Web.WebView2.WinForms" };
            _embeddedAssemblies = new Dictionary<string, Assembly>();
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Used by EnsureWebView2Loader to load the extracted loader DLL by its full path.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Occurs when the document is loaded and scripts can run.
        /// </summary>
        public event EventHandler DocumentLoaded;

        /// <summary>
        /// Occurs when the browser control is ready and has been initialized.
        /// </summary>
        public event EventHandler BrowserReady;

        /// <summary>
        /// Raises the <see cref="DocumentLoaded"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDocumentLoaded(EventArgs e)
        {
            // DynamicInvoke calls every handler in the chain; handlers get EventArgs.Empty as
            // event data whatever e holds.
            DocumentLoaded?.DynamicInvoke(new object[] { this, EventArgs.Empty });
        }

        /// <summary>
        /// Raises the <see cref="BrowserReady"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnBrowserReady(EventArgs e)
        {
            BrowserReady?.DynamicInvoke(new object[] { this, EventArgs.Empty });
        }

        /// <summary>
        /// Gets or sets the URL to a resource to navigate to.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        public Uri Source
        {
            get => _source;
            set
            {
                // Only a different value acts, so assigning the same Uri again does not reload the
                // page.
                if (_source != value)
                {
                    // Clearing _html keeps the Ready setter from loading earlier HTML over this
                    // URL.
                    _html = null;
                    _source = value;
                    // Unlike Html, the URL goes to an existing engine at once without waiting for
                    // Ready; with no engine yet, CreateWebBrowserControl reads Source when it
                    // builds one.
                    if (this.ie != null)
                        this.ie.Url = value;
                    else if (this.edge != null)
                        this.edge.Source = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the source HTML document.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Html
        {
            // Returns an empty string, never null, when no HTML was set or Source was set last.
            get => _html ?? string.Empty;
            set
            {
                // Null is rejected, so Html can only be cleared by setting Source.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (_html != value)
                {
                    _html = value;
                    _source = null;
                    // Before Ready the HTML is only stored; the Ready setter loads it once the
                    // engine is initialized.
                    if (this.Ready)
                    {
                        if (this.ie != null)
                            ie.DocumentText = value;
                        else if (this.edge != null)
                            this.edge.NavigateToString(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the browser can navigate to the previous item in the session history.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanGoBack => this.ie?.CanGoBack ?? this.edge?.CanGoBack ?? false;

        /// <summary>
        /// Gets a value indicating whether the browser can navigate to the next item in the session history.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanGoForward => this.ie?.CanGoForward ?? this.edge?.CanGoForward ?? false;

        /// <summary>
        /// Gets or sets the zoom factor of the the html content.
        /// </summary>
        [DefaultValue(100)]
        public int Zoom
        {
            get => this._zoom;
            set
            {
                if (this._zoom != value)
                {
                    this._zoom = value;

                    // Before Ready the value is only stored and the Ready setter applies it later.
                    if (this.Ready)
                    {
                        // IE ignores values outside 20 to 400 in IE_SetZoom; Edge takes a
                        // fraction, so 150 becomes a ZoomFactor of 1.5.
                        if (this.ie != null)
                            this.IE_SetZoom(this.Zoom);
                        else if (this.edge != null)
                            this.edge.ZoomFactor = this.Zoom / 100.0;
                    }
                }
            }
        }
        private int _zoom = 100;

        /// <summary>
        /// Gets or sets the a vakue indicating whether the script errors should be suppressed.
        /// </summary>
        [DefaultValue(true)]
        public bool ScriptErrorsSuppressed
        {
            get => this._scriptErrorsSuppressed;
            set
            {
                if (this._scriptErrorsSuppressed != value)
                {
                    this._scriptErrorsSuppressed = value;

                    if (this.Ready)
                    {
                        // The engines expose different switches: IE suppresses script error
                        // dialogs directly, while for Edge suppression is mapped to turning off
                        // the built-in error page, so true disables it.
                        if (this.ie != null)
                            this.ie.ScriptErrorsSuppressed = value;
                        else if (this.edge != null)
                            this.edge.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = !value;
                    }
                }
            }
        }
        private bool _scriptErrorsSuppressed = true;

        /// <summary>
        /// Gets or sets a value indicating whether the default context menu should be enabled.
        /// </summary>
        [DefaultValue(true)]
        public bool DefaultContextMenuEnabled
        {
            get => this._defaultContextMenuEnabled;
            set
            {
                if (this._defaultContextMenuEnabled != value)
                {
                    this._defaultContextMenuEnabled = value;

                    if (this.Ready)
                    {
                        // Same pattern as above: applied now when ready, otherwise replayed by the
                        // Ready setter.
                        if (this.ie != null)
                            this.ie.IsWebBrowserContextMenuEnabled = value;
                        else if (this.edge != null)
                            this.edge.CoreWebView2.Settings.AreDefaultContextMenusEnabled = value;
                    }
                }
            }
        }
        private bool _defaultContextMenuEnabled = true;
        /// <summary>
        /// Gets a value indicating whether the browser is ready and initialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Ready
        {
            get => _ready;
            private set
            {
                // Only a change acts; a change to false just records it, while a change to true
                // replays all stored settings into the current engine and raises BrowserReady.
                if (_ready != value)
                {
                    _ready = value;

                    if (_ready)
                    {
                        // Invoke marshals the replay onto the UI thread; because the lambda is
                        // async, Invoke returns once the lambda awaits an unfinished task, and the
                        // remainder continues later on the UI thread.
                        Invoke(new Action(async () =>
                        {
                            if (ie != null)
                            {
                                this.IE_SetZoom(this.Zoom);
                                ie.ScriptErrorsSuppressed = this.ScriptErrorsSuppressed;
                                ie.IsWebBrowserContextMenuEnabled = this.DefaultContextMenuEnabled;
                                // ObjectForScripting exposes the object to pages as
                                // window.external, which IE_DocumentCompleted aliases as
                                // window.NetInterop.
                                ie.ObjectForScripting = this.ScriptingObject;

                                // HTML set before Ready is loaded here; when only Source was set,
                                // the engine already navigated in CreateWebBrowserControl.
                                if (_html != null)
                                    ie.DocumentText = _html;
                            }

                            else if (this.edge != null)
                            {
                                // Makes sure CoreWebView2 exists before its Settings and host
                                // objects are touched.
                                await edge.EnsureCoreWebView2Async();

                                this.edge.ZoomFactor = this.Zoom / 100.0;
                                edge.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = !this.ScriptErrorsSuppressed;
                                this.edge.CoreWebView2.Settings.AreDefaultContextMenusEnabled = this.DefaultContextMenuEnabled;
                                // Registering the host object here lets Edge_NavigationCompleted
                                // alias it as window.NetInterop on each loaded page.
                                if (this.ScriptingObject != null)
                                    edge.CoreWebView2.AddHostObjectToScript(SCRIPTING_OBJECT_NAME, this.ScriptingObject);

                                if (_html != null)
                                    edge.NavigateToString(_html);
                            }
                        }));

                        // Raised only on the change to true, so a rebuilt engine raises
                        // BrowserReady again after _ready was reset.
                        this.OnBrowserReady(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of browser control to use.
        /// </summary>
        [DefaultValue(WebBrowserType.IE)]
        public WebBrowserType BrowserType
        {
            get => _browserType;
            set
            {
                if (_browserType != value)
                {
                    // Resetting the backing field, not Ready, lets the new engine's completion
                    // event set Ready to true and replay all settings.
                    this._ready = false;
                    _browserType = value;
                    // Without a handle nothing is built here and OnCreateControl builds the chosen
                    // engine later. In the designer only the placeholder text is repainted, and at
                    // run time an engine is rebuilt only if one already exists.
                    if (IsHandleCreated)
                    {
                        if (this.IsDesignMode())
                            Invalidate();
                        else if (this.ie != null || this.edge != null)
                        {
                            CreateWebBrowserControl();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Gets or sets a .Net objecct to be made available to the html Document as window.external in IE and
        /// windows.NetInterop in Edge.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ScriptingObject
        {
            get => _scriptingObject;
            set
            {
                if (_scriptingObject != value)
                {
                    _scriptingObject = value;

                    if (this.Ready)
                    {
                        if (this.ie != null)
                        {
                            ie.ObjectForScripting = value;
                            // Aliasing window.external as window.NetInterop gives script the same
                            // name that Edge pages use.
                            if (value != null)
                                this.ie.Document.InvokeScript("eval", new object[] { "window.NetInterop=window.external" });
                        }
                        else if (this.edge != null)
                        {
                            if (value != null)
                            {
                                // Edge needs the object registered as a host object and then
                                // aliased on the current page; the alias is set again by
                                // Edge_NavigationCompleted for later pages.
                                this.edge.CoreWebView2.AddHostObjectToScript(SCRIPTING_OBJECT_NAME, value);
                                this.edge.ExecuteScriptAsync("window.NetInterop=chrome.webview.hostObjects.NetInterop;");
                            }
                            else
                            {
                                // Setting null only unregisters the host object.
                                this.edge.CoreWebView2.RemoveHostObjectFromScript(SCRIPTING_OBJECT_NAME);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops navigating to the current contents.
        /// </summary>
        public void Stop()
        {
            // Only one engine exists at a time, so in this and the following navigation helpers at
            // most one of the two calls does anything, and none do when no engine was built.
            this.ie?.Stop();
            this.edge?.Stop();
        }

        /// <summary>
        /// Reloads the document
        /// </summary>
        public void Reload()
        {
            this.ie?.Refresh();
            this.edge?.Reload();
        }

        /// <summary>
        /// Loads the session history of the browser control.
        /// </summary>
        public void GoBack()
        {
            this.ie?.GoBack();
            this.edge?.GoBack();
        }

        /// <summary>
        /// Loads the forward session history of the browser control.
        /// </summary>
        public void GoForward()
        {
            this.ie?.GoForward();
            this.edge?.GoForward();
        }

        /// <summary>
        /// Invokes a Javascript method asynchronously.
        /// </summary>
        /// <param name="name">Name of the Javascript function.</param>
        /// <param name="args">Array of arguments. Supported types are: string, int, double, float, long, uint</param>
        /// <returns>Task</returns>
        public Task<string> InvokeMethodAsync(string name, params object[] args)
        {
            // IE runs the function synchronously through InvokeScript and wraps its result,
            // converted to string with null becoming empty, in a completed task. Edge builds a
            // call expression from name and args and returns the JSON-encoded result of
            // ExecuteScriptAsync.
            if (this.Ready)
            {
                if (this.ie != null)
                    return Task.FromResult(Convert.ToString(this.ie.Document.InvokeScript(name, args)));

                if (this.edge != null)
                    return this.edge.ExecuteScriptAsync(GetScriptForJavascriptMethodWithArgs(name, args));
            }

            // Callers must wait for BrowserReady, or check Ready, before running script.
            throw new InvalidOperationException("Browser is not ready yet.");
        }

        /// <summary>
        /// Invokes a Javascript eval method asynchronously.
        /// </summary>
        /// <param name="script">Script to evaluate.</param>
        /// <returns>Task</returns>
        public Task<string> InvokeScriptAsync(string script)
        {
            if (this.Ready)
            {
                // IE passes the script to the page's eval function, while Edge executes it
                // directly; results come back in the same forms as InvokeMethodAsync.
                if (this.ie != null)
                    return Task.FromResult(Convert.ToString(this.ie.Document.InvokeScript("eval", new object[] { script })));

                if (this.edge != null)
                    return this.edge.ExecuteScriptAsync(script);
            }

            throw new InvalidOperationException("Browser is not ready yet.");
        }

        /// <summary>
        /// Shows the Devleoper Tools when using Edge.
        /// </summary>
        public void ShowDeveloperTools()
        {
            // Only the Edge engine has developer tools, so with IE or before Ready this does
            // nothing.
            if (!this.Ready)
                return;

            this.edge?.CoreWebView2?.OpenDevToolsWindow();
        }

        /// <summary>
        /// DesignMode is true only for a control that is itself sited, so the parent chain is also
        /// walked to detect design mode when this control is nested in a container being designed.
        /// </summary>
        private bool IsDesignMode()
        {
            if (DesignMode)
                return true;

            Control current = Parent;

            while (current != null)
            {
                if (current.Site?.DesignMode ?? false)
                    return true;

                current = current.Parent;
            }

            return false;
        }

        /// <summary>
        /// Raises the OnCreateControl event.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // At design time no engine is created and OnPaint draws the BrowserType name instead.
            if (!IsDesignMode())
                CreateWebBrowserControl();
        }

        /// <summary>
        /// Rebuilds the engine from scratch: disposes any existing child, creates the one chosen by
        /// BrowserType, navigates it to Source or about:blank, and hooks the completion event that
        /// later sets Ready. Settings are not applied here; the Ready setter applies them.
        /// </summary>
        private void CreateWebBrowserControl()
        {
            try
            {
                // Disposal errors are ignored so a failing old engine does not stop the
                // replacement from being built.
                ie?.Dispose();
                edge?.Dispose();
            }
            catch { }

            // Cleared explicitly because disposing does not null the fields, and every accessor
            // tests these fields for null to pick the engine.
            ie = null;
            edge = null;

            switch (this.BrowserType)
            {
                case WebBrowserType.IE:

                    // set the Emulation version.
                    IE_SetEmulationVersion();

                    ie = new System.Windows.Forms.WebBrowser();
                    ie.Dock = DockStyle.Fill;
                    // With no Source the control loads about:blank so DocumentCompleted still
                    // fires and sets Ready; IE_DocumentCompleted skips DocumentLoaded for that
                    // page.
                    ie.Url = Source ?? new Uri("about:blank");
                    ie.DocumentCompleted += IE_DocumentCompleted;
                    Controls.Add(ie);

                    // IE 11 gets a Trident 7 user agent string; any other detected version,
                    // including the default 10, gets the IE 10 string.
                    if (IE_GetMajorVersion() == 11)
                        IE_SetUserAgent("Mozilla/5.0 (Windows NT 10.0; WOW64; Trident/7.0; rv:11.0) like Gecko");
                    else
                        IE_SetUserAgent("Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)");
                    break;

                case WebBrowserType.Edge:

                    try
                    {
                        // The native loader is extracted and loaded before the WebView2 control is
                        // constructed.
                        EnsureWebView2Loader();

                        // The Edge subclass destroys its window handle when disposed.
                        edge = new Edge();
                        // The user data folder goes through CreationProperties, which the control
                        // uses when it creates its environment during initialization.
                        this.edge.CreationProperties = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties()
                        {
                            UserDataFolder = EdgeFolder
                        };
                        edge.Dock = DockStyle.Fill;
                        // Assigning Source starts CoreWebView2 initialization, whose completion
                        // handler sets Ready.
                        this.edge.Source = Source ?? new Uri("about:blank");
                        this.edge.NavigationCompleted += Edge_NavigationCompleted;
                        this.edge.CoreWebView2InitializationCompleted += Edge_CoreWebView2InitializationCompleted;
                        Controls.Add(this.edge);
                    }
                    catch (Exception ex)
                    {
                        // Any exception while setting up Edge switches to IE. The BrowserType
                        // setter resets _ready, and the explicit call makes sure the IE control is
                        // built even when the setter did not rebuild.
                        Trace.TraceError(ex.Message);
                        this.BrowserType = WebBrowserType.IE;
                        this.CreateWebBrowserControl();
                        // Posted with BeginInvoke so the notice appears after the current creation
                        // finishes, owned by the open form named ThemeBuilder when one exists.
                        BeginInvoke(new Action(() =>
                        {
                            var themeBuilder = Application.OpenForms["ThemeBuilder"];
                            var dlg = new EdgeNotInstalledDialog();
                            dlg.StartPosition = FormStartPosition.CenterScreen;
                            dlg.Show(themeBuilder);
                        }));
                    }
                    break;
            }
        }

        /// <summary>
        /// Ready is set only when CoreWebView2 exists; otherwise BrowserType switches to IE, which
        /// rebuilds because edge is still non-null.
        /// </summary>
        private void Edge_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            if (this.edge.CoreWebView2 != null)
            {
                this.Ready = true;
                // Subscribed once the engine is ready, so a later browser process failure triggers
                // a full rebuild.
                this.edge.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            }
            else
            {
                Trace.TraceError("WebView2 faile dto initilize.");
                this.BrowserType = WebBrowserType.IE;
            }
        }

        private void CoreWebView2_ProcessFailed(object sender, Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs e)
        {
            // A crashed browser process is handled by rebuilding the whole engine from scratch;
            // the backing field is reset so the stored settings are replayed once it is ready.
            this._ready = false;
            CreateWebBrowserControl();
        }

        private void Edge_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            // The initial about:blank page neither gets the scripting alias nor raises
            // DocumentLoaded.
            if (this.edge.Source.ToString() != "about:blank")
            {
                if (this.ScriptingObject != null)
                    this.edge.ExecuteScriptAsync("window.NetInterop=chrome.webview.hostObjects.NetInterop;");

                this.OnDocumentLoaded(EventArgs.Empty);
            }
        }

        private void IE_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted can fire once per frame; checking ReadyState waits for the whole
            // document.
            if (ie.ReadyState == WebBrowserReadyState.Complete)
            {
                // The first complete document, normally about:blank from CreateWebBrowserControl,
                // makes the control Ready; later completions leave Ready unchanged.
                Ready = true;

                if (ie.Url.ToString() != "about:blank")
                {
                    ie.Document.InvokeScript("eval", new object[] { "window.NetInterop=window.external" });
                    OnDocumentLoaded(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Raises the OnPaint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // At design time only the engine name is drawn centered, since no child browser exists
            // there.
            if (this.IsDesignMode())
            {
                var g = e.Graphics;

                using (var format = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                })
                {
                    g.DrawString(
                        BrowserType.ToString(),
                        SystemFonts.DefaultFont,
                        SystemBrushes.ControlText,
                        DisplayRectangle,
                        format
                    );
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Builds a JavaScript call expression from a method name and arguments. Example: f with
        /// 1.5, true, null and it's yields f(1.5, true, null, 'it\'s'); with no arguments it yields
        /// f();.
        /// </summary>
        private static string GetScriptForJavascriptMethodWithArgs(string methodName, params object[] args)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(methodName);
            builder.Append("(");

            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    var arg = args[i];

                    // Numbers use the invariant culture so the decimal separator is always a dot,
                    // bools become lowercase literals, and anything else is quoted from its
                    // ToString text.
                    if (arg == null)
                        builder.Append("null");

                    else if (IsNumeric(arg))
                        builder.Append(Convert.ToString(args[i], CultureInfo.InvariantCulture));

                    else if (arg is bool)
                        builder.Append(args[i].ToString().ToLowerInvariant());

                    else
                    {
                        builder.Append("'");
                        builder.Append(EncodeScriptParam(arg.ToString()));
                        builder.Append("'");
                    }
                    builder.Append(", ");
                }

                // Drops the comma and space after the last argument; the Length check keeps an
                // empty argument list from being trimmed.
                builder.Remove(builder.Length - 2, 2);
            }

            builder.Append(");");
            return builder.ToString();
        }


        #region IE Browser

        /// <summary>
        /// Only the OLE command values used for optical zoom are declared.
        /// </summary>
        internal enum OLECMDID
        {
            OLECMDID_OPTICAL_ZOOM = 63,
            OLECMDID_OPTICAL_GETZOOMRANGE = 64
        }

        internal enum OLECMDF
        {
            OLECMDF_SUPPORTED = 0x1
        }

        internal enum OLECMDEXECOPT
        {
            OLECMDEXECOPT_DONTPROMPTUSER = 0
        }

        /// <summary>
        /// Defines the basic methods, properties, and events of the WebBrowser control that are available between versions of Microsoft Internet Explorer.
        /// </summary>
        [ComImport, Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E"),
         TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
        interface IWebBrowser2
        {
            /// <summary>
            /// Calls through this interface use slot positions, so the declaration order must match
            /// the COM interface layout; adding, removing or reordering members would call the
            /// wrong method.
            /// </summary>
            [DispId(100)] void GoBack();
            [DispId(101)] void GoForward();
            [DispId(102)] void GoHome();
            [DispId(103)] void GoSearch();
            [DispId(104)] void Navigate([In] string Url, [In] ref object flags, [In] ref object targetFrameName, [In] ref object postData, [In] ref object headers);
            [DispId(-550)] void Refresh();
            [DispId(105)] void Refresh2([In] ref object level);
            [DispId(106)] void Stop();
            [DispId(200)] object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
            [DispId(201)] object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
            [DispId(202)] object Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
            [DispId(203)] object Document { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
            [DispId(204)] bool TopLevelContainer { get; }
            [DispId(205)] string Type { get; }
            [DispId(206)] int Left { get; set; }
            [DispId(207)] int Top { get; set; }
            [DispId(208)] int Width { get; set; }
            [DispId(209)] int Height { get; set; }
            [DispId(210)] string LocationName { get; }
            [DispId(211)] string LocationURL { get; }
            [DispId(212)] bool Busy { get; }
            [DispId(300)] void Quit();
            [DispId(301)] void ClientToWindow(out int pcx, out int pcy);
            [DispId(302)] void PutProperty([In] string property, [In] object vtValue);
            [DispId(303)] object GetProperty([In] string property);
            [DispId(0)] string Name { get; }
            [DispId(-515)] int HWND { get; }
            [DispId(400)] string FullName { get; }
            [DispId(401)] string Path { get; }
            [DispId(402)] bool Visible { get; set; }
            [DispId(403)] bool StatusBar { get; set; }
            [DispId(404)] string StatusText { get; set; }
            [DispId(405)] int ToolBar { get; set; }
            [DispId(406)] bool MenuBar { get; set; }
            [DispId(407)] bool FullScreen { get; set; }
            [DispId(500)] void Navigate2([In] ref object URL, [In] ref object flags, [In] ref object targetFrameName, [In] ref object postData, [In] ref object headers);
            [DispId(501)] OLECMDF QueryStatusWB([In] OLECMDID cmdID);
            /// <summary>
            /// Used by IE_SetZoom; pvaOut is passed as IntPtr.Zero because no output is read.
            /// </summary>
            [DispId(502)] void ExecWB([In] OLECMDID cmdID, [In] OLECMDEXECOPT cmdexecopt, ref object pvaIn, IntPtr pvaOut);
            [DispId(503)] void ShowBrowserBar([In] ref object pvaClsid, [In] ref object pvarShow, [In] ref object pvarSize);
            [DispId(-525)] WebBrowserReadyState ReadyState { get; }
            [DispId(550)] bool Offline { get; set; }
            [DispId(551)] bool Silent { get; set; }
            [DispId(552)] bool RegisterAsBrowser { get; set; }
            [DispId(553)] bool RegisterAsDropTarget { get; set; }
            [DispId(554)] bool TheaterMode { get; set; }
            [DispId(555)] bool AddressBar { get; set; }
            [DispId(556)] bool Resizable { get; set; }
        }

        /// <summary>
        /// Covers the built-in numeric types; char and other values fall through to quoting in
        /// GetScriptForJavascriptMethodWithArgs.
        /// </summary>
        private static bool IsNumeric(object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }

        /// <summary>
        /// Refreshes and then sets the urlmon user agent for this process, so requests made
        /// afterwards carry ua.
        /// </summary>
        private static void IE_SetUserAgent(string ua)
        {
            const int URLMON_OPTION_USERAGENT = 0x10000001;
            const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, ua, ua.Length, 0);
        }

        /// <summary>
        /// Writes per-user IE feature keys under the executable's file name: browser emulation at
        /// the detected major version times 1000 (11 gives 11000), GPU rendering on and legacy
        /// input mode off. Registry errors are ignored, leaving IE in its default mode.
        /// </summary>
        private static void IE_SetEmulationVersion()
        {
            try
            {
                var version = IE_GetMajorVersion();

                // Feature values are keyed by the executable name, taken from the first
                // command-line argument.
                string AppName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                RegistryKey Regkey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
                Regkey.SetValue(AppName, version * 1000, RegistryValueKind.DWord);

                Regkey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_GPU_RENDERING");
                Regkey.SetValue(AppName, 1, RegistryValueKind.DWord);

                // For new HTML5 “input” element types
                Regkey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_NINPUT_LEGACYMODE");
                Regkey.SetValue(AppName, 0, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Reads svcVersion from the machine IE key and parses the text before the first dot, so
        /// 11.0.9600 yields 11. Without the key, the value or a dot the result stays 10; a
        /// non-integer prefix makes TryParse set it to 0.
        /// </summary>
        private static int IE_GetMajorVersion()
        {
            int result = 10; // Min required version is IE 10.

            try
            {
                RegistryKey ieKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer");

                if (ieKey != null)
                {
                    var value = ieKey.GetValue("svcVersion", null);

                    if (value != null)
                    {
                        // svcVersion {major.minor format}
                        var version = value.ToString();
                        var index = version.IndexOf('.');

                        if (index != -1)
                        {
                            int.TryParse(version.Substring(0, index), out result);
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Applies the zoom as an optical zoom command on the ActiveX instance; values outside 20
        /// to 400 return unchanged, and nothing happens until a document with a body exists.
        /// </summary>
        private void IE_SetZoom(int factor)
        {
            // limit the values to prevent exception.
            if (factor < 20 || factor > 400)
                return;

            var doc = this.ie.Document;
            var api = this.ie.ActiveXInstance as IWebBrowser2;

            if (doc != null && doc.Body != null)
            {
                // IE only accepts optical values.
                object optical = factor;

                try
                {
                    //Could raise System.Runtime.InteropServices.COMException with exit code 0x80040130L
                    //If the page is not html or not enough time has passed after loading previous page.
                    api.ExecWB(OLECMDID.OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref optical, IntPtr.Zero);
                }
                catch { }
            }
        }

        #endregion

        #region Edge Browser

        /// <summary>
        /// WebView2 user data folder under the temp path, created on each read when missing;
        /// creation errors are ignored and the path is returned anyway.
        /// </summary>
        static string EdgeFolder
        {
            get
            {
                var folder = Path.Combine(Path.GetTempPath(), "Wisej 4", "ThemeBuilder", "WebView2");
                try
                {
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                }
                catch { }
                return folder;
            }
        }

        /// <summary>
        /// Simple names of the managed WebView2 assemblies served from embedded resources.
        /// </summary>
        private static readonly string[] EdgeFiles;
        /// <summary>
        /// Cache so each embedded assembly is loaded from bytes only once per process and later
        /// requests get the same instance.
        /// </summary>
        static Dictionary<string, Assembly> _embeddedAssemblies;

        /// <summary>
        /// Takes the simple name before the first comma of the requested full name; a name without
        /// a comma becomes empty and never matches. Unlisted assemblies return null, leaving
        /// resolution to other handlers.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = args.Name.IndexOf(',');
            var assemblyName = name > -1 ? args.Name.Substring(0, name) : "";

            if (Array.IndexOf(EdgeFiles, assemblyName) > -1)
            {
                if (_embeddedAssemblies.TryGetValue(assemblyName, out Assembly resource))
                    return resource;

                var resourcesFolder = "Wisej.ThemeBuilder.Edge";
                // The resource name is the embedded folder prefix plus the simple name plus .dll;
                // the bytes are read into memory, loaded and cached.
                using (var stream = typeof(WebBrowser).Assembly.GetManifestResourceStream($"{resourcesFolder}.{assemblyName}.dll"))
                {
                    var data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);
                    var assembly = Assembly.Load(data);
                    _embeddedAssemblies.Add(assemblyName, assembly);
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Extracts the native WebView2Loader.dll to a fixed temp folder and loads it. A copy whose
        /// size differs from the resource is deleted first; otherwise the resource is written over
        /// it, and any I/O error is ignored so an existing copy is loaded as is.
        /// </summary>
        private static void EnsureWebView2Loader()
        {
            // copy the WebView2Loader.dll to a static location.
            var folder = Path.Combine(Path.GetTempPath(), "WebView2Loader");
            Directory.CreateDirectory(folder);

            var fileName = "WebView2Loader.dll";
            var loaderFile = Path.Combine(folder, fileName);
            var resourcesFolder = "Wisej.ThemeBuilder.Edge";

            using (var sr = typeof(WebBrowser).Assembly.GetManifestResourceStream($"{resourcesFolder}.{fileName}"))
            {
                try
                {
                    if (File.Exists(loaderFile))
                    {
                        if (new FileInfo(loaderFile).Length != sr.Length)
                        {
                            File.Delete(loaderFile);
                        }
                    }

                    using (var fs = File.OpenWrite(loaderFile))
                    {
                        sr.CopyTo(fs);
                    }
                }
                catch { }

                // Loaded by full path so the loader is already in the process before any WebView2
                // control is created.
                LoadLibrary(loaderFile);
            }

            // force a global CoreWebView2Environment initialization
            Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null, null);
        }
        #endregion
    }

    /// <summary>
    /// WebView2 subclass whose Dispose destroys the native window handle before the base disposal
    /// when disposing is true.
    /// </summary>
    internal class Edge : Microsoft.Web.WebView2.WinForms.WebView2
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DestroyHandle();

            base.Dispose(disposing);
        }

        public Edge() : base()
        {
        }
    }
}
