/*
 * Extends the label designer's smart-tag panel with an Edit Link Area action. The action hands the
 * component's LinkArea property to DesignerUtils.EditValue. The action list is built once from the
 * base lists and then cached.
 */
using Wisej.Base;
using Wisej.Web.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing.Design;


namespace Wisej.Web.Design {
	class LinkLabelDesigner : LabelDesigner {
		
		public LinkLabelDesigner() {
		}

		DesignerActionListCollection actionLists;
		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = base.ActionLists;
					// The list is inserted at index 0, so Edit Link Area appears before every item
					// from the label designer's lists.
					this.actionLists.Insert(0, new ActionList(this));
				}
				return this.actionLists;
			}
		}
		internal class ActionList : DesignerActionList {
			public ActionList(LabelDesigner designer)
				: base(designer.Component) {
			}
			/// <summary>
			/// The final true also lists the method as a designer verb, so it shows in the context
			/// menu as well as in the panel.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
                    new DesignerActionMethodItem(this, "EditLinkArea", SR.GetString("EditLinkArea"), true)              
                };
			}

            /// <summary>
            /// The method name must match the string in the method item, because the panel calls it
            /// by name.
            /// </summary>
            public void EditLinkArea() {
                Core.Design.DesignerUtils.EditValue(this.Component, "LinkArea");
            }
        }
	}
}
