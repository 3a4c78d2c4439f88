using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a read-only collection of selected columns in a <see cref="DataGridView"/>.
	/// </summary>
	[ListBindable(false)]
	public class DataGridViewSelectedColumnCollection : BaseCollection, IList, IList<DataGridViewColumn>
	{
		/// <summary>
		/// A snapshot filled once in the constructor. Columns selected or deselected later are not
		/// reflected; a fresh collection must be built.
		/// </summary>
		List<DataGridViewColumn> columns;

		internal DataGridViewSelectedColumnCollection(DataGridView dataGrid)
		{
			if (dataGrid == null)
			{
				throw new ArgumentNullException("dataGrid");
			}

			columns = new List<DataGridViewColumn>();

			// The null check above runs first, so a null grid never reaches this call.
			PopulateSelectedColumns(dataGrid);
		}

		private void PopulateSelectedColumns(DataGridView dataGrid)
		{
			// Only the two column selection modes fill the list. In any other mode the collection
			// is empty, even if some columns report Selected.
			DataGridViewSelectionMode mode = dataGrid.SelectionMode;
			if (mode == DataGridViewSelectionMode.FullColumnSelect || mode == DataGridViewSelectionMode.ColumnHeaderSelect)
			{
				// The lock only excludes other code that locks the same Columns object while the
				// scan runs.
				lock (dataGrid.Columns)
				{
					// Entries keep the order of the grid's Columns collection. A column cannot be
					// null here, because reading Selected on it would throw.
					foreach (DataGridViewColumn dataGridViewColumn in dataGrid.Columns)
					{
						if (dataGridViewColumn.Selected)
						{
							columns.Add(dataGridViewColumn);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the element at the specified position in the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to return.</param>
		/// <returns>A <see cref="DataGridViewColumn"/> at the specified position in the collection.</returns>
		public DataGridViewColumn this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner
				// list.
				return columns[index];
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
				return columns;
			}
		}

		#region IList Members
		int ICollection.Count
		{
			get
			{
				return columns.Count;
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
				// The sync root is this collection, not the grid's Columns object locked while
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
				return columns[index];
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
		/// Determines whether a specified <see cref="DataGridViewColumn"/> 
		/// is a member of the collection.
		/// </summary>
		/// <param name="column">The column to find in the collection.</param>
		/// <returns>
		/// <c>true</c> if the specified column is a member of the collection; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(DataGridViewColumn column)
		{
			// The list never holds null, so a null column gives false.
			return (columns.IndexOf(column) != -1);
		}

		/// <summary>
		/// Returns the index of the specified column in the 
		/// <see cref="DataGridViewSelectedColumnCollection"/>.
		/// </summary>
		/// <param name="column">The column to find.</param>
		/// <returns>The index of the specified column in the collection, or -1 if the column is not found.</returns>
		public int IndexOf(DataGridViewColumn column)
		{
			return columns.IndexOf(column);
		}

		/// <summary>
		/// Copies the elements of the collection to a specified array, starting the specified 
		/// array index.
		/// </summary>
		/// <param name="array">The array to copy to.</param>
		/// <param name="index">The starting index of the target array.</param>
		public void CopyTo(DataGridViewColumn[] array, int index)
		{
			// A null array, or one too short from index on, throws as List<T>.CopyTo does.
			columns.CopyTo(array, index);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Insert(int index, DataGridViewColumn column)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)columns).CopyTo(array, index);
		}

		IEnumerator<DataGridViewColumn> IEnumerable<DataGridViewColumn>.GetEnumerator()
		{
			return columns.GetEnumerator();
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void ICollection<DataGridViewColumn>.Add(DataGridViewColumn column)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool ICollection<DataGridViewColumn>.Remove(DataGridViewColumn column)
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Clear()
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		bool IList.Contains(object value)
		{
			// A non-column value throws InvalidCastException. Null casts and gives false.
			return columns.Contains((DataGridViewColumn)value);
		}

		int IList.IndexOf(object value)
		{
			// Same cast rule as Contains: a non-column throws, and null gives -1.
			return columns.IndexOf((DataGridViewColumn)value);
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

		void IList<DataGridViewColumn>.RemoveAt(int index)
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
			// For example, three selected columns give "<base text>, Selected Columns: 3".
			return base.ToString() + ", Selected Columns: " + Count.ToString(CultureInfo.CurrentCulture);
		}
	}
}
