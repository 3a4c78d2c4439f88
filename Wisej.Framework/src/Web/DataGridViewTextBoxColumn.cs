namespace Wisej.Web;

using System;
using System.ComponentModel;
using System.Drawing;

using Wisej.Base;

/// <summary>
/// Represents a <see cref="DataGridViewColumn"/> that contains <see cref="DataGridViewTextBoxCell"/> cells.
/// </summary>
[ApiCategory( "Lists & Grids/DataGridView" )]
[ToolboxBitmap( typeof( System.Windows.Forms.Control ), "TextBox.bmp" )]
public class DataGridViewTextBoxColumn : DataGridViewColumn {

	/// <summary>
	/// Initializes a new instance of the <see cref="DataGridViewTextBoxColumn"/> class.
	/// </summary>
	public DataGridViewTextBoxColumn()
		: this( new DataGridViewTextBoxCell() ) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DataGridViewTextBoxColumn"/> class with the specified cell template.
	/// </summary>
	/// <param name="cellTemplate"></param>
	public DataGridViewTextBoxColumn( DataGridViewTextBoxCell cellTemplate )
		: base( cellTemplate ) {
	}

	/// <summary>
	/// Gets or sets a value indicating whether pressing the ENTER key in a multiline text box control 
	/// creates a new line of text in the control or activates the default button for the form.
	/// </summary>
	[DefaultValue( false )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnAcceptsReturnDescr ) )]
	public bool AcceptsReturn {
		get {
			// Each column setting is stored on the cell template; cells without their own value
			// read it through their owning column.
			return this.TextBoxCellTemplate.AcceptsReturn;
		}
		set {
			this.TextBoxCellTemplate.AcceptsReturn = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the TAB key is handled by the control when it is 
	/// contained in a <see cref="TextBox" /> control or whether it is handled by the container control.
	/// </summary>
	[DefaultValue( false )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.TextBoxAcceptsTabDescr ) )]
	public bool AcceptsTab {
		get {
			return this.TextBoxCellTemplate.AcceptsTab;
		}
		set {
			this.TextBoxCellTemplate.AcceptsTab = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this is a multiline System.Windows.Forms.TextBox control.
	/// </summary>
	[Localizable( true )]
	[DefaultValue( false )]
	[RefreshProperties( RefreshProperties.All )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.TextBoxMultilineDescr ) )]
	public bool Multiline {
		get {
			return this.TextBoxCellTemplate.Multiline;
		}
		set {
			this.TextBoxCellTemplate.Multiline = value;
		}
	}

	/// <summary>
	/// Gets or sets the cell template.
	/// </summary>
	[Browsable( false )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public override DataGridViewCell CellTemplate {
		get {
			return base.CellTemplate;
		}
		set {
			// A null template is rejected, because every property getter below casts CellTemplate.
			if( value == null ) {
				throw new InvalidOperationException( SR.GetString( "DataGridViewColumn_CellTemplateRequired" ) );
			}

			// Only text box cells are accepted, which keeps the cast in TextBoxCellTemplate valid.
			if( value is not DataGridViewTextBoxCell ) {
				throw new InvalidCastException( SR.GetString( "DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewTextBoxCell" ) );
			}

			base.CellTemplate = value;
		}
	}

	private DataGridViewTextBoxCell TextBoxCellTemplate {
		get {
			// The cast can't fail, because the CellTemplate setter only accepts
			// DataGridViewTextBoxCell.
			return (DataGridViewTextBoxCell)this.CellTemplate!;
		}
	}

	/// <summary>
	/// Gets or sets the maximum length of text that can be entered in a text box cell.
	/// </summary>
	[DefaultValue( 0 )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnMaxInputLengthDescr ) )]
	public virtual int MaxInputLength {
		get {
			return this.TextBoxCellTemplate.MaxInputLength;
		}
		set {
			this.TextBoxCellTemplate.MaxInputLength = value;
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a text box control converts the characters as they are typed to uppercase or lowercase characters.
	/// </summary>
	[DefaultValue( CharacterCasing.Normal )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnCharacterCasingDescr ) )]
	public CharacterCasing CharacterCasing {
		get {
			return this.TextBoxCellTemplate.CharacterCasing;
		}
		set {
			this.TextBoxCellTemplate.CharacterCasing = value;
		}
	}

	/// <summary>
	///  Gets or sets the watermark text associated with this <see cref="TextBox" />.
	/// </summary>
	[Browsable( true )]
	[DefaultValue( null )]
	[Localizable( true )]
	[SRCategory( nameof( SR.CatAppearance ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnWatermarkDescr ) )]
	public string? Watermark {
		get {
			return this.TextBoxCellTemplate.Watermark;
		}
		set {
			this.TextBoxCellTemplate.Watermark = value;
		}
	}

	/// <summary>
	/// Gets/Sets whether the control is enabled for AutoComplete and to use the source
	/// as defined by the user using AutoCompleteList.
	/// </summary>
	[DefaultValue( AutoComplete.Default )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnAutoCompleteDescr ) )]
	public AutoComplete AutoComplete {
		get {
			return this.TextBoxCellTemplate.AutoComplete;
		}
		set {
			this.TextBoxCellTemplate.AutoComplete = value;
		}
	}

	/// <summary>
	/// Gets/Sets the source to be used to AutoComplete in the TextBox.
	/// </summary>
	[Localizable( true )]
	[DefaultValue( null )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnAutoCompleteListDescr ) )]
	[MergableProperty( false )]
	[Editor( "System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
			 "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public string[]? AutoCompleteList {
		get {
			return this.TextBoxCellTemplate.AutoCompleteList;
		}
		set {
			this.TextBoxCellTemplate.AutoCompleteList = value;
		}
	}

	/// <summary>
	/// Gets or sets the type of the input box, which determine the virtual keyboard
	/// type on mobile devices.
	/// </summary>
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnInputTypeDescr ) )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
	[RefreshProperties( RefreshProperties.All )]
	public InputType InputType {
		get {
			// Returns the template's own instance; on first read the template creates and stores a
			// default InputType.
			return this.TextBoxCellTemplate.InputType;
		}
		set {
			this.TextBoxCellTemplate.InputType = value;
		}
	}

	internal bool HasInputType {
		get {
			return this.TextBoxCellTemplate.HasInputType;
		}
	}

	private bool ShouldSerializeInputType() {
		// Serialized only when the type isn't Text, so a default InputType adds nothing to
		// designer output.
		return this.InputType.Type != TextBoxType.Text;
	}

	private void ResetInputType() {
		// Changes the type in place instead of removing the property, then refreshes the column.
		this.InputType.Type = TextBoxType.Text;
		this.Update();
	}

	/// <summary>
	/// Defines a collection of <see cref="ComponentTool"/> that appear on the 
	/// right side of the the <see cref="DataGridView"/> control cell editor.
	/// </summary>
	[Browsable( true )]
	[MergableProperty( false )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.ToolsDescr ) )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
	public ComponentToolCollection Tools {
		get {
			// The template has no owning column, so this is the template's stored collection;
			// cells without their own tools get this same instance.
			return this.TextBoxCellTemplate.Tools;
		}
	}

	internal bool HasTools {
		get {
			return this.TextBoxCellTemplate.HasTools;
		}
	}
}
