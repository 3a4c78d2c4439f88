using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Extender that keeps one tooltip text per control and sends the shared settings plus the
    /// texts of created controls to the browser on each render.
    /// </summary>
    [ApiCategory("Extenders")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(System.Windows.Forms.Control), "ToolTip.bmp")]
    [ProvideProperty("ToolTip", typeof(Control))]
    [SRDescription(nameof(SR.DescriptionToolTip))]
    public class ToolTip : Component, IExtenderProvider
    {
        /// <summary>
        /// Control to caption map; every access is under a lock on this dictionary, and an entry
        /// exists only for a non-empty caption.
        /// </summary>
        private Dictionary<Control, string> tooltips;
        private object _tag;
        private bool _active = true;
        /// <summary>
        /// AutomaticDelay drives the other two delays: 500 gives an initial delay of 500 and a pop
        /// delay of 5000.
        /// </summary>
        private int _automaticDelay = 500;
        private int _autoPopDelay = 5000;
        private int _initialDelay = 500;
        private ToolTipIcon _toolTipIcon;
        private string _tooltipIconSource;
        private Color _foreColor;
        private bool _allowHtml;
        private Placement? _alignment;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolTip()
        {
            this.tooltips = new Dictionary<Control, string>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">Container oject holding the instance.</param>
        public ToolTip(IContainer container)
            : this()
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            container.Add(this);
        }

        /// <summary>
        /// Gets or sets whether or not the tooltip is active
        /// </summary>
        [SRDescription(nameof(SR.ToolTipActiveDescr))]
        [DefaultValue(true)]
        public bool Active
        {
            get => this._active;
            set
            {
                if (this._active != value)
                {
                    this._active = value;

                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the automatic delay of the tooltip.
        /// </summary>
        /// <returns>
        /// The automatic delay, in milliseconds.
        /// </returns>
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription(nameof(SR.ToolTipAutomaticDelayDescr))]
        [DefaultValue(500)]
        public int AutomaticDelay
        {
            get => this._automaticDelay;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.AutomaticDelay), SR.GetString("InvalidLowBoundArgumentEx", "AutomaticDelay", value, 0));
                }

                if (this._automaticDelay != value)
                {
                    // Setting the automatic delay overwrites both derived delays, so any custom
                    // InitialDelay or AutoPopDelay set earlier is lost; set them after this one.
                    this._automaticDelay = value;
                    this._initialDelay = value;
                    // Pop delay is ten times the automatic delay, e.g. 800 gives 8000 ms; an int
                    // overflow is not checked for very large values.
                    this._autoPopDelay = value * 10;

                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the period of time the tooltip remains visible if the mouse pointer is stationary on a control with specified tooltip text.
        /// </summary>
        /// <returns>
        /// The period of time, in milliseconds.
        /// </returns>
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription(nameof(SR.ToolTipAutoPopDelayDescr))]
        public int AutoPopDelay
        {
            get => this._autoPopDelay;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.AutoPopDelay), SR.GetString("InvalidLowBoundArgumentEx", "AutoPopDelay", value, 0));
                }

                if (this._autoPopDelay != value)
                {
                    this._autoPopDelay = value;

                    this.Update();
                }
            }
        }

        /// <summary>
        /// Determines whether to serialize the AutoPopDelay property.
        /// </summary>
        private bool ShouldSerializeAutoPopDelay()
            => this._autoPopDelay != this._automaticDelay * 10;

        /// <summary>
        /// Resets the automatic delay of the tooltip region.
        /// </summary>
        private void ResetAutoPopDelay()
            => this._autoPopDelay = this._automaticDelay * 10;

        /// <summary>
        /// Gets or sets the time that passes before the tooltip appears.
        /// </summary>
        /// <returns>
        /// The time, in milliseconds, that the tooltip waits.
        /// </returns>
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription(nameof(SR.ToolTipInitialDelayDescr))]
        public int InitialDelay
        {
            get => this._initialDelay;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.InitialDelay), SR.GetString("InvalidLowBoundArgumentEx", "InitialDelay", value, 0));
                }

                if (this._initialDelay != value)
                {
                    this._initialDelay = value;

                    this.Update();
                }
            }
        }

        /// <summary>
        /// Determines whether to serialize the InitialDelay property.
        /// </summary>
        private bool ShouldSerializeInitialDelay()
            => this._initialDelay != this._automaticDelay;

        /// <summary>
        /// Resets the automatic delay of the tooltip region.
        /// </summary>
        private void ResetInitialDelay()
            => this._initialDelay = this._automaticDelay;

        /// <summary>
        /// User-defined data associated with the control.
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [Localizable(false)]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ControlTagDescr))]
        public object Tag
        {
            get => this._tag;
            set => this._tag = value;
        }

        /// <summary>
        /// Gets or sets the icon to display next to the text in the ToolTip.
        /// </summary>
        [SRDescription(nameof(SR.ToolTipToolTipIconDescr))]
        [DefaultValue(ToolTipIcon.Default)]
        public ToolTipIcon ToolTipIcon
        {
            get => this._toolTipIcon;
            set
            {
                if (this._toolTipIcon != value)
                {
                    this._toolTipIcon = value;
                    // Choosing a built-in icon drops any custom icon source, because
                    // TranslateToolTipIcon gives the source priority.
                    this._tooltipIconSource = null;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon, url, or resource string of the icon to display next to the text in the ToolTip.
        /// </summary>
        [SRDescription(nameof(SR.ToolTipToolTipIconSourceDescr))]
        [TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
        [Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DefaultValue(null)]
        public string ToolTipIconSource
        {
            get => _tooltipIconSource;
            set
            {
                // Empty string is stored as null so that "" and null compare equal and both fall
                // back to ToolTipIcon.
                value = string.IsNullOrEmpty(value) ? null : value;

                if (_tooltipIconSource != value)
                {
                    this._tooltipIconSource = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the tooltip.
        /// </summary>
        [SRDescription(nameof(SR.ToolTipToolForeColorDescr))]
        [DefaultValue(typeof(Color), "")]
        public Color ForeColor
        {
            get => this._foreColor;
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
        /// Gets or sets a value indicating whether the tooltip contents should be parsed as HTML.
        /// </summary>
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.AllowHtmlDescr))]
        [DefaultValue(false)]
        public bool AllowHtml
        {
            get => _allowHtml;
            set
            {
                if (_allowHtml != value)
                {
                    _allowHtml = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the preferred placement of the ToolTip on any side of its PlacementTarget.
        /// </summary>
        [SRCategory(nameof(SR.CatLayout))]
        [SRDescription(nameof(SR.ToolTipAlignmentDescr))]
        [DefaultValue(null)]
        public Placement? Alignment
        {
            get => this._alignment;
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
        /// Returns true if this object extends tooltip capabilities to the specified target component.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool CanExtend(object target)
        {
            // Any Control gets the ToolTip property in the designer.
            return target is Control;
        }

        /// <summary>
        /// Returns the tooltip text for the specified control.
        /// </summary>
        [SRDescription(nameof(SR.ToolTipToolTipDescr))]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Localizable(true)]
        [DefaultValue(null)]
        [DisplayName("ToolTip")]
        public string GetToolTip(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            // A control with no entry returns null, the same as a cleared caption.
            string tooltip = null;
            if (this.tooltips != null)
            {
                lock (this.tooltips)
                {
                    this.tooltips.TryGetValue(control, out tooltip);
                }
            }

            return tooltip;
        }

        /// <summary>
        /// Removes tooltip on all form controls.
        /// </summary>
        public void Clear()
        {
            if (this.tooltips != null)
            {
                lock (this.tooltips)
                {
                    // Copied to a list first so handlers are detached before the dictionary is
                    // cleared.
                    this.tooltips.ToList().ForEach(o =>
                    {
                        // Detach both handlers so this instance no longer holds references from
                        // cleared controls' events.
                        o.Key.Disposed -= this.Control_Disposed;
                        o.Key.ControlCreated -= this.Control_Created;
                    });

                    this.tooltips.Clear();
                }

                // Pushes the empty map to the client so the tooltips vanish there too.
                this.Update();
            }
        }

        /// <summary>
        /// Displays a pop-up window that depicts instructional information about a Control.
        /// </summary>
        /// <param name="target">The IWisejComponent to associate the tooltip with.</param>
        /// <param name="text">The text that describes this tooltip.</param>
        public void Show(IWisejComponent target, string text)
        {
            // Text is escaped unless AllowHtml is set, the same rule used for the rendered map.
            text = TextUtils.EscapeTextInternal(text, this.AllowHtml, false, true);
            Call("showTooltip", target, text);
        }

        /// <summary>
        /// Displays a pop-up window that depicts instructional information about a Control.
        /// </summary>
        /// <param name="text">The text that describes this tooltip.</param>
        /// <param name="x">The x coordinate of the point where the tooltip is located.</param>
        /// <param name="y">The y coordinate of the point where the tooltip is located.</param>
        public void Show(string text, int x, int y)
        {
            this.Show(text, new Point(x, y));
        }

        /// <summary>
        /// Displays a pop-up window that depicts instructional information about a Control.
        /// </summary>
        /// <param name="text">The text that describes this tooltip.</param>
        /// <param name="location">The point where the tooltip is located.</param>
        public void Show(string text, Point location)
        {
            text = TextUtils.EscapeTextInternal(text, this.AllowHtml, false, true);
            // A null target tells the client to place the tooltip at the given point instead of a
            // component.
            Call("showTooltip", null, text, location);
        }

        /// <summary>
        /// Associates text with a Control.
        /// </summary>
        public void SetToolTip(Control control, string caption)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (this.tooltips != null)
            {
                lock (this.tooltips)
                {
                    // A null or empty caption removes the entry rather than storing an empty text.
                    if (string.IsNullOrEmpty(caption))
                    {
                        this.tooltips.Remove(control);
                        control.Disposed -= this.Control_Disposed;
                    }
                    else
                    {
                        this.tooltips[control] = caption;
                        // Remove then add so that repeated calls never attach the handler twice.
                        control.Disposed -= this.Control_Disposed;
                        control.Disposed += this.Control_Disposed;
                    }
                }
            }

            // Always re-renders, even when the control was not in the map.
            this.Update();
        }

        /// <summary>
        /// Gets called when the control is deleted, stop watching for assigned tooltips.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Disposed(object sender, EventArgs e)
        {
            var control = (Control)sender;

            // Detach first so a disposed control keeps no link to this instance, then drop its
            // entry.
            control.Disposed -= this.Control_Disposed;
            control.ControlCreated -= this.Control_Created;

            if (tooltips != null)
            {
                lock (tooltips)
                {
                    tooltips.Remove(control);
                }
            }
        }

        /// <summary>
        /// Refreshes the tooltips map.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Created(object sender, EventArgs e)
        {
            ((Control)sender).ControlCreated -= this.Control_Created;
            // The control now has a client id, so re-render to include its tooltip.
            this.Update();
        }

        /// <summary>
        /// Unassigns all tooltips and clears the tooltips map.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear detaches every control's handlers before the component itself is disposed.
                this.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns a String representation for this control.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " InitialDelay: " + InitialDelay;
        }

        /// <summary>
        /// Raises the WebRender event.
        /// </summary>
        /// <param name="config"></param>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            config.className = "wisej.web.extender.ToolTip";
            config.active = Active;
            config.popDelay = AutoPopDelay;
            config.alignment = Alignment;
            config.textColor = ForeColor;
            config.initialDelay = InitialDelay;
            // Null means default icon, "" means no icon, otherwise a source or built-in icon name.
            config.iconSource = this.TranslateToolTipIcon();

            if (tooltips != null)
            {
                lock (tooltips)
                {
                    // don't include tooltips that haven't been rendered yet
                    // because the control hasn't been created.
                    // some of the controls may not even be children of 
                    // this ToolTip's parent control ie: Wisej.Web.Dialog or other
                    // popup forms that are a child of the parent and can't know who
                    // spawned them.
                    if (tooltips.Count > 0)
                    {
                        // Only created controls have a client id to reference; their texts are
                        // escaped per AllowHtml.
                        config.tooltips = this.tooltips
                            .Where(o => o.Key.Created)
                            .Select(o => new
                            {
                                id = ((IWisejComponent)o.Key).Id,
                                text = TextUtils.EscapeText(o.Value, AllowHtml, false, true)
                            }).ToArray();

                        // process the tooltips that are not created yet.
                        this.tooltips.Where(o => !o.Key.Created)
                            .ToList()
                            .ForEach(o => {
                                // Each pending control re-triggers Update once created; the
                                // unsubscribe before subscribe prevents duplicate handlers across
                                // renders.
                                Control control = o.Key;
                                control.ControlCreated -= this.Control_Created;
                                control.ControlCreated += this.Control_Created;
                            });
                    }
                    else
                    {
                        // An empty map is sent as null so the client drops all earlier tooltips.
                        config.tooltips = null;
                    }
                }
            }
        }

        /// <summary>
        /// Translates the ToolTipIcon to an icon string.
        /// </summary>
        private string TranslateToolTipIcon()
        {
            // An explicit icon source always wins over the ToolTipIcon value.
            if (this.ToolTipIconSource != null)
            {
                return this.ToolTipIconSource;
            }

            switch (this.ToolTipIcon)
            {
                case ToolTipIcon.Default:
                    return null;
                case ToolTipIcon.None:
                    return "";
                default:
                    // Other icons map to a lowercase name, e.g. Warning gives "icon-warning".
                    return $"icon-{this.ToolTipIcon.ToString().ToLowerInvariant()}";
            }
        }
    } // ToolTip
} // Wisej.Web
