using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	/// Represents a Windows month calendar control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.MonthCalendar))]
	[DefaultBindingProperty("SelectionRange")]
	[DefaultEvent("DateChanged")]
	[DefaultProperty("SelectionRange")]
	[SRDescription("DescriptionMonthCalendar")]
	[Designer("Wisej.Design.MonthCalendarDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class MonthCalendar : Control, IWisejControl {
		private BorderStyle _borderStyle = BorderStyle.Solid;
		private SynchronizedList<DateTime> _annuallyBoldedDates = new SynchronizedList<DateTime>();
		private SynchronizedList<DateTime> _monthlyBoldedDates = new SynchronizedList<DateTime>();
		private SynchronizedList<DateTime> _boldedDates = new SynchronizedList<DateTime>();
		private Size _calendarDimensions = new Size(1, 1);
		private DateTime _maxDate = DateTimePicker.MaximumDateTime;
		private DateTime _minDate = DateTimePicker.MinimumDateTime;
		private int _maxSelectionCount = 7;
		private DateTime _selectionEnd = DateTime.Now.ToClientTime().Date;
		private DateTime _selectionStart = DateTime.Now.ToClientTime().Date;
		private bool _showToday = true;
		private bool _showTooltips = true;
		private bool _showWeekNumbers = true;
		private bool _showOtherMonth = true;
		private DateTime _todayDate = DateTime.Now.ToClientTime().Date;
		private Day _firstDayOfWeek = Day.Default;
		private Size preferredSize;
		private int displayedFirstMonth;
		private int displayedFirstYear;
		private int displayedLastMonth;
		private int displayedLastYear;
		private bool _todayDateSet = false;
		private ComponentToolCollection _tools;
		private HeaderPosition _toolsPosition;

		/// <summary>
		/// Initializes a new instance of the <see cref="MonthCalendar"/> class.
		/// </summary>
		public MonthCalendar() {
			// The selection starts as the client's current day. The displayed window starts at
			// that month, for a 1x1 grid.
			_selectionStart = DateTime.Now.ToClientTime().Date;
			_selectionEnd = DateTime.Now.ToClientTime().Date;

			this.displayedFirstMonth = _selectionStart.Month;
			this.displayedFirstYear = _selectionStart.Year;
			this.displayedLastMonth = _selectionEnd.Month;
			this.displayedLastYear = _selectionEnd.Year;

			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		#region Events

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged {
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged {
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackColorChanged {
			add { base.BackColorChanged += value; }
			remove { base.BackColorChanged -= value; }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged {
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ImeModeChanged {
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged {
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs the control is clicked.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler Click {
			add { base.Click += value; }
			remove { base.Click -= value; }
		}

		/// <summary>
		/// Occurs when the control is double clicked.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DoubleClick {
			add { base.DoubleClick += value; }
			remove { base.DoubleClick -= value; }
		}

		/// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseClick {
			add { base.MouseClick += value; }
			remove { base.MouseClick -= value; }
		}

		/// <summary>
		/// Occurs when the control is double clicked.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseDoubleClick {
			add { base.MouseDoubleClick += value; }
			remove { base.MouseDoubleClick -= value; }
		}

		
		/// <summary>
		/// Occurs when the <see cref="SelectionStart"/> or <see cref="SelectionEnd"/> properties have changed.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("MonthCalendarOnDateChangedDescr")]
		public event DateRangeEventHandler DateChanged {
			add {
				AddHandler("DateChanged", value);
			}
			remove {
				RemoveHandler("DateChanged", value);
			}
		}

		/// <summary>
		/// Occurs when the <see cref="SelectionStart"/> or <see cref="SelectionEnd"/> properties are changed by a user.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("MonthCalendarOnDateSelectedDescr")]
		public event DateRangeEventHandler DateSelected {
			add {
				AddHandler("DateSelected", value);
			}
			remove {
				RemoveHandler("DateSelected", value);
			}
		}

		/// <summary>
		/// Occurs when the value of the <see cref="CalendarDimensions"/> property changes, such as when the month calendar control is resized and the number of displayed months changes.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("MonthCalendarOnDisplayRangeChangedDescr")]
		public event DateRangeEventHandler DisplayRangeChanged {
			add {
				AddHandler("DisplayRangeChanged", value);
			}
			remove {
				RemoveHandler("DisplayRangeChanged", value);
			}
		}

		/// <summary>
		/// Raises the <see cref="MonthCalendar.DateChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="DateRangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnDateChanged(DateRangeEventArgs e) {
			DateRangeEventHandler eh = (DateRangeEventHandler)Events["DateChanged"];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MonthCalendar.DateSelected"/> event.
		/// </summary>
		/// <param name="e">A <see cref="DateRangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnDateSelected(DateRangeEventArgs e) {
			DateRangeEventHandler eh = (DateRangeEventHandler)Events["DateSelected"];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MonthCalendar.DisplayRangeChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="DateRangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnDisplayRangeChanged(DateRangeEventArgs e) {
			DateRangeEventHandler eh = (DateRangeEventHandler)Events["DisplayRangeChanged"];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after any of the <b>Tools</b> is clicked.
		/// </summary>
		/// <remarks>
		/// Instead of using a <see cref="ToolStrip"/> or <b>MenuStrip</b>, the <see cref="MonthCalendar"/> relies on a simple menu made of a collection of
		/// <see cref="ComponentTool"/>s displayed either vertically or horizontally and similar in style to a <see cref="PictureBox"/> but with the ability
		/// to contain icons, text, or both. 
		/// <para>
		/// When any of the <see cref="ComponentTool"/>s is clicked this event gets fired passing the <see cref="ComponentTool"/>
		/// reference as an argument.
		/// </para>
		/// </remarks>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		public event ToolClickEventHandler ToolClick {
			add {
				AddHandler("ToolClick", value);
			}
			remove {
				RemoveHandler("ToolClick", value);
			}
		}

		/// <summary>
		/// Raises the <see cref="ToolClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ToolClickEventArgs"/> that contains the event data.</param>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		protected virtual void OnToolClick(ToolClickEventArgs e) {
			ToolClickEventHandler eh = (ToolClickEventHandler)Events["ToolClick"];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the value of the ReadOnly property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnReadOnlyChangedDescr")]
		public event EventHandler ReadOnlyChanged {
			add { AddHandler("ReadOnlyChanged", value); }
			remove { RemoveHandler("ReadOnlyChanged", value); }
		}

		/// <summary>
		/// This event is not relevant for this control.
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler PaddingChanged {
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <summary>
		/// Raises the <see cref="ReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnReadOnlyChanged(EventArgs e) {
			EventHandler eh = (EventHandler)Events["ReadOnlyChanged"];
			eh?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the border style for the calendar control.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MonthCalendarBorderDescr")]
		[DefaultValue(BorderStyle.Solid)]
		public virtual BorderStyle BorderStyle {
			get {
				return _borderStyle;
			}
			set {
				if(this._borderStyle != value) {
					this._borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets an array of <see cref="DateTime"/> objects that determines which annual days to bold.
		/// </summary>
		[Localizable(true)]
		[SRDescription("MonthCalendarAnnuallyBoldedDatesDescr")]
		public DateTime[] AnnuallyBoldedDates {
			get {
				return _annuallyBoldedDates.ToArray();
			}
			set {
				// A null value makes AddRange throw after the list has already been cleared.
				_annuallyBoldedDates.Clear();
				_annuallyBoldedDates.AddRange(value);
				_annuallyBoldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// determines whether the AnnuallyBoldedDates property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeAnnuallyBoldedDates() {
			return this._annuallyBoldedDates.Count > 0;
		}

		/// <summary>
		/// Resets the AnnuallyBoldedDates property to its default value which is an empty array of dates
		/// </summary>
		void ResetAnnuallyBoldedDates() {
			_annuallyBoldedDates.Clear();
			Update();
		}



		/// <summary>
		/// Gets or sets an array of DateTime objects that determines which monthly days to bold.
		/// </summary>
		[Localizable(true)]
		[SRDescription("MonthCalendarMonthlyBoldedDatesDescr")]
		public DateTime[] MonthlyBoldedDates {
			get {
				return _monthlyBoldedDates.ToArray();
			}
			set {
				_monthlyBoldedDates.Clear();
				_monthlyBoldedDates.AddRange(value);
				_monthlyBoldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// determines whether the MonthlyBoldedDates property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeMonthlyBoldedDates() {
			return this._monthlyBoldedDates.Count > 0;
		}

		/// <summary>
		/// Resets the MonthlyBoldedDates property to its default value which is an empty array of dates
		/// </summary>
		void ResetMonthlyBoldedDates() {
			_monthlyBoldedDates.Clear();
			Update();
		}

		/// <summary>
		/// Gets or sets an array of <see cref="DateTime"/> objects that contains specific days to bold.
		/// </summary>
		[Localizable(true)]
		public DateTime[] BoldedDates {
			get {
				return _boldedDates.ToArray();
			}
			set {
				_boldedDates.Clear();
				_boldedDates.AddRange(value);
				_boldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// determines whether the BoldedDates property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeBoldedDates() {
			return this._boldedDates.Count > 0;
		}

		/// <summary>
		/// Resets the BoldedDates property to its default value which is an empty array of dates
		/// </summary>
		void ResetBoldedDates() {
			_boldedDates.Clear();
			Update();
		}

		/// <summary>
		/// Gets or sets the calendar dimensions in terms of months.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("MonthCalendarDimensionsDescr")]
		public Size CalendarDimensions {
			get {
				return _calendarDimensions;
			}
			set {
				if(this._calendarDimensions != value) {
					this._calendarDimensions = value;
					// The displayed window keeps its first month and its length is recomputed for
					// the new grid.
					if(UpdateDisplayedRange(this.displayedFirstYear, this.displayedFirstMonth)) {
						OnDisplayRangeChanged(new DateRangeEventArgs(GetDisplayRange()));
					}

					Update();
				}
			}
		}

		/// <summary>
		/// determines whether the CalendarDimensions property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeCalendarDimensions() {
			return !_calendarDimensions.Equals(new Size(1, 1));
		}

		/// <summary>
		/// Resets the CalendarDimensions property to its default value which is one month wide 
		/// and one month high.
		/// </summary>
		void ResetCalendarDimensions() {
			this.CalendarDimensions = new Size(1, 1);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is read-only.
		/// </summary>
		/// <value>
		/// <c>true</c> to prevent changes, <c>false</c> to allow changes. The default is <c>false</c>.
		/// </value>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlReadOnlyDescr")]
		[DefaultValue(false)]
		public bool ReadOnly {
			get {
				return GetState(0x02000000L);
			}
			set {
				if(this.ReadOnly != value) {
					SetState(0x02000000L, value);
					Update();
					OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum date that can be selected in the month calendar.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarMaxDateDescr")]
		public DateTime MaxDate {
			// The getter passes the stored value through DateTimePicker.GetMaxDate, so the
			// returned bound can differ from the field.
			get {
				return DateTimePicker.GetMaxDate(this._maxDate);
			}
			set {
				// Ignore the time component as it is meaningless
				value = value.Date;
				// MaxDate must stay between the effective MinDate and
				// DateTimePicker.MaximumDateTime. The existing selection and TodayDate are not
				// re-checked against the new bound.
				if(value != _maxDate) {
					if(value < DateTimePicker.GetMinDate(_minDate))
						throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("InvalidLowBoundArgumentEx", "MaxDate", value, "MinDate"));
					if(value > DateTimePicker.MaximumDateTime)
						throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("InvalidHighBoundArgument", "MaxDate", value, DateTimePicker.MaximumDateTime));
					this._maxDate = value;
					Update();
				}
			}
		}

		/// <summary>
		/// determines whether the MaxDate property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeMaxDate() {
			return _maxDate != DateTimePicker.MaximumDateTime;
		}

		/// <summary>
		/// Resets the MaxDate property to its default value which is DateTimePicker.MaximumDateTime
		/// </summary>
		void ResetMaxDate() {
			this.MaxDate = DateTimePicker.MaximumDateTime;
		}


		/// <summary>
		/// Gets or sets the minimum date that can be selected in the month calendar.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarMinDateDescr")]
		public DateTime MinDate {
			get {
				return DateTimePicker.GetMinDate(_minDate);
			}
			set {
				// Ignore the time component as it is meaningless
				value = value.Date;
				// This mirrors MaxDate: the value must stay between DateTimePicker.MinimumDateTime
				// and the effective MaxDate.
				if(value != _minDate) {
					if(value > DateTimePicker.GetMaxDate(_maxDate))
						throw new ArgumentOutOfRangeException("MinDate", SR.GetString("InvalidHighBoundArgument", "MinDate", value, "MaxDate"));
					if(value < DateTimePicker.MinimumDateTime)
						throw new ArgumentOutOfRangeException("MinDate", SR.GetString("InvalidLowBoundArgumentEx", "MinDate", value, DateTimePicker.MinimumDateTime));
					this._minDate = value;
					Update();
				}
			}
		}

		/// <summary>
		/// determines whether the MinDate property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeMinDate() {
			return _minDate != DateTimePicker.MinimumDateTime;
		}

		/// <summary>
		/// Resets the MinDate property to its default value which is DateTimePicker.MinimumDateTime
		/// </summary>
		void ResetMinDate() {
			this.MinDate = DateTimePicker.MinimumDateTime;
		}

		/// <summary>
		/// Gets or sets the maximum number of days than can be selected in a month calendar control.
		/// </summary>
		/// <value>
		/// The default value is 7.
		/// </value>
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarMaxSelectionCountDescr")]
		[DefaultValue(7)]
		public int MaxSelectionCount {
			get {
				return _maxSelectionCount;
			}
			set {
				if(value < 1)
					throw new ArgumentOutOfRangeException("MaxSelectionCount", SR.GetString("InvalidLowBoundArgumentEx", "MaxSelectionCount", value, 1));
				if(value != _maxSelectionCount) {
					_maxSelectionCount = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the end date of the selected range of dates.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarSelectionEndDescr")]
        public DateTime SelectionEnd {
			get {
				return _selectionEnd;
			}
			set {
				if(this._selectionEnd != value) {
					// These bound checks run before the time is stripped. A value on MaxDate with
					// a non-zero time therefore throws, even though its date part is in range.
					if(value < this.MinDate)
						throw new ArgumentOutOfRangeException("SelectionEnd", SR.GetString("InvalidLowBoundArgumentEx", "SelectionEnd", value, "MinDate"));
					if(value > this.MaxDate)
						throw new ArgumentOutOfRangeException("SelectionEnd", SR.GetString("InvalidHighBoundArgumentEx", "SelectionEnd", value, "MaxDate"));

					// Ignore the time component as it is meaningless
					value = value.Date;

					// A new end earlier than the start drags the start down, giving a one-day
					// selection. After that, the start is pulled forward so the span never exceeds
					// MaxSelectionCount days. For example, with a count of 7 and an end on the
					// 20th, the start becomes the 14th.
					if(this._selectionStart > value) {
						this._selectionStart = value;
					}
					// Limit the maximum number of days between _selectionStart and end
					if((value - this._selectionStart).Days >= this._maxSelectionCount) {
						this._selectionStart = value.AddDays(1 - _maxSelectionCount);
					}

					SetSelRange(_selectionStart, value);
					this.Update("selectionRange");
				}
			}
		}

		/// <summary>
		/// Gets or sets the start date of the selected range of dates.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarSelectionStartDescr")]
        public DateTime SelectionStart {
			get {
				return this._selectionStart;
			}
			set {
				if(this._selectionStart != value) {
					// This compares against the raw _minDate/_maxDate fields, while SelectionEnd
					// goes through the MinDate/MaxDate getters.
					if(value < this._minDate) {
						throw new ArgumentOutOfRangeException("SelectionStart", SR.GetString("InvalidLowBoundArgumentEx", "SelectionStart", value, "MinDate"));
					}
					if(value > this._maxDate) {
						throw new ArgumentOutOfRangeException("SelectionStart", SR.GetString("InvalidHighBoundArgumentEx", "SelectionStart", value, "MaxDate"));
					}

					// Ignore the time component as it is meaningless
					value = value.Date;

					// This mirrors SelectionEnd: the end is moved up to the new start, then
					// clamped to start + count - 1.
					if(this._selectionEnd < value) {
						this._selectionEnd = value;
					} 
					// Limit the maximum number of days between start and _selectionEnd
					if((this._selectionEnd - value).Days >= this._maxSelectionCount) {
						this._selectionEnd = value.AddDays(this._maxSelectionCount - 1);
					}

					SetSelRange(value, _selectionEnd);
					this.Update("selectionRange");
				}
			}
		}

		/// <summary>
		/// Gets or sets the selection range.
		/// </summary>
		[Bindable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarSelectionRangeDescr")]
		public SelectionRange SelectionRange {
			get {
				return new SelectionRange(SelectionStart, SelectionEnd);
			}
			set {
				this.SetSelectionRange(value.Start, value.End);
			}
		}

		/// <summary>
		/// determines whether the SelectionRange property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeSelectionRange() {
			// Only a multi-day selection is persisted. A single day is treated as the default of
			// today, whatever that day is.
			return !DateTime.Equals(_selectionEnd, _selectionStart);
		}

		/// <summary>
		/// Resets the SelectionRange property to its default value which is today.
		/// </summary>
		void ResetSelectionRange() {
			// This uses the server clock, while the field initializers use the client time.
			DateTime date = DateTime.Now.Date;
			SetSelectionRange(date, date);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the month calendar displays the "today" date at
		/// the bottom of the control.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MonthCalendarShowTodayDescr")]
		[DefaultValue(true)]
		public bool ShowToday {
			get {
				return _showToday;
			}
			set {
				if(this._showToday != value) {
					this._showToday = value;
					this.UpdateStyles();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the month calendar displays tooltips on dates other then "today".
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarShowToolTipsDescr")]
		[DefaultValue(true)]
		[Localizable(true)]
		public bool ShowToolTips {
			get {
				return _showTooltips;
			}
			set {
				if(this._showTooltips != value) {
					this._showTooltips = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the month calendar displays the ISO 8601 week number to the left of each row of days.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MonthCalendarShowWeekNumbersDescr")]
		[DefaultValue(true)]
		[Localizable(true)]
		public bool ShowWeekNumbers {
			get {
				return _showWeekNumbers;
			}
			set {
				if(this._showWeekNumbers != value) {
					this._showWeekNumbers = value;
					this.UpdateStyles();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether dates in the next and previous months are shown on the month calendar.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MonthCalendarShowOtherMonthDescr")]
		[DefaultValue(true)]
		public bool ShowOtherMonth {
			get {
				return _showOtherMonth;
			}
			set {
				if(this._showOtherMonth != value) {
					this._showOtherMonth = value;
					this.UpdateStyles();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the current day according to the computer clock.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarTodayDateDescr")]
        public DateTime TodayDate {
			get {
				// Until a value is set, "today" follows the client clock on every read. Once set,
				// it stays fixed until ResetTodayDate.
				if(_todayDateSet) {
					return this._todayDate;
				}
				return DateTime.Now.ToClientTime().Date;
			}
			set {
				// The first assignment always runs even if it equals the stored value, so that it
				// latches _todayDateSet.
				if(!_todayDateSet || this._todayDate != value) {
					if(value > this._maxDate) {
						throw new ArgumentOutOfRangeException("TodayDate", SR.GetString("InvalidHighBoundArgumentEx", "TodayDate", value, this._maxDate));
					}
					if(value < this._minDate) {
						throw new ArgumentOutOfRangeException("TodayDate", SR.GetString("InvalidLowBoundArgument", "TodayDate", value, this._minDate));
					}
					_todayDate = value.Date;
					this._todayDateSet = true;
					this.Update();
				}
			}
		}

		/// <summary>
		/// determines whether the TodayDate property needs to be persisted
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeTodayDate() {
			return this._todayDateSet;
		}

		/// <summary>
		/// Resets the TodayDate property to its default value which is the current day a according to the computer clock.
		/// </summary>
		void ResetTodayDate() {
			this._todayDateSet = false;
			this._todayDate = DateTime.Now.Date;
			Update();
		}

		/// <summary>
		/// Gets or sets the user-selected first day of the week.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("MonthCalendarFirstDayOfWeekDescr")]
		[DefaultValue(Day.Default)]
		public Day FirstDayOfWeek {
			get {
				return _firstDayOfWeek;
			}
			set {
				if(this._firstDayOfWeek != value) {
					this._firstDayOfWeek = value;
					Update();
				}
			}
		}


		/// <summary>
		/// Gets the collection of <see cref="ComponentTool"/>s used to create a simple menu 
		/// located above the menu area.
		/// </summary>
		/// <remarks>
		/// Instead of using a <see cref="ToolStrip"/> or <b>MenuStrip</b>, the <see cref="MonthCalendar"/> relies on a simple menu made of a collection of
		/// <see cref="ComponentTool"/>s displayed either vertically or horizontally and similar in style to a <see cref="PictureBox"/> but with the ability
		/// to contain icons, text, or both. 
		/// <para>
		/// When any of the <see cref="ComponentTool"/>s is clicked the <b>ToolClick</b> event gets fired passing the <see cref="ComponentTool"/>
		/// reference as an argument.
		/// </para>
		/// </remarks>
		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools {
			get {
				return this._tools ?? (this._tools = new ComponentToolCollection(this));
			}
		}

		/// <summary>
		/// Gets or sets the position where the <see cref="Tools"/> menu is displayed.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(HeaderPosition.Top)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsPositionDescr")]
		public HeaderPosition ToolsPosition {
			get {
				return this._toolsPosition;
			}
			set {
				if(this._toolsPosition != value) {
					this._toolsPosition = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(true)]
		[DefaultValue(false)]
		[Localizable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize {
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage {
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <remarks>
		/// Hooked up to the <see cref="BackgroundImage"/> to return <see cref="Image.Source"/>. It cannot be used to set the BackgroundImage property.
		/// </remarks>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource {
			get { return base.BackgroundImageSource; }
			set { base.BackgroundImageSource = value; }
		}


		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout {
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding {
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		/// <summary>
		/// This property is not relevant for this control.
		/// </summary>
		/// <!-- ignore this event -->
		[Bindable(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor {
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// This property is not relevant for this class
		/// </summary>
		/// <!-- ignore this event -->
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor {
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		#endregion

		#region Methods
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="MonthCalendar"/>
		/// control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"> true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// The tools are cleared, passing true, before the base dispose runs, and the field
				// is nulled so Tools would recreate the collection on a later read.
				_tools?.Clear(true);
				_tools = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds a specific annual date to the array of dates that are displayed in bold.
		/// </summary>
		public void AddAnnuallyBoldedDate(DateTime date) {
			// ignore duplicates
			if(!_annuallyBoldedDates.Contains(date)) {
				_annuallyBoldedDates.Add(date);
				Update();
			}
		}

		/// <summary>
		/// Adds the specific date to the array of dates that are displayed in bold.
		/// </summary>
		public void AddBoldedDate(DateTime date) {
			// ignore duplicates
			if(!_boldedDates.Contains(date)) {
				_boldedDates.Add(date);
				Update();
			}
		}

		/// <summary>
		/// Adds a specific monthly date to the array of dates that are displayed in bold.
		/// </summary>
		public void AddMonthlyBoldedDate(DateTime date) {
			// ignore duplicates
			if(!_monthlyBoldedDates.Contains(date)) {
				_monthlyBoldedDates.Add(date);
				Update();
			}
		}

		/// <summary>
		/// Removes all of the annually bolded dates from the month calendar.
		/// </summary>
		public void RemoveAllAnnuallyBoldedDates() {
			if(_annuallyBoldedDates.Count > 0) {
				_annuallyBoldedDates.Clear();
				_annuallyBoldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// Removes all of the nonrecurring dates from the month calendar.
		/// </summary>
		public void RemoveAllBoldedDates() {
			if(_boldedDates.Count > 0) {
				_boldedDates.Clear();
				_boldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// Removes all of the monthly bolded dates from the month calendar.
		/// </summary>
		public void RemoveAllMonthlyBoldedDates() {
			if(_monthlyBoldedDates.Count > 0) {
				_monthlyBoldedDates.Clear();
				_monthlyBoldedDates.TrimExcess();
				Update();
			}
		}

		/// <summary>
		/// Removes the specific annual date from the array of dates that are displayed in bold.
		/// </summary>
		public void RemoveAnnuallyBoldedDate(DateTime date) {
			// Annual and monthly entries are matched by day and month only, so every stored year
			// of that day is removed. Specific bolded dates need an exact DateTime match, time
			// included.
			if(_annuallyBoldedDates.RemoveAll(o => CompareDayAndMonth(o, date)) > 0) {
				Update();
			}
		}

		/// <summary>
		/// Removes the specific date from the array dates that are displayed in bold.
		/// </summary>
		public void RemoveBoldedDate(DateTime date) {
			if(_boldedDates.RemoveAll(o => o == date) > 0) {
				Update();
			}
		}

		/// <summary>
		/// Removes the specific monthly date from the array of dates that are displayed in bold.
		/// </summary>
		public void RemoveMonthlyBoldedDate(DateTime date) {
			if(_monthlyBoldedDates.RemoveAll(o => CompareDayAndMonth(o, date)) > 0) {
				Update();
			}
		}

		/// <summary>
		/// The year is ignored. A monthly date is still matched on the month too, so only entries
		/// for the same month are removed.
		/// </summary>
		bool CompareDayAndMonth(DateTime t1, DateTime t2) {
			return t1.Day == t2.Day && t1.Month == t2.Month;
		}

		/// <summary>
		/// Selects a single date in the month calendar.
		/// </summary>
		/// <param name="date">The date to select.</param>
		public void SetDate(DateTime date) {
			if(date < _minDate) {
				throw new ArgumentOutOfRangeException("date", SR.GetString("InvalidLowBoundArgumentEx", "date", date, "MinDate"));
			}
			if(date > _maxDate) {
				throw new ArgumentOutOfRangeException("date", SR.GetString("InvalidHighBoundArgumentEx", "date", date, "MaxDate"));
			}
			SetSelectionRange(date, date);
		}

		/// <summary>
		/// Sets the dimensions of the month calendar.
		/// </summary>
		/// <param name="x">The number of columns in the month calendar.</param>
		/// <param name="y">The number of rows in the month calendar.</param>
		/// <overloads>
		/// <summary>
		/// The SetCalendarDimensions method sets the dimensions of the month calendar.
		/// </summary>
		/// </overloads>
		public void SetCalendarDimensions(int x, int y) {
			if(x < 1) {
				throw new ArgumentOutOfRangeException("x", SR.GetString("MonthCalendarInvalidDimensions", x, y));
			}
			if(y < 1) {
				throw new ArgumentOutOfRangeException("y", SR.GetString("MonthCalendarInvalidDimensions", x, y));
			}
			// The grid is capped at 12 months by shrinking the larger side first, and y on a tie.
			// For example, 5x4 (20) becomes 4x4, then 4x3 (12).
			while(x * y > 12) {
				if(x > y) {
					x--;
				} else {
					y--;
				}
			}
			CalendarDimensions = new Size(x, y);
		}


		/// <summary>
		/// Selects a range of dates in the month calendar.
		/// </summary>
		/// <param name="start">The beginning date to select.</param>
		/// <param name="end">The end date to select.</param>
		public void SetSelectionRange(DateTime start, DateTime end) {
			// All four checks use the raw dates, with time, before truncation.
			if(start < this._minDate) {
				throw new ArgumentOutOfRangeException("start", SR.GetString("InvalidLowBoundArgumentEx", "SelectionStart", start, "MinDate"));
			}
			if(start > this._maxDate) {
				throw new ArgumentOutOfRangeException("start", SR.GetString("InvalidHighBoundArgumentEx", "SelectionEnd", start, "MaxDate"));
			}
			if(end < this._minDate) {
				throw new ArgumentOutOfRangeException("end", SR.GetString("InvalidLowBoundArgumentEx", "SelectionStart", end, "MinDate"));
			}
			if(end > this._maxDate) {
				throw new ArgumentOutOfRangeException("end", SR.GetString("InvalidHighBoundArgumentEx", "SelectionEnd", end, "MaxDate"));
			}

			// Ignore the time component as it is meaningless        
			start = start.Date;
			end = end.Date;

			// A reversed range collapses to the start day instead of throwing. A range longer than
			// the limit keeps its start and loses days at the end.
			if(start > end) {
				end = start;
			}
			// Limit the number of selected days
			if((end - start).Days >= this._maxSelectionCount) {
				end = start.AddDays(_maxSelectionCount - 1);
			}

			SetSelRange(start, end);
			this.Update("selectionRange");
		}

		/// <summary>
		/// The single point that stores the selection. It raises DateChanged only when either bound
		/// differs. Callers must already have truncated, ordered and clamped both dates. If the new
		/// start month lies outside the displayed months, the view is scrolled so that month comes
		/// first.
		/// </summary>
		private void SetSelRange(DateTime lower, DateTime upper) {
			if(_selectionStart != lower || _selectionEnd != upper) {
				_selectionStart = lower;
				_selectionEnd = upper;


				OnDateChanged(new DateRangeEventArgs(lower, upper));

				// Months are compared as year * 12 + month so that ranges across a year boundary
				// still order correctly. For example, Dec 2023 gives 24288 and Jan 2024 gives
				// 24289.
				int lowerMonthIndex = lower.Year * 12 + lower.Month;
				if(lowerMonthIndex < this.displayedFirstYear * 12 + this.displayedFirstMonth ||
					lowerMonthIndex > this.displayedLastYear * 12 + this.displayedLastMonth) {

					if(UpdateDisplayedRange(lower.Year, lower.Month)) {
						OnDisplayRangeChanged(new DateRangeEventArgs(GetDisplayRange()));
					}
				}
			}
		}

		/// <summary>
		///  Returns the date range of months currently displayed on the month calendar.
		/// </summary>
		public SelectionRange GetDisplayRange() {
			return new SelectionRange(new DateTime(this.displayedFirstYear, this.displayedFirstMonth, 1),
									  new DateTime(this.displayedLastYear, this.displayedLastMonth,
												   DateTime.DaysInMonth(this.displayedLastYear,
																		this.displayedLastMonth)));
		}

		/// <summary>
		/// Sets the first displayed month and derives the last one from the grid size. Returns true
		/// when any of the four bounds changed, so callers raise DisplayRangeChanged only on a real
		/// move.
		/// </summary>
		bool UpdateDisplayedRange(int newFirstYear, int newFirstMonth) {
			int originalFirstYear = this.displayedFirstYear;
			int originalFirstMonth = this.displayedFirstMonth;
			int originalLastYear = this.displayedLastYear;
			int originalLastMonth = this.displayedLastMonth;

			this.displayedFirstYear = newFirstYear;
			this.displayedFirstMonth = newFirstMonth;

			Size dim = this.CalendarDimensions;
			DateTime lastMonth = new DateTime(this.displayedFirstYear, this.displayedFirstMonth, 1);
			// Going forward by width * height months and then back one day lands in the last shown
			// month. For example, a 3x1 grid starting in Nov 2023 gives 1 Feb 2024 minus one day,
			// which is 31 Jan 2024.
			lastMonth = lastMonth.AddMonths(dim.Width * dim.Height).AddDays(-1);
			this.displayedLastMonth = lastMonth.Month;
			this.displayedLastYear = lastMonth.Year;

			if(originalFirstYear != this.displayedFirstYear ||
			   originalLastYear != this.displayedLastYear ||
			   originalFirstMonth != this.displayedFirstMonth ||
			   originalLastMonth != this.displayedLastMonth) {
				return true;
			}
			return false;
		}


		/// <summary>
		///  Returns the preferred size of the control.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize) {
			return this.preferredSize;
		}

		/// <summary>
		/// Sets the size and location of the control.
		/// </summary>
		/// <!--Ignore this method -->
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {

			// The first bounds the control receives become the preferred size. Afterwards the size
			// is changed by the metrics reported from the client.
			if(this.preferredSize.IsEmpty) {
				// The developer provided us the initial size.
				this.preferredSize = new Size(width, height);
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Returns a <see cref="string"/> that represents the <see cref="MonthCalendar"/> object.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the <see cref="MonthCalendar"/> object.
		/// </returns>
		public override string ToString() {
			return base.ToString() + ", " + this.SelectionRange;
		}

		/// <summary>
		/// Takes the measured size reported by the browser. A missing width or height keeps the
		/// current value. The control is only resized when AutoSize is on and neither dimension is
		/// set by the layout, matching config.autoSize in OnWebRender.
		/// </summary>
		void UpdateMetrics(dynamic metrics) {
			if(metrics != null) {
				int width = metrics.width ?? this.Width;
				int height = metrics.height ?? this.Height;

				if(this.Width != width || this.Height != height) {
					var preferredSize = new Size(width, height);

					this.preferredSize = preferredSize;

					if(this.AutoSize &&
						!Web.Layout.LayoutEngine.IsWidthDynamic(this) &&
						!Web.Layout.LayoutEngine.IsHeightDynamic(this)) {
						this.Size = preferredSize;
						if(this.DesignMode) {
							// this will refresh the adornments.
							this.RefreshDesignerSelection();
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies a selection made in the browser. Ignored when updates are blocked or the control
		/// is read-only. A missing start or end becomes DateTime.MinValue, which after the date
		/// truncation marks the event as incomplete and drops it. Unlike the public setters, an
		/// out-of-range selection is not thrown back; the client is re-sent the current range
		/// instead.
		/// </summary>
		private void ProcessSelectionChangedWebEvent(WisejEventArgs e) {
			if(!CanUpdate || this.ReadOnly) {
				return;
			}
			dynamic range = e.Parameters.Range;
			DateTime start = (DateTime)(range.start ?? DateTime.MinValue);
			DateTime end = (DateTime)(range.end ?? DateTime.MinValue);

			start = start.Date;
			end = end.Date;
			if(start != DateTime.MinValue && end != DateTime.MinValue) {
				if(start > end) {
					end = start;
				}
				if(start < this.MinDate || end > this.MaxDate) {
					// restore the client to the current selection.
					this.Update("selectionRange");
					return;
				}
				// Limit the number of selected days
				if((end - start).Days >= this._maxSelectionCount) {
					end = start.AddDays(this._maxSelectionCount - 1);
					this.Update("selectionRange");
				}

				// SetSelRange raises DateChanged first; DateSelected follows only here, so
				// handlers can tell user picks from code changes.
				SetSelRange(start, end);

				OnDateSelected(new DateRangeEventArgs(start, end));
			}
		}

		/// <summary>
		/// Moves the displayed window when the user pages months in the browser. A missing field
		/// becomes -1 and the event is dropped.
		/// </summary>
		private void ProcessRangeChangedWebEvent(WisejEventArgs e) {
			// The client field may be absent, and the null-coalescing to -1 avoids a cast failure.
			int firstMonth = e.Parameters.Range.firstMonth ?? -1;
			int firstYear = e.Parameters.Range.firstYear ?? -1;

			if(firstMonth > -1 && firstYear > -1) {
				// the client sends months 0-11, the server uses 1-12.
				firstMonth = firstMonth + 1;
				// The first shown month comes from the client, and the last one is recomputed from
				// CalendarDimensions. DisplayRangeChanged is raised only when the window really
				// moved.
				if(UpdateDisplayedRange(firstYear, firstMonth)) {
					OnDisplayRangeChanged(new DateRangeEventArgs(GetDisplayRange()));
				}
			}
		}

		private void ProcessToolClickWebEvent(WisejEventArgs e) {
			var tool = (ComponentTool)e.Parameters.Tool;
			if(tool != null) {
				OnToolClick(new ToolClickEventArgs(tool));
			}
		}

		#endregion

		#region IWisejControl

		string IWisejControl.AppearanceKey {
			// "calendar" is used as the appearance key when none is set.
			get { return this.AppearanceKey ?? "calendar"; }
		}

		void IWisejControl.SetDesignMetrics(object metrics) {
			if(metrics != null) {
				this.UpdateMetrics(metrics);
			}
		}

		/// <summary>
		/// Processes the events sent from the client.
		/// </summary>
		/// <param name="e"></param>
		/// <!--Ignore this method-->
		protected override void OnWebEvent(WisejEventArgs e) {
			switch(e.Type) {
				case "selectionChanged":
					this.ProcessSelectionChangedWebEvent(e);
					break;
				case "rangeChanged":
					this.ProcessRangeChangedWebEvent(e);
					break;
				case "toolClick":
					this.ProcessToolClickWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the server-side properties to the client following a style or render request.
		/// </summary>
		/// <param name="config">The configuration <see cref="WebObject"/> expando that receives
		/// all the client-side properties that need to be updated.</param>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			config.className = "wisej.web.MonthCalendar";
			config.readOnly = this.ReadOnly;

			config.borderStyle = this.BorderStyle;
			config.minValue = this.MinDate;
			config.maxValue = this.MaxDate;
			config.today = this.TodayDate;
			config.calendarSize = this.CalendarDimensions;
			config.showToday = this.ShowToday;
			// The short date pattern of the current culture formats this text.
			config.todayText = this.TodayDate.ToString("d");
			config.showWeekNumbers = this.ShowWeekNumbers;
			config.showOtherMonth = this.ShowOtherMonth;
			config.showToolTips = this.ShowToolTips;
			config.firstDayOfWeek = (int)this.FirstDayOfWeek;
			config.boldedDates = this.BoldedDates;
			config.monthlyBoldedDates = this.MonthlyBoldedDates;
			config.annuallyBoldedDates = this.AnnuallyBoldedDates;
			config.selectionRange = this.SelectionRange;
			config.maxSelectionCount = this.MaxSelectionCount;
			// The browser is asked to auto-size only under the same conditions in which
			// UpdateMetrics applies the reported size.
			config.autoSize = this.AutoSize && !Wisej.Web.Layout.LayoutEngine.IsWidthDynamic(this) && !Wisej.Web.Layout.LayoutEngine.IsHeightDynamic(this);

			// Tools are sent only once the collection has been created, because reading Tools
			// creates it.
			if(_tools != null) {
				config.tools = _tools.Render();
				config.toolsPosition = this.ToolsPosition;
			}
			// The names in parentheses are the parameters the client sends back with each event,
			// which OnWebEvent reads as Range and Tool.
			config.wiredEvents.Add(
				"selectionChanged(Range)",
				"rangeChanged(Range)",
				"toolClick(Tool)");
		}
		#endregion
	}
}
