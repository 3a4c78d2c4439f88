namespace Wisej.Web
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Provides data for the <see cref='Wisej.Web.Validation.Validating'/> and 
    /// <see cref='Wisej.Web.Validation.Validated'/> events of a <see cref='Wisej.Web.Validation'/>.
    /// </summary>
    [ApiCategory("Extenders/Validation")]
    public class ValidationEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Only the framework creates these; control must not be null, while rules is stored as
        /// passed and may be null.
        /// </summary>
        internal ValidationEventArgs(Control control, ValidationRule[] rules)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            // Control and Rules are fixed after construction; only Cancel and InvalidMessage are
            // meant to be changed by handlers.
            this.Control = control;
            this.Rules = rules;
        }

        /// <summary>
        /// The control to validate.
        /// </summary>
        public Control Control { get; private set; }

        /// <summary>
        /// The rules to validate for the control.
        /// </summary>
        public ValidationRule[] Rules { get; private set; }

        /// <summary>
        /// The message to show in the tooltip of the validated control.
        /// </summary>
        public string InvalidMessage { get; set; }
    }
}
