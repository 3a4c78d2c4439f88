using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Allows viewing and editing of a Button element inside a <see cref="DataGridView" />.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.Button))]
	public class DataGridViewButtonColumn : DataGridViewColumn
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewButtonColumn" /> class.
		/// </summary>
		public DataGridViewButtonColumn() : base(new DataGridViewButtonCell())
		{
		}
		
		/// <summary>
		/// Gets or sets the type represented by the values in the cells of the column.
		/// </summary>
		/// <returns>
		/// The <see cref="Type" /> of the values in the column's cells.
		/// The default is System.String.
		/// </returns>
		/// <exception cref="ArgumentException">The value assigned is not derived from, or stored as, a System.String. </exception>
		public override Type ValueType
		{
			// With no explicit type set, button values are treated as strings.
			get { return base.ValueType ?? typeof(string); }
			set
			{
				base.ValueType = value;
			}
		}

		/// <summary>
		/// Gets or sets the cell template used to create new cells when adding new rows.
		/// </summary>
		/// <returns>A <see cref="DataGridViewButtonCell" /> that is used to create new cells when new rows are added.</returns>
		/// <exception cref="InvalidCastException">The value assigned is not a <see cref="DataGridViewButtonCell" />. This exception will not be thrown under ClickOnce deployment. </exception>
		/// <exception cref="InvalidOperationException">The value assigned is null. </exception>
		/// <example>
		/// <code lang="VB" description="Using Visual Basic, the following code will set the CellTemplate property on an instance of a DataGridViewColumn to a new DataGridViewButtonCell class.">
		/// Dim sampleColumn As New DataGridViewColumn()
		/// sampleColumn.CellTemplate = New DataGridViewButtonCell()
		/// </code>
		/// <code lang="CS" description="In C#, use the following code to set the CellTemplate property for a DataGridViewColumn to a DataGridViewButtonCell.">
		/// DataGridViewColumn sampleColumn = new DataGridViewColumn();
		/// sampleColumn.CellTemplate = new DataGridViewButtonCell();
		/// </code>
		/// </example>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate
		{
			get { return base.CellTemplate; }
			set
			{
				if (value == null)
				{
					throw new System.InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}

				// Only button cells are accepted, so ButtonCellTemplate's cast succeeds for
				// templates assigned here.
				if (!(value is DataGridViewButtonCell))
				{
					throw new System.InvalidCastException(SR.GetString(SR.DataGridViewTypeColumn_WrongCellTemplateType,
						"Wisej.Web.DataGridViewButtonCell"));
				}

				base.CellTemplate = value;
			}
		}

		private DataGridViewButtonCell ButtonCellTemplate
		{
			get
			{
				if (this.CellTemplate == null)
				{
					throw new System.InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}
				return (DataGridViewButtonCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets whether the button value is filled in by the name of the column.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridView_ButtonColumnUseColumnTextForButtonValueDescr))]
		public bool UseColumnTextForButtonValue
		{
			// This is stored on the template cell, not on the column, so cells created from the
			// template pick it up.
			get { return this.ButtonCellTemplate.UseColumnTextForButtonValue; }
			set { this.ButtonCellTemplate.UseColumnTextForButtonValue = value; }
		}

		// TextKey
		//
		private static int _textKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the text displayed in the button used to host the cell. Used when <see cref="UseColumnTextForButtonValue" /> is true.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridView_ButtonColumnTextDescr))]
		public string Text
		{
			// Unlike UseColumnTextForButtonValue, Text is kept in the column's own property store,
			// and an unset value reads as an empty string.
			get { return this.GetProperty(_textKey, string.Empty); }
			set { this.SetProperty(_textKey, value, string.Empty); }
		}
	}
}
