/*
 * Shows progress while a complete project is received through a V6CommObject, then unpacks it into
 * the temp folder. Load calls DownloadCompleteFile, which checks the connection, primes the
 * progress bar and labels, attaches handlers to the comm object's progress, success and failure
 * events, and starts the transfer. The progress handler updates controls through the
 * InvokeRequired helpers, and the result handlers use Invoke for message boxes. On success
 * projectPath and xblPath are filled and DialogResult becomes OK; failure or cancel leaves Cancel.
 * Cancel, Escape and FormClosing all detach the three handlers.
 */
using System;
using System.Windows.Forms;
using SelroTor;
using QuameTix.Properties;
using QuameTix.JalvirixUtils;
using System.Drawing;
using MetroFramework;
using MetroFramework.Forms;

namespace QuameTix
{
    public partial class frmReceive : MetroForm
    {
        SelroTor.V6CommObject _mComm;
        /// <summary>
        /// Starts as the expected byte total and is then overwritten by the total reported in each
        /// progress event; it is the divisor for the percentage.
        /// </summary>
        int totalBytesRec;
        /// <summary>
        /// Holds the last file found in the extraction folder after a successful reception, or is
        /// cleared after a failed decompression.
        /// </summary>
        public string projectPath;
        /// <summary>
        /// Assigned only on success, with the temp path of the written configuration file.
        /// </summary>
        public string xblPath;

        /// <summary>
        /// Each delegate lets the matching helper below re-enter itself through Invoke with the
        /// same arguments.
        /// </summary>
        private delegate void CloseFormCallback(MetroForm myForm);
        private delegate void IncrementProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        private delegate void SetControlVisibleCallback(Control ctrl, bool visible);
        private delegate void SetMaximumProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb, int max);
        private delegate void SetTextInLabelCallback(Label l, string text, Font f, Color c);

        #region Asynchronous write thread

        /// <summary>
        /// Closes the current form
        /// </summary>
        /// <param name="myForm">Current form</param>
        public void CloseForm(MetroForm myForm)
        {
            // Invoke blocks the calling thread until the UI thread has run the call, so updates
            // are applied in the order they were requested.
            if (InvokeRequired)
            {
                CloseFormCallback d = new CloseFormCallback(CloseForm);
                Invoke(d, new object[] { myForm });
            }
            else
            {
                myForm.Close();
            }
        }

        /// <summary>
        /// Sets the maximum of the progress bar
        /// </summary>
        /// <param name="pb">Current progressBar</param>
        /// <param name="max">Maximum value</param>
        public void SetMaximumProgressBar(MetroFramework.Controls.MetroProgressBar pb, int max)
        {
            // The progress bar is a child of this form, so checking its thread and marshalling
            // through the form's Invoke reach the same UI thread.
            if (pb.InvokeRequired)
            {
                SetMaximumProgressBarCallback d = new SetMaximumProgressBarCallback(SetMaximumProgressBar);
                Invoke(d, new object[] { pb, max });
            }
            else
            {
                pb.Maximum = max;
                pb.Update();
            }
        }

