/*
 * A list view row that carries an Assembly object alongside its displayed name text.
 */
using System.Windows.Forms;
using System.Reflection;

namespace Wisej.Web.Design
{
	class AssemblyListViewItem : ListViewItem
	{
		public AssemblyListViewItem(string name) : base(name)
		{ }

		public Assembly Assembly { get; set; }
	}
}
