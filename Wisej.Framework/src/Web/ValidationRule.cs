#if !ANDROID && !IOS
using System;
using System.ComponentModel;
using System.Web;
using System.Drawing.Design;

namespace Wisej.Web {
	/// <summary>
	/// Base validation rule that accepts a container and controller and determines valid state.
	/// </summary>
	[ApiCategory("Extenders/Validation")]
	[TypeConverter("Wisej.Design.ValidationRuleConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public abstract class ValidationRule {
		private IErrorProvider _errorProvider;

		/// <summary>
		/// When overridden in a derived class, evaluates the validation state of the control. 
		/// </summary>
		/// <param name="control">A <see cref="Control"/> containing the value to be validated.</param>
		/// <returns>true if the control successfully passed validation, otherwise false.</returns>
		public abstract bool OnValidating(Control control);

		/// <summary>
		/// Gets or sets a value indicating whether this rule is active.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		public virtual bool Enabled { get; set; } = true;

		/// <summary>
		/// Creates a new <see cref="ValidationRule"/> instance.
		/// </summary>
		public ValidationRule() {
		}

		/// <summary>
		/// Creates a new <see cref="ValidationRule"/> instance and sets specified parameters.
		/// </summary>
		/// <param name="name">Validation rule name. Used for client side validation attribute.</param>
		/// <param name="invalidMessage">Default invalid message.</param>
		public ValidationRule(string name, string invalidMessage = null) {
			this.Name = name;
			this.InvalidMessage = invalidMessage;
		}

		/// <summary>
		/// Validator name as it will appear in the "data-ruletype" attribute during client-side validation.
		/// </summary>
		[DefaultValue((string)null)]
		public virtual string Name { get; set; }

		/// <summary>
		/// Invalid message that will be displayed to the user.
		/// </summary>
		[Localizable(true)]
		[DefaultValue((string)null)]
		public virtual string InvalidMessage { get; set; }

		/// <summary>
		/// Error Provider that will be used to display the error.
		/// </summary>
		[DefaultValue((string)null)]
		public virtual IErrorProvider ErrorProvider {
			get { return _errorProvider; }
			set { _errorProvider = value; }
		}

		/// <summary>
		/// Evaluates the validation state of the control and allows the rule to reformat the control value.
		/// </summary>
		/// <param name="control"></param>
		public virtual void OnValidated(Control control) {
		}

		/// <summary>
		/// Evaluates the validation state of the control after it's created.
		/// </summary>
		/// <param name="control"></param>
		public virtual void OnControlCreated(Control control) {
		}
	}
}
#endif
