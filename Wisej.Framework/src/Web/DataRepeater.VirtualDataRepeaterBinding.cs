using System;
using System.ComponentModel;

namespace Wisej.Web
{
	public partial class DataRepeater
	{
		/// <summary>
		/// Represents a binding used by a <see cref="DataRepeater" /> in virtual mode,
		/// where values are requested and pushed through the repeater events.
		/// </summary>
		internal class VirtualDataRepeaterBinding : DataRepeaterBindingBase
		{
			/// <summary>
			/// The initial value of the bound property on the target control.
			/// </summary>
			private object DefaultValue;

			/// <summary>
			/// Initializes a new instance of the <see cref="VirtualDataRepeaterBinding" /> class.
			/// </summary>
			/// <param name="repeater">The parent repeater.</param>
			/// <param name="target">The target control.</param>
			/// <param name="propertyName">Name of the bound property.</param>
			/// <param name="repeaterItem">The repeater item.</param>
			public VirtualDataRepeaterBinding(DataRepeater repeater, Control target, string propertyName, DataRepeaterItem repeaterItem)
				: base(repeater, target, propertyName, repeaterItem)
			{
				// Captures the target's value at construction, which becomes the default offered
				// to ItemValueNeeded handlers.
				this.DefaultValue = PropertyDescriptor.GetValue(Target);
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="VirtualDataRepeaterBinding" /> class.
			/// </summary>
			/// <param name="repeater">The parent repeater.</param>
			/// <param name="target">The target control.</param>
			/// <param name="binding">The binding.</param>
			/// <param name="repeaterItem">The repeater item.</param>
			public VirtualDataRepeaterBinding(DataRepeater repeater, Control target, Binding binding, DataRepeaterItem repeaterItem)
				: base(repeater, target, binding, repeaterItem)
			{
				this.DefaultValue = PropertyDescriptor.GetValue(Target);
			}

			/// <summary>
			/// Requests the value for the control from the DataRepeater.
			/// </summary>
			/// <returns></returns>
			protected override object GetData()
			{
				// The handler gets the panel's current ItemIndex, which changes as panels are
				// recycled.
				var e = new DataRepeaterItemValueEventArgs(this.DataRepeaterItem.ItemIndex, Target, PropertyName, this.DefaultValue);
				var propertyDescriptor = PropertyDescriptor;
				this.DataRepeater.RaiseItemValueNeeded(e);
				return FormatObject(e.Value, propertyDescriptor.PropertyType);
			}

			/// <summary>
			/// Pushes the value from the control to the DataRepeater.
			/// </summary>
			/// <param name="data"></param>
			protected override void SetData(object data)
			{
				var propertyDescriptor = PropertyDescriptor;
				data = ParseObject(data, propertyDescriptor.PropertyType);
				var e = new DataRepeaterItemValueEventArgs(this.DataRepeaterItem.ItemIndex, Target, PropertyName, data);
				this.DataRepeater.RaiseItemValuePushed(e);
			}

			#region Support Methods

			private object FormatObject(object value, Type targetType)
			{
				var sourceConverter = value != null ? TypeDescriptor.GetConverter(value.GetType()) : null;
				var targetConverter = TypeDescriptor.GetConverter(targetType);

				if (this.Binding != null)
				{
					ConvertEventArgs e = new ConvertEventArgs(value, targetType);
					FormatHandler?.DynamicInvoke(new object[] { this, e });

					if (FormattingEnabled)
					{
						if (e.Value != value)
							return e.Value;

						return Formatter.FormatObject(value, targetType, sourceConverter, targetConverter, FormatString, FormatInfo, NullValue, DataSourceNullValue);
					}

					if (e.Value != null)
					{
						if (e.Value.GetType().IsSubclassOf(targetType) ||
							e.Value.GetType() == targetType)
						{
							return e.Value;
						}
					}

					return Formatter.FormatObject(value, targetType, sourceConverter, targetConverter, null, null, null, DataSourceNullValue);
				}

				// Bindings made from a DefaultBindingProperty have no Binding, so a plain
				// conversion is used without format strings or null values.
				return Formatter.FormatObject(value, targetType, sourceConverter, targetConverter, null, null, null, null);
			}

			private object ParseObject(object value, Type targetType)
			{
				var sourceConverter = value != null ? TypeDescriptor.GetConverter(value.GetType()) : null;
				var targetConverter = TypeDescriptor.GetConverter(targetType);

				if (this.Binding != null)
				{
					ConvertEventArgs e = new ConvertEventArgs(value, targetType);
					ParseHandler?.DynamicInvoke(new object[] { this, e });

					if (FormattingEnabled)
					{
						if (e.Value != value)
							return e.Value;

						// The converter arguments are passed here in the opposite order from the
						// bound-mode ParseObject.
						return Formatter.ParseObject(value, targetType, value?.GetType(), targetConverter, sourceConverter, FormatString, FormatInfo, NullValue, DataSourceNullValue);
					}

					if (e.Value != null)
					{
						if (e.Value is DBNull ||
							e.Value.GetType().IsSubclassOf(targetType) ||
							e.Value.GetType() == targetType)
						{
							return e.Value;
						}
					}

					return Formatter.ParseObject(value, targetType, value?.GetType(), targetConverter, sourceConverter, FormatInfo, NullValue, DataSourceNullValue);
				}

				return Formatter.ParseObject(value, targetType, value?.GetType(), targetConverter, sourceConverter, (IFormatProvider)null, null, null);
			}
			#endregion
		}
	}
}
