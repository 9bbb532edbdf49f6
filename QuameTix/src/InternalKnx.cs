/*
 * Keeps the KNX communication objects of a driver in one list and moves them between four forms:
 * rows imported from Modbus project text exports, XML saved with the project, editable
 * DataGridView rows, and a binary tree of XBLNode elements. Parsers append to _knxObjects and
 * raise objectsCount. GetXMLProtocol and CreateObjectNode use that count to write the objects back
 * as KNXObject elements, which ParseKNXObjects reads again. Grid code relies on the COL_ indexes
 * and on the index column showing configID plus one, which it turns back into a list position. The
 * binary export reads only _enabledKnxObjects, which must be assigned first, and it builds the
 * sorted group address table before the associations, because association entries store 1-based
 * positions in that table.
 */
using System;
using System.Xml;
using System.Linq;
using System.Text;
using System.IO;
using System.ServiceModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Newtonsoft.Json;

/* This file contains the class to manage KNX in a driver */
namespace QuameTix
{
    /// <summary>
    /// Subclass of InternalProtocol in which the grid columns, the row cells and the stored objects
    /// all follow one column order, fixed by the COL_ indexes. Those indexes are plain mutable
    /// fields, so a change to any of them must be matched in GetInternalCols, PopulateRow and
    /// columnsCount.
    /// </summary>
    internal class InternalKNX : InternalProtocol
    {
        /// <summary>
        /// Positions used to index DataGridViewRow cells. They run 0 through 11 in the same order
        /// that GetInternalCols returns the columns and PopulateRow adds the cells.
        /// </summary>
        public int COL_CONFIGID = 0;     // Index of index column
        public int COL_ENABLED = 1;      // Index of enabled column
        public int COL_DESCRIPTION = 2;  // Index of description column
        public int COL_DPT = 3;         // Index of DPT column
        public int COL_SENDING = 4;      // Index of sending address column
        public int COL_LISTENING = 5;      // Index of listening addresses column
        public int COL_U = 6;           // Index of U column
        public int COL_T = 7;           // Index of T column
        public int COL_RI = 8;          // Index of Ri column
        public int COL_W = 9;          // Index of W column
        public int COL_R = 10;          // Index of R column
        public int COL_PRIORITY = 11;   // Index of priority column
        /// <summary>
        /// Must equal the number of columns GetInternalCols returns, which is 12. CheckThisExcelRow
        /// rejects any row whose cell count differs.
        /// </summary>
        public int columnsCount = 12;   // Number of columns
        /// <summary>
        /// Limit for descriptions. PopulateRow sets it as the input limit of the description cell,
        /// and CheckThisExcelRow rejects longer text.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128; // Max string length

        /// <summary>
        /// Replaced by a new form on each GetMyForm call.
        /// </summary>
        frmInternalKNX _myForm = null;
        /// <summary>
        /// Master object list. AutoEnumGroupAddresses turns the displayed index back into a
        /// position in this list, and IncrementIdxConfig shifts the configID of later entries, so
        /// list position and configID are kept equal.
        /// </summary>
        public List<KNXComObject> _knxObjects;
        /// <summary>
        /// Subset read by the binary export: CreateKNXConfigNode, MountAssociationsObject,
        /// CreateComObjectsNode and MountGroupAddressesObject all use it. It starts null and must
        /// be assigned before CreateInternalXBLNode runs.
        /// </summary>
        public List<KNXComObject> _enabledKnxObjects;
        public List<KNXComObject> _knxObjectsForRestore;

        /// <summary>
        /// Counts the objects added by the parsers. GetXMLProtocol writes only the first
        /// objectsCount entries of _knxObjects, so every path that appends to the list must also
        /// raise this counter; CreateKNXObject itself does not.
        /// </summary>
        public int objectsCount;  // Number of objects into the protocol data structure
        /// <summary>
        /// Rebuilt by MountGroupAddressesObject as the sorted table of addresses, each address
        /// appearing once. Association entries store 1-based positions in this table.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        /// <summary>
        /// Rebuilt by MountAssociationsObject. Each entry pairs a 1-based table position with a
        /// 1-based object position.
        /// </summary>
        public List<Association> _associations;

        private string _myTabName = "KNX";
        private string _myPrefix = "KX";
        /// <summary>
        /// Raised from the options button of the sending-address cell, with a KNXAutoEnumStruct as
        /// sender. It is invoked without a null check, so a subscriber must be attached before a
        /// row's button is clicked.
        /// </summary>
        public event EventHandler AutoEnumKNXGroupAddress;
        /// <summary>
        /// Raised once per changed cell by AutoEnumGroupAddresses, with a CellModification as
        /// sender. It is also invoked without a null check.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised by ParseProtocol with the DefaultGA XmlNode as sender, and only when that node is
        /// present.
        /// </summary>
        public event EventHandler ParseDefaultGANode;

        public int maxObjects = -1;             // Maximum number of KNX objects 
        public int maxGAddress = -1;            // Maximum number of Group addresses
        public int maxAssociations = -1;        // Maximum number of KNX associations

        /// <summary>
        /// Column objects created once by InitializeDataColumns and handed out by GetInternalCols.
        /// </summary>
        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;//DataGridViewCheckBoxColumn 
        private DataGridViewTextBoxColumn ch_Description;
        private DataGridViewColumn ch_DPT;
        private DataGridViewColumn ch_group;
        private DataGridViewColumn ch_addressGroup;
        private DataGridViewColumn ch_r;
        private DataGridViewColumn ch_w;
        private DataGridViewColumn ch_t;
        /// <summary>
        /// The U column is a DataGridViewDisableButtonColumn, while T, Ri, W and R use plain button
        /// columns.
        /// </summary>
        DataGridViewDisableButtonColumn ch_u;
        private DataGridViewColumn ch_ri;        
        private DataGridViewColumn ch_priority;

        /// <summary>
        /// Exported as the two-byte value of the first child in the interface objects node.
        /// </summary>
        public short manufacturerID = 0x0077;

        /// <summary>
        /// These sizes (10, 5 and 5 bytes) are repeated as the declared node lengths in
        /// CreateInterfaceObjectsNode. Replacing an array with one of another size makes the
        /// declared length disagree with the data.
        /// </summary>
        public byte[] orderInfo = new byte[10];
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];

        /// <summary>
        /// Read from IndAddress and exported as the 2-byte protocol node. It is cast to UInt16, so
        /// only its low 16 bits reach the export.
        /// </summary>
        public int physicalAddress;
        /// <summary>
        /// Together with key2 and key3, saved as attributes of the Keys element.
        /// CreateInternalXBLNode exports only the first four UTF-8 bytes of each key.
        /// </summary>
        public string key1;
        /// <summary>
        /// Lets sending addresses above 0x7FFF pass CheckProjectObjects. It is also passed to
        /// ConvertKNXAddressToString when CreateKNXObject generates an address.
        /// </summary>
        public bool useExtendedAddresses;
        public string key2;
        public string key3;
        /// <summary>
        /// Creates the form, empty object and association lists, and the column set.
        /// _enabledKnxObjects and _groupAddresses keep their default null until they are assigned
        /// or mounted.
        /// </summary>
        public InternalKNX()
        {
            _myForm = new frmInternalKNX();
            _knxObjects = new List<KNXComObject>();
            _associations = new List<Association>();
            InitializeDataColumns();
        }

