using System;
using Wisej.Base;
using System.ComponentModel;

namespace Wisej.Web {

	/// <summary>
	/// <see cref="System.Windows.Forms.PropertyManager"/> implementation.
	/// </summary>
	public class PropertyManager : BindingManagerBase {

		/// <summary>
		/// Reference to the original property manager.
		/// </summary>
		private System.Windows.Forms.PropertyManager @base;

		// One wrapper per wrapped manager, released together with the manager.
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.PropertyManager, PropertyManager> _wrappers =
			new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.PropertyManager, PropertyManager>();

		/// <summary>
		/// The base constructor runs first and already rejects null.
		/// </summary>
		private PropertyManager(System.Windows.Forms.PropertyManager manager)
			: base(manager) {

			if (manager == null) {
				throw new ArgumentNullException("manager");
			}

			// Kept typed so the overrides below call the PropertyManager members directly.
			this.@base = manager;
		}

		/// <summary>
		/// Always 1 for the <see cref="PropertyManager"/>. This is true even if the value in this manager
		/// cannot be bound and is probably null.
		/// </summary>
		public override int Count {
			get {
				// Fixed at 1, without asking the wrapped manager.
				return 1;
			}
		}

		/// <summary>
		/// Gets the current object. This will either be the value being bound or the data
		/// source if the value cannot be bound.
		/// </summary>
		public override object Current {
			get {
				return this.@base.Current;
			}
		}

		/// <summary>
		/// Always 0 for the <see cref="PropertyManager"/>. Changing the value has no effect.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int Position {
			get {
				// Always 0. The setter ignores the value and doesn't touch the wrapped manager.
				return 0;
			}
			set {
			}
		}

		/// <summary>
		/// Overridden. The <see cref="PropertyManager"/> class does not support adding a new object to the list.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AddNew() {
			// Throws before the wrapped manager is touched.
			throw new NotSupportedException(SR.GetString(nameof(SR.DataBindingAddNewNotSupportedOnPropertyManager)));
		}

		/// <summary>
		/// Overridden. The <see cref="PropertyManager"/> class does not support removing an object from the list.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RemoveAt(int index) {
			// The index is ignored. Every call throws.
			throw new NotSupportedException(SR.GetString(nameof(SR.DataBindingRemoveAtNotSupportedOnPropertyManager)));
		}

		/// <summary>
		/// Discards changes since the last edit operation, and restores the original value.
		/// </summary>
		public override void CancelCurrentEdit() {
			@base.CancelCurrentEdit();
		}

		/// <summary>
		/// Applies changes made since the last <see cref="BindingManagerBase.CancelCurrentEdit"/> method call.
		/// </summary>
		public override void EndCurrentEdit() {
			@base.EndCurrentEdit();
		}

		/// <summary>
		/// Resumes binding to the underlying value in the control.
		/// </summary>
		public override void ResumeBinding() {
			@base.ResumeBinding();
		}

		/// <summary>
		/// Stops binding between the data bound control and the underlying list.
		/// </summary>
		public override void SuspendBinding() {
			@base.SuspendBinding();
		}

		/// <summary>
		/// Converter from a Wisej.Web.PropertyManager to System.Windows.Forms.PropertyManager.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		public static implicit operator PropertyManager(System.Windows.Forms.PropertyManager manager) {
			// Each manager is wrapped once, so later conversions add no more subscriptions.
			return _wrappers.GetValue(manager, m => new PropertyManager(m));
		}

		/// <summary>
		/// Converter from a Wisej.Web.PropertyManager to System.Windows.Forms.PropertyManager.
		/// </summary>
		/// <param name="wrapper"></param>
		/// <returns></returns>
		public static implicit operator System.Windows.Forms.PropertyManager(PropertyManager wrapper) {
			// A null wrapper throws NullReferenceException.
			return wrapper.@base;
		}

		/// <summary>
		/// Converter from a System.Windows.Forms.BindingManagerBase to a Wisej.Web.PropertyManager.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		public static implicit operator PropertyManager(System.Windows.Forms.BindingManagerBase manager) {
			// Throws InvalidCastException when the manager is not a PropertyManager. Null throws
			// ArgumentNullException in the constructor.
			return _wrappers.GetValue((System.Windows.Forms.PropertyManager)manager, m => new PropertyManager(m));
		}
	}
}
