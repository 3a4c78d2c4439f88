/*
 * A list view row that carries a file path string alongside its displayed text.
 */
using System.Windows.Forms;

namespace Wisej.Web.Design
{
	class FileListViewItem : ListViewItem
	{
		public FileListViewItem(string name) : base(name)
		{ }

		public string FilePath { get; set; }
	}
}
