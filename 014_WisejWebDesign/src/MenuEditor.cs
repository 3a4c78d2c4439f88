using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core.Design;
using System.Windows.Forms.Design;

namespace Wisej.Web.Design
{
	internal partial class MenuEditor : DockedEditor
	{
		private Color
			treeViewBackground = SystemColors.Window,
			treeViewBackgroundText = SystemColors.WindowText,
			treeViewSelectedItemActive = SystemColors.MenuHighlight,
			treeViewSelectedItemActiveText = SystemColors.MenuText,
			treeViewSelectedItemInactive = SystemColors.Control,
			treeViewSelectedItemInactiveText = SystemColors.ControlText;

		private UndoEngine undoEngine;
		private IComponent component;
		private ISelectionService selectionService;
		private ITypeResolutionService typeResolution;
		private ToolStripButton buttonAddItem;
		private ITypeDiscoveryService typeDiscovery;
		private Menu menu;
		private IDesignerHost designerHost;
		private IComponentChangeService changeService;
		private DockedEditorKeyboardService keyboardService;
		private PropertyDescriptor menuItemsDescriptor;
		/// <summary>
		/// inLabelEdit decides how keyboard commands are routed; inDeleteNode and inMoving mute the
		/// selection handler while the tree is rearranged.
		/// </summary>
		private bool inLabelEdit;
		private bool inDeleteNode;
		private bool inMoving;

	

		public MenuEditor()
		{
			InitializeComponent();
		}

		internal MenuEditor(IComponent component, ISite site = null) : base(component, site)
		{
			this.InitializeComponent();
			this.component = component;
			this.menu = (Menu)this.component;

			this.NewMenuType = typeof(MenuItem);

			// Get the change notification service and hook up events.
			// 
			this.undoEngine = this.GetService(typeof(UndoEngine)) as UndoEngine;
			this.designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			this.selectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
			this.typeDiscovery = this.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
			this.typeResolution = this.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			this.changeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			this.keyboardService = this.GetService(typeof(DockedEditorKeyboardService)) as DockedEditorKeyboardService;

			if (this.changeService != null)
			{
				this.changeService.ComponentChanged += this.ChangeService_ComponentChanged;
			}

			if (this.selectionService != null)
			{
				this.selectionService.SelectionChanged += this.SelectionService_SelectionChanged;
			}

			if (this.keyboardService != null)
			{
				this.keyboardService.CommandExecute += this.KeyboardService_CommandExecute;
			}

			if (this.undoEngine != null)
			{
				// when an undo the tree needs to be reloaded.
				this.undoEngine.Undone += this.UndoEngine_Undone;
			}

			// fetch the menu items property descriptor.
			this.menuItemsDescriptor = TypeDescriptor.GetProperties(typeof(Menu))["MenuItems"];

			this.toolStrip.Renderer = VisualStudioUtils.GetToolStripProfessionalRenderer(
						(IUIService)this.GetService(typeof(IUIService)), "VsToolWindowRenderer");

			// The SystemColors values above are defaults that GetThemeColor may replace.
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("BackgroundColorKey"), ref this.treeViewBackground);
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("BackgroundTextColorKey"), ref this.treeViewBackgroundText);
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemActiveColorKey"), ref this.treeViewSelectedItemActive);
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemActiveTextColorKey"), ref this.treeViewSelectedItemActiveText);
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemInactiveColorKey"), ref this.treeViewSelectedItemInactive);
			this.GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemInactiveTextColorKey"), ref this.treeViewSelectedItemInactiveText);

			this.treeView.BackColor = this.treeViewBackground;
			this.treeView.ForeColor = this.treeViewBackgroundText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The services outlive this editor, so their events are unhooked here.
				if (this.selectionService != null)
				{
					this.selectionService.SelectionChanged -= this.SelectionService_SelectionChanged;
				}

				if (this.changeService != null)
				{
					this.changeService.ComponentChanged -= this.ChangeService_ComponentChanged;
				}

