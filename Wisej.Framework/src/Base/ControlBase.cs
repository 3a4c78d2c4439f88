using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Wisej.Core;
using Wisej.Core.Design;
using Control = System.Windows.Forms.Control;
using ControlCollection = System.Windows.Forms.Control.ControlCollection;
using LayoutEventArgs = System.Windows.Forms.LayoutEventArgs;
using Orientation = System.Windows.Forms.Orientation;
using BindingContext = Wisej.Web.BindingContext;
using ControlBindingsCollection = Wisej.Web.ControlBindingsCollection;

namespace Wisej.Base
{
	/// <summary>
	/// Defines an object with visual representation.
	/// </summary>
	[ToolboxItem(false)]
	[Designer("Wisej.Design.ControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public abstract class ControlBase : System.Windows.Forms.ScrollableControl,
		Wisej.Web.IBindableComponent,
		System.Windows.Forms.IBindableComponent,
		IWisejControl,
		IWisejComponent,
		IWisejSerializable
	{
		//
		#region private constants

		/// <summary>
		/// Holds the flags that describe the state of this control.
		/// </summary>
		internal Wisej.Core.BitState64 state;

		internal const long STATE_CREATED = 0x1;
		internal const long STATE_VISIBLE = 0x2;
		internal const long STATE_CLICKED = 0x4;
		internal const long STATE_LOADED = 0x8;
		internal const long STATE_AUTOELLIPSIS = 0x10;
		internal const long STATE_ALLOWDROP = 0x20;
		internal const long STATE_ALLOWDRAG = 0x40;
		internal const long STATE_TABSTOP = 0x80;
		internal const long STATE_LOADING = 0x100;
		internal const long STATE_INVALID = 0x200;
		internal const long STATE_INVALIDSET = 0x400;
		internal const long STATE_ZINDEXCHANGED = 0x1000;
		internal const long STATE_ENABLENATIVEMENU = 0x2000;
		internal const long STATE_ENABLENATIVEMENUSET = 0x4000;
		internal const long STATE_RESIZABLEEDGESSET = 0x8000;
		internal const long STATE_TOPLEVEL = 0x10000;
		internal const long STATE_MOVABLE = 0x20000;
		internal const long STATE_MOVABLESET = 0x40000;
		internal const long STATE_MOUSECAPTURE = 0x80000;
		internal const long STATE_MOUSECAPTURESET = 0x100000;
		internal const long STATE_HASCONTEXTMENU = 0x200000;
		internal const long STATE_ALLOWHTML = 0x400000;
		internal const long STATE_USEMNEMONIC = 0x800000;
		internal const long STATE_AUTOSIZETEXT = 0x1000000;
		internal const long STATE_READONLY = 0x2000000;
		internal const long STATE_VALIDATIONCANCELLED = 0x4000000;
		internal const long STATE_DESIGNMODE = 0x10000000;
		internal const long STATE_USERPAINT = 0x20000000;
		internal const long STATE_ISDIRTY = 0x40000000;
		internal const long STATE_DISPOSED = 0x80000000;
		internal const long STATE_AJAXLOADER = 0x8000000000;
		internal const long STATE_INLAYOUT = 0x200000000;
		internal const long STATE_RTLMODE = 0x400000000;
		internal const long STATE_RTLINHERIT = 0x800000000;
		internal const long STATE_RTLLAYOUT = 0x1000000000;
		internal const long STATE_ANONYMOUS = 0x2000000000;
		internal const long STATE_CAUSESVALIDATION = 0x4000000000;
		internal const long STATE_SELECTONENTER = 0x800;
		internal const long STATE_UILOCKED = 0x40000000000;
		internal const long STATE_HASCHILDREN = 0x100000000000;
		internal const long STATE_WANTSWEBRENDEREDVENTS = 0x20000000000000;
		internal const long STATE_WANTSWEBUPDATEDEVENTS = 0x40000000000000;
		internal const long STATE_SELECTABLE = 0x100000000;
		internal const long STATE_AUTOTOOLTIP = 0x2000000000000;
		internal const long STATE_INVALID_CHANGED = STATE_INVALIDSET;

		// window messages and styles handled for the designer.
		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_NCCALCSIZE = 0x0083;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_NCPAINT = 0x0085;
		private const int WM_NCACTIVATE = 0x0086;
		private const int HTCLIENT = 1;
		private const int HTHSCROLL = 6;
		private const int HTVSCROLL = 7;
		private const int WS_EX_RIGHT = 0x00001000;
		private const int WS_EX_RTLREADING = 0x00002000;
		private const int WS_EX_LEFTSCROLLBAR = 0x00004000;
		private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
		private const int WS_EX_LAYOUTRTL = 0x00400000;

		#endregion

		#region private fields	

		private string _renderTo;
		private string _text = String.Empty;
		private string _appearanceKey;

		private int _fontHeight = -1;

		private Font _font;
		private Color _backColor;
		private Color _foreColor;

		private ResponsiveProfileCollection _profiles;

		private Object _userData;

		private BindingContext _bindingContext;
		private ControlBindingsCollection _dataBindings;
		private volatile int inClientEvent;

		#endregion

		#region Constructors and Destructors

		static ControlBase()
		{
			// Runs once per AppDomain, before the first ControlBase is constructed or any static
			// member is used, so the platform layer is ready for every instance.
			PlatformLayer.Initialize();
		}

		///<overload>
		/// Initializes a new instance of 
		/// the <see cref="ControlBase"/> class.
		///</overload>
		///<summary>
		/// Initializes a new instance of 
		/// the <see cref="ControlBase"/> class.
		///</summary>
		public ControlBase() : base()
		{
			// A new control starts visible, tab-stopping, inheriting right-to-left and causing
			// validation. All other flags start cleared.
			this.state[STATE_VISIBLE | STATE_TABSTOP | STATE_RTLINHERIT | STATE_CAUSESVALIDATION] = true;

			// UserPaint is turned off because the browser renders the control. Selectable is on so
			// Focus and CanSelect work by default.
			SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint, false);
			SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
		}

		#endregion

		#region Events

		#region Events - not-supported

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event ScrollEventHandler Scroll
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ContextMenuStripChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event GiveFeedbackEventHandler GiveFeedback
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event UICuesEventHandler ChangeUICues
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event DragEventHandler DragDrop
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event DragEventHandler DragEnter
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DragLeave
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler DragStart
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler DragEnd
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event DragEventHandler DragOver
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event QueryAccessibilityHelpEventHandler QueryAccessibilityHelp
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler SystemColorsChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler HelpRequested
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler MouseHover
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler KeyUp
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler KeyDown
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyPressEventHandler KeyPress
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler MouseLeave
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler MouseCaptureChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseClick
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseDoubleClick
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseMove
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseDown
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseUp
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MouseEventHandler MouseWheel
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler RegionChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event PreviewKeyDownEventHandler PreviewKeyDown
		{
			add { }
			remove { }
		}

		/// <summary>
		/// This event is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This event is not supported at runtime.")]
		public new event InvalidateEventHandler Invalidated
		{
			add { base.Invalidated += value; }
			remove { base.Invalidated -= value; }

		}

		#endregion

		/// <summary>
		/// Occurs when the Control is created.
		/// </summary>
		[SRCategory("CatPrivate")]
		[SRDescription("ControlOnCreateControlDescr")]
		public event EventHandler ControlCreated
		{
			add { AddHandler(nameof(ControlCreated), value); }
			remove { RemoveHandler(nameof(ControlCreated), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.ControlCreated" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnControlCreated(EventArgs e)
		{
			EventHandler ControlCreated = (EventHandler)Events[nameof(ControlCreated)];
			ControlCreated?.Invoke(this, e);
		}
		/// <summary>
		/// Occurs when the underlying Win32 handle to the control is created.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatPrivate")]
		[SRDescription("ControlOnCreateHandleDescr")]
		public event EventHandler HandleCreated
		{
			add { AddHandler(nameof(HandleCreated), value); }
			remove { RemoveHandler(nameof(HandleCreated), value); }
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.HandleDestroyed" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnHandleDestroyed(EventArgs e)
		{
			EventHandler HandleDestroyed = (EventHandler)Events[nameof(HandleDestroyed)];
			HandleDestroyed?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when the underlying Win32 handle to the control is destroyed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatPrivate")]
		[SRDescription("ControlOnDestroyHandleDescr")]
		public event EventHandler HandleDestroyed
		{
			add { AddHandler(nameof(HandleDestroyed), value); }
			remove { RemoveHandler(nameof(HandleDestroyed), value); }
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.HandleCreated" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnHandleCreated(EventArgs e)
		{
			EventHandler HandleCreated = (EventHandler)Events[nameof(HandleCreated)];
			HandleCreated?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control receives focus.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnGotFocusDescr")]
		public event EventHandler GotFocus
		{
			add { AddHandler(nameof(GotFocus), value); }
			remove { RemoveHandler(nameof(GotFocus), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.GotFocus" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnGotFocus(EventArgs e)
		{
			EventHandler GotFocus = (EventHandler)Events[nameof(GotFocus)];
			GotFocus?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control loses focus.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnLostFocusDescr")]
		public event EventHandler LostFocus
		{
			add { AddHandler(nameof(LostFocus), value); }
			remove { RemoveHandler(nameof(LostFocus), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.LostFocus" /> event.
		/// </summary>
		/// <param name="e">EventArgs containing the data associated with the event.</param>
		protected virtual void OnLostFocus(EventArgs e)
		{
			EventHandler LostFocus = (EventHandler)Events[nameof(LostFocus)];
			LostFocus?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control is entered.
		/// </summary>
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnEnterDescr")]
		public event EventHandler Enter
		{
			add { AddHandler(nameof(Enter), value); }
			remove { RemoveHandler(nameof(Enter), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.Enter" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnEnter(EventArgs e)
		{
			EventHandler Enter = (EventHandler)Events[nameof(Enter)];
			Enter?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control is left.
		/// </summary>
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnLeaveDescr")]
		public event EventHandler Leave
		{
			add { AddHandler(nameof(Leave), value); }
			remove { RemoveHandler(nameof(Leave), value); }
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.Leave" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLeave(EventArgs e)
		{
			EventHandler Leave = (EventHandler)Events[nameof(Leave)];
			Leave?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the Visible property value of the control is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnVisibleChangedDescr")]
		public event EventHandler VisibleChanged
		{
			add { AddHandler(nameof(VisibleChanged), value); }
			remove { RemoveHandler(nameof(VisibleChanged), value); }
		}

		/// <summary>
		/// Occurs when the component is clicked by the mouse.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ControlOnClickDescr")]
		public event EventHandler Click
		{
			add { AddHandler(nameof(Click), value); }
			remove { RemoveHandler(nameof(Click), value); }
		}

		/// <summary>
		/// Occurs when the component is double clicked by the mouse.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ControlOnDoubleClickDescr")]
		public event EventHandler DoubleClick
		{
			add { AddHandler(nameof(DoubleClick), value); }
			remove { RemoveHandler(nameof(DoubleClick), value); }
		}

		/// <summary>
		/// Occurs when the TabStop property value has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnTabStopChangedDescr")]
		public event EventHandler TabStopChanged
		{
			add { AddHandler(nameof(TabStopChanged), value); }
			remove { RemoveHandler(nameof(TabStopChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.TabStopChanged" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnTabStopChanged(EventArgs e)
		{
			EventHandler TabstopChanged = (EventHandler)Events[nameof(TabStopChanged)];
			if (TabstopChanged != null) TabstopChanged(this, e);
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.Padding" /> property value has changed.
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			Update();
			base.OnPaddingChanged(e);
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.Margin" /> property value has changed.
		/// </summary>
		protected override void OnMarginChanged(EventArgs e)
		{
			Update();
			base.OnMarginChanged(e);
		}

		/// <summary>
		/// Raises the ContextMenuChanged event.
		/// </summary>
		protected override void OnContextMenuChanged(EventArgs e)
		{
			Update();
			base.OnContextMenuChanged(e);
		}

		/// <summary>
		/// Raises the ImeModeChanged event.
		/// </summary>
		protected override void OnImeModeChanged(EventArgs e)
		{
			Update();
			base.OnImeModeChanged(e);
		}

		/// <summary>
		/// Raises the ParentChanged event.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			Update();
			base.OnParentChanged(e);
		}

		/// <summary>
		/// Raises the BackgroundImageChanged event.
		/// </summary>
		protected override void OnBackgroundImageChanged(EventArgs e)
		{
			Update();
			base.OnBackgroundImageChanged(e);
		}

		/// <summary>
		/// Raises the BackgroundImageLayoutChanged event.
		/// </summary>
		protected override void OnBackgroundImageLayoutChanged(EventArgs e)
		{
			Update();
			base.OnBackgroundImageLayoutChanged(e);
		}

		/// <summary>
		/// Raises the SizeChanged event.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// adjust the client size to the client area, when known.
			Size clientSize = ClientSize;
			// When the client size equals the full size, no client area has been applied yet. If a
			// subclass reports a non-empty ClientArea, that size replaces it.
			if (clientSize == Size && !clientSize.IsEmpty)
			{
				Rectangle clientArea = ClientArea;
				if (!clientArea.IsEmpty)
				{
					clientSize = clientArea.Size;
					PlatformLayer.SetClientSize(this, clientSize);
				}
			}

			Update();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Raises the StyleChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnStyleChanged(EventArgs e)
		{
			Update();
			base.OnStyleChanged(e);
		}

		/// <summary>
		/// Raises the LocationChanged event.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			if (!this.DesignMode)
				Update();

			base.OnLocationChanged(e);
		}

		/// <summary>
		/// Raises the Layout event, preventing recursive layouts.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnLayout(LayoutEventArgs e)
		{
			// STATE_INLAYOUT blocks re-entrant layout: a layout requested from inside OnLayout or
			// RaiseOnLayout is dropped, not nested. The finally block clears the flag even when
			// layout throws.
			if (!GetState(STATE_INLAYOUT))
			{
				SetState(STATE_INLAYOUT, true);
				try
				{
					base.OnLayout(e);
					RaiseOnLayout(e);
				}
				finally
				{
					SetState(STATE_INLAYOUT, false);
				}
			}
		}

		/// <summary>
		/// Called after the layout has been performed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void RaiseOnLayout(LayoutEventArgs e)
		{
		}

		/// <summary>
		/// Raises the BackColorChanged event.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			Update();
			base.OnBackColorChanged(e);
		}

		/// <summary>
		/// Raises the FontChanged event.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			ResetFontHeight();
			Update();
			base.OnFontChanged(e);
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			Update();
			base.OnTextChanged(e);
		}

		/// <summary>
		/// Raises the ForeColorChanged event.
		/// </summary>
		protected override void OnForeColorChanged(EventArgs e)
		{
			Update();
			base.OnForeColorChanged(e);
		}

		/// <summary>
		/// Raises the DockChanged event.
		/// </summary>
		protected override void OnDockChanged(EventArgs e)
		{
			Update();
			base.OnDockChanged(e);
		}

		/// <summary>
		/// Raises the EnabledChanged event.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			Update();
			base.OnEnabledChanged(e);
		}

		/// <summary>
		/// Notifies the child controls that the right-to-left setting has changed.
		/// </summary>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			// Children are not notified while any ancestor is disposing. Every child must be a
			// ControlBase, or the cast in the loop throws.
			if (GetAnyDisposingInHierarchy())
				return;

			EventHandler RightToLeftChanged = (EventHandler)Events[nameof(RightToLeftChanged)];
			RightToLeftChanged?.Invoke(this, e);

			if (HasChildren)
			{
				lock (this.Controls)
				{
					foreach (ControlBase child in this.Controls)
						child.OnParentRightToLeftChanged(e);
				}
			}
		}

		/// <summary>
		/// Raises the TabIndexChanged event.
		/// </summary>
		protected override void OnTabIndexChanged(EventArgs e)
		{
			Update();
			base.OnTabIndexChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.VisibleChanged" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected new virtual void OnVisibleChanged(EventArgs e)
		{
			// Becoming visible inside a parent that already exists creates this control on the
			// client. This is the lazy creation path for controls that were hidden when the parent
			// was created.
			if (Visible && Parent != null && Parent.Created && !GetAnyDisposingInHierarchy())
				CreateControl();

			EventHandler VisibleChanged = (EventHandler)Events[nameof(VisibleChanged)];
			VisibleChanged?.Invoke(this, e);

			// The loop uses an index and stops when the collection changes under it, because
			// handlers may add or remove children while it runs.
			if (HasChildren)
			{
				ControlBase child = null;
				var controlCollection = this.Controls;
				for (int i = 0; i < controlCollection.Count; i++)
				{
					try
					{
						child = (ControlBase)controlCollection[i];
					}
					catch
					{
						// collection was modified
						break;
					}
					child.OnParentVisibleChanged(e);
				}
			}

			Update();
		}

		/// <summary>
		/// Called when the visibility of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new virtual void OnParentVisibleChanged(EventArgs e)
		{
			// A child whose own flag is off does not get the event, because its effective
			// visibility has not changed.
			if (VisibleInternal)
				OnVisibleChanged(e);
		}

		/// <summary>
		/// Called when the BackColor of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged(e);
		}

		/// <summary>
		/// Called when the BackgroundImage of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentBackgroundImageChanged(EventArgs e)
		{
			base.OnParentBackgroundImageChanged(e);
		}

		/// <summary>
		/// Called when the Cursor of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentCursorChanged(EventArgs e)
		{
			base.OnParentCursorChanged(e);
		}

		/// <summary>
		/// Called when the Enabled state of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentEnabledChanged(EventArgs e)
		{
			base.OnParentEnabledChanged(e);
		}

		/// <summary>
		/// Called when the Font of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentFontChanged(EventArgs e)
		{
			base.OnParentFontChanged(e);
		}

		/// <summary>
		/// Called when the ForeColor of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentForeColorChanged(EventArgs e)
		{
			base.OnParentForeColorChanged(e);
		}

		/// <summary>
		/// Called when the RightToLeft setting of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentRightToLeftChanged(EventArgs e)
		{
			Update();

			if (this.DesignMode)
				base.RecreateHandle();

			// Only children that inherit the setting pass the change on further down.
			if (RightToLeftInternal == RightToLeft.Inherit)
				OnRightToLeftChanged(e);
		}

		/// <summary>
		/// Raises the AutoSizeChanged event.
		/// </summary>
		protected override void OnAutoSizeChanged(EventArgs e)
		{
			Update();
			base.OnAutoSizeChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.Click" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnClick(EventArgs e)
		{
			EventHandler Click = (EventHandler)Events[nameof(Click)];
			Click?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.DoubleClick" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnDoubleClick(EventArgs e)
		{
			EventHandler DoubleClick = (EventHandler)Events[nameof(DoubleClick)];
			DoubleClick?.Invoke(this, e);
		}

		/// <summary>
		/// Updates the data bindings and raises the BindingContextChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnBindingContextChanged(EventArgs e)
		{
			// Each existing binding is rebound to the new context before listeners are notified.
			if (_dataBindings != null)
			{
				for (int i = 0; i < _dataBindings.Count; i++)
				{
					Wisej.Web.BindingContext.UpdateBinding(BindingContext, _dataBindings[i]);
				}
			}

			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// Called when the BindingContext of the parent has changed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnParentBindingContextChanged(EventArgs e)
		{
			// A control with its own BindingContext ignores changes coming from its parent.
			if (_bindingContext == null)
				OnBindingContextChanged(e);
		}

		#region Events - proxies

		/// <summary>
		/// Occurs when the Parent property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnParentChangedDescr")]
		public new event EventHandler ParentChanged
		{
			add { base.ParentChanged += value; }
			remove { base.ParentChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.Size" /> property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnSizeChangedDescr")]
		public new event EventHandler SizeChanged
		{
			add { base.SizeChanged += value; }
			remove { base.SizeChanged -= value; }
		}
		/// <summary>
		/// Occurs when the control style is changed.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlOnStyleChangedDescr")]
		public new event EventHandler StyleChanged
		{
			add { base.StyleChanged += value; }
			remove { base.StyleChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.Location" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnLocationChangedDescr")]
		public new event EventHandler LocationChanged
		{
			add { base.LocationChanged += value; }
			remove { base.LocationChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.BackColor" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnBackColorChangedDescr")]
		public new event EventHandler BackColorChanged
		{
			add { base.BackColorChanged += value; }
			remove { base.BackColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.BackgroundImage" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnBackgroundImageChangedDescr")]
		public new event EventHandler BackgroundImageChanged
		{
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.BackgroundImageLayout" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnBackgroundImageLayoutChangedDescr")]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.Font" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnFontChangedDescr")]
		public new event EventHandler FontChanged
		{
			add { base.FontChanged += value; }
			remove { base.FontChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.Text"/> property 
		/// changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnTextChangedDescr")]
		public new event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.ForeColor" /> property changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnForeColorChangedDescr")]
		public new event EventHandler ForeColorChanged
		{
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.Dock" /> property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnDockChangedDescr")]
		public new event EventHandler DockChanged
		{
			add { base.DockChanged += value; }
			remove { base.DockChanged -= value; }
		}

		/// <summary>
		/// Occurs when the component is disposed by a call to the Dispose() method.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentDisposedDescr")]
		public new event EventHandler Disposed
		{
			add { base.Disposed += value; }
			remove { base.Disposed -= value; }
		}

		/// <summary>
		/// Occurs when the control becomes enabled or disabled.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnEnabledChangedDescr")]
		public new event EventHandler EnabledChanged
		{
			add { base.EnabledChanged += value; }
			remove { base.EnabledChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.RightToLeft" /> 
		/// property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnRightToLeftChangedDescr")]
		public new event EventHandler RightToLeftChanged
		{
			add { AddHandler(nameof(RightToLeftChanged), value); }
			remove { RemoveHandler(nameof(RightToLeftChanged), value); }
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.TabIndex" /> property value 
		/// has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnTabIndexChangedDescr")]
		public new event EventHandler TabIndexChanged
		{
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.BindingContext" /> 
		/// property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnBindingContextChangedDescr")]
		public new event EventHandler BindingContextChanged
		{
			add { base.BindingContextChanged += value; }
			remove { base.BindingContextChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.Padding" /> property 
		/// changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnPaddingChangedDescr")]
		public new event EventHandler PaddingChanged
		{
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="ControlBase.Margin" /> property changes.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("ControlOnMarginChangedDescr")]
		public new event EventHandler MarginChanged
		{
			add { base.MarginChanged += value; }
			remove { base.MarginChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="ControlBase.ImeMode" /> property value 
		/// has changed.
		/// </summary>
		[SRCategory("Behavior")]
		[SRDescription("ControlOnImeModeChangedDescr")]
		public new event EventHandler ImeModeChanged
		{
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}
		/// <summary>
		/// Occurs when the ContextMenu property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnContextMenuChangedDescr")]
		public new event EventHandler ContextMenuChanged
		{
			add { base.ContextMenuChanged += value; }
			remove { base.ContextMenuChanged -= value; }
		}

		#endregion

		#endregion

		#region web methods

		/// <summary>
		/// Occurs when the control has been validated.
		/// </summary>
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnValidatedDescr")]
		public event EventHandler Validated
		{
			add { AddHandler(nameof(Validated), value); }
			remove { RemoveHandler(nameof(Validated), value); }
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.Validated" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnValidated(EventArgs e)
		{
			EventHandler Validated = (EventHandler)Events[nameof(Validated)];
			Validated?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control is validating.
		/// </summary>
		[SRCategory("CatFocus")]
		[SRDescription("ControlOnValidatingDescr")]
		public event CancelEventHandler Validating
		{
			add { AddHandler(nameof(Validating), value); }
			remove { RemoveHandler(nameof(Validating), value); }
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.Validating" /> event.
		/// </summary>
		/// <param name="e">A CancelEventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnValidating(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler)Events[nameof(Validating)];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="CausesValidation"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnCausesValidationChangedDescr")]
		public event EventHandler CausesValidationChanged
		{
			add { AddHandler(nameof(CausesValidationChanged), value); }
			remove { RemoveHandler(nameof(CausesValidationChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.CausesValidationChanged" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnCausesValidationChanged(EventArgs e)
		{
			EventHandler CausesValidationChanged = (EventHandler)Events[nameof(CausesValidationChanged)];
			CausesValidationChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseClick" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseClick(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseDoubleClick" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseDoubleClick(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseDown" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseDown(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseMove" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseMove(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseUp" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseUp(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.MouseWheel" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnMouseWheel(MouseEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.KeyDown" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnKeyDown(KeyEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.KeyPress" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnKeyPress(KeyPressEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.KeyUp" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnKeyUp(KeyEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.PreviewKeyDown" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.Scroll" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void OnScroll(ScrollEventArgs e)
		{
			// not supported.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.GiveFeedback" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			// client drag/drop events are not handled for now.
		}

		/// <summary>
		/// Raises the <see cref="ControlBase.ContextMenuStripChanged" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			// client context menu events are not supported.
		}
		/// <summary>
		/// Raises the QueryContinueDrag event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			// client drag/drop events are not handled for now.
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.SystemColorsChanged" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			// there is no need to forward this event to the client.
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.HelpRequested" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// client help event is not supported.
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.ChangeUICues" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnChangeUICues(UICuesEventArgs e)
		{
			// client events are not fired.
		}
		/// <summary>
		/// Raises the <see cref="ControlBase.Invalidated" /> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
		}

		/// <summary>
		/// Raises the ControlAdded event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnControlAdded(ControlEventArgs e)
		{
			// client events are not fired.
			base.OnControlAdded(e);
		}

		/// <summary>
		/// Raises the ControlRemoved event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			// client events are not fired.
			base.OnControlRemoved(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the assembly used to check the license of this control.
		/// </summary>
		internal virtual Assembly LicenseAssembly => null;

		#region Properties - not-supported
		/// <summary>
		/// This property is not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AccessibleObject AccessibilityObject => null;

		/// <summary>
		/// Overrides the WindowsBase implementation to return null.
		/// </summary>
		/// <returns>AccessibleObject.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected override AccessibleObject CreateAccessibilityInstance() => null;

		/// <summary>
		/// Gets a value indicating whether calls made from a thread other
		/// than the one from which the control was created must be cross-checked
		/// against the thread that created the control's handle.
		/// Always false.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new static bool CheckForIllegalCrossThreadCalls
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets or sets the <see cref="BindingContext"/> for this control.
		/// </summary>
		[Browsable(false)]
		[SRDescription("ControlBindingContextDescr")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual new BindingContext BindingContext
		{
			get
			{
				// Without its own context, the control uses the nearest ControlBase ancestor's
				// context. The result is null when there is none.
				BindingContext bc = _bindingContext;
				if (bc == null)
				{
					ControlBase parent = Parent;
					if (parent != null)
					{
						return parent.BindingContext;
					}
					return null;
				}
				return bc;
			}
			set
			{
				if (_bindingContext != value)
				{
					_bindingContext = value;
					OnBindingContextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Explicit implementation of IBindableComponent.BindingContext.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		System.Windows.Forms.BindingContext System.Windows.Forms.IBindableComponent.BindingContext
		{
			get
			{
				return BindingContext;
			}
			set
			{
				BindingContext = (BindingContext)value;
			}
		}

		/// <summary>
		/// Gets the collection of data-binding objects for this <see cref="ControlBase"/>
		/// </summary>
		[SRCategory("CatData"), SRDescription("ControlBindingsDescr"), ParenthesizePropertyName(true), RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new ControlBindingsCollection DataBindings
		{
			get
			{
				if (_dataBindings == null)
				{
					_dataBindings = new ControlBindingsCollection(this);
				}
				return _dataBindings;
			}
		}
		/// <summary>
		/// Explicit implementation of IBindableComponent.DataBindings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		System.Windows.Forms.ControlBindingsCollection System.Windows.Forms.IBindableComponent.DataBindings
		{
			get
			{
				return DataBindings;
			}
		}

		/// <summary>
		/// The owner of a control is its parent.
		/// </summary>
		object Wisej.Web.IBindableComponent.Owner
		{
			get { return Parent; }
			set { Parent = (ControlBase)value; }
		}

		bool Wisej.Web.IBindableComponent.HasBindingContext
		{
			get { return _bindingContext != null; }
		}
		#endregion

		#region Wisje Properties

		/// <summary>
		/// Gets a value indicating whether the control
		/// has been created.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ControlCreatedDescr")]
		public new bool Created => GetState(STATE_CREATED);

		/// <summary>
		/// Gets or sets a value indicating whether the control is displayed.
		/// </summary>
		[ResponsiveProperty()]
		[Localizable(true), SRCategory("CatBehavior"), SRDescription("ControlVisibleDescr")]
		public virtual new bool Visible
		{
			get => GetVisibleCore();
			set => SetVisibleCore(value);
		}

		private bool ShouldSerializeVisible() => !GetState(STATE_VISIBLE);

		private void ResetVisible() => Visible = true;

		internal bool VisibleInternal
		{
			get
			{
				if (!DesignMode)
					return GetState(STATE_VISIBLE);
				else
					return PlatformLayer.GetVisible(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can respond to user interaction.
		/// </summary>
		[Localizable(true), SRCategory("CatBehavior"), SRDescription("ControlEnabledDescr")]
		public new bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}

		internal bool EnabledInternal => PlatformLayer.GetEnabled(this);

		/// <summary>
		/// Gets or sets the Y-coordinate of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlTopDescr")]
		public new int Top
		{
			get { return base.Top; }
			set { base.Top = value; }
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Left
		{
			get { return base.Left; }
			set { base.Left = value; }
		}

		/// <summary>
		/// Gets the Bottom of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Bottom => base.Bottom;

		/// <summary>
		/// Gets the right of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Right => base.Right;

		/// <summary>
		/// Gets or sets the Location of the control.
		/// </summary>
		[ResponsiveProperty()]
		[Localizable(true), SRCategory("CatLayout"), SRDescription("ControlLocationDescr")]
		public virtual new Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		/// <summary>
		/// Gets or sets the Size of the control.
		/// </summary>
		[Localizable(true), SRCategory("CatLayout"), SRDescription("ControlSizeDescr")]
		public virtual new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// Gets or sets the maximum size of the control.
		/// </summary>
		[Localizable(true), AmbientValue(typeof(Size), "0, 0"), SRCategory("CatLayout"), SRDescription("ControlMaximumSizeDescr")]
		public virtual new Size MaximumSize
		{
			get { return base.MaximumSize; }
			set
			{
				// Clearing the maximum size redoes layout for the control and its parent. A
				// non-empty value instead keeps the current width or height whenever that
				// dimension of the limit is zero.
				if (value.IsEmpty && (MaximumSize != value))
				{
					base.MaximumSize = value;
					PerformLayout();

					if (Parent != null)
						Parent.PerformLayout(this, PropertyNames.MaximumSize);
				}
				else
				{
					if (MaximumSize != value)
					{
						Size size = Size;
						try
						{
							base.MaximumSize = value;
						}
						finally
						{
							if (value.Width == 0)
							{
								Width = size.Width;
							}
							else if (value.Height == 0)
							{
								Height = size.Height;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the default maximum size of the control.
		/// </summary>
		protected override Size DefaultMaximumSize
		{
			get
			{
				return base.DefaultMaximumSize;
			}
		}
		private bool ShouldSerializeMaximumSize()
		{
			return this.MaximumSize != this.DefaultMaximumSize;
		}
		private void ResetMaximumSize()
		{
			this.MaximumSize = this.DefaultMaximumSize;
		}
		/// <summary>
		/// Gets or sets the minimum size of the control.
		/// </summary>
		[Localizable(true), SRCategory("CatLayout"), SRDescription("ControlMinimumSizeDescr")]
		public virtual new Size MinimumSize
		{
			get { return base.MinimumSize; }
			set
			{
				if (value.IsEmpty && (MinimumSize != value))
				{
					base.MinimumSize = value;
					PerformLayout();

					if (Parent != null)
						Parent.PerformLayout(this, PropertyNames.MinimumSize);
				}
				else
				{
					if (MinimumSize != value)
					{
						base.MinimumSize = value;
					}
				}
			}
		}
		/// <summary>
		/// Gets the default minimum size of the control.
		/// </summary>
		protected override Size DefaultMinimumSize
		{
			get
			{
				return base.DefaultMinimumSize;
			}
		}
		private bool ShouldSerializeMinimumSize()
		{
			return this.MinimumSize != this.DefaultMinimumSize;
		}
		private void ResetMinimumSize()
		{
			this.MinimumSize = this.DefaultMinimumSize;
		}
		/// <summary>
		/// Gets or sets the client area size of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatLayout"), SRDescription("ControlClientSizeDescr")]
		public new Size ClientSize
		{
			get { return base.ClientSize; }
			set
			{
				SetClientSizeCore(value.Width, value.Height);
			}
		}

		/// <summary>
		/// Gets the ClientRectangle of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatLayout"), SRDescription("ControlClientRectangleDescr")]
		public new Rectangle ClientRectangle
		{
			get { return base.ClientRectangle; }
		}

		/// <summary>
		/// Gets or sets the Width of the control.
		/// </summary>
		[ResponsiveProperty()]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatLayout"), SRDescription("ControlWidthDescr")]
		public virtual new int Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}

		/// <summary>
		/// Gets the DisplayRectangle of the control.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				return base.DisplayRectangle;
			}
		}

		/// <summary>
		/// Gets or sets the Bounds of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Rectangle Bounds
		{
			get { return base.Bounds; }
			set { base.Bounds = value; }
		}

		/// <summary>
		/// Always false.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override bool DoubleBuffered
		{
			get { return false; }
			set { }
		}
		/// <summary>
		/// Gets or sets whether the control supports automatic scroll bars.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoScroll { get { return base.AutoScroll; } set { base.AutoScroll = value; } }

		/// <summary>
		/// Gets or sets the margin of the AutoScroll.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMargin
		{
			get { return base.AutoScrollMargin; }
			set { base.AutoScrollMargin = value; }
		}

		/// <summary>
		/// Gets or sets the size of the AutoScroll.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMinSize
		{
			get { return base.AutoScrollMinSize; }
			set { base.AutoScrollMinSize = value; }
		}

		/// <summary>
		/// Gets or sets the position of the AutoScroll
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Point AutoScrollPosition
		{
			get { return base.AutoScrollPosition; }
			set { base.AutoScrollPosition = value; }
		}

		/// <summary>
		/// Always returns <see cref="Point.Empty"/>.
		/// Not used.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Point AutoScrollOffset
		{
			get { return Point.Empty; }
			set { /* do nothing */ }
		}

		/// <summary>
		/// Gets the HScrollPropreties
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new HScrollProperties HorizontalScroll => null;

		/// <summary>
		/// Gets the VScrollPropreties
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new VScrollProperties VerticalScroll => null;

		/// <summary>
		/// Gets the vScrollVisible property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal new bool VScroll => base.VScroll;

		/// <summary>
		/// Gets the hScrollVisible property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal new bool HScroll => base.HScroll;

		/// <summary>
		/// Gets a value indicating whether an invoke is required.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new bool InvokeRequired { get; } = false;

		/// <summary>
		/// Gets a value indicating whether the control should display focus rectangles.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected new bool ShowFocusCues { get; } = false;

		/// <summary>
		/// Gets a value indicating whether the control should display keyboard cues.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected new bool ShowKeyboardCues { get; } = false;

		/// <summary>
		/// Gets or sets the height of the object.
		/// </summary>
		[ResponsiveProperty()]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatLayout"), SRDescription("ControlHeightDescr")]
		public virtual new int Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can tab to this control.
		/// </summary>
		[DefaultValue(true), SRCategory("CatBehavior"), SRDescription("ControlTabStopDescr")]
		public virtual new bool TabStop
		{
			get { return this.GetState(STATE_TABSTOP); }
			set
			{
				// The flag changes and the event is raised only when the value is different.
				if (this.TabStop != value)
				{
					this.SetState(STATE_TABSTOP, value);
					this.OnTabStopChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the TabStop flag without raising TabStopChanged.
		/// </summary>
		internal bool TabStopInternal
		{
			get { return this.GetState(STATE_TABSTOP); }
			set { this.SetState(STATE_TABSTOP, value); }
		}

		/// <summary>
		/// Gets or sets the index of this object in the tab sequence.
		/// </summary>
		[Localizable(true), MergableProperty(false), SRCategory("CatBehavior"), SRDescription("ControlTabIndexDescr")]
		public virtual new int TabIndex
		{
			get { return base.TabIndex; }
			set { base.TabIndex = value; }
		}

		internal int TabIndexInternal
		{
			get { return PlatformLayer.GetTabIndex(this); }
			set { PlatformLayer.SetTabIndex(this, value); }
		}

		/// <summary>
		/// Gets or sets the text or caption of the object.
		/// </summary>
		[Bindable(true), Localizable(true), DefaultValue(""), SRCategory("CatAppearance"), SRDescription("ControlTextDescr")]
		public override string Text
		{
			get { return _text; }
			set
			{
				// A null value is stored as the empty string, so Text never returns null and
				// ResetText sets "".
				value = value ?? String.Empty;
				if (_text != value)
				{
					_text = value;
					OnTextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the stored text without raising TextChanged.
		/// </summary>
		internal string TextInternal
		{
			get { return _text; }
			set { _text = value ?? String.Empty; }
		}

		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		[Browsable(false)]
		public new string Name { get => base.Name; set => base.Name = value; }

		/// <summary>
		/// Gets or sets the parent container of the object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ControlBase Parent
		{
			get { return base.Parent as ControlBase; }
			set { base.Parent = value; }
		}

		/// <summary>
		/// Gets or sets the object that contains data about the control.
		/// This is used to simplify subclasses of the object.
		/// </summary>
		[Bindable(true), DefaultValue(null), Localizable(false), SRCategory("CatData"), SRDescription("ControlTagDescr"), TypeConverter(typeof(StringConverter))]
		public new object Tag
		{
			get { return base.Tag; }
			set { base.Tag = value; }
		}

		/// <summary>
		/// Gets or sets whether the control resizes to its composing controls.
		/// </summary>
		public override bool AutoSize
		{
			get => base.AutoSize;
			set { SetState(STATE_AUTOSIZETEXT, value); base.AutoSize = value; }
		}

		/// <summary>
		/// Controls whether the <see cref="ControlBase"/> will scale its child controls
		/// when it's scaled.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual bool ScaleChildren
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the layout engine used by this control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override LayoutEngine LayoutEngine
		{
			get
			{
				LayoutEngine layoutEngine = LayoutEngineInternal;
				// The shared Instance is replaced by Default before it is exposed. Subclasses
				// change the engine through LayoutEngineInternal, not this getter.
				if (layoutEngine == Wisej.Web.Layout.DefaultLayoutEngine.Instance)
				{
					layoutEngine = Wisej.Web.Layout.DefaultLayoutEngine.Default;
				}
				return layoutEngine;
			}
		}
		internal virtual LayoutEngine LayoutEngineInternal
		{
			get => base.LayoutEngine;
		}

		/// <summary>
		/// The DefaultPadding property is overridden to return a value.
		/// This mimics the standard the developers expect.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected override Padding DefaultPadding
		{
			get => this.DefaultPaddingInternal;
		}

		internal virtual Padding DefaultPaddingInternal
		{
			get => base.DefaultPadding;
		}

		/// <summary>
		/// Gets the preferred size of the control.
		/// Mimic desktop.
		/// </summary>
		[Browsable(false)]
		public virtual new Size PreferredSize
		{
			get { return GetPreferredSize(Size.Empty); }
		}

		internal string RenderTo { get => _renderTo; set => _renderTo = value; }

		/// <summary>
		/// Gets or sets a value that determines the way in which an object's contents are displayed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RightToLeft RightToLeft
		{
			// Inherit resolves through the parent chain. A control without a parent uses the
			// application-wide setting.
			get
			{
				if (this.RightToLeftInternal == RightToLeft.Inherit)
				{
					// WISEJ: get the ApplicationBase's RTL setting.
					var parent = this.Parent;
					if (parent != null)
						return parent.RightToLeft;

					if (!ApplicationBase.RightToLeft)
						return RightToLeft.No;

					return RightToLeft.Yes;
				}
				return this.RightToLeftInternal;
			}
			set
			{
				// The value is applied only on a real change. Layout stays suspended while the
				// children are notified, then runs once for the RightToLeft property.
				if (this.RightToLeftInternal != value)
				{
					this.RightToLeftInternal = value;

					SuspendLayout();
					try
					{
						if (this.DesignMode)
							base.RecreateHandle();

						this.OnRightToLeftChanged(EventArgs.Empty);
					}
					finally
					{
						ResumeLayout(false);
						PerformLayout(this, PropertyNames.RightToLeft);
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the way in which an object's contents are displayed.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal virtual RightToLeft RightToLeftInternal
		{
			get
			{
				// Two flags encode three values. STATE_RTLINHERIT takes precedence, and
				// STATE_RTLMODE matters only when inherit is off.
				if (!GetState(STATE_RTLINHERIT))
				{
					if (!GetState(STATE_RTLMODE))
					{
						return RightToLeft.No;
					}
					else
					{
						return RightToLeft.Yes;
					}
				}
				else
				{
					return RightToLeft.Inherit;
				}
			}
			// Both flags are written every time, so setting No clears a previous Yes or Inherit.
			set
			{
				SetState(STATE_RTLMODE, value == RightToLeft.Yes);
				SetState(STATE_RTLINHERIT, value == RightToLeft.Inherit);
			}
		}

		/// <summary>
		/// Gets or sets the key used to select the appropriate appearance from the client theme.
		/// </summary>
		[Browsable(true), DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlAppearanceKeyDescr")]
		public virtual string AppearanceKey
		{
			get => _appearanceKey;
			set
			{
				// An empty key is stored as null so that both mean "no appearance". On the client
				// this falls back to "widget".
				if (value == "")
					value = null;

				if(_appearanceKey != value)
				{
					_appearanceKey = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font used by the control.
		/// The value of the property is inherited from the
		/// parent control when it's set to a null <see cref="Font"/>.
		/// If both the control and its parent are null, the property
		/// takes the value of the theme's default font.
		/// </summary>
		[Localizable(false), SRCategory("CatAppearance"), SRDescription("ControlFontDescr")]
		public override Font Font
		{
			// The lookup order is: own font or an ancestor's own font, then the theme font for
			// this control, then the parent's resolved font, then the theme default font, then the
			// Windows Forms default font.
			get
			{
				Font font = RawFont;

				if (font == null)
					font = GetThemeFont();

				if (font == null)
				{
					ControlBase parent = Parent;
					if (parent != null)
					{
						font = parent.Font;
					}
				}

				if (font == null)
					font = this.GetTheme().GetFont("default");

				// When every other lookup gives null, the Windows Forms default font is returned,
				// so this never returns null.
				return font ?? Control.DefaultFont;
			}
			set
			{
				if (_font != value)
				{
					_font = value;
					OnFontChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// This returns the first font set explicitly on this control or an ancestor, ignoring
		/// theme fonts. It is null when none is set.
		/// </summary>
		internal Font RawFont
		{
			get
			{
				Font font = _font;
				if (font == null)
				{
					ControlBase parent = Parent;
					if (parent != null)
						font = parent.RawFont;
				}

				return font;
			}
		}
		internal virtual bool ShouldSerializeFont()
		{
			return _font != null;
		}

		/// <summary>
		/// Gets the height of the font of the control.
		/// </summary>
		protected new int FontHeight
		{
			get
			{
				// -1 marks the cached height as stale. ResetFontHeight restores it on font changes
				// and refreshes. Theme fonts are measured through the theme; the name has its
				// first character removed before the lookup.
				if (_fontHeight == -1)
				{
					var font = this.Font;
					if (ClientThemeReader.IsThemeFont(font))
					{
						var fontName = font.OriginalFontName.Substring(1);
						_fontHeight = ClientThemeReader.GetThemeFontHeight(this.GetTheme(), fontName);
					}
					else
						_fontHeight = font.Height;
				}
				return _fontHeight;
			}
		}

		internal void ResetFontHeight()
		{
			_fontHeight = -1;
		}

		internal virtual Font GetThemeFont()
		{
			return ClientThemeReader.GetFont(((IWisejControl)this).Theme, this);
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		[SRCategory("CatAppearance"), SRDescription("ControlBackColorDescr")]
		public override Color BackColor
		{
			// The lookup order is: own color, then the theme color for this control, then the
			// parent's resolved color, then the theme "window" color, then the Windows Forms
			// default.
			get
			{
				Color color = _backColor;
				if (color.IsEmpty)
				{
					color = GetThemeBackColor();
				}
				if (color.IsEmpty)
				{
					ControlBase parent = Parent;
					if (parent != null)
					{
						color = parent.BackColor;
					}
				}
				if (color.IsEmpty)
				{
					color = ClientThemeReader.GetThemeColor(this.GetTheme(), "window");
				}
				return (!color.IsEmpty) ? color : Control.DefaultBackColor;
			}
			set
			{
				// prevent setting the background color of the composite controls.
				if (((IWisejComponent)this).DesignMode && value == SystemColors.Control)
					value = System.Drawing.Color.Empty;

				if (_backColor != value)
				{
					_backColor = value;
					// make WF recalculate its parent's backcolor when resetting the backcolor.
					if (value.IsEmpty && this.DesignMode && HasChildren)
						this.Refresh();

					OnBackColorChanged(EventArgs.Empty);
				}
			}
		}

		internal virtual bool ShouldSerializeBackColor()
		{
			return !this._backColor.IsEmpty;
		}

		internal virtual Color GetThemeBackColor()
		{
			return ClientThemeReader.GetBackColor(((IWisejControl)this).Theme, this);
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		[SRCategory("CatAppearance"), SRDescription("ControlForeColorDescr")]
		public override Color ForeColor
		{
			// This uses the same lookup order as BackColor, ending with the theme "controlText"
			// color.
			get
			{
				Color color = _foreColor;
				if (color.IsEmpty)
				{
					color = GetThemeForeColor();
				}
				if (color.IsEmpty)
				{
					ControlBase parent = Parent;
					if (parent != null)
					{
						color = parent.ForeColor;
					}
				}
				if (color.IsEmpty)
				{
					color = this.GetTheme().GetColor("controlText");
				}
				return (!color.IsEmpty) ? color : Control.DefaultForeColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					OnForeColorChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="ForeColor"/> 
		/// property should be persisted.
		/// </summary>
		internal virtual bool ShouldSerializeForeColor()
		{
			return !this._foreColor.IsEmpty;
		}

		internal virtual Color GetThemeForeColor()
		{
			return ClientThemeReader.GetTextColor(((IWisejControl)this).Theme, this);
		}

		/// <summary>
		/// Gets the default font for the control.
		/// </summary>
		public static new Font DefaultFont
		{
			get
			{
				return ClientThemeReader.GetThemeFont(ApplicationBase.Theme, "default");
			}
		}

		/// <summary>
		/// Gets the default background color of the control.
		/// </summary>
		public static new Color DefaultBackColor
		{
			get
			{
				return ClientThemeReader.GetThemeColor(ApplicationBase.Theme, "control");
			}
		}

		/// <summary>
		/// Gets the default foreground color of the control.
		/// </summary>
		public static new Color DefaultForeColor
		{
			get
			{
				return ClientThemeReader.GetThemeColor(ApplicationBase.Theme, "controlText");
			}
		}

		/// <summary>
		/// Gets the default size of the control. Always empty.
		/// </summary>
		protected override Size DefaultSize
		{
			get { return Size.Empty; }
		}

		/// <summary>
		/// Gets the <see cref="DynamicObject"/> unique for this control that
		/// can be used to store user data without having
		/// to extend any classes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public dynamic UserData
		{
			get
			{
				var that = this;
				// The DynamicObject is created on first read and then reused.
				var @object = that._userData ?? (that._userData = new DynamicObject());
				return @object;
			}
		}

		/// <summary>
		/// Gets the <see cref="ResponsiveProfileCollection"/> containing the 
		/// responsive profiles of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior"), SRDescription("ResponsivePropertiesDescr"), ParenthesizePropertyName(true)]
		public ResponsiveProfileCollection ResponsiveProfiles
		{
			get
			{
				if (_profiles == null)
					_profiles = new ResponsiveProfileCollection(this);
				return _profiles;
			}
		}

		internal bool HasResponsiveProfiles
		{
			get { return _profiles != null && _profiles.Count > 0; }
		}

		private bool ShouldSerializeResponsiveProfiles()
		{
			bool serialize = false;

			// Profiles are serialized only when at least one of them holds values, so an empty
			// collection persists nothing.
			if (_profiles != null && _profiles.Count > 0)
			{
				foreach (ResponsiveProfile profile in _profiles)
				{
					if (profile.HasValues())
					{
						serialize = true;
						break;
					}
				}
			}

			return serialize;
		}

		#endregion

		#region Dynamic Properties

		/// <summary>
		/// Gets a value indicating whether the control has focus.
		/// </summary>
		public override bool Focused
		{
			get
			{
				bool focused = false;
				// The focus is read inside the control's application context, because
				// FocusedControl belongs to the session.
				ApplicationBase.RunInContext(this, () =>
				{
					focused = (ApplicationBase.FocusedControl == this);
				});

				return focused;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control can obtain the focus.
		/// </summary>
		public virtual new bool CanFocus
		{
			get
			{
				return Visible && Enabled;
			}
		}
		/// <summary>
		/// Gets a value that indicates whether the control can be selected.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual new bool CanSelect
		{
			get
			{
				// Selectable requires the style bit and effective visibility and enablement, so a
				// hidden parent makes this false.
				return GetStyle(ControlStyles.Selectable) &&
					   Enabled && Visible;
			}
		}

		/// <summary>
		/// Gets a value indicating if the <see cref="ControlBase"/> can be updated.
		/// The value is false when the component is disabled or readonly.
		/// </summary>
		internal virtual bool CanUpdate
		{
			get { return Enabled && !GetState(STATE_READONLY); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether entering the control causes UI validation to be performed on the controls requiring validation.
		/// </summary>
		[DefaultValue(true), SRCategory("CatFocus"), SRDescription("ControlCausesValidationDescr")]
		public new bool CausesValidation
		{
			get { return GetState(STATE_CAUSESVALIDATION); }
			set
			{
				if (CausesValidation != value)
				{
					SetState(STATE_CAUSESVALIDATION, value);
					OnCausesValidationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a user can focus to this control.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior"), SRDescription("ControlFocusableDescr")]
		public virtual bool Focusable
		{
			get { return base.GetStyle(ControlStyles.Selectable); }
			set
			{
				if (this.Focusable != value)
				{
					base.SetStyle(ControlStyles.Selectable, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control or one of its child controls has focus.
		/// </summary>
		[SRDescription("ControlContainsFocusDescr"), Browsable(false)]
		public new bool ContainsFocus
		{
			get
			{
				bool containsFocus = false;
				ApplicationBase.RunInContext(this, () =>
				{
					IWisejControl active = ApplicationBase.FocusedControl;
					// This is true when the focused control is this one or a descendant.
					if (active != null && (active == this || this.Contains(active as ControlBase)))
						containsFocus = true;
				});

				return containsFocus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is disposing.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[SRDescription("ControlDisposingDescr"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public new bool Disposing { get { return base.Disposing; } private set { PlatformLayer.SetDisposing(this, value); } }

		/// <summary>
		/// Gets a value indicating whether the control has been disposed of.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[SRDescription("ControlDisposedDescr"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public new bool IsDisposed { get { return base.IsDisposed; } }

		/// <summary>
		/// Gets a value indicating whether the control is mirrored.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public new bool IsMirrored
		{
			get
			{
				return (GetState(STATE_RTLLAYOUT) == true &&
						this.RightToLeft == RightToLeft.Yes);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control has child controls.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public new bool HasChildren { get { return state[STATE_HASCHILDREN]; } internal set { state[STATE_HASCHILDREN] = value; } }

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool RecreatingHandle
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected new bool IsAccessible
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets the handle to the control.
		/// It's ok to read this multiple times, unlike WinForms.
		/// </summary>
		public new IntPtr Handle
		{
			get
			{
				// The handle is registered the first time it is read, and later reads return the
				// same value.
				int handle = ((IWisejComponent)this).Handle;

				if (handle == 0)
					handle = ComponentManager.Register(this);

				return (IntPtr)handle;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the component has been
		/// registered.
		/// </summary>
		public new bool IsHandleCreated
		{
			// This is true only after the component has been registered with a non-zero handle.
			get { return ((IWisejComponent)this).Handle != 0; }
		}

		/// <summary>
		/// Gets or sets the site of the component.
		/// </summary>
		public override ISite Site
		{
			get { return base.Site; }
			set
			{
				base.Site = value;
				((IWisejComponent)this).DesignMode = this.DesignMode;
			}
		}

		/// <summary>
		/// Returns null if the control is not visible, doesn't do User Paint or if the width or
		/// height are 0 or negative.
		/// If the control does "UserPaint", the <see cref="ControlBase">component</see> canvas is the
		/// snapshot of the control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual Image Canvas
		{

			get
			{
				// A new bitmap is returned on every read. Reading this property requires a
				// positive width and height, visibility and STATE_USERPAINT, and the caller owns
				// the returned image.
				if (Visible && IsUserPaint && Width > 0 && Height > 0)
				{
					var canvas = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
					using (var graphics = Graphics.FromImage(canvas))
					{
						OnWebPaint(graphics);
					}
					return canvas;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can accept dragged data.
		/// </summary>
		[DefaultValue(false), SRCategory("CatBehavior"), SRDescription("ControlAllowDropDescr")]
		public override bool AllowDrop
		{
			get { return GetState(STATE_ALLOWDROP); }
			set
			{
				if (AllowDrop != value)
				{
					SetState(STATE_ALLOWDROP, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates if the 
		/// control supports drag and drop.
		/// </summary>
		[DefaultValue(false), SRCategory("CatBehavior"), SRDescription("ControlAllowDragDescr")]
		public virtual bool AllowDrag
		{
			get { return GetState(STATE_ALLOWDRAG); }
			set
			{
				if (AllowDrag != value)
				{
					SetState(STATE_ALLOWDRAG, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="ControlBase"/>'s top level control.
		/// </summary>
		[Browsable(false), SRCategory("CatBehavior"), SRDescription("ControlTopLevelControlDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new ControlBase TopLevelControl
		{
			get
			{
				ControlBase ctl = this;

				while (ctl != null && !ctl.GetTopLevel())
				{
					ctl = ctl.Parent;
				}

				return ctl;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is in a client event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal bool InClientEvent => !Equals(this.inClientEvent, 0);

		#endregion

		#endregion

		#region Internal Methods

		/// <summary>
		/// Use this method instead of setting the parent in WinForms. This is required to 
		/// sync the parent with the platform, especially for the trusted children of other components.
		/// </summary>
		internal virtual void AssignParent(Wisej.Web.Control parent)
		{
			// Store these so they can be compared after the parent is changed.
			Font oldFont = this.Font;
			bool oldVisible = this.Visible;
			bool oldEnabled = this.Enabled;
			Color oldForeColor = this.ForeColor;
			Color oldBackColor = this.BackColor;
			RightToLeft oldRightToLeft = this.RightToLeft;

			BindingContext origBindingContext = this.BindingContext;

			// The old values are captured before the parent changes so that the inherited
			// properties can be compared afterwards. Only values that actually changed raise their
			// events.
			PlatformLayer.SetParent(this, parent);

			// WISEJ: change the parent before setting the Z-Order.
			// if the parent is not created, the zindex will be changed when it's created.
			if (parent != null && !((IWisejComponent)parent).IsNew)
			{
				this.UpdateZOrder();
			}

			// Raise Parent change events
			OnParentChanged(EventArgs.Empty);
			// Once the parent change has been raised, nothing more is done while any ancestor is
			// disposing.
			if (GetAnyDisposingInHierarchy())
				return;

			// process properties that are not inherited like Visiblity, Enabled...
			if (oldEnabled != Enabled)
				OnEnabledChanged(EventArgs.Empty);

			if (!oldFont.Equals(this.Font))
				OnFontChanged(EventArgs.Empty);

			if (!oldForeColor.Equals(this.ForeColor))
				OnForeColorChanged(EventArgs.Empty);

			if (!oldBackColor.Equals(this.BackColor))
				OnBackColorChanged(EventArgs.Empty);

			if (oldRightToLeft != this.RightToLeft)
				OnRightToLeftChanged(EventArgs.Empty);

			bool currentVisible = this.Visible;
			if (oldVisible != currentVisible)
			{
				// Visibility gained is always reported. Visibility lost is reported only while the
				// control still has a parent or is top-level, so a plain detach does not raise the
				// event.
				if ((!oldVisible && currentVisible) || Parent != null || GetTopLevel())
					OnVisibleChanged(EventArgs.Empty);
			}

			// The binding context is refreshed only for created controls. Uncreated ones pick it
			// up in CreateControl.
			if (Created && origBindingContext != BindingContext)
				OnBindingContextChanged(EventArgs.Empty);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds an event handler for the specified object.
		/// </summary>
		/// <param name="key">The object representing the event handler.</param>
		/// <param name="handler">The handler to add.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void AddHandler(object key, Delegate handler)
		{
			// Changing the handlers marks the control dirty so the client receives the updated
			// list of wired events.
			Events.AddHandler(key, handler);

			// mark the control as dirty so it will be serialized.
			((IWisejComponent)this).IsDirty = true;

		}

		/// <summary>
		/// Removes an event handler for the specified object.
		/// </summary>
		/// <param name="key">The object to remove from the invocation list.</param>
		/// <param name="handler">The handler to remove.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void RemoveHandler(object key, Delegate handler)
		{
			this.Events.RemoveHandler(key, handler);

			// mark the control as dirty so it will be serialized.
			((IWisejComponent)this).IsDirty = true;
		}

		/// <summary>
		/// Adds an event handler for the specified object; when <paramref name="wired"/> is true
		/// the event is one the client sends only when wired, so the control is marked dirty to
		/// send the updated list of wired events.
		/// </summary>
		/// <param name="key">The object representing the event handler.</param>
		/// <param name="handler">The handler to add.</param>
		/// <param name="wired">Whether the client must be told of the change.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void AddHandler(object key, Delegate handler, bool wired)
		{
			this.Events.AddHandler(key, handler);

			if (wired)
				((IWisejComponent)this).IsDirty = true;
		}

		/// <summary>
		/// Removes an event handler for the specified object; see <see cref="AddHandler(object, Delegate, bool)"/>.
		/// </summary>
		/// <param name="key">The object to remove from the invocation list.</param>
		/// <param name="handler">The handler to remove.</param>
		/// <param name="wired">Whether the client must be told of the change.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void RemoveHandler(object key, Delegate handler, bool wired)
		{
			this.Events.RemoveHandler(key, handler);

			if (wired)
				((IWisejComponent)this).IsDirty = true;
		}

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The method returns early when the control is already disposed or disposing, so it
			// can be called any number of times.
			if (IsDisposed || Disposing)
				return;

			// IsDisposed is set first, inside the application context. That clears the dirty flag
			// and stops further updates while the children and bindings are torn down.
			ApplicationBase.RunInContext(this, () =>
			{
				((IWisejComponent)this).IsDisposed = true;

				if (disposing)
				{
					try
					{
						// A handler that throws is swallowed here so that the rest of the disposal
						// still runs.
						OnHandleDestroyed(EventArgs.Empty);
					}
					catch
					{
					}

					// The children are unregistered before base.Dispose runs, while the Controls
					// collection is still populated.
					if (HasChildren)
						ComponentManager.Unregister((IList)this.Controls);

					base.Dispose(disposing);

					try
					{
						// Binding cleanup comes after base.Dispose, and any failure is ignored so
						// that disposal always completes.
						ResetBindings();
						_dataBindings = null;
						_bindingContext = null;
					}
					catch
					{
					}

					// The focused reference is cleared so the application does not keep pointing
					// at a disposed control.
					if (Focused)
						ApplicationBase.FocusedControl = null;
				}
				else
				{
					base.Dispose(disposing);
				}
			});
		}

		/// <summary>
		/// Determines whether the CAPS LOCK, NUM LOCK, SCROLL LOCK or INSERT key is in effect.
		/// Always false.
		/// </summary>
		internal static new bool IsKeyLocked(System.Windows.Forms.Keys key)
		{
			return IsKeyLocked((Wisej.Web.Keys)key);
		}

		/// <summary>
		/// Determines whether the CAPS LOCK, NUM LOCK, SCROLL LOCK or INSERT key is in effect.
		/// Always false.
		/// </summary>
		internal static bool IsKeyLocked(Wisej.Web.Keys key)
		{
			// Only the four lock keys are accepted, and they always report false. Any other key
			// throws NotSupportedException.
			switch (key)
			{
				case Wisej.Web.Keys.Insert:
				case Wisej.Web.Keys.NumLock:
				case Wisej.Web.Keys.Capital:
				case Wisej.Web.Keys.Scroll:
					return false;
			}

			throw new NotSupportedException(SR.GetString("ControlIsKeyLockedNumCapsScrollLockKeysSupportedOnly"));
		}

		/// <summary>
		/// Returns the control registered with the specified handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static new ControlBase FromHandle(IntPtr id)
		{
			return ComponentManager.GetComponent((int)id) as ControlBase;
		}

		/// <summary>
		/// Returns the parent of the control registered with the specified handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static new ControlBase FromChildHandle(IntPtr id)
		{
			ControlBase control = FromHandle(id);
			if (control != null)
				return control.Parent;

			return null;
		}

		/// <summary>
		/// Sets the specified style bits.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void SetStyle(ControlStyles styles, bool value)
		{
			base.SetStyle(styles, value);
		}

		/// <summary>
		/// Retrieves the value of the specified style bit.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool GetStyle(ControlStyles style)
		{
			return base.GetStyle(style);
		}

		#region Methods - not-supported

		/// <summary>
		/// Indicates whether a given character is a mnemonic for 
		/// the category String in the parameter.
		/// </summary>
		/// <param name="charCode">The character argument represents the keyboard character entered</param>
		/// <param name="text">The category.</param>
		/// <returns>True if the character matches the mnemonic; false otherwise.</returns>
		public static new bool IsMnemonic(char charCode, string text)
		{
			// '&', the null character and empty text never match.
			if (charCode == '&')
				return false;

			if (charCode == 0)
				return false;

			if (String.IsNullOrEmpty(text))
				return false;

			int pos = -1;
			char c2 = Char.ToUpper(charCode);

			// Each pass finds the next '&' and tests the character after it. An '&' in the last
			// position ends the search. For example, charCode 'f' with "&File" matches, and 'x'
			// with "Fil&" does not.
			while (pos + 1 < text.Length)
			{
				// the ampersand is in the last position
				pos = text.IndexOf('&', pos + 1) + 1;
				if (pos <= 0 || pos >= text.Length)
					break;

				char c1 = Char.ToUpper(text[pos]);
				if (c1 == c2 || Char.ToLower(c1) == Char.ToLower(c2))
					return true;
			}

			return false;
		}

		/// <summary>
		/// This function emulates the behaviour of native Windows Forms.  MSDN says:
		/// This method determines if the specified key is a regular input key or a
		/// special key that requires preprocessing.
		/// </summary>
		/// <param name="keyData">The key received.</param>
		/// <returns>
		/// true if the specified key is a regular input key; otherwise, false.
		/// </returns>
		protected virtual bool IsInputKey(Keys keyData)
		{
			// don't support these values; 
			// should not end up here when processing Keys.Tab
			if ((keyData & Keys.Alt) == Keys.Alt ||
				(keyData & Keys.Control) == Keys.Control)
				return false;

			Keys keyOnly = keyData & Keys.KeyCode;

			if (keyOnly == Keys.Tab)
				return false;

			switch (keyOnly)
			{
				case Keys.Tab:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Determines if the character is an input character that the control recognizes.
		/// </summary>
		/// <param name="charCode">The character to test.</param>
		/// <returns>
		/// true if the character should be sent directly to the control and not preprocessed; otherwise, false.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new virtual bool IsInputChar(char charCode)
		{
			// The test is an ordinal range check from '0' to 'Z', so it includes the punctuation
			// between the digits and the capital letters and excludes lowercase letters.
			return charCode >= '0' && charCode <= 'Z';
		}

		/// <summary>
		/// Retrieves a value indicating whether the specified control is a child of
		/// the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool Contains(System.Windows.Forms.Control control)
		{
			return base.Contains(control);
		}

		/// <summary>
		/// Returns the Windows Forms control collection.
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
		/// Brings this control to the front of the z-order.
		/// </summary>
		public new void BringToFront()
		{
			ApplicationBase.RunInContext(this, () =>
			{
				if (Parent != null)
				{
					Parent.Controls.SetChildIndex(this, 0);
					UpdateZOrder();
				}
				else if (this is IWisejWindow wisejWindow && wisejWindow.IsTopLevel && this.Visible && this.Enabled)
				{
					wisejWindow.Activate();
				}
			});
		}

		/// <summary>
		/// Sends the control to the back of the z-order.
		/// </summary>
		public new void SendToBack()
		{
			ApplicationBase.RunInContext(this, () =>
			{
				if (Parent != null)
				{
					// An index of -1 moves the control to the end of the collection, which is the
					// back of the z-order.
					Parent.Controls.SetChildIndex(this, -1);
					UpdateZOrder();
				}
				else
				{
					// find the previous window in the open windows collection.
					IWisejWindow previous = null;
					if (this is IWisejWindow topLevel && topLevel.IsTopLevel && this.Visible)
					{
						// For a top-level window, the window activated is the last visible and
						// enabled window opened before this one. If there is none, nothing is
						// activated.
						foreach (ControlBase window in ApplicationBase.OpenWindows)
						{
							if (window == topLevel)
								break;

							if (window.Visible && window.Enabled)
								previous = window as IWisejWindow;
						}
					}

					previous?.Activate();
				}
			});
		}

		/// <summary>
		/// Selects this control, and if necessary, scrolls the control into view.
		/// </summary>
		public new bool Focus()
		{
			bool focused = false;
			ApplicationBase.RunInContext(this, () =>
			{
				// A control that already has focus returns true without raising anything.
				if (ApplicationBase.FocusedControl as ControlBase == this)
				{
					focused = true;
					return;
				}

				// if we can't focus, don't do anything.
				if (CanFocus)
				{
					// When the control is inside a container, focus goes through the container's
					// ActiveControl so the container can run its own focus logic. A window is
					// activated, and any other parentless control is focused directly.
					if (Parent != null)
					{
						// let the container control manage the focus.
						var container = Parent?.GetContainerControl();
						if (container != null)
						{
							container.ActiveControl = this;
						}
						else
						{
							ApplicationBase.FocusedControl = this;
						}
					}
					else
					{
						// bring a window on top of the other open windows and focus it.
						if (this is IWisejWindow window)
						{
							window.Activate();
						}
						else
						{
							ApplicationBase.FocusedControl = this;
						}
					}
				}

				// The result reflects the actual state afterwards, so it is false when the control
				// cannot take focus or the change was refused.
				focused = (ApplicationBase.FocusedControl == this);
			});

			return focused;
		}

		/// <summary>
		/// Sets focus on the control.
		/// </summary>
		internal void SetFocusInternal()
		{
			ApplicationBase.RunInContext(this, () =>
			{
				if (CanFocus)
				{
					// LostFocus is raised on the previous control before GotFocus is raised here.
					// GotFocus is raised only if the focus actually stayed on this control.
					var lostFocus = ApplicationBase.FocusedControl as ControlBase;
					ApplicationBase.FocusedControl = this;

					if (lostFocus != this)
					{
						// raise the LostFocus event on the client control.
						if (lostFocus != null)
						{
							lostFocus.OnLostFocus(EventArgs.Empty);
						}

						// raise the GotFocus event on this control.
						if (Focused)
							OnGotFocus(EventArgs.Empty);
					}
					else
					{
						// make sure the application updates the focus. this happens
						// when the form has focus but the gotFocus event is not signaled.
						ApplicationBase.TheApp.IsDirty = true;
					}
				}
			});
		}

		/// <summary>
		/// Forces the creation of the visible control, including width of child controls.
		/// </summary>
		public new void CreateControl()
		{
			if (DesignMode)
			{
				base.CreateControl();
			}

			// Creation happens once. A control created without its own BindingContext then takes
			// up the inherited one through OnBindingContextChanged.
			if (!Created)
			{
				CreateControlInternal(false);

				if (_bindingContext == null && Parent != null)
					OnBindingContextChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Forces the creation of the visible control, including width of child controls.
		/// </summary>
		private void CreateControlInternal(bool child)
		{
			// Creating a disposed control throws ObjectDisposedException.
			if (IsDisposed)
				throw new ObjectDisposedException(ToString());

			if (DesignMode && child)
			{
				// We don't lazy init to create our handles in design.  We need them all.
				base.CreateControl();
			}

			if (!Created)
			{
				// STATE_CREATED is set before the children are visited and before OnCreateControl
				// runs. Re-entrant calls therefore see the control as created and do not register
				// it twice.
				SetState(STATE_CREATED, true);
				PlatformLayer.SetCreated(this, true);

				// Registration assigns the handle. IsNew and IsDirty then queue a full first
				// render.
				ComponentManager.Register(this);
				((IWisejComponent)this).IsNew = true;
				((IWisejComponent)this).IsDirty = true;
				OnHandleCreated(EventArgs.Empty);
				if (HasChildren)
				{
					ControlBase child2;
					// The children are copied into an array first, so a handler that changes
					// Controls during creation cannot break the iteration.
					ControlBase[] list = new ControlBase[this.Controls.Count];
					this.Controls.CopyTo(list, 0);

					for (int i = 0; i < list.Length; i++)
					{
						try
						{
							child2 = list[i];
						}
						catch
						{
							// collection was modified
							break;
						}

						// Make sure to only create if visible.  We don't support partial visible tree creates on the client
						// side.  Becuase of the parenting model this can break the tree badly for us.
						if (child2.Visible)
						{
							child2.CreateControlInternal(true);
						}
					}
				}

				// ControlCreated fires here, after all visible children exist. Deferred Eval and
				// Call requests registered before creation run at this point.
				OnCreateControl();
			}
		}

		/// <summary>
		/// OnCreateControl is designed to be called from CreateControl.  It
		/// is the last virtual function called before the control is realized,
		/// and is called recursively for all child controls contained.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new virtual void OnCreateControl()
		{
			this.OnControlCreated(EventArgs.Empty);
		}

		/// <summary>
		/// Invalidates the control and causes a paint message to be sent to the control.
		/// </summary>
		/// <param name="region">The region to invalidate.</param>
		public new void Invalidate(Region region)
		{
			// Nothing to invalidate
			Invalidate(false);
		}

		/// <summary>
		/// Invalidates the control and causes a paint message to be sent to the control.
		/// </summary>
		/// <param name="region">The region to invalidate.</param>
		/// <param name="invalidateChildren">true to invalidate child controls.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void Invalidate(Region region, bool invalidateChildren)
		{
			Invalidate(invalidateChildren);
		}

		/// <summary>
		/// "Invalidate" this component.
		/// </summary>
		public new void Invalidate()
		{
			Invalidate(false);
		}

		/// <summary>
		/// "Invalidate" this component and its children.
		/// </summary>
		/// <param name="invalidateChildren">Determines if children are invalidated.</param>
		public new void Invalidate(bool invalidateChildren)
		{
			Update();

			// clear the rendered configuration, preserving only the class name.
			var that = (IWisejComponent)this;
			// Invalidating drops the rendered configuration but keeps className, so the next
			// render resends every property without changing the client class.
			if (that.Configuration != null)
			{
				string className = that.Configuration.className;
				that.Configuration.Clear();
				that.Configuration.className = className;
			}

			if (invalidateChildren && HasChildren)
			{
				ControlBase ctl = null;
				for (int i = 0; i < this.Controls.Count; i++)
				{
					try
					{
						ctl = (ControlBase)this.Controls[i];
					}
					catch
					{
						// collection was modified
						break;
					}
					ctl.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// "Invalidate" this component.
		/// </summary>
		/// <param name="rect">The region to invalidate.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void Invalidate(Rectangle rect)
		{
			// the rect is not usefull for us if the params has changed
			// Thus we just invalidate the entire control here.
			Invalidate(false);
		}

		/// <summary>
		/// Invalidates the control and causes a paint message to be sent to the control.
		/// </summary>
		/// <param name="rect">The region to invalidate.</param>
		/// <param name="invalidateChildren">true to invalidate child controls.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void Invalidate(Rectangle rect, bool invalidateChildren)
		{
			Invalidate(invalidateChildren);
		}

		/// <summary>
		/// Forces the control to apply layout logic to all docked and Ancored controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new void PerformLayout()
		{
			base.PerformLayout();
		}

		/// <summary>
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void SetBounds(int x, int y, int width, int height)
		{
			base.SetBounds(x, y, width, height);
		}

		/// <summary>
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBounds(x, y, width, height, specified);
		}

		/// <summary>
		/// Forces the control to apply layout logic to all docked and Ancored controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void PerformLayout(ControlBase affectedControl, string affectedProperty)
		{
			base.PerformLayout(affectedControl, affectedProperty);
		}

		/// <summary>
		/// Forces the control to apply layout logic to all docked and Ancored controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void PerformLayout(Control affectedControl, string affectedProperty)
		{
			base.PerformLayout(affectedControl, affectedProperty);
		}

		/// <summary>
		/// Empty shell for compatibility with WinForms.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool PreProcessMessage(ref Message msg)
		{
			return false;
		}

		/// <summary>
		/// Empty shell for compatibility with WinForms.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new PreProcessControlState PreProcessControlMessage(ref Message msg)
		{
			return PreProcessControlState.MessageNotNeeded;
		}

		/// <summary>
		/// Empty shell for compatibility with WinForms.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessKeyEventArgs(ref Message m)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessDialogChar(char charCode)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessKeyMessage(ref Message m)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessKeyPreview(ref Message m)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessMnemonic(char charCode)
		{
			return false;
		}

		/// <summary>
		/// Override to detect events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DefWndProc(ref Message m)
		{
			base.DefWndProc(ref m);
		}

		/// <summary>
		/// Sets the <see cref="BackColor">BackColor</see> property 
		/// to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetBackColor()
		{
			BackColor = Color.Empty;
		}

		/// <summary>
		/// Resets all values in the <see cref="DataBindings" /> collection.
		/// </summary>
		public new void ResetBindings()
		{
			if (_dataBindings != null)
			{
				_dataBindings.Clear();
			}
		}

		/// <summary>
		/// Resets the <see cref="Font">Font</see> property 
		/// to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetFont()
		{
			Font = null;
		}

		/// <summary>
		/// Resets the <see cref="ForeColor">ForeColor</see> property 
		/// to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetForeColor()
		{
			ForeColor = Color.Empty;
		}

		/// <summary>
		/// Resets the value of Text to an empty string ("").
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetText()
		{
			Text = null;
		}

		/// <summary>
		/// Resumes usual layout logic.
		/// </summary>
		public new void ResumeLayout()
		{
			ResumeLayout(true);
		}

		/// <summary>
		/// Resumes usual layout logic, optionally forcing an immediate layout
		/// of pending layout requests.
		/// </summary>
		public new virtual void ResumeLayout(bool performLayout)
		{
			base.ResumeLayout(performLayout);
		}

		/// <summary>
		/// Forces the control to invoke any pending layout requests and suspends 
		/// all further layout until ResumeLayout() is called.
		/// </summary>
		public new virtual void SuspendLayout()
		{
			base.SuspendLayout();
		}

		/// <summary>
		/// Updates all of the control's properties.
		/// </summary>
		public new virtual void Update()
		{
			UpdateInternal();

			// notify the listeners that the control has been updated.
			(this.Events["IWisejComponent.Updated"] as MulticastDelegate)?.DynamicInvoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Updates all of the control's properties.
		/// </summary>
		private void UpdateInternal()
		{
			// Mark a properly created component as dirty
			// so it will be updated on the next redraw.
			((IWisejComponent)this).IsDirty = true;

			// In the designer, the native window is repainted too. A control that is not itself in
			// design mode also refreshes its nearest design-mode ancestor, which redraws it.
			if (((IWisejComponent)this).DesignMode || this.DesignMode)
			{
				base.Invalidate();

				// refresh the closest parent in design mode.
				if (!this.DesignMode)
				{
					var parent = this.Parent;
					while (parent != null && !parent.DesignMode)
						parent = parent.Parent;

					parent?.Update();
				}
			}
		}

		/// <summary>
		/// Updates only the specified property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void Update(string property)
		{
			// Deleting a single key from the configuration resends only that property on the next
			// update.
			var that = (IWisejComponent)this;
			if (that.Configuration != null)
				that.Configuration.Delete(property);

			UpdateInternal();
		}

		/// <summary>
		/// Update the style attributes of the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new void UpdateStyles()
		{
			OnStyleChanged(EventArgs.Empty);
			UpdateInternal();
		}

		/// <summary>
		/// Forces the component to invalidate and immediately redraw itself and any child controls.
		/// </summary>
		public new void Refresh()
		{
			Refresh(false);
		}

		/// <summary>
		/// Forces the component to update and redraw itself, and optionally its child controls.
		/// </summary>
		/// <param name="refreshChildren">true to refresh the child controls.</param>
		public virtual void Refresh(bool refreshChildren)
		{
			Update();
			ResetFontHeight();

			// The designer path runs only when a native handle exists. IsNew forces a full
			// re-render of the design preview.
			if (this.DesignMode && base.IsHandleCreated)
			{
				((IWisejComponent)this).IsNew = true;

				// force the designer window to redraw its frame.
				WinSDK.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, 0, 0, 807);

				// The parent's layout is held while the children refresh, so the preview is laid
				// out once.
				var parent = this.Parent;
				if (parent != null)
					parent.SuspendLayout();

				try
				{
					if (refreshChildren && HasChildren)
					{
						ControlBase ctl = null;
						var controlCollection = this.Controls;
						for (int i = 0; i < controlCollection.Count; i++)
						{
							try
							{
								ctl = (ControlBase)controlCollection[i];
							}
							catch
							{
								// collection was modified
								break;
							}
							ctl.Refresh(true);
						}
					}
				}
				finally
				{
					parent?.ResumeLayout();
				}

				this.RefreshDesignerSelection();
			}
		}

		/// <summary>
		/// Sets the size of the client area of the control.
		/// </summary>
		protected override void SetClientSizeCore(int width, int height)
		{
			Size clientSize = new Size(width, height);
			// The size equals the client size because SizeFromClientSize returns its input.
			Size = SizeFromClientSize(clientSize);
			PlatformLayer.SetClientSize(this, clientSize);
			base.OnClientSizeChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Returns the size of the control for the specified client size.
		/// </summary>
		protected override Size SizeFromClientSize(Size clientSize)
		{
			return clientSize;
		}

		/// <summary>
		/// Returns whether the control is a top-level control.
		/// </summary>
		protected new bool GetTopLevel()
		{
			return GetState(STATE_TOPLEVEL);
		}

		/// <summary>
		/// Sets whether the control is a top-level control.
		/// </summary>
		protected new void SetTopLevel(bool value)
		{
			// Becoming top-level while visible creates the control immediately, because there is
			// no parent whose creation would create it.
			SetState(STATE_TOPLEVEL, value);

			if (value && Visible)
				CreateControl();
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which the control can be fitted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (IsDisposed || Disposing)
				return base.GetPreferredSize(proposedSize);

			// A proposed dimension of 1 is treated as 0 (unconstrained). Constraints are applied
			// both before and after the core measurement, and Int32.MaxValue falls back to the
			// current size. For example, a proposed size of (1, 1) becomes (0, 0) before the
			// measurement.
			Size size = proposedSize;
			if (size.Width == 1)
				size.Width = 0;
			if (size.Height == 1)
				size.Height = 0;

			size = ApplyConstraints(size);
			size = GetPreferredSizeCore(size);
			size = ApplyConstraints(size);

			if (size.Width == Int32.MaxValue)
				size.Width = Width;
			if (size.Height == Int32.MaxValue)
				size.Height = Height;

			return size;
		}

		internal virtual Size GetPreferredSizeCore(Size proposedSize)
		{
			Size size = Size.Empty;

			// The text is measured only for controls with STATE_AUTOSIZETEXT. In HTML mode real
			// line breaks are dropped and <br/> becomes a line break before measuring.
			if (GetState(STATE_AUTOSIZETEXT))
			{
				string text = Text;
				if (GetState(STATE_ALLOWHTML))
				{
					text = text.Replace(Environment.NewLine, "");
					text = text.Replace("<br/>", Environment.NewLine);
				}
				size = TextUtils.MeasureText(text, Font, proposedSize);
			}

			Padding insets = GetInsets();
			size.Width += insets.Horizontal;

			int themeHeight = ClientThemeReader.GetHeight(this.GetTheme(), this);
			int fontHeight = FontHeight;
			fontHeight += insets.Vertical;
			size.Height += insets.Vertical;
			// The height is the largest of: the text height plus insets, the font height plus
			// insets, and the theme height. For example, a 15 px font with 4 px vertical insets
			// and a theme height of 22 gives 22.
			size.Height = Math.Max(Math.Max(fontHeight, themeHeight), size.Height);

			return size;
		}

		private Size ApplyConstraints(Size proposedSize)
		{
			Size size = proposedSize;
			Size minimumSize = MinimumSize;
			Size maximumSize = MaximumSize;

			if (maximumSize != Size.Empty)
			{
				// A zero dimension in MaximumSize means unlimited, so only positive limits clip.
				// The minimum is applied after the maximum and wins when they conflict.
				size.Width = maximumSize.Width > 0 ? Math.Min(maximumSize.Width, size.Width) : size.Width;
				size.Height = maximumSize.Height > 0 ? Math.Min(maximumSize.Height, size.Height) : size.Height;
			}

			if (minimumSize != Size.Empty)
			{
				size.Width = Math.Max(minimumSize.Width, size.Width);
				size.Height = Math.Max(minimumSize.Height, size.Height);
			}

			return size;
		}

		/// <summary>
		/// Sets the auto size mode.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new void SetAutoSizeMode(System.Windows.Forms.AutoSizeMode mode)
		{
			base.SetAutoSizeMode(mode);
		}

		/// <summary>
		/// Returns the auto size mode.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new System.Windows.Forms.AutoSizeMode GetAutoSizeMode()
		{
			return base.GetAutoSizeMode();
		}

		/// <summary>
		/// Returns the insets of the control from the client theme.
		/// </summary>
		internal virtual Padding GetInsets()
		{
			var theme = this.GetTheme();
			string state = "default";

			// Controls that have a BorderStyle property look up insets for the "border" + value
			// state. All others use "default".
			PropertyDescriptor borderStyle = TypeDescriptor.GetProperties(this)["BorderStyle"];
			if (borderStyle != null)
				state = "border" + borderStyle.GetValue(this).ToString();

			return (Padding)ClientThemeReader.GetInsets(theme, this, state, true);
		}

		/// <summary>
		/// Computes the location of the specified screen point into client coordinates.
		/// </summary>
		public new virtual Point PointToClient(Point point)
		{
			// Outside the designer, coordinates are computed by walking up the parents and
			// subtracting each Left/Top and any client-area offset. For example, a point at 100,50
			// in a child at 10,20 inside a root at 0,0 gives 90,30.
			if (((IWisejComponent)this).DesignMode)
				return base.PointToClient(point);

			var parent = this.Parent;
			if (parent != null)
				point = parent.PointToClient(point);

			point = new Point(point.X - Left, point.Y - Top);

			Rectangle clientArea = ClientArea;
			if (!clientArea.Location.IsEmpty)
				point.Offset(-clientArea.X, -clientArea.Y);

			return point;
		}

		/// <summary>
		/// Computes the location of the specified client point into screen coordinates.
		/// </summary>
		public new virtual Point PointToScreen(Point point)
		{
			if (((IWisejComponent)this).DesignMode)
				return base.PointToScreen(point);

			var parent = this.Parent;
			if (parent != null)
				point = parent.PointToScreen(point);

			point = new Point(point.X + Left, point.Y + Top);

			Rectangle clientArea = ClientArea;
			if (!clientArea.Location.IsEmpty)
				point.Offset(clientArea.X, clientArea.Y);

			return point;
		}

		/// <summary>
		/// Computes the size and location of the specified screen rectangle in client coordinates.
		/// </summary>
		public new Rectangle RectangleToClient(Rectangle rect)
		{
			return new Rectangle(PointToClient(rect.Location), rect.Size);
		}

		/// <summary>
		/// Computes the size and location of the specified client rectangle in screen coordinates.
		/// </summary>
		public new Rectangle RectangleToScreen(Rectangle rect)
		{
			return new Rectangle(PointToScreen(rect.Location), rect.Size);
		}

		internal bool GetAnyDisposingInHierarchy()
		{
			bool isDisposing = false;
			ControlBase ctl = this;
			while (ctl != null)
			{
				// This returns true if this control or any ancestor is disposing.
				if (ctl.Disposing)
				{
					isDisposing = true;
					break;
				}
				ctl = ctl.Parent;
			}
			return isDisposing;
		}

		internal bool GetAnyDesignModeInHierarchy()
		{
			bool isDesignMode = false;
			ControlBase ctl = this;
			while (ctl != null)
			{
				// The Wisej design flag is read from this control on every step, so once it is set
				// the result is true regardless of the ancestors.
				if (ctl.DesignMode || ((IWisejComponent)this).DesignMode)
				{
					isDesignMode = true;
					break;
				}
				ctl = ctl.Parent;
			}
			return isDesignMode;
		}

		/// <summary>
		/// Runs the javascript code in the context of the control on the client.
		/// </summary>
		/// <param name="javaScript">The javascript code to run.</param>
		public void Eval(string javaScript)
		{
			// Both null and an empty string are rejected with ArgumentNullException.
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException(nameof(javaScript));

			Eval(javaScript, null);
		}

		/// <summary>
		/// Runs the javascript code in the context of the control on the client
		/// and returns the result to the callback.
		/// </summary>
		/// <param name="javaScript">The javascript code to run.</param>
		/// <param name="callback">The method that receives the result.</param>
		public void Eval(string javaScript, Action<dynamic> callback)
		{
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException(nameof(javaScript));

			// run the script after the control is created.
			if (!Created)
			{
				var script = javaScript;
				ControlCreated += (s, e) =>
				{
					ComponentManager.RegisterClientScript(this, script, callback);
				};
				return;
			}

			ComponentManager.RegisterClientScript(this, javaScript, callback);
		}

		/// <summary>
		/// Runs the javascript code in the context of the control on the client asynchronously.
		/// </summary>
		/// <param name="javaScript">The javascript code to run.</param>
		/// <returns>The task that returns the result of the script.</returns>
		public Task<dynamic> EvalAsync(string javaScript)
		{
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException(nameof(javaScript));

			var tcs = new TaskCompletionSource<dynamic>();
			Eval(javaScript, (result) =>
			{
				// A callback result that is an Exception faults the task. Any other value,
				// including null, completes it.
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			});
			return tcs.Task;
		}

		/// <summary>
		/// Calls the function of the control on the client.
		/// </summary>
		/// <param name="function">The name of the function.</param>
		/// <param name="args">The arguments of the function.</param>
		public void Call(string function, params object[] args)
		{
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			Call(function, (Action<dynamic>)null, args);
		}

		/// <summary>
		/// Calls the function of the control on the client and returns
		/// the result to the callback.
		/// </summary>
		/// <param name="function">The name of the function.</param>
		/// <param name="callback">The method that receives the result.</param>
		/// <param name="args">The arguments of the function.</param>
		public void Call(string function, Action<dynamic> callback, object[] args)
		{
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			// call the function after the control is created.
			if (!Created)
			{
				var pendingArgs = args;
				var pendingFunction = function;
				ControlCreated += (s, e) =>
				{
					ComponentManager.RegisterClientFunction(this, pendingFunction, callback, pendingArgs, false);
				};
				return;
			}

			ComponentManager.RegisterClientFunction(this, function, callback, args, false);
		}

		/// <summary>
		/// Calls the function of the control on the client asynchronously.
		/// </summary>
		/// <param name="function">The name of the function.</param>
		/// <param name="args">The arguments of the function.</param>
		/// <returns>The task that returns the result of the function.</returns>
		public Task<dynamic> CallAsync(string function, params object[] args)
		{
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			var tcs = new TaskCompletionSource<dynamic>();
			Call(function, (result) =>
			{
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			}, args);
			return tcs.Task;
		}

		/// <summary>
		/// Escapes the text for the client.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string EscapeText(string text, bool allowHtml, bool useMnemonic, bool translateNewLines)
		{
			return TextUtils.EscapeTextInternal(text, allowHtml, useMnemonic, translateNewLines);
		}

		/// <summary>
		/// A flag counts as set only when its bit is present. The constants are single bits, so
		/// combining them in one call tests for any of them.
		/// </summary>
		internal bool GetState(long flag)
		{
			return state[flag];
		}

		internal void SetState(long flag, bool value)
		{
			// This sets or clears the given bits and leaves all others unchanged.
			state[flag] = value;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void ScrollControlIntoView(Control control)
		{
		}

		/// <summary>
		/// Scrolls this control into view in its parent.
		/// </summary>
		public void ScrollControlIntoView()
		{
			Parent?.Call("scrollChildIntoView", this);
		}

		/// <summary>
		/// Sets the specified scroll state flag.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new void SetScrollState(int bit, bool value)
		{
			base.SetScrollState(bit, value);
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Point ScrollToControl(Control control)
		{
			return Point.Empty;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void SetDisplayRectLocation(int x, int y)
		{
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void SetAutoScrollMargin(int x, int y)
		{
		}

		/// <summary>
		/// This method is not supported. Always false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new bool GetScrollState(int bit)
		{
			return false;
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new virtual void AdjustFormScrollbars(bool displayScrollbars)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating if the 
		/// AJAX file upload loader should be displayed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowLoader
		{
			get { return GetState(STATE_AJAXLOADER); }
			set
			{
				if (ShowLoader != value)
				{
					SetState(STATE_AJAXLOADER, value);
					if (value)
						Call("showLoader");
					else
						Call("hideLoader");
				}
			}
		}

		/// <summary>
		/// Shows the control.
		/// </summary>
		public new void Show()
		{
			this.Visible = true;
		}

		/// <summary>
		/// Hides the control.
		/// </summary>
		public new void Hide()
		{
			this.Visible = false;
		}

		/// <summary>
		/// Updates the Z-Order of the control to reflect the order in the Parent's controls collections.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void UpdateZOrder()
		{
			// the Z-Order is updated once, after all the pending changes.
			if (Parent != null && !GetState(STATE_ZINDEXCHANGED))
			{
				SetState(STATE_ZINDEXCHANGED, true);

				// The first request sets STATE_ZINDEXCHANGED and posts one deferred call. Further
				// requests before it runs are ignored, so a batch of SetChildIndex changes sends a
				// single setChildIndex containing the final index.
				ApplicationBase.Post(() =>
				{
					// make sure the Parent is still valid.
					var parent = this.Parent;
					if (parent != null)
						Call("setChildIndex", parent.Controls.IndexOf(this));

					SetState(STATE_ZINDEXCHANGED, false);
				});
			}
		}

		/// <summary>
		/// Scales the control.
		/// </summary>
		/// <param name="factor">The System.Drawing.SizeF value representing the horizontal and vertical scaling factors.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new void Scale(SizeF factor)
		{
			ScaleCore(factor.Width, factor.Height);
		}

		/// <summary>
		/// Scales the control.
		/// </summary>
		/// <param name="ratio">The ratio of the new size to the current size to use when scaling the control.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new void Scale(float ratio)
		{
			ScaleCore(ratio, ratio);
		}

		/// <summary>
		/// Scales the control.
		/// </summary>
		/// <param name="dx">The ratio for the new width to the current width.</param>
		/// <param name="dy">The ratio for the new height to the current height.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new void Scale(float dx, float dy)
		{
			ScaleCore(dx, dy);
		}

		/// <summary>
		/// Performs the work of scaling the entire control including children.
		/// </summary>
		/// <param name="dx">The ratio for the new width to the current width.</param>
		/// <param name="dy">The ratio for the new height to the current height.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ScaleCore(float dx, float dy)
		{
			// supress Layout events...
			SuspendLayout();
			try
			{
				ScaleControl(new SizeF(dx, dy), BoundsSpecified.All);
			}
			finally
			{
				ResumeLayout(false);
				PerformLayout(this, PropertyNames.Bounds);
			}
		}

		/// <summary>
		/// Scales the bounds, padding, margin and size constraints of the control
		/// and of its child controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// The constraints are cleared while scaling so that they cannot clamp the intermediate
			// bounds. They are scaled and restored after the new bounds are set.
			Size minimumSize = MinimumSize;
			Size maximumSize = MaximumSize;
			MinimumSize = Size.Empty;
			MaximumSize = Size.Empty;

			float dx = factor.Width;
			float dy = factor.Height;
			Padding margin = this.Margin;
			Padding padding = this.Padding;

			// Top-level controls and the designer root keep their location. Only their size is
			// scaled.
			if (GetTopLevel() || DesignerHost?.RootComponent == this)
			{
				// do not scale the location of top-level controls.
				specified &= ~BoundsSpecified.Location;
			}

			// Layout-Engine sets new DefaultSize of controls - these are not necessary any
			// more since new size is applied in ScaleControl below anyway
			if (dx == 1f)
			{
				specified &= ~(BoundsSpecified.X | BoundsSpecified.Width);
			}

			if (dy == 1f)
			{
				specified &= ~(BoundsSpecified.Y | BoundsSpecified.Height);
			}

			// The scaled size is based on ClientSize, which equals Size here because
			// SizeFromClientSize returns its input.
			Rectangle bounds = GetScaledBounds(new Rectangle(Location, ClientSize), factor, specified);

			if (dx != 1f)
			{
				// Padding and margin are rounded per side. For example, a left padding of 5 at
				// factor 1.5 gives Math.Round(7.5) = 8, because of banker's rounding to the even
				// value.
				padding.Left = (int)Math.Round(padding.Left * dx);
				padding.Right = (int)Math.Round(padding.Right * dx);
				margin.Left = (int)Math.Round(margin.Left * dx);
				margin.Right = (int)Math.Round(margin.Right * dx);
			}

			if (dy != 1f)
			{
				padding.Top = (int)Math.Round(padding.Top * dy);
				padding.Bottom = (int)Math.Round(padding.Bottom * dy);
				margin.Top = (int)Math.Round(margin.Top * dy);
				margin.Bottom = (int)Math.Round(margin.Bottom * dy);
			}

			Margin = margin;
			Padding = padding;

			if (!minimumSize.IsEmpty)
			{
				minimumSize = ScaleSize(UnionSizes(Size.Empty, minimumSize), factor.Width, factor.Height);
			}

			if (!maximumSize.IsEmpty)
			{
				maximumSize = ScaleSize(UnionSizes(Size.Empty, maximumSize), factor.Width, factor.Height);
			}

			Size maximum = maximumSize;
			// A zero maximum dimension is treated as unlimited before clamping the size, and the
			// minimum then wins over it.
			if (maximum.Width == 0)
			{
				maximum.Width = Int32.MaxValue;
			}
			if (maximum.Height == 0)
			{
				maximum.Height = Int32.MaxValue;
			}
			Size clientSize = UnionSizes(IntersectSizes(SizeFromClientSize(bounds.Size), maximum), minimumSize);
			SetBoundsCore(bounds.X, bounds.Y, clientSize.Width, clientSize.Height, BoundsSpecified.All);

			MaximumSize = maximumSize;
			MinimumSize = minimumSize;

			ScaleChildControls(factor);
		}

		/// <summary>
		/// Scales the child controls.
		/// </summary>
		/// <param name="factor">The factor.</param>
		private void ScaleChildControls(SizeF factor)
		{
			// ask children if they want to be scaled. ScaleChildren is a flag
			// that controls scaling.  For example, ScaleChildren = false for a ListBox
			if (ScaleChildren)
			{
				if (this.HasChildren)
				{
					foreach (var child in this.Controls)
						(child as ControlBase)?.Scale(factor);
				}
			}
		}

		/// <summary>
		/// Scale the size by the x and y ratio.
		/// </summary>
		/// <param name="size">The Size to scale.</param>
		/// <param name="dx">The horizontal scaling factor.</param>
		/// <param name="dy">The vertical scaling factor.</param>
		/// <returns>Scaled size.</returns>
		private Size ScaleSize(Size size, float dx, float dy)
		{            // scale size, checking for style bits indicating the control doesn't want
			// to scale in a certain dimension.
			if (!GetStyle(ControlStyles.FixedWidth))
			{
				size.Width = (int)Math.Round(size.Width * dx);
			}
			if (!GetStyle(ControlStyles.FixedHeight))
			{
				size.Height = (int)Math.Round(size.Height * dy);
			}
			return size;
		}

		/// <summary>
		/// Return a size which is the union of two sizes. (e.g. max of both width / height
		/// dimensions)
		/// </summary>
		/// <param name="a">The frist Size.</param>
		/// <param name="b">The second Size.</param>
		/// <returns>Unioned size.</returns>
		private static Size UnionSizes(Size a, Size b)
		{
			return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Intersection of two sizes
		/// </summary>
		private static Size IntersectSizes(Size a, Size b)
		{
			return new Size(Math.Min(a.Width, b.Width), Math.Min(a.Height, b.Height));
		}

		/// <summary>
		/// GetScaledBounds is the function which does the primary scaling work for Controls.  Usually,
		/// it is simply inherited from control.  However, certain controls support partial scaling,
		/// such as ones which can lock a width or height.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		/// <param name="factor">Width and height ratios.</param>
		/// <param name="specified">specifies which bounds have been specified.</param>
		/// <returns>A new scaled rectangle.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified)
		{
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;

			float dx = factor.Width;
			float dy = factor.Height;

			if ((specified & BoundsSpecified.X) == BoundsSpecified.X)
			{
				// Each coordinate is scaled only when its flag is in specified, and width and
				// height are not scaled under FixedWidth or FixedHeight. For example, x = 10 at dx
				// = 1.25 gives 13 (12.5 rounds to even 12? no: Math.Round(12.5) = 12).
				x = (int)Math.Round(bounds.X * dx);
			}

			if ((specified & BoundsSpecified.Y) == BoundsSpecified.Y)
			{
				y = (int)Math.Round(bounds.Y * dy);
			}

			if (!GetStyle(ControlStyles.FixedWidth) && (specified & BoundsSpecified.Width) == BoundsSpecified.Width)
			{
				width = (int)Math.Round(width * dx);
			}

			if (!GetStyle(ControlStyles.FixedHeight) && (specified & BoundsSpecified.Height) == BoundsSpecified.Height)
			{
				height = (int)Math.Round(height * dy);
			}

			return new Rectangle(x, y, width, height);
		}

		/// <summary>
		/// Selects this control for input focus.
		/// </summary>
		protected override void Select(bool directed, bool forward)
		{
			SelectInternal(directed, forward);
		}

		internal virtual void SelectInternal(bool directed, bool forward)
		{
			// Selection sets the container's ActiveControl. With no container nothing happens.
			var container = GetContainerControl();
			if (container != null)
			{
				container.ActiveControl = this;
			}
		}

		/// <summary>
		/// Retrieves the next control forward or back in the tab order of child controls.
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Control GetNextControl(Control control, bool forward)
		{
			return base.GetNextControl(control, forward);
		}

		/// <summary>
		/// GetChildAtPoint finds a child control given an offset from this control's top, left corner.  
		/// if skipValue is not None, controls which match the flags in skipValue will not be returned.
		/// If no child control is found at the given point, null is returned.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Control GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue)
		{
			if (HasChildren)
			{
				// The first child whose bounds contain the point wins, in collection order.
				// Transparent means a back color alpha of 0.
				foreach (Control con in Controls)
				{
					if (con != null)
					{
						if ((skipValue & GetChildAtPointSkip.Disabled) == GetChildAtPointSkip.Disabled && con.Enabled == false)
							continue;
						if ((skipValue & GetChildAtPointSkip.Invisible) == GetChildAtPointSkip.Invisible && con.Visible == false)
							continue;
						if ((skipValue & GetChildAtPointSkip.Transparent) == GetChildAtPointSkip.Transparent && con.BackColor.A == 0)
							continue;

						if (con.Bounds.Contains(pt))
						{
							return con;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// GetChildAtPoint finds a child control given an offset from this control's top, left corner.  
		/// If no child control is found at the given point, null is returned.
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Control GetChildAtPoint(Point pt)
		{
			return GetChildAtPoint(pt, GetChildAtPointSkip.None);
		}

		/// <summary>
		/// Selects the next control in the tab order of child controls.
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool SelectNextControl(Control control, bool forward, bool tabStopOnly, bool nested, bool wrap)
		{
			return base.SelectNextControl(control, forward, tabStopOnly, nested, wrap);
		}

		/// <summary>
		/// Returns the nearest parent IContainerControl.
		/// This function is for Windows Forms compatibility, 
		/// we don't support this on the client side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new IContainerControl GetContainerControl()
		{
			ControlBase c = this;

			while (c != null)
			{
				if (IsFocusManagingContainerControl(c))
				{
					break;
				}

				c = c.Parent;
			}

			return c as IContainerControl;
		}

		/// <summary>
		/// A control manages focus only when it both has the ContainerControl style and implements
		/// IContainerControl.
		/// </summary>
		private static bool IsFocusManagingContainerControl(ControlBase control)
		{
			if (!control.GetStyle(ControlStyles.ContainerControl))
			{
				return false;
			}

			return control is IContainerControl;
		}

		/// <summary>
		/// Updates the bounds of the control with the specified size and location.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new void UpdateBounds(int x, int y, int width, int height)
		{
			// the client area is the size of the display rectangle.
			Rectangle rect = DisplayRectangle;
			base.UpdateBounds(x, y, width, height, rect.Width, rect.Height);
		}

		/// <summary>
		/// Updates the bounds of the control with the current size and location.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal new void UpdateBounds()
		{
			Rectangle bounds = Bounds;
			Rectangle rect = DisplayRectangle;
			base.UpdateBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height, rect.Width, rect.Height);
		}

		/// <summary>
		/// Executes the specified delegate asynchronously on the main UI thread.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new IAsyncResult BeginInvoke(Delegate method)
		{
			return this.BeginInvoke(method, null);
		}

		/// <summary>
		/// Executes the specified delegate asynchronously on the main UI thread.
		/// </summary>
		public new IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			if (method == null)
				throw new ArgumentNullException("method");

			var result = new BeginInvokeResult();

			// The delegate runs later through ApplicationBase.Post inside an update of this
			// control. The returned result completes after it runs, and it is never completed
			// synchronously.
			ApplicationBase.Post(() =>
			{
				ApplicationBase.Update(this, () =>
				{
					method.DynamicInvoke(args);
					result.Complete();
				});
			});

			return result;
		}

		class BeginInvokeResult : IAsyncResult
		{
			bool completed = false;
			ManualResetEvent resetEvent;
			object syncObject = new object();

			/// <summary>
			/// The finalizer closes the handle only if someone asked for it.
			/// </summary>
			~BeginInvokeResult()
			{
				resetEvent?.Close();
			}

			public object AsyncState
			{
				get { return null; }
			}

			public WaitHandle AsyncWaitHandle
			{
				// The wait handle is created lazily under the lock. If completion happened before
				// the handle existed, the handle is created already signaled so waiters do not
				// block.
				get
				{
					if (resetEvent == null)
					{
						lock (syncObject)
						{
							if (resetEvent == null)
							{
								resetEvent = new ManualResetEvent(false);
								if (completed)
									resetEvent.Set();
							}
						}
					}

					return resetEvent;
				}
			}

			public bool CompletedSynchronously
			{
				get { return false; }
			}

			public bool IsCompleted
			{
				get { return completed; }
			}

			internal void Complete()
			{
				// Setting completed and signaling under the same lock prevents a race with the
				// lazy creation of the handle.
				lock (syncObject)
				{
					completed = true;
					resetEvent?.Set();
				}
			}
		}

		/// <summary>
		/// Executes the specified delegate synchronously.
		/// </summary>
		/// <param name="method">Delegate to invoke.</param>
		/// <returns></returns>
		public new object Invoke(Delegate method)
		{
			return Invoke(method, null);
		}

		/// <summary>
		/// Executes the specified delegate synchronously with the specified arguments.
		/// </summary>
		/// <param name="method">Delegate to invoke.</param>
		/// <param name="args">Array or arguments for the delegate.</param>
		/// <returns></returns>
		public new object Invoke(Delegate method, params object[] args)
		{
			if (method == null)
				throw new ArgumentNullException("method");

			// Invoke runs the delegate synchronously on the calling thread, with no marshalling.
			return method.DynamicInvoke(args);
		}

		#endregion

		#endregion

		#region Wisej Implementation

		/// <summary>
		/// Called to process an event received from the client.
		/// 
		/// Can be overridden to receive the <see cref="WisejEventArgs"/>
		/// and handle custom events.
		/// </summary>
		/// <param name="e">The <see cref="WisejEventArgs"/> event data.</param>
		protected virtual void OnWebEvent(WisejEventArgs e)
		{
			// allow the derived classes to handle the event.
		}

		/// <summary>
		/// Called to list all the components that are referenced.
		/// </summary>
		/// <param name="list"></param>
		protected virtual void OnAddReferences(IList list)
		{
			if (HasChildren)
			{
				list.Add(this.Controls);
			}
		}

		/// <summary>
		/// Called to prepare the configuration ticket to render this 
		/// <see cref="ControlBase">component</see> instance.
		/// </summary>
		/// <remarks>
		/// Use <see cref="OnWebUpdate"/> to update anything after the component
		/// initial state is synced on the client.
		/// </remarks>
		protected virtual void OnWebRender(dynamic config)
		{
			var that = this as IWisejControl;
			var designMode = that.DesignMode;
			var parent = this.Parent;
			var p = parent as IWisejComponent;

			config.id = that.Id;
			config.enabled = this.Enabled;
			config.wiredEvents = new WiredEvents();

			var name = Name;
			if (!String.IsNullOrEmpty(name))
				config.name = name;

			if (AppearanceKey != null)
				config.appearance = AppearanceKey;

			switch (this.RightToLeftInternal)
			{
				case RightToLeft.No:
					config.rtl = false;
					break;
				case RightToLeft.Yes:
					config.rtl = true;
					break;
				case RightToLeft.Inherit:
					if (that.DesignMode)
						config.rtl = (this.RightToLeft == RightToLeft.Yes);
					else
					{
						// An inherited setting is sent for root controls, or for controls already
						// rendered that had sent an rtl value before. Otherwise the client
						// inherits it from the parent.
						if (parent == null || (!that.IsNew && that.Configuration.rtl != null))
							config.rtl = ApplicationBase.RightToLeft;
					}

					break;
			}

			// In design mode the children are rendered inline and the method returns before
			// parent, events and web methods are sent.
			if (designMode)
			{
				this.RenderChildren(config, true);
				return;
			}

			// Only the first render lists the children, the web methods of windows, and renderTo.
			// Later updates send the changed properties only.
			if (that.IsNew)
			{
				this.RenderChildren(config, false);

				if (this is IWisejWindow)
				{
					var methods = WebMethodAttribute.GetMethods(GetType());
					if (methods != null && methods.Count > 0)
					{
						config.webMethods = methods;
					}
				}

				if (_renderTo != null)
					config.renderTo = _renderTo;
			}

			// send the parent id because the child controls
			// may get moved after they are rendered.
			config.parent = p != null ? p.Id : null;

			this.WireWebEvents(config);
		}

		private void RenderChildren(dynamic config, bool designMode)
		{
			if (HasChildren)
			{
				if (designMode)
				{
					List<object> controls = null;
					Control control = null;
					var controlCollection = this.Controls;
					// This holds the inverse of this.DesignMode: it is true when this control is
					// not hosted in the designer. In that case the children are rendered even
					// without a design site.
					var isDesignMode = !this.DesignMode;

					for (int i = 0; i < controlCollection.Count; i++)
					{
						try
						{
							control = controlCollection[i];
						}
						catch
						{
							// collection was modified
							break;
						}

						var iwc = control as IWisejControl;
						if (iwc != null && iwc.Visible)
						{
							// when the parent runs in DesignMode it doesn't mean that the child does.
							// example: a Form or UserControl is opened in the designer and the client code
							// instantiates an instance.
							// thus we need to check the control Site to make sure is DesignMode is on.
							if (isDesignMode || control.Site == null || !control.Site.DesignMode)
							{
								if (controls == null)
								{
									controls = new List<object>(this.Controls.Count);
								}

								var data = new DynamicObject(20);
								var iwsc = control as IWisejComponent;
								// Children that are not yet in design mode receive a design handle
								// and id from their hash code, so they can be rendered without
								// registering.
								if (!iwsc.DesignMode)
								{
									iwsc.DesignMode = true;
									iwsc.Handle = iwsc.GetHashCode();
									iwsc.Id = $"id_{iwc.Handle}";
								}

								iwsc.Render(data);
								controls.Add(data);
							}
						}
					}

					if (controls != null && controls.Count > 0)
					{
						config.controls = controls;
					}
				}
				else
				{
					// Outside the designer only the ids of created children are sent. Their
					// configurations are rendered separately.
					var list = new List<string>();
					IWisejControl iwc = null;

					var controlCollection = this.Controls;
					for (int i = 0; i < controlCollection.Count; i++)
					{
						try
						{
							iwc = controlCollection[i] as IWisejControl;
						}
						catch
						{
							// collection was modified
							break;
						}

						// only add existing components.
						if (iwc != null && iwc.Created)
						{
							list.Add(iwc.Id);
						}
					}

					config.controls = list;
				}
			}
		}

		private void WireWebEvents(dynamic config)
		{
			WiredEvents wiredEvents = config.wiredEvents;
			// Tap, double tap and focus changes are wired on every render.
			wiredEvents.Add(new[] { "tap", "dbltap", "focusin", "focusout" });
		}

		/// <summary>
		/// Called when the state of the <see cref="ControlBase">component</see>
		/// is changed or when it's refreshed.
		/// </summary>
		/// <param name="state"></param>
		protected virtual void OnWebUpdate(dynamic state)
		{
			// update the text received from the client.
			string text = state.text as string;

			// Client text is applied only when the control can be updated, so disabled and
			// read-only controls ignore it.
			if (text != null && CanUpdate)
				Text = text;

			// restore the visible value when the state
			// is synched from the client.
			object visible = state.visible;

			// Only a boolean visible value is applied. Any other type is ignored.
			if (visible != null && visible is bool)
				Visible = (bool)visible;
		}

		#endregion

		#region Trampolines

		/// <summary>
		/// Creates a graphics for the control.
		/// </summary>
		/// <returns>New <see cref="Graphics"/> instance.</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new Graphics CreateGraphics()
		{
			// The bitmap is kept alive for as long as the returned Graphics is reachable.
			Bitmap image = new Bitmap(this.Width, this.Height);
			Graphics graphics = Graphics.FromImage(image);
			_graphicsImages.Add(graphics, image);
			return graphics;
		}

		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Graphics, Bitmap> _graphicsImages =
			new System.Runtime.CompilerServices.ConditionalWeakTable<Graphics, Bitmap>();

		/// <summary>
		/// Creates the component handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void CreateHandle()
		{
			// for the ControlDesigner only
			if (DesignMode || GetAnyDesignModeInHierarchy())
			{
				SetState(STATE_CREATED, true);

				SetStyle(ControlStyles.UserPaint, false);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);

				// create the real window to provide the handle to the designer.
				if (DesignMode)
				{
					base.CreateHandle();
				}

				var that = this as IWisejComponent;
				that.DesignMode = true;
				// The design id is derived from the hash code, the same way RenderChildren does
				// it.
				that.Handle = GetHashCode();
				that.Id = $"id_{that.Handle}";
				ResetFontHeight();
				OnCreateControl();
			}
			else
			{
				LogManager.Log(new Exception("The control " + ToString() + "attempted to create the handle."));
			}
		}

		/// <summary>
		/// Destroys the component's handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void DestroyHandle()
		{
			var that = this as IWisejComponent;
			// At runtime, destroying the handle disposes the control. For a control already
			// disposed, only HandleDestroyed is raised.
			if (that.DesignMode)
			{
				base.DestroyHandle();
			}
			else
			{
				if (that.IsDisposed == false)
				{
					Dispose();
				}
				else
				{
					this.OnHandleDestroyed(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The OnPaint is disabled for Designers
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnPaint(PaintEventArgs e)
		{
			// do nothing.
		}

		/// <summary>
		/// The OnPaintBackground is disabled for Designers
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// do nothing.
		}

		#endregion

		/// <summary>
		/// Sets the control to the specified visible state.
		/// </summary>
		/// <param name="value"></param>
		protected override void SetVisibleCore(bool value)
		{
			// In the designer a real window exists, so the native visibility path is used. Showing
			// the control there also marks it as created.
			if (this.DesignMode)
			{
				if (value)
					SetState(STATE_CREATED, true);

				base.SetVisibleCore(value);
			}
			else
			{
				// Making a disposed control visible throws. Hiding a disposed control is allowed.
				if (value && this.IsDisposed)
					throw new ObjectDisposedException(ToString());

				// The comparison uses the effective visibility, which includes the parents, not
				// just this control's flag. When the effective value does not change, only the
				// flag is updated in the else branch below and no event is raised.
				if (GetVisibleCore() != value)
				{
					SetState(STATE_VISIBLE, value);
					PlatformLayer.SetVisible(this, value);

					var parent = Parent;
					if (value)
					{
						// The control is created on the client only when its parent already exists
						// there. Otherwise the parent's own creation picks it up later.
						if (parent != null && parent.Created && !GetAnyDisposingInHierarchy())
						{
							CreateControl();
							// The z-order is sent only for a parent that has already been
							// rendered. A new parent renders its children in collection order
							// anyway.
							if (!((IWisejComponent)parent).IsNew)
							{
								UpdateZOrder();
							}
						}
					}
					else
					{
						// If a control that holds the focus is hidden, focus moves to the next
						// control of the container, the same as tabbing away.
						if (ContainsFocus && parent != null)
						{
							// move focus to the parent container (tabbing would have same result) 
							IContainerControl iContainerControl = parent.GetContainerControl();
							if (iContainerControl != null && iContainerControl is Control)
							{
								((Control)iContainerControl).SelectNextControl(this, true, true, true, true);
							}
						}
					}

					// try/finally to make sure we always refresh the parent
					// even when the dialog gets into an inconsistent state.
					if (parent != null)
						parent.SuspendLayout();
					try
					{
						OnVisibleChanged(EventArgs.Empty);
					}
					finally
					{
						// Call parent.PerformLayout() instead of just PerformLayout(),
						// otherwise it leaves misaligned panels.
						if (parent != null)
							parent.ResumeLayout(false);
						// The layout is performed on the parent and not on this control, because
						// the parent's layout is what moves the siblings.
						parent?.PerformLayout(this, PropertyNames.Visible);
					}
				}
				else if (GetState(STATE_VISIBLE) || value)
				{
					// group calls to SetState if possible though
					SetState(STATE_VISIBLE, value);
				}
			}
		}

		/// <summary>
		/// This walks up the parent chain: a control counts as visible only when its own flag is
		/// set and every ancestor is visible. In design mode the native visibility is used instead.
		/// </summary>
		internal virtual bool GetVisibleCore()
		{
			if (this.DesignMode)
				return base.Visible;

			// if return false, then this control is definately not visible.
			if (!GetState(STATE_VISIBLE))
				return false;

			// if the control is still loading, don't walk up
			// the chain of parents. The onVisible event will flow from
			// the parent. Otherwise, the child will receive all onVisible
			// events and some components like the toolbar treat the event
			// as an user invocation to grow the entire tree.
			if (!GetState(STATE_LOADING))
			{
				// get the state of our parent.
				var parent = Parent;
				if (parent != null)
				{
					return parent.GetVisibleCore();
				}
			}

			// no parent (or no visible parent), so we return this control's visibility state
			return true;
		}

		/// <summary>
		/// Renders this component into the given bitmap image.
		/// </summary>
		[Obsolete("This method is not supported."), EditorBrowsable(EditorBrowsableState.Never)]
		public new void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
		{
			throw new NotSupportedException("DrawToBitmap");
		}

		/// <summary>
		/// Resolves any theme colors to the respective color from the client theme.
		/// </summary>       
		protected Color ResolveColor(Color color)
		{
			// Theme colors carry a one-character prefix in their name, which is removed before the
			// theme lookup.
			if (ClientThemeReader.IsThemeColor(color))
			{
				// make sure we don't pass a KnownColor name.
				var name = color.Name.Substring(1);
				return ClientThemeReader.GetThemeColor(this.GetTheme(), name);
			}

			return color;
		}

		internal Size GetFontAutoScaleDimensions()
		{
			// measure the length of a string of lower- and uppercase letters
			// (assuming that the letters occur with the same likelihood as in
			// regular text)
			Size s = TextUtils.MeasureText("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ", Font);
			s.Width = s.Width / 52;

			// the measurement fails on hosts that don't support device contexts.
			if (s.Width <= 0 || s.Width > 1000)
			{
				s.Width = 0;
				LogManager.Log("Failed to measure the size of the font. This is most likely caused by Azure Web Apps not supporting device contexts. You may need to change the application to an Azure Web Role.");
			}

			return s;
		}

		#region ToString()

		/// <summary>
		/// Returns the name, type and id of the object.
		/// </summary>
		public override string ToString()
		{
			return $"{Name} [{GetType().FullName}]" +
				$", Id: {((IWisejComponent)this).Id}";
		}

		#endregion

		#region IWisejComponent implementation

		#region Properties - implicit

		string IWisejComponent.Id
		{
			get;
			set;
		}

		int IWisejComponent.Handle
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the designer's rectangle in the view, expressed in client coordinates.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		Rectangle IWisejComponent.DesignRect
		{
			get { return this.Bounds; }
			set { this.Bounds = value; }
		}

		/// <summary>
		/// A control counts as new while it has no rendered configuration and is not disposed.
		/// Setting IsNew to true drops the configuration, which forces a full render on the next
		/// pass. Setting it to false does nothing.
		/// </summary>
		bool IWisejComponent.IsNew
		{
			get
			{
				return ((IWisejComponent)this).Configuration == null && ((IWisejComponent)this).IsDisposed == false;
			}
			set
			{
				// need a flag to distinguish between the initial rendering.
				if (value)
					((IWisejComponent)this).Configuration = null;
			}
		}

		bool IWisejComponent.IsDisposed
		{
			get { return GetState(STATE_DISPOSED); }
			// STATE_ISDIRTY is cleared whenever this setter runs, so a disposed control never
			// stays queued as dirty. ComponentManager.SetDisposed runs only on the first
			// transition to disposed, so disposing twice does not notify the manager twice.
			set
			{
				var wasDisposed = GetState(STATE_DISPOSED);

				SetState(STATE_ISDIRTY, false);
				SetState(STATE_DISPOSED, value);
				if (value && !wasDisposed)
					ComponentManager.SetDisposed(this);
			}
		}
		object IWisejComponent.Session { get; set; }

		bool IWisejComponent.IsDirty
		{
			get { return GetState(STATE_ISDIRTY) && !GetState(STATE_DISPOSED); }
			// Setting IsDirty before STATE_CREATED is set, or after STATE_DISPOSED is set, is
			// ignored. This means property changes made while the control is still being built do
			// not queue an update. The component manager is notified only on the clean-to-dirty
			// transition, so repeated Update calls register the control once.
			set
			{
				// ignore if this is called before the handle is created.
				if (GetState(STATE_CREATED) && !GetState(STATE_DISPOSED))
				{
					var wasDirty = GetState(STATE_ISDIRTY);
					SetState(STATE_ISDIRTY, value);

					if (value && !wasDirty)
						ComponentManager.SetDirty(this);
				}
			}
		}

		bool IWisejComponent.IsTopLevel
		{
			get { return GetState(STATE_TOPLEVEL); }
		}

		bool IWisejComponent.DesignMode
		{
			get => GetState(STATE_DESIGNMODE);
			set => SetState(STATE_DESIGNMODE, value);
		}

		dynamic IWisejComponent.Configuration { get; set; }

		bool IWisejComponent.Locked
		{
			get => GetState(STATE_UILOCKED);
			set => SetState(STATE_UILOCKED, value);
		}

		Func<IWisejComponent, object, string, object> IWisejComponent.Filter { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Computes all the components in the Web Object tree.
		/// </summary> 
		void IWisejComponent.Reference(IList list)
		{
			OnAddReferences(list);
		}

		#endregion

		#region Events

		event EventHandler IWisejComponent.Updated
		{
			// Update() reads this key directly from Events, so the string used here must match the
			// one used there.
			add { this.Events.AddHandler("IWisejComponent.Updated", value); }
			remove { this.Events.RemoveHandler("IWisejComponent.Updated", value); }
		}

		#endregion

		#region Methods

		void IWisejComponent.UpdateWidget()
		{
			Update();
		}

		void IWisejComponent.UpdateComponent(dynamic state)
		{
			this.OnWebUpdate(state);
		}

		void IWisejComponent.Render(dynamic config)
		{
			this.OnWebRender(config);
		}

		/// <summary>
		/// Receives a <see cref="WisejEventArgs"/> event from the client.
		/// </summary>
		void IWisejComponent.Event(WisejEventArgs e)
		{
			// The counter is changed with Interlocked so that InClientEvent stays correct when
			// client events for the same control overlap on different threads. The decrement sits
			// in the finally block, so an exception thrown by OnWebEvent never leaves the control
			// reporting that it is still inside a client event.
			Interlocked.Increment(ref inClientEvent);

			try
			{
				// call the virtual method to allow overriden behaviors in derived controls.
				OnWebEvent(e);
			}
			finally
			{
				Interlocked.Decrement(ref inClientEvent);
			}
		}

		#endregion

		#endregion

		#region IWisejControl implementation

		/// <summary>
		/// A control that is still loading counts as not created to the client side, even when
		/// STATE_CREATED is already set.
		/// </summary>
		bool IWisejControl.Created => GetState(STATE_CREATED) && !GetState(STATE_LOADING);

		void IWisejControl.SetDesignMetrics(Object metrics)
		{
			// do nothing by default.
		}

		#region Properties

		int IWisejControl.DesignerTimeout => 5000;

		ICollection IWisejControl.Children
		{
			get
			{
				if (!HasChildren)
					return null;

				return this.Controls;
			}
		}

		string IWisejControl.AppearanceKey => AppearanceKey ?? "widget";

		/// <summary>
		/// Gets the theme that's being rendered by this control (if any).
		/// </summary>
		ClientTheme IWisejControl.Theme => this.GetTheme();

		/// <summary>
		/// Gets the platform that's being rendered by this control (if any).
		/// </summary>
		ClientPlatform IWisejControl.Platform => this.GetPlatform();

		IWisejControl IWisejControl.Parent
		{
			get { return this.Parent; }
			set { this.Parent = (ControlBase)value; }
		}

		#endregion

		#endregion

		#region IWisejSerializable

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			// The control is serialized as its quoted id only.
			writer.Write('\"');
			writer.Write(((IWisejComponent)this).Id);
			writer.Write('\"');
			return true;
		}

		#endregion

		#region Trap Mouse/Keyboard events

		/// <summary>
		/// Gets the design host for the object, or null if no host is available.
		/// </summary> 
		private IDesignerHost DesignerHost
		{
			get
			{
				return Site?.Container as IDesignerHost;
			}
		}

		/// <summary>
		/// Returns the CreateParams used to create the handle for this control.
		/// Check the RTL settings and reset the required style.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// A mirrored window gets the RTL layout style and loses the per-text RTL styles,
				// so that the mirroring is not applied twice.
				if (IsMirrored)
				{
					cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
					cp.ExStyle &= ~(WS_EX_RIGHT | WS_EX_RTLREADING | WS_EX_LEFTSCROLLBAR);
				}
				return cp;
			}
		}

		/// <summary>
		/// Recreates the handle of design controls.
		/// </summary>
		internal void RecreateHandle(bool children)
		{
			// recreating the handle only applies to design controls.
			if (!this.DesignMode) return;

			base.RecreateHandle();

			if (children && this.HasChildren)
			{
				foreach (var c in Controls)
					((ControlBase)c).RecreateHandle(children);
			}
		}

		/// <summary>
		/// Process and filter windows messages.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_NCPAINT:
					base.WndProc(ref m);
					Painter.WndProc(ref m);
					break;
				case WM_ERASEBKGND:
					Painter.WndProc(ref m);
					break;
				case WM_NCHITTEST:
					base.WndProc(ref m);

					// Hits on the scrollbars keep their result. Every other hit is reported as
					// client area, so the designer treats the control as one surface.
					int n = (int)m.Result;
					if (n == HTHSCROLL || n == HTVSCROLL)
					{
						// scrollbars
						break;
					}

					m.Result = (IntPtr)HTCLIENT;
					break;
				case WM_NCCALCSIZE:
					base.WndProc(ref m);
					Painter.WndProc(ref m);
					break;
				case WM_PAINT:
					Painter.WndProc(ref m);
					break;
				// WM_NCACTIVATE is dropped so that it is never passed on to the base window
				// procedure.
				case WM_NCACTIVATE:
					// do not handle this message.
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		#endregion

		#region User Paint

		protected internal virtual Rectangle ClientArea => Rectangle.Empty;

		/// <summary>
		/// Gets the painter that will paint the image for the VS design view.
		/// </summary>
		internal Wisej.Design.IWisejDesignPainter2 Painter
		{
			get
			{
				if (_painter == null)
				{
					_painter = this.CreatePainter();
				}

				return _painter;
			}
		}

		/// <summary>
		/// Creates the <see cref="IWisejDesignPainter"/> instance.
		/// If the Wisej.Core.Design.dll is missing then it defaults to an empty painter.
		/// </summary>
		/// <returns>An instance of <see cref="IWisejDesignPainter"/>.</returns>
		Wisej.Design.IWisejDesignPainter2 CreatePainter()
		{
			// The painter type is looked up once per process. When the design assembly is absent,
			// DummyPainter is used. With no usable constructor, every control gets a DummyPainter.
			if (_painterType == null)
			{
				_painterType = Type.GetType("Wisej.Design.WisejControlPainter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", false);

				if (_painterType != null)
					_painterCtor = _painterType.GetConstructor(new[] { typeof(ControlBase) });
				else
					_painterType = typeof(DummyPainter);
			}

			if (_painterCtor == null)
				return new DummyPainter();

			return (Wisej.Design.IWisejDesignPainter2)_painterCtor.Invoke(new[] { this });
		}

		private Wisej.Design.IWisejDesignPainter2 _painter;
		private static Type _painterType;
		private static ConstructorInfo _painterCtor;

		/// <summary>
		/// Returns whether the control user paints.
		/// </summary>
		internal bool IsUserPaint
		{
			get { return GetState(STATE_USERPAINT); }
		}

		/// <summary>
		/// Raises the OnPaint event.
		/// </summary>
		internal void OnUserPaint(System.Drawing.Graphics g)
		{
			this.OnWebPaint(g);
		}

		/// <summary>
		/// Called to allow the control to draw on its canvas.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to draw with.</param>
		protected virtual void OnWebPaint(Graphics g)
		{
			// Do nothing.
		}

		/// <summary>
		/// DummyPainter is a fake IWisejDesignPainter to be used when the Wisej.Core.Design.dll is missing.
		/// </summary>
		private class DummyPainter : Wisej.Design.IWisejDesignPainter2
		{
			/// <summary>
			/// Gets the current image for the designer of the control.
			/// </summary>
			public Image Image => null;

			/// <summary>
			/// Responds to the window messages for the control.
			/// </summary>
			/// <param name="m">A <see cref="Message">Windows Message</see>.</param>
			public void WndProc(ref Message m)
			{
				// Do nothing.
				return;
			}

			/// <summary>
			/// There is no design view to paint from.
			/// </summary>
			public Image GetOverlappedBackground() => null;
		}

		#endregion
	}
}
