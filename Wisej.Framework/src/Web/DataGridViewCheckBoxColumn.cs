namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using Wisej.Base;

	/// <summary>
	/// Hosts a column of check boxes in a <see cref='Wisej.Web.DataGridView'/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), @"CheckBox.bmp")]
	public class DataGridViewCheckBoxColumn : DataGridViewColumn
	{
		/// <summary>
		/// Initializes a new instance of the <see cref='Wisej.Web.DataGridViewCheckBoxColumn'/> class.
		/// </summary>
		public DataGridViewCheckBoxColumn()
			: this(new DataGridViewCheckBoxCell())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref='Wisej.Web.DataGridViewCheckBoxColumn'/> class.
		/// </summary>
		/// <param name="cellTemplate">The <see cref='Wisej.Web.DataGridViewCheckBoxCell'/> to use as a template for 
		/// when working with cells contained within the column.</param>
		public DataGridViewCheckBoxColumn(DataGridViewCheckBoxCell cellTemplate) : base(cellTemplate)
		{
			// Null cells show unchecked by default; the ThreeState setter changes this NullValue
			// to Indeterminate when three states are on.
			this.DefaultCellStyle.NullValue = false;
		}

		/// <summary>
		/// Gets or sets the style applied to the view when the view is initialized.
		/// </summary>
		[Browsable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnDefaultCellStyleDescr")]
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
		/// Determines whether the <see cref='Wisej.Web.DataGridViewCheckBoxColumn.DefaultCellStyle'/> property should be persisted.
		/// </summary>
		private bool ShouldSerializeDefaultCellStyle()
		{
			if (this.HasDefaultCellStyle && !this.DefaultCellStyle.IsEmpty)
			{
				// if only the key is set, don't serialize.
				if (this.DefaultCellStyle.Count() == 1)
				{
					// A style whose only setting is the default NullValue for the current mode is
					// not persisted, so the value set by the constructor or ThreeState leaves no
					// trace in the designer.
					object value = this.ThreeState ? CheckState.Indeterminate : (object)false;
					return (!object.Equals(this.DefaultCellStyle.NullValue, value));
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resets the column style to its default value.
		/// </summary>
		private void ResetDefaultCellStyle()
		{
			// Assigning null gives a fresh default style, and NullValue is set again because the
			// constructor's false would otherwise be lost.
			this.DefaultCellStyle = null;
			// False is restored even when ThreeState is on, which matches what the constructor
			// sets.
			this.DefaultCellStyle.NullValue = false;
		}

		/// <summary>
		/// Gets or sets the cell template for this <see cref='Wisej.Web.DataGridViewColumn'/> 
		/// that will be cloned to create new cells.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				// The template must stay a DataGridViewCheckBoxCell because CheckBoxCellTemplate
				// casts it and every column property reads and writes through it.
				if (value == null)
				{
					throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
				}
				if (!(value is DataGridViewCheckBoxCell))
				{
					throw new InvalidCastException(SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewCheckBoxCell"));
				}
				base.CellTemplate = value;
			}
		}
		private DataGridViewCheckBoxCell CheckBoxCellTemplate
		{
			get
			{
				if (this.CellTemplate == null)
				{
					throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
				}
				return (DataGridViewCheckBoxCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column supports three states or two states.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_CheckBoxColumnThreeStateDescr")]
		public bool ThreeState
		{
			get
			{
				return this.CheckBoxCellTemplate.ThreeState;
			}
			set
			{
				// Column settings live on the template cell, so cells that do not set their own
				// value inherit them through their getters.
				this.CheckBoxCellTemplate.ThreeState = value;

				var defaultCellStyle = this.DefaultCellStyle;
				// NullValue is switched only while it is still the kind the other mode uses, so a
				// custom NullValue of any other type is kept.
				if (value && (defaultCellStyle.NullValue is bool))
				{
					defaultCellStyle.NullValue = CheckState.Indeterminate;
				}
				else if (!value && (defaultCellStyle.NullValue is CheckState))
				{
					defaultCellStyle.NullValue = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value used for the cell values in the column when the cell value is false. 
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatData")]
		[SRDescription("DataGridView_CheckBoxColumnFalseValueDescr")]
		[TypeConverter(typeof(StringConverter))]
		public object FalseValue
		{
			get
			{
				return this.CheckBoxCellTemplate.FalseValue;
			}
			set
			{
				this.CheckBoxCellTemplate.FalseValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the value used for the cell values in the column when the cell value is true. 
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatData")]
		[SRDescription("DataGridView_CheckBoxColumnTrueValueDescr")]
		[TypeConverter(typeof(StringConverter))]
		public object TrueValue
		{
			get
			{
				return this.CheckBoxCellTemplate.TrueValue;
			}
			set
			{
				this.CheckBoxCellTemplate.TrueValue = value;
			}
		}


		/// <summary>
		/// Gets or sets the value used for the cell values in the column when the cell value is indeterminate.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatData")]
		[SRDescription("DataGridView_CheckBoxColumnIndeterminateValueDescr")]
		[TypeConverter(typeof(StringConverter))]
		public object IndeterminateValue
		{
			get
			{
				return this.CheckBoxCellTemplate.IndeterminateValue;
			}
			set
			{
				this.CheckBoxCellTemplate.IndeterminateValue = value;
			}
		}
	}
}
