namespace Wisej.Web
{
    using System;
    using Wisej.Base;
    using Wisej.Core;
    using System.Drawing;
    using System.ComponentModel;


    /// <summary>
    /// Menu bar for a form. Colors, font, RTL and overflow changes call Update, which also
    /// refreshes the owning form; Enabled is pushed down to every top-level item instead.
    /// </summary>
    [
    ApiCategory("Menus"),
    ToolboxBitmap(typeof(System.Windows.Forms.Control), "MainMenu.bmp"),
    ToolboxItem(true),
    ToolboxItemFilter("Wisej.Web.MainMenu"),
    TypeConverter(typeof(Wisej.Web.MainMenuConverter)),
    Designer("Wisej.Design.MenuDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")
    ]
    public class MainMenu : Menu
    {
        /// <summary>
        /// Bit flags stored in the inherited menuState; each must be a distinct bit so the combined
        /// index in the constructor sets several at once.
        /// </summary>
        private const uint StateVisible = 0x0002;
        private const uint StateEnabled = 0x0008;
        private const uint StateAutoOverflow = 0x0100;
        private const uint StateCausesValidation = 0x1000;

        private Color _foreColor;
        private Color _backColor;
        private Font _font;
        private RightToLeft _rightToLeft = RightToLeft.Inherit;

        public MainMenu()
            : base(null)
        {
            // Sets Visible, Enabled and AutoOverflow together by OR-ing their bits, so a new menu
            // starts shown, enabled and overflowing, matching the DefaultValue(true) attributes.
            this.menuState[StateVisible | StateEnabled | StateAutoOverflow] = true;
        }

        public MainMenu(IContainer container)
            : this()
        {
            if (container == null)
            {
                // Reject null before Add so the menu is never left half-registered.
                throw new ArgumentNullException("container");
            }

            // Adding to the container ties the menu's disposal to the container's.
            container.Add(this);
            // Already set by this(); repeated here and kept harmless because the value is the
            // same.
            this.menuState[StateAutoOverflow] = true;
        }

        /// <summary>
        /// This path does not run the parameterless constructor, so Visible, Enabled and
        /// AutoOverflow are set here; Enabled goes through the property so items already added
        /// are enabled too.
        /// </summary>
        public MainMenu(MenuItem[] items)
            : base(items)
        {
            this.menuState[StateVisible | StateAutoOverflow] = true;
            this.Enabled = true;
        }

        #region Events

        /// <devdoc>
        ///    <para>Occurs when the <see cref='MainMenu.ForeColor'/> property value changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("MainMenuOnForeColorChangedDescr")
        ]
        public new event EventHandler ForeColorChanged
        {
            // Handlers are kept in the shared Events list under a string key; the On* raisers must
            // use the same key text.
            add { AddHandler("ForeColorChanged", value); }
            remove { RemoveHandler("ForeColorChanged", value); }
        }

