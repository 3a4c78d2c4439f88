namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using Wisej.Base;
	using Wisej.Core;

    /// <summary>
    /// Provides data for the error changed event of an error provider.
    /// </summary>
    [ApiCategory("Extenders/ErrorProvider")]
	public class ErrorProviderErrorChangedEventArgs : CancelEventArgs
	{
        /// <summary>
        /// Throws ArgumentNullException when control is null; error may be null and is stored as
        /// given.
        /// </summary>
        public ErrorProviderErrorChangedEventArgs(Control control, string error)
		{
            if (control == null)
                throw new ArgumentNullException("control");

            this.Control = control;
			// Error stays settable so handlers can replace the message before it is applied.
			this.Error = error;
		}

        /// <summary>
        /// The control whose error changed.
        /// </summary>
        public Control Control { get; private set; }

        /// <summary>
        /// The error message.
        /// </summary>
        public string Error { get; set; }
	}
}
