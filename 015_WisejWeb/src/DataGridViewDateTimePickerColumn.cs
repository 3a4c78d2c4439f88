/*
 * A grid column that hosts date-time picker cells and exposes the cell template's ShowUpDown,
 * MinDate, MaxDate, Format, CustomFormat and Tools as its own properties, reading and writing them
 * through to the template. The constructor turns on automatic sorting and gives the default cell
 * style a "G" format and DateTime.MinValue as its data-source null value. The ShouldSerialize and
 * Reset pairs, along with the DefaultValue attributes, let the designer persist only values that
 * differ from these defaults. Setting Format or CustomFormat also pushes the resulting format into
 * DefaultCellStyle, so cell text follows the picker format.
 */
namespace Wisej.Web {
    using System;
    using System.Drawing;
    using System.Text;
    using System.ComponentModel;
    using Wisej.Base;


    [ToolboxBitmap(typeof(System.Windows.Forms.DateTimePicker))]
    public class DataGridViewDateTimePickerColumn : DataGridViewColumn {
            
        /// <devdoc>
        ///     Public constructor.
        /// </devdoc>
        public DataGridViewDateTimePickerColumn() : base(new DataGridViewDateTimePickerCell()) {
            // When this column is auto-generated, we want the default sort mode to be "Automatic".
            SortMode = DataGridViewColumnSortMode.Automatic;

            // Set default style.
            DefaultCellStyle.Format = "G";
            // This is the value handed back to the data source when a cell holds null.
            // ShouldSerializeDefaultCellStyle and ResetDefaultCellStyle both treat it as part of
            // the default style.
            DefaultCellStyle.DataSourceNullValue = DateTime.MinValue;
        }
        
        // we match what DateTimePickerColumn does.
        public override Type ValueType {
            get {
                // Falls back to DateTime when no value type has been assigned, so unbound columns
                // still treat their cells as dates.
                return base.ValueType ?? typeof(DateTime);
            }
            set {
                base.ValueType = value;
            }
        }

        /// <summary>
        /// Default cell style for the current column
        /// </summary>
        [
            Browsable(true),
            SRCategory(nameof(SR.CatAppearance)),
            SRDescription(nameof(SR.DataGridView_ColumnDefaultCellStyleDescr)),
        ]
        public override DataGridViewCellStyle DefaultCellStyle {
            get {
                return base.DefaultCellStyle;
            }
            set {
                base.DefaultCellStyle = value;
            }
        }

        /// <summary>
        /// We want to serialize the format if the column is customized
        /// </summary>
        private bool ShouldSerializeDefaultCellStyle() {

            // The style is persisted only when it differs from the pair the constructor sets. For
            // example, Format "d" with an unchanged null value fails the "G" check, so this
            // returns true. A style with a Count() other than two also returns true.
            if (!this.HasDefaultCellStyle || (this.DefaultCellStyle.IsEmpty)) {
                return false;
            } else {
                return (this.DefaultCellStyle.Count() != 2
                        || !object.Equals(this.DefaultCellStyle.Format, "G") 
                        || !Object.Equals(this.DefaultCellStyle.DataSourceNullValue, DateTime.MinValue));
            }
        }
        private void ResetDefaultCellStyle() {
            // This will remove the non-default DefaultCellStyle value and we have to clean rest
            DefaultCellStyle = null;
            DefaultCellStyle.Format = "G";
            DefaultCellStyle.DataSourceNullValue = DateTime.MinValue;
        }
        