				if (this.keyboardService != null)
				{
					this.keyboardService.CommandExecute -= this.KeyboardService_CommandExecute;
				}

				if (this.undoEngine != null)
				{
					this.undoEngine.Undone -= this.UndoEngine_Undone;
				}

                if (this.toolStrip.OverflowButton.DropDown is ToolStripOverflow overflow)
                {
                    overflow.Dispose();
                }

			}

			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Only the node label is refreshed here; structural changes are handled by the editor's
		/// own operations and by undo.
		/// </summary>
		private void ChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// update the tree if the changed object is a menu item (and part of the menu items).
			MenuItem menuItem = e.Component as MenuItem;

			// find the tree node and update it.
			TreeNode node = this.FindTreeNode(this.treeView.Nodes, menuItem);
			if (node != null)
			{
				node.Text = menuItem.Text;
			}
		}

		private void SelectionService_SelectionChanged(object sender, EventArgs e)
		{
			// Moves, deletes and the node reselection that follows them raise selection changes
			// that would otherwise re-run this handler against a tree that is still being
			// rearranged.
			if (this.inDeleteNode || this.inMoving)
			{
				return;
			}

			if (this.selectionService.SelectionCount > 0)
			{
				var components = (object[])this.selectionService.GetSelectedComponents();
				// The last entry in the selection array is treated as the primary component; both
				// Menu and MenuItem instances can be found, since FindTreeNode takes a Menu.
				var menu = components[this.selectionService.SelectionCount - 1] as Menu;
				if (this.SelectMenuNode(menu))
				{
					return;
				}
			}

			// Reached when nothing is selected or the selected component has no node in this tree:
			// the editor disposes itself.
			base.Dispose();
		}

        private bool SelectMenuNode(Menu menu)
		{
			TreeNode node = this.FindTreeNode(this.treeView.Nodes, menu);
			if (node == null)
			{
				return false;
			}

			this.treeView.SelectedNode = node;

			return true;
		}

		/// <summary>
		/// Depth-first search by reference on Tag; returns null when no node holds the menu.
		/// </summary>
		private TreeNode FindTreeNode(TreeNodeCollection nodes, Menu menu)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag == menu)
				{
					return node;
				}

				TreeNode found = this.FindTreeNode(node.Nodes, menu);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// 'load' level.
			this.LoadMenuItems();

			this.LoadMenuItemTypes();

			this.treeView.Focus();
		}

		private void LoadMenuItems()
		{
			// get the root node and update it.
			TreeNode root = this.treeView.Nodes[0];
			// Tagging the root with the menu lets UpdateButtons and DeleteItem recognise it by
			// reference.
			root.Tag = this.menu;
			root.Text = this.menu.GetType().Name;

			// clear the root node to prepare for the reload.
			root.Nodes.Clear();

			// fetch all existing menu items.
			this.AddMenuItems(root.Nodes, this.menu);

			root.Expand();
		}

		/// <summary>
		/// Adds the specified <see cref="MenuItem"/>'s and any child 
		/// <see cref="MenuItem"/>'s to the specified <see cref="TreeNode"/> as
		/// root.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="menu"></param>
		private void AddMenuItems(TreeNodeCollection nodes, Menu menu)
		{
			// add each child menu item and it's children.
			foreach (MenuItem menuItem in menu.MenuItems)
			{
				TreeNode node = this.AddMenuItem(nodes, menuItem);

				// any child menu items?
				if (menuItem.MenuItems.Count > 0)
				{
					this.AddMenuItems(node.Nodes, menuItem);
				}
			}
		}

		private TreeNode AddMenuItem(TreeNodeCollection nodes, MenuItem menuItem)
		{
			// create the new node with a reference to the instance.
			TreeNode node = nodes.Add(menuItem.Text);
			node.Tag = menuItem;

			return node;
		}

		private void LoadMenuItemTypes()
		{
			// fetch all existing menu item (types) to add.
			ICollection itemTypes = this.typeDiscovery?.GetTypes(typeof(MenuItem), false);

			// special case the most common option.
			if (itemTypes == null || itemTypes.Count <= 1)
			{
				// With at most one item type only the plain add button is shown, which creates
				// NewMenuType, MenuItem by default.
				this.buttonAddItem.Visible = true;
				this.buttonAddItemEx.Visible = false;

				return;
			}

			// add the menu item names and the tag which contains the actual type.
			foreach (Type itemType in itemTypes)
			{
                ToolStripItem button = this.buttonAddItemEx.DropDownItems.Add(itemType.FullName);
				// The tag holds the Type that buttonAddMenuItem_Click reads back.
				button.Tag = itemType;
				button.Image = this.imageList.Images["menu"];
				button.Click += new EventHandler(this.buttonAddMenuItem_Click);
			}

			// set the common button.
			this.buttonAddItem.Visible = false;
			this.buttonAddItemEx.Visible = true;
		}

		private Type NewMenuType
		{
			get;
			set;
		}

		private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			var menu = e.Node.Tag as Menu;

			if (menu != null)
			{
				// Pushes the tree selection to the designer; SelectionService_SelectionChanged
				// then finds the same node.
				this.selectionService.SetSelectedComponents(new Menu[] { menu });
			}

			// Run from BeforeSelect so colours and buttons reflect the node about to be selected.
			this.UpdateColors(e.Node);
			this.UpdateButtons(e.Node);
		}

		private void UpdateColors(TreeNode selectedNode = null)
		{
			if (selectedNode == null)
			{
				selectedNode = this.treeView.SelectedNode;
			}
			else
			{
				// selectedNode is currently selected, reset colors.
				var current = this.treeView.SelectedNode;
				// Called from BeforeSelect, so SelectedNode is still the old node; its explicit
				// colours are reset before the new node is coloured.
				if (current != null && current != selectedNode)
				{
					current.BackColor = Color.Empty;
					current.ForeColor = Color.Empty;
				}
			}

			// set the colors of the selected item based on focus.
			if (selectedNode != null)
            {
				// Selection is drawn with explicit theme colours, active while the tree has focus
				// and inactive otherwise.
				selectedNode.BackColor = this.treeView.Focused ? this.treeViewSelectedItemActive : this.treeViewSelectedItemInactive;
				selectedNode.ForeColor = this.treeView.Focused ? this.treeViewSelectedItemActiveText : this.treeViewSelectedItemInactiveText;
			}
		}

		private void UpdateButtons(TreeNode selectedNode = null)
		{
			selectedNode = selectedNode != null ? selectedNode : this.treeView.SelectedNode;

			// determine if the delete button should be enabled or disabled.
			bool visible = selectedNode != null && selectedNode.Tag != this.menu;

			this.buttonDeleteItem.Enabled = visible;
			this.buttonEditItem.Enabled = visible;
			this.buttonMoveUp.Enabled = visible;
			this.buttonMoveDown.Enabled = visible;
			this.buttonMoveLeft.Enabled = visible;
			this.buttonMoveRight.Enabled = visible;

			this.buttonMoveUp.Enabled = visible && selectedNode.PrevNode != null;
			this.buttonMoveDown.Enabled = visible && selectedNode.NextNode != null;
			// Parent is never null here because the root is excluded by visible; outdenting needs
			// a grandparent, i.e. an item nested under another item.
			this.buttonMoveLeft.Enabled = visible && selectedNode.Parent.Parent != null;
			// Indenting needs a previous sibling to become the new owner.
			this.buttonMoveRight.Enabled = visible && selectedNode.PrevNode != null;
		}

		private void KeyboardService_CommandExecute(object sender, EventArgs e)
		{
			TreeNode node = null;

			MenuCommand command = (MenuCommand)sender;

			// allow only certain actions within the treeview.
			if (!this.inLabelEdit)
			{
				// Arrow keys and Delete reach the editor through the designer keyboard service
				// rather than the tree; during a label edit only Enter and Escape are handled.
				var selectedNode = this.treeView.SelectedNode;
				if (selectedNode != null)
				{
					if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeyMoveUp)
					{
						node = selectedNode.PrevVisibleNode;
					}
					else if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeySelectPrevious)
					{
						node = selectedNode.PrevVisibleNode;
					}
					else if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeyMoveDown)
					{
						node = selectedNode.NextVisibleNode;
					}
					else if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeySelectNext)
					{
						node = selectedNode.NextVisibleNode;
					}
					else if (command.CommandID == StandardCommands.Delete)
					{
						this.DeleteItem();
					}

					if (node != null)
					{
						this.treeView.SelectedNode = node;
					}
				}
			}
			else
			{
				if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeyDefaultAction)
				{
					node = this.treeView.SelectedNode;
					if (node != null)
					{
						// false commits the typed label, true at Escape discards it.
						node.EndEdit(false);
						this.inLabelEdit = false;
					}
				}
				else if (command.CommandID == System.Windows.Forms.Design.MenuCommands.KeyCancel)
				{
					node = this.treeView.SelectedNode;
					if (node != null)
					{
						node.EndEdit(true);
						this.inLabelEdit = false;
					}
				}
			}
		}

		/// <summary>
		/// The root node is tagged with the Menu itself, so it cannot be renamed.
		/// </summary>
		private void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// only allow 'real' menu items to be renamed (not the root node).
			if (!(e.Node.Tag is MenuItem))
			{
				// prevent the label edit from occurring.
				e.CancelEdit = true;

				return;
			}
			this.inLabelEdit = true;
		}

		private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			var menuItem = e.Node.Tag as MenuItem;
			if (menuItem != null)
			{
				// Label is null when the edit was cancelled or left unchanged; empty labels are
				// rejected too.
				if (string.IsNullOrEmpty(e.Label))
				{
					e.CancelEdit = true;
				}
				else
				{
					// Set through the property descriptor so the change is recorded for undo and
					// ComponentChanged refreshes the node text.
					TypeDescriptor.GetProperties(menuItem)["Text"].SetValue(menuItem, e.Label);
				}
			}

			this.inLabelEdit = false;
		}

		private void buttonAddItem_Click(object sender, EventArgs e)
		{
			this.CreateNewMenuItem();
		}

		private void buttonAddMenuItem_Click(object sender, EventArgs e)
		{
			var button = (ToolStripItem)sender;
			// The chosen type stays in NewMenuType and is used by later adds too.
			this.NewMenuType = (Type)button.Tag;

			this.CreateNewMenuItem();
		}

		private void CreateNewMenuItem()
		{
			var menu = this.treeView.SelectedNode.Tag as Menu;
			if (menu != null)
			{
				DesignerTransaction transaction =
						this.designerHost.CreateTransaction(SR.GetString("UndoEngineComponentAdd1", this.NewMenuType.Name));
				try
				{
					var menuItemsDescriptor = TypeDescriptor.GetProperties(menu)["menuItems"];

					MenuItem menuItem = (MenuItem)this.designerHost.CreateComponent(this.NewMenuType);
					// New items show their component name until renamed; BeginEdit below lets the
					// user rename right away.
					menuItem.Text = menuItem.Name;

					// OnComponentChanging must precede the Add so the undo engine captures the
					// collection as it was before.
					this.changeService.OnComponentChanging(menu, menuItemsDescriptor);

					menu.MenuItems.Add(menuItem);

					this.changeService.OnComponentChanged(menu, menuItemsDescriptor, null, null);

					if (transaction != null)
					{
						transaction.Commit();
					}

					// The tree node is added only after the commit; if anything throws, the
					// transaction is cancelled and the tree is left untouched.
					var node = this.AddMenuItem(this.treeView.SelectedNode.Nodes, menuItem);

					this.selectionService.SetSelectedComponents(new MenuItem[] { menuItem });
					node.BeginEdit();
				}
				catch
				{
					if (transaction != null)
					{
						transaction.Cancel();
					}
				}
			}
		}

		/// <summary>
		/// Colours depend on focus, so they are refreshed whenever focus enters or leaves the tree.
		/// </summary>
		private void TreeView_GotFocus(object sender, EventArgs e)
		{
			this.UpdateColors();

			base.OnEnter(EventArgs.Empty);
		}

		private void TreeView_LostFocus(object sender, EventArgs e)
		{
			this.UpdateColors();

			base.OnLeave(EventArgs.Empty);
		}

		private void buttonEditItem_Click(object sender, EventArgs e)
		{
			var node = this.treeView.SelectedNode;
			if (node != null)
			{
				node.BeginEdit();
			}
		}

		private void buttonMoveUp_Click(object sender, EventArgs e)
		{
			this.MoveItemUpDown(-1);
		}

		private void buttonMoveDown_Click(object sender, EventArgs e)
		{
			this.MoveItemUpDown(1);
		}

		private void buttonMoveLeft_Click(object sender, EventArgs e)
		{
			this.PromoteItem();
		}

		private void buttonMoveRight_Click(object sender, EventArgs e)
		{
			this.DemoteItem();
		}

		private void UndoEngine_Undone(object sender, EventArgs e)
		{
			// Cleared before the rebuild so no stale node stays selected; the whole tree is
			// reloaded because an undo can restore any structure.
			this.treeView.SelectedNode = null;
			this.LoadMenuItems();
		}

		private void buttonDeleteItem_Click(object sender, EventArgs e)
		{
			this.DeleteItem();
		}

		private void PromoteItem()
		{
			// Move a menu item up 1 level in the Menu.

			this.inMoving = true;
			try
			{
				var node = this.treeView.SelectedNode;
				var parent = node.Parent.Parent;
				if (parent == null)
				{
					// only child menu items can be promoted.
					return;
				}

				var menuItem = node.Tag as MenuItem;
				if (menuItem != null)
				{
					// find the menu item and position in the collection.
					var owner = menuItem.Parent as MenuItem;
					if (owner != null)
					{
						this.changeService.OnComponentChanging(menuItem);

						// in the tree view we want to place this menu item at the end 
						// of the list by taking it's current index and adding 1.
						var menu = owner.Parent;
						// The item is placed straight after its owner in the owner's parent.
						// Example: owner at index 1 of the menu, so the item goes to index 2.
						var index = menu.MenuItems.IndexOf(owner);
						menu.MenuItems.Add(index + 1, menuItem);

						this.changeService.OnComponentChanged(menuItem);

						// remove the node from the tree and position the node after
						// the parent node.
						node.Remove();
						// Uses the same index as the collection, which relies on the child order
						// of every tree node mirroring its MenuItems order.
						parent.Nodes.Insert(index + 1, node);

						this.treeView.SelectedNode = node;
					}
				}
			}
			finally
			{
				this.inMoving = false;
			}
		}

		private void DemoteItem()
		{
			// Move a menu item down 1 level in the Menu.

			this.inMoving = true;
			try
			{
				TreeNode node = this.treeView.SelectedNode;
				var sibling = node.PrevNode;
				if (sibling == null)
				{
					// only child menu items can be demoted.
					return;
				}

				var menuItem = node.Tag as MenuItem;
				if (menuItem != null)
				{
					var owner = menuItem.Parent;
					if (owner != null)
					{
						// find the menu item and position in the collection.
						var index = owner.MenuItems.IndexOf(menuItem);

						// Mirrors the PrevNode check above: index 0 has no previous sibling to
						// become the new owner.
						if (index > 0)
						{
							this.changeService.OnComponentChanging(menuItem);

							// move the item to the sibling menu item.
							var menuSibling = (MenuItem)owner.MenuItems[index - 1];
							// The item becomes the last child of the sibling before it; e.g. an
							// item at index 3 moves under the item at index 2.
							menuSibling.MenuItems.Add(menuItem);

							this.changeService.OnComponentChanged(menuItem);

							// remove the node from the tree and position the node at the 
							// end of the children of the sibling node.
							node.Remove();
							sibling.Nodes.Add(node);

							this.treeView.SelectedNode = node;
						}
					}
				}
			}
			finally
			{
				this.inMoving = false;
			}
		}

		private void DeleteItem()
		{
			// Set before anything is removed so SelectionService_SelectionChanged stays quiet;
			// nextNode is selected only after the finally, once the flag is cleared again.
			this.inDeleteNode = true;
			TreeNode nextNode = null;
			try
			{
				TreeNode node = this.treeView.SelectedNode;

				if (node != null && node.Tag != this.menu)
				{
					// prepare to select the next node if any once the current 
					// node is deleted.
					nextNode = node.IsExpanded && node.Nodes.Count > 0 ? node.NextNode : node.NextVisibleNode;
					// Fallback order is next visible node (never one of the node's own children), next
					// sibling, previous visible node, previous sibling, then the root. It must be
					// picked before node.Remove() detaches the node from its neighbours.
					if (nextNode == null)
					{
						nextNode = node.NextNode;
					}

					if (nextNode == null)
					{
						nextNode = node.PrevVisibleNode;
					}

					if (nextNode == null)
					{
						nextNode = node.PrevNode;
					}

					if (nextNode == null)
					{
						nextNode = this.treeView.Nodes[0];
					}

					var menuItem = node.Tag as MenuItem;
					if (menuItem != null)
					{
						var owner = menuItem.Parent;

						// remove the element from the Menu.
						if (owner != null)
						{
							// protect the change on the undo stack...
							DesignerTransaction transaction =
									this.designerHost.CreateTransaction(SR.GetString("UndoEngineComponentRemove1", menuItem.Name));
							try
							{
								var menuItemsDescriptor = TypeDescriptor.GetProperties(owner)["menuItems"];

								this.changeService.OnComponentChanging(owner, menuItemsDescriptor);

								owner.MenuItems.Remove(menuItem);

								this.changeService.OnComponentChanged(owner, menuItemsDescriptor, null, null);

								// Disposed inside the transaction so the removal from the
								// collection and from the designer are undone as one step.
								menuItem.Dispose();

								if (transaction != null)
								{
									transaction.Commit();
								}
							}
							catch
							{
								if (transaction != null)
								{
									transaction.Cancel();
								}
							}
						}
					}

					// remove the node from the tree view.
					node.Remove();
				}
			}
			finally
			{
				this.inDeleteNode = false;
			}

			if (nextNode != null)
			{
				this.treeView.SelectedNode = nextNode;
			}
		}

		private void MoveItemUpDown(int direction)
		{
			// move a menu item from the current position and place up or down
			// a position.

			this.inMoving = true;
			try
			{
				TreeNode node = this.treeView.SelectedNode;
				TreeNode nodeParent = node.Parent;

				var menuItem = node.Tag as MenuItem;
				if (menuItem != null)
				{
					// find the menu item and position in the collection.
					var owner = menuItem.Parent;
					int index = owner.MenuItems.IndexOf(menuItem);

					// shift the index by the requested direction.
					index += direction;

					// Keeps the shifted index inside the collection, e.g. moving up from index 0
					// gives -1 and nothing happens.
					if (index >= 0 && index < owner.MenuItems.Count)
					{
						this.changeService.OnComponentChanging(menuItem);

						owner.MenuItems.Add(index, menuItem);

						this.changeService.OnComponentChanged(menuItem);

						// remove the node and place it in it's new position.
						node.Remove();
						// The node is removed first so the insert index counts the siblings
						// without it, matching the collection index after the move.
						nodeParent.Nodes.Insert(index, node);

						this.treeView.SelectedNode = node;
					}
				}
			}
			finally
			{
				this.inMoving = false;
			}
		}
	}
}
