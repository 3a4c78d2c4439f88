/*
 * Window of the updater: it runs a check through the update manager, lists the builds found with
 * their licence coverage, shows the selected build's release notes and downloads its installer.
 * The static entry points all go through Open, which keeps one window and brings it to the front.
 * Settings are read again from disk before each list, settings panel or save. The settings panel
 * lies over the list and is hidden whenever a list is shown or a check starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Wisej.AutoUpdater.Controllers;
using Wisej.AutoUpdater.Model;
using Wisej.AutoUpdater.Properties;

namespace Wisej.AutoUpdater.View
{
	/// <summary>
	/// Lists the builds newer than the installed version, marks the ones the licence covers, shows the
	/// selected build's release notes and downloads its installer. Also holds the settings panel.
	/// </summary>
	public partial class UpdateForm : Form
	{
		// the window opened from the tray, one at a time.
		private static UpdateForm instance;

		private UpdateManager updateManager;
		private Settings settings = new Settings();
		/// <summary>
		/// True when the form is built directly, so OnLoad checks at once; Open clears it because
		/// its callers choose what the window shows.
		/// </summary>
		private bool checkOnLoad = true;

		public UpdateForm()
		{
			InitializeComponent();

			this.updateManager = new UpdateManager();
			this.comboFrequency.Items.AddRange(CheckFrequency.Frequencies);
		}

		/// <summary>
		/// Shows the window and checks for new builds now.
		/// </summary>
		public static void ShowForm()
		{
			// Open creates the window without a check on load, so this call makes exactly one
			// check.
			Open().CheckNow();
		}

		/// <summary>
		/// Shows the window with the settings panel.
		/// </summary>
		public static void ShowSettingsPanel()
		{
			Open().ShowSettings();
		}

		/// <summary>
		/// Shows the window with the builds the update manager found.
		/// </summary>
		internal static void ShowBuilds(UpdateManager updateManager)
		{
			Open().ShowList(updateManager.Builds);
		}

		/// <summary>
		/// A closed window is disposed, so a new one is created and shown; otherwise the open one
		/// is only activated.
		/// </summary>
		private static UpdateForm Open()
		{
			if (instance == null || instance.IsDisposed)
			{
				instance = new UpdateForm() { checkOnLoad = false };
				instance.Show();
			}

			instance.Activate();
			return instance;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (this.checkOnLoad)
				CheckNow();
		}

		private void CheckNow()
		{
			this.panelSettings.Visible = false;
			this.labelStatus.Text = "Checking...";
			this.Cursor = Cursors.WaitCursor;
			// DoEvents repaints the status text and the wait cursor before Check blocks the UI
			// thread.
			Application.DoEvents();
			try
			{
				this.updateManager.Check();
				this.labelStatus.Text = "";
				ShowList(this.updateManager.Builds);
			}
			catch (Exception ex)
			{
				// On failure the message goes to the status line and the list from the previous
				// check stays as it was.
				this.labelStatus.Text = ex.Message;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void ShowList(Build[] builds)
		{
			// Loaded again so the titles follow the saved CheckAllBuilds choice, which the
			// settings panel may have changed.
			this.settings.Load();
			this.panelSettings.Visible = false;

			this.listViewBuilds.Items.Clear();
			this.textBoxNotes.Text = "";
			foreach (var build in builds)
			{
				var item = new ListViewItem(new[] {
					build.Version.ToString(),
					build.BuildType.ToString(),
					build.Status == BuildLicenseStatus.Valid ? "Covered" : "Not covered" });
				item.Tag = build;
				this.listViewBuilds.Items.Add(item);
			}
			// Selecting the first row raises SelectedIndexChanged, which loads that build's notes.
			if (this.listViewBuilds.Items.Count > 0)
				this.listViewBuilds.Items[0].Selected = true;

			if (builds.Length == 0)
			{
				this.labelTitle.Text = "No new builds";
				this.labelVersion.Text = "Current version " + this.settings.CurrentVersion;
			}
			else
			{
				this.labelTitle.Text = this.settings.CheckAllBuilds ? Resources.FoundNewBuilds : Resources.FoundNewReleases;
				// The version named here is that of the first build in the list, e.g. "… 2.5.3,
				// current version 2.5.1".
				this.labelVersion.Text =
					(this.settings.CheckAllBuilds ? Resources.LastBuildVersion : Resources.LastReleaseVersion)
					+ " " + builds[0].Version + ", current version " + this.settings.CurrentVersion;
			}
			// With no builds there is nothing to download, so the button stays disabled.
			this.buttonDownload.Enabled = builds.Length > 0;
		}

		private void listViewBuilds_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.textBoxNotes.Text = "";
			if (this.listViewBuilds.SelectedItems.Count == 0)
				return;

			// the notes of a build are a .txt beside its installer; a build without one shows none.
			var key = Path.ChangeExtension(((Build)this.listViewBuilds.SelectedItems[0].Tag).Key, ".txt");
			// A key "builds/setup.exe" gives "builds/setup.txt"; the notes are read only when that
			// object exists.
			if (UpdateManager.S3ReadFileInfo(key).Exists)
				this.textBoxNotes.Text = UpdateManager.S3ReadObject(key);
		}

		private void ShowSettings()
		{
			this.settings.Load();
			// FirstOrDefault gives null for an ID not in the list, which leaves the combo empty.
			this.comboFrequency.SelectedItem = CheckFrequency.Frequencies.FirstOrDefault(o => o.ID == this.settings.FrequencyID);
			this.checkBoxAutoRun.Checked = this.settings.AutoRun;
			this.checkBoxAllBuilds.Checked = this.settings.CheckAllBuilds;
			this.panelSettings.Visible = true;
			this.panelSettings.BringToFront();
		}

		private void buttonCheck_Click(object sender, EventArgs e)
		{
			CheckNow();
		}

		private void buttonSettings_Click(object sender, EventArgs e)
		{
			if (this.panelSettings.Visible)
				this.panelSettings.Visible = false;
			else
				ShowSettings();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Loaded first so the values this panel does not edit, such as LastVersion and
			// LastRun, are written back as the file holds them; an empty combo keeps the saved
			// frequency.
			this.settings.Load();
			if (this.comboFrequency.SelectedItem is CheckFrequency frequency)
				this.settings.FrequencyID = frequency.ID;
			this.settings.AutoRun = this.checkBoxAutoRun.Checked;
			this.settings.CheckAllBuilds = this.checkBoxAllBuilds.Checked;
			this.settings.Save();

			this.panelSettings.Visible = false;
			this.labelStatus.Text = "Settings saved.";
		}

		private void buttonDownload_Click(object sender, EventArgs e)
		{
			if (this.listViewBuilds.SelectedItems.Count == 0)
				return;

			var build = (Build)this.listViewBuilds.SelectedItems[0].Tag;
			var progress = new DownloadProgress();
			// The callback runs when the download ends; cancellation is checked before the error,
			// and the saved path is shown only on success.
			progress.Download(this, UpdateManager.S3Url(build.Key), args =>
			{
				if (args.Cancelled)
					this.labelStatus.Text = "Download cancelled.";
				else if (args.Error != null)
					this.labelStatus.Text = args.Error.Message;
				else
					this.labelStatus.Text = "Saved " + progress.FilePath;
			});
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
