/*
 * Exercises DataGridView both bound to a BindingList of Customer and filled directly. Bound
 * columns are generated from the item's properties, and rows are read back as the client would,
 * through the grid's IWisejDataStore. Edits go through BeginEdit, the editing control's Text and
 * EndEdit before they reach the data item. Other tests check cell formatting, column reordering,
 * row copies and the combo editor's style.
 */
using System.ComponentModel;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Grid
{
	public class DataGridViewTests
	{
		public class Customer
		{
			public string Name { get; set; }
			public int Age { get; set; }
		}

		private static DataGridView CreateBoundGrid(BindingList<Customer> customers)
		{
			// The grid has no parent form, so it gets its own BindingContext before DataSource is
			// assigned.
			var grid = new DataGridView { BindingContext = new BindingContext() };
			grid.DataSource = customers;
			return grid;
		}

		// Reads rows the way the client does: a DataRead request for the grid's data store.
		private static string ReadRows(DataGridView grid, int first, int last)
		{
			dynamic request = new DynamicObject();
			request.first = first;
			request.last = last;
			// Serializes the DataRead result to JSON so the tests can search it for values; first
			// and last are row indexes.
			return WisejSerializer.Serialize(((IWisejDataStore)grid).OnDataRead(request));
		}

		[Fact]
		public void BoundGridSendsTheItemsOfTheListAsRows()
		{
			var customers = new BindingList<Customer> {
				new Customer { Name = "Anna", Age = 31 },
				new Customer { Name = "Bruno", Age = 42 }
			};
			var grid = CreateBoundGrid(customers);

			// one generated column per property, one row per item plus the row for new records.
			Assert.Equal(2, grid.Columns.Count);
			// Two items plus the new-record row make 3.
			Assert.Equal(3, ((IWisejDataStore)grid).OnDataCount());

			var json = ReadRows(grid, 0, 2);
			Assert.Contains("Anna", json);
			Assert.Contains("42", json);
			Assert.Contains("newRow", json);

			// a change of the list reaches the rows.
			customers.Add(new Customer { Name = "Carla", Age = 25 });
			// The list change adds a row: 3 items plus the new-record row make 4.
			Assert.Equal(4, grid.Rows.Count);
			Assert.Contains("Carla", ReadRows(grid, 0, 3));
		}

		[Fact]
		public void EditIsValidatedAndWrittenToTheDataItem()
		{
			var customers = new BindingList<Customer> { new Customer { Name = "Anna", Age = 31 } };
			var grid = CreateBoundGrid(customers);
			// Refuses any empty formatted value, which keeps the edit open.
			grid.CellValidating += (s, e) => e.Cancel = string.IsNullOrEmpty(e.FormattedValue as string);

			// The indexer is grid[column, row]; for these generated columns, column 0 is Name and
			// column 1 is Age.
			grid.CurrentCell = grid[0, 0];
			Assert.True(grid.BeginEdit(false));

			// an empty name is refused and the cell stays in edit mode.
			grid.EditingControl.Text = "";
			Assert.False(grid.EndEdit());
			Assert.Equal("Anna", customers[0].Name);

			grid.EditingControl.Text = "Berta";
			Assert.True(grid.EndEdit());
			Assert.Equal("Berta", customers[0].Name);

			// a number typed as text is parsed to the type of the field.
			grid.CurrentCell = grid[1, 0];
			grid.BeginEdit(false);
			// The text "55" is converted to the int field Age.
			grid.EditingControl.Text = "55";
			Assert.True(grid.EndEdit());
			Assert.Equal(55, customers[0].Age);
		}

		[Fact]
		public void ValueInTheNewRowAddsAnItemToTheList()
		{
			var customers = new BindingList<Customer> { new Customer { Name = "Anna" } };
			var grid = CreateBoundGrid(customers);
			// With one item, the new-record row sits at index 1.
			Assert.Equal(1, grid.NewRowIndex);

			grid.CurrentCell = grid[0, grid.NewRowIndex];
			grid.BeginEdit(false);
			grid.EditingControl.Text = "Dora";
			// Committing a value there appends an item to the list and pushes the new-record row
			// to index 2.
			Assert.True(grid.EndEdit());

			Assert.Equal(2, customers.Count);
			Assert.Equal("Dora", customers[1].Name);
			Assert.Equal(2, grid.NewRowIndex);
		}

		[Fact]
		public void CellFormattingAndColumnFormatShapeTheDisplayedValue()
		{
			var grid = new DataGridView();
			grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Amount", ValueType = typeof(decimal) });
			// The format "0000" pads 42 to four digits, giving "0042".
			grid.Columns[0].DefaultCellStyle.Format = "0000";
			grid.Rows.Add(42m);

			Assert.Equal("0042", grid[0, 0].FormattedValue);

			// With FormattingApplied set, the handler's value replaces the column format.
			grid.CellFormatting += (s, e) => { e.Value = "n/a"; e.FormattingApplied = true; };
			Assert.Equal("n/a", grid[0, 0].FormattedValue);
		}

		[Fact]
		public void MovingAColumnForwardKeepsEveryColumn()
		{
			var grid = new DataGridView();
			foreach (var name in new[] { "A", "B", "C", "D" })
				grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name });

			// Moving A from 0 to 3 shifts B, C and D down by one.
			grid.Columns.SetColumnIndex(grid.Columns[0], 3);

			Assert.Equal(new[] { "B", "C", "D", "A" }, new[] { grid.Columns[0].Name, grid.Columns[1].Name, grid.Columns[2].Name, grid.Columns[3].Name });
		}

		[Fact]
		public void AddCopyGoesBeforeTheNewRow()
		{
			var grid = new DataGridView();
			grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name" });
			grid.Rows.Add("a");
			grid.Rows.Add("b");
			Assert.Equal(2, grid.NewRowIndex);

			// The copy of row 0 lands at index 2, ahead of the new-record row, which moves from 2
			// to 3.
			grid.Rows.AddCopy(0);

			Assert.Equal("a", grid[0, 0].Value);
			Assert.Equal("b", grid[0, 1].Value);
			Assert.Equal(3, grid.NewRowIndex);
		}

		// AddCopies repeats the one row given, with or without the row for new records.
		[Fact]
		public void AddCopiesRepeatsTheGivenRow()
		{
			foreach (var newRow in new[] { false, true })
			{
				var grid = new DataGridView { AllowUserToAddRows = newRow };
				grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name" });
				grid.Rows.Add("a");
				grid.Rows.Add("b");

				// Two copies of row 0 are appended after b, giving a, b, a, a whether or not the
				// new-record row exists.
				grid.Rows.AddCopies(0, 2);

				Assert.Equal(new object[] { "a", "b", "a", "a" }, new[] { grid[0, 0].Value, grid[0, 1].Value, grid[0, 2].Value, grid[0, 3].Value });
			}
		}

		// A list-only combo editor stays list-only while the cell is edited.
		[Fact]
		public void ListOnlyComboEditorStaysListOnly()
		{
			var grid = new DataGridView();
			var column = new DataGridViewComboBoxColumn { Name = "Pick", DropDownStyle = ComboBoxStyle.DropDownList };
			column.Items.AddRange(new object[] { "a", "b" });
			grid.Columns.Add(column);
			grid.Rows.Add("a");

			grid.CurrentCell = grid[0, 0];
			Assert.True(grid.BeginEdit(false));
			// The editing control is a ComboBox that must keep the DropDownList style.
			Assert.Equal(ComboBoxStyle.DropDownList, ((ComboBox)grid.EditingControl).DropDownStyle);
		}
	}
}
