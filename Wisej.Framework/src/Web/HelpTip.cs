using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Core;
using Wisej.Base;
using System.Collections.Generic;

namespace Wisej.Web
{
    /// <summary>
    ///   Provides a simple tooltip-style help window.
    /// </summary>
    /// <remarks>
    /// HelpTips are small popups that provide informational messages to a user when the mouse pointer hovers over a specific window or control.
    /// Each control's HelpTip is specified using the SetHelpTip method.
    /// To add a HelpTip to a form or control
    /// Double click on the HelpTip component in the toolbox, you'll see a HelpTip component on the form.
    /// Change its Name property to give it a better meaning. e.g. helpTip.
    /// Change the AutoPopDelay property to the time you want the HelpTip to be visible
    /// To set the HelpTip for a control, select the control you wish to associate with this HelpTip component.
    /// Change its HelpTip property to what you wish the HelpTip to show.
    /// Do this for each control you want to use the HelpTip.
    /// </remarks>
    [ProvideProperty("HelpTip", typeof(Control))]
    [SRDescription(nameof(SR.DescriptionHelpTip))]
    [ToolboxItem(true)]
    [ApiCategory("Extenders")]
    [ToolboxBitmap(typeof(HelpTip))]
    public class HelpTip : Component, IExtenderProvider
    {
        private Dictionary<Control, string> helptips;
        private bool _active = true;
        private int _autoPopDelay;
        private int _initialDelay;
        private Color _backColor;
        private Color _foreColor;
        private object _tag;
        private ToolTipIcon _helpTipIcon;
        private Placement _alignment = Placement.RightMiddle;
        private bool _allowHtml;

        /// <summary>
        ///   Initializes a new <see cref="HelpTip"/> instance.
        /// </summary>
        public HelpTip()
        {
            this.helptips = new Dictionary<Control, string>();
        }

        /// <summary>
        ///   Initializes a new <see cref="HelpTip"/> instance using the specified container.
        /// </summary>
        /// <param name="container">The container to add the <see cref="HelpTip"/> to.</param>
        public HelpTip(IContainer container) : this()
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            // The container owns this component from here on and disposes it together with its
            // other components.
            container.Add(this);
        }

        /// <summary>
        ///   Determines whether or not the help tip window is currently active (Visible)
        /// </summary>
        /// <value>
        ///   <c>true</c> if the help tip window is active; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        ///   You can use this to disable help tips that have already been set up.
        /// </remarks>
        [DefaultValue(true)]
        [SRDescription(nameof(SR.HelpTipActiveDescr))]
        public bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                // Update runs only on a real change, so setting the same value again sends nothing
                // to the client.
                if (this._active != value)
                {
                    this._active = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Represents the autoPopDelay property.
        /// </summary>
        /// <remarks>
        ///   Determines how long the help tip will remain visible while the mouse in motionless over the associated control.
        /// </remarks>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription(nameof(SR.HelpTipAutoPopDelayDescr))]
        public int AutoPopDelay
        {
            get
            {
                return this._autoPopDelay;
            }
            set
            {
                // Negative delays are rejected; zero is allowed and is also the default value.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(AutoPopDelay), SR.GetString("InvalidLowBoundArgumentEx", nameof(AutoPopDelay), value, 0));
                }

                if (this._autoPopDelay != value)
                {
                    this._autoPopDelay = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Represents the initial delay property for the help tip. This delay represents the length of time the mouse pointer must remain stationary within a
        ///   control's client area before the help tip window displays.
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription(nameof(SR.HelpTipInitialDelayDescr))]
        public int InitialDelay
        {
            get
            {
                return this._initialDelay;
            }
            set
            {
                // Same lower bound as AutoPopDelay: zero is accepted, anything below throws before
                // the field changes.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(InitialDelay), SR.GetString("InvalidLowBoundArgumentEx", nameof(InitialDelay), value, 0));
                }

                if (this._initialDelay != value)
                {
                    this._initialDelay = value;
                    this.Update();
                }
            }
        }


        /// <summary>
        ///   Determines the HelpTip's background color.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [SRDescription(nameof(SR.HelpTipBackColorDescr))]
        public Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                if (this._backColor != value)
                {
                    this._backColor = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Determines the HelpTip's foreground color.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [SRDescription(nameof(SR.HelpTipForeColorDescr))]
        public Color ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                if (this._foreColor != value)
                {
                    this._foreColor = value;
                    this.Update();
                }
            }
        }


