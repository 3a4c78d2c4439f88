using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.Binding"/> implementation.
	/// </summary>
	[TypeConverter(typeof(ListBindingConverter))]
	public class Binding : System.Windows.Forms.Binding {
		/// <summary>
		/// Cache for the <see cref="T:Wisej.Web.CheckState"/> type.
		/// </summary>
		private static Type _checkStateType;
		/// <summary>
		/// Delegate to overwrite the private value in the Wisej.NET version of System.Windows.Forms.dll.
		/// </summary>
		private static Delegate _setCheckStateType;

		/// <summary>
		/// Static constructor to set the CheckState type.
		/// </summary>
		static Binding() {
			// Failures are logged and swallowed, because an exception escaping a static
			// constructor becomes a TypeInitializationException and makes Binding unusable.
			// _checkStateType falls back to the WinForms CheckState when the Wisej type can't be
			// loaded.
			try {
				// get the CheckState type from wisej.
				_checkStateType = Type.GetType("Wisej.Web.CheckState, Wisej.Web") ?? typeof(System.Windows.Forms.CheckState);

				// instead of using reflection that would be blocked by the mono runtime, we use a dynamic lambda delegate to invoke
				// the field writer and set the type at runtime.
				_setCheckStateType = LambdaUtils.GetFieldWriter(typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.Formatter"), "checkStateType");
				// When no writer is returned, the Formatter field keeps its own value.
				if (_setCheckStateType != null) {
					// The writer takes only the value, so it sets the field on the type itself
					// rather than on an instance.
					_setCheckStateType.DynamicInvoke(_checkStateType);
				}
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		public Binding(string propertyName, Object dataSource, string dataMember) :
			this(propertyName, dataSource, dataMember, false, DataSourceUpdateMode.OnValidation, null, string.Empty, null) { }


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		/// <param name="formattingEnabled"></param>
		public Binding(string propertyName, Object dataSource, string dataMember, bool formattingEnabled) :
			this(propertyName, dataSource, dataMember, formattingEnabled, DataSourceUpdateMode.OnValidation, null, string.Empty, null) { }


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		/// <param name="formattingEnabled"></param>
		/// <param name="dataSourceUpdateMode"></param>
		public Binding(string propertyName, Object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode) :
			this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, null, string.Empty, null) { }


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		/// <param name="formattingEnabled"></param>
		/// <param name="dataSourceUpdateMode"></param>
		/// <param name="nullValue"></param>
		public Binding(string propertyName, Object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, Object nullValue) :
			this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, string.Empty, null) { }


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		/// <param name="formattingEnabled"></param>
		/// <param name="dataSourceUpdateMode"></param>
		/// <param name="nullValue"></param>
		/// <param name="formatString"></param>
		public Binding(string propertyName, Object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, Object nullValue, string formatString) :
			this(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, formatString, null) { }


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="dataSource"></param>
		/// <param name="dataMember"></param>
		/// <param name="formattingEnabled"></param>
		/// <param name="dataSourceUpdateMode"></param>
		/// <param name="nullValue"></param>
		/// <param name="formatString"></param>
		/// <param name="formatInfo"></param>
		public Binding(string propertyName, Object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, Object nullValue, string formatString, IFormatProvider formatInfo) :
			base(propertyName, dataSource, dataMember, formattingEnabled, (System.Windows.Forms.DataSourceUpdateMode)dataSourceUpdateMode, nullValue, formatString, formatInfo) {

		}


		#region Events

		
		/// <summary>
		/// Gets the events that users can add event handlers to.
		/// </summary>
		protected EventHandlerList Events {
			// Created on first use, so a binding with no handlers allocates no list.
			get {
				if (_events == null) {
					_events = new System.ComponentModel.EventHandlerList();
				}
				return _events;
			}
		}

		private System.ComponentModel.EventHandlerList _events;

		/// <summary>
		/// Occurs when this binding has read or written a new value. This is before the value is validated and it is not guaranteed to be placed in this control.
		/// </summary>
		public event BindingCompleteEventHandler BindingComplete {
			add {
				// Handlers are kept in this binding's own list, not on the base class events.
				// EventHandlerList matches keys by reference, and identical string literals are
				// interned. The literal here must therefore match the one used when raising.
				Events.AddHandler("BindingComplete", value);
			}
			remove {
				Events.RemoveHandler("BindingComplete", value);
			}
		}

		/// <summary>
		/// Occurs when the value of the <see cref="DataSource"/> property is pushed into the <see cref="PropertyName"/> property.
		/// </summary>
		public event ConvertEventHandler Format {
			add {
				Events.AddHandler("Format", value);
			}
			remove {
				Events.RemoveHandler("Format", value);
			}
		}

		/// <summary>
		/// Occurs when the value of the <see cref="PropertyName"/> property is pulled into the <see cref="DataSource"/>.
		/// </summary>
		public event ConvertEventHandler Parse {
			add {
				Events.AddHandler("Parse", value);
			}
			remove {
				Events.RemoveHandler("Parse", value);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Raises the <see cref='BindingComplete'/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnBindingComplete(System.Windows.Forms.BindingCompleteEventArgs e) {
			// The base call comes first, so the base behaviour runs before the wrapped handlers
			// see the event.
			base.OnBindingComplete(e);
			// The wrapper holds copies, so Cancel set by these handlers isn't written back to e.
			OnBindingComplete(new BindingCompleteEventArgs(e));
		}

		/// <summary>
		/// Raises the <see cref='Format'/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnFormat(System.Windows.Forms.ConvertEventArgs e) {
			// base.OnFormat is not called. Value changes made on the wrapper are written through
			// to e.
			OnFormat(new ConvertEventArgs(e));
		}

		/// <summary>
		/// Raises the <see cref='Parse'/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnParse(System.Windows.Forms.ConvertEventArgs e) {
			// base.OnParse is not called. Value changes made on the wrapper are written through to
			// e.
			OnParse(new ConvertEventArgs(e));
		}

		/// <summary>
		/// Raises the <see cref='BindingComplete'/> event.
		/// </summary>
		protected virtual void OnBindingComplete(BindingCompleteEventArgs e) {
			// The cast matches the delegate type accepted by the BindingComplete add accessor.
			var handler = (BindingCompleteEventHandler)Events["BindingComplete"];
			if (handler != null) {
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref='Format'/> event.
		/// </summary>
		protected virtual void OnFormat(ConvertEventArgs e) {
			// keep the original value to detect whether a handler changed it.
			object value = e.Value;

			var handler = (ConvertEventHandler)Events["Format"];
			if (handler != null) {
				handler(this, e);
			}

			// With formatting enabled this method only supplies defaults for null values and never
			// converts.
			if (FormattingEnabled) {
				// Unchanged means reference-equal to the incoming value. A handler that assigns
				// any value, even an equal one, skips the defaults.
				if (e.Value == value && (value == DBNull.Value || value == null) && FormattingEnabled) {
					if (e.DesiredType == _checkStateType) {
						// we're trying to bind a null value and set it from the FormatNullValueConversion delegate.
						e.Value = System.Windows.Forms.CheckState.Indeterminate;
					}
					else if (e.DesiredType == typeof(bool)) {
						// A null or DBNull value bound to a bool shows as false.
						e.Value = false;
					}
				}
				return;
			}

			// Formatting disabled: IConvertible values not already of DesiredType are converted
			// with the current culture. For example, "1,5" becomes 1.5 as a double under a culture
			// that uses a comma decimal separator. Conversion failures propagate to the caller.
			if (e.Value is IConvertible &&
				!(e.Value is DBNull) &&
				e.DesiredType != null &&
				!e.DesiredType.IsInstanceOfType(e.Value)) {

				e.Value = Convert.ChangeType(e.Value, e.DesiredType, System.Globalization.CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Raises the <see cref='Parse'/> event.
		/// </summary>
		protected virtual void OnParse(ConvertEventArgs e) {
			// Kept to detect, by reference, whether a handler replaced the value.
			object value = e.Value;
			var handler = (ConvertEventHandler)Events["Parse"];
			if (handler != null) {
				handler(this, e);
			}

			if (FormattingEnabled) {
				// Only a check-state value that the handlers left untouched is translated for the
				// data source.
				if (e.Value == value && value != null && FormattingEnabled && value.GetType() == _checkStateType) {
					// check state -> control
					// convert checkstate to a value type compatible with the DesiredType.
					System.Windows.Forms.CheckState state = (System.Windows.Forms.CheckState)value;
					Type dstType;
					object convertTo;

					// null values
					if (state == System.Windows.Forms.CheckState.Indeterminate && value.GetType() == _checkStateType) {
						// convert checkstate to a value type compatible with the DesiredType.
						e.Value = DBNull.Value;

						dstType = e.DesiredType;
						// Indeterminate maps to null for reference targets and to
						// DataSourceNullValue for value-type targets.
						convertTo = dstType != null && !dstType.IsValueType ? null : DataSourceNullValue;
						// For Nullable<T> targets, a null or DBNull DataSourceNullValue sets
						// e.Value to null. Any other value is passed through.
						if (dstType.IsGenericType && dstType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
							if (convertTo == null || convertTo == DBNull.Value) {
								e.Value = null;
							}
							else {
								e.Value = convertTo;
							}
						}
						else {
							e.Value = convertTo;
						}
					}
					// boolean values
					else if (e.DesiredType == typeof(bool)) {
						// Only Checked maps to true. Unchecked maps to false.
						e.Value = state == System.Windows.Forms.CheckState.Checked;
					}
					// try using a type converter from checkstate to something.
					else {
						// The culture is FormatInfo when it is a CultureInfo, else the current
						// culture. Without a converter that accepts bool, the CheckState value is
						// left as is.
						System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(e.DesiredType);
						if (converter != null && converter.CanConvertFrom(typeof(bool))) {
							e.Value = converter.ConvertFrom(null, FormatInfo as System.Globalization.CultureInfo ?? System.Globalization.CultureInfo.CurrentCulture, state == System.Windows.Forms.CheckState.Checked);
						}
					}
				}
				return;
			}

			// Formatting disabled: the same IConvertible conversion as in OnFormat. Failures
			// propagate to the caller.
			if (e.Value is IConvertible &&
				!(e.Value is DBNull) &&
				e.Value != null &&
				e.DesiredType != null &&
				!e.DesiredType.IsInstanceOfType(e.Value)) {

				e.Value = Convert.ChangeType(e.Value, e.DesiredType, System.Globalization.CultureInfo.CurrentCulture);
				return;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the control to which the binding belongs.
		/// </summary>
		[DefaultValue(null)]
		public new ControlBase Control {
			get {
				// Null when the bound component is not a ControlBase.
				var result = base.Control as ControlBase;
				return result;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating when the property in the data source is updated.
		/// </summary>
		[DefaultValue(ControlUpdateMode.OnPropertyChanged)]
		public new ControlUpdateMode ControlUpdateMode {
			get {
				// The casts rely on the Wisej and WinForms enums having the same numeric values.
				return (ControlUpdateMode)base.ControlUpdateMode;
			}
			set {
				base.ControlUpdateMode = (System.Windows.Forms.ControlUpdateMode)value;
			}
		}

		/// <summary>
		/// Gets or sets the data source update mode for this binding.
		/// </summary>
		[DefaultValue(DataSourceUpdateMode.OnValidation)]
		public new DataSourceUpdateMode DataSourceUpdateMode {
			get {
				return (DataSourceUpdateMode)base.DataSourceUpdateMode;
			}
			set {
				// Same numeric correspondence as ControlUpdateMode.
				base.DataSourceUpdateMode = (System.Windows.Forms.DataSourceUpdateMode)value;
			}
		}

		/// <summary>
		/// Gets the control to which the binding belongs.
		/// Implements the <see cref="IBindableComponent"/> interface.
		/// </summary>
		[DefaultValue(null)]
		public new IBindableComponent BindableComponent {
			get {
				// Derived from Control, so it is null whenever Control is, even if the base
				// binding has a component.
				return this.Control as IBindableComponent;
			}
		}

		/// <summary>
		/// Gets information about this binding.
		/// </summary>
		public new BindingMemberInfo BindingMemberInfo {
			get {
				// A new instance is built from the member string on every get.
				return new BindingMemberInfo(base.BindingMemberInfo.BindingMember);
			}
		}

		#endregion

	}
}
