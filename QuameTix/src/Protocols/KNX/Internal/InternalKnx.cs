/*
 * Holds a KNX device configuration for the tool: a list of KnxComObject records plus device data
 * (individual address, three keys, manufacturer and version bytes). The list can be filled from
 * tab-separated Modbus signal exports, from project XML, or by code calling CreateKNXObject. It is
 * edited through a 12-column DataGridView whose column order is fixed by the _COL_ constants and
 * shared by PopulateRow, SaveThisRow, CheckThisRow and CheckAllowedValue. For download, the caller
 * fills _enabledKnxObjects and then CreateInternalXBLNode serialises it into an XBL tree; group
 * addresses must be built before associations, because associations store 1-based indices into the
 * sorted address table. Monitoring lines prefixed "0KX:" also address objects by 1-based position
 * in _enabledKnxObjects.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.KNX.External;
using QuameTix.Protocols.MB;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;
using System.IO;


namespace QuameTix.Protocols.KNX.Internal
{
    /// <summary>
    /// KNX flavour of InternalProtocol; the overrides supply the tab name "KNX", the prefix "KX",
    /// grid columns, row saving and XBL creation.
    /// </summary>
    public class InternalKnx : InternalProtocol
    {
        #region CONSTANTS
        /// <summary>
        /// Must equal the number of columns returned by GetInternalCols and the number of cells
        /// PopulateRow adds; CheckThisExcelRow rejects any row with a different cell count.
        /// </summary>
        public int columnsCount = 12;
        /// <summary>
        /// Column positions in the grid; GetInternalCols lists its columns in exactly this order,
        /// so changing a value here without reordering that list misaligns every read and write.
        /// </summary>
        public const int _COL_CONFIGID   = 0;
        public const int _COL_ENABLED    = 1;
        public const int _COL_DESCRIPTION= 2;
        public const int _COL_DPT        = 3;
        public const int _COL_SENDING    = 4;
        public const int _COL_LISTENING  = 5;
        public const int _COL_U          = 6;
        public const int _COL_T          = 7;
        public const int _COL_RI         = 8;
        public const int _COL_W          = 9;
        public const int _COL_R          = 10;
        public const int _COL_PRIORITY   = 11;

        /// <summary>
        /// Per-cell input limit applied to description cells in PopulateRow.
        /// </summary>
        public const int MAX_STRING_LENGTH = 500;
        #endregion

        #region STRINGS
        readonly string _myTabName = "KNX";
        readonly string _myPrefix = "KX";
        #endregion

        #region EVENTS
        /// <summary>
        /// Raised from the sending-address cell's options button with a KnxAutoEnumStruct (start 0,
        /// increment 1) as the sender.
        /// </summary>
        public event EventHandler AutoEnumKNXGroupAddress;
        /// <summary>
        /// Raised by AutoEnumGroupAddresses once per renumbered row, with a CellModificationModel
        /// as the sender.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised by ParseProtocolXML with the DefaultGA XmlNode as the sender.
        /// </summary>
        public event EventHandler ParseDefaultGANode;
        #endregion

        #region KNX OBJECTS
        private frmInternalKNX _myForm = null;
        /// <summary>
        /// Master list of objects in grid order; ConfigID is kept equal to list position by
        /// CreateKNXObject callers, MoveRowByOne and IncrementIdxConfig.
        /// </summary>
        public List<KnxComObject> _knxObjects;
        /// <summary>
        /// Not assigned in this class; it must be filled before CreateInternalXBLNode,
        /// MountAssociationsObject, MountGroupAddressesObject or any monitoring line method runs,
        /// and positions in it become the 1-based object indices sent to the device.
        /// </summary>
        public List<KnxComObject> _enabledKnxObjects;  //Solution for the project sent to adaptor

        public List<KnxComObject> _knxObjectsForRestore;  //Solution for restore objects

        /// <summary>
        /// Incremented by the parse methods after each object they add, not by CreateKNXObject
        /// itself.
        /// </summary>
        public int objectsCount = 0; //Knx objects quantity
        #endregion

        #region ADDRESS AND ASSOCIATIONS
        /// <summary>
        /// Rebuilt by MountGroupAddressesObject as a de-duplicated list sorted by Address;
        /// CreateAssociation looks up indices in it.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        /// <summary>
        /// Rebuilt from scratch by MountAssociationsObject on every call.
        /// </summary>
        public List<Association> _associations;
        #endregion

        #region PARTICULAR OBJECTS
        DataGridViewColumn ch_configId;
        DataGridViewColumn ch_active;
        DataGridViewTextBoxColumn ch_Description;
        DataGridViewColumn ch_DPT;
        DataGridViewColumn ch_group;
        DataGridViewColumn ch_addressGroup;
        DataGridViewColumn ch_r;
        DataGridViewColumn ch_w;
        DataGridViewColumn ch_t;
        DataGridViewDisableButtonColumn ch_u;
        DataGridViewColumn ch_ri;
        DataGridViewColumn ch_priority;
        #endregion

        /// <summary>
        /// -1 in this class; nothing here reads or sets these limits.
        /// </summary>
        public int maxObjects = -1;
        public int maxGAddress = -1;
        public int maxAssociations = -1;

        #region DEVICE INFO
        /// <summary>
        /// Written to XBL as a 2-byte value, so only the low 16 bits of this int are kept by the
        /// UInt16 cast.
        /// </summary>
        public int physicalAddress = 0;
        /// <summary>
        /// Only the first 4 UTF-8 bytes of each key go into the XBL key node; a key shorter than 4
        /// bytes, or null, makes CreateInternalXBLNode fail.
        /// </summary>
        public string key1, key2, key3;
        /// <summary>
        /// When false, CheckProjectObjects rejects sending addresses above 32767.
        /// </summary>
        public bool useExtendedAddresses;
        public short manufacturerID = 119;
        /// <summary>
        /// Sizes match the lengths declared for the order-info (10) and version (5) nodes in
        /// CreateInterfaceObjectsNode.
        /// </summary>
        public byte[] orderInfo = new byte[10];
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];
        #endregion

        /// <summary>
        /// With initializeForm false no form is created. The DPT selection is stored in shared
        /// static state on JalvirixKnx, so it affects every instance.
        /// </summary>
        public InternalKnx(bool initializeForm = true, DPTSpecificSelection dptSelection = DPTSpecificSelection.COMMON)
        {
            // Without a form, GetMyForm can still create one later; _enabledKnxObjects and
            // _groupAddresses stay null until filled elsewhere.
            if (initializeForm)
            {   //use when load XML
                _myForm = new frmInternalKNX();
            }

            _knxObjects = new List<KnxComObject>();
            _associations = new List<Association>();
            // Static assignment: constructing any InternalKnx changes the DPT selection seen by
            // every other instance.
            JalvirixKnx.dptSpecificSelection = dptSelection;
            // Columns are built even without a form so GetInternalCols always returns non-null
            // entries.
            InitializeDataColumns();
        }


        #region COLUMN INDEX
        public int COL_CONFIGID
        {
            get { return _COL_CONFIGID; }
        }
        public int COL_ENABLED
        {
            get { return _COL_ENABLED; }
        }
        public int COL_DESCRIPTION
        {
            get { return _COL_DESCRIPTION; }
        }
        public int COL_DPT
        {
            get { return _COL_DPT; }
        }
        public int COL_SENDING
        {
            get { return _COL_SENDING; }
        }
        public int COL_LISTENING
        {
            get { return _COL_LISTENING; }
        }
        public int COL_U
        {
            get { return _COL_U; }
        }
        public int COL_T
        {
            get { return _COL_T; }
        }
        public int COL_RI
        {
            get { return _COL_RI; }
        }
        public int COL_W
        {
            get { return _COL_W; }
        }
        public int COL_R
        {
            get { return _COL_R; }
        }
        public int COL_PRIORITY
        {
            get { return _COL_PRIORITY; }
        }
        #endregion

        #region OVERRIDE METHODS

        /// <summary>
        /// Creates a fresh form on every call and replaces any form made by the constructor.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalKNX();
            return _myForm;
        }

        /// <summary>
        /// Order here is the column order of the grid and must match the _COL_ constants, e.g.
        /// ch_group is position 4 (sending) and ch_addressGroup is 5 (listening).
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            return new List<DataGridViewColumn> { ch_configId, ch_active, ch_Description, ch_DPT, ch_group, ch_addressGroup, ch_u, ch_t, ch_ri, ch_w, ch_r, ch_priority };
        }
        #endregion


        #region INTERNAL COLUMN CREATION AND POPULATION
        /// <summary>
        /// Builds the twelve column objects once; the same cell instances are reused as templates
        /// by several columns, so a change to one template cell's properties shows in every column
        /// sharing it.
        /// </summary>
        public void InitializeDataColumns()
        {
            //Data grid view
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            DataGridViewCell cellButton = new DataGridViewButtonCell();

            DataGridViewCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewCell flagsCell = new DataGridViewCheckBoxCell();

            //COLUMN FOR CONFIG ID
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = QuameTix.Properties.Resources.knx_index;
            ch_configId.ReadOnly = true;
            // Values are typed as uint so automatic sorting on this column compares numbers.
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = cell;
            ch_configId.ToolTipText = QuameTix.Properties.Resources.knx_indexTooltip;

            //COLUMN FOR ACTIVATE OBJECT
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = QuameTix.Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = flagsCell;
            ch_active.ToolTipText = QuameTix.Properties.Resources.bacnet_activeTooltip;

            //COLUMN FOR DESCRIPTION
            ch_Description = new DataGridViewTextBoxColumn();
            ch_Description.Name = QuameTix.Properties.Resources.knx_description;
            ch_Description.Width = 100;
            // Column-level limit; PopulateRow sets MAX_STRING_LENGTH on each description cell it
            // creates.
            ch_Description.MaxInputLength = 5;
            ch_Description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_Description.CellTemplate = cell;
            ch_Description.ToolTipText = QuameTix.Properties.Resources.knx_descriptionTooltip;

            //COLUMN FOR DPT
            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = QuameTix.Properties.Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            // Combo template only; the DPT items are added per row in PopulateRow.
            ch_DPT.CellTemplate = cellCombo;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = QuameTix.Properties.Resources.knx_dptTooltip;

            //COLUMN FOR SENDING ADDRESS
            ch_group = new DataGridViewColumn();
            ch_group.Name = QuameTix.Properties.Resources.knx_sending;
            ch_group.Width = 100;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = cell;
            ch_group.ToolTipText = QuameTix.Properties.Resources.knx_sendingTooltip;

            //COLUMN FOR LISTENING ADDRESSES
            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = QuameTix.Properties.Resources.knx_listening;
            ch_addressGroup.Width = 130;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = cell;
            ch_addressGroup.ToolTipText = QuameTix.Properties.Resources.knx_listeningTooltip;

            //COLUMN FOR FLAG U
            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = QuameTix.Properties.Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            // Flag columns are read-only buttons; their text is toggled in code (see
            // GetNextFlagValue) rather than typed.
            ch_u.CellTemplate = cellButton;
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = QuameTix.Properties.Resources.knx_UTooltip;

            //COLUMN FOR FLAG T
            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = QuameTix.Properties.Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = cellButton;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = QuameTix.Properties.Resources.knx_TTooltip;

            //COLUMN FOR FLAG Ri
            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = QuameTix.Properties.Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = cellButton;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = QuameTix.Properties.Resources.knx_RiTooltip;

            //COLUMN FOR FLAG W
            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = QuameTix.Properties.Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = cellButton;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = QuameTix.Properties.Resources.knx_WTooltip;

            //COLUMN FOR FLAG R
            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = QuameTix.Properties.Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = cellButton;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = QuameTix.Properties.Resources.knx_RTooltip;

            //COLUMN FOR PRIORITY
            ch_priority = new DataGridViewColumn();
            ch_priority.Name = QuameTix.Properties.Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = cellCombo;
            ch_priority.ReadOnly = false;
            // Hidden, yet still present and still validated and saved like every other column.
            ch_priority.Visible = false;
            ch_priority.ToolTipText = QuameTix.Properties.Resources.knx_priorityTooltip;
        }
        #endregion

        #region XML PARSE
        /// <summary>
        /// Only the "Modbus" external name is handled; any other name leaves the object list
        /// unchanged.
        /// </summary>
        internal void ParseKNXObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "Modbus") //Modbus RTU
            {
                ParseObjectsFromModbusRTUProject(signalsFile);
            }
        }

        /// <summary>
        /// Reads a tab-separated export where data rows start at line index 4 and appends one
        /// object per row via CreateKNXObject.
        /// </summary>
        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            string[] dataSplit;
            string[] lines = File.ReadAllLines(signalsFile, Encoding.Default);
            // Reads the count after "=" on the third line; parsing throws if that line lacks "="
            // or a number.
            int numberObj = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 4; i < lines.Length; i++)
            {
                dataSplit = lines[i].Split('\t');

                string description = dataSplit[6];
                // Only the part before the first "-" is taken as the EIS number, e.g. "5-xyz"
                // gives 5, which is then mapped to a default DPT string.
                int eisType = Convert.ToInt32(dataSplit[7].Split('-')[0]);
                string groupAddress = dataSplit[8];
                string devices = dataSplit[9];
                // COL_R is 10 and COL_PRIORITY is 11, so these read fields 10 and 11 of the row,
                // as the numeric indices below read 12 to 14.
                bool r = dataSplit[COL_R].Contains("R");
                bool p = dataSplit[COL_PRIORITY].Contains("W");
                bool t = dataSplit[12].Contains("T");
                bool u = dataSplit[13].Contains("U");
                bool ri = dataSplit[14].Contains("1");
                string dpt = JalvirixKnx.GetDPTDefaultFromEIS((V4EisValue)eisType);

                // A field 2 starting with "0" makes a fixed, virtual object with DPT "1.005:
                // alarm"; otherwise a regular object with the DPT derived from the EIS type. In
                // both calls the positional arguments give Ri false, W from p, R from r, Enabled
                // from ri, priority 3 and update GA 0.
                if (dataSplit[2].StartsWith("0"))
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, "1.005: alarm", description, u, t, false, p, r, ri, 3, 0, groupAddress, devices, true, true, false);
                else
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, dpt, description, u, t, false, p, r, ri, 3, 0, groupAddress, devices, false, false);

                objectsCount++;
            }
        }

        /// <summary>
        /// Same layout as the RTU export shifted one field to the right, with data starting at line
        /// index 5; field 1 is a 1-based index into tcpNodes and field 2 a slave index.
        /// </summary>
        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<MbmTcpNode> tcpNodes = null)
        {
            string[] dataSplit;
            string[] lines = File.ReadAllLines(signalsFile, Encoding.Default);
            if (tcpNodes == null)
            {
                // With no node list every row fails the node-range check below, so nothing is
                // added.
                tcpNodes = new List<MbmTcpNode>();
            }
            int numberObj = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 5; i < lines.Length; i++)
            {
                dataSplit = lines[i].Split('\t');
                bool isError = false;

                string description = dataSplit[7];
                int eisType = Convert.ToInt32(dataSplit[8].Split('-')[0]);
                string groupAddress = dataSplit[9];
                // _COL_R is 10 and _COL_PRIORITY is 11, so devices comes from field 10 and the R
                // flag from field 11.
                string devices = dataSplit[_COL_R];
                bool r = dataSplit[_COL_PRIORITY].Contains("R");
                bool p = dataSplit[12].Contains("W");
                bool t = dataSplit[13].Contains("T");
                bool u = dataSplit[14].Contains("U");
                bool ri = dataSplit[15].Contains("1");
                string dpt = JalvirixKnx.GetDPTDefaultFromEIS((V4EisValue)eisType);

                int nodeIndex = Convert.ToInt32(dataSplit[1]);
                // nodeIndex is 1-based, e.g. with two nodes the values 1 and 2 pass and 3 marks
                // the row as an error.
                if (nodeIndex - 1 >= tcpNodes.Count)
                    isError = true;

                int slaveIndex = -1;
                // A non-numeric slave field also marks the row as an error.
                bool sanity = int.TryParse(dataSplit[2], out slaveIndex) && (nodeIndex - 1) < tcpNodes.Count;
                bool indexFound = false;
                if (sanity)
                {
                    indexFound = tcpNodes[nodeIndex - 1].ContainedDevices.FindIndex(x => x.SlaveIndex == slaveIndex) != -1;
                }
                else
                {
                    isError = true;
                }

                // Rows whose field 3 starts with "0" are skipped, as are error rows; accepted rows
                // never become fixed or virtual.
                if (!dataSplit[3].StartsWith("0") && !isError)
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, dpt, description, u, t, false, p, r, ri, 3, 0, groupAddress, devices, false, false);
                    objectsCount++;
                }
            }
        }
        #endregion

        #region SAVE EXCEL AND MODIFY VALUES
        /// <summary>
        /// Returns OK with errorColumn -1 only when the row has exactly columnsCount cells and
        /// every cell passes CheckAllowedValue; otherwise errorColumn is the failing column. Every
        /// cell must hold a non-null value, since each is converted with ToString.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {   //checks for one row

            errorMessage = "";
            errorColumn = 0;
            RowValidation validaton;

            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = 0;
                return RowValidation.ERROR;
            }

            //Check if the value belongs to the options
            for (int i = 0; i < columnsCount; i++)
            {
                errorColumn = i;
                string value = tempRow.Cells[i].Value.ToString();

                bool isValid = CheckAllowedValue(i, value, out errorMessage, out validaton);
                if (!isValid)
                {
                    return validaton;
                }
            }

            errorColumn = -1;
            return RowValidation.OK;
        }

        /// <summary>
        /// For 3 digits splits a 16-bit address into 5/3/8 bit groups; e.g. 2305 gives main
        /// 2305/2048 = 1, middle (2305-2048)/256 = 1, sub 257-256 = 1, so "1/1/1". The 1-digit form
        /// returns the plain number and the 2-digit form returns "".
        /// </summary>
        private object CovertKNXAddressToString(short address, int digits)
        {
            try
            {
                if (digits == 1)
                {   //1 digit, version 4.x
                    return address.ToString();
                }
                else if (digits == 2)
                {   //2 digits, not used
                    return "";
                }
                else
                {   //3 digits, version 5.x
                    int mainGroup = address / 2048;
                    int middleGroup = (address - (mainGroup * 2048)) / 256;
                    int subGroup = address - (mainGroup * 2048) - (middleGroup * 256);
                    return mainGroup.ToString() + "/" + middleGroup.ToString() + "/" + subGroup.ToString();
                }
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "";
            }
        }
        #endregion

        /// <summary>
        /// These three lookups return the first entry whose id equals sendingName, or "" when none
        /// matches or the list is empty.
        /// </summary>
        private object ExtractGANameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KnxProjGroupAddress g in gAddresses)
            {
                if (sendingName == g.id) return g.gaName;
            }
            return "";
        }
        private object ExtractGSNameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KnxProjGroupAddress g in gAddresses)
            {
                if (sendingName == g.id) return g.gsName;
            }
            return "";
        }
        private object ExtractGPNameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KnxProjGroupAddress g in gAddresses)
            {
                if (sendingName == g.id) return g.gpName;
            }
            return "";
        }

        /// <summary>
        /// Appends one object at the end of _knxObjects; callers pass _knxObjects.Count as both
        /// indices so the new ID equals its list position. The conversion arguments default to none
        /// (-1).
        /// </summary>
        public void CreateKNXObject(int idxConfig, int idxExternal, string dptString, string description, bool U, bool T, bool Ri, bool W, bool R, bool enabled, int priority, int updateGA, string sendingAddress, string listeningAddress, bool isFixed, bool isVirtual, bool isGeneral = false, string allowedValues = "", int conversionID = -1, bool conversionInverted = false) 
        {
            KnxComObject comObject = new KnxComObject();
            comObject.Description = description;
            comObject.AllowedValues = allowedValues;
            comObject.ConfigID = (short)idxConfig;
            comObject.ExternalID = (short)idxExternal;
            comObject.Dpt = JalvirixKnx.ConvertStringToDPTValue(dptString);
            comObject.U = U;
            comObject.T = T;
            comObject.Ri = Ri;
            comObject.W = W;
            comObject.R = R;
            comObject.Enabled = enabled;
            comObject.Priority = priority;
            comObject.UpdateGA = (short)updateGA;
            comObject.ListeningGAList = new List<GroupAddress>();
            GroupAddress newGa = new GroupAddress();
            UInt16 sendingNumber = 1;
            // An unparsable sending address is replaced by the next address chosen from the
            // existing objects and formatted with 3 levels.
            if (JalvirixKnx.ConvertStringToKNXAddress(sendingAddress, out sendingNumber))
            {
                newGa.Address = sendingNumber;
                newGa.AddressString = sendingAddress;
            }
            else
            {
                newGa.Address = JalvirixKnx.GetNextGA(_knxObjects);
                newGa.AddressString = JalvirixKnx.ConvertKNXAddressToString(newGa.Address, 3, useExtendedAddresses);
            }
            comObject.SendingGA = newGa;

            //Extract listeningGaList
            comObject.ListeningGAList = new List<GroupAddress>();
            // An empty string keeps the empty list; otherwise the comma-separated addresses are
            // parsed.
            if (listeningAddress != "")
            {
                comObject.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAddress, ',');
            }
            comObject.FilterIDs = new List<ConversionId>();
            comObject.OperationIDs = new List<ConversionId>();
            // 255 is the ConversionID written here for every new object; a conversionID of -1 adds
            // no operation entry.
            comObject.ConversionID = 255;
            if (conversionID != -1)
            {
                ConversionId newId = new ConversionId();
                newId.ConversionIndex = (short)conversionID;
                newId.IsInverted = conversionInverted;
                comObject.OperationIDs.Add(newId);
            }
            comObject.IsFixed = isFixed;
            comObject.IsVirtual = isVirtual;
            comObject.IsGeneral = isGeneral;

            _knxObjects.Add(comObject);
        }

        #region PROJECT XML PARSE AND CREATE
        /// <summary>
        /// Requires IndAddress and Keys (with Key1 to Key3) nodes; a missing one throws.
        /// UseExtendedAddresses is optional and defaults to false.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);
            key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;

            if (node.SelectSingleNode("UseExtendedAddresses") != null)
                useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            else
                useExtendedAddresses = false;

            XmlNodeList objects = node.SelectNodes("KNXObject");

            // Objects are appended to whatever _knxObjects already holds; the list is not cleared
            // first.
            ParseKNXObjects(objects);

            XmlNode defaultGANode = node.SelectSingleNode("DefaultGA");
            if (defaultGANode != null)
            {
                // The DefaultGA node is passed to subscribers, if any are attached.
                ParseDefaultGANode?.Invoke(defaultGANode, new EventArgs());
            }
        }

        /// <summary>
        /// Writes the device data and each object's own ToXML output under node; no DefaultGA
        /// element is written here.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            //INDIVIDUAL ADDRESS
            XmlElement indAddress = xDoc.CreateElement("IndAddress");
            indAddress.InnerText = physicalAddress.ToString();
            node.AppendChild(indAddress);

            //KEYS
            indAddress = xDoc.CreateElement("Keys");
            indAddress.SetAttribute("Key1", key1);
            indAddress.SetAttribute("Key2", key2);
            indAddress.SetAttribute("Key3", key3);
            node.AppendChild(indAddress);

            //Extended Addresses allowance
            XmlElement eXAddress = xDoc.CreateElement("UseExtendedAddresses");
            eXAddress.InnerText = useExtendedAddresses.ToString();
            node.AppendChild(eXAddress);
            //KNX objects
            foreach (KnxComObject obj in _knxObjects)
                node.AppendChild(obj.ToXML(xDoc));

            return node;
        }

        /// <summary>
        /// Each KNXObject node becomes a new KnxComObject added at the end of the list, with
        /// objectsCount kept in step.
        /// </summary>
        internal void ParseKNXObjects(XmlNodeList _objects)
        {
            foreach (XmlNode node in _objects)
            {
                _knxObjects.Add(new KnxComObject(node));
                objectsCount++;
            }
        }

        /// <summary>
        /// Builds one KNXObject element from _knxObjects[i] by hand; i must be a valid index.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            //Create one KNX Object for config file
            XmlElement xElem = xDoc.CreateElement("KNXObject");
            //ID
            xElem.SetAttribute("ID", _knxObjects[i].ConfigID.ToString());
            //DESCRIPTION
            XmlElement description = xDoc.CreateElement("Description");
            description.InnerText = _knxObjects[i].Description;
            xElem.AppendChild(description);
            //ENABLED
            description = xDoc.CreateElement("Active");
            description.InnerText = _knxObjects[i].Enabled.ToString();
            xElem.AppendChild(description);
            //DPT
            description = xDoc.CreateElement("DPT");
            description.SetAttribute("Value", _knxObjects[i].Dpt.Value.ToString());
            xElem.AppendChild(description);
            //SENDING ADDRESS
            description = xDoc.CreateElement("SendingAddress");
            description.SetAttribute("Value", _knxObjects[i].SendingGA.Address.ToString());
            description.SetAttribute("String", _knxObjects[i].SendingGA.AddressString);
            xElem.AppendChild(description);
            //LISTENING ADDRESSES
            description = xDoc.CreateElement("ListeningAddresses");
            // Listening addresses become one Address child each, with numeric Value and display
            // String.
            XmlElement child = xDoc.CreateElement("Address");
            foreach (GroupAddress addr in _knxObjects[i].ListeningGAList)
            {
                child = xDoc.CreateElement("Address");
                child.SetAttribute("Value", addr.Address.ToString());
                child.SetAttribute("String", addr.AddressString);
                description.AppendChild(child);
            }
            xElem.AppendChild(description);
            //FLAGS
            description = xDoc.CreateElement("Flags");
            description.SetAttribute("U", _knxObjects[i].U.ToString());
            description.SetAttribute("T", _knxObjects[i].T.ToString());
            description.SetAttribute("Ri", _knxObjects[i].Ri.ToString());
            description.SetAttribute("W", _knxObjects[i].W.ToString());
            description.SetAttribute("R", _knxObjects[i].R.ToString());
            xElem.AppendChild(description);
            //PRIORITY
            description = xDoc.CreateElement("Priority");
            description.InnerText = _knxObjects[i].Priority.ToString();
            xElem.AppendChild(description);
            //UPDATE GA
            description = xDoc.CreateElement("UpdateGA");
            description.InnerText = _knxObjects[i].UpdateGA.ToString();
            xElem.AppendChild(description);
            //EXTERNAL ID
            description = xDoc.CreateElement("IdxExternal");
            description.InnerText = _knxObjects[i].ExternalID.ToString();
            xElem.AppendChild(description);
            //CONFIG ID
            description = xDoc.CreateElement("IdxConfig");
            description.InnerText = _knxObjects[i].ConfigID.ToString();
            xElem.AppendChild(description);
            //OPERATIONS
            description = xDoc.CreateElement("IdxOperations");
            // Operations are written as "index,inverted" pairs joined by ";", e.g. index 3 plain
            // and index 5 inverted give "3,0;5,1"; an empty list gives "".
            string text = "";
            for (int i2 = 0; i2 < _knxObjects[i].OperationIDs.Count; i2++)
            {
                text += _knxObjects[i].OperationIDs[i2].ConversionIndex.ToString();
                if (_knxObjects[i].OperationIDs[i2].IsInverted)
                    text += ",1";
                else
                    text += ",0";
                if (i2 != (_knxObjects[i].OperationIDs.Count - 1)) text += ";";
            }
            description.InnerText = text;
            xElem.AppendChild(description);
            //FILTER
            description = xDoc.CreateElement("IdxFilters");
            text = "";
            for (int i2 = 0; i2 < _knxObjects[i].FilterIDs.Count; i2++)
            {
                text += _knxObjects[i].FilterIDs[i2].ConversionIndex.ToString();
                if (_knxObjects[i].FilterIDs[i2].IsInverted)
                    text += ",1";
                else
                    text += ",0";
                if (i2 != (_knxObjects[i].FilterIDs.Count - 1)) text += ";";
            }
            description.InnerText = text;
            xElem.AppendChild(description);
            //VIRTUAL
            description = xDoc.CreateElement("Virtual");
            description.SetAttribute("Status", _knxObjects[i].IsVirtual.ToString());
            description.SetAttribute("Fixed", _knxObjects[i].IsFixed.ToString());
            description.SetAttribute("General", _knxObjects[i].IsGeneral.ToString());
            xElem.AppendChild(description);

            return xElem;
        }
        #endregion

        #region SAVE THIS ROW
        /// <summary>
        /// Builds a copy of the object at rowIndex, overwrites it from the row's cells, then
        /// replaces the list entry, so the object already in the list is not modified in place.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            KnxComObject temp = new KnxComObject(_knxObjects[rowIndex]);

            //ID
            temp.ConfigID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            //ENABLED
            temp.Enabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            //DESCRIPTION
            String description = "";
            if (tempDataRow.Cells[COL_DESCRIPTION].Value == null)
                temp.Description = description;
            else
                temp.Description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            //DPT
            temp.Dpt = JalvirixKnx.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());
            //SENDING ADDRESS
            description = "";
            if (tempDataRow.Cells[COL_SENDING].Value != null)
                description = tempDataRow.Cells[COL_SENDING].Value.ToString();
            UInt16 convertedValue = 0;
            // The success flag is ignored; Address takes whatever value the conversion leaves
            // while the raw text is kept as AddressString.
            JalvirixKnx.ConvertStringToKNXAddress(description, out convertedValue);
            temp.SendingGA.Address = convertedValue;
            temp.SendingGA.AddressString = description;
            //LISTENING ADDRESSES
            description = "";
            if( tempDataRow.Cells[COL_LISTENING].Value != null)
                description = tempDataRow.Cells[COL_LISTENING].Value.ToString();
            temp.ListeningGAList = JalvirixKnx.ExtractGroupAddress(description, ',');
            //FLAGS
            temp.U = (string)tempDataRow.Cells[COL_U].Value == "U";
            temp.T = (string)tempDataRow.Cells[COL_T].Value == "T";
            temp.Ri = (string)tempDataRow.Cells[COL_RI].Value == "Ri";
            temp.W = (string)tempDataRow.Cells[COL_W].Value == "W";
            temp.R = (string)tempDataRow.Cells[COL_R].Value == "R";

            //PRIORITY
            temp.Priority = JalvirixKnx.GetPriorityFromString(tempDataRow.Cells[COL_PRIORITY].Value.ToString());

            _knxObjects[rowIndex] = temp;
        }
        #endregion

        #region CREATE INTERNAL XBL
        /// <summary>
        /// Builds the KNX structure node from its seven children in a fixed order; any exception is
        /// logged and turns into false with a null node and a resource error message.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            messageError = "";

            try
            {
                //Create each node
                XblNode physicalAddressNode = new XblNode(6, 2,
                    BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)physicalAddress)), false);
                byte[] arrayBytes = new byte[12];
                // BlockCopy throws when a key encodes to fewer than 4 bytes, which lands in the
                // catch below.
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(key1), 0, arrayBytes, 0, 4);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(key2), 0, arrayBytes, 4, 4);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(key3), 0, arrayBytes, 8, 4);
                XblNode keyNode = new XblNode(7, (UInt32)arrayBytes.Length, arrayBytes, false);

                XblNode interfaceObjectsNode = CreateInterfaceObjectsNode();
                // Must run before the associations node: it rebuilds _groupAddresses, whose
                // indices CreateAssociation looks up.
                XblNode groupAddressesNode = CreateGroupAddressesNode();
                // The com-object node is built from _enabledKnxObjects, the same list the address,
                // association and config nodes use, so object positions agree across them.
                XblNode comObjectsNode = JalvirixKnx.CreateComObjectsNode(_enabledKnxObjects);
                XblNode associationsNode = CreateKNXAssocsNode();
                XblNode configNode = CreateKNXConfigNode();


                //Create structure node
                internalNode = new XblNode(4, 0, null, true);
                //Add information to node
                internalNode.Items.Add(physicalAddressNode);
                internalNode.Items.Add(keyNode);
                internalNode.Items.Add(interfaceObjectsNode);
                internalNode.Items.Add(groupAddressesNode);
                internalNode.Items.Add(comObjectsNode);
                internalNode.Items.Add(associationsNode);
                internalNode.Items.Add(configNode);

                // Recomputes lengths and data of the parent after all children are added.
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                internalNode = null;
                messageError = QuameTix.Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Swaps an object with its neighbour and adjusts both IDs so ConfigID still equals list
        /// position; moving down needs index+1 &lt; Count and moving up needs index &gt; 0.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            if (move == SignalsMove.MOVE_DOWN)
            {   //Swap IDX
                _knxObjects[index].ConfigID++;
                _knxObjects[index].ExternalID++;
                _knxObjects[index + 1].ConfigID--;
                _knxObjects[index + 1].ExternalID--;

                TypeUtils.SwapListItems(_knxObjects, index, index + 1);
            }
            else //move up
            {   //Swap IDX
                _knxObjects[index].ConfigID--;
                _knxObjects[index].ExternalID--;
                _knxObjects[index - 1].ConfigID++;
                _knxObjects[index - 1].ExternalID++;

                TypeUtils.SwapListItems(_knxObjects, index, index - 1);
            }
        }

        /// <summary>
        /// One array element per enabled object, each holding DPT (2 bytes), update GA (2 bytes),
        /// external ID and a 1-byte conversion ID.
        /// </summary>
        private XblNode CreateKNXConfigNode()
        {
            //KNX OBJECTS
            XblNode knxConfigNode = new XblNode(12, 0, null, true);

            //Add array
            XblArray KNXObjectArray = new XblArray(1, 0, null, true, _enabledKnxObjects.Count);
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {   
                //Create ASN struct
                KNXObjectArray.items[i] = new List<XblElement>();

                //DPT
                byte[] dpt = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_enabledKnxObjects[i].Dpt.Value)), 0, dpt, 0, 2);
                XblNode dptNode = new XblNode(1, (UInt32)dpt.Length, dpt, false);
                KNXObjectArray.items[i].Add(dptNode);
                //UPDATEGA
                byte[] updateGA = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledKnxObjects[i].UpdateGA)), 0, updateGA, 0, 2);
                XblNode updateGANode = new XblNode(2, (UInt32)updateGA.Length, updateGA, false);
                KNXObjectArray.items[i].Add(updateGANode);
                //EXTERNAL ID
                byte[] externalID = JalvirixBinaryOps.GetExternalIdBytes(_enabledKnxObjects[i].ExternalID, _enabledKnxObjects[i].UseLinkTables);
                XblNode externalIDNode = new XblNode(3, (UInt32)externalID.Length, externalID, false);
                KNXObjectArray.items[i].Add(externalIDNode);

                //CONVERSION ID
                byte[] conversionID = new byte[1];
                // Only the low byte of ConversionID is stored, e.g. 255 gives 0xFF.
                conversionID[0] = BitConverter.GetBytes(_enabledKnxObjects[i].ConversionID)[0];
                XblNode conversionIDNode = new XblNode(4, 1, conversionID, false);
                KNXObjectArray.items[i].Add(conversionIDNode);

                XBLParser.UpdateArrayLenghtAndData(ref KNXObjectArray, i);
            }

            knxConfigNode.Items.Add(KNXObjectArray);

            //UPDATE NODE
            XBLParser.UpdateNodeLenghtAndData(ref knxConfigNode);

            return knxConfigNode;
        }

        /// <summary>
        /// True only when the list exists and at least one object is enabled; an empty or null list
        /// gives false.
        /// </summary>
        internal bool CheckMinimumObjectEnabled()
        {
            if (_knxObjects != null)
            {
                if (_knxObjects.Exists(x => x.Enabled == true)) return true;
                else
                {
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Always true in this class.
        /// </summary>
        internal bool CheckKNXParams()
        {
            return true;
        }

        /// <summary>
        /// Layout is a 2-byte count followed by 4 bytes per association; e.g. 3 associations give 2
        /// + 3*4 = 14 bytes.
        /// </summary>
        private XblNode CreateKNXAssocsNode()
        {
            MountAssociationsObject();
            //lenght = 2 bytes (count) + (2 bytes (addressIndex) + 2 bytes (goIndex)) * Ass.count
            byte[] assocs = new byte[2 + _associations.Count * 4]; 
            // Count first, then each pair at offset 2 + i*4 (address index) and 4 + i*4 (object
            // index).
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations.Count)), 0, assocs, 0, 2);
            for (int i = 0; i < _associations.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].addressIndex)), 0, assocs, 2 + i * 4, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].goIndex)), 0, assocs, 4 + i * 4, 2);
            }
            XblNode associationsNode = new XblNode(10, (UInt32)assocs.Length, assocs, false);
            return associationsNode;
        }
        /// <summary>
        /// Links each enabled object to its sending and listening addresses. Requires
        /// _groupAddresses to be already built from the same _enabledKnxObjects.
        /// </summary>
        public void MountAssociationsObject()
        {
            _associations = new List<Association>();
            //Mount the association int from the _knxObjects
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                //Attach the address index and the groupObject index to create an association
                //sending 
                CreateAssociation((short)i, _enabledKnxObjects[i].SendingGA.Address);
                //listening
                foreach (GroupAddress addr in _enabledKnxObjects[i].ListeningGAList)
                {
                    // Example: A sends 0x0801 and listens 0x0802, B sends 0x0802; the sorted table
                    // is [0x0801, 0x0802] and the result is (1,1), (2,1), (2,2).
                    CreateAssociation((short)i, addr.Address);
                }
            }
        }
        private void CreateAssociation(short configID, UInt16 address)
        {
            short id = 0; 
            // An address missing from the table gives -1 here, which becomes address index 0 after
            // the +1 below.
            id = (short)_groupAddresses.FindIndex(x => x.Address == address);
            Association asc = new Association();
            // Both indices are stored 1-based.
            asc.addressIndex = (short)(id + 1);
            asc.goIndex = (short)(configID + 1);
            //Create if not exists
            if (!_associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
            {
                _associations.Add(asc);
            }
        }

        /// <summary>
        /// Layout is a 2-byte count followed by 2 bytes per address in ascending address order;
        /// e.g. 4 addresses give 10 bytes.
        /// </summary>
        private XblNode CreateGroupAddressesNode()
        {
            MountGroupAddressesObject();
            //lenght = 2 bytes (count) + 2 bytes * GA.count
            byte[] groupAddresses = new byte[2 + _groupAddresses.Count * 2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_groupAddresses.Count)), 0, groupAddresses, 0, 2);
            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_groupAddresses[i].Address)), 0, groupAddresses, 2 + i * 2, 2);
            }
            XblNode groupAddressesNode = new XblNode(9, (UInt32)groupAddresses.Length, groupAddresses, false);
            return groupAddressesNode;
        }
        /// <summary>
        /// Collects sending and listening addresses of the enabled objects, keeps the first entry
        /// per numeric Address and sorts ascending; positions in the result are what associations
        /// refer to.
        /// </summary>
        public void MountGroupAddressesObject()
        {
            List<GroupAddress> groupAddresses = new List<GroupAddress>();
            foreach (KnxComObject knxObject in _enabledKnxObjects)
            {
                //sending GA
                if(!groupAddresses.Exists(x => x.Address == knxObject.SendingGA.Address))
                {
                    groupAddresses.Add(knxObject.SendingGA);
                }
                //listening GA
                foreach (var ga in knxObject.ListeningGAList)
                {
                    if(!groupAddresses.Exists(x => x.Address == ga.Address))
                        groupAddresses.Add(ga);
                }
            }
            _groupAddresses = groupAddresses.OrderBy(o => o.Address).ToList();
        }

        /// <summary>
        /// Groups manufacturer ID (2 bytes), order info (10), application version (5) and interface
        /// version (5) as children 1 to 4.
        /// </summary>
        private XblNode CreateInterfaceObjectsNode()
        {
            XblNode interfaceObjectsNode = new XblNode(8, 0, null, true);
            //Manufacturer ID
            XblNode manufacturerIdNode = new XblNode(1, 2,
                BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)manufacturerID)), false);
            //Order info
            XblNode orderInfoNode = new XblNode(2, 10, orderInfo, false);
            //Application Version 
            XblNode appVerNode = new XblNode(3, 5, applicationVersion, false);
            //Interface Version 
            XblNode intVerNode = new XblNode(4, 5, interfaceVersion, false);
            //Add to parent
            interfaceObjectsNode.Items.Add(manufacturerIdNode);
            interfaceObjectsNode.Items.Add(orderInfoNode);
            interfaceObjectsNode.Items.Add(appVerNode);
            interfaceObjectsNode.Items.Add(intVerNode);

            //UPDATE NODE
            XBLParser.UpdateNodeLenghtAndData(ref interfaceObjectsNode);

            return interfaceObjectsNode;
        }
        #endregion

        #region POPULATE ROW
        /// <summary>
        /// Add a new row to the grid
        /// </summary>
        /// <param name="row">DataGridViewRow</param>
        /// <param name="i">Counter</param>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            // Cells are added in column order; the count must reach columnsCount for
            // CheckThisExcelRow to accept the row.
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            DataGridViewTextBoxCell cellCombo = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
            DataGridViewCell flagsCell = new DataGridViewCheckBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();

            //Config ID
            row.HeaderCell.Value = _knxObjects[i].ConfigID.ToString();//top
            
            // The header shows the 0-based ConfigID while the first cell shows it 1-based;
            // SaveThisRow and AutoEnumGroupAddresses read this cell and subtract 1.
            cell.Value = (_knxObjects[i].ConfigID + 1).ToString(); //left
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Enable
            flagsCell = new DataGridViewCheckBoxCell();
            flagsCell.Value = _knxObjects[i].Enabled;
            flagsCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(flagsCell);

            //Description
            cellCombo = new DataGridViewTextBoxCell();
            cellCombo.Value = _knxObjects[i].Description;
            cellCombo.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellCombo);

            //DPT
            comboBoxCell = new DataGridViewComboBoxCell();
            comboBoxCell.DropDownWidth = 250;
            comboBoxCell = JalvirixKnx.AddAllDPTItemsToCombo(comboBoxCell);
            comboBoxCell.FlatStyle = FlatStyle.Flat;
            comboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            comboBoxCell.Value = JalvirixKnx.ConvertDPTValueToString(_knxObjects[i].Dpt);

            row.Cells.Add(comboBoxCell);

            //Sending
            cellOptionsButton = new DataGridViewOptionsButtonCell();
            // The lambda captures this cell, marks it through Tag and raises
            // AutoEnumKNXGroupAddress with fixed start 0 and increment 1.
            cellOptionsButton.ButtonClickHandler = (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellOptionsButton.Tag = true;
                AutoEnumKNXGroupAddress(new KnxAutoEnumStruct { Increment = 1, StartAddress = 0 }, e);
            };
            cellOptionsButton.Value = _knxObjects[i].SendingGA.AddressString;
            row.Cells.Add(cellOptionsButton);

            //Listening
            cell = new DataGridViewTextBoxCell();
            // Listening addresses are joined with commas, e.g. "1/1/1,1/1/2"; a null or empty list
            // gives "".
            if ((_knxObjects[i].ListeningGAList != null) && _knxObjects[i].ListeningGAList.Count > 0)
            {
                cell.Value = "";
                foreach (var ga in _knxObjects[i].ListeningGAList)
                {
                    if ((string)cell.Value == "")
                    {
                        cell.Value += ga.AddressString;
                    }
                    else 
                    {
                        cell.Value += ("," + ga.AddressString);
                    }
                }
            }
            else
            {
                cell.Value = "";
            }
            row.Cells.Add(cell);

            //Flag U
            cell = new DataGridViewTextBoxCell();
            // A cleared flag shows as two spaces, the same blank value that CheckThisRow and
            // GetNextFlagValue compare against.
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].U, "U", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Flag T
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].T, "T", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Flag Ri
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].Ri, "Ri", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Flag W
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].W, "W", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Flag R
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].R, "R", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Priority
            comboBoxCell = new DataGridViewComboBoxCell();
            comboBoxCell.DropDownWidth = 50;
            // The number before the colon is the priority value; the cell shows the object's own
            // priority string.
            comboBoxCell.Items.Add("0: System");
            comboBoxCell.Items.Add("1: Normal");
            comboBoxCell.Items.Add("2: Urgent");
            comboBoxCell.Items.Add("3: Low");
            comboBoxCell.FlatStyle = FlatStyle.Flat;
            comboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            comboBoxCell.Value = _knxObjects[i].GetPriorityString();
            row.Cells.Add(comboBoxCell);
        }
        #endregion

        #region CHECK PROJECT OBJECTS
        /// <summary>
        /// Check one mounted object from the xml file parsed
        /// </summary>
        /// <param name="checkObject">The KNX object to check</param>
        /// <param name="firstError">The integer containing the first error index</param>
        internal string CheckProjectObjects(KnxComObject checkObject, ref int firstError)
        {
            //Check whether the flags are well configured
            if (!checkObject.U && !checkObject.T && !checkObject.W && !checkObject.R && !checkObject.Ri)
            {
                // Returns "0" when all checks pass; otherwise returns the first failing rule's
                // message and sets firstError to the object's ConfigID.
                firstError = checkObject.ConfigID;
                return "Enable one KNX flag at least";
            }

            // Listening addresses need U or W; e.g. an object with only T and R and one listening
            // address fails here.
            if ((checkObject.ListeningGAList.Count > 0) && (!checkObject.U))
            {
                if (!checkObject.W)
                {
                    firstError = checkObject.ConfigID;
                    return "Flag 'U' or 'W' must be enabled if there are listening addresses configured";
                }
            }

            //Check whether the addresses are correctly configured
            if (checkObject.SendingGA.Address <= 0)
            {
                firstError = checkObject.ConfigID;
                return "Invalid Sending Address";
            }

            // Addresses above 32767 are allowed only when useExtendedAddresses is true.
            if((checkObject.SendingGA.Address > 32767))
            {
                if(!useExtendedAddresses)
                {
                    firstError = checkObject.ConfigID;
                    return "Invalid Sending Address";
                }
            }

            return "0";
        }
        #endregion

        #region AUTO ENUM ADDR
        /// <summary>
        /// Assigns consecutive sending addresses to the selected cells in row order; if any
        /// selected cell is outside the sending column it returns false before changing anything.
        /// </summary>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> cellList = new List<DataGridViewCell>();

            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_SENDING) return false;
                else cellList.Add(cell);
            }
            cellList = cellList.OrderBy(x => x.RowIndex).ToList();

            int gaValue = startIndex;
            for (int i = 0; i < cellList.Count; i++)
            {
                // The object is located through the row's first cell (1-based ID), so rows keep
                // their objects even when the grid is sorted.
                int idx = Convert.ToInt32(cellList[i].OwningRow.Cells[0].Value) - 1;
                var comObj = new KnxComObject(_knxObjects[idx]);
                GroupAddress gAddress = new GroupAddress();
                gAddress.Address = (UInt16)gaValue;
                // Example: start 2048, increment 1 and three selected rows give addresses 2048,
                // 2049 and 2050.
                gAddress.AddressString = JalvirixKnx.ConvertKNXAddressToString(gaValue, level, false);
                comObj.SendingGA = gAddress;
                _knxObjects[idx] = comObj;
                // Each change is pushed back to the grid through the event; ObjIndex -1 is passed
                // with the row index.
                UpdateObjectInDataGridView
                    (new CellModificationModel { ColIndex = COL_SENDING, NewValue = comObj.SendingGA.AddressString, ObjIndex = -1, RowIndex = cellList[i].RowIndex }, new EventArgs());
                gaValue += increment;
            }

            return true;
        }
        #endregion

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        #region CELL MODIFICATIONS

        /// <summary>
        /// Locks the ID cell, checks the sending and listening text and enforces flag dependencies
        /// for the changed column; isCorrect is only ever set to false here, never back to true.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            //row always read only (Count only valid)
            oldDataRow.Cells[COL_CONFIGID].ReadOnly = true;

            oldDataRow.Cells[COL_ENABLED].ReadOnly = false;

            if (indexChanged > 0 && indexChanged < columnsCount)
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    string newValue = oldDataRow.Cells[indexChanged].Value.ToString();
                }
            }

            //CHECK SENDING (important objects)
            string sendingName = "";
            if (oldDataRow.Cells[COL_SENDING].Value != null)
                sendingName = (string)oldDataRow.Cells[COL_SENDING].Value;

            UInt16 outValue = 0;
            // An empty sending address is accepted; non-empty text must convert to a KNX address.
            if (!string.IsNullOrEmpty(sendingName) && !JalvirixKnx.ConvertStringToKNXAddress(sendingName, out outValue))
                isCorrect = false;

            //LISTENING ADDRESSES
            sendingName = "";
            if (oldDataRow.Cells[COL_LISTENING].Value != null)
                sendingName = (string)oldDataRow.Cells[COL_LISTENING].Value;

            // The flag rules below run only when the listening text is valid, because they are
            // part of the same else-if chain.
            if (!JalvirixKnx.CheckKNXAddresses(sendingName)) isCorrect = false;//only hexa format and in the same group

            //CHECK FLAGS
            else if (indexChanged == COL_U)
            {   //dont allow RI active with U deactivate
                // Clearing U also clears Ri.
                if (oldDataRow.Cells[COL_U].Value.ToString() == "  ")
                {
                    oldDataRow.Cells[COL_RI].Value = "  ";
                }
            }
            else if (indexChanged == COL_T)
            {   //nothing
            }
            else if (indexChanged == COL_RI)
            {   //dont allow RI active with U deactivate
                // Setting Ri clears R and forces U on.
                if (oldDataRow.Cells[COL_RI].Value.ToString() != "  ")
                {
                    oldDataRow.Cells[COL_R].Value = "  ";
                    oldDataRow.Cells[COL_U].Value = "U";
                }
            }
            else if (indexChanged == COL_W)
            {   //nothing
            }
            else if (indexChanged == COL_R)
            {   //nothing
            }

            // Flag cells end read-only whatever path was taken.
            oldDataRow.Cells[COL_R].ReadOnly = true;
            oldDataRow.Cells[COL_W].ReadOnly = true;
            oldDataRow.Cells[COL_RI].ReadOnly = true;
            oldDataRow.Cells[COL_T].ReadOnly = true;
            oldDataRow.Cells[COL_U].ReadOnly = true;

            return oldDataRow;
        }

        /// <summary>
        /// Every column index allows multi-selection.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            switch (columnIndex)
            {
                default:
                    return true;
            }
        }

        /// <summary>
        /// Shifts the IDs of all objects after offset by increment and sets ExternalID to the same
        /// value, e.g. offset 2 and increment 1 turn IDs 3,4 into 4,5.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _knxObjects.Count; i++)
            {
                int idx = _knxObjects[i].ConfigID + increment;
                var comObj = new KnxComObject(_knxObjects[i]);
                comObj.ConfigID = (short)idx;
                comObj.ExternalID = (short)idx;
                _knxObjects[i] = comObj;
            }
        }

        /// <summary>
        /// Builds a new object from a row whose KNX columns start at offsetColumn; IDs come from
        /// offsetCfgId rather than the row, and isError marks the object fixed and virtual.
        /// </summary>
        internal KnxComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            KnxComObject newObject = new KnxComObject();

            //Description
            String description = "";
            if (row.Cells[COL_DESCRIPTION + offsetColumn].Value == null)
                newObject.Description = description;
            else
                newObject.Description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            //ExternalIndx
            newObject.ConfigID = (short)(offsetCfgId);
            newObject.ExternalID = (short)(offsetCfgId);
            //Dpt type
            newObject.Dpt = JalvirixKnx.ConvertStringToDPTValue(row.Cells[COL_DPT + offsetColumn].Value.ToString());
            //Sending address
            description = "";
            if (row.Cells[COL_SENDING + offsetColumn].Value != null)
                description = row.Cells[COL_SENDING + offsetColumn].Value.ToString();
            UInt16 convertedValue = 0;
            JalvirixKnx.ConvertStringToKNXAddress(description, out convertedValue);
            // Assumes the new object already has a SendingGA instance.
            newObject.SendingGA.Address = convertedValue;
            newObject.SendingGA.AddressString = description;
            //LISTENING ADDRESSES
            description = "";
            if (row.Cells[COL_LISTENING + offsetColumn].Value != null)
                description = row.Cells[COL_LISTENING + offsetColumn].Value.ToString();
            newObject.ListeningGAList = JalvirixKnx.ExtractGroupAddress(description, ',');

            //Flags
            newObject.U = (string)row.Cells[COL_U + offsetColumn].Value == "U";
            newObject.T = (string)row.Cells[COL_T + offsetColumn].Value == "T";
            newObject.Ri = (string)row.Cells[COL_RI + offsetColumn].Value == "Ri";
            newObject.W = (string)row.Cells[COL_W + offsetColumn].Value == "W";
            newObject.R = (string)row.Cells[COL_R + offsetColumn].Value == "R";
            newObject.Enabled = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            newObject.UpdateGA = 0;
            newObject.Priority = JalvirixKnx.GetPriorityFromString(row.Cells[COL_PRIORITY + offsetColumn].Value.ToString());

            //Conversions
            newObject.FilterIDs = JalvirixConversion.ConvertStringToConversion(true, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            newObject.OperationIDs = JalvirixConversion.ConvertStringToConversion(true, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            //Virtual properties
            if (isError)
            {
                newObject.IsFixed = true;
                newObject.IsVirtual = true;
            }
            else
            {
                newObject.IsFixed = false;
                newObject.IsVirtual = false;
            }
            return newObject;
        }

        /// <summary>
        /// True only when the object's W flag is set.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (!_knxObjects[index].W) return false;
            return true;
        }
        /// <summary>
        /// Toggles a flag cell: any non-blank value becomes "  ", and a blank becomes the letter of
        /// that column; an unknown column stays blank.
        /// </summary>
        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            if (actualValue != "  ")
                return "  ";
            else
                if (flagIndex == COL_U)
                return "U";
            else if (flagIndex == COL_R)
                return "R";
            else if (flagIndex == COL_RI)
                return "Ri";
            else if (flagIndex == COL_W)
                return "W";
            else if (flagIndex == COL_T)
                return "T";
            else return "  ";
        }

        #endregion

        /// <summary>
        /// Adds ten column indices shifted by offset, leaving out Enabled and Priority.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_DPT + offset);
            visibleCols.Add(COL_SENDING + offset);
            visibleCols.Add(COL_LISTENING + offset);
            visibleCols.Add(COL_U + offset);
            visibleCols.Add(COL_T + offset);
            visibleCols.Add(COL_RI + offset);
            visibleCols.Add(COL_R + offset);
            visibleCols.Add(COL_W + offset);
        }

        /// <summary>
        /// Only the DPT column (3) can be refused, and only for virtual objects; every other column
        /// is allowed.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            bool toReturn = true;

            switch (columnIndex)
            {
                case 3: //DPT
                    {
                        //Check if virtual or not
                        if (_knxObjects[rowIndex].IsVirtual)
                            toReturn = false;
                    }
                    break;
                default:
                    toReturn = true;
                    break;
            }
            return toReturn;
        }

        #region Sorting Functions and overrides
        /// <summary>
        /// Only the ID column sorts numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates one value by column; the string casts mean value must be a string or null for
        /// the DPT, address, flag and priority columns.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                case _COL_CONFIGID:
                    error = RowValidation.OK;
                    return true;
                case _COL_ENABLED:
                    bool isEnabled;
                    List<Type> types = new List<Type>() { typeof(string), typeof(bool) };
                    if (TypeUtils.CheckBoolean(value, out isEnabled, types)) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_DESCRIPTION:
                    error = RowValidation.OK;
                    return true;
                case _COL_DPT:
                    if (JalvirixKnx.IsValidDPT((string)value)) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_SENDING:
                    UInt16 sendAddr;
                    // An empty sending address counts as valid.
                    if (string.IsNullOrEmpty((string)value) || JalvirixKnx.ConvertStringToKNXAddress((string)value, out sendAddr)) { error = RowValidation.OK; return true; }
                    else { errorMessage = Protocols.KNX.External.Resources.col_error_KNXSending; error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_LISTENING:
                    if (JalvirixKnx.ValidKNXAddresses((string)value)) { error = RowValidation.OK; return true; }
                    else { errorMessage = Protocols.KNX.External.Resources.col_error_KNXListening; error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_U:
                    if (JalvirixKnx.IsValidFlag((string)value, "U")) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_T:
                    if (JalvirixKnx.IsValidFlag((string)value, "T")) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_RI:
                    if (JalvirixKnx.IsValidFlag((string)value, "Ri")) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_W:
                    if (JalvirixKnx.IsValidFlag((string)value, "W")) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_R:
                    if (JalvirixKnx.IsValidFlag((string)value, "R")) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                case _COL_PRIORITY:
                    // GetPriorityFromString returns -1 for unknown text, which is the only
                    // rejection here.
                    if (JalvirixKnx.GetPriorityFromString((string)value) != -1) { error = RowValidation.OK; return true; }
                    else { error = RowValidation.ERROR_FORMAT; return false; }
                default:
                    error = RowValidation.ERROR_FORMAT;
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Parses a line like "0KX:00030001=12.5;..." where the first 4 hex digits after the colon
        /// are a 1-based index into _enabledKnxObjects; here 3 yields the ConfigID of the third
        /// enabled object and value 12.5.
        /// </summary>
        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id)
        {
            string[] dataSplit = line.Split('=');
            string binaryString = dataSplit[0].Split(':')[1];
            int address = Int32.Parse(binaryString.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
            int action = Int32.Parse(binaryString.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
            string valueAux;
            address = address - 1;
            id = _enabledKnxObjects[address].ConfigID;
            // A value of "f" or an empty value yields 255 instead of a parsed number.
            if (dataSplit[1].Split(';')[0] == "f" || dataSplit[1].Split(';')[0] == "")
            {
                value = 255;
            }
            else
            {
                valueAux = dataSplit[1].Split(';')[0];
                value = TypeUtils.ParseDoubleFromValueString(valueAux);
            }
        }

        /// <summary>
        /// Returns "0KX:" plus the encoded line, or "" when encoding gives nothing; a
        /// post-validation message is shown in a box but does not stop a non-empty line being
        /// returned.
        /// </summary>
        internal string CreateInternalUpdateValueLine(string value, int objConfigID, int rowIndex)
        {
            string errorPostValidation;
            string binaryString = JalvirixKnx.CreateSignalViewerLineNoPrefix(_enabledKnxObjects.Find(x => x.ConfigID == objConfigID),
                rowIndex, value, out errorPostValidation);

            if(errorPostValidation != "")
            {
                MetroMessageBox.Show(Application.OpenForms[0], errorPostValidation, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            if (binaryString == "")
            {
                return "";
            }
            else
            {
                return "0KX:" + binaryString;
            }
        }

        /// <summary>
        /// Builds "0KX:" + 1-based position (4 hex digits) + sending address (4 hex digits) + "?";
        /// e.g. the first enabled object sending on 2305 gives "0KX:00010901?". An ID not among the
        /// enabled objects gives "".
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID)
        {
            int gaAddress = _enabledKnxObjects.FindIndex(x => x.ConfigID == objConfigID);
            if (gaAddress == -1) return "";

            string gaIndexString = (gaAddress + 1).ToString("X");
            gaIndexString = gaIndexString.PadLeft(4, '0');
            string gaValueString = _enabledKnxObjects.Find(x => x.ConfigID == objConfigID).SendingGA.Address.ToString("X");
            gaValueString = gaValueString.PadLeft(4, '0');
            return "0KX:" + gaIndexString + gaValueString + "?";
        }
    }
}
