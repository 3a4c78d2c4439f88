/*
 * Makes a Wisej form designable like a Windows Forms form. Initialize turns off the form's
 * top-level mode and subscribes to component add and remove events, so the form's Menu property
 * follows the MainMenu components on the design surface. Dispose removes those subscriptions.
 * GetHitTest lets clicks on the form's scroll bars reach the form at design time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core.Design;
using Wisej.Base;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Wisej.Web.Design {

	/// <include file='doc\FormDocumentDesigner.uex' path='docs/doc[@for="FormDocumentDesigner"]/*' />
	/// <summary>
	/// Designer for FormDocument that mimics the Form designer.
	/// </summary>
	[ToolboxItemFilter("Wisej.Web.MainMenu", ToolboxItemFilterType.Allow)]
	internal class FormDocumentDesigner : DocumentDesigner {
		private IComponentChangeService componentServices;

		/// <include file='doc\FormDocumentDesigner.uex' path='docs/doc[@for="FormDocumentDesigner.Initialize"]/*' />
		public override void Initialize(IComponent component) {
			((Form)component).TopLevel = false;
			
			// TopLevel is cleared before base initialization, so the base designer starts from a
			// non-top-level form.
			base.Initialize(component);
			
			this.AutoResizeHandles = true;

			componentServices = (IComponentChangeService)GetService(typeof(IComponentChangeService));

			if (componentServices != null) {
				// Adding any MainMenu makes it the form's Menu, so the most recently added menu
				// replaces an earlier one.
				componentServices.ComponentAdded += new ComponentEventHandler(ComponentServices_ComponentAdded);
				componentServices.ComponentRemoved += new ComponentEventHandler(ComponentServices_ComponentRemoved);
			}
		}

		private void ComponentServices_ComponentRemoved(object sender, ComponentEventArgs e) {
			// The Menu is cleared only when the removed menu is the one currently assigned, so
			// removing some other MainMenu leaves the form's menu alone.
			if (e.Component is MainMenu && 
				TypeDescriptor.GetProperties(Component)["Menu"].GetValue(Component) == e.Component) {
				TypeDescriptor.GetProperties(Component)["Menu"].SetValue(Component, null);
			}
		}

		private void ComponentServices_ComponentAdded(object sender, ComponentEventArgs e) {
			if (e.Component is MainMenu) {
				TypeDescriptor.GetProperties(Component)["Menu"].SetValue(Component, e.Component);
			}
		}

		/// <include file='doc\FormDocumentDesigner.uex' path='docs/doc[@for="FormDocumentDesigner.Dispose"]/*' />
		protected override void Dispose(bool disposing) {
			if (disposing && this.componentServices != null) {
				// The new delegates compare equal to the ones added in Initialize because they
				// have the same target and method, so these lines do detach the handlers.
				componentServices.ComponentAdded -= new ComponentEventHandler(ComponentServices_ComponentAdded);
				componentServices.ComponentRemoved -= new ComponentEventHandler(ComponentServices_ComponentRemoved);
			}

			base.Dispose(disposing);
		}

		/// <include file='doc\FormDocumentDesigner.uex' path='docs/doc[@for="FormDocumentDesigner.PreFilterProperties"]/*' />
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
		}

		/// <include file='doc\FormDocumentDesigner.uex' path='docs/doc[@for="FormDocumentDesigner.GetHitTest"]/*' />
		protected override bool GetHitTest(Point pt) {
			System.Windows.Forms.ScrollableControl c = ((System.Windows.Forms.ScrollableControl)Control);
			if (c.IsHandleCreated && c.AutoScroll) {
				// WM_NCHITTEST takes screen coordinates packed into one LPARAM, X in the low word
				// and Y in the high word, and returns the area code under that point.
				int location = (int)WinSDK.SendMessage(c.Handle, WinSDK.WM_NCHITTEST, IntPtr.Zero, (IntPtr)WinSDK.MAKELPARAM(pt.X, pt.Y));
				// Only the scroll bar areas return true, so the designer gives those clicks to the
				// control. All other points, or a form with no handle or no AutoScroll, stay under
				// designer control.
				if (location == WinSDK.HTVSCROLL || location == WinSDK.HTHSCROLL) {
					return true;
				}
			}
			return false;
		}
	}
}
