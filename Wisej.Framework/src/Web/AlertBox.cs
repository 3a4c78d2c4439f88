using System;
using System.Collections;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web;

/// <summary>
/// Shows a toast like notification window with a message.
/// </summary>
[ApiCategory("Notifications")]
public class AlertBox : Component {
	#region Class Methods

	/// <summary>
	/// Shows a notification window with a message at the bottom right corner of the execution window.
	/// </summary>
	/// <param name="text">The message to show.</param>
	/// <param name="icon">The icon to show in the notification.</param>
	/// <param name="showCloseButton">true to show the close button; otherwise, false. The default value is null to show the close button only when the AlertBox doesn't close automatically.</param>
	/// <param name="alignment">Defines the anchor in the execution area.</param>
	/// <param name="autoCloseDelay">Specifies the time, in milliseconds, after which the window is automatically closed.</param>
	/// <param name="onclose">Called when the notification window is closed, either through the close button or when it gets closed automatically. If the user code captures the state of the object, the object must be disposed at this point.</param>
	/// <param name="showProgressBar">true to show the progress bar; otherwise, false. The default value is null to show the progress bar only when the AlertBox is automatically closing.</param>
	/// <param name="allowHtml">true to allow HTML in the message. The default value is true.</param>
	public static void Show(string text, MessageBoxIcon icon = MessageBoxIcon.Information, bool? showCloseButton = null, ContentAlignment alignment = ContentAlignment.BottomRight, int autoCloseDelay = 5000, Action onclose = null, bool? showProgressBar = null, bool allowHtml = true) {
		// The constructor result is not kept; the component registers itself and is shown on the
		// next render, then disposes itself there.
		new AlertBox(text, icon, showCloseButton, alignment, autoCloseDelay, onclose, showProgressBar, allowHtml);
	}

	/// <summary>
	/// Renders the core.
	/// </summary>
	protected override void OnWebRender(dynamic config) {
		base.OnWebRender((object)config);

		config.className = "wisej.web.AlertBox";
		config.icon = icon;
		config.topLevel = true;
		config.showCloseButton = showCloseButton;
		config.alignment = alignment;
		config.autoCloseDelay = autoCloseDelay;
		config.message = TextUtils.EscapeText(text, allowHtml);
		// Left out when null so the client decides, showing the bar only while auto closing.
		if (showProgressBar != null) {
			config.showProgressBar = showProgressBar;
		}

		if (closeProxy != null)
			config.closeProxy = ((IWisejComponent)closeProxy).Id;

		// The instance is rendered once and then disposed; the close callback lives on in the
		// separate proxy, which is referenced by id and disposes itself after the close event.
		Dispose();
	}

	/// <summary>
	/// Collects an additional reference to wire for this component that are not part of the component hierarchy.
	/// </summary>
	protected override void OnAddReferences(IList list) {
		// The proxy is outside the component hierarchy, so it must be listed here for the client
		// to wire its close event.
		if (closeProxy != null)
			list.Add(closeProxy);

		base.OnAddReferences(list);
	}

	#endregion

	#region CloseProxy

	/// <summary>
	/// CloseProxy object used to wire a close event when an Action was specified.
	/// </summary>
	private class CloseProxy : Component {
		private Action onclose;

		public CloseProxy(Action onclose) {
			this.onclose = onclose;
		}

		/// <summary>
		/// Receives events from the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {
			if (e.Type == "close") {
				// The callback runs before disposal, so it can still use state captured from this
				// proxy.
				onclose();
				Dispose();
			}
			base.OnWebEvent(e);
		}

		/// <summary>
		/// Renders the core.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			config.className = "wisej.web.alertbox.CloseProxy";
			config.wiredEvents = new WiredEvents();
			config.wiredEvents.Add("close");
		}
	}

	#endregion

	private AlertBox(string text, MessageBoxIcon icon, bool? showCloseButton, ContentAlignment alignment, int autoCloseDelay, Action onclose, bool? showProgressBar, bool allowHtml) {
		this.text = text;
		this.icon = icon;
		this.alignment = alignment;
		this.autoCloseDelay = autoCloseDelay;
		this.showProgressBar = showProgressBar;
		this.allowHtml = allowHtml;

		if (showCloseButton != null)
			this.showCloseButton = (bool)showCloseButton;
		else
			this.showCloseButton = autoCloseDelay <= 0;

		// A proxy is created only when a callback is given, so without one no close event is wired
		// or sent back to the server.
		if (onclose != null)
			this.closeProxy = new CloseProxy(onclose);

		// This object disposes itself in OnWebRender.
		GC.SuppressFinalize(this);
	}

	#region Fields

	private string text;
	private MessageBoxIcon icon;
	private int autoCloseDelay;
	private bool showCloseButton;
	private bool? showProgressBar;
	private bool allowHtml;
	private ContentAlignment alignment;
	private CloseProxy closeProxy;

	#endregion
}
