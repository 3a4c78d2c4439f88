using System;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.Layout;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a graphical trackbar.
	/// </summary>
	[ToolboxItem(true)]
	[ApiCategory("Editors")]
	[DefaultBindingProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[DefaultProperty("Value")]
	[SRDescription("DescriptionTrackBar")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "TrackBar.bmp")]
	[Designer("Wisej.Design.TrackBarDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class TrackBar : Control, ISupportInitialize, IWisejControl
	{
		#region Fields

		/// <summary>
		/// Bit flags that hold ShowValue and the initializing state in a single field.
		/// </summary>
		private BitState32 trackBarState;

		internal const int TRACKBARSTATE_SHOWVALUE = 1;
		/// <summary>
		/// Set between BeginInit and EndInit. While it is set, the Value setter skips its range
		/// check.
		/// </summary>
		internal const int TRACKBARSTATE_INITIALIZING = 128;

		private Size requestedSize;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the TrackBar class.
		/// </summary>
		public TrackBar()
			: base()
		{
			// Initial requested size, used by GetPreferredSizeCore along the track axis until
			// SetBoundsCore records an explicit width or height.
			this.requestedSize = new Size(100, 100);

			// Default the AutoSize to true because we change a lot of
			// the designer serialization to DefaultValue(true) to save
			// a lot of repetitive internal properties on the client.
			this.AutoSize = true;

			// TextBox uses this but we allow for grow/shrink to support
			// container/child sizing.
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

			// The value display is on by default, which matches DefaultValue(true) on ShowValue.
			this.trackBarState[TRACKBARSTATE_SHOWVALUE] = true;
		}

		/// <summary>
		/// Initializes a new instance of the TrackBar class using, the specified event handlers.
		/// </summary>
		/// <param name="onValueChanged">Handler for the event fired when the value has changed.</param>
		/// <example>
		/// <code lang="CS">
		/// TrackBar trackBar = new TrackBar( (sender, e) => {
		///		TrackBar trackBar = (TrackBar)sender;
		///		int value = trackBar.Value;
		///	});
		/// trackBar.Location = new Point(10, 10);
		/// Controls.Add(trackBar);
		/// </code>
		/// </example>
		public TrackBar(Action<object, EventArgs> onValueChanged) : this()
		{
			// note: although this constructor is a duplicate of the one in Control.cs, it's needed to
			// call : this() instead of : base().
			if (onValueChanged != null)
				this.ValueChanged += new EventHandler(onValueChanged);
		}

		/// <summary>
		/// Initializes a new instance of the TrackBar class using the specified location, size and event handlers.
		/// </summary>
		/// <param name="location">A <see cref="Point"/> that represents the upper-left corner of the TrackBar in the container.</param>
		/// <param name="size">A <see cref="Size"/> that represents the TrackBar's width and height.</param>
		/// <param name="onValueChanged">Handler for the event fired when the value has changed.</param>
		/// <example>
		/// <code lang="CS">
		/// TrackBar trackBar = new TrackBar( new Point(10, 10), new Size(300, 30), (sender, e) => {
		///		TrackBar trackBar = (TrackBar)sender;
		///		int value = trackBar.Value;
		///	});
		/// Controls.Add(trackBar);
		/// </code>
		/// </example>
		public TrackBar(Point location, Size size, Action<object, EventArgs> onValueChanged = null)
			: this(onValueChanged)
		{
			this.Location = location;
			this.Size = size;
		}

		#endregion

		#region Events

		#region AutoSizeChanged

		/// <summary>
		/// Occurs when the value of the AutoSize property changes.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnAutoSizeChangedDescr))]
		public new event EventHandler AutoSizeChanged
		{
			add
			{
				base.AutoSizeChanged += value;
			}
			remove
			{
				base.AutoSizeChanged -= value;
			}
		}

		#endregion

		#region BackgroundImageChanged

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged
		{
			add
			{
				base.BackgroundImageChanged += value;
			}
			remove
			{
				base.BackgroundImageChanged -= value;
			}
		}

		#endregion

		#region BackgroundImageLayoutChanged

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add
			{
				base.BackgroundImageLayoutChanged += value;
			}
			remove
			{
				base.BackgroundImageLayoutChanged -= value;
			}
		}

		#endregion

		#region Click

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler Click
		{
			add
			{
				base.Click += value;
			}
			remove
			{
				base.Click -= value;
			}
		}

		#endregion

		#region DoubleClick

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DoubleClick
		{
			add
			{
				base.DoubleClick += value;
			}
			remove
			{
				base.DoubleClick -= value;
			}
		}

		#endregion

		#region FontChanged

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler FontChanged
		{
			add
			{
				base.FontChanged += value;
			}
			remove
			{
				base.FontChanged -= value;
			}
		}

		#endregion

		#region ForeColorChanged

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged
		{
			add
			{
				base.ForeColorChanged += value;
			}
			remove
			{
				base.ForeColorChanged -= value;
			}
		}

		#endregion

		#region ImeModeChanged

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ImeModeChanged
		{
			add
			{
				base.ImeModeChanged += value;
			}
			remove
			{
				base.ImeModeChanged -= value;
			}
		}

		#endregion

		#region MouseClick

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseClick
		{
			add
			{
				base.MouseClick += value;
			}
			remove
			{
				base.MouseClick -= value;
			}
		}

		#endregion

		#region MouseDoubleClick

		/// <summary>
		/// Hiding the event.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseDoubleClick
		{
			add
			{
				base.MouseDoubleClick += value;
			}
			remove
			{
				base.MouseDoubleClick -= value;
			}
		}

		#endregion

		#region TextChanged

		/// <summary>
		/// TextChanged event, fired when the Text property value changes.
		/// </summary>
		/// <example>
		/// <code lang="CS">
		/// public void SetupTextBox() {
		///		TextBox tb = new TextBox();
		///		tb.TextChanged += OnTextChanged;
		///		Controls.Add(tb);
		/// }
		/// 
		/// void OnTextChanged(Control sender)
		/// {
		///	if (sender is TextBox textBox) {
		///		if (textBox.Text.Length > 5)
		///			textBox.Text = textBox.Text.Substring(0, 5);
		///		}
		///	}
		/// }
		/// </code>
		/// </example>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatTextChanged))]
		[SRDescription(nameof(SR.ControlOnTextChangedChangedDescr))]
		public new event EventHandler TextChanged
		{
			add => AddHandler(nameof(this.TextChanged), value);
			remove => RemoveHandler(nameof(this.TextChanged), value);
		}

		#endregion

		#region Scroll

		/// <summary>
		/// Occurs when the scroll box has been moved.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarOnScrollDescr))]
		public event EventHandler Scroll
		{
			add => AddHandler(nameof(this.Scroll), value);
			remove => RemoveHandler(nameof(this.Scroll), value);
		}

		#endregion

		#region ValueChanged

		/// <summary>
		/// Occurs when the <see cref="Value"/> property changes, either by movement of the scroll box or modification in code.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.valueChangedEventDescr))]
		public event EventHandler ValueChanged
		{
			add => AddHandler(nameof(this.ValueChanged), value);
			remove => RemoveHandler(nameof(this.ValueChanged), value);
		}

		/// <summary>
		/// Raises the Scroll event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnScroll(EventArgs e)
		{
			// Invokes the delegates.
			(Events[nameof(Scroll)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			// Invokes the delegates.
			(Events["ValueChanged"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnTextChanged(EventArgs e)
		{
			// Invokes the delegates.
			(Events[nameof(TextChanged)] as EventHandler)?.Invoke(this, e);
		}

		#endregion 

		#endregion

		#region AutoSize

		/// <summary>
		/// Gets or sets a value indicating whether control should be automatically resized to fit its contents.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarAutoSizeDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}

		#endregion

		#region BackgroundImageLayout

		/// <summary>
		/// Hiding the property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get => base.BackgroundImageLayout;
			set => base.BackgroundImageLayout = value;
		}

		#endregion

		#region DefaultSize

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		protected override Size DefaultSize
		{
			get => new Size(120, GetDefaultHeight());
		}

		#endregion

		#region Font

		/// <summary>
		/// Hiding the property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		#endregion

		#region ForeColor

		/// <summary>
		/// Hiding the property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get => base.ForeColor;
			// The setter ignores every assignment, so ForeColor always returns the inherited
			// value.
			set { }
		}

		#endregion

		#region LargeChange

		int _largeChange = 5;

		/// <summary>
		/// Gets or sets a value to be added to or subtracted from the <see cref="TrackBar "></see>value when the scroll box is moved a large distance.
		/// </summary>
		/// <returns>
		/// The amount to change the <see cref="TrackBar "></see> value when scrolling a large distance. The default value is 5.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">The assigned value is less than 0. </exception>
		[DefaultValue(5)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarLargeChangeDescr))]
		public int LargeChange
		{
			get => _largeChange;
			set
			{
				// Negative steps are rejected. Zero is accepted.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(LargeChange), SR.GetString("TrackBarLargeChangeError", value));


				if (this._largeChange != value)
				{
					this._largeChange = value;
					Update();
				}
			}
		}
		#endregion

		#region Minimum

		int _minimum;

		/// <summary>
		/// Gets or sets the lower limit of the range of this <see cref="TrackBar "></see>.
		/// </summary>
		/// <returns>
		/// A value representing the lower limit of the range of the <see cref="TrackBar "></see>, 0 by default or the minimum allowed if a layout is already set.
		/// </returns>
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarMinimumDescr))]
		public int Minimum
		{
			get => _minimum;
			set
			{
				if (this._minimum != value)
				{
					// Raising Minimum above Maximum drags Maximum up with it, so the range
					// collapses to a single value instead of throwing. For example, with 0..10,
					// setting Minimum to 15 gives 15..15.
					if (value > this._maximum)
					{
						this._maximum = value;
					}
					SetRange(value, this._maximum);
				}
			}
		}
		#endregion

		#region Maximum

		int _maximum = 10;

		/// <summary>
		/// Gets or sets the upper limit of the range of this <see cref="TrackBar "></see>.
		/// </summary>
		/// <returns>
		/// A value representing the upper limit of the range of the TrackBar; 10 by default or the maximum allowed if a layout is already set.
		/// </returns>
		[DefaultValue(10)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarMaximumDescr))]
		public int Maximum
		{
			get => _maximum;
			set
			{
				if (this._maximum != value)
				{
					// Lowering Maximum below Minimum drags Minimum down with it. For example, with
					// 0..10, setting Maximum to -5 gives -5..-5.
					if (value < this._minimum)
					{
						this._minimum = value;
					}
					SetRange(this._minimum, value);
				}
			}
		}
		#endregion

		#region Orientation

		Orientation _orientation = Orientation.Horizontal;

		/// <summary>
		/// Gets or sets the orientation of the track bar.
		/// </summary>
		/// <returns>
		/// One of the <see cref="Orientation"></see> values. The default is <see cref="Orientation.Horizontal"></see>.
		/// </returns>
		[DefaultValue(Orientation.Horizontal)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TrackBarOrientationDescr))]
		public Orientation Orientation
		{
			get => _orientation;
			set
			{
				if (this._orientation != value)
				{
					this._orientation = value;

					// Switching orientation copies one dimension onto the other. Going horizontal
					// sets the width from the old height, and going vertical sets the height from
					// the old width, so the track axis takes over the previous long side.
					var size = Size;
					if (this.Orientation == Orientation.Horizontal)
						this.Width = size.Height;
					else
						this.Height = size.Width;
				}
			}
		}
		#endregion

		#region SmallChange

		int _smallChange = 1;

		/// <summary>
		/// Gets or sets a value to be added to or subtracted from the <see cref="TrackBar "></see> value when the scroll box is moved a small distance.
		/// </summary>
		/// <returns>
		/// The amount to change the <see cref="TrackBar "></see> value when scrolling a small distance. The default value is 1. </returns>
		/// <exception cref="ArgumentOutOfRangeException">The assigned value is less than 0. </exception>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarSmallChangeDescr))]
		public int SmallChange
		{
			get => _smallChange;
			set
			{

				// Negative steps are rejected. Zero is accepted.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(SmallChange), SR.GetString("TrackBarSmallChangeError", value));

				if (this._smallChange != value)
				{
					this._smallChange = value;
					Update();
				}
			}
		}

		#endregion

		#region Text
		/// <summary>
		/// Gets or sets the current text assigned to the control.
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			get => base.Text;
			set
			{
				// The new text is parsed into Value, and text that cannot be parsed resets Value
				// to Minimum.
				if (base.Text != value)
				{
					base.Text = value;
					ValidateText();
				}
			}
		}

		#endregion

		#region TickFrequency

		int _tickFrequency = 1;

		/// <summary>
		/// Gets or sets a value indicating how often tick marks are displayed.
		/// </summary>
		/// <returns>
		/// A value representing how often tick marks are displayed; the default is 1.
		/// </returns>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TrackBarTickFrequencyDescr))]
		public int TickFrequency
		{
			get => _tickFrequency;
			set
			{
				// Any integer is stored without range checking, including zero and negative
				// values.
				if (this._tickFrequency != value)
				{
					this._tickFrequency = value;

					Update();
				}

			}
		}

		#endregion

		#region TickStyle
		TickStyle _tickStyle = TickStyle.BottomRight;

		/// <summary>
		/// Gets or sets a value that indicates how tick marks are displayed in the <see cref="TrackBar"></see>.
		/// </summary>
		/// <returns>
		/// One of the <see cref="TickStyle "></see> values. The default is <see cref="TickStyle.BottomRight"></see>.
		/// </returns>
		[DefaultValue(TickStyle.BottomRight)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TrackBarTickStyleDescr))]
		public TickStyle TickStyle
		{
			get => _tickStyle;
			set
			{
				if (this._tickStyle != value)
				{
					this._tickStyle = value;
					Update();
				}
			}
		}
		#endregion

		#region Value
		int _value;

		/// <summary>
		/// Gets or sets a numeric value that represents the current position of the scroll box on the <see cref="TrackBar"></see> control.
		/// </summary>
		/// <returns>
		/// A numeric value that represents the current position of the scroll box on the <see cref="TrackBar"></see> control. The default is 0.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">The assigned value is less than <see cref="Minimum "></see>.-or-The assigned value is greater than <see cref="Maximum "></see>. </exception>
		[Bindable(true)]
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TrackBarValueDescr))]
		public int Value
		{
			get => _value;
			set
			{
				// The range check runs only when the value actually differs, so assigning the
				// current value never throws, even if it lies outside the range.
				if (_value != value)
				{
					// While the designer is loading properties through ISupportInitialize, Value
					// may arrive before Minimum and Maximum, so the range check is skipped here.
					// EndInit clamps afterwards.
					if (!this.trackBarState[TRACKBARSTATE_INITIALIZING])
					{
						if (value < this.Minimum || value > this.Maximum)
							throw new ArgumentOutOfRangeException(nameof(Value), SR.GetString("InvalidBoundArgument", nameof(Value), value, this.Minimum, this.Maximum));
					}

					// SetValue clamps again, which matters during initialization, when an
					// out-of-range value is allowed through the check above.
					SetValue(value, true);
					Update();
				}
			}
		}

		#endregion

		#region ShowValue

		/// <summary>
		/// Gets or sets whether the Value is shown inside the TrackBar.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TrackBarShowValueDescr))]
		public bool ShowValue
		{
			get => this.trackBarState[TRACKBARSTATE_SHOWVALUE];
			set
			{
				if (this.ShowValue != value)
				{
					this.trackBarState[TRACKBARSTATE_SHOWVALUE] = value;
					Update();
				}
			}
		}

		#endregion

		#region ISupportInitialize Interface

		void ISupportInitialize.BeginInit()
		{
			this.trackBarState[TRACKBARSTATE_INITIALIZING] = true;
		}

		/// <summary>
		/// Clears the initializing flag and then clamps the stored value into the final range. It
		/// writes the field directly, so no ValueChanged is raised by this clamp.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			this.trackBarState[TRACKBARSTATE_INITIALIZING] = false;
			ConstrainValue();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Clamps the <see cref="Value"/> between Min and Max.
		/// </summary>
		private void ConstrainValue() => this._value = ConstrainValue(_value);

		private int ConstrainValue(int value)
		{
			if (value < _minimum)
				value = _minimum;
			if (value > _maximum)
				value = _maximum;


			return value;
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			// for consistency with WinForms.
			if ((keyData & Keys.Alt) == Keys.Alt)
				return false;

			var keyCode = keyData & Keys.KeyCode;

			switch (keyCode)
			{
				// Paging and Home/End keys are claimed as input so the control handles them itself
				// and they are not used for focus navigation.
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
					return true;
			}

			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Returns true if we could reverse-parse the text box text, into our Decimal
		/// </summary>
		private bool ValidateText()
		{
			var text = Text.Trim();
			int value;
			var parsed = ParseText(text, out value);

			// The single & evaluates both sides. Any text that is empty, blank or not an integer
			// resets the value to Minimum and returns false.
			if (!string.IsNullOrEmpty(text) & parsed)
			{
				SetValue(value, true);
				return true;
			}

			SetValue(Minimum, true);
			return false;
		}

		/// <summary>
		/// Displays the data in the TextBox and selects all the text in it
		/// </summary>
		private void SetValue(int value, bool updateText)
		{
			// The second test re-runs the update even when the value is unchanged but lies below
			// Minimum, which can happen after a direct store of an unclamped value. When nothing
			// changes, only the text is refreshed and no event is raised.
			if (this._value != value || this._value < Minimum)
			{
				// Constrain first, so that the scrollbar and textbox reflect the
				// constrained value, not the potentially erroneous value
				this._value = ConstrainValue(value);

				if (updateText)
				{
					UpdateText();
				}

				Update("value");

				OnValueChanged(EventArgs.Empty);
			}
			else if (updateText)
			{
				UpdateText();
			}
		}

		/// <summary>
		/// Creates the text to display given the value
		/// Basically does a ".ToString()"
		/// </summary>
		private string GetText(int value) => ConstrainValue(value).ToString();

		/// <summary>
		/// Updates the text of the text box based on a value passed in - this
		/// just calls GetText to determine the text.
		/// </summary>
		private void UpdateText()
		{
			// The text always shows the value clamped into the current range, and TextChanged is
			// raised even when the text is unchanged.
			base.Text = GetText(Value);
			OnTextChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Initialize the value of the numeric up down from the string
		/// </summary>
		private bool ParseText(string text, out int value)
		{
			// Empty text counts as a successful parse that yields 0, but ValidateText rejects
			// empty text before it uses this result.
			value = 0;
			if (!string.IsNullOrEmpty(text))
			{
				if (!int.TryParse(text, out value))
					return false;
			}
			return true;
		}


		#endregion

		#region Public methods

		/// <summary>
		/// Auto-size keeps the cross axis at the theme size (34 when the theme does not supply one)
		/// and keeps the axis along the track at the size the user last requested. An axis the
		/// layout engine controls dynamically, such as under Dock=Fill, uses the proposed size
		/// instead.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			Size proposedConstraints = proposedSize;

			// Minimum.
			var minSize = Size.Empty;
			minSize.Width = ((int?)Extensions.GetTheme(this).GetProperty(this, "width", "default")).GetValueOrDefault(34);
			minSize.Height = ((int?)Extensions.GetTheme(this).GetProperty(this, "height", "default")).GetValueOrDefault(34);

			if (this.Orientation == Orientation.Horizontal)
			{
				proposedConstraints.Height = minSize.Height;
				proposedConstraints.Width = this.requestedSize.Width;
			}
			else
			{
				proposedConstraints.Width = minSize.Width;
				proposedConstraints.Height = this.requestedSize.Height;
			}

			// For Dock=Fill only.
			if (proposedSize.Width != int.MaxValue && LayoutEngine.IsWidthDynamic(this))
				proposedConstraints.Width = proposedSize.Width;

			if (proposedSize.Height != int.MaxValue && LayoutEngine.IsHeightDynamic(this))
				proposedConstraints.Height = proposedSize.Height;

			return proposedConstraints;
		}

		/// <summary>
		/// Records the explicitly requested dimensions before the base call, so that
		/// GetPreferredSizeCore can restore them along the track axis after auto-sizing shrinks the
		/// control.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// preserve the original user sizes to adhear to the SizeToFit behavior.
			if (specified.HasFlag(BoundsSpecified.Height))
				this.requestedSize.Height = height;
			if (specified.HasFlag(BoundsSpecified.Width))
				this.requestedSize.Width = width;

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Sets the minimum and maximum values for a <see cref="TrackBar "></see>.
		/// </summary>
		/// <param name="minValue">The minimum value of a <see cref="TrackBar "></see>.</param><param name="maxValue">The maximum value of a <see cref="TrackBar "></see>.</param>
		public void SetRange(int minValue, int maxValue)
		{
			if (this._minimum != minValue || this._maximum != maxValue)
			{
				// An inverted range collapses onto minValue. For example, SetRange(8, 3) gives
				// 8..8. The current value is then clamped into the new range without raising
				// ValueChanged.
				if (minValue > maxValue)
				{
					maxValue = minValue;
				}

				this._minimum = minValue;
				this._maximum = maxValue;

				// The value is clamped before Update so the client receives a value inside the new
				// range.
				ConstrainValue();
				Update();
			}
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Value posted by the browser while dragging. It is stored as is, without clamping, and
		/// written into the cached configuration so the next render does not send the old value
		/// back. Both Scroll and ValueChanged are raised, in that order, while the setter path
		/// raises only ValueChanged.
		/// </summary>
		private void ProcessChangeValueWebEvent(int value)
		{
			if (this._value != value)
			{
				this._value = value;

				IWisejComponent component = this;

				if (component.Configuration != null)
					component.Configuration.value = value;

				UpdateText();
				OnScroll(EventArgs.Empty);
				OnValueChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ", Minimum: " + this.Minimum.ToString() + ", Maximum: " + this.Maximum.ToString() + ", Value: " + Value.ToString();
		}

		/// <summary>
		/// Gets the appearance key for this control.
		/// </summary>
		string IWisejControl.AppearanceKey => base.AppearanceKey ?? "slider";

		/// <summary>
		/// Processes web events received from the user interface.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "changeValue":
					// The parameter arrives as a dynamic value and is bound to an int by
					// ProcessChangeValueWebEvent's signature.
					ProcessChangeValueWebEvent(e.Parameters.Value);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the Wisej properties for this client.
		/// </summary>
		/// <param name="config">Configuration object that holds all the properties and events.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.TrackBar";
			// Value, range and step settings are sent on every render so the browser can clamp and
			// page locally.
			config.value = this.Value;
			config.minimum = this.Minimum;
			config.maximum = this.Maximum;
			config.padding = this.Padding;
			config.tickStyle = this.TickStyle;
			config.showValue = this.ShowValue;
			config.orientation = this.Orientation;
			config.tickFrequency = this.TickFrequency;
			// pageStep is a quarter of the range but never less than 1: a range of 0..10 gives 10
			// / 4 = 2, a range of 0..2 gives max(4, 2) / 4 = 1, and a range of 0..100 gives 25.
			config.pageStep = Math.Max(4, Maximum - Minimum) / 4;

			// Subscribes to the browser's changeValue event, carrying the new Value, which
			// OnWebEvent routes to ProcessChangeValueWebEvent.
			config.wiredEvents.Add("changeValue(Value)");
		}

		#endregion
	}
}
