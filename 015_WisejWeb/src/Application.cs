using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Core.License;
using Wisej.Base;
using System.Reflection;
using System.Data;

namespace Wisej.Web
{
	/// <summary>
	/// Wisej.Net implementation of ApplicationBase to encapsulate the logic that allows the Wisej application class 
	/// to instantiate the main window and manage the open windows of the session.
	/// </summary>
	[Platform(PlatformProvider.ASP_NET)]
	public class Application : ApplicationBase
	{
		#region Constructors

		internal Application()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the strongly typed Application instance.
		/// </summary>
		internal static Application Current
		{
			get { return TheApp as Application; }
		}

		/// <summary>
		/// Gets the client theme for the user session.
		/// </summary>
		public static ClientTheme Theme
		{
			get { return ApplicationBase.Theme; }
		}

		internal MouseButtons MouseButtons { get; set; }

		internal Point MousePosition { get; set; }

		internal Control MouseCapture { get; set; }

		internal Keys ModifierKeys { get; set; }

		internal int WheelDelta { get; set; }

		#endregion

		#region OpenForms

		internal static DragDrop DragDrop { get { return Current._dragDrop; } }
		DragDrop _dragDrop = DragDrop.Instance;

		FormCollection _openForms;
		PageCollection _openPages;
		Desktop _desktop;
		Page _mainPage;

		/// <summary>
		/// Gets a collection of forms opened in the current HTTP session.
		/// </summary>
		public static FormCollection OpenForms
		{
			get
			{
				FormCollection result = FormCollection.Empty;
				var app = Application.Current;

				// The collection is created lazily under the application lock, so concurrent
				// requests in the same session share one wrapper over the open windows. If there
				// is no current application, the Empty collection is never returned because the
				// lock is entered on a null reference.
				app.Lock(() =>
				{
					result = app._openForms;
					if (result == null)
						result = new FormCollection(OpenWindows);
					app._openForms = result;
				});

				return result;
			}
		}

		/// <summary>
		/// Gets a collection of pages opened in the current HTTP session.
		/// </summary>
		public static PageCollection OpenPages
		{
			get
			{
				PageCollection result = PageCollection.Empty;
				var app = Application.Current;

				// Same lazy, locked creation as OpenForms, over the same window list filtered to
				// pages.
				app.Lock(() =>
				{
					result = app._openPages;
					if (result == null)
						result = new PageCollection(OpenWindows);
					app._openPages = result;
				});

				return result;
			}
		}

		/// <summary>
		/// Gets/Sets a Desktop that is shared by all forms of the current HTTP session.
		/// </summary>
		public static Desktop Desktop 
		{ 
			get
			{
				var app = Application.Current;
				return app._desktop;
			}
			set 
			{ 
				var app = Application.Current;

				// Setting the same desktop again does nothing, so Active and Title are not touched
				// twice.
				if (app._desktop != value)
				{
					var currentDeskTop = app._desktop;

					// A disposed desktop is not deactivated, because its state can no longer be
					// changed.
					if (currentDeskTop != null && !currentDeskTop.IsDisposed)
						currentDeskTop.Active = false;

					app._desktop = value;

					var desktop = value;

					if (desktop != null)
					{
						// Only a desktop that is not hosted in another control is stretched to
						// fill the browser.
						if (desktop.Parent == null)
							desktop.Dock = DockStyle.Fill;

						desktop.Active = true;

						// An empty desktop text leaves the current browser title unchanged.
						if (!String.IsNullOrEmpty(desktop.Text))
							Title = desktop.Text;
					}
				}
			}
		}

		/// <summary>
		/// Gets/Sets the main page shared by all forms of the current HTTP session.
		/// </summary>
		public static Page MainPage
		{
			get
			{
				var app = Application.Current;
				return app._mainPage;
			}
			set
			{
				var app = Application.Current;

				if (app._mainPage != value)
				{ 
					var currentPage = app._mainPage;

					if (currentPage != null && !currentPage.IsDisposed)
						currentPage.Active = false;

					app._mainPage = value;

					var page = value;

					if (page != null)
					{
						page.Active = true;

						if (!String.IsNullOrEmpty(page.Text))
							Title = page.Text;

						// When no desktop was assigned, the first Desktop found anywhere in the
						// page's control tree becomes the shared desktop. The setter is bypassed,
						// so that desktop is not activated and the title is not changed.
						if (app._desktop == null)
						{
							Control[] controls = page.Controls.Find(typeof(Desktop), true);
							if (controls != null && controls.Length > 0)
								app._desktop = (Desktop)controls[0];
						}
					}
				}
			}
		}
		#endregion

		#region Methods

