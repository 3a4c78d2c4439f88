using System;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Web
{
	/// <summary>
	/// Provides Windows Forms functionality for hosting controls in individual cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewDateTimePickerCell : DataGridViewCell
	{
		/// <summary>
		/// Each cell keeps only the settings it overrides; an unset key falls back to the owning
		/// column, then to a fixed default.
		/// </summary>
		private static readonly int _showUpDownKey = PropertyStore.NewKey;
		private static readonly int _minDateKey = PropertyStore.NewKey;
		private static readonly int _maxDateKey = PropertyStore.NewKey;
		private static readonly int _formatKey = PropertyStore.NewKey;
		private static readonly int _customFormatKey = PropertyStore.NewKey;
		private static readonly int _toolsKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets a <see cref="Type"/> object that represents the type of the editing control for the cell.
		/// </summary>
		public override Type EditType => typeof(DataGridViewDateTimePickerEditingControl);

		/// <summary>
		/// Gets the data type of the values that the hosted control represents.
		/// </summary>
		public override Type ValueType => base.ValueType ?? typeof(DateTime);

		/// <summary>
		/// This is null when the cell is a column template or sits in a column of another type;
		/// every getter then uses its own default.
		/// </summary>
		private DataGridViewDateTimePickerColumn Column => this.OwningColumn as DataGridViewDateTimePickerColumn;

		/// <summary>
		/// Gets or sets a value indicating whether the cell uses a <see cref="NumericUpDown"/> control to show the date and time value.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool ShowUpDown
		{
			get => this.GetProperty<bool>(_showUpDownKey, () => Column?.ShowUpDown ?? false);
			set => this.SetProperty(_showUpDownKey, value, false);
		}

		/// <summary>
		/// Gets or sets the minimum date and time that can be selected in the month view calendar. It also represents the lower boundry of the hosting control return value.
		/// </summary>
		public virtual DateTime MinDate
		{
			get => this.GetProperty(_minDateKey, () => Column?.MinDate ?? DateTimePicker.MinimumDateTime);
			set => this.SetProperty(_minDateKey, value, DateTimePicker.MinimumDateTime);
		}

		/// <summary>
		/// Gets or sets the maximum date and time that can be selected in the month view calendar. It also represents the upper boundry of the hosting control return value.
		/// </summary>
		public virtual DateTime MaxDate
		{
			get => this.GetProperty(_maxDateKey, () => Column?.MaxDate ?? DateTimePicker.MaximumDateTime);
			set => this.SetProperty(_maxDateKey, value, DateTimePicker.MaximumDateTime);
		}

		/// <summary>
		/// Gets or sets the format of date and time displayed in the control.
		/// </summary>
		[DefaultValue(DateTimePickerFormat.DateTime)]
		public virtual DateTimePickerFormat Format
		{
			get => this.GetProperty(_formatKey, () => Column?.Format ?? DateTimePickerFormat.DateTime);
			set
			{
				// The style format is recomputed only when the stored value actually changed.
				if (this.SetProperty(_formatKey, value, Column != null ? Column.Format : DateTimePickerFormat.DateTime))
				{
					UpdateCellStyleFormat(this.Style);
				}
			}
		}

		/// <summary>
		/// Gets or sets the display of the date and time when the Format property is DateTimePickerFormat.Custom
		/// </summary>
		public string CustomFormat
		{
			get => this.GetProperty(_customFormatKey, () => (Column != null ? Column.CustomFormat : string.Empty));
			set
			{
				if (this.SetProperty(_customFormatKey, value, string.Empty))
				{
					// The style is updated only when the cell already has its own style, or the
					// new format differs from the column's, so a cell that matches its column does
					// not allocate a style.
					if (this.HasStyle || (Column != null && value != Column.CustomFormat))
					{
						UpdateCellStyleFormat(this.Style);
					}
				}
			}
		}

		/// <summary>
		/// Gets the collection of Tools shown in the dropdown button or at the bottom of the cell.
		/// </summary>
		public ComponentToolCollection Tools =>
			this.GetProperty(_toolsKey,
			() =>
			{
				// A cell in a date column shares the column's tool collection; only a cell without
				// such a column gets its own collection, stored so later reads return the same
				// instance.
				if (Column != null)
					return Column.Tools;
				var items = new ComponentToolCollection();
				this.SetProperty(_toolsKey, items);
				return items;
			});
		internal bool HasTools => this.HasProperty(_toolsKey) || (Column?.HasTools ?? false);

		/// <summary>
		/// Gets the name of the server-side cell renderer.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string CellRenderer => "DateFieldCell";

		/// <summary>
		/// Maps the picker format to a .NET standard date format string; for example, Short gives
		/// "d", which shows 3/14/2024 in en-US. A Custom format with no pattern falls back to "G".
		/// </summary>
		internal void UpdateCellStyleFormat(DataGridViewCellStyle style)
		{
			string dateTimeFormat;

			switch (this.Format)
			{
				case DateTimePickerFormat.Long:
					dateTimeFormat = "D";
					break;

				case DateTimePickerFormat.Short:
					dateTimeFormat = "d";
					break;

				case DateTimePickerFormat.Time:
					dateTimeFormat = "T";
					break;

				case DateTimePickerFormat.DateTime:
					dateTimeFormat = "G";
					break;

				case DateTimePickerFormat.Custom:
					dateTimeFormat = string.IsNullOrEmpty(this.CustomFormat) ? "G" : this.CustomFormat;
					break;

				default:
					dateTimeFormat = "d";
					break;
			}

			style.Format = dateTimeFormat;
		}

		/// <summary>
		/// Initializes the editing control.
		/// </summary>
		/// <param name="editor">An instance of <see cref="DataGridViewDateTimePickerEditingControl"/>.</param>
		/// <param name="style">The current <see cref="DataGridViewCell.Style"/>.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			var dateTimePicker = editor as DateTimePicker;

			if (dateTimePicker != null)
			{
				DateTime? value = null;
				// A value that cannot be converted to a date is treated as no value and does not
				// raise an error.
				if (this.Value != null)
				{
					try
					{
						value = Convert.ToDateTime(this.Value);
					}
					catch
					{
					}
				}
				// The text is cleared before the limits and format are applied, so the editor does
				// not show text left over from the previous cell.
				dateTimePicker.Text = "";
				// The limits are set before the value, so the value is checked against this cell's
				// range and not the previous cell's.
				dateTimePicker.MinDate = this.MinDate;
				dateTimePicker.MaxDate = this.MaxDate;
				dateTimePicker.Format = this.Format;
				dateTimePicker.ShowUpDown = this.ShowUpDown;
				// A format set on the cell style takes precedence over the cell's CustomFormat.
				dateTimePicker.CustomFormat = string.IsNullOrEmpty(style.Format) ? this.CustomFormat : style.Format;
				// Out-of-range values are clamped. With MinDate 1/1/2000, a stored 5/1/1999 opens
				// the editor at 1/1/2000.
				if (value.HasValue && value < this.MinDate)
					dateTimePicker.NullableValue = this.MinDate;
				else
					if (value.HasValue && value > this.MaxDate)
					dateTimePicker.NullableValue = this.MaxDate;
				else
					dateTimePicker.NullableValue = value;

				if (this.HasTools)
				{
					if (this.Tools is { } tools)
					{
						dateTimePicker.Tools.Clear();
						dateTimePicker.Tools.AddRange(tools.ToArray());
						// The handler is removed before it is added, so reusing the editor across
						// cells never attaches it twice.
						dateTimePicker.ToolClick -= this.DataGridView.OnCellToolClick;
						dateTimePicker.ToolClick += this.DataGridView.OnCellToolClick;
					}
				}
				else
				{
					dateTimePicker.Tools.Clear();
					dateTimePicker.ToolClick -= this.DataGridView.OnCellToolClick;
				}

				// If clamping changed the value, the cell is marked as changed so the clamped date
				// is committed. InEditorSetup is cleared during the notification so the grid does
				// not ignore it, then set again.
				if (value != dateTimePicker.NullableValue)
				{
					this.DataGridView.InEditorSetup = false;
					this.DataGridView.NotifyCurrentCellDirty(true);
					this.DataGridView.InEditorSetup = true;
				}
			}
		}
	}
}
