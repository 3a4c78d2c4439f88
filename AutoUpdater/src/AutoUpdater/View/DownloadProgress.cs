/*
 * Downloads a file into the user's Downloads folder while showing a modal progress dialog.
 * WebClient progress events update the bar and the status text. On completion the dialog closes
 * and the caller's callback receives the result. Cancel requests an asynchronous stop, which still
 * ends in the completion event.
 */
using Wisej.AutoUpdater.Properties;
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.ComponentModel;

namespace Wisej.AutoUpdater.View
{
    public partial class DownloadProgress : Form
    {
        WebClient client;
        Action<AsyncCompletedEventArgs> _callback;

        public DownloadProgress()
        {
            InitializeComponent();
            // The field is set here because the status text format is read from it on each
            // progress event.
            resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
        }

        public string FilePath { get; private set; }

        /// <summary>
        /// ShowDialog blocks until the completion handler closes the form; any file already at the
        /// target path is deleted first.
        /// </summary>
        internal void Download(Form owner, string url, Action<AsyncCompletedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");

            _callback = callback;

            // Download the Web resource and save it into the current filesystem folder.
            var fileName = Path.GetFileName(url);
            // The file name is the last segment of the URL, so a URL ending in setup.exe saves to
            // Downloads\setup.exe.
            var folder = KnownFolders.GetPath(KnownFolder.Downloads);
            this.FilePath = Path.Combine(folder, fileName);

            // delete the file if exists.
            if (File.Exists(this.FilePath))
                File.Delete(this.FilePath);

            labelFileName.Text = FilePath;

            client = new WebClient();
            client.DownloadFileCompleted += WebClientDownloadFileCompleted;
            client.DownloadProgressChanged += WebClientDownloadProgressChanged;
            // Started before ShowDialog, so the progress handlers update this form while it is
            // shown.
            client.DownloadFileAsync(new Uri(url), this.FilePath);

            this.ShowDialog(owner);
        }

        void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            // The resource string is a format that takes the percentage, such as 42.
            labelStatus.Text = string.Format(resources.GetString("labelStatus.Text"), e.ProgressPercentage);
        }

        void WebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Closing ends the ShowDialog in Download, and the callback then runs inside this
            // handler.
            Close();
            _callback.Invoke(e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The cancel takes effect later, when the completion event reports Cancelled;
            // disabling the button stops repeated requests.
            client.CancelAsync();
            buttonCancel.Enabled = false;
        }
    }
}
