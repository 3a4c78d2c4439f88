using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a customized designer for the WidgetEditor panel.
	/// </summary>
	internal class WidgetDesigner : ControlDesigner
	{
		#region List class

		/// <summary>
		/// Defines SmartTag verbs.
		/// </summary>
		internal class ActionList : DesignerActionList
		{

			/// <summary>
			/// Initializes a new instance of ActionList class.
			/// </summary>
			/// <param name="designer"></param>
			public ActionList(WidgetDesigner designer)
				: base(designer.Component) { }

			/// <summary>
			/// Forcing true makes the smart-tag panel open by itself when a widget is dropped on
			/// the form.
			/// </summary>
			[DefaultValue(true)]
			public override bool AutoShow
			{
				get { return true; }
				set { base.AutoShow = value; }
			}

			/// <summary>
			/// Returns the collection of <see cref="DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>A <see cref="DesignerActionItemCollection"/> containing
			/// the <see cref="DesignerActionItem"/> objects in the list.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// "Options" has no localized display name, so it is shown as a literal.
				DesignerActionItemCollection items = new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("BorderStyle", SR.GetString("BorderStyleDisplayName"),
					SR.GetString("CatAppearance"), SR.GetString("PanelBorderStyleDescr")),
					new DesignerActionPropertyItem("Options",
					"Options", SR.GetString("CatBehavior"), SR.GetString("WidgetOptionsDescr"))
				};
				return items;
			}

			public BorderStyle BorderStyle
			{
				// Reads default to None when the property is missing. ShouldDrawBorder uses
				// FixedSingle as its default for the same case.
				get { return DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.None); }
				set { DesignerUtils.WriteProperty(this.Component, "BorderStyle", value); }
			}

			/// <summary>
			/// The editor is named by its assembly-qualified type string, so this assembly's name,
			/// version and key token must match the design assembly.
			/// </summary>
			[Editor("Wisej.Design.DynamicObjectEditor, Wisej.Framework.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", 
				"System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
			public object Options
			{
				// Returns null when the component has no Options property.
				get { return DesignerUtils.ReadProperty(this.Component, "Options", (object)null); }
				set { DesignerUtils.WriteProperty(this.Component, "Options", value); }
			}
		}

		#endregion

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the design-time action lists supported by the component associated with the 
		/// System.Windows.Forms.Design.ComponentDesigner.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached, so the widget list is added only once.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new WidgetDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// The designer draws its own border only when the widget has no border style, so the
			// outline does not show twice.
			return DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.FixedSingle) == BorderStyle.None;
		}
	}
}
