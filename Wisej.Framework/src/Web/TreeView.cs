using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays a hierarchical collection of labeled items, each represented by a <see cref="TreeNode"/>.
	/// </summary>
	/// <remarks>
	/// The nodes hang from a hidden root node that the tree creates; <see cref="Nodes"/> is the
	/// root's collection. Each node is a component rendered on its own ("wisej.web.TreeNode"); the
	/// tree sends the id of its root, the selection and its own settings.
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultProperty("Nodes")]
	[DefaultEvent("AfterSelect")]
	[Designer("Wisej.Design.TreeViewDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Lists & Grids")]
	public class TreeView : Control, IWisejControl
	{
		#region Fields

		private TreeNode _root;
		private List<TreeNode> _selectedNodes = new List<TreeNode>();
		private ImagePropertySettings _imageSettings;
		private ImageList _stateImageList;
		private IComparer<TreeNode> _treeViewNodeSorter;
		private ComponentToolCollection _tools;
		private SelectionMode _selectionMode = SelectionMode.One;
		private string _pathSeparator = "\\";
		private bool _sorted;
		private bool _labelEdit;
		private bool _checkBoxes;
		private bool _showPlusMinus = true;
		private bool _virtualScroll;
		private int _prefetchItems;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeView"/> class.
		/// </summary>
		public TreeView()
		{
			// The root is hidden: its children are the top-level nodes.
			this._root = new TreeNode(this);
		}

		#endregion

		#region Events

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewBeforeCheckDescr))]
		public event TreeViewCancelEventHandler BeforeCheck
		{
			add { AddHandler(nameof(BeforeCheck), value); }
			remove { RemoveHandler(nameof(BeforeCheck), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewAfterCheckDescr))]
		public event TreeViewEventHandler AfterCheck
		{
			add { AddHandler(nameof(AfterCheck), value); }
			remove { RemoveHandler(nameof(AfterCheck), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewBeforeCollapseDescr))]
		public event TreeViewCancelEventHandler BeforeCollapse
		{
			add { AddHandler(nameof(BeforeCollapse), value); }
			remove { RemoveHandler(nameof(BeforeCollapse), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewAfterCollapseDescr))]
		public event TreeViewEventHandler AfterCollapse
		{
			add { AddHandler(nameof(AfterCollapse), value); }
			remove { RemoveHandler(nameof(AfterCollapse), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewBeforeExpandDescr))]
		public event TreeViewCancelEventHandler BeforeExpand
		{
			add { AddHandler(nameof(BeforeExpand), value); }
			remove { RemoveHandler(nameof(BeforeExpand), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewAfterExpandDescr))]
		public event TreeViewEventHandler AfterExpand
		{
			add { AddHandler(nameof(AfterExpand), value); }
			remove { RemoveHandler(nameof(AfterExpand), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewBeforeEditDescr))]
		public event NodeLabelEditEventHandler BeforeLabelEdit
		{
			add { AddHandler(nameof(BeforeLabelEdit), value); }
			remove { RemoveHandler(nameof(BeforeLabelEdit), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewAfterEditDescr))]
		public event NodeLabelEditEventHandler AfterLabelEdit
		{
			add { AddHandler(nameof(AfterLabelEdit), value); }
			remove { RemoveHandler(nameof(AfterLabelEdit), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewBeforeSelectDescr))]
		public event TreeViewCancelEventHandler BeforeSelect
		{
			add { AddHandler(nameof(BeforeSelect), value); }
			remove { RemoveHandler(nameof(BeforeSelect), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewAfterSelectDescr))]
		public event TreeViewEventHandler AfterSelect
		{
			add { AddHandler(nameof(AfterSelect), value); }
			remove { RemoveHandler(nameof(AfterSelect), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewNodeMouseClickDescr))]
		public event TreeNodeMouseClickEventHandler NodeMouseClick
		{
			add { AddHandler(nameof(NodeMouseClick), value); }
			remove { RemoveHandler(nameof(NodeMouseClick), value); }
		}

		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.TreeViewNodeMouseDoubleClickDescr))]
		public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick
		{
			add { AddHandler(nameof(NodeMouseDoubleClick), value); }
			remove { RemoveHandler(nameof(NodeMouseDoubleClick), value); }
		}

		[SRCategory(nameof(SR.CatAction)), SRDescription(nameof(SR.TreeViewNodeMouseHoverDescr))]
		public event TreeNodeMouseHoverEventHandler NodeMouseHover
		{
			add { AddHandler(nameof(NodeMouseHover), value); }
			remove { RemoveHandler(nameof(NodeMouseHover), value); }
		}

		[SRCategory(nameof(SR.CatAction)), SRDescription(nameof(SR.TreeViewNodeMouseLeaveDescr))]
		public event TreeNodeMouseHoverEventHandler NodeMouseLeave
		{
			add { AddHandler(nameof(NodeMouseLeave), value); }
			remove { RemoveHandler(nameof(NodeMouseLeave), value); }
		}

		/// <summary>
		/// Occurs when a <see cref="ComponentTool"/> in <see cref="Tools"/> is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		public event ToolClickEventHandler ToolClick
		{
			add { AddHandler(nameof(ToolClick), value); }
			remove { RemoveHandler(nameof(ToolClick), value); }
		}

		protected virtual void OnBeforeCheck(TreeViewCancelEventArgs e)
		{
			(Events[nameof(BeforeCheck)] as TreeViewCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnAfterCheck(TreeViewEventArgs e)
		{
			(Events[nameof(AfterCheck)] as TreeViewEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			(Events[nameof(BeforeCollapse)] as TreeViewCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnAfterCollapse(TreeViewEventArgs e)
		{
			(Events[nameof(AfterCollapse)] as TreeViewEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			(Events[nameof(BeforeExpand)] as TreeViewCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnAfterExpand(TreeViewEventArgs e)
		{
			(Events[nameof(AfterExpand)] as TreeViewEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			(Events[nameof(BeforeLabelEdit)] as NodeLabelEditEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			(Events[nameof(AfterLabelEdit)] as NodeLabelEditEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			(Events[nameof(BeforeSelect)] as TreeViewCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnAfterSelect(TreeViewEventArgs e)
		{
			(Events[nameof(AfterSelect)] as TreeViewEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			(Events[nameof(NodeMouseClick)] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
		{
			(Events[nameof(NodeMouseDoubleClick)] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
		{
			(Events[nameof(NodeMouseHover)] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnNodeMouseLeave(TreeNodeMouseHoverEventArgs e)
		{
			(Events[nameof(NodeMouseLeave)] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			(Events[nameof(ToolClick)] as ToolClickEventHandler)?.Invoke(this, e);
		}

		// The Raise methods are called by the nodes: the tree's handlers run first, then the
		// handlers attached to the node itself. A cancel set by the tree's handlers is seen by the
		// node's handlers, which may still change it.

		internal void RaiseBeforeCheck(TreeViewCancelEventArgs e)
		{
			this.OnBeforeCheck(e);
			e.Node?.RaiseBeforeCheck(e);
		}

		internal void RaiseAfterCheck(TreeViewEventArgs e)
		{
			this.OnAfterCheck(e);
			e.Node?.RaiseAfterCheck(e);
		}

		internal void RaiseBeforeCollapse(TreeViewCancelEventArgs e)
		{
			this.OnBeforeCollapse(e);
			e.Node?.RaiseBeforeCollapse(e);
		}

		internal void RaiseAfterCollapse(TreeViewEventArgs e)
		{
			this.OnAfterCollapse(e);
			e.Node?.RaiseAfterCollapse(e);
		}

		internal void RaiseBeforeExpand(TreeViewCancelEventArgs e)
		{
			this.OnBeforeExpand(e);
			e.Node?.RaiseBeforeExpand(e);
		}

		internal void RaiseAfterExpand(TreeViewEventArgs e)
		{
			this.OnAfterExpand(e);
			e.Node?.RaiseAfterExpand(e);
		}

		internal void RaiseBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			this.OnBeforeLabelEdit(e);
			e.Node?.RaiseBeforeLabelEdit(e);
		}

		internal void RaiseAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			this.OnAfterLabelEdit(e);
			e.Node?.RaiseAfterLabelEdit(e);
		}

		private void RaiseBeforeSelect(TreeViewCancelEventArgs e)
		{
			this.OnBeforeSelect(e);
			e.Node?.RaiseBeforeSelect(e);
		}

		private void RaiseAfterSelect(TreeViewEventArgs e)
		{
			this.OnAfterSelect(e);
			e.Node?.RaiseAfterSelect(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the hidden root node; its children are the top-level <see cref="Nodes"/>.
		/// </summary>
		internal TreeNode Root
		{
			get { return this._root; }
		}

		/// <summary>
		/// Gets the collection of tree nodes that are assigned to the tree view control.
		/// </summary>
		[MergableProperty(false)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewNodesDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeNodeCollection Nodes
		{
			get { return this._root.Nodes; }
		}

		/// <summary>
		/// Gets or sets the tree node that is currently selected in the tree view control.
		/// </summary>
		/// <remarks>
		/// Setting the node raises <see cref="BeforeSelect"/>, which can cancel the change, selects only
		/// that node, expands its parents and raises <see cref="AfterSelect"/>. Null clears the selection.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNode SelectedNode
		{
			get
			{
				var nodes = this.SelectedNodes;
				return nodes.Length > 0 ? nodes[0] : null;
			}
			set
			{
				if (value != null && value.TreeView != this)
					throw new ArgumentException(SR.GetString("InvalidArgument", "SelectedNode", value.Text), nameof(value));

				var nodes = this.SelectedNodes;
				if (value == null ? nodes.Length == 0 : (nodes.Length == 1 && nodes[0] == value))
					return;

				if (value != null)
				{
					var e = new TreeViewCancelEventArgs(value, false, TreeViewAction.Unknown);
					RaiseBeforeSelect(e);
					if (e.Cancel)
						return;
				}

				SetSelection(value == null ? new TreeNode[0] : new[] { value }, true);
				RaiseAfterSelect(new TreeViewEventArgs(value, TreeViewAction.Unknown));
			}
		}

		/// <summary>
		/// Gets the nodes currently selected, in the order they were selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNode[] SelectedNodes
		{
			get
			{
				// nodes removed from the tree, or deselected by the node itself, drop out.
				this._selectedNodes.RemoveAll(n => n.TreeView != this || !n.IsSelected || n.IsDisposed);
				return this._selectedNodes.ToArray();
			}
		}

		/// <summary>
		/// Gets or sets how many nodes the user can select.
		/// </summary>
		[DefaultValue(SelectionMode.One)]
		[SRCategory(nameof(SR.CatBehavior))]
		public SelectionMode SelectionMode
		{
			get { return this._selectionMode; }
			set
			{
				if (this._selectionMode != value)
				{
					this._selectionMode = value;

					// a narrower mode keeps only the first selected node (or none).
					var nodes = this.SelectedNodes;
					if (value == SelectionMode.None && nodes.Length > 0)
						SetSelection(new TreeNode[0], false);
					else if (value == SelectionMode.One && nodes.Length > 1)
						SetSelection(new[] { nodes[0] }, false);

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> that contains the images used by the tree nodes.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageListDescr))]
		public ImageList ImageList
		{
			get { return this._imageSettings?.ImageList; }
			set
			{
				if (this.ImageList != value)
				{
					this.ImageSettings.ImageList = value;
					// node icons are resolved from the tree's list when each node renders.
					UpdateNodes(this.Nodes);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> that contains the state images of the tree nodes.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		public ImageList StateImageList
		{
			get { return this._stateImageList; }
			set
			{
				if (this._stateImageList != value)
				{
					this._stateImageList = value;
					UpdateNodes(this.Nodes);
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the default image of the nodes.
		/// </summary>
		[DefaultValue(-1)]
		[Localizable(true)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[RelatedImageList("ImageList")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageIndexDescr))]
		public int ImageIndex
		{
			get { return this._imageSettings?.ImageIndex ?? -1; }
			set
			{
				if (value < -1)
					throw new ArgumentOutOfRangeException(nameof(ImageIndex), SR.GetString("InvalidLowBoundArgumentEx", "ImageIndex", value, -1));

				this.ImageSettings.ImageIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the key of the default image of the nodes.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[TypeConverter(typeof(ImageKeyConverter))]
		[RelatedImageList("ImageList")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewImageKeyDescr))]
		public string ImageKey
		{
			get { return this._imageSettings?.ImageKey ?? string.Empty; }
			set { this.ImageSettings.ImageKey = value; }
		}

		private ImagePropertySettings ImageSettings
		{
			get { return this._imageSettings ?? (this._imageSettings = new ImagePropertySettings(this)); }
		}

		/// <summary>
		/// Gets or sets whether the nodes are kept sorted.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewSortedDescr))]
		public bool Sorted
		{
			get { return this._sorted; }
			set
			{
				if (this._sorted != value)
				{
					this._sorted = value;
					if (value)
						this.Sort();
				}
			}
		}

		/// <summary>
		/// Gets or sets the comparer used to sort the nodes; null sorts by <see cref="TreeNode.Text"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewNodeSorterDescr))]
		public IComparer<TreeNode> TreeViewNodeSorter
		{
			get { return this._treeViewNodeSorter; }
			set
			{
				if (this._treeViewNodeSorter != value)
				{
					this._treeViewNodeSorter = value;
					// a new sorter reorders the nodes at once.
					if (value != null)
						this.Sort();
				}
			}
		}

		/// <summary>
		/// Gets or sets the separator used in <see cref="TreeNode.FullPath"/>.
		/// </summary>
		[DefaultValue("\\")]
		[SRCategory(nameof(SR.CatBehavior))]
		public string PathSeparator
		{
			get { return this._pathSeparator; }
			set { this._pathSeparator = value; }
		}

		/// <summary>
		/// Gets or sets whether the user can edit the labels of the nodes.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		public bool LabelEdit
		{
			get { return this._labelEdit; }
			set
			{
				if (this._labelEdit != value)
				{
					this._labelEdit = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the nodes show a check box; a node's own <see cref="TreeNode.CheckBox"/> overrides it.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		public bool CheckBoxes
		{
			get { return this._checkBoxes; }
			set
			{
				if (this._checkBoxes != value)
				{
					this._checkBoxes = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the expand and collapse buttons are shown next to the parent nodes.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		public bool ShowPlusMinus
		{
			get { return this._showPlusMinus; }
			set
			{
				if (this._showPlusMinus != value)
				{
					this._showPlusMinus = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the client loads the nodes only when they scroll into view.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TreeViewVirtualScrollDescr))]
		public bool VirtualScroll
		{
			get { return this._virtualScroll; }
			set
			{
				if (this._virtualScroll != value)
				{
					this._virtualScroll = value;
					// the nodes switch renderer with the root's flag.
					this._root.VirtualNode = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of nodes sent at first in <see cref="VirtualScroll"/> mode.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.TreeViewPrefetchItemsDescr))]
		public int PrefetchItems
		{
			get { return this._prefetchItems; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(PrefetchItems), SR.GetString("InvalidLowBoundArgumentEx", "PrefetchItems", value, 0));

				if (this._prefetchItems != value)
				{
					this._prefetchItems = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the collection of tools shown in the tree's tool bar.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools
		{
			get { return this._tools ?? (this._tools = new ComponentToolCollection(this)); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sorts all the nodes, using <see cref="TreeViewNodeSorter"/> when it is set.
		/// </summary>
		public void Sort()
		{
			this._root.SortNodes();
		}

		/// <summary>
		/// Sends the named property to the client again with the next update.
		/// </summary>
		internal new void Update(string property)
		{
			base.Update(property);
		}

		/// <summary>
		/// Replaces the selection with the given nodes; with notify set the parents of each node
		/// are expanded and the client is asked to scroll to it.
		/// </summary>
		private void SetSelection(IList<TreeNode> nodes, bool notify)
		{
			foreach (var node in this._selectedNodes)
			{
				if (!nodes.Contains(node))
					node.IsSelected = false;
			}
			this._selectedNodes.Clear();

			foreach (var node in nodes)
			{
				if (node == null || this._selectedNodes.Contains(node))
					continue;

				if (notify)
					node.IsSelected = true;
				else
					node.SetSelected(true);

				this._selectedNodes.Add(node);
			}

			this.Update("selectedNodes");
		}

		/// <summary>
		/// Flags all the nodes of the collection and their children for re-rendering.
		/// </summary>
		private static void UpdateNodes(TreeNodeCollection nodes)
		{
			foreach (var node in nodes)
			{
				node.Update();
				if (node.NodeCount > 0)
					UpdateNodes(node.Nodes);
			}
		}

		/// <summary>
		/// Disposes the nodes and the tools with the tree.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ComponentManager.Unregister(this._tools);

			if (disposing)
			{
				this._selectedNodes.Clear();
				this._root?.Dispose();
				this._tools?.Clear(true);
				this._tools = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The root node is rendered together with the tree: once the tree is created, its nodes are.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			this._root.Created = true;
		}

		#endregion

		#region Web Events

		/// <summary>
		/// Processes the events sent by the client for the tree and its nodes.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "selectionChanged":
					ProcessSelectionChangedWebEvent(e);
					break;

				case "expand":
					ProcessExpandWebEvent(e, true);
					break;

				case "collapse":
					ProcessExpandWebEvent(e, false);
					break;

				case "nodeCheck":
					ProcessNodeCheckWebEvent(e);
					break;

				case "nodeClick":
				case "nodeDblClick":
					ProcessNodeClickWebEvent(e);
					break;

				case "nodeOver":
				case "nodeLeave":
					ProcessNodeOverWebEvent(e);
					break;

				case "beginEdit":
					ProcessBeginEditWebEvent(e);
					break;

				case "endEdit":
					ProcessEndEditWebEvent(e);
					break;

				case "toolClick":
					var tool = (ComponentTool)e.Parameters.Tool;
					if (tool != null)
						OnToolClick(new ToolClickEventArgs(tool));
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Returns the node of this tree named by the "node" parameter of an event, or null.
		/// </summary>
		private TreeNode GetEventNode(WisejEventArgs e)
		{
			var node = (TreeNode)e.Parameters.Node;
			return node != null && node.TreeView == this && !node.IsRootNode ? node : null;
		}

		private TreeViewAction GetEventAction(WisejEventArgs e)
		{
			return e.Keyboard.IsEmpty ? TreeViewAction.ByMouse : TreeViewAction.ByKeyboard;
		}

		/// <summary>
		/// The client sends the ids of the selected nodes. BeforeSelect can cancel the change of the
		/// first node, in which case the client gets the server's selection back.
		/// </summary>
		private void ProcessSelectionChangedWebEvent(WisejEventArgs e)
		{
			var selection = new List<TreeNode>();
			if (e.Parameters.Nodes != null)
			{
				foreach (var item in (IWisejComponent[])e.Parameters.Nodes)
				{
					var node = item as TreeNode;
					if (node != null && node.TreeView == this && !node.IsRootNode && !selection.Contains(node))
						selection.Add(node);
				}
			}

			if (this.SelectionMode == SelectionMode.None)
				selection.Clear();
			else if (this.SelectionMode == SelectionMode.One && selection.Count > 1)
				selection.RemoveRange(1, selection.Count - 1);

			var current = this.SelectedNodes;
			if (current.Length == selection.Count && Array.TrueForAll(current, selection.Contains))
				return;

			var action = GetEventAction(e);
			if (selection.Count > 0)
			{
				var cancel = new TreeViewCancelEventArgs(selection[0], false, action);
				RaiseBeforeSelect(cancel);
				if (cancel.Cancel)
				{
					// resend the server's selection so the client drops the user's change.
					this.Update("selectedNodes");
					return;
				}
			}

			SetSelection(selection, false);

			RaiseAfterSelect(selection.Count > 1
				? new TreeViewEventArgs(selection.ToArray(), action)
				: new TreeViewEventArgs(selection.Count == 1 ? selection[0] : null, action));
		}

		private void ProcessExpandWebEvent(WisejEventArgs e, bool expand)
		{
			var node = GetEventNode(e);
			if (node == null)
				return;

			// Expand and Collapse raise the cancelable events and send the resulting state back.
			if (expand)
				node.Expand();
			else
				node.Collapse();
		}

		private void ProcessNodeCheckWebEvent(WisejEventArgs e)
		{
			var node = GetEventNode(e);
			if (node == null)
				return;

			// the client sends null for the indeterminate state.
			var value = (bool?)e.Parameters.Checked;
			var state = value == null ? CheckState.Indeterminate : (value.Value ? CheckState.Checked : CheckState.Unchecked);
			node.SetChecked(state, GetEventAction(e));

			// a cancelled change is reverted on the client.
			if (node.CheckState != state)
				node.Update();
		}

		private void ProcessNodeClickWebEvent(WisejEventArgs e)
		{
			var node = GetEventNode(e);
			if (node == null)
				return;

			var pointer = e.Pointer;
			var location = PointToClient(pointer.Location);
			var args = new TreeNodeMouseClickEventArgs(
				node, pointer.Button, e.Type == "nodeDblClick" ? 2 : 1, location.X, location.Y, e.Role);

			if (e.Type == "nodeDblClick")
			{
				OnNodeMouseDoubleClick(args);
				node.RaiseNodeMouseDoubleClick(args);
			}
			else
			{
				OnNodeMouseClick(args);
				node.RaiseNodeMouseClick(args);
			}
		}

		private void ProcessNodeOverWebEvent(WisejEventArgs e)
		{
			var node = GetEventNode(e);
			if (node == null)
				return;

			var args = new TreeNodeMouseHoverEventArgs(node);
			if (e.Type == "nodeOver")
			{
				OnNodeMouseHover(args);
				node.RaiseNodeMouseHover(args);
			}
			else
			{
				OnNodeMouseLeave(args);
				node.RaiseNodeMouseLeave(args);
			}
		}

		private void ProcessBeginEditWebEvent(WisejEventArgs e)
		{
			var node = GetEventNode(e);
			if (node == null || !this.LabelEdit)
				return;

			node.BeginEdit();
		}

		/// <summary>
		/// The client sends the edited text, or no text when the user cancelled the editor.
		/// </summary>
		private void ProcessEndEditWebEvent(WisejEventArgs e)
		{
			var node = GetEventNode(e);
			if (node == null)
				return;

			node.IsEditing = false;

			string text = e.Parameters.Text;
			var args = new NodeLabelEditEventArgs(node, text);
			RaiseAfterLabelEdit(args);

			if (!args.CancelEdit && text != null)
				node.Text = text;
			else
				node.Update();
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Gets the appearance key for this control.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "tree";

		/// <summary>
		/// The root node and the image lists are sent before the tree.
		/// </summary>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			items.Add(this._root);

			if (this.ImageList != null)
				items.Add(this.ImageList);

			if (this._stateImageList != null)
				items.Add(this._stateImageList);
		}

		/// <summary>
		/// Renders the tree's settings, the id of its root node and the selected nodes.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.TreeView";

			IWisejComponent root = this._root;
			if (((IWisejComponent)this).DesignMode)
			{
				// the designer gets the nodes inline, all expanded.
				dynamic rootConfig = new DynamicObject();
				root.DesignMode = true;
				root.Render(rootConfig);
				config.rootNode = rootConfig;
			}
			else
			{
				config.rootNode = root.Id;
			}
			config.selectionMode = this.SelectionMode;
			config.labelEdit = this.LabelEdit;
			config.checkBoxes = this.CheckBoxes;
			config.showPlusMinus = this.ShowPlusMinus;
			config.virtualScroll = this.VirtualScroll;
			config.prefetchItems = this.PrefetchItems;

			if (this._imageSettings != null)
				config.icon = this._imageSettings.GetSource(null);

			if (this._tools != null)
				config.tools = this._tools.Render();

			var selection = new List<string>();
			foreach (IWisejComponent node in this.SelectedNodes)
				selection.Add(node.Id);
			config.selectedNodes = selection;

			if (!((IWisejComponent)this).DesignMode)
			{
				config.wiredEvents.Add(
					"selectionChanged(Nodes)", "expand(Node)", "collapse(Node)", "nodeCheck(Node,Checked)",
					"nodeClick(Node)", "nodeDblClick(Node)", "beginEdit(Node)", "endEdit(Node,Text)", "toolClick(Tool)");

				if (Events[nameof(NodeMouseHover)] != null || Events[nameof(NodeMouseLeave)] != null)
					config.wiredEvents.Add("nodeOver(Node)", "nodeLeave(Node)");
			}
		}

		#endregion
	}
}
