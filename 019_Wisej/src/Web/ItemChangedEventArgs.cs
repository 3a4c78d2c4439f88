using System;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.ItemChangedEventArgs"/> implementation.
	/// </summary>
	public class ItemChangedEventArgs : EventArgs {
		internal ItemChangedEventArgs(int index) {
			// Index as reported by the wrapped manager's ItemChanged event.
			this.Index = index;
		}

		/// <summary>
		/// Gets the index of the item that was changed.
		/// </summary>
		public int Index { get; private set; }
	}
}
