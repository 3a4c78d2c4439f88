using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;

using Wisej.Base;
using Wisej.Core;
using Wisej.Web;

namespace Wisej.Web
{
	/// <summary>
	/// Provides a user interface for indicating that a control on a form has an error associated
	/// with it.
	/// </summary>
	[
		ToolboxItem(true),
		ToolboxBitmap(typeof(System.Windows.Forms.Control), "ErrorProvider.bmp"),
		ProvideProperty("Error", typeof(Control)),
		ProvideProperty("IconAlignment", typeof(Control)),
		ProvideProperty("IconPadding", typeof(Control)),
		ApiCategory("Extenders"),
		ComplexBindingProperties("DataSource", "DataMember"),
		SRDescription(nameof(SR.DescriptionErrorProvider))
	]
	public class ErrorProvider : Component, IExtenderProvider, ISupportInitialize, IErrorProvider
    {

        private const int ERRORPROVIDER_INITIALIZING = 0x00000001;
        private const int ERRORPROVIDER_INSETERRORMANAGER = 0x00000002;

        private Dictionary<Control, Entry> errors;
        private BindingManagerBase listManager;
        private int _blinkRate = 250;
        private ErrorBlinkStyle _blinkStyle = ErrorBlinkStyle.BlinkIfDifferentError;
        private ErrorAnimationType _blinkAnimation = ErrorAnimationType.Blink;
        private bool _rightToLeft = false;
        private object _tag;
        private bool _allowHtml;
        private ErrorIconAlignment _iconAlignment = ErrorIconAlignment.MiddleRight;
        private int _iconPadding = 0;
        internal ImagePropertySettings _iconSettings;
        private ScrollableControl _containerControl;
        private object _dataSource;
        private string _dataMember = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref='Wisej.Web.ErrorProvider'/> class.
		/// </summary>
		public ErrorProvider()
        {
            this.errors = new Dictionary<Control, Entry>();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref='Wisej.Web.ErrorProvider'/> class for a specified parent component.
		/// </summary>
		public ErrorProvider(ContainerControl containerControl) : this()
        {
            if (containerControl == null)
            {
                throw new ArgumentNullException(nameof(containerControl));
            }

            _containerControl = containerControl;
            this._containerControl.BindingContextChanged += new EventHandler(ParentContainer_BindingContextChanged);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref='Wisej.Web.ErrorProvider'/> class within a specified container.
		/// </summary>
		public ErrorProvider(IContainer container) : this()
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            container.Add(this);
        }

	#region int BlinkRate
		/// <summary>
		/// Determines the blink rate of the error icon.
		/// </summary>
		[
			DefaultValue(250),
			SRCategory(nameof(SR.CatBehavior)),
			SRDescription(nameof(SR.ErrorProviderBlinkRateDescr)),
			RefreshProperties(RefreshProperties.Repaint)
		]
		public int BlinkRate
		{
			get
			{
				return _blinkRate;
			}

			set
			{
				// Negative rates are rejected. Zero is allowed and turns blinking off.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(BlinkRate), value, SR.GetString(SR.BlinkRateMustBeZeroOrMore));
				}

				if (this._blinkRate != value)
				{
					this._blinkRate = value;
					// A rate of zero also switches the style to NeverBlink. Changing the rate back
					// later does not restore the previous style.
					if (this._blinkRate == 0)
					{
						this.BlinkStyle = ErrorBlinkStyle.NeverBlink;
					}
					Update();
				}
			}
		}
	#endregion

	#region ErrorBlinkStyle BlinkStyle
		/// <summary>
		/// Determines the blink style of the error icon.
		/// </summary>
		[
			DefaultValue(ErrorBlinkStyle.BlinkIfDifferentError),
			SRCategory(nameof(SR.CatBehavior)),
			SRDescription(nameof(SR.ErrorProviderBlinkStyleDescr))
		]
		public ErrorBlinkStyle BlinkStyle
		{
			get
			{
				return _blinkStyle;
			}

			set
			{
				if (this._blinkStyle != value)
				{
					this._blinkStyle = value;
					Update();
				}

			}
		}
	#endregion

	#region ErrorAnimationType BlinkAnimation
		[
			DefaultValue(ErrorAnimationType.Blink),
			SRCategory(nameof(SR.CatBehavior)),
			SRDescription(nameof(SR.ErrorProviderBlinkAnimationDescr))
		]
		public ErrorAnimationType BlinkAnimation
        {
            get
            {
                return _blinkAnimation;
            }

            set
            {

                if (this._blinkAnimation != value)
                {
                    this._blinkAnimation = value;
                    Update();
                }
            }
        }
    #endregion

