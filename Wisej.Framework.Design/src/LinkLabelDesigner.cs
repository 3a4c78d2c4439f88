/*
 * Extends the label designer with a smart tag command that opens the editor for the component's
 * LinkArea property. Its ActionLists getter takes the collection built by LabelDesigner and puts
 * the link list in front.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design {
	internal class LinkLabelDesigner :LabelDesigner {
		private DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists {
			get {
				if (actionLists == null) {
					actionLists = base.ActionLists;

					// Inserted at index 0 rather than appended, so the link area command appears
					// ahead of the label items added by the base getter.
					actionLists.Insert(0, new ActionList(this));
				}

				return actionLists;
			}
		}
		public LinkLabelDesigner() {
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList :DesignerActionList {
			public ActionList(LabelDesigner designer)
				: base(designer.Component) {
			}

			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
                        new DesignerActionMethodItem(this, "EditLinkArea",
                            SR.GetString("EditLinkArea"), true),
                };
			}

			public void EditLinkArea() {
				DesignerUtils.EditValue(this.Component, "LinkArea");
			}
		}
	}
}
