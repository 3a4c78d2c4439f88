namespace Wisej.Web
{
    using System;
    using System.Linq;
    using Wisej.Base;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Data;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using Wisej.Core;

    ///////////////////////////////////////////////////////////////////////////////
    ///
    /// Class:		Control
    /// <summary>
    ///   <para>Defines the base class for all controls.</para></summary>
    public partial class Control : ControlBase, IWisejControl
    {
        #region methods

        /// <summary>
        /// Activates the next control.
        /// </summary>
        /// <param name="control">
        /// The <see cref="Control"/> at which to start the search.
        /// </param>
        /// <param name="forward">
        /// <b>true</b> to move forward in the tab order; <b>false</b> to move backward in the tab order.
        /// </param>
        /// <param name="tabStopOnly">
        /// <b>true</b> to skip the controls that have the <see cref="TabStop"/> property set to <b>false</b>; otherwise, <b>false</b>.
        /// </param>
        /// <param name="nested">
        /// <b>true</b> to include nested (children of child controls) controls; otherwise, <b>false</b>.
        /// </param>
        /// <param name="wrap">
        /// <b>true</b> to continue searching from the first control after failing to find
        /// another control; otherwise, <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if a control is selected; otherwise, <b>false</b>.
        /// </returns>
        public bool SelectNextControl(Control control, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            // A null start, a control outside this container, or (when nested is false) a
            // grandchild is dropped here, so the search begins from the first or last control in
            // the tab order.
            if (!Contains(control) ||
                (!nested && control.Parent != this))
            {
                // invalid selection, start from scratch
                control = null;
            }

            // Allows a single pass through the end of the tab order. A second null from
            // GetNextControl means the whole order was scanned without finding a selectable
            // control.
            var wrapped = false;
            // The starting control. The loop stops on coming back to it, so the start is never
            // reselected and the loop cannot run forever.
            var ctl = control;
            do
            {
                // Each step moves one position from the previous result in the direction given by
                // forward. A null result means the end of the order was reached.
                control = GetNextControl(control, forward);
                if (control != null)
                {
                    // A candidate must be selectable, must have TabStop set when tabStopOnly is
                    // true, and must be a direct child when nested is false.
                    if (control.CanSelect &&
                        (!tabStopOnly || control.TabStop) &&
                        (nested || control.Parent == this))
                    {
                        // The direction is passed on so a container that receives focus can pick
                        // its first or last child.
                        control.Select(true, forward);
                        return true;
                    }
                }
                else
                {
                    // should we wrap?
                    if (!wrap)
                        break;

                    // make sure we wrap only once.
                    if (wrapped)
                        return false;

                    // The next iteration calls GetNextControl with null, which restarts the scan
                    // from the opposite end. When the search started from null, the loop condition
                    // ends it here instead.
                    wrapped = true;
                }
            }
            while (control != ctl);

            // Reached when wrap is false and the end of the order was hit, or when the scan came
            // back to the start without finding a candidate.
            return false;
        }

        /// <summary>
        /// Determines whether the specified control is a child of the current control.
        /// </summary>
        /// <param name="control">
        /// The <see cref="Control"/> to evaluate.
        /// </param>
        /// <returns>
        /// <b>true</b> if the specified control is a child of the current control; otherwise, <b>false</b>.
        /// </returns>
        public bool Contains(Control control)
        {
            // The check starts from the parent, so a control never contains itself, and a null
            // control returns false.
            while (control != null)
            {
                // This walks every ancestor, so any descendant at any depth counts, not only
                // direct children.
                control = control.Parent;
                if (control == this)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the parent container of the control.
        /// </summary>
        /// <returns>
        /// The parent container of the control or <b>null</b> if the control is not on a container control.
        /// </returns>
        public new IContainerControl GetContainerControl()
        {
            // The base result is cast, so the base call must return an IContainerControl or null.
            return (IContainerControl)base.GetContainerControl();
        }

        /// <summary>
        /// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
        /// </summary>
        /// <param name="keyData">
        /// One of the <see cref="Keys"/> values.
        /// </param>
        /// <returns>
        /// <b>true</b> if the specified key is a regular input key; otherwise, <b>false</b>.
        /// </returns>
        protected virtual bool IsInputKey(Keys keyData)
        {
            return base.IsInputKey(keyData);
        }

        #region drag & drop

        /// <summary>
        /// Begins a drag-and-drop operation.
        /// </summary>
        /// <param name="data">The <see cref="T:System.Object"></see> to drag.</param>
        /// <param name="allowedEffects">One of the <see cref="T:System.Windows.Forms.DragDropEffects"></see> values.</param>
        /// <returns>
        /// A value from the <see cref="T:System.Windows.Forms.DragDropEffects"></see> enumeration that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Forms.DragDropEffects DoDragDrop(object data, System.Windows.Forms.DragDropEffects allowedEffects)
        {
            // The enum is converted by its numeric value in both directions, so the members of the
            // two enums must keep matching values.
            return (System.Windows.Forms.DragDropEffects)DoDragDrop(data, (DragDropEffects)allowedEffects);
        }

        /// <summary>
        /// Begins a drag-and-drop operation.
        /// </summary>
        /// <param name="data">The <see cref="T:System.Object"></see> to drag.</param>
        /// <param name="allowedEffects">One of the <see cref="DragDropEffects"/> values.</param>
        /// <remarks>
        ///   Call DoDragDrop in response to a MouseDown event
        ///   in which appropriate handling for the MouseDown event has been performed
        ///   (that is, verify that the data exists and that the drag and drop operation
        ///   should begin). Minimal processing is done in the MouseDown event to provide
        ///   a responsive user interface. The data parameter indicates the data to provide
        ///   to the drop target. allowedEffects indicates the allowed drag operations.
        /// </remarks>
        /// <returns>
        /// A value from the <see cref="DragDropEffects"/> enumeration that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            // This check comes before any drag state is created, so a control that does not allow
            // dragging never starts an operation.
            if (!AllowDrag)
                throw new InvalidOperationException(SR.GetString("DragNotAllowedWhenAllowDragIsFalse", this.ToString()));

            // The shared drag state belongs to the application that owns this control. Running in
            // its context makes Application.DragDrop resolve to that application's state.
            ApplicationBase.RunInContext(this, () =>
            {
                var dd = Application.DragDrop;
                // With no drag manager nothing starts, but the method still returns normally.
                if (dd != null)
                    dd.BeginDragDrop(this, data, allowedEffects);
            });

            // The call does not block while the drag runs. It returns the allowed effects right
            // away, and the outcome arrives later through the drag events.
            return allowedEffects;
        }

        /// <summary>
        /// Begins a drag-and-drop operation and displays the specified image beside the cursor.
        /// </summary>
        /// <param name="data">
        /// The <see cref="Object"/> to drag.
        /// </param>
        /// <param name="allowedEffects">
        /// The <see cref="DragDropEffects"/> values.
        /// </param>
        /// <param name="imageSource">
        /// The image filename to be used as the drag image.
        /// </param>
        /// <returns>
        /// A <see cref="DragDropEffects"/> value that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        /// <remarks>
        /// Call DoDragDrop in response to a MouseDown event
        /// in which appropriate handling for the MouseDown event has been performed
        /// (that is, verify that the data exists and that the drag and drop operation
        /// should begin). Minimal processing is done in the MouseDown event to provide
        /// a responsive user interface. The data parameter indicates the data to provide
        /// to the drop target. allowedEffects indicates the allowed drag operations.
        /// The size of the drag image is calculated automatically.
        /// </remarks>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects, string imageSource)
        {
            // Size.Empty asks for the size to be calculated automatically.
            return DoDragDrop(data, allowedEffects, imageSource, Size.Empty);
        }

        /// <summary>
        /// Begins a drag-and-drop operation and displays the specified image beside the cursor.
        /// </summary>
        /// <param name="data">
        /// The <see cref="Object"/> to drag.
        /// </param>
        /// <param name="allowedEffects">
        /// The <see cref="DragDropEffects"/> values.
        /// </param>
        /// <param name="imageSource">
        /// The image filename to be used as the drag image.
        /// </param>
        /// <param name="imageSize">
        /// The <see cref="Size"/> of the drag image.  If the value is <see cref="Size.Empty"/>
        /// the size will be calculated automatically and centered with the mouse pointer.
        /// </param>
        /// <returns>
        /// A <see cref="DragDropEffects"/> value that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        /// <remarks>
        /// Call DoDragDrop in response to a MouseDown event
        /// in which appropriate handling for the MouseDown event has been performed
        /// (that is, verify that the data exists and that the drag and drop operation
        /// should begin). Minimal processing is done in the MouseDown event to provide
        /// a responsive user interface. The data parameter indicates the data to provide
        /// to the drop target. allowedEffects indicates the allowed drag operations.
        /// </remarks>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects, string imageSource, Size imageSize)
        {
            // The same check as the basic overload. It also runs before the image is applied.
            if (!AllowDrag)
                throw new InvalidOperationException(SR.GetString("DragNotAllowedWhenAllowDragIsFalse", ToString()));

            ApplicationBase.RunInContext(this, () =>
            {
                var dd = Application.DragDrop;
                if (dd != null)
                {
                    // The image settings are applied only after the operation has begun, so they
                    // attach to the drag that was just started.
                    dd.BeginDragDrop(this, data, allowedEffects);
                    dd.ImageSource = imageSource;
                    dd.ImageSize = imageSize;
                }
            });

            return allowedEffects;
        }

        /// <summary>
        /// Begins a drag-and-drop operation and displays the specified image beside the cursor.
        /// </summary>
        /// <param name="data">
        /// The <see cref="Object"/> to drag.
        /// </param>
        /// <param name="allowedEffects">
        /// The <see cref="DragDropEffects"/> values.
        /// </param>
        /// <param name="image">
        /// The image to be used as the drag image.
        /// </param>
        /// <returns>
        /// A <see cref="DragDropEffects"/> value that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        /// <remarks>
        /// Call DoDragDrop in response to a MouseDown event
        /// in which appropriate handling for the MouseDown event has been performed
        /// (that is, verify that the data exists and that the drag and drop operation
        /// should begin). Minimal processing is done in the MouseDown event to provide
        /// a responsive user interface. The data parameter indicates the data to provide
        /// to the drop target. allowedEffects indicates the allowed drag operations.
        /// The size of the drag image is calculated automatically.
        /// </remarks>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects, Image image)
        {
            // Size.Empty asks for the size to be calculated automatically.
            return DoDragDrop(data, allowedEffects, image, Size.Empty);
        }

        /// <summary>
        /// Begins a drag-and-drop operation and displays the specified image beside the cursor.
        /// </summary>
        /// <param name="data">
        /// The <see cref="Object"/> to drag.
        /// </param>
        /// <param name="allowedEffects">
        /// The <see cref="DragDropEffects"/> values.
        /// </param>
        /// <param name="image">
        /// The image to be used as the drag image.
        /// </param>
        /// <param name="imageSize">
        /// The size of the drag image. If the value is <see cref="Size.Empty"/>
        /// the size will be calculated automatically and centered with the mouse pointer.
        /// </param>
        /// <returns>
        /// A <see cref="DragDropEffects"/> value that represents the final effect that was performed during the drag-and-drop operation.
        /// </returns>
        /// <remarks>
        /// Call DoDragDrop in response to a MouseDown event
        /// in which appropriate handling for the MouseDown event has been performed
        /// (that is, verify that the data exists and that the drag and drop operation
        /// should begin). Minimal processing is done in the MouseDown event to provide
        /// a responsive user interface. The data parameter indicates the data to provide
        /// to the drop target. allowedEffects indicates the allowed drag operations.
        /// </remarks>
        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects, Image image, Size imageSize)
        {
            // The same check as the basic overload. It also runs before the image is applied.
            if (!AllowDrag)
                throw new InvalidOperationException(SR.GetString("DragNotAllowedWhenAllowDragIsFalse", ToString()));

            ApplicationBase.RunInContext(this, () =>
            {
                var dd = Application.DragDrop;
                if (dd != null)
                {
                    // The image and size are applied only after the operation has begun, so they
                    // attach to the drag that was just started.
                    dd.BeginDragDrop(this, data, allowedEffects);
                    dd.Image = image;
                    dd.ImageSize = imageSize;
                }
            });

            return allowedEffects;
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="String"/> that represents the control.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents the control.
        /// </returns>
        public override string ToString()
        {
            // A sited control includes its site name, for example "button1 [Wisej.Web.Button]".
            // Otherwise only the full type name is returned. The drag error message uses this
            // text.
            var site = Site;
            if (site == null)
                return GetType().FullName;

            return site.Name + " [" + GetType().FullName + "]";
        }

        #endregion

        #region overrides

        /// <summary>
        /// Provides an opportunity for derived classes to manage references to other components.
        /// </summary>
        protected override void OnAddReferences(IList items)
        {
            base.OnAddReferences(items);

            // Registers the context menu as a referenced component, so it is tracked along with
            // this control.
            if (_contextMenu != null)
                items.Add(_contextMenu);
        }

        /// <summary>
        /// Called when a <see cref="E:Wisej.Web.Control.WebEvent">WebEvent</see> is fired.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Wisej.Core.WisejEventArgs"/> with the event parameters.
        /// </param>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            // The browser event type selects the handler. Types not listed here fall through to
            // the base class.
            switch (e.Type)
            {
                case "tap":
                case "dbltap":
                case "click":
                case "dblclick":
                case "longtap":
                case "mouseup":
                case "mouseout":
                case "mousedown":
                case "mousemove":
                case "mouseover":
                case "mousewheel":
                    ProcessMouseWebEvents(e);
                    break;

                case "keyup":
                case "keydown":
                case "keypress":
                    ProcessKeyboardWebEvents(e);
                    break;

                case "drag":
                case "drop":
                case "dragend":
                case "dragover":
                case "dragenter":
                case "dragstart":
                case "dragleave":
                    ProcessDragDropWebEvents(e);
                    break;

                case "nativedrag":
                case "nativedrop":
                case "nativedragend":
                case "nativedragover":
                case "nativedragenter":
                case "nativedragstart":
                case "nativedragleave":
                    ProcessNativeDragDropWebEvents(e);
                    break;

                case "touch.start":
                case "touch.end":
                case "touch.cancel":
                case "touch.move":
                case "touch.swipe":
                case "touch.pinch":
                case "touch.rotate":
                case "touch.track":
                    ProcessTouchWebEvents(e);
                    break;
                case "helpRequested":
                    ProcessHelpRequestedWebEvent(e);
                    break;

                case "appear":
                    OnAppear(EventArgs.Empty);
                    break;

                case "disappear":
                    OnDisappear(EventArgs.Empty);
                    break;

                case "resize":
                    ProcessResizeWebEvent(e);
                    break;

                default:
                    base.OnWebEvent(e);
                    break;
            }
            // Keeps the event from reaching the base class handler.
            return;
        }

        #endregion

        #region event processors

        private void ProcessDragDropWebEvents(WisejEventArgs args)
        {
            // Read once, so the cases below all work on the same drag state.
            var dd = Application.DragDrop;
            switch (args.Type)
            {
                case "dragend":
                    // The drag state is ended before OnDragEnd runs, so handlers see a finished
                    // operation.
                    if (dd != null)
                        dd.EndDragDrop();
                    OnDragEnd(EventArgs.Empty);
                    break;

                case "dragstart":
                    OnDragStart(EventArgs.Empty);
                    break;

                case "dragleave":
                    OnDragLeave(EventArgs.Empty);
                    break;

                case "drag":
                    var q = new QueryContinueDragEventArgs(args);
                    OnQueryContinueDrag(q);
                    // The action chosen by the handler is copied back into the drag state for the
                    // current drag.
                    Application.DragDrop.DragAction = q.Action;
                    break;

                default:
                    if (dd != null)
                    {
                        // setup the base arguments for all the
                        // dd events. we need to set the pointer
                        // position manually.
                        var e = new DragEventArgs(dd.AllowedEffects, dd.DropEffect, dd.Data, args.Pointer.Location);
                        // Defaults to this control. The drop and dragover cases replace it with
                        // the element the browser reported.
                        e.DropTarget = this;

                        switch (args.Type)
                        {
                            case "drop":
                                // The drop target is recorded before OnDragDrop runs, so handlers
                                // can read it from the drag state.
                                dd.DropTarget = this;
                                e.DropTarget = args.OriginalTarget;
                                OnDragDrop(e);
                                break;

                            case "dragenter":
                                // The handler runs first. The effect it sets is then stored in the
                                // drag state, so it carries over to the following drag events.
                                OnDragEnter(e);

                                dd.DropTarget = this;
                                dd.DropEffect = e.Effect;
                                break;

                            case "dragover":
                                e.DropTarget = args.OriginalTarget;
                                OnDragOver(e);

                                // The effect set by the handler is stored again, so each dragover
                                // can change the effect shown to the user.
                                dd.DropTarget = this;
                                dd.DropEffect = e.Effect;
                                break;
                        }
                    }
                    break;
            }
        }

        private void ProcessNativeDragDropWebEvents(WisejEventArgs args)
        {
            // Native drags come from outside the application, such as files from the desktop.
            // Server-side drag data may therefore be missing.
            var dd = Application.DragDrop;

            switch (args.Type)
            {
                case "nativedragend":
                    if (dd != null)
                        dd.EndDragDrop();
                    OnDragEnd(EventArgs.Empty);
                    break;

                case "nativedragstart":
                    OnDragStart(EventArgs.Empty);
                    break;

                case "nativedragleave":
                    OnDragLeave(EventArgs.Empty);
                    break;

                case "nativedrag":
                    var q = new QueryContinueDragEventArgs(args);
                    OnQueryContinueDrag(q);
                    Application.DragDrop.DragAction = q.Action;
                    break;

                default:
                    if (dd != null)
                    {
                        // setup the base arguments for all the
                        // dd events. we need to set the pointer
                        // position manually.
                        var data = args.Parameters != null ? args.Parameters.Data : null;

                        // without server side data, use the file types
                        // reported by the client.
                        var value = dd.Data;
                        // The client reports only the file types, so handlers receive them in
                        // FileDrop format instead of null.
                        if (value == null && data?.fileTypes != null)
                            value = new DataObject(DataFormats.FileDrop, data.fileTypes);

                        // Falls back to the last known mouse position when the client sent no
                        // parameters.
                        var pt = MousePosition;
                        if (data != null)
                        {
                            // Missing coordinates become 0. The point is also stored as the
                            // application's mouse position, so later reads of MousePosition match
                            // this event.
                            pt = new Point(data.x ?? 0, data.y ?? 0);
                            Application.Current.MousePosition = pt;
                        }

                        var e = new DragEventArgs(dd.AllowedEffects, dd.DropEffect, value, pt);

                        switch (args.Type)
                        {
                            case "nativedrop":
                                // The target recorded by the last enter or over event is used,
                                // because the drop event carries no target of its own.
                                e.DropTarget = dd.OriginalTarget;
                                OnDragDrop(e);
                                break;

                            case "nativedragenter":
                                // The client-reported target is taken only when it is a server
                                // component. Otherwise it is null.
                                e.DropTarget = data?.dropTarget as IWisejComponent;
                                OnDragEnter(e);

                                dd.DropTarget = this;
                                dd.DropEffect = e.Effect;
                                // The target and the file types allowed by the handler are kept in
                                // the drag state for the drop and for later events.
                                dd.OriginalTarget = e.DropTarget;
                                dd.AllowedFileTypes = e.AllowedFileTypes;
                                break;

                            case "nativedragover":
                                e.DropTarget = data?.dropTarget as IWisejComponent;
                                OnDragOver(e);

                                dd.DropTarget = this;
                                dd.DropEffect = e.Effect;
                                dd.OriginalTarget = e.DropTarget;
                                dd.AllowedFileTypes = e.AllowedFileTypes;
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Process a mouse event.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Wisej.Core.WisejEventArgs"/> with the event parameters.
        /// </param>
        internal void ProcessMouseWebEvents(WisejEventArgs e)
        {
            // Mouse events on a disabled control are handed to the nearest parent instead of being
            // lost.
            if (!Enabled)
            {
                Parent?.ProcessMouseWebEvents(e);
                return;
            }

            // When the event came from a different enabled child that is not Anonymous, the event
            // belongs to that child and is ignored here. Events from disabled or Anonymous
            // children are handled by this control.
            if (e.OriginalTarget != null &&
                e.OriginalTarget != this)
            {
                if (e.OriginalTarget is Control control &&
                    control.Enabled)
                {
                    if (!control.Anonymous)
                        return;
                }
            }

            switch (e.Type)
            {
                case "tap":
                    // A tap raises Tap and then Click, so click handlers also respond to touch.
                    OnTap(EventArgs.Empty);
                    OnClick(EventArgs.Empty);
                    break;

                case "longtap":
                    OnLongTap(EventArgs.Empty);
                    break;

                case "dbltap":
                    OnDoubleClick(EventArgs.Empty);
                    break;

                case "click":
                    // The final argument is the click count: 1 for single events and 2 for a
                    // double click.
                    OnMouseClick(new MouseEventArgs(this, e, 1));
                    break;

                case "dblclick":
                    OnMouseDoubleClick(new MouseEventArgs(this, e, 2));
                    break;

                case "mouseout":
                    OnMouseLeave(EventArgs.Empty);
                    break;

                case "mouseover":
                    // Enter and Hover are raised together on mouseover, with no separate hover
                    // delay.
                    OnMouseEnter(EventArgs.Empty);
                    OnMouseHover(EventArgs.Empty);
                    break;

                case "mouseup":
                    OnMouseUp(new MouseEventArgs(this, e, 1));
                    break;

                case "mousedown":
                    OnMouseDown(new MouseEventArgs(this, e, 1));
                    break;

                case "mousemove":
                    OnMouseMove(new MouseEventArgs(this, e, 1));
                    break;

                case "mousewheel":
                    OnMouseWheel(new MouseEventArgs(this, e, 1));
                    break;
            }
        }

        /// <summary>
        /// Processes the keyboard events that are fired by the browser first.
        /// </summary>
        /// <param name="e"></param>
        private void ProcessKeyboardWebEvents(WisejEventArgs e)
        {
            // Unlike mouse events, keyboard events on a disabled control are dropped, not passed
            // to the parent.
            if (!Enabled)
                return;

            // Only events aimed at this control itself are processed, so a key is not handled
            // twice by its containers.
            if (e.OriginalTarget != null && e.OriginalTarget != this)
                return;

            switch (e.Type)
            {
                case "keyup":
                case "keydown":
                case "keypress":
                    // The preview step can consume the key. The regular keyboard events run only
                    // when it does not.
                    if (!ProcessKeyPreview(e))
                        ProcessKeyboardEvents(e);
                    break;
            }
        }


        /// <summary>
        /// Process the help requested event.
        /// </summary>
        /// <param name="e"></param>
        private void ProcessHelpRequestedWebEvent(WisejEventArgs e)
        {
            // The help request is presented as an F1 press. The same arguments go through KeyDown
            // and KeyUp, so either handler can set Handled.
            var ke = new KeyEventArgs(Keys.F1);

            OnKeyDown(ke);
            OnKeyUp(ke);

            // Setting Handled in a key handler suppresses HelpRequested.
            if (!ke.Handled)
            {
                var hlpevent = new HelpEventArgs(this);
                OnHelpRequested(hlpevent);
            }
        }

        #endregion
    }
}
