using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Collections;
using System.Reflection;
using Wisej.Web;
using Wisej.Base;

namespace Wisej.Design
{
    /// <summary>
    /// Designer for <see cref="Wisej.Web.Accordion"/> control.
    /// </summary>
    class AccordionDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Panels are AccordionPanel children of the accordion. This designer accepts them only as
        /// direct children, and it forwards toolbox drops to the selected panel.
        /// </summary>
        Wisej.Web.Accordion accordion;
        IDesignerHost host;
        ISelectionService selectionService;
        /// <summary>
        /// Built the first time ActionLists is read, then reused.
        /// </summary>
        DesignerActionListCollection actionLists;

        /// <summary>
        /// Initializes a new instance of the AccordionDesigner class.
        /// </summary>
        public AccordionDesigner()
        {
        }

        /// <summary>
        /// Called to initialize a designer.
        /// </summary>
        /// <param name="component">The IComponent to bind this designer to.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            this.AutoResizeHandles = false;

            this.accordion = (Wisej.Web.Accordion)this.Control;

            this.host = (IDesignerHost)GetService(typeof(IDesignerHost));

            this.selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            // The selection service may be absent. Without it, selecting a control inside a panel
            // will not switch the visible panel.
            if (this.selectionService != null)
                this.selectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the System.Windows.Forms.Design.ParentControlDesigner
        /// </summary>
        /// <param name="disposing">
        /// Set to <see langword="true"/> to release both managed and unmanaged resources; otherwise, <see langword="false"/>, to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in Initialize so the service stops calling a disposed
                // designer.
                if (this.selectionService != null)
                    this.selectionService.SelectionChanged -= new EventHandler(OnSelectionChanged);
            }

            base.Dispose(disposing);
        }

        // When the user selects in the UI a control that belongs to a panel,
        // we set the panel to active by asking the control to activate it.
        void OnSelectionChanged(object sender, EventArgs e)
        {
            // Extract the list of selected components from the Selection service.
            var selectedComponents = this.selectionService.GetSelectedComponents();
            // Only the first selected component that lies inside one of this accordion's panels is
            // acted on. The loop stops after it.
            foreach (var component in selectedComponents)
            {
                var panel = this.GetPanelOfComponent(component);
                if (panel != null)
                {
                    IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                    // The switch is announced on SelectedIndex so that undo and code generation
                    // record it. If the change service or the property is missing, the panel is
                    // not switched, but the selection is still refreshed.
                    PropertyDescriptor selectedIndexProperty = TypeDescriptor.GetProperties(this.Control)["SelectedIndex"];
                    if (componentChangeService != null && selectedIndexProperty != null)
                    {
                        componentChangeService.OnComponentChanging(this.Control, selectedIndexProperty);
                        this.accordion.SelectedPanel = panel;
                        componentChangeService.OnComponentChanged(this.Control, selectedIndexProperty, null, null);
                    }

                    DesignerUtils.RefreshSelection(host);
                    break;
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain to the nearest AccordionPanel whose parent is this accordion.
        /// It returns null for objects that are not Wisej controls and for controls outside this
        /// accordion. Panels of a nested accordion are passed over because their parent is a
        /// different accordion.
        /// </summary>
        Wisej.Web.AccordionPanel GetPanelOfComponent(object component)
        {
            var ctrl = component as Wisej.Web.Control;
            if (ctrl == null)
                return null;

            while (ctrl != null)
            {
                if (ctrl is Wisej.Web.AccordionPanel panel && panel.Parent == this.accordion)
                    return panel;

                ctrl = ctrl.Parent;
            }

            return null;
        }

        /// <summary>
        /// Specifies whether this designer accepts control lassos as valid selection mechanisms.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this designer does not allow lasso selection to select this control; otherwise, <see langword="false" />.
        /// </value>
        protected override bool AllowControlLasso
        {
            // Lasso selection inside the accordion is turned off.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to draw a grid on the client area of the designer host.
        /// </summary>
        /// <value>
        /// Returns <see langword="true" /> if a grid should be drawn; otherwise, <see langword="false" />.
        /// </value>
        protected override bool DrawGrid
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this designer participates with snap lines.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this designer participates with snap lines; otherwise, <see langword="false" />.
        /// </value>
        public override bool ParticipatesWithSnapLines
        {
            // Follows the selected panel's designer. With no panel selected, or no designer found,
            // the accordion participates.
            get
            {
                var panelDesigner = this.GetSelectedPanelDesigner();
                return panelDesigner == null || panelDesigner.ParticipatesWithSnapLines;
            }
        }

        /// <summary>
        /// Determines if the specified control can be parented by this designer.
        /// </summary>
        /// <param name="control">The control to be parented.</param>
        /// <returns><strong>true</strong> if the object can be parented, otherwise <strong>false</strong>.</returns>
        public override bool CanParent(System.Windows.Forms.Control control)
        {
            // only AccordionPanel controls are accepted.
            if (!(control is Wisej.Web.AccordionPanel))
                return false;

            // do not accept a control if the destination already contains it.
            var dest = this.Control;
            // Refuses a panel that is already inside this accordion, so dragging one within it
            // does not reparent it.
            return !dest.Contains(control);
        }

        /// <summary>
        /// Toolbox items dropped on the accordion are created by the selected panel's designer, so
        /// they land inside that panel. This throws when no panel is selected. It always returns
        /// null because the panel designer has already added the components.
        /// </summary>
        protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
        {
            if (this.accordion.SelectedPanel == null)
                throw new ArgumentException(SR.GetString("AccordionInvalidAccordionPanelType", tool.DisplayName));

            var host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                // The cast throws if the panel's designer is not an AccordionPanelDesigner.
                var designer = (AccordionPanelDesigner)host.GetDesigner(this.accordion.SelectedPanel);
                ParentControlDesigner.InvokeCreateTool(designer, tool);
            }

            return null;
        }
        /// <summary>
        /// Returns null when no panel is selected, or when the host or the designer is unavailable.
        /// </summary>
        AccordionPanelDesigner GetSelectedPanelDesigner()
        {
            AccordionPanelDesigner designer = null;
            var selectedPanel = this.accordion.SelectedPanel;
            if (selectedPanel != null)
            {
                var dh = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (dh != null)
                    designer = dh.GetDesigner(selectedPanel) as AccordionPanelDesigner;
            }
            return designer;
        }

        /// <summary>
        /// Initializes a newly created component.
        /// </summary>
        /// <param name="defaultValues">
        /// An <see cref="System.Collections.IDictionary" /> containing property
        /// name/value pairs with which to initialize the component.
        /// </param>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            // Create two default pages
            this.CreateNewPanel(this, EventArgs.Empty);
            // A new accordion starts with two panels, each titled with its generated name.
            this.CreateNewPanel(this, EventArgs.Empty);

            // Activate the first page
            accordion.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds one panel inside a designer transaction so the addition is a single undo step. A
        /// cancelled checkout returns without adding anything; other checkout errors propagate. The
        /// finally block commits the transaction even when a later step throws.
        /// </summary>
        void CreateNewPanel(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

            if (host != null)
            {
                DesignerTransaction dt = null;

                try
                {
                    try
                    { dt = host.CreateTransaction(SR.GetString("AccordionAddPanel", Component.Site.Name)); }
                    catch (CheckoutException ce)
                    {
                        if (ce == CheckoutException.Canceled)
                            return;
                        throw ce;
                    }

                    MemberDescriptor controlsMemberDescriptor = TypeDescriptor.GetProperties(accordion)["Controls"];

                    var panel = (Wisej.Web.AccordionPanel)host.CreateComponent(typeof(Wisej.Web.AccordionPanel));
                    panel.Text = panel.Name;
                    accordion.Panels.Add(panel);

                    // Tell the designer that this component has changed
                    RaiseComponentChanging(controlsMemberDescriptor);
                    RaiseComponentChanged(controlsMemberDescriptor, null, null);
                }
                finally
                {
                    if (dt != null)
                        dt.Commit();
                }
            }
        }

        /// <summary>
        ///  Gets the design-time action lists supported by the component associated with the designer.
        /// </summary>
        /// <value>
        /// A System.ComponentModel.Design.DesignerActionListCollection containing the System.ComponentModel.Design.DesignerActionList objects associated with this designer.
        /// </value>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The base list is extended only once, so repeated reads do not add the action
                // list again.
                if (this.actionLists == null)
                {
                    this.actionLists = base.ActionLists;
                    this.actionLists.Add(new ActionList(this));
                }

                return this.actionLists;
            }
        }

        private void OnEditPanels(object sender, EventArgs e)
        {
            DesignerUtils.EditValue(this.Component, "Panels");
        }

        /// <summary>
        /// Creates a panel with padding 3 and text equal to its name, appends it and selects it.
        /// For example, with three panels present the new one is at index 3.
        /// </summary>
        private void OnAddPanel(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host == null)
                return;
            DesignerTransaction trans = null;

            try
            {
                try
                {
                    trans = host.CreateTransaction(SR.GetString("AccordionAddPanel", Component.Site.Name));
                }
                catch (CheckoutException ce)
                {
                    if (ce == CheckoutException.Canceled)
                        return;
                    throw ce;
                }

                var controlsMemberDescriptor = TypeDescriptor.GetProperties(accordion)["Controls"];

                // Create the new tab
                var page = (AccordionPanel)host.CreateComponent(typeof(AccordionPanel));
                RaiseComponentChanging(controlsMemberDescriptor);

                // Set the text and name of the tab - same as the control for convenience
                string siteName = null;
                page.Padding = new Padding(3);
                // Reads the name through its property descriptor. If Name is not a string
                // property, the text is left unset.
                var sitePropDesc = TypeDescriptor.GetProperties(page)["Name"];
                if (sitePropDesc != null && sitePropDesc.PropertyType == typeof(string))
                    siteName = (string)sitePropDesc.GetValue(page);

                if (siteName != null)
                {
                    var textPropDesc = TypeDescriptor.GetProperties(page)["Text"];
                    if (textPropDesc != null)
                        textPropDesc.SetValue(page, siteName);
                }

                accordion.Panels.Add(page);
                accordion.SelectedIndex = accordion.PanelCount - 1;
                RaiseComponentChanged(controlsMemberDescriptor, null, null);
            }
            finally
            {
                if (trans != null)
                    trans.Commit();
            }
        }

        /// <summary>
        /// Removes only the selected panel. Nothing happens when there are no panels, no host or no
        /// selected panel.
        /// </summary>
        private void OnRemovePanel(object sender, EventArgs e)
        {
            if (accordion.PanelCount == 0)
                return;

            // Remove the underlying page and its children
            var host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host == null)
                return;

            var page = accordion.SelectedPanel;
            if (page == null)
                return;

            var controlsMemberDescriptor = TypeDescriptor.GetProperties(this.Component)["Controls"];
            DesignerTransaction trans = null;

            try
            {
                try
                {
                    trans = host.CreateTransaction(SR.GetString("AccordionRemovePanel", page.Site.Name, this.Component.Site.Name));
                    // Raised inside the inner try so that a cancelled checkout here also ends the
                    // removal before anything is destroyed.
                    RaiseComponentChanging(controlsMemberDescriptor);
                }
                catch (CheckoutException ce)
                {
                    if (ce == CheckoutException.Canceled)
                        return;
                    throw ce;
                }

                host.DestroyComponent(page);

                RaiseComponentChanged(controlsMemberDescriptor, null, null);
            }
            finally
            {
                if (trans != null)
                    trans.Commit();
            }
        }

        internal class ActionList : System.ComponentModel.Design.DesignerActionList
        {
            private AccordionDesigner designer;

            public ActionList(AccordionDesigner designer) : base(designer.Component)
            {
                this.designer = designer;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection Items = new DesignerActionItemCollection();
                // Each method name must match a public method below, and each property name a
                // public property, because the designer finds them by name. The final true also
                // lists each method as a designer verb.
                Items.Add(new System.ComponentModel.Design.DesignerActionMethodItem(this, "AddPanel", SR.GetString("AccordionAddPanel"), true));
                Items.Add(new DesignerActionMethodItem(this, "RemovePanel", SR.GetString("AccordionRemovePanel"), true));
                Items.Add(new DesignerActionMethodItem(this, "EditPanels", SR.GetString("AccordionEditPanels"), true));
                Items.Add(new DesignerActionPropertyItem("ImageList", SR.GetString("ImageListDisplayName"), SR.GetString("CatAppearance"), SR.GetString("AccordionImageListDescr")));
                Items.Add(new DesignerActionPropertyItem("BorderStyle", SR.GetString("BorderStyleDisplayName"), SR.GetString("CatAppearance"), SR.GetString("AccordionBorderStyleDescr")));
                return Items;
            }

            public Wisej.Web.ImageList ImageList
            {
                get { return DesignerUtils.ReadProperty<Wisej.Web.ImageList>(this.Component, "ImageList", null); }
                set { DesignerUtils.WriteProperty<Wisej.Web.ImageList>(this.Component, "ImageList", value); }
            }

            public Wisej.Web.BorderStyle BorderStyle
            {
                get { return DesignerUtils.ReadProperty(this.Component, "BorderStyle", Wisej.Web.BorderStyle.None); }
                set { DesignerUtils.WriteProperty(this.Component, "BorderStyle", value); }
            }

            public void AddPanel()
            {
                designer.OnAddPanel(this, EventArgs.Empty);
            }

            public void RemovePanel()
            {
                designer.OnRemovePanel(this, EventArgs.Empty);
            }

            public void EditPanels()
            {
                designer.OnEditPanels(this, EventArgs.Empty);
            }
        }
    }
}
