/*
 * Holds the M-Bus configuration of a project: bus parameters (connection type, baudrate, polling
 * and inter-frame times, per-baudrate timeout tables, start and reset-subcode options), a device
 * list and an object list. The configuration is loaded from project XML or from a tab-separated
 * signal file and written back to XML. Objects are shown as four-column grid rows, and edits and
 * imported rows are checked here. For export, the enabled object and error-object lists must first
 * be filled, then CreateEnabledDevicesList renumbers devices compactly, then SortMBUSArray orders
 * the objects, and only then does CreateExternalXBLNode build the binary node tree. The diagnostic
 * methods turn config IDs into eight-hex-digit indices and back, and build "1MU:" value lines from
 * them.
 */
using QuameTix.Common;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Protocols.MB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.MBUS.External
{
    /// <summary>
    /// Class containing the information about the external MBUS configuration.
    /// </summary>
    class ExternalMbus : ExternalProtocol
    {
        /// <summary>
        /// Positions of the M-Bus cells within a row. PopulateRow adds cells and GetExternalCols
        /// returns columns in this same order, so the four values must stay in step with both.
        /// Callers add an offset when these columns follow other columns in the grid.
        /// </summary>
        public const int _COL_INDEX = 0;
        public const int _COL_DEVICE = 1;
        public const int _COL_CODE = 2;
        public const int _COL_REGISTER = 3;

        /// <summary>
        /// MAX_STRING_LENGTH limits input in the code cell. MAX_MBUS_REGISTER is the top value
        /// passed to register auto-enumeration, and it is also the FirstIndex that SortMBUSArray
        /// gives a device with no objects.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;
        public const int MAX_MBUS_REGISTER = 65535;
        
        /// <summary>
        /// Stays null when the constructor is told not to build a form; GetMyForm replaces it with
        /// a new form on every call.
        /// </summary>
        private frmExternalMbus _myForm = null;

        /// <summary>
        /// Every object in grid order. The grid's index column shows ConfigID + 1, and
        /// AutoEnumRegisters subtracts one from that value to find the list position, so ConfigID
        /// is expected to match the object's position in this list.
        /// </summary>
        public List<MbusObject> _mbusObjects;
        /// <summary>
        /// The constructor does not create these lists. They must be assigned before
        /// CreateEnabledDevicesList, SortMBUSArray or the diagnostic methods run. Their DeviceIndex
        /// values are rewritten into positions in _enabledDevices, not positions in _mbusDevices.
        /// </summary>
        public List<MbusObject> _enabledMbusObjects;
        public List<MbusObject> _mbusObjectsForRestore;
        public List<MbusDevice> _mbusDevices;
        public List<MbusDevice> _enabledDevices;

        /// <summary>
        /// Virtual status and command objects are kept apart from measuring objects. The diagnostic
        /// methods search this list with its own index scheme, separate from the position-based one
        /// used for _enabledMbusObjects.
        /// </summary>
        public List<MbusObject> _enabledMbusErrorObjects;
        /// <summary>
        /// Both parsers increase this count. Nothing here resets it, so it only ever grows.
        /// </summary>
        public int objectsCount = 0;

        /// <summary>
        /// Built once by InitializeDataColumns and handed out together by GetExternalCols.
        /// </summary>
        DataGridViewColumn ch_index;
        DataGridViewColumn ch_device;
        DataGridViewColumn ch_code;
        DataGridViewOptionsButtonColumn ch_register;
        /// <summary>
        /// One timeout for each supported baudrate. CreateExternalXBLNode indexes them with
        /// JalvirixMbus.GetBaudrateIndex, so each list needs at least as many entries as that index
        /// can reach. The XML defaults have six entries.
        /// </summary>
        public List<int> timeoutsNKE;
        public List<int> timeoutsUD1;

        /// <summary>
        /// ParseProtocolXML reads these bus parameters, GetXMLProtocol writes them, and
        /// CreateExternalXBLNode exports them.
        /// </summary>
        public int connType = 0;
        public int baudrate;
        public int timePolling = 0;
        public int timeInterFrame = 0;
        public bool continousPoll = false;
        public bool readOnStart = false;
        public bool resetOnStart = false;
        public bool enableResetSubcode = false;
        public bool useDefaultSubcode;
        public int resetSubCode;

        /// <summary>
        /// Config IDs of the bus-wide objects, written as XBL tags 8 to 11. A value of -1 leaves
        /// the tag out. CreateEnabledDevicesList sets all four to -1, so they must be set again
        /// after it runs if they are to be exported.
        /// </summary>
        public int idxCommErr;
        public int idxBusActivity;
        public int idxForceBusReading;
        public int idxContPolling;

        /// <summary>
        /// Each flag is passed together with the index of the same name to
        /// JalvirixBinaryOps.GetExternalIdBytes when that tag is built.
        /// </summary>
        public bool useLinkTables_idxCommErr = false;
        public bool useLinkTables_idxBusActivity = false;
        public bool useLinkTables_idxForceBusReading = false;
        public bool useLinkTables_idxContPolling = false;

        private JalvirixProject _myProject;
        private readonly string _myTabName = "M-Bus";
        private readonly string _myPrefix = "MU";

        /// <summary>
        /// CheckThisExcelRow rejects an imported row unless it has exactly this many cells.
        /// </summary>
        public int columnsCount = 4; //x int columns to check
        public int maxObjects = -1;
        public int maxDevices = -1;

        /// <summary>
        /// Pass false for initializeForm when no form is needed; GetMyForm still builds one on
        /// demand. The device and object lists start empty, and the grid columns are created right
        /// away so GetExternalCols can be called at once.
        /// </summary>
        public ExternalMbus(JalvirixProject myProject, bool initializeForm = true)
        {
            if(initializeForm)
                _myForm = new frmExternalMbus(myProject);
            _myProject = myProject;
            _mbusObjects = new List<MbusObject>();
            _mbusDevices = new List<MbusDevice>();
            InitializeDataColumns();

        }

        /// <summary>
        /// These instance properties return the column constants above, so code holding the object
        /// can reach the positions without using the constant names.
        /// </summary>
        public int COL_INDEX
        {
            get
            {
                return _COL_INDEX;
            }
        }

        public int COL_DEVICE
        {
            get
            {
                return _COL_DEVICE;
            }
        }

        public int COL_CODE
        {
            get
            {
                return _COL_CODE;
            }
        }

        public int COL_REGISTER
        {
            get
            {
                return _COL_REGISTER;
            }
        }


        /// <summary>
        /// A new form is built on every call and replaces the one kept in _myForm, so any state
        /// held by an earlier form is not reused.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalMbus(_myProject);
            return _myForm;
        }


        /// <summary>
        /// The order of this list must match the COL constants and the order in which PopulateRow
        /// adds cells.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn> { ch_index, ch_device, ch_code, ch_register };
        }

        /// <summary>
        /// All four columns share one text-box template cell. The index column is typed UInt32,
        /// read-only and hidden, so it sorts as a number but is not shown, which matches
        /// VisibleSummaryCol.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell cellItemCell = new DataGridViewTextBoxCell();
            ch_index = new DataGridViewColumn
            {
                Name = Properties.Resources.mbus_index,
                ReadOnly = true,
                Width = 55,
                ValueType = typeof(UInt32),
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = false,
                CellTemplate = cellItemCell,
                ToolTipText = Properties.Resources.mbus_indexTooltip
            };

            ch_device = new DataGridViewColumn()
            {
                Name = Properties.Resources.mbus_device,
                Width = 140,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cellItemCell,
                ToolTipText = Properties.Resources.mbus_deviceTooltip,
            };

            ch_code = new DataGridViewColumn()
            {
                Name = Properties.Resources.mbus_code,
                Width = 140,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cellItemCell,
                ToolTipText = Properties.Resources.mbus_codeTooltip
            };

            ch_register = new DataGridViewOptionsButtonColumn()
            {
                Name = Properties.Resources.mbus_register,
                Width = 150,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cellItemCell,
                ToolTipText = Properties.Resources.mbus_registerTooltip
            };
        }

        /// <summary>
        /// Adds four cells to the row for _mbusObjects[i], in the order of the COL constants. The
        /// header shows the zero-based ConfigID, and the index cell shows ConfigID + 1; for
        /// example, ConfigID 4 gives header "4" and index "5".
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cellTextColumn = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell dGVTextBoxCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell dGVComboBoxCell = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            //Row header
            row.HeaderCell.Value = _mbusObjects[i].ConfigID.ToString();

            //Index
            cellTextColumn.Value = (_mbusObjects[i].ConfigID + 1).ToString();
            // AutoEnumRegisters and SaveThisRow read this one-based number back and subtract one
            // from it.
            cellTextColumn.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellTextColumn);

            //Device
            dGVComboBoxCell = new DataGridViewComboBoxCell();
            // The combo needs its items before Value is set, because the value must be one of the
            // items: either a device name or "-".
            dGVComboBoxCell.DropDownWidth = 50;
            dGVComboBoxCell = AddDevicesToCombo(dGVComboBoxCell);
            dGVComboBoxCell.FlatStyle = FlatStyle.Flat;
            dGVComboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            // An object with no device (DeviceIndex 255 or -1) shows "-". AddDevicesToCombo always
            // adds "-" as the last item, so this value is always found in the list.
            dGVComboBoxCell.Value = GetDeviceIndexValue(_mbusObjects[i]);
            row.Cells.Add(dGVComboBoxCell);

            // A fixed object's device choice is locked. Its register cell is locked further down.
            if (_mbusObjects[i].IsFixed)
            {
                dGVComboBoxCell.ReadOnly = true;
            }

            //Code
            dGVTextBoxCell = new DataGridViewTextBoxCell();
            // Code cells are always read-only and show the text description of the code.
            // CheckThisRow also locks this column again on every check.
            dGVTextBoxCell.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(dGVTextBoxCell);
            dGVTextBoxCell.ReadOnly = true;
            dGVTextBoxCell.Value = JalvirixMbus.GetCodeDescription((MbusCode)_mbusObjects[i].Code);

            //Register
            cellButton = new DataGridViewOptionsButtonCell();
            // The click marks the cell through Tag and then raises AutoEnumRegistersHandler,
            // asking for numbering from 1 with step 1 up to 65535. Something must subscribe to
            // that event before a click, because the event is raised directly.
            cellButton.ButtonClickHandler = (o, e) => {
                cellButton.Tag = true;
                AutoEnumRegistersHandler(new AutoEnumStruct { Increment = 1, StartIndex = 1, MaxValue = MAX_MBUS_REGISTER }, e);
            };
            // GetRegisterString builds the shown text from the object. The same helper is used
            // after auto-enumeration, so both give the same text.
            cellButton.Value = JalvirixMbus.GetRegisterString(_mbusObjects[i]);
            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellButton);

            if (_mbusObjects[i].IsFixed)
            {
                cellButton.ReadOnly = true;
            }
        }

        /// <summary>
        /// Reads a signal file laid out in tab-separated columns and appends one object per data
        /// line. Each line must have at least four columns, or indexing throws. Any bad number also
        /// throws, and objects added before that point stay in the list.
        /// </summary>
        internal void ParseMBUSObjectsFromBACV4(string signalsFile)
        {
            string[] sigFile = File.ReadAllLines(signalsFile);
            int totalSignals = Convert.ToInt32(sigFile[2].Split('=')[1]);
            for (int i = 4; i < sigFile.Length; i++)
            {
                string[] line = sigFile[i].Split('\t');
                int sigIndex = Convert.ToInt32(line[0]);
                // The device number in the file is one-based, so 0 in the file becomes -1 here,
                // meaning no device. For example, 3 becomes 2.
                int medIndex = Convert.ToInt32(line[1]) - 1;
                // Only the part before the first '-' in the third column is used as the numeric
                // code. For example, "12-abc" gives 12.
                MbusCode sigCDMA = JalvirixMbus.GetMBUSCodeFromV4(Convert.ToInt32(line[2].Split('-')[0]));
                int sigNum = -1;
                bool isVirtual = false;
                bool isFixed = false;

                // "-", an empty field and "0" all mean no register and leave -1. Any other value
                // must be an integer.
                if (line[3] != "-" && line[3] != "" && line[3] != "0")
                {
                    sigNum = Convert.ToInt32(line[3]);
                }

                // Sets the virtual and fixed flags by code. A code not handled here leaves both
                // flags false, the same as MEASURE.
                switch (sigCDMA)
                {
                    case MbusCode.COMM_ERR:
                        isVirtual = true;
                        // A communication-error object is fixed only when it belongs to no device.
                        // Per-device ones can still be edited.
                        if (medIndex == -1)
                        {
                            isFixed = true;
                        }
                        break;
                        
                    case MbusCode.FORCE_BUS_READ:
                        isVirtual = true;
                        isFixed = true;
                        break;

                    case MbusCode.CONT_POLLING:
                        isVirtual = true;
                        isFixed = true;
                        break;

                    case MbusCode.BUS_ACTIVITY:
                        isVirtual = true;
                        isFixed = true;
                        break;

                    case MbusCode.DEV_FORCE_READ:
                        isVirtual = true;
                        isFixed = false;
                        break;

                    case MbusCode.DEV_STATUS:
                        isVirtual = true;
                        isFixed = false;
                        break;

                    case MbusCode.MEASURE:
                        isVirtual = false;
                        isFixed = false;
                        break;
                }
                // Config and external IDs both take the current list length, so appended objects
                // are numbered one after another. An object is general only when it is virtual and
                // has no device.
                CreateMBUSObject(_mbusObjects.Count, _mbusObjects.Count, medIndex, sigCDMA, sigNum, isVirtual, isFixed, isVirtual && medIndex == -1);
                objectsCount++;
            }
        }

        /// <summary>
        /// Builds _enabledDevices from the devices used by at least one enabled object or error
        /// object. It renumbers them 0, 1, 2 and so on in _mbusDevices order, and rewrites the
        /// DeviceIndex of each enabled object to the new numbers. For example, with devices 0, 1
        /// and 2 and objects only on 0 and 2, the enabled devices become 0 and 1, and objects on
        /// device 2 now point to 1. _enabledDevices is appended to, not cleared first.
        /// </summary>
        internal void CreateEnabledDevicesList()
        {
            // The bus-wide indices are reset here and are not filled in by this method.
            idxBusActivity = -1;
            idxCommErr = -1;
            idxContPolling = -1;
            idxForceBusReading = -1;

            // A new number is never greater than the i that produced it. Later passes look for
            // larger i values, so objects that were already renumbered are never matched again.
            for (int i = 0; i < _mbusDevices.Count; i++)
            {
                // The two searches only test whether device i is used. The loops below do the
                // actual rewriting.
                int objIndex = _enabledMbusObjects.FindIndex(x => x.DeviceIndex == i);
                int errObjIndex = _enabledMbusErrorObjects.FindIndex(x => x.DeviceIndex == i);
                if (objIndex != -1)
                {
                    // Each enabled device is built anew with its position as Index. Its per-device
                    // status, force-read and comm-error indices are cleared to -1.
                    MbusDevice tempDevice = new MbusDevice(_mbusDevices[i]);
                    tempDevice.Index = _enabledDevices.Count;
                    tempDevice.IdxCommError = -1;
                    tempDevice.IdxForceDevReading = -1;
                    tempDevice.IdxStatus = -1;
                    _enabledDevices.Add(tempDevice);
                    // Every enabled object on device i is replaced by a new MbusObject built from
                    // it, carrying the new device number.
                    for (int j = 0; j < _enabledMbusObjects.Count; j++)
                    {
                        if (_enabledMbusObjects[j].DeviceIndex == i)
                        {
                            MbusObject objTemp = new MbusObject(_enabledMbusObjects[j]);
                            objTemp.DeviceIndex = _enabledDevices.Count - 1;
                            _enabledMbusObjects[j] = objTemp;
                        }
                    }

                    // Error objects on the same device are renumbered too, so both lists use the
                    // same compact numbers.
                    for (int j = 0; j < _enabledMbusErrorObjects.Count; j++) {
                        if (_enabledMbusErrorObjects[j].DeviceIndex == i)
                        {
                            MbusObject objTemp = new MbusObject(_enabledMbusErrorObjects[j]);
                            objTemp.DeviceIndex = _enabledDevices.Count - 1;
                            _enabledMbusErrorObjects[j] = objTemp;
                        }
                    }
                }
                else if(errObjIndex != -1)
                {
                    // This branch covers a device that has only error objects. It is still enabled
                    // so that its status objects can be exported.
                    MbusDevice tempDevice = new MbusDevice(_mbusDevices[i]);
                    tempDevice.Index = _enabledDevices.Count;
                    tempDevice.IdxCommError = -1;
                    tempDevice.IdxForceDevReading = -1;
                    tempDevice.IdxStatus = -1;
                    _enabledDevices.Add(tempDevice);
                    for (int j = 0; j < _enabledMbusErrorObjects.Count; j++)
                    {
                        if (_enabledMbusErrorObjects[j].DeviceIndex == i)
                        {
                            MbusObject objTemp = new MbusObject(_enabledMbusErrorObjects[j]);
                            objTemp.DeviceIndex = _enabledDevices.Count - 1;
                            _enabledMbusErrorObjects[j] = objTemp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an object's device index into the text the device combo expects.
        /// </summary>
        private object GetDeviceIndexValue(MbusObject mBUSObject)
        {
            // Both 255 and -1 mean no device. Any other value must be a valid position in
            // _mbusDevices, or indexing throws.
            if (mBUSObject.DeviceIndex == 255 || mBUSObject.DeviceIndex == -1)
                return "-";
            else
                return _mbusDevices[mBUSObject.DeviceIndex].Name;
        }

        /// <summary>
        /// Adds the name of each device whose name is not null, then "-" last. The combo therefore
        /// always holds the "no device" choice that GetDeviceIndexValue and GetIndexFromDeviceName
        /// use.
        /// </summary>
        private DataGridViewComboBoxCell AddDevicesToCombo(DataGridViewComboBoxCell cellCombo)
        {
            foreach (var d in _mbusDevices)
            {
                if (d.Name != null)
                {
                    cellCombo.Items.Add(d.Name);
                }    
            }
            cellCombo.Items.Add("-");
            return cellCombo;
        }

        /// <summary>
        /// An object with a device follows that device's Enabled flag. An object with no device
        /// counts as enabled only when it is general.
        /// </summary>
        internal bool IsEnabledDevice(MbusObject mbusObject)
        {
            int deviceIndex = mbusObject.DeviceIndex;
            // 255 is the "-" value that GetIndexFromDeviceName gives, so it is treated the same as
            // -1 before the check below.
            if (deviceIndex == 255)
                deviceIndex = -1;
            if (deviceIndex == -1)
            {
                if(mbusObject.IsGeneral)
                    return true;
                else
                    return false;
            }
            return _mbusDevices[deviceIndex].Enabled;
        }

        /// <summary>
        /// Called after a cell changes. The index and code columns are made read-only again, and
        /// register edits are checked.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow row = dataGridViewRow;
            row.Cells[COL_INDEX].ReadOnly = true;
            row.Cells[COL_CODE].ReadOnly = true;
            // Only the register column is checked. isCorrect is only ever set to false here, so
            // the caller must set it to true before the call.
            if (indexChanged == COL_REGISTER)
            {
                // The register must be digits only and greater than zero. For example, "12"
                // passes, while "0", "-", "-3", "1.5" and an empty cell fail.
                if (row.Cells[COL_REGISTER].Value == null ||
                    !Regex.IsMatch(row.Cells[COL_REGISTER].Value.ToString(), "^\\d+$") ||
                    Convert.ToInt32(row.Cells[COL_REGISTER].Value) <= 0)
                {
                    isCorrect = false;
                }
            }

            return row;
        }

        /// <summary>
        /// Shifts the config and external IDs of every object after position offset by increment.
        /// For example, offset 2 with increment 1 turns IDs 3, 4, 5 into 4, 5, 6. A negative
        /// increment closes a gap instead.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // The loop starts after offset, so the object at offset keeps its ID. The new value is
            // cast to short.
            for (int i = offset + 1; i < _mbusObjects.Count; i++)
            {
                int idx = _mbusObjects[i].ConfigID + increment;
                MbusObject tempObj = new MbusObject(_mbusObjects[i]);
                tempObj.ConfigID = (short)idx;
                tempObj.ExternalID = (short)idx;
                _mbusObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Must run after CreateEnabledDevicesList, because the loop below expects device indices
        /// to be positions in _enabledDevices.
        /// </summary>
        internal void SortMBUSArray()
        {
            // Objects are grouped by device and ordered by register inside each group. Objects
            // with DeviceIndex 255 sort after all devices.
            _enabledMbusObjects = _enabledMbusObjects.OrderBy(x => x.DeviceIndex).ThenBy(z => z.Register).ToList<MbusObject>();
            for (int i = 0; i < _enabledDevices.Count; i++)
            {
                // Records where each device's objects start and end in the sorted list. For
                // example, if the sorted device indices are [0, 0, 1], device 0 gets 0..1 and
                // device 1 gets 2..2.
                int firstIdx = _enabledMbusObjects.FindIndex(x => x.DeviceIndex == i);
                int lastIdx = _enabledMbusObjects.FindLastIndex(x => x.DeviceIndex == i);
                // A device with no objects gets FirstIndex 65535 and LastIndex 0, so the first
                // index is greater than the last.
                if (firstIdx == -1) firstIdx = MAX_MBUS_REGISTER;
                if (lastIdx == -1) lastIdx = 0;
                MbusDevice tempDevice = new MbusDevice(_enabledDevices[i]);
                tempDevice.FirstIndex = firstIdx;
                tempDevice.LastIndex = lastIdx;
                _enabledDevices[i] = tempDevice;
            }
        }

        /// <summary>
        /// Builds a new object from the cell text of a grid row. offsetColumn moves the column
        /// lookups when the M-Bus cells come after other columns. offsetCfgId becomes both the
        /// config and external ID.
        /// </summary>
        internal MbusObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isCommonVirtual = false)
        {
            MbusObject obj = new MbusObject();
            obj.ConfigID = (short)offsetCfgId;
            obj.ExternalID = obj.ConfigID;
            // Device text goes through GetIndexFromDeviceName, so "-" becomes 255 and an unknown
            // name becomes -1. A null cell value throws.
            obj.DeviceIndex = GetIndexFromDeviceName(row.Cells[COL_DEVICE + offsetColumn].Value.ToString());
            obj.Register = JalvirixMb.GetIndexFromRegister(row.Cells[COL_REGISTER + offsetColumn].Value.ToString());
            obj.Code = (MbusCode)JalvirixMb.GetIndexFromString(row.Cells[COL_CODE + offsetColumn].Value.ToString());
            // Any code other than MEASURE makes the object fixed and virtual. It is also general
            // when it has no device.
            if (obj.Code != MbusCode.MEASURE)
            {
                obj.IsFixed = true;
                obj.IsVirtual = true;
                if (obj.DeviceIndex == 255)
                    obj.IsGeneral = true;
            }
            // The next-to-last cell of the row holds the conversion text. It is parsed twice with
            // different flags, once into filters and once into operations.
            obj.FilterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            obj.OperationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            return obj;
        }

        /// <summary>
        /// Returns 255 for "-", the position of the first device with a matching name, or -1 when
        /// no device matches. With duplicate names, the first one wins.
        /// </summary>
        private int GetIndexFromDeviceName(string value)
        {
            if (value == "-")
                return 255;
            for(int i = 0; i < _mbusDevices.Count; i++)
            {
                if (_mbusDevices[i].Name == value)
                {
                    // The position is cast to short before it is returned as an int.
                    return (short)i;
                }
            }
            return -1;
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
        /// Adds the three shown M-Bus columns, moved by offset. The hidden index column is left
        /// out.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_DEVICE + offset);
            visibleCols.Add(COL_CODE+ offset);
            visibleCols.Add(COL_REGISTER + offset);
        }

        /// <summary>
        /// Virtual objects are never writable. Every other object is.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_mbusObjects[index].IsVirtual)
            {
                return false;
            }

            return true;
        }

        internal TreeNode GetDeviceTreeNode(MbusDevice dev)
        {
            return new TreeNode() { Name = dev.Name, Text = dev.Name, Checked = dev.Enabled };
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// A negative column index always passes. Otherwise a virtual object's row is rejected,
        /// whichever column it is in.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex >= 0)
            {
                if (_mbusObjects[rowIndex].IsVirtual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the register of the selected rows with the numbers startIndex, startIndex +
        /// increment, and so on. It returns false, with nothing changed, if any selected cell lies
        /// outside the register column.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> tempList = new List<DataGridViewCell>();
            // Every selected cell is checked before anything is written, so a mixed selection
            // changes nothing.
            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_REGISTER + colOffset)
                {
                    return false;
                }
                else
                {
                    tempList.Add(cell);
                }
            }
            // Rows are numbered top to bottom by their grid position, whatever order the cells
            // were selected in.
            tempList = tempList.OrderBy(x => x.RowIndex).ToList();
            int tempIndex = startIndex;
            for (int i = 0; i < tempList.Count; i++)
            {
                // The list position comes from the row's one-based index cell, not from the grid
                // row index, so the right object is found even when the grid is sorted.
                int rowIndex = Convert.ToInt32(tempList[i].OwningRow.Cells[0].Value) - 1;
                MbusObject obj = new MbusObject(_mbusObjects[rowIndex]);
                // Virtual rows are skipped and do not use up a number. For example, with start 1
                // and step 2 over three rows where the middle one is virtual, the first and last
                // rows get stored registers 0 and 2.
                if (!obj.IsVirtual)
                {
                    // The stored register is one less than the number being handed out.
                    obj.Register = tempIndex - 1;
                    _mbusObjects[rowIndex] = obj;
                    // The new text is pushed back to the grid through UpdateObjectInDataGridView,
                    // which must have a handler. ObjIndex is -1 and RowIndex is the grid row.
                    UpdateObjectInDataGridView(new CellModificationModel()
                    {
                        ColIndex = COL_REGISTER + colOffset,
                        NewValue = JalvirixMbus.GetRegisterString(obj).ToString(),
                        ObjIndex = -1,
                        RowIndex = tempList[i].RowIndex,
                    }, new EventArgs());

                    // The counter only moves forward after a row was actually numbered.
                    tempIndex += increment;
                }
            }

            return true;
        }

        /// <summary>
        /// Appends a new object with empty filter and operation lists. No check is made for
        /// duplicate IDs.
        /// </summary>
        internal void CreateMBUSObject(int idxConfig, int idxExternal, int deviceIndex, MbusCode code, int register, bool isVirtual = false, bool isFixed = false, bool isGeneral = false)
        {
            MbusObject tempMBUSObj = new MbusObject();
            tempMBUSObj.ConfigID = (short)idxConfig;
            tempMBUSObj.ExternalID = (short)idxExternal;
            tempMBUSObj.DeviceIndex = deviceIndex;
            tempMBUSObj.Code = code;
            tempMBUSObj.Register = register;
            tempMBUSObj.FilterIDs = new List<ConversionId>();
            tempMBUSObj.OperationIDs = new List<ConversionId>();
            // The conversion ID is always set to 255 here, the same as when objects are parsed
            // from XML.
            tempMBUSObj.ConversionID = 255;
            tempMBUSObj.IsVirtual = isVirtual;
            tempMBUSObj.IsFixed = isFixed;
            tempMBUSObj.IsGeneral = isGeneral;
            
            _mbusObjects.Add(tempMBUSObj);
        }

        /// <summary>
        /// Checks one imported row and returns ERROR on the first failed rule, otherwise OK.
        /// errorMessage is always left empty. A null cell value throws before the try block is
        /// reached.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            // The row must have exactly columnsCount cells, in the order of the COL constants.
            if (tempRow.Cells.Count != columnsCount)
                return RowValidation.ERROR;
            int parsedNumber = 0;
            if (!int.TryParse(tempRow.Cells[COL_INDEX].Value.ToString(), out parsedNumber))
                return RowValidation.ERROR;
            // The device must be "-" or the exact name of a known device.
            if ((tempRow.Cells[COL_DEVICE].Value.ToString() != "-") &&
                _mbusDevices.FindIndex(x => x.Name == tempRow.Cells[COL_DEVICE].Value.ToString()) == -1) {
                return RowValidation.ERROR;
            }
            // The register must be "-" or an integer.
            if (tempRow.Cells[COL_REGISTER].Value.ToString() != "-" &&
                !int.TryParse(tempRow.Cells[COL_REGISTER].Value.ToString(), out parsedNumber))
                return RowValidation.ERROR;
            // A numeric code is allowed only up to 6. A numeric code is not checked any further
            // below.
            if (int.TryParse(tempRow.Cells[COL_CODE].Value.ToString(), out parsedNumber) && parsedNumber > 6)
                return RowValidation.ERROR;
            // A code given as text must start with a number before ':', and the description of
            // that number must match the whole text exactly. For example, the text passes only if
            // GetCodeDescription returns that same string.
            if (!int.TryParse(tempRow.Cells[COL_CODE].Value.ToString(), out parsedNumber))
            {
                try
                {
                    if (JalvirixMbus.GetCodeDescription((MbusCode)Convert.ToInt32(tempRow.Cells[COL_CODE].Value.ToString().Split(':')[0])) != tempRow.Cells[COL_CODE].Value.ToString())
                        return RowValidation.ERROR;
                }
                catch (Exception ex)
                {
                    // A text code with no number before ':' throws during conversion. That error
                    // is logged and the row is rejected.
                    JalvirixLog.WriteError(ex);
                    return RowValidation.ERROR;
                }
            }
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the M-Bus node with child tags 1 to 15 in a fixed order. Any exception is logged
        /// and gives false with a null node and a resource message. The enabled lists and the
        /// bus-wide indices must be prepared first, as the file overview describes.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                // The container starts with length 0 and no data. UpdateNodeLenghtAndData fills
                // these in at the end, after every child has been added.
                externalNode = new XblNode(7, 0, null, true);

                // Baudrate
                XblNode tempNode = new XblNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.baudrate)), false);
                // Two-byte values are cast to UInt16 and passed through XBLParser.ReverseBytes
                // before BitConverter.GetBytes. Values above 65535 are cut down by the cast.
                externalNode.Items.Add(tempNode);

                // Timing
                tempNode = new XblNode(2, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.timePolling)), false);
                externalNode.Items.Add(tempNode);

                // Timeouts
                int baudrateIndex = JalvirixMbus.GetBaudrateIndex(this.baudrate);
                // The timeout for the current baudrate is taken from each table. A baudrate index
                // outside a table throws, and the catch turns that into a false result.
                tempNode = new XblNode(3, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.timeoutsNKE[baudrateIndex])), false);
                externalNode.Items.Add(tempNode);

                tempNode = new XblNode(4, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.timeoutsUD1[baudrateIndex])), false);
                externalNode.Items.Add(tempNode);

                // continuous polling
                tempNode = new XblNode(5, 1, BitConverter.GetBytes(continousPoll), false);
                externalNode.Items.Add(tempNode);

                // read on start
                tempNode = new XblNode(6, 1, BitConverter.GetBytes(readOnStart), false);
                externalNode.Items.Add(tempNode);

                // reset on start
                tempNode = new XblNode(7, 1, BitConverter.GetBytes(resetOnStart), false);
                externalNode.Items.Add(tempNode);

                //Common Error
                if (idxCommErr != -1)
                {
                    // The length of the node comes from the bytes that GetExternalIdBytes returns,
                    // so the size can depend on the link-table flag.
                    byte[] dataNode = JalvirixBinaryOps.GetExternalIdBytes(idxCommErr, useLinkTables_idxCommErr);
                    XblNode commErrNode = new XblNode(8, (uint)dataNode.Length, dataNode, false);
                    externalNode.Items.Add(commErrNode);
                }

                //Common bus activity
                if (idxBusActivity != -1)
                {
                    byte[] dataNode = JalvirixBinaryOps.GetExternalIdBytes(idxBusActivity, useLinkTables_idxBusActivity);
                    XblNode commErrNode = new XblNode(9, (uint)dataNode.Length, dataNode, false);
                    externalNode.Items.Add(commErrNode);
                }

                //Common force bus reading
                if (idxForceBusReading != -1)
                {
                    byte[] dataNode = JalvirixBinaryOps.GetExternalIdBytes(idxForceBusReading, useLinkTables_idxForceBusReading);
                    XblNode forceNode = new XblNode(10, (uint)dataNode.Length, dataNode, false);
                    externalNode.Items.Add(forceNode);
                }

                //Common continuous polling
                if (idxContPolling != -1)
                {
                    byte[] dataNode = JalvirixBinaryOps.GetExternalIdBytes(idxContPolling, useLinkTables_idxContPolling);
                    XblNode contNode = new XblNode(11, (uint)dataNode.Length, dataNode, false);
                    externalNode.Items.Add(contNode);
                }

                //Devices
                XblNode devNode = CreateDevicesNode();
                // The devices node is left out when no device is enabled, and the signals node is
                // left out when no object is enabled.
                if (devNode != null)
                    externalNode.Items.Add(devNode);

                //Signals
                XblNode sigNode = CreateSignalsNode();
                if (sigNode != null)
                    externalNode.Items.Add(sigNode);

                //Inter-frame timing
                tempNode = new XblNode(14, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.timeInterFrame)), false);
                externalNode.Items.Add(tempNode);

                //Reset subcode
                tempNode = new XblNode(15, 2, JalvirixMbus.GetResetSubCodeBytes(this.enableResetSubcode, this.useDefaultSubcode, this.resetSubCode), false);
                // Three reset-subcode settings are packed into this one two-byte tag by
                // JalvirixMbus.GetResetSubCodeBytes.
                externalNode.Items.Add(tempNode);

                // This must stay last, so that the lengths it computes include every child added
                // above.
                XBLParser.UpdateNodeLenghtAndData(ref externalNode);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }


        /// <summary>
        /// Builds tag 12 holding an array with one item per enabled device, in _enabledDevices
        /// order. It returns null when that list is empty.
        /// </summary>
        private XblNode CreateDevicesNode()
        {
            XblNode devicesNode = new XblNode(12, 0, null, true);
            // The array is sized from the enabled device count. Its length and data are updated
            // after each item is added, so they are correct once the loop ends.
            XblArray devicesArray = new XblArray(1, 0, null, true, this._enabledDevices.Count);
            for (int i = 0; i < this._enabledDevices.Count; i++)
            {
                devicesArray.items[i] = this._enabledDevices[i].GenerateXBLItem();
                XBLParser.UpdateArrayLenghtAndData(ref devicesArray, i);
            }

            // An empty array means there are no devices. The caller then leaves tag 12 out.
            if (devicesArray.items.Length == 0)
                return null;
            else
                devicesNode.Items.Add(devicesArray);

            return devicesNode;
        }

        /// <summary>
        /// Swaps the object at index with its neighbour below or above, and swaps their config and
        /// external IDs along with them. IDs that matched list positions therefore still match
        /// afterwards.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            // Moving down needs index + 1 to be a valid position, and moving up needs index to be
            // at least 1. Any other value throws.
            if(move == SignalsMove.MOVE_DOWN)
            {
                _mbusObjects[index].ConfigID++;
                _mbusObjects[index].ExternalID++;
                _mbusObjects[index + 1].ConfigID--;
                _mbusObjects[index + 1].ExternalID--;
                TypeUtils.SwapListItems(this._mbusObjects, index, index + 1);
            }
            else
            {
                _mbusObjects[index].ConfigID--;
                _mbusObjects[index].ExternalID--;
                _mbusObjects[index - 1].ConfigID++;
                _mbusObjects[index - 1].ExternalID++;
                TypeUtils.SwapListItems(this._mbusObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Builds tag 13 with one item per enabled object, in the order SortMBUSArray left them. It
        /// returns null when there are no enabled objects.
        /// </summary>
        private XblNode CreateSignalsNode()
        {
            XblNode analogSignalsNode = new XblNode(13, 0, null, true);
            XblArray inputAnalogSignalsArray = new XblArray(1, 0, null, true, this._enabledMbusObjects.Count);
            for (int i = 0; i < this._enabledMbusObjects.Count; i++)
            {
                inputAnalogSignalsArray.items[i] = this._enabledMbusObjects[i].GenerateXBLItem();
                XBLParser.UpdateArrayLenghtAndData(ref inputAnalogSignalsArray, i);
            }

            // With no objects, the array is dropped and the caller leaves tag 13 out.
            if (this._enabledMbusObjects.Count > 0)
            {
                analogSignalsNode.Items.Add(inputAnalogSignalsArray);
                return analogSignalsNode;
            }
            else
            {
                return null;
            }
        }

        internal void UpdateMBUSParametersFromXBL(XblNode xBLNode)
        {
        }

        /// <summary>
        /// Loads the bus settings, devices and objects from a protocol XML node. ConnType,
        /// Baudrate, Polling with both of its attributes, ReadOnStart and ResetOnStart are
        /// required; if one is missing, a null-reference exception is thrown.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            this.connType = Convert.ToInt32(node.SelectSingleNode("ConnType").InnerText);
            this.baudrate = Convert.ToInt32(node.SelectSingleNode("Baudrate").InnerText);
            // These elements are optional and take the default shown when missing. The timeout
            // defaults have six entries each.
            this.timeInterFrame = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "TimeInterFrame", "0"));

            this.timeoutsNKE = ParseTimeouts(JalvirixXML.GetInnerTextWithDefault(node, "TimeoutsSND_NKE", "10500;5500;3000;1500;1000;500"));
            this.timeoutsUD1 = ParseTimeouts(JalvirixXML.GetInnerTextWithDefault(node, "TimeoutsSND_UD1", "10500;5500;3000;1500;1000;500"));

            // Continuous and TimePolling are read as attributes of the Polling element, matching
            // how GetXMLProtocol writes them.
            this.continousPoll = Convert.ToBoolean(node.SelectSingleNode("Polling").Attributes["Continuous"].Value);
            this.timePolling = Convert.ToInt32(node.SelectSingleNode("Polling").Attributes["TimePolling"].Value);
            this.readOnStart = Convert.ToBoolean(node.SelectSingleNode("ReadOnStart").InnerText);
            this.resetOnStart = Convert.ToBoolean(node.SelectSingleNode("ResetOnStart").InnerText);
            this.enableResetSubcode = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "EnableResetSubcode", "True"));
            this.useDefaultSubcode = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "UseDefaultSubcode", "True"));
            this.resetSubCode = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "ResetSubcode", "80"));

            // The device list is replaced as a whole. A missing Devices element gives an empty
            // list.
            XmlNode auxNode = node.SelectSingleNode("Devices");
            List<MbusDevice> tempList = ParseMBUSDevices(auxNode);
            this._mbusDevices = tempList;

            // Objects are added to the existing list, not put in place of it. Loading twice into
            // the same instance doubles the objects and the count.
            auxNode = node.SelectSingleNode("Objects");
            ParseMBUSObjects(auxNode);


        }

        /// <summary>
        /// Splits text such as "10500;5500" into [10500, 5500]. Any empty or non-numeric part, such
        /// as a trailing ';', throws.
        /// </summary>
        private List<int> ParseTimeouts(string toutsString)
        {
            List<int> tempList = new List<int>();
            foreach (string s in toutsString.Split(';'))
            {
                tempList.Add(Convert.ToInt32(s));
            }
            return tempList;
        }

        /// <summary>
        /// The reverse of ParseTimeouts: [10500, 5500] becomes "10500;5500", with no trailing
        /// separator. An empty list becomes an empty string.
        /// </summary>
        private string GenerateTimeoutsString(List<int> touts)
        {
            string stringItem = "";
            for(int i = 0; i < touts.Count; i++)
            {
                stringItem += touts[i].ToString();
                if(i < (touts.Count - 1))
                {
                    stringItem += ";";
                }
            }
            return stringItem;
        }


        /// <summary>
        /// Appends one object for each Object child. A null node does nothing. The ID, conversion,
        /// device, code and register elements are all required.
        /// </summary>
        public void ParseMBUSObjects(XmlNode auxNode)
        {
            XmlNodeList objectList;
            // Objects are not checked for duplicate IDs or unknown device indices.
            if (auxNode == null)
                return;

            objectList = auxNode.SelectNodes("Object");
            foreach (XmlNode objectNode in objectList)
            {
                MbusObject objTemp = new MbusObject();
                objTemp.ConfigID = Convert.ToInt16(objectNode.SelectSingleNode("idxConfig").InnerText);
                objTemp.ExternalID = Convert.ToInt16(objectNode.SelectSingleNode("idxExternal").InnerText);
                objTemp.FilterIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxFilters").InnerText);
                objTemp.OperationIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxOperations").InnerText);
                objTemp.ConversionID = 255;
                objTemp.DeviceIndex = Convert.ToInt16(objectNode.SelectSingleNode("DeviceIndex").InnerText);
                objTemp.Code = (MbusCode)Convert.ToInt32(objectNode.SelectSingleNode("Code").InnerText);
                objTemp.Register = Convert.ToInt32(objectNode.SelectSingleNode("Register").InnerText);
                // Without a Virtual element, the object is treated as an ordinary measuring
                // object.
                XmlNode virtualNode = objectNode.SelectSingleNode("Virtual");
                if(virtualNode != null)
                {
                    objTemp.IsVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                    objTemp.IsFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                    // The General attribute is optional. When it is missing, IsGeneral keeps the
                    // value a new MbusObject starts with.
                    if (virtualNode.Attributes["General"] != null)
                    {
                        objTemp.IsGeneral = Convert.ToBoolean(virtualNode.Attributes["General"].Value);
                    }
                }
                else
                {
                    objTemp.IsVirtual = false;
                    objTemp.IsFixed = false;
                }
                _mbusObjects.Add(objTemp);
                objectsCount++;
            }
        }

        /// <summary>
        /// Builds each device from its own XML element, in document order, so a device's position
        /// here is its DeviceIndex.
        /// </summary>
        private List<MbusDevice> ParseMBUSDevices(XmlNode auxNode)
        {
            List<MbusDevice> tempList = new List<MbusDevice>();
            if (auxNode == null)
                return tempList;

            var objectList = auxNode.SelectNodes("Device");
            foreach (XmlNode deviceNode in objectList)
            {
                MbusDevice deviceTemp = new MbusDevice(deviceNode);
                tempList.Add(deviceTemp);
            }
            return tempList;
        }

        /// <summary>
        /// Writes the same element names that ParseProtocolXML reads. The order is different, but
        /// reading looks each element up by name, so the order does not matter. Devices and objects
        /// write themselves through ToXML. The node passed in is returned.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement auxNode = xDoc.CreateElement("ConnType");
            auxNode.InnerText = this.connType.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("TimeInterFrame");
            auxNode.InnerText = this.timeInterFrame.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Baudrate");
            auxNode.InnerText = this.baudrate.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("TimeoutsSND_NKE");
            auxNode.InnerText = GenerateTimeoutsString(this.timeoutsNKE);
            node.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("TimeoutsSND_UD1");
            auxNode.InnerText = GenerateTimeoutsString(this.timeoutsUD1);
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Polling");
            auxNode.SetAttribute("Continuous", this.continousPoll.ToString());
            auxNode.SetAttribute("TimePolling", this.timePolling.ToString());
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("ReadOnStart");
            auxNode.InnerText = this.readOnStart.ToString();
            node.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("ResetOnStart");
            auxNode.InnerText = this.resetOnStart.ToString();
            node.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("EnableResetSubcode");
            auxNode.InnerText = this.enableResetSubcode.ToString();
            node.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("UseDefaultSubcode");
            auxNode.InnerText = this.useDefaultSubcode.ToString();
            node.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("ResetSubcode");
            auxNode.InnerText = this.resetSubCode.ToString();
            node.AppendChild(auxNode);

            // Devices are written in list order, so the saved order keeps the positions that
            // objects use as DeviceIndex.
            auxNode = xDoc.CreateElement("Devices");
            for (int i = 0; i < this._mbusDevices.Count; i++)
            {
                auxNode.AppendChild(this._mbusDevices[i].ToXML(xDoc));
            }
            node.AppendChild(auxNode);

            // Every object is saved, whether enabled or not, in grid order.
            auxNode = xDoc.CreateElement("Objects");
            for (int i = 0; i < this._mbusObjects.Count; i++)
            {
                auxNode.AppendChild(this._mbusObjects[i].ToXML(xDoc));
            }
            node.AppendChild(auxNode);

            return node;
        }

        /// <summary>
        /// Builds a Device element with one attribute per device field. A null Name or other null
        /// field throws.
        /// </summary>
        private XmlElement CreateDeviceNode(MbusDevice mBUSDevice, XmlDocument xDoc)
        {
            XmlElement deviceNode = xDoc.CreateElement("Device");
            deviceNode.SetAttribute("Index", mBUSDevice.Index.ToString());
            deviceNode.SetAttribute("Name", mBUSDevice.Name.ToString());
            deviceNode.SetAttribute("Enabled", mBUSDevice.Enabled.ToString());

            deviceNode.SetAttribute("IsPrimary", mBUSDevice.IsPrimary.ToString());
            deviceNode.SetAttribute("Identifier", mBUSDevice.Identifier.ToString());
            deviceNode.SetAttribute("Manufacturer", mBUSDevice.Manufacturer.ToString());
            deviceNode.SetAttribute("SoftVersion", mBUSDevice.SoftVersion.ToString());
            deviceNode.SetAttribute("Medium", mBUSDevice.Medium.ToString());
            deviceNode.SetAttribute("Address", mBUSDevice.Address.ToString());
            deviceNode.SetAttribute("DisabledMan", mBUSDevice.DisabledMan.ToString());
            deviceNode.SetAttribute("DisabledVersion", mBUSDevice.DisabledVersion.ToString());
            deviceNode.SetAttribute("DisabledMedium", mBUSDevice.DisabledMedium.ToString());
            return deviceNode;
        }

        /// <summary>
        /// Builds an Object element for _mbusObjects[i] with the ID as an attribute and one child
        /// per field.
        /// </summary>
        private XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement objectNode = xDoc.CreateElement("Object");
            objectNode.SetAttribute("ID", this._mbusObjects[i].ConfigID.ToString());
            XmlElement auxNode = xDoc.CreateElement("idxConfig");
            auxNode.InnerText = this._mbusObjects[i].ConfigID.ToString();
            objectNode.AppendChild(auxNode);
            auxNode = xDoc.CreateElement("idxExternal");
            // idxExternal is written from ConfigID, not from ExternalID.
            auxNode.InnerText = this._mbusObjects[i].ConfigID.ToString();
            objectNode.AppendChild(auxNode);

            // Each conversion is written as its index followed by ",1" if inverted or ",0" if not,
            // and entries are joined with ';'. For example, index 3 not inverted and index 5
            // inverted give "3,0;5,1".
            auxNode = xDoc.CreateElement("IdxOperations");
            string conversionTemp = "";
            for (int j = 0; j < this._mbusObjects[i].OperationIDs.Count; j++)
            {
                conversionTemp += this._mbusObjects[i].OperationIDs[j].ConversionIndex.ToString();
                if (this._mbusObjects[i].OperationIDs[j].IsInverted)
                {
                    conversionTemp += ",1";
                }
                else
                {
                    conversionTemp += ",0";
                }
                if (j != this._mbusObjects[i].OperationIDs.Count - 1)
                {
                    conversionTemp += ";";
                }
            }
            auxNode.InnerText = conversionTemp;
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxFilters");
            conversionTemp = "";
            for (int j = 0; j < this._mbusObjects[i].FilterIDs.Count; j++)
            {
                conversionTemp += this._mbusObjects[i].FilterIDs[j].ConversionIndex.ToString();
                if (this._mbusObjects[i].FilterIDs[j].IsInverted)
                {
                    conversionTemp += ",1";
                }
                else
                {
                    conversionTemp += ",0";
                }
                if (j != this._mbusObjects[i].FilterIDs.Count - 1)
                {
                    conversionTemp += ";";
                }
            }
            auxNode.InnerText = conversionTemp;
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("DeviceIndex");
            auxNode.InnerText = this._mbusObjects[i].DeviceIndex.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Code");
            auxNode.InnerText = ((int)this._mbusObjects[i].Code).ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Register");
            auxNode.InnerText = this._mbusObjects[i].Register.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Virtual");
            auxNode.SetAttribute("Status", this._mbusObjects[i].IsVirtual.ToString());
            auxNode.SetAttribute("Fixed", this._mbusObjects[i].IsFixed.ToString());
            auxNode.SetAttribute("General", this._mbusObjects[i].IsGeneral.ToString());
            objectNode.AppendChild(auxNode);
            return objectNode;
        }

        /// <summary>
        /// A non-virtual object with no device (255) gives an error message and sets firstError to
        /// its config ID. Every other object gives "0", meaning no error.
        /// </summary>
        internal string CheckProjectObjects(MbusObject checkObject, ref int firstError)
        {
            if (checkObject.DeviceIndex == 255 && !checkObject.IsVirtual)
            {
                firstError = checkObject.ConfigID;
                return "Select a device Index";
            }
            return "0";
        }

        /// <summary>
        /// Rebuilds the object at rowIndex from the row text. It starts from a new object built
        /// from the current one, so filters, operations and flags are kept while the ID, device,
        /// code and register are replaced.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            MbusObject temp = new MbusObject(_mbusObjects[rowIndex]);
            // The index cell is one-based, so "5" becomes ConfigID 4, and the external ID is set
            // to match.
            temp.ConfigID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            temp.ExternalID = temp.ConfigID;
            temp.DeviceIndex = GetIndexFromDeviceName(tempDataRow.Cells[COL_DEVICE].Value.ToString());
            temp.Code = (MbusCode)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_CODE].Value.ToString());
            temp.Register = JalvirixMb.GetIndexFromRegister(tempDataRow.Cells[COL_REGISTER].Value.ToString());
            _mbusObjects[rowIndex] = temp;
        }

        /// <summary>
        /// Turns a config ID into an eight-hex-digit diagnostic index, or "FFFFFFFF" when the
        /// object is in neither enabled list. Enabled objects are looked up first.
        /// </summary>
        internal string GetDiagnosticIndex(int objectIndex)
        {
            string result = "";
            // For an enabled object, the index is its position in _enabledMbusObjects, so the
            // value changes whenever SortMBUSArray reorders the list.
            if (_enabledMbusObjects.FindIndex(x => x.ConfigID == objectIndex) != -1)
            {
                result = _enabledMbusObjects.FindIndex(x => x.ConfigID == objectIndex).ToString("X");
                // The position is written in hex and padded to four digits. For example, position
                // 26 gives "1A", which becomes "0000001A".
                result = "0000" + result.PadLeft(4, '0');
            }
            else if (_enabledMbusErrorObjects.FindIndex(x => x.ConfigID == objectIndex) != -1)
            {
                MbusObject obj = new MbusObject(_enabledMbusErrorObjects.Find(x => x.ConfigID == objectIndex));
                result = "";
                int resultNumeric;
                switch (obj.Code)
                {
                    case MbusCode.COMM_ERR:
                        if (obj.DeviceIndex != -1 && obj.DeviceIndex != 255)
                        {
                            // For a per-device object, the device index is shifted into bits 6 and
                            // up, and the low six bits give the kind. For example, device 3 with
                            // DEV_STATUS gives (3 << 6) | 0xC002 = 0xC0C2, which becomes
                            // "0000C0C2". The value is always at least 0xC000, so it already has
                            // four hex digits.
                            resultNumeric = (obj.DeviceIndex << 6) | 0xC000;
                            result = "0000" + resultNumeric.ToString("X").PadLeft(2, '0');
                        }
                        else
                            result = "00008000";
                        break;

                    case MbusCode.FORCE_BUS_READ:
                        result = "00008001";
                        break;

                    case MbusCode.CONT_POLLING:
                        result = "00008002";
                        break;

                    case MbusCode.BUS_ACTIVITY:
                        result = "00008003";
                        break;

                    case MbusCode.DEV_FORCE_READ:
                        resultNumeric = (obj.DeviceIndex << 6) | 0xC001;
                        result = "0000" + resultNumeric.ToString("X").PadLeft(2, '0');
                        break;

                    case MbusCode.DEV_STATUS:
                        resultNumeric = (obj.DeviceIndex << 6) | 0xC002;
                        result = "0000" + resultNumeric.ToString("X").PadLeft(2, '0');
                        break;
                    // An error object with any other code gives null rather than a string.
                    default:
                        result = null;
                        break;
                }
            }
            else
            {
                return "FFFFFFFF";
            }

            return result;
        }

        /// <summary>
        /// The reverse of GetDiagnosticIndex. It reads the four hex digits at positions 4 to 7, so
        /// the input must be at least eight characters long. It returns the matching config ID, or
        /// -1 when no enabled object matches.
        /// </summary>
        internal int GetConfigIndexFromDiagnostic(string diagStringIdx)
        {
            // For example, "0000C0C2" gives "C0C2", and "0000001A" gives "001A".
            string resultStr = diagStringIdx.Substring(4, 4);
            int configIndex = -1;
            int devIndex = -1;
            int arrayIndex = -1;

            // 8000 to 8003 map to the bus-wide objects that have no device (-1 or 255).
            if (resultStr == "8000")
            {
                int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.COMM_ERR) && (x.DeviceIndex == -1 || x.DeviceIndex == 255));
                if (indexFound != -1)
                {
                    configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                }
            }
            else if (resultStr == "8001")
            {
                int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.FORCE_BUS_READ) && (x.DeviceIndex == -1 || x.DeviceIndex == 255));
                if (indexFound != -1)
                {
                    configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                }
            }
            else if (resultStr == "8002")
            {
                int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.CONT_POLLING) && (x.DeviceIndex == -1 || x.DeviceIndex == 255));
                if (indexFound != -1)
                {
                    configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                }
            }
            else if (resultStr == "8003")
            {
                int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.BUS_ACTIVITY) && (x.DeviceIndex == -1 || x.DeviceIndex == 255));
                if (indexFound != -1)
                {
                    configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                }
            }
            else if ((Convert.ToInt32(resultStr, 16) & 0x8000) == 0)
            {
                // With bit 15 clear, the low fifteen bits are a position in _enabledMbusObjects.
                // For example, "001A" gives position 26. A position past the end of the list
                // throws.
                arrayIndex = Convert.ToInt32(resultStr,16) & 0x7FFF;
                configIndex = _enabledMbusObjects[arrayIndex].ConfigID;
            }
            else
            {
                // With bit 15 set, bits 6 to 13 give the device and the low six bits give the
                // kind. For example, 0xC0C2 gives device (0xC0C2 >> 6) & 0xFF = 3 and kind 2.
                devIndex = (Convert.ToInt32(resultStr, 16) >> 6) & 0xFF;
                arrayIndex = Convert.ToInt32(resultStr, 16) & 0x3F;
                // Kind 0 matches an object whose numeric code is 0, kind 1 matches DEV_FORCE_READ,
                // and kind 2 matches DEV_STATUS. Any other kind leaves -1.
                if(arrayIndex == 0)
                {
                    int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == 0) && (x.DeviceIndex == devIndex));
                    if (indexFound != -1)
                    {
                        configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                    }
                }
                else if(arrayIndex == 1)
                {
                    int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.DEV_FORCE_READ) && (x.DeviceIndex == devIndex));
                    if (indexFound != -1)
                    {
                        configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                    }
                }
                else if (arrayIndex == 2)
                {
                    int indexFound = _enabledMbusErrorObjects.FindIndex(x => ((int)x.Code == (int)MbusCode.DEV_STATUS) && (x.DeviceIndex == devIndex));
                    if (indexFound != -1)
                    {
                        configIndex = _enabledMbusErrorObjects[indexFound].ConfigID;
                    }
                }
            }
            return configIndex;
        }

        /// <summary>
        /// Removes the device at its Index and lowers the Index of every later device by one, so
        /// Index keeps matching list position. The Index passed in must be a valid position.
        /// </summary>
        internal void DeleteDevice(MbusDevice deletedDevice)
        {
            _mbusDevices.RemoveAt(deletedDevice.Index);
            for (int i = 0; i < _mbusDevices.Count; i++)
            {
                // Devices before the removed one keep their Index. Each later device is replaced
                // by a new instance with Index one lower.
                if (_mbusDevices[i].Index > deletedDevice.Index)
                {
                    MbusDevice tempDevice = new MbusDevice(_mbusDevices[i]);
                    tempDevice.Index--;
                    _mbusDevices[i] = tempDevice;
                }
            }
        }

        /// <summary>
        /// Opens the timeouts dialog with new lists copied from the current ones. It returns true,
        /// and stores the new tables and inter-frame time, only when a control changed and the
        /// dialog reports that saving is needed.
        /// </summary>
        internal bool ManageTimeoutsForm()
        {
            using (frmAdvTimeouts advTimeout = new frmAdvTimeouts(timeoutsNKE.ToList(), timeoutsUD1.ToList(), timeInterFrame))
            {
                // Every control change on the dialog sets valueFormChanged through
                // c_ControlChanged.
                CommonUtils.EventsChangedOnForm(advTimeout, c_ControlChanged);

                // The flag is cleared before the dialog opens, so only changes made during this
                // showing count.
                valueFormChanged = false;
                advTimeout.ShowDialog();
                if (valueFormChanged)
                {
                    if (advTimeout.needSave)
                    {
                        timeoutsNKE = advTimeout.timeoutsReset;
                        timeoutsUD1 = advTimeout.timeoutsUser;
                        timeInterFrame = advTimeout.timeInterFrame;

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Set only by c_ControlChanged, and read by ManageTimeoutsForm after its dialog closes.
        /// </summary>
        bool valueFormChanged = false;
        /// <summary>
        /// Raised by AutoEnumRegisters with a CellModificationModel for each renumbered cell. A
        /// handler must be attached before that method runs.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised by the register button in each row with the numbering settings as an
        /// AutoEnumStruct.
        /// </summary>
        public event EventHandler AutoEnumRegistersHandler;

        private void c_ControlChanged(object sender, EventArgs e)
        {
            valueFormChanged = true;
        }

        /// <summary>
        /// The index and register columns sort as numbers. The device and code columns do not.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == _COL_INDEX) return true;
            if (index == _COL_REGISTER) return true;
            return false;
        }

        /// <summary>
        /// Only the register column is checked. Every other column is accepted with OK and the
        /// message "Invalid value".
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                case _COL_REGISTER:
                    uint ui16Value = 0;
                    int maxIntValue = 65535;
                    // The value is cast to string, so a value of another type throws.
                    // CheckUIntAndDash is given a range of 0 to 65535.
                    if (TypeUtils.CheckUIntAndDash((string)value, out ui16Value, 0, (uint)maxIntValue))
                    {
                        errorRow = RowValidation.OK;
                        return true;
                    }

                    errorMessage = Properties.Resources.col_error_mbusRegister;
                    errorRow = RowValidation.ERROR_FORMAT;
                    return false;
                default:
                    errorRow = RowValidation.OK;
                    return true;
            }
        }

        /// <summary>
        /// Reads one value line of the form "prefix:INDEX=value". It sets id to the config ID found
        /// from INDEX and value to the parsed number. For example, "1MU:0000001A=12.5;x\r\n" gives
        /// id for position 26 and value 12.5.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            // Up to two trailing line-break characters are removed, so both "\n" and "\r\n"
            // endings are stripped.
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }
            // The index is the text after the first ':' and before the first '='. It must be valid
            // hex, or int.Parse throws.
            string medIndexStr = line.Split('=')[0].Split(':')[1];
            int val = int.Parse(medIndexStr, System.Globalization.NumberStyles.HexNumber);
            id = GetConfigIndexFromDiagnostic(medIndexStr);
            // A value of "f" or an empty value sets value to 0xFF (255).
            if (line.Split('=')[1] == "f" || line.Split('=')[1] == "") //NOT AVAILABLE / DISCONNECTED
            {
                value = 0xFF;
            }
            else
            {
                var valString = line.Split('=')[1];
                // Only the part before the first ';' is parsed as the value.
                var valIndexString = valString.Split(';').FirstOrDefault();
                value = TypeUtils.ParseDoubleFromValueString(valIndexString);
            }
        }

        /// <summary>
        /// Builds a line that sets an object's value. The object is looked up in the enabled
        /// objects first, then in the error objects. The result is an empty string when the helper
        /// returns empty, and otherwise has "1MU:" in front.
        /// </summary>
        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            var externalString = "";

            MbusObject currentObject;
            if (_enabledMbusObjects.FindIndex(x => x.ConfigID == objConfigID) != -1)
            {
                currentObject = _enabledMbusObjects.Find(x => x.ConfigID == objConfigID);
            }
            else
            {
                currentObject = _enabledMbusErrorObjects.Find(x => x.ConfigID == objConfigID);
            }

            // The line uses the same diagnostic index that GetConfigIndexFromDiagnostic reads
            // back, so writing and reading stay in step.
            externalString = JalvirixMbus.CreateSignalViewerLineNoPrefix(currentObject, GetDiagnosticIndex(currentObject.ConfigID), value);
            if(externalString == "")
            {
                return "";
            }
            return "1MU:" + externalString;
        }

        /// <summary>
        /// Builds a value request such as "1MU:0000001A?". An object in neither enabled list gives
        /// "1MU:FFFFFFFF?", and a null index gives "1MU:?".
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            string confIndex = GetDiagnosticIndex(objConfigID);
            return "1MU:" + confIndex + "?";
        }

        /// <summary>
        /// Columns 1 to 3 (device, code and register) are shown in the summary. The index column
        /// and any other position are hidden.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            switch (index)
            {
                case 1:
                case 2:
                case 3:
                    return true;
                default:
                    return false;
            }
        }
    }
}
