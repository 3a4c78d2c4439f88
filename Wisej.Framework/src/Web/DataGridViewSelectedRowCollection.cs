using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web;

/// <summary>
/// Represents a collection of rows selected in a DataGridView control.
/// </summary>
/// <remarks>
/// <see cref="T:Wisej.Web.DataGridView" />  objects will not update the <see cref="T:Wisej.Web.DataGridViewRow" /> objects in the <see cref="P:Wisej.Web.DataGridView.SelectedRows" /> property when the control's selection changes. Be sure to call <see cref="M:Wisej.Web.DataGridView.SelectedRows" /> after changes have been made to the <see cref="T:Wisej.Web.DataGridView" /> selection in your code so that you have the most up-to-date <see cref="T:Wisej.Web.DataGridViewRow" /> objects.
/// </remarks>
[ListBindable(false)]
[ApiCategory("Lists & Grids/DataGridView")]
public class DataGridViewSelectedRowCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewRow>, ICollection<DataGridViewRow>, IEnumerable<DataGridViewRow>
{
    /// <summary>
    /// Read-only IList view over the owning collection, so the base class reads the same row
    /// snapshot without copying rows.
    /// </summary>
    private class VirtualRowList : IList, ICollection, IEnumerable, IEnumerable<DataGridViewRow>
    {
        private DataGridViewSelectedRowCollection collection;

        internal VirtualRowList(DataGridViewSelectedRowCollection collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// Copies nothing: callers that copy through this view get an untouched array. Copying with
        /// the elements goes through the owning collection's ICollection.CopyTo.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new VirtualRowListEnumerator(collection);
        }

        public IEnumerator<DataGridViewRow> GetEnumerator()
        {
            return new VirtualRowListEnumerator(collection);
        }

        public object this[int index]
        {
            get
            {
                return collection[index];
            }
            set
            {
                throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
            }
        }

        public bool IsReadOnly => true;

        public bool IsFixedSize => true;

        public int Count => collection.Count;

        public object SyncRoot => collection.SyncRoot;

        public bool IsSynchronized => false;

        public int Add(object value)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        public void Clear()
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        public bool Contains(object value)
        {
            return collection.Contains((DataGridViewRow)value);
        }

        public int IndexOf(object value)
        {
            return collection.IndexOf((DataGridViewRow)value);
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        public void Remove(object value)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    private class VirtualRowListEnumerator : IEnumerator, IEnumerator<DataGridViewRow>, IDisposable
    {
        private int index = -1;

        private DataGridViewRow current;

        private DataGridViewSelectedRowCollection collection;

        public VirtualRowListEnumerator(DataGridViewSelectedRowCollection collection)
        {
            this.collection = collection;
        }

        public DataGridViewRow Current
        {
            get
            {
                // The row is fetched on first read of Current and cached until MoveNext or Reset
                // clears it.
                if (current == null)
                {
                    current = collection[index];
                }
                return current;
            }
        }

        object IEnumerator.Current => Current;

        public void Dispose()
        {
            Reset();
        }

        public bool MoveNext()
        {
            // Stops once index reaches Count - 1; an empty snapshot returns false on the first
            // call, and calls after the end never move index.
            if (index >= collection.Count - 1)
            {
                return false;
            }
            index++;
            current = null;
            return true;
        }

        public void Reset()
        {
            index = -1;
            current = null;
        }
    }

    /// <summary>
    /// Row indexes captured at construction, in ascending order, because the scan walks the rows
    /// from 0 up.
    /// </summary>
    private int[] selectedRows;

    private VirtualRowList list;

    private DataGridView dataGrid;

    private DataGridView DataGridView => dataGrid;

    /// <summary>
    /// Gets the row (<see cref="T:Wisej.Web.DataGridViewRow" />) at the specified index.
    /// </summary>
    /// <returns>
    /// The <see cref="T:Wisej.Web.DataGridViewRow" /> at the specified index.
    /// </returns>
    /// <param name="index">
    /// The index of the row to retrieve from the collection.
    /// </param>
    public DataGridViewRow this[int index]
    {
        get
        {
            // Goes through GetRealRow with the stored index, so the result reflects the rows at
            // read time; rows removed or moved after the snapshot shift what an index resolves to.
            return dataGrid.Rows.GetRealRow(selectedRows[index]);
        }
        set
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    protected internal override IList List => list;

    /// <summary>
    /// Gets the count of rows in the collection.
    /// </summary>
    /// <returns>
    /// The number of <see cref="T:Wisej.Web.DataGridViewRow" /> objects in the collection.
    /// </returns>
    public override int Count => selectedRows.Length;

    bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot => this;

    bool IList.IsFixedSize => true;

    bool IList.IsReadOnly => true;

    object IList.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    internal DataGridViewSelectedRowCollection(DataGridView dataGrid)
    {
        if (dataGrid == null)
        {
            throw new ArgumentNullException("dataGrid");
        }
        this.dataGrid = dataGrid;
        PopulateSelectedRows(dataGrid);
    }

    private void PopulateSelectedRows(DataGridView dataGrid)
    {
        DataGridViewRowCollection dataGridViewRowCollection = dataGrid.Rows;
        // Locks the row collection while scanning so the index list is taken from one consistent
        // state, as far as other code takes the same lock.
        lock (dataGridViewRowCollection)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < dataGridViewRowCollection.Count; i++)
            {
                // Selection is read from the row state flags by index, which avoids resolving each
                // row object during the scan.
                if (dataGridViewRowCollection.GetRowState(i).HasFlag(DataGridViewElementStates.Selected))
                {
                    list.Add(i);
                }
            }
            selectedRows = list.ToArray();
            // The view is built inside the lock, after selectedRows is assigned, so it never
            // exists without a snapshot.
            this.list = new VirtualRowList(this);
        }
    }

