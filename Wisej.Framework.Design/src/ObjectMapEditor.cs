/*
 * Edits a string property in a modal dialog. The current value is passed to the dialog, and it is
 * replaced only when the user confirms with OK. Without a provider or editor service, the value
 * comes back unchanged.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Modal string editor (value is string)
	/// </summary>
	public class ObjectMapEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				var svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				var uiService = (IUIService)provider.GetService(typeof(IUIService));
				if (svc != null)
				{
					using (var dlg = new ObjectMapEditorUI())
					{
						if (uiService != null)
						{
							// Uses the host's dialog font when one is available; otherwise the
							// dialog keeps its own font.
							dlg.Font = (Font)uiService.Styles["DialogFont"] ?? dlg.Font;
						}
						dlg.Value = (string)value;
						if (svc.ShowDialog(dlg) == DialogResult.OK)
						{
							value = dlg.Value;
						}
					}
				}
			}
			return value;
		}
	}
}
