/*
 * Makes a Wisej control's child collection wrap the Windows Forms child collection so that reads,
 * lookups and changes run inside this.Lock, which gets its lock object from SyncLock. Adding and
 * removing do their bookkeeping under the lock. Parent assignment, control creation, layout and
 * the ControlAdded or ControlRemoved events run after the lock is released. In design mode, Add
 * and Remove skip the lock and the runtime checks, and only raise the owner's events. The partial
 * Control class also paints through OnPaint, and in design mode it draws any exception text
 * instead of rethrowing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;

namespace Wisej.Web {
	using Wisej.Base;
	using Wisej.Core;
	using Wisej.Core.Design;

	/// <include file='doc\Control.uex' path='docs/doc[@for="Control"]/*' />
	/// <devdoc>
	///    <para>Defines the base class for controls, which are components with visual representation.</para>
	/// </devdoc>
	public partial class Control : ControlBase {

		/// <summary>
		/// Padding(3) puts a margin of 3 on every side.
		/// </summary>
		static private Padding _defaultMargin = new Padding(3);

		/// <summary>
		/// Paints the graphics buffer.
		/// </summary>
		/// <param name="g"></param>
		protected override void OnWebPaint(Graphics g) {
			// Wraps the control's area, starting at the origin and as large as Size, in
			// PaintEventArgs so OnPaint can draw into the buffer g.
			try {
				var args = new PaintEventArgs(g, new Rectangle(Point.Empty, this.Size));
				this.OnPaint(args);
			}
			catch (Exception ex) {

				LogManager.Log(ex);

				// In the designer a painting error is shown as text in DisplayRectangle so the
				// surface still renders; at run time the exception is logged and then rethrown.
				if (((IWisejComponent)this).DesignMode)
					g.DrawString(ex.Message, this.Font, SystemBrushes.ControlText, this.DisplayRectangle, StringFormat.GenericDefault);
				else
					throw;
			}
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection"]/*' />
		[ListBindable(false)]
		public class ControlCollection : System.Windows.Forms.Control.ControlCollection, IList, IList<Control>, IWisejSynchronized {

			/// <summary>
			/// The object handed out through IWisejSynchronized.SyncLock, so every Lock call on
			/// this collection shares this one instance.
			/// </summary>
			private object _syncLock = new object();

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.ControlCollection"]/*' />
			public ControlCollection(Control owner)
				: base(owner) {
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Owner"]/*' />
			public new Control Owner {
				// The base owner is cast back to the Wisej Control that was passed to the
				// constructor.
				get { return (Control)base.Owner; }
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.this"]/*' />
			public new Control this[int index] {
				get {
					Control control = null;
					// The value is captured inside the lock delegate and returned after the lock
					// is released; an out-of-range index throws from the base indexer.
					this.Lock(() => {
						control = (Control)base[index];
					});
					return control;
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.this1"]/*' />
			public new Control this[string key] {
				get {
					Control control = null;
					this.Lock(() => {
						control = (Control)base[key];
					});
					return control;
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Clear"]/*' />
			public override void Clear() {
				// A plain Clear never disposes the removed controls.
				this.Clear(dispose: false);
			}

			/// <summary>
			/// Removes all controls in the collection and, optionally, disposes of them.
			/// </summary>
			/// <param name="dispose">If true, disposes of the removed controls</param>
			public virtual void Clear(bool dispose) {

				Control[] controls = null;

				this.Lock(() => {

					if (dispose) {
						// The children are copied before base.Clear empties the list, so the
						// disposal loop below still has them.
						controls = new Control[this.Count];
						this.CopyTo(controls, 0);

						base.Clear();
					}
					else {
						base.Clear();
					}

					// Owner is updated while still under the lock, before any child is disposed.
					this.Owner?.Update();
				});

				// Call Dispose outside the Lock to prevent possible deadlocks.
				if (controls != null && controls.Length > 0) {
					foreach (var control in controls) {
						// Children that are already disposed are skipped, so calling Dispose twice
						// on one control is avoided.
						if (!control.IsDisposed)
							control.Dispose();
					}
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Find"]/*' />
			public Control[] Find(Type type, bool searchAllChildren) {
				if (type == null)
					throw new ArgumentNullException(nameof(type));

				Control[] controls = null;

				this.Lock(() => {
					var list = new List<Control>();
					// Controls of the given type or any subclass are collected depth-first, with
					// each parent listed before its own descendants.
					FindInternal(this, type, searchAllChildren, list);
					controls = list.ToArray();
				});

				// Falls back to an empty array if the lock delegate never assigned a result.
				return controls ?? new Control[0];
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Find1"]/*' />
			public new Control[] Find(string key, bool searchAllChildren) {
				// An empty key throws ArgumentNullException just like a null key does.
				if (String.IsNullOrEmpty(key))
					throw new ArgumentNullException(nameof(key));

				Control[] controls = null;

				this.Lock(() => {
					var foundControls = base.Find(key, searchAllChildren);
					var list = new List<Control>();
					// Base results are filtered so that only Wisej Control instances are returned.
					foreach (var control in foundControls)
						if (control is Control)
							list.Add((Control)control);

					controls = list.ToArray();
				});

				return controls ?? new Control[0];
			}

			/// <summary>
			/// Recursion only descends into a child's own Controls when searchAllChildren is true
			/// and the child HasChildren.
			/// </summary>
			private static void FindInternal(ControlCollection collection, Type type, bool searchAllChildren, List<Control> list) {

				foreach (Control control in collection) {

					if (control == null)
						continue;

					if (type.IsAssignableFrom(control.GetType()))
						list.Add(control);

					if (searchAllChildren && control.HasChildren) {
						FindInternal(control.Controls, type, searchAllChildren, list);
					}
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Contains"]/*' />
			public bool Contains(Control control) {
				// A null control returns false without taking the lock.
				if (control == null)
					return false;

				bool found = false;
				this.Lock(() => {
					found = base.Contains(control);
				});
				return found;
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.ContainsKey"]/*' />
			public override bool ContainsKey(string key) {
				if (String.IsNullOrEmpty(key))
					return false;

				bool found = false;
				this.Lock(() => {
					found = base.ContainsKey(key);
				});
				return found;
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.SetChildIndex"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override void SetChildIndex(System.Windows.Forms.Control child, int newIndex) {
				// The cast throws InvalidCastException for a child that is not a Wisej Control.
				this.SetChildIndex((Control)child, newIndex);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.SetChildIndex1"]/*' />
			public virtual void SetChildIndex(Control child, int newIndex) {
				if (child == null)
					throw new ArgumentNullException(nameof(child));

				this.Lock(() => {
					// After the base list is reordered, UpdateZOrder brings the child's z-order
					// into line with its new index.
					base.SetChildIndex(child, newIndex);
					child.UpdateZOrder();
				});
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Add"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override void Add(System.Windows.Forms.Control child) {
				// A null child passes the cast and is then ignored by Add(Control).
				this.Add((Control)child);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Add1"]/*' />
			public virtual void Add(Control child) {
				if (child == null)
					return;

				var owner = this.Owner;
				// In design mode the child is added straight to the base list, and ControlAdded is
				// raised only if the child was not already parented to this owner.
				if (owner.DesignMode) {
					if (child.Parent != owner) {
						base.Add(child);
						owner.OnControlAdded(new ControlEventArgs(child));
					}
					else
						base.Add(child);

					return;
				}

				var added = false;
				this.Lock(() => {

					if (child == null)
						return;

					// Top-level controls such as forms cannot be nested and are rejected before
					// any change is made.
					if (child.GetTopLevel())
						throw new ArgumentException(SR.GetString("TopLevelControlAdd"));

					// this will throw an exception if we're creating a parenting cycle.
					Control.CheckParentingCycle(owner, child);

					// verify that the control is not already added.
					var parent = child.Parent;
					// Re-adding an existing child only calls SendToBack; added stays false, so no
					// layout or ControlAdded event follows.
					if (parent == owner) {
						child.SendToBack();
						return;
					}

					// A child moving from another container is first removed there, which runs
					// that owner's removal events.
					if (parent != null)
						parent.Controls.Remove(child);

					added = true;
					PlatformLayer.AddToControls(this, child);

					// A TabIndex of -1 gets one above the highest index among the other items, and
					// the loop skips the last item. For example, existing indexes 0 and 2 give
					// maxIndex 1, then 3.
					if (child.TabIndex == -1) {
						var maxIndex = 0;
						for (var index = 0; index < this.Count - 1; index++) {
							var tabIndex = this[index].TabIndex;
							if (maxIndex <= tabIndex)
								maxIndex = tabIndex + 1;
						}
						child.TabIndexInternal = maxIndex;
					}
				});

				if (added) {

					// Layout is suspended while the parent is assigned and the layout is
					// initialized, and it is resumed without an immediate layout pass because
					// PerformLayout follows.
					owner.SuspendLayout();
					try {
						// The previous parent is captured before AssignParent so the finally block
						// can tell whether the parent actually changed.
						var oldParent = child.Parent;
						try {
							child.AssignParent(owner);
						}
						finally {
							if (oldParent != owner && owner.Created && child.Visible) {
								// The finally block makes sure the visible child is created under
								// an already created owner, even if AssignParent throws.
								child.CreateControl();
							}
						}
						child.InitLayout();
					}
					finally {
						owner.ResumeLayout(false);
					}

					// The layout is told that the Parent property changed, and the event is raised
					// only once the child is fully attached.
					owner.PerformLayout(child, PropertyNames.Parent);
					owner.OnControlAdded(new ControlEventArgs(child));
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Remove"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override void Remove(System.Windows.Forms.Control child) {
				this.Remove((Control)child);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.GetChildIndex"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override int GetChildIndex(System.Windows.Forms.Control child, bool throwException) {
				return this.GetChildIndex((Control)child, throwException);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.GetChildIndex1"]/*' />
			public virtual int GetChildIndex(Control child, bool throwException) {
				// A null child throws ArgumentException when throwException is true, and otherwise
				// returns -1 without taking the lock.
				if (child == null) {
					if (throwException) {
						throw new ArgumentException(SR.GetString("ControlNotChild"));
					}
					return -1;
				}

				int index = -1;
				this.Lock(() => {
					index = base.GetChildIndex(child, throwException);
				});
				return index;
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.IndexOfKey"]/*' />
			public override int IndexOfKey(String key) {
				// like the string[] collection, we return -1
				// rather than throwing for null/empty key
				if (String.IsNullOrEmpty(key))
					return -1;

				int index = -1;
				this.Lock(() => {
					index = base.IndexOfKey(key);
				});
				return index;
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.IndexOf"]/*' />
			public int IndexOf(Control control) {
				if (control == null)
					return -1;

				int index = -1;
				this.Lock(() => {
					index = base.IndexOf(control);
				});
				return index;
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Remove1"]/*' />
			public virtual void Remove(Control child) {
				if (child == null)
					return;

				var owner = this.Owner;
				// Whether the child belongs to this owner is read before locking. A child with
				// another parent, or none, is left untouched and raises no events.
				var wasParented = (child.Parent == owner);

				if (owner.DesignMode) {
					if (child.Parent == owner) {
						base.Remove(child);
						owner.OnControlRemoved(new ControlEventArgs(child));
					}
					return;
				}

				var removed = false;
				this.Lock(() => {
					if (wasParented) {
						removed = true;
						PlatformLayer.RemoveFromControls(this, child);
						// Clearing the parent happens inside the lock together with the list
						// removal, so the two stay consistent.
						child.AssignParent(null);
					}
				});

				if (removed) {
					owner.PerformLayout(child, PropertyNames.Parent);
					owner.OnControlRemoved(new ControlEventArgs(child));

					// Let the container know that we removed the control.
					var container = owner.GetContainerControl() as ContainerControl;
					if (container != null)
						container.AfterControlRemoved(child, this.Owner);
				}
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.RemoveByKey"]/*' />
			public override void RemoveByKey(String key) {
				// A null or empty key is silently ignored.
				if (String.IsNullOrEmpty(key))
					return;

				this.Lock(() => {
					base.RemoveByKey(key);
				});
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.AddRange"]/*' />
			public virtual void AddRange(Control[] controls) {
				if (controls == null) {
					// The whole base AddRange runs under one lock.
					throw new ArgumentNullException(nameof(controls));
				}

				this.Lock(() => {
					base.AddRange(controls);
				});
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.GetEnumerator"]/*' />
			public override System.Collections.IEnumerator GetEnumerator() {
				return base.GetEnumerator();
			}

			////////////////////////////////////////////////////////////////
			// IList Implementation

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Add3"]/*' />
			int IList.Add(object control) {
				if (!(control is Control))
					throw new ArgumentException(SR.GetString("ControlBadControl"), nameof(control));

				this.Add((Control)control);
				// The result is the child's index after Add, read by a separate IndexOf call.
				return this.IndexOf((Control)control);
			}

			////////////////////////////////////////////////////////////
			// IList<Control> Implementation

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Insert"]/*' />
			void IList<Control>.Insert(int index, Control item) {
				// Insert adds the item and then moves it, so Insert(0, c) on a list of three
				// appends c and then moves it to index 0.
				this.Add(item);
				this.SetChildIndex(item, index);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Item"]/*' />
			Control IList<Control>.this[int index] {
				get { return this[index]; }
				// Replacing an item by index is not supported; only reading is allowed.
				set { throw new NotSupportedException(); }
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.CopyTo"]/*' />
			void ICollection<Control>.CopyTo(Control[] array, int index) {
				base.CopyTo(array, index);
			}

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.Remove2"]/*' />
			bool ICollection<Control>.Remove(Control item) {
				// Returns false for a null item or one that is not in this collection, and
				// otherwise removes it through Remove(Control).
				if (!this.Contains(item))
					return false;

				this.Remove(item);
				return true;
			}

			//////////////////////////////////////////////////////
			// IEnumerable<Control> Implementation

			/// <include file='doc\Control.uex' path='docs/doc[@for="ControlCollection.GetEnumerator1"]/*' />
			IEnumerator<Control> IEnumerable<Control>.GetEnumerator() {
				// The items are enumerated from a copy taken at call time, so adding or removing
				// controls during a foreach does not affect the loop.
				var items = new Control[this.Count];
				this.CopyTo(items, 0);
				return items.AsEnumerable().GetEnumerator();
			}

			/// <summary>
			/// Returns whether the owner of the collection has been disposed.
			/// </summary>
			public bool IsDisposed {
				// This reflects the owner's state; the collection has no disposal flag of its own.
				get { return Owner.IsDisposed; }
			}

			#region IWisejSynchronized Impemenetation

			/// <summary>
			/// Used by the Lock() method to synchronize the access to this collection.
			/// </summary>
			object IWisejSynchronized.SyncLock {
				get { return _syncLock; }
			}

			#endregion
		}
	}
}
