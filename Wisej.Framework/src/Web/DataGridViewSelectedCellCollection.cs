using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;

namespace Wisej.Web;

/// <summary>
/// Represents a collection of cells selected in a DataGridView control.
/// </summary>
/// <remarks>
/// <para>
/// The collection returned by the <see cref="P:Wisej.Web.DataGridView.SelectedCells" /> property will not update dynamically in response to changes made to the grid. To ensure you have the most current data regarding the selected cells, call this property again to get another reference to the updated collection.
/// </para>
/// <para>
/// <see cref="T:Wisej.Web.DataGridViewRow" /> and
/// <see cref="T:Wisej.Web.DataGridViewColumn" /> also contain a selected cells collection which can be retrieved through the <see cref="M:Wisej.Web.DataGridViewRow.Cells" /> and
/// <see cref="M:Wisej.Web.DataGridViewColumn.Cells" />properties.
/// </para>
/// </remarks>
[ListBindable(false)]
[ApiCategory("Lists & Grids/DataGridView")]
public class DataGridViewSelectedCellCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewCell>, ICollection<DataGridViewCell>, IEnumerable<DataGridViewCell>
{
    /// <summary>
    /// Read-only IList view handed to the base collection; every read goes back to the owning
    /// collection, so it reflects the same snapshot and never copies cells.
    /// </summary>
    private class VirtualCellList : IList, ICollection, IEnumerable, IEnumerable<DataGridViewCell>
    {
        private DataGridViewSelectedCellCollection collection;

        internal VirtualCellList(DataGridViewSelectedCellCollection collection)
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
            return new VirtualCellListEnumerator(collection);
        }

        public IEnumerator<DataGridViewCell> GetEnumerator()
        {
            return new VirtualCellListEnumerator(collection);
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
            return collection.Contains((DataGridViewCell)value);
        }

