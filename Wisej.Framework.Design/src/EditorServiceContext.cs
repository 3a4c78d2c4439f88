/*
 * Lets a designer run a property's UITypeEditor outside the property grid by handing the editor
 * one object that serves as both its IWindowsFormsEditorService and its ITypeDescriptorContext.
 * The context is bound to the designer's component and one target property. Change notifications
 * go to the site's IComponentChangeService, other service requests are forwarded to the
 * component's site, and dialogs go through IUIService when the site provides one. It can also add
 * a designer verb that opens the collection editor for the target property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	internal class EditorServiceContext : IWindowsFormsEditorService, ITypeDescriptorContext
	{
		private IComponentChangeService _componentChangeSvc;
		private readonly IDesigner _designer;
		private readonly PropertyDescriptor _targetProperty;

		internal EditorServiceContext(IDesigner designer)
		{
			this._designer = designer;
		}

		/// <summary>
		/// When no property is given, the component's default property becomes the target only if
		/// its type implements ICollection; otherwise the target stays null.
		/// </summary>
		internal EditorServiceContext(IDesigner designer, PropertyDescriptor prop)
		{
			this._designer = designer;
			this._targetProperty = prop;

			if (prop == null)
			{
				prop = TypeDescriptor.GetDefaultProperty(designer.Component);
				if (prop != null && typeof(System.Collections.ICollection).IsAssignableFrom(prop.PropertyType))
					this._targetProperty = prop;
			}
		}

		/// <summary>
		/// The verb handler reads _targetProperty, so this overload expects a non-null target,
		/// either passed in or found as a collection default property.
		/// </summary>
		internal EditorServiceContext(IDesigner designer, PropertyDescriptor prop, string newVerbText)
			: this(designer, prop)
		{
			this._designer.Verbs.Add(new DesignerVerb(newVerbText, new EventHandler(this.OnEditItems)));
		}

		/// <summary>
		/// Looks up propName on objectToChange, edits the current value with the property's
		/// UITypeEditor and writes the result back. The check compares references, so an editor
		/// that returns the same instance skips the write. A CheckoutException from the write is
		/// swallowed, and the edited value is still returned.
		/// </summary>
		public static object EditValue(IDesigner designer, object objectToChange, string propName)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(objectToChange)[propName];
			var context = new EditorServiceContext(designer, prop);

			var uiEditor = prop.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) as System.Drawing.Design.UITypeEditor;
			object originalValue = prop.GetValue(objectToChange);
			object value = uiEditor.EditValue(context, context, originalValue);
			if (value != originalValue)
			{
				try
				{
					prop.SetValue(objectToChange, value);
				}
				catch (CheckoutException)
				{
				}
			}
			return value;
		}

		#region ITypeDescriptorContext interface implementation

		/// <summary>
		/// Resolved on first use through this context's own GetService, which forwards to the
		/// component's site, and cached after that.
		/// </summary>
		private IComponentChangeService ChangeService
		{
			get
			{
				if (this._componentChangeSvc == null)
					this._componentChangeSvc = (IComponentChangeService)((IServiceProvider)this).GetService(typeof(IComponentChangeService));
				return this._componentChangeSvc;
			}
		}

		System.ComponentModel.IContainer ITypeDescriptorContext.Container
		{
			get { return this._designer.Component.Site != null ? this._designer.Component.Site.Container : null; }
		}

		void ITypeDescriptorContext.OnComponentChanged()
		{
			this.ChangeService.OnComponentChanged(this._designer.Component, this._targetProperty, null, null);
		}

		/// <summary>
		/// Only CheckoutException.Canceled counts as a refused edit and yields false; any other
		/// checkout failure propagates.
		/// </summary>
		bool ITypeDescriptorContext.OnComponentChanging()
		{
			try
			{
				this.ChangeService.OnComponentChanging(this._designer.Component, this._targetProperty);
				return true;
			}
			catch (CheckoutException ex)
			{
				if (ex == CheckoutException.Canceled)
					return false;
				throw;
			}
		}

		object ITypeDescriptorContext.Instance
		{
			get { return this._designer.Component; }
		}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get { return this._targetProperty; }
		}

		#endregion
		#region IServiceProvider interface implementation

		/// <summary>
		/// The context answers for the two editor interfaces itself. Any other service is requested
		/// from the component's site, and an unsited component yields null.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(ITypeDescriptorContext) || serviceType == typeof(IWindowsFormsEditorService))
				return this;
			else if (_designer.Component != null && _designer.Component.Site != null)
				return _designer.Component.Site.GetService(serviceType);
			else
				return null;
		}

		#endregion
		#region IWindowsFormsEditorService interface implementation

		void IWindowsFormsEditorService.CloseDropDown()
		{
		}

		void IWindowsFormsEditorService.DropDownControl(System.Windows.Forms.Control control)
		{
		}

		/// <summary>
		/// Without IUIService, the component is the dialog's owner when it is an IWin32Window;
		/// otherwise the dialog has no owner.
		/// </summary>
		System.Windows.Forms.DialogResult IWindowsFormsEditorService.ShowDialog(System.Windows.Forms.Form dialog)
		{
			var srv = (IUIService)((IServiceProvider)this).GetService(typeof(IUIService));

			if (srv != null)
				return srv.ShowDialog(dialog);

			return dialog.ShowDialog(_designer.Component as System.Windows.Forms.IWin32Window);
		}

		#endregion
		#region implementation

		/// <summary>
		/// Only a CollectionEditor is used; a null property value or any other editor type leaves
		/// the verb doing nothing.
		/// </summary>
		private void OnEditItems(object sender, EventArgs e)
		{
			object value = _targetProperty.GetValue(_designer.Component);
			if (value == null)
				return;

			var editor = TypeDescriptor.GetEditor(value, typeof(System.Drawing.Design.UITypeEditor)) as CollectionEditor;
			if (editor != null)
				editor.EditValue(this, this, value);
		}

		#endregion

	}
}
