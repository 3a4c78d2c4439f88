/*
 * Checks that ListView items keep their indexes and selection through insert, remove and sort,
 * that Fill replaces a list's items, and that Clone keeps an item's colour.
 */
using System.Drawing;
using System.Linq;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class ListViewItemCollectionTests
	{
		[Fact]
		public void Items_KeepTheirIndexesAndSelection()
		{
			var listView = new ListView();
			var a = listView.Items.Add(new ListViewItem("a"));
			var c = listView.Items.Add(new ListViewItem("c"));
			// Inserting at 1 shifts c to index 2.
			var b = listView.Items.Insert(1, new ListViewItem("b"));
			Assert.Equal(new[] { 0, 1, 2 }, new[] { a.Index, b.Index, c.Index });

			c.Selected = true;
			Assert.Equal(new[] { 2 }, listView.SelectedIndices.ToArray());

			listView.Items.RemoveAt(0);
			// A removed item is detached: its index is -1 and it has no ListView.
			Assert.Equal(-1, a.Index);
			Assert.Null(a.ListView);
			// The selection follows c to its new index.
			Assert.Equal(new[] { 1 }, listView.SelectedIndices.ToArray());
			Assert.Same(c, listView.SelectedItems[0]);

			// The comparer sorts in descending order, and the selection follows c to index 0.
			listView.Items.Sort((x, y) => string.Compare(y.Text, x.Text));
			Assert.Equal(new[] { "c", "b" }, listView.Items.Select(i => i.Text));
			Assert.Equal(new[] { 0 }, listView.SelectedIndices.ToArray());
		}

		[Fact]
		public void Fill_ReplacesTheItemsOfAFilledList()
		{
			var listView = new ListView { BindingContext = new BindingContext() };
			listView.Items.Add(new ListViewItem("old"));
			// Fill returns the number of items added, and the old item is gone.
			Assert.Equal(2, listView.Fill(new[] { "a", "b" }));
			Assert.Equal(new[] { "a", "b" }, listView.Items.Select(i => i.Text));
		}

		// A clone keeps the colours of an item that has subitems.
		[Fact]
		public void Clone_KeepsTheColoursOfAnItemWithSubItems()
		{
			var item = new ListViewItem("a");
			item.SubItems.Add("b");
			item.ForeColor = Color.Red;

			var clone = (ListViewItem)item.Clone();
			Assert.Equal(Color.Red, clone.ForeColor);
		}
	}
}
