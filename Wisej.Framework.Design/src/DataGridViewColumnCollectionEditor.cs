/*
 * Provides a modal design-time editor for a grid's column collection. It finds the designer of the
 * grid that owns the collection and switches it into edit mode while the dialog is open. It also
 * wraps the dialog in a designer transaction, which is committed on OK and cancelled otherwise.
 * Every path returns the same collection object it received.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using DataGridViewColumn = Wisej.Web.DataGridViewColumn;
using DataGridViewColumnCollection = Wisej.Web.DataGridViewColumnCollection;
using DataGridView = Wisej.Web.DataGridView;

namespace Wisej.Design {
	public class DataGridViewColumnCollectionEditor : UITypeEditor {
	
		public DataGridViewColumnCollectionEditor() {
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {		
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (provider != null) {
				IDesignerHost editorHost = (IDesignerHost) provider.GetService(typeof(IDesignerHost));
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uiSvc = (IUIService) provider.GetService(typeof(IUIService));
				// Both the designer host and the editor service are required; otherwise no dialog
				// is shown.
				if ((edSvc != null) && (editorHost != null)) {
					DataGridViewColumnCollection currentColumns = (DataGridViewColumnCollection) value;
					DataGridViewDesigner dgvd = editorHost.GetDesigner(currentColumns.Owner) as DataGridViewDesigner;
	
					if (dgvd != null) {
						dgvd.EditMode = true;
					}

					try {
						// Groups all the column changes made in the dialog into one undo unit
						// labelled for Columns.
						using (DesignerTransaction transaction = editorHost.CreateTransaction(Base.SR.GetString("CollectionEditorUndoBatchDesc", new object[] { "Columns" }))) {
							using (DataGridViewColumnCollectionEditorUI editorInstance = new DataGridViewColumnCollectionEditorUI(context, provider)) {
								if (uiSvc != null) {
									editorInstance.Font = (Font) uiSvc.Styles["DialogFont"] ?? editorInstance.Font;
								}
								editorInstance.EditColumns = currentColumns;
								if (edSvc.ShowDialog(editorInstance) == DialogResult.OK) {
									transaction.Commit();
								} else {
									// Cancelling the transaction attempts to roll back the changes
									// made through the dialog.
									transaction.Cancel();
								}
							}
						}
					}
					catch (CheckoutException checkoutException) {
						// A cancelled checkout ends the edit quietly; any other checkout failure
						// is rethrown.
						if (checkoutException == CheckoutException.Canceled)
							return value;
					
						throw checkoutException;
					} finally {
						// Runs even when an exception escapes, so the designer never stays in edit
						// mode.
						if (dgvd != null) {
							dgvd.EditMode = false;
						}
					}
				}
			}
			return value;
		}

	} // DataGridViewColumnCollectionEditor
}
