/*
 * Forwards layout to the toolkit's internal DefaultLayout engine, which is read from its static
 * Instance field by reflection when the type is initialized. Calls are converted to the toolkit's
 * own BoundsSpecified and LayoutEventArgs types. LayoutAutoSizedControls exposes two internal
 * methods of that engine, so the vertical box engine can size auto-sized children before arranging
 * them.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.ComponentModel;
using Wisej.Core;
using Wisej.Base;
using System.Reflection;
using System.Windows.Forms.VisualStyles;

namespace Wisej.Web.Layout {
	internal class DefaultLayoutEngine : LayoutEngine {

		//================================================================

		private static System.Windows.Forms.Layout.LayoutEngine _default;
		private static DefaultLayoutEngine _instance;

		static DefaultLayoutEngine() {
			_instance = new DefaultLayoutEngine();
			_default = GetDefaultDefaultLayoutEngine();
		}

		private DefaultLayoutEngine() { }

		internal static System.Windows.Forms.Layout.LayoutEngine Default {
			get {
				return _default;
			}
		}

		internal static DefaultLayoutEngine Instance {
			get {
				return _instance;
			}
		}

		//================================================================

		public override void InitLayout(object child, BoundsSpecified specified) {
			_default.InitLayout(child, (System.Windows.Forms.BoundsSpecified)specified);
		}

		public override bool Layout(object container, LayoutEventArgs args) {
			// When the change is to AutoSize, the affected control's size is re-initialized before
			// the layout pass.
			if (args.AffectedProperty == Wisej.Base.PropertyNames.AutoSize) {
				_default.InitLayout(args.AffectedControl, System.Windows.Forms.BoundsSpecified.Size);
			}
			return _default.Layout(container, new System.Windows.Forms.LayoutEventArgs(args.AffectedComponent, args.AffectedProperty));
		}

		public override Size GetPreferredSize(IComponent component, Size proposedSize) {
			return GetPreferredSize(_default, component, proposedSize);
		}

		//================================================================

		internal static System.Windows.Forms.Layout.LayoutEngine GetDefaultDefaultLayoutEngine() {
			// The field reader delegate is built on the first call and kept, and each call still
			// reads the field through it.
			if (_defaultLayoutEngineInstance == null) {
				var type = typeof(LayoutEngine).Assembly.GetType("System.Windows.Forms.Layout.DefaultLayout");
				_defaultLayoutEngineInstance = LambdaUtils.GetFieldReader(type, "Instance");
			}
			return (System.Windows.Forms.Layout.LayoutEngine)_defaultLayoutEngineInstance.DynamicInvoke();
		}
		static Delegate _defaultLayoutEngineInstance;

		internal static void LayoutAutoSizedControls(object container) {

			// Both method delegates are looked up by name on the runtime type of the default
			// engine, with the internal IArrangedElement as the parameter type. They are built
			// together on the first call.
			if (_layoutAutoSizedControls == null) {
				var arrangedElementType = typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.IArrangedElement");
				_layoutAutoSizedControls = LambdaUtils.GetFunctionInvoker(_default.GetType(), "LayoutAutoSizedControls", new[] { arrangedElementType });
				_applyCachedBounds = LambdaUtils.GetFunctionInvoker(_default.GetType(), "ApplyCachedBounds", new[] { arrangedElementType });
			}
			_layoutAutoSizedControls.DynamicInvoke(container);
			_applyCachedBounds.DynamicInvoke(container);
		}
		static Delegate _layoutAutoSizedControls;
		static Delegate _applyCachedBounds;
	}
}
