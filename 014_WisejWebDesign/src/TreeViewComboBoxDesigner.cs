/*
 * Provides the design-time behavior for a TreeViewComboBox. It limits resizing to the horizontal
 * edges while the box auto-sizes in a drop-down style. It adds a text-baseline snap line and sets
 * an empty Text on new instances. A smart-tag panel opens the Nodes editor and edits AutoSize and
 * ImageList. The control is read through ComboBox and DesignerUtils, and values are written
 * through property descriptors.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
    internal class TreeViewComboBoxDesigner : Wisej.Core.Design.ControlDesigner
    {
        DesignerActionListCollection actionLists;

        public TreeViewComboBoxDesigner()
        {
            this.AutoResizeHandles = true;
        }

        /// <summary>
        /// Casts the designed control to ComboBox.
        /// </summary>
        ComboBox ComboBox
        {
            get { return (ComboBox)this.Control; }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {

                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(new ActionList(this));

                }
                return actionLists;
            }
        }

        /// <summary>
        /// Starts from the base rules plus all sizing. When AutoSize reads true (true is also the
        /// default) and the style is DropDown or DropDownList, the mask keeps only Moveable,
        /// Visible, Locked, LeftSizeable and RightSizeable. The height then can't be dragged, but
        /// the width can. Any other style keeps all sizing.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                var c = this.Component;
                var rules = base.SelectionRules | SelectionRules.AllSizeable;

                bool autoSize = DesignerUtils.ReadProperty<bool>(c, "AutoSize", true);
                ComboBoxStyle dropDownStyle = DesignerUtils.ReadProperty<ComboBoxStyle>(c, "DropDownStyle", ComboBoxStyle.DropDown);

                if (autoSize == true)
                {
                    if (dropDownStyle == ComboBoxStyle.DropDown ||
                        dropDownStyle == ComboBoxStyle.DropDownList)
                        rules = rules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
                }

                return rules;
            }
        }

        /// <summary>
        /// Adds a Medium-priority baseline snap line at the top-left text baseline shifted down 3
        /// pixels. For example, a baseline of 14 yields a snap line at 17.
        /// </summary>
        public override IList SnapLines
        {
            get
            {
                ArrayList snapLines = base.SnapLines as ArrayList;
                var textBaseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.TopLeft);
                textBaseline = (textBaseline + 3);
                snapLines.Add(new SnapLine(SnapLineType.Baseline, textBaseline, SnapLinePriority.Medium));

                return snapLines;
            }
        }

        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            // use this trick to force the rendering of the control's text.
            var property = System.ComponentModel.TypeDescriptor.GetProperties(this.Component)["Text"];
            // Text is written only when it is a writable, browsable string property, so components
            // without such a Text are left alone.
            if (property != null && property.PropertyType == typeof(string) && !property.IsReadOnly && property.IsBrowsable)
            {
                property.SetValue(this.Component, "");
            }
        }

        internal class ActionList : DesignerActionList
        {
            public ActionList(TreeViewComboBoxDesigner designer)
                : base(designer.Component)
            {
            }

            /// <summary>
            /// Builds the panel in three parts: the Nodes editor command (also offered as a
            /// designer verb), then AutoSize, then ImageList.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection(new DesignerActionItem[]{
                    new DesignerActionMethodItem(this, "EditNodes", SR.GetString("InvokeNodesDialogDisplayName"), SR.GetString("PropertiesCategoryName"), SR.GetString("InvokeNodesDialogDescription"), true),
                    new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
                    new DesignerActionPropertyItem("ImageList", SR.GetString("ImageListDisplayName"), SR.GetString("PropertiesCategoryName"), SR.GetString("ImageListDescription"))});
            }

            public bool AutoSize
            {
                // Unlike SelectionRules, this getter passes false as the AutoSize default.
                get { return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false); }
                set { DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value); }
            }

            public ImageList ImageList
            {
                // The getter reads the control directly, while the setter goes through the
                // property descriptor so the change is made as the property grid makes it.
                get { return ((TreeViewComboBox)Component).ImageList; }
                set { TypeDescriptor.GetProperties(Component)["ImageList"].SetValue(Component, value); }
            }

            public void EditNodes()
            {
                DesignerUtils.EditValue(Component, "Nodes");
            }
        }
    }
}
