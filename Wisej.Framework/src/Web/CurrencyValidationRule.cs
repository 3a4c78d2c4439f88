#if !ANDROID && !IOS
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Validation rule to ensure a currency input
	/// </summary>
	[ApiCategory("Extenders/Validation")]
	public class CurrencyValidationRule : ValidationRule {

		private NumberFormatInfo _format;

		/// <summary>
		/// Creates a new <see cref="CurrencyValidationRule"/> instance.
		/// </summary>
		public CurrencyValidationRule()
			: base("Currency") {
		}

		/// <summary>
		/// Validator name as it will appear in the "data-ruletype" attribute during client-side validation.
		/// </summary>
		[DefaultValue("Currency")]
		public override string Name {
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// Defines the character to use for the currency symbol. Defaults to the local currency symbol.
		/// </summary>
		[DefaultValue((string)null)]
		public virtual string CurrencySymbol { get; set; }

		/// <summary>
		/// Defines the minimum amount allowed
		/// </summary>
		[DefaultValue((string)null)]
		public virtual decimal? MinimumValue { get; set; }

		/// <summary>
		/// Defines the maximum amount allowed
		/// </summary>
		[DefaultValue((string)null)]
		public virtual decimal? MaximumValue { get; set; }

		/// <summary>
		/// Defines the number of decimal digits allowed on the input
		/// </summary>
		[DefaultValue((string)null)]
		public virtual int? DecimalDigits { get; set; }

		/// <summary>
		/// Gets or sets a value that determines if a value is required when validating the input.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Required { get; set; }

		/// <summary>
		/// Gets or sets a value that determines if the control will be formatted as a currency value when the <see cref="OnValidated"/> method is called.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Format { get; set; }

		/// <summary>
		/// Evaluates the validation state of the control. 
		/// </summary>
		/// <param name="control">A <see cref="Control"/> containing the value to be validated.</param>
		/// <returns>true if the control successfully passed validation, otherwise false.</returns>
		public override bool OnValidating(Control control) {
			if (control == null) {
				throw new ArgumentNullException("control");
			}

			// get value from control and trim it
			string value = control.Text.Trim();

			// if value is empty
			//   if required, return false
			//   otherwise, return true since we can skip the rest of the validation
			if (value == "") {
				return (!this.Required);
			}

			// get the appropriate format thats been customized as specified
			var provider = GetFormatProvider();

			decimal currencyValue;
			if (decimal.TryParse(value, NumberStyles.Currency, provider, out currencyValue)) {
				// fail if value is less than minimum
				if (this.MinimumValue != null && currencyValue < this.MinimumValue) {
					return false;
				}

				// fail if value is greater than maximum
				if (this.MaximumValue != null && currencyValue > this.MaximumValue) {
					return false;
				}

				// fail if control supports decimal digits and there are more than the specified amount
				if (this.DecimalDigits != null) {
					int dp = BitConverter.GetBytes(Decimal.GetBits(currencyValue)[3])[2];
					if (dp > this.DecimalDigits) {
						return false;
					}
				}

				// yay, value passed all validation!
				return true;
			}

			// value wasn't a decimal
			return false;

		}

		private NumberFormatInfo GetFormatProvider() {
			var currencyFormat = CultureInfo.CurrentCulture.NumberFormat;

			if (this.CurrencySymbol == null && this.DecimalDigits == null) {
				return currencyFormat;
			}

			string symbol = this.CurrencySymbol ?? currencyFormat.CurrencySymbol;
			int digits = this.DecimalDigits ?? currencyFormat.CurrencyDecimalDigits;

			if (_format == null || _format.CurrencySymbol != symbol || _format.CurrencyDecimalDigits != digits) {
				_format = (NumberFormatInfo)currencyFormat.Clone();
				_format.CurrencySymbol = symbol;
				_format.CurrencyDecimalDigits = digits;
			}

			return _format;
		}

		/// <summary>
		/// Evaluates the validation state of the control and when <see cref="Format"/> is true it formats the 
		/// control value as a currency value.
		/// </summary>
		/// <param name="control"></param>
		public override void OnValidated(Control control) {
			// put it in the simplest format for the client according to it's customized currency symbol
			if (Format) {
				var provider = GetFormatProvider();
				decimal currencyValue;
				if (Decimal.TryParse(control.Text, NumberStyles.Currency, provider, out currencyValue)) {
					control.Text = currencyValue.ToString("c", provider);
				}
			}

			base.OnValidated(control);
		}
	}
}
#endif
