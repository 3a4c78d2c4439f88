namespace Wisej.Web {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Web.UI;
	using Wisej.Base;

	/// <summary>
	/// Encapsulates a data source for an application.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.BindingSource))]
	[ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Require)]
	[Designer("System.Windows.Forms.Design.BindingSourceDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class BindingSource : System.Windows.Forms.BindingSource, ICurrencyManagerProvider {

		/// <summary>
		/// Off by default. The setter calls ResetBindings only when the value changes to true.
		/// </summary>
		bool _refreshValueOnChange = false;

		/// <summary>
		/// Creates a new default instance of the <see cref="BindingSource"/> class.
		/// </summary>
		public BindingSource()
			: this(null, "") {
		}

		/// <summary>
		/// Creates a new instance of the <see cref="BindingSource"/> class with the specified data source and data member.
		/// </summary>
		/// <param name="dataSource">The <see cref="BindingSource"/> that propagates the notifications.</param>
		/// <param name="dataMember">The name of the list or property to retrieve from the <see cref="BindingSource"/></param>
		public BindingSource(object dataSource, string dataMember)
			: base(dataSource, dataMember) {
		}

		/// <summary>
		/// Creates a new instance of the <see cref="BindingSource"/> class with the specified container.
		/// </summary>
		/// <param name="container">The container the <see cref="BindingSource"/> will be plugged into.</param>
		public BindingSource(System.ComponentModel.IContainer container)
			: base(container) {
		}

		#region Events

		/// <summary>
		///  Occurs when complete.
		/// </summary>
		[SRCategory(nameof(Wisej.Base.SR.CatData))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceBindingCompleteEventHandlerDescr))]
		public new event BindingCompleteEventHandler BindingComplete {
			// Handlers are stored under this string key in Events, and OnBindingComplete reads the
			// same key, so both must match. This list is separate from the base event's list, so
			// handlers added through a System.Windows.Forms.BindingSource reference are not called
			// here.
			add { Events.AddHandler("BindingComplete", value); }
			remove { Events.RemoveHandler("BindingComplete", value); }
		}

		/// <summary>
		/// Occurs when an error is encounted in a data operation.
		/// </summary>
		[SRCategory(nameof(Wisej.Base.SR.CatData))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceDataErrorEventHandlerDescr))]
		public new event BindingManagerDataErrorEventHandler DataError {
			// Same keyed storage as BindingComplete. OnDataError looks up this exact key.
			add { Events.AddHandler("DataError", value); }
			remove { Events.RemoveHandler("DataError", value); }
		}

		/// <summary>
		/// Raises the <see cref="BindingComplete"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BindingCompleteEventArgs"/> that contains the event data. </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnBindingComplete(System.Windows.Forms.BindingCompleteEventArgs e) {
			// The base call raises the standard event first. The Wisej event is then raised with
			// wrapped arguments, so subscribers of both kinds are notified, in that order.
			base.OnBindingComplete(e);
			this.OnBindingComplete(new BindingCompleteEventArgs(e));
		}

		/// <summary>
		/// Raises the <see cref="DataError"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BindingManagerDataErrorEventArgs"/> that contains the event data. </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnDataError(System.Windows.Forms.BindingManagerDataErrorEventArgs e) {
			base.OnDataError(e);
			// Only the exception is carried into the Wisej arguments. Any other data in the base
			// arguments is not passed on.
			this.OnDataError(new BindingManagerDataErrorEventArgs(e.Exception));

		}

		/// <summary>
		/// Raises the <see cref="BindingSource.ListChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ListChangedEventArgs"/>that contains the event data. </param>
		protected override void OnListChanged(ListChangedEventArgs e) {

			base.OnListChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="BindingComplete"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BindingCompleteEventHandler"/> that contains the event data. </param>
		protected virtual void OnBindingComplete(BindingCompleteEventArgs e) {

			// the base version is really calling the Bindings.BindingComplete.
			// Need it to fire this new event.

			if (this.RefreshValueOnChange && e.Binding.DataSource is BindingSource) {

				// ReadValue pushes the data source value back into the control. After a failed
				// push, this puts the control back to the value the source still holds.
				if (e.BindingCompleteState == BindingCompleteState.Exception) {
					e.Binding.ReadValue();
				}
				else if (e.BindingCompleteContext == BindingCompleteContext.DataSourceUpdate) {
					// After a successful write to the source, the value is read back so the
					// control shows whatever the source actually stored. This only applies to
					// bindings whose DataSource is a Wisej BindingSource.
					e.Binding.ReadValue();
				}
			}

			((BindingCompleteEventHandler)Events["BindingComplete"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the DataError event.
		/// </summary>
		/// <param name="e">A <see cref="BindingManagerDataErrorEventArgs"/> that contains the event data. </param>
		protected virtual void OnDataError(BindingManagerDataErrorEventArgs e) {
			((BindingManagerDataErrorEventHandler)Events["DataError"])?.Invoke(this, e);
		}

		#endregion

		#region Public Interface

		/// <summary>
		/// Gets or sets whether to refresh the value of the binding source after editing.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceRefreshValueOnChangeDesc))]
		public bool RefreshValueOnChange {
			get {
				return this._refreshValueOnChange;
			}
			set {
				// The equality check means setting the same value again does not trigger another
				// ResetBindings.
				if (this._refreshValueOnChange != value) {
					this._refreshValueOnChange = value;

					// Only turning the option on refreshes the bound values. Turning it off leaves
					// the controls as they are.
					if (value == true) {
						// force updating of the values.
						this.ResetBindings(false);
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the data in the underlying list can be edited.
		/// </summary>
		[Browsable(false)]
		public override bool AllowEdit {
			// Overridden only to carry Browsable(false); the value always comes from the base
			// class.
			get {
				return base.AllowEdit;
			}
		}

		/// <summary>
		/// Gets or sets whether new items can be added to the underlying list through the <see cref="BindingSource"/>.
		/// </summary>
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceAllowNewDescr))]
		public override bool AllowNew {
			get { return base.AllowNew; }
			set {
				base.AllowNew = value;
			}
		}

		/// <summary>
		/// Gets whether items in the underlying list can be deleted through the binding source.
		/// </summary>
		[Browsable(false)]
		public override bool AllowRemove {
			get {
				return base.AllowRemove;
			}
		}

		/// <summary>
		/// Gets the number of records in the underlying list.
		/// </summary>
		[Browsable(false)]
		public override int Count {
			get {
				return base.Count;
			}
		}

		/// <summary>
		/// Gets the item in the underlying list at the current position.
		/// </summary>
		[Browsable(false)]
		public new object Current {
			get {
				return base.Current;
			}
		}

		/// <summary>
		/// Gets or sets the list of data members to bind to.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(Wisej.Base.SR.CatData))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceDataMemberDescr))]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public new string DataMember {
			// Redeclared with new to attach the designer attributes. Reads and writes go straight
			// to the base property.
			get {
				return base.DataMember;
			}
			set {
				base.DataMember = value;
			}
		}

		/// <summary>
		/// Gets or sets the data source for the data-bound control.
		/// </summary>
		[DefaultValue(null)]
		[AttributeProvider(typeof(IListSource))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(Wisej.Base.SR.CatData))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceDataSourceDescr))]
		public new object DataSource {
			get {
				return base.DataSource;
			}
			set {
				base.DataSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the filter to be used to constrain the records returned from the data source.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(Wisej.Base.SR.CatData))]
		[SRDescription(nameof(Wisej.Base.SR.BindingSourceFilterDescr))]
		public override string Filter {
			get {
				return base.Filter;
			}
			set {
				base.Filter = value;
			}
		}

		#endregion

		#region ICurrencyManagerProvider

		/// <summary>
		/// Retrieves the currency manager for the BindingSource.
		/// </summary>
		[Browsable(false)]
		public virtual CurrencyManager CurrencyManager {
			get {
				// The explicit cast requires the base manager to be an instance of the Wisej
				// CurrencyManager type. Otherwise it throws InvalidCastException.
				return (CurrencyManager)base.CurrencyManager;
			}
		}

		/// <summary>
		/// Retrieves another related currency manager for the BindingSource.
		/// </summary>
		/// <param name="dataMember">Lists related accessible through the list managed by the underlying BindingManagerBase for the BindingSource. </param>
		/// <returns></returns>
		public virtual CurrencyManager GetRelatedCurrencyManager(string dataMember) {
			// Same cast requirement as CurrencyManager, applied to the related manager for
			// dataMember.
			return (CurrencyManager)base.GetRelatedCurrencyManager(dataMember);
		}

		#endregion
	}
}
