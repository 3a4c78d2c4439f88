using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Base;
using Wisej.Core;
using System.Drawing.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Extension of the <see cref="DesktopTaskBarItem"/> control whose parent is always
	/// a <see cref="Desktop"/> and has a companion <see cref="Control"/> to associate behaviors to.
	/// </summary>
	/// <remarks>
	/// NOTE: The control is not added to the Controls collection of the Desktop control.
	/// </remarks>
	public class DesktopTaskBarItemControl : DesktopTaskBarItem
	{
		Control _control;

		/// <summary>
		/// Creates a new instance of the <see cref="DesktopTaskBarItemControl"/> class.
		/// </summary>
		public DesktopTaskBarItemControl()
		{
		}

		/// <summary>
		/// Gets/Sets the parent Desktop container for this item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Desktop Parent
		{
			get => base.Parent;
			internal set
			{
				// Rewiring only on an actual change keeps the BindingContextChanged handler from
				// being attached twice to the same desktop.
				if (base.Parent != value)
				{
					if (base.Parent != null)
						base.Parent.BindingContextChanged -= Parent_BindingContextChanged;

					base.Parent = value;

					if (base.Parent != null)
						base.Parent.BindingContextChanged += Parent_BindingContextChanged;
				}
			}
		}

		/// <summary>
		/// Resets the Text property to empty.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			// Text is always empty and assignments are ignored; Image, ImageSource and
			// ImagePosition likewise return fixed values.
			get => string.Empty;
			set
			{
			}
		}

		/// <summary>
		/// Resets the Image property to null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image Image
		{
			get => null;
			set
			{
			}
		}

		/// <summary>
		/// Resets the ImageSource property to null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string ImageSource
		{
			get => null;
			set
			{
			}
		}

		/// <summary>
		/// Resets the ImagePosition property to Top.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ImagePosition ImagePosition
		{
			get => ImagePosition.Top;
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets the Control that is represented by the current <see cref="DesktopTaskBarItem"/>.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DesktopTaskBarItemControlControlDescr))]
		public Control Control
		{
			get => _control;
			set
			{
				if (_control != value)
				{
					if (_control != null)
					{
						_control.Disposed -= control_Disposed;
						_control.BindingContext = null;

						if (DesignMode)
						{
							// A control being disposed is not put back on the Desktop.
							if (!_control.IsDisposed && !_control.Disposing)
							{
								_control.Parent = Parent;
								_control.BringToFront();

								(_control as IWisejComponent).Updated -= control_Updated;
							}
						}
					}

					if (value != null && value == Parent)
						throw new ArgumentException(SR.GetString(SR.CircularOwner));

					_control = value;

					if (_control != null)
					{
						// Detaching the control from any container means it appears only inside
						// this taskbar item.
						_control.Parent = null;
						_control.CreateControl();
						_control.Disposed += control_Disposed;
						// The control shares the desktop's binding context. It stays null while
						// the item has no parent.
						_control.BindingContext = this.Parent?.BindingContext;

						if (DesignMode)
							(_control as IWisejComponent).Updated += control_Updated;
					}

					Update();
				}
			}
		}

		private void control_Updated(object sender, EventArgs e)
		{
			Update();
		}

		private void control_Disposed(object sender, EventArgs e)
		{
			// Clearing through the property setter unhooks the disposed control and re-renders the
			// item.
			this.Control = null;
		}

		private void Parent_BindingContextChanged(object sender, EventArgs e)
		{
			if (_control != null)
				_control.BindingContext = this.Parent?.BindingContext;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_control != null)
				{
					// Unhooking first stops control_Disposed from re-entering the Control setter
					// while the control is being disposed.
					_control.Disposed -= control_Disposed;
					_control.Dispose();
					_control = null;
				}
			}

			base.Dispose(disposing);
		}

		private void ProcessControlResizeWebEvent(WisejEventArgs e)
		{
			// Size is null when the browser sends no size. Convert.ToInt32 rounds to the nearest
			// even integer, so a width of 120.5 becomes 120 and 121.5 becomes 122.
			var size = e.Parameters.Size;
			if (size != null && _control != null)
				_control.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "controlResize":
					ProcessControlResizeWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			// The companion control is listed as a reference so the browser can resolve the id
			// sent in config.control.
			if (_control != null)
				items.Add(_control);
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejComponent me = this;
			config.className = "wisej.web.DesktopTaskBarItemControl";
			// The companion control takes the place of the label and icon, so the base item's text
			// and image settings are removed.
			config.Delete("label");
			config.Delete("icon");
			config.Delete("iconSize");
			config.Delete("iconPosition");

			if (me.DesignMode)
			{
				if (this.Control != null)
				{
					// In design mode the control's full configuration is embedded. At run time
					// only its id is sent.
					dynamic controlConfig = new DynamicObject();
					(this.Control as IWisejComponent).Render(controlConfig);
					config.control = controlConfig;
				}
			}
			else
			{
				config.control = ((IWisejComponent)this.Control)?.Id;
				// The browser is asked to report its size changes back as controlResize events.
				config.wiredEvents = new WiredEvents();
				config.wiredEvents.Add("controlResize(Size)");
			}
		}
	}
}
