using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using Wisej.Base;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Specialized <seealso cref="DataGridViewColumn"/> that hosts instances of 
	/// <seealso cref="DataGridViewComboBoxCell"/> as its cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "ComboBox.bmp")]
	public class DataGridViewComboBoxColumn : DataGridViewColumn
	{
		/// <summary>
		/// Initializes a new <seealso cref="DataGridViewComboBoxColumn"/> instance.
		/// </summary>
		public DataGridViewComboBoxColumn() : this(new DataGridViewComboBoxCell()) { }

		/// <summary>
		/// Initializes a new <seealso cref="DataGridViewComboBoxColumn"/> instance with the given cell template.
		/// </summary>
		/// <param name="cellTemplate">The template to use.</param>
		public DataGridViewComboBoxColumn(DataGridViewComboBoxCell cellTemplate) : base(cellTemplate) { }

		/// <summary>
		/// Gets or sets the <see cref="Type"/> of the value that the column contains.
		/// </summary>
		public override Type ValueType
		{
			get
			{
				// The value type follows the data source: the ValueMember property's type first,
				// then the DisplayMember property's type, then any explicitly set type, and
				// finally object, so the column is never left without a type.
				return (
						this.ValueMemberProperty?.PropertyType ??
						this.DisplayMemberProperty?.PropertyType ??
						base.ValueType ?? typeof(object)
					);
			}
			set
			{
				// Only the fallback type is stored; while a ValueMember or DisplayMember property
				// is resolved, the getter still reports that property's type instead.
				base.ValueType = value;
			}
		}

		/// <summary>
		/// Track the Items_CollectionChanged event handler to support editor-only changes to the contents of the Items collection.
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
				// A combo box column cannot run without a template, because every property of this
				// column reads and writes through it.
				if (value == null)
				{
					throw new InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}
				if (!(value is DataGridViewComboBoxCell))
				{
					throw new InvalidCastException(SR.GetString(SR.DataGridViewTypeColumn_WrongCellTemplateType,
																"Wisej.Web.DataGridViewComboBoxCell"));
				}
				// The handler is moved from the old template to the new one so that a replaced
				// template stops forwarding item changes and the event is never attached twice.
				var oldTemplate = this.ComboBoxCellTemplate;
				if (oldTemplate != null)
				{
					oldTemplate.ItemsCollectionChanged -= Items_CollectionChanged;
				}
				base.CellTemplate = value;
				// Re-reads the template through the base property so the handler attaches to the
				// cell that was actually stored.
				ComboBoxCellTemplate.ItemsCollectionChanged += Items_CollectionChanged;
			}
		}

		/// <summary>
		/// Forwards item changes only to the cell that is being edited in this column, so an open
		/// editor can refresh its list; cells in other columns, or cells not in edit mode, are left
		/// alone.
		/// </summary>
		private void Items_CollectionChanged(object sender, EventArgs e)
		{
			if (this.DataGridView != null && this.DataGridView.IsCurrentCellInEditMode)
			{
				// CurrentCellAddress.X is the column index of the current cell, so this is true
				// only when the edited cell belongs to this column.
				if (this.DataGridView.CurrentCellAddress.X == this.Index)
				{
					// The cast yields null if the current cell is of another type, and the
					// null-conditional call then does nothing.
					var cell = this.DataGridView.CurrentCell as DataGridViewComboBoxCell;
					cell?.RaiseItemsCollectionChanged();
				}
			}
		}

		private DataGridViewComboBoxCell ComboBoxCellTemplate
		{
			get
			{
				// The cast cannot fail, because the CellTemplate setter accepts only
				// DataGridViewComboBoxCell instances.
				return (DataGridViewComboBoxCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how automatic completion operates for this column.
		/// </summary> 
		[DefaultValue(AutoCompleteMode.None), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnAutoCompleteModeDescr))]
		public AutoCompleteMode AutoCompleteMode
		{
			get
			{
				return this.ComboBoxCellTemplate.AutoCompleteMode;
			}
			set
			{
				this.ComboBoxCellTemplate.AutoCompleteMode = value;
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the style of the combo box used in this column.
		/// </summary>
		[DefaultValue(ComboBoxStyle.DropDown), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnDropDownStyleDescr))]
		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return this.ComboBoxCellTemplate.DropDownStyle;
			}
			set
			{
				this.ComboBoxCellTemplate.DropDownStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the combo box is in virtual scroll mode.
		/// </summary>
		[DefaultValue(false), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnVirtualScrollDescr))]
		public bool VirtualScroll
		{
			get
			{
				return this.ComboBoxCellTemplate.VirtualScroll;
			}
			set
			{
				this.ComboBoxCellTemplate.VirtualScroll = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the combo box is in lazy loading mode.
		/// </summary>
		[DefaultValue(false), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxLazyLoadingDescr))]
		public bool LazyLoading
		{
			get
			{
				return this.ComboBoxCellTemplate.LazyLoading;
			}
			set
			{
				this.ComboBoxCellTemplate.LazyLoading = value;
			}
		}

		/// <summary>
		/// Enables or disable the incremental search while typing on the keyboard.
		/// </summary>
		[DefaultValue(true), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxIncrementalSelectionDescr))]
		public bool IncrementalSelection
		{
			get
			{
				return this.ComboBoxCellTemplate.IncrementalSelection;
			}
			set
			{
				this.ComboBoxCellTemplate.IncrementalSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the items collection is sorted.
		/// </summary>
		[DefaultValue(false), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnSortedDescr))]
		public virtual bool Sorted
		{
			get
			{
				return this.ComboBoxCellTemplate.Sorted;
			}
			set
			{
				this.ComboBoxCellTemplate.Sorted = value;
			}
		}

		/// <summary>
		/// Gets or sets the source for listing items.
		/// </summary>
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null), RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnDataSourceDescr))]
		[Editor("Wisej.Design.DataSourceListEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public object DataSource
		{
			get
			{
				return this.ComboBoxCellTemplate.DataSource;
			}
			set
			{
				this.ComboBoxCellTemplate.DataSource = value;
			}
		}

		/// <summary>
		/// Exposes the template's currency manager for the data source, for use inside the
		/// framework only.
		/// </summary>
		internal CurrencyManager DataManager
		{
			get
			{
				return this.ComboBoxCellTemplate.DataManager;
			}
		}
		/// <summary>
		/// Gets or sets the property or column to be used for determining the display text for items in the editing combo box.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnValueMemberDescr))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string ValueMember
		{
			get
			{
				return this.ComboBoxCellTemplate.ValueMember;
			}
			set
			{
				this.ComboBoxCellTemplate.ValueMember = value;
			}
		}

		/// <summary>
		/// These member properties are read by ValueType to infer the column type from the bound
		/// data.
		/// </summary>
		internal PropertyDescriptor ValueMemberProperty
		{
			get
			{
				return this.ComboBoxCellTemplate.ValueMemberProperty;
			}
			set
			{
				this.ComboBoxCellTemplate.ValueMemberProperty = value;
			}
		}

		/// <summary>
		/// Gets or sets the column to use for the visual display for items in the editing combo box.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnDisplayMemberDescr))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string DisplayMember
		{
			get
			{
				return this.ComboBoxCellTemplate.DisplayMember;
			}
			set
			{
				this.ComboBoxCellTemplate.DisplayMember = value;
			}
		}

		internal PropertyDescriptor DisplayMemberProperty
		{
			get
			{
				return this.ComboBoxCellTemplate.DisplayMemberProperty;
			}
			set
			{
				this.ComboBoxCellTemplate.DisplayMemberProperty = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the column to use when obtaining the Image file.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnIconMemberDescr))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string IconMember
		{
			get
			{
				return this.ComboBoxCellTemplate.IconMember;
			}
			set
			{
				this.ComboBoxCellTemplate.IconMember = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type into the text box area of the <see cref="ComboBox"/>.
		/// </summary>
		[DefaultValue(0), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnMaxInputLengthDescr))]
		public int MaxInputLength
		{
			get
			{
				return this.ComboBoxCellTemplate.MaxInputLength;
			}
			set
			{
				this.ComboBoxCellTemplate.MaxInputLength = value;
			}
		}

		/// <summary>
		/// Gets or sets which case should the text be converted to, as it is entered by the user.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal), SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_TextBoxColumnCharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			get
			{
				return this.ComboBoxCellTemplate.CharacterCasing;
			}
			set
			{
				this.ComboBoxCellTemplate.CharacterCasing = value;
			}
		}

		/// <summary>
		/// Gets the collection of items contained in the <see cref="DataGridViewComboBoxCell"/>.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.DataGridView_ComboBoxColumnItemsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public DataGridViewComboBoxCell.ObjectCollection Items
		{
			get
			{
				return this.ComboBoxCellTemplate.Items;
			}
		}

		/// <summary>
		/// Gets or sets the watermark text that will be displayed inside of the <see cref="DataGridViewComboBoxCell"/> at runtime.
		/// </summary>
		[Browsable(true), DefaultValue(null), Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance)), SRDescription(nameof(SR.DataGridView_ComboBoxColumnWatermarkDescr))]
		public string Watermark
		{
			get => this.ComboBoxCellTemplate.Watermark;
			set => this.ComboBoxCellTemplate.Watermark = value;
		}

		/// <summary>
		/// Gets the collection of Tools shown in the dropdown button or at the bottom of the cell.
		/// </summary>
		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools => this.ComboBoxCellTemplate.Tools;
		/// <summary>
		/// Lets callers check for tools without going through Tools, which may create the
		/// collection on access.
		/// </summary>
		internal bool HasTools => this.ComboBoxCellTemplate.HasTools;

		/// <summary>
		/// The template is not a row cell, so it is not attached to the grid automatically; it is
		/// attached here so template-level data binding can resolve against the grid.
		/// </summary>
		protected override void OnDataGridViewChanged()
		{
			base.OnDataGridViewChanged();

			// The base handler runs first, so DataGridView already holds the new grid, or null
			// after removal.
			this.CellTemplate.DataGridView = this.DataGridView;
		}
	}
}
