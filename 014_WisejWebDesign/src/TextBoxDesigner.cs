/*
 * Supplies the design-time smart-tag panel for the text box, and caches one action list the first
 * time it is requested. GetSortedActionItems rebuilds the item list on every call and includes
 * AcceptsReturn, AcceptsTab and WordWrap only while Multiline is true, so the entries follow the
 * control's current state. Each list property forwards to the component property of the same name.
 * AutoSize goes through DesignerUtils and the Multiline getter reads the control directly. All
 * other reads and every other write go through property descriptors, so the design host sees the
 * changes.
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
    internal class TextBoxDesigner : TextBoxBaseDesigner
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
                    // the text box being designed.
                    actionLists.Add(new ActionList(this));
                }
                return actionLists;
            }
        }

        /// <summary>
        /// ActionList to help configure the control.
        /// </summary>
        internal class ActionList : System.ComponentModel.Design.DesignerActionList
        {
            public ActionList(TextBoxDesigner designer) : base(designer.Component)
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
                // A new collection is built on each call. Each item's first argument must match a
                // property name on this list, or the entry cannot bind.
                DesignerActionItemCollection items = new DesignerActionItemCollection();
                items.Add(new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")));
                items.Add(new DesignerActionPropertyItem("Multiline", "Multiline", SR.GetString("CatBehavior"), SR.GetString("TextBoxMultilineDescr")));
                // With Multiline false the list has 5 items: AutoSize, Multiline, Watermark,
                // TextAlign and CharacterCasing. With Multiline true it has 8, because the three
                // line-related entries are added.
                if (this.Multiline)
                {
                    items.Add(new DesignerActionPropertyItem("AcceptsReturn", "Accepts Return", SR.GetString("CatBehavior"), SR.GetString("TextBoxAcceptsReturnDescr")));
                    items.Add(new DesignerActionPropertyItem("AcceptsTab", "Accepts Tab", SR.GetString("CatBehavior"), SR.GetString("TextBoxAcceptsTabDescr")));
                    items.Add(new DesignerActionPropertyItem("WordWrap", "Word Wrap", SR.GetString("CatBehavior"), SR.GetString("TextBoxWordWrapDescr")));
                }
                items.Add(new DesignerActionPropertyItem("Watermark", "Watermark", SR.GetString("CatAppearance"), SR.GetString("ControlWatermarkDescr")));
                items.Add(new DesignerActionPropertyItem("TextAlign", "Text Alignment", SR.GetString("CatAppearance"), SR.GetString("TextBoxTextAlignDescr")));
                items.Add(new DesignerActionPropertyItem("CharacterCasing", "Character Casing", SR.GetString("CatBehavior"), SR.GetString("TextBoxCharacterCasingDescr")));
                return items;
            }

            public bool AutoSize
            {
                get { return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false); }
                // Writes through the shared helper, matching the read above.
                set { DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value); }
            }

            public bool Multiline
            {
                // Casts the component to TextBox and reads Multiline directly, which throws
                // InvalidCastException if the component is not a TextBox. The setter goes through
                // the descriptor instead, so the host is notified.
                get { return ((TextBoxBase) (TextBox) Component).Multiline; }
                set { TypeDescriptor.GetProperties(this.Component)["Multiline"].SetValue(this.Component, value); }
            }

            public bool AcceptsReturn
            {
                // Unboxing cast: the component's AcceptsReturn value must be a bool.
                get { return (bool)TypeDescriptor.GetProperties(this.Component)["AcceptsReturn"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["AcceptsReturn"].SetValue(this.Component, value); }
            }

            public bool AcceptsTab
            {
                // Same pattern as AcceptsReturn, both in the descriptor lookup and in the bool
                // cast.
                get { return (bool)TypeDescriptor.GetProperties(this.Component)["AcceptsTab"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["AcceptsTab"].SetValue(this.Component, value); }
            }

            public bool WordWrap
            {
                // Same pattern as AcceptsReturn, both in the descriptor lookup and in the bool
                // cast.
                get { return (bool)TypeDescriptor.GetProperties(this.Component)["WordWrap"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["WordWrap"].SetValue(this.Component, value); }
            }

            public String Watermark
            {
                // A string cast, so a null Watermark comes back as null rather than throwing.
                get { return (string)TypeDescriptor.GetProperties(this.Component)["Watermark"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["Watermark"].SetValue(this.Component, value); }
            }
            public HorizontalAlignment TextAlign
            {
                // Casts the boxed value to HorizontalAlignment, the type the panel uses for the
                // Text Alignment entry.
                get { return (HorizontalAlignment)TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value); }
            }
            public CharacterCasing CharacterCasing
            {
                // Casts the boxed value to CharacterCasing, so the panel can offer the enum
                // values.
                get { return (CharacterCasing)TypeDescriptor.GetProperties(this.Component)["CharacterCasing"].GetValue(this.Component); }
                set { TypeDescriptor.GetProperties(this.Component)["CharacterCasing"].SetValue(this.Component, value); }
            }
        }
    }
}
