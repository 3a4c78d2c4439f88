using System;
using System.ComponentModel;

using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Defines a rectangular object that can be displayed and positioned within the application.
	/// This base class for controls provides basic keyboard and mouse handling, drag and drop, and font handling.
	/// </summary>
	public partial class Control : 
		ControlBase,
		IWisejControl,
		IBindableComponent,
		IHasResponsiveProfiles
	{
		#region Event Processors
		
		/// <summary>
		/// Process all the events sent by the client widget.
		/// </summary>
		private void ProcessOnWidgetWebEvent(WisejEventArgs args)
		{
			// convert the event args to a widget event.
			var dynamicArgs = args.Parameters;
			// The browser sends the event type and its payload under Parameters.Event.
			var eventArgs = dynamicArgs.Event;

			var eventType = (string)eventArgs.type;
			var data = eventArgs.data;
			
			this.OnWidgetEvent(new WidgetEventArgs(eventType, data));
		}

		/// <summary>
		/// Raises the handlers of the WidgetEvent event (declared by <see cref="Widget"/>) for an
		/// event fired by the client widget.
		/// </summary>
		protected virtual void OnWidgetEvent(WidgetEventArgs e)
		{
			(Events["WidgetEvent"] as WidgetEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Touch events are dropped while the control is disabled, and also when the browser
		/// reports a different original target, so a parent never handles a touch meant for a
		/// child.
		/// </summary>
		private void ProcessTouchWebEvents(WisejEventArgs e)
		{
			if (!this.Enabled)
				return;

			// ignore all the touch events if the target is not this widget.
			if (e.OriginalTarget != null && !ReferenceEquals(e.OriginalTarget, this))
				return;

			switch (e.Type)
			{
				case "touch.start":
					this.OnTouchStart(new TouchEventArgs(e));
					break;
				case "touch.end":
					this.OnTouchEnd(new TouchEventArgs(e));
					break;
				case "touch.cancel":
					this.OnTouchCancel(new TouchEventArgs(e));
					break;
				case "touch.move":
					this.OnTouchMove(new TouchEventArgs(e));
					break;
				case "touch.swipe":
					this.OnSwipe(new SwipeEventArgs(e));
					break;
				case "touch.pinch":
					this.OnPinch(new PinchEventArgs(e));
					break;
				case "touch.rotate":
					this.OnRotate(new RotateEventArgs(e));
					break;
				case "touch.track":
					this.OnTrack(new TrackEventArgs(e));
					break;
			}
		}

		internal bool ProcessKeyboardEvents(WisejEventArgs e)
		{
			var keyData = e.Keyboard.KeyData;
			var charCode = (char)e.Keyboard.KeyValue;

			switch (e.Type)
			{
				case "keyup":
					var up = new KeyEventArgs(keyData);
					this.OnKeyUp(up);
					return up.Handled;

				case "keydown":

					var preview = new PreviewKeyDownEventArgs(keyData);
					this.OnPreviewKeyDown(preview);

					// Keydown is offered first to ProcessCmdKey. Only when that returns false, and
					// neither IsInputKey nor the preview marks the key as input, does
					// ProcessDialogKey get a turn.
					if (ProcessCmdKey(keyData))
						return true;
					else
					{
						if (!IsInputKey(keyData) && !preview.IsInputKey)
						{
							if (ProcessDialogKey(keyData))
								return true;
						}
					}
					break;

				case "keypress":
					var press = new KeyPressEventArgs(charCode);
					this.OnKeyPress(press);
					return press.Handled;

				default:
					return false;
			}

			// Only keydown reaches this point. Alt plus an input character is offered as a dialog
			// char, such as a mnemonic, before KeyDown fires, and a true result from
			// ProcessDialogChar stops the event there.
			if (((keyData & Keys.Alt) == Keys.Alt) && (IsInputChar((char)keyData)))
			{
				if (ProcessDialogChar(charCode))
					return true;
			}

			var down = new KeyEventArgs(keyData);
			this.OnKeyDown(down);

			return down.Handled;
		}

		/// <summary>
		/// These four methods walk up the Parent chain. With no parent, or when no ancestor handles
		/// the key, the result is false.
		/// </summary>
		protected virtual bool ProcessKeyPreview(WisejEventArgs e)
		{
			return Parent?.ProcessKeyPreview(e) == true;
		}

		protected virtual bool ProcessCmdKey(Keys keyData)
		{
			return Parent?.ProcessCmdKey(keyData) == true;
		}

		protected virtual bool ProcessDialogChar(char charCode)
		{
			return Parent?.ProcessDialogChar(charCode) == true;
		}

		protected virtual bool ProcessDialogKey(Keys keyData)
		{
			return Parent?.ProcessDialogKey(keyData) == true;
		}

		protected virtual void OnWebUpdate(dynamic state)
		{
			var x = state.x;
			var y = state.y;
			var width = state.width;
			var height = state.height;
			var bounds = this.Bounds;

			// Only the coordinates the browser actually sent are changed. The rest keep their
			// current bounds, and Bounds is assigned only when the rectangle really differs.
			if (x != null || y != null || width != null || height != null)
			{
				var r = bounds;
				if (x != null)
					r.X = Convert.ToInt32(x);
				if (y != null)
					r.Y = Convert.ToInt32(y);
				if (width != null)
					r.Width = Convert.ToInt32(width);
				if (height != null)
					r.Height = Convert.ToInt32(height);

				if (r != bounds)
					this.Bounds = r;
			}

			// A null text means the browser sent no text change. Text is applied only while
			// CanUpdate is true.
			string text = TextUtils.ConvertToText(this, state.text, 0);
			if (text != null && this.CanUpdate)
				this.Text = text;
		}

		#endregion
	}

}
