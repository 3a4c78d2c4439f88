using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Wisej.Base;

namespace Wisej.Web
{
	public partial class DataRepeater
	{
		/// <summary>
		/// Represents a data-driven binding that is used in a DataRepeater.
		/// </summary>
		internal abstract class DataRepeaterBindingBase : IDisposable, IBinding
		{
			#region static fields
			/// <summary>
			/// Cached for all instances after the first lookup. A failed lookup is remembered so
			/// reflection is not retried.
			/// </summary>
			private static System.Reflection.PropertyInfo _resetMethod;
			private static bool _resetMethodNotFound;
			#endregion

			#region Properties
			/// <summary>
			/// Parent repeater.
			/// </summary>
			public DataRepeater DataRepeater { get; private set; }

			/// <summary>
			/// Parent repeater item.
			/// </summary>
			public DataRepeaterItem DataRepeaterItem { get; private set; }

			/// <summary>
			/// Underlaying data binding.
			/// </summary>
			public Binding Binding { get; private set; }

			/// <summary>
			/// Name of the property being bound.
			/// </summary>
			public string PropertyName { get; private set; }

			/// <summary>
			/// Gets the <see cref="BindingMemberInfo" /> for this binding.
			/// </summary>
			/// <value></value>
			public BindingMemberInfo BindingMemberInfo
			{
				get
				{
					return this.Binding.BindingMemberInfo;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether the <see cref="FormatString" /> and <see cref="FormatInfo" /> properties should be applied to values obtained for this binding.
			/// </summary>
			/// <value></value>
			public bool FormattingEnabled
			{
				get
				{
					return this.Binding.FormattingEnabled;
				}
				set
				{
					this.Binding.FormattingEnabled = value;
				}
			}

			/// <summary>
			/// Gets or sets the string that specifies how an object should be converted to a string when the bound value of a property is displayed in a data-bound control.
			/// </summary>
			/// <value></value>
			public string FormatString
			{
				get
				{
					return this.Binding.FormatString;
				}
				set
				{
					this.Binding.FormatString = value;
				}
			}

			/// <summary>
			/// Gets or sets an object that implements the <see cref="IFormatProvider" /> interface and that allows you to control how values are displayed in the bound control.
			/// </summary>
			/// <value></value>
			public IFormatProvider FormatInfo
			{
				get
				{
					return this.Binding.FormatInfo;
				}
				set
				{
					this.Binding.FormatInfo = value;
				}
			}

			/// <summary>
			/// Gets or sets the specific property on a Control to data-bind to and the data source to bind to.
			/// </summary>
			public Control Target
			{
				get;
				private set;
			}

			/// <summary>
			/// Represents a control that can be involved in a data binding.
			/// </summary>
			public IBindableComponent BindableComponent
			{
				get
				{
					return Target;
				}
			}

			/// <summary>
			/// The component the binding belongs to.
			/// </summary>
			public object DataSource
			{
				get
				{
					return Binding.DataSource;
				}
			}

			/// <summary>
			/// Gets or sets a value that indicates when changes to the Control property are written to the DataSource property.
			/// </summary>
			/// <value></value>
			public ControlUpdateMode ControlUpdateMode
			{
				get
				{
					return Binding.ControlUpdateMode;
				}
				set
				{
					Binding.ControlUpdateMode = value;
				}
			}

			/// <summary>
			/// Gets or sets a value that indicates when changes to the DataSource property data are written to the Control property of the bound control.
			/// </summary>
			/// <value></value>
			public DataSourceUpdateMode DataSourceUpdateMode
			{
				get
				{
					return Binding.DataSourceUpdateMode;
				}
				set
				{
					Binding.DataSourceUpdateMode = value;
				}
			}

			/// <summary>
			/// Gets or sets a value to be used when updating the data source from a null value returned from the bound control's property.
			/// </summary>
			/// <value></value>
			public object DataSourceNullValue
			{
				get
				{
					return Binding.DataSourceNullValue;
				}
				set
				{
					Binding.DataSourceNullValue = value;
				}
			}

			/// <summary>
			/// Gets or sets the value to be used in the user interface when dealing with nulls returned from the data source.
			/// </summary>
			public object NullValue
			{
				get
				{
					return Binding.NullValue;
				}
				set
				{
					Binding.NullValue = value;
				}
			}

			/// <summary>
			/// The name of the column from the <see cref="BindingMemberInfo" />.
			/// </summary>
			public string BindingField
			{
				get;
				private set;
			}

			/// <summary>
			/// Property manipulator for this binding.
			/// </summary>
			public PropertyDescriptor PropertyDescriptor
			{
				get;
				private set;
			}

			/// <summary>
			/// Subscribers for the parse event.
			/// </summary>
			public Delegate ParseHandler
			{
				get;
				private set;
			}

			/// <summary>
			/// Subscribers for the format event.
			/// </summary>
			public Delegate FormatHandler
			{
				get;
				private set;
			}
			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="DataRepeaterBindingBase" /> class.
			/// </summary>
			/// <param name="repeater">Parent repeater.</param>
			/// <param name="target">The target control.</param>
			/// <param name="binding">The binding for the control.</param>
			/// <param name="repeaterItem">The <see cref="DataRepeaterItem" />.</param>
			public DataRepeaterBindingBase(DataRepeater repeater, Control target, Binding binding, DataRepeaterItem repeaterItem)
			{
				if (repeater == null)
				{
					throw new ArgumentNullException("repeater");
				}
				if (repeaterItem == null)
				{
					throw new ArgumentNullException("repeaterItem");
				}
				if (target == null)
				{
					throw new ArgumentNullException("target");
				}
				if (binding == null)
				{
					throw new ArgumentNullException("binding");
				}
				this.Target = target;
				this.Binding = binding;
				this.DataRepeater = repeater;
				this.DataRepeaterItem = repeaterItem;
				this.PropertyName = binding.PropertyName;
				// Only the last segment of the member is used as the field. Rows come from the
				// manager, which is already positioned on DataMember.
				this.BindingField = binding.BindingMemberInfo.BindingField;
				this.PropertyDescriptor = TypeDescriptor.GetProperties(this.Target)[this.PropertyName];
				if (PropertyDescriptor == null)
				{
					throw new ArgumentException(SR.GetString("ListBindingBindProperty", PropertyName));
				}
				var dataSourceUpdateMode = binding.DataSourceUpdateMode;
				if (dataSourceUpdateMode == DataSourceUpdateMode.OnValidation)
				{
					// OnValidation writes only when the control validates; OnPropertyChanged
					// writes on every change; Never writes nothing.
					Target.Validating += Control_Validating;
				}
				else if (dataSourceUpdateMode == DataSourceUpdateMode.OnPropertyChanged)
				{
					// add the event handler.
					PropertyDescriptor.AddValueChanged(Target, Control_ValueChanged);
				}

				// If the user is assigning a custom binding, wire up the format/parse events.
				var eventsProperty = binding.GetType().GetProperty("Events", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				if (eventsProperty != null)
				{
					var events = eventsProperty.GetValue(binding) as EventHandlerList;
					ParseHandler = events["Parse"];
					FormatHandler = events["Format"];
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="DataRepeaterBindingBase" /> class.
			/// </summary>
			/// <param name="repeater">Target repeater.</param>
			/// <param name="target">The target control.</param>
			/// <param name="propertyName">Name of the property on which we will template this binding.</param>
			/// <param name="repeaterItem">The underlying <see cref="DataRepeaterItem" />.</param>
			public DataRepeaterBindingBase(DataRepeater repeater, Control target, string propertyName, DataRepeaterItem repeaterItem)
			{
				if (repeater == null)
				{
					throw new ArgumentNullException("repeater");
				}
				if (repeaterItem == null)
				{
					throw new ArgumentNullException("repeaterItem");
				}
				if (target == null)
				{
					throw new ArgumentNullException("target");
				}
				if (propertyName == null || propertyName == "")
				{
					throw new ArgumentNullException("propertyName");
				}
				this.Target = target;
				this.DataRepeater = repeater;
				this.DataRepeaterItem = repeaterItem;
				this.PropertyName = propertyName;
				this.PropertyDescriptor = TypeDescriptor.GetProperties(this.Target)[this.PropertyName];
				if (PropertyDescriptor == null)
				{
					throw new ArgumentException(SR.GetString("ListBindingBindProperty", PropertyName));
				}
				// Virtual bindings made from a property name write on both validation and every
				// value change.
				Target.Validating += Control_Validating;
				PropertyDescriptor.AddValueChanged(Target, Control_ValueChanged);
			}
			#endregion

			#region Event Handlers

			private void Control_Validating(object sender, CancelEventArgs e)
			{
				try
				{
					WriteValue();
				}
				catch (Exception ex)
				{
					// A failed write cancels validation, which keeps focus on the control until
					// the value is corrected.
					e.Cancel = true;
					this.DataRepeater.RaiseDataError(new DataRepeaterDataErrorEventArgs(this.DataRepeaterItem, this.Target, PropertyName, ex));
				}
			}

			private void Control_ValueChanged(object sender, EventArgs e)
			{
				// Don't write if we are setting the data into the control.
				if (!this.DataRepeater.Displaying)
				{
					try
					{
						WriteValue();
					}
					catch (System.Exception exception)
					{
						this.DataRepeater.RaiseDataError(new DataRepeaterDataErrorEventArgs(this.DataRepeaterItem, Target, PropertyName, exception));
					}
				}
			}
			#endregion

			#region Abstract Methods

			/// <summary>
			/// Gets the data for the control from the DataRepeater.
			/// </summary>
			/// <returns></returns>
			protected abstract object GetData();

			/// <summary>
			/// Sets the data from the control into the DataRepeater.
			/// </summary>
			/// <param name="data"></param>
			protected abstract void SetData(object data);

			#endregion

			#region Private Methods
			/// <summary>
			/// Gets the data from the control.
			/// </summary>
			/// <returns></returns>
			private object PullDataFromControl()
			{
				return PropertyDescriptor.GetValue(Target) ?? null;
			}

			private void PushDataIntoControl(object data)
			{
				var propertyDescriptor = PropertyDescriptor;
				if (data == null || data == DBNull.Value)
				{
					// A null or DBNull value resets the property to its default when that is
					// possible, otherwise it is assigned directly.
					if (SupportsResetValue(propertyDescriptor))
					{
						propertyDescriptor.ResetValue(Target);
					}
					else
					{
						propertyDescriptor.SetValue(Target, data);
					}
				}
				else
				{
					propertyDescriptor.SetValue(Target, data);
				}
			}

			private bool SupportsResetValue(PropertyDescriptor property)
			{
				if (property.Attributes[typeof(DefaultValueAttribute)] != null || property.Attributes[typeof(AmbientValueAttribute)] != null)
				{
					return true;
				}
				if (_resetMethod == null)
				{
					if (_resetMethodNotFound)
					{
						return false;
					}
					// Without a declared default, ResetValue works only when the descriptor has a
					// Reset method, which is found by reflection on an internal type.
					System.Type type = System.Type.GetType("System.ComponentModel.ReflectPropertyDescriptor, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
					if (type != null)
					{
						_resetMethod = type.GetProperty("ResetMethodValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
					}
					_resetMethodNotFound = (_resetMethod == null);
				}
				return _resetMethod != null && _resetMethod.GetValue(property) != null;
			}
			#endregion

			#region Public Methods

			/// <summary>
			/// Assigns the cell value to the row object.
			/// </summary>
			public void ReadValue()
			{
				try
				{
					// this will pull the value out of the underlying field and
					// set it in our control.
					PushDataIntoControl(GetData());
				}
				catch (Exception ex)
				{
					this.DataRepeater.RaiseDataError(new DataRepeaterDataErrorEventArgs(this.DataRepeaterItem, this.Target, PropertyName, ex));
					// Assign a null value so we don't propogate the change to the data
					// when the user hits enter or tabs out of a cell:
					PushDataIntoControl(null);
				}
			}

			/// <summary>
			/// Assigns the row value to the cell.
			/// </summary>
			public void WriteValue()
			{
				// set the data into the backend from the control.
				SetData(PullDataFromControl());
			}
			#endregion

			#region IDispose Implementation
			public void Dispose()
			{
				// remove the handlers hooked up to each cell.
				PropertyDescriptor.RemoveValueChanged(Target, Control_ValueChanged);
				Target.Validating -= Control_Validating;
			}
			#endregion
		}
	}
}
