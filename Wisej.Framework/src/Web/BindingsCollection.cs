using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.BindingsCollection"/> implementation.
	/// </summary>
	public class BindingsCollection : System.Collections.ICollection {

		private System.Windows.Forms.BindingsCollection @base;

		/// <summary>
		/// Created only by the implicit conversion. It re-raises both collection events with the
		/// wrapper as sender.
		/// </summary>
		private BindingsCollection(System.Windows.Forms.BindingsCollection collection) {
			this.@base = collection;
			this.@base.CollectionChanged += new CollectionChangeEventHandler(this.base_CollectionChanged);
			this.@base.CollectionChanging += new CollectionChangeEventHandler(this.base_CollectionChanging);
		}

		/// <summary>
		/// Occurs when the binding collection has changed.
		/// </summary>
		[SRDescription(nameof(SR.collectionChangedEventDescr))]
		public event CollectionChangeEventHandler CollectionChanged;

		/// <summary>
		/// Occurs before the binding collection changes.
		/// </summary>
		[SRDescription(nameof(SR.collectionChangingEventDescr))]
		public event CollectionChangeEventHandler CollectionChanging;

		private void base_CollectionChanging(object sender, CollectionChangeEventArgs e) {
			if (this.CollectionChanging != null) {
				// Raised before the change, with the same args object the wrapped collection
				// passed.
				this.CollectionChanging(this, e);
			}
		}

		private void base_CollectionChanged(object sender, CollectionChangeEventArgs e) {
			if (this.CollectionChanged != null) {
				this.CollectionChanged(this, e);
			}
		}

		/// <summary>
		/// Gets the number of items in the collection.
		/// </summary>
		public int Count {
			get {
				return @base.Count;
			}
		}

		/// <summary>
		/// Retrieves the bindings at a specified index from the collection.
		/// </summary>
		public Binding this[int index] {
			get {
				// Throws InvalidCastException when the stored binding is not a Wisej Binding.
				// Index range errors come from the wrapped collection.
				return (Binding)@base[index];
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsReadOnly {
			get {
				// Always false, whatever the wrapped collection reports.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the <see cref="Count"/> is thread safe.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsSynchronized {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the binding collection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public object SyncRoot {
			get {
				// The wrapper itself, not the wrapped collection's sync root. Locks on one don't
				// exclude code locking the other.
				return this;
			}
		}

		/// <summary>
		/// Explicit implementation. It copies the stored bindings as they are.
		/// </summary>
		void ICollection.CopyTo(System.Array array, int index) {
			@base.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return @base.GetEnumerator();
		}

		/// <summary>
		/// Converter from System.Windows.Forms.BindingsCollection to Wisej.Web.BindingsCollection.
		/// </summary>
		/// <param name="collection"></param>
		/// <returns></returns>
		public static implicit operator BindingsCollection(System.Windows.Forms.BindingsCollection collection) {
			// A new wrapper and new subscriptions come with every conversion. A null collection
			// throws NullReferenceException while subscribing.
			return new BindingsCollection(collection);
		}

		/// <summary>
		/// Converter from Wisej.Web.BindingsCollection to System.Windows.Forms.BindingsCollection
		/// </summary>
		/// <param name="wrapper"></param>
		/// <returns></returns>
		public static implicit operator System.Windows.Forms.BindingsCollection(BindingsCollection wrapper) {
			// A null wrapper throws NullReferenceException.
			return wrapper.@base;
		}

	}
}
