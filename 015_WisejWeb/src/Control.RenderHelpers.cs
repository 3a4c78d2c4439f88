/*
 * Turns control settings into the strings the client side consumes. Resizable edges become edge
 * names. Attached event handlers and the drag and drop flags decide which client events are wired
 * on a dynamic config object, which may also get touch support switched on. Content alignments
 * become icon positions.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Base class for all controls in the <b>Wisej</b> framework.
	/// </summary>
	public partial class Control
	{
		#region Properties

		/// <summary>
		/// Adds one name per flag set, always in the order top, left, right, bottom, whatever order
		/// the flags were combined in. For example, Right|Top gives ["top","right"], and None gives
		/// an empty array.
		/// </summary>
		private string[] TranslateResizableEdges(AnchorStyles value)
		{
			List<string> edges = new List<string>();
			if (value != AnchorStyles.None)
			{
				if (value.HasFlag(AnchorStyles.Top))
					edges.Add("top");
				if (value.HasFlag(AnchorStyles.Left))
					edges.Add("left");
				if (value.HasFlag(AnchorStyles.Right))
					edges.Add("right");
				if (value.HasFlag(AnchorStyles.Bottom))
					edges.Add("bottom");
			}
			return edges.ToArray();
		}
		#endregion

		#region Methods

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Match JavaScript naming for simplicity")]
		private void WireWebEvents(dynamic config)
		{
			// The config must already hold a WiredEvents instance here, because Add is called on
			// it without a null check.
			WiredEvents wiredEvents = config.wiredEvents;

			// These basic pointer and focus events are wired on every control, whether or not any
			// handler is attached.
			wiredEvents.Add("click", "tap", "longtap", "dblclick", "dbltap", "mousedown", "mouseup",
				"focusin", "focusout");

			// The movement events are wired only when at least one matching handler exists, so
			// controls without those handlers never get them wired.
			if (Events["MouseEnter"] != null ||
				Events["MouseLeave"] != null ||
				Events["MouseHover"] != null ||
				Events["MouseMove"] != null
				)
				wiredEvents.Add("mousemove", "mouseover", "mouseout");

			if (Events["MouseWheel"] != null)
				wiredEvents.Add("mousewheel");

			if (Events["KeyDown"] != null ||
				Events["KeyUp"] != null ||
				Events["KeyPress"] != null)
				wiredEvents.Add("keydown", "keyup", "keypress");

			// Start and end events follow AllowDrag alone. The continuous drag events also need a
			// QueryContinueDrag handler.
			if (this.AllowDrag)
			{
				wiredEvents.Add("dragstart", "nativedragstart", "dragend", "nativedragend");

				if (Events["QueryContinueDrag"] != null)
					wiredEvents.Add("drag", "nativedrag");
			}

			// Each drop-side event needs both AllowDrop and its own handler; AllowDrop alone wires
			// nothing.
			if (this.AllowDrop)
			{
				if (Events["DragDrop"] != null)
					wiredEvents.Add("drop", "nativedrop");

				if (Events["DragEnter"] != null)
					wiredEvents.Add("dragenter", "nativedragenter(Data)");

				if (Events["DragOver"] != null)
					wiredEvents.Add("dragover", "nativedragover(Data)");

				if (Events["DragLeave"] != null)
					wiredEvents.Add("dragleave", "nativedragleave");
			}

			// Any non-None ResizableEdges value wires the resize event.
			if (this.ResizableEdges != AnchorStyles.None)
				wiredEvents.Add("resize(Size)");

			if (Events["Swipe"] != null)
			{
				// Each touch handler sets enableTouchEvents to true, and nothing in this method
				// ever sets it back to false.
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.swipe(Data)");
			}

			if (Events["Pinch"] != null)
			{
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.pinch(Scale)");
			}

			if (Events["Track"] != null)
			{
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.track(Delta)");
			}

			if (Events["TouchMove"] != null)
			{
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.move(Data)");
			}

			if (Events["Rotate"] != null)
			{
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.rotate(Angle)");
			}

			if (Events["TouchStart"] != null || Events["TouchEnd"] != null || Events["TouchCancel"] != null)
			{
				config.enableTouchEvents = true;
				wiredEvents.Add("touch.start(Data)", "touch.end(Data)", "touch.cancel(Data)");
			}

			if (Events["Appear"] != null ||  Events["Disappear"] != null)
				wiredEvents.Add("appear", "disappear");
		}
		#endregion

		/// <summary>
		/// The left and right alignments map by their side. Top and middle centre give "top",
		/// bottom centre gives "bottom", and any other value falls back to "left".
		/// </summary>
		protected internal string GetIconAlign(ContentAlignment alignment)
		{
			switch (alignment)
			{
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					return "right";
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					return "left";
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
					return "top";
				case ContentAlignment.BottomCenter:
					return "bottom";
				default:
					return "left";
			}
		}
	}
}
