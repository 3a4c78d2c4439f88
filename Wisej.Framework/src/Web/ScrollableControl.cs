using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.Layout;
using ic = System.ComponentModel;
using wc = Wisej.Core;
using wd = System.Web;
using wf = System.Windows.Forms;
using wi = Wisej.Web;

namespace Wisej.Web
{
	/// <summary>
	///   Implements the basic functionality of a control that can scroll.
	/// </summary>
	[ic.Designer("Wisej.Design.ScrollableControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class ScrollableControl : Control, IWisejControl
	{
		private HScrollProperties _horizontalScroll = null;
		private VScrollProperties _verticalScroll = null;
		private ScrollBars _scrollBars = ScrollBars.Both;

		/// <summary>
		///   Initializes a new instance of the <see cref='ScrollableControl'/>
		///   class.
		/// </summary>
		public ScrollableControl()
			: base()
		{
			// ScrollableControl is not selectable otherwise scrolling read-only textareas
			// by swiping will focus them.
			this.SetStyle(ControlStyles.Selectable, false);
			// Marks the control as a container for its child controls.
			this.SetStyle(ControlStyles.ContainerControl, true);
		}

		/// <summary>
		///   Occurs when the user or code scrolls through the client area.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ScrollBarOnScrollDescr))]
		public event ScrollEventHandler Scroll
		{
			add
			{
				// Handlers are stored in Events under the "Scroll" key. OnScroll and OnWebRender
				// read the same key, so the three must match.
				AddHandler("Scroll", value);
			}
			remove
			{
				RemoveHandler("Scroll", value);
			}
		}

		/// <summary>
		///   Raises the <see cref='ScrollableControl.Scroll'/>
		///   event.
		/// </summary>
		protected virtual void OnScroll(ScrollEventArgs e)
		{
			ScrollEventHandler handler = (ScrollEventHandler)Events["Scroll"];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		///   Raises the VisibleChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnVisibleChanged(EventArgs e)
		{
			// Layout is forced only when the control becomes visible. Hiding it does not trigger
			// layout.
			if (Visible)
				PerformLayout(this, Wisej.Base.PropertyNames.Visible);
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Raises the RightToLeftChanged event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the
		/// event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);

			// force repositioning of scrollbars.
			PerformLayout(this, Wisej.Base.PropertyNames.RightToLeft);
		}

		/// <summary>
		///   Gets or sets a value indicating whether the component can be tabbed
		///   to (that is, whether its System.Windows.Forms.Control.TabStop property
		///   is set to true).
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		/// <summary>
		///   Gets or sets a value indicating whether the container should allow the user
		///   to automatically scroll to any controls placed outside its visible boundaries.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoScroll
		{
			get
			{
				return base.AutoScroll;
			}
			set
			{
				// Update runs only on an actual change, so assigning the same value does not
				// refresh the client.
				if (base.AutoScroll != value)
				{
					base.AutoScroll = value;
					Update();
				}
			}
		}

		/// <summary>
		///   Gets or sets a value indicating whether the control should display
		///   both horizontal and vertical scroll bars.
		/// </summary>
		[DefaultValue(ScrollBars.Both)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ScrollableControlScrollBarsDescr))]
		public ScrollBars ScrollBars
		{
			get
			{
				return _scrollBars;
			}
			set
			{
				if (_scrollBars != value)
				{
					// The new value affects VScroll, HScroll and DisplayRectangle at once, and
					// Update sends it to the client.
					_scrollBars = value;
					Update();
				}
			}
		}

		/// <summary>
		///   Specifies whether the vertical scroll bar should be shown.
		/// </summary>
		/// <remarks>
		///   <para>
		///     If VScroll is true, the control will display a vertical scroll bar
		///     when the value of the AutoScrollMinSize property exceeds the height of
		///     the control's client area.
		///   </para>
		/// </remarks>
		protected internal bool VScroll
		{
			get
			{
				// True only when the base overflow check passes and the ScrollBars setting
				// includes the vertical flag.
				return base.VScroll && ScrollBars.HasFlag(ScrollBars.Vertical);
			}
		}

		/// <summary>
		///   Specifies whether the horizontal scroll bar should be shown.
		/// </summary>
		/// <remarks>
		///   <para>
		///     If HScroll is true, the control will display a horizontal scroll bar
		///     when the value of the AutoScrollMinSize property exceeds the width of
		///     the control's client area.
		///   </para>
		/// </remarks>
		protected internal bool HScroll
		{
			get
			{
				// True only when the base overflow check passes and the ScrollBars setting
				// includes the horizontal flag.
				return base.HScroll && ScrollBars.HasFlag(ScrollBars.Horizontal);
			}
		}

		/// <summary>
		///   Returns the rectangle that represents the display area of the control
		///   without the scrolling offset.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				// In the designer the origin follows the base display rectangle. At runtime it is
				// always Point.Empty, because scrolling is handled by the browser and the layout
				// never sees a scroll offset.
				Point displayOrigin = DesignMode ? base.DisplayRectangle.Location : Point.Empty;
				Rectangle displayRect = new Rectangle(displayOrigin, this.ClientArea.Size);
				if (!displayRect.IsEmpty)
				{
					// The base flags say the content overflows, but a bar is subtracted only when
					// the ScrollBars setting also allows that axis. For example, a 300x200 control
					// with overflow on both axes, 17x17 bars and ScrollBars.Both becomes 283x183
					// before padding is applied.
					if (base.VScroll || base.HScroll)
					{
						// Read once, so the theme lookup runs a single time even when both bars
						// are subtracted.
						Size sbsize = this.ScrollBarSize;
						if (VScroll)
						{
							displayRect.Width -= sbsize.Width;
						}
						if (HScroll)
						{
							displayRect.Height -= sbsize.Height;
						}
					}

					Padding pad = Padding;

					if (DesignMode)
					{
						// In the designer the rectangle is moved up and left by the top and left
						// padding before AdjustRect applies the padding.
						displayRect.X -= pad.Left;
						displayRect.Y -= pad.Top;
					}

					// Applied even when no scroll bar is subtracted, so Padding always shapes the
					// display area.
					displayRect = LayoutEngine.AdjustRect(displayRect, pad);
				}
				return displayRect;
			}
		}

