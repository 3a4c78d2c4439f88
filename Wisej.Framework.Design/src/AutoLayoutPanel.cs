/*
 * Shows a small always-on-top form whose toolbar arranges the controls selected on a design
 * surface. Each layout button reads the toolbar state (spacing, margin toggle and alignment
 * choices), asks the selection for the container, the controls to move and the area to use, and
 * then calls the container's LayoutChildren between BeginTransaction and CommitTransaction. That
 * pairing makes the move one undo step and raises change notifications for the Bounds of every
 * moved control. Colours come from the IDE theme at construction and switch between an active and
 * an inactive set as the window gains or loses focus. A title label and a close button take the
 * place of the standard caption, and Windows itself runs the drag when the label is pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;
using EnvDTE;

namespace Wisej.Design
{
	/// <summary>
	/// Borderless-captioned tool window that applies one layout action to the current designer
	/// selection, each action a single undoable transaction.
	/// </summary>
	public class AutoLayoutPanel : System.Windows.Forms.Form
	{

		#region Fields

		EnvDTE.DTE dte;
		System.Windows.Forms.Control surface;
		/// <summary>
		/// All three services come from the host passed to the three-argument constructor. With the
		/// parameterless constructor they stay null, so the layout handlers, which read the
		/// selection and raise change events, need the host version.
		/// </summary>
		IDesignerHost designerHost;
		ISelectionService selectionService;
		IComponentChangeService changeService;

		#endregion

		#region Fields - Window Style

		/// <summary>
		/// Defaults used when the IDE theme supplies no colour for a key.
		/// </summary>
		private Color titleBarActive = SystemColors.ActiveCaption;
		private Color titleBarActiveText = SystemColors.ActiveCaptionText;
		private Color titleBarInactive = SystemColors.InactiveCaption;
		private Color titleBarInactiveText = SystemColors.InactiveCaptionText;
		private Color toolWindowBorder = Color.LightGray;
		private Color toolWindowText = SystemColors.WindowText;
		private Color toolWindowBackground = SystemColors.Window;
		private Color toolWindowButtonHover = SystemColors.Highlight;
		private Color toolWindowButtonDown = SystemColors.HotTrack;

		#endregion

		#region Fields - Unsafe Window ToolStrip

		/// <summary>
		/// These form the caption hit that labelTitle_MouseDown sends, so a press on the label is
		/// handled as a press on a title bar.
		/// </summary>
		private const int HTCAPTION = 0x2;
		private const int WM_NCLBUTTONDOWN = 0xA1;

		[DllImport("user32.dll")]
		static extern bool EnableWindow(IntPtr hWnd, bool enable);

		/// <summary>
		/// Ends the label's mouse capture, which would otherwise keep the caption message from
		/// starting a drag.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool ReleaseCapture();

		/// <summary>
		/// Sends the message and waits for it, so the window drag has finished before
		/// labelTitle_MouseDown returns.
		/// </summary>
		[DllImport("user32.dll")]
		static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		#endregion

		#region Constructors

		/// <summary>
		/// Builds only the controls. No host is stored, so every lookup through GetService returns
		/// null.
		/// </summary>
		public AutoLayoutPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The order matters: the host first, then the services and the toolstrip renderer (both
		/// looked up through the host), then the theme colours, and last the applied colours that
		/// depend on them.
		/// </summary>
		public AutoLayoutPanel(System.Windows.Forms.Control surface, IDesignerHost host, DTE dte)
		{
			InitializeComponent();

			this.dte = dte;
			this.surface = surface;
			// Must be assigned before the GetService calls below, since GetService returns null
			// while designerHost is null.
			this.designerHost = host;
			this.selectionService = (ISelectionService)this.GetService(typeof(ISelectionService));
			this.changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

			// Needs designerHost to be set already, because the IUIService it passes on is looked
			// up through the host.
			this.AdjustToolStripRendering();

			// Each call replaces its SystemColors default only when the theme supplies a colour
			// for that key, so a theme that lacks some keys gives a mix of themed and system
			// colours.
			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("TitleBarActiveGradientBeginColorKey"),
				ref titleBarActive
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveGradientBeginColorKey"),
				ref titleBarInactive
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("TitleBarActiveTextColorKey"),
				ref titleBarActiveText
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveTextColorKey"),
				ref titleBarInactiveText
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("ToolWindowBorderColorKey"),
				ref toolWindowBorder
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("ToolWindowTextColorKey"),
				ref toolWindowText
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("ToolWindowBackgroundColorKey"),
				ref toolWindowBackground
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonHoverActiveColorKey"),
				ref toolWindowButtonHover
			);

			this.GetThemeColor(
				VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonDownColorKey"),
				ref toolWindowButtonDown
			);

			// The form takes the tool window text and background, so the toolbar and the body
			// match the IDE theme.
			this.ForeColor = this.toolWindowText;
			this.BackColor = this.toolWindowBackground;

			// These are the close button's colours until the first activation or deactivation.
			// OnActivated and OnDeactivate then set them again from the active or inactive title
			// colours.
			this.buttonClose.ForeColor = this.titleBarActiveText;
			this.buttonClose.FlatAppearance.MouseDownBackColor = System.Windows.Forms.ControlPaint.Light(this.titleBarActive);
			this.buttonClose.FlatAppearance.MouseOverBackColor = System.Windows.Forms.ControlPaint.Dark(this.titleBarActive);
			// Recolours the close glyph against the active title colour, so it stays visible on
			// the themed caption.
			this.buttonClose.Image = VisualStudioUtils.GetThemedBitmap((Bitmap)this.buttonClose.Image, titleBarActive);
		}

		/// <summary>
		/// The toolstrip gets the IDE's IUIService, or null when there is no host.
		/// </summary>
		private void AdjustToolStripRendering()
		{
			this.toolStrip.UpdateToolStripUI((IUIService)GetService(typeof(IUIService)));
		}

		/// <summary>
		/// Takes the place of the component's own lookup in this class, so services come from the
		/// designer host and not from the form's site.
		/// </summary>
		protected object GetService(Type type)
		{
			if (this.designerHost != null)
				return this.designerHost.GetService(type);

			return null;
		}

		/// <summary>
		/// Leaves the colour unchanged when the theme gives an empty colour, so the SystemColors
		/// defaults remain. Returns whether it changed.
		/// </summary>
		protected bool GetThemeColor(object key, ref Color color)
		{
			// Relies on the theme returning Color.Empty for a missing key. That result leaves the
			// ref argument untouched and returns false.
			var updatedColor = key.GetThemedColor();
			if (updatedColor.IsEmpty)
				return false;

			color = updatedColor;
			return true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Switches the caption label and the close button to the active palette. The close
		/// button's pressed colour is darker than the caption and its hover colour is lighter.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			this.labelTitle.BackColor = this.titleBarActive;
			this.buttonClose.BackColor = this.titleBarActive;

			this.labelTitle.ForeColor = this.titleBarActiveText;
			this.buttonClose.ForeColor = this.titleBarActiveText;

			this.buttonClose.FlatAppearance.MouseDownBackColor = System.Windows.Forms.ControlPaint.Dark(this.titleBarActive);
			this.buttonClose.FlatAppearance.MouseOverBackColor = System.Windows.Forms.ControlPaint.Light(this.titleBarActive);

			// The first click on an inactive window only activates it. That click is replayed on
			// the item under the cursor, converted to toolstrip coordinates because item bounds
			// are relative to the toolstrip.
			Point cursorPosition = System.Windows.Forms.Control.MousePosition;
			// Example: with the cursor at client point (40,30) and the toolstrip at (0,20), the
			// point tested against item bounds is (40,10).
			cursorPosition = this.PointToClient(cursorPosition);
			cursorPosition.X -= this.toolStrip.Left;
			cursorPosition.Y -= this.toolStrip.Top;

			// find a toolstrip item under the cursor.
			foreach (var item in this.toolStrip.Items.OfType<System.Windows.Forms.ToolStripItem>())
			{
				// The check runs on every activation, so an item is clicked whenever the cursor
				// lies over it at that moment. Only the first matching item in toolbar order is
				// clicked.
				if (item.Bounds.Contains(cursorPosition))
				{
					item.PerformClick();
					return;
				}
			}
		}

		/// <summary>
		/// Switches to the inactive caption palette, using the same dark-pressed and light-hover
		/// rule as OnActivated.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			this.labelTitle.BackColor = this.titleBarInactive;
			this.buttonClose.BackColor = this.titleBarInactive;

			this.labelTitle.ForeColor = this.titleBarInactiveText;
			this.buttonClose.ForeColor = this.titleBarInactiveText;

			this.buttonClose.FlatAppearance.MouseDownBackColor = System.Windows.Forms.ControlPaint.Dark(this.titleBarInactive);
			this.buttonClose.FlatAppearance.MouseOverBackColor = System.Windows.Forms.ControlPaint.Light(this.titleBarInactive);
		}

		#endregion

		#region Window Style

		/// <summary>
		/// Only the left button starts a drag. Other buttons leave the label's normal handling
		/// alone.
		/// </summary>
		private void labelTitle_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// The label holds mouse capture after the press. Releasing it and sending a
				// caption hit makes Windows run its own window drag, standing in for the hidden
				// title bar.
				ReleaseCapture();
				SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
			}
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			// Disposing closes the form as well, so this instance cannot be shown again.
			this.Dispose();
		}

		#endregion

		#region Window Layout

		/// <summary>
		/// All seven layout handlers follow this pattern: read the toolbar and the selection, stop
		/// on an invalid selection, open the transaction, lay out, then commit. The commit sits in
		/// finally, so the Changed notifications and the commit still run if LayoutChildren throws.
		/// </summary>
		private void layoutHorizontally_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			// The spacing, margin and alignment values are read once, at click time, and apply
			// only to this layout.
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			// Computed before any bounds change. Spacing is added only horizontally for this
			// layout.
			Rectangle viewArea = this.GetViewArea(true, false);
			DesignerTransaction transaction = null;

			// Checked before the transaction opens, so an invalid selection leaves no empty undo
			// step.
			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			// Runs outside the try: if it throws or the checkout is cancelled, the layout and commit
			// are skipped.
			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Passes an Orientation, so the selected controls are arranged in a row along the
				// horizontal axis.
				parent.LayoutChildren(children, Wisej.Web.Orientation.Horizontal, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		/// <summary>
		/// The same as layoutHorizontally_Click, but the controls are arranged top to bottom.
		/// </summary>
		private void layoutVertically_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			// Spacing is added to the view area only vertically, matching the direction of this
			// layout.
			Rectangle viewArea = this.GetViewArea(false, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				parent.LayoutChildren(children, Wisej.Web.Orientation.Vertical, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		/// <summary>
		/// The dock handlers pass a DockStyle in place of an Orientation, and they add spacing to
		/// the view area on both axes.
		/// </summary>
		private void dockLeft_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			Rectangle viewArea = this.GetViewArea(true, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Docks the controls to the left edge of the view area.
				parent.LayoutChildren(children, Wisej.Web.DockStyle.Left, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		private void dockRight_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			Rectangle viewArea = this.GetViewArea(true, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Docks the controls to the right edge of the view area.
				parent.LayoutChildren(children, Wisej.Web.DockStyle.Right, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		private void dockBottom_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			Rectangle viewArea = this.GetViewArea(true, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Docks the controls to the bottom edge of the view area.
				parent.LayoutChildren(children, Wisej.Web.DockStyle.Bottom, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		private void dockTop_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			Rectangle viewArea = this.GetViewArea(true, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Docks the controls to the top edge of the view area.
				parent.LayoutChildren(children, Wisej.Web.DockStyle.Top, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		private void dockFill_Click(object sender, EventArgs e)
		{
			var parent = this.GetParent();
			var spacing = this.GetSpacing();
			var children = this.GetChildren();
			var useMargins = this.GetUseMargins();
			var horizontalAlignment = this.GetHorizontalAlignment();
			var verticalAlignment = this.GetVerticalAlignment();
			Rectangle viewArea = this.GetViewArea(true, true);
			DesignerTransaction transaction = null;

			if (parent == null || viewArea.IsEmpty || children == null || children.Count == 0)
				return;

			if (!this.BeginTransaction(out transaction, children))
				return;
			try
			{
				// Makes the controls fill the view area.
				parent.LayoutChildren(children, Wisej.Web.DockStyle.Fill, viewArea, spacing, useMargins, horizontalAlignment, verticalAlignment);
			}
			finally
			{
				this.CommitTransaction(transaction, children);
			}
		}

		/// <summary>
		/// CheckOnClick is not set, so the check state is toggled here.
		/// </summary>
		private void useMargins_Click(object sender, EventArgs e)
		{
			// The button starts checked, as set in InitializeComponent, so margins are used until
			// the user turns them off.
			this.useMargins.Checked = !this.useMargins.Checked;
		}

		/// <summary>
		/// Copying the image is what records the selection that GetHorizontalAlignment reads.
		/// </summary>
		private void horizontalAlignment_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			this.horizontalAlignment.Image = e.ClickedItem.Image;
		}

		private void verticalAlignment_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			// Works like the horizontal handler: GetVerticalAlignment reads the copied image to
			// find the choice.
			this.verticalAlignment.Image = e.ClickedItem.Image;
		}

		private void spacing_TextUpdate(object sender, EventArgs e)
		{
			// Rewrites typed text as the parsed number, so "abc" becomes "0".
			this.spacing.Text = GetSpacing().ToString();
		}

		/// <summary>
		/// One selected control means "arrange its children"; several mean "arrange these", and
		/// non-Wisej components are skipped. Returns null when a single selection is not a Wisej
		/// control.
		/// </summary>
		private ICollection<Wisej.Web.Control> GetChildren()
		{
			// The selection is read again on every call, so GetChildren, GetParent and GetViewArea
			// each see the selection as it is at click time.
			var components = this.selectionService.GetSelectedComponents();
			if (components.Count == 1)
			{
				// In the single-selection case the container's Controls are copied into a new list
				// with ToList, so the layout works on a fixed set of children.
				foreach (object obj in components)
				{
					var parent = obj as Wisej.Web.Control;
					if (parent != null)
						return ((IEnumerable<Wisej.Web.Control>)parent.Controls).ToList();
				}
			}
			else
			{
				// This branch also covers an empty selection, which returns an empty list, so
				// every handler stops before opening a transaction.
				List<Wisej.Web.Control> result = new List<Wisej.Web.Control>();
				foreach (object obj in components)
				{
					var child = obj as Wisej.Web.Control;
					if (child != null)
						result.Add(child);
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Follows the same selection rule as GetChildren. With several selected, the first Wisej
		/// control's parent is used.
		/// </summary>
		private Wisej.Web.Control GetParent()
		{
			// With nothing selected the loop finds no control and returns null. A selection of
			// only non-Wisej components returns null in the same way.
			var components = this.selectionService.GetSelectedComponents();
			if (components.Count == 1)
			{
				foreach (object obj in components)
				{
					var parent = obj as Wisej.Web.Control;
					if (parent != null)
						return parent;
				}
			}
			else
			{
				foreach (object obj in components)
				{
					var child = obj as Wisej.Web.Control;
					if (child != null)
						return child.Parent;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the area the children are arranged in, or Rectangle.Empty when the selection
		/// cannot be laid out.
		/// </summary>
		private Rectangle GetViewArea(bool horizontal, bool vertical)
		{
			// The horizontal and vertical flags only affect the multi-selection branch. A single
			// non-Wisej selection leaves the area empty.
			var viewArea = Rectangle.Empty;
			var components = this.selectionService.GetSelectedComponents();
			// With one selected control, that control is the container and its DisplayRectangle is
			// used unchanged. Spacing and margins are not added here; they only reach
			// LayoutChildren.
			if (components.Count == 1)
			{
				foreach (object obj in components)
				{
					var parent = obj as Wisej.Web.Control;
					if (parent != null)
					{
						viewArea = parent.DisplayRectangle;
					}
				}
			}
			else
			{
				// When no Wisej control is among several selected components, the accumulator is
				// never filled. The handlers still stop, because GetChildren then returns an empty
				// list.
				Wisej.Web.Control parent = null;
				System.Windows.Forms.Padding childMargins = System.Windows.Forms.Padding.Empty;
				// The rectangle is reused as an accumulator: X and Y collect the smallest Left and
				// Top, while Width and Height temporarily hold the largest Right and Bottom.
				// Starting Width and Height at int.MinValue lets the first child's Right and
				// Bottom win Math.Max.
				viewArea = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
				foreach (object obj in components)
				{
					var child = obj as Wisej.Web.Control;
					if (child != null)
					{
						// The parent of the first Wisej control sets the parent that every later
						// control is checked against.
						parent = parent ?? child.Parent;
						if (child.Parent != parent)
						{
							// children from different parents can't be laid out together.
							viewArea = Rectangle.Empty;
							// Every layout handler treats an empty area as nothing to do.
							return viewArea;
						}

						// For each edge the margin kept is that of the last control that extended
						// the area at that edge. For example, a control at Left 10 with margin 3,
						// then one at Left 5 with margin 7, gives a left margin of 7.
						Wisej.Web.Padding margin = child.Margin;
						// These comparisons run before the bounds are updated below, so each one
						// sees only the area built from earlier children.
						if (child.Left < viewArea.Left)
							childMargins.Left = margin.Left;
						if (child.Top < viewArea.Top)
							childMargins.Top = margin.Top;
						if (child.Bottom > viewArea.Bottom)
							childMargins.Bottom = margin.Bottom;
						if (child.Right > viewArea.Right)
							childMargins.Right = margin.Right;

						viewArea.X = Math.Min(viewArea.Left, child.Left);
						viewArea.Y = Math.Min(viewArea.Top, child.Top);
						viewArea.Width = Math.Max(viewArea.Width, child.Right);
						viewArea.Height = Math.Max(viewArea.Height, child.Bottom);
					}
				}

				// Turns the stored Right and Bottom into sizes. For children at (10,20,30x40) and
				// (50,20,30x40): X=10, Y=20, Width 80-10=70, Height 60-20=40.
				viewArea.Width -= viewArea.X;
				viewArea.Height -= viewArea.Y;

				// Read here again so that the area grows by the same spacing and margin choice
				// that the handler then passes to LayoutChildren.
				var spacing = this.GetSpacing();
				var useMargins = this.GetUseMargins();

				// Spacing is added on both sides of each requested axis only. With spacing 5, the
				// example above becomes X=5, Width=80.
				if (horizontal)
				{
					viewArea.X -= spacing;
					viewArea.Width += spacing * 2;
				}

				if (vertical)
				{
					viewArea.Y -= spacing;
					viewArea.Height += spacing * 2;
				}

				if (useMargins)
				{
					// Horizontal is the left plus the right margin. With margins of 3 on the left
					// and 4 on the right, X moves left by 3 and Width grows by 7.
					viewArea.X -= childMargins.Left;
					viewArea.Width += childMargins.Horizontal;

					viewArea.Y -= childMargins.Top;
					viewArea.Height += childMargins.Vertical;
				}
			}
			return viewArea;
		}

		private bool GetUseMargins()
		{
			return this.useMargins.Checked;
		}

		/// <summary>
		/// TryParse leaves 0 on non-numeric text, so invalid input means no spacing. Negative
		/// numbers pass through.
		/// </summary>
		private int GetSpacing()
		{
			int result = 0;
			// A failed parse still writes 0 to the result, so "15" gives 15, while "1.5" or an
			// empty box gives 0.
			int.TryParse(this.spacing.Text, out result);
			return result;
		}

		/// <summary>
		/// The split button shows the chosen item's image, and the alignment is found by comparing
		/// image references. Any image that matches neither Right nor Center means Left.
		/// </summary>
		private Wisej.Web.HorizontalAlignment GetHorizontalAlignment()
		{
			// The comparison is by object reference, so only the exact Image object taken from a
			// menu item matches. A copy of it would read as Left.
			if (this.horizontalAlignment.Image == this.alignRight.Image)
				return Wisej.Web.HorizontalAlignment.Right;
			else if (this.horizontalAlignment.Image == this.alignCenter.Image)
				return Wisej.Web.HorizontalAlignment.Center;
			else
				return Wisej.Web.HorizontalAlignment.Left;
		}

		/// <summary>
		/// The same rule as horizontal alignment: Bottom or Middle by image reference, otherwise
		/// Top.
		/// </summary>
		private Wisej.Web.VerticalAlignment GetVerticalAlignment()
		{
			if (this.verticalAlignment.Image == this.alignBottom.Image)
				return Wisej.Web.VerticalAlignment.Bottom;
			else if (this.verticalAlignment.Image == this.alignMiddle.Image)
				return Wisej.Web.VerticalAlignment.Middle;
			else
				return Wisej.Web.VerticalAlignment.Top;
		}

		/// <summary>
		/// Opens the undo unit and raises OnComponentChanging for Bounds on every child, which must
		/// happen before any child moves. Returns false when the user cancels the checkout.
		/// </summary>
		private bool BeginTransaction(out DesignerTransaction transaction, ICollection<Wisej.Web.Control> children)
		{
			// Set before the try because the out parameter must be assigned on every path,
			// including the rethrow.
			transaction = null;
			try
			{
				transaction = this.designerHost.CreateTransaction(SR.GetString("AutoLayoutControls"));
			}
			catch (CheckoutException cex)
			{
				// A cancelled checkout returns false, so the calling handler stops quietly before
				// the layout runs; other checkout errors are rethrown.
				if (cex == CheckoutException.Canceled)
				{
					transaction?.Cancel();
					return false;
				}
				throw;
			}

			try
			{
				foreach (Wisej.Web.Control child in children)
				{
					// Uses the Bounds property descriptor, so the undo unit records each control's
					// position and size before the layout moves it.
					this.changeService.OnComponentChanging(child, TypeDescriptor.GetProperties(child)["Bounds"]);
				}
			}
			catch (Exception ex)
			{
				// Cancels the transaction that was already opened, so a failure partway through
				// the changing notifications leaves no half-built undo unit.
				transaction?.Cancel();
				if (ex == CheckoutException.Canceled)
					return false;
				throw;
			}
			return true;
		}

		/// <summary>
		/// Raises OnComponentChanged for Bounds on every child, then commits; without a transaction
		/// only the notifications are raised.
		/// </summary>
		private void CommitTransaction(DesignerTransaction transaction, ICollection<Wisej.Web.Control> children)
		{
			// Uses the same children collection that BeginTransaction notified, so every Changing
			// is matched by a Changed. The old and new values are passed as null.
			foreach (Wisej.Web.Control child in children)
			{
				this.changeService.OnComponentChanged(child, TypeDescriptor.GetProperties(child)["Bounds"], null, null);
			}

			// Commits after the notifications, so the undo unit closes with every changed control
			// recorded.
			if (transaction != null)
				transaction.Commit();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Frees the designer container before the form's own cleanup, which also runs when
		/// buttonClose_Click calls Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer generated members

		/// <summary>
		/// The container stays null here because InitializeComponent creates none, so the check in
		/// Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton layoutHorizontally;
		private System.Windows.Forms.ToolStripButton layoutVertically;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton useMargins;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSplitButton horizontalAlignment;
		private System.Windows.Forms.ToolStripMenuItem alignLeft;
		private System.Windows.Forms.ToolStripMenuItem alignCenter;
		private System.Windows.Forms.ToolStripMenuItem alignRight;
		private System.Windows.Forms.ToolStripSplitButton verticalAlignment;
		private System.Windows.Forms.ToolStripMenuItem alignTop;
		private System.Windows.Forms.ToolStripMenuItem alignMiddle;
		private System.Windows.Forms.ToolStripMenuItem alignBottom;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripComboBox spacing;
		private System.Windows.Forms.ToolStripButton dockLeft;
		private System.Windows.Forms.ToolStripButton dockRight;
		private System.Windows.Forms.ToolStripButton dockBottom;
		private System.Windows.Forms.ToolStripButton dockTop;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.ToolStripButton dockFill;

		/// <summary>
		/// The order in which the items are added sets the toolbar order, which is also the order
		/// OnActivated tests for a hit. The seven layout handlers, the margin toggle, the alignment
		/// dropdowns, the spacing box and the caption controls are all wired here. Sizes, images
		/// and texts come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoLayoutPanel));
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.layoutHorizontally = new System.Windows.Forms.ToolStripButton();
			this.layoutVertically = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.dockLeft = new System.Windows.Forms.ToolStripButton();
			this.dockRight = new System.Windows.Forms.ToolStripButton();
			this.dockBottom = new System.Windows.Forms.ToolStripButton();
			this.dockTop = new System.Windows.Forms.ToolStripButton();
			this.dockFill = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.useMargins = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.horizontalAlignment = new System.Windows.Forms.ToolStripSplitButton();
			this.alignLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.alignCenter = new System.Windows.Forms.ToolStripMenuItem();
			this.alignRight = new System.Windows.Forms.ToolStripMenuItem();
			this.verticalAlignment = new System.Windows.Forms.ToolStripSplitButton();
			this.alignTop = new System.Windows.Forms.ToolStripMenuItem();
			this.alignMiddle = new System.Windows.Forms.ToolStripMenuItem();
			this.alignBottom = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.spacing = new System.Windows.Forms.ToolStripComboBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.CanOverflow = false;
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layoutHorizontally,
            this.layoutVertically,
            this.toolStripSeparator1,
            this.dockLeft,
            this.dockRight,
            this.dockBottom,
            this.dockTop,
            this.dockFill,
            this.toolStripSeparator4,
            this.useMargins,
            this.toolStripSeparator2,
            this.horizontalAlignment,
            this.verticalAlignment,
            this.toolStripSeparator3,
            this.toolStripLabel1,
            this.spacing});
			this.toolStrip.Name = "toolStrip";
			// 
			// layoutHorizontally
			// 
			this.layoutHorizontally.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.layoutHorizontally, "layoutHorizontally");
			this.layoutHorizontally.Margin = new System.Windows.Forms.Padding(0);
			this.layoutHorizontally.Name = "layoutHorizontally";
			this.layoutHorizontally.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.layoutHorizontally.Click += new System.EventHandler(this.layoutHorizontally_Click);
			// 
			// layoutVertically
			// 
			this.layoutVertically.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.layoutVertically, "layoutVertically");
			this.layoutVertically.Margin = new System.Windows.Forms.Padding(0);
			this.layoutVertically.Name = "layoutVertically";
			this.layoutVertically.Click += new System.EventHandler(this.layoutVertically_Click);
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// dockLeft
			// 
			this.dockLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.dockLeft, "dockLeft");
			this.dockLeft.Margin = new System.Windows.Forms.Padding(0);
			this.dockLeft.Name = "dockLeft";
			this.dockLeft.Click += new System.EventHandler(this.dockLeft_Click);
			// 
			// dockRight
			// 
			this.dockRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.dockRight, "dockRight");
			this.dockRight.Margin = new System.Windows.Forms.Padding(0);
			this.dockRight.Name = "dockRight";
			this.dockRight.Click += new System.EventHandler(this.dockRight_Click);
			// 
			// dockBottom
			// 
			this.dockBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.dockBottom, "dockBottom");
			this.dockBottom.Margin = new System.Windows.Forms.Padding(0);
			this.dockBottom.Name = "dockBottom";
			this.dockBottom.Click += new System.EventHandler(this.dockBottom_Click);
			// 
			// dockTop
			// 
			this.dockTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.dockTop, "dockTop");
			this.dockTop.Margin = new System.Windows.Forms.Padding(0);
			this.dockTop.Name = "dockTop";
			this.dockTop.Click += new System.EventHandler(this.dockTop_Click);
			// 
			// dockFill
			// 
			this.dockFill.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.dockFill, "dockFill");
			this.dockFill.Name = "dockFill";
			this.dockFill.Click += new System.EventHandler(this.dockFill_Click);
			// 
			// toolStripSeparator4
			// 
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// useMargins
			// 
			this.useMargins.Checked = true;
			this.useMargins.CheckState = System.Windows.Forms.CheckState.Checked;
			this.useMargins.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.useMargins, "useMargins");
			this.useMargins.Margin = new System.Windows.Forms.Padding(0);
			this.useMargins.Name = "useMargins";
			this.useMargins.Click += new System.EventHandler(this.useMargins_Click);
			// 
			// toolStripSeparator2
			// 
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// horizontalAlignment
			// 
			this.horizontalAlignment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.horizontalAlignment.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alignLeft,
            this.alignCenter,
            this.alignRight});
			resources.ApplyResources(this.horizontalAlignment, "horizontalAlignment");
			this.horizontalAlignment.Margin = new System.Windows.Forms.Padding(0);
			this.horizontalAlignment.Name = "horizontalAlignment";
			this.horizontalAlignment.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.horizontalAlignment_DropDownItemClicked);
			// 
			// alignLeft
			// 
			resources.ApplyResources(this.alignLeft, "alignLeft");
			this.alignLeft.Name = "alignLeft";
			// 
			// alignCenter
			// 
			resources.ApplyResources(this.alignCenter, "alignCenter");
			this.alignCenter.Name = "alignCenter";
			// 
			// alignRight
			// 
			resources.ApplyResources(this.alignRight, "alignRight");
			this.alignRight.Name = "alignRight";
			// 
			// verticalAlignment
			// 
			this.verticalAlignment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.verticalAlignment.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alignTop,
            this.alignMiddle,
            this.alignBottom});
			resources.ApplyResources(this.verticalAlignment, "verticalAlignment");
			this.verticalAlignment.Margin = new System.Windows.Forms.Padding(0);
			this.verticalAlignment.Name = "verticalAlignment";
			this.verticalAlignment.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.verticalAlignment_DropDownItemClicked);
			// 
			// alignTop
			// 
			resources.ApplyResources(this.alignTop, "alignTop");
			this.alignTop.Name = "alignTop";
			// 
			// alignMiddle
			// 
			resources.ApplyResources(this.alignMiddle, "alignMiddle");
			this.alignMiddle.Name = "alignMiddle";
			// 
			// alignBottom
			// 
			resources.ApplyResources(this.alignBottom, "alignBottom");
			this.alignBottom.Name = "alignBottom";
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripLabel1.Name = "toolStripLabel1";
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			// 
			// spacing
			// 
			this.spacing.DropDownWidth = 75;
			this.spacing.Items.AddRange(new object[] {
            resources.GetString("spacing.Items"),
            resources.GetString("spacing.Items1"),
            resources.GetString("spacing.Items2"),
            resources.GetString("spacing.Items3")});
			this.spacing.Margin = new System.Windows.Forms.Padding(0);
			this.spacing.Name = "spacing";
			resources.ApplyResources(this.spacing, "spacing");
			this.spacing.TextUpdate += new System.EventHandler(this.spacing_TextUpdate);
			// 
			// labelTitle
			// 
			this.labelTitle.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseDown);
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.buttonClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveCaption;
			this.buttonClose.FlatAppearance.BorderSize = 0;
			this.buttonClose.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.HotTrack;
			this.buttonClose.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Highlight;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabStop = false;
			this.buttonClose.UseVisualStyleBackColor = false;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// AutoLayoutPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "AutoLayoutPanel";
			this.TopMost = true;
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
