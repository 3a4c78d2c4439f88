/*
 * Drives tree, split, tab, date, text, accordion, table, desktop and property-grid controls from
 * code and, through the Send and Update helpers, the way the client would. Send raises a named
 * event with a DynamicObject of arguments through IWisejComponent.Event, while Update pushes a
 * state change through UpdateComponent. Each test builds its controls fresh and subscribes
 * counters or recorders to their events. It then asserts both the control state and how many
 * times, and in what order, the events fired. The Settings class gives PropertyGrid two
 * categories, a hidden property and a setter that always throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class TreeAndContainerTests
	{
		/// <summary>
		/// Wraps a single named argument in a DynamicObject, so Send(tree, "expand", "Node",
		/// folder) delivers args.Node == folder, the shape a client event carries.
		/// </summary>
		private static void Send(IWisejComponent target, string type, string name, object value)
		{
			dynamic args = new DynamicObject();
			args[name] = value;
			target.Event(new WisejEventArgs(target, type, args));
		}

		/// <summary>
		/// Overload for events that need several arguments, such as endEdit with both Node and
		/// Text.
		/// </summary>
		private static void Send(IWisejComponent target, string type, DynamicObject args)
		{
			target.Event(new WisejEventArgs(target, type, args));
		}

		/// <summary>
		/// Mimics a client property sync: a one-member state object such as splitterDistance = 150
		/// goes to UpdateComponent rather than Event, so no event type is involved.
		/// </summary>
		private static void Update(IWisejComponent target, string name, object value)
		{
			dynamic state = new DynamicObject();
			state[name] = value;
			target.UpdateComponent(state);
		}

		// As in the TestBackgroundTreeViewFill sample: the tree is filled, sorted, its first node expanded and selected; the client gets the selection.
		[Fact]
		public void TreeView_FillSortAndSelect()
		{
			var tree = new TreeView();
			var selected = new List<TreeNode>();
			// Records every AfterSelect node so the test can check that the selection raised the
			// event exactly once.
			tree.AfterSelect += (s, e) => selected.Add(e.Node);

			var docs = new TreeNode("docs");
			docs.Nodes.Add("readme");
			tree.Nodes.AddRange(new[] { new TreeNode("src"), docs });

			// Sort orders by text, so "docs" moves ahead of "src" although it was added second.
			tree.Sort();
			Assert.Equal(new[] { "docs", "src" }, tree.Nodes.Select(n => n.Text));
			// FullPath joins the texts from the root down with a backslash.
			Assert.Equal("docs\\readme", docs.Nodes[0].FullPath);

			tree.Nodes[0].Expand();
			tree.SelectedNode = tree.Nodes[0];
			Assert.True(docs.IsExpanded);
			Assert.Same(docs, tree.SelectedNode);
			Assert.Equal(new[] { docs }, selected);

			dynamic config = new DynamicObject();
			((IWisejComponent)tree).Render(config);
			Assert.Equal("wisej.web.TreeView", (string)config.className);
			// Render fills config with what the client receives; selectedNodes carries node ids,
			// not node objects.
			Assert.Equal(new[] { ((IWisejComponent)docs).Id }, (IEnumerable<string>)config.selectedNodes);

			// a removed node leaves the selection.
			tree.Nodes.Remove(docs);
			Assert.Null(tree.SelectedNode);
		}

		[Fact]
		public void TreeView_AppliesTheClientSelectionUnlessBeforeSelectCancels()
		{
			var tree = new TreeView();
			var a = tree.Nodes.Add("a");
			var b = tree.Nodes.Add("b");
			TreeViewEventArgs after = null;
			tree.AfterSelect += (s, e) => after = e;

			// The client sends b first and a second, yet only b becomes SelectedNode,
			// SelectedNodes holds one node, and the action is reported as ByMouse.
			Send(tree, "selectionChanged", "Nodes", new IWisejComponent[] { b, a });
			Assert.Same(b, tree.SelectedNode);
			Assert.Single(tree.SelectedNodes);
			Assert.Equal(TreeViewAction.ByMouse, after.Action);

			// Cancelling BeforeSelect only for a shows that the client request is dropped and b
			// stays selected.
			tree.BeforeSelect += (s, e) => e.Cancel = e.Node == a;
			Send(tree, "selectionChanged", "Nodes", new IWisejComponent[] { a });
			Assert.Same(b, tree.SelectedNode);
		}

		[Fact]
		public void TreeViewComboBox_SelectedIndexCountsTheNodesDepthFirst()
		{
			var combo = new TreeViewComboBox();
			var a = combo.Nodes.Add("a");
			a.Nodes.Add("a1");
			var b = combo.Nodes.Add("b");

			// Indexes count every node depth-first: a is 0, its child a1 is 1 and b is 2, so index
			// 2 maps back to b rather than to the second root.
			combo.SelectedItem = a;
			Assert.Equal(0, combo.SelectedIndex);
			combo.SelectedIndex = 2;
			Assert.Same(b, combo.SelectedItem);
			Assert.Equal(2, combo.SelectedIndex);
		}

		// FolderBrowserDialog fills a folder in BeforeExpand; a cancelled expand or label edit keeps the node as it was.
		[Fact]
		public void TreeView_ClientExpandAndLabelEdit()
		{
			var tree = new TreeView { LabelEdit = true };
			var folder = tree.Nodes.Add("folder");
			// IsParent marks the childless node as expandable, so the expand event can reach
			// BeforeExpand and fill it.
			folder.IsParent = true;
			tree.BeforeExpand += (s, e) => e.Node.Nodes.Add("child");

			// The BeforeExpand handler adds one child before the node opens, hence NodeCount 1
			// afterwards.
			Send(tree, "expand", "Node", folder);
			Assert.True(folder.IsExpanded);
			Assert.Equal(1, folder.NodeCount);

			tree.BeforeCollapse += (s, e) => e.Cancel = true;
			Send(tree, "collapse", "Node", folder);
			Assert.True(folder.IsExpanded);

			dynamic edit = new DynamicObject();
			edit.Node = folder;
			edit.Text = "renamed";
			// With LabelEdit on, endEdit applies Text to the node unless an AfterLabelEdit handler
			// sets CancelEdit.
			Send(tree, "endEdit", edit);
			Assert.Equal("renamed", folder.Text);

			tree.AfterLabelEdit += (s, e) => e.CancelEdit = true;
			edit.Text = "refused";
			Send(tree, "endEdit", edit);
			Assert.Equal("renamed", folder.Text);
		}

		// a node that is an ancestor of the owner is refused and leaves the slot as it was.
		[Fact]
		public void TreeNodeCollection_IndexerRefusesAnAncestor()
		{
			var tree = new TreeView();
			var a = tree.Nodes.Add("a");
			var b = a.Nodes.Add("b");
			var c = b.Nodes.Add("c");

			// a is b's parent, so making it b's child would form a cycle; the throw must come
			// before c is replaced or a is detached.
			Assert.Throws<ArgumentException>(() => b.Nodes[0] = a);
			Assert.Same(c, b.Nodes[0]);
			Assert.Null(a.Parent);
		}

		// a node expanded before it has children stays expanded when they are added, and collapses when they are cleared.
		[Fact]
		public void TreeNode_ExpandWithoutChildrenKeepsTheState()
		{
			var tree = new TreeView();
			var node = tree.Nodes.Add("empty");
			var expanded = 0;
			tree.AfterExpand += (s, e) => expanded++;

			// The node is expanded while empty; the second Expand, after a child exists, must not
			// raise AfterExpand again, so the counter stays at 1.
			node.Expand();
			node.Nodes.Add("child");
			Assert.True(node.IsExpanded);
			node.Expand();
			Assert.Equal(1, expanded);

			node.Nodes.Clear();
			Assert.False(node.IsExpanded);
		}

		// As in the TestBinding sample: a horizontal split container stacks its panels; the user drags the splitter within the minimum sizes.
		[Fact]
		public void SplitContainer_LaysOutThePanelsAndMovesTheSplitter()
		{
			// Panel2 starts at 104 although SplitterDistance is 100, so the assertions imply a
			// 4-pixel splitter, and 300 - 104 leaves Panel2 196 pixels high.
			var split = new SplitContainer { Size = new Size(400, 300), Orientation = Orientation.Horizontal, SplitterDistance = 100 };
			split.PerformLayout();
			Assert.Equal(new Rectangle(0, 0, 400, 100), split.Panel1.Bounds);
			Assert.Equal(new Rectangle(0, 104, 400, 196), split.Panel2.Bounds);

			var moved = 0;
			split.SplitterMoved += (s, e) => moved++;
			Update(split, "splitterDistance", 150);
			Assert.Equal(150, split.SplitterDistance);
			Assert.Equal(150, split.Panel1.Height);

			// Panel2 would be smaller than Panel2MinSize.
			Update(split, "splitterDistance", 290);
			// A distance of 290 plus the 4-pixel splitter would leave Panel2 only 6 pixels, so the
			// update is rejected and SplitterMoved keeps the single call from the move to 150.
			Assert.Equal(150, split.SplitterDistance);
			Assert.Equal(1, moved);
		}

		// As in the TestBinding sample: moving another tab page keeps the selected page selected.
		[Fact]
		public void TabControl_ReorderingAPageKeepsTheSelectedTab()
		{
			var tabs = new TabControl();
			var a = new TabPage("a");
			var b = new TabPage("b");
			tabs.TabPages.AddRange(new[] { a, b, new TabPage("c") });
			tabs.SelectedTab = b;

			// Moving page a from index 0 to 2 shifts b's index from 1 to 0; the selection follows
			// the page, not the index.
			tabs.Controls.SetChildIndex(a, 2);
			Assert.Same(b, tabs.SelectedTab);
		}

		[Fact]
		public void DateTimePicker_FormatsParsesAndChecksTheRange()
		{
			var picker = new DateTimePicker { Format = DateTimePickerFormat.Short, MaxDate = new DateTime(2030, 12, 31) };
			var changes = 0;
			picker.ValueChanged += (s, e) => changes++;

			// First ValueChanged; of the later steps only the clamp and the cleared text add to
			// the count, which gives 3.
			picker.Value = new DateTime(2024, 3, 14);
			Assert.Equal(new DateTime(2024, 3, 14).ToString("d"), picker.Text);

			// Unparsable text sets Invalid and leaves Value unchanged instead of throwing.
			picker.Text = "not a date";
			Assert.True(picker.Invalid);
			Assert.Equal(new DateTime(2024, 3, 14), picker.Value);

			// A value past MaxDate set from code throws, while the same kind of value from the
			// client below is clamped.
			Assert.Throws<ArgumentOutOfRangeException>(() => picker.NullableValue = new DateTime(2031, 1, 1));

			// the client's value is clamped to the range.
			Update(picker, "value", new DateTime(2040, 1, 1));
			Assert.Equal(new DateTime(2030, 12, 31), picker.Value);
			Assert.False(picker.Invalid);

			// Empty text clears the value to null, which is the third change.
			picker.Text = "";
			Assert.Null(picker.NullableValue);
			Assert.Equal(3, changes);
		}

		// a week input takes the ISO week written with two digits, as the browser does.
		[Fact]
		public void TextBox_WritesADateAsTheIsoWeek()
		{
			var box = new TextBox();
			box.InputType.Type = TextBoxType.Week;
			// 1 January 2024 is a Monday, so week 1 runs from 1 to 7 January and the 10th falls in
			// week 2.
			box.Text = "2024-01-10";
			Assert.Equal("2024-W02", box.Text);
			// 30 December 2024 is a Monday whose week holds Thursday 2 January 2025, so ISO counts
			// it as week 1 of 2025.
			box.Text = "2024-12-30";
			Assert.Equal("2025-W01", box.Text);
		}

		[Fact]
		public void Accordion_ExpandsOnePanelAtATime()
		{
			var accordion = new Accordion { Size = new Size(200, 400) };
			var first = new AccordionPanel("first");
			var second = new AccordionPanel("second");
			accordion.Panels.AddRange(new[] { first, second });

			// Adding the panels selects and expands the first one and leaves the rest collapsed.
			Assert.Same(first, accordion.SelectedPanel);
			Assert.False(first.Collapsed);
			Assert.True(second.Collapsed);

			var actions = new List<AccordionAction>();
			accordion.Deselected += (s, e) => actions.Add(e.Action);
			accordion.Selected += (s, e) => actions.Add(e.Action);
			// The expand comes from the second panel itself; the previous panel collapses and the
			// events fire Deselected before Selected.
			Send(second, "expand", "Panel", second);
			Assert.Equal(1, accordion.SelectedIndex);
			Assert.True(first.Collapsed);
			Assert.Equal(new[] { AccordionAction.Deselected, AccordionAction.Selected }, actions.ToArray());
			Assert.True(second.Height > first.Height);

			// not collapsible: the client cannot collapse the expanded panel.
			Send(second, "collapse", "Panel", second);
			Assert.Same(second, accordion.SelectedPanel);

			// Cancelling Deselecting also blocks a change requested from code.
			accordion.Deselecting += (s, e) => e.Cancel = true;
			accordion.SelectedPanel = first;
			Assert.Same(second, accordion.SelectedPanel);

			// a hidden panel cannot stay expanded.
			second.Visible = false;
			Assert.Same(first, accordion.SelectedPanel);

			// Only AccordionPanel children are accepted.
			Assert.Throws<ArgumentException>(() => accordion.Controls.Add(new Button()));
		}

		[Fact]
		public void TableLayoutPanel_PlacesTheControlsInTheirCells()
		{
			// A width of 200 split into two 50% columns gives each column 100 pixels, which the
			// Left and Right checks below rely on.
			var table = new TableLayoutPanel { Size = new Size(200, 100), ColumnCount = 2, RowCount = 1 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

			var left = new Button { Dock = DockStyle.Fill };
			var right = new Button { Dock = DockStyle.Fill };
			// right gets an explicit cell (column 1, row 0); left gets none, so GetCellPosition
			// reports -1,-1 and the assertions show it laid out in the free column 0.
			table.Controls.Add(right, 1, 0);
			table.Controls.Add(left);
			table.PerformLayout();

			Assert.Equal(1, table.GetColumn(right));
			Assert.Equal(new TableLayoutPanelCellPosition(-1, -1), table.GetCellPosition(left));
			Assert.True(left.Right <= 100);
			Assert.True(right.Left >= 100);
			// The single 100% row spans the 100-pixel height, so a filled control is taller than
			// half of it.
			Assert.True(right.Height > 50);
		}

		// the control taken off a taskbar item no longer shares the desktop's binding context.
		[Fact]
		public void DesktopTaskBarItemControl_ReleasesTheBindingContext()
		{
			var desktop = new Desktop();
			var item = new DesktopTaskBarItemControl();
			desktop.Items.Add(item);
			var box = new TextBox();

			// Once the box is hosted by an item of the desktop, it shares the desktop's
			// BindingContext; clearing Control sets the box's back to null.
			item.Control = box;
			Assert.Same(desktop.BindingContext, box.BindingContext);

			item.Control = null;
			Assert.Null(box.BindingContext);
		}

		public class Settings
		{
			[Category("Data")]
			public int Count { get; set; }

			[Category("Data")]
			public int Limit
			{
				get { return 10; }
				// Always throws, so the grid's PropertyValueDataError path can be exercised.
				set { throw new ArgumentException("fixed"); }
			}

			[Category("Text")]
			public string Title { get; set; }

			/// <summary>
			/// Browsable(false) keeps this property out of the grid's rows.
			/// </summary>
			[Browsable(false)]
			public string Hidden { get; set; }
		}

		[Fact]
		public void PropertyGrid_ShowsAndEditsTheProperties()
		{
			var settings = new Settings { Count = 1 };
			var grid = new PropertyGrid { SelectedObject = settings };
			// The grid's first child is a DataGridView whose column 0 holds labels and column 1
			// holds values.
			var rows = ((DataGridView)grid.Controls[0]).Rows.Cast<DataGridViewRow>().ToList();

			// a heading per category, then its properties, alphabetically.
			Assert.Equal(new[] { "Data", "Count", "Limit", "Text", "Title" }, rows.Select(r => (string)r.Cells[0].Value));

			PropertyValueChangedEventArgs changed = null;
			grid.PropertyValueChanged += (s, e) => changed = e;
			// rows[1] is Count in the order above; writing the cell sets the property and reports
			// the old value 1.
			rows[1].Cells[1].Value = 5;
			Assert.Equal(5, settings.Count);
			Assert.Equal(1, changed.OldValue);
			Assert.Equal("Count", changed.ChangedItem.Label);

			// a value the property refuses is reported and, when cancelled, not thrown.
			PropertyValueDataErrorEventArgs error = null;
			grid.PropertyValueDataError += (s, e) => { error = e; e.Cancel = true; };
			// rows[2] is Limit, whose setter throws; the handler cancels, so the exception is
			// reported but not rethrown and Limit still reads 10.
			rows[2].Cells[1].Value = 3;
			Assert.Equal("fixed", error.Exception.Message);
			Assert.Equal(10, settings.Limit);
		}
	}
}
