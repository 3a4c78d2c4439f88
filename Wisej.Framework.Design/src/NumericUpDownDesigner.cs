/*
 * Designer for the numeric up-down control that extends the up-down base designer's action lists
 * with a smart-tag panel for the Minimum and Maximum range. The collection is built on first
 * request from the base collection and then cached.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI.Design;

using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a custom designer for the NumericUpDown control.
	/// </summary>
	class NumericUpDownDesigner : UpDownBaseDesigner
	{
		// member variables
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
					// Built once from the base collection plus this list; later calls return the
					// cached instance.
					actionLists = base.ActionLists;
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Provides the ActionList for helping to configure the control. 
		/// </summary>
		internal new class ActionList : UpDownBaseDesigner.ActionList
		{
			/// <summary>
			/// The new modifier on the class hides the base designer's nested ActionList type, and
			/// this constructor passes the designer straight to that base constructor.
			/// </summary>
			public ActionList(UpDownBaseDesigner designer) : base(designer)
			{
			}

			/// <summary>
			/// The base method is not called, so this list offers only the two range items.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("Minimum", SR.GetString("MinimumDisplayName"), SR.GetString("CatData"), SR.GetString("NumericUpDownMinimumDescr")));
				items.Add(new DesignerActionPropertyItem("Maximum", SR.GetString("MaximumDisplayName"), SR.GetString("CatData"), SR.GetString("NumericUpDownMaximumDescr")));
				return items;
			}

			public decimal Minimum
			{
				get
				{
					// The cast requires the component's Minimum property to hold a decimal.
					return (decimal)TypeDescriptor.GetProperties(this.Component)["Minimum"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["Minimum"].SetValue(this.Component, value);
				}
			}

			public decimal Maximum
			{
				get
				{
					return (decimal)TypeDescriptor.GetProperties(this.Component)["Maximum"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["Maximum"].SetValue(this.Component, value);
				}
			}

		}
	}
}
