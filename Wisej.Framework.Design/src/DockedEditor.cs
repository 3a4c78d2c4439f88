#region Using directives.
///////////////////////////////////////////////////////////////////////////////
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

////////////////////////////////////////////////////////////////////////////////
#endregion

namespace Wisej.Design
{
	/// <summary>
	/// Reserved.
	/// </summary>
	internal partial class DockedEditor : UserControl
	{
		/// <summary>
		/// Docks beside the designer, takes colors from the IDE theme, and swaps the designer's
		/// keyboard commands while it holds focus.
		/// </summary>
		IComponent component;
		IDesignerHost designerHost;
		DockedEditorKeyboardService keyboardService;

		/// <summary>
		/// Defaults, kept for any key the theme does not supply.
		/// </summary>
		Color titleBarActive = SystemColors.ActiveCaption;
		Color titleBarActiveText = SystemColors.ActiveCaptionText;
		Color titleBarInactive = SystemColors.InactiveCaption;
		Color titleBarInactiveText = SystemColors.InactiveCaptionText;

		Color toolWindowBorder = Color.LightGray;
		Color toolWindowText = SystemColors.WindowText;
		Color toolWindowBackground = SystemColors.Window;
		Color toolWindowButtonHover = SystemColors.Highlight;
		Color toolWindowButtonDown = SystemColors.HotTrack;

		Pen borderPen;
		string _title = "";

		/// <summary>
		/// Initializes the DockedEditor component.
		/// </summary>
		public DockedEditor()
		{
			InitializeComponent();
			this.Text = "";
		}

		/// <summary>
		/// Initializes the DockedEditor component.
		/// </summary>
		public DockedEditor(IComponent component, ISite site = null) : this()
		{
			this.component = component;
			// An explicit site takes precedence over the component's own. With neither, GetService
			// throws.
			site = site == null ? component.Site : site;

			designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));

			// initialize custom keyboard handler
			keyboardService = (DockedEditorKeyboardService)GetService(typeof(DockedEditorKeyboardService));
			// One keyboard service is shared per designer host. The first editor creates and
			// registers it.
			if (keyboardService == null)
			{
				keyboardService = new DockedEditorKeyboardService(designerHost);
				designerHost.AddService(typeof(DockedEditorKeyboardService), keyboardService);
			}

