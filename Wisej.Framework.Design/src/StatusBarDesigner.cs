/*
 * Designer for status bars that enables automatic resize handles and treats the bar's panels as
 * associated components. Because the panels are associated, they are carried along with the bar by
 * designer operations such as copy and delete. Its smart-tag panel opens automatically and offers
 * an Edit Panels action plus SizingGrip and ShowPanels toggles, each bound by name to a member of
 * ActionList.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Reflection;

using Wisej.Base;
using Wisej.Web;


namespace Wisej.Design {
	using Wisej.Web;
	class StatusBarDesigner : ControlDesigner {

		public StatusBarDesigner() {
			this.AutoResizeHandles = true;
		}

		/// <summary>
		/// When the control is not a StatusBar, the base's associated components are returned
		/// instead of the panels.
		/// </summary>
		public override ICollection AssociatedComponents {
			get {
				var sb = this.Control as StatusBar;
				if (sb != null)
					return sb.Panels;
				return base.AssociatedComponents;
			}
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
			/// <summary>
			/// Takes any ControlDesigner and uses only its Component.
			/// </summary>
			public ActionList(ControlDesigner designer)
				: base(designer.Component) {
			}
			public override bool AutoShow {
				get {
					return true;
				}
				set {
					base.AutoShow = value;
				}
			}
			public override DesignerActionItemCollection GetSortedActionItems() {
				var items = new DesignerActionItemCollection();
				// Inserting at index 0 puts Edit Panels ahead of the two property items. The final
				// true also lists it as a context menu verb.
				items.Insert(0, new DesignerActionMethodItem(this, "EditPanels", "Edit Panels", true));
				// The display text differs from the bound name; the name "SizingGrip" must match
				// the property below.
				items.Add(new DesignerActionPropertyItem("SizingGrip", "Show SizingGrip", SR.GetString("CatAppearance"), SR.GetString("StatusBarSizingGripDescr")));
				items.Add(new DesignerActionPropertyItem("ShowPanels", "Show Panels", SR.GetString("CatAppearance"), SR.GetString("StatusBarShowPanelsDescr")));
				return items;
			}
			/// <summary>
			/// Opens the value editor for the component's Panels property through DesignerUtils.
			/// </summary>
			public void EditPanels() {
				DesignerUtils.EditValue(Component, "Panels");
			}
			public bool SizingGrip {
				get {
					return (bool)TypeDescriptor.GetProperties(Component)["SizingGrip"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["SizingGrip"].SetValue(Component, value);
				}
			}
			public bool ShowPanels {
				get {
					return (bool)TypeDescriptor.GetProperties(Component)["ShowPanels"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["ShowPanels"].SetValue(Component, value);
				}
			}
		}
	}
}