        /// <summary>
        /// Increments the value of the progress bar
        /// </summary>
        /// <param name="pb">Current progressBar</param>
        public void IncrementProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                IncrementProgressBarCallback d = new IncrementProgressBarCallback(IncrementProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Advances by Step once per progress event, whatever byte count the event reports;
                // Update repaints immediately instead of waiting for the message loop.
                pb.Increment(pb.Step);
                pb.Update();
            }
        }

        /// <summary>
        /// Sets the text with the specified format in a label
        /// </summary>
        /// <param name="l">Current label</param>
        /// <param name="text">The new text to be displayed in the label</param>
        /// <param name="f">Font of the text</param>
        /// <param name="c">Color of the text</param>
        private void SetTextInLabel(Label l, string text, Font f, Color c)
        {
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                Invoke(d, new object[] { l, text, f, c });
            }
            else
            {
                // Font and colour are applied before the text so the single Update repaints with
                // the final style.
                l.Font = f;
                l.ForeColor = c;
                l.Text = text;
                l.Update();
            }
        }

        /// <summary>
        /// Sets the visibility of the control
        /// </summary>
        /// <param name="ctrl">Current control</param>
        /// <param name="visible">State of visibility. True=visible</param>
        public void SetControlVisible(Control ctrl, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlVisibleCallback d = new SetControlVisibleCallback(SetControlVisible);
                Invoke(d, new object[] { ctrl, visible });
            }
            else
            {
                ctrl.Visible = visible;
            }
        }

        #endregion Asynchronous write thread

        public frmReceive(V6CommObject mComm)
        {
            // Owner ties the dialog to the main window so it stays in front of it.
            Owner = Program.GetMainForm(null);
            _mComm = mComm;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void frmReceive_Load(object sender, EventArgs e)
        {
            TabOrderManager _tabOrderManager = new TabOrderManager(this);
            _tabOrderManager.SetTabOrder();

            // Load runs after the window handle exists, so handlers that call Invoke during the
            // transfer have a handle to marshal to.
            DownloadCompleteFile();
        }

        private void DownloadCompleteFile()
        {
            // Without a connection the form closes during its own Load with a Cancel result, and
            // no transfer is started.
            if (!_mComm.Connected)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_unableDownload, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
            else
            {
                pb_scan.Maximum = _mComm.totalReceptionBytes;
                pb_scan.Value = 0;
                // The Maximum is measured in bytes, so each progress event moves the bar 1024
                // units.
                pb_scan.Step = 1024;
                pb_scan.Visible = true;
                totalBytesRec = _mComm.totalReceptionBytes;

                l_percentScan.Text = "0 %";
                l_percentScan.Visible = true;

                l_info.Visible = true;
                l_info.Text = "Receiving project...";

                // Removing first and then adding leaves one subscription per handler if this runs
                // again; for a standard event, removing a handler that is not attached does
                // nothing.
                _mComm.IncrementReceiveData -= new EventHandler(UpdateReceptionProgressBar);
                _mComm.CompleteReceivedOK -= new EventHandler(CompleteReceivedOK);
                _mComm.CompleteReceivedNOK -= new EventHandler(CompleteReceivedNOK);

                _mComm.IncrementReceiveData += new EventHandler(UpdateReceptionProgressBar);
                _mComm.CompleteReceivedOK += new EventHandler(CompleteReceivedOK);
                _mComm.CompleteReceivedNOK += new EventHandler(CompleteReceivedNOK);

                pb_scan.Maximum = _mComm.totalReceptionBytes;
                // From here on, progress and the outcome are reported only through the three
                // events.
                _mComm.ReceiveCMPLTFile();
            }
        }

        private void CompleteReceivedOK(object sender, EventArgs e)
        {
            // Leftovers from an earlier reception under these fixed temp names are removed first.
            string path = System.IO.Path.GetTempPath() + "receivedFile.zip";
            string xblPath = System.IO.Path.GetTempPath() + "xblConfig.xbl";
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            if (System.IO.File.Exists(xblPath))
            {
                System.IO.File.Delete(xblPath);
            }
            string downloadPath = System.IO.Path.GetTempPath() + "LB";
            // The success event carries the whole received buffer as its sender.
            byte[] receivedData = (byte[])sender;
            // The buffer is split in two. The result of ExtractProjectData is written to
            // receivedFile.zip and opened as an archive, and the result of
            // ExtractXBLDataFromComplete is written to xblConfig.xbl.
            byte[] ZipData = ProjectUtils.ExtractXBLDataFromComplete(receivedData);
            byte[] xblData = ProjectUtils.ExtractProjectData(receivedData, 0);
            System.IO.File.WriteAllBytes(path, xblData);
            System.IO.File.WriteAllBytes(xblPath, ZipData);
            System.IO.Compression.ZipArchive z = null;
            try
            {
                z = System.IO.Compression.ZipFile.OpenRead(path);
                // The LB folder is wiped first because ExtractToDirectory throws if a target file
                // already exists.
                if (System.IO.Directory.Exists(downloadPath)) System.IO.Directory.Delete(downloadPath, true);
                System.IO.Compression.ZipFileExtensions.ExtractToDirectory(z, downloadPath);
            }
            catch
            {
                // Any failure while opening or extracting shows a message on the UI thread. It
                // deletes the zip and the partial folder, clears projectPath and returns without
                // setting DialogResult.
                if (z != null) z.Dispose();
                this.Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.error_uncompressProject, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }));
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                if (System.IO.Directory.Exists(downloadPath))
                {
                    System.IO.Directory.Delete(downloadPath, true);
                }
                projectPath = "";
                return;
            }
            // Each file in the folder is assigned in turn, so projectPath ends as the last one
            // listed; an empty folder leaves its previous value.
            foreach (var file in System.IO.Directory.GetFiles(System.IO.Path.GetTempPath() + "\\LB"))
                projectPath = file;

            // The archive is disposed before the zip is deleted, since an open archive keeps the
            // file in use. Only the xbl file is left in the temp folder.
            z.Dispose();
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            // For a form shown with ShowDialog, setting DialogResult ends the dialog.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // The local xblPath shadows this field inside the method, so the field is set
            // explicitly here.
            this.xblPath = xblPath;
        }

        private void CompleteReceivedNOK(object sender, EventArgs e)
        {
            string messageError;
            // The failure event carries a DataReceptionError value as its sender.
            SelroTor.Enums.DataReceptionError derror = (SelroTor.Enums.DataReceptionError)sender;
            // A Cancel result that is already set, as the cancel button does, means the user
            // aborted; the failure is only logged and no message is shown.
            if (DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                JalvirixLog.WriteError("frmReceive: Receive aborted");
                return;
            }
            switch (derror)
            {
                case SelroTor.Enums.DataReceptionError.NotConnected: messageError = "Not connected"; break;
                case SelroTor.Enums.DataReceptionError.NoReadyFromDevice: messageError = "Ready message not received from the device"; break;
                case SelroTor.Enums.DataReceptionError.InvalidDataToReceive: messageError = "Invalid or empty data received from the device"; break;
                // Only this case takes its text from resources; the others use fixed English text.
                case SelroTor.Enums.DataReceptionError.ReceivedActualProject: messageError = Resources.message_recProjInvalid; break;
                case SelroTor.Enums.DataReceptionError.NoOkFromDevice: messageError = "OK message not received from the device"; break;
                default: messageError = "Unknown error"; break;
            }
            if (!IsHandleCreated)//Explicitly ensure the handle is created before we call invoke for the first time 
                CreateControl();
            JalvirixLog.WriteError("frmReceive error: " + messageError);
            this.Invoke(new Action(() =>
            {
                MetroMessageBox.Show(this, Resources.message_errorTransfer + messageError, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }));
            // For a modal dialog, this ends it after the user dismisses the message.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void UpdateReceptionProgressBar(object s, EventArgs e)
        {
            int r, t = 1;
            // The sender is a "received;total" string. For example, "4096;10240" gives r=4096 and
            // t=10240; the maximum is reset to 10240 if it differs, and the label shows
            // 4096*100/10240 = 40 %.
            int.TryParse(s.ToString().Split(';')[0], out r);
            int.TryParse(s.ToString().Split(';')[1], out t);
            totalBytesRec = t;
            // Clamping r to the total keeps the percentage at no more than 100.
            if (r > totalBytesRec)
                r = totalBytesRec;
            // The maximum is reset only when the reported total changes, and it goes through the
            // marshalling helper.
            if (t != pb_scan.Maximum)
                SetMaximumProgressBar(pb_scan, t);
            IncrementProgressBar(pb_scan);
            int p = r * 100 / totalBytesRec;
            SetTextInLabel(l_percentScan, p.ToString() + " %", l_percentScan.Font, l_percentScan.ForeColor);
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Detaching before setting Cancel stops further progress and result events from
            // reaching a closing form.
            _mComm.CompleteReceivedNOK -= new EventHandler(CompleteReceivedNOK);
            _mComm.CompleteReceivedOK -= new EventHandler(CompleteReceivedOK);
            _mComm.IncrementReceiveData -= new EventHandler(UpdateReceptionProgressBar);
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void frmReceive_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape even when a child control has focus; a bare
            // Escape acts like the cancel button.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
                b_cancel_Click(null, null);
        }

        private void frmReceive_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The comm object outlives the dialog, so its handlers leave it however the dialog ends.
            _mComm.CompleteReceivedNOK -= new EventHandler(CompleteReceivedNOK);
            _mComm.CompleteReceivedOK -= new EventHandler(CompleteReceivedOK);
            _mComm.IncrementReceiveData -= new EventHandler(UpdateReceptionProgressBar);
        }
    }
}
