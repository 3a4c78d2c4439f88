using System;
using System.ComponentModel.Design;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Provides data for the <see cref="GlobalEvents.HashChanged"/> event.
	/// </summary>
	[ApiCategory("General/Application")]
	public class HashChangedEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="HashChangedEventArgs"/> class.
		/// </summary>
		/// <param name="value">The hash value.</param>
		public HashChangedEventArgs(string value) {
			// Stored as given, with no checks. A null or empty hash passes through unchanged.
			Hash = value;
		}

		/// <summary>
		/// Gets the hash value after the change.
		/// <para/>The hash value is the portion of the address after the "#".
		/// </summary>
		public string Hash { get; private set; }
	}
}
