using System;
using System.Drawing;
using System.ComponentModel;
using System.Web;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Defines the base class for controls for layout, user input, control containment, and painting.
	/// </summary>
	public partial class Control : Wisej.Base.ControlBase, IWisejControl
	{
		/// <summary>
		/// State bit that is set while the Paint event has one or more subscribers. The Paint
		/// accessors keep it in step with the handler list.
		/// </summary>
		const long STATE_HANDLEPAINT = 0x20000000L;

		#region Events

		#endregion

		#region Touch Events

		#endregion

		#region Gestures Events

		#endregion

		#region Other Events

		#endregion

		#region Mouse Events

		#endregion

		#region Key Events

		#endregion

		#region Drag And Drop Event Handling

		/// <summary>
		/// Occurs during the dragging of an element from the client machine to the server. 
		/// QueryContinueDrag is raised by the control where the source drag-and-drop operation originated.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatDragDrop")]
		[SRDescription("ControlOnQueryContinueDragDescr")]
		public event QueryContinueDragEventHandler QueryContinueDrag
		{
			add { this.AddHandler("QueryContinueDrag", value); }
			remove { this.RemoveHandler("QueryContinueDrag", value); }
		}

		#endregion

		#region Paint Event Handling

		/// <summary>
		/// Occurs when the control is redrawn.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("ControlOnPaintDescr")]
		public event PaintEventHandler Paint
		{
			// Subscribing also sets STATE_HANDLEPAINT, so the flag stays set for as long as at
			// least one Paint handler is attached.
			add
			{
				this.AddHandler("Paint", value);
				this.SetState(STATE_HANDLEPAINT, true);
			}
			remove
			{
				// The flag is cleared only when the last handler is gone. Removing one of several
				// handlers leaves it set, and removing a handler that was never added leaves the
				// flag unchanged while others remain.
				this.RemoveHandler("Paint", value);
				if (Events["Paint"] == null)
					SetState(STATE_HANDLEPAINT, false);
			}
		}

		#endregion

		#region Container Events

		/// <summary>
		/// Occurs when a new control is added to the control's collection.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlOnControlAddedDescr")]
		public event ControlEventHandler ControlAdded
		{
			add { this.AddHandler("ControlAdded", value); }
			remove { this.RemoveHandler("ControlAdded", value); }
		}

		/// <summary>
		/// Occurs when a control is removed from the control's collection.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlOnControlRemovedDescr")]
		public event ControlEventHandler ControlRemoved
		{
			add { this.AddHandler("ControlRemoved", value); }
			remove { this.RemoveHandler("ControlRemoved", value); }
		}

		#endregion

		#region Layout Events

		/// <summary>
		/// Occurs when a control should reposition its child controls.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("ControlOnLayoutDescr")]
		public event LayoutEventHandler Layout
		{
			add { this.AddHandler("Layout", value); }
			remove { this.RemoveHandler("Layout", value); }
		}

		#endregion

		#region Event Processing

		/// <summary>
		/// Occurs when the user requests help for a control.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlOnHelpDescr")]
		public event HelpEventHandler HelpRequested
		{
			add { this.AddHandler("HelpRequested", value); }
			remove { this.RemoveHandler("HelpRequested", value); }
		}

		/// <summary>
		/// Raises the <see cref="HelpRequested"/> event.
		/// </summary>
		/// <param name="e"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnHelpRequested(HelpEventArgs e)
		{
			// A subscriber on this control always ends the bubbling, because Handled is forced to
			// true after the handlers run, even if a handler set it back to false.
			var helpevent = (HelpEventHandler)this.Events["HelpRequested"];
			if (helpevent != null)
			{
				helpevent(this, e);
				e.Handled = true;
			}

			// With no local subscriber, the request walks up the parent chain until a control with
			// a handler is found or the top is reached. An argument that already arrives with
			// Handled set stops here.
			if (!e.Handled && this.Parent != null)
				this.Parent.OnHelpRequested(e);
		}

		#region Painting

		/// <summary>
		/// Raises the <see cref="CursorChanged"/> event.
		/// </summary>
		/// <param name="e">
		///  An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected override void OnCursorChanged(EventArgs e)
		{
			((EventHandler)this.Events["CursorChanged"])?.Invoke(this, e);

			// Only children are notified. Each child re-raises CursorChanged only when it has no
			// cursor of its own, so the change cascades down the tree and stops at any subtree
			// that sets its own cursor.
			if (this.HasChildren)
			{
				// Declared outside the loop so the try block can assign it and the call after the
				// catch can use it. The break guarantees it is assigned before use.
				Control _control = null;

				// Multiple threads can access this method so we use a safe read instead
				// of locking.
				var controls = this.Controls;
				// Count is read again on every pass, so the loop follows a collection that grows
				// or shrinks while it runs. It never iterates over a snapshot.
				for (var i = 0; i < controls.Count; i++)
				{
					// A failed indexed read means the collection changed under the loop.
					// Propagation then stops for the remaining children rather than throwing.
					// Children already notified keep the change, and later ones miss it.
					try
					{
						_control = controls[i];
					}
					catch
                    {
						// guard against collection is being updated by an another 
						// thread, IndexOutOfRange exception or ArgumentOutOfRange.
						break;
					}

					// The call is recursive through OnCursorChanged, so the cost grows with the
					// number of descendants that inherit the cursor.
					_control.OnParentCursorChanged(e);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ParentCursorChanged"/> 
		/// </summary>
		/// <param name="e"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentCursorChanged(EventArgs e)
		{
			// A control with its own cursor ignores the parent's change. Neither its CursorChanged
			// nor its children are touched, because they inherit from this control and not from
			// the parent.
			if (_cursor == null)
				OnCursorChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="Paint"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="PaintEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnPaint(PaintEventArgs e)
		{
			// The handler is copied to a local before the null check. A handler removed between
			// the check and the call therefore cannot cause a null invocation.
			var handler = ((PaintEventHandler)Events[nameof(Paint)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Mouse Events

		/// <summary>
		/// Raises the <see cref="MouseClick"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseClick(MouseEventArgs e)
		{
			// All the On methods below follow the same pattern: fetch by key, cast, and invoke
			// only when non-null. The cast throws if a handler of a different delegate type was
			// stored under the same key.
			var handler = ((MouseEventHandler)Events[nameof(MouseClick)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseDoubleClick"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseDoubleClick(MouseEventArgs e)
		{
			var handler = ((MouseEventHandler)Events[nameof(MouseDoubleClick)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseDown"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseDown(MouseEventArgs e)
		{
			var handler = ((MouseEventHandler)Events[nameof(MouseDown)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseEnter"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseEnter(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(MouseEnter)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseHover"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseHover(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(MouseHover)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseLeave"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseLeave(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(MouseLeave)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseMove"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseMove(MouseEventArgs e)
		{
			var handler = ((MouseEventHandler)Events[nameof(MouseMove)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseUp"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseUp(MouseEventArgs e)
		{
			var handler = ((MouseEventHandler)Events[nameof(MouseUp)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseWheel"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseWheel(MouseEventArgs e)
		{
			var handler = ((MouseEventHandler)Events[nameof(MouseWheel)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MouseCaptureChanged"/> event.
		/// </summary>
		/// <param name="e">
		///  An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMouseCaptureChanged(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(MouseCaptureChanged)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Mouse State Events

		/// <summary>
		/// Raises the touch <see cref="Appear"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnAppear(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(Appear)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="Disappear"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnDisappear(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(Disappear)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Touch Events

		/// <summary>
		/// Raises the touch <see cref="Tap"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnTap(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(Tap)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="LongTap"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnLongTap(EventArgs e)
		{
			// This lookup uses a literal key instead of nameof, so renaming the LongTap event
			// would not update it. It must match the key used in the LongTap accessors.
			var handler = ((EventHandler)Events["LongTap"]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="TouchStart"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="TouchEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnTouchStart(TouchEventArgs e)
		{
			var handler = (TouchEventHandler)Events[nameof(TouchStart)];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="TouchEnd"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="TouchEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnTouchEnd(TouchEventArgs e)
		{
			var handler = (TouchEventHandler)Events[nameof(TouchEnd)];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="TouchCancel"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="TouchEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnTouchCancel(TouchEventArgs e)
		{
			var handler = (TouchEventHandler)Events[nameof(TouchCancel)];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the touch <see cref="TouchMove"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="TouchEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnTouchMove(TouchEventArgs e)
		{
			var handler = (TouchEventHandler)Events[nameof(TouchMove)];
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Gestures Events

		/// <summary>
		/// Raises the <see cref="Track"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="TrackEventArgs"/> that indicates the location, direction and state of the gesture.
		/// </param>
		protected virtual void OnTrack(TrackEventArgs e)
		{
			var handler = ((TrackEventHandler)Events[nameof(Track)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Rotate"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="RotateEventArgs"/> that contains the location, angle and state of the gesture.
		/// </param>
		protected virtual void OnRotate(RotateEventArgs e)
		{
			var handler = ((RotateEventHandler)Events[nameof(Rotate)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Swipe"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="SwipeEventArgs"/> that contains the location, angle and state of the gesture.
		/// </param>
		protected virtual void OnSwipe(SwipeEventArgs e)
		{
			var handler = ((SwipeEventHandler)Events[nameof(Swipe)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Pinch"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="PinchEventArgs"/> that contains the location, angle and state of the gesture.
		/// </param>
		protected virtual void OnPinch(PinchEventArgs e)
		{
			var handler = ((PinchEventHandler)Events[nameof(Pinch)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Drag And Drop

		/// <summary>
		/// Raises the <see cref="DragDrop"/> event.
		/// </summary>
		/// <param name="e">
		///  A <see cref="DragEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragDrop(DragEventArgs e)
		{
			var handler = ((DragEventHandler)Events[nameof(DragDrop)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragEnter"/> event.
		/// </summary>
		/// <param name="e">
		///  A <see cref="DragEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragEnter(DragEventArgs e)
		{
			var handler = ((DragEventHandler)Events[nameof(DragEnter)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragLeave"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragLeave(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(DragLeave)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragStart"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragStart(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(DragStart)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragEnd"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragEnd(EventArgs e)
		{
			var handler = ((EventHandler)Events[nameof(DragEnd)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragOver"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="DragEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDragOver(DragEventArgs e)
		{
			var handler = ((DragEventHandler)Events[nameof(DragOver)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="QueryContinueDrag"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="QueryContinueDragEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			var handler = ((QueryContinueDragEventHandler)Events[nameof(QueryContinueDrag)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Key Events

		/// <summary>
		/// Raises the <see cref="PreviewKeyDown"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="PreviewKeyDownEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			// PreviewKeyDown is raised here with no link to KeyDown. The order between the two
			// depends on the caller.
			var handler = ((PreviewKeyDownEventHandler)Events[nameof(PreviewKeyDown)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="KeyDown"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="KeyEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			var handler = ((KeyEventHandler)Events[nameof(KeyDown)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="KeyPress"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="KeyPressEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			var handler = ((KeyPressEventHandler)Events[nameof(KeyPress)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="KeyUp"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="KeyEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			var handler = ((KeyEventHandler)Events[nameof(KeyUp)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Container Events

		/// <summary>
		/// Raises the <see cref="ControlAdded"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="ControlEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnControlAdded(ControlEventArgs e)
		{
			// Raised only for subscribers of this control. Nothing here notifies the added control
			// or the parent.
			var handler = ((ControlEventHandler)Events[nameof(ControlAdded)]);
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ControlRemoved"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="ControlEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnControlRemoved(ControlEventArgs e)
		{
			var handler = ((ControlEventHandler)Events[nameof(ControlRemoved)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Layout

		/// <summary>
		/// Do not use. Prevents the framework from flagging the control to be anchored to AnchorStyles.Top | AnchorStyles.Left when docking.
		/// </summary>
		/// <param name="e">
		/// A <see cref="System.Windows.Forms.LayoutEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void RaiseOnLayout(System.Windows.Forms.LayoutEventArgs e)
		{
			// Translates the Windows Forms layout arguments into this library's LayoutEventArgs,
			// carrying over only the affected component and property. Subscribers to Layout
			// therefore always receive the library's own argument type.
			this.OnLayout(new LayoutEventArgs(e.AffectedComponent, e.AffectedProperty));
		}

		/// <summary>
		/// Raises the <see cref="Layout"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="LayoutEventArgs"/> that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLayout(LayoutEventArgs e)
		{
			// Layout subscribers receive the converted arguments when the call comes through
			// RaiseOnLayout.
			var handler = ((LayoutEventHandler)Events[nameof(Layout)]);
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#endregion

		/// <summary>
		/// Returns the assembly that holds the license for this control.
		/// </summary>
		internal override System.Reflection.Assembly LicenseAssembly
		{
			// typeof(Control) rather than GetType() keeps the license lookup on the assembly that
			// declares this class, even for subclasses defined in other assemblies.
			get { return typeof(Control).Assembly; }
		}

		#region Static Properties

		/// <summary>
		/// Gets the current state of the mouse buttons.
		/// </summary>
		public static MouseButtons MouseButtons
		{
			get
			{
				// Application.Current is null when no session context is present, for example on a
				// thread that is not serving a request. The getter then returns a neutral value
				// instead of throwing.
				var app = Application.TheApp;
				if (app == null)
					return MouseButtons.None;
				return app.MouseButtons;
			}
		}

		/// <summary>
		/// Gets the position (in screen coordinates) of the mouse pointer.
		/// </summary>
		public static System.Drawing.Point MousePosition
		{
			get
			{
				// Outside a session the pointer position falls back to Point.Empty, that is (0,
				// 0). This cannot be told apart from a real pointer at the origin.
				var app = Application.TheApp;
				if (app == null)
					return System.Drawing.Point.Empty;
				return app.MousePosition;
			}
		}

		/// <summary>
		/// Gets which modifier keys (CTRL, SHIFT, and/or ALT) are in a pressed state.
		/// </summary>
		public static Keys ModifierKeys
		{
			get
			{
				// Without a current application no modifiers are reported. Checks such as
				// (ModifierKeys & Keys.Control) != 0 are then false.
				var app = Application.TheApp;
				if (app == null)
					return Keys.None;
				return app.ModifierKeys;
			}
		}

		/// <summary>
		/// Gets the WheelDelta of the MouseWheel event args.
		/// </summary>
		public static int WheelDelta 
		{
			get
			{
				// Zero is returned outside a session, which reads the same as a wheel that did not
				// move.
				var app = Application.TheApp;
				if (app == null)
					return 0;
				// The value comes from the session's application, so each session sees its own
				// last wheel delta and never another session's.
				return app.WheelDelta;
			}
		}

		#endregion

	}
}
