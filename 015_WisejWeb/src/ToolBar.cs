/*
 * A server-side toolbar control that keeps an ordered collection of buttons, renders that
 * collection to a client widget, and turns the client's events back into .NET events. The nested
 * collection gives each added button this toolbar as its Parent, marks itself dirty and calls
 * owner.Update. OnWebRender then includes the collection's Render output: full button configs in
 * design mode, and only button ids at run time. Client "execute", "open" and "updateMetrics"
 * events pass through OnWebEvent to the matching button, to OnButtonDropDown, or into
 * requestedSize, which GetPreferredSizeCore reports back to layout. In the designer, left-button
 * clicks are hit-tested against each button's DesignRect, which SetDesignMetrics fills from client
 * measurements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Base;
using Wisej.Core.Design;
using Wisej.Web.Layout;

namespace Wisej.Web {
	/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar"]/*' />
	///<devdoc>
	///    Represents a standard Windows toolbar.
	///</devdoc>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.ToolBar))]
	[DefaultEvent("ButtonClick")]
	[DefaultProperty("Buttons")]
	[Designer("Wisej.Web.Design.ToolBarDesigner, Wisej.Web.Design")]
	public class ToolBar : Control, IWisejControl, IWisejComponent, IWisejDesignTarget {

		/// <summary>
		/// The size reported to layout as preferred. It starts at DefaultSize and is updated by
		/// SetBoundsCore for each specified dimension and by UpdateMetrics from client
		/// measurements. GetPreferredSizeCore replaces a dimension only when layout makes it
		/// dynamic.
		/// </summary>
		private Size requestedSize;
		private BorderStyle _borderStyle;
		/// <summary>
		/// Created lazily by the Buttons getter. ButtonCount, Dispose and OnEnabledChanged read the
		/// field directly, so they never create an empty collection.
		/// </summary>
		private ToolBarButtonCollection _buttons;
		/// <summary>
		/// Both flags start true, matching the DefaultValue(true) attributes on ShowToolTips and
		/// AutoOverflow.
		/// </summary>
		private bool _showToolTips = true;
		private bool _autoOverflow = true;
		/// <summary>
		/// Created lazily by ImageSettings. The ImageList getter reads this field so that asking
		/// for the list does not allocate settings.
		/// </summary>
		internal ImagePropertySettings _imageSettings;
		private ToolBarTextAlign _textAlign;

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ToolBar"]/*' />
		/// <devdoc>
		///     Sole constructor.  Initializes a default instance of <see cref='Wisej.Web.ToolBar'/> class.
		/// </devdoc>
		public ToolBar() {

			// start with the default size.
			this.requestedSize = this.DefaultSize;
			// Assigns base.AutoSize so the overridden setter's side effects (button updates,
			// Update, OnAutoSizeChanged) do not run during construction.
			base.AutoSize = true;

			// These defaults must stay in line with the DefaultValue attributes on Dock (Top) and
			// CausesValidation (false), or the designer will serialize them as changes.
			this.TabStop = false;
			this.Dock = DockStyle.Top;
			this.CausesValidation = false;

			// resize the control automatically when the width or height changes.
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		#region Public Events

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.AutoSizeChanged"]/*' />
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ControlOnAutoSizeChangedDescr)),
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always)
		]
		public new event EventHandler AutoSizeChanged {
			// The handler is attached to the WinForms Control event through the cast; the
			// attributes only make the event visible again in the designer.
			add {
				((System.Windows.Forms.Control)this).AutoSizeChanged += value;
			}
			remove {
				((System.Windows.Forms.Control)this).AutoSizeChanged -= value;
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ImeModeChanged"]/*' />
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public new event EventHandler ImeModeChanged {
			// ImeModeChanged, TextChanged and PaddingChanged are hidden from the designer and
			// editor, but subscribing still reaches the base events.
			add {
				base.ImeModeChanged += value;
			}
			remove {
				base.ImeModeChanged -= value;
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.TextChanged"]/*' />
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		public new event EventHandler TextChanged {
			add {
				base.TextChanged += value;
			}
			remove {
				base.TextChanged -= value;
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.PaddingChanged"]/*' />
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		public new event EventHandler PaddingChanged {
			add {
				base.PaddingChanged += value;
			}
			remove {
				base.PaddingChanged -= value;
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ButtonClick"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarButtonClickDescr))
		]
		public event ToolBarButtonClickEventHandler ButtonClick {
			// Handlers are stored in the Events list under the key "ButtonClick"; OnButtonClick
			// looks them up with the same string, so the two must match.
			add => AddHandler("ButtonClick", value);
			remove => RemoveHandler("ButtonClick", value);
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ButtonDropDown"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarButtonDropDownDescr))
		]
		public event ToolBarButtonClickEventHandler ButtonDropDown {
			// Keyed as "ButtonDropDown" and read back under that key by OnButtonDropDown.
			add => AddHandler("ButtonDropDown", value);
			remove => RemoveHandler("ButtonDropDown", value);
		}

		#endregion

		#region Protected/Virtual Events

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.OnButtonClick"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarButtonClickDescr))
		]
		protected internal virtual void OnButtonClick(ToolBarButtonClickEventArgs e) {
			// A click without a button is rejected before any handler runs, so handlers can rely
			// on e.Button being set.
			if (e.Button == null)
				throw new ArgumentNullException("button");

			// The lookup yields null when nobody has subscribed, hence the null-conditional
			// Invoke.
			ToolBarButtonClickEventHandler eh = (ToolBarButtonClickEventHandler)Events["ButtonClick"];
			eh?.Invoke(this, e);
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.OnButtonDropDown"]/*' />
		protected virtual void OnButtonDropDown(ToolBarButtonClickEventArgs e) {
			// There is no null-button check here; the only caller in this class,
			// ProcessOpenWebEvent, passes a non-null button.
			ToolBarButtonClickEventHandler eh = (ToolBarButtonClickEventHandler)Events["ButtonDropDown"];
			eh?.Invoke(this, e);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// See: <see cref="Control.OnEnabledChanged(EventArgs)"/>
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e) {
			// ButtonCount is checked first so that toggling Enabled on a toolbar with no buttons
			// does not create the collection through Buttons.
			base.OnEnabledChanged(e);

			// have to force this to update the buttons.
			if (ButtonCount > 0) {
				foreach (ToolBarButton button in Buttons) {
					button.Update();
				}
			}
		}


		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Movable"]/*' />
		[
		DefaultValue(false),
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool Movable {
			// Movable is always false; assignments are discarded.
			get { return false; }
			set {
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ResizableEdges"]/*' />
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override AnchorStyles ResizableEdges {
			// Edges can never be resized interactively; the setter ignores its value.
			get { return AnchorStyles.None; }
			set {
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Padding"]/*' />
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new Padding Padding {
			// Padding always reads as Empty and cannot be set.
			get { return Padding.Empty; }
			set {
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.AutoSize"]/*' />
		[
		Browsable(true),
		DefaultValue(true),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarAutoSizeDescr)),
		EditorBrowsable(EditorBrowsableState.Always),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override bool AutoSize {
			get => base.AutoSize;
			set {
				// Nothing happens unless the value actually changes, so repeated assignment raises
				// no AutoSizeChanged.
				if (base.AutoSize != value) {
					base.AutoSize = value;

					// only when in runtime.
					if (!DesignMode) {
						// Buttons are refreshed only at run time, while the toolbar's own Update
						// and the change event run in design mode too. Reading Buttons creates the
						// collection if it does not exist yet.
						foreach (ToolBarButton button in Buttons) {
							button.Update();
						}
					}

					Update();
					OnAutoSizeChanged(EventArgs.Empty);
				}
			}

		}


		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.BorderStyle"]/*' />
		[
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ToolBarBorderStyleDescr)),
		DefaultValue(BorderStyle.None)
		]
		public BorderStyle BorderStyle {
			get => _borderStyle;
			set {
				// Only a real change triggers an Update of the toolbar.
				if (_borderStyle != value) {
					_borderStyle = value;
					Update();
				}
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Buttons"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarButtonsDescr)),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ToolBarButtonCollection Buttons {
			// The first read creates the collection. Its constructor marks it IsNew, so the first
			// render sends it.
			get {
				if (_buttons == null)
					_buttons = new ToolBarButtonCollection(this);

				return _buttons;
			}
		}


		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ButtonCount"]/*' />
		internal int ButtonCount => _buttons?.Count ?? 0;

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.DefaultSize"]/*' />
		protected override Size DefaultSize {
			get {
				// This calls the base implementation rather than the override, so requestedSize
				// (still unset while the constructor reads DefaultSize) is not consulted.
				Size size = base.GetPreferredSizeCore(Size.Empty);
				// The width is fixed at 100 and the height is at least 26. For example, a base
				// preferred height of 20 gives 100x26, and 30 gives 100x30.
				return new Size(100, Math.Max(size.Height, 26));
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.CausesValidation"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolBarCausesValidationDescr)),
		DefaultValue(false)
		]
		public bool CausesValidation {
			// Redeclared only to attach DefaultValue(false), which matches the constructor.
			get => base.CausesValidation;
			set => base.CausesValidation = value;
		}


		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Dock"]/*' />
		[
		Localizable(true),
		DefaultValue(DockStyle.Top),
		SRCategory(nameof(SR.CatLayout)),
		SRDescription(nameof(SR.ControlDockDescr))
		]
		public override DockStyle Dock {
			get => base.Dock;
			set => base.Dock = value;
		}


		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ImageList"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		DefaultValue(null),
		SRDescription(nameof(SR.ToolBarImageListDescr))
		]
		public ImageList ImageList {
			// Returns null without creating settings when no image list was ever assigned. The
			// setter goes through ImageSettings, which creates them on demand.
			get {
				if (_imageSettings != null)
					return _imageSettings.ImageList;

				return null;
			}
			set => ImageSettings.ImageList = value;
		}

		internal ImagePropertySettings ImageSettings {
			get {
				if (_imageSettings == null)
					_imageSettings = new ImagePropertySettings(this);
				return _imageSettings;
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ImeMode"]/*' />
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public ImeMode ImeMode {
			get => base.ImeMode;
			set => base.ImeMode = value;
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ShowToolTips"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		DefaultValue(true),
		Localizable(true),
		SRDescription(nameof(SR.ToolBarShowToolTipsDescr))
		]
		public bool ShowToolTips {
			get => _showToolTips;
			set {
				if (_showToolTips != value) {
					_showToolTips = value;

					// Only the buttons are refreshed, and only at run time; the toolbar itself is
					// not updated by this property.
					if (!DesignMode) {
						foreach (ToolBarButton button in Buttons) {
							button.Update();
						}
					}
				}
			}
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Text"]/*' />
		[
		SRCategory(nameof(SR.CatAppearance)),
		Localizable(true),
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		SRDescription(nameof(SR.ControlTextDescr)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override string Text {
			get => base.Text;
			set => base.Text = value;
		}

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.TextAlign"]/*' />
		[
		SRCategory(nameof(SR.CatAppearance)),
		Localizable(true),
		DefaultValue(ToolBarTextAlign.Underneath),
		SRDescription(nameof(SR.ToolBarTextAlignDescr))
		]
		public ToolBarTextAlign TextAlign {
			get => _textAlign;
			set {
				if (_textAlign != value) {
					_textAlign = value;

					// Unlike AutoSize and ShowToolTips, buttons are refreshed here in design mode
					// as well, followed by the toolbar.
					foreach (ToolBarButton button in Buttons) {
						button.Update();
					}
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tool bar automatically handles the case where there are too many buttons to fit on a single row.
		/// </summary>
		[
		DefaultValue(true),
		SRDescription(nameof(SR.ToolBarAutoOverflowDescr))
		]
		public bool AutoOverflow {
			get => _autoOverflow;
			set {
				if (_autoOverflow != value) {
					_autoOverflow = value;
					Update();
				}
			}
		}

		#endregion

		#region Public Methods

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.ValidateActiveControl"]/*' />
		protected internal bool ValidateActiveControl() {
			// The overload fills tbresult through the out parameter; false is passed as its second
			// argument.
			bool tbresult = false;
			bool r = this.ValidateActiveControl(out tbresult, false);
			// The result is true only if validation was not cancelled and either flag is true. For
			// example, r=false and tbresult=true gives true, while a cancelled validation gives
			// false whatever the flags are.
			return (!this.ValidationCancelled && (r || tbresult));
		}

		#endregion

		/// <include file='doc\ToolBar.uex' path='docs/doc[@for="ToolBar.Dispose"]/*' />
		protected override void Dispose(bool disposing) {
			// Buttons are disposed only on explicit disposal. Clear(dispose: true) disposes each
			// button that is not already disposed.
			if (disposing) {
				// dispose all the buttons.
				if (_buttons != null) {
					_buttons.Clear(dispose: true);
					// Nulling the field makes ButtonCount report 0, and a later Buttons read
					// builds a fresh collection.
					_buttons = null;
				}
			}

			base.Dispose(disposing);
		}

		internal override Size GetPreferredSizeCore(Size proposedSize) {
			// Return the actual size if anchored on opposide sides
			Size size = requestedSize;
			// int.MaxValue means the dimension is unconstrained, so the requested value is kept.
			// For example, with requestedSize 100x26 and a proposal of 400xMaxValue where only the
			// width is dynamic, the result is 400x26.
			if (proposedSize.Width != int.MaxValue && LayoutEngine.IsWidthDynamic(this))
				size.Width = proposedSize.Width;
			if (proposedSize.Height != int.MaxValue && LayoutEngine.IsHeightDynamic(this))
				size.Height = proposedSize.Height;
			return size;
		}

		/// <summary>
		/// See: <see cref="Control.SetBoundsCore(int, int, int, int, BoundsSpecified)"/> 
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			// Only the dimensions named in specified are recorded, so a location-only change
			// leaves requestedSize intact. The base call then applies the bounds.
			if ((specified & BoundsSpecified.Height) != 0) {
				requestedSize.Height = height;
			}
			if ((specified & BoundsSpecified.Width) != 0) {
				requestedSize.Width = width;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the control.
		/// </returns>
		public override string ToString() {
			// Uses ButtonCount so that calling ToString never creates the collection.
			return base.ToString() + ", Buttons.Count: " + ButtonCount;
		}

		#region IWisejControl

		string IWisejControl.AppearanceKey {
			// Falls back to the "toolbar" appearance when no custom key is set.
			get { return base.AppearanceKey ?? "toolbar"; }
		}

		private void ProcessExecuteWebEvent(WisejEventArgs e) {
			// Parameters are dynamic; `as` yields null when the value is not a ToolBarButton, and
			// the event is then ignored.
			var button = e.Parameters.Button as ToolBarButton;
			// Clicks on hidden or disabled buttons are dropped on the server even if the client
			// sent them.
			if (button != null && button.Visible && button.Enabled) {
				// Validation runs only when CausesValidation is true (false by default). A failed
				// or cancelled validation cancels the click entirely.
				if (this.CausesValidation) {
					if (!this.ValidateActiveControl())
						return;
				}
				// The click itself is delegated to the button.
				button.PerformClick();
			}
		}

		/// <summary>
		/// Any non-null ToolBarButton triggers ButtonDropDown; visibility and enabled state are not
		/// checked here.
		/// </summary>
		private void ProcessOpenWebEvent(WisejEventArgs e) {
			var button = e.Parameters.Button as ToolBarButton;
			if (button != null)
				OnButtonDropDown(new ToolBarButtonClickEventArgs(button));
		}

		private void UpdateMetrics(dynamic metrics) {
			// Metrics are adopted only while the WinForms AutoSize is on; null metrics are
			// ignored.
			if (metrics != null && ((System.Windows.Forms.Control)this).AutoSize) {

				// Inside a TableLayoutPanel the toolbar may only shrink to the reported size. For
				// example, with a requested width of 300, a reported 250 is adopted and a reported
				// 350 is ignored. Elsewhere any different positive value is adopted.
				bool inTableLayout = Parent is TableLayoutPanel;

				// Dimensions that layout sizes dynamically belong to the layout engine and are
				// left alone.
				if (!LayoutEngine.IsWidthDynamic(this)) {
					// A missing width becomes 0, which the next check ignores.
					int width = System.Convert.ToInt32(metrics.width ?? 0);
					// Skipping equal widths avoids a redundant resize and Refresh on every report.
					if (width > 0 && Width != width) {
						if (inTableLayout) {
							// This compares the reported width, as the height branch below does
							// with the reported height.
							if (width < requestedSize.Width) {
								requestedSize.Width = width;
								Width = width;
								this.Refresh();
							}
						} else {
							// requestedSize is updated along with Width so that
							// GetPreferredSizeCore reports the measured width afterwards.
							requestedSize.Width = width;
							Width = width;
							this.Refresh();
						}
					}
				}

				// Mirrors the width logic for height, including the shrink-only rule inside a
				// TableLayoutPanel.
				if (!LayoutEngine.IsHeightDynamic(this)) {
					int height = System.Convert.ToInt32(metrics.height ?? 0);
					if (height > 0 && Height != height) {
						if (inTableLayout) {
							if (height < requestedSize.Height) {
								requestedSize.Height = height;
								Height = height;
								this.Refresh();
							}
						} else {
							requestedSize.Height = height;
							Height = height;
							this.Refresh();
						}
					}
				}
			}
		}

		/// <summary>
		/// Processes a web event raised from the client control.
		/// </summary>
		/// <param name="e">An instance of <see cref="WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e) {
			// The case strings must match the names wired in OnWebRender; any other event type
			// goes to the base handler.
			switch (e.Type) {
				case "execute":
					ProcessExecuteWebEvent(e);
					break;
				case "open":
					ProcessOpenWebEvent(e); break;
				case "updateMetrics":
					UpdateMetrics(e.Parameters.Metrics);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}


		/// <summary>
		/// Overridden to add the buttons to the references.
		/// </summary>
		/// <param name="items"></param>
		protected override void OnAddReferences(IList items) {
			// Reading Buttons here creates the collection if needed, so it is always added as a
			// reference.
			base.OnAddReferences(items);
			items.Add(Buttons);
		}

		/// <summary>
		/// Called when the control must be rendered.
		/// </summary>
		/// <param name="config">An object containing control specific properties in JSON format.
		/// Use the WisejObject class to dynamically add properties.</param>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);
			IWisejComponent c = this;

			config.className = "wisej.web.ToolBar";
			config.borderStyle = this.BorderStyle;
			config.overflowHandling = AutoOverflow;
			// Docking Left or Right gives a vertical toolbar; Top, Bottom, Fill and None all give
			// horizontal.
			config.orientation = (Dock == DockStyle.Left || Dock == DockStyle.Right) ? "vertical" : "horizontal";

			// In design mode the buttons are sent when the control is new or dirty. At run time
			// they are sent when the control is new or the collection is dirty, and Render itself
			// returns null when neither its own nor the owner's new or dirty flags are set.
			if (c.DesignMode) {
				if (c.IsNew || c.IsDirty) {
					config.buttons = Buttons.Render();
				}
			} else {
				// render the collection only if it has changed or this is a new control.
				if (c.IsNew || Buttons.IsDirty) {
					config.buttons = Buttons.Render();
				}
				// The parenthesized names are the parameter names read back as e.Parameters.Button
				// and e.Parameters.Metrics. Events are wired only at run time.
				config.wiredEvents.Add("execute(Button)", "open(Button)", "updateMetrics(Metrics)");
			}
		}

		#endregion


		#region IWisejDesignTarget

		bool IWisejDesignTarget.DesignerWndProc(ref System.Windows.Forms.Message m) {
			switch (m.Msg) {
				case 0x0201: { // WM_LBUTTONDOWN
						// lParam packs client coordinates; SelectClickedItem unpacks them.
						int lparam = (int)m.LParam.ToInt64();
						return SelectClickedItem(lparam);
					}
			}

			// Every other message returns false.
			return false;
		}

		private IWisejComponent DesignItem {
			get {
				// The selected design item lives on UserData as a dynamic member rather than in a
				// field.
				return ((dynamic)UserData).DesignItem;
			}
			set {
				// The toolbar is updated only when the selected item actually changes.
				if (DesignItem != value) {
					((dynamic)UserData).DesignItem = value;
					Update();
				}
			}
		}

		private bool SelectClickedItem(int lParam) {
			// The low 16 bits are x and the high 16 bits are y, each cast to short so negative
			// coordinates survive. For example, 0x00140032 gives (50, 20).
			Point location = new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));

			// hit test the buttons.
			IWisejComponent item = FindDesignChildComponent(location);

			// it's a child
			if (item != null && Site != null) {
				ISelectionService s = (ISelectionService)Site.GetService(typeof(ISelectionService));
				if (s != null && s.GetComponentSelected(this)) {
					// Removing before adding keeps exactly one subscription however many times
					// buttons are clicked.
					s.SelectionChanged -= OnDesignComponentSelectionChanged;
					s.SelectionChanged += OnDesignComponentSelectionChanged;
					s.SetSelectedComponents(new IWisejComponent[] { item });

					DesignItem = item;

					return true;
				}
			}

			// deselect the item.
			DesignItem = null;
			return false;

		}

		private void OnDesignComponentSelectionChanged(object server, EventArgs e) {
			// When the selection changes while the toolbar is selected, the remembered button is
			// selected again instead.
			IWisejComponent item = DesignItem;
			if (item != null && Site != null) {
				ISelectionService s = (ISelectionService)Site.GetService(typeof(ISelectionService));
				if (s != null && s.GetComponentSelected(this)) {
					s.SetSelectedComponents(new IWisejComponent[] { item });
				}
			}
		}
		#endregion

		#region ISetDesignMetrics

		void IWisejControl.SetDesignMetrics(dynamic metrics) {
			if (metrics != null) {
				// Resizing from metrics happens only under AutoSize; item rectangles are applied
				// either way.
				if (((System.Windows.Forms.Control)this).AutoSize) {
					UpdateMetrics(metrics);
				}
				if (metrics.itemMetrics != null) {
					// Each entry carries a button id and rect. Unknown ids are skipped, and the
					// stored DesignRect is what the point hit test reads.
					foreach (dynamic item in (object[])metrics.itemMetrics) {
						var id = item.id;
						dynamic rect = item.rect;
						IWisejComponent c = FindDesignChildComponent(id);
						if (c != null) {
							c.DesignRect = new Rectangle(rect.left, rect.top, rect.width, rect.height);
						}
					}
				}
			}
		}
		#endregion

		#region Child Objects (ToolBarButton)

		private IWisejComponent FindDesignChildComponent(string id) {
			foreach (IWisejComponent btn in Buttons) {
				// Linear search by Id; the first match wins and null means not found.
				if (btn.Id == id) {
					return btn;
				}
			}
			return null;
		}

		private IWisejComponent FindDesignChildComponent(Point location) {
			IWisejComponent item = null;
			foreach (IWisejComponent btn in Buttons) {
				// Buttons are tested in collection order, so where rectangles overlap the earlier
				// button wins.
				if (btn.DesignRect.Contains(location)) {
					item = btn;
					break;
				}
			}
			return item;
		}
		#endregion


		/// <summary>
		///    Represents the collection of buttons assigned to a <see cref='Wisej.Web.ToolBar'/>.
		/// </summary>
		[ListBindable(false), Editor("Wisej.Web.Design.ToolBarButtonCollectionEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public class ToolBarButtonCollection : IList {

			private ToolBar owner;
			private SynchronizedList<ToolBarButton> buttons;

			/// <summary>
			/// The owner is mandatory because every mutation sets button parents and calls
			/// owner.Update.
			/// </summary>
			public ToolBarButtonCollection(ToolBar owner) {

				if (owner == null)
					throw new ArgumentNullException("owner");

				this.owner = owner;
				// A new collection counts as changed, so its first Render always produces output.
				this.IsNew = true;
				this.buttons = new SynchronizedList<ToolBarButton>(-1, null, this);
			}

			/// <summary>
			/// Set by every mutation and cleared by Render; OnWebRender checks it to decide whether
			/// to resend the buttons.
			/// </summary>
			internal bool IsDirty { get; set; }

			internal bool IsNew { get; set; }

			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public int Count {
				get {
					return buttons.Count;
				}
			}

			public virtual bool IsReadOnly {
				get {
					return false;
				}
			}

			public virtual ToolBarButton this[int index] {
				get {
					return buttons[index];
				}
				set {
					if (value == null)
						throw new ArgumentNullException("value");

					// Assigning the button already at that index does nothing.
					if (buttons[index] == value)
						return;

					// A button may come from this toolbar or from no toolbar, but not from another
					// toolbar.
					if (value.Parent != owner && value.Parent != null)
						throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");

					if (index < 0 || index >= buttons.Count)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					// The replaced button is detached before the new one is parented and stored.
					buttons[index].Parent = null;

					// add the new item...
					value.Parent = owner;

					// put that baby where it belongs
					buttons[index] = value;

					// invalidate everything with the new text and layout
					IsDirty = true;
					owner.Update();
				}
			}


			public virtual ToolBarButton this[string name] {
				get {
					int index = IndexOfKey(name);

					// Name lookup follows IndexOfKey; no match returns null instead of throwing.
					if (index == -1)
						return null;

					return this[index];
				}
			}

			public virtual ToolBarButton Add(string text) {
				// Convenience overload that builds the button from text and returns it so callers
				// can configure it further.
				ToolBarButton tbb = new ToolBarButton();
				tbb.Text = text;

				Add(tbb);

				return tbb;
			}


			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.Add"]/*' />
			public virtual int Add(ToolBarButton button) {

				if (button == null)
					throw new ArgumentNullException("button");

				if (button.Parent != owner && button.Parent != null)
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "button");

				buttons.Add(button);
				button.Parent = owner;

				// invalidate everything with the new text and layout
				IsDirty = true;
				owner.Update();

				// The button was appended, so its index is Count - 1.
				return Count - 1;
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.AddRange"]/*' />
			public virtual void AddRange(ToolBarButton[] buttons) {

				if (buttons == null)
					throw new ArgumentNullException("buttons");

				// Each element goes through Add. An invalid element throws after earlier ones have
				// already been added.
				for (int i = 0; i < buttons.Length; i++)
					Add(buttons[i]);
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.Contains"]/*' />
			public bool Contains(ToolBarButton button) {
				return IndexOf(button) > -1;
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.ContainsKey"]/*' />
			public virtual bool ContainsKey(string key) {
				return IndexOfKey(key) > -1;
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.IndexOf"]/*' />
			public int IndexOf(ToolBarButton button) {
				return buttons.IndexOf(button);
			}

			public virtual int IndexOfKey(string key) {
				// Returns the first button whose Name equals key, ignoring case under the
				// invariant culture, or -1.
				return buttons.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.Insert"]/*' />
			public virtual void Insert(int index, ToolBarButton button) {

				if (button == null)
					throw new ArgumentNullException("button");

				if (button.Parent != owner && button.Parent != null)
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");

				// index may equal Count, which appends.
				if (index < 0 || index > this.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				button.Parent = owner;
				buttons.Insert(index, button);

				// invalidate everything with the new text and layout
				IsDirty = true;
				owner.Update();
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.Clear"]/*' />
			public virtual void Clear() {
				Clear(dispose: false);
			}

			public virtual void Clear(bool dispose) {

				ToolBarButton[] disposableButtons = null;
				// The buttons are snapshotted before the list is emptied so they can still be
				// disposed afterwards.
				if (dispose)
					disposableButtons = buttons.ToArray();

				buttons.Clear();

				// Buttons already disposed are skipped. Clear() without dispose leaves every
				// button undisposed.
				if (dispose && disposableButtons != null && disposableButtons.Length != 0) {
					foreach (ToolBarButton button in disposableButtons) {
						if (!button.IsDisposed) {
							button.Parent = null;
							button.Dispose();
						}
					}
				}

				IsDirty = true;
				owner.Update();
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.Remove"]/*' />
			public virtual void Remove(ToolBarButton button) {

				if (button == null)
					throw new ArgumentNullException("button");

				// The button is not disposed, and it is detached even if it was not in the list.
				button.Parent = null;

				buttons.Remove(button);

				// invalidate everything with the new text and layout
				IsDirty = true;
				owner.Update();
			}


			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.RemoveAt"]/*' />
			public virtual void RemoveAt(int index) {

				// The range is checked here before indexing, so the caller sees this exception
				// rather than one from the list.
				if (index < 0 || index >= Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				Remove(this[index]);
			}

			/// <include file='doc\ToolBar.ToolBarButtonCollection.uex' path='docs/doc[@for="ToolBar.ToolBarButtonCollection.RemoveByKey"]/*' />
			public virtual void RemoveByKey(string key) {
				int index = IndexOfKey(key);

				// A missing key is ignored silently.
				if (index > -1)
					RemoveAt(index);
			}

			public IEnumerator GetEnumerator() {
				return this.buttons.GetEnumerator();
			}


			#region IList implementation

			bool IList.IsFixedSize {
				get { return false; }
			}

			object ICollection.SyncRoot {
				get { return this; }
			}

			bool ICollection.IsSynchronized {
				get { return true; }
			}


			object IList.this[int index] {
				get { return this[index]; }
				set { this[index] = (ToolBarButton)value; }
			}

			int IList.Add(object value) {
				return Add((ToolBarButton)value);
			}

			bool IList.Contains(object value) {
				return Contains((ToolBarButton)value);
			}

			int IList.IndexOf(object value) {
				return IndexOf((ToolBarButton)value);
			}

			void IList.Insert(int index, object value) {
				Insert(index, (ToolBarButton)value);
			}

			void IList.Remove(object value) {
				Remove((ToolBarButton)value);
			}


			void ICollection.CopyTo(Array array, int index) {
				((ICollection)buttons).CopyTo(array, index);
			}

			#endregion

			#region Serialization

			internal object Render() {
				// Render locks on the collection itself.
				lock (this) {
					Object children = null;
					IWisejComponent owner = this.owner;

					// if never rendered or explicitly forced
					if (!owner.DesignMode &&
						!this.IsNew && !owner.IsNew &&
						!this.IsDirty) {
						return null;
					}

					// Both flags are cleared before building, so the next render is skipped unless
					// something changes.
					IsNew = false;
					IsDirty = false;

					if (owner.DesignMode) {
						// keep it simple for serialization so we can easily
						// read it from the client and from the server.
						var designButtons = new List<object>();
						// Design mode sends each button's full rendered config, with each button
						// set to design mode first.
						foreach (IWisejComponent button in this.buttons) {
							dynamic designButton = new DynamicObject();
							button.DesignMode = true;
							button.Render(designButton);
							designButtons.Add(designButton);
						}
						children = designButtons;
					} else {
						List<string> runButtons = new List<string>();
						// At run time only the button ids are sent.
						foreach (IWisejComponent button in this.buttons) {
							runButtons.Add(button.Id);
						}
						children = runButtons;
					}
					return children;
				}
			}

			#endregion
		}

	}
}
