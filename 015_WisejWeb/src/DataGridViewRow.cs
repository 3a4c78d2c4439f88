using System;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// The DataGridViewRow type exposes the following members.
	/// </summary>
	/// <remarks>
	/// The DataGridViewRow type exposes the following members.
	/// </remarks>
	[TypeConverter(typeof(DataGridViewRowConverter))]
	public class DataGridViewRow : DataGridViewBand
	{
		#region Fields

		private static int _cellsKey = PropertyStore.NewKey;
		private static int _parentRowKey = PropertyStore.NewKey;
		private static int _isParentKey = PropertyStore.NewKey;
		private static int _isExpandedKey = PropertyStore.NewKey;
		private static int _childRowsKey = PropertyStore.NewKey;
		private static int _childRowsCountKey = PropertyStore.NewKey;

		#endregion

		#region Contructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewRow"/> class.
		/// </summary>
		public DataGridViewRow()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewRow"/> class.
		/// </summary>
		public DataGridViewRow(DataGridView dataGridView)
			: base()
		{
			this.DataGridView = dataGridView;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this class is a row.
		/// </summary>
		/// <remarks>
		/// This class always returns true.
		/// </remarks>
		[Browsable(false)]
		public override bool IsRow
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Exposes the cells collection by column
		/// </summary>
		public DataGridViewCell this[DataGridViewColumn column]
		{
			get
			{
				return this.Cells[column];
			}
			set
			{
				this.Cells[column] = value;
			}
		}

		/// <summary>
		/// Exposes the cells collection by index.
		/// </summary>
		public DataGridViewCell this[int index]
		{
			get
			{
				return this.Cells[index];
			}
			set
			{
				this.Cells[index] = value;
			}
		}

		/// <summary>
		/// Exposes the cells collection by column name.
		/// </summary>
		public DataGridViewCell this[string columnName]
		{
			get
			{
				return this.Cells[columnName];
			}
			set
			{
				this.Cells[columnName] = value;
			}
		}

		/// <summary>
		/// Gets or sets the header cell for the current row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewRowHeaderCell HeaderCell
		{
			get
			{
				return (DataGridViewRowHeaderCell)this.HeaderCellCore;
			}
			set
			{
				this.HeaderCellCore = value;
			}
		}

		/// <summary>
		/// Gets the cells collection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataGridViewCellCollection Cells
		{
			get
			{
				// The collection is created on first access and stored, so later reads return the
				// same instance.
				return this.GetProperty(_cellsKey,
					() =>
					{
						var cells = this.CreateCellsInstance();
						this.SetProperty(_cellsKey, cells);
						return cells;
					});
			}
		}

		/// <summary>
		/// Gets the count of the row cells.
		/// </summary>
		/// <remarks>
		/// Optimized property that avoids allocating the cells collection if none.
		/// </remarks>
		[Browsable(false)]
		public int CellCount
		{
			get
			{
				// Reads the store directly so that asking for the count does not create an empty
				// cell collection.
				var cells = this.GetProperty<DataGridViewCellCollection>(_cellsKey);
				if (cells != null)
					return cells.Count;

				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu for the grid row.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_RowContextMenuDescr))]
		[DefaultValue(null)]
		public override ContextMenu ContextMenu
		{
			get
			{
				return base.ContextMenu;
			}
			set
			{
				base.ContextMenu = value;
			}
		}

		/// <summary>
		///  Gets the underlying data bound item represented by the row.
		/// </summary>
		/// <remarks>
		///  This property returns <see langword='null'/> for rows that do not represent data bound items.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public object DataBoundItem
		{
			get
			{
				DataGridView dgv = DataGridView;
				// The new row and rows without a positive index have no item in the bound list, so
				// both return null rather than indexing the currency manager.
				if (dgv == null || dgv.DataConnection == null ||
					Index <= -1 || Index == dgv.NewRowIndex)
				{
					return null;
				}

				return dgv.DataConnection.CurrencyManager.List[Index];
			}
		}

		/// <summary>
		/// Gets or sets the default cell style to apply for cells in the row.
		/// </summary>
		/// <returns>
		/// A <see cref="DataGridViewCellStyle"/> that applies to any cells in the row
		/// that do not have their own style..
		/// </returns>
		/// <remarks>
		/// Gets or sets the default cell style to apply for cells in the row.
		/// </remarks>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridView_RowDefaultCellStyleDescr))]
		public override DataGridViewCellStyle DefaultCellStyle
		{
			get
			{
				return base.DefaultCellStyle;
			}
			set
			{
				base.DefaultCellStyle = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether any part of the row is displayed on the screen.
		/// </summary>
		[Browsable(false)]
		public override bool Displayed
		{
			get
			{
				return base.Displayed;
			}
		}

		/// <summary>
		/// Gets or sets the text for row error that will be displayed in a tool tip.
		/// </summary>
		/// <remarks>
		/// The default is an empty string ("").
		/// </remarks>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridView_RowErrorTextDescr))]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string ErrorText
		{
			get
			{
				return this.GetErrorText();
			}
			set
			{
				this.ErrorTextInternal = value;
			}
		}

		private string ErrorTextInternal
		{
			get
			{
				if (!this.HasHeaderCell)
					return string.Empty;

				return this.HeaderCell.ErrorText;
			}
			set
			{
				// Null is stored as an empty string, so null and "" count as the same value in the
				// comparison below.
				if (value == null)
					value = string.Empty;

				if (this.ErrorTextInternal != value)
				{
					// Clearing the error text drops the header cell, and setting text creates one
					// through the HeaderCell getter; the grid is notified only when the value
					// actually changes.
					if (string.IsNullOrEmpty(value))
						this.HeaderCell = null;
					else
						this.HeaderCell.ErrorText = value;

					var dataGridView = this.DataGridView;
					dataGridView?.OnRowErrorTextChanged(this);
				}
			}
		}

		internal bool HasErrorText => !string.IsNullOrEmpty(this.ErrorTextInternal);

		/// <summary>
		/// The row's index relative to the actual rows displayed on the client.
		/// </summary>
		/// <remarks>
		/// Non browsable but it is needed to show/hide/collapse/expand
		/// rows in the client to support child/parent rows.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int ClientIndex
		{
			get
			{
				var dataGridView = this.DataGridView;

				// Without a grid, the client index falls back to the row's own index.
				if (dataGridView is object)
					return dataGridView.Rows.ToClientIndex(this.Index);

				return this.Index;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the row is in the frozen area.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Frozen
		{
			get
			{
				// This option is not supported.
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the row height.
		/// </summary>
		[SRDescription(nameof(SR.DataGridView_RowHeightDescr))]
		[SRCategory(nameof(SR.CatAppearance))]
		[NotifyParentProperty(true)]
		public int Height
		{
			get
			{
				return this.Size;
			}
			set
			{
				// The grid is notified only when the height actually changes.
				if (this.Size != value)
				{
					this.Size = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Overrides DataGridViewBand.DefaultSize.
		/// </summary>
		protected internal override int DefaultSize => this.DataGridView?.DefaultRowHeight ?? 32;

		/// <summary>
		/// Indicates whether the Height property should be serialized.
		/// </summary>
		/// <returns>true if the property value has changed and therefore should be serialized; otherwise, false.</returns>
		private bool ShouldSerializeHeight()
		{
			return this.HasSize;
		}

		/// <summary>
		/// Resets the Height property to its default value.
		/// </summary>
		private void ResetHeight()
		{
			this.Size = this.DefaultSize;
		}

		/// <summary>
		/// Gets a value indicating whether this row is a new row.
		/// </summary>
		/// <remarks>
		/// Designed to support databinding.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsNewRow
		{
			get
			{
				return this.DataGridView is object && this.DataGridView.NewRowIndex == this.Index;
			}
		}

		/// <summary>
		/// Gets or sets the minimum height of this row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight
		{
			get
			{
				return this.MinimumSize;
			}
			set
			{
				this.MinimumSize = value;
			}
		}

		/// <summary>
		/// Gets the default minimum height for the DataGridViewRow.
		/// </summary>
		protected internal override int DefaultMinimumSize => 20;

		/// <summary>
		/// Gets or sets a value indicating whether is row is read only.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_RowReadOnlyDescr))]
		[NotifyParentProperty(true)]
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the row is resizable.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DataGridView_RowResizableDescr))]
		[NotifyParentProperty(true)]
		public override DataGridViewTriState Resizable
		{
			get
			{
				return base.Resizable;
			}
			set
			{
				base.Resizable = value;
			}
		}

		private bool ShouldSerializeResizable()
		{
			return (this.State & DataGridViewElementStates.ResizableSet) != 0;
		}

		private void ResetResizable()
		{
			// Clears both the value and the flag that marks it as set, so ShouldSerializeResizable
			// returns false afterwards.
			this.State &= ~DataGridViewElementStates.Resizable;
			this.State &= ~DataGridViewElementStates.ResizableSet;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the row is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Selected
		{
			get
			{
				return base.Selected;
			}
			set
			{
				base.Selected = value;
			}
		}

		/// <summary>
		/// Gets the grid state flags for this row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewElementStates State
		{
			get
			{
				return base.State;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the row is visible.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets the parent row of this row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewRow ParentRow
		{
			get
			{
				return this.GetProperty<DataGridViewRow>(_parentRowKey);
			}
			set
			{
				if (this == value)
				{
					throw new System.ArgumentException(SR.GetString(nameof(SR.CircularOwner)));
				}
				// A parent must not come after its child, because child rows are found by scanning
				// forward from the parent's index in UpdateChildRows.
				if (value != null && value.Index > this.Index)
				{
					throw new System.ArgumentException(SR.GetString(nameof(SR.DataGridView_ParentRowCannotFollow)));
				}
				DataGridViewRow newParentRow = value;
				DataGridViewRow oldParentRow = this.ParentRow;

				// attempt to assign this row to a parent
				if (newParentRow != null)
				{
					this.DataGridView?.ValidateParentRow(this, newParentRow);
				}

				// The notifications below run only when the stored value actually changes, so
				// assigning the same parent again does not change the child counts.
				if (this.SetProperty(_parentRowKey, newParentRow))
				{
					// The old parent is decremented before the new parent is incremented, which
					// keeps both counts consistent when a row moves between parents.
					oldParentRow?.OnChildRowRemoved();
					newParentRow?.OnChildRowAdded();

					this.DataGridView?.AdjustParentRowSequence(this);

					// update row visibility
					this.Visible = newParentRow != null ? newParentRow.IsExpanded : true;

					// update child rows.
					this.UpdateChildRows();
				}
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether this row has any child rows.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsParent
		{
			get
			{
				return this.GetProperty(_isParentKey, false);
			}
			set
			{
				if (this.IsParent != value)
				{
					this.SetProperty(_isParentKey, value, false);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the top-most parent of this row or itself if it is at the root.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewRow RootRow
		{
			get
			{
				DataGridViewRow parent = this;
				while (parent.ParentRow != null)
				{
					parent = parent.ParentRow;
				}

				return parent;
			}
		}

		/// <summary>
		/// Gets the level of this row in the hierarchy.
		/// </summary>
		[Browsable(false)]
		public int Level
		{
			get
			{
				int level = 0;
				DataGridViewRow parent = this.ParentRow;
				while (parent != null)
				{
					level++;
					parent = parent.ParentRow;
				}

				return level;
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether this row is itself a child row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsChild
		{
			get
			{
				return this.ParentRow != null;
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether this row is expanded.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsExpanded
		{
			get
			{
				return this.GetProperty(_isExpandedKey, false);
			}
			internal set
			{
				this.SetProperty(_isExpandedKey, value, false);
			}
		}

		/// <summary>
		/// Collection of the child rows.
		/// </summary>
		[Browsable(false)]
		public DataGridViewChildRowCollection ChildRows
		{
			get
			{
				DataGridViewChildRowCollection childRowsCollection = null;
				// Reads and rebuilds of the weak reference are serialized with OnChildRowAdded and
				// OnChildRowRemoved, which lock on the same row and clear the cached collection.
				lock (this)
				{
					var collectionReference = this.GetProperty<System.WeakReference>(_childRowsKey);
					// The collection is held only through a WeakReference, so it can be collected
					// at any time and is rebuilt on the next read. A row with a zero child count
					// gets the shared Empty instance, which is never cached.
					if (collectionReference is null || !collectionReference.IsAlive)
					{
						if (this.GetProperty(_childRowsCountKey, 0) == 0)
						{
							childRowsCollection = DataGridViewChildRowCollection.Empty;
						}
						else
						{
							childRowsCollection = new DataGridViewChildRowCollection(this);
							this.ChildRows = childRowsCollection;
						}
					}
					else
					{
						childRowsCollection = (DataGridViewChildRowCollection)collectionReference.Target;
					}
				}
				return childRowsCollection;
			}
			internal set
			{
				if (value is null)
				{
					this.RemoveProperty(_childRowsKey);
				}
				else
				{
					this.SetProperty(_childRowsKey, new System.WeakReference(value));
				}
			}
		}

		/// <summary>
		/// Called by ChildRows when a new row is added.
		/// </summary>
		internal void OnChildRowAdded()
		{
			lock (this)
			{
				// Drops the cached collection so the next ChildRows read builds one that includes
				// the new child.
				this.ChildRows = null;
				var count = this.GetProperty(_childRowsCountKey, 0) + 1;
				this.SetProperty(_childRowsCountKey, count, 0);
				// Only the transition from zero to one child marks the row as a parent and expands
				// it; further children leave IsExpanded unchanged.
				if (count == 1)
				{
					// first child added.
					this.IsParent = true;
					this.IsExpanded = true;
				}
			}
		}

		/// <summary>
		/// Called by ChildRows when a new row is removed.
		/// </summary>
		internal void OnChildRowRemoved()
		{
			lock (this)
			{
				this.ChildRows = null;
				var count = this.GetProperty(_childRowsCountKey, 0) - 1;
				this.SetProperty(_childRowsCountKey, count, 0);
				// The count is decremented without a floor, so calls must be paired with
				// OnChildRowAdded; IsParent is cleared only when the count returns to exactly
				// zero.
				if (count == 0)
				{
					// last child removed.
					this.IsParent = false;
				}
			}
		}

		/// <summary>
		/// Notifies the grid control that the cells content
		/// and styles across the whole row must be repainted.
		/// </summary>
		public void Update()
		{
			this.DataGridView?.PushRowChanged(this);
		}

		/// <summary>
		/// Expands the row.
		/// </summary>
		public virtual void Expand()
		{
			this.ExpandInternal(true);
		}

		/// <summary>
		/// Expands the row to show its child rows plus any of the child
		/// rows that are parent rows.
		/// </summary>
		public virtual void ExpandAll()
		{
			this.ExpandInternal(true);

			// Expands this row first, then recurses through every child; rows with no children
			// stop the recursion.
			if (this.IsParent)
			{
				foreach (DataGridViewRow childRow in this.ChildRows)
				{
					childRow.ExpandAll();
				}
			}
		}

		/// <summary>
		/// Collapses this row by hiding all its child rows.
		/// </summary>
		public virtual void Collapse()
		{
			this.ExpandInternal(false);
		}

		/// <summary>
		/// Collapses the children rows and underlying 
		/// parent child nodes.
		/// </summary>
		public virtual void CollapseAll()
		{
			this.ExpandInternal(false);

			if (this.IsParent)
			{
				foreach (DataGridViewRow childRow in this.ChildRows)
				{
					childRow.CollapseAll();
				}
			}
		}

		/// <summary>
		/// Shows or hides child rows.
		/// </summary>
		/// <param name="expand">Specifies whether to show or hide child rows.</param>
		private void ExpandInternal(bool expand)
		{
			// IsExpanded is set before the visibility pass because OnExpandedChanged reads the
			// children's state, and the grid events fire only after visibility is already updated.
			this.IsExpanded = expand;
			this.OnExpandedChanged(this, expand);

			var dataGridView = this.DataGridView;
			if (dataGridView is object)
			{
				if (expand)
					dataGridView.OnRowExpanded(this);
				else
					dataGridView.OnRowCollapsed(this);
			}
		}

		/// <summary>
		/// Processes recursively the rows group to update
		/// their visibility status.
		/// </summary>
		/// <param name="row">The row to process.</param>
		/// <param name="expanded">Specifies the visibility.</param>
		internal void OnExpandedChanged(DataGridViewRow row, bool expanded)
		{
			// update the visibility of all child rows.
			if (row.IsParent)
			{
				// A child's own subtree is touched only when that child is expanded, so collapsed
				// sub-branches keep their children hidden when an ancestor is shown again.
				foreach (DataGridViewRow childRow in row.ChildRows)
				{
					// show or hide the row.
					childRow.Visible = expanded;

					// update the sub-children.
					if (childRow.IsParent && childRow.IsExpanded)
					{
						this.OnExpandedChanged(childRow, expanded);
					}
				}
			}
		}

		/// <summary>
		/// Recursively updates the child rows.
		/// </summary>
		internal void UpdateChildRows()
		{
			var dataGridView = this.DataGridView;
			if (dataGridView is object)
			{
				lock (dataGridView.Rows)
				{
					// Note: rows are stored based on their visible index.
					for (var i = this.Index + 1; i < dataGridView.Rows.Count; i++)
					{
						if (!this.ContainsRow(dataGridView.Rows[i]))
						{
							// this is the end of the child rows.
							return;
						}

						if (dataGridView.Rows[i].ParentRow != this)
						{
							continue;
						}

						dataGridView.Rows[i].Update();
						// Recursing on each child also updates grandchildren. Those rows are
						// revisited by the outer loop only if their ParentRow is this row, so the
						// recursion is what reaches deeper levels.
						dataGridView.Rows[i].UpdateChildRows();
					}
				}
			}
		}

		/// <summary>
		/// Returns a boolean value indicating whether this row is a parent of the specified row.
		/// </summary>
		/// <param name="row">The child row to validate.</param>
		public bool ContainsRow(DataGridViewRow row)
		{
			if (row == null)
			{
				throw new System.ArgumentNullException(nameof(row));
			}

			var parent = row.ParentRow;
			while (parent != null)
			{
				if (parent == this)
				{
					return true;
				}
				parent = parent.ParentRow;
			}
			return false;
		}

		/// <summary>
		/// Returns the current error text for the row.
		/// </summary>
		/// <returns>A string containing the current error description for this row.</returns>
		protected virtual string GetErrorText()
		{
			string text = this.ErrorTextInternal;

			var dataGridView = this.DataGridView;
			if (dataGridView is object)
			{
				DataGridView dataGridViewOwner = this.DataGridView;
				int index = this.Index;
				// The data source error is consulted only when no explicit text is set, and never
				// for the new row. The grid's handler may then override the result in both bound
				// and virtual modes.
				if (string.IsNullOrEmpty(text) && 
					dataGridViewOwner.DataSource is object && index != dataGridViewOwner.NewRowIndex)
				{
					text = dataGridViewOwner.DataConnection.GetError(index);
				}
				if (dataGridViewOwner.DataSource is object || dataGridViewOwner.VirtualMode)
				{
					text = dataGridViewOwner.OnRowErrorTextNeeded(this, text);
				}
			}

			// The result is never null, even if the handler returns null.
			return text ?? string.Empty;
		}

		/// <summary>
		/// Creates the DataGridViewCells collection for this row.
		/// </summary>
		/// <returns>The created DataGridViewCellCollection.</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual DataGridViewCellCollection CreateCellsInstance()
		{
			return new DataGridViewCellCollection(this);
		}

		/// <summary>
		/// Called when the DataGridView is disconnected from the row, 
		/// as when the DataGridView is removed.
		/// </summary>
		internal void DetachFromDataGridView()
		{
			if (this.DataGridView == null)
			{
				return;
			}

			// The grid reference is cleared before ParentRow, so the parent assignment below skips
			// the grid validation and resequencing, which check for a null grid.
			this.DataGridView = null;
			this.ParentRow = null;

			if (this.HasHeaderCell)
			{
				this.HeaderCell.DataGridView = null;
			}
			foreach (DataGridViewCell dataGridViewCell in this.Cells)
			{
				dataGridViewCell.DataGridView = null;
				// Reset the read-only and selection state of the cells.
				dataGridViewCell.ReadOnly = false;
				dataGridViewCell.Selected = false;
			}

			// Unselect row.
			this.Selected = false;
		}

		/// <summary>
		/// Clones the row.
		/// </summary>
		public override object Clone()
		{
			DataGridViewRow row = (DataGridViewRow)base.Clone();
			row.CloneCells(this);
			if (this.HasHeaderCell)
			{
				row.HeaderCell = (DataGridViewRowHeaderCell)this.HeaderCell.Clone();
			}
			return row;
		}

		/// <summary>
		/// Clones the DataGridViewCell collection, if any, from rowTemplate's cells and 
		/// adds these to this row's cell collection.
		/// </summary>
		/// <param name="rowTemplate">The row to copy the cells collection from.</param>
		private void CloneCells(DataGridViewRow rowTemplate)
		{
			// Each cell is cloned into an array and added in a single AddRange call. A template
			// with no cells leaves this row's collection untouched.
			int count = rowTemplate.Cells.Count;
			if (count > 0)
			{
				DataGridViewCell[] cloneArray = new DataGridViewCell[count];
				for (int index = 0; index < count; ++index)
				{
					cloneArray[index] = rowTemplate.Cells[index].Clone();
				}
				this.Cells.AddRange(cloneArray);
			}
		}

		/// <summary>
		/// Assigns values to the cells in the row by sequentially copying values from the values parameter.
		/// </summary>
		/// <param name="values">The values to assign to the row's cells.</param>
		/// <returns>
		/// true if at least one value is assigned to a row cell; otherwise false.
		/// </returns>
		/// <remarks>
		/// This is designed to support databinding.
		/// </remarks>
		public bool SetValues(params object[] values)
		{
			if (values is null)
				throw new ArgumentNullException(nameof(values));

			// Direct value assignment is refused in virtual mode.
			if (this.DataGridView is object && this.DataGridView.VirtualMode)
				throw new InvalidOperationException(SR.GetString(nameof(SR.DataGridView_InvalidOperationInVirtualMode)));

			return this.SetValuesInternal(values);
		}

		/// <summary>
		/// Assigns values to cells in the row by sequentially copying values from the values parameter.
		/// </summary>
		internal bool SetValuesInternal(object[] values)
		{
			bool valuesAssigned = false;
			if (values.Length != 0)
			{
				var count = this.Cells.Count;
				// Copies only as many values as there are cells; extra values are ignored and any
				// remaining cells keep their values. For example, 3 cells and 5 values assign only
				// the first 3.
				for (int i = 0; i < count && i < values.Length; i++)
				{
					// The result is true if at least one cell reports that its value was assigned.
					if (this.Cells[i].SetValueInternal(values[i], true))
					{
						valuesAssigned = true;
					}
				}
			}
			return valuesAssigned;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().Name + " { Index=" + this.Index + " }";
		}

        internal object Render()
        {
            var rowData = new Wisej.Core.DynamicObject();
            this.Render(rowData);
            return rowData;
        }

        /// <summary>
        /// Fills rowData only with members that carry a value, so the client receives a sparse
        /// object; empty data, errors, tooltips and styles are never sent.
        /// </summary>
        internal virtual void Render(dynamic rowData)
        {
            var dataGridView = this.DataGridView;

            var properties = ((IHasPropertyStore)this).Properties;
            if (properties is object && !properties.IsEmpty)
            {
				// Height and minHeight are written only when present in the property store, so
				// rows that keep the default size add nothing to the payload.
				properties.Render<int>((object)rowData, "height", _sizeKey);
				properties.Render<int>((object)rowData, "minHeight", _minimumSizeKey);
			}

            // rendering of mutable properties independent of the ClientStyleChanged.
            var state = this.State;
            // Resizable is sent only after it has been set explicitly; otherwise the client keeps
            // the grid-level setting.
            if (state.HasFlag(DataGridViewElementStates.ResizableSet))
                rowData.resizable = state.HasFlag(DataGridViewElementStates.Resizable);

            var cs = this.DefaultCellStyleInternal;
            // Only a style owned by the row, or one with no scope, is rendered here, and an empty
            // style is skipped.
            if (cs is object && (cs.Scope == DataGridViewCellStyleScopes.Row || cs.Scope == DataGridViewCellStyleScopes.None))
            {
                if (!cs.IsEmpty)
                    rowData.style = cs.Render();
            }

			// Sized for every cell plus one slot, since the header cell renders into the same data
			// object as the cells.
			var data = new Wisej.Core.DynamicObject(this.CellCount + 1);
			var styles = new Wisej.Core.DynamicObject(4);
			// Errors and tooltips stay null when the grid hides them, and cells receive that null;
			// the exception handler below still creates errors so that a failing cell is reported.
			DynamicObject errors = dataGridView.ShowCellErrors ? new Wisej.Core.DynamicObject() : null;
			DynamicObject tooltips = dataGridView.ShowCellToolTips ? new Wisej.Core.DynamicObject() : null;

			if (this.HasHeaderCell)
				this.HeaderCell.Render(data, styles, errors, tooltips);

			if(this.IsNewRow)
				rowData.newRow = true;

            var count = this.CellCount;
            if (count > 0)
            {
                var cells = this.Cells;

                for (int i = 0; i < count; i++)
				{
					var cell = cells[i];
					if (cell != null)
					{
						try
						{
							cell.Render(data, styles, errors, tooltips);
						}
						catch (Exception ex)
						{
							// capture exceptions related to formatted values.
							errors = errors ?? new Wisej.Core.DynamicObject();
							errors[cell.ColumnDataName] = ex.Message;
						}
					}
                }
            }

			// row errors
			if (dataGridView.ShowRowErrors)
			{
				var error = this.ErrorText;
				if (!string.IsNullOrEmpty(error))
				{
					errors = errors ?? new DynamicObject();
					// The row error goes under the key "0" and is escaped before it reaches the
					// client, so it can be told apart from per-cell errors keyed by column data
					// name.
					errors["0"] = TextUtils.EscapeTextInternal(error);
				}
			}

            // set rendered cells.
            if (!data.IsEmpty)
                rowData.data = data;

			// set rendered errors.
			if (errors is object && !errors.IsEmpty)
				rowData.errors = errors;

			// set rendered tooltips.
			if (tooltips is object && !tooltips.IsEmpty)
				rowData.tooltips = tooltips;

			// set rendered styles.
			if (!styles.IsEmpty)
				rowData.styles = styles;

			// parent/child rows
			int level = this.Level;
            // A parent row sends both its level and its expanded state; a child row that is not a
            // parent sends only its level; a root row that is not a parent sends neither.
            if (this.IsParent)
            {
                rowData.level = level;
                rowData.expanded = IsExpanded;
            }
            else if (level > 0)
            {
                rowData.level = level;
            }
        }
        #endregion
    }
}
