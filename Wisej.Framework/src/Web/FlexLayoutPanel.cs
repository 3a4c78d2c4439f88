/*
 * A panel that picks its child layout engine from LayoutStyle: Vertical selects the VBox engine,
 * Horizontal selects the HBox engine, and any other value falls back to the inherited panel
 * engine. It also acts as an extender provider for its direct children. It attaches AlignX, AlignY
 * and FillWeight values to each child by storing them in the child's UserData under fixed string
 * keys. Each setter that actually changes a value, whether on the panel or on a child, calls
 * PerformLayout with the property name so that the layout is recomputed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web
{
	/// <summary>
	/// Implements a flexible layout panel that uses HBox or VBox layouts.
	/// </summary>
	[DefaultProperty("LayoutStyle")]
	[ApiCategory("Containers")]
	[ProvideProperty("AlignX", typeof(Control))]
	[ProvideProperty("AlignY", typeof(Control))]
	[ProvideProperty("FillWeight", typeof(Control))]
	[SRDescription("DescriptionFlexLayoutPanel")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[Designer("Wisej.Design.FlowPanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(FlexLayoutPanel))]
	public class FlexLayoutPanel : Panel, IExtenderProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the FlexLayoutPanel class.
		/// </summary>
		public FlexLayoutPanel()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FlexLayoutPanel"/> class.
		/// </summary>
		/// <param name="controls">The Child controls.</param>
		/// <param name="layout">The layout of the panel.</param>
		public FlexLayoutPanel(Control[] controls, FlexLayoutStyle layout = FlexLayoutStyle.Default)
			: this()
		{
			// Assigning through the property rather than the field runs a layout pass only if the
			// requested style differs from the current one.
			this.LayoutStyle = layout;

			// A null or empty array adds nothing, so the panel starts with no children.
			if (controls != null && controls.Length > 0)
				Controls.AddRange(controls);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FlexLayoutPanel"/> class.
		/// </summary>
		/// <param name="location">The Location of the panel.</param>
		/// <param name="size">The Size of the panel.</param>
		/// <param name="controls">The Child controls.</param>
		/// <param name="layout">The layout of the panel.</param>
		public FlexLayoutPanel(Point location, Size size, Control[] controls = null, FlexLayoutStyle layout = FlexLayoutStyle.Default)
			: this(controls, layout)
		{
			// Location and Size are applied after the chained constructor has already set the
			// style and added any controls.
			this.Location = location;
			this.Size = size;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating the flow direction of the controls in the flow layout control.
		/// </summary>
		/// <value>One of the <see cref="FlexLayoutStyle"/> values.
		/// The default is <see cref="FlexLayoutStyle.Default"/>.</value>
		[ResponsiveProperty]
		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(FlexLayoutStyle.Default)]
		[SRDescription(nameof(SR.FlexLayoutPanelLayoutStyleDescr))]
		public FlexLayoutStyle LayoutStyle
		{
			get { return _layoutStyle; }
			set
			{
				// The equality check skips a redundant layout pass when the same style is assigned
				// again.
				if (this._layoutStyle != value)
				{
					this._layoutStyle = value;
					PerformLayout(this, nameof(LayoutStyle));
				}
			}
		}

		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(HorizontalAlignment.Left)]
		[SRDescription(nameof(SR.FlexLayoutPanelHorizontalAlignDescr))]
		public HorizontalAlignment HorizontalAlign
		{
			get { return _horizontalAlign; }
			set
			{
				if (_horizontalAlign != value)
				{
					_horizontalAlign = value;
					PerformLayout(this, nameof(HorizontalAlign));
				}
			}
		}

		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(VerticalAlignment.Top)]
		[SRDescription(nameof(SR.FlexLayoutPanelVerticalAlignDescr))]
		public VerticalAlignment VerticalAlign
		{
			get { return _verticalAlign; }
			set
			{
				if (_verticalAlign != value)
				{
					_verticalAlign = value;
					PerformLayout(this, nameof(VerticalAlign));
				}
			}
		}

		[ResponsiveProperty]
		[DefaultValue(10)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FlexLayoutPanelSpacingDescr))]
		public int Spacing
		{
			get { return _spacing; }
			set
			{
				if (_spacing != value)
				{
					_spacing = value;
					PerformLayout(this, nameof(Spacing));
				}
			}
		}

		public override LayoutEngine LayoutEngine
		{
			get
			{
				// Only Vertical and Horizontal map to the shared engine instances; any other style
				// value uses whatever engine the base panel provides.
				switch (_layoutStyle)
				{
					case FlexLayoutStyle.Vertical:
						return VBoxLayoutEngine.Instance;
					case FlexLayoutStyle.Horizontal:
						return HBoxLayoutEngine.Instance;
				}
				return base.LayoutEngine;
			}
		}

		[ResponsiveProperty]
		[DefaultValue(0)]
		[DisplayName("FillWeight")]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FlexLayoutPanelFillWeightDescr))]
		public int GetFillWeight(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// A child that was never given a weight has no entry, and that reads as 0.
			return control.UserData[PROPERTY_FILLWEIGHT] ?? 0;
		}

		[DisplayName("FillWeight")]
		public void SetFillWeight(Control control, int value)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// Weights must lie between 0 and 100 inclusive. For example, 150 throws before
			// anything is stored, so the previous weight and layout stay unchanged.
			if (value < 0 || value > 100)
				throw new ArgumentOutOfRangeException(SR.GetString(SR.InvalidBoundArgument, "FillWeight", value, 0, 100));

			control.UserData[PROPERTY_FILLWEIGHT] = value;

			// The child, not the panel, is passed as the affected control.
			PerformLayout(control, "FillWeight");
		}

		[DisplayName("AlignX")]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FlexLayoutPanelFillAlignXDescr))]
		public HorizontalAlignment GetAlignX(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// A child with no stored value reads as Left.
			return control.UserData[PROPERTY_ALIGNX] ?? HorizontalAlignment.Left;
		}

		[DisplayName("AlignX")]
		public void SetAlignX(Control control, HorizontalAlignment value)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// Unlike FillWeight, any value is stored without a range check.
			control.UserData[PROPERTY_ALIGNX] = value;

			PerformLayout(control, "AlignX");
		}

		internal const string PROPERTY_ALIGNX = "Panel.AlignX";

		/// <summary>
		/// Follows the component-model ShouldSerialize pattern: AlignX is written by the designer
		/// only when an explicit entry exists, even if that entry equals Left.
		/// </summary>
		private bool ShouldSerializeAlignX(Control control)
		{
			return control.UserData[PROPERTY_ALIGNX] != null;
		}

		/// <summary>
		/// Deleting the key rather than storing Left makes ShouldSerializeAlignX return false
		/// again.
		/// </summary>
		private void ResetAlignX(Control control)
		{
			control.UserData.Delete(PROPERTY_ALIGNX);

			PerformLayout(control, "AlignX");
		}

		[SRCategory(nameof(SR.CatLayout))]
		[DisplayName("AlignY")]
		[SRDescription(nameof(SR.FlexLayoutPanelFillAlignYDescr))]
		public VerticalAlignment GetAlignY(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// A child with no stored value reads as Top.
			return control.UserData[PROPERTY_ALIGNY] ?? VerticalAlignment.Top;
		}

		[DisplayName("AlignY")]
		public void SetAlignY(Control control, VerticalAlignment value)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			control.UserData[PROPERTY_ALIGNY] = value;

			PerformLayout(control, "AlignY");
		}

		internal const string PROPERTY_ALIGNY = "Panel.AlignY";

		/// <summary>
		/// AlignY is serialized only when an explicit entry exists in UserData.
		/// </summary>
		private bool ShouldSerializeAlignY(Control control)
		{
			return control.UserData[PROPERTY_ALIGNY] != null;
		}

		/// <summary>
		/// Removing the entry restores the Top default and stops serialization, then requests a new
		/// layout.
		/// </summary>
		private void ResetAlignY(Control control)
		{
			control.UserData.Delete(PROPERTY_ALIGNY);

			PerformLayout(control, "AlignY");
		}

		/// <summary>
		/// UserData key shared by GetFillWeight and SetFillWeight.
		/// </summary>
		internal const string PROPERTY_FILLWEIGHT = "Panel.FillWeight";

		#endregion

		#region Private Data Members

		private FlexLayoutStyle _layoutStyle;
		private HorizontalAlignment _horizontalAlign;
		private VerticalAlignment _verticalAlign;
		/// <summary>
		/// Spacing starts at 10, matching its DefaultValue attribute, while the other fields start
		/// at their enum's zero value.
		/// </summary>
		private int _spacing = 10;

		#endregion

		#region IExtenderProvider Interface

		/// <summary>
		/// Extender properties are offered only for controls whose Parent is this panel; nested
		/// descendants and non-control objects return false.
		/// </summary>
		bool IExtenderProvider.CanExtend(object obj)
		{
			if (!(obj is Control control))
				return false;
			return control.Parent == this;
		}

		#endregion
	}
}
