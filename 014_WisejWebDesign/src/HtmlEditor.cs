using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Web;

namespace Wisej.Web.Design
{
	/// <summary>
	/// UI for the Html editor.
	/// </summary>
	public class HtmlEditor : UITypeEditor
	{
		/// <summary>
		/// This overrides the base GetEditStyle to return Modal editor style.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		/// <summary>
		/// Shows the HTML editor dialog and returns the edited value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				// Both services are optional; without the editor service the value comes back
				// unchanged.
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uisvc = (IUIService)provider.GetService(typeof(IUIService));
				if (editorService != null)
				{
					using (var editor = new HtmlEditorUI())
					{
						if (uisvc != null)
							editor.Font = (System.Drawing.Font)uisvc.Styles["DialogFont"] ?? editor.Font;

						// Assumes the edited value is a string or null.
						editor.Value = (string)value;
						// Only OK writes the text back; cancelling or closing returns the original
						// value.
						if (editorService.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
						{
							value = editor.Value;
						}
					}
				}
			}
			return value;
		}
	}
}
