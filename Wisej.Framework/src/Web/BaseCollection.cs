/*
 * Implements ICollection for a subclass that supplies only the abstract List property. Count,
 * CopyTo and GetEnumerator read List on each call and forward to it, while IsReadOnly and
 * IsSynchronized are fixed at false without consulting it.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Wisej.Web {

	/// <summary>
	/// Provides a base implementation for <see cref="ICollection"/>.
	/// </summary>
	public abstract class BaseCollection : ICollection {
		/// <summary>
		/// Gets the <see cref="IList"/> interface for this collection.
		/// </summary>
		protected internal abstract IList List { get; }

		#region Properties

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual int Count {
			get { return List.Count; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsReadOnly {
			get { return false; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsSynchronized {
			get { return false; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public object SyncRoot {
			// This returns the collection object itself, not the inner list.
			get { return this; }
		}

		#endregion

		#region Methods

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void CopyTo(Array array, int index) {
			// The arguments pass straight through, so the inner list's CopyTo does any bounds
			// checking.
			List.CopyTo(array, index);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public IEnumerator GetEnumerator() {
			return List.GetEnumerator();
		}

		#endregion
	}
}
