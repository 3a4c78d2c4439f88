/*
 * Supplies the design-time smart-tag panel for a ListView. The panel opens the Columns and Items
 * editors and edits four properties. Each property is read and written through DesignerUtils
 * against the list-view component. The designer also reports the list view's columns as its
 * associated components.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Web.Design {
	internal class ListViewDesigner : Wisej.Core.Design.ControlDesigner {

		/// <summary>
		/// Created on the first read of ActionLists, then reused.
		/// </summary>
		private DesignerActionListCollection actionLists;

		public ListViewDesigner() {

		}

		public override DesignerActionListCollection ActionLists {
			get {
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Exposing Columns lets the designer host treat the column objects as belonging to this
		/// list view. Other controls fall back to the base set.
		/// </summary>
		public override ICollection AssociatedComponents {
			get {
				ListView listView = this.Control as ListView;
				if (listView != null) {
					return listView.Columns;
				}
				return base.AssociatedComponents;
			}
		}

		/// <summary>
		/// Keeps no reference to the designer, only the component passed to the base constructor.
		/// </summary>
		internal class ActionList : DesignerActionList {
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer)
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

			/// <summary>
			/// The two editor commands come first and are also offered as designer verbs. The four
			/// properties follow, with category and description text from SR.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection(new DesignerActionItem[]{
					new DesignerActionMethodItem(this, "EditColumns", SR.GetString("ListViewActionListEditColumnsDisplayName"), true),
					new DesignerActionMethodItem(this, "EditItems", SR.GetString("ListViewActionListEditItemsDisplayName"), true),
					new DesignerActionPropertyItem("AllowColumnReorder", "AllowColumnReorder", SR.GetString("CatBehavior"), SR.GetString("ListViewAllowColumnReorderDescr")),
					new DesignerActionPropertyItem("AllowColumnSorting", "AllowColumnSorting", SR.GetString("CatBehavior"), SR.GetString("ListViewAllowColumnSortingDescr")),
					new DesignerActionPropertyItem("View", "View", SR.GetString("CatAppearance"), SR.GetString("ListViewViewDescr")),
					new DesignerActionPropertyItem("SelectionMode", "Selection Mode", SR.GetString("CatBehavior"), SR.GetString("ListViewSelectionModeDescr")),
				});
			}

			/// <summary>
			/// Both editor commands hand the named collection property to DesignerUtils.EditValue.
			/// </summary>
			public void EditColumns() {
				DesignerUtils.EditValue(Component, "Columns");
			}

			public void EditItems() {
				DesignerUtils.EditValue(Component, "Items");
			}

			/// <summary>
			/// The last ReadProperty argument is the default passed for each property: false for
			/// the two flags, LargeIcon for View, One for SelectionMode.
			/// </summary>
			public bool AllowColumnReorder {
				get { return DesignerUtils.ReadProperty<bool>(Component, "AllowColumnReorder", false); }
				set { DesignerUtils.WriteProperty<bool>(Component, "AllowColumnReorder", value); }
			}

			public bool AllowColumnSorting {
				get { return DesignerUtils.ReadProperty<bool>(Component, "AllowColumnSorting", false); }
				set { DesignerUtils.WriteProperty<bool>(Component, "AllowColumnSorting", value); }
			}

			public View View {
				get { return DesignerUtils.ReadProperty<View>(Component, "View", View.LargeIcon); }
				set { DesignerUtils.WriteProperty<View>(Component, "View", value); }
			}

			public SelectionMode SelectionMode {
				get { return DesignerUtils.ReadProperty<SelectionMode>(Component, "SelectionMode", SelectionMode.One); }
				set { DesignerUtils.WriteProperty<SelectionMode>(Component, "SelectionMode", value); }
			}
		}
	}
}
