/*
 * Carries a property-grid value through formatting, taking its grid item from the cell's row and
 * preparing the cell style on first read.
 */
using System;

namespace Wisej.Web
{
    public class PropertyValueFormattingEventArgs : ConvertEventArgs
    {
        /// <summary>
        /// Set after the first read or a differing assignment, so the preparation step in the
        /// getter runs at most once.
        /// </summary>
        private bool _cellStyleCloned;
        private DataGridViewCellStyle _cellStyle;

        internal PropertyValueFormattingEventArgs(DataGridViewCell cell, object value, Type desiredType, DataGridViewCellStyle cellStyle)
            : base(value, desiredType)
        {
            _cellStyle = cellStyle;
            // The cell's owning row must be a PropertyGridDataRow, or this cast throws.
            this.GridItem = ((PropertyGrid.PropertyGridDataRow)cell.OwningRow).GridItem;
        }

        public GridItem GridItem { get; private set; }

        public override object Value
        {
            get => base.Value;
            set
            {
                // Assigning an equal value, such as 5 over 5, leaves FormattingApplied unchanged.
                if (!object.Equals(base.Value, value))
                {
                    base.Value = value;
                    this.FormattingApplied = true;
                }
            }
        }

        public DataGridViewCellStyle CellStyle
        {
            get
            {
                // A null style becomes a new empty one, a style whose scope is not None is
                // replaced by a clone, and a None-scoped style is returned as it is.
                if (!_cellStyleCloned)
                {
                    _cellStyleCloned = true;
                    if (_cellStyle == null)
                    {
                        _cellStyle = new DataGridViewCellStyle();
                    }
                    else if (_cellStyle.Scope != DataGridViewCellStyleScopes.None)
                    {
                        _cellStyle = _cellStyle.Clone();
                    }
                }
                return _cellStyle;
            }
            set
            {
                if (_cellStyle != value)
                {
                    _cellStyle = value;
                    _cellStyleCloned = true;
                }
            }
        }

        /// <summary>
        /// Returns the stored style without running the first-read preparation.
        /// </summary>
        internal DataGridViewCellStyle CellStyleInternal => _cellStyle;

        public bool FormattingApplied { get; set; }
    }
}
