using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace Wisej.ThemeBuilder.Editors;

internal class FontEditor : UITypeEditor
{

    public FontEditor()
        : base()
    {
    }

    /// <summary>
    /// Retrieve the Editor Style within current context.
    /// </summary>
    /// <param name="context">The ITypeDescriptorContext instance.</param>
    /// <returns>A UITypeEditorEditStyle enumeration indicating the current, 
    /// <see cref="UITypeEditorEditStyle.Modal"/> style, because we are 
    /// going to pop up a form.</returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Edits the specified value using the editor style indicated by 
    /// GetEditStyle.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/> that 
    /// can be used to gain additional context information.</param>
    /// <param name="provider">An <see cref="IServiceProvider"/> that this 
    /// editor can use to obtain services.</param>
    /// <param name="value">The object to edit.</param>
    /// <returns>The new value of the object. If the 
    /// value of the object has not changed, this should return the same 
    /// object it was passed.</returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // With no provider or no editor service the value is returned unchanged, so the property
        // is left as it was.
        if (provider != null)
        {
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (editorService != null)
            {
                // pass the passed value to the form.
                using (FontEditorUI form = new FontEditorUI(context))
                {
                    form.SelectedFont = value;

                    // The edited font is taken only on OK; Cancel or closing keeps the original
                    // value, and the form is disposed either way.
                    if (editorService.ShowDialog(form) == DialogResult.OK)
                        value = form.SelectedFont;
                }
            }
        }

        // return the updated value.
        return value;
    }
}
