/*
 * Runs the main form's device link: it opens a TCP or serial connection, watches it with a timeout
 * thread, reacts to connection and transfer events from _mComm, and closes the link.
 * ConnectToDevice first closes any previous link, then connects and logs the open action. It then
 * starts WaitConnection, which polls until _mComm reports connected, MustAbort is raised or the
 * timeout runs out, and reports failure otherwise. CommStablishedConnection ends that watcher,
 * starts the diagnostic views and sends the start-up command strings, while the loss, refusal and
 * transfer-error handlers end in DisconnectFromDevice. A received project is checked by
 * CheckProjectIntegrity and then either saved as a separate file or swapped in for the open one,
 * and DisconnectFromDevice sends the matching stop strings, closes the link, waits for the
 * diagnostic threads and resets the controls.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Properties;
using SelroTor;
using SelroTor.Enums;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using Newtonsoft.Json;
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;
using System.Xml;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using Label = System.Windows.Forms.Label;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        /// <summary>
        /// Opens a link in the given mode. It always calls DisconnectFromDevice first, so a
        /// previous link is closed and its stop strings sent before a new one is tried. On a
        /// handled failure it disconnects again and shows a message; on success it logs an Open
        /// action and starts the WaitConnection watcher thread. A connMode matching neither case
        /// skips the connect step and goes straight to starting the watcher.
        /// </summary>
        private void ConnectToDevice(SelroTor.Enums.ConnMode connMode)
        {
            DisconnectFromDevice();

            // The waiting state is shown before any connect attempt; each failure path below calls
            // DisconnectFromDevice, which sets NotConnected again.
            ArrangeConnectionControls(CommStatus.Waiting);

            // If the link still reports connected after the disconnect, the method stops here and
            // no new link or watcher is started.
            if (_mComm.Connected) return;

            ConnectionError er;
            string error;
            switch (connMode)
            {
                case ConnMode.TCP:
                    int port;
                    string ip;
                    // When the text cannot be parsed into an address and a port, no connection is
                    // tried at all.
                    if (!QuameTix.JalvirixUtils.TypeUtils.ConvertStringToIPPort(tb_connectionDevice.Text, out ip, out port, 23)) // Default port 23
                    {
                        DisconnectFromDevice();
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableConnectFormat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    // The password box text is sent along with the address; error carries detail
                    // text that is written to the log only in the UnknownError case.
                    er = _mComm.ConnectIPTCP(ip, port, tb_connectionPwd.Text, out error);
                    // Results other than the three listed leave this switch without a message and
                    // continue to the watcher start below.
                    switch (er)
                    {
                        case ConnectionError.NoDataFromIP:
                            MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.message_unableConnectNoResponse, tb_connectionDevice.Text), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            DisconnectFromDevice();
                            return;
                        case ConnectionError.UnknownError:
                            JalvirixLog.WriteError(error);
                            MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableConnectUnknown + " -2", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            DisconnectFromDevice();
                            return;
                        case ConnectionError.None:
                            // Log

                            List<string> ipLogValues = new List<string>();
                            ipLogValues.Add(_mComm.addressIP);
                            ipLogValues.Add("Mode: IP");


                            // For the log, the device already held in connectedDevice comes first;
                            // otherwise the first discovered device whose ip equals the connected
                            // address is used, and with neither the log holds only the address and
                            // the mode.
                            DiscoveredDevice ipDevice = connectedDevice;
                            if ((ipDevice == null) && (_discoveredDevices != null))
                            {
                                ipDevice = _discoveredDevices.FirstOrDefault(o => o.ip == _mComm.addressIP);
                            }

                            if (ipDevice != null)
                            {
                                ipLogValues.AddRange(JalvirixLog.GetDeviceInfo(ipDevice));
                            }
                            JalvirixLog.WriteAction(ActionKind.Open, ActionType.Communication, ipLogValues.ToArray(), Environment.NewLine);
                            break;
                    }
                    break;
                case ConnMode.Serial:
                    string comPort = tb_connectionDevice.Text;
                    // Serial errors are first mapped to messages, then the single check below
                    // disconnects for every result other than None, including results that showed
                    // no message.
                    er = _mComm.ConnectSerial(comPort, out error);
                    switch (er)
                    {
                        case ConnectionError.NoDataFromIP:
                            MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.message_unableConnectNoResponse, tb_connectionDevice.Text), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        case ConnectionError.UnknownSerialPort:
                            MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.message_portCheckUsed, comPort), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        case ConnectionError.UnknownError:
                            JalvirixLog.WriteError(error);
                            MetroMessageBox.Show(Application.OpenForms[0], Resources.message_portConnFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        default:
                            break;
                    }
                    if (er != ConnectionError.None)
                    {
                        DisconnectFromDevice();
                        return;
                    }
                    // Log
                    List<string> logValues = new List<string>();
                    logValues.Add(_mComm.portSerial);
                    logValues.Add("Mode: USB");


                    DiscoveredDevice serialDevice = connectedDevice;
                    if ((serialDevice == null) && (_discoveredDevices != null))
                    {
                        // A discovered device matches when either its comPort or its port equals
                        // the serial port name in use.
                        serialDevice = _discoveredDevices.FirstOrDefault(o => ((o.comPort == _mComm.portSerial) || (o.port == _mComm.portSerial)));
                    }

                    if (serialDevice != null)
                    {
                        logValues.AddRange(JalvirixLog.GetDeviceInfo(serialDevice));
                    }
                    JalvirixLog.WriteAction(ActionKind.Open, ActionType.Communication, logValues.ToArray(), Environment.NewLine);

                    break;
            }

            // MustAbort is cleared before the watcher starts, because CommStablishedConnection
            // sets it to end a watcher early; a stale true would end the new watcher's loop at
            // once and report a failure.
            _mComm.MustAbort = false;
            connectionTimeout = new Thread(WaitConnection);
            connectionTimeout.Start();

            // WaitConnection clears IsWaitingInfo again if the link never comes up.
            _mComm.IsWaitingInfo = true;
        }

        /// <summary>
        /// Runs on its own thread. It polls in 100 ms steps for up to waitTimeout / 100 steps, so a
        /// timeout of 5000 gives 50 steps, about 5 s in all. The loop also ends when the link
        /// connects or MustAbort is set. Only if the link is still not connected afterwards does it
        /// clear the waiting flags, report the failure and disconnect.
        /// </summary>
        private void WaitConnection()
        {
            int countWait = 0;
            int waitTimeout = 0;
            // A mode other than Serial or TCP leaves waitTimeout at 0, so 0 / 100 allows no steps
            // and the failure is reported at once unless the link is already up.
            switch (_mComm.ConnectionMode)
            {
                case ConnMode.Serial:
                    waitTimeout = CONNECTION_TIMEOUT_SERIAL;
                    break;
                case ConnMode.TCP:
                    waitTimeout = CONNECTION_TIMEOUT_TCP;
                    break;
            }
            if (_mComm != null)
            {
                while (!_mComm.Connected && !_mComm.MustAbort && (countWait < waitTimeout / 100))
                {
                    try
                    {
                        // The sleep happens only while this thread is in the Running state, but
                        // countWait rises either way, so the step count still bounds the loop.
                        if (Thread.CurrentThread.IsAlive && (Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Running))
                        {
                            Thread.Sleep(100);
                        }
                        countWait++;
                    }
                    catch (ThreadAbortException ex)
                    {
                        JalvirixLog.WriteError(ex);
                    }
                }
            }
            if ((_mComm != null) && (!_mComm.Connected))
            {
                _mComm.IsWaitingInfo = false;
                _mComm.IsWaitingAppInfo = false;
                _mComm.IsConnecting = false;

                // The failure message names either the serial port or the IP address, depending on
                // the mode in use.
                string connectionString;
                if (_mComm.ConnectionMode == ConnMode.Serial)
                {
                    connectionString = _mComm.portSerial;
                }
                else
                {
                    connectionString = _mComm.addressIP;
                }

                // The message box is shown through Invoke on the form's thread, and Invoke blocks
                // until it closes, so b_connect is re-enabled and the link closed only after the
                // user dismisses it.
                this.Invoke((MethodInvoker)delegate ()
                {
                    MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.message_unableConnectNoResponse, connectionString), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                });

                Enablebutton(b_connect, true);

                DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Handler for an established link. It first sets MustAbort so a still-running
        /// WaitConnection leaves its loop; the watcher then finds Connected true and reports
        /// nothing. Diagnostic signals are cleared in both outcomes. When Connected is false after
        /// all, the connecting flag is cleared and the link closed instead.
        /// </summary>
        private void CommStablishedConnection(object sender, EventArgs e)
        {
            if ((connectionTimeout != null) && connectionTimeout.IsAlive)
            {
                _mComm.MustAbort = true;
            }
            _frmDiagnosticSignals.ClearValues();
            if (_mComm.Connected)
            {
             
                _frmDiagnosticInternal.StartTextBoxPrinter();

                _frmDiagnosticExternal.StartTextBoxPrinter();

                _frmDiagnosticSignals.StartChangeColorThread();

                // In BLMode none of the start-up strings are sent, but the controls and the
                // project comms are still set up below.
                if (!_mComm.BLMode)
                {
                    Thread.Sleep(100);
                    //App SPONS
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "SPONS=1");
                    // Each string is a channel digit, 0 for the internal side and 1 for the
                    // external side, then that side's prefix, a colon and a key=value pair; with
                    // an external prefix of "AB" this line sends "1AB:SPONS=1".
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "SPONS=1");

                    //Sends comms configuration
                    if (_mComm.internalCommsEnabled)
                    {
                        // COMMS and DEBUG strings go only to sides that have comms enabled or a
                        // debug level above 0, while DisconnectFromDevice later sends COMMS=0 and
                        // DEBUG=0 to both sides regardless.
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "COMMS=1");
                    }
                    if (_mComm.externalCommsEnabled)
                    {
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "COMMS=1");
                    }

                    //Sends Debug (Communication Console Monitor)
                    if (_mComm.internalDebugLevel > 0)
                    {
                        // The level is sent as decimal text, so a level of 2 gives "...:DEBUG=2".
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "DEBUG=" + _mComm.internalDebugLevel.ToString());
                    }
                    if (_mComm.externalDebugLevel > 0)
                    {
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "DEBUG=" + _mComm.externalDebugLevel.ToString());
                    }

                }
                ArrangeConnectionControls(CommStatus.Connected);

                // Interface

                if ((p_configInternal != null) && (p_configInternal.Controls.Count > 0))
                {
                    // Each config panel's first child control is handed to the project together
                    // with _mComm; an absent or empty panel skips that side.
                    mProject.InitializeInternalComms(_mComm, p_configInternal.Controls[0]);
                }

                if ((p_configExternal != null) && (p_configExternal.Controls.Count > 0))
                {
                    mProject.InitializeExternalComms(_mComm, p_configExternal.Controls[0]);
                }


            }
            else
            {
                _mComm.IsConnecting = false;
                DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Handler for a refused connection; the sender object is the error text itself, cast to
        /// string. The link is closed first and the flags are cleared afterwards, so they end false
        /// whatever DisconnectFromDevice left in them.
        /// </summary>
        private void CommRefusedConnection(object sender, EventArgs e)
        {
           string error = (string)sender;
            DisconnectFromDevice();
            _mComm.IsConnecting = false;
            _mComm.IsWaitingInfo = false;
            _mComm.Connected = false;
            this.Invoke(new Action(() =>
            {
                MetroMessageBox.Show(Application.OpenForms[0], error, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            }));

        }

        /// <summary>
        /// Handler for a lost link; the reason comes from sender's ToString. An empty reason
        /// disconnects silently; any other text is shown first through Invoke, which waits for the
        /// box to close.
        /// </summary>
        public void CommLossConnection(object sender, EventArgs e)
        {
            string reason = sender.ToString();
            if (reason != "")
            {
                this.Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, reason, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }));
            }
            DisconnectFromDevice();
        }
        /// <summary>
        /// Checks the app name reported by the device against the project's CompatibilityID. The
        /// sender is a list whose first entry is the app name and whose second is applic. A
        /// mismatch shows both names plus the template name from GetTemplateAppname and then
        /// disconnects; a match does nothing.
        /// </summary>
        public void AppNameReceived(object sender, EventArgs e)
        {
            List<string> appinfo = (List<string>)sender;
            string appname = appinfo[0];
            string applic = appinfo[1];
            if (!JalvirixLicense.CheckDeviceAppname(mProject.CompatibilityID, appname))
            {//comprova la identificacio de l'APP
                this.Invoke(new Action(() =>
                {
                    string message = string.Format(Resources.message_appnameChanged, mProject.CompatibilityID, appname, JalvirixLicense.GetTemplateAppname(appname, applic));
                    MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }));
                DisconnectFromDevice();


            }

        }

        /// <summary>
        /// Updates the shared save-project folder only when the directory exists and returns
        /// whether it did, so a missing folder keeps the previous path.
        /// </summary>
        private static bool SetSaveProjectPath(string directoryPath)
        {
            bool pathSet = false;
            if (Directory.Exists(directoryPath))
            {
                JalvirixPaths._PATH_SAVEPROJECT = directoryPath;
                pathSet = true;
            }
            return pathSet;
        }

        /// <summary>
        /// Handler for a finished send. Over TCP the link is closed and the user is asked to
        /// reconnect; over serial the link stays up and the sending check marks are updated. Both
        /// paths then copy the configuration password into the connection box and rebuild the
        /// diagnostic viewer.
        /// </summary>
        private void CompleteSentOK(object sender, EventArgs e)
        {
            
            SetControlProperties(p_status, p_status.BackColor, p_status.Enabled, false);
            SetSendReceiveButtonsConnected(_mComm.Connected);
            if (_mComm.ConnectionMode == ConnMode.TCP)
            {
                DisconnectFromDevice();
                this.Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_transferReconnect, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }));
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, Resources.message_transfer, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }));


                {
                    SetControlProperties(pb_checkSending, pb_checkSending.BackColor, true, true);
                    SetControlImage(pb_checkGeneration, JalvirixOem.CheckLanguageImage);
                }
            }
            // ConnectToDevice reads tb_connectionPwd, so the next connect uses the password just
            // configured in tb_configPwd.
            SetTextInLabel(tb_connectionPwd, tb_configPwd.Text, tb_connectionPwd.Font, tb_connectionPwd.ForeColor);

            InitializeDiagnosticViewer();

        }

        /// <summary>
        /// Handler for a failed send: it maps the DataSentError in sender to a fixed English text,
        /// appends it to the localized transfer-error prefix, shows the result and disconnects.
        /// </summary>
        private void CompleteSentNOK(object sender, EventArgs e)
        {
            string messageError;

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

            this.Invoke(new Action(() =>
            {
                MetroMessageBox.Show(this, Resources.message_errorTransfer + messageError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }));
            // The status panel takes p_send's back color with both flags false before the link is
            // closed.
            SetControlProperties(p_status, p_send.BackColor, false, false);
            DisconnectFromDevice();
        }

        /// <summary>
        /// Handler for a received project; the sender holds the compressed project bytes. The link
        /// is closed before parsing. The user is then asked whether to save the project as a new
        /// file (Yes) or, on No, whether to replace the open project.
        /// </summary>
        private void CompleteReceivedOK(object sender, EventArgs e)
        {
            byte[] compressedProject = (byte[])sender;

            //Logging
            List<string> logValues = new List<string>();
            if (_mComm != null)
            {
             
                if (_mComm.ConnectionMode == ConnMode.TCP)
                {
                    logValues.Add(_mComm.addressIP);
                    logValues.Add("Mode: IP");
                }
                else
                {
                    logValues.Add(_mComm.portSerial);
                    logValues.Add("Mode: USB");
                }
            }


            if (connectedDevice != null)
            {
                logValues.AddRange(JalvirixLog.GetDeviceInfo(connectedDevice));
            }

            // The size is logged in whole kilobytes by integer division, so 1500 bytes log as
            // "1KB" and 800 bytes as "0KB".
            JalvirixLog.WriteAction(ActionKind.Receive, ActionType.Project, new string[] { string.Format("Bytes size: {0}KB", compressedProject.Length / 1024) }, Environment.NewLine);

            _mComm.Disconnect();

            RecProjectParser parser = new RecProjectParser();
            Project_Rec_Error error;
            // On a parse failure only ERR_INVALID_ZIP gets a message; every failure removes the
            // parser's files, resets the status and buttons and re-enables b_Receive.
            if (!parser.InitializeProject(compressedProject, out error))
            {
                if (error != Project_Rec_Error.ERR_NOERROR && error == Project_Rec_Error.ERR_INVALID_ZIP)
                {
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Resources.error_uncompressProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    
                }

                parser.ClearFiles();
                SetControlProperties(p_status, p_status.BackColor, p_status.Enabled, false);
                SetSendReceiveButtonsConnected(_mComm.Connected);
                b_Receive.Enabled = true;
                return;
            }

            // res starts as Cancel and is set inside Invoke, which returns only after the box
            // closes, so the answer is ready on the next line.
            DialogResult res = DialogResult.Cancel;
            this.Invoke(new Action(() =>
            {
                res = MetroMessageBox.Show(this, Resources.message_downloadOKAsk, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            }));
            
            if (res == DialogResult.Yes)
            {
                string savePath;
                // A cancelled dialog gives an empty name; the received files are then dropped and
                // the method returns with the link already closed.
                string chosenFilename = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT,
                                                                FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", "new_project", true);

                if (!string.IsNullOrEmpty(chosenFilename))
                {
                    savePath = chosenFilename;
                    // The chosen folder becomes the default for later saves, provided it exists.
                    SetSaveProjectPath(Path.GetDirectoryName(savePath));
                }
                else
                {
                    parser.ClearFiles();
                    SetControlProperties(p_status, p_status.BackColor, p_status.Enabled, false);
                    SetSendReceiveButtonsConnected(_mComm.Connected);
                    return;
                }
                // The parsed project file is moved to the chosen path before
                // ReplaceExternalProject opens it from there.
                parser.MoveProjectFile(savePath);
                ReplaceExternalProject(savePath, parser.XBLData);
            }
            else if (res == DialogResult.No)
            {
                DialogResult replaceAnswer = DialogResult.Cancel;
                this.Invoke(new Action(() =>
                {
                    replaceAnswer = MetroMessageBox.Show(this, Resources.message_replaceProject, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }));


                if (replaceAnswer == DialogResult.Yes)
                {
                    // ReplaceCurrentProject moves the parser's temporary project file over the
                    // open project's file; answering No here keeps the open project.
                    ReplaceCurrentProject(parser.ProjectPath, parser.XBLData);
                }
            }
            else
            {
                // Any answer other than Yes or No returns here, skipping the ClearFiles call and
                // the control reset below.
                return;
            }
            // The same cleanup follows both answers: temporary files are removed, the status and
            // buttons are reset, and DisconnectFromDevice sets the controls to NotConnected.
            parser.ClearFiles();
            SetControlProperties(p_status, p_status.BackColor, p_status.Enabled, false);
            SetSendReceiveButtonsConnected(_mComm.Connected);
            DisconnectFromDevice();

        }

        private void XBLReceivedOK(object sender, EventArgs e)
        {
            // The sender carries the XBL bytes. The receive ends as the others do.
            this.Invoke(new Action(() => LoadXBL((byte[])sender)));
            // Invoke waits for LoadXBL to finish, so the XBL is loaded before the status is reset
            // and the link closed.
            SetControlProperties(p_status, p_status.BackColor, p_status.Enabled, false);
            SetSendReceiveButtonsConnected(_mComm.Connected);
            DisconnectFromDevice();
        }

        /// <summary>
        /// Handler for a failed receive: it maps the DataReceptionError in sender to text, where
        /// ReceivedActualProject uses a localized resource and the other cases use fixed English
        /// text. It then shows and logs the text with the transfer-error prefix and disconnects.
        /// </summary>
        private void CompleteReceivedNOK(object sender, EventArgs e)
        {
            string messageError;
            switch ((SelroTor.Enums.DataReceptionError)sender)
            {
                case SelroTor.Enums.DataReceptionError.NotConnected:
                    messageError = "Not connected";
                    break;
                case SelroTor.Enums.DataReceptionError.NoReadyFromDevice:
                    messageError = "Ready message not received from the device";
                    break;
                case SelroTor.Enums.DataReceptionError.InvalidDataToReceive:
                    messageError = "Invalid or empty data received from the device";
                    break;
                case SelroTor.Enums.DataReceptionError.ReceivedActualProject:
                    messageError = Resources.message_recProjInvalid;
                    break;
                case DataReceptionError.NoOkFromDevice:
                    messageError = "OK message not received from the device";
                    break;
                default:
                    messageError = "Unknown error";
                    break;
            }
            this.Invoke(new Action(() =>
            {
                MetroMessageBox.Show(this, Resources.message_errorTransfer + messageError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }));
            JalvirixLog.WriteError(Resources.message_errorTransfer + messageError);
            SetControlProperties(p_status, p_send.BackColor, false, false);
            DisconnectFromDevice();
        }

        /// <summary>
        /// The two branches differ only in the third SetControlProperties argument for b_send and
        /// b_Receive and in EnableBar versus DisableBar; the bar step is skipped when no diagnostic
        /// box exists.
        /// </summary>
        private void SetSendReceiveButtonsConnected(bool isConnected)
        {
            if (isConnected)
            {
                SetControlProperties(b_send, b_send.BackColor, true, true);
                SetControlProperties(b_Receive, b_Receive.BackColor, true, true);
                if (_frmDiagnosticBox != null)
                {
                    _frmDiagnosticBox.EnableBar();
                }

            }
            else
            {
                SetControlProperties(b_send, b_send.BackColor, false, true);
                SetControlProperties(b_Receive, b_Receive.BackColor, false, true);
                if (_frmDiagnosticBox != null)
                {
                    _frmDiagnosticBox.DisableBar();
                }

            }
        }

        /// <summary>
        /// Event handler that repeats the SPONS=1 strings to both sides and does nothing while not
        /// connected.
        /// </summary>
        private void SendSponsStatus(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                //App SPONS
                SendStringToDevice("0" + mProject.GetInternalPrefix()  + ":" + "SPONS=1");
                SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "SPONS=1");
            }
        }

        /// <summary>
        /// Swaps the received project in for the open one. After the integrity check, the file at
        /// saveProjectPath is deleted and the temporary file moved into its place, so the old
        /// content is gone from that path. When the device reports externalChanged as "Y", the
        /// project info is updated from the XBL bytes, the configuration is saved and the project
        /// is loaded once more.
        /// </summary>
        private void ReplaceCurrentProject(string newProjectTempPath, byte[] xblData)
        {
            // A file that fails the check leaves the open project and its file untouched.
            if (!CheckProjectIntegrity(newProjectTempPath)) return;

            File.Delete(saveProjectPath);
            File.Move(newProjectTempPath, saveProjectPath);
            // With no connected device the flag is false and the XBL step is skipped.
            bool externalUploaded = (connectedDevice?.externalChanged == "Y");

            NeedSave = false;
            bool projectLoaded = false;
            // Loading runs through Invoke on the form's thread, and a false result stops the
            // method here.
            this.Invoke((MethodInvoker)delegate() { projectLoaded = LoadProject(saveProjectPath); });
            if (!projectLoaded)
            {
                return;
            }

            if (externalUploaded)
            {
                JalvirixXBL.UpdateProjectInfoFromXBL(xblData, ref mProject);

                this.Invoke((MethodInvoker)delegate()
                {
                    SaveConfiguration();
                });
                this.Invoke((MethodInvoker)delegate() { LoadProject(saveProjectPath); });
            }
        }

        /// <summary>
        /// Opens the project just saved at projectPath after offering to save the open one. When
        /// externalChanged is "Y" it applies the XBL info and saves that project's configuration,
        /// then loads the project at the old saveProjectPath back, so the user ends on the project
        /// they started with. oldProjectPath is captured before anything else is loaded.
        /// </summary>
        private void ReplaceExternalProject(string projectPath, byte[] xblData)
        {
            string oldProjectPath = saveProjectPath;


            if (!CheckProjectIntegrity(projectPath)) return;

            bool externalUploaded = (connectedDevice.externalChanged == "Y");

            // Unsaved edits of the open project are offered for saving first, as the project is
            // reopened from its file afterwards. Cancel keeps it open as it is.
            bool projectSaved = false;
            this.Invoke((MethodInvoker)delegate() { projectSaved = SaveProject(); });
            if (!projectSaved)
            {
                return;
            }

            NeedSave = false;
            bool projectLoaded = false;
            this.Invoke((MethodInvoker)delegate() { projectLoaded = LoadProject(projectPath); });
            if (!projectLoaded)
            {
                return;
            }

            if (externalUploaded)
            {
                JalvirixXBL.UpdateProjectInfoFromXBL( xblData, ref mProject);

                this.Invoke((MethodInvoker)delegate()
                {
                    SaveConfiguration();
                });
            }

            // Restore project selection
            this.Invoke((MethodInvoker)delegate() { LoadProject(oldProjectPath); });

            // After the final reload, the open project is marked as not needing a save.
            NeedSave = false;
        }

        /// <summary>
        /// Checks if there are missing configuration nodes in a project
        /// </summary>
        /// <param name="newProjectTempPath">Project ot check path</param>
        /// <returns>project integrity</returns>
        private bool CheckProjectIntegrity(string newProjectTempPath)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(newProjectTempPath);
                // SelectNodes("Project") on the document matches only a root named Project; any
                // other root leaves the list empty, nodeProject[0] is null, and the
                // NullReferenceException lands in the catch, giving false.
                XmlNodeList nodeProject = xDoc.SelectNodes("Project");
                if (nodeProject[0].Attributes["InternalProtocol"] == null)
                    return false;

                if (nodeProject[0].Attributes["ExternalProtocol"] == null)
                    return false;

                if (nodeProject[0].Attributes["ProjectDescription"] == null)
                    return false;

                if (nodeProject[0].Attributes["ProjectName"] == null)
                    return false;

                // Besides the four attributes, the root needs at least five child nodes, so a root
                // with only four children fails.
                if (nodeProject[0].ChildNodes.Count < 5)
                    return false;

                return true;
            }
            catch
            {
                // Unreadable files and malformed XML also count as failed checks.
                return false;
            }
        }

        /// <summary>
        /// Closes the link and resets the UI. When _mComm is null, only deviceInfo, the controls
        /// and the cursor are reset; otherwise the close is logged as an action even if no link was
        /// open. Stop strings are sent only while connected, before Disconnect, and the diagnostic
        /// threads are waited on after it.
        /// </summary>
        private void DisconnectFromDevice()
        {
            Cursor.Current = Cursors.WaitCursor;
            deviceInfo = "";
            if (_mComm != null)
            {

                // Signal refresh is stopped first, while the link is still up.
                if ((_frmDiagnosticSignals != null) && _mComm.Connected)
                {
                    _frmDiagnosticSignals.ForceStopRefreshValues();
                }

                if (_mComm.Connected)
                {
                    // Each start-up setting is switched off on both sides, whether or not it was
                    // turned on at connect time.
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "SPONS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "SPONS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "COMMS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "COMMS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + "DEBUG=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + "DEBUG=0");
                    Thread.Sleep(300);
                }

                if ((mLog != null) && mLog.isAutoLogMode)
                {
                    // With auto log mode on, console logging is turned off before the link closes.
                    DisableConsoleLogs(false, new EventArgs());
                }
                _mComm.Disconnect();

                if (_frmDiagnosticInternal != null)
                {
                    // Each paint thread is told to stop and then waited on in 10 ms steps, with
                    // Application.DoEvents processing the form's messages during the wait. There
                    // is no time limit: the wait lasts as long as paintThreadRunning stays true.
                    _frmDiagnosticInternal.stopThreadPaintBox = true;
                    while (_frmDiagnosticInternal.paintThreadRunning == true)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                }
                if (_frmDiagnosticExternal != null)
                {
                    _frmDiagnosticExternal.stopThreadPaintBox = true;
                    while (_frmDiagnosticExternal.paintThreadRunning == true)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                }

                if (_frmDiagnosticSignals != null) _frmDiagnosticSignals.StopChangeColorThread = true;

                // The signals view has two color threads, and the wait continues while either of
                // them is running.
                while ((_frmDiagnosticSignals != null) && (_frmDiagnosticSignals.UpdateColorThreadRunning || _frmDiagnosticSignals.RestoreColorThreadRunning))
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                }

                // Log
                List<string> logValues = new List<string>();
                if (_mComm.ConnectionMode == ConnMode.TCP)
                {
                    logValues.Add(_mComm.addressIP);
                    logValues.Add("Mode: IP");
                }
                else
                {
                    logValues.Add(_mComm.portSerial);
                    logValues.Add("Mode: USB");

                }

                // connectedDevice is passed as it is, without the fallback to the discovered list
                // that ConnectToDevice uses.
                logValues.AddRange(JalvirixLog.GetDeviceInfo(connectedDevice));
                JalvirixLog.WriteAction(ActionKind.Close, ActionType.Communication, logValues.ToArray(), Environment.NewLine);
            }

            // The controls go to NotConnected in every case, including when _mComm is null.
            ArrangeConnectionControls(CommStatus.NotConnected);

            Cursor.Current = Cursors.Default;
        }
    }
}
