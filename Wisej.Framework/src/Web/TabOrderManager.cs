using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Wisej.Design;
using System.Collections.Generic;
using Wisej.Base;
using Wisej.Core;
using System.Linq;

namespace Wisej.Web
{
	/// <summary>
	/// Provides managed tab indexes of the child controls in your container, based on their <see cref="Control"/> 'from the top , from the left' position.
	/// </summary>
	/// <remarks>
	/// Use the TabOrderManager to handle your managed tab indexes of the child controls in a container in an easy way.
	/// To manage your tab indexes, drag a TabOrderManager from the Toolbox and drop it on a main
	/// Container (Form, GroupBox, Panel, etc.). The TabOrderManager will automatically provide a 
	/// TabOrder property for each one of the container's child controls. You can choose one of three options
	/// to set the tab index assignment in each one: Default, Inherit, or AcrossFirst.
	/// If you choose one of the three options, the TabOrderManager set their tab index assignment based on the chosen rule.
	/// Once a TabOrderManager assigns the tab index to a control, the tab index will remain constant (i.e., will not change if
	/// the location of the control is updated 
	/// </remarks>
	/// <seealso cref="Control;TabIndex"/>
	/// <example>Using the TabOrderManager control.
	/// <code lang="C#">
	/// TabOrderManager man = new TabOrderManager();
	/// man.UpdateTabOrder(form1, TabOrderManagerDirection.AcrossFirst);
	/// </code>
	/// <code lang="Visual Basic">
	/// tabOrderManager1.UpdateTabOrder(Form1, TabOrderManagerDirection.AcrossFirst)
	/// </code>
	/// </example>
	[ApiCategory("Extenders")]
	[ToolboxItem(true)]
	[ToolboxItemFilter("Wisej.Web")]
	[SRDescription(nameof(SR.DescriptionTabOrderManager))]
	[ProvideProperty("TabOrder", typeof(Control))]
    public class TabOrderManager : System.ComponentModel.Component, IExtenderProvider
    {
		/// <summary>
		/// Dictionary of containers.
		/// </summary>
		private Dictionary<Control, TabOrderManagerDirection> containers = new Dictionary<Control, TabOrderManagerDirection>();

		/// <summary>
		/// Implements a new instance of the TabOrderManager.
		/// </summary>
		public TabOrderManager()
		{
		}

		/// <summary>
		/// Implements a new instance of the TabOrderManager providing a container.
		/// </summary>
		/// <param name="container">Parent container containing the TabOrderManager control in the components collection.</param>
		public TabOrderManager(IContainer container) : this()
		{
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			container.Add(this);
        }

