using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.BindingCompleteEventArgs"/> implementation.
	/// </summary>
	public class BindingCompleteEventArgs : CancelEventArgs {

		/// <summary>
		/// Values are copied once, so setting Cancel on this instance doesn't change source. The
		/// enums are cast by numeric value. source.Binding must be a Wisej Binding or null, or the
		/// cast throws InvalidCastException.
		/// </summary>
		internal BindingCompleteEventArgs(System.Windows.Forms.BindingCompleteEventArgs source)
			: this((Binding)source.Binding, (BindingCompleteState)source.BindingCompleteState, (BindingCompleteContext)source.BindingCompleteContext, source.ErrorText, source.Exception, source.Cancel) {
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="binding"></param>
		/// <param name="state"></param>
		/// <param name="context"></param>
		/// <param name="errorText"></param>
		/// <param name="exception"></param>
		/// <param name="cancel"></param>
		public BindingCompleteEventArgs(Binding binding, BindingCompleteState state, BindingCompleteContext context, string errorText, Exception exception, bool cancel) {
			// All overloads end here. Overloads that take errorText default Cancel to true,
			// whether or not an exception is passed. The three-argument overload uses an empty
			// ErrorText, no exception and Cancel false.
			this.Binding = binding;
			this.BindingCompleteState = state;
			this.BindingCompleteContext = context;
			this.ErrorText = errorText;
			this.Exception = exception;
			// Cancel is inherited from CancelEventArgs and stays settable by handlers.
			this.Cancel = cancel;
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="binding"></param>
		/// <param name="state"></param>
		/// <param name="context"></param>
		/// <param name="errorText"></param>
		/// <param name="exception"></param>
		public BindingCompleteEventArgs(Binding binding, BindingCompleteState state, BindingCompleteContext context, string errorText, Exception exception)
			: this(binding, state, context, errorText, exception, true) {
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="binding"></param>
		/// <param name="state"></param>
		/// <param name="context"></param>
		/// <param name="errorText"></param>
		public BindingCompleteEventArgs(Binding binding, BindingCompleteState state, BindingCompleteContext context, string errorText)
			: this(binding, state, context, errorText, null, true) {
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="binding"></param>
		/// <param name="state"></param>
		/// <param name="context"></param>
		public BindingCompleteEventArgs(Binding binding, BindingCompleteState state, BindingCompleteContext context)
			: this(binding, state, context, string.Empty, null, false) {
		}

		/// <summary>
		/// Gets the binding associated with this event.
		/// </summary>
		public Binding Binding { get; private set; }

		/// <summary>
		/// Gets the direction of the binding operation.
		/// </summary>
		public BindingCompleteContext BindingCompleteContext { get; private set; }

		/// <summary>
		/// Gets the completion state of the binding operation.
		/// </summary>
		public BindingCompleteState BindingCompleteState { get; private set; }

		/// <summary>
		/// Gets the text description of the error that occurred during the binding operation.
		/// </summary>
		public string ErrorText { get; private set; }

		/// <summary>
		/// Gets the exception that occurred during the binding operation.
		/// </summary>
		public Exception Exception { get; private set; }
	}
}
