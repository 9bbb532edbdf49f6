/*
 * Drives the main form from the communication object's state and incoming text.
 * ArrangeConnectionControls restyles the connection panel for each CommStatus. CommReceived parses
 * every received chunk in a fixed order: device discovery, the connection handshake (INFO, then
 * optional APPINFO), restart detection, transfer results, and finally per-line change-of-value and
 * console routing. The handshake state is shared through the _mComm flags (IsWaitingInfo,
 * IsWaitingAppInfo, Discovering, Restarting), the deviceInfo accumulator and connectedDevice.
 * Outgoing commands go to the internal channel as "0" plus the internal prefix and to the external
 * channel as "1" plus the external prefix. The logging, support-mode and admin-mode handlers turn
 * device output and diagnostic-window buttons on and off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using SelroTor;
using SelroTor.Enums;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using Newtonsoft.Json;
using WeifenLuo.WinFormsUI.Docking;
using Timer = System.Threading.Timer;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        #region "Connection Events"
        /// <summary>
        /// Restyles the connection controls for Connected, NotConnected or Waiting; any other
        /// status value falls through the switch and changes nothing. In SetControlProperties calls
        /// the fourth argument is sometimes fed the control's own Visible value, so in those calls
        /// that setting is left as it was.
        /// </summary>
        private void ArrangeConnectionControls(CommStatus status)
        {
            switch (status)
            {
                case CommStatus.Connected:
                {
                    // The status label depends on the link type: a serial link shows the port,
                    // with a boot loader tag when BLMode is set, and a TCP link shows the IP
                    // address.
                    if (_mComm.ConnectionMode == ConnMode.Serial)
                    {
                        if (!_mComm.BLMode)
                        {
                            SetLabelProperties(this.l_connected, Properties.Resources.state_connectedSerial + " " + _mComm.portSerial, Color.White, JalvirixOem.CorporativeColorConnected);
                        }
                        else
                        {
                            SetLabelProperties(this.l_connected, Properties.Resources.state_connectedSerial + " " + _mComm.portSerial + " (BOOT LOADER MODE)", Color.White, JalvirixOem.CorporativeColorConnected);
                        }
                    }
                    else
                    {
                        SetLabelProperties(this.l_connected, Properties.Resources.state_connected + " " + _mComm.addressIP, Color.White, JalvirixOem.CorporativeColorConnected);
                    }
                    this.b_subConnect.BackgroundImage = Properties.Resources.tick_disabled;
                    Enablebutton(this.b_connect, false);
                    Enablebutton(this.b_disconnect, true);
                    SetControlProperties(this.rb_connectionIP, rb_connectionIP.BackColor, false, true);
                    // The USB option is hidden only when a project is loaded and its compatibility
                    // ID makes the license hide USB; with no project the option stays shown.
                    if (mProject != null && JalvirixLicense.HideConnectionUSB(mProject.CompatibilityID))
                    {
                        SetControlProperties(this.rb_connectionUSB, rb_connectionIP.BackColor, false, false);
                    }
                    else
                    {
                        SetControlProperties(this.rb_connectionUSB, rb_connectionIP.BackColor, false, true);
                    }
                    SetControlProperties(this.lb_devices, lb_devices.BackColor, false, true);
                    SetControlProperties(this.tb_connectionDevice, tb_connectionDevice.BackColor, false, true);
                    SetControlProperties(this.b_refresh, b_refresh.BackColor, false, true);
                    SetControlProperties(this.tb_connectionPwd, tb_connectionPwd.BackColor, false, tb_connectionPwd.Visible);
                    SetControlProperties(this.p_connected, JalvirixOem.CorporativeColorConnected, true, true);
                    SetControlProperties(this.b_subConnect, JalvirixOem.CorporativeColorConnected, true, true);
                    SetControlTooltip(this.b_subConnect, Properties.Resources.tooltip_b_disconnect);
                    Enablebutton(this.b_send, true);
                    Enablebutton(this.b_Receive, true);
                    // Arms the handshake: while this flag is set, CommReceived collects INFO lines
                    // into deviceInfo until INFO:END or INFO:DONE, and then builds
                    // connectedDevice.
                    _mComm.IsWaitingInfo = true;
                    // The diagnostic windows may not exist yet, so each one is null-checked before
                    // its controls are enabled.
                    if (_frmDiagnosticBox != null)
                    {
                        _frmDiagnosticBox.EnableBar();
                    }

                    if (_frmDiagnosticConsole != null)
                    {
                        _frmDiagnosticConsole.EnableButtons();
                    }

                    if (_frmDiagnosticSignals != null)
                    {
                        _frmDiagnosticSignals.EnableButtons();
                    }
                } break;

                case CommStatus.NotConnected:
                {
                    this.b_subConnect.BackgroundImage = Properties.Resources.disabled_white;
                    SetControlProperties(this.b_subConnect, JalvirixColors.SUB_DISCONNECTED, true, true);
                    SetLabelProperties(this.l_connected, Properties.Resources.state_notConnected, JalvirixColors.SUB_FORECOLOR, JalvirixColors.SUB_DISCONNECTED);
                    Enablebutton(this.b_connect, true);
                    Enablebutton(this.b_disconnect, false);
                    SetControlProperties(this.p_connected, JalvirixColors.SUB_DISCONNECTED, true, true);
                    SetControlProperties(this.rb_connectionIP, rb_connectionIP.BackColor, true, true);
                    if (mProject != null && JalvirixLicense.HideConnectionUSB(mProject.CompatibilityID))
                    {
                        SetControlProperties(this.rb_connectionUSB, rb_connectionUSB.BackColor, false, false);
                    }
                    else
                    {
                        SetControlProperties(this.rb_connectionUSB, rb_connectionUSB.BackColor, true, true);
                    }
                    SetControlProperties(this.lb_devices, lb_devices.BackColor, true, true);
                    SetControlProperties(this.tb_connectionDevice, tb_connectionDevice.BackColor, true, true);
                    SetControlProperties(this.b_refresh, b_refresh.BackColor, true, true);

                    // The password box is shown only when IP mode is selected, because only that
                    // mode uses it.
                    if (this.rb_connectionIP.Checked)
                    {
                        SetControlProperties(this.tb_connectionPwd, tb_connectionPwd.BackColor, true, true);
                    }
                    else
                    {
                        SetControlProperties(this.tb_connectionPwd, tb_connectionPwd.BackColor, true, false);
                    }

                    Enablebutton(this.b_send, false);
                    Enablebutton(this.b_Receive, false);
                    SetControlProperties(this.p_status, p_status.BackColor, true, false);
                    // This runs after b_send and b_Receive have been disabled, so its result,
                    // based on the live Connected flag, is the final state of those buttons.
                    if (_mComm != null)
                    {
                        SetSendReceiveButtonsConnected(_mComm.Connected);
                    }

                    SetControlTooltip(this.b_subConnect, Properties.Resources.tooltip_b_connect);
                    if (_frmDiagnosticBox != null)
                    {
                        _frmDiagnosticBox.DisableBar();
                    }

                    if (_frmDiagnosticConsole != null)
                    {
                        _frmDiagnosticConsole.DisableButtons();
                    }

                    if (_frmDiagnosticSignals != null)
                    {
                        _frmDiagnosticSignals.DisableButtons();
                    }
                } break;

                // While connecting, both connect and disconnect are disabled. Controls not named
                // here keep whatever state they had before.
                case CommStatus.Waiting:
                {
                    Enablebutton(this.b_connect, false);
                    Enablebutton(this.b_disconnect, false);
                    this.b_subConnect.BackgroundImage = Properties.Resources.disabled_white;
                    this.b_subConnect.BackColor = JalvirixColors.SUB_WAITING;
                    SetControlProperties(this.p_connected, JalvirixColors.SUB_WAITING, true, true);
                    SetLabelProperties(this.l_connected, "Connecting...", JalvirixColors.SUB_FORECOLOR, JalvirixColors.SUB_WAITING);
                    SetControlProperties(this.p_connected, JalvirixColors.SUB_WAITING, true, true);
                    SetControlProperties(this.tb_connectionPwd, tb_connectionPwd.BackColor, true, tb_connectionPwd.Visible);
                } break;
            }
        }

        /// <summary>
        /// Handles one chunk of received text; data is used only through ToString. On a serial link
        /// the work is moved to the UI thread, but on TCP and during discovery it runs on the
        /// calling thread, which is why UI work later in this method goes through Invoke.
        /// </summary>
        private void CommReceived(object data, EventArgs e)
        {
            string receivedString = data.ToString();

            try
            {
                // A serial chunk that arrives off the UI thread is posted back to this same method
                // on the UI thread, and the current call returns. The re-entered call passes this
                // test because InvokeRequired is then false.
                if (_mComm.ConnectionMode == ConnMode.Serial && InvokeRequired && !_mComm.Discovering)
                {
                    BeginInvoke(new EventHandler<EventArgs>(CommReceived), receivedString, e);
                    return;
                }

                #region "Device Discovery"
                // Discovery skips the echoed "INFO?" query and treats any chunk containing END or
                // DONE as the end of one device's reply.
                if (_mComm.Discovering && receivedString != "INFO?")
                {
                    if (receivedString.Contains("END") || receivedString.Contains("DONE"))
                    {
                        // Over TCP, each terminating chunk is parsed on its own, and the device is
                        // added under a lock on the list only if DeviceAlreadyDiscovered reports
                        // it as new.
                        if (_mComm.ConnectionMode == ConnMode.TCP) // ETHERNET DISCOVERY
                        {
                            DiscoveredDevice tempDevice = new DiscoveredDevice();
                            DeviceUtils.ExtractRelevantInformation(ref tempDevice, receivedString);

                            if (!DeviceUtils.DeviceAlreadyDiscovered(tempDevice, _discoveredDevices))
                            {
                                lock (_discoveredDevices)
                                {
                                    _discoveredDevices.Add(tempDevice);
                                }
                            }
                        }
                        else // USB PORT DISCOVERY
                        {
                            // Over USB, the reply arrives in fragments, so the terminating chunk
                            // is appended to deviceInfo, the whole buffer is parsed, and the
                            // buffer is cleared for the next port.
                            DiscoveredDevice tempDevice = new DiscoveredDevice();
                            deviceInfo += receivedString;
                            DeviceUtils.ExtractRelevantInformation(ref tempDevice, deviceInfo);

                            if (!DeviceUtils.DeviceAlreadyDiscovered(tempDevice, _discoveredDevices))
                            {
                                _discoveredDevices.Add(tempDevice);
                            }

                            deviceInfo = "";
                        }
                    }
                    else
                    {
                        // A fragment that does not end in a line break gets "\r\n" appended, so
                        // the next fragment starts on its own line in the buffer.
                        deviceInfo += receivedString;
                        if (!deviceInfo.EndsWith("\r\n"))
                        {
                            deviceInfo += "\r\n";
                        }
                    }
                }
                #endregion

                #region "During Connection"
                // During either handshake phase, any chunk containing INFO: or APPINFO: is added
                // to deviceInfo with the same line-ending rule that discovery uses.
                if (_mComm.IsWaitingInfo || _mComm.IsWaitingAppInfo)
                {
                    if (receivedString.Contains("INFO:"))
                    {
                        deviceInfo += receivedString;
                        if (!deviceInfo.EndsWith("\r\n"))
                        {
                            deviceInfo += "\r\n";
                        }
                    }

                    if (receivedString.Contains("APPINFO:"))
                    {
                        deviceInfo += receivedString;
                        if (!deviceInfo.EndsWith("\r\n"))
                        {
                            deviceInfo += "\r\n";
                        }
                    }
                }

                if (_mComm.IsWaitingInfo && _mComm.Connected)
                {
                    // The first phase completes on INFO:END or INFO:DONE, but only on a live
                    // connection that is not discovering.
                    if (receivedString.Contains("INFO:END") || receivedString.Contains("INFO:DONE"))
                    {
                        if (!_mComm.Discovering)
                        {
                            connectedDevice = new DiscoveredDevice();
                            DeviceUtils.ExtractRelevantInformation(ref connectedDevice, deviceInfo);

                            // Check if Project can Fit on Device
                            List<DiscoveredDevice> tempListDevices = new List<DiscoveredDevice>();
                            tempListDevices.Add(connectedDevice);
                            bool isTestByShell = false;
                            // If the connected application is one that IsTestByShell accepts, the
                            // project-match check below is bypassed.
                            if (tempListDevices.Count > 0 && _mComm.IsTestByShell(tempListDevices[0].appName))
                            {
                                isTestByShell = true;
                            }

                            // When the device does not match the project, the warning is shown on
                            // the UI thread, the device is disconnected, and the rest of this
                            // chunk is not processed.
                            if (!mProject.CheckDeviceMatches(tempListDevices, _mComm.ConnectionMode, connectedDevice.ip) && !isTestByShell)
                            {
                                Invoke(new Action(() =>
                                {
                                    string message = string.Format(Properties.Resources.message_appnameChanged, mProject.CompatibilityID, connectedDevice.appName, JalvirixLicense.GetTemplateAppname(connectedDevice.appName, connectedDevice.appLicense));
                                    MetroMessageBox.Show(this.TopLevelControl, message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }));
                                DisconnectFromDevice();
                                return;
                            }

                            // Update DataGrid Information
                            FillDeviceInformationDataGrid(connectedDevice);
                            mProject.UpdateProjectLicense(connectedDevice.appLicense);
                            // Update External Comms Module
                            if (p_configExternal != null && p_configExternal.Controls.Count > 0)
                            {
                                mProject.InitializeExternalComms(_mComm, p_configExternal.Controls[0]);
                            }

                            UpdateSignalsCounter();

                            // numXBLErrors is compared as text, so any value other than null or
                            // "0" triggers the warning and a CFGERRORS? request.
                            if (connectedDevice != null && connectedDevice.numXBLErrors != null && connectedDevice.numXBLErrors != "0")
                            {
                                Invoke((MethodInvoker)(() => MetroMessageBox.Show(Application.OpenForms[0],
                                    "Attention! Failure detected in current device project. Please send a valid project to the device.",
                                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                                _mComm.SendString("CFGERRORS?", true);
                            }

                            // The buffer is cleared before any follow-up query. As a result, the
                            // second-phase branch below cannot fire on the same chunk that ended
                            // the first phase.
                            deviceInfo = "";
                            if (connectedDevice != null)
                            {
                                // A missing compID means the INFO block was not enough, so
                                // APPINFO? and INFO? are both requested. Because IsWaitingInfo is
                                // then cleared, the replies are gathered under IsWaitingAppInfo
                                // and finished by the second-phase branch.
                                if (connectedDevice.compID == null)
                                {
                                    _mComm.IsWaitingAppInfo = true;
                                    _mComm.SendString("APPINFO?", true);
                                    _mComm.IsWaitingInfo = true;
                                    _mComm.SendString("INFO?", true);
                                }
                                else
                                {
                                    // With compID known, the firmware check starts now on the UI
                                    // thread, and that check itself runs on a separate thread.
                                    Invoke(new Action(() => { UpdateFirmwareIfNeeded(); }));
                                }

                                _mComm.IsWaitingInfo = false;
                            }
                        }
                    }
                }

                // Second phase: the APPINFO/INFO replies gathered in deviceInfo are parsed into
                // the same connectedDevice object when INFO:END or INFO:DONE arrives.
                if (_mComm.IsWaitingAppInfo && deviceInfo != "")
                {
                    if (receivedString.Contains("INFO:END") || receivedString.Contains("INFO:DONE"))
                    {
                        DeviceUtils.ExtractRelevantInformation(ref connectedDevice, deviceInfo);

                        deviceInfo = "";
                        // The firmware check runs only if the second reply supplied both compID
                        // and appName. Both waiting flags are cleared either way, which ends the
                        // handshake.
                        if (connectedDevice.compID != null && !string.IsNullOrEmpty(connectedDevice.appName))
                        {
                            Invoke(new Action(() => { UpdateFirmwareIfNeeded(); }));
                        }

                        _mComm.IsWaitingAppInfo = false;
                        _mComm.IsWaitingInfo = false;
                    }
                }

                // Cool indicator if device is restarting. Clear data, resend subscription and debug info, and reset the Keep Alive functionality
                if (receivedString.Contains("INFO:STATUS:STARTING"))
                {
                    // Marks the device as restarting and clears the signal grid, so the later
                    // RUNNING status can trigger a resubscription.
                    _mComm.Restarting = true;
                    _frmDiagnosticSignals.ClearValues();
                }

                // After a restart, the device receives SPONS=1 again on both channels, COMMS and
                // DEBUG at 1 while auto-logging, and then the user's saved per-channel comms and
                // debug levels. Finally the keep-alive is restarted by stopping it and starting
                // it.
                if (_mComm.Restarting && receivedString.Contains("INFO:STATUS:RUNNING"))
                {
                    _mComm.Restarting = false;
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":SPONS=1");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":SPONS=1");
                    if (mLog.isAutoLogMode)
                    {
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=1");
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=1");
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=1");
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=1");
                        _frmDiagnosticSignals.ClearValues();
                    }
                    if (_mComm.internalCommsEnabled)
                    {
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=1");
                    }
                    if (_mComm.externalCommsEnabled)
                    {
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=1");
                    }

                    if (_mComm.internalDebugLevel > 0)
                    {
                        SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=" + _mComm.internalDebugLevel);
                    }
                    if (_mComm.externalDebugLevel > 0)
                    {
                        SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=" + _mComm.externalDebugLevel);
                    }

                    _mComm.StopKeepAlive();
                    _mComm.StartKeepAlive();
                }

                // On a configuration transfer error, the sending flag is cleared, the error is
                // shown and logged to the console, the status panel is hidden, and the link is
                // dropped.
                if (receivedString.Contains("CFGFILE:ERROR"))
                {
                    _mComm.IsSendingData = false;
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_errorTransfer + receivedString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));

                    _frmDiagnosticConsole.WriteInformation("> " + receivedString, false);
                    p_status.Visible = false;
                    DisconnectFromDevice();
                }
                else if (receivedString.Contains("RECVPROJ:OK") || receivedString.Contains("RECVCMPLT:OK") || receivedString.Contains("RECVCFGFILE:OK"))
                {
                    // Any of the three receive acknowledgements ends the current receive.
                    _mComm.IsReceivingData = false;
                }
                #endregion

                #region "Change of Value Events"
                if (_mComm.Connected)
                {
                    // The chunk is split on "\r\n" so that each line is handled on its own.
                    foreach (string str in Regex.Split(receivedString, "\r\n"))
                    {
                        // A line handled earlier in this loop, or work on another thread, can drop
                        // the link, so the loop stops as soon as the connection is gone.
                        if (!_mComm.Connected)
                        {
                            return;
                        }

                        // Trims carriage returns first and then line feeds. A line that is empty
                        // or only spaces is skipped.
                        string cmd = str.Trim(new char[] { '\r' }).Trim(new char[] { '\n' });

                        int newValue = 0;
                        double newValuePerc = 0.0;
                        int type = 0;

                        if (cmd.Trim(new char[] { ' ' }) != "")
                        {
                            // Lines starting with "0" plus the internal prefix belong to the
                            // internal channel. They are echoed to the internal window and parsed
                            // as type 0.
                            if (cmd.StartsWith("0" + mProject.GetInternalPrefix()))
                            {
                                if (_mComm.Connected)
                                {
                                    _frmDiagnosticInternal.WriteInformation("> " + cmd, false);
                                }

                                // A change-of-value line needs '=' at index 12 and eight hex
                                // digits at indexes 4 to 11. For example, with a two-character
                                // prefix, "0XY:0000001A=5" passes: its characters 4 to 11 are
                                // "0000001A".
                                if (cmd.Length > 12)
                                {
                                    if (cmd.ElementAt(12) == '=')
                                    {
                                        if (Regex.IsMatch(cmd.Substring(4, 8), @"\A\b[0-9a-fA-F]+\b\Z"))
                                        {
                                            type = 0;
                                            int currentFlag = -1;
                                            // ParseChangeOfValue fills the value, the percentage
                                            // and the flag. UpdateGridView receives that flag, or
                                            // -1 when the parser left it unset.
                                            mProject.ParseChangeOfValue(cmd, ref newValue, ref newValuePerc, type, ref currentFlag);
                                            if (currentFlag != -1)
                                            {
                                                _frmDiagnosticSignals.UpdateGridView(type, newValue, newValuePerc, true,
                                                    currentFlag);
                                            }
                                            else
                                            {
                                                _frmDiagnosticSignals.UpdateGridView(type, newValue, newValuePerc, true, -1);
                                            }
                                        }
                                    }
                                }

                                // sendMutex is set to true after every line on this channel,
                                // whether or not the line parsed as a change of value.
                                sendMutex = true;
                            }
                            else if (cmd.StartsWith("1" + mProject.GetExternalPrefix()))
                            {
                                if (_mComm.Connected)
                                {
                                    _frmDiagnosticExternal.WriteInformation("> " + cmd, false);
                                }

                                type = 1;

                                if (cmd.Length > 12)
                                {
                                    if (cmd.ElementAt(12) == '=')
                                    {
                                        if (Regex.IsMatch(cmd.Substring(4, 8), @"\A\b[0-9a-fA-F]+\b\Z"))
                                        {
                                            int currentFlag = -1;
                                            mProject.ParseChangeOfValue(cmd, ref newValue, ref newValuePerc, type, ref currentFlag);
                                            if (currentFlag != -1)
                                            {
                                                _frmDiagnosticSignals.UpdateGridView(type, newValue, newValuePerc, true,
                                                    currentFlag);
                                            }
                                            else
                                            {
                                                _frmDiagnosticSignals.UpdateGridView(type, newValue, newValuePerc, true, -1);
                                            }
                                        }
                                    }
                                }
                                sendMutex = true;
                            }
                            else
                            {
                                // eCommands
                                if (_mComm.Connected)
                                {
                                    // Lines that belong to neither channel are echoed to the
                                    // general console.
                                    _frmDiagnosticConsole.WriteInformation("> " + cmd, false);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception exception)
            {
                // Any exception while handling a chunk is logged with the raw text and then
                // swallowed, so later chunks are still processed.
                JalvirixLog.WriteError("Error Message Received: " + receivedString, 0);
                JalvirixLog.WriteError(exception.Message, 0);
            }
        }
        #endregion

        #region "Firmware"
        /// <summary>
        /// Runs the firmware check on its own highest-priority thread, so the download check does
        /// not block the UI thread that calls this method.
        /// </summary>
        private void UpdateFirmwareIfNeeded()
        {
            Thread th = new Thread(UpdateFirmwareThread);
            th.Priority = ThreadPriority.Highest;
            th.Start();
        }

        private void UpdateFirmwareThread()
        {
            string outputFile = "";
            // Continues only if the OEM allows automatic firmware updates and
            // DownloadFirmwareIfNeed returns true for the connected device's name, version and
            // compID.
            if (JalvirixOem.AutoUpdateFirmwareAvailable && mServer.DownloadFirmwareIfNeed(connectedDevice.appName, connectedDevice.appVersion, connectedDevice.compID, out outputFile, false, true))
            {
                // A pending cancellation is used up here: the flag is reset to false and nothing
                // is shown, so the cancellation affects only this one check.
                if (!mServer.CancelFWUpdate)
                {
                    // The firmware dialog is shown modally on the UI thread with
                    // mServer.OutputFile. After it closes, a completion message appears on OK, and
                    // the device is disconnected if the dialog asks for it while a link object
                    // exists.
                    Invoke(new Action(() =>
                    {
                        frmFirmware firmware = new frmFirmware(_mComm, connectedDevice, mServer.OutputFile, false)
                        {
                            StartPosition = FormStartPosition.CenterParent
                        };
                        firmware.ShowDialog();
                        if (firmware.DialogResult == DialogResult.OK)
                        {
                            Invoke((MethodInvoker)(() => MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.transfer_complete, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                        }
                        if (firmware.needDisconnect && _mComm != null)
                        {
                            DisconnectFromDevice();
                        }
                    }));
                }
                else
                {
                    mServer.CancelFWUpdate = false;
                }
            }
        }
        #endregion

        #region "Console Actions"
        /// <summary>
        /// Echoes an outgoing command with "&lt; " to the window that matches its channel prefix,
        /// or to the general console otherwise. The prefix test here is case-sensitive.
        /// </summary>
        private void ShowConsole(object s, EventArgs e)
        {
            string cmd = s.ToString();
            if (cmd.StartsWith("0" + mProject.GetInternalPrefix()))
            {
                _frmDiagnosticInternal.WriteInformation("< " + cmd, true);
            }
            else if (cmd.StartsWith("1" + mProject.GetExternalPrefix()))
            {
                _frmDiagnosticExternal.WriteInformation("< " + cmd, true);
            }
            else
            {
                _frmDiagnosticConsole.WriteInformation("< " + cmd, true);
            }
        }

        /// <summary>
        /// Sends a typed command only when the link is connected and sending is allowed; otherwise
        /// a message box is shown.
        /// </summary>
        private void ConsoleCommandRequest(object s, EventArgs e)
        {
            if (_mComm.Connected && _mComm.AllowSend)
            {
                // "RESET!" is matched in any letter case. Over TCP it first switches off SPONS,
                // COMMS and DEBUG on both channels, then blocks the caller for one second before
                // sending the reset.
                if (s.ToString().ToUpper() == "RESET!" && _mComm.ConnectionMode == ConnMode.TCP)
                {
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":SPONS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":SPONS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=0");
                    Thread.Sleep(1000);
                }

                _mComm.SendString(s.ToString(), false);

                // Unlike ShowConsole, the channel prefix is matched against the upper-cased
                // command, so a lowercase prefix still goes to the channel window.
                if (s.ToString().ToUpper().StartsWith("0" + mProject.GetInternalPrefix()))
                {
                    _frmDiagnosticInternal.WriteInformation("< " + s.ToString(), true);
                }
                else if (s.ToString().ToUpper().StartsWith("1" + mProject.GetExternalPrefix()))
                {
                    _frmDiagnosticExternal.WriteInformation("< " + s.ToString(), true);
                }
                else
                {
                    _frmDiagnosticConsole.WriteInformation("< " + s.ToString(), true);
                }

                // After a TCP reset has been sent and echoed, the app disconnects from its side.
                if (s.ToString().ToUpper() == "RESET!" && _mComm.ConnectionMode == ConnMode.TCP)
                {
                    DisconnectFromDevice();
                }
            }
            else
            {
                MetroMessageBox.Show(this, Properties.Resources.message_unableSendString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Loads a saved dock layout named by s from the "layouts" folder next to the entry
        /// assembly. The five diagnostic windows are first detached from their dock panel and any
        /// remaining documents are closed, so that GetContentFromPersistString can put them back in
        /// the loaded positions.
        /// </summary>
        private void SetDiagnosticLayout(object s, EventArgs e)
        {
            string layout = s.ToString();

            _frmDiagnosticBox.DockPanel = null;
            _frmDiagnosticConsole.DockPanel = null;
            _frmDiagnosticExternal.DockPanel = null;
            _frmDiagnosticInternal.DockPanel = null;
            _frmDiagnosticSignals.DockPanel = null;

            CloseAllDocuments();

            // Layout is suspended while the XML is applied and resumed afterwards, so the panel is
            // laid out once when the load is done.
            p_diagnostic.SuspendLayout();
            DeserializeDockContent m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);

            p_diagnostic.LoadFromXml(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\layouts\\" + layout, m_deserializeDockContent);
            p_diagnostic.ResumeLayout(true, true);
        }

        /// <summary>
        /// Closes open documents in the way that matches the dock panel's style: MDI children under
        /// SystemMdi, and each document's dock handler under any other style.
        /// </summary>
        private void CloseAllDocuments()
        {
            if (p_diagnostic.DocumentStyle == DocumentStyle.SystemMdi)
            {
                foreach (Form form in this.MdiChildren)
                {
                    form.Close();
                }
            }
            else
            {
                foreach (IDockContent content in p_diagnostic.DocumentsToArray())
                {
                    content.DockHandler.Close();
                }
            }
        }

        /// <summary>
        /// Sends one command to both channels after recording it through UpdateConsoleFlags. For
        /// example, "DEBUG=1" becomes "0" plus the internal prefix plus ":DEBUG=1" and "1" plus the
        /// external prefix plus ":DEBUG=1".
        /// </summary>
        private void ConsoleCommandRequestWithPrefix(object s, EventArgs e)
        {
            if (_mComm.Connected)
            {
                string command = s.ToString();
                _mComm.UpdateConsoleFlags(command);
                SendStringToDevice(string.Format("0{0}:{1}", mProject.GetInternalPrefix(), command));
                SendStringToDevice(string.Format("1{0}:{1}", mProject.GetExternalPrefix(), command));
            }
            else
            {
                MetroMessageBox.Show(this, Properties.Resources.message_unableSendString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Sends a command to the internal channel only, after recording it through
        /// UpdateInternalFlags. Returns true when it was sent, and false after showing a message
        /// when the link is down.
        /// </summary>
        private bool InternalCommandRequestWithPrefix(object s, SendCommandEventArgs e )
        {
            bool result = false;
            if (_mComm.Connected)
            {
                string command = s.ToString();
                _mComm.UpdateInternalFlags(command);
                SendStringToDevice("0" + mProject.GetInternalPrefix() + ":" + s.ToString());
                result = true;
            }
            else
            {
                MetroMessageBox.Show(this, Properties.Resources.message_unableSendString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return result;
        }

        /// <summary>
        /// The same as the internal version, but for the external channel with the "1" prefix and
        /// UpdateExternalFlags.
        /// </summary>
        private bool ExternalCommandRequestWithPrefix(object s, SendCommandEventArgs e)
        {
            bool result = false;
            if (_mComm.Connected)
            {
                string command = s.ToString();
                _mComm.UpdateExternalFlags(command);
                SendStringToDevice("1" + mProject.GetExternalPrefix() + ":" + s.ToString());
                result = true;
            }
            else
            {
                MetroMessageBox.Show(this, Properties.Resources.message_unableSendString, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return result;
        }

        /// <summary>
        /// Changes the global log archive folder only if the directory exists, and reports whether
        /// it was changed.
        /// </summary>
        private static bool setLogsZipPath(string directoryPath)
        {
            bool result = false;

            if (Directory.Exists(directoryPath))
            {
                JalvirixPaths._PATH_LOGSZIP = directoryPath;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Starts auto-logging to the zip path the user chooses; a cancelled or empty choice does
        /// nothing. The log files and writer are set up before SPONS, COMMS and DEBUG are switched
        /// on for both channels, and an INFO? query is sent at the end.
        /// </summary>
        private void EnableConsoleLogs(object s, EventArgs e)
        {
            string zipPath = FileUtils.SaveFileDialog(JalvirixPaths._PATH_LOGSZIP, FileUtils.GetFilter(FileUtils.EDialogFilter.ZipFile, null), "Save file", "", true);

            if (!string.IsNullOrEmpty(zipPath))
            {
                setLogsZipPath(Path.GetDirectoryName(zipPath));
                mLog.InitializeLogFiles();
                mLog.stopLogThread = false;
                mLog.isAutoLogMode = true;
                mLog.autoLogInitialized = DateTime.Now;
                mLog.zipFilePath = zipPath;
                mLog.InitializeLogWriter();
                SendStringToDevice("0" + mProject.GetInternalPrefix() + ":SPONS=1");
                SendStringToDevice("1" + mProject.GetExternalPrefix() + ":SPONS=1");
                SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=1");
                SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=1");
                SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=1");
                SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=1");
                _frmDiagnosticConsole.EnableLogs();
                _frmDiagnosticInternal.EnableLogs();
                _frmDiagnosticExternal.EnableLogs();
                _frmDiagnosticBox.EnableLogs();
                _mComm.SendString("INFO?", true);
            }
        }

        private void DisableConsoleLogs(object s, EventArgs e)
        {
            // s is unboxed as a bool. When it is true and the link is up, device output on both
            // channels is switched off, and the caller then waits 300 ms.
            if ((bool)s)
            {
                if (_mComm.Connected)
                {
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":SPONS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":SPONS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":COMMS=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":COMMS=0");
                    SendStringToDevice("0" + mProject.GetInternalPrefix() + ":DEBUG=0");
                    SendStringToDevice("1" + mProject.GetExternalPrefix() + ":DEBUG=0");
                    Thread.Sleep(300);
                }
            }

            // The channel windows are given the current comms and debug settings as they leave log
            // mode.
            _frmDiagnosticConsole.DisableLogs();
            _frmDiagnosticInternal.DisableLogs(_mComm.internalCommsEnabled, _mComm.internalDebugLevel);
            _frmDiagnosticExternal.DisableLogs(_mComm.externalCommsEnabled, _mComm.externalDebugLevel);
            _frmDiagnosticBox.DisableLogs(_mComm.commsEnabled, _mComm.debugLevel);

            string projectPath = null;
            string xblPath = null;

            if (_mComm.Connected)
            {
                // While the receive dialog runs, this form's CompleteReceivedOK handler is
                // detached and then attached again afterwards, so the form does not react to the
                // dialog's own receive.
                _mComm.CompleteReceivedOK -= new EventHandler(this.CompleteReceivedOK);
                using (var popupReceive = new frmReceive(_mComm))
                {
                    popupReceive.ShowDialog();
                    if (popupReceive.DialogResult == DialogResult.OK)
                    {
                        // The received project and XBL paths are kept only when the dialog returns
                        // OK and both paths are non-empty; otherwise null is passed to
                        // SaveAutoLogInformation.
                        if (popupReceive.projectPath != "" && popupReceive.xblPath != "")
                        {
                            projectPath = popupReceive.projectPath;
                            xblPath = popupReceive.xblPath;
                        }
                    }
                }

                _mComm.CompleteReceivedOK += new EventHandler(this.CompleteReceivedOK);
            }

            mLog.SaveAutoLogInformation(projectPath, xblPath);

            // The auto-log flags are cleared only after the log information has been saved.
            mLog.stopLogThread = true;
            mLog.isAutoLogMode = false;
        }
        #endregion

        #region "Diagnostic"
        /// <summary>
        /// Toggles support mode. Switching it on enables the log and special buttons and sets
        /// appMode to SUPPORT. Switching it off hides the factory configuration controls but leaves
        /// appMode unchanged, and it is refused while admin mode is active.
        /// </summary>
        private void SupportModeRequest(object s, EventArgs e)
        {
            if (!_frmDiagnosticBox.SupportMode)
            {
                // SWITCH SUPPORT MODE ON
                _frmDiagnosticConsole.EnableLogButton();
                _frmDiagnosticInternal.EnableLogButton();
                _frmDiagnosticExternal.EnableLogButton();
                _frmDiagnosticBox.EnableGodButton();

                _frmDiagnosticBox.SupportMode = true;

                appMode = AppMode.SUPPORT;
            }
            else if (!_frmDiagnosticBox.AdminMode)
            {
                _frmDiagnosticConsole.DisableLogButton();
                _frmDiagnosticInternal.DisableLogButton();
                _frmDiagnosticExternal.DisableLogButton();
                _frmDiagnosticBox.DisableGodButton();

                b_configFactory.Visible = false;
                l_configFactory.Visible = false;

                _frmDiagnosticBox.SupportMode = false;
            }
        }

        /// <summary>
        /// Toggles admin mode. Entering requires a live link, a successful AskAdminModeKey, and
        /// _mComm.AdminMode being set after the modal key dialog closes.
        /// </summary>
        private void AdminModeRequest(object s, EventArgs e)
        {
            AdminModeResult adminModeResult = default(AdminModeResult);

            if (!_frmDiagnosticBox.AdminMode)
            {
                if (!_mComm.Connected)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_adminMode, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (_mComm.AskAdminModeKey())
                {
                    using (var frmPopupAdmin = new frmAdminMode(connectedDevice.serialNumber, _mComm.adminModeKey, _mComm))
                    {
                        frmPopupAdmin.ShowDialog();
                    }
                    if (_mComm.AdminMode)
                    {
                        // The title is marked with the admin-mode suffix. Invalidate and DoEvents
                        // repaint the title immediately.
                        Text = Text + " ( ADMIN MODE )";
                        Invalidate();
                        Application.DoEvents();

                        _frmDiagnosticBox.ActiveGodButton();

                        _frmDiagnosticBox.AdminMode = true;

                        appMode = AppMode.ADMIN;
                    }
                }
            }
            else
            {
                // Leaving admin mode cuts the title at the suffix, only if the suffix is present.
                // The link is then told to exit admin mode, both admin flags are cleared, and
                // appMode returns to SUPPORT.
                if (this.Text.Contains(" ( ADMIN MODE )"))
                {
                    Text = Text.Substring(0, Text.IndexOf(" ( ADMIN MODE )"));
                }

                Invalidate();
                Application.DoEvents();

                _frmDiagnosticBox.InactiveGodButton();

                _frmDiagnosticBox.AdminMode = false;
                _mComm.ExitAdminMode(ref adminModeResult);
                _mComm.AdminMode = false;

                appMode = AppMode.SUPPORT;
            }
        }
        #endregion
    }
}
