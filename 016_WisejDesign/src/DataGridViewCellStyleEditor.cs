/*
 * Provides a modal design-time editor for a grid cell style: it gets the editor and UI services
 * from the provider, shows a dialog loaded with the current style, and returns the dialog's style
 * only when the user confirms.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DataGridViewCellStyle = Wisej.Web.DataGridViewCellStyle;

#endregion

namespace Wisej.Design {
	public class DataGridViewCellStyleEditor : UITypeEditor {
	
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (provider != null) {
				IWindowsFormsEditorService es = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService ui = (IUIService)provider.GetService(typeof(IUIService));
				if (es != null) {
					using (DataGridViewCellStyleEditorUI cse = new DataGridViewCellStyleEditorUI(context, provider)) {
						if (ui != null) {
							// Uses the host's DialogFont when one is defined; otherwise the dialog
							// keeps its default font.
							cse.Font = (Font)ui.Styles["DialogFont"] ?? cse.Font;
						}
						cse.Value = (DataGridViewCellStyle)value;
						if (es.ShowDialog(cse) == DialogResult.OK)
							value = cse.Value;
					}
				}
			}
			// Without a provider or an editor service, the incoming style is returned unchanged.
			return value;
		}

	} // DataGridViewCellStyleEditor
}
