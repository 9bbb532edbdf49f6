/*
 * Keeps the KNX communication objects of an HVAC gateway and moves them between four forms: grid
 * rows, project XML, tab-separated Modbus signal files, and a tree of XBLNode records for the
 * device. Objects enter _knxObjects through ParseKNXObjects, through CreateKNXObject (called by
 * the signal-file parsers), or from grid edits stored back by SaveThisRow. objectsCount is
 * advanced alongside these additions so that GetXMLProtocol writes every object. Device export
 * reads _enabledKnxObjects, and CreateInternalXBLNode builds the group address table before the
 * association table, because associations store positions in it. Grid cells are addressed by the
 * COL_* indices, which must follow the column order of GetInternalCols and PopulateRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text;

namespace QuameTix
{
    class InternalKNX_HVAC : InternalProtocol
    {
        /// <summary>
        /// Cell positions within a KNX row. They equal the order in which PopulateRow adds cells
        /// and GetInternalCols lists columns, so changing one of the three means changing all of
        /// them.
        /// </summary>
        public int COL_CONFIGID = 0;
        public int COL_ENABLED = 1;
        public int COL_DESCRIPTION = 2;
        public int COL_VALUES = 3;
        public int COL_DPT = 4;
        public int COL_SENDING = 5;
        public int COL_LISTENING = 6;
        public int COL_U = 7;
        public int COL_T = 8;
        public int COL_RI = 9;
        public int COL_W = 10;
        public int COL_R = 11;
        public int COL_PRIORITY = 12;
        /// <summary>
        /// Number of cells in a row. CheckThisExcelRow rejects a row with any other count, and
        /// CheckThisRow only looks at an indexChanged value below it.
        /// </summary>
        public int columnsCount = 13;

        /// <summary>
        /// Limits description and allowed-values input on each cell PopulateRow builds.
        /// ConvertKNXFlagsToByte also uses its value 128 (0x80) as the U flag bit.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;

        private string _myTabName = "KNX";
        private string _myPrefix = "KX";
        public int maxObjects = -1;
        public int maxGAddress = -1;
        public int maxAssociations = -1;
        /// <summary>
        /// Written as two bytes, child 1 of the interface objects node built by
        /// CreateInterfaceObjectsNode.
        /// </summary>
        public short manufacturerID = 0x77;
        /// <summary>
        /// orderInfo, applicationVersion and interfaceVersion start as zero-filled arrays of 10, 5
        /// and 5 bytes. CreateInterfaceObjectsNode copies each one as-is, with its own length.
        /// </summary>
        public byte[] orderInfo = new byte[10];
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];

        private frmInternalKNX_HVAC _myForm;

        public event EventHandler AutoEnumKNXGroupAddress;
        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler ParseDefaultGANode;

        /// <summary>
        /// _knxObjects is the full list, with list index equal to grid row index in SaveThisRow and
        /// GetWriteEnabled. _enabledKnxObjects is the list every device export node reads; no
        /// member of this class assigns it. objectsCount is how many entries GetXMLProtocol writes.
        /// </summary>
        public List<KNXComObject> _knxObjects;
        public List<KNXComObject> _enabledKnxObjects;
        public List<KNXComObject> _knxObjectsForRestore;
        public int objectsCount;

        /// <summary>
        /// _groupAddresses is rebuilt by MountGroupAddressesObject and _associations by
        /// MountAssociationsObject. Both describe only the _enabledKnxObjects in place when they
        /// were built.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        public List<Association> _associations;

        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;
        private DataGridViewTextBoxColumn ch_Description;
        private DataGridViewTextBoxColumn ch_allowedValues;
        private DataGridViewColumn ch_DPT;
        private DataGridViewColumn ch_group;
        private DataGridViewColumn ch_addressGroup;
        private DataGridViewColumn ch_r;
        private DataGridViewColumn ch_w;
        private DataGridViewColumn ch_t;
        private DataGridViewDisableButtonColumn ch_u;
        private DataGridViewColumn ch_ri;
        private DataGridViewColumn ch_priority;

        /// <summary>
        /// Parsed from IndAddress as an int. It is exported through a UInt16 cast, so only its low
        /// 16 bits reach the device node.
        /// </summary>
        public int physicalAddress; //Physical address of the gateway

        /// <summary>
        /// key1, key2 and key3 are kept as text. CreateInternalXBLNode packs the first four UTF-8
        /// bytes of each one into a single 12-byte field.
        /// </summary>
        public string key1; //Cyphersecurity
        /// <summary>
        /// When true, CheckProjectObjects accepts sending addresses above 32767.
        /// </summary>
        public bool useExtendedAddresses;
        public OperatingMode operatingModeConfig;
        public KNXTempSensor tempSensorConfig;
        public FanSpeed fanSpeedConfig;
        public VanePosition vanePositionConfig;
        public string key2;
        public string key3;

        /// <summary>
        /// Creates the form, the empty object and association lists, and the column set.
        /// _groupAddresses stays null until MountGroupAddressesObject runs, and _enabledKnxObjects
        /// is not created here.
        /// </summary>
        public InternalKNX_HVAC()
        {
            _myForm = new frmInternalKNX_HVAC();
            _knxObjects = new List<KNXComObject>();
            _associations = new List<Association>();
            InitializeDataColumns();
        }

        /// <summary>
        /// Each call builds a new form and replaces the stored one, so the caller never gets the
        /// instance made in the constructor.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalKNX_HVAC();
            return _myForm;
        }

        public override List<DataGridViewColumn> GetInternalCols()
        {
            // The order of this list sets the grid column positions and must follow COL_*: U, T,
            // Ri, W and R sit at 7 to 11, and priority sits at 12.
            return new List<DataGridViewColumn>() {ch_configId, ch_active, ch_Description, ch_allowedValues, ch_DPT, ch_group, ch_addressGroup, ch_u, ch_t, ch_ri, ch_w, ch_r, ch_priority};
        }

        /// <summary>
        /// Builds the thirteen column objects that GetInternalCols hands out. The names and
        /// tooltips come from resources. PopulateRow creates its own cells for each row, so these
        /// templates mainly set the column types.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell cell1 = new DataGridViewTextBoxCell();
            DataGridViewImageCell cell2 = new DataGridViewImageCell();
            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            DataGridViewButtonCell buttonCell = new DataGridViewButtonCell();
            // dptCell is shared as the CellTemplate of both the DPT column and the priority
            // column.
            DataGridViewComboBoxCell dptCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell checkCell = new DataGridViewCheckBoxCell();

            //Column ConfigID number
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Properties.Resources.knx_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(UInt32);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = cell1;
            ch_configId.ToolTipText = Properties.Resources.knx_indexTooltip;

            //Column Active
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = checkCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            //Column Description
            ch_Description = new DataGridViewTextBoxColumn();
            ch_Description.Name = Properties.Resources.knx_description;
            ch_Description.Width = 100;
            // Limits the column to 5 characters. PopulateRow sets MAX_STRING_LENGTH on each
            // description and allowed-values cell it creates.
            ch_Description.MaxInputLength = 5;
            ch_Description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_Description.CellTemplate = cell1;
            ch_Description.ToolTipText = Properties.Resources.knx_descriptionTooltip;

            //Column AllowedValues
            ch_allowedValues = new DataGridViewTextBoxColumn();
            ch_allowedValues.Name = Properties.Resources.knx_allowedValues;
            ch_allowedValues.Width = 100;
            ch_allowedValues.MaxInputLength = 5;
            ch_allowedValues.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_allowedValues.CellTemplate = cell1;
            ch_allowedValues.ToolTipText = Properties.Resources.knx_allowedValuesTooltip;

            //Column DPT
            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = Properties.Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_DPT.CellTemplate = dptCell;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = Properties.Resources.knx_dptTooltip;

            //Column Sending Address
            ch_group = new DataGridViewColumn();
            ch_group.Name = Properties.Resources.knx_sending;
            ch_group.Width = 60;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = cell1;
            ch_group.ToolTipText = Properties.Resources.knx_sendingTooltip;

            //Column Listening Addresses
            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = Properties.Resources.knx_listening;
            ch_addressGroup.Width = 60;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = cell1;
            ch_addressGroup.ToolTipText = Properties.Resources.knx_listeningTooltip;

            //Column U (KNX Update) - Disabled button column
            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = Properties.Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_u.CellTemplate = buttonCell;
            // The flag columns are read-only, so their text is never typed in. CheckThisRow also
            // sets the flag cells read-only on every check.
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = Properties.Resources.knx_UTooltip;

            //Column T (KNX Transmit)
            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = Properties.Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = buttonCell;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = Properties.Resources.knx_TTooltip;

            //Column Ri
            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = Properties.Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = buttonCell;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = Properties.Resources.knx_RiTooltip;

            //Column W (KNX Write)
            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = Properties.Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = buttonCell;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = Properties.Resources.knx_WTooltip;

            //Column R (KNX Read)
            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = Properties.Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = buttonCell;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = Properties.Resources.knx_RTooltip;

            //Column Priority
            ch_priority = new DataGridViewColumn();
            ch_priority.Name = Properties.Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = dptCell;
            ch_priority.ReadOnly = false;
            // The priority column is created hidden, and GetVisibleColumns does not list it
            // either.
            ch_priority.Visible = false;
            ch_priority.ToolTipText = Properties.Resources.knx_priorityTooltip;
        }


        /// <summary>
        /// Only the external name "Modbus" starts a parse, and that parse reads the file as an RTU
        /// signals file. Any other name leaves the object list unchanged.
        /// </summary>
        internal void ParseKNXObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "Modbus")
            {
                ParseObjectsFromModbusRTUProject(signalsFile);
            }
        }

        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile);
            int mbmDevObjects = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 4; i < lines.Length; i++)
            {
                // Each data line needs at least 15 tab-separated fields. A shorter line throws
                // IndexOutOfRangeException and ends the import, and the rows read before it stay
                // in the list.
                string[] fileFields = lines[i].Split('\t');
                string description = fileFields[6];

                // Only the text before the first '-' is converted, so a field such as "5-2" gives
                // 5. That number is cast to V4EISValue to look up a default DPT string.
                int eisValue = Convert.ToInt32(fileFields[7].Split('-')[0]);//Getting starting eis
                string allowedvalues = fileFields[8];
                string group = fileFields[9];

                // A flag is on when its field contains the letter anywhere. The object is enabled
                // when field 14 contains a '1'.
                bool R = fileFields[10].Contains("R");
                bool W = fileFields[11].Contains("W");
                bool T = fileFields[12].Contains("T");
                bool U = fileFields[13].Contains("U");
                bool enabled = fileFields[14].Contains("1");

                string dpt = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)eisValue);

                // A row whose field 2 starts with "0" gets the DPT "1.005: alarm" and is marked
                // fixed and virtual. Other rows use the DPT taken from field 7. In both cases
                // field 8 is passed as the sending address and field 9 as the listening list, Ri
                // is off, priority is 3, updateGA is 0, and allowedValues stays empty.
                if (fileFields[2].StartsWith("0"))
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, "1.005: alarm", description, U, T, false, W, R, enabled, 3, 0, 0, allowedvalues, group, true, true, false);
                }
                else
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, dpt, description, U, T, false, W, R, enabled, 3, 0, 0, allowedvalues, group, false, false, false);
                }

                // CreateKNXObject does not change objectsCount, so it is advanced here to keep it
                // equal to the number of objects GetXMLProtocol saves.
                objectsCount++;
            }
        }

        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile);
            // A null list is replaced by an empty one, so every row with a node number of 1 or
            // more is dropped.
            if (tcpNodes == null)
            {
                tcpNodes = new List<TCPNode>();
            }
            int mbmDevObjects = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 5; i < lines.Length; i++)
            {
                string[] fileFields = lines[i].Split('\t');
                bool ignoreObject = false;
                string description = fileFields[7];

                int eisValue = Convert.ToInt32(fileFields[8].Split('-')[0]);//Getting starting eis
                string allowedvalues = fileFields[9];
                string group = fileFields[10];

                bool R = fileFields[11].Contains("R");
                bool W = fileFields[12].Contains("W");
                bool T = fileFields[13].Contains("T");
                bool U = fileFields[14].Contains("U");
                bool enabled = fileFields[15].Contains("1");

                string dpt = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)eisValue);

                // The node number in field 1 is 1-based. Rows pointing past the last node are
                // dropped.
                int tcpNodeIndex = Convert.ToInt32(fileFields[1]);
                if (tcpNodeIndex - 1 >= tcpNodes.Count)
                {
                    ignoreObject = true;
                }

                int slaveIndex = -1;
                // A non-numeric field 2 marks the row as ignored, whatever its node number is.
                if (Int32.TryParse(fileFields[2], out slaveIndex))
                {
                    if (tcpNodeIndex - 1 < tcpNodes.Count)
                    {
                        int actualSlaveIndex = tcpNodes[tcpNodeIndex - 1].containedDevices.FindIndex(x => x.slaveIndex == slaveIndex);
                    }
                }
                else
                {
                    ignoreObject = true;
                }

                // Example: with two nodes, a row with node number 2, field 2 "7" and field 3 "1"
                // passes all three tests and creates one object. objectsCount is advanced only for
                // rows that create an object.
                if (!fileFields[3].StartsWith("0") && !ignoreObject)
                {
                    CreateKNXObject(_knxObjects.Count,_knxObjects.Count, dpt, description, U, T, false, W, R, enabled, 3, 0, 0, allowedvalues, group, false, false, false);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Checks an imported spreadsheet row in a fixed order and returns ERROR at the first
        /// failed test. errorMessage is always left empty. Cells are read with Value.ToString(), so
        /// each checked cell has to hold a value.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int id = 0;
            errorMessage = "";

            //First we check that the row has the correct amount of columns for this Protocol
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }

            //Config id column can be empty as it is ignored at import. We just verify that it's a number
            if (!Int32.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out id))
            {
                return RowValidation.ERROR;
            }

            //Check DPT
            if (!JalvirixKNX.IsValidDPT(tempRow.Cells[COL_DPT].Value.ToString()))
            {
                return RowValidation.ERROR;
            }

            //Check Sending address
            ushort address = 0;
            // The parsed address is thrown away; only whether parsing succeeded matters here.
            if (!JalvirixKNX.ConvertStringToKNXAddress(tempRow.Cells[COL_SENDING].Value.ToString(), out address))
            {
                return RowValidation.ERROR;
            }

            //Check Listening address
            if (!JalvirixKNX.ValidKNXAddresses(tempRow.Cells[COL_LISTENING].Value.ToString()))
            {
                return RowValidation.ERROR;
            }

            //Check Flags
            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_U].Value.ToString(), "U")))
            {
                return RowValidation.ERROR;
            }

            // Like U above, the T, Ri, W and R cells must each pass IsValidFlag for their own
            // letter text.
            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_T].Value.ToString(), "T")))
            {
                return RowValidation.ERROR;
            }

            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_RI].Value.ToString(), "Ri")))
            {
                return RowValidation.ERROR;
            }

            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_W].Value.ToString(), "W")))
            {
                return RowValidation.ERROR;
            }

            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R")))
            {
                return RowValidation.ERROR;
            }

            if (!(JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R")))
            {
                return RowValidation.ERROR;
            }

            //Check priority
            if (JalvirixKNX.GetPriorityFromString(tempRow.Cells[COL_PRIORITY].Value.ToString()) == -1)
            {
                // GetPriorityFromString gives -1 for text it does not recognise, and such a row is
                // rejected.
                return RowValidation.ERROR;
            }

            return RowValidation.OK;
        }

        /// <summary>
        /// Turns each Address child, with its Value and String attributes, into a GroupAddress
        /// indexed 0, 1, 2 in document order. A node without Address children gives an empty list.
        /// ParseKNXObjects passes the ListeningAddresses child straight in, so each KNXObject
        /// element needs one.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddress(XmlNode groupAddress)
        {
            List<GroupAddress> addresses = new List<GroupAddress>();
            Int16 count = 0;
            GroupAddress gaddress = new GroupAddress();

            foreach (XmlNode address in groupAddress.SelectNodes("Address"))
            {
                JalvirixKNX.ConvertStringToKNXAddress(address.Attributes["Value"].Value, out gaddress.address);
                gaddress.index = count;
                gaddress.addressString = address.Attributes["String"].Value;
                addresses.Add(gaddress);
                count++;
            }

            return addresses;
        }

        /// <summary>
        /// Picks a BACnet object type label from a DPT: "5: BV" for any text starting with "1",
        /// such as "1.001", and "2: AV" for null or anything else. Both labels are among the items
        /// PopulateBACTypeComboBox adds.
        /// </summary>
        private object GetBACTypeFromKNXEIS(object dpt)
        {
            if (dpt == null)
            {
                return "2: AV";
            }

            //For KNX we define Binary Values any object that has a DPT of 1.xxx
            if (dpt != null && dpt.ToString().StartsWith("1"))
            {
                return "5: BV";
            }
            //In the rest of the cases define it as Analog Value
            else
            {
                return "2: AV";
            }
        }

        /// <summary>
        /// Appends nine fixed labels to the given cell and returns that same cell. Calling it twice
        /// on one cell adds the labels twice.
        /// </summary>
        private DataGridViewComboBoxCell PopulateBACTypeComboBox(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add("0: AI");
            cellCombo.Items.Add("1: AO");
            cellCombo.Items.Add("2: AV");
            cellCombo.Items.Add("3: BI");
            cellCombo.Items.Add("4: BO");
            cellCombo.Items.Add("5: BV");
            cellCombo.Items.Add("13: MI");
            cellCombo.Items.Add("14: MO");
            cellCombo.Items.Add("19: MV");

            return cellCombo;
        }

        /// <summary>
        /// Formats a group address according to digits: 1 gives the plain number, 2 gives an empty
        /// string, and any other value gives three levels split with the divisors 2048 and 256.
        /// Example: 4868 gives two = 4868 / 2048 = 2, three = (4868 - 4096) / 256 = 3, four = 4868
        /// - 4096 - 768 = 4, so "2/3/4". Exceptions are logged and give "".
        /// </summary>
        private object CovertKNXAddressToString(Int16 address, int digits)
        {
            try
            {
                //Digits english explanation: i.e. for Living room light the address 2/3/4 is
                //four - 2    three - 3   two - 4; 2433  four - three - two ==> four - two - three
                if (digits == 1)
                {
                    return address.ToString();
                }
                else if (digits == 2)
                {
                    return "";
                }
                else
                {
                    int two = address / 2048; //third lsb - 2 MSB
                    int three = (address - two * 2048) / 256; //second lsb - 3 MSB
                    int four = address - (two * 2048) - (three * 256); //first lsb - 4 MSB

                    return two.ToString() + "/" + three.ToString() + "/" + four.ToString();
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "";
            }
        }


        /// <summary>
        /// Linear search by id. The first matching entry wins, and an empty string means no entry
        /// matched.
        /// </summary>
        private object ExtractGANameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress ga in gAddresses)
            {
                if (sendingName == ga.id)
                {
                    return ga.gaName;
                }
            }

            return "";
        }

        /// <summary>
        /// Same search as above, returning gsName of the first entry whose id equals sendingName.
        /// </summary>
        private object ExtractGSNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress ga in gAddresses)
            {
                if (sendingName == ga.id)
                {
                    return ga.gsName;
                }
            }

            return "";
        }

        /// <summary>
        /// Same search again, returning gpName instead.
        /// </summary>
        private object ExtractGPNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress ga in gAddresses)
            {
                if (sendingName == ga.id)
                {
                    return ga.gpName;
                }
            }

            return "";
        }
        
        /// <summary>
        /// Builds one object from loose values and appends it to _knxObjects without changing
        /// objectsCount. idxConfig and updateGA are cast to short, the DPT is parsed from its
        /// display string, and conversionID ends at 0xFF.
        /// </summary>
        public void CreateKNXObject(int idxConfig, int idxExternal, string dptString, string description, bool U, bool T, bool Ri, 
                                    bool W, bool R, bool enabled, int priority, int type, int updateGA, string sendingAddress, string listeningAddress, 
                                    bool isFixed, bool isVirtual, bool isGeneral, string allowedValues = "",int conversionID = -1, bool conversionInverted = false)
        {
            KNXComObject comObject = new KNXComObject();
            comObject.description = description;
            comObject.allowedValues = allowedValues;
            comObject.configID = (short)idxConfig;
            comObject.externalID = idxExternal;
            comObject.dpt = JalvirixKNX.ConvertStringToDPTValue(dptString);
            comObject.U = U;
            comObject.T = T;
            comObject.Ri = Ri;
            comObject.W = W;
            comObject.R = R;
            comObject.commEnabled = enabled;
            comObject.priority = priority;
            comObject.updateGA = (short)updateGA;

            comObject.listeningAddresses = new List<GroupAddress>();
            comObject.operationIDs = new List<ConversionID>();
            comObject.filterIDs = new List<ConversionID>();
            // An operation entry is added only when conversionID is not -1. For example,
            // conversionID 4 with conversionInverted true gives one operation {id 4, inverted},
            // and filterIDs stays empty.
            if (conversionID != -1)
            {
                ConversionID c = new ConversionID();
                c.id = (short)conversionID;
                c.isInverted = conversionInverted;
                comObject.operationIDs.Add(c);
            }
            comObject.conversionID = 0xFF;//Default is conversion disabled

            comObject.conversionID = 0xFF;//Default is conversion disabled

            GroupAddress gSending = new GroupAddress();
            ushort sendGA;
            if (JalvirixKNX.ConvertStringToKNXAddress(sendingAddress, out sendGA))
            {
                gSending.address = sendGA;
            }
            else
            {
                // An unparsable sending address is stored as address 0 while the original text is
                // kept in addressString. CheckProjectObjects therefore reports it as invalid.
                gSending.address = 0;
            }
            gSending.addressString = sendingAddress;
            comObject.sendingAddress = gSending;

            // Listening addresses are split on commas. An empty string leaves the list empty and
            // skips the parser.
            comObject.listeningAddresses = new List<GroupAddress>();
            if (listeningAddress != "")
            {
                comObject.listeningAddresses = JalvirixKNX.ExtractGroupAddress(listeningAddress, ',');
            }

            comObject.filterIDs = new List<ConversionID>();
            comObject.conversionID = 0xFF;


            comObject.isFixed = isFixed;
            comObject.isVirtual = isVirtual;
            comObject.isGeneral = isGeneral;

            _knxObjects.Add(comObject);
        }
        //End project version 4

        internal void ParseProtocol(XmlNode node)
        {
            // Reads the protocol node that GetXMLProtocol writes. IndAddress, Keys, OperatingMode,
            // TemperatureSensor, FanSpeed and VanePosition must be present with the attributes
            // read below; otherwise a NullReferenceException or FormatException stops the load.
            // UseExtendedAddresses and the DPT selector attributes are optional.
            physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);
            key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;
            // Without this element extended addresses are off, and CheckProjectObjects then
            // rejects sending addresses above 32767.
            if (node.SelectSingleNode("UseExtendedAddresses") != null)
            {
                useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            }
            else
            {
                useExtendedAddresses = false;
            }
            operatingModeConfig = new OperatingMode();
            tempSensorConfig = new KNXTempSensor();
            fanSpeedConfig = new FanSpeed();
            vanePositionConfig = new VanePosition();

            // SelectedDPT defaults to 0 when absent. The booleans DPT20105 and DPT5010 then
            // override it, with DPT20105 checked first, so when both are true the result is
            // DPT_20105. GetXMLProtocol writes only SelectedDPT, so after a save and reload
            // SelectedDPT alone decides.
            Base_DPT_HVAC selectedDPT = (Base_DPT_HVAC)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node.SelectSingleNode("OperatingMode"), "SelectedDPT", "0"));
            operatingModeConfig.selDPT = selectedDPT;
            if (Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(node.SelectSingleNode("OperatingMode"), "DPT20105", "False")))
            {
                operatingModeConfig.selDPT = Base_DPT_HVAC.DPT_20105;
            }
            else if (Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(node.SelectSingleNode("OperatingMode"), "DPT5010", "False")))
            {
                operatingModeConfig.selDPT = Base_DPT_HVAC.DPT_5X;
            }

            // These five OperatingMode attributes are required. The DPT1001 attribute fills
            // dpt1100Enabled and is written back under the same attribute name.
            operatingModeConfig.dpt1100Enabled = Convert.ToBoolean(node.SelectSingleNode("OperatingMode").Attributes["DPT1001"].Value);
            operatingModeConfig.dpt5001Enabled = Convert.ToBoolean(node.SelectSingleNode("OperatingMode").Attributes["DPT5001"].Value);
            operatingModeConfig.enableSetback = Convert.ToBoolean(node.SelectSingleNode("OperatingMode").Attributes["Setback"].Value);
            operatingModeConfig.bitControl = Convert.ToBoolean(node.SelectSingleNode("OperatingMode").Attributes["BitControl"].Value);
            operatingModeConfig.bitStatus = Convert.ToBoolean(node.SelectSingleNode("OperatingMode").Attributes["BitStatus"].Value);

            tempSensorConfig.enabled = Convert.ToBoolean(node.SelectSingleNode("TemperatureSensor").Attributes["Enabled"].Value);

            // DPTIndex is read as an integer and cast directly to the enum. GetXMLProtocol writes
            // it back as the same integer, and VanePosition follows the same pattern.
            fanSpeedConfig.dpt = (DPTFanSpeed)Convert.ToInt32(node.SelectSingleNode("FanSpeed").Attributes["DPTIndex"].Value);
            fanSpeedConfig.autoEnabled = Convert.ToBoolean(node.SelectSingleNode("FanSpeed").Attributes["AutoEnabled"].Value);
            fanSpeedConfig.bitControl = Convert.ToBoolean(node.SelectSingleNode("FanSpeed").Attributes["BitControl"].Value);
            fanSpeedConfig.bitStatus = Convert.ToBoolean(node.SelectSingleNode("FanSpeed").Attributes["BitStatus"].Value);

            vanePositionConfig.dpt = (DPTVanePosition)Convert.ToInt32(node.SelectSingleNode("VanePosition").Attributes["DPTIndex"].Value);
            vanePositionConfig.autoEnabled = Convert.ToBoolean(node.SelectSingleNode("VanePosition").Attributes["AutoEnabled"].Value);
            vanePositionConfig.bitControl = Convert.ToBoolean(node.SelectSingleNode("VanePosition").Attributes["BitControl"].Value);
            vanePositionConfig.bitStatus = Convert.ToBoolean(node.SelectSingleNode("VanePosition").Attributes["BitStatus"].Value);

            //Parse KNX communication objects
            XmlNodeList objects = node.SelectNodes("KNXObject");
            // Objects are appended to whatever _knxObjects already holds, and objectsCount grows
            // with them; nothing is cleared first.
            ParseKNXObjects(objects);

            //Parse objects optional values ('Default Group Address')
            XmlNode defaultGANode = node.SelectSingleNode("DefaultGA");
            // A DefaultGA node is optional. When it is present, ParseDefaultGANode is raised if it
            // has a subscriber.
            if (defaultGANode != null)
            {
                // The DefaultGA node itself is passed as the sender, with an empty EventArgs.
                ParseDefaultGANode?.Invoke(defaultGANode, new EventArgs());
            }
        }

        /// <summary>
        /// Appends the settings to node in the order ParseProtocol reads them, then one KNXObject
        /// element for each of the first objectsCount objects, and returns the same node.
        /// objectsCount must not exceed _knxObjects.Count. No DefaultGA element is written here.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement protocol = xDoc.CreateElement("IndAddress");
            protocol.InnerText = physicalAddress.ToString();
            node.AppendChild(protocol);

            protocol = xDoc.CreateElement("Keys");
            protocol.SetAttribute("Key1", key1);
            protocol.SetAttribute("Key2", key2);
            protocol.SetAttribute("Key3", key3);
            node.AppendChild(protocol);

            XmlElement useExtAddresses = xDoc.CreateElement("UseExtendedAddresses");
            // Booleans are written with bool.ToString as "True" or "False", which
            // Convert.ToBoolean in ParseProtocol reads back.
            useExtAddresses.InnerText = useExtendedAddresses.ToString();
            node.AppendChild(useExtAddresses);

            protocol = xDoc.CreateElement("OperatingMode");
            protocol.SetAttribute("SelectedDPT", ((int)operatingModeConfig.selDPT).ToString());
            protocol.SetAttribute("DPT1001", operatingModeConfig.dpt1100Enabled.ToString());
            protocol.SetAttribute("DPT5001", operatingModeConfig.dpt5001Enabled.ToString());
            protocol.SetAttribute("Setback", operatingModeConfig.enableSetback.ToString());
            protocol.SetAttribute("BitControl", operatingModeConfig.bitControl.ToString());
            protocol.SetAttribute("BitStatus", operatingModeConfig.bitStatus.ToString());
            node.AppendChild(protocol);

            protocol = xDoc.CreateElement("TemperatureSensor");
            protocol.SetAttribute("Enabled", tempSensorConfig.enabled.ToString());
            node.AppendChild(protocol);

            protocol = xDoc.CreateElement("FanSpeed");
            protocol.SetAttribute("DPTIndex", ((int)fanSpeedConfig.dpt).ToString());
            protocol.SetAttribute("AutoEnabled", fanSpeedConfig.autoEnabled.ToString());
            protocol.SetAttribute("BitControl", fanSpeedConfig.bitControl.ToString());
            protocol.SetAttribute("BitStatus", fanSpeedConfig.bitStatus.ToString());
            node.AppendChild(protocol);

            protocol = xDoc.CreateElement("VanePosition");
            protocol.SetAttribute("DPTIndex", ((int)vanePositionConfig.dpt).ToString());
            protocol.SetAttribute("AutoEnabled", vanePositionConfig.autoEnabled.ToString());
            protocol.SetAttribute("BitControl", vanePositionConfig.bitControl.ToString());
            protocol.SetAttribute("BitStatus", vanePositionConfig.bitStatus.ToString());
            node.AppendChild(protocol);

            //Objects are saved: Name, Description, Active,SendingAddress, ListeningAddress, Priority, Flags...

            for (int i = 0; i < objectsCount; i++)
            {
                protocol = CreateObjectNode(i, xDoc);
                node.AppendChild(protocol);
            }

            return node;
        }

        /// <summary>
        /// Builds one object per KNXObject element and appends it. Description, AllowedValues,
        /// Active, DPT, SendingAddress, ListeningAddresses, Flags, Priority, UpdateGA, IdxExternal,
        /// IdxConfig, IdxFilters and IdxOperations are required. Virtual and its General attribute
        /// are optional. configID comes from IdxConfig, and the ID attribute is not read.
        /// </summary>
        internal void ParseKNXObjects(XmlNodeList _objects)
        {
            foreach (XmlNode objNode in _objects)
            {
                KNXComObject objStruct = new KNXComObject();

                objStruct.description = objNode.SelectSingleNode("Description").InnerText;
                objStruct.allowedValues = objNode.SelectSingleNode("AllowedValues").InnerText;
                objStruct.commEnabled = Convert.ToBoolean(objNode.SelectSingleNode("Active").InnerText);
                // The DPT is rebuilt from its stored number and description, not parsed from a
                // display string as CreateKNXObject does.
                objStruct.dpt.value = (short)Convert.ToInt32(objNode.SelectSingleNode("DPT").Attributes["Value"].Value);
                objStruct.dpt.description = objNode.SelectSingleNode("DPT").Attributes["Description"].Value;
                //GROUP ADDRESSES
                JalvirixKNX.ConvertStringToKNXAddress(objNode.SelectSingleNode("SendingAddress").Attributes["Value"].Value, out objStruct.sendingAddress.address);
                // The sending address always gets index 0. Its number is parsed from the decimal
                // Value that CreateObjectNode writes, and its display text comes from String.
                objStruct.sendingAddress.index = 0;
                objStruct.sendingAddress.addressString = objNode.SelectSingleNode("SendingAddress").Attributes["String"].Value;
                objStruct.listeningAddresses = ExtractGroupAddress(objNode.SelectSingleNode("ListeningAddresses"));
                //END GROUP ADDRESSES
                objStruct.U = Convert.ToBoolean(objNode.SelectSingleNode("Flags").Attributes["U"].Value);
                objStruct.T = Convert.ToBoolean(objNode.SelectSingleNode("Flags").Attributes["T"].Value);
                objStruct.Ri = Convert.ToBoolean(objNode.SelectSingleNode("Flags").Attributes["Ri"].Value);
                objStruct.W = Convert.ToBoolean(objNode.SelectSingleNode("Flags").Attributes["W"].Value);
                objStruct.R = Convert.ToBoolean(objNode.SelectSingleNode("Flags").Attributes["R"].Value);
                objStruct.priority = Convert.ToInt32(objNode.SelectSingleNode("Priority").InnerText);
                objStruct.updateGA = (short)Convert.ToInt32(objNode.SelectSingleNode("UpdateGA").InnerText);
                objStruct.externalID = Convert.ToInt32(objNode.SelectSingleNode("IdxExternal").InnerText);
                objStruct.configID = (short)Convert.ToInt32(objNode.SelectSingleNode("IdxConfig").InnerText);

                
                objStruct.filterIDs = JalvirixConversion.ParseConversionIDs(objNode.SelectSingleNode("IdxFilters").InnerText);
                objStruct.operationIDs = JalvirixConversion.ParseConversionIDs(objNode.SelectSingleNode("IdxOperations").InnerText);
                
                // CreateObjectNode does not save conversionID, so every loaded object gets this
                // value.
                objStruct.conversionID = 0xFF;//Default behavior - conversion disabled

                //Virtual info
                XmlNode virtualInfo = objNode.SelectSingleNode("Virtual");
                if (virtualInfo != null)
                {
                    objStruct.isVirtual = Convert.ToBoolean(virtualInfo.Attributes["Status"].Value);
                    objStruct.isFixed = Convert.ToBoolean(virtualInfo.Attributes["Fixed"].Value);
                    // Without a General attribute, isGeneral keeps the value of a newly created
                    // object.
                    if(virtualInfo.Attributes["General"] != null)
                    {
                        objStruct.isGeneral = Convert.ToBoolean(virtualInfo.Attributes["General"].Value);
                    }
                } else
                {
                    // Without a Virtual element the object is neither virtual nor fixed, and
                    // isGeneral keeps its default.
                    objStruct.isVirtual = false;
                    objStruct.isFixed = false;
                }

                _knxObjects.Add(objStruct);
                objectsCount++;
            }
        }

        /// <summary>
        /// Serialises _knxObjects[i] into a KNXObject element whose children match what
        /// ParseKNXObjects reads back. i indexes _knxObjects directly.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement objectNode = xDoc.CreateElement("KNXObject");
            objectNode.SetAttribute("ID", _knxObjects[i].configID.ToString());

            XmlElement protocol = xDoc.CreateElement("Description");
            protocol.InnerText = _knxObjects[i].description;
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("AllowedValues");
            protocol.InnerText = _knxObjects[i].allowedValues;
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("Active");
            protocol.InnerText = _knxObjects[i].commEnabled.ToString();
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("DPT");
            protocol.SetAttribute("Value", _knxObjects[i].dpt.value.ToString());
            protocol.SetAttribute("Description", _knxObjects[i].dpt.description.ToString());
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("SendingAddress");
            protocol.SetAttribute("Value", _knxObjects[i].sendingAddress.address.ToString());
            protocol.SetAttribute("String", _knxObjects[i].sendingAddress.addressString);
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("ListeningAddresses");

            XmlElement add = xDoc.CreateElement("Address");
            // Writes one Address element per listening address, holding the decimal number and the
            // display text. An empty list leaves ListeningAddresses without children.
            foreach (GroupAddress addr in _knxObjects[i].listeningAddresses)
            {
                add = xDoc.CreateElement("Address");
                add.SetAttribute("Value", addr.address.ToString());
                add.SetAttribute("String", addr.addressString);
                protocol.AppendChild(add);
            }
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("Flags");
            protocol.SetAttribute("U", _knxObjects[i].U.ToString());
            protocol.SetAttribute("T", _knxObjects[i].T.ToString());
            protocol.SetAttribute("Ri", _knxObjects[i].Ri.ToString());
            protocol.SetAttribute("W", _knxObjects[i].W.ToString());
            protocol.SetAttribute("R", _knxObjects[i].R.ToString());
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("Priority");
            protocol.InnerText = _knxObjects[i].priority.ToString();
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("UpdateGA");
            protocol.InnerText = _knxObjects[i].updateGA.ToString();
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("IdxExternal");
            protocol.InnerText = _knxObjects[i].externalID.ToString();
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("IdxConfig");
            protocol.InnerText = _knxObjects[i].configID.ToString();
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("IdxOperations");
            // Operations become "id,flag" pairs joined by ';', with flag 1 for inverted. For
            // example, id 5 inverted and id 7 not inverted give "5,1;7,0", and an empty list gives
            // "". Filters below use the same format.
            String idxOpe = "";
            for (int j = 0; j < _knxObjects[i].operationIDs.Count; j++)
            {
                idxOpe += _knxObjects[i].operationIDs[j].id.ToString();
                if (_knxObjects[i].operationIDs[j].isInverted)
                {
                    idxOpe += ",1";
                }
                else
                {
                    idxOpe += ",0";
                }
                if (j != _knxObjects[i].operationIDs.Count-1)
                {
                    idxOpe += ";";
                }
            }
            protocol.InnerText = idxOpe;
            objectNode.AppendChild(protocol);

            protocol = xDoc.CreateElement("IdxFilters");
            String idxFil = "";
            for (int j = 0; j < _knxObjects[i].filterIDs.Count; j++)
            {
                idxFil += _knxObjects[i].filterIDs[j].id.ToString();
                if (_knxObjects[i].filterIDs[j].isInverted)
                {
                    idxFil += ",1";
                }
                else
                {
                    idxFil += ",0";
                }
                if (j != _knxObjects[i].filterIDs.Count - 1)
                {
                    idxFil += ";";
                }
            }
            protocol.InnerText = idxFil;
            objectNode.AppendChild(protocol);
            
            protocol = xDoc.CreateElement("Virtual");
            protocol.SetAttribute("Status", _knxObjects[i].isVirtual.ToString());
            protocol.SetAttribute("Fixed", _knxObjects[i].isFixed.ToString());
            protocol.SetAttribute("General", _knxObjects[i].isGeneral.ToString());
            objectNode.AppendChild(protocol);

            return objectNode;
        }

        /// <summary>
        /// Copies an edited grid row into the object at rowIndex, which must be the row's position
        /// in _knxObjects. The entry is read, changed and stored back at the end. The displayed ID
        /// is 1-based, so a cell showing "5" stores configID 4.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            KNXComObject knxObject = _knxObjects[rowIndex];
            knxObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            knxObject.commEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);

            string objectDescription = "";
            if (tempDataRow.Cells[COL_DESCRIPTION].Value == null)
            {
                knxObject.description = objectDescription;
            }
            else
            {
                knxObject.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            }

            objectDescription = "";
            if (tempDataRow.Cells[COL_VALUES].Value == null)
            {
                knxObject.allowedValues = objectDescription;
            }
            else
            {
                knxObject.allowedValues = tempDataRow.Cells[COL_VALUES].Value.ToString();
            }

            // The DPT and priority cells are read with ToString and no null check, so they must
            // hold values.
            knxObject.dpt = JalvirixKNX.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());

            string dptString = "";
            if (tempDataRow.Cells[COL_SENDING].Value != null)
            {
                dptString = tempDataRow.Cells[COL_SENDING].Value.ToString();
            }
            knxObject.sendingAddress.addressString = dptString;
            // The text is stored whether or not it parses, and the numeric address comes from
            // ConvertStringToKNXAddress.
            JalvirixKNX.ConvertStringToKNXAddress(dptString, out knxObject.sendingAddress.address);

            dptString = "";
            if (tempDataRow.Cells[COL_LISTENING].Value != null)
            {
                dptString = tempDataRow.Cells[COL_LISTENING].Value.ToString();
            }
            // An empty listening cell is passed on as an empty string.
            knxObject.listeningAddresses = JalvirixKNX.ExtractGroupAddress(dptString, ',');

            // A flag is on only when the cell text equals its letter exactly; the blank text "  "
            // means off.
            knxObject.U = (string)tempDataRow.Cells[COL_U].Value == "U";
            knxObject.T = (string)tempDataRow.Cells[COL_T].Value == "T";
            knxObject.Ri = (string)tempDataRow.Cells[COL_RI].Value == "Ri";
            knxObject.W = (string)tempDataRow.Cells[COL_W].Value == "W";
            knxObject.R = (string)tempDataRow.Cells[COL_R].Value == "R";

            knxObject.priority = JalvirixKNX.GetPriorityFromString(tempDataRow.Cells[COL_PRIORITY].Value.ToString());

            _knxObjects[rowIndex] = knxObject;
        }

        /// <summary>
        /// Builds container node 4 with its children in this order: physical address (6), keys (7),
        /// interface objects (8), group addresses (9), communication objects (11), associations
        /// (10), config (12). The group address node must be built before the association node,
        /// because MountAssociationsObject looks up positions in the _groupAddresses list that
        /// CreateGroupAddressesNode rebuilds. _enabledKnxObjects must be set before this call.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            //This method creates the specific node for this driver inside the KNX folder
            XBLNode phyAddressNode = new XBLNode(6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)physicalAddress)));
            // Each key contributes exactly its first four UTF-8 bytes, and longer keys are cut. A
            // key that encodes to fewer than four bytes makes BlockCopy throw ArgumentException.
            byte[] keyArray = new byte[12];
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key1), 0, keyArray, 0, 4);
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key2), 0, keyArray, 4, 4);
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key3), 0, keyArray, 8, 4);
            XBLNode keyNode = new XBLNode(7, (uint)keyArray.Length, keyArray);
            XBLNode intObjectsNode = CreateInterfaceObjectsNode();
            XBLNode gAddressesNode = CreateGroupAddressesNode();
            XBLNode objectNode = CreateComObjectsNode();
            XBLNode associationsNode = CreateKNXAssocsNode();
            XBLNode configNode = CreateKNXConfigNode();
            // The container starts with no data. XBLParser.UpdateNodeLenghtAndData is called once
            // all seven children are added.
            XBLNode internalKNXNode = new XBLNode(4,0,null,true);
            internalKNXNode.items.Add(phyAddressNode);
            internalKNXNode.items.Add(keyNode);
            internalKNXNode.items.Add(intObjectsNode);
            internalKNXNode.items.Add(gAddressesNode);
            internalKNXNode.items.Add(objectNode);
            internalKNXNode.items.Add(associationsNode);
            internalKNXNode.items.Add(configNode);
            XBLParser.UpdateNodeLenghtAndData(ref internalKNXNode);
            return internalKNXNode;
        }

        /// <summary>
        /// Builds node 12, an array with one entry per enabled object in the same order as the
        /// communication object and association tables. Each entry has four children: 1 is the DPT
        /// value (2 bytes), 2 is updateGA (2 bytes), 3 is externalID (1 or 2 bytes), and 4 is
        /// conversionID (1 byte).
        /// </summary>
        private XBLNode CreateKNXConfigNode()
        {
            XBLNode returnNode = new XBLNode(12, 0, null, true);
            XBLArray paramArray = new XBLArray(1, 0, null, true, _enabledKnxObjects.Count);

            byte[] tempArray;
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                paramArray.items[i] = new List<XBLElement>();
                tempArray = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects[i].dpt.value)), 0, tempArray, 0, 2);
                XBLNode typeNode = new XBLNode(1, (uint)tempArray.Length, tempArray);
                paramArray.items[i].Add(typeNode);

                tempArray = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects[i].updateGA)), 0, tempArray, 0, 2);
                XBLNode updateGANode = new XBLNode(2, (uint)tempArray.Length, tempArray);
                paramArray.items[i].Add(updateGANode);

                tempArray = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects[i].externalID)), 0, tempArray, 0, 2);
                // When the first of the two bytes is zero, it is dropped. The pair {0x00, 0x05}
                // becomes the single byte 0x05, while {0x01, 0x2C} stays two bytes.
                if (tempArray[0] == 0) //Use this so we do not send unnecesary bytes for the Idx External
                {
                    tempArray[0] = tempArray[1];
                    Array.Resize(ref tempArray, 1);
                }
                XBLNode idxExternalNode = new XBLNode(3, (uint)tempArray.Length, tempArray);
                paramArray.items[i].Add(idxExternalNode);

                tempArray = new byte[1];
                // Keeps only the first byte BitConverter gives for conversionID. For 0xFF, the
                // value that CreateKNXObject and ParseKNXObjects assign, that byte is 0xFF on a
                // little-endian host.
                tempArray[0] = BitConverter.GetBytes(_enabledKnxObjects[i].conversionID)[0];
                XBLNode conversionIDNode = new XBLNode(4, 1, tempArray);
                paramArray.items[i].Add(conversionIDNode);

                // Called once per entry, after its four children are added, with that entry's
                // index.
                XBLParser.UpdateArrayLenghtAndData(ref paramArray, i);
            }

            returnNode.items.Add(paramArray);
            XBLParser.UpdateNodeLenghtAndData(ref returnNode);
            return returnNode;
        }

        /// <summary>
        /// Rebuilds the associations, then writes a 2-byte entry count followed by, per
        /// association, a 2-byte address index and a 2-byte object index, both 1-based. Entry i
        /// starts at byte 2 + 4i, so three associations take 2 + 3 * 4 = 14 bytes.
        /// </summary>
        public XBLNode CreateKNXAssocsNode()
        {
            MountAssociationsObject();
            byte[] paramArray = new byte[2+_associations.Count * 4];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_associations.Count)), 0, paramArray, 0, 2);//Number of entries in the associations table
            for (int i = 0; i < _associations.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_associations[i].addressIndex)), 0, paramArray, i * 4 + 2, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_associations[i].goIndex)), 0, paramArray, i * 4 + 4, 2);
            }
            return new XBLNode(10, (uint)paramArray.Length, paramArray);
        }

        /// <summary>
        /// Rebuilds _associations from scratch. Enabled object i gets one link to its sending
        /// address and one per listening address, all with object number i + 1. Positions come from
        /// _enabledKnxObjects, not from configID.
        /// </summary>
        public void MountAssociationsObject()
        {
            _associations = new List<Association>();

            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                CreateAssociation((short)i, _enabledKnxObjects[i].sendingAddress.address);
                foreach (GroupAddress gAddress in _enabledKnxObjects[i].listeningAddresses)
                {
                    CreateAssociation((short)i, gAddress.address);
                }
            }
        }

        /// <summary>
        /// Looks up the address in _groupAddresses and stores its position plus one; an address not
        /// in the list gives FindIndex -1 and therefore index 0. Example: an address at position 2
        /// with configID 0 gives addressIndex 3 and goIndex 1. A pair already present is skipped,
        /// so an object that listens on its own sending address is linked once.
        /// </summary>
        private void CreateAssociation(short configID, ushort address)
        {
            Association asc = new Association();
            Int16 gAddressID = 0;

            gAddressID = (Int16)_groupAddresses.FindIndex(x => x.address == address);
            asc.addressIndex = (Int16)(gAddressID + 1);
            asc.goIndex = (Int16)(configID + 1);

            if (!_associations.Exists(x => (x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex)))
            {
                _associations.Add(asc);
            }
        }

        /// <summary>
        /// Node 11 holds a 2-byte count followed by two flag bytes per enabled object. Four objects
        /// take 2 + 4 * 2 = 10 bytes.
        /// </summary>
        private XBLNode CreateComObjectsNode()
        {
            byte[] paramArray = new byte[2 + (_enabledKnxObjects.Count * 2)];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects.Count)), 0, paramArray, 0, 2);
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                Buffer.BlockCopy(ConvertKNXFlagsToByte(_enabledKnxObjects[i]), 0, paramArray, 2 + i * 2, 2);
            }
            return new XBLNode(11, (uint)paramArray.Length, paramArray);
        }

        /// <summary>
        /// The first byte packs U 0x80, T 0x40, Ri 0x20, W 0x10, R 0x08 and enabled 0x04, with the
        /// first byte of priority ORed in. The second byte is the first byte of GetTypeFromDPT's
        /// result. Example: U and W on, enabled, priority 3 gives 0x80 | 0x10 | 0x04 | 0x03 = 0x97.
        /// Priority must stay within 0 to 3 to keep clear of the flag bits.
        /// </summary>
        private byte[] ConvertKNXFlagsToByte(KNXComObject KNXObject)
        {
            byte[] flags = new byte[2];
            Byte aBit = MAX_STRING_LENGTH;
            if (KNXObject.U) flags[0] |= aBit;
            aBit = 0x40;
            if (KNXObject.T) flags[0] |= aBit;
            aBit = 0x20;
            if (KNXObject.Ri) flags[0] |= aBit;
            aBit = 0x10;
            if (KNXObject.W) flags[0] |= aBit;
            aBit = 0x8;
            if (KNXObject.R) flags[0] |= aBit;
            aBit = 0x4;
            if (KNXObject.commEnabled) flags[0] |= aBit;
            flags[0] |= BitConverter.GetBytes(KNXObject.priority)[0];
            flags[1] = BitConverter.GetBytes(JalvirixKNX.GetTypeFromDPT(KNXObject.dpt))[0];
            return flags;
        }

        /// <summary>
        /// Node 9 rebuilds _groupAddresses, then writes a 2-byte count and each address as two
        /// bytes in ascending order. CreateKNXAssocsNode later indexes into this same rebuilt list.
        /// </summary>
        private XBLNode CreateGroupAddressesNode()
        {
            MountGroupAddressesObject();
            byte[] values = new byte[2 + (_groupAddresses.Count * 2)];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_groupAddresses.Count)), 0, values, 0, 2);
            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_groupAddresses[i].address)), 0, values, 2 + (i * 2), 2);
            }
            return new XBLNode(9, (uint)values.Length, values);
        }

        /// <summary>
        /// Collects the sending address and every listening address of each enabled object. For
        /// each address number it keeps the first GroupAddress seen, so addressString and index
        /// come from that first occurrence. The list is then sorted by number; for example, sending
        /// addresses 300 and 100 plus listening address 300 give [100, 300].
        /// </summary>
        public void MountGroupAddressesObject()
        {
            List<GroupAddress> gp = new List<GroupAddress>();

            foreach (KNXComObject knxObject in _enabledKnxObjects)
            {
                if(!gp.Exists(x => x.address == knxObject.sendingAddress.address))
                {
                    gp.Add(knxObject.sendingAddress);
                }
                foreach (GroupAddress ga in knxObject.listeningAddresses)
                {
                    if (!gp.Exists(x => x.address == ga.address))
                    {
                        gp.Add(ga);
                    }
                }
            }
            //Now order the group addresses by address number
            _groupAddresses = gp.OrderBy(o => o.address).ToList();
        }

        /// <summary>
        /// Node 8 has four children: 1 is the manufacturer ID as two bytes, then orderInfo,
        /// applicationVersion and interfaceVersion as 2, 3 and 4, each copied with its own length.
        /// </summary>
        private XBLNode CreateInterfaceObjectsNode()
        {
            XBLNode manufacturerID = new XBLNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.manufacturerID)));
            XBLNode orderInfo = new XBLNode(2, (uint)this.orderInfo.Length, this.orderInfo);
            XBLNode appVersion = new XBLNode(3, (uint)this.applicationVersion.Length, this.applicationVersion);
            XBLNode ifVersion = new XBLNode(4, (uint)this.interfaceVersion.Length, this.interfaceVersion);
            XBLNode returnNode = new XBLNode(8, 0, null, true);
            returnNode.items.Add(manufacturerID);
            returnNode.items.Add(orderInfo);
            returnNode.items.Add(appVersion);
            returnNode.items.Add(ifVersion);
            XBLParser.UpdateNodeLenghtAndData(ref returnNode);
            return returnNode;
        }


        /// <summary>
        /// Appends thirteen cells to row in COL_* order for _knxObjects[i]. The row header holds
        /// the zero-based configID, and the first cell holds the one-based value that SaveThisRow
        /// converts back.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            MyButtonCell cellButton = new MyButtonCell();
            DataGridViewDisableButtonCell cellUButton = new DataGridViewDisableButtonCell();
            DataGridViewCheckBoxCell cellCheck = new DataGridViewCheckBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();


            //Internal ID 
            row.HeaderCell.Value = _knxObjects[i].configID.ToString();

            //Config ID
            cell.Value = (_knxObjects[i].configID+1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Column 1 = Comm object enabled.
            cellCheck = new DataGridViewCheckBoxCell();
            cellCheck.Value = _knxObjects[i].commEnabled;
            cellCheck.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cellCheck);

            //Column 2 = Description.
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = _knxObjects[i].description;
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);

            //Column 3 = Allowed values
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = _knxObjects[i].allowedValues;
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);

            //Column 4 = DPT.
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 250;
            cellCombo = JalvirixKNX.AddAllDPTItemsToCombo(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixKNX.ConvertDPTValueToString(_knxObjects[i].dpt);
            row.Cells.Add(cellCombo);

            //Column 5 = Sending address.
            cellOptionsButton = new DataGridViewOptionsButtonCell();
            // The click handler captures this cell, sets its Tag to true, and raises
            // AutoEnumKNXGroupAddress with a KNXAutoEnumStruct (start 0, increment 1) as sender.
            // The event is invoked directly, so it needs a subscriber before the button is used.
            cellOptionsButton.ButtonClickHandler += new EventHandler<OptionsButton.OptionsButtonEventArgs>(
                    (o, e) =>
                    {
                        cellOptionsButton.Tag = true;
                        AutoEnumKNXGroupAddress.Invoke(new KNXAutoEnumStruct() { increment = 1, startAddress = 0 }, e);
                    }
                );

            cellOptionsButton.Value = _knxObjects[i].sendingAddress.addressString;
            row.Cells.Add(cellOptionsButton);

            //Column 6 = Listening addresses.
            cellText = new DataGridViewTextBoxCell();
            // Listening addresses are joined with commas, the separator that SaveThisRow and
            // CheckKNXAddresses split on. For example, "1/0/1" and "1/0/2" give "1/0/1,1/0/2". A
            // null or empty list gives an empty cell.
            if (_knxObjects[i].listeningAddresses != null && _knxObjects[i].listeningAddresses.Count > 0)
            {
                cellText.Value = "";
                foreach (GroupAddress ga in _knxObjects[i].listeningAddresses)
                {
                    if ((string)cellText.Value == "")
                    {
                        cellText.Value += ga.addressString;
                    }
                    else
                    {
                        cellText.Value += "," + ga.addressString;
                    }
                }
            }
            else
            {
                cellText.Value = "";
            }
            row.Cells.Add(cellText);

            //Column 7 to 11 = KNX flags: U, T, Ri, W, R.
            cellText = new DataGridViewTextBoxCell();
            // ReturnFlag is given the letter and two spaces for each flag. These are the texts
            // GetNextFlagValue toggles between and SaveThisRow compares against.
            cellText.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].U, "U", "  ");
            row.Cells.Add(cellText);
            cellText.ReadOnly = true;
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].T, "T", "  ");
            row.Cells.Add(cellText);
            cellText.ReadOnly = true;
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].Ri, "Ri", "  ");
            row.Cells.Add(cellText);
            cellText.ReadOnly = true;
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].W, "W", "  ");
            row.Cells.Add(cellText);
            cellText.ReadOnly = true;
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].R, "R", "  ");
            row.Cells.Add(cellText);
            cellText.ReadOnly = true;

            //Column 12 = Priority.
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo.Items.Add("0: System");
            cellCombo.Items.Add("1: Normal");
            cellCombo.Items.Add("2: Urgent");
            cellCombo.Items.Add("3: Low");
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = ConvertPriorityValueToString(_knxObjects[i].priority);
            row.Cells.Add(cellCombo);
        }

        /// <summary>
        /// Maps 0 to 3 to the combo labels. Any other value, such as 7 or -1, is shown as "3: Low".
        /// </summary>
        private string ConvertPriorityValueToString(int priority)
        {
            switch (priority)
            {
                case 0:
                    return "0: System";
                case 1:
                    return "1: Normal";
                case 2:
                    return "2: Urgent";
                case 3:
                    return "3: Low";
                default:
                    return "3: Low";
            }
        }

        /// <summary>
        /// Returns "0" when the object passes; otherwise returns the first failing message and sets
        /// firstError to the object's configID. The checks run in order: at least one flag, U or W
        /// when listening addresses exist, a sending address other than 0, and at most 32767
        /// without extended addresses. 32767 is 15/7/255, from 15 * 2048 + 7 * 256 + 255.
        /// </summary>
        internal string CheckProjectObjects(KNXComObject checkObject, ref int firstError )
        {
            //At least one flag needs to be enabled
            if(!checkObject.U && !checkObject.T && !checkObject.W && !checkObject.R && !checkObject.Ri)
            {
                firstError = checkObject.configID;
                return "Enable one KNX flag at least";
            }

            //If we configure listening addresses then this must be W or U
            if(checkObject.listeningAddresses.Count > 0 && !checkObject.W && !checkObject.U)
            {
                firstError = checkObject.configID;
                return "Flag 'U' or 'W' must be enabled if there are listening addresses configured";
            }

            //The sending address must be valid
            if (checkObject.sendingAddress.address <= 0)
            {
                firstError = checkObject.configID;
                return "Invalid Sending Address";
            }

            if (checkObject.sendingAddress.address > 32767 && !useExtendedAddresses)
            {
                firstError = checkObject.configID;
                return "Invalid Sending Address";
            }

            return "0";
        }

        /// <summary>
        /// Assigns consecutive sending addresses to the selected cells. If any cell is outside the
        /// sending column it returns false before anything changes. Cells are sorted by row index,
        /// so start 2048 with increment 16 over three rows gives 2048, 2064, 2080. Values pass
        /// through a ushort cast, and UpdateObjectInDataGridView is invoked directly, so it needs a
        /// subscriber.
        /// </summary>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> orderedList = new List<DataGridViewCell>();

            foreach (DataGridViewCell dgvCell in cellCollection)
            {
                if(dgvCell.ColumnIndex != COL_SENDING)
                {
                    return false;
                }
                orderedList.Add(dgvCell);
            }

            orderedList = orderedList.OrderBy(x => x.RowIndex).ToList();

            int newAddress = startIndex;
            for (int i = 0; i < orderedList.Count; i++)
            {
                // Cells[0] holds the 1-based ID, so subtracting 1 gives the position in
                // _knxObjects.
                int index = Convert.ToInt32(orderedList[i].OwningRow.Cells[0].Value) - 1;
                KNXComObject tempRow = _knxObjects[index];
                tempRow.sendingAddress = new GroupAddress() { address = (ushort)newAddress, addressString = JalvirixKNX.ConvertKNXAddressToString(newAddress,level,false) };
                _knxObjects[index] = tempRow;
                UpdateObjectInDataGridView.Invoke(new CellModification { colIndex = COL_SENDING, newValue = tempRow.sendingAddress.addressString, objIndex = -1, rowIndex = orderedList[i].RowIndex }, new EventArgs());
                newAddress += increment;
            }

            return true;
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
        /// Re-checks a row after the cell at indexChanged was edited and returns the same row.
        /// isCorrect is only ever set to false, so the caller must start it as true. Flag rules run
        /// only when the listening addresses are valid: clearing U clears Ri, setting Ri clears R
        /// and sets U, and setting R clears Ri. This keeps R and Ri exclusive and Ri tied to U.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            oldDataRow.Cells[COL_CONFIGID].ReadOnly = true;
            oldDataRow.Cells[COL_ENABLED].ReadOnly = false;

            if (indexChanged > 0 && indexChanged < columnsCount && oldDataRow.Cells[indexChanged].Value != null)
            {
                string tvalue = oldDataRow.Cells[indexChanged].Value.ToString();
            }

            //Check sending address
            string tempString = "";
            if (oldDataRow.Cells[COL_SENDING].Value != null)
            {
                // The cast needs the cell to hold a string. An empty cell leaves "", which is then
                // passed to ConvertStringToKNXAddress.
                tempString = (String)oldDataRow.Cells[COL_SENDING].Value;
            }
            ushort tempAddress = 0;
            if (!JalvirixKNX.ConvertStringToKNXAddress(tempString, out tempAddress))
            {
                isCorrect = false;
            }

            //Check Listening Addresses
            tempString = "";
            if (oldDataRow.Cells[COL_LISTENING].Value != null)
            {
                tempString = (String)oldDataRow.Cells[COL_LISTENING].Value;
            }

            //CropListeningAddresses field and check it
            if (!CheckKNXAddresses(tempString))
            {
                isCorrect = false;
            }
            else
            {
                if (indexChanged == COL_U)
                {
                    if (oldDataRow.Cells[COL_U].Value.ToString() == "  ")
                    {
                        oldDataRow.Cells[COL_RI].Value = "  ";
                    }
                }
                else if (indexChanged == COL_T)
                {
                }
                else if (indexChanged == COL_RI)
                {
                    if (oldDataRow.Cells[COL_RI].Value.ToString() != "  ")
                    {
                        oldDataRow.Cells[COL_R].Value = "  ";
                        oldDataRow.Cells[COL_U].Value = "U";
                    }
                    
                }
                else if (indexChanged == COL_W)
                {
                }
                else if (indexChanged == COL_R)
                {
                    if(oldDataRow.Cells[COL_R].Value.ToString() == "R")
                    {
                        oldDataRow.Cells[COL_RI].Value = "  ";
                    }
                }
            }

            //Flags can not be changed by the user, only with the cell actions
            oldDataRow.Cells[COL_R].ReadOnly = true;
            oldDataRow.Cells[COL_W].ReadOnly = true;
            oldDataRow.Cells[COL_RI].ReadOnly = true;
            oldDataRow.Cells[COL_T].ReadOnly = true;
            oldDataRow.Cells[COL_U].ReadOnly = true;
            return oldDataRow;
        }

        /// <summary>
        /// Every column allows multiselect for this protocol.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Rejects null. Accepts "" and "0" as having no listening addresses. Otherwise every
        /// comma-separated part must convert, so "1/2/3,1/2/4" passes only if both parts do.
        /// </summary>
        private bool CheckKNXAddresses(string value)
        {
            //New Listening Addresses field
            if (value == null)
            {
                return false;
            }

            if (value == "" || value == "0")
            {
                return true;
            }

            string[] tGA = value.Split(',');
            foreach (string address in tGA)
            {
                ushort tempAddress = 0;
                if (!JalvirixKNX.ConvertStringToKNXAddress(address, out tempAddress))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Adds increment to configID and externalID of every object after position offset; the
        /// object at offset itself is unchanged. Both IDs end up equal. Example: with offset 2 and
        /// increment 1, objects at positions 3 and 4 holding configID 3 and 4 become 4 and 5.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset+1; i < _knxObjects.Count; i++)
            {
                int actualID = _knxObjects[i].configID + increment;
                KNXComObject k = _knxObjects[i];
                k.configID = (short)(actualID);
                k.externalID = (short)actualID;
                _knxObjects[i] = k;
            }
        }

        /// <summary>
        /// Builds an object from a grid row without touching _knxObjects. offsetColumn shifts every
        /// COL_* index for rows whose KNX cells start later, and configID and externalID both take
        /// offsetCfgId. The result is always enabled, with updateGA 0 and no conversions; isError
        /// marks it fixed and virtual. The DPT and priority cells must hold values.
        /// </summary>
        internal KNXComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            KNXComObject objStruct = new KNXComObject();

            string dptString = "";
            if (row.Cells[COL_DESCRIPTION + offsetColumn].Value == null)
            {
                objStruct.description = dptString;
            }
            else
            {
                objStruct.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            }

            dptString = "";
            if (row.Cells[COL_VALUES + offsetColumn].Value == null)
            {
                objStruct.allowedValues = dptString;
            }
            else
            {
                objStruct.allowedValues = row.Cells[COL_VALUES + offsetColumn].Value.ToString();
            }

            objStruct.configID = (short)(offsetCfgId);
            objStruct.externalID = (short)(objStruct.configID);
            objStruct.dpt = JalvirixKNX.ConvertStringToDPTValue(row.Cells[COL_DPT + offsetColumn].Value.ToString());

            dptString = "";
            if (row.Cells[COL_SENDING + offsetColumn].Value != null)
            {
                dptString = row.Cells[COL_SENDING + offsetColumn].Value.ToString();
            }
            JalvirixKNX.ConvertStringToKNXAddress(dptString, out objStruct.sendingAddress.address);
            objStruct.sendingAddress.addressString = dptString;

            dptString = "";
            if (row.Cells[COL_LISTENING + offsetColumn].Value != null)
            {
                dptString = row.Cells[COL_LISTENING + offsetColumn].Value.ToString();
            }
            objStruct.listeningAddresses = JalvirixKNX.ExtractGroupAddress(dptString, ',');

            objStruct.U = (string)row.Cells[COL_U + offsetColumn].Value == "U";
            objStruct.T = (string)row.Cells[COL_T + offsetColumn].Value == "T";
            objStruct.Ri = (string)row.Cells[COL_RI + offsetColumn].Value == "Ri";
            objStruct.W = (string)row.Cells[COL_W + offsetColumn].Value == "W";
            objStruct.R = (string)row.Cells[COL_R + offsetColumn].Value == "R";
            objStruct.commEnabled = true;
            objStruct.updateGA = 0;
            objStruct.priority = JalvirixKNX.GetPriorityFromString(row.Cells[COL_PRIORITY + offsetColumn].Value.ToString());
            objStruct.filterIDs = new List<ConversionID>();
            objStruct.operationIDs = new List<ConversionID>();
            if (isError)
            {
                objStruct.isFixed = true;
                objStruct.isVirtual = true;
            }
            else
            {
                objStruct.isFixed = false;
                objStruct.isVirtual = false;
            }

            return objStruct;
        }

        /// <summary>
        /// The write button is enabled only when the object at this position in _knxObjects has the
        /// W flag.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            //Button only enabled if the object can write
            if (!_knxObjects[index].W)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Toggles a flag cell: any non-blank text becomes two spaces, and two spaces become the
        /// letter for that column. For example, ("  ", COL_RI) gives "Ri" and ("Ri", COL_RI) gives
        /// "  ". A column that is not one of the five flags gives two spaces.
        /// </summary>
        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            if (actualValue != "  ")
            {
                return "  ";
            }
            else
            {
                if (flagIndex == COL_U)
                {
                    return "U";
                }
                else if (flagIndex == COL_R)
                {
                    return "R";
                }
                else if (flagIndex == COL_RI)
                {
                    return "Ri";
                }
                else if (flagIndex == COL_W)
                {
                    return "W";
                }
                else if (flagIndex == COL_T)
                {
                    return "T";
                }
                return "  ";
            }
        }

        /// <summary>
        /// Appends ten default indices shifted by offset to visibleCols without clearing it. The
        /// enabled, allowed-values and priority columns are left out.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            //Default visible columns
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
        /// No per-value check here; every cell value is accepted.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Only the ID column reports numeric sorting; every other column returns false.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every value is accepted, and errorMessage is always empty.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, Object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
