using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design {

	/// <summary>
	/// Represents the main GUI for the <see cref="Wisej.Web.Design.TreeNodeCollectionEditor"/>.
	/// </summary>
	internal class TreeNodeCollectionEditorUI : Form {
		/// <summary>
		/// Dialog that edits two trees in step: each treeView node's Tag holds the edited TreeNode,
		/// and every add, move and delete is applied to both so they keep the same shape.
		/// </summary>
		private ITypeDescriptorContext context;
		private IServiceProvider serviceProvider;
		private ITypeDiscoveryService typeDiscovery;
		private IDictionaryService dictionaryService;
		private IComponentChangeService changeService;
		/// <summary>
		/// These two flags make the context hear ComponentChanging and ComponentChanged only once
		/// per dialog session, however many change events the edits raise.
		/// </summary>
		bool ignoreComponentChanged;
		bool ignoreComponentChanging;
		TreeNodeCollection editNodes;

		/// <summary>
		/// Node counter, persisted in the dictionary service under NextNodeKey so numbering carries
		/// on across openings of the dialog; _savedNextNode holds the value read at load so it can
		/// be restored on cancel.
		/// </summary>
		int _nextNode;
		int _savedNextNode;
		const string NextNodeKey = "NextNode";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private ToolStripDropDownButton buttonAddNodeEx;
		private ToolStripButton buttonAddNode;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton buttonMoveUp;
		private ToolStripButton buttonMoveDown;
		private ToolStripButton buttonDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private ToolStripButton buttonAddChild;
		private ToolStripDropDownButton buttonAddChildEx;
		private ImageList treeImageList;

		/// <summary>
		/// Default constructor of the main UI.
		/// </summary>
		public TreeNodeCollectionEditorUI() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Overloaded constructor of the main UI.
		/// </summary>
		/// <param name="contex"></param>
		/// <param name="provider"></param>
		public TreeNodeCollectionEditorUI(ITypeDescriptorContext contex, IServiceProvider provider) {
			this.InitializeComponent();

			this.context = contex;
			this.serviceProvider = provider;

			if (provider != null) {
				this.typeDiscovery = (ITypeDiscoveryService)provider.GetService(typeof(ITypeDiscoveryService));
				this.dictionaryService = (IDictionaryService)provider.GetService(typeof(IDictionaryService));
				this.changeService = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
				// These handlers are removed again in OnFormClosed; keep the two places in step,
				// or the service keeps forwarding events to a closed form.
				this.changeService.ComponentChanging += new ComponentChangingEventHandler(ChangeService_ComponentChanging);
				this.changeService.ComponentChanged += new ComponentChangedEventHandler(ChangeService_ComponentChanged);
			}

			// Gives the property grid the services of the component being edited.
			this.propertyGrid.Site = new DesignerUtils.PropertyGridSite(this.context.Instance as IComponent);
		}

		/// <summary>
		/// Fires when the Form is loaded.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			DesignerUtils.RestoreDialogBounds(this);
		}

		/// <summary>
		/// Fires when the Form is closing.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);

			DesignerUtils.SaveDialogBounds(this);
		}

		/// <summary>
		/// Fires when the component is changed, notifies the
		/// context only the first time.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e) {
			if (!this.ignoreComponentChanged) {
				this.ignoreComponentChanged = true;
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Fires when the component is changing, notifies the
		/// context only the first time.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e) {
			if (!this.ignoreComponentChanging) {
				this.ignoreComponentChanging = true;
				this.context?.OnComponentChanging();
			}
		}

		/// <summary>
		/// Gets or sets the EditNodes property.
		/// </summary>
		public TreeNodeCollection EditNodes {
			get {
				return editNodes;
			}

			set {
				editNodes = value;
			}
		}

		/// <summary>
		/// Handles the Load event of the TreeNodeCollectionEditorUI control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void TreeNodeCollectionEditorUI_Load(object sender, EventArgs e) {
			this.LoadTreeNodeTypes();

			// Read before any node is added, so cancel rolls back every number used in this
			// session. Example: counter 3 at load, two nodes added (names ...3 and ...4) leaves it
			// at 5; cancel puts back 3.
			_savedNextNode = this.NextNode;

			this.LoadTreeNodes();
		}

		/// <summary>
		/// Loads the TreeNode types.
		/// </summary>
		void LoadTreeNodeTypes() {
			buttonAddNode.Visible = true;
			buttonAddNodeEx.Visible = false;

			buttonAddChild.Visible = true;
			buttonAddChildEx.Visible = false;

			if (this.typeDiscovery != null) {
				// Passing false includes types from global assemblies as well.
				ICollection types = this.typeDiscovery.GetTypes(typeof(TreeNode), false);

				// A single type can only be TreeNode itself, so the plain buttons stay; the
				// drop-downs appear only when subclasses exist.
				if (types.Count > 1) {

					List<Type> nodeTypes = new List<Type>();
					Type[] emptyTypes = new Type[0];

					foreach (Type type in types) {
						// Only public top-level types with a parameterless constructor are
						// offered, because CreateNewNode builds them with Activator.CreateInstance
						// and no arguments.
						if (type.IsPublic == false || type.IsNested)
							continue;

						if (type.GetConstructor(emptyTypes) == null)
							continue;

						// A ToolboxItem attribute with no item type hides the node type from the
						// list.
						ToolboxItemAttribute tbitem = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
						if (tbitem != null) {
							if (tbitem.ToolboxItemType == null)
								continue;
						}

						nodeTypes.Add(type);
					}

					if (nodeTypes.Count > 0) {

						// Sorted by short name, but each entry is labelled with the full name.
						foreach (var type in nodeTypes.OrderBy(t => t.Name)) {
							ToolStripItem item = buttonAddNodeEx.DropDownItems.Add(type.FullName);
							item.Tag = type;
							item.Click += new EventHandler(buttonAddNode_Click);

							item = buttonAddChildEx.DropDownItems.Add(type.FullName);
							item.Tag = type;
							item.Click += new EventHandler(buttonAddChild_Click);
						}

						// If every candidate was filtered out, the plain buttons remain and create
						// base TreeNode instances.
						this.buttonAddNode.Visible = false;
						this.buttonAddNodeEx.Visible = true;

						this.buttonAddChild.Visible = false;
						this.buttonAddChildEx.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Fires when the form is closed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosed(FormClosedEventArgs e) {
			base.OnFormClosed(e);

			// restore the NextNode counter on cancel.
			if (this.DialogResult != DialogResult.OK)
				this.NextNode = _savedNextNode;

			if (this.changeService != null) {
				this.changeService.ComponentChanging -= new ComponentChangingEventHandler(ChangeService_ComponentChanging);
				this.changeService.ComponentChanged -= new ComponentChangedEventHandler(ChangeService_ComponentChanged);
			}
		}

		/// <summary>
		/// Loads the current tree into the treeview.
		/// </summary>
		private void LoadTreeNodes() {
			this.treeView.Nodes.Clear();

			foreach (var item in this.editNodes) {
				LoadTreeNode(treeView.Nodes, item as TreeNode);
			}

			this.treeView.ExpandAll();
		}

		/// <summary>
		/// Recursive method that inserts a node into the treeview and
		/// repeats the process for all the node's children.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="node"></param>
		private void LoadTreeNode(System.Windows.Forms.TreeNodeCollection nodes, TreeNode node) {
			// The Tag links the UI node to the edited node; the move, delete and property handlers
			// all read it back.
			System.Windows.Forms.TreeNode uinode = new System.Windows.Forms.TreeNode() {
				Text = node.Text,
				Name = node.Name,
				Tag = node
			};

			nodes.Add(uinode);

			// The recursion mirrors the whole subtree, so both trees start with the same shape and
			// indexes.
			if (node.NodeCount > 0) {
				foreach (var childNode in node.Nodes) {
					LoadTreeNode(uinode.Nodes, childNode as TreeNode);
				}
			}
		}

		/// <summary>
		/// Handles the AfterSelect event of the treeView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TreeViewEventArgs"/> instance containing the event data.</param>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
			var nd = (TreeNode)e.Node?.Tag;

			this.propertyGrid.SelectedObject = nd;

			if (e.Node == null) {
				this.buttonMoveUp.Enabled = false;
				this.buttonMoveDown.Enabled = false;

				return;
			}

			// A first child can still move up by leaving its parent. A first node at root level
			// has neither PrevNode nor Parent, so the button is disabled for it.
			this.buttonMoveUp.Enabled = (e.Node.PrevNode != null) || e.Node.Parent != null;
			this.buttonMoveDown.Enabled = e.Node.NextNode != null || e.Node.Parent != null;
		}

		/// <summary>
		/// Moves the selected node up one level in the current level.
		/// If the node is already the first in the current level then
		/// it is moved up to the parent node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonMoveUp_Click(object sender, EventArgs e) {
			// Each edit is wrapped in a changing/changed pair; the finally makes sure changed is
			// raised even on the early return.
			this.context?.OnComponentChanging();

			try {
				var uiNode = this.treeView.SelectedNode;
				if (uiNode == null)
					return;

				var node = (TreeNode)uiNode.Tag;

				var uiPrevNode = uiNode.PrevNode;
				if (uiPrevNode == null) {
					var uiParentNode = uiNode.Parent;
					var parentNode = node.Parent;

					if (uiParentNode != null && parentNode != null) {
						// move up to the parent's level.
						uiNode.Remove();
						node.Remove();
						// Read after the removal. The parent's own index is not affected, so
						// inserting at it places the node just before its former parent.
						var index = uiParentNode.Index;

						// get the hosting collection to insert before the parent
						var nodes = GetParentNodeCollection(uiParentNode);

						// The same index is used in both trees; this relies on them having the
						// same shape.
						nodes.Insert(index, uiNode);

						nodes = GetParentNodeCollection(parentNode);

						nodes.Insert(index, node);
					}
				}
				else {
					// move to the previous level by changing the parenting.
					uiNode.Remove();
					node.Remove();

					var previousNode = uiPrevNode.Tag as TreeNode;

					// The node becomes the last child of its previous sibling.
					uiPrevNode.Nodes.Add(uiNode);
					previousNode.Nodes.Add(node);
				}

				// make sure the treeview has the focus (in case the user pressed the toolbar button).
				this.treeView.SelectedNode = uiNode;
			}
			finally {
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Moves the selected node down one level in the current level.
		/// If the node is already the last in the current level then
		/// it is moved down to the parent node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonMoveDown_Click(object sender, EventArgs e) {
			this.context?.OnComponentChanging();

			try {
				var uiNode = this.treeView.SelectedNode;
				if (uiNode == null)
					return;

				var node = (TreeNode)uiNode.Tag;

				var uiNextNode = uiNode.NextNode;
				if (uiNextNode == null) {
					var uiParentNode = uiNode.Parent;
					var parentNode = node.Parent;

					if (uiParentNode != null && parentNode != null) {
						// move out to the parent's level.
						uiNode.Remove();
						node.Remove();

						var index = uiParentNode.Index;

						// get the hosting collection to insert after the parent
						var nodes = GetParentNodeCollection(uiParentNode);
						// index + 1 places the node right after its former parent.
						nodes.Insert(index + 1, uiNode);

						nodes = GetParentNodeCollection(parentNode);
						nodes.Insert(index + 1, node);
					}
				}
				else {
					// move to the next level by changing the parenting.
					uiNode.Remove();
					node.Remove();

					var nextNode = uiNextNode.Tag as TreeNode;
					// The node becomes the first child of its next sibling.
					uiNextNode.Nodes.Insert(0, uiNode);
					nextNode.Nodes.Insert(0, node);
				}

				// make sure the treeview has the focus (in case the user pressed the toolbar button).
				this.treeView.SelectedNode = uiNode;
			}
			finally {
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Gets the collection that holds the node: the parent's
		/// nodes or the treeview's root nodes.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private IList GetParentNodeCollection(System.Windows.Forms.TreeNode node) {
			// Root-level UI nodes live directly in the treeView's Nodes.
			if (node.Parent == null)
				return node.TreeView.Nodes;
			else
				return node.Parent.Nodes;
		}

		/// <summary>
		/// Gets a reference to the node's collection.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private IList GetParentNodeCollection(TreeNode node) {
			// Root-level edited nodes live in editNodes.
			if (node.Parent == null)
				return this.editNodes;
			else
				return node.Parent.Nodes;
		}

		/// <summary>
		/// Deletes the selected node including all its children.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDelete_Click(object sender, EventArgs e) {
			this.context?.OnComponentChanging();

			try {
				var uiNode = this.treeView.SelectedNode;
				if (uiNode != null) {

					uiNode.Remove();

					var node = (TreeNode)uiNode.Tag;
					if (node != null) {
						node.Remove();
						// A root-level node is also taken out of editNodes.
						editNodes.Remove(node);
					}
				}
			}
			finally {
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Adds a new node at the same level as the selected node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAddNode_Click(object sender, EventArgs e) {
			var nodeType = this.GetNodeType(sender);
			// Null when nothing is selected or the selection is at root level; the new node then
			// goes to the root.
			var parentNode = this.treeView.SelectedNode?.Parent;

			this.CreateNewNode(nodeType, parentNode);
		}

		/// <summary>
		/// Adds a new node as child of the selected node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAddChild_Click(object sender, EventArgs e) {
			var nodeType = this.GetNodeType(sender);
			var parentNode = this.treeView.SelectedNode;

			this.CreateNewNode(nodeType, parentNode);
		}

		/// <summary>
		/// Creates a new node of the given type and adds it as a child node to the
		/// given tree node.
		/// </summary>
		/// <param name="nodeType"></param>
		/// <param name="parentNode"></param>
		private void CreateNewNode(Type nodeType, System.Windows.Forms.TreeNode parentNode) {
			this.context?.OnComponentChanging();

			try {
				var parentTreeViewNode = parentNode != null ? parentNode.Tag as TreeNode : null;
				var newCodeNode = (TreeNode)Activator.CreateInstance(nodeType);

				// The counter is advanced before the name is built, so every name is unique across
				// sessions. Example: counter 4 gives BaseNodeName resource + "4" and leaves 5.
				var nextNode = this.NextNode;
				this.NextNode = nextNode + 1;

				var name = SR.GetString("BaseNodeName") + nextNode;

				newCodeNode.Text = name;
				newCodeNode.Name = name;

				// The edited tree gets the node first, then the UI tree gets a mirror under the
				// matching parent.
				if (parentTreeViewNode != null)
					parentTreeViewNode.Nodes.Add(newCodeNode);
				else
					this.editNodes.Add(newCodeNode);

				var newUiNode = new System.Windows.Forms.TreeNode() {
					Text = newCodeNode.Text,
					Name = newCodeNode.Name,
					Tag = newCodeNode
				};

				if (parentNode != null)
					parentNode.Nodes.Add(newUiNode);
				else
					this.treeView.Nodes.Add(newUiNode);

				this.treeView.SelectedNode = newUiNode;
			}
			finally {
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Gets the <see cref="Type"/> to use for creating new nodes.
		/// </summary>
		/// <param name="sender"></param>
		/// <returns></returns>
		private Type GetNodeType(object sender) {
			Type type = null;

			var item = sender as ToolStripItem;
			if (item != null)
				type = (Type)item.Tag;

			// The plain toolbar buttons carry no Tag, so they create base TreeNode instances.
			return type ?? typeof(TreeNode);
		}

		#region PropertyGrid

		/// <summary>
		/// Handles the PropertyValueChanged event of the propertyGrid control.
		/// </summary>
		/// <param name="s">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.PropertyValueChangedEventArgs"/> instance containing the event data.</param>
		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e) {
			// Only Text and Name are shown in the tree view, so only these are copied back to the
			// UI node.
			switch (e.ChangedItem.PropertyDescriptor.Name) {
				case "Text":
					this.treeView.SelectedNode.Text = (string)e.ChangedItem.Value;
					break;
				case "Name":
					var uiNode = this.treeView.SelectedNode;
					var name = (string)e.ChangedItem.Value;

					// sync the text as well.
					if (uiNode.Name == uiNode.Text) {
						uiNode.Text = name;
						// Written through the property descriptor so the edited node's Text
						// matches what the tree shows.
						DesignerUtils.WriteProperty(this.propertyGrid.SelectedObject, "Text", name);
					}

					uiNode.Name = name;
					break;
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the NextNode counter.
		/// </summary>
		private int NextNode {
			get {
				// gets the count of the nodes that have been added to the
				// tree at any time.
				if (this.dictionaryService != null) {
					// A missing value is set to 0 and stored, so later reads find it.
					object dictValue = this.dictionaryService.GetValue(NextNodeKey);
					if (dictValue == null) {
						_nextNode = 0;
						this.dictionaryService.SetValue(NextNodeKey, 0);
					}
					else {
						// The stored value must be a boxed int.
						_nextNode = (int)dictValue;
					}
				}

				return _nextNode;
			}
			set {
				_nextNode = value;
				if (this.dictionaryService != null)
					this.dictionaryService.SetValue(NextNodeKey, value);
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:System.Windows.Forms.Form"></see>.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {

				// fixes "Failed to install input callback and wndproc hook on overflow ToolStrip."
				var overflow = toolStrip.OverflowButton.DropDown as ToolStripOverflow;
				if (overflow != null)
					overflow.Dispose();
			}

			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wisej.Web.Design.TreeNodeCollectionEditorUI));
			this.treeView = new System.Windows.Forms.TreeView();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.buttonAddNodeEx = new System.Windows.Forms.ToolStripDropDownButton();
			this.buttonAddChildEx = new System.Windows.Forms.ToolStripDropDownButton();
			this.buttonAddNode = new System.Windows.Forms.ToolStripButton();
			this.buttonAddChild = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonMoveUp = new System.Windows.Forms.ToolStripButton();
			this.buttonMoveDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonDelete = new System.Windows.Forms.ToolStripButton();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.FullRowSelect = true;
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.treeImageList;
			this.treeView.Name = "treeView";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes3"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes4"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes5")))});
			this.treeView.ShowLines = false;
			this.treeView.ShowRootLines = false;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonAddNodeEx,
            this.buttonAddChildEx,
            this.buttonAddNode,
            this.buttonAddChild,
            this.toolStripSeparator1,
            this.buttonMoveUp,
            this.buttonMoveDown,
            this.toolStripSeparator2,
            this.buttonDelete});
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// buttonAddNodeEx
			// 
			this.buttonAddNodeEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddNodeEx.Image = global::Wisej.Web.Design.Resources.add;
			resources.ApplyResources(this.buttonAddNodeEx, "buttonAddNodeEx");
			this.buttonAddNodeEx.Name = "buttonAddNodeEx";
			// 
			// buttonAddChildEx
			// 
			this.buttonAddChildEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddChildEx.Image = global::Wisej.Web.Design.Resources.addnode;
			resources.ApplyResources(this.buttonAddChildEx, "buttonAddChildEx");
			this.buttonAddChildEx.Name = "buttonAddChildEx";
			// 
			// buttonAddNode
			// 
			this.buttonAddNode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddNode.Image = global::Wisej.Web.Design.Resources.add;
			resources.ApplyResources(this.buttonAddNode, "buttonAddNode");
			this.buttonAddNode.Name = "buttonAddNode";
			this.buttonAddNode.Click += new System.EventHandler(this.buttonAddNode_Click);
			// 
			// buttonAddChild
			// 
			this.buttonAddChild.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddChild.Image = global::Wisej.Web.Design.Resources.addnode;
			resources.ApplyResources(this.buttonAddChild, "buttonAddChild");
			this.buttonAddChild.Name = "buttonAddChild";
			this.buttonAddChild.Click += new System.EventHandler(this.buttonAddChild_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// buttonMoveUp
			// 
			this.buttonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonMoveUp.Image = global::Wisej.Web.Design.Resources.up;
			resources.ApplyResources(this.buttonMoveUp, "buttonMoveUp");
			this.buttonMoveUp.Name = "buttonMoveUp";
			this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
			// 
			// buttonMoveDown
			// 
			this.buttonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonMoveDown.Image = global::Wisej.Web.Design.Resources.down;
			this.buttonMoveDown.Name = "buttonMoveDown";
			resources.ApplyResources(this.buttonMoveDown, "buttonMoveDown");
			this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// buttonDelete
			// 
			this.buttonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonDelete.Image = global::Wisej.Web.Design.Resources.delete;
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// propertyGrid
			// 
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// treeImageList
			// 
			this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.treeImageList.Images.SetKeyName(0, "folder-closed.png");
			this.treeImageList.Images.SetKeyName(1, "folder-open.png");
			// 
			// TreeNodeCollectionEditorUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolStrip);
			this.Name = "TreeNodeCollectionEditorUI";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.TreeNodeCollectionEditorUI_Load);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
