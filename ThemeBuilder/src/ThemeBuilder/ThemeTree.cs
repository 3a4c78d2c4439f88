using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Wisej.Core;

using Wisej.ThemeBuilder.Controls;

namespace Wisej.ThemeBuilder
{
    internal class ThemeTree : DpiAwareTreeView
    {
        #region Constructor

        public ThemeTree()
        {
            this.CheckBoxes = true;
            this.HideSelection = false;
        }

        #endregion

        #region Overrides

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Theme change events are not subscribed in the designer.
            if (!this.DesignMode)
                ThemeBuilder.ThemeChanged += new EventHandler(ThemeDesigner_ThemeChanged);
        }

        private void ThemeDesigner_ThemeChanged(object sender, EventArgs e)
        {
            UpdateTheme();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the tree from the current active theme.
        /// </summary>
        public void UpdateTheme()
        {
            // clear the tree and reload.
            Nodes.Clear();

            LoadTheme(ThemeBuilder.CurrentTheme);
        }

        /// <summary>
        /// Locates and selects an existing appreance node given the full path of the appearance.
        /// </summary>
        /// <param name="key">Key including the full path of the appearance: control/style</param>
        /// <returns></returns>
        internal bool SelectAppearance(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;

            // Each path segment is matched against the node names one level deeper, starting at
            // the Appearances root. When a segment isn't found, the deepest node matched so far is
            // selected. For example, "button/icon" with no icon node selects "button".
            var names = key.Split('/');
            TreeNode node = null;
            // This assumes an Appearances section node exists; without one, the indexer returns
            // null and this throws.
            var nodes = Nodes["Appearances"].Nodes;

            for (int i = 0; i < names.Length; i++)
            {
                var items = nodes.Find(names[i], false);
                if (items.Length == 0)
                    break;

                node = items[0];
                nodes = node.Nodes;
            }

            if (node != null)
            {
                this.SelectedNode = node;
                return true;
            }
            return false;
        }


        #endregion

        #region Load methods

        /// <summary>
        /// Load all the theme properties, colors, images, fonts and stylesheets.
        /// </summary>
        private void LoadTheme(ClientTheme theme)
        {
            // load colors.
            LoadSection(theme.Colors, ThemePropertyType.Colors);

            // load images.
            LoadSection(theme.Images, ThemePropertyType.Images);

            // load fonts.
            LoadSection(theme.Fonts, ThemePropertyType.Fonts);

            // load stylesheets
            if (theme.Stylesheet.rules == null)
                theme.Stylesheet.rules = new string[] { };

            LoadSection(theme.Stylesheet, ThemePropertyType.Stylesheet);

            // load appearances
            TreeNode appearances = LoadSection(theme.Appearances, ThemePropertyType.Appearances);
            if (appearances != null)
            {
                LoadAppearances(appearances, theme.Appearances);
                appearances.Expand();
            }

            if (Nodes.Count > 0)
                SelectedNode = Nodes[0];

        }

        /// <summary>
        /// Loads the properties of a section/category and make it available on the UI.
        /// </summary>
        /// <param name="properties">Dynamic table with the properties</param>
        /// <param name="type">Type of properties to be loaded</param>
        private ThemeTreeNode LoadSection(dynamic properties, ThemePropertyType type)
        {
            // A section that is missing from the theme gets no node at all.
            if (properties == null)
                return null;

            var text = type.ToString();
            var node = new ThemeTreeNode(text, type, properties, this.ImageList);

            this.Nodes.Add(node);
            HideCheckBox(this, node);

            return node;
        }

        /// <summary>
        /// Recursive method to load the childs and controls of the appearance node.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="appearances"></param>
        private void LoadAppearances(TreeNode parent, dynamic appearances)
        {
            // the tree can only grab names that are phisycally in the object. If the appearence
            // is in the prototypes only it won't be listed and therefore not shown.

            var items = appearances;
            if (items != null && items.Count > 0)
            {
                items.Sort();
                foreach (var item in items)
                {
                    var name = (string)item.Name;
                    if (String.IsNullOrEmpty(name))
                        continue;

                    var value = item.Value;
                    if (value != null)
                    {
                        // create the appearance node.
                        var node = new ThemeTreeNode(name, ThemePropertyType.Appearance, value, this.ImageList);
                        parent.Nodes.Add(node);
                        HideCheckBox(this, node);

                        // add any states to the parent node.
                        LoadStates(node, value.states);

                        // add any components to the parent node.
                        LoadComponents(node, value.components);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive method to load the states and style of an appearance.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="states"></param>
        private void LoadStates(TreeNode parent, dynamic states)
        {
            if (states == null)
                return;

            // foreach state create a node and 
            // load its styles and properties.
            foreach (var item in states)
            {

                var name = (string)item.Name;
                if (!String.IsNullOrEmpty(name))
                {
                    var value = item.Value;
                    if (value != null)
                    {
                        // create the state node.
                        var node = new ThemeTreeNode(name, ThemePropertyType.State, value, this.ImageList);
                        // Nodes for the default state are checked. Other state nodes keep a
                        // visible, unchecked checkbox because HideCheckBox is not called for them.
                        if (node.Name == "default")
                            node.Checked = true;

                        parent.Nodes.Add(node);

                        // load the styles of the appearance state, creating them if missing.
                        var styles = value.styles;
                        // Missing styles and properties are created on the theme data itself, so
                        // the Styles and Properties nodes always have a table to edit.
                        if (styles == null)
                            styles = value.styles = new DynamicObject();

                        var snode = new ThemeTreeNode("Styles", ThemePropertyType.Styles, styles, this.ImageList);

                        // add the styles to the state node.
                        node.Nodes.Add(snode);
                        HideCheckBox(this, snode);

                        // load the properties of the appearance state, creating them if missing.
                        var properties = value.properties;
                        if (properties == null)
                            properties = value.properties = new DynamicObject();

                        var pnode = new ThemeTreeNode("Properties", ThemePropertyType.Properties, properties, this.ImageList);

                        // add the properties to the state node.
                        node.Nodes.Add(pnode);
                        HideCheckBox(this, pnode);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive method to load the styles and children of an appearance.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="components"></param>
        private void LoadComponents(TreeNode parent, dynamic components)
        {
            if (components == null)
                return;

            // foreach component create a node and 
            // load its states and components.
            foreach (var item in components)
            {

                var name = (string)item.Name;
                if (!String.IsNullOrEmpty(name))
                {
                    var value = item.Value;
                    if (value != null)
                    {
                        // create the component node.
                        var node = new ThemeTreeNode(name, ThemePropertyType.Component, value, this.ImageList);
                        parent.Nodes.Add(node);
                        HideCheckBox(this, node);

                        // add any states to the parent node.
                        LoadStates(node, value.states);

                        // add any components to the parent node.
                        LoadComponents(node, value.components);
                    }
                }
            }
        }

        #endregion

        #region Move methods
        /// <summary>
        /// Returns the dynamic table that holds this node's entry, meaning the states, components,
        /// styles or properties collection of the parent's property. With same set, it uses the
        /// node's own property instead, and that is how AddToOwner looks up the collection inside a
        /// new parent. With create set, a missing collection is created on the property so that an
        /// entry can be stored in it.
        /// </summary>
        private DynamicObject GetOwner(ThemeTreeNode node, bool create = false, bool same = false)
        {
            if (node.Parent == null)
                return null;

            var property = same ? node.Property : node.Parent.Property;
            if (property == null)
                return null;

            switch (node.PropertyType)
            {
                case ThemePropertyType.State:
                    if (property.states == null)
                        return create ? property.states = new DynamicObject() : null;

                    return property.states;

                case ThemePropertyType.Component:
                    if (property.components == null)
                        return create ? property.components = new DynamicObject() : null;

                    return property.components;

                case ThemePropertyType.Style:
                    if (property.styles == null)
                        return create ? property.styles = new DynamicObject() : null;

                    return property.styles;

                case ThemePropertyType.Property:
                    if (property.properties == null)
                        return create ? property.properties = new DynamicObject() : null;

                    return property.properties;

                // A top-level appearance is owned by the root Appearances table itself. When it is
                // used as a target, its children go into its components collection.
                case ThemePropertyType.Appearance:
                    if (same)
                    {
                        // we're going to move one level up so
                        // the owner is in Appearances.
                        if (property.components == null)
                            return create ? property.components = new DynamicObject() : null;

                        return property.components;
                    }

                    // the owner is the root appearances.
                    return property;
            }
            return null;

        }

        /// <summary>
        /// Stores the node's property under its name in the matching collection of the owner,
        /// creating that collection if it is missing. The entry is not removed from the old owner
        /// here, so callers delete it only after this succeeds.
        /// </summary>
        private bool AddToOwner(ThemeTreeNode owner, ThemeTreeNode node)
        {
            if (owner == null || node == null)
                return false;

            var property = node.Property;

            if (property == null)
                return false;

            // A state node holds only its styles and properties, so no node can be nested in it.
            if (owner.PropertyType == ThemePropertyType.State)
                return false;

            dynamic target = GetOwner(owner, true, true);
            if (target == null)
                return false;

            // An entry with the same name that already exists in the target is overwritten.
            target[node.Name] = property;
            return true;
        }

        internal bool MoveDown()
        {
            var node = (ThemeTreeNode)this.SelectedNode;
            var owner = GetOwner(node);
            // The data model is reordered first, and the tree is changed only if that succeeds, so
            // the two stay in the same order.
            if (owner != null && owner.MoveDown(node.Name))
            {
                var next = (ThemeTreeNode)node.NextNode;
                var parent = node.Parent;
                parent.Nodes.Remove(node);
                // The next sibling's index is taken after the node is removed. Inserting one past
                // it puts the node right after the sibling it was swapped with.
                parent.Nodes.Insert(parent.Nodes.IndexOf(next) + 1, node);

                if (node.PropertyType != ThemePropertyType.State)
                    HideCheckBox(this, node);

                // After a node is removed and reinserted, it has to be selected again to keep it
                // as the current node.
                node.TreeView.SelectedNode = node;
                return true;
            }

            return false;
        }

        internal bool MoveUp()
        {
            var node = (ThemeTreeNode)this.SelectedNode;
            var owner = GetOwner(node);
            if (owner != null && owner.MoveUp(node.Name))
            {
                var prev = (ThemeTreeNode)node.PrevNode;
                var parent = node.Parent;
                parent.Nodes.Remove(node);
                // With the node removed, the previous sibling's index is where the node goes,
                // placing it just in front of that sibling.
                parent.Nodes.Insert(parent.Nodes.IndexOf(prev), node);

                if (node.PropertyType != ThemePropertyType.State)
                    HideCheckBox(this, node);

                node.TreeView.SelectedNode = node;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nests the node as the last child of its previous sibling. The data entry is copied to
        /// the new owner before it is deleted from the old one, so a failed add leaves everything
        /// as it was.
        /// </summary>
        internal bool MoveRight()
        {
            var node = (ThemeTreeNode)this.SelectedNode;
            var owner = GetOwner(node);
            if (owner != null)
            {
                var prev = (ThemeTreeNode)node.PrevNode;
                var parent = node.Parent;

                // When there is no previous sibling, prev is null and AddToOwner returns false.
                if (AddToOwner(prev, node))
                {
                    owner.Delete(node.Name);
                    parent.Nodes.Remove(node);
                    prev.Nodes.Add(node);

                    if (node.PropertyType != ThemePropertyType.State)
                        HideCheckBox(this, node);

                    node.TreeView.SelectedNode = node;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the node up one level, appending it to its grandparent. If the grandparent is
        /// null, AddToOwner fails and nothing changes.
        /// </summary>
        internal bool MoveLeft()
        {
            var node = (ThemeTreeNode)this.SelectedNode;
            var owner = GetOwner(node);
            if (owner != null)
            {
                var parent = node.Parent;

                if (AddToOwner(parent.Parent, node))
                {
                    owner.Delete(node.Name);
                    parent.Nodes.Remove(node);
                    parent.Parent.Nodes.Add(node);

                    if (node.PropertyType != ThemePropertyType.State)
                        HideCheckBox(this, node);

                    node.TreeView.SelectedNode = node;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region SelectedNodeIndex

        /// <summary>
        /// Returns the index of the selected node in the 
        /// collection of all the nodes in the tree. 
        /// The indexes correspond to the indexes on the UI.
        /// </summary>
        public int SelectedNodeIndex
        {
            get
            {
                var selectedNode = SelectedNode;
                if (selectedNode == null)
                    return -1;

                var i = 0;
                // Walks the nodes in display order, parents before their children, so the count
                // matches the position shown in the UI. If the selected node is never reached, the
                // count of all nodes is returned.
                for (TreeNode node = Nodes[0]; node != null; node = GetNextNode(node))
                {
                    if (node == selectedNode)
                        return i;
                    i++;
                }
                return i;
            }
            set
            {
                if (value == -1 ||
                    this.Nodes.Count == 0)
                {
                    SelectedNode = null;
                    return;
                }

                var i = 0;
                // An index past the last node leaves the loop and clears the selection below.
                for (TreeNode node = Nodes[0]; node != null; node = GetNextNode(node))
                {
                    if (i == value)
                    {
                        SelectedNode = node;
                        return;
                    }

                    i++;
                }

                // invalid index;
                SelectedNode = null;
            }
        }

        /// <summary>
        /// Gets the next node in this TreeView. The next node is 
        /// determined as follows, where the order of precedence is the order 
        /// in which the rules are listed
        /// 1. If the node has a child node, get the first child node. 
        /// That is, this node is an expanded parent. You can interpret the 
        /// TreeNode.FirstNode as the first child node of a parent, 
        /// which would therefore be considered the next sibling of this node.
        ///
        /// 2. If the node is the last child node of its parent parameter, 
        /// gets the first child node of parent.
        ///
        /// 3. If the node is not the last child node of its parent parameter, 
        /// gets the next sibling node of parent.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private TreeNode GetNextNode(TreeNode node)
        {
            if (node == null)
                return null;

            // A first child comes before any sibling. When there is no child, the loop climbs
            // through the ancestors and returns the first next sibling it finds, or null once the
            // top level runs out.
            var child = node.FirstNode;
            if (child != null)
                return child;

            while (node != null)
            {
                child = node.NextNode;
                if (child != null)
                    break;

                node = node.Parent;
            }
            return child;
        }
        #endregion

        #region Windows code
        protected override void CreateHandle()
        {
            base.CreateHandle();

            try
            {
                // apply the Aero visual style to the handle
                SetWindowTheme(this.Handle, "explorer", null);
            }
            catch { };
        }
        #endregion

        #region Win32 API
        /// <summary>
        /// TVM_SETITEM is TV_FIRST plus 63; the native message changes a single tree item's
        /// attributes, here only its state image.
        /// </summary>
        const int TVM_SETITEM = 0x1100 + 63;
        const int TVIF_STATE = 0x8;
        const int TVIS_STATEIMAGEMASK = 0xF000;
        const int TV_FIRST = 0x1100;

        /// <summary>
        /// Clearing the state image bits removes the checkbox from this one node while CheckBoxes
        /// stays on for the rest of the tree. It needs the node's native handle, so the node must
        /// already belong to a tree whose handle exists. The state image is part of the native
        /// item, so after a node is removed and reinserted it has to be hidden again, which is why
        /// the move methods call this for every node type except states.
        /// </summary>
        private static void HideCheckBox(TreeView tvw, TreeNode node)
        {
            TVITEM tvi = new TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = TVIF_STATE;
            tvi.stateMask = TVIS_STATEIMAGEMASK;
            // A state image index of zero means no image, so no checkbox is drawn.
            tvi.state = 0;

            SendMessage(tvw.Handle, TVM_SETITEM, IntPtr.Zero, ref tvi);
        }

        // ------------------------------------------------------------------
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public Int32 mask;
            public IntPtr hItem;
            public Int32 state;
            public Int32 stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public String lpszText;
            public Int32 cchTextMax;
            public Int32 iImage;
            public Int32 iSelectedImage;
            public Int32 cChildren;
            public IntPtr lParam;
        }

        // ------------------------------------------------------------------
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, ref TVITEM lParam);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        #endregion
    }
}
