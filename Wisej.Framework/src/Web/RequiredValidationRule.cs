using System;
using System.ComponentModel;

namespace Wisej.Web
{
    /// <summary>
    /// Checks that at least one character has been entered.
    /// </summary>
    [ApiCategory("Extenders/Validation")]
    public class RequiredValidationRule : ValidationRule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RequiredValidationRule()
            : base("Required")
        {
        }

        /// <summary>
        /// Gets or sets the name of the validation rule.
        /// </summary>
        [DefaultValue("Required")]
        public override string Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// Gets or sets whether or not users must enter a value in this TextBox.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool Required { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to trim or not.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool Trim { get; set; } = true;

        /// <summary>
        /// Gets or sets the minimum required length.
        /// </summary>
        [DefaultValue(null)]
        public virtual int? MinimumLength { get; set; }

        /// <summary>
        /// Validates the value of the control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public override bool OnValidating(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // if the control is not required, return true in any case.
            if (!this.Required)
                return true;

            // if control is empty, it must not.
            var val = control.Text;

            // Trim applies before both the empty check and the length check, so "  a " has length
            // 1 when trimming.
            if (this.Trim)
                val = val.Trim();

            // Without a minimum, any non-empty text passes; with one, e.g. 3, "ab" fails and "abc"
            // passes; a minimum of 0 accepts empty text.
            return this.MinimumLength == null
                ? val != ""
                : (val.Length >= this.MinimumLength);
        }
    } // RequiredValidationRule
} // Wisej.Web
