using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays a list of items that can be displayed using one of four different views.
	/// </summary>
	public partial class ListView
		: Control, IWisejControl, IWisejDataStore
	{
		static Padding _defaultitemPadding = new Padding(3);

		/// <summary>
		/// Ensures that the column is visible, scrolling the content if necessary.
		/// </summary>
		/// <param name="colIndex">Index of the column to display.</param>
		private void ClientScrollIntoView(int colIndex)
		{
			// While updates are suspended nothing is queued; the flag stays clear, so a later call
			// after resuming posts normally.
			if (this.IsUpdateSuspended)
				return;

			// The flag coalesces repeated requests into one posted call; only the first column
			// index passed before the post runs is scrolled to.
			if (GetListViewState(LISTVIEWSTATE_SCROLLINTOVIEW))
				return;

			if (IsDisposed || Disposing)
				return;

			// The flag is set before posting and cleared inside the posted action, so it stays set
			// until the client call has been issued.
			SetListViewState(LISTVIEWSTATE_SCROLLINTOVIEW, true);

			ApplicationBase.Post(() =>
			{
				Call("scrollColVisible", colIndex);
				SetListViewState(LISTVIEWSTATE_SCROLLINTOVIEW, false);
			});
		}

		/// <summary>
		/// Ensures that the specified row is visible, scrolling the content if necessary.
		/// </summary>
		/// <param name="index">Index of the row and data record to display.</param>
		private void ClientEnsureVisible(int index)
		{
			if (this.IsUpdateSuspended)
				return;

			// Same coalescing as column scrolling: a second request before the post runs is
			// dropped, so the first index wins.
			if (GetListViewState(LISTVIEWSTATE_ENSUREVISIBLE))
				return;

			if (IsDisposed || Disposing)
				return;

			SetListViewState(LISTVIEWSTATE_ENSUREVISIBLE, true);

			ApplicationBase.Post(() =>
			{
				Call("ensureVisible", index);
				SetListViewState(LISTVIEWSTATE_ENSUREVISIBLE, false);
			});
		}

		/// <summary>
		/// Updates the focused row on the client.
		/// </summary>
		private void ClientUpdateFocusedItem()
		{
			if (this.IsUpdateSuspended)
				return;

			if (GetListViewState(LISTVIEWSTATE_UPDATEFOCUSEDITEM))
				return;

			if (IsDisposed || Disposing)
				return;

			SetListViewState(LISTVIEWSTATE_UPDATEFOCUSEDITEM, true);

			// The focused index is read when the posted action runs, not when queued, so the
			// latest focus is sent even after several changes.
			ApplicationBase.Post(() =>
			{
				Call("setFocusedItem", _focusedIndex);
				SetListViewState(LISTVIEWSTATE_UPDATEFOCUSEDITEM, false);
			});
		}

		/// <summary>
		/// Pushes to the client the updates to the visible data.
		/// </summary>
		internal void ClientReloadData()
		{
			if (this.IsUpdateSuspended)
				return;

			if (GetListViewState(LISTVIEWSTATE_RELOADDATA))
				return;

			// Unlike the other client pushes, a reload also requires the control to be created,
			// since there is no client list to reload before that.
			if (IsDisposed || Disposing || !Created)
				return;

			SetListViewState(LISTVIEWSTATE_RELOADDATA, true);

			// A full reload makes the pending per-item updates redundant, so they are discarded
			// rather than sent after the reload.
			updatedItemsCache?.Clear();

			ApplicationBase.Post(() =>
			{
				Call("reloadData");
				SetListViewState(LISTVIEWSTATE_RELOADDATA, false);
			});
		}

		/// <summary>
		/// Pushes to the client the changes to the item selection.
		/// </summary>
		private void ClientUpdateItemSelection()
		{
			if (this.IsUpdateSuspended)
				return;

			if (GetListViewState(LISTVIEWSTATE_UPDATEITEMSELECTION))
				return;

			if (IsDisposed || Disposing)
				return;

			SetListViewState(LISTVIEWSTATE_UPDATEITEMSELECTION, true);

			// Ranges are computed when the posted action runs, so all selection changes made
			// before then go out in one call.
			ApplicationBase.Post(() =>
			{
				var ranges = CollectItemSelectionRanges();
				Call("setSelectionRanges", ranges);
				SetListViewState(LISTVIEWSTATE_UPDATEITEMSELECTION, false);
			});
		}
		/// <summary>
		/// Merges selected items into contiguous ranges in item order; for example, selected
		/// indices 2, 3, 4 and 7 give [2..4] and [7..7]. Returns an empty list when nothing is
		/// selected.
		/// </summary>
		private IList CollectItemSelectionRanges()
		{
			var ranges = new List<SelectionRange>();

			foreach (var item in Items)
			{
				if (item.Selected)
				{
					if (ranges == null)
						ranges = new List<SelectionRange>();

					if (ranges.Count > 0)
					{
						// more than one range.
						var lastIndex = ranges.Count - 1;
						var lastRange = ranges[lastIndex];
						// Extends only when this item directly follows the end of the last range;
						// any gap starts a new range.
						if (lastRange.MaxIndex == item.Index - 1)
						{
							// expand the last range.
							lastRange.MaxIndex = item.Index;
							// SelectionRange is copied out of the list, so the modified copy has
							// to be stored back.
							ranges[lastIndex] = lastRange;
							continue;
						}
					}

					ranges.Add(new SelectionRange { MinIndex = item.Index, MaxIndex = item.Index });
				}
			}

			return ranges;
		}

		/// <summary>
		/// Pushes to the client the updated index and value of the items that has been changed.
		/// </summary>
		/// <param name="item">The item that has been updated.  The item index must not have changed since the update.</param>
		internal void PushItemChanged(ListViewItem item)
		{
			// don't update if we are creating or refilling the items collection.
			if (this.IsUpdateSuspended)
				return;
			// During a reload, sort or data read the client will fetch fresh data anyway, so
			// individual updates are skipped.
			if (GetListViewState(LISTVIEWSTATE_RELOADDATA) || InSort || InDataRead)
				return;
			if (IsDisposed || Disposing || !Created)
				return;
			if (((IWisejComponent)this).DesignMode)
				return;

			// make sure that the item is not already in the cache.
			if ((updatedItemsCache?.FindIndex(a => a.Item == item) ?? -1) > -1)
				return;

			// lazy instantiate so we can detect if we have any 
			// pending updates.
			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();

			// we changed too many items, let's trigger a data reload.
			if (updatedItemsCache.Count == DATARELOAD_THRESHOLD)
			{
				// At the threshold the queue is dropped and replaced by one full reload; this
				// call's own change is covered by that reload and not queued.
				updatedItemsCache.Clear();
				ClientReloadData();
				return;
			}

			// add the item to the update queue.
			updatedItemsCache.Add(new UpdateAction { Item = item, Index = item.Index, Type = UpdateAction.ActionType.Update });

			// enqueue the operation only if needed.
			if (!GetListViewState(LISTVIEWSTATE_UPDATEITEMS))
			{
				// enqueue a task to push the pending changes.
				ApplicationBase.Post(() => UpdateItems());

				// Set after posting; UpdateItems clears it, so exactly one drain is pending while
				// changes accumulate.
				SetListViewState(LISTVIEWSTATE_UPDATEITEMS, true);
			}
		}

		/// <summary>
		/// Pushes to the client the updated index and value of the items that has been added.
		/// </summary>
		/// <param name="item">The item that has been added.</param>
		void PushItemAdded(ListViewItem item)
		{
			// don't update if we are creating or refilling the items collection.
			if (this.IsUpdateSuspended)
				return;
			if (GetListViewState(LISTVIEWSTATE_RELOADDATA) || InSort || InDataRead)
				return;
			if (IsDisposed || Disposing || !Created)
				return;
			if (((IWisejComponent)this).DesignMode)
				return;

			// lazy instantiate so we can detect if we have any 
			// pending updates.
			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();

			// we changed too many items, let's avoid spamming the
			// client and do a full data reload to optimize bandwidth.
			if (updatedItemsCache.Count == DATARELOAD_THRESHOLD)
			{
				updatedItemsCache.Clear();
				ClientReloadData();
				return;
			}

			// add the item to the update queue.
			updatedItemsCache.Add(new UpdateAction { Item = item, Index = item.Index, Type = UpdateAction.ActionType.Insert });
				
			// enqueue the operation only if needed.
			if (!GetListViewState(LISTVIEWSTATE_UPDATEITEMS))
			{
				// enqueue a task to push the pending changes.
				ApplicationBase.Post(() => UpdateItems());

				SetListViewState(LISTVIEWSTATE_UPDATEITEMS, true);
			}
		}

		/// <summary>
		/// Pushes to the client the updated index and value of the items that has been deleted.
		/// </summary>
		/// <param name="item">The item that has been deleted.</param>
		void PushItemDeleted(ListViewItem item)
		{
			// don't update if we are creating or refilling the items collection.
			if (this.IsUpdateSuspended)
				return;
			if (GetListViewState(LISTVIEWSTATE_RELOADDATA) || InSort || InDataRead)
				return;
			if (IsDisposed || Disposing || !Created)
				return;
			if (((IWisejComponent)this).DesignMode)
				return;

			// find the index of the insert operation for the same item.
			var index = 
				updatedItemsCache?.FindIndex(a => a.Type == UpdateAction.ActionType.Insert && a.Item == item) ?? -1;

			// An insert and delete of the same item within one batch cancel out, so the client
			// never hears of either.
			if (index > -1)
			{
				// the item has been added just before this delete event, so we just
				// remove the insert operation from the cache and skip the delete.
				updatedItemsCache.RemoveAt(index);
				return;
			}

			index = 
				updatedItemsCache?.FindIndex(a => a.Type == UpdateAction.ActionType.Update && a.Item == item) ?? -1;

			// A queued update for a deleted item would be meaningless, so it is removed before the
			// delete is queued.
			if (index > -1)
			{
				// the item was marked for udpate, remove it from the list.
				updatedItemsCache.RemoveAt(index);
			}

			// lazy instantiate so we can detect if we have any 
			// pending updates.
			if (updatedItemsCache == null)
				updatedItemsCache = new SynchronizedList<UpdateAction>();

			// we changed too many items, let's avoid spamming the
			// client and do a full data reload to optimize bandwidth.
			if (updatedItemsCache.Count == DATARELOAD_THRESHOLD)
			{
				updatedItemsCache.Clear();
				ClientReloadData();
				return;
			}

			// add the item to the update queue.
			updatedItemsCache.Add(new UpdateAction { Index = item.Index, Type = UpdateAction.ActionType.Delete });

			// enqueue the operation only if needed.
			if (!GetListViewState(LISTVIEWSTATE_UPDATEITEMS))
			{
				// enqueue a task to push the pending changes.
				ApplicationBase.Post(() => UpdateItems());

				SetListViewState(LISTVIEWSTATE_UPDATEITEMS, true);
			}
		}

		/// <summary>
		/// Send the updated items list to the client.
		/// </summary>
		private void UpdateItems()
		{
			if (IsDisposed || Disposing)
				return;
			
			// UPDATINGITEMS marks that the queue is being sent; both flags are cleared in finally
			// so a failed call does not block later batches.
			SetListViewState(LISTVIEWSTATE_UPDATINGITEMS, true);
			try
			{
				// check if any of the previous action adjusted the cache back to 0.
				if (updatedItemsCache != null && updatedItemsCache.Count > 0)
				{
					// send the updated items to the client.
					this.Call("updateItems", updatedItemsCache.ToArray());
					// Cleared only after the call, from the array snapshot sent; changes queued
					// meanwhile would be cleared too.
					updatedItemsCache.Clear();
				}
			}
			finally
			{
				SetListViewState(LISTVIEWSTATE_UPDATEITEMS, false);
				SetListViewState(LISTVIEWSTATE_UPDATINGITEMS, false);
			}
		}

		/// <summary>
		/// Updates the control in its parent and causes the control to be redrawn.
		/// </summary>
		public override void Update()
		{
			// A new control has not yet sent its focus and selection, so they are pushed once
			// before the first update.
			if (((IWisejComponent)this).IsNew)
			{
				this.ClientUpdateFocusedItem();
				if (ItemCount > 0)
				{
					// save the selected items on the server.
					if (Items.Any(o => o.Selected))
						this.ClientUpdateItemSelection();
				}
			}

			base.Update();
		}

		#region DataStore Support

		int IWisejDataStore.OnDataCount()
		{
			// InDataRead suppresses per-item pushes while the count is served, since the client is
			// about to read fresh data.
			this.InDataRead = true;
			try
			{
				return OnWebDataCount();
			}
			finally
			{
				this.InDataRead = false;
			}
		}

		object IWisejDataStore.OnDataRead(object data)
		{
			// decode the firstIndex and lastIndex passed to us by the client.
			dynamic args = data;
			// Missing bounds from the client become -1; any sortDirection other than "asc",
			// including none, counts as descending.
			var firstIndex = (int)(args.first ?? -1);
			var lastIndex = (int)(args.last ?? -1);
			var sortDirection = (args.sortDirection == "asc") ? ListSortDirection.Ascending : ListSortDirection.Descending;
			var sortIndex = (int)(args.sortIndex ?? -1);

			InDataRead = true;
			try
			{
				// The client is about to receive the current data for this page, so pending
				// per-item updates are dropped first.
				updatedItemsCache?.Clear();
				return OnWebDataRead(firstIndex, lastIndex, sortDirection, sortIndex);
			}
			finally
			{
				InDataRead = false;
			}
		}

		/// <summary>
		/// When the client requests the number of data rows, this function can be overriden to 
		/// serve the count as-is, without the support of the <see cref="IWisejDataStore"/> interface.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual int OnWebDataCount()
		{
			if (!this.VirtualMode)
				return this.ItemCount;

			return this.VirtualListSize;
		}

		/// <summary>
		/// Whents the client requests loading the page of data rows, this function can be overriden to 
		/// serve the data as-is, without the support of the <see cref="IWisejDataStore"/> interface.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual object OnWebDataRead(int firstIndex, int lastIndex, ListSortDirection sortDirection, int sortIndex)
		{
			// Sorting errors are logged and rethrown so the client's data request still fails.
			try
			{
				if (sortIndex > -1)
					this.SetSortColumn(sortIndex, sortDirection);
			}
			catch (Exception exc)
			{
				LogManager.Log(exc);
				throw;
			}

			// In virtual mode the owner gets a chance to cache the requested range before the data
			// store reads it.
			if (VirtualMode)
				OnCacheVirtualItems(new CacheVirtualItemsEventArgs(firstIndex, lastIndex));

			return new ListViewDataStore(this, firstIndex, lastIndex);
		}
		#endregion
	}
}
