using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents the collection of cells in a <see cref="DataGridViewRow"/>.
	/// </summary>
	[ListBindable(false)]
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellCollection : BaseCollection, IList, IEnumerable<DataGridViewCell> {

		private DataGridViewRow owner;
		private SynchronizedList<DataGridViewCell> items;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellCollection"/> class.
		/// </summary>
		/// <param name="dataGridViewRow">The <see cref="DataGridViewRow"/> that owns the collection.</param>
		public DataGridViewCellCollection(DataGridViewRow dataGridViewRow) {
			this.owner = dataGridViewRow ?? throw new ArgumentNullException(nameof(dataGridViewRow));
			this.items = new SynchronizedList<DataGridViewCell>(-1, null, this);
		}

		/// <summary>
		/// Gets the row that owns the collection.
		/// </summary>
		internal DataGridViewRow Owner {
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the list of cells.
		/// </summary>
		protected internal override IList List {
			get { return this.items; }
		}

		/// <summary>
		/// Gets or sets the cell at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the cell.</param>
		public DataGridViewCell this[int index] {
			get { return this.items[index]; }
			set {
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				if (value.OwningRow != null)
					throw new InvalidOperationException(SR.GetString("DataGridViewCellCollection_CellAlreadyBelongsToDataGridViewRow"));

				Detach(this.items[index]);
				this.items[index] = value;
				Attach(value, index);
				this.owner.Update();
			}
		}

		/// <summary>
		/// Gets or sets the cell in the specified column.
		/// </summary>
		/// <param name="column">The column of the cell.</param>
		public DataGridViewCell this[DataGridViewColumn column] {
			get {
				if (column == null)
					throw new ArgumentNullException(nameof(column));
				return this[column.Index];
			}
			set {
				if (column == null)
					throw new ArgumentNullException(nameof(column));
				this[column.Index] = value;
			}
		}

		/// <summary>
		/// Gets or sets the cell in the column with the specified name.
		/// </summary>
		/// <param name="columnName">The name of the column of the cell.</param>
		public DataGridViewCell this[string columnName] {
			get { return this[IndexOfColumn(columnName)]; }
			set { this[IndexOfColumn(columnName)] = value; }
		}

		/// <summary>
		/// Adds a cell to the collection.
		/// </summary>
		/// <param name="dataGridViewCell">The cell to add.</param>
		/// <returns>The position of the new cell.</returns>
		public virtual int Add(DataGridViewCell dataGridViewCell) {
			if (dataGridViewCell == null)
				throw new ArgumentNullException(nameof(dataGridViewCell));
			if (this.owner.DataGridView != null && !this.owner.IsVirtual && this.items.Count >= this.owner.DataGridView.Columns.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewCellCollection_OwningRowAlreadyBelongsToDataGridView"));

			this.items.Add(dataGridViewCell);
			Attach(dataGridViewCell, this.items.Count - 1);
			return this.items.Count - 1;
		}

		/// <summary>
		/// Adds an array of cells to the collection.
		/// </summary>
		/// <param name="dataGridViewCells">The cells to add.</param>
		public virtual void AddRange(params DataGridViewCell[] dataGridViewCells) {
			if (dataGridViewCells == null)
				throw new ArgumentNullException(nameof(dataGridViewCells));

			foreach (var cell in dataGridViewCells)
				Add(cell);
		}

		/// <summary>
		/// Returns true when the collection contains the specified cell.
		/// </summary>
		public virtual bool Contains(DataGridViewCell dataGridViewCell) {
			return this.items.Contains(dataGridViewCell);
		}

		/// <summary>
		/// Returns the index of the specified cell.
		/// </summary>
		public int IndexOf(DataGridViewCell dataGridViewCell) {
			return this.items.IndexOf(dataGridViewCell);
		}

		/// <summary>
		/// Inserts a cell into the collection at the specified index.
		/// </summary>
		internal void InsertInternal(int index, DataGridViewCell dataGridViewCell) {
			this.items.Insert(index, dataGridViewCell);
			Attach(dataGridViewCell, index);
		}

		/// <summary>
		/// Removes the cell at the specified index.
		/// </summary>
		internal void RemoveAtInternal(int index) {
			var cell = this.items[index];
			this.items.RemoveAt(index);
			Detach(cell);
		}

		/// <summary>
		/// Removes all the cells.
		/// </summary>
		internal void ClearInternal() {
			foreach (var cell in this.items.ToArray())
				Detach(cell);
			this.items.Clear();
		}

		// links the cell to the row, the grid and the column at the index.
		private void Attach(DataGridViewCell cell, int index) {
			cell.OwningRow = this.owner;
			var dataGridView = this.owner.DataGridView;
			cell.DataGridView = dataGridView;
			if (dataGridView != null && index < dataGridView.Columns.Count)
				cell.OwningColumn = dataGridView.Columns[index];
		}

		private static void Detach(DataGridViewCell cell) {
			cell.OwningRow = null;
			cell.OwningColumn = null;
			cell.DataGridView = null;
		}

		private int IndexOfColumn(string columnName) {
			var dataGridView = this.owner.DataGridView;
			var index = dataGridView == null ? -1 : dataGridView.Columns.IndexOf(columnName);
			if (index < 0)
				throw new ArgumentException(SR.GetString("DataGridViewColumnCollection_ColumnNotFound", columnName), nameof(columnName));

			return index;
		}

		IEnumerator<DataGridViewCell> IEnumerable<DataGridViewCell>.GetEnumerator() {
			return this.items.GetEnumerator();
		}

		#region IList

		bool IList.IsFixedSize => false;

		object IList.this[int index] {
			get { return this[index]; }
			set { this[index] = (DataGridViewCell)value; }
		}

		int IList.Add(object value) {
			return Add((DataGridViewCell)value);
		}

		void IList.Clear() {
			throw new NotSupportedException();
		}

		bool IList.Contains(object value) {
			return this.items.Contains(value as DataGridViewCell);
		}

		int IList.IndexOf(object value) {
			return this.items.IndexOf(value as DataGridViewCell);
		}

		void IList.Insert(int index, object value) {
			throw new NotSupportedException();
		}

		void IList.Remove(object value) {
			throw new NotSupportedException();
		}

		void IList.RemoveAt(int index) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
