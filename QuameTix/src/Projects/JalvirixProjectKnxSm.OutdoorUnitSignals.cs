/*
 * Keeps the outdoor-unit signal rows in step with which enabled units use which outdoor unit, and
 * connects the project grid to its internal KNX protocol (mInternal) and external SM protocol
 * (mExternal). UpdateOUSignals and InitializeOUSignals decide which outdoor units need rows.
 * CreateOUSignals shifts config ids in both protocols, inserts one internal and one external
 * object at a chosen config id, then re-sorts both object lists by config id. The grid lays out
 * internal columns first and external columns after them, so column indexes below
 * mInternal.columnsCount go to mInternal and the next mExternal.columnsCount go to mExternal,
 * offset down. Most of the remaining overrides forward to one protocol or return a fixed answer.
 */
namespace QuameTix.Projects
{
    using QuameTix.Protocols;
    using QuameTix.Protocols.KNX;
    using QuameTix.Protocols.KNX.Internal.HVAC;
    using QuameTix.Protocols.SM;
    using SelroTor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        /// <summary>
        /// Decides from the other units whether the old outdoor unit's rows go and the new one's
        /// are made. For example, unit 2 moves from OU 1 to OU 3 while enabled unit 5 is still on
        /// OU 1: the OU 1 rows stay, and OU 3 rows are added only if no other enabled unit is
        /// already on OU 3. Deletion does not depend on whether the current unit is enabled.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            // Add Signals if there is no other unit using the new OU
            bool shouldAdd = true;
            // Delete Signals if there is no other unit using the old OU
            bool shouldDelete = true;

            // A disabled unit gets no outdoor-unit rows of its own, though its old outdoor unit's
            // rows can still be removed.
            if (!mExternal._unitList[currentUnit].enabled)
            {
                shouldAdd = false;
            }
            // Check if other units use the same OU
            foreach (SMUnit unit in this.mExternal._unitList)
            {
                // The current unit is skipped, so its own earlier outdoor unit does not block the
                // deletion.
                if (unit.idx == currentUnit)
                    continue;
                if (unit.enabled)
                {
                    if (unit.outdoorUnit == oldOUIndex)
                    {
                        shouldDelete = false;
                    }
                    if (unit.outdoorUnit == newOUIndex)
                    {
                        shouldAdd = false;
                    }
                }
            }

            if (shouldDelete)
            {
                // No Enabled devices use the oldOUIndex. 
                // Delete the OU Signals
                foreach (SMObject obj in this.mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    // The matches are copied with ToList before the loop, so DeleteObject can
                    // change _smObjects while the loop runs. Going from the highest configID down
                    // means that, if a deletion renumbers later rows, rows still waiting to be
                    // deleted are not affected.
                    DeleteObject(obj.configID);
                }
            }

