using System.Windows.Forms;
using System.Linq;
using System.Web;
using Wisej.Core;
using System.Resources;
using System.Text.RegularExpressions;
using Wisej.Base;
using System.Diagnostics.CodeAnalysis;
using Wisej.Design;
using System.Linq.Expressions;

namespace Wisej.Web
{
	/// <summary>
	/// Represents an object with a visual representation.
	/// </summary>
	public partial class Control
	{
		#region WisejComponent

		/// <summary>
		/// Renders the component.
		/// </summary>
		protected virtual void OnWebRender(dynamic config)
		{
			// The design-time flag is read once here and reused below.
			var control = (IWisejControl)this;

			var isDesignMode = control.DesignMode;
			var parent = this.Parent;
			var parentComponent = parent as IWisejComponent;

			config.className = "wisej.web.Control";
			config.id = control.Id;

			config.y = Top;
			config.x = Left;

			config.name = Name;

			config.width = Width;
			config.height = Height;
			config.enabled = Enabled;

			// wires only the wired events to avoid unnecessary events from the client side.
			config.wiredEvents = new Base.WiredEvents();

			if (_tooltipText != null)
				config.toolTipText = TextUtils.EscapeTextInternal(_tooltipText, false, false, true);

			if (this.AppearanceKey != null)
				config.appearance = this.AppearanceKey;

			switch (this.RightToLeftInternal)
			{
				case RightToLeft.No:
					config.rtl = false;
					break;
				case RightToLeft.Yes:
					config.rtl = true;
					break;
				case RightToLeft.Inherit:

					// in the designer the rtl flag is always sent so that we don't need to do design-time inheritance.
					if (control.DesignMode)
						config.rtl = this.RightToLeft == RightToLeft.Yes;

					// controls without a parent, or that already sent the flag, use the application's value.
					else if (parent == null ||
						(!control.IsNew && control.Configuration.rtl != null))
						config.rtl = Application.RightToLeft;
					break;
			}

			RenderStyle(config);
			RenderWidgetProperties(config);

			// At design time only identity, geometry, style and children are sent, so the
			// designer's preview skips focus, tab order, drag-and-drop and events.
			if (isDesignMode)
			{
				RenderChildren(config, true);
				return;
			}

			config.tabStop = TabStop;

			config.visible = this.VisibleInternal;

			if (Selectable)
			{
				// selectable.
				config.selectable = true;

				// focusable.
				config.focusable = true;

				config.keepFocus = false;
			}
			else
			{
				// selectable.
				config.selectable = false;

				// focusable.
				config.focusable = Focusable;

				// Not selectable, so focus stays on the previously focused widget unless this
				// control can actually take focus.
				config.keepFocus = !Focusable || !CanFocus;
			}

			// writes the parent only when the control is not embedded.
			if (!IsEmbedded)
				config.parent = parentComponent?.Id;

			// tabindex.
			config.tabIndex = TabIndex + 1;

			// Each state bit gates a property that is sent only once it has been set, so unchanged
			// defaults are never written to the client.
			if (state[0x8000ul])
			{
				config.resizableEdges = TranslateResizableEdges(this._resizableEdges);
			}

			// A zero or negative limit becomes null so the client clears the constraint rather
			// than keeping an earlier value.
			if (state[0x400000000000ul])
			{
				// minimum width.
				if (this.MinimumSize.Width > 0)
					config.minWidth = this.MinimumSize.Width;
				else
					config.minWidth = null;

				// maximum width.
				if (this.MaximumSize.Width > 0)
					config.maxWidth = this.MaximumSize.Width;
				else
					config.maxWidth = null;

				// minimum height.
				if (this.MinimumSize.Height > 0)
					config.minHeight = this.MinimumSize.Height;
				else
					config.minHeight = null;

				// maximum height.
				if (this.MaximumSize.Height > 0)
					config.maxHeight = this.MaximumSize.Height;
				else
					config.maxHeight = null;
			}

			// web properties.
			if (_imeMode.HasValue)
				config.imeMode = _imeMode;

			if (state[0x40000ul])
				config.allowMove = this.Movable;

			if (state[0x100000ul])
				config.mouseCapture = this.Capture;

			if (state[0x200000000000ul])
				config.anonymous = this.Anonymous;

			if (ShouldSerializeNativeContextMenu())
				config.nativeContextMenu = this.EnableNativeContextMenu;

			// drag and drop.
			config.draggable = this.AllowDrag;
			config.droppable = this.AllowDrop;

			// context menu override
			if (state[0x200000ul])
				config.contextMenu = this.ContextMenu == null ? null : ((IWisejComponent)this.ContextMenu).Id;

			// accesibility.
			if (this.AccessibleName != null || this.AccessibleDescription != null || this.AccessibleRole != Wisej.Web.AccessibleRole.Default)
			{
				// Sent only when a name, description or non-default role exists. Null name or
				// description values are passed as they are.
				dynamic accessible = new Wisej.Core.DynamicObject(3);
				accessible.name = this.AccessibleName;
				accessible.role = this.AccessibleRole.ToString();
				accessible.description = this.AccessibleDescription;
				config.accessibility = accessible;
			}

			// it's a new control being rendered.
			if (control.IsNew)
			{
				// Children are rendered inline only on the first render. Later updates send just
				// changed properties, and existing children keep their own state.
				RenderChildren(config, false);

				if (this is IWisejWindow)
					RegisterWebMethods(config);
			}

			// Events are wired last so that all properties above are already in the configuration.
			WireWebEvents(config);
		}

		#endregion WisejComponent
	}
}