        public int IndexOf(object value)
        {
            return collection.IndexOf((DataGridViewCell)value);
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

    /// <summary>
    /// Enumerates by position over the owning collection's snapshot, resolving each cell only when
    /// Current is read.
    /// </summary>
    private class VirtualCellListEnumerator : IEnumerator, IEnumerator<DataGridViewCell>, IDisposable
    {
        private int index = -1;

        private DataGridViewCell current;

        private DataGridViewSelectedCellCollection collection;

        public VirtualCellListEnumerator(DataGridViewSelectedCellCollection collection)
        {
            this.collection = collection;
        }

        public DataGridViewCell Current
        {
            get
            {
                // The cell is fetched on first read of Current and cached until the next MoveNext
                // or Reset, so repeated reads of Current cost one lookup.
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
            // Dispose only rewinds; the enumerator holds nothing that needs releasing.
            Reset();
        }

        public bool MoveNext()
        {
            // Stops once index reaches Count - 1; with an empty snapshot Count - 1 is -1, so the
            // first call returns false. Calls after the end keep returning false without moving
            // index.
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
    /// Cell addresses captured at construction: X is the column index and Y the row index. The
    /// snapshot does not follow later selection changes.
    /// </summary>
    private Point[] selectedCells;

    private VirtualCellList list;

    private DataGridView dataGrid;

    private DataGridView DataGridView => dataGrid;

    /// <summary>
    /// Gets a cell corresponding to the specified index in the collection of selected cells.
    /// </summary>
    /// <returns>
    /// The <see cref="T:Wisej.Web.DataGridViewCell" /> at the specified index.
    /// </returns>
    /// <param name="index">
    /// The index of the cell to retrieve from the collection.
    /// </param>
    public DataGridViewCell this[int index]
    {
        get
        {
            // Resolves the address against the grid's current rows, so if rows or columns were
            // removed after the snapshot this can return a different cell or throw.
            return dataGrid.Rows[selectedCells[index].Y][selectedCells[index].X];
        }
        set
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    protected internal override IList List => list;

    /// <summary>
    /// Gets the count of cells in the collection.
    /// </summary>
    /// <returns>
    /// The number of <see cref="T:Wisej.Web.DataGridViewCell" /> objects in the collection.
    /// </returns>
    public override int Count => selectedCells.Length;

    bool ICollection.IsSynchronized => false;

    /// <summary>
    /// The collection itself is the lock object, and the inner list hands out this same object as
    /// its own SyncRoot.
    /// </summary>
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

    internal DataGridViewSelectedCellCollection(DataGridView dataGrid)
    {
        if (dataGrid == null)
        {
            throw new ArgumentNullException("dataGrid");
        }
        this.dataGrid = dataGrid;
        // The grid must be stored before populating because the indexer reads dataGrid for every
        // lookup.
        PopulateSelectedCells(dataGrid);
    }

    private void PopulateSelectedCells(DataGridView dataGrid)
    {
        list = new VirtualCellList(this);
        // ToArray fixes the snapshot here; an empty selection gives a zero-length array, so Count
        // is 0 and enumeration yields nothing.
        selectedCells = dataGrid.Rows.SelectedCells.ToArray();
    }

    /// <summary>
    /// Clears all cell information from the selected cells collection.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Clear()
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    /// <summary>
    /// Determines whether a specified cell is in the collection.
    /// </summary>
    /// <returns>
    /// true if the cell is located in the collection; otherwise, false.
    /// </returns>
    /// <param name="cellAddress">
    /// The <see cref="T:System.Drawing.Point" /> containing the column and row index of the cell.
    /// </param>
    public bool Contains(Point cellAddress)
    {
        // Point equality compares X and Y, so membership is by address, not by cell instance.
        return selectedCells.Contains(cellAddress);
    }

    /// <summary>
    /// Determines whether a specified cell is in the collection.
    /// </summary>
    /// <returns>
    /// true if the cell is located in the collection; otherwise, false.
    /// </returns>
    /// <param name="cell">
    /// The <see cref="T:Wisej.Web.DataGridViewCell" /> to test for membership.
    /// </param>
    public bool Contains(DataGridViewCell cell)
    {
        // A null cell throws NullReferenceException here rather than returning false.
        return Contains(new Point(cell.ColumnIndex, cell.RowIndex));
    }

    /// <summary>
    /// Returns the index of the specified cell in the collection.
    /// </summary>
    /// <returns>
    /// The zero-based index of the cell within the collection.
    /// </returns>
    /// <param name="cellAddress">
    /// The <see cref="T:System.Drawing.Point" /> containing the column and row index of the cell.
    /// </param>
    public int IndexOf(Point cellAddress)
    {
        // Returns -1 when the address is not in the snapshot.
        return Array.IndexOf(selectedCells, cellAddress);
    }

    /// <summary>
    /// Returns the index of the specified cell in the collection.
    /// </summary>
    /// <returns>
    /// The zero-based index of the cell within the collection.
    /// </returns>
    /// <param name="cell">
    /// The <see cref="T:Wisej.Web.DataGridViewCell" /> to search for in the collection.
    /// </param>
    public int IndexOf(DataGridViewCell cell)
    {
        return IndexOf(new Point(cell.ColumnIndex, cell.RowIndex));
    }

    /// <summary>
    /// Copies the elements of the collection to an array of type <see cref="T:Wisej.Web.DataGridViewCell" />, starting at the
    /// specified destination array index.
    /// </summary>
    /// <param name="array">
    /// The array that is the destination of the elements copied from this collection.
    /// </param>
    /// <param name="index">
    /// The zero-based index in <paramref name="array" /> at which copying begins.
    /// </param>
    public void CopyTo(DataGridViewCell[] array, int index)
    {
        ((ICollection)this).CopyTo(array, index);
    }

    /// <summary>
    /// Inserts the specified cell in the collection at the specified location.
    /// </summary>
    /// <param name="index">
    /// The zero-based index of the cell to insert.
    /// </param>
    /// <param name="cell">
    /// The <see cref="T:Wisej.Web.DataGridViewCell" /> to insert in the collection.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Insert(int index, DataGridViewCell cell)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    void ICollection.CopyTo(Array array, int index)
    {
        if (array == null)
        {
            throw new ArgumentNullException("array");
        }
        DataGridViewRowCollection rows = dataGrid.Rows;
        for (int num = 0; num < selectedCells.Length; num++)
        {
            // Each element is resolved through the indexer while copying; an array that is too
            // short throws from SetValue partway through, leaving earlier slots already written.
            array.SetValue(this[num], num + index);
        }
    }

    IEnumerator<DataGridViewCell> IEnumerable<DataGridViewCell>.GetEnumerator()
    {
        return list.GetEnumerator();
    }

    int IList.Add(object value)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    void ICollection<DataGridViewCell>.Add(DataGridViewCell cell)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    bool ICollection<DataGridViewCell>.Remove(DataGridViewCell cell)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    void IList.Clear()
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    bool IList.Contains(object value)
    {
        // A value that is not a DataGridViewCell throws InvalidCastException instead of returning
        // false; the same applies to IList.IndexOf.
        return Contains((DataGridViewCell)value);
    }

    int IList.IndexOf(object value)
    {
        return IndexOf((DataGridViewCell)value);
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

    void IList<DataGridViewCell>.RemoveAt(int index)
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
        return base.ToString() + ", Selected Cells: " + Count;
    }
}
