/*
 * Serves as the abstract base for controls built on ScrollableControl, with most per-control flags
 * packed into one 64-bit `state` field that the STATE_ constants index. Many inherited WinForms
 * members are hidden from designers; some forward to the base, and others return fixed values or
 * drop what is assigned. Several protected overrides forward to internal virtual "Internal"
 * members, so derived types change behaviour by overriding those instead. Right-to-left is
 * resolved from two state bits, the parent and the application setting. Scaling resizes bounds,
 * margin, padding and min/max sizes itself, and then scales any ControlBase children.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Design;
using Wisej.Web.Layout;

namespace Wisej.Base
{
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ControlBase: ScrollableControl, IBindableComponent
	{

		/// <summary>
		/// A static constructor runs once, before the first instance is created or any static
		/// member is used, so PlatformLayer.Initialize has always run before any ControlBase
		/// constructor body executes.
		/// </summary>
		static ControlBase()
		{
			PlatformLayer.Initialize();
		}

		/// <summary>
		/// Constructor for the Control class
		/// </summary>
		public ControlBase() : base()
		{
			// ContainerControl and UserPaint are switched off and Selectable and
			// SupportsTransparentBackColor switched on through the SetStyle wrapper declared
			// below.
			SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint, false);
			SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);

			// The OR'd mask sets these five flags together. Starting with STATE_RTLINHERIT makes
			// RightToLeftInternal report Inherit until a value is assigned, so a new control
			// follows its parent's direction.
			state[STATE_VISIBLE | STATE_TABSTOP | STATE_RTLINHERIT | STATE_CAUSESVALIDATION | STATE_UPDATEFONT] = true;
		}
		#region methods

		#region def overrides

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
		}
		#endregion

		/// <summary>
		/// Reports the assembly that contains ControlBase. It is virtual, so a derived type can
		/// report a different assembly.
		/// </summary>
		internal virtual Assembly LicenseAssembly
		{
			get { return typeof(ControlBase).Assembly; }
		}
		#endregion

		#region Hidden properties

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override bool DoubleBuffered
		{
			get
			{
				// Always reads false, and the setter discards whatever is assigned.
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool IsAccessible
		{
			get
			{
				// Always reads false, and assignments are ignored.
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoScroll
		{
			get
			{
				return base.AutoScroll;
			}
			set
			{
				base.AutoScroll = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size AutoScrollMargin
		{
			get
			{
				return base.AutoScrollMargin;
			}
			set
			{
				base.AutoScrollMargin = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size AutoScrollMinSize
		{
			get
			{
				return base.AutoScrollMinSize;
			}
			set
			{
				base.AutoScrollMinSize = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point AutoScrollPosition
		{
			get
			{
				return base.AutoScrollPosition;
			}
			set
			{
				base.AutoScrollPosition = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Point AutoScrollOffset
		{
			get
			{
				// Always reads Point.Empty, and assigned offsets are dropped.
				return Point.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets the binding context for the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new virtual Wisej.Web.BindingContext BindingContext
		{
			get
			{
				// The explicit cast passes null through but throws InvalidCastException if the
				// base holds a BindingContext of another type.
				return (Wisej.Web.BindingContext)base.BindingContext;
			}
			set
			{
				base.BindingContext = value;
			}
		}

		/// <summary>
		/// The explicit interface member routes IBindableComponent callers through the typed
		/// property above. Its setter casts, so assigning a plain
		/// System.Windows.Forms.BindingContext that is not a Wisej.Web.BindingContext throws
		/// InvalidCastException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		System.Windows.Forms.BindingContext IBindableComponent.BindingContext
		{
			get
			{
				return BindingContext;
			}
			set
			{
				BindingContext = (Wisej.Web.BindingContext)value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual bool VScroll
		{
			// Re-exposes the base flag read-only and virtual, so derived controls can report their
			// own scroll state.
			get
			{
				return base.VScroll;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual bool HScroll
		{
			get
			{
				return base.HScroll;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get
			{
				// Derived types override LayoutEngineInternal rather than this property. If the
				// engine returned is DefaultLayoutEngine.Instance it is swapped for
				// DefaultLayoutEngine.Default; any other engine is returned unchanged.
				System.Windows.Forms.Layout.LayoutEngine layoutEngine = LayoutEngineInternal;
				if (layoutEngine == DefaultLayoutEngine.Instance)
				{
					layoutEngine = DefaultLayoutEngine.Default;
				}
				return layoutEngine;
			}
		}

		internal virtual System.Windows.Forms.Layout.LayoutEngine LayoutEngineInternal
		{
			get
			{
				return base.LayoutEngine;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override Padding DefaultPadding
		{
			get
			{
				// Routed through DefaultPaddingInternal so derived types can supply a default
				// without overriding this protected member.
				return DefaultPaddingInternal;
			}
		}

		internal virtual Padding DefaultPaddingInternal
		{
			get
			{
				return base.DefaultPadding;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RightToLeft RightToLeft
		{
			get
			{
				// A stored Yes or No wins outright. Inherit resolves to the parent's RightToLeft,
				// which may itself inherit further up the chain, or to the application setting
				// when there is no parent. For example, an inheriting control inside a parent set
				// to Yes returns Yes, and a detached one returns No while Application.RightToLeft
				// is false.
				if (RightToLeftInternal == RightToLeft.Inherit)
				{
					Control p = Parent;
					if (p != null)
					{
						return p.RightToLeft;
					}
					else
					{
						if (Wisej.Web.Application.RightToLeft)
						{
							return RightToLeft.Yes;
						}
						else
						{
							return RightToLeft.No;
						}
					}
				}
				else
				{
					return RightToLeftInternal;
				}
			}

			set
			{
				// The comparison uses the stored value, not the resolved one. Assigning Inherit to
				// a control that already inherits does nothing, even if the parent has since
				// changed.
				if (RightToLeftInternal != value)
				{
					RightToLeftInternal = value;

					// Layout is suspended so layout requests raised by the change handlers do not
					// each run a pass before the flags and handle settle.
					SuspendLayout();

					try
					{
						if (DesignMode)
							RecreateHandle();

						OnRightToLeftChanged(EventArgs.Empty);
					}
					finally
					{
						// This is in finally, so even if OnRightToLeftChanged throws, layout
						// resumes without an implicit pass. One explicit pass then runs, naming
						// RightToLeft as the affected property.
						ResumeLayout(false);
						PerformLayout(this, PropertyNames.RightToLeft);
					}

					Update();
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal RightToLeft RightToLeftInternal
		{
			get
			{
				// Two bits encode three values. The inherit bit is tested first, so it takes
				// precedence over STATE_RTLMODE if both were ever set.
				if (state[STATE_RTLINHERIT])
				{
					return RightToLeft.Inherit;
				}
				else if (state[STATE_RTLMODE])
				{
					return RightToLeft.Yes;
				}
				else
				{
					return RightToLeft.No;
				}
			}

			set
			{
				// Both bits are written on every assignment so exactly one state is encoded: Yes
				// sets MODE and clears INHERIT, No clears both, and Inherit sets INHERIT and
				// clears MODE.
				state[STATE_RTLMODE] = (value == RightToLeft.Yes);
				state[STATE_RTLINHERIT] = (value == RightToLeft.Inherit);
			}
		}

		#endregion

		#region Hidden non-browsable properties

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMirrored
		{
			get
			{
				// Requires both the STATE_RTLLAYOUT flag and a resolved direction of Yes. A
				// control that inherits can therefore be mirrored through its parent's setting.
				return (state[STATE_RTLLAYOUT] && RightToLeft == RightToLeft.Yes);
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RecreatingHandle
		{
			get
			{
				// Always reports false.
				return false;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MinimumSize
		{
			get
			{
				// While STATE_IGNOREMINMAXSIZE is set this reads Size.Empty. The setter still
				// stores into the base, so the stored limit reappears once the flag is cleared.
				if (state[STATE_IGNOREMINMAXSIZE])
				{
					return Size.Empty;
				}
				else
				{
					return base.MinimumSize;
				}
			}
			set
			{
				base.MinimumSize = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MaximumSize
		{
			get
			{
				// Same rule as MinimumSize: the flag masks the stored maximum only on read.
				if (state[STATE_IGNOREMINMAXSIZE])
				{
					return Size.Empty;
				}
				else
				{
					return base.MaximumSize;
				}
			}
			set
			{
				base.MaximumSize = value;
			}
		}
		#endregion

		#region Protected+Hidden non-browsable methods

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="styles"></param>
		/// <param name="value"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void SetStyle(ControlStyles styles, bool value)
		{
			base.SetStyle(styles, value);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="style"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool GetStyle(ControlStyles style)
		{
			return base.GetStyle(style);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBounds(x, y, width, height, specified);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="affectedControl"></param>
		/// <param name="affectedProperty"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void PerformLayout(Control affectedControl, string affectedProperty)
		{
			base.PerformLayout(affectedControl, affectedProperty);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override ControlCollection CreateControlsInstance()
		{
			return CreateControlsInstanceInternal();
		}

		internal virtual ControlCollection CreateControlsInstanceInternal()
		{
			return base.CreateControlsInstance();
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="mode"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void SetAutoSizeMode(AutoSizeMode mode)
		{
			base.SetAutoSizeMode(mode);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected AutoSizeMode GetAutoSizeMode()
		{
			return base.GetAutoSizeMode();
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="bit"></param>
		/// <param name="value"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void SetScrollState(int bit, bool value)
		{
			// Forwards to the base. GetScrollState below does not read this back; it always
			// returns false.
			base.SetScrollState(bit, value);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetDisplayRectLocation(int x, int y)
		{
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetAutoScrollMargin(int x, int y)
		{
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="bit"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool GetScrollState(int bit)
		{
			// Returns false for every bit.
			return false;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="factor"></param>
		/// <param name="specified"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// The current limits are saved and then cleared, so the intermediate bounds set below
			// are not clamped by the old, unscaled minimum and maximum.
			var minimumSize = this.MinimumSize;
			var maximumSize = this.MaximumSize;

			this.MinimumSize = Size.Empty;
			this.MaximumSize = Size.Empty;

			float dx = factor.Width;
			float dy = factor.Height;
			Padding padding = this.Margin;
			Padding padding2 = this.Padding;

			// DesignerHost returns null in this class, so only GetTopLevel decides whether the
			// location is kept.
			if (GetTopLevel() || DesignerHost?.RootComponent == this)
			{
				// Disallow moving the top-level control, ie. form.
				specified &= ~BoundsSpecified.Location;
			}

			// Clearing X and Width here means GetScaledBounds leaves those values untouched on an
			// axis whose factor is exactly 1.
			if (dx == 1f)
			{
				// Not scaling horizontally.
				specified &= ~(BoundsSpecified.X | BoundsSpecified.Width);
			}

			if (dy == 1f)
			{
				// Not scaling vertically.
				specified &= ~(BoundsSpecified.Y | BoundsSpecified.Height);
			}

			// Bounds are built from Location and ClientSize, so the scaled size is a client size
			// that is converted back to a full size further down. Example: factor (1.5, 1) at
			// (10,20) with client 200x100 gives (15,20,300,100).
			Rectangle bounds = this.GetScaledBounds(new Rectangle(this.Location, this.ClientSize), factor, specified);

			if (dx != 1f)
			{
				// Math.Round uses banker's rounding by default. A padding of 3 at factor 1.5 gives
				// 4.5, which rounds to 4, while 5 at 1.5 gives 7.5, which rounds to 8.
				padding2.Left = (int)Math.Round(padding2.Left * dx);
				padding2.Right = (int)Math.Round(padding2.Right * dx);
				padding.Left = (int)Math.Round(padding.Left * dx);
				padding.Right = (int)Math.Round(padding.Right * dx);
			}

			if (dy != 1f)
			{
				padding2.Top = (int)Math.Round(padding2.Top * dy);
				padding2.Bottom = (int)Math.Round(padding2.Bottom * dy);
				padding.Top = (int)Math.Round(padding.Top * dy);
				padding.Bottom = (int)Math.Round(padding.Bottom * dy);
			}

			this.Margin = padding;
			this.Padding = padding2;

			// An empty limit means no limit, so it is left empty instead of being scaled.
			if (!minimumSize.IsEmpty)
			{
				minimumSize = Wisej.Web.Layout.LayoutEngine.ScaleSize(Wisej.Web.Layout.LayoutEngine.UnionSizes(Size.Empty, minimumSize), factor.Width, factor.Height);
			}
			if (!maximumSize.IsEmpty)
			{
				maximumSize = Wisej.Web.Layout.LayoutEngine.ScaleSize(Wisej.Web.Layout.LayoutEngine.UnionSizes(Size.Empty, maximumSize), factor.Width, factor.Height);
			}

			// Get the constrained bounds respecting the scaled minimum and maximum size.
			var constraintSize = maximumSize;
			// A zero dimension in the maximum means that dimension is unbounded, so int.MaxValue
			// is substituted before intersecting to keep the size from being cut to zero.
			if (constraintSize.Width == 0) constraintSize.Width = int.MaxValue;
			if (constraintSize.Height == 0) constraintSize.Height = int.MaxValue;

			// The scaled client size is turned into a full control size, limited by the scaled
			// maximum and then combined with the scaled minimum.
			Size size = Wisej.Web.Layout.LayoutEngine.UnionSizes(Wisej.Web.Layout.LayoutEngine.IntersectSizes(
					this.SizeFromClientSize(bounds.Size),
					constraintSize),
					minimumSize);

			// Fields left out of `specified` kept their current values in GetScaledBounds, so
			// passing All here writes those same values back unchanged.
			this.SetBoundsCore(bounds.X, bounds.Y, size.Width, size.Height, BoundsSpecified.All);

			// Apply the scaled minimum/maximum size.
			this.MaximumSize = maximumSize;
			// The limits are restored, in scaled form, only after the bounds are committed, so
			// they apply to later resizes and not to the step above.
			this.MinimumSize = minimumSize;

			// This has to happen after we commit the bounds, or children will be resized
			// before our intermediate bounds are committed.
			ScaleChildControls(factor);
		}

		/// <summary>
		/// Runs only when ScaleChildren is true and there are children. Children that are not
		/// ControlBase are skipped by the `as` cast, and each of the others receives the same
		/// factor.
		/// </summary>
		private void ScaleChildControls(SizeF factor)
		{
			if (ScaleChildren && HasChildren)
			{
				var controls = this.Controls;
				for (int i = 0; i < controls.Count; i++)
				{
					(controls[i] as ControlBase)?.Scale(factor);
				}
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="bounds"></param>
		/// <param name="factor"></param>
		/// <param name="specified"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified)
		{
			// Each flagged component is scaled and rounded on its own, and unflagged components
			// keep their input values. Example: (10,20,200,100) with factor (1.25,2) and X|Width
			// gives (12,20,250,100), because 12.5 rounds to even.
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;

			float dx = factor.Width;
			float dy = factor.Height;

			if (specified.HasFlag(BoundsSpecified.X))
				x = (int)Math.Round(bounds.X * dx);

			if (specified.HasFlag(BoundsSpecified.Y))
				y = (int)Math.Round(bounds.Y * dy);

			if (specified.HasFlag(BoundsSpecified.Width))
				width = (int)Math.Round((double)width * dx);

			if (specified.HasFlag(BoundsSpecified.Height))
				height = (int)Math.Round((double)height * dy);

			return new Rectangle(x, y, width, height);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="forward"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ControlBase GetNextControl(Control control, bool forward)
		{
			// The explicit cast passes null through but throws InvalidCastException when the next
			// control is not a ControlBase.
			return (ControlBase)base.GetNextControl(control, forward);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="forward"></param>
		/// <param name="tabStopOnly"></param>
		/// <param name="nested"></param>
		/// <param name="wrap"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SelectNextControl(Control control, bool forward, bool tabStopOnly, bool nested, bool wrap)
		{
			return base.SelectNextControl(control, forward, tabStopOnly, nested, wrap);
		}

        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="directed"></param>
        /// <param name="forward"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected override void Select(bool directed, bool forward)
		{
			// Routed through SelectInternal so derived types override that instead of this
			// protected member.
			SelectInternal(directed, forward);
		}

		internal virtual void SelectInternal(bool directed, bool forward)
		{
			base.Select(directed, forward);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IContainerControl GetContainerControl()
		{
			// Always returns null.
			return null;
		}

		/// <summary>
		/// Overridden. Marks the control as created and, at design time, creates the handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void CreateHandle()
		{
			// The created flag is set on every call, but a real window handle is made only when
			// DesignMode is on and Application.RuntimeMode is off. In every other case no native
			// handle is created.
			state[ControlBase.STATE_CREATED] = true;
			SetStyle(ControlStyles.UserPaint, false);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			if (this.DesignMode && !Wisej.Web.Application.RuntimeMode)
			{
				// The PlatformLayer created marker is cleared, if it is set, before the base
				// creates the handle.
				if (Wisej.Core.PlatformLayer.GetCreated(this))
					Wisej.Core.PlatformLayer.SetCreated(this, false);

				base.CreateHandle();

				return;
			}
		}

		internal Size GetFontAutoScaleDimensions()
		{
			// Measures all 52 ASCII letters and divides by 52, using integer division, to get an
			// average character width. For example, a width of 312 gives 6. The measured height is
			// kept unchanged.
			Size size = TextUtils.MeasureText("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ", this.Font, StringFormat.GenericDefault);

			size.Width = size.Width / 52;
			// A width of zero or less, or above 1000, is treated as a failed measurement. The
			// width is reported as 0 and the failure is logged.
			if (size.Width <= 0 || size.Width > 1000)
			{
				size.Width = 0;

				// We can get here if Azure app is WEB app and does not
				// support device contexts.  Change to WorkerRole and it
				// will succeed.
				//
				LogManager.Log("Failed to measure the size of the font. This is most likely caused by Azure Web Apps not supporting device contexts. You may need to change the application to an Azure Web Role.");
			}

			return size;
		}

		#endregion

		#region Props
		/// <summary>
		/// Always returns null.
		/// </summary>
		IDesignerHost DesignerHost
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Protected+Hidden non-browsable props

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual Rectangle ClientArea
		{
			get
			{
				// Returns Rectangle.Empty in this class. Derived controls override it to report a
				// real area.
				return Rectangle.Empty;
			}
		}
		#endregion

		/// <summary>
		/// Reads the STATE_USERPAINT bit, not the ControlStyles.UserPaint style, which the
		/// constructor and CreateHandle both switch off.
		/// </summary>
		internal virtual bool IsUserPaint { get { return state[STATE_USERPAINT]; } }
		/// <summary>
		/// Always returns null.
		/// </summary>
		internal IWisejDesignPainter2 Painter { get { return null; } }

		#region state

		/// <summary>
		/// Holds the flags that every STATE_ constant indexes. An OR'd mask of several constants
		/// can be used to set them together, as the constructor does.
		/// </summary>
		internal Wisej.Core.BitState64 state;

		#region internal state flags
		/// <summary>
		/// Each constant is one distinct bit, taking bits 0 through 54 in order with no gaps. A new
		/// flag must use an unused bit no higher than 63 to fit in the 64-bit store.
		/// </summary>
		internal const long STATE_CREATED						= 0x00000001;
		internal const long STATE_VISIBLE						= 0x00000002;
		internal const long STATE_CLICKED						= 0x00000004;
		internal const long STATE_LOADED						= 0x00000008;
		internal const long STATE_AUTOELLIPSIS					= 0x00000010;
		internal const long STATE_ALLOWDROP						= 0x00000020;
		internal const long STATE_ALLOWDRAG						= 0x00000040;
		internal const long STATE_TABSTOP						= 0x00000080;
		internal const long STATE_LOADING						= 0x00000100;
		internal const long STATE_INVALID						= 0x00000200;
		internal const long STATE_INVALIDSET					= 0x00000400;
		internal const long STATE_SELECTONENTER					= 0x00000800;
		internal const long STATE_ZINDEXCHANGED					= 0x00001000;  
		internal const long STATE_ENABLENATIVEMENU				= 0x00002000;
		internal const long STATE_ENABLENATIVEMENUSET			= 0x00004000;
		internal const long STATE_RESIZABLEEDGESSET				= 0x00008000;
		internal const long STATE_TOPLEVEL						= 0x00010000;  
		internal const long STATE_MOVABLE						= 0x00020000;
		internal const long STATE_MOVABLESET					= 0x00040000; 
		internal const long STATE_MOUSECAPTURE					= 0x00080000; 
		internal const long STATE_MOUSECAPTURESET				= 0x00100000; 
		internal const long STATE_HASCONTEXTMENU				= 0x00200000; 
		internal const long STATE_ALLOWHTML						= 0x00400000;
		internal const long STATE_USEMNEMONIC					= 0x00800000;
		internal const long STATE_AUTOSIZETEXT					= 0x01000000;
		internal const long STATE_READONLY						= 0x02000000;
		internal const long STATE_VALIDATIONCANCELLED			= 0x04000000;
		internal const long STATE_IGNOREMINMAXSIZE				= 0x08000000;
		internal const long STATE_DESIGNMODE					= 0x10000000;
		internal const long STATE_USERPAINT						= 0x20000000;
		internal const long STATE_ISDIRTY						= 0x40000000;
		internal const long STATE_DISPOSED						= 0x80000000;
		internal const long STATE_SELECTABLE					= 0x100000000;
		internal const long STATE_INLAYOUT						= 0x200000000;
		internal const long STATE_RTLMODE						= 0x400000000;
		internal const long STATE_RTLINHERIT					= 0x800000000;
		internal const long STATE_RTLLAYOUT						= 0x1000000000;
		internal const long STATE_ANONYMOUS						= 0x2000000000;
		internal const long STATE_CAUSESVALIDATION				= 0x4000000000;
		internal const long STATE_SHOWLOADER					= 0x8000000000;
		internal const long STATE_UPDATEFONT					= 0x10000000000;
		internal const long STATE_BECOMINGACTIVE				= 0x20000000000;
		internal const long STATE_UILOCKED						= 0x40000000000;
		internal const long STATE_MOUSEDOWN						= 0x80000000000;
		internal const long STATE_HASCHILDREN					= 0x100000000000;
		internal const long STATE_ANONYMOUSSET					= 0x200000000000;
		internal const long STATE_MINMAXSIZESET					= 0x400000000000;
		internal const long STATE_HANDLEDESTROYED				= 0x800000000000;
		internal const long STATE_UPDATECHILDRENZORDER			= 0x1000000000000;
		internal const long STATE_AUTOTOOLTIP					= 0x2000000000000;
		internal const long STATE_DISPOSING						= 0x4000000000000;
		internal const long STATE_SELFSIZING					= 0x8000000000000;
		internal const long STATE_SELFSIZINGENABLED				= 0x10000000000000;
		internal const long STATE_WANTSWEBRENDEREDVENTS			= 0x20000000000000;
		internal const long STATE_WANTSWEBUPDATEDEVENTS			= 0x40000000000000;

		#endregion
		#endregion
	}
}
