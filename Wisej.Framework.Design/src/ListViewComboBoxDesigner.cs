/*
 * Design-time support for a control handled as a Wisej ComboBox. It limits resizing while the
 * control auto-sizes, adds a baseline snap line, blanks Text on new instances and supplies a smart
 * tag that opens the Columns and Items editors and exposes Label and View. Properties are read
 * through DesignerUtils with defaults or through property descriptors, so the designer follows the
 * component's current values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design {
	internal class ListViewComboBoxDesigner : ControlDesigner {
		private DesignerActionListCollection actionLists;

		public ListViewComboBoxDesigner() {
			this.AutoResizeHandles = true;
		}

		private ComboBox ComboBox {
			get { return (ComboBox)this.Control; }
		}

		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = base.ActionLists;

					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		public override SelectionRules SelectionRules {
			get {
				var comp = this.Component;
				var rules = base.SelectionRules;

				// All sizing handles are granted first and then masked off below when auto-sizing
				// applies.
				rules |= SelectionRules.AllSizeable;

				var autoSize = DesignerUtils.ReadProperty<bool>(comp, "AutoSize", true);
				var dropdownStyle = DesignerUtils.ReadProperty<ComboBoxStyle>(comp, "DropDownStyle", ComboBoxStyle.DropDown);

				// Example: AutoSize true (also the default passed) with DropDownList keeps only
				// move, visible, locked and the left and right handles, so only the width can be
				// dragged. With AutoSize false or any other style, all handles stay.
				if (autoSize) {
					if (dropdownStyle == ComboBoxStyle.DropDown || dropdownStyle == ComboBoxStyle.DropDownList) {
						rules &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
					}
				}
				return rules;
			}
		}

		public override IList SnapLines {
			get {
				var snapLines = base.SnapLines as ArrayList;

				var baseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.TopLeft);

				// The baseline is measured for top-left text whatever the control's alignment,
				// then shifted down by three pixels.
				baseline += 3;
				snapLines.Add(new SnapLine(SnapLineType.Baseline, baseline, SnapLinePriority.Medium));

				return snapLines;
			}
		}

		/// <summary>
		/// Runs after the base initialization, so whatever text that left is replaced by an empty
		/// string. The property is set only when it is a writable, browsable string.
		/// </summary>
		public override void InitializeNewComponent(System.Collections.IDictionary defaultValues) {
			base.InitializeNewComponent(defaultValues);
			var prop = TypeDescriptor.GetProperties(this.Component)["Text"];
			if (prop != null && prop.PropertyType == typeof(string) && !prop.IsReadOnly && prop.IsBrowsable) {
				prop.SetValue(this.Component, "");
			}
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList : DesignerActionList {
			public ActionList(ListViewComboBoxDesigner designer)
				: base(designer.Component) {
			}

			/// <summary>
			/// Method items name methods of this list and property items name its properties; both
			/// are found by those names.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
						new DesignerActionMethodItem(this, "EditColumns",
							SR.GetString("ListViewActionListEditColumnsDisplayName"), true),
						new DesignerActionMethodItem(this, "EditItems",
							SR.GetString("ListViewActionListEditItemsDisplayName"), true),
						new DesignerActionPropertyItem("Label",
							SR.GetString("LabelDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelWrapperDescr")),
						new DesignerActionPropertyItem("View",
							SR.GetString("ViewDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("ListViewViewDescr")),
					};
			}

			public void EditColumns() {
				DesignerUtils.EditValue(this.Component, "Columns");
			}

			public void EditItems() {
				DesignerUtils.EditValue(this.Component, "Items");
			}

			public View View {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (View)pds["View"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["View"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Shown as Label but backed by the component's LabelText property.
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
