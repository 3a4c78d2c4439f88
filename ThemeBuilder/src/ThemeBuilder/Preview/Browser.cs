using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// An hosting WebBrowser control implemented with the EDGE browser for rendering the applications inside a .NET winforms UI.
	/// </summary>
	class Browser : WebBrowser
	{
		#region Events

		/// <summary>
		/// Fired when an appearance component is selected in the preview.
		/// </summary>
		public event AppearanceSelectedHandler AppearanceSelected;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of Browser.
		/// </summary>
		public Browser()
		{
			// Exposes the ScriptManager methods to the page script, so errors, traces and element
			// clicks in the preview are routed back to this control.
			this.ScriptingObject = new ScriptManager(this);
		}

		#endregion

		#region Public Methods

		public void SetAppearanceState(string key, string state, bool on)
		{
			this.InvokeMethodAsync("__WisejSetWidgetState", key, state, on);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// The JavaScript in the browser has raised an error.
		/// </summary>
		internal void OnError(string type, string message, string stack)
		{
			// Blocks the UI thread until dismissed, so each script error needs its own click.
			MessageBox.Show(message, type, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// An appearance component was selected in the preview.
		/// </summary>
		internal void OnAppearanceSelected(string appearanceKey)
		{
			// DynamicInvoke runs every subscriber in turn; with none attached the null check skips
			// the call and the click is dropped.
			this.AppearanceSelected?.DynamicInvoke(this, new AppearanceSelectedArgs() { Key = appearanceKey });
		}

		#endregion
	}

	class AppearanceSelectedArgs : EventArgs
	{
		public string Key { get; set; }
	}

	/// <summary>
	/// Script object to be invoked inside the preview browser.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class ScriptManager
	{
		Browser browser;

		internal ScriptManager(Browser browser)
		{
			this.browser = browser;
		}

		/// <summary>
		/// The JavaScript has raised an error.
		/// </summary>
		public void OnError(string type, string message, string stack)
		{
			this.browser.OnError(type, message, stack);
		}

		/// <summary>
		/// The JavaScript is sending a trace message.
		/// </summary>
		public void OnTrace(string message)
		{
			// Goes only to the trace listeners; nothing is shown to the user.
			System.Diagnostics.Trace.TraceInformation(message);
		}

		/// <summary>
		/// The preview UI has been clicked.
		/// </summary>
		public void OnElementClick(string appearanceKey)
		{
			// Runs inside the browser's callback into the script object, so handlers further down
			// the chain should return quickly.
			this.browser.OnAppearanceSelected(appearanceKey);
		}
	}
}
