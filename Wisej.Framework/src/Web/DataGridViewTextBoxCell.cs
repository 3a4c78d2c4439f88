namespace Wisej.Web;

using System;
using System.ComponentModel;
using System.Linq;

using Wisej.Base;


/// <summary>
/// Represents an editable text cell in a <see cref="DataGridView"/> control.
/// </summary>
[ApiCategory( "Lists & Grids/DataGridView" )]
public class DataGridViewTextBoxCell : DataGridViewCell {
	private static int _maxInputKey = PropertyStore.NewKey;
	private static int _characterCasingKey = PropertyStore.NewKey;
	private static int _watermarkKey = PropertyStore.NewKey;
	private static int _acceptsReturnKey = PropertyStore.NewKey;
	private static int _acceptsTabKey = PropertyStore.NewKey;
	private static int _multilineKey = PropertyStore.NewKey;
	private static int _autoCompleteKey = PropertyStore.NewKey;
	private static int _autoCompleteListKey = PropertyStore.NewKey;
	private static int _inputTypeKey = PropertyStore.NewKey;
	private static int _toolsKey = PropertyStore.NewKey;

	/// <summary>
	/// The string appearing for the password masked columns.
	/// </summary>
	public static string DefaultPasswordText { get; set; }
		= "••••••••••";

	/// <summary>
	/// Gets the type of the cell's underlying value.
	/// </summary>
	[Browsable( false )]
	public override Type ValueType {
		get {
			// Falls back to object so callers never receive a null type.
			return base.ValueType ?? typeof( object );
		}
	}

	/// <summary>
	/// Gets the type of the hosted editing control.
	/// </summary>
	public override Type EditType {
		get {
			// Wrapping cells get the multiline editor, which forces Multiline on; the Multiline
			// property itself doesn't choose the editor.
			if( this.InheritedStyle!.WrapMode == DataGridViewTriState.True ) {
				return typeof( DataGridViewTextBoxMultilineEditingControl );
			}

			return typeof( DataGridViewTextBoxEditingControl );
		}
	}

	private DataGridViewTextBoxColumn? Column {
		get {
			return this.OwningColumn as DataGridViewTextBoxColumn;
		}
	}

	/// <summary>
	/// Gets or sets the maximum number of characters the user can type into the text box control.
	/// </summary>
	[DefaultValue( 0 )]
	public virtual int MaxInputLength {
		get {
			// An unset cell value falls back to the owning column, which exposes its template's
			// value, so template settings reach every cell that hasn't overridden them.
			return this.GetProperty( _maxInputKey, () => {
				return this.Column is not null ? this.Column!.MaxInputLength : 0;
			} );
		}
		set {
			// Zero is allowed and is also the default; only negative values are rejected.
			if( value < 0 ) {
				throw new ArgumentOutOfRangeException( "MaxInputLength",
					SR.GetString( "InvalidLowBoundArgumentEx", "MaxInputLength", value, 0 ) );
			}

			this.SetProperty( _maxInputKey, value, 0 );
		}
	}

	/// <summary>
	/// Gets or sets a value that indicates whether a text box control converts the characters as they are typed to uppercase or lowercase characters.
	/// </summary>
	[DefaultValue( CharacterCasing.Normal )]
	public CharacterCasing CharacterCasing {
		get {
			return this.GetProperty( _characterCasingKey, () => {
				return this.Column is not null ? this.Column!.CharacterCasing : CharacterCasing.Normal;
			} );
		}
		set {
			this.SetProperty( _characterCasingKey, value, CharacterCasing.Normal );
		}
	}

