/*
 * Subclasses of ListViewItem that each tag a list row with one kind of payload (a theme, a file
 * path or an assembly), so code holding a row can tell its kind by type and read the object behind
 * it.
 */
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using System.Reflection;
using Wisej.Core;

namespace Wisej.Design
{
    internal class ThemeListViewItem : ListViewItem
    {
        public ThemeListViewItem(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Null until assigned, as the constructor sets only the displayed text.
        /// </summary>
        public ClientTheme Theme { get; set; }
    }

    internal class FileListViewItem : ListViewItem
    {
        public FileListViewItem(string name)
            : base(name)
        {
        }

        public string FilePath { get; set; }
    }

    internal class AssemblyListViewItem : ListViewItem
    {
        public AssemblyListViewItem(string name)
            : base(name)
        {
        }

        public Assembly Assembly { get; set; }
    }

    /// <summary>
    /// Adds no payload, so the item's type alone marks the row.
    /// </summary>
    internal class EmbeddedListViewItem : ListViewItem
    {
        public EmbeddedListViewItem(string name)
            : base(name)
        {
        }
    }
}
