/*
 * Configures the design-time behavior of a MonthCalendar. A new calendar starts with AutoSize
 * turned on. Whether the designer draws a border depends on the control's BorderStyle. A smart-tag
 * panel edits AutoSize, the today marker, week numbers, today's date and the first day of the
 * week. AutoSize is accessed through DesignerUtils, while the other properties go straight through
 * the component's TypeDescriptor property descriptors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Web.Design {
	internal class MonthCalendarDesigner : Wisej.Core.Design.ControlDesigner {

		private DesignerActionListCollection actionLists;

		public MonthCalendarDesigner()
		{
			// Set in the constructor, so resize handles follow auto-sizing from the start.
			this.AutoResizeHandles = true;
		}

		public override DesignerActionListCollection ActionLists {
			get {
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Returns true only when BorderStyle reads as None, with None also passed as the default.
		/// </summary>
		protected override bool ShouldDrawBorder() {
			return DesignerUtils.ReadProperty<BorderStyle>(this.Component, "BorderStyle", BorderStyle.None) == BorderStyle.None;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// AutoSize is set before the base initialization runs, so the new calendar starts
			// auto-sized.
			this.Control.AutoSize = true;
			base.InitializeNewComponent(defaultValues);
		}

		internal class ActionList : DesignerActionList {
			/// <summary>
			/// Accepts any ControlDesigner and keeps only its component.
			/// </summary>
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer)
				: base(designer.Component) {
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
			/// Items are AutoSize under Layout, two display toggles under Appearance, and today's
			/// date plus the first weekday under Behavior.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection(new DesignerActionItem[]{
					new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("ShowToday", "Show Today", SR.GetString("CatAppearance"), SR.GetString("MonthCalendarShowTodayDescr")),
					new DesignerActionPropertyItem("ShowWeekNumbers", "Show Week Numbers", SR.GetString("CatAppearance"), SR.GetString("MonthCalendarShowWeekNumbersDescr")),
					new DesignerActionPropertyItem("TodayDate", "Today's Date", SR.GetString("CatBehavior"), SR.GetString("MonthCalendarTodayDateDescr")),
					new DesignerActionPropertyItem("FirstDayOfWeek", "First Day of Week", SR.GetString("CatBehavior"), SR.GetString("MonthCalendarFirstDayOfWeekDescr"))
				});
			}

			public bool AutoSize {
				get { return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false); }
				set { DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value); }
			}

			/// <summary>
			/// These four properties read and write through the calendar's property descriptors.
			/// The getters cast the result straight to bool, DateTime or Day.
			/// </summary>
			public bool ShowToday {
				get { return (bool)TypeDescriptor.GetProperties((Component))["ShowToday"].GetValue(Component); }
				set { TypeDescriptor.GetProperties((Component))["ShowToday"].SetValue(Component, value); }
			}

			public bool ShowWeekNumbers {
				get { return (bool)TypeDescriptor.GetProperties((Component))["ShowWeekNumbers"].GetValue(Component); }
				set { TypeDescriptor.GetProperties((Component))["ShowWeekNumbers"].SetValue(Component, value); }
			}

			public DateTime TodayDate {
				get { return (DateTime)TypeDescriptor.GetProperties((Component))["TodayDate"].GetValue(Component); }
				set { TypeDescriptor.GetProperties((Component))["TodayDate"].SetValue(Component, value); }
			}

			public Day FirstDayOfWeek {
				get { return (Day)TypeDescriptor.GetProperties((Component))["FirstDayOfWeek"].GetValue(Component); }
				set { TypeDescriptor.GetProperties((Component))["FirstDayOfWeek"].SetValue(Component, value); }
			}
		}
	}
}