	/// <summary>
	/// Gets or sets the watermark text associated with this <see cref="TextBox" />.
	/// </summary>
	public string? Watermark {
		get {
			return this.GetProperty( _watermarkKey, () => {
				return this.Column?.Watermark;
			} );
		}
		set {
			// An empty string is stored as null so that it counts as the default and reads through
			// to the column.
			if( value == string.Empty )
				value = null;

			this.SetProperty( _watermarkKey, value, defaultValue: null );
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether pressing the ENTER key in a multiline text box control creates a new line of text 
	/// in the control or activates the default button for the form.
	/// </summary>
	[DefaultValue( false )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.DataGridView_TextBoxColumnAcceptsReturnDescr ) )]
	public bool AcceptsReturn {
		get {
			return this.GetProperty( _acceptsReturnKey, () => {
				return this.Column is not null && this.Column!.AcceptsReturn;
			} );
		}
		set {
			this.SetProperty( _acceptsReturnKey, value, false );
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the TAB key is handled by the control when it is contained in a 
	/// <see cref="TextBox" /> control or whether it is handled by the container control.
	/// </summary>
	[DefaultValue( false )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.TextBoxAcceptsTabDescr ) )]
	public bool AcceptsTab {
		get {
			return this.GetProperty( _acceptsTabKey, () => {
				return this.Column is not null && this.Column!.AcceptsTab;
			} );
		}
		set {
			this.SetProperty( _acceptsTabKey, value, false );
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this is a multiline System.Windows.Forms.TextBox control.
	/// </summary>
	[DefaultValue( false )]
	[Localizable( true )]
	[RefreshProperties( RefreshProperties.All )]
	[SRCategory( nameof( SR.CatBehavior ) )]
	[SRDescription( nameof( SR.TextBoxMultilineDescr ) )]
	public bool Multiline {
		get {
			return this.GetProperty( _multilineKey, () => {
				return this.Column is not null && this.Column!.Multiline;
			} );
		}
		set {
			this.SetProperty( _multilineKey, value, false );
		}
	}

	/// <summary>
	/// Gets/Sets whether the control is enabled for AutoComplete and to use the source
	/// as defined by the user using AutoCompleteList.
	/// </summary>
	public AutoComplete AutoComplete {
		get {
			return this.GetProperty( _autoCompleteKey, () => {
				// Without an owning text box column the value is AutoComplete.Default.
				return this.Column == null ? AutoComplete.Default : this.Column!.AutoComplete;
			} );
		}
		set {
			this.SetProperty( _autoCompleteKey, value, AutoComplete.Default );
		}
	}

	/// <summary>
	/// Gets/Sets the source to be used to AutoComplete in the TextBox.
	/// </summary>
	public string[]? AutoCompleteList {
		get {
			return this.GetProperty( _autoCompleteListKey, () => {
				return this.Column?.AutoCompleteList;
			} );
		}
		set {
			this.SetProperty( _autoCompleteListKey, value, null );
		}
	}

	/// <summary>
	/// Gets or sets the type of the input box, which determine the virtual keyboard 
	/// type on mobile devices.
	/// </summary>
	public InputType InputType {
		get {
			return this.GetProperty( _inputTypeKey, () => {
				// The column's InputType is cloned, so changes made through this cell never touch
				// the column template. The result is stored at once so later reads return the same
				// instance.
				var value = this.Column != null ? (InputType)this.Column!.InputType.Clone() : new InputType();

				// initialize with a default InputType in case it is accessed concurrently.
				this.SetProperty( _inputTypeKey, value );
				return value;
			} );
		}
		set {
			// Assigning an equal value stores nothing. Reading InputType here may itself store a
			// copy.
			if( !object.Equals( this.InputType, value ) )
				this.SetProperty( _inputTypeKey, value, null );
		}
	}

	internal bool HasInputType {
		get {
			return this.HasProperty( _inputTypeKey );
		}
	}

	public void ResetInputType() {
		this.RemoveProperty( _inputTypeKey );
	}

	/// <summary>
	/// Defines a collection of <see cref="ComponentTool"/> that appear on the 
	/// right side of the the <see cref="DataGridView"/> control cell editor.
	/// </summary>
	public ComponentToolCollection Tools {
		get {
			// With a column, the column's collection is returned and not stored, so tools added
			// through the cell go to the column. Without a column, a private collection is created
			// and kept.
			return this.GetProperty( _toolsKey, () => {
				if( this.Column is not null )
					return this.Column!.Tools;

				var value = new ComponentToolCollection();
				this.SetProperty( _toolsKey, value );
				return value;
			} );
		}
	}

	internal bool HasTools {
		get {
			return this.HasProperty( _toolsKey ) || this.Column?.HasTools == true;
		}
	}

	internal bool IsPassword {
		get {
			// An InputType set on the cell overrides the column; otherwise the column counts only
			// when it has set one, so reading it doesn't create a default.
			if( this.HasInputType )
				return this.InputType.Type == TextBoxType.Password;

			return this.Column?.HasInputType == true && this.Column!.InputType.Type == TextBoxType.Password;
		}
	}

	/// <summary>
	/// Initializes the control used to edit the cell.
	/// </summary>
	/// <param name="editor"></param>
	/// <param name="style"></param>
	public override void InitializeEditingControl( Control editor, DataGridViewCellStyle style ) {
		base.InitializeEditingControl( editor, style );

		var textBox = editor as TextBox;
		if( textBox is not null ) {
			// properties

			textBox.Multiline = this.Multiline;
			textBox.Watermark = this.Watermark;
			textBox.AcceptsTab = this.AcceptsTab;
			textBox.MaxLength = this.MaxInputLength;
			textBox.AutoComplete = this.AutoComplete;
			textBox.AcceptsReturn = this.AcceptsReturn;
			textBox.AutoCompleteList = this.AutoCompleteList;
			textBox.CharacterCasing = this.CharacterCasing;

			// The editor is shared between cells, so every property is rewritten here; otherwise a
			// value from the previous cell would carry over.
			if( this.HasInputType )
				textBox.InputType = this.InputType;
			else if( this.Column?.HasInputType == true )
				textBox.InputType = this.Column!.InputType;
			else
				textBox.ResetInputType();

			if( this.HasTools ) {
				var tools = this.Tools;
				if( tools is not null ) {
					// The shared editor's tools are replaced, not merged. The handler is removed
					// before being added so repeated initialization never subscribes twice.
					textBox.Tools.Clear();
					textBox.Tools.AddRange( tools!.ToArray() );
					textBox.ToolClick -= new ToolClickEventHandler( this.DataGridView!.OnCellToolClick );
					textBox.ToolClick += new ToolClickEventHandler( this.DataGridView!.OnCellToolClick );
				}
			}
			else {
				textBox.Tools.Clear();
				textBox.ToolClick -= new ToolClickEventHandler( this.DataGridView!.OnCellToolClick );
			}
		}
	}

	protected internal override void OnCellFormatting( DataGridViewCellFormattingEventArgs e ) {
		base.OnCellFormatting( e );

		// Only non-empty strings that no handler formatted are masked, so empty values stay blank
		// instead of showing dots.
		if( !e.FormattingApplied && !string.IsNullOrEmpty( e.Value as string ) && this.IsPassword ) {
			e.Value = DefaultPasswordText;
		}
	}

	public override bool ShouldUpdate() {
		// Password cells always report that they need updating, so masked text is re-rendered.
		return this.IsPassword;
	}
}
