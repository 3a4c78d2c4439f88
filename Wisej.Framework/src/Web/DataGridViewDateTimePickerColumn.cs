using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Defines a column containing <see cref="DataGridViewDateTimePickerCell"/> controls as its cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "DateTimePicker.bmp")]
	public class DataGridViewDateTimePickerColumn : DataGridViewColumn
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewDateTimePickerColumn"/> class.
		/// </summary>
		public DataGridViewDateTimePickerColumn() : this(new DataGridViewDateTimePickerCell())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewDateTimePickerColumn"/> class.
		/// </summary>
		/// <param name="cellTemplate">The <see cref="DataGridViewDateTimePickerCell"/> that each cell in the column uses as a template.</param>
		public DataGridViewDateTimePickerColumn(DataGridViewDateTimePickerCell cellTemplate) : base(cellTemplate)
		{
			// Sets "G" as the default display format, which matches the default DateTime picker
			// format.
			this.DefaultCellStyle.Format = "G";
		}

		/// <summary>
		/// <para>Gets or sets the style applied when rendering the cell.</para>
		/// </summary>
		[Browsable(true), SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridView_ColumnDefaultCellStyleDescr))]
		public override DataGridViewCellStyle DefaultCellStyle
		{
			get
			{
				return base.DefaultCellStyle;
			}
			set
			{
				base.DefaultCellStyle = value;
			}
		}

		/// <summary>
		/// A style that holds only the "G" format set by the constructor counts as default and is
		/// not serialized.
		/// </summary>
		private bool ShouldSerializeDefaultCellStyle()
		{
			return this.HasDefaultCellStyle && !this.DefaultCellStyle.IsEmpty &&
				(this.DefaultCellStyle.Count() != 1 || this.DefaultCellStyle.Format != "G");
		}

		/// <summary>
		/// Assigning null discards the whole style; "G" is then restored so the reset style matches
		/// a new column.
		/// </summary>
		private void ResetDefaultCellStyle()
		{
			// We need to go behind the scenes and wipe out the Format string
			base.DefaultCellStyle = null;
			this.DefaultCellStyle.Format = "G";
		}

		/// <summary>
		/// <para>Gets or sets a <see cref="DataGridViewCell"/> that represents the template from which all other 
		/// cells in the column are cloned.</para>
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}
				if (!(value is DataGridViewDateTimePickerCell))
				{
					throw new InvalidCastException(SR.GetString(SR.DataGridViewTypeColumn_WrongCellTemplateType,
																"Wisej.Web.DataGridViewDateTimePickerCell"));
				}

				base.CellTemplate = value;
			}
		}

		private DataGridViewDateTimePickerCell DateTimePickerCellTemplate
		{
			get
			{
				if (this.CellTemplate == null)
				{
					throw new InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}

				return (DataGridViewDateTimePickerCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell uses a <see cref="NumericUpDown"/> control to show the date and time value.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.DataGridView_DateTimePickerColumnShowUpDownDescr))]
		public virtual bool ShowUpDown
		{
			get => this.DateTimePickerCellTemplate.ShowUpDown;
			set => this.DateTimePickerCellTemplate.ShowUpDown = value;
		}

		/// <summary>
		/// Gets or sets the minimum date and time that can be selected in the month view calendar. It also represents the lower boundry of the hosting control return value.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.DataGridView_DateTimePickerColumnMinDateDescr))]
		public virtual DateTime MinDate
		{
			get => this.DateTimePickerCellTemplate.MinDate;
			set => this.DateTimePickerCellTemplate.MinDate = value;
		}

		private bool ShouldSerializeMinDate()
		{
			return this.MinDate != DateTimePicker.MinimumDateTime;
		}

		private void ResetMinDate()
		{
			this.MinDate = DateTimePicker.MinimumDateTime;
		}

		/// <summary>
		/// Gets or sets the maximum date and time that can be selected in the month view calendar. It also represents the upper boundry of the hosting control return value.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.DataGridView_DateTimePickerColumnMaxDateDescr))]
		public virtual DateTime MaxDate
		{
			get => this.DateTimePickerCellTemplate.MaxDate;
			set => this.DateTimePickerCellTemplate.MaxDate = value;
		}

		private bool ShouldSerializeMaxDate()
		{
			return this.MaxDate != DateTimePicker.MaximumDateTime;
		}

		private void ResetMaxDate()
		{
			this.MaxDate = DateTimePicker.MaximumDateTime;
		}

		/// <summary>
		/// Gets or sets the format of date and time displayed in the control.
		/// </summary>
		[DefaultValue(DateTimePickerFormat.DateTime)]
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.DataGridView_DateTimePickerColumnFormatDescr))]
		public virtual DateTimePickerFormat Format
		{
			get
			{
				return this.DateTimePickerCellTemplate.Format;
			}
			set
			{
				this.DateTimePickerCellTemplate.Format = value;
				// The column's own default style is kept in line with the new format, so cells
				// that don't override the format show it.
				this.DateTimePickerCellTemplate.UpdateCellStyleFormat(this.DefaultCellStyle);
				// Leaving Custom drops the custom pattern, which would otherwise stay in the
				// template and in the style.
				if (value != DateTimePickerFormat.Custom)
					this.CustomFormat = string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the display of the date and time when the Format property is DateTimePickerFormat.Custom
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.DataGridView_DateTimePickerCustomFormatDescr))]
		public string CustomFormat
		{
			get => this.DateTimePickerCellTemplate.CustomFormat;
			set
			{
				this.DateTimePickerCellTemplate.CustomFormat = value;
				// Updates the column's style even when Format is not Custom; UpdateCellStyleFormat
				// then ignores the pattern.
				this.DateTimePickerCellTemplate.UpdateCellStyleFormat(this.DefaultCellStyle);
			}
		}

		/// <summary>
		/// Gets the collection of Tools shown in the dropdown button or at the bottom of the cell.
		/// </summary>
		[Browsable(true), MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools => this.DateTimePickerCellTemplate.Tools;
		internal bool HasTools => this.DateTimePickerCellTemplate.HasTools;
	}
}
