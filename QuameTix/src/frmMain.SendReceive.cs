/*
 * Drives sending a project to the connected device and reading one back, and also inserts rows
 * into the signals grid and shows a loading indicator. b_send_Click runs a fixed chain of checks:
 * connection and BLMode, then password, project, firmware compatibility and limitations. Each
 * check marks its status label and icon, and a failing check hides p_status and calls
 * SetSendReceiveButtonsConnected. If every check passes, it sends three setting strings and hands
 * off to SendComplete, SendProject or SendXBL. b_receive_Click makes sure a save path exists, asks
 * the device for INFO? and compares dates, then hands off to one of the Receive methods. The
 * transfers themselves are started on _mComm, and the complete-file results come back through
 * events subscribed here.
 */
using System;
using System.Windows.Forms;
using SelroTor;
using System.IO;
using QuameTix.JalvirixUtils;
using System.Net;
using QuameTix.Projects;
using MetroFramework;
using MetroFramework.Forms;
using System.Threading;
using System.Drawing;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        /// <summary>
        /// Shows progress as a series of steps inside p_status. The connection and project steps
        /// use bold while running, and swap to regular text plus a check image once passed.
        /// </summary>
        private void b_send_Click(object sender, EventArgs e)
        {

            p_status.Visible = true;

            // Hides every child of the status panel so that each step's label and icon appear only
            // when that step is reached.
            foreach (var item in p_status.Controls)
            {
                (item as Control).Visible = false;
            }

            // Both buttons stay disabled until a failure path or the transfer outcome calls
            // SetSendReceiveButtonsConnected again, so a second click cannot start another
            // transfer meanwhile.
            b_send.Enabled = false;
            b_Receive.Enabled = false;

            l_checkConnected.Visible = true;
            l_checkConnected.Font = new Font(l_checkConnected.Font, FontStyle.Bold);
            // Update() repaints at once, because this handler keeps the UI thread busy and the
            // bold step would otherwise not show until it returns.
            l_checkConnected.Update();

            if (_mComm.Connected == false || _mComm.BLMode == true)
            {
                // Connected is tested first, so a device that is both disconnected and in BLMode
                // gets the connect message rather than the BLMode one.
                if (_mComm.Connected == false)
                {
                    MetroMessageBox.Show(this, Properties.Resources.message_connectDevice, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (_mComm.BLMode == true)
                {
                    MetroMessageBox.Show(this, Properties.Resources.message_BLMode, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                pb_checkConnected.Visible = true;
                pb_checkConnected.BackgroundImage = Properties.Resources.error;
                pb_checkConnected.Update();

                p_status.Focus();
                p_status.Visible = false;

                // Buttons are restored according to whether the device is still connected.
                SetSendReceiveButtonsConnected(_mComm.Connected);
                return;
            }

            l_checkConnected.Font = new Font(l_checkConnected.Font, FontStyle.Regular);
            l_checkConnected.Update();
            pb_checkConnected.BackgroundImage = JalvirixOem.CheckLanguageImage;
            pb_checkConnected.Visible = true;
            pb_checkConnected.Update();


            l_checkProject.Visible = true;
            l_checkProject.Font = new Font(l_checkProject.Font, FontStyle.Bold);
            l_checkProject.Update();


            // The password is read from the configuration text box. On failure, main tab 1 and its
            // config sub-tab 0 are selected so the user lands on the password field.
            if (!CheckPasswordIntegrity(tb_configPwd.Text))
            {

                MetroMessageBox.Show(this, Properties.Resources.message_projectPwdNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                ct_mainControlTab.SelectedTab = ct_mainControlTab.TabPages[1];
                ct_configControlTab.SelectedTab = ct_configControlTab.TabPages[0];
                tb_configPwd.Focus();
                p_status.Focus();
                p_status.Visible = false;


                SetSendReceiveButtonsConnected(_mComm.Connected);
                return;
            }

            //Check project OK
            int wrongEntry = -1;
            // wrongEntry starts at -1 and is set by CheckProject through ref to the zero-based
            // index of the failing signal. typeError and errorString say how to report it.
            ErrorCheckProject typeError;
            string errorString;
            if (!mProject.CheckProject(ref wrongEntry, cb_configDHCP.Checked, out typeError, out errorString))
            {
                // GENERAL and LICENSE show the text returned by the check, NO_SIGNALS shows a
                // fixed resource message, and SIGNAL shows no error icon but points the user at
                // the row instead. Any other typeError value shows nothing but still ends the send
                // below.
                switch (typeError)
                {
                    case ErrorCheckProject.GENERAL:
                        pb_checkProject.Visible = true;
                        pb_checkProject.BackgroundImage = Properties.Resources.error;
                        pb_checkProject.Update();

                        MetroMessageBox.Show(this, errorString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        break;
                    case ErrorCheckProject.LICENSE:
                        pb_checkProject.Visible = true;
                        pb_checkProject.BackgroundImage = Properties.Resources.error;
                        pb_checkProject.Update();

                        MetroMessageBox.Show(this, errorString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        break;
                    case ErrorCheckProject.NO_SIGNALS:
                        pb_checkProject.Visible = true;
                        pb_checkProject.BackgroundImage = Properties.Resources.error;
                        pb_checkProject.Update();

                        MetroMessageBox.Show(this, Properties.Resources.message_projectNoSignals, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        break;
                    case ErrorCheckProject.SIGNAL:
                        // The object number shown is one-based, so wrongEntry 4 is reported as
                        // object 5.
                        MetroMessageBox.Show(this, Properties.Resources.message_projectNOK + " " + errorString + ". " + Properties.Resources.message_CheckObject + " " + (wrongEntry + 1), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        dgv_signals.ClearSelection();
                        foreach (DataGridViewRow row in dgv_signals.Rows)
                        {
                            // Rows are matched by the number in their first cell, not by position,
                            // and every row whose number equals wrongEntry + 1 gets selected.
                            if (System.Convert.ToInt32(row.Cells[0].Value) == wrongEntry + 1)
                            {
                                int rowCount = dgv_signals.DisplayedRowCount(true);
                                int firstDisplayedRowIndex = dgv_signals.FirstDisplayedScrollingRowIndex;

                                // Scrolls only when the index falls outside the shown window. With
                                // the first shown row at 10 and 20 rows displayed, wrongEntry 4 or
                                // 35 scrolls, while 15 leaves the grid where it is.
                                if (wrongEntry < firstDisplayedRowIndex || wrongEntry > (firstDisplayedRowIndex + rowCount))
                                {
                                    dgv_signals.FirstDisplayedScrollingRowIndex = wrongEntry;
                                }

                                row.Selected = true;
                            }
                        }

                        // Switches to main tab 2, where the signals grid is.
                        ct_mainControlTab.SelectedTab = ct_mainControlTab.TabPages[2];

                        break;
                }

                p_status.Focus();
                p_status.Visible = false;

                SetSendReceiveButtonsConnected(_mComm.Connected);
                return;
            }

            //Check compatibility of maps box firmware with project.
            if (!mProject.CheckBWCompatibility(connectedDevice))
            {
                // An incompatible firmware is only a warning: answering Yes carries on, and any
                // other answer cancels the send.
                if (MetroMessageBox.Show(this, Properties.Resources.message_fwCompError, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    p_status.Visible = false;

                    SetSendReceiveButtonsConnected(_mComm.Connected);
                    return;
                }
            }

            string msgLimitation = "";
            // A true result means a limitation was found and msgLimitation has been filled. In
            // that case the message is shown and the send stops.
            if (mProject.CheckLowLimitations(connectedDevice, ref msgLimitation))
            {

                MetroMessageBox.Show(this, msgLimitation, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                p_status.Visible = false;

                SetSendReceiveButtonsConnected(_mComm.Connected);
                return;
            }

            l_checkProject.Font = new Font(l_checkProject.Font, FontStyle.Regular);
            l_checkProject.Update();
            pb_checkProject.BackgroundImage = JalvirixOem.CheckLanguageImage;
            pb_checkProject.Visible = true;
            pb_checkProject.Update();

            pb_transferXBL.ProgressBarStyle = ProgressBarStyle.Continuous;
            pb_transferXBL.Value = 0;

            // Each setting is sent twice, once with "0" and the internal prefix and once with "1"
            // and the external prefix. SPONS, COMMS and DEBUG are all set to 0 before any file
            // transfer starts.
            SendStringToDevice("0" + mProject.GetInternalPrefix() + ":SPONS=0");
            SendStringToDevice("1" + mProject.GetExternalPrefix() + ":SPONS=0");

            SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=0");
            SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=0");

            SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=0");
            SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=0");

            // SendXBL is the fallback when neither the complete nor the project radio button is
            // checked.
            if (rb_sendComplete.Checked)
            {
                SendComplete();
            }
            else if (rb_sendProject.Checked)
            {
                SendProject();
            }
            else
            {
                SendXBL();
            }

            // Runs after whichever send method returns, including their early-return paths. The
            // regular font is built from l_checkGeneration's font.
            l_checkSending.Font = new Font(l_checkGeneration.Font, FontStyle.Regular);
            l_checkSending.Update();
        }

        /// <summary>
        /// Generates the XBL image from mProject and connectedDevice, and ends the send if the
        /// result is null or empty. Otherwise it sizes the progress bar in bytes and starts the
        /// transfer.
        /// </summary>
        private void SendXBL()
        {
            l_checkGeneration.Visible = true;
            l_checkGeneration.Font = new Font(l_checkGeneration.Font, FontStyle.Bold);
            l_checkGeneration.Update();

            //Generate XBL
            l_bytesSent.Text = "Creating XBL File...";
            byte[] PFile = JalvirixXBL.GenerateXBLFile(mProject, connectedDevice);

            if (PFile == null || PFile.Length == 0)
            {
                // The error box is owned by the first open form, not by this form.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                SetSendReceiveButtonsConnected(_mComm.Connected);
                p_status.Visible = false;
                return;
            }

            //Send XBL or project or complete
            l_checkGeneration.Font = new Font(l_checkGeneration.Font, FontStyle.Regular);
            l_checkGeneration.Update();
            pb_checkGeneration.Visible = true;
            pb_checkGeneration.Update();

            l_checkSending.Visible = true;
            pb_transferXBL.Visible = true;

            l_checkSending.Font = new Font(l_checkGeneration.Font, FontStyle.Bold);
            l_checkSending.Update();

            pb_transferXBL.Value = 0;
            pb_transferXBL.Maximum = PFile.Length;
            // With Maximum set to the byte count, each PerformStep advances the bar by 1024 bytes.
            pb_transferXBL.Step = 1024;
            // TotalBytesForSend is the denominator shown in the "sent 0 / N" label and kept for
            // later progress updates.
            TotalBytesForSend = PFile.Length;
            l_transfering.Text = Properties.Resources.transfer_process;
            l_transfering.Visible = true;
            l_bytesSent.Visible = true;
            l_bytesSent.Text = Properties.Resources.transfer_bytesSent + " 0 / " + TotalBytesForSend.ToString();

            _mComm.SendXBLFile(PFile, true);
        }

        /// <summary>
        /// Sends the XBL image and the zipped saved project as one buffer. The project must exist
        /// on disk first, because the zip is built from saveProjectPath.
        /// </summary>
        private void SendComplete()
        {
            l_checkGeneration.Visible = true;
            l_checkGeneration.Font = new Font(l_checkGeneration.Font, FontStyle.Bold);
            l_checkGeneration.Update();

            //Generate XBL
            l_bytesSent.Text = "Creating XBL File...";

            //Select project
            string pathSave = "";

            // The dialog opens only when no path is stored yet. A chosen path is stored, and its
            // directory is passed to SetSaveProjectPath.
            if (string.IsNullOrEmpty(saveProjectPath))
            {
                pathSave = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, FileUtils.EDialogFilter.ProjectFile, "Save file", true, tb_configName.Text,new string[] { PROJECT_EXTENSION });
            }

            if (!string.IsNullOrEmpty(pathSave))
            {
                saveProjectPath = pathSave;
                SetSaveProjectPath(Path.GetDirectoryName(saveProjectPath));
            }

            // Still having no path here means the dialog was cancelled, so the send ends.
            if (string.IsNullOrEmpty(saveProjectPath))
            {
                SetSendReceiveButtonsConnected(_mComm.Connected);
                p_status.Visible = false;
                return;
            }

            // Now we have a filePath
            saveFileName = Path.GetFileName(saveProjectPath);

            // Check if all objects tabpages have been saved
            SaveConfiguration();



            // Check of file has been saved
            if (!File.Exists(saveProjectPath))
            {
                SetSendReceiveButtonsConnected(_mComm.Connected);

                p_status.Visible = false;
                return;
            }


            // Cambiar el título de los needSave
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);


            byte[] xblFile = JalvirixXBL.GenerateXBLFile(mProject, connectedDevice);

            if (xblFile == null || xblFile.Length == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                SetSendReceiveButtonsConnected(_mComm.Connected);
                p_status.Visible = false;
                return;
            }


            l_checkGeneration.Font = new Font(l_checkGeneration.Font, FontStyle.Regular);
            l_checkGeneration.Update();
            pb_checkGeneration.Visible = true;
            pb_checkGeneration.BackgroundImage = JalvirixOem.CheckLanguageImage;
            pb_checkGeneration.Update();

            // An archive above MAX_ZIPLENGHT is logged as a warning and refused before anything is
            // sent.
            byte[] projectFile = JalvirixXBL.CompressProjectFile(saveProjectPath, saveFileName);

            if (projectFile.Length > MAX_ZIPLENGHT)
            {
                JalvirixLog.WriteWarning(String.Format("Zip Lenght is bigger than {0}. ZipLenght = {1}", MAX_ZIPLENGHT, projectFile.Length.ToString()), ActionType.Zip);
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_maxFileBytes, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                SetSendReceiveButtonsConnected(_mComm.Connected);
                p_status.Visible = false;
                return;
            }


            //project merge

            byte[] PFile = new byte[xblFile.Length + projectFile.Length];

            TotalBytesForSend = PFile.Length;

            System.Buffer.BlockCopy(xblFile, 0, PFile, 0, xblFile.Length);
            System.Buffer.BlockCopy(projectFile, 0, PFile, xblFile.Length, projectFile.Length);

            l_checkSending.Visible = true;
            pb_checkGeneration.BackgroundImage = JalvirixOem.CheckLanguageImage;
            pb_transferXBL.Visible = true;

            l_checkSending.Font = new Font(l_checkGeneration.Font, FontStyle.Bold);
            l_checkSending.Update();

            pb_transferXBL.Value = 0;
            pb_transferXBL.Maximum = TotalBytesForSend;
            pb_transferXBL.Step = 1024;
            l_transfering.Text = Properties.Resources.transfer_process;
            l_transfering.Visible = true;
            l_bytesSent.Visible = true;
            l_bytesSent.Text = Properties.Resources.transfer_bytesSent + " 0 / " + TotalBytesForSend.ToString();

            // Keep-alive is stopped before the transfer and is not restarted in this method.
            _mComm.StopKeepAlive();

            // Removing each handler before adding it keeps exactly one subscription even when Send
            // is clicked repeatedly.
            _mComm.CompleteSentOK -= CompleteSentOK;
            _mComm.CompleteSentNOK -= CompleteSentNOK;
            _mComm.CompleteSentOK += CompleteSentOK;
            _mComm.CompleteSentNOK += CompleteSentNOK;

            string longDescription = tb_projectDescription.Text;
            string shortDescription = tb_projectName.Text;
            int LONGDESCMAXLENGTH = 127;
            int SHORTDESCMAXLENGTH = 31;

            // Descriptions are first cut to 127 and 31 characters.
            if (longDescription.Length > LONGDESCMAXLENGTH)
            {
                longDescription = longDescription.Substring(0, LONGDESCMAXLENGTH);
            }
            if (shortDescription.Length > SHORTDESCMAXLENGTH)
            {
                shortDescription = shortDescription.Substring(0, SHORTDESCMAXLENGTH);
            }

            // URL-encoding can lengthen text, so the same limits are applied again. For example,
            // "é" becomes the six characters "%C3%A9", which lets a 31-character name grow to 36
            // before the second cut.
            string shortDescriptionSend = TypeUtils.TruncateString(WebUtility.UrlEncode(shortDescription), SHORTDESCMAXLENGTH);
            string longDescriptionSend = TypeUtils.TruncateString(WebUtility.UrlEncode(longDescription), LONGDESCMAXLENGTH);


            // The zip length is passed separately, so the XBL part is the total length minus that
            // value.
            _mComm.SendCompleteFile(PFile, shortDescriptionSend, longDescriptionSend, projectFile.Length);
        }

        /// <summary>
        /// Sends only the zipped saved project, with no XBL generation, no file-existence check and
        /// no size limit. Unlike SendComplete, only a null path opens the dialog.
        /// </summary>
        private void SendProject()
        {

            //Select project
            string pathSave = null;

            // The dialog opens only when no path has been set yet. Cancelling it ends the send
            // and gives the buttons back.
            if (saveProjectPath == null)
            {
                // Uses the SaveFileDialog overload that takes a filter built by GetFilter.
                pathSave = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new string[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text, true);

                if (!string.IsNullOrEmpty(pathSave))
                {
                    saveProjectPath = pathSave;
                }
                else
                {
                    SetSendReceiveButtonsConnected(_mComm.Connected);
                    p_status.Visible = false;
                    return;
                }
            }

            saveFileName = Path.GetFileName(saveProjectPath);

            // Check if all objects tabpages have been saved
            SaveConfiguration();


            //A generate project.imaps its required
            byte[] fileToSend = JalvirixXBL.CompressProjectFile(saveProjectPath, saveFileName);

            pb_transferXBL.Value = 0;
            pb_transferXBL.Maximum = fileToSend.Length;
            pb_transferXBL.Step = 1024;
            pb_transferXBL.Visible = true;

            TotalBytesForSend = fileToSend.Length;
            l_transfering.Text = Properties.Resources.transfer_process;
            l_transfering.Visible = true;
            l_bytesSent.Visible = true;
            l_bytesSent.Text = Properties.Resources.transfer_bytesSent + " 0 / " + TotalBytesForSend;
            p_status.Visible = true;

            // Integer division gives whole kilobytes rounded down, so 5,000 bytes is logged as
            // 4KB.
            var protectbits = fileToSend.Length / 1024;

            JalvirixLog.WriteAction(ActionKind.Send, ActionType.Project, new string[] { string.Format("Bytes size: {0}KB", protectbits) }, Environment.NewLine);

            _mComm.SendProjectFile(fileToSend, saveFileName, "comments", -1);
        }


        /// <summary>
        /// Requires a save path before anything else, because CheckProjectIsUpToDate compares the
        /// device date against that file.
        /// </summary>
        private void b_receive_Click(object sender, EventArgs e)
        {
            p_status.Visible = true;

            foreach (var item in p_status.Controls)
            {
                (item as Control).Visible = false;
            }
            //Select project
            string pathSave = null;

            // Without a path, the user is told a save is needed and gets the dialog. Cancelling it
            // ends the receive.
            if (saveProjectPath == null)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_needSave, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                pathSave = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new string[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text, true);

                if (!string.IsNullOrEmpty(pathSave))
                {
                    saveProjectPath = pathSave;
                    saveFileName = Path.GetFileName(saveProjectPath);
                }
                else
                {
                    SetSendReceiveButtonsConnected(_mComm.Connected);
                    p_status.Visible = false;
                    return;
                }
            }

            // 1. Disable buttons
            b_send.Enabled = false;
            // From here on the sequence is numbered by the comments below.
            b_Receive.Enabled = false;

            // 2. Check connected
            l_checkConnected.Visible = true;
            l_checkConnected.Font = new Font(l_checkConnected.Font, FontStyle.Bold);
            l_checkConnected.Update();

            // A disconnected device ends the receive after the error icon and message are shown.
            if (_mComm.Connected == false)
            {
                pb_checkConnected.Visible = true;
                pb_checkConnected.BackgroundImage = Properties.Resources.error;
                pb_checkConnected.Update();

                MetroMessageBox.Show(this, Properties.Resources.message_connectDevice, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                p_status.Focus();
                p_status.Visible = false;
                return;
            }


            l_checkConnected.Font = new Font(l_checkConnected.Font, FontStyle.Regular);
            l_checkConnected.Update();
            pb_checkConnected.BackgroundImage = JalvirixOem.CheckLanguageImage;
            pb_checkConnected.Visible = true;
            pb_checkConnected.Update();

            // 3. Verify the version of project
            // A) Send INFO? and wait until the callback is done

            connectedDevice.externalChanged = "N";
            // externalChanged is reset to "N" before the query, so a "Y" seen afterwards can only
            // come from the INFO? reply.
            _mComm.IsWaitingInfo = true;
            _mComm.SendString("INFO?", true);

            // Polls every 100 ms for as long as IsWaitingInfo stays true. DoEvents keeps the
            // message loop running so the reply can be processed and the UI can repaint.
            while (_mComm.IsWaitingInfo == true)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

            // B) Test if local downloaded to MAPS device
            if (CheckProjectIsUpToDate())
            {
                MetroMessageBox.Show(this, Properties.Resources.message_upToDate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                p_status.Visible = false;
                SetSendReceiveButtonsConnected(_mComm.Connected);
                return;
            }

            // 4. Progressbar
            pb_transferXBL.Value = 0;
            pb_transferXBL.Step = 1024;
            pb_transferXBL.Visible = true;

            l_transfering.Text = "Receiving...";
            l_transfering.Visible = true;
            l_transfering.Update();

            l_bytesSent.Visible = true;

            p_status.Visible = true;

            // 5. Call different ReceiveFunctions
            if (rb_receiveComplete.Checked)
            {
                ReceiveComplete();
            }
            else if (rb_receiveXBL.Checked)
            {
                ReceiveXBL();
            }
            else
            {
                ReceiveProject();
            }
        }

        /// <summary>
        /// Returns true, meaning no transfer is needed, when there is no saved file name or when
        /// the device's config date matches the file and the external project is unchanged. Callers
        /// treat true as "stop".
        /// </summary>
        private bool CheckProjectIsUpToDate()
        {
            try
            {

                if (saveFileName == null)
                {
                    // When project is not saved. This should be the only reason to show this.
                    return true;
                }

                FileInfo fileInfo = new FileInfo(saveProjectPath);

                // cfgFileDate must be day/month/year with a 24-hour time, or ParseExact throws and
                // the catch below returns false.
                DateTime deviceInfoTime = DateTime.ParseExact(connectedDevice.cfgFileDate, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                // Both times go through default ToString, which shows whole seconds only. A file
                // written at 14:07:09.8 therefore matches a device time of 14:07:09.
                if (deviceInfoTime.ToString() != fileInfo.LastWriteTime.ToString())
                {
                    return false;
                }

                // Even with matching dates, a "Y" from the INFO? reply marks the project as
                // changed.
                if (connectedDevice.externalChanged == "Y")
                {
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any failure is logged and returns false, so the receive goes ahead.
                JalvirixLog.WriteError("Unable to get the CONFIGFILE date. Error: " + exception.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Reads totalReceptionBytes after the INFO? wait, sets both the progress maximum and
        /// TotalBytesRec from it, then starts the project-file reception.
        /// </summary>
        private void ReceiveProject()
        {
            pb_transferXBL.Maximum = _mComm.totalReceptionBytes;
            TotalBytesRec = _mComm.totalReceptionBytes;
            l_bytesSent.Text = "Bytes received: 0 / " + _mComm.totalReceptionBytes;

            _mComm.ReceivePROJFile();

        }

        /// <summary>
        /// Same set-up as ReceiveProject, but starts reception of the configuration file.
        /// </summary>
        private void ReceiveXBL()
        {
            pb_transferXBL.Maximum = _mComm.totalReceptionBytes;
            TotalBytesRec = _mComm.totalReceptionBytes;
            l_bytesSent.Text = "Bytes received: 0 / " + _mComm.totalReceptionBytes;

            _mComm.ReceiveCFGFile();
        }

        /// <summary>
        /// Same set-up as ReceiveProject, plus the remove-then-add pattern so the
        /// complete-reception handlers stay subscribed once only.
        /// </summary>
        private void ReceiveComplete()
        {
            pb_transferXBL.Maximum = _mComm.totalReceptionBytes;
            TotalBytesRec = _mComm.totalReceptionBytes;
            l_bytesSent.Text = "Bytes received: 0 / " + _mComm.totalReceptionBytes;

            _mComm.CompleteReceivedOK -= CompleteReceivedOK;
            _mComm.CompleteReceivedNOK -= CompleteReceivedNOK;
            _mComm.CompleteReceivedOK += CompleteReceivedOK;
            _mComm.CompleteReceivedNOK += CompleteReceivedNOK;

            _mComm.ReceiveCMPLTFile();
        }

        /// <summary>
        /// Inserting is refused while disabled rows are hidden.
        /// </summary>
        private void b_insertMultipleRows_Click(object sender, EventArgs e)
        {

            if (mProject.HideDisabledRows)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_hiddenNotAvailable, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // UpdateSignalsStart and isLoading = true happen before the count check.
            UpdateSignalsStart();
            isLoading = true;

            if (n_rowsAdd.Value <= 0) return;

            if (dgv_signals.SelectedCells.Count > 0)
            {
                // The row index is captured before ClearSelection, because SelectedCells is empty
                // afterwards and the row could not be reselected.
                int firstSelectedRow = dgv_signals.SelectedCells[0].RowIndex;
                int rows = Convert.ToInt32(n_rowsAdd.Value);
                // New rows go in at the first selected cell's row, and the grid is refreshed
                // starting from that index.
                this.mProject.CreateRows(rows, dgv_signals.SelectedCells[0].RowIndex);

                UpdateSignalsGridView(dgv_signals.SelectedCells[0].RowIndex.ToString(), e);

                dgv_signals.ClearSelection();

                string worningMessage;
                // The first control in fl_specific_controls must be a Signals_Tab_Utils or the
                // cast throws. A true result means the warning text should be shown.
                if (mProject.RowModificationPostActions(out worningMessage, (Signals_Tab_Utils)fl_specific_controls.Controls[0]))
                {
                    MetroMessageBox.Show(Application.OpenForms[0], worningMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                dgv_signals.Rows[firstSelectedRow].Selected = true;
            }
            else
            {
                // With no selection, rows from CreateNewRow(-1) are appended one by one, and the
                // grid is refreshed from row 0.
                for (int i = 0; i < n_rowsAdd.Value; i++)
                {
                    DataGridViewRow row = this.mProject.CreateNewRow(-1);
                    dgv_signals.Rows.Add(row);
                }

                UpdateSignalsGridView("0", e);
            }

            // Marks the current tab as needing a save.
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);

            dgv_signals.Focus();
        }

        /// <summary>
        /// Places mps_loading 60 px left of the middle of the narrower of the panel and the grid.
        /// For example, a grid 800 wide in a 1000-wide panel gives x = 340.
        /// </summary>
        private void ShowLoadingForm()
        {
            SetSuspendLayout(dgv_signals);

            if (p_signals.Width > dgv_signals.Width)
            {
                SetControlLocation(mps_loading, new Point((dgv_signals.Width / 2) - 60, mps_loading.Location.Y));
            }
            else
            {
                SetControlLocation(mps_loading, new Point((p_signals.Width / 2) - 60, mps_loading.Location.Y));
            }

            // Because of this 500 ms delay, loads that finish within half a second never show the
            // indicator.
            Thread.Sleep(500);

            // Blocks the calling thread, re-showing the indicator every 100 ms until isLoading is
            // cleared elsewhere. Then it hides the indicator and resumes the grid layout.
            while (isLoading)
            {
                SetControlVisible(mps_loading, true);
                Thread.Sleep(100);
            }

            SetControlVisible(mps_loading, false);

            SetResumeLayout(dgv_signals);
        }

    }
}
