using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design {

	/// <summary>
	///  Designer for the DomainUpDown component.
	/// </summary>
	internal class DomainUpDownDesigner : UpDownBaseDesigner {

		/// <summary>
		///  Our list of smart tag panel items.
		/// </summary>
		DesignerActionListCollection actionLists;

		/// <summary>
		///  Gets the design-time action list collection for this designer.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					// The base designer's lists are reused, with this list added once on first
					// access.
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		internal class ActionList : UpDownBaseDesigner.ActionList {

			public ActionList(DomainUpDownDesigner designer)
				: base(designer) {

			}

			/// <summary>
			/// The list of smart tags.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {

				var items = new DesignerActionItemCollection();
				// Inserted at positions 0 and 1 into a new collection, so this list holds only
				// these two items.
				items.Insert(0, new DesignerActionMethodItem(this, "EditItems", "Edit Items", true));
				items.Insert(1, new DesignerActionPropertyItem("Sorted", Wisej.Base.SR.GetString("SortedDisplayName"), Wisej.Base.SR.GetString("CatBehavior"), Wisej.Base.SR.GetString("DomainUpDownSortedDescr")));
				return items;
			}

			/// <summary>
			/// Gets or sets sorting of the items.
			/// </summary>
			public bool Sorted {
				get {
					// Goes through TypeDescriptor so that changes use the component's descriptor;
					// the cast assumes a Sorted boolean property exists.
					return (bool)TypeDescriptor.GetProperties(this.Component)["Sorted"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Sorted"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Open the collection editor.
			/// </summary>
			public void EditItems() {
				DesignerUtils.EditValue(this.Component, "Items");
			}
		}
	}
}
