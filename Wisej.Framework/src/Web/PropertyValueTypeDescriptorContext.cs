/*
 * Serves as the type-descriptor context and service provider handed to type converters and UI type
 * editors for one property of one object. GetService returns this same object for the editor
 * service and the component-change service, so an editor can raise changing and changed
 * notifications for the wrapped Instance and PropertyDescriptor, and can open a drop-down control
 * or a dialog. Drop-down editing needs DropDownEditor to be assigned before DropDownControl or
 * DropDownControlAsync is called. The synchronous path blocks in a modal loop until the combo box
 * closes, while the async path returns a task that completes when it closes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{

    // Provides a service ITypeDescriptorContext and IServiceProvider in an object
    // browser. Services implemented are IComponentChangeService and IWisejEditorService.
    internal class PropertyValueTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider, IComponentChangeService, IWisejEditorService
    {
        public PropertyValueTypeDescriptorContext(object instance, PropertyDescriptor property)
        {
            this.Instance = instance;
            this.PropertyDescriptor = property;
        }

        /// <summary>
        /// Combo box that hosts controls passed to DropDownControl and DropDownControlAsync; while
        /// it is null, both methods throw InvalidOperationException.
        /// </summary>
        internal UserComboBox DropDownEditor { get; set; }

        /// <summary>
        /// Returns false only when a ComponentChanging handler throws the shared
        /// CheckoutException.Canceled instance, which lets the caller drop the edit; any other
        /// exception propagates.
        /// </summary>
        public bool OnComponentChanging()
        {
            try
            {
                this.OnComponentChanging(this.Instance, PropertyDescriptor);
                return true;
            }
            catch (CheckoutException ce)
            {
                if (ce != CheckoutException.Canceled)
                {
                    throw;
                }
                return false;
            }
        }

        public void OnComponentChanged()
        {
            // Old and new values are passed as null, so handlers learn only which component and
            // member changed.
            this.OnComponentChanged(this.Instance, PropertyDescriptor, null, null);
        }

        public IContainer Container
        {
            get
            {
                // The result is null when the instance is not a component or has no site.
                if (this.Instance is IComponent component)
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

        public object Instance { get; internal set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public event ComponentChangedEventHandler ComponentChanged;

        public event ComponentChangingEventHandler ComponentChanging;

        /// <summary>
        /// These accessors discard the handler, so subscribing has no effect and the events are
        /// never raised.
        /// </summary>
        public event ComponentEventHandler ComponentAdded {
            add { }
            remove { }
        }

        public event ComponentEventHandler ComponentAdding {
            add { }
            remove { }
        }

        public event ComponentEventHandler ComponentRemoved {
            add { }
            remove { }
        }

        public event ComponentEventHandler ComponentRemoving {
            add { }
            remove { }
        }

        public event ComponentRenameEventHandler ComponentRename {
            add { }
            remove { }
        }

        public object GetService(System.Type type)
        {
            if (type == typeof(IWisejEditorService)) {
                return this;
            }
            
            if (type == typeof(IComponentChangeService)) {
                return this;
            }
            
            // Any other service type yields null.
            return null;
        }

        void IWisejEditorService.CloseDropDown()
        {
            if (this.DropDownEditor != null)
            {
                // Closing raises DropDownClosed, which ends a pending modal wait or completes a
                // pending task.
                this.DropDownEditor.DroppedDown = false;
            }
        }

        void IWisejEditorService.DropDownControl(Control control)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }

            if (this.DropDownEditor == null)
            {
                throw new System.InvalidOperationException(SR.GetString("PropertyGridViewEditorCreatedInvalidObject", UITypeEditorEditStyle.DropDown));
            }

            this.DropDownEditor.DropDownControl = control;

            // Without a current ResponseManager, the control is assigned and the method returns at
            // once without waiting for the drop-down to close.
            ResponseManager current = ResponseManager.Current;
            if (current != null)
            {
                // The handler is attached only for the modal wait and detached in finally, so
                // repeated calls do not stack handlers.
                this.DropDownEditor.DropDownClosed += this.DropDownEditor_DropDownClosed;
                try
                {
                    // We need to wait the DropDownControl to close...
                    // We can implement this using a modal dialog and DoModal()
                    current.DoModal(this.DropDownEditor);
                }
                finally
                {
                    this.DropDownEditor.DropDownClosed -= this.DropDownEditor_DropDownClosed;
                }
            }
        }

        private void DropDownEditor_DropDownClosed(object sender, EventArgs e)
        {
            ResponseManager current = ResponseManager.Current;
            if (current != null)
            {
                // Ends the modal loop that DropDownControl started with DoModal, letting that call
                // return.
                current.EndModal((IWisejComponent)sender, DialogResult.None);
            }
        }

        private void DropDownEditor_DropDownClosedAsync(object sender, EventArgs e)
        {
            if (sender is UserComboBox userComboBox)
            {
                // The handler removes itself so it runs once per drop-down; if UserData holds no
                // TaskCompletionSource<bool>, nothing is completed.
                userComboBox.DropDownClosed -= this.DropDownEditor_DropDownClosedAsync;
                (userComboBox.UserData.TaskCompletionSource as TaskCompletionSource<bool>)?.SetResult(true);
            }
        }

        Task IWisejEditorService.DropDownControlAsync(Control control)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }

            if (this.DropDownEditor == null)
            {
                throw new System.InvalidOperationException(SR.GetString("PropertyGridViewEditorCreatedInvalidObject", UITypeEditorEditStyle.DropDown));
            }

            this.DropDownEditor.DropDownControl = control;

            if (ResponseManager.Current != null)
            {
                var tc = new TaskCompletionSource<bool>();
                this.DropDownEditor.UserData.TaskCompletionSource = tc;
                // Removing before adding keeps at most one subscription when this is called again
                // before the drop-down closes.
                this.DropDownEditor.DropDownClosed -= this.DropDownEditor_DropDownClosedAsync;
                this.DropDownEditor.DropDownClosed += this.DropDownEditor_DropDownClosedAsync;

                return tc.Task;
            }

            // With no current ResponseManager there is nothing to wait for, so an already
            // completed task is returned.
            return Task.CompletedTask;
        }

        DialogResult IWisejEditorService.ShowDialog(Form dialog)
        {
            if (dialog == null)
            {
                throw new System.ArgumentNullException("dialog");
            }

            // A null owner is passed to ShowDialog.
            return dialog.ShowDialog(null);
        }

        Task<DialogResult> IWisejEditorService.ShowDialogAsync(Form dialog)
        {
            if (dialog == null)
            {
                throw new System.ArgumentNullException("dialog");
            }

            return dialog.ShowDialogAsync(null);
        }

        public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
        {
            // Raised with this context as sender and the given values unchanged.
            if (this.ComponentChanged != null)
            {
                this.ComponentChanged(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
            }
        }

        public void OnComponentChanging(object component, MemberDescriptor member)
        {
            if (this.ComponentChanging != null)
            {
                this.ComponentChanging(this, new ComponentChangingEventArgs(component, member));
            }
        }
    }
}
