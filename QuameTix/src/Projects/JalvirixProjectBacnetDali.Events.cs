/*
 * Connects the project's edit forms to three configuration holders: the BACnet side `mInternal`,
 * the DALI side `mExternal` and the extra settings object `mExtraMBS`. Control edits are copied
 * into `mExtraMBS`, and BACnet object dialogs are handed to `mInternal`. The overrides answer the
 * base project's questions about grid columns, write access, device matching and firmware
 * compatibility. The DALI handlers replace port, unit and group entries in `mExternal._portsList`,
 * delete the matching signals before recreating them, and then resync `objectsCount` on both
 * sides. Most handlers end by setting the save flag and refreshing the signals grid.
 */
using System.Collections.Generic;
using System.Linq;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.MB.Internal;
using SelroTor;
using MetroFramework;
using System.Windows.Forms;
using System;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Common;
using SelroTor.Enums;
using System.Data;
using QuameTix.Protocols.BAC;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        #region EVENTS FROM EXTRA MBS STUFF
        /// <summary>
        /// Picks the field to update from the sender's `Name`, casting the sender to the control
        /// type that name implies. Each case compares the stored value with the control's value to
        /// decide `isModified`, then stores the control's value either way. A name no case matches
        /// changes nothing and sets no save flag.
        /// </summary>
        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool isModified = false;

            switch (control.Name)
            {
                case "cb_byteOrder":
                    var cbByteOrder = (ComboBox)control;

                    if (mExtraMBS.ByteOrder != cbByteOrder.SelectedIndex)
                        isModified = true;

                    // `SelectedIndex` is -1 when no item is selected, and that -1 is stored as-is
                    // after the cast to short.
                    mExtraMBS.ByteOrder = (short)cbByteOrder.SelectedIndex;
                    break;

                case "cb_media":
                    var cbMedia = (ComboBox)control;

                    if (mExtraMBS.Media != cbMedia.SelectedIndex)
                        isModified = true;

                    mExtraMBS.Media = (short)cbMedia.SelectedIndex;
                    break;

                case "cb_conType":
                    var cbConnection = (ComboBox)control;

                    if (mExtraMBS.ConnectionType != cbConnection.SelectedIndex)
                        isModified = true;

                    mExtraMBS.ConnectionType = (short)cbConnection.SelectedIndex;
                    break;

                case "cb_baudrate":
                    var cbBaudrate = (ComboBox)control;

                    // The baud rate, data bits and stop bits cases parse the combo's `Text` rather
                    // than its index. `Convert.ToInt32` throws a `FormatException` for empty or
                    // non-numeric text.
                    if (mExtraMBS.BaudRate != Convert.ToInt32(cbBaudrate.Text))
                        isModified = true;

                    mExtraMBS.BaudRate = Convert.ToInt32(cbBaudrate.Text);
                    break;

                case "cb_dataBits":
                    var cbData = (ComboBox)control;

                    if (mExtraMBS.DataBits != Convert.ToInt32(cbData.Text))
                        isModified = true;

                    mExtraMBS.DataBits = Convert.ToInt32(cbData.Text);
                    break;

                case "cb_parity":
                    var cbParity = (ComboBox)control;

                    if (mExtraMBS.Parity != cbParity.SelectedIndex)
                        isModified = true;

                    mExtraMBS.Parity = cbParity.SelectedIndex;
                    break;

                case "cb_stopBits":
                    var cbStop = (ComboBox)control;

                    if (mExtraMBS.StopBits != Convert.ToInt32(cbStop.Text))
                        isModified = true;

                    mExtraMBS.StopBits = Convert.ToInt32(cbStop.Text);
                    break;
                case "cb_dataType":
                    // Presets the serial frame from one choice. Index 0 sets 8 data bits, 1 stop
                    // bit and parity 0. Index 1 changes parity to 2, index 2 changes it to 1, and
                    // index 3 gives 8 data bits, 2 stop bits and parity 0. Any other index leaves
                    // all three fields unchanged.
                    ComboBox cbType = (ComboBox)control;
                    if (cbType.SelectedIndex == 0)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 0;
                    }
                    else if (cbType.SelectedIndex == 1)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 2;
                    }
                    else if (cbType.SelectedIndex == 2)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 1;
                    }
                    else if (cbType.SelectedIndex == 3)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 2;
                        mExtraMBS.Parity = 0;
                    }
                    // Unlike the other cases, this flags a change even when the preset matches the
                    // stored values or the index has no preset.
                    isModified = true;
                    break;

                case "nb_slaveNumber":
                    var nbSlave = (NumericUpDown)control;

                    // `NumericUpDown.Value` is a decimal, so the int field is widened for the
                    // comparison. The `(int)` cast below drops any fraction when the value is
                    // stored.
                    if (mExtraMBS.SlaveNumber != nbSlave.Value)
                        isModified = true;

                    mExtraMBS.SlaveNumber = (int)nbSlave.Value;
                    break;

                case "nb_tcpPort":
                    var nbPort = (NumericUpDown)control;

                    if (mExtraMBS.TcpPort != nbPort.Value)
                        isModified = true;

                    mExtraMBS.TcpPort = (int)nbPort.Value;
                    break;

                case "nb_keepAlive":
                    var nbKeepAlive = (NumericUpDown)control;

                    if (mExtraMBS.KeepAlive != nbKeepAlive.Value)
                        isModified = true;

                    mExtraMBS.KeepAlive = (int)nbKeepAlive.Value;
                    break;

                case "rb_updateCOV":
                    // Casts `sender`, which is the same object as `control`.
                    RadioButton rbUpdCOV = (RadioButton)sender;

                    if (mExtraMBS.IsUpdateCOV != rbUpdCOV.Checked)
                        isModified = true;

                    mExtraMBS.IsUpdateCOV = rbUpdCOV.Checked;
                    break;
                case "cb_analogFormat":
                    var cbAnalogFormat = (ComboBox)control;

                    if (mExtraMBS.FormatExtra != cbAnalogFormat.SelectedIndex)
                        isModified = true;

                    mExtraMBS.FormatExtra = cbAnalogFormat.SelectedIndex;
                    break;

            }

            // The save flag is only raised when at least one case saw a value differ from what was
            // stored.
            if (isModified) UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Opens the summary dialog only after `CheckProject` passes. On failure it shows the error
        /// text with a 1-based object number and returns, so an `indexErr` of 4 is shown as 5.
        /// </summary>
        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int indexErr = -1;

            // Check Project
            if (!CheckProject(ref indexErr, false, out ErrorCheckProject projectError, out string msgErr))
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_projectNOK + " "
                    + msgErr + ". " + Properties.Resources.message_CheckObject + " " + (indexErr + 1).ToString(),
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Generar BBT
            if (!PreXBLActions(out string msg))
            {
                JalvirixLog.WriteError(msg);
            }

            // The modal dialog receives this project and is disposed when it closes.
            using (frmExtraSummary summary = new frmExtraSummary(this))
            {
                summary.ShowDialog();
            }
        }
        #endregion

        #region BACNET COMMS COMMON METHODS
        /// <summary>
        /// Each of these handlers forwards a UI event to the matching management routine on
        /// `mInternal` and ignores its arguments.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            mInternal.ManageMultistateValues();
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            mInternal.ManageBinaryValues();
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            mInternal.ManageNotificationClass();
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            mInternal.ManageCalendars();
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            mInternal.ManageSchedules();
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            mInternal.ManageTrendLogs();
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // Shown modal and centred on its parent; the `using` block disposes the form after it
            // closes.
            using (frmObjectsInfo frm = new frmObjectsInfo(mInternal))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
            }
        }
        #endregion

        #region BACNET CONFIGURATION METHODS
        /// <summary>
        /// Builds one list for a grid where the BACnet columns come first and the DALI columns
        /// follow. The external side gets a start index offset by `mInternal.columnsCount`; with 10
        /// internal columns, the external columns start at 10.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> res = new List<int>();
            int idx = 0;

            mInternal.GetVisibleColumns(res, idx);
            idx += mInternal.columnsCount;
            mExternal.GetVisibleColumns(res, idx);

            return res;
        }
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> res = new List<DataGridViewColumn>();
            
            // `ConversionsEnabled` as written in this class returns false, so this returns an
            // empty list.
            if (ConversionsEnabled())
            {
                res.AddRange(JalvirixConversion.GetColumnHeaders());
            }

            return res;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        /// <summary>
        /// Load BACNET and MAPS default config params, from a saved project or from new project view
        /// </summary>
        /// <param name="_form">View master controller</param>
        public override void LoadInternalConfigOptions(Control _form)
        {
            // MS/TP is turned off when there is more than one DALI port or the OEM code is
            // `BRARETIX`. The flag is set before `LoadFormOptions` runs.
            if (mExternal._portsCount > 1 || (JalvirixOem.Code == OemCode.BRARETIX))
            {
                mInternal.mstpDisabled = true;
            }

            mInternal.LoadFormOptions((Form)_form);
        }

        /// <summary>
        /// Load EXTERNAL protocol default config params, from a saved project or from new project view
        /// </summary>
        /// <param name="_form">View master controller</param>
        public override void LoadExternalConfigOptions(Control _form)
        {
            // The cast throws `InvalidCastException` unless the form is a `frmExternalDali`.
            // `_mComm` is whatever `InitializeExternalComms` last stored.
            frmExternalDali frm = (frmExternalDali)_form;
            mExternal.LoadFormOptions(frm, _mComm);
        }

        public override void LoadExtraConfigOptions(Control _formInternal)
        {
            frmInternalMBS frm = (frmInternalMBS)_formInternal;
            mExtraMBS.LoadFormOptions(frm);
        }

        public override string GetExtraTabName()
        {
            return ("MBS");
        }

        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalDali frm = (frmExternalDali)_form;
            // `_mComm` is stored before the form uses it; `LoadExternalConfigOptions` later passes
            // the same object on.
            _mComm = commObject;

            frm.InitializeComms(_mComm);

            // Initialize license
            frm.InitializeLicense(mExternal.maxECG, mExternal._portsCount, mExternal.maxPorts);
        }
        #endregion

        #region BACNET PROPIETAIRE METHODS
        /// <summary>
        /// Both write checks delegate to their own side using the index given.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }
        #endregion

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Automatic BACnet naming and instance numbering are hidden for this project type, and
            // so is Enum: its instances are fixed.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;
            // The handler is attached on every call with the same `control`.
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        /// <summary>
        /// Its only lasting effect is raising the save flag. The casts of `sender` and the first
        /// argument throw `InvalidCastException` if they carry other types.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct prop = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Finds the connected device's app name and license, then asks `JalvirixLicense` whether
        /// they fit this project. The register figure compared against the license is the port
        /// count times `SIG_BAC_DALI_LED_REFRUNNING`.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            try
            {
                string appName = "";
                int appLicense = -1;
                int gatewayRegsLicense = mExternal._portsCount*SIG_BAC_DALI_LED_REFRUNNING;

                switch (connMode)
                {
                    case ConnMode.Serial:
                        // In serial mode the first discovered device is used. An empty list leaves
                        // the app name empty and the license at -1.
                        if (devices.Any())
                        {
                            appName = devices[0].appName;
                            appLicense = Convert.ToInt32(devices[0].appLicense);
                        }
                        break;
                    case ConnMode.TCP:
                        // In TCP mode the text before the first colon is matched against each
                        // device's `ip`. If no device matches, `Find` returns null and the member
                        // access throws.
                        var connectIP = connectDevice.Split(':')[0];
                        appName = devices.Find(x => x.ip == connectIP).appName;
                        appLicense = Convert.ToInt32(devices.Find(x => x.ip == connectIP).appLicense);
                        break;
                    default:
                        break;
                }

                return JalvirixLicense.CheckDeviceAppname(CompatibilityID, appName, appLicense, gatewayRegsLicense);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return true;
            }
        }

        /// <summary>
        /// Return true if column allows multiselect and change batch
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            // Column indexes run internal first, then external. With 10 internal and 6 external
            // columns, 0–9 go to `mInternal`, 10–15 go to `mExternal` with the global index
            // unchanged, and 16 or more return true.
            bool res = true;

            if (columnIndex < mInternal.columnsCount)
            {
                res = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                res = mExternal.CheckColumnMultiselect(columnIndex);
            }

            return res;
        }

        public override bool IsEnabledObject(int configID)
        {
            // `configID` is used directly as a list index into `_dlObjects`, so a value outside
            // the list throws `ArgumentOutOfRangeException`.
            if (mExternal.IsValidDevice(mExternal._dlObjects[configID]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check if value is valid for cell
        /// </summary>
        /// <returns>True if valid</returns>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Check validation for value in BACnet columns
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }

            return true;
        }

        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // Passes the new IP to `mInternal` and always reports success.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Returns true with a message when the connected device's `compID` equals
        /// `SIG_BAC_DALI_EMG_OPERATIONTIME` and its configuration is not supported. A null device,
        /// or any other `compID`, returns false without setting the message.
        /// </summary>
        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            //Low limitations only app BAC or BAC IP
            if (connectedDevice != null &&
               Convert.ToInt32(connectedDevice.compID) == SIG_BAC_DALI_EMG_OPERATIONTIME)
            {
                // The first rejection happens when `mInternal.media` is false.
                if (!mInternal.media)
                {
                    message = Properties.Resources.message_low_bacip_media;
                    return true;
                }

                //Check pcbID
                int pcb = 0;
                // A `pcbID` that is not numeric skips the board check, so only the media check can
                // reject in that case.
                if (int.TryParse(connectedDevice.pcbID, out pcb))
                {
                    PcbId deviceType = (PcbId)pcb;

                    // The second rejection happens when the board is `IBOX_V6_ETH_DALI` and
                    // `mInternal` reports advanced functionality.
                    if (deviceType == PcbId.IBOX_V6_ETH_DALI)
                    {
                        if (mInternal.HasAdvancedFunctioanlity())
                        {
                            message = Properties.Resources.message_low_bacip_advanced;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version appVersion = new Version(connectedDevice.appVersion);
                CompId compId = JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName);

                switch (compId)
                {
                    case CompId.IBOX_BAC_DALI:
                        if (appVersion < new Version("1.0.4.0"))
                        {
                            return false;
                        }
                        break;

                    case CompId.IBOX_BACIP_DALI:
                        if (appVersion < new Version("1.0.2.0"))
                        {
                            return false;
                        }
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }

        
        #region DALI EVENTS
        private void StopUpdate(object sender, EventArgs e)
        {
            // Forwards with an empty-string sender rather than the original one.
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The arguments are the port, the unit's position in that port's list and whether to
        /// notify. The sender is copied through `DaliEcg`'s constructor and the copy replaces the
        /// list entry.
        /// </summary>
        private void EnableDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int port = (int)args.Args[0];
            int idxDevice = (int)args.Args[1];
            bool notifyUpdate = (bool)args.Args[2];

            DaliEcg ecg = new DaliEcg((DaliEcg)sender);
            mExternal._portsList[port].ecgList[idxDevice] = ecg;

            // An enabled unit gets its signals created and both object counts resynced. A disabled
            // one has its signals deleted with -1 as the third argument.
            if (ecg.enabled)
            {
                CreateDeviceSignals(port, ecg, idxDevice);
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                DeleteECGSignals(port, ecg, -1);
            }

            // With `notifyUpdate` false the caller is left to raise the save flag and refresh the
            // grid.
            if (notifyUpdate) { UpdateNeedSave("", e); UpdateSignalsGridView("", e); }
        }

        /// <summary>
        /// Deletes the removed unit's signals, removes it from the port and project lists, then
        /// rebuilds the signals of each later enabled unit.
        /// </summary>
        private void RemoveECG(object sender, MyEventArgs e)
        {
            DaliEcg ecg = new DaliEcg((DaliEcg)sender);

            int port = (int)e.Args[0];
            bool notifyUpdate = (bool)e.Args[1];

            DeleteECGSignals(port, ecg, -1);

            // Delete in port ecg list and in project ecg list
            mExternal.DeleteDevice(port, ecg);

            // Readjust the address for all ecgList within that port
            for (int i = 0; i < mExternal._portsList[port].ecgList.Count; i++)
            {
                // Only enabled units whose `idx` is at least the removed unit's `idx` are rebuilt.
                // Their old signals are deleted using `idx + 1` before new ones are created with
                // the list position `i`, so deletion must come first.
                if (mExternal._portsList[port].ecgList[i].idx >= ecg.idx && mExternal._portsList[port].ecgList[i].enabled)
                {
                    //First delete them in signals
                    DeleteECGSignals(port, mExternal._portsList[port].ecgList[i], mExternal._portsList[port].ecgList[i].idx + 1);

                    //And then create them again
                    CreateDeviceSignals(port, mExternal._portsList[port].ecgList[i], i);
                    // Counts are resynced after each rebuild, since creating signals adds objects
                    // on both sides.
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            if(notifyUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Appends a copy of the unit to the port list. No signals are created, so the object
        /// counts are not touched here.
        /// </summary>
        private void CreateECG(object sender, EventArgs e)
        {
            DaliEcg ecg = new DaliEcg((DaliEcg)sender);

            MyEventArgs args = (MyEventArgs)e;
            int port = (int)args.Args[0];
            bool notifyUpdate = (bool)args.Args[1];

            mExternal._portsList[port].ecgList.Add(ecg);
            
            if (notifyUpdate) { UpdateNeedSave("", e); UpdateSignalsGridView("", e); }
        }

        /// <summary>
        /// Same steps as `CreateECG`: the copied unit is appended to the port without creating any
        /// signals.
        /// </summary>
        private void CloneECG(object sender, EventArgs e)
        {
            DaliEcg ecg = new DaliEcg((DaliEcg)sender);

            MyEventArgs args = (MyEventArgs)e;
            int port = (int)args.Args[0];
            bool notifyUpdate = (bool)args.Args[1];
            mExternal._portsList[port].ecgList.Add(ecg);

            if (notifyUpdate) { UpdateNeedSave("", e); UpdateSignalsGridView("", e); }
        }

        /// <summary>
        /// Replaces the whole port list with the saved ports and rebuilds each port with copied
        /// unit and group lists. `InitializeECGs` then runs per port, using the loop position as
        /// the port index.
        /// </summary>
        private void InitializePorts(object sender, EventArgs e)
        {
            // Receive the saved ports
            List<DaliPort> ports = (List<DaliPort>)sender;

            // Assign list
            mExternal._portsList = ports.ToList();

            // Groups are copied but their signals are not rebuilt here. Each `InitializeECGs` call
            // also raises the save flag and refreshes the grid, once per port.
            for (int i = 0; i < ports.Count; i++)
            {
                DaliPort newPort = new DaliPort(ports[i]);
                newPort.ecgList = ports[i].ecgList.ToList();
                newPort.groupList = ports[i].groupList.ToList();

                mExternal._portsList[i] = new DaliPort(newPort);
                
                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(i));
            }
        }

        /// <summary>
        /// The arguments are the target port index and whether to rebuild units. The incoming port
        /// is copied with fresh unit and group lists and stored at that index.
        /// </summary>
        private void InitializeSinglePort(object sender, EventArgs e)
        {
            DaliPort port = new DaliPort((DaliPort)sender);

            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            bool init_ecgs = (bool)args.Args[1];

            DaliPort actualPort = new DaliPort(mExternal._portsList[portIndex]);
            actualPort = new DaliPort(port);
            actualPort.ecgList = port.ecgList.ToList();
            actualPort.groupList = port.groupList.ToList();
            mExternal._portsList[portIndex] = actualPort;

            // Pass event args index to port in order to update with the new ECG index added
            InitializeGroups(mExternal._portsList[portIndex].groupList, new MyEventArgs(portIndex));

            if (init_ecgs)
            {
                InitializeECGs(mExternal._portsList[portIndex].ecgList, new MyEventArgs(portIndex));
            }
        }

        /// <summary>
        /// This method only should be called when the whole port is initialized
        /// </summary>
        private void InitializeECGs(object sender, MyEventArgs e)
        {
            // Receive the saved ecgs
            List<DaliEcg> newList = ((List<DaliEcg>)sender).ToList();

            int port = (int)e.Args[0];
            DaliPort currentPort = new DaliPort(mExternal._portsList[port]);
            currentPort.ecgList = newList.ToList();
            mExternal._portsList[port] = new DaliPort(currentPort);

            // Removes every unit object on this port (groups keep theirs) before recreating them. ToList takes a copy,
            // so the loop never walks the collection DeleteObject changes. Going from the highest
            // configID down means any renumbering after a delete only touches objects already
            // removed.
            foreach (var item in mExternal._dlObjects.Where(x => x.ecgIndex != -1 && x.portIndex == port).OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(item.configID);
            }

            foreach (DaliEcg ecg in mExternal._portsList[port].ecgList)
            {
                if (ecg.enabled)
                {
                    // The unit's own `idx` is passed as the device index here, while `RemoveECG`
                    // passes the list position.
                    CreateDeviceSignals(port, ecg, ecg.idx);
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Stores a copy of the group list on the port, deletes the signals of every listed group,
        /// then creates them again for enabled groups only. Deleting all first means disabled
        /// groups end up with no signals.
        /// </summary>
        private void InitializeGroups(object sender, EventArgs e)
        {
            // Receive the saved groups
            List<DaliGroup> newList = ((List<DaliGroup>)sender).ToList();

            int port = (int)((MyEventArgs)e).Args[0];
            DaliPort currentPort = new DaliPort(mExternal._portsList[port]);
            currentPort.groupList = newList.ToList();
            mExternal._portsList[port] = currentPort;

            foreach (DaliGroup grp in mExternal._portsList[port].groupList)
            {
                DeleteGroupSignals(port, grp);
            }

            foreach (DaliGroup grp in mExternal._portsList[port].groupList)
            {
                // Check if is Enabled or not
                if (grp.enabled)
                {
                    CreateGroupSignals(port, grp);
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Drops and recreates the broadcast signals of one port, keyed by `port.index`. Fresh
        /// `EventArgs` are passed because there is no incoming event.
        /// </summary>
        private void InitializeBroadcastSignals(DaliPort port)
        {
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Same steps as `EnableDevice`, but for a group: the copy replaces the group entry, and
        /// signals are created or deleted depending on `enabled`.
        /// </summary>
        private void EnableGroup(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            int groupIndex = (int)args.Args[1];
            bool notifyUpdate = (bool)args.Args[2];

            DaliGroup grp = new DaliGroup((DaliGroup)sender);
            mExternal._portsList[portIndex].groupList[groupIndex] = grp;

            if (grp.enabled)
            {
                CreateGroupSignals(portIndex, grp);
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                DeleteGroupSignals(portIndex, grp);
            }

            if (notifyUpdate) { UpdateNeedSave("", e); UpdateSignalsGridView("", e); }
        }

        private void ModifyDeviceUpdate(object sender, EventArgs e)
        {
            DaliEcg ecg = new DaliEcg((DaliEcg)sender);

            MyEventArgs args = (MyEventArgs)e;
            int port = (int)args.Args[0];
            int selectedDevice = (int)args.Args[1];
            // The entry is replaced even for a disabled unit. The return after it skips signal
            // changes, the grid refresh and the save flag.
            mExternal._portsList[port].ecgList[selectedDevice] = ecg;

            if (!mExternal._portsList[port].ecgList[selectedDevice].enabled) return;

            // Objects are selected by port and unit index, then deleted highest configID first over a
            // copied list before the device's signals are recreated.
            foreach (var item in mExternal._dlObjects.Where(x => x.ecgIndex == selectedDevice && x.portIndex == port)
                .OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(item.configID);
            }

            // Create Signals
            CreateDeviceSignals(port, mExternal._portsList[port].ecgList[selectedDevice], selectedDevice);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Sets the fail signal mode on one port, then rebuilds every port's groups, units and
        /// broadcast signals. The user's settings are put back afterwards.
        /// </summary>
        private void UpdateFailSignalMode(object sender, EventArgs e)
        {
            DALIFailSignalMode failSignalMode = (DALIFailSignalMode)sender;
            int port = (int)((MyEventArgs)e).Args[0];
            mExternal._portsList[port].failSignalMode = failSignalMode;

            //Store copy of current user config
            var internals = mInternal._bacObjects.ToList();
            var externals = mExternal._dlObjects.ToList();

            for (int i = 0; i < mExternal._portsCount; i++)
            {
                // Each port is rebuilt with unit rebuilding on, using the port's own `index`
                // property as the target position.
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(mExternal._portsList[i].index, true));
            }

            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }

            // Restores the saved settings onto the recreated objects using the snapshots taken
            // above.
            RestoreUserConfig(internals, externals);

            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the unit entry and raises the save flag without touching signals or refreshing
        /// the grid.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;

            DaliEcg ecg = new DaliEcg((DaliEcg)sender);

            int port = (int)args.Args[0];
            int idxEcg = (int)args.Args[1];
            mExternal._portsList[port].ecgList[idxEcg] = ecg;

            UpdateNeedSave("", e);
        }
        #endregion
    }
}
