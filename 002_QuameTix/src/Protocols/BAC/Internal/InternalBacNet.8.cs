using QuameTix.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.JalvirixUtils;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// This drops every notification reference whose value no longer matches the bacInstance of
        /// any entry in _NCList. Valid references are left as they are.
        /// </summary>
        internal void UpdateAllNCIndexes()
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.NotificationIndex = GetNCIndex(tempobj.NotificationIndex);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_NC;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                if (tempobj.NotificationIndex == -1)
                {
                    cellModificationModel.NewValue = "-";
                }
                else
                {
                    cellModificationModel.NewValue = tempobj.NotificationIndex.ToString();
                }
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }
        /// <summary>
        /// -1 passes straight through. Any other value is kept only if some notification class has
        /// that bacInstance, and otherwise becomes -1.
        /// </summary>
        private int GetNCIndex(int currentNC)
        {
            if (currentNC == -1) return -1;

            if (_NCList.FindIndex(x => x.bacInstance == currentNC) > -1)
            {
                return currentNC;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// This returns -1 if ncIndex is -1 or appears in deletedNC, and otherwise returns ncIndex
        /// unchanged. With an empty deletedNC, the loop never runs and the input is returned as is,
        /// including -1.
        /// </summary>
        private int CalculateNCTIndexAfterDeleting(int ncIndex, List<int> deletedNC)
        {
            for (int i = 0; i < deletedNC.Count; i++)
            {
                if (ncIndex == -1 || ncIndex == deletedNC[i])
                {
                    return -1;
                }
            }
            return ncIndex;
        }

        /// <summary>
        /// State tables are matched by position, so deleting rows shifts later indexes down. Each
        /// step compares against the value after earlier shifts. Example: lutIndex 5 with
        /// rowsDeleted [1, 3] becomes 4 after row 1 and then 3 after row 3. A direct hit returns
        /// -1.
        /// </summary>
        private int CalculateLUTIndexAfterDeleting(int lutIndex, List<int> rowsDeleted)
        {
            for (int i = 0; i < rowsDeleted.Count; i++)
            {
                if (lutIndex == -1 || lutIndex == rowsDeleted[i])
                {
                    return -1;
                }
                else if (lutIndex > rowsDeleted[i])
                {
                    lutIndex--;
                }
            }
            return lutIndex;
        }

        /// <summary>
        /// This builds the object-ID table from every source that owns a BACnet object ID. Only
        /// enabled objects and error signals carry an ExternalID. The error signals are marked
        /// virtual.
        /// </summary>
        internal void FillBacOnbjectAuxTable()
        {
            _bacObjectIdTable = new List<BACNetObjectIDStruct>();

            foreach (BACNetSrvObject bacnetObject in _enabledBacObjects)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = false;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACNetSrvObject bacnetObject in _errorSignals)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = true;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (NotificationClassObject item in _NCList)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.objectID;
                // Notification classes, calendars, schedules and trend logs have no external
                // signal, so they use -1.
                tempStruct.externalID = -1; 
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACCalendar item in _calendars)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacSchedule item in _schedules)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacTrendLog item in _trendLogs)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectId;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            // The table is sorted by objectID. OrderBy is stable, so entries with equal IDs keep
            // the order in which they were added above.
            _bacObjectIdTable = _bacObjectIdTable.OrderBy(x => x.objectID).ToList();
        }

        /// <summary>
        /// isBinary chooses which state table was edited. Only objects of the matching kind are
        /// renumbered, and the others are left untouched.
        /// </summary>
        public void DeleteStateIndex(List<int> rowsDeleted, bool isBinary = false)
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                if (!isBinary && JalvirixBACnet.ObjectIsMultistate(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        // The text uses the same format as PopulateRow, so cells refreshed after a
                        // deletion match freshly built rows.
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _multiStateValues[tempobj.LutIndex].TextsList[0].ToString() + "; " + _multiStateValues[tempobj.LutIndex].TextsList[1].ToString();
                        if (_multiStateValues[tempobj.LutIndex].ElementsCount > 2)
                        {
                            cellModificationModel.NewValue += "(...)";
                        }
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
                else if (isBinary && JalvirixBACnet.ObjectIsBinary(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _binaryStateValues[tempobj.LutIndex].ActiveText + "; " + _binaryStateValues[tempobj.LutIndex].InactiveText;
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The mask is written most significant bit first and parsed in base 2. Low limit sets bit
        /// 7 (128) and high limit sets bit 6 (64). Both together give "11000000" = 192.
        /// </summary>
        internal byte[] GetLimitEnableByte(bool highLimitEnabled, bool lowLimitEnabled)
        {
            char[] bitmask = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };
            if (lowLimitEnabled)
            {
                bitmask[0] = '1';
            }
            if (highLimitEnabled)
            {
                bitmask[1] = '1';
            }

            // BitConverter returns four bytes in the machine's byte order. On little-endian hosts,
            // the mask value is in the first byte.
            return BitConverter.GetBytes(Convert.ToInt32(new string(bitmask), 2));
        }

        /// <summary>
        /// -1 is the "not set" value and is shown as "-". Any other value uses the current
        /// culture's number format.
        /// </summary>
        private object ParseCOVFromString(float cov)
        {
            if (cov == -1)
            {
                return "-";
            }
            else
            {
                return cov.ToString();
            }
        }

        private object ParseRDFromString(float rd)
        {
            if (rd == -1)
            {
                return "-";
            }
            else
            {
                return rd.ToString();
            }
        }

        private string ParseNumOfstatesFromString(int numstates)
        {
            if(numstates == -1)
            {
                return "-";
            }
            else
            {
                return numstates.ToString();
            }
        }

        public override Form GetMyForm()
        {
            _myForm = new frmInternalBacnet();

            return _myForm;
        }

        /// <summary>
        /// This column order must match the order in which PopulateRow adds its cells. The click
        /// handlers read Cells[0] as the index, and COL_NC and COL_MAPVALUE refer to these
        /// positions.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            var colList = new List<DataGridViewColumn>
            {
                ch_number,
                ch_active,
                ch_description,
                ch_bacName,
                ch_bacType,
                ch_bacID,
                ch_units,
                ch_nc,
                ch_map,
                ch_numStates,
                ch_relDefault,
                ch_covIncrement
        };

            return colList;
        }


        /// <summary>
        /// Several columns share the same cell template instances. The columns must be created
        /// before rows are populated.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell newCell = new DataGridViewTextBoxCell();
            DataGridViewCell newComboCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell newCheckCell = new DataGridViewCheckBoxCell();

            //--------- Create Columns-----------

            ch_number = new DataGridViewColumn();
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Name = Properties.Resources.bacnet_index;
            ch_number.Width = 35;
            ch_number.ReadOnly = true;
            ch_number.CellTemplate = newCell;
            ch_number.ToolTipText = Properties.Resources.bacnet_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = newCheckCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.bacnet_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = false;
            ch_description.CellTemplate = newCell;
            ch_description.ToolTipText = Properties.Resources.bacnet_descriptionTooltip;

            ch_bacID = new DataGridViewColumn();
            ch_bacID.Name = Properties.Resources.bacnet_instance;
            ch_bacID.Width = 70;
            ch_bacID.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacID.ReadOnly = false;
            ch_bacID.CellTemplate = newCell;
            ch_bacID.ToolTipText = Properties.Resources.bacnet_instanceTooltip;

            ch_bacName = new DataGridViewColumn();
            ch_bacName.Name = Properties.Resources.bacnet_name;
            ch_bacName.Width = 120;
            ch_bacName.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacName.CellTemplate = newCell;
            ch_bacName.ReadOnly = false;
            ch_bacName.ToolTipText = Properties.Resources.bacnet_nameTooltip;
            // With automatic naming, the name column is read-only, because names are built from
            // the prefix.
            if (autoBacName) { ch_bacName.ReadOnly = true; }

            ch_bacType = new DataGridViewColumn();
            ch_bacType.Name = Properties.Resources.bacnet_type;
            ch_bacType.Width = 65;
            ch_bacType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacType.CellTemplate = newCell;
            ch_bacType.ReadOnly = false;
            ch_bacType.ToolTipText = Properties.Resources.bacnet_typeTooltip;

            // The units column uses the grouped combo column, but its template is a plain combo
            // cell. Rows add their own cloned grouped cells.
            ch_units = new GroupedComboBoxColumn();

            ch_units.Name = Properties.Resources.bacnet_units;
            ch_units.Width = 150;
            ch_units.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_units.CellTemplate = newComboCell;
            ch_units.ReadOnly = false;
            ch_units.ToolTipText = Properties.Resources.bacnet_unitsTooltip;

            ch_nc = new DataGridViewTextButtonColumn();
            ch_nc.Name = Properties.Resources.bacnet_nc;
            ch_nc.Width = 100;
            ch_nc.Visible = false;
            ch_nc.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_nc.ReadOnly = false;
            ch_nc.CellTemplate = newCell;
            ch_nc.ToolTipText = Properties.Resources.bacnet_ncTooltip;

            ch_map = new DataGridViewTextButtonColumn();
            ch_map.Name = Properties.Resources.bacnet_stateText;
            ch_map.Width = 100;
            ch_map.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_map.CellTemplate = newCell;
            ch_map.ReadOnly = false;
            ch_map.Visible = false;
            ch_map.ToolTipText = Properties.Resources.bacnet_stateTextTooltip;

            ch_numStates = new DataGridViewColumn();
            ch_numStates.Name = Properties.Resources.bacnet_numStates;
            ch_numStates.Width = 80;
            ch_numStates.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_numStates.ReadOnly = false;
            ch_numStates.Visible = false;
            ch_numStates.CellTemplate = newCell;
            ch_numStates.ToolTipText = Properties.Resources.bacnet_numStates_tooltip;

            ch_relDefault = new DataGridViewColumn();
            ch_relDefault.Name = Properties.Resources.bacnet_relinquish;
            ch_relDefault.Width = 80;
            ch_relDefault.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_relDefault.ReadOnly = false;
            ch_relDefault.Visible = false;
            ch_relDefault.CellTemplate = newCell;
            ch_relDefault.ToolTipText = Properties.Resources.bacnet_relinquish_tooltip;

            ch_covIncrement = new DataGridViewColumn();
            ch_covIncrement.Name = Properties.Resources.bacnet_covIncrement;
            ch_covIncrement.Width = 80;
            ch_covIncrement.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_covIncrement.ReadOnly = false;
            ch_covIncrement.Visible = false;
            ch_covIncrement.CellTemplate = newCell;
            ch_covIncrement.ToolTipText = Properties.Resources.bacnet_covIncrement_tooltip;
        }


        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }


        /// <summary>
        /// Will calculate all number of states.
        /// </summary>
        public void UpdateNumOfStates()
        {
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                BACNetSrvObject myObject = _bacObjects[i];
                // Binary gives 2, multistate gives the element count of its entry or 65535 when no
                // entry is set, and every other kind gives -1, which the grid shows as "-".
                myObject.StatesCount = CalculateNumOfStates(myObject);

                _bacObjects[i] = myObject; // Update change in main BACnet Server list
            }
        }

        private int CalculateNumOfStates(BACNetSrvObject newObject)
        {
            try
            {
                if (JalvirixBACnet.ObjectIsBinary(newObject))
                {
                    return 2; // BINARY
                }
                else if (JalvirixBACnet.ObjectIsMultistate(newObject))
                {
                    if (newObject.LutIndex != -1)
                    {
                        return _multiStateValues[newObject.LutIndex].ElementsCount; // MULTISTATE
                    }

                    return 65535;
                }
                else
                {
                    return -1; // ANALOG
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CalculateNumOfStates. ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Reads the number of states typed in the grid; "-" (not set) gives -1, as
        /// ParseNumOfstatesFromString shows -1.
        /// </summary>
        private int GetNumOfStatesFromString(string numStates)
        {
            if (numStates == "-")
            {
                return -1;
            }
            return Convert.ToInt32(numStates);
        }

        /// <summary>
        /// Reads the relinquish default typed in the grid; "-" (not set) gives -1, as
        /// ParseRDFromString shows -1. The number is read in the current culture, as it is shown.
        /// </summary>
        private float GetRDFromString(string rd)
        {
            if (rd == "-")
            {
                return -1;
            }
            return Convert.ToSingle(rd);
        }

        /// <summary>
        /// Reads the COV increment typed in the grid; "-" (not set) gives -1, as
        /// ParseCOVFromString shows -1. The number is read in the current culture, as it is shown.
        /// </summary>
        private float GetCOVIncrementFromString(string cov)
        {
            if (cov == "-")
            {
                return -1;
            }
            return Convert.ToSingle(cov);
        }

        /// <summary>
        /// Sets which cells of an edited row can be typed in, by the row's object type, the way
        /// PopulateRow builds them. Values are checked cell by cell in CheckAllowedValue.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            BacnetType type = (BacnetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[COL_BACTYPE].Value.ToString());
            dataGridViewRow.Cells[COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[COL_BACNAME].ReadOnly = autoBacName;
            // Units belong to analog objects, state texts to binary and multistate ones.
            dataGridViewRow.Cells[COL_UNITS].ReadOnly = !JalvirixBACnet.TypeIsAnalog(type);
            dataGridViewRow.Cells[COL_MAPVALUE].ReadOnly = JalvirixBACnet.TypeIsAnalog(type);
            return dataGridViewRow;
        }

        /// <summary>
        /// Stores the internal cells of a signals row into the object at index. The object's own
        /// config id, map and conversions are kept; the object id follows the new type and
        /// instance.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            BACNetSrvObject temp = new BACNetSrvObject(_bacObjects[rowIndex]);

            temp.Active = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            temp.Description = tempDataRow.Cells[COL_DESCRIPTION].Value == null ? "" : tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            if (!autoBacName)
                temp.Name = tempDataRow.Cells[COL_BACNAME].Value == null ? "" : TypeUtils.GetStringWithTruncate(tempDataRow.Cells[COL_BACNAME].Value.ToString(), maxBacNameLength);
            temp.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_BACTYPE].Value.ToString());
            temp.BacInstance = Convert.ToInt32(tempDataRow.Cells[COL_BACID].Value.ToString());
            temp.BacUnits = JalvirixBACnet.GetUnitsFromFullString(Convert.ToString(tempDataRow.Cells[COL_UNITS].Value));
            temp.NotificationIndex = ParseLutIndex(tempDataRow.Cells[COL_NC].Value.ToString());
            temp.LutIndex = ParseLutIndex(tempDataRow.Cells[COL_MAPVALUE].Value.ToString());
            temp.StatesCount = GetNumOfStatesFromString(tempDataRow.Cells[COL_NUMSTATES].Value.ToString());
            temp.RelinquishDefault = GetRDFromString(tempDataRow.Cells[COL_RELDEFAULT].Value.ToString());
            temp.Cov = GetCOVIncrementFromString(tempDataRow.Cells[COL_COVINCREMENT].Value.ToString());
            temp.ObjectID = JalvirixBACnet.GetObjectID(temp.TypeIndex, temp.BacInstance);

            _bacObjects[rowIndex] = temp;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            switch (columnIndex)
            {
                default:
                    return true;
            }
        }

        /// <summary>
        /// A fixed object's type and units can't be changed (PopulateRow shows them read-only), so
        /// a multiple change skips them there.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex == COL_BACTYPE || columnIndex == COL_UNITS)
                return !_bacObjects[rowIndex].IsFixed;
            return true;
        }

        /// <summary>
        /// Numbers the instances of all objects: each object type on its own (a BACnet object is
        /// known by type and instance), starting at startIndex and going up by increment in the
        /// order of the signals table. The object ids and the instance cells follow.
        /// </summary>
        internal void AutoEnumBACInstance(int startIndex, int increment)
        {
            Dictionary<BacnetType, int> nextInstance = new Dictionary<BacnetType, int>();
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                if (!nextInstance.ContainsKey(tempobj.TypeIndex))
                    nextInstance[tempobj.TypeIndex] = startIndex;
                tempobj.BacInstance = nextInstance[tempobj.TypeIndex];
                nextInstance[tempobj.TypeIndex] += increment;
                tempobj.ObjectID = JalvirixBACnet.GetObjectID(tempobj.TypeIndex, tempobj.BacInstance);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_BACID;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                cellModificationModel.NewValue = tempobj.BacInstance.ToString();
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }
    }
}
