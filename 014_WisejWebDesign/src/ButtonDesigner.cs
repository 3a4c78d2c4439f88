/*
 * Adds a smart-tag panel entry to the button designer for editing TextImageRelation. The
 * designer's ActionLists getter builds its collection once and appends an ActionList whose single
 * property item binds, by name, to a property that reads and writes the component through its
 * TypeDescriptor descriptor.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Reflection;

using Wisej.Base;
using Wisej.Web;


namespace Wisej.Web.Design {
	class ButtonDesigner : ButtonBaseDesigner {
		
		public ButtonDesigner() {
		}

		DesignerActionListCollection actionLists;
		/// <summary>
		/// The list collection comes from the base designer and this designer's own list is added
		/// after the base entries. Because the result is cached in actionLists, the Add runs only
		/// on the first call, so later calls never add a duplicate entry.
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
		internal class ActionList : DesignerActionList {
			public ActionList(ButtonDesigner designer)
				: base(designer.Component) {
			}
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
					new DesignerActionPropertyItem("TextImageRelation", "TextImageRelation",
						SR.GetString("CatAppearance"), SR.GetString("ButtonTextImageRelationDescr"))
				};
			}
			/// <summary>
			/// The item name "TextImageRelation" must match this property's name, because the
			/// action panel finds the property by that name. Values go through the property
			/// descriptor, not a direct assignment, so the designer's change notifications and undo
			/// apply.
			/// </summary>
			public TextImageRelation TextImageRelation {
				get {
					return (TextImageRelation)TypeDescriptor.GetProperties(Component)["TextImageRelation"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["TextImageRelation"].SetValue(Component, value);
				}
			}
		}
	}
}
