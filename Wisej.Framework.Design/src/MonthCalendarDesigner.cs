/*
 * Design-time support for the month calendar control: new instances start auto-sized, the resize
 * handles follow AutoSize, the border outline is drawn only for borderless controls, and a
 * smart-tag panel exposes five properties. The action list collection is created on first request
 * by extending the base collection and is then cached. Each panel entry is matched by name to a
 * same-named property on the nested list, which reads and writes the component through its
 * property descriptors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using Wisej.Base;
using Wisej.Web;
using Day = System.Windows.Forms.Day;

namespace Wisej.Design
{
	/// <summary>
	/// Summary description for MonthCalendarDesigner.
	/// </summary>
	class MonthCalendarDesigner : ControlDesigner
	{
		public MonthCalendarDesigner()
		{
			// Makes the resize handles depend on the control's AutoSize value.
			this.AutoResizeHandles = true;
		}

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the <see cref="DesignerActionListCollection"/> supported by the designer.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = base.ActionLists;
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}
		protected override bool ShouldDrawBorder()
		{
			// True only for BorderStyle None, with Solid passed as the fallback, so a borderless
			// calendar still shows an outline at design time.
			return DesignerUtils.ReadProperty<BorderStyle>(Component, "BorderStyle", BorderStyle.Solid) == BorderStyle.None;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// AutoSize is turned on before the base initialization runs, so a newly dropped
			// calendar starts auto-sized.
			Control.AutoSize = true;
			base.InitializeNewComponent(defaultValues);
		}

		/// <summary>
		/// Provides the ActionList for the month calendar designer. 
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			/// <summary>
			/// Accepts any ControlDesigner; only its Component is passed on to the base list.
			/// </summary>
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer) : base(designer.Component)
			{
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

			/// <summary>
			/// Each item's first argument must match a public property name on this class, e.g.
			/// "TodayDate" binds to the TodayDate property below.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("AutoSize", SR.GetString("AutoSizeDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")));
				items.Add(new DesignerActionPropertyItem("ShowToday", SR.GetString("ShowTodayDisplayName"), SR.GetString("CatAppearance"), SR.GetString("MonthCalendarShowTodayDescr")));
				items.Add(new DesignerActionPropertyItem("ShowWeekNumbers", SR.GetString("ShowWeekNumbersDisplayName"), SR.GetString("CatAppearance"), SR.GetString("MonthCalendarShowWeekNumbersDescr")));
				items.Add(new DesignerActionPropertyItem("TodayDate", SR.GetString("TodayDateDisplayName"), SR.GetString("CatBehavior"), SR.GetString("MonthCalendarTodayDateDescr")));
				items.Add(new DesignerActionPropertyItem("FirstDayOfWeek", SR.GetString("FirstDayOfWeekDisplayName"), SR.GetString("CatBehavior"), SR.GetString("MonthCalendarFirstDayOfWeekDescr")));
				
				return items;
			}

			public bool AutoSize
			{
				get
				{
					// Read through DesignerUtils with false as the fallback, while the other
					// properties go through the component's descriptors directly.
					return DesignerUtils.ReadProperty<Boolean>(this.Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<Boolean>(this.Component, "AutoSize", value);
				}
			}

			public bool ShowToday
			{
				get
				{
					// The getter casts the descriptor's value directly, so the component must
					// expose a property with this name and type, or the call throws.
					return (bool)TypeDescriptor.GetProperties(this.Component)["ShowToday"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["ShowToday"].SetValue(this.Component, value);
				}
			}

			public bool ShowWeekNumbers
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(this.Component)["ShowWeekNumbers"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["ShowWeekNumbers"].SetValue(this.Component, value);
				}
			}

			public DateTime TodayDate
			{
				get
				{
					return (DateTime)TypeDescriptor.GetProperties(this.Component)["TodayDate"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["TodayDate"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Day here is the Windows Forms enum brought in by the alias at the top of the file.
			/// </summary>
			public Day FirstDayOfWeek
			{
				get
				{
					return (Day)TypeDescriptor.GetProperties(this.Component)["FirstDayOfWeek"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["FirstDayOfWeek"].SetValue(this.Component, value);
				}
			}

		}
	}
}
