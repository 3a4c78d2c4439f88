/*
 * Implements the Wisej component and control contracts for Control through explicit interface
 * members, backed by the shared `state` bit flags and the Configuration object. IsNew is not
 * stored: it is derived from Configuration being null, and setting it to true clears
 * Configuration, which Recreate does right before UpdateWidget. The Dirty, Disposed and Locked
 * setters notify ComponentManager only on specific transitions, so repeated writes don't register
 * the component twice. Client updates and events enter through UpdateComponent and Event, which
 * bracket their work with an interlocked counter that InClientEvent reads. OnWebEvent then
 * dispatches each event by its type string, and drag-and-drop events are handled here against the
 * shared Application.DragDrop state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
    /// <summary>
    /// Base class for all the Wisej controls.
    /// </summary>
    public partial class Control : ControlBase, IWisejControl, IWisejComponent, IWisejSerializable
    {
        /// <summary>
        /// Implements IWisejComponent.IsNew
        /// </summary>
        bool IWisejComponent.IsNew
        {
            get
            {
                // The cast is required because Configuration and IsDisposed are explicit interface
                // implementations, reachable only through the interface.
                IWisejComponent _this = (IWisejComponent)this;
                var config = _this.Configuration;
                // A component counts as new while it has no configuration and is not disposed. For
                // example, after Recreate sets IsNew to true, Configuration becomes null, so IsNew
                // reads true until a configuration is assigned again.
                return
                    config == null &&
                    !_this.IsDisposed;
            }

            set
            {
                // Only true has an effect, by clearing Configuration. Assigning false is ignored,
                // because the getter derives the value instead of storing it.
                if (value)
                    ((IWisejComponent)this).Configuration = null;
            }
        }

        /// <summary>
        /// Implements IWisejComponent.IsDisposed
        /// </summary>
        bool IWisejComponent.IsDisposed
        {
            get
            {
                return state[ModeBits.Disposed];
            }

            set
            {
                // The previous value is captured so ComponentManager.SetDisposed runs only on the
                // first transition to disposed.
                var disposed = state[ModeBits.Disposed];
                
                // reset the dirty state to prevent sending updates.
                state[ModeBits.Dirty] = false;
                
                // Setting false clears the bit without any notification. Setting true again on an
                // already disposed component changes nothing beyond resetting Dirty.
                state[ModeBits.Disposed] = value;
                if (value && disposed == false)
                    ComponentManager.SetDisposed(this);
            }
        }

        /// <summary>
        /// Holds a reference to the session that owns this component.
        /// </summary>
        object IWisejComponent.Session
        {
            get;
            set;
        }


        /// <summary>
        /// Implements IWisejComponent.IsDirty
        /// </summary>
        bool IWisejComponent.IsDirty
        {
            get
            {
                // A disposed component never reports dirty, even if the Dirty bit is still set.
                return state[ModeBits.Dirty] && !state[ModeBits.Disposed];
            }

            set
            {
                // Writes are ignored entirely until the component is created and after it is
                // disposed. Changes made before creation therefore never mark it dirty.
                if (state[ModeBits.Created] && !state[ModeBits.Disposed])
                {
                    var dirty = state[ModeBits.Dirty];
                    state[ModeBits.Dirty] = value;
                    // SetDirty is called only on a false-to-true transition. Many property changes
                    // within the same cycle register the component once.
                    if (value && dirty == false)
                        ComponentManager.SetDirty(this);
                }
            }
        }


        /// <summary>
        /// Implements IWisejComponent.Locked
        /// </summary>
        bool IWisejComponent.Locked
        {
            get
            {
                return state[ModeBits.Locked];
            }

            set
            {
                // Writing the value the component already has does nothing, so only real lock or
                // unlock transitions reach the code below.
                if (state[ModeBits.Locked] != value)
                {
                    state[ModeBits.Locked] = value;
                    // Locking only sets the bit. Unlocking a created, non-disposed component sets
                    // Dirty and calls SetDirty directly, even when Dirty was already set,
                    // bypassing the transition check used by the IsDirty setter.
                    if (value == false)
                    {
                        if (state[ModeBits.Created] && !state[ModeBits.Disposed])
                        {
                            state[ModeBits.Dirty] = true;
                            ComponentManager.SetDirty(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Implements IWisejComponent.IsTopLevel
        /// </summary>
        bool IWisejComponent.IsTopLevel
        {
            get
            {
                return state[ModeBits.TopLevel];
            }
        }

        /// <summary>
        /// Implements IWisejComponent.DesignMode
        /// </summary>
        bool IWisejComponent.DesignMode
        {
            get
            {
                return state[ModeBits.DesignMode];
            }
            set
            {
                state[ModeBits.DesignMode] = value;
            }
        }

        /// <summary>
        /// Holds the component's configuration object. When null, IsNew reports true; UpdateState
        /// writes named values into it only when it is present.
        /// </summary>
        object IWisejComponent.Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Implements IWisejComponent.Reference
        /// </summary>
        void IWisejComponent.Reference(IList list)
        {
            // Delegates to the virtual OnAddReferences so derived controls can add their own
            // referenced items to the list.
            this.OnAddReferences(list);
        }

        /// <summary>
        /// Implements IWisejControl.Created.
        /// </summary>
        bool IWisejControl.Created
        {
            get
            {
                // A control counts as created only when the Created bit is set and no handle
                // creation is still pending.
                return this.state[ModeBits.Created] && !this.state[ModeBits.CreateHandlePending];
            }
        }

        /// <summary>
        /// Implements IWisejControl.SetDesignMetrics
        /// </summary>
        void IWisejControl.SetDesignMetrics(object metrics)
        {
        }

        /// <summary>
        /// Implements IWisejControl.DesignerTimeout
        /// </summary>
        int IWisejControl.DesignerTimeout
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>
        /// Implements IWisejControl.Children -> return the Controls collection.
        /// </summary>
        ICollection IWisejControl.Children
        {
            get
            {
                // Returns null, not an empty collection, when the control has no children, so
                // callers must check for null.
                if (!this.HasChildren) return null;
                return this.Controls;
            }
        }

        /// <summary>
        /// Implements IWisejControl.AppearanceKey
        /// </summary>
        string IWisejControl.AppearanceKey
        {
            // Falls back to "widget" when the control has no AppearanceKey of its own.
            get { return this.AppearanceKey ?? "widget"; }
        }

        // Implements IWisejControl.Theme
        ClientTheme IWisejControl.Theme
        {
            get { return this.GetTheme(); }
        }

        // Implements IWisejControl.Platform
        ClientPlatform IWisejControl.Platform
        {
            get { return this.GetPlatform(); }
        }

        // Implements IWisejComponent.Updated
        event EventHandler IWisejComponent.Updated 
        {
            // The handlers are kept in the control's handler list under a string key instead of a
            // backing field.
            add { this.AddHandler("IWisejComponent.Updated", value);  }
            remove { this.RemoveHandler("IWisejComponent.Updated", value);  }
        }

        // Implements IWisejControl.Parent
        IWisejControl IWisejControl.Parent
        {
            get
            {
                return this.Parent;
            }

            set
            {
                // The cast throws if the value is an IWisejControl that is not a Control; a null
                // value passes through and clears the parent.
                this.Parent = (Control)value;
            }
        }

        /// <summary>
        /// Implements IWisejComponent.UpdateWidget
        /// </summary>
        void IWisejComponent.UpdateWidget()
        {
            // The DesignLoaded bit is set only after Update returns, so it stays unset if Update
            // throws.
            this.Update();
            this.state[ModeBits.DesignLoaded] = true;
        }

        /// <summary>
        /// Updates the value of a state property on the widget without rendering it again, so
        /// the client state matches the value set on the server.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="value">Value for the property.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal void UpdateState(string name, object value)
        {
            IWisejComponent i = this;

            // On a component without a configuration, the value is not stored anywhere.
            if (i.Configuration != null)
                i.Configuration[name] = value;
        }

        /// <summary>
        /// Recreates the widget from scratch: the control is rendered again in full.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual void Recreate()
        {
            IWisejComponent i = this;

            // A new or disposed control has nothing to recreate.
            if (i.IsNew || i.IsDisposed)
                return;

            // Clearing the configuration through IsNew makes the following UpdateWidget treat the
            // control as new and render it in full.
            i.IsNew = true;
            i.UpdateWidget();
        }

        /// <summary>
        /// Updates the component from a serialized object.
        /// </summary>
        void IWisejComponent.UpdateComponent(object state)
        {
            // The counter stays raised while OnWebUpdate and the ControlUpdated handlers run, so
            // InClientEvent reads true for that span. The finally block decrements it even if they
            // throw; nested calls simply raise the count further.
            Interlocked.Increment(ref inClientEvent);
            try
            {
                this.OnWebUpdate(state);

                // The ControlUpdated handler is looked up only when the DirtyEventFired bit is
                // set; otherwise the update finishes after OnWebUpdate.
                if (this.state[ModeBits.DirtyEventFired])
                {
                    // then invoke our custom Updated event.
                    var handler = (WebEventHandler)this.Events["ControlUpdated"];
                    handler?.Invoke(this, new WebEventArgs(state));
                }
            }
            finally
            {
                Interlocked.Decrement(ref inClientEvent);
            }
        }

        /// <summary>
        /// Renders the component to the last serialized state.
        /// </summary>
        void IWisejComponent.Render(object config)
        {
            // The order is OnWebRender first, then the ControlRendered handlers when
            // RenderedEventFired is set, then the render filters. Handlers and filters therefore
            // see the config after the control has applied it.
            this.OnWebRender(config);

            // signal that the config was rendered.
            if (this.state[ModeBits.RenderedEventFired])
            {
                // then invoke our custom Rendered event.
                var handler = (WebEventHandler)this.Events["ControlRendered"];
                handler?.Invoke(this, new WebEventArgs(config));
            }

            // invoke the render filters.
            this.InvokeFilter(config, nameof(IWisejComponent.Render));
        }

        /// <summary>
        /// Implements IWisejControl.Event, forwards the event to the Control.OnWebEvent() method.
        /// </summary>
        /// <param name="e"></param>
        void IWisejComponent.Event(WisejEventArgs e)
        {
            // Raises the same counter as UpdateComponent, so code running inside OnWebEvent sees
            // InClientEvent as true. The finally block restores the count if a handler throws.
            Interlocked.Increment(ref inClientEvent);
            try
            {
                this.OnWebEvent(e);
            }
            finally
            {
                Interlocked.Decrement(ref inClientEvent);
            }
        }
        
        /// <summary>
        /// Returns true if the control is in the middle of processing a client event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal bool InClientEvent
        {
            // Any nonzero count yields true, including nested client events, which leave the
            // counter at 2 or more.
            get { return !object.Equals(this.inClientEvent, 0); }
        }

        /// <summary>
        /// A control serializes as its Id between double quotes instead of its properties, and the
        /// method always reports that it wrote a value.
        /// </summary>
        bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
        {
            writer.Write('\"');
            writer.Write(((IWisejComponent)this).Id);
            writer.Write('\"');
            return true;
        }
        
        /// <summary>
        /// The Controls collection is added only when there are children, and the context menu only
        /// when one is assigned. Overrides should call the base method to keep both.
        /// </summary>
        protected virtual void OnAddReferences(IList items)
        {
            if (this.HasChildren)
                items.Add(this.Controls);

            if (_contextMenu != null)
                items.Add(_contextMenu);
        }

        /// <summary>
        /// Processes the events sent from the client.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        protected virtual void OnWebEvent(WisejEventArgs e)
        {
            // Event types not listed here fall through the switch and are ignored without error.
            switch (e.Type)
            {
                case "tap":
                case "longtap":
                case "mouseup":
                case "dbltap":
                case "click":
                case "dblclick":
                case "mouseout":
                case "mousedown":
                case "mousemove":
                case "mouseover":
                case "mousewheel":
                    this.ProcessMouseWebEvents(e);
                    break;
                case "keydown":
                case "keyup":
                case "keypress":
                    this.ProcessKeyboardWebEvents(e);
                    break;
                case "dragend":
                case "dragover":
                case "dragenter":
                case "dragstart":
                case "dragleave":
                case "drag":
                case "drop":
                    this.ProcessDragDropWebEvents(e);
                    break;
                case "nativedrag":
                case "nativedrop":
                case "nativedragend":
                case "nativedragover":
                case "nativedragenter":
                case "nativedragstart":
                case "nativedragleave":
                    this.ProcessNativeDragDropWebEvents(e);
                    break;
                case "touch.end":
                case "touch.move":
                case "touch.start":
                case "touch.swipe":
                case "touch.pinch":
                case "touch.track":
                case "touch.cancel":
                case "touch.rotate":
                    this.ProcessTouchWebEvents(e);
                    break;
                case "helpRequested":
                    this.ProcessHelpRequestedWebEvent(e);
                    break;
                case "appear":
                    // Appear, disappear, and the start and end of move and resize raise their
                    // handlers with EventArgs.Empty. Any data carried in e is not passed on for
                    // these types.
                    this.OnAppear(EventArgs.Empty);
                    break;
                case "disappear":
                    this.OnDisappear(EventArgs.Empty);
                    break;
                case "resize":
                    this.ProcessResizeWebEvent(e);
                    break;
                case "widgetEvent":
                    this.ProcessOnWidgetWebEvent(e);
                    break;
                case "startmove":
                    this.OnStartMove(EventArgs.Empty);
                    break;
                case "startresize":
                    this.OnStartResize(EventArgs.Empty);
                    break;
                case "endmove":
                    this.OnEndMove(EventArgs.Empty);
                    break;
                case "endresize":
                    this.OnEndResize(EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// Called when the user starts moving a <see cref="Movable"/> control.
        /// </summary>
        protected virtual void OnStartMove(EventArgs e)
        {
        }

        /// <summary>
        /// Called when the user stops moving a <see cref="Movable"/> control.
        /// </summary>
        protected virtual void OnEndMove(EventArgs e)
        {
        }

        /// <summary>
        /// Called when the user starts resizing the control by one of its <see cref="ResizableEdges"/>.
        /// </summary>
        protected virtual void OnStartResize(EventArgs e)
        {
        }

        /// <summary>
        /// Called when the user stops resizing the control.
        /// </summary>
        protected virtual void OnEndResize(EventArgs e)
        {
        }

        private void ProcessDragDropWebEvents(WisejEventArgs args)
        {
            // Application.DragDrop may be null. Dragstart, dragend and drag still raise their
            // handlers without it, while the other types need it.
            var dragDrop = Application.DragDrop;
            string type = args.Type;
            switch (type)
            {
                case "dragstart":
                    this.OnDragStart(EventArgs.Empty);
                    break;
                case "dragend":
                    // The shared drag operation is ended before OnDragEnd runs, so handlers see it
                    // already finished.
                    dragDrop?.EndDragDrop();
                    this.OnDragEnd(EventArgs.Empty);
                    break;
                case "drag":
                    // The Action chosen by the OnQueryContinueDrag handler is copied into
                    // DragAction, letting the handler decide whether the drag continues.
                    var e = new QueryContinueDragEventArgs(args);
                    this.OnQueryContinueDrag(e);
                    if (dragDrop != null)
                        dragDrop.DragAction = e.Action;
                    break;
                default:
                    if (dragDrop != null)
                    {
                        // Every remaining type builds its arguments from the shared drag state:
                        // allowed effects, current effect, data and the pointer location.
                        // DropTarget defaults to this control, and DragSource is taken from
                        // DropSource.
                        var eArgs = new DragEventArgs(dragDrop.AllowedEffects, dragDrop.DropEffect, dragDrop.Data, args.Pointer.Location);
                        eArgs.DropTarget = this;
                        eArgs.DragSource = dragDrop.DropSource;

                        switch (type)
                        {
                            case "drop":
                                // The shared state records this control as the drop target, while
                                // the event arguments report the element the client originally
                                // targeted, which can differ from this control.
                                dragDrop.DropTarget = this;
                                eArgs.DropTarget = args.OriginalTarget;
                                this.OnDragDrop(eArgs);
                                break;
                            case "dragenter":
                                this.OnDragEnter(eArgs);
                                // The effect chosen by the enter handler is stored back into the
                                // shared DropEffect, so later dragover and drop events start from
                                // it.
                                dragDrop.DropTarget = this;
                                dragDrop.DropEffect = eArgs.Effect;
                                break;
                            case "dragleave":
                                this.OnDragLeave(eArgs);
                                // Dragleave also records this control as DropTarget and keeps the
                                // effect set by the handler, just like dragenter.
                                dragDrop.DropTarget = this;
                                dragDrop.DropEffect = eArgs.Effect;
                                break;
                            case "dragover":
                                // Like drop, dragover reports the client's original target in the
                                // arguments, while the shared state records this control and the
                                // handler's effect.
                                eArgs.DropTarget = args.OriginalTarget;
                                this.OnDragOver(eArgs);
                                dragDrop.DropTarget = this;
                                dragDrop.DropEffect = eArgs.Effect;
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
