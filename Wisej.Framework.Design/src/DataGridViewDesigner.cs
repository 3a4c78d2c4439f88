/*
 * Gives the Wisej DataGridView its design-time behavior: a smart-tag panel with three action
 * lists, routing of new columns, and selecting columns by clicking their headers. Binding edits
 * made in the panel or in the property grid both end in the designer's private DataSource and
 * DataMember setters, because PreFilterProperties puts those in place of the control's own. Those
 * setters turn EditMode on while the grid rebinds. The ComponentAdded handler is hooked in
 * Initialize and unhooked in Dispose. It skips work while EditMode is on or the host is loading,
 * and otherwise attaches a new column to the selected grid or to the grid of a selected column.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// The filter allows toolbox items marked Wisej.Web.DataGridColumn while this designer is
	/// active.
	/// </summary>
	[ToolboxItemFilter("Wisej.Web.DataGridColumn", System.ComponentModel.ToolboxItemFilterType.Allow)]
	internal class DataGridViewDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Panel entries for choosing the data source and toggling sample data; the attribute names
		/// DataSource and DataMember as the complex-binding pair.
		/// </summary>
		[ComplexBindingProperties("DataSource", "DataMember")]
		internal class DataSourceActionList : DesignerActionList
		{
			private DataGridViewDesigner designer;
			/// <summary>
			/// The getter always returns true, so the panel opens on its own; the setter still
			/// forwards to the base, but that does not change what the getter returns.
			/// </summary>
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}
			[AttributeProvider(typeof(IListSource)), Editor(typeof(DataSourceListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public object DataSource
			{
				get
				{
					return this.designer.DataGrid.DataSource;
				}
				// Runs the change inside one designer transaction so it undoes as a single step,
				// and brackets it with changing and changed notifications for the grid's
				// DataSource descriptor so change tracking records it.
				set
				{
					DataGridView dataGridView = this.designer.DataGrid;
					IDesignerHost designerHost = dataGridView.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					PropertyDescriptor member = TypeDescriptor.GetProperties(dataGridView)["DataSource"];
					IComponentChangeService componentChangeService = dataGridView.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					DesignerTransaction designerTransaction = designerHost.CreateTransaction(SR.GetString("DataGridViewChooseDataSourceTransactionString", new object[]
					{
						dataGridView.Name
					}));
					try
					{
						componentChangeService.OnComponentChanging(dataGridView, member);
						// Goes through the designer's private setter, which turns on EditMode and
						// AutoGenerateColumns while the grid rebinds.
						this.designer.DataSource = value;
						componentChangeService.OnComponentChanged(dataGridView, member, null, null);
						designerTransaction.Commit();
						// Clearing the reference after Commit means the finally block cancels only
						// when a step before it threw.
						designerTransaction = null;
					}
					finally
					{
						if (designerTransaction != null)
						{
							designerTransaction.Cancel();
						}
					}
				}
			}
			public bool ShowSampleData
			{
				get
				{
					// The name matches the design-only ShowSampleData property that
					// PreFilterProperties adds; false is the fallback.
					return DesignerUtils.ReadProperty<bool>(base.Component, "ShowSampleData", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(base.Component, "ShowSampleData", value);
				}
			}
			public DataSourceActionList(DataGridViewDesigner designer) : base(designer.Component)
			{
				this.designer = designer;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				return new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("DataSource", SR.GetString("DataGridViewChooseDataSource"))
					{
						RelatedComponent = this.designer.Component
					},
					new DesignerActionPropertyItem("ShowSampleData", SR.GetString("DataGridViewShowSampleData"))
				};
			}
		}
		internal class ColumnEditingActionList : DesignerActionList
		{
			private DataGridViewDesigner designer;
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}
			public ColumnEditingActionList(DataGridViewDesigner designer) : base(designer.Component)
			{
				this.designer = designer;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				return new DesignerActionItemCollection
				{
					new DesignerActionMethodItem(this, "EditColumns", SR.GetString("DataGridViewEditColumnsVerb"), true)
				};
			}
			/// <summary>
			/// Called by name from the method item; opens the grid's Columns collection editor
			/// through the designer.
			/// </summary>
			public void EditColumns()
			{
				this.designer.OnEditColumns(this, EventArgs.Empty);
			}
		}
		internal class PropertiesActionList : DesignerActionList
		{
			private DataGridViewDesigner designer;
			public bool AllowUserToAddRows
			{
				get
				{
					// Each property here reads and writes through the grid's property descriptor,
					// so edits take the same path as the property grid.
					return (bool)TypeDescriptor.GetProperties(base.Component)["AllowUserToAddRows"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["AllowUserToAddRows"].SetValue(base.Component, value);
				}
			}
			public bool AllowUserToDeleteRows
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(base.Component)["AllowUserToDeleteRows"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["AllowUserToDeleteRows"].SetValue(base.Component, value);
				}
			}
			public bool AllowUserToOrderColumns
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(base.Component)["AllowUserToOrderColumns"].GetValue(base.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(base.Component)["AllowUserToOrderColumns"].SetValue(base.Component, value);
				}
			}
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}
			public PropertiesActionList(DataGridViewDesigner designer) : base(designer.Component)
			{
				this.designer = designer;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				return new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("AllowUserToAddRows", SR.GetString("DataGridViewEnableAdding")),
					new DesignerActionPropertyItem("AllowUserToDeleteRows", SR.GetString("DataGridViewEnableDeleting")),
					new DesignerActionPropertyItem("AllowUserToOrderColumns", SR.GetString("DataGridViewEnableColumnReordering"))
				};
			}
		}
		private IDesignerHost host;
		private ISelectionService selectionService;
		private IComponentChangeService changeService;
		private DesignerActionListCollection actionLists;
		/// <summary>
		/// Backing value of the design-only ShowSampleData property; a change repaints the grid.
		/// </summary>
		private bool _showSampleData;
		private Wisej.Web.DataGridView DataGrid
		{
			get
			{
				return (Wisej.Web.DataGridView)base.Control;
			}
		}
		/// <summary>
		/// Caches the host, selection and change services used later by
		/// ChangeService_ComponentAdded and WndProc, then hooks ComponentAdded and the grid's
		/// binding events; Dispose removes the same handlers.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.host = (IDesignerHost)base.GetService(typeof(IDesignerHost));
			this.selectionService = (ISelectionService)base.GetService(typeof(ISelectionService));
			this.changeService = (IComponentChangeService)base.GetService(typeof(IComponentChangeService));
			if (this.changeService != null)
			{
				this.changeService.ComponentAdded += new ComponentEventHandler(this.ChangeService_ComponentAdded);
			}
			this.DataGrid.DataSourceChanged += new EventHandler(this.DataGrid_DataGridViewChanged);
			this.DataGrid.DataMemberChanged += new EventHandler(this.DataGrid_DataGridViewChanged);
		}
		/// <summary>
		/// After DataSource or DataMember changes, a null DataSource leaves AutoGenerateColumns on
		/// and any other value turns it off, e.g. binding to a list leaves it false.
		/// </summary>
		private void DataGrid_DataGridViewChanged(object sender, EventArgs e)
		{
			this.DataGrid.AutoGenerateColumns = (this.DataGrid.DataSource == null);
		}
		/// <summary>
		/// Ignores additions while the host is loading, while EditMode is on during a rebind, and
		/// for any component that is not a column.
		/// </summary>
		private void ChangeService_ComponentAdded(object sender, ComponentEventArgs e)
		{
			if (this.host.Loading)
			{
				return;
			}
			if (base.EditMode)
			{
				return;
			}
			DataGridViewColumn dataGridViewColumn = e.Component as DataGridViewColumn;
			if (dataGridViewColumn == null)
			{
				return;
			}
			// When the grid itself is selected, the new column is added to it unless this grid
			// already holds it or another grid owns it.
			if (this.selectionService.GetComponentSelected(base.Component))
			{
				if (!this.DataGrid.Columns.Contains(dataGridViewColumn) && dataGridViewColumn.DataGridView == null)
				{
					this.DataGrid.Columns.Add(dataGridViewColumn);
					return;
				}
			}
			else
			{
				// Otherwise the first selected column decides: its grid receives the new column,
				// or nothing happens if that column has no grid.
				foreach (object current in this.selectionService.GetSelectedComponents())
				{
					if (current is DataGridViewColumn)
					{
						Wisej.Web.DataGridView dataGridView = ((DataGridViewColumn)current).DataGridView;
						if (dataGridView == null)
						{
							return;
						}
						dataGridView.Columns.Add(dataGridViewColumn);
						break;
					}
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (this.changeService != null)
			{
				this.changeService.ComponentAdded -= new ComponentEventHandler(this.ChangeService_ComponentAdded);
			}
			this.DataGrid.DataSourceChanged -= new EventHandler(this.DataGrid_DataGridViewChanged);
			this.DataGrid.DataMemberChanged -= new EventHandler(this.DataGrid_DataGridViewChanged);
			base.Dispose(disposing);
		}
		/// <summary>
		/// Built once and cached: the base lists come first, then data source, column editing and
		/// properties, in the order the panel shows them.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new DataGridViewDesigner.DataSourceActionList(this));
					this.actionLists.Add(new DataGridViewDesigner.ColumnEditingActionList(this));
					this.actionLists.Add(new DataGridViewDesigner.PropertiesActionList(this));
				}
				return this.actionLists;
			}
		}
		/// <summary>
		/// Returns the grid's columns, so operations that follow associated components, such as
		/// copy, carry the columns along with the grid.
		/// </summary>
		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				return this.DataGrid.Columns;
			}
		}
		private void OnEditColumns(object sender, EventArgs e)
		{
			DesignerUtils.EditValue(this.Component, "Columns");
		}
		/// <summary>
		/// A child that already has a Dock value is left alone; otherwise one is chosen from the
		/// docking of the existing children.
		/// </summary>
		internal override void OnAddingChildControl(Wisej.Web.Control child, System.Collections.IDictionary defaultValues)
		{
			Wisej.Web.Control control = child;
			if (control.Dock == DockStyle.None)
			{
				DockStyle dock = DockStyle.Top;
				if (this.Control.HasChildren)
				{
					Wisej.Web.Control[] array = new Wisej.Web.Control[this.Control.Controls.Count];
					this.Control.Controls.CopyTo(array, 0);
					// The three checks are independent and the last match wins: only a Top child
					// gives Bottom, Top and Left children give Right, and only a Bottom child
					// gives Left.
					if ((from o in array
					where o.Dock == DockStyle.Top
					select o).FirstOrDefault<Wisej.Web.Control>() != null)
					{
						dock = DockStyle.Bottom;
					}
					if ((from o in array
					where o.Dock == DockStyle.Bottom
					select o).FirstOrDefault<Wisej.Web.Control>() != null)
					{
						dock = DockStyle.Left;
					}
					if ((from o in array
					where o.Dock == DockStyle.Left
					select o).FirstOrDefault<Wisej.Web.Control>() != null)
					{
						dock = DockStyle.Right;
					}
				}
				control.Dock = dock;
			}
		}
		/// <summary>
		/// Replaces the DataSource and DataMember descriptors with ones made for this designer
		/// type, so property-grid edits reach the private setters below, and adds the design-only
		/// ShowSampleData boolean.
		/// </summary>
		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			base.PreFilterProperties(properties);
			PropertyDescriptor propertyDescriptor = (PropertyDescriptor)properties["DataSource"];
			if (propertyDescriptor != null)
			{
				properties[propertyDescriptor.Name] = TypeDescriptor.CreateProperty(typeof(DataGridViewDesigner), propertyDescriptor, new Attribute[0]);
			}
			PropertyDescriptor propertyDescriptor2 = (PropertyDescriptor)properties["DataMember"];
			if (propertyDescriptor2 != null)
			{
				properties[propertyDescriptor2.Name] = TypeDescriptor.CreateProperty(typeof(DataGridViewDesigner), propertyDescriptor2, new Attribute[0]);
			}
			properties["ShowSampleData"] = TypeDescriptor.CreateProperty(typeof(DataGridViewDesigner), "ShowSampleData", typeof(bool), new Attribute[0]);
		}
		[DesignOnly(true), Browsable(false)]
		private bool ShowSampleData
		{
			get
			{
				return this._showSampleData;
			}
			set
			{
				if (this._showSampleData != value)
				{
					this._showSampleData = value;
					this.DataGrid.Invalidate();
				}
			}
		}
		/// <summary>
		/// Equal values are skipped. Otherwise the grid rebinds with EditMode on, so
		/// ChangeService_ComponentAdded ignores components added meanwhile, and the finally block
		/// turns EditMode off even if the assignment throws.
		/// </summary>
		private object DataSource
		{
			get
			{
				return this.DataGrid.DataSource;
			}
			set
			{
				if (value != this.DataSource)
				{
					base.EditMode = true;
					this.DataGrid.AutoGenerateColumns = true;
					try
					{
						this.DataGrid.DataSource = value;
					}
					finally
					{
						base.EditMode = false;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as DataSource, applied to the member name and compared by string value.
		/// </summary>
		private string DataMember
		{
			get
			{
				return this.DataGrid.DataMember;
			}
			set
			{
				if (value != this.DataMember)
				{
					base.EditMode = true;
					this.DataGrid.AutoGenerateColumns = true;
					try
					{
						this.DataGrid.DataMember = value;
					}
					finally
					{
						base.EditMode = false;
					}
				}
			}
		}
		/// <summary>
		/// Left-button-down on a header whose column is sited selects that column and swallows the
		/// message; for the other checked code, a header hit is swallowed too; everything else
		/// reaches the base.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			int msg = m.Msg;
			if (msg == WinSDK.WM_LBUTTONDOWN || msg == 514)
			{
				Wisej.Web.DataGridView dataGrid = this.DataGrid;
				Point positionFromLParam = DesignerUtils.GetPositionFromLParam(m.LParam);
				Wisej.Web.DataGridView.HitTestInfo hitTestInfo = dataGrid.HitTest(positionFromLParam);
				if (hitTestInfo.Type == Wisej.Web.DataGridView.HitTestType.ColumnHeader && hitTestInfo.Column != null)
				{
					if (m.Msg == WinSDK.WM_LBUTTONDOWN)
					{
						DataGridViewColumn column = hitTestInfo.Column;
						// An unsited column cannot be selected, so the click falls through to the
						// base.
						if (column != null && column.Site != null)
						{
							this.selectionService.SetSelectedComponents(new object[]
							{
								column
							});
							return;
						}
					}
					else
					{
						return;
					}
				}
			}
			base.WndProc(ref m);
		}
	}
}
