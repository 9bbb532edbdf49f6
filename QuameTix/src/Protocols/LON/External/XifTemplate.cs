/*
 * Turns a XIF text file into a table of LON points, each mapped to an internal-protocol object,
 * and builds the grid columns and rows used to show that table. Load rebuilds every protocol
 * container, reads the version from the first line, and then passes each "VAR" block through
 * ParseLonObject. ParseLonObject creates one LON object per item of the matching SNVT and asks
 * CreateInternalObject for a partner object at the same position. Only the BACnet branch creates
 * partner objects. Load must succeed before PopulateTemplateColumns or PopulateTemplateTable is
 * called, because both read the containers that Load creates and pair LON and BACnet objects by
 * row index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.KNX.Internal;
using static QuameTix.Protocols.KNX.Internal.InternalKnx;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.MB;

namespace QuameTix.Protocols.LON.External
{
    /// <summary>
    /// Holds the parse state for one template. After a successful Load, each row index names one
    /// LON object and, for BACnet, the BACnet object created right after it.
    /// </summary>
    public class XifTemplate
    {
        /// <summary>
        /// Path of the last file given to Load; it is stored and not read again here.
        /// </summary>
        private string _filePath;
        private ExternalLon _lonProtocol;
        /// <summary>
        /// Assigned only in Load, so BACObjects and the BACnet branches need a prior Load call.
        /// </summary>
        private InternalBacNet _bacnetProtocol;
        private InternalKnx _knxProtocol;
        private InternalMbs _mbsProtocol;
        private LonDevice _lonDevice;
        /// <summary>
        /// SNVT lookup table, filled once by the constructor and shared by every Load call;
        /// ParseLonObject and CreateInternalObject both resolve SNVT numbers against it.
        /// </summary>
        private List<Lon_Snvt> _snvtCollection;
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// Set by ParseTemplateHeader during Load; it stays null until a file has been loaded.
        /// </summary>
        private Version _xifVersion;
        /// <summary>
        /// True only after a full Load with no failed VAR block; a later failed Load does not set
        /// it back to false.
        /// </summary>
        private bool _initialized;
        private bool _importDisabledObj;
        private int _authorOEM;

        public bool ImportDisabled
        {
            get { return _importDisabledObj; }
            set
            {
                _importDisabledObj = value;
            }
        }
        public Version VersionXIF { get { return _xifVersion; } }
        public LonDevice LONDevice { get { return _lonDevice; } set { _lonDevice = value; } }
        /// <summary>
        /// Returns the live list of the LON container built by the latest Load or the constructor,
        /// not a snapshot.
        /// </summary>
        public List<LonObject> LONObjects { get { return _lonProtocol._lonObjects; } }
        public List<BACNetSrvObject> BACObjects { get { return _bacnetProtocol._bacObjects; } }
        public int AuthorOEM { get { return _authorOEM; } }
        public bool Initialized { get { return _initialized; } }
        /// <summary>
        /// Stores the target protocol and loads the SNVT table. Load replaces the LON container
        /// created here with a fresh one.
        /// </summary>
        public XifTemplate(Internal_Protocol internalProtocol, bool initializeForm = true)
        {
            _internalProtocol = internalProtocol;
            _lonProtocol = new ExternalLon(_internalProtocol, initializeForm);
            _snvtCollection = JalvirixLon.PopulateSNVTTable();
        }

        /// <summary>
        /// Starts from empty containers on every call, so objects from an earlier file are dropped.
        /// Any exception, including a file that cannot be read or has no lines, is logged and
        /// reported as false.
        /// </summary>
        public bool Load(string filePath, Internal_Protocol internalProtocol, string deviceName, bool initializeForm = true)
        {
            try
            {
                // Uses the protocol passed to the constructor, so every container targets the same
                // internal protocol that CreateInternalObject switches on.
                _lonProtocol = new ExternalLon(_internalProtocol, initializeForm);
                _bacnetProtocol = new InternalBacNet(initializeForm);
                _knxProtocol = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
                _mbsProtocol = new InternalMbs(false, initializeForm);

                _filePath = filePath;
                string[] lines = File.ReadAllLines(filePath);
                // The header is always taken from the first line; an empty file fails here with an
                // index error, which the catch turns into false.
                ParseTemplateHeader(lines[0]);

                // One default device is created per template and given the caller's name before
                // any object is parsed.
                _lonDevice = JalvirixLon.CreateDefaultDevice(0);
                _lonDevice.name = deviceName;
                _lonProtocol._lonDevices.Add(_lonDevice);
                // The LON container gets its own SNVT table, apart from the one in
                // _snvtCollection.
                _lonProtocol._snvtCollection = JalvirixLon.PopulateSNVTTable();

                // Parsing stops at the first bad VAR block, and the objects created before it stay
                // in the containers.
                if (!ParseLONObjects(lines))
                {
                    return false;
                }

                _initialized = true;
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Scans the lines for "VAR" openings and parses each block from its first line. The lonObj
        /// passed by ref is not added to any list; objects are created in the containers inside
        /// ParseLonObject.
        /// </summary>
        private bool ParseLONObjects(string[] fileLines)
        {
            for (int i = 0; i < fileLines.Length; i++)
            {
                if (fileLines[i].StartsWith("VAR"))
                {
                    LonObject lonObj = new LonObject();
                    if (!ParseLonObject(fileLines, i, ref lonObj))
                    {
                        // i is the zero-based array index, so it is one less than the line number
                        // an editor would show.
                        JalvirixLog.WriteError("Unable to parse the LONObject at line " + i, 0);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a VAR block by fixed token positions. Because lines are split on single spaces,
        /// consecutive spaces produce empty tokens that count toward these positions. Returns false
        /// and resets obj when any step throws.
        /// </summary>
        private bool ParseLonObject(string[] fileLines, int lineIndex, ref LonObject obj)
        {
            try
            {
                int snvtNumber;

                string[] firstLine = fileLines[lineIndex].Split(' ');
                // Token 1 becomes the internal object's name and token 2 becomes the LON object
                // index.
                string name = firstLine[1];
                int lonObjectIndex = Convert.ToInt32(firstLine[2]);
                int snvtType = Convert.ToInt32(firstLine[5]);

                lineIndex++;
                string[] secondLine = fileLines[lineIndex].Split(' ');
                // Token 3 of the second line gives the direction. 0 maps to WRITE and any other
                // value maps to READ.
                int direction = Convert.ToInt32(secondLine[3]);
                int numberOfSnvts = Convert.ToInt32(secondLine[12]);

                LonReadWriteMode rWMode;
                if (direction == 0)
                {
                    rWMode = LonReadWriteMode.WRITE;
                }
                else
                {
                    rWMode = LonReadWriteMode.READ;
                }

                // From the third line, skips forward to the line that holds the SNVT number. A
                // line that starts with "*" means the number is on the next line. A line that
                // contains "*" elsewhere holds the number itself.
                lineIndex++;
                for (int i = lineIndex; i < fileLines.Length; i++)
                {
                    // The test reads lineIndex rather than i, and lineIndex only moves forward one
                    // line per pass, so the two stay in step.
                    if (fileLines[lineIndex].StartsWith("*"))
                    {
                        lineIndex++;
                        break;
                    }
                    else if (fileLines[lineIndex].Contains("*"))
                    {
                        break;
                    }
                    else
                    {
                        lineIndex++;
                    }
                }

                // Only the text before the first "*" counts. For example, "  22 *" trims to "22",
                // which gives SNVT 22. A blank prefix gives -1, which cannot match a table entry.
                string[] fifthLine = fileLines[lineIndex].Split('*');
                string splitFifthLine = fifthLine[0].Trim(' ');
                if (splitFifthLine != "")
                {
                    // Non-numeric text throws here and makes the block fail through the catch.
                    snvtNumber = Convert.ToInt32(splitFifthLine);
                }
                else
                {
                    snvtNumber = -1;
                }

                // A known SNVT gets one LON object per item in its definition, tagged with the
                // item index i. Each LON object is followed at once by its internal partner, which
                // keeps the two lists aligned row by row.
                if (_snvtCollection.Exists(x => x.number == snvtNumber))
                {
                    int snvtCollectionIdx = _snvtCollection.FindIndex(x => x.number == snvtNumber);

                    for (int i = 0; i < _snvtCollection[snvtCollectionIdx].snvt_items.Count; i++)
                    {
                        // objectsCount is passed as both leading arguments and then incremented,
                        // so every new object gets the next sequential position.
                        _lonProtocol.CreateLONObject(_lonProtocol.objectsCount, _lonProtocol.objectsCount, 0, lonObjectIndex, (int)rWMode, snvtNumber, i, false, false);
                        _lonProtocol.objectsCount += 1;

                        CreateInternalObject(name, rWMode, snvtNumber, i);
                    }
                }
                else
                {
                    // An unknown or missing SNVT gets a single LON object with -1 as both SNVT
                    // number and item. Its internal partner is created as READWRITE whatever the
                    // parsed direction was.
                    _lonProtocol.CreateLONObject(_lonProtocol.objectsCount, _lonProtocol.objectsCount, 0, lonObjectIndex, (int)rWMode, -1, -1, false, false);
                    _lonProtocol.objectsCount += 1;

                    CreateInternalObject(name, LonReadWriteMode.READWRITE, -1, -1);
                }

            }
            catch (Exception ex)
            {
                obj = new LonObject();
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the internal object that mirrors one LON object. The KNX and MBS cases create
        /// nothing, so for those protocols only LON objects are added.
        /// </summary>
        private void CreateInternalObject(string name, LonReadWriteMode mode, int snvtNumber, int snvtItemIdx)
        {
            bool enabled;

            if (snvtNumber != -1)
            {
                // The enabled flag and the SNVT item are worked out before the protocol switch,
                // even for protocols that create nothing.
                enabled = GetEnabledValue(snvtNumber, snvtItemIdx);

                Snvt_Item snvtItem = JalvirixLon.GetSNVTFromSNVTIndex(snvtNumber, snvtItemIdx, _snvtCollection, new List<Snvt_Item>());

                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        {
                            // The BACnet type follows the direction: READ gives an input, WRITE
                            // gives an output, and READWRITE or any other mode gives a value
                            // object. SNVT 95 picks the binary form of each type and every other
                            // SNVT picks the analog form.
                            BacnetType bacnetType = BacnetType.AV;
                            switch (mode)
                            {
                                case LonReadWriteMode.READ:
                                    if (snvtNumber == 95)
                                    {
                                        bacnetType = BacnetType.BI;
                                    }
                                    else
                                    {
                                        bacnetType = BacnetType.AI;
                                    }
                                    break;

                                case LonReadWriteMode.WRITE:
                                    if (snvtNumber == 95)
                                    {
                                        bacnetType = BacnetType.BO;
                                    }
                                    else
                                    {
                                        bacnetType = BacnetType.AO;
                                    }
                                    break;

                                case LonReadWriteMode.READWRITE:
                                default:
                                    if (snvtNumber == 95)
                                    {
                                        bacnetType = BacnetType.BV;
                                    }
                                    else
                                    {
                                        bacnetType = BacnetType.AV;
                                    }
                                    break;
                            }

                            int extObjectIndex;
                            // Analog types pass 95 as the external object index and binary types
                            // pass -1.
                            if (JalvirixBACnet.TypeIsAnalog(bacnetType))
                            {
                                extObjectIndex = 95;
                            }
                            else
                            {
                                extObjectIndex = -1;
                            }

                            // The BACnet object takes the next sequential index from objectsCount,
                            // which this code increments right after the call.
                            _bacnetProtocol.CreateBacNetObject(name, 
                                                                bacnetType, 
                                                                enabled, 
                                                                extObjectIndex,
                                                                -1, 
                                                                -1, 
                                                                -1, 
                                                                _bacnetProtocol.objectsCount, 
                                                                _bacnetProtocol.objectsCount, 
                                                                false, 
                                                                false,
                                                                -1,
                                                                -1,
                                                                false,
                                                                "",
                                                                -1,
                                                                false);
                            // Stepping this counter in step with the LON counter is what lets
                            // later code pair the objects by position.
                            _bacnetProtocol.objectsCount += 1;
                        }
                        break;

                    case Internal_Protocol.KNX:
                        break;

                    case Internal_Protocol.MBS:
                        break;
                }
            }
            else
            {
                // A LON point without a usable SNVT becomes a disabled analog value with external
                // index 95.
                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        {
                            _bacnetProtocol.CreateBacNetObject(name,
                                                               BacnetType.AV,
                                                               false,
                                                               95,
                                                               -1,
                                                               -1,
                                                               -1,
                                                               _bacnetProtocol.objectsCount,
                                                               _bacnetProtocol.objectsCount, 
                                                               false, 
                                                               false,
                                                               -1,
                                                               -1,
                                                               false,
                                                               "",
                                                               -1,
                                                               false);
                            _bacnetProtocol.objectsCount += 1;
                        }
                        break;

                    case Internal_Protocol.KNX:
                        break;

                    case Internal_Protocol.MBS:
                        break;
                }
            }
        }

        /// <summary>
        /// For SNVT 95, only item index 3 starts enabled, so a four-item definition yields items 0
        /// to 2 disabled and item 3 enabled. Every other known SNVT enables all its items.
        /// </summary>
        private bool GetEnabledValue(int snvtNumber, int snvtItemIdx)
        {
            if (snvtNumber == 95)
            {
                if (snvtItemIdx == 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Hides the index and device columns of the LON grid and shows every other column,
        /// including any index not listed here.
        /// </summary>
        internal bool ExternalVisibleColumn(int index)
        {
            if (index == _lonProtocol.COL_INDEX)
            {
                return false;
            }
            if (index == _lonProtocol.COL_DEVICE)
            {
                return false;
            }
            if (index == _lonProtocol.COL_SNVTNAME)
            {
                return true;
            }
            if (index == _lonProtocol.COL_ADDRESS)
            {
                return true;
            }
            if (index == _lonProtocol.COL_RW)
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// For BACnet, only the config ID, enabled, name, type and units columns are visible. For
        /// other protocols every internal column is hidden.
        /// </summary>
        internal bool InternalVisibleColumn(int index)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        if (index == _bacnetProtocol.COL_CONFIGID)
                        {
                            return true;
                        }
                        if (index == _bacnetProtocol.COL_ENABLED)
                        {
                            return true;
                        }
                        if (index == _bacnetProtocol.COL_DESCRIPTION)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_BACNAME)
                        {
                            return true;
                        }
                        if (index == _bacnetProtocol.COL_BACTYPE)
                        {
                            return true;
                        }
                        if (index == _bacnetProtocol.COL_BACID)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_UNITS)
                        {
                            return true;
                        }
                        if (index == _bacnetProtocol.COL_NC)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_MAPVALUE)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_NUMSTATES)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_RELDEFAULT)
                        {
                            return false;
                        }
                        if (index == _bacnetProtocol.COL_COVINCREMENT)
                        {
                            return false;
                        }
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one grid row per LON object. Each row gets internal cells first, then LON cells,
        /// then one conversions cell, which must match the column order from
        /// PopulateTemplateColumns. Any exception empties the list, so the caller gets either every
        /// row or none.
        /// </summary>
        public List<DataGridViewRow> PopulateTemplateTable()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            int numCol = 0;

            Exception exception = null;
            try
            {
                // Rows
                for (int row = 0; row < _lonProtocol.objectsCount; row++)
                {
                    DataGridViewRow objectRow = new DataGridViewRow();

                    // The row index is used as the object index in the internal container, which
                    // depends on the two lists having been filled in step.
                    switch (_internalProtocol)
                    {
                        case Internal_Protocol.BACNET:
                            _bacnetProtocol.PopulateRow(ref objectRow, row, null, false, false, "");
                            break;

                        case Internal_Protocol.KNX:
                            _knxProtocol.PopulateRow(ref objectRow, row);
                            break;

                        case Internal_Protocol.MBS:
                            _mbsProtocol.PopulateRow(ref objectRow, row, false);
                            break;
                    }

                    // LON cells are appended after the internal cells of the same row.
                    _lonProtocol.PopulateRow(ref objectRow, row);
                    PopulateRowConversions(ref objectRow, row);

                    rows.Add(objectRow);
                    numCol++;
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, exception);
                rows.Clear();
            }
            return rows;
        }

        /// <summary>
        /// Writes the enabled flag back to the object at index i. It builds a new object from the
        /// stored one, sets the flag, and stores the result in the list again.
        /// </summary>
        internal void ModifyEnabledObjStatus(int i, bool enabled)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        BACNetSrvObject obj = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);
                        obj.Active = enabled;
                        _bacnetProtocol._bacObjects[i] = obj;
                    }
                    break;

                case Internal_Protocol.KNX:
                    {
                        KnxComObject obj = new KnxComObject(_knxProtocol._knxObjects[i]);
                        obj.Enabled = enabled;
                        _knxProtocol._knxObjects[i] = obj;
                    }
                    break;

                case Internal_Protocol.MBS:
                    {
                        MbsObject obj = new MbsObject(_mbsProtocol.MbsObjects[i]);
                        obj.isEnabled = enabled;
                        _mbsProtocol.MbsObjects[i] = obj;
                    }
                    break;
            }
        }

        /// <summary>
        /// Cuts the BACnet object's name at index i to 64 characters. truncated is only ever set to
        /// true, never cleared, so a caller can pass one flag through many calls and see whether
        /// any name was cut.
        /// </summary>
        internal void ModifyNameObj(int i, ref bool truncated)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        BACNetSrvObject obj = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);
                        if (QuameTix.JalvirixUtils.TypeUtils.TextBiggerThanMaximum(obj.Name, 64))
                        {
                            truncated = true;
                        }
                        obj.Name = QuameTix.JalvirixUtils.TypeUtils.GetStringWithTruncate(obj.Name, 64);
                        _bacnetProtocol._bacObjects[i] = obj;
                    }
                    break;

                case Internal_Protocol.KNX:
                    break;

                case Internal_Protocol.MBS:
                    break;
            }
        }

        /// <summary>
        /// Adds the conversions cell. "-&gt;" means the BACnet object has filters or operations,
        /// "&lt;-" means the LON object has them, "-&gt; / &lt;-" means both do, and an empty value
        /// means neither.
        /// </summary>
        private void PopulateRowConversions(ref DataGridViewRow row, int i)
        {
            DataGridViewTextBoxCell conversionsCell = new DataGridViewTextBoxCell();
            conversionsCell.Value = "";

            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        if (_bacnetProtocol._bacObjects[i].FilterIDs.Count > 0 ||
                            _bacnetProtocol._bacObjects[i].OperationIDs.Count > 0)
                        {
                            conversionsCell.Value = "->";
                        }
                        break;
                    }
            }
            // The LON check runs for every protocol, while the BACnet check runs only for BACnet.
            if (_lonProtocol._lonObjects[i].filterIDs.Count > 0 ||
                _lonProtocol._lonObjects[i].operationIDs.Count > 0)
            {
                // The cell value was set to a string above, so ToString is safe to call on it
                // here.
                if (conversionsCell.Value.ToString() == "->")
                {
                    conversionsCell.Value = "-> / <-";
                }
                else
                {
                    conversionsCell.Value = "<-";
                }
            }

            row.Cells.Add(conversionsCell);
        }

        /// <summary>
        /// Adds a checkbox cell that is ticked when the BACnet object at index i is active. For
        /// other protocols it stays unticked.
        /// </summary>
        private void PopulateRowImport(ref DataGridViewRow row, int i)
        {
            DataGridViewCheckBoxCell importCell = new DataGridViewCheckBoxCell();
            importCell.Value = false;

            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        if (_bacnetProtocol._bacObjects[i].Active)
                        {
                            importCell.Value = true;
                        }
                        break;
                    }
            }

            row.Cells.Add(importCell);
        }


        /// <summary>
        /// Gathers columns in the order internal, LON, conversions, which must match the cell order
        /// PopulateTemplateTable writes. Every header is aligned bottom-left. On any exception the
        /// list is cleared and the error is logged.
        /// </summary>
        public List<DataGridViewColumn> PopulateTemplateColumns()
        {
            List<DataGridViewColumn> templateCols = new List<DataGridViewColumn>();
            List<DataGridViewColumn> auxCols = new List<DataGridViewColumn>();
            Exception exception = null;

            try
            {
                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        {
                            // Only BACnet adds internal columns; for other protocols this step
                            // adds nothing.
                            auxCols = _bacnetProtocol.GetInternalCols();
                        }
                        break;
                }
                foreach (DataGridViewColumn col in auxCols)
                {
                    templateCols.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }


                auxCols = _lonProtocol.GetExternalCols();
                foreach (DataGridViewColumn col in auxCols)
                {
                    templateCols.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                auxCols = GetConversionCols();
                foreach (DataGridViewColumn col in auxCols)
                {
                    templateCols.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, exception);
                templateCols.Clear();
            }

            return templateCols;
        }

        /// <summary>
        /// Reads the version from the text after "XIF Version ". Version needs at least a major and
        /// a minor part, so a bare number gets ".0" added: "XIF Version 4" gives 4.0, while "4.401"
        /// parses as it is. A header without the marker gives 0.0.0.0. Trailing text that is not a
        /// version throws, and Load catches it.
        /// </summary>
        private void ParseTemplateHeader(string headerLine)
        {
            string versionIndicator = "XIF Version ";
            int versionIndicatorIdx = headerLine.IndexOf(versionIndicator);
            if (versionIndicatorIdx != -1)
            {
                string version = headerLine.Substring(versionIndicatorIdx + versionIndicator.Length);
                if (version.Contains("."))
                {
                    _xifVersion = new Version(version);
                }
                else
                {
                    _xifVersion = new Version(version + ".0");
                }
            }
            else
            {
                _xifVersion = new Version("0.0.0.0");
            }
        }

        /// <summary>
        /// Builds the single conversions column as a text-button column that the user can edit. Its
        /// name and tooltip come from the shared resources.
        /// </summary>
        private List<DataGridViewColumn> GetConversionCols()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();

            System.Windows.Forms.DataGridViewCell dgvCell_input = new System.Windows.Forms.DataGridViewTextBoxCell();
            DataGridViewTextButtonColumn dgvCol_ = new DataGridViewTextButtonColumn();
            dgvCol_.Name = Properties.Resources.column_conversions;
            dgvCol_.ReadOnly = false;
            dgvCol_.Width = 80;
            dgvCol_.SortMode = DataGridViewColumnSortMode.Automatic;
            dgvCol_.Visible = true;
            dgvCol_.CellTemplate = dgvCell_input;
            dgvCol_.ToolTipText = Properties.Resources.column_conversionTooltip;
            cols.Add(dgvCol_);

            return cols;
        }

        /// <summary>
        /// Builds an editable "Import" checkbox column whose cells are the ones PopulateRowImport
        /// fills.
        /// </summary>
        private List<DataGridViewColumn> GetImportCol()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();

            System.Windows.Forms.DataGridViewCell dgvCell_input = new System.Windows.Forms.DataGridViewCheckBoxCell();
            DataGridViewCheckBoxColumn dgvCol_ = new DataGridViewCheckBoxColumn();
            dgvCol_.Name = "Import";
            dgvCol_.ReadOnly = false;
            dgvCol_.Width = 80;
            dgvCol_.SortMode = DataGridViewColumnSortMode.Automatic;
            dgvCol_.Visible = true;
            dgvCol_.CellTemplate = dgvCell_input;
            dgvCol_.ToolTipText = "Import";
            cols.Add(dgvCol_);

            return cols;
        }
    }
}
