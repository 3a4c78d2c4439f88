/*
 * Gives date-time pickers a designer whose resize handles depend on AutoSize and which adds a text
 * baseline snapline. It also builds a smart-tag panel that opens on its own and shows AutoSize,
 * Value, Format, MinDate and MaxDate. Each panel item is bound by name to a matching ActionList
 * property. AutoSize is forwarded through the DesignerUtils read and write helpers, and the other
 * values go through TypeDescriptor descriptors so that edits reach the designer's change tracking.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Reflection;
using System.Drawing;

using Wisej.Base;

namespace Wisej.Web.Design {
	class DateTimePickerDesigner : Core.Design.ControlDesigner {

		public DateTimePickerDesigner() {
			this.AutoResizeHandles = true;
		}
		/// <summary>
		/// The base rules are first widened to AllSizeable. When AutoSize reads true, the mask
		/// keeps only horizontal sizing. For example, Moveable|Visible|AllSizeable becomes
		/// Moveable|Visible|LeftSizeable|RightSizeable, so the top and bottom handles are dropped
		/// and only the width can be dragged.
		/// </summary>
		public override SelectionRules SelectionRules {
			get {
				var c = this.Component;
				var sr = base.SelectionRules | SelectionRules.AllSizeable;
				if (Core.Design.DesignerUtils.ReadProperty(c, "AutoSize", true)) {
					sr = sr & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked |
						SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
				}
				return sr;
			}
		}
		/// <summary>
		/// Keeps the base snaplines and adds one Baseline line at Medium priority. Its position is
		/// the text baseline measured for MiddleLeft alignment, shifted down by 2 pixels. For
		/// example, a measured baseline of 15 produces a snapline at 17.
		/// </summary>
		public override IList SnapLines {
			get {
				var snapLines = base.SnapLines as ArrayList;
				int baseLine = Core.Design.DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.MiddleLeft);
				baseLine += 2;
				snapLines.Add(new SnapLine(SnapLineType.Baseline, baseLine, SnapLinePriority.Medium));
				return snapLines;
			}
		}
		DesignerActionListCollection actionLists;
		/// <summary>
		/// Uses a new collection instead of the base one, so only this designer's list is shown.
		/// The collection is built once and then cached.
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
			public ActionList(DateTimePickerDesigner designer)
				: base(designer.Component) {
			}
			/// <summary>
			/// Always reports true, so the panel opens automatically when the component is created.
			/// The setter still passes the value to the base, but this getter ignores it.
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
			/// The order of the items sets their order in the panel. Each name must match a
			/// property of this class. MinDate and MaxDate get spaced display names.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
					new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("Value", "Value", SR.GetString("CatAppearance"), SR.GetString("DateTimePickerValueDescr")),
					new DesignerActionPropertyItem("Format", "Format", SR.GetString("CatAppearance"), SR.GetString("DateTimePickerFormatDescr")),
					new DesignerActionPropertyItem("MinDate", "Min Date", SR.GetString("CatBehavior"), SR.GetString("DateTimePickerMinDateDescr")),
					new DesignerActionPropertyItem("MaxDate", "Max Date", SR.GetString("CatBehavior"), SR.GetString("DateTimePickerMaxDateDescr")),
				};
			}
			/// <summary>
			/// Unlike the other properties here, this one goes through the DesignerUtils helpers
			/// instead of a TypeDescriptor lookup.
			/// </summary>
			public bool AutoSize {
				get {
					return Core.Design.DesignerUtils.ReadProperty(Component, "AutoSize", false);
				}
				set {
					Core.Design.DesignerUtils.WriteProperty(Component, "AutoSize", value);
				}
			}
			/// <summary>
			/// The value is read by looking up the "Value" descriptor and unboxing the result to
			/// DateTime.
			/// </summary>
			public DateTime Value {
				get {
					return (DateTime)TypeDescriptor.GetProperties(Component)["Value"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["Value"].SetValue(Component, value);
				}
			}
			public DateTimePickerFormat Format {
				get {
					return (DateTimePickerFormat)TypeDescriptor.GetProperties(Component)["Format"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["Format"].SetValue(Component, value);
				}
			}
			public DateTime MinDate {
				get {
					return (DateTime)TypeDescriptor.GetProperties(Component)["MinDate"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["MinDate"].SetValue(Component, value);
				}
			}
			public DateTime MaxDate {
				get {
					return (DateTime)TypeDescriptor.GetProperties(Component)["MaxDate"].GetValue(Component);
				}
				set {
					TypeDescriptor.GetProperties(Component)["MaxDate"].SetValue(Component, value);
				}
			}
		}
	}
}
