using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Globalization;

namespace Wisej.ThemeBuilder.Editors
{
	class RulesEditor : UITypeEditor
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
						// The dialog is built once and reused, so its title keeps the name of the
						// first property edited.
						string name = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(context.PropertyDescriptor.Name);
						editorUI = new CodeEditorUI()
						{
							ShowWarning = false,
							CodeType = CodeType.CSS,
							Text = name + " Editor (CSS)"
						};
					}

					if (ui != null)
						this.editorUI.Font = ui.Styles["DialogFont"] as System.Drawing.Font ?? this.editorUI.Font;

					string[] stringValues = (string[])value;
					// Each rule is shown on its own line.
					this.editorUI.Value = string.Join("\r\n", stringValues);
					var dr = wfe.ShowDialog(editorUI);
					if (dr == DialogResult.OK)
						value = this.editorUI.Value.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				}
			}
			return value;
		}
	}
}
