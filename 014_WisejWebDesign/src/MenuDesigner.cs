/*
 * Gives menu components a smart-tag panel with a single Edit Menu action that opens a MenuEditor
 * on the component. The panel's collection is created once and cached, and it contains only this
 * designer's list.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;

namespace Wisej.Web.Design {
	/// <summary> 
	/// Provides design-time support for menu components. 
	/// </summary>
	class MenuDesigner : ComponentDesigner {
		public MenuDesigner() {
		}

		DesignerActionListCollection actionLists;
		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		internal class ActionList : DesignerActionList {
			MenuDesigner owner;

			public ActionList(MenuDesigner designer)
				: base(designer.Component) {

				this.owner = designer;
			}

			/// <summary>
			/// Always reports true, so the panel opens automatically when a menu is added. The
			/// setter's value has no effect on this getter.
			/// </summary>
			public override bool AutoShow {
				get {
					return true;
				}
				set {
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// The final true also exposes EditMenu as a designer verb in the context menu.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
					new DesignerActionMethodItem(this, "EditMenu",SR.GetString("EditMenu"), true)
				};
			}

			/// <summary>
			/// A new MenuEditor is built for the component on every invocation, with null as its
			/// second argument.
			/// </summary>
			public void EditMenu() {
				var editor = new MenuEditor(this.Component, null);
				editor.Show();
			}

		}
	}

}
