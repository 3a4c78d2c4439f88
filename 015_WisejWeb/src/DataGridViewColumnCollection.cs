using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides properties to manage a collection of <see cref="DataGridViewColumn"/> objects.
	/// </summary>
	[ListBindable(false)]
	[Editor("Wisej.Web.Design.DataGridViewColumnCollectionEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public class DataGridViewColumnCollection : BaseCollection, IList, ICollection, IEnumerable, IList<DataGridViewColumn>, ICollection<DataGridViewColumn>, IEnumerable<DataGridViewColumn>
	{

		private DataGridView dataGrid;
		private SynchronizedList<DataGridViewColumn> columns;
		/// <summary>
		/// Columns ordered by DisplayIndex, built lazily by UpdateColumnsOrderCache. Every change
		/// to membership or order must reset it to null through ClearSortedColumnsCache, or
		/// neighbour lookups will use a stale order.
		/// </summary>
		private DataGridViewColumn[] sorted;
		private DataGridViewRowHeaderColumn _rowHeaderColumn;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewColumnCollection"/> class.
		/// </summary>
		internal DataGridViewColumnCollection()
		{
			// This internal constructor leaves dataGrid null and IsNew false. Add then stores
			// nothing, and the members that use dataGrid directly will throw.
			this.columns = new SynchronizedList<DataGridViewColumn>(-1, null, this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewColumnCollection"/> class.
		/// </summary>
		/// <param name="dataGrid">The <see cref="DataGridView"/> that owns the collection.</param>
		public DataGridViewColumnCollection(DataGridView dataGrid)
		{
			if (dataGrid == null)
				throw new ArgumentNullException("dataGrid");

			// IsNew makes the first Render send the full column list even before any change has
			// been made.
			this.IsNew = true;
			this.dataGrid = dataGrid;
			this.columns = new SynchronizedList<DataGridViewColumn>(-1, null, this);
		}

		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		public event CollectionChangeEventHandler CollectionChanged;

		/// <summary>
		/// Called when the collection changes. 
		/// </summary>
		/// <param name="e">A <see cref="CollectionChangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			// Outside listeners are notified first, then the owning grid; collections built with
			// the internal constructor have no grid to notify.
			if (this.CollectionChanged != null)
				this.CollectionChanged(this, e);

			if (this.dataGrid != null)
				this.dataGrid.OnColumnCollectionChanged(e);
		}

		/// <summary>
		/// Gets the owner of this column collection.
		/// </summary>
		internal DataGridView Owner
		{
			get
			{
				return this.dataGrid;
			}
		}

		/// <summary>
		/// Gets the actual list of <see cref="DataGridViewColumn"/> objects.
		/// </summary>
		protected internal override System.Collections.IList List
		{
			get
			{
				return this.columns;
			}
		}

		/// <summary>
		/// Gets whether any change has been made to the <see cref="DataGridViewColumnCollection"/>.
		/// </summary>
		/// <exclude/>
		internal bool IsDirty { get; set; }

		/// <summary>
		/// Gets whether the collection is uninitialized.
		/// </summary>
		/// <exclude/>
		internal bool IsNew { get; set; }

		/// <summary>
		/// Gets the row header column, creating it on first use.
		/// </summary>
		/// <exclude/>
		internal DataGridViewRowHeaderColumn RowHeaderColumn
		{
			get
			{
				// Created on first access, with the owner as it is at that time; the internal
				// constructor would pass null.
				if (_rowHeaderColumn == null)
				{
					_rowHeaderColumn = new DataGridViewRowHeaderColumn(this.dataGrid);
				}
				return _rowHeaderColumn;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewColumn"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get. </param>
		/// <returns>The <see cref="DataGridViewColumn"/> at the specified index.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index"/> is less than zero.</para>
		/// <para>-or-</para>
		/// <para><paramref name="index"/> is equal to or greater than <see cref="Count"/>.</para>
		/// </exception>
		public DataGridViewColumn this[int index]
		{
			get
			{
				return this.columns[index];
			}
			set
			{
				// Replacing a column by index is not supported; use RemoveAt and Insert instead.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewColumn"/> with the specified name.
		/// </summary>
		/// <value>The <see cref="DataGridViewColumn"/>, or <b>null</b> if it does not exists.</value>
		/// <param name="name">The name of the column.</param>
		public DataGridViewColumn this[string name]
		{
			get
			{
				if (name == null)
					throw new ArgumentNullException("name");

				// Returns null when no name matches. When names differ only by case, the first one
				// in collection order wins.
				return this.columns.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// Adds the specified column to the end of the collection.
		/// </summary>
		/// <param name="column">The <see cref="DataGridViewColumn"/> to add.</param>
		/// <returns>The position at which the column was inserted.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="column"/> is <b>null</b>.</exception>
		public virtual int Add(DataGridViewColumn column)
		{
			if (column == null)
				throw new ArgumentNullException("column");

			// A collection built without an owner does not store the column at all, yet still
			// raises CollectionChanged and returns the column's current Index.
			if (this.dataGrid != null)
			{
				this.dataGrid.OnAddingColumn(column);
				// The owner is assigned before the column is added to the list, and Index is set
				// right after, so OnAddedColumn sees a fully attached column.
				column.DataGridView = this.dataGrid;
				this.columns.Add(column);
				// Index is the position at the end of the list, for example 3 when the list holds
				// four columns after the add.
				column.Index = this.columns.Count - 1;
				this.dataGrid.OnAddedColumn(column);

				this.ClearSortedColumnsCache();
				this.IsDirty = true;
				this.dataGrid.Update();
			}

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, column));
			return column.Index;
		}

		/// <summary>
		/// Adds a new column to the end of the collection.
		/// </summary>
		/// <param name="name">The name of the column to add.</param>
		/// <returns>The position at which the column was inserted.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name)
		{
			var column = new DataGridViewTextBoxColumn()
			{
				Name = name
			};
			return this.Add(column);
		}

		/// <summary>
		/// Adds a new column to the end of the collection.
		/// </summary>
		/// <param name="name">The name of the column to add.</param>
		/// <param name="valueType">The default value type for cells in the column.</param>
		/// <returns>The position at which the column was inserted.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, Type valueType)
		{
			var column = new DataGridViewTextBoxColumn()
			{
				Name = name,
				ValueType = valueType
			};
			return this.Add(column);
		}

		/// <summary>
		/// Adds a new column to the end of the collection.
		/// </summary>
		/// <param name="name">The name of the column to add.</param>
		/// <param name="caption">The text displayed in the column header cell for the column.</param>
		/// <returns>The position at which the column was inserted.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, string caption)
		{
			var column = new DataGridViewTextBoxColumn()
			{
				Name = name,
				HeaderText = caption
			};
			return this.Add(column);
		}

		/// <summary>
		/// Adds a new column to the end of the collection.
		/// </summary>
		/// <param name="name">The name of the column to add.</param>
		/// <param name="caption">The text displayed in the column header cell for the column.</param>
		/// <param name="valueType">The default value type for cells in the column.</param>
		/// <returns>The position at which the column was inserted.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Add(string name, string caption, Type valueType)
		{
			var column = new DataGridViewTextBoxColumn()
			{
				Name = name,
				HeaderText = caption,
				ValueType = valueType
			};
			return this.Add(column);
		}

		/// <summary>
		/// Adds a range of columns to the end of the collection.
		/// </summary>
		/// <param name="newColumns">Any number of column object.</param>
		public virtual void AddRange(params DataGridViewColumn[] newColumns)
		{
			if (newColumns == null)
				throw new ArgumentNullException("newColumns");

			// Unlike Add(column), this path needs an owner; dataGrid is dereferenced without a
			// null check.
			this.ClearSortedColumnsCache();

			// sort the new columns by DisplayIndex
			newColumns = DataGridViewColumnCollection.SortByDisplayIndex(newColumns);

			// add them in the correct order.
			this.dataGrid.OnAddingColumns(newColumns);
			foreach (var column in newColumns)
			{
				this.columns.Add(column);
				column.Index = this.columns.Count - 1;
				column.DataGridView = this.dataGrid;
				this.dataGrid.OnAddedColumn(column);
			}

			// make sure the displayed columns are properly sorted.
			this.IsDirty = true;
			this.dataGrid.Update();

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		/// <summary>
		/// Sorts the collection by the <see cref="DisplayIndex"/>.
		/// </summary>
		internal void SortByDisplayIndex()
		{
			lock (this)
			{
				this.columns = this.columns.OrderBy(a => a.DisplayIndex).ToSynchronizedList(this);
			}

			// make sure the displayed columns are properly sorted.
			this.IsDirty = true;
			this.dataGrid.Update();

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		/// <summary>
		/// Sorts an array of columns by the <see cref="DisplayIndex"/>.
		/// </summary>
		/// <returns>The sorted columns.</returns>
		private static DataGridViewColumn[] SortByDisplayIndex(DataGridViewColumn[] columns)
		{
			// returns a sorted enumerable
			return columns.OrderBy(a => a.DisplayIndex).ToArray();
		}

		/// <summary>
		/// Synchronizes the <see cref="Displayed"/> property with the current <see cref="DataGridView.FirstDisplayedColumnIndex"/>.
		/// </summary>
		internal void UpdateColumnsDisplayedState()
		{
			// Marks columns in collection order. Columns whose Index comes before the first
			// displayed column are hidden, and the rest are shown until the width is used up. The
			// column that crosses the edge still counts as displayed.
			var c = default(DataGridViewColumn);
			var index = this.dataGrid.FirstDisplayedColumnIndex;
			// Available width leaves out the row headers when they are visible. With a width of
			// 500, row headers of 40 and columns of 200, three columns get Displayed: 460, then
			// 260, then 60 remain before each one, and the fourth sees -140.
			var remaining = this.dataGrid.Width - (this.dataGrid.RowHeadersVisible ? this.dataGrid.RowHeadersWidth : 0);
			for (int i = 0, count = this.columns.Count; i < count; i++)
			{
				c = this.columns[i];
				if ((c.Index < index) || remaining <= 0)
					c.Displayed = false;
				else
				{
					c.Displayed = true;
					remaining -= c.Width;
				}
			}
		}

		/// <summary>
		/// Removes all columns from the collection.
		/// </summary>
		public void Clear()
		{
			this.Clear(false);
		}

		/// <summary>
		/// Removes all columns from the collection.
		/// </summary>
		/// <param name="dispose">When <b>true</b> disposes all the columns in the collection; otherwise not.  Default is <b>false</b>.</param>
		public void Clear(bool dispose)
		{
			// An empty collection returns early, so no OnClearingColumns call, no Update and no
			// CollectionChanged event happen.
			if (this.Count == 0)
				return;

			// A snapshot taken before the list is emptied, so each removed column can still be
			// detached, hidden and reported to the owner.
			var columns = this.columns.ToArray();

			// remove references to this collection.
			for (int i = 0; i < columns.Length; i++)
				columns[i].DataGridView = null;

			this.dataGrid.OnClearingColumns();
			this.columns.Clear();
			this.columns.TrimExcess();
			this.ClearSortedColumnsCache();

			for (int i = 0; i < columns.Length; i++)
			{
				var column = columns[i];
				column.Displayed = false;
				this.dataGrid.OnColumnRemoved(column);
			}

			// Disposal happens after all the removal notifications, and any exception from Dispose
			// is swallowed, so the columns after a failing one are left undisposed.
			if (dispose)
			{
				try
				{
					for (int i = 0; i < columns.Length; i++)
						columns[i].Dispose();
				}
				catch { }
			}

			this.IsDirty = true;
			this.dataGrid.Update();

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		/// <summary>
		/// Gets whether this collection contains the specified column.
		/// </summary>
		/// <param name="column">The object to locate in the collection.</param>
		/// <returns><b>true</b> if item is found in the collection; otherwise, <b>false</b>.</returns>
		public virtual bool Contains(DataGridViewColumn column)
		{
			return this.columns.Contains(column);
		}

		/// <summary>
		/// Copies the entire collection into an existing array at a specified location within the array.
		/// </summary>
		/// <param name="array">An array to copy to.</param>
		/// <param name="index">The index in array at which copying begins.</param>
		public void CopyTo(DataGridViewColumn[] array, int index)
		{
			this.columns.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the count of columns that match the specified filter.
		/// </summary>
		/// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> values. Returned columns will include these states.</param>
		/// <returns>The number of columns.</returns>
		/// <exception cref="ArgumentException">The state includes an invalid combination of values.</exception>
		public int GetColumnCount(DataGridViewElementStates includeFilter)
		{
			// Only the Displayed, Frozen, ReadOnly, Resizable, Selected and Visible flags are
			// accepted; any other bit throws. The same mask is used by every filter method below.
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			lock (this)
			{
				// None as the filter matches every column, so the count then equals Count,
				// provided StateIncludes treats an empty mask as satisfied.
				return this.columns.Sum(o => (o.StateIncludes(includeFilter)) ? 1 : 0);
			}
		}

		/// <summary>
		/// Gets the combined width of the columns that match the specified filter.
		/// </summary>
		/// <param name="includeFilter">A bitwise combination of the <see cref="DataGridViewElementStates"/> values. Returned columns will include these states.</param>
		/// <returns>The combined width of the columns.</returns>
		/// <exception cref="ArgumentException">The state includes an invalid combination of values.</exception>
		public int GetColumnsWidth(DataGridViewElementStates includeFilter)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			lock (this)
			{
				return this.columns.Sum(o => o.StateIncludes(includeFilter) ? o.Width : 0);
			}
		}

		/// <summary>
		/// Gets the first <see cref="DataGridViewColumn"/> in display order that matches the specified criteria.
		/// </summary>
		/// <param name="includeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will include these states. The default is 0.</param>
		/// <param name="excludeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will not include these states. The default is 0.</param>
		/// <returns>
		///  A <see cref="DataGridViewColumn"/> that is the first in the collection that matches the specified filter, or <b>null</b> if no column matches the specified filter.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="includeFilter"/> includes an invalid combination of values.</para>
		/// <para>-or-</para>
		/// <para><paramref name="excludeFilter"/> includes an invalid combination of values.</para>
		/// </exception>
		public DataGridViewColumn GetFirstColumn(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			var column = default(DataGridViewColumn);
			this.UpdateColumnsOrderCache();
			// The cache can be reset between UpdateColumnsOrderCache and the lock, and this block
			// reads sorted without checking it for null.
			lock (this)
			{
				if (excludeFilter == DataGridViewElementStates.None)
					column = this.sorted.FirstOrDefault(o => o.StateIncludes(includeFilter));
				else
					column = this.sorted.FirstOrDefault(o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
			}

			return column;
		}

		/// <summary>
		/// Gets the last <see cref="DataGridViewColumn"/> in display order that matches the specified criteria.
		/// </summary>
		/// <param name="includeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will include these states. The default is 0.</param>
		/// <param name="excludeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will not include these states. The default is 0.</param>
		/// <returns>
		/// A <see cref="DataGridViewColumn"/> that is the last in the collection that matches the specified filter, or <b>null</b> if no column matches the specified filter.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="includeFilter"/> includes an invalid combination of values.</para>
		/// <para>-or-</para>
		/// <para><paramref name="excludeFilter"/> includes an invalid combination of values.</para>
		/// </exception>
		public DataGridViewColumn GetLastColumn(DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			var column = default(DataGridViewColumn);
			this.UpdateColumnsOrderCache();
			lock (this)
			{
				if (excludeFilter == DataGridViewElementStates.None)
					column = this.sorted.LastOrDefault(o => o.StateIncludes(includeFilter));
				else
					column = this.sorted.LastOrDefault(o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
			}

			return column;
		}

		/// <summary>
		/// Gets the next <see cref="DataGridViewColumn"/> in display order that matches the specified criteria.
		/// </summary>
		/// <param name="startColumn">The <see cref="DataGridViewColumn"/> object that represents the column to start searching from.</param>
		/// <param name="includeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will include these states. The default is 0.</param>
		/// <param name="excludeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will not include these states. The default is 0.</param>
		/// <returns>
		/// A <see cref="DataGridViewColumn"/> that is the next column in display order compared to <paramref name="startColumn"/> that matches the included filter and 
		/// does not match the excluded filter, or <b>null</b> if no column matches the specified criteria.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="includeFilter"/> includes an invalid combination of values.</para>
		/// <para>-or-</para>
		/// <para><paramref name="excludeFilter"/> includes an invalid combination of values.</para>
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="startColumn"/> is <b>null</b>.
		/// </exception>
		public DataGridViewColumn GetNextColumn(DataGridViewColumn startColumn, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startColumn == null)
				throw new ArgumentNullException("startColumn");

			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			var column = default(DataGridViewColumn);

			this.UpdateColumnsOrderCache();
			// Fast path: when the start column is in the display-order cache, the search begins
			// right after it. If it is the last one, index equals the array length, FindIndex is
			// skipped and null is returned.
			var index = Array.IndexOf(this.sorted, startColumn);
			if (index > -1)
			{
				index++;
				var nextIndex = -1;
				if (index > -1 && index < this.sorted.Length)
					nextIndex = Array.FindIndex(this.sorted, index, o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
				column = nextIndex > -1 ? this.sorted[nextIndex] : null;
				return column;
			}

			// find the closest column after the specified start.
			var minIndex = int.MaxValue;
			var minDisplayIndex = int.MaxValue;
			this.columns.ForEach(o =>
				{
					if (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter))
						if (o.DisplayIndex > startColumn.DisplayIndex || (o.DisplayIndex == startColumn.DisplayIndex && o.Index > startColumn.Index))
							if (o.DisplayIndex < minDisplayIndex || (o.DisplayIndex == minDisplayIndex && o.Index < minIndex))
							{
								column = o;
								minIndex = o.Index;
								minDisplayIndex = o.DisplayIndex;
							}
				});

			return column;
		}

		/// <summary>
		/// Gets the previous <see cref="DataGridViewColumn"/> in display order that matches the specified criteria.
		/// </summary>
		/// <param name="startColumn">The <see cref="DataGridViewColumn"/> object that represents the column to start searching from.</param>
		/// <param name="includeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will include these states. The default is 0.</param>
		/// <param name="excludeFilter">A bitwise combination of the DataGridViewElementStates values. Returned column will not include these states. The default is 0.</param>
		/// <returns>
		/// A <see cref="DataGridViewColumn"/> that is the previous column in display order compared to <paramref name="startColumn"/> that matches the included filter and 
		/// does not match the excluded filter, or <b>null</b> if no column matches the specified criteria.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="includeFilter"/> includes an invalid combination of values.</para>
		/// <para>-or-</para>
		/// <para><paramref name="excludeFilter"/> includes an invalid combination of values.</para>
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="startColumn"/> is <b>null</b>.
		/// </exception>
		public DataGridViewColumn GetPreviousColumn(DataGridViewColumn startColumn, DataGridViewElementStates includeFilter = DataGridViewElementStates.None, DataGridViewElementStates excludeFilter = DataGridViewElementStates.None)
		{
			if (startColumn == null)
				throw new ArgumentNullException("dataGridViewColumnStart");

			if ((includeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "includeFilter"));

			if ((excludeFilter & ~(DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible)) != 0)
				throw new ArgumentException(SR.GetString("DataGridView_InvalidDataGridViewElementStateCombination", "excludeFilter"));

			var column = default(DataGridViewColumn);

			this.UpdateColumnsOrderCache();

			// Mirror of GetNextColumn: if the start column is first in the cache, index becomes
			// -1, the search is skipped and null is returned.
			var index = Array.IndexOf(this.sorted, startColumn);
			if (index > -1)
			{
				index--;
				var prevIndex = -1;
				if (index > -1 && index < this.sorted.Length)
					prevIndex = Array.FindLastIndex(this.sorted, index, o => o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter));
				column = prevIndex > -1 ? this.sorted[prevIndex] : null;
				return column;
			}

			// find the closest column before the specified start.
			var maxIndex = -1;
			var maxDisplayIndex = -1;
			this.columns.ForEach(o =>
			{
				if (o.StateIncludes(includeFilter) && o.StateExcludes(excludeFilter))
					if (o.DisplayIndex < startColumn.DisplayIndex || (o.DisplayIndex == startColumn.DisplayIndex && o.Index < startColumn.Index))
						if (o.DisplayIndex > maxDisplayIndex || (o.DisplayIndex == maxDisplayIndex && o.Index > maxIndex))
						{
							column = o;
							maxIndex = o.Index;
							maxDisplayIndex = o.DisplayIndex;
						}
			});

			return column;
		}

		/// <summary>
		/// Returns the index of the specified <see cref="DataGridViewColumn"/>.
		/// </summary>
		/// <param name="column">The column to locate in the collection.</param>
		/// <returns>The zero-based index of the column within the collection, or -1 if the column is not part of the collection.</returns>
		public int IndexOf(DataGridViewColumn column)
		{
			return this.columns.IndexOf(column);
		}

		/// <summary>
		/// Returns the index of the first column with the name specified.
		/// </summary>
		/// <param name="name">The name of the column to locate in the collection.</param>
		/// <returns>The zero-based index of the column within the collection, or -1 if no column is found.</returns>
		public int IndexOf(string name)
		{
			return this.columns.FindIndex(o => string.Equals(o.Name, name, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Adds the specified column to the collection at the specified position. 
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the column.</param>
		/// <param name="column">The <see cref="DataGridViewColumn"/> to add.</param>
		/// <exception cref="ArgumentNullException"><paramref name="column"/> is <b>null</b>.</exception>
		public virtual void Insert(int index, DataGridViewColumn column)
		{
			if (column == null)
				throw new ArgumentNullException("column");

			// Only the inserted column gets its Index; the Index of the columns that follow is
			// left as it is here. A DisplayIndex of -1 means unset and falls back to the insert
			// position.
			column.Index = index;
			if (column.DisplayIndex == -1)
				column.DisplayIndex = index;

			this.ClearSortedColumnsCache();
			this.dataGrid.OnInsertingColumn(column);
			this.columns.Insert(index, column);
			column.DataGridView = this.dataGrid;
			this.dataGrid.OnAddedColumn(column);
			this.IsDirty = true;
			this.dataGrid.Update();

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, column));
		}

		/// <summary>
		/// Removes the specified column from the collection.
		/// </summary>
		/// <param name="column">The <see cref="DataGridViewColumn"/> to remove.</param>
		/// <exception cref="ArgumentException"><paramref name="column"/>.<see cref="DataGridViewColumn.DataGridView"/> is not equal to <see cref="DataGridView"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="column"/> is <b>null</b>.</exception>
		public virtual void Remove(DataGridViewColumn column)
		{
			if (column == null)
				throw new ArgumentNullException("column");

			// Ownership is compared by reference, so a column that belongs to another grid, or to
			// none, throws even if an equal object exists in this list.
			if (column.DataGridView != this.dataGrid)
				throw new ArgumentException(SR.GetString("DataGridView_ColumnDoesNotBelongToDataGridView"), "column");

			var index = this.IndexOf(column);
			if (index > -1)
				this.RemoveAt(index);
		}

		/// <summary>
		/// Removes the column with the specified name from the collection.
		/// </summary>
		/// <param name="name">The name of the column to remove.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException">The column specified by <paramref name="name"/> does not exist.</exception>
		public virtual void Remove(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			// The name lookup ignores case with invariant culture, while the string indexer uses
			// ordinal ignore-case. For some non-ASCII names the two can disagree.
			var index = this.IndexOf(name);
			if (index > -1)
				this.RemoveAt(index);
			else
				throw new ArgumentException(SR.GetString("DataGridViewColumnCollection_ColumnNotFound", name), "columnName");
		}

		/// <summary>
		/// Removes the column at the specified index from the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the column to remove from the collection. </param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is greater than or equal to <see cref="Count"/>.</exception>
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

			this.RemoveAtInternal(index);
		}

		/// <summary>
		/// Removes the column at the specified index from the collection without any validation.
		/// </summary>
		/// <param name="index">The zero-based index of the column to remove from the collection. </param>
		/// <exclude/>
		internal void RemoveAtInternal(int index)
		{
			var column = this.columns[index];
			// The column is read before the cache is cleared, so it can still be passed to
			// OnRemovingColumn and to the event after it is removed.
			this.ClearSortedColumnsCache();

			// With no owner, the column stays in the list, but the cache is still cleared and a
			// Remove event is still raised.
			if (this.dataGrid != null)
			{
				this.dataGrid.OnRemovingColumn(column);
				this.columns.RemoveAt(index);
				this.dataGrid.OnColumnRemoved(column);
				this.IsDirty = true;
				this.dataGrid.Update();
			}

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, column));
		}

		/// <summary>
		/// Sorts the Columns array by DisplayIndex.
		/// </summary>
		private void UpdateColumnsOrderCache()
		{
			if (this.sorted == null)
			{
				lock (this)
				{
					this.sorted = this.columns.OrderBy(o => o.DisplayIndex).ToArray();
				}
			}
		}

		/// <summary>
		/// Purges the column cache.
		/// </summary>
		internal void ClearSortedColumnsCache()
		{
			lock (this)
			{
				this.sorted = null;
			}
		}

		/// <exclude />
		public override string ToString()
		{
			// Count here comes from the base class, not from the explicit ICollection.Count shown
			// in this class.
			return base.ToString() + ", Columns: " + this.Count;
		}

		#region ICollection Members

		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		int ICollection.Count
		{
			get
			{
				return this.columns.Count;
			}
		}

		/// <summary>
		/// Gets whether the collection is synchronized.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				// SyncRoot is the owning grid, but the methods of this class lock on the
				// collection itself, so locking SyncRoot does not keep them out.
				return this.dataGrid;
			}
		}

		/// <summary>
		/// Copies the entire collection into an existing array at a specified location within the array.
		/// </summary>
		/// <param name="array">An array to copy to.</param>
		/// <param name="index">The index in array at which copying begins.</param>
		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.columns).CopyTo(array, index);
		}

		#endregion

		#region IList Members

		/// <summary>
		/// Adds the specified column to the end of the collection.
		/// </summary>
		/// <param name="column">The <see cref="DataGridViewColumn"/> to add.</param>
		void ICollection<DataGridViewColumn>.Add(DataGridViewColumn column)
		{
			this.Add(column);
		}

		/// <summary>
		/// Removes the specified column from the collection.
		/// </summary>
		/// <param name="column">The column to remove from the collection.</param>
		/// <returns><b>true</b> if the column was found and removed; otherwise, <b>false</b>.</returns>
		bool ICollection<DataGridViewColumn>.Remove(DataGridViewColumn column)
		{
			// Unlike Remove(DataGridViewColumn), this does not check ownership; a column found in
			// the list is removed whatever its DataGridView is.
			var index = this.columns.IndexOf(column);
			if (index < 0)
				return false;

			this.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An enumerator that can iterate through the collection.</returns>
		IEnumerator<DataGridViewColumn> IEnumerable<DataGridViewColumn>.GetEnumerator()
		{
			return this.columns.GetEnumerator();
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="DataGridViewColumnCollection"/> has a fixed size.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the <see cref="DataGridViewColumnCollection"/> has a fixed size; otherwise, <b>false</b>.
		/// </returns>
		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="DataGridViewColumnCollection"/> is read-only.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the collection is read-only; otherwise, <b>false</b>.
		/// </returns>
		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewColumn"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get. </param>
		/// <returns>The <see cref="DataGridViewColumn"/> at the specified index.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index"/> is less than zero.</para>
		/// <para>-or-</para>
		/// <para><paramref name="index"/> is equal to or greater than <see cref="Count"/>.</para>
		/// </exception>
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
		/// Adds the specified column to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="DataGridViewColumn"/> to add.</param>
		/// <returns>The position at which the column was inserted.</returns>
		int IList.Add(object value)
		{
			// A value that is not a DataGridViewColumn throws InvalidCastException before any null
			// check; a null value reaches Add and throws ArgumentNullException.
			return this.Add((DataGridViewColumn)value);
		}

		/// <summary>
		/// Removes all columns from the collection.
		/// </summary>
		void IList.Clear()
		{
			this.Clear();
		}

		/// <summary>
		/// Gets whether the column exists in the collection.
		/// </summary>
		/// <param name="value">The column to locate in the collection.</param>
		/// <returns><b>true</b> if the column is found in the collection; otherwise, <b>false</b>.</returns>
		bool IList.Contains(object value)
		{
			return this.columns.Contains((DataGridViewColumn)value);
		}

		/// <summary>
		/// Returns the index of the specified <see cref="DataGridViewColumn"/>.
		/// </summary>
		/// <param name="value">The column to locate in the collection.</param>
		/// <returns>The zero-based index of the column within the collection, or -1 if the column is not part of the collection. </returns>
		int IList.IndexOf(object value)
		{
			return this.columns.IndexOf((DataGridViewColumn)value);
		}

		/// <summary>
		/// Adds the specified column to the collection at the specified position. 
		/// </summary>
		/// <param name="index">The zero-based index position at which to insert the column.</param>
		/// <param name="value">The <see cref="DataGridViewColumn"/> to add.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
		void IList.Insert(int index, object value)
		{
			this.Insert(index, (DataGridViewColumn)value);
		}

		/// <summary>
		/// Removes the specified column from the collection.
		/// </summary>
		/// <param name="value">The <see cref="DataGridViewColumn"/> to remove.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/>.<see cref="DataGridViewColumn.DataGridView"/> is not equal to <see cref="DataGridView"/>.</exception>
		void IList.Remove(object value)
		{
			this.Remove((DataGridViewColumn)value);
		}

		/// <summary>
		/// Removes the column at the specified index from the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the column to remove from the collection. </param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is greater than or equal to <see cref="Count"/>.</exception>
		void IList.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		#endregion


		/// <summary>
		/// Called by the client framework to get a serializable version of the object.
		/// </summary>
		/// <returns></returns>
		/// <exclude/>
		internal object Render()
		{
			lock (this)
			{
				var component = this.dataGrid as IWisejControl;
				// Returns null when nothing changed since the last render, so an unchanged column
				// list is not sent again; the flags are reset before rendering, so each change is
				// sent once.
				if (component.DesignMode || this.IsDirty || this.IsNew || component.IsNew)
				{
					this.IsNew = false;
					this.IsDirty = false;

					// In design mode every column is rendered in full, with the row header column
					// first, and each child is switched into design mode before it renders.
					if (component.DesignMode)
					{
						var columns = new List<object>();
						var rowHeaderColumn = this.RowHeaderColumn as IWisejComponent;
						dynamic column = new DynamicObject();
						rowHeaderColumn.Render(column);
						columns.Add(column);

						foreach (IWisejComponent child in this.columns)
						{
							dynamic childColumn = new DynamicObject();
							child.DesignMode = true;
							child.Render(childColumn);
							columns.Add(childColumn);
						}

						return columns;
					}
					else
					{
						// Outside design mode the client gets only component ids, with the row
						// header column always first, so the client must already hold each
						// column's own rendered state.
						var columns = new List<string>();
						var rowHeaderColumn = this.RowHeaderColumn as IWisejComponent;
						columns.Add(rowHeaderColumn.Id);
						foreach (IWisejComponent child in this.columns)
							columns.Add(child.Id);
						columns.TrimExcess();

						return columns;
					}
				}
				return null;
			}
		}

	}
}
