/*
 * Wraps a System.Windows.Forms.FlowLayoutSettings, built by reflection for the owner control, and
 * passes FlowDirection, WrapContents and flow breaks straight through to it, casting the enums
 * between the two namespaces. Fill weights are not part of the wrapped settings. They are kept
 * here in a lazily created dictionary, and each stored change asks the owner to lay out again.
 * Layout itself is handed to the shared Web.Layout.FlowLayoutEngine instance.
 */
using System.Linq;
namespace Wisej.Web
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Base;
	using System.Windows.Forms;

	[DefaultProperty("FlowDirection")]
	internal class FlowLayoutSettings: System.Windows.Forms.LayoutSettings
	{
		Control owner;
		System.Windows.Forms.FlowLayoutSettings _settings;
		/// <summary>
		/// Created only when the first nonzero weight is set; a control with no entry has weight 0.
		/// </summary>
		Dictionary<Control, int> _fillWeights;

		public FlowLayoutSettings(Control owner)
		{
			this.owner = owner;
			_settings = FlowLayoutSettings.CreateFlowLayoutSettings(owner);
		}

		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get { return Web.Layout.FlowLayoutEngine.Instance; }
		}

		[DefaultValue(FlowDirection.LeftToRight)]
		[SRCategory("CatLayout")]
		[SRDescription("FlowPanelFlowDirectionDescr")]
		public FlowDirection FlowDirection
		{
			get
			{
				return (FlowDirection)_settings.FlowDirection;
			}
			set
			{
				_settings.FlowDirection = (System.Windows.Forms.FlowDirection)value;
			}
		}

		[DefaultValue(true)]
		[SRCategory("CatLayout")]
		[SRDescription("FlowPanelWrapContentsDescr")]
		public bool WrapContents
		{
			get
			{
				return _settings.WrapContents;
			}
			set
			{
				_settings.WrapContents = value;
			}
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
			if (_fillWeights == null)
			{
				return 0;
			}

			int fillWeight;
			// When the control has no entry, TryGetValue leaves fillWeight at 0, so 0 is returned.
			_fillWeights.TryGetValue(control, out fillWeight);
			return fillWeight;
		}

		public void SetFillWeight(Control control, int value)
		{

			// special case: clearing a fill weight doesn't need the dictionary.
			if (_fillWeights == null
				&& value == 0)
			{
				//bail early.
				return;
			}
			// Valid weights run from 0 to 100 inclusive; for example, 101 or -1 throws.
			if (value < 0 || value > 100)
			{
				throw new ArgumentOutOfRangeException(SR.GetString("InvalidBoundArgument", "FillWeight", value, 0, 100));
			}
			if (_fillWeights == null)
			{
				_fillWeights = new Dictionary<Control, int>();
			}

			// Zero removes the entry instead of storing it, so the dictionary only ever holds
			// weights from 1 to 100.
			if (value == 0)
			{
				_fillWeights.Remove(control);
			}
			else
			{
				_fillWeights[control] = value;
			}

			// Relayout runs for every stored change, including a removal; a null owner skips it.
			owner?.PerformLayout(owner, null);
		}

		private void Update()
		{
			owner?.Update();
		}

		/// <summary>
		/// Static, so the constructor lookup is done once and then shared by every instance.
		/// </summary>
		static System.Delegate _flowLayoutSettingsCtor;

		internal static System.Windows.Forms.FlowLayoutSettings CreateFlowLayoutSettings(System.ComponentModel.IComponent owner)
		{
			if (_flowLayoutSettingsCtor == null)
			{
				// The constructor takes the internal IArrangedElement interface, which is why it
				// (a Control on Mono) is found by reflection; the delegate is cached after the first call.
				_flowLayoutSettingsCtor = Core.LambdaUtils.GetConstructor(typeof(System.Windows.Forms.FlowLayoutSettings), typeof(System.Windows.Forms.FlowLayoutSettings).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Single(c => c.GetParameters().Length == 1).GetParameters()[0].ParameterType);
			}
			// The owner is the only argument passed to the wrapped type's one-parameter
			// constructor.
			return (System.Windows.Forms.FlowLayoutSettings)_flowLayoutSettingsCtor.DynamicInvoke(owner);
		}
	}
}
