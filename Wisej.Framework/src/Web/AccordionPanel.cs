/*
 * Makes a Panel that can live only inside an Accordion. It rejects any other parent, and its own
 * control collection rejects nested AccordionPanels. Most layout, drag and header properties are
 * pinned to fixed getters with setters that discard values, so the owning Accordion alone decides
 * placement. Collapse state can change only through the internal CollapsedInternal, because the
 * public Collapsed setter throws. Browser "expand" and "collapse" events become changes to the
 * Accordion's SelectedPanel. Rendering sends the caption, header colors, expand button, icon and
 * tools, and reads the header size from the Accordion.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web {

    /// <summary>
    /// Represents a panel in the <see cref="Accordion"/> control.
    /// </summary>
    [ToolboxItem(false)]
    [DefaultProperty("Text")]
    [Designer("Wisej.Design.AccordionPanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
    [DesignTimeVisible(false)]
    [ApiCategory("Containers/Accordion")]
    public class AccordionPanel : Panel, IWisejControl {

        /// <summary>
        /// Specialized <see cref="Control.ControlCollection"/> to prevent the addition of child panels.
        /// </summary>
        public class AccordionPanelControlCollection : Control.ControlCollection {

            /// <summary>
            /// Initializes a new instace of the <see cref="AccordionPanelControlCollection"/> class.
            /// </summary>
            /// <param name="owner"></param>
            public AccordionPanelControlCollection(AccordionPanel owner) : base(owner) {
            }

            /// <summary>
            /// Hide the base insert
            /// </summary>
            /// <param name="value"></param>
            public override void Add(Control value) {
                // The type test also matches subclasses of AccordionPanel. Adding one throws
                // ArgumentException with a localized message, and every other control falls
                // through to the base Add.
                if (value is AccordionPanel) {
                    throw new ArgumentException(SR.GetString("AccordionPanelOnAccordionPanel"));
                }
                base.Add(value);
            }
        }

        /// <summary>
        /// These image settings keep no ImageList of their own: the getter reads the parent
        /// Accordion's list, so image lookups through this property resolve against the Accordion.
        /// </summary>
        private class AccordionPageImageProperties : ImagePropertySettings {
            AccordionPanel panel;

            public AccordionPageImageProperties(AccordionPanel owner) : base(owner) {
                this.panel = owner;
            }

            public override ImageList ImageList {
                get {
                    // The cast relies on AssignParent, which allows only an Accordion as parent.
                    // With no owner or no parent the result is null.
                    if (this.panel != null && this.panel.Parent != null)
                        return ((Accordion)this.panel.Parent).ImageList;
                    return null;
                }
                // Assignments are discarded; the list always follows the parent Accordion.
                set {
                }
            }

            /// <summary>
            /// After the base update the panel is refreshed. In design mode the parent Accordion is
            /// updated as well.
            /// </summary>
            protected override void Update() {
                base.Update();
                if (this.panel != null) {
                    this.panel.Refresh();
                    if (this.panel.DesignMode && this.panel.Parent != null)
                        this.panel.Parent.Update();
                }
            }
        }

        #region Fields

        /// <summary>
        /// Cached owner. The Accordion getter fills it lazily from Parent, and AssignParent resets
        /// it to null on every parent change.
        /// </summary>
        private Accordion _accordion;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AccordionPanel"/> class.
        /// </summary>
        public AccordionPanel() {
            // Writes the base value directly, because the ShowHeader override below ignores
            // assignments and always returns true.
            base.ShowHeader = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccordionPanel"/> class with the specified text.
        /// </summary>
        public AccordionPanel(string text)
            : this() {
            this.Text = text;
        }

        #endregion

        #region Events

        /// <summary>
        /// These re-declared events forward add and remove to the base events unchanged. They only
        /// hide them from the designer and editor, since the matching properties are fixed in this
        /// class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler AutoSizeChanged {
            add { base.AutoSizeChanged += value; }
            remove { base.AutoSizeChanged -= value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler DockChanged {
            add { base.DockChanged += value; }
            remove { base.DockChanged -= value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler LocationChanged {
            add { base.LocationChanged += value; }
            remove { base.LocationChanged -= value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TabIndexChanged {
            add { base.TabIndexChanged += value; }
            remove { base.TabIndexChanged -= value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TabStopChanged {
            add { base.TabStopChanged += value; }
            remove { base.TabStopChanged -= value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Accordion is notified only when the panel turns hidden, and only after the base
        /// handling. The null-conditional call skips this while the panel has no Accordion.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);

            if (!this.VisibleInternal)
                this.Accordion?.OnPanelHidden(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// A null cache is re-read from Parent on every access. A panel that is unparented returns
        /// null, and it picks up a later parent on the next read. AssignParent clears the cache so
        /// the new parent is seen.
        /// </summary>
        [Browsable(false)]
        public Accordion Accordion {
            get {
                if (_accordion == null)
                    _accordion = (Accordion)this.Parent;

                return _accordion;
            }
            internal set {
                _accordion = value;
            }
        }

        /// <summary>
        /// The setter always throws InvalidOperationException; code inside the assembly changes the
        /// state through CollapsedInternal instead.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Collapsed {
            get { return base.Collapsed; }
            set {
                throw new InvalidOperationException(SR.GetString("CannotCollapseAccordionPanel"));
            }
        }

        /// <summary>
        /// Reads and writes base.Collapsed directly, bypassing the throwing public setter.
        /// </summary>
        internal bool CollapsedInternal {
            get { return base.Collapsed; }
            set { base.Collapsed = value; }
        }

        /// <summary>
        /// Drag, move, resize and close are all disabled: the getters return constants and the
        /// setters ignore values, so layout stays under the Accordion.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowDrag {
            get { return false; }
            set { }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Movable {
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override AnchorStyles ResizableEdges {
            get { return AnchorStyles.None; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShowCloseButton {
            get { return false; }
            set { }
        }

        [DefaultValue(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("AccordionPanelShowExpandButtonDescr")]
        public bool ShowExpandButton {
            // Stored as a flag in panelState.
            get { return this.panelState[PanelState.ShowExpandButton]; }
            set {
                // Update runs only on an actual change, so setting the same value again causes no
                // refresh.
                if (this.ShowExpandButton != value) {
                    this.panelState[PanelState.ShowExpandButton] = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Anchor, CollapseSide, HeaderPosition and ShowHeader are fixed: the panel is never
        /// anchored, and its header is always shown at the top.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override AnchorStyles Anchor {
            get { return AnchorStyles.None; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override HeaderPosition CollapseSide {
            get { return Web.HeaderPosition.Top; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override HeaderPosition HeaderPosition {
            get { return Web.HeaderPosition.Top; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool ShowHeader {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Still forwards to the base value, but RenderPanelProperties sends the Accordion's header
        /// size, not this one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new int HeaderSize {
            get { return base.HeaderSize; }
            set { base.HeaderSize = value; }
        }

        /// <summary>
        /// AutoSize, AutoSizeMode, BorderStyle, Dock and the size limits report constants and drop
        /// writes. Sizing and position are left to the owning Accordion.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool AutoSize {
            get { return false; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Localizable(false)]
        public override AutoSizeMode AutoSizeMode {
            get { return AutoSizeMode.GrowOnly; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override BorderStyle BorderStyle {
            get { return BorderStyle.None; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override DockStyle Dock {
            get { return DockStyle.None; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override Size MaximumSize {
            get { return Size.Empty; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override Size MinimumSize {
            get { return Size.Empty; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override Size PreferredSize {
            get {
                return base.PreferredSize;
            }
        }

        /// <summary>
        /// Always reports 0 and ignores writes. It is declared without override, so it hides the
        /// base member, and a base-typed reference still sees the base TabIndex.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public int TabIndex {
            get { return 0; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool TabStop {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Re-exposed as browsable, serialized and localizable. This text is the header caption in
        /// RenderPanelProperties and in ToString.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Localizable(true)]
        public override string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
            }
        }

        [SRCategory("CatBehavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        [SRDescription("ToolsDescr")]
        [Browsable(true)]
        public override ComponentToolCollection Tools {
            // Created on first access. RenderPanelProperties checks the field instead of this
            // property, so rendering never creates an empty collection.
            get { 
                return _tools ?? (_tools = new ComponentToolCollection(this));
            }
        }
        ComponentToolCollection _tools;

        #endregion

        #region Overriden/New methods

        /// <summary>
        /// Empty override: the panel applies no z-order changes itself.
        /// </summary>
        protected override void UpdateZOrder() {
        }

        /// <summary>
        /// In design mode a change to the panel also updates its parent Accordion.
        /// </summary>
        public override void Update() {
            base.Update();
            if (DesignMode && Parent != null) {
                Parent.Update();
            }
        }


        internal override void AssignParent(Control parent) {
            // Null is allowed, for removal from a parent. Any parent that is not an Accordion
            // throws ArgumentException naming the parent's full type.
            if (parent != null && !(parent is Accordion))
                throw new ArgumentException(SR.GetString("AccordionPanelNotOnAccordion", parent.GetType().FullName));

            // if the Accordion was removed this will pick up null, otherwise it
            // will pick up the new parent.
            this.Accordion = null;
            base.AssignParent(parent);
        }

        /// <summary>
        /// Supplies the collection that rejects nested AccordionPanels as this panel's Controls.
        /// </summary>
        protected override ControlCollection CreateControlsInstance() {
            return new AccordionPanelControlCollection(this);
        }


        /// <summary>
        /// Walks up the Parent chain starting at the control itself and returns the first
        /// AccordionPanel found. It returns null when there is none or the argument is null.
        /// Example: a TextBox inside a Panel inside an AccordionPanel yields that AccordionPanel.
        /// </summary>
        public static AccordionPanel GetAccordionPanelOfComponent(Control control) {
            if (control == null)
                return null;

            Control dockControl = control;
            while (dockControl != null && !(dockControl is AccordionPanel)) {
                dockControl = dockControl.Parent;
            }
            return (AccordionPanel)dockControl;
        }

        /// <summary>
        /// Internal entry points that let other classes in the assembly raise the protected Enter
        /// and Leave handlers.
        /// </summary>
        internal void FireEnter(EventArgs e) {
            OnEnter(e);
        }

        internal void FireLeave(EventArgs e) {
            OnLeave(e);
        }

        public override string ToString() {
            return "AccordionPanel: {" + Text + "}";
        }

        #region IWisejControl

        /// <summary>
        /// Lazily creates the Accordion-aware image settings. RenderPanelProperties reads
        /// _imageSettings directly, so an icon is sent only after this property has been accessed.
        /// </summary>
        internal override ImagePropertySettings ImageSettings {
            get {
                if (_imageSettings == null)
                    _imageSettings = new AccordionPageImageProperties(this);
                return _imageSettings;
            }
        }
        #endregion

        #endregion

        #region IWisejControl Members

        /// <summary>
        /// The panel's own AppearanceKey wins when set. Otherwise "/panel" is appended to the
        /// Accordion's key, or to "accordion" when there is no Accordion or its key is null. For
        /// example, an Accordion key "menu" gives "menu/panel".
        /// </summary>
        string IWisejControl.AppearanceKey => this.AppearanceKey ?? (((IWisejControl)this.Accordion)?.AppearanceKey ?? "accordion") + "/panel";

        #endregion

        #region IWisejComponent overrides

        protected override void OnWebEvent(WisejEventArgs e) {

            // "expand" makes this panel the Accordion's selection. "collapse" clears the selection
            // only when the Accordion is Collapsible and is otherwise ignored. Any other event
            // type goes to the base handler.
            switch (e.Type) {
                case "expand":
                    if (this.Accordion != null)
                        this.Accordion.SelectedPanel = this;
                    break;
                case "collapse":
                    if (this.Accordion != null && this.Accordion.Collapsible)
                        this.Accordion.SelectedPanel = null;
                    break;
                default:
                    base.OnWebEvent(e);
                    break;
            }
        }

        protected override void OnWebUpdate(object state) {
            // Panels do not update anything separately
            // because the Render always sends the panels collection in full.  
        }

        protected override void OnWebRender(dynamic config) {
            base.OnWebRender((object)config);

            config.className = "wisej.web.accordion.Panel";
            // childIndex is sent only once the parent is no longer new. It is the panel's position
            // in the parent's Controls, for example 2 for the third panel.
            if (this.Parent is IWisejComponent parent && !parent.IsNew)
                config.childIndex = this.Parent.Controls.IndexOf(this);
        }

        protected override void RenderPanelProperties(dynamic config) {
            var accordion = this.Accordion;

            // Both values come from this panel's getters; BorderStyle is always None here.
            config.collapsed = this.Collapsed;
            config.borderStyle = this.BorderStyle;

            config.captionAlignment = this.HeaderAlignment;
            config.showExpandButton = this.ShowExpandButton;
            config.caption = this.Text;
            config.headerTextColor = this.HeaderForeColor;
            config.headerBackgroundColor = this.HeaderBackColor;

            // The header size is taken from the Accordion only when the Accordion reports it
            // should be serialized; otherwise null is sent.
            if (accordion != null && accordion.ShouldSerializeHeaderSize())
                config.headerSize = accordion.HeaderSize;
            else
                config.headerSize = null;

            // The icon and its size are sent only if the image settings were ever created.
            if (_imageSettings != null) {
                config.icon = this._imageSettings.GetSource("Image");
                config.iconSize = this._imageSettings.GetImageSize();
            }

            // Tools are rendered only when the collection exists, that is, after Tools was
            // accessed.
            if (_tools != null)
                config.tools = _tools.Render();
        }

        #endregion
    }
}
