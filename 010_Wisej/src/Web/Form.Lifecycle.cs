/*
 * Runs a form's close, activation, first show, sizing and disposal inside a Wisej application
 * context. Close raises the closing and closed events. Modal forms and modeless dialogs are only
 * hidden, and a modal one ends its modal frame. Other forms first pass the closing and closed
 * events to their MDI children and owned forms, then dispose themselves. The Active setter moves
 * Application.ActiveWindow and the MDI parent's ActiveMdiChild and raises Activated and
 * Deactivate; Close and SetVisibleCore both call it. The formState flags (closing, closed) and the
 * state flags (modal, rendering, visible) are shared by these methods and guard against re-entry
 * and repeated work.
 */
using System;
using System.Web;
using System.Runtime;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Represents a window or dialog box that makes up an application's user interface.
    /// </summary>
    public partial class Form : ContainerControl, IWisejWindow, IHasResponsiveProfiles
    {
        // Closes the form, if it's not closing or closed already.
        internal void Close(CloseReason reason)
        {
            // FORMSTATE_CLOSING stays set for the whole try block, so a Close started from inside
            // a closing or closed handler returns here instead of recursing. A form that is
            // already closed or disposed also ignores the call.
            if (IsDisposed || formState[FORMSTATE_CLOSED] || formState[FORMSTATE_CLOSING])
                return;

            // Set before any event so handlers can read it. DoFormsClosing copies this value onto
            // each child, and it is reset to None when a user close is cancelled.
            CloseReason = reason;

            // Becomes true only after the closed events finished without throwing. The finally
            // block checks it to decide whether to dispose the form and lay out the desktop again.
            bool notifyFormClosed = false;
            // Captured before Owner is cleared further down, so the owner can still be reactivated
            // afterwards.
            Form owner = Owner;
            var closingArgs = new FormClosingEventArgs(CloseReason, false);
            // Computed once so that the branch below and the finally block make the same choice.
            // Dialogs in this branch are never disposed by Close.
            bool modalDialog = Modal || ModelessDialog;

            formState[FORMSTATE_CLOSING] = true;
            try
            {
                // Only these three reasons run validation. A failed Validate sets Cancel to true
                // before the handlers run, and the handlers may still clear it. Other reasons,
                // such as ApplicationExit, skip validation.
                if (reason == CloseReason.UserClosing ||
                    reason == CloseReason.FormOwnerClosing ||
                    reason == CloseReason.MdiFormClosing)
                {
                    closingArgs.Cancel = !Validate(true);
                }

                if (modalDialog)
                {
                    // A dialog closed while its DialogResult is still None reports Cancel to its
                    // caller.
                    if (DialogResult == DialogResult.None)
                        DialogResult = DialogResult.Cancel;

                    OnClosing(closingArgs);
                    OnFormClosing(closingArgs);

                    // user cancelled.
                    if (closingArgs.Cancel && reason == CloseReason.UserClosing)
                    {
                        // Only a UserClosing close can be vetoed; for any other reason Cancel is
                        // ignored and the close goes on. notifyFormClosed is still false here, so
                        // the finally block neither disposes nor lays out.
                        CloseReason = CloseReason.None;
                        return;
                    }

                    // Set before the closed events so a Close called from a handler returns at
                    // once. It is rolled back if a handler throws, so the form can still be closed
                    // later.
                    formState[FORMSTATE_CLOSED] = true;
                    try
                    {
                        OnClosed(EventArgs.Empty);
                        OnFormClosed(new FormClosedEventArgs(CloseReason));
                    }
                    catch
                    {
                        formState[FORMSTATE_CLOSED] = false;
                        throw;
                    }

                    // A dialog's owned forms get no closing phase and cannot veto. They receive
                    // only the closed events and are then disposed.
                    if (HasOwnedForms)
                    {
                        var forms = OwnedForms;
                        // The list is detached before the loop, so the owned forms are walked from
                        // a fixed array and this form no longer keeps them.
                        _ownedForms = null;
                        DoFormsClosed(forms, CloseReason.FormOwnerClosing);
                        DoFormsDispose(forms);
                    }

                    notifyFormClosed = true;

                    // The dialog is only hidden. The finally block skips Dispose when modalDialog
                    // is true, so the instance stays usable after the close.
                    Visible = false;
                    Owner = null;

                    // Focus returns to the owner when the owner is not already active; otherwise
                    // this form just drops its own active state.
                    if (owner != null && !owner.Active)
                    {
                        owner.Active = true;
                    }
                    else
                    {
                        Active = false;
                    }

                    // On ApplicationExit the open-window list and the modal frame are left as they
                    // are.
                    if (reason != CloseReason.ApplicationExit)
                    {
                        Application.OpenWindows?.Remove(this);

                        // return the modal dialog as close.
                        if (Modal && state[STATE_MODAL])
                        {
                            // STATE_MODAL is set at the end of the first show in SetVisibleCore.
                            // So the modal frame is ended, passing the current DialogResult, only
                            // for a modal form that has finished that sequence.
                            EndModal();
                        }
                    }

                    // Returning inside the try still runs the finally block. There
                    // notifyFormClosed is true but modalDialog is also true, so the form is laid
                    // out but not disposed.
                    return;
                }

                if (HasMdiChildren)
                {
                    // MDI children and then owned forms run their closing handlers before this
                    // form does. Each call shares closingArgs, so a child that vetoes a user close
                    // leaves Cancel true for this form's handlers.
                    DoFormsClosing(MdiChildren, CloseReason.MdiFormClosing, closingArgs);
                }

                if (HasOwnedForms)
                {
                    DoFormsClosing(OwnedForms, CloseReason.FormOwnerClosing, closingArgs);
                }

                // This form's handlers may see Cancel already set by a child or by validation, and
                // they can clear it again.
                OnClosing(closingArgs);
                OnFormClosing(closingArgs);

                // user cancelled.
                if (closingArgs.Cancel && reason == CloseReason.UserClosing)
                {
                    // A veto leaves the children with closing events but no closed events.
                    CloseReason = CloseReason.None;
                    return;
                }

                if (HasMdiChildren)
                {
                    // Closed events reach children only after this form's close was not cancelled.
                    // The children are disposed later by Dispose, through the disposal in the
                    // finally block.
                    DoFormsClosed(MdiChildren, CloseReason.MdiFormClosing);
                }

                if (HasOwnedForms)
                {
                    DoFormsClosed(OwnedForms, CloseReason.FormOwnerClosing);
                }

                notifyFormClosed = true;

                // As in the dialog branch, this is set before the closed events so re-entrant
                // calls are ignored.
                formState[FORMSTATE_CLOSED] = true;
                try
                {
                    OnClosed(EventArgs.Empty);
                    OnFormClosed(new FormClosedEventArgs(CloseReason));
                }
                catch
                {
                    // Clearing notifyFormClosed makes the finally block skip disposal when a
                    // closed handler throws.
                    notifyFormClosed = false;
                    formState[FORMSTATE_CLOSED] = false;
                    throw;
                }

                Owner = null;

                // Unlike the dialog branch, the owner is reactivated even if it is already active.
                if (owner != null)
                    owner.Active = true;

                Active = false;
            }
            finally
            {
                // Cleared on every path, including a cancel or an exception, so a later Close can
                // run again.
                formState[FORMSTATE_CLOSING] = false;

                // dispose only if notified, i.e. did not throw.
                if (notifyFormClosed)
                {
                    // dispose only if not modal.
                    if (!modalDialog && !IsDisposed)
                    {
                        ((IDisposable)this).Dispose();
                    }

                    // Runs after every completed close, for dialogs and for disposed forms alike.
                    Application.Desktop?.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Raises Closing and FormClosing on each child using one shared args object, which starts
        /// with the parent's current Cancel. The child's CloseReason and the veto test use this
        /// form's CloseReason, while the args carry closingReason. A veto stops the loop at the
        /// first child that cancels a user close. The cancel is then copied back into closingArgs,
        /// and the remaining children get no event.
        /// </summary>
        private void DoFormsClosing(Form[] forms, CloseReason closingReason, FormClosingEventArgs closingArgs)
        {
            if (forms == null || forms.Length == 0)
                return;

            var subArgs = new FormClosingEventArgs(closingReason, closingArgs.Cancel);

            for (int i = 0; i < forms.Length; i++)
            {
                Form childForm = forms[i];

                if (childForm != null)
                {
                    childForm.CloseReason = CloseReason;
                    childForm.OnClosing(subArgs);
                    childForm.OnFormClosing(subArgs);

                    // user cancelled.
                    if (subArgs.Cancel && CloseReason == CloseReason.UserClosing)
                    {
                        childForm.CloseReason = CloseReason.None;
                        closingArgs.Cancel = true;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Each child is marked both closed and closing before its events, so its own Close returns
        /// at once. Both flags stay set after success. If a handler throws, that child's flags are
        /// rolled back and the loop stops, so later children get no closed event.
        /// </summary>
        private void DoFormsClosed(Form[] forms, CloseReason closeReason)
        {
            if (forms == null || forms.Length == 0)
                return;

            var args = new FormClosedEventArgs(closeReason);
            for (int i = 0; i < forms.Length; i++)
            {
                Form childForm = forms[i];

                if (childForm != null)
                {
                    childForm.formState[FORMSTATE_CLOSED] = true;
                    childForm.formState[FORMSTATE_CLOSING] = true;
                    try
                    {
                        childForm.OnClosed(EventArgs.Empty);
                        childForm.OnFormClosed(args);
                    }
                    catch
                    {
                        childForm.formState[FORMSTATE_CLOSED] = false;
                        childForm.formState[FORMSTATE_CLOSING] = false;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Centers the form on the screen.
        /// </summary>
        protected void CenterToScreen()
        {
            // Only top-level forms are moved. With a 1280x800 browser and a 400x300 form, the
            // location becomes (440, 250). A form larger than the browser gets negative
            // coordinates.
            if (TopLevel)
            {
                Size size = Size;
                Size maxSize = Application.Browser.Size;
                Location = new Point((maxSize.Width - size.Width) / 2, (maxSize.Height - size.Height) / 2);
            }
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override Control.ControlCollection CreateControlsInstance()
            => new Form.ControlCollection(this);

        /// <summary>
        /// The fallback order is the base color first, then the theme's "/pane" color for this
        /// appearance key. Top-level forms and MDI children then fall back to the theme's "window"
        /// color, while an embedded form may still return an empty color.
        /// </summary>
        internal override Color GetThemeBackColor()
        {
            var color = base.GetThemeBackColor();

            if (color.IsEmpty)
                color = ClientThemeReader.GetBackColor(this.GetTheme(), ((IWisejControl)this).AppearanceKey + "/pane");

            if (color.IsEmpty)
            {
                if (TopLevel || IsMdiChild)
                {
                    color = ClientThemeReader.GetThemeColor(this.GetTheme(), "window");
                }
            }

            return color;
        }

        /// <summary>
        /// Returns a string representation for this Control instance.
        /// </summary>
        public override string ToString()
            => base.ToString() + ", Text: " + this.Text;

        // internals

        /// <summary>
        /// Gets or sets whether the form is active, i.e. whether it has the focus.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active
        {
            get
            {
                // A form embedded in another container is never reported as active.
                if (!TopLevel && !IsMdiChild)
                    return false;

                bool result = false;
                // The read runs inside this form's application context, so
                // Application.ActiveWindow refers to this form's session.
                Application.RunInContext(this, () =>
                {
                    if (Application.ActiveWindow is Form activeForm)
                    {
                        if (this == activeForm)
                        {
                            result = true;
                        }
                        else if (this == activeForm.ActiveMdiChild)
                        {
                            // An MDI child counts as active when it is the active child of the
                            // active window.
                            result = true;
                        }
                    }
                });
                return result;
            }
            internal set
            {
                // Disposed forms and embedded forms ignore activation changes.
                if (IsDisposed)
                    return;

                if (!TopLevel && !IsMdiChild)
                    return;

                Application.RunInContext(this, () =>
                {
                    Form mdiParent = MdiParent;
                    bool isMdiChild = IsMdiChild;

                    if (value)
                    {
                        // Activating an already active form does nothing, so the events are not
                        // raised twice.
                        if (Active)
                            return;

                        // prevent Active == true if the child is going to be cancelled from being activated.
                        if (!ValidateModalStack())
                            return;

                        // set focused control
                        if (!ValidationCancelled)
                        {
                            // the focus will not be raised if the Form has no controls or they are not focusable.
                            if (ActiveControl == null)
                                SelectNextControl(null, true, true, true, false);

                            // Focus is restored into the innermost active container.
                            // EnsureFocusable runs before FocusActiveControl.
                            var ctl = InnerMostActiveContainerControl;
                            if (ctl != null)
                            {
                                ctl.EnsureFocusable();
                                ctl.FocusActiveControl();

                                // maintain the unvalidated control through activations.
                                EnsureUnvalidatedControl(Application.FocusedControl as Control);
                            }
                        }

                        // update Application state.
                        if (TopLevel)
                        {
                            Form prevActive = Application.ActiveWindow as Form;
                            // ActiveWindow is switched before the previous window's Deactivate. If
                            // that handler reactivates the previous window, the method returns
                            // without raising Activated for this form.
                            Application.ActiveWindow = this;
                            if (prevActive != null && prevActive.TopLevel)
                            {
                                prevActive.OnDeactivate(EventArgs.Empty);
                                // don't let the deactivation override the activation of this form.
                                if (prevActive.Active)
                                    return;
                            }
                        }
                        else if (isMdiChild)
                        {
                            // For an MDI child, the application's active window is its MDI parent,
                            // not the child itself.
                            Application.ActiveWindow = MdiParent;

                            // raise leave events for the current active MDI child.
                            Form prevMdiChild = mdiParent.ActiveMdiChild;
                            if (prevMdiChild != null)
                            {
                                bool cancelled;
                                // Activation stops when the previous child fails validation
                                // without the result being a cancel. When cancelled is true,
                                // activation continues.
                                if (!prevMdiChild.ValidateInternal(true, out cancelled) && !cancelled)
                                {
                                    // this form could not lose it's ActiveControl gracefully.
                                    // cannot activate (i.e. focus) the mdi child for this window if the
                                    // other window cannot be deactivated.
                                    return;
                                }
                            }

                            // The parent's active child changes before the previous child's
                            // Deactivate runs.
                            mdiParent.ActiveMdiChild = this;

                            // don't let the deactivation override the activation of this form.
                            if (prevMdiChild != null)
                            {
                                prevMdiChild.OnDeactivate(EventArgs.Empty);
                                if (prevMdiChild.Active)
                                    return;
                            }
                        }

                        // Reached only after every early return above was passed, so Activated
                        // means the activation took effect.
                        OnActivated(EventArgs.Empty);

                        // update the MdiChild merged menu.
                        if (isMdiChild)
                        {
                            // The parent's merged menu is refreshed for the newly active child.
                            // OnMdiChildActivate is raised only while the parent is visible.
                            UpdateMergedMenu(false);

                            if (mdiParent.Visible)
                            {
                                // raise mdi parent's child activate.
                                mdiParent.OnMdiChildActivate(EventArgs.Empty);
                            }
                        }
                    }
                    else
                    {
                        // Deactivating a form that is not active does nothing.
                        if (!Active)
                            return;

                        // The parent's ActiveMdiChild is cleared only if it still points to this
                        // child. Deactivate is raised only while the parent is visible.
                        if (isMdiChild)
                        {
                            // set parents active child to null.
                            if (mdiParent.ActiveMdiChild == this)
                                mdiParent.ActiveMdiChild = null;

                            // update the MdiChild merged menu.
                            UpdateMergedMenu(false);

                            if (mdiParent.Visible)
                            {
                                // raise this form deactivate.
                                OnDeactivate(EventArgs.Empty);
                            }
                        }
                        else if (TopLevel)
                        {
                            // ActiveWindow is cleared before Deactivate, so its handlers see no
                            // active window.
                            Application.ActiveWindow = null;
                            OnDeactivate(EventArgs.Empty);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Updates the merged menu.
        /// </summary>
        private void UpdateMergedMenu(bool recreate)
        {
            // update only when attached to the parent.
            var mdiParent = MdiParent;
            // Works only for a created child attached to an MDI parent. Merging is skipped when
            // the parent disables it or shows each child's own menu.
            if (mdiParent != null && Created)
            {
                // don't bother if menu merging is disabled or we're showing child menus.
                if (mdiParent.DisableMergedMenu || mdiParent.MdiTabProperties.ShowMdiChildMenu)
                    return;

                // create/recreate merged menu only if we have a menu to show.
                var menu = _mergedMenu ?? _menu;
                // With no menu and no merged menu, nothing is rebuilt. Passing true for recreate
                // disposes an existing merged menu before it is read again.
                if (menu != null)
                {
                    if (recreate || _mergedMenu == null)
                    {
                        if (_mergedMenu != null)
                        {
                            _mergedMenu.Dispose();
                            _mergedMenu = null;
                        }

                        // make sure the merged menu is initialized, if possible.
                        _ = MergedMenu;
                    }
                }

                // Reached whether or not a menu exists, so the parent is refreshed in both cases.
                mdiParent.Update();

                // update the mdi client size, at this point we know whether we have a merged menu or not.
                mdiParent.UpdateSize();
            }
        }

        /// <summary>
        /// Returns false only in one case: both the current active window and this form are modal,
        /// both are found in the session's modal frames, and this form's index is lower. For
        /// example, with this form at index 0 and the active form at 1, activation is refused. With
        /// no session, or either index at -1, it returns true.
        /// </summary>
        private bool ValidateModalStack()
        {
            var prevActive = Application.ActiveWindow as Form;

            // if the previous active form is modal and the current form
            // is modal, make sure the modal sequence is respected.
            if (prevActive != null && prevActive.Modal && Modal)
            {
                var session = Wisej.Core.Session.Current;
                if (session != null)
                {
                    // the children frames have a lower
                    // index than the parent.
                    int index1 = session.FindModalFrameIndex(this);
                    int index2 = session.FindModalFrameIndex(prevActive);
                    if (index1 > -1 && index2 > -1 && index1 < index2)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void EndModal()
        {
            // When there is no current response manager, nothing is ended.
            var session = ResponseManager.Current;
            session?.EndModal(this, DialogResult);
        }

        /// <inheritdoc />
        protected override void OnCreateControl()
        {
            // make sure that the MdiClient is the bottom-most child.
            if (MdiClient != null)
                MdiClient.BringToFront();

            // In design mode the form skips the open-window list and the maximize sizing, and only
            // raises the binding context event.
            if (DesignMode)
            {
                base.OnCreateControl();
                OnBindingContextChanged(EventArgs.Empty);
                return;
            }

            Application.RunInContext(this, () =>
            {
                if (TopLevel || IsMdiChild)
                {
                    // Only top-level forms and MDI children are registered as open windows. Close
                    // and Dispose remove them.
                    Application.OpenWindows?.Add(this);
                }

                if (WindowState == FormWindowState.Maximized)
                {
                    // For a maximized form the size comes from the parent. Without a parent it
                    // comes from the desktop, or a Desktop among the main page's direct controls,
                    // then the main page, the browser, and finally the form's own size.
                    Size size = Parent?.Size ?? Size.Empty;

                    // try to get the current size from the Desktop (when not
                    // rendering a dialog or another form).
                    if (size.IsEmpty)
                    {
                        var browser = Application.Browser;
                        var desktop = Application.Desktop;
                        var mainPage = Application.MainPage;

                        if (desktop == null && mainPage != null)
                        {
                            desktop = (Desktop)mainPage.Controls.Find(typeof(Desktop), false).FirstOrDefault();
                        }

                        if (desktop != null)
                            size = desktop.Size;
                        else if (mainPage != null)
                            size = mainPage.Size;
                        else if (browser != null)
                            size = browser.Size;
                        else
                            size = Size;
                    }

                    // The pre-maximize bounds are saved before Bounds is replaced, so a restore
                    // can return to them.
                    _restoreBounds = Bounds;
                    Bounds = new Rectangle(Point.Empty, size);
                }

                // The base creation runs after the maximized bounds are applied.
                base.OnCreateControl();

                if (TopLevel || IsMdiChild)
                {
                    // always raise the OnBindingContextChanged for
                    // windows.
                    OnBindingContextChanged(EventArgs.Empty);
                }
                else if (HasBindingContext)
                {
                    // only if the parent or a parent has the data context
                    // this allows mixed mode design with LayoutContainers.
                    OnBindingContextChanged(EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// The reorder happens only at design time and only for docked controls.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // make sure that the MdiClient is the bottom-most child.
            if (DesignMode && MdiClient != null && e.Control.Dock != DockStyle.None)
                MdiClient.BringToFront();

            base.OnControlAdded(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Form"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">Indicates whether to releases resources.</param>
        protected override void Dispose(bool disposing)
        {
            // No need to do all this twice.
            if (IsDisposed || Disposing)
            {
                // A repeated call is passed straight to the base, so the cleanup below runs once.
                base.Dispose(disposing);
                return;
            }

            // The menus are captured before their fields are nulled, so they can still be disposed
            // after base.Dispose.
            var menu = _menu;
            var mergedMenu = _mergedMenu;

            if (disposing && !DesignMode)
            {
                Application.RunInContext(this, () =>
                {
                    // let the session control the disposal of shared tools.
                    ComponentManager.Unregister(_tools);

                    // A modal form disposed without going through Close still ends its modal
                    // frame, because its closed flag is unset.
                    if (Modal && state[STATE_MODAL] && !formState[FORMSTATE_CLOSED])
                        EndModal();

                    Application.OpenWindows?.Remove(this);

                    // close owned forms.
                    Owner = null;
                    // MDI children and owned forms are disposed with this form. The owned list is
                    // detached first, as in Close.
                    if (HasMdiChildren)
                        DoFormsDispose(MdiChildren);

                    if (HasOwnedForms)
                    {
                        var ownedForms = OwnedForms;
                        _ownedForms = null;
                        DoFormsDispose(ownedForms);
                    }

                    _menu = null;
                    _onClose = null;
                    _mergedMenu = null;
                    _acceptButton = null;
                    _cancelButton = null;

                    // The tools are cleared with true and then dropped, after being unregistered
                    // from the component manager above.
                    _tools?.Clear(true);
                    _tools = null;
                });
            }

            // The menu objects are disposed only after the base disposal and only when disposing
            // is true.
            base.Dispose(disposing);

            if (disposing)
            {
                menu?.Dispose();
                mergedMenu?.Dispose();
            }
        }

        /// <summary>
        /// Null entries in the array are skipped.
        /// </summary>
        private void DoFormsDispose(Form[] forms)
        {
            if (forms == null || forms.Length == 0)
                return;

            for (int i = 0; i < forms.Length; i++)
            {
                forms[i]?.Dispose();
            }
        }

        /// <summary>
        /// A null form is ignored. If the form's Owner is not this form, the call only sets Owner
        /// and returns without touching this list.
        /// </summary>
        public void AddOwnedForm(Form ownedForm)
        {
            if (ownedForm == null)
                return;

            // if it's not using us as the owner, 
            // set it as owner which will add the window here.
            if (ownedForm.Owner != this)
            {
                ownedForm.Owner = this;
                return;
            }

            // if already here, return.
            if (_ownedForms?.Contains(ownedForm) == true)
                return;

            // make sure the collection is initialized.
            if (_ownedForms == null)
                _ownedForms = new SynchronizedList<Form>();

            // Reached only when the form's Owner is already this form and it is not yet in the
            // list, so no duplicates are added.
            _ownedForms.Add(ownedForm);
        }

        /// <summary>
        /// A form with any owner, even a different one, just has its Owner cleared and is not
        /// removed from this list here. Only a form without an owner is removed directly.
        /// </summary>
        public void RemoveOwnedForm(Form ownedForm)
        {
            if (ownedForm != null)
            {
                if (ownedForm.Owner != null)
                {
                    ownedForm.Owner = null;
                    return;
                }

                if (_ownedForms != null)
                {
                    _ownedForms.Remove(ownedForm);
                }
            }
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void SetVisibleCore(bool value)
        {
            // Read before the base call changes the visible state.
            bool wasVisible = state[STATE_VISIBLE];

            // this will generate the client update.
            base.SetVisibleCore(value);

            if (!DesignMode)
            {
                // this sets the default bounds before OnLoad.
                if (!Created)
                    CreateControl();

                // Events are triggered but only once.
                if (value && !state[STATE_MODAL] && !state[STATE_RENDERING])
                {
                    // STATE_RENDERING blocks re-entry while Load and the activation run.
                    // STATE_MODAL, set in the finally block, makes this first-show sequence run
                    // only once.
                    state[STATE_RENDERING] = true;
                    try
                    {
                        // maximize the form *before* Load is called so
                        // the Layout event of the page is raised before Load.
                        if (WindowState == FormWindowState.Maximized)
                            PerformLayout(this, "WindowState");

                        // The first focusable control is selected before Load, so Load handlers
                        // see an ActiveControl.
                        SelectNextControl(null, true, true, true, false);
                        OnLoad(EventArgs.Empty);

                        // A Load handler may dispose the form. The finally block still sets the
                        // flags.
                        if (IsDisposed)
                            return;

                        if (TopLevel)
                        {
                            // Activating a top-level form also activates its current MDI child, if
                            // it has one.
                            Active = true;

                            // make sure to select the ActiveMdiChild.
                            Form mdiChild = ActiveMdiChild;
                            if (mdiChild != null)
                                mdiChild.Active = true;

                            // bring back the taskbar layout.
                            Application.Desktop?.PerformLayout();
                        }
                        else if (IsMdiChild)
                        {
                            Active = true;

                            if (!ValidationCancelled)
                            {
                                // The parent's ActiveMdiChild is set only when activation did not
                                // cancel validation.
                                _mdiParent.ActiveMdiChild = this;
                            }
                        }

                        // Shown is posted rather than raised here, so it runs after the current
                        // show processing.
                        Application.Post(() => OnShown(EventArgs.Empty));
                    }
                    finally
                    {
                        // These are set in finally, so the sequence is not repeated even when Load
                        // throws or disposes the form. Marking the form dirty schedules a client
                        // update.
                        state[STATE_MODAL] = true;
                        state[STATE_RENDERING] = false;
                        ((IWisejComponent)this).IsDirty = true;
                    }
                }
                else if (wasVisible != value)
                {
                    // After the first show, hiding refreshes the merged menu and showing again
                    // calls Activate.
                    if (!value)
                    {
                        UpdateMergedMenu(false);
                    }
                    else
                    {
                        Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the window's required height or width in relation to it's client size.
        /// </summary>
        protected override Size SizeFromClientSize(Size clientSize)
        {
            // An MDI child returns the client size unchanged. Otherwise the theme insets are
            // added, then the caption height when there is a border and either a control box or
            // text, then the height of a visible menu. This form's own menu is used first, else
            // the active MDI child's menu. For example, a 400x300 client with insets of 8 on each
            // axis, a 30 caption and a 24 menu gives 408x362.
            var result = clientSize;

            if (IsMdiChild)
                return result;

            var theme = this.GetTheme();
            // The theme appearance name is "maximized", or "border" followed by the border style
            // name.
            var appearance = WindowState == FormWindowState.Maximized
                                        ? "maximized"
                                        : "border" + this.FormBorderStyle.ToString();
            var insets = ClientThemeReader.GetInsets(theme, this, appearance, true);
            result.Width += insets.Horizontal;
            result.Height += insets.Vertical;

            if (this.FormBorderStyle != FormBorderStyle.None)
            {
                if (this.ControlBox || !string.IsNullOrEmpty(Text))
                {
                    int captionHeight = ClientThemeReader.GetCaptionHeight(theme, this);
                    result.Height += captionHeight;
                }
            }

            MainMenu mainMenu = this.Menu ?? ActiveMdiChild?.Menu;
            if (mainMenu?.Visible == true)
            {
                var height = GetMainMenuHeight();
                result.Height += height;
            }

            return result;
        }

        /// <inheritdoc />
        internal override void AfterControlRemoved(Control control, Control oldParent)
        {
            // Removing the accept or cancel button clears that property, so the form keeps no
            // reference to a control that is no longer its child.
            base.AfterControlRemoved(control, oldParent);

            if (control == AcceptButton)
                AcceptButton = null;

            if (control == CancelButton)
                CancelButton = null;
        }

        /// <summary>
        /// The window interface's Close and Active map onto this form's own close and activation
        /// logic.
        /// </summary>
        void IWisejWindow.Close(CloseReason reason)
            => Close(reason);

        bool IWisejWindow.Active => Active;


        // Handle ToolClick events for our tools.
        private void ProcessToolClickWebEvent(WisejEventArgs e)
        {
            // A tool click that carries no tool raises no event.
            ComponentTool tool = e.Parameters.Tool;
            if (tool != null)
                this.OnToolClick(new ToolClickEventArgs(tool));
        }
    }
}
