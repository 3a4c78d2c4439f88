/*
 * Shows the owner form's MDI child forms as pages of a tab control that fills the client. AddForm
 * puts each form in an MdiChildPage, which becomes the form's Parent, and hooks form events so the
 * page's text, close button, enabled state and hidden state follow the form. Selection runs both
 * ways: activating a form selects its page, and selecting a page can activate its form. A form's
 * Closed event, or a browser "close" on its tab, leads to RemoveForm, which undoes AddForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Implements an mdi client object to embed a TabControl in an MdiForm.
	/// </summary>
	[DesignTimeVisible(false)]
	public class MdiClient : Control, IWisejControl
	{
		private Form owner;
		private TabMdiView tabControl;
		/// <summary>
		/// Child forms in the order they were added, kept apart from the tab pages; MdiChildren
		/// returns a new array built from it.
		/// </summary>
		private SynchronizedList<Form> forms;

		/// <summary>
		/// Initializes a new instance of the <see cref="MdiClient"/> with the owner <see cref="Form"/>.
		/// </summary>
		public MdiClient(Form owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			this.owner = owner;
			this.forms = new SynchronizedList<Form>();

			SetStyle(ControlStyles.Selectable, false);
			InitializeComponent();

			// Design mode adds three placeholder pages that hold no form; they are not
			// MdiChildPage instances, so the Selected handler ignores them.
			if (owner.Site != null && owner.Site.DesignMode)
			{
				this.tabControl.TabPages.Add("Mdi Child Form");
				this.tabControl.TabPages.Add("Mdi Child Form");
				this.tabControl.TabPages.Add("Mdi Child Form");
			}
		}

		/// <summary>
		/// The owner's MdiTabProperties are copied into the tab control once, here, at
		/// construction.
		/// </summary>
		private void InitializeComponent()
		{
			Name = "mdiClient";
			Dock = DockStyle.Fill;
			Size = owner.ClientSize;

			// create the tab control container.
			this.tabControl = new TabMdiView();
			this.tabControl.Name = "mdiTabView";
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Parent = this;

			this.tabControl.Alignment = owner.MdiTabProperties.Alignment;
			this.tabControl.BackColor = owner.MdiTabProperties.BackColor;
			this.tabControl.Orientation = owner.MdiTabProperties.Orientation;
			this.tabControl.ShowThumbnails = owner.MdiTabProperties.ShowThumbnails;

			this.tabControl.Selected += tabContainer_Selected;
		}

		/// <summary>
		/// Gets the <see cref="Wisej.Web.TabControl"/> container.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public TabControl TabControl => tabControl;

		#region Forms Management

		/// <summary>
		/// Adds a new <see cref="Wisej.Web.Form"/> to this MDI container.
		/// </summary>
		/// <param name="form">The <see cref="Wisej.Web.Form"/> to add to this MDI container.</param>
		internal void AddForm(Form form)
		{
			this.forms.Add(form);
			var tab = CreateFormTab(form);
			// A form added while it is not visible gets a hidden page, which form_VisibleChanged
			// shows later.
			tab.Hidden = !form.Visible;
			this.tabControl.TabPages.Add(tab);

			// The new page takes the selection only when the form is both active and visible;
			// otherwise the current selection stays.
			if (form.Active && form.Visible)
				this.tabControl.SelectedTab = tab;

			// add the form event handlers.
			form.Closed += form_Closed;
			form.Activated += form_Activated;
			form.TextChanged += form_TextChanged;
			form.StyleChanged += form_StyleChanged;
			form.EnabledChanged += form_EnabledChanged;
			form.VisibleChanged += form_VisibleChanged;
		}

		private void form_StyleChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var page = GetTabPage(form);
			if (page != null)
				page.ShowCloseButton = form.ControlBox && form.CloseBox;
		}

		private void form_TextChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var page = GetTabPage(form);
			if (page != null)
				page.Text = form.Text;
		}

		private void form_Closed(object sender, EventArgs e)
		{
			RemoveForm((Form)sender);
		}

		private void tabContainer_Selected(object sender, TabControlEventArgs e)
		{
			this.tabControl.Update();

			// Pages that are not MdiChildPage give null and are ignored; the form is activated
			// only when GetState(8L) returns true.
			var form = (e.TabPage as TabMdiView.MdiChildPage)?.Form;
			if (form != null && form.GetState(8L))
			{
				form.Active = true;
			}
		}

		private void form_Activated(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var page = GetTabPage(form);
			if (page != null)
				this.tabControl.SelectedTab = page;
		}

		private void form_VisibleChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var page = GetTabPage(form);
			if (page != null)
			{
				var hidden = page.Hidden;
				// On becoming visible, a hidden page is shown and the form is activated if
				// GetState(8L) is true; on becoming invisible, the page is only hidden and
				// activation is left alone.
				if (form.VisibleInternal)
				{
					if (hidden)
					{
						page.Hidden = false;
						if (form.GetState(8L))
							form.Active = true;
					}
				}
				else
				{
					if (!hidden)
						page.Hidden = true;
				}
			}
		}

		private void form_EnabledChanged(object sender, EventArgs e)
		{
			var form = (Form)sender;
			var page = GetTabPage(form);
			if (page != null)
			{
				page.Enabled = form.EnabledInternal;
			}
		}

		private TabMdiView.MdiChildPage CreateFormTab(Form form)
		{
			// For example, a form named "Orders" gets the page name "MdiChildPage_Orders", and two
			// forms with the same Name get pages with the same name.
			return new TabMdiView.MdiChildPage(form) { Name = "MdiChildPage_" + form.Name };
		}


		/// <summary>
		/// Removes the specified <see cref="Wisej.Web.Form"/> from the MdiClient.
		/// </summary>
		/// <param name="form">The <see cref="Wisej.Web.Form"/> to remove.</param>
		internal void RemoveForm(Form form)
		{
			// The handlers are removed first, so events the form raises later no longer reach this
			// client.
			form.Closed -= form_Closed;
			form.Activated -= form_Activated;
			form.TextChanged -= form_TextChanged;
			form.StyleChanged -= form_StyleChanged;
			form.EnabledChanged -= form_EnabledChanged;
			form.VisibleChanged -= form_VisibleChanged;

			this.forms.Remove(form);

			// remove the form from the tab collection.
			var page = GetTabPage(form);
			if (page != null)
				this.tabControl.TabPages.Remove(page);

			form.Parent = null;

			// The form is already detached at this point, so it is no longer a child of the page
			// when the page is disposed.
			if (page != null && !page.IsDisposed)
				page.Dispose();
		}

		private TabMdiView.MdiChildPage GetTabPage(Form form)
		{
			// A null form or a null Parent gives null; a Parent that is some other kind of control
			// makes the cast throw InvalidCastException.
			return (TabMdiView.MdiChildPage)form?.Parent;
		}

		/// <summary>
		/// Gets a list of the forms that are opened as <see cref="Wisej.Web.Form"/> inside the parent <see cref="Wisej.Web.Form"/>.
		/// </summary>
		public Form[] MdiChildren => forms.ToArray();
		#endregion

		#region Active MDI Child

		Form _activeMdiChild;

		/// <summary>
		/// Gets or sets the currently active <see cref="Wisej.Web.Form"/>.
		/// </summary>
		public Form ActiveMdiChild
		{
			get { return _activeMdiChild; }
			internal set
			{
				// Setting the same form again does nothing. Setting null clears the field but
				// leaves the selected tab as it is, because GetTabPage returns null.
				if (_activeMdiChild != value)
				{
					_activeMdiChild = value;
					var page = GetTabPage(value);
					if (page != null)
						this.tabControl.SelectedTab = page;
				}
			}
		}
		#endregion

		#region IWisejControl

		// style name in CSS.
		string IWisejControl.AppearanceKey => AppearanceKey ?? "mdiclient";

		#endregion

		/// <summary>
		/// Override to serialize additional properties.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.MdiClient";
		}


		internal class TabMdiView : TabControl, IWisejControl
		{
			internal class MdiChildPage : TabPage
			{
				internal Form Form;

				internal MdiChildPage(Form form)
				{
					// Making the page the form's Parent is the only link from a form to its page,
					// and GetTabPage relies on it.
					form.Parent = this;
					this.Form = form;
					Text = form.Text;
					Enabled = form.Enabled;
					ShowCloseButton = form.ControlBox && form.CloseBox;
				}

				protected override void OnWebRender(dynamic config)
				{
					base.OnWebRender(config);

					config.className = "wisej.web.tabmdiview.TabPage";
					// The icon is read from the form's IconSettings on every render of the page.
					config.icon = this.Form.IconSettings.GetSource();
				}
			}


			// style name in CSS.
			string IWisejControl.AppearanceKey => AppearanceKey ?? "tabmdiview";

			/// <summary>
			/// Gets or sets the currently selected <see cref="MdiChildPage"/>.
			/// </summary>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new MdiChildPage SelectedTab
			{
				get { return base.SelectedTab as MdiChildPage; }
				set { base.SelectedTab = value; }
			}

			private bool _showThumbnails = true;

			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public bool ShowThumbnails
			{
				get { return this._showThumbnails; }
				set
				{
					// Update is requested only when the value actually changes.
					if (this._showThumbnails != value)
					{
						this._showThumbnails = value;
						Update();
					}
				}
			}

			/// <summary>
			/// Closes the page's form with UserClosing; the form's Closed event then reaches
			/// form_Closed, which calls RemoveForm.
			/// </summary>
			private void ProcessCloseWebEvent(WisejEventArgs e)
			{
				(e.Parameters.TabPage as MdiChildPage)?.Form?.Close(CloseReason.UserClosing);
			}

			protected override void OnWebEvent(WisejEventArgs e)
			{
				switch (e.Type)
				{
					// Only "close" is handled here; every other event goes to the TabControl base
					// class.
					case "close":
						ProcessCloseWebEvent(e);
						break;
					default:
						base.OnWebEvent(e);
						break;
				}
			}

			protected override void OnWebRender(dynamic config)
			{
				base.OnWebRender(config);
				config.className = "wisej.web.TabMdiView";
				config.showThumbnails = ShowThumbnails;
			}
		}
	}
}
