using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web.Layout {
	/// <summary>
	/// Hands every call to the toolkit's internal TableLayout engine, obtained through reflection
	/// when the type is initialized.
	/// </summary>
	internal class TableLayoutEngine : LayoutEngine {

		//================================================================

		private static LayoutEngine _default;
		private static TableLayoutEngine _instance;

		static TableLayoutEngine() {
			_instance = new TableLayoutEngine();
			_default = GetDefaultTableLayoutEngine();
		}

		private TableLayoutEngine() { }

		internal static LayoutEngine Default {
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
			_default.InitLayout(child, specified);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {
			return _default.Layout(container, layoutEventArgs);
		}

		public override Size GetPreferredSize(IComponent component, Size proposedSize) {
			return GetPreferredSize(_default, component, proposedSize);
		}

		//================================================================

		internal static LayoutEngine GetDefaultTableLayoutEngine() {
			if (_tableLayoutEngineInstance == null) {
				// The reader for the static Instance field is created once and reused.
				var type = typeof(LayoutEngine).Assembly.GetType("System.Windows.Forms.Layout.TableLayout");
				_tableLayoutEngineInstance = LambdaUtils.GetFieldReader(type, "Instance");
			}
			return (LayoutEngine)_tableLayoutEngineInstance.DynamicInvoke();
		}
		static Delegate _tableLayoutEngineInstance;
	}
}
