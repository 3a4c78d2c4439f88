/*
 * Builds parts of a control's client configuration: which browser events the widget reports back,
 * how alignment and anchor flags map to client strings, and which stored client-side settings are
 * sent. WireWebEvents appends event names to config.wiredEvents, adding each group only when a
 * matching handler or behavior flag (drag, drop, move, resize, embedding) is set.
 * RenderWidgetProperties copies stored class, style, states, listeners and, for new controls, the
 * init script into an options object, attached as config.clientConfig only when non-empty.
 */
#region Imports

using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;
using static Wisej.Web.JavaScript;
using IPEndPoint = System.Net.IPEndPoint;

#endregion

namespace Wisej.Web
{
	public partial class Control : ControlBase, IWisejControl, IBindableComponent, IWisejSerializable
	{
		/// <summary>
		/// Translates an AnchorStyle into a resizable edge string.
		/// </summary>
		private string[] TranslateResizableEdges(AnchorStyles value)
		{
			// Each flag is tested on its own, so combined values give several edges in a fixed
			// top, left, right, bottom order, e.g. Top|Right yields ["top","right"]; None yields
			// an empty array.
			var list = new List<string>();
			if (value != AnchorStyles.None)
			{
				if (value.HasFlag(AnchorStyles.Top))
				{
					list.Add("top");
				}

				if (value.HasFlag(AnchorStyles.Left))
				{
					list.Add("left");
				}

				if (value.HasFlag(AnchorStyles.Right))
				{
					list.Add("right");
				}

				if (value.HasFlag(AnchorStyles.Bottom))
				{
					list.Add("bottom");
				}
			}

			return list.ToArray();
		}

		internal void WireWebEvents(dynamic config)
		{
			// The events are added to the collection already held by config, so config.wiredEvents
			// must be set before this call.
			WiredEvents ae = config.wiredEvents;

			// default events.
			ae.Add("click", "tap", "longtap", "dblclick", "dbltap", "mousedown", "mouseup", "focusin", "focusout",
				"widgetEvent(Event)");

			// A handler for any one of these four events wires all three client mouse events.
			if (Events["MouseEnter"] != null || Events["MouseLeave"] != null || Events["MouseHover"] != null || Events["MouseMove"] != null)
			{
				ae.Add("mousemove", "mouseover", "mouseout");
			}

			if (Events["MouseWheel"] != null)
			{
				ae.Add("mousewheel");
			}

			if (Events["KeyDown"] != null || Events["KeyUp"] != null || Events["KeyPress"] != null)
			{
				ae.Add("keydown", "keyup", "keypress");
			}

			if (AllowDrag)
			{
				ae.Add("drag", "nativedrag", "dragstart", "nativedragstart", "dragend", "nativedragend");
			}

			if (AllowDrop)
			{
				ae.Add(
					"drop", "nativedrop",
					"dragenter", "nativedragenter(Data)",
					"dragover", "nativedragover(Data)",
					"dragleave", "nativedragleave");
			}

			// Embedded controls wire resize even when no edge is resizable.
			if (ResizableEdges != AnchorStyles.None || IsEmbedded)
			{
				ae.Add("resize(Size)");
			}

			if (Events["Swipe"] != null)
			{
				// Each touch gesture sets enableTouchEvents in addition to wiring its own event.
				config.enableTouchEvents = true;
				ae.Add("touch.swipe(Data)");
			}

			if (Events["Pinch"] != null)
			{
				config.enableTouchEvents = true;
				ae.Add("touch.pinch(Scale)");
			}

			if (Events["Track"] != null)
			{
				config.enableTouchEvents = true;
				ae.Add("touch.track(Delta)");
			}

			if (Events["TouchMove"] != null)
			{
				config.enableTouchEvents = true;
				ae.Add("touch.move(Data)");
			}

			if (Events["Rotate"] != null)
			{
				config.enableTouchEvents = true;
				ae.Add("touch.rotate(Angle)");
			}

			if (Events["TouchStart"] != null || Events["TouchEnd"] != null || Events["TouchCancel"] != null)
			{
				config.enableTouchEvents = true;
				ae.Add("touch.start(Data)", "touch.end(Data)", "touch.cancel(Data)");
			}

			if (Events["Appear"] != null || Events["Disappear"] != null)
			{
				ae.Add("appear", "disappear");
			}

			if (Movable)
			{
				ae.Add("startmove", "endmove");
			}

			// Unlike resize(Size) above, start and end resize depend only on resizable edges, not
			// on embedding.
			if (ResizableEdges != AnchorStyles.None)
			{
				ae.Add("startresize", "endresize");
			}

		}
		/// <summary>
		/// Casts the horizontal alignment to a "left|right|top|bottom".
		/// </summary>
		protected internal string GetIconAlign(ContentAlignment alignment)
		{
			// The horizontal column decides left or right; in the center column TopCenter and
			// MiddleCenter give "top" and BottomCenter gives "bottom". Unlisted values fall back
			// to "left".
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					return "left";
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					return "right";
				case ContentAlignment.TopCenter:
					return "top";
				case ContentAlignment.BottomCenter:
					return "bottom";
				case ContentAlignment.MiddleCenter:
					return "top";
			}
			return "left";
		}

		private void RenderWidgetProperties(dynamic config)
		{
			var properties = ((IHasPropertyStore)this).Properties;
			// With no store or an empty one, nothing is rendered and config.clientConfig is left
			// untouched.
			if (properties == null || properties.IsEmpty)
				return;

			var options = new DynamicObject(5);
			properties.Render<string>(options, "class", _cssClassKey);
			properties.Render<string>(options, "style", _cssStyleKey);
			// The converter lambdas give a new array for states and listeners rather than the
			// stored instance.
			properties.Render<string[]>(options, "states", _statesKey, null, (v) => v.Clone());
			properties.Render<ClientEventCollection>(options, "listeners", _clientEventsKey, null, (c) => c.ToArray());

			// The init script is rendered only while the control is still marked new.
			if ((this as IWisejControl).IsNew)
				properties.Render<string>(options, "init", _initScriptKey);

			// The options object is attached only when at least one option was rendered.
			if (options.IsEmpty == false)
				config.clientConfig = options;
		}
	}
}
