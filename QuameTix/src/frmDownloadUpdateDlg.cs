/*
 * Starts an asynchronous download when the dialog is first shown, and the web client reports back
 * through progress and completion handlers that update the bar and then finish the job. The
 * completion handler either starts the file or moves it to the output path, and closes the dialog.
 * The cancel button and the closing handler stop a running transfer, and closing also disposes the
 * client, so every way out of the dialog releases it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;

namespace QuameTix
{
    /// <summary>
    /// Downloads one file from the server with a progress bar. With isUpdate true the file is the
    /// installer of a new version: it goes to the temporary folder and is started when the
    /// download ends. Otherwise it is saved to outputPath (a template file, for example).
    /// DialogResult is OK when the file is there, Cancel otherwise.
    /// </summary>
    public partial class frmDownloadUpdateDlg : MetroForm
    {
        private readonly string _downloadURL;
        private readonly bool _isUpdate;
        private readonly string _outputPath;
        /// <summary>
        /// Created in the Shown handler and set back to null when the form closes, so a null value
        /// means no transfer is running.
        /// </summary>
        private WebClient _webClient;
        /// <summary>
        /// Where the download is written before it is started or moved.
        /// </summary>
        private string _tempPath;

        public frmDownloadUpdateDlg(string downloadURL, bool isUpdate, string outputPath)
        {
            _downloadURL = downloadURL;
            _isUpdate = isUpdate;
            _outputPath = outputPath;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmDownloadUpdateDlg_Shown(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_downloadURL))
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            try
            {
                Uri uri = new Uri(_downloadURL);
                // The file keeps the name of the last segment of the URL path; a path such as
                // "/dir/" gives an empty name, which the fallback below replaces.
                string fileName = Path.GetFileName(uri.LocalPath);
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = "download.tmp";
                }
                _tempPath = Path.Combine(Path.GetTempPath(), fileName);
                l_file.Text = fileName;

                _webClient = new WebClient();
                _webClient.DownloadProgressChanged += OnDownloadProgressChanged;
                _webClient.DownloadFileCompleted += OnDownloadComplete;
                // Because the download starts on the UI thread, the client raises its events
                // through that thread's context, so the handlers can touch controls directly.
                _webClient.DownloadFileAsync(uri, _tempPath);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to download " + _downloadURL, ex);
                MetroMessageBox.Show(this, ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Clamping keeps the value inside the bar's 0 to 100 range.
            pb_download.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            l_percent.Text = pb_download.Value + " %";
        }

        private void OnDownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled transfer comes from the cancel button or the closing handler, which
            // already set the result and close the form.
            if (e.Cancelled)
            {
                return;
            }

            if (e.Error != null)
            {
                JalvirixLog.WriteError("Unable to download " + _downloadURL, e.Error);
                MetroMessageBox.Show(this, e.Error.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            try
            {
                if (_isUpdate)
                {
                    // The installer runs on its own; the caller closes this program.
                    Process.Start(new ProcessStartInfo(_tempPath) { UseShellExecute = true });
                }
                else
                {
                    // File.Move fails when the target already exists, so an older file at the
                    // output path is removed first.
                    if (File.Exists(_outputPath))
                    {
                        File.Delete(_outputPath);
                    }
                    File.Move(_tempPath, _outputPath);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to use the downloaded file " + _tempPath, ex);
                MetroMessageBox.Show(this, ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The result stays Cancel when the file could not be started or moved, but the
                // form still closes below.
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // CancelAsync is only called while a transfer is still running.
            if (_webClient != null && _webClient.IsBusy)
            {
                _webClient.CancelAsync();
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void frmDownloadUpdateDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by any path ends here, so the client is cancelled, disposed and cleared even
            // when the cancel button was not used.
            if (_webClient != null)
            {
                if (_webClient.IsBusy)
                {
                    _webClient.CancelAsync();
                }
                _webClient.Dispose();
                _webClient = null;
            }
        }
    }
}
