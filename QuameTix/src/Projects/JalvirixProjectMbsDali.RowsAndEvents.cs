/*
 * Adapts a project that pairs internal MBS objects (mInternal.MbsObjects) with external DALI
 * objects (mExternal._dlObjects) to the shared project grid, validation and protocol-line
 * machinery. The two object lists are read and written with the same index, so entry i of one
 * describes the same signal as entry i of the other. The external form raises events when ports,
 * ECGs or groups change. Those handlers edit mExternal._portsList, delete and recreate the
 * affected signals, refresh both object counts and then mark the project dirty and redraw the
 * grid. Incoming value lines are routed to the internal or external parser by their first
 * character, and outgoing lines are built by column.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        #region public functions

        /// <summary>
        /// Returns false for every row. In this file, signals are only added or removed by the ECG,
        /// group and broadcast handlers.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }
        /// <summary>
        /// Reads the flag straight from the internal object at this row index. The index must be
        /// valid in mInternal.MbsObjects.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal.MbsObjects[index].isVirtual)
                return true;
            return false;
        }
        public override bool IsGeneralRow(int index)
        {
            if (mInternal.MbsObjects[index].isGeneral)
                return true;
            return false;
        }
        /// <summary>
        /// Rows whose external DALI object belongs to a device that mExternal reports as not
        /// enabled are drawn in the disabled foreground colour. Every other row is drawn in black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;

            return Color.Black;
        }
        /// <summary>
        /// Runs the checks in a fixed order, and the first one that fails decides error and
        /// errorMessage: minimum enabled objects, MBS parameters, DALI parameters, port license,
        /// then per-object checks. Success is judged only by firstError coming back as -1 from
        /// CheckObjects. In that case errorMessage holds whatever CheckObjects returned, which is
        /// "0" when there is no error text.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            // No message is set for this case; the caller gets only the NO_SIGNALS code and an
            // empty string.
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if (!mInternal.CheckMBSParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBS parameters";
                return false;
            }

            if (!CheckDaliParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Max ECG number reached";
                return false;
            }

            // CheckLicense fills errorMessage itself, so the message it reports reaches the caller
            // unchanged.
            if(!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            // CheckObjects writes the index of the first failing object into firstError; -1 means
            // every enabled object passed.
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }

            error = ErrorCheckProject.SIGNAL;
            return false;
        }
        /// <summary>
        /// Drops filter and operation references whose ConversionIndex points past the end of
        /// mFilters or mOperations. With 3 filters, for example, indexes 0 to 2 stay and any
        /// reference to 3 or above is removed. Each object is copied, edited and stored back at the
        /// same index, first for the internal list and then for the external list.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                Protocols.MB.MbsObject temp = new Protocols.MB.MbsObject(mInternal.MbsObjects[i]);
                // Walks from the last element to the first so that RemoveAt does not shift entries
                // that have not been checked yet.
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                        temp.filterIDs.RemoveAt(j - 1);
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                        temp.operationIDs.RemoveAt(j - 1);
                }
                mInternal.MbsObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                Protocols.DALI.DaliObject temp = new Protocols.DALI.DaliObject(mExternal._dlObjects[i]);
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                        temp.filterIDs.RemoveAt(j - 1);
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                        temp.operationIDs.RemoveAt(j - 1);
                }
                mExternal._dlObjects[i] = temp;
            }
        }
        /// <summary>
        /// Hooks the internal form's info and address-mode events to this project. Byte order is
        /// disabled and address mode and communication-loss options are enabled before the form is
        /// returned.
        /// </summary>
        public override Form LoadInternalForm()
        {
            var f = (Protocols.MB.Internal.frmInternalMBS)GetInternalForm();

            f.UpdateInfo += UpdateInfoInternal;
            f.AddressModeChanged += AddressModeChanged;

            f.SetByteOrderEnabled(false);
            f.SetAddressModeEnabled(true, true);
            f.SetCommLossEnabled(true);

            return f;
        }
        /// <summary>
        /// Subscribes every ECG, port, group and clone event of the external DALI form to the
        /// handlers below, so later edits in the form flow back into mExternal and the signal
        /// lists.
        /// </summary>
        public override Form LoadExternalForm()
        {
            var f = (Protocols.DALI.External.frmExternalDali)GetExternalForm();

            f.ModifyECG += new System.EventHandler<MyEventArgs>(ModifyDevice);
            f.ModifyPort += new System.EventHandler<MyEventArgs>(ModifyPort);
            f.CreateECG += new System.EventHandler<MyEventArgs>(CreateECG);
            f.EnableECG += new System.EventHandler<MyEventArgs>(EnableDevice);
            f.RemoveECG += new System.EventHandler<MyEventArgs>(RemoveECG);
            f.EnableGroup += new System.EventHandler<MyEventArgs>(EnableGroup);
            f.ModifyECGUpdate += new System.EventHandler<MyEventArgs>(ModifyDeviceUpdate);
            f.InitializePorts += new System.EventHandler(InitializePorts);
            f.InitializeSinglePort += new System.EventHandler<MyEventArgs>(InitializeSinglePort);
            f.StopUpdate += StopUpdate;
            f.FailSignalModeChanged += UpdateFailSignalMode;
            f.CloneECG += CloneECG;

            // TopLevel must be false for the form to be hosted inside another control. Dock.Fill
            // makes it take the whole host area.
            f.TopLevel = false;
            f.AutoScroll = true;
            f.Dock = DockStyle.Fill;
            f.SetFailsafeEnabled(true);

            return f;
        }

        #endregion

        #region private functions

        private bool CheckDaliParams()
        {
            bool ret = true;

            return ret;
        }
        /// <summary>
        /// Checks only internal objects that are enabled themselves and whose configID maps to a
        /// valid DALI device. It returns the message from mInternal.CheckProjectObjects, which also
        /// sets firstError; "0" is the no-error text.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<Protocols.MB.MbsObject> enabledSignals = mInternal.MbsObjects.Where(x => x.isEnabled==true).Where(x => IsEnabledObject(x.configID)==true).ToList();
            List<Protocols.DALI.DaliObject> enbDaliSignals = mExternal._dlObjects.Where(x => (mInternal.MbsObjects[x.configID].isEnabled)==true ).Where(x => IsEnabledObject(x.configID) == true).ToList();

            var errorMessage = mInternal.CheckProjectObjects(enabledSignals, ref firstError);

            if (errorMessage != "0")
                return errorMessage;

            return "0";
        }
        /// <summary>
        /// The port count may equal maxPorts; only a count above it fails.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            if (mExternal._portsCount > mExternal.maxPorts)
            {
                errorMessage = "Max ports numbers reached";
                return false;
            }

            errorMessage = "";
            return true;
        }

        #endregion

        #region protocol functions

        /// <summary>
        /// Up to two trailing line-end characters are stripped, so "…\r\n" loses both the '\n' and
        /// the '\r'. Lines starting with "0" go to the internal parser and all others to the
        /// external one. Any exception is logged and reported as id = -1 and value = -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                if(line.StartsWith("0"))
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                else
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }
        /// <summary>
        /// Column 1 builds an internal update line; any other column index builds an external one.
        /// The priority parameter is not passed on. An exception is logged and yields an empty
        /// string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            string ret = "";
            try
            {
                if (columnIndex == 1) //INTERNAL
                    ret = mInternal.CreateInternalUpdateValueLine(value, objectIndex);
                else //EXTERNAL
                    ret = mExternal.CreateExternalUpdateValueLine(value, objectIndex);

                return ret;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + exc.Message, 0);
                return "";
            }
        }
        /// <summary>
        /// Uses the same column split as CreateUpdateValueLine: 1 is internal and anything else is
        /// external. An empty string is returned if building the line throws.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string ret;
                if (columnIndex == 1) //INTERNAL
                    ret = mInternal.CreateInternalAskValueLine(objConfigID);
                else //EXTERNAL
                    ret = mExternal.CreateExternalAskValueLine(objConfigID);

                return ret;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + exc.Message, 0);
                return "";
            }
        }
        /// <summary>
        /// Returns the internal ask line at position 0 and the external one at position 1. If
        /// either throws, both entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] ret = new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };

                return ret;
            }
            catch (Exception exc)
            {
                string[] ret = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + exc.Message, 0);
                return ret;
            }

        }

        #endregion

        #region events

        /// <summary>
        /// mInternal decides through the two flags whether the change needs saving and whether the
        /// signal grid must be refreshed. Each action runs only when its flag was set.
        /// </summary>
        void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool showUpdate = false;
            bool showSignalUpdate = false;
            mInternal.UpdateInfoInternal(sender, e, ref showUpdate, ref showSignalUpdate);
            if (showUpdate)
                UpdateNeedSave(sender, e);
            if (showSignalUpdate)
                UpdateSignalsGridView("", e);
        }
        /// <summary>
        /// The event sender is the new address mode value itself, not a control. It is stored
        /// before signals are recomputed, because UpdateSignalsWithReadMode switches on
        /// mInternal.AddressMode.
        /// </summary>
        void AddressModeChanged(object sender, EventArgs e)
        {
            var mode = (Protocols.MB.MBSAddressMode)sender;
            mInternal.AddressMode = mode;

            UpdateSignalsWithReadMode();

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// For the FIXED and V4_COMP modes, addresses are recomputed first and then the enabled
        /// flags. Any other mode leaves both unchanged. In every mode the signal view is refreshed
        /// afterwards.
        /// </summary>
        void UpdateSignalsWithReadMode()
        {
            switch (mInternal.AddressMode)
            {
                case Protocols.MB.MBSAddressMode.FIXED:
                    ChangeObjectAddresses();
                    ChangeObjectEnabled();
                    break;
                case Protocols.MB.MBSAddressMode.V4_COMP:
                    ChangeObjectAddresses();
                    ChangeObjectEnabled();
                    break;
            }

            UpdateSignals(null, new EventArgs());
        }
        /// <summary>
        /// Rebuilds each internal address from the paired DALI object. The third index passed
        /// depends on the signal type: ecgIndex for ECG and ERROR, groupIndex for GROUP, -1 for
        /// BDCAST and biIndex for BININPUTS. A type not listed keeps its current address. Each new
        /// address is pushed to the grid cell at COL_ADDRESS in the row given by configID.
        /// </summary>
        void ChangeObjectAddresses()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var temp1 = new Protocols.MB.MbsObject(mInternal.MbsObjects[i]);
                // Reads the DALI object at the same position i, which relies on both lists being
                // equally long and aligned.
                var temp2 = new Protocols.DALI.DaliObject(mExternal._dlObjects[i]);
                switch (temp2.type)
                {
                    case Protocols.DALI.DaliSignalType.ECG:
                        temp1.address = GetRegisterFromSpecIndex(temp2.portIndex, temp2.signalSpecIndex, temp2.ecgIndex, temp2.type, temp1.address);
                        break;
                    case Protocols.DALI.DaliSignalType.ERROR:
                        temp1.address = GetRegisterFromSpecIndex(temp2.portIndex, temp2.signalSpecIndex, temp2.ecgIndex, temp2.type, temp1.address);
                        break;
                    case Protocols.DALI.DaliSignalType.GROUP:
                        temp1.address = GetRegisterFromSpecIndex(temp2.portIndex, temp2.signalSpecIndex, temp2.groupIndex, temp2.type, temp1.address);
                        break;
                    case Protocols.DALI.DaliSignalType.BDCAST:
                        temp1.address = GetRegisterFromSpecIndex(temp2.portIndex, temp2.signalSpecIndex, -1, temp2.type, temp1.address);
                        break;
                    case Protocols.DALI.DaliSignalType.BININPUTS:
                        temp1.address = GetRegisterFromSpecIndex(temp2.portIndex, temp2.signalSpecIndex, temp2.biIndex, temp2.type, temp1.address);
                        break;
                }

                mInternal.MbsObjects[i] = temp1;

                UpdateThisSignalGridView(new CellModificationModel { ColIndex = mInternal.COL_ADDRESS, NewValue = temp1.address.ToString(), ObjIndex = -1, RowIndex = temp1.configID }, new EventArgs());
            }
        }
        /// <summary>
        /// Sets each internal object's enabled flag from the current address mode and the paired
        /// DALI object's signalSpecIndex, then pushes the new value into the COL_ENABLED cell of
        /// its row.
        /// </summary>
        void ChangeObjectEnabled()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var temp1 = new Protocols.MB.MbsObject(mInternal.MbsObjects[i]);
                var temp2 = new Protocols.DALI.DaliObject(mExternal._dlObjects[i]);

                temp1.isEnabled = GetEnabledSignal(mInternal.AddressMode, temp2.signalSpecIndex);
                mInternal.MbsObjects[i] = temp1;

                UpdateThisSignalGridView(new CellModificationModel { ColIndex = mInternal.COL_ENABLED, NewValue = temp1.isEnabled.ToString(), ObjIndex = -1, RowIndex = temp1.configID }, new EventArgs());
            }
        }

        /// <summary>
        /// Internal columns are numbered from 0 and external columns continue after them. With 6
        /// internal columns, for example, the first external column is reported as 6.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            var ret = new List<int>();
            int i = 0;
            mInternal.GetVisibleColumns(ret, i);
            i += mInternal.columnsCount;
            mExternal.GetVisibleColumns(ret, i);

            return ret;
        }
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            var ret = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
                ret.AddRange(JalvirixConversion.GetColumnHeaders());

            return ret;
        }

        /// <summary>
        /// RTU is turned off when the project has more than one DALI port or targets the
        /// IBOX_MBTCP_DALI_i compatibility ID. It is turned on otherwise, and the choice is set
        /// before the options are loaded into the form.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            var form = (Protocols.MB.Internal.frmInternalMBS)_form;
            if (mExternal._portsCount > 1 || CompatibilityID == CompId.IBOX_MBTCP_DALI_i)
            {
                mInternal.RtuEnabled = false;
            }
            else
            {
                mInternal.RtuEnabled = true;
            }
            mInternal.LoadFormOptions(form);
        }
        public override void LoadExternalConfigOptions(Control _form)
        {
            var form = (Protocols.DALI.External.frmExternalDali)_form;
            // _mComm is the object stored by InitializeExternalComms.
            mExternal.LoadFormOptions(form, _mComm);
        }

        /// <summary>
        /// Sets the internal protocol to MBS and passes it to the form before the comm object is
        /// given to it. The form then receives the ECG and port limits used by CheckLicense.
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            var form = (Protocols.DALI.External.frmExternalDali)_form;
            _internalProtocol = Internal_Protocol.MBS;
            form.InitializeInternalProtocol(_internalProtocol);
            _mComm = commObject;
            form.InitializeComms(_mComm);

            form.InitializeLicense(mExternal.maxECG, mExternal._portsCount, mExternal.maxPorts);
        }
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides the BAC naming and instance controls on the shared signals tab and routes its
        /// register auto-enumeration to this project.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            var f = control;

            f.cb_autoBacName.Visible = false;
            f.b_autoEnumBacInstance.Visible = false;

            f.AutoEnumRegister += AutoEnumRegister;

            return f;
        }
        /// <summary>
        /// The sender carries the start value and increment, and Args[0] carries the selected grid
        /// cells. The project is marked as needing a save only when mInternal reports that
        /// registers were changed.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            Common.AutoEnumStruct temp = (Common.AutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumRegisters(temp.StartIndex, temp.Increment, selectedCells, 0))
                return;

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Over TCP, the discovered device whose ip equals the host part of connectDevice is
        /// compared; for "host:port" only "host" is matched. Over other modes only the first
        /// discovered device is compared, and an empty or null list is accepted. The port count is
        /// the device's license value divided by SIG_DALI_EMG_START_DURATION_TEST.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, SelroTor.Enums.ConnMode connMode, string connectDevice)
        {
            try
            {
                int portCount;
                if (connMode == SelroTor.Enums.ConnMode.TCP)
                {
                    string connectIP = connectDevice.Split(':')[0];
                    var device = devices.Find(x => x.ip == connectIP);
                    var cID = JalvirixLicense.GetCompIdFromAppName(device.appName);
                    int licStat = System.Convert.ToInt32(device.appLicense);
                    portCount = licStat / SIG_DALI_EMG_START_DURATION_TEST;

                    // In the default OEM branch, only the two IBOX MBS/MBTCP DALI IDs match. A
                    // port count of 0 is accepted as matching any configured count; any other
                    // value must equal mExternal._portsCount. Other OEM codes match only one
                    // specific code paired with IBOX_MBTCP_DALI_i.
                    if (JalvirixOem.Code == OemCode.JALVIRIX)
                    {
                        if ((cID != CompId.IBOX_MBS_DALI && cID != CompId.IBOX_MBTCP_DALI) || (portCount != mExternal._portsCount && 0 != portCount))
                            return false;
                    }
                    else
                    {
                        if (JalvirixOem.Code == OemCode.DALLETRO && cID == CompId.IBOX_MBTCP_DALI_i)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    if (devices != null && devices.Count > 0)
                    {
                        var device = devices[0];
                        var cID = JalvirixLicense.GetCompIdFromAppName(device.appName);

                        int licStat = System.Convert.ToInt32(device.appLicense);
                        portCount = licStat / SIG_DALI_EMG_START_DURATION_TEST;

                        if (JalvirixOem.Code == OemCode.JALVIRIX)
                        {
                            if ((cID != CompId.IBOX_MBTCP_DALI && cID != CompId.IBOX_MBS_DALI) || (portCount != mExternal._portsCount && 0 != portCount))
                                return false;
                        }
                        else
                        {
                            if (JalvirixOem.Code == OemCode.DALLETRO && cID == CompId.IBOX_MBTCP_DALI_i)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return true;
            }
        }

        /// <summary>
        /// Indexes below mInternal.columnsCount are checked by the internal side and the next
        /// mExternal.columnsCount indexes by the external side. With 5 internal and 4 external
        /// columns, column 7 is external and column 9 falls through as allowed.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allow = true;
            if (columnIndex < mInternal.columnsCount)
                allow = mInternal.CheckColumnMultiselect(columnIndex);
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
                allow = mExternal.CheckColumnMultiselect(columnIndex);

            return allow;
        }

        /// <summary>
        /// configID is used directly as an index into mExternal._dlObjects, so the two numbering
        /// schemes must agree.
        /// </summary>
        public override bool IsEnabledObject(int configID)
        {
            if (mExternal.IsValidDevice(mExternal._dlObjects[configID]))
                return true;

            return false;
        }
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;

            return true;
        }
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                System.Version connDevVersion = new Version(connectedDevice.appVersion);
                switch (JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName))
                {
                    case CompId.IBOX_MBS_DALI:
                        if (connDevVersion < new Version("1.0.3.0"))
                            return false;
                        break;
                    case CompId.IBOX_MBTCP_DALI:
                        if (connDevVersion < new Version("1.0.1.0"))
                            return false;
                        break;
                }
                return true;

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }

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

        #endregion

        /// <summary>
        /// Args holds the port index, ECG index and a show-update flag, in that order. The ECG at
        /// that slot is replaced with a copy of the sender. Enabling creates its signals and
        /// refreshes both object counts, while disabling deletes its signals.
        /// </summary>
        private void EnableDevice(object sender, EventArgs e)
        {
            var temp = (MyEventArgs)e;
            var portIndex = (int)temp.Args[0];
            var ecgIndex = (int)temp.Args[1];
            var showUpdate = (bool)temp.Args[2];

            var device = new Protocols.DALI.DaliEcg((Protocols.DALI.DaliEcg)sender);

            mExternal._portsList[portIndex].ecgList[ecgIndex] = device;

            if (device.enabled)
            {
                CreateDeviceSignals(portIndex, device, ecgIndex);

                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                DeleteECGSignals(portIndex, device);
            }

            if (showUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// After the ECG's signals and the device itself are removed, every enabled ECG on the port
        /// with idx at or above the removed one has its signals deleted under idx + 1. They are
        /// then recreated for its current list position i, and both object counts are refreshed
        /// after each rebuild.
        /// </summary>
        private void RemoveECG(object sender, MyEventArgs e)
        {
            var device = new Protocols.DALI.DaliEcg((Protocols.DALI.DaliEcg)sender);
            var temp = e;
            var portIndex = (int)temp.Args[0];
            var showUpdate = (bool)temp.Args[1];

            DeleteECGSignals(portIndex, device);
            mExternal.DeleteDevice(portIndex, device);

            for (int i = 0; i < mExternal._portsList[portIndex].ecgList.Count; i++)
            {
                if (mExternal._portsList[portIndex].ecgList[i].idx >= device.idx)
                {
                    if (mExternal._portsList[portIndex].ecgList[i].enabled)
                    {
                        DeleteECGSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], mExternal._portsList[portIndex].ecgList[i].idx + 1);
                        CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], i);

                        mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                        mExternal.objectsCount = mExternal._dlObjects.Count;
                    }
                }
            }

            if (showUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// Only adds the ECG to the port's list; no signals are created here. Signals for a new ECG
        /// come from EnableDevice or InitializeECGs once it is enabled.
        /// </summary>
        private void CreateECG(object sender, EventArgs e)
        {
            var device = new Protocols.DALI.DaliEcg((Protocols.DALI.DaliEcg)sender);
            var temp = (MyEventArgs)e;
            var portIndex = (int)temp.Args[0];
            var showUpdate = (bool)temp.Args[1];

            mExternal._portsList[portIndex].ecgList.Add(device);

            if (showUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// Behaves like CreateECG. The cloned ECG is added to the port's list and gets signals only
        /// when it is enabled later.
        /// </summary>
        private void CloneECG(object sender, EventArgs e)
        {
            var device = new Protocols.DALI.DaliEcg((Protocols.DALI.DaliEcg)sender);
            var temp = (MyEventArgs)e;
            var portIndex = (int)temp.Args[0];
            var showUpdate = (bool)temp.Args[1];

            mExternal._portsList[portIndex].ecgList.Add(device);

            if (showUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// Each port is replaced with a copy that owns new ECG and group lists made by ToList.
        /// Later edits to mExternal._portsList therefore do not change the lists the form passed
        /// in. Only ECG signals are rebuilt here, one port at a time by index.
        /// </summary>
        private void InitializePorts(object sender, EventArgs e)
        {
            var rawPortList = (List<Protocols.DALI.DaliPort>)sender;
            mExternal._portsList = rawPortList.ToList();

            for (int i = 0; i < rawPortList.Count; i++)
            {
                var port = new Protocols.DALI.DaliPort(rawPortList[i]);
                port.ecgList = rawPortList[i].ecgList.ToList();
                port.groupList = rawPortList[i].groupList.ToList();
                mExternal._portsList[i] = port;

                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(i));
            }
        }
        /// <summary>
        /// Args holds the port index and a full-update flag. The port taken from the sender
        /// replaces the stored one. Group signals are always rebuilt, and ECG signals only when the
        /// full-update flag is set.
        /// </summary>
        private void InitializeSinglePort(object sender, EventArgs e)
        {
            var rawPort = new Protocols.DALI.DaliPort((Protocols.DALI.DaliPort)sender);
            var temp = (MyEventArgs)e;
            var portIndex = (int)temp.Args[0];
            var fullUpdate = (bool)temp.Args[1];

            var port = new Protocols.DALI.DaliPort(mExternal._portsList[portIndex]);
            port = rawPort;
            port.groupList = rawPort.groupList;
            port.ecgList = rawPort.ecgList;

            mExternal._portsList[portIndex] = port;

            InitializeGroups(mExternal._portsList[portIndex].groupList, new MyEventArgs(portIndex));

            if (fullUpdate)
                InitializeECGs(mExternal._portsList[portIndex].ecgList, new MyEventArgs(portIndex));
        }
        /// <summary>
        /// Stores a new copy of the ECG list on the port and clears the port's unit signals.
        /// Signals are then created for each enabled ECG using its idx, with both object counts
        /// refreshed after each one. The save flag and grid are updated once at the end.
        /// </summary>
        private void InitializeECGs(object sender, EventArgs e)
        {
            var temp = (MyEventArgs)e;
            var ecgList = ((List<Protocols.DALI.DaliEcg>)sender).ToList();
            var portIndex = (int)temp.Args[0];

            var port = new Protocols.DALI.DaliPort(mExternal._portsList[portIndex]);
            port.ecgList = ecgList.ToList();
            mExternal._portsList[portIndex] = port;

            // Deletes every unit signal on this port (not group, broadcast or binary-input ones), in
            // descending configID order so that deleting one does not shift the IDs still to be
            // deleted.
            var toDel = mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.ecgIndex != -1).Where(x => x.type != Protocols.DALI.DaliSignalType.BDCAST).Where(x => x.type != Protocols.DALI.DaliSignalType.BININPUTS).OrderByDescending(x => x.configID).ToList();
            foreach (var obj in toDel)
                DeleteObject(obj.configID);

            // Creation runs only after every deletion above, so new signals are not removed by the
            // same pass.
            foreach (var ecg in mExternal._portsList[portIndex].ecgList)
            {
                if (ecg.enabled)
                {
                    CreateDeviceSignals(portIndex, ecg, ecg.idx);

                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }
        /// <summary>
        /// Stores a copy of the group list on the port. The signals of every listed group are
        /// deleted in a first pass before those of enabled groups are recreated, so recreated
        /// signals are not removed by a later deletion.
        /// </summary>
        private void InitializeGroups(object sender, EventArgs e)
        {
            var groupList = ((List<Protocols.DALI.DaliGroup>)sender).ToList();
            var temp = (MyEventArgs)e;
            var portIndex = (int)temp.Args[0];

            var port = new Protocols.DALI.DaliPort(mExternal._portsList[portIndex]);
            port.groupList = groupList.ToList();
            mExternal._portsList[portIndex] = port;

            foreach (var group in mExternal._portsList[portIndex].groupList)
            {
                DeleteGroupSignals(portIndex, group);
            }

            foreach (var group in mExternal._portsList[portIndex].groupList)
            {
                if (group.enabled)
                {
                    CreateGroupSignals(portIndex, group);

                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }


            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }
        /// <summary>
        /// Broadcast signals for the port are deleted and then recreated, and the object counts are
        /// refreshed before the project is marked dirty and redrawn.
        /// </summary>
        void InitializeBroadcastSignals(Protocols.DALI.DaliPort port)
        {
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);

            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Forwards the form's stop request to the shared grid so that it stops refreshing signals.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }
    }
}
