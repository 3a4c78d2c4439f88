using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Wisej.Core;
using Wisej.License;
using Wisej.Services;

namespace Wisej.Web
{
	/// <summary>
	/// Provides static methods and properties to manage an application, such as methods to start and stop an
	/// application and properties to get information about an application.
	/// This class cannot be inherited.
	/// </summary>
	public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
	{
		#region InitializeCulture

		/// <summary>
		/// Returns the application and client string resources.
		/// </summary>
		/// <returns></returns>
		internal static dynamic GetCultureInfo(CultureInfo culture = null)
		{
			dynamic o = new DynamicObject(16);
			culture = culture ?? CultureInfo.CurrentCulture;

			o.locale = culture.Name;
			o.dayNames = culture.DateTimeFormat.DayNames;
			o.monthNames = culture.DateTimeFormat.MonthNames;
			o.currencySymbol = culture.NumberFormat.CurrencySymbol;
			o.shortDayNames = culture.DateTimeFormat.AbbreviatedDayNames;
			o.shortMonthNames = culture.DateTimeFormat.AbbreviatedMonthNames;
			o.groupSeparator = culture.NumberFormat.NumberGroupSeparator;
			o.decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
			o.amMarker = culture.DateTimeFormat.AMDesignator;
			o.pmMarker = culture.DateTimeFormat.PMDesignator;
			o.dateSeparator = culture.DateTimeFormat.DateSeparator;
			o.timeSeparator = culture.DateTimeFormat.TimeSeparator;
			o.shortDateFormat = culture.DateTimeFormat.ShortDatePattern;
			o.longDateFormat = culture.DateTimeFormat.LongDatePattern;
			// The client date pattern writes the AM/PM marker as "a" instead of .NET's "tt"/"t";
			// "tt" is replaced first so "h:mm tt" becomes "h:mm a" rather than "h:mm aa".
			o.shortTimeFormat = culture.DateTimeFormat.ShortTimePattern.Replace("tt", "a").Replace("t", "a");
			o.longTimeFormat = culture.DateTimeFormat.LongTimePattern.Replace("tt", "a").Replace("t", "a");

			return o;
		}

		#endregion

		#region Paths and Info

		static void InitializeAppInformation()
		{
			lock (typeof(Application))
			{
				// _appDataPath doubles as the "already initialized" flag, so the assembly
				// attributes are read only once even if they come back null.
				if (_appDataPath == null)
				{
					_appDataPath = Path.Combine(StartupPath, "App_Data");
					var assembly = GetMainAssembly();
					if (assembly != null)
					{
						_companyName = assembly.GetCustomAttributes<AssemblyCompanyAttribute>().FirstOrDefault()?.Company;
						_productName = assembly.GetCustomAttributes<AssemblyProductAttribute>().FirstOrDefault()?.Product;
						_productVersion = assembly.GetCustomAttributes<AssemblyFileVersionAttribute>().FirstOrDefault()?.Version;
						// Falls back to the assembly version when no AssemblyFileVersionAttribute
						// is present, and to the assembly name when no AssemblyProductAttribute is
						// present. Without a main assembly both stay null and every later read
						// retries this method.
						_productVersion = _productVersion ?? assembly.GetName().Version.ToString();
						_productName = _productName ?? assembly.GetName().Name;
					}
				}
			}
		}

		#endregion

		#region RightToLeft

		/// <summary>
		/// Gets or sets whether fonts should be displayed right-to-left.
		/// </summary>
		/// <value>
		///   <b>true</b> if right-to-left display should be supported, otherwise <b>false</b>.
		/// </value>
		public static bool RightToLeft
		{
			set
			{
				var app = TheApp;
				// Marked as explicitly set even when the value is unchanged; the changed event
				// fires only when the value actually differs.
				app._rightToLeftSet = true;

				if (app.SetRightToLeft(value))
					RaiseRightToLeftChanged();
			}
			get { return TheApp._rightToLeft; }
		}

		bool SetRightToLeft(bool value)
		{
			if (_rightToLeft != value)
			{
				_rightToLeft = value;
				return true;
			}
			return false;
		}

		#endregion

		#region ExecutablePath

		/// <summary>
		/// Gets the path for the executable file that started the application, including the executable name.
		/// </summary>
		/// <value>
		/// The path and file name.
		/// </value>
		/// <remarks>
		/// When the application is running in project mode, this method returns the path of the project's assembly directory.
		/// </remarks>
		public static string ExecutablePath
		{
			get
			{
				// Double-checked lock: the first read avoids locking once the path is cached, the
				// second prevents two threads computing it at once.
				if (_executablePath == null)
				{
					lock (typeof(Application))
					{
						if (_executablePath == null)
						{
							// Order of fallbacks: the main assembly's file under the base
							// directory, then the current directory in runtime mode, otherwise the
							// configured project path.
							var assembly = GetMainAssembly();
							if (assembly != null)
								_executablePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(assembly.Location));
							else if (RuntimeMode)
								_executablePath = Directory.GetCurrentDirectory();
							else
								_executablePath = WisejConfiguration.ProjectPath;
						}
					}
				}
				return _executablePath;
			}
		}

