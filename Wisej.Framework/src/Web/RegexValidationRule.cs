using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Wisej.Web
{
    /// <summary>
    /// Uses a regular expression to validate the value of a field.
    /// </summary>
    [ApiCategory("Extenders/Validation")]
    public class RegexValidationRule : ValidationRule
    {
        /// <summary>
        /// Stored compiled so an invalid pattern throws when the property is set, not at validation
        /// time.
        /// </summary>
        private Regex _validateExpression;
        private string _filterExpression;

        /// <summary>
        /// Constructor
        /// </summary>
        public RegexValidationRule()
            : base("Regex")
        {
        }

        /// <summary>
        /// Gets or sets the name of the validation rule.
        /// </summary>
        [DefaultValue("Regex")]
        public override string Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// Gets or sets the regular expression used to validate the value.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        public virtual string ValidateExpression
        {
            get => this._validateExpression?.ToString();
            set => this._validateExpression = value == null ? null : new Regex(value);
        }

        /// <summary>
        /// Gets or sets the regular expression used to block characters from
        /// being entered.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        public virtual string FilterExpression
        {
            get => this._filterExpression;
            // Compiled only to reject an invalid pattern early; the text itself is what gets
            // passed to the TextBox.
            set => this._filterExpression = value == null ? null : new Regex(value).ToString();
        }

        /// <summary>
        /// Checks if the control has a valid value.
        /// </summary>
        /// <param name="control">The control to be validated.</param>
        /// <returns>true if the control value is valid, otherwise false.</returns>
        public override bool OnValidating(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // No pattern means every value passes, including empty text.
            if (this._validateExpression == null)
                return true;

            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // The value is trimmed before matching, so leading or trailing spaces never affect the
            // result.
            var val = control.Text.Trim();

            return this._validateExpression.IsMatch(val);
        }

        /// <summary>
        /// Installs the <see cref="FilterExpression"/> event handler
        /// when the control is being rendered.
        /// </summary>
        /// <param name="control"></param>
        [Browsable(false)]
        public override void OnControlCreated(Control control)
        {
            if (!string.IsNullOrEmpty(this._filterExpression))
            {
                // if the filter expression is supported, install it.
                if (control is TextBox textbox)
                {
                    // Only a TextBox receives the filter; other controls ignore it silently.
                    textbox.Filter = this._filterExpression;
                }
            }
        }
    } // RegexValidationRule
} // Wisej.Web
