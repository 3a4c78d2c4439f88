/*
 * Shows a side panel with a title bar and a close button, docked to the right of the designer's
 * root control. The constructor gets the designer host from the site, shares one keyboard service
 * per host, and applies the theme colours. OnLoad shows the title and registers this editor as the
 * host's only DockedEditor service, disposing any earlier one. Show docks the panel into the
 * frame. The close button or a click on the parent disposes it. Enter and Leave switch the title
 * bar colours and swap the keyboard commands.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Reflection;


namespace Wisej.Core.Design
{
	partial class DockedEditor : UserControl
	{
		private IComponent component;
		/// <summary>
		/// Null only after the parameterless constructor; then GetService returns null and
		/// RegisterSingleDockedEditor does nothing.
		/// </summary>
		private IDesignerHost designerHost;
		/// <summary>
		/// Stored as a service on the host, so every editor for the same host reuses one instance
		/// and its installed state.
		/// </summary>
		private DockedEditorKeyboardService keyboardService;
		private Pen borderPen;

		/// <summary>
		/// System defaults, kept whenever the theme lookup for a key returns an empty colour.
		/// </summary>
		private Color titleBarActive = SystemColors.ActiveCaption;
		private Color titleBarActiveText = SystemColors.ActiveCaptionText;
		private Color titleBarInactive = SystemColors.InactiveCaption;
		private Color titleBarInactiveText = SystemColors.InactiveCaptionText;
		private Color toolWindowBorder = Color.LightGray;
		private Color toolWindowText = SystemColors.WindowText;
		private Color toolWindowBackground = SystemColors.Window;
		private Color toolWindowButtonHover = SystemColors.Highlight;
		private Color toolWindowButtonDown = SystemColors.HotTrack;

		public DockedEditor()
		{
			InitializeComponent();

			this.Text = "";
		}

		/// <summary>
		/// The site defaults to component.Site, and it must supply an IDesignerHost, because both
		/// are used without checks.
		/// </summary>
		public DockedEditor(IComponent component, ISite site = null) : this()
		{
			this.component = component;
			site = site == null ? component.Site : site;

			// save the designer host.
			designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));

			// use a single DockedEditorKeyboardService to handle keyboard commands.
			keyboardService = (DockedEditorKeyboardService)GetService(typeof(DockedEditorKeyboardService));
			// The first editor for a host creates and registers the service; later editors find it
			// through GetService. This lookup only works because designerHost was assigned just
			// above.
			if (keyboardService == null)
			{
				keyboardService = new DockedEditorKeyboardService(designerHost);
				designerHost.AddService(typeof(DockedEditorKeyboardService), keyboardService);
			}

			// themeing
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarActiveGradientBeginColorKey"), ref titleBarActive);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveGradientBeginColorKey"), ref titleBarInactive);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarActiveTextColorKey"), ref titleBarActiveText);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveTextColorKey"), ref titleBarInactiveText);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowBorderColorKey"), ref toolWindowBorder);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowTextColorKey"), ref toolWindowText);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowBackgroundColorKey"), ref toolWindowBackground);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonHoverActiveColorKey"), ref toolWindowButtonHover);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonDownColorKey"), ref toolWindowButtonDown);

			ForeColor = toolWindowText;
			BackColor = toolWindowBackground;

			buttonClose.ForeColor = titleBarActiveText;
			buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Light(titleBarActive);
			buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Dark(titleBarActive);
			// Recolours the close button's image against the active title colour.
			buttonClose.Image = VisualStudioUtils.GetThemedBitmap((Bitmap)buttonClose.Image, titleBarActive);
		}

		/// <summary>
		/// Returns false and leaves color unchanged when the themed colour is empty, so the field
		/// keeps its default.
		/// </summary>
		protected bool GetThemeColor(object key, ref Color color)
		{
			var c = VisualStudioUtils.GetThemedColor(key);
			if (c.IsEmpty)
				return false;

			color = c;
			return true;
		}

		/// <summary>
		/// Assigns only when value is a boxed Color; null or any other type leaves color as it was.
		/// </summary>
		protected void ReadColor(object value, ref Color color)
		{
			if (value is Color)
				color = (Color)value;
		}

		/// <summary>
		/// Looks up a property of the table by name; an unknown name leaves color unchanged, a
		/// known one is cast to Color.
		/// </summary>
		protected void ReadColor(ProfessionalColorTable table, string name, ref Color color)
		{
			var pd = TypeDescriptor.GetProperties(table)[name];
			if (pd != null)
				color = (Color)pd.GetValue(table);
		}

		/// <summary>
		/// Resolves services through the designer host rather than the control's own site; returns
		/// null while no host is set.
		/// </summary>
		protected object GetService(Type type)
		{
			if (designerHost != null)
				return designerHost.GetService(type);
			return null;
		}

		/// <summary>
		/// Called from Enter. It paints the title bar in the active colours and installs the
		/// replacement keyboard commands.
		/// </summary>
		protected void Activate()
		{
			// only change the theme is one of our controls
			// has the keyboard focus.
			if (!this.ContainsFocus)
				return;

			labelTitle.ForeColor = titleBarActiveText;
			labelTitle.BackColor = buttonClose.BackColor = titleBarActive;
			buttonClose.ForeColor = titleBarActiveText;
			buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(titleBarActive);
			buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Light(titleBarActive);

			// install the keyboard handler
			keyboardService?.ReplaceCommands();
		}

		/// <summary>
		/// Called from Leave. It returns early while focus is still inside the editor; otherwise it
		/// paints the inactive colours and puts back the original commands.
		/// </summary>
		protected void Deactivate()
		{
			if (this.ContainsFocus)
				return;

			labelTitle.ForeColor = titleBarInactiveText;
			labelTitle.BackColor = buttonClose.BackColor = titleBarInactive;
			buttonClose.ForeColor = titleBarInactiveText;
			buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(titleBarInactive);
			buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Light(titleBarInactive);

			// remove the keyboard handler.
			keyboardService?.RestoreCommands();
		}

		/// <summary>
		/// Copies the stored title into the label, then claims the host's single-editor slot.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			labelTitle.Text = _title;

			RegisterSingleDockedEditor();
		}

		/// <summary>
		/// Each designer host uses one and only one DockedEditorControl.
		/// </summary>
		private void RegisterSingleDockedEditor()
		{
			// Disposes any editor already registered for this host and removes its entry before
			// adding this one. The disposal also restores commands on the shared keyboard service.
			if (designerHost != null)
			{
				var dockedEditor = (DockedEditor)designerHost.GetService(typeof(DockedEditor));
				if (dockedEditor != null)
				{
					dockedEditor.Dispose();

					designerHost.RemoveService(typeof(DockedEditor));
				}
				designerHost.AddService(typeof(DockedEditor), this);
			}
		}

		string _title = "";
		[Localizable(true)]
		public virtual string Title
		{
			get
			{
				return _title;
			}
			set
			{
				// Writes only on change, and pushes the value to the label once
				// InitializeComponent has created it.
				if (_title != value)
				{
					_title = value;
					if (labelTitle != null)
						labelTitle.Text = value;
				}
			}
		}

		/// <summary>
		/// Hidden while DockToFrame reparents it, then shown.
		/// </summary>
		public void Show()
		{
			Visible = false;

			DockToFrame();

			base.Show();
		}

		/// <summary>
		/// Docks the editor on the right side 
		/// of the root component container.
		/// </summary>
		private void DockToFrame()
		{
			// When this control is itself being designed, it is not docked.
			if (DesignMode)
				return;

			var control = designerHost.RootComponent as Control;
			if (control != null)
			{
				// The editor becomes a sibling of the root control's parent, one position after
				// that parent in the container's child order. If the root is not a Control or has
				// no grandparent, the editor disposes itself below.
				var container = control.Parent != null ? control.Parent.Parent : null;
				if (container != null)
				{
					Dock = DockStyle.Right;
					Parent = container;
					container.Controls.SetChildIndex(this, container.Controls.GetChildIndex(control.Parent) + 1);
					// Clicking the container closes the editor.
					Parent.Click += Parent_Click;
					return;
				}
			}

			// failsafe
			Dispose();
		}

		/// <summary>
		/// Unhooks the parent click and restores the keyboard commands, since disposal may happen
		/// without Leave firing; RestoreCommands does nothing when not installed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (Parent != null)
					Parent.Click -= Parent_Click;

				// the Deactivate function was never called.
				keyboardService?.RestoreCommands();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Draws a one-pixel line down the left edge, in the column left free by Padding(1, 0, 0,
		/// 0).
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (borderPen == null)
				borderPen = new Pen(toolWindowBorder);

			e.Graphics.DrawLine(borderPen, 0, 0, 0, Height);
		}

		/// <summary>
		/// Closing is done by disposal, from a parent click or the close button.
		/// </summary>
		private void Parent_Click(object sender, EventArgs e)
		{
			Dispose();
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Dispose();
		}

		private void DockedEditor_Enter(object sender, EventArgs e)
		{
			Activate();
		}

		private void DockedEditor_Leave(object sender, EventArgs e)
		{
			Deactivate();
		}
	}
}
