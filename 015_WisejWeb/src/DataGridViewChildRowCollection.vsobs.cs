using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	///  Represents a collection of DataGridViewRow objects.
	/// </summary>
	[ListBindable(false)]
	public class DataGridViewChildRowCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewRow>, ICollection<DataGridViewRow>, IEnumerable<DataGridViewRow> {

		DataGridViewRow parent;
		SynchronizedList<DataGridViewRow> rows;

		/// <summary>
		/// Used only by Empty, which has no parent and no rows.
		/// </summary>
		private DataGridViewChildRowCollection() {
			this.rows = new SynchronizedList<DataGridViewRow>(-1, null, this);
		}

		internal DataGridViewChildRowCollection(DataGridViewRow parentRow) {
			if (parentRow == null) {
				throw new ArgumentNullException("parentRow");
			}
			parent = parentRow;
			rows = new SynchronizedList<DataGridViewRow>(-1, null, this);
			PopulateChildRows(parentRow);
		}

		internal DataGridViewChildRowCollection(DataGridViewRow parentRow, IEnumerable<DataGridViewRow> childRows) {
			if (parentRow == null) {
				throw new ArgumentNullException("parentRow");
			}
			parent = parentRow;
			// Rows supplied by the caller are taken as given; no level or parent check is made
			// here.
			rows = new SynchronizedList<DataGridViewRow>(-1, childRows, this);
		}

		/// <summary>
		///  Populates the rows with the child rows.
		/// </summary>
		private void PopulateChildRows(DataGridViewRow parentRow) {
			// The collection itself is locked because SyncRoot returns this, so callers locking
			// SyncRoot wait for population to finish.
			lock (this) {
				var dataGridView = parentRow.DataGridView;
				// A row not yet attached to a grid has no rows to scan and keeps an empty
				// collection.
				if (dataGridView == null) {
					return;
				}

				var level = parentRow.Level;
				// Holding the grid's row list lock keeps Count and the indexes stable while the
				// block is read.
				lock (dataGridView.Rows) {
					// The scan starts just after the parent and walks forward, relying on
					// descendants being stored contiguously after their parent row.
					for (int i = parent.Index + 1, count = dataGridView.Rows.Count; i < count; i++) {
						var row = dataGridView.Rows[i];
						// if the row is a child.
						if (row.ParentRow == parentRow) {
							rows.Add(row);
						}
						// if the row is at the parent's level then the collection is complete.
						else if (row.Level <= level)
							break;
					}
				}
			}
		}

		public DataGridViewRow this[int index] {
			get {
				return rows[index];
			}
			set {
				throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
			}
		}

		protected internal override IList List {
			get {
				return rows;
			}
		}

		int ICollection.Count {
			get {
				return rows.Count;
			}
		}

		bool ICollection.IsSynchronized {
			get {
				return false;
			}
		}

		/// <summary>
		/// Callers must lock this instance to coordinate with PopulateChildRows.
		/// </summary>
		object ICollection.SyncRoot {
			get {
				return this;
			}
		}

		/// <summary>
		/// Size and contents are fixed once built; a changed hierarchy needs a new instance.
		/// </summary>
		bool IList.IsFixedSize {
			get {
				return true;
			}
		}

		bool IList.IsReadOnly {
			get {
				return true;
			}
		}

		object IList.this[int index] {
			get {
				return rows[index];
			}
			set {
				throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
			}
		}

		/// <summary>
		///  Not supported, the collection is read-only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Clear() {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		/// <summary>
		///  Specifies whether or not a particular row is contained within the collection.
		/// </summary>
		public bool Contains(DataGridViewRow row) {
			// A null row, or a row under another parent, returns false.
			return (rows.IndexOf(row) != -1);
		}

		/// <summary>
		///  Retrieves the index of a particular row
		/// </summary>
		/// <param name='row'> The specified DataGridViewRow to find the index for.
		/// </param>
		public int IndexOf(DataGridViewRow row) {
			return rows.IndexOf(row);
		}

		/// <summary>
		///  Copies a range of elements from an Array starting at the specified destination Array index.
		/// </summary>
		/// <param name='array'> The specified DataGridViewRow[] for where you want the elements copied to.</param>
		/// <param name='index'> The specified index for where you want to start copying from.
		/// </param>
		public void CopyTo(DataGridViewRow[] array, int index) {
			rows.CopyTo(array, index);
		}

		/// <summary>
		///  Not supported, the collection is read-only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Insert(int index, DataGridViewRow dataGridViewRow) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection.CopyTo(Array array, int index) {
			((ICollection)rows).CopyTo(array, index);
		}

		IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator() {
			return rows.GetEnumerator();
		}

		int IList.Add(object value) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection<DataGridViewRow>.Add(DataGridViewRow row) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool ICollection<DataGridViewRow>.Remove(DataGridViewRow row) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Clear() {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool IList.Contains(object value) {
			// The cast throws InvalidCastException when value is not a DataGridViewRow.
			return rows.Contains((DataGridViewRow) value);
		}

		int IList.IndexOf(object value) {
			return rows.IndexOf((DataGridViewRow) value);
		}

		void IList.Insert(int index, object value) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Remove(object value) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.RemoveAt(int index) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList<DataGridViewRow>.RemoveAt(int index) {
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		/// <summary>
		///  Return a type name string for debugging.
		/// </summary>
		public override string ToString() {
			return base.ToString() + ", Child Rows: " + Count;
		}

		/// <summary>
		///  An empty collection that is used internally.
		/// </summary>
		internal static readonly DataGridViewChildRowCollection Empty = new DataGridViewChildRowCollection();
	}

}
