using System;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	/// Provides application management members that work with the Wisej framework.
	/// </summary>
	public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized {

		#region State Synchronization

		/// <summary>
		/// Called when the server receives a web-state update from the client.
		/// </summary>
		/// <param name="state">The state sent by the client.</param>
		private void OnWebUpdate(dynamic state) {

			// update the browser size and properties.
			if (state.fullScreen != null)
				_browser.IsFullScreen = state.fullScreen;

			if (state.browserSize != null) {
				double pixelRatio = state.pixelRatio ?? 0d;
				System.Drawing.Size size = new System.Drawing.Size(state.browserSize?.width ?? 0, state.browserSize?.height ?? 0);
				System.Drawing.Size screenSize = new System.Drawing.Size(state.screenSize?.width ?? 0, state.screenSize?.height ?? 0);

				// The event is raised only when size or pixel ratio changes; a screen-size-only
				// change is not applied.
				if (_browser.Size != size || _browser.PixelRatio != pixelRatio) {
					// Empty or zero values mean the client omitted them, so the stored values are
					// kept.
					if (!size.IsEmpty)
						_browser.Size = size;
					if (!screenSize.IsEmpty)
						_browser.ScreenSize = screenSize;
					if (pixelRatio > 0)
						_browser.PixelRatio = pixelRatio;

					RaiseBrowserSizeChanged();
				}
			}

			var version = (string)state.version;
			// Window activation and focus are restored only when the client echoes the current
			// state version, so a stale update cannot undo a newer server-side change.
			var isUpToDate = version == _stateVersion;

			if (isUpToDate) {
				// only if this update contains the response 
				// for the last request.

				var activeWindow = (string)state.activeWindow;
				var focusedControl = (string)state.focusedControl;

				// 1. activate the saved active window.
				if (activeWindow != null) {
					var window = ComponentManager.GetComponent(activeWindow) as IWisejWindow;
					if (window != null && !window.Active && window.IsTopLevel && !window.IsDisposed) {
						try {
							window.Activate();
						}
						finally {
							// In a finally block so the pending-change flag is cleared even if
							// Activate throws, but only when no newer window was requested
							// meanwhile.
							if (window == _activeWindow) {
								// only if this is still the last window requested.
								_activeWindowChanged = false;
							}
						}
					}
				}

				// 2. focus the saved focused control.
				if (focusedControl != null) {
					var control = ComponentManager.GetComponent(focusedControl) as IWisejControl;
					if (control != null && !control.IsDisposed) {
						try {
							control.Focus();
						}
						finally {
							// Clears the pending focus change only if no other control was
							// requested since; a newer request stays pending.
							if (control == _focusedControl) {
								// only if this is still the last control requested.
								_focusedControlChanged = false;
							}
							else {
								// the focus was refused (a failed validation): send the focused control back.
								_focusedControlChanged = true;
								IsDirty = true;
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Updates the pointer and keyboard state from the event and dispatches it.
		/// </summary>
		private void OnWebEvent(WisejEventArgs e) {
			var oldWheelDelta = WheelDelta;
			var oldButtons = MouseButtons;
			var oldModifiers = ModifierKeys;

			if (!e.Pointer.IsEmpty) {
				WheelDelta = e.Pointer.WheelDelta;
				MousePosition = e.Pointer.Location;
				ModifierKeys = e.Pointer.Modifiers;
				MouseButtons = e.Pointer.Button;
			}

			// Runs after the pointer block, so keyboard modifiers override pointer modifiers when
			// an event carries both.
			if (!e.Keyboard.IsEmpty) {
				LockKeys = e.Keyboard.LockKeys;
				ModifierKeys = e.Keyboard.Modifiers;
			}

			// Wheel delta, modifiers and buttons are restored afterwards, so they hold the event's
			// values only while it is dispatched. MousePosition and LockKeys are not restored and
			// keep the last reported values.
			try {
				if (e.Type == "helpRequested")
					ProcessHelpRequestedWebEvent(e);
				else
					ProcessWebEvent(e);
			}
			finally {
				WheelDelta = oldWheelDelta;
				ModifierKeys = oldModifiers;
				MouseButtons = oldButtons;
			}
		}

	}
}
