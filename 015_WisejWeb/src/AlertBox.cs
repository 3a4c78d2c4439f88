using System;
using System.Collections;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays an informational or warning message in a closable window.
	/// </summary>
	public class AlertBox : Component
	{
		/// <summary>
		/// Hidden helper whose only job is to receive the client "close" event and run the caller's
		/// callback once.
		/// </summary>
		class CloseProxy : Component
		{
			private Action onclose;

			public CloseProxy(Action onclose)
			{
				this.onclose = onclose;
			}

			protected override void OnWebEvent(WisejEventArgs e)
			{
				switch (e.Type)
				{
					// The callback runs before the proxy disposes itself, so it fires at most once
					// per alert.
					case "close":
						this.onclose();
						Dispose();
						break;
				}

				base.OnWebEvent(e);
			}

			protected override void OnWebRender(dynamic config)
			{
				base.OnWebRender(config);

				config.className = "wisej.web.alertbox.CloseProxy";
				config.wiredEvents = new WiredEvents();
				config.wiredEvents.Add("close");
			}
		}

		private string text;
		private MessageBoxIcon icon;
		private int autoCloseDelay;
		private bool showCloseButton;
		private bool? showProgressBar;
		private ContentAlignment alignment;
		private CloseProxy closeProxy;

		AlertBox(string text, MessageBoxIcon icon, bool? showCloseButton, ContentAlignment alignment, int autoCloseDelay, Action onclose, bool? showProgressBar)
		{
			this.text = text;
			this.icon = icon;
			this.alignment = alignment;
			this.autoCloseDelay = autoCloseDelay;
			this.showProgressBar = showProgressBar;

			// if showCloseButton is not specified,
			// the button will be shown only if autoCloseDelay is 0.
			if (showCloseButton != null)
				this.showCloseButton = showCloseButton.Value;
			else
				this.showCloseButton = autoCloseDelay <= 0;

			// No proxy is created without a callback, so the client is never asked to report
			// closing when nobody listens.
			if (onclose != null)
			{
				closeProxy = new CloseProxy(onclose);
			}

			// Show keeps no reference to the instance, and disposal happens in OnWebRender, so
			// finalization is not needed.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Shows an alert box with the specified message.
		/// </summary>
		/// <param name="text">Message to display.</param>
		public static void Show(string text, 
			MessageBoxIcon icon = MessageBoxIcon.Information, 
			bool? showCloseButton = null, 
			ContentAlignment alignment = ContentAlignment.BottomRight,
			int autoCloseDelay = 5000,
			Action onclose = null,
			bool? showProgressBar = null)
		{
			new AlertBox(text, icon, showCloseButton, alignment, autoCloseDelay, onclose, showProgressBar);
		}

		protected override void OnAddReferences(IList list)
		{
			// The proxy must be registered as a reference, or the client could not resolve the
			// closeProxy id it is given.
			if (closeProxy != null)
			{
				list.Add(closeProxy);
			}

			base.OnAddReferences(list);
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.AlertBox";
			config.icon = icon;
			config.topLevel = true;
			config.showCloseButton = showCloseButton;
			config.alignment = alignment;
			config.autoCloseDelay = autoCloseDelay;
			config.message = TextUtils.EscapeTextInternal(this.text, true, false, true);

			// Left unset when null so the client chooses its own default for the progress bar.
			if (showProgressBar != null)
				config.showProgressBar = showProgressBar;

			if (closeProxy != null)
				config.closeProxy = ((IWisejComponent)closeProxy).Id;

			// no need to sync the rendering of this element ever again because 
			// it only lives for a limited time.
			Dispose();
		}
	}
}
