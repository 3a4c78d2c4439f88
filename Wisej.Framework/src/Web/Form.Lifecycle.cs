using Wisej.Base;
using Wisej.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a window or dialog box that makes up an application's user interface.
	/// </summary>
	/// <remarks>
	/// A <b>Form</b> is a window or dialog box that makes up an application's user 
	/// interface. Normally, forms are used to display user interface elements such as
	/// controls and menus.
	/// <br/><br/>The <b>Form</b> class enables you to designate form looks and 
	/// behaviors, and set the form's caption.
	/// </remarks>
	/// <exclude/>
	public partial class Form : ContainerControl, IWisejWindow
	{
		#region Properties

		/// <summary>
		/// Gets or sets whether the form is the active window or the active MDI child of the active window.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get
			{
				// Only top-level forms and MDI children can be active; a form embedded as a child
				// control always reports false.
				if (!TopLevel && !IsMdiChild)
					return false;

				var active = false;
				// The active window is read within this form's application context, so the result
				// reflects the session that owns the form.
				ApplicationBase.RunInContext(this, () =>
				{
					var activeWindow = ApplicationBase.ActiveWindow as Form;
					if (activeWindow != null)
					{
						if (this == activeWindow || this == activeWindow.ActiveMdiChild)
							active = true;
					}
				});

				return active;
			}
			internal set
			{
				if (!TopLevel && !IsMdiChild)
					return;

				ApplicationBase.RunInContext(this, () =>
				{
					if (value)
					{
						// Activating an already active form is a no-op, so Activated is never
						// raised twice in a row.
						if (Active)
							return;

						// focus the active control.
						if (!ValidationCancelled)
						{
							if (ActiveControl == null)
								SelectNextControl(null, true, true, true, false);

							InnerMostActiveContainerControl.FocusActiveControl();
						}

						if (TopLevel)
						{
							var previous = ApplicationBase.ActiveWindow as Form;
							ApplicationBase.ActiveWindow = this;

							// Only a top-level previous window is deactivated here; an MDI child
							// that was the active window is left to its own parent.
							if (previous != null && previous.TopLevel)
							{
								previous.OnDeactivate(EventArgs.Empty);

								// the previous window may have reactivated itself.
								if (previous.Active)
									return;
							}
						}
						else if (IsMdiChild)
						{
							var previous = MdiParent.ActiveMdiChild;
							MdiParent.ActiveMdiChild = this;

							if (previous != null)
							{
								previous.OnDeactivate(EventArgs.Empty);

								// the previous child may have reactivated itself.
								if (previous.Active)
									return;
							}
						}

						OnActivated(EventArgs.Empty);

						if (IsMdiChild)
						{
							UpdateMergedMenu(false);

							if (MdiParent.Visible)
								MdiParent.OnMdiChildActivate(EventArgs.Empty);
						}
					}
					else
					{
						if (!Active)
							return;

						if (IsMdiChild)
						{
							UpdateMergedMenu(false);

							if (MdiParent.Visible)
								OnDeactivate(EventArgs.Empty);
						}
						else if (TopLevel)
						{
							ApplicationBase.ActiveWindow = null;
							OnDeactivate(EventArgs.Empty);
						}
					}
				});
			}
		}

		#endregion

		#region Methods

        /// <summary>
        /// Updates the merged menu.
        /// </summary>
        /// <param name="recreate"></param>
        private void UpdateMergedMenu(bool recreate)
        {
            // Menus are merged only for created MDI children, and never when the parent has
            // merging disabled.
            if (IsMdiChild == false || Created == false)
                return;

            if (MdiParent.DisableMergedMenu)
                return;

            // When no merged menu exists yet, the form's own menu decides whether anything needs
            // merging.
            var menu = _mergedMenu ?? _menu;
            if (menu != null)
            {
                // do we need to refresh the current merged menu?
                if (recreate || _mergedMenu == null)
                {
                    if (_mergedMenu != null)
                    {
                        // The previous merged menu is disposed before the MergedMenu property
                        // builds a new one.
                        _mergedMenu.Dispose();
                        _mergedMenu = null;
                    }

                    // update the merged menu.
                    menu = MergedMenu;
                }

                // if we have a menu at all, then update the parent menu (after it's been created).
                if (menu != null || MdiParent.Menu != null)
                {
                    // update the main menu.
                    MdiParent.Update();
                }
            }
            else if (MdiParent.Menu != null)
            {
                // update the main menu.
                MdiParent.Update();
            }
        }

        /// <summary>
        /// Completes processing on the main form window for a modal dialog box. 
        /// </summary>
        private void EndModal()
        {
            var page = ResponseManager.Current;
            page?.EndModal(this, DialogResult);
        }

        /// <summary>
		/// Raises the <see cref="Control.CreateControl"/> event.
		/// </summary>
		protected override void OnCreateControl()
        {
            // rearrange the children if necessary.
            MdiClient?.BringToFront();

            if (!this.DesignMode)
            {
                ApplicationBase.RunInContext(this, () =>
                {
                    // add to the open windows.
                    ApplicationBase.OpenWindows.Add(this);

                    // adjust the bounds if the form has a custom responsive profile.
                    ApplicationBase.ResponsiveProfileChanged += Application_ResponsiveProfileChanged;

                    // set the modal mask flag to true if we're opening this window while
                    // a modal one is active.
                    var activeWindow = ActiveForm;
                    // A plain window opened over a modal or modeless dialog gets a modal mask so
                    // the dialog underneath stays blocked; dialogs and MDI children manage their
                    // own modality.
                    if (activeWindow != null &&
                        activeWindow != this &&
                        this.Modal == false &&
                        this.ModelessDialog == false &&
                        this.IsMdiChild == false)
                    {
                        if (activeWindow.Modal == true ||
                            activeWindow.ModelessDialog == true)
                        {
                            this.ShowModalMask = true;
                        }
                    }

                    // set the form bounds before it becomes visible.
                    if (WindowState == FormWindowState.Maximized)
                    {
                        // A maximized MDI child fills its parent; a top-level form falls back to
                        // the desktop, then the main page, then the browser size.
                        var desktopSize = IsMdiChild ? MdiParent.Size : Size.Empty;

                        if (desktopSize.IsEmpty)
                        {
                            if (Application.Desktop != null)
                                desktopSize = Application.Desktop.Size;
                            else if (Application.MainPage != null)
                                desktopSize = Application.MainPage.Size;
                            else
                                desktopSize = ApplicationBase.Browser.Size;
                        }

                        // The current bounds are kept so the form can be restored from the
                        // maximized state.
                        _restoreBounds = Bounds;
                        Bounds = new Rectangle(Point.Empty, desktopSize);
                    }
                });
            }

            base.OnCreateControl();
        }

        /// <summary>
        /// Forwards to the OnResponsiveProfileChanged event
        /// </summary>
        private void Application_ResponsiveProfileChanged(object sender, ResponsiveProfileChangedEventArgs e)
        {
            this.OnResponsiveProfileChanged(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // A repeated or reentrant Dispose goes straight to the base class, so the cleanup
            // below runs at most once.
            if (IsDisposed || Disposing)
            {
                base.Dispose(disposing);
                return;
            }

            if (disposing && !this.DesignMode)
            {
                ApplicationBase.RunInContext(this, () =>
                {
                    // remove from the open windows.
                    ApplicationBase.OpenWindows.Remove(this);

                    // close the form first.
                    Close(CloseReason.None);

                    // unhook from the application event.
                    ApplicationBase.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;

                    this.Owner = null;

                    // clear all references to forms.
                    if (MdiChildren is Form[] mdiChildren)
                    {
                        for (var i = 0; i < mdiChildren.Length; i++)
                            mdiChildren[i]?.Dispose();
                    }

                    if (_ownedForms != null &&
                        _ownedForms.Count > 0)
                    {
                        // The list is copied and the field cleared before disposing, so owned
                        // forms that call back into RemoveOwnedForm while disposing don't change
                        // the collection being walked.
                        var ownedForms = _ownedForms.ToArray();
                        _ownedForms = null;

                        for (var i = 0; i < ownedForms.Length; i++)
                            ownedForms[i]?.Dispose();
                    }

                    _menu?.Dispose();
                    _mergedMenu?.Dispose();



                    _menu = null;
                    _mergedMenu = null;
                    this._onClose = null;

                    this._acceptButton = null;
                    this._cancelButton = null;

                    this._tools?.Clear(true);
                    this._tools = null;
                });
            }

            // dispose.
            base.Dispose(disposing);
        }

        /// <summary>
		/// Adds an owned form to this form.
		/// </summary>
		/// <param name="ownedForm">A form that this form will own.</param>
		public void AddOwnedForm(Form ownedForm)
        {
            if (ownedForm == null)
                return;

            // Assigning Owner is expected to call back into this method with the owner already
            // set, which then adds the form to the list; the early return avoids adding it twice.
            if (ownedForm.Owner != this)
            {
                ownedForm.Owner = this;
                return;
            }

            // Duplicates are ignored, so adding the same form repeatedly keeps a single entry.
            if (_ownedForms != null
                && _ownedForms.Contains(ownedForm))
                return;

            if (_ownedForms == null)
                _ownedForms = new SynchronizedList<Form>();

            _ownedForms.Add(ownedForm);
        }
		/// <summary>
		/// Removes an owned form from this form.
		/// </summary>
		/// <param name="ownedForm">A <see cref="T:System.Windows.Forms.Form"></see> representing a form owned by this form.</param>
		public void RemoveOwnedForm(Form ownedForm)
        {
            if (ownedForm != null)
            {
                if (ownedForm.Owner != null)
                {
                    ownedForm.Owner = null;
                    return;
                }

                _ownedForms?.Remove(ownedForm);
            }
        }


		/// <summary>
		/// Sets the control to the specified visible state.
		/// </summary>
		/// <param name="value">true to make the control visible; otherwise, false.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void SetVisibleCore(bool value)
        {
            const long stateVisible = 0x02;
            const long stateShown = 0x08;
            const long stateLoading = 0x100;

            base.SetVisibleCore(value);

            if (!this.DesignMode)
            {
                if (!Created)
                    CreateControl();

                // only show the window if it's not being destroyed.
                if (value == true && !GetState(stateShown) && !GetState(stateLoading))
                {
                    SetState(stateLoading, true);

                    // fix layout for maximized windows before showing them.
                    try
                    {
                        // A maximized window is laid out before Load so handlers see the final
                        // client size.
                        if (WindowState == FormWindowState.Maximized)
                            this.PerformLayout(this, "WindowState");

                        OnLoad(EventArgs.Empty);

                        if (TopLevel)
                        {
                            Active = true;

                            var activeChild = ActiveMdiChild;
                            if (activeChild != null)
                                activeChild.Active = true;

                            // rearrange the layout if any modal windows forced layout re-calculations
                            // for mdi forms that were not open on a previous change.
                            Application.Desktop?.PerformLayout();
                        }
                        else if (IsMdiChild)
                        {
                            // if TopLevel is set to false, UpdateMergedMenu() called from Activate() will merge
                            // the child menu even if the parent doesn't have a menu or it doesn't even exist, triggering
                            // a javascript error.
                            Active = true;
                            _mdiParent.ActiveMdiChild = this;
                        }

                        // raise OnShown asynchronously.
                        ApplicationBase.Post(() => { OnShown(EventArgs.Empty); });
                    }
                    finally
                    {
                        SetState(stateShown, true);
                        SetState(stateLoading, false);
                        ((IWisejComponent)this).IsDirty = true;
                    }
                }
                else
                {
                    // Activate or close.
                    if (GetState(stateVisible) != value)
                    {
                        // we are closing.
                        if (value == false)
                        {
                            // remove the merged menu from the client.
                            UpdateMergedMenu(false);
                        }
                        else
                        {
                            // recreate the merged menu.
                            this.Activate();
                        }
                    }

                }
            }
        }

        /// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		/// <param name="clientSize">The custom-sized area for a control.</param>
		/// <returns>An ordered pair of type <see cref="T:System.Drawing.Size"></see> representing the width and height of a rectangle.
		/// </returns>
		protected override Size SizeFromClientSize(Size clientSize)
        {
            var window = clientSize;

            // don't adjust the child forms of an MdiContainer
            if (this.IsMdiChild)
                return window;

            // calculate the client area adding up borders, caption and menubar.
            var theme = this.GetTheme();
            // The theme style key depends on the state, for example "maximized", or "border"
            // followed by the FormBorderStyle name.
            var styleName = this.WindowState == FormWindowState.Maximized ? "maximized" : "border" + this.FormBorderStyle;
            var insets = ClientThemeReader.GetInsets(theme, this, styleName, true);
            // Example: a 400x300 client area with insets of 8 horizontally and 8 vertically, a 30
            // pixel caption and a 24 pixel menu bar gives a 408x370 window.
            window.Width += insets.Horizontal;
            window.Height += insets.Vertical;

            // set the height of the Aero title captionBar
            if (this.FormBorderStyle != FormBorderStyle.None)
            {
                // The caption is counted only when there is a border and either a control box or a
                // non-empty title to show.
                if (this.ControlBox || string.IsNullOrEmpty(this.Text) == false)
                {

                    int captionHeight = ClientThemeReader.GetCaptionHeight(theme, this);
                    window.Height += captionHeight;
                }
            }

            // add the height of the menubar
            if (this._menu != null)
            {
                int hMenubar = this.GetMainMenuHeight();
                window.Height += hMenubar;
            }

            return window;
        }

		/// <summary>
		/// Called after a child control has been removed from this container.
		/// </summary>
		internal override void AfterControlRemoved(Control control, Control oldParent)
        {
            base.AfterControlRemoved(control, oldParent);

            // Clearing the accept and cancel buttons when they leave the form keeps the form from
            // referencing controls it no longer contains.
            if (control == AcceptButton)
                AcceptButton = null;

            if (control == CancelButton)
                CancelButton = null;
        }

        #endregion

        #region IWisejWindow

        /// <summary>
        /// The two CloseReason enums are converted by their integer values, so their members must
        /// stay numerically aligned.
        /// </summary>
        void IWisejWindow.Close(CloseReason reason) => this.Close(reason);

		bool IWisejWindow.Active => this.Active;

		#endregion

        #region Generated Code

        private void ProcessToolClickWebEvent(WisejEventArgs e)
        {
            ComponentTool tool = e.Parameters.Tool;
            if (tool != null)
            {
                this.OnToolClick(new ToolClickEventArgs(tool));
            }
        }

        private void ProcessMoveWebEvent(WisejEventArgs e)
        {
            dynamic location = e.Parameters.Location;
            if (location != null)
            {
                // The browser sends left and top, which are converted to integers; a non-numeric
                // value makes Convert.ToInt32 throw.
                var ptLocation = new System.Drawing.Point(Convert.ToInt32(location.left), Convert.ToInt32(location.top));
                this.Location = ptLocation;
            }
        }

        #endregion
    }
}
