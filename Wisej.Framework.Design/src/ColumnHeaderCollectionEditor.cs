/*
 * Edits ListView column headers through the shared collection editor. The ListView's
 * ControlDesigner is kept in EditMode while the editor runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Design;
using Wisej.Web;

namespace Wisej.Design
{
    /// <summary>
    /// Editor for the ListView.ColumnHeaderCollection collection.
    /// </summary>
    internal class ColumnHeaderCollectionEditor : CollectionEditorBase<ColumnHeader, ListView.ColumnHeaderCollection>
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Setup EditMode.
            ControlDesigner designer = null;
            object result;

            // Without a service provider there is no designer host to query, so the value comes
            // back unchanged.
            if (provider != null)
            {
                var designerHost = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
                designer = designerHost?.GetDesigner((IComponent)context.Instance) as ControlDesigner;
                // EditMode is on only for the duration of the base edit, and the finally block
                // turns it off even when the editor throws.
                if (designer != null)
                    designer.EditMode = true;

                try
                {
                    result = base.EditValue(context, provider, value);
                }
                finally
                {
                    if (designer != null)
                        designer.EditMode = false;
                }
            }
            else
                return value;

            return result;
        }
    }
}
