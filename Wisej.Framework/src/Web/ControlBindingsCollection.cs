namespace Wisej.Web {
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Wisej.Base;

	/// <summary>
	/// Represents the collection of all <see cref="Binding"/> objects for a <see cref="ControlBase"/>.
	/// </summary>
	public class ControlBindingsCollection : System.Windows.Forms.ControlBindingsCollection {

		/// <summary>
		/// Creates a new instance of the <see cref="ControlBindingsCollection"/> class.
		/// </summary>
		/// <param name="control"> The <see cref="ControlBase"/> that contains the bindings.</param>
		public ControlBindingsCollection(IBindableComponent control) : base(control) { }

		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		[SRDescription(nameof(Wisej.Base.SR.collectionChangedEventDescr))]
		public new event System.ComponentModel.CollectionChangeEventHandler CollectionChanged {
			// Unlike the events in BindingSource, these forward to the base event. Subscribers
			// added through either type share one handler list.
			add { base.CollectionChanged += value; }
			remove { base.CollectionChanged -= value; }
		}

		/// <summary>
		/// Occurs before the collection changes.
		/// </summary>
		[SRDescription(nameof(Wisej.Base.SR.collectionChangingEventDescr))]
		public new event System.ComponentModel.CollectionChangeEventHandler CollectionChanging {
			add { base.CollectionChanging += value; }
			remove { base.CollectionChanging -= value; }
		}

		/// <summary>
		/// Raises the <see cref="CollectionChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CollectionChangeEventArgs"/> that contains the event data.</param>
		protected override void OnCollectionChanged(CollectionChangeEventArgs e) {
			base.OnCollectionChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="CollectionChanging"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CollectionChangeEventArgs"/> that contains the event data.</param>
		protected override void OnCollectionChanging(CollectionChangeEventArgs e) {
			base.OnCollectionChanging(e);
		}

		/// <summary>
		/// Gets the control to which the collection of bindings belongs.
		/// </summary>
		public ControlBase Control {
			get {
				// Returns null when the owning component is not a ControlBase. Add checks for null
				// before using it. (Mono's base Control is null for a collection made from an
				// IBindableComponent.)
				return base.BindableComponent as ControlBase;
			}
		}

		/// <summary>
		/// Gets the default data source update mode of the control that contains the collection of bindings.
		/// </summary>
		public new DataSourceUpdateMode DefaultDataSourceUpdateMode {
			get {
				// The enum casts rely on the Wisej and System.Windows.Forms DataSourceUpdateMode
				// members having the same numeric values.
				return (DataSourceUpdateMode)base.DefaultDataSourceUpdateMode;
			}
			set {
				base.DefaultDataSourceUpdateMode = (System.Windows.Forms.DataSourceUpdateMode)value;
			}
		}

		/// <summary>
		/// Gets the <see cref="Binding"/> with the specified name.
		/// </summary>
		public new Binding this[string name] {
			get {
				// AddCore converts every incoming binding to the Wisej Binding type, so items
				// stored in this collection satisfy this cast.
				return (Binding)base[name];
			}
		}

		/// <summary>
		/// Gets the <see cref="Binding"/> at the specified index.
		/// </summary>
		public new Binding this[int index] {
			get {
				return (Binding)base[index];
			}
		}

		/// <summary>
		/// Adds the specified <see cref="Binding"/> to the collection of bindings.
		/// </summary>
		/// <param name="binding">The <related cref="Binding"/> to add in the collection of bindings.</param>
		public void Add(Binding binding) {
			// base.Add runs AddCore, so the binding is stored before the control is hooked up
			// below.
			base.Add(binding);
			// The condition holds when the control has no site, or has a site that is not in
			// design mode. In other words, designer-hosted controls are skipped.
			if (this.Control != null &&
				(this.Control.Site == null ||
				(this.Control.Site != null && !this.Control.Site.DesignMode))) {
				// The created flag is set before UpdateBinding and is checked first. Once set,
				// later calls to Add skip this block for that control.
				if (!Wisej.Base.PlatformLayer.GetCreated(this.Control)) {
					Wisej.Base.PlatformLayer.SetCreated(this.Control, true);
					// Registers the binding with the control's own binding context.
					BindingContext.UpdateBinding(this.Control.BindingContext, binding);
				}
				Wisej.Base.PlatformLayer.BindOnPropertyChanged(binding);
			}
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings.
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from. </param>
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember) {
			// Uses the defaults of the full overload: formatting off, the control's default update
			// mode, a null nullValue, an empty format string and no format provider.
			return Add(propertyName, dataSource, dataMember, false, DefaultDataSourceUpdateMode, null, "", null);
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings. 
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from.</param> 
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <param name="formattingEnabled">Whether to apply formatting to the value of the data source. </param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember, bool formattingEnabled) {
			return Add(propertyName, dataSource, dataMember, formattingEnabled, DefaultDataSourceUpdateMode, null, "", null);
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings. 
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from.</param> 
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <param name="formattingEnabled">Whether to apply formatting to the value of the data source. </param>
		/// <param name="updateMode">An <see cref="DataSourceUpdateMode"/> value that determines when value pushed back to the the data source.</param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode updateMode) {
			return Add(propertyName, dataSource, dataMember, formattingEnabled, updateMode, null, "", null);
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings.
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from.</param> 
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <param name="formattingEnabled">Whether to apply formatting to the value of the data source. </param>
		/// <param name="updateMode">An <see cref="DataSourceUpdateMode"/> value that determines when value pushed back to the the data source.</param>
		/// <param name="nullValue">The value to use in the control when the value in the data source is empty.</param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode updateMode, object nullValue) {
			return Add(propertyName, dataSource, dataMember, formattingEnabled, updateMode, nullValue, "", null);
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings. 
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from.</param> 
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <param name="formattingEnabled">Whether to apply formatting to the value of the data source. </param>
		/// <param name="updateMode">An <see cref="DataSourceUpdateMode"/> value that determines when value pushed back to the the data source.</param>
		/// <param name="nullValue">The value to use in the control when the value in the data source is empty.</param>
		/// <param name="formatString">The format string.</param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode updateMode, object nullValue, string formatString) {
			return Add(propertyName, dataSource, dataMember, formattingEnabled, updateMode, nullValue, formatString, null);
		}

		/// <summary>
		/// Creates a new simple binding between the specified properties and adds it to the collection of bindings.
		/// </summary>
		/// <param name="propertyName">The name of the source property to bind from.</param> 
		/// <param name="dataSource">The data source of the binding. </param>
		/// <param name="dataMember">The path to the source property to bind from.</param>
		/// <param name="formattingEnabled">Whether to apply formatting to the value of the data source. </param>
		/// <param name="updateMode">An <see cref="DataSourceUpdateMode"/> value that determines when value pushed back to the the data source.</param>
		/// <param name="nullValue">The value to use in the control when the value in the data source is empty.</param>
		/// <param name="formatString">The format string.</param>
		/// <param name="formatInfo">A <see cref="IFormatProvider"/> that supplies culture-specific formatting information.</param>
		/// <returns></returns>
		public Binding Add(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode updateMode, object nullValue, string formatString, IFormatProvider formatInfo) {
			// Only dataSource is checked here. propertyName and dataMember go to the Binding
			// constructor unchecked.
			if (dataSource == null) {
				throw new ArgumentNullException("dataSource");
			}
			Binding binding = new Binding(propertyName, dataSource, dataMember, formattingEnabled, updateMode, nullValue, formatString, formatInfo);
			// Goes through Add(Binding), so a binding created here also gets the runtime hookup
			// above.
			this.Add(binding);

			return binding;
		}

		/// <summary>
		/// Adds the specified <see cref="Binding"/> to the collection of bindings.
		/// </summary>
		/// <param name="binding">The <related cref="Binding"/> to add in the collection of bindings.</param>
		protected override void AddCore(System.Windows.Forms.Binding binding) {

			// ensure we are adding wisej binding instances.
			if (binding as Binding != null) {
				// Wisej bindings are stored as they are. Only other binding types are rebuilt
				// below.
				base.AddCore(binding);
				return;
			}

			// By default the rebuilt binding keeps the original data source.
			object bds = binding.DataSource;

			// if there is a wf bindingsource component attached,
			// get the component's data source.
			if (binding.DataSource is System.Windows.Forms.BindingSource bs) {
				// This applies only to a standard (non-Wisej) BindingSource whose site points to a
				// different component. That sited component becomes the data source instead.
				if (bs.Site != null && bs as BindingSource == null && bs != bs.Site.Component) {
					bds = bs.Site.Component;

					// remove the site reference to the old bindingsource.
					bs.Site = null;
				}
			}

			// Only these settings are copied. BindingMember keeps the full path (for example
			// "Orders.Total"). Handlers attached to the original binding's Format or Parse events
			// stay on the original.
			var newBinding = new Binding(binding.PropertyName, bds, binding.BindingMemberInfo.BindingMember, binding.FormattingEnabled, (DataSourceUpdateMode)binding.DataSourceUpdateMode, binding.NullValue, binding.FormatString, binding.FormatInfo);
			// The original binding is never stored. Callers that keep a reference to it will not
			// find that instance in the collection.
			base.AddCore(newBinding);
		}

		/// <summary>
		/// Removes all instances of any bindings from the collection of bindings.
		/// </summary>
		public new void Clear() {
			base.Clear();
		}

		/// <summary>
		/// Removes the specified instance of the <see cref="Binding"/> class from the collection of bindings.
		/// </summary>
		/// <param name="binding">A <see cref="Binding"/> to remove from the collection.</param>
		public void Remove(Binding binding) {
			// Wisej-typed overload. It removes the same way as the hidden System.Windows.Forms
			// overload below.
			base.Remove(binding);
		}

		/// <summary>
		/// Removes the specified instance of the <see cref="Binding"/> class from the collection of bindings.
		/// </summary>
		/// <param name="binding">A <see cref="Binding"/> to remove from the collection.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void Remove(System.Windows.Forms.Binding binding) {
			base.Remove(binding);
		}

		/// <summary>
		/// Removes the <see cref="Binding"/> at the specified index.
		/// </summary>
		/// <param name="index">The index of the <see cref="Binding"/> to remove.</param>
		public new void RemoveAt(int index) {
			base.RemoveAt(index);
		}
	}
}
