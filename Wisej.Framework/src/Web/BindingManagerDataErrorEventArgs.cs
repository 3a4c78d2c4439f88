using System;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.BindingManagerDataErrorEventArgs"/> implementation.
	/// </summary>
	public class BindingManagerDataErrorEventArgs : EventArgs {
		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="exception"></param>
		public BindingManagerDataErrorEventArgs(Exception exception) {
			// Stored as given, null included.
			this.Exception = exception;
		}

		/// <summary>
		/// Gets the exception thrown by the error.
		/// </summary>
		public Exception Exception { get; private set; }
	}

}
