using System;
using System.ComponentModel;

using Wisej.Base;

using wf = System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Base class for components that support data binding and belong to an owner,
	/// such as <see cref="ToolBarButton"/> and <see cref="StatusBarPanel"/>.
	/// </summary>
	/// <remarks>
	/// A component without its own <see cref="BindingContext"/> uses the binding context of its owner.
	/// </remarks>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class BindableComponent : Component, IBindableComponent
	{
		private object _owner;
		private BindingContext _bindingContext;
		private ControlBindingsCollection _dataBindings;

		/// <summary>
		/// Initializes a new instance of the <see cref="BindableComponent"/> class.
		/// </summary>
		public BindableComponent()
		{
		}

		#region Events

		/// <summary>
		/// Occurs when the value of the <see cref="BindingContext"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnBindingContextChangedDescr")]
		public event EventHandler BindingContextChanged
		{
			add { AddHandler(nameof(BindingContextChanged), value); }
			remove { RemoveHandler(nameof(BindingContextChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="BindingContextChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnBindingContextChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(BindingContextChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Called by the owner when its binding context changes: a component without its own binding context
		/// inherits the new one.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		internal void OnParentBindingContextChanged(EventArgs e)
		{
			if (_bindingContext == null)
				OnBindingContextChanged(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the object used to coordinate the binding operations of this component.
		/// </summary>
		/// <remarks>
		/// When the component has no binding context of its own, it returns the binding context of its owner.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ControlBindingContextDescr")]
		public virtual BindingContext BindingContext
		{
			get { return _bindingContext ?? (_owner as IBindableComponent)?.BindingContext; }
			set
			{
				if (_bindingContext != value)
				{
					_bindingContext = value;
					OnBindingContextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the collection of data bindings of this component.
		/// </summary>
		[SRCategory("CatData")]
		[SRDescription("ControlBindingsDescr")]
		[ParenthesizePropertyName(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ControlBindingsCollection DataBindings
		{
			get { return _dataBindings ?? (_dataBindings = new ControlBindingsCollection(this)); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases the data bindings and the resources used by the component.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dataBindings?.Clear();
				_owner = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region IBindableComponent

		/// <summary>
		/// Gets or sets the object that owns this component. Changing the owner changes the inherited binding context.
		/// </summary>
		object IBindableComponent.Owner
		{
			get { return _owner; }
			set
			{
				if (_owner != value)
				{
					_owner = value;

					// the inherited binding context comes from the new owner.
					if (_bindingContext == null)
						OnBindingContextChanged(EventArgs.Empty);
				}
			}
		}

		bool IBindableComponent.HasBindingContext
		{
			get { return _bindingContext != null; }
		}

		wf.BindingContext wf.IBindableComponent.BindingContext
		{
			get { return this.BindingContext; }
			set { this.BindingContext = (BindingContext)value; }
		}

		wf.ControlBindingsCollection wf.IBindableComponent.DataBindings
		{
			get { return this.DataBindings; }
		}

		#endregion
	}
}
