using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using Wisej.Base;

namespace Wisej.Web {
    /// <summary>
    ///  Watches and displays error descriptions for individual fields in a document
    ///  and if the data source implements the <see cref='System.ComponentModel.IDataErrorInfo'/> interface, shows an error icon next to all controls with an error listed in the
    ///  this object's <see cref='System.ComponentModel.IDataErrorInfo.Error'/> property.
    /// </summary>
    [
    ToolboxItem(true),
    ToolboxBitmap(typeof(System.Windows.Forms.ErrorProvider)),
    ComplexBindingProperties("DataSource", "DataMember"),
    ProvideProperty("Error", typeof(Control)),
    ProvideProperty("IconAlignment", typeof(Control)),
    ProvideProperty("IconPadding", typeof(Control)),
    SRDescription(nameof(SR.DescriptionErrorProvider))
    ]
    public class ErrorProvider : Component, IExtenderProvider, ISupportInitialize {

        Dictionary<Control, Entry> errors;
        BindingManagerBase listManager;

        const int ERRORPROVIDER_INITIALIZING = 0x00000001;
        const int ERRORPROVIDER_INSETERRORMANAGER = 0x00000002;

        private int _blinkRate = 250;
        private ErrorBlinkStyle _blinkStyle;
        private ErrorAnimationType _blinkAnimation = ErrorAnimationType.Blink;
        private bool _rightToLeft = false;
        private object _tag = null;
        private bool _allowHtml = false;
        internal ImagePropertySettings _iconSettings = null;
        private ContainerControl _containerControl = null;
        private object _dataSource = null;
        string _dataMember = string.Empty;

        public ErrorProvider() {
            this.errors = new Dictionary<Control, Entry>();
        }

        public ErrorProvider(ContainerControl containerControl) : this() {
            if (containerControl == null) {
                // The exception reports the parameter name "parent", not "containerControl".
                throw new ArgumentNullException("parent");
            }

            _containerControl = containerControl;
            // The provider rebinds whenever the container's binding context changes. Dispose and
            // the ContainerControl setter detach this handler.
            _containerControl.BindingContextChanged += new EventHandler(this.ContainerControl_BindingContextChanged);
        }

        public ErrorProvider(IContainer container) : this() {

            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }

            // Being added to the container makes the container dispose this provider with it.
            container.Add(this);
        }

        [SRDescription(nameof(SR.ControlOnRightToLeftChangedDescr))]
        [SRCategory(nameof(SR.CatPropertyChanged))]
        public event EventHandler RightToLeftChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnRightToLeftChanged(EventArgs e) {
            if (RightToLeftChanged != null)
                RightToLeftChanged(this, e);
        }

