/*
 * Builds the KNX side of a project that maps ME controller signals to KNX group objects, and
 * supplies the project hooks that the signals grid and the configuration forms call.
 * CreateKNXMEObject pulls a DPT string, a signal name, a group address and an allowed-values hint
 * for one signal and passes them all to mInternal.CreateKNXObject. GetDPTString and
 * GetAllowedValues are two lookup tables keyed by the same signal index, with one table for
 * general signals and one for group signals. Grid column indices are shared: the first
 * mInternal.columnsCount columns belong to the internal protocol, and the columns after them
 * belong to mExternal. InitializeComms stores the communication object in _mComm, and
 * LoadExternalConfigOptions later hands that stored object to mExternal.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Newtonsoft.Json;

namespace QuameTix
{
    partial class JalvirixProjectKNXME : JalvirixProject
    {
        /// <param name="idxSignal">index of signal(including general signals)</param>
        /// <param name="idxConfigOffset">index of Group or general signals</param>
        private void CreateKNXMEObject(int idxUnit, int g50Index, int idxSignal, int idxConfigOffset, Boolean isStatus, Boolean enabled, int updateGA, Boolean isVirtual, Boolean isGeneral, int conversionID = -1, Boolean conversionInverted = false)
        {
            // The two calls differ only in the flag group after the name. By the inline labels, a
            // status object sets read and status, while any other object sets only comm. All other
            // arguments are the same in both: timer inactive, timer time 0, the caller's updateGA,
            // an empty physical address and visible set to true.
            if (isStatus)
                mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset,
                                          GetDPTString(idxSignal, idxUnit == -1), GetSignalName(idxSignal, idxUnit == -1), false,      //DPT, Name,
                                          true, false, false, true, enabled,                                                            //read, write, comm,       status, enabled
                                          TBC_MODE.MODE_INACTIVE, 0, updateGA, GetKNXAddressInOrder(g50Index,idxUnit,idxSignal), "",    //timerMode, timerTime, updateTime, groupAddress, physicalAddress
                                          true, isVirtual, isGeneral, GetAllowedValues(idxUnit, idxSignal), conversionID, conversionInverted);      //visible, virtual, general, allowedValues
            else
                mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset,
                                          GetDPTString(idxSignal, idxUnit == -1), GetSignalName(idxSignal, idxUnit == -1), false,      //DPT, Name,
                                          false, false, true, false, enabled,                                                           //read, write, comm,       status, enabled
                                          TBC_MODE.MODE_INACTIVE, 0, updateGA, GetKNXAddressInOrder(g50Index, idxUnit, idxSignal), "",   //timerMode, timerTime, updateTime, groupAddress, physicalAddress
                                          true, isVirtual, isGeneral, GetAllowedValues(idxUnit, idxSignal), conversionID, conversionInverted);     //visible, virtual, general, allowedValues
        }

        /// <summary>
        /// Maps a signal index to a KNX DPT label. General signals use indices 0..14 and group
        /// signals use 0..133. Any index outside the table returns an empty string rather than
        /// throwing. The indices must stay aligned with GetAllowedValues, because CreateKNXMEObject
        /// feeds the same idxSignal to both. For example, group signal 88 gives "9.001: temperature
        /// (C)" here and "Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC" there.
        /// </summary>
        private string GetDPTString(int idxSignal, Boolean isGeneral)
        {
            if (isGeneral)
            {
                // General-signal table, chosen when the caller passes true (CreateKNXMEObject does
                // so when idxUnit is -1).
                switch (idxSignal)
                {
                    case 0: return "1.005: alarm";
                    case 1: return "1.015: reset";
                    case 2: return "1.001: switch";
                    case 3: return "20.105: HVAC ContrMode";
                    // Entries with a "5.x" label carry no specific subtype. The matching
                    // allowed-values entries list enumerated codes for these indices instead of a
                    // numeric range.
                    case 4: return "5.x";
                    case 5: return "5.x";
                    case 6: return "5.x";
                    case 7: return "5.x";
                    case 8: return "5.010: counter pulses (0..255)";
                    case 9: return "5.010: counter pulses (0..255)";
                    case 10: return "1.001: switch";
                    case 11: return "5.010: counter pulses (0..255)";
                    case 12: return "1.001: switch";
                    case 13: return "1.001: switch";
                    case 14: return "9.001: temperature (C)";
                    default: return "";
                }
            }
            else
                switch (idxSignal)
                {
                    // Indices 0 and 1 both map to switch, and many later indices also come in
                    // pairs. In the allowed-values table, the second index of such a pair often
                    // describes a status value (for example 12 "Set auto mode" and 13 "Auto mode
                    // active"), but the DPT is the same for both.
                    case 0: return "1.001: switch";
                    case 1: return "1.001: switch";
                    case 2: return "20.105: HVAC ContrMode";
                    case 3: return "20.105: HVAC ContrMode";
                    case 4: return "5.x";
                    case 5: return "5.x";
                    case 6: return "5.x";
                    case 7: return "5.x";
                    case 8: return "1.100: cooling/heating";
                    case 9: return "1.100: cooling/heating";
                    case 10: return "5.001: percentage (0..100%)";
                    case 11: return "5.001: percentage (0..100%)";
                    case 12: return "1.001: switch";
                    case 13: return "1.001: switch";
                    case 14: return "1.001: switch";
                    case 15: return "1.001: switch";
                    case 16: return "1.001: switch";
                    case 17: return "1.001: switch";
                    case 18: return "1.001: switch";
                    case 19: return "1.001: switch";
                    case 20: return "1.001: switch";
                    case 21: return "1.001: switch";
                    case 22: return "1.001: switch";
                    case 23: return "1.001: switch";
                    case 24: return "1.001: switch";
                    case 25: return "1.001: switch";
                    case 26: return "1.001: switch";
                    case 27: return "1.001: switch";
                    case 28: return "5.x";
                    case 29: return "5.x";
                    case 30: return "1.001: switch";
                    case 31: return "1.001: switch";
                    case 32: return "1.001: switch";
                    case 33: return "1.001: switch";
                    case 34: return "1.001: switch";
                    case 35: return "1.001: switch";
                    case 36: return "5.x";
                    case 37: return "5.x";
                    case 38: return "1.001: switch";
                    case 39: return "1.001: switch";
                    case 40: return "1.001: switch";
                    case 41: return "1.001: switch";
                    case 42: return "1.001: switch";
                    case 43: return "1.001: switch";
                    case 44: return "1.001: switch";
                    case 45: return "1.001: switch";
                    case 46: return "1.001: switch";
                    // The switch-type block from 60 to 69 pairs set commands with their status
                    // entries for fan speeds 1..4. It then ends with the manual/auto entries at 68
                    // and 69.
                    case 47: return "1.001: switch";
                    case 48: return "5.010: counter pulses (0..255)";
                    case 49: return "5.010: counter pulses (0..255)";
                    case 50: return "5.010: counter pulses (0..255)";
                    case 51: return "5.010: counter pulses (0..255)";
                    case 52: return "5.010: counter pulses (0..255)";
                    case 53: return "5.010: counter pulses (0..255)";
                    case 54: return "5.001: percentage (0..100%)";
                    case 55: return "5.001: percentage (0..100%)";
                    case 56: return "5.001: percentage (0..100%)";
                    case 57: return "5.001: percentage (0..100%)";
                    case 58: return "5.001: percentage (0..100%)";
                    case 59: return "5.001: percentage (0..100%)";
                    case 60: return "1.001: switch";
                    case 61: return "1.001: switch";
                    case 62: return "1.001: switch";
                    case 63: return "1.001: switch";
                    case 64: return "1.001: switch";
                    case 65: return "1.001: switch";
                    case 66: return "1.001: switch";
                    case 67: return "1.001: switch";
                    case 68: return "1.001: switch";
                    case 69: return "1.001: switch";
                    case 70: return "5.010: counter pulses (0..255)";
                    case 71: return "5.010: counter pulses (0..255)";
                    case 72: return "5.001: percentage (0..100%)";
                    case 73: return "5.001: percentage (0..100%)";
                    case 74: return "1.001: switch";
                    case 75: return "1.001: switch";
                    case 76: return "1.001: switch";
                    case 77: return "1.001: switch";
                    case 78: return "1.001: switch";
                    case 79: return "1.001: switch";
                    case 80: return "1.001: switch";
                    case 81: return "1.001: switch";
                    case 82: return "1.001: switch";
                    case 83: return "1.001: switch";
                    case 84: return "1.001: switch";
                    case 85: return "1.001: switch";
                    case 86: return "1.001: switch";
                    case 87: return "1.001: switch";
                    // Indices 88 to 93 are all labelled temperature. The matching allowed-values
                    // ranges differ, for example 19..30/17..28 ºC for 88–89, 5..90 ºC for 90–91
                    // and 0.0..99.9 for 92–93.
                    case 88: return "9.001: temperature (C)";
                    case 89: return "9.001: temperature (C)";
                    case 90: return "9.001: temperature (C)";
                    case 91: return "9.001: temperature (C)";
                    case 92: return "9.001: temperature (C)";
                    case 93: return "9.001: temperature (C)";
                    case 94: return "5.x";
                    case 95: return "5.x";
                    case 96: return "1.002: boolean";
                    case 97: return "1.002: boolean";
                    case 98: return "1.002: boolean";
                    case 99: return "1.002: boolean";
                    case 100: return "1.002: boolean";
                    case 101: return "1.002: boolean";
                    case 102: return "1.002: boolean";
                    case 103: return "1.002: boolean";
                    // The only entry with the 13.100 time-lag label. Its allowed-values text gives
                    // the range 0..65535.
                    case 104: return "13.100: time lag (s)";
                    case 105: return "1.005: alarm";
                    case 106: return "8.x";
                    case 107: return "1.015: reset";
                    case 108: return "5.x";
                    case 109: return "1.003: enable";
                    case 110: return "1.003: enable";
                    case 111: return "9.001: temperature (C)";
                    case 112: return "9.001: temperature (C)";
                    case 113: return "9.001: temperature (C)";
                    case 114: return "9.001: temperature (C)";
                    case 115: return "9.001: temperature (C)";
                    case 116: return "9.001: temperature (C)";
                    case 117: return "9.001: temperature (C)";
                    case 118: return "9.001: temperature (C)";
                    case 119: return "9.001: temperature (C)";
                    case 120: return "9.001: temperature (C)";
                    case 121: return "9.001: temperature (C)";
                    case 122: return "9.001: temperature (C)";
                    case 123: return "9.001: temperature (C)";
                    case 124: return "9.001: temperature (C)";
                    case 125: return "9.001: temperature (C)";
                    case 126: return "9.001: temperature (C)";
                    case 127: return "9.001: temperature (C)";
                    case 128: return "9.001: temperature (C)";
                    case 129: return "9.001: temperature (C)";
                    case 130: return "9.001: temperature (C)";
                    case 131: return "9.001: temperature (C)";
                    // Case order has no effect in a switch. 133 and 132 appear in reverse order
                    // and each still returns its own label.
                    case 133: return "1.015: reset";
                    case 132: return "1.005: alarm";
                    default: return "";
                }
        }
        /// <summary>
        /// Resolves the group address for a (controller, group, signal) triple. An entry in
        /// defaultGAList takes priority. If several entries match, FindIndex returns the first, so
        /// later duplicates are never used. With no match, the computed default from
        /// GetDefaultGAValue is returned. General signals reach this method with groupIdx set to
        /// -1, so list entries for them must also store -1.
        /// </summary>
        private string GetKNXAddressInOrder(int g50Index, int groupIdx, int signalIdx)
        {
            int foundIndex = defaultGAList.FindIndex(x => (x.controllerIdx == g50Index && x.groupIdx == groupIdx && x.signalIdx == signalIdx));
            if (foundIndex != -1)
            {
                return defaultGAList[foundIndex].groupAddress;
            }
            return GetDefaultGAValue(g50Index, groupIdx, signalIdx);
        }

        /// <summary>
        /// Collects visible column indices for both protocols into one list. The internal protocol
        /// is queried with offset 0. apos is then advanced by mInternal.columnsCount before the
        /// external query, so the external side gets a starting offset past the internal columns.
        /// For example, with 12 internal columns the external call receives 12.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> selColumns = new List<int>();
            int apos = 0;
            mInternal.GetVisibleColumns(selColumns, apos);
            apos += mInternal.columnsCount;
            mExternal.GetVisibleColumns(selColumns, apos);
            return selColumns;
        }

        /// <summary>
        /// Returns the extra grid columns for this project type. ConversionsEnabled returns false
        /// in this class, so the early return always runs here and the list comes back empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> dynCol = new List<DataGridViewColumn>();

            DataGridViewCell cell = new DataGridViewTextBoxCell();

            if (!ConversionsEnabled())
            {
                return dynCol;
            }

            // The conversions column is built hidden and editable. It is sortable and uses a plain
            // text-box cell as its template, with its header and tooltip taken from resources.
            DataGridViewTextButtonColumn cname = new DataGridViewTextButtonColumn();
            cname.Name = Properties.Resources.column_conversions;
            cname.ReadOnly = false;
            cname.Width = SIG_KNX_ME_C_VANEPOS_POS3;
            cname.SortMode = DataGridViewColumnSortMode.Automatic;
            cname.Visible = false;
            cname.CellTemplate = cell;
            cname.ToolTipText = Properties.Resources.column_conversionTooltip;
            dynCol.Add(cname);
            return dynCol;
        }


        /// <summary>
        /// Copies the internal KNX settings from mInternal into the HVAC configuration form. The
        /// form must be a frmInternalKNX_HVAC, or the cast throws. autocheckNode is true while the
        /// controls are being set and is cleared once they are, so anything that reads it during
        /// the load sees true.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX_HVAC aux = (frmInternalKNX_HVAC)_form;
            aux.autocheckNode = true;
            // The physical address is stored in mInternal in numeric form. It is shown as text
            // through the shared KNX converter.
            aux.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            aux.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;

            // Adds the legacy ME base DPT entry to the combo box before the selection is set.
            // SelectedIndex is the selDPT enum value cast to int, so the enum order must match the
            // order of the combo items.
            aux.cb_opModeBaseDPT.Items.Add(JalvirixME.GetDPTDescription(Base_DPT_HVAC.DPT_5X_LEG_ME));
            aux.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.selDPT;
            aux.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.dpt1100Enabled;
            aux.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.dpt5001Enabled;
            aux.cb_opModeSetback.Checked = mInternal.operatingModeConfig.enableSetback;
            aux.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.bitControl;
            aux.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.bitStatus;

            aux.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.enabled;

            // Fan speed and vane position follow the same pattern. Each has a DPT combo box
            // indexed by its enum value, an auto checkbox and separate bit-control and bit-status
            // checkboxes.
            aux.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.dpt;
            aux.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.autoEnabled;
            aux.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.bitControl;
            aux.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.bitStatus;

            aux.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.dpt;
            aux.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.autoEnabled;
            aux.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.bitControl;
            aux.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.bitStatus;

            aux.autocheckNode = false;
        }

        /// <summary>
        /// Delegates the whole external form load to mExternal. It passes the communication object
        /// kept from InitializeComms, which is null if that has not run yet.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalME aux = (frmExternalME)_form;
            mExternal.LoadFormOptions(aux, _mComm);
        }

        /// <summary>
        /// Works out the next value of a flag-button cell. Only internal columns (index below
        /// mInternal.columnsCount) cycle through mInternal.GetNextFlagValue. Every other column
        /// gets a two-space string. The value is cast directly to string, so a non-string cell
        /// value throws.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string s = "  ";
            string strvalue = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                s = mInternal.GetNextFlagValue(strvalue, columnIndex);
            }
            return s;
        }

        /// <summary>
        /// Stores the communication object first, so later calls such as LoadExternalConfigOptions
        /// can use it. It then wires the object into the external form and passes the licence
        /// limits for controllers and groups taken from mExternal.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalME aux = (frmExternalME)_form;
            _mComm = commObject;
            aux.InitializeComms(_mComm);
            aux.InitializeLicense(mExternal.maxControllers, mExternal.maxGroups);
        }

        /// <summary>
        /// Write permission for a row is decided by each protocol on its own: the internal side
        /// here, and the external side in the method below.
        /// </summary>
        public override Boolean CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override Boolean CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // hide BACnet controls
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            // Each call adds one more subscription to the control's AutoEnumKNX event, so the
            // handler runs once for every call made on the same control.
            control.AutoEnumKNX += this.AutoEnumKNX;
            return control;
        }

        /// <summary>
        /// Handles an auto-enumeration request from the signals tab. The sender object carries the
        /// start address, the increment and the level. The first event argument is the grid's
        /// selected-cell collection. Both casts throw if the event is raised with other types.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct aux = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection multi = (DataGridViewSelectedCellCollection)e.Args[0];

            // mInternal assigns group addresses to the selected cells and reports whether anything
            // changed. Only a true result marks the project as needing a save, so a request that
            // changes nothing leaves the save state alone.
            bool needSaveProject = mInternal.AutoEnumGroupAddresses(aux.startAddress, aux.increment, aux.level, multi, mInternal.columnsCount);
            if (!needSaveProject)
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Decides whether a column accepts one edit applied to many selected rows. Internal
        /// columns ask mInternal, and the following block of external columns asks mExternal with
        /// the same absolute column index. For example, with 10 internal and 5 external columns,
        /// column 12 goes to mExternal as 12. Any column past both ranges allows multi-change by
        /// default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMulti = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowMulti = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                allowMulti = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return allowMulti;
        }

        /// <summary>
        /// Every object counts as enabled in this project type, whatever its id.
        /// </summary>
        public override Boolean IsEnabledObject(int objectID)
        {
            return true;
        }


        /// <summary>
        /// The result is exactly mInternal's answer for the cell. The external protocol is not
        /// consulted.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            bool thisVal = mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex);
            if (!thisVal)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rows are fixed because objects come from the controller and group configuration rather
        /// than from user-added rows.
        /// </summary>
        public override bool IsFixedRows()
        {
            return true;
        }

        /// <summary>
        /// Flags are not fixed, so flag cells stay editable. Their next value is supplied through
        /// GetButtonValue.
        /// </summary>
        public override bool IsFixedFlags()
        {
            return false;
        }

        /// <summary>
        /// Import is turned off for this project type.
        /// </summary>
        public override Boolean ImportAvailable()
        {
            return false;
        }

        /// <summary>
        /// Turning conversions off also causes GetSpecificColumnHeaders to return no columns.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// Builds the allowed-values tooltip for an external object from its signal index and its
        /// group's type. A groupID of -1 marks a general signal, which has no group entry, so the
        /// IC group type is used in its place. objIndex must be a valid index into _meObjects, and
        /// g50ID and groupID must point to existing entries.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            MEObject obj = mExternal._meObjects[objIndex];
            MEGroupType type;
            if (obj.groupID != -1)
            {
                type = mExternal._g50List[obj.g50ID].groups[obj.groupID].type;
            }
            else
            {
                type = MEGroupType.IC;
            }
            return JalvirixME.GetSignalAllowedValues(obj.signalIndex, type);
        }

        /// <summary>
        /// Builds the internal tooltip from the ME object at the same row index. Its groupID and
        /// signalSpecIndex go to the same allowed-values table that CreateKNXMEObject used. A
        /// groupID of -1 therefore selects the general-signal entries.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)        {
            MEObject obj = mExternal._meObjects[objIndex];
            return GetAllowedValues(obj.groupID, obj.signalSpecIndex);
        }

        /// <summary>
        /// Returns a readable hint of the values a signal accepts. groupId -1 selects the general
        /// table (indices 0..14). Any other group id selects the group table (indices 0..133),
        /// whatever the group number. Unknown indices return an empty string. Indices must match
        /// GetDPTString, for example general signal 14 is "9.001: temperature (C)" here shown as
        /// "5..90 ºC".
        /// </summary>
        private string GetAllowedValues(int groupId, int signalSpecIndex)
        {
            if (groupId == -1)
            {
                switch (signalSpecIndex)
                {
                    case 0: return "0-Ok, 1-Communication error";
                    case 1: return "1-Reset the errors";
                    case 2: return "0-Off, 1-On";
                    case 3: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case 4: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
                    case 5: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
                    case 6: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                    case 7: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                    case 8: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
                    case 9: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
                    case 10: return "1-Set auto fan; 0-Stop auto fan";
                    case 11: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
                    case 12: return "1-Set auto vane; 0-Stop auto vane";
                    case 13: return "1-Set swing vane; 0-Stop swing vane";
                    case 14: return "5..90 ºC";
                    default: return "";
                }
            }

            // Group-signal hints. Many indices come in pairs, where the first describes the
            // command value and the second the status value for the same function.
            switch (signalSpecIndex)
            {
                case 0: return "0-Off, 1-On";
                case 1: return "0-Off, 1-On";
                case 2: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                case 3: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                case 4: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
                case 5: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
                case 6: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
                case 7: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
                case 8: return "0-Cool, 1-Heat";
                case 9: return "0-Cool, 1-Heat";
                case 10: return "0%-Off, 1%-100%-On+Heat";
                case 11: return "0%-Off, 1%-100%-On+Cool";
                case 12: return "1-Set auto mode";
                case 13: return "1-Auto mode active, 0-Auto mode not active";
                case 14: return "1-Set heat mode";
                case 15: return "1-Heat mode active, 0-Heat mode not active";
                case 16: return "1-Set cool mode";
                case 17: return "1-Cool mode active, 0-Cool mode not active";
                case 18: return "1-Set fan mode";
                case 19: return "1-Fan mode active, 0-Fan mode not active";
                case 20: return "1-Set dry mode";
                case 21: return "1-Dry mode active, 0-Dry mode not active";
                case 22: return "1-Auto heat mode active, 0-Auto heat mode not active";
                case 23: return "1-Auto cool mode active, 0-Auto cool mode not active";
                case 24: return "1-Set setback mode";
                case 25: return "1-Setback mode active, 0-Setback mode not active";
                case 26: return "1-Setbackheat mode active, 0-Setbackheat mode not active";
                case 27: return "1-Setbackcool mode active, 0-Setbackcool mode not active";
                case 28: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                case 29: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                case 30: return "1-Set LC_auto mode";
                case 31: return "1-LC_auto mode active, 0-LC_auto mode not active";
                case 32: return "1-Set heat recovery mode";
                case 33: return "1-Heat recovery mode active, 0-Heat recovery mode not active";
                case 34: return "1-Set bypass mode";
                case 35: return "1-Bypass mode active, 0-Bypass mode not active";
                case 36: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                case 37: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                case 38: return "1-Set hot water mode";
                case 39: return "1-Hot water mode active, 0-Hot water mode not active";
                case 40: return "1-Set heating mode";
                case 41: return "1-Heating mode active, 0-Heating mode not active";
                case 42: return "1-Set cooling mode";
                case 43: return "1-Cooling mode active, 0-Cooling mode not active";
                case 44: return "1-Set heating_eco mode";
                case 45: return "1-Heating_Eco mode active, 0-Heating_Eco mode not active";
                case 46: return "1-Set anti_freeze mode";
                case 47: return "1-Anti_Freeze mode active, 0-Anti_Freeze mode not active";
                case 48: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
                case 49: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
                case 50: return "1-Speed 1, 2-Speed 2, 3-Speed 3";
                case 51: return "1-Speed 1, 2-Speed 2, 3-Speed 3";
                case 52: return "1-Speed 1, 2-Speed 2";
                case 53: return "1-Speed 1, 2-Speed 2";
                // Threshold entries for percentage fan speeds come in pairs. The even index gives
                // the input ranges that are accepted, and the odd index gives the fixed values
                // reported back. For example, 54 lists four ranges, and 55 lists 25%, 50%, 75% and
                // 100%.
                case 54: return "Threshold (0..37%, 38..62%, 63..87%, 88..100%)";
                case 55: return "Threshold (25%, 50%, 75%, 100%)";
                case 56: return "Threshold (0..49%, 50..82%, 83..100%)";
                case 57: return "Threshold (33%, 67%, 100%)";
                case 58: return "Threshold (0..74%, 75..100%)";
                case 59: return "Threshold (50%, 100%)";
                case 60: return "1-Set fan speed 1";
                case 61: return "1-Speed 1 active, 0-Speed 1 not active";
                case 62: return "1-Set fan speed 2";
                case 63: return "1-Speed 2 active, 0-Speed 2 not active";
                case 64: return "1-Set fan speed 3";
                case 65: return "1-Speed 3 active, 0-Speed 3 not active";
                case 66: return "1-Set fan speed 4";
                case 67: return "1-Speed 4 active, 0-Speed 4 not active";
                case 68: return "0-Manual; 1-Auto";
                case 69: return "0-Manual; 1-Auto";
                case 70: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
                case 71: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
                // The vane percentage pair follows the same threshold pattern with five positions:
                // input bands at 72 and reported values in steps of 20% at 73.
                case 72: return "Threshold (0..30%, 31..50%, 51..70%, 71..90%, 91..100%)";
                case 73: return "Threshold (20%, 40%, 60%, 80%, 100%)";
                case 74: return "1-Set auto vane, 0-Stop auto vane";
                case 75: return "1-Vane auto active, 0-Vane auto not active";
                case 76: return "1-Set horizontal vane";
                case 77: return "1-Vane horizontal active, 0-Vane horizontal not active";
                case 78: return "1-Set position-2 vane";
                case 79: return "1-Vane position-2 active, 0-Vane position-2 not active";
                case 80: return "1-Set position-3 vane";
                case 81: return "1-Vane position-3 active, 0-Vane position-3 not active";
                case 82: return "1-Set position-4 vane";
                case 83: return "1-Vane position-4 active, 0-Vane position-4 not active";
                case 84: return "1-Set vertical vane";
                case 85: return "1-Vane vertical active, 0-Vane vertical not active";
                case 86: return "1-Set swing vane; 0-Stop swing vane";
                case 87: return "1-Vane swing active, 0-Vane swing not active";
                case 88: return "Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC";
                case 89: return "Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC";
                case 90: return "5..90 ºC";
                case 91: return "5..90 ºC";
                case 92: return "0.0..99.9";
                case 93: return "0.0..99.9";
                case 94: return "0-Off, 1-Low, 2-High";
                case 95: return "0-Off, 1-Low, 2-High";
                case 96: return "0-Enabled, 1-Disabled";
                case 97: return "0-Enabled, 1-Disabled";
                case 98: return "0-Enabled, 1-Disabled";
                case 99: return "0-Enabled, 1-Disabled";
                case 100: return "0-Enabled, 1-Disabled";
                case 101: return "0-Enabled, 1-Disabled";
                case 102: return "0-Enabled, 1-Disabled";
                case 103: return "0-Enabled, 1-Disabled";
                case 104: return "0..65535";
                case 105: return "0-No error; 1-Group error";
                case 106: return "Number of the error code (XXXX)";
                case 107: return "1-Reset the error";
                // The group-type hint lists type codes by name. These names match the MEGroupType
                // names that GetExternalDiagnosticTooltip uses, such as IC.
                case 108: return "0-IC, 1-KIC, 2-AIC, 3-LC, 4-FU, 5-BU, 6-WH, 7-CEh";
                case 109: return "1-Enable, 0-Disable";
                case 110: return "1-Enable, 0-Disable";
                case 111: return "4.5..90ºC";
                case 112: return "4.5..90ºC";
                case 113: return "4.5..90ºC";
                case 114: return "4.5..90ºC";
                case 115: return "4.5..90ºC";
                case 116: return "4.5..90ºC";
                case 117: return "4.5..90ºC";
                case 118: return "4.5..90ºC";
                case 119: return "4.5..90ºC";
                case 120: return "4.5..90ºC";
                case 121: return "4.5..90ºC";
                case 122: return "4.5..90ºC";
                case 123: return "4.5..90ºC";
                case 124: return "4.5..90ºC";
                case 125: return "4.5..90ºC";
                case 126: return "4.5..90ºC";
                case 127: return "4.5..90ºC";
                case 128: return "4.5..90ºC";
                case 129: return "4.5..90ºC";
                case 130: return "4.5..90ºC";
                case 131: return "0.0..99.9";
                // As in the DPT table, 133 is listed before 132. Each index still returns its own
                // hint.
                case 133: return "1: Reset the filter";
                case 132: return "0-Ok, 1-Dirty";
                default: return "";
            }

        }
    }
}
