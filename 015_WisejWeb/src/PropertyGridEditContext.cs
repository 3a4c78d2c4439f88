using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// This context is used by the PropertyGrid when editing a value. 
	/// It is a simple implementation of ITypeDescriptorContext, but it 
	/// enhances this with access to Wisej.Core.IWisejEditorService and IComponentChangeService
	/// and it also exposes the PropertyDescriptor of the property being edited.
	/// </summary>
	internal class PropertyGridEditContext : ITypeDescriptorContext, IServiceProvider, IComponentChangeService, Core.IWisejEditorService
	{
		public PropertyGridEditContext(object instance, PropertyDescriptor property) : base()
		{
			this.Instance = instance;
			this.PropertyDescriptor = property;
		}

		internal UserComboBox DropDownEditor
		{
			get;
			set;
		}

		/// <summary>
		/// Call this function to propagate that the component's value is about to change.
		/// This function will result in the firing of a ComponentChanging event.
		/// </summary>
		/// <returns>
		/// Returns true if the change can be made, and false if the change should be discarded. 
		/// </returns>
		public bool OnComponentChanging()
		{
			// A checkout exception thrown by a ComponentChanging handler turns into false only
			// when it is the shared Canceled instance. Any other exception is thrown again to the
			// caller.
			try
			{
				// We need to notify the target component that we are about to
				// change it.  Then we can proceed and finally call OnComponentChanged below.
				this.OnComponentChanging(this.Instance, this.PropertyDescriptor);
				return true;
			}
			catch (CheckoutException coEx)
			{
				if (coEx == CheckoutException.Canceled)
				{
					return false;
				}

				throw;
			}
		}

		/// <summary>
		/// Call this function when the value of the component has been changed.
		/// </summary>
		public void OnComponentChanged()
		{
			((IComponentChangeService)this).OnComponentChanged(this.Instance, this.PropertyDescriptor, null, null);
		}

		/// <summary>
		/// Gets the <see cref="System.ComponentModel.IContainer" /> representing the <see cref="System.ComponentModel.IContainer" />.
		/// </summary>
		public IContainer Container
		{
			get
			{
				// This is null when the instance is not a component or has no site, for example an
				// object that is not hosted in a designer.
				var component = this.Instance as IComponent;
				if (component != null)
				{
					ISite site = component.Site;
					if (site != null)
					{
						return site.Container;
					}
				}

				return null;
			}
		}

		public object Instance
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets the <see cref="System.ComponentModel.PropertyDescriptor" /> representing the property being edited on this component.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor
		{
			get;
			private set;
		}

		public object GetService(Type type)
		{
			// Only the editor service and the change service are supplied, and both are this
			// object. Every other service type returns null.
			if (type == typeof(Core.IWisejEditorService))
			{
				return this;
			}
			else if (type == typeof(IComponentChangeService))
			{
				return this;
			}

			return null;
		}

		void Core.IWisejEditorService.CloseDropDown()
		{
			if (this.DropDownEditor != null)
				this.DropDownEditor.DroppedDown = false;
		}

		void Core.IWisejEditorService.DropDownControl(ControlBase control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			// A drop-down editor can only be shown when the grid has set DropDownEditor before it
			// invokes the editor.
			if (this.DropDownEditor == null)
				throw new InvalidOperationException(SR.GetString("PropertyGridViewEditorCreatedInvalidObject", UITypeEditorEditStyle.DropDown));

			// The drop-down is sized to the control it hosts, so the control should already have
			// its final width and height.
			this.DropDownEditor.DropDownWidth = control.Width;
			this.DropDownEditor.DropDownHeight = control.Height;
			this.DropDownEditor.DropDownControl = (Control)control;

			var rm = Core.ResponseManager.Current;
			if (rm != null)
			{
				// The handler is attached only while the modal call runs and is always removed in
				// finally. Closing the drop-down then ends the modal wait, and later closings have
				// no effect.
				this.DropDownEditor.DropDownClosed += DropDownEditor_DropDownClosed;
				try
				{
					// This blocks until the drop-down closes and the handler calls EndModal. If
					// there is no current response manager, the method returns at once and does
					// not wait.
					rm.DoModal(DropDownEditor);
				}
				finally
				{
					this.DropDownEditor.DropDownClosed -= DropDownEditor_DropDownClosed;
				}
			}
		}

		void DropDownEditor_DropDownClosed(object sender, EventArgs e)
		{
			var rm = Core.ResponseManager.Current;
			if (rm != null)
			{
				// Sender is assumed to be the drop-down editor. Ending it with ModalResult.None
				// means no dialog result is reported.
				rm.EndModal((Core.IWisejComponent)sender, ModalResult.None);
			}
		}

		ModalResult Core.IWisejEditorService.ShowDialog(Core.IWisejWindow window)
		{
			if (window == null)
				throw new ArgumentNullException(nameof(window));

			// A Form runs its own modal loop. Any other window is shown first and then waited on
			// through the response manager.
			if (window is Form form)
				return form.ShowDialog();

			window.Show();

			var rm = Core.ResponseManager.Current;
			if (rm != null)
				return rm.DoModal(window);

			// When there is no response manager the window stays open and OK is returned right
			// away, without waiting for the user.
			return ModalResult.OK;
		}

		/// <summary>
		/// Used by PropertyGridView to expose a ComponentChanged on the Context
		/// </summary>
		/// <param name="component">The component that has changed</param>
		/// <param name="member">The pointer to the component</param>
		/// <param name="oldValue">The old value of the component</param>
		/// <param name="newValue">The new value of the component</param>
		public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
		{
			// Both notifications are sent with this context as the sender, and nothing is sent
			// when no handler is attached.
			if (this.ComponentChanged != null)
			{
				this.ComponentChanged(this, new ComponentChangedEventArgs(
					component, member, oldValue, newValue));
			}
		}

		/// <summary>
		/// Used by PropertyGridView to expose a ComponentChanging on the Context
		/// </summary>
		/// <param name="component">The component that is about to change</param>
		/// <param name="member">The pointer to the component</param>
		public void OnComponentChanging(object component, MemberDescriptor member)
		{
			if (this.ComponentChanging != null)
			{
				this.ComponentChanging(this, new ComponentChangingEventArgs(component, member));
			}
		}

		/// <summary>
		/// Event that allows us to implement IComponentChangeService
		/// </summary>
		public event ComponentChangedEventHandler ComponentChanged;

		/// <summary>
		/// Event that allows us to implement IComponentChangeService
		/// </summary>
		public event ComponentChangingEventHandler ComponentChanging;

		/// <summary>
		/// Not supported.
		/// </summary>
		public event ComponentEventHandler ComponentAdded
		{
			// Adding, removing and renaming components never happens through this context, so
			// handlers added here are dropped and never called.
			add { }
			remove { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public event ComponentEventHandler ComponentAdding
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public event ComponentEventHandler ComponentRemoved
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public event ComponentEventHandler ComponentRemoving
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public event ComponentRenameEventHandler ComponentRename
		{
			add { }
			remove { }
		}

	}
}
