/*
 * Wraps a WinForms FlowLayoutSettings built over the owner control and forwards flow direction,
 * wrapping and per-child flow breaks to it, while reporting FlowLayoutEngine.Instance as the
 * layout engine. It also keeps per-control fill weights in a dictionary created on first non-zero
 * use; changing one re-lays out the owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Layout;
using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web
{
	[DefaultProperty("FlowDirection")]
	internal class FlowLayoutSettings : System.Windows.Forms.LayoutSettings
	{
		private Control owner;

		private System.Windows.Forms.FlowLayoutSettings _settings;

		// FillWeight layout support.
		private System.Collections.Generic.Dictionary<Control, int> _fillWeights;

		internal static System.Windows.Forms.FlowLayoutSettings CreateFlowLayoutSettings(IComponent owner)
		{
			// The owner must implement IArrangedElement, or the cast throws InvalidCastException.
			return new System.Windows.Forms.FlowLayoutSettings((IArrangedElement)owner);
		}

		public FlowLayoutSettings(Control owner)
		{
			this.owner = owner;
			this._settings = CreateFlowLayoutSettings(owner);
		}

		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get
			{
				return FlowLayoutEngine.Instance;
			}
		}

		[DefaultValue(FlowDirection.LeftToRight)]
		[SRCategory("CatLayout"), SRDescription("FlowPanelFlowDirectionDescr")]
		public FlowDirection FlowDirection
		{
			get
			{
				// Converts between the two FlowDirection enums by their numeric value.
				return (FlowDirection)_settings.FlowDirection;
			}
			set
			{
				_settings.FlowDirection = (System.Windows.Forms.FlowDirection)value;
			}
		}

		[DefaultValue(true)]
		[SRCategory("CatLayout"), SRDescription("FlowPanelWrapContentsDescr")]
		public bool WrapContents
		{
			get { return _settings.WrapContents; }
			set { _settings.WrapContents = value; }
		}

		public bool GetFlowBreak(object child)
		{
			return _settings.GetFlowBreak(child);
		}

		public void SetFlowBreak(object child, bool value)
		{
			_settings.SetFlowBreak(child, value);
		}

		public int GetFillWeight(Control control)
		{
			// With no dictionary yet, every control reads as weight 0, the same as a missing
			// entry.
			if (this._fillWeights == null)
				return 0;

			int weight = 0;
			this._fillWeights.TryGetValue(control, out weight);
			return weight;
		}

		public void SetFillWeight(Control control, int value)
		{
			// Setting 0 before any weight exists returns early, without validating or allocating
			// anything.
			if (this._fillWeights == null && value == 0)
			{
				return;
			}
			// Accepts 0 through 100 inclusive; for example, 101 or -1 throws.
			if (value < 0 || value > 100)
			{
				throw new ArgumentOutOfRangeException(
					SR.GetString("InvalidBoundArgument", "FillWeight", value, 0, 100));
			}

			if (this._fillWeights == null)
				this._fillWeights = new System.Collections.Generic.Dictionary<Control, int>();

			// Zero removes the entry, so GetFillWeight falls back to 0 for that control.
			if (value == 0)
				this._fillWeights.Remove(control);
			else
				this._fillWeights[control] = value;

			owner?.PerformLayout(owner, null);
		}

		void Update()
		{
			owner?.Update();
		}
	}
}
