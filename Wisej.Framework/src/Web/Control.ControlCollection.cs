#nullable disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
    public partial class Control
    {
		/// <summary>
		/// Defines a collection of <see cref="Control"/>s.
		/// </summary>
		public partial class ControlCollection : System.Windows.Forms.Control.ControlCollection, IList, IList<Control>, IWisejSynchronized
		{
            #region Find

            /// <summary>
            /// Searches for controls by Type, and returns an array of <see cref="System.Windows.Forms.Control"/>.
            /// </summary>
            /// <param name="type">The Type to find.</param>
            /// <param name="searchAllChildren">If true, the search should include all child members of the collection.</param>
            /// <returns>An array of <see cref="System.Windows.Forms.Control"/> objects that contains the specified Type.  If no Tyoe are found, an emty array is returned.</returns>
            new public Control[] Find(Type type, bool searchAllChildren)
            {
                if (type == null)
                    throw new ArgumentNullException(nameof(type));

                // found stays null only if the lock delegate never ran, and the fallback still
                // returns an empty array in that case.
                Control[] found = null;

                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    List<Control> list = new List<Control>();
                    FindInternal(this, type, searchAllChildren, list);
                    found = list.ToArray();
                });

                return found ?? (new Control[0]);
            }

			/// <summary>
			/// Searches for controls by their Name property, and returns an array of <see cref="Control"/>.
			/// </summary>
			/// <param name="key">The key to find.</param>
			/// <param name="searchAllChildren">If true, the search should include all child members of the collection.</param>
			/// <returns>An array of <see cref="Control"/> objects that contains the specified key.  If no objects are found, an emty array is returned.</returns>
			new public Control[] Find(string key, bool searchAllChildren)
			{
				// An empty key throws like a null one, while ContainsKey, IndexOfKey and
				// RemoveByKey treat an empty key as no match.
				if (string.IsNullOrEmpty(key))
					throw new ArgumentNullException(nameof(key));

				Control[] found = null;

				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					List<Control> list = new List<Control>();
					foreach (var child in base.Find(key, searchAllChildren))
					{
						// The base search can return controls of the underlying framework type.
						// Only this toolkit's Control instances are returned.
						if (child is Control)
							list.Add((Control)child);
					}

					found = list.ToArray();
				});

				return found ?? (new Control[0]);
			}
			#endregion

            /// <summary>
            /// Collects the controls of a specific type that occur in the control collection.
            /// </summary>
            private static void FindInternal(Control.ControlCollection collection, Type type, bool searchAllChildren, List<Control> list)
            {
                // Null entries are skipped. The recursion goes through every level of descendants
                // when searchAllChildren is true, and results are listed parent before child.
                foreach (Control childControl in collection)
                {
                    if (childControl == null)
                        continue;

                    // IsAssignableFrom matches derived types too, so searching for a base type
                    // also returns its subclasses.
                    if (type.IsAssignableFrom(childControl.GetType()))
                        list.Add(childControl);

                    if (searchAllChildren && childControl.HasChildren)
                        FindInternal(childControl.Controls, type, searchAllChildren, list);
                }
            }

			/// <summary>
			/// Determines if a control is a member of the collection.
			/// </summary>
			/// <param name="control">The control to check.</param>
			/// <returns>True if the control is found in the collection, otherwise <b>false</b>.</returns>
			new public bool Contains(Control control)
			{
				if (control == null)
					return false;

				bool found = false;
				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					found = base.Contains(control);
				});

				return found;
			}

			/// <summary>
			/// Determines if a control is a member of the collection.
			/// </summary>
			/// <param name="key">The key to check.</param>
			/// <returns>True if the key is found in the collection, otherwise <b>false</b>.</returns>
			public override bool ContainsKey(string key)
			{
				if (string.IsNullOrEmpty(key))
					return false;

				bool found = false;
				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					found = base.ContainsKey(key);
				});

				return found;
			}

			/// <summary>
			/// Sets the index of the specified Control in the collection.
			/// </summary>
			/// <param name="child">The child Control whose index needs to be set.</param>
			/// <param name="newIndex">The new index of the child control within the collection.</param>
			[EditorBrowsable(EditorBrowsableState.Never)]
            public override void SetChildIndex(System.Windows.Forms.Control child, int newIndex)
            {
                // The cast throws InvalidCastException for a control that is not this toolkit's
                // Control, and the same applies to Add, Remove and GetChildIndex.
                this.SetChildIndex((Control)child, newIndex);
            }

            /// <summary>
            /// Sets the index of the specified Control in the collection.
            /// </summary>
            /// <param name="child">The child Control whose index needs to be set.</param>
            /// <param name="newIndex">The new index of the child control within the collection.</param>
            public virtual void SetChildIndex(Control child, int newIndex)
            {
                if (child == null)
                    throw new ArgumentNullException("child");

                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    base.SetChildIndex(child, newIndex);
                });

                // The z-order is updated outside the lock, after the base collection has moved the
                // child, so it reflects the new position.
                child.UpdateZOrder();
            }

            /// <summary>
            /// Adds a control to the end of the control collection.
            /// </summary>
            /// <param name="child">the child &lt;see langword="Control"/&gt; to add.</param>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public override void Add(System.Windows.Forms.Control child)
            {
                this.Add((Control)child);
            }

            /// <summary>
            /// Adds a control to the end of the control collection.
            /// </summary>
            /// <param name="child">the child <see cref="Control"/> to add.</param>
            public virtual void Add(Control child)
            {
                if (child == null)
                    return;

                var owner = this.Owner;

                // skip controls embedded in other frameworks.
                if (child.IsEmbedded)
                {
                    child.AssignParent(owner);
                    return;
                }

                // In design mode the lock, the top-level and cycle checks, the tab index and
                // layout are all bypassed. ControlAdded is raised only when the parent actually
                // changes, which avoids a duplicate notification when the control is re-added.
                if (owner.DesignMode)
                {
                    if (child.Parent != owner)
                    {
                        base.Add(child);
                        owner.HasChildren = true;
                        owner.OnControlAdded(new ControlEventArgs(child));
                    }
                    else
                    {
                        base.Add(child);
                        owner.HasChildren = true;
                    }
                 
                    return;
                }

                var added = false;

                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    if (child == null)
                        return;

                    // Top-level controls can never become children, and the ArgumentException is
                    // raised from inside the lock before the collection changes.
                    if (child.GetTopLevel())
                    {
                        throw new ArgumentException(SR.GetString("TopLevelControlAdd"));
                    }
                    
                    // This check runs before any state changes, so adding an ancestor of the owner
                    // fails without leaving the control half-moved.
                    CheckParentingCycle(owner, child);

                    Control parent = child.Parent;
                    
                    // special case - if we're reparenting a control we actually should put it at the end rathern than doing nothing
                    if (parent == owner)
                    {
                        child.SendToBack();
                        return;
                    }
                    
                    // A control can have only one parent, so it is first taken out of its previous
                    // parent's collection. That raises the removed notification on the old parent
                    // before this one reports the add.
                    if (parent != null)
                        parent.Controls.Remove(child);

                    added = true;

                    PlatformLayer.AddToControls(this, child);

                    owner.HasChildren = true;

                    // Only a child that has no tab index yet (-1) gets one assigned; a child that
                    // brings its own TabIndex keeps it, even if another sibling already uses that
                    // value.
                    if (child.TabIndexInternal == -1)
                    {
                        // calculate the TabIndex as (Max TabIndex + 1) of the other controls.
                        int maxTabIndex = 0;
                        // The loop stops at Count - 1 because the new child is already the last
                        // item after AddToControls, so it must not count itself. With sibling
                        // indexes 0, 3 and 1, maxTabIndex ends at 4. With no other siblings it
                        // stays 0.
                        for (int i = 0; i < this.Count - 1; i++)
                        {
                            int currentTabIndex = this[i].TabIndex;
                            if (maxTabIndex <= currentTabIndex)
                            {
                                maxTabIndex = currentTabIndex + 1;
                            }
                        }

                        child.TabIndexInternal = maxTabIndex;
                    }
                });

                // Parenting, layout and the ControlAdded event run outside the lock. They are
                // skipped when the child was already here and was only moved by SendToBack, so no
                // second added notification is raised.
                if (added)
                {
                    // Layout is suspended while the parent is assigned and InitLayout runs.
                    // ResumeLayout(false) then defers the layout pass to the single PerformLayout
                    // call that follows, which names the child and the Parent property.
                    owner.SuspendLayout();

                    try
                    {
                        child.AssignParent(owner);

                        child.InitLayout();
                    }
                    finally
                    {
                        owner.ResumeLayout(false);
                    }

                    owner.PerformLayout(child, PropertyNames.Parent);
                    owner.OnControlAdded(new ControlEventArgs(child));
                }
            }

            /// <summary>
            /// Removes a control from the control collection.
            /// </summary>
            /// <param name="child">the <see cref="System.Windows.Forms.Control"/> to remove.</param>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public override void Remove(System.Windows.Forms.Control child)
            {
                this.Remove((Control)child);
            }

			/// <summary>
			/// Returns the index of a control in the child control list.
			/// </summary>
			/// <param name="child">Control to find.</param>
			/// <param name="throwException">If set to <b>true</b> throws an exception when the ocntrol is not found.</param>
			/// <returns>0-based index position of the control in the collection.</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override int GetChildIndex(System.Windows.Forms.Control child, bool throwException)
			{
				return GetChildIndex((Control)child, throwException);
			}
            
            /// <summary>
            /// Returns the index of a control in the child control list.
            /// </summary>
            /// <param name="child">Control to find.</param>
            /// <param name="throwException">If set to <b>true</b> throws an exception when the ocntrol is not found.</param>
            /// <returns>0-based index position of the control in the collection.</returns>
            public virtual int GetChildIndex(Control child, bool throwException)
            {
                // A null child is handled before taking the lock: it either throws ControlNotChild
                // or returns -1, depending on throwException.
                if (child == null)
                {
                    if (throwException)
                        throw new ArgumentException(SR.GetString("ControlNotChild"));
                    else
                        return -1;
                }

                int index = -1;
                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    index = base.GetChildIndex(child, throwException);
                });

                return index;
            }

			/// <summary>
			/// Searches for a member of the collection with a <see cref="string"/> member key and retrieves the zero-based index of the first occurrence.
			/// </summary>
			/// <param name="key">The search key.</param>
			/// <returns>The index of the first occurrence of the specified key, if is found; otherwise, -1.</returns>
			public override int IndexOfKey(string key)
			{
				if (string.IsNullOrEmpty(key))
					return -1;

				var index = -1;
				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					index = base.IndexOfKey(key);
				});

				return index;
			}

			/// <summary>
			/// Searches for a control and retrieves the zero-based index of the first occurrence within the collection.
			/// </summary>
			/// <param name="control">The control to search for.</param>
			/// <returns>The zero-based index of the first occurrence of control within the entire collection, if found; otherwise, -1.</returns>
			public int IndexOf(Control control)
			{
				if (control == null)
					return -1;

				var index = -1;
				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					index = base.IndexOf(control);
				});

				return index;
			}

			/// <summary>
			/// Removes a control from the control collection.
			/// </summary>
			/// <param name="child">the &lt;see langword="Control"/&gt; to remove.</param>
			public virtual void Remove(Control child)
            {
                if (child == null) 
                    return;

                var owner = this.Owner;

                var parent = child.Parent;
                // A control belonging to another parent, or to none, is ignored silently and does
                // not throw. The same check is repeated inside the lock.
                if (parent != owner)
                    return;

                if (owner.DesignMode)
                {
                    if (child.Parent == owner)
                    {
                        base.Remove(child);

                        // HasChildren is cleared only when the last child goes, so it stays true
                        // while any child remains.
                        if (this.Count == 0)
                            owner.HasChildren = false;

                        owner.OnControlRemoved(new ControlEventArgs(child));
                    }

                    return;
                }

                var removed = false;

                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    if (parent == owner)
                    {
                        removed = true;

                        PlatformLayer.RemoveFromControls(this, child);

                        if (this.Count == 0)
                            owner.HasChildren = false;
                    }
                });

                // The parent link is cleared outside the lock, after the collection was updated,
                // so the child never points to an owner that no longer lists it.
                child.AssignParent(null);

                // Embedded children are detached but raise no layout pass or removed event, which
                // matches Add, where none were raised for them.
                if (removed && !child.IsEmbedded)
                {
                    owner.PerformLayout(child, PropertyNames.Parent);
                    owner.OnControlRemoved(new ControlEventArgs(child));

                    // The enclosing container is told after the removed event, and it receives
                    // both the child and the owner it left.
                    var parentContainer = owner.GetContainerControl() as ContainerControl;
                    if (parentContainer != null)
                        parentContainer.AfterControlRemoved(child, this.Owner);
                }
            }

			/// <summary>
			/// Removes a control by its key from the control collection.
			/// </summary>
			/// <param name="key">the key of the <see cref="System.Windows.Forms.Control"/> to remove.</param>
			public override void RemoveByKey(string key)
			{
				if (string.IsNullOrEmpty(key))
					return;

				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					base.RemoveByKey(key);
				});
			}

			/// <summary>
			/// Adds an array of control objects to the control collection.
			/// </summary>
			/// <param name="controls">An array of Control objects to add.</param>
			public virtual void AddRange(Control[] controls)
            {
                if (controls == null)
                    throw new ArgumentNullException("controls");

                IWisejSynchronizedImplementation.Lock(this, () =>
                {
                    base.AddRange(controls);
                });
            }

			/// <summary>
			/// Returns an enumerator that iterates through the collection.
			/// </summary>
			public override IEnumerator GetEnumerator()
			{
				return base.GetEnumerator();
			}
			#region IList<Control> Implementation

			/// <summary>
			/// Implementation of <see cref="IList{Control}"/>
			/// </summary>
			int IList.Add(object control)
            {
                if (!(control is Control))
                    throw new ArgumentException(SR.GetString("ControlBadControl"), "control");

                this.Add((Control)control);

                // The index is read after the Add completes. For a child that was already present
                // and was moved, that is its new position.
                return this.IndexOf((Control)control);
            }

            /// <summary>
            /// Implementation of <see cref="IList{Control}"/>
            /// </summary>
            void IList<Control>.Insert(int index, Control item)
            {
                // Insert goes through Add first, which puts the child at the end or moves it with
                // SendToBack, and then moves it to the index. That means parent links, tab index
                // and events follow the normal Add path.
                Add(item);

                SetChildIndex(item, index);
            }

            /// <summary>
            /// Implementation of <see cref="IList{Control}"/>
            /// </summary>
            Control IList<Control>.this[int index]
            {
                get
                {
                    return this[index];
                }
                // Replacing an item by index is not supported. Children must be changed through
                // Add and Remove so parent links stay consistent.
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Implementation of <see cref="IList{Control}"/>
            /// </summary>
            void ICollection<Control>.CopyTo(Control[] array, int index)
            {
                CopyTo(array, index);
            }

            /// <summary>
            /// Implementation of <see cref="IList{Control}"/>
            /// </summary>
            bool ICollection<Control>.Remove(Control item)
            {
                // This returns false, without removing anything, for a null item or for one that
                // is not a child here.
                if (!Contains(item))
                    return false;

                Remove(item);

                // we've reassigned the parent, so return true.
                return true;
            }

            /// <summary>
            /// Implementation of <see cref="IList{Control}"/>
            /// </summary>
            IEnumerator<Control> IEnumerable<Control>.GetEnumerator()
            {
                // The enumeration walks over a snapshot array, so adding or removing children
                // during the loop does not disturb it.
                Control[] list = new Control[Count];
                CopyTo(list, 0);

                return ((IEnumerable<Control>)list).GetEnumerator();
            }
            #endregion

            #region IWisejSynchronized implementation

            /// <summary>
            /// Returns true if the object has been disposed.
            /// </summary>
            public bool IsDisposed => this.Owner.IsDisposed;

			/// <summary>
			/// Gets the synchronization object for this instance.
			/// </summary>
			object IWisejSynchronized.SyncLock => _syncLock;

			/// <summary>
			/// Gets the lock timeout in milliseconds.
			/// </summary>
			int IWisejSynchronized.LockTimeout => 0;
            #endregion

        }
    }
}
