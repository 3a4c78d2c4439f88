using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Allows viewing and editing of numeric data in a <see cref="DataGridView" /> control inside a <see cref="NumericUpDown" />.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.NumericUpDown))]
	public class DataGridViewNumericUpDownColumn : DataGridViewColumn
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewNumericUpDownColumn" /> class.
		/// </summary>
		public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
		{
			// Numeric columns sort automatically by default; the SortMode override declares this
			// value as its designer default.
			this.SortMode = DataGridViewColumnSortMode.Automatic;
		}

		/// <summary>
		/// Gets or sets the type represented by the values in the cells of the column.
		/// </summary>
		/// <returns>
		/// The <see cref="Type" /> of the values in the column's cells.
		/// The default is System.Decimal.
		/// </returns>
		/// <exception cref="ArgumentException">The assigned value is not derived from, or stored as, a System.Decimal.</exception>
		[TypeConverter("Wisej.Design.ValueTypeConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		public override Type ValueType
		{
			get { return base.ValueType ?? typeof(decimal); }
			set
			{
				base.ValueType = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how manual sorting is implemented on the column, 
		///  overriding default behavior.
		/// </summary>
		/// <returns>One of the <see cref="DataGridViewColumnSortMode" /> values. </returns>
		/// <exception cref="ArgumentException"><see cref="DataGridViewColumnSortMode.Programmatic" /> given as value.</exception> 
		/// <exception cref="InvalidOperationException">
		/// value is not a valid <see cref="DataGridViewColumnSortMode" /> value.
		/// -or-
		/// value is <see cref="DataGridViewColumnSortMode.Automatic" /> and the bound data source does not implement System.ComponentModel.IBindingList.</exception>
		[DefaultValue(DataGridViewColumnSortMode.Automatic)]
		public new DataGridViewColumnSortMode SortMode
		{
			get { return base.SortMode; }
			set { base.SortMode = value; }
		}

		/// <summary>
		/// Gets or sets the cell template used to create new cells when adding new rows.
		/// </summary>
		/// <returns>
		/// The cell template for the column.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// The value parameter is not a <see cref="DataGridViewNumericUpDownCell" />.
		/// This exception is not thrown under ClickOnce deployment.
		/// </exception>
		/// <exception cref="InvalidOperationException">The value parameter is null. </exception>
		/// <example>
		/// <code lang="VB" description="VB code assigning a DataGridViewNumericUpDownColumn instance to the CellTemplate property">
		/// Dim sampleColumn As New DataGridViewColumn()
		/// sampleColumn.CellTemplate = New DataGridViewNumericUpDownCell()
		/// </code>
		/// <code lang="CS" description="C# code assigning a DataGridViewNumericUpDownColumn instance to the CellTemplate property">
		/// DataGridViewColumn sampleColumn = new DataGridViewColumn();
		/// sampleColumn.CellTemplate = new DataGridViewNumericUpDownCell();
		/// </code>
		/// </example>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate
		{
			get { return base.CellTemplate; }
			set
			{
				// A null template is rejected here, so the Minimum, Maximum and other pass-through
				// properties always have a cell to store values on.
				if (value == null)
				{
					throw new System.InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}

				if (!(value is DataGridViewNumericUpDownCell))
				{
					throw new System.InvalidCastException(SR.GetString(SR.DataGridViewTypeColumn_WrongCellTemplateType,
						"Wisej.Web.DataGridViewNumericUpDownCell"));
				}

				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Every column setting is stored on the template cell. A cell without its own override
		/// reads these values through its OwningColumn.
		/// </summary>
		private DataGridViewNumericUpDownCell NumericUpDownCellTemplate
		{
			get
			{
				if (this.CellTemplate == null)
				{
					throw new System.InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}
				// The CellTemplate setter only accepts DataGridViewNumericUpDownCell, so this cast
				// succeeds for templates assigned through it.
				return (DataGridViewNumericUpDownCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets the minimum value of the cell numeric editor.
		/// </summary>
		/// <returns>The minimum value allowed in the cell editor. Default value is 0.</returns>
		/// <exception cref="NullReferenceException">Assigning a new value to the property cannot complete because the <see cref="DataGridViewColumn.CellTemplate" /> property is null.</exception>
		[DefaultValue(typeof(decimal), "0")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_NumericUpDownColumnMinimumDescr))]
		public virtual decimal Minimum
		{
			get { return this.NumericUpDownCellTemplate.Minimum; }
			// This writes to the template cell's property store, which existing cells without an
			// override see through their column fallback.
			set { this.NumericUpDownCellTemplate.Minimum = value; }
		}

		/// <summary>
		/// Gets or sets the maximum value of the cell numeric editor.
		/// </summary>
		/// <returns>
		/// The maximum value allowed in the cell editor.
		/// </returns>
		/// <exception cref="NullReferenceException">Assigning a new value to the property cannot complete because the <see cref="DataGridViewColumn.CellTemplate" /> property is null.</exception>
		[DefaultValue(typeof(decimal), "100")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_NumericUpDownColumnMaximumDescr))]
		public virtual decimal Maximum
		{
			get { return this.NumericUpDownCellTemplate.Maximum; }
			set { this.NumericUpDownCellTemplate.Maximum = value; }
		}

		/// <summary>
		/// Gets or sets the number of decimal places to be displayed by the cell numeric editor.
		/// </summary>
		/// <returns>
		/// The number of decimal places to display in the <see cref="NumericUpDown" /> cell editor.
		/// </returns>
		/// <exception cref="NullReferenceException">Assigning a new value to the property cannot complete because the <see cref="DataGridViewColumn.CellTemplate" /> property is null.</exception>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_NumericUpDownDecimalPlacesDescr))]
		public int DecimalPlaces
		{
			get { return this.NumericUpDownCellTemplate.DecimalPlaces; }
			set { this.NumericUpDownCellTemplate.DecimalPlaces = value; }
		}

		/// <summary>
		/// Gets or sets the amount by which the cell value changes when the up or down arrows are clicked, or the up or down keys are pressed.
		/// </summary>
		/// <returns>Value to increment or decrement when the arrows in the cell editor are clicked.</returns>
		/// <exception cref="NullReferenceException">Assigning a new value to the property cannot complete because the <see cref="DataGridViewColumn.CellTemplate" /> property is null.</exception>
		[DefaultValue(typeof(decimal), "1")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_NumericUpDownColumnIncrementDescr))]
		public virtual decimal Increment
		{
			get { return this.NumericUpDownCellTemplate.Increment; }
			set { this.NumericUpDownCellTemplate.Increment = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a thousands separator is displayed in the numeric cell editor 
		///  when the value exceeds 999.
		/// </summary>
		/// <returns>True if a thousands separator is displayed when the value exceeds 999; otherwise, false.</returns>
		/// <exception cref="NullReferenceException">Assigning a new value to the property cannot complete because the <see cref="DataGridViewColumn.CellTemplate" /> property is null.</exception>
		/// <remarks>By default, this property is set to false and a thousands separator is not displayed.</remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_NumericUpDownColumnThousandsSeparatorDescr))]
		public virtual bool ThousandsSeparator
		{
			get { return this.NumericUpDownCellTemplate.ThousandsSeparator; }
			set { this.NumericUpDownCellTemplate.ThousandsSeparator = value; }
		}
	}
}
