using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.Web
{
    /// <summary>
    /// Represents the simple binding between the properties of two objects.
    /// </summary>
    [ApiCategory("Data Binding")]
    [TypeConverter(typeof(ListBindingConverter))]
    public class Binding : System.Windows.Forms.Binding, IBinding
    {

        #region Static
        // BindingConvert delegate to access the internal CheckState.type.
        private static Type _checkStateType;
        private static Delegate _setCheckStateType;

        /// <summary>
        /// Runs once per process, before any Binding is built, so the formatter writes into shared
        /// static state used by every binding.
        /// </summary>
        static Binding()
        {
            try
            {
                // BindingConvert
                _checkStateType = typeof(CheckState);
                // Writes the private checkStateType field of the Windows Forms Formatter through a
                // field writer, so the formatter treats CheckState as a known target type; if the
                // type or field is not found the writer is null and nothing is set.
                _setCheckStateType = Wisej.Core.LambdaUtils.GetFieldWriter(typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.Formatter"), "checkStateType");
                if (_setCheckStateType != null)
                {
                    _setCheckStateType.DynamicInvoke(_checkStateType);
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, so type setup never throws; bindings still work, but
                // without the CheckState handling in the formatter.
                Wisej.Core.LogManager.Log(ex);
            }
        }
        #endregion

        private EventHandlerList _events;

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>      
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        public Binding(string propertyName, object dataSource, string dataMember) :
            this(propertyName, dataSource, dataMember, false, DataSourceUpdateMode.OnValidation, null, string.Empty, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>         
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        /// <param name="formattingEnabled">Formatting and parsing between the value and the displayed text should be applied.</param>      
        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled) :
            this(propertyName, dataSource, dataMember, formattingEnabled, DataSourceUpdateMode.OnValidation, null, string.Empty, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>                 
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        /// <param name="formattingEnabled">Formatting and parsing between the value and the displayed text should be applied.</param>
        /// <param name="dataSourceUpdateMode">Flag indicating when to update the source.</param>
        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode) :
            this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, null, string.Empty, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>                 
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        /// <param name="formattingEnabled">Formatting and parsing between the value and the displayed text should be applied.</param>
        /// <param name="dataSourceUpdateMode">Flag indicating when to update the source.</param>
        /// <param name="nullValue">Object that represents a <b>DBNull</b> value.</param>
        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue) :
            this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, string.Empty, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>                 
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        /// <param name="formattingEnabled">Formatting and parsing between the value and the displayed text should be applied.</param>
        /// <param name="dataSourceUpdateMode">Flag indicating when to update the source.</param>
        /// <param name="nullValue">Object that represents a <b>DBNull</b> value.</param>
        /// <param name="formatString">String that specifies the formatting to apply.</param>
        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue, string formatString) :
            this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, formatString, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.Binding class which
        /// contains the binding between a control and a data source.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>                 
        /// <param name="dataSource">Source business object.</param>
        /// <param name="dataMember">Expression to set up the binding.</param>
        /// <param name="formattingEnabled">Formatting and parsing between the value and the displayed text should be applied.</param>
        /// <param name="dataSourceUpdateMode">Flag indicating when to update the source.</param>
        ///  <param name="nullValue">Object that represents a <b>DBNull</b> value.</param>
        /// <param name="formatString">String that specifies the formatting to apply.</param>
        /// <param name="formatInfo">IFormatProvider that provides culture-specific formatting information.</param>
        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue, string formatString, IFormatProvider formatInfo)
            : base(propertyName, dataSource, dataMember, formattingEnabled, (System.Windows.Forms.DataSourceUpdateMode)dataSourceUpdateMode, nullValue, formatString, formatInfo)
        {
        }

        /// <summary>
        /// Returns the list of event handlers attached to this binding.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                // The handler list is created on first use, so a binding with no handlers attached
                // never allocates one.
                if (_events == null)
                    _events = new EventHandlerList();

                return _events;
            }
        }

        #region Events

        #region Events: BindingComplete

        /// <summary>
        /// Occurs when the binding completes.
        /// </summary>        
        public event BindingCompleteEventHandler BindingComplete
        {
            add
            {
                this.Events.AddHandler("BindingComplete", value);
            }

            remove
            {
                this.Events.RemoveHandler("BindingComplete", value);
            }
        }

        #endregion Events: BindingComplete

        #region Events: Format

        /// <summary>
        /// Occurs before a formatting occurs.
        /// </summary>        
        public event ConvertEventHandler Format
        {
            add
            {
                this.Events.AddHandler("Format", value);
            }

            remove
            {
                this.Events.RemoveHandler("Format", value);
            }

        }

        #endregion Events: Format

        #region Events: Parse

        /// <summary>
        /// Occurs when the format text is converted to the value.
        /// </summary>        
        public event ConvertEventHandler Parse
        {
            add
            {
                this.Events.AddHandler("Parse", value);
            }

            remove
            {
                this.Events.RemoveHandler("Parse", value);
            }
        }
        #endregion Events: Parse

        #endregion Events

        #region Initialization

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.BindingComplete"/> event.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnBindingComplete(System.Windows.Forms.BindingCompleteEventArgs e)
        {
            // The base call runs first, then the Wisej-typed args are built from it and raised to
            // handlers here.
            base.OnBindingComplete(e);
            OnBindingComplete(new BindingCompleteEventArgs(e));
        }

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.Format"/> event.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnFormat(System.Windows.Forms.ConvertEventArgs e)
        {
            // The base OnFormat is not called; Format handlers attached here receive the Wisej
            // ConvertEventArgs wrapper in its place.
            this.OnFormat(new ConvertEventArgs(e));
        }

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.Parse"/> event.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnParse(System.Windows.Forms.ConvertEventArgs e)
        {
            this.OnParse(new ConvertEventArgs(e));
        }
        #endregion

        #region Event Marshalling

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.BindingComplete"/> event.
        /// </summary>  
        protected virtual void OnBindingComplete(BindingCompleteEventArgs e)
        {
            ((BindingCompleteEventHandler)this.Events["BindingComplete"])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.Format"/> event.
        /// </summary>
        protected virtual void OnFormat(ConvertEventArgs e)
        {
            // The value from before the handlers run is kept so the null defaults below apply only
            // when no handler changed it.
            object o = e.Value;
            ((ConvertEventHandler)this.Events["Format"])?.Invoke(this, e);
            if (this.FormattingEnabled)
            {
                // With formatting on, a null or DBNull value that no handler replaced becomes
                // Indeterminate for a CheckState target and false for a bool target; every other
                // type keeps the null.
                if (e.Value == o && (o == DBNull.Value || o == null) && this.FormattingEnabled)
                {
                    if (e.DesiredType == _checkStateType)
                        e.Value = System.Windows.Forms.CheckState.Indeterminate;
                    else if (e.DesiredType == typeof(bool))
                        e.Value = false;
                }
            }
            else if (e.Value is IConvertible && !(e.Value is DBNull) && (e.DesiredType != null) && !e.DesiredType.IsInstanceOfType(e.Value))
            {
                // With formatting off, an IConvertible value not already of the desired type is
                // converted with the current culture; a value that cannot be converted throws
                // here.
                e.Value = Convert.ChangeType(e.Value, e.DesiredType, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Raises the <see cref="Wisej.Web.Binding.Parse"/> event.
        /// </summary>
        protected virtual void OnParse(ConvertEventArgs e)
        {
            // The value from before the handlers run is kept so the CheckState parsing below runs
            // only when no handler replaced the value.
            object o = e.Value;
            ((ConvertEventHandler)this.Events["Parse"])?.Invoke(this, e);

            if (this.FormattingEnabled)
            {
                if (e.Value == o && o != null && this.FormattingEnabled && o.GetType() == _checkStateType)
                {
                    System.Windows.Forms.CheckState chk = (System.Windows.Forms.CheckState)o;
                    if (chk == System.Windows.Forms.CheckState.Indeterminate)
                    {
                        // Indeterminate parses to a null value: DBNull first, then the value
                        // picked below by the target type.
                        e.Value = DBNull.Value;
                        
                        var desiredType = e.DesiredType;
                        // Reference types get null and value types get DataSourceNullValue; a null
                        // DesiredType also takes DataSourceNullValue, but the next line reads
                        // DesiredType without a null check.
                        var nullvalue = (desiredType != null && !desiredType.IsValueType) ? null : DataSourceNullValue;
                        
                        // For a Nullable<T> target with no usable null value, e.Value is set
                        // to null.
                        if (desiredType.IsGenericType && desiredType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            if (nullvalue == null || nullvalue == DBNull.Value)
                            {
                                e.Value = null;
                            }
                            else
                                e.Value = nullvalue;
                        }
                        else
                        {
                            e.Value = nullvalue;
                        }
                    }
                    else if (e.DesiredType == typeof(bool))
                    {
                        // Checked maps to true; Unchecked maps to false.
                        e.Value = chk == System.Windows.Forms.CheckState.Checked;
                    }
                    else
                    {
                        TypeConverter tc = TypeDescriptor.GetConverter(e.DesiredType);
                        if (tc != null && tc.CanConvertFrom(typeof(bool)))
                        {
                            // For other targets, a converter that accepts bool gets the Checked
                            // state as a bool, using FormatInfo when it is a CultureInfo and the
                            // current culture otherwise; when there is no such converter the
                            // CheckState value passes through unchanged.
                            e.Value = tc.ConvertFrom(null, this.FormatInfo as System.Globalization.CultureInfo ?? System.Globalization.CultureInfo.CurrentCulture, (chk == System.Windows.Forms.CheckState.Checked));
                        }
                    }
                }
            }
            else if (e.Value is IConvertible && !(e.Value is DBNull) && (e.Value != null) && (e.DesiredType != null) && !e.DesiredType.IsInstanceOfType(e.Value))
            {
                // This differs from the Format path only in also skipping a null value before it
                // converts.
                e.Value = Convert.ChangeType(e.Value, e.DesiredType, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the control to bind to.
        /// </summary>        
        [DefaultValue(null)]
        public new Control Control
        {
            // Returns null when the bound component is not a Wisej Control.
            get { return base.Control as Control; }
        }

        /// <summary>
        /// Gets the the associated BindableComponent.
        /// </summary>
        [DefaultValue(null)]
        public new IBindableComponent BindableComponent
        {
            get { return base.BindableComponent as IBindableComponent; }
        }

        /// <summary>
        /// Gets the object that acts as the data source.
        /// </summary>        
        public new object DataSource
        {
            get { return base.DataSource; }
        }

        /// <summary>
        /// Gets or sets when to update the control.
        /// </summary>
        [DefaultValue(ControlUpdateMode.OnPropertyChanged)]
        public new ControlUpdateMode ControlUpdateMode
        {
            get
            {
                return (ControlUpdateMode)base.ControlUpdateMode;
            }
            set
            {
                base.ControlUpdateMode = (System.Windows.Forms.ControlUpdateMode)value;
            }
        }

        /// <summary>
        /// Gets or sets when to update the data source.
        /// </summary>        
        [DefaultValue(DataSourceUpdateMode.OnValidation)]
        public new DataSourceUpdateMode DataSourceUpdateMode
        {
            get
            {
                return (DataSourceUpdateMode)base.DataSourceUpdateMode;
            }
            set
            {
                base.DataSourceUpdateMode = (System.Windows.Forms.DataSourceUpdateMode)value;
            }
        }

        /// <summary>
        /// Gets or sets the object that represents a <see cref='DBNull'/> value in the data source.
        /// </summary>
        public new object DataSourceNullValue
        {
            get { return base.DataSourceNullValue; }
            set { base.DataSourceNullValue = value; }
        }

        /// <summary>
        /// Gets or sets the object that represents a <b>null</b> in the control.
        /// </summary>
        public new object NullValue
        {
            get { return base.NullValue; }
            set { base.NullValue = value; }
        }

        /// <summary>
        /// Gets the BindingMemberInfo structure that contains information
        /// about the data-bound property of the Binding object.
        /// </summary>
        /// <returns>
        /// The BindingMemberInfo structure that contains information
        /// about the data-bound property of the Binding object.
        /// </returns>
        public new BindingMemberInfo BindingMemberInfo
        {
            // A new Wisej BindingMemberInfo is built from the base member string on every read.
            get { return new BindingMemberInfo(base.BindingMemberInfo.BindingMember); }
        }

        /// <summary>
        /// Gets a value indicating whether this binding is active.
        /// </summary>
        public new bool IsBinding
        {
            get { return base.IsBinding; }
        }

        /// <summary>
        /// Gets the name of the bound property.
        /// </summary>
        /// <returns>The name of the bound property.</returns>
        [DefaultValue("")]
        public new string PropertyName
        {
            get { return base.PropertyName; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether formatting and parsing between
        /// the displayed text of a control and the value of the data source should
        /// be applied.
        /// </summary>   
        [DefaultValue(false)]
        public new bool FormattingEnabled
        {
            get { return base.FormattingEnabled; }
            set { base.FormattingEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the formatting to apply when the value of the data source
        /// is pushed into the property of the data-bound control, or when that
        /// property is pulled out and updated in the data source.
        /// </summary>
        public new string FormatString
        {
            get { return base.FormatString; }
            set { base.FormatString = value; }
        }

        /// <summary>
        /// Gets or sets an IFormatProvider that supplies culture-specific formatting
        /// information.
        /// </summary>
        [DefaultValue(null)]
        public new IFormatProvider FormatInfo
        {
            get { return base.FormatInfo; }
            set { base.FormatInfo = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the current value of the specified property of the data source.
        /// </summary>
        public new void ReadValue()
        {
            base.ReadValue();
        }

        /// <summary>
        /// Writes the current value of the specified property back to the data
        /// source.
        /// </summary>
        public new void WriteValue()
        {
            base.WriteValue();
        }
        #endregion
    }
}