		/// <summary>
		/// Determines the tab order direction of the child controls of a <see cref="Control"/>.
		/// </summary>
		/// <param name="container">The <see cref="Control"/> to retrieve the tab order direction for.</param>
		/// <returns><see cref="TabOrderManagerDirection"/> value representing the tab order direction of the child controls.</returns>
		/// <seealso cref="SetTabOrder"/>
		[DisplayName("TabOrder")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TabOrderManagerTabOrderDescr))]
		public TabOrderManagerDirection GetTabOrder(Control container)
		{
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			TabOrderManagerDirection direction = TabOrderManagerDirection.Inherit;
			if (!this.containers.TryGetValue(container, out direction)) {
				// With no stored direction, the result depends on this state flag: Inherit when it
				// is not set, Default when it is.
				if (!container.state[65536ul]) {
					direction = TabOrderManagerDirection.Inherit;
				}
				else {
					direction = TabOrderManagerDirection.Default;
				}
			}

			return direction;
		}

		private TabOrderManagerDirection GetInheritedTabOrder(Control container)
		{
			TabOrderManagerDirection direction = GetTabOrder(container);

			// The walk goes up through the parents until it reaches a container with an explicit
			// direction. If it runs out of parents, the result is still Inherit.
			while(direction == TabOrderManagerDirection.Inherit) {
				container = container.Parent;
				if (container == null)
					break;

				direction = GetTabOrder(container);
			}

			return direction;
		}

		/// <summary>
		/// Sets the tab order direction of the child controls of a <see cref="Control"/>.
		/// </summary>
		/// <param name="container">The <see cref="Control"/> to set the tab order direction for.</param>
		/// <param name="value"><see cref="TabOrderManagerDirection"/> value representing the tab order direction of the child controls.</param>
		/// <seealso cref="GetTabOrder"/>
		public void SetTabOrder(Control container, TabOrderManagerDirection value) 
		{
			if (container == null) {
				throw new ArgumentNullException("container");
			}			

			// Only a real change is stored and applied. Setting the value that GetTabOrder already
			// reports leaves the dictionary unchanged and so keeps it out of serialization.
			if (GetTabOrder(container) != value) {
				this.containers[container] = value;

				this.UpdateTabOrder(container, value);
			}
		}

		/// <summary>
		/// The designer serializes TabOrder only for containers that were set explicitly.
		/// </summary>
		private bool ShouldSerializeTabOrder(Control container)
		{
			return this.containers.ContainsKey(container);
		}

		/// <summary>
		/// Resets the tab order on the control container.
		/// </summary>
		/// <param name="container">The <see cref="Control"/> to reset the tab order.</param>
		public void ResetTabOrder(Control container)
		{
			this.containers.Remove(container);
			container.Disposed -= Container_Disposed;
			container.ControlAdded -= Container_ControlAdded;
		}

		/// <summary>
		/// Determines if the specified control can extend tab orders.
		/// </summary>
		/// <param name="extendee">Control to determine if it can extend tab orders.</param>
		/// <returns>true if extender is allowed for this control; otherwise false.</returns>
		bool IExtenderProvider.CanExtend(object extendee)
		{
			return extendee is ContainerControl || extendee is GroupBox || extendee is Panel;
		}

		private void Container_ControlAdded(object sender, ControlEventArgs e)
		{
			var container = (Control)sender;
			var direction = GetInheritedTabOrder(container);
			// A new child re-sorts the whole container using the inherited direction. Default
			// leaves the existing tab indexes untouched.
			if (direction != TabOrderManagerDirection.Default) {
				this.UpdateTabOrder(container, direction);
			}
		}

		private void Container_Disposed(object sender, EventArgs e)
		{
			var container = (Control)sender;

			container.Disposed -= Container_Disposed;
			container.ControlAdded -= Container_ControlAdded;

			if (this.containers != null) {
				this.containers.Remove(container);
			}
		}

		/// <summary>
		/// Clears all the containers.
		/// </summary>
		public void Clear()
		{
			if (this.containers != null) {
				lock (this.containers) {
					this.containers.ToList().ForEach(o => {
						o.Key.Disposed -= Container_Disposed;
						o.Key.ControlAdded -= Container_ControlAdded;
					});
					this.containers.Clear();
				}
			}
		}

		/// <summary>
		/// Updates the tab order on the container using the current direction.
		/// </summary>
		/// <remarks>Only works if the container is a <see cref="Control"/>.</remarks>
		public void UpdateTabOrder()
		{
			var container = this.Container as Control;
			if (container != null) {
				UpdateTabOrder(container, GetTabOrder(container));
			}
		}

		/// <summary>
		/// Updates the tab order on the container.
		/// If the <paramref name="direction"/> is <see cref="TabOrderManagerDirection.Default"/>
		/// it won't change the <see cref="Control.TabIndex"/> and iterates the children controls.
		/// </summary>
		/// <param name="container">Target container.</param>
		/// <param name="direction">Assignment direction using the <see cref="TabOrderManagerDirection"/> enumeration.</param>
		public void UpdateTabOrder(Control container, TabOrderManagerDirection direction)
		{
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			this.UpdateTabOrderInternal(container, direction, 0);
		}

		// return the the last assigned tab index.
		internal int UpdateTabOrderInternal(Control container, TabOrderManagerDirection direction, int tabIndex)
		{
			// Event handlers are attached only to containers this extender supports. They are
			// removed first, so calling this repeatedly never subscribes twice.
			if (((IExtenderProvider)this).CanExtend(container)) {
				container.Disposed -= Container_Disposed;
				container.ControlAdded -= Container_ControlAdded;
				container.Disposed += Container_Disposed;
				container.ControlAdded += Container_ControlAdded;
			}

			// Default, or a container with no children, assigns nothing and returns the start
			// index unchanged.
			if (!container.HasChildren || direction == TabOrderManagerDirection.Default){
				return tabIndex;
			}

			try {
				var controlArray = CollectSortedControls(container, direction);
				foreach (var control in controlArray) {
					if (IsTabbable(control)) {
						// assign the tab index explicitly in order 
						// to get the best perf for the TabIndex collection.
						control.TabIndex = tabIndex++;

						// find the direction of this container.
						var containerDirection = direction;
						// A child container with no stored direction, or with Inherit, uses the
						// parent's direction. Its own numbering restarts at 0, because tab indexes
						// are relative to each container.
						if (!this.containers.TryGetValue(control, out containerDirection) || containerDirection == TabOrderManagerDirection.Inherit) {
							containerDirection = direction;
						}

						// see if this control has children that participates in this direction.
						this.UpdateTabOrderInternal(control, containerDirection, 0);
					}
				}
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}
			return tabIndex;
		}

		private static bool IsTabbable(Control control)
		{
			var prop = TypeDescriptor.GetProperties(control)["TabIndex"];
			// Only controls whose TabIndex property is browsable are numbered. Others are skipped
			// and do not use up an index.
			return prop != null && prop.IsBrowsable? true: false;
		}

		private static Control[] CollectSortedControls(Control container, TabOrderManagerDirection direction)
		{
			Control[] controlArray = null;
			if (direction == TabOrderManagerDirection.AcrossFirst) {
				controlArray = ArrangeInRows(container.Controls.ToArray());

				// In right-to-left layouts the row order is reversed as a whole, so the sequence
				// is read from the end. Column order has no such reversal.
				if (container.RightToLeft == RightToLeft.Yes) {
					Array.Reverse(controlArray);
				}
			}
			else {
				controlArray = ArrangeInColumns(container.Controls.ToArray());
			}
			return controlArray;
		}

		private static Control[] ArrangeInRows(Control[] controls)
		{
			// Controls are sorted by Top, and a row is cut each time a control starts below the
			// Bottom of the control that opened the current row. For example, A with Top 0 and
			// Bottom 20, B with Top 10, and C with Top 25 give the rows {A, B} and {C}.
			Array.Sort<Control>(controls, (x1, x2) => {
					return x1.Top - x2.Top;
			});

			var firstPass = true;
			var bottom = int.MinValue;
			var row = new List<Control>();
			var rows = new List<List<Control>>();

			// The first row is added in advance and firstPass stops a second empty row from being
			// opened by the first control.
			rows.Add(row);

			foreach (var control in controls) {
				if (control.Top > bottom) {
					if (!firstPass) {
						row = new List<Control>();
						rows.Add(row);
					}
					firstPass = false;
					bottom = control.Bottom;
				}
				row.Add(control);
			}

			rows.ForEach(r => {
				r.Sort((x1, x2) => {
						return x1.Left - x2.Left;
				});
			});

			// In right-to-left layouts the rows are listed bottom first, so that the caller's
			// reversal of the whole sequence gives the top row first, read from right to left.
			if (controls.Length > 0 && controls[0].Parent?.RightToLeft == RightToLeft.Yes) {
				rows.Reverse();
			}

			// The input array is overwritten in place with the row-by-row, left-to-right order and
			// then returned.
			var current = 0;
			rows.ForEach(r => {
				r.ForEach(c => {
					controls[current++] = c;
				});
			});

			return controls;
		}

		private static Control[] ArrangeInColumns(Control[] controls)
		{
			// This mirrors ArrangeInRows on the other axis. A column is cut when a control's Left
			// is past the Right of the control that opened the column, and each column is then
			// sorted by Top.
			Array.Sort(controls, (x1, x2) => {
					return x1.Left - x2.Left;
			});

			var firstPass = true;
			var right = int.MinValue;
			var column = new List<Control>();
			var columns = new List<List<Control>>();

			columns.Add(column);

			foreach (var control in controls) {
				if (control.Left > right) {
					if (!firstPass) {
						column = new List<Control>();
						columns.Add(column);
					}
					firstPass = false;
					right = control.Right;
				}
				column.Add(control);
			}

			columns.ForEach(c => {
				c.Sort((x1, x2) => {
						return x1.Top - x2.Top;
				});
			});

			var current = 0;
			columns.ForEach(r => {
				r.ForEach(c => {
					controls[current++] = c;
				});
			});

			return controls;
		}

		/// <summary>
		/// Assigns the tab order on the container.
		/// </summary>
		/// <param name="container">Target container.</param>
		/// <param name="direction">Assignment direction using the <see cref="TabOrderManagerDirection"/> enumeration.</param>
		/// <param name="tabIndex">Start value for the tab index assignment.</param>
		/// <param name="deep">Indicates if iterate the container children or not.</param>
		/// <returns>Returns the next tab index.</returns>
		/// <example>Assigning the tab order from design-time
		/// <code lang="C#">
		/// TabOrderManager.AssignTabOrder(panel, TabOrderManagerDirection.Default, 1, false);
		/// </code>
		/// </example>
		public static int AssignTabOrder(Control container, TabOrderManagerDirection direction, int tabIndex, bool deep)
		{
			// return the the last assigned tab index.
			if (!container.HasChildren) {
				return tabIndex;
			}
			
			if (direction == TabOrderManagerDirection.Default)
				return tabIndex;

			try {
				var controlArray = CollectSortedControls(container, direction);
				foreach (var control in controlArray) {
					if (IsTabbable(control)) {
						// On sited design-mode controls the index is set through the property
						// descriptor, so the designer records the change.
						if(control.Site?.DesignMode ?? false) {
							// don't muck up designmode.
							var prop = TypeDescriptor.GetProperties(control)["TabIndex"];
							if (prop != null) {
								prop.SetValue(control, tabIndex++);
							}
						}
						else {
							// assign the tab index explicitly in order 
							// to get the best perf for the TabIndex collection.
							control.TabIndex = tabIndex++;
						}

						// With deep set, each child container is numbered from 0 using the same
						// direction, with no per-container override.
						if (deep) {
							AssignTabOrder(control, direction, 0, deep);
						}
					}
				}
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}

			return tabIndex;
		}
	}
}
