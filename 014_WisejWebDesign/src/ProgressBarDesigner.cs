/*
 * Gives progress bars a designer whose smart-tag panel opens on its own and edits Value, Minimum,
 * Maximum and Step. The panel's single list is created on first access and cached. Each panel item
 * is bound by name to a matching int property on ActionList. That property reads the component's
 * value through its TypeDescriptor descriptor and unboxes it, and writes back through the same
 * descriptor so that designer change tracking sees the edit.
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
	class ProgressBarDesigner : Core.Design.ControlDesigner {

		public ProgressBarDesigner() {
		}

		DesignerActionListCollection actionLists;
		/// <summary>
		/// Only this designer's list is placed in a fresh collection; the base action lists are not
		/// included.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}
		internal class ActionList : DesignerActionList {
			public ActionList(ProgressBarDesigner designer)
				: base(designer.Component) {
			}
			/// <summary>
			/// Always reports true, so the panel pops up as soon as a progress bar is created.
			/// </summary>
			public override bool AutoShow {
				get {
					return true;
				}
				set {
					base.AutoShow = value;
				}
			}
			/// <summary>
			/// All four items are placed in the Behavior category, and their order here is their
			/// order in the panel. Each name must match one of the properties below.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
					new DesignerActionPropertyItem("Value", "Value", SR.GetString("CatBehavior"), SR.GetString("ProgressBarValueDescr")),
                    new DesignerActionPropertyItem("Minimum", "Minimum", SR.GetString("CatBehavior"), SR.GetString("ProgressBarMinimumDescr")),
                    new DesignerActionPropertyItem("Maximum", "Maximum", SR.GetString("CatBehavior"), SR.GetString("ProgressBarMaximumDescr")),
                    new DesignerActionPropertyItem("Step", "Step", SR.GetString("CatBehavior"), SR.GetString("ProgressBarStepDescr"))
				};
			}
			/// <summary>
			/// The boxed value from the descriptor is cast straight to int, so this relies on the
			/// component's Value being an int.
			/// </summary>
			public int Value {
				get {
					return (int)TypeDescriptor.GetProperties(Component)["Value"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["Value"].SetValue(Component, value);
				}
			}
			public int Minimum {
				get {
					return (int)TypeDescriptor.GetProperties(Component)["Minimum"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["Minimum"].SetValue(Component, value);
				}
			}
            /// <summary>
            /// Maximum follows the same pattern, reading and writing through the "Maximum"
            /// descriptor.
            /// </summary>
            public int Maximum {
                get {
                    return (int)TypeDescriptor.GetProperties(Component)["Maximum"].GetValue(Component);
                }
                set {
                    TypeDescriptor.GetProperties(Component)["Maximum"].SetValue(Component, value);
                }
            }
            public int Step {
                get {
                    return (int)TypeDescriptor.GetProperties(Component)["Step"].GetValue(Component);
                }
                set {
                    TypeDescriptor.GetProperties(Component)["Step"].SetValue(Component, value);
                }
            }
        }
    }
}
