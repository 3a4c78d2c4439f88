/*
 * Edits a Wisej Menu at design time as a tree whose nodes carry the menu components in their Tag,
 * with a null Tag marking a read-only node. The constructor resolves the designer services and
 * subscribes to their events, and OnLoad fills the tree and the add-item type list. Adds, renames,
 * deletes and moves change the Menu through the component change service, and adds and deletes
 * also run inside designer transactions; after an undo the whole tree is rebuilt. Designer
 * selection and tree selection follow each other, and a designer selection that matches no node
 * closes the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Design.Controls;
using Menu = Wisej.Web.Menu;
using MenuItem = Wisej.Web.MenuItem;

namespace Wisej.Design
{
	internal partial class MenuEditor : DockedEditor
	{
		UndoEngine undoEngine;
		IComponent component;
		ISelectionService selectionService;
		ITypeResolutionService typeResolution;
		Wisej.Web.Menu menu;
		IDesignerHost designerHost;
		IComponentChangeService changeService;
		DockedEditorKeyboardService keyboardService;
		PropertyDescriptor menuItemsDescriptor;
		/// <summary>
		/// True while a node label is being edited; keyboard commands then end or cancel the edit
		/// instead of moving the selection.
		/// </summary>
		bool inLabelEdit;
		/// <summary>
		/// These two flags make SelectionService_SelectionChanged return early while nodes are
		/// detached from the tree, so the node lookup it does cannot fail and close the editor in
		/// the middle of an edit.
		/// </summary>
		bool inDeleteNode;
		bool inMoving;

		/// <summary>
		/// System colors used for the tree and the painted selection, unless the theme lookups in
		/// the constructor change them.
		/// </summary>
		Color treeViewBackground = SystemColors.Window;
		Color treeViewBackgroundText = SystemColors.WindowText;
		Color treeViewSelectedItemActive = SystemColors.MenuHighlight;
		Color treeViewSelectedItemActiveText = SystemColors.MenuText;
		Color treeViewSelectedItemInactive = SystemColors.Control;
		Color treeViewSelectedItemInactiveText = SystemColors.ControlText;

		public MenuEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The component must be a Wisej.Web.Menu, or the cast below throws. Every event subscribed
		/// here is removed again in Dispose.
		/// </summary>
		internal MenuEditor(IComponent component, ISite site = null) : base(component, site)
		{
			InitializeComponent();

			this.component = component;
			this.menu = (Wisej.Web.Menu)this.component;
			// The plain add button creates this type. A click in the type dropdown replaces it,
			// and the new value stays for later adds.
			this.NewMenuType = typeof(Wisej.Web.MenuItem);

			undoEngine = GetService(typeof(UndoEngine)) as UndoEngine;
			designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			typeResolution = GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			keyboardService = GetService(typeof(DockedEditorKeyboardService)) as DockedEditorKeyboardService;

			if (changeService != null)
				changeService.ComponentChanged += new ComponentChangedEventHandler(this.ChangeService_ComponentChanged);

			if (selectionService != null)
				selectionService.SelectionChanged += new EventHandler(this.SelectionService_SelectionChanged);

			if (keyboardService != null)
				keyboardService.CommandExecute += new EventHandler(this.KeyboardService_CommandExecute);

			if (undoEngine != null)
				undoEngine.Undone += new EventHandler(this.UndoEngine_Undone);

			this.menuItemsDescriptor = TypeDescriptor.GetProperties(typeof(Wisej.Web.Menu))["MenuItems"];

			AdjustToolStripRendering();

			// Each call passes a field by ref, so the field keeps its system-color default when
			// the theme supplies no value.
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("BackgroundColorKey"), ref treeViewBackground);
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("BackgroundTextColorKey"), ref treeViewBackgroundText);
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemActiveColorKey"), ref treeViewSelectedItemActive);
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemActiveTextColorKey"), ref treeViewSelectedItemActiveText);
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemInactiveColorKey"), ref treeViewSelectedItemInactive);
			GetThemeColor(VisualStudioUtils.GetTreeViewColor("SelectedItemInactiveTextColorKey"), ref treeViewSelectedItemInactiveText);

			this.treeView.BackColor = this.treeViewBackground;
			this.treeView.ForeColor = this.treeViewBackgroundText;
		}

		private void AdjustToolStripRendering()
		{
			VisualStudioUtils.UpdateToolStripUI(this.toolStrip, (IUIService)this.GetService(typeof(IUIService)));
		}

		/// <summary>
		/// The handlers are removed with newly built delegates, which works because delegates with
		/// the same target and method compare equal. Without this, the services would keep calling
		/// into a disposed editor.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.selectionService != null)
					this.selectionService.SelectionChanged -= new EventHandler(this.SelectionService_SelectionChanged);

				if (this.changeService != null)
					this.changeService.ComponentChanged -= new ComponentChangedEventHandler(this.ChangeService_ComponentChanged);

				if (this.keyboardService != null)
					this.keyboardService.CommandExecute -= new EventHandler(this.KeyboardService_CommandExecute);

				if (this.undoEngine != null)
					this.undoEngine.Undone -= new EventHandler(this.UndoEngine_Undone);
			}

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raised for every component change. A component that is not a MenuItem gives null here,
		/// and FindTreeNode returns null for null, so nothing is updated.
		/// </summary>
		private void ChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// called when we rename a menu item: update the tree node text.
			var menuItem = e.Component as MenuItem;
			var node = FindTreeNode(this.treeView.Nodes, menuItem);
			if (node != null)
			{
				node.Text = menuItem.Text;
			}
		}

		/// <summary>
		/// Follows the designer selection. When the last selected component is a Menu that has a
		/// node, that node is selected. In every other case, including an empty selection, the
		/// editor disposes itself.
		/// </summary>
		private void SelectionService_SelectionChanged(object sender, EventArgs e)
		{
			if (this.inDeleteNode || this.inMoving)
				return;

			if (this.selectionService.SelectionCount > 0)
			{
				var selection = this.selectionService.GetSelectedComponents();
				// GetSelectedComponents is cast to an array so the last element can be read by
				// index.
				var last = ((object[])selection)[this.selectionService.SelectionCount - 1] as Wisej.Web.Menu;
				if (SelectMenuNode(last))
					return;
			}

			// otherwise close the editor.
			this.Dispose();
		}

		private bool SelectMenuNode(Wisej.Web.Menu menu)
		{
			var node = this.FindTreeNode(this.treeView.Nodes, menu);
			if (node == null)
				return false;
			this.treeView.SelectedNode = node;
			return true;
		}

		/// <summary>
		/// Depth-first search that compares each node's Tag with the menu by reference. The null
		/// guard keeps read-only nodes, whose Tag is null, from ever matching.
		/// </summary>
		private TreeNode FindTreeNode(TreeNodeCollection nodes, Wisej.Web.Menu menu)
		{
			if (menu == null)
				return null;

			foreach (TreeNode node in nodes)
			{
				if (node.Tag == menu)
					return node;
				var child = this.FindTreeNode(node.Nodes, menu);
				if (child != null)
					return child;
			}
			return null;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Items load before types, so UpdateButtons can later read a tree that is already
			// built.
			this.LoadMenuItems();
			this.LoadMenuItemTypes();

			this.treeView.Focus();
		}

		/// <summary>
		/// Reuses the existing first node as the root for the Menu itself and rebuilds all the
		/// nodes under it. UndoEngine_Undone also calls this to resync after an undo.
		/// </summary>
		private void LoadMenuItems()
		{
			var root = this.treeView.Nodes[0];
			root.Tag = this.menu;
			root.Text = this.menu.GetType().Name;
			root.Nodes.Clear();

			this.AddMenuItems(root.Nodes, this.menu);
			root.Expand();

		}

		/// <summary>
		/// Recurses for every item that has children, so nested menus become nested nodes in the
		/// same order as the collection.
		/// </summary>
		private void AddMenuItems(TreeNodeCollection nodes, Wisej.Web.Menu menu)
		{
			foreach (MenuItem subMenu in menu.MenuItems)
			{
				var node = AddMenuItem(nodes, subMenu);

				if (subMenu.MenuItems.Count > 0)
				{
					this.AddMenuItems(node.Nodes, subMenu);
				}
			}
		}

		private TreeNode AddMenuItem(TreeNodeCollection nodes, MenuItem menuItem)
		{
			// add a node for each sub-menu.
			var node = nodes.Add(menuItem.Text);
			node.Tag = menuItem;

			// The Tag is cleared when the item is not sited in design mode or is inherited
			// read-only. BeforeSelect then blocks selecting the node and UpdateButtons disables
			// every action on it.
			if (menuItem.Site == null || !menuItem.Site.DesignMode)
				node.Tag = null;
			else if (TypeDescriptor.GetAttributes(menuItem)[typeof(InheritanceAttribute)] == InheritanceAttribute.InheritedReadOnly)
				node.Tag = null;

			// inherited and nested menu items are read-only.
			if (node.Tag == null)
				node.ForeColor = SystemColors.GrayText;

			return node;
		}

		private void LoadMenuItemTypes()
		{
			// Finds the candidate types that derive from MenuItem and fills the add dropdown with
			// them.
			var values = DesignerUtils.GetTypes(this.designerHost, typeof(Wisej.Web.MenuItem));

			// With one type or none, only the plain add button is shown and the dropdown is never
			// filled. A null list takes this branch too.
			if (values == null || values.Count <= 1)
			{
				// no point in showing the dropdown with only one item: MenuItem.
				this.buttonAddItem.Visible = true;
				this.buttonAddItemEx.Visible = false;
				return;
			}

			// get all the public classes that derive from MenuItem
			// and have a parameterless constructor.
			var types = new List<Type>();
			var emptyArray = new Type[0];
			foreach (Type t in values)
			{
				if (t.IsPublic &&
					!t.IsNested &&
					!t.IsAbstract &&
					(t.GetConstructor(emptyArray) != null))
				{

					// Only the first inherited BrowsableAttribute is checked. Types without one
					// count as browsable.
					object[] attributes = t.GetCustomAttributes(typeof(BrowsableAttribute), true);
					if (attributes == null || attributes.Length == 0 || ((BrowsableAttribute)attributes[0]).Browsable)
						types.Add(t);
				}
			}

			// sort the types.
			types = types.OrderBy(t => t.Name).ToList();

			// move the base type to the top.
			var index = types.IndexOf(typeof(Wisej.Web.MenuItem));
			if (index > 0)
			{
				var value = types[0];
				types[0] = types[index];
				types[index] = value;
			}

			// add the types with icons.
			foreach (var type in types)
			{
				// The Tag holds the Type that buttonAddMenuItem_Click reads back. Every entry
				// shares that one handler.
				var item = this.buttonAddItemEx.DropDownItems.Add(type.FullName);
				item.Tag = type;
				item.Image = this.imageList.Images["menu"];
				item.Click += new EventHandler(buttonAddMenuItem_Click);
			}

			// show the list.
			this.buttonAddItem.Visible = false;
			this.buttonAddItemEx.Visible = true;
		}

		private Type NewMenuType
		{ get; set; }

		/// <summary>
		/// Blocks the move to read-only nodes, whose Tag is null. For any other new node it clears
		/// the painted colors of the node that is losing the selection.
		/// </summary>
		private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (this.treeView.SelectedNode != e.Node)
			{
				if (e.Node?.Tag == null)
				{
					e.Cancel = true;
				}
				else
				{
					this.UpdateColors(this.treeView.SelectedNode, false);
				}
			}
		}

		/// <summary>
		/// Pushes the new node's component to the designer selection. The SelectionChanged event
		/// that follows looks the node up again, finds it and keeps the editor open.
		/// </summary>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var menuItem = e.Node.Tag as Wisej.Web.Menu;
			if (menuItem != null)
				this.selectionService.SetSelectedComponents(new[] { menuItem });

			this.UpdateButtons(e.Node);
			this.UpdateColors(e.Node, true);
		}

		/// <summary>
		/// Selected nodes are painted by hand with the theme colors. Setting Color.Empty makes a
		/// node inherit the tree's colors again.
		/// </summary>
		private void UpdateColors(TreeNode node, bool selected)
		{
			if (node == null)
				return;

			if (!selected)
			{
				node.BackColor = Color.Empty;
				node.ForeColor = Color.Empty;
			}
			else
			{
				// The active colors are used while the tree has focus and the inactive ones
				// otherwise. The focus handlers call this method again so the choice stays
				// current.
				node.BackColor = this.treeView.Focused ? this.treeViewSelectedItemActive : this.treeViewSelectedItemInactive;
				node.ForeColor = this.treeView.Focused ? this.treeViewSelectedItemActiveText : this.treeViewSelectedItemInactiveText;
			}
		}

		private void UpdateButtons(TreeNode selectedNode = null)
		{
			selectedNode = selectedNode != null ? selectedNode : this.treeView.SelectedNode;

			bool allowAdd = true;
			// The root node holds the Menu itself. It can receive new children, but it cannot be
			// moved, deleted or renamed.
			bool enableMove = selectedNode != null && selectedNode.Tag != this.menu;

			if (selectedNode.Tag == null)
			{
				allowAdd = false;
				enableMove = false;
			}
			else
			{ 
				// check if the menu item can have child items.
				var childItems = TypeDescriptor.GetProperties(selectedNode.Tag)["MenuItems"];
				// Adding is allowed only if the component's MenuItems property exists and is
				// browsable.
				allowAdd = childItems?.IsBrowsable ?? false;
			}
			
			this.buttonDeleteItem.Enabled = enableMove;
			this.buttonEditItem.Enabled = enableMove;

			this.buttonMoveUp.Enabled = enableMove;
			this.buttonMoveDown.Enabled = enableMove;
			this.buttonMoveLeft.Enabled = enableMove;
			this.buttonMoveRight.Enabled = enableMove;

			this.buttonAddItem.Enabled = allowAdd;
			this.buttonAddItemEx.Enabled = allowAdd;

			// These final values replace the move states set above. Up and Right both need a
			// previous sibling, because Right makes the node a child of that sibling.
			this.buttonMoveUp.Enabled = enableMove && selectedNode.PrevNode != null;
			this.buttonMoveDown.Enabled = enableMove && selectedNode.NextNode != null;
			// Left needs a grandparent. A direct child of the root has Parent equal to the root,
			// and the root's Parent is null, so Left is disabled for it.
			this.buttonMoveLeft.Enabled = enableMove && selectedNode.Parent.Parent != null;
			this.buttonMoveRight.Enabled = enableMove && selectedNode.PrevNode != null;
		}

		/// <summary>
		/// Handles designer key commands. Outside label editing, the up and down commands move the
		/// selection through the visible nodes and Delete removes the selected item. During
		/// editing, the default action commits the label and cancel reverts it.
		/// </summary>
		private void KeyboardService_CommandExecute(object sender, EventArgs e)
		{
			TreeNode node = null;

			// Get Command Id from sender.
			MenuCommand menuCommand = (MenuCommand)sender;

			// handle key commands when not on edit mode.
			if (!this.inLabelEdit)
			{
				var selectedNode = this.treeView.SelectedNode;
				if (selectedNode != null)
				{
					if (menuCommand.CommandID == MenuCommands.KeyMoveUp)
					{
						node = selectedNode.PrevVisibleNode;
					}
					else if (menuCommand.CommandID == MenuCommands.KeySelectPrevious)
					{
						node = selectedNode.PrevVisibleNode;
					}
					else if (menuCommand.CommandID == MenuCommands.KeyMoveDown)
					{
						node = selectedNode.NextVisibleNode;
					}
					else if (menuCommand.CommandID == MenuCommands.KeySelectNext)
					{
						node = selectedNode.NextVisibleNode;
					}
					else if (menuCommand.CommandID == StandardCommands.Delete)
					{
						this.DeleteItem();
					}

					if (node != null)
					{
						this.treeView.SelectedNode = node;
						return;
					}
				}
			}
			else
			{
				// handle key commands when in edit mode.
				if (menuCommand.CommandID == MenuCommands.KeyDefaultAction)
				{
					node = this.treeView.SelectedNode;
					if (node != null)
					{
						// EndEdit(false) keeps the typed text, and AfterLabelEdit then applies it.
						node.EndEdit(false);
						this.inLabelEdit = false;
						return;
					}
				}
				else if (menuCommand.CommandID == MenuCommands.KeyCancel)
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
		/// Only MenuItem nodes can be renamed. The root, which holds the Menu, and read-only nodes,
		/// whose Tag is null, are refused.
		/// </summary>
		private void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// don't try to rename the root node.
			if (!(e.Node.Tag is Wisej.Web.MenuItem))
			{
				e.CancelEdit = true;
			}
			else
				this.inLabelEdit = true;
		}

		private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// change the menu item text.
			var menuItem = e.Node.Tag as Wisej.Web.MenuItem;
			if (menuItem != null)
			{
				// A null or empty label cancels the edit and the node keeps its old text. WinForms
				// passes a null Label when the text was left unchanged.
				if (String.IsNullOrEmpty(e.Label))
					e.CancelEdit = true;
				else
				{
					// The text is set through the property descriptor so the change is reported to
					// the designer and can be undone. The resulting ComponentChanged event updates
					// the node text.
					var p = TypeDescriptor.GetProperties(menuItem)["Text"];
					p.SetValue(menuItem, e.Label);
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
			// get the selected using the add button.
			var item = sender as System.Windows.Forms.ToolStripItem;
			this.NewMenuType = (Type)item.Tag;
			this.CreateNewMenuItem();
		}

		/// <summary>
		/// Adds a child under the selected node's component. The designer host creates the item so
		/// it gets a site and a name, and the name becomes its initial text. The change
		/// notifications and the commit come before the new node is added and put into label edit.
		/// If anything throws, the transaction is cancelled and the tree is not changed.
		/// </summary>
		private void CreateNewMenuItem()
		{
			var menuItem = this.treeView.SelectedNode.Tag as Wisej.Web.Menu;
			if (menuItem != null)
			{
				// add an undo step describing the changes to the menu.
				DesignerTransaction transaction = this.designerHost.CreateTransaction(
					SR.GetString("UndoEngineComponentAdd1", this.NewMenuType.Name));

				try
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(menuItem)["menuItems"];
					var newMenuItem = (MenuItem)this.designerHost.CreateComponent(this.NewMenuType);
					newMenuItem.Text = newMenuItem.Name;

					this.changeService.OnComponentChanging(menuItem, pd);
					menuItem.MenuItems.Add(newMenuItem);
					this.changeService.OnComponentChanged(menuItem, pd, null, null);

					if (transaction != null)
						transaction.Commit();

					var node = this.AddMenuItem(this.treeView.SelectedNode.Nodes, newMenuItem);
					selectionService.SetSelectedComponents(new[] { newMenuItem });
					node.BeginEdit();
				}
				catch
				{
					if (transaction != null)
						transaction.Cancel();
				}
			}

		}

		/// <summary>
		/// Both focus handlers repaint with selected=true, and UpdateColors chooses active or
		/// inactive colors from the tree's current focus.
		/// </summary>
		private void TreeView_GotFocus(object sender, EventArgs e)
		{
			// refresh the colors
			this.UpdateColors(this.treeView.SelectedNode, true);

			// Fire the enter event.
			this.OnEnter(EventArgs.Empty);
		}

		private void TreeView_LostFocus(object sender, EventArgs e)
		{
			// refresh the colors
			this.UpdateColors(this.treeView.SelectedNode, true);

			// Fire the leave event.
			this.OnLeave(EventArgs.Empty);
		}

		private void buttonEditItem_Click(object sender, EventArgs e)
		{
			var node = this.treeView.SelectedNode;
			if (node != null)
				node.BeginEdit();
		}

		private void buttonMoveUp_Click(object sender, EventArgs e)
		{
			this.MoveItemUpDown(-1);
		}

		private void buttonMoveDown_Click(object sender, EventArgs e)
		{
			this.MoveItemUpDown(+1);
		}

		private void buttonMoveLeft_Click(object sender, EventArgs e)
		{
			this.PromoteItem();
		}

		private void buttonMoveRight_Click(object sender, EventArgs e)
		{
			this.DemoteItem();
		}

		/// <summary>
		/// An undo can change the structure in any way, so the selection is cleared and the whole
		/// tree is rebuilt from the Menu.
		/// </summary>
		private void UndoEngine_Undone(object sender, EventArgs e)
		{
			this.treeView.SelectedNode = null;
			this.LoadMenuItems();
		}

		private void buttonDeleteItem_Click(object sender, EventArgs e)
		{
			this.DeleteItem();
		}

		/// <summary>
		/// Moves the item out of its parent into the grandparent, right after that parent. For
		/// example, with Root &gt; File &gt; [New, Open], promoting Open gives File index 0 in
		/// Root, so Open is placed at index 1 and Root becomes [File, Open]. The tree node is moved
		/// to the same position.
		/// </summary>
		private void PromoteItem()
		{
			this.inMoving = true;

			try
			{
				var node = this.treeView.SelectedNode;
				var root = node.Parent.Parent;
				if (root == null)
					return;

				var menuItem = node.Tag as Wisej.Web.MenuItem;
				if (menuItem != null)
				{
					var root_item = menuItem.Parent as Wisej.Web.MenuItem;
					if (root_item != null)
					{
						this.changeService.OnComponentChanging(menuItem, null);
						var menu = root_item.Parent;
						var index = menu.MenuItems.IndexOf(root_item);

						menu.MenuItems.Add(index + 1, menuItem);
						this.changeService.OnComponentChanged(menuItem, null, null, null);

						node.Remove();
						root.Nodes.Insert(index + 1, node);
						this.treeView.SelectedNode = node;
					}
				}
			}
			finally
			{
				this.inMoving = false;
			}
		}

		/// <summary>
		/// Makes the item the last child of its previous sibling. For example, with Root &gt;
		/// [File, Edit], demoting Edit appends it to File's items. Both the PrevNode check and the
		/// index &gt; 0 check require that previous sibling.
		/// </summary>
		private void DemoteItem()
		{
			// Set before any change so that the selection events raised by Remove and by
			// reselecting the node are ignored. The finally block resets it, including on the
			// early return.
			this.inMoving = true;

			try
			{
				var node = this.treeView.SelectedNode;
				var pnode = node.PrevNode;
				if (pnode == null)
					return;

				var menuItem = node.Tag as Wisej.Web.MenuItem;
				if (menuItem != null)
				{
					var menu = menuItem.Parent;
					if (menu != null)
					{
						var index = menu.MenuItems.IndexOf(menuItem);
						if (index > 0)
						{
							this.changeService.OnComponentChanging(menuItem, null);
							((Wisej.Web.Menu)menu.MenuItems[index - 1]).MenuItems.Add(menuItem);
							this.changeService.OnComponentChanged(menuItem, null, null, null);

							node.Remove();
							pnode.Nodes.Add(node);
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

		/// <summary>
		/// Picks the node to select next before removing the current one. An expanded node with
		/// children moves to its next sibling, because its own children are removed with it.
		/// Otherwise it tries the next visible node, then the next sibling, the previous visible
		/// node, the previous sibling, and finally the root.
		/// </summary>
		private void DeleteItem()
		{
			this.inDeleteNode = true;
			TreeNode nextNode = null;

			try
			{
				var node = this.treeView.SelectedNode;
				if (node != null && node.Tag != this.menu)
				{
					// let's figure out which node to select when we are done.
					nextNode = node.IsExpanded && node.Nodes.Count > 0 ? node.NextNode : node.NextVisibleNode;
					if (nextNode == null)
						nextNode = node.NextNode;
					if (nextNode == null)
						nextNode = node.PrevVisibleNode;
					if (nextNode == null)
						nextNode = node.PrevNode;
					if (nextNode == null)
						nextNode = this.treeView.Nodes[0];

					var menuItem = node.Tag as Wisej.Web.MenuItem;
					if (menuItem != null)
					{
						var menu = menuItem.Parent;
						if (menu != null)
						{
							// The removal and the Dispose of the item share one transaction, so a
							// single undo step reverses the delete.
							DesignerTransaction transaction = this.designerHost.CreateTransaction(
								SR.GetString("UndoEngineComponentRemove1", menuItem.Name));

							try
							{
								PropertyDescriptor pd = TypeDescriptor.GetProperties(menu)["menuItems"];

								this.changeService.OnComponentChanging(menu, pd);
								menu.MenuItems.Remove(menuItem);
								this.changeService.OnComponentChanged(menu, pd, null, null);

								menuItem.Dispose();
								if (transaction != null)
									transaction.Commit();
							}
							catch
							{
								if (transaction != null)
									transaction.Cancel();
							}
						}
					}

					node.Remove();
				}
			}
			finally
			{
				this.inDeleteNode = false;
			}
			// The new node is selected after inDeleteNode is reset, so the designer selection
			// follows it through the normal handlers.
			if (nextNode != null)
				this.treeView.SelectedNode = nextNode;
		}

		/// <summary>
		/// Moves the menu item up down in the collection and updates the tree view.
		/// </summary>
		/// <param name="direction"></param>
		private void MoveItemUpDown(int direction)
		{
			this.inMoving = true;

			try
			{
				var node = this.treeView.SelectedNode;
				// The parent node is kept so the node can be put back at its new index after
				// Remove. For example, with [A, B, C], moving C up gives index 1 and the tree
				// becomes [A, C, B]. Moving the first item up gives -1 and fails the bounds check,
				// so nothing changes.
				var root = node.Parent;

				var menuItem = node.Tag as Wisej.Web.MenuItem;
				if (menuItem != null)
				{
					var menu = menuItem.Parent;
					var index = menu.MenuItems.IndexOf(menuItem);
					index += direction;

					if (index >= 0 && index < menu.MenuItems.Count)
					{
						this.changeService.OnComponentChanging(menuItem, null);
						menu.MenuItems.Add(index, menuItem);
						this.changeService.OnComponentChanged(menuItem, null, null, null);

						node.Remove();
						root.Nodes.Insert(index, node);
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
