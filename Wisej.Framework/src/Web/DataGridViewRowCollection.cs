using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;

using System.Linq;


namespace Wisej.Web
{
    using Base;
    using Core;

    /// <summary>
    /// Represents the collection of rows in a <see cref="DataGridView"/> control.
    /// </summary>
    [ListBindable(false)]
    [ApiCategory("Lists & Grids/DataGridView")]
    public class DataGridViewRowCollection : IList, IList<DataGridViewRow>
    {
        /// <summary>
        /// Bit removed from every state written by SetRowStateInternal, so it is never kept in
        /// rowStates.
        /// </summary>
        private const DataGridViewElementStates ExcludedRowState = (DataGridViewElementStates)0x100;

        private DataGridView dataGrid;
        /// <summary>
        /// One slot per row, parallel to rowStates; a null slot is a virtual row built on demand
        /// from the row template.
        /// </summary>
        private SynchronizedList<DataGridViewRow> rows;
        private VirtualRowList list;

        /// <summary>
        /// Per-row state flags, kept index-aligned with rows; every insert, remove and sort must
        /// update both lists together.
        /// </summary>
        private SynchronizedList<DataGridViewElementStates> rowStates;
        /// <summary>
        /// Selected cells as (column, row) points; the Y values must be shifted or dropped when
        /// rows move.
        /// </summary>
        private SynchronizedLinkedList<Point> selectedCells;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridViewRowCollection"/> class.
        /// </summary>
        /// <param name="dataGrid">The <see cref="DataGridView"/> to which the
        /// <see cref="DataGridViewRowCollection"/> belongs.</param>
        /// <exception cref="System.ArgumentNullException">dataGrid is null</exception>
        public DataGridViewRowCollection(DataGridView dataGrid)
        {
            if (dataGrid == null)
                throw new ArgumentNullException("dataGrid");

            this.dataGrid = dataGrid;
            this.list = new VirtualRowList(this);
            this.rows = new SynchronizedList<DataGridViewRow>(-1, null, this);
            this.selectedCells = new SynchronizedLinkedList<Point>(null, this);
            this.rowStates = new SynchronizedList<DataGridViewElementStates>(-1, null, this);
        }

        /// <summary>
        /// Occurs when the collection was changed.
        /// </summary>
        public event CollectionChangeEventHandler CollectionChanged;

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="element"></param>
        /// <param name="recreateNewRow">
        /// Indicates whether the collection changed by clearing it, thus
        /// the new row must be recreated.
        /// </param>
        protected virtual void OnCollectionChanged(CollectionChangeAction action, object element, bool recreateNewRow = false)
        {
            // Does nothing only when there is no listener and no grid.
            if (CollectionChanged == null && dataGrid == null)
                return;

            var e = new DataGridViewCollectionChangeEventArgs(action, element, recreateNewRow);
            if (CollectionChanged != null)
                CollectionChanged(this, e);

            // The grid is notified after the public event.
            dataGrid?.OnRowCollectionChanged(e);
        }

        #region Public properties

        /// <summary>
        /// Gets the number of rows in the collection.
        /// </summary>
        /// <remarks>
        /// The <see cref="Count" /> property returns the number of elements in the collection, 
        /// not the largest index value. Use this property to determine how many rows the collection has.
        /// </remarks>
        public int Count => rows.Count;

        internal int VisibleCount
        {
            get
            {
                // Counts rows whose state has the Visible flag.
                return rowStates.Sum(r => r.HasFlag(DataGridViewElementStates.Visible) ? 1 : 0);
            }
        }

