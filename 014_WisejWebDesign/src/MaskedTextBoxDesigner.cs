/*
 * Supplies the design-time smart-tag panel for the masked text box, with entries for AutoSize,
 * Mask and TextAlign. The designer builds one action-list collection the first time it is asked
 * and caches it. The nested list is bound to the designed component, and each of its properties
 * reads and writes the component property of the same name. Because AutoShow is true, the panel
 * opens by itself when the control is added.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms.Design;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Web.Design
{
    internal class MaskedTextBoxDesigner : TextBoxBaseDesigner
    {
        /// <summary>
        /// Null until ActionLists is first read; after that every read returns this same
        /// collection.
        /// </summary>
        DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Create the list on demand.
                if (this.actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    // The list is built from the designer's component, so its properties act on
                    // the control being designed.
                    actionLists.Add(new ActionList(this));
                }
                return actionLists;
            }
        }

        internal class ActionList : System.ComponentModel.Design.DesignerActionList
        {
            public ActionList(MaskedTextBoxDesigner designer) : base(designer.Component)
            {
            }

            public override bool AutoShow
            {
                get { return true; }
                // The getter ignores the stored value, so assigning here never changes what
                // AutoShow reports.
                set { base.AutoShow = value; }
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // Each item's first argument must match a property name on this list, or the panel
                // cannot bind the entry; the other arguments are the display name, category and
                // description.
                return new DesignerActionItemCollection()
                {
                    new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
                    new DesignerActionPropertyItem("Mask", "Mask", SR.GetString("CatBehavior"), SR.GetString("MaskedTextBoxMaskDescr")),
                    new DesignerActionPropertyItem("TextAlign", "Text Alignment", SR.GetString("CatAppearance"), SR.GetString("TextBoxTextAlignDescr"))
                };
            }

            public bool AutoSize
            {
                // Goes through the shared DesignerUtils helper and passes false as its default
                // argument, unlike Mask and TextAlign, which use property descriptors directly.
                get { return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false); }
                set { DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value); }
            }


            /// <summary>
            /// The editor type is named by an assembly-qualified string, so the string must match
            /// the real editor type for the Mask entry to show it.
            /// </summary>
            [System.ComponentModel.Editor("Wisej.Web.Design.MaskPropertyEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
            public String Mask
            {
                // Writing through the property descriptor rather than the control lets the design
                // host see the change.
                get { return (String)TypeDescriptor.GetProperties(this.Component)["Mask"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["Mask"].SetValue(this.Component, value); }
            }

            public HorizontalAlignment TextAlign
            {
                get { return (HorizontalAlignment)TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value); }
            }
        }

    }
}
