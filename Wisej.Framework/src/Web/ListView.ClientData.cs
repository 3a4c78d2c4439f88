/*
 * Sends ListView changes from the server to the browser widget by queuing client calls with
 * Application.Post, so that several changes in one request become a single call. Bits in
 * listViewState act as pending flags: each Client method sets its bit, posts the call, and the
 * posted action clears it, except the reload bit, which stays set until the client asks for the
 * data count. Item updates, inserts and deletes build up in updatedItemsCache and go out as one
 * updateItems call, and a full reload takes their place once 16 are queued. Server indexes become
 * client indexes by leaving out items whose state has bit 0x20.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	#region Class ListView

	/// <summary>
	/// Represents the Windows list view control, which displays a collection of items that can be displayed using one of four different views.
	/// </summary>
	public partial class ListView : Control, IWisejDataStore
	{
		/// <summary>
		/// Adds the client events wired by the <see cref="ListView"/> to the configuration.
		/// </summary>
		/// <param name="config"></param>
		void WireWebEvents(dynamic config)
		{
			// The first group is always registered; the events added below are registered only
			// when dragging is allowed or a handler is attached, so the client sends them only
			// when something on the server will use them.
			dynamic wiredEvents = config.wiredEvents;
			wiredEvents.Add(
				"itemClick(Index)",
				"itemDblClick(Index)",
				"itemsCheck(Data)",
				"itemKeyDown",
				"beginEdit(Index)",
				"endEdit(Data)",
				"gridCellClick(Data)",
				"gridCellDblClick(Data)",
				"selectionChanged(Data)",
				"columnWidthChanged(Data)",
				"columnPositionChanged(Data)",
				"toolClick(Tool)",
				"search(Text)");

			if (this.AllowDrag == true)
				wiredEvents.Add("itemDrag(Index)");

			if (this.Events["ItemMouseHover"] != null)
				wiredEvents.Add("itemOver(Index)");

			if (this.Events["ItemMouseLeave"] != null)
				wiredEvents.Add("itemLeave(Index)");
			if (this.Events["DataUpdated"] != null)
				wiredEvents.Add("dataUpdated(Data)");
			if (this.Events["Scroll"] != null)
				wiredEvents.Add("scroll(Data)");
		}

		/// <summary>
		/// Refreshes the <see cref="ListView"/> control. 
		/// </summary>
		public void Refresh()
		{
			// Same as Refresh(false): the data is reloaded but child controls are not refreshed.
			this.Refresh(false);
		}

		/// <summary>
		/// Refreshes the <see cref="ListView"/> control.
		/// </summary>
		/// <param name="refreshChildren">
		/// true to refresh all of the child controls; otherwise, false.
		/// </param>
		public void Refresh(bool refreshChildren)
		{
			// Outside design mode the client reloads all items before the base refresh runs.
			if (!(this as IWisejComponent).DesignMode)
				this.ClientReloadData();

			base.Refresh(refreshChildren);
		}

		void ClientUpdateColumnsPosition()
		{
			// Calls made while the bit is set are dropped, so any number of calls before the
			// posted action runs produce one scheduleUpdateColumnsPosition call.
			if (this.IsUpdateSuspended)
				return;
			if (this.IsDisposed || this.Disposing)
				return;
			if (listViewState[0x10000000])
				return;

			listViewState[0x10000000] = true;
			Application.Post(() =>
			{
				Call("this.gridView.scheduleUpdateColumnsPosition");
				listViewState[0x10000000] = false;
			}); ;
		}

		void ClientScrollColumnIntoView(int colIndex)
		{
			// The index is captured by the first call; later calls made while the post is pending
			// are dropped, so that first column is the one scrolled into view.
			int columnIndexToScroll = colIndex;

			if (this.IsUpdateSuspended)
				return;
			if (listViewState[0x20000])
				return;
			if (this.IsDisposed || this.Disposing)
				return;

			listViewState[0x20000] = true;
			Application.Post(() =>
			{
				Call("scrollColVisible", columnIndexToScroll);
				listViewState[0x20000] = false;
			}); ;
		}

		void ClientEnsureVisible(int index)
		{
			int itemIndexToScroll = index;

			if (this.IsUpdateSuspended)
				return;
			// Same coalescing as the column scroll: the first requested index wins until the
			// posted ensureVisible runs, and it is then converted to a client index.
			if (listViewState[0x800000])
				return;
			if (this.IsDisposed || this.Disposing)
				return;

			listViewState[0x800000] = true;
			Application.Post(() =>
			{
				Call("ensureVisible", ToClientIndex(itemIndexToScroll));
				listViewState[0x800000] = false;
			}); ;
		}

		void ClientUpdateFocusedItem()
		{
			if (this.IsUpdateSuspended)
				return;
			if (listViewState[0x400000])
				return;
			// Focus updates are also skipped while bit 0x2000000 is set.
			if (listViewState[0x2000000])
				return;
			if (this.IsDisposed || this.Disposing)
				return;

			listViewState[0x400000] = true;
			Application.Post(() =>
			{
				// _focusedIndex is read when the post runs, not when it is queued, so the latest
				// focused item is sent.
				Call("setFocusedItem", ToClientIndex(this._focusedIndex));
				listViewState[0x400000] = false;
			}); ;
		}

		internal void ClientReloadData()
		{
			if (this.IsUpdateSuspended)
				return;
			// Bit 0x10000 is not cleared by the posted action; it stays set until the client calls
			// OnDataCount. Until then further reloads and all item pushes are skipped.
			if (listViewState[0x10000])
				return;
			if (this.IsDisposed || this.Disposing || !this.Created)
				return;

			listViewState[0x10000] = true;
			// Queued item actions are discarded because the reload replaces them.
			updatedItemsCache?.Clear();
			Application.Post(() =>
			{
				Call("reloadData");
			}); ;
		}

		void ClientUpdateItemSelection()
		{
			if (this.IsUpdateSuspended)
				return;
			if (listViewState[0x100000])
				return;
			if (this.IsDisposed || this.Disposing)
				return;

			listViewState[0x100000] = true;
			Application.Post(() =>
			{
				// The ranges are collected when the post runs, so they reflect the selection at
				// that moment.
				IList<SelectionRange> ranges = CollectItemSelectionRanges();

				// convert the indexes to the client indexes.
				if (ranges != null && ranges.Count > 0)
				{
					for (int i = 0, count = ranges.Count; i < count; i++)
					{
						var range = ranges[i];
						// Each end of a range is converted on its own; a single-item range is
						// converted once and both ends get that value.
						if (range.MinIndex != range.MaxIndex)
						{
							range.MinIndex = ToClientIndex(range.MinIndex);
							range.MaxIndex = ToClientIndex(range.MaxIndex);
						}
						else
						{
							range.MinIndex = range.MaxIndex = ToClientIndex(range.MinIndex);
						}
						ranges[i] = range;
					}
				}

				Call("setSelectionRanges", ranges);
				listViewState[0x100000] = false;
			});
		}

		private IList<SelectionRange> CollectItemSelectionRanges()
		{
			IList<SelectionRange> ranges = new List<SelectionRange>();

			// Selected indexes are merged into runs: with items 2, 3, 4 and 7 selected the result
			// is [2-4] and [7-7]. An index extends the last range only when it directly follows
			// that range's MaxIndex.
			if (VirtualMode)
			{
				if (_virtualItemState != null)
				{
					foreach (var kvp in _virtualItemState)
					{
						int lastMax;
						var state = kvp.Value;

						// Bit 0x1 is the selection flag for virtual items, the same bit Update
						// checks.
						if (state[0x1] == false)
							continue;

						if (ranges == null)
							ranges = new List<SelectionRange>();

						// Merging works only when the keys come in ascending order, so the result
						// depends on the order in which _virtualItemState is enumerated.
						lastMax = kvp.Key;

						if (ranges.Count > 0)
						{
							int i = ranges.Count - 1;
							SelectionRange last = ranges[i];
							if (last.MaxIndex == lastMax - 1)
							{
								last.MaxIndex = lastMax;
								ranges[i] = last;
								continue;
							}
						}

						ranges.Add(new SelectionRange { MinIndex = lastMax, MaxIndex = lastMax });
					}
				}
			}
			else
			{
				foreach (ListViewItem item in this.Items)
				{
					if (item.Selected == false)
						continue;

					if (ranges == null)
						ranges = new List<SelectionRange>();

					// Items are walked in collection order, so their indexes ascend and adjacent
					// selected items always merge.
					int lastMax = item.Index;

					if (ranges.Count > 0)
					{
						int i = ranges.Count - 1;
						SelectionRange last = ranges[i];
						if (last.MaxIndex == lastMax - 1)
						{
							last.MaxIndex = lastMax;
							ranges[i] = last;
							continue;
						}
					}

					ranges.Add(new SelectionRange { MinIndex = lastMax, MaxIndex = lastMax });
				}
			}

			return ranges;
		}

		internal void PushItemChanged(ListViewItem item)
		{
			if (this.IsUpdateSuspended)
				return;
			// No pushes while a reload is pending, during sorting, or while the client is reading
			// data, since the client will fetch fresh data anyway.
			if (listViewState[0x10000] || this.InSort || this.InDataRead)
				return;
			if (this.IsDisposed || this.Disposing || !this.Created)
				return;
			if ((this as IWisejComponent).DesignMode)
				return;

			// if the item has already been updated, skip so that no more than
			// one update for the same item is pushed to the client.
			if ((updatedItemsCache?.FindIndex(a => a.Item == item) ?? -1) > -1)
				return;

			// The cache holds at most 16 actions; when it is full it is cleared and the whole list
			// is reloaded instead, and the current change is not queued.
			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();
			else if (updatedItemsCache.Count == 16)
			{
				updatedItemsCache.Clear();
				this.ClientReloadData();
				return;
			}

			// The client index is computed now, when the change is queued, not when updateItems is
			// sent.
			updatedItemsCache.Add(new UpdateAction { Item = item, Index = ToClientIndex(item.Index), Type = UpdateAction.ActionType.Update });
			// Bit 0x80000 means an UpdateItems post is already queued, so only the first push in a
			// batch posts; UpdateItems clears the bit.
			if (this.listViewState[0x80000] == false)
			{
				Application.Post(() =>
				{
					this.UpdateItems();
				});
				this.listViewState[0x80000] = true;
			}
		}

		private void PushItemAdded(ListViewItem item)
		{
			if (this.IsUpdateSuspended)
				return;
			if (listViewState[0x10000] || this.InSort || this.InDataRead)
				return;
			if (this.IsDisposed || this.Disposing || !this.Created)
				return;
			if ((this as IWisejComponent).DesignMode)
				return;

			// Unlike an update, an insert is not deduplicated, so every add queues its own action.
			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();
			else if (updatedItemsCache.Count == 16)
			{
				updatedItemsCache.Clear();
				this.ClientReloadData();
				return;
			}

			updatedItemsCache.Add(new UpdateAction { Item = item, Index = ToClientIndex(item.Index), Type = UpdateAction.ActionType.Insert });
			if (this.listViewState[0x80000] == false)
			{
				Application.Post(() =>
				{
					this.UpdateItems();
				});
				this.listViewState[0x80000] = true;
			}
		}

		private void PushItemDeleted(ListViewItem item)
		{
			if (this.IsUpdateSuspended)
				return;
			if (listViewState[0x10000] || this.InSort || this.InDataRead)
				return;
			if (this.IsDisposed || this.Disposing || !this.Created)
				return;
			if ((this as IWisejComponent).DesignMode)
				return;

			// undo created and deleted actions.
			int index = updatedItemsCache?.FindIndex(a => a.Type == UpdateAction.ActionType.Insert && a.Item == item) ?? -1;
			// An item inserted and deleted within the same batch never reaches the client, so the
			// pending insert is removed and no delete is queued.
			if (index > -1)
			{
				updatedItemsCache.RemoveAt(index);
				return;
			}
			// A pending update for the item is dropped because the delete makes it pointless.
			index = updatedItemsCache?.FindIndex(a => a.Type == UpdateAction.ActionType.Update && a.Item == item) ?? -1;
			if (index > -1)
				updatedItemsCache.RemoveAt(index);

			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();
			else if (updatedItemsCache.Count == 16)
			{
				updatedItemsCache.Clear();
				this.ClientReloadData();
				return;
			}

			// The delete action carries no Item, only the client index the item had when it was
			// removed.
			updatedItemsCache.Add(new UpdateAction { Index = ToClientIndex(item.Index), Type = UpdateAction.ActionType.Delete });
			if (this.listViewState[0x80000] == false)
			{
				Application.Post(() =>
				{
					this.UpdateItems();
				});
				this.listViewState[0x80000] = true;
			}
		}

		private void UpdateItems()
		{
			if (this.IsDisposed || this.Disposing)
				return;

			// Bit 0x1000000 is set only while updateItems is being sent.
			this.listViewState[0x1000000] = true;
			try
			{
				if (updatedItemsCache != null && updatedItemsCache.Count > 0)
				{
					// A snapshot of the cache is sent, and the cache is cleared for the next
					// batch.
					Call("updateItems", updatedItemsCache.ToArray());
					updatedItemsCache.Clear();
				}
			}
			finally
			{
				// Clearing 0x80000 lets the next push queue a new UpdateItems post.
				this.listViewState[0x80000] = false;
				this.listViewState[0x1000000] = false;
			}
		}

		#region Handle Data Selection

		/// <summary>
		/// Updates the <see cref="Control"/> immediately.
		/// </summary>
		public override void Update()
		{
			// Only when the control is new: an existing selection is pushed to the client on its
			// first update, using bit 0x1 in virtual mode or the Selected property otherwise.
			if ((this as IWisejComponent).IsNew)
			{
				if (this.VirtualMode)
				{
					if (this._virtualItemState?.Any(o => o.Value[0x1]) == true)
						this.ClientUpdateItemSelection();
				}
				else
				{
					if (this.ItemCount > 0 && this.Items.Any(o => o.Selected))
						this.ClientUpdateItemSelection();
				}
			}

			base.Update();
		}

		#endregion

		#region Handle Item Indexes

		/// <summary>
		/// Translates a real index to a client index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		internal int ToClientIndex(int index)
		{
			// Negative indexes, such as -1 for no item, pass through unchanged.
			if (index < 0)
				return index;

			if (this.VirtualMode)
			{
				lock (this)
				{
					int count = 0;
					int total = this.VirtualListSize;

					// Each item before the index whose state has bit 0x20 is subtracted: with bit
					// 0x20 on items 0 and 2, real index 3 becomes client index 1.
					for (int i = 0; i < index; i++)
					{
						if (GetItemState(i)[0x20])
							count++;
					}
					index = index - count;
				}
			}
			else
			{
				lock (this.Items)
				{
					int count = 0;
					int total = this.ItemCount;

					for (int i = 0; i < index; i++)
					{
						if (GetItemState(i)[0x20])
							count++;
					}
					index = index - count;
				}
			}

			return index;
		}

		/// <summary>
		/// Translates a client index to a real index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		internal int ToRealIndex(int index)
		{
			if (index < 0)
				return index;

			if (this.VirtualMode)
			{
				lock (this)
				{
					int count = 0;
					int current = -1;
					int total = this.VirtualListSize;

					// The scan stops once the client index is reached, counting the 0x20 items
					// skipped on the way: with states normal, 0x20, normal, client index 1 stops
					// at item 2 with count 1 and returns real index 2.
					for (int i = 0; i < total && current < index; i++)
					{
						if (GetItemState(i)[0x20])
							count++;
						else
							current++;
					}
					index = index + count;
				}
			}
			else
			{
				lock (this.Items)
				{
					int count = 0;
					int current = -1;
					int total = this.ItemCount;

					for (int i = 0; i < total && current < index; i++)
					{
						if (GetItemState(i)[0x20])
							count++;
						else
							current++;
					}
					index = index + count;
				}
			}

			return index;
		}

		#endregion

		#region IWisejDataStore Members

		int IWisejDataStore.OnDataCount()
		{
			int count = 0;
			// InDataRead blocks item pushes while the count is read, and clearing 0x10000 ends the
			// pending reload so that pushes and reloads are accepted again.
			InDataRead = true;
			this.listViewState[0x10000] = false;
			try
			{
				count = OnWebDataCount();
			}
			finally
			{
				InDataRead = false;
			}
			return count;
		}

		#endregion
	}
	#endregion
}
