using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web;

/// <summary>
/// Represents a collection of columns selected in a DataGridView control.
/// </summary>
/// <remarks>
/// <see cref="T:Wisej.Web.DataGridView" />  objects will not update the <see cref="T:Wisej.Web.DataGridViewColumn" /> objects in the <see cref="M:Wisej.Web.DataGridView.SelectedColumns" /> property when the control's selection changes. Be sure to call <see cref="M:Wisej.Web.DataGridView.SelectedColumns" /> after changes have been made to the <see cref="T:Wisej.Web.DataGridView" /> selection in your code so that you have the most up-to-date <see cref="T:Wisej.Web.DataGridViewColumn" /> objects.
/// </remarks>
[ListBindable(false)]
[ApiCategory("Lists & Grids/DataGridView")]
public class DataGridViewSelectedColumnCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewColumn>, ICollection<DataGridViewColumn>, IEnumerable<DataGridViewColumn>
{
    /// <summary>
    /// Column objects captured at construction, in the order the grid's Columns collection
    /// enumerates them.
    /// </summary>
    private DataGridViewColumn[] selectedColumns;

    /// <summary>
    /// Gets the selected column (<see cref="T:Wisej.Web.DataGridViewColumn" />) at the specified index.
    /// </summary>
    /// <returns>
    /// The <see cref="T:Wisej.Web.DataGridViewColumn" /> at the specified index.
    /// </returns>
    /// <param name="index">
    /// The index of the column to retrieve from the collection.
    /// </param>
    public DataGridViewColumn this[int index]
    {
        get
        {
            return selectedColumns[index];
        }
        set
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    /// <summary>
    /// The array itself serves as the base list; arrays report fixed size and reject Add and Remove
    /// through IList.
    /// </summary>
    protected internal override IList List => selectedColumns;

    int ICollection.Count => selectedColumns.Length;

    bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot => this;

    bool IList.IsFixedSize => true;

    bool IList.IsReadOnly => true;

    object IList.this[int index]
    {
        get
        {
            return selectedColumns[index];
        }
        set
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }
    }

    internal DataGridViewSelectedColumnCollection(DataGridView dataGrid)
    {
        if (dataGrid == null)
        {
            throw new ArgumentNullException("dataGrid");
        }
        PopulateSelectedColumns(dataGrid);
    }

    private void PopulateSelectedColumns(DataGridView dataGrid)
    {
        // Locks the Columns collection so the scan sees a consistent set; this only helps against
        // code that takes the same lock.
        lock (dataGrid.Columns)
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in dataGrid.Columns)
            {
                if (column.Selected)
                {
                    list.Add(column);
                }
            }
            // An empty selection yields a zero-length array, never null.
            selectedColumns = list.ToArray();
        }
    }

    /// <summary>
    /// Clears all column information from the collection.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Clear()
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    /// <summary>
    /// Determines whether a specified column is in the collection.
    /// </summary>
    /// <returns>
    /// true if <paramref name="column" /> exists in the collection; otherwise, false.
    /// </returns>
    /// <param name="column">
    /// The <see cref="T:Wisej.Web.DataGridViewColumn" /> to test for membership.
    /// </param>
    public bool Contains(DataGridViewColumn column)
    {
        // Membership is by reference equality on the column objects captured in the snapshot.
        return Array.IndexOf(selectedColumns, column) != -1;
    }

    /// <summary>
    /// Returns the index of the specified column in the collection.
    /// </summary>
    /// <returns>
    /// The zero-based index of the column within the collection.
    /// </returns>
    /// <param name="column">
    /// The <see cref="T:Wisej.Web.DataGridViewColumn" /> to search for in the collection.
    /// </param>
    public int IndexOf(DataGridViewColumn column)
    {
        return Array.IndexOf(selectedColumns, column);
    }

    /// <summary>
    /// Copies the elements of the collection to an array of type <see cref="T:Wisej.Web.DataGridViewColumn" />, starting at the specified destination array index.
    /// </summary>
    /// <param name="array">
    /// The array that is the destination of the elements copied from this collection.
    /// </param>
    /// <param name="index">
    /// The zero-based index in <paramref name="array" /> at which copying begins.
    /// </param>
    public void CopyTo(DataGridViewColumn[] array, int index)
    {
        ((ICollection)this).CopyTo(array, index);
    }

    /// <summary>
    /// Inserts the specified column in the collection at the specified location.
    /// </summary>
    /// <param name="index">
    /// The zero-based index of the column to insert.
    /// </param>
    /// <param name="column">
    /// The <see cref="T:Wisej.Web.DataGridViewColumn" /> to insert in the collection.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Insert(int index, DataGridViewColumn column)
    {
        throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
    }

    void ICollection.CopyTo(Array array, int index)
    {
        // Array.CopyTo checks bounds and element type, so an undersized or mismatched destination
        // throws before anything is written.
        selectedColumns.CopyTo(array, index);
    }

    IEnumerator<DataGridViewColumn> IEnumerable<DataGridViewColumn>.GetEnumerator()
    {
        return ((IEnumerable<DataGridViewColumn>)selectedColumns).GetEnumerator();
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
        // A non-column value throws InvalidCastException; a null value casts fine and is simply
        // not found.
        return Array.IndexOf(selectedColumns, (DataGridViewColumn)value) != -1;
    }

    int IList.IndexOf(object value)
    {
        return Array.IndexOf(selectedColumns, (DataGridViewColumn)value);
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

    /// <summary>
    /// Returns a string that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return base.ToString() + ", Selected Columns: " + Count;
    }
}
