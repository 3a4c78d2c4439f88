using System;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a cell in a <see cref="DataGridView" /> control that hosts a <see cref="DateTimePicker" /> as its editing control.
	/// Defines the properties that configure how a <see cref="DataGridViewDateTimePickerCell" />
	///  is displayed and formatted.
	/// </summary>
	public class DataGridViewDateTimePickerCell : DataGridViewCell
	{
		/// <summary>
		/// Gets the type of the cell's editing control.
		/// </summary>
		/// <returns>The type of the cell's editing control, which must be <see cref="DataGridViewDateTimePickerEditingControl" />.</returns>
		public override Type EditType
		{
			// InitializeEditingControl only configures editors that derive from DateTimePicker.
			get { return typeof(DataGridViewDateTimePickerEditingControl); }
		}

		/// <summary>
		/// Gets or sets the data type of the values in the cell.
		/// </summary>
		/// <returns>The data type of the values in the <see cref="DataGridViewDateTimePickerCell" />.</returns>
		public override Type ValueType
		{
			get { return base.ValueType ?? typeof(DateTime); }
			set
			{
				base.ValueType = value;
			}
		}

		/// <summary>
		/// This is null when the owning column is not a date-picker column, so the getters fall
		/// back to the DateTimePicker limits and defaults.
		/// </summary>
		DataGridViewDateTimePickerColumn Column
		{
			get { return OwningColumn as DataGridViewDateTimePickerColumn; }
		}

		//ShowUpDownKey
		//
		private static int _showUpDownKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets whether to display the up-down control used to adjust date/time values.
		/// </summary>
		/// <returns>True if up-down control is displayed; otherwise, false.</returns>
		[DefaultValue(false)]
		public virtual bool ShowUpDown
		{
			get { return this.GetProperty(_showUpDownKey, () => { return this.Column != null ? this.Column.ShowUpDown : false; }); }
			set { this.SetProperty(_showUpDownKey, value, false); }
		}

		// MinDateKey
		//
		private static int _minDateKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets the minimum date/time that can be selected in the cell.
		/// </summary>
		/// <returns>The minimum date/time value of a cell</returns>
		public virtual DateTime MinDate
		{
			get { return this.GetProperty(_minDateKey, () => { return this.Column != null ? this.Column.MinDate : DateTimePicker.MinimumDateTime; }); }
			set { this.SetProperty(_minDateKey, value, DateTimePicker.MinimumDateTime); }
		}

		// MaxDateKey
		//
		private static int _maxDateKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets the maximum date/time that can be selected in the cell.
		/// </summary>
		/// <returns>The maximum date/time value of a cell.</returns>
		public virtual DateTime MaxDate
		{
			get { return this.GetProperty(_maxDateKey, () => { return this.Column != null ? this.Column.MaxDate : DateTimePicker.MaximumDateTime; }); }
			set { this.SetProperty(_maxDateKey, value, DateTimePicker.MaximumDateTime); }
		}

		// FormatKey
		//
		private static int _formatKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the format of the cell.
		/// </summary>
		/// <returns>The format of the cell, leveraging one of the <see cref="DateTimePickerFormat" /> values.</returns>
		[DefaultValue(DateTimePickerFormat.DateTime)]
		public virtual DateTimePickerFormat Format
		{
			get { return this.GetProperty(_formatKey, () => { return this.Column != null ? this.Column.Format : DateTimePickerFormat.DateTime; }); }
			set
			{
				// The default passed here is the column's current Format, so an override equal to
				// the column value counts as the default. The style format is refreshed only when
				// SetProperty reports a change.
				if (this.SetProperty(_formatKey, value,
					(DateTimePickerFormat)(this.Column != null ? (int)this.Column.Format : (int)DateTimePickerFormat.DateTime)))
				{
					this.UpdateCellStyleFormat(this.Style);
				}
			}
		}

		// CustomFormat
		//
		private static int _customFormatKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the custom format applied to the cells.
		/// </summary>
		/// <returns>The custom formatting applied the cells, or <see cref="string.Empty" /> if none is defined.</returns>
		public string CustomFormat
		{
			get { return this.GetProperty(_customFormatKey, () => { return this.Column != null ? this.Column.CustomFormat : string.Empty; }); }
			set
			{
				if (this.SetProperty(_customFormatKey, value, string.Empty))
				{
					// The style is only rewritten when this cell already has its own style or its
					// format differs from the column's, which avoids creating a per-cell style
					// when nothing differs.
					if (this.HasStyle || (this.Column != null && value != this.Column.CustomFormat))
					{
						this.UpdateCellStyleFormat(this.Style);
					}
				}
			}
		}

		// Tools
		//
		private static int _toolsKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets the collection of cell-specific tools that the client uses to load into the <see cref="DateTimePicker" /> cells.
		/// </summary>
		internal ComponentToolCollection Tools
		{
			get
			{
				// With a column, the column's shared collection is returned. Without one, a new
				// collection is stored on this cell so that later reads return the same instance.
				return this.GetProperty(_toolsKey, () =>
				{
					if (this.Column != null)
						return this.Column.Tools;

					var tools = new ComponentToolCollection();
					SetProperty(_toolsKey, tools, null);
					return tools;
				});
			}
		}

		/// <summary>
		/// Gets the name of the cell client renderer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		public override string CellRenderer
		{
			get { return "DateFieldCell"; }
		}

		internal void UpdateCellStyleFormat(DataGridViewCellStyle style)
		{
			// Maps the picker format to a .NET standard format string. For example, Long maps to
			// "D", and Custom with an empty CustomFormat falls back to "G".
			string format = "d";

			switch (this.Format)
			{
				case DateTimePickerFormat.Long:
					format = "D";
					break;

				case DateTimePickerFormat.Short:
					format = "d";
					break;

				case DateTimePickerFormat.Time:
					format = "T";
					break;

				case DateTimePickerFormat.DateTime:
					format = "G";
					break;

				case DateTimePickerFormat.Custom:
					format = string.IsNullOrEmpty(CustomFormat) ? "G" : CustomFormat;
					break;
			}

			style.Format = format;
		}

		/// <summary>
		/// Initializes the editing control with the cell data. 
		/// This method is called when the editing control is needed for editing a cell. 
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="style"></param>
		/// <exception cref="InvalidOperationException"><see cref="DataGridView" /> property is null. </exception>
		/// <exception cref="ArgumentException">The type specified in the <see cref="EditType" /> property could not be assigned to the <see cref="DataGridViewDateTimePickerEditingControl" /> type.</exception>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			var timePicker = editor as DateTimePicker;
			if (timePicker != null)
			{
				object val = this.Value;
				// Any non-DateTime value, including null, is replaced by DateTime.MinValue before
				// it reaches the picker.
				val = val is DateTime ? val : DateTime.MinValue;

				timePicker.MinDate = this.MinDate;
				timePicker.MaxDate = this.MaxDate;
				timePicker.Format = this.Format;
				timePicker.ShowUpDown = this.ShowUpDown;
				// A non-empty style format takes precedence over the cell's CustomFormat.
				timePicker.CustomFormat = string.IsNullOrEmpty(style.Format) ? this.CustomFormat : style.Format;
				timePicker.Value = (DateTime)val;

				var tools = this.Tools;
				if (tools != null)
				{
					timePicker.Tools.Clear();
					timePicker.Tools.AddRange(tools.ToArray());

					// The handler is removed before it is added, so reusing the same editor for
					// many cells never attaches it twice.
					timePicker.ToolClick -= new ToolClickEventHandler(this.DataGridView.OnCellToolClick);
					timePicker.ToolClick += new ToolClickEventHandler(this.DataGridView.OnCellToolClick);
				}
			}
		}
	}
}
