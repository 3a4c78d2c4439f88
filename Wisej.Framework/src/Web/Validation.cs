/*
 * Extends every control with a ValidationRules property and keeps each control's rule array in a
 * dictionary that also serves as the lock for all rule lookups and event handling. Assigning rules
 * hooks the control's Validating, Validated, ControlCreated and Disposed events. Validating raises
 * this component's Validating event, then runs the enabled rules in order and routes the first
 * failure's message to an error provider or to the control, while Validated clears those messages.
 * Separately, DataSource, DataMember and ContainerControl feed SetupErrorManager, which resolves a
 * binding manager and pushes the IDataErrorInfo errors of its current item to ErrorProvider.
 */
namespace Wisej.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Linq;
    using Wisej.Base;
    using Wisej.Core;

    /// <summary>
    /// The Validation component validates controls using the validation rules assigned to each control
    /// and displays the error descriptions of the controls that fail the validation.
    /// </summary>
    [ApiCategory("Extenders")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Wisej.Web.Validation))]
    [ProvideProperty("ValidationRules", typeof(Control))]
    [SRDescription(nameof(Wisej.Base.SR.DescriptionValidation))]
    public class Validation : Component, IExtenderProvider
    {
        #region Constructor

        // state constants.
        private const int ERRORPROVIDER_INITIALIZING = 0x1;
        /// <summary>
        /// Set while SetupErrorManager runs, so a nested call made during that time returns at once
        /// and its values are dropped.
        /// </summary>
        private const int ERRORPROVIDER_INSETERRORMANAGER = 0x2;

        // state bits.
        internal BitState32 state;

        // covered controls and contexts.
        private Dictionary<Control, ValidationRule[]> validations;
        /// <summary>
        /// Binding manager for the current DataSource and DataMember whose events feed errors to
        /// ErrorProvider; null when the container, the data source or the binding context is
        /// missing.
        /// </summary>
        private BindingManagerBase listManager;

        /// <summary>
        /// Creates a new instance of the <see cref="Validation"/> class.
        /// </summary>
        public Validation()
        {
            // Holds only controls with a non-empty rule array, because SetValidationRules routes
            // null or empty arrays to ResetValidationRules; the instance is also the lock object
            // for every access.
            this.validations = new Dictionary<Control, ValidationRule[]>();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Validation"/> class.
        /// </summary>
        public Validation(IContainer container) : this()
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // Sites the component in the container so the container tracks it along with its other
            // components.
            container.Add(this);
        }
        #endregion

        #region Events

        /// <summary>
        /// Static keys into the component's Events list; add, remove and raise must use the same
        /// key instance to reach the same handler chain.
        /// </summary>
        private static readonly object EventValidating = new object();
        private static readonly object EventValidated = new object();

        /// <summary>
        /// Occurs when a control is being validated.
        /// </summary>
        public event ValidationEventHandler Validating
        {
            add => this.Events.AddHandler(EventValidating, value);
            remove => this.Events.RemoveHandler(EventValidating, value);
        }

        /// <summary>
        /// Occurs after a control has been validated.
        /// </summary>
        public event ValidationEventHandler Validated
        {
            add => this.Events.AddHandler(EventValidated, value);
            remove => this.Events.RemoveHandler(EventValidated, value);
        }

        /// <summary>
        /// Raises the <see cref="Validating"/> event.
        /// </summary>
        /// <param name="e"><see cref="ValidationEventArgs"/> that contains the event data.</param>
        public virtual void OnValidating(ValidationEventArgs e)
        {
            ((ValidationEventHandler)this.Events[EventValidating])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Validated"/> event.
        /// </summary>
        /// <param name="e"><see cref="ValidationEventArgs"/> that contains the event data.</param>
        public virtual void OnValidated(ValidationEventArgs e)
        {
            ((ValidationEventHandler)this.Events[EventValidated])?.Invoke(this, e);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the IErrorProvider object that displays the error message next to the validated control. 
        /// If null, the error messages is shown in the tooltip of the validated control.
        /// </summary>
        [DefaultValue(null)]
        public IErrorProvider ErrorProvider { get; set; }

        /// <summary>
        /// Gets or sets the container control that provides the binding context.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ErrorProviderContainerControlDescr))]
        public ContainerControl ContainerControl
        {
            get => _containerControl;
            set
            {
                if (_containerControl != value)
                {
                    // The old container is detached first, so its later binding context changes no
                    // longer rebuild this component's binding manager.
                    if (_containerControl != null)
                    {
                        _containerControl.BindingContextChanged -= new EventHandler(ContainerControl_BindingContextChanged);
                    }
                    _containerControl = value;
                    if (_containerControl != null)
                    {
                        _containerControl.BindingContextChanged += new EventHandler(ContainerControl_BindingContextChanged);
                    }
                    // Forced because the data source and member are unchanged; without force
                    // SetupErrorManager would compare equal and leave the old binding manager in
                    // place.
                    SetupErrorManager(this.DataSource, this.DataMember, true);
                }
            }
        }
        private ContainerControl _containerControl;

        /// <summary>
        /// Gets or sets the datamember to bind the validation to. If set, the validation messages will be showed on a field-by-field basis.
        /// </summary>
        [DefaultValue("")]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ErrorProviderDataMemberDescr))]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string DataMember
        {
            get => _dataMember;
            set
            {
                // Null is normalized to an empty string, so null and "" compare equal and both
                // match the empty DefaultValue.
                value = value ?? string.Empty;
                if (value != _dataMember)
                {
                    // The setter stores nothing itself; SetupErrorManager writes _dataMember, so
                    // the value is lost if that method is already running.
                    SetupErrorManager(_dataSource, value, false);
                }
            }
        }
        private string _dataMember = string.Empty;

        /// <summary>
        /// Gets or sets the datasource to bind the validation rules to.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatData))]
        [AttributeProvider(typeof(IListSource))]
        [SRDescription(nameof(SR.ErrorProviderDataSourceDescr))]
        public Object DataSource
        {
            get => _dataSource;
            set
            {
                // Resolves the binding manager early only when a container and member exist, so
                // that a member the source lacks is caught before binding.
                if (this.ContainerControl != null && value != null && !string.IsNullOrEmpty(_dataMember))
                {
                    try
                    {
                        listManager = this.ContainerControl.BindingContext[value, _dataMember];
                    }
                    catch (ArgumentException ex)
                    {
                        // not a member, bad DataMember: log and reset.
                        LogManager.Log(ex);
                        // For example, binding to a list with DataMember "Orders" that the list's
                        // items do not have is logged, and the source is then bound with an empty
                        // member instead.
                        _dataMember = "";
                    }
                }

                SetupErrorManager(value, _dataMember, false);
            }
        }
        private object _dataSource;

        /// <summary>
        /// Gets or sets an object that contains data to associate with the control.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatData))]
        [Localizable(false)]
        [SRDescription(nameof(SR.ControlTagDescr))]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get => _tag;
            set => _tag = value;
        }
        private object _tag;
        #endregion

        #region ValidationRules

        /// <summary>
        /// Gets the validation rules for the specified control.
        /// </summary>
        [DisplayName("ValidationRules")]
        [SRDescription(nameof(Wisej.Base.SR.ValidationRulesDesc))]
        [Editor("Wisej.Design.ValidationRulesEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public ValidationRule[] GetValidationRules(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            lock (validations)
            {
                // TryGetValue leaves rules null for a control without assigned rules, so callers
                // get null rather than an exception or an empty array.
                validations.TryGetValue(control, out ValidationRule[] rules);
                return rules;
            }
        }

        /// <summary>
        /// Returns true if the control has assigned rules.
        /// </summary>
        private bool ShouldSerializeValidationRules(Control control)
        {
            // The designer serializes the property only for controls holding at least one rule; a
            // null result counts as zero.
            return (this.GetValidationRules(control)?.Length ?? 0) > 0;
        }

        /// <summary>
        /// Sets the validation rules for the specified control.
        /// </summary>
        public void SetValidationRules(Control control, ValidationRule[] rules)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            // An empty array is treated as removal, which keeps empty arrays out of the dictionary
            // and unwires the control.
            if (rules == null || rules.Length == 0)
            {
                this.ResetValidationRules(control);
                return;
            }

            lock (validations)
            {
                // Handlers are attached only the first time a control gets rules; WireControl also
                // removes before adding, so a repeat would still leave one subscription each.
                if (!validations.ContainsKey(control))
                {
                    WireControl(control);
                }

                validations[control] = rules;
                // Clears any message left on the control, on the component's provider and on each
                // provider of the newly assigned rules.
                ClearErrors(control, rules);
            }
        }

        /// <summary>
        /// Removes the validation rules for the specified control.
        /// </summary>
        public void ResetValidationRules(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            lock (validations)
            {
                // Messages are cleared with the rules just removed, since those rules name the
                // providers that may still show an error.
                if (validations.TryGetValue(control, out ValidationRule[] rules))
                {
                    validations.Remove(control);
                    ClearErrors(control, rules);
                }

                // Runs even when no rules were stored; removing handlers that were never added has
                // no effect.
                UnwireControl(control);
            }
        }

        /// <summary>
        /// Clears all the validation rules.
        /// </summary>
        public void Clear()
        {

            lock (validations)
            {
                // Unwires every tracked control before the dictionary is emptied; unlike
                // ResetValidationRules, shown messages are left as they are.
                validations.ToList().ForEach(o =>
                {
                    UnwireControl(o.Key);
                });
                validations.Clear();
            }
        }

        /// <summary>
        /// IExtenderProvider implementation. Returns true if the extender can extend the specified control.
        /// </summary>
        public virtual bool CanExtend(Object extendee)
        {
            // Any Control, and nothing else, receives the ValidationRules property in the
            // designer.
            return extendee is Control;
        }

        /// <summary>
        /// Wires the validation events of the specified control.
        /// </summary>
        private void WireControl(Control control)
        {
            if (control != null)
            {
                // Removing before adding guarantees each handler is attached at most once even if
                // the control is wired twice.
                control.Disposed -= Control_Disposed;
                control.Validated -= Control_Validated;
                control.Validating -= Control_Validating;
                control.ControlCreated -= Control_ControlCreated;

                control.Disposed += Control_Disposed;
                control.Validated += Control_Validated;
                control.Validating += Control_Validating;
                control.ControlCreated += Control_ControlCreated;
            }
        }

        /// <summary>
        /// Unwires the validation events of the specified control.
        /// </summary>
        private void UnwireControl(Control control)
        {
            if (control != null)
            {
                control.Disposed -= Control_Disposed;
                control.Validated -= Control_Validated;
                control.Validating -= Control_Validating;
                control.ControlCreated -= Control_ControlCreated;
            }
        }

        /// <summary>
        /// Clears the errors on the specified control.
        /// </summary>
        private void ClearErrors(Control control, ValidationRule[] rules)
        {
            // A message can appear in three places (the control itself, the component's provider
            // and each rule's provider) and all three are reset.
            if (control is IValidation validation)
            {
                validation.InvalidMessage = "";
            }

            if (this.ErrorProvider != null)
            {
                this.ErrorProvider.SetError(control, null);
            }

            foreach(var rule in rules)
            {
                if(rule.ErrorProvider != null)
                {
                    rule.ErrorProvider.SetError(control, null);
                }
            }
        }
        #endregion

        #region Events Validation

        private void Control_Disposed(object sender, EventArgs e)
        {
            // Dropping the rules on dispose unwires the control and removes it from the
            // dictionary, so the disposed control is no longer kept.
            this.ResetValidationRules((Control)sender);
        }

        private void Control_ControlCreated(object sender, EventArgs e)
        {
            var control = (Control)sender;
            lock (validations)
            {
                if (validations.TryGetValue(control, out ValidationRule[] rules))
                {
                    // Every rule is notified, including disabled ones, since the Enabled check is
                    // applied only during validation.
                    foreach (var rule in rules)
                    {
                        rule.OnControlCreated(control);
                    }
                }
            }
        }

        /// <summary>
        /// Runs for controls with rules only, and sets message only when it must be shown by the
        /// component's provider or the control itself; a rule with its own provider shows its
        /// message there and leaves message empty.
        /// </summary>
        private void Control_Validating(object sender, CancelEventArgs e)
        {
            string message = "";
            var control = (Control)sender;

            lock (validations)
            {
                // check if this is a tracked control.
                if (validations.TryGetValue(control, out ValidationRule[] rules))
                {
                    var validationEventArgs = new ValidationEventArgs(control, rules);
                    OnValidating(validationEventArgs);
                    // A handler that cancels takes over: no rules run, and its InvalidMessage,
                    // possibly empty, decides whether anything is shown.
                    if (validationEventArgs.Cancel)
                    {
                        // give the user a say about this validation.
                        e.Cancel = true;
                        message = validationEventArgs.InvalidMessage;
                    }
                    else
                    {
                        foreach (var rule in rules)
                        {
                            // Rules run in array order and the first failing enabled rule stops
                            // the loop; for example, with a disabled rule followed by a failing
                            // one, the first is skipped and the second cancels with its own
                            // message.
                            if (rule.Enabled && !rule.OnValidating(control))
                            {
                                e.Cancel = true;
                                if (rule.ErrorProvider != null)
                                {
                                    rule.ErrorProvider.SetError(control, rule.InvalidMessage);
                                    break;
                                }
                                else
                                {
                                    message = rule.InvalidMessage;
                                    break;
                                }
                            }
                        }
                    }
                }

                // show tooltip.
                if (e.Cancel && !string.IsNullOrEmpty(message))
                {
                    // The component's provider takes precedence; without one, the message goes to
                    // the control's own InvalidMessage when the control supports it.
                    if (this.ErrorProvider != null)
                    {
                        this.ErrorProvider.SetError(control, message);
                    }
                    else
                    {
                        if (control is IValidation validation)
                        {
                            validation.InvalidMessage = message;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached only after the control validated without cancellation; it runs OnValidated for
        /// enabled rules, clears every message place and raises Validated last so handlers see the
        /// cleared state.
        /// </summary>
        private void Control_Validated(object sender, EventArgs e)
        {
            var control = (Control)sender;
            lock (validations)
            {
                if (validations.TryGetValue(control, out ValidationRule[] rules))
                {
                    foreach (var rule in rules)
                    {
                        if (rule.Enabled)
                        {
                            rule.OnValidated(control);
                            if (rule.ErrorProvider != null)
                            {
                                // Only enabled rules clear their provider here; a disabled rule's
                                // provider keeps whatever it showed.
                                rule.ErrorProvider.SetError(control, null);
                            }
                        }
                    }

                    // clear error if any.
                    if (this.ErrorProvider != null)
                    {
                        this.ErrorProvider.SetError(control, null);
                    }

                    if (control is IValidation validation)
                    {
                        validation.InvalidMessage = "";
                    }

                    var validationEventArgs = new ValidationEventArgs(control, rules);
                    OnValidated(validationEventArgs);
                }
            }
        }
        #endregion

        #region SetErrorManager

        /// <summary>
        /// Sets up the binding manager for the data source and data member.
        /// </summary>
        private void SetupErrorManager(object newDataSource, string newDataMember, bool force)
        {

            // The check and the flag make the method non-reentrant; the finally block below resets
            // the flag even when binding throws.
            if (state[Validation.ERRORPROVIDER_INSETERRORMANAGER])
                return;

            state[Validation.ERRORPROVIDER_INSETERRORMANAGER] = true;

            try
            {
                // Force covers a changed container or binding context, where source and member
                // compare equal but the binding manager must be resolved again.
                if (force || this.DataSource != newDataSource || this.DataMember != newDataMember)
                {
                    _dataSource = newDataSource;
                    _dataMember = newDataMember;

                    // While the initializing bit is set, only the fields are stored and no binding
                    // manager is resolved or wired.
                    if (!state[Validation.ERRORPROVIDER_INITIALIZING])
                    {

                        // The current manager's handlers are removed before it is replaced, so the
                        // old manager no longer pushes errors.
                        UnwireEvents(listManager);

                        if (this.ContainerControl == null || newDataSource == null || this.ContainerControl.BindingContext == null)
                        {
                            listManager = null;
                        }
                        else
                        {
                        // Unlike the DataSource setter, an ArgumentException from this lookup for
                        // an unknown member is not caught here.
                        listManager = this.ContainerControl.BindingContext[newDataSource, newDataMember];
                        WireEvents(listManager);
                        }

                        if (listManager != null)
                        {
                        // Pushes the current item's errors immediately instead of waiting for the
                        // first change event from the manager.
                        UpdateBinding();
                        }
                    }
                }
            }
            finally
            {
                state[Validation.ERRORPROVIDER_INSETERRORMANAGER] = false;
            }
        }

        /// <summary>
        /// Manually update the error and tooltip properties.
        /// </summary>
        public void UpdateBinding()
        {
            // Reuses the CurrentChanged handler, which does nothing when there is no manager, no
            // current item with error info, or no ErrorProvider.
            this.ErrorManager_CurrentChanged(listManager, EventArgs.Empty);
        }

        /// <summary>
        /// Binds the Validation to a dataSource to send errors to.
        /// </summary>
        public void BindToDataAndErrors(Object dataSource, string dataMember)
        {
            // Sets source and member in one call, skipping the DataSource setter's early lookup;
            // equal values make it a no-op because force is false.
            this.SetupErrorManager(dataSource, dataMember, false);
        }

        private void ContainerControl_BindingContextChanged(object sender, System.EventArgs e)
        {
            // A new binding context yields different binding managers for the same source, so the
            // rebuild is forced.
            this.SetupErrorManager(this.DataSource, this.DataMember, true);
        }

        /// <summary>
        /// Handles the error manager's CurrentChanged event.
        /// </summary>
        private void ErrorManager_CurrentChanged(object sender, EventArgs empty)
        {
            // An empty list has no current item to read errors from, so existing errors are left
            // untouched.
            if (listManager == null || listManager.Count == 0)
            {
                return;
            }

            object current = listManager.Current;
            if (!(current is IDataErrorInfo))
            {
                return;
            }

            if (this.ErrorProvider == null)
            {
                return;
            }

            BindingsCollection bindings = listManager.Bindings;
            int size = bindings.Count;

            // Collects one error text per control, because several bindings can target the same
            // control.
            Dictionary<Control, string> hashTable = new Dictionary<Control, string>();

            for (int i = 0; i < size; i++)
            {
                Binding binding = bindings[i];

                if (binding != null)
                {
                    string error = "";
                    Control control = binding.Control;

                    if (hashTable.ContainsKey(control))
                    {
                        error = hashTable[control];
                    }
                    // The IDataErrorInfo indexer is queried with each binding's field name; a null
                    // answer becomes an empty string.
                    string newError = ((IDataErrorInfo)current)[binding.BindingMemberInfo.BindingField] ?? "";

                    // For a control with two bindings whose errors are "Required" and "Too long"
                    // the result is "Required\r\nToo long"; if the first is empty only the second
                    // is kept, while "A" followed by an empty error gives "A\r\n".
                    if (string.IsNullOrEmpty(error))
                    {
                        error = newError;
                    }
                    else
                    {
                        error = error + "\r\n" + newError;
                    }

                    hashTable[control] = error;
                }
            }

            // Every bound control is set, including those with empty text, so errors that no
            // longer apply are cleared.
            foreach (var de in hashTable)
            {
                this.ErrorProvider.SetError(de.Key, de.Value);
            }
        }

        /// <summary>
        /// Handles the error manager's ItemChanged event.
        /// </summary>
        private void ErrorManager_ItemChanged(object sender, ItemChangedEventArgs e)
        {
            // Recomputes unless the change is a whole-list reset on an empty list, for example
            // after clearing the list, where no current item exists.
            if (e.Index != -1 || listManager.Count != 0)
            {
                ErrorManager_CurrentChanged(sender, e);
            }
            else
            {
                if (this.ErrorProvider == null)
                {
                    return;
                }

                BindingsCollection bindings = listManager.Bindings;
                for (int i = 0, size = bindings.Count; i < size; i++)
                {
                    Control control = bindings[i].Control;

                    if (control != null)
                    {
                        // With no current item, each bound control's error is cleared instead of
                        // recomputed.
                        this.ErrorProvider.SetError(control, "");
                    }
                }
            }
        }

        /// <summary>
        /// Handles the error manager's BindingComplete event.
        /// </summary>
        private void ErrorManager_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            if (this.ErrorProvider == null)
            {
                return;
            }

            // Shows the error text of a single binding operation on its control; a null ErrorText
            // becomes empty, which clears the previous error.
            Binding binding = e.Binding;
            Control control = (binding != null) ? binding.Control : null;

            if (binding != null && control != null)
                this.ErrorProvider.SetError(control, (e.ErrorText != null) ? e.ErrorText : string.Empty);
        }

        /// <summary>
        /// Handles the error manager's BindingsChanged event.
        /// </summary>
        private void ErrorManager_BindingsChanged(object sender, CollectionChangeEventArgs e)
        {
            // Bindings added to or removed from the manager change which controls show errors, so
            // all errors are recomputed.
            ErrorManager_CurrentChanged(listManager, e);
        }

        /// <summary>
        /// Wires the events of the binding manager.
        /// </summary>
        private void WireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                listManager.CurrentChanged += new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete += new BindingCompleteEventHandler(ErrorManager_BindingComplete);
                // ItemChanged and Bindings.CollectionChanged are handled only for a
                // CurrencyManager; other managers get just CurrentChanged and BindingComplete.
                if (listManager is CurrencyManager currencyManager)
                {
                    currencyManager.ItemChanged += new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    currencyManager.Bindings.CollectionChanged += new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }
            }
        }

        /// <summary>
        /// Unwires the events of the binding manager.
        /// </summary>
        private void UnwireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                // A new delegate instance still removes the earlier subscription, because
                // delegates compare equal by target and method.
                listManager.CurrentChanged -= new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete -= new BindingCompleteEventHandler(ErrorManager_BindingComplete);
                if (listManager is CurrencyManager currencyManager)
                {
                    currencyManager.ItemChanged -= new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    currencyManager.Bindings.CollectionChanged -= new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }
            }
        }

        #endregion

    }
}