		internal Size ScrollBarSize
		{
			get
			{
				// The designer uses the host system's scroll bar metrics. At runtime the size
				// comes from the client theme, so both can differ for the same control.
				if (((IWisejComponent)this).DesignMode)
				{
					return new Size(
						wf.SystemInformation.VerticalScrollBarWidth,
						wf.SystemInformation.HorizontalScrollBarHeight);
				}

				return ClientThemeReader.GetScrollBarSize(this.GetTheme());
			}
		}

		/// <summary>
		/// Returns true when the theme draws the scrollbars over the content.
		/// </summary>
		internal bool OverlappedScrollbars
		{
			get { return this.GetTheme().HasOverlappedScrollbars(); }
		}

		protected internal override Rectangle ClientArea
		{
			// The full control bounds from the origin. Scroll bars and padding are removed later,
			// in DisplayRectangle.
			get { return new Rectangle(0, 0, this.Width, this.Height); }
		}

		/// <summary>
		///   Gets or sets the size of the auto-scroll margin.
		/// </summary>
		[Localizable(true)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(Size), "0, 0")]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormAutoScrollMarginDescr))]
		public Size AutoScrollMargin
		{
			get
			{
				return base.AutoScrollMargin;
			}
			set
			{
				// Update runs only on an actual change, so assigning the same value does not
				// refresh the client.
				if (base.AutoScrollMargin != value)
				{
					base.AutoScrollMargin = value;
					Update();
				}
			}
		}

		/// <summary>
		///   Gets or sets the minimum size of the auto-scroll.
		/// </summary>
		[Localizable(true)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(Size), "0, 0")]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormAutoScrollMinSizeDescr))]
		public Size AutoScrollMinSize
		{
			get
			{
				return base.AutoScrollMinSize;
			}
			set
			{
				// Update runs only on an actual change, so assigning the same value does not
				// refresh the client.
				if (base.AutoScrollMinSize != value)
				{
					base.AutoScrollMinSize = value;
					Update();
				}
			}
		}

		/// <summary>
		///   Gets or sets the location of the auto-scroll position.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point AutoScrollPosition
		{
			get
			{
				// Always returns Point.Empty, and the setter ignores its value. Positions are
				// exposed through HorizontalScroll and VerticalScroll.
				return Point.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		///   The dock padding settings for this control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockPaddingEdges DockPadding
		{
			get
			{
				// Each call returns a new wrapper bound to this control, so edits through it go
				// straight to Padding.
				return new DockPaddingEdges(this, ((wf.ScrollableControl)this).DockPadding);
			}
		}

		/// <summary>
		///   Gets the properties of the horizontal scroll bar for this container.
		///   The HScrollProperties object returned by this property contains properties that allow
		///   you to control the behavior of the horizontal scroll bar.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ScrollableControlHorizontalScrollDescr))]
		public HScrollProperties HorizontalScroll
		{
			get
			{
				// Created on first access. RenderScrollableProperties reads the fields directly,
				// because null there means the position was never touched and must not be sent.
				_horizontalScroll = _horizontalScroll ?? new HScrollProperties(this);
				return _horizontalScroll;
			}
		}

		/// <summary>
		///   Gets the properties of the vertical scroll bar for this container.
		///   The VScrollProperties object returned by this property contains properties that allow
		///   you to control the behavior of the vertical scroll bar.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ScrollableControlVerticalScrollDescr))]
		public VScrollProperties VerticalScroll
		{
			get
			{
				// Created on first access, with the same rule as HorizontalScroll: a null field
				// means nothing is sent to the client.
				_verticalScroll = _verticalScroll ?? new VScrollProperties(this);
				return _verticalScroll;
			}
		}

		/// <summary>
		///   Ensures that a scrollable control scrolls to show a control that was previously scrolled off the visible area.
		/// </summary>
		/// <param name="control">The control to make visible.</param>
		public void ScrollControlIntoView(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			// Throws on null before delegating, so a null argument never reaches the child call.
			control.ScrollControlIntoView();
		}

		/// <summary>
		///   Ensures that a scrollable control scrolls to show a control that was previously scrolled off the visible area.
		/// </summary>
		/// <param name="control">The control to make visible.</param>
		/// <param name="alignX">Aligns the control horizontally.</param>
		/// <param name="alignY">Aligns the control vertically.</param>
		public void ScrollControlIntoView(Control control, HorizontalAlignment alignX, VerticalAlignment alignY)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			// Throws on null before delegating. The alignment values are passed on unchanged.
			control.ScrollControlIntoView(alignX, alignY);
		}

		private void ProcessScrollWebEvent(wc.WisejEventArgs e)
		{
			// get the list of scroll properties.
			dynamic data = e.Parameters.Data;

			// Both positions are updated before OnScroll, so Scroll handlers see the values the
			// browser just reported.
			VerticalScroll.Update(data);
			HorizontalScroll.Update(data);

			// raise the scroll event.
			this.OnScroll(new ScrollEventArgs(e));
		}

		/// <summary>
		///   Gets or sets the appearance key.
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			get
			{
				// Falls back to the "panel" appearance when no key is set.
				return this.AppearanceKey ?? "panel";
			}
		}

		/// <summary>
		///   Used by the container when receiving a new config from the client control.
		/// </summary>
		/// <param name="state"></param>
		protected override void OnWebUpdate(dynamic state)
		{
			base.OnWebUpdate((object)state);

			// Runs after the base update, so client state received without a scroll event still
			// refreshes the stored positions.
			VerticalScroll.Update(state);
			HorizontalScroll.Update(state);
		}

		/// <summary>
		///   Process Web events.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnWebEvent(wc.WisejEventArgs e)
		{
			var type = e.Type;
			switch (type)
			{
				// Scroll events are consumed here and never reach the base class. Every other
				// event type is passed on.
				case "scroll":
					this.ProcessScrollWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		///   Renders the client control.
		/// </summary>
		/// <param name="config">Client side property cofiguration.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl c = this;
			config.className = "wisej.web.ScrollableControl";

			RenderScrollableProperties(config);

			// The client raises scroll only when a handler is attached at render time and the
			// control is not in design mode. Without a handler, positions arrive only through
			// OnWebUpdate.
			if (!c.DesignMode && this.Events["Scroll"] != null)
				config.wiredEvents.Add("scroll(Data)");
		}

		/// <summary>
		///   Renders the properties for scrolling inside the client side control.
		/// </summary>
		/// <param name="config">Client side property cofiguration.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderScrollableProperties(dynamic config)
		{
			IWisejControl c = this;

			config.autoScroll = this.AutoScroll;

			// scrollBars
			config.scrollBars = (int)this.ScrollBars;

			// margins
			config.autoScrollMargin = this.AutoScrollMargin;
			config.autoScrollMinSize = this.AutoScrollMinSize;

			// current scroll position
			if (!c.DesignMode)
			{
				// only for the object if it was accessed already.
				if (_verticalScroll != null)
					config.scrollY = _verticalScroll.Value;

				if (_horizontalScroll != null)
					config.scrollX = _horizontalScroll.Value;
			}
		}

		/// <summary>
		///   Padding dock edges.
		/// </summary>
		[TypeConverter(typeof(DockPaddingEdgesConverter))]
		public class DockPaddingEdges : ICloneable
		{
			private ScrollableControl owner;
			private int _left;
			private int _right;
			private int _top;
			private int _bottom;

			#region Constructor

			/// <summary>
			/// Bound to an owner, the instance reads and writes the owner's Padding live. The
			/// copied edge values are used only while owner is null.
			/// </summary>
			internal DockPaddingEdges(ScrollableControl owner, wf.ScrollableControl.DockPaddingEdges padding)
				: this(padding.Left, padding.Right, padding.Top, padding.Bottom)
			{
				this.owner = owner;
			}

			internal DockPaddingEdges(int left, int right, int top, int bottom)
			{
				_left = left;
				_right = right;
				_top = top;
				_bottom = bottom;
			}

			#endregion

			#region Properties

			/// <summary>
			///   Gets or sets the padding for all edges.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[SRDescription(nameof(SR.PaddingAllDescr))]
			public int All
			{
				get
				{
					if (owner == null)
					{
						// A detached instance reports All as 0 unless all four edges are equal.
						// For example, edges 5,5,5,5 give 5, and 5,5,5,6 give 0.
						if (_left != _right || _top != _bottom || _left != _top)
						{
							return 0;
						}

						return _left;
					}

					// A Padding.All of -1 means the edges differ. If any edge is set, All reads as
					// 0, so the designer shows 0 and not -1.
					if (owner.Padding.All == -1)
					{
						if (owner.Padding.Left != -1 || owner.Padding.Top != -1 || owner.Padding.Right != -1 || owner.Padding.Bottom != -1)
						{
							return 0;
						}
					}

					return owner.Padding.All;
				}
				set
				{
					if (owner != null)
					{
						// Assigns a new uniform Padding, which replaces all four edges on the
						// owner.
						owner.Padding = new Padding(value);
					}
					else
					{
						_left = value;
						_top = value;
						_right = value;
						_bottom = value;
					}
				}
			}

			/// <summary>
			///   Gets or sets the padding value for the bottom edge.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[SRDescription(nameof(SR.PaddingBottomDescr))]
			public int Bottom
			{
				get
				{
					if (owner == null)
					{
						return _bottom;
					}

					return owner.Padding.Bottom;
				}
				set
				{
					if (owner == null)
					{
						_bottom = value;
					}
					else
					{
						// Padding is a struct: it is copied, changed and assigned back, so the
						// owner sees the change.
						Padding p = owner.Padding;
						p.Bottom = value;
						owner.Padding = p;
					}
				}
			}

			/// <summary>
			///   Gets or sets the padding value for the left edge.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[SRDescription(nameof(SR.PaddingLeftDescr))]
			public int Left
			{
				get
				{
					if (owner == null)
					{
						return _left;
					}

					return owner.Padding.Left;
				}
				set
				{
					if (owner == null)
					{
						_left = value;
					}
					else
					{
						// Same copy, change and assign pattern, so the owner receives the new
						// Left.
						Padding p = owner.Padding;
						p.Left = value;
						owner.Padding = p;
					}
				}
			}

			/// <summary>
			///   Gets or sets the padding value for the right edge.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[SRDescription(nameof(SR.PaddingRightDescr))]
			public int Right
			{
				get
				{
					if (owner == null)
					{
						return _right;
					}

					return owner.Padding.Right;
				}
				set
				{
					if (owner == null)
					{
						_right = value;
					}
					else
					{
						// Same copy, change and assign pattern, so the owner receives the new
						// Right.
						Padding p = owner.Padding;
						p.Right = value;
						owner.Padding = p;
					}
				}
			}

			/// <summary>
			///   Gets or sets the padding value for the top edge.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			[SRDescription(nameof(SR.PaddingTopDescr))]
			public int Top
			{
				get
				{
					if (owner == null)
					{
						return _top;
					}

					return owner.Padding.Top;
				}
				set
				{
					if (owner == null)
					{
						_top = value;
					}
					else
					{
						// Same copy, change and assign pattern, so the owner receives the new Top.
						Padding p = owner.Padding;
						p.Top = value;
						owner.Padding = p;
					}
				}
			}

			#endregion

			#region Method Overrides

			/// <summary>
			///   Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
			/// </summary>
			public override bool Equals(object other)
			{
				DockPaddingEdges c = other as DockPaddingEdges;
				if (c == null)
				{
					return false;
				}

				// Compares through the properties, so an owner-bound instance compares the owner's
				// current padding and not its copied values.
				return (Top == c.Top && Left == c.Left && Right == c.Right && Bottom == c.Bottom);
			}

			/// <summary>
			///   Serves as a hash function for a particular type.
			/// </summary>
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			private void ResetAll()
			{
				// Reset methods set the edge to 0. The designer finds them by the ResetXxx name
				// pattern, so they must keep that naming.
				this.All = 0;
			}

			private void ResetBottom()
			{
				this.Bottom = 0;
			}

			private void ResetLeft()
			{
				this.Left = 0;
			}

			private void ResetRight()
			{
				this.Right = 0;
			}

			private void ResetTop()
			{
				this.Top = 0;
			}

			internal void Scale(float dx, float dy)
			{
				this.owner.Padding.Scale(dx, dy);
			}

			object ICloneable.Clone()
			{
				// The clone is built without an owner, so it is a detached snapshot whose edits do
				// not reach any control.
				return new DockPaddingEdges(this.Left, this.Right, this.Top, this.Bottom);
			}

			/// <summary>
			///   Returns a string that represents the current <see cref="T:System.Object"></see>.
			/// </summary>
			public override string ToString()
			{
				// Reads through the properties, so an owner-bound instance prints the live
				// padding.
				return $"{{ Left={this.Left}, Top={this.Top}, Right={this.Right}, Bottom={this.Bottom} }}";
			}

			#endregion
		}

		/// <summary>
		///   Provides a unified way of converting DockPadding edges values to other
		///   types, as well as providing access to standard values and subproperties.
		/// </summary>
		public class DockPaddingEdgesConverter : TypeConverter
		{
			/// <summary>
			///  Gets the properties.
			/// </summary>
			/// <param name="context">Context Information</param>
			/// <param name="value">The Value</param>
			/// <param name="attributes">Attributres associated with the object.</param>
			/// <returns>
			///  Collection of properties.
			/// </returns>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Fixes the order the property grid shows: All first, then Left, Top, Right and
				// Bottom.
				return TypeDescriptor.GetProperties(typeof(DockPaddingEdges), attributes).Sort(new string[] { "All", "Left", "Top", "Right", "Bottom" });
			}

			/// <summary>
			///   Determines whether the converter supports getting properties.
			/// </summary>
			/// <param name="context"></param>
			/// <returns></returns>
			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				// Returns true so the designer expands DockPadding into its edge subproperties.
				return true;
			}
		}
	}
}
