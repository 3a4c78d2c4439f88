using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a window or dialog box that makes up an application's user interface.
	/// </summary>
	public partial class Form : ContainerControl, IWisejWindow, IHasResponsiveProfiles
	{
		/// <summary>
		/// Renders the Form on the client.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			IWisejControl me = this;

			// don't render hidden MDI children.
			if (me.IsNew && formState[FORMSTATE_CLOSED])
				return;

			// render the common properties.
			base.OnWebRender(config);

			config.className = "wisej.web.Form";

			// set the topLevel flag.
			config.topLevel = TopLevel;

			// set the mdi child flag.
			config.mdiChild = IsMdiChild;

			// send the mdi client to the window.
			config.mdiClient = _mdiClient;

			// use the resize frame when live resize is off.
			config.useResizeFrame = !LiveResize;

			// the window itself is always enabled, only its content follows Enabled.
			config.enabled = true;
			// The window frame stays enabled so it can still be moved and closed; disabling
			// applies only to the child controls.
			config.contentEnabled = this.Enabled;

			// AcceptButton & CancelButton
			config.acceptButton = AcceptButton;
			config.cancelButton = CancelButton;

			if (IsMdiChild)
			{
				// An MDI child is hosted inside the MDI client area, so it is pinned to the
				// origin, drawn without caption or border, and always reported as maximized
				// regardless of WindowState.
				config.x = config.y = 0;
				config.caption = null;
				config.showCaption = false;
				config.borderStyle = FormBorderStyle.None; // always none on mdichild.
				config.windowState = FormWindowState.Maximized;
				// The close button shows only when both CloseBox and ControlBox are set.
				config.showClose = CloseBox && ControlBox;

				if (_iconSettings != null)
					config.icon = _iconSettings.GetSource("Icon");
			}
			else
			{
				config.borderStyle = this.FormBorderStyle;

				if (_iconSettings != null)
					config.icon = _iconSettings.GetSource("Icon");

				if (_iconLargeSettings != null)
					config.largeIcon = _iconLargeSettings.GetSource("IconLarge");

				// set the caption.
				if (!ControlBox && string.IsNullOrEmpty(Text) || this.FormBorderStyle == FormBorderStyle.None)
				{
					config.caption = null;
					config.showCaption = false;
				}
				else
				{
					config.caption = Text;
					config.showCaption = true;

					if (ControlBox)
					{
						config.showClose = CloseBox;
						config.showMaximize = MaximizeBox;
						config.showMinimize = MinimizeBox;
						config.allowMaximize = MaximizeBox;
						config.allowMinimize = MinimizeBox;
					}
					else
					{
						config.showClose = false;
						config.showMaximize = false;
						config.showMinimize = false;
						config.allowMaximize = false;
						config.allowMinimize = false;
					}

					// modal and modeless dialogs can't be minimized.
					if (this.Modal || this.ModelessDialog)
						config.showMinimize = false;
				}

				// title bar colors.
				config.headerTextColor = _headerForeColor;
				config.headerBackgroundColor = _headerBackColor;
			}

			// Opacity, sizing, movement, ownership and the client event wiring are sent only
			// outside the designer.
			if (!me.DesignMode)
			{
				config.opacity = this.Opacity;

				if (!IsMdiChild)
				{
					config.resizable = Resizable;

					config.keepInBounds = KeepOnScreen;

					// movable
					if (this.ShouldSerializeMovable())
						config.movable = Movable;
					else
						config.movable = TopLevel;

					if (TopLevel)
					{
						// set the owner.
						config.owner = ((IWisejComponent)Owner)?.Id;
					}
				}

				// render the rest of the properties only if this form is TopLevel.
				if (TopLevel)
				{
					// top
					config.alwaysOnTop = TopMost;

					// window state.
					config.windowState = WindowState;

					// On the first render of a maximized window, the restore bounds are sent so
					// the client knows the size to return to when restored.
					if (me.IsNew && WindowState == FormWindowState.Maximized)
					{
						// a new maximized window renders its restore bounds.
						config.y = _restoreBounds.Top;
						config.x = _restoreBounds.Left;
						config.width = _restoreBounds.Width;
						config.height = _restoreBounds.Height;
					}
					else if (!me.IsNew && WindowState != FormWindowState.Normal)
					{
						// remove x, y, width, height when maximized or minimized so we always get new bounds when restored.
						config.Delete("x");
						config.Delete("y");
						config.Delete("width");
						config.Delete("height");
					}

					// A minimized window is hidden on the client, so sending visible would
					// conflict with that state.
					if (this.WindowState == FormWindowState.Minimized)
						config.Delete("visible"); // don't render the visible state of a minimized window.

					// modal
					config.modal = this.Modal || this.ModelessDialog || this.ShowModalMask;

					// ShowInTaskbar
					config.showInTaskbar = this.ShowInTaskbar;

					// StartLocation
					config.startLocation = StartPosition;

					// KeepCentered
					config.keepCentered = KeepCentered;

					// AutoClose
					config.autoClose = AutoClose;
				}

				// events.
				config.wiredEvents.Add("beforeClose", "close", "maximize", "minimize", "restore", "move(Location)", "sizeChanged(Size)", "toolClick(Tool)");

				// Resize start and end events are wired only for resizable windows; other windows
				// never raise them.
				if (Resizable)
					config.wiredEvents.Add("startresize", "endresize");
			}

			// RenderMainMenu
			this.RenderMainMenu(config);

			// Tool buttons are rendered only when a tools collection has been created.
			if (_tools != null)
				config.tools = this._tools.Render();
		}
	}
}
