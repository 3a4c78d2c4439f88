/*
 * Shows a modal dialog for editing a list of animation names and writes the result back into the
 * same List<string> held by the property. The dialog runs inside one designer transaction, so OK
 * commits the edit as a single undo step and any other result cancels it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Wisej.Base;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Wisej.Web.Design {

	/// <summary>
	/// Defines an editor for the list of custom animations.
	///</summary>
	class CustomAnimationsEditor : UITypeEditor {
				
		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public CustomAnimationsEditor() {

		}

		/// <summary>
		/// Returns how the value will be shown, as a modal window.
		///</summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {

			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Edits the value.
		///</summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

			if (provider != null) {
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uiSrv = (IUIService)provider.GetService(typeof(IUIService));

				if (editorService != null) {
					try {
						using (DesignerTransaction tx = ((IDesignerHost)provider.GetService(typeof(IDesignerHost))).CreateTransaction(SR.GetString("CollectionEditorUndoBatchDesc", "Animations"))) {
							using (CustomAnimationsEditorUI ui = new CustomAnimationsEditorUI()) {								
								if (uiSrv != null) 
									ui.Font = (System.Drawing.Font)uiSrv.Styles["DialogFont"] ?? ui.Font;

								// The value must be a List<string> or this cast throws. The list
								// is later cleared and refilled rather than replaced, so the
								// property keeps its own instance.
								var editValues = (List<string>)value;
								ui.Animations = editValues;

								if (editorService.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK) {
									// Changing and changed notifications bracket the refill so the
									// designer records the edit. Both are skipped when there is no
									// context.
									if (context != null)
										context.OnComponentChanging();

									editValues.Clear();
									editValues.AddRange(ui.Animations);

									if (context != null)
										context.OnComponentChanged();

									tx.Commit();
								}
								else
									tx.Cancel();
							}
						}
					}
					catch (CheckoutException ex) {
						// A canceled checkout ends the edit quietly, and other checkout failures
						// propagate.
						if (ex != CheckoutException.Canceled)
							throw ex;
					}
				}

			}

			return value;
		}
	}
}
