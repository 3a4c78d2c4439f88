using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Core;

#if USE_SYSTEM_DRAWING
namespace System.Windows.Forms
#else
namespace Wisej.Web
#endif
{

	/// <summary>
	/// Represents a shortcut menu.
	/// </summary>
	/// 
	/// <nodoc/>
	[ApiCategory("Menus")]
	[DefaultEvent("Popup")]
	[ToolboxItem(true)]
	[Designer("Wisej.Design.MenuDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[TypeConverter(typeof(ContextMenuConverter))]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "ContextMenu.bmp")]
	public class ContextMenu : Menu
	{
		private Action<ContextMenu> _onClose = null;
		private RightToLeft _rightToLeft = RightToLeft.Inherit;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		public ContextMenu() : base(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		/// <param name="menuItems">An array of <see cref="MenuItem"/> object associated with the shortcut menu.</param>
		public ContextMenu(MenuItem[] menuItems)
			: base(menuItems)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		/// <param name="container">IContainer</param>
		public ContextMenu(IContainer container) : this()
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			container.Add(this);
		}
		#region events

		/// <summary>
		/// Occurs when the context menu is collapsed.
		/// </summary>
		[SRDescription(nameof(SR.ContextMenuCollapseDescr))]
		public event EventHandler Collapse
		{
			add { AddHandler("Collapse", value); }
			remove { RemoveHandler("Collapse", value); }
		}

		/// <summary>
		/// Occurs before the context menu is displayed.
		/// </summary>
		[SRDescription(nameof(SR.ContextMenuLoadDescr))]
		public event EventHandler Load
		{
			add { AddHandler("Load", value); }
			remove { RemoveHandler("Load", value); }
		}


		/// <summary>
		/// Occurs before the context menu is shown.
		/// </summary>
		[SRDescription(nameof(SR.ContextMenuPopupDescr))]
		public event EventHandler Popup
		{
			add { AddHandler("Popup", value); }
			remove { RemoveHandler("Popup", value); }
		}

		/// <summary>
		/// Raises the <see cref="Collapse"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCollapse(EventArgs e)
		{
			if (_onClose != null)
			{
				var c = _onClose;
				_onClose = null;
				c(this);
			}

			(Events["Collapse"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Popup"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPopup(EventArgs e)
		{
			(Events["Popup"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Load"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnLoad(EventArgs e)
		{
			(Events["Load"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when an item is added to the menu.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MenuEventArgs"/> that contains the event data.</param>
		protected override void OnMenuItemAdded(MenuItemEventArgs e)
		{
			base.OnMenuItemAdded(e);

			if (MenuItems.Count == 1)
			{
				if (SourceControl?.AutoSize == true)
					SourceControl.Parent?.PerformLayout(SourceControl, "MenuItems");
			}
		}

		/// <summary>
		/// Occurs when an item is removed from the menu.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MenuEventArgs"/> that contains the event data.</param>
		protected override void OnMenuItemRemoved(MenuItemEventArgs e)
		{
			base.OnMenuItemRemoved(e);

			if (MenuItems.Count == 0)
			{
				if (SourceControl?.AutoSize == true)
					SourceControl.Parent?.PerformLayout(SourceControl, "MenuItems");
			}
		}

		#endregion Events

		#region Properties

		/// <summary>
		/// Gets the control that is displaying the shortcut menu.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ContextMenuSourceControlDescr))]
		public Control SourceControl
		{
			get { return (SourceComponent as Control); }

			internal set { SourceComponent = value; }
		}

		/// <summary>
		/// Gets the component that is displaying the shortcut menu.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ContextMenuSourceComponentDescr))]
		public IWisejComponent SourceComponent
		{
			get { return (IWisejComponent)((IBindableComponent)this).Owner; }
			internal set { ((IBindableComponent)this).Owner = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether text should be displayed from right to left. 
		/// </summary>
		/// <value></value>
		/// <returns>A <see cref="T:System.Windows.Forms.RightToLeft"/> that specifies the layout of text and objects. The default value is <see cref="F:System.Windows.Forms.RightToLeft.Inherit"/></returns>
		[SRDescription(nameof(SR.MenuRightToLeftDescr))]
		[AmbientValue(RightToLeft.Inherit)]
		[Localizable(true)]
		public virtual RightToLeft RightToLeft
		{
			get
			{
				if (RightToLeft.Inherit != _rightToLeft)
					return _rightToLeft;
				if (this.SourceControl == null)
					return RightToLeft.Inherit;
				return this.SourceControl.RightToLeft;
			}
			set
			{
				if (_rightToLeft != value)
				{
					_rightToLeft = value;
					Update();
				}
			}
		}

		internal virtual bool ShouldSerializeRightToLeft()
		{
			return RightToLeft != RightToLeft.Inherit;
		}

		private void ResetRightToLeft()
		{
			_rightToLeft = RightToLeft.Inherit;
		}


		#endregion Properties

		public override void Update()
		{
			base.Update();

			SourceControl?.Update();
		}

		/// <summary>
		/// Releases the resources used by this <see cref="ContextMenu"/> class.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._onClose = null;
				this.SourceComponent = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Displays the context menu at the specified coordinates.
		/// </summary>
		/// <param name="component">IWisejComponent</param>
		/// <param name="position">Position</param>
		public void Show(IWisejComponent component, Placement position, Action<ContextMenu> onclose = null)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			_onClose = onclose;
			SourceComponent = component;

			OnLoad(EventArgs.Empty);
			Call("show", new object[] { component, null, position });
		}

		/// <summary>
		/// Displays the context menu at the specified coordinates.
		/// </summary>
		/// <param name="component">IWisejComponent</param>
		/// <param name="position">Position</param>
		public Task ShowAsync(IWisejComponent component, Placement position)
		{
			var tcs = new TaskCompletionSource<object>();

			Show(component, position, (c) => tcs.SetResult(null));

			if (Application.CurrentEvent == null)
				Application.Update(this);

			return tcs.Task;
		}

		/// <summary>
		/// Displays the context menu at the specified coordinates.
		/// </summary>
		/// <param name="pos">Position</param>
		public void Show(Point pos, Action<ContextMenu> onclose = null)
		{
			_onClose = onclose;

			OnLoad(EventArgs.Empty);
			Call("show", new object[] { null, new int[] { pos.Y, 0, 0, pos.X } });
		}

		/// <summary>
		/// Displays the context menu at the specified coordinates.
		/// </summary>
		/// <param name="pos">Position</param>
		public Task ShowAsync(Point pos)
		{
			var tcs = new TaskCompletionSource<object>();

			Show(pos, (c) => tcs.SetResult(null));

			if (Application.CurrentEvent == null)
				Application.Update(this);

			return tcs.Task;
		}

		/// <summary>
		/// Displays the context menu below the specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public void Show(Control control, Placement position, Action<ContextMenu> onclose = null)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			if (control.Visible == false)
				throw new ArgumentException(SR.GetString(SR.ContextMenuInvalidParent), nameof(control));

			_onClose = onclose;
			SourceControl = control;

			OnLoad(EventArgs.Empty);
			Call("show", new object[] { control, null, position });
		}

		/// <summary>
		/// Displays the context menu below the specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public Task ShowAsync(Control control, Placement position)
		{
			var tcs = new TaskCompletionSource<object>();

			Show(control, position, (c) => tcs.SetResult(null));

			if (Application.CurrentEvent == null)
				Application.Update(this);

			return tcs.Task;
		}

		/// <summary>
		/// Displays the context menu below the specified control at the specified coordinates.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public void Show(Control control, Point pos, Action<ContextMenu> onclose = null)
		{
			Show(control, pos, LeftRightAlignment.Right, onclose);
		}

		/// <summary>
		/// Displays the context menu below the specified control at the specified coordinates.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public Task ShowAsync(Control control, Point pos)
		{
			var tcs = new TaskCompletionSource<object>();

			Show(control, pos, (c) => tcs.SetResult(null));

			if (Application.CurrentEvent == null)
				Application.Update(this);

			return tcs.Task;
		}

		/// <summary>
		/// Displays the shortcut menu below the specified control at the specified coordinates.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="pos"></param>
		/// <param name="alignment"></param>
		/// <returns></returns>
		public void Show(Control control, Point pos, LeftRightAlignment alignment, Action<ContextMenu> onclose = null)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			if (control.Visible == false)
				throw new ArgumentException(SR.GetString(SR.ContextMenuInvalidParent), nameof(control));

			_onClose = onclose;
			SourceControl = control;

			OnLoad(EventArgs.Empty);

			int[] position = new int[4];
			if (alignment == LeftRightAlignment.Left)
			{
				position[0] = pos.Y;
				position[1] = -pos.X;
				Call("show", new object[] { control, position, Placement.LeftTop });
			}
			else
			{
				position[0] = pos.Y;
				position[3] = pos.X - control.Width;
				Call("show", new object[] { control, position, Placement.RightTop });
			}
		}

		/// <summary>
		/// Displays the shortcut menu below the specified control at the specified coordinates.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="pos"></param>
		/// <param name="alignment"></param>
		/// <returns></returns>

		public Task ShowAsync(Control control, Point pos, LeftRightAlignment alignment)
		{
			var tcs = new TaskCompletionSource<object>();

			Show(control, pos, alignment, (c) => tcs.SetResult(null));

			if (Application.CurrentEvent == null)
				Application.Update(this);

			return tcs.Task;
		}

		/// <summary>
		/// Creates a copy of this menu.
		/// </summary>
		/// <returns>A copy of the menu</returns>
		internal ContextMenu Clone()
		{
			var menu = (ContextMenu)Activator.CreateInstance(this.GetType());

			menu.CloneMenu(this);

			menu.SourceComponent = SourceComponent;
			menu.RightToLeft = RightToLeft;
			menu.Events.AddHandlers(Events);

			return menu;
		}

		private void ProcessShowWebEvent(WisejEventArgs e)
		{
			IWisejComponent owner = e.Parameters.Opener;
			if (owner != null)
				SourceComponent = owner;

			OnPopup(EventArgs.Empty);
		}

		/// <summary>
		/// Raises the <see cref="WebEvent"/> event.
		/// </summary>
		/// <param name="e">WisejEventArgs</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "show":
					{
						ProcessShowWebEvent(e);
						break;
					}

				case "disappear":
					OnCollapse(EventArgs.Empty);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Callback function which provides the component implementation an
		/// opportunity to provide custom client initialization logic.
		/// </summary>
		/// <param name="config">JSON configuration object.</param>
		/// <remarks>
		/// This method is called every time logical changes to the control take place. Developer controls
		/// should implement custom logic to send statically configured or dynamic data to the web client.
		/// This function will be called in a thread-safe manner.
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejComponent owner = this;
			config.className = "wisej.web.menu.ContextMenu";
			config.name = this.Name;
			if (owner.DesignMode == false)
			{
				config.menuItems = this.MenuItems.Render();
				config.wiredEvents = new WiredEvents();
				config.wiredEvents.Add("show(Opener)", "disappear");
			}
		}

	}

	internal class ContextMenuConverter : ComponentConverter
	{
		public ContextMenuConverter() : base(typeof(ContextMenu))
		{
		}
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