        /// <summary>
        ///   Represents the control's tag properties. This is user defined data about
        ///   the control used to store data that is specific to a program.
        /// </summary>
        /// <value>
        ///   Is an access property used to get and set the user data value.
        /// </value>
        [DefaultValue((string)null)]
        [Localizable(false)]
        [TypeConverter(typeof(StringConverter))]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ControlTagDescr))]
        public object Tag
        {
            get
            {
                return this._tag;
            }
            set
            {
                // The tag is user data that the client never sees, so changing it does not call
                // Update.
                this._tag = value;
            }
        }

        /// <summary>
        ///   Determines the icon for the displayed HelpTip
        /// </summary>
        [DefaultValue(ToolTipIcon.Default)]
        [SRDescription(nameof(SR.HelpTipHelpTipIconDescr))]
        public ToolTipIcon HelpTipIcon
        {
            get
            {
                return _helpTipIcon;
            }
            set
            {
                if (_helpTipIcon != value)
                {
                    _helpTipIcon = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Allows html text to be sent to the client, by default the html in the text is escaped.
        ///   <b>The client code must escape any text sent from the user</b> to prevent XSS (cross-site scripting) attacks.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.AllowHtmlDescr))]
        public bool AllowHtml
        {
            get
            {
                return this._allowHtml;
            }
            set
            {
                if (this._allowHtml != value)
                {
                    this._allowHtml = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Represents the placement property.
        /// </summary>
        /// <remarks>
        ///   Determines where the help tip is displayed relative to the associated control.
        /// </remarks>
        [DefaultValue(Placement.RightMiddle)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.HelpTipAlignmentDescr))]
        public Placement Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                if (this._alignment != value)
                {
                    this._alignment = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Specifies whether this component can extend the specified object.
        /// </summary>
        /// <param name="target">
        ///   The object to receive the extended properties.
        /// </param>
        /// <returns>
        ///   <c>true</c> if this object can provide extender properties to the specified object; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExtend(object target)
        {
            // Only controls get the HelpTip extender property in the designer; any other target is
            // refused.
            return target is Control;
        }

        /// <summary>
        ///   Returns the text associated with the specified control.
        /// </summary>
        /// <param name="control"> Control to return the associated text for </param>
        /// <remarks>This is the get accessor of a virtual property on HelpTip.  The actual
        /// value is stored in a dictionary on the HelpTip class.</remarks>
        [Localizable(true)]
        [SRDescription(nameof(SR.HelpTipHelpTipDescr))]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DisplayName("HelpTip")]
        [DefaultValue("")]
        public string GetHelpTip(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            string helptip = string.Empty;

            // The dictionary is created in the constructor and never reassigned in this class, so
            // this check and the matching ones elsewhere only guard against null.
            if (this.helptips != null)
            {
                lock (this.helptips)
                {
                    // TryGetValue sets the out value to null when the key is missing, which the
                    // null-coalescing return below turns back into an empty string.
                    this.helptips.TryGetValue(control, out helptip);
                }
            }

            return helptip ?? string.Empty;
        }

        /// <summary>
        ///   Clears all HelpTips
        /// </summary>
        /// <remarks>
        ///   Used to clear all the HelpTips and hide the HelpTip window.
        /// </remarks>
        public void Clear()
        {
            if (this.helptips != null)
            {
                lock (this.helptips)
                {
                    // The dictionary is copied with ToList before the handlers are detached, so
                    // the loop does not walk the collection it is about to clear.
                    this.helptips.ToList().ForEach(o =>
                    {
                        o.Key.Disposed -= this.Control_Disposed;
                        o.Key.ControlCreated -= this.Control_Created;
                    });

                    this.helptips.Clear();
                    // Update runs inside the lock so the client receives the empty list before any
                    // other thread can add a new entry.
                    this.Update();
                }
            }
        }

        /// <summary>
        ///   Sets the help tip for the specified control.
        /// </summary>
        /// <param name="control">
        ///   The <see cref="Control"/> to set the help tip for.
        /// </param>
        /// <param name="caption">
        ///   The text to display in the tip.
        /// </param>
        public void SetHelpTip(Control control, string caption)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (this.helptips != null)
            {
                lock (this.helptips)
                {
                    // A null or empty caption means "no help tip": the entry is dropped rather
                    // than stored, so GetHelpTip then returns an empty string for this control.
                    if (string.IsNullOrEmpty(caption))
                    {
                        // Only the Disposed handler is detached here; a pending ControlCreated
                        // subscription stays and still triggers one extra Update when the control
                        // is created.
                        control.Disposed -= this.Control_Disposed;
                        this.helptips.Remove(control);
                    }
                    else
                    {
                        this.helptips[control] = caption;
                        // Unsubscribing first makes repeated calls for the same control leave a
                        // single Disposed handler, so the entry is removed once and Update runs
                        // once per disposal.
                        control.Disposed -= this.Control_Disposed;
                        control.Disposed += this.Control_Disposed;
                    }
                }

                this.Update();
            }
        }

        /// <summary>
        ///   Removes the disposed control from the collection of help tips.
        /// </summary>
        /// <param name="sender">
        ///   The <see cref="Control"/> that has been disposed.
        /// </param>
        /// <param name="e">
        ///   The <see cref="EventArgs"/> containing the event data.
        /// </param>
        private void Control_Disposed(object sender, EventArgs e)
        {
            var control = (Control)sender;
            // Both handlers are detached so the disposed control holds no reference back to this
            // component and cannot call it again.
            control.Disposed -= this.Control_Disposed;
            control.ControlCreated -= this.Control_Created;

            if (this.helptips != null)
            {
                lock (this.helptips)
                {
                    // Remove on a key that is already gone does nothing, so a second disposal
                    // notification is harmless.
                    this.helptips.Remove(control);
                }
                // Update runs outside the lock, the same as in SetHelpTip, so rendering is never
                // started while this thread still holds the dictionary.
                this.Update();
            }
        }

        /// <summary>
        /// Event handler for the <see cref="Control.ControlCreated"/> event.
        /// Updates the client if any of the configured controls has not been created yet.
        /// </summary>
        /// <param name="sender">
        ///   The <see cref="Control"/> that has been created.
        /// </param>
        /// <param name="e">
        ///   The <see cref="EventArgs"/> containing the event data.
        /// </param>
        private void Control_Created(object sender, EventArgs e)
        {
            ((Control)sender).ControlCreated -= this.Control_Created;
            // The handler unsubscribes itself, so each pending control causes at most one extra
            // update after it is created; OnWebRender subscribes it again only if the control is
            // still not created.
            this.Update();
        }

        /// <summary>
        ///  Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from Dispose; <c>false</c> when called from the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // Clear runs only on an explicit Dispose so the control event handlers are detached; a
            // finalizer call must not touch other managed objects.
            if (disposing)
            {
                this.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///   Returns a <see cref="string"/> that represents the current <see cref="HelpTip"/>.
        /// </summary>
        /// <returns>
        ///   A <see cref="string"/> that represents the current <see cref="HelpTip"/>.
        /// </returns>
        public override string ToString()
        {
            return base.ToString() + " InitialDelay: " + this.InitialDelay.ToString();
        }

        /// <summary>
        /// Invoked when Wisej is rendering the component and it's child controls
        /// to be sent over to the browser.
        /// </summary>
        /// <param name="config">
        /// A <see cref="T:Wisej.Web.ComponentConfig"/> object or inherited instance that contains the
        /// properties of the component and its children.
        /// </param>
        protected override void OnWebRender(dynamic config)
        {
            // Passing config as object keeps the call to the base method from being bound
            // dynamically at runtime.
            base.OnWebRender((object)config);

            config.className = "wisej.web.extender.HelpTip";
            config.active = this.Active;

            config.icon = this.HelpTipIcon;
            config.popDelay = this.AutoPopDelay;
            config.initialDelay = this.InitialDelay;
            config.alignment = this.Alignment;

            config.textColor = this.ForeColor;
            config.backgroundColor = this.BackColor;

            if (this.helptips != null)
            {
                lock (this.helptips)
                {
                    if (this.helptips.Count > 0)
                    {
                        // Only controls that already exist on the client are sent, keyed by their
                        // component id; each text is escaped unless AllowHtml is true, so html
                        // markup reaches the browser only when that flag is set.
                        config.helptips =
                            this.helptips.Where(o => o.Key.Created)
                                .Select(o => new { id = ((IWisejComponent)o.Key).Id, text = TextUtils.EscapeText(o.Value, this.AllowHtml) }).ToArray();

                        // Update the client again when the controls not created yet are created.
                        this.helptips.Where(o => !o.Key.Created)
                            .ToList().ForEach(o =>
                             {
                                 // Removing the handler before adding it keeps exactly one
                                 // subscription per control, even though this runs on every render
                                 // while the control is still pending.
                                 o.Key.ControlCreated -= this.Control_Created;
                                 o.Key.ControlCreated += this.Control_Created;
                             });
                    }
                    else
                    {
                        // An empty dictionary sends null so the client drops any help tips it is
                        // still showing.
                        config.helptips = null;
                    }
                }
            }
        }
    }
}
