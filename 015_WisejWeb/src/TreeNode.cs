/*
 * Implements one node of a tree view. Its boolean options live in bit flags read and written
 * through GetState and SetState, and its optional values live in a property store. Every visible
 * change calls Update so that the node is rendered again. Nodes link to a parent and to a child
 * collection that is created on first use, and the tree view reference is found by walking up
 * through the parents. Expand, collapse, check and label edits raise cancelable Before events on
 * the tree view, then After events when not canceled. OnWebRender writes a config object for
 * either the regular or the virtual client node and decides which child branches to send.
 */
namespace Wisej.Web
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Text;
    using Wisej.Base;
    using Wisej.Core;


    /// <summary>
    /// The node shows in the toolbox only for designers that require the TreeNode filter, and it is
    /// hidden on the design surface. Text is the default property in the property grid.
    /// </summary>
    [ToolboxItem(true)]
    [DesignTimeVisible(false)]
    [ToolboxItemFilter("Wisej.Web.TreeNode", ToolboxItemFilterType.Require)]
    [DefaultProperty("Text")]
    public class TreeNode : Wisej.Base.Component, IWisejComponent, IDisposable, ICloneable, IHasPropertyStore
    {

        /// <summary>
        /// Keys for the optional values kept in the node's PropertyStore through GetProperty and
        /// SetProperty. A key that holds no value reads back as the default passed at each call
        /// site.
        /// </summary>
        private static int _tagKey = PropertyStore.NewKey;
        private static int _toolTipTextKey = PropertyStore.NewKey;
        private static int _backColorKey = PropertyStore.NewKey;
        private static int _foreColorKey = PropertyStore.NewKey;
        private static int _nodeFontKey = PropertyStore.NewKey;
        private static int _checkStateKey = PropertyStore.NewKey;
        private static int _contextMenuKey = PropertyStore.NewKey;

        /// <summary>
        /// Created on first read of Events, so a node with no subscribers holds no handler list.
        /// </summary>
        EventHandlerList _events;
        /// <summary>
        /// Cached tree view reference. The TreeView getter fills it from the parent chain on first
        /// read, and the internal setter and Dispose replace it.
        /// </summary>
        TreeView _treeView;
        /// <summary>
        /// Created on first read of Nodes. NodeCount and the navigation members read this field
        /// directly so that they never allocate a collection.
        /// </summary>
        TreeNodeCollection _nodes;
        /// <summary>
        /// Raw parent link, which can be the tree view's hidden root node. The public Parent
        /// property hides the root, while GetFullPath and rendering read this field directly.
        /// </summary>
        TreeNode _parent;
        /// <summary>
        /// Each image settings object stays null until a non-negative index or a non-empty key is
        /// assigned. Only the objects that exist are rendered as icon fields.
        /// </summary>
        TreeNodeImageProperties _imageSettings;
        TreeNodeImageProperties _selectedImageSettings;
        TreeNodeStateImageProperties _stateImageSettings;
        TreeNodeImageProperties _openedImageSettings;

        /// <summary>
        /// Never null, because the Text setter turns null into an empty string before comparing.
        /// </summary>
        string _text = "";
        string _name = string.Empty;
        /// <summary>
        /// Starts at -1 and changes only through the internal Index setter. NextNode and PrevNode
        /// treat it as the node's position in its parent's collection.
        /// </summary>
        int _index = -1;

        /// <summary>
        /// Each constant is a separate bit, so several flags can be set in one call, as the root
        /// constructor does with ROOTNODE, CREATED and EXPANDED.
        /// </summary>
        const int NODESTATE_SELECTED = 0x01;
        const int NODESTATE_EXPANDED = 0x02;
        const int NODESTATE_DISABLED = 0x04;
        const int NODESTATE_HASCHILDREN = 0x08;
        const int NODESTATE_EDITING = 0x10;
        const int NODESTATE_VISIBLE = 0x20;
        const int NODESTATE_ISPARENT = 0x40;
        const int NODESTATE_ALLOWHTML = 0x80;
        const int NODESTATE_SHOWLOADER = 0x100;
        /// <summary>
        /// SHOWCHECKBOXSET records that CheckBox was given a value, and SHOWCHECKBOX holds that
        /// value. Together they encode the nullable CheckBox property.
        /// </summary>
        const int NODESTATE_SHOWCHECKBOXSET = 0x200;
        const int NODESTATE_SHOWCHECKBOX = 0x400;
        /// <summary>
        /// Same pairing for HideNodeImage: HIDEIMAGESET marks a value as given, and HIDEIMAGE holds
        /// it.
        /// </summary>
        const int NODESTATE_HIDEIMAGESET = 0x1000;
        const int NODESTATE_HIDEIMAGE = 0x2000;
        /// <summary>
        /// LAZYLOADINGENABLED is the user option. LAZYLOADINGPERFORMED is set by RenderTreeNode
        /// once the deferred children of an already rendered node have been sent.
        /// </summary>
        const int NODESTATE_LAZYLOADINGENABLED = 0x4000;
        const int NODESTATE_LAZYLOADINGPERFORMED = 0x8000;
        /// <summary>
        /// ROOTNODE marks the hidden node built by the internal TreeView constructor. CREATED means
        /// the node is meant to be rendered. VIRTUALNODE records that the node took the virtual
        /// rendering path.
        /// </summary>
        const int NODESTATE_ROOTNODE = 0x100000;
        const int NODESTATE_CREATED = 0x200000;
        const int NODESTATE_VIRTUALNODE = 0x400000;


        /// <summary>
        /// Initialize a new TreeNode with default settings.
        /// </summary>
        public TreeNode()
        {
            // Every constructor chains here, so each node starts visible, which matches the
            // DefaultValue(true) on Visible.
            SetState(NODESTATE_VISIBLE, true);
        }

        /// <summary>
        /// Initialize a new TreeNode for a TreeView and associate it to a tree view.
        /// </summary>
        /// <param name="treeView"></param>
        internal TreeNode(TreeView treeView) : this()
        {
            // Builds the hidden root that a tree view holds. Parent returns null for its children,
            // so they count as top-level nodes.
            TreeView = treeView;
            Name = "Root";
            Text = "RootNode";
            // The flags are set directly because the IsExpanded setter returns early for root
            // nodes. Marking the root as created and expanded lets its children render without an
            // Expand call.
            SetState(NODESTATE_ROOTNODE | NODESTATE_CREATED | NODESTATE_EXPANDED, true);
        }

        /// <summary>
        /// Initialize a new TreeNode with the supplied text.
        /// </summary>
        /// <param name="text"></param>
        public TreeNode(string text) : this()
        {
            Text = text;
        }

        /// <summary>
        /// Initialize a new TreeNode with the supplied text and children.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="children"></param>
        public TreeNode(string text, TreeNode[] children)
            : this()
        {
            Text = text;
            // Text is assigned before the children are added through the collection's AddRange.
            Nodes.AddRange(children);
        }

        /// <summary>
        /// Initialize a new TreeNode with the supplied text and image indexes.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="imageIndex"></param>
        /// <param name="selectedImageIndex"></param>
        public TreeNode(string text, int imageIndex, int selectedImageIndex)
            : this()
        {
            Text = text;
            // Passing -1 for either index leaves that image settings object uncreated; see
            // SetImageIndex.
            ImageIndex = imageIndex;
            SelectedImageIndex = selectedImageIndex;
        }

        /// <summary>
        /// Initialize a new TreeNode with the supplied text, image indexes, and children.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="imageIndex"></param>
        /// <param name="selectedImageIndex"></param>
        /// <param name="children"></param>
        public TreeNode(string text, int imageIndex, int selectedImageIndex, TreeNode[] children)
            : this()
        {
            Text = text;
            ImageIndex = imageIndex;
            SelectedImageIndex = selectedImageIndex;
            Nodes.AddRange(children);
        }

        /// <summary>
        ///  EventHandlerList for the TreeNode.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                // Created on demand, so AddHandler, RemoveHandler and every On method can read
                // Events without a null check.
                if (_events == null)
                    _events = new EventHandlerList();
                return _events;
            }
        }

        /// <summary>
        ///  Adds a delegate to be invoked.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Advanced)
        ]
        protected void AddHandler(object key, Delegate handler)
        {
            // Every subscription or removal also calls Update, so the node is rendered again after
            // its set of handlers changes.
            Events.AddHandler(key, handler);
            Update();
        }

        /// <summary>
        ///  Removes a delegate.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Advanced)
        ]
        protected void RemoveHandler(object key, Delegate handler)
        {
            Events.RemoveHandler(key, handler);
            Update();
        }

        /// <summary>
        ///  Occurs after the state of the TreeNode changes.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewAfterCheckDescr")]
        public event TreeViewEventHandler AfterCheck
        {
            add
            {
                // Handlers are stored under string keys. Each On method looks them up with the
                // same literal, so the add, remove and raise sides must use identical strings.
                AddHandler("AfterCheck", value);
            }
            remove
            {
                RemoveHandler("AfterCheck", value);
            }
        }

        /// <summary>
        ///  Occurs after a TreeNode is collapsed.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewAfterCollapseDescr")]
        public event TreeViewEventHandler AfterCollapse
        {
            add
            {
                AddHandler("AfterCollapse", value);
            }
            remove
            {
                RemoveHandler("AfterCollapse", value);
            }
        }

        /// <summary>
        ///  Occurs after a TreeNode is expanded.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewAfterExpandDescr")]
        public event TreeViewEventHandler AfterExpand
        {
            add
            {
                AddHandler("AfterExpand", value);
            }
            remove
            {
                RemoveHandler("AfterExpand", value);
            }
        }

        /// <summary>
        ///  Occurs after the label text of a TreeNode is edited.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewAfterEditDescr")]
        public event NodeLabelEditEventHandler AfterLabelEdit
        {
            add
            {
                AddHandler("AfterLabelEdit", value);
            }
            remove
            {
                RemoveHandler("AfterLabelEdit", value);
            }
        }

        /// <summary>
        ///  Occurs after a TreeNode is selected.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewAfterSelectDescr")]
        public event TreeViewEventHandler AfterSelect
        {
            add
            {
                AddHandler("AfterSelect", value);
            }
            remove
            {
                RemoveHandler("AfterSelect", value);
            }
        }

        /// <summary>
        ///  Occurs before the TreeNode states change.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewBeforeCheckDescr")]
        public event TreeViewCancelEventHandler BeforeCheck
        {
            add
            {
                AddHandler("BeforeCheck", value);
            }
            remove
            {
                RemoveHandler("BeforeCheck", value);
            }
        }

        /// <summary>
        ///  Occurs before a TreeNode is collapsed.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewBeforeCollapseDescr")]
        public event TreeViewCancelEventHandler BeforeCollapse
        {
            add
            {
                AddHandler("BeforeCollapse", value);
            }
            remove
            {
                RemoveHandler("BeforeCollapse", value);
            }
        }

        /// <summary>
        ///  Occurs before a TreeNode is expanded.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewBeforeExpandDescr")]
        public event TreeViewCancelEventHandler BeforeExpand
        {
            add
            {
                AddHandler("BeforeExpand", value);
            }
            remove
            {
                RemoveHandler("BeforeExpand", value);
            }
        }

        /// <summary>
        ///  Occurs before editing begins on the TreeNode label.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewBeforeEditDescr")]
        public event NodeLabelEditEventHandler BeforeLabelEdit
        {
            add
            {
                AddHandler("BeforeLabelEdit", value);
            }
            remove
            {
                RemoveHandler("BeforeLabelEdit", value);
            }
        }

        /// <summary>
        ///  Occurs before a TreeNode is selected.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewBeforeSelectDescr")]
        public event TreeViewCancelEventHandler BeforeSelect
        {
            add
            {
                AddHandler("BeforeSelect", value);
            }
            remove
            {
                RemoveHandler("BeforeSelect", value);
            }
        }

        /// <summary>
        ///  Occurs when the user drags an item.
        /// </summary>
        [
        SRCategory("CatAction"),
        SRDescription("ListViewItemDragDescr")]
        public event ItemDragEventHandler ItemDrag
        {
            add
            {
                AddHandler("ItemDrag", value);
            }
            remove
            {
                RemoveHandler("ItemDrag", value);
            }
        }

        /// <summary>
        ///  Occurs when the user clicks a TreeNode.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewNodeMouseClickDescr")]
        public event TreeNodeMouseClickEventHandler NodeMouseClick
        {
            add
            {
                AddHandler("NodeMouseClick", value);
            }
            remove
            {
                RemoveHandler("NodeMouseClick", value);
            }
        }

        /// <summary>
        ///  Occurs when the user double-clicks a node.
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeViewNodeMouseDoubleClickDescr")]
        public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick
        {
            add
            {
                AddHandler("NodeMouseDoubleClick", value);
            }
            remove
            {
                RemoveHandler("NodeMouseDoubleClick", value);
            }
        }

        /// <summary>
        ///  Occurs when the user hovers the mouse over a TreeNode.
        /// </summary>
        [
        SRCategory("CatAction"),
        SRDescription("TreeViewNodeMouseHoverDescr")]
        public event TreeNodeMouseHoverEventHandler NodeMouseHover
        {
            add
            {
                AddHandler("NodeMouseHover", value);
            }
            remove
            {
                RemoveHandler("NodeMouseHover", value);
            }
        }

        /// <summary>
        ///  Occurs when the user leaves the TreeNode a node.
        /// </summary>
        [
        SRCategory("CatAction"),
        SRDescription("TreeViewNodeMouseLeaveDescr")]
        public event TreeNodeMouseHoverEventHandler NodeMouseLeave
        {
            add
            {
                AddHandler("NodeMouseLeave", value);
            }
            remove
            {
                RemoveHandler("NodeMouseLeave", value);
            }
        }

        /// <summary>
        /// The as-cast gives null when no handler is stored under the key, and ?.Invoke then does
        /// nothing. These methods raise the node's own handlers only; SetChecked, Expand and
        /// Collapse raise the tree view's methods instead.
        /// </summary>
        protected internal virtual void OnAfterCheck(TreeViewEventArgs e)
        {
            (Events["AfterCheck"] as TreeViewEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnAfterCollapse(TreeViewEventArgs e)
        {
            (Events["AfterCollapse"] as TreeViewEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnAfterExpand(TreeViewEventArgs e)
        {
            (Events["AfterExpand"] as TreeViewEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            (Events["AfterLabelEdit"] as NodeLabelEditEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnAfterSelect(TreeViewEventArgs e)
        {
            (Events["AfterSelect"] as TreeViewEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            (Events["BeforeCheck"] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            (Events["BeforeCollapse"] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            (Events["BeforeExpand"] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            (Events["BeforeLabelEdit"] as NodeLabelEditEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            (Events["BeforeSelect"] as TreeViewCancelEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnItemDrag(ItemDragEventArgs e)
        {
            (Events["ItemDrag"] as ItemDragEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            (Events["NodeMouseClick"] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            (Events["NodeMouseDoubleClick"] as TreeNodeMouseClickEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            (Events["NodeMouseHover"] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
        }

        protected internal virtual void OnNodeMouseLeave(TreeNodeMouseHoverEventArgs e)
        {
            (Events["NodeMouseLeave"] as TreeNodeMouseHoverEventHandler)?.Invoke(this, e);
        }

        #region Properties

        /// <summary>
        /// Backing storage used by the GetProperty, SetProperty, HasProperty and RemoveProperty
        /// calls throughout the class.
        /// </summary>
        PropertyStore IHasPropertyStore.Properties { get; set; }

        /// <summary>
        ///  Gets or sets the TreeView control that contains the TreeNode.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeView TreeView
        {
            get
            {
                // A detached child has no cached value, so the getter asks its parent, which may
                // recurse further up. The first non-null answer is cached and returned on every
                // later read.
                if (_treeView == null && _parent != null)
                {
                    _treeView = _parent.TreeView;
                }

                return _treeView;
            }
            internal set
            {
                _treeView = value;
            }
        }

        /// <summary>
        /// Specifies whether this is the TreeView's root node.
        /// </summary>
        internal bool IsRootNode
        {
            get
            {
                // True only for the hidden root built by the internal TreeView constructor.
                return GetState(NODESTATE_ROOTNODE);
            }
        }

        /// <summary>
        /// Indicates that the node has been rendered.
        /// </summary>
        internal bool Created
        {
            // Set when the node is meant to be sent to the client. The Parent setter sets it, as
            // do Visible becoming true and an expanding parent.
            get { return GetState(NODESTATE_CREATED); }
            set
            {
                // Update runs only on a real change, so repeated assignments do not trigger
                // repeated re-renders.
                if (Created != value)
                {
                    SetState(NODESTATE_CREATED, value);
                    Update();
                }
            }
        }

        /// <summary>
        /// Set to true by OnWebRender on the virtual path and never set back to false in this
        /// class. A node that has rendered virtually keeps doing so on later renders.
        /// </summary>
        bool VirtualNode
        {
            get { return GetState(NODESTATE_VIRTUALNODE); }
            set { SetState(NODESTATE_VIRTUALNODE, value); }
        }

        /// <summary>
        ///  Gets the collection of TreeNode objects assigned to the current TreeNode.
        /// </summary>
        [
        Browsable(false),
        ListBindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public TreeNodeCollection Nodes
        {
            get
            {
                if (_nodes == null)
                {
                    // The collection is given this node as its owner. Members that only need a
                    // count use NodeCount, which avoids creating an empty collection.
                    _nodes = new TreeNodeCollection(this);
                }

                return _nodes;
            }
        }

        internal int NodeCount
        {
            get
            {
                // Returns 0 when the collection was never created, without creating one.
                if (_nodes != null)
                {
                    return _nodes.Count;
                }
                return 0;
            }
        }

        /// <summary>
        ///  Gets or sets the text displayed in the label of the tree node.
        /// </summary>
        [
        Localizable(true),
        DefaultValue(""),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeTextDescr")]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // A null value becomes an empty string, so the _text.Equals call never meets a
                // null. The comparison is ordinal, and Update runs only when the text really
                // changes.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (!_text.Equals(value))
                {
                    _text = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the whole content of the TreeNode text is considered html. 
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("CatAppearance")]
        [SRDescription("AllowHtmlDescr")]
        public bool AllowHtml
        {
            get
            {
                return GetState(NODESTATE_ALLOWHTML);
            }
            set
            {
                // RenderTreeNode and RenderVirtualTreeNode pass this flag to EscapeTextInternal,
                // which decides whether Text is sent as markup.
                if (AllowHtml != value)
                {
                    SetState(NODESTATE_ALLOWHTML, value);
                    Update();
                }
            }
        }

        /// <summary>
        ///  Gets or sets the object that contains data about the control.
        /// </summary>
        [
        Bindable(true),
        DefaultValue(null),
        Localizable(false),
        SRCategory("CatData"),
        SRDescription("ControlTagDescr"),
        TypeConverter(typeof(StringConverter))
        ]
        public object Tag
        {
            get
            {
                // Stored in the property store with a null default. Dispose hands this key to
                // DisposeProperties.
                return this.GetProperty<object>(_tagKey, null);
            }
            set
            {
                this.SetProperty(_tagKey, value, null);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node and all its child nodes are visible.
        /// </summary>
        [DefaultValue(true), SRCategory("CatBehavior"), SRDescription("TreeNodeVisibleDescr")]
        public bool Visible
        {
            get
            {
                return GetState(NODESTATE_VISIBLE);
            }
            set
            {
                if (Visible != value)
                {
                    // Making a node visible also marks it created, so a node that was hidden
                    // before its first render is sent once it is shown. Hiding a node leaves the
                    // created flag as it is.
                    SetState(NODESTATE_VISIBLE, value);
                    if (value)
                    {
                        SetState(NODESTATE_CREATED, true);
                    }
                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text of the node.
        /// </summary>
        [DefaultValue("")]
        [Localizable(false)]
        [SRCategory("CatAppearance")]
        [SRDescription("TreeNodeToolTipTextDescr")]
        public string ToolTipText
        {
            get
            {
                return this.GetProperty<string>(_toolTipTextKey, string.Empty);
            }
            set
            {
                // Null is normalized to empty, the same value as the default, and Update runs only
                // when SetProperty returns true.
                value = value ?? string.Empty;
                if (this.SetProperty(_toolTipTextKey, value, string.Empty))
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the node name.
        /// </summary>
        [SRCategory("CatAppearance"), SRDescription("TreeNodeNodeNameDescr"), RefreshProperties(RefreshProperties.All)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null becomes empty. Name does not call Update because it is not part of the
                // rendered config.
                _name = value ?? string.Empty;
            }
        }

        /// <summary>
        ///  Gets or sets the background color of the node.
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeBackColorDescr")
        ]
        public Color BackColor
        {
            get
            {
                // Returns the node's own color when one is stored. Otherwise it falls back to the
                // tree view's BackColor, or Color.Empty when the node has no tree view. For
                // example, a detached node with no stored color reads Color.Empty.
                return this.GetProperty<Color>(_backColorKey, () =>
                {
                    if (TreeView != null)
                        return TreeView.BackColor;

                    return Color.Empty;
                });
            }
            set
            {
                // Update runs only when SetProperty returns true.
                if (this.SetProperty(_backColorKey, value, Color.Empty))
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Serialized by the designer only when a color is stored on the node itself, not when it
        /// is inherited from the tree view.
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            return this.HasProperty(_backColorKey);
        }

        /// <summary>
        /// Removes the stored color, so the getter falls back to the tree view's color again, then
        /// re-renders.
        /// </summary>
        private void ResetBackColor()
        {
            this.RemoveProperty(_backColorKey);
            Update();
        }

        /// <summary>
        ///  Gets or sets the foreground color of the node.
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeForeColorDescr")
        ]
        public Color ForeColor
        {
            get
            {
                // Same fallback as BackColor: the stored color, else the tree view's ForeColor,
                // else Color.Empty.
                return this.GetProperty<Color>(_foreColorKey, () =>
                {
                    if (TreeView != null)
                        return TreeView.ForeColor;

                    return Color.Empty;
                });
            }
            set
            {
                if (this.SetProperty(_foreColorKey, value, Color.Empty))
                {
                    Update();
                }
            }
        }

        private bool ShouldSerializeForeColor()
        {
            return this.HasProperty(_foreColorKey);
        }

        /// <summary>
        /// Removes the stored foreground color so ForeColor falls back to the tree view's, then
        /// re-renders.
        /// </summary>
        private void ResetForekColor()
        {
            this.RemoveProperty(_foreColorKey);
            Update();
        }

        /// <summary>
        ///  Gets or sets the font used to display text in the tree node label.
        /// </summary>
        [
        Localizable(false),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeNodeFontDescr"),
        ]
        public Font NodeFont
        {
            get
            {
                // Stored font first, then the tree view's Font, and null when the node is not in a
                // tree view.
                return this.GetProperty<Font>(_nodeFontKey, () =>
                {
                    if (TreeView == null)
                        return null;

                    return TreeView.Font;
                });
            }
            set
            {
                if (this.SetProperty(_nodeFontKey, value, null))
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Serialized only when a font is stored on the node itself.
        /// </summary>
        private bool ShouldSerializeNodeFont()
        {
            return this.HasProperty(_nodeFontKey);
        }

        private void ResetNodeFont()
        {
            this.RemoveProperty(_nodeFontKey);
            Update();
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the check box next to the TreeNode is checked.
        /// </summary>
        [
        DefaultValue(false),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeCheckedDescr"),
        ]
        public bool Checked
        {
            get
            {
                // True for both Checked and Indeterminate.
                return CheckState != CheckState.Unchecked;
            }

            set
            {
                // Setting true on an Indeterminate node changes nothing, because Checked already
                // reads true, so the state stays Indeterminate. Setting false moves it to
                // Unchecked.
                if (value != Checked)
                {
                    CheckState = value ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the check box next to the TreeNode is checked.
        /// </summary>
        [
        DefaultValue(CheckState.Unchecked),
        RefreshProperties(RefreshProperties.All),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeCheckStateDescr")
        ]
        public CheckState CheckState
        {
            get
            {
                return this.GetProperty<CheckState>(_checkStateKey, Wisej.Web.CheckState.Unchecked);
            }
            set
            {
                // All changes go through SetChecked with TreeViewAction.Unknown, so setting the
                // state in code raises the same tree view check events as other callers.
                SetChecked(value, TreeViewAction.Unknown);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node should display a checkbox next to its label. The default value is null.
        /// </summary>
        [DefaultValue(null), SRCategory("CatAppearance"), SRDescription("TreeNodeCheckBoxDescr")]
        public bool? CheckBox
        {
            get
            {
                // Returns null when no value was ever given or the value was reset to null. The
                // rendered checkBox field carries this nullable value as it is.
                if (GetState(NODESTATE_SHOWCHECKBOXSET))
                {
                    return GetState(NODESTATE_SHOWCHECKBOX);
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    if (GetState(NODESTATE_SHOWCHECKBOXSET))
                    {
                        SetState(NODESTATE_SHOWCHECKBOXSET, false);
                        Update();
                    }
                }
                else
                {
                    // The SET flag is recorded before the comparison. Going from null to false
                    // therefore records the choice, but skips Update because the value bit was
                    // already clear.
                    SetState(NODESTATE_SHOWCHECKBOXSET, true);
                    bool value2 = value.Value;
                    if (GetState(NODESTATE_SHOWCHECKBOX) != value2)
                    {
                        SetState(NODESTATE_SHOWCHECKBOX, value2);
                        Update();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node should hide its node image. The default value is null.
        /// </summary>
        [DefaultValue(null), SRCategory("CatAppearance"), SRDescription("TreeNodeHideNodeImageDescr")]
        public bool? HideNodeImage
        {
            get
            {
                if (GetState(NODESTATE_HIDEIMAGESET))
                {
                    return GetState(NODESTATE_HIDEIMAGE);
                }
                return null;
            }
            set
            {
                // Same nullable encoding as CheckBox: null clears only the SET flag, and Update
                // runs only if that flag was set.
                if (value == null)
                {
                    if (GetState(NODESTATE_HIDEIMAGESET))
                    {
                        SetState(NODESTATE_HIDEIMAGESET, false);
                        Update();
                    }
                }
                else
                {
                    SetState(NODESTATE_HIDEIMAGESET, true);
                    bool value2 = value.Value;
                    if (GetState(NODESTATE_HIDEIMAGE) != value2)
                    {
                        SetState(NODESTATE_HIDEIMAGE, value2);
                        Update();
                    }
                }
            }
        }

        internal void SetChecked(CheckState state, TreeViewAction action)
        {
            // Nothing happens when the state is unchanged. Inside a tree view, BeforeCheck can
            // cancel the change; when not canceled, the state is stored, AfterCheck is raised and
            // the node re-renders. A detached node stores the state silently, with no events and
            // no Update.
            if (CheckState != state)
            {
                TreeView treeView = TreeView;
                if (treeView != null)
                {
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs(this, false, action);
                    treeView.OnBeforeCheck(e);
                    if (!e.Cancel)
                    {
                        // The state is stored before AfterCheck is raised, so handlers read the
                        // new value.
                        this.SetProperty(_checkStateKey, state, Wisej.Web.CheckState.Unchecked);
                        treeView.OnAfterCheck(new TreeViewEventArgs(this, action));
                        Update();
                    }
                }
                else
                {
                    this.SetProperty(_checkStateKey, state, Wisej.Web.CheckState.Unchecked);
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the TreeNode is enabled.
        /// </summary>
        [
        DefaultValue(true),
        SRCategory("CatBehavior"),
        SRDescription("TreeNodeEnabledDescr")
        ]
        public bool Enabled
        {
            get
            {
                // Enabled wraps IsEnabled and adds the Update call. The internal IsEnabled setter
                // changes the flag without re-rendering.
                return IsEnabled;
            }
            set
            {
                if (IsEnabled != value)
                {
                    IsEnabled = value;
                    Update();
                }
            }
        }

        /// <summary>
        ///  Gets or sets the shortcut menu associated with the control.
        /// </summary>
        [
        DefaultValue(null),
        SRCategory("CatBehavior"),
        SRDescription("ControlContextMenuDescr")
        ]
        public virtual ContextMenu ContextMenu
        {
            get
            {
                return this.GetProperty<ContextMenu>(_contextMenuKey, (ContextMenu)null);
            }
            set
            {
                // Reads the stored menu directly so the old one can be compared and unhooked.
                var contextMenu = this.GetProperty<ContextMenu>(_contextMenuKey, (ContextMenu)null);
                if (contextMenu != value)
                {
                    // Unhooks the old menu's Disposed event, so disposing a menu that is no longer
                    // attached does not clear the new one.
                    if (contextMenu != null)
                        contextMenu.Disposed -= ContextMenu_Disposed;

                    // Null removes the key rather than storing null, so an empty slot and no menu
                    // read the same.
                    if (value == null)
                        this.RemoveProperty(_contextMenuKey);
                    else
                        this.SetProperty(_contextMenuKey, value, null);

                    // Hooking Disposed lets ContextMenu_Disposed detach the menu as soon as it is
                    // disposed.
                    if (value != null)
                        value.Disposed += ContextMenu_Disposed;

                    Update();
                }
            }
        }

        void ContextMenu_Disposed(object sender, EventArgs e)
        {
            // Goes through the setter, which unhooks this handler, removes the key and re-renders
            // the node.
            ContextMenu = null;
        }

        /// <summary>
        ///  Gets or sets the image list index value of the image displayed when the tree node is in the unselected state.
        /// </summary>
        [
        DefaultValue(-1),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeImageIndexDescr"),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public int ImageIndex
        {
            get
            {
                return GetImageIndex();
            }
            set
            {
                SetImageIndex(value);
            }
        }

        int GetImageIndex()
        {
            // Reads -1 when no settings object exists, matching the DefaultValue(-1) attribute.
            if (_imageSettings != null)
            {
                return _imageSettings.ImageIndex;
            }
            else
            {
                return -1;
            }
        }

        void SetImageIndex(int value)
        {
            // A settings object is created only for a non-negative index or when one already
            // exists. For example, ImageIndex = -1 on a fresh node allocates nothing, while
            // ImageIndex = 3 creates ImageSettings and stores 3.
            if (_imageSettings != null || value > -1)
            {
                ImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        ///  Gets or sets the name of the image list image displayed when the tree node is in the unselected state.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeImageKeyDescr"),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public string ImageKey
        {
            get
            {
                return GetImageKey();
            }
            set
            {
                SetImageKey(value);
            }
        }

        string GetImageKey()
        {
            // Reads empty when no settings object exists, matching the DefaultValue("") attribute.
            if (_imageSettings != null)
            {
                return _imageSettings.ImageKey;
            }
            else
            {
                return string.Empty;
            }
        }

        void SetImageKey(string value)
        {
            // Same rule as SetImageIndex: a null or empty key on a fresh node creates nothing.
            if (_imageSettings != null || !string.IsNullOrEmpty(value))
            {
                ImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        ///  Gets or sets the image list index value of the image displayed when the tree node is in the selected state.
        /// </summary>
        [
        DefaultValue(-1),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeSelectedImageIndexDescr"),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public int SelectedImageIndex
        {
            get
            {
                return GetSelectedImageIndex();
            }
            set
            {
                SetSelectedImageIndex(value);
            }
        }

        int GetSelectedImageIndex()
        {
            // Selected-state image, kept in its own settings object and rendered as iconSelected.
            if (_selectedImageSettings != null)
            {
                return _selectedImageSettings.ImageIndex;
            }
            else
            {
                return -1;
            }
        }

        void SetSelectedImageIndex(int value)
        {
            // Creates SelectedImageSettings only for a non-negative index or when it already
            // exists.
            if (_selectedImageSettings != null || value > -1)
            {
                SelectedImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        ///  Gets or sets the image list key value of the image displayed when the tree node is in the selected state.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeSelectedImageKeyDescr"),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public string SelectedImageKey
        {
            get
            {
                return GetSelectedImageKey();
            }
            set
            {
                SetSelectedImageKey(value);
            }
        }

        string GetSelectedImageKey()
        {
            if (_selectedImageSettings != null)
            {
                return _selectedImageSettings.ImageKey;
            }
            else
            {
                return string.Empty;
            }
        }

        void SetSelectedImageKey(string value)
        {
            // Creates SelectedImageSettings only for a non-empty key or when it already exists.
            if (_selectedImageSettings != null || !string.IsNullOrEmpty(value))
            {
                SelectedImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        ///  Gets or sets the image list index value of the image displayed when the tree node is in the unselected state.
        /// </summary>
        [
        DefaultValue(-1),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeStateImageIndexDescr"),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.StateImageList")
        ]
        public int StateImageIndex
        {
            get
            {
                return GetStateImageIndex();
            }
            set
            {
                SetStateImageIndex(value);
            }
        }

        int GetStateImageIndex()
        {
            // State image settings resolve against the tree view's StateImageList rather than
            // ImageList; see TreeNodeStateImageProperties.
            if (_stateImageSettings != null)
            {
                return _stateImageSettings.ImageIndex;
            }
            else
            {
                return -1;
            }
        }

        void SetStateImageIndex(int value)
        {
            // Creates StateImageSettings only for a non-negative index or when it already exists.
            if (_stateImageSettings != null || value > -1)
            {
                StateImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        ///  Gets or sets the image list key value of the image displayed when the tree node is in the unselected state.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeStateImageKeyDescr"),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.StateImageList")
        ]
        public string StateImageKey
        {
            get
            {
                return GetStateImageKey();
            }
            set
            {
                SetStateImageKey(value);
            }
        }

        string GetStateImageKey()
        {
            if (_stateImageSettings != null)
            {
                return _stateImageSettings.ImageKey;
            }
            else
            {
                return string.Empty;
            }
        }

        void SetStateImageKey(string value)
        {
            // Creates StateImageSettings only for a non-empty key or when it already exists.
            if (_stateImageSettings != null || !string.IsNullOrEmpty(value))
            {
                StateImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        ///  Gets or sets the image list index value of the image displayed when the tree node is expanded.
        /// </summary>
        [
        DefaultValue(-1),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeOpenedImageIndexDescr"),
        TypeConverter(typeof(ImageIndexConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public int OpenedImageIndex
        {
            get
            {
                return GetOpenedImageIndex();
            }
            set
            {
                SetOpenedImageIndex(value);
            }
        }

        int GetOpenedImageIndex()
        {
            // Image settings for the expanded state, rendered as iconOpened.
            if (_openedImageSettings != null)
            {
                return _openedImageSettings.ImageIndex;
            }
            else
            {
                return -1;
            }
        }

        void SetOpenedImageIndex(int value)
        {
            // Creates OpenedImageSettings only for a non-negative index or when it already exists.
            if (_openedImageSettings != null || value > -1)
            {
                OpenedImageSettings.ImageIndex = value;
            }
        }

        /// <summary>
        ///  Gets or sets the name of the image list image displayed when the tree node is expanded.
        /// </summary>
        [
        DefaultValue(""),
        Localizable(true),
        RefreshProperties(RefreshProperties.Repaint),
        SRCategory("CatAppearance"),
        SRDescription("TreeNodeOpenedImageKeyDescr"),
        TypeConverter(typeof(ImageKeyConverter)),
        Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor)),
        RelatedImageList("TreeView.ImageList")
        ]
        public string OpenedImageKey
        {
            get
            {
                return GetOpenedImageKey();
            }
            set
            {
                SetOpenedImageKey(value);
            }
        }

        string GetOpenedImageKey()
        {
            if (_openedImageSettings != null)
            {
                return _openedImageSettings.ImageKey;
            }
            else
            {
                return string.Empty;
            }
        }

        void SetOpenedImageKey(string value)
        {
            // Creates OpenedImageSettings only for a non-empty key or when it already exists.
            if (_openedImageSettings != null || !string.IsNullOrEmpty(value))
            {
                OpenedImageSettings.ImageKey = value;
            }
        }

        /// <summary>
        /// Creates the settings object with this node as owner. Its ImageList then resolves through
        /// the node's tree view, and its Update calls this node's Update.
        /// </summary>
        TreeNodeImageProperties ImageSettings
        {
            get
            {
                if (_imageSettings == null)
                {
                    _imageSettings = new TreeNodeImageProperties(this);
                }
                return _imageSettings;
            }
        }

        TreeNodeImageProperties SelectedImageSettings
        {
            get
            {
                if (_selectedImageSettings == null)
                {
                    _selectedImageSettings = new TreeNodeImageProperties(this);
                }
                return _selectedImageSettings;
            }
        }

        /// <summary>
        /// Uses the state-image subclass, so indexes and keys resolve against StateImageList.
        /// </summary>
        TreeNodeStateImageProperties StateImageSettings
        {
            get
            {
                if (_stateImageSettings == null)
                {
                    _stateImageSettings = new TreeNodeStateImageProperties(this);
                }
                return _stateImageSettings;
            }
        }

        TreeNodeImageProperties OpenedImageSettings
        {
            get
            {
                if (_openedImageSettings == null)
                {
                    _openedImageSettings = new TreeNodeImageProperties(this);
                }
                return _openedImageSettings;
            }
        }

        /// <summary>
        ///  Gets the parent tree node of the current tree node.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode Parent
        {
            get
            {
                // Top-level nodes sit under the hidden root, but they report null, so callers such
                // as Level and EnsureVisible stop at the top level.
                if (_parent is object && !_parent.IsRootNode)
                {
                    return _parent;
                }
                return null;
            }
            internal set
            {
                if (_parent != value)
                {
                    // The raw field is set even when the new parent is the root.
                    _parent = value;
                    if (_parent is object)
                    {
                        // A node attached under an expanded parent, or one that does not
                        // lazy-load, is marked created at once. A lazy-loading node under a
                        // collapsed parent stays uncreated until the parent's IsExpanded setter
                        // marks it.
                        if (_parent.IsExpanded || !LazyLoading)
                        {
                            Created = true;
                        }
                    }
                    Update();
                }
            }
        }

        /// <summary>
        ///  Gets the path from the root tree node to the current tree node.
        /// </summary>
        [
        Browsable(false)
        ]
        public string FullPath
        {
            get
            {
                // A node outside any tree view has no separator to use, so its path is empty.
                TreeView tv = TreeView;
                if (tv is null)
                {
                    return string.Empty;
                }

                StringBuilder path = new StringBuilder();
                // GetFullPath appends the ancestors' texts first and then this node's text.
                GetFullPath(path, tv.PathSeparator);
                return path.ToString();
            }
        }

        /// <summary>
        /// Returns the index of the TreeNode in the TreeView.
        /// </summary>
        [
        Browsable(false),
        SRCategory("CatBehavior"),
        SRDescription("TreeNodeIndexDescr"),
        ]
        public int Index
        {
            get
            {
                return _index;
            }
            internal set
            {
                // Update runs only on change, so a collection renumbering its nodes re-renders
                // only the ones whose position moved.
                if (_index != value)
                {
                    _index = value;
                    Update();
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node is in editing mode.
        /// </summary>
        [
        Browsable(false)
        ]
        public bool IsEditing
        {
            get
            {
                return GetState(NODESTATE_EDITING);
            }

            internal set
            {
                // Does not call Update. BeginEdit calls it, and the render methods clear this flag
                // after sending the editNode call.
                SetState(NODESTATE_EDITING, value);
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node is in the expanded state.
        /// </summary>
        [
        Browsable(false)
        ]
        public bool IsExpanded
        {
            get
            {
                return GetState(NODESTATE_EXPANDED);
            }

            internal set
            {
                // The root stays expanded as set in its constructor and ignores later changes.
                if (IsRootNode)
                    return;

                // A leaf is marked as expanded too, so children added to it later in code show
                // expanded.
                SetState(NODESTATE_EXPANDED, value);

                // Only expanding marks the direct children created. Collapsing leaves them
                // created.
                if (IsParent)
                {
                    if (value && NodeCount > 0)
                    {
                        // render children if this node is expanding.
                        foreach (TreeNode node in Nodes)
                        {
                            node.Created = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node is in the selected state.
        /// </summary>
        [
        Browsable(false)
        ]
        public bool IsSelected
        {
            get
            {
                return GetState(NODESTATE_SELECTED);
            }

            internal set
            {
                SetState(NODESTATE_SELECTED, value);
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node is in the enabled state.
        /// </summary>
        [
        Browsable(false)
        ]
        public bool IsEnabled
        {
            get
            {
                return !GetState(NODESTATE_DISABLED);
            }

            internal set
            {
                SetState(NODESTATE_DISABLED, !value);
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node has nodes
        /// </summary>
        [
        SRCategory("CatBehavior"),
        SRDescription("TreeNodeIsParentDescr")
        ]
        public bool IsParent
        {
            get
            {
                // True when the flag is set or when children exist. For example, a node with two
                // children reads true even after IsParent = false, because that assignment only
                // clears the flag.
                return GetState(NODESTATE_ISPARENT) || NodeCount > 0;
            }

            set
            {
                // The comparison uses the computed value. Setting false on a node with children
                // clears the flag and calls Update, yet the getter still reads true.
                if (IsParent != value)
                {
                    SetState(NODESTATE_ISPARENT, value);
                    Update();
                }
            }
        }

        private bool ShouldSerializeIsParent()
        {
            // The flag is serialized only when it is the sole reason IsParent is true, meaning the
            // node has no children.
            return NodeCount == 0 && GetState(NODESTATE_ISPARENT);
        }

        private void ResetIsParent()
        {
            // Clears only the explicit flag; a node with children still reads IsParent as true.
            SetState(NODESTATE_ISPARENT, false);
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tree node show the loader indicator.
        /// </summary>
        [DefaultValue(false), SRCategory("CatAppearance"), SRDescription("TreeNodeShowLoaderDescr")]
        public bool ShowLoader
        {
            get
            {
                return GetState(NODESTATE_SHOWLOADER);
            }

            set
            {
                if (ShowLoader != value)
                {
                    SetState(NODESTATE_SHOWLOADER, value);
                    Update();
                }
            }
        }

        /// <summary>
        /// When set to "true", the node will not be rendered until expanded. The default value is false.
        /// </summary>
        [DefaultValue(false), SRCategory("CatBehavior"), SRDescription("TreeNodeLazyLoadingDescr")]
        public bool LazyLoading
        {
            get
            {
                // RenderTreeNode uses this flag to hold back children until a later render, and
                // the Parent setter uses it to leave children uncreated under a collapsed parent.
                return GetState(NODESTATE_LAZYLOADINGENABLED);
            }
            set
            {
                if (LazyLoading != value)
                {
                    SetState(NODESTATE_LAZYLOADINGENABLED, value);
                    Update();
                }
            }
        }


        /// <summary>
        ///  Gets the level of separation the tree node is from the root.
        /// </summary>
        [
            Browsable(false)
        ]
        public int Level
        {
            get
            {
                // Parent hides the root, so top-level nodes are level 0. A grandchild of a
                // top-level node recurses twice and returns 2.
                if (Parent is null)
                {
                    return 0;
                }

                return Parent.Level + 1;
            }
        }

        /// <summary>
        ///  Gets the first child tree node in the tree node collection.
        /// </summary>
        [
            Browsable(false)
        ]
        public TreeNode FirstNode
        {
            get
            {
                if (NodeCount == 0)
                {
                    return null;
                }

                // NodeCount is non-zero here, so _nodes exists and can be indexed directly.
                return _nodes[0];
            }
        }

        /// <summary>
        ///  Gets the last child tree node in the tree node collection.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode LastNode
        {
            get
            {
                if (NodeCount == 0)
                {
                    return null;
                }

                return _nodes[_nodes.Count - 1];
            }
        }

        /// <summary>
        ///  Gets the next sibling tree node in the tree node collection.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode NextNode
        {
            get
            {
                // Based on Index, so it is correct only while Index matches the node's position in
                // its parent's collection.
                int nextIndex = Index + 1;

                var parent = Parent;

                // if parent is null, look into the TreeView.
                if (parent == null && TreeView != null)
                    parent = TreeView.Root;

                // For a node with Index 2 under a parent with three children, nextIndex is 3,
                // which is not less than 3, so the result is null.
                if (parent != null && parent.NodeCount > 0 && nextIndex < parent.Nodes.Count)
                {
                    return parent.Nodes[nextIndex];
                }

                return null;
            }
        }

        /// <summary>
        ///  Gets the next visible tree node in the tree view.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode NextVisibleNode
        {
            // Walks the tree in pre-order through expanded branches. Each call moves one step.
            get
            {
                // if node is expanded and has children, first child is next visible.
                if (IsExpanded && NodeCount > 0)
                {
                    return Nodes[0];
                }

                TreeNode next = NextNode;

                // if no next node found, search in the parent's tree.
                if (next == null)
                {
                    // Climbs the ancestors and returns the first one that has a next sibling. For
                    // the last child of the last top-level node, every ancestor gives null, so the
                    // result is null.
                    TreeNode parent = Parent;
                    while (parent != null)
                    {
                        next = parent.NextNode;
                        if (next != null)
                            break;

                        parent = parent.Parent;
                    }
                }
                return next;
            }
        }

        /// <summary>
        ///  Gets the previous sibling tree node in the tree view.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode PrevNode
        {
            get
            {
                // A node with Index 0 gives -1, which fails the range check and returns null.
                int previousIndex = Index - 1;

                var parent = Parent;

                // if parent is null, look in the top level.
                if (parent == null && TreeView != null)
                    parent = TreeView.Root;

                if (previousIndex > -1 && previousIndex < parent.NodeCount)
                {
                    return parent.Nodes[previousIndex];
                }

                return null;
            }
        }

        /// <summary>
        ///  Gets the previous visible tree node in the tree view.
        /// </summary>
        [
        Browsable(false)
        ]
        public TreeNode PrevVisibleNode
        {
            get
            {
                // The previous sibling's deepest last descendant reached through expanded branches
                // comes first. Without a previous sibling, the result is the parent, which is null
                // for a top-level node.
                TreeNode previous = PrevNode;
                if (previous != null)
                {
                    // Descends through the last child at each expanded level. For example, an
                    // expanded sibling whose expanded last child has its own children yields that
                    // child's last child.
                    while (previous.IsExpanded && previous.NodeCount > 0)
                    {
                        previous = previous.Nodes[previous.NodeCount - 1];
                    }
                }
                else
                {
                    previous = Parent;
                }

                return previous;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Drops the links to children, parent and tree view, and passes the Tag key to
            // DisposeProperties. This method does not dispose the child nodes themselves.
            if (disposing)
            {
                _nodes = null;
                _parent = null;
                _treeView = null;

                this.DisposeProperties(_tagKey);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Signals the control to update.
        /// </summary>
        public override void Update()
        {
            // In design mode the tree view is also updated, so the designer re-renders the whole
            // tree after a node changes.
            base.Update();

            if (((IWisejComponent)this).DesignMode && TreeView != null)
                TreeView.Update();
        }

        /// <summary>
        ///  Begins the tree node label editing function.
        /// </summary>
        public void BeginEdit()
        {
            // Returns without effect when the node has no live tree view. It throws when the tree
            // view does not allow label editing.
            TreeView tv = TreeView;
            if (tv is null || tv.IsDisposed)
                return;

            if (!tv.LabelEdit)
            {
                throw new InvalidOperationException(SR.GetString("TreeNodeBeginEditFailed"));
            }

            if (!tv.Focused)
            {
                tv.Focus();
            }

            // BeforeLabelEdit on the tree view can cancel the edit. When not canceled, the node is
            // flagged as editing, its ancestors are expanded, and the next render sends the
            // editNode call.
            NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(this);
            tv.OnBeforeLabelEdit(e);
            if (!e.CancelEdit)
            {
                IsEditing = true;
                EnsureVisible();
                Update();
            }
        }

        /// <summary>
        ///  Cancels the tree node label editing.
        /// </summary>
        public void EndEdit(bool cancel)
        {
            TreeView tv = TreeView;
            if (tv is null || tv.IsDisposed)
                return;

            // Clears the flag before calling the client, so a render that follows does not start
            // the edit again.
            IsEditing = false;
            tv.Call("endEdit", cancel);
        }

        /// <summary>
        ///  Ensures that the tree node is visible, expanding tree nodes and scrolling the tree view control as necessary.
        /// </summary>
        public void EnsureVisible()
        {
            TreeView tv = TreeView;
            if (tv is null || tv.IsDisposed)
                return;

            // ensure that this is being seen, expand all parents
            for (TreeNode parent = Parent; parent != null; parent = parent.Parent)
            {
                parent.Expand();
            }

            // Asks the client to scroll this node into view after the ancestors are expanded.
            tv.Call("ensureVisible", this);
        }

        /// <summary>
        ///  Collapses the TreeNode.
        /// </summary>
        public void Collapse()
        {
            // Collapses only this node; its children keep their expansion state.
            Collapse(true);
        }


        /// <summary>
        ///  Collapses the TreeNode and optionally its children.
        /// </summary>
        public void CollapseAll()
        {
            // Collapses this node and every descendant below it.
            Collapse(false);
        }

        /// <summary>
        ///  Collapses the TreeNode and optionally its children.
        /// </summary>
        public void Collapse(bool ignoreChildren)
        {
            TreeView treeView = TreeView;

            // Children are collapsed depth-first before this node. When the tree view's selected
            // node is one of the direct children, the selection moves to this node. A selected
            // grandchild is not checked at this level.
            if (!ignoreChildren && NodeCount > 0)
            {
                bool selectedNodeWalked = false;
                for (int i = 0; i < _nodes.Count; i++)
                {
                    TreeNode child = _nodes[i];
                    if (!selectedNodeWalked && treeView != null && treeView.SelectedNode == child)
                    {
                        selectedNodeWalked = true;
                    }
                    child.Collapse(false);
                }

                if (selectedNodeWalked && treeView != null)
                {
                    treeView.SelectedNode = this;
                }
            }

            // The events and Update run only when the node is expanded. BeforeCollapse can cancel
            // the change, but Update still runs either way.
            if (IsExpanded)
            {
                if (treeView != null)
                {
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs(this, false, TreeViewAction.Collapse);
                    treeView.OnBeforeCollapse(e);
                    if (!e.Cancel)
                    {
                        IsExpanded = false;
                        treeView.OnAfterCollapse(new TreeViewEventArgs(this));
                    }
                }
                else
                {
                    IsExpanded = false;
                }

                Update();
            }
        }

        /// <summary>
        ///  Expands the TreeNode.
        /// </summary>
        public void Expand()
        {
            // Does nothing when already expanded. Otherwise BeforeExpand can cancel; when not
            // canceled, the IsExpanded setter marks the children created before AfterExpand is
            // raised.
            if (!IsExpanded)
            {
                TreeView tv = TreeView;
                if (tv != null)
                {
                    TreeViewCancelEventArgs e = new TreeViewCancelEventArgs(this, false, TreeViewAction.Expand);
                    tv.OnBeforeExpand(e);
                    if (!e.Cancel)
                    {
                        IsExpanded = true;
                        tv.OnAfterExpand(new TreeViewEventArgs(this));
                    }
                }
                else
                {
                    IsExpanded = true;
                }

                Update();
            }
        }

        /// <summary>
        ///  Expands the tree node and all children tree nodes.
        /// </summary>
        public void ExpandAll()
        {
            // Expands this node first, so the IsExpanded setter marks its children created, then
            // recurses into each child. Leaves are also flagged as expanded.
            Expand();

            if (NodeCount > 0)
            {
                for (int n = 0; n < _nodes.Count; n++)
                {
                    _nodes[n].ExpandAll();
                }
            }
        }

        /// <summary>
        ///  Toggles the tree node from an expanded to a collapsed state.
        /// </summary>
        public void Toggle()
        {
            // Uses Collapse(), which leaves the children's expansion state unchanged.
            if (IsExpanded)
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        /// <summary>
        /// Returns the number of child nodes.
        /// </summary>
        public int GetNodeCount(bool includeSubTrees)
        {
            // For two children where the first has three leaf children, false returns 2, and true
            // returns 2 + 3 + 0 = 5.
            if (NodeCount == 0)
            {
                return 0;
            }

            int count = _nodes.Count;
            if (includeSubTrees)
            {
                for (int n = 0; n < _nodes.Count; n++)
                {
                    count += _nodes[n].GetNodeCount(true);
                }
            }

            return count;
        }

        /// <summary>
        /// Removes the node from the tree and dispose it.
        /// </summary>
        public void Remove()
        {
            // Removal goes through the owning collection: the parent's for nested nodes, or the
            // tree view's Nodes for top-level ones. A detached node is left as it is.
            if (Parent != null)
            {
                Parent.Nodes.Remove(this);
            }
            else if (TreeView != null)
            {
                TreeView.Nodes.Remove(this);
            }
        }

        internal void SortNodes()
        {
            if (NodeCount > 0)
            {
                // Sorts this level first, then recurses so that each child sorts its own children.
                Nodes.SortNodes();
                foreach (TreeNode node in Nodes)
                {
                    node.SortNodes();
                }
            }
        }

        public virtual object Clone()
        {
            // Creates the same runtime type through its public parameterless constructor, so
            // derived node types keep their type when cloned.
            TreeNode node = (TreeNode)Activator.CreateInstance(this.GetType());

            // copy properties.
            node.CloneProperties(this, _backColorKey, _checkStateKey, _foreColorKey, _nodeFontKey, _toolTipTextKey, _tagKey);

            // Copies go through the public setters, so image settings objects are created only for
            // values that were actually set. Expansion, selection, editing state, event handlers
            // and parent links are not copied, and the clone starts detached.
            node.Text = Text;
            node.Name = Name;
            node.ImageIndex = ImageIndex;
            node.ImageKey = ImageKey;
            node.StateImageIndex = StateImageIndex;
            node.StateImageKey = StateImageKey;
            node.OpenedImageIndex = OpenedImageIndex;
            node.OpenedImageKey = OpenedImageKey;
            node.SelectedImageIndex = SelectedImageIndex;
            node.SelectedImageKey = SelectedImageKey;
            // The menu is cloned, so each node hooks the Disposed event of its own instance.
            node.ContextMenu = ContextMenu?.Clone();
            node.IsParent = IsParent;
            node.Enabled = Enabled;
            node.AllowHtml = AllowHtml;
            node.ShowLoader = ShowLoader;
            // Copying a true Visible value also marks the clone created, through the Visible
            // setter.
            node.Visible = Visible;

            // The nullable values carry over as they are, including null for options that were
            // never set.
            node.CheckBox = CheckBox;
            node.HideNodeImage = HideNodeImage;

            // if the node has children, clone the subtree as well.
            if (NodeCount > 0)
            {
                // Children are cloned recursively into an array and added with a single AddRange
                // call.
                int j = 0;
                var nodes = new TreeNode[NodeCount];

                foreach (TreeNode child in Nodes)
                {
                    nodes[j++] = (TreeNode)child.Clone();
                }

                node.Nodes.AddRange(nodes);
            }

            return node;
        }

        void GetFullPath(StringBuilder path, string separator)
        {
            // Recurses to the top before appending, so the texts come out root first. The hidden
            // root has no parent and adds nothing. For root > "A" > "B" with separator "\", the
            // result is "A\B".
            if (_parent is object)
            {
                _parent.GetFullPath(path, separator);
                // A separator is added only when the parent is itself below another node, so a
                // top-level node's text gets no leading separator.
                if (_parent._parent is object)
                {
                    path.Append(separator);
                }
                path.Append(Text);
                return;
            }
        }

        /// <summary>
        /// Check if the new parent would cause a cycle
        /// 
        /// </summary>
        internal static void CheckParentingCycle(TreeNode owner, TreeNode toFind)
        {
            // Walks from owner up through Parent and throws when toFind is owner or one of its
            // ancestors. For example, moving A under its grandchild G visits G, G's parent and
            // then A, and throws.
            TreeNode node = owner;
            while (node != null)
            {
                if (node == toFind)
                {
                    throw new ArgumentException(SR.GetString("CircularOwner"));
                }
                node = node.Parent;
            }
        }

        public override string ToString()
        {
            // Appends the node text to the base description.
            return base.ToString() + ", Text: " + Text;
        }

        #endregion Methods

        #region TreeNodeImageProperties class

        /// <summary>
        /// Image settings that always take their list from the node's tree view. Assigning
        /// ImageList is ignored, and Update re-renders the owning node.
        /// </summary>
        private class TreeNodeImageProperties : ImagePropertySettings
        {
            private TreeNode node;

            public TreeNodeImageProperties(TreeNode owner) : base(owner)
            {
                node = owner;
            }

            public override ImageList ImageList
            {
                get
                {
                    // Returns null when the node is not in a tree view.
                    return node?.TreeView?.ImageList;
                }
                set
                {
                    // do nothing. inherited from the tree view.
                }
            }

            protected override void Update()
            {
                node?.Update();
            }
        }

        /// <summary>
        /// Same as TreeNodeImageProperties, but it resolves against the tree view's StateImageList.
        /// </summary>
        private class TreeNodeStateImageProperties : ImagePropertySettings
        {
            private TreeNode node;

            public TreeNodeStateImageProperties(TreeNode owner) : base(owner)
            {
                node = owner;
            }

            public override ImageList ImageList
            {
                get
                {
                    return node?.TreeView?.StateImageList;
                }
                set
                {
                    // do nothing. inherited from the tree view.
                }
            }

            protected override void Update()
            {
                node?.Update();
            }
        }
        #endregion TreeNodeImageProperties class

        #region IWisejComponent

        /// <summary>
        /// The node counts as dirty when flag bit 0x80000000 is set and bit 0x40000000 is clear.
        /// </summary>
        bool IWisejComponent.IsDirty
        {
            get
            {
                return GetState(0x80000000) && !GetState(0x40000000);
            }
            set
            {
                // A node not yet created ignores the setter. ComponentManager.SetDirty is called
                // only on a change from clean to dirty, so repeated sets register the node once.
                if (GetState(NODESTATE_CREATED) && !GetState(0x40000000))
                {
                    var isDirty = GetState(0x80000000);
                    SetState(0x80000000, value);
                    if (value && !isDirty)
                        ComponentManager.SetDirty(this);
                }
            }
        }

        /// <summary>
        /// Adds the child collection and context menu to the list passed in by the base, but only
        /// when they exist.
        /// </summary>
        protected override void OnAddReferences(IList items)
        {
            base.OnAddReferences(items);

            if (NodeCount > 0)
                items.Add(Nodes);

            if (ContextMenu != null)
                items.Add(ContextMenu);
        }

        /// <summary>
        /// The designer always uses the regular path. Otherwise the virtual path is used when the
        /// tree view has VirtualScroll on or when the node has already rendered virtually.
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            var treeView = TreeView;

            bool designMode = treeView != null && ((IWisejComponent)treeView).DesignMode;
            bool virtualScroll = VirtualNode || (treeView?.VirtualScroll ?? false);

            if (designMode || !virtualScroll)
            {
                RenderTreeNode(config);
            }
            else
            {
                // Sets the flag that keeps this node on the virtual path for later renders.
                VirtualNode = true;
                RenderVirtualTreeNode(config);
            }
        }

        void RenderTreeNode(dynamic config)
        {
            IWisejComponent component = this;

            // Client class name that RenderVirtualTreeNode replaces with the virtual tree variant.
            config.className = "wisej.web.TreeNode";
            config.visible = Visible;
            config.enabled = IsEnabled;
            config.checkBox = CheckBox;
            config.canExpand = IsParent;
            config.showLoader = ShowLoader;
            config.hideIcon = HideNodeImage;
            // Sends the menu's component id, or null when no menu is set.
            config.contextMenu = ((IWisejComponent)ContextMenu)?.Id;
            // Text is escaped as plain text unless AllowHtml is set.
            config.label = Wisej.Base.TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);
            // Reads the stored values directly rather than through the properties. A node without
            // its own font or colors therefore sends null or Color.Empty instead of the tree
            // view's values.
            config.font = this.GetProperty<Font>(_nodeFontKey, (Font)null);
            config.textColor = this.GetProperty<Color>(_foreColorKey, Color.Empty);
            config.backgroundColor = this.GetProperty<Color>(_backColorKey, Color.Empty);

            // The three check states map to true, false and null, with null meaning indeterminate.
            switch (CheckState)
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

            RenderImageSettings(config);

            // In the designer, children are sent only when the node is new or dirty, and the node
            // is always shown expanded.
            if (component.DesignMode)
            {
                if (NodeCount > 0)
                {
                    if (component.IsNew || component.IsDirty)
                    {
                        config.nodes = Nodes.Render();
                        config.expanded = true;
                    }
                }
            }
            else
            {
                if (NodeCount > 0)
                {
                    // A new, expanded node sends its children, and so does a new node that does
                    // not lazy-load.
                    if (component.IsNew && IsExpanded)
                    {
                        // render the tree branch recursively.
                        config.nodes = Nodes.Render();
                    }
                    else if (component.IsNew && !LazyLoading)
                    {
                        config.nodes = Nodes.Render();
                    }
                    else if (!component.IsNew && LazyLoading && !GetState(NODESTATE_LAZYLOADINGPERFORMED))
                    {
                        config.nodes = Nodes.Render();
                        SetState(NODESTATE_LAZYLOADINGPERFORMED, true);
                    }
                }

                config.expanded = IsExpanded;

                config.toolTipText = ToolTipText;

                // Without a parent, parentNode is empty. When the parent has not been rendered
                // yet, neither index nor parentNode is set. Otherwise both are sent so the client
                // can place the node.
                if (_parent == null)
                {
                    config.parentNode = string.Empty;
                }
                else if (!((IWisejComponent)_parent).IsNew)
                {
                    config.index = Index;
                    config.parentNode = ((IWisejComponent)_parent).Id;
                }

                // An edit requested by BeginEdit is handed to the client here. The flag is cleared
                // first, so the edit starts only once.
                if (IsEditing)
                {
                    IsEditing = false;
                    TreeView?.Call("editNode", this);
                }
            }
        }

        /// <summary>
        /// Sends the same node fields as RenderTreeNode under the virtual class name. Children are
        /// sent whenever the node is new, whatever its lazy-loading or expansion state, and there
        /// is no separate designer branch.
        /// </summary>
        void RenderVirtualTreeNode(dynamic config)
        {
            IWisejComponent component = this;

            config.className = "wisej.web.virtualTreeView.TreeNode";
            config.visible = Visible;
            config.enabled = IsEnabled;
            config.checkBox = CheckBox;
            config.canExpand = IsParent;
            config.showLoader = ShowLoader;
            config.hideIcon = HideNodeImage;
            config.contextMenu = ((IWisejComponent)ContextMenu)?.Id;
            config.label = Wisej.Base.TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);
            config.font = this.GetProperty<Font>(_nodeFontKey, (Font)null);
            config.textColor = this.GetProperty<Color>(_foreColorKey, Color.Empty);
            config.backgroundColor = this.GetProperty<Color>(_backColorKey, Color.Empty);

            switch (CheckState)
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

            RenderImageSettings(config);

            // Children go in this node's own config only when the node is new.
            if (NodeCount > 0 && component.IsNew)
            {
                // render the tree branch recursively.
                config.nodes = Nodes.Render();
            }
            config.expanded = IsExpanded;

            config.toolTipText = ToolTipText;

            if (_parent == null)
            {
                config.parentNode = string.Empty;
            }
            else if (!((IWisejComponent)_parent).IsNew)
            {
                config.index = Index;
                config.parentNode = ((IWisejComponent)_parent).Id;
            }

            // Starts a pending edit once, as in RenderTreeNode.
            if (IsEditing)
            {
                IsEditing = false;
                TreeView?.Call("editNode", this);
            }
        }

        private void RenderImageSettings(dynamic config)
        {
            // Only settings objects that exist add an icon field. A node with no image values set
            // sends no icon fields at all.
            if (_selectedImageSettings != null)
            {
                config.iconSelected = _selectedImageSettings.GetSource();
            }

            if (_stateImageSettings != null)
            {
                config.iconState = _stateImageSettings.GetSource();
            }

            if (_openedImageSettings != null)
            {
                config.iconOpened = _openedImageSettings.GetSource();
            }

            if (_imageSettings != null)
            {
                config.icon = _imageSettings.GetSource();
            }
        }

        #endregion
    }
}
