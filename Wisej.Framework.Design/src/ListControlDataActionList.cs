/*
 * Smart tag list shared by list controls for switching between bound and unbound data.
 * GetSortedActionItems always offers a BoundMode toggle. In bound mode it adds DataSource,
 * DisplayMember and ValueMember; otherwise it adds an Edit Items command. Changing BoundMode or
 * DataSource asks the DesignerActionUIService to refresh the panel, which calls
 * GetSortedActionItems again, so the visible items follow the current mode.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Base;

namespace Wisej.Design {
	[ComplexBindingProperties("DataSource", "DataMember")]
	internal class ListControlDataActionList :DesignerActionList {
		private ControlDesigner designer;
		/// <summary>
		/// Panel-only flag: it is not stored on the component, and it is forced to true whenever
		/// the component has a data source.
		/// </summary>
		private bool _boundMode;

		public ListControlDataActionList(ControlDesigner designer)
			: base(designer.Component) {
			this.designer = designer;
		}


		public override bool AutoShow {
			get { return true; }
			set {
				base.AutoShow = value;
			}
		}


		public override DesignerActionItemCollection GetSortedActionItems() {
			var items = new DesignerActionItemCollection();
			items.Add(new DesignerActionPropertyItem("BoundMode",
						SR.GetString("BoundModeDisplayName"),
						SR.GetString("CatData"),
						SR.GetString("BoundModeDescription")));

			// Example: with no data source, checking BoundMode sets the flag, and the refresh
			// re-runs this method, so the bound items appear while DataSource is still empty.
			// Setting _boundMode here keeps the toggle checked while a data source exists.
			if (this.DataSource != null || this.BoundMode) {
				_boundMode = true;

				items.Add(new DesignerActionHeaderItem(SR.GetString("BoundModeHeader"), SR.GetString("CatData")));
				items.Add(new DesignerActionPropertyItem("DataSource",
							SR.GetString("DataSourceDisplayName")) {
							RelatedComponent = designer.Component
						});
				items.Add(new DesignerActionPropertyItem("DisplayMember",
							SR.GetString("DisplayMemberDisplayName"),
							SR.GetString("CatData"),
							SR.GetString("DisplayMemberDescription")));
				items.Add(new DesignerActionPropertyItem("ValueMember",
							SR.GetString("ValueMemberDisplayName"),
							SR.GetString("CatData"),
							SR.GetString("ValueMemberDescription")));
			} else {
				items.Add(new DesignerActionHeaderItem(SR.GetString("UnBoundModeHeader"), SR.GetString("CatData")));
				items.Add(new DesignerActionMethodItem(this,
						"EditItems",
						SR.GetString("EditItemDisplayName"),
						SR.GetString("CatData"),
						SR.GetString("EditItemDescription"),
						true));
			}

			return items;
		}

		public Boolean BoundMode {
			get {
				return _boundMode;
			}
			set {
				if (_boundMode != value) {
					_boundMode = value;
					// Leaving bound mode clears DataSource, whose setter already refreshes the
					// panel. Without the clear, the next rebuild would see the data source and
					// switch back to bound mode.
					if (value == false) {
						DataSource = null;
					}
					UpdatePanel();
				}
			}
		}

		public void EditItems() {
			DesignerUtils.EditValue(this.Component, "Items");
		}


		/// <summary>
		/// Does nothing when the service is not available, leaving the panel as it was.
		/// </summary>
		private void UpdatePanel() {
			DesignerActionUIService svc = (DesignerActionUIService)GetService(typeof(DesignerActionUIService));
			if (svc != null) {
				svc.Refresh(designer.Component);
			}
		}

		[AttributeProvider(typeof(System.ComponentModel.IListSource))]
		[Editor(typeof(DataSourceListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Object DataSource {
			get {
				return DesignerUtils.ReadProperty<Object>(this.designer.Component, "DataSource", null);
			}
			set {
				// Written on the designer's component, then the panel is refreshed, so a null or
				// non-null value switches between the unbound and bound items.
				DesignerUtils.WriteProperty(this.designer.Component, "DataSource", value);
				UpdatePanel();
			}
		}

		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public String DisplayMember {
			get {
				return DesignerUtils.ReadProperty<String>(this.designer.Component, "DisplayMember", null);
			}
			set {
				DesignerUtils.WriteProperty(this.designer.Component, "DisplayMember", value);
			}
		}

		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public String ValueMember {
			get {
				return DesignerUtils.ReadProperty<String>(this.designer.Component, "ValueMember", null);
			}
			set {
				DesignerUtils.WriteProperty(this.designer.Component, "ValueMember", value);
			}
		}
	}
}
