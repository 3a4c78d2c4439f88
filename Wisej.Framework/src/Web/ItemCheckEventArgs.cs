/*
 * Event data for a list item's check-state change. The index and current state are fixed at
 * construction, while NewValue stays writable after it.
 */
namespace Wisej.Web
{
	using System;
	using System.Windows.Forms;

	#region ItemCheckEventArgs

	[ApiCategory("Lists & Grids/CheckedListBox")]
	public class ItemCheckEventArgs : EventArgs
	{
		#region Constructors (1) 

		public ItemCheckEventArgs(int index, CheckState newCheckValue, CheckState currentValue)
		{
			Index = index;
			NewValue = newCheckValue;
			CurrentValue = currentValue;
		}

		#endregion Constructors 

		#region Properties (3) 

		public CheckState CurrentValue { get; private set; }

		public int Index { get; private set; }

		public CheckState NewValue { get; set; }

		#endregion Properties 
	}

	#endregion ItemCheckEventArgs 
}
