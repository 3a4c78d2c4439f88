/*
 * Checks that the DataRepeater builds items only for the records the client asks for, cloning the
 * template and binding each clone to its record.
 */
using System.Drawing;
using System.Linq;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class DataRepeaterTests
	{
		// The client asks for the records it shows; the repeater clones the template and fills each item.
		[Fact]
		public void DataRepeater_FillsTheItemsTheClientAsksFor()
		{
			var rows = ListControlTests.Rows("a", "b", "c");
			var container = new ContainerControl();
			var repeater = new DataRepeater { Size = new Size(200, 300), ItemSize = new Size(200, 100) };
			var label = new Label();
			label.DataBindings.Add("Text", rows, "Name");
			repeater.ItemTemplate.Controls.Add(label);
			container.Controls.Add(repeater);

			repeater.DataSource = rows;
			Assert.Equal(3, repeater.ItemCount);

			dynamic data = new DynamicObject();
			// The client asks for records 1 and 2 at pixel offsets 0 and 100, which follow from
			// the 100-pixel item height.
			data.indexes = new[] { 1, 2 };
			data.positions = new[] { 0, 100 };
			ListControlTests.Send(repeater, "update", "Data", data);

			var items = repeater.DisplayedItems;
			Assert.Equal(new[] { 1, 2 }, items.Select(i => i.ItemIndex));
			// Each displayed item is a clone of the template bound to its own record, so the
			// labels read "b" and "c".
			Assert.Equal(new[] { "b", "c" }, items.Select(i => i.Controls[0].Text));
		}
	}
}
