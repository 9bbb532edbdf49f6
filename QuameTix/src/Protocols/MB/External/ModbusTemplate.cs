/*
 * Loads a Modbus template into model objects, shows them as grid rows and columns, and writes new
 * templates from a project's objects. A template pairs one Modbus device and its signals with
 * either BACnet or KNX objects, plus a shared table of filters and operations. Load reads an
 * encrypted or plain file and parses the header, then the ExternalProtocol, InternalProtocol and
 * Conversions sections in that order. The grid and edit methods read the protocol instances that
 * Load or GenerateTemplate create; before either has run those fields are null. GenerateTemplate
 * copies one device's objects, renumbers them from zero, and compacts the conversion and
 * state-table indices they use. It then asks for a path and saves XML with the same element names
 * that Load reads.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Protocols.MB.External;
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.MB.External
{
    /// <summary>
    /// Holds one template at a time; each Load or GenerateTemplate call replaces the protocol
    /// instances and the conversion lists rather than merging into them.
    /// </summary>
    public class ModbusTemplate
    {
        /// <summary>
        /// Path of the file last passed to Load; generation does not change it.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Modbus side of the template; the MBMObjects property returns this instance's own list,
        /// so edits made through that property change the template.
        /// </summary>
        private ExternalMbm _modbusProtocol;
        /// <summary>
        /// BACnet side; the BACObjects and state-table properties below hand out this instance's
        /// lists directly, not copies.
        /// </summary>
        private InternalBacNet _bacnetProtocol;
        /// <summary>
        /// KNX side; KNXObjects returns this instance's object list directly.
        /// </summary>
        private InternalKnx _knxProtocol;
        /// <summary>
        /// Operation conversions; objects refer to entries by their ConversionId.ConversionIndex
        /// position in this list.
        /// </summary>
        private List<Conversion> _operations;
        /// <summary>
        /// Filter conversions, indexed the same way as _operations.
        /// </summary>
        private List<Conversion> _filters;
        /// <summary>
        /// After a Modbus parse this refers to the same list object as _modbusProtocol._mbmObjects.
        /// </summary>
        private List<MbmObject> _modbusObjects;
        private MbmDevice _modbusDevice;
        /// <summary>
        /// Selects the BACnet or KNX branch in every switch below; any other value takes no
        /// internal branch, which hides all internal columns and adds no internal cells.
        /// </summary>
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// Parsed from the header's Version attribute during Load.
        /// </summary>
        private Version _templateVersion;
        /// <summary>
        /// Parsed from the header's MAPSVersion attribute during Load.
        /// </summary>
        private Version _mapsVersion;
        /// <summary>
        /// Set to true only at the end of a fully successful Load; GenerateTemplate leaves it
        /// unchanged.
        /// </summary>
        private bool _initialized;
        private bool _importDisabledObj;
        /// <summary>
        /// Holds -1 when the header has no Author attribute, because the parse uses "-1" as its
        /// default.
        /// </summary>
        private int _authorOEM;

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

        public Version VersionTemplate { get { return _templateVersion; } }
        public MbmDevice MBMDevice { get { return _modbusDevice; } set { _modbusDevice = value; } }
        /// <summary>
        /// Reads through to the protocol instance, so after generation it returns the list that
        /// GenerateXMLTemplateExternal stored there.
        /// </summary>
        public List<MbmObject> MBMObjects { get { return _modbusProtocol._mbmObjects; } }
        /// <summary>
        /// After a BACnet generation this is the renumbered list that GenerateXMLTemplateInternal
        /// stored.
        /// </summary>
        public List<BACNetSrvObject> BACObjects { get { return _bacnetProtocol._bacObjects; } }
        public List<BinaryStatesConfigObject> BinaryStates { get { return _bacnetProtocol._binaryStateValues; } }
        public List<MultiStatesConfigObject> MultistateStates { get { return _bacnetProtocol._multiStateValues; } }
        public List<BACnetMAPState> MAPTable { get { return _bacnetProtocol._MAPTables; } }
        /// <summary>
        /// After a KNX generation this is the renumbered KNX list.
        /// </summary>
        public List<KnxComObject> KNXObjects { get { return _knxProtocol._knxObjects; } }
        public List<Conversion> Operations { get { return _operations; } }
        public List<Conversion> Filters { get { return _filters; } }
        public Version VersionMAPS { get { return _mapsVersion; } }
        public int AuthorOEM { get { return _authorOEM; } }
        public bool Initialized { get { return _initialized; } }

        /// <summary>
        /// Sets nothing; the protocol fields stay null until Load or GenerateTemplate runs.
        /// </summary>
        public ModbusTemplate()
        { }

        /// <summary>
        /// Returns true with err OK only if every section parses; otherwise it returns false, and
        /// err names the first step that failed. New protocol instances are built first, so a
        /// second Load does not add to the first one's objects. Objects parsed before a failing
        /// step stay in those instances, while _initialized stays false.
        /// </summary>
        public bool Load(string filePath, Internal_Protocol internalProtocol, out Modbus_Template_Error err, bool encrypted = true)
        {
            try
            {
                // The argument decides which protocol the ExternalMbm is built for;
                // ParseXMLInternalProtocol later overwrites this field from the file's own
                // ProtocolType.
                _internalProtocol = internalProtocol;
                _modbusProtocol = new ExternalMbm(_internalProtocol, false);
                _bacnetProtocol = new InternalBacNet(false);
                _knxProtocol = new InternalKnx(false, DPTSpecificSelection.COMMON);
                _filePath = filePath;

                string xml = "";

                // When encrypted is false, the file is read as plain text and passed to LoadXml
                // unchanged.
                if (encrypted)
                {
                    try
                    {
                        // Reading and decrypting share one try, so an exception from either is
                        // reported as READ_FILE through the marker exception.
                        xml = TemplateCryptoMatic.decryptTemplate(File.ReadAllBytes(_filePath));

                    }
                    catch (Exception)
                    {
                        throw new Exception("READ_FILE");
                    }
                    // A null decrypt result, as opposed to an exception, is reported as
                    // DECRYPT_TEMPLATE.
                    if (xml == null)
                    {
                        err = Modbus_Template_Error.DECRYPT_TEMPLATE;
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        xml = File.ReadAllText(_filePath);
                    }
                    catch (Exception)
                    {
                        // The marker message is what the outer catch checks to choose READ_FILE
                        // over LOAD.
                        throw new Exception("READ_FILE");
                    }
                }

                XmlDocument doc;
                // A parse failure returns LOAD_XML directly and is not written to the log, unlike
                // failures that reach the outer catch.
                try
                {
                    doc = new XmlDocument();
                    doc.LoadXml(xml);
                }
                catch (Exception)
                {
                    err = Modbus_Template_Error.LOAD_XML;
                    return false;
                }


                // If there is no Template root this is null; ParseTemplateHeader then throws
                // inside its own try and returns false, so Load reports PARSE_TEMPLATE_HEADER.
                XmlNode Template = doc.SelectSingleNode("Template");

                if (!ParseTemplateHeader(Template))
                {
                    err = Modbus_Template_Error.PARSE_TEMPLATE_HEADER;
                    return false;
                }

                // The external section is parsed before the internal one, so the ExternalMbm still
                // carries the protocol passed in, not the one the file declares.
                if (!ParseXMLModbusProtocol(Template.SelectSingleNode("ExternalProtocol")))
                {
                    err = Modbus_Template_Error.PARSE_XML_MODBUS;
                    return false;
                }

                if (!ParseXMLInternalProtocol(Template.SelectSingleNode("InternalProtocol")))
                {
                    err = Modbus_Template_Error.PARSE_XML_INTERNAl;
                    return false;
                }

                // Fills _operations and _filters through the out parameters; the object
                // ConversionIndex values read earlier point into these lists.
                if (!JalvirixXML.ParseConversionsFromXML(Template.SelectSingleNode("Conversions"), out _operations, out _filters))
                {
                    err = Modbus_Template_Error.PARSE_CONVERSIONS;
                    return false;
                }

                _initialized = true;
                err = Modbus_Template_Error.OK;
                return true;

            }
            catch (Exception e)
            {
                // Only the READ_FILE marker is mapped by message; any other exception, such as one
                // from a parse helper, becomes LOAD.
                if (e.Message.Equals("READ_FILE")) err = Modbus_Template_Error.READ_FILE;
                else err = Modbus_Template_Error.LOAD;
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Hides or shows the external (modbus) columns.
        /// </summary>
        /// <param name="index">Column index</param>
        /// <returns>Returns true if the column must be shown.</returns>
        internal bool ExternalVisibleColumn(int index)
        {
            // Tests run top to bottom and the first match wins, so if two column properties share
            // a value, the earlier one decides. An index matching none of them is shown. For
            // example, an index equal to COL_BYTEORDER returns false and one equal to COL_ADDRESS
            // returns true.
            if (index == _modbusProtocol.COL_INDEX) return false;
            else if (index == _modbusProtocol.COL_DEVICE) return false;
            else if (index == _modbusProtocol.COL_READ) return true;
            else if (index == _modbusProtocol.COL_WRITE) return true;
            else if (index == _modbusProtocol.COL_DATALENGTH) return true;
            else if (index == _modbusProtocol.COL_FORMAT) return true;
            else if (index == _modbusProtocol.COL_BYTEORDER) return false;
            else if (index == _modbusProtocol.COL_ADDRESS) return true;
            else if (index == _modbusProtocol.COL_BIT) return true;
            else if (index == _modbusProtocol.COL_BITLENGHT) return true;
            else return true;
        }

        /// <summary>
        /// Hides or shows the internal columns.
        /// </summary>
        /// <param name="index">Column index</param>
        /// <returns>Returns true if the column must be shown.</returns>
        internal bool InternalVisibleColumn(int index)
        {
            // Unlike the external check, an index matching no listed column is hidden, and a
            // protocol other than BACnet or KNX hides every internal column.
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    if (index == _bacnetProtocol.COL_CONFIGID) return true;
                    else if (index == _bacnetProtocol.COL_ENABLED) return true;
                    else if (index == _bacnetProtocol.COL_DESCRIPTION) return false;
                    else if (index == _bacnetProtocol.COL_BACNAME) return true;
                    else if (index == _bacnetProtocol.COL_BACTYPE) return true;
                    else if (index == _bacnetProtocol.COL_BACID) return false;
                    else if (index == _bacnetProtocol.COL_UNITS) return true;
                    else if (index == _bacnetProtocol.COL_NC) return false;
                    else if (index == _bacnetProtocol.COL_MAPVALUE) return false;
                    else if (index == _bacnetProtocol.COL_NUMSTATES) return false;
                    else if (index == _bacnetProtocol.COL_RELDEFAULT) return false;
                    else if (index == _bacnetProtocol.COL_COVINCREMENT) return false;
                    else return false;

                case Internal_Protocol.KNX:
                    if (index == _knxProtocol.COL_CONFIGID) return true;
                    else if (index == _knxProtocol.COL_ENABLED) return true;
                    else if (index == _knxProtocol.COL_DESCRIPTION) return true;
                    else if (index == _knxProtocol.COL_DPT) return true;
                    else if (index == _knxProtocol.COL_SENDING) return true;
                    else if (index == _knxProtocol.COL_LISTENING) return false;
                    else if (index == _knxProtocol.COL_U) return true;
                    else if (index == _knxProtocol.COL_T) return true;
                    else if (index == _knxProtocol.COL_RI) return false;
                    else if (index == _knxProtocol.COL_W) return true;
                    else if (index == _knxProtocol.COL_R) return true;
                    else if (index == _knxProtocol.COL_PRIORITY) return false;
                    else return false;

                default: return false;
            }
        }

        /// <summary>
        /// Builds one row per Modbus object, with internal cells first, then Modbus cells, then the
        /// conversion marker cell. This matches the column order from PopulateTemplateColumns. The
        /// caller's list is replaced at the start, so on failure it receives an empty list, never a
        /// partial one, together with POPULATE_TEMPLATE_TABLE.
        /// </summary>
        public bool PopulateTemplateTable(ref List<DataGridViewRow> dataRows, out Modbus_Template_Error err)
        {
            dataRows = new List<DataGridViewRow>();
            int i = 0;
            Exception error = null;
            try
            {
                // Objects are paired by position: row i takes BACnet or KNX object i and Modbus
                // object i. An index missing from either list throws and is handled after the
                // loop.
                for (i = 0; i < _modbusProtocol.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    // With no internal protocol the switch adds nothing, and the row starts with
                    // the Modbus cells.
                    switch (_internalProtocol)
                    {
                        case Internal_Protocol.BACNET:
                            _bacnetProtocol.PopulateRow(ref row, i, null, false, false, "");
                            break;

                        case Internal_Protocol.KNX:
                            _knxProtocol.PopulateRow(ref row, i);
                            break;

                    }

                    _modbusProtocol.PopulateRow(ref row, i);

                    // Added last so that it falls under the conversion column appended last in
                    // PopulateTemplateColumns.
                    PopulateRowConversions(ref row, i);
                    dataRows.Add(row);
                }
            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, error);
                dataRows.Clear();
                err = Modbus_Template_Error.POPULATE_TEMPLATE_TABLE;
                return false;
            }
            err = Modbus_Template_Error.OK;
            return true;
        }

        /// <summary>
        /// Builds a copy carrying the new flag and stores it back at index i, so the list slot
        /// receives a new instance rather than an edited one. For protocols other than BACnet and
        /// KNX nothing changes, and an index outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        internal void ModifyEnabledObjStatus(int i, bool enabled)
        {
            Internal_Protocol intProtocol = _internalProtocol;
            switch (intProtocol)
            {
                case Internal_Protocol.BACNET:
                    BACNetSrvObject bacObj = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);
                    bacObj.Active = enabled;
                    _bacnetProtocol._bacObjects[i] = bacObj;
                    break;

                case Internal_Protocol.KNX:
                    KnxComObject knxObj = new KnxComObject(_knxProtocol._knxObjects[i]);
                    knxObj.Enabled = enabled;
                    _knxProtocol._knxObjects[i] = knxObj;
                    break;
            }
        }

        /// <summary>
        /// Only BACnet names are handled; other protocols leave truncated untouched. The flag is
        /// only ever set to true and never cleared, so a caller can pass one flag across many
        /// objects and learn afterwards whether any name was cut.
        /// </summary>
        internal void ModifyNameObj(int i, ref bool truncated)
        {
            Internal_Protocol intProtocol = _internalProtocol;
            switch (intProtocol)
            {
                case Internal_Protocol.BACNET:
                    BACNetSrvObject bacObj = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);

                    // The same limit of 64 is used for the check and for the truncation, so the
                    // flag is set exactly when the stored name is shortened.
                    if (TypeUtils.TextBiggerThanMaximum(bacObj.Name, 64)) truncated = true;

                    bacObj.Name = TypeUtils.GetStringWithTruncate(bacObj.Name, 64);

                    _bacnetProtocol._bacObjects[i] = bacObj;

                    break;
            }
        }

        /// <summary>
        /// Builds the marker text from which side has conversions: "-&gt;" when only the internal
        /// object has filters or operations, "&lt;-" when only the Modbus object has them, "-&gt; /
        /// &lt;-" for both, and empty for neither. For example, a KNX object with one filter and a
        /// Modbus object with none gives "-&gt;".
        /// </summary>
        private void PopulateRowConversions(ref DataGridViewRow row, int i)
        {
            DataGridViewTextBoxCell conversionsCell = new DataGridViewTextBoxCell();

            // Starting from an empty string keeps the ToString call below from meeting a null
            // value when no internal branch ran.
            conversionsCell.Value = "";

            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    if ((_bacnetProtocol._bacObjects[i].FilterIDs.Count > 0) || (_bacnetProtocol._bacObjects[i].OperationIDs.Count > 0))
                    {
                        conversionsCell.Value = "->";
                    }
                    break;
                case Internal_Protocol.KNX:
                    if ((_knxProtocol._knxObjects[i].FilterIDs.Count > 0) || (_knxProtocol._knxObjects[i].OperationIDs.Count > 0))
                    {
                        conversionsCell.Value = "->";
                    }
                    break;

            }

            if ((_modbusProtocol._mbmObjects[i].filterIDs.Count > 0) || (_modbusProtocol._mbmObjects[i].operationIDs.Count > 0))
            {
                // The combined marker depends on the internal check having run first and left "->"
                // in the cell.
                if ( conversionsCell.Value.ToString() == "->" )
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
        /// Populate DataGridViewColumns table
        /// </summary>
        public bool PopulateTemplateColumns(ref List<DataGridViewColumn> _cols, out Modbus_Template_Error err)
        {
            // Columns are collected as internal, then Modbus, then conversion, matching the cell
            // order in each row. On any exception the list is emptied and
            // POPULATE_TEMPLATE_COLUMNS is returned.
            _cols = new List<DataGridViewColumn>();
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            Exception error = null;
            try
            {
                // With no internal protocol cols stays empty, so only Modbus and conversion
                // columns are produced.
                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        cols = _bacnetProtocol.GetInternalCols();
                        break;

                    case Internal_Protocol.KNX:
                        cols = _knxProtocol.GetInternalCols();
                        break;

                }

                foreach (DataGridViewColumn c in cols)
                {
                    _cols.Add(c);
                    // Alignment is set after the Add, but it is the same column object, so the
                    // stored column carries it.
                    c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                cols = _modbusProtocol.GetExternalCols();
                foreach (DataGridViewColumn c in cols)
                {
                    _cols.Add(c);
                    c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                cols = GetConversionCols();
                foreach (DataGridViewColumn c in cols)
                {
                    _cols.Add(c);
                    c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, error);
                _cols.Clear();
                err = Modbus_Template_Error.POPULATE_TEMPLATE_COLUMNS;
                return false;
            }
            err = Modbus_Template_Error.OK;
            return true;
        }

        /// <summary>
        /// Makes a BACnet template from the device's objects in the project lists. _bacObjects must
        /// be parallel to _mbmObjects, so entry i of one goes with entry i of the other. The loaded
        /// template's conversions and BACnet and Modbus instances are discarded; the KNX instance
        /// and _internalProtocol are left as they were. Returns false if saving fails or any
        /// exception occurs; the exception is logged.
        /// </summary>
        internal bool GenerateTemplate(MbmDevice dev, List<BACNetSrvObject> _bacObjects, List<MbmObject> _mbmObjects, List<Conversion> mFilters, List<Conversion> mOperations,
                                        List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multiStates, List<BACnetMAPState> mapTable)
        {
            try
            {
                List<BACNetSrvObject> _bacObj = new List<BACNetSrvObject>();
                List<MbmObject> _mbmObj = new List<MbmObject>();

                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                _bacnetProtocol = new InternalBacNet(false);
                _modbusProtocol = new ExternalMbm(Internal_Protocol.BACNET, false);

                int configId = 0;
                // Selected objects get consecutive IDs from zero and device index and port 0. For
                // example, project objects 3, 5 and 9 of the device become config and external IDs
                // 0, 1 and 2.
                for (int i = 0; i < _mbmObjects.Count; i++)
                {
                    // Only non-virtual objects whose device index and port match the device's
                    // Index and NodeIndex are taken.
                    if (_mbmObjects[i].deviceIndex == dev.Index && _mbmObjects[i].port == dev.NodeIndex && !_mbmObjects[i].isVirtual)
                    {
                        MbmObject obj = new MbmObject(_mbmObjects[i]);
                        obj.configID = configId;
                        obj.externalID = configId;
                        obj.deviceIndex = 0;
                        obj.port = 0;
                        // ToList gives the copy its own lists, so the index rewriting below
                        // replaces entries only in the template copy and leaves the project's
                        // lists as they were.
                        obj.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        obj.operationIDs = _mbmObjects[i].operationIDs.ToList();

                        _mbmObj.Add(obj);

                        // Uses the same index i as the Modbus object, relying on the two project
                        // lists being parallel.
                        BACNetSrvObject objBac = new BACNetSrvObject(_bacObjects[i]);
                        objBac.ConfigID = (short)configId;
                        objBac.ExternalID = configId;
                        objBac.FilterIDs = _bacObjects[i].FilterIDs.ToList();
                        objBac.OperationIDs = _bacObjects[i].OperationIDs.ToList();
                        _bacObj.Add(objBac);
                        configId++;
                    }
                }

                // Each conversion reference is remapped into the new lists: the project conversion
                // at ConversionIndex is looked up, reused at position rf if an equal one is
                // already present, and appended otherwise. For example, two objects both using
                // project filter 7 give one appended entry at 0, and both get index 0.
                for (int i = 0; i < _bacObj.Count; i++)
                {
                    for (int j = 0; j < _bacObj[i].FilterIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[_bacObj[i].FilterIDs[j].ConversionIndex], _filters, out rf))
                        {
                            ConversionId filterID = new ConversionId(_bacObj[i].FilterIDs[j]);
                            filterID.ConversionIndex = (short)rf;

                            _bacObj[i].FilterIDs[j] = filterID;
                        }
                        else
                        {
                            _filters.Add(mFilters[_bacObj[i].FilterIDs[j].ConversionIndex]);

                            ConversionId filterID = new ConversionId(_bacObj[i].FilterIDs[j]);
                            filterID.ConversionIndex = (short)(_filters.Count - 1);
                            _bacObj[i].FilterIDs[j] = filterID;
                        }

                    }

                    // Modbus filter IDs use the same _filters list as the BACnet ones, so one
                    // deduplicated table serves both sides of the template.
                    for (int j = 0; j < _mbmObj[i].filterIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[_mbmObj[i].filterIDs[j].ConversionIndex], _filters, out rf))
                        {
                            ConversionId filterID = new ConversionId(_mbmObj[i].filterIDs[j]);
                            filterID.ConversionIndex = (short)rf;

                            _mbmObj[i].filterIDs[j] = filterID;
                        }
                        else
                        {
                            _filters.Add(mFilters[_mbmObj[i].filterIDs[j].ConversionIndex]);

                            ConversionId filterID = new ConversionId(_mbmObj[i].filterIDs[j]);
                            filterID.ConversionIndex = (short)(_filters.Count - 1);
                            _mbmObj[i].filterIDs[j] = filterID;
                        }

                    }

                    // Operations follow the same reuse-or-append rule, but into _operations with
                    // indices taken from mOperations.
                    for (int j = 0; j < _bacObj[i].OperationIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[_bacObj[i].OperationIDs[j].ConversionIndex], _operations, out rf))
                        {
                            ConversionId operationID = new ConversionId(_bacObj[i].OperationIDs[j]);
                            operationID.ConversionIndex = (short)rf;

                            _bacObj[i].OperationIDs[j] = operationID;
                        }
                        else
                        {
                            _operations.Add(mOperations[_bacObj[i].OperationIDs[j].ConversionIndex]);

                            ConversionId operationID = new ConversionId(_bacObj[i].OperationIDs[j]);
                            operationID.ConversionIndex = (short)(_operations.Count - 1);
                            _bacObj[i].OperationIDs[j] = operationID;
                        }
                    }

                    for (int j = 0; j < _mbmObj[i].operationIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[_mbmObj[i].operationIDs[j].ConversionIndex], _operations, out rf))
                        {
                            ConversionId operationID = new ConversionId(_mbmObj[i].operationIDs[j]);
                            operationID.ConversionIndex = (short)rf;

                            _mbmObj[i].operationIDs[j] = operationID;
                        }
                        else
                        {
                            _operations.Add(mOperations[_mbmObj[i].operationIDs[j].ConversionIndex]);

                            ConversionId operationID = new ConversionId(_mbmObj[i].operationIDs[j]);
                            operationID.ConversionIndex = (short)(_operations.Count - 1);
                            _mbmObj[i].operationIDs[j] = operationID;
                        }
                    }
                }

                List<BinaryStatesConfigObject> _binaryStates = new List<BinaryStatesConfigObject>();
                List<MultiStatesConfigObject> _multiStates = new List<MultiStatesConfigObject>();
                List<BACnetMAPState> _mapTable = new List<BACnetMAPState>();
                // Each map goes from a project table index to its new position, so each project
                // table is copied at most once however many objects use it.
                Dictionary<int, int> binIndexMap = new Dictionary<int, int>();
                Dictionary<int, int> multiIndexMap = new Dictionary<int, int>();
                Dictionary<int, int> mapIndexMap = new Dictionary<int, int>();

                //-------------------------------------------
                // Binary states
                //-------------------------------------------
                for (int i = 0; i < _bacObj.Count; i++)
                {
                    // A LutIndex of -1 means the object has no state table and is left as is.
                    if (_bacObj[i].LutIndex != -1)
                    {
                        if (JalvirixBACnet.ObjectIsBinary(_bacObj[i]))
                        {
                            int rf = -1;
                            // The state table is looked up by the object's project index. When it
                            // was copied already, the object reuses the index rf assigned in the
                            // new list.
                            if (binIndexMap.TryGetValue(_bacObj[i].LutIndex, out rf))
                            {
                                BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);
                                obj.LutIndex = rf;
                                _bacObj[i] = obj;
                            }
                            else
                            {
                                // The copied table's Index is set to its new position. For
                                // example, if project tables 4 and then 2 are first used, they
                                // become 0 and 1, and a later object using 4 gets 0.
                                BinaryStatesConfigObject sTable = new BinaryStatesConfigObject(binaryStates[_bacObj[i].LutIndex]);
                                sTable.Index = _binaryStates.Count;
                                binIndexMap[_bacObj[i].LutIndex] = _binaryStates.Count;
                                _binaryStates.Add(sTable);

                                BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);

                                obj.LutIndex = _binaryStates.Count - 1;
                                _bacObj[i] = obj;
                            }
                        }

                        //-------------------------------------------
                        // Multistate states
                        //-------------------------------------------
                        if (JalvirixBACnet.ObjectIsMultistate(_bacObj[i]))
                        {
                            int rf = -1;
                            // Multistate tables have their own map and list, so they are numbered
                            // from zero independently of binary tables.
                            if (multiIndexMap.TryGetValue(_bacObj[i].LutIndex, out rf))
                            {
                                BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);
                                obj.LutIndex = rf;
                                _bacObj[i] = obj;
                            }
                            else
                            {
                                MultiStatesConfigObject sTable = new MultiStatesConfigObject(multiStates[_bacObj[i].LutIndex]);
                                sTable.Index = _multiStates.Count;
                                multiIndexMap[_bacObj[i].LutIndex] = _multiStates.Count;
                                _multiStates.Add(sTable);

                                BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);

                                obj.LutIndex = _multiStates.Count - 1;
                                _bacObj[i] = obj;
                            }
                        }
                    }
                }

                //-------------------------------------------
                // MAP states
                //-------------------------------------------
                for (int i = 0; i < _bacObj.Count; i++)
                {
                    // Objects whose MapIndex is -1 or 255 keep that value, and no MAP entry is
                    // copied for them.
                    if (_bacObj[i].MapIndex != -1 && _bacObj[i].MapIndex != 255)
                    {
                        int rf = -1;
                        if (mapIndexMap.TryGetValue(_bacObj[i].MapIndex, out rf))
                        {
                            BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);
                            obj.MapIndex = rf;
                            _bacObj[i] = obj;
                        }
                        else
                        {
                            // The copied entry's index is set to its position in the new MAP list,
                            // the same value written into the object's MapIndex.
                            BACnetMAPState sTable = new BACnetMAPState(mapTable[_bacObj[i].MapIndex]);
                            sTable.index = _mapTable.Count;
                            mapIndexMap[_bacObj[i].MapIndex] = _mapTable.Count;
                            _mapTable.Add(sTable);

                            BACNetSrvObject obj = new BACNetSrvObject(_bacObj[i]);

                            obj.MapIndex = _mapTable.Count - 1;
                            _bacObj[i] = obj;
                        }
                    }
                }

                // The compacted tables are passed in here; they are written to the file but not
                // stored in _bacnetProtocol.
                if (!GenerateXMLTemplate(dev, _mbmObj, _bacObj, _binaryStates, _multiStates, _mapTable)) return false;

                return true;
            }
            catch (Exception e)
            {
                // By this point _filters and _operations may already hold the partly rebuilt
                // lists.
                JalvirixLog.WriteError("Unable to GenerateMBMTemplate. Error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// KNX counterpart of the BACnet generation: same device selection, renumbering and
        /// conversion deduplication, but KNX objects have no state tables to copy. The KNX and
        /// Modbus instances and both conversion lists are replaced; the BACnet instance is left as
        /// it was.
        /// </summary>
        internal bool GenerateTemplate(MbmDevice dev, List<KnxComObject> _knxObjects, List<MbmObject> _mbmObjects, List<Conversion> mFilters, List<Conversion> mOperations)
        {
            try
            {
                List<KnxComObject> _knxObj = new List<KnxComObject>();
                List<MbmObject> _mbmObj = new List<MbmObject>();

                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                _knxProtocol = new InternalKnx(false, DPTSpecificSelection.COMMON);
                _modbusProtocol = new ExternalMbm(Internal_Protocol.KNX, false);

                int configId = 0;
                for (int i = 0; i < _mbmObjects.Count; i++)
                {
                    if (_mbmObjects[i].deviceIndex == dev.Index && _mbmObjects[i].port == dev.NodeIndex && !_mbmObjects[i].isVirtual)
                    {
                        MbmObject obj = new MbmObject(_mbmObjects[i]);
                        obj.configID = configId;
                        obj.externalID = configId;
                        obj.deviceIndex = 0;
                        obj.port = 0;
                        obj.filterIDs = _mbmObjects[i].filterIDs.ToList();
                        obj.operationIDs = _mbmObjects[i].operationIDs.ToList();
                        _mbmObj.Add(obj);

                        // Pairs by the same index i, so _knxObjects must be parallel to
                        // _mbmObjects.
                        KnxComObject objBac = new KnxComObject(_knxObjects[i]);
                        objBac.ConfigID = (short)configId;
                        // Unlike the BACnet path, ExternalID is stored as a short here.
                        objBac.ExternalID = (short)configId;
                        objBac.FilterIDs = _knxObjects[i].FilterIDs.ToList();
                        objBac.OperationIDs = _knxObjects[i].OperationIDs.ToList();
                        _knxObj.Add(objBac);
                        configId++;
                    }
                }

                // Same reuse-or-append remapping as the BACnet overload; filters and operations
                // from both sides share one list each.
                for (int i = 0; i < _knxObj.Count; i++)
                {
                    for (int j = 0; j < _knxObj[i].FilterIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[_knxObj[i].FilterIDs[j].ConversionIndex], _filters, out rf))
                        {
                            ConversionId filterID = new ConversionId(_knxObj[i].FilterIDs[j]);
                            filterID.ConversionIndex = (short)rf;

                            _knxObj[i].FilterIDs[j] = filterID;
                        }
                        else
                        {
                            _filters.Add(mFilters[_knxObj[i].FilterIDs[j].ConversionIndex]);

                            ConversionId filterID = new ConversionId(_knxObj[i].FilterIDs[j]);
                            filterID.ConversionIndex = (short)(_filters.Count - 1);
                            _knxObj[i].FilterIDs[j] = filterID;
                        }

                    }

                    for (int j = 0; j < _mbmObj[i].filterIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mFilters[_mbmObj[i].filterIDs[j].ConversionIndex], _filters, out rf))
                        {
                            ConversionId filterID = new ConversionId(_mbmObj[i].filterIDs[j]);
                            filterID.ConversionIndex = (short)rf;

                            _mbmObj[i].filterIDs[j] = filterID;
                        }
                        else
                        {
                            _filters.Add(mFilters[_mbmObj[i].filterIDs[j].ConversionIndex]);

                            ConversionId filterID = new ConversionId(_mbmObj[i].filterIDs[j]);
                            filterID.ConversionIndex = (short)(_filters.Count - 1);
                            _mbmObj[i].filterIDs[j] = filterID;
                        }

                    }

                    for (int j = 0; j < _knxObj[i].OperationIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[_knxObj[i].OperationIDs[j].ConversionIndex], _operations, out rf))
                        {
                            ConversionId operationID = new ConversionId(_knxObj[i].OperationIDs[j]);
                            operationID.ConversionIndex = (short)rf;

                            _knxObj[i].OperationIDs[j] = operationID;
                        }
                        else
                        {
                            _operations.Add(mOperations[_knxObj[i].OperationIDs[j].ConversionIndex]);

                            ConversionId operationID = new ConversionId(_knxObj[i].OperationIDs[j]);
                            operationID.ConversionIndex = (short)(_operations.Count - 1);
                            _knxObj[i].OperationIDs[j] = operationID;
                        }
                    }

                    for (int j = 0; j < _mbmObj[i].operationIDs.Count; j++)
                    {
                        int rf = -1;
                        if (JalvirixConversion.ConversionContained(mOperations[_mbmObj[i].operationIDs[j].ConversionIndex], _operations, out rf))
                        {
                            ConversionId operationID = new ConversionId(_mbmObj[i].operationIDs[j]);
                            operationID.ConversionIndex = (short)rf;

                            _mbmObj[i].operationIDs[j] = operationID;
                        }
                        else
                        {
                            _operations.Add(mOperations[_mbmObj[i].operationIDs[j].ConversionIndex]);

                            ConversionId operationID = new ConversionId(_mbmObj[i].operationIDs[j]);
                            operationID.ConversionIndex = (short)(_operations.Count - 1);
                            _mbmObj[i].operationIDs[j] = operationID;
                        }
                    }
                }

                if (!GenerateXMLTemplate(dev, _mbmObj, _knxObj)) return false;
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to GenerateMBMTemplate. Error: " + e.Message);
                return false;
            }
        }

        #region PARSE
        /// <summary>
        /// Version and MAPSVersion are required: a missing attribute throws on null, and text that
        /// Version cannot parse throws too. Author is optional and defaults to -1, but non-numeric
        /// text makes Convert throw. Each of these cases returns false instead of raising.
        /// </summary>
        private bool ParseTemplateHeader(XmlNode templateNode)
        {
            try
            {
                _templateVersion = new Version(templateNode.Attributes["Version"].Value.ToString());
                _mapsVersion = new Version(templateNode.Attributes["MAPSVersion"].Value.ToString());
                _authorOEM = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(templateNode, "Author", "-1"));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An unrecognised ProtocolType sets NOT_DEFINED and still returns true, so Load can
        /// succeed with no internal objects. A null node or a missing ProtocolType attribute
        /// throws, is logged, and returns false.
        /// </summary>
        private bool ParseXMLInternalProtocol(XmlNode internalNode)
        {
            bool res = true;
            try
            {
                switch (internalNode.Attributes["ProtocolType"].Value.ToString())
                {
                    case "BACnet Server":
                        _internalProtocol = Internal_Protocol.BACNET;
                        res = ParseXMLBACnetProtocol(internalNode);
                        break;

                    case "KNX":
                        _internalProtocol = Internal_Protocol.KNX;
                        res = ParseXMLKNXProtocol(internalNode);
                        break;

                    default:
                        _internalProtocol = Internal_Protocol.NOT_DEFINED;
                        break;

                }
                return res;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLInternalProtocol: Unable to read Internal Protocol template data. Messsage: " + ex.Message);
                res = false;
                return res;
            }
        }

        /// <summary>
        /// The Device child becomes the template's single device with index 0 and is forced to
        /// enabled before it is added to the RTU device list. The signals are then parsed into the
        /// same ExternalMbm, so they belong to that device.
        /// </summary>
        private bool ParseXMLModbusProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode == null) return false;

                _modbusDevice = new MbmDevice(xmlNode.SelectSingleNode("Device"), 0);
                _modbusDevice.Enabled = true;
                _modbusProtocol._rtuDevices.Add(_modbusDevice);

                _modbusProtocol.ParseMBMObjects(xmlNode.SelectSingleNode("Signals"));
                // Keeps a second reference to the parsed list; both names then refer to the same
                // objects.
                _modbusObjects = _modbusProtocol._mbmObjects;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("ParseXMLModbusProtocol: Unable to read Modbus template data. Messsage: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Objects are parsed before the multistate, binary and MAP tables, in that order; any
        /// exception from these calls is logged and returns false.
        /// </summary>
        private bool ParseXMLBACnetProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode == null) return false;
                _bacnetProtocol.ParseBACObjects(xmlNode.SelectNodes("BACnetObject"));
                _bacnetProtocol.ParseMultiStateTables(xmlNode.SelectSingleNode("MultiStateTextTables"));
                _bacnetProtocol.ParseBinaryStateTables(xmlNode.SelectSingleNode("BinaryStateTextTables"));
                _bacnetProtocol.ParseMAPStateTables(xmlNode.SelectSingleNode("MAPConfiguration"));
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("ParseXMLBACnetProtocol: Unable to read BACnet template data. Messsage: " + e.Message);
                return false;
            }
            return true;
        }

        private bool ParseXMLKNXProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode == null) return false;
                // Only KNXObject children are read; KNX templates carry no state tables.
                _knxProtocol.ParseKNXObjects(xmlNode.SelectNodes("KNXObject"));
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("ParseXMLKNXProtocol: Unable to read KNX template data. Messsage: " + e.Message);
                return false;
            }
            return true;
        }

        #endregion

        #region GENERATE

        /// <summary>
        /// Returns a single editable, automatically sorted column 80 wide, whose header text and
        /// tooltip come from the resources. Its cells are plain text boxes, matching the text box
        /// cell that PopulateRowConversions adds.
        /// </summary>
        private List<DataGridViewColumn> GetConversionCols()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            DataGridViewCell conversionCell = new DataGridViewTextBoxCell();

            DataGridViewTextButtonColumn conversionCol = new DataGridViewTextButtonColumn();
            conversionCol.Name = Properties.Resources.column_conversions;
            conversionCol.ReadOnly = false;
            conversionCol.Width = 80;
            conversionCol.SortMode = DataGridViewColumnSortMode.Automatic;
            conversionCol.Visible = true;
            conversionCol.CellTemplate = conversionCell;
            conversionCol.ToolTipText = Properties.Resources.column_conversionTooltip;

            cols.Add(conversionCol);

            return cols;
        }

        /// <summary>
        /// Asks for a path with the BACnet template filter and builds the document from the
        /// compacted lists. The children go under Template in the order Conversions,
        /// InternalProtocol, ExternalProtocol. The conversion node reads _filters and _operations,
        /// so this must run after GenerateTemplate has rebuilt them. Returns the result of saving
        /// to the file.
        /// </summary>
        private bool GenerateXMLTemplate(MbmDevice dev, List<MbmObject> mbmObjects, List<BACNetSrvObject> bacObjects, List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multistateStates, List<BACnetMAPState> mapTable)
        {
            string filePath = "";

            string tmpPath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.BacMbmTemplate), "Save file", "Modbus BACnet Template", true);
            if (!String.IsNullOrEmpty(tmpPath))
            {
                filePath = tmpPath;
            }

            // An existing file at the chosen path is removed before saving. File.Exists is false
            // for the empty path left when the dialog returns nothing, so nothing is deleted in
            // that case.
            if (File.Exists(filePath)) File.Delete(filePath);

            XmlDocument doc = new XmlDocument();

            XmlDeclaration xDeclaration = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            // The value set here replaces the one passed to CreateXmlDeclaration, so the written
            // declaration says UTF-8.
            xDeclaration.Encoding = "UTF-8";
            doc.AppendChild(xDeclaration);

            XmlElement xTemplate = GenerateXMLTemplateNode(doc, filePath);
            XmlElement xConversions = GenerateXMLConversionsNode(doc);

            xTemplate.AppendChild(xConversions);

            XmlElement xInternal = GenerateXMLTemplateInternal(bacObjects, binaryStates, multistateStates, mapTable, doc);
            xTemplate.AppendChild(xInternal);
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbmObjects, doc);
            xTemplate.AppendChild(xExternal);

            doc.AppendChild(xTemplate);

            if (JalvirixXML.SaveXMLToFile(doc, filePath, true))
            {
                JalvirixLog.WriteMessage("MBM Template exported successfully", ActionKind.Export, ActionType.Template);
                return true;
            }
            else
            {
                JalvirixLog.WriteWarning("MBM Template export fail", ActionType.Template);
                return false;
            }

        }

        /// <summary>
        /// KNX version of the save: same dialog, deletion and declaration steps, with the KNX
        /// template filter. The child elements are all built first and then appended, in the same
        /// Conversions, InternalProtocol, ExternalProtocol order.
        /// </summary>
        private bool GenerateXMLTemplate(MbmDevice dev, List<MbmObject> mbmObjects, List<KnxComObject> knxObjects)
        {
            string filePath = "";

            string tmpPath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.MbsKnxTemplate), "Save file", "Modbus KNX Template", true);
            if (!String.IsNullOrEmpty(tmpPath))
            {
                filePath = tmpPath;
            }

            if (File.Exists(filePath)) File.Delete(filePath);

            XmlDocument doc = new XmlDocument();

            XmlDeclaration xDeclaration = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            xDeclaration.Encoding = "UTF-8";
            doc.AppendChild(xDeclaration);

            XmlElement xTemplate = GenerateXMLTemplateNode(doc, filePath);
            XmlElement xConversions = GenerateXMLConversionsNode(doc);
            XmlElement xInternal = GenerateXMLTemplateInternal(knxObjects, doc);
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbmObjects, doc);

            xTemplate.AppendChild(xConversions);
            xTemplate.AppendChild(xInternal);
            xTemplate.AppendChild(xExternal);

            doc.AppendChild(xTemplate);

            if (JalvirixXML.SaveXMLToFile(doc, filePath, true))
            {
                JalvirixLog.WriteMessage("MBM Template exported successfully", ActionKind.Export, ActionType.Template);
                return true;
            }
            else
            {
                JalvirixLog.WriteWarning("MBM Template export fail", ActionType.Template);
                return false;
            }
        }

        /// <summary>
        /// Stores the given list in the Modbus instance because CreateObjectNode takes an index
        /// into that list. As a result, MBMObjects returns this list afterwards. The ProtocolType
        /// written here is not checked by ParseXMLModbusProtocol when the file is loaded.
        /// </summary>
        private XmlElement GenerateXMLTemplateExternal(MbmDevice dev, List<MbmObject> mbmObjects, XmlDocument xDoc)
        {
            _modbusProtocol._mbmObjects = mbmObjects;

            XmlElement xExt = xDoc.CreateElement("ExternalProtocol");
            xExt.SetAttribute("ProtocolType", "Modbus Server");
            xExt.AppendChild(dev.ToXML(xDoc));
            XmlElement xSignals = xDoc.CreateElement("Signals");

            // One signal node is written per object, in list order, which keeps the zero-based
            // config IDs in sequence.
            for (int i = 0; i < _modbusProtocol._mbmObjects.Count; i++)
            {
                xSignals.AppendChild(_modbusProtocol.CreateObjectNode(i, xDoc));
            }
            xExt.AppendChild(xSignals);

            return xExt;
        }

        /// <summary>
        /// Stores the object list in the BACnet instance so that CreateObjectNode can index it. The
        /// tables are written before the objects, each in list order. That order matches the Index
        /// values and the objects' LutIndex and MapIndex set during generation. The ProtocolType
        /// text matches the case that ParseXMLInternalProtocol selects on load.
        /// </summary>
        private XmlElement GenerateXMLTemplateInternal(List<BACNetSrvObject> bacObjects, List<BinaryStatesConfigObject> _binaryStates, List<MultiStatesConfigObject> _multiStates, List<BACnetMAPState> _mapTable, XmlDocument xDoc)
        {
            _bacnetProtocol._bacObjects = bacObjects;

            XmlElement xInt = xDoc.CreateElement("InternalProtocol");
            xInt.SetAttribute("ProtocolType", "BACnet Server");
            XmlElement xInternalLUT = xDoc.CreateElement("MultiStateTextTables");

            for (int i = 0; i < _multiStates.Count; i++)
            {
                xInternalLUT.AppendChild(_bacnetProtocol.CreateMultiStateLUTNode(_multiStates[i], xDoc));
            }
            xInt.AppendChild(xInternalLUT);
            xInternalLUT = xDoc.CreateElement("BinaryStateTextTables");
            for (int i = 0; i < _binaryStates.Count; i++)
            {
                xInternalLUT.AppendChild(_bacnetProtocol.CreateBinaryLUTNode(_binaryStates[i], xDoc));
            }
            xInt.AppendChild(xInternalLUT);
            xInternalLUT = xDoc.CreateElement("MAPConfiguration");
            for (int i = 0; i < _mapTable.Count; i++)
            {
                xInternalLUT.AppendChild(_bacnetProtocol.CreateMAPLUTNode(_mapTable[i], xDoc));
            }
            xInt.AppendChild(xInternalLUT);
            for (int i = 0; i < _bacnetProtocol._bacObjects.Count; i++)
            {
                xInt.AppendChild(_bacnetProtocol.CreateObjectNode(i, xDoc));
            }

            return xInt;
        }

        private XmlElement GenerateXMLTemplateInternal(List<KnxComObject> knxObjects, XmlDocument xDoc)
        {
            // Stored so that CreateObjectNode can look objects up by index; KNXObjects returns
            // this list afterwards.
            _knxProtocol._knxObjects = knxObjects;

            XmlElement xInt = xDoc.CreateElement("InternalProtocol");
            // This text matches the KNX case in ParseXMLInternalProtocol, so the saved file loads
            // back as KNX.
            xInt.SetAttribute("ProtocolType", "KNX");

            for (int i = 0; i < _knxProtocol._knxObjects.Count; i++)
            {
                xInt.AppendChild(_knxProtocol.CreateObjectNode(i, xDoc));
            }

            return xInt;
        }

        private XmlElement GenerateXMLConversionsNode(XmlDocument xDoc)
        {
            // Writes whatever the conversion fields hold, so it depends on GenerateTemplate having
            // rebuilt them first.
            return JalvirixXML.GetConversionsNode(xDoc, _filters, _operations);
        }

        private XmlElement GenerateXMLTemplateNode(XmlDocument xDoc, string filepath)
        {
            // The MAPSVersion attribute is taken from the running assembly's file version, which
            // ParseTemplateHeader later reads back with the Version constructor.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            XmlElement Template = xDoc.CreateElement("Template");
            // "-1" is the same value ParseTemplateHeader falls back to when Author is absent.
            Template.SetAttribute("Author", "-1");
            Template.SetAttribute("Version", "1.0.0.0");
            Template.SetAttribute("Version", "1.0.0.0");
            Template.SetAttribute("MAPSVersion", fileVersionInfo.FileVersion);
            // Filepath and CreationDate are written, but ParseTemplateHeader reads neither of
            // them.
            Template.SetAttribute("Filepath", filepath);
            Template.SetAttribute("CreationDate", DateTime.Now.ToShortDateString());

            return Template;
        }
        #endregion
    }
}
