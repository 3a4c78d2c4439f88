using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a column in a DataGridView control.
	/// </summary>
	[ToolboxItem(true)]
	[DesignTimeVisible(false)]
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(DataGridViewColumn))]
	[TypeConverter(typeof(DataGridViewColumnConverter))]
	[ToolboxItemFilter("Wisej.Web.DataGridColumn")]
	[Designer("Wisej.Design.DataGridViewColumnDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent, IDisposable, IWisejSerializable, IComponent, IHasResponsiveProfiles
	{
		#region Fields

		private BitState32 state;

		private const int STATE_ISDATABOUND = 0x00000001;
		private const int STATE_AUTOELLIPSIS = 0x00000010;
		private const int STATE_DISPOSED = 0x00000800;
		private const int STATE_ALLOWHTML = 0x00400000;
		private const int STATE_ISDIRTY = 0x40000000;		

		private const int STATE_SHOWINVISMENU = 0x00000004;

		private const int STATE_CUSTOMEDITOR = 0x00000008;

		private const int STATE_USERPAINT = 0x00000020;

		private const int STATE_MOVABLE = 0x00000040;
		private const int STATE_MOVABLESET = 0x00000080;

		private string _name;
		private DataGridViewCell _cellTemplate;
		private int? _size;
		internal ImagePropertySettings _imageSettings;
		private ISite _site;
		private int _displayIndex = -1;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a default DataGridViewColumn object
		/// </summary>
		public DataGridViewColumn()
			: this(new DataGridViewCell())
		{
		}

		/// <summary>
		/// Creates a DataGridViewColumn based on the supplied DataGridViewCell.
		/// </summary>
		/// <param name="cellTemplate"></param>
		public DataGridViewColumn(DataGridViewCell cellTemplate)
		{
			((IWisejComponent)this).IsNew = true;
			((IWisejComponent)this).IsDirty = true;

			// A column built from the default constructor is given a new plain DataGridViewCell
			// template.
			CellTemplate = cellTemplate;
			// Columns are listed in the responsive visibility menu unless this is turned off.
			state[STATE_SHOWINVISMENU] = true;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the component is disposed by a call to the Dispose() method.
		/// </summary>
		[Browsable(false)]
		public event EventHandler Disposed;

		#endregion

		#region Properties

		/// <summary>
		/// Specifies whether the object is a column or a row.
		/// </summary>
		public override bool IsRow
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the DataGridView that the column is a part of. This property is read-only. If the column is not associated 
		/// with a DataGridView, null is returned.
		/// </summary>
		public override DataGridView DataGridView
		{
			get
			{
				return base.DataGridView;
			}

			internal set
			{
				// update the Id
				if (value != null && ((IWisejComponent)this).Id == null)
				{
					ComponentManager.Register(this);
				}

				base.DataGridView = value;
			}
		}


		/// <summary>
		/// Gets or sets the name of the DataGridViewColumn.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get { return Component.GetComponentName(this, ref _name); }
			set
			{
				// A name change reaches the grid only when SetComponentName reports that the name
				// was accepted and changed.
				if (Component.SetComponentName(this, value, ref _name))
				{
					Update();

					if (DataGridView != null)
						DataGridView.OnColumnNameChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating the index used to identify the column on the client. 
		/// This property is used by the client application.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int ClientIndex
		{
			get
			{
				var index = this.Index;
				// Shifts every index from -1 up by one, so client indices start at 1 for real
				// columns. A detached column (Index -1) maps to 0, for example Index 3 becomes 4.
				// Values below -1 pass through unchanged.
				if (index >= -1)
					index++;

				return index;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating wether the column cells should be treated as raw html.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnAllowHtmlDescr")]
		public virtual bool AllowHtml
		{
			get { return state[STATE_ALLOWHTML]; }
			set
			{
				if (AllowHtml != value)
				{
					state[STATE_ALLOWHTML] = value;
					Update();

					if (DataGridView != null)
						DataGridView.OnColumnAllowHtmlChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text that is too long to be displayed in a the cell is 
		/// automatically truncated and displaying an ellipsis.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnAutoEllipsisDescr")]
		public bool AutoEllipsis
		{
			get { return state[STATE_AUTOELLIPSIS]; }
			set
			{
				if (AutoEllipsis != value)
				{
					state[STATE_AUTOELLIPSIS] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the mode by which the column automatically adjusts its width.
		/// </summary>
		[DefaultValue(DataGridViewAutoSizeColumnMode.NotSet)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridViewColumn_AutoSizeModeDescr")]
		public virtual DataGridViewAutoSizeColumnMode AutoSizeMode
		{
			get
			{
				return this.GetProperty(_autoSizeModeKey, DataGridViewAutoSizeColumnMode.NotSet);
			}
			set
			{
				if (this.SetProperty(_autoSizeModeKey, value, DataGridViewAutoSizeColumnMode.NotSet))
				{
					Update();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether a column automatically adjust its width.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewAutoSizeColumnMode InheritedAutoSizeMode
		{
			get
			{
				DataGridViewAutoSizeColumnMode autoSizeMode = AutoSizeMode;
				// NotSet defers to the grid. A detached column falls back to None.
				if (autoSizeMode != DataGridViewAutoSizeColumnMode.NotSet)
				{
					return autoSizeMode;
				}

				if (DataGridView != null)
				{
					return (DataGridViewAutoSizeColumnMode)DataGridView.AutoSizeColumnsMode;
				}

				return DataGridViewAutoSizeColumnMode.None;
			}
		}

		/// <summary>
		/// Gets the sort mode of the column, inherited from the column or the DataGridView.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewColumnSortMode InheritedSortMode
		{
			get
			{
				DataGridViewColumnSortMode currentSortMode = SortMode;
				// NotSet defers to the grid's DefaultSortMode. A detached column falls back to
				// Automatic.
				if (currentSortMode != DataGridViewColumnSortMode.NotSet)
				{
					return currentSortMode;
				}

				if (DataGridView != null)
				{
					return DataGridView.DefaultSortMode;
				}

				return DataGridViewColumnSortMode.Automatic;
			}
		}

		/// <summary>
		/// Gets or sets the template used as a model for all the cells in a column.
		/// You can use the CellTemplate property to get or set the cell template for 
		/// the column. DataGridViewCell is the default cell template. If you change 
		/// the cell template, any cells that exist in the column and all new cells 
		/// created subsequently use the new cell template.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DataGridViewCell CellTemplate
		{
			get
			{
				return _cellTemplate;
			}

			set
			{
				_cellTemplate = value;
			}
		}

		/// <summary>
		/// Gets the class of the cell templates used by the column.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Type CellType
		{
			get { return CellTemplate?.GetType(); }
		}

		/// <summary>
		/// Gets or sets the shortcut menu for the column.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnContextMenuStripDescr")]
		public override ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		/// <summary>
		/// Gets or sets the initial width of the column's cells.
		/// </summary>
		[ResponsiveProperty]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnWidthDescr")]
		public int Width
		{
			get
			{
				return Size;
			}
			set
			{
				Size = value;
			}
		}

		/// <summary>
		/// Gets the default value of Width.
		/// </summary>
		protected internal override int DefaultSize
		{
			get { return 100; }
		}

		private bool ShouldSerializeWidth()
		{
			// Width is serialized only once it has been set explicitly, even when it equals the
			// default.
			return _size.HasValue;
		}

		internal override int Size
		{
			get
			{
				return _size.HasValue ? _size.Value : DefaultSize;
			}
			set
			{
				// Value should not be less than the minimum or more than the maximum column width
				var wdt = MinimumSize;
				// This also raises negative or zero widths to MinimumSize, so Size never drops
				// below the minimum.
				if (value < wdt)
				{
					value = wdt;
				}

				wdt = MaximumSize;
				if (wdt > 0 && value > wdt)
				{
					value = wdt;
				}

				// The width is clamped to the minimum and maximum first, and only then checked
				// against MAXSIZE. A value over the limit can therefore still be accepted when
				// MaximumSize is smaller. A MaximumSize of 0 or less means there is no upper
				// clamp.
				if (value > MAXSIZE)
				{
					throw new ArgumentOutOfRangeException("Width", SR.GetString("InvalidHighBoundArgumentEx", "Width", value, MAXSIZE));
				}

				// Comparing with the nullable field means the first explicit set always counts as
				// a change, even when it equals DefaultSize. For example, setting 100 from the
				// unset state stores 100, so ShouldSerializeWidth then returns true.
				if (_size != value)
				{
					_size = value;
					if (DataGridView != null)
					{
						DataGridView.OnBandSizeChanged(this);
					}

					Update("width");
				}
			}
		}

		/// <summary>
		/// Sets the width of the column to its default value.
		/// </summary>
		public void ResetWidth()
		{
			// Clearing the field brings back DefaultSize (100). This path skips OnBandSizeChanged
			// and only pushes "width" to the client.
			_size = null;
			Update("width");
		}

		/// <summary>
		/// Gets or sets the width, in pixels, that is the minimum the column can be adjusted to.
		/// </summary>
		[DefaultValue(10)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnMinimumWidthDescr")]
		public int MinimumWidth
		{
			get
			{
				return MinimumSize;
			}

			set
			{
				if (MinimumSize != value)
				{
					MinimumSize = value;
					// InheritedAutoSizeMode never returns NotSet in the code shown, so this update
					// always runs.
					if (InheritedAutoSizeMode != DataGridViewAutoSizeColumnMode.NotSet)
					{
						Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the width, in pixels, that is the maximum the column can be adjusted to.
		/// </summary>
		[DefaultValue(32000)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnMaximumWidthDescr")]
		public int MaximumWidth
		{
			get
			{
				return MaximumSize;
			}

			set
			{
				if (MaximumSize != value)
				{
					MaximumSize = value;
					if (InheritedAutoSizeMode != DataGridViewAutoSizeColumnMode.NotSet)
					{
						Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets the default value of MinimumWidth.
		/// </summary>
		protected internal override int DefaultMinimumSize
		{
			get { return 10; }
		}

		/// <summary>
		/// Gets or sets a value indicating how the column will be sorted.
		/// </summary>
		[DefaultValue(DataGridViewColumnSortMode.NotSet)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnSortModeDescr")]
		public virtual DataGridViewColumnSortMode SortMode
		{
			get
			{
				return this.GetProperty(_sortModeKey, DataGridViewColumnSortMode.NotSet);
			}

			set
			{
				if (this.SetProperty(_sortModeKey, value, DataGridViewColumnSortMode.NotSet))
				{
					if (DataGridView != null)
					{
						DataGridView.OnColumnSortModeChanged(this);
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the data source property or database column to which a column is bound.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("DataGridView_ColumnDataPropertyNameDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string DataPropertyName
		{
			get
			{
				return this.GetProperty(_dataPropertyNameKey, string.Empty);
			}

			set
			{
				// An empty string is stored as null, the default, which removes the entry. The
				// getter then returns string.Empty, so "" and null mean the same thing.
				if (value == string.Empty)
				{
					value = null;
				}

				if (this.SetProperty(_dataPropertyNameKey, value, /*defaultValue*/ null))
				{
					// Binding indices and converters depend on this name, so they are remapped
					// whenever it changes.
					MapToDataBoundFields();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the command property to bind the column 
		/// with a single parameter of EventArgs.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("DataGridView_ColumnCommandPropertyNameDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string CommandPropertyName
		{
			get
			{
				return this.GetProperty(_commandPropertyNameKey, string.Empty);
			}

			set
			{
				// As with DataPropertyName, "" and null are the same here, and a change remaps the
				// bound fields.
				if (value == string.Empty)
				{
					value = null;
				}

				if (this.SetProperty(_commandPropertyNameKey, value, /*defaultValue*/ null))
				{
					MapToDataBoundFields();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default cell style for a column.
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

		private bool ShouldSerializeDefaultCellStyle()
		{
			// A style object that exists but is empty is not serialized.
			return HasDefaultCellStyle && !DefaultCellStyle.IsEmpty;
		}

		private void ResetDefaultCellStyle()
		{
			base.DefaultCellStyle = null;
		}

		/// <summary>
		/// Gets or sets the cell style for the header cell of the column.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderStyleDescr")]
		public DataGridViewCellStyle HeaderStyle
		{
			get
			{
				return this.HeaderCell.Style;
			}

			set
			{
				this.HeaderCell.Style = value;
			}
		}

		private bool ShouldSerializeHeaderStyle()
		{
			// HasHeaderCell is checked first so that serialization never creates a header cell.
			return HasHeaderCell && this.HeaderCell.HasStyle && !this.HeaderCell.Style.IsEmpty;
		}

		private void ResetHeaderStyle()
		{
			this.HeaderCell.Style = null;
		}

		/// <summary>
		/// Gets or sets the type of the values in the cells of this column.
		/// </summary>
		[SRCategory("CatData")]
		[SRDescription("DataGridView_ValueTypeDescr")]
		[TypeConverter("Wisej.Design.ValueTypeConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		public virtual Type ValueType
		{
			get
			{
				return this.GetProperty<Type>(_valueTypeKey, default(Type));
			}

			set
			{
				this.SetProperty(_valueTypeKey, value);
			}
		}

		private bool ShouldSerializeValueType()
		{
			return this.HasProperty(_valueTypeKey);
		}

		private void ResetValueType()
		{
			this.SetProperty<Type>(_valueTypeKey, null);
		}

		/// <summary>
		/// Gets or sets the position of the column relative to the other columns in the DataGridView.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DisplayIndex
		{
			get
			{
				return DisplayIndexInternal;
			}

			set
			{
				if (DisplayIndexInternal != value)
				{
					// int.MaxValue is refused even for a detached column, because it could not be
					// shifted later when inserting.
					if (value == int.MaxValue)
					{
						throw new ArgumentOutOfRangeException("DisplayIndex", value, SR.GetString("DataGridViewColumn_DisplayIndexTooLarge", int.MaxValue));
					}

					if (DataGridView == null)
					{
						// A detached column may hold -1, which means no position has been assigned
						// yet.
						if (value < -1)
						{
							throw new ArgumentOutOfRangeException("DisplayIndex",
																  value,
																  SR.GetString("DataGridViewColumn_DisplayIndexTooNegative"));
						}
						DisplayIndexInternal = value;
					}
					else
					{
						// Once the column is attached, the value must fall within [0,
						// Columns.Count - 1].
						if (value < 0)
						{
							throw new ArgumentOutOfRangeException("DisplayIndex",
																  value,
																  SR.GetString("DataGridViewColumn_DisplayIndexNegative"));
						}
						if (value >= DataGridView.Columns.Count)
						{
							throw new ArgumentOutOfRangeException("DisplayIndex",
																  value,
																  SR.GetString("DataGridViewColumn_DisplayIndexExceedsColumnCount"));
						}
						// The value is stored before the grid is notified, so the grid sees the
						// new index when it reorders the other columns.
						DisplayIndexInternal = value;
						DataGridView.OnColumnDisplayIndexChanged(this, value);
					}

					Update();
				}
			}
		}

		internal int DisplayIndexInternal
		{
			get { return _displayIndex; }
			set { _displayIndex = value; }
		}

		/// <summary>
		/// Gets or sets the proportion of the total width of the cells in all auto-fill mode columns that this column will occupy.
		/// </summary>
		[DefaultValue(100f)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridViewColumn_FillWeightDescr")]
		public float FillWeight
		{
			get
			{
				return this.GetProperty(_fillWeightKey, 100f);
			}

			set
			{
				// The fill weight must be in (0, 65535]. For example, 0 or -1 and 70000 all throw.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("FillWeight", SR.GetString("InvalidLowBoundArgument", "FillWeight", value, 0));
				}
				if (value > ushort.MaxValue)
				{
					throw new ArgumentOutOfRangeException("FillWeight", SR.GetString("InvalidHighBoundArgumentEx", "FillWeight", value, (int)ushort.MaxValue));
				}
				// A call that sets the value to 100 again returns false from SetProperty, so no
				// update or grid notification happens.
				if (this.SetProperty(_fillWeightKey, value, 100f))
				{
					Update();
					if (DataGridView != null)
					{
						DataGridView.OnColumnFillWeightChanged(this);
					}
				}
			}
		}

		internal float FillWeightInternal
		{
			get
			{
				return this.GetProperty(_fillWeightKey, 100f);
			}

			// Skips the range checks and notifications. This is for internal adjustments that must
			// not cascade.
			set
			{
				this.SetProperty(_fillWeightKey, value, 100f);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is frozen.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory("CatLayout")]
		[SRDescription("DataGridView_ColumnFrozenDescr")]
		public override bool Frozen
		{
			get { return base.Frozen; }
			set
			{
				if (base.Frozen != value)
				{
					base.Frozen = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Selected
		{
			get
			{
				return base.Selected;
			}

			set
			{
				if (Selected != value)
				{
					base.Selected = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the header cell of the column.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewColumnHeaderCell HeaderCell
		{
			get
			{
				return (DataGridViewColumnHeaderCell)HeaderCellCore;
			}

			set
			{
				HeaderCellCore = value;
			}
		}

		/// <summary>
		/// Gets or sets a text displayed in a column's header cell when text is not provided to the cells in the column.
		/// </summary>
		[ResponsiveProperty]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderTextDescr")]
		public string HeaderText
		{
			get
			{
				// Without a header cell the column name is shown, so reading this never creates a
				// header cell.
				if (!HasHeaderCell)
				{
					return Name;
				}
				return HeaderCell.Value as string ?? string.Empty;
			}

			set
			{
				value = value ?? string.Empty;
				// Accessing HeaderCell here may create the header cell, after which
				// ShouldSerializeHeaderText is true, even for an empty string.
				HeaderCell.Value = value;
			}
		}

		private bool ShouldSerializeHeaderText()
		{
			// Header text is serialized whenever a header cell exists, even when its value is
			// empty.
			return HasHeaderCell;
		}

		private void ResetHeaderText()
		{
			if (HasHeaderCell)
			{
				// A missing header cell is left missing. An existing one has its value cleared, so
				// HeaderText then returns string.Empty rather than Name.
				HeaderCell.Value = null;
			}
		}

		/// <summary>
		/// Determines whether the column is bound to a database column.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataBound
		{
			get { return state[STATE_ISDATABOUND]; }
			internal set
			{
				state[STATE_ISDATABOUND] = value;
			}
		}

		internal int BoundColumnIndex
		{
			get { return this.GetProperty(_boundColumnIndexKey, -1); }
			set
			{
				this.SetProperty(_boundColumnIndexKey, value, -1);
			}
		}

		internal int BoundCommandIndex
		{
			get { return this.GetProperty(_boundCommandIndexKey, -1); }
			set
			{
				this.SetProperty(_boundCommandIndexKey, value, -1);
			}
		}

		/// <summary>
		/// Gets the ImagePropertySettings object of the column.
		/// </summary>
		internal virtual ImagePropertySettings ImageSettings
		{
			get
			{
				// The settings object is created on first access only. The getters read the field
				// directly so that reading an image does not allocate one.
				if (_imageSettings == null)
				{
					_imageSettings = new ImagePropertySettings(this);
				}

				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the image displayed in a column's header cell when no image is provided to the cells in the column.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderImageDescr")]
		public virtual Image HeaderImage
		{
			get
			{
				if (_imageSettings != null)
				{
					return _imageSettings.Image;
				}

				return null;
			}

			set
			{
				ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the image source (Uri, Url, File or Resource) of an
		/// image displayed on a column's header cell. 
		/// The column header cell might override the image specified by the column. 
		/// Use HeaderImage instead.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnHeaderImageSourceDescr")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string HeaderImageSource
		{
			get
			{
				if (_imageSettings != null)
				{
					return _imageSettings.ImageSource;
				}

				return null;
			}

			set
			{
				ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeHeaderImage()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetHeaderImage()
		{
			_imageSettings?.ResetImage();
		}

		private bool ShouldSerializeHeaderImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetHeaderImageSource()
		{
			_imageSettings?.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can edit the cells of the column.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnReadOnlyDescr")]
		public override bool ReadOnly
		{
			get
			{
				// Outside the designer the base value is used. On the design surface only the
				// column's own ReadOnly flag is read, so the grid's setting does not show through.
				if (Site == null || !Site.DesignMode)
				{
					return base.ReadOnly;
				}
				else
				{
					// we are on the design surface
					return State.HasFlag(DataGridViewElementStates.ReadOnly);
				}
			}
			set
			{
				if (base.ReadOnly != value)
				{
					// A bound column can only become editable when the data connection reports
					// that its field is writable. Setting it to true (read-only) is never refused.
					if (!value && IsDataBound && DataGridView != null && DataGridView.DataConnection != null && BoundColumnIndex != -1 && DataGridView.DataConnection.DataFieldIsReadOnly(BoundColumnIndex))
					{
						throw new InvalidOperationException(SR.GetString("DataGridView_ColumnBoundToAReadOnlyFieldMustRemainReadOnly"));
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
		public override DataGridViewTriState Resizable
		{
			get
			{
				return base.Resizable;
			}
			set
			{
				if (base.Resizable != value)
				{
					base.Resizable = value;
					Update();
				}
			}
		}

		private bool ShouldSerializeResizable()
		{
			return StateInternal.HasFlag(DataGridViewElementStates.ResizableSet);
		}

		private void ResetResizable()
		{
			// Both flags are cleared, so the column goes back to inheriting the grid's resize
			// rule.
			StateInternal &= ~DataGridViewElementStates.ResizableSet;
			StateInternal &= ~DataGridViewElementStates.Resizable;
		}

		/// <summary>
		/// Determines whether the user can change the display position of the Wisej.Web.DataGridViewColumn by dragging it.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnMovableDescr")]
		public virtual DataGridViewTriState Movable
		{
			get
			{
				// Movable is explicitly set only when STATE_MOVABLESET is on. Otherwise the value
				// follows the grid's AllowUserToOrderColumns, and stays NotSet while the column is
				// detached.
				if (state[STATE_MOVABLESET])
				{
					if (!state[STATE_MOVABLE])
					{
						return DataGridViewTriState.False;
					}
					else
					{
						return DataGridViewTriState.True;
					}
				}
				else
				{
					if (DataGridView != null)
					{
						if (!DataGridView.AllowUserToOrderColumns)
						{
							return DataGridViewTriState.False;
						}
						else
						{
							return DataGridViewTriState.True;
						}
					}
					return DataGridViewTriState.NotSet;
				}
			}
			set
			{
				switch (value)
				{
					case DataGridViewTriState.NotSet:
						if (state[STATE_MOVABLESET])
						{
							state[STATE_MOVABLESET] = false;
							Update();
						}
						break;

					case DataGridViewTriState.True:
						// The value is written when either bit differs, so going from NotSet to
						// True always marks it as explicitly set, even if STATE_MOVABLE was
						// already on.
						if (!state[STATE_MOVABLE] || !state[STATE_MOVABLESET])
						{
							state[STATE_MOVABLE] = true;
							state[STATE_MOVABLESET] = true;
							Update();
						}
						break;

					case DataGridViewTriState.False:
						if (state[STATE_MOVABLE] || !state[STATE_MOVABLESET])
						{
							state[STATE_MOVABLE] = false;
							state[STATE_MOVABLESET] = true;
							Update();
						}
						break;
				}
			}
		}

		private bool ShouldSerializeMovable()
		{
			return state[STATE_MOVABLESET];
		}

		private void ResetMovable()
		{
			// STATE_MOVABLE is left as it is. Without STATE_MOVABLESET it is ignored by the
			// getter.
			state[STATE_MOVABLESET] = false;
			Update();
		}

		/// <summary>
		/// Gets a value indicating whether the user can sort the Wisej.Web.DataGridViewColumn by clicking its header cell.
		/// </summary>
		[Browsable(false)]
		protected virtual bool Sortable
		{
			get
			{
				DataGridView dgv = DataGridView;
				DataGridViewColumnSortMode sortMode = InheritedSortMode;
				// Automatic sorting needs a grid. When the grid has a DataSource, this column must
				// also be bound to it.
				return dgv != null &&
							sortMode == DataGridViewColumnSortMode.Automatic &&
							(dgv.DataSource == null || IsDataBound);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the column is visible.
		/// </summary>
		[DefaultValue(true)]
		[ResponsiveProperty]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnVisibleDescr")]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value)
				{
					base.Visible = value;
					// Only the "visible" member is pushed. VisibleInternal changes the same base
					// value with no update.
					Update("visible");
				}
			}
		}

		/// <summary>
		/// This internal method has been added so we can internally change the 
		/// visibility without raising the Visible change event. We need to do this when
		/// responsive web parts hide the column down the line.
		/// </summary>
		internal bool VisibleInternal
		{
			get { return base.Visible; }
			set
			{
				// Nothing is pushed to the client here, so callers must update the client
				// themselves.
				base.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets the text displayed when the mouse pointer rests on a column header.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnToolTipTextDescr")]
		public string ToolTipText
		{
			get
			{
				if (!HasHeaderCell)
				{
					return string.Empty;
				}
				return HeaderCell.ToolTipText;
			}
			set
			{
				// Clearing the tooltip on a column with no header cell is a no-op, so no header
				// cell is created just to store nothing.
				if (string.IsNullOrEmpty(value) && !HasHeaderCell)
				{
					return;
				}

				if (ToolTipText != value)
				{
					HeaderCell.ToolTipText = value;
					Update();
				}
			}
		}

		internal TypeConverter BoundColumnConverter
		{
			get { return this.GetProperty<TypeConverter>(_boundColumnConverterKey, default(TypeConverter)); }
			set
			{
				this.SetProperty(_boundColumnConverterKey, value, null);
			}
		}

		internal TypeConverter BoundCommandConverter
		{
			get { return this.GetProperty<TypeConverter>(_boundCommndConverterKey, default(TypeConverter)); }
			set
			{
				this.SetProperty(_boundCommndConverterKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets a custom child control to host in the DataGridView cells.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Editor
		{
			get { return EditorInternal; }
			set
			{
				if (EditorInternal != value)
				{
					// EditorInternal clears HasCustomEditor, so this flag must be set after it. It
					// is true only when the editor was assigned through this public setter.
					EditorInternal = value;
					HasCustomEditor = value != null;
				}
			}
		}

		internal Control EditorInternal
		{
			get { return this.GetProperty<Control>(_editorKey, default(Control)); }
			set
			{
				// remove the old editor
				var editor = this.EditorInternal;
				if (editor != value)
				{
					if (editor != null)
					{
						// Detaches the old editor and clears its Embedded style before the new one
						// is registered, so the old control is no longer hosted by the grid.
						editor.Parent = null;
						editor.SetStyle(ControlStyles.Embedded, false);
					}

					if (value == null)
					{
						this.RemoveProperty(_editorKey);
					}
					else
					{
						// Embedded is set and the control created before it is parented and
						// stored, so it already exists when it is attached to the grid.
						value.SetStyle(ControlStyles.Embedded, true);
						value.CreateControl();
						// The grid is only a placeholder parent until the editor is hosted in a
						// cell. When the column is detached this is null.
						value.Parent = this.DataGridView; // temporary parent.
						this.SetProperty(_editorKey, value);
					}

					// update the template for future cells.
					Update();
				}

				// This runs on every assignment, including one with the same editor, so it always
				// clears the flag. The public Editor setter sets the flag again only after calling
				// this, so that order must be kept.
				HasCustomEditor = false;
			}
		}

		/// <summary>
		/// Determines whether the column has a custom Editor.
		/// </summary>
		internal bool HasCustomEditor
		{
			get { return state[STATE_CUSTOMEDITOR]; }
			set { state[STATE_CUSTOMEDITOR] = value; }
		}

		/// <summary>
		/// Determines whether the column has an Editor.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private bool HasEditor
		{
			get { return this.HasProperty(_editorKey); }
		}

		/// <summary>
		/// Gets or Sets a value indicating wether the column should be shown
		/// or hidden in the menu created automatically for responsive web sites.
		/// 
		/// <para>The menu is only created when the HTTP UserAgent is a mobile device.</para>
		/// </summary>
		[ResponsiveProperty]
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_ColumnShowInVisibilityMenuDescr")]
		public bool ShowInVisibilityMenu
		{
			get { return state[STATE_SHOWINVISMENU]; }
			set
			{
				if (ShowInVisibilityMenu != value)
				{
					state[STATE_SHOWINVISMENU] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the client-side cell renderer for this column.
		/// 
		/// Setting the cell renderer from the cell template changes the 
		/// renderer for all cells part of this column, including existing cells.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string CellRenderer
		{
			get
			{
				// When no renderer has been set on the column, the template cell's renderer is
				// used. This is null when there is no template.
				return this.GetProperty(_cellRendererKey, () => { return _cellTemplate?.CellRenderer; });
			}
			set
			{
				// "" is stored as null.
				if (value == "")
					value = null;

				this.SetProperty(_cellRendererKey, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not the column cells are painted on the client.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ColumnUserPaintDescr")]
		public bool UserPaint
		{
			get { return state[STATE_USERPAINT]; }
			set
			{
				if (UserPaint != value)
				{
					state[STATE_USERPAINT] = value;
					// Painting mode changes how every cell is sent to the client, so the grid
					// reloads its data instead of just updating the column.
					DataGridView?.ClientReloadData();
				}
			}
		}

		#endregion
	}
}
