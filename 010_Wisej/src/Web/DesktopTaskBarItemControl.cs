using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Control item in a <see cref="DesktopTaskBar"/> control.
	/// </summary>
	[ApiCategory("Containers/Desktop")]
	public class DesktopTaskBarItemControl : DesktopTaskBarItem
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="DesktopTaskBarItemControl"/>.
		/// </summary>
		public DesktopTaskBarItemControl()
		{

		}

		#endregion

		#region Private Methods

		private void ProcessControlResizeWebEvent(WisejEventArgs e)
		{
			dynamic size = e.Parameters.Size;

			// A missing size or no hosted control ignores the event; width and height are
			// converted to int, so fractional values are rounded by Convert.
			if (size != null && _control != null)
				this._control.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
		}

		#endregion

		#region Public Implementation

		/// <summary>
		/// Gets or sets the <see cref="Desktop"/> control that contains this item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Desktop Parent
		{
			get => base.Parent;
			internal set
			{
				// The hosted control follows the item to the new Desktop only when the parent
				// actually changes.
				if (this.Parent != value)
				{
					base.Parent = value;

					if (Control != null)
					{
						this.Control.Parent = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text { get => String.Empty; set { } }

		/// <summary>
		/// Gets or sets the image displayed in the item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image Image { get => null; set { } }

		/// <summary>
		/// Gets or sets the image source URI for the item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ImageSource { get => null; set { } }

		/// <summary>
		/// Gets or sets the position of the image in the item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImagePosition ImagePosition { get => ImagePosition.Top; set { } }

		private Control _control = null;

		/// <summary>
		/// Gets or sets the <see cref="Control"/> contained in the <see cref="DesktopTaskBarItemControl"/>.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DesktopTaskBarItemControlControlDescr))]
		public Control Control
		{
			get => _control;
			set
			{
				var oldValue = _control;

				if (oldValue != value)
				{
					if (oldValue != null)
					{
						oldValue.SetStyle(ControlStyles.Embedded, false);
						// The released control stays on the same Desktop as a normal, non-embedded
						// child instead of being left without a parent.
						if (!oldValue.IsDisposed && !oldValue.Disposing)
							oldValue.Parent = this.Parent;
						oldValue.Disposed -= Control_Disposed;

						// A control being disposed is skipped, since making it visible or
						// re-rendering it would act on a dead component.
						if (DesignMode && !oldValue.IsDisposed && !oldValue.Disposing)
						{
							oldValue.Visible = true;
							oldValue.BringToFront();
							((IWisejComponent)oldValue).Updated -= Control_Updated;
							Update();
						}
					}

					// A control cannot host the Desktop that contains this item; the check runs
					// before _control is assigned, so a rejected value leaves the previous control
					// already released but the field unchanged.
					if (value != null && value == this.Parent)
						throw new ArgumentException(SR.GetString("CircularOwner"));

					var newValue = _control = value;

					if (newValue != null)
					{
						// Detaching first clears any previous owner before the control is flagged
						// as embedded, so it never sits in another container while marked
						// Embedded; the Desktop is then set as its parent.
						newValue.Parent = null;
						newValue.SetStyle(ControlStyles.Embedded, true);
						newValue.Parent = this.Parent;
						newValue.CreateControl();
						// AutoSize is turned off so the size pushed by the browser through
						// "controlResize" is kept instead of being recalculated.
						newValue.AutoSize = false;
						newValue.Disposed += Control_Disposed;

						if (DesignMode)
						{
							// In design mode the hosted control is hidden on the desktop because
							// OnWebRender renders it inline inside this item, and its Updated
							// event triggers a re-render of the item.
							newValue.Visible = false;
							((IWisejComponent)newValue).Updated += Control_Updated;
						}
					}

					Update();
				}
			}
		}

		private void Control_Updated(object sender, EventArgs e)
		{
			Update();
		}

		private void Control_Disposed(object sender, EventArgs e)
		{
			// When the hosted control is disposed elsewhere, the item drops its reference through
			// the setter, which also unhooks the handlers.
			this.Control = null;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="DesktopTaskBarItemControl"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _control != null)
			{
				// The handler is removed before disposing so Control_Disposed does not run the
				// Control setter on an item that is itself being torn down.
				_control.Disposed -= Control_Disposed;
				_control.Dispose();
				_control = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the <see cref="Control.WebEvent"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> containing the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "controlResize":
					this.ProcessControlResizeWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Adds Wisej's required assets to the control.
		/// </summary>
		/// <param name="items">List of assets to load.</param>
		protected override void OnAddReferences(System.Collections.IList items)
		{
			base.OnAddReferences(items);

			// The hosted control is listed as a reference so it is created on the client before
			// this item refers to it by Id.
			if (_control != null)
				items.Add(_control);
		}

		/// <summary>
		/// Raises the <see cref="Component.Render"/> event.
		/// </summary>
		/// <param name="config">
		/// A dynamic object where the <see cref="Component"/> has a chance
		/// to set its configuration properties.
		/// </param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var component = this as IWisejComponent;

			config.className = "wisej.web.DesktopTaskBarItemControl";
			// Label and icon settings are removed because this item shows a control instead of
			// text and an image.
			config.Delete("label");
			config.Delete("icon");
			config.Delete("iconSize");
			config.Delete("iconPosition");

			if (component.DesignMode)
			{
				if (this.Control != null)
				{
					dynamic controlConfig = new DynamicObject();
					((IWisejComponent)this.Control).Render(controlConfig);
					config.control = controlConfig;
				}
			}
			else
			{
				// At runtime only the control's Id is sent; a null control sends null.
				config.control = (this.Control as IWisejComponent)?.Id;

				config.wiredEvents = new WiredEvents();
				config.wiredEvents.Add("controlResize(Size)");
			}
		}

		#endregion
	}
}
