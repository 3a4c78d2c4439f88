/*
 * Design-time support for list views that also routes column headers dropped from the toolbox into
 * a list view. Initialize looks up the host, selection and change services and subscribes to
 * ComponentAdded; Dispose unsubscribes. For a ColumnHeader added outside loading and edit mode,
 * the handler detaches it from any list view and attaches it to this list view if selected, or
 * else to the first selected header's list view. The smart tag edits Columns and Items and exposes
 * reordering, sorting, View and SelectionMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design {
	internal class ListViewDesigner :ControlDesigner {
		/// <summary>
		/// Set in Initialize; the ComponentAdded handler uses host and selectionService without
		/// checking them.
		/// </summary>
		private IDesignerHost host;
		private DesignerActionListCollection actionLists;
		private ISelectionService selectionService;
		private IComponentChangeService changeService;

		private ListView ListView {
			get { return (ListView)this.Control; }
		}

		public override void Initialize(IComponent component) {
			base.Initialize(component);

			this.host = (IDesignerHost)GetService(typeof(IDesignerHost));
			this.selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			this.changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));

			if (this.changeService != null) {
				// Every list view designer subscribes, so each one sees every component added to
				// the design surface, not just its own.
				this.changeService.ComponentAdded += new ComponentEventHandler(this.ChangeService_ComponentAdded);
			}
		}

		private void ChangeService_ComponentAdded(object sender, ComponentEventArgs e) {
			// Headers created while the designer host is loading are left alone.
			if (this.host.Loading)
				return;

			if (this.EditMode)
				return;

			var item = e.Component as ColumnHeader;
			if (item == null)
				return;

			// Detached first so the header is not in two Columns collections when it is added
			// again below.
			if (item.ListView != null)
				item.ListView.Columns.Remove(item);

			if (this.selectionService.GetComponentSelected(this.Component)) {
				// the listview was already selected when the user added a new column header
				// from the toolbox.  must add it to the selected list view.
				if (!this.ListView.Columns.Contains(item)) {
					this.ListView.Columns.Add(item);
					this.selectionService.SetSelectedComponents(new ColumnHeader[] { item });
				}
			} else {
				// the listview was not selected when the user added a new column header
				// from the toolbox.  must add it to the list view of the selected column header.
				foreach (var component in this.selectionService.GetSelectedComponents()) {
					if (component is ColumnHeader) {
						var owner = component as ColumnHeader;
						owner.ListView?.Columns.Add(item);
						this.selectionService.SetSelectedComponents(new ColumnHeader[] { item });
						break;
					}
				}
			}
		}

		protected override void Dispose(bool disposing) {
			if (this.changeService != null) {
				// A new delegate for the same method and instance compares equal, so this removes
				// the subscription added in Initialize.
				this.changeService.ComponentAdded -= new ComponentEventHandler(this.ChangeService_ComponentAdded);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Cached after first use so the list view action list is added only once.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {

				if (this.actionLists == null) {
					this.actionLists = base.ActionLists;

					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		/// <summary>
		/// Reports the list view's column headers as its associated components, so the designer
		/// treats them together with the list view. Returns null when the control is not a
		/// ListView.
		/// </summary>
		public override ICollection AssociatedComponents {
			get {
				var listView = this.Control as ListView;
				return listView?.Columns;
			}
		}

		public ListViewDesigner() {
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList :DesignerActionList {
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer)
				: base(designer.Component) {
			}

			public override bool AutoShow {
				get { return true; }
				set {
					base.AutoShow = value;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
						new DesignerActionMethodItem(this, "EditColumns",
							SR.GetString("ListViewActionListEditColumnsDisplayName"), true),
						new DesignerActionMethodItem(this, "EditItems",
							SR.GetString("ListViewActionListEditItemsDisplayName"), true),
						new DesignerActionPropertyItem("AllowColumnReorder",
							SR.GetString("AllowColumnReorderDisplayName"),
							SR.GetString("CatBehavior"),
							SR.GetString("ListViewAllowColumnReorderDescr")),
						new DesignerActionPropertyItem("AllowColumnSorting",
							SR.GetString("AllowColumnSortingDisplayName"),
							SR.GetString("CatBehavior"),
							SR.GetString("ListViewAllowColumnSortingDescr")),
						new DesignerActionPropertyItem("View",
							SR.GetString("ViewDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("ListViewViewDescr")),
						new DesignerActionPropertyItem("SelectionMode",
							SR.GetString("SelectionModeDisplayName"),
							SR.GetString("CatBehavior"),
							SR.GetString("ListViewSelectionModeDescr")),
                    };
			}

			public void EditColumns() {
				DesignerUtils.EditValue(this.Component, "Columns");
			}

			public void EditItems() {
				DesignerUtils.EditValue(this.Component, "Items");
			}

			public Boolean AllowColumnReorder {
				get {
					return DesignerUtils.ReadProperty<bool>(this.Component, "AllowColumnReorder", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(this.Component, "AllowColumnReorder", value);
				}
			}

			public Boolean AllowColumnSorting {
				get {
					return DesignerUtils.ReadProperty<bool>(this.Component, "AllowColumnSorting", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(this.Component, "AllowColumnSorting", value);
				}
			}

			public View View {
				get {
					// LargeIcon is the default passed to the read, as One is for SelectionMode and
					// false is for the two column flags.
					return DesignerUtils.ReadProperty<View>(this.Component, "View", View.LargeIcon);
				}
				set {
					DesignerUtils.WriteProperty<View>(this.Component, "View", value);
				}
			}

			public SelectionMode SelectionMode {
				get {
					return DesignerUtils.ReadProperty<SelectionMode>(this.Component, "SelectionMode", SelectionMode.One);
				}
				set {
					DesignerUtils.WriteProperty<SelectionMode>(this.Component, "SelectionMode", value);
				}
			}
		}
	}
}