    /// <summary>
    /// Clears all rows from the collection.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Clear()
    {
        // Unlike the other mutators this one acts: it clears the whole grid selection and empties
        // the snapshot, and Count becomes 0. IList.Clear still throws.
        DataGridView.ClearSelection();
        selectedRows = new int[0];
    }

    /// <summary>
    /// Determines whether a specified row is in the collection.
    /// </summary>
    /// <returns>
    /// true if the row is located in the collection; otherwise, false.
    /// </returns>
    /// <param name="row">
    /// The <see cref="T:Wisej.Web.DataGridViewRow" /> to test for membership.
    /// </param>
    public bool Contains(DataGridViewRow row)
    {
        // Matches on row.Index, so a row whose index changed since the snapshot may be reported
        // wrongly; a null row throws NullReferenceException.
        return Array.IndexOf(selectedRows, row.Index) != -1;
    }

    /// <summary>
    /// Returns the index of the specified row in the collection.
    /// </summary>
    /// <returns>
    /// The zero-based index of the row within the collection.
    /// </returns>
    /// <param name="row">
    /// The <see cref="T:Wisej.Web.DataGridViewRow" /> to search for in the collection.
    /// </param>
    public int IndexOf(DataGridViewRow row)
    {
        return Array.IndexOf(selectedRows, row.Index);
    }

    /// <summary>
    /// Copies the elements of the collection to an array of type <see cref="T:Wisej.Web.DataGridViewRow" />, starting at the
    /// specified destination array index.
    /// </summary>
    /// <param name="array">
    /// The array that is the destination of the elements copied from this collection.
    /// </param>
    /// <param name="index">
    /// The zero-based index in <paramref name="array" /> at which copying begins.
    /// </param>
    public void CopyTo(DataGridViewRow[] array, int index)
    {
        ((ICollection)this).CopyTo(array, index);
    }

    void ICollection.CopyTo(Array array, int index)
    {
        if (array == null)
        {
            throw new ArgumentNullException("array");
        }
        DataGridViewRowCollection rows = dataGrid.Rows;
        for (int num = 0; num < selectedRows.Length; num++)
        {
            // Rows are resolved one by one through the indexer; a destination that is too short
            // throws midway, leaving earlier slots written.
            array.SetValue(this[num], num + index);
        }
    }

    IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator()
    {
        return list.GetEnumerator();
    }

    int IList.Add(object value)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    void ICollection<DataGridViewRow>.Add(DataGridViewRow row)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    /// <summary>
    /// Inserts the specified row in the collection at the specified location.
    /// </summary>
    /// <param name="index">
    /// The zero-based index of the row to insert.
    /// </param>
    /// <param name="dataGridViewRow">
    /// The <see cref="T:Wisej.Web.DataGridViewRow" /> to insert in the collection.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IList<DataGridViewRow>.Insert(int index, DataGridViewRow dataGridViewRow)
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
        return Contains((DataGridViewRow)value);
    }

    int IList.IndexOf(object value)
    {
        return IndexOf((DataGridViewRow)value);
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

    /// <summary>
    /// Returns a string that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return base.ToString() + ", Selected Rows: " + Count;
    }
}