        /// <summary>
        ///  Indicates the rate in milliseconds at which the icon should blink.
        /// </summary>
        [
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.ErrorProviderBlinkRateDescr)),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(250)
        ]
        public int BlinkRate {
            get {
                return _blinkRate;
            }

            set {
                // Zero is allowed and means no blinking; negatives throw.
                if (value < 0) {
                    throw new ArgumentOutOfRangeException(nameof(BlinkRate), value, SR.GetString("BlinkRateMustBeZeroOrMore"));
                }

                if (_blinkRate != value) {
                    _blinkRate = value;
                    // A rate of zero turns blinking off by switching the style to NeverBlink. A
                    // later nonzero rate does not restore the previous style.
                    if (_blinkRate == 0) {
                        BlinkStyle = ErrorBlinkStyle.NeverBlink;
                    }
                    this.Update();
                }
            }
        }

        /// <summary>
        ///  Indicates when the icon should blink.
        /// </summary>
        [
        SRCategory(nameof(SR.CatBehavior)),
        SRDescription(nameof(SR.ErrorProviderBlinkStyleDescr)),
        DefaultValue(ErrorBlinkStyle.BlinkIfDifferentError)
        ]
        public ErrorBlinkStyle BlinkStyle {
            get {
                return _blinkStyle;
            }

            set {
                if (_blinkStyle != value) {
                    _blinkStyle = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///  Indicates the animation type for the blinking effect.
        /// </summary>
        [
        SRCategory(nameof(SR.CatBehavior)),
        DefaultValue(ErrorAnimationType.Blink),
        SRDescription(nameof(SR.ErrorProviderBlinkAnimationDescr))
        ]
        public ErrorAnimationType BlinkAnimation {
            get {
                return _blinkAnimation;
            }

            set {
                if (_blinkAnimation != value) {
                    _blinkAnimation = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the control should be bound to text that flows from right to left, such as text that is used in locales that require right-to-left support.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        DefaultValue(false),
        Localizable(true),
        SRDescription(nameof(SR.ControlRightToLeftDescr))
        ]
        public virtual bool RightToLeft {
            get { return _rightToLeft; }
            set {
                if (_rightToLeft != value) {
                    _rightToLeft = value;
                    this.Update();
                    OnRightToLeftChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        ///  Gets or sets the string of tagged data that you associate with this ErrorProvider.
        /// </summary>
        [
        SRCategory(nameof(SR.CatData)),
        DefaultValue(null),
        TypeConverter(typeof(StringConverter)),
        SRDescription(nameof(SR.ControlTagDescr)),
        Localizable(false)
        ]
        public object Tag {
            get {
                return _tag;
            }
            set {
                _tag = value;
            }
        }

        /// <summary>
        /// Determines whether html tags are allowed and injected as is in the generated output.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        DefaultValue(false),
        SRDescription(nameof(SR.AllowHtmlDescr))]
        public bool AllowHtml {
            get {
                return _allowHtml;
            }
            set {
                if (_allowHtml != value) {
                    _allowHtml = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        ///  Indicates the Icon to display when an error is set.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconDescr)),
        PostbackProperty
        ]
        public System.Drawing.Image Icon {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.Image;
                }
                return null;
            }
            set {
                this.IconSettings.Image = value;
            }
        }

        /// <summary>
        /// Determines the source of the icon.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconSourceDescr)),
        RelatedImageSettingsAttribute(nameof(IconSettings)),
        Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
        public string IconSource {
            get {
                if (_iconSettings != null) {
                    return _iconSettings.ImageSource;
                }
                return null;
            }
            set {
                this.IconSettings.ImageSource = value;
            }
        }
        private bool ShouldSerializeIcon() {
            return ((_iconSettings != null) && _iconSettings.ShouldSerializeImage());
        }

        private void ResetIcon() {
            if (_iconSettings != null) {
                _iconSettings.ResetImage();
            }
        }

        private bool ShouldSerializeIconSource() {
            return ((_iconSettings != null) && _iconSettings.ShouldSerializeImageSource());
        }

        private void ResetIconSource() {
            if (_iconSettings != null) {
                _iconSettings.ResetImageSource();
            }
        }

        /// <summary>
        /// The settings object is created on first access. The Icon and IconSource setters
        /// therefore always create it, while the getters and serializers treat null as "no icon".
        /// </summary>
        internal virtual ImagePropertySettings IconSettings {
            get {
                if (_iconSettings == null) {
                    _iconSettings = new ImagePropertySettings(this);
                }
                return _iconSettings;
            }
        }

        /// <summary>
        ///  The container control associated with this ErrorProvider.
        /// </summary>
        [
        SRCategory(nameof(SR.CatData)),
        DefaultValue(null),
        SRDescription(nameof(SR.ErrorProviderContainerControlDescr))
        ]
        public ContainerControl ContainerControl {
            get {
                return _containerControl;
            }
            set {
                if (_containerControl != value) {
                    if (_containerControl != null) {
                        // Detach from the old container before switching so it no longer triggers
                        // rebinding here. SetupErrorManager is then forced to resolve against the
                        // new container's binding context.
                        _containerControl.BindingContextChanged -= new EventHandler(this.ContainerControl_BindingContextChanged);
                    }
                    _containerControl = value;
                    if (_containerControl != null) {
                        _containerControl.BindingContextChanged += new EventHandler(this.ContainerControl_BindingContextChanged);
                    }
                    SetupErrorManager(DataSource, DataMember, true);
                }
            }
        }

        /// <summary>
        ///  The name of the property in the dataSource that we are monitoring.
        /// </summary>
        [
        SRCategory(nameof(SR.CatData)),
        DefaultValue(""),
        SRDescription(nameof(SR.ErrorProviderDataMemberDescr)),
        Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))
        ]
        public string DataMember {
            get {
                return _dataMember;
            }
            set {
                // Null is stored as empty so comparisons and the serialized default stay "".
                if (value == null) {
                    value = string.Empty;
                }

                if (value != _dataMember) {
                    SetupErrorManager(_dataSource, value, false);
                }
            }
        }

        /// <summary>
        ///  The data source that we are monitoring.  This should point to a list.
        /// </summary>
        [
        SRCategory(nameof(SR.CatData)),
        DefaultValue(null),
        SRDescription(nameof(SR.ErrorProviderDataSourceDescr)),
        AttributeProvider(typeof(IListSource))
        ]
        public object DataSource {
            get {
                return _dataSource;
            }
            set {
                // Resolving the manager here only checks that the member exists on the new source.
                // On ArgumentException the member is reset to empty and the source is then bound
                // as a whole list. SetupErrorManager resolves the manager again.
                if (_containerControl != null && value != null && !string.IsNullOrEmpty(_dataMember)) {
                    try {
                        listManager = _containerControl.BindingContext[value, _dataMember];
                    }
                    catch (ArgumentException ex) {
                        Wisej.Core.LogManager.Log(ex);
                        _dataMember = "";
                    }
                }

                SetupErrorManager(value, _dataMember, false);
            }
        }

        /// <summary>
        ///  Sets the site of this component.  If our container control is null, we will try to get a reference
        ///  to a container control through this.
        /// </summary>
        public override ISite Site {
            /// <internalonly/>
            set {
                // At design time, default the container to the designer's root when it is a
                // ContainerControl so data binding can resolve without manual setup.
                base.Site = value;
                if (value != null) {
                    IDesignerHost host = (IDesignerHost)value.GetService(typeof(IDesignerHost));
                    if (host != null) {
                        IComponent rootComponent = host.RootComponent;
                        if (rootComponent is ContainerControl) {
                            this.ContainerControl = (ContainerControl)rootComponent;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Sets up the binding manager for the error provider.
        /// </summary>
        private void SetupErrorManager(object newDataSource, string newDataMember, bool force) {

            // Reentrancy guard: setting ContainerControl or DataSource from inside this method, or
            // a BindingContextChanged raised while rebinding, returns here instead of recursing.
            // The flag is cleared in the finally block, so an exception thrown by BindingContext
            // lookup does not leave the provider stuck.
            if (GetState(ERRORPROVIDER_INSETERRORMANAGER)) {
                return;
            }

            SetState(ERRORPROVIDER_INSETERRORMANAGER, true);

            try {

                // force is set by the container and binding-context paths because the same source
                // and member can resolve to a different BindingManagerBase once the context
                // changes; without it the old manager would stay wired.
                if (force || DataSource != newDataSource || DataMember != newDataMember) {

                    _dataSource = newDataSource;
                    _dataMember = newDataMember;

                    // Wire up new items if we're not intializing
                    //
                    if (!GetState(ERRORPROVIDER_INITIALIZING)) {

                        // Unwire the previous manager before replacing it, otherwise its events
                        // would keep calling into this provider and write stale errors.
                        UnwireEvents(listManager);

                        // Without a container, a source or a binding context there is nothing to
                        // resolve, so the manager is dropped and existing errors are left as they
                        // are.
                        if (ContainerControl == null || newDataSource == null || ContainerControl.BindingContext == null) {
                            listManager = null;
                        }
                        else {
                            listManager = ContainerControl.BindingContext[newDataSource, newDataMember];
                            WireEvents(listManager);
                        }
                        // fire the events to set the error state
                        if (listManager != null) {
                            UpdateBinding();
                        }
                    }

                }
            }
            finally {
                SetState(ERRORPROVIDER_INSETERRORMANAGER, false);
            }
        }

        /// <summary>
        ///  Returns true if any 'error' dot is visible.
        /// </summary>
        public bool HasErrors {
            // An entry with an empty error counts as no error, since SetError(control, "") keeps
            // the entry and only hides the icon.
            get {
                if (errors != null) {
                    foreach (var kvp in errors) {
                        if (!string.IsNullOrEmpty(kvp.Value.Error)) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        ///  <para>Clears all errors.</para>
        /// </summary>
        public void Clear() {
            // Handlers are detached from a copy of the entries before the dictionary is cleared.
            // The dictionary itself is the lock, so this can't interleave with rendering or with
            // disposal removing an entry.
            lock (errors) {
                // Clean up all of our controls.
                errors.ToList().ForEach(o => {
                    o.Key.Disposed -= Control_Disposed;
                    o.Key.ControlCreated -= Control_Created;
                });

                errors.Clear();
                Update();
            }
        }

        /// <summary>
        ///  Determines whether this object can extend the provided object.
        /// </summary>
        public virtual bool CanExtend(object extendee) {
            // Forms, tool bars and status bars get no Error, IconAlignment or IconPadding
            // properties in the designer.
            if (extendee is Control) {
                if (extendee is Form || extendee is ToolBar || extendee is StatusBar) {
                    return false;
                }
                else {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///  Cleans up the resources of this component.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Clear detaches every per-control handler before the container link is dropped.
                Clear();

                if (_containerControl != null) {
                    _containerControl.BindingContextChanged -= new EventHandler(this.ContainerControl_BindingContextChanged);
                }
                _containerControl = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///  <para>Gets the error description string for the specified control.</para>
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        Localizable(true),
        SRDescription(nameof(SR.ErrorProviderErrorDescr)),
        DisplayName("ErrorMessage"),
        DefaultValue("")
        ]
        public string GetError(Control control) {
            if (!HasErrorEntry(control)) {
                return String.Empty;
            }
            return GetErrorEntry(control).Error;
        }

        /// <summary>
        ///  <para>Gets the error icon alignment for the specified control.</para>
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconAlignmentDescr)),
        DisplayName("ErrorIconAlignment"),
        DefaultValue(ErrorIconAlignment.MiddleRight)
        ]
        public ErrorIconAlignment GetIconAlignment(Control control) {
            // Controls without an entry report MiddleRight, the same as a new Entry, so a default
            // value is not serialized.
            if (!HasErrorEntry(control)) {
                return ErrorIconAlignment.MiddleRight;
            }
            return GetErrorEntry(control).IconAlignment;
        }

        /// <summary>
        ///  <para>Gets the padding dimensions for the error icon for the specified control.</para>
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconPaddingDescr)),
        DisplayName("ErrorIconPadding"),
        DefaultValue(0)
        ]
        public int GetIconPadding(Control control) {
            if (!HasErrorEntry(control)) {
                return 0;
            }
            return GetErrorEntry(control).IconPadding;
        }

        /// <summary>
        ///  <para>Sets the description string of errors associated with the specified control.</para>
        /// </summary>
        public void SetError(Control control, string value) {
            GetErrorEntry(control).Error = value;
            this.Update();
        }

        /// <summary>
        ///  <para>Sets the alignment of the error icon as it relates to the control.</para>
        /// </summary>
        public void SetIconAlignment(Control control, ErrorIconAlignment value) {
            GetErrorEntry(control).IconAlignment = value;
            this.Update();
        }

        /// <summary>
        ///  <para>Sets the padding to add around the error icon for the control.</para>
        /// </summary>
        public void SetIconPadding(Control control, int value) {
            GetErrorEntry(control).IconPadding = value;
            this.Update();
        }

        private bool HasErrorEntry(Control control) {
            if (control == null) {
                throw new ArgumentNullException(nameof(control));
            }
            lock (errors) {
                return errors.ContainsKey(control); ;
            }
        }

        /// <summary>
        /// Reading through this method creates an entry, so the setters always add the control to
        /// the dictionary. The getters call HasErrorEntry first, so they never add one. Disposed is
        /// removed and then added again, so an entry never holds two handlers.
        /// </summary>
        private Entry GetErrorEntry(Control control) {
            if (control == null) {
                throw new ArgumentNullException(nameof(control));
            }

            lock (errors) {
                Entry info = null;
                if (!errors.TryGetValue(control, out info)) {
                    info = new Entry(control);
                    errors.Add(control, info);
                    control.Disposed -= Control_Disposed;
                    control.Disposed += Control_Disposed;
                }
                return info;
            }
        }

        /// <summary>
        /// Drop the entry of a disposed control so the dictionary does not keep it alive and the
        /// renderer never reads the Id of a disposed control.
        /// </summary>
        void Control_Disposed(object sender, EventArgs e) {
            var control = (Control)sender;
            control.Disposed -= Control_Disposed;
            control.ControlCreated -= Control_Created;
            lock (errors) {
                errors.Remove(control);
            }
        }

        /// <summary>
        /// Fires once per control, then unsubscribes. It refreshes the client now that the
        /// control's id is usable.
        /// </summary>
        void Control_Created(object sender, EventArgs e) {
            ((Control)sender).ControlCreated -= Control_Created;
            Update();
        }

        public void UpdateBinding() {
            this.ErrorManager_CurrentChanged(listManager, EventArgs.Empty);
        }

        public void BindToDataAndErrors(object dataSource, string dataMember) {
            SetupErrorManager(dataSource, dataMember, false);
        }

        private void ContainerControl_BindingContextChanged(object sender, EventArgs e) {
            SetupErrorManager(DataSource, DataMember, true);
        }

        /// <summary>
        ///  Event handling
        /// </summary>
        private void ErrorManager_CurrentChanged(object sender, EventArgs empty) {
            // An empty list has no Current item, so reading it is skipped.
            if (listManager == null || listManager.Count == 0) {
                return;
            }

            object data = listManager.Current;

            // Only items implementing IDataErrorInfo provide per-field errors; other items leave
            // the current icons untouched.
            if (!(data is IDataErrorInfo)) {
                return;
            }

            // update the errors.
            BindingsCollection bindings = listManager.Bindings;
            int count = bindings.Count;
            // Several bindings can target the same control, so their field errors are merged per
            // control before SetError is called once each. For example, fields A and B bound to
            // one text box with errors "x" and "y" give "x\r\ny".
            Dictionary<Control, string> errorCollection = new Dictionary<Control, string>();

            for (int i = 0; i < count; i++) {

                Binding binding = bindings[i];

                if (binding == null) {
                    continue; //will happen if a ICustomTypeDescriptor does not return a binding for a particular property.
                }

                string error = "";
                Control ctl = (Control)binding.Control;
                if (errorCollection.ContainsKey(ctl)) {
                    error = errorCollection[ctl];
                }
                string thisError = ((IDataErrorInfo)data)[binding.BindingMemberInfo.BindingField] ?? "";
                // An empty earlier error is replaced rather than joined, so no leading line break
                // appears. An empty later error still adds a trailing "\r\n".
                error = string.IsNullOrEmpty(error) ? thisError : error + "\r\n" + thisError;
                errorCollection[ctl] = error;
            }
            foreach (var kvp in errorCollection) {
                SetError(kvp.Key, kvp.Value);
            }
        }

        private void ErrorManager_ItemChanged(object sender, ItemChangedEventArgs e) {
            // Only a reset of a list that has become empty (index -1 and count 0) clears the
            // errors; any other item change rereads the current item.
            if (e.Index != -1 || listManager.Count != 0) {
                ErrorManager_CurrentChanged(sender, e);
                return;
            }

            // the list is empty...clear all bindings...
            BindingsCollection bindings = listManager.Bindings;
            int count = bindings.Count;
            for (int i = 0; i < count; i++) {
                // Casting a null Control gives null, which is skipped; a null binding would throw
                // here.
                Control ctl = (Control)bindings[i].Control; // could null ref if an ICustomTypeDescriptor doesn't return a binding for this instance.
                if (ctl != null) {
                    SetError(ctl, "");
                }
            }
        }

        private void ErrorManager_BindingComplete(object sender, BindingCompleteEventArgs e) {
            Binding binding = e.Binding;
            Control ctl = (Control)binding?.Control;
            if (binding != null && ctl != null) {
                // A null ErrorText is stored as empty, which hides the icon for that control.
                SetError(ctl, e.ErrorText is null ? string.Empty : e.ErrorText);
            }
        }

        private void ErrorManager_BindingsChanged(object sender, CollectionChangeEventArgs e) {
            ErrorManager_CurrentChanged(listManager, e);
        }

        private void WireEvents(BindingManagerBase listManager) {

            if (listManager != null) {
                listManager.CurrentChanged += new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete += new BindingCompleteEventHandler(ErrorManager_BindingComplete);

                if (listManager is CurrencyManager) {
                    CurrencyManager currency = (CurrencyManager)listManager;
                    currency.ItemChanged += new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    currency.Bindings.CollectionChanged += new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }
            }
        }

        private void UnwireEvents(BindingManagerBase listManager) {

            if (listManager != null) {
                listManager.CurrentChanged -= new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete -= new BindingCompleteEventHandler(ErrorManager_BindingComplete);

                if (listManager is CurrencyManager) {
                    CurrencyManager currency = (CurrencyManager)listManager;
                    currency.ItemChanged -= new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    currency.Bindings.CollectionChanged -= new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }
            }
        }

        void ISupportInitialize.BeginInit() {
        }

        void ISupportInitialize.EndInit() {
        }

        /// <summary>
        ///  Describes which icon to show for a particular binding.
        /// </summary>
        class Entry {
            public string Error = String.Empty;
            public ErrorIconAlignment IconAlignment = ErrorIconAlignment.MiddleRight;
            public int IconPadding = 0;
            public Control Control;

            public Entry(Control control) {
                this.Control = control;
            }

            /// <summary>
            /// Becomes one item of config.errors. The text is escaped unless AllowHtml is set, and
            /// the id matches the control on the client.
            /// </summary>
            internal object Render(bool allowHtml) {
                return new {
                    id = ((Wisej.Core.IWisejComponent)Control).Id,
                    padding = IconPadding,
                    align = IconAlignment,
                    text = TextUtils.EscapeText(Error, allowHtml)
                };
            }
        }

        protected override void OnWebRender(dynamic config) {

            base.OnWebRender((object)config);

            config.className = "wisej.web.extender.ErrorProvider";
            config.blinkRate = this.BlinkRate;
            config.blinkStyle = this.BlinkStyle;
            config.blinkAnimation = this.BlinkAnimation;
            // Sends the right-to-left setting to the client.
            config.rightToLeft = this.RightToLeft;

            if (_iconSettings != null) {
                config.icon = _iconSettings.GetSource("Icon");
            }

            // Only controls already created on the client can be referenced by id. The others get
            // a one-shot ControlCreated handler, which calls Update so they are sent on a later
            // render. Removing the handler before adding it keeps a single subscription across
            // repeated renders.
            lock (errors) {
                // serialize just the errors of created controls.
                if (errors.Count > 0) {
                    config.errors = (from o in errors
                                     where o.Key.Created
                                     select o.Value.Render(this.AllowHtml)).ToArray();
                    (from o in errors
                     where !o.Key.Created
                     select o)
                     .ToList()
                     .ForEach(o => {
                         o.Key.ControlCreated -= new EventHandler(Control_Created);
                         o.Key.ControlCreated += new EventHandler(Control_Created);
                     });

                }
            }
        }
    }

    /// <summary>
    ///  Represents a horizontal scroll bar.
    /// </summary>
    /// <remarks>
    /// <para> A scroll bar is a control that facilitates scrolling.
    /// This control provides a user interface (UI) to the range of values that the
    /// data type supports. Typically, the user can scroll through a range of values
    /// by clicking the scroll bar arrows, dragging the scroll box between the scroll
    /// bar arrows, or simply clicking within the scroll bar itself.</para>
    /// </remarks>
    [
    ToolboxItem(true),
    ToolboxBitmap(typeof(System.Windows.Forms.HScrollBar)),
    SRDescription(nameof(SR.DescriptionHScrollBar))
    ]
    public class HScrollBar : ScrollBar {

        /// <summary>
        /// Returns the default size: 80 pixels wide and the preferred height.
        /// </summary>
        protected override Size DefaultSize {

            get {
                // Only the height comes from the preferred size; the width is fixed at 80 pixels.
                var size = GetPreferredSizeCore(Size.Empty);
                return new Size(80, size.Height);
            }
        }

        internal protected override Orientation Orientation {
            get {
                return Wisej.Web.Orientation.Horizontal;
            }
        }
    }

    /// <summary>
    ///  Represents a vertical scroll bar.
    /// </summary>
    /// <remarks>
    /// <para> A scroll bar is a control that facilitates scrolling.
    /// This control provides a user interface (UI) to the range of values that the
    /// data type supports. Typically, the user can scroll through a range of values
    /// by clicking the scroll bar arrows, dragging the scroll box between the scroll
    /// bar arrows, or simply clicking within the scroll bar itself.</para>
    /// </remarks>
    [
    ToolboxItem(true),
    ToolboxBitmap(typeof(System.Windows.Forms.VScrollBar)),
    SRDescription(nameof(SR.DescriptionVScrollBar))
    ]
    public class VScrollBar : ScrollBar {

        /// <summary>
        /// Returns the default size: the preferred width and 80 pixels high.
        /// </summary>
        protected override Size DefaultSize {
            get {
                // Only the width comes from the preferred size; the height is fixed at 80 pixels.
                int width = GetPreferredSizeCore(Size.Empty).Width;
                return new Size(width, 80);
            }
        }

        internal protected override Orientation Orientation {
            get {
                return Wisej.Web.Orientation.Vertical;
            }
        }
    }
}
