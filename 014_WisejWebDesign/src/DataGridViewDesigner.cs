/*
 * Supplies the design-time behavior of a DataGridView: smart-tag panels, column ownership and
 * docking of child controls. The designer lazily builds three action lists, for picking the data
 * source, editing columns and toggling three row and column permissions. Each list reaches the
 * grid through the designer's DataGrid property. Choosing a data source first removes the
 * data-bound columns. It then assigns the new source inside a designer transaction, wrapped in
 * component-change notifications. The designer also swaps the grid's DataSource property
 * descriptor for one on the designer, so property-grid edits go through the designer's own
 * DataSource property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Wisej.Web;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Web.Design {

	internal class DataGridViewDesigner : ParentControlDesigner {

		/// <summary>
		/// Built on the first read of ActionLists and reused afterwards.
		/// </summary>
		private DesignerActionListCollection actionLists;

		DataGridView DataGrid {
			get {
				return (DataGridView)this.Control;
			}
		}

		public override DesignerActionListCollection ActionLists {
			get {
				// The panels appear in this order: data source, column editing, then properties.
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new DataSourceActionList(this));
					actionLists.Add(new ColumnEditingActionList(this));
					actionLists.Add(new PropertiesActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Returning the grid's Columns makes the designer host treat the columns as components
		/// belonging to the grid. Any other control falls back to the base set.
		/// </summary>
		public override ICollection AssociatedComponents {
			get {
				DataGridView dataGrid = this.Control as DataGridView;
				if (dataGrid != null) {
					return dataGrid.Columns;
				}
				return base.AssociatedComponents;
			}
		}

		/// <summary>
		/// Declares DataSource/DataMember as the complex-binding pair for this action list.
		/// </summary>
		[ComplexBindingProperties("DataSource", "DataMember")]
		internal class DataSourceActionList : DesignerActionList {

			private DataGridViewDesigner designer;

			public DataSourceActionList(DataGridViewDesigner designer)
				: base(designer.Component) {
				this.designer = designer;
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
			/// One item, bound to this list's own DataSource property. RelatedComponent ties the
			/// item to the grid component.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection(new DesignerActionItem[]{
					new DesignerActionPropertyItem("DataSource", SR.GetString("DataGridViewChooseDataSource"))
					{
						RelatedComponent = designer.Component,												
					}
				});
			}

			[Editor(typeof(DataSourceListEditor), typeof(UITypeEditor)), AttributeProvider(typeof(IListSource))]
			public object DataSource {
				get {
					return designer.DataGrid.DataSource;
				}
				// Replaces the grid's data source in two phases: first clear the data-bound
				// columns, then assign the new source in one transaction.
				set {
					DataGridView dataGrid = designer.DataGrid;
					int index = 0;
					// Turning the undo engine off keeps the column removals from being recorded as
					// separate undo steps. Data-bound columns are removed only when an UndoEngine
					// service exists.
					UndoEngine undoEngine = (UndoEngine)GetService(typeof(UndoEngine));
					if (undoEngine != null) {
						undoEngine.Enabled = false;
						// The index advances only past unbound columns. After a Dispose the same
						// index is read again, so the loop never steps over the column that moves
						// into that slot.
						while (index < dataGrid.Columns.Count) {
							DataGridViewColumn column1 = dataGrid.Columns[index];
							if (column1.IsDataBound) {
								column1.Dispose();
							}
							else {
								index++;
							}
						}
						undoEngine.Enabled = true;
					}
					IDesignerHost host = ((Component)dataGrid).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					PropertyDescriptor pd = TypeDescriptor.GetProperties(dataGrid)["DataSource"];
					IComponentChangeService changeSvc = ((Component)dataGrid).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					// The transaction groups the change notifications and the assignment into one
					// undoable unit named after the grid.
					DesignerTransaction trans = host.CreateTransaction(SR.GetString("DataGridViewChooseDataSourceTransactionString", new object[] { dataGrid.Name }));
					try {
						changeSvc.OnComponentChanging(dataGrid, pd);
						// Turning AutoGenerateColumns on before the assignment lets the new source
						// generate its columns. Afterward it stays on only when the source was
						// cleared. For example, binding a list leaves it false, while setting null
						// leaves it true.
						dataGrid.AutoGenerateColumns = true;
						dataGrid.DataSource = value;
						dataGrid.AutoGenerateColumns = (value == null);
						changeSvc.OnComponentChanged(dataGrid, pd, null, null);
						trans.Commit();
						// Clearing trans stops the finally block from cancelling a committed
						// transaction. If any step throws, the transaction is cancelled instead.
						trans = null;
					}
					finally {
						if (trans != null)
							trans.Cancel();
					}
				}
			}
		}

		internal class ColumnEditingActionList : DesignerActionList {

			private DataGridViewDesigner designer;

			public ColumnEditingActionList(DataGridViewDesigner designer)
				: base(designer.Component) {
				this.designer = designer;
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
			/// The final true also offers the item as a designer verb.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection(new DesignerActionItem[] {
					new DesignerActionMethodItem(this, "EditColumns", SR.GetString(
					"DataGridViewEditColumnsVerb"), true)});
			}

			public void EditColumns() {
				// Forwards to the outer designer, which opens the Columns editor.
				this.designer.OnEditColumns(this, EventArgs.Empty);
			}
		}

		internal class PropertiesActionList : DesignerActionList {
			private DataGridViewDesigner designer;

			public PropertiesActionList(DataGridViewDesigner designer)
				: base(designer.Component) {
				this.designer = designer;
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
				return new DesignerActionItemCollection(new DesignerActionItem[] {
					new DesignerActionPropertyItem("AllowUserToAddRows", SR.GetString("DataGridViewEnableAdding")), 
					new DesignerActionPropertyItem("AllowUserToDeleteRows", SR.GetString("DataGridViewEnableDeleting")), 
					new DesignerActionPropertyItem("AllowUserToOrderColumns", SR.GetString("DataGridViewEnableColumnReordering"))
				});
			}

			/// <summary>
			/// Reads and writes go through the grid's property descriptor, as the property grid
			/// does, rather than touching the grid directly.
			/// </summary>
			public bool AllowUserToAddRows {
				get {
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowUserToAddRows"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["AllowUserToAddRows"].SetValue(this.Component, value);
				}
			}

			public bool AllowUserToDeleteRows {
				get {
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowUserToDeleteRows"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["AllowUserToDeleteRows"].SetValue(this.Component, value);
				}
			}

			public bool AllowUserToOrderColumns {
				get {
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowUserToOrderColumns"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["AllowUserToOrderColumns"].SetValue(this.Component, value);
				}
			}
		}

		void OnEditColumns(object sender, EventArgs e) {
			DesignerUtils.EditValue(this.Component, "Columns");
		}

        /// <summary>
        /// Picks a dock side for a newly added child that has no Dock set. The checks run in
        /// sequence, so the last match wins. With no children the side is Top. With a Top-docked
        /// child it is Bottom. With Top and Left children, Bottom is replaced by Right.
        /// </summary>
        internal override void OnAddingChildControl(Wisej.Base.ControlBase child, IDictionary defaultValues)
		{
            Control control = (Control)child;
			if (control.Dock == DockStyle.None)
			{
                DockStyle dockStyle = DockStyle.Top;

				if (this.Control.HasChildren)
				{
					// The child controls are copied into an array so that FirstOrDefault can scan
					// them.
					Control[] controls = new Control[this.Control.Controls.Count];
					this.Control.Controls.CopyTo(controls, 0);
					if (controls.FirstOrDefault(o => o.Dock == DockStyle.Top) != null)
						dockStyle = DockStyle.Bottom;

					if (controls.FirstOrDefault(o => o.Dock == DockStyle.Bottom) != null)
						dockStyle = DockStyle.Left;

					if (controls.FirstOrDefault(o => o.Dock == DockStyle.Left) != null)
						dockStyle = DockStyle.Right;
				}

				control.Dock = dockStyle;
			}
		}

		/// <summary>
		/// Swaps the grid's DataSource descriptor for one declared on this designer type, keeping
		/// the original attributes. Property-grid edits then reach the private DataSource property
		/// below.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
			PropertyDescriptor dp = (PropertyDescriptor)properties["DataSource"];
			if (dp != null) {
				properties[dp.Name] = TypeDescriptor.CreateProperty(typeof(DataGridViewDesigner), dp);
			}
		}

		private object DataSource {
			get {
				return this.DataGrid.DataSource;
			}
			set {
				// Both operands are object, so != compares references. The grid is assigned only
				// when a different instance is set.
				if (value != this.DataSource) {
					this.DataGrid.DataSource = value;
				}
			}
		}
	}
}
