#if !ANDROID && !IOS
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Validation rule to ensure an integer input
	/// </summary>
	[ApiCategory("Extenders/Validation")]
	public class IntegerValidationRule : ValidationRule {

		/// <summary>
		/// Creates a new <see cref="IntegerValidationRule"/> instance.
		/// </summary>
		public IntegerValidationRule()
			: base("Integer") {
		}

		/// <summary>
		/// Validator name as it will appear in the "data-ruletype" attribute during client-side validation.
		/// </summary>
		[DefaultValue("Integer")]
		public override string Name {
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// Defines the minimum value allowed
		/// </summary>
		[DefaultValue((string)null)]
		public virtual long? MinimumValue { get; set; }

		/// <summary>
		/// Defines the maximum value allowed
		/// </summary>
		[DefaultValue((string)null)]
		public virtual long? MaximumValue { get; set; }

		/// <summary>
		/// Gets or sets a value that determines if a value is required when validating the input.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Required { get; set; }

		/// <summary>
		/// Evaluates the validation state of the control. 
		/// </summary>
		/// <param name="control">A <see cref="Control"/> containing the value to be validated.</param>
		/// <returns>true if the control successfully passed validation, otherwise false.</returns>
		public override bool OnValidating(Control control) {
			if (control == null) {
				throw new System.ArgumentNullException("control");
			}

			// get value from control and trim it
			string value = control.Text.Trim();

			// if value is empty
			//   if required, return false
			//   otherwise, return true since we can skip the rest of the validation
			if (value == "") {
				return (!this.Required);
			}

			long integerValue;
			if (long.TryParse(value, out integerValue)) {
				// fail if value is less than minimum
				if (this.MinimumValue != null && integerValue < this.MinimumValue) {
					return false;
				}

				// fail if value is greater than maximum
				if (this.MaximumValue != null && integerValue > this.MaximumValue) {
					return false;
				}

				// success! this is a valid integer input
				return true;
			}

			// failure, input was not an integer
			return false;
		}
	}
}
#endif