			// get the theme colors
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarActiveGradientBeginColorKey"), ref titleBarActive);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveGradientBeginColorKey"), ref titleBarInactive);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarActiveTextColorKey"), ref titleBarActiveText);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("TitleBarInactiveTextColorKey"), ref titleBarInactiveText);

			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowBorderColorKey"), ref toolWindowBorder);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowTextColorKey"), ref toolWindowText);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowBackgroundColorKey"), ref toolWindowBackground);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonHoverActiveColorKey"), ref toolWindowButtonHover);
			GetThemeColor(VisualStudioUtils.GetEnvironmentColor("ToolWindowButtonDownColorKey"), ref toolWindowButtonDown);

			// apply the theme colors to the user control.
			this.ForeColor = this.toolWindowText;
			this.BackColor = this.toolWindowBackground;

			this.buttonClose.ForeColor = this.titleBarActiveText;
			this.buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Light(titleBarActive);
			this.buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Dark(titleBarActive);
			// The close glyph is recolored to match the title bar background.
			this.buttonClose.Image = VisualStudioUtils.GetThemedBitmap((Bitmap)buttonClose.Image, titleBarActive);
		}

		/// <summary>
		/// Retrieves a themed color.
		/// </summary>
		protected bool GetThemeColor(Object key, ref Color color)
		{
			var themeColor = VisualStudioUtils.GetThemedColor(key);
			if (themeColor.IsEmpty)
				return false;

			color = themeColor;

			return true;
		}

		/// <summary>
		/// Middleman
		/// </summary>
		protected object GetService(Type type)
		{
			if (designerHost != null)
				return designerHost.GetService(type);

			return null;
		}

		/// <summary>
		/// Does the work of the Enter event.
		/// </summary>
		protected void Activate()
		{
			// Title bar and command swap follow whether focus is actually inside the panel.
			if (!this.ContainsFocus)
				return;

			labelTitle.BackColor = titleBarActive;
			buttonClose.BackColor = titleBarActive;
			labelTitle.ForeColor = titleBarActiveText;
			buttonClose.ForeColor = titleBarActiveText;
			buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(titleBarActive);
			buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Light(titleBarActive);

			// Designer shortcuts are replaced only while this panel holds focus.
			if (keyboardService != null)
				keyboardService.ReplaceCommands();
		}

		/// <summary>
		/// Does the work of the Leave event.
		/// </summary>
		protected void Deactivate()
		{
			if (this.ContainsFocus)
				return;

			labelTitle.BackColor = titleBarInactive;
			buttonClose.BackColor = titleBarInactive;
			labelTitle.ForeColor = titleBarInactiveText;
			buttonClose.ForeColor = titleBarInactiveText;
			buttonClose.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(titleBarInactive);
			buttonClose.FlatAppearance.MouseOverBackColor = ControlPaint.Light(titleBarInactive);

			if (keyboardService != null)
				keyboardService.RestoreCommands();
		}

		/// <summary>
		/// Assign the Text and register this editor as the current running editor.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			labelTitle.Text = _title;
			RegisterSingleDockedEditor();
		}

		/// <summary>
		/// Only one DockedEditor can be visible at a time.
		/// </summary>
		private void RegisterSingleDockedEditor()
		{
			if (designerHost != null)
			{
				// The host keeps at most one editor. Disposing the previous one also restores its
				// commands.
				var editor = (DockedEditor)designerHost.GetService(typeof(DockedEditor));
				if (editor != null)
				{
					designerHost.RemoveService(typeof(DockedEditor));
					if (!editor.IsDisposed)
						editor.Dispose();
				}

				designerHost.AddService(typeof(DockedEditor), this);
			}
		}

		/// <summary>
		/// Gets or sets the title displayed in the title bar.
		/// </summary>
		[Localizable(true)]
		public virtual string Title
		{
			get
			{
				return _title;
			}
			set
			{
				if (_title != value)
				{
					_title = value;
					if (labelTitle != null)
						labelTitle.Text = value;
				}
			}
		}

		/// <summary>
		/// Sets this editor as visible and docked it to the designer.
		/// </summary>
		public new void Show()
		{
			// Hidden first so the panel never appears undocked. DockToFrame may dispose it
			// instead.
			this.Visible = false;
			DockToFrame();
			base.Show();
		}

		/// <summary>
		/// Docks this editor to the right of the visual designer.
		/// </summary>
		private void DockToFrame()
		{
			if (this.DesignMode)
				return;

			var control = designerHost.RootComponent as Control;
			if (control != null)
			{
				// The grandparent of the root control is the frame hosting the design surface.
				var parent = control.Parent != null ? control.Parent.Parent : null;
				if (parent != null)
				{
					this.Dock = System.Windows.Forms.DockStyle.Right;

					// move the page inside the parent panel and
					// after the base.

					this.Parent = parent;
					// Inserted just after the root control's parent in the child order so docking
					// lays it out beside that panel.
					parent.Controls.SetChildIndex(this, parent.Controls.GetChildIndex(control.Parent) + 1);
					// Clicking the frame outside the panel closes it.
					this.Parent.Click += Parent_Click;
					return;
				}
			}

			// With no frame to dock into, the editor is disposed instead of shown.
			base.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// detach from the parent
				if (this.Parent != null)
					this.Parent.Click -= Parent_Click;

				// Restores the designer's commands even when Leave never fired.
				if (keyboardService != null)
					keyboardService.RestoreCommands();
			}

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Draw the border on the left side.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (this.borderPen == null)
				this.borderPen = new Pen(this.toolWindowBorder);
			e.Graphics.DrawLine(borderPen, 0, 0, 0, this.Height);
		}

		/// <summary>
		/// Close the editor when the parent is clicked.
		/// </summary>
		private void Parent_Click(object sender, EventArgs e)
		{
			base.Dispose();
		}

		/// <summary>
		/// Closes the editor.
		/// </summary>
		private void buttonClose_Click(object sender, EventArgs e)
		{
			base.Dispose();
		}

		/// <summary>
		/// Swap keyboard services.
		/// </summary>
		private void DockedEditor_Enter(object sender, EventArgs e)
		{
			this.Activate();
		}

		/// <summary>
		/// Swap keyboard services.
		/// </summary>
		private void DockedEditor_Leave(object sender, EventArgs e)
		{
			this.Deactivate();
		}
	}
}
