/*
 * Turns item-level events from the client into server-side ListView item events. Each handler maps
 * the client index through ToRealIndex and ignores indexes outside 0 to ItemCount-1. It then
 * raises the matching On method or acts on the item. The check handler moves a whole selection to
 * the focused item's next state image.
 */
using System;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	#region ListView

	public partial class ListView : Control
	{
		#region Events

		#region Processing Web Event

		private void ProcessItemClickWebEvent(WisejEventArgs e)
		{
			// A missing index becomes -1 before mapping, so the range check below rejects it.
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
			{
				var role = e.Role;
				var point = this.PointToClient(e.Pointer.Location);

				// The click count of 1 separates this from the double click handler, which passes
				// 2.
				OnItemClick(new ItemClickEventArgs(this.Items[index], e.Pointer.Button, 1, point.X, point.Y, role));
			}
		}

		private void ProcessItemDoubleClickWebEvent(WisejEventArgs e)
		{
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
			{
				var role = e.Role;
				var point = this.PointToClient(e.Pointer.Location);

				OnItemDoubleClick(new ItemClickEventArgs(this.Items[index], e.Pointer.Button, 2, point.X, point.Y, role));
			}
		}

		private void ProcessItemOverWebEvent(WisejEventArgs e)
		{
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
				OnItemMouseHover(new ItemMouseHoverEventArgs(this.Items[index]));
		}

		private void ProcessItemLeaveWebEvent(WisejEventArgs e)
		{
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
				OnItemMouseLeave(new ItemMouseHoverEventArgs(this.Items[index]));
		}

		private void ProcessItemsCheckWebEvent(WisejEventArgs e)
		{
			if (this.CheckBoxes)
			{
				var data = e.Parameters.Data;
				int[] selection = data.selection;
				int focusIndex = ToRealIndex(data.index ?? -1);

				if (selection != null && selection.Length > 0)
				{
					// The focused item is taken from data.index, then FocusIndex, then the first
					// selected index.
					if (focusIndex < 0)
						focusIndex = this.FocusIndex;

					if (focusIndex < 0)
						focusIndex = selection[0];

					if (focusIndex < 0 || focusIndex >= this.ItemCount)
						return;

					// With no StateImageList the limit is 2, so states 0 and 1 toggle, and an
					// unset -1 is clamped to 0 and becomes 1; with three images the states cycle
					// 0, 1, 2, 0.
					var newImageIndex = Math.Max(this.Items[focusIndex].StateImageIndex, 0) + 1;
					if (newImageIndex >= (this.StateImageList?.Images.Count ?? 2))
						newImageIndex = 0;

					for (var i = 0; i < selection.Length; i++)
					{
						if (selection[i] < 0 || selection[i] >= this.ItemCount)
							continue;

						// Every selected item gets the same new state, so mixed states converge,
						// and any nonzero state counts as checked.
						this.Items[selection[i]].StateImageIndex = newImageIndex;
						this.Items[selection[i]].Checked = newImageIndex > 0;
					}
				}
			}
		}

		private void ProcessItemDragWebEvent(WisejEventArgs e)
		{
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
				OnItemDrag(new ListViewItemDragEventArgs(e.Pointer.Button, this.Items[index]));
		}

		private void ProcessBeginEditWebEvent(WisejEventArgs e)
		{
			int index = ToRealIndex(e.Parameters.Index ?? -1);

			if (index > -1 && index < this.ItemCount)
				this.Items[index].BeginEdit();
		}

		#endregion

		#endregion
	}

	#endregion
}
