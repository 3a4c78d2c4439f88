using System;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// Preview tab: a browser showing the built-in preview page (Preview.html with LoadTheme.js),
	/// served from the temp folder by the <see cref="HttpInternalServer"/> on 127.0.0.1. The page
	/// draws one sample element per appearance of the current theme, takes the theme again on
	/// every change, and reports the appearance of a clicked element.
	/// </summary>
	internal class PreviewPanel : UserControl
	{
		private readonly Browser browser;

		public PreviewPanel()
		{
			this.browser = new Browser { Dock = DockStyle.Fill, BrowserType = WebBrowserType.Edge };
			this.browser.AppearanceSelected += browser_AppearanceSelected;
			this.browser.DocumentLoaded += browser_DocumentLoaded;
			this.Controls.Add(this.browser);
		}

		/// <summary>
		/// Fired when an element of the preview is clicked.
		/// </summary>
		public event AppearanceSelectedHandler AppearanceSelected;

		/// <summary>
		/// Shows or clears a state of the preview elements of an appearance.
		/// </summary>
		public void SetAppearanceState(string key, string state, bool on)
		{
			if (this.browser.Ready)
				this.browser.SetAppearanceState(key, state, on);
		}

		/// <summary>
		/// Loads the preview page again, left to right or right to left as the main window says.
		/// </summary>
		public void Reload()
		{
			if (this.DesignMode || !HttpInternalServer.IsListening)
				return;

			var rtl = (FindForm() as ThemeBuilder)?.IsRightToLeft == true;
			this.browser.Source = new Uri(string.Format("http://127.0.0.1:{0}/Preview.html?rtl={1}", HttpInternalServer.Port, rtl ? 1 : 0));
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			if (this.DesignMode)
				return;

			// the page and its script are served from the temp folder.
			ThemeResources.Extract("LoadTheme.js");
			ThemeResources.Extract("Preview.html");
			HttpInternalServer.Start();

			ThemeBuilder.ThemeChanged += ThemeBuilder_ThemeChanged;
			ThemeBuilder.ThemeModified += ThemeBuilder_ThemeChanged;

			Reload();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ThemeBuilder.ThemeChanged -= ThemeBuilder_ThemeChanged;
				ThemeBuilder.ThemeModified -= ThemeBuilder_ThemeChanged;
			}
			base.Dispose(disposing);
		}

		private void ThemeBuilder_ThemeChanged(object sender, EventArgs e)
		{
			UpdateTheme();
		}

		private void browser_DocumentLoaded(object sender, EventArgs e)
		{
			UpdateTheme();
		}

		/// <summary>
		/// Sends the current theme to the page, a mixin applied to its base theme.
		/// </summary>
		private void UpdateTheme()
		{
			if (!this.browser.Ready)
				return;

			var theme = ThemeBuilder.CurrentTheme;
			if (theme.IsMixin)
			{
				var mixin = WisejSerializer.Parse(WisejSerializer.Serialize(theme, WisejSerializerOptions.CamelCase));
				theme = ThemeBuilder.BaseTheme.ApplyThemeMixins(new object[] { mixin }, true);
			}

			this.browser.InvokeMethodAsync("__WisejLoadTheme", WisejSerializer.Serialize(theme, WisejSerializerOptions.CamelCase));
		}

		private void browser_AppearanceSelected(object sender, AppearanceSelectedArgs e)
		{
			this.AppearanceSelected?.Invoke(this, e);
		}
	}
}
