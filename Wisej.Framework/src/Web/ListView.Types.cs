/*
 * Adapts the selected-items collection to the non-generic IList and ICollection interfaces by
 * forwarding object-typed calls to its typed members, casting each argument to ListViewItem.
 * Positional insertion, positional removal and setting through the non-generic indexer throw
 * NotSupportedException. CopyTo does not read this collection; it rebuilds the selection from the
 * owner's Items by each item's Selected flag. An internal enum and a private struct holding two
 * indexes are also declared.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using Wisej.Core;
using Wisej.Base;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Linq;

namespace Wisej.Web
{
    public partial class ListView : Control
    {
        /// <summary>
        /// Represents a collection of selected <see cref='ListViewItem'/>s in the <see cref='ListView'/>.
        /// </summary>
        public partial class SelectedListViewItemCollection : IList<ListViewItem>, IList
        {
            #region IList methods

            /// <summary>
            /// Read-only through IList: the getter returns the typed indexer's item, and the setter
            /// throws.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            object IList.this[int index]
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

            /// <summary>
            /// Membership follows each item's Selected flag rather than a chosen position, so
            /// inserting at an index throws.
            /// </summary>
            void IList<ListViewItem>.Insert(int index, ListViewItem item)
            {
                throw new NotSupportedException();
            }

            void IList<ListViewItem>.RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            int IList.Add(object value)
            {
                // An argument that is not a ListViewItem throws InvalidCastException here, before
                // Add runs; a null passes the cast and reaches Add as null.
                return Add((ListViewItem)value);
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            void IList.Clear()
            {
                Clear();
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            bool IList.Contains(object value)
            {
                return Contains((ListViewItem)value);
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            int IList.IndexOf(object value)
            {
                return IndexOf((ListViewItem)value);
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            void IList.Insert(int index, object value)
            {
                throw new NotSupportedException();
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            void IList.Remove(object value)
            {
                Remove((ListViewItem)value);
            }

            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            void IList.RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            #endregion

            #region ICollection methods

            /// <summary>
            /// The array must have room for every selected item from index onward, or SetValue
            /// throws partway through the copy.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            void ICollection.CopyTo(Array array, int index)
            {
                ListViewItemCollection items = this.owner.Items;
                int count = items.Count;
                // Items are copied in Items order. For example, with A, B and C where A and C are
                // selected and index is 2, A goes to array[2] and C to array[3].
                for (int i = 0; i < count; i++)
                {
                    if (items[i].Selected)
                    {
                        array.SetValue(items[i], index++);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Explicit values fix each member's integer even if members are reordered.
        /// </summary>
        internal enum CancelEditAction
        {
            Commit = 0,
            Cancel = 1,
            Close = 2
        }

        private struct SelectionRange
        {
            public int MinIndex;
            public int MaxIndex;
        }
    }
}