        /// <devdoc>
        ///    <para>Occurs when the <see cref='MainMenu.BackColor'/> property value changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("MainMenuOnBackColorChangedDescr")
        ]
        public new event EventHandler BackColorChanged
        {
            add { AddHandler("BackColorChanged", value); }
            remove { RemoveHandler("BackColorChanged", value); }
        }

        /// <devdoc>
        ///    <para>Occurs when the <see cref='MainMenu.Font'/> property value changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("MainMenuOnFontChangedDescr")
        ]
        public new event EventHandler FontChanged
        {
            add { AddHandler("FontChanged", value); }
            remove { RemoveHandler("FontChanged", value); }
        }

        /// <devdoc>
        ///    <para>Occurs when the <see cref='MainMenu.Visible'/> property value changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("MainMenuOnVisibleChangedDescr")
        ]
        public event EventHandler VisibleChanged
        {
            add { AddHandler("VisibleChanged", value); }
            remove { RemoveHandler("VisibleChanged", value); }
        }

        /// <devdoc>
        ///    <para>Occurs when the <see cref='MainMenu.CausesValidation'/> property
        ///       value changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("ControlOnCausesValidationChangedDescr")
        ]
        public event EventHandler CausesValidationChanged
        {
            add { AddHandler("CausesValidationChanged", value); }
            remove { RemoveHandler("CausesValidationChanged", value); }
        }

        /// <devdoc>
        ///    <para>Occurs when the Enabled property changes.</para>
        /// </devdoc>
        [
        SRCategory("CatPropertyChanged"),
        SRDescription("ControlOnEnabledChangedDescr")
        ]
        public event EventHandler EnabledChanged
        {
            add { AddHandler("EnabledChanged", value); }
            remove { RemoveHandler("EnabledChanged", value); }
        }

        /// <devdoc>
        ///    <para>Raises the <see cref='MainMenu.VisibleChanged'/> event.</para>
        /// </devdoc>
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            ((EventHandler)this.Events["VisibleChanged"])?.Invoke(this, e);
        }

        /// <devdoc>
        ///    <para>Raises the <see cref='MainMenu.ForeColorChanged'/> event.</para>
        /// </devdoc>
        protected virtual void OnForeColorChanged(EventArgs e)
        {
            ((EventHandler)this.Events["ForeColorChanged"])?.Invoke(this, e);
        }

        /// <devdoc>
        ///    <para>Raises the <see cref='MainMenu.BackColorChanged'/> event.</para>
        /// </devdoc>
        protected virtual void OnBackColorChanged(EventArgs e)
        {
            ((EventHandler)this.Events["BackColorChanged"])?.Invoke(this, e);
        }

        /// <devdoc>
        ///    <para>Raises the <see cref='MainMenu.FontChanged'/> event.</para>
        /// </devdoc>
        protected virtual void OnFontChanged(EventArgs e)
        {
            ((EventHandler)this.Events["FontChanged"])?.Invoke(this, e);
        }

        /// <devdoc>
        ///    <para>Raises the <see cref='MainMenu.CausesValidationChanged'/> event.</para>
        /// </devdoc>
        [
        EditorBrowsable(EditorBrowsableState.Advanced),
        ]
        protected virtual void OnCausesValidationChanged(EventArgs e)
        {
            ((EventHandler)this.Events["CausesValidationChanged"])?.Invoke(this, e);
        }

        /// <summary>
        ///    <para>Raises the <see cref='MainMenu.EnabledChanged'/> event.</para>
        /// </summary>
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            ((EventHandler)this.Events["EnabledChanged"])?.Invoke(this, e);
        }

        /// <summary>
        ///    <para>Raises the <see cref='Menu.MenuItemAdded'/> event.</para>
        /// </summary>
        protected override void OnMenuItemAdded(MenuItemEventArgs e)
        {
            // a new item keeps its own Enabled-ness, but a disabled menu disables it.
            //
            if (!this.Enabled)
                e.MenuItem.Enabled = false;

            // Enabled is settled before the base raises the event, so handlers already see the item
            // in its final state.
            base.OnMenuItemAdded(e);
        }

        #endregion

        /// <summary>
        ///    <para>
        ///       Gets or sets the foreground color of the
        ///       control.
        ///    </para>
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("MainMenuForeColorDescr")
        ]
        public new virtual Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                // The change guard keeps repeated assignments from raising ForeColorChanged and
                // refreshing the form each time.
                if (_foreColor != value)
                {
                    _foreColor = value;
                    OnForeColorChanged(EventArgs.Empty);
                    // Update also refreshes the owning form, so the browser gets the new color.
                    this.Update();
                }
            }
        }

        private void ResetForeColor()
        {
            ForeColor = Color.Empty;
        }

        /// <summary>
        /// Color.Empty means "not set"; only a set color is written by the designer.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            return !_foreColor.IsEmpty;
        }

        /// <summary>
        ///    <para>
        ///       Gets or sets the background color of the
        ///       control.
        ///    </para>
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("MainMenuBackColorDescr")
        ]
        public new virtual Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    OnBackColorChanged(EventArgs.Empty);
                    this.Update();
                }
            }
        }

        private void ResetBackColor()
        {
            BackColor = Color.Empty;
        }

        private bool ShouldSerializeBackColor()
        {
            return !_backColor.IsEmpty;
        }

        /// <summary>
        ///    <para>Gets or sets
        ///       the font of the text displayed by the control.</para>
        /// </summary>
        [
        SRCategory("CatAppearance"),
        SRDescription("MainMenuFontDescr")
        ]
        public new virtual Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Reference comparison: assigning an equal but distinct Font instance still counts
                // as a change.
                if (_font != value)
                {
                    _font = value;
                    OnFontChanged(EventArgs.Empty);
                    this.Update();
                }
            }
        }

        private void ResetFont()
        {
            this.Font = null;
        }

        /// <summary>
        /// A null font means "not set" and is not serialized.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            return _font != null;
        }

        /// <devdoc>
        ///    <para>
        ///       Indicates whether the skipping validation is done (cancelling is not possible)
        ///       when navigation is needed
        ///       and this button is clicked.
        ///    </para>
        /// </devdoc>
        [
        DefaultValue(false),
        SRCategory("CatBehavior"),
        SRDescription("MainMenuCausesValidationDescr")
        ]
        public bool CausesValidation
        {
            get
            {
                return this.menuState[StateCausesValidation];
            }
            set
            {
                if (CausesValidation != value)
                {
                    this.menuState[StateCausesValidation] = value;
                    OnCausesValidationChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The owner is held through IBindableComponent.Owner; setting this property moves the menu
        /// and its MDI event hooks from one form to another.
        /// </summary>
        internal Form Form
        {
            get
            {
                return (Form)((IBindableComponent)this).Owner;
            }

            set
            {
                Form oldForm = this.Form;

                if (value != oldForm)
                {
                    if (oldForm != null)
                    {
                        // Clears the old form's menu before unhooking; this is expected to come
                        // back into this setter, where the value != oldForm check keeps it from
                        // looping.
                        oldForm.Menu = null;
                        if (oldForm != null)
                        {
                            // Unhook the old form so its MDI changes no longer rebuild this menu's
                            // window list.
                            oldForm.MdiChildActivate -= new EventHandler(MdiParent_MdiChildActivate);
                            oldForm.MdiChildAdded -= new ControlEventHandler(MdiParent_MdiChildAddedRemoved);
                            oldForm.MdiChildRemoved -= new ControlEventHandler(MdiParent_MdiChildAddedRemoved);
                        }
                    }

                    ((IBindableComponent)this).Owner = value;
                    if (value != null)
                    {
                        // Rebuild the child windows list right away, because the new form may
                        // already have children.
                        if (this.MdiListItem != null)
                        {
                            this.MdiListItem.PopulateMdiList();
                        }

                        value.MdiChildActivate += new EventHandler(MdiParent_MdiChildActivate);
                        value.MdiChildAdded += new ControlEventHandler(MdiParent_MdiChildAddedRemoved);
                        value.MdiChildRemoved += new ControlEventHandler(MdiParent_MdiChildAddedRemoved);
                    }
                }
            }
        }

        /// <summary>
        /// Activation only changes which child is current, so the list is updated rather than
        /// rebuilt.
        /// </summary>
        private void MdiParent_MdiChildActivate(object sender, EventArgs e)
        {
            if (this.MdiListItem != null)
            {
                this.MdiListItem.UpdateMdiList();
            }
        }

        /// <summary>
        /// Adding or removing a child changes the entries, so the whole list is rebuilt.
        /// </summary>
        private void MdiParent_MdiChildAddedRemoved(object sender, ControlEventArgs e)
        {
            if (this.MdiListItem != null)
            {
                this.MdiListItem.PopulateMdiList();
            }
        }

        /// <devdoc>
        ///    <para> Gets or sets a value indicating whether control's elements are aligned to support
        ///          locales using right-to-left fonts.</para>
        /// </devdoc>
        [
        Localizable(true),
        AmbientValue(RightToLeft.Inherit),
        SRCategory("CatAppearance"),
        SRDescription("MenuRightToLeftDescr")
        ]
        public virtual RightToLeft RightToLeft
        {
            // Resolution order: an explicit value first, then the owning form's value, otherwise
            // Inherit.
            get
            {
                if (RightToLeft.Inherit != _rightToLeft)
                {
                    return _rightToLeft;
                }

                if (Form != null)
                {
                    return Form.RightToLeft;
                }

                return RightToLeft.Inherit;
            }

            set
            {
                if (_rightToLeft != value)
                {
                    _rightToLeft = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// Only an explicit value is serialized; Inherit comes from the form.
        /// </summary>
        internal virtual bool ShouldSerializeRightToLeft()
        {
            return !(_rightToLeft == RightToLeft.Inherit);
        }

        private void ResetRightToLeft()
        {
            RightToLeft = RightToLeft.Inherit;
        }

        /// <devdoc>
        ///    <para>
        ///       Gets or sets a value indicating that the menu should respond
        ///       consistently to overflow state with all of its submenus.
        ///    </para>
        /// </devdoc>
        [
        DefaultValue(true),
        SRCategory("CatBehavior"),
        SRDescription("MainMenuAutoOverflowDescr")
        ]
        public bool AutoOverflow
        {
            get { return this.menuState[StateAutoOverflow]; }
            set
            {
                if (AutoOverflow != value)
                {
                    this.menuState[StateAutoOverflow] = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// False only when the owner is an MDI child and its parent's tab settings show child
        /// menus; in that case the menu is rendered as a context menu instead of a bar.
        /// </summary>
        internal override bool IsMenuBar
        {
            get
            {
                Form parent = Form;
                // Assumes an MDI child always has a non-null MdiParent with MdiTabProperties.
                return ((parent == null || !parent.IsMdiChild) || !parent.MdiParent.MdiTabProperties.ShowMdiChildMenu);
            }
        }

        #region Visible, Enabled

        /// <devdoc>
        ///    <para> Gets or sets a value indicating whether the control is
        ///       displayed.</para>
        /// </devdoc>
        [
        DefaultValue(true),
        SRCategory("CatBehavior"),
        SRDescription("MainMenuVisibleDescr")
        ]
        public bool Visible
        {
            get
            {
                return this.menuState[StateVisible];
            }

            set
            {
                // Leaving early when nothing changes skips both the event and the form refresh.
                if (Visible == value) return;
                this.menuState[StateVisible] = value;

                OnVisibleChanged(EventArgs.Empty);
                Update();
            }
        }

        /// <devdoc>
        ///    <para>
        ///       Gets or sets the value indicating
        ///       whether the control is enabled.
        ///    </para>
        /// </devdoc>
        [
        DefaultValue(true),
        SRCategory("CatBehavior"),
        SRDescription("MainMenuEnabledDescr")
        ]
        public bool Enabled
        {
            get
            {
                return this.menuState[StateEnabled];
            }
            set
            {
                // No Update call here, unlike the other properties; each item gets the new state
                // directly.
                if (Enabled != value)
                {
                    this.menuState[StateEnabled] = value;
                    MenuItemCollection items = MenuItems;
                    // Only top-level items are set; items added later are aligned by
                    // OnMenuItemAdded.
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].Enabled = value;
                    }

                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        /// <devdoc>
        ///    <para>
        ///       Sets the <see cref='MainMenu.Visible'/> property to
        ///       true.
        ///    </para>
        /// </devdoc>
        public void Show()
        {
            Visible = true;
        }

        /// <devdoc>
        ///    <para>
        ///       Sets the <see cref='MainMenu.Visible'/> property to
        ///       false.
        ///    </para>
        /// </devdoc>
        public void Hide()
        {
            Visible = false;
        }

        /// <devdoc>
        ///     Returns the form that owns this menu.
        /// </devdoc>
        public Form GetForm()
        {
            return this.Form;
        }

        /// <summary>
        ///    <para>Creates a copy of a
        ///       menu.</para>
        /// </summary>
        public virtual MainMenu CloneMenu()
        {
            // A new instance copies this menu's contents; it starts with no owning form.
            MainMenu newMenu = new MainMenu();
            newMenu.CloneMenu(this);
            return newMenu;
        }

        /// <devdoc>
        ///    <para>Refreshes the menu and the form that owns it.</para>
        /// </devdoc>
        public override void Update()
        {
            // Refresh the menu first, then the form that hosts it.
            base.Update();
            if (this.Form != null)
            {
                this.Form.Refresh();
            }
        }

        /// <devdoc>
        ///    <para>
        ///       Releases the resources used by the
        ///       <see cref='MainMenu'/> and detaches it from its form.
        ///    </para>
        /// </devdoc>
        protected override void Dispose(bool disposing)
        {
            // The base is disposed before the form is detached; Form still reads Owner afterward,
            // so that must stay readable.
            base.Dispose(disposing);
            if (disposing)
            {
                if (this.Form != null)
                {
                    // Detach from the form's Menu first; then setting Form to null unhooks the MDI
                    // events.
                    this.Form.Menu = null;
                }
                this.Form = null;
            }
        }

        /// <summary>
        /// Chooses the client class from IsMenuBar. The bar sends its full appearance; the
        /// context-menu form sends only its name and items.
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            // The cast to object makes the base call a normal static call instead of a dynamic
            // dispatch.
            base.OnWebRender((object)config);

            IWisejComponent wc = this;

            if (IsMenuBar)
            {
                config.className = "wisej.web.menu.MainMenu";
                config.name = this.Name;
                config.font = Font;
                config.textColor = this.ForeColor;
                config.backgroundColor = this.BackColor;
                config.overflowHandling = this.AutoOverflow;
                // Only an explicit Yes turns on RTL; an unresolved Inherit counts as
                // left-to-right.
                config.rtl = this.RightToLeft == RightToLeft.Yes;
                config.menuItems = this.MenuItems.Render();

                // Visibility is left out in the designer so a hidden menu can still be edited
                // there.
                if (!wc.DesignMode)
                {
                    // "excluded" removes the bar from layout entirely, rather than leaving blank
                    // space.
                    config.visibility = this.Visible ? "visible" : "excluded";
                }
            }
            else
            {
                config.className = "wisej.web.menu.ContextMenu";
                config.name = this.Name;
                config.menuItems = this.MenuItems.Render();
            }
        }
    }
}
