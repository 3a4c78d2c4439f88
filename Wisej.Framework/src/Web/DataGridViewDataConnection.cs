using System;
using System.Collections;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Connects a <see cref="DataGridView"/> to its data source through the framework's
	/// <see cref="CurrencyManager"/>: maps the columns to the data fields, reads and writes the
	/// field values and forwards the changes of the list to the grid.
	/// </summary>
	internal class DataGridViewDataConnection {

		private DataGridView owner;
		private CurrencyManager currencyManager;
		private PropertyDescriptorCollection props;

		/// <summary>
		/// Creates the connection to the list of <paramref name="dataSource"/> and <paramref name="dataMember"/>
		/// through the binding context of <paramref name="owner"/>.
		/// </summary>
		public DataGridViewDataConnection(DataGridView owner, object dataSource, string dataMember) {
			this.owner = owner;

			if (dataSource != null && dataSource != Convert.DBNull && owner.BindingContext != null)
				this.currencyManager = owner.BindingContext[dataSource, dataMember ?? string.Empty] as CurrencyManager;

			if (this.currencyManager != null) {
				this.props = this.currencyManager.GetItemProperties();
				this.currencyManager.ListChanged += CurrencyManager_ListChanged;
				this.currencyManager.MetaDataChanged += CurrencyManager_MetaDataChanged;
			}
		}

		/// <summary>
		/// Gets the currency manager of the data source; null when the source has no list.
		/// </summary>
		public CurrencyManager CurrencyManager {
			get { return this.currencyManager; }
		}

		/// <summary>
		/// Gets the bound list.
		/// </summary>
		public IList List {
			get { return this.currencyManager?.List; }
		}

		/// <summary>
		/// Gets the number of items in the bound list.
		/// </summary>
		public int Count {
			get { return this.currencyManager?.Count ?? 0; }
		}

		/// <summary>
		/// Gets the properties of the items of the list, one per data field.
		/// </summary>
		public PropertyDescriptorCollection DataFields {
			get { return this.props ?? PropertyDescriptorCollection.Empty; }
		}

		/// <summary>
		/// Gets whether new items can be added to the list.
		/// </summary>
		public bool AllowAdd {
			get {
				var list = this.List;
				if (list is IBindingList bindingList)
					return bindingList.AllowNew && !list.IsReadOnly && !list.IsFixedSize;

				return list != null && !list.IsReadOnly && !list.IsFixedSize;
			}
		}

		/// <summary>
		/// Returns the index of the data field named <paramref name="dataPropertyName"/>, or -1.
		/// </summary>
		public int BoundColumnIndex(string dataPropertyName) {
			if (string.IsNullOrEmpty(dataPropertyName) || this.props == null)
				return -1;

			for (int i = 0; i < this.props.Count; i++) {
				if (string.Equals(this.props[i].Name, dataPropertyName, StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns the converter of the data field, or null.
		/// </summary>
		public TypeConverter BoundColumnConverter(int boundColumnIndex) {
			return IsValidField(boundColumnIndex) ? this.props[boundColumnIndex].Converter : null;
		}

		/// <summary>
		/// Returns the type of the data field, or null.
		/// </summary>
		public Type BoundColumnValueType(int boundColumnIndex) {
			return IsValidField(boundColumnIndex) ? this.props[boundColumnIndex].PropertyType : null;
		}

		/// <summary>
		/// Returns true when the data field cannot be written.
		/// </summary>
		public bool DataFieldIsReadOnly(int boundColumnIndex) {
			return IsValidField(boundColumnIndex) && this.props[boundColumnIndex].IsReadOnly;
		}

		/// <summary>
		/// Returns the order in which the list is sorted by the data field.
		/// </summary>
		public SortOrder BoundColumnSortOrder(int boundColumnIndex) {
			if (IsValidField(boundColumnIndex) && this.List is IBindingList list && list.SupportsSorting && list.IsSorted) {
				var property = list.SortProperty;
				if (property != null && property.Name == this.props[boundColumnIndex].Name)
					return list.SortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			}
			return SortOrder.None;
		}

		/// <summary>
		/// Returns the property of the data field, or null.
		/// </summary>
		public PropertyDescriptor GetDataField(int boundColumnIndex) {
			return IsValidField(boundColumnIndex) ? this.props[boundColumnIndex] : null;
		}

		/// <summary>
		/// Returns the value of the data field of the item at <paramref name="rowIndex"/>.
		/// </summary>
		public object GetValue(int boundColumnIndex, int rowIndex) {
			var list = this.List;
			if (!IsValidField(boundColumnIndex) || list == null || rowIndex < 0 || rowIndex >= list.Count)
				return null;

			return this.props[boundColumnIndex].GetValue(list[rowIndex]);
		}

		/// <summary>
		/// Writes the value of the data field of the item at <paramref name="rowIndex"/>.
		/// </summary>
		/// <returns>true when the value was written.</returns>
		public bool PushValue(int boundColumnIndex, int rowIndex, object value) {
			var list = this.List;
			if (!IsValidField(boundColumnIndex) || list == null || rowIndex < 0 || rowIndex >= list.Count)
				return false;

			var property = this.props[boundColumnIndex];
			if (property.IsReadOnly)
				return false;

			var item = list[rowIndex];
			// the edit is committed so data views and bound lists see the new value.
			if (item is IEditableObject editable)
				editable.BeginEdit();

			property.SetValue(item, value);

			if (item is IEditableObject edited)
				edited.EndEdit();

			return true;
		}

		/// <summary>
		/// Returns the error of the item at <paramref name="rowIndex"/>.
		/// </summary>
		public string GetError(int rowIndex) {
			var list = this.List;
			if (list == null || rowIndex < 0 || rowIndex >= list.Count)
				return string.Empty;

			return (list[rowIndex] as IDataErrorInfo)?.Error ?? string.Empty;
		}

		/// <summary>
		/// Returns the error of the data field of the item at <paramref name="rowIndex"/>.
		/// </summary>
		public string GetError(int boundColumnIndex, int rowIndex) {
			var list = this.List;
			if (!IsValidField(boundColumnIndex) || list == null || rowIndex < 0 || rowIndex >= list.Count)
				return string.Empty;

			return (list[rowIndex] as IDataErrorInfo)?[this.props[boundColumnIndex].Name] ?? string.Empty;
		}

		/// <summary>
		/// Adds a new item to the list; the list notifies the grid, which adds the row.
		/// </summary>
		public void AddNew() {
			this.currencyManager?.AddNew();
			this.currencyManager?.EndCurrentEdit();
		}

		/// <summary>
		/// Removes the item at <paramref name="rowIndex"/> from the list; the list notifies the grid, which removes the row.
		/// </summary>
		public void DeleteRow(int rowIndex) {
			var list = this.List;
			if (list == null || rowIndex < 0 || rowIndex >= list.Count)
				throw new ArgumentOutOfRangeException(nameof(rowIndex));

			if (list is IBindingList bindingList && !bindingList.AllowRemove)
				throw new InvalidOperationException(SR.GetString("DataGridView_CantRemoveRowsWithWrongSource"));

			this.currencyManager.RemoveAt(rowIndex);
		}

		/// <summary>
		/// Sorts the list by the data field; returns false when the list cannot sort itself.
		/// </summary>
		public bool Sort(int boundColumnIndex, ListSortDirection direction) {
			if (IsValidField(boundColumnIndex) && this.List is IBindingList list && list.SupportsSorting) {
				list.ApplySort(this.props[boundColumnIndex], direction);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Detaches the connection from the currency manager.
		/// </summary>
		public void Dispose() {
			if (this.currencyManager != null) {
				this.currencyManager.ListChanged -= CurrencyManager_ListChanged;
				this.currencyManager.MetaDataChanged -= CurrencyManager_MetaDataChanged;
				this.currencyManager = null;
			}
			this.props = null;
		}

		private bool IsValidField(int boundColumnIndex) {
			return this.props != null && boundColumnIndex > -1 && boundColumnIndex < this.props.Count;
		}

		private void CurrencyManager_ListChanged(object sender, ListChangedEventArgs e) {
			// field changes reload the properties before the grid remaps its columns.
			if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded
				|| e.ListChangedType == ListChangedType.PropertyDescriptorChanged
				|| e.ListChangedType == ListChangedType.PropertyDescriptorDeleted) {
				this.props = this.currencyManager?.GetItemProperties();
			}

			Application.RunInContext(this.owner, () => this.owner.OnDataConnectionListChanged(e));
		}

		private void CurrencyManager_MetaDataChanged(object sender, EventArgs e) {
			this.props = this.currencyManager?.GetItemProperties();
			Application.RunInContext(this.owner, () => this.owner.OnDataConnectionListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1)));
		}
	}
}