		internal static void OnSessionTimeout()
		{
			// Forms are looked up by the full type name, so only one session timeout form is shown
			// however many timeouts fire.
			var sessionTimeoutForm = OpenForms[typeof(SessionTimeoutForm).FullName];
			if (sessionTimeoutForm == null)
			{
				sessionTimeoutForm = new SessionTimeoutForm();
				((Form)sessionTimeoutForm).Show();
			}
		}
		#endregion

		#region OnWebEvent

		/// <summary>
		/// Processes global events received from the client.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// The wheel, buttons and modifier keys are saved here and restored in the finally
			// block, so the values of a client event only apply while it is processed. The mouse
			// position is not restored, so it keeps the last pointer location received.
			var wheelDelta = this.WheelDelta;
			var mouseButtons = this.MouseButtons;
			var modifierKeys = this.ModifierKeys;
			var mousePosition = this.MousePosition;

			// A keyboard event may carry modifiers without pointer data; keyboard modifiers are
			// applied after the pointer ones and win when both are present.
			if (!e.Pointer.IsEmpty)
			{
				this.WheelDelta = e.Pointer.WheelDelta;
				this.MousePosition = e.Pointer.Location;
				this.ModifierKeys = e.Pointer.Modifiers;
				this.MouseButtons = e.Pointer.Button;
			}

			if (!e.Keyboard.IsEmpty)
			{
				this.ModifierKeys = e.Keyboard.Modifiers;
			}

			try
			{
				switch (e.Type)
				{
					case "helpRequested":
						ProcessHelpRequestedWebEvent(e);
						break;

				}

				// The help request is routed to its control before the base handler processes the
				// same event.
				base.OnWebEvent(e);
			}
			finally 
			{
				this.WheelDelta = wheelDelta;
				this.ModifierKeys = modifierKeys;
				this.MouseButtons = mouseButtons;
			}
		}

		private void ProcessHelpRequestedWebEvent(WisejEventArgs e)
		{
			// The target parameter is resolved at run time; if it is not a control that accepts
			// events, the help request is ignored.
			if (((dynamic)e.Parameters).target is IWisejControl ctrl)
				ctrl.Event(e);
		}
		#endregion

		#region License

		internal override bool CheckServerLicense(WisejContext context)
		{
			// If we are running on VS server we always validate the current assembly key (that will always be a valid developer license while testing).
			if (IsDebugServer(context))
			{
				try
				{
					// Load the current assembly license to make Wisej work while literally "running" during development.
					CurrentLicense = LicenseManager.Read(LicenseTypeAttribute.Get(typeof(Application).Assembly));
				}
				catch
				{
				}

				return true;
			}
			else
			{
				// Server runtime license requires enforcement of the max user sessions.
				var valid = true;

				// The license check runs under the application lock so that concurrent requests in
				// one session read and replace CurrentLicense one at a time.
				this.Lock(() =>
				{
					try
					{
						var license = CurrentLicense;
						var licenseKey = WisejConfiguration.LicenseKey;

						// verify if the application license has changed.
						if (license != null && license.Key != licenseKey)
							license = null;

						// check the license only if we don't already have one.
						if (license == null)
							license = LicenseManager.CheckLicense(licenseKey, typeof(Application).Assembly);

						// set the current license.
						CurrentLicense = license;

						if (license != null)
						{
							if (license.Valid)
							{
								// check max user sessions.
								if (license.MaxUsers > 0)
								{
									valid = false;

									// Example: with MaxUsers = 5 and 5 active sessions, the sixth
									// session has no main method or window type and is sent to the
									// NotAvailableUrl page.
									if (SessionManager.ActiveSessionCount >= license.MaxUsers)
									{
										// remove the app main method so it will cause 
										// Wisej.Web.Application to redirect the user to the NotAvailableUrl page.
										MainMethod = null;
										MainWindowType = null;

										// redirect the request to the "not available" page.
										Navigate(context.Configuration.NotAvailableUrl);

										return;
									}
								}

								if (license.IsTrial || license.IsBeta)
								{
									// display the warning
									DisplayLicenseAlert(license);
								}

								return;
							}
							else
							{
								// display the "invalid license" message only when not conrrespondent.
								if (license.Status != LicenseStatus.IncorrectHostName &&
									license.Status != LicenseStatus.IncorrectPlatform)
								{
									// display the alert.
									DisplayLicenseAlert(license);

									// trial or beta.
									if (license.IsTrial ||
										license.IsBeta)
									{
										// after 5 days we block, no warnings for beta or trial.
										if ((DateTime.Now - license.ExpirationDate).TotalDays > 5)
										{
											// remove the app main method.
											MainMethod = null;
											MainWindowType = null;
										}
									}

									// A trial or beta whose host name does not match the wildcard
									// is blocked at once, with no grace period.
									if ((license.IsTrial || license.IsBeta) && license.Status == LicenseStatus.HostNameWildcardMismatch)
									{
										// remove the app main method.
										MainMethod = null;
										MainWindowType = null;
									}
								}
							}
						}
						else
						{
							// no license in the web.config
							DisplayLicenseAlert(null);
						}
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}

					// allow requests to resources, if the license is invalid 
					// always send down this request a service unavailable error.
					valid = false;
				});

				return valid;
			}
		}

