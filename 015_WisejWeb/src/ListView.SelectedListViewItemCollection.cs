/*
 * Exposes the owning list view's selected items as a read-only IList, computing every answer on
 * demand from the owner's Items and SelectedIndices rather than keeping its own copy. A position
 * in this collection is a position in SelectedIndices. Key lookups reach the same position by
 * counting selected items in Items order. Indexers and lookups throw InvalidOperationException in
 * virtual mode, and every mutating interface member throws NotSupportedException.
 */
namespace Wisej.Web
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using Wisej.Base;
  using Wisej.Core;
  using Wisej.Design;

  public partial class ListView : Control
  {
    public partial class SelectedListViewItemCollection : IList<ListViewItem>
    {
      public ListViewItem this[int index]
      {
        get
        {
          if (owner.VirtualMode)
          {
            throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
          }
          // Two steps: the position picks an entry of SelectedIndices, and that entry indexes
          // owner.Items.
          return owner.Items[owner.SelectedIndices[index]];
        }
      }

      public ListViewItem this[string key]
      {
        get
        {
          if (owner.VirtualMode)
          {
            throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
          }
          if (string.IsNullOrEmpty(key))
          {
            return null;
          }
          // The key lookup yields a position among selected items, so it feeds straight into the
          // int indexer; a null or empty key or no match gives null rather than an exception.
          int num = IndexOfKey(key);
          if (num <= -1)
          {
            return null;
          }
          return this[num];
        }
      }

      public int Count
      {
        get
        {
          return owner.SelectedIndices.Count;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return true;
        }
      }

      public bool Contains(ListViewItem item)
      {
        if (owner.VirtualMode)
        {
          throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
        }
        // The object casts force a reference comparison, so an item owned by another list view is
        // rejected even if selected there.
        return item != null && (object)item.ListView == (object)owner && item.Selected;
      }

      public virtual bool ContainsKey(string key)
      {
        if (owner.VirtualMode)
        {
          throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
        }
        return IndexOfKey(key) > -1;
      }

      public int IndexOf(ListViewItem item)
      {
        if (owner.VirtualMode)
        {
          throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
        }
        if (item == null || !item.Selected)
        {
          return -1;
        }
        // The item's Index is searched in SelectedIndices, giving its position among the selected.
        return owner.SelectedIndices.IndexOf(item.Index);
      }

      public virtual int IndexOfKey(string key)
      {
        if (owner.VirtualMode)
        {
          throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
        }
        if (string.IsNullOrEmpty(key))
        {
          return -1;
        }
        // num starts at -1 and rises only on selected items, so it is the position among the
        // selected. Example: A selected, B unselected, C selected with Name "c": num is 0 at A,
        // unchanged at B, 1 at C, and key "C" returns 1 because case is ignored.
        int num = -1;
        ListViewItemCollection items = owner.Items;
        int num2 = 0;
        for (int count = items.Count; num2 < count; num2++)
        {
          ListViewItem listViewItem = items[num2];
          if (listViewItem != null && listViewItem.Selected)
          {
            num++;
            if (string.Equals(listViewItem.Name, key, StringComparison.OrdinalIgnoreCase))
            {
              return num;
            }
          }
        }
        return -1;
      }

      public IEnumerator<ListViewItem> GetEnumerator()
      {
        // Enumerates a snapshot, so selection changes during enumeration do not affect what is
        // returned.
        List<ListViewItem> list = new List<ListViewItem>();
        ListViewItemCollection items = owner.Items;
        int i = 0;
        for (int count = items.Count; i < count; i++)
        {
          if (items[i].Selected)
          {
            list.Add(items[i]);
          }
        }
        return list.GetEnumerator();
      }

      void ICollection<ListViewItem>.Add(ListViewItem item)
      {
        throw new NotSupportedException();
      }

      void ICollection<ListViewItem>.Clear()
      {
        throw new NotSupportedException();
      }

      void ICollection<ListViewItem>.CopyTo(ListViewItem[] array, int index)
      {
        ListViewItemCollection items = owner.Items;
        int i = 0;
        for (int count = items.Count; i < count; i++)
        {
          if (items[i].Selected)
          {
            // The array needs room for every selected item from index onward, or this write
            // throws.
            array[index++] = items[i];
          }
        }
      }

      bool ICollection<ListViewItem>.Remove(ListViewItem item)
      {
        throw new NotSupportedException();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      ListViewItem IList<ListViewItem>.this[int index]
      {
        get
        {
          return this[index];
        }
        set
        {
          throw new NotSupportedException();
        }
      }

      void IList<ListViewItem>.Insert(int index, ListViewItem item)
      {
        throw new NotSupportedException();
      }

      void IList<ListViewItem>.RemoveAt(int index)
      {
        throw new NotSupportedException();
      }
    }

    internal enum CancelEditAction
    {
      Commit,
      Cancel,
      Close
    }

    private struct SelectionRange
    {
      public int MinIndex;

      public int MaxIndex;
    }
  }
}
