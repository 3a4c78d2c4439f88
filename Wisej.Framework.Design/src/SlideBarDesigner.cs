using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Design;
using System.Diagnostics.CodeAnalysis;
using Wisej.Web;
using System.Drawing;

namespace Wisej.Design
{
	/// <summary>
	/// Handles all of the VS.NET aspects of hosting a SlideBar on a form.
	/// </summary>
	internal class SlideBarDesigner : ParentControlDesigner
	{
		#region ActionList members

		/// <summary>
		/// Stores the list of designer actions.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SlideBarDesigner()
			: base()
		{
			// Resize handles do not depend on AutoSize.
			this.AutoResizeHandles = false;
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
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Starts all of the controls on the top left corner.
		/// </summary>
		protected override Point DefaultControlLocation
		{
			get
			{
				var control = this.Control;
				// New children start at the origin of the display area, not at (0, 0) of the
				// control.
				return new Point(control.DisplayRectangle.X, control.DisplayRectangle.Y);
			}
		}

		/// <summary>
		/// Only draw the design-time border if the BorderStyle is set to None.
		/// </summary>
		protected override bool ShouldDrawBorder()
		{
			// The design-time border is drawn only when BorderStyle is None. Solid is passed as
			// the fallback, so no border is drawn otherwise.
			return DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.Solid) == BorderStyle.None;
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
			public ActionList(SlideBarDesigner designer)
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
					// Always true, so the panel opens after creation; the stored value is ignored.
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
				return new DesignerActionItemCollection()
								{
									new DesignerActionPropertyItem("Orientation", SR.GetString("OrientationDisplayName"), SR.GetString("CatLayout"), SR.GetString("SlideBarOrientationDescr"))
								};
			}

			/// <summary>
			/// Accessor for Orientation Property of the component
			/// </summary>
			public Orientation Orientation
			{
				// Horizontal is passed as the fallback when reading.
				get => DesignerUtils.ReadProperty(Component, "Orientation", Orientation.Horizontal);
				set => DesignerUtils.WriteProperty(Component, "Orientation", value);
			}
		}
		#endregion
	}
}