		#endregion

		#region FindComponent/FindComponents

		/// <summary>
		/// Searches the list of open components and returns the first component that matches the provided predicate.
		/// </summary>
		/// <param name="match">The delegate to search.</param>
		/// <returns>
		/// The component found, or null if not found.
		/// </returns>
		public static IWisejComponent FindComponent(Predicate<IWisejComponent> match)
		{
			return ComponentManager.FindComponent(match);
		}

		/// <summary>
		/// Searches the list of open components and returns all components that match the provided predicate
		/// </summary>
		/// <param name="match">The delegate to search.</param>
		/// <returns>
		/// The list of components found, or an empty list.
		/// </returns>
		public static IList<IWisejComponent> FindComponents(Predicate<IWisejComponent> match)
		{
			return ComponentManager.FindComponents(match);
		}

		#endregion

		#region DoModal/EndModal

		/// <summary>
		/// Internal use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static DialogResult DoModal(IWisejComponent component)
		{
			var manager = ResponseManager.Current;

			// Without a current response manager there is no request to show the modal in, so the
			// dialog is reported as aborted.
			if (manager != null)
				return manager.DoModal(component);

			return DialogResult.Abort;
		}

		/// <summary>
		/// Internal use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static void EndModal(IWisejComponent component, DialogResult result)
		{
			// Unlike DoModal, this assumes a current response manager exists.
			ResponseManager.Current.EndModal(component, result);
		}

		#endregion

		#region OpenWindows

		internal static WindowCollection OpenWindows
		{
			get
			{
				WindowCollection openWindows = null;
				var app = TheApp;
				openWindows = app._openWindows;

				// The null check and creation happen on a local copy, so the inner re-check under
				// the lock always sees null and another thread may also create a collection; the
				// last assignment to _openWindows wins.
				if (openWindows == null)
					app.Lock(() =>
					{
						if (openWindows == null)
							openWindows = new WindowCollection();
					});
				app._openWindows = openWindows;

				return openWindows;
			}
		}

		#endregion

		#region ProductName, ProductVersion

		/// <summary>
		/// Gets the product name from the assembly.
		/// </summary>
		/// <value>
		/// The name of the application.
		/// </value>
		/// <remarks>
		/// Product name comes from the AssemblyProductAttribute in the Assembly.cs file.
		/// <para>
		/// If not present it defaults to the assembly name.
		/// </para>
		/// </remarks>
		public static string ProductName
		{
			get
			{
				if (_productName == null)
					InitializeAppInformation();
				return _productName;
			}
		}

		/// <summary>
		/// Gets the product version from the assembly.
		/// </summary>
		/// <value>
		/// The product version.
		/// </value>
		/// <remarks>
		/// The version comes from the  AssemblyFileVersionAttribute or it defaults to the assembly version.
		/// </remarks>
		public static string ProductVersion
		{
			get
			{
				if (_productVersion == null)
					InitializeAppInformation();

				return _productVersion;
			}
		}

