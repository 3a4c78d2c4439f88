using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;

using Wisej.Core;
using Wisej.Base;
using Wisej.Web;


namespace Wisej.Web
{
	/// <summary>
	/// Implements a ComboBox cell for the <see cref="DataGridView"/> control.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewComboBoxCell
		: DataGridViewCell
	{
		private static int _itemsKey = PropertyStore.NewKey;
		private static int _autoCompleteModeKey = PropertyStore.NewKey;
		private static int _maxInputKey = PropertyStore.NewKey;
		private static int _characterCasingKey = PropertyStore.NewKey;
		private static int _dropDownStyleKey = PropertyStore.NewKey;
		private static int _virtualScrollKey = PropertyStore.NewKey;
		private static int _lazyLoadingKey = PropertyStore.NewKey;
		private static int _incrementalSelectionKey = PropertyStore.NewKey;
		private static int _sortedKey = PropertyStore.NewKey;
		private static int _watermarkKey = PropertyStore.NewKey;
		private static int _toolsKey = PropertyStore.NewKey;
		// data source properties:
		private static int _dataSourceKey = PropertyStore.NewKey;
		private static int _dataManagerKey = PropertyStore.NewKey;
		private static int _valueMemberKey = PropertyStore.NewKey;
		private static int _valueMemberPropertyKey = PropertyStore.NewKey;
		private static int _displayMemberKey = PropertyStore.NewKey;
		private static int _displayMemberPropertyKey = PropertyStore.NewKey;
		private static int _iconMemberKey = PropertyStore.NewKey;

		/// <summary>
		/// Occurs when the items collection changes.
		/// </summary>
		public event EventHandler ItemsCollectionChanged;

		/// <summary>
		/// Returns the type of the cell's hosted editing control.
		/// </summary>
		public override Type EditType
		{
			get
			{
				// The virtual-scroll editor is chosen once per edit, so changing VirtualScroll
				// takes effect only on the next edit.
				if (this.VirtualScroll)
					return typeof(DataGridViewVirtualComboBoxEditingControl);

				return typeof(DataGridViewComboBoxEditingControl);
			}
		}

		/// <summary>
		/// Returns the type of this cell's underlying Value.
		/// </summary>
		public override Type ValueType
		{
			get
			{
				// The value type follows the bound member's property type, giving priority to the
				// value member, and only otherwise uses the type set on the cell.
				if (ValueMemberProperty != null)
				{
					return ValueMemberProperty.PropertyType;
				}
				else if (DisplayMemberProperty != null)
				{
					return DisplayMemberProperty.PropertyType;
				}
				else
				{
					return base.ValueType ?? typeof(object);
				}
			}
			set
			{
				base.ValueType = value;
			}
		}

		/// <summary>
		/// Gets the items collection of the cell.
		/// </summary>
		[Browsable(false)]
		public virtual ObjectCollection Items
		{
			get
			{
				return this.GetProperty(_itemsKey, () =>
				{
					// if this cell is part of a combobox column get and use the collection of the column.
					if (!this.HasProperty(_dataSourceKey) && DataSource != null && Column != null)
						return Column.Items;

					var collection =
						new ObjectCollection(this);

					// The collection is stored before it is filled, so code reached while filling
					// that reads Items again gets this instance and does not create another.
					this.SetProperty(_itemsKey, collection);

					// force the collection to be populated with the datasource items.
					var dataManager = DataManager;
					if (dataManager != null)
					{
						var count = dataManager.Count;
						if (count > 0)
						{
							var array = new object[count];
							for (var i = 0; i < array.Length; i++)
								array[i] = dataManager[i];
							collection.FillItems(array);
						}
					}

					return collection;
				});
			}
		}

		/// <summary>
		/// Gets a boolean value indicating if the cell has
		/// its own ObjectCollection.
		/// </summary>
		private bool HasItems
		{
			get
			{
				// the cell uses its own items when it has its own collection,
				// its own datasource, or when it doesn't belong to a combobox column.
				if (this.HasProperty(_itemsKey) ||
					this.HasProperty(_dataSourceKey) ||
					Column == null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell acts as an autocomplete source.
		/// </summary>
		[DefaultValue(AutoCompleteMode.None)]
		public AutoCompleteMode AutoCompleteMode
		{
			get
			{
				return this.GetProperty(_autoCompleteModeKey, () =>
				{
					return Column != null ? Column.AutoCompleteMode : AutoCompleteMode.None;
				});
			}
			set
			{
				this.SetProperty(_autoCompleteModeKey, value);
			}
		}

		/// <summary>
		/// Gets or sets the maximum allowed length of the text entered in the combo box.
		/// </summary>
		/// <remarks>
		/// When the <see cref="MaxInputLength"/> value is zero (the default), the system's maximum value is used.
		/// </remarks>
		[DefaultValue(0)]
		public virtual int MaxInputLength
		{
			get
			{
				return this.GetProperty(_maxInputKey, () =>
				{
					return Column != null ? Column.MaxInputLength : 0;
				});
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("MaxInputLength", SR.GetString("InvalidLowBoundArgumentEx", "MaxInputLength", value, 0));

				// Zero means no limit and is the stored default. It is inherited from the column
				// when the cell does not set its own value.
				this.SetProperty(_maxInputKey, value, 0);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether and in what manner characters are
		/// converted to lowercase or uppercase.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		public CharacterCasing CharacterCasing
		{
			get
			{
				return this.GetProperty(_characterCasingKey, () =>
				{
					return Column != null ? Column.CharacterCasing : CharacterCasing.Normal;
				});
			}
			set
			{
				this.SetProperty(_characterCasingKey, value, CharacterCasing.Normal);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the type of combo box.
		/// </summary>
		[DefaultValue(ComboBoxStyle.DropDown)]
		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return this.GetProperty(_dropDownStyleKey, () =>
				{
					return Column != null ? Column.DropDownStyle: ComboBoxStyle.DropDown;
				});
			}
			set
			{
				this.SetProperty(_dropDownStyleKey, value, ComboBoxStyle.DropDown);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the combobox will use virtual
		/// scrolling to fetch data from the server.
		/// </summary>
		[DefaultValue(false)]
		public bool VirtualScroll
		{
			get
			{
				return this.GetProperty(_virtualScrollKey, () =>
				{
					return Column != null ? Column.VirtualScroll : false;
				});
			}
			set
			{
				this.SetProperty(_virtualScrollKey, value, false);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dropdown items are
		/// loaded only when the list is opening.
		/// </summary>
		[DefaultValue(false)]
		public bool LazyLoading
		{
			get
			{
				return this.GetProperty(_lazyLoadingKey, () =>
				{
					return Column != null ? Column.LazyLoading : false;
				});
			}
			set
			{
				this.SetProperty(_lazyLoadingKey, value, false);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the ComboBox supports incremental item selection with the keyboard.
		/// </summary>
		[DefaultValue(true)]
		public bool IncrementalSelection
		{
			get
			{
				return this.GetProperty(_incrementalSelectionKey, () =>
				{
					return Column != null ? Column.IncrementalSelection : true;
				});
			}
			set
			{
				this.SetProperty(_incrementalSelectionKey, value, true);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell items are sorted.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Sorted
		{
			get
			{
				return this.GetProperty(_sortedKey, () =>
				{
					return Column != null ? Column.Sorted : false;
				});
			}
			set
			{
				// Sorting is refused while a data source supplies the items, because the order is
				// then set by the source.
				if (value && DataSource != null)
					throw new ArgumentException(SR.GetString("ComboBoxSortWithDataSource"));

				this.SetProperty(_sortedKey, value);

				var comboBox = EditingComboBox;
				if (comboBox != null)
					comboBox.Sorted = value;
			}
		}

		private DataGridViewComboBoxColumn Column
		{
			get
			{
				return OwningColumn as DataGridViewComboBoxColumn;
			}
		}

		private ComboBox EditingComboBox
		{
			get
			{
				if (!this.IsInEditMode)
					return null;

				return this.DataGridView.EditingControl as ComboBox;
			}
		}

		/// <summary>
		/// Gets or sets the watermark to display when the combo box doesn't have a value or text.
		/// </summary>
		public string Watermark
		{
			get
			{
				return this.GetProperty(_watermarkKey, () =>
				{
					if (Column != null)
						return Column.Watermark;
					return null;
				});
			}
			set
			{
				// An empty watermark is stored as null, so it is treated the same as not set.
				if (value == string.Empty)
					value = null;

				this.SetProperty(_watermarkKey, value, null);
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="ComponentTool"/> objects assigned to this cell.
		/// </summary>
		public ComponentToolCollection Tools
		{
			get
			{
				// A cell in a column returns the column's tools collection without caching it, so
				// additions affect every cell in the column.
				return this.GetProperty(_toolsKey, () =>
				{
					if (Column != null)
						return Column.Tools;

					var tools = new ComponentToolCollection();
					this.SetProperty(_toolsKey, tools);
					return tools;
				});
			}
		}

		internal bool HasTools
		{
			get
			{
				if (this.HasProperty(_toolsKey))
					return true;

				return Column?.HasTools ?? false;
			}
		}

		/// <summary>
		/// Instructs the DataGridView to use the ComboBoxCell as the
		/// cell rendering type.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string CellRenderer
		{
			get { return "ComboBoxCell"; }
		}

		/// <summary>
		/// Handles the <see cref="IDataGridViewElement.DataGridView"/> property change event.
		/// </summary>
		protected override void OnDataGridViewChanged()
		{
			if (DataGridView != null)
			{
				// clear the cached datamanager if the datagridview changes
				// because it will potentially contain another BindingContext
				DataManager = null;
				ValueMemberProperty = null;
				DisplayMemberProperty = null;
			}

			base.OnDataGridViewChanged();
		}

		/// <summary>
		/// Gets or sets the data source for this cell.
		/// </summary>
		public virtual object DataSource
		{
			get
			{
				return this.GetProperty(_dataSourceKey, () =>
				{
					if (Column == null)
						return null;
					return Column.DataSource;
				});
			}
			set
			{
				// Only IList or IListSource may be bound, which matches what the binding context
				// needs to produce a CurrencyManager.
				if (value != null && !(value is IList) && !(value is IListSource))
					throw new ArgumentException(SR.GetString("BadDataSourceForComplexBinding"));

				var oldValue = this.GetProperty<object>(_dataSourceKey, null);

				// a datasource resets the items collection
				if (this.SetProperty(_dataSourceKey, value))
				{
					// hook up to see when it gets disposed
					WireDataSource(value);

					// remove the handler from the old datasource
					UnwireDataSource(oldValue);

					DataManager = null;
					ValueMemberProperty = null;
					DisplayMemberProperty = null;
				}
			}
		}


		/// <summary>
		/// Hooks up event handler to see when the new datasource gets disposed.
		/// </summary>
		/// <param name="dataSource"></param>
		private void WireDataSource(object dataSource)
		{
			var data = dataSource as IComponent;
			if (data != null)
				data.Disposed += DataSource_Disposed;
		}

		/// <summary>
		/// Removes the event handler to stop monitoring for when the old datasource gets disposed.
		/// </summary>
		/// <param name="dataSource"></param>
		private void UnwireDataSource(object dataSource)
		{
			var data = dataSource as IComponent;
			if (data != null)
				data.Disposed -= DataSource_Disposed;
		}

		/// <summary>
		/// Monitors that the datasource doesn't go away when the data grid is in use pointing at it.
		/// We fake a set to null to clean everything up.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataSource_Disposed(object sender, EventArgs e)
		{
			// Assigning null here also unhooks this handler through the setter, because the
			// disposed source becomes the old value.
			this.DataSource = null;
		}

		/// <summary>
		/// Gets a CurrencyManager object that is used to manage data
		/// referenced by the cell's items.
		/// </summary>
		internal CurrencyManager DataManager
		{
			get
			{
				return this.GetProperty(_dataManagerKey, () =>
				{
					// A data source set on the cell always gets a manager from the grid's binding
					// context. Otherwise the column's manager is used. A cell outside a column
					// tries to create its own, which yields null without a source.
					if (this.HasProperty(_dataSourceKey))
						// we have an explicit datasource.
						return CreateDataManager();
					else if (Column != null && !this.HasProperty(_dataSourceKey))
						// we have the column items (possibly from the data source of the column) -- no local items set.
						return Column.DataManager;
					else
						return CreateDataManager();
				});
			}
			set
			{
				this.SetProperty(_dataManagerKey, value, (object)null);
			}
		}

		/// <summary>
		/// Creates a CurrencyManager object and associates it
		/// with the cell's datasource.
		/// </summary>
		/// <returns></returns>
		private CurrencyManager CreateDataManager()
		{
			var dataSource = this.DataSource;
			var dataGridView = this.DataGridView;

			if (dataSource != null && dataGridView != null && dataGridView.BindingContext != null && dataSource != DBNull.Value)
			{
				// Ignore data sources which haven't finished initializing yet, we may end up with an exception.
				if (!(dataSource is ISupportInitializeNotification is_init) || is_init.IsInitialized)
				{
					// The binding context returns the same manager for the same source, so cells
					// sharing a source share its position and list.
					var manager = (CurrencyManager)dataGridView.BindingContext[dataSource];

					DataManager = manager;

					return manager;
				}
			}

			return null;
		}

		/// <summary>
		/// Initializes the display member property for the current item.
		/// </summary>
		private PropertyDescriptor InitializeDisplayMember()
		{
			PropertyDescriptor member = null;

			if (DataManager != null)
			{
				var displayMember = this.DisplayMember;

				if (!string.IsNullOrEmpty(displayMember))
				{
					// take just the first field name from the DisplayMember property.	
					var bm = new BindingMemberInfo(displayMember);

					// A dotted member path is cut to its binding field, and the property is then
					// searched for case-insensitively. An unknown name throws rather than silently
					// falling back to the item itself.
					member = DataManager.GetItemProperties().Find(bm.BindingField, true);
					if (member == null)
						throw new ArgumentException(SR.GetString("DataGridViewComboBoxCell_FieldNotFound", displayMember));
				}

				DisplayMemberProperty = member;
			}

			return member;
		}

		/// <summary>
		/// Initializes the value member property for the current item.
		/// </summary>
		private PropertyDescriptor InitializeValueMember()
		{
			PropertyDescriptor member = null;

			if (DataManager != null)
			{
				var valueMember = this.ValueMember;

				if (!string.IsNullOrEmpty(valueMember))
				{
					var bm = new BindingMemberInfo(valueMember);
					member = DataManager.GetItemProperties().Find(bm.BindingField, true);
					if (member == null)
						throw new ArgumentException(SR.GetString("DataGridViewComboBoxCell_FieldNotFound", valueMember));
				}

				ValueMemberProperty = member;
			}

			return member;
		}

		/// <summary>
		/// Gets or sets the string representing the fields returned by the data source that is used
		/// to provide the underlying values of the ComboBox.
		/// </summary>
		[DefaultValue("")]
		public string ValueMember
		{
			get
			{
				return this.GetProperty(_valueMemberKey, () =>
				{
					return Column != null ? Column.ValueMember : string.Empty;
				});
			}
			set
			{
				value = value ?? string.Empty;

				if (this.SetProperty(_valueMemberKey, value, string.Empty))
				{
					InitializeValueMember();
				}
			}
		}

		/// <summary>
		/// Gets or sets the property descriptor used to provide values from the data source.
		/// </summary>
		internal PropertyDescriptor ValueMemberProperty
		{
			get
			{
				return this.GetProperty(_valueMemberPropertyKey, () =>
				{
					// A cell inside a column uses the column's descriptor. Otherwise the
					// descriptor is resolved on first read and cached by InitializeValueMember.
					return Column != null ? Column.ValueMemberProperty : InitializeValueMember();
				});
			}
			set
			{
				this.SetProperty(_valueMemberPropertyKey, value, (object)null);
			}
		}

		/// <summary>
		/// Gets or sets the string representing the property to display in the ComboBox.
		/// </summary>
		[DefaultValue("")]
		public string DisplayMember
		{
			get
			{
				return this.GetProperty(_displayMemberKey, () =>
				{
					return Column != null ? Column.DisplayMember : string.Empty;
				});
			}
			set
			{
				value = value ?? string.Empty;

				if (this.SetProperty(_displayMemberKey, value, string.Empty))
				{
					InitializeDisplayMember();
				}
			}
		}

		/// <summary>
		/// Gets or sets the property descriptor used to provide values from the data source.
		/// </summary>
		internal PropertyDescriptor DisplayMemberProperty
		{
			get
			{
				return this.GetProperty(_displayMemberPropertyKey, () =>
				{
					return Column != null ? Column.DisplayMemberProperty : InitializeDisplayMember();
				});
			}
			set
			{
				this.SetProperty(_displayMemberPropertyKey, value, (object)null);
			}
		}

		/// <summary>
		/// Gets or sets the string representing the icon property in the data source.
		/// </summary>
		[DefaultValue("")]
		public string IconMember
		{
			get
			{
				return this.GetProperty(_iconMemberKey, () =>
				{
					return Column != null ? Column.IconMember : string.Empty;
				});
			}
			set
			{
				value = value ?? string.Empty;
				this.SetProperty(_iconMemberKey, value, string.Empty);
			}
		}

		/// <summary>
		/// Returns the text that is shown if the supplied item object is selected in the ComboBox.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal string GetItemDisplayText(object item)
		{
			object displayValue = GetItemDisplayValue(item);

			if (displayValue != null)
				return Convert.ToString(displayValue);

			return string.Empty;
		}

		/// <summary>
		/// Gets the display value of the supplied item.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal object GetItemDisplayValue(object item)
		{
			if (item == null)
				return null;

			// first check for the member and prop.
			var displayValue = item;
			// With only one member set, the display falls back to the value member, and the
			// reverse applies in GetItemValue. An item with no matching property is returned as
			// is.
			var property = DisplayMemberProperty ?? ValueMemberProperty;
			if (property != null)
				displayValue = property.GetValue(item);

			// then overwrite with a value member specific to the item itself.
			var dataMember = string.IsNullOrEmpty(DisplayMember) ? ValueMember : DisplayMember;
			if (!string.IsNullOrEmpty(dataMember))
			{
				// A property found on the item's own runtime type takes precedence over the
				// list-level descriptor. This covers lists of mixed types where the shared
				// descriptor does not apply.
				property = TypeDescriptor.GetProperties(item).Find(dataMember, true);
				if (property != null)
					displayValue = property.GetValue(item);
			}

			return displayValue;
		}

		/// <summary>
		/// Gets the value of the supplied item.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal object GetItemValue(object item)
		{
			if (item == null)
				return null;

			// first check for the member and prop.
			object value = item;
			var property = ValueMemberProperty ?? DisplayMemberProperty;
			if (property != null)
				value = property.GetValue(item);

			// then overwrite with a value member specific to the item itself.
			var dataMember = string.IsNullOrEmpty(ValueMember) ? DisplayMember : ValueMember;
			if (!string.IsNullOrEmpty(dataMember))
			{
				property = TypeDescriptor.GetProperties(item).Find(dataMember, true);
				if (property != null)
					value = property.GetValue(item);
			}

			return value;
		}

		#region Text lookup

		/// <summary>
		/// Returns the item that displays as the lookupKey. 
		/// This only works with a ValueMember or DisplayMember is attached.
		/// </summary>
		private object FindItem(object key, PropertyDescriptor property, string fieldName)
		{
			if (DataManager != null && property != null)
			{
				object listItem = null;

				// use the faster system find method if it exists.
				if (DataManager is IBindingList bl && bl.SupportsSearching)
				{
					var index = bl.Find(property, key);
					if (index > -1)
						return DataManager[index];
				}
				else
				{
					// Otherwise, iterate through the items, trying to match item.
					var count = DataManager.Count;
					for (int i = 0; i < count; ++i)
					{
						listItem = DataManager[i];
						if (key.Equals(property.GetValue(listItem)))
							return listItem;
					}
				}
			}

			// no datasource.
			var collection = HasItems ? this.Items : this.Column.Items;

			if (!string.IsNullOrEmpty(fieldName))
			{
				object current = null;

				foreach (var item in collection)
				{
					// Have to search through current object's fields
					property = TypeDescriptor.GetProperties(item).Find(fieldName, true);
					if (property != null)
						current = property.GetValue(item);

					if (current != null && current.Equals(key))
						return item;
				}
			}
			else
			{
				object current = null;
				foreach (var item in collection)
				{
					// Just have to search item itself
					current = item;
					if (current != null && current.Equals(key))
						return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the value that is related to the given display value.
		/// </summary>
		private bool TryLookupValue(object formattedValue, ref object value)
		{
			// A null display value counts as found and leaves value unchanged.
			if (formattedValue == null)
			{
				return true;
			}

			var foundItem = FindItem(
				formattedValue,
				DisplayMemberProperty ?? ValueMemberProperty,
				string.IsNullOrEmpty(DisplayMember) ? ValueMember : DisplayMember);

			if (foundItem == null)
			{
				return false;
			}

			value = GetItemValue(foundItem);

			return true;
		}

		/// <summary>
		/// Returns the display value that is related to the given value.
		/// </summary>
		private bool TryLookupDisplayValue(object value, ref object displayValue)
		{
			var foundItem = FindItem(value,
				ValueMemberProperty ?? DisplayMemberProperty,
				string.IsNullOrEmpty(ValueMember) ? DisplayMember : ValueMember);

			if (foundItem == null)
			{
				return false;
			}

			displayValue = GetItemDisplayValue(foundItem);
			return true;
		}

		#endregion

		/// <summary>
		/// Initializes the specified editing control with the default value to be
		/// displayed in the cell.
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="style"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			var comboBox = editor as ComboBox;
			if (comboBox != null)
			{
				comboBox.Sorted = this.Sorted;
				comboBox.FormattingEnabled = true;
				comboBox.Watermark = this.Watermark;
				comboBox.MaxLength = this.MaxInputLength;
				comboBox.CharacterCasing = CharacterCasing;
				comboBox.DropDownStyle = this.DropDownStyle;
				comboBox.AutoCompleteMode = this.AutoCompleteMode;
				comboBox.AllowHtml = OwningColumn.AllowHtml;
				comboBox.VirtualScroll = this.VirtualScroll;
				comboBox.LazyLoading = this.LazyLoading;
				comboBox.IncrementalSelection = this.IncrementalSelection;

				if (comboBox.DataSource != DataSource)
				{
					// Order here is important! We first clear Items/DataSource, then attempt to set the properties, then
					// set the Data source again to refresh. This assures that all properties are present upon data bind,
					// otherwise the data members will not be correct.
					comboBox.DataSource = null;
					comboBox.IconMember = null;
					comboBox.ValueMember = null;
					comboBox.DisplayMember = null;
					comboBox.Items.Clear();
					comboBox.DisplayMember = DisplayMember;
					comboBox.ValueMember = ValueMember;
					comboBox.IconMember = IconMember;
					comboBox.DataSource = DataSource;
				}

				if (DataSource == null)
				{
					var items = HasItems ? this.Items : this.Column.Items;

					// A dirty collection is always copied into the editor and then marked clean. A
					// clean one is copied only when the cell has its own items or when the counts
					// differ, which avoids refilling the shared editor with the same column list.
					if (items.IsDirty)
					{
						items.IsDirty = false;
						comboBox.Items.FillItems(items);
					}
					else if (HasItems || comboBox.Items.Count != items.Count)
					{
						comboBox.Items.FillItems(items);
					}

					// Selection is cleared so that the Text assignment below selects the matching
					// item, instead of keeping an index left over from a cell edited earlier.
					comboBox.SelectedIndex = -1;
				}

				comboBox.Text = GetFormattedValue(ref style) as string ?? string.Empty;

				if (this.HasTools)
				{
					var tools = this.Tools;
					if (tools != null)
					{
						comboBox.Tools.Clear();
						comboBox.Tools.AddRange(tools.ToArray());
						// The handler is removed before it is added so that an editor reused
						// across cells never ends up with the same handler attached twice.
						comboBox.ToolClick -= DataGridView.OnCellToolClick;
						comboBox.ToolClick += DataGridView.OnCellToolClick;
					}
				}
				else
				{
					comboBox.Tools.Clear();
					comboBox.ToolClick -= DataGridView.OnCellToolClick;
				}
			}
		}

		internal void RaiseItemsCollectionChanged()
		{
			this.OnItemsCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Raises the <see cref="ItemsCollectionChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnItemsCollectionChanged(EventArgs e)
		{
			ItemsCollectionChanged?.Invoke(this, e);

			// refresh the control in edit mode.
			var comboBox = EditingComboBox;
			if (comboBox != null)
			{
				if (DataSource == null)
				{
					var items = HasItems ? this.Items : this.Column.Items;

					if (items.IsDirty)
					{
						items.IsDirty = false;
						comboBox.Items.FillItems(items);
					}
					else if (HasItems)
					{
						comboBox.Items.FillItems(items);
					}

					comboBox.SelectedIndex = -1;
				}

				comboBox.Text = EditedFormattedValue as string ?? string.Empty;
			}
		}

		/// <summary>
		/// Returns the formatted value of the cell.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="cellStyle"></param>
		/// <param name="valueTypeConverter"></param>
		/// <param name="formattedTypeConverter"></param>
		/// <returns></returns>
		protected override object GetFormattedValue(object value, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedTypeConverter)
		{
			// Get exact type conversion
			valueTypeConverter = valueTypeConverter ?? ValueMemberProperty?.Converter ?? DisplayMemberProperty?.Converter;

			// Null or empty values bypass lookup, so empty cells never raise a data error.
			if (Formatter.IsNullData(value, string.Empty))
				return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);

			// Try to perform the conversion if the value isn't compatible with the ValueType.
			// This allows the user to reset the Value using some foreign value.
			if (ValueType != null && !ValueType.IsAssignableFrom(value.GetType()) && value != DBNull.Value)
			{
				try
				{
					value = Convert.ChangeType(value, this.ValueType);
				}
				catch
				{
					// Only try to raise the dataerror if there is already a value stored, there is an owning grid and this is the result of binding.
					if (DataGridView != null && !Equals(value, string.Empty))
					{
						var dea = new DataGridViewDataErrorEventArgs(new FormatException(
							SR.GetString("DataGridViewComboBoxCell_InvalidValue") + " (" + value + ")"),
							ColumnIndex, RowIndex);

						RaiseDataError(dea);

						if (dea.ThrowException)
							throw dea.Exception;
					}
					return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
				}
			}

			// return the property matching the value set in ValueType/ValueMember.
			if (!TryLookupDisplayValue(value, ref value))
			{
				// This cell is DropDownList - we will raise the DataError event.
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					var dea = new DataGridViewDataErrorEventArgs(new FormatException(
						SR.GetString("DataGridViewComboBoxCell_InvalidValue") + " (" + value + ")"),
						ColumnIndex, RowIndex);

					RaiseDataError(dea);

					if (dea.ThrowException)
						throw dea.Exception;
				}
			}

			return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
		}

		/// <summary>
		/// Parses the formatted value and converts it to the underlying Value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="cellStyle"></param>
		/// <param name="formattedTypeConverter"></param>
		/// <param name="valueTypeConverter"></param>
		/// <returns></returns>
		public override object ParseFormattedValue(object value, DataGridViewCellStyle cellStyle, TypeConverter formattedTypeConverter, TypeConverter valueTypeConverter)
		{
			// Get exact type conversion
			valueTypeConverter = valueTypeConverter ?? ValueMemberProperty?.Converter ?? DisplayMemberProperty?.Converter;

			// With no binding manager or member descriptors, and no member names either, parsing
			// falls back to the plain base conversion without any item lookup.
			if (this.DataManager == null || (DisplayMemberProperty == null && ValueMemberProperty == null))
			{
				if (String.IsNullOrEmpty(this.DisplayMember) && String.IsNullOrEmpty(this.ValueMember))
				{
					return base.ParseFormattedValue(value, cellStyle, formattedTypeConverter, valueTypeConverter);
				}
			}

			// the param formattedTypeConverter is intended to be the ValueType of the cell.
			// however, we need to lookup the member property, so we pass in the actual
			// type the member is supposed to be. This is useful if we have a non-derivable value member and need conversion.
			formattedTypeConverter = TypeDescriptor.GetConverter(DisplayMemberProperty?.PropertyType ?? ValueMemberProperty?.PropertyType ?? typeof(string));

			// we have the type conversion stuff, preexisting code, and we are limited to how much we can override it.
			value = base.ParseFormattedValue(value, cellStyle, valueTypeConverter, formattedTypeConverter);

			// Lookup failure is ignored for DBNull and for the style's NullValue, so the cell can
			// be cleared without an error.
			if (!TryLookupValue(value, ref value) && !object.Equals(value, System.DBNull.Value) && !object.Equals(value, cellStyle.NullValue))
			{
				if (this.DropDownStyle != ComboBoxStyle.DropDownList)
				{
					// Just return DBNull.Value if we couldn't look up the value.
					this.Update();

					return System.DBNull.Value;
				}
				// DropDownList ComboBox cells can only accept valid values

				if (this.ValueInternal == null && (value == null || object.Equals(value, "")))
				{
					// Value is already null, ignore and keep going.
					if (this.IsInEditMode && this.OwningRow.IsNewRow)
					{
						return null;
					}
				}

				// Tell the user they need to set valid types.
				throw new FormatException(SR.GetString("Formatter_CantConvert", value, this.ValueType.ToString()));
			}

			// All Errors expelled - safe type returned.
			return value;
		}

		/// <summary>
		///  Represents the collection of <see cref="DataGridViewComboBoxCell"/> items.
		/// </summary>
		[ListBindable(false)]
		[ApiCategory("Lists & Grids/DataGridView")]
		public class ObjectCollection : IList
		{
			DataGridViewComboBoxCell owner;
			int listCount;
			bool hasDeletedItems;
			internal SynchronizedList<Element> list;

			/// <summary>
			/// Occurs when the collection changes.
			/// </summary>
			public event CollectionChangeEventHandler CollectionChanged;

			[Flags]
			internal enum ElementState
			{
				None = 0x00,
				New = 0x01,
				/// <summary>
				/// Deleted is 4 and Modified is 8, so the flags stay distinct from New (1) and
				/// combine without overlap.
				/// </summary>
				Deleted = 0x02 << 1,
				Modified = 0x02 << 2
			}

			internal class Element
			{
				public object Value;
				public ElementState State;

				public bool Modified
				{
					get
					{
						return this.State.HasFlag(ElementState.Modified);
					}
					set
					{
						if (value)
							State |= ElementState.Modified;
						else
							State &= ~ElementState.Modified;
					}
				}

				public bool Deleted
				{
					get
					{
						return this.State.HasFlag(ElementState.Deleted);
					}
					set
					{
						if (value)
							State |= ElementState.Deleted;
						else
							State &= ~ElementState.Deleted;
					}
				}
			}

			/// <summary>
			/// Fires the <see cref="CollectionChanged"/> event.
			/// </summary>
			/// <param name="action"></param>
			/// <param name="element"></param>
			protected virtual void OnCollectionChanged(CollectionChangeAction action, object element)
			{
				CollectionChanged?.Invoke(
					this, new CollectionChangeEventArgs(action, element));

				if(owner != null)
					owner.RaiseItemsCollectionChanged();
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="ObjectCollection"/> class.
			/// </summary>
			/// <param name="owner"></param>
			internal ObjectCollection(DataGridViewComboBoxCell owner)
			{
				this.owner = owner;

				var column = owner.Column;
				if (column == null)
				{
					// A collection that has no owning combo box column gets its own list straight
					// away. For a cell inside a column, the list stays null until the first write.
					list = new SynchronizedList<Element>(-1, null, this);
				}
			}

			internal bool IsDirty { get; set; }

			#region List methods

			/// <summary>
			/// Gets the actual number of elements in the collection.
			/// </summary>
			public int Count
			{
				get
				{
					if(this.UseOwningColumnItems)
					{
						// A collection that still reads through to the column reports the column's
						// count, not its own listCount.
						return OwningColumnItems.Count;
					}

					return listCount;
				}
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}						

			/// <summary>
			/// Gets or sets an item at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object this[int index]
			{
				get
				{
					return GetItem(index).Value;
				}
				set
				{
					CheckNoDataSource();
					SetItem(index, value);
				}
			}

			/// <summary>
			/// Adds the specified item to the collection.
			/// </summary>
			/// <param name="item"></param>
			/// <returns></returns>
			public int Add(object item)
			{
				this.CheckNoDataSource();

				var virtualIndex = -1;
				// The lock covers only the list change. Events are raised after it is released, so
				// handlers can call back into the collection without holding it.
				lock (this)
				{
					var index = this.AddInternal(item);
					virtualIndex = GetVirtualIndex(index);
					IsDirty = true;
				}

				OnCollectionChanged(CollectionChangeAction.Add, item);

				return virtualIndex;
			}

			/// <summary>
			/// Clears all the items in the list.
			/// </summary>
			public virtual void Clear()
			{
				CheckNoDataSource();

				ClearInternal();
			}

			internal void ClearInternal()
			{
				UseOwningColumnItems = false;

				// An empty list skips the lock, the IsDirty flag and the Refresh event, so
				// clearing an empty collection does not cause the editor to refill.
				if (list.Count > 0)
				{
					lock (this)
					{
						list.Clear();
						list.TrimExcess();
						listCount = 0;
						hasDeletedItems = false;
						IsDirty = true;
					}

					OnCollectionChanged(CollectionChangeAction.Refresh, null);
				}
			}

			/// <summary>
			/// Adds an array of items.
			/// </summary>
			/// <param name="items"></param>
			public void AddRange(object[] items)
			{
				if (items == null)
					throw new ArgumentNullException("items");

				CheckNoDataSource();

				if (items.Length == 0)
					return;

				lock (this)
				{
					foreach (var item in items)
					{
						AddInternal(item);
					}

					IsDirty = true;
				}

				OnCollectionChanged(CollectionChangeAction.Add, items);
			}

			/// <summary>
			/// Fills the list with an IList of items.
			/// </summary>
			/// <param name="items"></param>
			internal void FillItems(IList items)
			{
				bool fireEvent = false;

				UseOwningColumnItems = false;

				lock (this)
				{
					// FillItems raises a single Refresh event, and only if something was cleared
					// or added. It sets IsDirty even when both the old and the new content are
					// empty.
					if (this.list.Count > 0)
					{
						fireEvent = true;

						this.list.Clear();
						this.list.TrimExcess();
						this.listCount = 0;
						this.hasDeletedItems = false;
					}

					if (items != null && items.Count > 0)
					{
						fireEvent = true;

						foreach (var item in items)
						{
							this.AddInternal(item);
						}
					}

					IsDirty = true;
				}

				if (fireEvent)
					OnCollectionChanged(CollectionChangeAction.Refresh, null);
			}

			/// <summary>
			/// Returns true if the list contains the specified item.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public bool Contains(object value)
			{
				return (IndexOf(value) != -1);
			}

			/// <summary>
			/// Copies the contents of this collection starting at index to
			/// the destination, which must be an object array.
			/// </summary>
			/// <param name="destination"></param>
			/// <param name="index"></param>
			public void CopyTo(object[] destination, int index)
			{
				if (this.UseOwningColumnItems)
				{
					this.OwningColumnItems.CopyTo(destination, index);
					return;
				}

				lock (this)
				{
					if (this.hasDeletedItems)
					{
						list
							   .Where(o => !o.Deleted)
							   .Select(o => o.Value)
							   .ToList()
							   .CopyTo(destination, index);
					}
					else
					{
						list
							   .Select(o => o.Value)
							   .ToList()
							   .CopyTo(destination, index);
					}
				}
			}

			/// <summary>
			/// Returns the enumerator for the list.
			/// </summary>
			/// <returns></returns>
			public IEnumerator GetEnumerator()
			{
				IEnumerator enumerator = null;

				if (this.UseOwningColumnItems)
				{
					enumerator = OwningColumnItems.GetEnumerator();
				}
				else
				{
					lock (this)
					{
						if (this.hasDeletedItems)
						{
							enumerator = list
								.Where(o => !o.Deleted)
								.Select(o => o.Value)
								.GetEnumerator();
						}
						else
						{
							enumerator = list
								.Select(o => o.Value)
								.GetEnumerator();
						}
					}
				}

				return enumerator;
			}

			/// <summary>
			/// Returns the index of the specified item.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public int IndexOf(object value)
			{
				if (this.UseOwningColumnItems)
				{
					return this.OwningColumnItems.IndexOf(value);
				}

				lock (this)
				{
					var realIndex = -1;

					foreach (var item in list)
					{
						if (!item.Deleted)
						{
							realIndex++;

							if (object.Equals(item.Value, value))
								return realIndex;
						}
					}

					return -1;
				}
			}

			internal int IndexOf(Element element)
			{
				if (this.UseOwningColumnItems)
				{
					return this.OwningColumnItems.IndexOf(element);
				}

				lock (this)
				{
					var realIndex = -1;

					foreach (var item in list)
					{
						if (!item.Deleted)
						{
							realIndex++;

							if (object.Equals(item, element))
								return realIndex;
						}
					}

					return -1;
				}
			}

			/// <summary>
			/// Inserts an item into the list at a specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <param name="item"></param>
			public void Insert(int index, object item)
			{
				CheckNoDataSource();

				if (item == null)
					throw new ArgumentNullException("item");

				lock (this)
				{
					UseOwningColumnItems = false;

					// account for adding at the very end.
					if (index < 0 || index > this.listCount)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					var realIndex = GetRealIndex(index);
					InsertInternal(realIndex, item);
					IsDirty = true;
				}

				OnCollectionChanged(CollectionChangeAction.Add, item);
			}

			/// <summary>
			/// Implementation of <see cref="IList.IsFixedSize"/>.
			/// </summary>
			bool IList.IsFixedSize
			{
				get { return false; }
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.IsSynchronized"/>.
			/// </summary>
			bool ICollection.IsSynchronized
			{
				get { return true; }
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.SyncRoot"/>.
			/// </summary>
			object ICollection.SyncRoot
			{
				get { return this; }
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.CopyTo"/>.
			/// </summary>
			/// <param name="array"></param>
			/// <param name="index"></param>
			void ICollection.CopyTo(Array array, int index)
			{
				// Nothing is copied when the collection is empty. Otherwise a snapshot of the
				// visible items is taken before copying into the target array.
				if (Count > 0)
				{
					var destination = new object[this.Count];
					CopyTo(destination, 0);
					Array.Copy(destination, 0, array, index, destination.Length);
				}
			}

			/// <summary>
			/// Removes an item at a specified index.
			/// </summary>
			/// <param name="index"></param>
			public void RemoveAt(int index)
			{
				CheckNoDataSource();

				object value = null;
				var removed = false;

				lock (this)
				{
					//account for removing the last item.
					if (index < 0 || index >= this.listCount)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					var realIndex = GetRealIndex(index);
					removed = RemoveAtInternal(realIndex, out value);

					if (removed)
						IsDirty = true;
				}

				if (removed)
					OnCollectionChanged(CollectionChangeAction.Remove, value);
			}

			/// <summary>
			/// Removes the specified item from the list.
			/// </summary>
			/// <param name="value"></param>
			public void Remove(object value)
			{
				CheckNoDataSource();

				var index = IndexOf(value);
				if (index > -1)
					RemoveAt(index);
			}

			#endregion

			/// <summary>
			/// Removal only flags the element as Deleted and decrements listCount, so the backing
			/// list keeps its length. Every reader must therefore skip Deleted elements or
			/// translate indexes through GetRealIndex.
			/// </summary>
			private bool RemoveAtInternal(int realIndex, out object value)
			{
				UseOwningColumnItems = false;

				value = null;

				// account for removing the last item.
				if (realIndex < 0 || realIndex >= this.list.Count)
					return false;

				value = list[realIndex].Value;
				// Once this is set, enumeration, CopyTo and index translation switch to their
				// slower paths that filter out deleted elements. The flag is cleared only by
				// ClearInternal, FillItems or RemoveDeletedItems.
				this.hasDeletedItems = true;
				this.list[realIndex].Deleted = true;

				--this.listCount;

				return true;
			}

			private void CheckNoDataSource()
			{
				if (this.owner.DataSource != null)
					throw new ArgumentException(SR.GetString("DataSourceLocksItems"));
			}

			internal Element GetItem(int index)
			{
				if (this.UseOwningColumnItems)
				{
					return OwningColumnItems.GetItem(index);
				}

				lock (this)
				{
					if (index < 0 || index >= this.listCount)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					var realIndex = GetRealIndex(index);

					return this.list[realIndex];
				}
			}

			internal void SetItem(int index, object value)
			{
				if (value == null)
					throw new ArgumentNullException("value");

				UseOwningColumnItems = false;

				lock (this)
				{
					//account for setting the last item.
					if (index < 0 || index >= this.listCount)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					var realIndex = GetRealIndex(index);
					// When the same element instance is passed back, only its Modified flag is
					// set. Any other value gets a new Element that keeps the previous state flags
					// and adds Modified.
					var element = this.list[realIndex];
					//the same value, usually when the item is a complex type and the value hasn't changed,
					// we have to assign an element so it will be persisted.
					if (element == value)
						element.Modified = true;
					else
						// force to re-create a copy of the element. sigh.
						this.list[realIndex] = this.CreateItemElement(value, element.State | ElementState.Modified);

					IsDirty = true;
				}

				OnCollectionChanged(CollectionChangeAction.Refresh, value);
			}

			/// <summary>
			/// Sorts the list.
			/// </summary>
			internal void Sort()
			{
				UseOwningColumnItems = false;

				lock (this)
				{
					// remove all deleted items before sorting.
					this.RemoveDeletedItems();
					this.list.Sort(this.Comparer);
					IsDirty = true;
				}
				OnCollectionChanged(CollectionChangeAction.Refresh, null);
			}

			/// <summary>
			/// Implementation of AddInternal.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			private int AddInternal(object value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				UseOwningColumnItems = false;

				int index = -1;
				var ownerSorted = owner.Sorted;
				var element = CreateItemElement(value, ElementState.New);
				if (ownerSorted)
				{
					// This relies on the list already being in Comparer order. Deleted elements
					// left in place still take part in the search, so the insert point can fall
					// next to one of them.
					index = list.BinarySearch(element, Comparer);
					if (index < 0)
					{
						//index is bitwise complement of where it should be inserted.
						index = ~index;
					}
					list.Insert(index, element);
				}
				else
				{
					this.list.Add(element);
					index = list.Count - 1;
				}

				++this.listCount;

				return index;
			}

			/// <summary>
			/// Implementation of InsertInternal.
			/// </summary>
			/// <param name="realIndex"></param>
			/// <param name="item"></param>
			private void InsertInternal(int realIndex, object item)
			{
				// If the owning ComboBox is sorted, then InsertInternal is equivalent to AddInternal.
				if (owner.Sorted)
				{
					// For a sorted owner the requested position is ignored and the item goes to
					// its sorted slot. Add also raises its own event, so the caller's Add event
					// follows it, making two notifications.
					Add(item);
					return;
				}

				// account for adding at the very end.
				if (realIndex > this.list.Count)
					realIndex = this.list.Count;

				var element = CreateItemElement(item, ElementState.New);

				this.list.Insert(realIndex, element);

				++this.listCount;
			}

			private IComparer<Element> Comparer
			{
				get
				{
					return new ItemComparer(owner);
				}
			}

			virtual internal Element CreateItemElement(object value, ElementState state)
			{
				return new Element() { Value = value, State = state };
			}

			#region DummyCollectionSupport

			/// <summary>
			/// Maps a visible index (deleted elements skipped) to a position in the backing list.
			/// Each deleted element at or before the running position shifts it one slot right.
			/// Example: list [A, B(deleted), C], visible index 1 gives real index 2, which is C.
			/// </summary>
			private int GetRealIndex(int index)
			{
				lock (this)
				{
					if (!this.hasDeletedItems || index < 0)
						return index;

					var virtualIndex = index;
					var listCount = this.list.Count;

					//index is intended to be the virtual index, so let's return right away if
					//the virtual index is bigger or equal the actual list size.
					if (listCount == 0 || virtualIndex >= listCount)
						return index;

					// We need to go through the list until we
					// find the virtual index in the actual index
					for (var i = 0; i <= virtualIndex && i < listCount; i++)
					{
						if (this.list[i].Deleted)
							++virtualIndex;
					}

					return virtualIndex;
				}
			}

			/// <summary>
			/// Maps a backing-list position to a visible index by subtracting the deleted elements
			/// at or before it. Add uses this so that the index it returns matches what IndexOf and
			/// the indexer expect.
			/// </summary>
			private int GetVirtualIndex(int index)
			{
				lock (this)
				{
					if (!this.hasDeletedItems || index < 0)
						return index;

					var realIndex = index;
					var listCount = this.list.Count;

					//realIndex is intended to be the real index, so let's return right away if
					//the real index is bigger or equal the list size.
					if (listCount == 0 || realIndex >= listCount)
						return index;


					for (var i = 0; i <= realIndex; i++)
					{
						if (this.list[i].Deleted)
							--realIndex;
					}

					return realIndex;
				}
			}

			private void RemoveDeletedItems()
			{
				this.list.RemoveAll(o => o.Deleted);
				this.listCount = this.list.Count;
				this.hasDeletedItems = false;
			}

			#endregion

			#region Owning Column/Use Owning Column Items

			/// <summary>
			/// A collection created for a cell in a combo box column starts with no list and reads
			/// through to the column's collection. Setting this to false, which every mutating path
			/// does, copies the column's elements into a private list. From then on, changes to the
			/// column are no longer seen.
			/// </summary>
			private bool UseOwningColumnItems
			{
				get
				{
					return (this.list == null && this.owner.Column != null);
				}
				set
				{
					if (value != this.UseOwningColumnItems)
					{
						if (!value)
						{
							//we were using the column items, now we are going to have our own list
							this.list = new SynchronizedList<Element>(-1, null, null);

							// copy or column items
							if (this.owner.Column != null)
							{
								// The Element instances are shared with the column's list, not
								// cloned. SetItem replaces an element instead of changing it in
								// place, which leaves the column's instance untouched.
								this.list.AddRange(this.owner.Column.Items.list);
								this.listCount = this.owner.Column.Items.listCount;
								this.hasDeletedItems = this.owner.Column.Items.hasDeletedItems;
							}
						}
						else
						{
							//dont have to clean the list - just points to the column collection
							this.list = null;
						}
					}
				}
			}

			private ObjectCollection OwningColumnItems
			{
				get
				{
					return this.owner?.Column?.Items;
				}
			}

			#endregion

			#region IComparer subclass

			private sealed class ItemComparer : IComparer<Element>
			{
				DataGridViewComboBoxCell cell;
				CompareInfo compareInfo;

				public ItemComparer(DataGridViewComboBoxCell cell)
				{
					this.cell = cell;
					// The culture is captured when the comparer is built, and each Sort or Add
					// builds a new one, so the current culture is picked up each time.
					compareInfo = Application.CurrentCulture.CompareInfo;
				}

				public int Compare(Element x, Element y)
				{

					if (x == null)
					{
						if (y == null)
						{
							return 0; // X is null, and Y is null, then they're equal.
						}
						else
						{
							return -1; // X is null and Y is not null, then Y greater.
						}
					}
					else
					{
						if (y == null)
						{
							return 1; // X is not null and Y is null, then X greater.
						}
					}

					// they're both not null
					string strX = cell.GetItemDisplayText(x.Value);
					string strY = cell.GetItemDisplayText(y.Value);
					// Items are ordered by their display text, not by their values, using the
					// culture's string sort.
					return compareInfo.Compare(strX, strY, CompareOptions.StringSort);
				}
			}

			#endregion
		}
	}
}
