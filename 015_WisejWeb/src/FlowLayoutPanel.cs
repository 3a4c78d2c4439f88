/*
 * A panel that places its child controls in a flow, delegating the placement to the shared
 * FlowLayoutEngine. It stores its layout options in a FlowLayoutSettings object: the direction,
 * wrapping, and the per-child FlowBreak and FillWeight values. As an IExtenderProvider, it makes
 * the designer show FlowBreak and FillWeight on its children through the matching Get/Set method
 * pairs. CanExtend limits those extra properties to controls whose Parent is this panel.
 * Right-to-left layout is turned off and hidden.
 */
namespace Wisej.Web {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System;
    using Wisej.Base;

    /// <summary>
    /// The FlowLayoutPanel arranges its contents in a horizontal or vertical flow
    /// direction
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(System.Windows.Forms.FlowLayoutPanel))]
    [DefaultProperty("FlowDirection")]
    [System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
    [ProvideProperty("FlowBreak", typeof(Control))]
    [ProvideProperty("FillWeight", typeof(Control))]
    [SRDescription("DescriptionFlowLayoutPanel")]
    [Designer("Wisej.Web.Design.FlowLayoutPanelDesigner, Wisej.Web.Design")]
    public class FlowLayoutPanel : Panel, IExtenderProvider {
        #region Private members

        /// <summary>
        /// Created in the constructor and never replaced. All flow options and per-child values are
        /// read and written through it.
        /// </summary>
        FlowLayoutSettings _settings;

        #endregion

        #region Constructors and Destructors

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.FlowLayoutPanel"]/*'/>
        public FlowLayoutPanel() {
            // Passes this panel to the settings object so the stored values are tied to this
            // panel.
            this._settings = new FlowLayoutSettings(this);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Hidden from the designer and IntelliSense, but still forwards handlers to the base
        /// event, so subscribing keeps working.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler RightToLeftLayoutChanged {
            add { base.RightToLeftLayoutChanged += value; }
            remove { base.RightToLeftLayoutChanged -= value; }
        }

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.OnRightToLeftLayoutChanged"]/*'/>
        [Browsable(false)]
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnRightToLeftLayoutChanged(EventArgs e) {
            base.OnRightToLeftLayoutChanged(e);
        }

        #endregion

        #region Public Properties

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.RightToLeftLayout"]/*'/>
        [Browsable(false)]
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool RightToLeftLayout {
            // Always false, whatever was assigned, because the setter below drops the value.
            get { return false; }

            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating the flow direction of
        /// the FlowLayoutPanel.
        /// </summary>
        [Localizable(true)]
        [SRCategory("CatLayout")]
        [SRDescription("FlowPanelFlowDirectionDescr")]
        [DefaultValue(FlowDirection.LeftToRight)]
        public FlowDirection FlowDirection {
            get {
                // Read straight from the settings object; this panel keeps no copy of its own.
                return this._settings.FlowDirection;
            }
            set {
                this._settings.FlowDirection = value;
            }
        }

        /// <summary>
        /// The LayoutEngine for this FlowLayoutPanel.
        /// </summary>
        public override Wisej.Web.Layout.LayoutEngine LayoutEngine {
            // Every FlowLayoutPanel shares the same engine instance, so the engine has to get the
            // panel and its options from the layout call, not from its own state.
            get { return Web.Layout.FlowLayoutEngine.Instance; }
        }

        internal override System.Windows.Forms.Layout.LayoutEngine LayoutEngineInternal {
            // Returns the same engine through the System.Windows.Forms layout type, so internal
            // layout code and public callers use the same engine.
            get { return this.LayoutEngine; }
        }

        /// <summary>
        /// Whether the FlowLayoutPanel wraps or clips its contents.
        /// </summary>
        [DefaultValue(true)]
        [Localizable(true)]
        [SRCategory("CatLayout")]
        [SRDescription("FlowPanelWrapContentsDescr")]
        public bool WrapContents {
            get {
                return this._settings.WrapContents;
            }
            set {
                this._settings.WrapContents = value;
            }
        }

        #endregion

        #region Public methods

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.GetFlowBreak"]/*'/>
        [DefaultValue(false)]
        [DisplayName("FlowBreak")]
        [SRCategory("CatLayout")]
        [SRDescription("FlowLayoutPanelFlowBreakDescr")]
        public bool GetFlowBreak(Control control) {
            // Backs the FlowBreak extender property; the default is false, as the DefaultValue
            // attribute says.
            return this._settings.GetFlowBreak(control);
        }

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.SetFlowBreak"]/*'/>
        [DisplayName("FlowBreak")]
        public void SetFlowBreak(Control control, bool value) {
            // Unlike SetFillWeight, this does not call PerformLayout here.
            this._settings.SetFlowBreak(control, value);
        }

        /// <summary>
        /// Returns the fill weight of the specified control.
        /// </summary>
        [DefaultValue(0)]
        [DisplayName("FillWeight")]
        [SRCategory("CatLayout")]
        [SRDescription("FlowLayoutPanelFillWeightDescr")]
        public int GetFillWeight(Control control) {
            return this._settings.GetFillWeight(control);
        }

        /// <summary>
        /// Sets the fill weight of the specified control and updates the layout.
        /// </summary>
        [DisplayName("FillWeight")]
        public void SetFillWeight(Control control, int value) {
            // The value is stored first so that the layout pass that follows can read the new
            // weight.
            this._settings.SetFillWeight(control, value);
            // Passes the affected control and the property name "FillWeight", so the layout pass
            // knows what changed.
            this.PerformLayout(control, "FillWeight");
        }
        #endregion

        #region Explicit interface implementations

        /// <include file='doc/FlowLayoutPanel.uex' path='docs/doc[@for="FlowLayoutPanel.CanExtend"]/*'/>
        bool IExtenderProvider.CanExtend(object obj) {
            // A null object or any object that is not a Control becomes null here and is turned
            // down below.
            Control c = obj as Control;

            if (c == null) {
                return false;
            }

            // Only direct children get FlowBreak and FillWeight; a control nested deeper, or one
            // inside another panel, returns false.
            return (c.Parent == this);
        }

        #endregion
    }
}