		#endregion

		#region StartupPath

		/// <summary>
		/// Returns the path for the executable file that started the application, minus the executable name.
		/// </summary>
		/// <value><c>path</c> of the executable.</value>
		public static string StartupPath
		{
			get
			{
				return _startupPath ?? WisejConfiguration.ProjectPath ?? string.Empty;
			}
		}

		#endregion

		#region Title

		/// <summary>
		/// Gets or sets the window's title fot the client.
		/// </summary>
		public static string Title
		{
			get => TheApp._title;
			set
			{
				var app = TheApp;
				if (app._title != value)
				{
					app._title = value;
					// A null title is sent to the client as an empty string.
					Call("setTitle", new object[] { value ?? "" });
				}
			}
		}

		#endregion

		#region FavIcon

		/// <summary>
		/// Gets or sets the fav icon for the client window.
		/// </summary>
		public static Image FavIcon
		{
			get => TheApp._favIcon;
			set
			{
				var app = TheApp;
				if (app._favIcon != value)
				{
					// The image and the URL source are mutually exclusive: setting one clears the
					// other, and the client receives a base64 image or null.
					app._favIcon = value;
					app._favIconSource = null;

					Call(
						"setFavIcon",
						new object[] { value == null ? null : Core.ResourceManager.GetImageBase64(value) });
				}
			}
		}

		/// <summary>
		/// Gets or sets the fav icon url for the client window.
		/// </summary>
		public static string FavIconSource
		{
			get => TheApp._favIconSource;
			set
			{
				var app = TheApp;
				if (app._favIconSource != value)
				{
					app._favIcon = null;
					app._favIconSource = value;
					Call("setFavIcon", new object[] { value });
				}
			}
		}

		#endregion

		#region LicenseKey

		/// <summary>
		/// Gets or sets the license key.
		/// </summary>
		public static string LicenseKey
		{
			get => WisejConfiguration.LicenseKey;
			set => WisejConfiguration.LicenseKey = value;
		}

		/// <summary>
		/// Gets the current license information.
		/// </summary>
		public static dynamic LicenseInfo
		{
			get
			{
				var info = CurrentLicense;
				if (info == null)
				{
					// Without a license, callers still get an object with the same shape, marked
					// invalid, so property access does not fail.
					return new { Valid = false, LicenseKey = "", ProductName = "", CustomerName = "", ExpirationDate = DateTime.MinValue, Status = "" };
				}
				return new { Valid = info.Valid, LicenseKey = info.LicenseKey, ProductName = info.ProductName, CustomerName = info.CustomerName, ExpirationDate = info.ExpirationDate, Status = info.Status.ToString() };
			}
		}

		#endregion

		#region Theme and ThemeChanged event

		/// <summary>
		/// Sets or returns the current <see cref="ClientTheme"/> for the application.
		/// </summary>
		public static ClientTheme Theme
		{
			// Until a theme is assigned, the configured default theme is returned without being
			// stored.
			get { return TheApp._theme ?? ClientTheme.GetInstance(WisejConfiguration.DefaultTheme); }
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(Theme));

