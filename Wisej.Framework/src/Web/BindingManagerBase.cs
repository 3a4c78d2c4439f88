using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Wisej.Web {

	/// <summary>
	/// <see cref="System.Windows.Forms.BindingManagerBase"/> implementation.
	/// </summary>
	public class BindingManagerBase {

		/// <summary>
		/// Instance of the original BindingManagerBase.
		/// </summary>
		private System.Windows.Forms.BindingManagerBase @base;

		// One wrapper per wrapped manager, released together with the manager.
		private static readonly ConditionalWeakTable<System.Windows.Forms.BindingManagerBase, BindingManagerBase> _wrappers =
			new ConditionalWeakTable<System.Windows.Forms.BindingManagerBase, BindingManagerBase>();

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="manager"></param>
		internal BindingManagerBase(System.Windows.Forms.BindingManagerBase manager) {
			// Null is rejected before any event is hooked.
			if (manager == null) {
				throw new ArgumentNullException("manager");
			}

			this.@base = manager;
			// Every wrapper adds its own set of handlers to the wrapped manager, which keeps a
			// reference to the wrapper. All events are re-raised with the wrapper as sender.
			this.@base.DataError += new System.Windows.Forms.BindingManagerDataErrorEventHandler(this.Manager_DataError);
			this.@base.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.Manager_BindingComplete);
			this.@base.CurrentChanged += new EventHandler(this.Manager_CurrentChanged);
			this.@base.CurrentItemChanged += new EventHandler(this.Manager_CurrentItemChanged);
			this.@base.PositionChanged += new EventHandler(this.base_PositionChanged);
		}

		/// <summary>
		/// Occurs when the binding is complete.
		/// </summary>
		public event BindingCompleteEventHandler BindingComplete;

		/// <summary>
		/// Occurs when the value of the <see cref='Wisej.Web.BindingManagerBase.Current'/> property changes.
		/// </summary>
		public event EventHandler CurrentChanged;

		/// <summary>
		/// Occurs when the current data source item has changed.
		/// </summary>
		public event EventHandler CurrentItemChanged;

		/// <summary>
		/// Occurs when an exception is thrown when representing the value of the <see cref='Wisej.Web.Binding'/> object in the control being bound.
		/// </summary>
		public event BindingManagerDataErrorEventHandler DataError;

		/// <summary>
		/// Occurs when the value of the <see cref='Wisej.Web.BindingManagerBase.Position'/> property has changed.
		/// </summary>
		public event EventHandler PositionChanged;

		private void Manager_DataError(object sender, System.Windows.Forms.BindingManagerDataErrorEventArgs e) {
			if (this.DataError != null) {
				// Only the exception is carried over into the Wisej args.
				this.DataError(this, new BindingManagerDataErrorEventArgs(e.Exception));
			}
		}

		private void Manager_CurrentItemChanged(object sender, EventArgs e) {
			if (this.CurrentItemChanged != null) {
				this.CurrentItemChanged(this, e);
			}
		}

		private void Manager_CurrentChanged(object sender, EventArgs e) {
			if (this.CurrentChanged != null) {
				this.CurrentChanged(this, e);
			}
		}

		private void Manager_BindingComplete(object sender, System.Windows.Forms.BindingCompleteEventArgs e) {
			if (this.BindingComplete != null) {
				// The copy requires the event's binding to be a Wisej Binding.
				this.BindingComplete(this, new BindingCompleteEventArgs(e));
			}
		}

		private void base_PositionChanged(object sender, EventArgs e) {
			if (this.PositionChanged != null) {
				this.PositionChanged(this, e);
			}
		}

		/// <summary>
		/// Gets the bindings in the collection.
		/// </summary>
		public BindingsCollection Bindings {
			get {
				if (_bindings == null) {
					// The cast runs the implicit conversion, which creates a new wrapper. It is
					// cached so repeated calls return the same instance and the same event
					// subscribers.
					_bindings = (BindingsCollection)this.@base.Bindings;
				}
				return _bindings;
			}
		}
		private BindingsCollection _bindings;

		/// <summary>
		/// Gets the count of managed objects.
		/// </summary>
		public virtual int Count {
			get {
				return this.@base.Count;
			}
		}

		/// <summary>
		/// Gets the current object.
		/// </summary>
		public virtual object Current {
			get {
				return this.@base.Current;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the binding is suspended.
		/// </summary>
		public virtual bool IsBindingSuspended {
			get {
				return this.@base.IsBindingSuspended;
			}
		}

		/// <summary>
		/// Gets or sets the position in the list.
		/// </summary>
		public virtual int Position {
			get {
				return this.@base.Position;
			}
			set {
				// Range handling and the PositionChanged event come from the wrapped manager.
				this.@base.Position = value;
			}
		}

		/// <summary>
		/// Adds an object to the list, if supported.
		/// </summary>
		public virtual void AddNew() {
			this.@base.AddNew();
		}

		/// <summary>
		/// Discards changes to the current value and restores the original value.
		/// </summary>
		public virtual void CancelCurrentEdit() {
			this.@base.CancelCurrentEdit();
		}

		/// <summary>
		/// Retrieves the current object.
		/// </summary>
		public virtual void EndCurrentEdit() {
			this.@base.EndCurrentEdit();
		}

		/// <summary>
		/// Gets the description of the properties of a listItem associated with this <see cref="Wisej.Web.BindingManagerBase"/>.
		/// </summary>
		public virtual PropertyDescriptorCollection GetItemProperties() {
			return this.@base.GetItemProperties();
		}

		/// <summary>
		/// Removes the object at the specified position.
		/// </summary>
		public virtual void RemoveAt(int index) {
			this.@base.RemoveAt(index);
		}

		/// <summary>
		/// Resumes binding to the underlying value in the control.
		/// </summary>
		public virtual void ResumeBinding() {
			this.@base.ResumeBinding();
		}

		/// <summary>
		/// Stops binding between the data-bound control and the underlying list.
		/// </summary>
		public virtual void SuspendBinding() {
			this.@base.SuspendBinding();
		}

		/// <summary>
		/// Converter from System.Windows.Forms.BindingManagerBase to Wisej.Web.BindingManagerBase.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		public static implicit operator BindingManagerBase(System.Windows.Forms.BindingManagerBase manager) {
			// Null maps to null, so callers must check the result.
			if (manager == null) {
				return null;
			}
			// CurrencyManager gets the derived wrapper (its conversion keeps one per manager) so
			// callers can downcast and reach List and ShouldBind.
			if (manager is System.Windows.Forms.CurrencyManager) {
				return (CurrencyManager)manager;
			}
			// Each manager is wrapped once; later conversions return the same wrapper and the
			// same event subscribers.
			return _wrappers.GetValue(manager, m => new BindingManagerBase(m));
		}

		/// <summary>
		/// Converter from Wisej.Web.BindingManagerBase to System.Windows.Forms.BindingManagerBase.
		/// </summary>
		/// <param name="wrapper"></param>
		/// <returns></returns>
		public static implicit operator System.Windows.Forms.BindingManagerBase(BindingManagerBase wrapper) {
			if (wrapper == null) {
				return null;
			}
			// Returns the wrapped instance itself.
			return wrapper.@base;
		}
	}
}
