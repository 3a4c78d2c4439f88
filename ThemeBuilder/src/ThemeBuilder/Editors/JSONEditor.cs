using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Globalization;

namespace Wisej.ThemeBuilder.Editors
{
	class JSONEditor : UITypeEditor
	{
		private CodeEditorUI editorUI;

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				// Check if IWindowsFormsEditorService is available
				var wfe = provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as IWindowsFormsEditorService;
				var ui = provider.GetService(typeof(System.Windows.Forms.Design.IUIService)) as IUIService;

				// Ensure that IWindowsFormsEditorService is available and the UITypeEditorEditStyle
				// is set propertly, otherwise EditValue will not be called by the designer and the
				// DropDown will not be opened.
				if (wfe != null)
				{
					// Create a custom editor UI.
					if (editorUI == null)
					{
						// The dialog is built once, on first use, and then reused, so its title
						// comes from the first property edited with this editor.
						var name = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(context.PropertyDescriptor.Name);
						editorUI = new CodeEditorUI()
						{
							ShowWarning = true,
							CodeType = CodeType.JSON,
							Text = name + " Editor (JSON)"
						};
					}

					if (ui != null)
						editorUI.Font = ui.Styles["DialogFont"] as System.Drawing.Font ?? editorUI.Font;

					// The value is expected to be a string; other types throw here.
					editorUI.Value = (string)value;
					var dr = wfe.ShowDialog(editorUI);
					// Cancelling returns the original value unchanged.
					if (dr == DialogResult.OK)
						value = editorUI.Value;
				}
			}
			return value;
		}

	}

}
