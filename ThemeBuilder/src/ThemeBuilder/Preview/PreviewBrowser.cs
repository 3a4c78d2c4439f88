using System;
using System.Windows.Forms;

using System.Threading.Tasks;

using Microsoft.Web.WebView2.Core;
using Wisej.Core;
using Wisej.ThemeBuilder.Controls;
using System.ComponentModel;
using Wisej.ThemeBuilder.Properties;
using Wisej.License;

namespace Wisej.ThemeBuilder.Preview
{
	partial class PreviewBrowser : UserControl
	{
		#region Events

		public event AppearanceSelectedHandler AppearanceSelected;

		#endregion

		#region Contructors

		public PreviewBrowser()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Private Fields

		Uri _url;
		private ToolStripButton developerTools;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the URI to load.
		/// </summary>
		public Uri Url
		{
			get
			{
				if (this.DesignMode)
					return _url;

				// At runtime the address is read straight from the browser, so the value reflects
				// navigation done inside the page as well.
				return this.browser.Source;
			}

			set
			{
				// At design time no live browser is used, so the value is kept in a field only for
				// the designer.
				if (this.DesignMode)
				{
					_url = value;
					return;
				}

				this.browser.Source = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Updates the preview with the current theme.
		/// </summary>
		public void UpdateTheme()
		{
			// Before the browser is ready the theme is not sent; browser_DocumentLoaded sends it
			// again once a page has loaded.
			if (this.browser.Ready)
			{
				var theme = ThemeBuilder.CurrentTheme;

				// if it's a mixin we need to serialize it and inline it with the base theme.
				if (theme.IsMixin)
				{
					// The round trip through JSON turns the mixin into a plain object graph, the
					// form ApplyThemeMixins takes alongside the base theme.
					var mixin = WisejSerializer.Parse(WisejSerializer.Serialize(theme, WisejSerializerOptions.CamelCase));
					theme = ThemeBuilder.BaseTheme.ApplyThemeMixins(new object[] { mixin }, true);
				}

				// create the JSON string.
				var json = WisejSerializer.Serialize(theme, WisejSerializerOptions.CamelCase);

				// send the JSON to the browser and update the theme.
				this.browser.InvokeMethodAsync("__WisejLoadTheme", json);
			}
		}

		/// <summary>
		/// Sets the state of an components in the preview UI.
		/// </summary>
		public void SetAppearanceState(string key, string state, bool on)
		{
			this.browser.SetAppearanceState(key, state, on);
		}

		/// <summary>
		/// Attaches the control to an aternative parent.
		/// </summary>
		public void Attach(Control parent)
		{
			// Setting the same parent again is skipped, so the expand and restore buttons keep
			// their state.
			if (this.Parent != parent)
			{
				this.Parent = parent;
				// Hosted in a Form means the pane is floating, so only restore is offered; any
				// other parent means docked, so only expand.
				if (parent is Form)
				{
					expand.Visible = false;
					restore.Visible = true;
				}
				else
				{
					expand.Visible = true;
					restore.Visible = false;
				}

				// The engine may have been switched while floating, when no tab page took its icon.
				this.UpdateSelectedBrowser();
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Setup the site in the control when loaded at runtime.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (this.DesignMode)
				return;

			this.zoom.Text = "100%";

			// Both events share one handler: a full theme switch and an edit to the current theme
			// each resend the whole theme.
			ThemeBuilder.ThemeChanged += ThemeDesigner_ThemeChanged;
			ThemeBuilder.ThemeModified += ThemeDesigner_ThemeChanged;

			this.UpdateSelectedBrowser();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The overflow drop-down is disposed here explicitly because the base dispose of
				// the tool strip is not relied on to release it.
				var overflow = this.toolStrip.OverflowButton.DropDown as ToolStripOverflow;
				if (overflow != null)
					overflow.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Go to the new URL when the user hits return in the address field.
		/// </summary>
		private void url_LostFocus(object sender, EventArgs e)
		{
			// An empty address leaves the page as it is; so does any text that is not an
			// absolute URI.
			if (this.url.Text != "" && Uri.TryCreate(url.Text, UriKind.Absolute, out var address))
				this.browser.Source = address;
		}

		/// <summary>
		/// Moves the focus to the browser when the user hits the return key.
		/// </summary>
		private void url_KeyDown(object sender, KeyEventArgs e)
		{
			// Return only moves focus; the navigation itself happens in url_LostFocus when the
			// text box loses it.
			if (e.KeyCode == Keys.Return)
				this.browser.Focus();
		}

		/// <summary>
		/// Navigation back.
		/// </summary>
		private void goBack_Click(object sender, EventArgs e)
		{
			this.browser.GoBack();
		}

		/// <summary>
		/// Navigation forward.
		/// </summary>
		private void goForward_Click(object sender, EventArgs e)
		{
			this.browser.GoForward();
		}

		/// <summary>
		/// Stop loading the page.
		/// </summary>
		private void stop_Click(object sender, EventArgs e)
		{
			this.browser.Stop();
		}

		/// <summary>
		/// Reloads the page.
		/// </summary>
		private void refresh_Click(object sender, EventArgs e)
		{
			this.browser.Reload();
		}

		/// <summary>
		/// Switches to the expanded view, floating over the designer UI.
		/// </summary>
		private void expand_Click(object sender, EventArgs e)
		{
			ThemeBuilder.FloatPreview(this);
		}

		/// <summary>
		/// Switches to docked mode.
		/// </summary>
		private void restore_Click(object sender, EventArgs e)
		{
			ThemeBuilder.DockPreview(this);
		}

		/// <summary>
		/// Enables or disables the visual buttons in the UI.
		/// </summary>
		void UpdateButtons()
		{
			if (!this.browser.Ready)
			{
				goBack.Enabled = false;
				goForward.Enabled = false;
				stop.Enabled = false;
				refresh.Enabled = false;
			}
			else
			{
				goBack.Enabled = this.browser.CanGoBack;
				goForward.Enabled = this.browser.CanGoForward;
				stop.Enabled = true;
				refresh.Enabled = true;
			}
		}

		/// <summary>
		/// Injects or re-injects the javascript functions that load the theme.
		/// </summary>
		async Task<bool> InjectLoadThemeScript()
		{
			// when navigating to another page the new javascript object is recreated. we need to
			// check it and inject our functions again.
			try
			{
				// Waits up to 10 seconds for the qx framework to appear, which marks the preview
				// page as ready for the loader script.
				if (await Exists("qx.Theme", TimeSpan.FromSeconds(10)))
				{
					// A short 10 ms probe is enough here: qx.Theme is already loaded, so this
					// checks whether this page already has the loader from an earlier injection.
					if (!await Exists("__WisejLoadTheme", TimeSpan.FromMilliseconds(10)))
					{
						var script = ThemeResources.GetResource("LoadTheme.js");
						await this.browser.InvokeScriptAsync(script);
					}

					return true;
				}
			}
			catch { }

			// A timeout or any script failure counts as "not injected"; the caller still goes on
			// to push the theme.
			return false;
		}

		/// <summary>
		/// Checks for the availability of a javascript object.
		/// </summary>
		private async Task<bool> Exists(string name, TimeSpan timeout)
		{
			var start = DateTime.Now;

			do
			{
				// Pumps messages between probes so the UI stays responsive while waiting for the
				// page.
				Application.DoEvents();

				// The name is inserted into the script as plain text and evaluated; a missing
				// object throws inside the page and comes back as false instead of an error.
				if (Convert.ToBoolean(await this.browser.InvokeScriptAsync("(function() { try { return " + name + " != null; } catch(e) { return false; } })()")))
					return true;

			} while ((DateTime.Now - start) < timeout);

			return false;
		}

		/// <summary>
		/// Invoked when the theme designer loads or if the document (url based) has been reloaded.
		/// </summary>
		async void browser_DocumentLoaded(object sender, EventArgs e)
		{
			await InjectLoadThemeScript();

			// Waits one second after injection before the theme is sent, giving the page time to
			// settle first.
			await Task.Delay(1000);

			this.UpdateTheme();
		}

		/// <summary>
		/// Handles the theme change in the designer.
		/// </summary>
		void ThemeDesigner_ThemeChanged(object sender, EventArgs e)
		{
			this.UpdateTheme();
		}

		/// <summary>
		/// Changes the zoom factor.
		/// </summary>
		private void zoom_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The entries are expected to look like "125%"; removing the sign gives 125. Any text
			// that is not a number makes int.Parse throw.
			var factor = int.Parse(this.zoom.Text.Replace("%", ""));
			this.browser.Zoom = factor;
		}

		/// <summary>
		/// An appearance component was selected in the preview.
		/// </summary>
		private void browser_AppearanceSelected(object sender, AppearanceSelectedArgs e)
		{
			if (this.AppearanceSelected != null)
				this.AppearanceSelected(this, e);
		}

		private void browserEdge_Click(object sender, EventArgs e)
		{
			// Nothing happens when the engine is already selected, so the browser is not recreated
			// for nothing.
			if (this.browser.BrowserType != WebBrowserType.Edge)
			{
				this.browser.BrowserType = WebBrowserType.Edge;
				this.UpdateSelectedBrowser();
			}
		}

		private void browserExplorer_Click(object sender, EventArgs e)
		{
			if (this.browser.BrowserType != WebBrowserType.IE)
			{
				this.browser.BrowserType = WebBrowserType.IE;
				this.UpdateSelectedBrowser();
			}
		}

		private void developerTools_Click(object sender, EventArgs e)
		{
			this.browser.ShowDeveloperTools();
		}

		/// <summary>
		/// Shows the selected browser in the dropdown menu.
		/// </summary>
		private void UpdateSelectedBrowser()
		{
			switch (this.browser.BrowserType)
			{
				case WebBrowserType.IE:
					// Developer tools are enabled only for Edge and switched off for IE.
					this.developerTools.Enabled = false;
					this.browserType.Text = this.browserExplorer.Text;
					this.browserType.Image = this.browserExplorer.Image;
					if (this.Parent is TabPage explorerTab)
						explorerTab.ImageKey = "explorer";
					break;
				case WebBrowserType.Edge:
					this.developerTools.Enabled = true;
					this.browserType.Text = this.browserEdge.Text;
					this.browserType.Image = this.browserEdge.Image;
					if (this.Parent is TabPage edgeTab)
						edgeTab.ImageKey = "edge";
					break;
			}
		}

		/// <summary>
		/// Checks the License when the tab is shown.
		/// </summary>
		private void PreviewBrowser_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
				this.CheckDesignerLicense();
		}

		/// <summary>
		/// Checks the license and terminates the componentes if the License is invalid. 
		/// </summary>
		void CheckDesignerLicense()
		{
			// Until the control sits inside a ThemeBuilder form there is no designer to check
			// against, so the check is skipped.
			var designer = this.FindForm() as ThemeBuilder;

			if (designer is null)
				return;

			// The first callback brings the tab into view before the dialog opens; the second
			// marks a CommunityDeveloper license invalid so it cannot unlock the preview.
			LicenseForm.CheckLicense(designer, (license) =>
			{
				// switch to this tab so the license dialog goes behind this tab.
				designer.ShowTab(TabPages.OptionsServer);
			}, (license) =>
			{
				// block access to developers license
				if (license != null && license.LicenseType == LicenseType.CommunityDeveloper)
					license.Valid = false;
			}, false);
		}
		#endregion
	}
}
