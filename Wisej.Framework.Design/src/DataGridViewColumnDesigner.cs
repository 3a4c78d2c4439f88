/*
 * Handles the design-time behavior of a single DataGridView column. It keeps the header text in
 * step with renames and adds a design-only ColumnType property. Setting ColumnType replaces the
 * column with a new instance of the chosen type. When the grid is inherited, the designer also
 * shadows DisplayIndex. The rename handler is attached in Initialize and removed in Dispose, so
 * the two calls must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Wisej.Web;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Design {
	using Wisej.Web;
	internal class DataGridViewColumnDesigner : ComponentDesigner {

		public DataGridViewColumnDesigner() {
		}

		/// <summary>
		/// The rename handler is attached only when the component is sited and the change service
		/// exists.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component) {
			base.Initialize(component);

			if (component.Site != null) {
				IComponentChangeService changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
				if (changeService != null) {
					changeService.ComponentRename += new ComponentRenameEventHandler(ChangeService_ComponentRename);
				}
			}
		}

		/// <summary>
		/// Unsubscribes the same handler Initialize attached, so the disposed designer no longer
		/// receives rename events.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				IComponentChangeService changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
				if (changeService != null) {
					changeService.ComponentRename -= new ComponentRenameEventHandler(ChangeService_ComponentRename);
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Handles renames of this column only. The header follows the new name only when it still
		/// equals the old name, so custom header text survives. For example, renaming "column1" to
		/// "price" updates a header of "column1" but leaves "Unit Price". Update runs on every
		/// rename of this column.
		/// </summary>
		void ChangeService_ComponentRename(object sender, ComponentRenameEventArgs e) {
			if (e.Component == this.Component) {
				if (e.OldName == this.Column.HeaderText) {
					this.Column.HeaderText = e.NewName;
				}

				this.Column.Update();
			}
		}

		DataGridViewColumn Column {
			get { return (DataGridViewColumn)this.Component; }
		}


		/// <summary>
		/// ColumnType is always added. The DisplayIndex shadow is added only when the owning grid's
		/// InheritanceAttribute is not NotInherited, and never for a column outside a grid.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
			properties["ColumnType"] = TypeDescriptor.CreateProperty(typeof(DataGridViewColumnDesigner), "ColumnType", typeof(Type), new Attribute[0]);
			DataGridView grid = this.Column.DataGridView;
			if (grid != null && TypeDescriptor.GetAttributes(grid)[typeof(InheritanceAttribute)] != InheritanceAttribute.NotInherited) {
				properties["DisplayIndex"] = TypeDescriptor.CreateProperty(typeof(DataGridViewColumnDesigner), "DisplayIndex", typeof(int), new Attribute[0]);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		private int DisplayIndex {
			get {
				return this.Column.DisplayIndex;
			}
			set {
				DesignerUtils.WriteProperty<int>(this.Component, "DisplayIndex", value);
			}
		}

		/// <summary>
		/// DisplayIndex is serialized only when it is 0 or greater.
		/// </summary>
		private bool ShouldSerializeDisplayIndex() {
			return this.Column.DisplayIndex > -1;
		}

		/// <summary>
		/// Hidden from serialization and design-only: the type is expressed by the column's class
		/// itself. The converter and editor supply the type picker.
		/// </summary>
		[
			DesignOnly(true),
			MergableProperty(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			SRCategory("CatBehavior"),
			SRDescription("DataGridView_ColumnTypePropertyDescription"),
			TypeConverter(typeof(DataGridViewColumnTypeConverter)),
			Editor(typeof(DataGridViewColumnTypeEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		private Type ColumnType {
			get {
				return this.Component.GetType();
			}
			// The column is replaced only when a different type is chosen.
			set {
				if (this.Component.GetType() != value) {
					this.ChangeColumnType((DataGridViewColumn)this.Component, value);
				}
			}
		}

		/// <summary>
		/// Swaps a column for a new instance of newType at the same position, keeping its name and
		/// copied settings. Nothing happens without a designer host. Without an owning grid, only
		/// the selection is cleared.
		/// </summary>
		private void ChangeColumnType(DataGridViewColumn oldColumn, Type newType) {
			string origName = oldColumn.Name;
			ISelectionService selSvc = (ISelectionService)this.GetService(typeof(ISelectionService));
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null) {
				if (selSvc != null) {
					// Clears the selection before the old column is disposed.
					selSvc.SetSelectedComponents(null);
				}
				// The index and the grid are captured before the old column is disposed.
				int index = oldColumn.Index;
				DataGridView dataGrid = oldColumn.DataGridView;
				if (dataGrid != null) {
					// Creating the column through the host sites it in the designer container.
					DataGridViewColumn newColumn = (DataGridViewColumn)host.CreateComponent(newType);
					newColumn.State = oldColumn.State;
					newColumn.ContextMenu = oldColumn.ContextMenu;
					newColumn.CloneProperties(oldColumn);
					newColumn.HeaderText = oldColumn.HeaderText;
					if (oldColumn.HeaderImage != null) {
						newColumn.HeaderImage = oldColumn.HeaderImage;
					}
					if (oldColumn.HeaderImageSource != null) {
						newColumn.HeaderImageSource = oldColumn.HeaderImageSource;
					}
					// Points the header cell at the new column, after settings were cloned from
					// the old one.
					if (newColumn.HasHeaderCell) {
						newColumn.HeaderCell.OwningColumn = newColumn;
					}
					// Disposing first frees the old column's name in the container, so the new
					// column can take it next.
					oldColumn.Dispose();
					newColumn.Name = origName;
					dataGrid.Columns.Insert(index, newColumn);
					// Selects the new column so the property grid shows the replacement.
					if (selSvc != null) {
						selSvc.SetSelectedComponents(new IComponent[] { newColumn });
					}
				}
			}
		}
	}
}
