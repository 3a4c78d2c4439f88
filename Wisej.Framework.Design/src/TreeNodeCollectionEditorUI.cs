/*
 * Edits a Wisej.Web TreeNodeCollection through a WinForms TreeView that mirrors it: each mirror
 * node's Tag holds the Wisej node it shows, and every add, move and delete is applied to both
 * trees in step so their indexes stay the same. EditNodes must be set before the form loads,
 * because the Load handler copies it into the tree view. Each edit is wrapped in the context's
 * OnComponentChanging and OnComponentChanged calls so the designer records it. The counter used to
 * name new nodes lives in the designer's dictionary service and is rolled back on close unless the
 * dialog result is OK.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using Wisej.Base;
using System.Linq;
using System.Reflection;
using TreeNode = Wisej.Web.TreeNode;
using TreeNodeCollection = Wisej.Web.TreeNodeCollection;

namespace Wisej.Design
{
	internal partial class TreeNodeCollectionEditorUI : Form
	{
		private ITypeDescriptorContext context = null;           // Object that provides construction semantics for data editors
		private IServiceProvider serviceProvider;
		private IDictionaryService dictionaryService;
		private IComponentChangeService changeService = null;
		/// <summary>
		/// These flags are set on the first event and are not reset in this class, so each handler
		/// forwards only the first changing or changed notification from the change service to the
		/// context.
		/// </summary>
		private bool ignoreComponentChanged = false;
		private bool ignoreComponentChanging = false;

		private TreeNodeCollection editNodes;

		/// <summary>
		/// _nextNode holds the counter when there is no dictionary service; _savedNextNode is the
		/// value at load time, restored when the dialog is not confirmed.
		/// </summary>
		private int _nextNode = 0;
		private int _savedNextNode = 0;
		private const string NextNodeKey = "NextNode";

		public TreeNodeCollectionEditorUI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The provider may be null, in which case there is no dictionary or change service and
		/// NextNode uses only the field. The context must not be null, since its Instance is read
		/// to site the property grid.
		/// </summary>
		public TreeNodeCollectionEditorUI(ITypeDescriptorContext context,
			System.IServiceProvider provider)
		{
			this.InitializeComponent();
			this.context = context;
			this.serviceProvider = provider;

			if (provider != null)
			{
				this.dictionaryService = (IDictionaryService)provider.GetService(
					typeof(IDictionaryService));
				this.changeService = (IComponentChangeService)provider.GetService(
					typeof(IComponentChangeService));

				// Both subscriptions are removed in OnFormClosed.
				this.changeService.ComponentChanging += new ComponentChangingEventHandler(ChangeService_ComponentChanging);
				this.changeService.ComponentChanged += new ComponentChangedEventHandler(ChangeService_ComponentChanged);
			}

			this.propertyGrid.Site = new DesignerUtils.PropertyGridSite(this.context.Instance as System.ComponentModel.IComponent);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			DesignerUtils.RestoreDialogBounds(this);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			DesignerUtils.SaveDialogBounds(this);
		}

		void ChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (!this.ignoreComponentChanged)
			{
				this.ignoreComponentChanged = true;
				this.context?.OnComponentChanged();
			}
		}

		void ChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			if (!this.ignoreComponentChanging)
			{
				this.ignoreComponentChanging = true;
				this.context?.OnComponentChanging();
			}
		}

		public TreeNodeCollection EditNodes
		{
			get
			{
				return this.editNodes;
			}
			set
			{
				this.editNodes = value;
			}
		}

		private void TreeNodeCollectionEditorUI_Load(object sender, EventArgs e)
		{
			this.LoadTreeNodeTypes();

			// The counter is saved before anything can be added; reading NextNode also stores 0
			// under NextNodeKey if no value exists yet.
			this._savedNextNode = this.NextNode;
			this.LoadTreeNodes();
		}

		/// <summary>
		/// Plain add buttons are shown by default. If the service provider reports TreeNode types,
		/// the drop-down buttons replace them, listing each type in name order; each item's Tag
		/// holds the Type that GetNodeType reads.
		/// </summary>
		private void LoadTreeNodeTypes()
		{
			this.buttonAddNode.Visible = true;
			this.buttonAddNodeEx.Visible = false;
			this.buttonAddChild.Visible = true;
			this.buttonAddChildEx.Visible = false;
			var types = DesignerUtils.GetTypes(this.serviceProvider, typeof(TreeNode));
			if (types != null && types.Count > 0)
			{
				List<Type> validTypes = new List<Type>();
				var constructors = new Type[] { };

				// check for a public constructor with no arguments.
				foreach (Type type in types)
				{
					// Activator.CreateInstance in CreateNewNode needs a public parameterless
					// constructor, so types without one are skipped.
					if (type.IsPublic && !type.IsNested && type.GetConstructor(constructors) != null)
					{
						// check the ToolboxItem attribute to see if the control is toolbox visible.
						var toolboxAttribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
						// A type is kept when it has no ToolboxItem attribute or when the
						// attribute resolves to a toolbox item type.
						if (toolboxAttribute == null || toolboxAttribute.ToolboxItemType != null)
						{
							validTypes.Add(type);
						}
					}
				}

				if (validTypes.Count > 0)
				{
					foreach (var t in validTypes.OrderBy(t => t.Name))
					{
						var item = this.buttonAddNodeEx.DropDownItems.Add(t.FullName);
						item.Tag = t;
						item.Click += new EventHandler(buttonAddNode_Click);

						item = this.buttonAddChildEx.DropDownItems.Add(t.FullName);
						item.Tag = t;
						item.Click += new EventHandler(buttonAddChild_Click);
					}

					this.buttonAddNode.Visible = false;
					this.buttonAddNodeEx.Visible = true;
					this.buttonAddChild.Visible = false;
					this.buttonAddChildEx.Visible = true;
				}
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Any result other than OK restores the counter, so names used by discarded additions
			// are given out again.
			if (this.DialogResult != DialogResult.OK)
				this.NextNode = this._savedNextNode;

			if (this.changeService != null)
			{
				this.changeService.ComponentChanging -= new ComponentChangingEventHandler(ChangeService_ComponentChanging);
				this.changeService.ComponentChanged -= new ComponentChangedEventHandler(ChangeService_ComponentChanged);
			}
		}

		/// <summary>
		/// Rebuilds the mirror from scratch, recursing through LoadTreeNode, and expands it so
		/// every node is visible.
		/// </summary>
		private void LoadTreeNodes()
		{
			treeView.Nodes.Clear();

			foreach (TreeNode node in this.editNodes)
			{
				LoadTreeNode(treeView.Nodes, node);
			}

			treeView.ExpandAll();
		}

		private void LoadTreeNode(System.Windows.Forms.TreeNodeCollection nodes, TreeNode node)
		{
			var treeNode = new System.Windows.Forms.TreeNode(node.Text);
			treeNode.Name = node.Name;
			// The Tag is the only link from a mirror node back to its Wisej node; the move, delete
			// and add handlers all rely on it.
			treeNode.Tag = node;
			nodes.Add(treeNode);

			if (node.NodeCount > 0)
			{
				foreach (TreeNode childNode in node.Nodes)
				{
					LoadTreeNode(treeNode.Nodes, childNode);
				}
			}
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var node = (TreeNode)e.Node?.Tag;
			this.propertyGrid.SelectedObject = node;

			if (e.Node == null)
			{
				this.buttonMoveUp.Enabled = false;
				this.buttonMoveDown.Enabled = false;
				return;
			}

			// These conditions match the cases the move handlers act on: a sibling to move into,
			// or a parent to move out of.
			this.buttonMoveUp.Enabled = e.Node.PrevNode != null || e.Node.Parent != null;
			this.buttonMoveDown.Enabled = e.Node.NextNode != null || e.Node.Parent != null;
		}

		/// <summary>
		/// If there is a previous sibling, the node becomes that sibling's last child. Otherwise,
		/// if it has a parent, it leaves the parent and takes the parent's index, ending up just
		/// before it. For example, with root [A] and A holding [B], moving B up gives root [B, A].
		/// A first top-level node does not move. OnComponentChanged runs in finally, even after an
		/// early return.
		/// </summary>
		private void buttonMoveUp_Click(object sender, EventArgs e)
		{
			this.context?.OnComponentChanging();
			try
			{
				var treeNode = this.treeView.SelectedNode;
				if (treeNode == null)
					return;

				var node = (TreeNode)treeNode.Tag;
				var prevTreeNode = treeNode.PrevNode;

				// no previous node, move up as a child.
				if (prevTreeNode == null)
				{
					var parentTreeNode = treeNode.Parent;
					var parentNode = node.Parent;

					if (parentTreeNode != null && parentNode != null)
					{
						treeNode.Remove();
						node.Remove();

						// The index is read after the removal, which changes only the parent's
						// children and not the parent's own position.
						var parentIndex = parentTreeNode.Index;

						GetParentNodeCollection(parentTreeNode).Insert(parentIndex, treeNode);
						GetParentNodeCollection(parentNode).Insert(parentIndex, node);
					}
				}
				else
				{
					// remove the current node and insert it
					// as a child node of the previous node
					treeNode.Remove();
					node.Remove();

					var prevNode = (TreeNode)prevTreeNode.Tag;
					prevTreeNode.Nodes.Add(treeNode);
					prevNode.Nodes.Add(node);
				}

				this.treeView.SelectedNode = treeNode;
			}
			finally
			{
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// If there is a next sibling, the node becomes that sibling's first child. Otherwise, if
		/// it has a parent, it is inserted just after the parent. For example, with root [A, B],
		/// moving A down gives root [B], with B holding [A].
		/// </summary>
		private void buttonMoveDown_Click(object sender, EventArgs e)
		{
			this.context?.OnComponentChanging();
			try
			{
				var treeNode = this.treeView.SelectedNode;
				if (treeNode == null)
					return;

				var node = (TreeNode)treeNode.Tag;
				var nextTreeNode = treeNode.NextNode;

				if (nextTreeNode == null)
				{
					var parentTreeNode = treeNode.Parent;
					var parentNode = node.Parent;

					if (parentTreeNode != null && parentNode != null)
					{
						treeNode.Remove();
						node.Remove();

						var parentIndex = parentTreeNode.Index;

						GetParentNodeCollection(parentTreeNode).Insert(parentIndex + 1, treeNode);
						GetParentNodeCollection(parentNode).Insert(parentIndex + 1, node);
					}
				}
				else
				{
					treeNode.Remove();
					node.Remove();

					var nextNode = (TreeNode)nextTreeNode.Tag;
					nextTreeNode.Nodes.Insert(0, treeNode);
					nextNode.Nodes.Insert(0, node);
				}

				this.treeView.SelectedNode = treeNode;
			}
			finally
			{
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Returns the collection that holds the node; a top-level mirror node belongs to the
		/// TreeView's root collection.
		/// </summary>
		private IList GetParentNodeCollection(System.Windows.Forms.TreeNode node)
		{
			if (node.Parent == null)
				return node.TreeView.Nodes;

			return node.Parent.Nodes;
		}

		/// <summary>
		/// A top-level Wisej node has no Parent, so its collection is editNodes.
		/// </summary>
		private IList GetParentNodeCollection(TreeNode node)
		{
			if (node.Parent == null)
				return this.editNodes;

			return node.Parent.Nodes;
		}

		/// <summary>
		/// Removes the node from both trees. The extra editNodes.Remove covers a top-level node
		/// whose Remove does not detach it from that collection.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			this.context?.OnComponentChanging();
			try
			{
				var treeNode = this.treeView.SelectedNode;
				if (treeNode != null)
				{
					treeNode.Remove();
					var node = (TreeNode)treeNode.Tag;
					if (node != null)
					{
						node.Remove();
						this.editNodes.Remove(node);
					}
				}
			}
			finally
			{
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Adds a sibling of the selection, under the selection's parent; with no selection, or a
		/// top-level selection, the parent is null and the node is added at top level.
		/// </summary>
		private void buttonAddNode_Click(object sender, EventArgs e)
		{
			var nodeType = this.GetNodeType(sender);

			var parentTreeNode = this.treeView.SelectedNode;
			if (parentTreeNode != null)
				parentTreeNode = parentTreeNode.Parent;

			CreateNewNode(nodeType, parentTreeNode);
		}

		/// <summary>
		/// Adds a child of the selection, or a top-level node when nothing is selected.
		/// </summary>
		private void buttonAddChild_Click(object sender, EventArgs e)
		{
			var nodeType = this.GetNodeType(sender);

			var parentTreeNode = treeView.SelectedNode;
			this.CreateNewNode(nodeType, parentTreeNode);
		}

		/// <summary>
		/// Creates the Wisej node first, names it from the BaseNodeName resource plus the counter,
		/// and then builds its mirror. For example, a counter of 3 gives a name ending in 3 and
		/// leaves the counter at 4. Selecting the new mirror node shows it in the property grid
		/// through treeView_AfterSelect.
		/// </summary>
		private void CreateNewNode(Type nodeType, System.Windows.Forms.TreeNode parentNode)
		{
			this.context?.OnComponentChanging();
			try
			{
				// get the parent node.
				var node = parentNode != null ? (TreeNode)parentNode.Tag : null;

				// create an instance of the node.
				var newNode = (TreeNode)Activator.CreateInstance(nodeType);

				// assign a Name and Text.
				var seed = this.NextNode;
				this.NextNode = seed + 1;

				string name = SR.GetString("BaseNodeName") + seed;
				newNode.Text = name;
				newNode.Name = name;

				if (node != null)
					node.Nodes.Add(newNode);
				else
					this.editNodes.Add(newNode);

				// create the TreeNode.
				var treeNode = new System.Windows.Forms.TreeNode(newNode.Text);
				treeNode.Name = newNode.Name;
				treeNode.Tag = newNode;

				if (parentNode != null)
					parentNode.Nodes.Add(treeNode);
				else
					this.treeView.Nodes.Add(treeNode);

				this.treeView.SelectedNode = treeNode;
			}
			finally
			{
				this.context?.OnComponentChanged();
			}
		}

		/// <summary>
		/// Drop-down items carry their Type in Tag; the plain buttons have no Tag, so they fall
		/// back to the base Wisej TreeNode.
		/// </summary>
		private Type GetNodeType(object sender)
		{
			Type nodeType = null;

			var item = sender as ToolStripItem;
			if (item != null)
			{
				nodeType = (Type)item.Tag;
			}

			return nodeType ?? typeof(TreeNode);
		}

		/// <summary>
		/// Keeps the mirror's label in step with grid edits. A Name change also updates Text, in
		/// both trees, while the mirror's Name still equals its Text: renaming "node1" to "root"
		/// changes the text too. The comparison must come before the mirror's Name is updated.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			switch (e.ChangedItem.PropertyDescriptor.Name)
			{
				case "Text":
					var treeNode = this.treeView.SelectedNode;
					string text = (string)e.ChangedItem.Value;
					treeNode.Text = text;
					break;

				case "Name":
					treeNode = this.treeView.SelectedNode;
					string name = (string)e.ChangedItem.Value;
					if (treeNode.Name == treeNode.Text)
					{
						treeNode.Text = name;
						DesignerUtils.WriteProperty<string>(this.propertyGrid.SelectedObject, "Text", name);
					}
					treeNode.Name = name;
					break;
			}
		}

		/// <summary>
		/// The counter is kept in the designer's dictionary service under NextNodeKey, so its value
		/// persists beyond this dialog for the same service; the field is only a cache or fallback.
		/// </summary>
		private int NextNode
		{
			get
			{
				if (this.dictionaryService != null)
				{
					object v = this.dictionaryService.GetValue(NextNodeKey);
					if (v == null)
					{
						this._nextNode = 0;
						this.dictionaryService.SetValue(NextNodeKey, 0);
					}
					else
						this._nextNode = (int)v;
				}

				return this._nextNode;
			}
			set
			{
				this._nextNode = value;
				if (this.dictionaryService != null)
					this.dictionaryService.SetValue(NextNodeKey, value);
			}
		}
	}

}
