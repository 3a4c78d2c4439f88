using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web {

	/// <summary>
	/// <see cref="System.Windows.Forms.CurrencyManager"/> implementation.
	/// </summary>
	public class CurrencyManager : BindingManagerBase {

		private System.Windows.Forms.CurrencyManager @base;

		// One wrapper per wrapped manager, released together with the manager.
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.CurrencyManager, CurrencyManager> _wrappers =
			new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.CurrencyManager, CurrencyManager>();
		/// <summary>
		/// Starts true and only tracks SuspendBinding/ResumeBinding calls made through this
		/// wrapper.
		/// </summary>
		private bool _shouldBind = true;

		private CurrencyManager(System.Windows.Forms.CurrencyManager manager) : base(manager) {
			if (manager == null) {
				throw new ArgumentNullException("manager");
			}

			this.@base = manager;
			// These list events are hooked in addition to the ones the base constructor hooks.
			this.@base.ListChanged += new ListChangedEventHandler(this.Manager_ListChanged);
			this.@base.ItemChanged += new System.Windows.Forms.ItemChangedEventHandler(this.Manager_ItemChanged);
			this.@base.MetaDataChanged += new EventHandler(this.Manager_MetaDataChanged);
		}

		/// <summary>
		/// Occurs when the value of an item in the list changes.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		public event ItemChangedEventHandler ItemChanged;

		/// <summary>
		/// Occurs when the list managed by the <see cref='Wisej.Web.CurrencyManager'/> changes.
		/// </summary>
		public event ListChangedEventHandler ListChanged;

		/// <summary>
		/// Occurs when the underlying list's properties have changed or have added or removed a property.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		public event EventHandler MetaDataChanged;

		private void Manager_ItemChanged(object sender, System.Windows.Forms.ItemChangedEventArgs e) {
			if (this.ItemChanged != null) {
				// Only the index is carried into the Wisej args.
				this.ItemChanged(this, new ItemChangedEventArgs(e.Index));
			}
		}

		private void Manager_ListChanged(object sender, ListChangedEventArgs e) {
			if (this.ListChanged != null) {
				this.ListChanged(this, e);
			}
		}

		private void Manager_MetaDataChanged(object sender, EventArgs e) {
			if (this.MetaDataChanged != null) {
				this.MetaDataChanged(this, e);
			}
		}

		internal object this[int index] {
			get {
				// Valid indices are 0 to Count - 1. With 3 items, index 3 throws.
				if (index < 0 || index >= this.List.Count) {
					throw new IndexOutOfRangeException(SR.GetString(nameof(SR.ListManagerNoValue), index));
				}
				return List[index];
			}
			set {
				if (index < 0 || index >= this.List.Count) {
					throw new IndexOutOfRangeException(SR.GetString(nameof(SR.ListManagerNoValue), index));
				}
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Gets the list that this object wraps.
		/// </summary>
		public IList List {
			get {
				return @base.List;
			}
		}

		/// <summary>
		/// Refreshes all the data bound controls in the respective binding context.
		/// </summary>
		public void Refresh() {
			@base.Refresh();
		}

		/// <summary>
		/// Gets the count of managed objects.
		/// </summary>
		public override int Count {
			get {
				return @base.Count;
			}
		}

		/// <summary>
		/// Gets the current object.
		/// </summary>
		public override object Current {
			get {
				return @base.Current;
			}
		}

		/// <summary>
		/// Gets or sets the position in the list.
		/// </summary>
		public override int Position {
			get {
				return @base.Position;
			}
			set {
				@base.Position = value;
			}
		}

		/// <summary>
		/// Resumes binding to the underlying value in the control.
		/// </summary>
		public override void ResumeBinding() {
			// Set before the call, so handlers raised during resume already see ShouldBind as
			// true.
			_shouldBind = true;
			this.@base.ResumeBinding();
		}

		/// <summary>
		/// Stops binding between the data-bound control and the underlying list.
		/// </summary>
		public override void SuspendBinding() {
			// Set before the call, so handlers raised during suspend already see ShouldBind as
			// false.
			_shouldBind = false;
			this.@base.SuspendBinding();
		}

		/// <summary>
		/// Gets a value indicating if the underlying list will be data bound. The datasource can override the value.
		/// </summary>
		public bool ShouldBind {
			// A wrapper from a fresh conversion reports true even if an earlier wrapper suspended
			// the same manager.
			get { return _shouldBind; }
		}

		/// <summary>
		/// Converter from a Wisej.Web.CurrencyManager to System.Windows.Forms.CurrencyManager.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		public static implicit operator CurrencyManager(System.Windows.Forms.CurrencyManager manager) {
			// Each manager is wrapped once, so later conversions add no more subscriptions.
			return _wrappers.GetValue(manager, m => new CurrencyManager(m));
		}

		/// <summary>
		/// Converter from a Wisej.Web.CurrencyManager to System.Windows.Forms.CurrencyManager.
		/// </summary>
		/// <param name="wrapper"></param>
		/// <returns></returns>
		public static implicit operator System.Windows.Forms.CurrencyManager(CurrencyManager wrapper) {
			// A null wrapper throws NullReferenceException.
			return wrapper.@base;
		}

		/// <summary>
		/// Converter from a System.Windows.Forms.BindingManagerBase to a Wisej.Web.CurrencyManager.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		public static implicit operator CurrencyManager(System.Windows.Forms.BindingManagerBase manager) {
			// Throws InvalidCastException when the manager is not a CurrencyManager. A null
			// manager throws ArgumentNullException in the constructor.
			return _wrappers.GetValue((System.Windows.Forms.CurrencyManager)manager, m => new CurrencyManager(m));
		}

	}
}
