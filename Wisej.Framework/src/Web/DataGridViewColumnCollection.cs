/*
 * Keeps the ordered list of a DataGridView's columns and keeps the owning grid informed as the
 * list changes. Add, Insert, Remove and Clear call the grid's hooks before and after changing the
 * inner synchronized list, mark the collection dirty, ask the grid to Update and then raise
 * CollectionChanged. A lazily built array of the columns in DisplayIndex order backs the first,
 * next, previous and last lookups and the frozen-state updates. The structural-change paths drop
 * that array so the next lookup rebuilds it. Render returns nothing until something has changed;
 * after that it returns either the column ids or, in design mode, full property sets, in both
 * cases starting with a lazily created row header column.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using Wisej.Base;
using Wisej.Core;

#endregion Using directives

namespace Wisej.Web
{
	/// <summary>
	/// Column list for one DataGridView, exposed through the non-generic and the generic list
	/// interfaces over the same inner list; the attributes hide it from list binding and attach the
	/// design-time editor and code serializer.
	/// </summary>
	[ListBindable(false)]
	[ApiCategory("Lists & Grids/DataGridView")]
	[Editor("Wisej.Design.DataGridViewColumnCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("Wisej.Design.DataGridViewColumnCollectionCodeDomSerializer, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class DataGridViewColumnCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewColumn>, ICollection<DataGridViewColumn>, IEnumerable<DataGridViewColumn>
	{
		#region Fields

		/// <summary>
		/// Owning grid, left null by the internal parameterless constructor; Add, RemoveAtInternal
		/// and OnCollectionChanged test it for null before calling grid hooks.
		/// </summary>
		private DataGridView dataGrid;
		/// <summary>
		/// Holds the columns in Index order; List exposes it to the base class, and
		/// SortByDisplayIndex replaces this instance with a new one.
		/// </summary>
		private SynchronizedList<DataGridViewColumn> columns;

		/// <summary>
		/// Cache of the columns sorted by DisplayIndex.
		/// </summary>
		private DataGridViewColumn[] sorted;

		/// <summary>
		/// Created on the first read of RowHeaderColumn; HasRowHeaderColumn and Dispose rely on it
		/// staying null until then.
		/// </summary>
		private DataGridViewRowHeaderColumn _rowHeaderColumn;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds a collection with no owner grid; IsNew stays false here, unlike the public
		/// constructor.
		/// </summary>
		internal DataGridViewColumnCollection()
		{
			this.columns = new SynchronizedList<DataGridViewColumn>(-1, null, this);
		}

		public DataGridViewColumnCollection(DataGridView dataGrid)
		{
			if (dataGrid == null)
			{
				throw new ArgumentNullException("dataGrid");
			}

			// Makes the first Render call return the column list even if no column has changed
			// yet.
			this.IsNew = true;
			this.dataGrid = dataGrid;
			columns = new SynchronizedList<DataGridViewColumn>(-1, null, this);
		}

		#endregion

		#region Events

		public event CollectionChangeEventHandler CollectionChanged;

		/// <summary>
		/// Raises the public event first and then passes the same args to the grid; when neither
		/// exists it returns before allocating the args.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeAction action, object element)
		{
			if (CollectionChanged == null && dataGrid == null)
				return;

			var e = new CollectionChangeEventArgs(action, element);

			if (CollectionChanged != null)
				CollectionChanged(this, e);

			if (dataGrid != null)
				dataGrid.OnColumnCollectionChanged(e);
		}

		#endregion

		#region Internals

		internal DataGridView Owner
		{
			get { return this.dataGrid; }
		}

		protected override internal IList List
		{
			get { return this.columns; }
		}

		/// <summary>
		/// Set by each structural change and cleared by Render; outside design mode, Render returns
		/// null while this flag, IsNew and the grid's IsNew are all false.
		/// </summary>
		internal bool IsDirty
		{
			get;
			set;
		}

		internal bool IsNew
		{
			get;
			set;
		}

		/// <summary>
		/// Created against the owning grid on first access and then cached; Render reads it, so
		/// rendering is enough to create it.
		/// </summary>
		internal DataGridViewRowHeaderColumn RowHeaderColumn
		{
			get
			{
				if (_rowHeaderColumn == null)
					_rowHeaderColumn = new DataGridViewRowHeaderColumn(this.dataGrid);

				return _rowHeaderColumn;
			}
		}

		internal bool HasRowHeaderColumn => _rowHeaderColumn != null;

		#endregion

		#region Public Properties

		/// <summary>
		/// The setter always throws NotSupportedException, so positions change only through
		/// SetColumnIndex or through removal and insertion.
		/// </summary>
		public DataGridViewColumn this[int index]
		{
			get
			{
				return columns[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public DataGridViewColumn this[string name]
		{
			get
			{
				if (name == null)
				{
					throw new ArgumentNullException("name");
				}
				// Matches Name with an ordinal, case-insensitive comparison and returns the first
				// match the list's Find locates.
				return columns.Find((o) => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// Returns the cached array itself, rebuilt only after the cache was cleared, so writing
		/// into it changes the cache.
		/// </summary>
		internal DataGridViewColumn[] Sorted
		{
			get
			{
				this.EnsureColumnsOrderCache(false);
				return this.sorted;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Moves a column to newIndex by shifting the columns between its old and new slots one
		/// place toward the vacated slot, setting both Index and DisplayIndexInternal of each
		/// shifted column to its new slot. Example: with A,B,C,D, moving A from 0 to 2 copies B to
		/// 0 and C to 1, then stores A at 2 and leaves D at 3.
		/// </summary>
		public void SetColumnIndex(DataGridViewColumn column, int newIndex)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}
			// A column that belongs to another grid is rejected before any index comparison.
			if (column.DataGridView != this.dataGrid)
			{
				throw new ArgumentException(SR.GetString("DataGridView_ColumnDoesNotBelongToDataGridView"), "column");
			}
			if (column.Index == newIndex)
			{
				return;
			}
			// Clamps to the last slot: with 4 columns, a newIndex of 7 or -1 becomes 3.
			if (newIndex >= this.Count || newIndex == -1)
			{
				newIndex = this.Count - 1;
			}
			int oldIndex = column.Index;
			int delta = newIndex - oldIndex;
			// An adjacent move needs a single shift: the neighbour takes the old slot and gets
			// oldIndex, and the moved column is written after the branches.
			if (delta == -1 || delta == 1)
			{
				this.columns[oldIndex] = this.columns[newIndex];
				columns[newIndex].Index = this.columns[newIndex].DisplayIndexInternal = oldIndex;
			}
			else if (delta <= 0)
			{
				// Moving left: walk down from the old slot, pulling each earlier column one slot
				// to the right.
				for (int i = oldIndex; i > newIndex; i--)
				{
					this.columns[i] = this.columns[i - 1];
					columns[i].Index = this.columns[i].DisplayIndexInternal = i;
				}
			}
			else
			{
				// Moving right: walk up from the old slot, pulling each later column one slot to
				// the left.
				for (int i = oldIndex; i < newIndex; i++)
				{
					this.columns[i] = this.columns[i + 1];
					columns[i].Index = this.columns[i].DisplayIndexInternal = i;
				}
			}
			this.columns[newIndex] = column;
			column.Index = column.DisplayIndexInternal = newIndex;
			// Both Index and display order have changed, so the DisplayIndex cache has to be
			// rebuilt on next use.
			this.ClearSortedColumnsCache();
		}

		/// <summary>
		/// With an owner, OnAddingColumn runs before the column is attached and appended, and
		/// OnAddedColumn runs once Index holds the last position. After that the cache is dropped,
		/// the collection is marked dirty and the grid is updated. Without an owner only the event
		/// runs, and the return value is whatever Index the column already had.
		/// </summary>
		public virtual int Add(DataGridViewColumn column)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			if (dataGrid != null)
			{
				dataGrid.OnAddingColumn(column);

				column.DataGridView = this.dataGrid;
				columns.Add(column);
				column.Index = columns.Count - 1;

				dataGrid.OnAddedColumn(column);
				this.ClearSortedColumnsCache();

				this.IsDirty = true;
				dataGrid.Update();
			}

			OnCollectionChanged(CollectionChangeAction.Add, column);

			return column.Index;
		}

		/// <summary>
		/// Creates a text box column with the given name; the overloads below differ only in also
		/// setting ValueType, HeaderText or both, and all of them go through
		/// Add(DataGridViewColumn).
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name)
		{
			var column = new DataGridViewTextBoxColumn() { Name = name };
			return this.Add(column);
		}

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, Type valueType)
		{
			var column = new DataGridViewTextBoxColumn() { Name = name, ValueType = valueType };
			return this.Add(column);
		}


		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, string caption)
		{
			var column = new DataGridViewTextBoxColumn() { Name = name, HeaderText = caption };
			return this.Add(column);
		}

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, string caption, Type valueType)
		{
			var column = new DataGridViewTextBoxColumn() { Name = name, HeaderText = caption, ValueType = valueType };
			return this.Add(column);
		}

		/// <summary>
		/// Appends the columns in DisplayIndex order rather than in argument order, so each Index
		/// matches its position after sorting. OnAddingColumns sees the whole sorted batch once,
		/// OnAddedColumn then runs for each column, and a single Refresh change is raised instead
		/// of one Add per column.
		/// </summary>
		public virtual void AddRange(params DataGridViewColumn[] newColumns)
		{
			if (newColumns == null)
			{
				throw new ArgumentNullException("newColumns");
			}

			this.ClearSortedColumnsCache();

			// OrderBy is stable: columns passed as X(DisplayIndex 2), Y(0), Z(1) are appended as
			// Y, Z, X, and columns with equal DisplayIndex keep their argument order.
			newColumns = DataGridViewColumnCollection.SortByDisplayIndex(newColumns);

			this.dataGrid.OnAddingColumns(newColumns);
			foreach (DataGridViewColumn column in newColumns)
			{
				this.columns.Add(column);

				column.Index = this.columns.Count - 1;
				column.DataGridView = this.dataGrid;

				this.dataGrid.OnAddedColumn(column);
			}

			this.IsDirty = true;
			dataGrid.Update();

			OnCollectionChanged(CollectionChangeAction.Refresh, null);
		}

		/// <summary>
		/// Sorts the columns in the collection based on the DisplayIndex.
		/// </summary>
		internal void SortByDisplayIndex()
		{
			lock (this)
			{
				// Builds a new list instead of sorting in place, so the columns field refers to a
				// different instance afterwards; the stable OrderBy keeps the current order among
				// ties.
				this.columns = this.columns.OrderBy(a => a.DisplayIndex).ToSynchronizedList(this);
			}

			this.IsDirty = true;
			dataGrid.Update();

			OnCollectionChanged(CollectionChangeAction.Refresh, null);
		}

		/// <summary>
		/// Sorts the columns based on the DisplayIndex.
		/// </summary>
		private static DataGridViewColumn[] SortByDisplayIndex(DataGridViewColumn[] columns)
		{
			return columns.OrderBy(a => a.DisplayIndex).ToArray();
		}

		/// <summary>
		/// Keeps the frozen columns a contiguous run at the start of the display order and returns
		/// how many columns are both frozen and visible. It first rebuilds the DisplayIndex cache
		/// and then adjusts the neighbours of the changed column. Example: in display order
		/// A,B,C,D, freezing C also freezes A and B, and unfreezing B also unfreezes C and D. An
		/// empty collection returns 0 without touching the cache.
		/// </summary>
		internal int UpdateColumnsFrozenState(DataGridViewColumn columnChangingState)
		{
			if (this.Count == 0)
				return 0;

			this.EnsureColumnsOrderCache(true);
			int cFrozen = 0;
			// Takes the array reference once, so the element reads below use the same array even
			// if the cache field is reset meanwhile.
			var localSorted = this.sorted;
			lock (this)
			{
				int columnIndex = Array.IndexOf(localSorted, columnChangingState);
				if (columnIndex > -1)
				{
					if (!columnChangingState.Frozen)
					{
						// The newly unfrozen column leaves the columns after it with no freedom to 
						// "unfreeze" on their own.
						for (int colIdx = columnIndex + 1; colIdx < localSorted.Length; colIdx++)
						{
							localSorted[colIdx].Frozen = false;
						}
					}
					else
					{
						// The newly frozen column forces all the columns before it to be frozen as well.
						for (int colIdx = 0; colIdx < columnIndex; colIdx++)
						{
							localSorted[colIdx].Frozen = true;
						}
					}
				}
				else
				{
					// The column has been unfrozen, update the frozen state of all the columns 
					// taking into consideration the frozen state of the other columns and their position in the display order.
					bool previousFrozen = false;
					// Walks from the last displayed column back; once any FrozenInternal column is
					// met, every column before it is frozen too, so flags F,-,F,- become F,F,F,-.
					for (int colIdx = this.sorted.Length - 1; colIdx > -1; colIdx--)
					{
						if (localSorted[colIdx].FrozenInternal)
						{
							previousFrozen = true;
						}
						localSorted[colIdx].Frozen = previousFrozen;
					}
				}

				// Counts only after all adjustments, so the result reflects the final state;
				// frozen columns that are hidden are not counted.
				for (int i = 0; i < this.sorted.Length; i++)
				{
					if (localSorted[i].FrozenInternal && localSorted[i].Visible)
					{
						cFrozen++;
					}
				}
			}
			return cFrozen;
		}

		/// <summary>
		/// Marks columns as displayed, in Index order, from the grid's first displayed column until
		/// the grid width is used up, less the row header width when row headers are visible.
		/// Example: width 300, row headers 40, first displayed index 1, every column 100 wide.
		/// Column 0 is hidden, and columns 1, 2 and 3 are displayed, leaving 160, 60 and -40. The
		/// last of these only partly fits, and column 4 onward are hidden.
		/// </summary>
		internal void UpdateColumnsDisplayedState()
		{
			DataGridViewColumn col = null;
			int leftmostIndex = this.dataGrid.FirstDisplayedColumnIndex;
			int availableWidth = this.dataGrid.Width - (this.dataGrid.RowHeadersVisible ? this.dataGrid.RowHeadersWidth : 0);
			for (int i = 0, n = columns.Count; i < n; i++)
			{
				col = columns[i];
				if (col.Index < leftmostIndex || availableWidth <= 0)
				{
					col.Displayed = false;
				}
				else
				{
					col.Displayed = true;
					availableWidth -= col.Width;
				}
			}
		}

		/// <summary>
		/// Clears without disposing the removed columns.
		/// </summary>
		public void Clear()
		{
			this.Clear(false);
		}

		/// <summary>
		/// On a snapshot, each column is detached before OnClearingColumns. The list is then
		/// emptied and trimmed, and each column is marked not displayed and reported to
		/// OnColumnRemoved with cell (-1,-1). Disposal, when requested, comes last, and an
		/// exception there stops further disposal but still lets the dirty flag, Update and the
		/// Refresh event follow. An empty collection does nothing and raises no event.
		/// </summary>
		public void Clear(bool dispose)
		{
			if (this.Count > 0)
			{
				// The snapshot is needed because the list is emptied before the removal
				// notifications loop over the columns.
				var localCols = this.columns.ToArray();

				foreach (DataGridViewColumn column in localCols)
				{
					column.DataGridView = null;
				}
				dataGrid.OnClearingColumns();

				this.columns.Clear();
				this.columns.TrimExcess();
				this.ClearSortedColumnsCache();

				Point colCell = new Point(-1, -1);
				foreach (DataGridViewColumn column in localCols)
				{
					column.Displayed = false;
					dataGrid.OnColumnRemoved(column, colCell);
				}

				if (dispose)
				{
					try
					{
						for (int i = 0; i < localCols.Length; i++)
							localCols[i].Dispose();
					}
					catch { }
				}

				this.IsDirty = true;
				dataGrid.Update();

				OnCollectionChanged(CollectionChangeAction.Refresh, null);
			}
		}

		public virtual bool Contains(DataGridViewColumn column)
		{
			return this.columns.Contains(column);
		}

		/// <summary>
		/// Uses the same ordinal, case-insensitive Name match as the string indexer; a null name
		/// matches only a column whose Name is null.
		/// </summary>
		public virtual bool Contains(string name)
		{
			return columns.FindIndex((o) => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)) > -1;
		}

		public void CopyTo(DataGridViewColumn[] array, int index)
		{
			this.columns.CopyTo(array, index);
		}

		/// <summary>
		/// Rejects a filter that has any bit outside 0x6f, then counts, under the lock, the columns
		/// whose StateIncludes(includeFilter) is true.
		/// </summary>
		public int GetColumnCount(DataGridViewElementStates includeFilter)
		{
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}

			lock (this)
			{
				return this.columns.Sum(o => o.StateIncludes(includeFilter) ? 1 : 0);
			}
		}

		/// <summary>
		/// Uses the same filter check, then sums Width over the matching columns; for example, two
		/// matches of 80 and 120 give 200.
		/// </summary>
		public int GetColumnsWidth(DataGridViewElementStates includeFilter)
		{
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}

			lock (this)
			{
				return this.columns.Sum(o => o.StateIncludes(includeFilter) ? o.Width : 0);
			}
		}

		/// <summary>
		/// Returns the first column in display order that passes the filters, or null; the exclude
		/// test runs only when excludeFilter is not None.
		/// </summary>
		public DataGridViewColumn GetFirstColumn(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}
			if ((excludeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "excludeFilter" }));
			}
			DataGridViewColumn result = null;
			this.EnsureColumnsOrderCache(false);

			lock (this)
			{
				if (excludeFilter == DataGridViewElementStates.None)
				{
					result = this.sorted.FirstOrDefault((o) => o.StateIncludes(includeFilter));
				}
				else
				{
					result = this.sorted.FirstOrDefault((o) => (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter)));
				}
			}

			return result;
		}

		/// <summary>
		/// Same as GetFirstColumn, but searches from the end of the display order.
		/// </summary>
		public DataGridViewColumn GetLastColumn(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}
			if ((excludeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "excludeFilter" }));
			}
			DataGridViewColumn result = null;
			this.EnsureColumnsOrderCache(false);

			lock (this)
			{
				if (excludeFilter == DataGridViewElementStates.None)
				{
					result = this.sorted.LastOrDefault((o) => o.StateIncludes(includeFilter));
				}
				else
				{
					result = this.sorted.LastOrDefault((o) => (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter)));
				}
			}

			return result;
		}

		/// <summary>
		/// When startColumn is in the cached display order, the search begins one slot after it, so
		/// the start column itself is never returned. When startColumn is not in the cache, the
		/// fallback scans the inner list for the passing column with the smallest (DisplayIndex,
		/// Index) pair greater than startColumn's.
		/// </summary>
		public DataGridViewColumn GetNextColumn(DataGridViewColumn startColumn, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startColumn == null)
			{
				throw new ArgumentNullException("startColumn");
			}
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}
			if ((excludeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "excludeFilter" }));
			}
			DataGridViewColumn nextColumn = null;
			this.EnsureColumnsOrderCache(false);
			int columnOrderIndex = Array.IndexOf(this.sorted, startColumn);
			if (columnOrderIndex > -1)
			{
				// After the increment the value is at least 1; past the last slot no search runs,
				// the index stays -1 and null is returned.
				columnOrderIndex++;
				int nextColumnOrderIndex = -1;
				if (columnOrderIndex > -1 && columnOrderIndex < this.sorted.Length)
				{
					if (excludeFilter == DataGridViewElementStates.None)
					{
						nextColumnOrderIndex = Array.FindIndex(this.sorted, columnOrderIndex, (o) => o.StateIncludes(includeFilter));
					}
					else
					{
						nextColumnOrderIndex = Array.FindIndex(
							this.sorted,
							columnOrderIndex,
							(o) => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
					}
				}
				nextColumn = (nextColumnOrderIndex > -1) ? this.sorted[nextColumnOrderIndex] : null;
				return nextColumn;
			}

			// Fallback example: starting at DisplayIndex 2, Index 5, the candidates (2,7) and
			// (3,1) both qualify, and (2,7) wins because its DisplayIndex is smaller.
			int minIndex = int.MaxValue;
			int minDisplayIndex = int.MaxValue;
			this.columns.ForEach(delegate (DataGridViewColumn o)
			{
				if (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter))
				{
					if (o.DisplayIndex > startColumn.DisplayIndex || (o.DisplayIndex == startColumn.DisplayIndex && o.Index > startColumn.Index))
					{
						if (o.DisplayIndex < minDisplayIndex || (o.DisplayIndex == minDisplayIndex && o.Index < minIndex))
						{
							nextColumn = o;
							minIndex = o.Index;
							minDisplayIndex = o.DisplayIndex;
						}
					}
				}
			});

			return nextColumn;
		}

		/// <summary>
		/// Mirror of GetNextColumn: it searches backwards from the slot before startColumn, and its
		/// fallback picks the largest (DisplayIndex, Index) pair below startColumn's.
		/// </summary>
		public DataGridViewColumn GetPreviousColumn(DataGridViewColumn startColumn, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startColumn == null)
			{
				throw new ArgumentNullException("dataGridViewColumnStart");
			}
			if ((includeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "includeFilter" }));
			}
			if ((excludeFilter & unchecked((DataGridViewElementStates)((-1) ^ (0x6f)))) != DataGridViewElementStates.None)
			{
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", new object[] { "excludeFilter" }));
			}
			DataGridViewColumn previousColumn = null;
			this.EnsureColumnsOrderCache(false);
			int columnOrderIndex = Array.IndexOf(this.sorted, startColumn);
			if (columnOrderIndex > -1)
			{
				// At the first slot the index drops to -1, no search runs and null is returned.
				columnOrderIndex--;
				int previousColumnOrderIndex = -1;
				if (columnOrderIndex > -1 && columnOrderIndex < this.sorted.Length)
				{
					if (excludeFilter == DataGridViewElementStates.None)
					{
						previousColumnOrderIndex = Array.FindLastIndex(this.sorted, columnOrderIndex, (o) => o.StateIncludes(includeFilter));
					}
					else
					{
						previousColumnOrderIndex = Array.FindLastIndex(
							this.sorted,
							columnOrderIndex,
							(o) => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
					}
				}
				previousColumn = (previousColumnOrderIndex > -1) ? this.sorted[previousColumnOrderIndex] : null;
				return previousColumn;
			}

			int maxIndex = -1;
			int maxDisplayIndex = -1;
			this.columns.ForEach(delegate (DataGridViewColumn o)
			{
				if (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter))
				{
					if (o.DisplayIndex < startColumn.DisplayIndex || (o.DisplayIndex == startColumn.DisplayIndex && o.Index < startColumn.Index))
					{
						if (o.DisplayIndex > maxDisplayIndex || (o.DisplayIndex == maxDisplayIndex && o.Index > maxIndex))
						{
							previousColumn = o;
							maxIndex = o.Index;
							maxDisplayIndex = o.DisplayIndex;
						}
					}
				}
			});

			return previousColumn;
		}

		public int IndexOf(DataGridViewColumn column)
		{
			return this.columns.IndexOf(column);
		}

		/// <summary>
		/// Compares names using the invariant culture and ignoring case, whereas the string indexer
		/// and Contains(string) use an ordinal comparison; Remove(string) looks names up through
		/// this method.
		/// </summary>
		public int IndexOf(string name)
		{
			return columns.FindIndex((o) => string.Equals(o.Name, name, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// The grid hears OnInsertingColumn before the list changes and OnAddedColumn after it. The
		/// inserted column gets a DisplayIndex equal to index only when it has none (-1); an
		/// existing DisplayIndex is kept.
		/// </summary>
		public virtual void Insert(int index, DataGridViewColumn column)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			this.ClearSortedColumnsCache();

			dataGrid.OnInsertingColumn(index, column);

			this.columns.Insert(index, column);
			column.DataGridView = this.dataGrid;
			column.Index = index;
			if (column.DisplayIndex == -1)
			{
				column.DisplayIndexInternal = index;
			}

			dataGrid.OnAddedColumn(column);

			this.IsDirty = true;
			dataGrid.Update();

			OnCollectionChanged(CollectionChangeAction.Add, column);
		}

		/// <summary>
		/// A column of another grid throws, while a column of this grid that is not in the list is
		/// ignored.
		/// </summary>
		public virtual void Remove(DataGridViewColumn column)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}
			if (column.DataGridView != this.dataGrid)
			{
				throw new ArgumentException(SR.GetString("DataGridView_ColumnDoesNotBelongToDataGridView"), "column");
			}
			int index = this.IndexOf(column);
			if (index > -1)
			{
				this.RemoveAt(index);
			}
		}

		/// <summary>
		/// Unlike Remove(DataGridViewColumn), a name that is not found throws ArgumentException.
		/// </summary>
		public virtual void Remove(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			int idx = this.IndexOf(name);
			if (idx > -1)
			{
				this.RemoveAt(idx);
			}
			else
			{
				throw new ArgumentException(SR.GetString("DataGridViewColumnCollection_ColumnNotFound", new object[] { name }), "name");
			}

		}

		/// <summary>
		/// Checks the range and then delegates to RemoveAtInternal, which does not check it again.
		/// </summary>
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
			}

			this.RemoveAtInternal(index);
		}

		/// <summary>
		/// OnRemovingColumn runs while the column is still in the list and returns a cell position,
		/// which is handed to OnColumnRemoved after the removal.
		/// </summary>
		internal void RemoveAtInternal(int index)
		{
			DataGridViewColumn column = columns[index];
			this.ClearSortedColumnsCache();

			if (dataGrid != null)
			{
				Point colCell = dataGrid.OnRemovingColumn(column);

				this.columns.RemoveAt(index);

				dataGrid.OnColumnRemoved(column, colCell);

				this.IsDirty = true;
				dataGrid.Update();
			}

			OnCollectionChanged(CollectionChangeAction.Remove, column);
		}

		/// <summary>
		/// Ensures that the cache of the columns sorted by DisplayIndex is synchronized
		/// with the current columns collection.
		/// </summary>
		private void EnsureColumnsOrderCache(bool refresh)
		{
			// Either a missing cache or refresh forces a rebuild; the stable OrderBy keeps list
			// order among equal DisplayIndex values.
			if ((this.sorted is null) | refresh)
			{
				lock (this)
				{
					this.sorted = this.columns.OrderBy(o => o.DisplayIndex).ToArray();
				}
			}
		}

		/// <summary>
		/// Setting the cache to null makes the next Sorted read or lookup rebuild it; the add,
		/// insert, remove, clear and reorder paths call this.
		/// </summary>
		internal void ClearSortedColumnsCache()
		{
			lock (this)
			{
				this.sorted = null;
			}
		}

		/// <summary>
		/// Clears with disposal, then disposes the row header column only if it was ever created.
		/// </summary>
		internal void Dispose()
		{
			this.Clear(true);
			this._rowHeaderColumn?.Dispose();
		}

		/// <summary>
		/// Adds the column count, formatted with the current culture, to the base text.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ", Columns: " + Count.ToString(CultureInfo.CurrentCulture);
		}
		#endregion

		#region Implemented Interfaces

		int ICollection.Count
		{
			get
			{
				return this.columns.Count;
			}
		}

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
				return this.dataGrid;
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.columns).CopyTo(array, index);
		}

		void ICollection<DataGridViewColumn>.Add(DataGridViewColumn column)
		{
			this.Add(column);
		}

		/// <summary>
		/// Returns false instead of throwing when the column is absent; otherwise RemoveAt performs
		/// the removal and the notifications.
		/// </summary>
		bool ICollection<DataGridViewColumn>.Remove(DataGridViewColumn column)
		{
			int index = this.columns.IndexOf(column);
			if (index < 0)
				return false;

			this.RemoveAt(index);
			return true;
		}

		IEnumerator<DataGridViewColumn> IEnumerable<DataGridViewColumn>.GetEnumerator()
		{
			return this.columns.GetEnumerator();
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

		/// <summary>
		/// The setter throws, like the typed indexer's setter.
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
		/// Casts directly, so a value that is not a column throws InvalidCastException before Add
		/// runs.
		/// </summary>
		int IList.Add(object value)
		{
			return this.Add((DataGridViewColumn)value);
		}

		void IList.Clear()
		{
			this.Clear();
		}

		bool IList.Contains(object value)
		{
			return this.columns.Contains((DataGridViewColumn)value);
		}

		int IList.IndexOf(object value)
		{
			return this.columns.IndexOf((DataGridViewColumn)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (DataGridViewColumn)value);
		}

		/// <summary>
		/// Delegates to Remove(DataGridViewColumn), so an absent column is ignored but a column of
		/// another grid throws.
		/// </summary>
		void IList.Remove(object value)
		{
			this.Remove((DataGridViewColumn)value);
		}

		void IList.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		#endregion

		#region IRenderable

		/// <summary>
		/// Returns null when nothing needs sending: not in design mode, not dirty, not new, and the
		/// grid not new. Otherwise it resets both flags. In design mode it returns each column's
		/// full property set, switching each column into design mode first; at run time it returns
		/// only component ids. In both cases the row header column comes first.
		/// </summary>
		internal object Render()
		{
			IWisejControl dataGrid;

			lock (this)
			{
				dataGrid = this.dataGrid;

				if (!dataGrid.DesignMode && !IsDirty && !IsNew && !dataGrid.IsNew)
					return null;

				IsNew = false;
				IsDirty = false;

				if (dataGrid.DesignMode)
				{
					var list = new List<object>();

					var rh = this.RowHeaderColumn;
					// Starts with capacity 32 and is trimmed after rendering to drop the unused
					// slots.
					var rhProperties = new DynamicObject(32);
					((IWisejComponent)rh).Render(rhProperties);
					rhProperties.TrimExcess();
					list.Add(rhProperties);

					foreach (DataGridViewColumn column in columns)
					{
						var properties = new DynamicObject(32);
						((IWisejComponent)column).DesignMode = true;
						((IWisejComponent)column).Render(properties);

						properties.TrimExcess();
						list.Add(properties);
					}

					return list;
				}
				else
				{
					var list = new List<string>();
					IWisejComponent rh = this.RowHeaderColumn;
					list.Add(rh.Id);
					// Each column is read through its IWisejComponent Id, the same way as the row
					// header added just before.
					foreach (IWisejComponent column in this.columns)
					{
						list.Add(column.Id);
					}

					list.TrimExcess();
					return list;
				}
			}
		}

		#endregion IRenderable
	}
}
