using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web {
	/// <summary>
	/// Represents a column in a <see cref="DataGridView"/>.
	/// </summary>
	[ToolboxItem(true)]
	[DesignTimeVisible(false)]
	[ToolboxBitmap(typeof(DataGridViewColumn))]
	[TypeConverter(typeof(DataGridViewColumnConverter))]
	[ToolboxItemFilter("Wisej.Web.DataGridView", ToolboxItemFilterType.Require)]
	[Designer("Wisej.Web.Design.DataGridViewColumnDesigner, Wisej.Web.Design")]
	public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent, IWisejSerializable, IComponent {

		#region Constructors, Finalizer and properties

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewColumn"/> class.
		/// </summary>
		public DataGridViewColumn() : this(new DataGridViewCell()) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewColumn"/> class using the specific <see cref="DataGridViewCell"/>.
		/// </summary>
		/// <param name="cellTemplate">The <see cref="DataGridViewCell"/> to use as the default cell template if none was provided.</param>
		public DataGridViewColumn(DataGridViewCell cellTemplate) : base() {
			// Registration and the new/dirty flags come before anything else, so the column is
			// marked for a full client refresh once a grid picks it up.
			ComponentManager.Register(this);
			((IWisejComponent)this).IsNew = true;
			((IWisejComponent)this).IsDirty = true;

			// The template is assigned as given. A null template is allowed, and CellType,
			// CellRenderer and Clone all handle it.
			CellTemplate = cellTemplate;
			// Columns show in the visibility menu by default, which matches the DefaultValue(true)
			// on ShowInVisibilityMenu.
			SetState(STATE_SHOWINVISMENU, true);
		}

		~DataGridViewColumn() {
			// The finalizer passes false, so removal from the site container, removal from the
			// grid and the Disposed event are skipped on that path.
			Dispose(false);
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when the control is disposed of.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public event EventHandler Disposed;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether this object represents a <see cref="DataGridViewRow"/> object.
		/// </summary>
		public override bool IsRow {
			get { return false; }
		}

		/// <summary>
		/// Gets the column name.
		/// </summary>
		[Browsable(false)]
		public string Name {
			get { 
				// The designer site name wins over the stored field and is copied back into it. A
				// rename made through the site is seen here even when the setter never ran.
				if (Site != null && !string.IsNullOrEmpty(Site.Name))
					_name = Site.Name;

				return _name; 
			}
			set {
				// Null is stored as an empty string, so Name never returns null and a null/empty
				// pair never counts as a change.
				value = value ?? string.Empty;

				if (_name != value) {
					_name = value;

					// The site is renamed too, so the getter does not read back the old site name
					// and overwrite the value just set.
					if (Site != null)
						Site.Name = value;

					if (this.DataGridView != null)
						this.DataGridView.OnColumnNameChanged(this);
				}
			}
		}
		private string _name = string.Empty;
		private int _displayIndex = -1;

		/// <summary>
		/// Gets the index of this column relative to the client: 0 for the first column, 1 for the second, etc. including the row header
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int ClientIndex {
			get {
				var clientIndex = Index;
				// Index -1 (the row-header band) maps to client index 0, so data column N lands at
				// N+1. Any value below -1 passes through unchanged.
				if (clientIndex >= -1)
					clientIndex += 1;

				return clientIndex;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cells contain HTML encoded data.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridViewColumn_AllowHtmlDescr")]
		[DefaultValue(false)]
		public virtual bool AllowHtml {
			get { return GetState(STATE_ALLOWHTML); }
			set {
				if (AllowHtml != value) {
					SetState(STATE_ALLOWHTML, value);

					Update();

					if (this.DataGridView != null)
						this.DataGridView.OnColumnAllowHtmlChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not to show ellipses at the end of each truncated field value.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridViewColumn_AutoEllipsisDescr")]
		[DefaultValue(false)]
		[Browsable(true)]
		public bool AutoEllipsis {
			get { return GetState(STATE_AUTOELLIPSIS); }
			set {
				if (AutoEllipsis != value) {
					SetState(STATE_AUTOELLIPSIS, value);

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if and how the column is resized automatically to fit its contents and column headers.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("DataGridViewColumn_AutoSizeModeDescr")]
		[DefaultValue(DataGridViewAutoSizeColumnMode.NotSet)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public virtual DataGridViewAutoSizeColumnMode AutoSizeMode {
			get {
				// NotSet is the default and is never stored: the setter removes the key instead.
				return this.GetProperty<DataGridViewAutoSizeColumnMode>(_autoSizeModeKey, DataGridViewAutoSizeColumnMode.NotSet);
			}
			set {
				if (this.AutoSizeMode != value) {
					if (value == DataGridViewAutoSizeColumnMode.NotSet)
						this.RemoveProperty(_autoSizeModeKey);
					else
						this.SetProperty<DataGridViewAutoSizeColumnMode>(_autoSizeModeKey, value, DataGridViewAutoSizeColumnMode.NotSet);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewAutoSizeColumnMode"/> in effect for
		/// this column.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public DataGridViewAutoSizeColumnMode InheritedAutoSizeMode {
			get {
				var autoSizeMode = this.AutoSizeMode;

				// An explicit mode wins. Otherwise the grid's AutoSizeColumnsMode is cast across
				// enums, so the two enums' values must line up. With no grid the result is None.
				if (autoSizeMode != DataGridViewAutoSizeColumnMode.NotSet) {
					return autoSizeMode;
				}

				if (this.DataGridView == null) {
					return DataGridViewAutoSizeColumnMode.None;
				}

				return (DataGridViewAutoSizeColumnMode)this.DataGridView.AutoSizeColumnsMode;
			}
		}

		/// <summary>
		/// Gets or sets the default properties for all the cells in this column.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual DataGridViewCell CellTemplate {
			get { return _cellTemplate; }
			set {
				_cellTemplate = value;
			}
		}
		private DataGridViewCell _cellTemplate;

		/// <summary>
		/// Specifies or retrieves the data type the <see cref="DataGridViewColumn.CellTemplate"/> uses.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Type CellType {
			get {
				return this.CellTemplate?.GetType();
			}
		}

		/// <summary>
		/// Gets or sets the context menu associated with the column.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnContextMenuStripDescr")]
		[DefaultValue(null)]
		public override ContextMenu ContextMenu {
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		/// <summary>
		/// Gets or sets the width of the column header cells.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnWidthDescr")]
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Localizable(true)]
		public int Width {
			get {
				return this.Size;
			}
			set {
				if (this.Size != value) {
					this.Size = value;
					Update("width");
				}
			}
		}

		/// <summary>
		/// Returns the default size.
		/// </summary>
		protected internal override int DefaultSize {
			get {
				return 100;
			}
		}

		/// <summary>
		/// Gets or sets the minimum width of the column header cells.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnMinimumWidthDescr")]
		[DefaultValue(10)]
		[Localizable(true)]
		public int MinimumWidth {
			get {
				return this.MinimumSize;
			}
			set {
				this.MinimumSize = value;
			}
		}

		/// <summary>
		/// Returns the default minimum size.
		/// </summary>
		protected internal override int DefaultMinimumSize {
			get {
				return 10;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can change the sort glyph by clicking on a <see cref="DataGridViewColumn"/>.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnSortModeDescr")]
		[DefaultValue(DataGridViewColumnSortMode.NotSortable)]
		public DataGridViewColumnSortMode SortMode {
			get {
				return this.GetProperty<DataGridViewColumnSortMode>(_sortModeKey, DataGridViewColumnSortMode.NotSortable);
			}
			set {
				// The grid is notified only when SetProperty reports a real change.
				if (this.SetProperty<DataGridViewColumnSortMode>(_sortModeKey, value, DataGridViewColumnSortMode.NotSortable) &&
					this.DataGridView != null) {
					this.DataGridView.OnColumnSortModeChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the data source property or database column to which the column is bound.
		/// </summary>
		[SRCategory("CatData")]
		[SRDescription("DataGridView_ColumnDataPropertyNameDescr")]
		[DefaultValue("")]
		[Browsable(true)]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string DataPropertyName {
			get {
				return this.GetProperty<string>(_dataPropertyNameKey, string.Empty);
			}
			set {
				// An empty string is stored as null, the property's default, so "" and null both
				// clear the binding. The getter then returns an empty string.
				if (value == string.Empty) {
					value = null;
				}
				// Rebinding runs only when the stored value actually changed.
				if (this.SetProperty<string>(_dataPropertyNameKey, value, null)) {
					MapToDataBoundField();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default cell style used for cells in this column.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnDefaultCellStyleDescr")]
		[Browsable(true)]
		public override DataGridViewCellStyle DefaultCellStyle {
			get { return base.DefaultCellStyle; }
			set { base.DefaultCellStyle = value; }
		}
		private bool ShouldSerializeDefaultCellStyle() {
			// The style is only persisted when it exists and is non-empty. Reading
			// DefaultCellStyle here is safe because HasDefaultCellStyle is checked first.
			return base.HasDefaultCellStyle && !this.DefaultCellStyle.IsEmpty;
		}
		private void ResetDefaultCellStyle() {
			base.DefaultCellStyle = null;
		}

		/// <summary>
		/// Gets or sets the cell style of the column headers.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderStyleDescr")]
		public DataGridViewCellStyle HeaderStyle {
			get {
				return this.HeaderCell.Style;
			}
			set {
				this.HeaderCell.Style = value;
			}
		}
		private bool ShouldSerializeHeaderStyle() {
			// HasStyle is checked first so that persisting does not create a header style by
			// reading it.
			return this.HeaderCell.HasStyle && !this.HeaderCell.Style.IsEmpty;
		}
		private void ResetHeaderStyle() {
			this.HeaderCell.Style = null;
		}

		/// <summary>
		/// Gets or sets the <see cref="Type"/> of the values in the column.
		/// </summary>
		[SRCategory("CatData")]
		[SRDescription("DataGridView_ValueTypeDescr")]
		[TypeConverter("Wisej.Web.Design.ValueTypeConverter, Wisej.Web.Design")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Type ValueType {
			get {
				return this.GetProperty<Type>(_valueTypeKey, (Type)null);
			}
			set {
				this.SetProperty<Type>(_valueTypeKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the position of the column relative to other columns in the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DisplayIndex {
			get {
				return _displayIndex;
			}
			set {
				if (_displayIndex != value) {
					// int.MaxValue is rejected in both branches, whether or not the column is
					// attached to a grid.
					if (value == int.MaxValue) {
						throw new ArgumentOutOfRangeException("DisplayIndex", value, SR.GetString("DataGridViewColumn_DisplayIndexTooLarge", int.MaxValue));
					}

					// While detached, -1 is accepted and means "no display position yet", which is
					// the initial value of _displayIndex.
					if (this.DataGridView == null) {
						if (value < -1) {
							throw new ArgumentOutOfRangeException("DisplayIndex", value, SR.GetString("DataGridViewColumn_DisplayIndexTooNegative"));
						}
						_displayIndex = value;
					}
					else {
						// Once attached, the index must fall in [0, Columns.Count - 1]. For
						// example, with 5 columns the valid range is 0..4.
						if (value < 0) {
							throw new ArgumentOutOfRangeException("DisplayIndex", value, SR.GetString("DataGridViewColumn_DisplayIndexNegative"));
						}
						if (value >= this.DataGridView.Columns.Count) {
							throw new ArgumentOutOfRangeException("DisplayIndex", value, SR.GetString("DataGridViewColumn_DisplayIndexExceedsColumnCount"));
						}
						// The field is updated before the grid is notified, so the grid sees the
						// new value on the column together with the old one it was given.
						var _oldValue = _displayIndex;
						_displayIndex = value;
						this.DataGridView.OnColumnDisplayIndexChanged(this, value, _oldValue);
					}

					Update();
				}
			}
		}
		/// <summary>
		/// This bypasses validation and grid notification. It is meant for code that reorders
		/// several columns itself.
		/// </summary>
		internal int DisplayIndexInternal {
			get { return _displayIndex; }
			set { _displayIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating how much of the DataGridView's remaining width
		/// is allotted to this column when the this column's <see cref="DataGridViewColumn.AutoSizeMode"/> is DataGridViewAutoSizeColumnMode.Fill.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("DataGridViewColumn_FillWeightDescr")]
		[DefaultValue(100f)]
		public float FillWeight {
			get {
				return this.GetProperty<float>(_fillWeightKey, 100f);
			}
			set {
				// The valid range is greater than 0 and at most 65535. Both 0 and negative values
				// throw.
				if (value <= 0F) {
					throw new ArgumentOutOfRangeException("FillWeight",
						SR.GetString("InvalidLowBoundArgument", "FillWeight", value, 0));
				}
				else if (value > 65535F) {
					throw new ArgumentOutOfRangeException("FillWeight",
						SR.GetString("InvalidHighBoundArgumentEx", "FillWeight", value, 65535));
				}
				if (this.SetProperty<float>(_fillWeightKey, value, 100f)) {
					Update();
					if (this.DataGridView != null) {
						this.DataGridView.OnColumnFillWeightChanged(this);
					}
				}
			}
		}
		/// <summary>
		/// This sets the weight without range checks, refresh or grid notification.
		/// </summary>
		internal float FillWeightInternal {
			get {
				return this.GetProperty<float>(_fillWeightKey, 100f);
			}
			set {
				this.SetProperty<float>(_fillWeightKey, value, 100f);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column will be frozen. 
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnFrozenDescr")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public override bool Frozen {
			get { return base.Frozen; }
			set {
				if (base.Frozen != value) {
					base.Frozen = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="DataGridViewColumnHeaderCell"/> of this column.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewColumnHeaderCell HeaderCell {
			get {
				return (DataGridViewColumnHeaderCell)this.HeaderCellCore;
			}
			set { HeaderCellCore = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="String"/> representing the text displayed in the <see cref="DataGridViewColumnHeaderCell"/> of this column's header cell.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderTextDescr")]
		[DefaultValue("")]
		[Localizable(true)]
		public string HeaderText {
			get {
				// With no header cell the text is an empty string. Reading the text never creates
				// a header cell.
				if (!this.HasHeaderCell) {
					return string.Empty;
				}

				// A non-string header value reads as an empty string.
				return this.HeaderCell.Value as string ?? string.Empty;
			}
			set {
				// Clearing text on a column with no header cell returns early, so no header cell
				// is created just to hold an empty value.
				if (string.IsNullOrEmpty(value) &&
					!this.HasHeaderCell) {
					return;
				}
				value = value ?? string.Empty;
				if (this.HeaderText != value) {
					this.HeaderCell.Value = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether a column has been bound to data.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataBound {
			get {
				return GetState(STATE_ISDATABOUND);
			}

			internal set {
				SetState(STATE_ISDATABOUND, value);
			}
		}

		/// <summary>
		/// Specifies or retrieves the index associated with the column's bound column.
		/// </summary>
		internal int BoundColumnIndex {
			get {
				return this.GetProperty<int>(_boundColumnIndexKey, -1);
			}
			set {
				this.SetProperty<int>(_boundColumnIndexKey, value, -1);
			}
		}

		/// <summary>
		/// Provides access to the image properties and implements image inheritance from the control.
		/// </summary>
		internal virtual ImagePropertySettings ImageSettings {
			get {
				if (_imageSettings == null) {
					_imageSettings = new ImagePropertySettings(this);
				}

				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the image that is displayed on the column header above the column contents.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderImageDescr")]
		[Localizable(true), PostbackProperty]
		public virtual Image HeaderImage {
			get {
				if (_imageSettings != null) {
					return _imageSettings.Image;
				}

				return null;
			}
			set {
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the source of the image that is displayed on the column header.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderImageSourceDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[Localizable(true)]
		public virtual string HeaderImageSource {
			get {
				if (_imageSettings != null) {
					return _imageSettings.ImageSource;
				}
				return null;
			}
			set {
				this.ImageSettings.ImageSource = value;
			}
		}

		/// <summary>
		/// Determines if the HeaderImage property needs to be persisted.
		/// </summary>
		private bool ShouldSerializeHeaderImage() {
			// No image settings means nothing to persist. The getters also avoid creating the
			// settings object.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		/// <summary>
		/// Resets the HeaderImage property to its default value.
		/// </summary>
		private void ResetHeaderImage() {
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		/// <summary>
		/// Determines if the HeaderImageSource property needs to be persisted.
		/// </summary>
		private bool ShouldSerializeHeaderImageSource() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		/// Resets the HeaderImageSource property to its default value.
		/// </summary>
		private void ResetHeaderImageSource() {
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the contents of the column's cells can be edited.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnReadOnlyDescr")]
		public override bool ReadOnly {
			get {
				// At design time the value comes straight from the element's own ReadOnly flag
				// rather than from base.ReadOnly.
				if (this.Site == null || !this.Site.DesignMode) {
					return base.ReadOnly;
				}

				return (this.State & DataGridViewElementStates.ReadOnly) != 0;
			}
			set {
				if (base.ReadOnly != value) {
					// A data-bound column over a read-only data field cannot be made editable.
					// Making it read-only is always allowed.
					if (!value && this.IsDataBound && this.DataGridView != null && this.DataGridView.DataConnection != null) {
						if (this.BoundColumnIndex != -1 && this.DataGridView.DataConnection.DataFieldIsReadOnly(this.BoundColumnIndex)) {
							throw new InvalidOperationException(SR.GetString("DataGridView_ColumnBoundToAReadOnlyFieldMustRemainReadOnly"));
						}
					}
					base.ReadOnly = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can resize the column.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnResizableDescr")]
		public override DataGridViewTriState Resizable {
			get { return base.Resizable; }
			set {
				if (base.Resizable != value) {
					base.Resizable = value;
					Update();
				}
			}
		}
		private bool ShouldSerializeResizable() {
			// Only an explicitly set Resizable value is persisted. Reset clears both the value and
			// the "set" marker so the inherited value applies again.
			return (this.State & DataGridViewElementStates.ResizableSet) != 0;
		}
		private void ResetResizable() {
			this.State &= ~(DataGridViewElementStates.Resizable | DataGridViewElementStates.ResizableSet);
		}

		/// <summary>
		/// Gets or sets whether the column can be rearranged by the user.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnMovableDescr")]
		public virtual DataGridViewTriState Movable {
			get {
				// An explicit setting wins. Otherwise the grid's AllowUserToOrderColumns decides.
				// A detached, unset column reports NotSet.
				if (GetState(STATE_MOVABLESET)) {
					return GetState(STATE_MOVABLE) ? DataGridViewTriState.True : DataGridViewTriState.False;
				}
				if (this.DataGridView != null) {
					return this.DataGridView.AllowUserToOrderColumns ? DataGridViewTriState.True : DataGridViewTriState.False;
				}

				return DataGridViewTriState.NotSet;
			}
			set {
				switch (value) {
					case DataGridViewTriState.NotSet:
						if (GetState(STATE_MOVABLESET)) {
							SetState(STATE_MOVABLESET, false);
							Update();
						}
						break;
					case DataGridViewTriState.True:
						// This is compared against the effective value, so setting True when the
						// grid already allows ordering does not pin the flag.
						if (Movable != value) {
							SetState(STATE_MOVABLE, true);
							SetState(STATE_MOVABLESET, true);
							Update();
						}
						break;
					case DataGridViewTriState.False:
						if (Movable != value) {
							SetState(STATE_MOVABLE, false);
							SetState(STATE_MOVABLESET, true);
							Update();
						}
						break;
				}
			}
		}
		private bool ShouldSerializeMovable() {
			// Only an explicit Movable setting is persisted. Reset returns to inheriting from the
			// grid.
			return GetState(STATE_MOVABLESET);
		}
		private void ResetMovable() {
			SetState(STATE_MOVABLESET, false);
			Update();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is visible.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnVisibleDescr")]
		[DefaultValue(true)]
		[Localizable(true)]
		public override bool Visible {
			get {
				return base.Visible;
			}
			set {
				if (base.Visible != value) {
					base.Visible = value;
					Update("visible");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is visible.
		/// </summary>
		internal bool VisibleInternal {
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		/// <summary>
		/// Gets or sets a  <see cref="String"/> representing the hover text of this column's header cell.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnToolTipTextDescr")]
		[DefaultValue("")]
		[Localizable(true)]
		public string ToolTipText {
			get {
				if (!this.HasHeaderCell) {
					return string.Empty;
				}
				return this.HeaderCell.ToolTipText;
			}
			set {
				// As with HeaderText, an empty tooltip never creates a header cell.
				if (string.IsNullOrEmpty(value) &&
					!this.HasHeaderCell) {
					return;
				}
				if (this.ToolTipText != value) {
					this.HeaderCell.ToolTipText = value;
					Update();
				}
			}
		}

		internal bool IsBoundColumnBrowsable {
			get {
				return GetState(STATE_ISBROWSABLE);
			}

			set {
				SetState(STATE_ISBROWSABLE, value);
			}
		}

		/// <summary>
		/// Provides type conversion to aid the formatting of object values in this column.
		/// </summary>
		internal TypeConverter BoundColumnConverter {
			get {
				return this.GetProperty<TypeConverter>(_boundColumnConverterKey, (TypeConverter)null);
			}

			set {
				this.SetProperty<TypeConverter>(_boundColumnConverterKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets a custom editor control to use when editing a cell in the column. (applies only if the grid's EditMode is not set to EditProgrammatically)
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Editor {
			get {
				return this.EditorInternal;
			}
			set {
				// A change through the public setter marks the editor as custom whenever one is
				// assigned.
				if (this.EditorInternal != value) {
					this.EditorInternal = value;
					this.HasCustomEditor = value != null;
				}
			}
		}
		internal Control EditorInternal {
			get {
				return this.GetProperty<Control>(_editorKey, (Control)null);
			}
			set {
				var _oldEditor = this.EditorInternal;
				if (_oldEditor != value) {
					// The previous editor is disposed when it is replaced. The column owns any
					// editor assigned to it.
					if (_oldEditor != null && !_oldEditor.Disposing && !_oldEditor.IsDisposed)
						_oldEditor.Dispose();

					if (value == null) {
						this.RemoveProperty(_editorKey);
					} else {
						// The new editor's control is created before it is stored.
						value.CreateControl();
						this.SetProperty<Control>(_editorKey, value, null);
					}

					this.Update();
				}

				// This runs on every set, including when the value is unchanged. The public Editor
				// setter sets the flag again after calling this.
				this.HasCustomEditor = false;
			}
		}
		internal bool HasCustomEditor {
			get {
				return GetState(STATE_CUSTOMEDITOR);
			}
			set {
				SetState(STATE_CUSTOMEDITOR, value);
			}
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private bool HasEditor {
			get {
				return this.HasProperty(_editorKey);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column will be showed in the Visibility Menu when ShowHeader is true
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnShowInVisibilityMenuDescr")]
		[DefaultValue(true)]
		public bool ShowInVisibilityMenu {
			get { return GetState(STATE_SHOWINVISMENU); }
			set {
				if (ShowInVisibilityMenu != value) {
					SetState(STATE_SHOWINVISMENU, value);

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the custom renderer to use instead of the default "grid.renderers.cell" renderer.
		/// Can be set to an expression to generate different renderers at runtime.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string CellRenderer {
			get {
				// When no renderer is set, the cell template's renderer is used. An empty string
				// is stored as null so that this fallback applies.
				return this.GetProperty<string>(_cellRendererKey, () => {
					return _cellTemplate?.CellRenderer;
				} );
			}
			set {
				if (value == "")
					value = null;

				this.SetProperty<string>(_cellRendererKey, value, null);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column will be rendered by the client.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnUserPaintDescr")]
		[DefaultValue(false)]
		public bool UserPaint {
			get { return GetState(STATE_USERPAINT); }
			set {
				if (UserPaint != value) {
					SetState(STATE_USERPAINT, value);
					// Switching client painting reloads the grid's client data instead of only
					// marking the column dirty.
					DataGridView?.ClientReloadData();
				}
			}
		}

		#endregion

		#region Internal Properties

		internal bool GetState(uint flag) {
			return (state & flag) != 0;
		}

		internal void SetState(uint flag, bool value) {
			// Each STATE_ constant is a distinct bit, so flags are independent. A new flag must
			// use an unused bit.
			state = value ? (state | flag) : (state & ~flag);
		}

		private uint state;

		private const uint STATE_ISDATABOUND = 0x0001;
		private const uint STATE_ISBROWSABLE = 0x0002;
		private const uint STATE_SHOWINVISMENU = 0x0004;
		private const uint STATE_CUSTOMEDITOR = 0x0008;
		private const uint STATE_AUTOELLIPSIS = 0x0010;
		private const uint STATE_USERPAINT = 0x0020;
		private const uint STATE_MOVABLE = 0x0040;
		private const uint STATE_MOVABLESET = 0x0080;
		private const uint STATE_DISPOSED = 0x0800;
		private const uint STATE_ALLOWHTML = 0x400000;
		private const uint STATE_ISDIRTY = 0x40000000;

		internal ImagePropertySettings _imageSettings;

		private ISite _site;

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates an identical copy of this <see cref="DataGridViewColumn"/>, including the header cell.
		/// </summary>
		/// <returns>An <see cref="Object"/> that represents the cloned <see cref="DataGridViewColumn"/>.</returns>
		public override object Clone() {
			var dataGridViewColumn = (DataGridViewColumn)base.Clone();

			// Property-bag values are copied by key. A new stored property must be added here, or
			// clones lose it. The editor control is copied across in this step too.
			dataGridViewColumn.CloneProperties(this, new[] {
				_autoSizeModeKey,
				_boundColumnConverterKey, _boundColumnIndexKey,
				_dataPropertyNameKey, _sortModeKey,
				_editorKey, _fillWeightKey,
				_valueTypeKey, _cellRendererKey
			});

			// Assigning Name goes through the setter. This updates the clone's site and notifies
			// its grid if it has either.
			dataGridViewColumn.Name = this.Name;
			dataGridViewColumn.Movable = this.Movable;
			dataGridViewColumn.UserPaint = this.UserPaint;
			dataGridViewColumn.AllowHtml = this.AllowHtml;
			dataGridViewColumn.HeaderImage = this.HeaderImage;
			dataGridViewColumn.HeaderImageSource = this.HeaderImageSource;
			dataGridViewColumn.ShowInVisibilityMenu = this.ShowInVisibilityMenu;

			// The template and header cell are cloned so that the copy does not share cell
			// instances with the source.
			if (this.CellTemplate != null)
				dataGridViewColumn.CellTemplate = (DataGridViewCell)this.CellTemplate.Clone();

			if (this.HasHeaderCell)
				dataGridViewColumn.HeaderCell = (DataGridViewColumnHeaderCell)this.HeaderCell.Clone();

			// Only these layout and edit states carry over. Selection and similar runtime states
			// start fresh on the clone.
			if (!this.IsRow) {
				dataGridViewColumn.State = this.State
					& (DataGridViewElementStates.Frozen
						| DataGridViewElementStates.ReadOnly
						| DataGridViewElementStates.Resizable
						| DataGridViewElementStates.ResizableSet
						| DataGridViewElementStates.Visible);
			}

			return dataGridViewColumn;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Component"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// Disposal runs inside the component's application context, because it can also be
			// reached from the finalizer thread.
			ApplicationBase.RunInContext(this, () => {
				((IWisejComponent)this).IsDisposed = true;

				if (disposing) {
					// Failures while detaching from the container or grid, or thrown by Disposed
					// handlers, are swallowed. This makes sure base.Dispose still runs.
					try {
						if (_site != null && _site.Container != null)
							_site.Container.Remove(this);

						if (DataGridView != null)
							this.DataGridView.Columns.Remove(this);

						Disposed?.Invoke(this, EventArgs.Empty);
					}
					catch { }
				}

				base.Dispose(disposing);
			});
		}

		/// <summary>
		/// Overrides the base class method to invalidate the DataGridViewBand cached properties if this is a band's shared template.
		/// </summary>
		protected override void OnDataGridViewChanged() {
			var _this = (IWisejComponent)this;

			// The header cell follows the column's grid so that it always refers to the same
			// owner.
			if (this.HasHeaderCell)
				this.HeaderCell.DataGridView = this.DataGridView;

			// A detached column is not dirty, since there is no client to refresh. Attaching marks
			// it dirty so it is sent in full.
			if (this.DataGridView == null) {
				_this.IsDirty = false;
				return;
			}

			_this.IsDirty = true;
		}

		/// <summary>
		/// Provides user-friendly display information for the current <see cref="DataGridViewColumn"/> object.
		/// </summary>
		/// <returns>
		/// String that contains the name and state properties that indicate the current state of the band.
		/// </returns>
		public override string ToString() {
			// The index is included because Name may be an empty string.
			return GetType().Name + " { Name=" + this.Name + ", Index=" + this.Index.ToString() + " }";
		}

		/// <summary>
		/// Refreshes the <see cref="DataGridViewColumn"/>.
		/// </summary>
		public virtual void Update() {
			// Refreshes are only queued while attached. In design mode the grid is updated at once
			// so the designer repaints.
			if (this.DataGridView != null) {
				((IWisejComponent)this).IsDirty = true;
				if (((IWisejComponent)this).DesignMode)
					this.DataGridView.Update();
			}
		}

		#endregion

	}
}
