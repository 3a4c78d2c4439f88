using System;
using Wisej.Core;
using Wisej.Base;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace Wisej.Web {
	public partial class Form : Wisej.Web.ContainerControl, Wisej.Base.IHasResponsiveProfiles {

		#region ControlCollection

		/// <summary>
		/// Form.ControlCollection.
		/// </summary>
		public new class ControlCollection : Control.ControlCollection {
			private Form owner;

			internal ControlCollection(Form owner) : base(owner) {
				this.owner = owner;
			}

			/// <summary>
			/// Adds a control to the form.
			/// </summary>
			/// <param name="value">A Control representing the control to add to the Form.</param>
			public override void Add(Control value) {
				// Forms that have an MdiParent are hosted by their parent's MDI area. They are
				// rejected here so they cannot also become children of this form's control
				// collection.
				if (value is Form && ((Form)value).MdiParent != null) {
					throw new ArgumentException(SR.GetString("FormMDIParentCannotAdd"), "value");
				}

				base.Add(value);
			}

		}

		#endregion

		#region Methods


		private void RenderMainMenu(dynamic config) {

			// Use the user specified menu in the designer.
			IWisejComponent formMenu = _menu;

			if (((IWisejComponent)this).DesignMode) {
				if (_menu != null) {
					// Render the main menu as a design dependency.
					dynamic designConfig = new DynamicObject();
					formMenu.Render(designConfig);

					config.mainMenu = designConfig;
					return;
				}
			}
			else {
				// Starts from the form's own Menu. The branches below may replace it with null or
				// with a merged menu before its Id is sent.
				var menu = Menu;

				if (IsMdiChild) {
					// When the parent merges menus and doesn't show child menus, the child reports
					// no main menu. The merged menu is shown through the parent instead.
					if (!MdiParent.DisableMergedMenu && !MdiParent.MdiTabProperties.ShowMdiChildMenu)
						menu = null;
				}
				else if (IsMdiContainer) {
					if (!DisableMergedMenu && !MdiTabProperties.ShowMdiChildMenu) {
						// get the menu of the active MDI child form, or the original menu of the MDI parent.
						menu =ActiveMdiChild?.MergedMenu ?? Menu;
					}
				}

				// Sends null when there is no menu, so the client shows none.
				config.mainMenu = ((IWisejComponent)menu)?.Id;
			}
		}

		#endregion

		#region IHasResponsiveProfiles

		#endregion

		private class FormImageProperties : ImagePropertySettings {
			private Form form;

			public FormImageProperties(Form owner) : base(owner) {
				this.form = owner;
			}
			protected override void Update() {
				base.Update();
				// Repaints the form whenever an image setting changes, so the new background shows
				// on the client.
				form?.Refresh();
			}
		}

	}
}