        /// <summary>
        /// SortMode is redeclared only to attach a DefaultValue of Automatic, which matches the
        /// constructor, so the designer does not persist it at that value.
        /// </summary>
        [DefaultValue(DataGridViewColumnSortMode.Automatic)]
        new public DataGridViewColumnSortMode SortMode {
            get {
                return base.SortMode;
            }

            set {
                base.SortMode = value;
            }
        }
    
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                // Null and foreign cell types are rejected here so the cast in
                // DateTimePickerCellTemplate cannot fail on a template assigned through this
                // setter.
                if (value == null) {
                    throw new InvalidOperationException(SR.GetString(nameof(SR.DataGridViewColumn_CellTemplateRequired)));
                }
                // Verify that the cell template is of type DataGridViewDateTimePickerCell
                if (!(value is DataGridViewDateTimePickerCell)){
                    throw new InvalidCastException(SR.GetString(nameof(SR.DataGridViewTypeColumn_WrongCellTemplateType), "Wisej.Web.DataGridViewDateTimePickerCell"));
                }
                base.CellTemplate = value;
            }
        }

        
        /// <summary>
        /// Every picker property of the column routes through this accessor. It throws
        /// InvalidOperationException rather than returning null when no template is set.
        /// </summary>
        private DataGridViewDateTimePickerCell DateTimePickerCellTemplate {
            get {
                if (CellTemplate == null){
                    throw new InvalidOperationException(SR.GetString(nameof(SR.DataGridViewColumn_CellTemplateRequired)));
                }

                return (DataGridViewDateTimePickerCell) this.CellTemplate;
            }
        }
        
        [
        DefaultValue(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_DateTimePickerColumnShowUpDownDescr))
        ]
        public virtual bool ShowUpDown {
            get {
                return DateTimePickerCellTemplate.ShowUpDown;
            }

            set {
                DateTimePickerCellTemplate.ShowUpDown = value;
            }
        }


        [
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_DateTimePickerColumnMinDateDescr))
        ]
        public virtual DateTime MinDate {
            get {
                return DateTimePickerCellTemplate.MinDate;
            }

            set {
                DateTimePickerCellTemplate.MinDate = value;      
            }
        }
        
         // Serialize MinDate only if MinDate is set to non-default values
        /// <devdoc>
        ///    <para>
        ///       Indicates whether the <see cref='Wisej.Web.DataGridViewDateTimePickerColumn.MinDate'/> property
        ///       should be persisted.
        ///    </para>
        /// </devdoc>
        private bool ShouldSerializeMinDate() {            
            // MinDate is persisted only when it differs from DateTimePicker.MinimumDateTime, and
            // ResetMinDate restores that value.
            return (MinDate != DateTimePicker.MinimumDateTime);
        }
        private void ResetMinDate() {
            this.MinDate = DateTimePicker.MinimumDateTime;
        }

        
        [
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_DateTimePickerColumnMaxDateDescr))
        ]
        public virtual DateTime MaxDate {
            get {
                return DateTimePickerCellTemplate.MaxDate;
            }

            set {
                DateTimePickerCellTemplate.MaxDate = value;
            }
        }
        
        // Serialize MaxDate only if MaxDate is set to non-default values
        /// <devdoc>
        ///    <para>
        ///       Indicates whether the <see cref='Wisej.Web.DataGridViewDateTimePickerColumn.MaxDate'/> property
        ///       should be persisted.
        ///    </para>
        /// </devdoc>
        private bool ShouldSerializeMaxDate() {
            // This mirrors ShouldSerializeMinDate, using DateTimePicker.MaximumDateTime as the
            // default.
            return (MaxDate != DateTimePicker.MaximumDateTime);
        }
        private void ResetMaxDate() {
            this.MaxDate = DateTimePicker.MaximumDateTime;
        }
       
        
        [
		DefaultValue(DateTimePickerFormat.DateTime),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_DateTimePickerColumnFormatDescr))
        ]
        public virtual DateTimePickerFormat Format {
            get {
                return DateTimePickerCellTemplate.Format;
            }

            set {
                // The template's Format is stored before UpdateCellStyleFormat runs, so the
                // column's DefaultCellStyle is rebuilt from the new format and not the old one.
                DateTimePickerCellTemplate.Format = value;
                DateTimePickerCellTemplate.UpdateCellStyleFormat(DefaultCellStyle);
                
                // Assigning any standard format clears CustomFormat. The CustomFormat setter then
                // calls UpdateCellStyleFormat a second time, now with an empty custom format.
                if(value != DateTimePickerFormat.Custom){
                    // CustomFormat property needs to be cleared if any one of the 
                    // standard formats is assigned to Format property
                    this.CustomFormat = string.Empty;
                }
            }
        }            
        
        [
        DefaultValue(""),
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.DataGridView_DateTimePickerCustomFormatDescr))
        ]
        public string CustomFormat {
            get {
                return this.DateTimePickerCellTemplate.CustomFormat;
            }
            set {
                // The template's CustomFormat is stored before UpdateCellStyleFormat runs, so the
                // column's DefaultCellStyle reflects the new custom format.
                this.DateTimePickerCellTemplate.CustomFormat = value;
                this.DateTimePickerCellTemplate.UpdateCellStyleFormat(this.DefaultCellStyle);
            }
        } 

		/// <summary>
		/// Returns the template's own collection, not a copy. Content serialization makes the
		/// designer persist the items inside it rather than assigning a new collection.
		/// </summary>
		[Browsable(true), MergableProperty(false), SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.ToolsDescr)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools => DateTimePickerCellTemplate.Tools;
	}
}
