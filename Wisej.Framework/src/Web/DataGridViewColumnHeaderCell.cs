/*
 * Holds a grid column's header cell: it stores the sort glyph direction and answers error, value
 * and style requests. Setting the public SortGlyphDirection first requires the cell to belong to
 * both a column and a grid. It rejects a glyph on a column that cannot be sorted, then updates the
 * column and notifies the grid. The internal property writes the same field directly.
 * GetInheritedStyle layers the grid's column-header default style under the cell's own style.
 */
namespace Wisej.Web
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell"]/*' />
    public class DataGridViewColumnHeaderCell : DataGridViewHeaderCell
    {
        #region Members
        /// <summary>
        /// Starts at None, so a new header cell shows no sort glyph until one is assigned.
        /// </summary>
        private SortOrder _sortGlyphDirection = SortOrder.None;

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.ErrorText"]/*' />
        [Browsable(false)]
        public new string ErrorText
        {
            // Header cells never report error text, and the setter discards whatever is assigned.
            get
            {
                return String.Empty;
            }

            set
            {
                // Do nothing
            }
        }

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.SortGlyphDirection"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortOrder SortGlyphDirection
        {
            get
            {
                return this._sortGlyphDirection;
            }
            set
            {
                // This check runs before the equality test, so assigning even the current value
                // throws while the cell is not attached to a column and a grid.
                if (this.OwningColumn == null || this.DataGridView == null)
                {
                    throw new InvalidOperationException(Wisej.Base.SR.GetString("DataGridView_CellDoesNotYetBelongToDataGridView"));
                }
                // Assigning the value already held does nothing: no sort-mode check, column update
                // or grid notification.
                if (this._sortGlyphDirection != value)
                {
                    // Only a real glyph clashes with NotSortable; clearing the glyph to None is
                    // allowed for any sort mode.
                    if (this.OwningColumn.SortMode == DataGridViewColumnSortMode.NotSortable && value != SortOrder.None)
                    {
                        throw new InvalidOperationException(Wisej.Base.SR.GetString("DataGridViewColumnHeaderCell_SortModeAndSortGlyphDirectionClash",
                            value.ToString()));
                    }
                    // The field is stored before the column update and the grid notification, so
                    // both see the new direction.
                    this._sortGlyphDirection = value;
                    this.OwningColumn.Update();
                    this.DataGridView.OnSortGlyphDirectionChanged(this);
                }
            }
        }

        /// <summary>
        /// Writes the field with no attachment check, no sort-mode check, no column update and no
        /// grid notification.
        /// </summary>
        internal SortOrder SortGlyphDirectionInternal
        {
            get
            {
                return this._sortGlyphDirection;
            }
            set
            {
                this._sortGlyphDirection = value;
            }
        }
        #endregion

        #region Methods

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.GetErrorText"]/*' />
        protected override string GetErrorText() {
            // Column headers are always considered valid.
            return string.Empty;
        }

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.GetValue"]/*' />
        protected override object GetValue() {
            // No need to call OnCellValueNeeded.
            return this.ValueInternal ?? String.Empty;
        }

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.GetInheritedStyle"]/*' />
        public override DataGridViewCellStyle GetInheritedStyle(bool includeVisualProperties) {
            if (this.DataGridView == null) {
                throw new InvalidOperationException(Wisej.Base.SR.GetString("DataGridView_CellNeedsDataGridViewForInheritedStyle"));
            }

            // Merged values are assigned to a clone or a new style, not to StyleInternal itself.
            // When the grid has no column-header default style, the cell's own style is returned
            // as it is.
            DataGridViewCellStyle inheritedStyle = this.StyleInternal;
            DataGridViewCellStyle cellStyle = this.DataGridView.ColumnHeadersDefaultCellStyleInternal;
            if (cellStyle != null) {
                inheritedStyle = (inheritedStyle != null) ? inheritedStyle.Clone() : new DataGridViewCellStyle();
                // Colors, font, alignment, wrap mode and padding are merged only when visual
                // properties are requested. The null values, format, format provider and tag below
                // are merged in either case.
                if (includeVisualProperties) {
                    inheritedStyle.BackColor = DataGridViewCellStyle.MergeColor(inheritedStyle.BackColor, cellStyle.BackColor);
                    inheritedStyle.ForeColor = DataGridViewCellStyle.MergeColor(inheritedStyle.ForeColor, cellStyle.ForeColor);
                    inheritedStyle.Font = (Font)DataGridViewCellStyle.MergeValue(inheritedStyle.Font, cellStyle.Font);
                    inheritedStyle.Alignment = DataGridViewCellStyle.MergeAlignment(inheritedStyle.Alignment, cellStyle.Alignment);
                    inheritedStyle.WrapMode = DataGridViewCellStyle.MergeTriState(inheritedStyle.WrapMode, cellStyle.WrapMode);
                    inheritedStyle.Padding = DataGridViewCellStyle.MergePadding(inheritedStyle.Padding, cellStyle.Padding);
                }
                inheritedStyle.NullValue = DataGridViewCellStyle.MergeValue(inheritedStyle.NullValue, cellStyle.NullValue);
                inheritedStyle.DataSourceNullValue = DataGridViewCellStyle.MergeValue(inheritedStyle.DataSourceNullValue, cellStyle.DataSourceNullValue);
                inheritedStyle.Format = DataGridViewCellStyle.MergeString(inheritedStyle.Format, cellStyle.Format);
                inheritedStyle.FormatProvider = DataGridViewCellStyle.MergeFormatProvider(inheritedStyle.FormatProvider, cellStyle.FormatProvider);
                inheritedStyle.Tag = DataGridViewCellStyle.MergeValue(inheritedStyle.Tag, cellStyle.Tag);
            }
            // If the cell has no style and the grid has no header default, an empty style is
            // returned, so callers never receive null.
            return inheritedStyle ?? new DataGridViewCellStyle();
        }

        public override bool ShouldUpdate() {
            // Returns false for a hidden column and for a cell that is not yet attached to both a
            // column and a grid.
            return this.DataGridView != null && this.OwningColumn != null && this.OwningColumn.Visible;
        }

        /// <include file='doc\DataGridViewColumnHeaderCell.uex' path='docs/doc[@for="DataGridViewColumnHeaderCell.ToString"]/*' />
        public override string ToString() {
            // For a cell in column 3 this gives "DataGridViewColumnHeaderCell { ColumnIndex=3 }".
            return "DataGridViewColumnHeaderCell { ColumnIndex=" + this.ColumnIndex.ToString(System.Globalization.CultureInfo.CurrentCulture) + " }";
        }

        protected internal override void Render(object data, object styles, object errors, object tooltips) {
        }
        #endregion
    }
}
