/*
 * Tests the updater against a local S3 stub that one xUnit class fixture starts for every test in
 * the class. The fixture writes installer and notes files into a temporary bucket folder and
 * starts the Python stub. It reads the stub's port from its first output line and puts the URL in
 * AUTOUPDATER_S3_URL. Each test saves a Settings object to the user's settings file, then drives
 * the updater through Check, the private timer handler, the UpdateForm or a DownloadProgress. The
 * settings file that was there before the test is put back or deleted afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.AutoUpdater;
using Wisej.AutoUpdater.Controllers;
using Wisej.AutoUpdater.Model;
using Wisej.AutoUpdater.View;
using Xunit;

namespace Wisej.Tests.AutoUpdater
{
    // Starts the S3 stand-in (stubs/S3) on 127.0.0.1, any free port, over a temporary bucket folder and
    // points the updater at it. A list page holds two keys, so each list is read in several pages.
    public sealed class S3StandIn : IDisposable
    {
        /// <summary>
        /// Release 1.3.0 has only a .txt and 0.9.0 is older than the current version, so neither
        /// appears in the expected lists. The builds/ and beta/ keys show up only when all builds
        /// are checked. A .txt holds the release notes shown for the .exe of the same version.
        /// </summary>
        private static readonly string[] Keys =
        {
            "releases/Wisej-0.9.0.exe", "releases/Wisej-1.0.0.exe", "releases/Wisej-1.1.0.exe",
            "releases/Wisej-1.2.3.exe", "releases/Wisej-1.2.3.txt", "releases/Wisej-1.3.0.txt",
            "builds/Wisej-1.2.4.exe", "beta/Wisej-2.0.0-beta.exe"
        };

        /// <summary>
        /// The folder name is unique to each fixture instance, so two runs never write into the
        /// same bucket.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "s3-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;

        public S3StandIn()
        {
            foreach (var key in Keys)
            {
                // The first folder under root is the bucket, and each slash in a key becomes a
                // subfolder. Each file holds "installer " plus its key, which the download and
                // notes assertions read back.
                var path = Path.Combine(root, "downloads.example", key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "installer " + key);
            }

            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd drops a trailing slash, so GetDirectoryName climbs one level instead of only
            // removing the slash.
            while (!File.Exists(Path.Combine(dir, "stubs/S3/s3_stub.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));

            process = Process.Start(new ProcessStartInfo("python3",
                $"\"{Path.Combine(dir, "stubs/S3/s3_stub.py")}\" \"{root}\" --port 0 --max-keys 2")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Standard error is drained in the background so the stub cannot block on a full pipe.
            // Standard output is read only for its first line.
            process.BeginErrorReadLine();
            // For example, "listening on 54321" gives "54321".
            var port = process.StandardOutput.ReadLine().Split(' ').Last(); // "listening on PORT"
            Environment.SetEnvironmentVariable("AUTOUPDATER_S3_URL", "http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            // The process is waited on after the kill so its files are no longer in use when the
            // folder is deleted.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(root, true);
        }
    }

    // The updater's jobs against the S3 stand-in, without a licence. Each test writes the settings
    // it needs; the user's settings file is put back afterwards.
    public class UpdateManagerTests : IClassFixture<S3StandIn>, IDisposable
    {
        private static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TalleLia", "Wisej", "AutoUpdater.json");

        /// <summary>
        /// xUnit builds a new instance for each test, so this snapshot is taken before every test.
        /// </summary>
        private readonly string savedSettings = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;

        public void Dispose()
        {
            if (savedSettings != null)
                File.WriteAllText(SettingsFile, savedSettings);
            else
                File.Delete(SettingsFile);
        }

        /// <summary>
        /// Each build is formatted as its version and type, for example "1.2.3 Release".
        /// </summary>
        private static string[] List(UpdateManager manager) =>
            manager.Builds.Select(b => b.Version + " " + b.BuildType).ToArray();

        /// <summary>
        /// Timer_Tick is private, so it is invoked by reflection with a null sender.
        /// </summary>
        private static void Tick(UpdateManager manager) =>
            typeof(UpdateManager).GetMethod("Timer_Tick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(manager, new object[] { null, EventArgs.Empty });

        [Fact]
        public void Check_lists_the_releases_newer_than_the_current_version_newest_first_and_pops_up()
        {
            // Default settings give a current version of 1.0.0, so only 1.1.0 and 1.2.3 qualify.
            new Settings().Save();
            var manager = new UpdateManager();
            var popups = 0;
            manager.NewBuildDetected += (s, e) => popups++;

            manager.Check();

            Assert.Equal(new Version(1, 0, 0, 0), new Settings().CurrentVersion);
            Assert.Equal(new[] { "1.2.3 Release", "1.1.0 Release" }, List(manager));
            // The whole check raises one popup, not one for each build.
            Assert.Equal(1, popups);
            var settings = new Settings();
            settings.Load();
            // LastVersion records the newest build found, which a later timer check compares
            // against.
            Assert.Equal(new Version(1, 2, 3), settings.LastVersion);
        }

        [Fact]
        public void All_builds_merges_development_and_beta_builds_newest_first_none_covered_without_a_licence()
        {
            // CheckAllBuilds adds the development and beta keys to the release list.
            new Settings { CheckAllBuilds = true }.Save();
            var manager = new UpdateManager();

            manager.Check();

            Assert.Equal(new[] { "2.0.0 Beta", "1.2.4 Development", "1.2.3 Release", "1.1.0 Release" }, List(manager));
            // Without a licence no build is reported as Valid.
            Assert.All(manager.Builds, b => Assert.NotEqual(BuildLicenseStatus.Valid, b.Status));
        }

        [Fact]
        public void The_timer_checks_when_due_for_builds_newer_than_the_last_reported_one()
        {
            // A frequency of 1 with a last run two hours ago makes the check due. Because
            // LastVersion is 1.1.0, only 1.2.3 is listed.
            new Settings { FrequencyID = 1, LastRun = DateTime.Now.AddHours(-2), LastVersion = new Version(1, 1, 0) }.Save();
            var manager = new UpdateManager();
            var popups = 0;
            manager.NewBuildDetected += (s, e) => popups++;

            Tick(manager);
            Assert.Equal(new[] { "1.2.3 Release" }, List(manager));
            Assert.Equal(1, popups);

            // the check just ran: the next is an hour away.
            Tick(manager);
            // The first tick updated the last run, so the second tick raises no popup.
            Assert.Equal(1, popups);
        }

        [Fact]
        public void The_build_list_shows_the_release_notes_of_the_selected_build_and_none_for_one_without()
        {
            new Settings().Save();
            using (var form = new UpdateForm())
            {
                // showing the window checks for builds and selects the newest.
                form.Show();
                // The list and the notes box are private fields of the form, so they are read by
                // reflection.
                var list = (ListView)typeof(UpdateForm).GetField("listViewBuilds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                var notes = (TextBox)typeof(UpdateForm).GetField("textBoxNotes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                Assert.Equal("1.2.3", list.SelectedItems[0].Text);
                // The notes come from the .txt file of the selected version.
                Assert.Equal("installer releases/Wisej-1.2.3.txt", notes.Text);

                list.Items[1].Selected = true;
                Assert.Equal("1.1.0", list.SelectedItems[0].Text);
                // 1.1.0 has no .txt, so the notes box is cleared.
                Assert.Equal("", notes.Text);
            }
        }

        [Fact]
        public void Download_saves_the_installer_into_the_downloads_folder()
        {
            AsyncCompletedEventArgs result = null;
            var progress = new DownloadProgress();

            // the download completes on the UI thread, as in the tray program's message loop.
            var context = System.Threading.SynchronizationContext.Current;
            // The previous context is put back in the finally block, so later code on this thread
            // does not inherit this one.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            try { progress.Download(null, UpdateManager.S3Url("releases/Wisej-1.2.3.exe"), e => result = e); }
            finally { System.Threading.SynchronizationContext.SetSynchronizationContext(context); }

            try
            {
                Assert.Null(result.Error);
                Assert.False(result.Cancelled);
                Assert.Equal(Path.Combine(KnownFolders.GetPath(KnownFolder.Downloads), "Wisej-1.2.3.exe"), progress.FilePath);
                Assert.Equal("installer releases/Wisej-1.2.3.exe", File.ReadAllText(progress.FilePath));
            }
            finally
            {
                // The file lands in the user's real Downloads folder, so it is removed even when
                // an assertion fails.
                File.Delete(progress.FilePath);
            }
        }
    }
}
