/*
 * Provides design-time behavior for a Wisej TabControl in the Windows Forms designer. Initialize
 * caches the control, the designer host and the selection service, and subscribes to selection
 * changes so that selecting a control inside one of the pages brings that page forward; Dispose
 * removes the subscription. New pages are created through the host inside designer transactions,
 * with change notifications raised on the Controls property, and a freshly dropped TabControl
 * receives two pages. Toolbox drops are passed on to the selected page's designer, and left clicks
 * on tab headers switch the selected tab. A nested smart-tag list exposes add, remove and edit
 * commands plus four appearance properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;
using Control = System.Windows.Forms.Control;
using Message = System.Windows.Forms.Message;
using TabControl = Wisej.Web.TabControl;
using TabPage = Wisej.Web.TabPage;
using TabAlignment = Wisej.Web.TabAlignment;
using TabSizeMode = Wisej.Web.TabSizeMode;
using Orientation = Wisej.Web.Orientation;
using ImageList = Wisej.Web.ImageList;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the TabControl component.
	/// </summary>
	internal class TabControlDesigner : ParentControlDesigner
	{

		private TabControl tabControl;
		IDesignerHost host;
		ISelectionService selectionService;
		DesignerActionListCollection actionLists;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public TabControlDesigner()
		{
			// Starts at -1, meaning no index. The property grid reads and writes this value
			// instead of the control's own SelectedIndex, because PreFilterProperties swaps in a
			// descriptor bound to this designer type.
			this.SelectedIndex = -1;
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The IComponent to associate the designer with. This component 
		/// must always be an instance of, or derive from, Control.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.AutoResizeHandles = false;
			// The cast throws if the designed control is not a Wisej TabControl, and every other
			// member relies on this field.
			this.tabControl = (TabControl)this.Control;

			this.host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			this.selectionService = (ISelectionService)this.GetService(typeof(ISelectionService));

			// Without a selection service, selecting a child control never switches tabs. Dispose
			// checks the same field, so the unsubscribe matches this subscribe.
			if(this.selectionService != null) {
				this.selectionService.SelectionChanged += this.OnSelectionChanged;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && this.selectionService != null) {
				this.selectionService.SelectionChanged -= this.OnSelectionChanged;
			}

			base.Dispose(disposing);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Components are checked in the order the service returns them. Only the first one
			// that lies inside a page of this control changes the tab, and the others are ignored.
			foreach(object component in this.selectionService.GetSelectedComponents()) {
				var tabpage = this.GetTabPageOfComponent(component);
				if(tabpage != null) {
					// selection changed, change the tab
					this.tabControl.SelectedTab = tabpage;

					// refresh the selection handles.
					DesignerUtils.RefreshSelection(this.host);

					// do it only for the first component.
					break;
				}
			}
		}

		/// <summary>
		/// Walks up the parent chain starting at the control itself and returns the first TabPage
		/// whose direct parent is this control. For example, a button in a panel on page2 goes
		/// button, then panel, then page2, and returns page2. For a page of a nested TabControl the
		/// walk continues up to the outer page. Non-Wisej components and controls outside this
		/// TabControl give null.
		/// </summary>
		private Wisej.Web.TabPage GetTabPageOfComponent(object component)
		{
			var control = component as Wisej.Web.Control;
			if(control == null)
				return null;

			// check if the component is positioned anywhere on the selected tab.
			for(var parent = control; parent != null; parent = parent.Parent) {
				var tabpage = parent as Wisej.Web.TabPage;
				if(tabpage != null && tabpage.Parent == tabControl)
					return tabpage;
			}

			return null;
		}

		protected override bool AllowControlLasso
		{
			get
			{
				// do not allow lasso selection on the tabcontrol.
				return false;
			}
		}

		protected override bool DrawGrid
		{
			get
			{
				// do not allow tabcontrol to draw the grid.
				return false;
			}
		}

		public override bool ParticipatesWithSnapLines
		{
			get
			{
				// Follows the selected page's designer. The result is true when there is no
				// selected page, no host, or the page's designer is not a TabPageDesigner.
				TabPageDesigner tabPageDesigner = GetSelectedTabPageDesigner();
				if (tabPageDesigner != null)
				{
					return tabPageDesigner.ParticipatesWithSnapLines;
				}
				return true;
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// Indexing an IDictionary with a missing key yields null, so the swap is simply
			// skipped when the property is absent.
			PropertyDescriptor propDesc = (PropertyDescriptor)properties["SelectedIndex"];
			if(propDesc != null) {
				properties[propDesc.Name] = TypeDescriptor.CreateProperty(typeof(TabControlDesigner), propDesc);
			}
		}

		/// <summary>
		/// Set and read the selected index in design-mode.
		/// </summary>
		private int SelectedIndex
		{
			get;
			set;
		}

		/// <summary>
		/// Returns true only for a Wisej TabPage that is not already inside this control. Every
		/// other control type is refused.
		/// </summary>
		public override bool CanParent(Control control)
		{
			// can only parent if we already contain the control, since we can't add tab pages at run time
			return (control is TabPage) && !this.Control.Contains(control);
		}

		protected override IComponent[] CreateToolCore(System.Drawing.Design.ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
		{
			// Without a selected page, there is nowhere to place the tool, so the drop fails with
			// a resource message naming the tool.
			if(this.tabControl.SelectedTab == null) {
				throw new ArgumentException(SR.GetString("TabControlInvalidTabPageType", tool.DisplayName));
			}

			IDesignerHost host = (IDesignerHost)(this.GetService(typeof(IDesignerHost)));
			if(host != null) {
				// The tool is created by the selected page's designer, so the new component lands
				// on that page. The method returns null because nothing is created here. The cast
				// throws if that page's designer is not a TabPageDesigner.
				ParentControlDesigner.InvokeCreateTool(((TabPageDesigner)(host.GetDesigner(this.tabControl.SelectedTab))), tool);
			}

			return null;
		}

		private TabPageDesigner GetSelectedTabPageDesigner()
		{
			// Stays null when there is no selected tab, no host, or the page has another kind of
			// designer.
			TabPageDesigner tabPageDesigner = null;

			TabPage tabPage = this.tabControl.SelectedTab;
			if(tabPage != null)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				if(host != null)
				{
					tabPageDesigner = host.GetDesigner(tabPage) as TabPageDesigner;
				}
			}
			return tabPageDesigner;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Each CreateNewTab call opens and commits its own transaction. Selecting index 0
			// afterwards shows the first of the two pages.
			base.InitializeNewComponent(defaultValues);

			// create 2 tab pages
			this.CreateNewTab(this, EventArgs.Empty);
			this.CreateNewTab(this, EventArgs.Empty);

			this.tabControl.SelectedIndex = 0;
		}

		private void CreateNewTab(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if(host != null) {
				DesignerTransaction t = null;
				try {
					try {
						// The transaction is named after the TabControl's site. A canceled
						// checkout quietly aborts the creation, while any other checkout failure
						// is rethrown.
						t = host.CreateTransaction(SR.GetString("TabControlAddTab", this.Component.Site.Name));
					} catch(CheckoutException ce) {
						if(ce == CheckoutException.Canceled) {
							return;
						}
						throw ce;
					}

					// Get the Control collection of TabControl
					PropertyDescriptor propControls = TypeDescriptor.GetProperties(this.tabControl)["Controls"];

					// Creating the page through the host gives it a site and a generated name. The
					// Text is then set to that name so the header shows it.
					TabPage tab = (TabPage)host.CreateComponent(typeof(TabPage));
					tab.Text = tab.Name;
					this.tabControl.TabPages.Add(tab);
					RaiseComponentChanging(propControls);
					RaiseComponentChanged(propControls, null, null);
				} finally {
					// Commits whenever a transaction was opened, even if creating or adding the
					// page threw.
					if(t != null)
						t.Commit();
				}
			}
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached. Later calls return the same collection, so the ActionList
				// is not appended again.
				if(this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Gets the tab pages associated with the tab control.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				// Exposes the pages to the designer as components associated with the tab control.
				return this.tabControl.TabPages;
			}
		}

		private void OnEditTabPages(object sender, EventArgs e)
		{
			// Opens the editor for the TabPages property through DesignerUtils.
			DesignerUtils.EditValue(this.Component, "TabPages");
		}

		private void OnAddTabPage(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)(this.GetService(typeof(IDesignerHost)));
			if(host == null)
				return;

			DesignerTransaction t = null;
			try {
				try {
					t = host.CreateTransaction(SR.GetString("TabControlAddTab", this.Component.Site.Name));
				} catch(CheckoutException ce) {
					if(ce == CheckoutException.Canceled)
						return;
					throw ce;
				}

				MemberDescriptor controlsMember = TypeDescriptor.GetProperties(this.tabControl)["Controls"];
				TabPage tabpage = (TabPage)host.CreateComponent(typeof(TabPage));

				// Signals the change on Controls before any page property is set or the page is
				// added. The matching RaiseComponentChanged comes after both.
				RaiseComponentChanging(controlsMember);

				string name = null;
				// Name and Text are read and written through property descriptors, so the change
				// goes through TypeDescriptor rather than a direct assignment. If Name is missing
				// or is not a string, the Text is left untouched.
				var namePropDesc = TypeDescriptor.GetProperties(tabpage)["Name"];
				if(namePropDesc != null && namePropDesc.PropertyType == typeof(string))
					name = (string)namePropDesc.GetValue(tabpage);

				if(name != null) {
					var textPropDesc = TypeDescriptor.GetProperties(tabpage)["Text"];
					if(textPropDesc != null) {
						textPropDesc.SetValue(tabpage, name);
					}
				}

				this.tabControl.TabPages.Add(tabpage);
				// Selects the page just added. For example, with three pages TabCount is 3 and the
				// new page gets index 2.
				this.tabControl.SelectedIndex = this.tabControl.TabCount - 1;

				RaiseComponentChanged(controlsMember, null, null);

			} finally {
				if(t != null)
					t.Commit();
			}
		}

		private void OnRemoveTabPage(object sender, EventArgs e)
		{
			// cannot remove if empty
			if(this.tabControl.TabPages.Count == 0)
				return;

			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if(host == null)
				return;

			MemberDescriptor controlsMember = TypeDescriptor.GetProperties(this.Component)["Controls"];
			// The selected page is the one removed, so the smart-tag command always acts on the
			// visible tab.
			TabPage tabPage = this.tabControl.SelectedTab;

			DesignerTransaction t = null;
			try {
				try {
					t = host.CreateTransaction(SR.GetString("TabControlRemoveTab", tabPage.Site.Name, this.Component.Site.Name));
					// RaiseComponentChanging sits inside the inner try, so a canceled checkout
					// raised by it also ends the removal without change.
					RaiseComponentChanging(controlsMember);

				} catch(CheckoutException ce) {
					if(ce == CheckoutException.Canceled)
						return;
					throw ce;
				}
				// DestroyComponent removes the page from the design container, not just from the
				// tab control.
				host.DestroyComponent(tabPage);

				RaiseComponentChanged(controlsMember, null, null);
			} finally {
				if(t != null)
					t.Commit();
			}
		}

		protected override void WndProc(ref Message m)
		{
			// react to the user clicking on a tabpage, not done by default in designtime.
			if(m.Msg == WinSDK.WM_LBUTTONDOWN) {
				try {
					SelectClickedTab();
				} catch { }
			}
			base.WndProc(ref m);
		}

		private void SelectClickedTab()
		{
			int count = this.tabControl.TabCount;
			if(count > 0) {
				// The mouse position is in screen coordinates and must be converted to the
				// control's client coordinates before comparing it with the tab rectangles.
				Point p = System.Windows.Forms.Control.MousePosition;
				p = this.tabControl.PointToClient(p);
				// Headers are tested in index order and the first match wins. For example, with
				// tab 1 at (80,0,80,24), a click at (100,10) selects index 1. A click outside
				// every header leaves the selection unchanged.
				for(int i = 0; i < count; i++) {
					Rectangle r = this.tabControl.GetTabRect(i);
					if(r.Contains(p)) {
						this.tabControl.SelectedIndex = i;
						break;
					}
				}
			}
		}

		#region Smart Tags

		/// <summary>
		/// Smart-tag panel for the tab control. The strings passed to the method and property items
		/// must match the public member names of this class, because the items locate those members
		/// by name.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			private TabControlDesigner designer;

			public ActionList(TabControlDesigner designer)
				: base(designer.Component)
			{
				this.designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();

				items.Add(new DesignerActionMethodItem(this, "AddTabPage", SR.GetString("TabControlAdd"), true));
				items.Add(new DesignerActionMethodItem(this, "RemoveTabPage", SR.GetString("TabControlRemove"), true));
				items.Add(new DesignerActionMethodItem(this, "EditTabPages", SR.GetString("EditTabPages"), true));

				items.Add(new DesignerActionPropertyItem("Alignment", SR.GetString("AlignmentDisplayName"), SR.GetString("CatAppearance"), SR.GetString("TabBaseAlignmentDescr")));
				items.Add(new DesignerActionPropertyItem("Orientation", SR.GetString("OrientationDisplayName"), SR.GetString("CatAppearance"), SR.GetString("TabControlOrientationDescr")));
				items.Add(new DesignerActionPropertyItem("SizeMode", SR.GetString("SizeModeDisplayName"), SR.GetString("CatAppearance"), SR.GetString("TabBaseSizeModeDescr")));
				items.Add(new DesignerActionPropertyItem("ImageList", SR.GetString("ImageListDisplayName"), SR.GetString("CatAppearance"), SR.GetString("TabBaseImageListDescr")));

				return items;
			}

			public TabAlignment Alignment
			{
				// These accessors go through the component's property descriptors rather than the
				// control's properties directly.
				get { return (TabAlignment)TypeDescriptor.GetProperties(this.Component)["Alignment"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["Alignment"].SetValue(this.Component, value); }
			}

			public Orientation Orientation
			{
				get { return (Orientation)TypeDescriptor.GetProperties(this.Component)["Orientation"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["Orientation"].SetValue(this.Component, value); }
			}

			public TabSizeMode SizeMode
			{
				// Reading and writing go through DesignerUtils helpers, with TabSizeMode.Normal
				// passed as the fallback value.
				get { return DesignerUtils.ReadProperty<TabSizeMode>(this.Component, "SizeMode", TabSizeMode.Normal); }
				set { DesignerUtils.WriteProperty<TabSizeMode>(this.Component, "SizeMode", value); }
			}

			public ImageList ImageList
			{
				get { return (ImageList)TypeDescriptor.GetProperties(this.Component)["ImageList"].GetValue(this.Component); }
				set { TypeDescriptor.GetProperties(this.Component)["ImageList"].SetValue(this.Component, value); }
			}

			public void AddTabPage()
			{
				// Being nested, this class can call the designer's private handlers. Each command
				// simply forwards with itself as the sender.
				this.designer.OnAddTabPage(this, EventArgs.Empty);
			}

			public void RemoveTabPage()
			{
				this.designer.OnRemoveTabPage(this, EventArgs.Empty);
			}

			public void EditTabPages()
			{
				this.designer.OnEditTabPages(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
