/*
 * Exposes a System.Windows.Forms.TableLayoutStyleCollection as a collection of Wisej styles
 * without holding any items itself. Every read turns a stored Windows Forms style into a new Wisej
 * wrapper through TableLayoutStyle's implicit operator. Every write unwraps the Wisej style back
 * to the Windows Forms style it holds. Derived collections supply PropertyName and
 * IsRowsCollection.
 */
namespace Wisej.Web
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	///  Base collection of <see cref="TableLayoutStyle"/> objects.
	/// </summary>
	public abstract class TableLayoutStyleCollection : IList
	{
		/// <summary>
		/// Holds the only copy of the items; Count, Clear and RemoveAt act on it directly.
		/// </summary>
		private System.Windows.Forms.TableLayoutStyleCollection _collection;

		internal abstract string PropertyName { get; }

		internal abstract bool IsRowsCollection { get; }

		internal TableLayoutStyleCollection(System.Windows.Forms.TableLayoutStyleCollection collection)
		{
			_collection = collection;
		}

		public int Count => _collection.Count;

		public TableLayoutStyle this[int index]
		{
			get
			{
				// Each read creates a new wrapper, so two reads of one index give different
				// objects that share the same underlying style.
				return ((TableLayoutStyle)_collection[index]);
			}
			set
			{
				_collection[index] = (System.Windows.Forms.TableLayoutStyle)value;
			}
		}

		public int Add(TableLayoutStyle style)
		{
			return _collection.Add((System.Windows.Forms.TableLayoutStyle)style);
		}

		public void Clear()
		{
			_collection.Clear();
		}

		public void RemoveAt(int index)
		{
			_collection.RemoveAt(index);
		}

		object IList.this[int index]
		{
			get
			{
				return ((TableLayoutStyle)_collection[index]);
			}
			set
			{
				// Casting object to TableLayoutStyle first is what lets the user-defined
				// conversion run; a direct cast from object would not call the implicit operator.
				_collection[index] = (System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)value;
			}
		}

		int IList.Add(object style)
		{
			return ((IList)_collection).Add((System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)style);
		}

		bool IList.Contains(object style)
		{
			// The lookup uses the unwrapped style, so a wrapper just returned by the indexer is
			// still found even though it is a different object.
			return ((IList)_collection).Contains((System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)style);
		}

		int IList.IndexOf(object style)
		{
			return ((IList)_collection).IndexOf((System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)style);
		}

		void IList.Insert(int index, object style)
		{
			((IList)_collection).Insert(index, (System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)style);
		}

		void IList.Remove(object style)
		{
			((IList)_collection).Remove((System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)style);
		}

		bool IList.IsReadOnly => false;

		bool IList.IsFixedSize => false;

		void ICollection.CopyTo(Array array, int startIndex)
		{
			List<TableLayoutStyle> styles = new List<TableLayoutStyle>();
			// Copies into a temporary list of wrappers first, because the stored items are Windows
			// Forms styles and not the element type callers expect.
			foreach (System.Windows.Forms.TableLayoutStyle style in _collection)
			{
				styles.Add((TableLayoutStyle)style);
			}
			styles.ToArray().CopyTo(array, startIndex);
		}

		bool ICollection.IsSynchronized => false;

		object ICollection.SyncRoot => this;

		IEnumerator IEnumerable.GetEnumerator()
		{
			List<TableLayoutStyle> styles = new List<TableLayoutStyle>();
			// Enumerates a snapshot, so adding or removing styles during a foreach does not affect
			// the loop in progress.
			foreach (System.Windows.Forms.TableLayoutStyle style in _collection)
			{
				styles.Add((TableLayoutStyle)style);
			}
			return styles.GetEnumerator();
		}
	}
}
