using Microsoft.CSharp.RuntimeBinder;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using System.Threading.Tasks;

namespace Wisej.Web {

	/// <summary>
	/// Represents a shortcut menu.
	/// </summary>
	[ToolboxItem(true), DefaultEvent("Popup"), ToolboxBitmap(typeof(System.Windows.Forms.ContextMenu)),
	 TypeConverter(typeof(ContextMenuConverter))]
	[Designer("Wisej.Web.Design.MenuDesigner, Wisej.Web.Design")]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class ContextMenu: Menu {

		#region Fields

		private Action<ContextMenu> _onClose = null;
		private RightToLeft _rightToLeft = RightToLeft.Inherit;

		#endregion

		#region Constructors

		/// <summary>
		///  Initializes a new instance of the <see cref='ContextMenu'/> class.
		/// </summary>
		public ContextMenu() : base(null) {
		}

		/// <summary>
		///  Initializes a new instance of the <see cref='ContextMenu'/> class, associating the menu with the supplied
		///  <paramref name='menuItems' />.
		/// </summary>
		public ContextMenu(MenuItem[] menuItems) : base(menuItems) {
		}

		#endregion

		#region Events

		/// <summary>
		///  Occurs when the menu collapses
		/// </summary>  
		[SRDescription(nameof(SR.ContextMenuCollapseDescr))]
		public event EventHandler Collapse {
			add => AddHandler(nameof(Collapse), value);
			remove => RemoveHandler(nameof(Collapse), value);
		}

		/// <summary>
		///  Occurs before the menu is displayed
		/// </summary>  
		[SRDescription(nameof(SR.MenuItemOnInitDescr))]
		public event EventHandler Popup {
			add => AddHandler(nameof(Popup), value);
			remove => RemoveHandler(nameof(Popup), value);
		}

		/// <summary>
		///  Raises the <see cref="Collapse"/> event.
		/// </summary>  
		protected virtual void OnCollapse(EventArgs e) {
			// The one-shot close callback runs before the Collapse handlers. This is the callback
			// that completes the Task returned by the ShowAsync overloads.
			var onClose = _onClose;
			_onClose = null;
			onClose?.Invoke(this);

			var eh = (EventHandler)Events[nameof(Collapse)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Raises the <see cref="Popup"/> event.
		/// </summary>  
		protected internal virtual void OnPopup(EventArgs e) {
			var eh = (EventHandler)Events[nameof(Popup)];
			eh?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		///  Gets a value indicating the control that is displaying
		///  this context menu.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ContextMenuSourceControlDescr))]
		public Control SourceControl {
			get {
				// Returns null when the source is a component that isn't a Control.
				return SourceComponent as Control;
			}
			internal set {
				this.SourceComponent = value;
			}
		}

		/// <summary>
		///  Gets a value indicating the component that is displaying
		///  this context menu.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ContextMenuSourceComponentDescr))]
		public IWisejComponent SourceComponent {
			get;
			internal set;
		}

		/// <summary>
		///  Determines the layout of text and other visual
		///  elements used in the control
		/// </summary>
		[AmbientValue(RightToLeft.Inherit)]
		[SRDescription(nameof(SR.MenuRightToLeftDescr))]
		[Localizable(true)]
		public virtual RightToLeft RightToLeft {
			get {
				// An explicit value wins. Otherwise the value comes from the control showing the
				// menu, and is Inherit when there is none.
				if (RightToLeft.Inherit != _rightToLeft)
					return _rightToLeft;

				// not set, just get parent's...
				//
				if (SourceControl == null)
					return RightToLeft.Inherit;

				return SourceControl.RightToLeft;
			}
			set {
				if (_rightToLeft != value) {
					_rightToLeft = value;
					// Update also refreshes SourceControl, so the owner picks up the new
					// direction.
					Update();
				}
			}
		}

		/// <summary>
		///  Whether we should persist this property value.
		/// </summary>
		internal virtual bool ShouldSerializeRightToLeft() {
			// This goes through the getter, so a value inherited from SourceControl also counts as
			// worth persisting.
			return this.RightToLeft != RightToLeft.Inherit;
		}

		/// <summary>
		/// Only the field is cleared; the widget isn't updated here.
		/// </summary>
		private void ResetRightToLeft() {
			_rightToLeft = RightToLeft.Inherit;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Update the client widget.
		/// </summary>
		public override void Update() {
			base.Update();

			// A component that isn't a Control is not refreshed here.
			if (SourceControl != null)
				SourceControl.Update();
		}

		/// <summary>
		///  Disposes of the resources (other than memory) used by
		///  the <see cref='ContextMenu'/>.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Dropping the callback and source releases references to the caller and its control,
			// so neither is kept alive by this menu.
			if (disposing) {
				_onClose = null;
				SourceComponent = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///  Displays the shortcut menu at the specified screen location relative to the specified <see cref="Component"/>.
		/// </summary>
		/// <param name="component">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="position">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		/// <param name="onclose">
		///  The function to call after the menu disappears.
		/// </param>
		public void Show(IWisejComponent component, Placement position, Action<ContextMenu> onclose = null) {
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			// Each Show replaces any earlier callback, so only the most recent caller is notified
			// when the menu disappears.
			_onClose = onclose;
			this.SourceComponent = component;

			Call("show", new object[] { component, null, position });
		}

		/// <summary>
		///  Displays the shortcut menu at the specified screen location relative to the specified <see cref="Component"/>.
		/// </summary>
		/// <param name="component">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="position">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		public Task ShowAsync(IWisejComponent component, Placement position) {
			// The task completes with a null result when the client reports "disappear" for this
			// show.
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

			Show(component, position, (c) => {
				tcs.SetResult(null);
			});

			return tcs.Task;
		}

		/// <summary>
		///  Displays the shortcut menu at the specified screen location.
		/// </summary>
		/// <param name="pos">
		///  The position at which to display the shortcut menu.
		///  The point is in screen coordinates.
		/// </param>
		/// <param name="onclose">
		///  The function to call after the menu disappears.
		/// </param>
		public void Show(Point pos, Action<ContextMenu> onclose = null) {

			_onClose = onclose;

			// With no source, RightToLeft falls back to Inherit unless it was set explicitly, and
			// Update no longer refreshes any control.
			this.SourceComponent = null;

			// Same four-slot margin layout as the control overload, with Y in slot 0 and X in slot
			// 3. No component and no placement are sent, so the point alone positions the menu.
			Call("show", new object[] { null, new int[] { pos.Y, 0, 0, pos.X } });
		}

		/// <summary>
		///  Displays the shortcut menu at the specified screen location.
		/// </summary>
		/// <param name="pos">
		///  The position at which to display the shortcut menu.
		///  The point is in screen coordinates.
		/// </param>
		public Task ShowAsync(Point pos) {
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

			Show(pos, (c) => {
				tcs.SetResult(null);
			});

			return tcs.Task;
		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="position">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		/// <param name="onclose">
		///  The function to call after the menu disappears.
		/// </param>
		public void Show(Control control, Placement position, Action<ContextMenu> onclose = null) {
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			// An invisible control is rejected before _onClose or SourceControl change, so a
			// failed call leaves the previous state intact.
			if (!control.Visible)
				throw new ArgumentException(SR.GetString(SR.ContextMenuInvalidParent), nameof(control));

			_onClose = onclose;
			this.SourceControl = control;

			Call("show", new object[] { control, null, position });

		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="position">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		public Task ShowAsync(Control control, Placement position) {
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

			Show(control, position, (c) => {
				tcs.SetResult(null);
			});

			return tcs.Task;
		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="pos">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		/// <param name="onclose">
		/// The function to call after the menu disappears.
		/// </param>
		public void Show(Control control, Point pos, Action<ContextMenu> onclose = null) {
			Show(control, pos, LeftRightAlignment.Right, onclose);
		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="pos">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		public Task ShowAsync(Control control, Point pos) {
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

			Show(control, pos, (c) => {
				tcs.SetResult(null);
			});

			return tcs.Task;
		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="pos">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		/// <param name="onclose">
		/// The function to call after the menu disappears.
		/// </param>
		public void Show(Control control, Point pos, LeftRightAlignment alignment, Action<ContextMenu> onclose = null) {

			if (control == null)
				throw new ArgumentNullException(nameof(control));

			if (!control.Visible)
				throw new ArgumentException(SR.GetString(SR.ContextMenuInvalidParent), nameof(control));

			_onClose = onclose;
			this.SourceControl = control;

			// Slot 0 carries the vertical offset, and the horizontal offset goes into slot 1
			// (negated) or slot 3, depending on the side. For example, pos (10,20) with Right
			// gives {20,0,0,10} and RightTop; with Left it gives {20,-10,0,0} and LeftTop.
			var margin = new int[] { pos.Y, 0, 0, 0 };

			if (alignment == LeftRightAlignment.Left) {
				margin[1] = -pos.X;
				Call("show", new object[] { control, margin, Placement.LeftTop });
			}
			else {
				margin[3] = pos.X;
				Call("show", new object[] { control, margin, Placement.RightTop });
			}
		}

		/// <summary>
		///  Displays the shortcut menu at the specified control position.
		/// </summary>
		/// <param name="control">
		///  The component to associate with this shortcut menu.
		/// </param>
		/// <param name="pos">
		///  The position at which to display the shortcut menu relative to the associated component.
		/// </param>
		public Task ShowAsync(Control control, Point pos, LeftRightAlignment alignment) {
			TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

			Show(control, pos, alignment, (c) => {
				tcs.SetResult(null);
			});

			return tcs.Task;
		}

		/// <summary>
		///  Duplicates a <see cref='ContextMenu'/>; however, does not duplicate
		///  the collection of associated <see cref='MenuItem'/> controls.
		/// </summary>
		internal ContextMenu Clone() {
			// Subclasses must have a public parameterless constructor, or CreateInstance throws.
			ContextMenu cm = (ContextMenu)Activator.CreateInstance(GetType());
			cm.CloneMenu(this);
			// The clone keeps the same source control, so its inherited direction matches the
			// original's.
			cm.SourceControl = SourceControl;
			// The resolved value is copied, so a direction inherited from the source becomes an
			// explicit setting on the clone.
			cm.RightToLeft = this.RightToLeft;
			// The clone raises the same Popup and Collapse handlers as the original. The pending
			// close callback is not copied.
			cm.Events.AddHandlers(Events);

			return cm;
		}

		private void ProcessShowWebEvent(WisejEventArgs e) {
			// The client reports the opener. If the opener isn't a Control, SourceControl reads
			// null even though the menu is open. This runs before Popup, so handlers can read the
			// opener.
			this.SourceComponent = e.Parameters.Opener as IWisejComponent;
			this.OnPopup(EventArgs.Empty);
		}

		/// <summary>
		/// Called when WisejEventArgs are received from the client.
		/// </summary>
		/// <param name="e">WisejEventArgs containing the event name and event parameters.</param>
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				case "show":
					ProcessShowWebEvent(e);
					break;
				case "disappear":
					this.OnCollapse(EventArgs.Empty);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Called before the widget is rendered to populate its properties.
		/// </summary>
		/// <param name="config">JSON object containing the client's widget properties and initialization code.</param>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			var menu = (IWisejComponent)this;
			config.className = "wisej.web.menu.ContextMenu";
			config.name = this.Name;

			if (!menu.DesignMode) {
				config.wiredEvents = new Wisej.Base.WiredEvents();
				// "show(Opener)" asks the client to send the Opener parameter that
				// ProcessShowWebEvent reads. "disappear" drives OnCollapse.
				config.wiredEvents.Add("show(Opener)", "disappear");
			}

			// Items are sent only with the first render of a new widget, and only when there is at
			// least one item.
			if (!menu.DesignMode && menu.IsNew && ItemCount > 0)
				config.menuItems = MenuItems.Render();
		}

		#endregion
	}

	class ContextMenuConverter: ComponentConverter {

		// To avoid type converter lookups for common cases, need to define a constructor
		// with no parameters, otherwise GetConverter will match to type converter based on Type
		//
		public ContextMenuConverter() : base(typeof(ContextMenu)) { }

		/// <summary>
		/// Returning false keeps designers and property grids from expanding this menu's
		/// properties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			// No properties.
			return false;
		}
	}
}
