/*
 * Runs the main form's connection panel, the signals grid, the protocol configuration tabs, the
 * transfer progress labels and the diagnostic value requests. Connecting goes through
 * ButtonConnect, which checks the typed device against the discovered devices and the project
 * before calling ConnectToDevice. Disconnecting also clears the manual license and refreshes the
 * signals counter. Signal reloads run on worker threads: UpdateSignalsGridView starts LoadSignals,
 * which serializes itself with _loadSignalsMutex and the _threadsWaiting count, waits for
 * isReadyForUpdate, and refills dgv_signals from mProject while forceStopUpdate can cut the fill
 * short. The shared flags isLoading, isReadyForUpdate, forceStopUpdate and sendMutex coordinate
 * these threads with the UI and with the diagnostic requests.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using SelroTor.Enums;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Forms;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;



namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        #region BUTTONS CLICK EVENTS

        /// <summary>
        /// Needs an open connection; without one it shows the admin-mode message over the first
        /// open form and stops. The test form gets the communication object and both protocol types
        /// and is shown modally, so the main form waits until it closes.
        /// </summary>
        private void PerformHardwareTest(object s, EventArgs e)
        {
            if (!_mComm.Connected)
            {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_adminMode, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            frmHardwareTest frm = new frmHardwareTest(_mComm, mProject._internalProtocol, mProject._externalProtocol);
            frm.ShowDialog();
        }

        /// <summary>
        /// Acts as a toggle: when not connected it takes the same path as the connect button. When
        /// connected it disconnects, clears the manual license with (0, null), refreshes the
        /// used/max counter and puts the connect tooltip back.
        /// </summary>
        private void b_subConnect_Click(object sender, EventArgs e)
        {
            if (!_mComm.Connected)  // If not connected
            {
                ButtonConnect();
                return;
            }
            DisconnectFromDevice();
            mProject.SetManualLicense(0, null);
            UpdateSignalsCounter();
            tt_common.SetToolTip(b_subConnect, Resources.tooltip_b_connect);
        }

        private void b_connect_Click(object sender, EventArgs e)
        {
            ButtonConnect();
        }

        /// <summary>
        /// Disables b_connect for the attempt. Only the refusal branch below turns it back on; on
        /// the connecting path this method leaves it disabled.
        /// </summary>
        private void ButtonConnect()
        {
            b_connect.Enabled = false;
            // The IP radio button selects TCP; any other state selects Serial.
            ConnMode connMode = rb_connectionIP.Checked ? ConnMode.TCP : ConnMode.Serial; //Check connection type
            // For Serial, the discovered list is dropped when the typed port is not listed, so the
            // checks below do not match stale devices from another port.
            UpdateDiscoveredDevices(connMode, tb_connectionDevice.Text);

            bool isShell = false;
            // Only the first discovered device decides shell-test mode; an empty list leaves
            // isShell false.
            if (_discoveredDevices.Count > 0 && _mComm.IsTestByShell(_discoveredDevices[0].appName))
            {
                isShell = true;
            }

            // The connection is refused only when all three checks fail: the project does not
            // match the discovered devices, the device is not a shell test, and the typed text is
            // not an exact entry of lb_devices. Any single check passing lets the connection go
            // ahead.
            if (!mProject.CheckDeviceMatches(_discoveredDevices, connMode, tb_connectionDevice.Text) && isShell == false
                && FindStringInDeviceList() == false)
            {
                string deviceAppName, deviceLicense;
                // For Serial the helper leaves both outputs empty, so a refused Serial attempt
                // always ends in the port-failed message. A refused TCP attempt gets the app-name
                // message, with an empty name when no discovered device has that IP.
                GetAppInfoFromDeviceList(connMode, out deviceAppName, out deviceLicense);
                string message;
                if (deviceAppName == "" && connMode == ConnMode.Serial)
                {
                    message = Resources.message_portConnFailed;
                }
                else
                {
                    // The message is filled with the project's compatibility ID, the device's app
                    // name and the template app name derived from that name and its license.
                    message = string.Format(Resources.message_appnameChanged, mProject.CompatibilityID, deviceAppName, JalvirixLicense.GetTemplateAppname(deviceAppName, deviceLicense));
                }
                MetroMessageBox.Show(TopLevelControl, message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b_connect.Enabled = true;
                return;
            }

            // Reads the radio button again rather than connMode; both give the same mode here.
            if (rb_connectionIP.Checked)    // If connecting using IP
            {
                ConnectToDevice(ConnMode.TCP);
            }
            else                            // If connecting using USB/COM
            {
                ConnectToDevice(ConnMode.Serial);
            }
        }

        /// <summary>
        /// Only TCP looks anything up. It takes the part of the textbox before the first ':' (for
        /// "host:port" that is "host") and copies the name and license of the first discovered
        /// device whose ip equals it. No match, or Serial mode, leaves both outputs as "".
        /// </summary>
        private void GetAppInfoFromDeviceList(ConnMode connMode, out string appName, out string appLicense)
        {
            appName = "";
            appLicense = "";

            if (connMode == ConnMode.TCP)
            {
                var connectIP = tb_connectionDevice.Text.Split(':')[0];
                var foundDevice = _discoveredDevices.FirstOrDefault(x => x.ip == connectIP);
                if (foundDevice != null)
                {
                    appName = foundDevice.appName;
                    appLicense = foundDevice.appLicense;
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of each list item, cast to string, with the typed text.
        /// It returns true at the first match and false for an empty list.
        /// </summary>
        private bool FindStringInDeviceList()
        {
            foreach (var str in lb_devices.Items)
            {
                if ((string)str == tb_connectionDevice.Text)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ListBox.FindString is a case-insensitive prefix search that returns -1 when no item
        /// begins with the text. The list is cleared only in Serial mode and only when no item
        /// starts with the typed text.
        /// </summary>
        private void UpdateDiscoveredDevices(ConnMode connMode, string text)
        {
            if (connMode == ConnMode.Serial && lb_devices.FindString(text) == -1)
            {// Clear discover devices in case we select a different COM port other than previously selected.
                _discoveredDevices.Clear();
            }
        }

        /// <summary>
        /// Same teardown as the connected branch of b_subConnect_Click, but without resetting the
        /// tooltip.
        /// </summary>
        private void b_disconnect_Click(object sender, EventArgs e)
        {
            DisconnectFromDevice();
            mProject.SetManualLicense(0, null);
            UpdateSignalsCounter();
        }

        private void rb_connectionIP_CheckedChanged(object sender, EventArgs e)
        {
            // IP mode shows the password field and starts discovery, but only once the
            // communication object exists.
            if (rb_connectionIP.Checked)
            {// Toggle to IP mode
                tb_connectionPwd.Enabled = true;
                tb_connectionPwd.Visible = true;
                l_connectionPwd.Visible = true;

                l_connectDevice.Text = Resources.l_connectDevice_IP;
                if (_mComm != null)
                {
                    DiscoverDevices();
                }
            }
            else
            {// Toggle to USB mode
                // Leaving IP mode stops a running discovery: it disconnects first, then kills the
                // thread unless an abort has already been requested for it.
                if (_mComm != null && _mComm.Discovering && discoverThread.IsAlive)
                {
                    DisconnectFromDevice();
                    if (discoverThread.IsAlive && discoverThread.ThreadState != System.Threading.ThreadState.AbortRequested)
                    {
                        KillDiscoverThread();
                    }
                }
                tb_connectionPwd.Enabled = false;
                tb_connectionPwd.Visible = false;
                l_connectionPwd.Visible = false;
                l_connectDevice.Text = Resources.l_connectDevice_USB;
            }
        }

        /// <summary>
        /// The device list is cleared on every change, even before _mComm exists. Any live
        /// connection is then dropped whichever way the button changed.
        /// </summary>
        private void rb_connectionUSB_CheckedChanged(object sender, EventArgs e)
        {
            lb_devices.Items.Clear();

            if (_mComm == null)
            {
                return;
            }

            if (_mComm.Connected)
            {
                DisconnectFromDevice();
            }

            if (rb_connectionUSB.Checked)
            {
                // Switching to USB starts a fresh discovered-device list, stops any running
                // discovery (kill first, then disconnect, the reverse of the IP handler), then
                // fills the list with COM ports.
                _discoveredDevices = new List<DiscoveredDevice>();
                if (_mComm != null && _mComm.Discovering && discoverThread.IsAlive)
                {
                    if (discoverThread.IsAlive && discoverThread.ThreadState != System.Threading.ThreadState.AbortRequested)
                    {
                        KillDiscoverThread();
                    }
                    DisconnectFromDevice();
                }
                AddCOMPorts();
            }
        }

        public void UpdateSignalsGridView(object sender, EventArgs e)
        {
            // The sender carries the row index to reselect as a string, or "" for none.
            var selectedIndex = (string)sender;
            IntPtr signalsGridHandle = dgv_signals.Handle, loadingHandle = mps_loading.Handle, counterHandle = l_signalsCounter.Handle; // made on this thread: Mono asks InvokeRequired only of a control with a handle, so the reload threads changed these controls themselves (and made the spinner's handle theirs: SetControlVisible then re-invoked itself until the stack overflowed)

            // Returns as soon as the thread has started; LoadSignals does the loading and its own
            // serialization.
            var thread = new Thread(() => LoadSignals(selectedIndex))
            {
                Priority = ThreadPriority.Highest
            };
            thread.Start();
        }

        /// <summary>
        /// Only raises the flag. LoadSignals checks it before adding each row and resets it when it
        /// stops.
        /// </summary>
        private void StopUpdateSignalsGridView(object sender, EventArgs e)
        {
            forceStopUpdate = true;
        }

        /// <summary>
        /// Set while the catch branch of LoadSignals reloads, so a second failure inside that
        /// reload does not reload again.
        /// </summary>
        private bool _loadSignalsRetrying;

        private void LoadSignals(string selectedIndex)
        {
            // The count is raised before waiting, so a thread that gets the mutex while another is
            // still counted gives way. Example: with B and C both queued the count is 2; whichever
            // acquires first drops it to 1 and returns, and the other sees 1 and does the load. A
            // burst of requests therefore ends in a single reload.
            _threadsWaiting++;
            _loadSignalsMutex.WaitOne();  //Wait if any other thread is calling this method 

            if (_threadsWaiting > 1)
            {
                _threadsWaiting--;
                _loadSignalsMutex.ReleaseMutex();
                return;
            }

            // The loading spinner is shown only when more than 10 cells are selected.
            if ((int)Invoke(new Func<int>(() => dgv_signals.SelectedCells.Count)) > 10) // asked on the grid's thread (Mono's grid threw here while the UI thread added rows)
            {
                SetControlVisible(mps_loading, true);
            }
            _threadsWaiting--;

            // Created here but started only after the previous load has handed over
            // isReadyForUpdate.
            var loadingSignalsThread = new Thread(ShowLoadingForm)
            {
                Priority = ThreadPriority.Highest
            };

            // Polls every 50 ms until a previous load sets isReadyForUpdate (in
            // UpdateSignalsFinished, on a stop or in the catch branch). Setting it false then
            // claims the grid for this load.
            while (!isReadyForUpdate)
            {
                Thread.Sleep(50);
            }

            isReadyForUpdate = false;

            loadingSignalsThread.Start();

            isLoading = true;

            try
            {
                // Stop requests made before this point are discarded, so they cannot cut the new
                // fill short.
                ClearRows(dgv_signals);
                forceStopUpdate = false;

                List<DataGridViewRow> rowList;
                string errorInfo;
                // On a populate failure the error is logged and shown, the grid stays empty, and
                // the post-actions and the normal finishing steps below still run.
                if (!mProject.PopulateSignalsGridView(out rowList, out errorInfo))
                {
                    JalvirixLog.WriteError("Error loading Signals: " + errorInfo);
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], errorInfo, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    foreach (var row in rowList)
                    {
                        // A stop leaves the grid partly filled. The code after the loop still runs
                        // the post-actions, the selection, the counter and the finishing steps.
                        if (forceStopUpdate)
                        {
                            isLoading = false;
                            forceStopUpdate = false;
                            isReadyForUpdate = true;
                            break;
                        }
                        AddRowInDataGridView(dgv_signals, row);
                    }
                }

                // The first control of fl_specific_controls is used only if it is a
                // Signals_Tab_Utils; any other type gives null and skips the post-actions.
                var specificTab = fl_specific_controls.Controls[0] as Signals_Tab_Utils;
                string info;
                // A true result means there is info to report, and the text it returned is shown.
                if (specificTab != null && mProject.RowModificationPostActions(out info, specificTab) == true)
                {
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], info, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

            }
            catch
            {
                // Any exception in the load resets the three flags so waiting loads are not
                // blocked.
                isLoading = false;
                forceStopUpdate = false;
                isReadyForUpdate = true;
                // Reloads once without restoring a selection. The Mutex is reentrant for its owning
                // thread, so the nested WaitOne succeeds and the nested call releases only its own
                // hold. The next line releases this frame's hold.
                if (!_loadSignalsRetrying)
                {
                    _loadSignalsRetrying = true;
                    LoadSignals("");
                    _loadSignalsRetrying = false;
                }
                _loadSignalsMutex.ReleaseMutex();
                return;
            }

            // Restores the selection only when an index was passed and rows exist. Example:
            // b_insertRow passes "3", and row 3 is selected again.
            SetControlVisible(dgv_signals, true);

            if (selectedIndex != "" && dgv_signals.Rows.Count > 0)
            {
                SetSelectedIndex(dgv_signals, Convert.ToInt32(selectedIndex));
            }

            // The finishing order is counter, UpdateSignalsFinished (which marks the grid ready),
            // hiding the spinner, then releasing the mutex. A Mutex must be released by the thread
            // that acquired it, so these steps stay in this method.
            isLoading = false;

            UpdateSignalsCounter();

            UpdateSignalsFinished();

            SetControlVisible(mps_loading, false);
            _loadSignalsMutex.ReleaseMutex();
        }

        /// <summary>
        /// Marks the grid ready for the next LoadSignals and passes true as the third argument for
        /// the four row-editing buttons. It differs from UpdateSignalsStart only in that argument
        /// and in the flag changes.
        /// </summary>
        private void UpdateSignalsFinished()
        {
            isLoading = false;
            isReadyForUpdate = true;
            SetControlProperties(b_insertMultipleRows, b_insertMultipleRows.BackColor, true, !mProject.IsFixedRows());
            SetControlProperties(b_deleteRow, b_deleteRow.BackColor, true, !mProject.IsFixedRows());
            SetControlProperties(b_moveDown, b_moveDown.BackColor, true, !mProject.IsFixedRows());
            SetControlProperties(b_moveUp, b_moveUp.BackColor, true, !mProject.IsFixedRows());
        }

        /// <summary>
        /// Same calls as UpdateSignalsFinished with false as the third argument. It does not touch
        /// isLoading or isReadyForUpdate.
        /// </summary>
        private void UpdateSignalsStart()
        {
            SetControlProperties(b_insertMultipleRows, b_insertMultipleRows.BackColor, false, !mProject.IsFixedRows());
            SetControlProperties(b_deleteRow, b_deleteRow.BackColor, false, !mProject.IsFixedRows());
            SetControlProperties(b_moveDown, b_moveDown.BackColor, false, !mProject.IsFixedRows());
            SetControlProperties(b_moveUp, b_moveUp.BackColor, false, !mProject.IsFixedRows());
        }

        private void UpdateThisSignalGridView(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel. It names its row either by object index
            // or by grid row index.
            var modifModel = (CellModificationModel)sender;
            var rowIndex = -1;
            // Column 0 holds a 1-based object number, so "5" matches ObjIndex 4. When no row
            // matches, nothing changes.
            if (modifModel.ObjIndex != -1)
            {
                foreach (DataGridViewRow row in dgv_signals.Rows)
                {
                    if (Convert.ToInt32(row.Cells[0].Value) - 1 == modifModel.ObjIndex)
                    {
                        rowIndex = row.Index;
                        break;
                    }
                }

                if (rowIndex != -1)
                {
                    dgv_signals.Rows[rowIndex].Cells[modifModel.ColIndex].Value = modifModel.NewValue;
                    dgv_signals.Rows[rowIndex].Cells[modifModel.ColIndex].ReadOnly = modifModel.ReadOnly;
                    if (dgv_signals.Rows[rowIndex].Cells[modifModel.ColIndex].IsInEditMode)
                    {
                        dgv_signals.RefreshEdit(); // as below: a detached editor stayed blank on Mono
                    }
                }
            }
            else if (modifModel.RowIndex != -1)
            {
                dgv_signals.Rows[modifModel.RowIndex].Cells[modifModel.ColIndex].Value = modifModel.NewValue;
                dgv_signals.Rows[modifModel.RowIndex].Cells[modifModel.ColIndex].ReadOnly = modifModel.ReadOnly;
                if (dgv_signals.Rows[modifModel.RowIndex].Cells[modifModel.ColIndex].IsInEditMode)
                {
                    dgv_signals.RefreshEdit(); // the editor shows the new value (Mono kept the detached cell in edit mode, blank)
                }
            }
        }

        /// <summary>
        /// Shows "used / max", with "-" when the maximum is -1. The colour is OK only when used
        /// &lt;= max, so with max -1 even 0 used gives 0 &lt;= -1 false and the NOK colour.
        /// </summary>
        private void UpdateSignalsCounter()
        {
            int usedSignals = mProject.GetActiveSignals();

            int maxSignals = mProject.GetMaxSignals();
            Font currentFont = l_signalsCounter.Font;
            Color counterColor = (usedSignals <= maxSignals) ? JalvirixColors.SIGNALS_COUNT_OK : JalvirixColors.SIGNALS_COUNT_NOK;
            SetTextInLabel(l_signalsCounter, string.Format("{0} / {1}", usedSignals.ToString(), maxSignals == -1 ? "-" : maxSignals.ToString()), currentFont, counterColor);
        }

        /// <summary>
        /// Order matters here: the dummy-protocol step first settles whether the external tab
        /// exists, so the tab count checks below see the final layout. Each form is added before
        /// its comms and config options are set up, and the extra protocol is handled last. Any
        /// exception is logged with the form-loading resource, the invalid-project message is
        /// shown, and the method returns false.
        /// </summary>
        private bool InitializeConfigForms()
        {
            Exception error = null;
            try
            {
                //Dummy Protocol: Cannot use it as external protocol
                ManageDummyProtocol();

                //Initialization of Internal Form and subscription
                p_configInternal.Controls.Clear();
                // A null form leaves its panel empty and skips that side's comms and config
                // options.
                var internalform = mProject.LoadInternalForm();
                if (internalform != null)
                {
                    p_configInternal.Controls.Add(internalform);
                    p_configInternal.Controls[0].Show();
                }

                //Initialization of External Form and subscription
                p_configExternal.Controls.Clear();
                var externalform = mProject.LoadExternalForm();
                if (externalform != null)
                {
                    p_configExternal.Controls.Add(externalform);
                    p_configExternal.Controls[0].Show();
                }

                //Get names for tab - within BACnet Router: L2 Protocols --> BACnet, External --> External Protocol
                ct_configControlTab.TabPages[1].Text = (mProject._internalProtocol != Internal_Protocol.BACNETROUTER) ? mProject.GetInternalTabName() : mProject.GetExternalTabName();
                // Tab index 2 exists only when the external page was kept, and index 3 only when
                // the extra page was added.
                if (ct_configControlTab.TabPages.Count > 2)
                {
                    ct_configControlTab.TabPages[2].Text = mProject.GetExternalTabName();
                }
                if (ct_configControlTab.TabPages.Count == 4)
                {
                    ct_configControlTab.TabPages[3].Text = mProject.GetExtraTabName();
                }

                if (internalform != null)
                {
                    //Initialize UART communication with internal protocol
                    mProject.InitializeInternalComms(_mComm, internalform);
                }

                //Load Config Options Form of currently selected INTERNAL protocol type
                if (internalform != null)
                {
                    // Controls[0] is the form added above, because the panel was cleared before
                    // the add.
                    mProject.LoadInternalConfigOptions(p_configInternal.Controls[0]);
                }

                if (externalform != null)
                {
                    //Initialize UART communication with external protocol
                    mProject.InitializeExternalComms(_mComm, externalform);

                    //Load Config Options Form of currently selected EXTERNAL protocol type
                    mProject.LoadExternalConfigOptions(p_configExternal.Controls[0]);
                }

                l_subInternalName.Text = "BMS Protocol: " + mProject.GetInternalTabName();
                l_subExternalName.Text = "Device Protocol: " + mProject.GetExternalTabName();

                //Check Extra Protocol
                ManageExtraProtocol();
                return true;
            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                JalvirixLog.WriteError(Resources.message_errorLoadForms, error);
                MetroMessageBox.Show(this, Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For DUMMY the page at index 2 is removed only if it is the externalTabPage object
        /// itself. Otherwise the page is re-added only when exactly two pages remain, so it lands
        /// at index 2.
        /// </summary>
        private void ManageDummyProtocol()
        {
            if (mProject._externalProtocol == External_Protocol.DUMMY)
            {
                if (ct_configControlTab.TabPages.Count > 2 && ReferenceEquals(ct_configControlTab.TabPages[2], externalTabPage))
                {
                    ct_configControlTab.TabPages.RemoveAt(2);
                }
            }
            else
            {
                if (ct_configControlTab.TabPages.Count == 2)
                {
                    ct_configControlTab.TabPages.Add(externalTabPage);
                }
            }
        }

        /// <summary>
        /// When the OEM flag is off, the summary button and label36 are hidden and the extra page
        /// is removed, whatever the project says.
        /// </summary>
        private void ManageExtraProtocol()
        {
            if (JalvirixOem.ExtraProtocoAvailable)
            {
                if (mProject.ExtraProtocol == Extra_Protocol.NONE)
                {
                    b_internalExtraSummary.Visible = false;
                    label36.Visible = false;
                }
                else
                {
                    b_internalExtraSummary.Visible = true;
                    label36.Visible = true;
                }

                // The extra page is added only when exactly three pages exist, so it always
                // becomes index 3. With the external page removed (two pages) it is not added.
                if (mProject.ExtraEnabled() && ct_configControlTab.TabPages.Count == 3)
                {
                    ct_configControlTab.TabPages.Add(extraTabPage);
                    ct_configControlTab.TabPages[3].Text = mProject.GetExtraTabName();
                }
                else
                {
                    if (!mProject.ExtraEnabled() && ct_configControlTab.TabPages.Count >= 3)
                    {
                        ct_configControlTab.TabPages.Remove(extraTabPage);
                    }
                }

                // The extra form and its options are loaded whenever the extra protocol is
                // enabled, even when the page was not added above.
                if (mProject.ExtraEnabled())
                {
                    p_configExtra.Controls.Clear();
                    p_configExtra.Controls.Add(mProject.LoadExtraMBSForm());
                    p_configExtra.Controls[0].Show();
                    mProject.LoadExtraConfigOptions(p_configExtra.Controls[0]);
                }
            }
            else
            {
                b_internalExtraSummary.Visible = false;
                label36.Visible = false;
                ct_configControlTab.TabPages.Remove(extraTabPage);
            }
        }

        /// <summary>
        /// Sets control visibility from the project. The six row-editing controls are hidden for
        /// fixed-row protocols, and the extra-protocol panel needs both the project setting and the
        /// OEM flag.
        /// </summary>
        private void InitializeProjectOptions()
        {
            fl_signals.Visible = true;

            if (mProject.ImportAvailable())
            {
                b_import.Visible = true;
            }
            else
            {
                b_import.Visible = false;
            }

            b_Check.Visible = true;

            //Fixed rows protocols
            b_moveDown.Visible = !mProject.IsFixedRows();
            b_moveUp.Visible = !mProject.IsFixedRows();
            b_deleteRow.Visible = !mProject.IsFixedRows();
            b_insertMultipleRows.Visible = !mProject.IsFixedRows();
            b_insertRow.Visible = !mProject.IsFixedRows();
            n_rowsAdd.Visible = !mProject.IsFixedRows();

            //Conversions
            if (mProject.ConversionsEnabled())
            {
                p_conversions.Visible = true;
            }
            else
            {
                p_conversions.Visible = false;
            }

            //Extra Internal Protocol
            if (mProject.ExtraProtocolEnabled() && JalvirixOem.ExtraProtocoAvailable)
            {
                p_internalExtra.Visible = true;
            }
            else
            {
                p_internalExtra.Visible = false;
            }

            //USB Host configuratinon
            p_usbHost.Visible = JalvirixLicense.USBHostAvailable(mProject.CompatibilityID);
        }

        /// <summary>
        /// Builds the columns first, recreates the signals when the header version requires it,
        /// then adds the rows directly on the calling thread, unlike LoadSignals. A populate
        /// failure logs errorInfo but shows only the invalid-project message, and any exception is
        /// logged with the signals resource; both return false.
        /// </summary>
        private bool InitializeSignalsStructure()
        {
            Exception error = null;
            try
            {
                dgv_signals.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;   // Change headers color
                dgv_signals.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;            // Change headers foreground color

                //Creates specific columns structure
                CreateColumnsStructure();

                //Recreate Signals if project Version changes
                if (mProject.NeedRecreateSignals(mProject.HeaderVersion))
                {
                    mProject.RecreateSignals(mProject.HeaderVersion);
                }

                List<DataGridViewRow> rowList;
                string errorInfo;
                if (!mProject.PopulateSignalsGridView(out rowList, out errorInfo))
                {
                    JalvirixLog.WriteError("Error loading Signals: " + errorInfo);
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                foreach (var row in rowList)
                {
                    dgv_signals.Rows.Add(row);
                }

            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                JalvirixLog.WriteError(Resources.message_errorLoadSignals, error);
                MetroMessageBox.Show(this, Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Internal and external columns are skipped when already present, so they are never added
        /// twice. Specific columns are added without that check, and their alignment is set after
        /// the add. Errors here are only logged; the caller carries on and does not see them.
        /// </summary>
        private void CreateColumnsStructure()
        {
            dgv_signals.ShowCellToolTips = false;
            Exception error = null;
            try
            {
                //Internal Columns
                foreach (var column in mProject.GetInternalColumnHeaders())
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                    if (column.ContextMenuStrip != null)
                    {
                        column.ContextMenuStrip.ItemClicked += ContextMenuItemClicked;
                    }
                    if (!dgv_signals.Columns.Contains(column))
                    {
                        dgv_signals.Columns.Add(column);
                    }
                }

                //External Columns
                foreach (var column in mProject.GetExternalColumnHeaders())
                {
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                    if (column.ContextMenuStrip != null)
                    {
                        column.ContextMenuStrip.ItemClicked += ContextMenuItemClicked;
                    }
                    if (!dgv_signals.Columns.Contains(column))
                    {
                        dgv_signals.Columns.Add(column);
                    }
                }

                //Specific Columns
                if (mProject.ConversionsEnabled())
                {
                    foreach (var column in mProject.GetSpecificColumnHeaders())
                    {
                        dgv_signals.Columns.Add(column);
                        column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                JalvirixLog.WriteError("Creating columns", error);
            }
        }

        private void ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The column of the first selected cell is the reference. If any selected cell lies in
            // another column, nothing is written; otherwise every selected cell receives the
            // clicked item's text.
            int selectedColIndex = dgv_signals.SelectedCells[0].ColumnIndex;
            if ((from DataGridViewCell cell in dgv_signals.SelectedCells.Cast<DataGridViewCell>()
                 where !(cell.ColumnIndex == selectedColIndex)
                 select cell).ToList().Exists(x => true))
            {
                return;
            }
            foreach (var selectedCell in dgv_signals.SelectedCells)
            {
                ((DataGridViewCell)selectedCell).Value = e.ClickedItem.Text;
            }
        }

        private void UpdateTransferPorgressBar(object s, EventArgs e)
        {
            // The sender is the byte count so far, clamped to TotalBytesForSend for display.
            var value = Convert.ToInt32(s);
            if (value > TotalBytesForSend)
            {
                value = TotalBytesForSend;
            }
            IncrementProgressBar(pb_transferXBL);
            SetTextInLabel(l_bytesSent, Resources.transfer_bytesSent + " " + value.ToString() + " / " + TotalBytesForSend, l_bytesSent.Font, l_bytesSent.ForeColor);

            // Compared after clamping, so any count at or above the total counts as complete. If
            // the device is still busy, the text switches to the checking message with a marquee
            // bar and the byte label is hidden; DoEvents lets that repaint at once.
            if (value == TotalBytesForSend)
            {
                SetTextInLabel(l_transfering, Resources.transfer_complete, l_transfering.Font, l_transfering.ForeColor);
                if (_mComm.IsSendingData)
                {
                    SetTextInLabel(l_transfering, "Checking configuration File...", l_transfering.Font, l_transfering.ForeColor);
                    StartMarqueeProgressBar(pb_transferXBL);
                    SetControlVisible(l_bytesSent, false);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        private void UpdateReceptionProgressBar(object s, EventArgs e)
        {
            // The sender is "received;total", for example "512;2048" giving 512 of 2048. The total
            // is stored in TotalBytesRec and sets the bar maximum only when it changed.
            var value = Convert.ToInt32(s.ToString().Split(';')[0]);
            var maximum = Convert.ToInt32(s.ToString().Split(';')[1]);
            TotalBytesRec = maximum;
            if (value > TotalBytesRec)
            {
                value = TotalBytesRec;
            }
            if (maximum != pb_transferXBL.Maximum)
            {
                SetMaximumProgressBar(pb_transferXBL, maximum);
            }
            IncrementProgressBar(pb_transferXBL);
            SetTextInLabel(l_bytesSent, "Bytes received: " + value.ToString() + " / " + TotalBytesRec, l_bytesSent.Font, l_bytesSent.ForeColor);

            // Compared after clamping to the new total, so only a count at or above it shows
            // completion.
            if (value == TotalBytesRec)
            {
                SetTextInLabel(l_transfering, "Reception completed", l_transfering.Font, l_transfering.ForeColor);
            }
        }
        #endregion

        #region GLOBAL DIAGNOSTICS EVENTS
        private void ModifyValueRequest(object s, EventArgs eArgs)                 // Modify a value in the device
        {
            // The event args carry the diagnostic grid cell; column 0 of its row gives the 1-based
            // object number, minus 1 for objIndex.
            var e = (DataGridViewCellEventArgs)eArgs;
            var modifyRequest = (string)s;
            if (_mComm.Connected)
            {
                var objIndex = Convert.ToInt32(_frmDiagnosticSignals.dgv_signals.Rows[e.RowIndex].Cells[0].Value) - 1;
                string modifyString;
                // A "value;x" request passes its second part in place of the "16" used otherwise.
                if (modifyRequest.Contains(";"))
                {
                    modifyString = mProject.CreateUpdateValueLine(modifyRequest.Split(';')[0], e.RowIndex, e.ColumnIndex, objIndex, modifyRequest.Split(';')[1]);
                }
                else
                {
                    modifyString = mProject.CreateUpdateValueLine(modifyRequest, e.RowIndex, e.ColumnIndex, objIndex, "16");
                }
                // An empty line sends nothing. Lines starting with "0" are echoed to the internal
                // diagnostic pane and lines starting with "1" to the external one; any other line
                // is sent without an echo.
                if (modifyString != "")
                {
                    if (modifyString.StartsWith("0"))
                    {
                        _frmDiagnosticInternal.WriteInformation("< " + modifyString, true);
                    }
                    else if (modifyString.StartsWith("1"))
                    {
                        _frmDiagnosticExternal.WriteInformation("< " + modifyString, true);
                    }
                    _mComm.SendString(modifyString, false);
                }
            }
            else
            {
                MetroMessageBox.Show(this, Resources.message_unableModify, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Runs only while connected and while the diagnostic grid is in updating mode. The per-row
        /// requests then go to a worker thread so the UI keeps responding.
        /// </summary>
        private void UpdateAllValuesRequest(object s, EventArgs eArgs)             // Update all values in the selected Diagnostic Tab  
        {
            if (_mComm.Connected)
            {
                if (_frmDiagnosticSignals.isUpdating)
                {
                    var allRows = (DataGridViewRowCollection)s;
                    var updateThread = new Thread(() => UpdateDiagnosticValues(allRows));
                    updateThread.Start();
                }
            }
        }

        private void UpdateDiagnosticValues(DataGridViewRowCollection allRows)
        {

            foreach (DataGridViewRow row in allRows)
            {
                var objIndex = Convert.ToInt32(row.Cells[0].Value) - 1;

                var updateValueLines = mProject.CreateAskValueLines(objIndex);
                foreach (string askString in updateValueLines)
                {
                    // Before each request it waits up to 5 × 50 ms = 250 ms for sendMutex to
                    // become true, then sends anyway. Clearing it afterwards marks a request as
                    // outstanding.
                    for (int i = 0; !sendMutex && i < 5; i++)
                    {
                        Thread.Sleep(50);
                    }

                    // Leaving early when updating is switched off skips the SetNotUpdating call at
                    // the end.
                    if (!_frmDiagnosticSignals.isUpdating)
                        return;

                    sendMutex = false;
                    if (askString.StartsWith("0"))
                    {
                        _frmDiagnosticInternal.WriteInformation("< " + askString, true);
                    }
                    else if (askString.StartsWith("1"))
                    {
                        _frmDiagnosticExternal.WriteInformation("< " + askString, true);
                    }
                    _mComm.SendString(askString, false);
                }
            }
            _frmDiagnosticSignals.isUpdating = false;
            _frmDiagnosticSignals.SetNotUpdating();
        }

        private void FillDeviceInformationDataGrid(DiscoveredDevice device)
        {
            // Fills column 1 of each row from DeviceUtils.ReturnCellValue, keyed by the row index.
            // Rows[idx].Index equals idx here.
            for (var idx = 0; idx < dgv_deviceInfo.Rows.Count; idx++)
            {
                dgv_deviceInfo.Rows[idx].Cells[1].Value = DeviceUtils.ReturnCellValue(dgv_deviceInfo.Rows[idx].Index, device);
            }
            dgv_deviceInfo.ClearSelection();
        }

        private void FillDeviceInformationDataGridWithDefault()
        {
            for (var idx = 0; idx < dgv_deviceInfo.Rows.Count; idx++)
            {
                dgv_deviceInfo.Rows[idx].Cells[1].Value = "-";
            }
            dgv_deviceInfo.ClearSelection();
        }
        #endregion

        #region GLOBAL Events

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+D toggles the save-XBL button and the log-folder menu item. For the two
            // listed compatibility IDs it also toggles the USB connection radio button. Each
            // toggle is decided by the control's current Enabled state.
            if (e.Control && e.Alt && e.KeyCode == Keys.D)
            {
                if (b_saveXBL.Enabled)
                {
                    b_saveXBL.Visible = false;
                    b_saveXBL.Enabled = false;
                }
                else
                {
                    b_saveXBL.Visible = true;
                    b_saveXBL.Enabled = true;
                }
                ManageOptionLogFldr();

                if (mProject.CompatibilityID == CompId.IBOX_MBTCP_DALI_i || mProject.CompatibilityID == CompId.SCY_1DALI)
                {
                    if (!rb_connectionUSB.Enabled)
                    {
                        rb_connectionUSB.Visible = true;
                        rb_connectionUSB.Enabled = true;
                    }
                    else
                    {
                        rb_connectionUSB.Visible = false;
                        rb_connectionUSB.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The drop-down height grows or shrinks by the item's height, so the open menu fits the
        /// shown or hidden entry.
        /// </summary>
        private void ManageOptionLogFldr()
        {
            if (!projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Enabled)
            {
                projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Visible = true;
                projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Enabled = true;
                projectToolStripMenuItem.DropDown.Height += projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Height;
            }
            else
            {
                projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Enabled = false;
                projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Visible = false;
                projectToolStripMenuItem.DropDown.Height -= projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Height;
            }
        }

        private void b_insertRow_Click(object sender, EventArgs e)
        {
            // With a selection, the new row goes at the first selected row's index and the grid
            // reloads on a worker thread that reselects that index when it finishes. The selection
            // set right after the call applies to the grid as it is at that moment.
            if (dgv_signals.SelectedCells.Count > 0)
            {
                isLoading = true;
                var rowIndex = dgv_signals.SelectedCells[0].RowIndex;
                mProject.CreateNewRow(dgv_signals.SelectedCells[0].RowIndex);
                UpdateSignalsGridView(rowIndex.ToString(), e);
                dgv_signals.ClearSelection();
                dgv_signals.Rows[rowIndex].Selected = true;
            }
            else
            {
                // Without a selection, CreateNewRow(-1) is used and the returned row is appended
                // directly, with no reload.
                var newRow = mProject.CreateNewRow(-1);
                dgv_signals.Rows.Add(newRow);
            }
        }               //Insert row

        #endregion

    }
}
