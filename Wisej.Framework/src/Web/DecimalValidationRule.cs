using System;
using System.ComponentModel;

namespace Wisej.Web
{
    /// <summary>
    /// Checks that the value is a valid decimal number.
    /// </summary>
    [ApiCategory("Extenders/Validation")]
    public class DecimalValidationRule : ValidationRule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DecimalValidationRule()
            : base("Decimal")
        {
        }

        /// <summary>
        /// Gets or sets the name of the validation rule.
        /// </summary>
        [DefaultValue("Decimal")]
        public override string Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// Gets or sets the minimum number that can be accepted. The default is no minimum value.
        /// </summary>
        [DefaultValue(null)]
        public virtual decimal? MinimumValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum number that can be accepted. The default is no maximum value.
        /// </summary>
        [DefaultValue(null)]
        public virtual decimal? MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of allowed decimal digits. The default is null, no limit.
        /// </summary>
        [DefaultValue(null)]
        public virtual int? DecimalDigits { get; set; }

        /// <summary>
        /// Set to true to require the number.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool Required { get; set; }

        /// <summary>
        /// Set to true to format the value according to the number of decimal digits.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool Format { get; set; }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public override bool OnValidating(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // if control is empty, it must not.
            var val = control.Text.Trim();

            // Empty text passes unless Required, and no range or digit limits apply.
            if (val == "")
                return !this.Required;

            // Parsed with the current culture; text that does not parse fails.
            if (decimal.TryParse(val, out var result))
            {
                // check that the value is not less the minimum.
                if (this.MinimumValue != null && result < this.MinimumValue)
                    return false;

                // check that the value is not greater then the maximum.
                if (this.MaximumValue != null && result > this.MaximumValue)
                    return false;

                // check that the max number of decimal digits is not greater 
                // then the number of specified decimal digits.
                if (this.DecimalDigits != null)
                {
                    // decimal numbers have a scale component that determines
                    // the number of decimal digits.
                    var bits = Decimal.GetBits(result);
                    // The scale is in byte 2 of the flags word, i.e. the number of decimal digits
                    // as written: "1.50" has scale 2, so DecimalDigits 1 rejects it even though
                    // the value equals 1.5.
                    var scale = BitConverter.GetBytes(bits[3])[2];

                    // check that the value doesn't have too manu digits.
                    if (scale > this.DecimalDigits)
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Formats the value.
        /// </summary>
        /// <param name="control"></param>
        public override void OnValidated(Control control)
        {
            // Text is not trimmed here, unlike in OnValidating.
            if (this.Format && decimal.TryParse(control.Text, out var val))
            {
                // A null DecimalDigits gives "N", the culture's default digit count; 2 gives "N2",
                // e.g. 1234.5 becomes "1,234.50" in an English culture.
                control.Text = val.ToString($"N{this.DecimalDigits}");
            }

            base.OnValidated(control);
        }
    } // DecimalValidationRule
} // Wisej.Web
