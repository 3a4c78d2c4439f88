using System;
using System.Drawing;
using System.ComponentModel;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web
{
    /// <summary>
    /// Represents a control that lets the user select a color.
    /// </summary>
    [ToolboxItem(false)]
    [SRDescription(nameof(SR.DescriptionPanel))]
    public class ColorSelector : Control, IWisejControl
    {
        #region Fields   

        /// <summary>
        /// Holds the default Color until Value is assigned, and a first assignment of that same
        /// color raises no ValueChanged.
        /// </summary>
        private Color _value;
        private BorderStyle _borderStyle = BorderStyle.None;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the Value property changes.
        /// </summary>
        [SRCategory(nameof(SR.CatAction))]
        [SRDescription(nameof(SR.valueChangedEventDescr))]
        public event EventHandler ValueChanged
        {
            add { AddHandler(nameof(this.ValueChanged), value); }
            remove { RemoveHandler(nameof(this.ValueChanged), value); }
        }

        /// <summary>
        /// Fires the ValueChanged event.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            ((EventHandler)this.Events[nameof(this.ValueChanged)])?.Invoke(this, e);
        }
        #endregion

        #region Public Properties

        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.ColorSelectorValueDescr))]
        public Color Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    // Update pushes the new color to the browser before listeners run, so handlers
                    // that read the client state see the new color. Assigning the color it already
                    // holds does nothing and raises no ValueChanged.
                    Update();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style of the control.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.PanelBorderStyleDescr))]
        public virtual BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                if (this._borderStyle != value)
                {
                    this._borderStyle = value;
                    // Refresh redraws the control so the new border shows; OnStyleChanged then
                    // tells listeners. Assigning the current style does neither.
                    this.Refresh();
                    this.OnStyleChanged(EventArgs.Empty);
                }
            }
        }
        #endregion Public Properties

        #region IWisejControl Members

        string IWisejControl.AppearanceKey
        {
            // An AppearanceKey set on the control takes precedence; without one, the
            // "colorselector" theme appearance is used.
            get { return (this.AppearanceKey ?? "colorselector"); }
        }

        #endregion IWisejControl Members

        #region Serialization

        /// <summary>
        /// Called when a WebEvent is received.
        /// </summary>
        /// <param name="e"><see cref="WisejEventArgs"/>that contains the event data.</param>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            base.OnWebEvent(e);
        }

        /// <summary>
        /// Called when the framework needs this control to serialize itself for rendering.
        /// Control developers must override this method and append their properties to the
        /// configuration object.
        /// </summary>
        /// <param name="config">Configuration object that must be populated with the control properties.</param>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);
            // The class name selects the browser-side widget that renders this control, so it must
            // match that widget's registered name.
            config.className = "wisej.web.ColorSelector";
            // Value and BorderStyle are sent on every render, so the browser always receives the
            // current color and border even when they were not changed.
            config.value = this.Value;
            config.borderStyle = this.BorderStyle;
        }

        #endregion Serialization

    }
}
