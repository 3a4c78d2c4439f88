namespace Wisej.Web {
	#region Namespaces.

	using Wisej.Core;
	using System;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	#endregion
		
	/// <summary>
	/// Represents a window that can be sized, moved, and closed.
	/// </summary>
	/// <remarks>
	/// <para>
	/// You can also use the Form class to display a dialog box in an application. 
	/// You can display a dialog box, which is a form typically used to obtain or display information in a modal or non-modal manner. 
	/// Typically, a form displayed in this manner will not be sizable and will have borders suitable for dialog boxes.
	/// </para>
	/// </remarks>
	public partial class Form : ContainerControl, IWisejWindow {

		/// <summary>
		/// Called by the framework to generate the control's JSON config.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			// never render forms that were closed before being rendered.
			if (((IWisejComponent)this).IsNew && GetFormState(FORMSTATE_CLOSED)) {
				return;
			}

			// Runs only after the early exit above, so a form closed before its first render adds
			// nothing to the config, not even the base settings.
			base.OnWebRender((object)config);

			config.className = "wisej.web.Form";

			config.topLevel = TopLevel;

			config.mdiChild = IsMdiChild;

			config.mdiClient = this._mdiClient;

			// With LiveResize off, the client resizes through a frame instead of redrawing the
			// content while dragging.
			config.useResizeFrame = !LiveResize;

			// The window itself stays enabled and only its content follows Enabled, so a disabled
			// form can still be moved and closed.
			config.enabled = true;
			config.contentEnabled = base.Enabled;

			// An MDI child always fills its client area: origin at 0,0, no caption, no border and
			// maximized, whatever its own settings say.
			if (IsMdiChild) {
				config.x = 0;
				
				config.y = 0;

				config.caption = null;
				config.showCaption = false;

				config.borderStyle = FormBorderStyle.None;
				config.windowState = FormWindowState.Maximized;

				config.showClose = CloseBox && ControlBox;
				config.acceptButton = this.AcceptButton;
				config.cancelButton = this.CancelButton;

				if (this._iconSettings != null)
					config.icon = this._iconSettings.GetSource(nameof(this.Icon));
			}
			else {
				if (this.TopLevel) {
					config.resizable = (this.FormBorderStyle == FormBorderStyle.Sizable ||
						this.FormBorderStyle == FormBorderStyle.SizableToolWindow);
				}
				config.borderStyle = this.FormBorderStyle;

				if (this._iconSettings != null)
					config.icon = this._iconSettings.GetSource(nameof(this.Icon));

				if (this._iconLargeSettings != null)
					config.largeIcon = this._iconLargeSettings.GetSource(nameof(this.IconLarge));

				// With no border, or with no control box and no text, the header would be empty,
				// so the caption is hidden.
				if (this.FormBorderStyle == FormBorderStyle.None || (!this.ControlBox && String.IsNullOrEmpty(this.Text))) {
					config.caption = null;
					config.showCaption = false;
				}

				else {
					config.caption = this.Text;
					config.showCaption = true;

					if (this.ControlBox) {
						config.showClose = CloseBox;
						config.showMaximize = MaximizeBox;
						config.showMinimize = MinimizeBox;

						config.allowMaximize = MaximizeBox;
						config.allowMinimize = MinimizeBox;
					}
					else {
						config.showClose = false;
						config.showMaximize = false;
						config.showMinimize = false;

						config.allowMaximize = false;
						config.allowMinimize = false;
					}

					// Modal forms and modeless dialogs never show a minimize button, even when
					// MinimizeBox is set.
					if (this.Modal || ModelessDialog) {
						config.showMinimize = false;
					}
				}

				config.headerTextColor = this._headerForeColor;
				config.headerBackgroundColor = this._headerBackColor;
			}

			// In design mode none of the runtime window state is sent and no events are wired.
			if (!((IWisejComponent)this).DesignMode) {
				config.opacity = Opacity;
				if (TopLevel) {
					config.alwaysOnTop = TopMost;
					config.windowState = WindowState;
					config.keepOnScreen = KeepOnScreen;

					if (((IWisejComponent)this).IsNew && this.WindowState == FormWindowState.Maximized) {
						// NOTE: don't use size and locati0n when a maximized form is
						// created because the size and location of the window are not known
						// and most of the time it shows in the top-left corner of the screen
						// for a split seconds., we let the client adjust for that.
						// - set restore bounds for browsers without the F11 key.
						config.y = this._restoreBounds.Top;
						// The client gets the restore bounds here, so un-maximizing a new form has
						// a size and place to return to.
						config.x = this._restoreBounds.Left;
						config.width = this._restoreBounds.Width;
						config.height = this._restoreBounds.Height;
					}
					else if (!((IWisejComponent)this).IsNew && this.WindowState != FormWindowState.Normal) {
						// delete the bounds when the form is not new.
						config.Delete("x");
						config.Delete("y");
						config.Delete("width");
						config.Delete("height");
					}

					// A minimized form does not send a visible value, so its visibility is not set
					// by this render.
					if (this.WindowState == FormWindowState.Minimized)
						config.Delete("visible");

					if (this.ShouldSerializeMovable()) { 
						config.movable = this.Movable;
					}
					else {
						// always true for top level forms.
						config.movable = this.TopLevel;
					}

					// blocking state.
					config.modal = this.Modal || this.ModelessDialog || this.ShowModalMask;

					config.showInTaskbar = ShowInTaskbar;

					config.startLocation = this.StartPosition;

					config.keepCentered = this.KeepCentered;
					config.autoClose = this.AutoClose;

					config.acceptButton = this.AcceptButton;
					config.cancelButton = this.CancelButton;

					// A size limit of zero or less is sent as null, meaning that side has no
					// limit. For example, MinimumSize 300x0 sends minWidth 300 and minHeight null.
					if (this.MinimumSize.Width > 0) {
						config.minWidth = this.MinimumSize.Width;
					}
					else {
						config.minWidth = null;
					}
					if (this.MaximumSize.Width > 0) { 
						config.maxWidth = this.MaximumSize.Width;
					}
					else {
						config.maxWidth = null;
					}
					if (this.MinimumSize.Height > 0) {
						config.minHeight = this.MinimumSize.Height;
					}
					else {
						config.minHeight = null;
					}

					if (this.MaximumSize.Height > 0) {
						config.maxHeight = this.MaximumSize.Height;
					}
					else {
						config.maxHeight = null;
					}
				}
				
				// The names in parentheses are the values the client reports back with each event.
				config.wiredEvents.Add("beforeClose", "close", "maximize", "minimize", "restore", "move(Location)", "sizeChanged(Size)", "toolClick(Tool)");
			}

			this.RenderMainMenu(config);
			
			if (_tools != null) {
				config.tools = _tools.Render();
			}
		}
	}
}