				var app = TheApp;
				if (app._theme != value)
				{
					// Marks the application dirty so the theme change is sent on the next update;
					// the event is not raised for the shared application instance.
					app.IsDirty = true;
					app._theme = value;
					app._themeChanged = true;

					if (app != _sharedApp)
						RaiseThemeChanged();
				}
			}
		}

		#endregion

		#region MouseButtons, MousePosition, ModifierKeys, WheelDelta

		internal MouseButtons MouseButtons { get; set; }
		internal Point MousePosition { get; set; }
		internal Control MouseCapture{ get; set; }
		internal Keys ModifierKeys { get; set; }
		internal Keys LockKeys { get; set; }
		internal int WheelDelta { get; set; }

		void ResetSharedPointerKeyboardInfo()
		{
			// Clears the pointer and keyboard state kept on the shared instance so stale input is
			// not carried forward.
			WheelDelta = 0;
			MousePosition = Point.Empty;
			MouseButtons = MouseButtons.None;
			LockKeys = Keys.None;
			ModifierKeys = Keys.None;
		}

		#endregion

		#region DragDrop

		internal static DragDrop DragDrop
		{
			get { return TheApp._dragDrop; }
		}

		#endregion

		#region OpenForms

		public static FormCollection OpenForms
		{
			get
			{
				FormCollection openForms = null;
				var app = TheApp;
				// Read, create and store all happen inside the application lock, so concurrent
				// callers share one FormCollection built over the current OpenWindows.
				app.Lock(() =>
				{
					openForms = app._openForms;

					if (openForms == null)
						openForms = new FormCollection(OpenWindows);

					app._openForms = openForms;
				});
				return openForms;
			}
		}

		#endregion

		#region OpenPages

		public static PageCollection OpenPages
		{
			get
			{
				PageCollection openPages = null;
				var app = TheApp;
				// Same pattern as OpenForms: the PageCollection is created once under the lock and
				// wraps OpenWindows.
				app.Lock(() =>
				{
					openPages = app._openPages;

					if (openPages == null)
						openPages = new PageCollection(OpenWindows);

					app._openPages = openPages;
				});
				return openPages;
			}
		}

		#endregion

		#region Desktop

		/// <summary>
		/// Gets or sets the desktop for the application.
		/// </summary>
		public static Desktop Desktop
		{
			get { return TheApp._desktop; }
			set
			{
				var app = TheApp;
				if (app._desktop != value)
				{
					var desktop = app._desktop;
					// The previous desktop is deactivated only if it is still alive.
					if (desktop != null && !desktop.IsDisposed)
						desktop.Active = false;

					app._desktop = value;

					if (value is Desktop)
					{
						desktop = (Desktop)value;

						// A top-level desktop with no parent fills the whole client area.
						if (desktop.Parent == null)
							desktop.Dock = DockStyle.Fill;

						desktop.Active = true;
						if (!string.IsNullOrEmpty(desktop.Text))
							Title = desktop.Text;
					}
				}
			}
		}

		#endregion

		#region MainPage

		/// <summary>
		/// Gets or sets the main page for the application.
		/// </summary>
		public static Page MainPage
		{
			get { return TheApp._mainPage; }
			set
			{
				var app = TheApp;
				if (app._mainPage != value)
				{
					var mainPage = app._mainPage;
					if (mainPage != null && !mainPage.IsDisposed)
						mainPage.Active = false;

					app._mainPage = value;

					if (value is Page)
					{
						var page = (Page)value ;
						page.Active = true;

						if (!string.IsNullOrEmpty(page.Text))
							Title = page.Text;

						// The first Desktop found anywhere inside the page becomes the application
						// desktop without going through the Desktop setter, so the previous
						// desktop is not deactivated and no title is applied from it.
						var childs = page.Controls.Find(typeof(Desktop), true);
						if (childs != null && childs.Length > 0)
						{
							app._desktop = (Desktop)childs[0];
						}
					}
				}
			}
		}

		#endregion

		#region MainMethod

		internal MethodInfo MainMethod { get; set; }

		#endregion

		#region ActiveWindow

		/// <summary>
		/// Gets or sets the <see cref="IWisejWindow"/> that currently has the input focus.
		/// </summary>
		internal static IWisejWindow ActiveWindow
		{
			get { return TheApp._activeWindow; }
			set
			{
				var app = TheApp;
				if (app._activeWindow != value)
				{
					// A disposed window is never made active, and the request is ignored rather
					// than rejected. A new state version is stamped so the client can tell this
					// focus change apart from earlier ones.
					if (value == null || !value.IsDisposed)
					{
						app.IsDirty = true;
						app._activeWindow = value;
						app._activeWindowChanged = true;
						app._stateVersion = DateTime.Now.Ticks.ToString();
						if (value == null)
							app._focusedControlChanged = false;
					}
				}
			}
		}

		#endregion

		#region FocusedControl

		/// <summary>
		/// Gets or sets the <see cref="IWisejControl"/> that currently has the input focus.
		/// </summary>
		internal static IWisejControl FocusedControl
		{
			get { return TheApp._focusedControl; }
			set
			{
				var app = TheApp;
				if (app._focusedControl != value)
				{
					// Disposed controls are ignored, as with ActiveWindow.
					if (value == null || !value.IsDisposed)
					{
						app.IsDirty = true;
						app._focusedControl = value;
						app._focusedControlChanged = true;
						app._stateVersion = DateTime.Now.Ticks.ToString();
					}
				}
			}
		}

		#endregion

		#region HasPendingUpdates

		/// <summary>
		/// Gets or sets whether the application has updates that need to be sent to the client.
		/// </summary>
		internal static bool HasPendingUpdates
		{
			get { return TheApp._hasPendingUpdates; }
			set { TheApp._hasPendingUpdates = value; }
		}

		#endregion

		#region Services

		/// <summary>
		/// Gets the service container for this Application.
		/// </summary>
		/// <value>
		/// A <see cref="ServiceProvider"/>  that represents the container for the heap of services
		/// that pertain to the current application domain.
		/// </value>
		public static ServiceProvider Services
		{
			get
			{
				if (_services == null)
				{
					lock (typeof(Application))
					{
						if (_services == null)
							_services = new ServiceProvider();
					}
				}
				return _services;
			}
		}

		#endregion

		#region Exit

		/// <summary>
		/// Stops the running of the current application.
		/// </summary>
		/// <remarks>
		/// Calling this method is the same as calling the <see cref="IDisposable.Dispose"/> on <see cref="Application"/>.
		/// </remarks>
		public static void Exit()
		{
			var app = TheApp;
			// Dispose runs at most once; later Exit or Expire calls do nothing after termination.
			if (!app._terminated)
				app.Dispose();
		}

		internal static void Expire()
		{
			var app = TheApp;
			if (!app._terminated)
			{
				// Flagged as expired before disposing so the dispose logic can tell expiry from a
				// normal exit.
				app._expired = true;
				app.Dispose();
			}
		}
		
		#endregion

		#region LoadTheme

		/// <summary>
		/// Loads the specified theme for the application including optional mixins.
		/// </summary>
		/// <param name="name">The name of the theme to load.</param>
		/// <param name="mixins">An array of mixin names to apply to the theme.</param>
		public static void LoadTheme(string name, string[] mixins = null)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			// An empty name leaves the current theme unchanged, while null throws.
			if (name.Length == 0)
				return;

			// A separate theme instance is requested when mixins are given, so mixins are not
			// applied to the shared one.
			Theme = ClientTheme.GetInstance(name, mixins != null).ApplyThemeMixins(false, mixins);
		}

		#endregion

		#region LoadPackages

		/// <summary>
		/// Loads the specified packages on the client.
		/// </summary>
		/// <param name="packages">A list of packages and settings to load.</param>
		/// <param name="callback">Receives the result of the load.</param>
		public static void LoadPackages(IEnumerable<Widget.Package> packages, Action<bool> callback = null)
		{
			if (packages == null)
				throw new ArgumentNullException(nameof(packages));

			// An empty package list sends nothing to the client, and the callback is never
			// invoked.
			if (packages.Count() == 0)
				return;

			// The callback is pinned with a GCHandle and passed as a raw pointer so it stays alive
			// until the client answers; without a callback IntPtr.Zero is sent. The handle is not
			// freed here.
			Call("loadPackages", new object[] {
				packages.Select(p => new { p.Name, p.Source, p.Integrity }).ToArray(),
				callback != null? (IntPtr)GCHandle.Alloc(callback) : IntPtr.Zero });
		}

		#endregion
	}
}
