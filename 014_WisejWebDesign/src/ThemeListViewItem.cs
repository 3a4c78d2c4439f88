/*
 * A list view row that carries a ClientTheme object alongside its displayed name text.
 */
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Web.Design
{
	class ThemeListViewItem : ListViewItem
	{
		public ThemeListViewItem(string name) : base(name)
		{ }

		public ClientTheme Theme { get; set; }
	}
}
