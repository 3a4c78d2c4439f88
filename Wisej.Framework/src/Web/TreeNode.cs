#pragma warning disable CS0108, CS1591

using Wisej.Base;
using Wisej.Core;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace Wisej.Web
{
    /// <summary>
    /// Represents a node in a <see cref="TreeView"/> control.
    /// </summary>
    /// <remarks>
    /// Each item in a <see cref="TreeView"/> is represented by a <see cref="TreeNode"/>.
    /// </remarks>
    [DesignTimeVisible(false)]
    [DefaultProperty("Text")]
    [ApiCategory("Lists & Grids/TreeView")]
    public class TreeNode : Component, IWisejComponent, ICloneable, IHasPropertyStore, IImage
    {
        #region Protected Members - Node State

        /// <summary>
        /// The selected node value.
        /// </summary>
        private const int NODESTATE_SELECTED = 1;

        /// <summary>
        /// The expanded node value.
        /// </summary>
        private const int NODESTATE_EXPANDED = 2;

        /// <summary>
        /// The disabled node value
        /// </summary>
        private const int NODESTATE_DISABLED = 4;

        /// <summary>
        /// The has children value
        /// </summary>
        private const int NODESTATE_HASCHILDREN = 8;

        /// <summary>
        /// The editing node value.
        /// </summary>
        private const int NODESTATE_EDITING = 16;

        /// <summary>
        /// The visible node value
        /// </summary>
        private const int NODESTATE_VISIBLE = 32;

        /// <summary>
        /// The parent node value
        /// </summary>
        private const int NODESTATE_ISPARENT = 64;

        /// <summary>
        /// The allow html node value
        /// </summary>
        private const int NODESTATE_ALLOWHTML = 128;

        /// <summary>
        /// The show loader node value
        /// </summary>
        private const int NODESTATE_SHOWLOADER = 256;

        /// <summary>
        /// The show checkbox set value
        /// </summary>
        private const int NODESTATE_SHOWCHECKBOXSET = 512;

        /// <summary>
        /// The show checkbox value
        /// </summary>
        private const int NODESTATE_SHOWCHECKBOX = 1024;

        /// <summary>
        /// The hide icon set value
        /// </summary>
        private const int NODESTATE_HIDEIMAGESET = 4096;

        /// <summary>
        /// The hide icon value
        /// </summary>
        private const int NODESTATE_HIDEIMAGE = 8192;

        /// <summary>
        /// The lazy loading value
        /// </summary>
        private const int NODESTATE_LAZYLOADING = 16384;

        /// <summary>
        /// The lazy loading done value
        /// </summary>
        private const int NODESTATE_LAZYLOADINGDONE = 32768;

        /// <summary>
        /// Flag for the root node.
        /// </summary>
        private const int NODESTATE_ROOTNODE = 1048576;

        /// <summary>
        /// Flag for a node that has been already rendered.
        /// </summary>
        private const int NODESTATE_CREATED = 2097152;

        /// <summary>
        /// The virtual node state.
        /// </summary>
        private const int NODESTATE_VIRTUALNODE = 4194304;

        #endregion

        private static int _tagKey = PropertyStore.NewKey;
        private static int _toolTipTextKey = PropertyStore.NewKey;
        private static int _backColorKey = PropertyStore.NewKey;
        private static int _foreColorKey = PropertyStore.NewKey;
        private static int _nodeFontKey = PropertyStore.NewKey;
        private static int _checkStateKey = PropertyStore.NewKey;
        private static int _contextMenuKey = PropertyStore.NewKey;
        /// <summary>
        /// An event list used to store all events setup in this tree node.
        /// </summary>
        private EventHandlerList _events;

        private TreeView _treeView;
        private TreeNodeCollection _nodes;
        private TreeNode _parent;
        private string _text = "";
        private string _name = string.Empty;
        private TreeNodeImageProperties _imageSettings;
        private TreeNodeImageProperties _selectedImageSettings;
        private TreeNodeStateImageProperties _stateImageSettings;
        private TreeNodeImageProperties _openedImageSettings;
        private int _index = -1;

        class TreeNodeImageProperties : ImagePropertySettings
        {
            private TreeNode node;

            public TreeNodeImageProperties( TreeNode owner )
                : base( owner )
            {
                this.node = owner;
            }

            public override ImageList ImageList
            {
                // Image lists always come from the owning tree, so the setter ignores assignments.
                // A detached node resolves to null.
                get { return this.node?.ImageList; }
                set { }
            }

            protected override void Update()
            {
                base.Update();
                // Any change to the image settings also flags the node for re-render.
                this.node?.Update();
            }
        }

        class TreeNodeStateImageProperties : ImagePropertySettings
        {
            private TreeNode node;

            public TreeNodeStateImageProperties(TreeNode owner)
                : base(owner)
            {
                this.node = owner;
            }

            public override ImageList ImageList
            {
                // State images use the tree's StateImageList, not the regular ImageList.
                get { return this.node?.TreeView?.StateImageList; }
                set { }
            }

            protected override void Update()
            {
                base.Update();
                this.node?.Update();
            }
        }


        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/> class.
        /// </summary>
        public TreeNode()
        {
            // Nodes start visible. The bit is kept inverted relative to the other flags only in
            // meaning: Visible reads it directly, so a clear bit means hidden.
            this.state[NODESTATE_VISIBLE] = true;
        }

        /// <summary>
        /// Creates the TreeView root node.
        /// </summary>
        internal TreeNode(TreeView treeView) : this()
        {
            this.TreeView = treeView;
            this.Name = "Root";
            this.Text = "RootNode";
            // The root takes its virtual flag from the tree's VirtualScroll. Children copy it
            // through the Parent setter, and OnWebRender copies it again from the root.
            this.state[NODESTATE_VIRTUALNODE] = treeView.VirtualScroll;
            // Combining two flags in one mask sets both bits, so the root starts flagged as root
            // and already expanded.
            this.state[NODESTATE_ROOTNODE | NODESTATE_EXPANDED] = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/> class with the specified label text.
        /// </summary>
        /// <param name="text">The label <see cref="Text"/> of the new tree node. </param>
        public TreeNode(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/> class with the specified label text and child tree nodes.
        /// </summary>
        /// <param name="text">The label <see cref="Text"/> of the new tree node.</param>
        /// <param name="children">An array of <see cref="TreeNode"/> objects that represent the child tree nodes to immediately assign to the new tree node.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="children"/> array cannot be null.</exception>
        public TreeNode(string text, TreeNode[] children) : this()
        {
            this.Text = text;
            this.Nodes.AddRange(children);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/> class with the specified label text and the index of the image displayed when the tree node is in an unselected and selected state.
        /// </summary>
        /// <param name="text">The label <see cref="Text"/> of the new tree node.</param>
        /// <param name="imageIndex">The index of the image to display in the <see cref="TreeView"/> in an unselected state.</param>
        /// <param name="selectedImageIndex">The index of the image to display in the <see cref="TreeView"/> in a selected state.</param>
        public TreeNode(string text, int imageIndex, int selectedImageIndex) : this()
        {
            this.Text = text;
            this.ImageIndex = imageIndex;
            this.SelectedImageIndex = selectedImageIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/>
        /// class with the specified label text, child tree nodes, and
        /// images to display when the tree node is in a selected and
        /// unselected state.
        /// </summary>
        /// <param name="text">The label Text of the new TreeNode.</param>
        /// <param name="imageIndex">The index of the image to display in the tree view control in an unselected state.</param>
        /// <param name="selectedImageIndex">The index of the image to display in the tree view control in a selected state.</param>
        /// <param name="children">An array of TreeNode objects that represent the child tree nodes to immediately assign to the new tree node.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="children"/> array cannot be null.</exception>
        public TreeNode(string text, int imageIndex, int selectedImageIndex, TreeNode[] children) : this()
        {
            this.Text = text;
            this.ImageIndex = imageIndex;
            this.SelectedImageIndex = selectedImageIndex;
            this.Nodes.AddRange(children);
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Gets the list of event handlers that are attached to this <see cref='TreeNode'/>.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                if (this._events == null)
                {
                    this._events = new EventHandlerList();
                }
                return this._events;
            }
        }

        /// <summary>
        /// Adds an event handler to listen to the events.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        protected void AddHandler( object key, Delegate handler )
        {
            this.Events.AddHandler( key, handler );
        }

        /// <summary>
        /// Removes an event handler from listening to the events.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        protected void RemoveHandler( object key, Delegate handler )
        {
            this.Events.RemoveHandler( key, handler );
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs after a tree node's checked property value has changed.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewAfterCheckDescr ) )]
        public event TreeViewEventHandler AfterCheck
        {
            add
            {
                this.AddHandler( nameof( AfterCheck ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( AfterCheck ), value );
            }
        }

        /// <summary>
        /// Occurs after a tree node is collapsed.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewAfterCollapseDescr ) )]
        public event TreeViewEventHandler AfterCollapse
        {
            add
            {
                this.AddHandler( nameof( AfterCollapse ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( AfterCollapse ), value );
            }
        }

        /// <summary>
        /// Occurs after a tree node is expanded.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewAfterExpandDescr ) )]
        public event TreeViewEventHandler AfterExpand
        {
            add
            {
                this.AddHandler( nameof( AfterExpand ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( AfterExpand ), value );
            }
        }

        /// <summary>
        /// Occurs after the tree node label text has been edited.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewAfterEditDescr ) )]
        public event NodeLabelEditEventHandler AfterLabelEdit
        {
            add
            {
                this.AddHandler( nameof( AfterLabelEdit ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( AfterLabelEdit ), value );
            }
        }

        /// <summary>
        /// Occurs after a tree node is selected.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewAfterSelectDescr ) )]
        public event TreeViewEventHandler AfterSelect
        {
            add
            {
                this.AddHandler( nameof( AfterSelect ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( AfterSelect ), value );
            }
        }

        /// <summary>
        /// Occurs before a tree node's checked property value changes.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewBeforeCheckDescr ) )]
        public event TreeViewCancelEventHandler BeforeCheck
        {
            add
            {
                this.AddHandler( nameof( BeforeCheck ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( BeforeCheck ), value );
            }
        }

        /// <summary>
        /// Occurs before a tree node is collapsed.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewBeforeCollapseDescr ) )]
        public event TreeViewCancelEventHandler BeforeCollapse
        {
            add
            {
                this.AddHandler( nameof( BeforeCollapse ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( BeforeCollapse ), value );
            }
        }

        /// <summary>
        /// Occurs before a tree node is expanded.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewBeforeExpandDescr ) )]
        public event TreeViewCancelEventHandler BeforeExpand
        {
            add
            {
                this.AddHandler( nameof( BeforeExpand ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( BeforeExpand ), value );
            }
        }

        /// <summary>
        /// Occurs before the tree node label text is edited.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewBeforeEditDescr ) )]
        public event NodeLabelEditEventHandler BeforeLabelEdit
        {
            add
            {
                this.AddHandler( nameof( BeforeLabelEdit ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( BeforeLabelEdit ), value );
            }
        }

        /// <summary>
        /// Occurs before a tree node is selected.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewBeforeSelectDescr ) )]
        public event TreeViewCancelEventHandler BeforeSelect
        {
            add
            {
                this.AddHandler( nameof( BeforeSelect ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( BeforeSelect ), value );
            }
        }

        /// <summary>
        /// Deprecated.
        /// </summary>
        [Browsable(false)]
        [SRCategory( nameof( SR.CatAction ) )]
        [SRDescription( nameof( SR.ListViewItemDragDescr ) )]
        [Obsolete("This event is deprecated. Use NodeDrag instead.")]
        public event ItemDragEventHandler ItemDrag
        {
            add
            {
                this.AddHandler( nameof( ItemDrag ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( ItemDrag ), value );
            }
        }

        /// <summary>
        /// Occurs when the user drags an item.
        /// </summary>
        [SRCategory( nameof( SR.CatAction ) )]
        [SRDescription( nameof( SR.TreeViewNodeDragDescr ) )]
        public event TreeViewNodeDragEventHandler NodeDrag
        {
            add
            {
                this.AddHandler( nameof( NodeDrag ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( NodeDrag ), value );
            }
        }

        /// <summary>
        /// Occurs when the user clicks a tree node with the mouse.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewNodeMouseClickDescr ) )]
        public event TreeNodeMouseClickEventHandler NodeMouseClick
        {
            add
            {
                this.AddHandler( nameof( NodeMouseClick ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( NodeMouseClick ), value );
            }
        }

        /// <summary>
        /// Occurs when the user double-clicks a tree node with the mouse.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeViewNodeMouseDoubleClickDescr ) )]
        public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick
        {
            add
            {
                this.AddHandler( nameof( NodeMouseDoubleClick ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( NodeMouseDoubleClick ), value );
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer is resting on a tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAction ) )]
        [SRDescription( nameof( SR.TreeViewNodeMouseHoverDescr ) )]
        public event TreeNodeMouseHoverEventHandler NodeMouseHover
        {
            add
            {
                this.AddHandler( nameof( NodeMouseHover ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( NodeMouseHover ), value );
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer leaves a tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAction ) )]
        [SRDescription( nameof( SR.TreeViewNodeMouseLeaveDescr ) )]
        public event TreeNodeMouseHoverEventHandler NodeMouseLeave
        {
            add
            {
                this.AddHandler( nameof( NodeMouseLeave ), value );
            }
            remove
            {
                this.RemoveHandler( nameof( NodeMouseLeave ), value );
            }
        }

        /// <summary>
        /// Called when AfterCheck is raised.
        /// </summary>
        protected virtual void OnAfterCheck(TreeViewEventArgs e)
        {
            (this.Events[nameof( AfterCheck )] as TreeViewEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when AfterCollapse is raised.
        /// </summary>
        protected virtual void OnAfterCollapse(TreeViewEventArgs e)
        {
            (this.Events[nameof( AfterCollapse )] as TreeViewEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when AfterExpand is raised.
        /// </summary>
        protected virtual void OnAfterExpand(TreeViewEventArgs e)
        {
            (this.Events[nameof( AfterExpand )] as TreeViewEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when AfterLabelEdit is raised.
        /// </summary>
        protected virtual void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            (this.Events[nameof( AfterLabelEdit )] as NodeLabelEditEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when AfterSelect is raised.
        /// </summary>
        protected virtual void OnAfterSelect(TreeViewEventArgs e)
        {
            (this.Events[nameof( AfterSelect )] as TreeViewEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when BeforeCheck is raised.
        /// </summary>
        protected virtual void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            (this.Events[nameof( BeforeCheck )] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when BeforeCollapse is raised.
        /// </summary>
        protected virtual void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            (this.Events[nameof( BeforeCollapse )] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when BeforeExpand is raised.
        /// </summary>
        protected virtual void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            (this.Events[nameof( BeforeExpand )] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when BeforeLabelEdit is raised.
        /// </summary>
        protected virtual void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            (this.Events[nameof( BeforeLabelEdit )] as NodeLabelEditEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when BeforeSelect is raised.
        /// </summary>
        protected virtual void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            (this.Events[nameof( BeforeSelect )] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when ItemDrag is raised.
        /// </summary>
        [Obsolete("This method is deprecated. Use OnNodeDrag instead.")]
        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
            (this.Events[nameof( ItemDrag )] as ItemDragEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when NodeDrag is raised.
        /// </summary>
        protected virtual void OnNodeDrag(TreeViewNodeDragEventArgs e)
        {
            (this.Events[nameof( NodeDrag )] as TreeViewNodeDragEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when NodeMouseClick is raised.
        /// </summary>
        protected virtual void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            (this.Events[nameof( NodeMouseClick )] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when NodeMouseDoubleClick is raised.
        /// </summary>
        protected virtual void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            (this.Events[nameof( NodeMouseDoubleClick )] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when NodeMouseHover is raised.
        /// </summary>
        protected virtual void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            (this.Events[nameof( NodeMouseHover )] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Called when NodeMouseLeave is raised.
        /// </summary>
        protected virtual void OnNodeMouseLeave(TreeNodeMouseHoverEventArgs e)
        {
            (this.Events[nameof( NodeMouseLeave )] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the subscribers callback for the AfterCheck event.
        /// </summary>
        internal void RaiseAfterCheck(TreeViewEventArgs e)
        {
            this.OnAfterCheck(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the AfterCollapse event.
        /// </summary>
        internal void RaiseAfterCollapse(TreeViewEventArgs e)
        {
            this.OnAfterCollapse(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the AfterExpand event.
        /// </summary>
        internal void RaiseAfterExpand(TreeViewEventArgs e)
        {
            this.OnAfterExpand(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the AfterLabelEdit event.
        /// </summary>
        internal void RaiseAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            this.OnAfterLabelEdit(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the AfterSelect event.
        /// </summary>
        internal void RaiseAfterSelect(TreeViewEventArgs e)
        {
            this.OnAfterSelect(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the BeforeCollapse event.
        /// </summary>
        internal void RaiseBeforeCollapse(TreeViewCancelEventArgs e)
        {
            this.OnBeforeCollapse(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the BeforeCheck event.
        /// </summary>
        internal void RaiseBeforeCheck(TreeViewCancelEventArgs e)
        {
            this.OnBeforeCheck(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the BeforeExpand event.
        /// </summary>
        internal void RaiseBeforeExpand(TreeViewCancelEventArgs e)
        {
            this.OnBeforeExpand(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the BeforeLabelEdit event.
        /// </summary>
        internal void RaiseBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            this.OnBeforeLabelEdit(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the BeforeSelect event.
        /// </summary>
        internal void RaiseBeforeSelect(TreeViewCancelEventArgs e)
        {
            this.OnBeforeSelect(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the ItemDrag event.
        /// </summary>
        internal void RaiseItemDrag(ItemDragEventArgs e)
        {
            this.OnItemDrag(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the NodeDrag event.
        /// </summary>
        internal void RaiseNodeDrag(TreeViewNodeDragEventArgs e)
        {
            this.OnNodeDrag(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the NodeMouseClick event.
        /// </summary>
        internal void RaiseNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            this.OnNodeMouseClick(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the NodeMouseDoubleClick event.
        /// </summary>
        internal void RaiseNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            this.OnNodeMouseDoubleClick(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the NodeMouseHover event.
        /// </summary>
        internal void RaiseNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            this.OnNodeMouseHover(e);
        }

        /// <summary>
        /// Raises the subscribers callback for the NodeMouseLeave event.
        /// </summary>
        internal void RaiseNodeMouseLeave(TreeNodeMouseHoverEventArgs e)
        {
            this.OnNodeMouseLeave(e);
        }

        #endregion

        #region IHasPropertyStore

        /// <summary>
        /// Implements IHasPropertyStore.
        /// Stores the list of properties that are not serialized by default.
        /// </summary>
        PropertyStore IHasPropertyStore.Properties { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the window handle that the control is bound to.
        /// </summary>
        [Browsable( false ), EditorBrowsable( EditorBrowsableState.Advanced ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), SRDescription( nameof( SR.ControlHandleDescr ) )]
        public IntPtr Handle
        {
            get
            {
                return (IntPtr)( this as IWisejComponent ).Handle;
            }
        }

        /// <summary>
        /// Gets the <see cref="TreeView"/> that the tree node is assigned to.
        /// </summary>
        [Browsable( false )]
        public TreeView TreeView
        {
            get
            {
                // The tree view is resolved lazily from the parent chain and cached. A node added
                // under a parent learns its tree the first time it is asked.
                if( this._treeView == null && this._parent != null )
                {
                    this._treeView = this._parent.TreeView;
                }
                return this._treeView;
            }
            internal set
            {
                this._treeView = value;
            }
        }

        /// <summary>
        /// Returns true if this is the root node.
        /// </summary>
        internal bool IsRootNode
        {
            get { return this.state[NODESTATE_ROOTNODE]; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node has been rendered on the client side.
        /// </summary>
        internal bool Created
        {
            get { return this.state[NODESTATE_CREATED]; }
            set
            {
                // The guard stops the recursion from re-updating subtrees that are already in the
                // requested state.
                if( Created != value )
                {
                    this.state[NODESTATE_CREATED] = value;
                    // Marking a node as rendered marks its children as rendered too, but only when
                    // the node is expanded. Collapsed children stay unrendered until they are
                    // needed.
                    if( value && this.IsExpanded )
                    {
                        foreach( var child in this.Nodes )
                            child.Created = true;
                    }

                    // This update runs whether the flag turned on or off, so clearing Created also
                    // queues a render.
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating this node is part of a virtual branch (expanded) or not.
        /// </summary>
        /// <remarks>
        /// Virtual branches are never sent to the client. A virtual branch is a branch that is scrolled 
        /// outside the top get of the treeview. Newly added nodes that are expanded are not "virtual"
        /// until the view is scrolled out (up).
        /// </remarks>
        internal bool VirtualNode
        {
            get { return this.state[NODESTATE_VIRTUALNODE]; }
            set
            {
                if( VirtualNode != value )
                {
                    // The flag is stored before recursing, so each child compares against its own
                    // old value and stops where the flag already matches.
                    this.state[NODESTATE_VIRTUALNODE] = value;
                    foreach( var child in this.Nodes )
                        child.VirtualNode = value;

                    // A node that has never been rendered has nothing to rebuild. Its new class is
                    // picked up on its first render.
                    if( Created )
                    {
                        // force a the recreation of the node and all the child nodes.
                        this.Recreate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="TreeNode"/> collection that stores the tree nodes assigned to the current tree node.
        /// </summary>
        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), ListBindable( false )]
        public TreeNodeCollection Nodes
        {
            get
            {
                if( this._nodes == null )
                {
                    this._nodes = new TreeNodeCollection( this );
                }

                return this._nodes;
            }
        }

        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public int NodeCount
        {
            get
            {
                // Reading the count never allocates the collection. Many checks below use
                // NodeCount rather than Nodes for this reason.
                return ( this._nodes == null ) ? 0 : this._nodes.Count;
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the label of the tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeTextDescr ) )]
        [DefaultValue( "" )]
        [Localizable( true )]
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Null is stored as an empty string, so Text is never null and a later null
                // assignment is a no-op when the text is already empty.
                if( value == null )
                    value = string.Empty;

                if( this._text != value )
                {
                    this._text = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Indicates that the <see cref="Text"/> is HTML code.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.AllowHtmlDescr ) )]
        [DefaultValue( false )]
        public bool AllowHtml
        {
            get { return this.state[NODESTATE_ALLOWHTML]; }
            set
            {
                if( this.AllowHtml != value )
                {
                    this.state[NODESTATE_ALLOWHTML] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the control.
        /// </summary>
        [Localizable( false ), Bindable( true ), SRCategory( nameof( SR.CatData ) ), DefaultValue( null ), TypeConverter( typeof( StringConverter ) ), SRDescription( nameof( SR.ControlTagDescr ) )]
        public object Tag
        {
            get
            {
                return this.GetProperty<object>( _tagKey );
            }
            set
            {
                this.SetProperty<object>( _tagKey, value );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree node is visible.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeNodeVisibleDescr ) )]
        [DefaultValue( true )]
        public bool Visible
        {
            get { return this.state[NODESTATE_VISIBLE]; }
            set
            {
                if( this.Visible != value )
                {
                    this.state[NODESTATE_VISIBLE] = value;
                    if( value )
                    {
                        // mark this node as created otherwise if it was invisible
                        // at render time it won't be sent on the client despite
                        // being flagged visible.
                        this.state[NODESTATE_CREATED] = true;
                    }
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ToolTip text associated with the tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeToolTipTextDescr ) )]
        [Localizable( false )]
        [DefaultValue( "" )]
        public string ToolTipText
        {
            get
            {
                return this.GetProperty<string>( _toolTipTextKey, string.Empty );
            }
            set
            {
                // Null and empty are the same value here. SetProperty with an empty default
                // removes the entry instead of storing "".
                value = value ?? string.Empty;

                if( this.SetProperty<string>( _toolTipTextKey, value, string.Empty ) )
                {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeNodeNameDescr ) )]
        [RefreshProperties( RefreshProperties.All )]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value ?? String.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeBackColorDescr ) )]
        public Color BackColor
        {
            get
            {
                // When no color is stored, the tree's color is returned, or Color.Empty when there
                // is no tree. The render code reads the stored value only, so the inherited color
                // is never sent per node.
                return this.GetProperty<Color>( _backColorKey, () => this.TreeView != null ? this.TreeView.BackColor : Color.Empty );
            }
            set
            {
                // Assigning Color.Empty clears the override, so the getter falls back to the tree
                // again.
                if( this.SetProperty<Color>( _backColorKey, value, Color.Empty ) )
                {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Tells the Forms designer to not persist the BackColor property if it is the
        /// default value.
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            return this.HasProperty( _backColorKey );
        }

        /// <summary>
        /// Resets the BackColor property to its default value.
        /// </summary>
        private void ResetBackColor()
        {
            this.RemoveProperty( _backColorKey );
            this.Update();
        }

        /// <summary>
        /// Gets or sets the foreground color of the tree node.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeForeColorDescr ) )]
        public Color ForeColor
        {
            get
            {
                // Same fallback as BackColor: the stored override, otherwise the tree's ForeColor.
                return this.GetProperty<Color>( _foreColorKey, () => this.TreeView != null ? this.TreeView.ForeColor : Color.Empty );
            }
            set
            {
                if( this.SetProperty<Color>( _foreColorKey, value, Color.Empty ) )
                {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Tells the Forms designer to not persist the ForeColor property if it is the default value.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            return this.HasProperty( _foreColorKey );
        }

        /// <summary>
        /// Resets the ForeColor property to its default.
        /// </summary>
        private void ResetForekColor()
        {
            this.RemoveProperty( _foreColorKey );
            this.Update();
        }

        /// <summary>
        /// Gets or sets the font style applied to the tree node when it's drawn.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeNodeFontDescr ) )]
        [Localizable( false )]
        public Font NodeFont
        {
            get
            {
                // Without an override the tree's Font is returned, or null when the node is
                // detached.
                return this.GetProperty<Font>( _nodeFontKey, () => this.TreeView == null ? null : this.TreeView.Font );
            }
            set
            {
                if( this.SetProperty<Font>( _nodeFontKey, value ) )
                {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Tells the Forms designer to not persist the NodeFont property if it is the
        /// default value.
        /// </summary>
        private bool ShouldSerializeNodeFont()
        {
            return this.HasProperty( _nodeFontKey );
        }

        /// <summary>
        /// Resets the NodeFont property to its default value.
        /// </summary>
        private void ResetNodeFont()
        {
            this.RemoveProperty( _nodeFontKey );
            this.Update();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree node is checked.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeCheckedDescr ) )]
        [DefaultValue( false )]
        public bool Checked
        {
            get
            {
                // Indeterminate counts as checked. Setting Checked = true on an Indeterminate node
                // therefore changes nothing.
                return this.CheckState != CheckState.Unchecked;
            }
            set
            {
                // fix:87195 - Setting TreeNode.Checked = false when it's already false causes a client-side check false->true->false
                if( value != this.Checked )
                {
                    // Only reached when the boolean really flips. Assigning the current value does
                    // nothing and raises no check events.
                    this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Gets or sets the state of the spcified tree node's checkbox.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeCheckStateDescr ) )]
        [DefaultValue( CheckState.Unchecked )]
        [RefreshProperties( RefreshProperties.All )]
        public CheckState CheckState
        {
            get
            {
                return this.GetProperty<CheckState>( _checkStateKey, CheckState.Unchecked );
            }
            set
            {
                this.SetChecked( value, TreeViewAction.Unknown );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree node has a checkbox next to it.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeCheckBoxDescr ) )]
        [DefaultValue( null )]
        public bool? CheckBox
        {
            get
            {
                // Three states: null means "not set on this node", and true or false apply only
                // once the "set" bit is raised. The two bits together keep an explicit false
                // distinct from "inherit".
                return ( this.state[NODESTATE_SHOWCHECKBOXSET] ) ? this.state[NODESTATE_SHOWCHECKBOX] : (bool?)null;
            }
            set
            {
                if( value == null )
                {
                    if( this.state[NODESTATE_SHOWCHECKBOXSET] )
                    {
                        this.state[NODESTATE_SHOWCHECKBOXSET] = false;
                        this.Update();
                    }
                }
                else
                {
                    // The "set" bit is raised even when the value bit does not change. This turns
                    // an inherited false into an explicit false without sending an update.
                    this.state[NODESTATE_SHOWCHECKBOXSET] = true;
                    var showCheckBox = value.Value;
                    if( this.state[NODESTATE_SHOWCHECKBOX] != showCheckBox ) // fix:87192
                    {
                        this.state[NODESTATE_SHOWCHECKBOX] = showCheckBox;
                        this.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the tree node image.
        /// </summary>
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeHideNodeImageDescr ) )]
        [DefaultValue( null )]
        public bool? HideNodeImage
        {
            get
            {
                return ( this.state[NODESTATE_HIDEIMAGESET] ) ? this.state[NODESTATE_HIDEIMAGE] : (bool?)null;
            }
            set
            {
                if( value == null )
                {
                    if( this.state[NODESTATE_HIDEIMAGESET] )
                    {
                        this.state[NODESTATE_HIDEIMAGESET] = false;
                        this.Update();
                    }
                }
                else
                {
                    // Same pattern as CheckBox: the "set" bit marks an explicit choice, and the
                    // value bit only matters while it is raised.
                    this.state[NODESTATE_HIDEIMAGESET] = true;
                    var hideImage = value.Value;
                    if( this.state[NODESTATE_HIDEIMAGE] != hideImage ) // fix:87192
                    {
                        this.state[NODESTATE_HIDEIMAGE] = hideImage;
                        this.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the checked state of this tree node to the given state, delivering the given action with the tree node event.
        /// </summary>
        internal void SetChecked(CheckState state, TreeViewAction action)
        {
            // No events are raised when the state is unchanged, including when an assignment
            // repeats the current value.
            if( this.CheckState != state )
            {
                var treeView = this.TreeView;
                if( treeView != null )
                {
                    // fire before check node so that the event can be cancelled.
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs( this, false, action );
                    // The before and after events go through the tree view, not straight to this
                    // node's handlers. A node outside a tree raises nothing.
                    treeView.RaiseBeforeCheck( e );
                    if( !e.Cancel )
                    {
                        // The value is stored only after BeforeCheck, so a cancelling handler
                        // still sees the old CheckState. Storing Unchecked removes the entry,
                        // since that is the default.
                        this.SetProperty<CheckState>( _checkStateKey, state, CheckState.Unchecked );
                        // AfterCheck runs after the new state is stored, so its handlers read the
                        // new value.
                        treeView.RaiseAfterCheck( new TreeViewEventArgs( this, action ) );

                        // force an update because of the changes done by AfterCheck.
                        this.Update();
                    }
                }
                else
                {
                    // the tree node is not attached to a tree view control, just update the state.
                    this.SetProperty<CheckState>( _checkStateKey, state, CheckState.Unchecked );
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree node is in an enabled state.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeNodeEnabledDescr ) )]
        [DefaultValue( true )]
        public bool Enabled
        {
            get { return IsEnabled; }
            set
            {
                if( IsEnabled != value )
                {
                    IsEnabled = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the context menu that is shown when the user right clicks this node.
        /// </summary>
        [DefaultValue( null )]
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.ControlContextMenuDescr ) )]
        public virtual ContextMenu ContextMenu
        {
            get
            {
                return this.GetProperty<ContextMenu>( _contextMenuKey );
            }
            set
            {
                var menu = this.GetProperty<ContextMenu>( _contextMenuKey );
                // Nothing happens when the same menu is reassigned, so Disposed is never
                // subscribed twice.
                if( menu != value )
                {
                    if( menu != null )
                    {
                        // The previous menu is unlinked before the new one is stored, so a menu
                        // moved to another node no longer points here.
                        menu.SourceComponent = null;
                        menu.Disposed -= ContextMenu_Disposed;
                    }

                    if( value == null )
                    {
                        this.RemoveProperty( _contextMenuKey );
                    }
                    else
                    {
                        this.SetProperty<ContextMenu>( _contextMenuKey, value );
                    }

                    if( value != null )
                    {
                        // SourceComponent is the tree the node belongs to at assignment time. A
                        // menu set before the node joins a tree gets null here.
                        value.SourceComponent = this.TreeView;
                        value.Disposed += ContextMenu_Disposed;
                    }

                    this.Update();
                }
            }
        }

        /// <summary>
        /// Sets the ContextMenu property to null when the ContextMenu instance is disposed.
        /// </summary>
        private void ContextMenu_Disposed( object sender, EventArgs e )
        {
            // The menu is dropped when it is disposed. Going through the setter also unsubscribes
            // this handler and sends an update.
            ContextMenu = null;
        }

        /// <summary>
        /// Gets or sets the index of the tree node image that is displayed when the tree node is deselected.
        /// </summary>
        [DefaultValue(-1)]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeImageIndexDescr ) ), RelatedImageList("TreeView.ImageList")]
        [Localizable(true)]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(ImageIndexConverter))]
        public int ImageIndex
        {
            get
            {
                return this.GetImageIndex();
            }
            set
            {
                this.SetImageIndex( value );
            }
        }

        /// <summary>
        /// Returns the index of the image used when the node is not selected.
        /// </summary>
        int GetImageIndex()
        {
            if( this._imageSettings != null )
            {
                return this._imageSettings.ImageIndex;
            }
            return -1;
        }

        /// <summary>
        /// Sets the index of the image used when the node is not selected.
        /// </summary>
        void SetImageIndex( int value )
        {
            // Settings are created only when a real index (0 or more) is given, so nodes without
            // images allocate nothing. Once settings exist, -1 is written through to clear the
            // index.
            if( this._imageSettings != null || value > -1 )
            {
                this.ImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key of the tree node image that is displayed when the tree node is deselected.
        /// </summary>
        [DefaultValue("")]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeImageKeyDescr ) ), RelatedImageList("TreeView.ImageList")]
        [Localizable(true)]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(ImageKeyConverter))]
        public string ImageKey
        {
            get
            {
                return this.GetImageKey();
            }
            set
            {
                this.SetImageKey( value );
            }
        }

        /// <summary>
        /// Returns the icon url.
        /// </summary>
        string GetImageKey()
        {
            if( this._imageSettings != null )
            {
                return this._imageSettings.ImageKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the url of the icon to display.
        /// </summary>
        void SetImageKey( string value )
        {
            // An empty key creates no settings. Once settings exist, the empty key is passed on to
            // clear them.
            if( this._imageSettings != null || !string.IsNullOrEmpty( value ) )
            {
                this.ImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the index value of the image displayed when the node is in the selected state.
        /// </summary>
        [Localizable(true)]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeSelectedImageIndexDescr ) ), RelatedImageList("TreeView.ImageList")]
        [TypeConverter(typeof(ImageIndexConverter))]
        [DefaultValue(-1)]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int SelectedImageIndex
        {
            get
            {
                return this.GetSelectedImageIndex();
            }
            set
            {
                this.SetSelectedImageIndex( value );
            }
        }

        /// <summary>
        /// Returns the index of the image used when the node is selected.
        /// </summary>
        int GetSelectedImageIndex()
        {
            if( this._selectedImageSettings != null )
            {
                return this._selectedImageSettings.ImageIndex;
            }
            return -1;
        }

        /// <summary>
        /// Sets the index of the image used when the node is selected.
        /// </summary>
        void SetSelectedImageIndex( int value )
        {
            if( this._selectedImageSettings != null || value > -1 )
            {
                this.SelectedImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key url of the image to display when the node is selected.
        /// </summary>
        [Localizable( true )]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeSelectedImageKeyDescr ) ), RelatedImageList( "TreeView.ImageList" )]
        [TypeConverter( typeof( ImageKeyConverter ) )]
        [DefaultValue( "" )]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [RefreshProperties( RefreshProperties.Repaint )]
        public string SelectedImageKey
        {
            get
            {
                return this.GetSelectedImageKey();
            }
            set
            {
                this.SetSelectedImageKey( value );
            }
        }

        /// <summary>
        /// Returns the url of the image used when the node is selected.
        /// </summary>
        string GetSelectedImageKey()
        {
            if( this._selectedImageSettings != null )
            {
                return this._selectedImageSettings.ImageKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the url of the image to display when the node is selected.
        /// </summary>
        void SetSelectedImageKey( string value )
        {
            if( this._selectedImageSettings != null || !string.IsNullOrEmpty( value ) )
            {
                this.SelectedImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the index value of the image displayed for the state of the node.
        /// </summary>
        [Localizable(true)]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeStateImageIndexDescr ) ), RelatedImageList("TreeView.StateImageList")]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [TypeConverter(typeof(ImageIndexConverter))]
        [DefaultValue(-1)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int StateImageIndex
        {
            get
            {
                return this.GetStateImageIndex();
            }
            set
            {
                this.SetStateImageIndex( value );
            }
        }

        /// <summary>
        /// Returns the index of the image displayed for the state of the node.
        /// </summary>
        int GetStateImageIndex()
        {
            if( this._stateImageSettings != null )
            {
                return this._stateImageSettings.ImageIndex;
            }
            return -1;
        }

        /// <summary>
        /// Sets the index of the image used when the node is on and off.
        /// </summary>
        void SetStateImageIndex( int value )
        {
            if( this._stateImageSettings != null || value > -1 )
            {
                this.StateImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key of the image displayed when the node is in the state (on/off).
        /// </summary>
        [Localizable( true )]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeStateImageKeyDescr ) ), RelatedImageList( "TreeView.StateImageList" )]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [TypeConverter( typeof( ImageKeyConverter ) )]
        [DefaultValue( "" )]
        [RefreshProperties( RefreshProperties.Repaint )]
        public string StateImageKey
        {
            get
            {
                return this.GetStateImageKey();
            }
            set
            {
                this.SetStateImageKey( value );
            }
        }

        /// <summary>
        /// Returns the url of the image displayed when the node is in the state (on/off).
        /// </summary>
        string GetStateImageKey()
        {
            if( this._stateImageSettings != null )
            {
                return this._stateImageSettings.ImageKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the url of the image displayed when the node is in the state (on/off).
        /// </summary>
        void SetStateImageKey( string value )
        {
            if( this._stateImageSettings != null || !string.IsNullOrEmpty( value ) )
            {
                this.StateImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the index value of the image displayed when the node is expanded.
        /// </summary>
        [Localizable(true)]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeOpenedImageIndexDescr ) ), RelatedImageList("TreeView.ImageList")]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [TypeConverter(typeof(ImageIndexConverter))]
        [DefaultValue(-1)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int OpenedImageIndex
        {
            get
            {
                return this.GetOpenedImageIndex();
            }
            set
            {
                this.SetOpenedImageIndex( value );
            }
        }

        /// <summary>
        /// Returns the index of the image used when the node is expanded.
        /// </summary>
        int GetOpenedImageIndex()
        {
            if( this._openedImageSettings != null )
            {
                return this._openedImageSettings.ImageIndex;
            }
            return -1;
        }

        /// <summary>
        /// Sets the index of the image used when the node is expanded.
        /// </summary>
        void SetOpenedImageIndex( int value )
        {
            if( this._openedImageSettings != null || value > -1 )
            {
                this.OpenedImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key of the image displayed when the node is expanded.
        /// </summary>
        [Localizable( true )]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeOpenedImageKeyDescr ) ), RelatedImageList( "TreeView.ImageList" )]
        [Editor( "Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [TypeConverter( typeof( ImageKeyConverter ) )]
        [DefaultValue( "" )]
        [RefreshProperties( RefreshProperties.Repaint )]
        public string OpenedImageKey
        {
            get
            {
                return this.GetOpenedImageKey();
            }
            set
            {
                this.SetOpenedImageKey( value );
            }
        }

        /// <summary>
        /// Returns the url of the image used when the node is expanded.
        /// </summary>
        string GetOpenedImageKey()
        {
            if( this._openedImageSettings != null )
            {
                return this._openedImageSettings.ImageKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the url of the image used when the node is expanded.
        /// </summary>
        void SetOpenedImageKey( string value )
        {
            if( this._openedImageSettings != null || !string.IsNullOrEmpty( value ) )
            {
                this.OpenedImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Returns the collection of images of the parent tree or null if
        /// it doesn't exist.
        /// </summary>
        [Browsable( false )]
        public ImageList ImageList
        {
            get
            {
                return this.TreeView?.ImageList;
            }
        }

        /// <summary>
        /// Gets the parent tree node of the current tree node.
        /// </summary>
        [Browsable( false )]
        public TreeNode Parent
        {
            // The hidden root node is never exposed. Top-level nodes report a null Parent even
            // though _parent holds the root.
            get { return ( this._parent == null || this._parent.IsRootNode ) ? null : this._parent; }
            internal set
            {
                if( this._parent != value )
                {
                    this._parent = value;
                    if( this._parent != null )
                    {
                        // A node moved under a parent adopts the parent's virtual flag, together
                        // with its whole subtree.
                        VirtualNode = this._parent.VirtualNode;

                        if( this._parent.Created )
                        {
                            // Update only if the node parent is already rendered and
                            // the node is not LazyLoading or the node parent is already
                            // expanded.
                            if( !LazyLoading || this._parent.IsExpanded )
                                Created = true;
                        }
                    }

                    Update();

                    // The client holds selection by parent and index, so re-parenting a selected
                    // node refreshes the tree's selection list.
                    if( IsSelected )
                        TreeView?.Update( "selectedNodes" );
                }
            }
        }

        /// <summary>
        /// Gets the path from the root tree node to the current tree node.
        /// </summary>
        [Browsable( false )]
        public string FullPath
        {
            get
            {
                var treeView = this.TreeView;
                if( treeView == null )
                {
                    return string.Empty;
                }
                var stringBuilder = new StringBuilder();
                this.GetFullPath( stringBuilder, treeView.PathSeparator );

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Gets the position in the tree node collection.
        /// </summary>
        [Browsable( false )]
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeNodeIndexDescr ) )]
        public int Index
        {
            get { return this._index; }
            internal set
            {
                if( this._index != value )
                {
                    this._index = value;
                    this.Update();

                    // A selected node's position is part of the selection sent to the client, so
                    // an index change refreshes it.
                    if( IsSelected )
                        TreeView?.Update( "selectedNodes" );
                }
            }
        }

        /// <summary>
        /// Gets whether the label of the tree node are in edit mode.
        /// </summary>
        [Browsable( false )]
        public bool IsEditing
        {
            get { return this.state[NODESTATE_EDITING]; }
            internal set { this.state[NODESTATE_EDITING] = value; }
        }

        /// <summary>
        /// Gets whether the tree code is in the expanded state.
        /// </summary>
        [Browsable( false )]
        public bool IsExpanded
        {
            get { return this.state[NODESTATE_EXPANDED]; }
            internal set
            {
                // Cannot expand the root node.
                if( IsRootNode )
                    return;

                // Cannot expand a leaf node but we can mark the node as expanded becausE
                // we might still add nodes in code and we need to know when the node was
                // originally expanded.
                this.state[NODESTATE_EXPANDED] = value;

                if( IsParent )
                {
                    // Before the tree is rendered, nothing on the client needs the children, so
                    // they are not marked.
                    if( this.TreeView?.Created ?? false )
                    {
                        if( value && NodeCount > 0 )
                        {
                            // we must set the expanded state immediately on the client
                            // otherwise if the user adds a new node, the not yet rendered
                            // child nodes will appear instead.
                            foreach( var child in this.Nodes )
                                child.Created = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the tree node are in the selected state.
        /// </summary>
        [Browsable( false )]
        public bool IsSelected
        {
            get { return this.state[NODESTATE_SELECTED]; }
            internal set
            {
                this.state[NODESTATE_SELECTED] = value;

                // Selecting from code expands the ancestors and asks the client to scroll.
                // SetSelected does the same without the client call.
                if( value && this.Parent != null )
                {
                    this.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// Gets whether the tree code is in the enabled state on the client.
        /// </summary>
        [Browsable( false )]
        public bool IsEnabled
        {
            get { return !this.state[NODESTATE_DISABLED]; }
            internal set { this.state[NODESTATE_DISABLED] = !value; }
        }

        /// <summary>
        /// Gets or sets whether the tree node is a parent node that contains child nodes.
        /// </summary>
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeNodeIsParentDescr ) )]
        public bool IsParent
        {
            get
            {
                // True when the node has children or was flagged as a parent by hand. A flagged
                // node shows an expander while still empty, which lets lazy loading show it.
                return ( this.state[NODESTATE_ISPARENT] || this.NodeCount > 0 );
            }
            set
            {
                // Setting false on a node that has children does nothing, because the getter still
                // reports true.
                if( this.IsParent != value )
                {
                    this.state[NODESTATE_ISPARENT] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Tells the Forms designer to not persist the IsParent property if it is the
        /// default value.
        /// </summary>
        private bool ShouldSerializeIsParent()
        {
            // The flag is persisted only when it is the sole reason the node is a parent. With
            // children present, it follows from them.
            return ( this.NodeCount == 0 && this.state[NODESTATE_ISPARENT] );
        }

        /// <summary>
        /// Resets the IsParent property to its default value.
        /// </summary>
        private void ResetIsParent()
        {
            this.state[NODESTATE_ISPARENT] = false;
        }

        /// <summary>
        /// Gets or sets whether the client should display the progress indicator after clicking the node.
        /// </summary>
        [DefaultValue( false )]
        [SRCategory( nameof( SR.CatAppearance ) )]
        [SRDescription( nameof( SR.TreeNodeShowLoaderDescr ) )]
        public bool ShowLoader
        {
            get { return this.state[NODESTATE_SHOWLOADER]; }
            set
            {
                if( this.ShowLoader != value )
                {
                    this.state[NODESTATE_SHOWLOADER] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the node and its children are updated to the client only after the node is expanded.
        /// </summary>
        [DefaultValue( false )]
        [SRCategory( nameof( SR.CatBehavior ) )]
        [SRDescription( nameof( SR.TreeNodeLazyLoadingDescr ) )]
        public bool LazyLoading
        {
            get { return this.state[NODESTATE_LAZYLOADING]; }
            set
            {
                if( this.LazyLoading != value )
                {
                    this.state[NODESTATE_LAZYLOADING] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets the number of parent tree nodes from the current tree node to the root tree node.
        /// </summary>
        [Browsable( false )]
        public int Level
        {
            get
            {
                if( this.Parent == null )
                {
                    return 0;
                }
                // Recursive. A top-level node is level 0, its child 1, a grandchild 2.
                return this.Parent.Level + 1;
            }
        }

        /// <summary>
        /// Gets the first tree node in the tree node child collection.
        /// </summary>
        [Browsable( false )]
        public TreeNode FirstNode
        {
            get
            {
                if( this.NodeCount == 0 )
                {
                    return null;
                }
                return this._nodes[0];
            }
        }

        /// <summary>
        /// Gets the last tree node in the tree node child collection.
        /// </summary>
        [Browsable( false )]
        public TreeNode LastNode
        {
            get
            {
                if( this.NodeCount == 0 )
                {
                    return null;
                }
                return this._nodes[this._nodes.Count - 1];
            }
        }

        /// <summary>
        /// Gets the next sibling tree node in the tree node collection.
        /// </summary>
        [Browsable( false )]
        public TreeNode NextNode
        {
            get
            {
                int index = this.Index + 1;
                TreeNode parent = this.Parent;
                // Top-level siblings live in the root's collection, since Parent hides the root.
                if( parent == null && TreeView != null )
                {
                    parent = this.TreeView.Root;
                }

                if( parent != null && parent.NodeCount > 0 && index < parent.Nodes.Count )
                {
                    return parent.Nodes[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the next tree node that is visible when the expanded branches are displayed.
        /// </summary>
        [Browsable( false )]
        public TreeNode NextVisibleNode
        {
            get
            {
                // Depth first: an expanded node's first child comes next. Otherwise the next
                // sibling, or the next sibling of the nearest ancestor that has one.
                if( this.IsExpanded && this.NodeCount > 0 )
                {
                    return this.Nodes[0];
                }

                TreeNode next = this.NextNode;
                if( next == null )
                {
                    for( TreeNode parent = this.Parent; parent != null; parent = parent.Parent )
                    {
                        next = parent.NextNode;
                        if( next != null )
                        {
                            break;
                        }
                    }
                }
                return next;
            }
        }

        /// <summary>
        /// Gets the previous tree node in the tree node collection.
        /// </summary>
        [Browsable( false )]
        public TreeNode PrevNode
        {
            get
            {
                int index = this.Index - 1;
                TreeNode parent = this.Parent;
                if( parent == null && TreeView != null )
                {
                    parent = this.TreeView.Root;
                }

                if( index > -1 && index < parent.NodeCount )
                {
                    return parent.Nodes[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the previous tree node that is visible when the expanded branches are displayed.
        /// </summary>
        [Browsable( false )]
        public TreeNode PrevVisibleNode
        {
            get
            {
                TreeNode prev = this.PrevNode;

                if( prev != null )
                {
                    // The previous sibling's deepest last descendant, following only expanded
                    // branches. Without a previous sibling, the parent, which is null at top
                    // level.
                    while( prev.IsExpanded && prev.NodeCount > 0 )
                    {
                        prev = prev.Nodes[prev.NodeCount - 1];
                    }
                }
                else
                {
                    prev = this.Parent;
                }

                return prev;
            }
        }

        /// <summary>
        /// Gets the tree node with the specified window handle.
        /// </summary>
        public static TreeNode FromHandle( TreeView tree, IntPtr handle )
        {
            if( tree == null )
            {
                throw new ArgumentNullException( "tree" );
            }
            var treeNode = ComponentManager.GetComponent( handle.ToInt32() ) as TreeNode;
            // A handle that maps to a node of another tree, or to something that is not a node,
            // gives null rather than an exception.
            if( treeNode == null || treeNode.TreeView != tree )
                return null;

            return treeNode;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            ComponentManager.Unregister( this._nodes );
            if( disposing )
            {
                // Removal runs first, while parent links still exist, so the node leaves its
                // collection.
                this.Remove();
                if( this._nodes != null && this._nodes.Count > 0 )
                {
                    for( int i = 0; i < this._nodes.Count; i++ )
                    {
                        // Each child's parent is cleared before it is disposed, so the child's own
                        // Remove finds no parent collection to change while this loop indexes it.
                        this._nodes[i]._parent = null;
                        this._nodes[i].Dispose();
                    }
                }
                this._nodes = null;
                this._parent = null;
                this._treeView = null;
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Indicates that the node has been changed and has to be re-sent to the client.
        /// </summary>
        /// <remarks>
        /// This method has been customized to handle the design-time scenario where
        /// also the TreeView control must be flagged as dirty.
        /// </remarks>
        public override void Update()
        {
            // At run time only the node is queued. In the designer, the tree is flagged too, so
            // the node edits get serialized.
            base.Update();

            // For the designer is required to mark the TreeView control as modified
            // otherwise the changes to the nodes won't be saved during serialization.
            if( ( this as IWisejComponent ).DesignMode )
                TreeView?.Update();
        }

        /// <summary>
        /// Initiates the editing of the tree node label.
        /// </summary>
        public void BeginEdit()
        {
            var treeView = this.TreeView;
            // On a detached or disposed tree, editing is silently skipped instead of throwing.
            if( treeView == null || treeView.IsDisposed )
                return;

            // Cannot edit labels if LabelEdit is false.
            if( !treeView.LabelEdit )
            {
                // Throws only when the tree does not allow label edits. A cancelled
                // BeforeLabelEdit instead returns quietly.
                throw new InvalidOperationException( SR.GetString( "TreeNodeBeginEditFailed" ) );
            }

            // Give focus to the treeview if it is currently without focus.
            if( !treeView.Focused )
                treeView.Focus();

            // Raise the BeforeLabelEdit and return edit cancelled if the subscriber cancels it.
            var e = new NodeLabelEditEventArgs( this );
            treeView.RaiseBeforeLabelEdit( e );
            if( !e.CancelEdit )
            {
                // Only the flag is set here. The editor opens at render time, and only if the node
                // is still selected.
                this.IsEditing = true;
                this.EnsureVisible();
                this.Update();
            }
        }

        /// <summary>
        /// Ends the node editing and sends the request to the client.
        /// </summary>
        public void EndEdit( bool cancel )
        {
            var treeView = this.TreeView;
            if( treeView == null || treeView.IsDisposed )
                return;

            if( IsEditing )
            {
                IsEditing = false;
                // The client is told only when an edit is in progress, so a second EndEdit sends
                // nothing.
                treeView.Call( "endEdit", cancel );
            }
        }

        /// <summary>
        /// Ensures that the tree node is visible, expanding the parent nodes and scrolling the tree view as necessary.
        /// </summary>
        public void EnsureVisible()
        {
            var treeView = this.TreeView;
            if( treeView == null || treeView.IsDisposed )
                return;

            // Walks from the nearest parent up to the top. Each Expand raises its own cancelable
            // events, and a cancelled ancestor stays collapsed.
            for( TreeNode node = this.Parent; node != null; node = node.Parent )
            {
                node.Expand();
            }

            // The scroll request is sent even when an ancestor refused to expand.
            treeView.Call( "ensureVisible", this );
        }

        /// <summary>
        /// Expands the parent nodes without sending the request to the client.
        /// </summary>
        private void EnsureVisibleInternal()
        {
            var treeView = this.TreeView;
            if( treeView == null || treeView.IsDisposed )
                return;

            if( this.Parent != null )
            {
                // Recurses to the top first, so ancestors expand outer to inner.
                this.Parent.EnsureVisibleInternal();
            }
            if( this.IsParent && !this.IsExpanded )
            {
                TreeViewCancelEventArgs e = new TreeViewCancelEventArgs( this, false, TreeViewAction.Expand );
                // Unlike Expand, a cancelled BeforeExpand is not honoured here. The node always
                // expands.
                treeView.RaiseBeforeExpand( e );
                this.IsExpanded = true;
                treeView.RaiseAfterExpand( new TreeViewEventArgs( this ) );
                // Only the expanded state is pushed, not a full re-render of the node.
                this.UpdateState( "expanded", this.IsExpanded );
            }
        }

        /// <summary>
        /// Collapses the tree node.
        /// </summary>
        public void Collapse()
        {
            Collapse( true );
        }

        /// <summary>
        /// Collapses the tree node and all its child tree nodes.
        /// </summary>
        public void CollapseAll()
        {
            Collapse( false );
        }

        /// <summary>
        /// Collapses the tree node and optionally collapses all of its child nodes as well
        /// </summary>
        public void Collapse( bool ignoreChildren )
        {
            var treeView = this.TreeView;

            // With ignoreChildren false, descendants collapse first, deepest first, so their
            // events fire before this node's.
            if( !ignoreChildren && this.NodeCount > 0 )
            {
                for( int i = 0; i < this._nodes.Count; i++ )
                {
                    this._nodes[i].CollapseAll();
                }
            }
            if( this.IsExpanded )
            {
                // Without a tree, the state changes without any events.
                if( treeView != null )
                {
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs( this, false, TreeViewAction.Collapse );
                    treeView.RaiseBeforeCollapse( e );

                    if( !e.Cancel )
                    {
                        this.IsExpanded = false;
                        treeView.RaiseAfterCollapse( new TreeViewEventArgs( this ) );
                    }
                }
                else
                {
                    // the tree node is not attached to a tree view control, just update the state.
                    this.IsExpanded = false;
                }

                // The update is sent even when the collapse was cancelled, so the client reverts
                // its own toggle.
                this.Update();
            }
        }

        /// <summary>
        /// Expands the tree node.
        /// </summary>
        public void Expand()
        {
            if( !this.IsExpanded )
            {
                var treeView = this.TreeView;
                if( treeView != null )
                {
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs( this, false, TreeViewAction.Expand );
                    treeView.RaiseBeforeExpand( e );
                    if( !e.Cancel )
                    {
                        this.IsExpanded = true;
                        treeView.RaiseAfterExpand( new TreeViewEventArgs( this ) );
                    }
                }
                else
                {
                    // the tree node is not attached to a tree view control, just update the state.
                    this.IsExpanded = true;
                }

                // Sent even when cancelled, so a client-side expand is reverted.
                this.Update();
            }
        }

        /// <summary>
        /// Expands all the child tree nodes.
        /// </summary>
        public void ExpandAll()
        {
            // The parent expands before its children, so events run top-down. Children are
            // expanded even when the parent's expand was cancelled.
            this.Expand();
            if( this.NodeCount > 0 )
            {
                for( int i = 0; i < this._nodes.Count; i++ )
                {
                    this._nodes[i].ExpandAll();
                }
            }
        }

        /// <summary>
        /// Toggles the tree node to either the expanded or collapsed state.
        /// </summary>
        public void Toggle()
        {
            if( this.IsExpanded )
            {
                Collapse();
                return;
            }

            this.Expand();
        }

        /// <summary>
        /// Gets the number of child tree nodes.
        /// </summary>
        public int GetNodeCount( bool includeSubTrees )
        {
            if( this.NodeCount == 0 )
            {
                return 0;
            }
            int count = this._nodes.Count;
            if( includeSubTrees )
            {
                for( int i = 0; i < this._nodes.Count; i++ )
                {
                    // Example: 2 children, one of them with 3 children, gives 2 + 3 = 5 with
                    // subtrees and 2 without.
                    count += this._nodes[i].GetNodeCount( true );
                }
            }
            return count;
        }

        /// <summary>
        /// Removes the tree node from the tree view control.
        /// </summary>
        public void Remove()
        {
            // The root cannot be removed. A top-level node is removed through the tree's
            // collection, because Parent is null for it.
            if( this.IsRootNode == false )
            {
                var nodes = Parent?.Nodes;
                if( nodes == null )
                    nodes = TreeView?.Nodes;
                nodes?.Remove( this );
            }
        }

        #endregion

        #region Internal Methods - Sort

        /// <summary>
        /// Sorts the tree node collection and the child collections.
        /// </summary>
        internal void SortNodes()
        {
            if( this.NodeCount > 0 )
            {
                // This collection is sorted first, then each child sorts its own, so every level
                // gets sorted.
                Nodes.SortNodes();
                foreach( TreeNode child in this.Nodes )
                {
                    child.SortNodes();
                }
            }
        }

        #endregion

        #region Internal Methods - SetSelected

        /// <summary>
        /// Sets the selected state of the node without sending it to the client.
        /// </summary>
        internal void SetSelected( bool selected )
        {
            // The bit is set without the IsSelected setter, so nothing is sent to the client, and
            // the ancestors expand without the ensureVisible call.
            this.state[NODESTATE_SELECTED] = selected;

            if( selected && this.Parent != null )
            {
                Parent.EnsureVisibleInternal();
            }
        }

        #endregion

        #region Node Cloning

        /// <summary>
        /// Performs a clone copy of the current tree node.
        /// </summary>
        public virtual object Clone()
        {
            // Creates the runtime type, so subclasses clone as themselves. This requires a public
            // parameterless constructor.
            TreeNode newNode = (TreeNode)Activator.CreateInstance( this.GetType() );

            // Only stored values are copied, so inherited colors and fonts stay inherited in the
            // clone.
            newNode.CloneProperties( this, _backColorKey, _checkStateKey, _foreColorKey, _nodeFontKey, _toolTipTextKey, _tagKey );

            newNode.Text = this.Text;
            newNode.Name = this.Name;
            // Index and key are both copied. When both are set, the later key assignment is the
            // one the settings keep.
            newNode.ImageIndex = this.ImageIndex;
            newNode.ImageKey = this.ImageKey;
            newNode.StateImageIndex = this.StateImageIndex;
            newNode.StateImageKey = this.StateImageKey;
            newNode.OpenedImageIndex = this.OpenedImageIndex;
            newNode.OpenedImageKey = this.OpenedImageKey;
            newNode.SelectedImageIndex = this.SelectedImageIndex;
            newNode.SelectedImageKey = this.SelectedImageKey;
            // The clone gets its own copy of the menu, so disposing one node's menu does not clear
            // the other's.
            newNode.ContextMenu = ContextMenu?.Clone();
            newNode.IsParent = this.IsParent;
            newNode.Enabled = this.Enabled;
            newNode.AllowHtml = this.AllowHtml;
            newNode.ShowLoader = this.ShowLoader;
            // A hidden node clones as hidden. Copying Visible = true is a no-op, since it is the
            // default.
            newNode.Visible = this.Visible;
            newNode.CheckBox = this.CheckBox;
            newNode.HideNodeImage = this.HideNodeImage;

            // Cloning the sub nodes.
            if( this.NodeCount > 0 )
            {
                // Capture the subnodes
                var i = 0;
                var clonedChildren = new TreeNode[this.NodeCount];
                foreach( TreeNode child in this.Nodes )
                {
                    // Children are cloned deeply and added in one batch, in their original order.
                    clonedChildren[i++] = (TreeNode)child.Clone();
                }

                // Add the subnodes.
                newNode.Nodes.AddRange( clonedChildren );
            }

            return newNode;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Recursively concatenate node names with the specified character in between.
        /// </summary>
        private void GetFullPath( StringBuilder path, string separator )
        {
            // The root (the node with no parent) adds nothing. Top-level nodes skip the leading
            // separator because their parent is the root. Example: "A" under the root with child
            // "B" and separator "\" gives "A\B".
            if( this._parent != null )
            {
                this._parent.GetFullPath( path, separator );
                if( this._parent._parent != null )
                {
                    path.Append( separator );
                }
                path.Append( this.Text );
            }
        }

        /// <summary>
        /// Throws an exception if the toFind parameter is the owner or one of its parents.
        /// </summary>
        internal static void CheckParentingCycle( TreeNode owner, TreeNode toFind )
        {
            // make sure "toFind" is not a parent of "owner"
            //
            TreeNode n = owner;
            // Walks up from owner through visible parents. Adding a node under itself or under one
            // of its descendants throws.
            while( n != null )
            {
                if( toFind == n )
                {
                    throw new ArgumentException( SR.GetString( "CircularOwner" ) );
                }
                n = n.Parent;
            }
        }

        /// <summary>
        /// Returns the node text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ", Text: " + this.Text;
        }

        #endregion

        #region Explicit Interface Implementations

        /// <summary>
        /// Nodes expose only image lists through IImage. Direct images, sources and alignment are
        /// fixed, and assignments are ignored.
        /// </summary>
        Image IImage.Image
        {
            get { return null; }
            set { }
        }

        string IImage.ImageSource
        {
            get { return null; }
            set { }
        }

        ContentAlignment IImage.ImageAlign
        {
            get { return ContentAlignment.MiddleLeft; }
            set { }
        }

        ImageList IImage.ImageList
        {
            get { return this.ImageList; }
            set { }
        }

        #endregion

        #region Image Settings

        /// <summary>
        /// Returns the settings of the image used when the node is not selected.
        /// </summary>
        private TreeNodeImageProperties ImageSettings
        {
            get
            {
                if( this._imageSettings == null )
                {
                    this._imageSettings = new TreeNodeImageProperties( this );
                }
                return this._imageSettings;
            }
        }

        /// <summary>
        /// Returns the settings of the image used when the node is selected.
        /// </summary>
        private TreeNodeImageProperties SelectedImageSettings
        {
            get
            {
                if( this._selectedImageSettings == null )
                {
                    this._selectedImageSettings = new TreeNodeImageProperties( this );
                }
                return this._selectedImageSettings;
            }
        }

        /// <summary>
        /// Returns the settings of the image displayed for the state of the node.
        /// </summary>
        private TreeNodeStateImageProperties StateImageSettings
        {
            get
            {
                if( this._stateImageSettings == null )
                {
                    this._stateImageSettings = new TreeNodeStateImageProperties( this );
                }
                return this._stateImageSettings;
            }
        }

        /// <summary>
        /// Returns the settings of the image used when the node is expanded.
        /// </summary>
        private TreeNodeImageProperties OpenedImageSettings
        {
            get
            {
                if( this._openedImageSettings == null )
                {
                    this._openedImageSettings = new TreeNodeImageProperties( this );
                }
                return this._openedImageSettings;
            }
        }

        #endregion

        #region IWisejComponent, IDisposable

        bool IWisejComponent.IsDirty
        {
            get { return this.state[STATE_ISDIRTY] && !this.state[STATE_DISPOSED]; }
            set
            {
                // Nodes not yet rendered are never queued as dirty. Their changes go out in full
                // with their first render.
                if( this.state[NODESTATE_CREATED] && !this.state[STATE_DISPOSED] )
                {
                    bool isDirty = this.state[STATE_ISDIRTY];
                    this.state[STATE_ISDIRTY] = value;
                    // The node is registered with the manager only on the clean-to-dirty
                    // transition, so repeated updates queue it once.
                    if( value && !isDirty )
                        ComponentManager.SetDirty( this );
                }
            }
        }

        bool IWisejComponent.IsNew
        {
            get { return ( this as IWisejComponent ).Configuration == null && !this.IsDisposed; }
            set
            {
                if( value )
                {
                    // force the node to be rendered again the next time inside the Nodes collection of the parent.
                    ( this as IWisejComponent ).Configuration = null;
                    // reset the state of the nodes so we can update parent node
                    // the next time it's updated.
                    this.state[NODESTATE_LAZYLOADINGDONE] = false;
                }
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Implements IWisejComponent.OnAddReferences.
        /// </summary>
        protected override void OnAddReferences( IList items )
        {
            base.OnAddReferences( items );

            // Children and the menu are listed as references so they are handled together with
            // this node.
            if( this.NodeCount > 0 )
                items.Add( this.Nodes );

            if( this.ContextMenu != null )
                items.Add( this.ContextMenu );
        }

        /// <summary>
        /// Overridden to serialize the properties of the node to be rendered on the client side.
        /// </summary>
        protected override void OnWebRender( dynamic config )
        {
            base.OnWebRender( (object)config );

            // Each render re-reads the flag from the root, so a change of the tree's scrolling
            // mode reaches every node it renders.
            var root = this.TreeView?.Root;
            if( root != null )
                this.VirtualNode = root.VirtualNode;

            // The two renderers differ only in the client class name. Everything else must be kept
            // the same in both.
            if( !this.VirtualNode )
                this.RenderTreeNode( config );
            else
                this.RenderVirtualTreeNode( config );
        }

        /// <summary>
        /// Renders the node for the regular tree view.
        /// </summary>
        private void RenderTreeNode( dynamic config )
        {
            var component = (IWisejComponent)this;

            config.className = "wisej.web.TreeNode";
            config.name = this.Name;
            config.enabled = this.IsEnabled;
            config.checkBox = this.CheckBox;
            config.canExpand = this.IsParent;
            config.showLoader = this.ShowLoader;
            config.hideIcon = this.HideNodeImage;
            config.contextMenu = ( (IWisejComponent)this.ContextMenu )?.Id;
            // Text is escaped unless AllowHtml is set. This applies to the label only; the tooltip
            // is always escaped as plain text.
            config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, false, false);
            // Only the node's own font and colors are sent. Empty or null means the client keeps
            // the tree's values.
            config.font = this.GetProperty<Font>( _nodeFontKey );
            config.textColor = this.GetProperty<Color>( _foreColorKey, Color.Empty );
            config.backgroundColor = this.GetProperty<Color>( _backColorKey, Color.Empty );

            // The root never sends Visible, so it can never be hidden on the client.
            if( !this.IsRootNode )
            {
                // do not send Visible for the root node.
                config.visible = this.Visible;
            }

            // fix:84828 - Tri-state TreeNode checkboxes are handled backwards
            switch( this.CheckState )
            {
                // The client expects null for the third state, true for checked and false for
                // unchecked.
                case CheckState.Indeterminate:
                    config.checkState = null;
                    break;

                case CheckState.Checked:
                    config.checkState = true;
                    break;

                case CheckState.Unchecked:
                    config.checkState = false;
                    break;
            }

            this.RenderImageSettings( config );

            if( component.DesignMode )
            {
                // in the designer the child nodes are always sent and shown expanded.
                if( this.NodeCount > 0 && ( component.IsNew || component.IsDirty ) )
                {
                    config.nodes = this.Nodes.Render();
                    config.expanded = true;
                }
            }
            else
            {
                if( this.NodeCount > 0 )
                {
                    // A new expanded node must send its children at once. Otherwise a child added
                    // later would appear without the expander icon.
                    if( component.IsNew && this.IsExpanded )
                    {
                        // expanded parents must initialize their Nodes pocket right away,
                        // otherwise the first node added expand folder icon won't be displayed.
                        config.nodes = this.Nodes.Render();
                    }
                    else if( component.IsNew && !this.state[NODESTATE_LAZYLOADING] )
                    {
                        // populate the pocket the first time we know the tree must serialize and there is no lazy loading.
                        config.nodes = this.Nodes.Render();
                    }
                    else if( !component.IsNew && this.state[NODESTATE_LAZYLOADING] && !this.state[NODESTATE_LAZYLOADINGDONE] )
                    {
                        // populate the pocket the first time we know the node is expanded and lazy loading.
                        config.nodes = this.Nodes.Render();

                        // raise this flag so we don't populate the pocket anymore when the node is expanded.
                        this.state[NODESTATE_LAZYLOADINGDONE] = true;
                    }
                }
                else
                {
                    // nodes have been removed.
                    config.nodes = null;
                }
                config.expanded = this.IsExpanded;
                config.toolTipText = TextUtils.EscapeTextInternal(this.ToolTipText, false, false, true);

                // Only the root has no parent, and it sends an empty parent id.
                if( this._parent == null )
                {
                    config.parentNode = string.Empty;
                }
                else if( !( (IWisejComponent)this._parent ).IsNew )
                {
                    config.index = this.Index;
                    config.parentNode = ( (IWisejComponent)this._parent ).Id;
                }

                // update the editing state.
                if( this.IsEditing )
                {
                    // The client editor opens only for the selected node. Otherwise the flag is
                    // cleared, so BeginEdit must be called again.
                    if( this.IsSelected )
                    {
                        this.TreeView?.Call( "editNode", this );
                    }
                    else
                    {
                        // do not start the editor if the node is not selected.
                        this.IsEditing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Renders the node for the virtual tree view.
        /// </summary>
        private void RenderVirtualTreeNode( dynamic config )
        {
            var component = (IWisejComponent)this;

            // The virtual tree's client class. The fields below must match RenderTreeNode.
            config.className = "wisej.web.virtualTreeView.TreeNode";
            config.name = this.Name;
            config.enabled = this.IsEnabled;
            config.checkBox = this.CheckBox;
            config.canExpand = this.IsParent;
            config.showLoader = this.ShowLoader;
            config.hideIcon = this.HideNodeImage;
            config.contextMenu = ( (IWisejComponent)this.ContextMenu )?.Id;
            config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, false, false);
            config.font = this.GetProperty<Font>( _nodeFontKey );
            config.textColor = this.GetProperty<Color>( _foreColorKey, Color.Empty );
            config.backgroundColor = this.GetProperty<Color>( _backColorKey, Color.Empty );

            if( !this.IsRootNode )
            {
                // do not send Visible for the root node.
                config.visible = this.Visible;
            }

            // fix:84828 - Tri-state TreeNode checkboxes are handled backwards
            switch( this.CheckState )
            {
                case CheckState.Indeterminate:
                    config.checkState = null;
                    break;

                case CheckState.Checked:
                    config.checkState = true;
                    break;

                case CheckState.Unchecked:
                    config.checkState = false;
                    break;
            }

            this.RenderImageSettings( config );

            if( component.DesignMode )
            {
                // in the designer the child nodes are always sent and shown expanded.
                if( this.NodeCount > 0 && ( component.IsNew || component.IsDirty ) )
                {
                    config.nodes = this.Nodes.Render();
                    config.expanded = true;
                }
            }
            else
            {
                if( this.NodeCount > 0 )
                {
                    if( component.IsNew && this.IsExpanded )
                    {
                        // expanded parents must initialize their Nodes pocket right away,
                        // otherwise the first node added expand folder icon won't be displayed.
                        config.nodes = this.Nodes.Render();
                    }
                    else if( component.IsNew && !this.state[NODESTATE_LAZYLOADING] )
                    {
                        // populate the pocket the first time we know the tree must serialize and there is no lazy loading.
                        config.nodes = this.Nodes.Render();
                    }
                    else if( !component.IsNew && this.state[NODESTATE_LAZYLOADING] && !this.state[NODESTATE_LAZYLOADINGDONE] )
                    {
                        // populate the pocket the first time we know the node is expanded and lazy loading.
                        config.nodes = this.Nodes.Render();

                        // raise this flag so we don't populate the pocket anymore when the node is expanded.
                        this.state[NODESTATE_LAZYLOADINGDONE] = true;
                    }
                }
                else
                {
                    // nodes have been removed.
                    config.nodes = null;
                }
                config.expanded = this.IsExpanded;
                config.toolTipText = TextUtils.EscapeTextInternal(this.ToolTipText, false, false, true);

                if( this._parent == null )
                {
                    config.parentNode = string.Empty;
                }
                else if( !( (IWisejComponent)this._parent ).IsNew )
                {
                    config.index = this.Index;
                    config.parentNode = ( (IWisejComponent)this._parent ).Id;
                }

                // update the editing state.
                if( this.IsEditing )
                {
                    if( this.IsSelected )
                    {
                        this.TreeView?.Call( "editNode", this );
                    }
                    else
                    {
                        // do not start the editor if the node is not selected.
                        this.IsEditing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each icon is sent only when its settings were created, so nodes without images add no
        /// icon fields.
        /// </summary>
        private void RenderImageSettings( dynamic config )
        {
            if( this._selectedImageSettings != null )
                config.iconSelected = this._selectedImageSettings.GetSource( null );

            if( this._stateImageSettings != null )
                config.iconState = this._stateImageSettings.GetSource( null );

            if( this._openedImageSettings != null )
                config.iconOpened = this._openedImageSettings.GetSource( null );

            // update the image.
            if( this._imageSettings != null )
                config.icon = this._imageSettings.GetSource( null );
        }

        #endregion
    }
}
