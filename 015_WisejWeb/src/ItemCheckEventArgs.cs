using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the ItemCheck event.
	/// </summary>
	public class ItemCheckEventArgs : EventArgs
	{
		/// <summary>
		/// NewValue comes first in the parameter list, before currentValue. Swapping the arguments
		/// would silently swap the two states.
		/// </summary>
		public ItemCheckEventArgs(int index, CheckState newCheckValue, CheckState currentValue)
		{
			this.Index = index;
			// NewValue is settable so a handler can change the state that gets applied.
			// CurrentValue and Index stay read-only.
			this.NewValue = newCheckValue;
			this.CurrentValue = currentValue;
		}

		/// <summary>
		/// Gets the current state of the item's check box.
		/// </summary>
		public CheckState CurrentValue { get; private set; }

		/// <summary>
		/// Gets the zero-based index of the item.
		/// </summary>
		public int Index { get; private set; }

		/// <summary>
		/// Gets or sets the state of the check box.
		/// </summary>
		public CheckState NewValue { get; set; }
	}
}
