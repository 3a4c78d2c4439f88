/*
 * Opens a modal dialog over a grid's column collection, passing the dialog the designer context
 * and service provider. The dialog runs inside a designer transaction named for columns. OK
 * commits it as one undo step, and any other result cancels it. The method returns the same
 * collection object it received, whichever way the dialog closes, unless an exception escapes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;

namespace Wisej.Web.Design {
	public class DataGridViewColumnCollectionEditor : UITypeEditor {

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public DataGridViewColumnCollectionEditor() {
			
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
				IComponentChangeService changeService = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
				IUIService uiSrv = (IUIService)provider.GetService(typeof(IUIService));
				
				if (editorService != null) {
					try {
						using (DesignerTransaction tx = ((IDesignerHost)provider.GetService(typeof(IDesignerHost))).CreateTransaction(SR.GetString("CollectionEditorUndoBatchDesc", "Columns"))) {
							using (DataGridViewColumnCollectionEditorUI ui = new DataGridViewColumnCollectionEditorUI(context, provider)) {								
								if (uiSrv != null) 
									ui.Font = (System.Drawing.Font)uiSrv.Styles["DialogFont"] ?? ui.Font;

								// The value must be a DataGridViewColumnCollection or this cast
								// throws. The dialog receives that collection reference.
								ui.EditColumns = (DataGridViewColumnCollection)value; 
								if (editorService.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK) 
									tx.Commit();								
								else 
									tx.Cancel();								
							}
						}
					}
					catch (CheckoutException ex) {
						// A canceled checkout leaves the value as it was without an error, while
						// any other checkout failure is rethrown.
						if (ex != CheckoutException.Canceled)
							throw ex;
					}
				}
			}
			return value;
		}
	}
}
