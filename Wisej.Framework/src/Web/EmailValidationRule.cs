#if !ANDROID && !IOS
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Validation rule to ensure a valid email input
	/// </summary>
	[ApiCategory("Extenders/Validation")]
	public class EmailValidationRule : ValidationRule {
		private static Regex _regex = new Regex(@"^[A-Za-z0-9\._-]+@([A-Za-z0-9\._-]+\.[A-Za-z]{2,6})$", RegexOptions.Compiled);

		/// <summary>
		/// Creates a new <see cref="EmailValidationRule"/> instance.
		/// </summary>
		public EmailValidationRule()
			: base("Email") {
		}

		/// <summary>
		/// Validator name as it will appear in the "data-ruletype" attribute during client-side validation.
		/// </summary>
		[DefaultValue("Email")]
		public override string Name {
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// Defines the whitelist of email domains that are valid. All other domains are invalid.
		/// If this property is set, it will be used instead of the <see cref="InvalidDomains"/> property.
		/// </summary>
		/// <example>
		/// <code>
		/// rule.ValidDomains = { "yahoo.com", "gmail.com", "aol.com" };
		/// </code>
		/// </example>
		[DefaultValue((string)null)]
		public virtual string[] ValidDomains { get; set; }

		/// <summary>
		/// Defines the blacklist of email domains that are not valid.
		/// </summary>
		/// <example>
		/// <code>
		/// rule.InvalidDomains = { "hotmail.com" };
		/// </code>
		/// </example>
		[DefaultValue((string)null)]
		public virtual string[] InvalidDomains { get; set; }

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

			// make sure email is valid
			var match = _regex.Match(value);
			if (!match.Success) {
				return false;
			}

			// if we have a list of valid domains
			//   make sure this domain is in our list of valid domains
			//   fail if it's not
			if (this.ValidDomains?.Length > 0) {
				string domain = match.Groups[1].Value;

				return this.ValidDomains.Contains(domain, StringComparer.InvariantCultureIgnoreCase);

			}
			// otherwise, we must have a list of invalid domains
			//   make sure this domain is not in our list of invalid domains
			//   fail if it is
			 else if (this.InvalidDomains?.Length > 0) {
				string domain = match.Groups[1].Value;

				return !this.InvalidDomains.Contains(domain, StringComparer.InvariantCultureIgnoreCase);
			}

			// yay, valid email!
			return true;
		}
	}
}
#endif