        /// <summary>
        /// Gets the  <see cref="DataGridViewRow"/> at the specified index in the collection
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        public DataGridViewRow this[int index]
        {
            get
            {
                // Reading by index realizes a virtual row and stores it.
                return this.GetRealRow(index);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        internal SynchronizedLinkedList<Point> SelectedCells
        {
            get
            {
                return this.selectedCells;
            }
        }

        #endregion

        #region public methods

        internal void TrimExcess()
        {
            this.rows.TrimExcess();
            this.rowStates.TrimExcess();
        }

        /// <summary>
        /// Adds a new row to the collection.
        /// </summary>
        /// <returns></returns>
        public virtual int Add()
        {
            // Rows can be added only while the grid is unbound.
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            return this.AddInternal(null, isNewRow: false);
        }

        /// <summary>
        /// Adds a row initialized with the specified values.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public virtual int Add(params object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            if (dataGrid.VirtualMode)
                throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            return this.AddInternal(values, isNewRow: false);
        }

        /// <summary>
        /// Adds the specified row to the collection.
        /// </summary>
        /// <param name="row">A <see cref="DataGridViewRow"/> to add to the collection.</param>
        /// <returns></returns>
        public virtual int Add(DataGridViewRow row)
        {
            // A row cannot be added while the grid has no columns.
            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            return AddInternal(row, bulk: false, isNewRow: false);
        }

        /// <summary>
        /// Adds the specified number of rows to the collection.
        /// </summary>
        /// <param name="count">The number of rows to add.</param>
        /// <returns></returns>
        public virtual int Add(int count)
        {
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count", SR.GetString("DataGridViewRowCollection_CountOutOfRange"));

            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            // The template may not have more cells than the grid has columns.
            if (dataGrid.RowTemplate.CellCount > dataGrid.Columns.Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

            return AddCopiesInternal(dataGrid.RowTemplate, count, true);
        }

        /// <summary>
        /// Creates the specified number of copies of the row specified.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of the row to copy.</param>
        /// <param name="count">The number of copies to make.</param>
        /// <remarks>
        /// All cells including cell content are copied. 
        /// If the specified number of copies would add rows beyond the maximum number of rows, 
        /// no new rows will be added.
        /// </remarks>
        /// <returns></returns>
        public virtual int AddCopies(int rowIndex, int count)
        {
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            return AddCopiesInternal(rowIndex, count);
        }

        /// <summary>
        /// Creates a copy of the row specified.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of the row to copy.</param>
        /// <returns></returns>
        public virtual int AddCopy(int rowIndex)
        {
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            return AddCopiesInternal(rowIndex, 1);
        }

        /// <summary>
        /// Adds an array of rows to the end of the collection.
        /// </summary>
        /// <param name="newRows">
        /// An array of type <see cref="DataGridViewRow"/> that represents
        /// the rows to add to the collection.</param>
        public virtual void AddRange(params DataGridViewRow[] newRows)
        {
            if (newRows == null)
                throw new ArgumentNullException("newRows");

            // An empty array is a no-op, with no notice.
            if (newRows.Length == 0)
                return;

            if (newRows.Length == 1)
                AddInternal(newRows[0], bulk: false, isNewRow: false);
            else
            {
                if (dataGrid.DataSource != null)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

                if (dataGrid.Columns.Count == 0)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

                // With a new row the batch is inserted before it, so it stays last.
                if (dataGrid.NewRowIndex > -1)
                    InsertRange(this.Count - 1, newRows);
                else
                {
                    dataGrid.OnAddingRows(newRows);
                    rows.AddRange(newRows);
                    rowStates.AddRange(newRows.Select(r => r.State));
                    // The index of the first added row is taken after AddRange.
                    dataGrid.OnRowsAdded(index: newRows[0].Index, count: newRows.Length);
                    OnCollectionChanged(CollectionChangeAction.Refresh, null, false);
                }
            }
        }

        /// <summary>
        /// Appends the row, or inserts it before the new row when one is present, so the new row
        /// stays last.
        /// </summary>
        internal int AddInternal(DataGridViewRow row, bool bulk, bool isNewRow)
        {
            if (row.DataGridView != null)
                throw new InvalidOperationException(SR.GetString("DataGridView_RowAlreadyBelongsToDataGridView"));

            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (row.CellCount > dataGrid.Columns.Count)
                throw new ArgumentException(SR.GetString("DataGridViewRowCollection_TooManyCells"), "row");

            if (dataGrid.NewRowIndex > -1 && this.Count > 0)
            {
                // Inserting at Count - 1 keeps the new row at the end.
                return InsertInternal(this.Count - 1, row, bulk);
            }
            else
            {
                var state = row.State;

                // The grid is told before the row joins the lists; the state is read first, before
                // the grid takes the row.
                dataGrid.OnAddingRow(row);
                this.rowStates.Add(state);
                // A virtual row leaves a null slot and is realized on demand.
                this.rows.Add(row.IsVirtual ? null : row);

                // In bulk mode the caller raises one RowsAdded and one Refresh for the whole
                // batch.
                if (!bulk)
                {
                    // NewRowIndex is set before RowsAdded, so listeners already see the new row.
                    if (isNewRow)
                        dataGrid.NewRowIndex = row.Index;

                    dataGrid.OnRowsAdded(row.Index, 1);
                    OnCollectionChanged(CollectionChangeAction.Add, row, false);
                }

                return row.Index;
            }
        }

        internal int AddInternal(object[] values = null, bool isNewRow = false)
        {
            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (dataGrid.RowTemplate.CellCount > dataGrid.Columns.Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

            // A new row is a clone of the template with all cells at their new-row defaults, then
            // made visible.
            var row = (DataGridViewRow)dataGrid.RowTemplate.Clone();
            row.StateInternal |= DataGridViewElementStates.Visible;
            dataGrid.CompleteCellsCollection(row.Cells);

            if (row.CellCount > 0)
            {
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Value = cell.DefaultNewRowValue;
            }

            // Values are set before the row is added; in InsertInternal they are set after
            // insertion.
            if (values != null && values.Length > 0)
                row.SetValuesInternal(values);

            return AddInternal(row, bulk: false, isNewRow: isNewRow);
        }

        /// <summary>
        /// For virtual rows the same clone can be reused for every copy while the grid has not kept
        /// it, because each slot is nulled after the add.
        /// </summary>
        internal int AddCopiesInternal(DataGridViewRow rowTemplate, int count, bool virtualRows = false)
        {
            var bulk = count > 1;
            var total = count;
            // Captured before adding so the bulk notice starts at the first added row.
            var rowCount = this.rows.Count;
            DataGridViewRow row = null;

            while (total > 0)
            {
                if (virtualRows)
                {
                    if (row == null)
                    {
                        row = (DataGridViewRow)rowTemplate.Clone();
                        row.StateInternal &= ~(DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed);
                    }

                    row.IsVirtual = true;
                    row.DataGridView = null;

                    var index = this.AddInternal(row, bulk, isNewRow: false);
                    // The slot is cleared so it reads as virtual and is realized on demand.
                    if (this.rows[index] == row)
                        this.rows[index] = null;

                    // A row the grid has kept cannot be reused, so the next copy gets a fresh
                    // clone.
                    if (this.dataGrid.IsRowPosted(row))
                        row = null;
                }
                else
                {
                    row = (DataGridViewRow)rowTemplate.Clone();
                    row.StateInternal &= ~(DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed);
                    this.AddInternal(row, bulk, isNewRow: false);
                }

                total--;
            }

            if (bulk)
            {
                // With a new row the copies go in before it, so the first added index is one
                // lower.
                if (dataGrid.NewRowIndex > -1)
                    rowCount--;

                dataGrid.OnRowsAdded(rowCount, count);
                OnCollectionChanged(CollectionChangeAction.Refresh, null);
            }

            // Returns the last index, which is the new row when one is present.
            return this.Count - 1;
        }

        /// <summary>
        /// Appends count copies of the row at index; with a new row they are inserted before it.
        /// </summary>
        internal int AddCopiesInternal(int index, int count)
        {
            if (this.dataGrid.NewRowIndex != -1)
            {
                return this.InsertCopiesInternal(index, this.Count - 1, count);
            }
            else
            {
                int rowIndex = index;
                while (count > 0)
                {
                    this.AddCopiesInternal(this[rowIndex], 1, virtualRows: false);
                    count--;
                }

                return this.Count - 1;
            }
        }

        /// <summary>
        /// Inserts an empty row into the data grid view at the specified index.
        /// </summary>
        /// <param name="index">The zero-based row index of the row to insert.</param>
        /// <remarks>
        /// The row is inserted before the row currently located at the specified index. 
        /// After the insertion operation, the newly inserted row occupies the position indicated by <b>index</b>.
        /// </remarks>
        public virtual void Insert(int index)
        {
            if (dataGrid.VirtualMode)
                throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            this.InsertInternal(index);
        }

        /// <summary>
        /// Inserts a row with the specified values into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index to insert the new row into the collection.</param>
        /// <param name="values">The cell values for the new row.</param>
        /// <remarks>
        /// If you specify an array of objects, each object is placed in a cell, and the number of values should equal the number of cells in a row.
        /// <para>If there are fewer values than cells, the empty cells are initialized with their respective <see cref="DataGridViewCell.DefaultNewRowValue"/> value.</para>
        /// <para>If there are more values than cells, the additional values are ignored.</para>
        /// <para>The index is zero-based; therefore, the value of index must be greater than or equal to zero and less than or equal to the value of the <see cref="Count"/> property of the collection.</para>
        /// </remarks>
        public virtual void Insert(int index, params object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            if (dataGrid.VirtualMode)
                throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            this.InsertInternal(index, values);
        }

        /// <summary>
        /// Inserts the specified row into the collection before the row currently at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index to insert the <see cref="DataGridViewRow"/> into the collection.</param>
        /// <param name="row">The <see cref="DataGridViewRow"/> to insert.</param>
        /// <remarks>
        /// The row is inserted before the row currently located at the specified index. 
        /// After the insertion operation, the newly inserted row occupies the position indicated by <b>index</b>.
        /// </remarks>
        public virtual void Insert(int index, DataGridViewRow row)
        {
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            this.InsertInternal(index, row, false);
        }

        /// <summary>
        /// Inserts a copy of the row specified.
        /// </summary>
        /// <param name="indexSource">The zero-based index of the <see cref="DataGridViewRow"/> to copy.</param>
        /// <param name="indexDestination">The zero-based index of where to insert the copied row.</param>
        /// <remarks>
        /// All cells, including <see cref="DataGridViewButtonCell"/>, are copied. 
        /// The copy is made before the row currently located at the specified <b>indexDestination</b>. 
        /// After the insert operation, the newly created row copy occupies the position indicated by <b>indexDestination</b>.
        /// </remarks>
        public virtual void InsertCopy(int indexSource, int indexDestination)
        {
            this.InsertCopies(indexSource, indexDestination, 1);
        }

        /// <summary>
        /// Inserts the specified number of row copies into the collection starting at the specified index.
        /// </summary>
        /// <param name="indexSource">The zero-based index of the <see cref="DataGridViewRow"/> to copy.</param>
        /// <param name="indexDestination">The zero-based index of where to insert the copied rows.</param>
        /// <param name="count">The number of copies to make.</param>
        /// <remarks>
        /// All cells, including <see cref="DataGridViewButtonCell"/>, are copied. 
        /// The copies are made before the row currently located at the specified indexDestination. 
        /// After the insertion operation, the newly created row copies occupy the position indicated by indexDestination.
        /// </remarks>
        public virtual void InsertCopies(int indexSource, int indexDestination, int count)
        {
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            this.InsertCopiesInternal(indexSource, indexDestination, count);
        }

        /// <summary>
        /// Inserts the specified number of rows into the collection starting at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index to insert the new rows into the collection.</param>
        /// <param name="count">The number of rows to add to the collection.</param>
        public virtual void Insert(int index, int count)
        {
            if (dataGrid.DataSource != null)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

            // Inserting at Count appends; with a new row present the check below blocks that.
            if (index < 0 || this.Count < index)
                throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_IndexDestinationOutOfRange"));

            if (count <= 0)
                throw new ArgumentOutOfRangeException("count", SR.GetString("DataGridViewRowCollection_CountOutOfRange"));

            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (dataGrid.RowTemplate.CellCount > dataGrid.Columns.Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

            // Nothing may go after the new row, which must stay last.
            if (dataGrid.NewRowIndex != -1 && index == Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

            InsertCopiesInternal(dataGrid.RowTemplate, index, count, true);
        }

        /// <summary>
        /// Inserts an existing array of <see cref="DataGridViewRow"/> objects into the collection at the specified position.
        /// </summary>
        /// <param name="index">The zero-based index to insert the new row into the collection.</param>
        /// <param name="newRows">An array of type <see cref="DataGridViewRow"/> containing the rows to insert into the collection.</param>
        /// <remarks>
        /// The rows are inserted before the row currently located at the specified index. 
        /// After the insertion operation, all rows currently occupying positions at <b>index</b> and greater will be moved down to the position corresponding to their current index plus the length of the inserted array.
        /// </remarks>
        public virtual void InsertRange(int index, params DataGridViewRow[] newRows)
        {
            if (newRows == null)
                throw new ArgumentNullException("newRows");

            if (newRows.Length == 0)
                return;

            if (newRows.Length == 1)
                InsertInternal(index, newRows[0], bulk: false);
            else
            {
                if (index < 0 || index > this.Count)
                    throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_IndexDestinationOutOfRange"));

                if (dataGrid.NewRowIndex != -1 && index == Count)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

                if (dataGrid.DataSource != null)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

                if (dataGrid.Columns.Count == 0)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

                dataGrid.OnInsertingRows(index, newRows);
                rows.InsertRange(index, newRows);
                rowStates.InsertRange(index, newRows.Select(r => r.State));
                dataGrid.OnRowsAdded(index, newRows.Length);
                OnCollectionChanged(CollectionChangeAction.Refresh, null);
            }
        }

        /// <summary>
        /// Rows and rowStates are inserted together, with the grid notified in between; the state
        /// comes from the row before the grid takes it.
        /// </summary>
        internal int InsertInternal(int index, DataGridViewRow row, bool bulk)
        {
            if (index < 0 || this.Count < index)
                throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

            if (row == null)
                throw new ArgumentNullException("row");

            if (row.DataGridView != null)
                throw new InvalidOperationException(SR.GetString("DataGridView_RowAlreadyBelongsToDataGridView"));

            if (dataGrid.NewRowIndex != -1 && index == Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (row.CellCount > dataGrid.Columns.Count)
                throw new ArgumentException(SR.GetString("DataGridViewRowCollection_TooManyCells"), "row");

            rowStates.Insert(index, row.State);
            dataGrid.OnInsertingRow(index, row);
            // A virtual row leaves a null slot.
            rows.Insert(index, row.IsVirtual ? null : row);

            if (!bulk)
            {
                dataGrid.OnRowsAdded(row.Index, 1);
                OnCollectionChanged(CollectionChangeAction.Add, row, false);
            }

            return row.Index;
        }

        /// <summary>
        /// Unlike AddInternal, the values are set through SetValues after the row is in the grid.
        /// </summary>
        internal int InsertInternal(int index, object[] values = null)
        {
            if (dataGrid.Columns.Count == 0)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

            if (dataGrid.RowTemplate.CellCount > dataGrid.Columns.Count)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

            var row = (DataGridViewRow)dataGrid.RowTemplate.Clone();
            row.StateInternal |= DataGridViewElementStates.Visible;
            dataGrid.CompleteCellsCollection(row.Cells);

            if (row.CellCount > 0)
            {
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Value = cell.DefaultNewRowValue;
            }

            var position = InsertInternal(index, row, bulk: false);

            if (values != null && values.Length > 0)
                row.SetValues(values);

            return position;
        }

        internal int InsertCopiesInternal(DataGridViewRow rowTemplate, int index, int count, bool virtualRows = false)
        {
            var bulk = count > 1;
            var total = count;
            DataGridViewRow row = null;

            while (total > 0)
            {
                if (virtualRows)
                {
                    if (row == null)
                    {
                        row = (DataGridViewRow)rowTemplate.Clone();
                        row.StateInternal &= ~(DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed);
                    }

                    row.IsVirtual = true;
                    row.DataGridView = null;

                    // index is advanced on every copy so the copies stay in order.
                    var pos = this.InsertInternal(index++, row, bulk);
                    if (rows[pos] == row)
                        rows[pos] = null;

                    if (dataGrid.IsRowPosted(row))
                        row = null;
                }
                else
                {
                    row = (DataGridViewRow)rowTemplate.Clone();
                    row.StateInternal &= ~(DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed);
                    this.InsertInternal(index++, row, bulk);
                }
                total--;
            }

            if (bulk)
            {
                // By now index points past the last copy.
                dataGrid.OnRowsAdded(index - count, count);
                OnCollectionChanged(CollectionChangeAction.Refresh, null);
            }

            return this.Count - 1;
        }

        /// <summary>
        /// Each copy goes one slot further on; if the destination is at or before the source,
        /// inserts shift the source row, so the next copy reads it from its shifted position.
        /// </summary>
        internal int InsertCopiesInternal(int indexSource, int indexDestination, int count)
        {
            int rowIndex = indexSource;
            while (count > 0)
            {
                this.InsertCopiesInternal(this[rowIndex], indexDestination++, 1, virtualRows: false);
                if (indexDestination - 1 <= rowIndex)
                    rowIndex++;
                count--;
            }

            return this.Count - 1;
        }

        /// <summary>
        /// Returns the index of the specified row in the collection.
        /// </summary>
        /// <param name="row">A <see cref="DataGridViewRow"/> to find in the <see cref="DataGridViewRowCollection"/>.</param>
        /// <returns></returns>
        public int IndexOf(DataGridViewRow row)
        {
            return rows.IndexOf(row);
        }

        /// <summary>
        /// Removes the specified row from the collection.
        /// </summary>
        /// <param name="row">The <see cref="DataGridViewRow"/> to remove.</param>
        /// <returns></returns>
        public virtual void Remove(DataGridViewRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            if (row.DataGridView != this.dataGrid)
                throw new ArgumentException(SR.GetString("DataGridView_RowDoesNotBelongToDataGridView"), "row");

            this.RemoveAt(row.Index);
        }

        /// <summary>
        /// Removes the row at the specified index from the collection.
        /// </summary>
        /// <param name="index">The index of the row to remove.</param>
        /// <returns></returns>
        public virtual void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

            if (dataGrid.NewRowIndex == index)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CannotDeleteNewRow"));

            if (dataGrid.DataSource != null)
            {
                var list = dataGrid.DataConnection.List as IBindingList;
                // Removal goes through the bound list, which must allow removal and raise change
                // notices.
                if (list == null || !list.AllowRemove || !list.SupportsChangeNotification)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CantRemoveRowsWithWrongSource"));

                list.RemoveAt(index);
            }
            else
                this.RemoveAtInternal(index, false);
        }

        /// <summary>
        /// Removes the row and then its children one by one; returns the number removed, including
        /// descendants.
        /// </summary>
        internal int RemoveAtInternal(int index, bool bulk)
        {
            int rowsRemoved = 1;
            // A virtual row is built here so its children and detach can be handled.
            var row = GetVirtualRow(index, true);

            if (row.IsParent)
            {
                // The children are copied first, because removing each one changes ChildRows.
                DataGridViewRow[] removedRows = row.ChildRows.ToArray();
                foreach (DataGridViewRow removedRow in removedRows)
                    rowsRemoved += RemoveAtInternal(removedRow.Index, bulk);
            }

            dataGrid.OnRemovingRow(row);
            rows.RemoveAt(index);
            rowStates.RemoveAt(index);
            // Selected cells on the removed row are dropped; cells below keep their Y here.
            selectedCells.RemoveAll(c => c.Y == index);
            row.DetachFromDataGridView();

            if (!bulk)
            {
                dataGrid.OnRowsRemoved(index, 1);
                OnCollectionChanged(CollectionChangeAction.Remove, row);
            }

            return rowsRemoved;
        }

        internal void RemoveRange(int index, int count)
        {
            if (count == 0)
                return;

            if (index < 0 || index + count > this.Count)
                throw new ArgumentOutOfRangeException("index", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

            // Only the first index of the range is checked against the new row.
            if (dataGrid.NewRowIndex == index)
                throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CannotDeleteNewRow"));

            int rowsRemoved = 0;
            // Removes from the end toward index, so earlier indexes stay valid as rows go.
            for (int rowIndex = index + count - 1; rowIndex >= index; rowIndex--)
            {
                rowsRemoved += this.RemoveAtInternal(rowIndex, true);
            }

            dataGrid.OnRowsRemoved(index, rowsRemoved);
            OnCollectionChanged(CollectionChangeAction.Refresh, null);
        }

        /// <summary>
        /// Removes all rows from the <see cref="DataGridViewRowCollection"/>.
        /// </summary>
        public virtual void Clear()
        {
            if (dataGrid.DataSource != null)
            {
                var list = dataGrid.DataConnection.List as IBindingList;
                if (list == null || !list.AllowRemove || !list.SupportsChangeNotification)
                    throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CantClearRowCollectionWithWrongSource"));

                // The bound list is cleared; the grid rows follow its notices.
                list.Clear();
            }
            else
                ClearInternal(true);
        }

        /// <summary>
        /// recreateNewRow is passed on in the Refresh notice so the grid can rebuild its new row
        /// after the clear.
        /// </summary>
        internal void ClearInternal(bool recreateNewRow)
        {
            int count = this.Count;

            if (count == 0)
                return;

            dataGrid.OnClearingRows();
            // Rows, states and selected cells are cleared under one lock, so nothing sees them out
            // of step.
            lock (this)
            {
                rows.Clear();
                rows.TrimExcess();
                rowStates.Clear();
                rowStates.TrimExcess();
                selectedCells.Clear();
            }

            dataGrid.OnRowsRemoved(0, count);
            OnCollectionChanged(CollectionChangeAction.Refresh, null, recreateNewRow);
        }

        /// <summary>
        /// Determines whether the collection contains a specific row.
        /// </summary>
        /// <param name="row">The <see cref="DataGridViewRow"/> to locate in the collection.</param>
        /// <returns></returns>
        public virtual bool Contains(DataGridViewRow row)
        {
            return rows.Contains(row);
        }

        /// <summary>
        /// Copies the <see cref="DataGridViewRowCollection"/> entries to a one-dimensional Array instance at the specified index.
        /// </summary>
        /// <param name="array">The one-dimensional <b>Array</b> instance that is the destination of the values copied from the collection.</param>
        /// <param name="index"> The zero-based index in <b>array</b> where copying begins.</param>
        public void CopyTo(DataGridViewRow[] array, int index)
        {
            var rows = this.rows;
            lock (this)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    array[i + index] = GetRealRow(i);
                }
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Flat rows are sorted in place; with hierarchical rows the whole list is rebuilt from the
        /// sorted tree.
        /// </summary>
        internal void Sort(IComparer comparer, bool ascending)
        {
            if (rows.Count > 1)
            {
                lock (this)
                {
                    // Checked once before sorting, because the hierarchical path realizes all rows
                    // and rewrites the structure.
                    bool hierarchical = HasHierarchicalRows();
                    try
                    {
                        var data = dataGrid.DataConnection?.List;
                        if (dataGrid.DataSource != null && data == null)
                            throw new InvalidOperationException(SR.GetString("DataGridView_IBindingListNeedsToSupportSorting"));

                        if (!hierarchical)
                        {
                            DoLinearSort(this, data, new RowComparer(dataGrid, comparer, ascending, hierarchical: false));
                        }
                        else
                        {
                            // do not try to restore the selection after sorting. WinForms doesn't either, it just deselect everything.
                            dataGrid.ClearSelection();

                            var rootRows = new List<DataGridViewRow>();

                            // all existing virtual rows must be realized in order to rebuild the collection structure.
                            for (int i = 0; i < this.Count; i++)
                            {
                                var row = GetVirtualRow(i);
                                // Only top-level rows that have a child collection (Count not -1)
                                // are roots; their children are reached through ChildRows.
                                if (row.ChildRowsInternal.Count != -1 && row.ParentRow == null)
                                    rootRows.Add(row);
                            }

                            DoHierarchicalSort(this, data, rootRows, new RowComparer(dataGrid, comparer, ascending, hierarchical: true));

                            rows.Clear();
                            rowStates.Clear();
                            selectedCells.Clear();

                            // Depth-first flattening puts each parent directly before its
                            // children, in sorted order.
                            rows.AddRange(rootRows.Flatten<DataGridViewRow>(r => r.ChildRows));
                            rowStates.AddRange(rows.Select(r => r._state));

                            if (data == null)
                            {
                                var pos = 0;
                                rows.ForEach(r =>
                                {
                                    // ChildRows is reset after the rows are placed.
                                    r.ChildRows = null;
                                    r.Index = pos++;
                                });
                            }
                            else
                            {
                                var pos = 0;
                                // The data items are copied by their old row indexes before any
                                // Index is rewritten, so data[pos] gets the item of the row now at
                                // pos.
                                var copy = rows.Select(r => data[r.Index]).ToArray();
                                rows.ForEach(r =>
                                {
                                    r.ChildRows = null;
                                    data[pos] = copy[pos];
                                    r.Index = pos++;
                                });
                            }

                            // clear the virtual rows.
                            for (int i = 0; i < rows.Count; i++)
                            {
                                if (rows[i].IsVirtual)
                                    rows[i] = null;
                            }
                        }
                    }
                    finally
                    {
                        // Runs in finally, so Displayed flags match the new order even when the
                        // sort throws.
                        UpdateDisplayedState();
                    }
                }
            }
        }

        /// <summary>
        /// Marks as Displayed the first VisibleRowCount visible rows starting at
        /// FirstDisplayedRowIndex, and clears the flag everywhere else. Hidden rows do not use up
        /// the count.
        /// </summary>
        internal void UpdateDisplayedState()
        {
            int displayRows = dataGrid.VisibleRowCount;
            int r0 = dataGrid.FirstDisplayedRowIndex;

            for (int i = 0, rowCount = this.rows.Count; i < rowCount; i++)
            {
                DataGridViewElementStates rowState = this.GetRowState(i);
                if (i < r0 || displayRows <= 0 || !rowState.HasFlag(DataGridViewElementStates.Visible))
                {
                    if (rowState.HasFlag(DataGridViewElementStates.Displayed))
                        this.SetRowStateInternal(i, rowState & ~DataGridViewElementStates.Displayed);
                }
                else
                {
                    displayRows--;
                    if (!rowState.HasFlag(DataGridViewElementStates.Displayed))
                        this.SetRowStateInternal(i, rowState | DataGridViewElementStates.Displayed);
                }
            }
        }

        /// <summary>
        /// Shifts the Index of rows after an insert or remove by rowCount; zero is a no-op.
        /// </summary>
        internal void UpdateRowIndexes(int rowIndex, int rowCount)
        {
            if (rowCount == 0)
                return;

            lock (this)
            {
                if (rowCount > 0)
                    rowIndex += rowCount;

                for (var i = rowIndex; i < Count; i++)
                {
                    var row = rows[i];
                    if (row != null)
                        row.Index += rowCount;
                }

                // Selected cells from firstIndex on are shifted by the same count.
                int firstIndex = rowIndex - rowCount;
                selectedCells.ForEach(node =>
                {
                    Point cell = node.Value;
                    if (cell.Y >= firstIndex)
                        node.Value = new Point(cell.X, cell.Y + rowCount);
                });
            }
        }

        #endregion

        #region State management

        /// <summary>
        /// Returns the number of rows in the collection that match the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include from the count.</param>
        /// <returns></returns>
        public int GetRowCount(DataGridViewElementStates includeFilter)
        {
            // Only these six flags are accepted as filters; any other bit throws.
            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }

            // HasFlag needs every filter bit, so None matches every row.
            return rowStates.Sum(o => o.HasFlag(includeFilter) ? 1 : 0);
        }

        /// <summary>
        /// Returns the combined height of the rows in the collection that match the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include from the calculation.</param>
        /// <returns></returns>
        public int GetRowsHeight(DataGridViewElementStates includeFilter)
        {
            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }

            lock (this)
            {
                var height = 0;
                // A virtual row, a null slot, counts at the default row height.
                var rowHeight = dataGrid.DefaultRowHeight;
                var count = this.rowStates.Count;
                for (int i = 0; i < count; i++)
                {
                    if (this.rowStates[i].HasFlag(includeFilter))
                    {
                        var row = this.rows[i];
                        height += row != null ? row.Height : rowHeight;
                    }
                }

                return height;
            }
        }

        /// <summary>
        /// Retrieves the row index of the first row in the collection that matches the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">
        ///     includeFilter
        /// or
        ///     excludeFilter
        /// </exception>
        public int GetFirstRowIndex(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }
            if ((excludeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));
            }

            int index = -1;
            if (excludeFilter == DataGridViewElementStates.None)
                index = this.rowStates.FindIndex(o => o.HasFlag(includeFilter));
            else
                index = this.rowStates.FindIndex(o => o.HasFlag(includeFilter) && !o.HasFlag(excludeFilter));

            return index;
        }

        /// <summary>
        /// Retrieves the row object of the first row in the collection that matches the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetFirstRow(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetFirstRowIndex(includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves the row index of the last row in the collection that matches the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public int GetLastRowIndex(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }
            if ((excludeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));
            }

            int index = -1;
            if (excludeFilter == DataGridViewElementStates.None)
                index = this.rowStates.FindLastIndex(o => o.HasFlag(includeFilter));
            else
                index = this.rowStates.FindLastIndex(o => o.HasFlag(includeFilter) && !o.HasFlag(excludeFilter));

            return index;
        }

