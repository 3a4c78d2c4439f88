namespace Wisej.Web
{
    using Wisej.Base;
    using Wisej.Core;
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Text;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Provides a <see cref="Control"/> inside a <see cref="ToolBar"/>.
    /// </summary>
    /// <remarks>
    /// Using the <see cref="Control"/> you can embed in a toolbar any control descended
    /// from Wisej.Web.Control.
    /// </remarks>
    public class ToolBarControl : ToolBarButton
    {
        private Control _control;

        /// <summary>
        /// Gets or sets the <b>ToolbarButtonStyle</b>.
        /// Always <b>PushButton</b>, property hidden.
        /// </summary>
        /// <value>
        /// Always return <see cref="ToolBarButtonStyle.PushButton"/>.
        /// </value>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public override ToolBarButtonStyle Style
        {
            // The style is fixed; assigned values are ignored.
            get { return ToolBarButtonStyle.PushButton; }
            set { }
        }

        /// <summary>
        /// Gets or sets the <b>SizeMode</b>.
        /// Always <b>Auto</b>, property hidden.
        /// </summary>
        /// <value>
        /// Always returns <see cref="ToolBarButtonSizeMode.Auto"/>.
        /// </value>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public override ToolBarButtonSizeMode SizeMode
        {
            get { return ToolBarButtonSizeMode.Auto; }
            set { }
        }

        /// <summary>
        /// Gets or sets the control embedded in this ToolbarControl.
        /// </summary>
        /// <value>
        /// The control embedded in the toolbar.
        /// </value>
        [
        DefaultValue(null),
        SRCategory("CatAppearance"),
        SRDescription("ToolBarControlControlDescr"),
        ]
        public Control Control
        {
            get
            {
                return this._control;
            }

            set
            {
                var oldControl = this._control;
                if (oldControl != value)
                {
                    if (oldControl != null)
                    {
                        // need to disable embedded state in order to clear parent or all siblings are removed.
                        oldControl.SetStyle(ControlStyles.Embedded, false);

                        // Hands the released control back to the toolbar's container, or to no
                        // parent when the toolbar is not parented.
                        oldControl.Parent = this.Parent?.Parent;
                        oldControl.Disposed -= Control_Disposed;

                        // clean up the design time handlers.
                        if (DesignMode && !oldControl.IsDisposed && !oldControl.Disposing)
                        {
                            // Restores the visibility that was turned off while the control was
                            // embedded at design time.
                            oldControl.Visible = true;
                            oldControl.BringToFront();
                            ((IWisejComponent)oldControl).Updated -= Control_Updated;

                            this.Update();
                        }
                    }

                    // A toolbar's own parent cannot be embedded in it, since that would make it
                    // its own container.
                    if (value != null && value == this.Parent)
                        throw new ArgumentException(SR.GetString("CircularOwner"));

                    // Assigned before the new control is wired up, so a Disposed event raised
                    // during setup already sees the new value.
                    var newControl = this._control = value;

                    if (newControl != null)
                    {
                        // Detaching first means the Embedded style is set while the control has no
                        // parent, the same order the old control follows when it is released.
                        newControl.Parent = null;

                        // mark the control as embedded so that it's not serialized with the parent form.
                        newControl.SetStyle(ControlStyles.Embedded, true);

                        // The embedded control shares the toolbar's parent, so it lives beside the
                        // toolbar in the control tree rather than inside it.
                        newControl.Parent = this.Parent;
                        newControl.CreateControl();

                        // clear out unnecessary properties.
                        newControl.AutoSize = false;

                        // add a handler for when the embedded control is disposed.
                        newControl.Disposed += Control_Disposed;

                        if (DesignMode)
                        {
                            // At design time the control is hidden in its container because it is
                            // rendered inline inside this item instead.
                            newControl.Visible = false;
                            ((IWisejComponent)newControl).Updated += Control_Updated;
                        }
                    }

                    this.Update();
                }
            }
        }

        /// <summary>
        /// A change to the embedded control at design time re-renders this item, since its inline
        /// render includes that control.
        /// </summary>
        private void Control_Updated(object sender, EventArgs e)
        {
            this.Update();
        }

        private void Control_Disposed(object sender, EventArgs e)
        {
            // When the embedded control is disposed, this clears the reference through the setter,
            // which also unhooks the handlers and re-renders this item.
            this.Control = null;
        }

        /// <summary>
        /// Processes the resize event for the embedded control.
        /// </summary>
        /// <param name="e"></param>
        private void ProcessControlResizeWebEvent(WisejEventArgs e)
        {
            dynamic size = e.Parameters.Size;
            if (size != null && _control != null)
            {
                var control = _control;
                // The browser reports the space it allotted; width and height are converted
                // because the dynamic values may not be plain integers.
                control.Size = new System.Drawing.Size((int)Convert.ToInt32(size.width), (int)Convert.ToInt32(size.height));
            }
        }

        /// <summary>
        /// Raises the WebEvent event.
        /// </summary>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            // Only "controlResize" is handled here; every other event goes to the base button.
            if (e.Type == "controlResize")
                this.ProcessControlResizeWebEvent(e);
            else
                base.OnWebEvent(e);
        }

        /// <summary>
        /// Adds the embedded control to the wired elements so that it's client is created with this control.
        /// </summary>
        protected override void OnAddReferences(IList items)
        {
            base.OnAddReferences(items);
            if (this._control != null)
                items.Add(this._control);
        }

        /// <summary>
        /// Renders the web element on the client.
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            IWisejComponent me = this;

            config.className = "wisej.web.toolbar.Control";
            // Button-only settings that do not apply to a hosted control are removed from the
            // configuration.
            config.Delete("checked");
            config.Delete("sizeMode");
            config.Delete("showArrow");
            config.Delete("buttonMenu");
            config.Delete("autoShowLoader");

            // handle the embedded control in design time and runtime time differently.
            // in runtime simply send the id of the embedded control.
            // in design time render the control and assign it to the control property.
            if (me.DesignMode)
            {
                if (this.Control != null)
                {
                    dynamic clientObject = new DynamicObject();
                    ((IWisejComponent)(this.Control)).Render(clientObject);
                    config.control = clientObject;
                }
            }
            else
            {
                // At run time only the control's id is sent, and the client finds the control
                // through the references added in OnAddReferences.
                config.control = ((this.Control as IWisejComponent)?.Id);
                config.wiredEvents = new WiredEvents();
                // Registers "controlResize" with its Size parameter so the client sends the size
                // that ProcessControlResizeWebEvent reads.
                config.wiredEvents.Add("controlResize(Size)");
            }
        }
    }
}
