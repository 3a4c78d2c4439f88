namespace Wisej.Web {
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using System.Windows.Forms.VisualStyles;

	#endregion
	[ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
	public class DataGridViewTextBoxColumn : DataGridViewColumn {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewTextBoxColumn"/> class.
		/// </summary>
		public DataGridViewTextBoxColumn() : base(new DataGridViewTextBoxCell()) {
				// Header clicks sort this column by default; the SortMode override below declares
				// the matching designer default so Automatic is not serialized.
				SortMode = DataGridViewColumnSortMode.Automatic;
			}



		/// <summary>
		/// Gets/Sets the column's value type
		/// </summary>
		public override Type ValueType {
			// A column without an explicit value type reports string, so cells edited as text
			// convert to and from string unless told otherwise.
			get { return base.ValueType ?? typeof(string); }
			set {
				base.ValueType = value;
				}
			}

		/// <summary>
		/// Gets or sets a value indicating whether the user can sort the column contents by clicking the column header cell.
		/// </summary>
		/// <returns>
		/// One of the <see cref="DataGridViewColumnSortMode"/> values. The default is Automatic.</returns>
		[DefaultValue(DataGridViewColumnSortMode.Automatic)]
		public new DataGridViewColumnSortMode SortMode {
			get { return base.SortMode; }
			set { base.SortMode = value; }
			}
		/// <summary>
		/// Gets or sets the template used to create new cells.
		/// </summary>
		/// <returns>
		/// A <see cref="DataGridViewCell"/> that other cells are cloned from when they are created.
		/// </returns>
		/// <exception cref="T:System.InvalidOperationException">
		/// The value specified for the property is null.
		/// </exception>
		/// <exception cref="T:System.InvalidCastException">
		/// The value specified for the property is not a <see cref="DataGridViewTextBoxCell"/>.
		/// </exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate {
			get { return base.CellTemplate; }
			set {
				// A null template is rejected because the column-level properties below read
				// straight through the template and would fail.
				if (value == null) {
					throw new System.InvalidOperationException(Wisej.Base.SR.GetString("DataGridViewColumn_CellTemplateRequired"));
					}
				// Only text box cells are accepted, since TextBoxCellTemplate casts without
				// checking.
				if (!(value is DataGridViewTextBoxCell)) {
					throw new System.InvalidCastException(Wisej.Base.SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewTextBoxCell"));
					}
				base.CellTemplate = value;
				}
			}






		/// <summary>
		/// The cell template as a text box cell, for convenience.
		/// </summary>
		private DataGridViewTextBoxCell TextBoxCellTemplate {
			// Safe to cast directly because the CellTemplate setter admits only
			// DataGridViewTextBoxCell.
			get { return (DataGridViewTextBoxCell)CellTemplate; }
			}

		/// <summary>
		/// Gets or sets the maximum number of characters a user can type.
		/// </summary>
		/// <returns>
		/// The maximum number of characters a user can type. The default is 32767.
		/// </returns>
		[DefaultValue(32767)]
		[Wisej.Base.SRCategory("CatBehavior")]
        [Wisej.Base.SRDescription("DataGridView_TextBoxColumnMaxInputLengthDescr")]
		public virtual int MaxInputLength {
			get {
				// Reads and writes go to the template cell, so the value reaches cells cloned from
				// it afterwards.
				return TextBoxCellTemplate.MaxInputLength;
				}
			set {
				TextBoxCellTemplate.MaxInputLength = value;
				}
			}

		/// <summary>
		/// Gets or sets a value indicating how the text is displayed within a text box.
		/// </summary>
		/// <returns>
		/// One of the <see cref="CharacterCasing"/> values. The default is Normal.
		/// </returns>
		[DefaultValue(CharacterCasing.Normal)]
		[Wisej.Base.SRCategory("CatBehavior")]
		[Wisej.Base.SRDescription("DataGridView_TextBoxColumnCharacterCasingDescr")]
		public CharacterCasing CharacterCasing {
			get { return TextBoxCellTemplate.CharacterCasing; }
			set { TextBoxCellTemplate.CharacterCasing = value; }
			}

		
		/// <summary>
		/// Gets or sets the tools that appear inside the column
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[MergableProperty(false)]
		[Wisej.Base.SRCategory("CatBehavior")]
		[Wisej.Base.SRDescription("ToolsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools {
			// The tool collection belongs to the template cell; the column has no list of its own.
			get { return TextBoxCellTemplate.Tools; }
			}

		}
}
