/*
 * A fixed-size modal dialog with no control box that collects new-project options: which installed
 * .NET SDK versions (6 and up) to target alongside a fixed .NET 4.8 entry, whether to add a
 * viewport meta tag, and whether to add Docker support. On load it scans the SDK folder under the
 * 64-bit Program Files path and fills the checked list. After the dialog closes, read-only
 * properties expose the selections. A left-button press on the form's surface drags the window,
 * because the handler passes the click to Windows as a caption click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using File = System.IO.File;

namespace Wisej.Design.Wizards
{
	class StartupTargetsWizardUI : Form
	{
		/// <summary>
		/// List item for the targets box; ToString gives the shown text, e.g. ".NET 8 (net8.0)".
		/// </summary>
		class TargetFramework
		{
			public string Name { get; set; }

			public string Version { get; set; }

			public override string ToString() => Name + " (net" + this.Version + ")";
		}

		private System.Windows.Forms.Label labelSelectTargets;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.CheckedListBox targetsListBox;
		private System.Windows.Forms.CheckBox checkBoxNet48;
		private System.Windows.Forms.PictureBox pictureLogo;
		private System.Windows.Forms.Label labelTargetFrameworks;
		private System.Windows.Forms.Label labelAddViewport;
		private System.Windows.Forms.Label labelViewportDescription;
		private System.Windows.Forms.CheckBox checkBoxViewport;
		private System.Windows.Forms.Label labelDockerDescription;
		private System.Windows.Forms.Label labelDocker;
		private System.Windows.Forms.CheckBox checkBoxAddDocker;
		private System.Windows.Forms.Button buttonCancel;


		/// <summary>
		/// Used with SendMessage so Windows treats a client-area press as a press on the title bar.
		/// </summary>
		const int HTCAPTION = 0x2;
		const int WM_NCLBUTTONDOWN = 0xA1;


		#region import

		[DllImport("user32.dll")]
		static extern bool EnableWindow(IntPtr hWnd, bool enable);

		[DllImport("user32.dll")]
		private static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		#endregion

		#region UI events

		public StartupTargetsWizardUI()
		{
			this.InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			this.LoadAvailableFrameworks();

			base.OnLoad(e);
		}

		public bool AddDockerSupport => this.checkBoxAddDocker.Checked;

		public bool AddViewportMetaTag => this.checkBoxViewport.Checked;

		public string TargetFrameworks
		{
			get
			{
				var items = this.targetsListBox.CheckedItems;

				// The array has one extra slot so .NET 4.8 is always first. Checking 6.0 and 8.0
				// yields "net48;net6.0;net8.0".
				var selection = new TargetFramework[1 + items.Count];
				selection[0] = new TargetFramework() { Name = ".NET 4.8", Version = "48" };
				// This works because LoadAvailableFrameworks fills the list with TargetFramework
				// objects.
				items.CopyTo(selection, 1);

				return string.Join(";", selection.Select(x => $"net{x.Version}"));
			}
		}

		private void LoadAvailableFrameworks()
		{
			try
			{
				var targets = new List<TargetFramework>();
				// %ProgramW6432% expands to the 64-bit Program Files folder, so the 64-bit dotnet
				// install is the one scanned.
				var baseFolder = Path.Combine(Environment.ExpandEnvironmentVariables("%ProgramW6432%"), "dotnet\\sdk");
				foreach (var folder in Directory.GetDirectories(baseFolder))
				{
					var name = Path.GetFileName(folder);

					// The length check keeps Substring(0, 3) in range for folder names with fewer
					// than two dots.
					if (name.Length > 3)
					{
						// For "8.0.100" the dots are at 1 and 3, so version is "8.0". For
						// "10.0.100" it is "10.0". With fewer than two dots, minorDot is -1 and
						// the first three characters are used.
						var minorDot = name.IndexOf('.', name.IndexOf('.') + 1);
						var version = minorDot > 0 ? name.Substring(0, minorDot) : name.Substring(0, 3);

						// Invariant culture parses "8.0" the same on every locale, and non-numeric
						// folder names are skipped.
						if (float.TryParse(version, NumberStyles.Any, CultureInfo.InvariantCulture, out var floatVersion))
						{
							// Several feature bands such as 8.0.100 and 8.0.200 collapse into one
							// "8.0" entry.
							if (floatVersion >= 6 && !targets.Exists(t => t.Version == version))
								targets.Add(new TargetFramework() { Name = ".NET " + version.Split('.')[0], Version = version });
						}
					}
				}

				// If no SDK qualifies, the list is left unchanged.
				if (targets.Count > 0)
				{
					this.targetsListBox.Items.Clear();
					this.targetsListBox.Items.AddRange(targets.ToArray());
					// The first entry, in directory enumeration order, is checked by default.
					this.targetsListBox.SetItemChecked(0, true);

				}
			}
			catch { }
		}

		/// <summary>
		/// Text, sizes and positions come from the form's resources through ApplyResources.
		/// AcceptButton and CancelButton map Enter and Esc to the OK and Cancel buttons, whose
		/// DialogResult closes the modal dialog.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupTargetsWizardUI));
			this.labelSelectTargets = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.targetsListBox = new System.Windows.Forms.CheckedListBox();
			this.checkBoxNet48 = new System.Windows.Forms.CheckBox();
			this.pictureLogo = new System.Windows.Forms.PictureBox();
			this.labelTargetFrameworks = new System.Windows.Forms.Label();
			this.labelAddViewport = new System.Windows.Forms.Label();
			this.labelViewportDescription = new System.Windows.Forms.Label();
			this.checkBoxViewport = new System.Windows.Forms.CheckBox();
			this.labelDockerDescription = new System.Windows.Forms.Label();
			this.labelDocker = new System.Windows.Forms.Label();
			this.checkBoxAddDocker = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// labelSelectTargets
			// 
			resources.ApplyResources(this.labelSelectTargets, "labelSelectTargets");
			this.labelSelectTargets.Name = "labelSelectTargets";
			// 
			// labelDescription
			// 
			this.labelDescription.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// targetsListBox
			// 
			this.targetsListBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
			this.targetsListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.targetsListBox.CheckOnClick = true;
			this.targetsListBox.FormattingEnabled = true;
			resources.ApplyResources(this.targetsListBox, "targetsListBox");
			this.targetsListBox.Name = "targetsListBox";
			// 
			// checkBoxNet48
			// 
			resources.ApplyResources(this.checkBoxNet48, "checkBoxNet48");
			this.checkBoxNet48.Checked = true;
			this.checkBoxNet48.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxNet48.ForeColor = System.Drawing.Color.DimGray;
			this.checkBoxNet48.Name = "checkBoxNet48";
			this.checkBoxNet48.UseVisualStyleBackColor = true;
			// 
			// pictureLogo
			// 
			resources.ApplyResources(this.pictureLogo, "pictureLogo");
			this.pictureLogo.Name = "pictureLogo";
			this.pictureLogo.TabStop = false;
			// 
			// labelTargetFrameworks
			// 
			resources.ApplyResources(this.labelTargetFrameworks, "labelTargetFrameworks");
			this.labelTargetFrameworks.Name = "labelTargetFrameworks";
			// 
			// labelAddViewport
			// 
			resources.ApplyResources(this.labelAddViewport, "labelAddViewport");
			this.labelAddViewport.Name = "labelAddViewport";
			// 
			// labelViewportDescription
			// 
			this.labelViewportDescription.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.labelViewportDescription, "labelViewportDescription");
			this.labelViewportDescription.Name = "labelViewportDescription";
			// 
			// checkBoxViewport
			// 
			resources.ApplyResources(this.checkBoxViewport, "checkBoxViewport");
			this.checkBoxViewport.Name = "checkBoxViewport";
			this.checkBoxViewport.UseVisualStyleBackColor = true;
			// 
			// labelDockerDescription
			// 
			this.labelDockerDescription.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.labelDockerDescription, "labelDockerDescription");
			this.labelDockerDescription.Name = "labelDockerDescription";
			// 
			// labelDocker
			// 
			resources.ApplyResources(this.labelDocker, "labelDocker");
			this.labelDocker.Name = "labelDocker";
			// 
			// checkBoxAddDocker
			// 
			resources.ApplyResources(this.checkBoxAddDocker, "checkBoxAddDocker");
			this.checkBoxAddDocker.Name = "checkBoxAddDocker";
			this.checkBoxAddDocker.UseVisualStyleBackColor = true;
			// 
			// StartupTargetsWizardUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(251)))), ((int)(((byte)(251)))));
			this.CancelButton = this.buttonCancel;
			this.ControlBox = false;
			this.Controls.Add(this.checkBoxAddDocker);
			this.Controls.Add(this.labelDockerDescription);
			this.Controls.Add(this.labelDocker);
			this.Controls.Add(this.checkBoxViewport);
			this.Controls.Add(this.labelViewportDescription);
			this.Controls.Add(this.targetsListBox);
			this.Controls.Add(this.checkBoxNet48);
			this.Controls.Add(this.labelAddViewport);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.pictureLogo);
			this.Controls.Add(this.labelTargetFrameworks);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelSelectTargets);
			this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupTargetsWizardUI";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StartupProjectWizardUI_MouseDown);
			((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void StartupProjectWizardUI_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The form holds mouse capture after the press, so capture is released before the
				// system move loop starts.
				ReleaseCapture();
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
			}
		}

		#endregion
	}
}
