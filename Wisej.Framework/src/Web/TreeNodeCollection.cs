/*
 * Holds the ordered child nodes of one owner TreeNode and keeps each child's Parent and Index in
 * step with its place in the list. Every convenience Add and Insert overload builds a node and
 * funnels into Add(TreeNode) or Insert(int, TreeNode). Those check the node, store it, renumber
 * children and, when the owning TreeView has Sorted set, ask the owner to sort. Removals go
 * through RemoveAt or Clear, which clear Parent and walk the detached subtree to drop its TreeView
 * reference. Render turns the list into client data: full node renders at design time, otherwise
 * node ids.
 */
namespace Wisej.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Web.UI;
    using Wisej.Base;
    using Wisej.Core;

    /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection"]/*' />
    [ListBindable(false), Editor("Wisej.Design.TreeNodeCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
    public class TreeNodeCollection : IList, ICollection, IEnumerable, IList<TreeNode>, ICollection<TreeNode>, IEnumerable<TreeNode>
    {
        /// <summary>
        /// The comparer used when sorting.
        /// </summary>
        static readonly TreeNodeComparer DefaultComparer = new TreeNodeComparer();

        /// <summary>
        /// Initializes a new instance of the TreeNodeCollection class.
        /// </summary>
        /// <param name="owner"></param>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.TreeNodeCollection"]/*' />
        /// <internalonly/>
        internal TreeNodeCollection(TreeNode owner)
        {
            // The owner is the node whose Parent value every added child receives, and the node
            // that is collapsed and updated when the collection empties.
            this.owner = owner;
            // All storage, searching and sorting go through this list; the collection adds the
            // Parent, Index and TreeView upkeep on top of it.
            this.list = new SynchronizedList<TreeNode>(-1, null, this);
        }

        /// <summary>
        ///  The number of tree nodes in the collection.
        /// </summary>        
        [Browsable(false)]
        public int Count
        {
            get
            {
                return list.Count;
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.IsReadOnly"]/*' />
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves the tree node at the specified index.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.this"]/*' />
        public virtual TreeNode this[int index]
        {
            get
            {
                // The range is checked here before the list is read, so a bad index gives an
                // ArgumentOutOfRangeException naming "index"; for 3 nodes, only 0, 1 and 2 pass.
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return list[index];
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (index < 0 || index >= list.Count)
                {
                    throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
                }

                // The cycle check runs before the list is changed, so if it throws, the slot still
                // holds its old node.
                TreeNode.CheckParentingCycle(owner, value);

                // The new node replaces the old one in place, so no other child's Index changes.
                // Only the incoming node gets its Index and Parent set, after the owner's Update
                // call.
                list[index] = value;
                owner.Update();

                value.Index = index;
                value.Parent = owner;
            }
        }

        /// <summary>
        ///     Retrieves the child control with the specified key.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.this"]/*' />
        public virtual TreeNode this[string key]
        {
            get
            {
                // We do not support null and empty string as valid keys. 
                if (string.IsNullOrEmpty(key))
                {
                    return null;
                }

                // Search for the key in our collection
                int index = IndexOfKey(key);
                // IndexOfKey returns -1 for no match, which IsValidIndex rejects; the lookup then
                // goes through the int indexer with an index already known to be in range.
                if (IsValidIndex(index))
                {
                    return this[index];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds a tree node to the end of the tree node collection.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add"]/*' />
        public virtual TreeNode Add(string text)
        {
            // Each overload of this family only creates and configures the node; all checks,
            // parenting and sorting happen in Add(TreeNode), and the created node is returned so
            // callers can keep configuring it.
            TreeNode n = new TreeNode(text);
            this.Add(n);
            return n;
        }

        /// <summary>
        ///  Adds a new tree node to the end of the current tree node
        ///  collection.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add1"]/*' />
        public virtual TreeNode Add(string key, string text)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            this.Add(n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add2"]/*' />
        public virtual TreeNode Add(string key, string text, int imageIndex)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageIndex = imageIndex;
            this.Add(n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add3"]/*' />
        public virtual TreeNode Add(string key, string text, String imageKey)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageKey = imageKey;
            this.Add(n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add4"]/*' />
        public virtual TreeNode Add(string key, string text, int imageIndex, int selectedImageIndex)
        {
            TreeNode n = new TreeNode(text, imageIndex, selectedImageIndex);
            n.Name = key;
            this.Add(n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add5"]/*' />
        public virtual TreeNode Add(string key, string text, string imageKey, string selectedImageKey)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageKey = imageKey;
            n.SelectedImageKey = selectedImageKey;
            this.Add(n);
            return n;
        }

        /// <summary>
        /// Adds an existing TreeNode object to the end of the tree node collection.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Add6"]/*' />
        public virtual int Add(TreeNode node)
        {
            // AddInternal does the checks and appends. Sorting happens afterward so that the node
            // is already in the list when the owner reorders its children.
            this.AddInternal(node);
            TreeView treeView = owner.TreeView;
            if ((treeView != null) && treeView.Sorted)
            {
                owner.SortNodes();
            }

            // Index is read after any sort, so the returned value is whatever Index the node holds
            // once sorting has run, not necessarily Count - 1.
            return node.Index;
        }

        /// <summary>
        /// Appends without sorting. It rejects null and nodes that already belong to a different
        /// TreeView; a node whose TreeView is null or equals the owner's TreeView is accepted.
        /// </summary>
        private int AddInternal(TreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if ((node.TreeView != null) && (node.TreeView != owner.TreeView))
            {
                throw new ArgumentException(SR.GetString("OnlyOneControl", node.Text), "node");
            }

            TreeNode.CheckParentingCycle(owner, node);

            // Captured before the append: true only when this add turns an empty collection into a
            // non-empty one, the only case in which Update is called.
            bool suspendedLayout = list.Count == 0;

            list.Add(node);
            node.Parent = owner;
            // After the append, the new node is last; with 3 existing nodes, Count becomes 4 and
            // Index becomes 3.
            node.Index = this.Count - 1;

            if (suspendedLayout)
            {
                owner.Update();
            }

            return node.Index;
        }

        /// <summary>
        /// Sorts the nodes in the collection.
        /// </summary>
        internal void SortNodes()
        {
            // An empty collection has nothing to reorder or renumber.
            if (Count == 0)
            {
                return;
            }

            var treeView = owner.TreeView;

            // According to the docs, if no IComparer is set, we have to sort
            // by the node text.
            if (treeView != null && treeView.TreeViewNodeSorter != null)
            {
                // List.Sort is not stable, so nodes the comparer reports as equal may change their
                // relative order.
                list.Sort(treeView.TreeViewNodeSorter);
            }
            else
            {
                list.Sort(DefaultComparer);
            }

            // Sorting moves nodes without touching their Index values, so every position is
            // rewritten afterward.
            UpdateIndexes();
        }

        /// <summary>
        /// Rewrites Index from each node's list position, e.g. after removing position 1 of [A, B,
        /// C], C goes from 2 to 1. It runs over the whole list, so its cost grows with Count on
        /// every insert, range add, removal and sort.
        /// </summary>
        void UpdateIndexes()
        {
            for (var i = 0; i < Count; i++)
            {
                list[i].Index = i;
            }
        }

        /// <summary>
        ///  Adds an array of previously created tree nodes to the collection.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.AddRange"]/*' />
        public virtual void AddRange(TreeNode[] nodes)
        {
            this.AddRangeInternal(nodes);
        }

        /// <summary>
        /// Takes any IList so that callers inside the assembly can pass lists as well as arrays. A
        /// null list throws and an empty one is ignored before any state changes.
        /// </summary>
        internal void AddRangeInternal(IList<TreeNode> nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }

            if (nodes.Count == 0)
            {
                return;
            }

            // True only when the collection was empty before this call, which decides the second
            // Update below.
            bool suspendedLayout = list.Count == 0;

            foreach (TreeNode node in nodes)
            {
                if (node == null)
                {
                    // The null check is inside the loop, so a null element throws before anything
                    // is added to the list, but after earlier elements have already had Parent set
                    // to the owner.
                    throw new ArgumentNullException("node");
                }

                TreeNode.CheckParentingCycle(owner, node);
                node.Parent = owner;
            }

            // This Update runs after Parent is set on all incoming nodes but before they are in
            // the list; a second Update follows below only if the collection started empty.
            owner.Update();

            list.AddRange(nodes);

            var treeView = owner.TreeView;
            if ((treeView != null) && treeView.Sorted)
            {
                owner.SortNodes();
            }
            else
            {
                // Without sorting, positions are simply renumbered: adding 3 nodes to 2 existing
                // ones gives the new nodes Index 2, 3 and 4.
                UpdateIndexes();
            }

            if (suspendedLayout)
            {
                owner.Update();
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Clear"]/*' />
        public virtual void Clear()
        {
            this.Clear(false);
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Clear1"]/*' />
        public virtual void Clear(bool dispose)
        {
            // Filled only when dispose is true; then it receives each removed node together with
            // all of its descendants.
            List<TreeNode> alldisposedNodes = null;

            if (dispose)
            {
                alldisposedNodes = new List<TreeNode>();
            }

            // The snapshot is taken before the list is cleared, so each removed node can still be
            // visited afterward.
            TreeNode[] nodes = list.ToArray();
            list.Clear();
            list.TrimExcess();

            foreach (TreeNode node in nodes)
            {
                if (dispose)
                {
                    // The subtree is collected before DetachChildNodes runs, so nodes that are in
                    // the subtree at this point are all included in the disposal set.
                    EnumNodes(node, alldisposedNodes);
                }

                node.Parent = null;
                DetachChildNodes(node);
            }

            if (dispose && (alldisposedNodes.Count > 0))
            {
                foreach (TreeNode n in alldisposedNodes)
                {
                    if (!n.IsDisposed)
                    {
                        // The IsDisposed check skips nodes already disposed, so no node collected
                        // here is disposed twice.
                        n.Dispose();
                    }
                }
            }

            if (owner != null)
            {
                // An owner with no children is collapsed, matching what RemoveAt does when the
                // last child goes.
                owner.IsExpanded = false;
                owner.Update();
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Contains"]/*' />
        public bool Contains(TreeNode node)
        {
            // The match uses the list's own equality, so it looks for this node itself, not for a
            // node with the same Name or Text.
            return list.Contains(node);
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.ContainsKey"]/*' />
        public virtual bool ContainsKey(string key)
        {
            // A null, empty or unmatched key gives -1 from IndexOfKey, which IsValidIndex reports
            // as false.
            return IsValidIndex(IndexOfKey(key));
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.IndexOf"]/*' />
        public int IndexOf(TreeNode node)
        {
            return list.IndexOf(node);
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.IndexOfKey"]/*' />
        public virtual int IndexOfKey(string key)
        {
            // We do not support empty keys...
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }

            // Only the first match is returned, and the compare ignores case with invariant rules,
            // so key "node1" finds a node named "NODE1". Find returns every match.
            return list.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert"]/*' />
        public virtual void Insert(int index, TreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            var treeview = owner.TreeView;
            // Same ownership rule as AddInternal: a node already bound to another TreeView is
            // refused.
            if ((node.TreeView != null) && (node.TreeView != treeview))
            {
                throw new ArgumentException(SR.GetString("OnlyOneControl", node.Text), "node");
            }

            TreeNode.CheckParentingCycle(owner, node);

            // With sorting on, the requested index is ignored and the node is added and placed by
            // the sort instead.
            if ((treeview != null) && treeview.Sorted)
            {
                Add(node);
            }
            else
            {
                // Out-of-range indexes are clamped rather than rejected: -5 becomes 0, and 10 with
                // 3 nodes becomes 3, which appends.
                if (index < 0)
                {
                    index = 0;
                }

                bool suspendedLayout = list.Count == 0;

                if (index > Count)
                {
                    index = Count;
                }
                list.Insert(index, node);
                node.Parent = owner;

                // An insert shifts every later node by one, so all positions are renumbered, not
                // just the new node's.
                UpdateIndexes();

                if (suspendedLayout)
                {
                    owner.Update();
                }
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert2"]/*' />
        public virtual TreeNode Insert(int index, string text)
        {
            // Like the Add overloads, each Insert overload only builds the node and defers to
            // Insert(int, TreeNode), so the same clamping and sorting rules apply.
            TreeNode n = new TreeNode(text);
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert4"]/*' />
        public virtual TreeNode Insert(int index, string key, string text)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert6"]/*' />
        public virtual TreeNode Insert(int index, string key, string text, int imageIndex)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageIndex = imageIndex;
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert8"]/*' />
        public virtual TreeNode Insert(int index, string key, string text, string imageKey)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageKey = imageKey;
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert12"]/*' />
        public virtual TreeNode Insert(int index, string key, string text, int imageIndex, int selectedImageIndex)
        {
            TreeNode n = new TreeNode(text, imageIndex, selectedImageIndex);
            n.Name = key;
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Insert10"]/*' />
        public virtual TreeNode Insert(int index, string key, string text, string imageKey, string selectedImageKey)
        {
            TreeNode n = new TreeNode(text);
            n.Name = key;
            n.ImageKey = imageKey;
            n.SelectedImageKey = selectedImageKey;
            Insert(index, n);
            return n;
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Remove"]/*' />
        public void Remove(TreeNode node)
        {
            // A node not in this collection gives -1, and the call does nothing; the
            // ICollection<TreeNode>.Remove form reports that case as false.
            int index = IndexOf(node);
            if (IsValidIndex(index))
            {
                RemoveAt(index);
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.RemoveAt"]/*' />
        public virtual void RemoveAt(int index)
        {
            // The node is read before removal so it can be detached afterward. The index is not
            // checked here; range handling is left to the list.
            var tn = list[index];
            list.RemoveAt(index);
            // Index -1 marks the node as being in no collection, and DetachChildNodes clears the
            // TreeView reference on it and all of its descendants.
            tn.Index = -1;
            tn.Parent = null;
            DetachChildNodes(tn);
            UpdateIndexes();
            // Removing the last child collapses the owner and calls its Update, the same end state
            // that Clear leaves.
            if (list.Count == 0 && owner != null)
            {
                owner.IsExpanded = false;
                owner.Update();
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.RemoveByKey"]/*' />
        public virtual void RemoveByKey(string key)
        {
            int index = IndexOfKey(key);
            if (IsValidIndex(index))
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Collects the node and then its descendants, depth first, in pre-order: for A with
        /// children B and C, the order is A, B, C.
        /// </summary>
        private void EnumNodes(TreeNode node, List<TreeNode> nodes)
        {
            nodes.Add(node);
            if (node.NodeCount > 0)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    EnumNodes(n, nodes);
                }
            }
        }

        /// <summary>
        /// Walks the same pre-order as EnumNodes, setting TreeView to null on the node and every
        /// descendant so that the subtree no longer belongs to any TreeView.
        /// </summary>
        private void DetachChildNodes(TreeNode node)
        {
            node.TreeView = null;
            if (node.NodeCount > 0)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    DetachChildNodes(n);
                }
            }
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.CopyTo"]/*' />
        public void CopyTo(Array dest, int index)
        {
            // With an empty list, nothing is done, so the destination array and index are not
            // touched.
            if (list.Count > 0)
            {
                ((ICollection)list).CopyTo(dest, index);
            }
        }

        /// <summary>
        /// Returns an array of tree nodes found by searching for nodes with the key.
        /// </summary>
        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.Find"]/*' />
        public TreeNode[] Find(string key, bool searchAllChildren)
        {
            // A fresh result list is passed down the recursion, and every level appends its
            // matches to it.
            return FindInternal(key, searchAllChildren, this, new List<TreeNode>()).ToArray();
        }

        private List<TreeNode> FindInternal(string key, bool searchAllChildren, TreeNodeCollection nodes, List<TreeNode> found)
        {
            if (nodes == null)
            {
                return found;
            }

            // Matches at this level are all added before any child is searched. For children A(x)
            // with child C(x), and B(x), the result is A, B, C rather than a pure depth-first
            // order.
            found.AddRange(nodes.list.FindAll(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase)));

            if (searchAllChildren)
            {
                // Look through the child nodes recursively.
                int childNodeCount = nodes.Count;
                for (int i = 0; i < childNodeCount; i++)
                {
                    // Each child's own collection is searched with the same key and flag, so
                    // searchAllChildren reaches every depth.
                    FindInternal(key, searchAllChildren, nodes[i].Nodes, found);
                }
            }
            return found;
        }

        private bool IsValidIndex(int index)
        {
            if (index < 0)
            {
                return false;
            }

            // Valid means 0 through Count - 1; -1 from the IndexOf and IndexOfKey methods always
            // fails here.
            return (index < this.Count);
        }

        /// <include file='doc\TreeNodeCollection.uex' path='docs/doc[@for="TreeNodeCollection.IEnumerable.GetEnumerator"]/*' />
        public IEnumerator<TreeNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /******************** explicit interface implementations *******************/

        int IList.Add(object node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeNode tn = node as TreeNode;
            if (tn != null)
            {
                return Add(tn);
            }

            // Any object other than a TreeNode is turned into a new node whose text is the
            // object's ToString result.
            return Add(node.ToString()).Index;
        }

        bool IList.Contains(object node)
        {
            if (!(node is TreeNode))
            {
                // Non-TreeNode values, including null, are reported as absent rather than
                // throwing.
                return false;
            }

            return Contains((TreeNode)node);
        }

        int IList.IndexOf(object node)
        {
            if (!(node is TreeNode))
            {
                return -1;
            }

            return IndexOf((TreeNode)node);
        }

        void IList.Insert(int index, object node)
        {
            if (!(node is TreeNode))
            {
                // Unlike IList.Add, Insert does not convert other objects into nodes; it only
                // accepts TreeNode values.
                throw new ArgumentException(SR.GetString("TreeNodeCollectionBadTreeNode"), "node");
            }

            Insert(index, (TreeNode)node);
        }

        void IList.Remove(object node)
        {
            // Non-TreeNode values are ignored silently.
            if (node is TreeNode)
            {
                Remove((TreeNode)node);
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                if (!(value is TreeNode))
                {
                    throw new ArgumentException(SR.GetString("TreeNodeCollectionBadTreeNode"), "value");
                }

                // This goes through the typed indexer, so the same null, range and cycle checks
                // apply.
                this[index] = (TreeNode)value;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return true;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                // Render locks this same object, so callers who lock SyncRoot share the lock that
                // Render uses.
                return this;
            }
        }

        void ICollection<TreeNode>.Add(TreeNode node)
        {
            Add(node);
        }

        void ICollection<TreeNode>.CopyTo(TreeNode[] array, int arrayIndex)
        {
            // Copies straight from the backing list, so Index and Parent are not involved; array
            // bounds are checked by the list's CopyTo.
            list.CopyTo(array, arrayIndex);
        }

        bool ICollection<TreeNode>.Remove(TreeNode node)
        {
            // The same lookup as Remove, but it reports whether anything was removed, as
            // ICollection<TreeNode> requires.
            int index = IndexOf(node);

            if (!IsValidIndex(index))
            {
                return false;
            }

            RemoveAt(index);
            return true;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Renders the child nodes: the full node data at design time, otherwise the node ids.
        /// </summary>
        internal object Render()
        {
            // The lock is on the collection itself, the object that ICollection.SyncRoot returns.
            lock (this)
            {
                object result = null;

                if (owner.TreeView == null)
                {
                    // A node tree that is not attached to a TreeView has nothing to render.
                    return null;
                }

                if (((IWisejComponent)owner.TreeView).DesignMode)
                {
                    var nodes = new List<object>();
                    foreach (IWisejComponent node in list)
                    {
                        dynamic render = new DynamicObject();
                        // Each child is marked as design mode before rendering so it writes its
                        // full data into the dynamic object rather than a reference.
                        node.DesignMode = true;
                        node.Render(render);
                        nodes.Add(render);
                    }
                    result = nodes;
                }
                else
                {
                    var nodeIds = new List<string>();
                    foreach (IWisejComponent node in list)
                    {
                        // At run time only ids are sent, so the client is expected to receive each
                        // node's data through other means.
                        nodeIds.Add(node.Id);
                    }
                    // The list's spare capacity is released on every run-time render.
                    list.TrimExcess();

                    result =  nodeIds;
                }
                return result;
            }
        }

        /// <summary>
        /// The node whose Nodes collection this is; it becomes the Parent of every child added
        /// here.
        /// </summary>
        TreeNode owner;
        SynchronizedList<TreeNode> list;

        /// <summary>
        /// The tree node sorting comparer.
        /// </summary>
        class TreeNodeComparer : IComparer<TreeNode>
        {
            public int Compare(TreeNode x, TreeNode y)
            {
                // Compares Text with the current culture and case-sensitive rules; a null Text
                // sorts before any string.
                return string.Compare(x.Text, y.Text);
            }
        }
    }
}