        /// <summary>
        /// Each call creates a fresh form, replacing the one made by the constructor.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalKNX();
            return _myForm;
        }

        /// <summary>
        /// Builds a new list on every call, but the column objects in it are the same instances
        /// created by InitializeDataColumns, in COL_ order.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            // Internal columns of KNX protocol
            return new List<DataGridViewColumn>()
            {
                ch_configId,
                ch_active,
                ch_Description,
                ch_DPT,
                ch_group,
                ch_addressGroup,
                ch_u,
                ch_t,
                ch_ri,
                ch_w,
                ch_r,
                ch_priority,
            };
        }


        /// <summary>
        /// Creates the twelve column objects. Several columns share one template cell instance; the
        /// DataGridView copies a column's template when it creates cells for new rows.
        /// </summary>
        public void InitializeDataColumns()
        {
            // Despite its name this template is a text box cell. It serves the index, description,
            // sending and listening columns.
            DataGridViewCell myCellCheckBox = new DataGridViewTextBoxCell();
            DataGridViewCell myCellTextBox = new DataGridViewTextBoxCell();
            DataGridViewCell myCellComboBox = new DataGridViewComboBoxCell();
            DataGridViewCell myCellButton = new DataGridViewButtonCell();
            DataGridViewCell myCellImage = new DataGridViewImageCell();

            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Properties.Resources.knx_index; ;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(UInt32);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = myCellCheckBox;
            ch_configId.ToolTipText = Properties.Resources.knx_indexTooltip;


            // The only column with its own check box template, matching the check box cell that
            // PopulateRow adds for the enabled flag.
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = new DataGridViewCheckBoxCell();
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_Description = new DataGridViewTextBoxColumn();
            ch_Description.Name = Properties.Resources.knx_description;
            ch_Description.Width = 100;
            ch_Description.MaxInputLength = 5;
            ch_Description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_Description.CellTemplate = myCellCheckBox;
            ch_Description.ToolTipText = Properties.Resources.knx_descriptionTooltip;

            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = Properties.Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_DPT.CellTemplate = myCellComboBox;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = Properties.Resources.knx_dptTooltip;

            ch_group = new DataGridViewColumn();
            ch_group.Name = Properties.Resources.knx_sending;
            ch_group.Width = 60;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = myCellCheckBox;
            ch_group.ToolTipText = Properties.Resources.knx_sendingTooltip;

            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = Properties.Resources.knx_listening;
            ch_addressGroup.Width = 60;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = myCellCheckBox;
            ch_addressGroup.ToolTipText = Properties.Resources.knx_listeningTooltip;

            // The five flag columns are read-only. CheckThisRow also locks each flag cell again
            // after every edit.
            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = Properties.Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_u.CellTemplate = myCellButton;
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = Properties.Resources.knx_UTooltip;

            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = Properties.Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = myCellButton;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = Properties.Resources.knx_TTooltip;

            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = Properties.Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = myCellButton;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = Properties.Resources.knx_RiTooltip;

            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = Properties.Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = myCellButton;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = Properties.Resources.knx_WTooltip;

            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = Properties.Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = myCellButton;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = Properties.Resources.knx_RTooltip;

            // Hidden by default. PopulateRow still fills it, and CheckThisExcelRow and SaveThisRow
            // still read it.
            ch_priority = new DataGridViewColumn();
            ch_priority.Name = Properties.Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = myCellComboBox;
            ch_priority.ReadOnly = false;
            ch_priority.Visible = false;
            ch_priority.ToolTipText = Properties.Resources.knx_priorityTooltip;

        }

        /// <summary>
        /// Only the name "Modbus" leads to parsing. "Modbus_TCP" and any other name leave the
        /// object list unchanged.
        /// </summary>
        internal void ParseKNXObjectsFromV4(string signalsFile, string externalName)
        {

            switch (externalName)
            {
                case "Modbus":
                    ParseObjectsFromModbusRTUProject(signalsFile);
                    break;
                case "Modbus_TCP":
                    break;
            }
        }
        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            string[] fileLines = System.IO.File.ReadAllLines(signalsFile, Encoding.Default);
            int signalsCount = Convert.ToInt32(fileLines[2].Split('=')[1]);
            for (int i = 4; i < fileLines.Length; i++)
            {
                // Every row needs at least 15 tab-separated fields (indexes 0 to 14). A shorter or
                // blank row raises IndexOutOfRangeException and ends the loop; objects added
                // before that row stay in the list.
                string[] line = fileLines[i].Split('\t');
                string description = line[6];
                // Only the number before the first '-' is used. For example, the field "5-xyz"
                // gives EIS 5, which selects the default DPT.
                int eis = Convert.ToInt32(line[7].Split('-')[0]);
                string sendingAddress = line[8];
                string listeningAddresses = line[9];

                // Flags are set by substring presence, so any text that contains the letter counts
                // as set, and an empty field gives false.
                bool read = line[10].Contains("R");
                bool write = line[11].Contains("W");
                bool transmit = line[12].Contains("T");
                bool up = line[13].Contains("U");
                // In the else branch below this value becomes the object's enabled flag; the first
                // branch always enables the object.
                bool signConv = line[14].Contains("1");
                string defaultDPT = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)eis);

                // Rows whose third field starts with "0" become fixed, virtual and always enabled,
                // and they use the 1.005 DPT instead of the EIS default. All other rows use the
                // EIS default and are neither fixed nor virtual.
                if (line[2].StartsWith("0"))
                {
                    //Debemos dar automaticamente el valor a la escritura de 1.005: alarm
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, "1.005: alarm", description, up, transmit, false, write, read, true,
                        (int)KNXPriority.LOW, 0, sendingAddress, listeningAddresses, true, true);
                }
                else
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, defaultDPT, description, up, transmit, false, write, read, signConv,
                        (int)KNXPriority.LOW, 0, sendingAddress, listeningAddresses, false, false);
                }
                // Kept in step with _knxObjects, because CreateKNXObject does not count.
                objectsCount++;
            }

        }

        /// <summary>
        /// Parse KNX objects from the automatically created MBM Modbus TCP project using the v5 family (UI 3.x.x)
        /// </summary>
        /// <param name="signalsFile"></param>
        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            string[] fileLines = System.IO.File.ReadAllLines(signalsFile, Encoding.Default);
            // A missing node list is replaced by an empty one. With an empty list, every row whose
            // node field is 1 or more fails the node check below, so none of those rows creates an
            // object.
            if (tcpNodes == null)
            {
                tcpNodes = new List<TCPNode>();
            }
            int signalsCount = Convert.ToInt32(fileLines[2].Split('=')[1]);
            //Parse any TCP network
            //We discard any objcet that point to a device out of the master
            for (int i = 5; i < fileLines.Length; i++)
            {
                // Rows start at index 5, and every field sits one position to the right of the RTU
                // layout, so each row needs at least 16 fields. A row is marked here when its node
                // index (column 1, 1-based) lies beyond tcpNodes or its slave field (column 2) is
                // not an integer. With two nodes, for example, a row naming node 3 or slave "abc"
                // is marked.
                bool isToCurrentMaster = false;
                string[] line = fileLines[i].Split('\t');
                string description = line[7];
                int eis = Convert.ToInt32(line[8].Split('-')[0]);
                string sendingAddress = line[9];
                string listeningAddresses = line[10];

                bool read = line[11].Contains("R");
                bool write = line[12].Contains("W");
                bool transmit = line[13].Contains("T");
                bool up = line[14].Contains("U");
                bool signConv = line[15].Contains("1");
                string defaultDPT = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)eis);

                int nodeIndex = Convert.ToInt32(line[1]);
                if (nodeIndex-1 >= tcpNodes.Count)
                {
                    isToCurrentMaster = true;
                }
                int slaveIndex = -1;
                bool valid = Int32.TryParse(line[2], out slaveIndex);
                if (valid &&
                    nodeIndex-1 < tcpNodes.Count)
                {
                    var index = tcpNodes[nodeIndex-1].containedDevices.FindIndex((x) => { return x.slaveIndex == slaveIndex; });
                }
                else
                {
                    isToCurrentMaster = true;
                }

                // Only rows whose fourth field does not start with "0" and that were not marked
                // are created. objectsCount rises only for those rows, so it stays equal to the
                // number of objects appended.
                if (!line[3].StartsWith("0") && !isToCurrentMaster)
                {
                    CreateKNXObject(_knxObjects.Count, _knxObjects.Count, defaultDPT, description, up, transmit, false, write, read, signConv,
                        (int)KNXPriority.LOW, 0, sendingAddress, listeningAddresses, false, false);
                    objectsCount++;
                }

            }

        }

        /// <summary>
        /// Checks an imported row field by field and returns ERROR at the first failure.
        /// errorMessage is always left empty, and a null cell value raises NullReferenceException
        /// instead of producing ERROR.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int configID = 0;
            errorMessage = "";
            // A row with any cell count other than columnsCount is rejected before any cell is
            // indexed.
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }
            if (!Int32.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out configID))
            {
                return RowValidation.ERROR;
            }
            // The limit is MAX_STRING_LENGTH, 128 characters, so a 129-character description
            // fails.
            if (tempRow.Cells[COL_DESCRIPTION].Value.ToString().Length > MAX_STRING_LENGTH)
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidDPT(tempRow.Cells[COL_DPT].Value.ToString()))
            {
                return RowValidation.ERROR;
            }
            UInt16 sendingAddres = 0;
            // Only the result of the conversion matters here; the parsed address itself is
            // discarded.
            if (!JalvirixKNX.ConvertStringToKNXAddress(tempRow.Cells[COL_SENDING].Value.ToString(), out sendingAddres))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.ValidKNXAddresses(tempRow.Cells[COL_LISTENING].Value.ToString()))
            {
                return RowValidation.ERROR;
            }
            // Each flag cell must pass IsValidFlag against its own letter, the same letters that
            // PopulateRow and GetNextFlagValue write.
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_U].Value.ToString(), "U"))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_T].Value.ToString(), "T"))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_RI].Value.ToString(), "Ri"))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_W].Value.ToString(), "W"))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R"))
            {
                return RowValidation.ERROR;
            }
            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R"))
            {
                return RowValidation.ERROR;
            }
            // A priority is rejected only when GetPriorityFromString returns -1.
            if (JalvirixKNX.GetPriorityFromString(tempRow.Cells[COL_PRIORITY].Value.ToString()) == -1)
            {
                return RowValidation.ERROR;
            }
            return RowValidation.OK;
        }
        /// <summary>
        /// Builds listening addresses from the Address children of a ListeningAddresses element,
        /// numbering them 0, 1, 2 in document order. An element with no Address children gives an
        /// empty list.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddress(XmlNode groupAddress)
        {
            List<GroupAddress> _koList = new List<GroupAddress>();
            short numObject = 0;
            GroupAddress localGA = new GroupAddress();
            // An Address child without a Value or String attribute throws NullReferenceException.
            XmlNodeList objects = groupAddress.SelectNodes("Address");
            foreach (XmlNode _object in objects)
            {
                JalvirixKNX.ConvertStringToKNXAddress(_object.Attributes["Value"].Value,
                                                                out localGA.address);
                localGA.index = numObject;
                localGA.addressString = _object.Attributes["String"].Value;
                _koList.Add(localGA);
                numObject++;
            }
            return _koList;
        }

        /// <summary>
        /// Maps DPT text to a BACnet object type label. Text starting with "1", such as "1.001",
        /// gives "5: BV"; any other text, or null, gives "2: AV". Both labels are among the items
        /// that PopulateBACTypeComboBox adds.
        /// </summary>
        private Object GetBACTypeFromKNXEIS(Object dpt)
        {
            if (dpt == null)
            {
                return "2: AV";
            }
            else if (dpt != null && dpt.ToString().StartsWith("1"))
            {
                return "5: BV";
            }
            else
            {
                return "2: AV";
            }
        }
        /// <summary>
        /// Appends nine labels whose numbers follow the BACnet object-type enumeration. Items are
        /// appended, not replaced, so calling it twice on one cell lists each label twice.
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
        /// Formats a numeric address as text. A digits value of 1 gives the plain number; any value
        /// other than 1 or 2 gives the three-part form built below.
        /// </summary>
        private Object CovertKNXAddressToString(Int16 address, int digits)
        {
            try
            {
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
                    //3
                    int x = address / 2048;
                    // The first part is address / 2048, the second is what remains divided by 256,
                    // and the third is the last remainder. For 2305: 2305 / 2048 = 1, (2305 -
                    // 2048) / 256 = 1 and 2305 - 2048 - 256 = 1, which gives "1/1/1".
                    int y = (address - (x * 2048)) / 256;
                    int z = address - (x * 2048) - (y * 256);

                    return x.ToString() + "/" + y.ToString() + "/" + z.ToString();
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and returned as an empty string.
                JalvirixLog.WriteError(e);
                return "";
            }
        }
        /// <summary>
        /// Linear search by id that returns the group address name of the first match, or an empty
        /// string when no entry has that id. The two methods below do the same for gsName and
        /// gpName.
        /// </summary>
        private Object ExtractGANameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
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
        private Object ExtractGSNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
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
        private Object ExtractGPNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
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
        /// Builds one object from plain values and appends it to _knxObjects. Callers pass the
        /// current list count as both indexes and must raise objectsCount themselves. The sending
        /// address is parsed from text. When parsing fails, a new address comes from GetNextGA over
        /// the objects already in the list, so the order of calls decides which address each
        /// generated object receives.
        /// </summary>
        public void CreateKNXObject(int idxConfig, int idxExternal, string dptString, string description,
            bool U, bool T, bool Ri, bool W, bool R, bool enabled, int priority, int updateGA, string sendingAddress,
            string listeningAddress, bool isFixed, bool isVirtual, bool isGeneral = false, string allowedValues = "", int conversionID = -1, bool conversionInverted = false)
        {

            KNXComObject newDataObject = new KNXComObject();
            newDataObject.description = description;
            newDataObject.allowedValues = allowedValues;
            newDataObject.configID = (short)idxConfig;
            newDataObject.externalID = (short)idxExternal;
            // The DPT text is converted once here; PopulateRow later turns the value back into
            // text with ConvertDPTValueToString.
            newDataObject.dpt = JalvirixKNX.ConvertStringToDPTValue(dptString);
            newDataObject.U = U;
            newDataObject.T = T;
            newDataObject.Ri = Ri;
            newDataObject.W = W;
            newDataObject.R = R;
            newDataObject.commEnabled = enabled;
            newDataObject.priority = priority;
            newDataObject.updateGA = (short)updateGA;
            newDataObject.listeningAddresses = new List<GroupAddress>();

            GroupAddress newSendingAddr = new GroupAddress();
            UInt16 addressUshort = 1;
            if (JalvirixKNX.ConvertStringToKNXAddress(sendingAddress, out addressUshort))
            {
                newSendingAddr.address = addressUshort;
                newSendingAddr.addressString = sendingAddress;
            }
            else
            {
                // This object is not yet in _knxObjects, so GetNextGA sees only the earlier
                // objects. The result is formatted as three levels, honouring
                // useExtendedAddresses.
                newSendingAddr.address = JalvirixKNX.GetNextGA(_knxObjects);
                newSendingAddr.addressString =  JalvirixKNX.ConvertKNXAddressToString(newSendingAddr.address, 3, this.useExtendedAddresses);
            }

            newDataObject.sendingAddress = newSendingAddr;
            newDataObject.listeningAddresses = new List<GroupAddress>();
            // An empty string keeps the empty list; any other text is split on commas.
            if (listeningAddress != "")
            {
                newDataObject.listeningAddresses = JalvirixKNX.ExtractGroupAddress(listeningAddress, ',');
            }
            
            newDataObject.filterIDs = new List<ConversionID>();
            newDataObject.operationIDs = new List<ConversionID>();
            // New objects always get 255 here. A conversion passed in is stored instead as the
            // single entry of operationIDs.
            newDataObject.conversionID = 255;
            // -1 means no conversion. With conversionID 4 and conversionInverted true,
            // operationIDs holds one entry with id 4 and inverted set, which CreateObjectNode
            // later writes as "4,1".
            if (conversionID != -1)
            {
                //Incorporate the conversion object
                ConversionID conversion_id = new ConversionID()
                {
                    id = (Int16)conversionID,
                    isInverted = conversionInverted
                };
                newDataObject.operationIDs.Add(conversion_id);
            }

            newDataObject.isFixed = isFixed;
            newDataObject.isVirtual = isVirtual;
            newDataObject.isGeneral = isGeneral;
            _knxObjects.Add(newDataObject);

        }
        /// <summary>
        /// Reads the protocol settings and objects from a saved element. IndAddress must be an
        /// integer and Keys must carry all three attributes, or an exception is thrown;
        /// UseExtendedAddresses and DefaultGA are optional. Parsed objects are appended to the
        /// existing list, so calling this twice doubles the objects.
        /// </summary>
        internal void ParseProtocol(System.Xml.XmlNode node)
        {

            this.physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);
            this.key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            this.key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            this.key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;
            // A file without this element reads as false. GetXMLProtocol always writes the
            // element.
            if (node.SelectSingleNode("UseExtendedAddresses") != null)
            {
                this.useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            }
            else
            {
                this.useExtendedAddresses = false;
            }
            XmlNodeList knx_objects = node.SelectNodes("KNXObject");
            ParseKNXObjects(knx_objects);

            // DefaultGA is handled only after all objects have been appended.
            XmlNode defaultGANode = node.SelectSingleNode("DefaultGA");

            if (defaultGANode != null)
            {
                this.ParseDefaultGANode?.Invoke(defaultGANode, new EventArgs());
            }
        }

        /// <summary>
        /// Writes the counterpart of ParseProtocol into the given element: IndAddress, Keys,
        /// UseExtendedAddresses, then one KNXObject per counted object. It returns the same element
        /// it received.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement protocolNode = xDoc.CreateElement("IndAddress");
            protocolNode.InnerText = physicalAddress.ToString();
            node.AppendChild(protocolNode);

            protocolNode = xDoc.CreateElement("Keys");
            protocolNode.SetAttribute("Key1", key1);
            protocolNode.SetAttribute("Key2", key2);
            protocolNode.SetAttribute("Key3", key3);
            node.AppendChild(protocolNode);

            XmlElement prot = xDoc.CreateElement("UseExtendedAddresses");
            prot.InnerText = this.useExtendedAddresses.ToString();
            node.AppendChild(prot);

            //Write the object list
            for (int i = 0; i < objectsCount; i++)
            {
                // Only indexes below objectsCount are written, so an object added without raising
                // the counter does not reach the file.
                protocolNode = CreateObjectNode(i, xDoc);
                node.AppendChild(protocolNode);
            }

            return node;
        }


        /// <summary>
        /// Turns each KNXObject element into an object, appends it and counts it in objectsCount.
        /// Description, Active, DPT, SendingAddress, ListeningAddresses, Flags, Priority, UpdateGA,
        /// IdxExternal, IdxConfig, IdxFilters and IdxOperations must all be present; Virtual is
        /// optional.
        /// </summary>
        internal void ParseKNXObjects(XmlNodeList _objects)
        {
            foreach (XmlNode _object in _objects)
            {
                KNXComObject newObject = new KNXComObject();
                newObject.description = _object.SelectSingleNode("Description").InnerText;
                newObject.commEnabled = Convert.ToBoolean(_object.SelectSingleNode("Active").InnerText);
                // The DPT comes from the stored number and description, not from converting text.
                newObject.dpt.value = (Int16)Convert.ToInt32(_object.SelectSingleNode("DPT").Attributes["Value"].Value);
                newObject.dpt.description = _object.SelectSingleNode("DPT").Attributes["Description"].Value;
                JalvirixKNX.ConvertStringToKNXAddress(_object.SelectSingleNode("SendingAddress").Attributes["Value"].Value,
                                                                out newObject.sendingAddress.address);
                // The sending address always gets index 0; listening addresses get their own
                // 0-based numbering from ExtractGroupAddress.
                newObject.sendingAddress.index = 0;
                newObject.sendingAddress.addressString = _object.SelectSingleNode("SendingAddress").Attributes["String"].Value;
                newObject.listeningAddresses = this.ExtractGroupAddress(_object.SelectSingleNode("ListeningAddresses"));
                newObject.U = Convert.ToBoolean(_object.SelectSingleNode("Flags").Attributes["U"].Value);
                newObject.T = Convert.ToBoolean(_object.SelectSingleNode("Flags").Attributes["T"].Value);
                newObject.Ri = Convert.ToBoolean(_object.SelectSingleNode("Flags").Attributes["Ri"].Value);
                newObject.W = Convert.ToBoolean(_object.SelectSingleNode("Flags").Attributes["W"].Value);
                newObject.R = Convert.ToBoolean(_object.SelectSingleNode("Flags").Attributes["R"].Value);
                newObject.priority = Convert.ToInt32(_object.SelectSingleNode("Priority").InnerText);
                newObject.updateGA = (short)Convert.ToInt32(_object.SelectSingleNode("UpdateGA").InnerText);
                newObject.externalID = (Int32)Convert.ToInt32(_object.SelectSingleNode("IdxExternal").InnerText);
                newObject.configID = (short)Convert.ToInt32(_object.SelectSingleNode("IdxConfig").InnerText);
                newObject.filterIDs = JalvirixConversion.ParseConversionIDs(_object.SelectSingleNode("IdxFilters").InnerText);
                newObject.operationIDs = JalvirixConversion.ParseConversionIDs(_object.SelectSingleNode("IdxOperations").InnerText);
                // Saved files carry no conversion id, so it is reset to 255, as in
                // CreateKNXObject.
                newObject.conversionID = 255;


                // A file without Virtual loads as neither virtual nor fixed. General is read only
                // when that attribute exists; otherwise the new object's default value stays.
                XmlNode virtual_node = _object.SelectSingleNode("Virtual");
                if (virtual_node != null)
                {
                    newObject.isVirtual = Convert.ToBoolean(virtual_node.Attributes["Status"].Value);
                    newObject.isFixed = Convert.ToBoolean(virtual_node.Attributes["Fixed"].Value);
                    if (virtual_node.Attributes["General"] != null)
                    {
                        newObject.isGeneral = Convert.ToBoolean(virtual_node.Attributes["General"].Value);
                    }
                }
                else
                {
                    newObject.isVirtual = false;
                    newObject.isFixed = false;
                }

                _knxObjects.Add(newObject);
                this.objectsCount++;
            }
        }

        /// <summary>
        /// Serializes _knxObjects[i] into a KNXObject element whose children ParseKNXObjects reads
        /// back. i must be a valid index into the list.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("KNXObject");
            // The ID attribute repeats IdxConfig and is not read by ParseKNXObjects.
            node.SetAttribute("ID", _knxObjects[i].configID.ToString());

            //Description    
            XmlElement child_internal = xDoc.CreateElement("Description");
            child_internal.InnerText = _knxObjects[i].description;
            node.AppendChild(child_internal);

            //Active    
            child_internal = xDoc.CreateElement("Active");
            child_internal.InnerText = _knxObjects[i].commEnabled.ToString();
            node.AppendChild(child_internal);

            //DPT        
            child_internal = xDoc.CreateElement("DPT");
            // Storing the number together with its description lets loading skip any text parsing
            // of the DPT.
            child_internal.SetAttribute("Value", _knxObjects[i].dpt.value.ToString());
            child_internal.SetAttribute("Description", _knxObjects[i].dpt.description.ToString());
            node.AppendChild(child_internal);


            //Sending address        
            child_internal = xDoc.CreateElement("SendingAddress");
            // Value holds the numeric address in decimal, while String keeps the address text.
            child_internal.SetAttribute("Value", _knxObjects[i].sendingAddress.address.ToString());
            child_internal.SetAttribute("String", _knxObjects[i].sendingAddress.addressString);
            node.AppendChild(child_internal);


            //Listening addresses     
            // 22/09/2016 Client asked to treat all the listening sources as the address to confirm the output
            child_internal = xDoc.CreateElement("ListeningAddresses");

            XmlElement child_internal1 = xDoc.CreateElement("Address");
            // One Address child is written per listening address. An empty list leaves
            // ListeningAddresses without children, which reads back as an empty list.
            foreach (GroupAddress ga in _knxObjects[i].listeningAddresses)
            {
                child_internal1 = xDoc.CreateElement("Address");

                child_internal1.SetAttribute("Value", ga.address.ToString());
                child_internal1.SetAttribute("String", ga.addressString);
                child_internal.AppendChild(child_internal1);
            }

            node.AppendChild(child_internal);

            //Flags        
            child_internal = xDoc.CreateElement("Flags");
            child_internal.SetAttribute("U", _knxObjects[i].U.ToString());
            child_internal.SetAttribute("T", _knxObjects[i].T.ToString());
            child_internal.SetAttribute("Ri", _knxObjects[i].Ri.ToString());
            child_internal.SetAttribute("W", _knxObjects[i].W.ToString());
            child_internal.SetAttribute("R", _knxObjects[i].R.ToString());
            node.AppendChild(child_internal);

            //Priority
            child_internal = xDoc.CreateElement("Priority");
            child_internal.InnerText = _knxObjects[i].priority.ToString();
            node.AppendChild(child_internal);

            //Update GA
            child_internal = xDoc.CreateElement("UpdateGA");
            child_internal.InnerText = _knxObjects[i].updateGA.ToString();
            node.AppendChild(child_internal);

            //IdxExternal
            child_internal = xDoc.CreateElement("IdxExternal");
            child_internal.InnerText = _knxObjects[i].externalID.ToString();
            node.AppendChild(child_internal);


            //IdxConfig
            child_internal = xDoc.CreateElement("IdxConfig");
            child_internal.InnerText = _knxObjects[i].configID.ToString();
            node.AppendChild(child_internal);

            //Operations node
            child_internal = xDoc.CreateElement("IdxOperations");
            string operationIDString = "";
            // Each entry is written as id,flag, with flag 1 meaning inverted, and entries are
            // joined with ';'. Ids 3 (inverted) and 7 give "3,1;7,0"; an empty list gives an empty
            // string.
            for (int j = 0; j < _knxObjects[i].operationIDs.Count; j++)
            {
                operationIDString += _knxObjects[i].operationIDs[j].id.ToString();
                if (_knxObjects[i].operationIDs[j].isInverted)
                {
                    operationIDString += ",1";
                }
                else
                {
                    operationIDString += ",0";
                }
                if (j != _knxObjects[i].operationIDs.Count - 1)
                {
                    operationIDString += ";";
                }
            }

            child_internal.InnerText = operationIDString;
            node.AppendChild(child_internal);

            //Filters node
            child_internal = xDoc.CreateElement("IdxFilters");
            string filterIDString = "";
            // Filters use the same format and are read back through the same ParseConversionIDs
            // call.
            for (int j = 0; j < _knxObjects[i].filterIDs.Count; j++)
            {
                filterIDString += _knxObjects[i].filterIDs[j].id.ToString();
                if (_knxObjects[i].filterIDs[j].isInverted)
                {
                    filterIDString += ",1";
                }
                else
                {
                    filterIDString += ",0";
                }
                if (j != _knxObjects[i].filterIDs.Count - 1)
                {
                    filterIDString += ";";
                }
            }

            child_internal.InnerText = filterIDString;
            node.AppendChild(child_internal);

            //Virtual node
            child_internal = xDoc.CreateElement("Virtual");
            // General is always written, so files saved here carry all three attributes.
            child_internal.SetAttribute("Status", _knxObjects[i].isVirtual.ToString());
            child_internal.SetAttribute("Fixed", _knxObjects[i].isFixed.ToString());
            child_internal.SetAttribute("General", _knxObjects[i].isGeneral.ToString());
            node.AppendChild(child_internal);

            return node;
        }

        /// <summary>
        /// Copies an edited grid row back into _knxObjects[rowIndex]. rowIndex must point to the
        /// object the row was built from.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            KNXComObject koDataInfo = this._knxObjects[rowIndex];
            // The index column shows configID plus one, so one is subtracted: a cell showing "5"
            // stores configID 4.
            koDataInfo.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            // Convert.ToBoolean returns false for a null value, so an unset check box saves as
            // disabled.
            koDataInfo.commEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);

            string descripValue = "";
            if (tempDataRow.Cells[COL_DESCRIPTION].Value == null)
            {
                koDataInfo.description = descripValue;
            }
            else
            {
                koDataInfo.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            }

            koDataInfo.dpt = JalvirixKNX.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());

            string groupAddress = "";
            // A null sending cell is converted as an empty string, and that empty text is stored
            // as the address string.
            if (tempDataRow.Cells[COL_SENDING].Value != null)
            {
                groupAddress = tempDataRow.Cells[COL_SENDING].Value.ToString();
            }
            JalvirixKNX.ConvertStringToKNXAddress(groupAddress, out koDataInfo.sendingAddress.address);
            koDataInfo.sendingAddress.addressString = groupAddress;

            groupAddress = "";
            if (tempDataRow.Cells[COL_LISTENING].Value != null)
            {
                groupAddress = tempDataRow.Cells[COL_LISTENING].Value.ToString();
            }
            koDataInfo.listeningAddresses = JalvirixKNX.ExtractGroupAddress(groupAddress, ',');

            // A flag is true only when the cell holds exactly its letter. The blank value "  " and
            // any other text give false.
            koDataInfo.U = (string)tempDataRow.Cells[COL_U].Value == "U" ? true : false;
            koDataInfo.T = (string)tempDataRow.Cells[COL_T].Value == "T" ? true : false;
            koDataInfo.Ri = (string)tempDataRow.Cells[COL_RI].Value == "Ri" ? true : false;
            koDataInfo.W = (string)tempDataRow.Cells[COL_W].Value == "W" ? true : false;
            koDataInfo.R = (string)tempDataRow.Cells[COL_R].Value == "R" ? true : false;

            // Priority text is mapped back through GetPriorityFromString, the counterpart of
            // ConvertPriorityValueToString used by PopulateRow.
            koDataInfo.priority = JalvirixKNX.GetPriorityFromString(tempDataRow.Cells[COL_PRIORITY].Value.ToString());
            this._knxObjects[rowIndex] = koDataInfo;
        }

        /// <summary>
        /// Builds the binary tree for the protocol: a container tagged 0x4 holding, in order, the
        /// 2-byte address (0x6), 12 key bytes (0x7), interface objects (0x8), the group address
        /// table (0x9), communication object flags (0xB), associations (0xA) and the per-object
        /// config array (0xC). The group address table must be built before the associations,
        /// because CreateAssociation looks addresses up in _groupAddresses; the order of the local
        /// calls below ensures this.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            //Create the protocol
            XBLNode protNode = new XBLNode(0x6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)physicalAddress)), false);

            //Create the keys node
            byte[] keys_data = new byte[12];
            // Each key contributes exactly its first four UTF-8 bytes. A key shorter than four
            // bytes makes BlockCopy throw ArgumentException, and a null key throws
            // ArgumentNullException.
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key1), 0, keys_data, 0, 4);
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key2), 0, keys_data, 4, 4);
            System.Buffer.BlockCopy(Encoding.UTF8.GetBytes(key3), 0, keys_data, 8, 4);

            XBLNode keysNode = new XBLNode(0x7, (UInt32)keys_data.Length, keys_data, false);


            //Create InterfaceObjects node
            XBLNode intefaceObjects = CreateInterfaceObjectsNode();

            //Create the GroupAddesses node
            XBLNode GANode = CreateGroupAddressesNode();

            //Create the comObjects node
            XBLNode comObjects = CreateComObjectsNode();

            //Create the Associations node
            XBLNode assocNode = CreateKNXAssocsNode();

            //Create the KNX Config node
            XBLNode configNode = CreateKNXConfigNode();

            // Container nodes are created with no data and the flag true. UpdateNodeLenghtAndData
            // is called only after all their children are added.
            XBLNode root = new XBLNode(0x4, 0, null, true);
            root.items.Add(protNode);
            root.items.Add(keysNode);
            root.items.Add(intefaceObjects);
            root.items.Add(GANode);
            root.items.Add(comObjects);
            root.items.Add(assocNode);
            root.items.Add(configNode);
            XBLParser.UpdateNodeLenghtAndData(ref root);
            return root;
        }

        /// <summary>
        /// Builds an array with one entry per enabled object, each holding four child nodes: DPT
        /// value (tag 1, 2 bytes), update GA (tag 2, 2 bytes), external id (tag 3, with the length
        /// that GetExternalIdBytes returns) and conversion id (tag 4, 1 byte). Entry positions
        /// match the object positions used in the com objects node and in the associations.
        /// </summary>
        private XBLNode CreateKNXConfigNode()
        {
            XBLNode configNode = new XBLNode(0xC, 0, null, true);
            XBLArray koArray = new XBLArray(0x1, 0, null, true, _enabledKnxObjects.Count);
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                koArray.items[i] = new List<XBLElement>();
                //DPT Node
                byte[] dpt_data = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects[i].dpt.value)), 0, dpt_data, 0, 2);
                XBLNode dptNode = new XBLNode(0x1, (UInt32)dpt_data.Length, dpt_data, false);
                koArray.items[i].Add(dptNode);
                //Update GA Node
                dpt_data = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects[i].updateGA)), 0, dpt_data, 0, 2);
                XBLNode updateGANode = new XBLNode(0x2, (UInt32)dpt_data.Length, dpt_data, false);
                koArray.items[i].Add(updateGANode);
                //External ID Node
                dpt_data = JalvirixBinaryOps.GetExternalIdBytes(_enabledKnxObjects[i].externalID, _enabledKnxObjects[i].useLinkTables);
                XBLNode extIDNode = new XBLNode(0x3, (UInt32)dpt_data.Length, dpt_data, false);
                koArray.items[i].Add(extIDNode);

                //Conversion ID node
                dpt_data = new byte[1];
                // Only the first byte from BitConverter is kept; on a little-endian machine the
                // default 255 becomes 0xFF.
                dpt_data[0] = BitConverter.GetBytes(_enabledKnxObjects[i].conversionID)[0];
                XBLNode conversionNode = new XBLNode(0x4, (UInt32)dpt_data.Length, dpt_data, false);
                koArray.items[i].Add(conversionNode);


                // Called once per entry, after all four of its child nodes are in place.
                XBLParser.UpdateArrayLenghtAndData(ref koArray, i);
            }
            configNode.items.Add(koArray);
            XBLParser.UpdateNodeLenghtAndData(ref configNode);
            return configNode;
        }

        /// <summary>
        /// Encodes the associations as a 2-byte count followed by 4 bytes per pair, address index
        /// first and object index second. Three associations make 14 bytes, with the second pair at
        /// offsets 6 and 8.
        /// </summary>
        private XBLNode CreateKNXAssocsNode()
        {
            // Rebuilding here makes the associations follow _enabledKnxObjects and the current
            // _groupAddresses at export time.
            MountAssociationsObject();
            int dataLength = 2 + this._associations.Count * 4;

            byte[] data = new byte[dataLength];
            //Copy the GA number
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_associations.Count)), 0, data, 0, 2);
            for (int i = 0; i < _associations.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)(_associations[i].addressIndex))), 0, data, (2 + i * 4), 2);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)(_associations[i].goIndex))), 0, data, (4 + i * 4), 2);

            }
            XBLNode nodeAssoc = new XBLNode(0xA, (UInt32)data.Length, data, false);
            return nodeAssoc;
        }
        /// <summary>
        /// Create the association objects with the links from the COM objects to the Address Table
        /// </summary>
        public void MountAssociationsObject()
        {
            // The list is replaced on each call. Object i gets one association for its sending
            // address and one per listening address, and CreateAssociation drops duplicate pairs.
            _associations = new List<Association>();
            //Create the association object                        
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                CreateAssociation((Int16)i, this._enabledKnxObjects[i].sendingAddress.address);
                foreach (GroupAddress ga in _enabledKnxObjects[i].listeningAddresses)
                {
                    CreateAssociation((Int16)i, ga.address);
                }
            }
        }
        /// <summary>
        /// Records one link using 1-based positions: the address's index in _groupAddresses plus
        /// one, and the object position plus one. An address missing from the table makes FindIndex
        /// return -1, so addressIndex becomes 0. A pair already present is skipped, so an object
        /// that listens on its own sending address gets a single link.
        /// </summary>
        private void CreateAssociation(Int16 configID, UInt16 address)
        {
            //Node with: Address index - COM Object index
            Association asc = new Association();
            Int16 recordIndex = 0;

            //Find the address in the corresponding address table
            recordIndex = (Int16)_groupAddresses.FindIndex(x => x.address == address);
            asc.addressIndex = (Int16)(recordIndex + 1);
            asc.goIndex = (Int16)(configID + 1);
            if (!_associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
            {
                _associations.Add(asc);
            }
        }

        /// <summary>
        /// Encodes a 2-byte count followed by two flag bytes per enabled object at offset 2 + 2i.
        /// Three objects give 8 bytes of data.
        /// </summary>
        private XBLNode CreateComObjectsNode()
        {
            int dataLength = 2 + _enabledKnxObjects.Count * 2;
            byte[] comObjectsData = new byte[dataLength];

            //Copy the GA number
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledKnxObjects.Count)), 0, comObjectsData, 0, 2);

            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                byte[] comObjFlagData = new byte[2];
                System.Buffer.BlockCopy(ConvertKNXFlagsToByte(_enabledKnxObjects[i]), 0, comObjectsData, (2 + i * 2), 2);
            }

            XBLNode nodeComObjs = new XBLNode(0xB, (UInt32)comObjectsData.Length, comObjectsData, false);
            return nodeComObjs;
        }

        /// <summary>
        /// Packs one object's flags and type into two bytes, following the layout described in the
        /// comment block below.
        /// </summary>
        private byte[] ConvertKNXFlagsToByte(KNXComObject KNXObject)
        {
            byte[] data = new byte[2];
            byte flagWValue = 0x10;
            byte flagUValue = 0x80;
            byte flagRiValue = 0x20;
            /*
             * First byte: U (bit 7), T (bit 6), Ri (bit 5), W (bit 4), R (bit 3),
             * communication enabled (bit 2) and the priority in the lowest bits.
             * Second byte: the type taken from the DPT.
             */
            byte flagEnabled = 0x04;
            if (KNXObject.Ri == true)
            {
                //Set the 'Read Value Response' flag
                data[0] |= flagRiValue;
            }
            if (KNXObject.U == true)
            {
                //Set the 'Update' flag
                data[0] |= flagUValue;
            }
            if (KNXObject.W == true)
            {
                //Set the 'Write' flag
                data[0] |= flagWValue;
            }
            if (KNXObject.T == true)
            {
                //Set the 'Transmit' flag
                byte flagTValue = 0x40;
                data[0] |= flagTValue;
            }
            if (KNXObject.R == true)
            {
                //Set the 'Read' flag
                byte flagRValue = 0x08;
                data[0] |= flagRValue;
            }

            // The priority is ORed into the same byte afterwards, so only values 0 to 3 stay
            // within bits 0 and 1. With U, W and R set, enabled, and priority 3, the first byte is
            // 0x80|0x10|0x08|0x04|0x03 = 0x9F.
            if (KNXObject.commEnabled == true)
            {
                //Set the 'enabled' flag
                data[0] |= flagEnabled;
            }
            //Copy the priority
            data[0] |= BitConverter.GetBytes(KNXObject.priority)[0];
            // The second byte is the first byte of the value returned by GetTypeFromDPT.
            data[1] = BitConverter.GetBytes(JalvirixKNX.GetTypeFromDPT(KNXObject.dpt))[0];
            return data;
        }

        /// <summary>
        /// Mounts the table, then encodes a 2-byte count followed by 2 bytes per address in sorted
        /// order. Two addresses give 6 bytes of data.
        /// </summary>
        private XBLNode CreateGroupAddressesNode()
        {
            MountGroupAddressesObject();
            //Copy the node content
            //+2 to consider the length
            int dataLength = 2 + _groupAddresses.Count * 2;
            byte[] gaData = new byte[dataLength];

            //Copy the GA number
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_groupAddresses.Count)), 0, gaData, 0, 2);
            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_groupAddresses[i].address)), 0, gaData, (2 + i * 2), 2);
            }

            XBLNode nodeGA = new XBLNode(0x9, (UInt32)gaData.Length, gaData, false);
            return nodeGA;
        }

        /// <summary>
        /// Collects every sending and listening address of the enabled objects, compared by numeric
        /// address so each appears once, then sorts them in ascending order. The first GroupAddress
        /// seen for an address is kept along with its text. For example, if object 0 sends on
        /// 0x0801 and listens on 0x0800, and object 1 sends on 0x0800, the result is 0x0800
        /// followed by 0x0801.
        /// </summary>
        public void MountGroupAddressesObject()
        {
            List<GroupAddress> gaList = new List<GroupAddress>();
            //Create the group address node
            //The first address has to be the sending one, then all the listener ones.
            foreach (KNXComObject knxObject in _enabledKnxObjects)
            {
                //We add the sending addresses if not exist yet
                if (!gaList.Exists(x => x.address == knxObject.sendingAddress.address))
                {
                    gaList.Add(knxObject.sendingAddress);
                }
                foreach (GroupAddress ga in knxObject.listeningAddresses)
                {
                    if (!gaList.Exists(x => x.address == ga.address))
                    {
                        gaList.Add(ga);
                    }
                }
            }
            //Order the gaList and store
            _groupAddresses = gaList.OrderBy(o => o.address).ToList<GroupAddress>();
        }

        /// <summary>
        /// Container tagged 0x8 with four children tagged 1 to 4: manufacturer id (2 bytes), order
        /// info (10 bytes), application version (5 bytes) and interface version (5 bytes).
        /// </summary>
        private XBLNode CreateInterfaceObjectsNode()
        {
            XBLNode root = new XBLNode(0x8, 0, null, true);
            XBLNode manufacturerNode = new XBLNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)manufacturerID)), false);
            XBLNode orderInfoNode = new XBLNode(2, 10, orderInfo, false);
            XBLNode applicationVersionNode = new XBLNode(3, 5, applicationVersion, false);
            XBLNode interfaceVersionNode = new XBLNode(4, 5, interfaceVersion, false);

            root.items.Add(manufacturerNode);
            root.items.Add(orderInfoNode);
            root.items.Add(applicationVersionNode);
            root.items.Add(interfaceVersionNode);

            XBLParser.UpdateNodeLenghtAndData(ref root);

            return root;
        }

        /// <summary>
        /// Appends twelve cells to row in COL_ order for _knxObjects[i]; cells are only added, so
        /// the row must start empty. The header shows configID, and the first cell shows configID
        /// plus one, the value from which SaveThisRow and AutoEnumGroupAddresses subtract one.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            MyButtonCell cellButton = new MyButtonCell();
            DataGridViewDisableButtonCell cellDisableButton = new DataGridViewDisableButtonCell();
            DataGridViewCheckBoxCell cellCheckBox = new DataGridViewCheckBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();

            //Create one cell for each column
            //Index
            row.HeaderCell.Value = _knxObjects[i].configID.ToString();

            cell.Value = (_knxObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Row enabled        
            cellCheckBox = new DataGridViewCheckBoxCell();
            cellCheckBox.Value = _knxObjects[i].commEnabled;
            cellCheckBox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cellCheckBox);

            //Description
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = _knxObjects[i].description;
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);

            //DPT
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 250;
            // AddAllDPTItemsToCombo returns the cell it filled. The value set below comes from
            // ConvertDPTValueToString and should match one of these items, or the grid raises its
            // DataError event for the cell.
            cellCombo = JalvirixKNX.AddAllDPTItemsToCombo(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            // With this display style, the cell shows no drop-down button until it is edited.
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixKNX.ConvertDPTValueToString(_knxObjects[i].dpt);
            row.Cells.Add(cellCombo);

            //Sending
            cellOptionsButton = new DataGridViewOptionsButtonCell();
            // Clicking the options button marks the cell through Tag and raises
            // AutoEnumKNXGroupAddress with start 0 and increment 1, passing the button's event
            // arguments along.
            cellOptionsButton.ButtonClickHandler = (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellOptionsButton.Tag = true;
                var args = new KNXAutoEnumStruct() { increment = 1, startAddress = 0 };
                AutoEnumKNXGroupAddress(args, e);
            };
            cellOptionsButton.Value = _knxObjects[i].sendingAddress.addressString;
            row.Cells.Add(cellOptionsButton);

            //Listening
            cell = new DataGridViewTextBoxCell();
            // 22/09/2016 Client asked to treat all the listening sources as the address to confirm the output
            if (_knxObjects[i].listeningAddresses != null && _knxObjects[i].listeningAddresses.Count > 0)
            {
                // Address strings are joined with commas, the separator SaveThisRow splits on: the
                // strings "a" and "b" become "a,b".
                cell.Value = "";
                foreach (GroupAddress ga in _knxObjects[i].listeningAddresses)
                {
                    if ((string)cell.Value == "")
                    {
                        cell.Value = cell.Value + ga.addressString;
                    }
                    else
                    {
                        cell.Value = cell.Value + "," + ga.addressString;
                    }
                }
            }
            else
            {
                cell.Value = "";
            }
            row.Cells.Add(cell);

            //U        
            cell = new DataGridViewTextBoxCell();
            // Each flag cell shows either its letter or two spaces, the blank value that
            // GetNextFlagValue and CheckThisRow test for.
            cell.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].U, "U", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //T        
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].T, "T", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Ri        
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].Ri, "Ri", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //W        
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].W, "W", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //R        
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].R, "R", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Priority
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
        /// Counterpart of GetPriorityFromString for the four combo items. Every value outside 0 to
        /// 3 falls back to "3: Low".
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
        /// Returns the first problem found, or "0" when the object passes, and writes the object's
        /// configID into firstError only on failure. The checks run in this order: at least one
        /// flag set, U or W set when listening addresses exist, a non-zero sending address (the
        /// address is unsigned), and an address no higher than 0x7FFF unless extended addresses are
        /// on. For example, 0x8000 fails without extended addresses and passes with them.
        /// </summary>
        internal string CheckProjectObjects(KNXComObject checkObject, ref int firstError)
        {
            if (!checkObject.U && !checkObject.T && !checkObject.W && !checkObject.R && !checkObject.Ri)//If do not have any flag up
            {
                firstError = (Int32)checkObject.configID;
                return "Enable one KNX flag at least";
            }
            else if (checkObject.listeningAddresses.Count > 0 && !checkObject.W && !checkObject.U)
            {
                firstError = (Int32)checkObject.configID;
                return "Flag 'U' or 'W' must be enabled if there are listening addresses configured";
            }
            else if (checkObject.sendingAddress.address <= 0)
            {
                firstError = (Int32)checkObject.configID;
                return "Invalid Sending Address";
            }
            else if (checkObject.sendingAddress.address > 0x7FFF && !this.useExtendedAddresses)
            {
                firstError = (Int32)checkObject.configID;
                return "Invalid Sending Address";
            }
            return "0";
        }
        /// <summary>
        /// Gives consecutive sending addresses to the selected cells. Every selected cell must be
        /// in the sending column; otherwise it returns false before changing anything. Cells are
        /// ordered by row, and the first gets startIndex while each following one adds increment:
        /// start 2048 with increment 2 over three rows gives 2048, 2050 and 2052. level only
        /// affects the text form, and extended addresses are not applied to it.
        /// </summary>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level,
                                            DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> cellList = new List<DataGridViewCell>();
            foreach (DataGridViewCell dgvC in cellCollection)
            {
                //If it is not the sending address column then returns false
                if (dgvC.ColumnIndex != this.COL_SENDING)
                {
                    return false;
                }
                cellList.Add(dgvC);
            }
            cellList = cellList.OrderBy(x => (x.RowIndex)).ToList<DataGridViewCell>();

            UInt16 actualAddress = (UInt16)(startIndex);
            for (int i = 0; i < cellList.Count; i++)
            {

                // Column 0 shows configID plus one, so subtracting one gives the list position,
                // which relies on list position being equal to configID.
                int index = Convert.ToInt32(cellList[i].OwningRow.Cells[0].Value) - 1;
                KNXComObject newObject = _knxObjects[index];
                newObject.sendingAddress = new GroupAddress
                {
                    address = actualAddress,
                    addressString = JalvirixKNX.ConvertKNXAddressToString(actualAddress, level, false),
                };
                _knxObjects[index] = newObject;
                CellModification cm = new CellModification
                {
                    colIndex = COL_SENDING,
                    newValue = newObject.sendingAddress.addressString,
                    objIndex = -1,
                    rowIndex = cellList[i].RowIndex,
                };
                // Each change reaches the grid only through this event, once per cell.
                this.UpdateObjectInDataGridView(cm, new EventArgs());
                // In the default unchecked context the UInt16 cast wraps: 65535 plus 1 gives 0.
                actualAddress = (UInt16)(actualAddress + increment);
            }
            return true;
        }

        public override String GetTabName()
        {
            return this._myTabName;
        }

        public override String GetPrefix()
        {
            return this._myPrefix;
        }

        /// <summary>
        /// Validates an edited row, applies the flag rules and returns the same row. isCorrect is
        /// only ever set to false, so the caller must pass it in as true. The sending cell must
        /// convert as one address and the listening cell must pass CheckKNXAddresses; a non-string
        /// value in either cell throws InvalidCastException at the casts.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            oldDataRow.Cells[COL_CONFIGID].ReadOnly = true;
            oldDataRow.Cells[COL_ENABLED].ReadOnly = false;

            if (indexChanged > 0 && indexChanged < this.columnsCount)
            {
                var value = oldDataRow.Cells[indexChanged].Value;
                if (value != null)
                {
                    var value_string = value.ToString();
                }
            }


            //Check the sending address to be correct
            string param = "";
            // A null cell is checked as an empty string.
            if (oldDataRow.Cells[COL_SENDING].Value != null)
            {
                param = (string)oldDataRow.Cells[COL_SENDING].Value;
            }
            UInt16 value1 = 0;
            if (!JalvirixKNX.ConvertStringToKNXAddress(param, out value1))
            {
                isCorrect = false;
            }


            //Check the listening addresses to be correct
            param = "";
            if (oldDataRow.Cells[COL_LISTENING].Value != null)
            {
                param = (string)oldDataRow.Cells[COL_LISTENING].Value;
            }
            // The flag rules run only when the listening addresses are valid, and then only for
            // the column named by indexChanged.
            if (!CheckKNXAddresses(param))
            {
                isCorrect = false;
            }
            else
            {
                //Check flags
                if (indexChanged == COL_U)
                {
                    //If the U flag is blank, auto uncheck the Ri flag
                    if (oldDataRow.Cells[COL_U].Value.ToString() == "  ")
                    {
                        // Together with the branches below, this keeps Ri only alongside U and
                        // never alongside R: clearing U clears Ri, setting Ri clears R and sets U,
                        // and setting R clears Ri.
                        oldDataRow.Cells[COL_RI].Value = "  ";
                    }
                }
                else if (indexChanged == COL_T)
                {
                    //No special actions
                }
                else if (indexChanged == COL_RI)
                {
                    //If the RI flag is up, auto uncheck the R flag
                    if (oldDataRow.Cells[COL_RI].Value.ToString() != "  ")
                    {
                        oldDataRow.Cells[COL_R].Value = "  ";
                        //Assure the flag U is up
                        oldDataRow.Cells[COL_U].Value = "U";
                    }
                }
                else if (indexChanged == COL_W)
                {
                    //No special actions
                }
                else if (indexChanged == COL_R)
                {
                    //If the R flag is up, auto uncheck the RI flag
                    if (oldDataRow.Cells[COL_R].Value.ToString() == "R")
                    {
                        oldDataRow.Cells[COL_RI].Value = "  ";
                    }
                }
            }

            //Do not allow set flags
            oldDataRow.Cells[COL_R].ReadOnly = true;
            // The flag cells are locked again after each check so the user cannot type into them.
            oldDataRow.Cells[COL_W].ReadOnly = true;
            oldDataRow.Cells[COL_RI].ReadOnly = true;
            oldDataRow.Cells[COL_T].ReadOnly = true;
            oldDataRow.Cells[COL_U].ReadOnly = true;

            return oldDataRow;
        }
        /// <summary>
        /// Check if the column can be multiselected
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Every column allows multiselect.
            return true;
        }
        /// <summary>
        /// Treats null as invalid and "" or "0" as no address. Any other text is split on commas,
        /// and each piece must convert, so one bad piece in "1/2/3,x" fails the whole string.
        /// </summary>
        private bool CheckKNXAddresses(String value)
        {
            if (value == null)
                return false;
            if (value == "" || value == "0")
            {
                return true;
            }
            string[] addressStringArray = value.Split(',');
            foreach (string s in addressStringArray)
            {
                UInt16 address = 0;
                if (!JalvirixKNX.ConvertStringToKNXAddress(s, out address))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// This method increments the index contained in all the objects after offset
        /// </summary>
        /// <param name="offset"></param>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // Shifts every object after offset by increment, setting both configID and externalID
            // to the new value. With five objects, offset 2 and increment 1, the objects at
            // positions 3 and 4 go from 3 and 4 to 4 and 5; the object at offset and those before
            // it are left alone.
            for (int i = (offset + 1); i < this._knxObjects.Count; i++)
            {
                int auxConfigID = this._knxObjects[i].configID + increment;
                KNXComObject newKnxObject = this._knxObjects[i];
                newKnxObject.configID = (Int16)auxConfigID;
                newKnxObject.externalID = (Int16)auxConfigID;
                _knxObjects[i] = newKnxObject;
            }
        }

        
        /// <summary>
        /// Builds a new object from a grid row whose KNX cells may start offsetColumn columns
        /// further right, for example 3 when three other columns come first. The enabled cell is
        /// not read: the object is always enabled with update GA 0, configID and externalID both
        /// equal offsetCfgId, and isError makes it fixed and virtual. Nothing is added to
        /// _knxObjects.
        /// </summary>
        internal KNXComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            KNXComObject retVal = new KNXComObject();

            string descripValue = "";
            if (row.Cells[COL_DESCRIPTION + offsetColumn].Value == null)
            {
                retVal.description = descripValue;
            }
            else
            {
                retVal.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            }
            retVal.configID = (short)offsetCfgId;
            retVal.externalID = retVal.configID;

            // The DPT and priority cells must not be null, because their values are converted with
            // ToString directly.
            retVal.dpt = JalvirixKNX.ConvertStringToDPTValue(row.Cells[COL_DPT + offsetColumn].Value.ToString());

            string groupAddress = "";
            if (row.Cells[COL_SENDING + offsetColumn].Value != null)
            {
                groupAddress = row.Cells[COL_SENDING + offsetColumn].Value.ToString();
            }
            JalvirixKNX.ConvertStringToKNXAddress(groupAddress, out retVal.sendingAddress.address);
            retVal.sendingAddress.addressString = groupAddress;

            groupAddress = "";
            if (row.Cells[COL_LISTENING + offsetColumn].Value != null)
            {
                groupAddress = row.Cells[COL_LISTENING + offsetColumn].Value.ToString();
            }
            retVal.listeningAddresses = JalvirixKNX.ExtractGroupAddress(groupAddress, ',');

            retVal.U = (string)row.Cells[COL_U + offsetColumn].Value == "U" ? true : false;
            retVal.T = (string)row.Cells[COL_T + offsetColumn].Value == "T" ? true : false;
            retVal.Ri = (string)row.Cells[COL_RI + offsetColumn].Value == "Ri" ? true : false;
            retVal.W = (string)row.Cells[COL_W + offsetColumn].Value == "W" ? true : false;
            retVal.R = (string)row.Cells[COL_R + offsetColumn].Value == "R" ? true : false;
            retVal.commEnabled = true;
            retVal.updateGA = 0;

            retVal.priority = JalvirixKNX.GetPriorityFromString(row.Cells[COL_PRIORITY + offsetColumn].Value.ToString());

            retVal.filterIDs = new List<ConversionID>();
            retVal.operationIDs = new List<ConversionID>();
            if (isError)
            {
                retVal.isFixed = true;
                retVal.isVirtual = true;
            }
            else
            {
                retVal.isFixed = false;
                retVal.isVirtual = false;
            }

            return retVal;
        }


        /// <summary>
        /// Returns the W flag of the object at index; index must be within _knxObjects.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_knxObjects[index].W == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Toggles a flag cell's text. Blank "  " becomes the letter of that flag column, any other
        /// text becomes blank, and a blank in a non-flag column stays blank. In the R column, "  "
        /// gives "R" and "R" gives "  ".
        /// </summary>
        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            if (actualValue == "  ")
            {
                if (flagIndex == COL_U)
                    actualValue = "U";
                else if (flagIndex == COL_R)
                    actualValue = "R";
                else if (flagIndex == COL_RI)
                    actualValue = "Ri";
                else if (flagIndex == COL_W)
                    actualValue = "W";
                else if (flagIndex == COL_T)
                    actualValue = "T";
                else
                    actualValue = "  ";
            }
            else
            {
                actualValue = "  ";
            }
            return actualValue;
        }
        
        /// <summary>
        /// Appends ten column indexes shifted by offset. The enabled and priority columns are left
        /// out, and R is listed before W.
        /// </summary>
        internal void GetVisibleColumns(List<Int32> visibleCols, int offset)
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
        /// Every value is accepted.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            return true;

        }
        
        
        /// <summary>
        /// Only the index column sorts numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts any value and returns an empty message.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, Object value, out string errorMessage)
        {
            errorMessage = "";

            return true;
        }
    }
}
