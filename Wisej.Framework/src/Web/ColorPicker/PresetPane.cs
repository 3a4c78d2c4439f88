using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web.ColorPicker
{
    /// <summary>
    /// Pane of preset colour swatches; the selected colour is kept in Value and synchronised with
    /// the browser through the changeValue event.
    /// </summary>
    internal class PresetPane : Control
    {
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler AutoSizeChanged
        {
            // Forwards to the base control's event so handlers land on the same list as the base
            // control.
            add { base.AutoSizeChanged += value; }
            remove { base.AutoSizeChanged -= value; }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged
        {
            add => base.BackgroundImageChanged += value;
            remove => base.BackgroundImageChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add => base.BackgroundImageLayoutChanged += value;
            remove => base.BackgroundImageLayoutChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler FontChanged
        {
            add => base.FontChanged += value;
            remove => base.FontChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackColorChanged
        {
            add => base.BackColorChanged += value;
            remove => base.BackColorChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged
        {
            add => base.ForeColorChanged += value;
            remove => base.ForeColorChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ImeModeChanged
        {
            add => base.ImeModeChanged += value;
            remove => base.ImeModeChanged -= value;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler TextChanged
        {
            add => base.TextChanged += value;
            remove => base.TextChanged -= value;
        }

        /// <summary>Occurs when <see cref="Value"/> changes.</summary>
        [SRCategory(nameof(Wisej.Base.SR.CatAction))]
        [SRDescription(nameof(Wisej.Base.SR.valueChangedEventDescr))]
        public event EventHandler ValueChanged
        {
            // Handlers are stored in the base event list under the event's name, the same key
            // OnValueChanged reads.
            add => base.AddHandler(nameof(ValueChanged), value);
            remove => base.RemoveHandler(nameof(ValueChanged), value);
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            ((EventHandler)base.Events[nameof(ValueChanged)])?.Invoke(this, e);
        }

        /// <summary>
        /// Fixed size also returned by GetPreferredSize, so auto sizing never changes it.
        /// </summary>
        static Size _defaultSize = new Size(188, 36);

        private Color _value;
        /// <summary>
        /// Gets and sets the preset color selected.
        /// </summary>
        [Bindable(false)]
        [DefaultValue(typeof(Color), "")]
        public Color Value
        {
            get => _value;
            set
            {
                // Setting the same colour again neither refreshes the control nor raises
                // ValueChanged.
                if (_value != value)
                {
                    _value = value;
                    // Refreshes the browser side before handlers run.
                    Update();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        private Color[] _presetColors;
        /// <summary>
        /// Gets and sets the preset colors displayed. Set to null to use the default preset colors.
        /// </summary>
        [DefaultValue(null)]
        public Color[] PresetColors
        {
            get => _presetColors;
            set
            {
                // No equality check, so every assignment, even of the same array, triggers an
                // update.
                _presetColors = value;
                Update();
            }
        }

        /// <summary>
        /// Default size.
        /// </summary>
        protected override Size DefaultSize => _defaultSize;

        /// <summary>
        /// PresetPane does not have a Text value.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text { get => base.Text; set => base.Text = value; }

        /// <summary>
        /// PresetPane does not have a background image.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage { get => base.BackgroundImage; set => base.BackgroundImage = value; }

        /// <summary>
        /// PresetPane does not have a background image.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BackgroundImageSource { get => base.BackgroundImageSource; set => base.BackgroundImageSource = value; }

        /// <summary>
        /// PresetPane does not have a background image.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout { get => base.BackgroundImageLayout; set => base.BackgroundImageLayout = value; }

		/// <summary>
		/// Gets a value indicating whether causes validation.
		/// </summary>
        [Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
        public bool CausesValidation { get => base.CausesValidation; set => base.CausesValidation = value; }

		/// <summary>
		/// PresetPane does not have a fore color.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor { get => base.ForeColor; set => base.ForeColor = value; }

		/// <summary>
		/// PresetPane does not have a background color.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

		/// <summary>
		/// PresetPane does not have a font.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font { get => base.Font; set => base.Font = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size Size { get => base.Size; set => base.Size = value; }

        /// <summary>
        /// Returns the preferred size of the control. The layout engine uses this method to 
        /// determine the size of the control
        /// </summary>
        /// <param name="proposedSize">A <see cref="Size"/> indicating the maximum allowable size for the control. 
        /// The control may be scaled within the size boundaries returned. For a maximum size, use Size.Maximum 
        /// (also the default value). Any of the sizes dimensions can be zero to indicate that the control should be 
        /// sized to its smallest - possible size </param>
        /// <returns> A <see cref="Size"/> object representing the control's preferred size.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores the proposed size; the pane always asks for its default size.
            return DefaultSize;
        }

        // Handles custom web events.
        private void ProcessChangeValueWebEvent(Core.WisejEventArgs e)
        {
            try
            {
                // Colours from the browser are parsed as HTML colour strings; any text that fails
                // to parse is ignored and the value stays as it was.
                Value = ColorTranslator.FromHtml(e.Parameters.Value);
            }
            catch { }
        }

        protected override void OnWebEvent(Core.WisejEventArgs e)
        {
            switch (e.Type)
            {
                // Process web events here.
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

            // Names the client-side class that renders this pane.
            config.className = "wisej.web.colorPicker.PresetPane";
            config.value = Value;
            config.presetColors = PresetColors;

            // Makes the browser send changeValue with the selected colour as the Value parameter,
            // which OnWebEvent routes to ProcessChangeValueWebEvent.
            config.wiredEvents.Add("changeValue(Value)");
        }
    }
}
