using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

using Wisej.Base;
using Wisej.Core;

using static System.Convert;

namespace Wisej.Web
{
	/// <include file='doc\Page.uex' path='docs/doc[@for="Page"]/*' />
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ApiCategory("Containers")]
	[DesignerCategory("Form")]
	[DefaultEvent("Load")]
	[Designer("Wisej.Design.PageDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(IRootDesigner))]
	public class Page : ContainerControl, IWisejControl, IWisejWindow, IHasResponsiveProfiles
	{

		private IButtonControl _acceptButton;
		private IButtonControl _cancelButton;

		/// <include file='doc\Page.uex' path='docs/doc[@for="Page.Page"]/*' />
		public Page()
			: base()
		{
			// These two state flags are the page's starting state and are fixed before the
			// services are injected.
			state[65536ul] = true;
			state[2ul] = false;

			// not applicable, overridden methods handle these
			TabStop = false;

			Application.Services.Inject(this);
		}

		/// <include file='doc\Page.uex' path='docs/doc[@for="Page.Page1"]/*' />
		public Page(Control[] controls)
			: this()
		{
			if (controls != null && controls.Length > 0)
				Controls.AddRange(controls);
		}

		/// <summary>
		/// Occurs when [has margin changed].
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler MarginChanged { add { base.MarginChanged += value; } remove { base.MarginChanged -= value; } }

		/// <summary>
		/// Occurs when [tab index changed].
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabIndexChanged { add { base.TabIndexChanged += value; } remove { base.TabIndexChanged -= value; } }

		/// <summary>
		/// Occurs when [tab stop changed].
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged { add { base.TabStopChanged += value; } remove { base.TabStopChanged -= value; } }

		/// <summary>
		/// Occurs when the page is loaded.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.PageOnLoadDescr))]
		public event EventHandler Load
		{
			add { AddHandler("Load", value); }
			remove { RemoveHandler("Load", value); }
		}

		/// <summary>
		/// Occurs every time the page has been activated.
		/// </summary>
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.PageOnActivateDescr))]
		public event EventHandler Activated
		{
			add { AddHandler("Activated", value); }
			remove { RemoveHandler("Activated", value); }
		}

		/// <summary>
		/// Occurs every time the page has been deactivated.
		/// </summary>
		[SRCategory(nameof(SR.CatFocus))]
		[SRDescription(nameof(SR.PageOnDeactivateDescr))]
		public event EventHandler Deactivate
		{
			add { AddHandler("Deactivate", value); }
			remove { RemoveHandler("Deactivate", value); }
		}

		/// <summary>
		/// Raises the <see cref="Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnLoad(EventArgs e)
		{
			((EventHandler)Events["Load"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnActivated(EventArgs e)
		{
			((EventHandler)Events["Activated"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Deactivate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDeactivate(EventArgs e)
		{
			((EventHandler)Events["Deactivate"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the page itself is focused, and only when focus is outside it. A click on empty
			// page space would otherwise leave focus elsewhere, while focus already on a child is
			// not stolen.
			if (!FocusInside())
				this.Focus();
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Handles the parent changing.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// The base handler runs first, so the parent change has already happened when this
			// throws. The rule it enforces is that a page is always a root and can never be a
			// child control.
			if (this.Parent != null)
				throw new InvalidOperationException(SR.GetString(nameof(SR.PageControlCannotBeParented)));
		}

		/// <summary>
		/// Gets the active page on the client.
		/// </summary>
		public static Page ActivePage => Application.MainPage;

		/// <summary>
		/// Page is not movable.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			get { return false; }
			set { /* not applicable */ }
		}

		/// <summary>
		/// Gets a value that represents the maximum size for this control is from a control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MaximumSize
		{
			get { return Size.Empty; }
			set { /* not applicable */ }
		}

		/// <summary>
		/// Gets a value that represents the minimum size for this control is from a control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MinimumSize
		{
			get { return Size.Empty; }
			set { /*Not Applicable*/ }                
		}

		/// <summary>
		/// Represents whether the page can be focused.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get {
				return true;
			}
			set { /*Not applicable*/ }
		}

		/// <summary>
		/// Represents which edges of the control are available for resizing.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges
		{
			get { return AnchorStyles.None; }
			set { /*Not applicable*/ }
		}

		/// <summary>
		/// Sets and gets the Location.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ResponsiveProperty(false)]
		public override System.Drawing.Point Location
		{
			get
			{
				return System.Drawing.Point.Empty;
			}
			set
			{
				/* not applicable */
			}
		}

		/// <summary>Hide new Dock style property.</summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ResponsiveProperty(false)]
		public override DockStyle Dock
		{
			get
			{
				return DockStyle.Fill;
			}
			set
			{ /*Not applicable*/ }
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		/// <value>
		/// An ordered pair of type <see cref="T:System.Drawing.Size"/> representing the width and height of a rectangle.
		/// </value>
		/// <returns>
		/// The size of a rectangular area into which a control can be fitted.
		/// </returns>
		[Browsable(false)]
		[ResponsiveProperty(false)]
		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the control.
		/// </summary>
		/// <returns>
		/// The height of the control.
		/// </returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the control in pixels.
		/// </summary>
		/// <returns>The width in pixels of the control.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control has validation turned on.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override AutoValidate AutoValidate
		{
			get { return base.AutoValidate; }
			set { base.AutoValidate = value; }
		}

		/// <summary>
		/// Gets or sets whether the container will be scrolled when a child control is in focus.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoScroll
		{
			get
			{
				// The page always scrolls in the designer, so the whole design surface can be
				// reached whatever the AutoScroll setting is.
				return DesignMode || base.AutoScroll;
			}
			set
			{
				base.AutoScroll = value;
			}
		}

		/// <summary>
		/// Gets or sets the title of the page.
		/// </summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					// The browser title follows only the main page. A page that is not active
					// keeps its text without touching Application.Title.
					if (this == Application.MainPage)
						Application.Title = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the control that is activated when the user presses the ENTER key.
		/// </summary>
		[SRDescription(nameof(SR.PageAcceptButtonDescr))]
		[DefaultValue(null)]
		public IButtonControl AcceptButton
		{
			get
			{
				return _acceptButton;
			}
			set
			{
				if (_acceptButton != value)
				{
					_acceptButton = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the control that is activated when the user presses the ESC key.
		/// </summary>
		[SRDescription(nameof(SR.PageCancelButtonDescr))]
		[DefaultValue(null)]
		public IButtonControl CancelButton
		{
			get
			{
				return _cancelButton;
			}
			set
			{
				if (_cancelButton != value)
				{
					_cancelButton = value;
					Update();

					// The Cancel result is assigned only when the button has no result of its own.
					// A DialogResult set explicitly is kept. Clearing the property later does not
					// reset the result.
					if (value != null)
					{
						// automatically associate it to the Cancel dialog result.
						if (value.DialogResult == DialogResult.None)
							value.DialogResult = DialogResult.Cancel;
					}
				}
			}
		}

		/// <summary>
		/// Retrieves the rectangular area that represents the client area of the control.
		/// </summary>
		protected internal override Rectangle ClientArea
		{
			get
			{

				Rectangle r = base.ClientArea;

				// recalculate the client rectangle subtracting the theme insets.
				Padding insets = ClientThemeReader.GetInsets(this.GetTheme(), this, "default", true);
				r.Y += insets.Top;
				r.X += insets.Left;
				r.Width -= insets.Horizontal;
				r.Height -= insets.Vertical;

				return r;
			}
		}

		/// <summary>
		/// Returns true if this page is shown.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get
			{
				return (this == Application.MainPage);
			}
			internal set
			{
				// A disposed page must not be shown or raise Activated or Deactivate. Setting the
				// value is silently ignored.
				if (this.IsDisposed)
					return;

				// Visibility is set before the events are raised. On activation this lets
				// SetVisibleCore make this page the main page before Activated handlers run.
				this.Visible = value;
				if (value)
				{
					((IWisejWindow)this).Activate();
					OnActivated(EventArgs.Empty);
				}
				else
				{
					OnDeactivate(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// True if the focused control is inside this page.
		/// </summary>
		/// <returns></returns>
		private bool FocusInside()
		{
			IWisejControl focus = Application.FocusedControl;
			return focus == this || this.Contains((Control)focus);
		}

		/// <include file='doc\Page.uex' path='docs/doc[@for="Page.ValidateChildren"]/*' />
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren()
		{
			return base.ValidateChildren();
		}

		/// <include file='doc\Page.uex' path='docs/doc[@for="Page.ValidateChildren1"]/*' />
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren(ValidationConstraints flags)
		{
			return base.ValidateChildren(flags);
		}

		/// <summary>
		/// Forces the page visible or invisible.
		/// </summary>
		/// <param name="value"></param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);

			if (DesignMode)
				return;

			if (!Created) CreateControl();

			// Load runs only once per page: the first time it becomes visible, and only if Load
			// has not already fired and is not already running. The guard flag is set before the
			// work, so a handler that shows the page again cannot re-enter and raise Load a second
			// time.
			if (value && !state[8ul] && !state[256ul])
			{

				state[256ul] = true;

				try
				{
					PerformLayout();

					// always select a tabbable control.
					this.SelectNextControl(null, true, true, true, false);

					OnLoad(EventArgs.Empty);
					// A Load handler may dispose the page. Returning here skips the MainPage
					// assignment below, so a disposed page is never made the main page.
					if (IsDisposed) return;
				}
				finally
				{
					// The flags are updated in the finally block, so Load counts as done even when
					// a handler throws or disposes the page. Either way a later show never retries
					// the load sequence.
					state[8ul] = true;
					state[256ul] = false;
					((IWisejComponent)this).IsDirty = true;
				}
			}

			// Assigning MainPage on every show, not just the first, is what makes ActivePage and
			// the Active getter follow the page that was shown last.
			if (value == true) Application.MainPage = this;
		}

		/// <summary>
		/// Called to initialize the control.
		/// </summary>
		protected override void OnCreateControl()
		{
			if (DesignMode)
			{
				base.OnCreateControl();
				OnBindingContextChanged(EventArgs.Empty);
			}
			else
			{
				// The work runs in the page's application context, so OpenWindows and Browser
				// resolve to this page's session.
				Application.RunInContext(this, () =>
				{
					// track all open windows.
					Application.OpenWindows?.Add(this);

					// set the size to the browser size.
					this.Size = Application.Browser.Size;

					base.OnCreateControl();
					OnBindingContextChanged(EventArgs.Empty);
				});
			}
		}

		/// <summary>
		/// Cleans up the page.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !DesignMode)
			{
				// These steps undo what OnCreateControl and SetVisibleCore did. Without them a
				// disposed page would stay in OpenWindows, and MainPage would keep pointing at it.
				Application.OpenWindows?.Remove(this);

				if (Application.MainPage == this)
					Application.MainPage = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Accept/Cancel buttons must be detached if a control is removed.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="oldParent"></param>
		internal override void AfterControlRemoved(Control control, Control oldParent)
		{
			base.AfterControlRemoved(control, oldParent);
			// Clearing these through the property setters also pushes the change to the client
			// with Update. This keeps Enter and Esc from targeting a control that is no longer on
			// the page.
			if (control == AcceptButton)
				AcceptButton = null;

			if (control == CancelButton)
				CancelButton = null;
		}

		#region IWisejWindow

		void IWisejWindow.Show() => Show();
		/// <summary>
		/// Closing a page disposes it outright. The close reason is ignored.
		/// </summary>
		void IWisejWindow.Close(CloseReason reason) => Dispose();

		void IWisejWindow.Activate()
		{
			if (this.IsDisposed)
				return;

			// never call Select() here because we need to focus it for sure.
			if (this.ActiveControl == null)
				this.SelectNextControl(null, true, true, true, false);

			ContainerControl container = InnerMostActiveContainerControl;
			if (container != null)
			{
				container.EnsureFocusable();
				container.FocusActiveControl();
			}
		}
		bool IWisejWindow.Active => this.Active;

		#endregion

		#region IWisejControl

		/// <summary>
		/// When no appearance key is set, the page falls back to the "page" appearance.
		/// </summary>
		string IWisejControl.AppearanceKey => AppearanceKey ?? "page";

		private void ProcessResizeWebEvent(WisejEventArgs e)
		{
			dynamic size = e.Parameters.Size;
			// Resize events that carry no size are ignored. The values are converted to int before
			// being applied, and the new Size is never sent back through OnWebUpdate.
			if (size != null)
				this.Size = new Size((int)ToInt32(size.width), (int)ToInt32(size.height));
		}

		/// <summary>
		/// Overridden to stop the update of width and height of the window.
		/// </summary>
		/// <param name="state"></param>
		protected override void OnWebUpdate(dynamic state)
		{
			// the browser window size is directly tied to the control's size.
			state.Delete("x");
			state.Delete("y");
			state.Delete("width");
			state.Delete("height");

			base.OnWebUpdate((object)state);
		}

		/// <summary>
		/// Intercepts the client side resize events.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			if (e.Type == "resize")
				ProcessResizeWebEvent(e);
			else
				base.OnWebEvent(e);
		}

		/// <summary>
		/// Renders the client configuration of the page.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var window = (IWisejWindow)this;

			config.className = "wisej.web.ScrollablePage";

			// no size or location on the client side for Page.
			config.Delete("x");
			config.Delete("y");

			config.acceptButton = AcceptButton;
			config.cancelButton = CancelButton;

			// Page is always top level.
			if (!window.DesignMode)
			{
				config.topLevel = true;
				config.active = window.Active;

				// the size is determined by the browser.
				config.Delete("width");
				config.Delete("height");

				// In the browser the page's size comes from resize events only, which is why width
				// and height are left out of the render config.
				config.wiredEvents.Add("resize(Size)");
			}
		}

		#endregion

		#region IHasResponsiveProfiles

		bool IHasResponsiveProfiles.IsResponsiveContainer => true;

		#endregion
	}
}
