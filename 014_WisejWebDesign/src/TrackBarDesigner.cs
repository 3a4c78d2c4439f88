/*
 * Designs a track bar: it enables automatic resize handles from construction, limits sizing to the
 * bar's long axis when AutoSize is on, and provides a smart-tag panel that opens by itself. Each
 * panel item binds by name to a wrapper property on the nested list. AutoSize goes through
 * DesignerUtils; the other wrappers read and write the component's property through its
 * descriptor. Because the selection rules read AutoSize and Orientation on every query, changing
 * either from the panel changes which handles appear.
 */
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;
using Wisej.Design;
using System.Windows.Forms;
using System.ComponentModel;
using SR = Wisej.Base.SR;

namespace Wisej.Web.Design
{
	/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner"]/*' />
	internal class TrackBarDesigner : Wisej.Core.Design.ControlDesigner
	{
		/// <summary>
		/// Null until ActionLists is first read; the same collection is returned afterwards.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.TrackBarDesigner"]/*' />
		public TrackBarDesigner() : base()
		{
			// Set in the constructor, before any component is attached.
			AutoResizeHandles = true;
		}

		/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionLists"]/*' />
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.SelectionRules"]/*' />
		public override SelectionRules SelectionRules
		{
			get
			{
				var component = Component;

				var r = base.SelectionRules;
				// Every edge is made sizeable first, so the masks below only decide which edges
				// remain.
				r |= SelectionRules.AllSizeable;

				bool autoSize = DesignerUtils.ReadProperty<bool>(component, "AutoSize", true);
				Orientation orientation = DesignerUtils.ReadProperty<Orientation>(component, "Orientation");

				// With AutoSize off the all-edges rules stand unchanged.
				if (autoSize)
				{
					// Horizontal keeps only left/right sizing, vertical only top/bottom. Example:
					// AutoSize on and Vertical lets the bar be stretched in height while its width
					// stays fixed; any other orientation value leaves all edges sizeable.
					if (orientation == Orientation.Horizontal)
						r &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
					else if (orientation == Orientation.Vertical)
						r &= SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.TopSizeable | SelectionRules.BottomSizeable;
				}

				return r;
			}
		}

		/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList"]/*' />
		internal class ActionList : DesignerActionList
		{
			public ActionList(TrackBarDesigner designer) : base(designer.Component) { }

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.AutoShow"]/*' />
			public override bool AutoShow
			{
				// Always reports true, so the panel opens by itself when the control is added; the
				// setter stores into the base, but this getter ignores it.
				get { return true; }
				set { base.AutoShow = value; }
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The six items show in this order under their resource-named categories; the
				// display name of each item matches the property name.
				return new DesignerActionItemCollection() {
					new DesignerActionPropertyItem("AutoSize", "AutoSize", SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("Value", "Value", SR.GetString("CatBehavior"), SR.GetString("TrackBarValueDescr")),
					new DesignerActionPropertyItem("Minimum", "Minimum", SR.GetString("CatBehavior"), SR.GetString("TrackBarMinimumDescr")),
					new DesignerActionPropertyItem("Maximum", "Maximum", SR.GetString("CatBehavior"), SR.GetString("TrackBarMaximumDescr")),
					new DesignerActionPropertyItem("Orientation", "Orientation", SR.GetString("CatAppearance"), SR.GetString("TrackBarOrientationDescr")),
					new DesignerActionPropertyItem("TickStyle", "TickStyle", SR.GetString("CatAppearance"), SR.GetString("TrackBarTickStyleDescr")),
				};
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.AutoSize"]/*' />
			public bool AutoSize
			{
				// Bound by name to the AutoSize panel item.
				get { return DesignerUtils.ReadProperty<bool>(Component, "AutoSize"); }
				set { DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value); }
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.Value"]/*' />
			public int Value
			{
				get
				{
					PropertyDescriptor valueProperty = TypeDescriptor.GetProperties(Component)["Value"];
					// The value is unboxed as int; no check against Minimum or Maximum is made
					// here, so the three can be edited independently from the panel.
					return (int)valueProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor valueProperty = TypeDescriptor.GetProperties(Component)["Value"];
					// Writing through the descriptor lets the design environment register the
					// change.
					valueProperty.SetValue(Component, value);
				}
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.Minimum"]/*' />
			public int Minimum
			{
				get
				{
					PropertyDescriptor minimumProperty = TypeDescriptor.GetProperties(Component)["Minimum"];
					// Same descriptor pattern as Value, unboxed as int.
					return (int)minimumProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor minimumProperty = TypeDescriptor.GetProperties(Component)["Minimum"];
					minimumProperty.SetValue(Component, value);
				}
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.Maximum"]/*' />
			public int Maximum
			{
				get
				{
					PropertyDescriptor maximumProperty = TypeDescriptor.GetProperties(Component)["Maximum"];
					// Same descriptor pattern as Value, unboxed as int.
					return (int)maximumProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor maximumProperty = TypeDescriptor.GetProperties(Component)["Maximum"];
					maximumProperty.SetValue(Component, value);
				}
			}

			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.Orientation"]/*' />
			public Orientation Orientation
			{
				get
				{
					PropertyDescriptor alignmentProperty = TypeDescriptor.GetProperties(Component)["Orientation"];
					// The value is unboxed as Orientation; changing it also changes which edges
					// SelectionRules leaves sizeable when AutoSize is on.
					return (Orientation)alignmentProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor alignmentProperty = TypeDescriptor.GetProperties(Component)["Orientation"];
					alignmentProperty.SetValue(Component, value);
				}
			}
			/// <include file='doc\TrackBarDesigner.uex' path='docs/doc[@for="TrackBarDesigner.ActionList.TickStyle"]/*' />
			public TickStyle TickStyle
			{
				get
				{
					PropertyDescriptor alignmentProperty = TypeDescriptor.GetProperties(Component)["TickStyle"];
					// The value is unboxed as TickStyle.
					return (TickStyle)alignmentProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor alignmentProperty = TypeDescriptor.GetProperties(Component)["TickStyle"];
					alignmentProperty.SetValue(Component, value);
				}
			}
		}
	}
}
