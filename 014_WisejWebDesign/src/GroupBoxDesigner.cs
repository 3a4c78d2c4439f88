/*
 * Adds design-time support to a group box. Newly dropped children are placed at the origin of its
 * display rectangle. A smart-tag panel exposes the Text, ShowCheckBox, ShowCloseButton and
 * Collapsed properties. The nested ActionList reads and writes these values on the designed
 * component through DesignerUtils. Its property names must match the names listed in
 * GetSortedActionItems.
 */
using System.ComponentModel.Design;
using System.Drawing;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design {
	/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner"]/*' />
	internal class GroupBoxDesigner : ParentControlDesigner {
		DesignerActionListCollection actionLists;

		/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.GroupBoxDesigner"]/*' />
		public GroupBoxDesigner() : base() {
			// Turns off automatic resize handles for this designer.
			this.AutoResizeHandles = false;
		}
		/// Gets the collection of action lists that are associated with this component designer.
		/// <include file='doc\ControlDesigner.uex' path='docs/doc[@for="ControlDesigner.ActionLists"]/*' />
		public override DesignerActionListCollection ActionLists {
			get {
				// The action list collection is built on first access and then cached, so every
				// later call returns the same instance.
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new GroupBoxDesigner.ActionList(this));
				}
				return actionLists;
			}
		}

		/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.DefaultControlLocation"]/*' />
		protected override Point DefaultControlLocation {
			get {
				Control box = (Control)Control;
				// DisplayRectangle excludes the box's borders and caption. Using its X and Y as
				// the default location puts new children inside the client area, not under the
				// frame.
				return new Point(box.DisplayRectangle.X, box.DisplayRectangle.Y);
			}
		}

		#region ActionList

		/// <summary>
		/// Smart-tag action list for the group box. Each public property wraps a component property
		/// of the same name, so the panel edits the component directly.
		/// </summary>
		internal class ActionList : DesignerActionList {

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.ActionList"]/*' />
			public ActionList(GroupBoxDesigner designer) : base(designer.Component) {
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.AutoShow"]/*' />
			public override bool AutoShow {
				get {
					// The getter always returns true, so the panel opens on its own whatever value
					// was stored. The setter still passes values on to the base.
					return true;
				}
				set {
					base.AutoShow = value;
				}
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems() {
				// A new collection is built on each call. Each item's first argument must match a
				// public property on this class, because the panel binds to the item by that name.
				// The second argument is the label shown in the panel.
				return new DesignerActionItemCollection() {					
					new DesignerActionPropertyItem(	"Text",
                    								"Text",
                    								SR.GetString("CatAppearance"),
                    								SR.GetString("ControlTextDescr")),
                    new DesignerActionPropertyItem(	"ShowCheckBox",
                    								"Show CheckBox",
                    								SR.GetString("CatAppearance"),
                    								SR.GetString("GroupBoxShowCheckBoxDescr")),
                    new DesignerActionPropertyItem(	"ShowCloseButton",
                    								"Show Close Button",
                    								SR.GetString("CatAppearance"),
                    								SR.GetString("GroupBoxShowCloseButtonDescr")),
                    new DesignerActionPropertyItem(	"Collapsed",
                    								"Collapsed",
                    								SR.GetString("CatAppearance"),
                    								SR.GetString("GroupBoxCollapsedDescr"))
				};
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.Collapsed"]/*' />
			public bool Collapsed {
				get {
					// The third argument is the default passed to DesignerUtils: false for the
					// bool properties here and an empty string for Text.
					return DesignerUtils.ReadProperty<bool>(Component, "Collapsed", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(Component, "Collapsed", value);
				}
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.Text"]/*' />
			public string Text {
				get {
					return DesignerUtils.ReadProperty<string>(Component, "Text", "");
				}
				set {
					// Writes go through DesignerUtils rather than directly onto the control. The
					// getters above read the value back the same way.
					DesignerUtils.WriteProperty<string>(Component, "Text", value);
				}
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.ShowCheckBox"]/*' />
			public bool ShowCheckBox {
				get {
					return DesignerUtils.ReadProperty<bool>(Component, "ShowCheckBox", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(Component, "ShowCheckBox", value);
				}
			}

			/// <include file='doc\GroupBoxDesigner.uex' path='docs/doc[@for="GroupBoxDesigner.ActionList.ShowCloseButton"]/*' />
			public bool ShowCloseButton {
				get {
					return DesignerUtils.ReadProperty<bool>(Component, "ShowCloseButton", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(Component, "ShowCloseButton", value);
				}
			}
		}
		#endregion
	}
}
