using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides a collection of <see cref="DataGridViewRow" /> objects for a Web app <see cref="DataGridView" /> control.
	/// </summary>
	[ListBindable(false)]
	public class DataGridViewRowCollection : IList, ICollection, IEnumerable, IList<DataGridViewRow>, ICollection<DataGridViewRow>, IEnumerable<DataGridViewRow>
	{
		#region Fields

		private DataGridView dataGrid;
		private SynchronizedList<DataGridViewRow> rows;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewRowCollection" /> class.
		/// </summary>
		/// <param name="dataGrid">The <see cref="DataGridView" /> to which this collection belongs.</param>
		/// <exception cref="System.ArgumentNullException">dataGrid</exception>
		public DataGridViewRowCollection(DataGridView dataGrid)
		{
			if (dataGrid == null)
				throw new ArgumentNullException("dataGrid");

			this.dataGrid = dataGrid;
			// The list is created with this collection as its third argument.
			this.rows = new SynchronizedList<DataGridViewRow>(-1, null, this);
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when the collection has changed.
		/// </summary>
		public event CollectionChangeEventHandler CollectionChanged;

		#endregion

		#region Event Invokers

		/// <summary>
		/// Raises the CollectionChanged event.
		/// </summary>
		/// <param name="e">A CollectionChangeEventArgs that contains the event data.</param>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			if (this.CollectionChanged != null)
				this.CollectionChanged(this, e);

			// CollectionChanged subscribers are notified before the owning grid.
			if (dataGrid != null)
				dataGrid.OnRowCollectionChanged(e);
		}

		#endregion

		#region Public Count Property

		/// <summary>
		/// Gets the number of rows in the collection.
		/// </summary>
		/// <returns>
		/// The number of rows in the collection.
		/// </returns>
		public int Count
		{
			get { return this.rows.Count; }
		}

		#endregion

		#region Public Item(Index) Property

		/// <summary>
		/// Gets or sets the <see cref="DataGridViewRow" /> in the collection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the row to be retrieved.
		/// </param>
		/// <returns>
		/// The <see cref="DataGridViewRow" /> in the collection at the specified index.
		/// </returns>
		public DataGridViewRow this[int index]
		{
			get
			{
				return this.rows[index];
			}
			set
			{
				// Rows cannot be replaced by index; they must be removed and inserted instead.
				throw new NotSupportedException();
			}
		}

		#endregion

		#region Protected List Property

		/// <summary>
		/// Gets an <see cref="IList" /> that contains the list of <see cref="DataGridViewRow" />objects in this collection.
		/// </summary>
		/// <returns>
		/// An <see cref="IList" /> containing the list of rows currently in the collection.
		/// </returns>
		protected IList List
		{
			get { return this.rows; }
		}

		#endregion

		#region Internal TrimExcess Method

		/// <summary>
		/// Triggers the shrink of the underlying array.
		/// </summary>
		internal void TrimExcess()
		{
			this.rows.TrimExcess();
		}

		#endregion

		#region Public Add Methods

		/// <summary>
		/// Adds a row to the collection and populates it using the cell template.
		/// </summary>
		/// <returns>
		/// The index of the new entry in the collection.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="DataGridView" /> is a data-bound control.
		/// </exception>
		public virtual int Add()
		{
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			return this.AddInternal(null);
		}

		/// <summary>
		/// Adds a row to the collection populates it using the values supplied and the cell template.
		/// </summary>
		/// <param name="values">The values to populate the row with.</param>
		/// <returns>
		/// The index of the new entry in the collection.
		/// </returns>
		public virtual int Add(params object[] values)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			if (this.dataGrid.VirtualMode)
				throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			return this.AddInternal(values);
		}

		/// <summary>
		/// Adds a row to the collection.
		/// </summary>
		/// <param name="row">The configured row to add to the collection.</param>
		/// <returns>
		/// The index of the new entry in the collection.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual int Add(DataGridViewRow row)
		{
			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			return this.AddInternal(row, false);
		}

		/// <summary>
		/// Adds copies of the shared row to the collection, optionally populating the cells with new data.
		/// </summary>
		/// <param name="count">The number of copies of the shared row to add to the collection.</param>
		/// <returns>
		/// The index of the first row added to the collection.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">count</exception>
		/// <exception cref="System.InvalidOperationException">
		/// <see cref="DataGridView.Columns" />.Count == 0 -or- The shared row contains more cells than there are columns-or-The <see cref="DataGridView" /> is a data-bound control.
		/// </exception>
		/// <exception cref="InvalidOperationException"><see cref="DataGridView.VirtualMode" /> is true.</exception>
		public virtual int Add(int count)
		{
			// count must be at least 1. Zero and negative values throw.
			if (count <= 0)
				throw new ArgumentOutOfRangeException("count", SR.GetString("DataGridViewRowCollection_CountOutOfRange"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			// Template copies must fit the columns, otherwise the clones would have cells with no
			// column behind them.
			if (this.dataGrid.RowTemplate.CellCount > this.dataGrid.Columns.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

			return this.AddCopiesInternal(this.dataGrid.RowTemplate, count);
		}

		/// <summary>
		/// Adds copies of a row in the collection and populates them with a specified number of copies of the row's cells.
		/// </summary>
		/// <param name="rowIndex">The zero-based index of the row to copy.</param>
		/// <param name="count">The number of copies of the row to add to the collection.</param>
		/// <returns>
		/// The index of the first new row added to the collection.
		/// </returns>
		/// <exception cref="InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual int AddCopies(int rowIndex, int count)
		{
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			return this.AddCopiesInternal(rowIndex, count);
		}

		/// <summary>
		/// Adds a copy of a row in the collection and populates it with a copies of the original row's cells.
		/// </summary>
		/// <param name="rowIndex">The zero-based index of the row to copy.</param>
		/// <returns>
		/// The index of the new row added to the collection.
		/// </returns>
		/// <exception cref="InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual int AddCopy(int rowIndex)
		{
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			return this.AddCopiesInternal(rowIndex, 1);
		}

		/// <summary>
		/// Adds a collection of rows to the <see cref="DataGridView" />.
		/// </summary>
		/// <param name="newRows">
		/// An array of <see cref="DataGridViewRow" /> objects representing the rows to add.
		/// </param>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="DataGridView" /> is a data-bound control.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// The <paramref name="newRows" /> array is null. -or-A row in the
		/// <paramref name="newRows" /> array is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// A row in the <paramref name="newRows" /> array belongs to a <see cref="DataGridView" />.
		/// </exception>
		public virtual void AddRange(params DataGridViewRow[] newRows)
		{
			// Verify rows
			if (newRows == null)
				throw new ArgumentNullException("newRows");

			if (newRows.Length == 0)
				return;

			// A single row goes through AddInternal, which does not check DataSource here. The
			// data-bound check below applies only to batches of two or more rows.
			if (newRows.Length == 1)
			{
				this.AddInternal(newRows[0], false);
				return;
			}

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			// When a new row exists, the batch is inserted before it. The index Count - 1 places
			// the rows just ahead of the new row.
			if (this.dataGrid.NewRowIndex > -1)
			{
				this.InsertRange(this.Count - 1, newRows);
			}
			else
			{
				// The rows are added as a block. Individual rows are not checked for null,
				// ownership or cell count along this path.
				this.dataGrid.OnAddingRows(newRows);

				this.rows.AddRange(newRows);

				// newRows[0].Index is read after AddRange, so it gives the position the batch was
				// added at.
				this.dataGrid.OnRowsAdded(newRows[0].Index, newRows.Length);
				this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		#endregion

		#region Internal Add Methods

		/// <summary>
		/// Adds a row to the list of currently added rows without re-configuring the cells each time.
		/// </summary>
		/// <returns>
		/// The index of the new entry in the collection.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// The row already belongs to a <see cref="DataGridView" />.
		/// -or-
		/// <see cref="DataGridView.Columns" /> count == 0.
		/// </exception>
		/// <exception cref="System.ArgumentException">The row contains more cells than there are columns.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="row" /> is null.</exception>
		internal int AddInternal(DataGridViewRow row, bool bulk)
		{
			if (row == null)
				throw new ArgumentNullException("row");

			if (row.DataGridView != null)
				throw new InvalidOperationException(SR.GetString("DataGridView_RowAlreadyBelongsToDataGridView"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (row.CellCount > this.dataGrid.Columns.Count)
				throw new ArgumentException(SR.GetString("DataGridViewRowCollection_TooManyCells"), "row");

			// While a new row exists, appending becomes an insert just before it, so the new row
			// stays last. The Count > 0 check lets the very first row be appended directly.
			if (this.dataGrid.NewRowIndex > -1 && this.Count > 0)
			{
				return this.InsertInternal(this.Count - 1, row, bulk);
			}
			else
			{
				this.dataGrid.OnAddingRow(row);

				this.rows.Add(row);

				if (!bulk)
				{
					this.dataGrid.OnRowsAdded(row.Index, 1);
					this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, row));
				}
			}

			// The index is read from the row after insertion, so it reflects any repositioning
			// done by the list.
			return row.Index;
		}

		/// <summary>
		/// Adds a <see cref="DataGridViewRow" /> to the <see cref="DataGridView" /> using an array of values.
		/// </summary>
		/// <param name="values">
		/// The values to place in the cells of the row added to the Rows collection.
		/// The values are assigned to cells in left-to-right order. If null then the cells are
		/// assigned the <see cref="DataGridViewCell.DefaultNewRowValue" />.
		/// </param>
		/// <returns>
		/// The index of the created row in the Rows collection.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// <see cref="DataGridView.Columns" /> count == 0.
		/// -or-
		/// The template row contains more cells than there are columns.
		/// </exception>
		internal int AddInternal(object[] values = null)
		{
			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (this.dataGrid.RowTemplate.CellCount > this.dataGrid.Columns.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

			DataGridViewRow row = (DataGridViewRow)this.dataGrid.RowTemplate.Clone();
			// Rows made from the template are always visible, whatever the template's state.
			row.State |= DataGridViewElementStates.Visible;

			foreach (DataGridViewCell dataGridViewCell in row.Cells)
			{
				dataGridViewCell.Value = dataGridViewCell.DefaultNewRowValue;
			}

			// The row is added first and only then filled with values, so SetValues runs on a row
			// that already belongs to the grid.
			int num = this.AddInternal(row, false);

			if (values != null && values.Length != 0)
				row.SetValues(values);

			return num;
		}

		/// <summary>
		/// Adds a copies of the shared row to the <see cref="DataGridView" />.
		/// </summary>
		/// <param name="rowTemplate">The row to copy in to the rows collection.</param>
		/// <param name="count">The number of copies of the shared row to add to the collection.</param>
		/// <returns>
		/// The index of the last row added to the collection.
		/// </returns>
		internal int AddCopiesInternal(DataGridViewRow rowTemplate, int count)
		{
			// When more than one row is added, per-row notifications are suppressed and a single
			// OnRowsAdded plus a Refresh event is raised at the end. A single copy uses the normal
			// per-row Add notification.
			bool saveCollectionChanged = count > 1;

			// The size is saved before the rows are added to report
			// the index of the first new row.
			int rowCount = rows.Count;

			for (int preferredRowCount = count; preferredRowCount > 0; preferredRowCount--)
			{
				DataGridViewRow row = (DataGridViewRow)rowTemplate.Clone();
				// Copies never inherit the template's Displayed or Selected flags.
				row.State &= ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected);
				this.AddInternal(row, saveCollectionChanged);
			}

			if (saveCollectionChanged)
			{
				// if there is a NewRow, this was not accounted for when adding the rows
				// and is now subtracted.
				if (this.dataGrid.NewRowIndex > -1)
				{
					// When a new row exists, each copy is inserted before it, so the first copy
					// lands at the old count minus 1. Example: 5 rows including the new row gives
					// a first copy at index 4.
					rowCount--;
				}

				this.dataGrid.OnRowsAdded(rowCount, count);
				this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}

			return this.Count - 1;
		}

		/// <summary>
		/// Adds copies of a row in the collection and populates it with a specified number of copies of the row's cells.
		/// </summary>
		/// <param name="index">The zero-based index of the row to copy.</param>
		/// <param name="count">The number of copies of the row to add to the collection.</param>
		/// <returns>
		/// The index of the last row added to the collection.
		/// </returns>
		internal int AddCopiesInternal(int index, int count)
		{
			// With a new row present, copies are inserted just before it, since appending would
			// place them after the new row.
			if (this.dataGrid.NewRowIndex != -1)
			{
				return this.InsertCopiesInternal(index, this.Count - 1, count);
			}

			// The same source row is copied each time, so count=2 from index 3 adds two copies of
			// row 3. Each single copy raises its own notification.
			for (int destinationIndex = index; count > 0; count--)
			{
				this.AddCopiesInternal(rows[index], 1);
				destinationIndex++;
			}

			return this.Count - 1;
		}

		#endregion

		#region Public Insert Methods

		/// <summary>
		/// Inserts an empty row into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		/// <exception cref="System.InvalidOperationException"><see cref="DataGridView.VirtualMode" /> is true</exception>
		public virtual void Insert(int index)
		{
			if (this.dataGrid.VirtualMode)
				throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			this.InsertInternal(index, null);
		}

		/// <summary>
		/// Inserts an row into the collection at the specified index, populating it using the values supplied and the cell template.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <param name="values">The values to populate the row with.</param>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual void Insert(int index, params object[] values)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			if (this.dataGrid.VirtualMode)
				throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			this.InsertInternal(index, values);
		}

		/// <summary>
		/// Inserts a row into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <param name="row">The configured row to insert into the collection.</param>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual void Insert(int index, DataGridViewRow row)
		{
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			this.InsertInternal(index, row, false);
		}

		/// <summary>
		/// Inserts a copy of an existing row into the collection at the specified index, optionally pre-populating the cells with copies of the original row's cells.
		/// </summary>
		/// <param name="indexSource">The zero-based index of the row to copy.</param>
		/// <param name="indexDestination">The zero-based index position at which to insert the new row.</param>
		/// <exception cref="InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		/// <exception cref="InvalidOperationException"><see cref="DataGridView.DataSource" /> is not null.</exception>
		public virtual void InsertCopy(int indexSource, int indexDestination)
		{
			this.InsertCopies(indexSource, indexDestination, 1);
		}

		/// <summary>
		/// Inserts copies of an existing row into the collection at the specified index, optionally pre-populating the cells with copies of the original row's cells.
		/// </summary>
		/// <param name="indexSource">The zero-based index of the row to copy.</param>
		/// <param name="indexDestination">The zero-based index position at which to insert the new row.</param>
		/// <param name="count">The number of copies of the original row to insert into the collection.</param>
		/// <exception cref="InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		/// <exception cref="InvalidOperationException"><see cref="DataGridView.DataSource" /> is not null.</exception>
		public virtual void InsertCopies(int indexSource, int indexDestination, int count)
		{
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			this.InsertCopiesInternal(indexSource, indexDestination, count);
		}

		/// <summary>
		/// Inserts copies of the shared row into the collection at the specified index, optionally pre-populating the cells with new data.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <param name="count">The number of copies of the shared row to add to the collection.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is less than zero or greater than the number of rows.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="count" /> is less than one.</exception>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		/// <exception cref="System.InvalidOperationException"><see cref="DataGridView.Columns" />.Count == 0 . -or- The shared row contains more cells than there are columns.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="index" /> equals the number of rows and the collection contains the new row.</exception>
		public virtual void Insert(int index, int count)
		{
			// Verify insert
			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			// index may equal Count (append), but not when a new row exists, as checked below.
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_IndexDestinationOutOfRange"));

			if (count <= 0)
				throw new ArgumentOutOfRangeException("count", SR.GetString("DataGridViewRowCollection_CountOutOfRange"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (this.dataGrid.RowTemplate.CellCount > this.dataGrid.Columns.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

			// Nothing may be inserted after the new row, because it must remain the last row.
			if (this.dataGrid.NewRowIndex != -1 && index == this.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

			this.InsertCopiesInternal(this.dataGrid.RowTemplate, index, count);
		}

		/// <summary>
		/// Inserts a collection of existing rows into the <see cref="DataGridView" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index value at which to insert the rows.</param>
		/// <param name="newRows">An array of <see cref="DataGridViewRow" /> objects representing the rows to insert.</param>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is a data-bound control.</exception>
		public virtual void InsertRange(int index, params DataGridViewRow[] newRows)
		{
			if (newRows == null)
				throw new ArgumentNullException("newRows");

			if (newRows.Length == 0)
				return;

			// As in AddRange, a single row skips the bound-source check in this method and relies
			// on InsertInternal.
			if (newRows.Length == 1)
			{
				this.InsertInternal(index, newRows[0], false);
				return;

			}
			// Verify insert
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_IndexDestinationOutOfRange"));

			if (this.dataGrid.NewRowIndex != -1 && index == this.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

			if (this.dataGrid.DataSource != null)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_AddUnboundRow"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			// The grid is notified before the list changes, and the added-rows event comes after,
			// with the insertion index and the batch size.
			this.dataGrid.OnInsertingRows(index, newRows);

			this.rows.InsertRange(index, newRows);

			this.dataGrid.OnRowsAdded(index, newRows.Length);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		#endregion

		#region Internal Insert Methods

		/// <summary>
		/// Inserts a row into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <exception cref="System.InvalidOperationException">The row already belongs to a <see cref="DataGridView" />.
		/// -or-
		/// The index is after the new row.
		/// -or-
		/// <see cref="DataGridView.Columns" />.Count == 0.
		/// </exception>
		/// <exception cref="System.ArgumentException">The row contains more cells than there are columns.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="row" /> is null.</exception>
		internal int InsertInternal(int index, DataGridViewRow row, bool bulk)
		{
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

			if (row == null)
				throw new ArgumentNullException("row");

			if (row.DataGridView != null)
				throw new InvalidOperationException(SR.GetString("DataGridView_RowAlreadyBelongsToDataGridView"));

			// Index Count would put the row after the new row, which must stay last.
			if (this.dataGrid.NewRowIndex != -1 && index == this.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoInsertionAfterNewRow"));

			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (row.CellCount > this.dataGrid.Columns.Count)
				throw new ArgumentException(SR.GetString("DataGridViewRowCollection_TooManyCells"), "row");

			this.dataGrid.OnInsertingRow(index, row);

			this.rows.Insert(index, row);

			if (!bulk)
			{
				this.dataGrid.OnRowsAdded(row.Index, 1);
				this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, row));
			}

			return row.Index;
		}

		/// <summary>
		/// Creates a new <see cref="DataGridViewRow" /> and inserts it into the collection at the specified index. The row is populated using the values supplied.
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the new row.</param>
		/// <param name="values">The values to place in the cells of the inserted row.The values are assigned to cells in left-to-right order. If null then the cells are assigned the <see cref="DataGridViewCell.DefaultNewRowValue" />.</param>
		/// <returns>The index of the added row.</returns>
		internal int InsertInternal(int index, object[] values = null)
		{
			if (this.dataGrid.Columns.Count == 0)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_NoColumns"));

			if (this.dataGrid.RowTemplate.CellCount > this.dataGrid.Columns.Count)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_RowTemplateTooManyCells"));

			var row = (DataGridViewRow)this.dataGrid.RowTemplate.Clone();
			row.State |= DataGridViewElementStates.Visible;

			if (row.CellCount > 0)
			{
				foreach (DataGridViewCell cell in row.Cells)
				{
					cell.Value = cell.DefaultNewRowValue;
				}
			}

			int num = this.InsertInternal(index, row, false);

			if (values != null && values.Length != 0)
				row.SetValues(values);

			return num;
		}

		/// <summary>
		/// Inserts copies of the shared row into the collection at the specified index, optionally populating the cells with new data.
		/// </summary>
		/// <param name="rowTemplate">The shared row to use as a template for adding new rows.</param>
		/// <param name="index">The zero-based index position at which to  insert the new rows.</param>
		/// <param name="count">The number of copies of the shared row to insert into the collection.</param>
		/// <returns>
		/// The index of the last row in the collection.
		/// </returns>
		internal int InsertCopiesInternal(DataGridViewRow rowTemplate, int index, int count)
		{
			bool saveCollectionChanged = count > 1;
			int startIndex = index;

			for (int copies = count; copies > 0; copies--)
			{
				DataGridViewRow row = (DataGridViewRow)rowTemplate.Clone();
				row.State &= ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected);
				// index++ places each copy after the previous one, so the copies keep their order
				// starting at startIndex.
				this.InsertInternal(index++, row, saveCollectionChanged);
			}

			if (saveCollectionChanged)
			{
				this.dataGrid.OnRowsAdded(startIndex, count);
				this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}

			return this.Count - 1;
		}

		/// <summary>
		/// Inserts copies of an existing row into the collection at the specified index, optionally pre-populating the cells with copies of the original row's cells.
		/// </summary>
		/// <param name="count">The number of copies of the original row to insert into the collection.</param>
		/// <param name="indexSource">The zero-based index of the row to copy.</param>
		/// <param name="indexDestination">The zero-based index position at which to insert the new rows.</param>
		/// <returns>The index of the last row in the collection.</returns>
		internal int InsertCopiesInternal(int indexSource, int indexDestination, int count)
		{
			int sourceIndex = indexSource;

			for (; count > 0; count--)
			{
				// The source index moves forward by one only when the insert is at or before the
				// source, since that shifts the later rows down one place.
				InsertCopiesInternal(rows[sourceIndex], indexDestination++, 1);
				if (indexDestination - 1 <= sourceIndex)
					sourceIndex++;
			}

			return this.Count - 1;
		}

		#endregion

		#region Public Remove/Index Methods

		/// <summary>
		/// Returns the index of a specified row in the collection.
		/// </summary>
		/// <param name="row">
		/// The <see cref="DataGridViewRow" /> to locate in the collection.
		/// </param>
		/// <returns>
		/// The zero-based index of the row in the collection, or -1 if 
		/// the row is not found.
		/// </returns>
		public int IndexOf(DataGridViewRow row)
		{
			return this.rows.IndexOf(row);
		}

		/// <summary>
		/// Removes the specified row from the collection.
		/// </summary>
		/// <param name="row">
		/// The row to remove from the collection.
		/// </param>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="DataGridView" /> is a data-bound control.
		/// </exception>
		public virtual void Remove(DataGridViewRow row)
		{
			if (row == null)
				throw new ArgumentNullException("row");

			if (row.DataGridView != this.dataGrid)
				throw new ArgumentException(SR.GetString("DataGridView_RowDoesNotBelongToDataGridView"), "row");

			this.RemoveAt(row.Index);
		}

		/// <summary>
		/// Removes a row from the collection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the <see cref="DataGridViewRow" /> 
		/// to remove from the collection.
		/// </param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The specified index does not exist in the collection. 
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// The <see cref="DataGridView" /> is a data-bound control.
		/// </exception>
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

			// The new row cannot be removed. It is checked before the bound path so it is never
			// passed to the data source.
			if (this.dataGrid.NewRowIndex == index)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CannotDeleteNewRow"));

			// For a bound grid, the row is removed from the data source, which must be an
			// IBindingList that allows removal and raises change notifications. The grid is
			// expected to follow that list change, so the rows list is not touched directly here.
			if (this.dataGrid.DataSource != null)
			{
				var list = this.dataGrid.DataConnection.List as IBindingList;
				if (list == null || !list.AllowRemove || !list.SupportsChangeNotification)
					throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CantRemoveRowsWithWrongSource"));

				list.RemoveAt(index);
			}
			else
			{
				this.RemoveAtInternal(index, false);
			}
		}

		/// <summary>
		/// Removes a row and its child rows from the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="DataGridViewRow" /> to remove from the collection.</param>
		/// <param name="bulk">if set to <c>true</c> the notifications are not raised.</param>
		/// <returns>The number of removed rows, including the child rows.</returns>
		internal int RemoveAtInternal(int index, bool bulk)
		{
			int numberOfRemoveRows = 1;
			DataGridViewRow row = this.rows[index];

			if (row.IsParent)
			{
				// The child rows are copied to an array first, because removing each child changes
				// the live ChildRows collection during the loop.
				var childRows = row.ChildRows.ToArray();
				foreach (var childRow in childRows)
				{
					// Children are removed before their parent, and the total removed is counted.
					// The parent's index is still used afterwards, which assumes its children come
					// after it in the list.
					numberOfRemoveRows += this.RemoveAtInternal(childRow.Index, bulk);
				}
			}

			this.dataGrid.OnRemovingRow(row);

			this.rows.RemoveAt(index);

			// The row is detached only after the list removal, so OnRemovingRow still sees the row
			// attached to the grid.
			row.DetachFromDataGridView();

			if (!bulk)
			{
				// The non-bulk notification reports one row even when children were removed as
				// well.
				this.dataGrid.OnRowsRemoved(index, 1);
				this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, row));
			}
			return numberOfRemoveRows;
		}

		/// <summary>
		/// Removes a range of rows from the collection.
		/// </summary>
		/// <param name="index">The zero-based index value of the rows in the <see cref="DataGridView" />.</param>
		/// <param name="count">The number of rows to remove from the collection.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">The specified index does not exist in the collection.</exception>
		/// <exception cref="System.InvalidOperationException">The range starts at the new row.</exception>
		internal void RemoveRange(int index, int count)
		{
			if (count == 0)
				return;

			if (index < 0 || index + count > this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

			// Only the first index of the range is checked against the new row.
			if (this.dataGrid.NewRowIndex == index)
				throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CannotDeleteNewRow"));

			int numberOfRemoveRows = 0;

			// Rows are removed from the end of the range back to its start, so the earlier indexes
			// in the range stay valid as later rows are removed.
			for (int i = index + count - 1; i >= index; i--)
			{
				numberOfRemoveRows += this.RemoveAtInternal(i, true);
			}

			this.dataGrid.OnRowsRemoved(index, numberOfRemoveRows);
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		#endregion

		#region Public Clear/Contains Methods

		/// <summary>
		/// Clears the collection of rows.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The <see cref="DataGridView" /> is bound to a data source that doesn't allow removing rows.</exception>
		public virtual void Clear()
		{
			if (this.dataGrid.DataSource != null)
			{
				var list = this.dataGrid.DataConnection.List as IBindingList;
				if (list == null || !list.AllowRemove || !list.SupportsChangeNotification)
					throw new InvalidOperationException(SR.GetString("DataGridViewRowCollection_CantClearRowCollectionWithWrongSource"));

				list.Clear();
			}
			else
			{
				this.ClearInternal(true);
			}
		}

		/// <summary>
		/// Clears the collection of rows.
		/// </summary>
		/// <param name="recreateNewRow">
		/// if set to <c>true</c> recreate the new Row (if applicable).
		/// </param>
		internal void ClearInternal(bool recreateNewRow)
		{
			int rowCount = this.Count;

			// An empty collection raises no events.
			if (rowCount == 0)
				return;

			this.dataGrid.OnClearingRows();

			this.rows.Clear();
			// The list's spare capacity is released after clearing, so a large cleared grid does
			// not keep its storage.
			this.rows.TrimExcess();

			this.dataGrid.OnRowsRemoved(0, rowCount);
			// The RecreateNewRow flag tells the grid whether to rebuild the new row after the
			// clear. The public Clear always passes true.
			this.OnCollectionChanged(new DataGridViewCollectionChangeEventArgs(CollectionChangeAction.Refresh, null)
			{
				RecreateNewRow = recreateNewRow
			});
		}

		/// <summary>
		/// Determines whether the specified row is present in the collection.
		/// </summary>
		/// <param name="row">
		/// The <see cref="DataGridViewRow" /> to locate in the collection.
		/// </param>
		/// <returns>
		/// true if the specified row is present in the collection; otherwise, false.
		/// </returns>
		public virtual bool Contains(DataGridViewRow row)
		{
			return this.rows.Contains(row);
		}

		/// <summary>
		/// Copies the <see cref="DataGridViewRow" /> objects from the collection 
		/// beginning at a specified index to the specified array.
		/// </summary>
		/// <param name="array">
		/// An array of <see cref="DataGridViewRow" /> objects.
		/// </param>
		/// <param name="index">
		/// The index to begin copying from.
		/// </param>
		public void CopyTo(DataGridViewRow[] array, int index)
		{
			this.rows.CopyTo(array, index);
		}

		#endregion

		#region Internal Sort Method

		/// <summary>
		/// Orders rows for Sort. Either the custom comparer is used or the values in the grid's
		/// SortedColumn are compared, then the result is flipped for a descending sort.
		/// </summary>
		class RowComparer : IComparer<DataGridViewRow>
		{
			int sortedColumnIndex = -1;
			int newRowIndex = -1;
			bool ascending;
			DataGridView dataGrid;
			DataGridViewColumn sortedColumn;
			IComparer customComparer;
			bool hierachical;

			public RowComparer(DataGridView dataGrid, IComparer customComparer, bool ascending, bool hierachical)
			{
				this.dataGrid = dataGrid;
				this.ascending = ascending;
				this.hierachical = hierachical;
				this.customComparer = customComparer;

				// The new-row index and sorted column are captured once when the comparer is
				// built, so a change to the grid during the sort does not affect the comparisons.
				this.newRowIndex = dataGrid.NewRowIndex;
				this.sortedColumn = dataGrid.SortedColumn;
				this.sortedColumnIndex = sortedColumn?.Index ?? -1;
			}

			public int Compare(DataGridViewRow x, DataGridViewRow y)
			{
				// The same row is always equal.
				if (x == y)
					return 0;

				// Sort the new row at the bottom.
				if (this.newRowIndex > -1)
				{
					// The new row is placed after every other row in both directions, because this
					// check runs before the ascending/descending flip in CompareRows.
					if (x.IsNewRow)
						return 1;
					if (y.IsNewRow)
						return -1;
				}

				return this.CompareRows(x, y);
			}

			int CompareRows(DataGridViewRow x, DataGridViewRow y)
			{
				int hr = 0;

				// The same row is always equal.
				if (x == y)
					return 0;

				// Sort using the comparer.
				if (customComparer != null)
				{
					hr = customComparer.Compare(x, y);
				}
				else
				{
					int rowIndex1 = x.Index;
					int rowIndex2 = y.Index;

					object val1 = x.Cells[this.sortedColumnIndex].Value;
					object val2 = y.Cells[this.sortedColumnIndex].Value;

					// OnSortCompare gets the first chance to order the rows. The built-in
					// comparison runs only when it returns false.
					if (!dataGrid.OnSortCompare(sortedColumn, val1, val2, rowIndex1, rowIndex2, out hr))
					{
						// Comparison falls back in order. IComparable values use Comparer.Default.
						// Other non-null values are compared by their ToString text. When only one
						// side is null, the non-null value sorts first, and two nulls are equal.
						if (val1 is IComparable || val2 is IComparable)
							hr = Comparer.Default.Compare(val1, val2);
						else if (val1 != null)
							hr = val2 != null ? Comparer.Default.Compare(val1.ToString(), val2.ToString()) : -1;
						else
							hr = val2 == null ? 0 : 1;

						// When the values tie, the rows are ordered by their current index. This
						// makes the order stable and repeatable. The return skips the direction
						// flip below, so tied rows keep their original relative order in both
						// ascending and descending sorts.
						if (hr == 0)
							return rowIndex1 - rowIndex2;
					}
				}

				// Managed direction.
				if (!this.ascending)
					hr = -hr;

				return hr;
			}
		}

		/// <summary>
		/// Sorts the rows by a the selected column and the sort direction.
		/// </summary>
		/// <param name="comparer">
		/// Allows the developer to supply a custom comparer.
		/// </param>
		/// <exception cref="System.InvalidOperationException">
		/// Cannot sort when the data source doesn't implement the IList interface.
		/// </exception>
		internal void Sort(IComparer comparer, bool ascending, Action<int, int> swapCallback)
		{
			// Empty and single-row collections are returned as they are.
			if (this.rows.Count <= 1)
				return;

			// Sort, ToRealIndex, ToClientIndex and SelectRanges all lock on this collection, while
			// ICollection.SyncRoot returns the grid instead.
			lock (this)
			{
				var hierarchical = this.HasHierarchicalRows();
				try
				{
					// A bound source must be an IList, because each swap also reorders the data
					// items. An unbound grid sorts with data set to null.
					var data = dataGrid.DataSource as IList;
					if (data == null && this.dataGrid.DataSource != null)
						throw new InvalidOperationException(SR.GetString("DataGridView_CannotSortDataBoundDataGridViewBoundToNonIBindingList"));

					if (!hierarchical)
					{
						this.rows.Sort(new RowComparer(dataGrid, comparer, ascending, false),
									  (i, j) =>
									  {
										  // Each swap exchanges the Index values of the two rows,
										  // swaps the matching items in the bound list and
										  // notifies the caller. This keeps row.Index, the list
										  // position and the data source position aligned at every
										  // step of the sort.
										  var rowIndex = this.rows[i].Index;
										  var newRowIndex = this.rows[j].Index;
										  this.rows[i].Index = newRowIndex;
										  this.rows[j].Index = rowIndex;
										  if (data != null)
										  {
											  var tempData = data[i];
											  data[i] = data[j];
											  data[j] = tempData;
										  }

										  swapCallback(i, j);
										  // The swap delegate always returns false.
										  return false;
									  });
					}
					else
					{
						// sort the top level rows only, the child rows are sorted within their parents.
						var topLevelRows = this.rows.Where(r => r != null && r.ChildRows.Count != -1 && r.ParentRow == null).ToArray();

						// sort the top level rows.
						DoHierarchicalSort(topLevelRows,
											data,
											new RowComparer(dataGrid, comparer, ascending, true),
											swapCallback);

						// reset the indexes and reset the child rows
						int indx = 0;
						this.rows.Clear();
						// Rebuilds the flat list in depth-first order (each parent followed by its
						// children) from the sorted top-level rows, so flat position again matches
						// the visible tree order.
						this.rows.AddRange(topLevelRows.Flatten(r => r.ChildRows));
						// Index is reassigned from flat position after the rebuild because the
						// swaps during the nested sort wrote indexes that only held within each
						// sibling group. ChildRows is reset to null on every row.
						this.rows.ForEach(r =>
						{
							r.ChildRows = null;
							r.Index = indx++;
						});
					}
				}
				finally
				{
					// Displayed flags are recomputed even when the sort throws, because rows may
					// already have moved.
					UpdateDisplayedState();
				}
			}
		}

		/// <summary>
		/// Updates the displayed state.
		/// </summary>
		internal void UpdateDisplayedState()
		{
			DataGridViewRow row = null;
			var visibleRowCount = dataGrid.VisibleRowCount;
			var firstRowIndex = dataGrid.FirstDisplayedRowIndex;

			for (int i = 0, n = this.rows.Count; i < n; i++)
			{
				row = this.rows[i];

				// hidden, above or below the visible area.
				if (!row.Visible || row.Index < firstRowIndex || visibleRowCount <= 0)
					row.Displayed = false;
				else
				{
					row.Displayed = true;
					visibleRowCount--;
				}
			}
		}

		#endregion

		#region Public Utility Methods

		/// <summary>
		/// Returns a count of the rows that meet the specified <see cref="DataGridViewElementStates" /> value.
		/// </summary>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values.
		/// </param>
		/// <returns>
		/// The number of rows in the collection that meet the specified <see cref="DataGridViewElementStates" />
		/// value.
		/// </returns>
		public int GetRowCount(DataGridViewElementStates includeFilter)
		{
			// Only the Displayed, Frozen, ReadOnly, Resizable, Selected and Visible flags are
			// accepted as filters. Any other bit throws.
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			return this.rows.Sum(o => o.StateIncludes(includeFilter) ? 1 : 0);
		}

		/// <summary>
		/// Returns the total height of the rows that meet the specified <see cref="DataGridViewElementStates" /> value.
		/// </summary>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values.
		/// </param>
		/// <returns>
		/// The total height of the rows in the collection that meet the specified <see cref="DataGridViewElementStates" />
		/// value.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		public int GetRowsHeight(DataGridViewElementStates includeFilter)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			return this.rows.Sum(o => o.StateIncludes(includeFilter) ? o.Height : 0);
		}

		/// <summary>
		/// Gets the first row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the first row that meets, or does not meet, the specified
		/// criteria; or null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		public DataGridViewRow GetFirstRow(DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
										   DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			DataGridViewRow result = null;
			// A None exclude filter uses the simpler predicate. None as the include filter matches
			// every row, assuming StateIncludes treats an empty filter as a match.
			if (excludeFilter == DataGridViewElementStates.None)
				result = rows.Find(o => o.StateIncludes(includeFilter));
			else
				result = rows.Find(o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));

			return result;
		}

		/// <summary>
		/// Gets the last row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the last row that meets, or does not meet, the specified
		/// criteria; or null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		public DataGridViewRow GetLastRow(DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
										  DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			DataGridViewRow result = null;
			if (excludeFilter == DataGridViewElementStates.None)
				result = rows.FindLast(o => o.StateIncludes(includeFilter));
			else
				result = rows.FindLast(o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));

			return result;
		}

		/// <summary>
		/// Gets the next row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="startRow">
		/// A <see cref="DataGridViewRow" /> representing the row at which to start the search.</param>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the next row that meets, or does not meet, the specified criteria; or
		/// null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		/// <exception cref="System.ArgumentNullException"> <paramref name="startRow" /> is null.</exception>
		public DataGridViewRow GetNextRow(DataGridViewRow startRow,
										  DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
										  DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startRow == null)
				throw new ArgumentNullException("startRow");

			return GetNextRow(startRow.Index, includeFilter, excludeFilter);
		}

		/// <summary>
		/// Gets the next row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="startIndex">The zero-based row index at which to start the search.</param>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the next row that meets, or does not meet, the specified criteria; or
		/// null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="startIndex" /> is less than -1.</exception>
		public DataGridViewRow GetNextRow(int startIndex,
										  DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
										  DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startIndex < -1)
				throw new ArgumentOutOfRangeException("indexStart", SR.GetString("InvalidLowBoundArgumentEx", "indexStart", -1));

			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			// The search starts after startIndex, so -1 starts at row 0 and the start row itself
			// is never returned.
			startIndex += 1;
			if (startIndex > -1 && startIndex < this.rows.Count)
				return this.rows.Find(startIndex, o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));

			return null;
		}

		/// <summary>
		/// Gets the previous row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="startRow">
		/// A <see cref="DataGridViewRow" /> representing the row at which to start the search.
		/// </param>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the previous row that meets, or does not meet, the specified criteria; or
		/// null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		/// <exception cref="System.ArgumentNullException"> <paramref name="startRow" /> is null. </exception>
		public DataGridViewRow GetPreviousRow(DataGridViewRow startRow,
											  DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
											  DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startRow == null)
				throw new ArgumentNullException("startRow");

			return GetPreviousRow(startRow.Index, includeFilter, excludeFilter);
		}

		/// <summary>
		/// Gets the previous row that meets, or does not meet, the specified criteria.
		/// </summary>
		/// <param name="startIndex">The zero-based row index at which to start the search.</param>
		/// <param name="includeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values representing the criteria to meet.
		/// </param>
		/// <param name="excludeFilter">
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values
		/// representing the criteria to not meet.
		/// </param>
		/// <returns>
		/// A <see cref="DataGridViewRow" /> containing the previous row that meets, or does not meet, the specified criteria; or
		/// null if no row meets the criteria.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// An invalid bitwise combination of <see cref="DataGridViewElementStates" /> values
		/// was used.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="startIndex" /> is less than -1.</exception>
		public DataGridViewRow GetPreviousRow(int startIndex,
											  DataGridViewElementStates includeFilter = DataGridViewElementStates.None,
											  DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startIndex < -1)
				throw new ArgumentOutOfRangeException("indexStart", SR.GetString("InvalidLowBoundArgumentEx", "indexStart", -1));

			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != DataGridViewElementStates.None)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			// The search starts before startIndex. Index 0 and -1 both return null.
			startIndex -= 1;
			if (startIndex > -1 && startIndex < this.rows.Count)
				return this.rows.FindLast(startIndex, o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));

			return null;
		}

		/// <summary>
		/// Gets the current combination of <see cref="DataGridViewElementStates" /> status values for the specified row.
		/// </summary>
		/// <param name="rowIndex">
		/// The zero-based index of the row in the collection to evaluate.
		/// </param>
		/// <returns>
		/// A bitwise combination of the <see cref="DataGridViewElementStates" /> values of the specified row.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowIndex" /> is less than 0 or not less than the number of rows.</exception>
		public DataGridViewElementStates GetRowState(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= this.rows.Count)
				throw new ArgumentOutOfRangeException("rowIndex", SR.GetString("DataGridViewRowCollection_RowIndexOutOfRange"));

			return this[rowIndex].State;
		}

		#endregion

		#region Public Utility Methods

		/// <summary>
		/// Converts the client side row index (counting the visible rows only) to the actual row index in the collection.
		/// </summary>
		/// <param name="row">The client side index of the row.</param>
		/// <returns>The actual index of the row in the collection.</returns>
		internal int ToRealIndex(int row)
		{
			// preserve -1.
			if (row < 0)
				return row;

			lock (this)
			{
				var hiddenRows = 0;
				var visibleRows = -1;
				var list = this.rows;
				// Counts rows until the (row+1)-th visible one is reached, adding the hidden rows
				// passed on the way. Example: with visibilities [V, H, H, V], client row 1 stops
				// after i=3 with 2 hidden rows, giving real index 3.
				for (int i = 0, n = list.Count; visibleRows < row && i < n; i++)
				{
					if (list[i].Visible)
						visibleRows++;
					else
						hiddenRows++;
				}
				// If there are fewer visible rows than requested, the result is the client index
				// plus all hidden rows and can point past the end of the list.
				row += hiddenRows;
			}

			return row;
		}

		/// <summary>
		/// Converts the actual row index in the collection to the client index (removing the hidden rows).
		/// </summary>
		/// <param name="index">The real index of the row.</param>
		/// <returns>The index that matches the client side row index.</returns>
		internal int ToClientIndex(int index)
		{
			// preserve -1.
			if (index > -1)
			{
				lock (this)
				{
					var hiddenRows = 0;
					var list = this.rows;
					var count = list.Count;
					// Only rows before index are counted, so a hidden row at the index itself
					// still maps to the position of the next visible row. Example: with
					// visibilities [H, V, H], real index 2 gives client index 1.
					for (int i = 0; i < index && i < count; i++)
					{
						if (!list[i].Visible)
							hiddenRows++;
					}

					// adjust index to consider the visible rows only.
					index -= hiddenRows;
				}
			}
			return index;
		}

		/// <summary>
		/// Checks if the collection rows are hierarchical.
		/// </summary>
		/// <returns>true if any row has a parent row; otherwise, false.</returns>
		internal bool HasHierarchicalRows()
		{
			// A single child row is enough to switch Sort to the hierarchical path.
			return rows.Any(r => r != null && r.ParentRow != null);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return base.ToString() + ", Rows: " + this.Count;
		}

		#endregion

		#region Private Nested Sort Methods

		/// <summary>
		/// Sorts the rows by the sort criteria writing the row indexes at each step using the fastest possible
		/// sorting algorithm for sequential arrays (quick sort).
		/// </summary>
		private static void DoHierarchicalSort(DataGridViewRow[] rows,
											   IList data,
											   IComparer<DataGridViewRow> comparer,
											   Action<int, int> swapCallback)
		{
			if (rows.Length > 1)
			{
				// 32 is passed as the depth limit of the quicksort.
				DepthLimitedQuickSort<DataGridViewRow>.Sort(rows,
								 comparer,
								 0, rows.Length - 1, 32,
								 // inline delegate to avoid the extra overhead.
								 (i, j) =>
								 {
									 var rowIndex = rows[i].Index;
									 var newRowIndex = rows[j].Index;
									 rows[i].Index = newRowIndex;
									 rows[j].Index = rowIndex;
									 if (data != null)
									 {
										 // Unlike the flat sort, the bound data is swapped at the
										 // rows' Index values rather than at i and j, because i
										 // and j are positions within the sibling array, not in
										 // the whole list. Example: swapping siblings at i=0, j=1
										 // whose Index values are 4 and 9 swaps data[4] and
										 // data[9].
										 object tempData = data[rowIndex];
										 data[rowIndex] = data[newRowIndex];
										 data[newRowIndex] = tempData;
									 }

									 swapCallback(i, j);
									 return false;
								 });
			}

			foreach (var row in rows)
			{
				// Child groups with fewer than two rows are left as they are, and their parent's
				// ChildRows is not replaced.
				if (row.IsParent && row.ChildRows.Count > 1)
				{
					var childRows = row.ChildRows.ToArray();
					DoHierarchicalSort(childRows, data, comparer, swapCallback);

					// replace the child rows.
					row.ChildRows = new DataGridViewChildRowCollection(row, childRows);
				}
			}
		}

		#endregion

		#region Interface Implementation

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection"></see>.
		/// </summary>
		int ICollection.Count
		{
			get { return this.rows.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is synchronized.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the sync root.
		/// </summary>
		object ICollection.SyncRoot
		{
			// SyncRoot is the owning grid rather than this collection.
			get { return this.dataGrid; }
		}

		/// <summary>
		/// Copies the elements of the ICollection to an array of DataGridViewRow objects.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.rows).CopyTo(array, index);
		}

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
		/// </summary>
		/// <param name="row">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
		void ICollection<DataGridViewRow>.Add(DataGridViewRow row)
		{
			this.Add(row);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
		/// </summary>
		/// <param name="row">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
		/// <returns>
		/// true if item was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"></see>; otherwise, false. This method also returns false if item is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"></see>.
		/// </returns>
		bool ICollection<DataGridViewRow>.Remove(DataGridViewRow row)
		{
			// A row that is not in the collection returns false instead of throwing, while a row
			// that is found follows RemoveAt's rules, including the new-row and bound-source
			// checks.
			int index = rows.IndexOf(row);
			if (index < 0)
				return false;
			RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Returns the rows.
		/// </summary>
		IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		/// <summary>
		/// Gets a value indicating whether the IList has a fixed size.
		/// </summary>
		bool IList.IsFixedSize
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the IList is read-only.
		/// </summary>
		bool IList.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		bool ICollection<DataGridViewRow>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets sets the item at the specified index.
		/// </summary>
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

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.IList"></see>.
		/// </summary>
		/// <param name="value">The object to add to the <see cref="T:System.Collections.IList"></see>.</param>
		int IList.Add(object value)
		{
			// A value that is not a DataGridViewRow throws InvalidCastException.
			return Add((DataGridViewRow)value);
		}

		/// <summary>
		/// Removes all items from the <see cref="T:System.Collections.IList"></see>.
		/// </summary>
		void IList.Clear()
		{
			this.Clear();
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.IList"></see> contains a specific value.
		/// </summary>
		/// <param name="value">The object to locate in the <see cref="T:System.Collections.IList"></see>.</param>
		/// <returns>
		/// true if the <see cref="T:System.Object"></see> is found in the <see cref="T:System.Collections.IList"></see>; otherwise, false.
		/// </returns>
		bool IList.Contains(object value)
		{
			return rows.Contains((DataGridViewRow)value);
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.IList"></see>.
		/// </summary>
		/// <param name="value">The object to locate in the <see cref="T:System.Collections.IList"></see>.</param>
		/// <returns>
		/// The index of value if found in the list; otherwise, -1.
		/// </returns>
		int IList.IndexOf(object value)
		{
			return rows.IndexOf((DataGridViewRow)value);
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.IList"></see> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The object to insert into the <see cref="T:System.Collections.IList"></see>.</param>
		void IList.Insert(int index, object value)
		{
			Insert(index, (DataGridViewRow)value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.IList"></see>.
		/// </summary>
		/// <param name="value">The object to remove from the <see cref="T:System.Collections.IList"></see>.</param>
		void IList.Remove(object value)
		{
			Remove((DataGridViewRow)value);
		}

		/// <summary>
		/// Removes the <see cref="T:System.Collections.IList"></see> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		#endregion

		#region Internal SelectRanges Method

		/// <summary>
		/// Replaces the whole selection with the given index ranges.
		/// </summary>
		internal bool SelectRanges(List<int> minIndex, List<int> maxIndex)
		{
			var changed = false;
			var count = minIndex.Count;
			lock (this)
			{
				foreach (var row in rows)
				{
					var mustSelect = false;
					var rowIndex = row.Index;
					// A row is selected if its Index lies within any inclusive [minIndex[i],
					// maxIndex[i]] pair, and rows outside every pair are deselected. Example: the
					// pairs (2,4) and (7,7) select rows 2, 3, 4 and 7. maxIndex must hold at least
					// as many items as minIndex.
					for (int i = 0; i < count; i++)
					{
						if (rowIndex >= minIndex[i] && rowIndex <= maxIndex[i])
						{
							mustSelect = true;
							break;
						}
					}

					// Only rows whose state actually changes are written, and the return value
					// reports whether any row changed.
					if (row.Selected != mustSelect)
					{
						row.Selected = mustSelect;
						changed = true;
					}
				}
			}

			return changed;
		}
		#endregion
	}
}
