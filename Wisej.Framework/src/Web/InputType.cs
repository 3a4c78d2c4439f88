using System;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the InputType option for the <see cref="TextBox"/> control.
	/// </summary>
	[TypeConverter(typeof(InputType.InputTypeConverter))]
	public class InputType
	{
		private TextBoxBase owner;
		private TextBoxType _type;
		private string _min;
		private string _max;
		private int? _step;
		private TextBoxMode _mode = TextBoxMode.Text;

		/// <summary>
		/// Initializes a new instance of the InputType class to default values.
		/// </summary>
		internal InputType(TextBoxBase owner)
		{
			// Update casts the owner to IWisejComponent, so a null owner is rejected at
			// construction.
			if (owner == null)
				throw new ArgumentNullException("owner");

			this.owner = owner;
		}

		/// <summary>
		/// Initializes a new instance of the InputType class not attached to a control, as the data grid cells use it.
		/// </summary>
		public InputType()
		{
		}

		/// <summary>
		/// Returns a copy of this InputType, not attached to any control.
		/// </summary>
		public object Clone()
		{
			var clone = (InputType)this.MemberwiseClone();
			clone.owner = null;
			return clone;
		}

		/// <summary>
		/// Specifies the type of <![CDATA[<input>]]> element to display.
		/// </summary>
		[DefaultValue(TextBoxType.Text)]
		[Description("Specifies the type of &lt;input&gt; element to display.")]
		public TextBoxType Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					_type = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Specifies the minimum value allowed.
		/// </summary>
		[DefaultValue(null)]
		[Description("Specifies the minimum value allowed.")]
		public string Min
		{
			get { return _min; }
			set
			{
				// An empty string is stored as null so that it matches the null default, leaving
				// "not set" with a single representation.
				if (value == string.Empty)
					value = null;

				if (_min != value)
				{
					_min = value;
					Update();
				}
			}
		}


		/// <summary>
		/// Specifies the maximum value allowed.
		/// </summary>
		[DefaultValue(null)]
		[Description("Specifies the maximum value allowed.")]
		public string Max
		{
			get { return _max; }
			set
			{
				if (value == string.Empty)
					value = null;

				if (_max != value)
				{
					_max = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Specifies the legal number intervals.
		/// </summary>
		[DefaultValue(null)]
		[Description("Specifies the legal number intervals.")]
		public int? Step
		{
			get { return _step; }
			set
			{
				if (_step != value)
				{
					_step = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Specifies the kind of virtual keyboard the browser shows for the input.
		/// </summary>
		[DefaultValue(TextBoxMode.Text)]
		[Description("Specifies the kind of virtual keyboard the browser shows for the input.")]
		public TextBoxMode Mode
		{
			get { return _mode; }
			set
			{
				if (_mode != value)
				{
					_mode = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the control that owns this input type.
		/// </summary>
		internal TextBoxBase Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		/// <summary>
		/// Every setter calls this only when the value really changes, so setting the same value
		/// again causes no update.
		/// </summary>
		private void Update()
		{
			if (this.owner != null)
			{
				var component = (IWisejComponent)this.owner;
				// Removing the cached "inputType" configuration entry, then marking the owner
				// dirty, makes the next update send the changed options again.
				if (component.Configuration != null)
					component.Configuration.Delete("inputType");

				component.IsDirty = true;
			}
		}

		/// <summary>
		/// Overridden. Displays type and content.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ", Type=" + this.Type;
		}

		/// <summary>
		/// Inner class that converts the InputType to its valid UI representations.
		/// </summary>
		public class InputTypeConverter : ExpandableObjectConverter
		{

			/// <summary>
			/// Override. Converts to the requested string representation.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				InputType inputType = value as InputType;

				if (destinationType == typeof(string))
				{
					// A null value is shown as the default text type.
					if (inputType == null)
						return TextBoxType.Text;

					// Only the options that are set are appended, e.g. Number with Min "0" and
					// Step 5 gives "Number, Min=0, Step=5".
					var s = inputType.Type.ToString();
					if (inputType.Min != null)
						s += ", Min=" + inputType.Min;

					if (inputType.Max != null)
						s += ", Max=" + inputType.Max;

					if (inputType.Step.HasValue)
						s += ", Step=" + inputType.Step.Value;

					return s;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// Override. Sorts the properties in fixed order.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// The designer lists the properties in this fixed order rather than
				// alphabetically.
				return base.GetProperties(context, value, attributes).Sort(new string[] { "Type", "Min", "Max", "Step" });
			}
		}
	}
}
