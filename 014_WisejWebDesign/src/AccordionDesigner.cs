/*
 * Provides design-time behavior for an Accordion control. When a component inside one of this
 * accordion's panels is selected, that panel becomes the accordion's selected panel, and the
 * change is reported to the component change service. A newly dropped accordion gets two panels,
 * each created in its own designer transaction, and the first one is selected. Smart-tag actions
 * add, remove and edit panels and expose ImageList and BorderStyle. Toolbox drops go to the
 * designer of the selected panel. Initialize caches the accordion and selection service that the
 * handlers rely on, and Dispose detaches the selection handler.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using DesignerUtils = Wisej.Core.Design.DesignerUtils;
using SR = Wisej.Base.SR;

namespace Wisej.Web.Design
{
	/// <summary>
	/// The ControlDesigner for the Wisej.Web.Accordion control. 
	/// </summary>
	internal class AccordionDesigner : Wisej.Core.Design.ParentControlDesigner
	{
		/// <summary>
		/// Typed reference to the designed control, set in Initialize and read by nearly every
		/// method below.
		/// </summary>
		Accordion accordion;
		/// <summary>
		/// Kept so that Dispose can detach the same handler Initialize attached.
		/// </summary>
		ISelectionService selectionService;
		/// <summary>
		/// Built on the first read of ActionLists and reused afterwards.
		/// </summary>
		DesignerActionListCollection actionLists;

		public AccordionDesigner() { }

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);


#pragma warning disable 612, 618
			this.AutoResizeHandles = false;
#pragma warning restore 612, 618

			this.accordion = (Accordion)this.Control;

			selectionService =
			   (ISelectionService)this.GetService(typeof(ISelectionService));
			// If the service is unavailable, no handler is attached and selecting controls never
			// switches panels.
			if (selectionService != null)
				selectionService.SelectionChanged +=
				new EventHandler(OnSelectionChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// unwire the events
				if (selectionService != null)
				{
					// Removing works with a fresh delegate because delegates for the same method
					// and target compare equal.
					selectionService.SelectionChanged -=
					new EventHandler(OnSelectionChanged);
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Updates selection when a panel or its contents are clicked.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Only the first selected component that lies inside one of this accordion's panels
			// matters, because the loop breaks after it. For example, selecting a button in panel
			// 2 together with unrelated controls selects panel 2.
			foreach (object component in selectionService.GetSelectedComponents())
			{
				AccordionPanel panel = this.GetPanelOfComponent(component);
				if (panel != null)
				{
					IComponentChangeService changeService =
					(IComponentChangeService)this.GetService(typeof(IComponentChangeService));
					PropertyDescriptor prop =
					   TypeDescriptor.GetProperties(this.Control)["SelectedIndex"];

					// The switch is bracketed by changing/changed notifications on SelectedIndex
					// so the host records it as a property change. If the service or the property
					// is missing, the panel is not switched, but the selection is still refreshed
					// below.
					if (changeService != null && prop != null)
					{
						changeService.OnComponentChanging(this.Control, prop);
						accordion.SelectedPanel = panel;
						changeService.OnComponentChanged(this.Control, prop, null, null);
					}

					DesignerUtils.RefreshSelection(this.Component);
					break;
				}
			}
		}

		/// <summary>
		/// Finds the AccordionPanel that contains the provided component.
		/// </summary>
		AccordionPanel GetPanelOfComponent(object component)
		{
			Control control = component as Control;
			if (control == null)
				return null;
			// Walks up from the control itself. A panel of a nested accordion is skipped because
			// its parent is not this accordion, so the search continues up to this accordion's own
			// panel. Non-controls and controls outside the accordion yield null.
			for (Control parent = control; parent != null; parent = parent.Parent)
			{
				AccordionPanel panel = parent as AccordionPanel;
				if (panel != null && panel.Parent == accordion)
					return panel;
			}
			return null;
		}

		/// <devdoc>
		/// Indicates if the control lasso should be allowed.
		/// </devdoc>
		protected override bool AllowControlLasso
		{
			get { return false; }
		}

		/// <summary>
		/// Indicates whether the grid is drawn or not.
		/// </summary>
		protected override bool DrawGrid
		{
			get { return false; }
		}


		public override bool ParticipatesWithSnapLines
		{
			get
			{
				// the selected panel decides whether its children participate
				AccordionPanelDesigner designer = GetSelectedPanelDesigner();
				// With no selected panel, or when its designer is not an AccordionPanelDesigner,
				// this returns true. Otherwise it mirrors the selected panel designer's answer.
				if (designer == null || designer.ParticipatesWithSnapLines)
					return true;
				else
					return false;
			}
		}

		public override bool CanParent(System.Windows.Forms.Control control)
		{
			// Only AccordionPanel is accepted. Control.Contains is true for any descendant, so a
			// panel already inside the accordion is refused.
			if (!(control is AccordionPanel))
				return false;
			return !Control.Contains(control);
		}

		/// <devdoc>
		/// Handle ToolboxItem being dropped on us.
		/// </devdoc>
		protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y,
			   int width, int height, bool hasLocation, bool hasSize)
		{
			// A drop needs a selected panel to receive it. Without one, an ArgumentException with
			// a localized message is thrown.
			if (accordion.SelectedPanel == null)
				throw new ArgumentException(SR.GetString("AccordionInvalidAccordionPanelType", tool.DisplayName));

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host != null)
			{
				// Creation is handed to the selected panel's designer so the tool lands inside
				// that panel. Returning null means this designer itself creates nothing.
				InvokeCreateTool((AccordionPanelDesigner)host.GetDesigner(accordion.SelectedPanel), tool);
			}
			return null;
		}


		/// <summary>
		/// Returns null when there is no selected panel, no designer host, or the panel's designer
		/// is of another type.
		/// </summary>
		private AccordionPanelDesigner GetSelectedPanelDesigner()
		{
			AccordionPanelDesigner designer = null;
			AccordionPanel tabPage = accordion.SelectedPanel;
			if (tabPage != null)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				if (host != null)
				{
					designer = host.GetDesigner(tabPage) as AccordionPanelDesigner;
				}
			}
			return designer;
		}


		#region Accordion Panel manipulation

		public override void InitializeNewComponent(IDictionary defaultValues)
		{

			base.InitializeNewComponent(defaultValues);

			// Two panels are created, and the first is then selected.
			this.CreateNewPanel(this, EventArgs.Empty);
			this.CreateNewPanel(this, EventArgs.Empty);
			this.accordion.SelectedIndex = 0;
		}

		private void CreateNewPanel(Object sender, EventArgs e)
		{

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host != null)
			{
				DesignerTransaction t = null;
				try
				{
					try
					{
						// A canceled checkout aborts without creating a panel, while any other
						// checkout failure is rethrown.
						t = host.CreateTransaction(SR.GetString("AccordionAddPanel",
																Component.Site.Name));
					}
					catch (CheckoutException checkoutException)
					{
						if (checkoutException == CheckoutException.Canceled)
						{
							return;
						}
						throw checkoutException;
					}

					MemberDescriptor controlsMember = TypeDescriptor.GetProperties(this.accordion)["Controls"];

					// The panel's Text starts as its generated component name.
					AccordionPanel c = (AccordionPanel)host.CreateComponent(typeof(AccordionPanel));
					((System.Windows.Forms.Control)c).Text = c.Name;

					this.accordion.Panels.Add(c);

					// The Controls member is reported as changing and changed so the host sees the
					// new panel in the collection.
					RaiseComponentChanging(controlsMember);
					RaiseComponentChanged(controlsMember, null, null);
				}
				finally
				{
					// Committing in finally closes the transaction even if creation throws. The
					// variable stays null when the checkout was canceled.
					if (t != null)
					{
						t.Commit();
					}
				}
			}
		}


		#endregion

		#region Smart tag support

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}

				return actionLists;
			}
		}

		internal class ActionList : DesignerActionList
		{
			AccordionDesigner designer;

			public ActionList(AccordionDesigner designer) : base(designer.Component)
			{
				this.designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// The method and property items name members of this class by string, so renaming
				// AddPanel, RemovePanel, EditPanels, ImageList or BorderStyle breaks them.
				items.Add(new DesignerActionMethodItem(this, "AddPanel", SR.GetString("AccordionAddPanel"), true));
				items.Add(new DesignerActionMethodItem(this, "RemovePanel", SR.GetString("AccordionRemovePanel"), true));
				items.Add(new DesignerActionMethodItem(this, "EditPanels", SR.GetString("AccordionEditPanels"), true));
				items.Add(new DesignerActionPropertyItem("ImageList", "ImageList", SR.GetString("CatAppearance"), SR.GetString("AccordionImageListDescr")));
				items.Add(new DesignerActionPropertyItem("BorderStyle", "Border", SR.GetString("CatAppearance"), SR.GetString("AccordionBorderStyleDescr")));
				return items;
			}

			public ImageList ImageList
			{
				// Forwards to the accordion's ImageList through DesignerUtils, giving null as the
				// default argument.
				get { return DesignerUtils.ReadProperty<ImageList>(Component, "ImageList", null); }
				set { DesignerUtils.WriteProperty(Component, "ImageList", value); }
			}

			public BorderStyle BorderStyle
			{
				// Forwards to the accordion's BorderStyle, giving BorderStyle.None as the default
				// argument.
				get { return DesignerUtils.ReadProperty<BorderStyle>(Component, "BorderStyle", BorderStyle.None); }
				set { DesignerUtils.WriteProperty(Component, "BorderStyle", value); }
			}

			/// <summary>
			/// This method will add a new AccordionPanel to the Accordion.
			/// </summary>
			public void AddPanel()
			{
				designer.OnAddPanel(this, EventArgs.Empty);
			}

			/// <summary>
			/// This method will remove the currently selected panel from the Accordion.
			/// </summary>
			public void RemovePanel()
			{
				designer.OnRemovePanel(this, EventArgs.Empty);
			}

			/// <summary>
			/// This method will show the editor for the panels of the Accordion.
			/// </summary>
			public void EditPanels()
			{
				designer.OnEditPanels(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Accordion Panel management

		private void OnEditPanels(object sender, EventArgs e)
		{
			// show the panels collection editor.
			DesignerUtils.EditValue(this.Component, "Panels");
		}

		private void OnAddPanel(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host == null)
				return;

			DesignerTransaction transaction = null;
			try
			{
				try
				{
					transaction = host.CreateTransaction(SR.GetString("AccordionAddPanel", Component.Site.Name));
				}
				catch (CheckoutException checkoutException)
				{
					if (checkoutException == CheckoutException.Canceled)
					{
						return;
					}
					throw checkoutException;
				}

				MemberDescriptor controlsMember = TypeDescriptor.GetProperties(this.accordion)["Controls"];

				// Unlike CreateNewPanel, this path gives the panel 3-pixel padding, copies its
				// Name into Text through property descriptors, and selects the new panel.
				AccordionPanel accordionPanel = (AccordionPanel)host.CreateComponent(typeof(AccordionPanel));
				this.RaiseComponentChanging(controlsMember);

				string panelName = null;
				accordionPanel.Padding = new Padding(3);

				PropertyDescriptor nameProp = TypeDescriptor.GetProperties(accordionPanel)["Name"];
				// Text is set only when Name exists as a string property and holds a value.
				if (nameProp != null && nameProp.PropertyType == typeof(string))
				{
					panelName = (string)nameProp.GetValue(accordionPanel);
				}
				if (panelName != null)
				{
					PropertyDescriptor textProp = TypeDescriptor.GetProperties(accordionPanel)["Text"];
					if (textProp != null)
					{
						textProp.SetValue(accordionPanel, panelName);
					}
				}

				this.accordion.Panels.Add(accordionPanel);
				// Selects the newly added last panel. With 2 existing panels, PanelCount becomes 3
				// and SelectedIndex becomes 2.
				this.accordion.SelectedIndex = this.accordion.PanelCount - 1;

				this.RaiseComponentChanged(controlsMember, null, null);
			}
			finally
			{
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}

		private void OnRemovePanel(object sender, EventArgs e)
		{
			// Nothing happens without panels, without a designer host, or without a selected
			// panel.
			if (this.accordion.PanelCount == 0)
				return;

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host == null)
				return;

			AccordionPanel accordionPanel = this.accordion.SelectedPanel;
			if (accordionPanel == null)
				return;

			MemberDescriptor controlsMember = TypeDescriptor.GetProperties(this.Component)["Controls"];

			DesignerTransaction transaction = null;
			try
			{

				try
				{
					// The message uses the site names of both the panel and the accordion.
					// RaiseComponentChanging sits inside the same try, so a canceled checkout
					// skips it.
					transaction = host.CreateTransaction(SR.GetString("AccordionRemovePanel", accordionPanel.Site.Name, this.Component.Site.Name));
					this.RaiseComponentChanging(controlsMember);
				}
				catch (CheckoutException checkoutException)
				{
					if (checkoutException == CheckoutException.Canceled)
					{
						return;
					}
					throw checkoutException;
				}

				// Remove the control
				host.DestroyComponent(accordionPanel);
				// Reports the Controls change after the panel is destroyed, and the commit in
				// finally closes the transaction.
				this.RaiseComponentChanged(controlsMember, null, null);
			}
			finally
			{
				if (transaction != null)
				{
					transaction.Commit();
				}
			}

		}
		#endregion

	}
}
