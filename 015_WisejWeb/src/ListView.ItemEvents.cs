using System;

using Wisej.Core;

namespace Wisej.Web
{
	public partial class ListView : Control, IWisejControl {

		/// <summary>
		/// Processes the doubleclick web event.
		/// </summary>
		private void ProcessItemDoubleClickWebEvent(WisejEventArgs e) {
			// A missing Index becomes -1, so the test below skips the event instead of indexing
			// Items with null; indexes past the end of Items are skipped as well.
			dynamic index = e.Parameters.Index ?? -1;
			if (index > -1 && index < Items.Count) {
				OnItemDoubleClick(new ItemClickEventArgs(Items[index], MouseButtons.Left, 2));
			}
		}

		/// <summary>
		/// Processes the mouserover web event.
		/// </summary>
		private void ProcessItemOverWebEvent(WisejEventArgs e) {
			dynamic index = e.Parameters.Index ?? -1;
			if (index > -1) {
				OnItemMouseHover(new ItemMouseHoverEventArgs(Items[index]));
			}
		}

		/// <summary>
		/// Processes the clickcheck web event.
		/// </summary>
		private void ProcessItemCheckWebEvent(WisejEventArgs e) {
			// Clicks on the check area are ignored unless check marks are shown.
			if (CheckBoxes) {
				dynamic index = e.Parameters.Index ?? -1;
				if (index > -1 && index < Items.Count) {
					var item = Items[index];
					// Flips the current state rather than setting it, so each event toggles once.
					item.Checked = !item.Checked;
				}
			}
		}

		/// <summary>
		/// Processes the 'BeginEdit' event.
		/// </summary>
		private void ProcessBeginEditWebEvent(WisejEventArgs e) {
			dynamic index = e.Parameters.Index ?? -1;
			if (index > -1) {
				Items[index].BeginEdit();
			}
		}
	}
}
