/*
 * Runs a modal picker that lets the user choose an image source in three ways: an image file from
 * the project folders or an embedded resource from a referenced assembly, an image from the
 * current client theme, or a URL. The Load handler clears the lists, fills the folder tree with
 * project folders and qualifying assemblies, fills the theme list, and then selects whatever
 * matches the incoming ImageSource. Selecting a folder or assembly node fills the file list, using
 * static caches shared by every instance. When the form closes, the selection on the active tab is
 * written back to ImageSource. ImageColor is applied as a tint to SVG previews only.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Design;
using EnvDTE;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Wisej.Design
{
	internal partial class ImageSourceEditorUI : Form
	{
		const string ROOT_FOLDER_TEXT = "Project";
		/// <summary>
		/// Filled in the constructor by splitting IMAGE_TYPES on '|', giving six extensions, each
		/// with a leading dot.
		/// </summary>
		private readonly string[] IMAGE_TYPE_ARRAY;
		const string IMAGE_TYPES = ".svg|.png|.gif|.jpg|.jpeg|.bmp";
		private static readonly string[] CoreAssemblies = new string[] { "Wisej.Core", "Wisej.Web", "Wisej.Core.Design", "Wisej.Web.Design" };
		/// <summary>
		/// The four static caches are keyed by the assembly's full name, or by "$files" for the
		/// project folder list, and last for the whole process. A cached entry is reused only while
		/// its timestamp is not older than the assembly file.
		/// </summary>
		private static Dictionary<string, DateTime> CachedItemsTimestamp = new Dictionary<string, DateTime>();
		private static Dictionary<string, ImageList> CachedSmallImageLists = new Dictionary<string, ImageList>();
		private static Dictionary<string, ImageList> CachedLargeImageLists = new Dictionary<string, ImageList>();
		private static Dictionary<string, ListViewItem[]> CachedItems = new Dictionary<string, ListViewItem[]>();
		private DTE dte;

		/// <summary>
		/// Holds the label's design-time text, which ShowFileCount uses as a format string with the
		/// count as argument 0.
		/// </summary>
		private string FileCountText = "";

		public string ImageSource
		{
			get;
			set;
		}

		public string ImageColor
		{
			get;
			set;
		}

		public ImageSourceEditorUI()
		{
			InitializeComponent();

			// With no preview image yet, this disables the color buttons on both tabs.
			this.UpdateColorButtonsState();

			this.FileCountText = this.labelFileCount.Text;
			this.IMAGE_TYPE_ARRAY = ImageSourceEditorUI.IMAGE_TYPES.Split('|');
		}

		public ImageSourceEditorUI(ITypeDescriptorContext context)
			: this()
		{
			// Uses the theme of the component being edited if one is found, otherwise the
			// application theme; dte stays null when there is no context.
			var component = DesignerUtils.FindDesignComponent(context);

			this.CurrentTheme = FindCurrentTheme(component as Wisej.Core.IWisejControl);
			this.dte = context?.GetService(typeof(DTE)) as DTE;
		}

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad raises Load, so ImageSourceEditorUI_Load fills the lists before the
			// saved bounds are restored.
			base.OnLoad(e);

			// handle form size.
			DesignerUtils.RestoreDialogBounds(this);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// handle form size.
			DesignerUtils.SaveDialogBounds(this);
		}

		/// <summary>
		/// A null control falls back to the application-wide theme.
		/// </summary>
		private ClientTheme FindCurrentTheme(IWisejControl control)
		{
			if (control == null)
				return Wisej.Web.Application.Theme;

			return control.Theme;
		}

		internal ClientTheme CurrentTheme
		{
			get;
			private set;
		}

		private void ImageSourceEditorUI_Load(object sender, EventArgs e)
		{
			// The order matters: LoadEditValue needs the tree and the theme list to be filled
			// first so it can find and select the existing value.
			this.ResetForm();

			this.LoadFolders();
			this.LoadAssemblies();
			this.LoadThemeImages();
			this.LoadEditValue();
		}

		/// <summary>
		/// Picks the tab and selection from the trimmed ImageSource. Order of checks: empty goes to
		/// the files tab; a value starting with "http" or "data:" goes to the URL tab; an exact,
		/// non-prefix text match in the theme list goes to the theme tab; anything else is treated
		/// as a path relative to the project.
		/// </summary>
		private void LoadEditValue()
		{
			var path = this.ImageSource ?? "";
			path = path.Trim();

			// empty value, open the default tab and select the root folder.
			if (string.IsNullOrEmpty(path))
			{
				this.ActiveControl = this.treeFolders;
				this.tabControl.SelectedIndex = 0;
				if (this.treeFolders.Nodes.Count > 0)
				{
					this.treeFolders.SelectedNode = this.treeFolders.Nodes[0];
					// Each node's Tag is either a folder path or an Assembly, so exactly one of
					// these two calls does any work and the other returns at once on null.
					this.LoadFiles(this.treeFolders.SelectedNode.Tag as string);
					this.LoadFiles(this.treeFolders.SelectedNode.Tag as Assembly);
				}
			}

			// URL.
			else if (path.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
			{
				// Tab indexes follow the order the designer adds the pages: 0 for files, 1 for
				// theme, 2 for web.
				this.ActiveControl = this.textURL;
				this.tabControl.SelectedIndex = 2;
				this.textURL.Text = path;
			}

			// data URL.
			else if (path.StartsWith("data:", StringComparison.InvariantCultureIgnoreCase))
			{
				this.ActiveControl = this.textURL;
				this.tabControl.SelectedIndex = 2;
				this.textURL.Text = path;
			}

			// theme image.
			else if (this.themeImages.FindItemWithText(path, false, 0, false) is ListViewItem item)
			{
				this.ActiveControl = this.themeImages;
				this.tabControl.SelectedIndex = 1;
				item.Selected = true;
			}

			// server file, locate the folder and select the file.
			else
			{
				try
				{
					// Tree nodes are named with their full folder path, so a recursive Find on the
					// combined path locates the node at any depth. For "Images/logo.png" the code
					// looks for the node "<ProjectPath>/Images" and then an item whose text is
					// exactly "logo.png".
					var name = Path.GetFileName(path);
					var folder = Path.Combine(WisejConfiguration.ProjectPath, Path.GetDirectoryName(path));
					var nodes = this.treeFolders.Nodes.Find(folder, true);

					if (nodes.Length > 0)
					{
						this.treeFolders.SelectedNode = nodes[0];
						this.LoadFiles(nodes[0].Tag as string);
						this.LoadFiles(nodes[0].Tag as Assembly);

						if (files.Items.Count > 0)
						{
							if (files.FindItemWithText(name, false, 0, false) is ListViewItem fileItem)
							{
								this.ActiveControl = this.files;
								fileItem.Selected = true;
							}
						}

					}
				}
				catch
				{
					// ignore value errors.
				}
			}
		}

		/// <summary>
		/// Runs on every close, whatever the DialogResult, and takes only the first selected item.
		/// If nothing is selected on the active tab, ImageSource keeps its value. The "none" item
		/// in the file list has an empty Tag, so picking it yields "".
		/// </summary>
		private void SaveEditValue()
		{
			switch (this.tabControl.SelectedIndex)
			{
				case 0:
					if (this.treeFolders.SelectedNode != null)
					{
						foreach (var item in this.files.SelectedItems.OfType<ListViewItem>())
						{
							ImageSource = item.Tag as string;
							break;
						}
					}
					break;
				case 1:
					foreach (var item in this.themeImages.SelectedItems.OfType<ListViewItem>())
					{
						ImageSource = item.Text;
						break;
					}
					break;
				case 2:
					ImageSource = textURL.Text;
					break;
			}
		}


		private void ResetForm()
		{
			// BeginUpdate on all three lists suspends repainting while they are cleared, and the
			// finally block ensures EndUpdate is called even if clearing throws.
			this.files.BeginUpdate();
			this.treeFolders.BeginUpdate();
			this.themeImages.BeginUpdate();

			try
			{
				this.files.Items.Clear();
				this.treeFolders.Nodes.Clear();
				this.themeImages.Items.Clear();

				this.fileImageListSmall.Images.Clear();
				this.themeImageListSmall.Images.Clear();
				this.fileImageListLarge.Images.Clear();
				this.themeImageListLarge.Images.Clear();
			}
			finally
			{
				this.treeFolders.EndUpdate();
				this.themeImages.EndUpdate();
				this.files.EndUpdate();
			}
		}

		private void LoadThemeImages()
		{
			// The SVG renderer must be assigned before any call to GetThemeImage so that SVG theme
			// images can be rasterized.
			ClientThemeReader.SvgRenderer = SvgRenderer.Render;

			var theme = CurrentTheme;

			dynamic objects = theme.Images;

			this.themeImages.BeginUpdate();

			try
			{
				foreach (var member in (DynamicObject)objects)
				{
					// The "baseUrl" member of the theme's image object is skipped because it is
					// not an image.
					if (member.Name == "baseUrl") continue;

					var item = new ListViewItem(member.Name);
					this.SetItemImage(item, member.Name, theme, themeImageListSmall);
					this.SetItemImage(item, member.Name, theme, themeImageListLarge);
					this.themeImages.Items.Add(item);
				}
			}
			finally
			{
				this.themeImages.EndUpdate();
			}

			ShowFileCount(((DynamicObject)objects).Count());
		}

		/// <summary>
		/// Builds the tree recursively. Each call creates a node tagged and named with its full
		/// path, then recurses into subfolders. Subfolders named bin, obj or Properties are
		/// skipped, as are hidden or system folders, and a folder that throws while being read is
		/// silently dropped. A non-root folder is attached only if it has image files or a
		/// subfolder that was attached, so a folder holding only .cs files with no such subfolders
		/// is left out.
		/// </summary>
		private void LoadFolders(string path = null, TreeNodeCollection nodes = null)
		{
			var isRoot = nodes == null;
			nodes = nodes ?? this.treeFolders.Nodes;
			path = path ?? WisejConfiguration.ProjectPath;
			var name = Path.GetFileName(path);
			var node = new TreeNode()
			{
				Tag = path,
				Name = path,
				Text = string.IsNullOrEmpty(name) ? ROOT_FOLDER_TEXT : name,
			};

			var systemFolders = new[] { "bin", "obj", "Properties" };

			foreach (string folder in Directory.EnumerateDirectories(path, "*.*", SearchOption.TopDirectoryOnly))
			{
				// read the folder list.
				try
				{
					var folderName = Path.GetFileName(folder);
					if (systemFolders.Contains(folderName))
						continue;

					var directoryInfo = new DirectoryInfo(folder);
					if (directoryInfo.Attributes.HasFlag(FileAttributes.Hidden) || directoryInfo.Attributes.HasFlag(FileAttributes.System))
						continue;

					LoadFolders(folder, node.Nodes);
				}
				catch
				{ }
			}

			// always add the current folder because some images might be stored in the root folder.
			if (isRoot || node.Nodes.Count > 0 || ContainsImageFile(path))
			{
				nodes.Add(node);
				node.Expand();
			}
		}

		/// <summary>
		/// The extension match ignores case, so "LOGO.PNG" counts as an image file.
		/// </summary>
		private bool ContainsImageFile(string path)
		{
			foreach (string file in Directory.EnumerateFiles(path, "*.*", SearchOption.TopDirectoryOnly))
			{
				if (IMAGE_TYPE_ARRAY.Contains(Path.GetExtension(file), StringComparer.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Collects referenced assemblies that are not project references. It skips the four core
		/// names and any reference whose public key token matches one of the three listed tokens,
		/// then loads each remaining one from its path. An assembly gets a root node only when at
		/// least one of its image resource names starts with "&lt;AssemblyName&gt;.Resources.". Any
		/// failure, including a missing DTE or no active document, is swallowed and leaves no
		/// assembly nodes.
		/// </summary>
		private void LoadAssemblies()
		{
			try
			{
				var assemblies = new List<Assembly>();

				var project = this.dte.ActiveDocument.ProjectItem.ContainingProject.Object as VSLangProj.VSProject;
				if (project != null)
				{
					foreach (VSLangProj.Reference reference in project.References)
					{
						try
						{
							if (reference.SourceProject == null)
							{
								// skip system core assemblies.
								if (ImageSourceEditorUI.CoreAssemblies.Contains(reference.Name))
									continue;

								// skip all Microsoft related assemblies.
								if (string.Equals(reference.PublicKeyToken, "b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase))
									continue;

								// skip all Microsoft related assemblies.
								if (string.Equals(reference.PublicKeyToken, "b03f5f7f11d50a3a", StringComparison.InvariantCultureIgnoreCase))
									continue;

								// skip all Microsoft related assemblies.
								if (string.Equals(reference.PublicKeyToken, "31BF3856AD364E35", StringComparison.InvariantCultureIgnoreCase))
									continue;

								assemblies.Add(Assembly.LoadFrom(reference.Path));
							}
						}
						catch
						{
						}
					}
				}


				foreach (var assembly in assemblies)
				{
					var resources = assembly.GetManifestResourceNames().Where(o => ImageSourceEditorUI.IMAGE_TYPES.Contains(System.IO.Path.GetExtension(o)));
					if (resources.Count() > 0)
					{
						// keep only assemblies that contain resources in the Resources folder.
						var addAssemblyNode = true;
						var resourcePath = assembly.GetName().Name + ".Resources.";
						foreach (var name in resources)
						{
							if (name.StartsWith(resourcePath))
							{
								addAssemblyNode = false;
								break;
							}
						}

						if (!addAssemblyNode)
						{
							var node = new TreeNode()
							{
								Tag = assembly,
								Name = assembly.GetName().FullName,
								Text = assembly.GetName().Name,
							};
							this.treeFolders.Nodes.Add(node);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Lists the embedded images under "&lt;Name&gt;.Resources." for the selected assembly.
		/// Each item's text is the remainder of the resource name, and its Tag is
		/// "resource.wx/&lt;Name&gt;/&lt;remainder&gt;". The form is disabled and the wait cursor
		/// shown, and DoEvents is called after each item so progress stays visible. files.Tag is
		/// set to the cache key so that FilterFileList can search these items.
		/// </summary>
		private void LoadFiles(Assembly assembly)
		{
			if (assembly == null)
				return;

			this.files.BeginUpdate();
			this.files.Items.Clear();
			this.files.EndUpdate();

			this.Enabled = false;
			Application.UseWaitCursor = true;
			Application.DoEvents();

			this.files.BeginUpdate();

			try
			{
				var assemblyName = assembly.GetName();
				ListViewItem[] cachedItems = null;

				var key = assemblyName.FullName;
				this.files.Tag = key;
				// On a cache hit, the cached image lists are swapped into the ListView along with
				// the items. The early return still runs the finally block, which re-enables the
				// form and shows the count.
				if (CachedItems.TryGetValue(key, out cachedItems) && CachedItemsTimestamp[key] >= File.GetLastWriteTime(assembly.Location))
				{
					// load the cached items.
					if (cachedItems.Length > 0)
					{
						files.LargeImageList = CachedLargeImageLists[key];
						files.SmallImageList = CachedSmallImageLists[key];
						files.Items.AddRange(cachedItems);
					}
					return;
				}


				int count = 0;
				var resources = assembly.GetManifestResourceNames().Where(o => ImageSourceEditorUI.IMAGE_TYPES.Contains(System.IO.Path.GetExtension(o)));
				var resourcePath = assembly.GetName().Name + ".Resources.";

				var items = new List<ListViewItem>();

				this.files.LargeImageList = new ImageList() { ImageSize = new Size(32, 32) };
				this.files.SmallImageList = new ImageList() { ImageSize = new Size(16, 16) };

				this.progressBar.Value = 0;
				// The maximum counts every image-typed resource, while the value grows only for
				// those under the Resources prefix, so the bar can end short of full.
				this.progressBar.Maximum = resources.Count();
				this.progressBar.Visible = true;

				foreach (var name in resources)
				{
					if (name.StartsWith(resourcePath))
					{
						var text = name.Substring(resourcePath.Length);
						var item = new ListViewItem(text)
						{
							Tag = $"resource.wx/{assemblyName.Name}/{text}"
						};

						this.SetItemImage(item, assembly, name, this.files.SmallImageList);
						this.SetItemImage(item, assembly, name, this.files.LargeImageList);
						items.Add(item);
						this.files.Items.Add(item);

						progressBar.Value++;
						ShowFileCount(++count);

						Application.DoEvents();
					}
				}

				// update the cache.
				CachedItems[key] = items.ToArray();
				CachedSmallImageLists[key] = this.files.SmallImageList;
				CachedLargeImageLists[key] = this.files.LargeImageList;
				CachedItemsTimestamp[key] = File.GetLastWriteTime(assembly.Location);
			}
			finally
			{
				this.Enabled = true;
				this.files.EndUpdate();
				progressBar.Value = 0;
				this.progressBar.Visible = false;
				Application.UseWaitCursor = false;
				Application.DoEvents();
				ShowFileCount(this.files.Items.Count);
			}
		}

		/// <summary>
		/// Lists the image files directly inside one folder, after a leading "none" item whose Tag
		/// is an empty string. Each item's Tag is the path with the project path prefix removed.
		/// For example, with project path "C:\App" the file "C:\App\img\a.png" gets the Tag
		/// "\img\a.png". Errors on a single file skip only that file.
		/// </summary>
		private void LoadFiles(string path)
		{
			if (path == null)
				return;

			this.files.BeginUpdate();
			this.files.Items.Clear();
			this.files.EndUpdate();

			this.fileImageListSmall.Images.Clear();
			this.fileImageListLarge.Images.Clear();

			this.files.SmallImageList = this.fileImageListSmall;
			this.files.LargeImageList = this.fileImageListLarge;


			var noneItem = new ListViewItem(SR.GetString("toStringNone"))
			{
				ImageIndex = -1,
				Tag = string.Empty
			};
			noneItem.SubItems.Add(string.Empty);
			noneItem.SubItems.Add(string.Empty);
			noneItem.SubItems.Add(string.Empty);
			this.files.Items.Add(noneItem);

			var projectPath = WisejConfiguration.ProjectPath;

			var fromFiles = Directory.EnumerateFiles(path, "*.*", SearchOption.TopDirectoryOnly);

			this.files.BeginUpdate();

			try
			{
				var key = "$files";
				files.Tag = key;

				ListViewItem[] cachedItems = null;
				foreach (var file in fromFiles)
				{
					// read the image files.
					try
					{
						var name = Path.GetFileName(file);
						if (!IMAGE_TYPE_ARRAY.Contains(Path.GetExtension(name), StringComparer.OrdinalIgnoreCase))
							continue;

						var folderInfo = new FileInfo(file);
						if (folderInfo.Attributes.HasFlag(FileAttributes.Hidden) || folderInfo.Attributes.HasFlag(FileAttributes.System))
							continue;

						var item = new ListViewItem(name)
						{
							Tag = file.Substring(projectPath.Length)
						};
						this.SetItemImage(item, file, fileImageListSmall);
						this.SetItemImage(item, file, fileImageListLarge);
						this.files.Items.Add(item);
					}
					catch
					{
					}
				}

				// The snapshot includes the "none" item and is stored under "$files", which is the
				// source used by the search filter.
				cachedItems = new ListViewItem[files.Items.Count];
				files.Items.CopyTo(cachedItems, 0);

				CachedItems[key] = cachedItems;
			}
			finally
			{
				this.files.EndUpdate();
				ShowFileCount(this.files.Items.Count);
			}
		}

		private void ShowFileCount(int count)
		{
			this.labelFileCount.Text = string.Format(this.FileCountText, count);
			this.labelFileCount.Visible = true;
		}

		/// <summary>
		/// Images are keyed by file name, and a key already present is reused instead of reloading.
		/// SVGs are rendered at 32x32 and non-SVGs are copied into a new Bitmap so the source file
		/// can be released. Any failure leaves the item without an image.
		/// </summary>
		private void SetItemImage(ListViewItem item, string file, ImageList imageList)
		{
			try
			{
				var name = Path.GetFileName(file);
				if (imageList.Images.ContainsKey(name) == false)
				{
					if (Path.GetExtension(file) == ".svg")
					{
						imageList.Images.Add(name, SvgRenderer.Render(File.ReadAllText(file), new Size(32, 32), null));
					}
					else
					{
						using (var img = Image.FromFile(file))
						{
							imageList.Images.Add(name, new Bitmap(img));
						}
					}
				}
				item.ImageKey = name;
			}
			catch
			{ }
		}

		/// <summary>
		/// Same pattern as the file overload, but keyed by the full manifest resource name and
		/// reading from the resource stream.
		/// </summary>
		private void SetItemImage(ListViewItem item, Assembly assembly, string name, ImageList imageList)
		{
			try
			{
				var key = name;
				if (imageList.Images.ContainsKey(key) == false)
				{
					if (Path.GetExtension(name)==".svg")
					{
						using (var sr = new StreamReader(assembly.GetManifestResourceStream(name)))
						{
							var image = SvgRenderer.Render(sr.ReadToEnd(), new Size(32, 32), null);
							imageList.Images.Add(key, image);
						}
					}
					else
					{
						using (var resource = assembly.GetManifestResourceStream(name))
						{
							var img = Image.FromStream(resource);
							imageList.Images.Add(key, new Bitmap(img));
						}
					}
				}
				item.ImageKey = key;
			}
			catch
			{ }
		}

		/// <summary>
		/// Has no error handling. If the theme returns no image, the key is still assigned and the
		/// item simply shows no icon.
		/// </summary>
		private void SetItemImage(ListViewItem item, string key, ClientTheme theme, ImageList imageList)
		{
			if (imageList.Images.ContainsKey(key) == false)
			{
				var img = ClientThemeReader.GetThemeImage(theme, key);
				if (img != null)
				{
					imageList.Images.Add(key, new Bitmap(img));
				}
			}
			item.ImageKey = key;
		}

		private void treeFolders_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Programmatic selection, such as setting SelectedNode in LoadEditValue, raises
			// AfterSelect with TreeViewAction.Unknown. Ignoring that case avoids loading the files
			// a second time.
			if (e.Node == null || e.Action == TreeViewAction.Unknown)
				return;

			LoadFiles(e.Node.Tag as string);
			LoadFiles(e.Node.Tag as Assembly);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// save the selected value.
			SaveEditValue();

			// clear the files filter in the cache.
			ImageSourceEditorUI.CachedItems["$files"] = null;
		}

		/// <summary>
		/// The preview is updated before the button state because UpdateColorButtonsState reads the
		/// Tag of the new preview image.
		/// </summary>
		private void fileImages_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateImagePreview();
			UpdateColorButtonsState();
		}

		private void themeImages_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateImagePreview();
			UpdateColorButtonsState();
		}

		private void textURL_Leave(object sender, EventArgs e)
		{
			UpdateWebImagePreview(this.textURL.Text.Trim());
		}

		private void refreshButton_Click(object sender, EventArgs e)
		{
			UpdateWebImagePreview(this.textURL.Text.Trim());
		}

		/// <summary>
		/// Only absolute URIs are previewed, and anything else clears the preview. The translated
		/// image is disposed after PreviewImage has made its own copy.
		/// </summary>
		private void UpdateWebImagePreview(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
			{
				using (var image = ClientThemeReader.TranslateImage(uri.ToString(), null, null))
				{
					PreviewImage(this.webImagePreview, image);
				}
			}
			else
			{
				PreviewImage(this.webImagePreview, null);
			}
		}

		/// <summary>
		/// Previews only the first selected item of the active tab, tinted with ImageColor when it
		/// is set. For an assembly resource, the "resource.wx/" prefix is removed:
		/// "resource.wx/Lib/a.png" has index 0, plus 11, plus 1, giving "Lib/a.png". The result is
		/// then resolved to a file. Having no selection, or any exception, falls through to
		/// clearing the preview.
		/// </summary>
		private void UpdateImagePreview()
		{
			var color = ToHtmlColor(this.ImageColor);

			switch (this.tabControl.SelectedIndex)
			{
				case 0:
					try
					{
						foreach (ListViewItem fileItem in this.files.SelectedItems)
						{
							var path = fileItem.Tag as string;

							if (string.IsNullOrEmpty(path) == false)
							{
								// process resource files embedded in assemblies.
								var resourceIndex = path.IndexOf("resource.wx/");
								if (resourceIndex > -1)
								{
									path = path.Substring(resourceIndex + "resource.wx".Length + 1);
								}

								string file = ResourceManager.GetFileResourcePath(path);
								if (file != null)
								{
									if (System.IO.Path.GetExtension(file) == ".svg")
									{
										PreviewImage(
											this.fileImagePreview,
											SvgRenderer.Render(File.ReadAllText(file), this.fileImagePreview.Size, color));
									}
									else
									{
										using (var image = Image.FromFile(file))
										{
											PreviewImage(this.fileImagePreview, image);
										}
									}
								}
							}
							return;
						}
					}
					catch { }
					PreviewImage(this.fileImagePreview, null);
					break;

				case 1:
					foreach (ListViewItem themeImageItem in this.themeImages.SelectedItems)
					{
						var image = ClientThemeReader.GetThemeImage(CurrentTheme, themeImageItem.ImageKey, color);
						PreviewImage(this.themeImagePreview, image);
						break;
					}
					break;
			}
		}

		private void UpdateColorButtonsState()
		{
			var imageInfo = "";

			switch (this.tabControl.SelectedIndex)
			{
				case 0:
					// The Tag of the preview image carries the image kind, and only the value
					// "svg" enables the tint buttons.
					imageInfo = this.fileImagePreview.Image?.Tag as string;
					break;
				case 1:
					imageInfo = this.themeImagePreview.Image?.Tag as string;
					break;
			}

			var isSvgImage = imageInfo == "svg";

			this.buttonClearColor.Enabled = this.buttonClearColor2.Enabled = this.buttonSetColor2.Enabled = this.buttonSetColor.Enabled = isSvgImage;

			// Reset the selected color because the current image is not an SVG image.
			if (!isSvgImage && !string.IsNullOrEmpty(imageInfo))
			{
				this.ImageColor = null;
			}

		}


		/// <summary>
		/// Shows a copy of the image and keeps its Tag, so callers may dispose the original right
		/// away. An image larger than the box in either dimension is zoomed to fit; for example, a
		/// 64x20 image in a 48x48 box is zoomed, while smaller images are centered at their natural
		/// size.
		/// </summary>
		private void PreviewImage(PictureBox previewControl, Image image)
		{
			if (image == null)
			{
				previewControl.Image = null;
				return;
			}

			previewControl.Image = new Bitmap(image);
			previewControl.Image.Tag = image.Tag;
			previewControl.BackColor = Color.LightGray;

			if (image.Width > previewControl.Width || image.Height > previewControl.Height)
			{
				previewControl.SizeMode = PictureBoxSizeMode.Zoom;
			}
			else
			{
				previewControl.SizeMode = PictureBoxSizeMode.CenterImage;
			}
		}

		private void themeImages_DoubleClick(object sender, EventArgs e)
		{
			if (themeImages.SelectedItems.Count > 0)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void files_DoubleClick(object sender, EventArgs e)
		{
			if (files.SelectedItems.Count > 0)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}

		}

		private void buttonMaximizeFiles_Click(object sender, EventArgs e)
		{
			// Setting the first column to width 0 hides the folder tree, and the file list column
			// takes the width instead; the restore button puts back 30 and 45.
			this.tableLayoutPanel1.ColumnStyles[0].Width = 0;
			this.tableLayoutPanel1.ColumnStyles[1].Width = 75;
		}

		private void buttonRestoreFiles_Click(object sender, EventArgs e)
		{
			this.tableLayoutPanel1.ColumnStyles[0].Width = 30;
			this.tableLayoutPanel1.ColumnStyles[1].Width = 45;
		}

		private void buttonZoomIn_Click(object sender, EventArgs e)
		{
			// Zoom in and zoom out switch both lists between Tile and List view together and
			// toggle the buttons on both tabs so that only the opposite action is enabled.
			this.buttonZoomIn.Enabled = false;
			this.buttonZoomIn2.Enabled = false;
			this.buttonZoomOut.Enabled = true;
			this.buttonZoomOut2.Enabled = true;
			this.files.View = View.Tile;
			this.themeImages.View = View.Tile;
		}

		private void buttonZoomOut_Click(object sender, EventArgs e)
		{
			this.buttonZoomIn.Enabled = true;
			this.buttonZoomIn2.Enabled = true;
			this.buttonZoomOut.Enabled = false;
			this.buttonZoomOut2.Enabled = false;
			this.files.View = View.List;
			this.themeImages.View = View.List;
		}

		private void textBoxSearch_TextChanged(object sender, EventArgs e)
		{
			// Restarting the timer on every keystroke delays filtering until typing pauses for the
			// timer interval.
			this.timerSearch.Stop();
			this.timerSearch.Start();

			this.buttonClearSearch.Enabled = this.textBoxSearch.Text != "";
		}

		private void timerSearch_Tick(object sender, EventArgs e)
		{
			this.timerSearch.Stop();
			this.FilterFileList(this.textBoxSearch.Text);
		}

		/// <summary>
		/// Rebuilds the file list from the cache entry named by files.Tag. An empty text restores
		/// every cached item; otherwise it keeps items whose text contains the search text,
		/// ignoring case. With no Tag or no cache entry, the list is left as it is.
		/// </summary>
		private void FilterFileList(string text)
		{
			ListViewItem[] cachedItems = null;

			if (files.Tag == null)
				return;

			var key = (string)files.Tag;

			if (CachedItems.TryGetValue(key, out cachedItems))
			{
				this.files.BeginUpdate();
				this.files.Items.Clear();

				try
				{
					if (text == "")
					{
						files.Items.AddRange(cachedItems);
					}
					else
					{
						files.Items.AddRange(cachedItems.Where(o => o.Text.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) > -1).ToArray());
					}
				}
				finally
				{
					this.files.EndUpdate();
				}
			}
		}

		private void buttonClearSearch_Click(object sender, EventArgs e)
		{
			this.textBoxSearch.Text = "";
		}

		private void buttonClearColor_Click(object sender, EventArgs e)
		{
			this.ImageColor = null;
			this.UpdateImagePreview();
		}

		private void buttonSetColor_Click(object sender, EventArgs e)
		{
			using (var colorEditor = new ColorEditorUI())
			{
				colorEditor.SelectedColor = ParseColor(this.ImageColor);

				if (colorEditor.ShowDialog(this) == DialogResult.OK)
				{
					this.ImageColor = SerializeColor(colorEditor.SelectedColor);
					this.UpdateImagePreview();
				}
			}
		}

		/// <summary>
		/// Resolves the name through ParseColor and formats it as #RRGGBB with alpha dropped, so
		/// R=255, G=0, B=128 gives "#FF0080". An empty color returns null, meaning no tint.
		/// </summary>
		private string ToHtmlColor(string name)
		{
			var color = ParseColor(name);

			if (color.IsEmpty)
				return null;

			return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
		}

		/// <summary>
		/// Tries, in order, a theme color name, an HTML color, and a named color. A null or empty
		/// name yields Color.Empty.
		/// </summary>
		private Color ParseColor(string name)
		{
			var color = Color.Empty;

			if (string.IsNullOrEmpty(name) == false)
			{
				color = ClientThemeReader.GetThemeColor(CurrentTheme, name);
				if (color.IsEmpty)
				{
					try
					{
						color = ColorTranslator.FromHtml(name);
					}
					catch { }
				}
				if (color.IsEmpty)
					color = Color.FromName(name);
			}

			return color;
		}

		/// <summary>
		/// Theme colors are stored by name without their first character, system and named colors
		/// by name, and all others as HTML text. An empty color returns null.
		/// </summary>
		private string SerializeColor(Color color)
		{
			if (color.IsEmpty == false)
			{
				if (ClientThemeReader.IsThemeColor(color))
				{
					return color.Name.Substring(1);
				}
				else if (color.IsSystemColor || color.IsNamedColor)
				{
					return color.Name;
				}
				else
				{
					return ColorTranslator.ToHtml(color);
				}
			}
			return null;
		}
	}
}
