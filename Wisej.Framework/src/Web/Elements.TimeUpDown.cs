/*
 * Holds a time of day as a nullable TimeSpan and keeps it in step with the text in the edit box
 * and with the browser-side widget. Values arrive through the Value and NullableValue setters,
 * through typed text (OnTextChanged or OnValidating, then ValidateEditText and ParseEditText), and
 * through client updates (OnWebUpdate and the changeValue event, then ProcessValueChanged). All of
 * these paths end in SetValue, the only writer of _value, which drops sub-second parts, clamps to
 * Minimum..Maximum, rewrites the text, sends "value" to the client and raises ValueChanged and
 * PropertyChanged. Between BeginInit and EndInit the _initializing counter suspends range checks
 * and text rewrites. The server parse format, client format and client mask all come from Format
 * plus the current culture's 12/24-hour pattern and time separator.
 */
using System;
using Wisej.Core;
using Wisej.Base;
using Wisej.Design;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Web
{
    /// <summary>
    /// Updates a time to a value using configurable formats.
    /// </summary>
    [ApiCategory(@"Editors")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(TimeUpDown))]
    [DefaultProperty("Value")]
    [DefaultEvent("ValueChanged")]
    [DefaultBindingProperty("Value")]
    [SRDescription("DescriptionTimeUpDown")]
    public class TimeUpDown : UpDownBase, ISupportInitialize, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the TimeUpDown class.
        /// </summary>
        public TimeUpDown()
            : base()
        {
            // The starting value is the time of day of DateTime.Now after ToClientTime; SetValue
            // trims it to whole seconds and writes the text at once, because _initializing is
            // still zero here.
            this.SetValue(DateTime.Now.ToClientTime().TimeOfDay, true);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Hard limits for Minimum and Maximum; 23:59:59 is the largest whole-second time of day,
        /// matching SetValue's removal of milliseconds.
        /// </summary>
        private static readonly TimeSpan MIN_TIME = new TimeSpan(0, 0, 0);
        private static readonly TimeSpan MAX_TIME = new TimeSpan(23, 59, 59);

        // Flag in the control state marking the value as invalid.
        private const ulong STATE_INVALID_FLAG = 1024;

        /// <summary>
        /// These defaults must match ShouldSerializeMaximum/ShouldSerializeMinimum and the
        /// DefaultValue attributes, or the designer writes out values that are already the
        /// defaults.
        /// </summary>
        private TimeSpan _maximum = MAX_TIME;
        private TimeSpan _minimum = MIN_TIME;
        private TimeUpDownFormat _format = TimeUpDownFormat.HHMM;
        private bool _hidePromptOnLeave;
        private char _promptChar = '_';

        /// <summary>
        /// Null means no time is set; the Value getter reports this as TimeSpan.MinValue, and its
        /// setter treats TimeSpan.MinValue as a request to clear.
        /// </summary>
        private TimeSpan? _value;
        /// <summary>
        /// A counter rather than a flag, so nested BeginInit/EndInit pairs only finish the
        /// initialization when the outermost EndInit runs.
        /// </summary>
        private int _initializing;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the <see cref="Padding"/> change.
        /// </summary>
        // This event is here only to enable the "Padding:" category in the properties panel.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler PaddingChanged
        {
            add
            {
                base.PaddingChanged += value;
            }
            remove
            {
                base.PaddingChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Text"/> property value changes.
        /// </summary>
        // This event is here only to enable the "Text:" category in the properties panel.
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler TextChanged
        {
            add
            {
                base.TextChanged += value;
            }
            remove
            {
                base.TextChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Value"/> property value changes.
        /// </summary>
        [SRCategory(nameof(SR.CatAction))]
        [SRDescription(nameof(SR.TimeUpDownOnValueChangedDescr))]
        public event EventHandler ValueChanged
        {
            // Handlers are stored in the Events list under the key "ValueChanged", the same key
            // OnValueChanged looks up; the two strings must stay equal.
            add => AddHandler("ValueChanged", value);
            remove => RemoveHandler("ValueChanged", value);
        }

        /// <summary>
        /// Implemented explicitly; SetValue raises it only with the property name "NullableValue".
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => AddHandler("PropertyChanged", value);
            remove => RemoveHandler("PropertyChanged", value);
        }

        /// <include file='Designers/Documentation.xml' path="Component/Method[@name='OnValueChanged']/*" />
        /// <devdoc>
        /// <para>
        ///    Raises the <see cref='ValueChanged'/> event.
        /// </para>
        /// </devdoc>
        protected virtual void OnValueChanged(EventArgs e)
        {
            ((EventHandler)Events["ValueChanged"])?.Invoke(this, e);
        }

        /// <devdoc>
        /// <para>
        /// Raises the PropertyChanged event.
        /// </para>
        /// </devdoc>
        private void OnPropertyChanged(string name)
        {
            ((PropertyChangedEventHandler)Events["PropertyChanged"])?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <include file='Designers/Documentation.xml' path="Component/Method[@name='OnValidating']/*" />
        /// <devdoc>
        ///    Raises the Validating event.
        /// </devdoc>
        protected override void OnValidating(CancelEventArgs e)
        {
            // Parsing runs before the base raises Validating, so handlers already see the value
            // taken from the current text.
            ValidateEditText();
            base.OnValidating(e);

            // If a handler cancels, the control is marked invalid; if the flag in state is set and
            // nothing cancelled, Invalid is cleared; otherwise the Invalid result of
            // ValidateEditText is left as is.
            if (e.Cancel || state[STATE_INVALID_FLAG])
                this.Invalid = e.Cancel;
        }

        /// <include file='Designers/Documentation.xml' path="Component/Method[@name='OnTextChanged']/*" />
        /// <devdoc>
        /// <para>
        ///    Raises the <see cref='Control.TextChanged'/> event.
        /// </para>
        /// </devdoc>
        protected override void OnTextChanged(EventArgs e)
        {
            // The text is parsed on every change; while the control has focus ValidateEditText
            // passes updateText false, so the user's typing is not rewritten in mid-edit.
            ValidateEditText();
            base.OnTextChanged(e);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the maximum time that can be entered in the control.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.TimeUpDownMaximumDescr))]
        public TimeSpan Maximum
        {
            get { return _maximum; }
            set
            {
                // Range is checked against 00:00:00..23:59:59 only, then Minimum is pulled down if
                // needed. Example: Minimum 08:00, Value 07:00, Maximum set to 06:00 gives Minimum
                // 06:00 and Value clamped to 06:00.
                if (_maximum != value)
                {
                    if (value < MIN_TIME || value > MAX_TIME)
                        throw new ArgumentOutOfRangeException(nameof(Maximum), SR.GetString(nameof(SR.InvalidArgument), nameof(Maximum), value));

                    _maximum = value;

                    if (_minimum > _maximum)
                        _minimum = _maximum;

                    if (NullableValue.HasValue)
                        Value = Constrain(Value);
                }
            }
        }

        /// <summary>
        /// Designer serialization hook found by name: Maximum is written only when it differs from
        /// 23:59:59.
        /// </summary>
        private bool ShouldSerializeMaximum()
        {
            return (_maximum != MAX_TIME);
        }

        /// <summary>
        /// Designer reset hook; it goes through the setter, so Minimum and the current value are
        /// re-checked.
        /// </summary>
        private void ResetMaximum()
        {
            Maximum = MAX_TIME;
        }

        /// <summary>
        /// Gets or sets the minimum time that can be entered in the control.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.TimeUpDownMinimumDescr))]
        public TimeSpan Minimum
        {
            get { return _minimum; }
            set
            {
                // Mirror of Maximum: a Minimum above Maximum pushes Maximum up to it, and a
                // present value is clamped into the new range.
                if (_minimum != value)
                {
                    if (value < MIN_TIME || value > MAX_TIME)
                        throw new ArgumentOutOfRangeException(nameof(Minimum), SR.GetString(nameof(SR.InvalidArgument), nameof(Minimum), value));

                    _minimum = value;

                    if (_minimum > _maximum)
                        _maximum = value;

                    if (NullableValue.HasValue)
                        Value = Constrain(Value);
                }
            }
        }

        /// <summary>
        /// Minimum is serialized only when it differs from 00:00:00.
        /// </summary>
        private bool ShouldSerializeMinimum()
        {
            return (_minimum != MIN_TIME);
        }

        private void ResetMinimum()
        {
            Minimum = MIN_TIME;
        }

        /// <summary>
        /// Gets or sets the format of time displayed in the control.
        /// </summary>
        [DesignerActionList]
        [DefaultValue(TimeUpDownFormat.HHMM)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.TimeUpDownMinimumDescr))]
        public TimeUpDownFormat Format
        {
            get { return _format; }
            set
            {
                // The new format changes what GetServerFormat, GetClientFormat and GetClientMask
                // return; Update is called, but the edit text is not reformatted in this setter.
                if (_format != value)
                {
                    _format = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the character used for formatting.
        /// </summary>
        [Localizable(true)]
        [DefaultValue('_')]
        [RefreshProperties(RefreshProperties.Repaint)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.TimeUpDownPromptCharDescr))]
        public char PromptChar
        {
            get
            {
                return _promptChar;
            }
            set
            {
                // Characters that MaskedTextProvider refuses as input characters throw before any
                // comparison or assignment.
                if (!MaskedTextProvider.IsValidInputChar(value))
                    throw new ArgumentException(SR.GetString(nameof(SR.MaskedTextProviderInvalidCharError)));

                if (_promptChar != value)
                {
                    _promptChar = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the prompt character is made invisible 
        /// until the control has input focus.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.TimeUpDownHidePromptOnLeaveDescr))]
        public bool HidePromptOnLeave
        {
            get
            {
                return _hidePromptOnLeave;
            }

            set
            {
                if (HidePromptOnLeave != value)
                {
                    _hidePromptOnLeave = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets space between the outer border and the inner border of the object.
        /// This property is not available for the Time picker.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            // Always returns Padding.Empty; the setter below discards whatever is assigned.
            get
            {
                // this property is meaningless for this control.
                return Padding.Empty;
            }
            set
            {
                // ignored
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the control.
        /// </summary>           
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected time.
        /// </summary>
        [Bindable(true)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.TimeUpDownValueDescr))]
        public TimeSpan Value
        {
            // A null value is reported as TimeSpan.MinValue, so callers that need to tell "no
            // time" apart should use NullableValue.
            get
            {
                return this._value ?? TimeSpan.MinValue;
            }
            set
            {
                // The comparison uses the getter, so setting TimeSpan.MinValue while already null
                // does nothing. Outside initialization an out-of-range value throws; during
                // initialization it is accepted and clamped by SetValue and again by EndInit.
                if (Value != value)
                {
                    if (value == TimeSpan.MinValue)
                    {
                        SetValue(null, true);
                        return;
                    }
                    else if (this._initializing == 0)
                        if (value < Minimum || value > Maximum)
                            throw new ArgumentOutOfRangeException(nameof(Value), SR.GetString(nameof(SR.InvalidBoundArgument), "Value", value, Minimum, Maximum));
                    
                    SetValue(value, true);
                }
            }
        }

        /// <summary>
        /// Sets the Value property.
        /// </summary>
        /// <param name="value">The current Value.</param>
        /// <param name="updateText">Set to true to update the text in the edit box.</param>
        private void SetValue(TimeSpan? value, bool updateText)
        {
            // Any value assignment clears the invalid marker, even when the value itself does not
            // change.
            this.Invalid = false;

            // Rebuilding from Hours, Minutes and Seconds drops both milliseconds and whole days:
            // 1.02:03:04.500 becomes 02:03:04.
            if (value != null)
                // Strip the Milliseconds.
                value =  new TimeSpan(value.Value.Hours, value.Value.Minutes, value.Value.Seconds);

            // Check for changes before assigning the value.
            if (_value != value)
            {
                // The change test above uses the unclamped value; clamping happens only once a
                // change is detected.
                if (value != null)
                {
                    value = Constrain((TimeSpan)value);
                }

                // Text is rewritten first, then the client update for "value" is queued, then
                // events fire, so handlers read a consistent Value and Text.
                this._value = value;

                if (updateText)
                    this.UpdateEditText();

                this.Update(@"value");

                // Raise the events.
                this.OnValueChanged(EventArgs.Empty);
                // The property name is "NullableValue" even when the change came through Value.
                this.OnPropertyChanged(@"NullableValue");
            }
            else if (updateText)
                this.UpdateEditText();
        }

        /// <summary>
        /// Gets or sets the currently selected time.
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.TimeUpDownNullableValueDescr))]
        public TimeSpan? NullableValue
        {
            get { return this._value; }
            set
            {
                // Unlike Value there is no sentinel here: null clears directly, and only non-null
                // values are range checked outside initialization.
                if (NullableValue != value)
                {
                    if (value != null)
                        if (this._initializing == 0)
                            if (value.Value < Minimum || value.Value > Maximum)
                                throw new ArgumentOutOfRangeException(nameof(Value), SR.GetString(nameof(SR.InvalidBoundArgument), nameof(Value), value, Minimum, Maximum));
                    
                    SetValue(value, true);
                }
            }
        }

        #endregion

        #region Methods

        void ISupportInitialize.BeginInit()
        {
            // Paired with EndInit; while the counter is above zero range checks are skipped and
            // UpdateEditText returns early.
            this._initializing++;
        }

        void ISupportInitialize.EndInit()
        {
            // The decrement stops at zero, so an unmatched EndInit cannot push the counter
            // negative.
            if (this._initializing > 0)
                this._initializing--;

            // Once the outermost EndInit runs, the value is clamped to the now final Minimum and
            // Maximum and the text skipped during initialization is written.
            if (this._initializing == 0)
            {
                if (NullableValue.HasValue)
                    Value = Constrain(Value);

                this.UpdateEditText();
            }
        }

        /// <summary>
        /// Clamps into Minimum..Maximum. Example with 08:00..17:00: 07:30 gives 08:00, 18:00 gives
        /// 17:00, 12:00 is unchanged.
        /// </summary>
        private TimeSpan Constrain(TimeSpan value)
        {
            if (value < Minimum)
                value = Minimum;

            if (value > Maximum)
                value = Maximum;

            return value;
        }

        /// <summary>
        /// Null gives an empty string, which ValidateEditText reads back as no value.
        /// </summary>
        private string GetDisplayText(TimeSpan? value)
        {
            string text = string.Empty;

            if (value != null)
            {
                try
                {
                    // The ticks become a DateTime on the first day of year 1, so only the time
                    // fields appear; with HHMM, 24-hour and ":", 14:05:09 formats as "14:05". A
                    // formatting exception leaves the text empty.
                    text = new DateTime(value.Value.Ticks).ToString(GetServerFormat());
                }
                catch
                {
                    // ignored.
                }
            }

            return text;
        }

        private bool ParseEditText(string text, out TimeSpan value)
        {
            // Empty text and a lone hyphen both return true with TimeSpan.MinValue; only text that
            // fails the exact parse returns false.
            value = TimeSpan.MinValue;

            if (!string.IsNullOrEmpty(text))
            {
                // only a hypen, clear the edit box and exit.
                if (!(text.Length == 1 && text == "-"))
                {
                    DateTime parsed = DateTime.MinValue;

                    // An exact parse with a null provider uses the current culture and must match
                    // GetServerFormat; with 24-hour HHMM and ":", "09:05" parses but "9:05" fails.
                    if (!DateTime.TryParseExact(text, GetServerFormat(), null, System.Globalization.DateTimeStyles.None, out parsed))
                        return false;

                    // Only the time of day is kept, clamped into Minimum..Maximum.
                    value = Constrain(parsed.TimeOfDay);
                }
            }

            return true;
        }

        /// <include file='Designers/Documentation.xml' path="Component/Method[@name='UpdateEditText']/*" />
        /// <devdoc>
        ///    Displays the current value of the control in the appropriate format.
        /// </devdoc>
        protected override void UpdateEditText()
        {
            // The edit text should not be updated when while initializing because the values
            // may not be fully applied.
            // Eg: min and max values.
            if (this._initializing > 0)
                return;

            // Writes base.Text directly, bypassing this class's Text override; the text comes from
            // NullableValue through GetDisplayText.
            base.Text = GetDisplayText(NullableValue);
        }

        /// <summary>
        /// Validates the text in the edit box based on the current format and forces
        /// a reformat.
        /// </summary>
        protected override bool ValidateEditText()
        {
            // Parse the text.
            string text = this.Text.Trim();
            // Trimming first makes a text of only spaces count as empty and clear the value.
            TimeSpan value = TimeSpan.MinValue;
            // While focused the parsed value is stored but the text is left as typed; after focus
            // leaves it is reformatted.
            bool updateText = !this.Focused;

            if (string.IsNullOrEmpty(text))
            {
                this.SetValue(null, updateText);
                this.Invalid = false;
                return true;
            }
            else if (ParseEditText(text, out value))
            {
                this.SetValue(value, updateText);
                this.Invalid = false;
                return true;
            }

            // Text that fails to parse clears the value without touching the text, so the bad
            // input stays visible.
            SetValue(null, false);

            // Only when not focused is the control marked invalid, and the flag in state is
            // cleared right after.
            if (updateText)
            {
                this.Invalid = true;
                this.state[STATE_INVALID_FLAG] = false;
            }

            return false;
        }

        /// <devdoc>
        ///     Returns a string that represents the current object.
        /// </devdoc>
        public override string ToString()
        {
            // Appends the range, e.g. ", Minimum = 08:00:00, Maximum = 17:00:00".
            return base.ToString() + ", Minimum = " + Minimum + ", Maximum = " + Maximum;
        }

        #endregion

        #region Web Methods

        private void ProcessChangeValueWebEvent(WisejEventArgs e)
        {
            // The parameter is dynamic; anything other than a DateTime, including null, is
            // ignored.
            dynamic value = e.Parameters.Value;

            if (value != null && value is DateTime)
                this.ProcessValueChanged((DateTime)value);
        }

        private void ProcessValueChanged(DateTime value)
        {
            // While CanUpdate is false the client change is dropped, and no value is reported
            // back.
            if (!this.CanUpdate)
                return;

            // Only hour, minute and second of the client DateTime are used; its date is discarded.
            this.SetValue(new TimeSpan(value.Hour, value.Minute, value.Second), true);
            // Reports the stored value back, which SetValue may have clamped, so the client sees
            // the corrected time.
            this.UpdateState(@"value", this.NullableValue);
        }

        /// <summary>
        /// Handles/processes changes in the web state.
        /// </summary>
        protected override void OnWebUpdate(dynamic state)
        {
            // Text typed on the client is applied through the Text setter, and the text entry is
            // deleted so base.OnWebUpdate does not receive it.
            if (state.text != null)
            {
                // This return also skips base.OnWebUpdate for the whole state, not just the text.
                if (!this.CanUpdate)
                    return;

                this.Text = TextUtils.ConvertToText(this, state.text, 0);
                this.UpdateState(@"value", this.NullableValue);

                state.Delete(@"text");
            }

            // A value arriving in the same state is handled after the text, so the value has the
            // last word.
            if (state.value is DateTime)
                ProcessValueChanged((DateTime)state.value);

            base.OnWebUpdate((object)state);
        }

        protected override void OnWebEvent(WisejEventArgs e)
        {
            // Only "changeValue" is handled here; every other event type goes to the base.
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

        /// <include file='Designers/Documentation.xml' path="Component/Method[@name='OnWebRender']/*" />
        protected override void OnWebRender(dynamic config)
        {
            // The base fills the common settings first; the keys below are set afterwards for this
            // control.
            base.OnWebRender((object)config);

            config.className = "wisej.web.TimeUpDown";
            config.minimum = this.Minimum;
            config.maximum = this.Maximum;
            config.value = this.NullableValue;
            // Mask and format are sent together and both come from Format and the current culture,
            // so the client's mask and display pattern line up.
            config.mask = this.GetClientMask();
            config.format = this.GetClientFormat();
            config.prompt = this.PromptChar;
            config.hidePrompt = this.HidePromptOnLeave;
            // The client gets the inverse of Invalid.
            config.valid = !this.Invalid;
            config.invalidMessage = this.InvalidMessage;

            // Registers changeValue with a Value parameter, which ProcessChangeValueWebEvent reads
            // from e.Parameters.Value.
            config.wiredEvents.Add("changeValue(Value)");
        }

        #endregion

        #region Client formatting

        /// <summary>
        /// Returns the server side format based on the current format and the current culture.
        /// </summary>
        private string GetServerFormat()
        {
            // The current culture supplies the 12/24-hour decision and the separator, so a change
            // of culture changes how existing text is parsed.
            var regionInfo = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            // A long time pattern ending in the designator ("t", as in "h:mm:ss tt") is taken as
            // 12-hour; any other ending means 24-hour.
            bool has24H = !regionInfo.LongTimePattern.EndsWith("t");
            string timeSeparator = regionInfo.TimeSeparator;

            // Single-letter formats allow one-digit fields; with ":" and 12-hour, HMS gives "h:m:s
            // tt" and HHMMSS gives "hh:mm:ss tt". Unknown formats fall back to the HHMM pattern.
            switch (this.Format)
            {
                case TimeUpDownFormat.HM:
                    if (has24H)
                        return "H" + timeSeparator + "m";
                    else
                        return "h" + timeSeparator + "m tt";

                case TimeUpDownFormat.HMS:
                    if (has24H)
                        return string.Format("H{0}m{0}s", timeSeparator);
                    else
                        return string.Format("h{0}m{0}s tt", timeSeparator);

                case TimeUpDownFormat.HHMM:
                    if (has24H)
                        return "HH" + timeSeparator + "mm";
                    else
                        return "hh" + timeSeparator + "mm tt";

                case TimeUpDownFormat.HHMMSS:
                    if (has24H)
                        return string.Format("HH{0}mm{0}ss", timeSeparator);
                    else
                        return string.Format("hh{0}mm{0}ss tt", timeSeparator);

                default:
                    if (has24H)
                        return "HH" + timeSeparator + "mm";
                    else
                        return "hh" + timeSeparator + "mm tt";
            }
        }
        
        /// <summary>
        /// Returns the client side format based on the current format and the client environment.
        /// </summary>
        private string GetClientFormat()
        {
            // Same choices as GetServerFormat except that the 12-hour designator is written "a"
            // instead of "tt"; the two must change together because client text is parsed with the
            // server format.
            var regionInfo = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            bool has24H = !regionInfo.LongTimePattern.EndsWith("t");
            string timeSeparator = regionInfo.TimeSeparator;

            switch (this.Format)
            {
                case TimeUpDownFormat.HM:
                    if (has24H)
                        return "H" + timeSeparator + "m";
                    else
                        return "h" + timeSeparator + "m a";

                case TimeUpDownFormat.HMS:
                    if (has24H)
                        return string.Format("H{0}m{0}s", timeSeparator);
                    else
                        return string.Format("h{0}m{0}s a", timeSeparator);

                case TimeUpDownFormat.HHMM:
                    if (has24H)
                        return "HH" + timeSeparator + "mm";
                    else
                        return "hh" + timeSeparator + "mm a";

                case TimeUpDownFormat.HHMMSS:
                    if (has24H)
                        return string.Format("HH{0}mm{0}ss", timeSeparator);
                    else
                        return string.Format("hh{0}mm{0}ss a", timeSeparator);

                default:
                    if (has24H)
                        return "HH" + timeSeparator + "mm";
                    else
                        return "hh" + timeSeparator + "mm a";
            }
        }

        /// <summary>
        /// Returns the client side mask based on the current format and the client environment.
        /// </summary>
        private string GetClientMask()
        {
            var regionInfo = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            bool has24H = !regionInfo.LongTimePattern.EndsWith("t");
            string timeSeparator = regionInfo.TimeSeparator;

            // Each pattern has two mask characters per field: "99" pairs for the single-letter
            // formats, "00" pairs for the two-letter ones. 12-hour adds " >AA" for the designator,
            // and the default branch matches HHMM.
            switch (this.Format)
            {
                case TimeUpDownFormat.HM:
                    if (has24H)
                        return "99" + timeSeparator + "99";
                    else
                        return "99" + timeSeparator + "99 >AA";

                case TimeUpDownFormat.HMS:
                    if (has24H)
                        return string.Format("99{0}99{0}99", timeSeparator);
                    else
                        return string.Format("99{0}99{0}99 >AA", timeSeparator);

                case TimeUpDownFormat.HHMM:
                    if (has24H)
                        return "00" + timeSeparator + "00";
                    else
                        return "00" + timeSeparator + "00 >AA";

                case TimeUpDownFormat.HHMMSS:
                    if (has24H)
                        return string.Format("00{0}00{0}00", timeSeparator);
                    else
                        return string.Format("00{0}00{0}00 >AA", timeSeparator);

                default:
                    if (has24H)
                        return "00" + timeSeparator + "00";
                    else
                        return "00" + timeSeparator + "00 >AA";
            }
        }

        #endregion

    }
}
