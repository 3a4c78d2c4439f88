/*
 * Design-time support for list boxes. Besides enabling resize handles, it combines two smart tag
 * lists: the shared data-binding list from ListControlDataActionList and a list box list with
 * AllowHtml, Sorted and Label. Sorted is offered only while the component has no data source, and
 * Label edits the component's LabelText property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design {
	internal class ListBoxDesigner :ControlDesigner {
		private DesignerActionListCollection actionLists;

		public ListBoxDesigner() {
			this.AutoResizeHandles = true;
		}

		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = base.ActionLists;

					// The data list is added before the list box list, so its bound or unbound
					// items come first.
					this.actionLists.Add(new ListControlDataActionList(this));
					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		protected override bool ShouldDrawBorder() {
			// True only when BorderStyle reads as None; Solid is passed as the default value for
			// the read.
			return DesignerUtils.ReadProperty<BorderStyle>(this.Component, "BorderStyle", BorderStyle.Solid) == BorderStyle.None;
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList :DesignerActionList {
			public ActionList(ControlDesigner designer)
				: base(designer.Component) {
			}

			public override DesignerActionItemCollection GetSortedActionItems() {
				var listBox = this.Component as Wisej.Web.ListControl;

				var items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("AllowHtml",
							SR.GetString("AllowHtmlDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("AllowHtmlDescr")));
				// Hidden when a data source is set, and also when the component is not a Wisej
				// ListControl, since then DataSource cannot be checked.
				if (listBox != null && listBox.DataSource == null) {
					items.Add(new DesignerActionPropertyItem("Sorted",
							SR.GetString("SortedDisplayName"),
							SR.GetString("CatBehavior"),
							SR.GetString("ListBoxSortedDescr")));
				}
				items.Add(new DesignerActionPropertyItem("Label",
							SR.GetString("LabelDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelWrapperDescr")));
				return items;
			}

			public Boolean Sorted {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Boolean)pds["Sorted"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["Sorted"].SetValue(this.Component, value);
				}
			}

			public Boolean AllowHtml {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Boolean)pds["AllowHtml"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["AllowHtml"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Shown as Label in the panel but backed by the component's LabelText property.
			/// </summary>
			public String Label {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (String)pds["LabelText"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["LabelText"].SetValue(this.Component, value);
				}
			}
		}

	}
}
