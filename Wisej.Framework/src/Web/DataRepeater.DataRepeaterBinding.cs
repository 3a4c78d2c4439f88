using System;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Web
{
	public partial class DataRepeater
	{
		/// <summary>
		/// Represents a data-driven binding that is used in a DataRepeater.
		/// </summary>
		/// <seealso cref="Wisej.Web.DataRepeater.DataRepeaterBindingBase" />
		internal class DataRepeaterBinding : DataRepeaterBindingBase
		{
			/// <summary>
			/// The data manager for this repeater.
			/// </summary>
			private DataDataManager DataManager;

			/// <summary>
			/// Initializes a new instance of the <see cref="DataRepeaterBinding" /> class.
			/// </summary>
			/// <param name="repeater">The parent repeater.</param>
			/// <param name="target">The target control.</param>
			/// <param name="binding">The binding.</param>
			/// <param name="repeaterItem">The repeater item.</param>
			public DataRepeaterBinding(DataRepeater repeater, Control target, Binding binding, DataRepeaterItem repeaterItem)
				: base(repeater, target, binding, repeaterItem)
			{
				// Valid only while a DataDataManager is active; the cast fails if the binding is
				// built under another manager.
				this.DataManager = (DataDataManager)repeater.DataManager;
			}

			/// <summary>
			/// Gets the data for the control from the DataRepeater.
			/// </summary>
			/// <returns></returns>
			protected override object GetData()
			{
				var dataManager = this.DataManager;
				var rowIndex = this.DataRepeaterItem.ItemIndex;
				// Recycled panels with ItemIndex -1 or a stale index past the end read as null.
				if (rowIndex > -1 && rowIndex < dataManager.Count)
				{
					var propertyDescriptor = PropertyDescriptor;
					if (propertyDescriptor != null)
					{
						// No BindingField, assume the whole field is the source object and its value will be the reference object.
						if (String.IsNullOrWhiteSpace(this.BindingField))
						{
							var value = dataManager.GetRow(rowIndex);
							return FormatObject(value, propertyDescriptor.PropertyType, null, propertyDescriptor.Converter);
						}

						// BindingField indicate the property in the source object that will be the value.
						var columnPropertyDescriptor = dataManager.GetField(BindingField);
						if (columnPropertyDescriptor != null)
						{
							var reference = dataManager.GetRow(rowIndex);
							var value = columnPropertyDescriptor.GetValue(reference);
							return FormatObject(value, propertyDescriptor.PropertyType, columnPropertyDescriptor.Converter, propertyDescriptor.Converter);
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Sets the data from the control into the DataRepeater.
			/// </summary>
			/// <param name="data"></param>
			protected override void SetData(object data)
			{
				var dataManager = this.DataManager;
				var rowIndex = this.DataRepeaterItem.ItemIndex;
				if (rowIndex > -1 && rowIndex < dataManager.Count)
				{
					var columnPropertyDescriptor = dataManager.GetField(BindingField);
					if (columnPropertyDescriptor != null)
					{
						var reference = dataManager.GetRow(rowIndex);
						var propertyDescriptor = PropertyDescriptor;
						object value;
						value = ParseObject(data, columnPropertyDescriptor.PropertyType, columnPropertyDescriptor.Converter, propertyDescriptor.Converter);
						columnPropertyDescriptor.SetValue(reference, value);
					}
				}
			}

			#region Support Methods

			private object FormatObject(object value, Type targetType, TypeConverter sourceConverter, TypeConverter targetConverter)
			{
				if (sourceConverter == null && value != null)
				{
					sourceConverter = TypeDescriptor.GetConverter(value.GetType());
				}
				if (targetConverter == null && targetType != null)
				{
					targetConverter = TypeDescriptor.GetConverter(targetType);
				}

				ConvertEventArgs e = new ConvertEventArgs(value, targetType);
				if (FormatHandler != null)
				{
					FormatHandler.DynamicInvoke(new object[] { this, e });
				}

				if (FormattingEnabled)
				{
					// A Format handler that replaced the value wins over the formatter.
					if (e.Value != value)
						return e.Value;

					return Formatter.FormatObject(value, targetType, sourceConverter, targetConverter, FormatString, FormatInfo, NullValue, DataSourceNullValue);
				}

				if (e.Value != null)
				{
					// With formatting off, a handler result is used only when it already has the
					// target type; otherwise the raw value goes to the formatter.
					if (e.Value.GetType().IsSubclassOf(targetType) ||
						e.Value.GetType() == targetType)
					{
						return e.Value;
					}
				}

				return Formatter.FormatObject(value, targetType, sourceConverter, targetConverter, null, null, null, this.Binding?.DataSourceNullValue);
			}

			private object ParseObject(object value, Type targetType, TypeConverter sourceConverter, TypeConverter targetConverter)
			{
				if (sourceConverter == null && value != null)
				{
					sourceConverter = TypeDescriptor.GetConverter(value.GetType());
				}
				if (targetConverter == null && targetType != null)
				{
					targetConverter = TypeDescriptor.GetConverter(targetType);
				}
				ConvertEventArgs e = new ConvertEventArgs(value, targetType);
				if (ParseHandler != null)
				{
					ParseHandler.DynamicInvoke(new object[] { this, e });
				}

				if (FormattingEnabled)
				{
					if (e.Value != value)
						return e.Value;

					return Formatter.ParseObject(value, targetType, value?.GetType() ?? typeof(object), sourceConverter, targetConverter, FormatString, FormatInfo, NullValue, DataSourceNullValue);
				}

				if (e.Value != null)
				{
					// DBNull from a Parse handler is passed through as is, to be stored as a
					// database null.
					if (e.Value is DBNull ||
						e.Value.GetType().IsSubclassOf(targetType) ||
						e.Value.GetType() == targetType)
					{
						return e.Value;
					}
				}

				return Formatter.ParseObject(value, targetType, value?.GetType() ?? typeof(object), sourceConverter, targetConverter, FormatInfo, NullValue, DataSourceNullValue);
			}
			#endregion
		}
	}
}
