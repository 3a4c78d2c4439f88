using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Design;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	///  This class handles all of the VS.NET aspects of hosting a Wisej.Web.RadioButton on a form.
	/// </summary>
	internal class RadioButtonDesigner : ButtonBaseDesigner
	{
		#region ActionList members

		/// <summary>
		/// Stores the list of designer actions.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Constructor.
		/// </summary>
		public RadioButtonDesigner()
			: base()
		{
			// Resize handles follow the control's AutoSize setting.
			this.AutoResizeHandles = true;
		}

		/// <summary>
		/// Overriden.
		/// </summary>
		/// <param name="defaultValues"></param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			// make sure TabStop is set to true.
			var tabStopProperty = TypeDescriptor.GetProperties(this.Component)["TabStop"];
			if (tabStopProperty != null && tabStopProperty.PropertyType == typeof(bool) && 
				tabStopProperty.IsReadOnly == false && tabStopProperty.IsBrowsable == true)
				tabStopProperty.SetValue(this.Component, true);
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
					// Extends the base collection once; the cache prevents duplicate lists.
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
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer)
				: base(designer.Component)
			{
			}

			/// <summary>
			/// Returns the list of sorted action items.
			/// </summary>
			/// <returns>sorted action items.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// Appearance is listed before CheckAlign; this list, not the accessor order, sets
				// the panel order.
				return new DesignerActionItemCollection()
								{
									new DesignerActionPropertyItem("Appearance", SR.GetString("AppearanceDisplayName"), SR.GetString("CatAppearance"), SR.GetString("AppearanceDescr")),
									new DesignerActionPropertyItem("CheckAlign", SR.GetString("CheckAlignDisplayName"), SR.GetString("CatAppearance"), SR.GetString("CheckAlignDescr"))
								};
			}

			/// <summary>
			/// Accessor for CheckAlign Property of the component
			/// </summary>
			public ContentAlignment CheckAlign
			{
				get
				{
					// The casts assume the properties are of type ContentAlignment and Appearance.
					return (ContentAlignment)TypeDescriptor.GetProperties(Component)["CheckAlign"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["CheckAlign"].SetValue(Component, value);
				}
			}


			/// <summary>
			/// Accessor for Appearance Property of the component
			/// </summary>
			public Appearance Appearance
			{
				get
				{
					return (Appearance)TypeDescriptor.GetProperties(Component)["Appearance"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Appearance"].SetValue(Component, value);
				}
			}
		}

		#endregion

	}
}
