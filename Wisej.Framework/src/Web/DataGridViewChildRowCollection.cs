/*
 * Holds a read-only list of the child rows of one DataGridView row, kept in a SynchronizedList.
 * The rows come either from a sequence the caller passes in, or from scanning the grid's rows that
 * follow the parent. Reading members forward to the inner list. Every member that would add,
 * insert, remove, clear or set an item throws NotSupportedException, so IsFixedSize and IsReadOnly
 * report true. The shared Empty instance has no parent and no rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{

    /// <summary>
    ///  Stores a read-only set of the child DataGridViewRow objects of a parent row.
    /// </summary>
	[
    ListBindable(false),
    ApiCategory("Lists & Grids/DataGridView"),
    ]
	public class DataGridViewChildRowCollection : BaseCollection, IList, IList<DataGridViewRow>
	{
        /// <summary>
        /// Null only in the instance built by the private constructor, which Empty uses.
        /// </summary>
        private DataGridViewRow parent;
        private SynchronizedList<DataGridViewRow> rows;

        /// <summary>
        /// Used only for Empty: the list starts with no rows and parent stays null.
        /// </summary>
        private DataGridViewChildRowCollection()
		{
            rows = new SynchronizedList<DataGridViewRow>(-1, null, this);
		}

        internal DataGridViewChildRowCollection(DataGridViewRow parentRow)
		{

            if (parentRow == null)
                    throw new ArgumentNullException("parentRow");
            
                this.parent = parentRow;

            rows = new SynchronizedList<DataGridViewRow>(-1, null, this);

            // Must run after parent and rows are assigned, because the scan reads
            // this.parent.Index and adds to this.rows.
            PopulateChildRows(parentRow);

        }

        /// <summary>
        /// Takes the given rows as they are, with no check that they really are children of
        /// parentRow.
        /// </summary>
        internal DataGridViewChildRowCollection(DataGridViewRow parentRow, IEnumerable<DataGridViewRow> childRows)
		{

            if (parentRow == null)
                throw new ArgumentNullException("parentRow");

            this.parent = parentRow;

            this.rows = new SynchronizedList<DataGridViewRow>(-1, childRows, this);

        }

        /// <summary>
        /// Walks the grid's rows after the parent and keeps those whose ParentRow is the parent.
        /// Deeper descendants are stepped over, and the walk stops at the first row whose Level is
        /// not above the parent's. Example: parent at index 3, level 0; row 4 is its child at level
        /// 1; row 5 is row 4's child at level 2, so it is skipped; row 6 is at level 0, so the walk
        /// breaks. The result is [row 4]. If the parent is not in a grid, the collection stays
        /// empty.
        /// </summary>
        private void PopulateChildRows(DataGridViewRow parentRow)
        {
            lock (this)
            {
                DataGridView dataGridView = parentRow.DataGridView;
                if (dataGridView == null)
                    return;
                DataGridViewRowCollection rows = dataGridView.Rows;
                int parentRowLevel = parentRow.Level;

                // Holds the grid's row collection while scanning, so Count and positions stay
                // stable during the walk. The lock on this is always taken first and the lock on
                // rows second.
                lock (rows)
                {
                    for (int i = this.parent.Index + 1; i < rows.Count; i++)
                    {
                        DataGridViewRow currentRow = rows.GetRealRow(i);
                        if (currentRow.ParentRow == parentRow)
                        {
                            this.rows.Add(currentRow);
                        }
                        else if (currentRow.Level <= parentRowLevel)
                        {
                            break;
                        }
                    }
                }
            }

        }

		public DataGridViewRow this[int index] 
		{
			get 
			{
				return this.rows[index];
            }

			set
			{
				throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
			}
        }

        /// <summary>
        ///  Returns the internal array of the <see cref='DataGridViewChildRowCollection'/>.
        /// </summary>
        protected internal override IList List
		{
			get
			{
                return this.rows;
            }
		}

		int ICollection.Count 
		{
			get 
			{
                return this.rows.Count;
			}
		}

        /// <summary>
        /// Reports false even though SyncRoot is this instance, which PopulateChildRows also locks.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return false;}
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

		bool IList.IsFixedSize
		{
			get { return true;}
		}

		bool IList.IsReadOnly
		{
			get { return true;}
        }

		object IList.this[int index] 
		{
			get 
			{
                return this.rows[index];
            }

			set
			{
                throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
            }

		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear()
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

       /// <summary>
       /// Same result as IndexOf, which is not -1 exactly when the row is present.
       /// </summary>
       public bool Contains(DataGridViewRow row)
       {
                return (this.rows.IndexOf(row) != -1);
       }

        public int IndexOf(DataGridViewRow row)
        {
                return this.rows.IndexOf(row);
        }

        public void CopyTo(DataGridViewRow[] array, int index)
        {
            this.rows.CopyTo(array, index);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Insert(int index, DataGridViewRow dataGridViewRow)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        void ICollection.CopyTo(Array array, int index) 
		{
                ((ICollection)this.rows).CopyTo(array, index);
		}

        IEnumerator<DataGridViewRow> IEnumerable<DataGridViewRow>.GetEnumerator()
        {
            return this.rows.GetEnumerator();
        }

        int IList.Add(object value) 
		{
			throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

        void ICollection<DataGridViewRow>.Add(DataGridViewRow row)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));

        }

        bool ICollection<DataGridViewRow>.Remove(DataGridViewRow row)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

		void IList.Clear() 
		{
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		/// <summary>
		/// The cast throws InvalidCastException for a non-null value that is not a DataGridViewRow.
		/// A null value passes the cast.
		/// </summary>
		bool IList.Contains(object value) 
		{                
                if (this.rows.Contains((DataGridViewRow)value))
                {
					return true;
				}
				else
                {
					return false;                
				}
		}

		int IList.IndexOf(object value) 
		{
                    return this.rows.IndexOf((DataGridViewRow)value);        
        }

		void IList.Insert(int index, object value) 
		{
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
		}

		void IList.Remove(object value) 
		{
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

		void IList.RemoveAt(int index) 
		{
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        void IList<DataGridViewRow>.RemoveAt(int index)
        {
            throw new NotSupportedException(SR.GetString("DataGridView_ReadOnlyCollection"));
        }

        public override string ToString() {
            // Adds the child count to the base text, so a collection with two rows ends in ",
            // Child Rows: 2".
            return base.ToString() + ", Child Rows: " + Count;
        }

        /// <summary>
        /// An empty, read-only DataGridViewChildRowCollection.
        /// </summary>
        internal static readonly DataGridViewChildRowCollection Empty = new DataGridViewChildRowCollection();
    }
}
