using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using System.Drawing;

using Wisej.Base;
using Wisej.Design;
using Wisej.Core;

#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591

namespace Wisej.Web
{
	public partial class Control : Wisej.Base.ControlBase, IWisejControl, ISynchronizeInvoke
	{
		#region Event Processing

		private void ProcessNativeDragDropWebEvents(WisejEventArgs args)
		{
			// dd is null when no server-side drag operation is active; each branch checks it
			// before reading or writing it.
			DragDrop dd = Application.DragDrop;

			switch (args.Type)
			{
				case "nativedragend":
					if (dd != null)
						dd.EndDragDrop();

					this.OnDragEnd(EventArgs.Empty);
					break;

				case "nativedragstart":
					this.OnDragStart(EventArgs.Empty);
					break;

				case "nativedragleave":
					if (dd == null)
						break;

					var dleave = new DragEventArgs(dd.AllowedEffects, dd.DropEffect, dd.Data, args.Pointer.Location);
					this.OnDragLeave(dleave);
					dd.DropEffect = dleave.Effect;
					break;

				case "nativedrag":
					var dq = new QueryContinueDragEventArgs(args);
					this.OnQueryContinueDrag(dq);
					if (dd != null)
						dd.DragAction = dq.Action;
					break;

				default:
					if (dd == null)
						return;

					var data = args.Parameters?.Data;
					var dragDropData = dd.Data;
					// With no server-side drag data, the file types reported by the browser become
					// a FileDrop data object.
					if (dragDropData == null && data?.fileTypes != null)
					{
						dragDropData = new DataObject(DataFormats.FileDrop, (string[])data.fileTypes);
					}

					// get the drop point and convert it into window coordinates.
					var dropPoint = MousePosition;
					if (data != null)
					{
						dropPoint = new Point(data.x ?? 0, data.y ?? 0);
						// The reported drop point also becomes the application's mouse position,
						// so later reads of MousePosition agree with it.
						Application.TheApp.MousePosition = dropPoint;
					}

					// setup the event
					var de = new DragEventArgs(dd.AllowedEffects, dd.DropEffect, dragDropData, dropPoint);

					// find the drop target control.
					IWisejComponent dropTarget = data?.dropTarget;
					switch (args.Type)
					{
						case "nativedrop":
							// A drop reports the target recorded by the last enter or over event,
							// not the one sent with the drop.
							de.DropTarget = dd.OriginalTarget;
							this.OnDragDrop(de);
							break;

						case "nativedragenter":
							de.DropTarget = dropTarget;
							this.OnDragEnter(de);
							// Enter and over store the handler's effect, target and allowed file
							// types on the shared DragDrop, so the following drop or leave starts
							// from them.
							dd.DropTarget = this;
							dd.DropEffect = de.Effect;
							dd.OriginalTarget = de.DropTarget;
							dd.AllowedFileTypes = de.AllowedFileTypes;
							break;

						case "nativedragover":
							de.DropTarget = dropTarget;
							this.OnDragOver(de);
							dd.DropTarget = this;
							dd.DropEffect = de.Effect;
							dd.OriginalTarget = de.DropTarget;
							dd.AllowedFileTypes = de.AllowedFileTypes;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Routes browser mouse and touch events to this control's events. Tap, longtap, dbltap,
		/// click, dblclick, mouseover and mouseout are handled before any MouseEventArgs is built;
		/// the remaining types share one instance.
		/// </summary>
		internal void ProcessMouseWebEvents(WisejEventArgs e)
		{
			// when the parent is disabled the original target is still null,
			// but the control receives the events anyways. Pass it up.
			if (!Enabled)
			{
				// The disabled control forwards the event up the parent chain, so the nearest
				// enabled ancestor handles it; with no parent the event is dropped.
				Parent?.ProcessMouseWebEvents(e);
				return;
			}

			// ignore the event when the original target is another enabled, non-anonymous control.
			if (e.OriginalTarget != null && (Object)e.OriginalTarget != this)
			{
				// A disabled or anonymous original target does not stop the event, so this control
				// handles it in that target's place.
				if (e.OriginalTarget is Control originalTarget &&
					originalTarget.Enabled &&
					!originalTarget.Anonymous)
					return;
			}

			switch (e.Type)
			{
				case "tap":
					OnTap(EventArgs.Empty);
					OnClick(EventArgs.Empty);
					return;

				case "longtap":
					OnLongTap(EventArgs.Empty);
					break;

				case "dbltap":
					OnDoubleClick(EventArgs.Empty);
					return;

				case "click":
					OnMouseClick(new MouseEventArgs(this, e, 1));
					return;

				// MouseDoubleClick event should be generated only
				// when the client actually sends this event type.
				case "dblclick":
					OnMouseDoubleClick(new MouseEventArgs(this, e, 2));
					return;

				case "mouseout":
					OnMouseLeave(EventArgs.Empty);
					return;

				case "mouseover":
					// send both when entering the control.
					OnMouseEnter(EventArgs.Empty);
					OnMouseHover(EventArgs.Empty);
					return;
			}

			var me = new MouseEventArgs(this, e, 1);
			switch (e.Type)
			{
				case "mouseup":
					try
					{
						// Only non-left buttons raise MouseClick here; a left click arrives as its
						// own "click" event, which would otherwise raise it twice.
						if (me.Button != Wisej.Web.MouseButtons.Left)
						{
							OnMouseClick(me);
						}

						OnMouseUp(me);
					}
					finally
					{
						// reset the flags.
						state[0x80000000000] = false; // MouseDown
						// Cleared in the finally block so a throwing handler cannot leave the
						// control marked as pressed.
						state[0x04000000] = false;
					}
					break;

				case "mousedown":
					state[0x80000000000] = true; // MouseDown
					OnMouseDown(me);
					break;

				case "mousemove":
					OnMouseMove(me);
					break;

				case "mousewheel":
					OnMouseWheel(me);
					break;
			}
		}

		private void ProcessKeyboardWebEvents(WisejEventArgs e)
		{
			// when the parent is disabled the original target is still null,
			// but the control receives the events anyways. Ignore them.
			if (!Enabled)
				return;

			// ignore the event when the original target is another control.
			// keyboard events always start from the original control.
			if (e.OriginalTarget != null && (Object)e.OriginalTarget != this)
				return;

			switch (e.Type)
			{
				case "keyup":
				case "keydown":
				case "keypress":
					// pre-process the key events and decide whether to pass them down to the handlers.
					if (!ProcessKeyPreview(e))
					{
						this.ProcessKeyboardEvents(e);
					}
					break;
			}
		}

		/// <summary>
		/// A help request is raised as F1 KeyDown and KeyUp first; HelpRequested follows only when
		/// no key handler set Handled.
		/// </summary>
		private void ProcessHelpRequestedWebEvent(WisejEventArgs e)
		{
			// map Wisej HelpRequested to Windows F1

			// raise the Key event.
			var ke = new KeyEventArgs(Keys.F1);
			OnKeyDown(ke);
			OnKeyUp(ke);

			// generate Help events.
			if (!ke.Handled)
			{
				var ha = new HelpEventArgs(this);
				OnHelpRequested(ha);
			}
		}

		private void ProcessResizeWebEvent(WisejEventArgs e)
		{
			var resizeEvent = e.Parameters.Size;
			if (resizeEvent != null)
			{
				// Convert.ToInt32 rounds fractional sizes to the nearest integer, with halves
				// going to even; a missing size leaves the control unchanged.
				this.Size = new Size(Convert.ToInt32(resizeEvent.width), Convert.ToInt32(resizeEvent.height));
			}
		}

		#endregion
	}
}
