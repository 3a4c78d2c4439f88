using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Design;

namespace Wisej.Design
{
	/// <summary>
	/// ProgressBar Designer.
	/// </summary>
	internal class ProgressBarDesigner : ControlDesigner
	{
		#region ActionList members

		/// <summary>
		/// Stores the list of designer actions.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ProgressBarDesigner()
			: base()
		{
		}

		/// <summary>
		/// Returns the collection of action items.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					// Extends the base collection once. The cached result keeps the ActionList
					// from being added twice.
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Contains the list of designer actions.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="designer">Current designer</param>
			public ActionList(ProgressBarDesigner designer)
				: base(designer.Component)
			{
			}

			/// <summary>
			/// Returns if the actions are in the task window after creation or not.
			/// </summary>
			public override bool AutoShow
			{
				get
				{
					// Always true, so the panel opens after the control is created. The setter
					// stores into the base, but this getter ignores it.
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// Returns the list of sorted action items.
			/// </summary>
			/// <returns>sorted action items.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The order here is the order the items appear in the action panel.
				return new DesignerActionItemCollection()
								{
									new DesignerActionPropertyItem("Value", SR.GetString("ValueDisplayName"), SR.GetString("CatBehavior"), SR.GetString("ProgressBarValueDescr")),
									new DesignerActionPropertyItem("Minimum", SR.GetString("MinimumDisplayName"), SR.GetString("CatBehavior"), SR.GetString("ProgressBarMinimumDescr")),
									new DesignerActionPropertyItem("Maximum", SR.GetString("MaximumDisplayName"), SR.GetString("CatBehavior"), SR.GetString("ProgressBarMaximumDescr")),
    								new DesignerActionPropertyItem("Step", SR.GetString("StepDisplayName"), SR.GetString("CatBehavior"), SR.GetString("ProgressBarStepDescr"))
								};
			}

			/// <summary>
			/// Accessor for Value Property of the component
			/// </summary>
			public int Value
			{
				get
				{
					// The property descriptor is used so designer change notifications are raised.
					// The cast requires the property to be an int; the same holds for the
					// accessors below.
					return (int)TypeDescriptor.GetProperties(Component)["Value"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Value"].SetValue(Component, value);
				}
			}

			/// <summary>
			/// Accessor for Minimum Property of the component
			/// </summary>
			public int Minimum
			{
				get
				{
					return (int)TypeDescriptor.GetProperties(Component)["Minimum"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Minimum"].SetValue(Component, value);
				}
			}

			/// <summary>
			/// Accessor for Maximum Property of the component
			/// </summary>
			public int Maximum
			{
				get
				{
					return (int)TypeDescriptor.GetProperties(Component)["Maximum"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Maximum"].SetValue(Component, value);
				}
			}

			/// <summary>
			/// Accessor for Step Property of the component
			/// </summary>
			public int Step
			{
				get
				{
					return (int)TypeDescriptor.GetProperties(Component)["Step"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Step"].SetValue(Component, value);
				}
			}
		}

		#endregion

	}
}
