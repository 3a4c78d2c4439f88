using System;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Web.ColorPicker
{
    /// <summary>
    /// Pane where the user picks the saturation and brightness of a colour; the colour is kept in
    /// Value and synchronised with the browser through the changeValue event.
    /// </summary>
    internal class SaturationPane : Control
    {
        /// <summary>Occurs when <see cref="Value"/> changes.</summary>
        public event EventHandler ValueChanged
        {
            add => base.AddHandler(nameof(ValueChanged), value);
            remove => base.RemoveHandler(nameof(ValueChanged), value);
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            ((EventHandler)base.Events[nameof(ValueChanged)])?.Invoke(this, e);
        }

        private Color _value;
        /// <summary>
        /// Gets and sets the color selected.
        /// </summary>
        [Bindable(false)]
        [DefaultValue(typeof(Color), "")]
        public Color Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    Update();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        // Handles custom web events.
        private void ProcessChangeValueWebEvent(Core.WisejEventArgs e)
        {
            try
            {
                // Colours from the browser are HTML colour strings; text that fails to parse is
                // ignored and the value stays as it was.
                Value = ColorTranslator.FromHtml(e.Parameters.Value);
            }
            catch { }
        }

        protected override void OnWebEvent(Core.WisejEventArgs e)
        {
            switch (e.Type)
            {
                case "changeValue":
                    ProcessChangeValueWebEvent(e);
                    break;

                default:
                    base.OnWebEvent(e);
                    break;
            }
        }

        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            config.className = "wisej.web.colorPicker.SaturationPane";
            config.value = Value;
            config.wiredEvents.Add("changeValue(Value)");
        }
    }
}
