/*
 * Arranges its child controls in a flow, handing the layout work to FlowLayoutEngine.Instance.
 * Direction, wrapping and each child's flow break and fill weight are kept in a FlowLayoutSettings
 * object created in the constructor. The per-child values reach the designer as FlowBreak and
 * FillWeight extender properties through the Get/Set method pairs, which are offered only for
 * direct children. Right-to-left layout is hidden and fixed to false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web
{
	[ApiCategory("Containers")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "FlowLayoutPanel.bmp")]
	[DefaultProperty("FlowDirection")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[ProvideProperty("FlowBreak", typeof(Control))]
	[ProvideProperty("FillWeight", typeof(Control))]
	[SRDescription("DescriptionFlowLayoutPanel")]
	[Designer("Wisej.Design.FlowPanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class FlowLayoutPanel : Panel, IExtenderProvider
	{
		/// <summary>
		/// Created in the parameterless constructor, which both other constructors chain to, so it
		/// is set before any property reads or writes it.
		/// </summary>
		private FlowLayoutSettings _settings;

		public FlowLayoutPanel()
		{
			_settings = new FlowLayoutSettings(this);
		}

		public FlowLayoutPanel(Control[] controls, FlowDirection direction = FlowDirection.LeftToRight)
			: this()
		{
			this.FlowDirection = direction;

			// A null or empty array skips AddRange, leaving the panel without children.
			if (controls != null && controls.Length != 0)
				this.Controls.AddRange(controls);
		}

		public FlowLayoutPanel(Point location, Size size, Control[] controls = null, FlowDirection direction = FlowDirection.LeftToRight)
			: this(controls, direction)
		{
			// Applied after the chained constructor has already set the direction and added the
			// controls.
			this.Location = location;
			this.Size = size;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler RightToLeftLayoutChanged
		{
			add { base.RightToLeftLayoutChanged += value; }
			remove { base.RightToLeftLayoutChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnRightToLeftLayoutChanged(EventArgs e)
		{
			base.OnRightToLeftLayoutChanged(e);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool RightToLeftLayout
		{
			// Always reports false and the setter ignores any value, so right-to-left layout
			// cannot be turned on for this panel.
			get { return false; }
			set { }
		}

		[Localizable(true)]
		[ResponsiveProperty]
		[SRCategory("CatLayout")]
		[SRDescription("FlowPanelFlowDirectionDescr")]
		[DefaultValue(FlowDirection.LeftToRight)]
		public FlowDirection FlowDirection
		{
			get { return _settings.FlowDirection; }
			set { _settings.FlowDirection = value; }
		}

		public override LayoutEngine LayoutEngine
		{
			// Every panel returns the same engine instance; each panel's own settings live in
			// _settings.
			get { return FlowLayoutEngine.Instance; }
		}

		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("FlowPanelWrapContentsDescr")]
		public bool WrapContents
		{
			get { return _settings.WrapContents; }
			set { _settings.WrapContents = value; }
		}

		[ResponsiveProperty]
		[DefaultValue(false)]
		[DisplayName("FlowBreak")]
		[SRCategory("CatLayout")]
		[SRDescription("FlowLayoutPanelFlowBreakDescr")]
		public bool GetFlowBreak(Control control)
		{
			return _settings.GetFlowBreak(control);
		}

		[DisplayName("FlowBreak")]
		public void SetFlowBreak(Control control, bool value)
		{
			_settings.SetFlowBreak(control, value);
		}

		[ResponsiveProperty]
		[DefaultValue(0)]
		[DisplayName("FillWeight")]
		[SRCategory("CatLayout")]
		[SRDescription("FlowLayoutPanelFillWeightDescr")]
		public int GetFillWeight(Control control)
		{
			return _settings.GetFillWeight(control);
		}

		[DisplayName("FillWeight")]
		public void SetFillWeight(Control control, int value)
		{
			_settings.SetFillWeight(control, value);
			// Unlike SetFlowBreak, this asks for a layout pass, with the child and "FillWeight" as
			// the cause.
			PerformLayout(control, "FillWeight");
		}

		bool IExtenderProvider.CanExtend(object obj)
		{
			Control control = obj as Control;
			if (control == null)
				return false;

			// Only controls whose parent is this panel get the extender properties; any other
			// object returns false.
			return control.Parent == this;
		}
	}
}