		// check if the server is running from IIS or VisualStudio
		private static bool IsDebugServer(WisejContext context)
		{
			// Only requests made to the host name localhost are checked for the server signature;
			// any other host name is never treated as a debug server.
			if (context.HostName == "localhost")
			{
				var serverSignature = context.ServerVariables["SERVER_SOFTWARE"];
				if (!String.IsNullOrEmpty(serverSignature) &&
					serverSignature.StartsWith("Microsoft-IIS"))
				{
					// we are running on localhost,
					// the server is IIS
					// we are not running remotely.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Displays a license error message.
		/// </summary>
		/// <param name="license"></param>
		private void DisplayLicenseAlert(LicenseInfo license)
		{
			// skip fully valid licenses.
			if (license != null && license.Valid)
				if (!license.IsTrial && !license.IsBeta)
					return;

			// license missing.
			if (license == null)
				Wisej.Web.AlertBox.Show(Wisej.Base.SR.GetString("LicenseMissingAlert"),
					MessageBoxIcon.Error,
					false,
					ContentAlignment.TopCenter);
			else
			{
				string expireDate;

				// The minimum and maximum dates both stand for no expiration date and are shown as
				// "-".
				if (license.ExpirationDate == DateTime.MaxValue)
					expireDate = "-";
				else if (license.ExpirationDate == DateTime.MinValue)
					expireDate = "-";
				else
					expireDate = license.ExpirationDate.ToShortDateString();

				// Trial and beta notices are informational and shown in the bottom right corner;
				// all other cases are errors shown at the top center.
				if (license.IsTrial)
					AlertBox.Show(Wisej.Base.SR.GetString("LicenseTrialAlert",
						expireDate), MessageBoxIcon.Information,
							true,
							ContentAlignment.BottomRight);
				else if (license.IsBeta)
					AlertBox.Show(Wisej.Base.SR.GetString("LicenseBetaAlert",
						expireDate), MessageBoxIcon.Information,
							true,
							ContentAlignment.BottomRight);
				else
				{
					var status = license.Status.ToString();

					switch (license.Status)
					{
						case LicenseStatus.InvalidProduct:
							// For an invalid product, the product name is shown on a new line
							// under the status.
							status = license.Status + "<br/>" + license.ProductName;
							break;
					}

					if (license.Valid)
						AlertBox.Show(Wisej.Base.SR.GetString("LicenseErrorAlert",
							status),
								MessageBoxIcon.Error,
								true,
								ContentAlignment.TopCenter);
					else
						AlertBox.Show(Wisej.Base.SR.GetString("LicenseInvalidAlert",
							status, expireDate),
								MessageBoxIcon.Error,
								true,
								ContentAlignment.TopCenter);
				}
			}
		}

		#endregion

		#region Localization

		/// <summary>
		/// Each label starts with "$", which marks it as a resource lookup; the translation is
		/// registered under the text without the "$".
		/// </summary>
		static string[] KnownLabels = new string[]{
			"$Next year",
			"$Next month",
			"$Last year",
			"$Last month"
		};

		internal override void OnLoad(WisejContext context)
		{
			// initialize the control translations with the current 
			// active resx/web.config and SR defaults files.
			LoadControlTranslations();
		}

		internal override void OnReload(WisejContext context)
		{
			// re-initialize the control translations with the current
			// active resx/web.config and SR defaults files.
			LoadControlTranslations();

			// Set the window title.
			var title = _mainPage?.Text ?? _desktop?.Text;
			// The main page text takes precedence over the desktop text, and an empty title leaves
			// the browser title as it is.
			if(!String.IsNullOrEmpty(title))
				ApplicationBase.Title = title;

			// display the license alert when not running on the debug server.
			if (!IsDebugServer(context))
				DisplayLicenseAlert(CurrentLicense);

			// close the session timeout form if it is still open on reload.
			var sessionTimeoutForm = OpenForms[typeof(SessionTimeoutForm).FullName];
			if (sessionTimeoutForm != null)
				sessionTimeoutForm.Close(CloseReason.None);
		}

		private void LoadControlTranslations()
		{
			string key = null;
			string translation = null;

			// read and set all translations for known labels.
			foreach (var label in KnownLabels)
			{
				// The application resources take precedence; the built-in strings are used only
				// when the application has no value. A lookup error is ignored and the next source
				// is tried, so a label with no translation in either source is simply not added.
				key = label.Substring(1);

				// first the application resources.
				try
				{
					translation = GetResourceStringInternal(label);
					if (!String.IsNullOrEmpty(translation))
					{
						AddTranslationInternal(key, translation);
						continue;
					}
				}
				catch
				{
				}

				// then the built in SR.
				try
				{
					translation = Wisej.Base.SR.GetString(label);
					if (!String.IsNullOrEmpty(translation))
					{
						AddTranslationInternal(key, translation);
						continue;
					}
				}
				catch
				{
				}
			}
		}

		#endregion
	}

	#region FormCollection

	/// <summary>
	/// Represents a collection of open forms.
	/// </summary>
	public class FormCollection : System.Collections.ICollection
	{
		private ApplicationBase.WindowCollection target;

		#region Constructors

		internal FormCollection(ApplicationBase.WindowCollection target)
		{
			this.target = target;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the count of open forms.
		/// </summary>
		public int Count
		{
			get
			{
				// The underlying window list also holds pages, so the count is computed by
				// filtering on every call.
				return target.Where(o => o is Form).Count();
			}
		}

		#endregion

		#region Methods

		internal void Add(Form form)
		{
			target.Add(form);
		}

		internal void Remove(Form form)
		{
			target.Remove(form);
		}

		/// <summary>
		/// Returns true if the specified form is contained in the current open instance.
		/// </summary>
		/// <param name="form"></param>
		/// <returns></returns>
		internal bool Contains(Form form)
		{
			return target.Contains(form);
		}

		/// <summary>
		/// Returns the form at the specified zero-based index in the list of open forms.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Form this[int index]
		{
			get
			{
				// The index counts only forms and skips other windows. Example: with windows
				// [page, form A, form B], index 1 returns form B. A negative index or one past the
				// last form throws.
				if (index > -1)
				{
					foreach (var item in target)
						if (item is Form)
						{
							if (index == 0)
								return (Form)item;

							index--;
						}
				}

				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns the open form with the specified name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Form this[string name]
		{
			// A window with that name that is not a form returns null, the same as a name that is
			// not found.
			get { return target[name] as Form; }
		}

		/// <summary>
		/// Returns an enumerator to use to iterate the collection of forms.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return (from o in target where (o is Form) select o).GetEnumerator();
		}

		#endregion

		#region ICollection

		/// <summary>
		/// Only forms are copied, so the array needs room for Count items starting at index, not
		/// for all windows.
		/// </summary>
		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			(from o in target where (o is Form) select o).ToArray()
			.CopyTo(array, index);
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return this; }
		}

		#endregion

		/// <summary>
		/// Empty wraps the shared empty window list and is never replaced.
		/// </summary>
		internal static FormCollection Empty = new FormCollection(ApplicationBase.WindowCollection.Empty);
	}
	#endregion

	#region PageCollection

	/// <summary>
	/// Represents a collection of pages.
	/// </summary>
	public class PageCollection : System.Collections.ICollection
	{
		private ApplicationBase.WindowCollection target;

		#region Constructors

		internal PageCollection(ApplicationBase.WindowCollection target)
		{
			this.target = target;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the count of open pages.
		/// </summary>
		public int Count
		{
			get
			{
				return target.Where(o => o is Page).Count();
			}
		}

		#endregion

		#region Methods

		internal void Add(Page page)
		{
			target.Add(page);
		}

		internal void Remove(Page page)
		{
			target.Remove(page);
		}

		/// <summary>
		/// Returns true if the specified page is contained in the current open instance.
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
		internal bool Contains(Page page)
		{
			return target.Contains(page);
		}

		/// <summary>
		/// Returns the page at the specified zero-based index in the list of open pages.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Page this[int index]
		{
			get
			{
				// The index counts only pages and skips other windows. A negative index or one
				// past the last page throws.
				if (index > -1)
				{
					foreach (var item in target)
						if (item is Page)
						{
							if (index == 0)
								return (Page)item;

							index--;
						}
				}

				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns the open page with the specified name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Page this[string name]
		{
			// A window with that name that is not a page returns null, the same as a name that is
			// not found.
			get { return target[name] as Page; }
		}

		/// <summary>
		/// Returns an enumerator to use to iterate the collection of pages.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return (from o in target where (o is Page) select o).GetEnumerator();
		}

		#endregion

		#region ICollection

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			(from o in target where (o is Page) select o).ToArray()
			.CopyTo(array, index);
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return this; }
		}

		#endregion

		internal static PageCollection Empty = new PageCollection(ApplicationBase.WindowCollection.Empty);
	}
	#endregion
}
