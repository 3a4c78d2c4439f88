using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Displays data in a customizable grid.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(System.Windows.Forms.DataGridView))]
    [Docking(DockingBehavior.Ask)]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [SRDescription("DescriptionDataGridView")]
    [Designer("Wisej.Design.DataGridViewDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
    public partial class DataGridView : Control, ISupportInitialize
    {
        #region Events

        #region ProcessRowHeightChangedWebEvent

        /// <summary>
        /// Invoked when a row is resized by user.
        /// Data format:
        /// {
        ///  "height": the new height,
        ///  "row": the index of the resized row or -1 for column headers
        /// }
        /// </summary>
        private void ProcessRowHeightChangedWebEvent(WisejEventArgs e)
        {
            dynamic json = e.Parameters.Data;
            int height = json.height ?? -1;
            // The client sends a display index; it is mapped to the real row index before the row
            // is looked up.
            int row = Rows.ToRealIndex(json.row ?? -1);

            // A missing or zero height is ignored, so the row or header size never drops to zero.
            if (height > 0)
            {
                if (row == -1)
                {
                    ColumnHeadersHeight = height;
                }
                else if (IsValidRow(row))
                {
                    Rows[row].Size = height;
                }
            }
        }

        #endregion

        #region ProcessColWidthChangedWebEvent

        /// <summary>
        /// Invoked when a column is resized by the user.
        /// Data format:
        /// {
        ///  "width": the new width,
        ///  "isPointerAction": whether the change was initiated by a pointer action,
        ///  "col": the index of the resized column or 0 for RowHeaderColumn
        /// }
        /// </summary>
        private void ProcessColWidthChangedWebEvent(WisejEventArgs e)
        {
            dynamic json = e.Parameters.Data;
            int col = json.col ?? 0;
            int width = json.width ?? -1;
            bool isPointerAction = json.isPointerAction ?? false;

            if (col == 0)
            {
                // Unlike data columns, this width is applied without the -1 check.
                RowHeaderColumn.Width = width;
            }
            else
            {
                col--;
                // A missing width arrives as -1 and is skipped; zero is allowed.
                if (IsValidColumn(col) && width > -1)
                {
                    DataGridViewColumn column = this.Columns[col];
                    if (isPointerAction && column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                    {
                        // Scales the fill weight by the ratio of new to old width, so a drag keeps
                        // fill columns proportional. Example: weight 100, width 200 dragged to 300
                        // gives weight 150. Must run before Size is set, because it reads the old
                        // Width.
                        column.FillWeightInternal = (column.FillWeightInternal * width) / column.Width;
                    }
                    column.Size = width;
                }
            }
        }

        #endregion

        #region ProcessColPositionChangedWebEvent

        /// <summary>
        /// Invoked when a column's position is changed by user dragging.
        /// Data format:
        /// {
        ///  "position": the new position,
        ///  "col": the index of the moved column or 0 for RowHeaderColumn
        /// }
        /// </summary>
        private void ProcessColPositionChangedWebEvent(WisejEventArgs e)
        {
            dynamic json = e.Parameters.Data;
            int col = json.col ?? 0;
            int position = json.position ?? -1;
            
            // The client counts the row header as column 0, so data columns arrive one higher than
            // their index in Columns.
            col--;
            position--;
            if (IsValidColumn(col))
            {                
                // Clamps the target into 0..Count-1, so a missing position (-1, then -2) moves the
                // column to the front.
                position = Math.Max(0, Math.Min(Columns.Count - 1, position));
                DataGridViewColumn column = Columns[col];
                if (position != column.DisplayIndexInternal)
                {
                    // Shifts the other columns' display indexes before this column takes its new
                    // slot, so no two columns end up sharing one.
                    AdjustDisplayIndexes(column, position, column.DisplayIndex);
                    column.DisplayIndexInternal = position;
                    // Raised here because the index is set through DisplayIndexInternal.
                    OnColumnDisplayIndexChanged(new DataGridViewColumnEventArgs(column));
                }
            }
        }

        #endregion

        #region ProcessColVisibilityChangedWebEvent

        /// <summary>
        /// Invoked when a column's visibility is toggled by the user.
        /// Data format:
        /// {
        ///  "visible": whether column is visible or not
        ///  "col": the index of the rowheader column or toggled column
        /// }
        /// </summary>
        private void ProcessColVisibilityChangedWebEvent(WisejEventArgs e)
        {
            dynamic json = e.Parameters.Data;
            int col = json.col ?? 0;
            bool visible = json.visible ?? true;

            col--;
            if (IsValidColumn(col))
            {
                Columns[col].VisibleInternal = visible;
            }
        }

        #endregion

        #endregion
    }
}
