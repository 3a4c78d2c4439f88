using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Security;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web {
	/// <summary>
	/// Editing context handed to a UITypeEditor. It acts as its own service provider, change
	/// service and editor service, so one object carries the instance, the property and the
	/// drop-down host.
	/// </summary>
	internal class PropertyGridEditContext : ITypeDescriptorContext, IServiceProvider, IComponentChangeService, IWisejEditorService {
		public PropertyGridEditContext(object instance, PropertyDescriptor property) {
			this.Instance = instance;
			this.PropertyDescriptor = property;
		}

		/// <summary>
		/// Gets or sets the editor that shows up the drop down control.
		/// </summary>
		internal UserComboBox DropDownEditor { get; set; }

		/// <summary>
		/// Notifies the <see cref="T:System.ComponentModel.Design.IComponentChangeService" /> that this <see cref="T:System.ComponentModel.Design.IComponentChangeService" /> is about to change a component.
		/// </summary>
		/// <returns>
		/// true if this change should proceed; false if you want this change to be ignored.
		/// </returns>
		public bool OnComponentChanging() {
			// A handler of ComponentChanging may throw CheckoutException.Canceled to veto the
			// edit. That case becomes a false return, and any other exception propagates.
			try {
				this.OnComponentChanging(this.Instance, this.PropertyDescriptor);
				return true;
			}
			catch (CheckoutException ex) {
				if (ex == CheckoutException.Canceled)
					// Abort
					return false;

				// Rethrow keeps the original stack trace for every exception other than the cancel
				// signal.
				throw;
			}
		}

		/// <summary>
		/// Notifies the <see cref="T:System.ComponentModel.Design.IComponentChangeService" /> that a given component has changed.
		/// </summary>
		public void OnComponentChanged() {
			((IComponentChangeService)this).OnComponentChanged(this.Instance, this.PropertyDescriptor, null, null);
		}

		/// <summary>
		/// Gets a collection of components that is available from the service container.
		/// </summary>
		public IContainer Container {
			// Returns null when the instance is not an IComponent or is not sited. Callers must
			// accept having no container.
			get {
				IComponent component = this.Instance as IComponent;
				if (component != null) {
					ISite site = component.Site;
					if (site != null) {
						return site.Container;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the object that is connected with this type descriptor request.
		/// </summary>
		public object Instance { get; internal set; }

		/// <summary>
		/// Gets the property descriptor that is connected with this type descriptor request.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor { get; private set; }

		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		public object GetService(Type type) {
			// IWisejEditorService
			if (type == typeof(IWisejEditorService))
				return this;

			// IComponentChangeService
			if (type == typeof(IComponentChangeService))
				return this;

			// Only the two services this object implements are offered. Every other type yields
			// null rather than an exception.
			return null;
		}

		#region IWisejEditorService

		/// <summary>
		/// Closes the drop-down that appeared when you pressed the drop-down arrow next to the value box.
		/// </summary>
		/// <seealso cref="UITypeEditor.GetEditStyle" />
		void IWisejEditorService.CloseDropDown() {
			// Closing is a no-op when no drop-down host is attached.
			if (DropDownEditor != null)
				DropDownEditor.DroppedDown = false;
		}

		/// <summary>
		/// Shows the given control in the drop-down of the editor as a modal operation.
		/// </summary>
		/// <param name="control">Control to show.</param>
		void IWisejEditorService.DropDownControl(Control control) {
			if (control == null)
				throw new ArgumentNullException("control");

			// A drop-down edit style needs a host combo box. Without one the editor has nowhere to
			// render the control.
			if (this.DropDownEditor == null)
				throw new InvalidOperationException(SR.GetString("PropertyGridViewEditorCreatedInvalidObject", UITypeEditorEditStyle.DropDown));

			// The drop-down is sized to the control before it is attached, so it opens at the
			// control's own dimensions.
			this.DropDownEditor.DropDownWidth = control.Width;
			this.DropDownEditor.DropDownHeight = control.Height;
			this.DropDownEditor.DropDownControl = control;

			var manager = ResponseManager.Current;
			// With no current response manager, no modal loop runs and the call returns right
			// after attaching the control.
			if (manager != null) {
				// The handler must be attached before DoModal, because closing the drop-down is
				// what ends the modal loop.
				this.DropDownEditor.DropDownClosed += DropDownEditor_DropDownClosed;
				try {
					manager.DoModal(this.DropDownEditor);
				}
				finally {
					// Detaching in finally stops later closes of the shared combo box from ending
					// an unrelated modal operation.
					this.DropDownEditor.DropDownClosed -= DropDownEditor_DropDownClosed;
				}
			}
		}

		/// <summary>
		/// Handles the DropDownClosed event of the combo box and ends the modal operation.
		/// </summary>
		private void DropDownEditor_DropDownClosed(object sender, EventArgs e) {
			var manager = ResponseManager.Current;
			if (manager != null) {
				// DialogResult.None is passed because a drop-down close carries no dialog result.
				manager.EndModal((IWisejComponent)sender, DialogResult.None);
			}
		}

		/// <summary>
		/// Handles the DropDownClosed event of the combo box and completes the awaiting task.
		/// </summary>
		private void DropDownEditor_DropDownClosedAsync(object sender, EventArgs e) {
			var comboBox = sender as UserComboBox;
			if(comboBox != null) {
				// The handler detaches itself so that each DropDownControlAsync call completes at
				// most one task.
				comboBox.DropDownClosed -= DropDownEditor_DropDownClosedAsync;

				// complete the awaiting task.
				var tcs = comboBox.UserData.TaskCompletionSource as TaskCompletionSource<bool>;
				if(tcs != null) {
					// SetResult throws if the task is already completed. The self-detach and the
					// per-call new source keep each source completed once.
					tcs.SetResult(true);
				}
			}
		}

		/// <summary>
		/// Shows the given control in the drop-down of the editor asynchronously.
		/// </summary>
		/// <param name="control">Control to show.</param>
		Task IWisejEditorService.DropDownControlAsync(Control control) {
			if (control == null)
				throw new ArgumentNullException("control");

			if (this.DropDownEditor == null)
				throw new InvalidOperationException(SR.GetString("PropertyGridViewEditorCreatedInvalidObject", UITypeEditorEditStyle.DropDown));

			this.DropDownEditor.DropDownWidth = control.Width;
			this.DropDownEditor.DropDownHeight = control.Height;
			this.DropDownEditor.DropDownControl = control;

			var manager = ResponseManager.Current;
			if (manager != null) {
				// set a new task the gets completed when the drop down is closed.
				var tcs = new TaskCompletionSource<bool>();
				// The source is stored on the combo box so the static-shaped close handler can
				// find it through the sender.
				this.DropDownEditor.UserData.TaskCompletionSource = tcs;

				// Removing before adding keeps at most one subscription when the method is called
				// repeatedly before a close.
				this.DropDownEditor.DropDownClosed -= DropDownEditor_DropDownClosedAsync;
				this.DropDownEditor.DropDownClosed += DropDownEditor_DropDownClosedAsync;
				return tcs.Task;
			}

			// With no response manager, nothing would signal the close, so an already-completed
			// task is returned instead of one that never finishes.
			return Task.CompletedTask;
		}

		/// <summary>
		/// Shows a modal dialog of the given form.
		/// </summary>
		/// <param name="dialog">Form to show as a modal dialog.</param>
		DialogResult IWisejEditorService.ShowDialog(Form dialog) {
			if (dialog == null)
				throw new ArgumentNullException("dialog");

			return dialog.ShowDialog();
		}

		/// <summary>
		/// Shows a modal dialog of the given form.
		/// </summary>
		/// <param name="dialog">Form to show as a modal dialog.</param>
		Task<DialogResult> IWisejEditorService.ShowDialogAsync(Form dialog) {
			if (dialog == null)
				throw new ArgumentNullException("dialog");

			return dialog.ShowDialogAsync();
		}

		#endregion

		#region IComponentChangeService

		/// <summary>
		/// Notifies the <see cref="T:System.ComponentModel.Design.IComponentChangeService" /> that a given component has changed.
		/// </summary>
		/// <param name="component">The component that changed.</param>
		/// <param name="member">
		/// A <see cref="T:System.ComponentModel.MemberDescriptor" /> that contains information about the changed member of the component.
		/// </param>
		/// <param name="oldValue">The old value of the changed member.</param>
		/// <param name="newValue">The new value of the changed member.</param>
		public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue) {
			if (ComponentChanged != null)
				ComponentChanged(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
		}

		/// <summary>
		/// Notifies the <see cref="T:System.ComponentModel.Design.IComponentChangeService" /> that a given component is about to be changed.
		/// </summary>
		/// <param name="component">The component that is about to change.</param>
		/// <param name="member">
		/// A <see cref="T:System.ComponentModel.MemberDescriptor" /> that contains information about the changing member of the component.
		/// </param>
		public void OnComponentChanging(object component, MemberDescriptor member) {
			if (ComponentChanging != null)
				ComponentChanging(this, new ComponentChangingEventArgs(component, member));
		}

		/// <summary>
		/// Occurs after all the components in the currently running designer have been changed.
		/// </summary>
		public event ComponentChangedEventHandler ComponentChanged;

		/// <summary>
		/// Occurs before a component is changed.
		/// </summary>
		public event ComponentChangingEventHandler ComponentChanging;

		/// <summary>
		/// Occurs after a component has been added.
		/// </summary>
		public event ComponentEventHandler ComponentAdded {
			// Add and remove notifications are never raised here. Subscriptions are accepted and
			// dropped so callers of the interface do not fail.
			add { }
			remove { }
		}

		/// <summary>
		/// Occurs before a component is added.
		/// </summary>
		public event ComponentEventHandler ComponentAdding {
			add { }
			remove { }
		}

		/// <summary>
		/// Occurs after a component has been removed.
		/// </summary>
		public event ComponentEventHandler ComponentRemoved {
			add { }
			remove { }
		}

		/// <summary>
		/// Occurs before a component is removed.
		/// </summary>
		public event ComponentEventHandler ComponentRemoving {
			add { }
			remove { }
		}

		/// <summary>
		/// Occurs after a component has been renamed.
		/// </summary>
		public event ComponentRenameEventHandler ComponentRename {
			add { }
			remove { }
		}

		#endregion
	}
}
