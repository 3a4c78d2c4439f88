/*
 * Represents one grid row: it builds its cell collection on first use, forwards the indexers to
 * it, and keeps parent/child links so rows can form an expandable tree. While the row is attached,
 * its state is read from and written to the owning grid's row collection by Index, and the Virtual
 * flag is kept only in the row's own base state. Property changes that affect the client call
 * Update, which pushes the row through the grid's PushRowChanged. Child tracking is a counter in
 * the property store: OnChildRowAdded and OnChildRowRemoved adjust it and drop the cached child
 * collection so ChildRows rebuilds it. Render turns the row into a dynamic object holding cell
 * data, styles, errors, tooltips and tree level, and records per-cell exceptions in the errors map
 * instead of failing the whole row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;


namespace Wisej.Web
{
    /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow"]/*'/>
    ///<internalonly/>
    [ApiCategory("Lists & Grids/DataGridView")]
    [TypeConverter(typeof(DataGridViewRowConverter))]
    public class DataGridViewRow : DataGridViewBand
    {
        /// <summary>
        /// Stays null until Cells is first read; HasCells, CellCount and SelectedCells test it
        /// directly so they can answer without creating cells.
        /// </summary>
        private DataGridViewCellCollection _cells;

        /// <summary>
        /// Static property-store keys for the parent link, the explicit parent flag, the expanded
        /// flag, the weak reference to the child collection and the child counter, so these values
        /// live in the row's property store rather than in fields.
        /// </summary>
        private static int _parentRowKey = PropertyStore.NewKey;
        private static int _isParentKey = PropertyStore.NewKey;
        private static int _isExpandedKey = PropertyStore.NewKey;
        private static int _childRowsKey = PropertyStore.NewKey;
        private static int _childRowsCountKey = PropertyStore.NewKey;
        /// <summary>
        /// Strong reference set by ChildRowsInternal, which keeps the weakly referenced child
        /// collection alive; the ChildRows setter clears it.
        /// </summary>
        private DataGridViewChildRowCollection _childRows;

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DataGridViewRow"]/*'/>
        public DataGridViewRow()
        {
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DataGridViewRow1"]/*'/>
        public DataGridViewRow(DataGridView dataGridView)
        {
            // Only associates the grid, which DefaultSize, Cells, StateInternal and Update consult
            // afterwards.
            DataGridView = dataGridView;
        }
        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.IsRow"]/*'/>
        public override bool IsRow
        {
            get
            {
                // Lets code that handles DataGridViewBand in general tell a row from a column.
                return true;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.this"]/*'/>
        public DataGridViewCell this[DataGridViewColumn column]
        {
            get
            {
                // All three indexers delegate to Cells, so the first indexer access also creates
                // the cell collection.
                return Cells[column];
            }
            set
            {
                Cells[column] = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.this1"]/*'/>
        public DataGridViewCell this[int index]
        {
            get
            {
                return Cells[index];
            }
            set
            {
                Cells[index] = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.this2"]/*'/>
        public DataGridViewCell this[string columnName]
        {
            get
            {
                return Cells[columnName];
            }
            set
            {
                Cells[columnName] = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.HeaderCell"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public DataGridViewRowHeaderCell HeaderCell
        {
            get
            {
                // The cast expects HeaderCellCore to hold a DataGridViewRowHeaderCell; any other
                // cell type would throw here.
                return (DataGridViewRowHeaderCell)HeaderCellCore;
            }
            set
            {
                HeaderCellCore = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Cells"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public DataGridViewCellCollection Cells
        {
            get
            {
                // Double-checked locking: the outer test avoids the lock once the collection
                // exists, and the inner test repeats it because another thread may have created it
                // while this one waited. The grid is read once before the inner test so both
                // branches use the same reference.
                if (_cells == null)
                {
                    lock (this)
                    {
                        DataGridView dataGridView = DataGridView;
                        if (_cells == null)
                        {
                            _cells = CreateCellsInstance();
                            if (dataGridView != null)
                            {
                                // A detached row skips this step, so its collection is only what
                                // CreateCellsInstance returned.
                                dataGridView.CompleteCellsCollection(_cells);
                            }
                        }
                        else if (IsVirtual)
                        {
                            if (dataGridView != null)
                            {
                                // Reached only when another thread created the collection between
                                // the two null tests and the row is virtual; the collection is
                                // then passed to the grid again.
                                dataGridView.CompleteCellsCollection(_cells);
                            }
                        }
                    }
                }
                return _cells;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.CellCount"]/*'/>
        [Browsable(false)]
        public int CellCount
        {
            get
            {
                // Reports a count without creating cells. With no collection yet, an attached row
                // reports the grid's column count (for example 5 for a five-column grid) and a
                // detached row reports 0.
                return (_cells == null) ? (DataGridView == null ? 0 : DataGridView.ColumnCount) : _cells.Count;
            }
        }

        internal bool HasCells
        {
            get
            {
                // Lets callers find out whether cells exist without triggering their creation
                // through Cells.
                return _cells != null;
            }
        }

        /// <summary>
        /// Returns null rather than an empty array, both when cells were never created and when
        /// none is selected.
        /// </summary>
        internal Point[] SelectedCells
        {
            get
            {
                if (_cells != null)
                {
                    List<Point> selectedCellIndexes = null;
                    // _cells is already non-null here, so Cells returns it at once without locking
                    // or creating anything.
                    foreach (DataGridViewCell cell in Cells)
                    {
                        if (cell.StateIncludes(DataGridViewElementStates.Selected))
                        {
                            if (selectedCellIndexes == null)
                            {
                                selectedCellIndexes = new List<Point>();
                            }
                            // X holds the column index and Y the row index.
                            selectedCellIndexes.Add(new Point(cell.ColumnIndex, cell.RowIndex));
                        }
                    }
                    if (selectedCellIndexes != null)
                    {
                        return selectedCellIndexes.ToArray();
                    }
                }
                return null;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ContextMenu"]/*'/>
        [
        DefaultValue(null),
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.DataGridView_RowContextMenuDescr)),
        ]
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

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DataBoundItem"]/*'/>
        [Browsable(false)]
        public object DataBoundItem
        {
            get
            {
                DataGridView dataGridView = DataGridView;
                // The row's Index is used directly as the position in the currency manager's list.
                // Detached, unbound, unindexed (-1) and new rows return null.
                if (dataGridView != null && dataGridView.DataConnection != null && Index > -1 && Index != dataGridView.NewRowIndex)
                {
                    return dataGridView.DataConnection.CurrencyManager.List[Index];
                }
                return null;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DefaultCellStyle"]/*'/>
        [
        Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.DataGridView_RowDefaultCellStyleDescr)),
        ]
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

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Displayed"]/*'/>
        [Browsable(false)]
        public override bool Displayed
        {
            get
            {
                return base.Displayed;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ErrorText"]/*'/>
        [
        DefaultValue(""),
        NotifyParentProperty(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.DataGridView_RowErrorTextDescr)),
        ]
        public string ErrorText
        {
            get
            {
                // The getter goes through GetErrorText, which can add data-source and
                // event-supplied errors, while the setter stores only the header-cell error.
                return GetErrorText();
            }
            set
            {
                ErrorTextInternal = value;
            }
        }

        private string ErrorTextInternal
        {
            get
            {
                // HasHeaderCell is checked first so that reading an empty error never touches
                // HeaderCell when no header cell is stored.
                if (!HasHeaderCell)
                {
                    return string.Empty;
                }
                return HeaderCell.ErrorText;
            }
            set
            {
                // Null is turned into empty so that null and "" compare equal below and both count
                // as clearing the error.
                value = (value == null ? string.Empty : value);
                if (ErrorTextInternal != value)
                {
                    // Clearing the error assigns null to HeaderCell instead of blanking its text.
                    if (string.IsNullOrEmpty(value))
                    {
                        HeaderCell = null;
                    }
                    else
                    {
                        HeaderCell.ErrorText = value;
                    }
                    // The grid is notified only when the stored value actually changed.
                    DataGridView?.OnRowErrorTextChanged(this);
                }
            }
        }

        internal bool HasErrorText
        {
            get
            {
                // Checks only the error stored on the header cell, not errors that GetErrorText
                // would add from the data source or the grid event.
                return !string.IsNullOrEmpty(ErrorTextInternal);
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ClientIndex"]/*'/>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Advanced)
        ]
        public int ClientIndex
        {
            get
            {
                if (DataGridView != null)
                {

                    // Translates the row's server-side index into the client's numbering through
                    // the row collection; a detached row returns Index unchanged.
                    return DataGridView.Rows.ToClientIndex(Index);
                }
                else
                {
                    return Index;
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Frozen"]/*'/>
        [
        DefaultValue(false),
        RefreshProperties(RefreshProperties.All),
        SRCategory(nameof(SR.CatLayout)),
        SRDescription(nameof(SR.DataGridView_RowFrozenDescr)),
        ]
        public override bool Frozen
        {
            get
            {
                return base.Frozen;
            }
            set
            {
                // Update runs only on a real change, so assigning the same value sends nothing to
                // the client.
                if (Frozen != value)
                {
                    base.Frozen = value;

                    Update();
                }
            }
        }


        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Height"]/*'/>
        [
        NotifyParentProperty(true),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.DataGridView_RowHeightDescr)),
        ]
        public int Height
        {
            get
            {
                return Size;
            }
            set
            {
                // Height is the band's Size under another name; only an actual change pushes the
                // row.
                if (Size != value)
                {
                    Size = value;
                    Update();
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DefaultSize"]/*'/>
        ///<internalonly/>
        protected internal override int DefaultSize
        {
            get
            {
                // Falls back to 32 when the row has no grid.
                return DataGridView?.DefaultRowHeight ?? 32;
            }
        }

        private bool ShouldSerializeHeight()
        {
            // Height is serialized only when a size was explicitly stored, not when it comes from
            // DefaultSize.
            return HasSize;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ResetHeight"]/*'/>
        public void ResetHeight()
        {
            // Clearing the stored size makes Height fall back to DefaultSize; Update then sends
            // the change to the client.
            ResetSize();
            Update();
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.IsNewRow"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public bool IsNewRow
        {
            get
            {
                // A detached row is never the new row, because that would need a grid's
                // NewRowIndex to compare with.
                return DataGridView != null && DataGridView.NewRowIndex == Index;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.MinimumHeight"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int MinimumHeight
        {
            get
            {
                return MinimumSize;
            }
            set
            {
                MinimumSize = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.MaximumHeight"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int MaximumHeight
        {
            get
            {
                return MaximumSize;
            }
            set
            {
                MaximumSize = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.DefaultMinimumSize"]/*'/>
        ///<internalonly/>
        protected internal override int DefaultMinimumSize
        {
            get
            {
                // Fixed at 20, independent of the grid.
                return 20;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ReadOnly"]/*'/>
        [
        Browsable(true),
        DefaultValue(false),
        NotifyParentProperty(true),
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.DataGridView_RowReadOnlyDescr)),
        ]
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

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Resizable"]/*'/>
        [
        NotifyParentProperty(true),
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.DataGridView_RowResizableDescr)),
        ]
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
            // Resizable is serialized only when the ResizableSet flag shows that it was explicitly
            // assigned.
            return (State & DataGridViewElementStates.ResizableSet) != 0;
        }

        private void ResetResizable()
        {
            // Both flags are cleared; without ResizableSet, Render no longer sends a resizable
            // value for this row.
            StateInternal &= ~DataGridViewElementStates.ResizableSet;
            StateInternal &= ~DataGridViewElementStates.Resizable;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Selected"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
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

        // NO API
        internal bool IsVirtual
        {
            get
            {
                // Reads base.StateInternal directly because this class's StateInternal override
                // strips the Virtual flag and would always report false.
                return base.StateInternal.HasFlag(DataGridViewElementStates.Virtual);
            }
            set
            {
                // Changes only the row's own base state, never the state kept in the grid's row
                // collection.
                if (value)
                    base.StateInternal |= DataGridViewElementStates.Virtual;
                else
                    base.StateInternal &= ~DataGridViewElementStates.Virtual;

            }
        }

        // NO API
        internal override DataGridViewElementStates StateInternal
        {
            get
            {
                // An attached row's state lives in the row collection at Index. Virtual is masked
                // off in both branches, so callers never see it.
                if (DataGridView != null)
                {
                    return DataGridView.Rows.GetRowState(Index) & ~DataGridViewElementStates.Virtual;
                }
                else
                {

                    return base.StateInternal & ~DataGridViewElementStates.Virtual;
                }
            }

            set
            {
                if (DataGridView != null)
                {
                    // The grid's copy is written without Virtual, and the row's own copy is
                    // written as well so it stays current after detaching.
                    DataGridView.Rows.SetRowStateInternal(Index, value & ~DataGridViewElementStates.Virtual);

                }
                // Assigning value to the base state would otherwise erase the Virtual flag. For
                // example, setting Selected on a virtual row stores Selected in the grid and
                // Selected|Virtual in the base state.
                if (IsVirtual)
                    value |= DataGridViewElementStates.Virtual;

                base.StateInternal = value;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Visible"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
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

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ParentRow"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DataGridViewRow ParentRow
        {
            get
            {
                // Null, the default, means a root row.
                return PropertyStoreExtensions.GetProperty<DataGridViewRow>(this, _parentRowKey, default(DataGridViewRow));
            }
            set
            {
                // A row cannot be its own parent.
                if (this == value)
                {
                    throw new ArgumentException(SR.GetString("CircularOwner"));
                }
                // A parent may not come after its child in the grid. A row at index 3 can take a
                // parent at index 1 but not one at index 5.
                if (value != null && value.Index > Index)
                {
                    throw new ArgumentException(SR.GetString("DataGridView_ParentRowCannotFollow"));
                }

                // The previous parent is captured before the store changes, so its child count can
                // be decremented afterwards.
                var parent = value;
                var prevParent = ParentRow;

                if (parent != null)
                {
                    // Only a non-null parent goes to the grid for validation; clearing the parent
                    // skips this.
                    DataGridView?.ValidateParentRow(this, parent);
                }


                // The remaining steps run only when SetProperty returns true, so assigning the
                // current parent again sends nothing.
                if (PropertyStoreExtensions.SetProperty(this, _parentRowKey, parent, null))
                {
                    // Re-parenting moves one unit of the child count from the old parent to the
                    // new one; either side may be null.
                    prevParent?.OnChildRowRemoved(); // decrement the child count for the old owner
                    parent?.OnChildRowAdded();

                    // The grid receives the previous parent as well, so it can reorder rows
                    // relative to both the old and the new parent.
                    DataGridView?.AdjustParentRowSequence(this, prevParent);

                    // set visibility
                    Visible = (parent?.IsExpanded) ?? true;

                    // Visibility has just been set from the new parent's expanded state, or to
                    // true when the row became a root; the row collection is then asked to make
                    // the entry at Index a real row.
                    DataGridView?.Rows.ConvertToRealRow(Index);

                    // The row's Level may have changed, so this row and then its descendants are
                    // pushed to the client.
                    Update();
                    UpdateChildRows();
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.IsParent"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool IsParent
        {
            get
            {
                // An explicitly stored flag wins; otherwise the fallback derives the value from
                // the child counter, so a row with at least one child reports true.
                return PropertyStoreExtensions.GetProperty(this, _isParentKey, () => PropertyStoreExtensions.GetProperty(this, _childRowsCountKey, 0) > 0);
            }
            set
            {
                // Only a change is stored and pushed to the client.
                if (IsParent != value)
                {
                    PropertyStoreExtensions.SetProperty(this, _isParentKey, value);
                    Update();
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.RootRow"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DataGridViewRow RootRow
        {
            get
            {
                // Follows ParentRow links to the top; a root row returns itself.
                DataGridViewRow top = this;
                while (top.ParentRow != null)
                    top = top.ParentRow;
                return top;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.IsChild"]/*'/>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool IsChild
        {
            get
            {
                return ParentRow != null;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.IsExpanded"]/*'/>
        [
        Browsable(false)
        ]
        public virtual bool IsExpanded
        {
            get
            {
                // Defaults to false. The setter raises no notification; ExpandInternal handles
                // visibility and grid events around it.
                return PropertyStoreExtensions.GetProperty(this, _isExpandedKey, false);
            }
            internal set
            {
                PropertyStoreExtensions.SetProperty(this, _isExpandedKey, value);
            }
        }

        internal DataGridViewChildRowCollection ChildRowsInternal
        {
            get
            {
                // Assigning the result to _childRows keeps a strong reference, so the weakly held
                // collection is not collected while this row holds it.
                return _childRows = ChildRows;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ChildRows"]/*'/>
        [
        Browsable(false)
        ]
        public DataGridViewChildRowCollection ChildRows
        {
            get
            {
                // The collection is held only through a WeakReference and is rebuilt when it was
                // never created or has been collected. With a child count of 0, the shared Empty
                // instance is returned and nothing is cached.
                lock (this)
                {
                    var reference = PropertyStoreExtensions.GetProperty<WeakReference<DataGridViewChildRowCollection>>(this, _childRowsKey, default(WeakReference<DataGridViewChildRowCollection>));
                    DataGridViewChildRowCollection childRows;

                    if (reference == null || !reference.TryGetTarget(out childRows))
                    {
                        if (PropertyStoreExtensions.GetProperty(this, _childRowsCountKey, 0) == 0)
                            return DataGridViewChildRowCollection.Empty;

                        childRows = new DataGridViewChildRowCollection(this);
                        // Only a weak reference is stored, so an unused collection can be
                        // collected and recreated on the next read.
                        PropertyStoreExtensions.SetProperty(this, _childRowsKey, new WeakReference<DataGridViewChildRowCollection>(childRows));

                        return childRows;
                    }
                    return childRows;
                }
            }
            internal set
            {
                // Drops the strong reference as well, so a null assignment fully releases the
                // cached collection and the next read rebuilds it.
                _childRows = default;

                if (value == null)
                    PropertyStoreExtensions.RemoveProperty(this, _childRowsKey);
                else
                    PropertyStoreExtensions.SetProperty(this, _childRowsKey, new WeakReference<DataGridViewChildRowCollection>(value));
            }
        }

        /// <summary>
        /// The cached collection is discarded so the next ChildRows read includes the new child.
        /// Going from 0 to 1 child marks the row as an expanded parent; going from 1 to 2 only
        /// raises the count.
        /// </summary>
        internal void OnChildRowAdded()
        {
            lock (this)
            {
                ChildRows = null;

                var count = PropertyStoreExtensions.GetProperty(this, _childRowsCountKey, 0) + 1;
                PropertyStoreExtensions.SetProperty(this, _childRowsCountKey, count);
                if (count == 1)
                {
                    IsParent = true;
                    IsExpanded = true;
                }
            }
        }
        /// <summary>
        /// Decrements the counter and discards the cached collection. Reaching 0 clears IsParent,
        /// while IsExpanded keeps its last value.
        /// </summary>
        internal void OnChildRowRemoved()
        {
            lock (this)
            {
                ChildRows = null;

                var count = PropertyStoreExtensions.GetProperty(this, _childRowsCountKey, 0) - 1;
                PropertyStoreExtensions.SetProperty(this, _childRowsCountKey, count);
                if (count == 0)
                {
                    IsParent = false;
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Update"]/*'/>
        public void Update()
        {
            // Does nothing on a detached row.
            DataGridView?.PushRowChanged(this);
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Expand"]/*'/>
        public virtual void Expand()
        {
            ExpandInternal(true);
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ExpandAll"]/*'/>
        public virtual void ExpandAll()
        {
            // This row is expanded before its children, and each call raises its own grid event,
            // so one ExpandAll can raise several OnRowExpanded calls.
            ExpandInternal(true);
            if (IsParent)
            {
                foreach (DataGridViewRow childRow in ChildRows)
                {
                    childRow.ExpandAll();
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Collapse"]/*'/>
        public virtual void Collapse()
        {
            ExpandInternal(false);
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.CollapseAll"]/*'/>
        public virtual void CollapseAll()
        {
            // Same order as ExpandAll: this row is collapsed first, then each descendant.
            ExpandInternal(false);
            if (IsParent)
            {
                foreach (DataGridViewRow childRow in ChildRows)
                {
                    childRow.CollapseAll();
                }
            }
        }

        private void ExpandInternal(bool expand)
        {
            // The flag is stored first, descendant visibility is updated next, and the grid event
            // comes last, so event handlers see the final visibility.
            IsExpanded = expand;

            OnExpandedChanged(this, expand);

            DataGridView dataGridView = DataGridView;
            if (dataGridView != null)
            {
                if (expand)
                    dataGridView.OnRowExpanded(this);
                else
                    dataGridView.OnRowCollapsed(this);
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Expanded"]/*'/>
        internal void OnExpandedChanged(DataGridViewRow row, bool expanded)
        {
            // Direct children follow the expanded value. The method recurses only into children
            // that are themselves expanded, so collapsed branches stay hidden. Example: A has an
            // expanded child B and a collapsed child C with child D. Expanding A shows B, C and
            // B's children, while D stays hidden.
            if (row.IsParent)
            {
                foreach (DataGridViewRow childRow in row.ChildRows)
                {
                    childRow.Visible = expanded;

                    // if the child row is expanded also
                    // expand/collapse its child rows.
                    if (childRow.IsParent && childRow.IsExpanded)
                    {
                        // recursive.
                        OnExpandedChanged(childRow, expanded);
                    }
                }
            }
        }



        internal void UpdateChildRows()
        {
            // A detached row has no sequence to walk, so nothing is pushed.
            var dataGridView = DataGridView;
            if (dataGridView != null)
            {
                DataGridViewRowCollection rows = dataGridView.Rows;
                lock (rows)
                {
                    // This walks the contiguous run of descendants right after this one. The first
                    // row that is not a descendant ends the walk; deeper rows are updated by the
                    // recursive call and skipped here.
                    for (int i = Index + 1; i < rows.Count; i++)
                    {
                        // GetRealRow is used rather than a shared entry, because each descendant
                        // is read and updated individually.
                        DataGridViewRow row = rows.GetRealRow(i);
                        // the row must descend from this or stop.
                        if (!ContainsRow(row))
                            break;
                        // Grandchildren are skipped here because the recursive call for their own
                        // parent updates them. For the rows P, C1, G(child of C1), C2, X(root),
                        // walking from P updates C1 (and G through recursion), skips G, updates C2
                        // and stops at X.
                        if (row.ParentRow != this)
                            continue;

                        row.Update();

                        // go down the chain
                        row.UpdateChildRows();
                    }
                }
            }
        }

        /// <summary>
        /// Check if the specified row is a child of this row
        /// </summary>
        public bool ContainsRow(DataGridViewRow row)
        {
            // Only ancestors count, so a row does not contain itself and a root row is contained
            // by no row.
            if (row == null)
                throw new ArgumentNullException(nameof(row));

            var parent = row.ParentRow;
            while (parent != null)
            {
                if (parent == this)
                    return true;
                parent = parent.ParentRow;
            }

            return false;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.GetErrorText"]/*'/>
        ///<internalonly/>
        protected virtual string GetErrorText()
        {
            // The stored header-cell error comes first. If it is empty, the row is not the new row
            // and a data source is set, the data connection's error is used instead. With a data
            // source or virtual mode, OnRowErrorTextNeeded gets the final say on the result.
            string rowError = ErrorTextInternal;
            DataGridView dataGridView = DataGridView;

            if (dataGridView != null)
            {
                int rowIndex = Index;
                if (string.IsNullOrEmpty(rowError) && dataGridView.DataSource != null && rowIndex != dataGridView.NewRowIndex)
                {
                    // DataConnection is used here without a null test, relying on it being present
                    // whenever DataSource is set.
                    rowError = dataGridView.DataConnection.GetError(rowIndex);
                }
                if (dataGridView.DataSource != null || dataGridView.VirtualMode)
                {
                    rowError = dataGridView.OnRowErrorTextNeeded(this, rowError);
                }
            }

            // Null from any source becomes an empty string, so callers never receive null.
            return rowError ?? string.Empty;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.CreateCellsInstance"]/*'/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual DataGridViewCellCollection CreateCellsInstance()
        {
            // Override point called by the Cells getter when it first creates the collection;
            // subclasses can supply a different collection type.
            return new DataGridViewCellCollection(this);
        }

        internal void DetachFromDataGridView()
        {
            // Index is reset before the early returns, so even a virtual row, which keeps its grid
            // and cells, ends up with Index -1.
            Index = -1;
            if (DataGridView == null)
            {
                return;
            }
            if (IsVirtual)
            {
                return;
            }
            // The grid is cleared before ParentRow is reset, so the null-conditional grid calls in
            // the ParentRow setter are skipped; the old parent's child count is still decremented.
            DataGridView = null;

            ParentRow = null;

            if (HasHeaderCell)
            {
                HeaderCell.DataGridView = null;
            }

            if (HasCells)
            {
                // Each cell loses its grid, its column and its state, so no cell keeps references
                // into the old grid.
                foreach (DataGridViewCell cell in Cells)
                {
                    cell.DataGridView = null;
                    cell.OwningColumn = null;
                    cell.StateInternal = DataGridViewElementStates.None;
                }
            }

            // Done last, when the row no longer has a grid.
            Selected = false;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Clone"]/*'/>
        public override object Clone()
        {
            // The base clone is followed by cloning each cell and the header cell, so the copy
            // shares no cell instances with the original.
            var row = (DataGridViewRow)base.Clone();

            row.CloneCells(this);

            if (HasHeaderCell)
            {
                row.HeaderCell = (DataGridViewRowHeaderCell)HeaderCell.Clone();
            }

            return row;
        }

        private void CloneCells(DataGridViewRow rowTemplate)
        {
            // HasCells is tested so that cloning never creates cells on the template row just to
            // copy them.
            if (rowTemplate.HasCells)
            {
                int cellCount = rowTemplate.Cells.Count;
                if (cellCount > 0)
                {
                    DataGridViewCell[] cells = new DataGridViewCell[cellCount];
                    for (int i = 0; i < cellCount; i++)
                    {
                        cells[i] = rowTemplate.Cells[i].Clone();
                    }
                    // All cloned cells are added to the new row's collection in a single AddRange
                    // call.
                    Cells.AddRange(cells);
                }
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.SetValues"]/*'/>
        public bool SetValues(params object[] values)
        {
            // Null throws, and so does a call on a grid in virtual mode; an empty array is
            // accepted and returns false.
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            if (DataGridView != null && DataGridView.VirtualMode)
            {
                throw new InvalidOperationException(SR.GetString("DataGridView_InvalidOperationInVirtualMode"));
            }
            return SetValuesInternal(values);
        }

        internal bool SetValuesInternal(object[] values)
        {
            // Assigns values by position up to the smaller of the cell count and the array length,
            // and returns true if any cell reported a change. With 3 cells and 5 values, only the
            // first 3 are used; an empty array returns false without touching Cells.
            bool success = false;
            if (values.Length != 0)
            {
                DataGridViewCellCollection cells = Cells;
                for (int i = 0, indexLimit = cells.Count; i < indexLimit && i < values.Length; i++)
                {
                    if (cells[i].SetValueInternal(values[i]))
                    {
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.ToString"]/*'/>
        public override string ToString()
        {
            // Includes only the type name and the index, for example "DataGridViewRow { Index=4
            // }".
            return GetType().Name + " { Index=" + Index + " }";
        }

        /// <summary>
        /// Any exception from rendering is logged and turned into a row whose only content is
        /// errors["0"] with the message, so the client still receives an object for the row.
        /// </summary>
        internal dynamic Render()
        {
            try
            {
                dynamic rowData = new DynamicObject();

                Render(rowData);

                return rowData;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);

                dynamic rowData = new DynamicObject();
                rowData.errors = new DynamicObject();
                rowData.errors["0"] = ex.Message;

                return rowData;
            }
        }

        internal virtual void Render(dynamic rowData)
        {
            var dataGridView = this.DataGridView;
            // A detached row leaves rowData untouched.
            if (dataGridView == null)
                return;

            DynamicObject cellsData = null;
            DynamicObject errorsData = null;
            DynamicObject tooltipsData = null;
            DynamicObject styles = new DynamicObject(4); // { rowIndex: style }, { rowIndex:endRowIndex: style }, { rowIndex: { colIndex: style } }
            var cells = this.Cells;

            // Sized for every cell plus the header cell.
            cellsData = new DynamicObject(cells.Count + 1);

            // The errors and tooltip maps exist only when the grid shows them; otherwise the cells
            // receive null.
            if (dataGridView.ShowCellErrors)
                errorsData = new DynamicObject();

            if (dataGridView.ShowCellToolTips)
                tooltipsData = new DynamicObject();


            if (this.HasHeaderCell)
            {
                var headerCell = this.HeaderCell;
                try
                {
                    // A failure in the header cell is recorded under its ColumnDataName instead of
                    // stopping the row.
                    headerCell.Render(cellsData, styles, errorsData, tooltipsData);
                }
                catch (Exception ex)
                {
                    errorsData ??= new DynamicObject();
                    errorsData[headerCell.ColumnDataName] = ex.Message;
                }
            }

            if (this.IsNewRow)
                rowData.newRow = true;

            if (cells.Count > 0)
            {
                for (var i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i];
                    try
                    {
                        // Each cell's failure is recorded under its own column key, and the errors
                        // map is created on demand even when ShowCellErrors is off.
                        cell.Render(cellsData, styles, errorsData, tooltipsData);
                    }
                    catch (Exception ex)
                    {
                        errorsData ??= new DynamicObject();
                        errorsData[cell.ColumnDataName] = ex.Message;
                    }
                }
            }


            // Only explicitly stored height, minimum and maximum values are sent; defaults are
            // left out.
            var properties = ((IHasPropertyStore)this).Properties;
            if (properties != null && !properties.IsEmpty)
            {
                properties.Render<int>(rowData, "height", _sizeKey);
                properties.Render<int>(rowData, "minHeight", _minimumSizeKey);
                properties.Render<int>(rowData, "maxHeight", _maximumSizeKey);
            }

            var state = this.State;
            // Resizable is sent only when it was explicitly assigned.
            if (state.HasFlag(DataGridViewElementStates.ResizableSet))
                rowData.resizable = state.HasFlag(DataGridViewElementStates.Resizable);

            var style = this.DefaultCellStyleInternal;
            if (style != null && !style.IsEmpty)
            {
                // The row's default style is sent only when its scope is Row or unset (0).
                if (style.Scope == DataGridViewCellStyleScopes.Row || style.Scope == 0)
                    rowData.style = style.Render();
            }

            if (dataGridView.ShowRowErrors)
            {
                // ErrorText goes through GetErrorText, so data-source and event errors are
                // included. The text is escaped and stored under "0", the key used for row-level
                // errors.
                string error = this.ErrorText;
                if (!string.IsNullOrEmpty(error))
                {
                    errorsData ??= new DynamicObject();
                    errorsData["0"] = Wisej.Base.TextUtils.EscapeTextInternal(error);
                }
            }

            // Empty maps are left out of rowData.
            if (!cellsData.IsEmpty)
                rowData.data = cellsData;
            if (errorsData != null && !errorsData.IsEmpty)
                rowData.errors = errorsData;
            if (tooltipsData != null && !tooltipsData.IsEmpty)
                rowData.tooltips = tooltipsData;
            if (!styles.IsEmpty)
                rowData.styles = styles;

            // Parents always send their level and expanded state, even at level 0; other rows send
            // a level only when nested.
            var level = this.Level;
            if (this.IsParent)
            {
                rowData.level = level;
                rowData.expanded = this.IsExpanded;
            }
            else if (level > 0)
            {
                rowData.level = level;
            }
        }

        /// <include file='doc\DataGridViewRow.uex' path='docs/doc[@for="DataGridViewRow.Level"]/*'/>
        [Browsable(false)]
        public int Level
        {
            // Counts the ancestors: a root row is 0, its child 1 and a grandchild 2.
            get
            {
                var level = 0;
                var parent = this.ParentRow;
                while (parent != null)
                {
                    level++;
                    parent = parent.ParentRow;
                }

                return level;
            }
        }

    }

}
