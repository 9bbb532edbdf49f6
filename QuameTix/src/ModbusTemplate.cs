/*
 * Loads encrypted template files describing one Modbus device with its signals, a paired BACnet
 * server or KNX side and their conversions, and exports one project device back into such a file.
 * Load parses the header, Modbus, internal and conversion sections in turn, and the internal
 * protocol it records steers the switches that build grid rows, columns and column visibility.
 * Rows and columns are built separately and line up only because both add internal, Modbus and
 * conversion parts in that order. Export renumbers the device's signals from zero, deduplicates
 * conversions and keeps only referenced BACnet tables, then overwrites this instance's conversion
 * and protocol object lists while writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;

namespace QuameTix
{
    /// <summary>
    /// One instance serves either as a loaded template, read through the getters and grid builders,
    /// or as the exporter that writes a project device out. Both paths use the same protocol
    /// handler fields and conversion lists.
    /// </summary>
    public class ModbusTemplate
    {
        /// <summary>
        /// Path given to the last Load. It is read there once to fetch the encrypted bytes; the
        /// export asks for its own path through a dialog.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// The protocol handlers own the object lists that the getters expose. Load replaces all
        /// three with new instances on every call, and the export swaps their object lists for the
        /// exported sets.
        /// </summary>
        private ExternalMBM _modbusProtocol;
        private InternalBacNet _bacnetProtocol;
        private InternalKNX _knxProtocol;

        /// <summary>
        /// Conversions that ConversionID entries point to by list position. Both are null until
        /// Load reaches the conversion section or a GenerateTemplate call rebuilds them.
        /// </summary>
        private List<Conversion> _operations;
        private List<Conversion> _filters;
        /// <summary>
        /// Set to the Modbus handler's own signal list during parsing. It keeps pointing at that
        /// list even after an export assigns a new list to the handler.
        /// </summary>
        private List<MBMObject> _modbusObjects;
        /// <summary>
        /// Device read from the template's Device node and forced to enabled during parsing.
        /// </summary>
        private MBMDevice _modbusDevice;
        /// <summary>
        /// Chosen from the ProtocolType attribute while loading and NOT_DEFINED until then. For
        /// NOT_DEFINED, the grid code adds no internal cells or columns.
        /// </summary>
        private INTERNAL_PROTOCOLS _internalProtocol;

        // VERSION INFORMATION
        // Latest version of template
        private Version _templateVersion;
        // Latest version of compatible MAPS
        private Version _mapsVersion;

        // Stats
        private bool _initialized = false;

        private bool _importDisabledObj = false; //for import data table only

        /// <summary>
        /// Stays -1 until a header is parsed, and remains -1 afterwards when the Author attribute
        /// is absent.
        /// </summary>
        private int _authorOEM = -1;

        // Project
        private JalvirixProject _project;

        public bool ImportDisabled
        {
            get
            {
                return _importDisabledObj;
            }
            set
            {
                _importDisabledObj = value;
            }
        }

        #region Getters

        /// <summary>
        /// Null until Load parses the header. A template written by this class always carries
        /// version 1.0.0.0.
        /// </summary>
        public Version VersionTemplate
        {
            get
            {
                return _templateVersion;
            }
        }

        /// <summary>
        /// The setter replaces only this field. The device that parsing added to the Modbus
        /// handler's device list stays there.
        /// </summary>
        public MBMDevice MBMDevice
        {
            get
            {
                return _modbusDevice;
            }
            set
            {
                _modbusDevice = value;
            }
        }

        /// <summary>
        /// Returns the handler's live list rather than the _modbusObjects field, so after an export
        /// it yields the exported signals.
        /// </summary>
        public List<MBMObject> MBMObjects
        {
            get
            {
                return _modbusProtocol._mbmObjects;
            }
        }

        /// <summary>
        /// The grid code reads this list in step with MBMObjects, so position i describes the
        /// internal side of signal i.
        /// </summary>
        public List<BACNetSrvObject> BACObjects
        {
            get
            {
                return _bacnetProtocol._bacObjects;
            }
        }

        /// <summary>
        /// State text tables filled by a BACnet load. The export writes its own filtered tables and
        /// leaves these lists as they were.
        /// </summary>
        public List<BinaryStatesConfigObject> BinaryStates
        {
            get
            {
                return _bacnetProtocol._binaryStateValues;
            }
        }

        public List<MultiStatesConfigObject> MultistateStates
        {
            get
            {
                return _bacnetProtocol._multiStateValues;
            }
        }

        public List<BACnetMAPState> MAPTable
        {
            get
            {
                return _bacnetProtocol._MAPTables;
            }
        }

        /// <summary>
        /// KNX counterpart of BACObjects, also paired with MBMObjects by index.
        /// </summary>
        public List<KNXComObject> KNXObjects
        {
            get
            {
                return _knxProtocol._knxObjects;
            }
        }


        /// <summary>
        /// Returns the field itself, so it is null before any load or export and holds the rebuilt,
        /// deduplicated list after an export.
        /// </summary>
        public List<Conversion> Operations
        {
            get
            {
                return _operations;
            }
        }

        public List<Conversion> Filters
        {
            get
            {
                return _filters;
            }
        }

        public Version VersionMAPS
        {
            get
            {
                return _mapsVersion;
            }
        }

        public int AuthorOEM
        {
            get
            {
                return _authorOEM;
            }
        }

        public bool Initialized
        {
            get
            {
                return _initialized;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Starts with empty handlers and no internal protocol, which is enough for an export or
        /// for a Load that replaces them. _project stays null here.
        /// </summary>
        public ModbusTemplate()
        {
            _internalProtocol = INTERNAL_PROTOCOLS.NOT_DEFINED;
            _modbusProtocol = new ExternalMBM(_internalProtocol);
            _bacnetProtocol = new InternalBacNet();
            _knxProtocol = new InternalKNX();
        }

        /// <summary>
        /// Same start state, plus the project reference that the export passes along to its XML
        /// builders.
        /// </summary>
        public ModbusTemplate(JalvirixProject project)
        {
            _internalProtocol = INTERNAL_PROTOCOLS.NOT_DEFINED;
            _modbusProtocol = new ExternalMBM(_internalProtocol);
            _bacnetProtocol = new InternalBacNet();
            _knxProtocol = new InternalKNX();
            _project = project;
        }
        #endregion

        #region BASIC TEMPLATE OPERATIONS

        /// <summary>
        /// Loads an encrypted template. It returns false when decryption yields null, when any
        /// section fails to parse, or when an exception is thrown. Fresh protocol objects are
        /// created on every call so that data from an earlier load is not mixed in.
        /// </summary>
        public bool Load(string filePath, INTERNAL_PROTOCOLS internalProtocol)
        {
            // File reading, decryption, XML parsing and the header parser can all throw. The catch
            // turns any of these into a logged false.
            try
            {
                // Initialize protocols settings
                _modbusProtocol = new ExternalMBM(_internalProtocol);
                _bacnetProtocol = new InternalBacNet();
                _knxProtocol = new InternalKNX();

                _filePath = filePath;
                
                // Decrypt XML file.
                string xmlTemplateContents = TemplateCryptOMatic.decryptTemplate(File.ReadAllBytes(_filePath));
                // A null result from the decryptor stops the load before any XML parsing, leaving
                // the fresh, empty handlers in place.
                if (xmlTemplateContents == null)
                {
                    return false;
                }

                // Load XML
                XmlDocument xDoc = new XmlDocument();
                // Malformed XML throws here and is caught below.
                xDoc.LoadXml(xmlTemplateContents);
                // The root element must be Template. If it is missing, the header parser
                // dereferences null, and the resulting exception ends the load with false.
                XmlNode templateNode = xDoc.SelectSingleNode("Template");

                // Parse Template Header
                ParseTemplateHeader(templateNode);

                // Parse Modbus protocol
                if (!ParseXMLModbusProtocol(templateNode.SelectSingleNode("ExternalProtocol")))
                {
                    // A missing ExternalProtocol node, or a parse error in it, ends the load, so
                    // the internal and conversion sections are not read.
                    return false;
                }

                // Parse Internal protocol
                if (!ParseXMLInternalProtocol(templateNode.SelectSingleNode("InternalProtocol")))
                {
                    // The internal section comes after the Modbus one, so a failure here leaves
                    // the Modbus signals already parsed into the handler.
                    return false;
                }

                // Parse conversions
                if (!JalvirixXML.ParseConversionsFromXML(templateNode.SelectSingleNode("Conversions"), out _operations, out _filters))
                {
                    return false;
                }

                // _initialized becomes true only when decryption and all three sections succeed.
                _initialized = true;
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        #endregion

        #region DataGridView Functions
        //Internal use 
        internal bool ExternalVisibleColumn(int index)
        {
            // Checks run from top to bottom, so if two column constants share an index, the first
            // match decides. Index, device, byte order and bit columns are hidden.
            if (index == _modbusProtocol.COL_INDEX)
                return false;
            if (index == _modbusProtocol.COL_DEVICE)
                return false;
            if (index == _modbusProtocol.COL_READ)
                return true;
            if (index == _modbusProtocol.COL_WRITE)
                return true;
            if (index == _modbusProtocol.COL_DATALENGTH)
                return true;
            if (index == _modbusProtocol.COL_FORMAT)
                return true;
            if (index == _modbusProtocol.COL_BYTEORDER)
                return false;
            if (index == _modbusProtocol.COL_ADDRESS)
                return true;
            if (index == _modbusProtocol.COL_BIT)
                return false;

            // Indexes that match no listed column stay visible, the opposite default from
            // InternalVisibleColumn.
            return true;
        }

        /// <summary>
        /// Internal counterpart of the method above. Unlisted indexes, and a NOT_DEFINED protocol,
        /// are treated as hidden.
        /// </summary>
        internal bool InternalVisibleColumn(int index)
        {


            // Uses the protocol recorded by the last Load, so the column constants of that handler
            // decide which indexes are compared.
            switch (_internalProtocol)
            {
                case INTERNAL_PROTOCOLS.BACNET:
                    if (index == _bacnetProtocol.COL_CONFIGID)
                        return true;
                    if (index == _bacnetProtocol.COL_ENABLED)
                        return true;
                    if (index == _bacnetProtocol.COL_DESCRIPTION)
                        return false;
                    if (index == _bacnetProtocol.COL_BACNAME)
                        return true;
                    if (index == _bacnetProtocol.COL_BACTYPE)
                        return true;
                    if (index == _bacnetProtocol.COL_BACID)
                        return false;
                    if (index == _bacnetProtocol.COL_UNITS)
                        return true;
                    if (index == _bacnetProtocol.COL_NC)
                        return false;
                    if (index == _bacnetProtocol.COL_MAPVALUE)
                        return false;
                    if (index == _bacnetProtocol.COL_NUMSTATES)
                        return false;
                    if (index == _bacnetProtocol.COL_RELDEFAULT)
                        return false;
                    if (index == _bacnetProtocol.COL_COVINCREMENT)
                        return false;
                    // The explicit false checks above give the same result as this fall-through.
                    // For BACnet, only the configuration ID, enabled, name, type and units columns
                    // are shown.
                    return false;

                case INTERNAL_PROTOCOLS.KNX:
                    if (index == _knxProtocol.COL_CONFIGID)
                        return true;
                    if (index == _knxProtocol.COL_ENABLED)
                        return true;
                    if (index == _knxProtocol.COL_DESCRIPTION)
                        return true;
                    if (index == _knxProtocol.COL_DPT)
                        return true;
                    if (index == _knxProtocol.COL_SENDING)
                        return true;
                    if (index == _knxProtocol.COL_LISTENING)
                        return false;
                    if (index == _knxProtocol.COL_U)
                        return true;
                    if (index == _knxProtocol.COL_T)
                        return true;
                    if (index == _knxProtocol.COL_RI)
                        return false;
                    if (index == _knxProtocol.COL_W)
                        return true;
                    if (index == _knxProtocol.COL_R)
                        return true;
                    if (index == _knxProtocol.COL_PRIORITY)
                        return false;
                    // For KNX, the listening, RI and priority columns are hidden along with any
                    // unlisted index, and the other listed columns are shown.
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one row per Modbus signal. Cells are added as internal cells, then Modbus cells,
        /// then the conversion cell, which must match the column order in PopulateTemplateColumns.
        /// Any exception clears the list, so the grid receives either every row or none.
        /// </summary>
        public List<DataGridViewRow> PopulateTemplateTable()
        {
            // Stays empty when there are no signals, so the grid then gets no rows.
            List<DataGridViewRow> rowList = new List<DataGridViewRow>();

            int k = 0;
            try
            {
                // The Modbus handler's objectsCount sets the row count. The internal list is read
                // at the same index i, so it must hold at least as many entries, or the resulting
                // exception empties the whole result.
                for (int i = 0; i < _modbusProtocol.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    // NOT_DEFINED has no case, so such rows start directly with the Modbus cells.
                    switch (_internalProtocol)
                    {
                        case INTERNAL_PROTOCOLS.BACNET:
                            _bacnetProtocol.PopulateRow(ref row, i, EXTERNAL_PROTOCOLS.NOT_DEFINED);
                            break;
                        case INTERNAL_PROTOCOLS.KNX:
                            _knxProtocol.PopulateRow(ref row, i);
                            break;
                    }

                    // Modbus cells are appended to the same row object after the internal ones, so
                    // their positions depend on how many internal cells came first.
                    _modbusProtocol.PopulateRow(ref row, i);

                    // The conversion marker is always the last cell, matching the conversion
                    // column that PopulateTemplateColumns adds last.
                    PopulateRowConversions(ref row, i);
                    rowList.Add(row);
                    k++;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex.Message);
                rowList.Clear();
            }
            return rowList;
        }

        /// <summary>
        /// i indexes the internal object list. The element is read, changed and written back so
        /// that the change reaches the list when the element is a value type.
        /// </summary>
        internal void ModifyEnabledObjStatus(int i, bool enabled)
        {
            // NOT_DEFINED changes nothing. An index outside the internal list makes the List
            // indexer throw ArgumentOutOfRangeException, which this method does not catch.
            switch (_internalProtocol)
            {
                case INTERNAL_PROTOCOLS.BACNET:
                    BACNetSrvObject bo = _bacnetProtocol._bacObjects[i];
                    bo.active = enabled;
                    _bacnetProtocol._bacObjects[i] = bo;
                    break;
                case INTERNAL_PROTOCOLS.KNX:
                    KNXComObject bk = _knxProtocol._knxObjects[i];
                    bk.commEnabled = enabled;
                    _knxProtocol._knxObjects[i] = bk;
                    break;
            }
        }

        /// <summary>
        /// Adds the conversion marker cell. "-&gt;" means the internal side has conversions,
        /// "&lt;-" means the Modbus side has them, and "-&gt; / &lt;-" means both sides do. The
        /// internal side is checked first because the Modbus check tests for its "-&gt;".
        /// </summary>
        private void PopulateRowConversions(ref DataGridViewRow row, int i)
        {
            DataGridViewTextBoxCell cellconversions = new DataGridViewTextBoxCell();
            // The empty start value keeps the ToString call below from running on null when the
            // internal side has no conversions.
            cellconversions.Value = "";

            switch (_internalProtocol)
            {
                case INTERNAL_PROTOCOLS.BACNET:
                    if (_bacnetProtocol._bacObjects[i].filterIDs.Count > 0 || _bacnetProtocol._bacObjects[i].operationIDs.Count > 0)
                        cellconversions.Value = "->";
                    break;
                case INTERNAL_PROTOCOLS.KNX:
                    if (_knxProtocol._knxObjects[i].filterIDs.Count > 0 || _knxProtocol._knxObjects[i].operationIDs.Count > 0)
                        cellconversions.Value = "->";
                    break;
            }

            // Example: a BACnet object with one filter and a Modbus signal with none give "->". If
            // the Modbus signal also has one operation, the cell reads "-> / <-". If only the
            // Modbus signal has conversions, it reads "<-".
            if (_modbusProtocol._mbmObjects[i].filterIDs.Count > 0 || _modbusProtocol._mbmObjects[i].operationIDs.Count > 0)
            {
                if (cellconversions.Value.ToString() == "->")
                    cellconversions.Value = "-> / <-";
                else
                    cellconversions.Value = "<-";
            }
            row.Cells.Add(cellconversions);
        }

        private void PopulateRowImport(ref DataGridViewRow row, int i)
        {
            // The checkbox is ticked when the internal object is enabled: active for BACnet,
            // commEnabled for KNX. With no internal protocol it stays unticked.
            DataGridViewCheckBoxCell cellimport = new DataGridViewCheckBoxCell();
            cellimport.Value = false;

            switch (_internalProtocol)
            {
                case INTERNAL_PROTOCOLS.BACNET:
                    if (_bacnetProtocol._bacObjects[i].active)
                        cellimport.Value = true;
                    break;
                case INTERNAL_PROTOCOLS.KNX:
                    if (_knxProtocol._knxObjects[i].commEnabled)
                        cellimport.Value = true;
                    break;
            }
            row.Cells.Add(cellimport);
        }

        /// <summary>
        /// Returns columns in the order internal, Modbus, conversion, to line up with the cells
        /// added by PopulateTemplateTable. On error the list is empty.
        /// </summary>
        public List<DataGridViewColumn> PopulateTemplateColumns()
        {
            // currentColumns starts empty so that, with no internal protocol, the first loop adds
            // nothing.
            List<DataGridViewColumn> columnList = new List<DataGridViewColumn>();
            List<DataGridViewColumn> currentColumns = new List<DataGridViewColumn>();

            try
            {
                switch (_internalProtocol)
                {
                    case INTERNAL_PROTOCOLS.BACNET:
                        currentColumns = _bacnetProtocol.GetInternalCols();
                        break;
                    case INTERNAL_PROTOCOLS.KNX:
                        currentColumns = _knxProtocol.GetInternalCols();
                        break;
                }

                foreach (DataGridViewColumn col in currentColumns)
                {
                    columnList.Add(col);
                    // Setting the alignment after the add still takes effect, because the list
                    // holds the same column object.
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                // Modbus columns follow the internal ones, as the Modbus cells do in each row.
                currentColumns = _modbusProtocol.GetExternalCols();
                foreach (DataGridViewColumn col in currentColumns)
                {
                    columnList.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                // A single conversion column closes the list, lining up with the marker cell added
                // last to each row.
                currentColumns = GetConversionCols();
                foreach (DataGridViewColumn col in currentColumns)
                {
                    columnList.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex.Message);
                columnList.Clear();
            }
            return columnList;
        }

        #endregion

        #region Export Templates
        /// <summary>
        /// Exports one device's BACnet signals as a standalone template. _bacObjects must run
        /// parallel to _mbmObjects, since the BACnet object for signal i is read at the same index
        /// i. mFilters and mOperations are the project-wide conversion lists that the objects'
        /// filterIDs and operationIDs index into.
        /// </summary>
        internal bool GenerateTemplate(MBMDevice dev, List<BACNetSrvObject> _bacObjects, List<MBMObject> _mbmObjects,
            List<Conversion> mFilters, List<Conversion> mOperations,
            List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multiStates, List<BACnetMAPState> mapTable)
        {
            try
            {
                List<BACNetSrvObject> bacObjects = new List<BACNetSrvObject>();
                List<MBMObject> mbmObjects = new List<MBMObject>();

                // The instance's conversion lists are replaced with empty ones and refilled with
                // only the conversions this device uses. Whatever an earlier Load put there is
                // dropped.
                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                // Select only objects of current device
                int id = 0;
                // Virtual signals and signals of other devices or ports are skipped. The kept
                // signals are numbered densely from 0, so the exported template does not depend on
                // where the device sat in the project.
                for (int i = 0; i < _mbmObjects.Count; i++)
                {
                    // A signal is kept only when both its device index and its port match the
                    // device and it is not virtual.
                    if (_mbmObjects[i].deviceIndex == dev.index && _mbmObjects[i].port == dev.nodeIndex && _mbmObjects[i].isVirtual == false)
                    {
                        MBMObject tMBM = _mbmObjects[i];
                        tMBM.configID = id;
                        tMBM.externalID = id;
                        // Device and port are reset to 0 because the template holds a single
                        // device.
                        tMBM.deviceIndex = 0;
                        tMBM.port = 0;
                        // The ID lists are copied so that renumbering them below leaves the
                        // project's own objects untouched.
                        tMBM.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        tMBM.operationIDs = _mbmObjects[i].operationIDs.ToList();
                        mbmObjects.Add(tMBM);

                        // Example: if project signals 3, 4 and 9 belong to the device, they get
                        // IDs 0, 1 and 2, and BACnet objects 3, 4 and 9 are taken along with the
                        // same new IDs.
                        BACNetSrvObject tBac = _bacObjects[i];
                        tBac.configID = (short)id;
                        tBac.externalID = id;
                        // The BACnet object takes the Modbus signal's conversion IDs, not its own,
                        // so both sides of a signal export the same conversions.
                        tBac.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        tBac.operationIDs = _mbmObjects[i].operationIDs.ToList();
                        bacObjects.Add(tBac);

                        id++;
                    }
                }

                // Select filters / operations defintions
                for (int i = 0; i < bacObjects.Count; i++)
                {
                    // The BACnet and Modbus lists hold the same IDs, so the second pass over a
                    // signal normally finds every conversion already contained and only rewrites
                    // the index.
                    for (int j = 0; j < bacObjects[i].filterIDs.Count; j++)
                    {
                        // contTo receives the position of an equal conversion already in _filters
                        // when ConversionContained reports one.
                        int contTo = -1;
                        // Example: signal 0 uses project filter 5, and signal 1 uses filters 5 and
                        // 2, where the two filters differ. Filter 5 is appended as exported index
                        // 0 and later references to it become 0. Filter 2 is appended as index 1.
                        // The exported list holds two entries in first-use order.
                        if (JalvirixConversion.ConversionContained(mFilters[bacObjects[i].filterIDs[j].id], _filters, out contTo) == true)
                        {
                            ConversionID cID = bacObjects[i].filterIDs[j];
                            cID.id = (short)contTo;
                            bacObjects[i].filterIDs[j] = cID;
                        }
                        else
                        {
                            // The project conversion is appended unchanged, and the reference is
                            // pointed at its new position at the end of the list.
                            _filters.Add(mFilters[bacObjects[i].filterIDs[j].id]);
                            ConversionID cID = bacObjects[i].filterIDs[j];
                            // The cast to short limits the new index to 32767 conversions.
                            cID.id = (short)(_filters.Count - 1);
                            bacObjects[i].filterIDs[j] = cID;
                        }
                    }

                    // The Modbus side repeats the remapping on its own copy of the ID list, so
                    // both sides end up with the same exported indexes.
                    for (int j = 0; j < mbmObjects[i].filterIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[mbmObjects[i].filterIDs[j].id], _filters, out contTo) == true)
                        {
                            ConversionID cID = mbmObjects[i].filterIDs[j];
                            cID.id = (short)contTo;
                            mbmObjects[i].filterIDs[j] = cID;
                        }
                        else
                        {
                            _filters.Add(mFilters[mbmObjects[i].filterIDs[j].id]);
                            ConversionID cID = mbmObjects[i].filterIDs[j];
                            cID.id = (short)(_filters.Count - 1);
                            mbmObjects[i].filterIDs[j] = cID;
                        }
                    }

                    // Operations follow the same scheme against mOperations and _operations.
                    // Filter indexes and operation indexes are numbered separately, each starting
                    // from 0.
                    for (int j = 0; j < bacObjects[i].operationIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[bacObjects[i].operationIDs[j].id], _operations, out contTo) == true)
                        {
                            ConversionID cID = bacObjects[i].operationIDs[j];
                            cID.id = (short)contTo;
                            bacObjects[i].operationIDs[j] = cID;
                        }
                        else
                        {
                            _operations.Add(mOperations[bacObjects[i].operationIDs[j].id]);
                            ConversionID cID = bacObjects[i].operationIDs[j];
                            cID.id = (short)(_operations.Count - 1);
                            bacObjects[i].operationIDs[j] = cID;
                        }
                    }
                    for (int j = 0; j < mbmObjects[i].operationIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[mbmObjects[i].operationIDs[j].id], _operations, out contTo) == true)
                        {
                            ConversionID cID = mbmObjects[i].operationIDs[j];
                            cID.id = (short)contTo;
                            mbmObjects[i].operationIDs[j] = cID;
                        }
                        else
                        {
                            _operations.Add(mOperations[mbmObjects[i].operationIDs[j].id]);
                            ConversionID cID = mbmObjects[i].operationIDs[j];
                            cID.id = (short)(_operations.Count - 1);
                            mbmObjects[i].operationIDs[j] = cID;
                        }
                    }
                }

                // Only export tables required by objects
                List<BinaryStatesConfigObject> connectedBinaries = new List<BinaryStatesConfigObject>();
                List<MultiStatesConfigObject> connectedMultistates = new List<MultiStatesConfigObject>();
                // Exported tables are collected in first-use order as the objects are walked.
                List<BACnetMAPState> connectedMAPTables = new List<BACnetMAPState>();
                // Project table index -> exported table index
                Dictionary<int, int> binaryIndexMap = new Dictionary<int, int>();
                // The maps let several objects that share one project table point at a single
                // exported copy.
                Dictionary<int, int> multistateIndexMap = new Dictionary<int, int>();
                Dictionary<int, int> mapIndexMap = new Dictionary<int, int>();

                // Example: objects with binary lutIndex 7, 3 and 7 export the tables [7, 3] and
                // get lutIndex 0, 1 and 0.
                for (int i = 0; i < bacObjects.Count; i++)
                {
                    // A lutIndex of -1 means the object has no state text table.
                    if (bacObjects[i].lutIndex != -1)
                    {
                        // Add binary tables
                        if (JalvirixBACnet.ObjectIsBinary(bacObjects[i]))
                        {
                            int res = 0;

                            // A table that is already exported gives its new index directly,
                            // without adding a second copy.
                            if (binaryIndexMap.TryGetValue(bacObjects[i].lutIndex, out res))
                            {
                                BACNetSrvObject newObject = bacObjects[i];
                                newObject.lutIndex = res;
                                bacObjects[i] = newObject;
                            }
                            else
                            {
                                // The table is read from the project lists at its project index
                                // before it is given its position in the exported list.
                                BinaryStatesConfigObject newBinary = binaryStates[bacObjects[i].lutIndex];

                                // Update index
                                binaryIndexMap[bacObjects[i].lutIndex] = connectedBinaries.Count;
                                // The table's own index field is also set to its exported
                                // position, so the written table and the objects referring to it
                                // agree.
                                newBinary.index = connectedBinaries.Count;

                                // Add to list
                                connectedBinaries.Add(newBinary);

                                // Update parent object
                                BACNetSrvObject newObject = bacObjects[i];
                                // The object's lutIndex is overwritten only after the map entry
                                // has been keyed by the old project index. Reversing these steps
                                // would key the map by the exported index.
                                newObject.lutIndex = (connectedBinaries.Count - 1);
                                bacObjects[i] = newObject;
                            }
                        }

                        // Add multistate tables
                        if (JalvirixBACnet.ObjectIsMultistate(bacObjects[i]))
                        {
                            int res = 0;

                            if (multistateIndexMap.TryGetValue(bacObjects[i].lutIndex, out res))
                            {
                                BACNetSrvObject newObject = bacObjects[i];
                                newObject.lutIndex = res;
                                bacObjects[i] = newObject;
                            }
                            else
                            {
                                // Update index
                                MultiStatesConfigObject ns = multiStates[bacObjects[i].lutIndex];
                                // Same ordering as for binary tables: the map is keyed by the
                                // project index before the object is renumbered.
                                multistateIndexMap[bacObjects[i].lutIndex] = connectedMultistates.Count;
                                ns.index = connectedMultistates.Count;

                                // Add to list
                                connectedMultistates.Add(ns);

                                // Update parent object
                                BACNetSrvObject newObject = bacObjects[i];
                                newObject.lutIndex = (connectedMultistates.Count - 1);
                                bacObjects[i] = newObject;
                            }
                        }
                    }

                }

                // Add MAP tables
                for (int i = 0; i < bacObjects.Count; i++)
                {
                    // A mapIndex of -1 or 255 means the object has no MAP table.
                    if (bacObjects[i].mapIndex != -1 && bacObjects[i].mapIndex != 255)
                    {
                        int res = 0;
                        // MAP tables are handled in a separate pass with their own map. Example:
                        // mapIndex values 4, 4 and 1 export tables [4, 1] and become 0, 0 and 1.
                        if (mapIndexMap.TryGetValue(bacObjects[i].mapIndex, out res))
                        {
                            BACNetSrvObject newObject = bacObjects[i];
                            newObject.mapIndex = res;
                            bacObjects[i] = newObject;
                        }
                        else
                        {
                            // Update index
                            BACnetMAPState ns = mapTable[bacObjects[i].mapIndex];
                            mapIndexMap[bacObjects[i].mapIndex] = connectedMAPTables.Count;
                            ns.index = connectedMAPTables.Count;

                            // Add to list
                            connectedMAPTables.Add(ns);

                            // Update parent object
                            BACNetSrvObject newObject = bacObjects[i];
                            newObject.mapIndex = (connectedMAPTables.Count - 1);
                            bacObjects[i] = newObject;
                        }
                    }
                }


                // SAVE
                if (!GenerateXMLTemplate(dev, mbmObjects, bacObjects, connectedBinaries, connectedMultistates, connectedMAPTables))
                {
                    // Only a failed file write gives false here. A cancelled save dialog returns
                    // true from the writer.
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false. Examples include an index out of
                // range when the BACnet list is shorter than the Modbus list, or when a conversion
                // or table index exceeds the project lists.
                JalvirixLog.WriteError("Unable to GenerateMBMTemplate. Error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// KNX variant of the export. _knxObjects must run parallel to _mbmObjects by index, and
        /// conversions are deduplicated the same way as for BACnet. KNX has no state or MAP tables
        /// to carry over.
        /// </summary>
        internal bool GenerateTemplate(MBMDevice dev, List<KNXComObject> _knxObjects, List<MBMObject> _mbmObjects,
            List<Conversion> mFilters, List<Conversion> mOperations)
        {
            try
            {
                List<KNXComObject> knxObjects = new List<KNXComObject>();
                List<MBMObject> mbmObjects = new List<MBMObject>();

                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                // Select only objects of current device
                int id = 0;
                // Signals are selected with the same device, port and virtual tests as in the
                // BACnet export, and renumbered densely from 0.
                for (int i = 0; i < _mbmObjects.Count; i++)
                {
                    if (_mbmObjects[i].deviceIndex == dev.index && _mbmObjects[i].port == dev.nodeIndex && _mbmObjects[i].isVirtual == false)
                    {
                        MBMObject tMBM = _mbmObjects[i];
                        tMBM.configID = id;
                        tMBM.externalID = id;
                        tMBM.deviceIndex = 0;
                        tMBM.port = 0;
                        tMBM.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        tMBM.operationIDs = _mbmObjects[i].operationIDs.ToList();
                        mbmObjects.Add(tMBM);

                        // _knxObjects[i] is paired with Modbus signal i, so the KNX list must be
                        // at least as long as the Modbus list.
                        KNXComObject tKNX = _knxObjects[i];
                        tKNX.configID = (short)id;
                        // Unlike the BACnet case, externalID is also cast to short here.
                        tKNX.externalID = (short)id;
                        // The KNX object takes the Modbus signal's conversion IDs, so both sides
                        // export identical references.
                        tKNX.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        tKNX.operationIDs = _mbmObjects[i].operationIDs.ToList();

                        knxObjects.Add(tKNX);

                        id++;
                    }
                }

                // Select filters / operations defintions
                for (int i = 0; i < knxObjects.Count; i++)
                {
                    // Each reference becomes the index of its conversion in the rebuilt _filters,
                    // and the conversion is appended on first use, exactly as in the BACnet
                    // export.
                    for (int j = 0; j < knxObjects[i].filterIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[knxObjects[i].filterIDs[j].id], _filters, out contTo) == true)
                        {
                            ConversionID cID = knxObjects[i].filterIDs[j];
                            cID.id = (short)contTo;
                            knxObjects[i].filterIDs[j] = cID;
                        }
                        else
                        {
                            _filters.Add(mFilters[knxObjects[i].filterIDs[j].id]);
                            ConversionID cID = knxObjects[i].filterIDs[j];
                            cID.id = (short)(_filters.Count - 1);
                            knxObjects[i].filterIDs[j] = cID;
                        }
                    }

                    for (int j = 0; j < mbmObjects[i].filterIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[mbmObjects[i].filterIDs[j].id], _filters, out contTo) == true)
                        {
                            ConversionID cID = mbmObjects[i].filterIDs[j];
                            cID.id = (short)contTo;
                            mbmObjects[i].filterIDs[j] = cID;
                        }
                        else
                        {
                            _filters.Add(mFilters[mbmObjects[i].filterIDs[j].id]);
                            ConversionID cID = mbmObjects[i].filterIDs[j];
                            cID.id = (short)(_filters.Count - 1);
                            mbmObjects[i].filterIDs[j] = cID;
                        }
                    }

                    for (int j = 0; j < knxObjects[i].operationIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[knxObjects[i].operationIDs[j].id], _operations, out contTo) == true)
                        {
                            ConversionID cID = knxObjects[i].operationIDs[j];
                            cID.id = (short)contTo;
                            knxObjects[i].operationIDs[j] = cID;
                        }
                        else
                        {
                            _operations.Add(mOperations[knxObjects[i].operationIDs[j].id]);
                            ConversionID cID = knxObjects[i].operationIDs[j];
                            cID.id = (short)(_operations.Count - 1);
                            knxObjects[i].operationIDs[j] = cID;
                        }

                    }
                    // The Modbus operations are remapped last and normally find every entry
                    // already added by the KNX pass.
                    for (int j = 0; j < mbmObjects[i].operationIDs.Count; j++)
                    {
                        int contTo = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[mbmObjects[i].operationIDs[j].id], _operations, out contTo) == true)
                        {
                            ConversionID cID = mbmObjects[i].operationIDs[j];
                            cID.id = (short)contTo;
                            mbmObjects[i].operationIDs[j] = cID;
                        }
                        else
                        {
                            _operations.Add(mOperations[mbmObjects[i].operationIDs[j].id]);
                            ConversionID cID = mbmObjects[i].operationIDs[j];
                            cID.id = (short)(_operations.Count - 1);
                            mbmObjects[i].operationIDs[j] = cID;
                        }
                    }
                }

                // SAVE
                if (!GenerateXMLTemplate(dev, mbmObjects, knxObjects))
                {
                    // A cancelled dialog returns true from GenerateXMLTemplate, so only a failed
                    // write makes this false.
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GenerateMBMTemplate. Error: " + ex.Message);
                return false;
            }
        }
        #endregion

        #region Parsing functions XML
        /// <summary>
        /// Version and MAPSVersion are required. A missing attribute throws on the null reference,
        /// and a malformed string throws from the Version constructor; both end Load with false.
        /// Author is optional and defaults to -1, but a value that is not an integer makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private void ParseTemplateHeader(XmlNode templateNode)
        {
            // Load version
            _templateVersion = new Version(templateNode.Attributes["Version"].Value.ToString());
            _mapsVersion = new Version(templateNode.Attributes["MAPSVersion"].Value.ToString());

            // Filter author OEM
            _authorOEM = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(templateNode, "Author", "-1"));
        }

        /// <summary>
        /// Selects the internal protocol from ProtocolType. An unknown type sets NOT_DEFINED and
        /// still returns true, so the template loads but the grid shows no internal columns or
        /// cells.
        /// </summary>
        private bool ParseXMLInternalProtocol(XmlNode internalNode)
        {
            // Starts true so that an unknown ProtocolType, which parses nothing, still counts as
            // success.
            Boolean er = true;
            try
            {
                // ProtocolType must match exactly, including case. A null node or a missing
                // attribute throws, and the catch below turns that into false.
                switch (internalNode.Attributes["ProtocolType"].Value.ToString())
                {
                    case "BACnet Server":
                        _internalProtocol = INTERNAL_PROTOCOLS.BACNET;
                        er = ParseXMLBACnetProtocol(internalNode);
                        break;
                    case "KNX":
                        _internalProtocol = INTERNAL_PROTOCOLS.KNX;
                        er = ParseXMLKNXProtocol(internalNode);
                        break;
                    default:
                        _internalProtocol = INTERNAL_PROTOCOLS.NOT_DEFINED;
                        break;
                }
                return er;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLInternalProtocol: Unable to read Internal Protocol template data. Messsage: " + ex.Message);
                er = false;
                return er;
            }
        }

        private bool ParseXMLModbusProtocol(XmlNode xmlNode)
        {
            try
            {
                // A missing ExternalProtocol node fails the load instead of throwing.
                if (xmlNode == null)
                    return false;

                // The device parsed from the Device node becomes the template's single device.
                _modbusDevice = _modbusProtocol.ParseMBMDevice(xmlNode.SelectSingleNode("Device"));
                // The template device is always loaded as enabled, whatever the file says.
                _modbusDevice.enabled = true;                                           //We force to set it to true
                // enabled is set before the Add, so the registered device carries the flag whether
                // the list stores a copy or the same object.
                _modbusProtocol._rtuDevices.Add(_modbusDevice);

                // Signals fill the handler's own _mbmObjects list, which the next line then
                // captures.
                _modbusProtocol.ParseMBMObjects(xmlNode.SelectSingleNode("Signals"));           // Get Modbus objects
                // _modbusObjects refers to the same list as the protocol object, not a copy.
                _modbusObjects = _modbusProtocol._mbmObjects;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLModbusProtocol: Unable to read Modbus template data. Messsage: " + ex.Message);
                return false;
            }
            return true;
        }

        private bool ParseXMLBACnetProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode == null)
                    return false;

                // BACnetObject elements are direct children of the internal node, while the three
                // table groups each sit under their own container element.
                _bacnetProtocol.ParseBACObjects(xmlNode.SelectNodes("BACnetObject"));         // Get BACnet objects

                // In files written by this class, an object's lutIndex and mapIndex equal the
                // position of its table within these groups, because the export numbers tables in
                // the order it writes them.
                _bacnetProtocol.ParseMultiStateTables(xmlNode.SelectSingleNode("MultiStateTextTables"));
                _bacnetProtocol.ParseBinaryStateTables(xmlNode.SelectSingleNode("BinaryStateTextTables"));
                _bacnetProtocol.ParseMAPStateTables(xmlNode.SelectSingleNode("MAPConfiguration"));
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLBACnetProtocol: Unable to read BACnet template data. Messsage: " + ex.Message);
                return false;
            }
            return true;
        }

        private bool ParseXMLKNXProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode == null)
                    return false;

                // Only KNXObject elements are read, because KNX templates carry no table groups.
                _knxProtocol.ParseKNXObjects(xmlNode.SelectNodes("KNXObject"));         // Get KNX objects


            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLKNXProtocol: Unable to read KNX template data. Messsage: " + ex.Message);
                return false;
            }
            return true;
        }

        #endregion

        #region Generate XML
        private List<DataGridViewColumn> GetConversionCols()
        {
            List<DataGridViewColumn> colList = new List<DataGridViewColumn>();

            // With a text box cell as the cell template, new cells in this column are plain text
            // cells, like the marker cell that PopulateRowConversions adds.
            DataGridViewCell row2 = new DataGridViewTextBoxCell();
            DataGridViewTextButtonColumn colconversion = new DataGridViewTextButtonColumn();
            colconversion.Name = Resources.column_conversions;
            colconversion.ReadOnly = false;
            // A fixed width of 80 pixels with automatic sorting, so rows can be ordered by their
            // conversion marker.
            colconversion.Width = 80;
            colconversion.SortMode = DataGridViewColumnSortMode.Automatic;
            colconversion.Visible = true;
            colconversion.CellTemplate = row2;
            colconversion.ToolTipText = Resources.column_conversionTooltip;

            colList.Add(colconversion);
            return colList;
        }

        private List<DataGridViewColumn> GetImportCol()
        {
            List<DataGridViewColumn> colList = new List<DataGridViewColumn>();

            // The checkbox template matches the checkbox cells built by PopulateRowImport.
            DataGridViewCheckBoxCell row4bool = new DataGridViewCheckBoxCell();
            DataGridViewCheckBoxColumn colimport = new DataGridViewCheckBoxColumn();
            colimport.Name = "Import";
            colimport.ReadOnly = false;
            colimport.Width = 80;
            colimport.SortMode = DataGridViewColumnSortMode.Automatic;
            colimport.Visible = true;
            colimport.CellTemplate = row4bool;
            colimport.ToolTipText = "Import";

            colList.Add(colimport);
            return colList;
        }

        private bool GenerateXMLTemplate(MBMDevice dev, List<MBMObject> mbmObjects, List<BACNetSrvObject> bacObjects,
            List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multistateStates, List<BACnetMAPState> mapTable)
        {
            string filepath;

            // Filepath
            SaveFileDialog fileOpenDialog = new SaveFileDialog();
            // The .bacmbm extension marks a Modbus and BACnet template. The KNX export uses
            // .backnx.
            fileOpenDialog.Filter = "Modbus BACnet Template (*.bacmbm)|*.bacmbm";
            fileOpenDialog.FileName = "Modbus BACnet Template";

            // Cancelling returns true without writing anything, the same value as a successful
            // save.
            if (fileOpenDialog.ShowDialog() == DialogResult.OK)
                filepath = fileOpenDialog.FileName;
            else
                return true;

            // Any existing file at the chosen path is deleted before the new one is written.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            // XML
            XmlDocument xDoc = new XmlDocument();
            // The declaration is created with ISO-8859-1, and its Encoding is then set to UTF-8,
            // so the declaration node holds UTF-8.
            XmlDeclaration dec = xDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            dec.Encoding = "UTF-8";
            xDoc.AppendChild(dec);

            // Template Node
            XmlElement xTemplate = GenerateXMLTemplateNode(_project, xDoc, filepath);

            // Conversions Node
            XmlElement xConversions = GenerateXMLConversionsNode(_project, xDoc);

            // Internal Node
            XmlElement xInternal = GenerateXMLTemplateInternal(bacObjects, binaryStates, multistateStates, mapTable, xDoc);

            // External Node
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbmObjects, xDoc);

            // Child -> Parent
            xTemplate.AppendChild(xConversions);
            // Children go in conversions, internal, external order. Load finds each section by
            // name, so reading the file back does not depend on this order.
            xTemplate.AppendChild(xInternal);
            xTemplate.AppendChild(xExternal);

            // The Template element becomes the document root after the declaration.
            xDoc.AppendChild(xTemplate);

            // Success or failure is only logged here, and the bool goes back up to
            // GenerateTemplate.
            if (JalvirixXML.SaveXMLToFile(xDoc, filepath))
            {
                JalvirixLog.WriteLog("MBM Template exported successfully");
                return true;
            }
            else
            {
                JalvirixLog.WriteLog("MBM Template export fail");
                return false;
            }
        }

        private bool GenerateXMLTemplate(MBMDevice dev, List<MBMObject> mbmObjects, List<KNXComObject> knxObjects)
        {
            string filepath;

            // Filepath
            SaveFileDialog fileOpenDialog = new SaveFileDialog();
            // Same steps as the BACnet writer, but with the KNX file type and the KNX internal
            // node.
            fileOpenDialog.Filter = "Modbus KNX Template (*.backnx)|*.backnx";
            fileOpenDialog.FileName = "Modbus KNX Template";

            // Cancelling again returns true without writing.
            if (fileOpenDialog.ShowDialog() == DialogResult.OK)
                filepath = fileOpenDialog.FileName;
            else
                return true;

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            // XML
            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration dec = xDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            dec.Encoding = "UTF-8";
            xDoc.AppendChild(dec);

            // Template Node
            XmlElement xTemplate = GenerateXMLTemplateNode(_project, xDoc, filepath);

            // Conversions Node
            XmlElement xConversions = GenerateXMLConversionsNode(_project, xDoc);

            // Internal Node
            XmlElement xInternal = GenerateXMLTemplateInternal(knxObjects, xDoc);

            // External Node
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbmObjects, xDoc);

            // Child -> Parent
            xTemplate.AppendChild(xConversions);
            xTemplate.AppendChild(xInternal);
            xTemplate.AppendChild(xExternal);

            xDoc.AppendChild(xTemplate);

            if (JalvirixXML.SaveXMLToFile(xDoc, filepath))
            {
                JalvirixLog.WriteLog("MBM Template exported successfully");
                return true;
            }
            else
            {
                JalvirixLog.WriteLog("MBM Template export fail");
                return false;
            }
        }

        // Exports external XML configuration
        private XmlElement GenerateXMLTemplateExternal(MBMDevice dev, List<MBMObject> mbmObjects, XmlDocument xDoc)
        {
            // Replaces the protocol's object list with the exported signals, because
            // CreateObjectNode takes an index into that list. After an export, this instance holds
            // the exported set rather than the loaded one.
            _modbusProtocol._mbmObjects = mbmObjects;
            XmlElement xDivExternal;

            // Load looks up this element only by its name; the ProtocolType value written here is
            // not read back.
            XmlElement xExternalMBM = xDoc.CreateElement("ExternalProtocol");
            xExternalMBM.SetAttribute("ProtocolType", "Modbus Server");
            // The device node is written first, then the Signals container.
            xExternalMBM.AppendChild(_modbusProtocol.CreateDeviceNode(dev, xDoc));

            xDivExternal = xDoc.CreateElement("Signals");
            for (int i = 0; i < _modbusProtocol._mbmObjects.Count; i++)
            {
                // CreateObjectNode takes an index into the list assigned above, so it reads the
                // renumbered export signals.
                xDivExternal.AppendChild(_modbusProtocol.CreateObjectNode(i, xDoc));
            }
            xExternalMBM.AppendChild(xDivExternal);

            return xExternalMBM;
        }

        // Exports internal BACnet XML configuration
        private XmlElement GenerateXMLTemplateInternal(List<BACNetSrvObject> bacObjects, List<BinaryStatesConfigObject> _binaryStates,
            List<MultiStatesConfigObject> _multiStates, List<BACnetMAPState> _mapTable, XmlDocument xDoc)
        {
            // Replaces the BACnet object list for the same reason, so that CreateObjectNode
            // indexes the exported objects.
            _bacnetProtocol._bacObjects = bacObjects;
            XmlElement xDivInternal;

            XmlElement xInternalBacNet = xDoc.CreateElement("InternalProtocol");
            // "BACnet Server" is the exact value ParseXMLInternalProtocol matches to select the
            // BACnet handler on load.
            xInternalBacNet.SetAttribute("ProtocolType", "BACnet Server");

            // Create LUT Tables
            xDivInternal = xDoc.CreateElement("MultiStateTextTables");
            // Multistate tables are written before binary tables and the MAP configuration. Each
            // group is written even when it is empty.
            for (int i = 0; i < _multiStates.Count; i++)
            {
                xDivInternal.AppendChild(_bacnetProtocol.CreateMultiStateLUTNode(_multiStates[i], xDoc));
            }
            xInternalBacNet.AppendChild(xDivInternal);

            xDivInternal = xDoc.CreateElement("BinaryStateTextTables");
            for (int i = 0; i < _binaryStates.Count; i++)
            {
                xDivInternal.AppendChild(_bacnetProtocol.CreateBinaryLUTNode(_binaryStates[i], xDoc));
            }
            xInternalBacNet.AppendChild(xDivInternal);

            xDivInternal = xDoc.CreateElement("MAPConfiguration");
            for (int i = 0; i < _mapTable.Count; i++)
            {
                xDivInternal.AppendChild(_bacnetProtocol.CreateMAPLUTNode(_mapTable[i], xDoc));
            }
            xInternalBacNet.AppendChild(xDivInternal);

            // Create objects
            for (int i = 0; i < _bacnetProtocol._bacObjects.Count; i++)
            {
                // Objects are written directly under InternalProtocol without a container element,
                // after the three table groups.
                xInternalBacNet.AppendChild(_bacnetProtocol.CreateObjectNode(i, xDoc));
            }

            return xInternalBacNet;
        }

        // Exports internal KNX XML configuration
        private XmlElement GenerateXMLTemplateInternal(List<KNXComObject> knxObjects, XmlDocument xDoc)
        {
            // Replaces the KNX object list so that CreateObjectNode indexes the exported objects.
            _knxProtocol._knxObjects = knxObjects;

            XmlElement xInternalKNX = xDoc.CreateElement("InternalProtocol");
            // "KNX" is the exact value ParseXMLInternalProtocol matches to select the KNX handler
            // on load.
            xInternalKNX.SetAttribute("ProtocolType", "KNX");

            // Create objects
            for (int i = 0; i < _knxProtocol._knxObjects.Count; i++)
            {
                // The index refers to the KNX list assigned at the top of this method.
                xInternalKNX.AppendChild(_knxProtocol.CreateObjectNode(i, xDoc));
            }

            return xInternalKNX;
        }

        // Exports conversions XML configuration
        private XmlElement GenerateXMLConversionsNode(JalvirixProject _project, XmlDocument xDoc)
        {
            // Writes the _filters and _operations lists that GenerateTemplate rebuilt, not the
            // lists from the last load.
            return JalvirixXML.GetConversionsNode(xDoc, _filters, _operations);
        }


        // Generates template node.
        private XmlElement GenerateXMLTemplateNode(JalvirixProject _project, XmlDocument xDoc, string filepath)
        {
            // Read Assembly version
            FileVersionInfo iDriverVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // The version info read above comes from the file on disk at the running assembly's
            // Location.
            XmlElement xTemplate;
            xTemplate = xDoc.CreateElement("Template");

            xTemplate.SetAttribute("Version", "1.0.0.0");

            xTemplate.SetAttribute("Version", "1.0.0.0");
            // MAPSVersion records the file version of the running executable.
            xTemplate.SetAttribute("MAPSVersion", iDriverVersionInfo.FileVersion);
            // Filepath stores the full path chosen in the save dialog. The header parser does not
            // read it back.
            xTemplate.SetAttribute("Filepath", filepath);
            // CreationDate uses the current culture's short date format, so the text form depends
            // on the machine's settings. No Author attribute is written, so loading an exported
            // template leaves AuthorOEM at -1.
            xTemplate.SetAttribute("CreationDate", DateTime.Now.ToShortDateString());
            return xTemplate;
        }
        #endregion
    }


}
