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
            return base.GetContainerControl();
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
            return base.IsInputKey((System.Windows.Forms.Keys)keyData);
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

        #endregion

        #region event processors


        #endregion
    }
}
