using System;
using System.ComponentModel;

namespace Wisej.Web
{
    /// <summary>
    /// Checks that the value is a valid telephone number.
    /// </summary>
    [ApiCategory("Extenders/Validation")]
    public class TelephoneValidationRule : ValidationRule
    {
        private MaskedTextProvider _maskProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        public TelephoneValidationRule()
            : base("Telephone")
        {
            // An empty mask leaves the provider null, so any non-empty value is accepted.
            this.Mask = "";
        }

        /// <summary>
        /// Gets or sets the name of the validation rule.
        /// </summary>
        [DefaultValue("Telephone")]
        public override string Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// Gets or sets the mask value.
        /// </summary>
        [DefaultValue("")]
        public virtual string Mask
        {
            get => this._maskProvider?.Mask ?? "";
            set
            {
                this._maskProvider = string.IsNullOrEmpty(value)
                    ? null
                    : new MaskedTextProvider(value);
            }
        }

        /// <summary>
        /// Set to true to require the telephone number.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool Required { get; set; }

        /// <summary>
        /// Set to true to format the value according to the mask.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool Format { get; set; }

        /// <summary>
        /// Gets the instance of the MaskedTextProvider.
        /// </summary>
        public MaskedTextProvider MaskedTextProvider => this._maskProvider;

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public override bool OnValidating(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            var val = control.Text.Trim();

            // Empty text passes unless Required, and the mask is not applied to it.
            if (val == "")
            {
                return !this.Required;
            }
            else if (this._maskProvider == null)
            {
                return true;
            }
            else
            {
                // Set fails when the text does not fit the mask; the provider keeps the last
                // value, which OnValidated formats.
                if (!this._maskProvider.Set(val))
                    return false;
            }

            // A partial entry that fits the mask still fails until every required position is
            // filled.
            return this._maskProvider.MaskCompleted;
        }

        /// <summary>
        /// Formats the control value according to the mask.
        /// </summary>
        /// <param name="control"></param>
        public override void OnValidated(Control control)
        {
            if (this.Format && this._maskProvider != null)
            {
                // Uses the provider state from the last OnValidating call, so it relies on
                // validation running first.
                control.Text = this._maskProvider.ToString();
            }

            base.OnValidated(control);
        }

    } // TelephoneValidationRule
} // Wisej.Web
