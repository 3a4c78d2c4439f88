/*
 * Lets the user browse the folders of the file system providers listed by the owning FileDialog
 * and pick file names to return to it. OnLoad fills the filter list, then opens the initial
 * directory or the list of roots. ShowFolder fills the list with a parent row, the visible folders
 * and the files matching the selected filter, and tags each row with an Entry. Selecting rows
 * copies file names into the text box; the Open button turns that text into paths and hands them
 * to ProcessFileNames. currentRoot and currentPath hold the folder shown, and every navigation
 * path goes through ShowRoots or ShowFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Implements the actual file dialog box form used by <see cref="OpenFileDialog"/> and
	/// <see cref="SaveFileDialog"/>: it lists the roots, then the folders and the files of the
	/// current folder that match the selected filter.
	/// </summary>
	public class FileDialogUI : Form
	{
		/// <summary>
		/// Folder paths always end with this string, so a child name can be appended directly.
		/// </summary>
		private static readonly string Separator = Path.DirectorySeparatorChar.ToString();

		private FileDialog fileDialog;

		// current folder: null lists the roots; otherwise a virtual path ending with the separator.
		private IFileSystemProvider currentRoot;
		private string currentPath;

		protected Label labelPath;
		protected ListView listView;
		protected Panel panelBottom;
		protected TextBox textFileName;
		protected ComboBox comboFilter;
		protected Button buttonOpen;
		protected Button buttonCancel;

		/// <summary>
		/// Creates the dialog form for the specified <see cref="FileDialog"/>.
		/// </summary>
		/// <param name="fileDialog">The file dialog that receives the selected file names.</param>
		public FileDialogUI(FileDialog fileDialog)
		{
			if (fileDialog == null)
				throw new ArgumentNullException(nameof(fileDialog));

			this.fileDialog = fileDialog;
			InitializeComponent();
		}

		/// <summary>
		/// MultiSelect is only on for an OpenFileDialog with Multiselect set, and the button reads
		/// Save or Open depending on the dialog type.
		/// </summary>
		private void InitializeComponent()
		{
			var saving = this.fileDialog is SaveFileDialog;

			this.labelPath = new Label();
			this.listView = new ListView();
			this.panelBottom = new Panel();
			this.textFileName = new TextBox();
			this.comboFilter = new ComboBox();
			this.buttonOpen = new Button();
			this.buttonCancel = new Button();

			this.labelPath.Dock = DockStyle.Top;
			this.labelPath.Height = 24;
			this.labelPath.Padding = new Padding(5);

			this.listView.Dock = DockStyle.Fill;
			this.listView.View = View.Details;
			this.listView.MultiSelect = !saving && (this.fileDialog as OpenFileDialog)?.Multiselect == true;
			this.listView.Columns.Add("name", "Name", 300);
			this.listView.Columns.Add("size", "Size", 100, HorizontalAlignment.Right, -1);
			this.listView.Columns.Add("date", "Date modified", 150);
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
			this.listView.ItemDoubleClick += new ItemClickEventHandler(this.listView_ItemDoubleClick);

			this.textFileName.Location = new System.Drawing.Point(10, 10);
			this.textFileName.Size = new System.Drawing.Size(360, 24);
			this.textFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			this.comboFilter.Location = new System.Drawing.Point(380, 10);
			this.comboFilter.Size = new System.Drawing.Size(210, 24);
			this.comboFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.comboFilter.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboFilter.SelectedIndexChanged += new EventHandler(this.comboFilter_SelectedIndexChanged);

			this.buttonOpen.Text = saving ? "Save" : "Open";
			this.buttonOpen.Location = new System.Drawing.Point(400, 44);
			this.buttonOpen.Size = new System.Drawing.Size(90, 28);
			this.buttonOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOpen.AppearanceKey = "button-ok";
			this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);

			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Location = new System.Drawing.Point(500, 44);
			this.buttonCancel.Size = new System.Drawing.Size(90, 28);
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.AppearanceKey = "button-cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Height = 82;
			this.panelBottom.Controls.Add(this.textFileName);
			this.panelBottom.Controls.Add(this.comboFilter);
			this.panelBottom.Controls.Add(this.buttonOpen);
			this.panelBottom.Controls.Add(this.buttonCancel);

			this.Text = this.fileDialog.Title;
			this.ClientSize = new System.Drawing.Size(600, 400);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.listView);
			this.Controls.Add(this.labelPath);
			this.Controls.Add(this.panelBottom);

			this.Tools.Add("Help", "icon-info").Visible = this.fileDialog.ShowHelp;
			this.ToolClick += new ToolClickEventHandler(this.FileDialogUI_ToolClick);
		}

		protected override void OnLoad(EventArgs e)
		{
			// Filters must be loaded before a folder is shown, because ShowFolder reads the
			// selected filter's patterns.
			LoadFilters();

			// open the initial directory when a root contains it, otherwise list the roots.
			var initialDirectory = this.fileDialog.InitialDirectory;
			// Adds the trailing separator ("Docs" becomes "Docs\") to match the path form
			// ShowFolder expects.
			if (!string.IsNullOrEmpty(initialDirectory) && !initialDirectory.EndsWith(Separator))
				initialDirectory += Separator;

			var root = this.fileDialog.GetRoot(initialDirectory);
			if (root != null)
				ShowFolder(root, initialDirectory);
			else
				ShowRoots();

			// Only the name part is shown; the folder comes from the path being browsed.
			this.textFileName.Text = Path.GetFileName(this.fileDialog.FileName);

			base.OnLoad(e);
		}

		/// <summary>
		/// Fills the filter combo box from <see cref="FileDialog.Filter"/>: "Text files|*.txt|All files|*.*".
		/// </summary>
		private void LoadFilters()
		{
			this.comboFilter.Items.Clear();

			var parts = this.fileDialog.Filter.Split('|');
			// Parts are read in text and pattern pairs, so an odd trailing part is dropped:
			// "Text|*.txt|All" yields one item.
			for (int i = 0; i + 1 < parts.Length; i += 2)
				this.comboFilter.Items.Add(new FilterItem(parts[i], parts[i + 1]));

			// An empty Filter splits into one empty part, adds no pair and falls back to "*.*".
			if (this.comboFilter.Items.Count == 0)
				this.comboFilter.Items.Add(new FilterItem("*.*", "*.*"));

			// FilterIndex is one-based.
			var index = this.fileDialog.FilterIndex - 1;
			// An out-of-range FilterIndex selects the first item; for example, FilterIndex 3 with
			// two items gives 0.
			this.comboFilter.SelectedIndex = index >= 0 && index < this.comboFilter.Items.Count ? index : 0;
		}

		private string[] CurrentPatterns
		{
			get
			{
				var filter = this.comboFilter.SelectedItem as FilterItem;
				// Falls back to all files when no filter is selected.
				return filter?.Patterns ?? new[] { "*.*" };
			}
		}

		private void ShowRoots()
		{
			this.currentRoot = null;
			this.currentPath = null;
			this.labelPath.Text = "";

			this.listView.Items.Clear();
			foreach (var root in this.fileDialog.Roots)
			{
				var item = new ListViewItem(root.Name);
				// A root's path is its name plus the separator, so GetParentPath returns null for
				// it.
				item.Tag = new Entry(root, root.Name + Separator, true);
				this.listView.Items.Add(item);
			}
		}

		private void ShowFolder(IFileSystemProvider root, string path)
		{
			this.currentRoot = root;
			this.currentPath = path;
			this.labelPath.Text = path;

			this.listView.Items.Clear();

			// the parent folder, or the list of roots when the folder is a root.
			var parentItem = new ListViewItem("..");
			// For a root such as "Docs\" the parent path is null, and opening ".." then lists the
			// roots.
			parentItem.Tag = new Entry(root, GetParentPath(root, path), true);
			this.listView.Items.Add(parentItem);

			try
			{
				foreach (var folder in root.GetDirectories(path, "*"))
				{
					if (root.GetAttributes(folder).HasFlag(FileAttributes.Hidden) || root.GetAttributes(folder).HasFlag(FileAttributes.System))
						continue;

					AddEntry(root, path + GetName(folder) + Separator, true);
				}

				// Folders are listed first, then files. Distinct drops files matched by more than
				// one pattern, such as "*.txt;*.t*".
				foreach (var file in this.CurrentPatterns.SelectMany(p => root.GetFiles(path, p)).Distinct())
				{
					if (root.GetAttributes(file).HasFlag(FileAttributes.Hidden) || root.GetAttributes(file).HasFlag(FileAttributes.System))
						continue;

					AddEntry(root, path + GetName(file), false);
				}
			}
			catch (Exception ex)
			{
				// An error is logged and the rows added so far stay in the list.
				LogManager.Log(ex);
			}
		}

		private void AddEntry(IFileSystemProvider root, string path, bool isDirectory)
		{
			// handlers may skip the entry, give it an icon or supply the size and date.
			var args = new FileDialogLoadPathEventArgs(path, isDirectory);
			this.fileDialog.OnLoadPath(args);
			if (args.Cancel)
				return;

			// A negative size or a DateTime.MinValue date leaves that column blank.
			var item = new ListViewItem(new[] {
				GetName(path),
				args.FileSize >= 0 ? args.FileSize.ToString("N0") : "",
				args.LastWriteTime != DateTime.MinValue ? args.LastWriteTime.ToString() : ""
			});
			item.Tag = new Entry(root, path, isDirectory);
			if (!string.IsNullOrEmpty(args.ImageSource))
				item.ImageSource = args.ImageSource;

			this.listView.Items.Add(item);
		}

		private static string GetName(string path)
		{
			return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
		}

		private static string GetParentPath(IFileSystemProvider root, string path)
		{
			// "Docs\sub\" -> "Docs\"; a root returns null (the list of roots).
			var trimmed = path.TrimEnd(Path.DirectorySeparatorChar);
			// Keeps the separator: "Docs\sub\" trims to "Docs\sub" and cuts at index 4, giving
			// "Docs\".
			var index = trimmed.LastIndexOf(Path.DirectorySeparatorChar);
			return index < 0 ? null : trimmed.Substring(0, index + 1);
		}

		private void Open(Entry entry)
		{
			if (entry.Path == null)
				ShowRoots();
			else
				ShowFolder(entry.Root, entry.Path);
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Folders are ignored. When several files are selected each name is quoted, giving
			// "a.txt" "b.txt", which GetFileNames splits back apart.
			var files = this.listView.SelectedItems.Cast<ListViewItem>()
				.Select(i => (Entry)i.Tag)
				.Where(entry => !entry.IsDirectory)
				.Select(entry => GetName(entry.Path))
				.ToArray();

			// A selection of only folders leaves the typed text unchanged.
			if (files.Length > 0)
				this.textFileName.Text = string.Join(" ", files.Select(f => files.Length > 1 ? "\"" + f + "\"" : f));
		}

		private void listView_ItemDoubleClick(object sender, ItemClickEventArgs e)
		{
			var entry = (Entry)e.Item.Tag;
			if (entry.IsDirectory)
				Open(entry);
			else
				this.buttonOpen.PerformClick();
		}

		private void comboFilter_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the choice back into the dialog's one-based FilterIndex, then re-lists the
			// folder unless the roots are shown.
			this.fileDialog.FilterIndex = this.comboFilter.SelectedIndex + 1;

			if (this.currentRoot != null)
				ShowFolder(this.currentRoot, this.currentPath);
		}

		private void buttonOpen_Click(object sender, EventArgs e)
		{
			// a selected folder is opened.
			var selected = this.listView.SelectedItems.Cast<ListViewItem>().Select(i => (Entry)i.Tag).ToArray();
			// A single selected folder is opened instead of being accepted.
			if (selected.Length == 1 && selected[0].IsDirectory)
			{
				Open(selected[0]);
				return;
			}

			var names = GetFileNames();
			if (names.Length == 0)
				return;

			// The dialog stays open when ProcessFileNames rejects the names.
			if (this.fileDialog.ProcessFileNames(names))
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Returns the virtual paths of the files selected or typed in the file name box.
		/// </summary>
		private string[] GetFileNames()
		{
			var text = this.textFileName.Text.Trim();
			if (text.Length == 0)
				return new string[0];

			// several names are typed or selected as "a.txt" "b.txt".
			var names = text.StartsWith("\"")
				? text.Split('"').Select(n => n.Trim()).Where(n => n.Length > 0).ToArray()
				: new[] { text };

			// Quoted input is split on quotes and blanks are discarded: "a.txt" "b.txt" gives
			// a.txt and b.txt. Names not under a root are prefixed with the current folder, or
			// left unchanged while the roots are shown.
			var list = new List<string>();
			foreach (var name in names)
			{
				// a name with the root name in front is already a full path.
				var path = this.fileDialog.GetRoot(name) != null ? name : (this.currentPath ?? "") + name;

				// "report" with DefaultExtension ".txt" becomes "report.txt"; TrimStart avoids a
				// doubled dot.
				if (this.fileDialog.AddExtension && Path.GetExtension(path).Length == 0 && this.fileDialog.DefaultExtension.Length > 0)
					path += "." + this.fileDialog.DefaultExtension.TrimStart('.');

				list.Add(path);
			}
			return list.ToArray();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void FileDialogUI_ToolClick(object sender, ToolClickEventArgs e)
		{
			// Only the Help tool added in InitializeComponent is handled.
			if (e.Tool.Name == "Help")
				OnHelpButtonClicked(EventArgs.Empty);
		}

		/// <summary>
		/// An entry of the list: a root, a folder or a file.
		/// </summary>
		private class Entry
		{
			public Entry(IFileSystemProvider root, string path, bool isDirectory)
			{
				this.Root = root;
				this.Path = path;
				this.IsDirectory = isDirectory;
			}

			public IFileSystemProvider Root { get; }
			public string Path { get; }
			public bool IsDirectory { get; }
		}

		/// <summary>
		/// An entry of the filter combo box: "Text files" with the patterns "*.txt;*.log".
		/// </summary>
		private class FilterItem
		{
			public FilterItem(string text, string patterns)
			{
				this.Text = text;
				// Splits "*.txt; *.log;" into "*.txt" and "*.log", trimming each and dropping
				// empty entries.
				this.Patterns = patterns.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
			}

			public string Text { get; }
			public string[] Patterns { get; }

			/// <summary>
			/// Provides the text the combo box displays for this item.
			/// </summary>
			public override string ToString() => this.Text;
		}
	}
}
