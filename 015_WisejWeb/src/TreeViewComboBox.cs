using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// TreeViewComboBox represents a ComboBox that shows a TreeView in its drop down.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TreeViewComboBox))]
	[SRDescription("DescriptionTreeViewComboBox")]
	[DefaultEvent("SelectedItemChanged")]
	[DefaultProperty("Nodes")]
	[Designer("Wisej.Web.Design.TreeViewComboBoxDesigner, Wisej.Web.Design")]
	public class TreeViewComboBox : UserComboBox
	{
		/// <summary>
		/// Backing store for Text, filled from the selected node's text rather than from an item
		/// list.
		/// </summary>
		string _text = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewComboBox"/> class.
		/// </summary>
		public TreeViewComboBox()
		{
			// Assigned through the overriding setter so the tree's key, select and double-click
			// handlers get attached. Single selection keeps SelectedItem a single node.
			DropDownControl = new TreeView() { SelectionMode = SelectionMode.One };
			base.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Returns the <see cref="TreeView"/> shown in the drop down.
		/// </summary>
		[Browsable(false)]
		public TreeView TreeView
		{
			get
			{
				return (TreeView)base.DropDownControl;
			}
		}

		/// <summary>
		/// Gets or sets the TreeView control to show in the drop down.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control DropDownControl
		{
			get
			{
				return base.DropDownControl;
			}

			set
			{
				// Null is rejected because TreeView, Nodes, SelectedItem and the image properties
				// all dereference the drop-down control.
				if (value == null)
					throw new ArgumentNullException("value");

				if (base.DropDownControl != value)
				{
					TreeView oldTreeView = this.TreeView;
					if (oldTreeView != null)
					{
						// Detaches the old tree so its events no longer change this combo's text
						// or selection.
						oldTreeView.KeyDown -= new KeyEventHandler(NewTreeView_KeyDown);
						oldTreeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);
						oldTreeView.NodeMouseDoubleClick -= new TreeNodeMouseClickEventHandler(NewTreeView_NodeMouseDoubleClick);
					}

					// Any value that is not a TreeView throws InvalidCastException here, before
					// any state changes.
					TreeView newTreeView = (TreeView)value;
					newTreeView.Height = DropDownHeight;
					newTreeView.KeyDown += new KeyEventHandler(NewTreeView_KeyDown);
					newTreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
					newTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(NewTreeView_NodeMouseDoubleClick);

					// Handlers are attached before the base setter runs, so the tree is fully
					// wired once it becomes the drop-down control.
					base.DropDownControl = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected node.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNode SelectedItem
		{
			get
			{
				return this.TreeView.SelectedNode;
			}
			set
			{
				this.TreeView.SelectedNode = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the selected node, counting all nodes in depth-first order.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ComboBoxSelectedIndexDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int SelectedIndex
		{
			get
			{
				int index = 0;
				return GetSelectedNodeIndex(Nodes, SelectedItem, ref index);
			}
			set
			{
				// -1 clears the selection. An index past the last node selects nothing and leaves
				// the current selection unchanged.
				if (value < -1)
					throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidArgument", new object[] { "SelectedIndex", value }));

				int index = value;
				SetSelectedNodeByIndex(Nodes, ref index);
			}
		}

		/// <summary>
		/// Walks nodes depth-first and shares one counter across the recursion. Each visited node
		/// uses up one position, and the node reached at 0 is selected. For example, with roots A
		/// (children A1, A2) and B, index 3 selects B.
		/// </summary>
		private bool SetSelectedNodeByIndex(TreeNodeCollection nodes, ref int index)
		{
			if (index == -1)
			{
				this.TreeView.SelectedNode = null;
				return true;
			}

			foreach (TreeNode node in nodes)
			{
				if (index == 0)
				{
					this.TreeView.SelectedNode = node;
					return true;
				}

				index--;

				// Returning true stops the walk as soon as a descendant has been selected.
				if (node.NodeCount > 0 && SetSelectedNodeByIndex(node.Nodes, ref index))
					return true;
			}

			return false;
		}

		private int GetSelectedNodeIndex(TreeNodeCollection nodes, TreeNode selectedNode, ref int index)
		{
			if (selectedNode == null)
				return -1;

			foreach (TreeNode node in nodes)
			{
				if (node == selectedNode)
					return index;

				index++;

				if (node.NodeCount > 0 && GetSelectedNodeIndex(node.Nodes, selectedNode, ref index) > -1)
					return index;
			}

			return -1;
		}

		/// <summary>
		/// Returns the text of the selected node.
		/// </summary>
		[Bindable(false)]
		[Localizable(false)]
		[Browsable(false)]
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				// Null is stored as an empty string, so Text never returns null.
				value = value ?? string.Empty;
				if (this._text != value)
				{
					this._text = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Watermark
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object DataSource
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DisplayMember
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string ValueMember
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowHtml
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool SpellCheck
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AutoCompleteMode AutoCompleteMode
		{
			get { return AutoCompleteMode.None; }
			set { }
		}

		/// <summary>
		/// Always <see cref="ComboBoxStyle.DropDownList"/>.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(ComboBoxStyle.DropDownList)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ComboBoxStyle DropDownStyle
		{
			get { return ComboBoxStyle.DropDownList; }
			set { }
		}

		/// <summary>
		/// Not used.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ComboBox.ObjectCollection Items
		{
			get { return null; }
		}

		/// <summary>
		/// Returns the collection of root nodes.
		/// </summary>
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewNodesDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeNodeCollection Nodes
		{
			get
			{
				return this.TreeView.Nodes;
			}
		}

		/// <summary>
		/// Gets or sets the ImageList used by the tree nodes.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewImageListDescr")]
		public ImageList ImageList
		{
			get
			{
				return this.TreeView.ImageList;
			}
			set
			{
				this.TreeView.ImageList = value;
			}
		}

		/// <summary>
		/// Gets or sets the default image index of the tree nodes.
		/// </summary>
		[DefaultValue(-1)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("ImageList")]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewImageIndexDescr")]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public int ImageIndex
		{
			get
			{
				return this.TreeView.ImageIndex;
			}
			set
			{
				this.TreeView.ImageIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the default image key of the tree nodes.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[RelatedImageList("ImageList")]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewImageKeyDescr")]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageKey
		{
			get
			{
				return this.TreeView.ImageKey;
			}
			set
			{
				this.TreeView.ImageKey = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the tree nodes are sorted.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewSortedDescr")]
		public override bool Sorted
		{
			get
			{
				return this.TreeView.Sorted;
			}
			set
			{
				this.TreeView.Sorted = value;
			}
		}

		/// <summary>
		/// Gets or sets the comparer used to sort the tree nodes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior")]
		[SRDescription("TreeViewNodeSorterDescr")]
		public IComparer<TreeNode> TreeViewNodeSorter
		{
			get
			{
				return this.TreeView.TreeViewNodeSorter;
			}
			set
			{
				this.TreeView.TreeViewNodeSorter = value;
			}
		}

		/// <summary>
		/// No item collection is used.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override ComboBox.ObjectCollection CreateItemCollection()
		{
			// No item collection exists, which is why Items returns null.
			return null;
		}

		private void NewTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter closes the drop-down, because keyboard selection does not close it on its own.
			if (e.KeyCode == Keys.Return)
				DroppedDown = false;
		}

		private void NewTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			DroppedDown = false;
		}

		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Text is refreshed before the events fire, so handlers already see the new node's
			// text.
			UpdateText();
			OnSelectedItemChanged(EventArgs.Empty);
			OnSelectedIndexChanged(EventArgs.Empty);

			// Only a mouse pick closes the drop-down. Selecting with the arrow keys keeps it open
			// so the user can move through the tree.
			if (e.Action == TreeViewAction.ByMouse)
				DroppedDown = false;
		}

		private void UpdateText()
		{
			// An empty string is used when nothing is selected.
			this.Text = this.TreeView.SelectedNode?.Text ?? string.Empty;
		}
	}
}
