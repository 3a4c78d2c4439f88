/*
 * Checks that the DataGridView hit test follows the display order of its columns across the
 * top-left corner, column headers and cells, and counts its DataSourceChanged and
 * DataMemberChanged events.
 */
using System.Drawing;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Design
{
	// The grid members the DataGridView designer relies on: the data-source events and the hit test
	// that picks the column whose header is clicked on the design surface.
	public class DataGridViewDesignerApiTests
	{
		[Fact]
		public void HitTestFindsHeadersCellsAndTheDataSourceEventsFire()
		{
			var grid = new DataGridView { Size = new Size(400, 300), RowHeadersVisible = true, RowHeadersWidth = 40, ColumnHeadersHeight = 30 };
			var first = new DataGridViewTextBoxColumn { Name = "A", Width = 100 };
			var second = new DataGridViewTextBoxColumn { Name = "B", Width = 100 };
			grid.Columns.Add(first);
			grid.Columns.Add(second);
			grid.Rows.Add("a", "b");
			// Column B moves to display index 0, so hits must follow display order and not the
			// order of the collection.
			second.DisplayIndex = 0;

			// x=50 is past the 40-pixel row header, inside the first displayed column (40 to 140),
			// which is B. y=10 is inside the 30-pixel header.
			var header = grid.HitTest(new Point(50, 10));
			Assert.Equal(DataGridView.HitTestType.ColumnHeader, header.Type);
			Assert.Same(second, header.Column);

			// x=150 falls in the second displayed column (140 to 240), which is A. y=35 is just
			// below the header, in row 0.
			var cell = grid.HitTest(new Point(150, 35));
			Assert.Equal(DataGridView.HitTestType.Cell, cell.Type);
			Assert.Same(first, cell.Column);
			Assert.Equal(0, cell.RowIndex);

			Assert.Equal(DataGridView.HitTestType.TopLeftHeader, grid.HitTest(new Point(5, 5)).Type);
			// x=300 is past the last column, which ends at 240, so no column is hit.
			Assert.Null(grid.HitTest(new Point(300, 10)).Column);

			var changes = 0;
			grid.DataSourceChanged += (s, e) => changes++;
			grid.DataMemberChanged += (s, e) => changes++;
			grid.DataMember = "Rows";
			grid.DataMember = "Rows";
			grid.DataMember = "";
			grid.DataSource = new[] { new { Name = "x" } };
			// The second "Rows" is no change. The first "Rows", the empty member and the new data
			// source give the three counted changes.
			Assert.Equal(3, changes);
		}
	}
}
