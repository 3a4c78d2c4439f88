using System;
using System.Drawing;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a header cell in a <see cref="DataGridViewRow"/>.
	/// </summary>
	public class DataGridViewRowHeaderCell : DataGridViewHeaderCell
	{
		#region Public Instance Properties

		/// <summary>
		/// Gets the index of the horizontal cell coordinate adjusted for the control if
		/// the cell is not fully visible.
		/// </summary>
		public override int ClientColIndex
		{
			get
			{
				// Always 0, whatever the horizontal scroll position. The row header column is
				// created frozen, so it is never scrolled out of the client area.
				return 0;
			}
		}
		#endregion

		#region Protected Instance Methods
		/// <summary>
		/// Returns the value of the cell.
		/// </summary>
		/// <returns>The value of the cell.</returns>
		protected override object GetValue()
		{
			// Returns the stored value directly; a row header cell has no bound data to read.
			return ValueInternal;
		}
		#endregion

		#region Public override Methods
		/// <summary>
		/// Combines the cell's own style with the grid's row headers default style. It throws when
		/// the cell is not attached to a grid. It never returns null.
		/// </summary>
		public override DataGridViewCellStyle GetInheritedStyle(bool includeVisualProperties)
		{
			if (DataGridView == null)
			{
				throw new InvalidOperationException(SR.GetString("DataGridView_CellNeedsDataGridViewForInheritedStyle"));
			}

			DataGridViewCellStyle ownerCellStyle = StyleInternal;
			// Despite the variable name, this holds the row headers default style, not the column
			// headers one.
			DataGridViewCellStyle ownerColumnHeadersDefaultCellStyle = DataGridView.RowHeadersDefaultCellStyle;
			if (ownerColumnHeadersDefaultCellStyle != null)
			{
				if (ownerCellStyle == null)
				{
					// With no style of its own, the cell returns a copy of the grid's shared default
					// instance. Changing the result does not change the grid default.
					return ownerColumnHeadersDefaultCellStyle.Clone();
				}
				else
				{
					// Merge into a clone so the cell's own StyleInternal is never written to.
					ownerCellStyle = (ownerCellStyle != null) ? ownerCellStyle.Clone() : new DataGridViewCellStyle();
					// Colors, font, alignment, wrap mode and padding are merged only on request.
					// The null values, format, provider and tag below are always merged.
					if (includeVisualProperties)
					{
						ownerCellStyle.BackColor = DataGridViewCellStyle.MergeColor(ownerCellStyle.BackColor, ownerColumnHeadersDefaultCellStyle.BackColor);
						ownerCellStyle.ForeColor = DataGridViewCellStyle.MergeColor(ownerCellStyle.ForeColor, ownerColumnHeadersDefaultCellStyle.ForeColor);
						ownerCellStyle.Font = (Font)DataGridViewCellStyle.MergeValue(ownerCellStyle.Font, ownerColumnHeadersDefaultCellStyle.Font);
						ownerCellStyle.Alignment = DataGridViewCellStyle.MergeAlignment(ownerCellStyle.Alignment, ownerColumnHeadersDefaultCellStyle.Alignment);
						ownerCellStyle.WrapMode = DataGridViewCellStyle.MergeTriState(ownerCellStyle.WrapMode, ownerColumnHeadersDefaultCellStyle.WrapMode);
						ownerCellStyle.Padding = DataGridViewCellStyle.MergePadding(ownerCellStyle.Padding, ownerColumnHeadersDefaultCellStyle.Padding);
					}
					ownerCellStyle.NullValue = DataGridViewCellStyle.MergeValue(ownerCellStyle.NullValue, ownerColumnHeadersDefaultCellStyle.NullValue);
					ownerCellStyle.DataSourceNullValue = DataGridViewCellStyle.MergeValue(ownerCellStyle.DataSourceNullValue, ownerColumnHeadersDefaultCellStyle.DataSourceNullValue);
					ownerCellStyle.Format = DataGridViewCellStyle.MergeString(ownerCellStyle.Format, ownerColumnHeadersDefaultCellStyle.Format);
					ownerCellStyle.FormatProvider = DataGridViewCellStyle.MergeFormatProvider(ownerCellStyle.FormatProvider, ownerColumnHeadersDefaultCellStyle.FormatProvider);
					ownerCellStyle.Tag = DataGridViewCellStyle.MergeValue(ownerCellStyle.Tag, ownerColumnHeadersDefaultCellStyle.Tag);
				}
			}
			// This is reached when the grid has no row headers default style. The cell's own style
			// is then returned uncloned, or a new empty style when the cell has none.
			return ownerCellStyle ?? new DataGridViewCellStyle();
		}

		/// <summary>
		/// Returns a string that represents the <see cref="P:Wisej.Web.DataGridViewRowHeaderCell.RowIndex"/> of the cell.
		/// </summary>
		/// <returns>A string that represents the <see cref="P:Wisej.Web.DataGridViewRowHeaderCell.RowIndex"/> of the cell.</returns>
		public override string ToString()
		{
			// For example, a cell in row 3 gives "DataGridViewRowHeaderCell { RowIndex=3 }".
			return "DataGridViewRowHeaderCell { RowIndex=" + RowIndex + " }";
		}
		#endregion
	}
}
