using System;
using System.Text;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar"]/*' />
	[
	DefaultEvent("ValueChanged"),
	DefaultProperty("Value"),
	DefaultBindingProperty("Value"), 
	ToolboxItem(true),
	ToolboxBitmap(typeof(System.Windows.Forms.TrackBar))
	]
	[SRDescription("DescriptionTrackBar")]
	[Designer("Wisej.Web.Design.TrackBarDesigner, Wisej.Web.Design")]
	public class TrackBar : Control, ISupportInitialize, IWisejControl {
	
		/// <summary>
		/// Stores the current state of the TrackBar.
		/// </summary>
		private uint trackbarState;
		
		/// <summary>
		/// Flag for whether we are showing the slider value.
		/// </summary>
		protected internal const uint TRACKBARSTATE_SHOWVALUE = 0x01;
		
		/// <summary>
		/// Flag for whether we are initializing the control.
		/// </summary>
		protected internal const uint TRACKBARSTATE_INITIALIZING = 0x80;

		/// <summary>
		/// The Size requested through the Bounds property.
		/// Use this member to preserve a dimension when AutoSize is true but the
		/// corresponding dimension is not within the fixed size bounds.
		/// E.g. If AutoSize is true and MaximumSize.Width = 100px, set Width = 50px.
		/// requestedSize.Width = 50px, Size.Width = 100px. While resizing the height,
		/// it will preserve the requestedSize.Width in the CalculateAutoSize method.
		/// </summary>
		private Size requestedSize;

		// Local Members
		private int        _minimum;
		private Orientation _orientation;
		private int        _value;
		
		private int        _largeChange    = 5;
		private int        _maximum        = 10;
		private int        _smallChange    = 1;
		private int        _tickFrequency  = 1;
		private TickStyle  _tickStyle      = TickStyle.BottomRight;
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Wisej.Web.TrackBar"/> class.
		/// </summary>
		public TrackBar() {

			// The base property is set directly, so any override of AutoSize is bypassed during
			// construction.
			base.AutoSize = true;
			// The requested size is captured after AutoSize is turned on, so it starts from the
			// size the control has at construction.
			this.requestedSize = this.Size;
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

			// Turn the 'slider-value' on by default.
			this.SetTrackBarState(TRACKBARSTATE_SHOWVALUE, true);
        }
		
		//
		// Events.
		//

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.AutoSizeChanged"]/*' />
		[
		SRCategory("CatPropertyChanged"),
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always),
		SRDescription("ControlOnAutoSizeChangedDescr")
		]
		new public event EventHandler AutoSizeChanged {
			add {
				((System.Windows.Forms.Control)this).AutoSizeChanged += value;
			}
			remove {
				((System.Windows.Forms.Control)this).AutoSizeChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.BackgroundImageChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler BackgroundImageChanged {
			add {
				base.BackgroundImageChanged += value;
			}
			remove {
				base.BackgroundImageChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.BackgroundImageLayoutChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler BackgroundImageLayoutChanged {
			add {
				base.BackgroundImageLayoutChanged += value;
			}
			remove {
				base.BackgroundImageLayoutChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Click"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler Click {
			add {
				base.Click += value;
			}
			remove {
				base.Click -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.DoubleClick"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler DoubleClick {
			add {
				base.DoubleClick += value;
			}
			remove {
				base.DoubleClick -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.FontChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler FontChanged {
			add {
				base.FontChanged += value;
			}
			remove {
				base.FontChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.ForeColorChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler ForeColorChanged {
			add {
				base.ForeColorChanged += value;
			}
			remove {
				base.ForeColorChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.ImeModeChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler ImeModeChanged {
			add {
				base.ImeModeChanged += value;
			}
			remove {
				base.ImeModeChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.MouseClick"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event MouseEventHandler MouseClick {
			add {
				base.MouseClick += value;
			}
			remove {
				base.MouseClick -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.MouseDoubleClick"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event MouseEventHandler MouseDoubleClick {
			add {
				base.MouseDoubleClick += value;
			}
			remove {
				base.MouseDoubleClick -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.TextChanged"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler TextChanged {
			add {
				base.TextChanged += value;
			}
			remove {
				base.TextChanged -= value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Scroll"]/*' />
		[SRCategory("CatBehavior"), SRDescription("TrackBarOnScrollDescr")]
		public event EventHandler Scroll {
			add {
				this.AddHandler("Scroll", value);
			}
			remove {
				this.RemoveHandler("Scroll", value);
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.ValueChanged"]/*' />
		[SRCategory("CatAction"), SRDescription("valueChangedEventDescr")]
		public event EventHandler ValueChanged {
			add {
				this.AddHandler("ValueChanged", value);
			}
			remove {
				this.RemoveHandler("ValueChanged", value);
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.OnScroll"]/*' />
		protected virtual void OnScroll(EventArgs e) {

			EventHandler eventHandler = (EventHandler)base.Events["Scroll"];
			if (eventHandler != null) eventHandler(this, e);
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.OnValueChanged"]/*' />
		protected virtual void OnValueChanged(EventArgs e) {

			EventHandler eventHandler = (EventHandler)base.Events["ValueChanged"];
			if (eventHandler != null) eventHandler(this, e);
		}
		
		//
		// Properties
		//
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.AutoSize"]/*' />
		[
			SRCategory("CatBehavior"),
			Browsable(true),
			EditorBrowsable(EditorBrowsableState.Always),
			DefaultValue(true),
			SRDescription("TrackBarAutoSizeDescr"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override bool AutoSize {
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.BackgroundImageLayout"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout {
			get {
				return base.BackgroundImageLayout;
			}
			set {
				base.BackgroundImageLayout = value;
			}
		}

	protected override Size DefaultSize {
			get {
				// The default width is fixed at 100. The height comes from the preferred size,
				// which uses the theme height for a horizontal bar.
				Size preferredSize = GetPreferredSizeCore(Size.Empty);
				return new Size(100, preferredSize.Height);
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Font"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Font Font {
			get {
				return base.Font;
			}
			set {
				base.Font = value;
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.ForeColor"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor {
			get {
				return base.ForeColor;
			}
			// Assignments are ignored, so the getter always returns the base value.
			set {
				// Do nothing
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.LargeChange"]/*' />
		[
			SRCategory("CatBehavior"),
			DefaultValue(5),
			SRDescription("TrackBarLargeChangeDescr")
		]
		public int LargeChange {
			get {
				return _largeChange;
			}
			set {
				// Zero is allowed; only negative steps are rejected.
				if (value < 0) {
					throw new ArgumentOutOfRangeException("LargeChange", SR.GetString("TrackBarLargeChangeError", value));
				}
				
				if (_largeChange != value) {
					_largeChange = value;
					Update();
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Minimum"]/*' />
		[
			SRCategory("CatBehavior"),
			DefaultValue(0),
			SRDescription("TrackBarMinimumDescr"),
			RefreshProperties(RefreshProperties.All)
		]
		public int Minimum {
			get {
				return _minimum;
			}
			set {
				if (_minimum != value) {
					// The maximum is raised first so that SetRange never sees a minimum above the
					// maximum; setting Minimum to 15 while Maximum is 10 gives a range of 15 to
					// 15.
					if (value > _maximum) {
						_maximum = value;
					}
					SetRange(value, _maximum);
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Maximum"]/*' />
		[
			SRCategory("CatBehavior"),
			DefaultValue(10),
			SRDescription("TrackBarMaximumDescr"),
			RefreshProperties(RefreshProperties.All)
		]
		public int Maximum {
			get {
				return _maximum;
			}
			set {
				if (_maximum != value) {
					// The minimum follows a new maximum that is below it, so setting Maximum to -5
					// while Minimum is 0 gives a range of -5 to -5.
					if (value < _minimum) {
						_minimum = value;
					}
					SetRange(_minimum, value);
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Orientation"]/*' />
		[
			SRCategory("CatAppearance"),
			Localizable(true),
			DefaultValue(Orientation.Horizontal),
			SRDescription("TrackBarOrientationDescr")
		]
		public Orientation Orientation {
			get {
				return _orientation;
			}
			set {
				if (_orientation != value) {
					_orientation = value;
					
					// Layout flipping (i.e. Width vs. Height) should happen
					// during the next SetBoundsCore call
					Size oldSize = Size;
					// This runs after the field changes, so Orientation already holds the new
					// value. The dimension along the new axis takes the old cross-axis length, so
					// the bar keeps its length when it is flipped.
					if (Orientation == Orientation.Horizontal)
						Width = oldSize.Height;
					else
						Height = oldSize.Width;
				}
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Padding"]/*' />
		[
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Padding Padding {
			// Padding is always empty and any assignment is discarded.
			get { return Padding.Empty; }
			set { }
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.SmallChange"]/*' />
		[
			SRCategory("CatBehavior"),
			DefaultValue(1),
			SRDescription("TrackBarSmallChangeDescr")
		]
		public int SmallChange {
			get {
				return _smallChange;
			}
			set {
				// Zero is allowed; only negative steps are rejected.
				if (value < 0) {
					throw new ArgumentOutOfRangeException("SmallChange", SR.GetString("TrackBarSmallChangeError", value));
				}
				
				if (_smallChange != value) {
					_smallChange = value;
					Update();
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Text"]/*' />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override string Text {
			get {
				return base.Text;
			}
			set {

				base.Text = value;
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.TickFrequency"]/*' />
		[
			SRCategory("CatAppearance"),
			DefaultValue(1),
			SRDescription("TrackBarTickFrequencyDescr")
		]
		public int TickFrequency {
			get {
				return _tickFrequency;
			}
			set {
				// No validation is done here, so zero or negative values are stored and sent to
				// the client as they are.
				if (_tickFrequency != value) {
					_tickFrequency = value;
					Update();
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.TickStyle"]/*' />
		[
			SRCategory("CatAppearance"),
			DefaultValue(TickStyle.BottomRight),
			SRDescription("TrackBarTickStyleDescr")
		]
		public TickStyle TickStyle {
			get {
				return _tickStyle;
			}
			set {
				if (_tickStyle != value) {
					_tickStyle = value;
					Update();
				}
			}
		}
		
		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.Value"]/*' />
		[
			SRCategory("CatBehavior"),
			DefaultValue(0),
			Bindable(true),
			SRDescription("TrackBarValueDescr")
		]
		public int Value {
			get {
				return _value;
			}
			set {
				if (_value != value) {

					// While initializing, properties may arrive in any order, so an out-of-range
					// value is accepted here and clamped later by EndInit through ConstrainValue.
					if (!GetTrackBarState(TRACKBARSTATE_INITIALIZING)) {
						if (value < _minimum || value > _maximum)
							throw new ArgumentOutOfRangeException("Value", SR.GetString("InvalidBoundArgument", "Value", value, _minimum, _maximum));
					}
					// The field is assigned before Update and OnValueChanged, so both the render
					// and the handlers see the new value.
					_value = value;
					Update();
					// ValueChanged is raised even while initializing.
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.ShowValue"]/*' />
		[
			SRCategory("CatAppearance"),
			DefaultValue(true),
			SRDescription("TrackBarShowValueDescr")
		]
		public bool ShowValue {
			get {
				return GetTrackBarState(TRACKBARSTATE_SHOWVALUE);
			}
			set {
				if (ShowValue != value) {
					SetTrackBarState(TRACKBARSTATE_SHOWVALUE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Retrieves the value of the specified bit in the TrackBar's state.
		/// </summary>
		/// <param name="flag">The mask used to retrieve the specified bit of state.</param>
		protected internal bool GetTrackBarState(uint flag) {
			return (trackbarState & flag) != 0;
		}
		
		/// <summary>
		/// Sets or clears the specified bit of state in this TrackBar.
		/// </summary>
		/// <param name="flag">The mask used to set or clear the specified bit of state.</param>
		/// <param name="value">true to turn the specified bit on; false to turn it off.</param>
		protected internal void SetTrackBarState(uint flag, bool value) {
			// This only sets or clears the bits in the mask; other state bits are left untouched.
			trackbarState = value ? trackbarState | flag : trackbarState & ~flag;
		}

		void ISupportInitialize.BeginInit() {
			SetTrackBarState(TRACKBARSTATE_INITIALIZING, true);
		}

		void ISupportInitialize.EndInit() {
			SetTrackBarState(TRACKBARSTATE_INITIALIZING, false);
			// The initializing flag must be cleared first, then the value clamped once Minimum and
			// Maximum have their final values. Clamping writes the field directly, so ValueChanged
			// is not raised for this adjustment.
			ConstrainValue();
		}

		/// <summary>
		/// Minimum is checked before maximum. Callers keep Minimum &lt;= Maximum, so the two checks
		/// cannot conflict.
		/// </summary>
		private void ConstrainValue() {
			if (_value < _minimum) {
				_value = _minimum;
			}
			if (_value > _maximum) {
				_value = _maximum;
			}
		}

		/// <summary>
		/// Overridding this method we handle some keyboard keys specific for
		/// the track bar.
		/// </summary>
		protected override bool IsInputKey(Keys keyData) {
			// ALT combination are not handled.
			if ((keyData & Keys.Alt) == Keys.Alt)
				return false;

			// Paging and Home/End keys are claimed so that the control receives them as input
			// instead of having them processed as navigation keys.
			switch (keyData & Keys.KeyCode) {
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}

		internal override Size GetPreferredSizeCore(Size proposedSize) {

			Size size = new Size();
			// When the theme defines no width or height, 34 is used for each.
			size.Width = (int?)ClientThemeReader.GetProperty(this.GetTheme(), this, "width", "default") ?? 34;
			size.Height = (int?)ClientThemeReader.GetProperty(this.GetTheme(), this, "height", "default") ?? 34;

			// Set the unadjustable dimensions.
			if (this.Orientation == Web.Orientation.Horizontal) {
				size.Width = this.requestedSize.Width;
			}
			else {
				size.Height = this.requestedSize.Height;
			}

			// Let the track bar width adapt to the proposed value when
			// the width is set to OffParent or Stretch.
			if (proposedSize.Width != Int32.MaxValue && Wisej.Web.Layout.LayoutEngine.IsWidthDynamic(this)) {
				size.Width = proposedSize.Width;
			}

			// Let the track bar height adapt to the proposed value when
			// the height is set to OffParent or Stretch.
			if (proposedSize.Height != Int32.MaxValue && Wisej.Web.Layout.LayoutEngine.IsHeightDynamic(this)) {
				size.Height = proposedSize.Height;
			}

			return size;
		}

		/// <include file='doc\TrackBar.uex' path='docs/doc[@for="TrackBar.SetBoundsCore"]/*' />
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {

			// Preserve the changed dimensions. Needed when AutoSize is true and 
			// the corresponding dimension is not within the fixed size bounds.
			if ((specified & BoundsSpecified.Height) != 0) {
				this.requestedSize.Height = height;
			}
			if ((specified & BoundsSpecified.Width) != 0) {
				this.requestedSize.Width = width;
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Sets the range of the trackbar at once.  Setting the range explicitly
		/// like this prevents the maximum from defaulting to 0 and then some other
		/// min that the user sets.  I.e. if you wanted a range from 10-20, if you
		/// sequentially set the values then you'd set the max to 20, but the
		/// min would still be zero, and 20-0 = invalid since min must be <= max.
		/// So we have to use this function.
		/// </summary>
		public void SetRange(int minValue, int maxValue) {

			// An unchanged range skips both clamping and the update.
			if (_minimum != minValue || _maximum != maxValue) {

				// When the minimum exceeds the maximum, the maximum is raised to meet it, giving
				// an empty range where only one value is possible, for example SetRange(20, 10)
				// gives 20 to 20.
				if (minValue > maxValue)
					maxValue = minValue;

				_minimum = minValue;
				_maximum = maxValue;

				// Clamping writes the field directly, so narrowing the range can move Value
				// without raising ValueChanged.
				ConstrainValue();
				Update();
			}
		}

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		public override string ToString() {

			StringBuilder sb = new StringBuilder(base.ToString());
			sb.Append(", Minimum: ");
			sb.Append(Minimum);
			sb.Append(", Maximum: ");
			sb.Append(Maximum);
			sb.Append(", Value: ");
			sb.Append(Value);
			return sb.ToString();
		}

		/// <summary>
		/// Gets the key uniquely identifying the widget appearance.
		/// </summary>
		string IWisejControl.AppearanceKey {
			get {
				// The "slider" appearance is used unless a specific appearance key has been set.
				return this.AppearanceKey ?? "slider";
			}
		}

		/// <summary>
		/// Processes the client events.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {

			switch (e.Type) {

				// Only "changeValue" is handled here; all other events go to the base class.
				case "changeValue":
					ProcessChangeValueWebEvent(e.Parameters.Value);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}



		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="value">The new value.</param>
		private void ProcessChangeValueWebEvent(int value) {

			// Values from the browser are clamped to the range rather than rejected, unlike the
			// Value setter, which throws.
			if (value < _minimum)
				value = _minimum;
			if (value > _maximum)
				value = _maximum;

			// ValueChanged is raised only when the clamped value differs from the current one, so
			// repeated or out-of-range requests at a bound raise nothing.
			if (_value != value) {
				_value = value;

				// The stored render configuration is updated to the value the browser already
				// shows, instead of calling Update, so that state does not disagree with the
				// client.
				IWisejComponent me = this;
				if (me.Configuration != null)
					me.Configuration.value = value;

				OnValueChanged(EventArgs.Empty);
				OnScroll(EventArgs.Empty);
			}
		}

		#region Web Rendering

		/// <summary>
		/// Called when the client requests a full or partial render.
		/// </summary>
		protected override void OnWebRender(dynamic config) {

			base.OnWebRender(config);

			config.className = "wisej.web.TrackBar";
			config.value = this.Value;
			config.minimum = this.Minimum;
			config.maximum = this.Maximum;
			config.tickStyle = this.TickStyle;
			config.showValue = this.ShowValue;
			config.orientation = this.Orientation;
			config.tickFrequency = this.TickFrequency;
			// Page step is a quarter of the range, with the range floored at 4, so small ranges
			// step by 1. A range of 0 to 10 gives 10 / 4 = 2; a range of 0 to 2 gives 4 / 4 = 1.
			config.pageStep = Math.Max(4, this.Maximum - this.Minimum) / 4;
			// The browser sends "changeValue" with the new value, which is handled in OnWebEvent.
			config.wiredEvents.Add("changeValue(Value)");
		}

		#endregion
	}
}
