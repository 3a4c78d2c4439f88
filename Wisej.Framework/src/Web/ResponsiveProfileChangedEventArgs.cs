using System;
using System.ComponentModel.Design;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="Control.ResponsiveProfileChanged"/> and <see cref="Application.ResponsiveProfileChanged"/> events.
	/// </summary>
	[ApiCategory("General/Control")]
	[ApiCategory("General/Application")]
	public class ResponsiveProfileChangedEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponsiveProfileChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldValue">The previous <see cref="ResponsiveProfile"/> value.</param>
		/// <param name="newValue">The new <see cref="ResponsiveProfile"/> value.</param>
		public ResponsiveProfileChangedEventArgs(ClientProfile oldValue, ClientProfile newValue) {
			// The constructor takes the old value first but assigns the new one first. Both are
			// simply stored, so the order of the two assignments does not matter. Callers must
			// pass old, then new.
			CurrentProfile = newValue;
			PreviousProfile = oldValue;
		}

		/// <summary>
		/// Gets the new <see cref="ResponsiveProfile"/> value.
		/// </summary>
		public ClientProfile CurrentProfile { get; private set; }

		/// <summary>
		/// Gets the previous <see cref="ResponsiveProfile"/> value.
		/// </summary>
		public ClientProfile PreviousProfile { get; private set; }
	}
}
