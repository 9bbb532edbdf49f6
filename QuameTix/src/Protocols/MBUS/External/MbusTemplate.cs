/*
 * Loads an M-Bus gateway template from XML, decrypting it first unless told not to. It keeps one
 * external M-Bus model beside one of three internal models (BACnet server, KNX or Modbus server),
 * chosen by the file's InternalProtocol node, and exposes their objects, conversions and header
 * versions. Load creates fresh models, then parses the header, the external part, the internal
 * part and the conversions, stopping at the first failure. PopulateTemplateColumns and
 * PopulateTemplateTable must agree on cell order: internal cells first, then external cells, then
 * one conversion cell. The GenerateTemplate overloads work the other way: they take one device's
 * objects from a project, renumber them from zero, compact their conversion and state-table
 * references, and write a new template chosen through a save dialog. _internalProtocol selects the
 * branch in every switch, and _filters and _operations are replaced by both Load and
 * GenerateTemplate.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using Resources = QuameTix.Properties.Resources;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Projects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.MBUS.External
{
    public class MbusTemplate
    {
        /// <summary>
        /// External M-Bus model. Load creates it and so does each GenerateTemplate overload. Its
        /// object count sets how many grid rows PopulateTemplateTable builds, and
        /// GenerateXMLTemplateExternal replaces its object list.
        /// </summary>
        ExternalMbus _mbusProtocol; //External protocol
        /// <summary>
        /// The three internal models. Load creates all of them, but only the one matching
        /// _internalProtocol gets parsed and used. Each GenerateTemplate overload recreates only
        /// the model it writes.
        /// </summary>
        InternalMbs _modbusProtocol; //Internal protocols
        InternalBacNet _bacnetProtocol; //Internal protocols
        InternalKnx _knxProtocol; //Internal protocols
        /// <summary>
        /// Set to the external model's object list once ParseXMLMbusProtocol has parsed the Signals
        /// node.
        /// </summary>
        List<MbusObject> _mbusObjects; //Information

        /// <summary>
        /// Load fills these from the Conversions node. GenerateTemplate rebuilds them as
        /// deduplicated lists, and objects refer to entries by position through
        /// ConversionId.ConversionIndex.
        /// </summary>
        private List<Conversion> _operations,_filters; //Conversions

        /// <summary>
        /// Load first sets this from its argument. ParseXMLInternalProtocol then overwrites it with
        /// the file's ProtocolType, so the file's value wins once parsing gets that far.
        /// </summary>
        Internal_Protocol _internalProtocol; //Internal protocol

        /// <summary>
        /// Both are read from the Template header attributes, and ParseTemplateHeader fails if
        /// either is absent or malformed.
        /// </summary>
        private Version _templateVersion, _mapsVersion; //Template version and MAPS version to compatibility check

        /// <summary>
        /// _initialized becomes true only at the end of a fully successful Load.
        /// </summary>
        private bool _initialized = false, _importDisabledObj; //Template is initialized and if disabled objects (BACnet) must be imported

        /// <summary>
        /// Parsed from the Author header attribute, with "-1" supplied as the default; generated
        /// templates always write "-1".
        /// </summary>
        private int _authorOEM = 0;

        public bool ImportDisabled { get; set; }

        public Version VersionTemplate => _templateVersion;

        /// <summary>
        /// ParseXMLMbusProtocol creates this from the template's Device node and forces Enabled to
        /// true.
        /// </summary>
        public MbusDevice MBUSDevice { get; set; }


        /// <summary>
        /// These pass-through properties read the internal model fields directly. Before Load or
        /// GenerateTemplate has created the matching model, the field is null and reading the
        /// property throws NullReferenceException.
        /// </summary>
        public List<MbsObject> MBSObjects => _modbusProtocol.MbsObjects;

        public List<BACNetSrvObject> BACObjects => _bacnetProtocol._bacObjects;

        public List<BinaryStatesConfigObject> BinaryStates => _bacnetProtocol._binaryStateValues;

        public List<MultiStatesConfigObject> MultistateStates => _bacnetProtocol._multiStateValues;

        public List<BACnetMAPState> MAPTable => _bacnetProtocol._MAPTables;  

        public List<KnxComObject> KNXObjects => _knxProtocol._knxObjects;

        /// <summary>
        /// Returns the stored list itself, so a caller's edits are seen by this instance. Load and
        /// GenerateTemplate later replace the list with a new one.
        /// </summary>
        public List<Conversion> Operations
        {
            get { return _operations; }
        }

        public List<Conversion> Filters
        {
            get { return _filters; }
        }

        public Version VersionMAPS => _mapsVersion;
        public int AuthorOEM => _authorOEM;


        public bool Initialized => _initialized;

        /// <summary>
        /// Creates nothing. Load or a GenerateTemplate overload must run before the properties or
        /// table methods are used, because they read models created there.
        /// </summary>
        public MbusTemplate()
        {
        }

        /// <summary>
        /// Returns true only after the header, external, internal and conversion steps have all
        /// succeeded; otherwise err names the first failing step. Exceptions are caught, logged and
        /// mapped to READ_FILE or LOAD, so callers only ever see a boolean and an error code.
        /// </summary>
        public bool Load(string filePath, Internal_Protocol internalProtocol, JalvirixProject project, out MbusTemplateError err, bool encrypted = true)
        {
            try
            {
                // Temporary value: ParseXMLInternalProtocol replaces it with the protocol named
                // inside the file.
                _internalProtocol = internalProtocol;

                // New instances are created on every call, so data from an earlier Load does not
                // mix with the new file. _initialized is not reset here, though.
                _mbusProtocol = new ExternalMbus(project, false);
                _modbusProtocol = new InternalMbs(false, true);
                _bacnetProtocol = new InternalBacNet(false);
                _knxProtocol = new InternalKnx(false, DPTSpecificSelection.COMMON);

                // With encrypted false the file is read as plain text.
                string file = "";
                if (encrypted)
                {
                    try
                    {
                        // Any exception from reading or decrypting is turned into an exception
                        // whose message is the marker "READ_FILE". A null result instead of an
                        // exception is reported separately as DECRYPT_TEMPLATE.
                        file = TemplateCryptoMatic.decryptTemplate(File.ReadAllBytes(filePath));
                    }
                    catch (Exception)
                    {
                        // The outer catch recognises this marker by comparing ex.Message, so this
                        // text and the comparison there must stay identical.
                        throw new Exception("READ_FILE");
                    }

                    if (file == null)
                    {
                        err = MbusTemplateError.DECRYPT_TEMPLATE;
                        return false;
                    }
                }
                else
                {
                    // An exception from this plain-text read is not caught locally. It reaches the
                    // outer catch and is reported as LOAD, not READ_FILE.
                    file = File.ReadAllText(filePath);
                }

                //Create xml template
                XmlDocument templateDoc;
                try
                {
                    templateDoc = new XmlDocument();
                    // LoadXml throws on malformed XML or an empty string, and that is reported as
                    // LOAD_XML.
                    templateDoc.LoadXml(file);
                }
                catch (Exception)
                {
                    err = MbusTemplateError.LOAD_XML;
                    return false;
                }

                // The document element must be named Template. If it is not, templateNode is null
                // and ParseTemplateHeader fails inside its own try, so later steps can rely on
                // templateNode being non-null.
                XmlNode templateNode = templateDoc.SelectSingleNode("Template");
                //Parse template header
                if (!ParseTemplateHeader(templateNode))
                {
                    err = MbusTemplateError.PARSE_TEMPLATE_HEADER;
                    return false;
                }

                //Parse MBUS protocol configuration
                if (!ParseXMLMbusProtocol(templateNode.SelectSingleNode("ExternalProtocol")))
                {
                    // A missing ExternalProtocol node reaches ParseXMLMbusProtocol as null, and
                    // that method returns false for null.
                    err = MbusTemplateError.PARSE_XML_MBUS;
                    return false;
                }

                //Parse Internal protocol configuration
                if (!ParseXMLInternalProtocol(templateNode.SelectSingleNode("InternalProtocol")))
                {
                    // An unrecognised ProtocolType does not fail here: ParseXMLInternalProtocol
                    // sets NOT_DEFINED and returns true, so Load can succeed with no internal
                    // objects.
                    err = MbusTemplateError.PARSE_XML_INTERNAl;
                    return false;
                }

                //Parse Conversions
                if (!JalvirixXML.ParseConversionsFromXML(templateNode.SelectSingleNode("Conversions"), out _operations, out _filters))
                {
                    // The out arguments overwrite _operations and _filters directly, whether or
                    // not parsing succeeds.
                    err = MbusTemplateError.PARSE_CONVERSIONS;
                    return false;
                }

                //Initialized as true
                _initialized = true;

                // This is the only success path, and only here does _initialized become true.
                err = MbusTemplateError.OK;
                return true;
            }
            catch (Exception ex)
            {
                // Maps the READ_FILE marker thrown during decryption back to its own code; every
                // other unexpected exception becomes LOAD.
                if (ex.Message.Equals("READ_FILE"))
                {
                    err = MbusTemplateError.READ_FILE;
                }
                else
                {
                    err = MbusTemplateError.LOAD;
                }

                // Logging happens for both codes, after err has been assigned.
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        //External columns visible / no Visible
        internal bool ExternalVisibleColumn(int index)
        {
            // Indexes 0 and 1 report hidden, and every other index reports visible. Example: index
            // 5 is a case the switch does not list, so it falls to default and returns true.
            switch (index)
            {
                //Enabled
                case 0:
                //Type of conversion
                case 1:
                    return false;
                //Name (Display, File, Export) - Read only
                case 2:
                case 3:
                    return true;
                //External Mbus specific
                default:
                    return true;
            }
        }

        //Internal columns visible / no Visible
        internal bool InternalVisibleColumn(int index)
        {
            // Which column indexes are visible depends on the internal protocol. BACnet shows 0,
            // 1, 3, 4 and 6; KNX shows 0 to 4, 6, 7, 9 and 10; Modbus server shows 0 to 7.
            // Example: index 5 is hidden for BACnet and KNX but shown for Modbus server. With
            // NOT_DEFINED every index reports hidden.
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    // BACnet hides index 2 and index 5, even though KNX and Modbus server show
                    // index 2.
                    switch (index)
                    {
                        //Enabled
                        case 0:
                        //Type of conversion
                        case 1:
                        //Name (Display, File, Export) - Read only
                        case 3:
                        case 4:
                        //Advanced Settings
                        case 6:
                            return true;
                        default:
                            return false;
                    }
                case Internal_Protocol.KNX:
                    // KNX skips 5 and 8 but shows 9 and 10, so its visible set is not one
                    // contiguous range.
                    switch (index)
                    {
                        //Enabled
                        case 0:
                        //Type of conversion
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        //Advanced Settings
                        case 6:
                        case 7:
                        case 9:
                        case 10:
                            return true;
                        default:
                            return false;
                    }
                case Internal_Protocol.MBS:
                    // For Modbus server every index from 0 through 7 is visible; 8 and above are
                    // hidden.
                    switch (index)
                    {
                        //Enabled
                        case 0:
                        //Type of conversion
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        //Advanced settings
                        case 6:
                        case 7:
                            return true;
                        default:
                            return false;
                    }
                default:
                    return false;
            }
        }

        #region Template Methods

        //Add columns to display Template objects
        public bool PopulateTemplateTable(ref List<DataGridViewRow> dataRows, out MbusTemplateError err)
        {
            // Any list the caller passed in is discarded and replaced. On failure the new list is
            // returned empty, never partly filled.
            dataRows = new List<DataGridViewRow>();

            int objectCounter = 0;
            Exception occurredEx = null;
            try
            {
                // The row count comes from the external object count, and the same index i is
                // passed to the internal model. Internal and external objects are therefore paired
                // by position, and the internal list needs at least as many entries.
                for (int i = 0; i < _mbusProtocol.objectsCount; i++)
                {
                    //Create a row and store object
                    DataGridViewRow row = new DataGridViewRow();

                    //Internal
                    switch (_internalProtocol)
                    {
                        // Internal cells are added before external cells so the row lines up with
                        // the columns from PopulateTemplateColumns. With NOT_DEFINED no internal
                        // cells are added, which matches the empty internal column set there.
                        case Internal_Protocol.BACNET:
                            _bacnetProtocol.PopulateRow(ref row, i, null, false, false, "");
                            break;
                        case Internal_Protocol.KNX:
                            _knxProtocol.PopulateRow(ref row, i);
                            break;
                        case Internal_Protocol.MBS:
                            _modbusProtocol.PopulateRow(ref row, i, false);
                            break;
                    }

                    //External
                    _mbusProtocol.PopulateRow(ref row, i);

                    //Conversions
                    PopulateRowConversions(ref row, i);

                    // Each row holds, in order, the internal cells, the external cells and the
                    // single conversion cell.
                    dataRows.Add(row);

                    objectCounter++;
                }
            }
            catch (Exception ex)
            {
                // The exception is kept rather than handled inside the catch, so logging and
                // clearing run in one place after the loop.
                occurredEx = ex;
            }

            if (occurredEx != null)
            {
                //Display error in log
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, occurredEx);

                // A failure part-way through discards every row already built, so the grid never
                // receives a partial table.
                dataRows.Clear();
                err = MbusTemplateError.POPULATE_TEMPLATE_TABLE;
                return false;
            }

            err = MbusTemplateError.OK;
            return true;
        }

        //MODIFY DATAGRIDVIEW
        internal void ModifyEnabledObjStatus(int i, bool enabled)
        {
            // Each branch builds a copy with the copy constructor, changes the flag and writes the
            // copy back to slot i, so the list entry is replaced, not edited in place. NOT_DEFINED
            // changes nothing, and an index past the end throws ArgumentOutOfRangeException.
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    BACNetSrvObject oT = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);
                    oT.Active = enabled;
                    _bacnetProtocol._bacObjects[i] = oT;
                    break;
                case Internal_Protocol.KNX:
                    KnxComObject kT = new KnxComObject(_knxProtocol._knxObjects[i]);
                    kT.Enabled = enabled;
                    _knxProtocol._knxObjects[i] = kT;
                    break;
                case Internal_Protocol.MBS:
                    MbsObject mT = new MbsObject(_modbusProtocol.MbsObjects[i]);
                    mT.isEnabled = enabled;
                    _modbusProtocol.MbsObjects[i] = mT;
                    break;
            }
        }

        /// <summary>
        /// Only BACnet object names are checked, against a limit of 64 characters; KNX and Modbus
        /// server objects are left as they are.
        /// </summary>
        internal void ModifyNameObj(int i, ref bool truncated)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    BACNetSrvObject oT = new BACNetSrvObject(_bacnetProtocol._bacObjects[i]);

                    // truncated is only ever set to true here and never cleared, so the caller's
                    // starting value decides the result when the name already fits.
                    if (TypeUtils.TextBiggerThanMaximum(oT.Name, 64))
                    {
                        truncated = true;
                    }

                    // The copy's name is rewritten with 64 as the limit, even when the name was
                    // already short enough.
                    oT.Name = TypeUtils.GetStringWithTruncate(oT.Name, 64);

                    _bacnetProtocol._bacObjects[i] = oT;

                    break;
            }
        }

        //Populate conversions column
        private void PopulateRowConversions(ref DataGridViewRow row, int i)
        {
            // The cell starts as an empty string so the ToString comparison further down never
            // sees a null Value.
            DataGridViewTextBoxCell c = new DataGridViewTextBoxCell();
            c.Value = "";

            // "->" marks an internal object that has at least one filter or operation. Example: a
            // KNX object with one filter and no operations gets "->".
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    if ((_bacnetProtocol._bacObjects[i].FilterIDs.Count > 0) || _bacnetProtocol._bacObjects[i].OperationIDs.Count > 0)
                    {
                        c.Value = "->"; //RIGHT
                    }
                    break;
                case Internal_Protocol.KNX:
                    if ((_knxProtocol._knxObjects[i].FilterIDs.Count > 0) || _knxProtocol._knxObjects[i].OperationIDs.Count > 0)
                    {
                        c.Value = "->"; //RIGHT
                    }
                    break;
                case Internal_Protocol.MBS:
                    if ((_modbusProtocol.MbsObjects[i].filterIDs.Count > 0) || _modbusProtocol.MbsObjects[i].operationIDs.Count > 0)
                    {
                        c.Value = "->"; //RIGHT
                    }
                    break;
            }

            // The external object at the same index i is checked next. It adds "<-" alone, or
            // turns an existing "->" into "-> / <-" when both sides have conversions.
            if ((_mbusProtocol._mbusObjects[i].FilterIDs.Count > 0) || _mbusProtocol._mbusObjects[i].OperationIDs.Count > 0)
            {
                // This works only because the "->" text set above is matched exactly; changing one
                // literal without the other would stop the combined marker from appearing.
                if (c.Value.ToString() == "->") //If there is already right
                {
                    c.Value = "-> / <-";
                }
                else //Only left
                {
                    c.Value = "<-"; //LEFT
                }
            }

            // Adds exactly one cell, matching the single column returned by GetConversionCols,
            // which is also the last column.
            row.Cells.Add(c);
        }
        #endregion Template Methods

        public bool PopulateTemplateColumns(ref List<DataGridViewColumn> _cols, out MbusTemplateError err)
        {
            // Column order must match PopulateTemplateTable's cell order: internal, then external,
            // then conversion. Changing either method alone would put values under the wrong
            // headers.
            _cols = new List<DataGridViewColumn>();
            // Reused as a temporary holder for each group of columns before they are copied into
            // _cols.
            List<DataGridViewColumn> _auxCols = new List<DataGridViewColumn>();
            Exception occurredEx = null;

            try
            {
                //Internal columns

                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        // With NOT_DEFINED none of these branches runs, so _auxCols stays empty
                        // and no internal columns are added.
                        _auxCols = _bacnetProtocol.GetInternalCols();
                        break;
                    case Internal_Protocol.KNX:
                        _auxCols = _knxProtocol.GetInternalCols();
                        break;
                    case Internal_Protocol.MBS:
                        _auxCols = _modbusProtocol.GetInternalCols();
                        break;
                }

                foreach (DataGridViewColumn col in _auxCols)
                {
                    _cols.Add(col);
                    // The column object itself was added to _cols, so setting the alignment after
                    // Add still applies to the column the caller receives.
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                //External columns
                _auxCols = _mbusProtocol.GetExternalCols();

                foreach (DataGridViewColumn col in _auxCols)
                {
                    _cols.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }

                //Operations column
                _auxCols = GetConversionCols();

                foreach (DataGridViewColumn col in _auxCols)
                {
                    _cols.Add(col);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                }
            }
            catch (Exception ex)
            {
                occurredEx = ex;
            }

            if (occurredEx != null)
            {
                //Display error in log
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, occurredEx);

                // On any exception every column is dropped, so callers never get a partial header
                // set.
                _cols.Clear();
                err = MbusTemplateError.POPULATE_TEMPLATE_COLUMNS;
                return false;
            }

            err = MbusTemplateError.OK;
            return true;
        }

        #region Generator Template Methods

        //Generate BACnet template
        internal bool GenerateTemplate(JalvirixProject mProject, MbusDevice dev, List<BACNetSrvObject> _bacObjects, List<MbusObject> _mbusObjects, List<Conversion> mFilters, List<Conversion> mOperations,
                                       List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multiStates, List<BACnetMAPState> mapTable)
        {
            // BACnet export. _bacObjects and _mbusObjects must be parallel lists indexed together;
            // mFilters and mOperations are indexed by each ConversionIndex; binaryStates,
            // multiStates and mapTable are indexed by LutIndex and MapIndex. The method picks one
            // device's objects, renumbers them, compacts conversion and table references into new
            // lists, and writes XML. Any exception is logged and gives false.
            try
            {
                //1. Save the necessary objects. For one device, only need his BAC objects with MBUS objects and conversions
                List<BACNetSrvObject> bacObjects = new List<BACNetSrvObject>();
                List<MbusObject> mbusObjects = new List<MbusObject>();

                // These replace any conversions loaded earlier; the XML step later writes these
                // lists.
                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                // Only the BACnet and external models are recreated. The KNX and Modbus server
                // models keep whatever they held before.
                _bacnetProtocol = new InternalBacNet(false);
                _mbusProtocol = new ExternalMbus(mProject, false);

                int objectCounter = 0;

                for (int i = 0; i < _mbusObjects.Count; i++)
                {
                    // Virtual objects and objects of other devices are skipped. Their positions
                    // are never copied, so kept objects get consecutive numbers.
                    if (_mbusObjects[i].DeviceIndex == dev.Index && !_mbusObjects[i].IsVirtual)
                    {
                        //Turn them to 0 index due to the single device
                        MbusObject mobj = new MbusObject(_mbusObjects[i]);

                        // Example: if the device owns project objects 3, 7 and 8, they become
                        // ConfigID and ExternalID 0, 1 and 2 with DeviceIndex 0, because the
                        // template holds a single device.
                        mobj.ConfigID = objectCounter;
                        mobj.ExternalID = objectCounter;
                        mobj.DeviceIndex = 0;
                        // ToList makes new lists, so the index rewriting in step 2 changes only
                        // these copies, not the project objects' own lists.
                        mobj.FilterIDs = _mbusObjects[i].FilterIDs.ToList();
                        mobj.OperationIDs = _mbusObjects[i].OperationIDs.ToList();

                        mbusObjects.Add(mobj);

                        // The internal object is taken from the same project index i as the M-Bus
                        // object, so the two stay paired at the same new position.
                        BACNetSrvObject bacobj = new BACNetSrvObject(_bacObjects[i]);
                        {
                            bacobj.ConfigID = (short) objectCounter;
                            bacobj.ExternalID = objectCounter; //Avoid duplicates
                            // The ID lists are copied again with ToList for the same reason,
                            // keeping the project's BACnet objects unchanged by the re-indexing.
                            bacobj.FilterIDs = _bacObjects[i].FilterIDs.ToList();
                            bacobj.OperationIDs = _bacObjects[i].OperationIDs.ToList();
                        }

                        bacObjects.Add(bacobj);

                        objectCounter++;
                    }
                }

                //2. Check conversions
                for (int i = 0; i < bacObjects.Count; i++)
                {
                    #region Conversion Filters
                    //BAC
                    for (int j = 0; j < bacObjects[i].FilterIDs.Count; j++)
                    {
                        int posConv = -1;

                        // ConversionContained reports whether an equal conversion is already in
                        // _filters, and where. A match reuses that position; otherwise the
                        // conversion is appended. Example: project filters 5, 9 and 2, where 9
                        // equals 5, become 0, 0 and 1.
                        if (JalvirixConversion.ConversionContained(mFilters[(int) bacObjects[i].FilterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            // ConversionId is rebuilt with its copy constructor and stored back at
                            // j, replacing the entry in the copied list.
                            ConversionId convId = new ConversionId(bacObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short) posConv;
                            bacObjects[i].FilterIDs[j] = convId;
                        }
                        else
                        {
                            // After Add, the new entry sits at _filters.Count - 1, which is the
                            // index stored just below.
                            _filters.Add(mFilters[(int) bacObjects[i].FilterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(bacObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short) (_filters.Count - 1);
                            bacObjects[i].FilterIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].FilterIDs.Count; j++)
                    {
                        // The M-Bus side shares the same _filters list, so a filter used by both
                        // the BACnet and M-Bus objects is stored only once.
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short) posConv;
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                        else
                        {
                            _filters.Add(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short) (_filters.Count - 1);
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                    }
                    #endregion

                    #region Conversion Operations
                    //BAC
                    for (int j = 0; j < bacObjects[i].OperationIDs.Count; j++)
                    {
                        // Operations follow the same reuse-or-append scheme, but in the separate
                        // _operations list, so operation indexes and filter indexes count
                        // independently.
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mOperations[(int)bacObjects[i].OperationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(bacObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short) posConv;
                            bacObjects[i].OperationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)bacObjects[i].OperationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(bacObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short) (_operations.Count - 1);
                            bacObjects[i].OperationIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].OperationIDs.Count; j++)
                    {
                        // M-Bus operations share _operations with the BACnet operations, so equal
                        // operations from both sides end up at one index.
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short) posConv;
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short) (_operations.Count - 1);
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                    }
                    #endregion
                }

                //3. Check Tables
                
                List<BinaryStatesConfigObject> binListSTD = new List<BinaryStatesConfigObject>();
                List<MultiStatesConfigObject> multiListSTD = new List<MultiStatesConfigObject>();
                List<BACnetMAPState> mapListSTD = new List<BACnetMAPState>();
                // Each dictionary maps a project table index to its new compact index, so an
                // object that reuses a table already copied gets the same new index.
                Dictionary<int, int> binIndexMap = new Dictionary<int, int>();
                Dictionary<int, int> multiIndexMap = new Dictionary<int, int>();
                Dictionary<int, int> mapIndexMap = new Dictionary<int, int>();

                for (int i = 0; i < bacObjects.Count; i++)
                {
                    // A LutIndex of -1 means the object uses no state table, and it is left
                    // unchanged.
                    if (bacObjects[i].LutIndex != -1)
                    {
                        // Binary objects refer to binary state tables. Example: objects with
                        // LutIndex 4, 4 and 1 become 0, 0 and 1, and binListSTD holds copies of
                        // project tables 4 and 1.
                        if (JalvirixBACnet.ObjectIsBinary(bacObjects[i]))
                        {
                            int index;

                            // The project LutIndex is looked up among the tables already copied;
                            // a match means this table was already copied for an earlier object.
                            if (binIndexMap.TryGetValue(bacObjects[i].LutIndex, out index))
                            {
                                //Change index
                                BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                                objChanged.LutIndex = index;
                                bacObjects[i] = objChanged;
                            }
                            else
                            {
                                //Create object to change his index
                                BinaryStatesConfigObject obj = new BinaryStatesConfigObject(binaryStates[bacObjects[i].LutIndex]);
                                // The copied table's own Index is set to its new position, so the
                                // written table and the objects pointing at it agree.
                                obj.Index = binListSTD.Count;
                                binIndexMap[bacObjects[i].LutIndex] = binListSTD.Count;

                                binListSTD.Add(obj);

                                //Change index
                                BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                                objChanged.LutIndex = (binListSTD.Count - 1);
                                bacObjects[i] = objChanged;
                            }
                        }


                        // Multistate objects use the same scheme with their own list and
                        // dictionary, so binary and multistate indexes are numbered independently
                        // from zero.
                        if (JalvirixBACnet.ObjectIsMultistate(bacObjects[i]))
                        {
                            int index;

                            if (multiIndexMap.TryGetValue(bacObjects[i].LutIndex, out index))
                            {
                                //Change index
                                BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                                objChanged.LutIndex = index;
                                bacObjects[i] = objChanged;
                            }
                            else
                            {
                                //Create object to change his index
                                MultiStatesConfigObject obj = new MultiStatesConfigObject(multiStates[bacObjects[i].LutIndex]);
                                obj.Index = multiListSTD.Count;
                                multiIndexMap[bacObjects[i].LutIndex] = multiListSTD.Count;

                                multiListSTD.Add(obj);

                                //Change index
                                BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                                objChanged.LutIndex = (multiListSTD.Count - 1);
                                bacObjects[i] = objChanged;
                            }
                        }
                    }
                    
                }

                // MAP references are compacted in a second pass. MapIndex values of -1 and 255 are
                // left as they are; every other value is remapped into mapListSTD the same way.
                for (int i = 0; i < bacObjects.Count; i++)
                {
                    if (bacObjects[i].MapIndex != -1 && bacObjects[i].MapIndex != 255)
                    {
                        int index;

                        if (mapIndexMap.TryGetValue(bacObjects[i].MapIndex, out index))
                        {
                            //Change index
                            BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                            objChanged.MapIndex = index;
                            bacObjects[i] = objChanged;
                        }
                        else
                        {
                            //Create object to change his index
                            BACnetMAPState obj = new BACnetMAPState(mapTable[bacObjects[i].MapIndex]);
                            // The copied MAP entry's index field is set to its position in
                            // mapListSTD, matching the MapIndex given to the object.
                            obj.index = mapListSTD.Count;
                            mapIndexMap[bacObjects[i].MapIndex] = mapListSTD.Count;

                            mapListSTD.Add(obj);

                            //Change index
                            BACNetSrvObject objChanged = new BACNetSrvObject(bacObjects[i]);
                            objChanged.MapIndex = (mapListSTD.Count - 1);
                            bacObjects[i] = objChanged;
                        }
                    }
                }
                
                //4. Generate xml
                if (!GenerateXMLTemplate(dev, mbusObjects, bacObjects, binListSTD, multiListSTD, mapListSTD))
                    return false;
                
                // Reached only when GenerateXMLTemplate reports that the file was saved; otherwise
                // false was returned above.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as an out-of-range index when the lists are not parallel, is
                // logged and gives false. The models and conversion lists may by then already have
                // been replaced.
                JalvirixLog.WriteError("Unable to GenerateMBUSTemplate. Error: " + ex.Message, 0);
                return false;
            }
        }

        //Generate Knx template
        internal bool GenerateTemplate(JalvirixProject mProject, MbusDevice dev, List<KnxComObject> _knxObjects, List<MbusObject> _mbusObjects, List<Conversion> mFilters, List<Conversion> mOperations)
        {
            // KNX export. It follows the same selection and conversion compaction as the BACnet
            // overload but has no state tables to compact. _knxObjects must be parallel to
            // _mbusObjects.
            try
            {
                //1. Save the necessary objects. For one device, only need his Knx objects with MBUS objects and conversions
                List<KnxComObject> knxObjects = new List<KnxComObject>();
                List<MbusObject> mbusObjects = new List<MbusObject>();

                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                // Only the KNX and external models are recreated; the BACnet and Modbus server
                // models are left as they were.
                _knxProtocol = new InternalKnx(false, DPTSpecificSelection.COMMON);
                _mbusProtocol = new ExternalMbus(mProject, false);

                int objectCounter = 0;

                for (int i = 0; i < _mbusObjects.Count; i++)
                {
                    if (_mbusObjects[i].DeviceIndex == dev.Index && !_mbusObjects[i].IsVirtual)
                    {
                        //Turn them to 0 index due to the single device
                        MbusObject mobj = new MbusObject(_mbusObjects[i]);

                        mobj.ConfigID = objectCounter;
                        mobj.ExternalID = objectCounter;
                        mobj.DeviceIndex = 0;
                        mobj.FilterIDs = _mbusObjects[i].FilterIDs.ToList();
                        mobj.OperationIDs = _mbusObjects[i].OperationIDs.ToList();

                        mbusObjects.Add(mobj);

                        // Taken from the same project index i as the M-Bus object, keeping the
                        // pair together at the new position.
                        KnxComObject knxobj = new KnxComObject(_knxObjects[i]);
                        {
                            knxobj.ConfigID = (short)objectCounter;
                            // KNX IDs take short values, so the counter is cast, whereas the M-Bus
                            // IDs above take it unchanged.
                            knxobj.ExternalID = (short)objectCounter; //Avoid duplicates
                            knxobj.FilterIDs = _knxObjects[i].FilterIDs.ToList();
                            knxobj.OperationIDs = _knxObjects[i].OperationIDs.ToList();
                        }

                        knxObjects.Add(knxobj);

                        objectCounter++;
                    }
                }

                //2. Check conversions
                for (int i = 0; i < knxObjects.Count; i++)
                {
                    #region Conversion Filters
                    //Knx
                    for (int j = 0; j < knxObjects[i].FilterIDs.Count; j++)
                    {
                        int posConv = -1;

                        // Same reuse-or-append rule as the BACnet overload: the first distinct
                        // filter becomes index 0, and an equal one found later reuses its
                        // position.
                        if (JalvirixConversion.ConversionContained(mFilters[(int)knxObjects[i].FilterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            ConversionId convId = new ConversionId(knxObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            knxObjects[i].FilterIDs[j] = convId;
                        }
                        else
                        {
                            _filters.Add(mFilters[(int)knxObjects[i].FilterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(knxObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)(_filters.Count - 1);
                            knxObjects[i].FilterIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].FilterIDs.Count; j++)
                    {
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                        else
                        {
                            _filters.Add(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)(_filters.Count - 1);
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                    }
                    #endregion

                    #region Conversion Operations
                    //Knx
                    for (int j = 0; j < knxObjects[i].OperationIDs.Count; j++)
                    {
                        int posConv = -1;

                        // KNX operations are compacted into _operations, shared with the M-Bus
                        // operations handled just below.
                        if (JalvirixConversion.ConversionContained(mOperations[(int)knxObjects[i].OperationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(knxObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            knxObjects[i].OperationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)knxObjects[i].OperationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(knxObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)(_operations.Count - 1);
                            knxObjects[i].OperationIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].OperationIDs.Count; j++)
                    {
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)(_operations.Count - 1);
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                    }
                    #endregion
                }

                
                //3. Generate xml
                if (!GenerateXMLTemplate(dev, mbusObjects, knxObjects))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GenerateMBUSTemplate. Error: " + ex.Message, 0);
                return false;
            }
        }

        //Generate Modbus Sever template
        internal bool GenerateTemplate(JalvirixProject mProject, MbusDevice dev, List<MbsObject> _mbsObjects, List<MbusObject> _mbusObjects, List<Conversion> mFilters, List<Conversion> mOperations)
        {
            // Modbus server export. It follows the same selection and conversion compaction as the
            // other overloads, using the lowercase field names of the Modbus server object type.
            // _mbsObjects must be parallel to _mbusObjects.
            try
            {
                //1. Save the necessary objects. For one device, only need his Modbus objects with MBUS objects and conversions
                List<MbsObject> mbsObjects = new List<MbsObject>();
                List<MbusObject> mbusObjects = new List<MbusObject>();

                _filters = new List<Conversion>();
                _operations = new List<Conversion>();

                // Only the Modbus server and external models are recreated here.
                _modbusProtocol = new InternalMbs(false, true);
                _mbusProtocol = new ExternalMbus(mProject, false);

                int objectCounter = 0;

                for (int i = 0; i < _mbusObjects.Count; i++)
                {
                    if (_mbusObjects[i].DeviceIndex == dev.Index && !_mbusObjects[i].IsVirtual)
                    {
                        //Turn them to 0 index due to the single device
                        MbusObject mobj = new MbusObject(_mbusObjects[i]);

                        mobj.ConfigID = objectCounter;
                        mobj.ExternalID = objectCounter;
                        mobj.DeviceIndex = 0;
                        mobj.FilterIDs = _mbusObjects[i].FilterIDs.ToList();
                        mobj.OperationIDs = _mbusObjects[i].OperationIDs.ToList();

                        mbusObjects.Add(mobj);

                        MbsObject mbsobj = new MbsObject(_mbsObjects[i]);
                        {
                            // The IDs are renumbered from zero like the M-Bus IDs, with a short
                            // cast, and the ID lists are copied so the project objects stay
                            // unchanged.
                            mbsobj.configID = (short)objectCounter;
                            mbsobj.externalID = (short)objectCounter; //Avoid duplicates
                            mbsobj.filterIDs = _mbsObjects[i].filterIDs.ToList();
                            mbsobj.operationIDs = _mbsObjects[i].operationIDs.ToList();
                        }

                        mbsObjects.Add(mbsobj);

                        objectCounter++;
                    }
                }

                //2. Check conversions
                for (int i = 0; i < mbsObjects.Count; i++)
                {
                    #region Conversion Filters
                    //Mbs
                    for (int j = 0; j < mbsObjects[i].filterIDs.Count; j++)
                    {
                        int posConv = -1;

                        // filterIDs here is the Modbus server object's own list, but its indexes
                        // go into the _filters list shared with the M-Bus objects.
                        if (JalvirixConversion.ConversionContained(mFilters[(int)mbsObjects[i].filterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbsObjects[i].filterIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbsObjects[i].filterIDs[j] = convId;
                        }
                        else
                        {
                            _filters.Add(mFilters[(int)mbsObjects[i].filterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbsObjects[i].filterIDs[j]);
                            convId.ConversionIndex = (short)(_filters.Count - 1);
                            mbsObjects[i].filterIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].FilterIDs.Count; j++)
                    {
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex], _filters, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                        else
                        {
                            _filters.Add(mFilters[(int)mbusObjects[i].FilterIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].FilterIDs[j]);
                            convId.ConversionIndex = (short)(_filters.Count - 1);
                            mbusObjects[i].FilterIDs[j] = convId;
                        }
                    }
                    #endregion

                    #region Conversion Operations
                    //Mbs
                    for (int j = 0; j < mbsObjects[i].operationIDs.Count; j++)
                    {
                        int posConv = -1;

                        // Operations are compacted into _operations with the same rule as the
                        // filters above.
                        if (JalvirixConversion.ConversionContained(mOperations[(int)mbsObjects[i].operationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbsObjects[i].operationIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbsObjects[i].operationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)mbsObjects[i].operationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbsObjects[i].operationIDs[j]);
                            convId.ConversionIndex = (short)(_operations.Count - 1);
                            mbsObjects[i].operationIDs[j] = convId;
                        }
                    }

                    //MBUS
                    for (int j = 0; j < mbusObjects[i].OperationIDs.Count; j++)
                    {
                        int posConv = -1;

                        if (JalvirixConversion.ConversionContained(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex], _operations, out posConv))
                        {
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)posConv;
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                        else
                        {
                            _operations.Add(mOperations[(int)mbusObjects[i].OperationIDs[j].ConversionIndex]);

                            //Store object and change index
                            ConversionId convId = new ConversionId(mbusObjects[i].OperationIDs[j]);
                            convId.ConversionIndex = (short)(_operations.Count - 1);
                            mbusObjects[i].OperationIDs[j] = convId;
                        }
                    }
                    #endregion
                }


                //3. Generate xml
                if (!GenerateXMLTemplate(dev, mbusObjects, mbsObjects))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // Logs with the same message as the other overloads, so the log does not show
                // which internal protocol failed.
                JalvirixLog.WriteError("Unable to GenerateMBUSTemplate. Error: " + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Returns the external model's object list. After an export this is the renumbered list
        /// for the single device, because GenerateXMLTemplateExternal assigns it.
        /// </summary>
        public List<MbusObject> MBUSObjects()
        {
            return _mbusProtocol._mbusObjects;
        }

        #endregion Generator Template Methods

        #region Parse Template Methods

        private bool ParseTemplateHeader(XmlNode templateNode)
        {
            try
            {
                //Record version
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
        /// An unknown ProtocolType gives NOT_DEFINED and still returns true. A null node or a
        /// missing ProtocolType attribute throws, is logged and returns false. The three accepted
        /// strings match the ProtocolType values the GenerateXMLTemplateInternal overloads write.
        /// </summary>
        private bool ParseXMLInternalProtocol(XmlNode internalNode)
        {
            bool isCorrectProtocol = true;
            try
            {
                // The comparison is exact and case-sensitive, so "BACnet server" would fall
                // through to NOT_DEFINED.
                string protocol = internalNode.Attributes["ProtocolType"].Value.ToString();

                switch (protocol)
                {
                    case "BACnet Server":
                        _internalProtocol = Internal_Protocol.BACNET;
                        isCorrectProtocol = ParseXMLBACnetProtocol(internalNode);
                        break;
                    case "KNX":
                        _internalProtocol = Internal_Protocol.KNX;
                        isCorrectProtocol = ParseXMLKNXProtocol(internalNode);
                        break;
                    case "ModBus Server":
                        _internalProtocol = Internal_Protocol.MBS;
                        isCorrectProtocol = ParseXMLMBSProtocol(internalNode);
                        break;
                    default:
                        _internalProtocol = Internal_Protocol.NOT_DEFINED;
                        break;
                }

                return isCorrectProtocol;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLInternalProtocol: Unable to read Internal Protocol template data. Messsage: " + ex.Message, 0);
                isCorrectProtocol = false;
                return isCorrectProtocol;
            }
        }

        /// <summary>
        /// Reads the Device node into MBUSDevice and the Signals node into the external model. A
        /// null node returns false without logging.
        /// </summary>
        private bool ParseXMLMbusProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode != null)
                {
                    MBUSDevice = new MbusDevice(xmlNode.SelectSingleNode("Device"));
                    // The template device is enabled whatever its XML says.
                    MBUSDevice.Enabled = true; //Template devices always enabled
                    // Load has just created a fresh external model, so after this call the device
                    // list holds this single device.
                    _mbusProtocol._mbusDevices.Add(MBUSDevice);
                    
                    _mbusProtocol.ParseMBUSObjects(xmlNode.SelectSingleNode("Signals"));
                    // The external model's object list is kept in _mbusObjects once the signals
                    // are parsed.
                    _mbusObjects = _mbusProtocol._mbusObjects;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLModbusProtocol: Unable to read Modbus template data. Messsage: " + ex.Message, 0);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Objects are parsed first, then the multistate, binary and MAP tables. The element names
        /// match those written by the BACnet GenerateXMLTemplateInternal.
        /// </summary>
        private bool ParseXMLBACnetProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode != null)
                {
                    _bacnetProtocol.ParseBACObjects(xmlNode.SelectNodes("BACnetObject"));
                    _bacnetProtocol.ParseMultiStateTables(xmlNode.SelectSingleNode("MultiStateTextTables"));
                    _bacnetProtocol.ParseBinaryStateTables(xmlNode.SelectSingleNode("BinaryStateTextTables"));
                    _bacnetProtocol.ParseMAPStateTables(xmlNode.SelectSingleNode("MAPConfiguration"));
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLBACnetProtocol: Unable to read BACnet template data. Messsage: " + ex.Message, 0);
                return false;
            }

            return true;
        }

        private bool ParseXMLKNXProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode != null)
                {
                    // KNX templates carry only KNXObject elements, with no extra tables.
                    _knxProtocol.ParseKNXObjects(xmlNode.SelectNodes("KNXObject"));
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLKNXProtocol: Unable to read KNX template data. Messsage: " + ex.Message, 0);
                return false;
            }

            return true;
        }

        private bool ParseXMLMBSProtocol(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode != null)
                {
                    // The whole InternalProtocol node is handed over, and the Modbus server model
                    // selects what it needs from it.
                    _modbusProtocol.ParseMBSObjectsXML(xmlNode);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseXMLMBSProtocol: Unable to read MBS template data. Messsage: " + ex.Message, 0);
                return false;
            }

            return true;
        }

        #endregion Parse Template Methods

        #region Conversions

        /// <summary>
        /// Builds the single conversion column that PopulateRowConversions fills with "-&gt;",
        /// "&lt;-" or "-&gt; / &lt;-" for each row.
        /// </summary>
        private List<DataGridViewColumn> GetConversionCols()
        {
            List<DataGridViewColumn> _cols = new List<DataGridViewColumn>();

            //CONVERSION column
            DataGridViewCell cellC = new DataGridViewTextBoxCell();

            // Uses the project's text-button column type, but the cell template assigned below is
            // a plain text box cell.
            DataGridViewTextButtonColumn conversionCol = new DataGridViewTextButtonColumn();

            conversionCol.Name = Properties.Resources.column_conversions;
            conversionCol.ReadOnly = false;
            // The width is fixed at 80 and sorting is automatic.
            conversionCol.Width = 80;
            conversionCol.SortMode = DataGridViewColumnSortMode.Automatic;
            conversionCol.Visible = true;
            conversionCol.CellTemplate = cellC;
            conversionCol.ToolTipText = Properties.Resources.column_conversionTooltip;

            _cols.Add(conversionCol);

            return _cols;
        }
        #endregion Conversions

        #region Generate Template XML

        //Generate BACnet template
        private bool GenerateXMLTemplate(MbusDevice dev, List<MbusObject> mbusObjects, List<BACNetSrvObject> bacObjects, List<BinaryStatesConfigObject> binaryStates, List<MultiStatesConfigObject> multistateStates, List<BACnetMAPState> mapTable)
        {
            // BACnet template writer. The save dialog supplies the path; a null or empty result
            // leaves fullPath as an empty string. The document is built as Template with
            // Conversions, InternalProtocol and ExternalProtocol children, then saved. Returns the
            // save result.
            string fullPath = "";

            string tmpFilePath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.BacMbusTemplate, null), "Save file", "M-BUS BACnet Template", true);
            if (!string.IsNullOrEmpty(tmpFilePath))
            {
                fullPath = tmpFilePath;
            }


            // An existing file at the chosen path is deleted first, so the save always writes a
            // new file.
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }

            //Create doc
            XmlDocument doc = new XmlDocument();

            //Version
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            // The declaration ends up naming UTF-8, the value assigned last.
            dec.Encoding = "UTF-8";
            doc.AppendChild(dec);

            //Template
            XmlElement xTemplate = GenerateXMLTemplateNode(doc, fullPath);

            //Conversions
            XmlElement xConversions = GenerateXMLConversionsNode(doc);

            // The children are appended in the order Conversions, InternalProtocol,
            // ExternalProtocol. Load finds them by name, so this order is not required for reading
            // the file back.
            xTemplate.AppendChild(xConversions);

            //Internal 
            XmlElement xInternal = GenerateXMLTemplateInternal(bacObjects, binaryStates, multistateStates, mapTable, doc);
            xTemplate.AppendChild(xInternal);

            //External 
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbusObjects, doc);
            xTemplate.AppendChild(xExternal);

            // The root element is appended after the declaration, so the declaration comes first
            // in the saved document.
            doc.AppendChild(xTemplate);

            //Save file
            if (JalvirixXML.SaveXMLToFile(doc, fullPath, true))
            {
                // Success and failure are both logged; only the boolean goes back to
                // GenerateTemplate.
                JalvirixLog.WriteMessage("M-BUS Template exported successfully", ActionKind.Export, ActionType.Template);
                return true;
            }
            else
            {
                JalvirixLog.WriteWarning("M-BUS Template export fail", ActionType.Template);
                return false;
            }
        }

        //Generate Knx template
        private bool GenerateXMLTemplate(MbusDevice dev, List<MbusObject> mbusObjects, List<KnxComObject> knxObjects)
        {
            // KNX template writer. It follows the BACnet writer's flow but with the KNX file
            // filter and dialog title, and with no state tables.
            string fullPath = "";

            string tmpFilePath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.KnxMbusTemplate, null), "Save file", "M-BUS KNX Template", true);
            if (!string.IsNullOrEmpty(tmpFilePath))
            {
                fullPath = tmpFilePath;
            }


            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }

            //Create doc
            XmlDocument doc = new XmlDocument();

            //Version
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            dec.Encoding = "UTF-8";
            doc.AppendChild(dec);

            //Template
            XmlElement xTemplate = GenerateXMLTemplateNode(doc, fullPath);

            //Conversions
            XmlElement xConversions = GenerateXMLConversionsNode(doc);

            //Internal 
            XmlElement xInternal = GenerateXMLTemplateInternal(knxObjects, doc);

            //External 
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbusObjects, doc);

            // The nodes are built first and appended afterwards, giving the same child order as
            // the BACnet writer.
            xTemplate.AppendChild(xConversions);
            xTemplate.AppendChild(xInternal);
            xTemplate.AppendChild(xExternal);

            doc.AppendChild(xTemplate);

            //Save file
            if (JalvirixXML.SaveXMLToFile(doc, fullPath, true))
            {
                JalvirixLog.WriteMessage("M-BUS Template exported successfully", ActionKind.Export, ActionType.Template);
                return true;
            }
            else
            {
                JalvirixLog.WriteWarning("M-BUS Template export fail", ActionType.Template);
                return false;
            }
        }

        //Generate Modbus Sever template
        private bool GenerateXMLTemplate(MbusDevice dev, List<MbusObject> mbusObjects, List<MbsObject> mbsObjects)
        {
            // Modbus server template writer. It follows the same flow with its own file filter,
            // dialog title and log text.
            string fullPath = "";

            string tmpFilePath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.MbsMbusTemplate, null), "Save file", "M-BUS MBS Template", true);
            if (!string.IsNullOrEmpty(tmpFilePath))
            {
                fullPath = tmpFilePath;
            }


            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }

            //Create doc
            XmlDocument doc = new XmlDocument();

            //Version
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            dec.Encoding = "UTF-8";
            doc.AppendChild(dec);

            //Template
            XmlElement xTemplate = GenerateXMLTemplateNode(doc, fullPath);

            //Conversions
            XmlElement xConversions = GenerateXMLConversionsNode(doc);

            //Internal 
            XmlElement xInternal = GenerateXMLTemplateInternal(mbsObjects, doc);

            //External 
            XmlElement xExternal = GenerateXMLTemplateExternal(dev, mbusObjects, doc);

            // Same child order as the other writers: Conversions, InternalProtocol,
            // ExternalProtocol.
            xTemplate.AppendChild(xConversions);
            xTemplate.AppendChild(xInternal);
            xTemplate.AppendChild(xExternal);

            doc.AppendChild(xTemplate);

            //Save file
            if (JalvirixXML.SaveXMLToFile(doc, fullPath, true))
            {
                JalvirixLog.WriteMessage("M-BM Template exported successfully", ActionKind.Export, ActionType.Template);
                return true;
            }
            else
            {
                JalvirixLog.WriteWarning("M-BM Template export fail", ActionType.Template);
                return false;
            }
        }

        /// <summary>
        /// The renumbered objects are put into the external model, so MBUSObjects returns them
        /// afterwards. The Device and Signals element names match what ParseXMLMbusProtocol selects
        /// when loading.
        /// </summary>
        private XmlElement GenerateXMLTemplateExternal(MbusDevice dev, List<MbusObject> mbusObjects, XmlDocument xDoc)
        {
            XmlElement elmentEx;

            _mbusProtocol._mbusObjects = mbusObjects;

            XmlElement about = xDoc.CreateElement("ExternalProtocol");
            about.SetAttribute("ProtocolType", "M-BUS");
            about.AppendChild(dev.ToXML(xDoc));

            elmentEx = xDoc.CreateElement("Signals");

            // Each object serialises itself, in list order, so signal order in the file follows
            // the renumbered ConfigIDs.
            for (int i = 0; i < _mbusProtocol._mbusObjects.Count; i++)
            {
                elmentEx.AppendChild(_mbusProtocol._mbusObjects[i].ToXML(xDoc));
            }

            about.AppendChild(elmentEx);

            return about;
        }

        /// <summary>
        /// The objects are assigned to the BACnet model because CreateObjectNode takes only an
        /// index and reads from the model's list. The tables come straight from the compacted
        /// lists, whose positions match the objects' LutIndex and MapIndex values.
        /// </summary>
        private XmlElement GenerateXMLTemplateInternal(List<BACNetSrvObject> bacObjects, List<BinaryStatesConfigObject> _binaryStates, List<MultiStatesConfigObject> _multiStates, List<BACnetMAPState> _mapTable, XmlDocument xDoc)
        {
            XmlElement elmentIn;

            _bacnetProtocol._bacObjects = bacObjects;

            XmlElement bacnet = xDoc.CreateElement("InternalProtocol");
            bacnet.SetAttribute("ProtocolType", "BACnet Server");

            //Multi states
            elmentIn = xDoc.CreateElement("MultiStateTextTables");
            // Multistate tables are written before binary tables and the MAP configuration;
            // ParseXMLBACnetProtocol selects each node by name.
            for (int i = 0; i < _multiStates.Count; i++)
            {
                elmentIn.AppendChild(_bacnetProtocol.CreateMultiStateLUTNode(_multiStates[i], xDoc));
            }
            bacnet.AppendChild(elmentIn);
            
            //Binary states
            elmentIn = xDoc.CreateElement("BinaryStateTextTables");
            for (int i = 0; i < _binaryStates.Count; i++)
            {
                elmentIn.AppendChild(_bacnetProtocol.CreateBinaryLUTNode(_binaryStates[i], xDoc));
            }
            bacnet.AppendChild(elmentIn);

            //MAP table
            elmentIn = xDoc.CreateElement("MAPConfiguration");
            for (int i = 0; i < _mapTable.Count; i++)
            {
                elmentIn.AppendChild(_bacnetProtocol.CreateMAPLUTNode(_mapTable[i], xDoc));
            }
            bacnet.AppendChild(elmentIn);

            //Objects
            for (int i = 0; i < _bacnetProtocol._bacObjects.Count; i++)
            {
                bacnet.AppendChild(_bacnetProtocol.CreateObjectNode(i, xDoc));
            }

            return bacnet;
        }

        private XmlElement GenerateXMLTemplateInternal(List<KnxComObject> knxObjects, XmlDocument xDoc)
        {
            // CreateObjectNode reads by index from the model's list, so the model must hold the
            // renumbered KNX objects before the loop.
            _knxProtocol._knxObjects = knxObjects;

            XmlElement bacnet = xDoc.CreateElement("InternalProtocol");
            bacnet.SetAttribute("ProtocolType", "KNX");
            
            //Knx objects
            for (int i = 0; i < _knxProtocol._knxObjects.Count; i++)
            {
                bacnet.AppendChild(_knxProtocol.CreateObjectNode(i, xDoc));
            }

            return bacnet;
        }

        private XmlElement GenerateXMLTemplateInternal(List<MbsObject> mbsObjects, XmlDocument xDoc)
        {
            // The Modbus server model is given the renumbered objects so that CreateObjectNode(i)
            // writes them by their new index.
            _modbusProtocol.MbsObjects = mbsObjects;

            XmlElement bacnet = xDoc.CreateElement("InternalProtocol");
            bacnet.SetAttribute("ProtocolType", "ModBus Server");
            
            //Mbs objects
            for (int i = 0; i < _modbusProtocol.MbsObjects.Count; i++)
            {
                bacnet.AppendChild(_modbusProtocol.CreateObjectNode(i, xDoc));
            }

            return bacnet;
        }

        private XmlElement GenerateXMLConversionsNode(XmlDocument xDoc)
        {
            // Writes the compacted _filters and _operations lists, whose positions are the
            // ConversionIndex values stored in the exported objects.
            return JalvirixXML.GetConversionsNode(xDoc, _filters, _operations);
        }

        private XmlElement GenerateXMLTemplateNode(XmlDocument xDoc, string filepath)
        {
            // The running assembly's file version becomes MAPSVersion, which ParseTemplateHeader
            // later reads back as a Version.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            XmlElement templateNode = xDoc.CreateElement("Template");
            

            // Author, Version and MAPSVersion are the attributes ParseTemplateHeader requires or
            // reads.
            templateNode.SetAttribute("Author", "-1");
            templateNode.SetAttribute("Version", "1.0.0.0");
            templateNode.SetAttribute("Version", "1.0.0.0");
            templateNode.SetAttribute("MAPSVersion", fvi.FileVersion);

            // Filepath and CreationDate are written for information only; ParseTemplateHeader does
            // not read them.
            templateNode.SetAttribute("Filepath", filepath);
            // ToShortDateString uses the current culture, so the date format depends on the
            // machine that exports the template.
            templateNode.SetAttribute("CreationDate", DateTime.Now.ToShortDateString());
          
            return templateNode;
        }

        #endregion Generate Template XML
    }
}