        /// <summary>
        /// Retrieves the row object of the last row in the collection that matches the specified state.
        /// </summary>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetLastRow(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetLastRowIndex(includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves the row index of the next row in the collection, beginning with the row after the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startRow">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public int GetNextRowIndex(DataGridViewRow startRow, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            if (startRow == null)
                throw new ArgumentNullException("startRow");

            return GetNextRowIndex(startRow.Index, includeFilter, excludeFilter);
        }

        /// <summary>
        /// Retrieves the row reference of the next row in the collection, beginning with the row after the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startRow">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetNextRow(DataGridViewRow startRow, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetNextRowIndex(startRow, includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves the row index of the next row in the collection, beginning with the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startIndex">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public int GetNextRowIndex(int startIndex, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            // -1 is allowed so the search can start at row 0 after the increment.
            if (startIndex < -1)
                throw new ArgumentOutOfRangeException("startIndex", SR.GetString("InvalidLowBoundArgumentEx", "startIndex", startIndex, -1));

            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }
            if ((excludeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));
            }

            // The search starts after startIndex.
            startIndex++;

            if (startIndex > -1 && startIndex < this.rows.Count)
            {
                if (excludeFilter == DataGridViewElementStates.None)
                    return this.rowStates.FindIndex(startIndex, o => o.HasFlag(includeFilter));
                else
                    return this.rowStates.FindIndex(startIndex, o => o.HasFlag(includeFilter) && !o.HasFlag(excludeFilter));
            }

            return -1;
        }

        /// <summary>
        /// Retrieves the row object of the next row in the collection, beginning with the row after the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startIndex">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetNextRow(int startIndex, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetNextRowIndex(startIndex, includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves the row index of the previous row in the collection that matches the specified state.
        /// </summary>
        /// <param name="startRow">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public int GetPreviousRowIndex(DataGridViewRow startRow, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            if (startRow == null)
                throw new ArgumentNullException("startRow");

            return GetPreviousRowIndex(startRow.Index, includeFilter, excludeFilter);
        }

        /// <summary>
        /// Retrieves the row object of the previous row in the collection that matches the specified state.
        /// </summary>
        /// <param name="startRow">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetPreviousRow(DataGridViewRow startRow, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetPreviousRowIndex(startRow, includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves the row index of the previous row in the collection, beginning with the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startIndex">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public int GetPreviousRowIndex(int startIndex, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            // Count is allowed so the search can start at the last row after the decrement.
            if (startIndex > this.Count)
                throw new ArgumentOutOfRangeException("startIndex", SR.GetString("InvalidHighBoundArgumentEx", "startIndex", startIndex, -1));

            if ((includeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));
            }
            if ((excludeFilter & ~(DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Frozen | DataGridViewElementStates.Resizable |
                                   DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible | DataGridViewElementStates.Selected)) != 0)
            {
                throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));
            }

            // The search starts before startIndex and runs backward.
            startIndex--;

            if (startIndex > -1 && startIndex < this.rowStates.Count)
            {
                if (excludeFilter == DataGridViewElementStates.None)
                    return this.rowStates.FindLastIndex(startIndex, o => o.HasFlag(includeFilter));
                else
                    return this.rowStates.FindLastIndex(startIndex, o => o.HasFlag(includeFilter) && !o.HasFlag(excludeFilter));
            }

            return -1;
        }

        /// <summary>
        /// Retrieves the row object of the previous row in the collection, beginning with the specified row, that matches the specified state.
        /// </summary>
        /// <param name="startIndex">The row to begin the search.</param>
        /// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to include in the search.</param>
        /// <param name="excludeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> enumeration values that specifies which values to exclude from the search.</param>
        /// <returns></returns>
        public DataGridViewRow GetPreviousRow(int startIndex, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
        {
            var index = GetPreviousRowIndex(startIndex, includeFilter, excludeFilter);
            return index < 0 ? null : GetRealRow(index);
        }

        /// <summary>
        /// Retrieves a bitwise combination of <see cref="DataGridViewElementStates"/> values that describes the current state of the specified row.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of the row.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">rowIndex</exception>
        public DataGridViewElementStates GetRowState(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= this.rows.Count)
                throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

            return rowStates[rowIndex];
        }

        internal void SetRowStateInternal(int rowIndex, DataGridViewElementStates state)
        {
            if (rowIndex < 0 || rowIndex >= this.rows.Count)
                throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

            // The excluded bit is stripped, so it never reaches the state list.
            rowStates[rowIndex] = state & ~ExcludedRowState;
        }

        /// <summary>
        /// Maps an index counted among visible rows to a collection index by adding the hidden rows
        /// passed. Example: with row 1 hidden, client index 1 maps to 2. Negative values are
        /// returned unchanged.
        /// </summary>
        internal int ToRealIndex(int row)
        {
            if (row < 0)
                return row;

            // finds the client index in the offsetted collection.
            lock (this)
            {
                var offset = 0;
                var clientRow = -1;
                var rowCount = this.Count;
                var states = this.rowStates;

                for (int i = 0; i < rowCount && clientRow < row; i++)
                {
                    if (states[i].HasFlag(DataGridViewElementStates.Visible))
                        clientRow++;
                    else
                        offset++;
                }

                row += offset;
            }

            return row;
        }

        /// <summary>
        /// The reverse of ToRealIndex: subtracts the hidden rows before index. Example: with row 1
        /// hidden, index 2 maps to 1.
        /// </summary>
        internal int ToClientIndex(int index)
        {
            if (index > -1)
            {
                // finds the server index in the visible collection.
                lock (this)
                {
                    var offset = 0;
                    var rowCount = Count;
                    var states = rowStates;

                    for (int i = 0; i < index && i < rowCount; i++)
                    {
                        if (!states[i].HasFlag(DataGridViewElementStates.Visible))
                            offset++;
                    }

                    index -= offset;
                }
            }

            return index;
        }

        #endregion

        #region row selection and frozen

        /// <summary>
        /// A null slot is a virtual row and is skipped here.
        /// </summary>
        internal bool HasHierarchicalRows()
        {
            return rows.Any(r => r != null && r.ParentRow != null);
        }

        /// <summary>
        /// Returns true only if the selection actually changed, so duplicates and removing an
        /// unselected cell give false.
        /// </summary>
        internal bool SetSelectedCell(int colIndex, int rowIndex, bool selected)
        {
            Point cell = new Point(colIndex, rowIndex);
            if (selected)
            {
                if (selectedCells.Contains(cell))
                    return false;

                selectedCells.Add(cell);
                return true;
            }
            else if (selectedCells.Contains(cell))
            {
                selectedCells.Remove(cell);
                return true;
            }

            return false;
        }

        internal bool IsCellSelected(int colIndex, int rowIndex)
        {
            // Column -1 asks whether any cell in the row is selected.
            if (colIndex == -1)
                return selectedCells.Any(c => c.Y == rowIndex);

            return selectedCells.Contains(new Point(colIndex, rowIndex));
        }

        /// <summary>
        /// Frozen rows must form a block at the top. Freezing a row freezes every row above it;
        /// unfreezing clears the rows below it. With no row given, everything above the lowest
        /// frozen row is frozen. Returns the number of rows that are both frozen and visible.
        /// </summary>
        internal int UpdateRowsFrozenState(DataGridViewRow rowChangingState)
        {
            if (Count == 0)
                return 0;

            int visibleFrozenRows = 0;
            lock (this)
            {
                int rowIndex = rowChangingState == null ? -1 : rowChangingState.Index;
                if (rowIndex > -1)
                {
                    if (!rowChangingState.Frozen)
                    {
                        for (int r = rowIndex + 1; r < Count; r++)
                        {
                            DataGridViewElementStates rowState = GetRowState(r);
                            SetRowStateInternal(r, rowState & ~DataGridViewElementStates.Frozen);
                        }
                    }
                    else
                    {
                        for (int r = 0; r < rowIndex; r++)
                        {
                            DataGridViewElementStates rowState = GetRowState(r);
                            SetRowStateInternal(r, rowState | DataGridViewElementStates.Frozen);
                        }
                    }
                }
                else
                {
                    bool frozenRowFound = false;
                    for (var r = Count - 1; r > -1; r--)
                    {
                        DataGridViewElementStates rowState = GetRowState(r);

                        if (rowState.HasFlag(DataGridViewElementStates.Frozen))
                            frozenRowFound = true;

                        if (frozenRowFound)
                            SetRowStateInternal(r, rowState | DataGridViewElementStates.Frozen);
                        else
                            SetRowStateInternal(r, rowState & ~DataGridViewElementStates.Frozen);
                    }
                }

                for (int r = 0; r < Count; r++)
                {
                    DataGridViewElementStates rowState = GetRowState(r);
                    // HasFlag with both bits needs each row to be frozen and visible.
                    if (rowState.HasFlag(DataGridViewElementStates.Frozen | DataGridViewElementStates.Visible))
                        visibleFrozenRows++;
                }
            }

            return visibleFrozenRows;
        }

        public override string ToString()
        {
            return base.ToString() + ", Rows: " + this.Count;
        }

        #endregion

        #region In-place Editing and Virtual mode

        /// <summary>
        /// Copies the <see cref="DataGridViewRowCollection"/> entries to a one-dimensional Array instance at the specified index.
        /// </summary>
        /// <param name="array">The one-dimensional <b>Array</b> instance that is the destination of the values copied from the collection.</param>
        /// <param name="index"> The zero-based index in <b>array</b> where copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            lock (this)
            {
                for (int i = 0; i < rows.Count; i++)
                    array.SetValue(GetRealRow(i), i + index);
            }
        }

        internal bool IsVirtualRow(int index)
        {
            // A null slot marks a virtual row.
            return index >= 0 && index < Count && rows[index] == null;
        }

        internal DataGridViewRow GetVirtualRow(int index, bool create = true)
        {
            DataGridViewRow row = null;
            return GetVirtualRow(index, ref row, create);
        }

        /// <summary>
        /// Returns the stored row if it is real; otherwise reuses the caller's virtual row,
        /// re-indexed, when it has the template's type, so a sort does not clone a row per
        /// comparison. With create false a null result is possible.
        /// </summary>
        internal DataGridViewRow GetVirtualRow(int index, ref DataGridViewRow row, bool create = true)
        {
            var r = rows[index];
            if (r != null && !r.IsVirtual)
                return r;

            var dataGrid = this.dataGrid;

            // try to reuse the supplied row.
            if (row != null && row.IsVirtual && row.GetType() == dataGrid.RowTemplate.GetType())
            {
                row.Index = index;
                return row;
            }

            // create a new one.
            if (create)
            {
                row = (DataGridViewRow)dataGrid.RowTemplate.Clone();
                row.Index = index;
                row.IsVirtual = true;
                row.DataGridView = dataGrid;
            }

            return row;
        }

        internal void ConvertToRealRow(int index)
        {
            GetRealRow(index);
        }

        /// <summary>
        /// Materializes a virtual slot by cloning the row template and storing it, so later reads
        /// return the same instance.
        /// </summary>
        internal DataGridViewRow GetRealRow(int index)
        {
            var row = rows[index];
            if (row == null || row.IsVirtual)
            {
                row = (DataGridViewRow)dataGrid.RowTemplate.Clone();
                row.Index = index;
                row.DataGridView = dataGrid;
                rows[index] = row;
            }
            return row;
        }

        private static void DoLinearSort(DataGridViewRowCollection collection, IList data, IComparer<DataGridViewRow> comparer)
        {
            var dataGrid = collection.dataGrid;
            var keepPosition = dataGrid.SortSelectionMode == DataGridViewSortSelectionMode.KeepPosition;
            var updatePosition = dataGrid.SortSelectionMode == DataGridViewSortSelectionMode.UpdatePosition;
            var rows = collection.rows;
            var rowStates = collection.rowStates;
            var selectedCells = collection.selectedCells;

            if (rows.Count > 0)
            {
                var sorter = new VirtualDepthLimitedQuickSort();
                // Frozen rows stay in place unless SortFrozenRows is set, so the sort starts after
                // them.
                var firstRow = dataGrid.SortFrozenRows ? 0 : dataGrid.FrozenRows;

                // A depth limit of 32 makes the quicksort switch to heapsort after 32 levels of
                // partitioning.
                sorter.Sort(collection, comparer, firstRow, rows.Count - 1, 32, (i, j) =>
                {
                    var rowI = rows[i] ?? collection.GetVirtualRow(i, false);
                    var rowJ = rows[j] ?? collection.GetVirtualRow(j, false);

                    // Both slots are cleared first, because a virtual row must leave a null slot
                    // behind and not be stored at its new position.
                    rows[i] = null;
                    rows[j] = null;

                    if (rowI != null && !rowI.IsVirtual)
                    {
                        rowI.Index = j;
                        rows[j] = rowI;
                    }
                    if (rowJ != null && !rowJ.IsVirtual)
                    {
                        rowJ.Index = i;
                        rows[i] = rowJ;
                    }

                    // States always swap with the rows, so each row keeps its own flags.
                    var stateI = rowStates[i];
                    var stateJ = rowStates[j];
                    rowStates[i] = stateJ;
                    rowStates[j] = stateI;

                    // KeepPosition moves the Selected flag back onto the slot, so the selection
                    // stays at the same position while the rows move under it.
                    if (keepPosition)
                    {
                        if (rowStates[i].HasFlag(DataGridViewElementStates.Selected) && !rowStates[j].HasFlag(DataGridViewElementStates.Selected))
                        {
                            rowStates[j] |= DataGridViewElementStates.Selected;
                            rowStates[i] &= ~DataGridViewElementStates.Selected;
                        }
                        else if (!rowStates[i].HasFlag(DataGridViewElementStates.Selected) && rowStates[j].HasFlag(DataGridViewElementStates.Selected))
                        {
                            rowStates[i] |= DataGridViewElementStates.Selected;
                            rowStates[j] &= ~DataGridViewElementStates.Selected;
                        }
                    }

                    // UpdatePosition makes selected cells follow their rows.
                    if (updatePosition && selectedCells.Count > 0)
                    {
                        selectedCells.ForEach(node =>
                        {
                            Point cell = node.Value;
                            if (cell.Y == i)
                                node.Value = new Point(cell.X, j);
                            else if (cell.Y == j)
                                node.Value = new Point(cell.X, i);
                        });
                    }

                    // The bound list is swapped in step with the rows, so row i keeps showing item
                    // i.
                    if (data != null)
                    {
                        try
                        {
                            var item = data[i];
                            data[i] = data[j];
                            data[j] = item;
                        }
                        catch
                        {
                            // For a DataView a failed swap is reported as unsupported sorting; for
                            // other lists the failure is ignored and only the grid order changes.
                            if (data is DataView)
                                throw new InvalidOperationException(SR.GetString("DataGridView_IBindingListNeedsToSupportSorting"));
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Sorts siblings by swapping their Index values and states, then recurses into each
        /// parent's children and rebuilds its child collection in sorted order.
        /// </summary>
        private static void DoHierarchicalSort(DataGridViewRowCollection collection, IList data, IList<DataGridViewRow> rootRows, IComparer<DataGridViewRow> comparer)
        {
            var rowStates = collection.rowStates;

            if (rootRows.Count > 1)
            {
                DepthLimitedQuickSort<DataGridViewRow>.Sort(rootRows, comparer, 0, rootRows.Count - 1, 32, (i, j) =>
                {
                    var indexI = rootRows[i].Index;
                    var indexJ = rootRows[j].Index;
                    rootRows[i].Index = indexJ;
                    rootRows[j].Index = indexI;

                    var stateI = rowStates[indexI];
                    var stateJ = rowStates[indexJ];
                    rowStates[indexI] = stateJ;
                    rowStates[indexJ] = stateI;

                    if (data != null)
                    {
                        var item = data[indexI];
                        data[indexI] = data[indexJ];
                        data[indexJ] = item;
                    }

                    // The return value is not used by the swap.
                    return false;
                });
            }

            foreach (var row in rootRows)
            {
                if (row.IsParent)
                {
                    var childRows = row.ChildRowsInternal.ToArray();
                    DoHierarchicalSort(collection, data, childRows, comparer);
                    row.ChildRows = new DataGridViewChildRowCollection(row, childRows);
                }
            }
        }

        #endregion

        #region IList, ICollection

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        int ICollection.Count
        {
            get
            {
                return rows.Count;
            }
        }

        /// <summary>
        /// Reports true with the collection itself as SyncRoot, the object the methods lock on.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get
            {
                return true;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        void ICollection<DataGridViewRow>.Add(DataGridViewRow row)
        {
            Add(row);
        }

        /// <summary>
        /// rows.IndexOf works only on realized rows, since virtual slots are null.
        /// </summary>
        bool ICollection<DataGridViewRow>.Remove(DataGridViewRow row)
        {
            var index = rows.IndexOf(row);
            if (index < 0)
                return false;

            RemoveAt(index);
            return true;
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool ICollection<DataGridViewRow>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        DataGridViewRow IList<DataGridViewRow>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IList.Add(object value)
        {
            return Add((DataGridViewRow)value);
        }

        void IList.Clear()
        {
            Clear();
        }

        bool IList.Contains(object value)
        {
            return rows.Contains((DataGridViewRow)value);
        }

        int IList.IndexOf(object value)
        {
            return rows.IndexOf((DataGridViewRow)value);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (DataGridViewRow)value);
        }

        void IList.Remove(object value)
        {
            Remove((DataGridViewRow)value);
        }

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        #endregion

        #region Sorting and virtual row list

        /// <summary>
        /// Quicksort over the collection that reads rows through GetVirtualRow with reused buffer
        /// rows, so comparing virtual rows does not realize them. All moves go through
        /// swapCallback.
        /// </summary>
        private class VirtualDepthLimitedQuickSort
        {
            private DataGridViewRow pivotRow;
            private DataGridViewRow virtualRow1;
            private DataGridViewRow virtualRow2;

            public void Sort(DataGridViewRowCollection rows, IComparer<DataGridViewRow> comparer, int left, int right, int depthLimit, Action<int, int> swapCallback)
            {
                do
                {
                    if (depthLimit == 0)
                    {
                        // bail early and fallback to heapsort in the next call.
                        HeapSort(rows, comparer, left, right, swapCallback);
                        return;
                    }

                    int i = left;
                    int j = right;

                    // pre-sort the low, middle (pivot), and high values in place.
                    int middle = GetMedian(i, j);
                    SwapIfGreater(rows, comparer, i, middle, swapCallback);  // swap the low with the mid point
                    SwapIfGreater(rows, comparer, i, j, swapCallback);       // swap the low with the high
                    SwapIfGreater(rows, comparer, middle, j, swapCallback);  // swap the middle with the high

                    // The pivot is read after the median-of-three swaps, so it holds the median
                    // value.
                    pivotRow = rows.GetVirtualRow(middle, ref pivotRow);

                    while (true)
                    {
                        while (i < rows.Count && comparer.Compare(rows.GetVirtualRow(i, ref virtualRow2), pivotRow) < 0)
                        {
                            i++;
                        }
                        while (j > -1 && comparer.Compare(pivotRow, rows.GetVirtualRow(j, ref virtualRow2)) < 0)
                        {
                            j--;
                        }

                        if (i > j)
                            break;

                        if (i < j)
                        {
                            Swap(rows, i, j, swapCallback);
                            // When a swap moves the pivot slot, a virtual pivot buffer is reloaded
                            // from the slot that now holds the pivot's value; a real pivot row is
                            // the same object wherever it goes.
                            if (i == middle || j == middle)
                            {
                                if (pivotRow.IsVirtual)
                                {
                                    if (i == middle)
                                        pivotRow = rows.GetVirtualRow(j, ref pivotRow);
                                    else if (j == middle)
                                        pivotRow = rows.GetVirtualRow(i, ref pivotRow);
                                }
                            }
                        }

                        // The guards keep i and j from overflowing at the int limits.
                        if (i != int.MaxValue)
                            i++;
                        if (j != int.MinValue)
                            j--;

                        if (i > j)
                            break;
                    }

                    depthLimit--;

                    // Recurses into the smaller part and loops over the larger one, so stack depth
                    // grows logarithmically.
                    if (j - left <= right - i)
                    {
                        if (left < j)
                            Sort(rows, comparer, left, j, depthLimit, swapCallback);
                        left = i;
                    }
                    else
                    {
                        if (i < right)
                            Sort(rows, comparer, i, right, depthLimit, swapCallback);
                        right = j;
                    }
                } while (left < right);
            }

            private static int GetMedian(int low, int hi)
            {
                // Written as low + half the span so that low + hi cannot overflow.
                return low + ((hi - low) >> 1);
            }

            /// <summary>
            /// Heap positions are 1-based counted from lo; n = hi - lo + 1, so lo 4 and hi 9 give a
            /// heap of 6.
            /// </summary>
            private void HeapSort(DataGridViewRowCollection rows, IComparer<DataGridViewRow> comparer, int lo, int hi, Action<int, int> swapCallback)
            {
                int n = hi - lo + 1;
                for (int i = n / 2; i >= 1; i--)
                {
                    DownHeap(rows, comparer, i, n, lo, swapCallback);
                }
                for (int i = n; i > 1; i--)
                {
                    Swap(rows, lo, lo + i - 1, swapCallback);
                    DownHeap(rows, comparer, 1, i - 1, lo, swapCallback);
                }
            }

            /// <summary>
            /// Uses a separate buffer row for each operand, so the two rows being compared are
            /// never the same buffer.
            /// </summary>
            private void DownHeap(DataGridViewRowCollection rows, IComparer<DataGridViewRow> comparer, int i, int n, int lo, Action<int, int> swapCallback)
            {
                int child;
                int position = lo + i - 1;

                while (i <= n / 2)
                {
                    child = 2 * i;
                    if (child < n && comparer.Compare(rows.GetVirtualRow(lo + child - 1, ref virtualRow1), rows.GetVirtualRow(lo + child, ref virtualRow2)) < 0)
                    {
                        child++;
                    }
                    if (comparer.Compare(rows.GetVirtualRow(position, ref virtualRow1), rows.GetVirtualRow(lo + child - 1, ref virtualRow2)) >= 0)
                        break;
                    Swap(rows, lo + i - 1, lo + child - 1, swapCallback);
                    i = child;
                }
            }

            private void SwapIfGreater(DataGridViewRowCollection rows, IComparer<DataGridViewRow> comparer, int a, int b, Action<int, int> swapCallback)
            {
                if ((a != b) &&
                    (comparer.Compare(rows.GetVirtualRow(a, ref virtualRow1), rows.GetVirtualRow(b, ref virtualRow2)) > 0))
                {
                    Swap(rows, a, b, swapCallback);
                }
            }

            private void Swap(DataGridViewRowCollection rows, int i, int j, Action<int, int> swapCallback)
            {
                swapCallback(i, j);
            }
        }

        private class RowComparer : IComparer<DataGridViewRow>
        {
            private bool ascending;
            private DataGridView dataGrid;
            private readonly IComparer customComparer;
            private int sortedColumnIndex = -1;
            private DataGridViewColumn sortedColumn;
            private int newRowIndex = -1;
            private bool hierachical;

            public RowComparer(DataGridView dataGrid, IComparer customComparer, bool ascending, bool hierarchical)
            {
                this.dataGrid = dataGrid;
                this.ascending = ascending;
                this.hierachical = hierarchical;
                this.customComparer = customComparer;
                newRowIndex = dataGrid.NewRowIndex;
                sortedColumn = dataGrid.SortedColumn;
                sortedColumnIndex = sortedColumn == null ? -1 : sortedColumn.Index;
            }

            /// <summary>
            /// The new row always sorts last, in either direction, because this check comes before
            /// the ascending flip.
            /// </summary>
            public int Compare(DataGridViewRow x, DataGridViewRow y)
            {
                if (x == y)
                    return 0;

                if (newRowIndex > -1)
                {
                    if (x.IsNewRow) return 1;
                    if (y.IsNewRow) return -1;
                }

                return CompareRows(x, y);
            }

            private int CompareRows(DataGridViewRow x, DataGridViewRow y)
            {
                if (x == y)
                    return 0;

                int result = 0;

                if (customComparer != null)
                {
                    result = customComparer.Compare(x, y);
                }
                else
                {
                    int xRowIndex = x.Index;
                    int yRowIndex = y.Index;

                    // Without a custom comparer this needs a sorted column; with none the index is
                    // -1.
                    object xValue = x.Cells[sortedColumnIndex].Value;
                    object yValue = y.Cells[sortedColumnIndex].Value;

                    if (!dataGrid.OnSortCompare(sortedColumn, xValue, yValue, xRowIndex, yRowIndex, out result))
                    {
                        if (Convert.IsDBNull(xValue))
                            xValue = null;

                        if (Convert.IsDBNull(yValue))
                            yValue = null;

                        // A y value of a different type is converted to x's type; if that fails
                        // both are compared as strings.
                        if (xValue != null && yValue != null && xValue.GetType() != yValue.GetType())
                        {
                            try
                            {
                                yValue = Convert.ChangeType(yValue, xValue.GetType());
                            }
                            catch (Exception ex)
                            {
                                LogManager.Log(ex);

                                xValue = xValue.ToString();
                                yValue = yValue.ToString();
                            }
                        }

                        // Null sorts before any non-null value when ascending; two nulls are
                        // equal.
                        if (xValue is IComparable || yValue is IComparable)
                            result = System.Collections.Comparer.Default.Compare(xValue, yValue);
                        else if (xValue != null)
                            result = yValue == null
                                ? -1
                                : System.Collections.Comparer.Default.Compare(xValue.ToString(), yValue.ToString());
                        else
                            result = yValue == null
                                ? 0
                                : 1;

                        // Ties fall back to row index order; the difference is returned before the
                        // ascending flip, so ties keep their original order in both directions.
                        if (result == 0)
                            return xRowIndex - yRowIndex;
                    }
                }

                return ascending ? result : -result;
            }
        }

        /// <summary>
        /// Implements the DataGridViewRowCollection.list property.
        /// </summary>
        private class VirtualRowList : IList, IEnumerable<DataGridViewRow>
        {
            private DataGridViewRowCollection collection;

            internal VirtualRowList(DataGridViewRowCollection collection)
            {
                this.collection = collection;
            }

            public void CopyTo(Array array, int index)
            {
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new VirtualRowListEnumerator(this.collection);
            }

            public IEnumerator<DataGridViewRow> GetEnumerator()
            {
                return new VirtualRowListEnumerator(this.collection);
            }

            public object this[int index]
            {
                get
                {
                    return this.collection[index];
                }
                set
                {
                    throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public bool IsFixedSize
            {
                get
                {
                    return true;
                }
            }

            public int Count
            {
                get
                {
                    return this.collection.Count;
                }
            }

            public object SyncRoot
            {
                get
                {
                    return ((ICollection)this.collection).SyncRoot;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    return false;
                }
            }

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
                return this.collection.Contains((DataGridViewRow)value);
            }

            public int IndexOf(object value)
            {
                return this.collection.IndexOf((DataGridViewRow)value);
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
        /// Rows are read lazily through the indexer, which realizes a virtual row only when Current
        /// is read.
        /// </summary>
        private class VirtualRowListEnumerator : IEnumerator, IEnumerator<DataGridViewRow>
        {
            private DataGridViewRow current;
            private DataGridViewRowCollection collection;
            private int index = -1;

            public VirtualRowListEnumerator(DataGridViewRowCollection collection)
            {
                this.collection = collection;
            }

            public DataGridViewRow Current
            {
                get
                {
                    if (this.current == null)
                        this.current = this.collection[index];

                    return this.current;
                }
            }

            object IEnumerator.Current => this.Current;

            public void Dispose()
            {
                this.Reset();
            }

            public bool MoveNext()
            {
                // Count is read on each step, so rows added or removed while enumerating change
                // how far it goes.
                if (this.index >= this.collection.Count - 1)
                    return false;

                this.index++;
                this.current = null;

                return true;
            }

            public void Reset()
            {
                this.index = -1;
                this.current = null;
            }
        }

        #endregion
    }
}
