/*
 * Edits a LinkArea in the property grid together with the owning component's Text property. It
 * loads that text and the current area into a modal dialog that is reused between edits. On OK it
 * writes the edited text back through the property descriptor and returns the new area. With no
 * context instance, or no string Text property, the dialog starts with empty text and nothing is
 * written back.
 */
using System;

using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

namespace Wisej.Web.Design
{
	public class LinkAreaEditor : UITypeEditor
	{
		/// <summary>
		/// Created on the first edit and reused by later edits through this editor instance.
		/// </summary>
		LinkAreaEditorUI editorUI;

		public LinkAreaEditor()
		{ 
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}


		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService svc =
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				IUIService uiSvc = (IUIService)provider.GetService(typeof(IUIService));

				if (svc != null)
				{
					if (this.editorUI == null)
						this.editorUI = new LinkAreaEditorUI();

					if (uiSvc != null)
						this.editorUI.Font = (Font)uiSvc.Styles["DialogFont"] ?? this.editorUI.Font;

					string text = string.Empty;
					PropertyDescriptor pd = null;

					// get the text value.
					if (context != null && context.Instance != null)
					{
						pd = TypeDescriptor.GetProperties(context.Instance)["Text"];
						if (pd != null && pd.PropertyType == typeof(string))
							text = (string)pd.GetValue(context.Instance);
					}

					this.editorUI.Label = text;
					// The incoming value must be a boxed LinkArea, or this cast throws.
					this.editorUI.Value = (LinkArea)value;

					if (svc.ShowDialog(this.editorUI) == System.Windows.Forms.DialogResult.OK)
					{
						text = this.editorUI.Label;
						value = this.editorUI.Value;

						// pd is only set when context.Instance was available above, so the text is
						// written back to the same instance it was read from.
						if (pd != null && pd.PropertyType == typeof(string))
							pd.SetValue(context.Instance, text);
					}
				}
			}

			// When there is no editor service or the dialog is cancelled, the original value is
			// returned unchanged.
			return value;
		}

	}
}
