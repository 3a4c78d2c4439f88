using System;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// Shows every image of the current theme as a <see cref="PreviewImageBox"/>; clicking a box
	/// selects it.
	/// </summary>
	internal class PreviewImages : UserControl
	{
		private readonly FlowLayoutPanel panel;
		private PreviewImageBox _selectedIconBox;

		public PreviewImages()
		{
			this.panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(8) };
			this.Controls.Add(this.panel);
		}

		/// <summary>
		/// Gets or sets the selected image box.
		/// </summary>
		public PreviewImageBox SelectedIconBox
		{
			get { return _selectedIconBox; }
			set
			{
				// Setting the same box again does nothing; the old box is deselected before the
				// new one is selected.
				if (_selectedIconBox != value)
				{
					if (_selectedIconBox != null)
						_selectedIconBox.Selected = false;

					_selectedIconBox = value;

					if (_selectedIconBox != null)
						_selectedIconBox.Selected = true;
				}
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// In the designer, no theme events are hooked and no images are loaded.
			if (this.DesignMode)
				return;

			ThemeBuilder.ThemeChanged += ThemeBuilder_ThemeChanged;
			// Edits use the same handler, so any change to the theme rebuilds every box.
			ThemeBuilder.ThemeModified += ThemeBuilder_ThemeChanged;
			LoadImages();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Remove the handlers hooked in OnCreateControl so theme events no longer reach a
				// disposed control.
				ThemeBuilder.ThemeChanged -= ThemeBuilder_ThemeChanged;
				ThemeBuilder.ThemeModified -= ThemeBuilder_ThemeChanged;
			}
			base.Dispose(disposing);
		}

		private void ThemeBuilder_ThemeChanged(object sender, EventArgs e)
		{
			LoadImages();
		}

		private void LoadImages()
		{
			// The selection is cleared before its box is disposed.
			this.SelectedIconBox = null;
			// Layout is suspended while the boxes are replaced and runs once at the end.
			this.panel.SuspendLayout();

			foreach (Control box in this.panel.Controls)
				box.Dispose();
			this.panel.Controls.Clear();

			var theme = ThemeBuilder.CurrentTheme;
			if (theme?.Images is DynamicObject images)
			{
				foreach (var image in images)
				{
					// baseUrl is the folder of the relative image urls, not an image.
					if (image.Name == "baseUrl")
						continue;

					var box = new PreviewImageBox(image.Name, Convert.ToString(image.Value));
					box.SetSize(new Size(64, 64));
					this.panel.Controls.Add(box);
				}
			}

			this.panel.ResumeLayout();
		}
	}
}
