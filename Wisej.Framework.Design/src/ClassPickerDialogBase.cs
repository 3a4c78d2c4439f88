/*
 * Shows a modal picker that lists the classes deriving from BaseType, taken from the assembly of
 * Web.Control and from the assemblies that DesignerUtils.GetTypes reports, and returns the chosen
 * type's full name. When the dialog is shown, FillTypeList scans types on a worker task through
 * LoadTypes and CanShow. It then builds one list group per nearest base class found in that
 * assembly. The built items are kept in listItems so the debounced filter can rebuild the view
 * without another scan. The provider must be set, through the DTE constructor or
 * ShowDialog(IServiceProvider), before the dialog is shown.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Web;
using VSShell = Microsoft.VisualStudio.Shell;
using Wisej;

namespace Wisej.Design
{
	class ClassPickerDialogBase : Form {

		/// <summary>
		/// Original text of labelCount, used as a format string whose {0} receives the number of
		/// types found.
		/// </summary>
		private string countTemplate;
		private IServiceProvider provider;
		/// <summary>
		/// Every item built by the last PopulateTypeList, kept so FilterItemList can restore or
		/// narrow the view from this array.
		/// </summary>
		private ListViewItem[] listItems;

		public ClassPickerDialogBase() {
			InitializeComponent();
			this.countTemplate = this.labelCount.Text;

			// Cross-thread checks are turned off.
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		public ClassPickerDialogBase(DTE dte)
			: this() {
			this.provider = GetServiceProvider(dte);
		}

		public string SelectedTypeFullName { get; private set; }
		public virtual Type BaseType { get; set; }

		public DialogResult ShowDialog(IServiceProvider provider) {
			this.provider = provider;

			return base.ShowDialog();
		}

		/// <summary>
		/// Accepts a type only if it is BaseType or derives from it, is concrete and not nested,
		/// and carries a usable ToolboxItemAttribute. Non-public types are accepted only when they
		/// come from an assembly other than the one holding Web.Control.
		/// </summary>
		protected virtual bool CanShow(Type type) {

			if (type == null)
				return false;

			// it it the base type or inherits from.
			if (type != this.BaseType && !type.IsSubclassOf(this.BaseType))
				return false;

			// it is not abstract, nested and showable in the toolbox.
			if (type.IsAbstract || type.IsNested || !this.ShowInToolbox(type))
				return false;

			// only show public classes or other classes outside WF.
			var baseAssembly = typeof(Web.Control).Assembly;
			if (!type.IsPublic && type.Assembly == baseAssembly)
				return false;

			return true;
		}

		private static IServiceProvider GetServiceProvider(DTE dte) {
			return new ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)dte);
		}

		private async void BaseClassPickerUI_Shown(object sender, EventArgs e) {

			if (this.DesignMode)
				return;

			DesignerUtils.RestoreDialogBounds(this);

			await this.FillTypeList();
		}

		/// <summary>
		/// Called when the dialog is shown and from the refresh button; refresh stays disabled
		/// until the run ends, so two fills cannot overlap from the toolbar. If LoadTypes returns
		/// null because the dialog was hidden, the count stays at 0 and the list is emptied. A
		/// non-empty filter is applied again so the new items match what the user typed.
		/// </summary>
		private async Task FillTypeList() {

			this.refreshList.Enabled = false;
			this.listView.BeginUpdate();
			this.pictureBoxLoader.Show();
			this.labelCount.Visible = true;
			this.labelCount.Text = string.Format(this.countTemplate, 0);

			// load the types in background, then populate the list on the UI thread;
			// BeginUpdate above keeps the list from repainting until EndUpdate runs.
			var types = await Task.Run(() => LoadTypes(this.provider));
			if (types != null)
				this.labelCount.Text = string.Format(this.countTemplate, types.Length);
			this.PopulateTypeList(types);

			if(this.filter.Text != "")
				FilterItemList(filter.Text);

			this.pictureBoxLoader.Hide();
			this.listView.EndUpdate();
			this.refreshList.Enabled = true;
		}

		/// <summary>
		/// Starts a new group only when the nearest Web.Control-assembly base changes from the
		/// previous type. This relies on LoadTypes sorting by that base's name, so types with the
		/// same base arrive next to each other. Types with no such base are skipped.
		/// </summary>
		private void PopulateTypeList(Type[] types) {

			Type baseType = null;
			ListViewGroup baseTypeGroup = null;

			this.listView.Items.Clear();

			if (types != null) {
				for (int i = 0; i < types.Length; i++) {

					var type = types[i];
					var baseWisejType = this.GetWisejBaseType(type);
					if (baseWisejType == null)
						continue;

					// create a group for each base class, if not a
					// subclass of the prev.
					if (baseWisejType != baseType) {
						baseType = baseWisejType;
						baseTypeGroup = new ListViewGroup(baseType.Name);
						this.listView.Groups.Add(baseTypeGroup);
					}

					// populate the entry in the list view.
					var info = this.CreateListItem(type, baseTypeGroup);
					if (info != null)
						this.listView.Items.Add(info);

				}
			}

			this.listItems = new ListViewItem[this.listView.Items.Count];
			this.listView.Items.CopyTo(this.listItems, 0);
		}

		/// <summary>
		/// Walks up the inheritance chain and returns the first type defined in the Web.Control
		/// assembly, or null if none is. For example, a user class deriving from a class in that
		/// assembly returns that class.
		/// </summary>
		private Type GetWisejBaseType(Type t) {

			do {
				if (t.Assembly == (typeof(Web.Control).Assembly))
					break;
			} while ((t = t.BaseType) != null);

			return t;
		}

		private ListViewItem CreateListItem(Type type, ListViewGroup group) {

			var item = new ListViewItem(type.Name) {
				Tag = type.FullName,
				Group = group
			};

			if (TypeDescriptor.GetAttributes(type)[typeof(DescriptionAttribute)] is DescriptionAttribute description)
				item.SubItems.Add(description.Description);

			// get the toolbox bitmap if any.
			item.ImageKey = this.GetToolboxBitmapKey(type);

			return item;
		}

		/// <summary>
		/// A ToolboxItem(false) marking yields an attribute whose ToolboxItemType is null, so such
		/// types are hidden.
		/// </summary>
		protected bool ShowInToolbox(Type type) {

			var toolboxAttribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
			return (toolboxAttribute != null && toolboxAttribute.ToolboxItemType != null);
		}

		/// <summary>
		/// Images are cached in imageList by full type name, so a ToolboxItem is created only the
		/// first time a type is seen.
		/// </summary>
		private string GetToolboxBitmapKey(Type type) {

			var toolboxBitmapKey = type.FullName;

			// get the toolbox bitmap if any.
			if (this.imageList.Images.IndexOfKey(toolboxBitmapKey) == -1) {

				var toolboxItem = new ToolboxItem(type);

				this.imageList.Images.Add(toolboxBitmapKey, toolboxItem.Bitmap);
			}

			return toolboxBitmapKey;
		}

		/// <summary>
		/// Runs on a worker task. It checks Visible before each candidate so that closing the
		/// dialog stops the scan and returns null. Referenced types already found in the base
		/// assembly are not added twice. If an exception is thrown, the scan stops with the types
		/// gathered so far.
		/// </summary>
		private Type[] LoadTypes(IServiceProvider provider) {

			if (!this.Visible)
				return null;

			var types = new System.Collections.Generic.List<Type>();

			// load the types from framework.
			var baseAssembly = typeof(Web.Control).Assembly;

			try {
				Type[] baseTypes = baseAssembly.GetTypes();
				foreach (var type in baseTypes) {

					if (!this.Visible)
						return null;

					if (CanShow(type))
						types.Add(type);
				}

				// load types from referenced assemblies.
				var referenced = DesignerUtils.GetTypes(provider, this.BaseType);
				if (referenced != null && referenced.Count > 0) {
					foreach (Type type in referenced) {

						if (!this.Visible)
							return null;

						if (CanShow(type) && !types.Contains(type))
							types.Add(type);
					}
				}

			}
			catch { }

			return types.OrderBy(i => GetWisejBaseType(i).Name).ToArray();
		}

		private void viewDetails_Click(object sender, EventArgs e) {

			this.viewList.Checked = false;
			this.viewDetails.Checked = true;
			this.listView.View = View.Details;
			// A column width of -1 sizes the description column to its longest entry.
			this.columnHeaderDescription.Width = -1;
		}

		private void viewList_Click(object sender, EventArgs e) {

			this.viewList.Checked = true;
			this.viewDetails.Checked = false;
			this.listView.View = View.Tile;
		}

		/// <summary>
		/// MultiSelect is off, so only the first selected item matters; when the selection is
		/// cleared, the previous name is kept.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, EventArgs e) {

			foreach (ListViewItem item in this.listView.SelectedItems) {
				this.SelectedTypeFullName = (string)item.Tag;
				break;
			}
		}

		private void listView_DoubleClick(object sender, EventArgs e) {
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void AddControlEditorUI_FormClosing(object sender, FormClosingEventArgs e) {
			DesignerUtils.SaveDialogBounds(this);
		}

		#region Filter

		private async void refreshList_Click(object sender, EventArgs e) {
			await FillTypeList();
		}

		private void clearFilter_Click(object sender, EventArgs e) {
			this.filter.Text = "";
		}

		/// <summary>
		/// Restarting the 200 ms timer on each keystroke runs the filter once, 200 ms after typing
		/// pauses.
		/// </summary>
		private void filter_TextChanged(object sender, EventArgs e) {
			this.timerSearch.Stop();
			this.timerSearch.Start();
			this.clearFilter.Enabled = this.filter.Text != "";
		}

		private void timerSearch_Tick(object sender, EventArgs e) {
			this.timerSearch.Stop();
			this.FilterItemList(this.filter.Text);
		}

		/// <summary>
		/// An empty text restores all items with groups shown. Otherwise groups are hidden and an
		/// item stays if its name or its group header contains the text, ignoring case. For
		/// example, "butt" keeps an item named "Button" and every item in a group titled "Button".
		/// </summary>
		private void FilterItemList(string text) {

			if (this.listItems == null || this.listItems.Length == 0)
				return;

			this.listView.BeginUpdate();

			this.listView.Items.Clear();

			try {
				if (text == "") {
					this.listView.ShowGroups = true;
					this.listView.Items.AddRange(this.listItems);

				}
				else {
					this.listView.ShowGroups = false;
					this.listView.Items.AddRange(
						(from item in this.listItems
						 let text1 = item.Text
						 let text2 = (item.Group?.Header ?? "")
						 where
							 (text1.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1) ||
							 (text2.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1)
						 select item).ToArray());
				}
			}
			finally {
				this.listView.EndUpdate();
			}
		}


		public class AutoSizeToolStripTextBox : ToolStripTextBox {
			/// <summary>
			/// Gives the box the strip width left after the overflow button, the widths of other
			/// visible items and every visible item's margin; several such boxes share it equally.
			/// For example, a 400-pixel strip with two 24-pixel buttons of margin 4 and this box
			/// with margin 2 gives 400-28-28-2 = 342. The result is never below DefaultSize.Width,
			/// and on overflow or a vertical strip DefaultSize is used as is.
			/// </summary>
			public override Size GetPreferredSize(Size constrainingSize) {
				var owner = this.Owner;
				if (this.IsOnOverflow || owner.Orientation == Orientation.Vertical) {
					return DefaultSize;
				}

				int width = owner.DisplayRectangle.Width;
				if (owner.OverflowButton.Visible == true) {
					width -= (owner.OverflowButton.Width + owner.OverflowButton.Margin.Horizontal);
				}
				int otherItemCount = 0;
				foreach (ToolStripItem item in this.Owner.Items) {
					if (item.IsOnOverflow)
						continue;
					if (item is AutoSizeToolStripTextBox)
						++otherItemCount;
					else
						width -= item.Width;
					width -= item.Margin.Horizontal;
				}
				if (otherItemCount > 1) {
					width /= otherItemCount;
				}
				if (width < DefaultSize.Width) {
					width = DefaultSize.Width;
				}
				var size = base.GetPreferredSize(constrainingSize);
				size.Width = width;
				return size;
			}
		}
		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.ColumnHeader columnHeaderTypeName;
		private Wisej.Design.Controls.ToolStripWithoutBorder toolStrip;
		private System.Windows.Forms.ToolStripButton viewList;
		private System.Windows.Forms.ToolStripButton viewDetails;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.PictureBox pictureBoxLoader;
		private System.Windows.Forms.Label labelCount;
		private ClassPickerDialogBase.AutoSizeToolStripTextBox filter;
		private System.Windows.Forms.ToolStripButton clearFilter;
		private System.Windows.Forms.Timer timerSearch;
		private System.Windows.Forms.ToolStripButton refreshList;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassPickerDialogBase));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderTypeName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.toolStrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
			this.viewList = new System.Windows.Forms.ToolStripButton();
			this.viewDetails = new System.Windows.Forms.ToolStripButton();
			this.filter = new ClassPickerDialogBase.AutoSizeToolStripTextBox();
			this.clearFilter = new System.Windows.Forms.ToolStripButton();
			this.refreshList = new System.Windows.Forms.ToolStripButton();
			this.pictureBoxLoader = new System.Windows.Forms.PictureBox();
			this.labelCount = new System.Windows.Forms.Label();
			this.timerSearch = new System.Windows.Forms.Timer(this.components);
			this.toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoader)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// listView
			// 
			resources.ApplyResources(this.listView, "listView");
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderTypeName,
			this.columnHeaderDescription});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.LargeImageList = this.imageList;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.SmallImageList = this.imageList;
			this.listView.TileSize = new System.Drawing.Size(150, 32);
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Tile;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			// 
			// columnHeaderTypeName
			// 
			resources.ApplyResources(this.columnHeaderTypeName, "columnHeaderTypeName");
			// 
			// columnHeaderDescription
			// 
			resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.viewList,
			this.viewDetails,
			this.filter,
			this.clearFilter,
			this.refreshList});
			this.toolStrip.Name = "toolStrip";
			// 
			// viewList
			// 
			this.viewList.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.viewList.Checked = true;
			this.viewList.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.viewList, "viewList");
			this.viewList.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.viewList.Name = "viewList";
			this.viewList.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.viewList.Click += new System.EventHandler(this.viewList_Click);
			// 
			// viewDetails
			// 
			this.viewDetails.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.viewDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.viewDetails, "viewDetails");
			this.viewDetails.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.viewDetails.Name = "viewDetails";
			this.viewDetails.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.viewDetails.Click += new System.EventHandler(this.viewDetails_Click);
			// 
			// filter
			// 
			this.filter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.filter, "filter");
			this.filter.Name = "filter";
			this.filter.TextChanged += new System.EventHandler(this.filter_TextChanged);
			// 
			// clearFilter
			// 
			this.clearFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.clearFilter, "clearFilter");
			this.clearFilter.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.clearFilter.Name = "clearFilter";
			this.clearFilter.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.clearFilter.Click += new System.EventHandler(this.clearFilter_Click);
			// 
			// refreshList
			// 
			this.refreshList.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.refreshList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.refreshList.Image = Resources.refresh;
			resources.ApplyResources(this.refreshList, "refreshList");
			this.refreshList.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.refreshList.Name = "refreshList";
			this.refreshList.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.refreshList.Click += new System.EventHandler(this.refreshList_Click);
			// 
			// pictureBoxLoader
			// 
			resources.ApplyResources(this.pictureBoxLoader, "pictureBoxLoader");
			this.pictureBoxLoader.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxLoader.Name = "pictureBoxLoader";
			this.pictureBoxLoader.TabStop = false;
			// 
			// labelCount
			// 
			resources.ApplyResources(this.labelCount, "labelCount");
			this.labelCount.Name = "labelCount";
			// 
			// timerSearch
			// 
			this.timerSearch.Interval = 200;
			this.timerSearch.Tick += new System.EventHandler(this.timerSearch_Tick);
			// 
			// ClassPickerDialogBase
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelCount);
			this.Controls.Add(this.pictureBoxLoader);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MinimizeBox = false;
			this.Name = "ClassPickerDialogBase";
			this.ShowInTaskbar = false;
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddControlEditorUI_FormClosing);
			this.Shown += new System.EventHandler(this.BaseClassPickerUI_Shown);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoader)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
