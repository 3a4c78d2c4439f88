using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Wisej.Core;

namespace Wisej.Web {
	[ApiCategory("Containers/Form")]
	[DesignTimeVisible(false)]
	public class MdiClient : Control, IWisejControl
	{
		#region MdiView class

		/// <summary>
		/// A TabControl appearance for MDI containers.
		/// </summary>
		internal class TabMdiView : TabControl, IWisejControl
		{
			string IWisejControl.AppearanceKey
			{
				get { return this.AppearanceKey ?? "tabmdiview"; }
			}

			/// <summary>
			/// Gets or sets a value indicating whether the first child is activated automatically.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
			public new bool AutoActivateFirstChild
			{
				get => base.AutoActivateFirstChild;
				set => base.AutoActivateFirstChild = value;
			}

			/// <summary>
			/// Gets or sets the selected MDI child page.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
			public new MdiChildPage SelectedTab
			{
				get => base.SelectedTab as MdiChildPage;
				set => base.SelectedTab = value;
			}

            /// <summary>
            /// Gets or sets a value indicating whether the thumbnails bar is visible.
            /// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
            public bool ShowThumbnails
            {
                get => _showThumbnails;

                set
                {
                    // The view is redrawn only when the value really changes.
                    if (_showThumbnails != value)
                    {
                        _showThumbnails = value;
                        this.Update();
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the mdi child
            /// menus are visible in the tabs.
            /// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
            public bool ShowMdiChildMenu
            { 
                get => _showMdiChildMenu;

                set
                {
                    if (_showMdiChildMenu != value)
                    {
                        _showMdiChildMenu = value;
                        this.Update();
                    }
                }
            }

            private bool _showThumbnails = true;
            private bool _showMdiChildMenu = false;

            /// <summary>
            /// Resets the active and focused controls of the active MDI child form when the view gets the focus.
            /// </summary>
            protected override void OnGotFocus(EventArgs e)
            {
                // reset the active and focused controls of the active mdi child form.
                var activeMdiChild = ((MdiClient)this.Parent)?.ActiveMdiChild;
                activeMdiChild?.ResetActiveAndFocusedControlsRecursive();

                base.OnGotFocus(e);
            }

            /// <summary>
            /// Overridden to prevent focusing the first child.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            protected override void FocusFirstChild()
            {
            }

            /// <summary>
            /// The tab's close button does not remove the tab directly. It asks the form to close
            /// with UserClosing, and the tab goes away in form_FormClosed, so a form that cancels
            /// closing keeps its tab.
            /// </summary>
            private void ProcessCloseWebEvent(WisejEventArgs e)
            {
                MdiChildPage tabPage = e.Parameters.TabPage;
                tabPage?.Form?.Close(CloseReason.UserClosing);
            }

			/// <summary>
			/// Overrides WisejComponent.OnWebEvent to handle system events coming from the client.
			/// </summary>
			/// <param name="e">A WisejEventArgs containing the event data.</param>
			protected override void OnWebEvent(WisejEventArgs e)
			{
				if (e.Type == "close")
				{
					this.ProcessCloseWebEvent(e);
					return;
				}
				base.OnWebEvent(e);
			}

			/// <summary>
			/// Renders the component properties of the client component.
			/// </summary>
			/// <param name="config">Configuration containing the properties and their values to pass to the client component constructor.</param>
			protected override void OnWebRender(dynamic config)
			{
				base.OnWebRender((object)config);
				config.className = "wisej.web.TabMdiView";
				config.showThumbnails = this.ShowThumbnails;
				config.showMdiChildMenu = this.ShowMdiChildMenu;
			}

			/// <summary>
			/// Contains the information about a MDI child form and its tab.
			/// </summary>
			internal class MdiChildPage : TabPage
			{
				internal Form Form;

				/// <summary>
				/// Initializes a new instance of the MdiChildPage class.
				/// </summary>
				internal MdiChildPage(Form form)
				{
					// The form becomes the child of its page, and RemoveForm clears this parent
					// again.
					form.Parent = this;
					this.Form = form;
					this.Text = form.Text;
					this.Enabled = form.Enabled;
					// The close button appears only when the form has both a control box and a
					// close box; form_StyleChanged keeps it in sync.
					this.ShowCloseButton = form.ControlBox && form.CloseBox;
				}

				/// <summary>
				/// Renders the component properties of the client component.
				/// </summary>
				/// <param name="config">Configuration containing the properties and their values to pass to the client component constructor.</param>
				protected override void OnWebRender(dynamic config)
				{
					base.OnWebRender((object)config);
					config.className = "wisej.web.tabmdiview.TabPage";
					// The tab icon is taken from the form's icon settings every time the page
					// renders.
					config.icon = this.Form.IconSettings.GetSource(null);
				}
			}
		}
		#endregion

		#region Private Members

		// state bit of the form that is set when the form is active.
		private const ulong FormStateActive = 8;

		private Form owner;
		private TabMdiView tabControl;
		private SynchronizedList<KeyValuePair<Form, TabPage>> forms;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the MdiClient class.
		/// </summary>
		/// <param name="owner"></param>
		public MdiClient(Form owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this.owner = owner;
			this.forms = new SynchronizedList<KeyValuePair<Form, TabPage>>();

			// The client itself cannot be selected, so focus goes to the tab view or the child
			// forms.
			this.SetStyle(ControlStyles.Selectable, false);

			InitializeComponent();

			// In the designer three placeholder pages are shown so the tab layout can be seen;
			// they have no form behind them.
			if (owner.Site != null && owner.Site.DesignMode)
			{
				this.tabControl.TabPages.Add("Mdi Child Form");
				this.tabControl.TabPages.Add("Mdi Child Form");
				this.tabControl.TabPages.Add("Mdi Child Form");
			}
		}

		private void InitializeComponent()
		{
			this.Name = "mdiClient";
			this.Dock = DockStyle.Fill;
			this.Size = this.owner.ClientSize;

			this.tabControl = new TabMdiView();
			this.tabControl.Name = "mdiTabView";
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Parent = this;

			this.tabControl.Alignment = this.owner.MdiTabProperties.Alignment;
			this.tabControl.BackColor = this.owner.MdiTabProperties.BackColor;
			this.tabControl.Orientation = this.owner.MdiTabProperties.Orientation;
			this.tabControl.ShowThumbnails = this.owner.MdiTabProperties.ShowThumbnails;
			this.tabControl.Selected += new TabControlEventHandler(tabContainer_Selected);
		}
		#endregion

		#region Public Properties

		[Browsable(false)]
		public TabControl TabControl
		{
			get { return this.tabControl; }
		}

		#endregion

		#region Public/Internal Methods

		/// <summary>
		/// Adds a MDI child form to the MdiClient list and creates the tab.
		/// </summary>
		/// <param name="form"></param>
		internal void AddForm(Form form)
		{
			var tabPage = CreateFormTab(form);
			forms.Add(new KeyValuePair<Form, TabPage>(form, tabPage));
			// A child that is added while hidden gets a hidden tab. form_VisibleChanged shows the
			// tab again later.
			tabPage.Hidden = !form.Visible;

			this.tabControl.TabPages.Add(tabPage);

			// Only a child that is both active and visible takes the selection, so adding a
			// background form does not switch tabs.
			if (form.Active && form.Visible)
			{
				this.tabControl.SelectedTab = tabPage;
			}

			// attach all events to sync the mdi child form
			// with the tab caption.
			form.Disposed += form_Disposed;
			form.Activated += form_Activated;
			form.FormClosed += form_FormClosed;
			form.TextChanged += form_TextChanged;
			form.StyleChanged += form_StyleChanged;
			form.EnabledChanged += form_EnabledChanged;
			form.VisibleChanged += form_VisibleChanged;

			((Form)this.Parent)?.RaiseMdiChildAdded(form);
		}

		/// <summary>
		/// Removes the form when it's disposed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_Disposed(object sender, EventArgs e)
		{
			// Disposal is handled as a close with reason None, so the tab is always removed even
			// when FormClosed never fired.
			RemoveForm((Form)sender, CloseReason.None);
		}

		/// <summary>
		/// Selects the associated tab when the mdi child form is activated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_Activated(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var tabPage = GetTabPage(form);
			if (tabPage != null)
			{
				this.tabControl.SelectedTab = tabPage;
			}
		}

		/// <summary>
		/// Removes the tab page when the mdi child form is closed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			RemoveForm((Form)sender, e.CloseReason);
		}

