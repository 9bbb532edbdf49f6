/*
 * Lets the user choose or download a firmware image, checks its 128-byte header with a CRC-16,
 * shows its model, license and version beside those of the connected device, and sends it through
 * the V6CommObject. The constructor subscribes to the comm object's progress, success and failure
 * events, and Load fills in the current device data. Browsing or checking for an update both go
 * through LoadFirmwareInfo, which sets updateFileName and enables Send. Send confirms with the
 * user, stops keep-alive, sizes the progress bar and hands the bytes to SendFWFile. The comm
 * events may arrive off the UI thread, so their handlers change controls through the Invoke-based
 * helpers, and closing the form unsubscribes and cancels the transmission.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using QuameTix.JalvirixUtils;

namespace QuameTix
{
    public partial class frmFirmware : MetroFramework.Forms.MetroForm
    {
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        // Setting the control background color
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            // When called from another thread, such as a comm event, the method re-enters itself
            // through Invoke on the form's thread and waits for it, so all three properties are
            // always set on the UI thread.
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback csDelegate = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(csDelegate, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        
        private delegate void IncrementProgressBarCallback(MetroProgressBar pb);
        /// <summary>
        /// Each call advances the bar by pb.Step, which SendFirmware sets to 1024. The style is
        /// switched to Continuous first so that a bar left in marquee mode shows the increment.
        /// </summary>
        public void IncrementProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                IncrementProgressBarCallback pbDelegate = new IncrementProgressBarCallback(IncrementProgressBar);
                Invoke(pbDelegate, new object[] { pb });
            }
            else
            {
                pb.ProgressBarStyle = ProgressBarStyle.Continuous;
                pb.Increment(pb.Step);
                pb.Update();
            }

        }
        private delegate void StartMarqueeProgressBarCallback(MetroProgressBar pb);
        /// <summary>
        /// Used once every byte has been reported and the device is still busy. The value, speed
        /// and enabled state are written to pb_transferFIRM, which is the only bar this form passes
        /// in.
        /// </summary>
        public void StartMarqueeProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback pbDelegate = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                Invoke(pbDelegate, new object[] { pb });
            }
            else
            {
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb_transferFIRM.Value = 20;
                pb_transferFIRM.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb_transferFIRM.MarqueeAnimationSpeed = 300;
                pb_transferFIRM.Enabled = true;
                pb.Update();
            }

        }
        
        private delegate void SetTextInLabelCallback(Label l, string text);
        /// <summary>
        /// Uses the same marshalling pattern as SetControlProperties. Update repaints the label at
        /// once, so text changes show even while the UI thread is busy.
        /// </summary>
        private void SetTextInLabel(Label l, string text)
        {
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback csDelegate = new SetTextInLabelCallback(SetTextInLabel);
                Invoke(csDelegate, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                l.Update();
            }
        }

        /// <summary>
        /// The constructor dereferences this object, so it must be non-null. Its events are
        /// attached in the constructor and detached in FormClosing.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// Its CancelFWUpdate flag is shared by the send confirmation, the update check and the
        /// changelog prompt.
        /// </summary>
        private JalvirixServer mServer;

        private string _filepath;

        [System.ComponentModel.DefaultValueAttribute(true)]
        private bool _btnenabled;
        /// <summary>
        /// Holds the connected device's data as given to the constructor. The update check reads
        /// its name, version and compID.
        /// </summary>
        private DiscoveredDevice infoDevice;
        /// <summary>
        /// Filled from the chosen file's header by LoadFirmwareFileInformation. It is used for the
        /// table and for the success log.
        /// </summary>
        private DiscoveredDevice infoFirmware;

        /// <summary>
        /// The byte length of the file being sent. It is the bar's Maximum and the cap on the
        /// reported byte count.
        /// </summary>
        private int totalBytesFirm;

        public bool needDisconnect;

        private void frmFirmware_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            SetCustomTooltips();

            if (!_btnenabled)
            {
                b_browseFirmware.Visible = false;
                b_checkFirmwareUpdate.Visible = false;
            }

            if (_mComm != null && _mComm.Connected)
            {
                l_infoConnected.Visible = false;
                if (infoDevice != null)
                {
                    l_currentName.Text = infoDevice.gatewayName;
                    l_currentModel.Text = infoDevice.appName;
                    l_currentLicense.Text = infoDevice.appLicense;
                    l_currentVersion.Text = infoDevice.appVersion;
                }

                if (JalvirixOem.UpdateAvailable)
                {
                    b_checkFirmwareUpdate.Enabled = true;
                }
            }

            // The enabled state is recomputed here whatever the block above did, so it needs both
            // an available update and a live connection.
            b_checkFirmwareUpdate.Enabled = JalvirixOem.UpdateAvailable && _mComm != null && _mComm.Connected;
            b_checkFirmwareUpdate.Visible = JalvirixOem.CheckUpdatesAvailable;

            // A path given at construction is loaded straight away, so Send can be enabled without
            // browsing.
            if (!string.IsNullOrEmpty(_filepath))
            {
                LoadFirmwareInfo(_filepath);
            }
        }

        public frmFirmware(V6CommObject mComm, DiscoveredDevice device, string filePath = "", bool btnEnabled = true)
        {
            InitializeComponent();
            this.Owner = Program.GetMainForm();

            mServer = new JalvirixServer();
            mServer.FirmwareAvailable += FirmwareAvailable;

            _mComm = mComm;
            // Removing each handler before adding it keeps this instance from being subscribed
            // twice.
            _mComm.IncrementSendFirmware -= UpdateFirmwarePorgressBar;
            _mComm.IncrementSendFirmware += UpdateFirmwarePorgressBar;
            _mComm.FirmwareSentOK -= FirwareSendSuccess;
            _mComm.FirmwareSentOK += FirwareSendSuccess;
            _mComm.FirmwareSentNOK -= FirwareSendFailed;
            _mComm.FirmwareSentNOK += FirwareSendFailed;
            
            infoDevice = device;
            _filepath = filePath;
            _btnenabled = btnEnabled;

            JalvirixAnalytics.TrackScreen(this.Name);
        }
        private void SetCustomTooltips()
        {
            tt_firmware.SetToolTip(b_browseFirmware, Properties.Resources.tooltip_b_browseFirmware);
            tt_firmware.SetToolTip(b_checkFirmwareUpdate, Properties.Resources.tooltip_b_checkFirmwareUpdate);
            tt_firmware.SetToolTip(b_sendFirmware, Properties.Resources.tooltip_b_sendFirmware);
            tt_firmware.SetToolTip(b_close, Properties.Resources.tooltip_b_cancel);
        }

       
        /// <summary>
        /// Runs on whichever thread raises FirmwareSentOK. It logs the transfer, re-enables Close
        /// and Send, hides the progress panel, disconnects, sets DialogResult to OK and closes the
        /// form.
        /// </summary>
        private void FirwareSendSuccess(object sender, EventArgs e)
        {

            /*LOG*/
            List<string> lograws = new List<string>();

            if (_mComm != null)
            {
                lograws.Add("AddressIP: " + _mComm.addressIP);
                lograws.Add("Mode: " + (_mComm.ConnectionMode == SelroTor.Enums.ConnMode.TCP ? "IP" : "USB"));
            }

            lograws.AddRange(JalvirixLog.GetDeviceInfo(infoFirmware));
            JalvirixLog.WriteAction(ActionKind.Send, ActionType.Firmware, lograws.ToArray(), Environment.NewLine);

            /*END LOG*/


            if (b_close != null)
                // enable CLOSE and SEND firmware buttons
                SetControlProperties(b_close, b_close.BackColor, true, true);

            if (b_sendFirmware != null)
                SetControlProperties(b_sendFirmware, b_sendFirmware.BackColor, true, true);

            // collapse the progress bar
            if (p_progress != null)
                SetControlProperties(p_progress, p_progress.BackColor, true, false);

            if (_mComm != null && _mComm.Connected)
            {
                this.needDisconnect = true;
                _mComm.Disconnect();
            }

            base.Invoke(new Action(() => this.DialogResult = DialogResult.OK));

            // Exceptions from the marshalled Close are swallowed, for example when the form is
            // already gone.
            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new Action(() => this.Close()));
                }
                catch
                {
                    // ignored
                }
                
            }
            else
            {
                this.Close();
            }
        }

        private void FirwareSendFailed(object sender, EventArgs e)
        {
            string messageError;

            // The sender carries a DataSentError value rather than the raising object, and each
            // known value maps to its own message. For example, XModemTransferError gives the
            // XModem text.
            switch ((SelroTor.Enums.DataSentError)sender)
            {
                case SelroTor.Enums.DataSentError.NotConnected:
                    messageError = "Not connected";
                    break;
                case SelroTor.Enums.DataSentError.ReadyMessageNotReceived:
                    messageError = "Ready message not received from the device";
                    break;
                case SelroTor.Enums.DataSentError.XModemTransferError:
                    messageError = "Error transfering data using XModem";
                    break;
                case SelroTor.Enums.DataSentError.ReconnectMessageNotReceived:
                    messageError = "OK message not received from the device";
                    break;
                default:
                    messageError = "Unknown error";
                    break;

            }

            // The box is owned by the first open form. Because Invoke waits, the buttons are
            // restored only after the user dismisses it.
            base.Invoke(new Action(() =>
            MetroMessageBox.Show(Application.OpenForms[0], messageError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
            // enable CLOSE and SEND firmware buttons
            SetControlProperties(b_close, b_close.BackColor, true, true);
            SetControlProperties(b_sendFirmware, b_sendFirmware.BackColor, true, true);
            // collpase the progress bar
            SetControlProperties(p_progress, p_progress.BackColor, true, false);
        }

        private void UpdateFirmwarePorgressBar(object s, EventArgs e)
        {
            SetTextInLabel(l_transfering, Properties.Resources.transfer_process);
            SetControlProperties(l_bytesSent, l_bytesSent.BackColor, true, true);

            // s is the running byte count. With totalBytesFirm 10000, a report of 10240 is clamped
            // to 10000, so the label shows 10000 / 10000 and the completion branch runs. The bar
            // itself grows by Step per event, whatever the value of s.
            int index = Convert.ToInt32(s);
            if (index > totalBytesFirm)
                index = totalBytesFirm;

            IncrementProgressBar(pb_transferFIRM);
            SetTextInLabel(l_bytesSent, Properties.Resources.transfer_bytesSent + " " + index.ToString() + " / " + totalBytesFirm);

            if (index == totalBytesFirm)
            {
                SetTextInLabel(l_transfering, Properties.Resources.transfer_complete);

                // If the comm object still reports that it is sending after the last byte, the bar
                // turns to marquee with a checking message until the success or failure event
                // arrives.
                if (_mComm.IsSendingData){
                    SetTextInLabel(l_transfering, "Checking firmware file...");
                    StartMarqueeProgressBar(pb_transferFIRM);
                    Application.DoEvents();
                }
            }
        }


        private void b_send_Click(object sender, EventArgs e)
        {
            // Sends whatever LoadFirmwareInfo last accepted. needDisconnect is set even when
            // SendFirmware returns early.
            SendFirmware(updateFileName);
            needDisconnect = true;
        }


        private void SendFirmware(string firmwareFile)
        {
            // Each of these three checks returns silently, before keep-alive is touched.
            if (!_mComm.Connected)
                return;

            if (String.IsNullOrEmpty(firmwareFile))
                return;

            if (!File.Exists(firmwareFile))
                return;

            // Stop keep alive request in order to avoid incorrect responses from the module during the FW update
            _mComm.StopKeepAlive();

            // The prompt and the control setup run on the UI thread. Yes proceeds, while No or
            // Cancel set CancelFWUpdate and restart keep-alive.
            base.Invoke(new Action(() =>
            {
                DialogResult answer = MetroMessageBox.Show(this, Properties.Resources.firmware_caution, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                switch (answer)
                {
                    case DialogResult.Cancel:
                        this.mServer.CancelFWUpdate = true;
                        break;
                    case DialogResult.No:
                        this.mServer.CancelFWUpdate = true;
                        break;
                    default:
                        this.mServer.CancelFWUpdate = false;
                        break;
                };

                // When the user declines, the keep-alive stopped above is started again.
                if (this.mServer.CancelFWUpdate)
                {
                    _mComm.StartKeepAlive();
                    return;
                }

                // send firmware update
                b_sendFirmware.Enabled = false;
                l_infoConnected.Visible = false;

                byte[] firmware = File.ReadAllBytes(firmwareFile);
                // Set before SendFWFile so that the first progress event can clamp against it.
                totalBytesFirm = firmware.Length;

                // progressbar settings
                pb_transferFIRM.Value = 0;
                pb_transferFIRM.Maximum = totalBytesFirm;
                // Maximum is in bytes and each event adds 1024. A 3000-byte file fills the bar
                // after three events, since 3072 is capped at the maximum.
                pb_transferFIRM.Step = 1024;

                pb_transferFIRM.ProgressBarStyle = ProgressBarStyle.Marquee;

                //expand the progressbar
                SetControlProperties(p_progress, p_progress.BackColor, true, true);

                //show labels
                pb_transferFIRM.Visible = true;
                l_transfering.Visible = true;
                l_transfering.Text = "Configuring firmware reception..";
                // The byte-count label stays hidden until the first progress event shows it.
                l_bytesSent.Visible = false;
                l_bytesSent.Text = Properties.Resources.transfer_bytesSent + " 0 / " + firmware.Length.ToString();

                _mComm.SendFWFile(firmware);
            }));
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            // During a transfer the user must confirm, and No leaves both the transfer and the
            // dialog open. Otherwise the transmission is stopped and the form closes straight
            // away. Escape also comes here.
            base.Invoke(new Action(() =>
            {
                if (this._mComm.IsSendingData)
                {
                    if (MetroMessageBox.Show(this, Properties.Resources.firmware_cancel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _mComm.StopFWTransmission();
                        this.Close();
                    }
                }
                else
                {
                    _mComm.StopFWTransmission();
                    this.Close();
                    Application.DoEvents();
                }
            }));
        }

        /// <summary>
        /// Path of the firmware that Send will use. It is set by browsing before validation and
        /// cleared when validation fails.
        /// </summary>
        string updateFileName;

        private void b_browse_Click(object sender, EventArgs e)
        {
            try
            {
                updateFileName = FileUtils.OpenFileDialog(JalvirixPaths._PATH_FWFILE, FileUtils.EDialogFilter.BIN, "Open file", false);
                if (!string.IsNullOrEmpty(updateFileName))
                {
                    // The folder of the chosen file becomes the starting folder for the next
                    // browse.
                    JalvirixPaths._PATH_FWFILE = Path.GetDirectoryName(updateFileName);
                    LoadFirmwareInfo(updateFileName);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }
        
        /// <summary>
        /// Needs infoFirmware to be filled already. The license is shown only when the header's
        /// swap flag is set, and "---" otherwise.
        /// </summary>
        private void PopulateFirmwareTable(string filename)
        {
            l_newFilename.Text = Path.GetFileName(filename);

            l_newModel.Text = infoFirmware.appName;
            if(infoFirmware.isSwap){
                l_newLicense.Text = infoFirmware.appLicense;
            }else{
                l_newLicense.Text = "---";
            }
            l_newVersion.Text = infoFirmware.appVersion;
        }

        /// <summary>
        /// Header layout as read: bytes 10–11 license, 16–47 zero-padded model name, 48–51 version,
        /// and 52 swap flag. A file shorter than 128 bytes makes the CRC loop index past the array,
        /// and that exception is caught and returns false.
        /// </summary>
        private bool LoadFirmwareFileInformation(string filePath, ref DiscoveredDevice newInfo)
        {
            newInfo = new DiscoveredDevice();

            try
            {
                // The whole file is read up front; a missing or locked file throws here and is
                // caught below, which reports the file as invalid.
                byte[] bAux = File.ReadAllBytes(filePath);

                // The checksum runs over the first 128 bytes, and only a result of zero is
                // accepted as valid.
                if (crc16_ccitt(bAux, 128) != 0)
                {
                    MessageBox.Show("CRC ERROR");
                    return false;
                }

                byte[] modelName = new byte[32];
                Buffer.BlockCopy(bAux, 16, modelName, 0, 32);
                // Trim removes the zero padding at both ends of the 32-byte name field.
                newInfo.appName = Encoding.Default.GetString(modelName).Trim((Char)0);   

                byte[] version = new byte[4];
                Buffer.BlockCopy(bAux, 48, version, 0, 4);

                newInfo.appVersion = Convert.ToInt32(version[3]) + "." + Convert.ToInt32(version[2]) + "." + Convert.ToInt32(version[1]) + "." + Convert.ToInt32(version[0]);

                byte[] swap = new byte[1];
                Buffer.BlockCopy(bAux, 52, swap, 0, 1);

                // Any nonzero byte counts as true.
                newInfo.isSwap = Convert.ToBoolean(swap[0]);

                byte[] license = new byte[2];
                Buffer.BlockCopy(bAux, 10, license, 0, 2);

                // BitConverter uses the machine's byte order. On a little-endian machine, bytes
                // 0x2C, 0x01 give 300.
                newInfo.appLicense = BitConverter.ToInt16(license, 0).ToString();

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }

        }

        /// <summary>
        /// Bitwise CRC over the first maxOffset bytes. Each byte is moved into the high eight bits
        /// and fed through eight shift rounds.
        /// </summary>
        private ushort crc16_ccitt(byte[] buf, uint maxOffset)
        {
            int i = 0;
            ushort sum = 0;
            // Check firmware built-in CRC16 over the header
            // start value = 0; poly = 0x1021; stream is coded in MSB first

            while (i < maxOffset)
            {
                ushort c = buf[i];
                c <<= 8;
                for (int j = 8; j > 0; j--)
                {
                    // The polynomial is applied when the top bits of the data and the register
                    // differ.
                    if (((c ^ sum) & 0x8000) != 0)
                        sum = (ushort)((sum << 1) ^ 0x1021);
                    else
                        sum <<= 1;
                    c <<= 1;
                }
                i++;
            }
            return sum;
        }

        /// <summary>
        /// Detaching the handlers stops the comm object calling into a closed form. The
        /// transmission is cancelled whatever state it is in.
        /// </summary>
        private void frmFirmware_FormClosing(object sender, FormClosingEventArgs e)
        {

            _mComm.IncrementSendFirmware -= UpdateFirmwarePorgressBar;
            _mComm.FirmwareSentOK -= FirwareSendSuccess;
            _mComm.FirmwareSentNOK -= FirwareSendFailed;

            _mComm.CancelFWTransmission();
        }

        private void b_checkFirmwareUpdate_Click(object sender, EventArgs e)
        {

            string newFilePath;

            // Runs in check-only mode. On success the file loaded is mServer.OutputFile, not
            // newFilePath. infoDevice must be non-null here.
            if (mServer.DownloadFirmwareIfNeed(infoDevice.appName, infoDevice.appVersion, infoDevice.compID, out newFilePath, checkOnly: true))
            {
                if (!mServer.CancelFWUpdate)
                {
                    LoadFirmwareInfo(mServer.OutputFile);
                }
                else
                {
                    mServer.CancelFWUpdate = true;
                }
            }
        }

        private void LoadFirmwareInfo(string outputFile)
        {
            // On failure Send is disabled and the path cleared. On success Send is enabled only
            // while the connection is up.
            if (!LoadFirmwareFileInformation(outputFile, ref infoFirmware))
            {
                updateFileName = null;
                b_sendFirmware.Enabled = false;
                MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_fwInvalidFile, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            PopulateFirmwareTable(outputFile);
            updateFileName = outputFile;
            if (_mComm.Connected)
            {
                l_infoConnected.Visible = false;
                b_sendFirmware.Enabled = true;
            }
        }

        private void FirmwareAvailable(object sender, MyEventArgs e)
        {
            DialogResult diagres;

            // The sender is the server's Version and the first argument is a FirmwareResult. OK in
            // the changelog dialog starts the download, and any other result sets CancelFWUpdate,
            // which b_checkFirmwareUpdate_Click checks.
            Version serverVersion = (Version)sender;
            FirmwareResult firmResult = (FirmwareResult)e.Args[0];

            this.Invoke(new Action(() =>
            {
                diagres = new QuameTix.Forms.Modals.frmFirmwareUpdate(firmResult.changelog, serverVersion.ToString()).ShowDialog();

                if (diagres == DialogResult.OK)
                {
                    mServer.DownloadFirmwareFromServer(serverVersion, firmResult);
                }
                else
                {
                    mServer.CancelFWUpdate = true;
                }
            }));


            }

        private void frmFirmware_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare Escape counts. KeyPreview lets the form see the key before the focused
            // control does.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                b_close_Click(null, null);
            }
        }


    }
}
