using System;
using System.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Wisej.Web;
using LinkArea = System.Windows.Forms.LinkArea;

namespace Wisej.Design
{
    /// <summary>
    /// Defines the user interface type editor for the LinkArea complex property.
    /// </summary>
    public class LinkAreaEditor : UITypeEditor
    {
        /// <summary>
        /// Initializes a new instance of the LinkAreaEditor class.
        /// </summary>
        public LinkAreaEditor()
            : base() { }


        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>Returns Modal.</returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that opens the dialog.
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a provider no dialog can be shown, so the incoming value is returned
            // unchanged.
            if (provider != null)
            {
                var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                var uiService = (IUIService)provider.GetService(typeof(IUIService));

                if (edSvc != null)
                {
                    using (var editor = new LinkAreaEditorUI())
                    {
                        if (uiService != null)
                        {
                            // Uses the IDE dialog font when the host supplies one, otherwise keeps
                            // the editor default.
                            editor.Font = (Font)uiService.Styles["DialogFont"] ?? editor.Font;
                        }

                        var label = string.Empty;
                        PropertyDescriptor textPd = null;
                        if (context?.Instance != null)
                        {
                            // The link range only makes sense against the label text, so the
                            // owner's Text property is edited in the same dialog when it exists
                            // and is a string.
                            textPd = TypeDescriptor.GetProperties(context.Instance)["Text"];
                            if (textPd != null && textPd.PropertyType == typeof(string))
                            {
                                label = (string)textPd.GetValue(context.Instance);
                            }
                        }

                        editor.Label = label;
                        // The cast throws if value is null or not a LinkArea.
                        editor.Value = (LinkArea)value;

                        if (edSvc.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
                        {
                            label = editor.Label;
                            value = editor.Value;

                            // Text is written back only on OK; on cancel both the text and the
                            // original value stay as they were.
                            if (textPd != null && textPd.PropertyType == typeof(string))
                            {
                                textPd.SetValue(context.Instance, label);
                            }
                        }
                    }
                }
            }

            return value;
        }
    }
}
