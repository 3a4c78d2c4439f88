namespace Wisej.Web;

using System;
using System.ComponentModel;

/// <summary>
/// Represents a column used to display the row headers in a <see cref="DataGridView"/> control. 
/// </summary>
[ToolboxItem( false )]
[ApiCategory( "Lists & Grids/DataGridView" )]
class DataGridViewRowHeaderColumn : DataGridViewColumn {

	/// <summary>
	/// Fixed name given to the row header column in the constructor.
	/// </summary>
	internal const string NAME = "$h";
	private static int _rowHeadersWidthSizeModeKey = PropertyStore.NewKey;

	/// <summary>
	/// Initializes a new instance of the <see cref="DataGridViewRowHeaderColumn"/> class.
	/// </summary>
	public DataGridViewRowHeaderColumn( DataGridView? dataGridView ) : base( null ) {

		// A row header column can't exist apart from its grid; the parameter name in the exception
		// differs from the actual argument name.
		if( dataGridView == null )
			throw new ArgumentNullException( "dataGrid" );

		this.ReadOnly = true;
		// Row headers stay frozen so they remain visible when the grid scrolls horizontally.
		this.FrozenInternal = true;
		this.DataGridView = dataGridView;

		// Selects the client-side renderer for row header cells instead of the ordinary cell
		// renderer.
		this.CellRenderer = "RowHeader";

		this.Name = NAME;
	}

	/// <summary>
	/// Defaults to EnableResizing, and only a change in value triggers Update, so assigning the
	/// current value causes no extra render.
	/// </summary>
	public DataGridViewRowHeadersWidthSizeMode SizeMode {
		get {
			return this.GetProperty<DataGridViewRowHeadersWidthSizeMode>( _rowHeadersWidthSizeModeKey, DataGridViewRowHeadersWidthSizeMode.EnableResizing );
		}
		set {
			if( this.SetProperty( _rowHeadersWidthSizeModeKey, value, DataGridViewRowHeadersWidthSizeMode.EnableResizing ) )
				this.Update();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating how the column width is determined.
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public override DataGridViewAutoSizeColumnMode AutoSizeMode {
		// Row header width follows SizeMode, not column auto-sizing; values assigned here are
		// discarded.
		get {
			return DataGridViewAutoSizeColumnMode.None;
		}
		set {
			// ignore
		}
	}

	/// <summary>
	/// Gets or sets the manner by which the column automatically sorts data in a <see cref="DataGridView"/> control.
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public override DataGridViewColumnSortMode SortMode {
		// Always Programmatic and not settable, so a user click never sorts by row headers.
		get {
			return DataGridViewColumnSortMode.Programmatic;
		}
		set {
			// ignore
		}
	}

	/// <summary>
	/// Gets the default width of the column.
	/// </summary>
	protected internal override int DefaultSize {
		get {
			return 40;
		}
	}

	/// <summary>
	/// Gets the width to which a column can shrink before the displayed cell pieces and column header are clipped horizontally.
	/// </summary>
	protected internal override int DefaultMinimumSize {
		get {
			return 10;
		}
	}

	/// <summary>
	/// Gets or sets the style to apply by default to newly-created row header cells in this column.
	/// </summary>
	public override DataGridViewCellStyle? DefaultCellStyle {
		get {
			// Created lazily with the RowHeader scope and stored, so every later read returns the
			// same instance and edits to it persist.
			var defaultCellStyle = this.GetProperty<DataGridViewCellStyle?>( DataGridViewBand._defaultCellStyleKey, defaultValue: null );
			if( defaultCellStyle is null ) {
				defaultCellStyle = new DataGridViewCellStyle( this, DataGridViewCellStyleScopes.RowHeader );
				this.SetProperty( DataGridViewBand._defaultCellStyleKey, defaultCellStyle );
			}
			return defaultCellStyle;
		}
		set {
			base.DefaultCellStyle = value;
		}
	}

	internal bool ShouldSerializeDefaultCellStyle() {
		// HasDefaultCellStyle is checked first because reading DefaultCellStyle would create and
		// store a style.
		return this.HasDefaultCellStyle && !this.DefaultCellStyle!.IsEmpty;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the user can drag the column to a new display position.
	/// </summary>
	[Browsable( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public override DataGridViewTriState Movable {
		// The row header column is never movable; values assigned here are discarded.
		get {
			return DataGridViewTriState.False;
		}
		set {
			// ignore
		}
	}

	protected override void OnWebRender( dynamic config ) {
		base.OnWebRender( (object)config );

		// Only EnableResizing lets the user drag the width; the auto-size modes and any other mode
		// disable it.
		config.resizable = this.SizeMode == DataGridViewRowHeadersWidthSizeMode.EnableResizing;

		// sizeMode is sent only for the three auto-size modes; any other mode leaves it unset in
		// the config.
		switch( this.SizeMode ) {
			case DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders:
			case DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders:
			case DataGridViewRowHeadersWidthSizeMode.AutoSizeToFirstHeader:
				config.sizeMode = this.SizeMode;
				break;
		}

		// Without a header cell of its own, the corner takes the column headers' back color, and
		// only when that color is explicitly set.
		if( !this.HasHeaderCell && this.DataGridView is not null ) {
			var columnHeadersDefaultCellStyle = this.DataGridView.ColumnHeadersDefaultCellStyleInternal;
			if( columnHeadersDefaultCellStyle is not null && columnHeadersDefaultCellStyle.ShouldSerializeBackColor() ) {
				// use the background color of the default column headers style.
				config.backgroundColor = columnHeadersDefaultCellStyle.BackColor;
			}
		}
	}

}
