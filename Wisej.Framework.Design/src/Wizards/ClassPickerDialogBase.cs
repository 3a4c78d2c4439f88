using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using System.Drawing;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Lists the types that derive from BaseType, taken from the Wisej assembly plus the shared
	/// types found through an IServiceProvider or a DTE, grouped under their nearest Wisej base
	/// type.
	/// </summary>
	internal class ClassPickerDialogBase : Form
	{
		private EnvDTE.DTE dte;
		private string countTemplate;
		private IServiceProvider provider;
		private ListViewItem[] listItems;

		private System.ComponentModel.IContainer components;
		private Button buttonCancel;
		private Button buttonOK;
		private ListView listView;
		private Label label1;
		private ColumnHeader columnHeaderDescription;
		private ColumnHeader columnHeaderTypeName;
		private Wisej.Design.Controls.ToolStripWithoutBorder toolStrip;
		private ToolStripButton viewList;
		private ToolStripButton viewDetails;
		private ImageList imageList;
		private PictureBox pictureBoxLoader;
		private Label labelCount;
		private AutoSizeToolStripTextBox filter;
		private ToolStripButton clearFilter;
		private System.Windows.Forms.Timer timerSearch;
		private ToolStripButton refreshList;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassPickerDialogBase"/> class.
		/// </summary>
		public ClassPickerDialogBase()
		{
			this.InitializeComponent();

			// The designer text of labelCount serves as the format template for every count
			// update, so it must be read before anything rewrites the label.
			this.countTemplate = this.labelCount.Text;

			// LoadTypes runs inside Task.Run and sets labelCount from a worker thread; this static
			// switch stops that call from throwing, for every control in the process.
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
		}

		/// <summary>
		/// Gets the type selected by the user.
		/// </summary>
		public Type SelectedType { get; private set; }

		/// <summary>
		/// Gets or sets the base type of the types to list.
		/// </summary>
		public virtual Type BaseType { get; set; }

		/// <summary>
		/// Determines whether the specified type can be shown.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		protected virtual bool CanShow(Type type)
		{
			if (type == null)
			{
				return false;
			}

			// IsSubclassOf is false for the type itself, so the equality test is what lets
			// BaseType itself be listed.
			if (type != this.BaseType && !type.IsSubclassOf(this.BaseType))
			{
				return false;
			}

			if (type.IsAbstract || type.IsNested || !this.ShowInToolbox(type))
			{
				return false;
			}

			// public controls only.
			var wisejAssembly = typeof(Wisej.Web.Control).Assembly;
			// Visibility is only enforced on types from the Wisej assembly; shared types from
			// other assemblies pass whether public or not.
			if (!type.IsPublic && type.Assembly == wisejAssembly)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Shows the UI.
		/// </summary>
		/// <param name="dte"></param>
		/// <returns></returns>
		public DialogResult ShowDialog(object dte)
		{
			if (dte == null)
			{
				return DialogResult.Cancel;
			}

			// A non-null object that is not an EnvDTE.DTE leaves this.dte null, so the dialog
			// opens with nothing loaded.
			this.dte = dte as EnvDTE.DTE;
			return base.ShowDialog();
		}

		/// <summary>
		/// Shows the UI.
		/// </summary>
		/// <param name="provider"></param>
		/// <returns></returns>
		public DialogResult ShowDialog(IServiceProvider provider)
		{
			if (provider == null)
			{
				return DialogResult.Cancel;
			}

			this.provider = provider;
			return base.ShowDialog();
		}

		/// <summary>
		/// Raises the <see cref="Form.FormClosed"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			this.dte = null;
			base.OnFormClosed(e);
		}

		private async void BaseClassPickerUI_Shown(object sender, EventArgs e)
		{
			// Skipped in design mode so that opening the form in a designer does not scan
			// assemblies.
			if (!this.DesignMode)
			{
				DesignerUtils.RestoreDialogBounds(this);
				await this.FillTypeList();
			}
		}

		/// <summary>
		/// When both are set, the provider wins over the DTE. The types load on a background
		/// thread and are listed on the dialog's thread; BeginUpdate is held across both and only
		/// released after the filter is reapplied.
		/// </summary>
		private async Task FillTypeList()
		{
			this.listView.BeginUpdate();

			// show the busy sign.
			this.pictureBoxLoader.Show();
			this.labelCount.Visible = true;
			this.labelCount.Text = string.Format(countTemplate, 0);

			// load the types on a background thread.
			Type[] types = await Task.Run(() =>
			{
				if (this.provider != null)
				{
					return this.LoadTypes(this.provider);
				}
				else if (this.dte != null)
				{
					return this.LoadTypes(this.dte);
				}
				return null;
			});

			// list them on the dialog's thread.
			if (this.provider != null || this.dte != null)
			{
				this.PopulateTypeList(types);
			}

			// need to apply the filter again 
			if(this.filter.Text != "")
            {
				this.FilterItemList(this.filter.Text);
            }

			// hide the busy sign.
			this.pictureBoxLoader.Hide();
			this.listView.EndUpdate();
		}

		/// <summary>
		/// Expects types sorted by Wisej base type: a new group starts whenever the base type
		/// changes, so unsorted input would create repeated groups with the same name. Null input
		/// leaves the list and listItems empty.
		/// </summary>
		private void PopulateTypeList(Type[] types)
		{
			Type group = null;
			ListViewGroup lvg = null;

			this.listView.Items.Clear();

			if (types != null)
			{
				for (int i = 0; i < types.Length; i++)
				{
					var type = types[i];
					var baseType = this.GetWisejBaseType(type);
					if (baseType == null)
					{
						continue;
					}

					if (baseType != group)
					{
						group = baseType;
						lvg = new ListViewGroup(group.Name);
						this.listView.Groups.Add(lvg);
					}

					var item = this.CreateListItem(type, lvg);
					if (item != null)
					{
						this.listView.Items.Add(item);
					}
				}
			}

			// keep a copy of the list for filtering.
			this.listItems = new ListViewItem[this.listView.Items.Count];
			this.listView.Items.CopyTo(this.listItems, 0);
		}

		/// <summary>
		/// Returns the first type in the chain, starting with t itself, that is declared in the
		/// Wisej assembly, or null if none is. t must not be null on entry.
		/// </summary>
		private Type GetWisejBaseType(Type t)
		{
			do
			{
				if (t.Assembly == typeof(Wisej.Web.Control).Assembly)
				{
					break;
				}

				t = t.BaseType;
			} while (t != null);

			return t;
		}

		private ListViewItem CreateListItem(Type type, ListViewGroup group)
		{
			var item = new ListViewItem(type.Name)
			{
				Tag = type,
				Group = group,
			};

			// Without a DescriptionAttribute the item has no second subitem, and the description
			// column stays blank.
			var d = TypeDescriptor.GetAttributes(type)[typeof(DescriptionAttribute)] as DescriptionAttribute;
			if (d != null)
			{
				item.SubItems.Add(d.Description);
			}

			item.ImageKey = this.GetToolboxBitmapKey(type);

			return item;
		}

		/// <summary>
		/// Determines whether the specified type can be shown in the toolbox.
		/// </summary>
		/// <param name="type">Type to test for the <see cref="ToolboxItemAttribute"/>.</param>
		/// <returns>The <see cref="bool"/> value indicating whether the specified type can be shown in the toolbox.</returns>
		protected bool ShowInToolbox(Type type)
		{
			var da = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
			// [ToolboxItem(false)] yields an attribute with a null ToolboxItemType, so such types
			// are hidden as well as those without the attribute.
			return (da != null && da.ToolboxItemType != null);
		}

		private string GetToolboxBitmapKey(Type type)
		{
			string key = type.FullName;
			// Icons are keyed by full type name and created only once; the image list keeps them
			// across refreshes.
			if (this.imageList.Images.IndexOfKey(key) == -1)
			{
				var tbi = new ToolboxItem(type);
				if (tbi.Bitmap != null)
				this.imageList.Images.Add(key,
					(Image)tbi.Bitmap);
			}
			return key;
		}

		/// <summary>
		/// Loads a list of types using the <see cref="IServiceProvider"/>.
		/// </summary>
		/// <param name="provider">Service provider.</param>
		/// <returns>List of types.</returns>
		private Type[] LoadTypes(IServiceProvider provider)
		{
			// cancel waiting for shared types when the form is not visible anymore.
			if(!this.Visible)
            {
				return null;
            }

			var allTypes = new List<Type>();

			var wisejAssembly = typeof(Wisej.Web.Control).Assembly;
			try
			{
				foreach (var type in wisejAssembly.GetTypes())
				{
					// Closing the dialog abandons the scan; the null return empties the list.
					if(!this.Visible)
                    {
						return null;
                    }

					if (this.CanShow(type))
					{
						allTypes.Add(type);
					}
				}

				// load the shared types only.
				var types = DesignerUtils.GetTypes(provider, this.BaseType);
				if (types != null && types.Count > 0)
				{
					foreach (Type type in types)
					{
						if (!this.Visible)
						{
							return null;
						}

						// Contains prevents a type found in both sources from being listed twice.
						if (this.CanShow(type) && !allTypes.Contains(type))
						{
							allTypes.Add(type);
						}
					}
				}
			}
			catch { }

			this.labelCount.Text = string.Format(countTemplate, allTypes.Count);
			// Sorting by base-type name keeps each group contiguous. OrderBy is stable, so Wisej
			// types stay ahead of shared types within a group.
			return allTypes.OrderBy(i => this.GetWisejBaseType(i).Name).ToArray();
		}

		/// <summary>
		/// Loads a list of types using the <see cref="EnvDTE.DTE"/>.
		/// </summary>
		/// <param name="dte"></param>
		/// <returns></returns>
		private Type[] LoadTypes(EnvDTE.DTE dte)
		{
			// cancel waiting for shared types when the form is not visible anymore.
			if (!this.Visible)
			{
				return null;
			}

			if (dte == null)
			{
				return null;
			}

			var allTypes = new List<Type>();

			var wisejAssembly = typeof(Wisej.Web.Control).Assembly;
			try
			{
				foreach (var type in wisejAssembly.GetTypes())
				{
					if (!this.Visible)
					{
						return null;
					}

					if (this.CanShow(type))
					{
						allTypes.Add(type);
					}
				}

				// load the shared types only.
				foreach (Type type in VisualStudio.GetTypes(dte, this.BaseType))
				{
					if (!this.Visible)
					{
						return null;
					}

					if (this.CanShow(type) && !allTypes.Contains(type))
					{
						allTypes.Add(type);
					}
				}
			}
			catch { }

			this.labelCount.Text = string.Format(countTemplate, allTypes.Count);
			return allTypes.OrderBy(i => this.GetWisejBaseType(i).Name).ToArray();
		}

		private void viewDetails_Click(object sender, EventArgs e)
		{
			this.viewList.Checked = false;
			this.viewDetails.Checked = true;
			this.listView.View = View.Details;
			// A width of -1 sizes the column to its longest entry.
			this.columnHeaderDescription.Width = -1;
		}

		private void viewList_Click(object sender, EventArgs e)
		{
			this.viewList.Checked = true;
			this.viewDetails.Checked = false;
			// The list button switches to Tile view.
			this.listView.View = View.Tile;
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With MultiSelect off this takes the single selection. Clearing the selection leaves
			// SelectedType at its last value.
			foreach (ListViewItem item in this.listView.SelectedItems)
			{
				this.SelectedType = (Type)item.Tag;
				break;
			}
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void AddControlEditorUI_FormClosing(object sender, FormClosingEventArgs e)
		{
			DesignerUtils.SaveDialogBounds(this);
		}

		private async void refreshList_Click(object sender, EventArgs e)
		{
			await this.FillTypeList();
		}

		private void clearFilter_Click(object sender, EventArgs e)
		{
			this.filter.Text = "";
		}

		private void filter_TextChanged(object sender, EventArgs e)
		{
			// Restarting the 200 ms timer on each keystroke means filtering runs only once typing
			// pauses.
			this.timerSearch.Stop();
			this.timerSearch.Start();

			this.clearFilter.Enabled = this.filter.Text != "";
		}

		private void timerSearch_Tick(object sender, EventArgs e)
		{
			this.timerSearch.Stop();
			FilterItemList(this.filter.Text);
		}

		/// <summary>
		/// Matches the name or the group name case-insensitively and hides groups while filtering.
		/// Empty text restores the full list with groups. The early return still reaches EndUpdate
		/// through finally.
		/// </summary>
		private void FilterItemList(string text)
		{
			if (this.listItems != null && this.listItems.Length > 0)
			{
				this.listView.BeginUpdate();
				this.listView.Items.Clear();
				try
				{
					if (text == "")
					{
						this.listView.ShowGroups = true;
						this.listView.Items.AddRange(this.listItems);
						return;
					}

					this.listView.ShowGroups = false;
					this.listView.Items.AddRange(this.listItems
						.Where(item =>
						{
							var name = item.Text;
							var group = item.Group?.Name ?? "";
							return name.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1 ||
								   group.IndexOf(text, StringComparison.OrdinalIgnoreCase) > -1;
						})
						.ToArray());
				}
				finally
				{
					this.listView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassPickerDialogBase));
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.listView = new ListView();
			this.columnHeaderTypeName = new ColumnHeader();
			this.columnHeaderDescription = new ColumnHeader();
			this.imageList = new ImageList(this.components);
			this.label1 = new Label();
			this.toolStrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
			this.viewList = new ToolStripButton();
			this.viewDetails = new ToolStripButton();
			this.filter = new AutoSizeToolStripTextBox();
			this.clearFilter = new ToolStripButton();
			this.refreshList = new ToolStripButton();
			this.pictureBoxLoader = new PictureBox();
			this.labelCount = new Label();
			this.timerSearch = new System.Windows.Forms.Timer(this.components);
			this.toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoader)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// listView
			// 
			resources.ApplyResources(this.listView, "listView");
			this.listView.Columns.AddRange(new ColumnHeader[] {
				this.columnHeaderTypeName,
				this.columnHeaderDescription});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.LargeImageList = this.imageList;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.SmallImageList = this.imageList;
			this.listView.TileSize = new Size(150, 32);
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = View.Tile;
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
			this.listView.DoubleClick += new EventHandler(this.listView_DoubleClick);
			// 
			// columnHeaderTypeName
			// 
			resources.ApplyResources(this.columnHeaderTypeName, "columnHeaderTypeName");
			// 
			// columnHeaderDescription
			// 
			resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = Color.Transparent;
			this.imageList.Images.SetKeyName(0, "MenuBar.bmp");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.viewList,
				this.viewDetails,
				this.filter,
				this.clearFilter,
				this.refreshList});
			this.toolStrip.Name = "toolStrip";
			// 
			// viewList
			// 
			this.viewList.Alignment = ToolStripItemAlignment.Right;
			this.viewList.Checked = true;
			this.viewList.CheckState = CheckState.Checked;
			this.viewList.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.viewList, "viewList");
			this.viewList.Margin = new Padding(2, 1, 2, 2);
			this.viewList.Name = "viewList";
			this.viewList.Padding = new Padding(0, 1, 0, 2);
			this.viewList.Click += new EventHandler(this.viewList_Click);
			// 
			// viewDetails
			// 
			this.viewDetails.Alignment = ToolStripItemAlignment.Right;
			this.viewDetails.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.viewDetails, "viewDetails");
			this.viewDetails.Margin = new Padding(2, 1, 2, 2);
			this.viewDetails.Name = "viewDetails";
			this.viewDetails.Padding = new Padding(0, 1, 0, 2);
			this.viewDetails.Click += new EventHandler(this.viewDetails_Click);
			// 
			// filter
			// 
			this.filter.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(this.filter, "filter");
			this.filter.Name = "filter";
			this.filter.TextChanged += new EventHandler(this.filter_TextChanged);
			// 
			// clearFilter
			// 
			this.clearFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.clearFilter, "clearFilter");
			this.clearFilter.Margin = new Padding(2, 1, 2, 2);
			this.clearFilter.Name = "clearFilter";
			this.clearFilter.Padding = new Padding(0, 1, 0, 2);
			this.clearFilter.Click += new EventHandler(this.clearFilter_Click);
			// 
			// refreshList
			// 
			this.refreshList.Alignment = ToolStripItemAlignment.Right;
			this.refreshList.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.refreshList.Image = Resources.refresh;
			resources.ApplyResources(this.refreshList, "refreshList");
			this.refreshList.Margin = new Padding(2, 1, 2, 2);
			this.refreshList.Name = "refreshList";
			this.refreshList.Padding = new Padding(0, 1, 0, 2);
			this.refreshList.Click += new EventHandler(this.refreshList_Click);
			// 
			// pictureBoxLoader
			// 
			resources.ApplyResources(this.pictureBoxLoader, "pictureBoxLoader");
			this.pictureBoxLoader.BackColor = SystemColors.Window;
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
			this.timerSearch.Tick += new EventHandler(this.timerSearch_Tick);
			// 
			// ClassPickerDialogBase
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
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
			this.SizeGripStyle = SizeGripStyle.Show;
			this.FormClosing += new FormClosingEventHandler(this.AddControlEditorUI_FormClosing);
			this.Shown += new EventHandler(this.BaseClassPickerUI_Shown);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoader)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Handles the resizing of the textbox.
		/// </summary>
		public class AutoSizeToolStripTextBox : ToolStripTextBox
		{
			/// <summary>
			/// Calculate the size of the text box.
			/// </summary>
			/// <param name="constrainingSize"></param>
			/// <returns></returns>
			public override Size GetPreferredSize(Size constrainingSize)
			{
				// Get the owning toolstrip
				ToolStrip owner = this.Owner;

				// Make sure all calculations should proceed
				if (this.IsOnOverflow || owner.Orientation == Orientation.Vertical)
				{
					// Overflowed items and vertical strips keep the default width.
					return this.DefaultSize;
				}

				// Get the available width from the owner
				int availableWidth = owner.DisplayRectangle.Width;

				// Subtract space for overflow button, if visible
				if (owner.OverflowButton.Visible)
				{
					availableWidth = availableWidth -
						owner.OverflowButton.Width -
						owner.OverflowButton.Margin.Horizontal;
				}

				// Find the remaining space
				int remainingWidth = 0;
				foreach (ToolStripItem item in this.Owner.Items)
				{
					if (!item.IsOnOverflow)
					{
						if (item is AutoSizeToolStripTextBox)
						{
							remainingWidth++;
							availableWidth -= item.Margin.Horizontal;
						}
						else
						{
							availableWidth = availableWidth -
								item.Width -
								item.Margin.Horizontal;
						}
					}
				}

				// Divide the remaining space between
				// any auto sizing text boxes
				if (remainingWidth > 1)
				{
					// The leftover width is shared equally: 300 pixels across two auto-size boxes
					// gives 150 each, never less than DefaultSize.Width.
					availableWidth /= remainingWidth;
				}

				if (availableWidth < this.DefaultSize.Width)
				{
					availableWidth = this.DefaultSize.Width;
				}

				// Calculate the base preferred size based
				// on the available width
				var preferredSize = base.GetPreferredSize(constrainingSize);
				preferredSize.Width = availableWidth;
				return preferredSize;
			}
		}
	}
}
