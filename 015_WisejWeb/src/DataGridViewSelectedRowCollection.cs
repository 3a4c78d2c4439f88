using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a read-only collection of selected rows in a <see cref="DataGridView"/>.
	/// </summary>
	[ListBindable(false)]
	public class DataGridViewSelectedRowCollection : BaseCollection, IList, IList<DataGridViewRow>
	{
		/// <summary>
		/// A snapshot filled once in the constructor. Rows selected or deselected later are not
		/// reflected; a fresh collection must be built.
		/// </summary>
		List<DataGridViewRow> rows;

		internal DataGridViewSelectedRowCollection(DataGridView dataGrid)
		{
			if (dataGrid == null)
			{
				throw new ArgumentNullException("dataGrid");
			}

			rows = new List<DataGridViewRow>();

			// The null check above runs first, so a null grid never reaches this call.
			PopulateSelectedRows(dataGrid);
		}

		private void PopulateSelectedRows(DataGridView dataGrid)
		{
			// Only the two row selection modes fill the list. In any other mode the collection is
			// empty, even if some rows report Selected.
			DataGridViewSelectionMode mode = dataGrid.SelectionMode;
			if (mode == DataGridViewSelectionMode.FullRowSelect || mode == DataGridViewSelectionMode.RowHeaderSelect)
			{
				// The lock only excludes other code that locks the same Rows object while the scan
				// runs.
				lock (dataGrid.Rows)
				{
					// Entries keep the grid's row order. A row cannot be null here, because
					// reading Selected on it would throw.
					foreach (DataGridViewRow dataGridViewRow in dataGrid.Rows)
					{
						if (dataGridViewRow.Selected)
						{
							rows.Add(dataGridViewRow);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the element at the specified position in the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to return.</param>
		/// <returns>A <see cref="DataGridViewRow"/> at the specified position in the collection.</returns>
		public DataGridViewRow this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner
				// list.
				return rows[index];
			}
			set
			{
				throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
			}
		}

		/// <summary>
		/// Returns the inner list that contains the data used to populate the control.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IList"/> that contains the data used to populate the control.</returns>
		protected internal override IList List
		{
			get
			{
				// This exposes the inner list itself rather than a copy. Callers going through it
				// bypass the read-only members.
				return rows;
			}
		}

		#region IList Members
		int ICollection.Count
		{
			get
			{
				return rows.Count;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				// The sync root is this collection, not the grid's Rows object locked while
				// filling.
				return this;
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				// Fixed size and read-only. Every add, insert, remove, clear and set member throws
				// NotSupportedException.
				return true;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		object IList.this[int index]
		{
			get
			{
				return rows[index];
			}
			set
			{
				throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
			}
		}

		/// <summary>
		/// Clears the collection - not supported.
		/// </summary>
		/// <exception cref="System.NotSupportedException" />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Clear()
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		/// <summary>
		/// Determines whether a specified <see cref="DataGridViewRow"/> is a 
		/// member of the collection.
		/// </summary>
		/// <param name="row">The row to find in the collection.</param>
		/// <returns>
		/// <c>true</c> if the specified row is a member of the collection; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(DataGridViewRow row)
		{
			// The list never holds null, so a null row gives false.
			return (rows.IndexOf(row) != -1);
		}

		/// <summary>
		/// Returns the index of the specified row in the <see cref="DataGridViewSelectedRowCollection"/>.
		/// </summary>
		/// <param name="row">The row to find.</param>
		/// <returns>The index of the specified row in the collection, or -1 if the row is not found.</returns>
		public int IndexOf(DataGridViewRow row)
		{
			return rows.IndexOf(row);
		}

		/// <summary>
		/// Copies the elements of the collection to a specified array,
		/// starting the specified array index.
		/// </summary>
		/// <param name="array">The array to copy to.</param>
		/// <param name="index">The starting index of the target array.</param>
		public void CopyTo(DataGridViewRow[] array, int index)
		{
			// A null array, or one too short from index on, throws as List<T>.CopyTo does.
			rows.CopyTo(array, index);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Insert(int index, DataGridViewRow dataGridViewRow)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)rows).CopyTo(array, index);
		}

		IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection<DataGridViewRow>.Add(DataGridViewRow row)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool ICollection<DataGridViewRow>.Remove(DataGridViewRow row)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Clear()
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool IList.Contains(object value)
		{
			// A non-row value throws InvalidCastException. Null casts and gives false.
			return rows.Contains((DataGridViewRow)value);
		}

		int IList.IndexOf(object value)
		{
			// Same cast rule as Contains: a non-row throws, and null gives -1.
			return rows.IndexOf((DataGridViewRow)value);
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList<DataGridViewRow>.RemoveAt(int index)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}
		#endregion

		/// <summary>
		/// Returns a human readable string for this collection.
		/// </summary>
		/// <returns>The <see cref="String"/> representing this collection.</returns>
		public override string ToString()
		{
			// For example, two selected rows give "<base text>, Selected Rows: 2".
			return base.ToString() + ", Selected Rows: " + Count.ToString(CultureInfo.CurrentCulture);
		}
	}
}
