using System;
using System.ComponentModel.Design;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="GlobalEvents.LicenseError"/> event.
	/// </summary>
	[ApiCategory("General/Application")]
	public class LicenseErrorEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseErrorEventArgs"/> class.
		/// </summary>
		/// <param name="error">The activation error message.</param>
		public LicenseErrorEventArgs(string error) {
			// The message is kept as passed. The constructor does not check it for null or empty.
			Error = error;
		}

		/// <summary>
		/// Gets the activation error message.
		/// </summary>
		public string Error { get; private set; }
	}
}