	#region bool RightToLeft
		/// <summary>
		/// Gets or sets a value indicating whether control's elements are aligned to support locales using right-to-left fonts.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatAppearance)),
		Localizable(true),
		SRDescription(nameof(SR.ControlRightToLeftDescr))
		]
		public virtual bool RightToLeft
		{
			get
			{
				return this._rightToLeft;
			}
			set
			{
				if (_rightToLeft != value)
				{
					this._rightToLeft = value;
					Update();
					OnRightToLeftChanged(EventArgs.Empty);
				}
			}
		}
	#endregion
	#region event EventHandler RightToLeftChanged
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ControlOnRightToLeftChangedDescr))
		]
		public event EventHandler RightToLeftChanged;

		/// <summary>
		/// Raises the <see cref="RightToLeftChanged"/> event.
		/// </summary>
		protected virtual void OnRightToLeftChanged(EventArgs e)
		{
			if (RightToLeftChanged != null)
			{
				RightToLeftChanged(this, e);
			}
		}
	#endregion

	#region event ErrorProviderErrorChangedHandler ErrorChanged
		/// <summary>
		/// The event raised prior to displaying any error information.
		/// </summary>
		public event ErrorProviderErrorChangedHandler ErrorChanged;

		/// <summary>
		/// Raises the <see cref="ErrorChanged"/> event.
		/// </summary>
		protected virtual void OnErrorChanged(ErrorProviderErrorChangedEventArgs e)
		{
			ErrorChanged?.Invoke(this, e);
		}
	#endregion

	#region object Tag
		/// <summary>
		/// Gets or sets the object that contains data about the control.
		/// </summary>
		[
		DefaultValue(null),
		SRCategory(nameof(SR.CatData)),
		TypeConverter(typeof(StringConverter)),
		Localizable(false),
		SRDescription(nameof(SR.ControlTagDescr))
		]
		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}
	#endregion

	#region bool AllowHtml
		/// <summary>
		/// Gets or sets whether the error message can contain HTML tags.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.AllowHtmlDescr))
		]
		public bool AllowHtml
		{
			get
			{
				return this._allowHtml;
			}
			set
			{
				if (_allowHtml != value)
				{
					this._allowHtml = value;
					Update();
				}
			}
		}
		#endregion

		#region ErrorIconAlignment IconAlignment
		/// <summary>
		/// Gets or sets the alignment of the error icon in relation to its associated control.
		/// </summary>
		[
			DefaultValue(ErrorIconAlignment.MiddleRight),
			SRCategory(nameof(SR.CatAppearance)),
			SRDescription(nameof(SR.ErrorProviderIconAlignmentDescr))
		]
		public ErrorIconAlignment IconAlignment
		{
			get
			{
				return this._iconAlignment;
			}

			set
			{
				if (this._iconAlignment != value)
				{
					this._iconAlignment = value;
					Update();
				}
			}
		}
	#endregion

	#region int IconPadding
		/// <summary>
		/// Gets or sets the amount of space, in pixels, between the icon and parent control.
		/// </summary>
		[
			DefaultValue(0),
			SRCategory(nameof(SR.CatAppearance)),
			SRDescription(nameof(SR.ErrorProviderIconPaddingDescr))
		]
		public int IconPadding
		{
			get
			{
				return this._iconPadding;
			}

			set
			{
				if (this._iconPadding != value)
				{
					this._iconPadding = value;
					Update();
				}
			}
		}
	#endregion

	#region Image Icon
		/// <summary>
		/// Gets or sets an icon to paint when an error description string
		/// has been specified for a control.
		/// </summary>
		[
		PostbackProperty,
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ErrorProviderIconDescr))
		]
		public Image Icon
		{
			get
			{
				if (this._iconSettings != null)
					return this._iconSettings.Image;

				return null;
			}
			set
			{
				this.IconSettings.Image = value;
			}
		}
    #endregion

    #region string IconSource
        /// <summary>
        /// Sets the icon name, file or URL.
        /// </summary>
        [
        Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"), RelatedImageSettings("IconSettings"),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconSourceDescr))
        ]
        public string IconSource
        {
            get
            {
                if (this._iconSettings != null)
                    return this._iconSettings.ImageSource;

                return null;
            }
            set
            {
                this.IconSettings.ImageSource = value;
            }
        }

        private bool ShouldSerializeIcon()
        {
            return ((this._iconSettings != null) && this._iconSettings.ShouldSerializeImage());
        }

        private void ResetIcon()
        {
            if (this._iconSettings != null)
                this._iconSettings.ResetImage();
        }

        private bool ShouldSerializeIconSource()
        {
            return ((this._iconSettings != null) && this._iconSettings.ShouldSerializeImageSource());
        }

        private void ResetIconSource()
        {
            if (this._iconSettings != null)
                this._iconSettings.ResetImageSource();
        }
        #endregion

        #region ImagePropertySettings IconSettings

        /// <summary>
        /// Gets the ImagePropertySettings used to manage the JSON serializable properties of control's property.
        /// </summary>
        internal virtual ImagePropertySettings IconSettings
        {
            get
            {
                // The settings are created lazily. Reading Icon or IconSource before anything is
                // assigned returns null and allocates nothing.
                if (this._iconSettings == null)
                    this._iconSettings = new ImagePropertySettings(this);

                return this._iconSettings;
            }
        }
        #endregion

        #region ScrollableControl ContainerControl
        /// <summary>
        /// Gets or sets the container control this error provider is associated with.
        /// </summary>
        [
        DefaultValue(null),
        SRCategory(nameof(SR.CatData)),
        TypeConverter(typeof(ReferenceConverter)),
        SRDescription(nameof(SR.ErrorProviderContainerControlDescr))
        ]
        public ScrollableControl ContainerControl
        {

            get
            {
                return this._containerControl;
            }

            set
            {

                // A SplitContainer is rejected as the error container.
                if (value is SplitContainer)
                {
                    throw new ArgumentException(SR.GetString(SR.ErrorProviderContainerCannotBeSplitContainer));
                }

                // The handler is moved from the old container to the new one, and bound errors are
                // rebuilt against the new container's binding context.
                if (this._containerControl != value)
                {

                    if (this._containerControl != null)
                    {
                        this._containerControl.BindingContextChanged -= new EventHandler(ParentContainer_BindingContextChanged);
                    }

                    this._containerControl = value;

                    if (this._containerControl != null)
                    {
                        this._containerControl.BindingContextChanged += new EventHandler(ParentContainer_BindingContextChanged);
                    }

                    SetupErrorManager(this.DataSource, this.DataMember, true);
                    Update();
                }
            }
        }
        #endregion ScrollableControl ContainerControl

        #region string DataMember
        /// <summary>
        /// Gets or sets the source of the errors.
        /// </summary>
        [
        DefaultValue(""),
        SRCategory(nameof(SR.CatData)),
        Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        SRDescription(nameof(SR.ErrorProviderDataMemberDescr))
        ]
        public string DataMember
        {
            get
            {
                return _dataMember;
            }
            set
            {
                // Null is stored as an empty string so that comparisons against the default ""
                // hold.
                value = value ?? string.Empty;
                if (value != _dataMember)
                {
                    SetupErrorManager(_dataSource, value, false);
                }
            }
        }
        #endregion string DataMember

        #region object DataSource
        /// <summary>
        /// Gets or sets the source of the errors.
        /// </summary>
        [
        DefaultValue(null),
        SRCategory(nameof(SR.CatData)),
        AttributeProvider(typeof(IListSource)),
        SRDescription(nameof(SR.ErrorProviderDataSourceDescr))
        ]
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // When a data member is already set, the pair is checked against the container's
                // binding context first. If the context rejects it with ArgumentException, the
                // member is dropped to empty so that SetupErrorManager binds the source alone.
                if( _containerControl != null && value!=null && !string.IsNullOrEmpty(_dataMember))
                {
                    try
                    {
                        BindingManagerBase checkManager = _containerControl.BindingContext[value, _dataMember];
                    }
                    catch( ArgumentException ex)
                    {
                        LogManager.Log(ex);
                        _dataMember = "";
                    }

                }
                SetupErrorManager(value, _dataMember, false);
            }
        }
        #endregion object DataSource

        #region ISite Site
        /// <summary>
        /// Assigns the <see cref='Wisej.Web.ErrorProvider'/> to a parent - the toplevel
        /// form of the assigned serviceProvider.
        /// </summary>
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {

                base.Site = value;
                if (value != null)
                {
                    // If we're sited, then we can be hooked up as a GetDataErrors listener
                    // for this provider.
                    //
                    IDesignerHost host = (IDesignerHost)value.GetService(typeof(IDesignerHost));
                    if (host != null)
                    {
                        IComponent rootComponent = host.RootComponent;
                        if (rootComponent is ContainerControl)
                        {
                            this.ContainerControl = (ContainerControl)rootComponent;
                        }
                    }
                }
            }
        }
        #endregion ISite Site


        #region bool HasErrors
        /// <summary>
        /// Gets true when there are errors present.
        /// </summary>
        [
        Browsable(false)
        ]
        public bool HasErrors
        {
            get
            {
                if (this.errors != null)
                {
                    foreach (KeyValuePair<Control, Entry> de in this.errors)
                    {
                        // A control whose entry holds an empty message does not count as an error.
                        if (!string.IsNullOrEmpty(de.Value.Error))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion HasErrors

        /// <summary>
        /// Clears the <see cref='Wisej.Web.ErrorProvider'/> of all error descriptions.
        /// </summary>
        public void Clear()
        {
            // Handlers are removed from every control before the entries are dropped. A later
            // dispose or create of a control then no longer calls back into this provider.
            if (this.errors != null)
                lock (this.errors)
                {
                    // unwire any disposed events...
                    this.errors
                        .ToList()
                        .ForEach(o =>
                        {
                            o.Key.Disposed -= Control_Disposed;
                            o.Key.ControlCreated -= Control_Created;
                        });

                    // clears the errors entries.
                    this.errors.Clear();

                    Update();
                }
        }

        /// <summary>
        /// Returns a value indicating whether the specified control can be get errors.
        /// </summary>
        public virtual bool CanExtend(object extendee)
        {
            // Forms, toolbars and status bars are excluded. Every other Control can be given an
            // error.
            if (extendee is Control)
            {
                // we don't support anything but regular controls right now...
                if ((extendee is Form) ||
                    (extendee is ToolBar) ||
                    (extendee is StatusBar))
                    return false;
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref='Wisej.Web.ErrorProvider'/>
        /// and its child controls and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clear unwires the per-control handlers. The container's BindingContextChanged is
            // unhooked as well, so the container does not keep this provider alive.
            if (disposing)
            {
                Clear();
                // unhook the binding context
                if (_containerControl != null)
                {
                    this._containerControl.BindingContextChanged -= new EventHandler(ParentContainer_BindingContextChanged);
                }
                _containerControl = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the description of the error for a specified control.
        /// </summary>
        [
        DefaultValue(""),
        SRCategory(nameof(SR.CatAppearance)),
        DisplayName("ErrorMessage"),
        Localizable(true),
        SRDescription(nameof(SR.ErrorProviderErrorDescr))
        ]
        public virtual string GetError(Control control)
        {
            // Asking about a control without an entry returns defaults and does not create an
            // entry. The setters do create one.
            if (!HasErrorEntry(control))
            {
                return string.Empty;
            }
            return GetErrorEntry(control).Error;
        }

        /// <summary>
        /// Gets the alignment of the error icon for a specified control.
        /// </summary>		
        [
        DefaultValue(ErrorIconAlignment.MiddleRight),
        DisplayName("ErrorIconAlignment"),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconAlignmentDescr))
        ]
        public virtual ErrorIconAlignment GetIconAlignment(Control control)
        {
            if (!HasErrorEntry(control))
            {
                return ErrorIconAlignment.MiddleRight;
            }

            // A null alignment on the entry means not set, and falls back to MiddleRight. Reset
            // stores null rather than MiddleRight so that nothing is serialized.
            return GetErrorEntry(control).IconAlignment ?? ErrorIconAlignment.MiddleRight;
        }

        private bool ShouldSerializeIconAlignment(Control control)
        {
            return (this.HasErrorEntry(control) && this.GetErrorEntry(control).IconAlignment.HasValue && this.GetErrorEntry(control).IconAlignment.Value != ErrorIconAlignment.MiddleRight);
        }

        private void ResetIconAlignment(Control control)
        {
            if (this.HasErrorEntry(control))
            {
                this.GetErrorEntry(control).IconAlignment = null;
            }
        }

        /// <summary>
        /// Gets the amount of space, adjusted for DPI scaling, between the specified control's
        /// error icon and its bounding rectangle.
        /// </summary>		
        [
        DefaultValue(0),
        DisplayName("ErrorIconPadding"),
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ErrorProviderIconPaddingDescr))
        ]
        public virtual int GetIconPadding(Control control)
        {
            if (!HasErrorEntry(control))
            {
                return 0;
            }

            return GetErrorEntry(control).IconPadding ?? 0;
        }

        private bool ShouldSerializeIconPadding(Control control)
        {
            // A padding stored as 0 is treated as the default and is not serialized.
            return HasErrorEntry(control) && GetErrorEntry(control).IconPadding != null && GetErrorEntry(control).IconPadding != 0;
        }

        private void ResetIconPadding(Control control)
        {
            if (HasErrorEntry(control))
            {
                GetErrorEntry(control).IconPadding = null;
            }
        }

        /// <summary>
        /// Sets the description of the error for the specified control.
        /// </summary>
        public virtual void SetError(Control control, string value)
        {
            // Handlers of ErrorChanged may cancel the change or replace the message. The stored
            // text is the one left in the event args, not the value passed in.
            var ea = new ErrorProviderErrorChangedEventArgs(control, value);
            OnErrorChanged(ea);

            if (ea.Cancel)
                return;

			// This creates an entry for the control if none exists, even when the message is
			// empty.
			GetErrorEntry(control).Error = ea.Error;
            Update();

        }

        /// <summary>
        /// Sets the alignment of the error icon for the specified control.
        /// </summary>		
        public virtual void SetIconAlignment(Control control, ErrorIconAlignment value)
        {
            GetErrorEntry(control).IconAlignment = value;
            Update();
        }

        /// <summary>
        /// Sets the amount of space, in pixels, between the specified control's error icon and its bounding rectangle.
        /// </summary>		
        public virtual void SetIconPadding(Control control, int value)
        {
            GetErrorEntry(control).IconPadding = value;
            Update();
        }

        #region Entry

        /// <summary>
        /// Checks if the errors collection already contains a Entry for the
        /// control.
        /// </summary>
        private bool HasErrorEntry(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (this.errors != null)
            {
                lock (this.errors)
                {
                    return this.errors.ContainsKey(control);
                }
            }

            return false;
        }

        /// <summary>
        /// This finds the error entry for the control and returns it. 
        /// If there is no entry, then we create one, and wire the control events.
        /// </summary>
        private Entry GetErrorEntry(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            if (this.errors == null)
            {
                this.errors = new Dictionary<Control, Entry>();
            }

            lock (this.errors)
            {
                Entry entry = null;

                if (!this.errors.TryGetValue(control, out entry))
                {
                    entry = new Entry(control);
                    this.errors.Add(control, entry);
                    control.Disposed -= new EventHandler(Control_Disposed);
                    control.Disposed += new EventHandler(Control_Disposed);
                }

                return entry;
            }
        }

        /// <summary>
        /// Handler for the control disposed event.
        /// </summary>
        private void Control_Disposed(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            parent.Disposed -= new EventHandler(Control_Disposed);
            parent.ControlCreated -= new EventHandler(Control_Created);

            if (this.errors != null)
            {
                lock (this.errors)
                {
                    // this should remove the disposed control's entry
                    this.errors.Remove(parent);
                }

                Update();
            }
        }

        /// <summary>
        /// Handler for the control created event.
        /// </summary>
        private void Control_Created(object sender, EventArgs e)
        {
            ((Control)sender).ControlCreated -= new EventHandler(Control_Created);

            Update();
        }

        #endregion Entry

        #region Bound Data
        /// <summary>
        /// Creates a new error manager that binds to the specified data source
        /// </summary>
        private void SetupErrorManager(object newDataSource, string newDataMember, bool force)
        {
            // This re-entry guard matters because assigning ContainerControl, DataSource or
            // DataMember can come back into this method through BindingContextChanged or the
            // property setters. A nested call returns at once and leaves the outer call to finish
            // the rebinding.
            if (this.state[ERRORPROVIDER_INSETERRORMANAGER])
            {
                return;
            }
            state[ERRORPROVIDER_INSETERRORMANAGER] = true;

            try
            {
                // A forced call rebinds even when the source and member are unchanged. This is how
                // a new binding context on the container gets picked up.
                if (force || DataSource != newDataSource || DataMember != newDataMember)
                {
                    _dataSource = newDataSource;
                    _dataMember = newDataMember;

                    // While the initializing bit is set, only the source and member are stored and
                    // no list manager is created. BeginInit and EndInit shown here never set that
                    // bit, so this branch always runs.
                    if (!state[ERRORPROVIDER_INITIALIZING])
                    {
                        // The old manager's events are unwired before the field is replaced.
                        // Otherwise the previous list would keep calling into this provider.
                        UnwireEvents(this.listManager);

                        // Without a container, a data source or a binding context there is nothing
                        // to bind to. The provider then keeps no list manager, and bound errors
                        // stop updating.
                        if (_containerControl == null || newDataSource == null
                            || _containerControl.BindingContext == null)
                        {
                            this.listManager = null;
                        }
                        else
                        {
                            this.listManager = this._containerControl.BindingContext[newDataSource, newDataMember];
                            WireEvents(this.listManager);
                        }

                        if (this.listManager != null)
                        {
                            UpdateBinding();
                        }
                    }
                }
            }
            finally
            {
                // The flag is cleared in finally so that an exception from the binding context
                // cannot leave the provider refusing every later rebind.
                state[ERRORPROVIDER_INSETERRORMANAGER] = false;
            }
        }

        /// <summary>
        /// Updates the error icons based on the current binding manager.
        /// </summary>
        public void UpdateBinding()
        {
            // Re-reads errors for the current record. It does nothing when no list manager is set.
            this.ErrorManager_CurrentChanged(listManager, EventArgs.Empty);
        }

        /// <summary>
        /// Sets up a data/dataMember pair for error notification.
        /// </summary>
        public void BindToDataAndErrors(object dataSource, string dataMember)
        {
            SetupErrorManager(dataSource, dataMember, false);
        }

        /// <summary>
        /// React to new context (data source) down the container controls chain.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentContainer_BindingContextChanged(object sender, EventArgs e)
        {
            // The same source and member are rebound with force, because the manager they resolve
            // to depends on the new context.
            SetupErrorManager(DataSource, DataMember, true);
        }

        /// <summary>
        /// Collects the IDataErrorInfo messages for the current record and applies one combined
        /// message per control. It returns without changes when there is no manager, the list is
        /// empty, or the current item does not implement IDataErrorInfo.
        /// </summary>
        private void ErrorManager_CurrentChanged(object sender, EventArgs empty)
        {
            if (listManager == null || listManager.Count == 0)
            {
                return;
            }

            object dataObject = listManager.Current;
            if (!(dataObject is IDataErrorInfo))
            {
                return;
            }

            // the data-object implements IDataErrorInfo - update all the controls
            BindingsCollection bindings = listManager.Bindings;
            int numBindings = bindings.Count;
            Dictionary<Control, string> controllessBindings = new Dictionary<Control, string>();
            for (int i = 0; i < numBindings; i++)
            {
                Binding binding = bindings[i];
                if (binding != null && binding.Control != null)
                {
                    string error = "";
                    Control control = binding.Control;

                    // N controls bound to same field.  Concatenate errors
                    if (controllessBindings.ContainsKey(control))
                    {
                        error = controllessBindings[control];
                    }
                    // A null message from the data object counts as no error. Every bound control
                    // then still gets SetError, which clears any earlier message.
                    String newerror = ((IDataErrorInfo)dataObject)[binding.BindingMemberInfo.BindingField] ?? "";
                    error = string.IsNullOrEmpty(error) ? newerror : error + "\r\n" + newerror;
                    controllessBindings[control] = error;
                }
            }

            // now actually set the errors on the controls
            foreach (var de in controllessBindings)
            {
                this.SetError(de.Key, de.Value);
            }
        }

        /// <summary>
        /// Event handler for ItemChanged events from the CurrencyManager
        /// </summary>
        private void ErrorManager_ItemChanged(object sender, ItemChangedEventArgs e)
        {
            // An Index of -1 with an empty list means the list was reset to nothing. All bound
            // controls are cleared because no current record is left to ask for errors.
            if (e.Index == -1 && listManager.Count == 0)
            {
                // When the list is empty, clear all errors.
                // There is nothing left to have errors about.
                BindingsCollection bindings = listManager.Bindings;
                int numBindings = bindings.Count;
                for (int i = 0; i < numBindings; i++)
                {
                    Control control = bindings[i].Control;
                    if (control != null)
                    {
                        this.SetError(control, "");
                    }
                }
            }
            else
            {
                // Any other item change is treated like a change of the current record, and all
                // errors are re-read.
                ErrorManager_CurrentChanged(sender, e);
            }
        }

        private void ErrorManager_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            Binding binding = e.Binding;
            Control errorControl = (binding != null) ? binding.Control : null;

            if (binding != null && errorControl != null)
            {
                // A failed binding completion reports its ErrorText on the bound control. A null
                // text clears the error.
                this.SetError(errorControl, e.ErrorText ?? string.Empty);
            }
        }

        private void ErrorManager_BindingsChanged(object sender, CollectionChangeEventArgs e)
        {
            ErrorManager_CurrentChanged(listManager, e);
        }

        /// <summary>
        /// CurrentChanged and BindingComplete are wired on any manager. ItemChanged and changes to
        /// the bindings collection are wired only for a CurrencyManager.
        /// </summary>
        private void WireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                listManager.CurrentChanged += new EventHandler(this.ErrorManager_CurrentChanged);
                listManager.BindingComplete += new BindingCompleteEventHandler(this.ErrorManager_BindingComplete);
                CurrencyManager manager = listManager as CurrencyManager;
                if (manager != null)
                {
                    manager.ItemChanged += new ItemChangedEventHandler(this.ErrorManager_ItemChanged);
                    manager.Bindings.CollectionChanged += new CollectionChangeEventHandler(this.ErrorManager_BindingsChanged);
                }
            }
        }

        private void UnwireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                listManager.CurrentChanged -= new EventHandler(this.ErrorManager_CurrentChanged);
                listManager.BindingComplete -= new BindingCompleteEventHandler(this.ErrorManager_BindingComplete);
                CurrencyManager manager = listManager as CurrencyManager;
                if (manager != null)
                {
                    manager.ItemChanged -= new ItemChangedEventHandler(this.ErrorManager_ItemChanged);
                    manager.Bindings.CollectionChanged -= new CollectionChangeEventHandler(this.ErrorManager_BindingsChanged);
                }
            }
        }
        #endregion Bound Data

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>
        /// Writes the provider's settings and current errors into the client configuration. Only
        /// entries whose control is already created are sent. The others are hooked to
        /// ControlCreated so that a later Update renders them once the control exists.
        /// </summary>
        protected override void OnWebRender(object config)
        {
            base.OnWebRender(config);
            ((dynamic)config).className = "wisej.web.extender.ErrorProvider";
            ((dynamic)config).blinkRate = this.BlinkRate;
            ((dynamic)config).blinkStyle = this.BlinkStyle;
            ((dynamic)config).blinkAnimation = this.BlinkAnimation;
            ((dynamic)config).distance = this.IconPadding;
            ((dynamic)config).alignment = this.IconAlignment;
            ((dynamic)config).container = this.ContainerControl;
            if (this._iconSettings != null)
                ((dynamic)config).icon = this._iconSettings.GetSource("Icon");

            if (this.errors != null)
            {
                lock (this.errors)
                {
                    if (this.errors.Count > 0)
                    {
                        ((dynamic)config).errors = this.errors
                            .Where(o => o.Key.Created)
                            .Select(o =>
                            {
                                return o.Value.Render(this.AllowHtml);
                            }).ToArray();

                        // error providers attached to not yet created controls, will be rendered
                        // when the control is actually created and will have no error messages associated yet...
                        // render those instead right away...
                        this.errors
                            .Where(o => !o.Key.Created)
                            .ToList()
                            .ForEach(o =>
                            {
                                // attach the new event to render the error.
                                o.Key.ControlCreated -= Control_Created;
                                o.Key.ControlCreated += Control_Created;
                            });
                    }
                    else
                        ((dynamic)config).errors = null;
                }
            }
        }

        #region Entry class

        private class Entry
        {
			internal string Error = string.Empty;
            internal int? IconPadding;
            internal Control Control;
            internal ErrorIconAlignment? IconAlignment;

            internal Entry(Control control)
            {
                this.Control = control;
            }

            /// <summary>
            /// Builds the client payload for one control, keyed by its component Id. A null padding
            /// or alignment is sent as null. The message is escaped unless HTML is allowed.
            /// </summary>
            internal object Render(bool allowHtml) {
                return new
                {
                    key = ((IWisejComponent)this.Control).Id, // control id
                    distance = this.IconPadding,
                    alignment = this.IconAlignment,
                    message = TextUtils.EscapeText(Error, allowHtml) // error message
                };
            }
        }

        #endregion Entry class
    }
}
