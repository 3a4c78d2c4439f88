/*
 * Keeps one shared instance together with the toolkit engine it forwards to. InitLayout converts
 * the bounds flags and always forwards. Layout and GetPreferredSize check for Mono first, and
 * otherwise forward with their arguments converted to the toolkit's own types.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web.Layout {
	/// <summary>
	/// Hands every call to the toolkit's internal TableLayout engine, obtained through reflection
	/// when the type is initialized. Under Mono, whose engine lays out only its own TableLayoutPanel,
	/// the Wisej panel arranges its cells itself.
	/// </summary>
	internal class TableLayoutEngine : LayoutEngine {

		//================================================================

		private static System.Windows.Forms.Layout.LayoutEngine _default;
		private static TableLayoutEngine _instance;

		static TableLayoutEngine() {
			_instance = new TableLayoutEngine();
			_default = GetDefaultTableLayoutEngine();
		}

		private TableLayoutEngine() { }

		internal static System.Windows.Forms.Layout.LayoutEngine Default {
			get {
				return _default;
			}
		}

		internal static TableLayoutEngine Instance {
			get {
				return _instance;
			}
		}

		//================================================================

		public override void InitLayout(object child, BoundsSpecified specified) {
			_default.InitLayout(child, (System.Windows.Forms.BoundsSpecified)specified);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {
			// Mono's toolkit engine refuses containers other than its own TableLayoutPanel.
			if (_isMono && container is TableLayoutPanel panel) {
				// The panel arranges its own cells. Returning AutoSize tells the parent to lay out
				// again when the panel sizes itself.
				panel.LayoutCells();
				return panel.AutoSize;
			}
			return _default.Layout(container, new System.Windows.Forms.LayoutEventArgs(layoutEventArgs.AffectedComponent, layoutEventArgs.AffectedProperty));
		}

		public override Size GetPreferredSize(IComponent component, Size proposedSize) {
			// Under Mono the panel's own measure is returned and proposedSize is not used.
			if (_isMono && component is TableLayoutPanel panel)
				return panel.GetPreferredTableSize();

			return GetPreferredSize(_default, component, proposedSize);
		}

		/// <summary>
		/// The Mono.Runtime type exists only on the Mono runtime. As a field initializer, this is
		/// set before the static constructor body runs.
		/// </summary>
		private static readonly bool _isMono = Type.GetType("Mono.Runtime") != null;

		//================================================================

		internal static System.Windows.Forms.Layout.LayoutEngine GetDefaultTableLayoutEngine() {
			// The delegate that reads TableLayout's static Instance field is built once and cached
			// in a static field.
			if (_tableLayoutEngineInstance == null) {
				var type = typeof(System.Windows.Forms.Layout.LayoutEngine).Assembly.GetType("System.Windows.Forms.Layout.TableLayout");
				_tableLayoutEngineInstance = LambdaUtils.GetFieldReader(type, "Instance");
			}
			return (System.Windows.Forms.Layout.LayoutEngine)_tableLayoutEngineInstance.DynamicInvoke();
		}
		static Delegate _tableLayoutEngineInstance;
	}
}
