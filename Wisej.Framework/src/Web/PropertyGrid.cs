using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays the properties of an object and lets the user edit them.
	/// </summary>
	/// <remarks>
	/// The properties are shown in an inner <see cref="DataGridView"/>: column 0 holds the names,
	/// column 1 the values, converted to and from text with each property's <see cref="TypeConverter"/>.
	/// With a categorized <see cref="PropertySort"/> each category gets a heading row before its
	/// properties.
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultProperty("SelectedObject")]
	[DefaultEvent("PropertyValueChanged")]
	[ApiCategory("Lists & Grids/PropertyGrid")]
	public partial class PropertyGrid : Control, IWisejControl
	{
		#region Nested Types

		/// <summary>
		/// Base of the rows of the grid: each row displays a <see cref="Web.GridItem"/>.
		/// </summary>
		internal class PropertyGridDataRow : DataGridViewRow
		{
			internal GridItem GridItem { get; set; }
		}

		internal partial class PropertyGridCategoryRow
		{
			internal PropertyGridCategoryRow(GridItem item) : this()
			{
				this.GridItem = item;
				item.Row = this;
				this.ReadOnly = true;
			}
		}

		internal partial class PropertyGridValueRow
		{
			internal PropertyGridValueRow(GridItem item) : this()
			{
				this.GridItem = item;
				item.Row = this;
			}
		}

		internal partial class PropertyGridDataGrid
		{
			internal PropertyGridDataGrid(PropertyGrid owner) : this()
			{
				this.Name = "PropertyGridView";
				this.Dock = DockStyle.Fill;
				this.ColumnHeadersVisible = false;
				this.RowHeadersVisible = false;
				this.AllowUserToAddRows = false;
				this.AllowUserToDeleteRows = false;
				this.MultiSelect = false;
				this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

				this.Columns.Add(new PropertyGridNameColumn() { CellTemplate = new DataGridViewTextBoxCell(), ReadOnly = true });
				this.Columns.Add(new PropertyGridValueColumn() { CellTemplate = new PropertyGridValueCell() });
			}
		}

		/// <summary>
		/// The value of the cell is the value of the property of its row; it is converted with the
		/// property's converter.
		/// </summary>
		internal partial class PropertyGridValueCell
		{
			private GridItem Item => (this.OwningRow as PropertyGridDataRow)?.GridItem;

			protected override object GetValue()
			{
				return this.Item?.Value;
			}

			public override Type ValueType
			{
				get { return this.Item?.PropertyDescriptor?.PropertyType ?? typeof(object); }
			}

			protected override TypeConverter ValueTypeConverter
			{
				get { return this.Item?.PropertyDescriptor?.Converter ?? base.ValueTypeConverter; }
			}

			public override DataGridViewCell Clone()
			{
				return new PropertyGridValueCell();
			}
		}

		#endregion

		#region Fields

		private PropertyGridDataGrid _grid;
		private object _selectedObject;
		private PropertySort _propertySort = PropertySort.CategorizedAlphabetical;
		private GridItem _selectedGridItem;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyGrid"/> class.
		/// </summary>
		public PropertyGrid()
		{
			this._grid = new PropertyGridDataGrid(this);
			this._grid.CellFormatting += this.Grid_CellFormatting;
			this._grid.CellValueChanged += this.Grid_CellValueChanged;
			this._grid.CellBeginEdit += this.Grid_CellBeginEdit;
			this._grid.CellEndEdit += this.Grid_CellEndEdit;
			this._grid.CurrentCellChanged += this.Grid_CurrentCellChanged;
			this._grid.DataError += this.Grid_DataError;

			this.Controls.Add(this._grid);
		}

		#endregion

		#region Events

		[SRCategory(nameof(SR.CatPropertyChanged))]
		public event PropertyValueChangedEventHandler PropertyValueChanged
		{
			add { AddHandler(nameof(PropertyValueChanged), value); }
			remove { RemoveHandler(nameof(PropertyValueChanged), value); }
		}

		[SRCategory(nameof(SR.CatPropertyChanged))]
		public event PropertyValueDataErrorEventHandler PropertyValueDataError
		{
			add { AddHandler(nameof(PropertyValueDataError), value); }
			remove { RemoveHandler(nameof(PropertyValueDataError), value); }
		}

		[SRCategory(nameof(SR.CatDisplay))]
		public event PropertyValueFormattingEventHandler PropertyValueFormatting
		{
			add { AddHandler(nameof(PropertyValueFormatting), value); }
			remove { RemoveHandler(nameof(PropertyValueFormatting), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event SelectedGridItemChangedEventHandler SelectedGridItemChanged
		{
			add { AddHandler(nameof(SelectedGridItemChanged), value); }
			remove { RemoveHandler(nameof(SelectedGridItemChanged), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event SelectedGridItemBeginEditEventHandler SelectedGridItemBeginEdit
		{
			add { AddHandler(nameof(SelectedGridItemBeginEdit), value); }
			remove { RemoveHandler(nameof(SelectedGridItemBeginEdit), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event SelectedGridItemEndEditEventHandler SelectedGridItemEndEdit
		{
			add { AddHandler(nameof(SelectedGridItemEndEdit), value); }
			remove { RemoveHandler(nameof(SelectedGridItemEndEdit), value); }
		}

		protected virtual void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			(Events[nameof(PropertyValueChanged)] as PropertyValueChangedEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnPropertyValueDataError(PropertyValueDataErrorEventArgs e)
		{
			(Events[nameof(PropertyValueDataError)] as PropertyValueDataErrorEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnPropertyValueFormatting(PropertyValueFormattingEventArgs e)
		{
			(Events[nameof(PropertyValueFormatting)] as PropertyValueFormattingEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
		{
			(Events[nameof(SelectedGridItemChanged)] as SelectedGridItemChangedEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSelectedGridItemBeginEdit(SelectedGridItemBeginEditEventArgs e)
		{
			(Events[nameof(SelectedGridItemBeginEdit)] as SelectedGridItemBeginEditEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSelectedGridItemEndEdit(SelectedGridItemEndEditEventArgs e)
		{
			(Events[nameof(SelectedGridItemEndEdit)] as SelectedGridItemEndEditEventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the object whose properties the grid displays.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		public object SelectedObject
		{
			get { return this._selectedObject; }
			set
			{
				if (this._selectedObject != value)
				{
					this._selectedObject = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets how the properties are ordered and whether they are grouped by category.
		/// </summary>
		[DefaultValue(PropertySort.CategorizedAlphabetical)]
		[SRCategory(nameof(SR.CatAppearance))]
		public PropertySort PropertySort
		{
			get { return this._propertySort; }
			set
			{
				if (this._propertySort != value)
				{
					this._propertySort = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected item; setting it moves the current cell to the item's value.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridItem SelectedGridItem
		{
			get { return this._selectedGridItem; }
			set
			{
				if (value != null && (value.Row == null || value.Row.DataGridView != this._grid))
					throw new ArgumentException(SR.GetString("InvalidArgument", "SelectedGridItem", value.Label), nameof(value));

				if (value == null)
					this._grid.CurrentCell = null;
				else
					this._grid.CurrentCell = value.Row.Cells[1];

				// the grid does not raise CurrentCellChanged for a cell that is already current.
				SetSelectedGridItem(value);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds the rows from the properties of <see cref="SelectedObject"/>.
		/// </summary>
		private void RefreshItems()
		{
			var previous = this._selectedGridItem;
			this._selectedGridItem = null;
			this._grid.Rows.Clear();

			var component = this._selectedObject;
			if (component != null)
			{
				var properties = TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes })
					.Cast<PropertyDescriptor>();

				if (this._propertySort == PropertySort.Alphabetical || this._propertySort == PropertySort.CategorizedAlphabetical)
					properties = properties.OrderBy(p => p.DisplayName, StringComparer.CurrentCulture);

				if (this._propertySort == PropertySort.Categorized || this._propertySort == PropertySort.CategorizedAlphabetical)
				{
					// categories keep the order in which they first appear, sorted by name when alphabetical.
					var groups = properties.GroupBy(p => p.Category ?? string.Empty);
					if (this._propertySort == PropertySort.CategorizedAlphabetical)
						groups = groups.OrderBy(g => g.Key, StringComparer.CurrentCulture);

					foreach (var group in groups)
					{
						var category = new GridItem(this, null, group.Key, component, null);
						AddRow(new PropertyGridCategoryRow(category), category.Label);

						foreach (var property in group)
							AddRow(new PropertyGridValueRow(new GridItem(this, category, property.DisplayName, component, property)), property.DisplayName);
					}
				}
				else
				{
					foreach (var property in properties)
						AddRow(new PropertyGridValueRow(new GridItem(this, null, property.DisplayName, component, property)), property.DisplayName);
				}
			}

			if (previous != null)
				OnSelectedGridItemChanged(new SelectedGridItemChangedEventArgs(previous, null));
		}

		private void AddRow(PropertyGridDataRow row, string label)
		{
			this._grid.Rows.Add(row);
			row.Cells[0].Value = label;

			var descriptor = row.GridItem.PropertyDescriptor;
			if (descriptor == null || descriptor.IsReadOnly)
				row.Cells[1].ReadOnly = true;
		}

		/// <summary>
		/// Returns the row of the grid at the index as a property grid row, or null.
		/// </summary>
		private PropertyGridDataRow GetRow(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= this._grid.Rows.Count)
				return null;

			return this._grid.Rows[rowIndex] as PropertyGridDataRow;
		}

		private void SetSelectedGridItem(GridItem item)
		{
			var previous = this._selectedGridItem;
			if (previous != item)
			{
				this._selectedGridItem = item;
				OnSelectedGridItemChanged(new SelectedGridItemChangedEventArgs(previous, item));
			}
		}

		/// <summary>
		/// Assigns the value to the property of the item. A failure raises <see cref="PropertyValueDataError"/>;
		/// the exception is thrown again unless a handler sets Cancel.
		/// </summary>
		internal void SetItemValue(GridItem item, object value)
		{
			var descriptor = item.PropertyDescriptor;
			if (descriptor == null || descriptor.IsReadOnly)
				return;

			var oldValue = item.Value;
			try
			{
				descriptor.SetValue(item.Component, value);
			}
			catch (Exception ex)
			{
				var error = new PropertyValueDataErrorEventArgs(item, ex.InnerException ?? ex);
				OnPropertyValueDataError(error);
				RefreshValues();
				if (!error.Cancel)
					throw;

				return;
			}

			OnPropertyValueChanged(new PropertyValueChangedEventArgs(item, oldValue));

			// other properties may depend on the one that changed.
			RefreshValues();
		}

		/// <summary>
		/// Sends the current values of all the properties to the client again.
		/// </summary>
		private void RefreshValues()
		{
			foreach (DataGridViewRow row in this._grid.Rows)
				row.Update();
		}

		#endregion

		#region Grid event handlers

		private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			var row = GetRow(e.RowIndex);
			if (row == null || e.ColumnIndex < 0)
				return;

			var args = new PropertyValueFormattingEventArgs(row.Cells[e.ColumnIndex], e.Value, e.DesiredType, e.CellStyle);
			OnPropertyValueFormatting(args);

			if (args.FormattingApplied)
			{
				e.Value = args.Value;
				e.FormattingApplied = true;
			}

			if (args.CellStyleInternal != null)
				e.CellStyle = args.CellStyleInternal;
		}

		private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			var row = GetRow(e.RowIndex);
			var cell = row?.Cells[e.ColumnIndex] as PropertyGridValueCell;
			if (cell == null)
				return;

			// the edited value is held by the cell only until it is assigned to the property.
			var value = cell.ValueInternal;
			cell.ValueInternal = null;
			SetItemValue(row.GridItem, value);
		}

		private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			var cell = GetRow(e.RowIndex)?.Cells[e.ColumnIndex] as PropertyGridValueCell;
			if (cell == null || !(cell.OwningRow is PropertyGridValueRow))
			{
				e.Cancel = true;
				return;
			}

			var args = new SelectedGridItemBeginEditEventArgs(cell);
			OnSelectedGridItemBeginEdit(args);
			e.Cancel = args.Cancel;
		}

		private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			var cell = GetRow(e.RowIndex)?.Cells[e.ColumnIndex] as PropertyGridValueCell;
			if (cell == null || !(cell.OwningRow is PropertyGridValueRow))
				return;

			OnSelectedGridItemEndEdit(new SelectedGridItemEndEditEventArgs(cell));
		}

		private void Grid_CurrentCellChanged(object sender, EventArgs e)
		{
			var cell = this._grid.CurrentCell;
			SetSelectedGridItem(cell == null ? null : GetRow(cell.RowIndex)?.GridItem);
		}

		/// <summary>
		/// A text that the property's converter cannot read is reported as a <see cref="PropertyValueDataError"/>.
		/// </summary>
		private void Grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			var row = GetRow(e.RowIndex);
			if (row == null)
				return;

			var error = new PropertyValueDataErrorEventArgs(row.GridItem, e.Exception);
			OnPropertyValueDataError(error);
			e.ThrowException = !error.Cancel;
			row.Update();
		}

		#endregion

		#region Web

		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "propertygrid";

		#endregion
	}
}
