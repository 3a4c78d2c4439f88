using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design
{
	/// <summary>
	/// Bar of the design surface of a document (page, form, desktop, user control): picks the responsive
	/// profile being designed, resets a profile, and loads the theme the surface is rendered with.
	/// It is docked at the top of the surface that holds the document once the document is placed in it.
	/// </summary>
	internal class DesignSurfaceBar
	{
		private readonly DocumentDesigner designer;
		private readonly ToolStrip toolStrip;
		private readonly ToolStripComboBox profiles;
		private readonly ToolStripButton resetProfile;

		public DesignSurfaceBar(DocumentDesigner designer)
		{
			this.designer = designer;

			this.profiles = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = Resources.EditProfiles };
			this.profiles.DropDown += (s, e) => LoadProfiles();
			this.profiles.SelectedIndexChanged += (s, e) => SelectProfile();

			this.resetProfile = new ToolStripButton(Resources.ResetProfileTitle) { DisplayStyle = ToolStripItemDisplayStyle.Text };
			this.resetProfile.Click += (s, e) => ResetProfile();

			var selectTheme = new ToolStripButton(Resources.SelectTheme, Resources.loadTheme) { DisplayStyle = ToolStripItemDisplayStyle.Image };
			selectTheme.Click += (s, e) => SelectTheme();

			this.toolStrip = new ToolStrip(this.profiles, this.resetProfile, new ToolStripSeparator(), selectTheme)
			{
				Dock = DockStyle.Top,
				GripStyle = ToolStripGripStyle.Hidden
			};

			LoadProfiles();

			// the surface holding the document exists once the document is placed in it.
			var control = designer.Control;
			if (control.Parent != null)
				Attach(control.Parent);
			else
				control.ParentChanged += Control_ParentChanged;
		}

		private void Control_ParentChanged(object sender, EventArgs e)
		{
			var control = this.designer.Control;
			if (control.Parent != null)
			{
				control.ParentChanged -= Control_ParentChanged;
				Attach(control.Parent);
			}
		}

		private void Attach(Control surface)
		{
			surface.Controls.Add(this.toolStrip);
			this.toolStrip.Disposed += (s, e) => this.designer.Control.ParentChanged -= Control_ParentChanged;
			this.designer.Control.Disposed += (s, e) => this.toolStrip.Dispose();
		}

		private ResponsiveProfileService ProfileService
		{
			get { return this.designer.Component?.Site?.GetService(typeof(ResponsiveProfileService)) as ResponsiveProfileService; }
		}

		/// <summary>
		/// Lists the default profile followed by the project's profiles and selects the active one.
		/// </summary>
		internal void LoadProfiles()
		{
			var service = this.ProfileService;
			var names = new[] { Resources.DefaultProfile }
				.Concat(service?.Profiles?.Select(p => p.Name) ?? Enumerable.Empty<string>())
				.ToArray();

			var items = this.profiles.Items;
			items.Clear();
			items.AddRange(names);

			var active = service?.ActiveProfile;
			this.profiles.SelectedIndex = active == null ? 0 : Math.Max(0, Array.IndexOf(names, active, 1));
			this.resetProfile.Enabled = active != null;
		}

		/// <summary>
		/// Makes the selected profile the one being designed; the first item is the default profile.
		/// </summary>
		private void SelectProfile()
		{
			var service = this.ProfileService;
			if (service == null)
				return;

			var profile = this.profiles.SelectedIndex > 0 ? (string)this.profiles.SelectedItem : null;
			service.ActiveProfile = profile;
			this.resetProfile.Enabled = service.ActiveProfile != null;
		}

		/// <summary>
		/// Removes the values of the active profile from all the controls, after confirmation.
		/// </summary>
		private void ResetProfile()
		{
			var service = this.ProfileService;
			var profile = service?.ActiveProfile;
			if (profile == null)
				return;

			if (MessageBox.Show(Resources.ConfirmResetProfile, Resources.ResetProfileTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				service.DeleteProfile(profile);
		}

		/// <summary>
		/// Loads a theme file and renders the surface with it; the theme is remembered as the designer's default.
		/// </summary>
		private void SelectTheme()
		{
			using (var dialog = new OpenFileDialog { Title = Resources.OpenThemeFileTitle, Filter = "*.theme|*.theme" })
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return;

				try
				{
					var name = Path.GetFileNameWithoutExtension(dialog.FileName);
					var theme = new ClientTheme(name, File.ReadAllText(dialog.FileName)) { FilePath = dialog.FileName };
					ClientTheme.ThemesCache[name] = theme;
					DesignerUtils.SaveDefaultThemeToRegistry(theme);

					var host = this.designer.Component?.Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
					(host?.GetService(typeof(Wisej.Core.Design.IHtmlRenderingService)) as HtmlRenderingService)?.LoadTheme(name);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, Resources.OpenThemeError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