		/// <summary>
		/// Syncs the tab page caption when the mdi child form text is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_TextChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var tabPage = GetTabPage(form);
			if (tabPage != null)
			{
				tabPage.Text = form.Text;
			}
		}

		/// <summary>
		/// Syncs the tab page close button when the mdi child form style is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_StyleChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var tabPage = GetTabPage(form);
			if (tabPage != null)
			{
				tabPage.ShowCloseButton = form.ControlBox && form.CloseBox;
			}
		}

		/// <summary>
		/// Syncs the tab page Enabled when the mdi child form Enabled is changed.
		/// This causes the tabs to become disabled and show the children are also disabled.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_EnabledChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var tabPage = GetTabPage(form);
			if (tabPage != null)
			{
				// EnabledInternal is used here, while the constructor copies form.Enabled.
				tabPage.Enabled = form.EnabledInternal;
			}
		}

		/// <summary>
		/// Sets the tab page Hidden property to match the form that is hiding.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void form_VisibleChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var tabPage = GetTabPage(form);
			if (tabPage != null)
			{
				// sync Form.Visible by hiding/showing the tab page.
				var visible = !tabPage.Hidden;
				// Visibility is read from VisibleInternal, and the tab's own Hidden flag is only
				// changed when it disagrees, so repeated VisibleChanged events leave the tab
				// untouched.
				if (form.VisibleInternal)
				{
					if (!visible)
					{
						tabPage.Hidden = false;
						// if the mdi child form is activated
						// activate it again, because it got lost.
						if (form.state[FormStateActive])
						{
							form.Active = true;
						}
					}
				}
				else
				{
					if (visible)
					{
						tabPage.Hidden = true;
					}
				}
			}
		}

		/// <summary>
		/// Handles TabControl selected event and brings a mdi child
		/// form to the front when the tab page changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tabContainer_Selected(object sender, TabControlEventArgs e)
		{
			// The view is refreshed before the form is activated. Only a form that already carries
			// the active state bit is activated again; selecting any other tab leaves activation
			// alone.
			this.tabControl.Update();
			// A page that is not an MdiChildPage has no form and is skipped; tabs for forms are
			// created through CreateFormTab. The design-time placeholder pages are never selected
			// by a form.
			var form = (e.TabPage as MdiClient.TabMdiView.MdiChildPage)?.Form;
			if (form != null && form.state[FormStateActive])
				form.Active = true;
		}

		/// <summary>
		/// Overrides OnLeave to reset the active and focused controls of
		/// the active mdi child form.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			// make sure that leaving the TabControl in ANY way, including
			// selecting another tab or just selecting the MDI client won't
			// change the clicked/focused control.
			var activeMdiChild = ActiveMdiChild;
			activeMdiChild?.ResetActiveAndFocusedControlsRecursive();

			base.OnLeave(e);
		}

		/// <summary>
		/// Creates a tab for the given MDI child form.
		/// </summary>
		private TabMdiView.MdiChildPage CreateFormTab(Form form)
		{
			return new TabMdiView.MdiChildPage(form)
			{
				Name = "MdiChildPage_" + form.Name
			};
		}

        /// <summary>
        /// Removes the form from the list.
        /// </summary>
        /// <param name="form"></param>
        /// <param name="reason"></param>
        internal void RemoveForm(Form form, CloseReason reason)
		{
			// detach all events from the child form.
			form.Disposed -= form_Disposed;
			form.Activated -= form_Activated;
			form.FormClosed -= form_FormClosed;
			form.TextChanged -= form_TextChanged;
			form.StyleChanged -= form_StyleChanged;
			form.EnabledChanged -= form_EnabledChanged;
			form.VisibleChanged -= form_VisibleChanged;

			// don't remove and delete the tab page when we're
			// closing all the mdi children forms.
			if (reason != CloseReason.MdiFormClosing)
			{
				// The tab is taken out of the TabControl and the list before the form is
				// unparented and the page disposed, so nothing looks up a page that is being torn
				// down.
				var tabPage = GetTabPage(form);
				if (tabPage != null)
				{
					this.tabControl.TabPages.Remove(tabPage);
					forms.RemoveAll(o => o.Key == form);

					form.Parent = null;

					// A page that is already disposed is skipped, so reaching this point a second
					// time does not dispose it again.
					if (!tabPage.IsDisposed)
						tabPage.Dispose();

					((Form)this.Parent)?.RaiseMdiChildRemoved(form);
				}
			}
		}

		/// <summary>
		/// Finds the TabPage for the given MDI child form.
		/// </summary>
		private TabMdiView.MdiChildPage GetTabPage(Form form)
		{
			// Forms are compared by reference, and only the first entry is used. AddForm does not
			// check for duplicates, so adding the same form twice creates two tabs.
			var index = forms.FindIndex(o => o.Key == form);
			return index > -1 ? (TabMdiView.MdiChildPage)forms[index].Value : null;
		}
		#endregion

		#region IWisejControl

		/// <summary>
		/// Gets the collection of MDI child forms.
		/// </summary>
		public Form[] MdiChildren
		{
			// The array is a snapshot of the children in the order they were added; later changes
			// do not show up in it.
			get => (from o in forms select o.Key).ToArray();
		}

		/// <summary>
		/// Gets a value indicating whether there are any MDI child form being hosted.
		/// </summary>
		internal bool HasMdiChildren
		{
			get => forms != null && forms.Count > 0;
		}

		/// <summary>
		/// Gets the currently active MDI child form if present, otherwise null.
		/// </summary>
		public Form ActiveMdiChild
		{
			get => _activeMdiChild;

			internal set
			{
				// Setting the same value does nothing. Setting null clears the active child but
				// leaves the current tab selected.
				if (_activeMdiChild != value)
				{
					_activeMdiChild = value;
					// sync tab pages selection.
					if (value != null)
					{
						var tabPage = this.GetTabPage(value);
						if (tabPage != null)
						{
							this.tabControl.SelectedTab = tabPage;
						}
					}
				}
			}
		}

		string IWisejControl.AppearanceKey
		{
			get => AppearanceKey ?? "mdiclient";
		}

		#endregion

		private Form _activeMdiChild;

		/// <summary>
		/// Renders the component properties of the client component.
		/// </summary>
		/// <param name="config">Configuration containing the properties and their values to pass to the client component constructor.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			config.className = "wisej.web.MdiClient";
		}
	}
}
