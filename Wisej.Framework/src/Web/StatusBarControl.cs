using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
		
	///<summary>
	///	Status bar panel that hosts a contained control.
	///</summary>
	[ApiCategory("Containers/StatusBar")]
	[ToolboxItem(false)]
	[DefaultProperty(nameof(Text))]
	[DesignTimeVisible(false)]
	public class StatusBarControl : StatusBarPanel
	{
		#region Fields

		private Control _control;

		#endregion

		#region Properties

		/// <summary>
		///   Not needed on a StatusBarControl.
		/// </summary>
		[Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override StatusBarPanelAutoSize AutoSize { get => StatusBarPanelAutoSize.Contents; set { } }

		/// <summary>
		///   Not needed on a StatusBarControl.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Width { get => 0; set { } }

		/// <summary>
		///   Not needed on a StatusBarControl.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int MinWidth { get => 0; set { } }

		/// <summary>
		///Used to specify the control to be Embedded in StatusBarControl.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarControlControlDescr))]
		public Control Control
		{
			get { return _control; }

			set
			{
				var old = _control;
				// Reference comparison so that an overloaded equality on the control type cannot
				// skip or force the swap; assigning the same instance again does nothing.
				if ((object)old != (object)value)
				{
					if (old != null)
					{
						old.SetStyle(ControlStyles.Embedded, false);

						// remove from the container Control.
						old.Parent = Parent?.Parent;
						// Unhook first so that disposing a control that is no longer hosted cannot
						// clear a later replacement.
						old.Disposed -= new EventHandler(Control_Disposed);

						// A control being disposed cannot be shown or brought forward, so the
						// design-time restore applies only to a control still alive.
						if (DesignMode && !old.IsDisposed && !old.Disposing)
						{
							// make the control visible again so that it's highlighted when selected.
							old.Visible = true;

							// bring the control over the StatusBarControl on top of the parent container.
							old.BringToFront();

							// stop receiving update requests from the control.
							((IWisejComponent)old).Updated -= new EventHandler(Control_Updated);
							Update();
						}
					}

					// Hosting the panel's own owner would make that container a child of itself.
					if (value != null && (object)value == (object)(Parent))
					{
						throw new ArgumentException(SR.GetString(SR.CircularOwner));
					}

					// Assigning the field before hosting means a nested dispose-triggered reset
					// still sees the new value as current; passing null leaves the panel empty and
					// only re-renders.
					var control = _control = value;

					if (control != null)
					{
						// prepare the control to be hosted.
						// if Parent is set the child control navigates (moves back and
						// forth) from the StatusBarControl and the parent container to be
						// able to render with the updated styles.  in particular: ControlStyles.Embedded
						// doesn't render as Embedded unless the Control.Parent is StatusBarControl,
						// and that is not possible to set if StatusBarControl doesn't have a Parent.
						control.Parent = null;

						// allow the control to set Embedded rendering of the control.
						control.SetStyle(ControlStyles.Embedded, true);

						// now we can set Parent without losing ControlStyles.Embedded.
						control.Parent = Parent;

						// create the control to make sure the Handle exists.
						control.CreateControl();

						// don't use auto-sizing so that we can host p-by-p any type of control.
						control.AutoSize = false;

						// when the control is disposed, free the StatusBarControl too.
						control.Disposed += new EventHandler(Control_Disposed);

						// if we are in design mode we need a few extra yet.
						if (DesignMode)
						{
							// stay invisible, in design all embedded controls are rendered as part of
							// the StatusBarControl and receive the user options to place them.
							control.Visible = false;

							// receive updates from the child control and re-render the embedded control, only in design mode.
							((IWisejComponent)control).Updated += new EventHandler(Control_Updated);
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
			// Clearing through the property runs the full unhosting path, so the disposed control
			// is unwired and the panel re-renders without it.
			this.Control = null;
		}

		/// <summary>
		/// Processes web events sent by the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> that contains the event data.</param>
		private void ProcessControlResizeWebEvent(WisejEventArgs e)
		{
			var size = e.Parameters.Size;

			// Both checks are needed: the client may send no size, and the hosted control may have
			// been cleared before the event arrived.
			if (size != null && _control != null)
			{
				_control.Size =
					new Size(Convert.ToInt32(size.width),
							 Convert.ToInt32(size.height));
			}
		}

		/// <summary>
		///	Processes control-specific web events.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// The resize event is consumed here and never forwarded to the base panel.
			if (e.Type == "controlResize")
			{
				ProcessControlResizeWebEvent(e);
				return;
			}
			base.OnWebEvent(e);
		}

		/// <summary>
		///	Adds references to custom references the component is using, such as images.
		/// </summary>
		/// <param name="items">Collection of items that need to be cached.</param>
		/// <remarks>
		///	If you override this method make sure to call the base.OnAddReferences.
		/// </remarks>
		protected override void OnAddReferences(System.Collections.IList items)
		{
			// The base references must be kept; the hosted control is added so the client can
			// resolve the id sent in the render config.
			base.OnAddReferences(items);

			if (_control != null)
				items.Add(_control);
		}

		/// <summary>
		/// Collects the current state of the component and serializes it to the config object.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var self = this as IWisejComponent;

			// clear-out old properties.
			config.className = "wisej.web.statusbar.Control";
			// These values are fixed or meaningless here, so they are dropped to keep the client
			// from applying panel sizing to hosted content.
			config.Delete("autoSize");
			config.Delete("width");
			config.Delete("minWidth");

			// In design mode the whole control config is embedded because the hosted control stays
			// invisible and is drawn only as part of the panel.
			if (self.DesignMode)
			{
				if (this.Control != null)
				{
					// render the hosted control as part of the panel.
					dynamic controlConfig = new DynamicObject();
					((IWisejComponent)this.Control).Render(controlConfig);
					config.control = controlConfig;
				}
			}
			else
			{
				// identify the child to render and request the update events.
				config.control = ((IWisejComponent)this.Control)?.Id;
				config.wiredEvents = new WiredEvents();
				// The client reports the panel size through this event, which is then applied to
				// the hosted control.
				config.wiredEvents.Add("controlResize(Size)");
			}
		}

		#endregion
	}
}
