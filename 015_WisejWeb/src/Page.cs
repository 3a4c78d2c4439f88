using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	///   Represents a page surface similar to 
	///   <see cref="System.Web.UI.Page"/>
	/// </summary>
	[DefaultEvent("Load"),
	 ToolboxItem(false),
	 DesignTimeVisible(false),
	 DesignerCategory("Form"),
	 Designer("Wisej.Web.Design.PageControlDesigner, Wisej.Web.Design"),
	 Designer("Wisej.Web.Design.PageDocumentDesigner, Wisej.Web.Design", typeof(IRootDesigner))]
	public class Page : ContainerControl, IWisejWindow {

		private IButtonControl _acceptButton;
		private IButtonControl _cancelButton;

		/// <summary>
		/// Initializes a new instance of the <see cref="Page"/> class.
		/// </summary>
		public Page() {
			// The page is rendered on the client and is never a tab stop itself; both the state
			// flag and the TabStop property are cleared.
			this.SetState(States.Clientside, true);
			this.SetState(States.TabStop, false);
			this.TabStop = false;
		}

		/// <summary>
		/// Occurs when the Margin property value changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler MarginChanged {
			add { base.MarginChanged += value; }
			remove { base.MarginChanged -= value; }
		}

		/// <summary>
		/// Occurs when the TabIndex property value changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabIndexChanged {
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		/// <summary>
		/// Occurs when the TabStop property value changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged {
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <summary>
		/// 	Occurs when the form is first displayed.
		/// </summary>
		[SRCategory("CatBehavior"),
		 SRDescription("PageOnLoadDescr")]
		public new event EventHandler Load {
			add { this.AddHandler("Load", value); }
			remove { this.RemoveHandler("Load", value); }
		}

		/// <summary>
		/// Occurs when the page becomes the active page.
		/// </summary>
		[SRCategory("CatFocus"),
		 SRDescription("PageOnActivateDescr")]
		public event EventHandler Activated {
			add { this.AddHandler("Activated", value); }
			remove { this.RemoveHandler("Activated", value); }
		}

		/// <summary>
		/// Occurs when the page is no longer active page.
		/// </summary>
		[SRCategory("CatFocus"),
		 SRDescription("PageOnDeactivateDescr")]
		public event EventHandler Deactivate {
			add { this.AddHandler("Deactivate", value); }
			remove { this.RemoveHandler("Deactivate", value); }
		}

		/// <summary>
		/// Raises the <see cref="E:Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLoad(EventArgs e) {
			EventHandler handler = (EventHandler)Events["Load"];
			if (handler != null) {
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnActivated(EventArgs e) {
			EventHandler handler = (EventHandler)this.Events["Activated"];
			if (handler != null) {
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:Deactivate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDeactivate(EventArgs e) {
			EventHandler handler = (EventHandler)this.Events["Deactivate"];
			if (handler != null) {
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnMouseDown(MouseEventArgs e) {
			// Clicking on empty page space moves the focus to the page only when neither the page
			// nor any child already has it, so a focused child keeps its focus.
			if (!this.FocusInside()) {
				this.Focus();
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		///   Raises the <see cref="ParentChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);

			// A page is always top level; any attempt to place it inside another control fails
			// after the base notification has already run.
			if (this.Parent != null) {
				throw new InvalidOperationException(SR.GetString("PageControlCannotBeParented"));
			}
		}

		/// <summary>
		/// Gets the current active page.
		/// </summary>
		public static Page ActivePage {
			get {
				return Application.MainPage;
			}
		}

		/// <summary>
		/// The <see cref="Page" /> cannot be moved in the container using drag and drop operations.
		/// </summary>
		[Browsable(false), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable {
			get {
				return false;
			}
			set {
			}
		}

		/// <summary>
		/// 
		///   Gets or sets the maximum size the control can be resized to.
		/// 
		/// </summary>
		/// <exception cref="T:System.Exception">
		///   The value of the <see cref="P:System.Windows.Forms.Control.MaximumSize"/> property is less than the value of the <see cref="P:System.Windows.Forms.Control.MinimumSize"/> property.
		/// </exception>
		/// <returns>
		/// The maximum size the control can be resized to. The default is <see cref="P:System.Drawing.Size.Empty"/>, which represents no maximum size.
		/// </returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MaximumSize {
			get {
				return Size.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// 
		///   Gets or sets the minimum size the control can have.
		/// 
		/// </summary>
		/// <exception cref="T:System.Exception">
		///   The value of the <see cref="P:System.Windows.Forms.Control.MinimumSize"/> property is greater than the value of the <see cref="P:System.Windows.Forms.Control.MaximumSize"/> property.
		/// </exception>
		/// <returns>
		/// The minimum size of the control. The default is the default MinimumSize value of the base <see cref="T:Wisej.Web.Control"></see> class.
		/// </returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MinimumSize {
			get {
				return Size.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// The <see cref="Page" /> is always focusable.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable {
			get {
				return true;
			}
			set {
			}
		}

		/// <summary>
		/// 
		///   Gets or sets a value indicating which edges are resizable.
		/// 
		/// </summary>
		/// <value>
		/// One of the <see cref="T:System.Windows.Forms.AnchorStyles" /> values.
		/// </value>
		/// <returns>
		/// The edges that are resizable.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges {
			get {
				return AnchorStyles.None;
			}
			set {
			}
		}

		/// <summary>
		/// Pages cannot be moved or resized.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Point Location {
			get {
				return Point.Empty;
			}
			set {
			}
		}

		/// <summary>
		/// Pages cannot be docked.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DockStyle Dock {
			get {
				// The getter always reports Fill so layout treats the page as filling the browser
				// window; the setter only stores the value in design mode, so the designer can
				// still dock it.
				return DockStyle.Fill;
			}
			set {
				if (this.DesignMode) {
					base.Dock = value;
				}
			}
		}

		/// <summary>
		/// 
		///   Pages cannot be resized.
		/// 
		/// </summary>
		[Browsable(false)]
		public new Size Size {
			get {
				return base.Size;
			}
			set {
				base.Size = value;
			}
		}

		/// <summary>
		/// 
		///   See 
		///   <see cref="Control.AutoValidate"/>
		/// </summary>
		[Browsable(true), 
		 EditorBrowsable(EditorBrowsableState.Always)]
		public override AutoValidate AutoValidate {
			get {
				return base.AutoValidate;
			}
			set {
				base.AutoValidate = value;
			}
		}

		/// <summary>
		/// 
		///   See
		///   <see cref="ContainerControl.AutoScroll"/>
		/// 
		/// </summary>
		[Browsable(true), 
		 DefaultValue(false), 
		 EditorBrowsable(EditorBrowsableState.Always), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoScroll {
			get {
				// Design mode forces scrolling on so the whole design surface can be reached even
				// when AutoScroll is false.
				return this.DesignMode || base.AutoScroll;
			}
			set {
				base.AutoScroll = value;
			}
		}

		/// <summary>
		///	Gets or sets the text associated with the page.
		/// </summary>
		public override string Text {
			get {
				return base.Text;
			}
			set {
				// Setting the same text again does nothing. Only the main page pushes its text to
				// the application title, so a page that is not active keeps its text without
				// changing the title.
				if (base.Text != value) {
					base.Text = value;

					if (this == Application.MainPage) {
						Application.Title = value;
					}
				}
			}
		}

		/// <summary>
		///   Gets or sets the <see cref="IButtonControl">button control</see>
		///   on the page that is clicked when the user presses the ENTER key.
		/// </summary>
		[DefaultValue(null),
		 SRDescription("PageAcceptButtonDescr")]
		public IButtonControl AcceptButton {
			get {
				return _acceptButton;
			}
			set {
				// Assigning the same button again skips the update to the client.
				if (_acceptButton != value) {
					_acceptButton = value;
					this.Update();
				}
			}
		}

		/// <summary>
		///   Gets or sets the <see cref="IButtonControl">button control</see> on 
		///   the page that is clicked when the user presses the ESC key.
		/// </summary>
		[DefaultValue(null),
		 SRDescription("PageCancelButtonDescr")]
		public IButtonControl CancelButton {
			get {
				return _cancelButton;
			}
			set {
				if (_cancelButton != value) {
					_cancelButton = value;

					this.Update();

					// A cancel button with no dialog result is given Cancel, so pressing ESC
					// produces a cancel result; a result that is already set is kept.
					if (value != null && value.DialogResult == DialogResult.None) {
						value.DialogResult = DialogResult.Cancel;
					}
				}
			}
		}

		/// <summary>
		/// Returns the rectangle that represents the display area of the control.
		/// </summary>
		internal override Rectangle ClientArea {
			get {
				// Example: a 1000x800 client area with theme insets of 10 on every side gives
				// X=10, Y=10 and a size of 980x780.
				var r = base.ClientArea;

				// remove the page padding from the client area.
				var padding = ClientThemeReader.GetInsets(this.GetTheme(), this, "default", true);
				r.Y += padding.Top;
				r.X += padding.Left;
				r.Width -= padding.Horizontal;
				r.Height -= padding.Vertical;

				return r;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Page"/> is the 
		/// <see cref="Application.MainPage">main page (window)</see>.
		/// </summary>
		[Browsable(false), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active {
			get {
				return this == Application.MainPage;
			}
			// The setter raises the events directly but does not assign Application.MainPage, so
			// the getter follows MainPage and not the last value set here.
			internal set {
				// always show the page.
				this.Visible = value;

				// implicit.
				if (value) {
					((IWisejWindow)this).Activate();
					// Activated is raised only after focus has been restored inside the page.
					this.OnActivated(EventArgs.Empty);
				}
				else {
					this.OnDeactivate(EventArgs.Empty);
				}
			}
		}

		private bool FocusInside() {
			var focused = ApplicationBase.FocusedControl;
			// FocusedControl may be a non-control window, so its type is checked before the cast.
			if (focused == this || (focused is Control && this.Contains((Control)focused))) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Validates the controls on the page.
		/// </summary>
		[Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren() {
			return base.ValidateChildren();
		}

		/// <summary>
		/// Validates controls on the page that match the specified constraints.
		/// </summary>
		[Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren(ValidationConstraints flags) {
			return base.ValidateChildren(flags);
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.VisibleChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void SetVisibleCore(bool value) {
			base.SetVisibleCore(value);

			if (!DesignMode) {
				// Creating the control here runs OnCreateControl, which registers the page in
				// OpenWindows and sizes it to the browser before the Load handlers run.
				if (!this.Created) {
					this.CreateControl();
				}

				// raise the Load event when the page is first made visible.
				if (value && !GetState(States.Loaded) && !GetState(States.Loading)) {
					this.SetState(States.Loading, true);
					try {
						PerformLayout();

						// loads the page controls.
						this.OnLoad(EventArgs.Empty);

						// make sure the page has a default active control.
						if (ActiveControl == null) {
							// Load handlers may add the controls, so the default active control
							// can only be picked after OnLoad has run.
							SelectNextControl(null, true, true, true, false);
						}
					}
					finally {
						// These run in finally so that a throwing Load handler still leaves the
						// page marked as loaded, and later shows do not raise Load again.
						this.SetState(States.Loaded, true);
						this.SetState(States.Loading, false);
						((IWisejComponent)this).IsDirty = true; // mark this control as dirty to render on the next round.
					}
				}

				// set the new active page before raising any event.
				if (value) {
					// NOTE: do not change this call to Active = true;
					// Otherwise the Page will also get made visible,
					// which is the wrong thing to do.
					Application.MainPage = this;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.CreateControl"/> event.
		/// </summary>
		protected override void OnCreateControl() {
			if (!this.DesignMode) {
				// RunInContext binds the registration to this page's application session, so
				// OpenWindows and the browser size are those of this session.
				ApplicationBase.RunInContext(this, () => {
					// add the page to the open windows.
					ApplicationBase.OpenWindows.Add(this);

					// register for responsive profile events.
					ApplicationBase.ResponsiveProfileChanged += Application_ResponsiveProfileChanged;

					// default to the size of the browser window.
					this.Size = ApplicationBase.Browser.Size;
				});
			}

			base.OnCreateControl();
		}

		/// <summary>
		///   Notification that <see cref="Application"/>'s responsive state changed.
		/// </summary>
		private void Application_ResponsiveProfileChanged(object sender, Core.ResponsiveProfileChangedEventArgs e) {
			this.OnResponsiveProfileChanged(e);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the 
		/// <see cref="T:Wisej.Web.Control" /> and its child controls and 
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; 
		/// false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// This reverses what OnCreateControl registered. Without the unsubscribe, the static
			// event would keep a disposed page reachable and still send it profile changes.
			if (disposing && !DesignMode) {
				// remove the page from the open windows.
				ApplicationBase.OpenWindows.Remove(this);

				// unregister from responsive profile events
				ApplicationBase.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;

				// remove it from Application.MainPage
				if (Application.MainPage == this) {
					// Clearing MainPage keeps ActivePage from returning a disposed page.
					Application.MainPage = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// See
		/// <see cref="Control.AfterControlRemoved"/>
		/// </summary>
		internal override void AfterControlRemoved(Control control, Control oldParent) {
			base.AfterControlRemoved(control, oldParent);

			// clear the default buttons if the button is being deleted.
			if (control == this.AcceptButton) {
				this.AcceptButton = null;
			}
			if (control == this.CancelButton) {
				this.CancelButton = null;
			}
		}

		#region IWisejWindow

		/// <summary>
		/// Implements <see cref="IWisejWindow.Show()"/>.
		/// </summary>
		void IWisejWindow.Show() {
			this.Show();
		}

		/// <summary>
		/// Implements <see cref="IWisejWindow.Close(CloseReason)"/>.
		/// </summary>
		void IWisejWindow.Close(CloseReason reason) {
			// Closing a page disposes it whatever the reason is, and that removes it from
			// OpenWindows and from MainPage.
			this.Dispose();
		}

		/// <summary>
		///   Implements <see cref="IWisejWindow.Activate()"/>.
		/// </summary>
		void IWisejWindow.Activate() {
			// make sure the page has a default active control.
			if (this.ActiveControl == null) {
				// Same default selection as after Load, for a page that is activated before any
				// control has been chosen.
				this.SelectNextControl(null, true, true, true, false);
			}

			// give the focus back to the active control in the page.
			this.InnerMostActiveControl?.FocusActiveControl();
		}

		/// <summary>
		///   Implements <see cref="IWisejWindow.Active"/>.
		/// </summary>
		bool IWisejWindow.Active {
			get { return this.Active; }
		}

		/// <summary>
		///   Implements <see cref="IWisejControl.AppearanceKey"/>.
		/// </summary>
		string IWisejControl.AppearanceKey {
			// Pages without their own appearance key use the "page" theme appearance.
			get { return this.AppearanceKey ?? "page"; }
		}


		#endregion

		#region Wisej Methods

		/// <summary>
		/// Handles the resize event from the client.
		/// </summary>
		/// <param name="e">The event data.</param>
		private void ProcessResizeWebEvent(WisejEventArgs e) {
			dynamic parameters = e.Parameters;
			dynamic size = parameters.Size;
			if (size != null) {
				// The client sends the size with lowercase width and height; a resize event
				// without a size leaves the page unchanged.
				this.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
			}
		}

		/// <summary>
		/// Removes the position and size from the update state.
		/// </summary>
		/// <param name="state">The state object sent to the client.</param>
		protected override void OnWebUpdate(object state) {
			base.OnWebUpdate(state);

			dynamic update = state;
			// Position and size are stripped from every update, because the client places and
			// sizes the page itself to fit the window.
			update.Delete("x");
			update.Delete("y");
			update.Delete("width");
			update.Delete("height");
		}

		/// <summary>
		/// Processes the events from the client.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				case "resize":
					this.ProcessResizeWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the client component.
		/// </summary>
		/// <param name="config">The configuration object sent to the client.</param>
		protected override void OnWebRender(object config) {
			base.OnWebRender(config);

			IWisejWindow me = this;
			dynamic options = config;

			options.className = "wisej.web.ScrollablePage";

			// the page is never positioned.
			options.Delete("x");
			options.Delete("y");

			options.acceptButton = this.AcceptButton;
			options.cancelButton = this.CancelButton;

			// At design time the size and position are kept, so the designer surface shows the
			// page at its designed size.
			if (!((IWisejComponent)me).DesignMode) {
				options.topLevel = true;
				options.active = me.Active;
				// The client returns its window size through this event, which
				// ProcessResizeWebEvent handles.
				options.wiredEvents.Add("resize(Size)");

				// the size follows the browser window.
				options.Delete("width");
				options.Delete("height");
			}
		}
		#endregion
	}
}
