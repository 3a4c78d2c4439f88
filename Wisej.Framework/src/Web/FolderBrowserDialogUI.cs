using Wisej.Core;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace Wisej.Web
{
	/// <summary>
	/// Implements the actual folder browser dialog box form.
	/// </summary>
	[ApiCategory("Common Dialogs")]
	public partial class FolderBrowserDialogUI : Form
	{
		private FolderBrowserDialog folderDialog;
		private ImageList folderImageList = new ImageList() { ImageSize = new System.Drawing.Size(20, 20) };

		/// <summary>
		/// Constructor used to initialize the dialog in the VS designer.
		/// </summary>
		public FolderBrowserDialogUI()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Constructor for a dialog.
		/// </summary>
		/// <param name="folderDialog"></param>
		public FolderBrowserDialogUI(FolderBrowserDialog folderDialog) : this()
		{
			InitializeDialog(folderDialog);
		}

		/// <summary>
		/// Returns an array of all the client folders.
		/// </summary>
		/// <param name="root">The root the search should occur.</param>
		/// <param name="path">The path to search</param>
		/// <returns>
		/// An array of strings, where each element contains the name of a directory in path
		/// including its full path, or an empty array if no directories are found.
		/// The elements of the array are in no particular order.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), SuppressMessage(
			"Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "Returns"), SuppressMessage(
			"Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "path")]
		protected string[] GetDirectories(IFileSystemProvider root, string path)
		{
			try
			{
				// Hidden and System folders are filtered out. GetAttributes is queried twice per
				// folder.
				return root.GetDirectories(path, "*", SearchOption.TopDirectoryOnly)
					.Where(d =>
						!root.GetAttributes(d).HasFlag(FileAttributes.Hidden) &&
						!root.GetAttributes(d).HasFlag(FileAttributes.System))
					.ToArray();
			}
			catch (Exception ex)
			{
				// Any provider failure is logged and swallowed. The method then returns null
				// instead of an empty array, and callers must handle both.
				LogManager.Log(ex);
			}
			return null;
		}


		/// <summary>
		/// Populates the browser dialog based on the specified <see cref="FolderBrowserDialog"/> class.
		/// </summary>
		/// <param name="folderDialog">An instance of the <see cref="FolderBrowserDialog"/> class.</param>
		private void InitializeDialog(FolderBrowserDialog folderDialog)
		{
			this.folderDialog = folderDialog;

			this.Text = folderDialog.Title;
			this.Tools["Help"].Visible = folderDialog.ShowHelp;

			this.labelDescription.Text = folderDialog.Description;
			// Description is never null, so an empty value hides the label and the tree takes its
			// space.
			this.labelDescription.Visible = folderDialog.Description != "";
		}

		protected override void OnLoad(EventArgs e)
		{
			// The image list must be assigned before the roots are added, so the ImageIndex values
			// set while loading refer to it.
			treeView.ImageList = folderImageList;

			// Add the roots to the tree view.
			LoadRootFolders(folderDialog.Roots);

			// Select the predefined path.
			SelectPath(folderDialog.SelectedPath);

			base.OnLoad(e);
		}

		private void SelectPath(string initialDirectory)
		{
			if (string.IsNullOrEmpty(initialDirectory))
				return;

			TreeNode targetNode = null;
			var nodes = treeView.Nodes;
			// The path is split on the tree's backslash separator and the platform separator, and
			// each segment is matched against node Name, which is set to the node's text.
			foreach (var name in initialDirectory.Split('\\', Path.DirectorySeparatorChar))
			{
				var node = nodes[name];
				if (node == null)
					break;

				// Expanding raises BeforeExpand, which loads the children so the next segment can
				// be found.
				node.Expand();
				nodes = node.Nodes;
				targetNode = node;
			}

			// Selection stops at the deepest matching segment. If even the first segment does not
			// match, the selection becomes null.
			treeView.SelectedNode = targetNode;
		}

		/// <summary>
		/// Adds the specified roots to the <see cref="treeView"/>.
		/// </summary>
		/// <param name="roots">The roots to add.</param>
		private void LoadRootFolders(IEnumerable<IFileSystemProvider> roots)
		{
			treeView.Nodes.Clear(true);
			// A backslash separator keeps FullPath consistent with the paths built in BeforeExpand
			// and SelectPath.
			treeView.PathSeparator = "\\";
			foreach (var root in roots)
			{
				var rootNode = new TreeNode(root.Name);
				rootNode.UserData.Root = root;
				// ShowLoader and IsParent show an expander before any children exist, which is
				// what makes loading lazy.
				rootNode.ShowLoader = true;
				rootNode.IsParent = true;
				// SelectPath looks nodes up by Name, so it must equal the displayed text.
				rootNode.Name = rootNode.Text;

				treeView.Nodes.Add(rootNode);

				if (root.Icon != null)
				{
					folderImageList.Images.Add(root.Icon);
					rootNode.ImageIndex = folderImageList.Images.Count - 1;
				}
				else if (!string.IsNullOrEmpty(root.IconSource))
				{
					folderImageList.Images.Add(root.IconSource);
					rootNode.ImageIndex = folderImageList.Images.Count - 1;
				}

				// Expanding each root loads its first level of folders straight away.
				rootNode.Expand();
			}
		}

		private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			var node = e.Node;

			// skip if the node is already loaded.
			if (node.Nodes.Count > 0)
				return;

			IFileSystemProvider root = node.UserData.Root;

			// FullPath starts with the root's name, so for root "Docs" and child "Sub" this is
			// "Docs\Sub\". The trailing backslash is needed for the Substring below.
			string path = node.FullPath + @"\";
			var foldersToAdd = GetDirectories(root, path);

			if (foldersToAdd == null || foldersToAdd.Length == 0)
			{
				return;
			}

			// Child names come from cutting the requested path off each result. With "Docs\"
			// (length 5), "Docs\Sub" gives "Sub". This relies on the provider returning paths that
			// start with the requested path.
			int index = path.Length;
			foreach (string folder in foldersToAdd)
			{
				// Raise the event that allows the folder to be skipped or its icon to be set.
				var args = new FileDialogLoadPathEventArgs(folder, true);
				// Handlers may set Cancel to skip the folder or set ImageSource to give it an
				// icon.
				folderDialog.OnLoadPath(args);
				if (!args.Cancel)
				{
					var folderNode = new TreeNode(folder.Substring(index));
					folderNode.IsParent = true;
					folderNode.ShowLoader = true;
					folderNode.Name = folderNode.Text;
					folderNode.UserData.Root = root;
					// -1 means no icon when the handler set no ImageSource.
					folderNode.ImageIndex = AddFolderIconToImageList(treeView.ImageList, args.ImageSource);

					e.Node.Nodes.Add(folderNode);
				}
			}
		}

		private int AddFolderIconToImageList(ImageList imageList, string imageSource)
		{
			if (string.IsNullOrEmpty(imageSource))
				return -1;

			// Icons are reused by key, so each distinct source is added to the image list only
			// once.
			var index = imageList.Images.IndexOfKey(imageSource);
			if (index == -1)
			{
				imageList.Images.Add(imageSource);
				index = imageList.Images.Count - 1;
			}

			return index;
		}

		/// <summary>
		/// Handle the 'Cancel' button's Click event.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// cancel: just close the form.
			this.Close();
		}

		/// <summary>
		/// Handle the 'Open' button's Click event.
		/// </summary>
		private void buttonOpen_Click(object sender, EventArgs e)
		{
			// get the folder name and return it to the main form.
			var node = this.treeView.SelectedNode;
			if (node != null)
			{
				folderDialog.ProcessFolderName(node.FullPath);
			}
			this.Close();
		}

		/// <summary>
		/// Handle the 'Help' tool's ToolClick event.
		/// </summary>
		private void FileDialogUI_ToolClick(object sender, ToolClickEventArgs e)
		{
			if (e.Tool.Name == "Help")
			{
				OnHelpButtonClicked(EventArgs.Empty);
			}
		}

		private void FolderDialogUI_Accelerator(object sender, AcceleratorEventArgs e)
		{
			// Enter behaves like the Open button.
			if (e.KeyCode == Keys.Enter)
				this.buttonOpen.PerformClick();
		}
	}
}
