/*
 * Opens a modal dialog to edit a list of animation names and copies the result into the same list
 * instance. The copy runs inside a designer transaction, so it undoes as one step and the designer
 * sees the component change.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Wisej.Design;
using System.ComponentModel.Design;
using Wisej.Base;
using System.Collections.Generic;

namespace Wisej.Design
{
    /// <summary>
    /// Editor for the CustomAnimations collection.
    /// </summary>
    internal class CustomAnimationsEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                var uiService = (IUIService)provider.GetService(typeof(IUIService));

                if (editorService != null)
                {
                    var host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));

                    try
                    {
                        // The transaction groups the change into one undo entry. It is committed
                        // on OK and canceled otherwise, including when the dialog is closed.
                        using (DesignerTransaction dt = host.CreateTransaction(SR.GetString("CollectionEditorUndoBatchDesc", "Animations")))
                        using (var animationsEditorUI = new CustomAnimationsEditorUI())
                        {
                            if (uiService != null)
                                animationsEditorUI.Font = (Font)uiService.Styles["DialogFont"] ?? animationsEditorUI.Font;

                            // get the current collection and set it to the editor.
                            var collection = (List<string>)value;
                            animationsEditorUI.Animations = collection;

                            var resutl = editorService.ShowDialog(animationsEditorUI);
                            if (resutl == System.Windows.Forms.DialogResult.OK)
                            {
                                // copy the collection back.
                                context?.OnComponentChanging();
                                collection.Clear();
                                collection.AddRange(animationsEditorUI.Animations);
                                context?.OnComponentChanged();

                                dt.Commit();
                            }
                            else
                                dt.Cancel();
                        }
                    }
                    catch (CheckoutException ex)
                    {
                        // A canceled checkout is ignored and leaves the value untouched, while any
                        // other checkout failure propagates.
                        if (ex != CheckoutException.Canceled)
                            throw ex;
                    }
                }
            }

            // return the same collection to retain the definitions added by a designer.
            return value;
        }
    }
}
