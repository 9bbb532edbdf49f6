/*
 * Keeps the KNX HVAC internal-protocol configuration for the editor and turns it into project XML,
 * grid rows and a binary XBL node. Objects live in _knxObjects, which is filled from project XML,
 * from Modbus signal-file imports or through CreateKNXObject, edited through grid rows
 * (PopulateRow, CheckThisRow, SaveThisRow) and written back by GetXMLProtocol. The binary build
 * reads _enabledKnxObjects instead: CreateInternalXBLNode first builds a sorted group-address
 * table, then associations that point into it by 1-based index, and com-object and config arrays
 * that follow the same object order. Change-of-value lines identify an object by its 1-based
 * position in that enabled list and carry the address as four hex digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace QuameTix.Protocols.KNX.Internal.HVAC
{
    public class InternalKnx_Hvac : InternalProtocol
    {
        #region PUBLIC_MEMBERS
        /// <summary>
        /// Raised from the sending-address cell button that PopulateRow creates, with a
        /// KnxAutoEnumStruct (start 0, increment 1) passed as the sender and the button's event
        /// args.
        /// </summary>
        public event EventHandler AutoEnumKNXGroupAddress;
        /// <summary>
        /// Raised once per enumerated cell by AutoEnumGroupAddresses, with a CellModificationModel
        /// as the sender that carries the grid row, the column and the new address text.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;

        /// <summary>
        /// Raised by ParseProtocolXML with the DefaultGA XmlNode as the sender, and only when that
        /// node exists.
        /// </summary>
        public event EventHandler ParseDefaultGANode;

        /// <summary>
        /// These constants repeat the public COL_ fields because C# case labels must be
        /// compile-time constants, as in the switch of CheckAllowedValue. The other methods index
        /// cells through the public fields, so both sets need the same numbers, 0 to 12, in the
        /// column order of GetInternalCols.
        /// </summary>
        private const int _COL_CONFIGID = 0;
        private const int _COL_ENABLED = 1;
        private const int _COL_DESCRIPTION = 2;
        private const int _COL_VALUES = 3;
        private const int _COL_DPT = 4;
        private const int _COL_SENDING = 5;
        private const int _COL_LISTENING = 6;
        private const int _COL_U = 7;
        private const int _COL_T = 8;
        private const int _COL_RI = 9;
        private const int _COL_W = 10;
        private const int _COL_R = 11;
        private const int _COL_PRIORITY = 12;

        /// <summary>
        /// Cell indexes used by the grid methods. They are public and writable, but
        /// CheckAllowedValue still switches on the private constants, so changing a value here
        /// without the matching constant makes validation and editing look at different columns.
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

        public List<KnxComObject> _knxObjects; // List with all the objects configured in the form
        public List<KnxComObject> _enabledKnxObjects; // The list with "enabled" objects (those that are actually sent to the box)
        public List<KnxComObject> _knxObjectsForRestore; // Backup list used when changing objects types

        /// <summary>
        /// Must equal the number of columns GetInternalCols returns and the number of cells
        /// PopulateRow adds; CheckThisExcelRow rejects a row with any other cell count.
        /// </summary>
        public int columnsCount = 13;

        /// <summary>
        /// Incremented by ParseKNXObjects and by the two Modbus imports for each object they add;
        /// CreateKNXObject leaves it unchanged.
        /// </summary>
        public int objectsCount = 0;
        public int maxObjects = -1; // No limit by default
        public int maxGAddress = -1; // No limit by default
        public int maxAssociations = -1; // No limit by default

        /// <summary>
        /// Rebuilt by MountGroupAddressesObject as a list without duplicate addresses, sorted by
        /// address. CreateAssociation turns positions in this list into 1-based indexes, so the
        /// list must be built from the same enabled objects before associations are made.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        /// <summary>
        /// Rebuilt by MountAssociationsObject. Each entry pairs a 1-based index into
        /// _groupAddresses with a 1-based position in _enabledKnxObjects.
        /// </summary>
        public List<Association> _associations;
        #endregion

        #region PRIVATE_MEMBERS
        // KNX IDs
        readonly string _myTabName = "KNX";
        /// <summary>
        /// Returned by GetPrefix; the change-of-value methods build and read the literal "0KX:"
        /// form rather than this field.
        /// </summary>
        readonly string _myPrefix = "KX";
        /// <summary>
        /// Written into the XBL node as two bytes after a cast to ushort, so only values from 0 to
        /// 65535 come through unchanged.
        /// </summary>
        public int physicalAddress;
        /// <summary>
        /// Only the first four UTF-8 bytes of each key go into the XBL authentication node; longer
        /// text is cut off there, and shorter text makes the block copy throw.
        /// </summary>
        public string key1;
        /// <summary>
        /// Read from the optional UseExtendedAddresses element, and false when it is absent. When
        /// it is false, CheckProjectObjects rejects sending addresses above 32767.
        /// </summary>
        public bool useExtendedAddresses = false;
        public OperatingMode operatingModeConfig = null;
        public KnxTempSensor tempSensorConfig = null;
        public FanSpeed fanSpeedConfig = null;
        public VanePosition vanePositionConfig = null;
        /// <summary>
        /// Written as a two-byte value at the start of the interface-objects node.
        /// </summary>
        public short manufacturerID = 119;
        /// <summary>
        /// The lengths 10, 5 and 5 match the lengths CreateInterfaceObjectsNode declares for these
        /// nodes, so a replacement array of another size would disagree with its declared length.
        /// </summary>
        public byte[] orderInfo = new byte[10];
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];

        public string key2;
        public string key3;

        /// <summary>
        /// Reference to my form, because I'll need to access to its controls
        /// </summary>
        private frmInternalKNX_HVAC _myForm;

        // Max string length for KNX datagridview editable cells
        public const int MAX_STRING_LENGTH = 128;
        #endregion
        #region KNX_COLUMNS_INFO
        /// <summary>
        /// Built once by InitializeDataColumns from the constructor. GetInternalCols hands out
        /// these same instances on every call.
        /// </summary>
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
        #endregion
        #region PUBLIC_METHODS
        /// <summary>
        /// With initializeForm false, _myForm stays null until GetMyForm runs. _knxObjects and
        /// _associations start empty, while _enabledKnxObjects and _groupAddresses stay null until
        /// they are assigned or rebuilt.
        /// </summary>
        public InternalKnx_Hvac(bool initializeForm = true, DPTSpecificSelection dptSelection = DPTSpecificSelection.COMMON)
        {
            if (initializeForm)
            {
                _myForm = new frmInternalKNX_HVAC();
            }

            _knxObjects = new List<KnxComObject>();
            _associations = new List<Association>();
            // The DPT selection is stored through JalvirixKnx rather than on this instance.
            JalvirixKnx.dptSpecificSelection = dptSelection;

            // The columns must exist before GetInternalCols is called, because it returns the
            // fields without creating them.
            InitializeDataColumns();
        }

        public override Form GetMyForm()
        {
            // Each call creates a new form and replaces any form created by the constructor.
            _myForm = new frmInternalKNX_HVAC();
            return _myForm;
        }

        /// <summary>
        /// To parse the internal tab in form
        /// </summary>
        /// <param name="node"></param>
        internal void ParseProtocolXML(System.Xml.XmlNode node)
        {
            // IndAddress and Keys with its Key1, Key2 and Key3 attributes are required. A missing
            // node or attribute throws NullReferenceException, and IndAddress text that is not an
            // integer throws FormatException.
            physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);
            key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;

            // The element is optional, and absence resets the flag to false rather than keeping an
            // earlier value.
            if (node.SelectSingleNode("UseExtendedAddresses") != null)
                useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            else
                useExtendedAddresses = false;

            tempSensorConfig = new KnxTempSensor();
            fanSpeedConfig = new FanSpeed();
            vanePositionConfig = new VanePosition();
            // The final settings come from these four constructors that take child nodes; a
            // missing child passes null to its constructor.
            operatingModeConfig = new OperatingMode(node.SelectSingleNode("OperatingMode"));
            tempSensorConfig = new KnxTempSensor(node.SelectSingleNode("TemperatureSensor"));
            fanSpeedConfig = new FanSpeed(node.SelectSingleNode("FanSpeed"));
            vanePositionConfig = new VanePosition(node.SelectSingleNode("VanePosition"));

            System.Xml.XmlNodeList _objects = node.SelectNodes("KNXObject");
            // Objects are appended without clearing _knxObjects, so parsing a second node adds its
            // objects after those already loaded.
            ParseKNXObjects(_objects);

            // Get the DefaultGA node
            System.Xml.XmlNode defaultGANode = node.SelectSingleNode("DefaultGA");
            if (defaultGANode != null)
            {
                // The handler gets the DefaultGA node as its sender; with no subscriber nothing
                // happens.
                ParseDefaultGANode?.Invoke(defaultGANode, new EventArgs());
            }

        }

        /// <summary>
        /// To store all the internal tab in xml data
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        internal System.Xml.XmlElement GetXMLProtocol(System.Xml.XmlElement node, System.Xml.XmlDocument xDoc)
        {
            // Physical address
            System.Xml.XmlElement element = xDoc.CreateElement("IndAddress");
            element.InnerText = physicalAddress.ToString();
            node.AppendChild(element);

            // Keys
            element = xDoc.CreateElement("Keys");
            element.SetAttribute("Key1", key1);
            element.SetAttribute("Key2", key2);
            element.SetAttribute("Key3", key3);
            node.AppendChild(element);
            System.Xml.XmlElement tempElement = xDoc.CreateElement("UseExtendedAddresses");
            tempElement.InnerText = useExtendedAddresses.ToString();
            node.AppendChild(tempElement);

            // The four settings objects must be set, by ParseProtocolXML or by the caller, before
            // this runs, because their ToXML is called directly and they start out null.
            node.AppendChild(operatingModeConfig.ToXML(xDoc));
            node.AppendChild(tempSensorConfig.ToXML(xDoc));
            node.AppendChild(fanSpeedConfig.ToXML(xDoc));
            node.AppendChild(vanePositionConfig.ToXML(xDoc));

            // Objects are written through their own ToXML in list order rather than through
            // CreateObjectNode. No DefaultGA element is written here.
            foreach (KnxComObject obj in _knxObjects)
            {
                node.AppendChild(obj.ToXML(xDoc));
            }

            // The node passed in is returned after the children are appended to it, so the caller
            // gets its own element back.
            return node;
        }

        /// <summary>
        /// To load the KNX objects stored in xml data
        /// </summary>
        /// <param name="_objects"></param>
        internal void ParseKNXObjects(System.Xml.XmlNodeList _objects)
        {
            // Each KNXObject node becomes one KnxComObject appended to _knxObjects, and
            // objectsCount grows by one per node.
            foreach (System.Xml.XmlNode objectNode in _objects)
            {
                _knxObjects.Add(new KnxComObject(objectNode));
                objectsCount++;
            }
        }

        /// <summary>
        /// To create the xml node of one KNX object
        /// </summary>
        /// <param name="i"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        internal System.Xml.XmlElement CreateObjectNode(int i, System.Xml.XmlDocument xDoc)
        {
            // i is a position in _knxObjects, not a ConfigID; a position outside the list throws
            // ArgumentOutOfRangeException.
            KnxComObject knxObject = _knxObjects[i];

            System.Xml.XmlElement objectElement = xDoc.CreateElement("KNXObject");
            // The same ConfigID is written both as the ID attribute and as the IdxConfig element
            // below.
            objectElement.SetAttribute("ID", knxObject.ConfigID.ToString());

            System.Xml.XmlElement element = xDoc.CreateElement("Description");
            element.InnerText = knxObject.Description;
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("AllowedValues");
            element.InnerText = knxObject.AllowedValues;
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("Active");
            element.InnerText = knxObject.Enabled.ToString();
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("DPT");
            // The DPT is stored as its numeric Value, not as the text shown in the grid combo.
            element.SetAttribute("Value", knxObject.Dpt.Value.ToString());
            objectElement.AppendChild(element);

            // Sending address
            element = xDoc.CreateElement("SendingAddress");
            // Both the numeric address and the text as entered are stored. When parsing failed,
            // CreateKNXObject stores address 0, and the text is then the only copy of the user's
            // entry.
            element.SetAttribute("Value", knxObject.SendingGA.Address.ToString());
            element.SetAttribute("String", knxObject.SendingGA.AddressString);
            objectElement.AppendChild(element);

            // Listening addresses
            element = xDoc.CreateElement("ListeningAddresses");
            // One Address child per listening address; an empty list still writes an empty
            // ListeningAddresses element.
            foreach (GroupAddress listeningGA in knxObject.ListeningGAList)
            {
                System.Xml.XmlElement addressElement = xDoc.CreateElement("Address");
                addressElement.SetAttribute("Value", listeningGA.Address.ToString());
                addressElement.SetAttribute("String", listeningGA.AddressString);
                element.AppendChild(addressElement);
            }
            objectElement.AppendChild(element);

            // Flags
            element = xDoc.CreateElement("Flags");
            element.SetAttribute("U", knxObject.U.ToString());
            element.SetAttribute("T", knxObject.T.ToString());
            element.SetAttribute("Ri", knxObject.Ri.ToString());
            element.SetAttribute("W", knxObject.W.ToString());
            element.SetAttribute("R", knxObject.R.ToString());
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("Priority");
            element.InnerText = knxObject.Priority.ToString();
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("UpdateGA");
            element.InnerText = knxObject.UpdateGA.ToString();
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("IdxExternal");
            element.InnerText = knxObject.ExternalID.ToString();
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("IdxConfig");
            element.InnerText = knxObject.ConfigID.ToString();
            objectElement.AppendChild(element);

            // Conversions as "index,inverted" pairs separated by ';'
            element = xDoc.CreateElement("IdxOperations");
            // For example, operations with index 3 not inverted and index 7 inverted give
            // "3,0;7,1", and an empty list gives an empty string.
            element.InnerText = string.Join(";", knxObject.OperationIDs.Select(x => x.ConversionIndex + (x.IsInverted ? ",1" : ",0")));
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("IdxFilters");
            element.InnerText = string.Join(";", knxObject.FilterIDs.Select(x => x.ConversionIndex + (x.IsInverted ? ",1" : ",0")));
            objectElement.AppendChild(element);

            element = xDoc.CreateElement("Virtual");
            // The Status, Fixed and General attributes store IsVirtual, IsFixed and IsGeneral,
            // which the imports set for alarm rows and ExtractObjectInfoFromRow sets for error
            // rows.
            element.SetAttribute("Status", knxObject.IsVirtual.ToString());
            element.SetAttribute("Fixed", knxObject.IsFixed.ToString());
            element.SetAttribute("General", knxObject.IsGeneral.ToString());
            objectElement.AppendChild(element);

            return objectElement;
        }

        /// <summary>
        /// To create a internal datagridview colums needed in this protocol
        /// </summary>
        /// <returns></returns>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            // The order here has to match the COL_ indexes and the order in which PopulateRow adds
            // cells: config ID, enabled, description, allowed values, DPT, sending, listening,
            // then the U, T, Ri, W and R flags and priority.
            return new List<DataGridViewColumn>
            {
                ch_configId, ch_active, ch_Description, ch_allowedValues, ch_DPT, ch_group, ch_addressGroup,
                ch_u, ch_t, ch_ri, ch_w, ch_r, ch_priority
            };

        }
        /// <summary>
        /// Initializa the columns sizes and types which are different from base class
        /// </summary>
        public void InitializeDataColumns()
        {
            // These template cells are shared. The txt instance backs several text columns and btn
            // backs all five flag columns, so a change made to one template object shows up in
            // every column that uses it.
            DataGridViewCell txt = new DataGridViewTextBoxCell();
            DataGridViewCell img = new DataGridViewImageCell();
            DataGridViewCell textBoxReadOnly = new DataGridViewTextBoxCell();
            DataGridViewCell btn = new DataGridViewButtonCell();
            DataGridViewCell comboCell = new DataGridViewComboBoxCell();
            DataGridViewCell checkCell = new DataGridViewCheckBoxCell();

            // Set widths
            ch_configId = new DataGridViewColumn();

            ch_configId.Name = Properties.Resources.knx_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            // ValueType uint, together with SortByNumber returning true only for this column,
            // sorts the index column by number rather than as text.
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = txt;
            ch_configId.ToolTipText = Properties.Resources.knx_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = checkCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_Description = new DataGridViewTextBoxColumn();
            ch_Description.Name = Properties.Resources.knx_description;
            ch_Description.Width = 100;
            ch_Description.MaxInputLength = 5;
            ch_Description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_Description.CellTemplate = txt;
            ch_Description.ToolTipText = Properties.Resources.knx_descriptionTooltip;

            ch_allowedValues = new DataGridViewTextBoxColumn();
            ch_allowedValues.Name = Properties.Resources.knx_allowedValues;
            ch_allowedValues.Width = 100;
            ch_allowedValues.MaxInputLength = 5;
            ch_allowedValues.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_allowedValues.CellTemplate = txt;
            ch_allowedValues.ToolTipText = Properties.Resources.knx_allowedValuesTooltip;

            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = Properties.Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_DPT.CellTemplate = comboCell;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = Properties.Resources.knx_dptTooltip;

            ch_group = new DataGridViewColumn();
            ch_group.Name = Properties.Resources.knx_sending;
            ch_group.Width = 100;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = txt;
            ch_group.ToolTipText = Properties.Resources.knx_sendingTooltip;

            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = Properties.Resources.knx_listening;
            ch_addressGroup.Width = 130;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = txt;
            ch_addressGroup.ToolTipText = Properties.Resources.knx_listeningTooltip;

            // The U column is the only flag column built with DataGridViewDisableButtonColumn.
            // Like the other flag columns it is read-only, so its value changes only through code
            // such as CheckThisRow and GetNextFlagValue.
            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = Properties.Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_u.CellTemplate = btn;
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = Properties.Resources.knx_UTooltip;

            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = Properties.Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = btn;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = Properties.Resources.knx_TTooltip;

            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = Properties.Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = btn;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = Properties.Resources.knx_RiTooltip;

            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = Properties.Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = btn;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = Properties.Resources.knx_WTooltip;

            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = Properties.Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = btn;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = Properties.Resources.knx_RTooltip;

            ch_priority = new DataGridViewColumn();
            ch_priority.Name = Properties.Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = comboCell;
            ch_priority.ReadOnly = false;
            // The priority column exists and is validated, but it is hidden by default.
            ch_priority.Visible = false;
            ch_priority.ToolTipText = Properties.Resources.knx_priorityTooltip;

        }
        /// <summary>
        /// For changing from Cfg_2.0 to Cfg_3.0, because Cfg_2.0 uses V4 EIS values, parse this.
        /// </summary>
        /// <param name="signalsFile"></param>
        internal void ParseKNXObjectsFromV4(string signalsFile, string externalName)
        {
            // Only "Modbus" starts an import. "Modbus_TCP" and any other name leave the object
            // list unchanged; the public ParseObjectsFromModbusTCPProject takes the TCP node list,
            // which this method has no way to pass on.
            switch (externalName)
            {
                case "Modbus":
                    ParseObjectsFromModbusRTUProject(signalsFile);
                    break;
                case "Modbus_TCP":
                    break;
            }
        }

        /// <summary>
        /// Modbus RTU conversion
        /// </summary>
        /// <param name="signalsFile"></param>
        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile);

            int totalObjects = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 4; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');

                string description = values[6];
                // Only the part before the first "-" is parsed as a number. A cell "5-xyz" gives
                // 5, which is then cast to V4EisValue to look up the default DPT text.
                int objectTypeIndex = Convert.ToInt32(values[7].Split('-')[0]);

                string sendingGA = values[8];
                string listeningGA = values[9];
                bool w = values[_COL_W].Contains("R");
                bool r = values[_COL_R].Contains("W");
                bool t = values[_COL_PRIORITY].Contains("T");
                bool u = values[13].Contains("U");
                bool active = values[14].Contains("1");
                string dptString = JalvirixKnx.GetDPTDefaultFromEIS((V4EisValue)objectTypeIndex);

                // Probably, it is an alarm. If it isn't alarm type 3 DPT, it is too much likely
                if (values[2].StartsWith("0"))
                {
                    // Rows whose third column starts with "0" get the fixed "1.005: alarm" DPT
                    // instead of the EIS default and are created fixed and virtual. ConfigID and
                    // ExternalID both take the current list count, so imported objects number on
                    // from any that already exist.
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, "1.005: alarm", description, u, t,
                        false, r, w, active, 3, 0, 0, sendingGA, listeningGA, true, true, false, "", -1, false);
                }
                else
                {
                    // Ordinary rows use the DPT derived from the EIS type, priority 3, type 0 and
                    // update index 0, and they are neither fixed, virtual nor general.
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, dptString, description, u, t,
                        false, r, w, active, 3, 0, 0, sendingGA, listeningGA, false, false, false);
                }

                // Counted here because CreateKNXObject does not touch objectsCount.
                objectsCount++;
            }

        }
        /// <summary>
        /// Modbus TCP
        /// </summary>
        /// <param name="signalsFile"></param>
        /// <param name="tcpNodes"></param>
        public void ParseObjectsFromModbusTCPProject(string signalsFile,
            List<QuameTix.Protocols.MB.MbmTcpNode> tcpNodes = null)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile);
            // Without a node list, every row whose slave ID is 1 or more fails the range check
            // below and is skipped, so nothing is imported.
            if (tcpNodes == null)
            {
                tcpNodes = new List<QuameTix.Protocols.MB.MbmTcpNode>();
            }

            int totalObjects = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 5; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');

                Boolean errorInObj = false;
                string description = values[7];
                int objectTypeIndex =
                    Convert.ToInt32(values[8].Split('-')[0]);

                string sendingGA = values[9];
                string listeningGA = values[_COL_W];
                bool r = values[_COL_R].Contains("R");
                bool w = values[_COL_PRIORITY].Contains("W");
                bool t = values[13].Contains("T");
                bool u = values[14].Contains("U");
                bool active = values[15].Contains("1");
                string dptString = JalvirixKnx.GetDPTDefaultFromEIS((V4EisValue)objectTypeIndex);
                int slaveId = Convert.ToInt32(values[1]);

                // slaveId in the file is 1-based. An ID beyond tcpNodes marks the row as an error,
                // and the row is skipped rather than aborting the import.
                if (slaveId - 1 >= tcpNodes.Count)
                {
                    // Indicate conversion error and continue
                    errorInObj = true;
                }

                int slaveIndex = -1;
                // The slave index column must parse as an integer, and the slave ID must fall
                // inside tcpNodes; otherwise the row is only marked as an error.
                if (int.TryParse(values[2], out slaveIndex) && ((slaveId - 1) < tcpNodes.Count))
                {
                    int index = tcpNodes[slaveId - 1].ContainedDevices.FindIndex(x => (x.SlaveIndex == slaveIndex));
                }
                else
                {
                    // Indicate conversion error and continue
                    errorInObj = true;
                }

                // Rows starting with "0" in column 3 are skipped here, whereas the RTU import
                // turns them into alarm objects. Rows marked as errors are dropped without a
                // message, and only created objects raise objectsCount.
                if (!values[3].StartsWith("0") && !errorInObj)
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, dptString, description, u, t,
                        false, w, r, active, 3, 0, 0, sendingGA, listeningGA, false, false, false);

                    objectsCount++;
                }



            }
        }

        /// <summary>
        /// To check grid row info before validating row
        /// </summary>
        /// <param name="tempRow"></param>
        /// <returns></returns>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // The checks run in column order and return at the first failure; errorMessage is
            // always left empty. A cell whose Value is null throws NullReferenceException at its
            // ToString call instead of returning ERROR.
            int o;
            errorMessage = "";
            // Check columns count
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }

            // Check config id
            if (!Int32.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out o))
            {
                return RowValidation.ERROR;
            }
            // Check DPT
            if (!JalvirixKnx.IsValidDPT(tempRow.Cells[COL_DPT].Value.ToString()))
            {
                return RowValidation.ERROR;
            }
            // Check sending column
            ushort outa;
            if (!JalvirixKnx.ConvertStringToKNXAddress(tempRow.Cells[COL_SENDING].Value.ToString(), out outa))
            {
                return RowValidation.ERROR;
            }
            // Check listening column
            if (!JalvirixKnx.ValidKNXAddresses(tempRow.Cells[COL_LISTENING].Value.ToString()))
            {
                return RowValidation.ERROR;
            }
            // Check flag columns
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_U].Value.ToString(), JalvirixKnx.UFlagString))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_T].Value.ToString(), JalvirixKnx.TFlagString))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_RI].Value.ToString(), JalvirixKnx.RiFlagString))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_W].Value.ToString(), JalvirixKnx.WFlagString))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), JalvirixKnx.RFlagString))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKnx.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), JalvirixKnx.RFlagString))
            {
                return RowValidation.ERROR;
            }
            // Check priority column
            if (JalvirixKnx.GetPriorityFromString(tempRow.Cells[COL_PRIORITY].Value.ToString()) == -1)
            {
                return RowValidation.ERROR;
            }

            return RowValidation.OK;

        }

        /// <summary>
        /// To create a new KNX Protocol object
        /// </summary>
        /// <param name="idxConfig"></param>
        /// <param name="idxExternal"></param>
        /// <param name="dptString"></param>
        /// <param name="description"></param>
        /// <param name="U"></param>
        /// <param name="T"></param>
        /// <param name="Ri"></param>
        /// <param name="W"></param>
        /// <param name="R"></param>
        /// <param name="enabled"></param>
        /// <param name="priority"></param>
        /// <param name="type"></param>
        /// <param name="updateGA"></param>
        /// <param name="sendingAddress"></param>
        /// <param name="listeningAddress"></param>
        /// <param name="allowedValues"></param>
        public void CreateKNXObject(int idxConfig, int idxExternal, string dptString, string description,
            bool U, bool T, bool Ri, bool W, bool R, bool enabled, int priority, int type, int updateGA,
            string sendingAddress, string listeningAddress, bool isFixed, bool isVirtual, bool isGeneral, string allowedValues = "",
            int conversionID = -1, bool conversionInverted = false)
        {
            // The new object is appended to _knxObjects. Callers choose idxConfig, usually the
            // current count, and update objectsCount themselves.
            KnxComObject tempObject = new KnxComObject();
            tempObject.Description = description;
            tempObject.AllowedValues = allowedValues;
            // Both IDs are narrowed to short, so indexes above 32767 wrap; for example 40000
            // becomes -25536.
            tempObject.ConfigID = (short)idxConfig;
            tempObject.ExternalID = (int)idxExternal;
            tempObject.Dpt = JalvirixKnx.ConvertStringToDPTValue(dptString);
            tempObject.U = U;
            tempObject.T = T;
            tempObject.Ri = Ri;
            tempObject.W = W;
            tempObject.R = R;
            tempObject.Enabled = enabled;
            tempObject.Priority = priority;
            tempObject.UpdateGA = (short)updateGA;
            tempObject.ListeningGAList = new List<GroupAddress>();
            tempObject.OperationIDs = new List<ConversionId>();
            tempObject.FilterIDs = new List<ConversionId>();

            // A conversionID of -1 means no operation. Any other value is added as the only
            // operation entry with the given inversion, and the filter list stays empty.
            if (conversionID != -1)
            {
                ConversionId newId = new ConversionId();
                newId.ConversionIndex = (short)conversionID;
                newId.IsInverted = conversionInverted;
                tempObject.OperationIDs.Add(newId);
            }

            tempObject.ConversionID = 255;

            // Sending Group Address creation
            GroupAddress gaSending = new GroupAddress();

            ushort outa = 1;

            // An address that cannot be parsed is stored as address 0, which CheckProjectObjects
            // reports as invalid, while the text as entered is kept.
            if (JalvirixKnx.ConvertStringToKNXAddress(sendingAddress, out outa))
            {
                gaSending.Address = outa;
            }
            else
            {
                gaSending.Address = 0;
            }

            gaSending.AddressString = sendingAddress;
            tempObject.SendingGA = gaSending;

            tempObject.ListeningGAList = new List<GroupAddress>();

            // An empty string leaves an empty listening list; any other text is split on commas by
            // ExtractGroupAddress.
            if (listeningAddress != "")
            {
                tempObject.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAddress, ',');
            }

            tempObject.FilterIDs = new List<ConversionId>();
            tempObject.ConversionID = 255;

            // For FANP
            tempObject.IsFixed = isFixed;
            // For FANP
            tempObject.IsVirtual = isVirtual;
            // For FANP
            tempObject.IsGeneral = isGeneral;

            _knxObjects.Add(tempObject);
        }
        /// <summary>
        /// To save current datarow to an object in project
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="rowIndex"></param>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // The row is applied to a copy of the existing object, so fields the grid does not
            // show (ExternalID, UpdateGA, conversions and the fixed, virtual and general marks)
            // are carried over unchanged. rowIndex is the position in _knxObjects.
            KnxComObject temporalObject = new KnxComObject(_knxObjects[rowIndex]);

            // The grid shows ConfigID + 1, so a cell value of "5" is stored as ConfigID 4.
            int index = Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1;

            temporalObject.ConfigID = (short)index;

            // Convert.ToBoolean returns false for a null cell value, so an empty check box saves
            // the object as disabled.
            temporalObject.Enabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            string value = "";

            if (tempDataRow.Cells[COL_DESCRIPTION].Value == null)
            {
                temporalObject.Description = value;
            }
            else
            {
                temporalObject.Description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            }

            value = "";
            if (tempDataRow.Cells[COL_VALUES].Value == null)
            {
                temporalObject.AllowedValues = value;
            }
            else
            {
                temporalObject.AllowedValues = tempDataRow.Cells[COL_VALUES].Value.ToString();
            }

            temporalObject.Dpt = JalvirixKnx.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());

            value = "";
            if (tempDataRow.Cells[COL_SENDING].Value != null)
            {
                value = tempDataRow.Cells[COL_SENDING].Value.ToString();
            }

            // The typed text is kept next to the parsed address, so an entry that cannot be parsed
            // still shows again when the row is reloaded.
            temporalObject.SendingGA.AddressString = value;

            ushort ga = 0;
            JalvirixKnx.ConvertStringToKNXAddress(value, out ga);
            temporalObject.SendingGA.Address = ga;

            temporalObject.SendingGA.AddressString = value;


            value = "";
            if (tempDataRow.Cells[COL_LISTENING].Value != null)
            {
                value = tempDataRow.Cells[COL_LISTENING].Value.ToString();
            }

            temporalObject.ListeningGAList = JalvirixKnx.ExtractGroupAddress(value, ',');

            // A flag is set only when its cell holds exactly the matching flag string; the "  "
            // off marker or an empty cell gives false.
            temporalObject.U = ((string)tempDataRow.Cells[COL_U].Value == JalvirixKnx.UFlagString);
            temporalObject.T = ((string)tempDataRow.Cells[COL_T].Value == JalvirixKnx.TFlagString);
            temporalObject.Ri = ((string)tempDataRow.Cells[COL_RI].Value == JalvirixKnx.RiFlagString);
            temporalObject.W = ((string)tempDataRow.Cells[COL_W].Value == JalvirixKnx.WFlagString);
            temporalObject.R = ((string)tempDataRow.Cells[COL_R].Value == JalvirixKnx.RFlagString);
            // The priority cell must hold a value, because ToString on null throws here.
            temporalObject.Priority = JalvirixKnx.GetPriorityFromString(tempDataRow.Cells[COL_PRIORITY].Value.ToString());

            // The list slot is replaced with the edited copy rather than the old object being
            // changed in place.
            _knxObjects[rowIndex] = temporalObject;
        }

        /// <summary>
        /// To create an Xbl node with all internal specific data
        /// </summary>
        /// <param name="internalNode"></param>
        /// <param name="messageError"></param>
        /// <returns></returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            messageError = "";
            try
            {
                // Physical address node
                XblNode physicalAddressNode = new XblNode(6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)physicalAddress)));

                byte[] valueHex = new byte[12];
                // Each key fills four bytes of the 12-byte block. For example "ABCDEFG" gives only
                // "ABCD", and a key shorter than four bytes, or a null key, throws and ends in the
                // catch below.
                System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key1), 0, valueHex, 0, 4);
                System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key2), 0, valueHex, 4, 4);
                System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key3), 0, valueHex, 8, 4);
                XblNode authKeyNode = new XblNode(7, (uint)valueHex.Length, valueHex);

                // Interface Objects Node
                XblNode interfaceObjectsNode = CreateInterfaceObjectsNode();

                // Group Addresses node
                XblNode gaNode = CreateGroupAddressesNode();

                // Com Objects node
                XblNode comObjectsNode = JalvirixKnx.CreateComObjectsNode(_enabledKnxObjects);

                // Association Node
                XblNode associationNode = CreateKNXAssocsNode();

                // KNX Config node
                XblNode configNode = CreateKNXConfigNode();

                // The container starts with length 0 and no data; its real length is set only
                // after all children are added.
                internalNode = new XblNode(4, 0, null, true);
                internalNode.Items.Add(physicalAddressNode);
                internalNode.Items.Add(authKeyNode);
                internalNode.Items.Add(interfaceObjectsNode);
                internalNode.Items.Add(gaNode);
                internalNode.Items.Add(comObjectsNode);
                internalNode.Items.Add(associationNode);
                internalNode.Items.Add(configNode);

                // Recalculate all the data
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);
                return true;

            }
            catch (Exception ex)
            {
                // Any failure in the build, such as a short key or a null enabled list, is logged
                // and turned into a false result with internalNode null and a resource error
                // message.
                JalvirixLog.WriteError(ex);
                internalNode = null;
                messageError = Properties.Resources.error_createInternalXBLNode;
                return false;
            }
        }

        internal bool CheckMinimumObjectEnabled()
        {
            // A null or empty list gives false, and one enabled object is enough for true.
            if (_knxObjects != null)
            {
                if (_knxObjects.Exists(x => (x.Enabled == true)))
                {
                    return true;
                }
            }
            return false;
        }

        private XblNode CreateKNXConfigNode()
        {
            XblNode configNode = new XblNode(12, 0, null, true);
            // One array element per enabled object, in list order, so element i describes the
            // object that associations call com object i + 1.
            XblArray knxConfigArray = new XblArray(1, 0, null, true, _enabledKnxObjects.Count);

            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                knxConfigArray.items[i] = new List<XblElement>();

                byte[] dataValue = new byte[2];
                // Each element carries the DPT value, the update index and the external ID in two
                // bytes each, except for the trim below, followed by one conversion byte.
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(this._enabledKnxObjects[i].Dpt.Value)), 0, dataValue, 0, 2);
                XblNode DPTvalue = new XblNode(1, (uint)dataValue.Length, dataValue);
                knxConfigArray.items[i].Add(DPTvalue);

                dataValue = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this._enabledKnxObjects[i].UpdateGA)), 0, dataValue, 0, 2);
                XblNode UpdateGAvalue = new XblNode(2, (uint)dataValue.Length, dataValue);
                knxConfigArray.items[i].Add(UpdateGAvalue);

                dataValue = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this._enabledKnxObjects[i].ExternalID)), 0, dataValue, 0, 2);

                // For changes in extended format, in internal addresses, 
                // if user defined an index greater than 255,
                // it must be removed
                if (dataValue[0] == 0)
                {
                    dataValue[0] = dataValue[1];
                    Array.Resize(ref dataValue, 1);
                }

                XblNode ExtIDvalue = new XblNode(3, (uint)dataValue.Length, dataValue);
                knxConfigArray.items[i].Add(ExtIDvalue);

                dataValue = new byte[1];
                // Only the first byte of the conversion ID is written; for the 255 that
                // CreateKNXObject assigns this is 0xFF on a little-endian host.
                dataValue[0] = BitConverter.GetBytes(this._enabledKnxObjects[i].ConversionID)[0];
                XblNode ConversionIDvalue = new XblNode(4, 1, dataValue);
                knxConfigArray.items[i].Add(ConversionIDvalue);

                // Each element's length and data are recomputed as soon as it is filled, before
                // the array is added to the node.
                XBLParser.UpdateArrayLenghtAndData(ref knxConfigArray, i);

            }
            configNode.Items.Add(knxConfigArray);
            XBLParser.UpdateNodeLenghtAndData(ref configNode);

            return configNode;
        }

        /// <summary>
        /// To mount "Associations" part of Internal XBL
        /// </summary>
        /// <returns></returns>
        public XblNode CreateKNXAssocsNode()
        {
            // Mount internal association object
            MountAssociationsObject();

            // Now mount the array with the data
            byte[] value = new byte[2 + _associations.Count * 4];
            // The layout is a two-byte count followed by four bytes per association, the
            // group-address index first and then the object index. Three associations give 2 + 3 *
            // 4 = 14 bytes, with entry 1 at offsets 6 and 8.
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations.Count)), 0, value, 0, 2);

            for (int i = 0; i < _associations.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].addressIndex)), 0, value, 2 + i * 4, 2);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].goIndex)), 0, value, 4 + i * 4, 2);
            }

            XblNode assocNode = new XblNode(10, (uint)value.Length, value);
            return assocNode;
        }
        /// <summary>
        /// Mount Internal associations list
        /// </summary>
        public void MountAssociationsObject()
        {
            // The list is rebuilt from scratch on every call. Each object's sending address is
            // linked before its listening addresses, and all lookups use _groupAddresses, which
            // CreateInternalXBLNode builds first.
            _associations = new List<Association>();

            // Now, use the whole _enabledKnxObjects group addresses
            // lists
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                // Check sending address
                CreateAssociation((short)i, _enabledKnxObjects[i].SendingGA.Address);

                foreach (GroupAddress groupAddress in _enabledKnxObjects[i].ListeningGAList)
                {
                    // For example, with the table {0x0801, 0x0802} and object 0 sending to 0x0801
                    // and listening on 0x0802, the result is (1,1) and (2,1).
                    CreateAssociation((short)i, groupAddress.Address);
                }
            }
        }

        /// <summary>
        /// Create and Add a new association
        /// </summary>
        /// <param name="configID"></param>
        /// <param name="address"></param>
        private void CreateAssociation(short configID, ushort address)
        {
            // Find the group address index
            short indexGA = 0;
            // FindIndex returns -1 for an address missing from the table, which turns into address
            // index 0 after the +1 below.
            indexGA = (short)_groupAddresses.FindIndex(x => x.Address == address);

            Association asc = new Association();
            asc.addressIndex = (short)(indexGA + 1);
            asc.goIndex = (short)(configID + 1);

            // A pair already in the list is not added again, so an object that sends and listens
            // on the same address gets one association.
            if (!_associations.Exists(x => (x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex)))
                _associations.Add(asc);
        }

        /// <summary>
        /// To create "Group Addresses" part of Internal XBL
        /// </summary>
        /// <returns></returns>
        private XblNode CreateGroupAddressesNode()
        {
            // To mount previously internal group addresses list
            MountGroupAddressesObject();
            // Now mount the array with the data
            byte[] value = new byte[2 + _groupAddresses.Count * 2];
            // The layout is a two-byte count followed by two bytes per address. Four addresses
            // give 2 + 4 * 2 = 10 bytes, in the sorted order of _groupAddresses.
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_groupAddresses.Count)), 0, value, 0, 2);

            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_groupAddresses[i].Address)), 0, value, 2 + i * 2, 2);
            }

            XblNode gaNode = new XblNode(9, (uint)value.Length, value);

            return gaNode;
        }
        /// <summary>
        /// Mount Internal Group Address object
        /// </summary>
        public void MountGroupAddressesObject()
        {
            // Duplicate addresses are dropped by numeric value, so the first object seen with an
            // address keeps its AddressString in the table.
            List<GroupAddress> gaTemp = new List<GroupAddress>();

            foreach (KnxComObject knxObject in _enabledKnxObjects)
            {
                if (!gaTemp.Exists(x => (x.Address == knxObject.SendingGA.Address)))
                {
                    gaTemp.Add(knxObject.SendingGA);
                }
                foreach (GroupAddress ga in knxObject.ListeningGAList)
                {
                    if (!gaTemp.Exists(x => (x.Address == ga.Address)))
                    {
                        gaTemp.Add(ga);
                    }
                }
            }
            // Sorting by address gives a table order independent of object order. For example
            // sending 0x0803 with listening 0x0801 and 0x0803 gives {0x0801, 0x0803}.
            _groupAddresses = gaTemp.OrderBy(o => o.Address).ToList();
        }

        /// <summary>
        /// Create the "Interface Objects" internal XblNode object
        /// </summary>
        /// <returns></returns>
        private XblNode CreateInterfaceObjectsNode()
        {
            XblNode interfaceObjectsNode = new XblNode(8, 0, null, true);

            // The lengths 2, 10, 5 and 5 are fixed here and do not follow the actual array sizes.
            XblNode manIDnode = new XblNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)manufacturerID)));
            XblNode orderInfoNode = new XblNode(2, 10, orderInfo);
            XblNode appVersionNode = new XblNode(3, 5, applicationVersion);
            XblNode intVersionNode = new XblNode(4, 5, interfaceVersion);

            interfaceObjectsNode.Items.Add(manIDnode);
            interfaceObjectsNode.Items.Add(orderInfoNode);
            interfaceObjectsNode.Items.Add(appVersionNode);
            interfaceObjectsNode.Items.Add(intVersionNode);

            XBLParser.UpdateNodeLenghtAndData(ref interfaceObjectsNode);

            return interfaceObjectsNode;
        }

        /// <summary>
        /// To populate a row in protocol tab
        /// </summary>
        /// <param name="row"></param>
        /// <param name="i"></param>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewTextBoxCell textBox = new DataGridViewTextBoxCell();
            textBox = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell DPTcombo = new DataGridViewComboBoxCell();
            DataGridViewCell disablebutton = new DataGridViewDisableButtonCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell checkBox = new DataGridViewCheckBoxCell();

            // The header shows the raw ConfigID, while the first cell shows ConfigID + 1;
            // SaveThisRow and AutoEnumGroupAddresses subtract 1 again. Cells are added in the
            // order of the COL_ indexes.
            row.HeaderCell.Value = _knxObjects[i].ConfigID.ToString();
            // Configuration ID (Read Only)
            textBox.Value = (_knxObjects[i].ConfigID + 1).ToString();
            textBox.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            // Active COM object
            checkBox = new DataGridViewCheckBoxCell();
            checkBox.Value = (bool)_knxObjects[i].Enabled;
            checkBox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkBox);

            // Description
            textBox = new DataGridViewTextBoxCell();
            textBox.Value = _knxObjects[i].Description;
            textBox.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(textBox);

            // Allowed Value
            textBox = new DataGridViewTextBoxCell();
            textBox.Value = _knxObjects[i].AllowedValues;
            textBox.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(textBox);

            // DPT
            DPTcombo = new DataGridViewComboBoxCell();
            DPTcombo.DropDownWidth = 250;
            // The combo is filled with every DPT entry, and its value is the display text from
            // ConvertDPTValueToString. DataGridView raises DataError when a combo cell's value is
            // not among its items.
            DPTcombo = JalvirixKnx.AddAllDPTItemsToCombo(DPTcombo);
            DPTcombo.FlatStyle = FlatStyle.Flat;
            DPTcombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            // If it is import, this value may be null
            if (_knxObjects.Count > i)
            {
                DPTcombo.Value = JalvirixKnx.ConvertDPTValueToString(_knxObjects[i].Dpt);
            }

            row.Cells.Add(DPTcombo);

            // Sending Address
            cellOptionsButton = new DataGridViewOptionsButtonCell();
            // The handler passes a start address of 0 and an increment of 1, and sets Tag on the
            // cell before raising AutoEnumKNXGroupAddress.
            cellOptionsButton.ButtonClickHandler = new EventHandler<OptionsButton.OptionsButtonEventArgs>((object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellOptionsButton.Tag = true; // To indicate to formMain that must use the selection collection
                this.AutoEnumKNXGroupAddress(new KnxAutoEnumStruct() { Increment = 1, StartAddress = 0 }, e);
            });
            cellOptionsButton.Value = _knxObjects[i].SendingGA.AddressString;
            row.Cells.Add(cellOptionsButton);

            // Listening Address
            textBox = new DataGridViewTextBoxCell();

            // Listening addresses are joined with commas, which is the separator that SaveThisRow
            // splits on; for example "1/2/3" and "1/2/4" give "1/2/3,1/2/4".
            if (_knxObjects[i].ListeningGAList != null &&
                _knxObjects[i].ListeningGAList.Count > 0)
            {
                textBox.Value = "";
                foreach (GroupAddress tempGA in _knxObjects[i].ListeningGAList)
                {
                    // First element
                    if ((string)textBox.Value == "")
                    {
                        textBox.Value += tempGA.AddressString;
                    }
                    else
                    {
                        textBox.Value += "," + tempGA.AddressString;
                    }
                }
            }
            else
            {
                textBox.Value = "";
            }

            row.Cells.Add(textBox);

            // U, T, Ri, W, R
            textBox = new DataGridViewTextBoxCell();
            // Each flag cell shows its flag string when set and two spaces when clear; "  " is the
            // off marker that CheckThisRow and GetNextFlagValue test for.
            textBox.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].U, JalvirixKnx.UFlagString, "  ");
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            textBox = new DataGridViewTextBoxCell();
            textBox.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].T, JalvirixKnx.TFlagString, "  ");
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            textBox = new DataGridViewTextBoxCell();
            textBox.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].Ri, JalvirixKnx.RiFlagString, "  ");
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            textBox = new DataGridViewTextBoxCell();
            textBox.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].W, JalvirixKnx.WFlagString, "  ");
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            textBox = new DataGridViewTextBoxCell();
            textBox.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].R, JalvirixKnx.RFlagString, "  ");
            row.Cells.Add(textBox);
            textBox.ReadOnly = true;

            // Priority
            DPTcombo = new DataGridViewComboBoxCell();
            DPTcombo.DropDownWidth = 50;
            // The priority value from GetPriorityString must equal one of these four texts for the
            // hidden combo cell to display it.
            DPTcombo.Items.Add("0: System");
            DPTcombo.Items.Add("1: Normal");
            DPTcombo.Items.Add("2: Urgent");
            DPTcombo.Items.Add("3: Low");
            DPTcombo.FlatStyle = FlatStyle.Flat;
            DPTcombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            DPTcombo.Value = _knxObjects[i].GetPriorityString();
            row.Cells.Add(DPTcombo);

        }

        /// <summary>
        /// To check different obj conditions before save
        /// </summary>
        /// <param name="checkObject"></param>
        /// <param name="firstError"></param>
        /// <returns></returns>
        internal string CheckProjectObjects(KnxComObject checkObject, ref int firstError)
        {
            // Check if at least one flag is defined
            if (!checkObject.U && !checkObject.T && !checkObject.W && !checkObject.R && !checkObject.Ri)
            {
                // Returns "0" when every check passes, and otherwise the message of the first
                // failed check, with firstError set to the object's ConfigID. An object with no U,
                // T, W, R or Ri flag fails first.
                firstError = checkObject.ConfigID;
                return "Enable one KNX flag at least";
            }

            // For example, an object with listening addresses and only T set passes the first
            // check and fails here.
            if (checkObject.ListeningGAList.Count > 0 && !checkObject.W && !checkObject.U)
            {
                firstError = checkObject.ConfigID;
                return "Flag '" + JalvirixKnx.UFlagString +
                    "' or '" + JalvirixKnx.WFlagString +
                    "' must be enabled if there are listening addresses configured";
            }

            // Check sending address
            if (checkObject.SendingGA.Address <= 0)
            {
                // Address is unsigned, so this test only catches 0, which is what CreateKNXObject
                // stores for sending text it could not parse.
                firstError = checkObject.ConfigID;
                return "Invalid Sending Address";
            }

            // Above 32767, the largest 15-bit value, an address is accepted only when extended
            // addresses are enabled.
            if (checkObject.SendingGA.Address > 32767 && !useExtendedAddresses)
            {
                firstError = checkObject.ConfigID;
                return "Invalid Sending Address";
            }

            return "0";
        }

        /// <summary>
        /// To apply the auto enumeration of KNX sending group addresses
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="increment"></param>
        /// <param name="level"></param>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level,
            DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            // Need to sort the cell collection by index
            List<DataGridViewCell> orderedCollection = new List<DataGridViewCell>();

            // Coll headers and check if the selection is correct,
            // only one column for KNX is allowed
            foreach (DataGridViewCell cell in cellCollection)
            {

                // The whole selection is checked before any object changes, so one cell outside
                // the sending column returns false with nothing modified.
                if (cell.ColumnIndex != COL_SENDING)
                {
                    return false;
                }
                orderedCollection.Add(cell);
            }

            // Sorting by row index numbers the cells from top to bottom in grid order, whatever
            // order they were selected in.
            orderedCollection = orderedCollection.OrderBy(x => x.RowIndex).ToList();


            int currentIndex = startIndex;
            string cellValue = "";
            for (int i = 0; i < orderedCollection.Count; i++)
            {
                // There must be a better way, but I don't have enough
                // time to search for that (problems with HeaderCell.Value,
                // when it is sorted)
                int index = Convert.ToInt32(orderedCollection[i].OwningRow.Cells[0].Value) - 1;
                // The object is found through the config cell, ConfigID + 1, rather than the row
                // index, so the right object is used after the grid has been sorted. This relies
                // on the object with ConfigID n sitting at _knxObjects[n].
                KnxComObject temporalObject = new KnxComObject(_knxObjects[index]);
                GroupAddress sendGA = new GroupAddress();

                // The address is cast to ushort, so values past 65535 wrap around. With startIndex
                // 10 and increment 2, three selected cells get 10, 12 and 14.
                sendGA.Address = (ushort)currentIndex;
                sendGA.AddressString = JalvirixKnx.ConvertKNXAddressToString(currentIndex, level);
                temporalObject.SendingGA = sendGA;

                _knxObjects[index] = temporalObject;

                // ObjIndex is -1, so handlers locate the cell through RowIndex and ColIndex.
                CellModificationModel cellMods = new CellModificationModel();
                cellMods.ColIndex = COL_SENDING;
                cellMods.NewValue = temporalObject.SendingGA.AddressString;
                cellMods.ObjIndex = -1;
                cellMods.RowIndex = orderedCollection[i].RowIndex;
                // The next event is constructed with a double purpose.
                // Continue enumeration cell by cell or
                // encapsulate all the modifications in one event
                // reducing considerably the modifications required by the XSBConfig.
                UpdateObjectInDataGridView(cellMods, new EventArgs());
                currentIndex += (int)increment;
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
        /// Used to check the validity of the newly inserted data in datagridview
        /// </summary>
        /// <param name="oldDataRow">Row to check</param>
        /// <param name="indexChanged">Changed column index</param>
        /// <param name="isCorrect">Returned value</param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            // The config ID cell is always read-only and the enabled cell always editable;
            // isCorrect is only ever set to false here, so the caller must pass it in as true.
            oldDataRow.Cells[COL_CONFIGID].ReadOnly = true;
            oldDataRow.Cells[COL_ENABLED].ReadOnly = false;

            if ((indexChanged > 0) && (indexChanged < columnsCount) &&
                (oldDataRow.Cells[indexChanged].Value != null))
            {
                string cell = oldDataRow.Cells[indexChanged].Value.ToString();
            }

            // Check sending group address
            string value = "";
            // An empty sending cell is accepted, and only non-empty text has to parse as an
            // address.
            if (oldDataRow.Cells[COL_SENDING].Value != null)
            {
                value = (string)oldDataRow.Cells[COL_SENDING].Value;
            }

            ushort outa = 0;
            if ((!string.IsNullOrEmpty(value)) &&
                (!JalvirixKnx.ConvertStringToKNXAddress(value, out outa)))
            {
                isCorrect = false;
            }

            // Check Listening group address
            value = "";
            if (oldDataRow.Cells[COL_LISTENING].Value != null)
            {
                value = (string)oldDataRow.Cells[COL_LISTENING].Value;
            }

            // The flag rules below run only when the listening addresses are valid.
            if (!JalvirixKnx.CheckKNXAddresses(value))
            {
                isCorrect = false;
            }
            else
            {
                // Clearing U also clears Ri, so Ri never stays set without U.
                if (indexChanged == COL_U)
                {
                    if (oldDataRow.Cells[COL_U].Value.ToString() == "  ")
                    {
                        oldDataRow.Cells[COL_RI].Value = "  ";
                    }
                }
                else
                {
                    if (indexChanged == COL_T)
                    {
                    }
                    else
                    {
                        if (indexChanged == COL_RI)
                        {
                            // Setting Ri clears R and sets U, and setting R clears Ri below, so R
                            // and Ri are never set together after an edit.
                            if (oldDataRow.Cells[COL_RI].Value.ToString() != "  ")
                            {
                                oldDataRow.Cells[COL_R].Value = "  ";
                                oldDataRow.Cells[COL_U].Value = "U";
                            }
                        }
                        else
                        {
                            if (indexChanged == COL_W)
                            {
                            }
                            else
                            {
                                if (indexChanged == COL_R)
                                {
                                    if (oldDataRow.Cells[COL_R].Value.ToString() == "R")
                                    {
                                        oldDataRow.Cells[COL_RI].Value = "  ";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // All flag cells end read-only, so the user cannot type into them directly.
            oldDataRow.Cells[COL_R].ReadOnly = true;
            oldDataRow.Cells[COL_W].ReadOnly = true;
            oldDataRow.Cells[COL_RI].ReadOnly = true;
            oldDataRow.Cells[COL_T].ReadOnly = true;
            oldDataRow.Cells[COL_U].ReadOnly = true;

            return oldDataRow;
        }

        /// <summary>
        /// If check column is included in multiselect events, return false
        /// because not supported in KNX
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// To increment cfg id when moving up and down
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="increment"></param>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // Every object after position offset moves by increment, and ExternalID is reset to
            // the new ConfigID. With five objects, offset 2 and increment 1, objects 3 and 4
            // become 4 and 5; a negative increment shifts them down.
            for (int i = offset + 1; i < _knxObjects.Count; i++)
            {
                int newConfigId = (_knxObjects[i].ConfigID + increment);
                KnxComObject temporalObject = new KnxComObject(_knxObjects[i]);
                temporalObject.ConfigID = (short)newConfigId;
                temporalObject.ExternalID = (short)newConfigId;
                _knxObjects[i] = temporalObject;
            }
        }

        /// <summary>
        /// To extract data from a DataGridViewRow to a KnxComObject
        /// </summary>
        /// <param name="row"></param>
        /// <param name="offsetColumn"></param>
        /// <param name="offsetCfgId"></param>
        /// <param name="isError"></param>
        /// <returns></returns>
        internal KnxComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            // Builds a new object from a row whose KNX cells may start offsetColumn cells to the
            // right. ConfigID comes from offsetCfgId rather than from the row, and ExternalID is
            // set equal to it.
            KnxComObject temporalObject = new KnxComObject();
            string value = "";

            if (row.Cells[COL_DESCRIPTION + offsetColumn].Value == null)
            {
                temporalObject.Description = value;
            }
            else
            {
                temporalObject.Description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            }

            value = "";
            if (row.Cells[COL_VALUES + offsetColumn].Value == null)
            {
                temporalObject.AllowedValues = value;
            }
            else
            {
                temporalObject.AllowedValues = row.Cells[COL_VALUES + offsetColumn].Value.ToString();
            }

            temporalObject.ConfigID = (short)offsetCfgId;
            temporalObject.ExternalID = temporalObject.ConfigID;

            temporalObject.Dpt = JalvirixKnx.ConvertStringToDPTValue(row.Cells[COL_DPT + offsetColumn].Value.ToString());

            // Sending group address
            value = "";

            if (row.Cells[COL_SENDING + offsetColumn].Value != null)
            {
                value = row.Cells[COL_SENDING + offsetColumn].Value.ToString();
            }

            ushort outa;
            // The parse result is ignored, so text that does not parse leaves whatever address
            // ConvertStringToKNXAddress writes to outa, while the typed text is kept.
            JalvirixKnx.ConvertStringToKNXAddress(value, out outa);
            temporalObject.SendingGA.Address = outa;
            temporalObject.SendingGA.AddressString = value;

            // Listening group address
            value = "";
            if (row.Cells[COL_LISTENING + offsetColumn].Value != null)
            {
                value = row.Cells[COL_LISTENING + offsetColumn].Value.ToString();
            }

            temporalObject.ListeningGAList = JalvirixKnx.ExtractGroupAddress(value, ',');

            // U flags
            temporalObject.U = ((string)row.Cells[COL_U + offsetColumn].Value == JalvirixKnx.UFlagString);
            temporalObject.T = ((string)row.Cells[COL_T + offsetColumn].Value == JalvirixKnx.TFlagString);
            temporalObject.Ri = ((string)row.Cells[COL_RI + offsetColumn].Value == JalvirixKnx.RiFlagString);
            temporalObject.W = ((string)row.Cells[COL_W + offsetColumn].Value == JalvirixKnx.WFlagString);
            temporalObject.R = ((string)row.Cells[COL_R + offsetColumn].Value == JalvirixKnx.RFlagString);

            // It is enabled by default in KNX
            temporalObject.Enabled = true;
            // UpdateGA always starts at 0 for objects extracted from a row.
            temporalObject.UpdateGA = 0;

            // Priority
            temporalObject.Priority = JalvirixKnx.GetPriorityFromString(row.Cells[COL_PRIORITY + offsetColumn].Value.ToString());

            // Conversion filter ids
            temporalObject.FilterIDs = JalvirixConversion.ConvertStringToConversion(true, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            // Conversion "OP" ids
            temporalObject.OperationIDs = JalvirixConversion.ConvertStringToConversion(true, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            // Error rows are marked both fixed and virtual, and all other rows are marked neither.
            if (isError)
            {
                temporalObject.IsFixed = true;
                temporalObject.IsVirtual = true;
            }
            else
            {
                temporalObject.IsFixed = false;
                temporalObject.IsVirtual = false;
            }

            return temporalObject;
        }

        public override bool GetWriteEnabled(int index)
        {
            // Reports only the W flag of the object at that list position.
            if (_knxObjects[index].W)
            {
                return true;
            }
            return false;
        }

        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            // Any value other than "  " switches the flag off. "  " switches on the letter for
            // that column, for example COL_RI gives "Ri", and an unknown column stays "  ".
            if (actualValue != "  ")
            {
                return "  ";
            }
            else
            {
                if (flagIndex == COL_U)
                    return "U";
                else
                {
                    if (flagIndex == COL_R)
                        return "R";
                    else
                    {
                        if (flagIndex == COL_RI)
                            return "Ri";
                        else
                        {
                            if (flagIndex == COL_W)
                                return "W";
                            else
                            {
                                if (flagIndex == COL_T)
                                {
                                    return "T";
                                }
                            }
                        }
                    }
                }
            }
            return "  ";

        }

        /// <summary>
        /// To return active and interesting columns in
        /// project compare tool
        /// </summary>
        /// <param name="visibleCols"></param>
        /// <param name="offset"></param>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            // Enabled, allowed values and priority are left out, and R is added before W, which is
            // the reverse of the grid order.
            visibleCols.Add(this.COL_CONFIGID + offset);
            visibleCols.Add(this.COL_DESCRIPTION + offset);
            visibleCols.Add(this.COL_DPT + offset);
            visibleCols.Add(this.COL_SENDING + offset);
            visibleCols.Add(this.COL_LISTENING + offset);
            visibleCols.Add(this.COL_U + offset);
            visibleCols.Add(this.COL_T + offset);
            visibleCols.Add(this.COL_RI + offset);
            visibleCols.Add(this.COL_R + offset);
            visibleCols.Add(this.COL_W + offset);
        }

        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// To choose the correct orderby type
        /// </summary>
        /// <param name="index"> The column index </param>
        /// <returns></returns>
        public override bool SortByNumber(int index)
        {
            // Only the config ID column sorts by number; every other column sorts as text.
            if (index == COL_CONFIGID)
                return true;
            return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            // Stays "Invalid value" unless the sending or listening check replaces it with a
            // resource message.
            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                case _COL_CONFIGID:
                    break;
                case _COL_ENABLED:
                    List<Type> allowedTypes = new List<Type>() { typeof(string), typeof(bool) };
                    // Either a bool or a string that CheckBoolean accepts is allowed.
                    if (!QuameTix.JalvirixUtils.TypeUtils.CheckBoolean(value, out bool enabledValue, allowedTypes))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_DESCRIPTION:
                    break;
                case _COL_VALUES:
                    break;
                case _COL_DPT:
                    break;
                case _COL_SENDING:
                    // An empty or null sending address is accepted, just as CheckThisRow accepts
                    // it.
                    if (string.IsNullOrEmpty((string)value)) break;
                    if (!(JalvirixKnx.ConvertStringToKNXAddress((string)value, out ushort outS)))
                    {
                        errorMessage = External.Resources.col_error_KNXSending;
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_LISTENING:
                    if (!(JalvirixKnx.ValidKNXAddresses((string)value)))
                    {
                        errorMessage = External.Resources.col_error_KNXListening;
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_U:
                    if (!(JalvirixKnx.IsValidFlag((string)value, JalvirixKnx.UFlagString)))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_T:
                    if (!(JalvirixKnx.IsValidFlag((string)value, JalvirixKnx.TFlagString)))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_RI:
                    if (!(JalvirixKnx.IsValidFlag((string)value, JalvirixKnx.RiFlagString)))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_W:
                    if (!(JalvirixKnx.IsValidFlag((string)value, JalvirixKnx.WFlagString)))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_R:
                    if (!(JalvirixKnx.IsValidFlag((string)value, JalvirixKnx.RFlagString)))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_PRIORITY:
                    if (!(JalvirixKnx.GetPriorityFromString((string)value) != -1))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                // A column index outside 0 to 12 is rejected as a format error.
                default:
                    error = RowValidation.ERROR_FORMAT;
                    return false;
            }
            error = RowValidation.OK;
            return true;
        }
        #endregion

        #region CHANGEOFVALUE_METHODS
        /// <summary>
        /// To process a change of value received from external device
        /// </summary>
        /// <param name="line"></param>
        internal void ParseInternalChangeOfValue(string line,
            ref double value, ref int id)
        {
            //    0KX:xxxxyyyy=Zzzzz
            // OR 0KX:xxxxyyyy=f
            string[] dataline = line.Split('=');
            // After the colon, the first four hex digits are the 1-based position in
            // _enabledKnxObjects and the next four are parsed as hex too. For
            // "0KX:00030801=21.5;x" position 3 selects the third enabled object and the value is
            // 21.5.
            string firstPart = dataline[0].Split(':')[1];
            int objCount = Int32.Parse(firstPart.Substring(0, 4),
                System.Globalization.NumberStyles.HexNumber);
            int objGaIndex = Int32.Parse(firstPart.Substring(4, 4),
                System.Globalization.NumberStyles.HexNumber);
            // Indexes in XML are 1-based
            objCount--;
            id = this._enabledKnxObjects[objCount].ConfigID;
            // An "f" or empty value sets the value to 255 instead of parsing a number.
            if (dataline[1] == "f" || dataline[1] == "")
            {
                value = 255;
            }
            else
            {
                string tempVal = dataline[1].Split(';')[0];
                value = QuameTix.JalvirixUtils.TypeUtils.ParseDoubleFromValueString(tempVal);
            }
        }

        /// <summary>
        /// To create a new line for changing an external value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="objConfigID"></param>
        /// <returns></returns>
        internal string CreateInternalUpdateValueLine(string value,
            int objConfigID, int rowIndex)
        {
            // For internal protocol, it is possible to get a value of a
            // datapoint that doesn't have a related group address
            // configured in the
            // parent protocol (for instance, updatevalues)
            // So, 0KX sentences update should look differently
            // Get the object with this configid
            string errorMessage;
            // The object is found by ConfigID among enabled objects only; when none matches, null
            // is passed to CreateSignalViewerLineNoPrefix.
            string lines = (JalvirixKnx.CreateSignalViewerLineNoPrefix(_enabledKnxObjects.Find(x => x.ConfigID == objConfigID),
                    rowIndex, value, out errorMessage));

            // Any error text is shown in a message box owned by the first open form, and the
            // method still goes on to return a line.
            if (errorMessage != "")
            {
                // Show more sophisticated message
                MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0],
                    errorMessage, "", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
            // An empty result stays empty, without the "0KX:" prefix.
            if (lines == "")
            {
                return "";
            }
            else
            {
                return "0KX:" + lines;
            }
        }

        internal string CreateInternalAskValueLine(int objConfigID)
        {
            // Find index configid
            int indexObject = _enabledKnxObjects.FindIndex(x => x.ConfigID == objConfigID);
            // An object that is not in the enabled list cannot be asked for, and an empty string
            // is returned.
            if (indexObject == -1)
            {
                return "";
            }
            // The position and the address are both written as four hex digits, the same layout
            // that ParseInternalChangeOfValue reads. The third enabled object with sending address
            // 2565 gives "0KX:00030A05?".
            string externalID = (indexObject + 1).ToString("X");
            externalID = externalID.PadLeft(4, '0');
            ushort groupAddr = _enabledKnxObjects.Find(x => x.ConfigID == objConfigID).SendingGA.Address;
            string address = groupAddr.ToString("X");
            address = address.PadLeft(4, '0');
            return "0KX:" + externalID + address + "?";
        }
        #endregion
    }
}
