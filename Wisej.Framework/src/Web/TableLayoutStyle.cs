namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;
	using System.Reflection;

	/// <summary>
	///  Specifies the size of a row or column in a TableLayoutPanel.
	/// </summary>
	[TypeConverter(typeof(Web.TableLayoutStyle.StyleConverter))]
	public abstract class TableLayoutStyle
	{
		/// <summary>
		///  The wrapped style.
		/// </summary>
		protected System.Windows.Forms.TableLayoutStyle _target;

		/// <summary>
		///  Constructor for TableLayoutStyle.
		/// </summary>
		protected TableLayoutStyle()
		{
		}

		/// <summary>
		///  Constructor for TableLayoutStyle.
		/// </summary>
		internal TableLayoutStyle(System.Windows.Forms.TableLayoutStyle style)
		{
			// Every member reads and writes this wrapped style, so a style built with the
			// protected constructor needs _target set before any property is used.
			_target = style;
		}

		[DefaultValue(SizeType.AutoSize)]
		/// <summary>
		///  The SizeType for this row or column.
		/// </summary>
		public SizeType SizeType
		{
			// The enum is cast by its numeric value, so the values of both SizeType enums must
			// stay aligned.
			get { return (SizeType)_target.SizeType; }
			set { _target.SizeType = (System.Windows.Forms.SizeType)value; }
		}

		/// <summary>
		///  The height or width for this row or column. When constructed this can be a 
		///  percentage or absolute size.
		/// </summary>
		internal float Size
		{
			get
			{
				// Dispatches on the runtime type; any other subclass gets a Size of 0 and ignores
				// writes.
				if (this is RowStyle)
				{
					return ((RowStyle)this).Height;
				}
				else if (this is ColumnStyle)
				{
					return ((ColumnStyle)this).Width;
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if (this is RowStyle)
				{
					((RowStyle)this).Height = value;
				}
				else if (this is ColumnStyle)
				{
					((ColumnStyle)this).Width = value;
				}
			}
		}

		/// <summary>
		///  Indicates if we should serialize the Size property.
		/// </summary>
		private bool ShouldSerializeSize()
		{
			// Auto-sized rows and columns carry no size, so only Absolute and Percent sizes are
			// written out.
			return SizeType != SizeType.AutoSize;
		}

		/// <summary>
		///  Converts a windows forms style to the equivalent style.
		/// </summary>
		/// <param name="value">The style to convert.</param>
		public static implicit operator TableLayoutStyle(System.Windows.Forms.TableLayoutStyle value)
		{
			// Each conversion makes a new wrapper around the same target, so two conversions give
			// distinct objects that share state.
			if (value is System.Windows.Forms.RowStyle)
			{
				return new RowStyle((System.Windows.Forms.RowStyle)value);
			}
			else if (value is System.Windows.Forms.ColumnStyle)
			{
				return new ColumnStyle((System.Windows.Forms.ColumnStyle)value);
			}
			// Any Windows Forms style that is neither a row nor a column style cannot be wrapped.
			throw new InvalidCastException();
		}

		/// <summary>
		///  Returns the wrapped windows forms style.
		/// </summary>
		/// <param name="value">The style to convert.</param>
		public static implicit operator System.Windows.Forms.TableLayoutStyle(TableLayoutStyle value)
		{
			// Unwraps without a copy, so changes on either side are seen by the other.
			return value._target;
		}

		/// <summary>
		///  TypeConverter for TableLayoutStyle.  Needed to control the custom
		///  serialization that we do on our derived types.
		/// </summary>
		internal class StyleConverter : TypeConverter
		{
			/// <summary>
			///  Constructor for StyleConverter.
			/// </summary>
			public StyleConverter()
			{
			}
			/// <summary>
			///  Returns whether this converter can convert the object to the specified type.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// Reports InstanceDescriptor support so the designer serializer emits constructor
				// calls for styles.
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			///  Converts the given object to another type.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}

				if (destinationType == typeof(InstanceDescriptor) && value is TableLayoutStyle)
				{
					Type valueType = value.GetType();
					ConstructorInfo ctor = null;
					TableLayoutStyle style = (TableLayoutStyle)value;

					object[] values = null;
					switch ((style).SizeType)
					{
						case SizeType.AutoSize:
							// The parameterless constructor is chosen for AutoSize, so the
							// serialized code carries no size.
							ctor = valueType.GetConstructor(new Type[0]);
							values = new object[0];
							break;
						case SizeType.Absolute:
						case SizeType.Percent:
							// call the explict constructors so we can tell the difference
							ctor = valueType.GetConstructor(new Type[] { typeof(SizeType), typeof(int) });
							// Size is a float while the constructor looked up takes an int.
							values = new object[] { style.SizeType, style.Size };
							break;
						default:
							// A SizeType outside the three known values falls back to the default
							// conversion.
							return base.ConvertTo(context, culture, value, destinationType);
					}
					return new InstanceDescriptor(ctor, values);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
