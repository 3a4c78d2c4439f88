/*
 * Runs the main theme editor window. A theme file is loaded from the command line, the open dialog
 * or the recent-files menu into the shared static CurrentTheme. Its structure is shown in
 * themeTree and the values of the selected node in themeTreeProperties, where the user adds,
 * deletes, renames and reorders elements, styles and properties. Each edit writes straight into
 * the theme's dynamic objects and sets Modified. When live update is on, each edit also raises the
 * static ThemeModified event; switching themes raises ThemeChanged instead. Saving serializes the
 * theme to its file path, and window bounds and a recent-file list persist in the registry and a
 * shared text file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Design;
using System.Globalization;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using Wisej.ThemeBuilder.Controls;
using Wisej.ThemeBuilder.Editors;
using Wisej.ThemeBuilder.Preview;
using System.Reflection;
using Wisej.License;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Main editor form; the static members let other windows reach the edited theme and the
	/// preview browser without holding a reference to the form.
	/// </summary>
	internal class ThemeBuilder : Form
	{
		public ThemeBuilder()
		{
			InitializeComponent();
		}

		#region Externals

		/// <summary>
		/// Theme being edited; it may be a mixin, in which case _baseTheme supplies the theme it is
		/// layered on.
		/// </summary>
		private static ClientTheme _theme;
		/// <summary>
		/// Most recent non-mixin theme assigned to CurrentTheme, or a theme picked from the list
		/// while a mixin is being edited.
		/// </summary>
		private static ClientTheme _baseTheme;

		/// <summary>
		/// Assigning the same instance is a no-op and raises no event; a different instance
		/// replaces _theme and raises ThemeChanged. The value must not be null, because IsMixin is
		/// read on it.
		/// </summary>
		internal static ClientTheme CurrentTheme
		{
			get
			{
				return _theme;
			}
			set
			{
				if (_theme != value)
				{
					_theme = value;

					if (!value.IsMixin)
						_baseTheme = value;

					FireThemeChanged();
				}
			}
		}

		/// <summary>
		/// Falls back to ThemeUtils.DefaultTheme and keeps it when no non-mixin theme has been
		/// assigned yet, for example when a mixin is opened first.
		/// </summary>
		internal static ClientTheme BaseTheme
		{
			get
			{
				if (_baseTheme == null)
					_baseTheme = ThemeUtils.DefaultTheme;
				return _baseTheme;
			}
		}

		private bool _modified;

		/// <summary>
		/// Each change refreshes the toolbar, so Save is enabled only while there are unsaved
		/// edits.
		/// </summary>
		public bool Modified
		{
			get
			{
				return _modified;
			}
			set
			{
				if (_modified != value)
				{
					_modified = value;
					UpdateButtons();
				}
			}
		}

		public bool IsRightToLeft
		{
			get { return rightToLeft.Checked; }
		}

		public bool IsLiveUpdate
		{
			get { return liveUpdate.Checked; }
		}


		/// <summary>
		/// These events are static and pass the current theme, not the form, as the sender.
		/// </summary>
		internal static event EventHandler ThemeChanged;
		internal static event EventHandler ThemeModified;
		internal static event TreeViewEventHandler ThemeTreeNodeSelected;


		internal static void FireThemeChanged()
		{
			ThemeChanged?.Invoke(_theme, EventArgs.Empty);
		}

		internal static void FireThemeModified()
		{
			ThemeModified?.Invoke(_theme, EventArgs.Empty);
		}

		internal static void FireThemeTreeNodeSelected(TreeViewEventArgs e)
		{
			ThemeTreeNodeSelected?.Invoke(_theme, e);
		}

		/// <summary>
		/// Moves the preview browser out of the tab control into a new PreviewWindow; returns at
		/// once if it is already hosted by a form. The form is found by the name "ThemeBuilder" set
		/// in InitializeComponent, and its tab page is detached so that it is hidden while the
		/// browser floats.
		/// </summary>
		internal static void FloatPreview(PreviewBrowser previewBrowser)
		{
			if (previewBrowser.Parent is Form)
				return;

			var builder = (ThemeBuilder)Application.OpenForms["ThemeBuilder"];
			builder.tabBrowser.Parent = null;

			var window = new Preview.PreviewWindow();
			previewBrowser.Attach(window);
			window.Show();
		}

		/// <summary>
		/// Reverses FloatPreview: the tab page is put back into the tab control and the browser is
		/// reattached to it. The floating window is captured before Attach changes the browser's
		/// Parent, then disposed, and the browser tab is selected.
		/// </summary>
		internal static void DockPreview(PreviewBrowser previewBrowser)
		{
			if (previewBrowser.Parent is TabPage)
				return;

			var builder = (ThemeBuilder)Application.OpenForms["ThemeBuilder"];
			builder.tabBrowser.Parent = builder.tabControl;

			var window = previewBrowser.Parent;
			previewBrowser.Attach(builder.tabBrowser);

			window.Dispose();
			builder.tabControl.SelectedTab = builder.tabBrowser;
		}


		/// <summary>
		/// Rebuilds the tree from the theme data and refreshes the grid; ThemeModified is raised
		/// only while live update is on.
		/// </summary>
		public void UpdateTheme()
		{
			themeTree.UpdateTheme();
			themeTreeProperties.Refresh();

			if (IsLiveUpdate)
				ThemeBuilder.FireThemeModified();
		}

		#endregion

		#region Events

		/// <summary>
		/// Folder used by the open dialog and as the location of new themes; it starts at the theme
		/// folder and follows the folder of the last opened file.
		/// </summary>
		private string initialOpenFolder;

		/// <summary>
		/// The theme is loaded here, before the Load event, so that LoadThemeList in
		/// ThemeBuilder_Load sees it. When the startup theme is a mixin, _baseTheme is still unset,
		/// so BaseTheme yields the default theme, which is listed and selected.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			if (!DesignMode)
			{
				ThemeUtils.SetCaptionColor(Handle);

				this.initialOpenFolder = ThemeUtils.EnsureThemeFolder();
				CurrentTheme = LoadStartupTheme() ?? ThemeUtils.DefaultTheme;
				if (CurrentTheme.IsMixin)
					AddThemeItemToList(BaseTheme, true);

				Application.DoEvents();
			}
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// Uses the first command-line argument after the program path as a theme file. A missing
		/// file or any read or parse error returns null, and the caller falls back to the default
		/// theme.
		/// </summary>
		ClientTheme LoadStartupTheme()
		{
			ClientTheme theme = null;

			try
			{
				var args = Environment.GetCommandLineArgs();
				if (args != null && args.Length > 1)
				{
					var file = args[1];
					if (File.Exists(file))
						theme = LoadThemeFromFile(file);
				}
			}
			catch { }

			return theme;
		}

		#region ThemeBuilder

		/// <summary>
		/// Order matters: the list is filled from CurrentTheme before the buttons and status text
		/// read it, and ThemeChanged is raised once everything is initialized. Bounds are restored
		/// last, so they override the designer size.
		/// </summary>
		private void ThemeBuilder_Load(object sender, EventArgs e)
		{
			LoadThemeList();
			UpdateButtons();
			UpdateThemeInfo();
			FireThemeChanged();
			LoadRecentFileItems();

			// Init Svg converter.
			ClientThemeReader.SvgRenderer = SvgRenderer.Render;

			// version.Text comes from resources as a format string whose {0} receives the assembly
			// file version.
			version.Text = string.Format(version.Text, GetFileVersion());

			RestoreUserBounds();
		}

		/// <summary>
		/// Checks the license once the window is visible, showing the registration dialog only when
		/// no valid license is found.
		/// </summary>
		private void ThemeBuilder_Shown(object sender, EventArgs e)
		{
			CheckDeveloperLicense(false);
		}

		/// <summary>
		/// Base handlers run first; bounds are saved only if none of the Closing handlers cancelled
		/// the close.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if (!e.Cancel)
				SaveUserBounds();
		}

		#endregion

		#region Bounds

		/// <summary>
		/// Per-user key created on first access and cached for the rest of the process; dialog
		/// subkeys hang below it.
		/// </summary>
		static RegistryKey _appRegistryKey;
		static RegistryKey AppRegistryKey
		{
			get
			{
				if (_appRegistryKey == null)
					_appRegistryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TalleLia\\Wisej\\ThemeBuilder");
				return _appRegistryKey;
			}
		}


		/// <summary>
		/// Reads size, location and window state as invariant-culture strings. A size of 100 or
		/// less in either dimension, or a coordinate at or below -10000, is discarded as if
		/// missing. A missing size or location centers the window; otherwise the rectangle is
		/// applied only when some screen fully contains it, for example 800x600 at (50,40) on a
		/// 1920x1080 screen. Window state is applied either way, and any parse error also centers
		/// the window.
		/// </summary>
		void RestoreUserBounds()
		{
			try
			{
				var size = (string)AppRegistryKey.GetValue("size");
				var location = (string)AppRegistryKey.GetValue("location");
				var state = (string)AppRegistryKey.GetValue("windowState");

				var bounds = Bounds;
				if (size != null)
				{
					var sizeValue = (Size)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Size)).ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, size);
					if (sizeValue.Width > 100 && sizeValue.Height > 100)
						bounds.Size = sizeValue;
					else
						size = null;
				}

				if (location != null)
				{
					var locationValue = (Point)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point)).ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, location);
					if (locationValue.X > -10000 && locationValue.Y > -10000)
						bounds.Location = locationValue;
					else
						location = null;
				}

				if (state != null)
				{
					var stateValue = (FormWindowState)System.ComponentModel.TypeDescriptor.GetConverter(typeof(FormWindowState)).ConvertFromString(null, CultureInfo.InvariantCulture, state);
					WindowState = stateValue;
				}

				if (size == null || location == null)
				{
					CenterToScreen();
				}
				else
				{
					foreach (Screen screen in Screen.AllScreens)
					{
						if (screen.Bounds.Contains(bounds))
						{
							Bounds = bounds;
							break;
						}
					}
				}
			}
			catch
			{
				CenterToScreen();
			}
		}

		void SaveUserBounds()
		{
			try
			{
				// While maximized or minimized, RestoreBounds holds the normal-state rectangle, so
				// the next launch restores that size instead of the maximized one.
				Rectangle bounds = (WindowState == FormWindowState.Normal) ? Bounds : RestoreBounds;
				if (bounds.Size.IsEmpty == false)
				{
					var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Size));
					AppRegistryKey.SetValue("size", typeConverter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, bounds.Size), RegistryValueKind.String);
				}
				// A location with either coordinate at or below -10000 is not written, so the
				// value stored earlier stays.
				if (bounds.Location.X > -10000 && bounds.Location.Y > -10000)
				{
					var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point));
					AppRegistryKey.SetValue("location", typeConverter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, bounds.Location), RegistryValueKind.String);
				}

				var windowState = System.ComponentModel.TypeDescriptor.GetConverter(typeof(FormWindowState));
				AppRegistryKey.SetValue("windowState", windowState.ConvertToString(WindowState), RegistryValueKind.String);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Stores a dialog's size and location under a subkey named after dialog.Name; registry
		/// errors are ignored.
		/// </summary>
		public static void SaveDialogBounds(Form dialog)
		{
			try
			{
				var dialogRegistryKey = GetDialogRegistryKey(dialog);

				var bounds = dialog.Bounds;
				var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Size));
				dialogRegistryKey.SetValue("size", typeConverter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, bounds.Size), RegistryValueKind.String);

				typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point));
				dialogRegistryKey.SetValue("location", typeConverter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, bounds.Location), RegistryValueKind.String);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Unlike the main window, no size or location limits are checked. The stored rectangle is
		/// applied only when a single screen contains all of it, and any error leaves the dialog
		/// where it is.
		/// </summary>
		public static void RestoreDialogBounds(Form dialog)
		{
			try
			{
				var dialogRegistryKey = GetDialogRegistryKey(dialog);
				var size = (string)dialogRegistryKey.GetValue("size");
				var location = (string)dialogRegistryKey.GetValue("location");

				var bounds = dialog.Bounds;
				if (size != null)
				{
					var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Size));
					bounds.Size = (Size)typeConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, size);
				}
				if (location != null)
				{
					var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Point));
					bounds.Location = (Point)typeConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, location);
				}

				foreach (Screen screen in Screen.AllScreens)
				{
					if (screen.Bounds.Contains(bounds))
					{
						dialog.Bounds = bounds;
						break;
					}
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Creates the subkey if it does not exist yet; dialogs that share a Name share stored
		/// bounds.
		/// </summary>
		static RegistryKey GetDialogRegistryKey(Form dialog)
		{
			return AppRegistryKey.CreateSubKey(dialog.Name);
		}

		#endregion

		#region ThemeList

		/// <summary>
		/// Lists every *.theme file in the current theme's folder except mixins and the current
		/// file. The try block wraps the whole loop, so one file that fails to load ends the scan
		/// for the files after it. A theme with no file path lists only itself.
		/// </summary>
		void LoadThemeList()
		{
			var filePath = CurrentTheme.FilePath;
			if (!string.IsNullOrEmpty(filePath))
			{
				try
				{
					var folder = Path.GetDirectoryName(filePath);
					var files = Directory.GetFiles(folder, "*.theme");
					foreach (var file in files)
					{
						if (!file.EndsWith(".mixin.theme") && file != CurrentTheme.FilePath)
						{
							var theme = LoadThemeFromFile(file);
							AddThemeItemToList(theme, false);
						}
					}
				}
				catch
				{
				}
			}

			// add the current theme.
			AddThemeItemToList(CurrentTheme, true);

			// attach the handler after initializing the list so that we skip the first event.
			toolStripThemesList.SelectedIndexChanged += toolStripThemesList_SelectedIndexChanged;
		}

		/// <summary>
		/// The chosen theme becomes current before its list entry is selected. The selection
		/// handler then assigns the same instance, which raises no second ThemeChanged.
		/// </summary>
		private void toolStripLoadTheme_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Title = Properties.Resources.Select_Theme_File;
				dialog.Filter = "Theme Files (*.theme)|*.theme|Mixin Theme Files (*.mixin.theme)|*.mixin.theme|All Files (*.*)|*.*";
				dialog.FilterIndex = 0;
				dialog.InitialDirectory = initialOpenFolder;
				dialog.RestoreDirectory = false;
				dialog.CheckFileExists = true;

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// Remembered so the next open dialog starts in the folder just used.
					this.initialOpenFolder = Path.GetDirectoryName(dialog.FileName);

					// load the theme.
					try
					{
						var filePath = dialog.FileName;
						var theme = LoadThemeFromFile(filePath);
						CurrentTheme = theme;
						AddThemeItemToList(theme, true);
						UpdateButtons();
						UpdateThemeInfo();
						AddThemeFileToRecent(filePath);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		/// Recent-file items carry the full path as their text; a path that no longer exists
		/// removes its item from the menu.
		/// </summary>
		private void toolStripLoadTheme_ItemClick(object sender, ToolStripItemClickedEventArgs e)
		{
			var filePath = e.ClickedItem.Text;
			if (File.Exists(filePath))
			{
				try
				{
					var theme = LoadThemeFromFile(filePath);
					CurrentTheme = theme;
					AddThemeItemToList(theme, true);
					UpdateButtons();
					UpdateThemeInfo();
					AddThemeFileToRecent(filePath);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
				e.ClickedItem.Dispose();
		}

		/// <summary>
		/// Moves the path to the top of the list, writes the list back with CRLF separators and
		/// rebuilds the drop-down. Remove drops only the first copy of the path.
		/// </summary>
		void AddThemeFileToRecent(string filePath)
		{
			var files = LoadRecentFiles();
			files.Remove(filePath);
			files.Insert(0, filePath);
			File.WriteAllText(GetRecentThemeFilesPath(), string.Join("\r\n", files));

			LoadRecentFileItems();
		}

		void LoadRecentFileItems()
		{
			loadTheme.DropDownItems.Clear();
			foreach (var file in LoadRecentFiles())
				loadTheme.DropDownItems.Add(file, Properties.Resources.stylesheet);
		}

		/// <summary>
		/// Splits on LF and trims the CR left over from the CRLF separator. Lines naming missing
		/// files are skipped, and at most 15 existing paths are returned; for example, 20 lines
		/// with 3 missing files give the first 15 of the 17 that exist.
		/// </summary>
		List<string> LoadRecentFiles()
		{
			var files = new List<string>();

			var recentFiles = GetRecentThemeFilesPath();
			if (File.Exists(recentFiles))
			{
				foreach (var file in File.ReadAllText(recentFiles).Split('\n'))
				{
					var filePath = file.Trim();
					if (File.Exists(filePath))
					{
						files.Add(filePath);
						if (files.Count == 15)
							break;
					}
				}
			}

			return files;
		}

		/// <summary>
		/// The theme is named after the file name without its last extension, so "Blue.mixin.theme"
		/// becomes "Blue.mixin". Read and parse errors propagate to the caller.
		/// </summary>
		static ClientTheme LoadThemeFromFile(string filePath)
		{
			ClientTheme theme = null;
			using (var reader = new StreamReader(filePath))
			{
				var content = reader.ReadToEnd();
				theme = new ClientTheme(Path.GetFileNameWithoutExtension(filePath), content);
				theme.FilePath = filePath;
			}

			return theme;
		}

		/// <summary>
		/// The list lives in the machine-wide CommonApplicationData folder, so it is shared by
		/// every user of the machine.
		/// </summary>
		string GetRecentThemeFilesPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Wisej.ThemeBuilder.RecentFiles.txt");
		}

		#endregion

		/// <summary>
		/// Mixins are never listed, and null is returned for them. Entries are matched by theme
		/// name, so reloading a theme with the same name only replaces the entry's Theme. Selecting
		/// an entry raises SelectedIndexChanged once LoadThemeList has attached the handler.
		/// </summary>
		ThemeEntry AddThemeItemToList(ClientTheme theme, bool select)
		{
			if (theme.IsMixin)
				return null;

			ThemeEntry entry = FindThemeItem(theme.Name);
			if (entry == null)
			{
				entry = new ThemeEntry
				{
					Theme = theme,
					Name = theme.Name
				};

				toolStripThemesList.Items.Add(entry);
			}
			else
				entry.Theme = theme;

			if (select)
				toolStripThemesList.SelectedItem = entry;
			return entry;
		}

		/// <summary>
		/// Linear search returning the first entry whose Name matches exactly, or null.
		/// </summary>
		ThemeEntry FindThemeItem(string name)
		{
			foreach (ThemeEntry item in toolStripThemesList.Items)
			{
				if (item.Name == name)
					return item;
			}
			return null;
		}

		/// <summary>
		/// While a mixin is edited, picking a theme only swaps the base it is previewed on and
		/// raises ThemeModified; otherwise the picked theme becomes the current theme. Exceptions,
		/// such as a cleared selection, are ignored.
		/// </summary>
		private void toolStripThemesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				var item = (ThemeEntry)toolStripThemesList.SelectedItem;
				var theme = item.Theme;

				if (CurrentTheme.IsMixin)
				{
					// don't change the theme, just the base theme.
					_baseTheme = item.Theme;
					ThemeBuilder.FireThemeModified();
				}
				else
				{
					CurrentTheme = item.Theme;
					UpdateButtons();
					UpdateThemeInfo();
				}
			}
			catch
			{
			}
		}

		#region TreeView

		/// <summary>
		/// Loads the selected node into the property grid, recomputes both button bars, then
		/// forwards the selection to ThemeTreeNodeSelected listeners.
		/// </summary>
		private void themeTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var node = (ThemeTreeNode)e.Node;
			themeTreeProperties.EditNode(node);
			UpdateTreeButtons();
			UpdatePropertyButtons();
			FireThemeTreeNodeSelected(e);
		}


		#endregion

		#region PropertyGrid

		/// <summary>
		/// Every grid edit marks the theme modified, but only rows backed by a
		/// ThemePropertyDescriptor raise ThemeModified.
		/// </summary>
		private void themeTreeProperties_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			Modified = true;
			if (!(themeTreeProperties.SelectedGridItem.PropertyDescriptor is Descriptors.ThemePropertyDescriptor))
				return;
			if (IsLiveUpdate)
				ThemeBuilder.FireThemeModified();
		}

		private void themeTreeProperties_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			UpdatePropertyButtons();
		}

		#endregion

		#region Save

		void UpdateThemeInfo()
		{
			var name = CurrentTheme.Name;
			var filePath = CurrentTheme.FilePath;
			themeInfo.Text = string.Format("Theme Name: {0}   File Path: {1}", name, filePath);
		}

		/// <summary>
		/// Save changes question returns Yes/No/Cancel.
		/// </summary>
		/// <returns></returns>
		DialogResult SaveChanges()
		{
			// Yes saves through the same path as the Save button, ignoring errors. None is
			// returned when nothing is modified, so callers go on; only Cancel makes them stop.
			if (this.Modified)
			{
				var result = MessageBox.Show("Save changes to theme \"" + CurrentTheme.Name + "\"?", "Save Theme", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				try
				{
					if (result == DialogResult.Yes)
						saveTheme_Click(null, EventArgs.Empty);
				}
				catch
				{
				}
				return result;
			}
			return DialogResult.None;
		}


		/// <summary>
		/// The theme name is first rederived from the file path, for example
		/// "C:\themes\Ocean.theme" gives "Ocean". The current theme is written as JSON with empty
		/// instances removed, and Modified is cleared only after the write succeeds. Errors are
		/// shown in a message box.
		/// </summary>
		void SaveTheme(ClientTheme theme)
		{
			try
			{
				var filePath = theme.FilePath;

				// ensure we have a good name, first of all.
				theme.FilePath = filePath;
				theme.Name = Path.GetFileNameWithoutExtension(filePath);

				var json = ThemeUtils.RemoveEmptyInstances(CurrentTheme);
				File.WriteAllText(filePath, json);

				Modified = false;
				UpdateThemeInfo();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Cancelling the dialog leaves the theme's path and the Modified flag unchanged.
		/// </summary>
		void SaveThemeAs(ClientTheme theme)
		{
			using (var dialog = new SaveFileDialog
			{
				Title = Properties.Resources.Choose_New_Theme_File,
				Filter = "Theme Files (*.theme)|*.theme|All Files (*.*)|*.*",
				FilterIndex = 0,
				RestoreDirectory = false,
				OverwritePrompt = true
			})
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					theme.FilePath = dialog.FileName;
					SaveTheme(theme);
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Save As is always enabled; Save only while Modified is true.
		/// </summary>
		void UpdateButtons()
		{
			var item = (ThemeEntry)toolStripThemesList.SelectedItem;
			this.saveThemeAs.Enabled = true;
			this.saveTheme.Enabled = this.Modified;
		}

		internal void ShowTab(int index)
		{
			tabControl.SelectedIndex = index;
		}

		/// <summary>
		/// Elements (appearance, state, component) can be added, deleted and renamed; collection
		/// nodes can only take new children; any other node or no selection disables all three.
		/// Components move left when their parent is a component, and right when the previous
		/// sibling is one. Up and down need an adjacent sibling of the same type, and a "Default"
		/// state always stays first: the state below it can't move up, and Default itself can't
		/// move down.
		/// </summary>
		void UpdateTreeButtons()
		{
			var node = (ThemeTreeNode)themeTree.SelectedNode;
			var type = GetPropertyType(node);

			var canAdd = false;
			var canDelete = false;
			var canRename = false;

			switch (type)
			{
				case ThemePropertyType.Appearance:
				case ThemePropertyType.State:
				case ThemePropertyType.Component:
					canAdd = true;
					canDelete = true;
					canRename = true;
					break;

				case ThemePropertyType.Images:
				case ThemePropertyType.Fonts:
				case ThemePropertyType.Colors:
				case ThemePropertyType.Appearances:
					canAdd = true;
					break;
			}

			add.Enabled = canAdd;
			delete.Enabled = canDelete;
			rename.Enabled = canRename;

			var canMoveUp = false;
			var canMoveDown = false;
			var canMoveLeft = false;
			var canMoveRight = false;

			switch (type)
			{
				case ThemePropertyType.Component:
					canMoveUp = (node.PrevNode != null);
					canMoveDown = (node.NextNode != null);
					canMoveLeft = (node.Parent.PropertyType == ThemePropertyType.Component);

					canMoveRight = canMoveUp && (((ThemeTreeNode)node.PrevNode).PropertyType == ThemePropertyType.Component);
					break;

				case ThemePropertyType.Appearance:
				case ThemePropertyType.State:
					canMoveUp = (node.PrevNode != null);
					canMoveDown = (node.NextNode != null);
					break;
			}

			if (canMoveUp)
			{
				var prev = (ThemeTreeNode)node.PrevNode;
				canMoveUp = (prev.PropertyType == node.PropertyType);

				// can't move Default to second place.
				if ((node.PropertyType == ThemePropertyType.State) && (prev.Text == "Default"))
					canMoveUp = false;
			}

			if (canMoveDown)
			{
				canMoveDown = (((ThemeTreeNode)node.NextNode).PropertyType == node.PropertyType);

				// can't move Default to second place.
				if ((node.PropertyType == ThemePropertyType.State) && (node.Text == "Default"))
					canMoveDown = false;
			}

			moveUp.Enabled = canMoveUp;
			moveDown.Enabled = canMoveDown;
			moveLeft.Enabled = canMoveLeft;
			moveRight.Enabled = canMoveRight;
		}

		/// <summary>
		/// Leaf rows and element rows allow both add and delete; collection rows allow only add.
		/// The row labelled "baseUrl" can never be deleted.
		/// </summary>
		void UpdatePropertyButtons()
		{
			var canAdd = false;
			var canDelete = false;

			var item = themeTreeProperties.SelectedGridItem;
			var type = GetPropertyType(item);
			switch (type)
			{
				case ThemePropertyType.Image:
				case ThemePropertyType.Font:
				case ThemePropertyType.Color:
				case ThemePropertyType.Component:
				case ThemePropertyType.State:
				case ThemePropertyType.Style:
				case ThemePropertyType.Property:
					canAdd = true;
					canDelete = true;
					break;


				case ThemePropertyType.Images:
				case ThemePropertyType.Fonts:
				case ThemePropertyType.Colors:
				case ThemePropertyType.Styles:
				case ThemePropertyType.Properties:
					canAdd = true;
					break;
			}

			if (canDelete && (item.Label == "baseUrl"))
				canDelete = false;

			addProperty.Enabled = canAdd;
			deleteProperty.Enabled = canDelete;
		}

		ThemePropertyType GetPropertyType(ThemeTreeNode node)
		{
			if (node == null)
				return ThemePropertyType.None;
			return node.PropertyType;
		}

		/// <summary>
		/// A ThemePropertyDescriptor's own type is used only when it does not belong to a property
		/// group. Otherwise a row whose value is a tree node takes the node's type, and anything
		/// else is None.
		/// </summary>
		ThemePropertyType GetPropertyType(GridItem item)
		{
			if (item == null)
				return ThemePropertyType.None;
			var d = item.PropertyDescriptor as Wisej.ThemeBuilder.Descriptors.ThemePropertyDescriptor;
			if (d != null && d.PropertyGroup == null)
				return d.Type;
			var value = item.Value as ThemeTreeNode;
			if (value != null)
				return value.PropertyType;
			return ThemePropertyType.None;
		}

		#region Files

		/// <summary>
		/// The new theme is placed in initialOpenFolder and becomes current. It is saved at once
		/// only when it could be listed, that is when it is not a mixin; a new mixin is written on
		/// the first explicit save.
		/// </summary>
		private void createNewTheme_Click(object sender, EventArgs e)
		{
			if (SaveChanges() == DialogResult.Cancel)
				return;

			// prompt user for theme name and optional mixin base theme.

			using (var dialog = new NewThemeDialog(toolStripThemesList.Items))
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return;

				var theme = new ClientTheme(
					Path.GetFileNameWithoutExtension(dialog.FileName),
					dialog.BaseTheme)
				{
					FilePath = Path.Combine(initialOpenFolder, dialog.FileName)
				};
				CurrentTheme = theme;

				if (AddThemeItemToList(theme, true) != null)
					SaveTheme(theme);
			}
		}

		/// <summary>
		/// If the editor tab is showing unsaved edits, its own SaveTheme must succeed first, or the
		/// theme save is abandoned. A theme without a file path goes through Save As.
		/// </summary>
		private void saveTheme_Click(object sender, EventArgs e)
		{
			// check if we need to save the designer first.
			if (this.tabControl.SelectedTab == this.tabEditor)
			{
				if (this.previewEditor.Modified && !this.previewEditor.SaveTheme())
					return;
			}

			var theme = CurrentTheme;
			if (string.IsNullOrEmpty(theme.FilePath))
			{
				SaveThemeAs(theme);
			}
			else
			{
				SaveTheme(theme);
			}
		}

		private void saveThemeAs_Click(object sender, EventArgs e)
		{
			SaveThemeAs(CurrentTheme);
		}

		#endregion

		#region Elements

		private void add_Click(object sender, EventArgs e)
		{
			var selectedNode = (ThemeTreeNode)themeTree.SelectedNode;
			var nodeType = GetPropertyType(selectedNode);
			if (nodeType == ThemePropertyType.None)
				return;

			using (var dialog = new NewElementDialog(nodeType))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					AddNewElement(selectedNode, dialog.ElementName, dialog.ElementType);
			}
		}

		/// <summary>
		/// Names are converted with ToSystemName, and duplicates are checked on the converted name.
		/// Images and colors start as an empty string and fonts as an empty object, and each opens
		/// its editor. States start with empty styles and properties, while appearances and
		/// components keep the typed name in text when it differs from the converted name. The tree
		/// is then rebuilt, the old selection is restored by index, and the new child is selected.
		/// </summary>
		void AddNewElement(ThemeTreeNode node, string name, ThemePropertyType type)
		{
			dynamic owner = FindElementOwner(node, type);
			if (owner != null)
			{
				var elementName = name;
				name = ThemeUtils.ToSystemName(name);
				if (owner[name] != null)
				{
					MessageBox.Show("The " + type.ToString().ToLower() + " \"" + elementName + "\" already exists.", "New Element", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				int focusIndex;
				switch (type)
				{
					case ThemePropertyType.Image:
					{
						owner[name] = "";
						EditIcon(owner, name);
						break;
					}

					case ThemePropertyType.Font:
					{
						owner[name] = new DynamicObject();
						EditFont(owner, name);
						break;
					}

					case ThemePropertyType.Color:
					{
						owner[name] = "";
						EditColor(owner, name);
						break;
					}

					case ThemePropertyType.State:
					{
						dynamic newValue = new DynamicObject();
						newValue.styles = new DynamicObject();
						newValue.properties = new DynamicObject();
						owner[name] = newValue;
					}
					break;

					case ThemePropertyType.Appearance:
					case ThemePropertyType.Component:
					{
						var newValue = new DynamicObject();
						owner[name] = newValue;
						if (name != elementName)
							owner[name].text = elementName;
					}
					break;
				}

				// refresh and select the new item.
				focusIndex = themeTree.SelectedNodeIndex;
				Modified = true;
				UpdateTheme();

				if (focusIndex > -1)
				{
					themeTree.SelectedNodeIndex = focusIndex;

					// select the new item.
					var selectedNode = themeTree.SelectedNode;
					if (selectedNode != null)
					{
						// An element of the same type as the selected node was added as its
						// sibling, so it is looked up among the parent's children; otherwise among
						// the selected node's children.
						TreeNode newNode = (type == node.PropertyType) ? selectedNode.Parent.Nodes[name] : selectedNode.Nodes[name];
						if (newNode != null)
							themeTree.SelectedNode = newNode;
						else
							themeTree.SelectedNode = selectedNode;
					}
				}
			}
		}

		/// <summary>
		/// If the dialog is cancelled the entry keeps the empty value set by AddNewElement.
		/// </summary>
		void EditIcon(dynamic container, string name)
		{
			using (var dialog = new Editors.ImageEditorUI(null))
			{
				dialog.SelectedImage = container[name];
				if (dialog.ShowDialog(this) == DialogResult.OK)
					container[name] = dialog.SelectedImage;
			}
		}

		void EditFont(dynamic container, string name)
		{
			using (var dialog = new Editors.FontEditorUI(null))
			{
				dialog.SelectedFont = container[name];
				if (dialog.ShowDialog(this) == DialogResult.OK)
					container[name] = dialog.SelectedFont;
			}
		}

		void EditColor(dynamic container, string name)
		{
			using (var dialog = new Editors.ColorEditorUI(null))
			{
				dialog.SelectedColor = container[name];
				if (dialog.ShowDialog(this) == DialogResult.OK)
					container[name] = dialog.SelectedColor;
			}
		}

		#endregion

		/// <summary>
		/// Adding an appearance or state while one of the same type is selected targets the parent,
		/// so the new element becomes a sibling. Components and states live under components and
		/// states sub-objects, which are created on demand; other elements are added directly on
		/// the node's property.
		/// </summary>
		object FindElementOwner(ThemeTreeNode node, ThemePropertyType elementType)
		{
			var nodeType = GetPropertyType(node);
			if (nodeType == ThemePropertyType.Appearance || nodeType == ThemePropertyType.State)
			{
				if (nodeType == elementType)
					node = node.Parent;
			}

			var owner = node.Property;
			switch (elementType)
			{
				case ThemePropertyType.Component:
					{
						if (owner.components == null)
							owner.components = new DynamicObject();

						owner = owner.components ?? null;
					}
					break;

				case ThemePropertyType.State:
					{
						if (owner.states == null)
							owner.states = new DynamicObject();

						owner = owner.states ?? null;
					}
					break;
			}
			return owner;
		}

		/// <summary>
		/// Components and states are removed from the parent's components or states object, and
		/// anything else from the parent's property itself. Then only the tree node is removed,
		/// without a rebuild.
		/// </summary>
		void delete_Click(object sender, EventArgs e)
		{
			var node = (ThemeTreeNode)themeTree.SelectedNode;
			if (MessageBox.Show("Delete " + node.PropertyType.ToString().ToLower() + " \"" + node.Text + "\"?",
				"Delete",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes)
			{
				var parent = node.Parent;

				switch (node.PropertyType)
				{
					case ThemePropertyType.Component:
						{
							parent.Property.components.Delete(node.Name);
						}
						break;

					case ThemePropertyType.State:
						{
							parent.Property.states.Delete(node.Name);
						}
						break;

					default:
						parent.Property.Delete(node.Name);
						break;
				}

				// remove the node.
				node.Remove();

				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		/// <summary>
		/// Image, font and color additions go through add_Click, which works on the selected tree
		/// node, not on the grid row. Other types open NewPropertyDialog and add a style or a
		/// property to the owner found from the selected row.
		/// </summary>
		private void addProperty_Click(object sender, EventArgs e)
		{
			themeTreeProperties.Focus();
			var item = themeTreeProperties.SelectedGridItem;
			var type = GetPropertyType(item);
			if (type == ThemePropertyType.None)
				return;

			switch (type)
			{
				case ThemePropertyType.Images:
				case ThemePropertyType.Image:
				case ThemePropertyType.Fonts:
				case ThemePropertyType.Font:
				case ThemePropertyType.Colors:
				case ThemePropertyType.Color:
					{
						add_Click(sender, e);
						return;
					}
			}

			using (var dialog = new NewPropertyDialog(type))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					if (dialog.PropertyType == ThemePropertyType.Style)
						AddNewStyle(item, dialog.PropertyName, dialog.PropertyValue);
					if (dialog.PropertyType == ThemePropertyType.Property)
						AddNewProperty(item, dialog.PropertyName, dialog.PropertyValue);
				}
			}
		}

		/// <summary>
		/// The typed text is converted using the style's definition from ThemeUtils.Styles, so
		/// grouped styles receive one value per group slot.
		/// </summary>
		void AddNewStyle(GridItem item, string name, string value)
		{
			dynamic owner = FindPropertyOwner(item, ThemePropertyType.Style);
			if (owner != null)
			{
				if (owner[name] != null)
				{
					MessageBox.Show("The style \"" + name + "\" already exists.", "New Style", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				owner[name] = TranslateValue(value, ThemeUtils.Styles[name]);

				Modified = true;
				themeTreeProperties.Refresh();
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		void AddNewProperty(GridItem item, string name, string value)
		{
			dynamic owner = FindPropertyOwner(item, ThemePropertyType.Property);
			if (owner != null)
			{
				if (owner[name] != null)
				{
					MessageBox.Show("The property \"" + name + "\" already exists.", "New Property", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				owner[name] = TranslateValue(value, ThemeUtils.Properties[name]);

				Modified = true;
				themeTreeProperties.Refresh();
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		/// <summary>
		/// The input is tried in order as a float (current culture), a boolean, a quoted string, a
		/// JSON object, then a bracketed list. "12" gives 12f, "\"abc\"" gives abc, and "[1, a,
		/// true]" gives {1f, " a", true}, with list items not trimmed. Unrecognized text is
		/// returned untrimmed, since result is captured before Trim. Blank input returns null
		/// before any grouping.
		/// </summary>
		object TranslateValue(string text, dynamic definition)
		{
			var result = (object)text;

			// use a simple heuristic to understand the value the user typed.
			text = text.Trim();
			if (string.IsNullOrEmpty(text))
				return null;

			// numeric values.
			var numericValue = 0f;
			if (float.TryParse(text, System.Globalization.NumberStyles.Float, null, out numericValue))
			{
				result = numericValue;
			}
			else
			{
				// boolean values.
				var boolValue = false;
				if (Boolean.TryParse(text, out boolValue))
				{
					result = boolValue;
				}
				// string values.
				else if ((text[0] == '"') && (text.Length > 1) && (text[text.Length - 1] == '"'))
				{
					result = text.Substring(1, text.Length - 2);
				}
				// JSON values.
				else if ((text[0] == '{') && (text.Length > 1) && (text[text.Length - 1] == '}'))
				{
					result = WisejSerializer.Parse(text);
				}
				// array values. We can't know the array type from here, so let's make this simple.
				else if ((text[0] == '[') && (text.Length > 1) && (text[text.Length - 1] == ']'))
				{
					text = text.Substring(1, text.Length - 2);
					var items = text.Split(',');

					var values = new List<object>();
					foreach (var item in items)
					{
						if (string.IsNullOrEmpty(item))
							continue;

						if (float.TryParse(item, System.Globalization.NumberStyles.Float, null, out numericValue))
						{
							values.Add(numericValue);
						}
						else if (Boolean.TryParse(item, out boolValue))
						{
							values.Add(boolValue);
						}
						else
						{
							values.Add(item);
						}
					}
					result = values.ToArray();
				}
			}

			// check how many values this property can contain.
			if (definition != null && definition.group != null)
			{
				var max = definition.group.Length;
				object[] values = new object[max];

				// fill the group with the value, or copy the array values into it.
				if (result is Array)
					Array.Copy((Array)result, values, Math.Min(values.Length, ((Array)result).Length));
				else
				{
					for (var i = 0; i < values.Length; i++)
						values[i] = result;
				}

				result = values;
			}

			return result;
		}

		/// <summary>
		/// Adding a property while a Styles row is selected, or a style while a Properties row is
		/// selected, climbs to the state that holds both. Leaf rows climb to their container but
		/// keep their own type. The owner is the node's property or the row value, and for a state
		/// it is its styles or properties object, created on demand.
		/// </summary>
		object FindPropertyOwner(GridItem item, ThemePropertyType propertyType)
		{
			if (item == null)
				return null;

			// find the type for the selected item.
			var type = GetPropertyType(item);
			switch (type)
			{
				// select stuff relative to the container.
				case ThemePropertyType.Styles:
					if (propertyType == ThemePropertyType.Property)
					{
						type = ThemePropertyType.State;
						item = item.Parent;
					}
					break;

				case ThemePropertyType.Properties:
					if (propertyType == ThemePropertyType.Style)
					{
						type = ThemePropertyType.State;
						item = item.Parent;
					}
					break;

				case ThemePropertyType.Image:
				case ThemePropertyType.Font:
				case ThemePropertyType.Color:
				case ThemePropertyType.Style:
				case ThemePropertyType.Property:
					// select the container but keep the type of the original selection.
					item = item.Parent;
					break;
			}

			if (item == null)
				return null;

			dynamic owner = (item.Value is ThemeTreeNode) ? ((ThemeTreeNode)item.Value).Property : item.Value;
			if (type == ThemePropertyType.State)
			{
				if (propertyType == ThemePropertyType.Style)
				{
					if (owner.styles == null)
						owner.styles = new DynamicObject();
					owner = owner.styles;
				}
				else
				{
					if (owner.properties == null)
						owner.properties = new DynamicObject();
					owner = owner.properties;
				}
			}

			return owner;
		}

		/// <summary>
		/// Top-level rows have no parent and are never deleted. The owner is found with the row's
		/// own type, and the entry is removed by its label.
		/// </summary>
		private void deleteProperty_Click(object sender, EventArgs e)
		{
			var item = this.themeTreeProperties.SelectedGridItem;
			var type = GetPropertyType(item);
			if (item == null)
				return;

			if (MessageBox.Show("Delete " + type.ToString().ToLower() + " \"" + item.Label + "\"?",
				"Delete",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes)
			{
				if (item.Parent != null)
				{
					dynamic owner = FindPropertyOwner(item, type);
					if (owner != null)
					{
						owner.Delete(item.Label);
						themeTreeProperties.Refresh();
						Modified = true;
						if (IsLiveUpdate)
							ThemeBuilder.FireThemeModified();
					}
				}
			}
		}

		/// <summary>
		/// The tree reports whether a move happened, so the theme is marked modified only on a real
		/// change.
		/// </summary>
		void moveLeft_Click(object sender, EventArgs e)
		{
			if (themeTree.MoveLeft())
			{
				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		void moveRight_Click(object sender, EventArgs e)
		{
			if (themeTree.MoveRight())
			{
				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		void moveUp_Click(object sender, EventArgs e)
		{
			if (themeTree.MoveUp())
			{
				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		void moveDown_Click(object sender, EventArgs e)
		{
			if (themeTree.MoveDown())
			{
				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
		}

		/// <summary>
		/// Choosing Cancel in the save prompt keeps the window open; Yes and No let it close.
		/// </summary>
		private void ThemeEditor_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (SaveChanges() == DialogResult.Cancel)
				e.Cancel = true;
		}

		/// <summary>
		/// Raises ThemeChanged again for the same theme so listeners rebuild from the current data.
		/// </summary>
		private void refresh_Click(object sender, EventArgs e)
		{
			FireThemeChanged();
			UpdateButtons();
			UpdateThemeInfo();
		}

		/// <summary>
		/// Clicking an element in the preview selects its appearance in the tree and shows its key
		/// in the status bar.
		/// </summary>
		private void themePreview_AppearanceSelected(object sender, AppearanceSelectedArgs e)
		{
			themeTree.SelectAppearance(e.Key);
			clickedAppearance.Text = "Last Clicked: " + e.Key;
		}

		private void previewBrowser_AppearanceSelected(object sender, AppearanceSelectedArgs e)
		{
			themeTree.SelectAppearance(e.Key);
			clickedAppearance.Text = "Last Clicked: " + e.Key;
		}

		/// <summary>
		/// F2 starts renaming only when the rename button is enabled for the selected node.
		/// </summary>
		private void themeTree_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				if (rename.Enabled)
					RenameElement();
			}
		}

		private void rename_Click(object sender, EventArgs e)
		{
			this.RenameElement();
		}

		private void RenameElement()
		{
			var node = themeTree.SelectedNode;
			if (node != null && !node.IsEditing)
				node.BeginEdit();
		}

		/// <summary>
		/// A null or empty label means the edit was cancelled or left unchanged. Conflicts are
		/// checked among siblings by converted name, and the edit is reopened on a clash. The
		/// node's Name and Text change only after the data object renames the key; otherwise the
		/// label edit is cancelled.
		/// </summary>
		private void themeTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (string.IsNullOrEmpty(e.Label))
				return;

			string systemName = ThemeUtils.ToSystemName(e.Label);
			string properName = ThemeUtils.ToProperName(e.Label);

			var node = (ThemeTreeNode)e.Node;

			// check for conflicts.
			var existing = e.Node.Parent.Nodes[systemName];
			if (existing != null && existing != node)
			{
				MessageBox.Show("The " + node.PropertyType.ToString().ToLower() + " \"" + properName + "\" already exists.", "Rename Element", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.CancelEdit = true;
				e.Node.BeginEdit();
				return;
			}

			var parent = (DynamicObject)FindElementOwner(node, node.PropertyType);
			if (parent != null && parent.Rename(node.Name, systemName))
			{
				e.Node.Name = systemName;
				e.Node.Text = properName;

				Modified = true;
				if (IsLiveUpdate)
					ThemeBuilder.FireThemeModified();
			}
			else
				e.CancelEdit = true;
		}

		/// <summary>
		/// Checking a state node toggles that state in the preview for the appearance key built
		/// from its ancestors.
		/// </summary>
		private void themeTree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			var node = (ThemeTreeNode)e.Node;
			if (node.PropertyType == ThemePropertyType.State)
			{
				var state = node.Name;
				var check = node.Checked;
				var key = GetAppearanceKey(node);

				themePreview.SetAppearanceState(key, state, check);
			}
		}

		/// <summary>
		/// Walks up from the node's parent, joining names with "/" and stopping at the first
		/// appearance. For a state under component "icon" under appearance "button", the key is
		/// "button/icon".
		/// </summary>
		string GetAppearanceKey(ThemeTreeNode node)
		{
			var key = "";
			while ((node = node.Parent) != null)
			{
				if (key.Length > 0)
					key = "/" + key;
				key = node.Name + key;
				if (node.PropertyType == ThemePropertyType.Appearance)
					break;
			}
			return key;
		}

		private void liveUpdate_CheckStateChanged(object sender, EventArgs e)
		{
			this.liveUpdate.Text = "Live Update: " + (this.liveUpdate.Checked ? "ON" : "OFF");
		}

		/// <summary>
		/// Collection nodes are fixed sections and can't be renamed.
		/// </summary>
		private void themeTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			var node = (ThemeTreeNode)e.Node;
			switch (node.PropertyType)
			{
				case ThemePropertyType.Images:
				case ThemePropertyType.Fonts:
				case ThemePropertyType.Colors:
				case ThemePropertyType.Appearances:
					e.CancelEdit = true;
					break;
			}
		}

		/// <summary>
		/// Opens the help page in the default browser through the shell.
		/// </summary>
		private void showHelp_Click(object sender, EventArgs e)
		{
			Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://docs.wisej.com/theme-builder" });
		}

		private void ThemeBuilder_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://docs.wisej.com/theme-builder" });
		}

		private string GetFileVersion()
		{
			var attributes = typeof(ThemeBuilder).Assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
			if (attributes != null && attributes.Length > 0)
				return ((AssemblyFileVersionAttribute)attributes[0]).Version;
			return "1.0.0.0";
		}

		#region PreviewEditor

		/// <summary>
		/// Leaving the editor tab with unsaved edits requires its save to succeed; otherwise the
		/// tab stays selected.
		/// </summary>
		private void tabControl_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			if (e.TabPage == this.tabEditor)
			{
				if (this.previewEditor.Modified)
				{
					if (!this.previewEditor.SaveTheme())
						e.Cancel = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// The preview is reloaded so the new direction takes effect.
		/// </summary>
		private void rightToLeft_CheckStateChanged(object sender, EventArgs e)
		{
			this.rightToLeft.Text = "Right to Left: " + (this.rightToLeft.Checked ? "ON" : "OFF");
			this.themePreview.Reload();
		}

		private void showLicense_Click(object sender, EventArgs e)
		{
			CheckDeveloperLicense(true);
		}

		/// <summary>
		/// Verifies the existence of a valid Wisej Developer License or displays the Registration Dialog.
		/// </summary>
		/// <param name="display">True to force the display of the registration dialog, even if a valid license was found.</param>
		private void CheckDeveloperLicense(bool display)
		{
			LicenseForm.CheckLicense(
				this,  // associate the license window with this form.
				license =>
				{
					// close the app if we don't have a license.
					Close();
				},
				license =>
				{
					// store the license information for future reference in the confguration dialogs.
					ThemeUtils.CurrentLicense = license;
				},
				display
			);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and wires the layout. The themes list's SelectedIndexChanged is not wired here
		/// but in LoadThemeList. Name is set to "ThemeBuilder", which FloatPreview and DockPreview
		/// use to find the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThemeBuilder));
			treeImageList = new System.Windows.Forms.ImageList(components);
			tabsImageList = new System.Windows.Forms.ImageList(components);
			this.toolStrip = new Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder();
			this.createNewTheme = new ToolStripButton();
			this.loadTheme = new ToolStripSplitButton();
			this.saveTheme = new ToolStripButton();
			this.saveThemeAs = new ToolStripButton();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.toolStripThemesLabel = new ToolStripLabel();
			this.toolStripThemesList = new ToolStripComboBox();
			this.showHelp = new ToolStripButton();
			this.refresh = new ToolStripButton();
			this.liveUpdate = new ToolStripButton();
			this.showLicense = new ToolStripButton();
			this.version = new ToolStripLabel();
			this.rightToLeft = new ToolStripButton();
			this.statusStrip = new StatusStrip();
			this.themeInfo = new ToolStripStatusLabel();
			this.clickedAppearance = new ToolStripStatusLabel();
			this.buttonImageList = new System.Windows.Forms.ImageList(this.components);
			this.splitMain = new Wisej.ThemeBuilder.Controls.SplitContainerWithoutFocusFrame();
			this.splitProperties = new Wisej.ThemeBuilder.Controls.SplitContainerWithoutFocusFrame();
			this.themeTree = new Wisej.ThemeBuilder.ThemeTree();
			this.toolStrip3 = new Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder();
			this.add = new ToolStripButton();
			this.delete = new ToolStripButton();
			this.rename = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.moveLeft = new ToolStripButton();
			this.moveRight = new ToolStripButton();
			this.moveDown = new ToolStripButton();
			this.moveUp = new ToolStripButton();
			this.toolStripLabel1 = new ToolStripLabel();
			this.themeTreeProperties = new Wisej.ThemeBuilder.ThemeTreeProperties();
			this.toolStrip2 = new Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder();
			this.addProperty = new ToolStripButton();
			this.deleteProperty = new ToolStripButton();
			this.toolStripLabel2 = new ToolStripLabel();
			this.tabControl = new DpiAwareTabControl();
			this.tabPreview = new TabPage();
			this.themePreview = new Preview.PreviewPanel();
			this.tabImages = new TabPage();
			this.previewImages = new Preview.PreviewImages();
			this.tabEditor = new TabPage();
			this.previewEditor = new Preview.PreviewEditor();
			this.tabBrowser = new TabPage();
			this.previewBrowser = new Preview.PreviewBrowser();
			this.toolStrip.SuspendLayout();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
			this.splitMain.Panel1.SuspendLayout();
			this.splitMain.Panel2.SuspendLayout();
			this.splitMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitProperties)).BeginInit();
			this.splitProperties.Panel1.SuspendLayout();
			this.splitProperties.Panel2.SuspendLayout();
			this.splitProperties.SuspendLayout();
			this.toolStrip3.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPreview.SuspendLayout();
			this.tabImages.SuspendLayout();
			this.tabEditor.SuspendLayout();
			this.tabBrowser.SuspendLayout();
			this.SuspendLayout();
			this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
			this.treeImageList.TransparentColor = System.Drawing.Color.Magenta;
			this.treeImageList.Images.SetKeyName(0, "Colors");
			this.treeImageList.Images.SetKeyName(1, "ResizeFrame");
			this.treeImageList.Images.SetKeyName(2, "SplitPane");
			this.treeImageList.Images.SetKeyName(3, "Resizer");
			this.treeImageList.Images.SetKeyName(4, "WindowResizeFrame");
			this.treeImageList.Images.SetKeyName(5, "ControlResizeFrame");
			this.treeImageList.Images.SetKeyName(6, "Line");
			this.treeImageList.Images.SetKeyName(7, "Widget");
			this.treeImageList.Images.SetKeyName(8, "Accordion");
			this.treeImageList.Images.SetKeyName(9, "Shape");
			this.treeImageList.Images.SetKeyName(10, "State");
			this.treeImageList.Images.SetKeyName(11, "Component");
			this.treeImageList.Images.SetKeyName(12, "Appearances");
			this.treeImageList.Images.SetKeyName(13, "Images");
			this.treeImageList.Images.SetKeyName(14, "Appearance");
			this.treeImageList.Images.SetKeyName(15, "Property");
			this.treeImageList.Images.SetKeyName(16, "Settings");
			this.treeImageList.Images.SetKeyName(17, "Properties");
			this.treeImageList.Images.SetKeyName(18, "Fonts");
			this.treeImageList.Images.SetKeyName(19, "ErrorProvider");
			this.treeImageList.Images.SetKeyName(20, "Toast");
			this.treeImageList.Images.SetKeyName(21, "Calendar");
			this.treeImageList.Images.SetKeyName(22, "Page");
			this.treeImageList.Images.SetKeyName(23, "Toolcontainer");
			this.treeImageList.Images.SetKeyName(24, "Alertbox");
			this.treeImageList.Images.SetKeyName(25, "Spinner");
			this.treeImageList.Images.SetKeyName(26, "Picturebox");
			this.treeImageList.Images.SetKeyName(27, "ListBox");
			this.treeImageList.Images.SetKeyName(28, "ComboBox");
			this.treeImageList.Images.SetKeyName(29, "CheckBox");
			this.treeImageList.Images.SetKeyName(30, "RadioButton");
			this.treeImageList.Images.SetKeyName(31, "Button");
			this.treeImageList.Images.SetKeyName(32, "GroupBox");
			this.treeImageList.Images.SetKeyName(33, "ProgressBar");
			this.treeImageList.Images.SetKeyName(34, "DateField");
			this.treeImageList.Images.SetKeyName(35, "Datechooser");
			this.treeImageList.Images.SetKeyName(36, "ListView");
			this.treeImageList.Images.SetKeyName(37, "Helptip");
			this.treeImageList.Images.SetKeyName(38, "Desktop");
			this.treeImageList.Images.SetKeyName(39, "MdiTabView");
			this.treeImageList.Images.SetKeyName(40, "TextBox");
			this.treeImageList.Images.SetKeyName(41, "Label");
			this.treeImageList.Images.SetKeyName(42, "Tree");
			this.treeImageList.Images.SetKeyName(43, "Tooltip");
			this.treeImageList.Images.SetKeyName(44, "ScrollArea");
			this.treeImageList.Images.SetKeyName(45, "MessageBox");
			this.treeImageList.Images.SetKeyName(46, "Slider");
			this.treeImageList.Images.SetKeyName(47, "Upload");
			this.treeImageList.Images.SetKeyName(48, "ToolBar");
			this.treeImageList.Images.SetKeyName(49, "Root");
			this.treeImageList.Images.SetKeyName(50, "SplitButton");
			this.treeImageList.Images.SetKeyName(51, "Menu");
			this.treeImageList.Images.SetKeyName(52, "MenuButton");
			this.treeImageList.Images.SetKeyName(53, "Statusbar");
			this.treeImageList.Images.SetKeyName(54, "SlideBar");
			this.treeImageList.Images.SetKeyName(55, "Table");
			this.treeImageList.Images.SetKeyName(56, "Scrollbar");
			this.treeImageList.Images.SetKeyName(57, "TableCell");
			this.treeImageList.Images.SetKeyName(58, "TableRow");
			this.treeImageList.Images.SetKeyName(59, "TableScroller");
			this.treeImageList.Images.SetKeyName(60, "TableHeaderCell.png");
			this.treeImageList.Images.SetKeyName(61, "TableRowHeader");
			this.treeImageList.Images.SetKeyName(62, "PropertyGrid");
			this.treeImageList.Images.SetKeyName(63, "DataRepeater");
			this.treeImageList.Images.SetKeyName(64, "DataRepeaterItem");
			this.treeImageList.Images.SetKeyName(65, "DesktopTaskbarPreview");
			this.treeImageList.Images.SetKeyName(66, "DesktopTaskbarItem");
			this.treeImageList.Images.SetKeyName(67, "Drag&DropCursor");
			this.treeImageList.Images.SetKeyName(68, "ListItem");
			this.treeImageList.Images.SetKeyName(69, "MenuBar");
			this.treeImageList.Images.SetKeyName(70, "TabView");
			this.treeImageList.Images.SetKeyName(71, "TabViewPage");
			this.treeImageList.Images.SetKeyName(72, "TreeNode");
			this.treeImageList.Images.SetKeyName(73, "TreeItem");
			this.treeImageList.Images.SetKeyName(74, "Switch");
			this.treeImageList.Images.SetKeyName(75, "Panel");
			this.treeImageList.Images.SetKeyName(76, "StyleSheet");
			this.treeImageList.Images.SetKeyName(77, "Styles");
			this.treeImageList.Images.SetKeyName(78, "TextLabel");
			this.tabsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tabsImageList.ImageStream")));
			this.tabsImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.tabsImageList.Images.SetKeyName(0, "preview");
			this.tabsImageList.Images.SetKeyName(1, "explorer");
			this.tabsImageList.Images.SetKeyName(2, "images");
			this.tabsImageList.Images.SetKeyName(3, "editor");
			this.tabsImageList.Images.SetKeyName(4, "edge");
			this.tabsImageList.Images.SetKeyName(5, "preview");
			this.tabsImageList.Images.SetKeyName(6, "explorer");
			this.tabsImageList.Images.SetKeyName(7, "images");
			this.tabsImageList.Images.SetKeyName(8, "editor");
			this.tabsImageList.Images.SetKeyName(9, "edge");
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.createNewTheme,
            this.loadTheme,
            this.saveTheme,
            this.saveThemeAs,
            this.toolStripSeparator3,
            this.toolStripThemesLabel,
            this.toolStripThemesList,
            this.showHelp,
            this.refresh,
            this.liveUpdate,
            this.showLicense,
            this.version,
            this.rightToLeft});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			this.createNewTheme.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.createNewTheme, "createNewTheme");
			this.createNewTheme.Margin = new Padding(0, 1, 4, 2);
			this.createNewTheme.Name = "createNewTheme";
			this.createNewTheme.Click += new EventHandler(this.createNewTheme_Click);
			this.loadTheme.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.loadTheme, "loadTheme");
			this.loadTheme.Margin = new Padding(0, 1, 4, 2);
			this.loadTheme.Name = "loadTheme";
			this.loadTheme.ButtonClick += new EventHandler(this.toolStripLoadTheme_Click);
			this.loadTheme.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.toolStripLoadTheme_ItemClick);
			this.saveTheme.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.saveTheme, "saveTheme");
			this.saveTheme.Margin = new Padding(0, 1, 4, 2);
			this.saveTheme.Name = "saveTheme";
			this.saveTheme.Click += new EventHandler(this.saveTheme_Click);
			this.saveThemeAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.saveThemeAs, "saveThemeAs");
			this.saveThemeAs.Margin = new Padding(0, 1, 4, 2);
			this.saveThemeAs.Name = "saveThemeAs";
			this.saveThemeAs.Click += new EventHandler(this.saveThemeAs_Click);
			this.toolStripSeparator3.Margin = new Padding(5, 0, 8, 0);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripThemesLabel.Name = "toolStripThemesLabel";
			resources.ApplyResources(this.toolStripThemesLabel, "toolStripThemesLabel");
			this.toolStripThemesList.DropDownStyle = ComboBoxStyle.DropDownList;
			this.toolStripThemesList.Name = "toolStripThemesList";
			resources.ApplyResources(this.toolStripThemesList, "toolStripThemesList");
			this.showHelp.Alignment = ToolStripItemAlignment.Right;
			this.showHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.showHelp, "showHelp");
			this.showHelp.Margin = new Padding(0, 1, 5, 2);
			this.showHelp.Name = "showHelp";
			this.showHelp.Click += new System.EventHandler(this.showHelp_Click);
			this.refresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.refresh, "refresh");
			this.refresh.Margin = new Padding(0, 1, 4, 2);
			this.refresh.Name = "refresh";
			this.refresh.Click += new EventHandler(this.refresh_Click);
			resources.ApplyResources(this.liveUpdate, "liveUpdate");
			this.liveUpdate.Checked = true;
			this.liveUpdate.CheckOnClick = true;
			this.liveUpdate.CheckState = CheckState.Checked;
			this.liveUpdate.Margin = new Padding(5, 1, 4, 2);
			this.liveUpdate.Name = "liveUpdate";
			this.liveUpdate.CheckStateChanged += new EventHandler(this.liveUpdate_CheckStateChanged);
			this.showLicense.Alignment = ToolStripItemAlignment.Right;
			this.showLicense.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.showLicense, "showLicense");
			this.showLicense.Margin = new Padding(0, 1, 5, 2);
			this.showLicense.Name = "showLicense";
			this.showLicense.Click += new EventHandler(this.showLicense_Click);
			this.version.Alignment = ToolStripItemAlignment.Right;
			this.version.Margin = new Padding(0, 1, 5, 2);
			this.version.Name = "version";
			resources.ApplyResources(this.version, "version");
			this.rightToLeft.CheckOnClick = true;
			resources.ApplyResources(this.rightToLeft, "rightToLeft");
			this.rightToLeft.Margin = new Padding(5, 1, 4, 2);
			this.rightToLeft.Name = "rightToLeft";
			this.rightToLeft.CheckStateChanged += new EventHandler(this.rightToLeft_CheckStateChanged);
			resources.ApplyResources(this.statusStrip, "statusStrip");
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.themeInfo,
            this.clickedAppearance});
			this.statusStrip.Name = "statusStrip";
			resources.ApplyResources(this.themeInfo, "themeInfo");
			this.themeInfo.Margin = new Padding(10, 3, 0, 2);
			this.themeInfo.Name = "themeInfo";
			this.clickedAppearance.ForeColor = System.Drawing.SystemColors.MenuText;
			resources.ApplyResources(this.clickedAppearance, "clickedAppearance");
			this.clickedAppearance.Name = "clickedAppearance";
			this.clickedAppearance.Spring = true;
			this.buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImageList.ImageStream")));
			this.buttonImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.buttonImageList.Images.SetKeyName(0, "new-theme.png");
			resources.ApplyResources(this.splitMain, "splitMain");
			this.splitMain.Name = "splitMain";
			this.splitMain.Panel1.Controls.Add(this.splitProperties);
			this.splitMain.Panel2.Controls.Add(tabControl);
			resources.ApplyResources(this.splitProperties, "splitProperties");
			this.splitProperties.Name = "splitProperties";
			this.splitProperties.Panel1.Controls.Add(this.themeTree);
			this.splitProperties.Panel1.Controls.Add(this.toolStrip3);
			this.splitProperties.Panel2.Controls.Add(this.themeTreeProperties);
			this.splitProperties.Panel2.Controls.Add(this.toolStrip2);
			this.themeTree.CheckBoxes = true;
			resources.ApplyResources(this.themeTree, "themeTree");
			this.themeTree.FullRowSelect = true;
			this.themeTree.HideSelection = false;
			this.themeTree.ImageList = treeImageList;
			this.themeTree.ItemHeight = 20;
			this.themeTree.LabelEdit = true;
			this.themeTree.Name = "themeTree";
			this.themeTree.SelectedNodeIndex = -1;
			this.themeTree.ShowLines = false;
			this.themeTree.BeforeLabelEdit += new NodeLabelEditEventHandler(this.themeTree_BeforeLabelEdit);
			this.themeTree.AfterLabelEdit += new NodeLabelEditEventHandler(this.themeTree_AfterLabelEdit);
			this.themeTree.AfterCheck += new TreeViewEventHandler(this.themeTree_AfterCheck);
			this.themeTree.AfterSelect += new TreeViewEventHandler(this.themeTree_AfterSelect);
			this.themeTree.KeyDown += new KeyEventHandler(this.themeTree_KeyDown);
			this.toolStrip3.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip3.Items.AddRange(new ToolStripItem[] {
            this.add,
            this.delete,
            this.rename,
            this.toolStripSeparator1,
            this.moveLeft,
            this.moveRight,
            this.moveDown,
            this.moveUp,
            this.toolStripLabel1});
			resources.ApplyResources(this.toolStrip3, "toolStrip3");
			this.toolStrip3.Name = "toolStrip3";
			this.add.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.add, "add");
			this.add.Margin = new Padding(0, 1, 4, 2);
			this.add.Name = "add";
			this.add.Click += new EventHandler(this.add_Click);
			this.delete.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.delete, "delete");
			this.delete.Margin = new Padding(0, 1, 4, 2);
			this.delete.Name = "delete";
			this.delete.Click += new EventHandler(this.delete_Click);
			this.rename.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.rename, "rename");
			this.rename.Margin = new Padding(0, 1, 4, 2);
			this.rename.Name = "rename";
			this.rename.Click += new EventHandler(this.rename_Click);
			this.toolStripSeparator1.Margin = new Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.moveLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.moveLeft, "moveLeft");
			this.moveLeft.Margin = new Padding(0, 1, 4, 2);
			this.moveLeft.Name = "moveLeft";
			this.moveLeft.Click += new EventHandler(this.moveLeft_Click);
			this.moveRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.moveRight, "moveRight");
			this.moveRight.Margin = new Padding(0, 1, 4, 2);
			this.moveRight.Name = "moveRight";
			this.moveRight.Click += new EventHandler(this.moveRight_Click);
			this.moveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.moveDown, "moveDown");
			this.moveDown.Margin = new Padding(0, 1, 4, 2);
			this.moveDown.Name = "moveDown";
			this.moveDown.Click += new EventHandler(this.moveDown_Click);
			this.moveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.moveUp, "moveUp");
			this.moveUp.Margin = new Padding(0, 1, 4, 2);
			this.moveUp.Name = "moveUp";
			this.moveUp.Click += new EventHandler(this.moveUp_Click);
			this.toolStripLabel1.Alignment = ToolStripItemAlignment.Right;
			this.toolStripLabel1.Name = "toolStripLabel1";
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			this.themeTreeProperties.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			resources.ApplyResources(this.themeTreeProperties, "themeTreeProperties");
			this.themeTreeProperties.Name = "themeTreeProperties";
			this.themeTreeProperties.PropertySort = PropertySort.NoSort;
			this.themeTreeProperties.ToolbarVisible = false;
			this.themeTreeProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.themeTreeProperties_PropertyValueChanged);
			this.themeTreeProperties.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(this.themeTreeProperties_SelectedGridItemChanged);
			this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip2.Items.AddRange(new ToolStripItem[] {
            this.addProperty,
            this.deleteProperty,
            this.toolStripLabel2});
			resources.ApplyResources(this.toolStrip2, "toolStrip2");
			this.toolStrip2.Name = "toolStrip2";
			this.addProperty.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.addProperty, "addProperty");
			this.addProperty.Margin = new Padding(0, 1, 4, 2);
			this.addProperty.Name = "addProperty";
			this.addProperty.Click += new EventHandler(this.addProperty_Click);
			this.deleteProperty.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.deleteProperty, "deleteProperty");
			this.deleteProperty.Margin = new Padding(0, 1, 4, 2);
			this.deleteProperty.Name = "deleteProperty";
			this.deleteProperty.Click += new EventHandler(this.deleteProperty_Click);
			this.toolStripLabel2.Alignment = ToolStripItemAlignment.Right;
			this.toolStripLabel2.Name = "toolStripLabel2";
			resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
			this.tabControl.Controls.Add(this.tabPreview);
			this.tabControl.Controls.Add(this.tabImages);
			this.tabControl.Controls.Add(this.tabEditor);
			this.tabControl.Controls.Add(this.tabBrowser);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.ImageList = tabsImageList;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.SizeMode = TabSizeMode.Fixed;
			this.tabControl.Deselecting += new TabControlCancelEventHandler(this.tabControl_Deselecting);
			this.tabPreview.Controls.Add(this.themePreview);
			resources.ApplyResources(this.tabPreview, "tabPreview");
			this.tabPreview.Name = "tabPreview";
			this.tabPreview.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.themePreview, "themePreview");
			this.themePreview.Name = "themePreview";
			this.themePreview.AppearanceSelected += new Preview.AppearanceSelectedHandler(this.themePreview_AppearanceSelected);
			this.tabImages.Controls.Add(this.previewImages);
			resources.ApplyResources(this.tabImages, "tabImages");
			this.tabImages.Name = "tabImages";
			this.tabImages.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.previewImages, "previewImages");
			this.previewImages.Name = "previewImages";
			this.previewImages.SelectedIconBox = null;
			this.tabEditor.Controls.Add(this.previewEditor);
			resources.ApplyResources(this.tabEditor, "tabEditor");
			this.tabEditor.Name = "tabEditor";
			this.tabEditor.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.previewEditor, "previewEditor");
			this.previewEditor.Name = "previewEditor";
			this.tabBrowser.Controls.Add(this.previewBrowser);
			resources.ApplyResources(this.tabBrowser, "tabBrowser");
			this.tabBrowser.Name = "tabBrowser";
			this.tabBrowser.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.previewBrowser, "previewBrowser");
			this.previewBrowser.Name = "previewBrowser";
			this.previewBrowser.Url = null;
			this.previewBrowser.AppearanceSelected += new Preview.AppearanceSelectedHandler(this.previewBrowser_AppearanceSelected);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.splitMain);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.statusStrip);
			this.Name = "ThemeBuilder";
			this.FormClosing += new FormClosingEventHandler(this.ThemeEditor_FormClosing);
			this.Load += new EventHandler(this.ThemeBuilder_Load);
			this.Shown += new EventHandler(this.ThemeBuilder_Shown);
			this.HelpRequested += ThemeBuilder_HelpRequested;
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.splitMain.Panel1.ResumeLayout(false);
			this.splitMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
			this.splitMain.ResumeLayout(false);
			this.splitProperties.Panel1.ResumeLayout(false);
			this.splitProperties.Panel1.PerformLayout();
			this.splitProperties.Panel2.ResumeLayout(false);
			this.splitProperties.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitProperties)).EndInit();
			this.splitProperties.ResumeLayout(false);
			this.toolStrip3.ResumeLayout(false);
			this.toolStrip3.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabPreview.ResumeLayout(false);
			this.tabImages.ResumeLayout(false);
			this.tabEditor.ResumeLayout(false);
			this.tabBrowser.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Owns the image lists, so disposing the form disposes them too.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder toolStrip;
		private ToolStripButton createNewTheme;
		private Wisej.ThemeBuilder.Controls.SplitContainerWithoutFocusFrame splitMain;
		private Wisej.ThemeBuilder.Controls.SplitContainerWithoutFocusFrame splitProperties;
		private ToolStripLabel toolStripThemesLabel;
		/// <summary>
		/// Holds ThemeEntry items, one per theme name.
		/// </summary>
		private ToolStripComboBox toolStripThemesList;
		private ToolStripSplitButton loadTheme;
		private ThemeTree themeTree;
		private ThemeTreeProperties themeTreeProperties;
		private Preview.PreviewPanel themePreview;
		private DpiAwareTabControl tabControl;
		private TabPage tabPreview;
		private TabPage tabImages;
		private Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder toolStrip3;
		private Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder toolStrip2;
		private ToolStripButton add;
		private ToolStripButton delete;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton moveRight;
		private ToolStripButton moveLeft;
		private ToolStripButton saveTheme;
		private ToolStripButton addProperty;
		private ToolStripButton deleteProperty;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel themeInfo;
		private System.Windows.Forms.ImageList buttonImageList;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton showHelp;
		private TabPage tabBrowser;
		/// <summary>
		/// Hosted either by tabBrowser or by a floating PreviewWindow; see FloatPreview and
		/// DockPreview.
		/// </summary>
		private Preview.PreviewBrowser previewBrowser;
		private Preview.PreviewImages previewImages;
		private ToolStripButton saveThemeAs;
		private System.Windows.Forms.ImageList treeImageList;
		private ToolStripButton moveUp;
		private ToolStripButton moveDown;
		private ToolStripButton refresh;
		private TabPage tabEditor;
		private Preview.PreviewEditor previewEditor;
		private ToolStripStatusLabel clickedAppearance;
		private ToolStripButton rename;
		private ToolStripButton liveUpdate;
		private ToolStripLabel version;
		private ToolStripButton rightToLeft;
		private System.Windows.Forms.ImageList tabsImageList;
		private ToolStripLabel toolStripLabel1;
		private ToolStripLabel toolStripLabel2;
		private ToolStripButton showLicense;
	}
}
