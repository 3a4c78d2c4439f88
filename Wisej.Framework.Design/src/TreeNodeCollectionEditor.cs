/*
 * Edits a tree's node collection in a modal dialog, handing the dialog the collection reference
 * together with the designer context and services. The edit is wrapped in a designer transaction
 * named for nodes. It is committed on OK and canceled otherwise, so the designer can undo the
 * whole session at once. A canceled checkout ends the edit without an error, and the original
 * value object is returned.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Base;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Wisej.Core.Design;

namespace Wisej.Design {
	using Wisej.Web;
	
	/// <summary>
	/// Defines an editor for the TreeNodeCollection.
	/// </summary>
	class TreeNodeCollectionEditor : UITypeEditor {

		public TreeNodeCollectionEditor() {

		}

		/// <summary>
		/// Returns how the value will be shown, as a modal window.
		///</summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {

			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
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
						using (DesignerTransaction tx = ((IDesignerHost)provider.GetService(typeof(IDesignerHost))).CreateTransaction(SR.GetString("CollectionEditorUndoBatchDesc", "Nodes"))) {
							using (TreeNodeCollectionEditorUI ui = new TreeNodeCollectionEditorUI(context, provider)) {
								if (uiSrv != null)
									ui.Font = (System.Drawing.Font)uiSrv.Styles["DialogFont"] ?? ui.Font;

								ui.EditNodes = (TreeNodeCollection)value;

								// Any result other than OK, including closing the window, cancels
								// the transaction.
								if (editorService.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK)
									tx.Commit();
								else
									tx.Cancel();
							}
						}
					}
					catch (CheckoutException ex) {
						if (ex != CheckoutException.Canceled)
							throw ex;
					}
				}

			}
			return value;
		}
	}
}
