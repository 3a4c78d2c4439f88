/*
 * Declares the base visual control's per-instance state, its constructor and its public events.
 * The constructor applies the default margin and ties the new control to the session current at
 * that moment. Most events store handlers in a handler list keyed by the event name through
 * AddHandler and RemoveHandler, and some of them pass an extra true argument. Most events
 * re-declared with `new` forward to the matching base event, so they can carry their own designer
 * category and description while their handlers stay with the base. ControlRendered and
 * ControlUpdated also keep a state flag that tracks whether any handler is attached to them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web {
	/// <summary>
	/// Defines a base class for controls, which are components with visual representation.
	/// </summary>
	[ApiCategory("General")]
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	[Wisej.Core.Platform(PlatformProvider.QXDesktop)]
	[ToolboxItemFilter("Wisej.Web")]
	[HtmlDesignSurface("Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "Wisej.Design.Platform.DesignSurface.html")]
	[Designer("Wisej.Design.ControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[Designer("Wisej.Design.ControlDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.ComponentModel.Design.IRootDesigner))]
	public partial class Control :
		ControlBase,
		IWisejControl,
		IBindableComponent,
		IHasPropertyStore,
		IHasResponsiveProfiles,
		IDropTarget {
		#region Fields and Properties

		/// <summary>
		/// _text is initialized to an empty string, so it is non-null before anything assigns it;
		/// _appearanceKey has no initializer and starts as null.
		/// </summary>
		private string _text = string.Empty,
			_appearanceKey;

		/// <summary>
		/// Starts as null because reference fields default to null, so no font object exists until
		/// one is assigned.
		/// </summary>
		private Font _font;

		/// <summary>
		/// Color is a struct, so both fields start as default(Color), which equals Color.Empty;
		/// IsEmpty reports true for that value, which sets it apart from every real color,
		/// transparent ones included.
		/// </summary>
		private Color _foreColor,
					 _backColor;

		private int _fontHeight = -1;

		/// <summary>
		/// Typed as object so a value of any type can be stored in it; it starts as null.
		/// </summary>
		private object _userData;

		/// <summary>
		/// The image source is kept as a string and starts as null.
		/// </summary>
		private string _backgroundImageSource;
		/// <summary>
		/// An enum field starts at its zero value, whichever ImageLayout member that is, until
		/// something assigns it.
		/// </summary>
		private ImageLayout _backgroundImageLayout;

		/// <summary>
		/// Starts as null, so no cursor object exists until one is assigned.
		/// </summary>
		private Cursor _cursor;
		/// <summary>
		/// AnchorStyles is a flags enum whose zero value is None, so no edge is marked as resizable
		/// until flags are combined into this field.
		/// </summary>
		private AnchorStyles _resizableEdges;
		/// <summary>
		/// The nullable type lets null mean that no IME mode has been assigned, which is a separate
		/// state from every ImeMode value, Inherit included.
		/// </summary>
		private ImeMode? _imeMode;
		/// <summary>
		/// The context menu, tooltip text, binding context and bindings collection all start as
		/// null, because their fields have no initializers.
		/// </summary>
		private ContextMenu _contextMenu;
		private string _tooltipText;
		private BindingContext _bindingContext;
		private ControlBindingsCollection _dataBindings;
		/// <summary>
		/// Reads and writes of a volatile field are not cached or reordered across threads, so each
		/// thread sees the latest stored value. The keyword does not make ++ or -- atomic, so a
		/// read-modify-write on this counter from several threads still needs Interlocked or a
		/// lock.
		/// </summary>
		private volatile int inClientEvent;

		/// <summary>
		/// This field has no access modifier, so it is private by the C# default; it starts as
		/// null.
		/// </summary>
		ResponsiveProfileCollection _profiles;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Control"/> class.
		/// </summary>
		public Control() {
			// The margin is set from DefaultMargin, which a derived class can supply. The control
			// is then bound to Session.Current through the IWisejComponent interface, so it
			// belongs to whichever session is current while the constructor runs. If a control is
			// created where Session.Current is not the intended session, it is tied to whatever
			// value that property returns there.
			this.Margin = this.DefaultMargin;
			((IWisejComponent)this).Session = Session.Current;
		}

		#endregion

		#region Events

		/// <summary>
		/// Like most events here, ControlCreated stores its handlers under a string key, and add
		/// and remove must use the same string; if only one side were renamed, a removal would look
		/// under a different key and leave the handler attached.
		/// </summary>
		[SRCategory(nameof(SR.CatPrivate))]
		[SRDescription(nameof(SR.ControlOnCreateControlDescr))]
		public event EventHandler ControlCreated {
			// Handlers are combined under the key "ControlCreated", so several subscribers can
			// coexist; removing one leaves the others in place.
			add { AddHandler("ControlCreated", value); }
			remove { RemoveHandler("ControlCreated", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.HandleCreated"]/*' />
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory(nameof(SR.CatPrivate))]
		[SRDescription(nameof(SR.ControlOnCreateHandleDescr))]
		public event EventHandler HandleCreated {
			// Uses the plain two-argument AddHandler form, like the focus, click and validation
			// events, and unlike the mouse-move, key, touch and drag events further down.
			add { AddHandler("HandleCreated", value); }
			remove { RemoveHandler("HandleCreated", value); }
		}

		/// <summary>
		/// Browsable(false) and EditorBrowsable(Never) keep this event out of the property grid and
		/// code completion, although code can still subscribe to it.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event WebEventHandler ControlRendered {
			// The add accessor also raises a per-control state flag, so the rest of the control
			// can tell from a bit test, without searching the handler list, that someone listens
			// for ControlRendered.
			add {
				AddHandler("ControlRendered", value);
				// The flag is set on every add, even if it is already true, so adding a second
				// handler simply leaves it set.
				state[STATE_WANTSWEBRENDEREDVENTS] = true;
			}
			// The flag is recomputed after the removal rather than cleared. Example: with two
			// handlers attached, removing one leaves a delegate under "ControlRendered", so the
			// flag stays true; removing the second empties that key, and the flag becomes false.
			remove {
				RemoveHandler("ControlRendered", value);
				// Indexing Events with the same literal key as AddHandler is what keeps the flag
				// consistent, so both strings have to change together.
				state[STATE_WANTSWEBRENDEREDVENTS] = Events["ControlRendered"] != null;
			}
		}

		/// <summary>
		/// Follows the same pattern as ControlRendered, but uses a separate flag, so listening for
		/// updates does not turn on the rendered flag and listening for renders does not turn on
		/// the updated flag.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event WebEventHandler ControlUpdated {
			add {
				AddHandler("ControlUpdated", value);
				// This flag becomes true as soon as the first ControlUpdated handler is added.
				state[STATE_WANTSWEBUPDATEDEVENTS] = true;
			}
			remove {
				RemoveHandler("ControlUpdated", value);
				// This flag is recomputed after the removal, so it becomes false only after the
				// last ControlUpdated handler is gone, and removing a handler that was never added
				// leaves it as it was.
				state[STATE_WANTSWEBUPDATEDEVENTS] = Events["ControlUpdated"] != null;
			}
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.HandleDestroyed"]/*' />
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory(nameof(SR.CatPrivate))]
		[SRDescription(nameof(SR.ControlOnDestroyHandleDescr))]
		public event EventHandler HandleDestroyed {
			// HandleDestroyed uses its own key, separate from HandleCreated, so handlers for one
			// are never invoked for the other.
			add { AddHandler("HandleDestroyed", value); }
			remove { RemoveHandler("HandleDestroyed", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.GotFocus"]/*' />
		[Browsable(false)]
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnGotFocusDescr))]
		public event EventHandler GotFocus {
			// GotFocus and LostFocus are hidden from the property grid by Browsable(false), but
			// they still store their handlers under their own keys like the visible events.
			add { AddHandler("GotFocus", value); }
			remove { RemoveHandler("GotFocus", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.LostFocus"]/*' />
		[Browsable(false)]
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnLostFocusDescr))]
		public event EventHandler LostFocus {
			add { AddHandler("LostFocus", value); }
			remove { RemoveHandler("LostFocus", value); }
		}


		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Enter"]/*' />
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnEnterDescr))]
		public event EventHandler Enter {
			// Enter and Leave are declared without Browsable(false), so the property grid lists
			// them under the focus category together with Validating and Validated.
			add { AddHandler("Enter", value); }
			remove { RemoveHandler("Enter", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Leave"]/*' />
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnLeaveDescr))]
		public event EventHandler Leave {
			add { AddHandler("Leave", value); }
			remove { RemoveHandler("Leave", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.VisibleChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnVisibleChangedDescr))]
		public event EventHandler VisibleChanged {
			// VisibleChanged is declared here with its own key rather than by forwarding to a base
			// event the way the `new` events below do.
			add { AddHandler("VisibleChanged", value); }
			remove { RemoveHandler("VisibleChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Click"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnClickDescr))]
		public event EventHandler Click {
			// Click and DoubleClick use separate keys, so a double click reaches only DoubleClick
			// handlers unless the code that raises events also raises Click.
			add { AddHandler("Click", value); }
			remove { RemoveHandler("Click", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DoubleClick"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnDoubleClickDescr))]
		public event EventHandler DoubleClick {
			add { AddHandler("DoubleClick", value); }
			remove { RemoveHandler("DoubleClick", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TabStopChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnTabStopChangedDescr))]
		public event EventHandler TabStopChanged {
			// TabStopChanged is keyed in this class's handler list like the other non-forwarding
			// events.
			add { AddHandler("TabStopChanged", value); }
			remove { RemoveHandler("TabStopChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.ParentChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnParentChangedDescr))]
		public new event EventHandler ParentChanged {
			// Because of `new`, this event hides the base ParentChanged, and its accessors only
			// forward, so a handler attached through a Control reference ends up in the base
			// event's list. The redeclaration exists to attach SRCategory and SRDescription for
			// the designer; every `new` event from here down to ContextMenuChanged follows the
			// same pattern.
			add { base.ParentChanged += value; }
			remove { base.ParentChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.SizeChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnSizeChangedDescr))]
		public new event EventHandler SizeChanged {
			// Forwards to base.SizeChanged, so this class keeps no separate copy of the handlers;
			// the same applies to AutoSizeChanged and ClientSizeChanged.
			add { base.SizeChanged += value; }
			remove { base.SizeChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.AutoSizeChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnAutoSizeChangedDescr))]
		public new event EventHandler AutoSizeChanged {
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.ClientSizeChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnClientSizeChangedDescr))]
		public new event EventHandler ClientSizeChanged {
			add { base.ClientSizeChanged += value; }
			remove { base.ClientSizeChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Resize"]/*' />
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlOnResizeDescr))]
		public new event EventHandler Resize {
			// Resize is placed in the layout category and forwards to the base Resize event.
			add { base.Resize += value; }
			remove { base.Resize -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Style"]/*' />
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlOnStyleChangedDescr))]
		public new event EventHandler StyleChanged {
			// StyleChanged is placed in the behavior category and forwards to the base
			// StyleChanged event.
			add { base.StyleChanged += value; }
			remove { base.StyleChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.LocationChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnLocationChangedDescr))]
		public new event EventHandler LocationChanged {
			add { base.LocationChanged += value; }
			remove { base.LocationChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.BackColorChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnBackColorChangedDescr))]
		public new event EventHandler BackColorChanged {
			// BackColorChanged forwards to the base event; raising it is left to the base, because
			// this accessor only subscribes and unsubscribes.
			add { base.BackColorChanged += value; }
			remove { base.BackColorChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.BackgroundImageChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnBackgroundImageChangedDescr))]
		public new event EventHandler BackgroundImageChanged {
			// The two background events are separate, so changing only the layout enum raises
			// BackgroundImageLayoutChanged without raising BackgroundImageChanged, unless the base
			// raises both.
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.BackgroundImageLayoutChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnBackgroundImageLayoutChangedDescr))]
		public new event EventHandler BackgroundImageLayoutChanged {
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.FontChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnFontChangedDescr))]
		public new event EventHandler FontChanged {
			// FontChanged, TextChanged and ForeColorChanged each forward to the base event of the
			// same name.
			add { base.FontChanged += value; }
			remove { base.FontChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TextChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnTextChangedDescr))]
		public new event EventHandler TextChanged {
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.ForeColorChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnForeColorChangedDescr))]
		public new event EventHandler ForeColorChanged {
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DockChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnDockChangedDescr))]
		public new event EventHandler DockChanged {
			// DockChanged forwards to the base DockChanged event.
			add { base.DockChanged += value; }
			remove { base.DockChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Component.Dispose"]/*' />
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ComponentDisposedDescr))]
		public new event EventHandler Disposed {
			// Browsable(true) and EditorBrowsable(Always) make Disposed visible in the designer
			// and in code completion; its handlers are kept on the base Disposed event.
			add { base.Disposed += value; }
			remove { base.Disposed -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.EnabledChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnEnabledChangedDescr))]
		public new event EventHandler EnabledChanged {
			// EnabledChanged and RightToLeftChanged forward to their base events.
			add { base.EnabledChanged += value; }
			remove { base.EnabledChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.RightToLeftChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnRightToLeftChangedDescr))]
		public new event EventHandler RightToLeftChanged {
			add { base.RightToLeftChanged += value; }
			remove { base.RightToLeftChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TabIndexChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnTabIndexChangedDescr))]
		public new event EventHandler TabIndexChanged {
			// TabIndexChanged is a separate event from TabStopChanged and forwards to the base
			// event, while TabStopChanged is kept in this class's keyed list.
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.BindingContextChanged"]/*' />
		/// <internalonly/>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnBindingContextChangedDescr))]
		public new event EventHandler BindingContextChanged {
			// The <internalonly/> tag marks this event in the XML documentation, but it is still
			// public and forwards to the base BindingContextChanged.
			add { base.BindingContextChanged += value; }
			remove { base.BindingContextChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.PaddingChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnPaddingChangedDescr))]
		public new event EventHandler PaddingChanged {
			// PaddingChanged is placed in the property-changed category, while MarginChanged just
			// below is placed in the layout category; both forward to their base events.
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MarginChanged"]/*' />
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlOnMarginChangedDescr))]
		public new event EventHandler MarginChanged {
			add { base.MarginChanged += value; }
			remove { base.MarginChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.ImeModeChanged"]/*' />
		[SRCategory("Behavior")]
		[SRDescription(nameof(SR.ControlOnImeModeChangedDescr))]
		public new event EventHandler ImeModeChanged {
			// ImeModeChanged forwards to the base event.
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.ContextMenuChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnContextMenuChangedDescr))]
		public new event EventHandler ContextMenuChanged {
			// ContextMenuChanged forwards to the base event, like the other redeclared events
			// above it.
			add { base.ContextMenuChanged += value; }
			remove { base.ContextMenuChanged -= value; }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Validated"]/*' />
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnValidatedDescr))]
		public new event EventHandler Validated {
			// Unlike the forwarding events above, Validated is declared with `new` but stores its
			// handlers in this class's keyed list through AddHandler rather than through
			// base.Validated.
			add { AddHandler("Validated", value); }
			remove { RemoveHandler("Validated", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Validating"]/*' />
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.ControlOnValidatingDescr))]
		public new event CancelEventHandler Validating {
			// Validating uses CancelEventHandler, so a handler receives a CancelEventArgs whose
			// Cancel property it can set; Validated below it carries plain EventArgs.
			add { AddHandler("Validating", value); }
			remove { RemoveHandler("Validating", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.CausesValidationChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnCausesValidationChangedDescr))]
		public event EventHandler CausesValidationChanged {
			// CausesValidationChanged is declared without `new`, so it adds an event instead of
			// hiding one.
			add { AddHandler("CausesValidationChanged", value); }
			remove { RemoveHandler("CausesValidationChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.BecomingActiveControlChanged"]/*' />
		/// <internalonly/>
		[Browsable(false)]
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnBecomingActiveControlChangedDescr))]
		public event EventHandler BecomingActiveControlChanged {
			// Browsable(false) hides BecomingActiveControlChanged from the property grid, and
			// <internalonly/> marks it in the documentation.
			add { AddHandler("BecomingActiveControlChanged", value); }
			remove { RemoveHandler("BecomingActiveControlChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Appear"]/*' />
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlOnAppear))]
		public new event EventHandler Appear {
			// Appear is redeclared with `new` but keeps its handlers in the keyed list and passes
			// true as a third argument. The add and remove calls pass the same flag, and any new
			// event following this pattern should keep the two accessors consistent.
			add { AddHandler("Appear", value, true); }
			remove { RemoveHandler("Appear", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Disappear"]/*' />
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlOnDisappear))]
		public new event EventHandler Disappear {
			// Disappear passes the same true argument as Appear in both accessors.
			add { AddHandler("Disappear", value, true); }
			remove { RemoveHandler("Disappear", value, true); }
		}

		/// <summary>
		/// Occurs after the control has applied a new responsive profile.
		/// </summary>
		public event ResponsiveProfileChangedEventHandler ResponsiveProfileChanged {
			// nameof turns into the literal "ResponsiveProfileChanged", so renaming the event
			// changes the key in both accessors at once.
			add { AddHandler(nameof(ResponsiveProfileChanged), value); }
			remove { RemoveHandler(nameof(ResponsiveProfileChanged), value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Tap"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTapDescr))]
		public event EventHandler Tap {
			// Tap and LongTap use the two-argument form, while the touch, track, rotate, swipe and
			// pinch events below pass true.
			add { AddHandler("Tap", value); }
			remove { RemoveHandler("Tap", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.LongTap"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnLongTapDescr))]
		public event EventHandler LongTap {
			add { AddHandler("LongTap", value); }
			remove { RemoveHandler("LongTap", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TouchStart"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTouchStartDescr))]
		public event TouchEventHandler TouchStart {
			// Each touch event takes a TouchEventHandler and passes true in both accessors.
			add { AddHandler("TouchStart", value, true); }
			remove { RemoveHandler("TouchStart", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TouchEnd"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTouchEndDescr))]
		public event TouchEventHandler TouchEnd {
			add { AddHandler("TouchEnd", value, true); }
			remove { RemoveHandler("TouchEnd", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TouchCancel"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTouchCancelDescr))]
		public event TouchEventHandler TouchCancel {
			add { AddHandler("TouchCancel", value, true); }
			remove { RemoveHandler("TouchCancel", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.TouchMove"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTouchMoveDescr))]
		public event TouchEventHandler TouchMove {
			add { AddHandler("TouchMove", value, true); }
			remove { RemoveHandler("TouchMove", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Track"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnTrackDescr))]
		public event TrackEventHandler Track {
			// Track, Rotate, Swipe and Pinch each have their own delegate type, so their handlers
			// receive event data specific to that gesture.
			add { AddHandler("Track", value, true); }
			remove { RemoveHandler("Track", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Rotate"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnRotateDescr))]
		public event RotateEventHandler Rotate {
			add { AddHandler("Rotate", value, true); }
			remove { RemoveHandler("Rotate", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Swipe"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnSwipeDescr))]
		public event SwipeEventHandler Swipe {
			add { AddHandler("Swipe", value, true); }
			remove { RemoveHandler("Swipe", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.Pinch"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnSwipeDescr))]
		public event PinchEventHandler Pinch {
			add { AddHandler("Pinch", value, true); }
			remove { RemoveHandler("Pinch", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.CursorChanged"]/*' />
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnCursorChangedDescr))]
		public event EventHandler CursorChanged {
			// CursorChanged is kept in the keyed list here and does not forward to a base event.
			add { AddHandler("CursorChanged", value); }
			remove { RemoveHandler("CursorChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseClick"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnMouseClickDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseClick {
			// MouseClick and MouseDoubleClick take MouseEventHandler, so handlers get mouse data,
			// whereas Click and DoubleClick take plain EventHandler.
			add { AddHandler("MouseClick", value); }
			remove { RemoveHandler("MouseClick", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseDoubleClick"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnMouseDoubleClickDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseDoubleClick {
			add { AddHandler("MouseDoubleClick", value); }
			remove { RemoveHandler("MouseDoubleClick", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseDown"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseDownDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseDown {
			// MouseDown, like MouseUp, MouseClick and MouseDoubleClick, uses the two-argument
			// form.
			add { AddHandler("MouseDown", value); }
			remove { RemoveHandler("MouseDown", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseEnter"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseEnterDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler MouseEnter {
			// MouseEnter, MouseHover, MouseLeave, MouseMove and MouseWheel pass true; of these,
			// only MouseMove and MouseWheel carry mouse data.
			add { AddHandler("MouseEnter", value, true); }
			remove { RemoveHandler("MouseEnter", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseHover"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseHoverDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler MouseHover {
			add { AddHandler("MouseHover", value, true); }
			remove { RemoveHandler("MouseHover", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseLeave"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseLeaveDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler MouseLeave {
			add { AddHandler("MouseLeave", value, true); }
			remove { RemoveHandler("MouseLeave", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseMove"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseMoveDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseMove {
			add { AddHandler("MouseMove", value, true); }
			remove { RemoveHandler("MouseMove", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseUp"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseUpDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseUp {
			// MouseUp does not pass the flag, even though MouseMove just above it does, so each
			// event must keep the form it already uses in both accessors.
			add { AddHandler("MouseUp", value); }
			remove { RemoveHandler("MouseUp", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseWheel"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatMouse))]
		[SRDescription(nameof(SR.ControlOnMouseWheelDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event MouseEventHandler MouseWheel {
			add { AddHandler("MouseWheel", value, true); }
			remove { RemoveHandler("MouseWheel", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.MouseCaptureChanged"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnMouseCaptureChangedDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler MouseCaptureChanged {
			// MouseCaptureChanged is placed in the action category, not the mouse category, and
			// uses the two-argument form.
			add { AddHandler("MouseCaptureChanged", value); }
			remove { RemoveHandler("MouseCaptureChanged", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.PreviewKeyDown"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatKey))]
		[SRDescription(nameof(SR.PreviewKeyDownDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event PreviewKeyDownEventHandler PreviewKeyDown {
			// PreviewKeyDown uses the two-argument form, while KeyDown, KeyPress and KeyUp below
			// it pass true.
			add { AddHandler("PreviewKeyDown", value); }
			remove { RemoveHandler("PreviewKeyDown", value); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.KeyDown"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatKey))]
		[SRDescription(nameof(SR.ControlOnKeyDownDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event KeyEventHandler KeyDown {
			// KeyDown and KeyUp take KeyEventHandler, and KeyPress takes KeyPressEventHandler, so
			// the down and up events carry key data and KeyPress carries the typed character.
			add { AddHandler("KeyDown", value, true); }
			remove { RemoveHandler("KeyDown", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.KeyPress"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatKey))]
		[SRDescription(nameof(SR.ControlOnKeyPressDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event KeyPressEventHandler KeyPress {
			add { AddHandler("KeyPress", value, true); }
			remove { RemoveHandler("KeyPress", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.KeyUp"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatKey))]
		[SRDescription(nameof(SR.ControlOnKeyUpDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event KeyEventHandler KeyUp {
			add { AddHandler("KeyUp", value, true); }
			remove { RemoveHandler("KeyUp", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DragDrop"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragDropDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event DragEventHandler DragDrop {
			// DragDrop, DragEnter and DragOver take DragEventHandler, and every drag event in this
			// group passes true in both of its accessors.
			add { AddHandler("DragDrop", value, true); }
			remove { RemoveHandler("DragDrop", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DragEnter"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragEnterDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event DragEventHandler DragEnter {
			add { AddHandler("DragEnter", value, true); }
			remove { RemoveHandler("DragEnter", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DragLeave"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragLeaveDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler DragLeave {
			// DragLeave uses plain EventHandler, so its handlers get no drag data.
			add { AddHandler("DragLeave", value, true); }
			remove { RemoveHandler("DragLeave", value, true); }
		}

		/// <summary>
		/// DragStart has no documentation include, unlike most events here, and uses plain
		/// EventHandler with the true flag.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragStartDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler DragStart {
			add { AddHandler("DragStart", value, true); }
			remove { RemoveHandler("DragStart", value, true); }
		}

		/// <summary>
		/// DragEnd pairs with DragStart, uses the same plain EventHandler type and passes true in
		/// both accessors.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragEndDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler DragEnd {
			add { AddHandler("DragEnd", value, true); }
			remove { RemoveHandler("DragEnd", value, true); }
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.DragOver"]/*' />
		[Browsable(true)]
		[SRCategory(nameof(SR.CatDragDrop))]
		[SRDescription(nameof(SR.ControlOnDragOverDescr))]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event DragEventHandler DragOver {
			// DragOver takes DragEventHandler, so its handlers receive drag data, as DragDrop and
			// DragEnter handlers do.
			add { AddHandler("DragOver", value, true); }
			remove { RemoveHandler("DragOver", value, true); }
		}

		#endregion

	}
}
