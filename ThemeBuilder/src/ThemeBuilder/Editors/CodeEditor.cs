/*
 * Supplies a modal property-grid editor for string values. EditValue gets the editor service from
 * the provider and reuses one CodeEditorUI for each editor instance. It fills the dialog with the
 * current text and the host's dialog font, and returns the edited text only when the dialog closes
 * with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.ThemeBuilder.Editors
{
    class CodeEditor : UITypeEditor
    {
        /// <summary>
        /// Created on the first edit and kept afterwards, so every later edit reuses the same
        /// dialog.
        /// </summary>
        private CodeEditorUI editorUI;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                IUIService ui = (IUIService)provider.GetService(typeof(IUIService));

                if (svc != null)
                {
                    if (editorUI == null)
                        editorUI = new CodeEditorUI();

                    if (ui != null)
                        editorUI.Font = (System.Drawing.Font)ui.Styles["DialogFont"] ?? editorUI.Font;
                                        
                    editorUI.Value = (string)value;

                    if (svc.ShowDialog(editorUI) == DialogResult.OK)
                        value = editorUI.Value;
                }
            }
            return value;
        }
    }
}
