/*
 * Tests list controls bound through a container's CurrencyManager, and how they apply selection
 * and check events sent as the client would send them. Also checks that ListBox rendering sends
 * the full item list first and only the changes afterwards. Row, Rows and Send are shared with
 * other test classes.
 */
using System.Collections.Generic;
using System.Linq;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class ListControlTests
	{
		public class Row
		{
			public string Name { get; set; }
			public bool Done { get; set; }
		}

		internal static List<Row> Rows(params string[] names)
		{
			return names.Select(n => new Row { Name = n }).ToList();
		}

		/// <summary>
		/// The value is wrapped in a DynamicObject under the given name and passed to the
		/// component's Event, as a client message would be.
		/// </summary>
		internal static void Send(Control control, string type, string name, object value)
		{
			dynamic args = new DynamicObject();
			args[name] = value;
			((IWisejComponent)control).Event(new WisejEventArgs(control, type, args));
		}

		// As in the WiseJComboBug sample: the combo binds through the CurrencyManager of its container and a rebind shows the new texts.
		[Fact]
		public void ComboBox_BindsThroughTheContainerAndRebinds()
		{
			var rows = Rows("a", "b", "c");
			var container = new ContainerControl();
			var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true };
			container.Controls.Add(combo);

			combo.ValueMember = "Name";
			combo.DisplayMember = "Name";
			combo.DataSource = rows;

			// Items holds the row objects themselves, not their display texts.
			Assert.Equal(rows, combo.Items.Cast<Row>());
			Assert.Equal("a", combo.Text);

			combo.SelectedIndex = 2;
			// Selecting in the combo moves the CurrencyManager that the container's context holds
			// for this list.
			Assert.Equal(2, container.BindingContext[rows].Position);

			rows[2].Name = "z";
			combo.DataSource = null;
			Assert.Equal(0, combo.Items.Count);
			// The CurrencyManager still sits at position 2, so rebinding reselects index 2 and
			// shows the renamed row's text.
			combo.DataSource = rows;
			Assert.Equal(2, combo.SelectedIndex);
			Assert.Equal("z", combo.Text);

			// A member that Row does not have is refused.
			Assert.Throws<System.ArgumentException>(() => combo.DisplayMember = "Missing");
		}

		[Fact]
		public void ListBox_AppliesTheSelectionSentByTheClient()
		{
			var listBox = new ListBox();
			listBox.Items.AddRange(new object[] { "a", "b", "c" });
			var changes = 0;
			listBox.SelectedIndexChanged += (s, e) => changes++;

			Send(listBox, "selectionChanged", "Data", new[] { 2 });
			Assert.Equal(2, listBox.SelectedIndex);

			// a single-selection list keeps the first index only.
			Send(listBox, "selectionChanged", "Data", new[] { 0, 1 });
			Assert.Equal(new[] { 0 }, listBox.SelectedIndices.Cast<int>());

			listBox.SelectionMode = SelectionMode.MultiSimple;
			Send(listBox, "selectionChanged", "Data", new[] { 0, 2 });
			Assert.Equal(new[] { 0, 2 }, listBox.SelectedIndices.Cast<int>());

			// removing a selected item raises the event and shifts the other indexes.
			listBox.Items.RemoveAt(0);
			// Removing item 0 shifts the selected index 2 down to 1.
			Assert.Equal(new[] { 1 }, listBox.SelectedIndices.Cast<int>());
			// Four events: selecting 2, narrowing to 0, selecting 0 and 2, and the removal.
			Assert.Equal(4, changes);
		}

		[Fact]
		public void ListBox_RendersTheChangedItems()
		{
			var listBox = new ListBox();
			listBox.Items.AddRange(new object[] { "a", "<b>" });

			dynamic config = new DynamicObject();
			((IWisejComponent)listBox).Render(config);
			// The first render clears the client list and sends every item, with the text
			// HTML-encoded.
			Assert.Equal("wisej.web.ListBox", (string)config.className);
			Assert.True((bool)config.items.clear);
			Assert.Equal(new[] { "a", "&lt;b&gt;" }, ((IEnumerable<object>)config.items.added).Select(i => (string)((dynamic)i).text));

			((IWisejComponent)listBox).Configuration = config;
			listBox.Items.RemoveAt(0);
			listBox.Items[0] = "c";
			config = new DynamicObject();
			((IWisejComponent)listBox).Render(config);
			Assert.Equal(new[] { 0 }, (IEnumerable<int>)config.items.deleted);
			Assert.Equal(1, (int)((dynamic)((System.Collections.IList)config.items.modified)[0]).index);
		}

		[Fact]
		public void CheckedListBox_ReadsAndWritesTheCheckStateMember()
		{
			var rows = Rows("a", "b");
			rows[1].Done = true;
			var container = new ContainerControl();
			var list = new CheckedListBox();
			container.Controls.Add(list);

			list.CheckStateMember = "Done";
			list.DisplayMember = "Name";
			list.DataSource = rows;

			// Row 1 has Done set, so it starts checked.
			Assert.Equal(new[] { 1 }, list.CheckedIndices.Cast<int>());

			dynamic item = new DynamicObject();
			item.index = 0;
			item.state = true;
			// A check sent by the client is written back into the row through CheckStateMember.
			Send(list, "itemCheckChanged", "Item", item);
			Assert.True(rows[0].Done);
		}
	}
}