            if (shouldAdd)
            {
                // New unit is enabled. Create OU signals
                List<SMObject> ouObjs = this.mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1).ToList();
                // Outdoor-unit rows are those with unitID -1 and a real OUid. A new block goes
                // straight after the last of them: with OU rows at configIDs 0 and 1, the new rows
                // start at 2. With none, the rows are appended at the end of the list.
                if (ouObjs.Count > 0)
                {
                    // The copy is only used to read the highest configID.
                    SMObject lastOuObj = new SMObject(ouObjs.OrderByDescending(x => x.configID).First());
                    CreateOUSignals(newOUIndex, lastOuObj.configID + 1);
                }
                else
                {
                    CreateOUSignals(newOUIndex, this.mExternal._smObjects.Count);
                }
            }
        }

        /// <summary>
        /// One internal and one external object are made per outdoor unit, so internalCount is 1.
        /// Both protocols get the same IncrementIdxConfig call before the insert, which keeps their
        /// config ids aligned. The lists are then re-sorted, and the next free id is returned: an
        /// offset of 5 returns 6.
        /// </summary>
        public int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int internalCount = 1;
            this.mInternal.IncrementIdxConfig(configIDOffset - 1, internalCount);
            this.mExternal.IncrementIdxConfig(configIDOffset - 1, internalCount);
            this.CreateThisOUSignals(ouIndex, configIDOffset);
            this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            this.mExternal._smObjects = this.mExternal._smObjects.OrderBy(x => x.configID).ToList();
            return configIDOffset + internalCount;
        }

        /// <summary>
        /// Makes one block of outdoor-unit rows for each distinct outdoor unit used by an enabled
        /// unit. For example, units on OU 0, 0 and 2 give [0, 2].
        /// </summary>
        private void InitializeOUSignals()
        {
            // Get a list of the Outdoor Units that are being used
            // Create signals for those units if needed
            List<int> ouUsed = this.mExternal._unitList.Where(x => x.enabled).Select(x => x.outdoorUnit).Distinct().ToList();
            for (int i = 0; i < ouUsed.Count; i++)
            {               
                // This is queried again on each pass because the previous pass added a row, so
                // each block lands after the last one.
                List<SMObject> objects = this.mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1).ToList();
                if (objects.Count > 0)
                {
                    SMObject lastOuObj = new SMObject(objects.OrderByDescending(x => x.configID).First());
                    CreateOUSignals(ouUsed[i], lastOuObj.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouUsed[i], this.mExternal._smObjects.Count);
                }
            }
        }

        /// <summary>
        /// With configID -1, the internal id is the count of KNX objects and the external id is the
        /// count of SM objects, which can differ. Any other value gives both objects the same
        /// configID.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {
            int id;
            if (configID == -1)
            {
                id = this.mInternal._knxObjects.Count;
            }
            else
            {
                id = configID;
            }

            // Create OU Internal 
            this.CreateKNXSMObject(-1, ouIndex, 0, id++, true, true, 0, true, false, -1, false);
            
            if (configID == -1)
            {
                id = this.mExternal._smObjects.Count;
            }
            else
            {
                id = configID;
            }
            // Create OU External
            this.mExternal.CreateSMObject(id, id++, -1, true, true, true, 0, 0, ouIndex, -1, false);
        }

        /// <summary>
        /// External column positions continue after the internal ones: with 10 internal columns,
        /// the first external column is reported from index 10.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int firstVisible = 0;
            mInternal.GetVisibleColumns(visibleCols, firstVisible);
            firstVisible = firstVisible + mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, firstVisible);
            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> add = new List<DataGridViewColumn>();
            // ConversionsEnabled below returns false, so this list stays empty here.
            if (ConversionsEnabled())
            {
                add.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return add;
        }

        /// <summary>
        /// Groups a group-address string with three integer indexes.
        /// </summary>
        private struct GroupAddressSM
        {
            public string groupAddress;
            public int IU;
            public int OU;
            public int signalIdx;
        }
        
        /// <summary>
        /// autocheckNode is true only while the controls are filled and is set back to false at the
        /// end. The operating-mode setback option and its label are hidden for this project.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX_HVAC form = (frmInternalKNX_HVAC)_form;
            form.autocheckNode = true;

            form.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            form.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
            //HideControlElements
            form.cb_opModeSetback.Visible = false;
            form.label20.Visible = false;

            // A DPT entry is added to the combo on every call. The selected indexes below are enum
            // values cast directly to combo positions.
            form.cb_opModeBaseDPT.Items.Add(JalvirixSM.GetDPTDescription(Base_Dpt_Hvac.DPT_5X_LEG_ME));
            form.cb_opModeBaseDPT.SelectedIndex = (int)this.mInternal.operatingModeConfig.OpmodeDpt;
            form.cb_opModeDPT1001.Checked = this.mInternal.operatingModeConfig.Dpt1100Enabled;
            form.cb_opModeDPT5001.Checked = this.mInternal.operatingModeConfig.Dpt5001Enabled;
            form.cb_opModeSetback.Checked = this.mInternal.operatingModeConfig.EnableSetback;
            form.cb_opModeBitControl.Checked = this.mInternal.operatingModeConfig.BitControlEnabled;
            form.cb_opModeBitStatus.Checked = this.mInternal.operatingModeConfig.BitStatusEnabled;

            form.cb_tempSensorEnabled.Checked = this.mInternal.tempSensorConfig.Enabled;

            form.cb_fanSpeedDPT.SelectedIndex = (int)this.mInternal.fanSpeedConfig.DptValue;
            form.cb_fanSpeedAutoEnabled.Checked = this.mInternal.fanSpeedConfig.AutoEnabled;
            form.cb_fanSpeedBitControl.Checked = this.mInternal.fanSpeedConfig.BitControlEnabled;
            form.cb_fanSpeedBitStatus.Checked = this.mInternal.fanSpeedConfig.BitStatusEnabled;

            form.cb_vanePositionDPT.SelectedIndex = (int)this.mInternal.vanePositionConfig.DptValue;
            form.cb_vanePosAutoEnabled.Checked = this.mInternal.vanePositionConfig.AutoEnabled;
            form.cb_vanePositionBitControl.Checked = this.mInternal.vanePositionConfig.BitControlEnabled;
            form.cb_vanePositionBitStatus.Checked = this.mInternal.vanePositionConfig.BitStatusEnabled;
            form.autocheckNode = false;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;
            this.mExternal.LoadFormOptions(form, this._mComm);
        }

        /// <summary>
        /// Only internal columns cycle a flag value; any other column gets the two-space default.
        /// The value must be a string, or the cast throws.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string result = "  ";
            string curValue = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.GetNextFlagValue(curValue, columnIndex);
            }
            return result;
        }

        /// <summary>
        /// The comm object is stored before the form is initialized with it, and the license limit
        /// comes from mExternal.maxUnits.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;
            this._mComm = commObject;
            form.InitializeComms(this._mComm);
            form.InitializeLicense(this.mExternal.maxUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return this.mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return this.mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides the BACnet naming and enumeration controls and wires the KNX auto-enumeration
        /// event to AutoEnumKNX.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;
            control.AutoEnumKNX += new EventHandler<MyEventArgs>(this.AutoEnumKNX);
            return control;
        }

        /// <summary>
        /// The sender carries the start address, increment and level, and e.Args[0] carries the
        /// selected cells. If the protocol rejects the enumeration, nothing is stored and nothing
        /// is marked as needing a save.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct enumArgs = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if(!this.mInternal.AutoEnumGroupAddresses(enumArgs.StartAddress, enumArgs.Increment, enumArgs.Level, selectedCells, this.mInternal.columnsCount))
            {
                return;
            }
            foreach (DataGridViewCell cell in selectedCells)
            {
                // Cell 0 shows a 1-based row number: a row showing 7 stores index 6. Selecting
                // several cells in one row stores that row again for each cell.
                this.StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value)-1);
            }
            this.UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Columns past both protocols allow multi-change by default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;
            if (columnIndex < this.mInternal.columnsCount)
            {
                result = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < this.mInternal.columnsCount + this.mExternal.columnsCount)
            {
                result = this.mExternal.CheckColumnMultiselect(columnIndex - this.mInternal.columnsCount);
            }
            return result;
        }

        public override bool IsEnabledObject(int objectID)
        {
            return true;
        }

        /// <summary>
        /// Only the internal protocol takes part in this check.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            return true;
        }

        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) < new Version("1.0.4.0"))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                QuameTix.JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            SMObject obj = new SMObject(this.mExternal._smObjects[objIndex]);
            return JalvirixSM.GetSignalAllowedValues(obj.signalIndex, obj.OUid, obj.unitID);
        }

        /// <summary>
        /// The indexes passed on are read from the SM object at objIndex.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            SMObject obj = new SMObject(this.mExternal._smObjects[objIndex]);
            return this.GetAllowedValues(obj.unitID, obj.OUid, obj.signalSpecIndex);
        }

        /// <summary>
        /// A border is drawn where the unitID changes between the two rows. cfgID equal to the
        /// count means one past the last row, so no border; any other bad index is logged and also
        /// gives no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == this.mExternal._smObjects.Count)
                {
                    return false;
                }
                if (this.mExternal._smObjects[cfgID].unitID != this.mExternal._smObjects[lastIndex].unitID)
                {
                    return true;
                }
                return false;
            }
            catch(Exception ex)
            {
                QuameTix.JalvirixLog.WriteError(ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// rowValidation is discarded. A column outside both ranges is accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rowValidation;
            if (colIndex < this.mInternal.columnsCount)
            {
                return this.mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation, null);
            }
            else if ((colIndex >= this.mInternal.columnsCount) && (colIndex < this.mInternal.columnsCount + this.mExternal.columnsCount))
            {
                return this.mExternal.CheckAllowedValue(colIndex - this.mInternal.columnsCount, formattedValue, out errorMessage, out rowValidation, null);
            }
            return true;
        }

        /// <summary>
        /// With HideDisabledRows set, a row shows only when its SM object belongs to an enabled
        /// device; otherwise every row shows.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = this.mExternal.IsEnabledDevice(this.mExternal._smObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
