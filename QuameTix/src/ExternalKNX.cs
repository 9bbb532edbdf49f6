/*
 * Adapts KNX communication objects to a grid-based editor. It defines the ten KNX columns, fills
 * rows from the in-memory object list, validates edited rows and writes them back. Objects reach
 * _knxObjects from XML protocol nodes, from tab-separated signal files, from ESF or .knxproj
 * imports (which first become preview rows) or from grid rows. They leave as XML nodes or as a
 * binary XBL tree. The grid and the list are tied together by the COL_ indices and by the 1-based
 * number in the first column, which maps back to configID. Binary export works on
 * _enabledKnxObjects and builds the group address table before the association table, which looks
 * addresses up in it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;
using ClosedXML.Excel;
using System.IO;
using System.Text;
using System.Linq;

namespace QuameTix
{
    /// <summary>
    /// Holds one device's KNX settings (individual address, three keys, extended-address mode,
    /// interface identity bytes) and its communication objects, and acts as the KNX
    /// ExternalProtocol for the grid editor and the export paths.
    /// </summary>
    class ExternalKNX : ExternalProtocol
    {
        /// <summary>
        /// Replaced on every GetMyForm call, so it holds the most recently handed-out form.
        /// </summary>
        private frmExternalKNX _myForm;
        /// <summary>
        /// Master object list. Its order is the position PopulateRow, SaveThisRow and
        /// CreateObjectNode index by, so grid rows and list entries must stay aligned.
        /// </summary>
        public List<KNXComObject> _knxObjects;
        /// <summary>
        /// Subset exported to XBL. Nothing in this class assigns it, so it must be set before
        /// CreateExternalXBLNode, whose table builders all iterate it.
        /// </summary>
        public List<KNXComObject> _enabledKnxObjects;
        public List<KNXComObject> _knxObjectsForRestore;
        /// <summary>
        /// Number of objects GetXMLProtocol writes. The parse methods increment it per object
        /// added, but CreateKNXObject does not, so callers adding objects through that method must
        /// keep this in step with _knxObjects.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// Sorted, de-duplicated address table rebuilt by MountGroupAddressesObject; positions in
        /// it become the 1-based address indexes stored in associations.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        /// <summary>
        /// Pairs of 1-based address index and object index, rebuilt on every binary export by
        /// MountAssociationsObject.
        /// </summary>
        public List<Association> _associations;
        private string _myTabName = "KNX";
        private string _myPrefix = "KX";
        public int maxObjects = -1;
        public int maxGAddress = -1;
        public int maxAssociations = -1;
        private DataGridViewColumn ch_number;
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
        /// These indices must match the order of the list GetExternalCols returns, where position 0
        /// is the index column and 9 the priority column; every cell lookup by COL_ depends on that
        /// order.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_DPT = 1;
        public int COL_SENDING = 2;
        public int COL_LISTENING = 3;
        public int COL_U = 4;
        public int COL_T = 5;
        public int COL_RI = 6;
        public int COL_W = 7;
        public int COL_R = 8;
        public int COL_PRIORITY = 9;
        /// <summary>
        /// CheckThisExcelRow rejects any row whose cell count differs from this.
        /// </summary>
        public int columnsCount = 10;
        /// <summary>
        /// Apart from its name, its value 128 (0x80) is also the bit ConvertKNXFlagsToByte sets for
        /// the U flag.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Raised from the sending-address cell's options button with a KNXAutoEnumStruct as
        /// sender; Invoke is called directly, so a handler must be attached before the button is
        /// used.
        /// </summary>
        public event EventHandler AutoEnumKNXGroupAddress;
        /// <summary>
        /// Raised by AutoEnumGroupAddresses once per renumbered object, with a CellModification
        /// describing the cell to refresh passed as sender.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Stored as an int, but the XBL export writes only its low 16 bits, big-endian.
        /// </summary>
        public int physicalAddress;
        /// <summary>
        /// Each key contributes exactly four bytes to the XBL keys node, so each must encode to at
        /// least four UTF-8 bytes.
        /// </summary>
        public String key1;
        /// <summary>
        /// When false, CheckProjectObjects rejects any address above 32767.
        /// </summary>
        public Boolean useExtendedAddresses;
        public String key2;
        public String key3;
        public short manufacturerID = 0x0077;
        /// <summary>
        /// Fixed-size buffers written as 10-, 5- and 5-byte nodes by CreateInterfaceObjectsNode and
        /// refilled at those sizes from XBL.
        /// </summary>
        public byte[] orderInfo = new byte[10];
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];
        /// <summary>
        /// Creates the form, an empty object list, an empty association list and the column
        /// definitions. _enabledKnxObjects and _groupAddresses stay null until assigned or built.
        /// </summary>
        public ExternalKNX()
        {
            _myForm = new frmExternalKNX();
            _knxObjects = new List<KNXComObject>();
            _associations = new List<Association>();
            InitializeDataColumns();
        }
        
        /// <summary>
        /// Each call creates a fresh form and keeps it in _myForm.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalKNX();
            return _myForm;
        }

        /// <summary>
        /// The order here fixes the positions the COL_ indices refer to: ch_group ("sending") sits
        /// at 2 and ch_addressGroup ("listening") at 3.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>()
            {
                ch_number,
                ch_DPT,
                ch_group,
                ch_addressGroup,
                ch_u,
                ch_t,
                ch_ri,
                ch_w,
                ch_r,
                ch_priority
            };
        }

        /// <summary>
        /// Defines the ten columns with resource names and tooltips. The index and priority columns
        /// are hidden, and the five flag columns are read-only button columns, so their text is not
        /// typed in directly.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell cellTextBox = new DataGridViewTextBoxCell();
            DataGridViewCell cellComboBox = new DataGridViewComboBoxCell();
            DataGridViewCell cellButton = new DataGridViewButtonCell();

            ch_number = new DataGridViewColumn();
            ch_number.Name = Resources.knx_index;
            ch_number.ReadOnly = true;
            ch_number.Width = 25;
            ch_number.ValueType = typeof(uint);
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Visible = false;
            ch_number.CellTemplate = cellTextBox;
            ch_number.ToolTipText = Resources.knx_indexTooltip;

            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_DPT.CellTemplate = cellComboBox;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = Resources.knx_dptTooltip;


            ch_group = new DataGridViewColumn();
            ch_group.Name = Resources.knx_sending;
            ch_group.Width = 60;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = cellTextBox;
            ch_group.ToolTipText = Resources.knx_sendingTooltip;

            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = Resources.knx_listening;
            ch_addressGroup.Width = 60;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = cellTextBox;
            ch_addressGroup.ToolTipText = Resources.knx_listeningTooltip;

            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_u.CellTemplate = (DataGridViewCell)cellButton;
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = Resources.knx_UTooltip;

            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = (DataGridViewCell)cellButton;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = Resources.knx_TTooltip;

            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = (DataGridViewCell)cellButton;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = Resources.knx_RiTooltip;

            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = (DataGridViewCell)cellButton;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = Resources.knx_WTooltip;

            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = (DataGridViewCell)cellButton;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = Resources.knx_RTooltip;

            ch_priority = new DataGridViewColumn();
            ch_priority.Name = Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = cellComboBox;
            ch_priority.ReadOnly = false;
            ch_priority.Visible = false;
            ch_priority.ToolTipText = Resources.knx_priorityTooltip;
        }

        /// <summary>
        /// Checks an imported spreadsheet row and returns ERROR at the first failing check.
        /// errorMessage is always left empty. Each cell is read through ToString, so every cell
        /// value must be non-null.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int temp = 0;
            errorMessage = "";
            // A row with the wrong cell count is rejected before any cell is read, so the indexed
            // reads below stay in range.
            if (tempRow.Cells.Count != columnsCount)//bad number of columns
                return RowValidation.ERROR;

            // The index cell must hold an integer; the parsed value is not used further here.
            if (!int.TryParse(tempRow.Cells[COL_INDEX].Value.ToString(), out temp)) //Source External
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidDPT(tempRow.Cells[COL_DPT].Value.ToString())) //DPT
                return RowValidation.ERROR;

            ushort groupAddress;
            if (!JalvirixKNX.ConvertStringToKNXAddress(tempRow.Cells[COL_SENDING].Value.ToString(), out groupAddress))
                return RowValidation.ERROR;

            if (!JalvirixKNX.ValidKNXAddresses(tempRow.Cells[COL_LISTENING].Value.ToString()))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_U].Value.ToString(), "U"))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_T].Value.ToString(), "T"))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_RI].Value.ToString(), "Ri"))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_W].Value.ToString(), "W"))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R"))
                return RowValidation.ERROR;

            if (!JalvirixKNX.IsValidFlag(tempRow.Cells[COL_R].Value.ToString(), "R"))
                return RowValidation.ERROR;

            // GetPriorityFromString returns -1 for text it does not accept, and that marks the row
            // invalid.
            if (JalvirixKNX.GetPriorityFromString(tempRow.Cells[COL_PRIORITY].Value.ToString()) == -1)
                return RowValidation.ERROR;

            return RowValidation.OK;
        }

        /// <summary>
        /// Turns each line of an ESF export into a preview row. Any read error is logged and the
        /// whole result becomes null, whereas ExtractRowsFromKnxProj returns an empty list on
        /// failure, so callers must handle both outcomes.
        /// </summary>
        internal List<DataGridViewRow> ExtractRowsFromESFProj(string filename, string internalName)
        {
            List<DataGridViewRow> listExtractionRow =new List<DataGridViewRow>();
            try
            {
                using (var reader = File.ReadLines(filename, Encoding.Default).GetEnumerator())
                {
                    while(reader.MoveNext())
                    {
                        // A line that fails to convert yields null and is skipped, so one bad line
                        // does not stop the import.
                        DataGridViewRow newExtractionRow = CreateESFExtractionRow(reader.Current, internalName);
                        if (newExtractionRow!=null)
                            listExtractionRow.Add(newExtractionRow);
                    }
                }
                           
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                listExtractionRow = null;
            }
            return listExtractionRow;
        }

        /// <summary>
        /// Builds one preview row from a tab-separated line. Cell layout: 0 enabled check box, 1
        /// group, 2 subgroup, 3 name, 4 address, 5 DPT combo, 6 fifth field, 7 type (only for BS or
        /// MS), then U, T, Ri, W and R. ExtractObjectInfoFromESFRow reads these positions with
        /// offset 0. Any exception, such as a line with fewer than three fields, is logged and
        /// yields null.
        /// </summary>
        private DataGridViewRow CreateESFExtractionRow(String line, string internalName)
        {
            DataGridViewRow tempRow = new DataGridViewRow();
            try
            {
                String[] lineVals = line.Split('\t');
                // The first field is a dotted path whose last segment is the address; reversing it
                // puts the address first. Example: "A.B.C" becomes [C, B, A], giving address C,
                // subgroup B and group A. With "C" alone, both group cells are empty.
                string[] groupFields = lineVals[0].Split('.');
                Array.Reverse(groupFields);

                //enabled col
                DataGridViewCheckBoxCell cellEnabled = new DataGridViewCheckBoxCell();
                // The check box starts ticked; the null-DPT check at the end may clear and lock
                // it.
                cellEnabled.Value = true;
                cellEnabled.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
               
                tempRow.Cells.Add(cellEnabled);
                cellEnabled.ReadOnly = false;
                //Group Partial  col
                DataGridViewTextBoxCell cellTextBox = new DataGridViewTextBoxCell();
                if (groupFields.Length > 2)
                    cellTextBox.Value = groupFields[2];
                else
                    cellTextBox.Value = "";
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Subcroup col
                cellTextBox = new DataGridViewTextBoxCell();
                if (groupFields.Length > 1)
                    cellTextBox.Value = groupFields[1];
                else
                    cellTextBox.Value = "";
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Name col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = lineVals[1];
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Address col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = groupFields[0];
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //DTP col
                DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
                // The combo is filled from the third field, and its Value is tested for null at
                // the end of the method.
                cellCombo = JalvirixKNX.AddSpecificDPTItemsToCombo(cellCombo, lineVals[2]);
                cellCombo.FlatStyle = FlatStyle.Flat;
                tempRow.Cells.Add(cellCombo);
                cellCombo.ReadOnly = false;
                //High
                cellTextBox = new DataGridViewTextBoxCell();
                // The fifth tab field, when present, is the text later read as the listening
                // addresses.
                if (lineVals.Length > 4)
                    cellTextBox.Value = lineVals[4];
                else
                    cellTextBox.Value = "";
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Type
                if (internalName == "BS")
                {
                    DataGridViewComboBoxCell bacnetTypeCell = new DataGridViewComboBoxCell();
                    bacnetTypeCell = JalvirixBACnet.PopulateTypesComboBox(bacnetTypeCell, false, true);
                    // The type is derived from the DPT combo's value in cell 5; a null value there
                    // gives "2: AV".
                    bacnetTypeCell.Value = GetBACTypeFromKNXEIS(tempRow.Cells[5].Value);
                    tempRow.Cells.Add(bacnetTypeCell);
                    bacnetTypeCell.FlatStyle = FlatStyle.Flat;
                }
                else if (internalName == "MS")
                {
                    cellTextBox = new DataGridViewTextBoxCell();
                    cellTextBox.Value = "";
                    tempRow.Cells.Add(cellTextBox);
                    cellTextBox.ReadOnly = true;
                    
                }
                //U
                cellTextBox = new DataGridViewTextBoxCell();
                // Flags come from the text of cell 7, the type cell. U and W are set unless it
                // ends with "O", and T and R are set unless it ends with "I". The MS cell is
                // empty, so all four flags are set, while Ri is always left off as a single space.
                cellTextBox.Value = JalvirixKNX.ReturnFlag(!tempRow.Cells[7].Value.ToString().EndsWith("O"), "U", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //T
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(!tempRow.Cells[7].Value.ToString().EndsWith("I"), "T", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Ri
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = " ";
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //W
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(!tempRow.Cells[7].Value.ToString().EndsWith("O"), "W", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //R
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(!tempRow.Cells[7].Value.ToString().EndsWith("I"), "R", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                

                // A null DPT value marks a line with no chosen DPT; the row is greyed, unchecked
                // and locked so it cannot be ticked.
                if (cellCombo.Value == null)
                {
                    tempRow.DefaultCellStyle.ForeColor = System.Drawing.Color.DarkGray;
                    tempRow.DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
                    cellEnabled.Value = false;
                    tempRow.ReadOnly = true;
                    cellEnabled.ReadOnly = true;
                }
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                tempRow = null;
            }

            return tempRow;
        }

        /// <summary>
        /// Accepts every row unconditionally with an empty message.
        /// </summary>
        internal RowValidation CheckESFRow(DataGridViewRow dataGridViewRow, string internalName, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Accepts every row unconditionally with an empty message.
        /// </summary>
        internal RowValidation CheckKNXProjRow(DataGridViewRow dataGridViewRow, string internalName, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Parses a .knxproj file and converts each com object to a preview row, using the
        /// project's group addresses and address level. On any failure the message is logged and an
        /// empty list is returned, so a partial import is never returned.
        /// </summary>
        internal List<DataGridViewRow> ExtractRowsFromKnxProj(string filename, string internalName)
        {
            List<DataGridViewRow> listExtractionRow = new List<DataGridViewRow>();
            try
            {
                KNXProjectParser projectParser = new KNXProjectParser(filename);

                List<KNXProjComObject> comObjects = projectParser.ExtractComObjectsFromProject();
                List<KNXProjGroupAddress> gAddresses = projectParser._addresses;
                int addressLevel = projectParser.ExtractGALevel();

                foreach (KNXProjComObject comObject in comObjects)
                {
                    DataGridViewRow newExtractionRow = CreateKNXPROJextractionRow(comObject,gAddresses, internalName, addressLevel);
                    if (newExtractionRow != null)
                        listExtractionRow.Add(newExtractionRow);
                }

                   
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the exception object.
                JalvirixLog.WriteError("Unable to Import KNXProj: "+ ex.Message, 0);
                return new List<DataGridViewRow>();
            }
            return listExtractionRow;
        }

        /// <summary>
        /// Builds a KNXProj preview row. Compared with an ESF row, it has an extra description cell
        /// at 4, so the address, DPT, listening, type and flag cells each sit one position later.
        /// This is the offset of 1 that ExtractObjectInfoFromESFRow and ReplaceObjectFromESFRow
        /// apply when isESF is false.
        /// </summary>
        private DataGridViewRow CreateKNXPROJextractionRow(KNXProjComObject obj, List<KNXProjGroupAddress> gAddresses, string internalName, int addressLevel)
        {
            DataGridViewRow tempRow = new DataGridViewRow();
            try
            {
                //enabled col
                DataGridViewCheckBoxCell cellEnabled = new DataGridViewCheckBoxCell();
                cellEnabled.Value = true;
                cellEnabled.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                tempRow.Cells.Add(cellEnabled);
                cellEnabled.ReadOnly = false;
                //Group Partial  col
                DataGridViewTextBoxCell cellTextBox = new DataGridViewTextBoxCell();
                // The group, subgroup and name cells come from the entry whose id equals the
                // object's sendingName.
                cellTextBox.Value = ExtractGPNameOfThisAddress(gAddresses, obj.sendingName);
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Subcroup col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = ExtractGSNameOfThisAddress(gAddresses, obj.sendingName);
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Name col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = ExtractGANameOfThisAddress(gAddresses, obj.sendingName);
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //DEscription col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = obj.description;
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Address col
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = ExtractGAValueOfThisAddress(gAddresses, obj.sendingName, addressLevel);
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //DTP col
                DataGridViewTextBoxCell cellTexBox = new DataGridViewTextBoxCell();
                // The DPT is plain text here rather than a combo, so it cannot be changed in the
                // preview.
                cellTexBox.Value = GetValueFromKNXProjDPTType(obj.dataType);
                tempRow.Cells.Add(cellTexBox);
                cellTexBox.ReadOnly = true;
                //High
                cellTextBox = new DataGridViewTextBoxCell();
                // Each listening id is resolved to its address text and the results are joined
                // with ", ".
                cellTextBox.Value = ExtractSendingAddresses(gAddresses, obj.listeningName, addressLevel);
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Type
                if (internalName == "BS")
                {
                    DataGridViewComboBoxCell bacnetTypeCell = new DataGridViewComboBoxCell();
                    bacnetTypeCell = JalvirixBACnet.PopulateTypesComboBox(bacnetTypeCell, false, true);
                    // The type is derived from the DPT text in cell 6: for example, "1.001:
                    // switch" gives "5: BV" and "9.001: ..." gives "2: AV".
                    bacnetTypeCell.Value = GetBACTypeFromKNXEIS(tempRow.Cells[6].Value);
                    tempRow.Cells.Add(bacnetTypeCell);
                    bacnetTypeCell.FlatStyle = FlatStyle.Flat;
                }
                else if (internalName == "MS")
                {
                    cellTextBox = new DataGridViewTextBoxCell();
                    cellTextBox.Value = "";
                    tempRow.Cells.Add(cellTextBox);
                    cellTextBox.ReadOnly = true;

                }
                //U
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(obj.U, "U", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //T
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(obj.T, "T", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //Ri
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(obj.Ri, "Ri", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //W
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(obj.W, "W", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                //R
                cellTextBox = new DataGridViewTextBoxCell();
                cellTextBox.Value = JalvirixKNX.ReturnFlag(obj.R, "R", " ");
                tempRow.Cells.Add(cellTextBox);
                cellTextBox.ReadOnly = true;
                // A DPT text ending in ": " has an empty description part; such rows are greyed,
                // unchecked and locked.
                if (cellTexBox.Value.ToString().EndsWith(": "))
                {
                    tempRow.DefaultCellStyle.ForeColor = System.Drawing.Color.DarkGray;
                    tempRow.DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
                    cellEnabled.Value = false;
                    tempRow.ReadOnly = true;
                    cellEnabled.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                tempRow = null;
            }

            return tempRow;
        }

        internal void ParseKNXObjectsFromBACV4(string signalsFile)
        {
            string[] lines;
            string[] sepLine;
            int numObjects;
            lines = System.IO.File.ReadAllLines(signalsFile);
            sepLine = lines[2].Split('=');
            numObjects = Convert.ToInt32(sepLine[1]);
            for (int i = 4; i < lines.Length; i++)
            {
                string[] lineElements = lines[i].Split('\t');
                if (lineElements[1].StartsWith("1"))
                {
                    int index = Convert.ToInt32(lineElements[0]) - 2;
                    // The DPT is the default for the EIS number found before the first '-' in
                    // field 3 (zero-based).
                    string dpt = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)Convert.ToInt32(lineElements[3].Split('-')[0]));
                    // Enabled when field 13 contains "1"; the flags come from fields 6–9 and the
                    // sending and listening addresses from fields 4 and 5 (all zero-based).
                    bool enabled = lineElements[13].Contains("1");
                    bool r = lineElements[6].Contains("R");
                    bool w = lineElements[7].Contains("W");
                    bool t = lineElements[8].Contains("T");
                    bool u = lineElements[9].Contains("U");
                    string groupAddress = lineElements[4];
                    string addressGroup = lineElements[5];
                    this.CreateKNXObject(
                         index,
                         index,
                         dpt,
                         "",
                         u,
                         t,
                         false,
                         w,
                         r,
                         enabled,
                         3,
                         0,
                         0,
                         groupAddress,
                         addressGroup);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Same layout as ParseKNXObjectsFromBACV4, except that the enabled mark is in field 14 and
        /// every object gets DPT 1.001.
        /// </summary>
        internal void ParseKNXObjectsFromMBSV4(string signalsFile)
        {
            string[] lines;
            string[] sepLine;
            int numObjects;
            lines = File.ReadAllLines(signalsFile);
            sepLine = lines[2].Split('=');
            numObjects = Convert.ToInt32(sepLine[1]);
            for (int i = 4; i < lines.Length; i++)
            {
                string[] lineElements = lines[i].Split('\t');
                if (lineElements[1].StartsWith("1"))
                {
                    // Field 0 minus 2 gives the index, so "10" gives 8.
                    int index = Convert.ToInt32(lineElements[0]) - 2;
                    bool r = lineElements[6].Contains("R");
                    bool w = lineElements[7].Contains("W");
                    bool t = lineElements[8].Contains("T");
                    bool u = lineElements[9].Contains("U");
                    bool enabled = lineElements[14].Contains("1");
                    string groupAddress = lineElements[4];
                    string addressGroup = lineElements[5];
                    this.CreateKNXObject(
                         index,
                         index,
                         "1.001: switch",
                         "",
                         u,
                         t,
                         false,
                         w,
                         r,
                         enabled,
                         3,
                         0,
                         0,
                         groupAddress,
                         addressGroup);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Joins the address text of each listening id with ", ". An unknown id adds an empty
        /// entry, and an empty list gives "".
        /// </summary>
        private object ExtractSendingAddresses(List<KNXProjGroupAddress> gAddresses, List<string> listeningName, int level)
        {
            string listeningAddresses = "";
            foreach(string id in  listeningName)
            {
                if (listeningAddresses != "")
                    listeningAddresses += ", ";
                listeningAddresses += ExtractGAValueOfThisAddress(gAddresses, id,level);
            }
            return listeningAddresses;
        }

        /// <summary>
        /// Expects "DPST-a-b" or "DPT-a-b": the prefix up to the first '-' is dropped, and the rest is
        /// formatted as a.bbb. Example: "DPST-9-1" gives "9.001: ...". An empty string or a parse
        /// failure gives 1.001.
        /// </summary>
        private string GetValueFromKNXProjDPTType(string dataType)
        {
            try
            {
                if (dataType == "") //for virtual objects (without datatype)
                    return "1.001: switch";
                string temp = dataType.Substring(dataType.IndexOf("-") + 1);
                // A type with only one '-', such as "DPT-1", leaves no second '-', so Substring
                // throws and the catch returns the 1.001 default.
                int parte1 = Convert.ToInt32(temp.Substring(0, temp.IndexOf("-")));
                int parte2 = Convert.ToInt32(temp.Substring(temp.IndexOf("-") + 1, temp.Length - temp.IndexOf("-") - 1));
                temp = parte1.ToString() + "." + parte2.ToString().PadLeft(3, '0');
                temp = temp + ": " + JalvirixKNX.GetDPTDescriptionFromValue(temp);
                return temp;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "1.001: switch"; //if not recognized, default to 1.001
            }
        }

        /// <summary>
        /// Formats the first group address with this id at the project's address level, or returns
        /// "" when no entry matches.
        /// </summary>
        private object ExtractGAValueOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName, int level)
        {
            int ga_index = gAddresses.FindIndex(x => x.id == sendingName);
            if (ga_index != -1)
                return JalvirixKNX.ConvertKNXAddressToString(gAddresses[ga_index].address, level,false);
            return "";
        }

        /// <summary>
        /// Reads the Address children of a ListeningAddresses node in document order and numbers
        /// them from 0; each child needs a Value and a String attribute.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddress(XmlNode groupAddress)
        {
            XmlNodeList addressList = groupAddress.SelectNodes("Address");
            List<GroupAddress> _addresses = new List<GroupAddress>();
            short index = 0;
            foreach (XmlNode node in addressList)
            {
                GroupAddress newGA = default(GroupAddress);
                JalvirixKNX.ConvertStringToKNXAddress(node.Attributes["Value"].Value, out newGA.address);
                newGA.index = index;
                newGA.addressString = node.Attributes["String"].Value;
                _addresses.Add(newGA);
                index++;
            }

            return _addresses;
        }

        /// <summary>
        /// Maps a DPT text to a BACnet object type: text starting with "1" gives "5: BV", and
        /// anything else, or null, gives "2: AV".
        /// </summary>
        private object GetBACTypeFromKNXEIS(object dpt)
        {
            if (dpt == null)
                return "2: AV";
            else if (dpt != null && dpt.ToString().StartsWith("1"))
                return "5: BV";
            else
                return "2: AV";
        }

        /// <summary>
        /// This lookup and the two below return the gaName, gsName or gpName of the first entry
        /// whose id equals sendingName, or "" when none does.
        /// </summary>
        private object ExtractGANameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress address in gAddresses)
            {
                if (sendingName == address.id)
                    return address.gaName;
            }
            return "";
        }

        private object ExtractGSNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress address in gAddresses)
            {
                if (sendingName == address.id)
                    return address.gsName;
            }
            return "";
        }

        private object ExtractGPNameOfThisAddress(List<KNXProjGroupAddress> gAddresses, string sendingName)
        {
            foreach (KNXProjGroupAddress address in gAddresses)
            {
                if (sendingName == address.id)
                    return address.gpName;
            }
            return "";
        }

        /// <summary>
        /// Restores settings and objects from a node written by GetXMLProtocol. IndAddress and Keys
        /// with Key1–Key3 are required. Objects are appended to _knxObjects without clearing it, so
        /// parsing the same node twice duplicates them.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            // IndAddress must hold a decimal integer.
            this.physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);
            this.key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            this.key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            this.key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;
            //UseExtendedAddresses node is new, so devices restored from config will have a null node
            if (node.SelectSingleNode("UseExtendedAddresses") != null)
            {
                useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            }
            else
            {
                useExtendedAddresses = false;
            }
            XmlNodeList knxObjects = node.SelectNodes("KNXObject");
            this.ParseKNXObjects(knxObjects);
        }
        /// <summary>
        /// Writes IndAddress, Keys and UseExtendedAddresses, then one KNXObject element per object,
        /// in the shape ParseProtocol reads back. It returns the same node it was given.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement protocolElement = xDoc.CreateElement("IndAddress");
            protocolElement.InnerText = this.physicalAddress.ToString();
            node.AppendChild(protocolElement);
            protocolElement = xDoc.CreateElement("Keys");
            protocolElement.SetAttribute("Key1", this.key1);
            protocolElement.SetAttribute("Key2", this.key2);
            protocolElement.SetAttribute("Key3", this.key3);
            node.AppendChild(protocolElement);
            XmlElement useExtendedElement = xDoc.CreateElement("UseExtendedAddresses");
            useExtendedElement.InnerText = useExtendedAddresses.ToString();
            node.AppendChild(useExtendedElement);
            // Only the first objectsCount objects are written, so objectsCount must not exceed
            // _knxObjects.Count.
            for (int i = 0; i < this.objectsCount; i++)
            {

                protocolElement = CreateObjectNode(i, xDoc);
                //Append this Object to this protocol node
                node.AppendChild(protocolElement);
            }

            return node;
        }

        /// <summary>
        /// Each KNXObject element becomes one appended object. commEnabled is set true whatever the
        /// "Ce" attribute says, and the conversion id is reset to 0xFF. The Virtual element is
        /// optional: when it is absent the object is neither virtual nor fixed, and General is
        /// optional within it. The object's own description is not part of this format.
        /// </summary>
        internal void ParseKNXObjects(XmlNodeList _objects)
        {
            foreach (XmlNode node in _objects)
            {
                KNXComObject newObject = new KNXComObject();
                // The DPT value is parsed as an int and then narrowed to short.
                newObject.dpt.value = (short)Convert.ToInt32(node.SelectSingleNode("DPT").Attributes["Value"].Value);
                newObject.dpt.description = node.SelectSingleNode("DPT").Attributes["Description"].Value;
                JalvirixKNX.ConvertStringToKNXAddress(node.SelectSingleNode("SendingAddress").Attributes["Value"].Value, out newObject.sendingAddress.address);
                newObject.sendingAddress.index = 0;
                newObject.sendingAddress.addressString = node.SelectSingleNode("SendingAddress").Attributes["String"].Value;
                newObject.listeningAddresses = ExtractGroupAddress(node.SelectSingleNode("ListeningAddresses"));
                newObject.U = Convert.ToBoolean(node.SelectSingleNode("Flags").Attributes["U"].Value);
                newObject.T = Convert.ToBoolean(node.SelectSingleNode("Flags").Attributes["T"].Value);
                newObject.Ri = Convert.ToBoolean(node.SelectSingleNode("Flags").Attributes["Ri"].Value);
                newObject.W = Convert.ToBoolean(node.SelectSingleNode("Flags").Attributes["W"].Value);
                newObject.R = Convert.ToBoolean(node.SelectSingleNode("Flags").Attributes["R"].Value);
                newObject.commEnabled = true;
                // Priority, UpdateGA, IdxExternal and IdxConfig are required child elements with
                // integer text; a missing one throws.
                newObject.priority = Convert.ToInt32(node.SelectSingleNode("Priority").InnerText);
                newObject.updateGA = (short)Convert.ToInt32(node.SelectSingleNode("UpdateGA").InnerText);
                newObject.externalID =Convert.ToInt32(node.SelectSingleNode("IdxExternal").InnerText);
                newObject.configID = (short)Convert.ToInt32(node.SelectSingleNode("IdxConfig").InnerText);
                // Filters and operations are parsed from the "id,flag;id,flag" text
                // CreateObjectNode writes.
                newObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                newObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                newObject.conversionID = 0xFF;
                var tempXMLnode = node.SelectSingleNode("Virtual");
                if (tempXMLnode != null)//to compatible with the old project files
                {
                    newObject.isVirtual = Convert.ToBoolean(tempXMLnode.Attributes["Status"].Value);
                    newObject.isFixed = Convert.ToBoolean(tempXMLnode.Attributes["Fixed"].Value);
                    if (tempXMLnode.Attributes["General"] != null)
                        newObject.isGeneral = Convert.ToBoolean(tempXMLnode.Attributes["General"].Value);
                }
                else
                {
                    newObject.isVirtual = false;
                    newObject.isFixed = false;
                }
                _knxObjects.Add(newObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Serialises object i of _knxObjects; both the ID attribute and IdxConfig carry configID.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement item = xDoc.CreateElement("KNXObject");

            item.SetAttribute("ID", (_knxObjects[i].configID).ToString());

            XmlElement subitem = xDoc.CreateElement("DPT");
            subitem.SetAttribute("Value", _knxObjects[i].dpt.value.ToString());
            subitem.SetAttribute("Description", _knxObjects[i].dpt.description.ToString());
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("SendingAddress");
            subitem.SetAttribute("Value", _knxObjects[i].sendingAddress.address.ToString());
            subitem.SetAttribute("String", _knxObjects[i].sendingAddress.addressString);
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("ListeningAddresses");
            XmlElement listeningAddress = xDoc.CreateElement("Address");
            foreach (GroupAddress ga in _knxObjects[i].listeningAddresses)
            {
                listeningAddress = xDoc.CreateElement("Address");
                listeningAddress.SetAttribute("Value", ga.address.ToString());
                listeningAddress.SetAttribute("String", ga.addressString);
                subitem.AppendChild(listeningAddress);
            }
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("Flags");
            subitem.SetAttribute("U", _knxObjects[i].U.ToString());
            subitem.SetAttribute("T", _knxObjects[i].T.ToString());
            subitem.SetAttribute("Ri", _knxObjects[i].Ri.ToString());
            subitem.SetAttribute("W", _knxObjects[i].W.ToString());
            subitem.SetAttribute("R", _knxObjects[i].R.ToString());
            subitem.SetAttribute("Ce", _knxObjects[i].commEnabled.ToString());
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("Priority");
            subitem.InnerText = _knxObjects[i].priority.ToString();
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("UpdateGA");
            subitem.InnerText = _knxObjects[i].updateGA.ToString();
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("IdxExternal");
            subitem.InnerText = _knxObjects[i].externalID.ToString();
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("IdxConfig");
            subitem.InnerText = _knxObjects[i].configID.ToString();
            item.AppendChild(subitem);

            // Conversion ids are written as "id,flag" pairs joined by ";", where the flag is 1
            // when inverted. Example: id 3 plain and id 7 inverted give "3,0;7,1", and an empty
            // list gives "".
            subitem = xDoc.CreateElement("IdxOperations");
            string ids = "";
            for (int j = 0; j < _knxObjects[i].operationIDs.Count; j++)
            {
                ids += _knxObjects[i].operationIDs[j].id.ToString();
                if (_knxObjects[i].operationIDs[j].isInverted)
                    ids += ",1";
                else
                    ids += ",0";
                if (j != _knxObjects[i].operationIDs.Count - 1)
                    ids += ";";
            }
            subitem.InnerText = ids;
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("IdxFilters");
            ids = "";
            for (int j = 0; j < _knxObjects[i].filterIDs.Count; j++)
            {
                ids += _knxObjects[i].filterIDs[j].id.ToString();
                if (_knxObjects[i].filterIDs[j].isInverted)
                    ids += ",1";
                else
                    ids += ",0";
                if (j != _knxObjects[i].filterIDs.Count - 1)
                    ids += ";";
            }
            subitem.InnerText = ids;
            item.AppendChild(subitem);

            subitem = xDoc.CreateElement("Virtual");
            subitem.SetAttribute("Status", _knxObjects[i].isVirtual.ToString());
            subitem.SetAttribute("Fixed", _knxObjects[i].isFixed.ToString());
            subitem.SetAttribute("General", _knxObjects[i].isGeneral.ToString());
            item.AppendChild(subitem);
            return item;
        }

        /// <summary>
        /// Appends a new object to _knxObjects without touching objectsCount; idxConfig and
        /// idxExternal are narrowed to short. Listening text "" gives an empty list, and any other
        /// text is split on ','.
        /// </summary>
        public void CreateKNXObject(
            int idxConfig,
            int idxExternal,
            string dptString,
            string description,
            bool U,
            bool T,
            bool Ri,
            bool W,
            bool R,
            bool enabled,
            int priority,
            int type,
            int updateGA,
            string sendingAddress = null,
            string listeningAddress = ""
        )
        {
            KNXComObject newObject = new KNXComObject();
            newObject.configID = (short)(idxConfig);
            newObject.externalID = (short)(idxExternal);
            newObject.dpt = JalvirixKNX.ConvertStringToDPTValue(dptString);
            newObject.U = U;
            newObject.T = T;
            newObject.Ri = Ri;
            newObject.W = W;
            newObject.R = R;
            newObject.commEnabled = enabled;
            newObject.priority = priority;
            newObject.updateGA = (short)updateGA;
            newObject.operationIDs = new List<ConversionID>();
            newObject.listeningAddresses = new List<GroupAddress>();
            GroupAddress tempGA = new GroupAddress();
            ushort add = 1;
            // Null or unparsable text sends control to the else branch; the initial 1 in add is
            // always overwritten, since an out argument must be assigned by the callee.
            bool validAddress = (JalvirixKNX.ConvertStringToKNXAddress(sendingAddress, out add));
            if (validAddress)
            {
                tempGA.address = add;
                tempGA.addressString = sendingAddress;
            }
            else
            {
                // GetNextGA sees the list before this object is added, so the new object is not
                // counted; the result is formatted at three levels.
                tempGA.address = JalvirixKNX.GetNextGA(_knxObjects);
                tempGA.addressString = JalvirixKNX.ConvertKNXAddressToString(tempGA.address, 3, useExtendedAddresses);
            }
                newObject.sendingAddress = tempGA;

            newObject.listeningAddresses = new List<GroupAddress>();
            if (listeningAddress != "")                
                newObject.listeningAddresses=JalvirixKNX.ExtractGroupAddress(listeningAddress, ',');

            newObject.filterIDs = new List<ConversionID>();
            newObject.conversionID = 0xFF;
            newObject.filterIDs = new List<ConversionID>();
            newObject.operationIDs = new List<ConversionID>();
            newObject.conversionID = 0xFF;

            _knxObjects.Add(newObject);
        }

        /// <summary>
        /// Adds cells for object i in COL_ order. The header shows configID and the index cell
        /// shows configID + 1, so configID 4 shows "4" and "5". SaveThisRow and
        /// AutoEnumGroupAddresses subtract 1 from the index cell to find the object again.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cellTextBox = new DataGridViewTextBoxCell();
            DataGridViewRowHeaderCell headerCell = row.HeaderCell;
            headerCell.Value = (_knxObjects[i].configID).ToString();
            cellTextBox.Value = (_knxObjects[i].configID + 1).ToString();
            cellTextBox.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellTextBox);
            DataGridViewComboBoxCell tempCellCombo = new DataGridViewComboBoxCell();
            tempCellCombo.DropDownWidth = 250;
            tempCellCombo = JalvirixKNX.AddAllDPTItemsToCombo(tempCellCombo);
            tempCellCombo.FlatStyle = FlatStyle.Flat;
            tempCellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            tempCellCombo.Value = JalvirixKNX.ConvertDPTValueToString(_knxObjects[i].dpt);
            row.Cells.Add(tempCellCombo);

            // Declared before being assigned so the click handler's closure can refer to the cell
            // itself and set its Tag.
            DataGridViewOptionsButtonCell oddEvenCell = null;
            oddEvenCell = new DataGridViewOptionsButtonCell
            {
                ButtonClickHandler = new EventHandler<OptionsButton.OptionsButtonEventArgs>((sender, e) =>
                {
                    oddEvenCell.Tag = true;
                    KNXAutoEnumStruct kNX = new KNXAutoEnumStruct()
                    {
                        increment = 1,
                        startAddress = 0
                    };
                    // The struct is passed as sender, with a fixed start of 0 and an increment of
                    // 1.
                    AutoEnumKNXGroupAddress.Invoke(kNX, e);
                })
            };

            oddEvenCell.Value=_knxObjects[i].sendingAddress.addressString;
            row.Cells.Add(oddEvenCell);
            // Fixed objects keep their sending address read-only.
            if (_knxObjects[i].isFixed)
                oddEvenCell.ReadOnly = true;

            cellTextBox = new DataGridViewTextBoxCell();
            // Listening addresses are joined with "," and no spaces, the same separator
            // SaveThisRow splits on.
            if (_knxObjects[i].listeningAddresses != null && _knxObjects[i].listeningAddresses.Count>0)
            {
                cellTextBox.Value = "";
                foreach (GroupAddress gA in _knxObjects[i].listeningAddresses)
                {
                    if ((string)cellTextBox.Value == "")
                        cellTextBox.Value = cellTextBox.Value + (string)gA.addressString;
                    else
                        cellTextBox.Value = cellTextBox.Value + "," + gA.addressString;
                }
            }
            else
            {
                cellTextBox.Value = "";
            }
            row.Cells.Add(cellTextBox);

            cellTextBox = new DataGridViewTextBoxCell();
            // An unset flag is two spaces here, the value CheckThisRow and GetNextFlagValue test
            // against; ESF preview rows use a single space instead.
            cellTextBox.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].U, "U", "  ");
            row.Cells.Add(cellTextBox);
            cellTextBox.ReadOnly = true;
            cellTextBox = new DataGridViewTextBoxCell();
            cellTextBox.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].T, "T", "  ");
            row.Cells.Add(cellTextBox);
            cellTextBox.ReadOnly = true;
            cellTextBox = new DataGridViewTextBoxCell();
            cellTextBox.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].Ri, "Ri", "  ");
            row.Cells.Add(cellTextBox);
            cellTextBox.ReadOnly = true;
            cellTextBox = new DataGridViewTextBoxCell();
            cellTextBox.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].W, "W", "  ");
            row.Cells.Add(cellTextBox);
            cellTextBox.ReadOnly = true;
            cellTextBox = new DataGridViewTextBoxCell();
            cellTextBox.Value = JalvirixKNX.ReturnFlag(_knxObjects[i].R, "R", "  ");
            row.Cells.Add(cellTextBox);
            cellTextBox.ReadOnly = true;
            
            // The items use the same "n: Name" text ConvertPriorityValueToString produces, so the
            // stored priority always matches an item.
            tempCellCombo = new DataGridViewComboBoxCell();            
            tempCellCombo.DropDownWidth = 50;
            tempCellCombo.Items.Add("0: System");
            tempCellCombo.Items.Add("1: Normal");
            tempCellCombo.Items.Add("2: Urgent");
            tempCellCombo.Items.Add("3: Low");
            tempCellCombo.FlatStyle = FlatStyle.Flat;
            tempCellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            tempCellCombo.Value = ConvertPriorityValueToString(_knxObjects[i].priority);
            row.Cells.Add(tempCellCombo);
        }

        /// <summary>
        /// Any value outside 0–3 is shown as "3: Low".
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
        /// Renumbers the sending addresses of the selected cells. Every selected cell must be in
        /// the sending column shifted by colOffset; otherwise false is returned before any object
        /// changes.
        /// </summary>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> selectedCells = new List<DataGridViewCell>();
            int newAddress;
            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_SENDING + colOffset)
                    return false;
                selectedCells.Add(cell);
            }
            //Fix the cell order
            selectedCells = selectedCells.OrderBy(x => x.RowIndex).ToList();

            newAddress = startIndex;
            for (int z = 0; z < selectedCells.Count; z++)
            {
                // The object is found from the row's 1-based index cell, not from the row
                // position. Virtual objects are skipped and use up no address: with start 2049,
                // increment 1 and rows A, virtual B and C, A gets 2049 and C gets 2050.
                int selectedObjectIndex = Convert.ToInt32(selectedCells[z].OwningRow.Cells[0].Value) - 1;
                KNXComObject tempObject = _knxObjects[selectedObjectIndex];
                if (!tempObject.isVirtual)
                {
                    // The text is built with extended addressing off, whatever
                    // useExtendedAddresses holds.
                    tempObject.sendingAddress = new GroupAddress()
                    {
                        address = (ushort)newAddress,
                        addressString = JalvirixKNX.ConvertKNXAddressToString((ushort)newAddress, (int)level, false)
                    };
                    _knxObjects[selectedObjectIndex] = tempObject;
                    // Fired once per renumbered row so the grid cell shows the new text; a handler
                    // must be attached.
                    this.UpdateObjectInDataGridView.Invoke(new CellModification()
                    {
                        rowIndex = selectedCells[z].RowIndex,
                        colIndex = COL_SENDING + colOffset,
                        objIndex = -1, //DataGridViewIndex is more reliable than our own object index.
                        newValue = tempObject.sendingAddress.addressString
                    }, new EventArgs());                    
                    newAddress = newAddress + increment;
                }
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
        /// Validates an edited row and applies the flag rules. isCorrect is only ever set to false
        /// here, so the caller must start it at true. The flag rules run whenever the listening
        /// text is valid, even if the sending address failed.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect,bool enabledRow)
        {
            String temp = "";
            if (oldDataRow.Cells[this.COL_SENDING].Value != null)
                temp = (string)oldDataRow.Cells[this.COL_SENDING].Value;
            ushort dummyAddress=0;
            if (!JalvirixKNX.ConvertStringToKNXAddress(temp,out dummyAddress))
            {
                isCorrect = false;
            }

            temp = "";
            if (oldDataRow.Cells[this.COL_LISTENING].Value != null)
                temp = (string)oldDataRow.Cells[this.COL_LISTENING].Value;
            if (!CheckKNXAddresses( temp))
            {
                isCorrect = false;
            }
            else
            {
                // Turning U off also clears Ri, turning Ri on clears R and sets U, and turning R
                // on clears Ri; edits to T or W have no side effects.
                if (indexChanged == COL_U)
                {
                    if (oldDataRow.Cells[this.COL_U].Value.ToString() == "  ")
                    {
                        oldDataRow.Cells[this.COL_RI].Value = "  ";
                    }
                }
                else if (indexChanged == COL_T)
                {
                }
                else if (indexChanged == COL_RI)
                {
                    if (oldDataRow.Cells[this.COL_RI].Value.ToString() != "  ")
                    {
                        oldDataRow.Cells[this.COL_R].Value = "  ";
                        oldDataRow.Cells[this.COL_U].Value = "U";
                    }
                }
                else if (indexChanged == COL_W)
                {
                }
                else if (indexChanged == COL_R)
                {
                    if (oldDataRow.Cells[this.COL_R].Value.ToString() == "R")
                    {
                        oldDataRow.Cells[this.COL_RI].Value = "  ";
                    }
                }
                
            }
            // The five flag cells are made read-only on every call, whatever the outcome.
            oldDataRow.Cells[this.COL_R].ReadOnly = true;
            oldDataRow.Cells[this.COL_W].ReadOnly = true;
            oldDataRow.Cells[this.COL_RI].ReadOnly = true;
            oldDataRow.Cells[this.COL_T].ReadOnly = true;
            oldDataRow.Cells[this.COL_U].ReadOnly = true;
            return oldDataRow;
        }

        /// <summary>
        /// Null is rejected, "" and "0" mean no listening address, and any other text is split on
        /// ',' with every part required to convert.
        /// </summary>
        private bool CheckKNXAddresses(String value)
        {
            if (value == null)
                return false;
            string[] destStrings;
            if (value == "" || value=="0")
                return true;
            destStrings = value.Split(',');
            foreach (String address in destStrings)
            {
                ushort tempInt = 0;
                if (!JalvirixKNX.ConvertStringToKNXAddress(address, out tempInt))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a grid row back into the object at rowIndex, so the row and the list position
        /// must correspond. commEnabled is always set true, and a flag is on only if its cell text
        /// equals the flag name exactly.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            KNXComObject tempObject = _knxObjects[rowIndex];
            // The index cell holds the 1-based number from PopulateRow; subtracting 1 restores
            // configID.
            tempObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[this.COL_INDEX].Value.ToString())-1);
            tempObject.dpt = JalvirixKNX.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());
            String groupAddress ="";
            if (tempDataRow.Cells[this.COL_SENDING].Value != null)
                groupAddress = tempDataRow.Cells[this.COL_SENDING].Value.ToString();
            // The conversion result is ignored, and the text is stored as typed.
            JalvirixKNX.ConvertStringToKNXAddress(groupAddress, out tempObject.sendingAddress.address);
            tempObject.sendingAddress.addressString = groupAddress;
            String destAddress="";
            if (tempDataRow.Cells[this.COL_LISTENING].Value != null)
                destAddress = tempDataRow.Cells[this.COL_LISTENING].Value.ToString();

            // An empty listening cell is passed on as "".
            tempObject.listeningAddresses  = JalvirixKNX.ExtractGroupAddress(destAddress,',');
            
            tempObject.U = (string)tempDataRow.Cells[this.COL_U].Value == "U";
            tempObject.T = (string)tempDataRow.Cells[this.COL_T].Value == "T";
            tempObject.Ri = (string)tempDataRow.Cells[this.COL_RI].Value == "Ri";
            tempObject.W = (string)tempDataRow.Cells[this.COL_W].Value == "W";
            tempObject.R = (string)tempDataRow.Cells[this.COL_R].Value == "R";
            tempObject.commEnabled = true;
            tempObject.priority = JalvirixKNX.GetPriorityFromString(tempDataRow.Cells[this.COL_PRIORITY].Value.ToString());

            _knxObjects[rowIndex] = tempObject;
        }

        /// <summary>
        /// Returns "0" when the object passes; otherwise it returns the first failing rule's
        /// message and sets firstError to the object's configID. The rules, in order: at least one
        /// flag, U or W when listening addresses exist, a non-zero sending address, and addresses
        /// above 32767 only with extended addressing.
        /// </summary>
        internal string CheckProjectObjects(KNXComObject kNXComObject, ref int firstError)
        {
            if (!kNXComObject.U && !kNXComObject.T && !kNXComObject.W && !kNXComObject.R && !kNXComObject.Ri)
            {
                firstError = kNXComObject.configID;
                return "Enable one KNX flag at least";
            }

            if (kNXComObject.listeningAddresses.Count > 0 && !kNXComObject.W && !kNXComObject.U)
            {
                firstError = kNXComObject.configID;
                return "Flag 'U' or 'W' must be enabled if there are listening addresses configured";
            }

            // The address is unsigned, so this rejects only 0.
            if (kNXComObject.sendingAddress.address <= 0)
            {
                firstError = kNXComObject.configID;
                return "Invalid Sending Address";
            }

            // 32767 is 0x7FFF, so any address with the top bit set needs extended addressing.
            if (kNXComObject.sendingAddress.address > 32767 && !this.useExtendedAddresses)
            {
                firstError = kNXComObject.configID;
                return "Invalid Sending Address";
            }

            foreach (GroupAddress address in kNXComObject.listeningAddresses)
            {
                if (address.address == 0)
                {
                    firstError = kNXComObject.configID;
                    return "Invalid Listening Address";
                }
                if (address.address > 32767 && !this.useExtendedAddresses)
                {
                    firstError = kNXComObject.configID;
                    return "Invalid Listening Address";
                }
            }
            return "0";
        }

        /// <summary>
        /// An object is writable when W or U is set.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (!_knxObjects[index].W && !_knxObjects[index].U)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the configIDs of every object whose sending address equals the given one.
        /// Listening addresses are not compared, and an empty result means no match.
        /// </summary>
        internal List<int> CheckIfGAExist(string GAAddress)
        {
            List<int> toReturn = new List<int>();

            ushort tempAddress = 0;
            JalvirixKNX.ConvertStringToKNXAddress(GAAddress, out tempAddress);
            foreach (KNXComObject temp in _knxObjects)
            {
                KNXComObject knxCom = temp;
                if (knxCom.sendingAddress.address == tempAddress)
                {

                    toReturn.Add(knxCom.configID);
                }
                
            }
            return toReturn;
        }

        /// <summary>
        /// Creates an object from an import preview row. With isESF false, every read shifts one
        /// cell to skip the KNXProj description cell. Any exception is logged and returns false.
        /// </summary>
        internal bool ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF)
        {
            try
            {
                int offset = 0;
                if (!isESF)
                    offset = 1;

                // The DPT cell must be non-null, because it is read through ToString.
                string groupValue = row.Cells[5 + offset].Value.ToString();
                bool u = (string)row.Cells[8+ offset].Value == "U";
                bool t = (string)row.Cells[9 + offset].Value == "T";
                bool ri = (string)row.Cells[10 + offset].Value == "Ri";
                bool w = (string)row.Cells[11 + offset].Value == "W";
                bool r = (string)row.Cells[12 + offset].Value == "R";

                string sendingGroup = "";
                if (row.Cells[4 + offset].Value != null)
                    sendingGroup = row.Cells[4 + offset].Value.ToString();
                string destGroup = "";
                if (row.Cells[6 + offset].Value != null)
                    destGroup = row.Cells[6 + offset].Value.ToString();
                // The object is enabled with priority 3 and uses cfgID for both config and
                // external index; objectsCount is not changed.
                CreateKNXObject(cfgID, cfgID, groupValue, "", u, t, ri, w, r, true, 3, 0, 0, sendingGroup, destGroup);

                return true;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Overwrites object objectID in place from a preview row, keeping its configID, priority
        /// and conversion lists. The description is built with maxSize -1.
        /// </summary>
        internal void ReplaceObjectFromESFRow(DataGridViewRow row, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, int objectID,bool isESF)
        {
        
            KNXComObject tempObject = _knxObjects[objectID];

            int offset = 0;
            if (!isESF)
                offset = 1;


            tempObject.description = ExtractDescriptionFromESF(row, descGP, descGS, descGA, descObjName, separator,-1);
          
            // The cell positions are the same as in ExtractObjectInfoFromESFRow.
            tempObject.dpt = JalvirixKNX.ConvertStringToDPTValue(row.Cells[5+offset].Value.ToString());
            String groupAddress = "";
            if (row.Cells[4+offset].Value != null)
                groupAddress = row.Cells[4+offset].Value.ToString();
            JalvirixKNX.ConvertStringToKNXAddress(groupAddress, out tempObject.sendingAddress.address);
            tempObject.sendingAddress.addressString = groupAddress;
            String destAddress = "";
            if (row.Cells[6+offset].Value != null)
                destAddress = row.Cells[6+offset].Value.ToString();

            tempObject.listeningAddresses = JalvirixKNX.ExtractGroupAddress(destAddress, ',');

            tempObject.U = (string)row.Cells[8+offset].Value == "U";
            tempObject.T = (string)row.Cells[9+offset].Value == "T";
            tempObject.Ri = (string)row.Cells[10+offset].Value == "Ri";
            tempObject.W = (string)row.Cells[11+offset].Value == "W";
            tempObject.R = (string)row.Cells[12+offset].Value == "R";
            _knxObjects[objectID] = tempObject;
        }

        /// <summary>
        /// Joins the chosen cells 1–4 with the separator, adding none before the first part; descGP
        /// and descGA with "_" give "group_name". These cells are read without the isESF offset, so
        /// cell 4 is the address in an ESF row and the description in a KNXProj row. The result
        /// passes through TruncateString with maxSize.
        /// </summary>
        public string ExtractDescriptionFromESF(DataGridViewRow row, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, int maxSize)
        {
            string description = "";
            if (descGP)
                description = row.Cells[1].Value.ToString();
            if (descGS)
            {
                if (description != "")
                    description += separator + row.Cells[2].Value.ToString();
                else
                    description += row.Cells[2].Value.ToString();
            }
            if (descGA)
            {
                if (description != "")
                    description += separator + row.Cells[3].Value.ToString();
                else
                    description += row.Cells[3].Value.ToString();
            }
            if (descObjName)
            {
                if (description != "")
                    description += separator + row.Cells[4].Value.ToString();
                else
                    description += row.Cells[4].Value.ToString();               
            }
            return JalvirixUtils.TruncateString(description, maxSize);
        }

        /// <summary>
        /// Adds increment to configID and externalID of every object after position offset.
        /// Example: offset 2 with increment 1 moves objects 3 and 4 from 3,4 to 4,5, while 0–2 keep
        /// theirs.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _knxObjects.Count; i++)
            {
                int temp = _knxObjects[i].configID + increment;
                KNXComObject obj = _knxObjects[i];
                obj.configID = (short)temp;
                obj.externalID = temp;
                _knxObjects[i] = obj;
            }
        }

        /// <summary>
        /// Cycles a flag cell: any set value turns off ("  "), and off turns into the flag name for
        /// that column; an unknown column stays off.
        /// </summary>
        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            if (actualValue != "  ")
            {
                return "  ";
                     
            }
            else if (flagIndex == COL_U)
                return "U";
            else if (flagIndex == COL_R)
                return "R";
            else if (flagIndex == COL_RI)
                return "Ri";
            else if (flagIndex == COL_W)
                return "W";
            else if (flagIndex == COL_T)
                return "T";
            return "  ";
        }

        /// <summary>
        /// Builds a standalone object from a grid row whose KNX columns start offsetColumn later.
        /// It gets configID and externalID offsetCfgId, update GA 0 and empty conversion lists, and
        /// it is returned without being added to _knxObjects.
        /// </summary>
        internal KNXComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0)
        {
            KNXComObject tempObject = new KNXComObject();
            tempObject.configID = (short)offsetCfgId;
            tempObject.externalID = tempObject.configID;
            // The DPT cell must be non-null, while missing sending or listening cells become "".
            tempObject.dpt = JalvirixKNX.ConvertStringToDPTValue(row.Cells[this.COL_DPT + offsetColumn].Value.ToString());
            String groupAddress = "";
            if (row.Cells[this.COL_SENDING + offsetColumn].Value != null)
                groupAddress = row.Cells[this.COL_SENDING + offsetColumn].Value.ToString();
            JalvirixKNX.ConvertStringToKNXAddress(groupAddress, out tempObject.sendingAddress.address);
            tempObject.sendingAddress.addressString = groupAddress;
            String destAddress = "";
            if (row.Cells[this.COL_LISTENING + offsetColumn].Value != null)
                destAddress = row.Cells[this.COL_LISTENING + offsetColumn].Value.ToString();
            tempObject.listeningAddresses = JalvirixKNX.ExtractGroupAddress(destAddress, ',');

            tempObject.U = (string)row.Cells[this.COL_U + offsetColumn].Value == "U";
            tempObject.T = (string)row.Cells[this.COL_T + offsetColumn].Value == "T";
            tempObject.Ri = (string)row.Cells[this.COL_RI + offsetColumn].Value == "Ri";
            tempObject.W = (string)row.Cells[this.COL_W + offsetColumn].Value == "W";
            tempObject.R = (string)row.Cells[this.COL_R + offsetColumn].Value == "R";
            tempObject.commEnabled = true;
            tempObject.updateGA =  0;
            tempObject.priority = JalvirixKNX.GetPriorityFromString(row.Cells[this.COL_PRIORITY + offsetColumn].Value.ToString());
            tempObject.filterIDs = new List<ConversionID>();
            tempObject.operationIDs = new List<ConversionID>();
            return tempObject;
        }

        /// <summary>
        /// Reads settings back from a KNX XBL node in the layout CreateExternalXBLNode writes: item
        /// 0 is the address, item 1 the twelve key bytes, item 2 the interface sub-node and item 3
        /// the group address table.
        /// </summary>
        internal void UpdateKNXParametersFromXBL(XBLNode knxXBL)
        {
            // The physical address is read big-endian, matching the byte-swapped write in
            // CreateExternalXBLNode.
            physicalAddress = (knxXBL.items[0].rawContent[0] << 8) | knxXBL.items[0].rawContent[1];
            // Bytes 0–3, 4–7 and 8–11 of item 1 become key1, key2 and key3, each decoded as UTF-8.
            key1 = System.Text.Encoding.UTF8.GetString(knxXBL.items[1].rawContent, 0, 4);
            key2 = System.Text.Encoding.UTF8.GetString(knxXBL.items[1].rawContent, 4, 4);
            key3 = System.Text.Encoding.UTF8.GetString(knxXBL.items[1].rawContent, 8, 4);
            XBLNode knxInterface = (XBLNode) knxXBL.items[2];
            // The stored ID is big-endian, so its bytes are reversed before BitConverter reads it.
            Array.Reverse(knxInterface.items[0].rawContent);
            manufacturerID = BitConverter.ToInt16(knxInterface.items[0].rawContent, 0);
            orderInfo = new byte[10];
            // Exactly 10, 5 and 5 bytes are copied, so each source array must be at least that
            // long.
            Buffer.BlockCopy(knxInterface.items[1].rawContent, 0, orderInfo, 0, 10);
            applicationVersion = new byte[5];
            Buffer.BlockCopy(knxInterface.items[2].rawContent, 0, applicationVersion, 0, 5);
            interfaceVersion = new byte[5];
            Buffer.BlockCopy(knxInterface.items[3].rawContent, 0, interfaceVersion, 0, 5);
            ExtractKNXComObjectsList(knxXBL);
        }

        internal void UpdateXMLNodeFromXBL(XmlNode xmlNode, XBLNode xBLNode)
        {
        }

        private void ExtractKNXComObjectsList(XBLNode knxXBL)
        {
            ExtractGroupAddressesFromXBL(knxXBL.items[3].rawContent);
        }

        /// <summary>
        /// Table layout: a big-endian 16-bit count, then that many big-endian 16-bit addresses.
        /// Example: 00 02 08 01 0A 01 gives count 2 and addresses 0x0801 and 0x0A01 with indexes 0
        /// and 1. The array must hold at least 2 + 2·count bytes.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddressesFromXBL(byte[] GAData)
        {
            List<GroupAddress> resultGroupAddresses = new List<GroupAddress>();
            Byte[] bytes = new Byte[2];
            System.Buffer.BlockCopy(GAData, 0, bytes, 0, 2);
            Array.Reverse(bytes);
            // The count is signed, so one with the top bit set is negative and the loop does not
            // run.
            Int16 numElements = BitConverter.ToInt16(bytes, 0);
            for (int i = 0; i < numElements; i++)
            {
                GroupAddress groupAddress = new GroupAddress();
                Byte[] address = new Byte[2];
                System.Buffer.BlockCopy(GAData, 2+i*2, address, 0, 2);
                Array.Reverse(address);
                groupAddress.address = BitConverter.ToUInt16(address,0);
                groupAddress.index = (short) i;
                resultGroupAddresses.Add(groupAddress);
            }
            return resultGroupAddresses;
        }

        /// <summary>
        /// Appends the eight visible KNX column positions shifted by offset; the index and priority
        /// columns are left out.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols,int offset)
        {
            visibleCols.Add(this.COL_DPT+offset);
            visibleCols.Add(this.COL_SENDING + offset);
            visibleCols.Add(this.COL_LISTENING + offset);
            visibleCols.Add(this.COL_U + offset);
            visibleCols.Add(this.COL_T + offset);
            visibleCols.Add(this.COL_RI + offset);
            visibleCols.Add(this.COL_R + offset);
            visibleCols.Add(this.COL_W + offset);
        }

        /// <summary>
        /// Adds a "KNX" sheet with a bold "DPT" header and every DPT combo item listed from row 2
        /// down.
        /// </summary>
        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet ws = wb.Worksheets.Add("KNX");
            ws.Cell(1, 1).Value = "DPT";
            ws.Cell(1, 1).Style.Font.Bold = true;
            ws.Cell(1, 1).WorksheetColumn().Width = 100;
            DataGridViewComboBoxCell tempCellCombo = new DataGridViewComboBoxCell();
            tempCellCombo = JalvirixKNX.AddAllDPTItemsToCombo(tempCellCombo);
            for (int z = 0; z < tempCellCombo.Items.Count; z++)
            {
                ws.Cell(z + 2, 1).Value = tempCellCombo.Items[z];
            }
            return ws;
        }

        /// <summary>
        /// Builds the KNX container (id 4) with children 6–12 in a fixed order. The group address
        /// node must come before the associations node, because CreateKNXAssocsNode looks addresses
        /// up in the table CreateGroupAddressesNode rebuilds. These nodes, along with the objects
        /// and config nodes, read _enabledKnxObjects.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            XBLNode result;
            //KNX interface Node
            XBLNode interfaceNode = new XBLNode(6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)physicalAddress)),false);
            //KNX security keys Node
            byte[] aux=new byte[12];
            // Each key supplies its first four UTF-8 bytes, and a shorter key makes BlockCopy
            // throw.
            Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(this.key1), 0, aux, 0, 4);
            Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(this.key2), 0, aux, 4, 4);
            Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(this.key3), 0, aux, 8, 4);
            // Node 7 is always 12 bytes long, four per key.
            XBLNode keysNode = new XBLNode(7, (uint)aux.Length, aux, false);
            //KNX Interface Objects Node
            XBLNode knxInterfaceObjects = CreateInterfaceObjectsNode();
            //KNX Group Addresses Node
            XBLNode knxGroupAddresses = CreateGroupAddressesNode();
            //KNX ComObjects Node
            XBLNode knxComObjectsNode = CreateComObjectsNode();
            //KNX Associations Node
            XBLNode knxAssociations = CreateKNXAssocsNode();
            //KNX Configuration Node
            XBLNode knxConfigNode = CreateKNXConfigNode();
            // The container's length starts at 0 and is filled in after all seven children are
            // added.
            result = new XBLNode(4, 0, null, true);
            result.items.Add(interfaceNode);
            result.items.Add(keysNode);
            result.items.Add(knxInterfaceObjects);
            result.items.Add(knxGroupAddresses);
            result.items.Add(knxComObjectsNode);
            result.items.Add(knxAssociations);
            result.items.Add(knxConfigNode);
            XBLParser.UpdateNodeLenghtAndData(ref result);
            return result;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Node 12 holds an array with one element per enabled object, each with four fields: the
        /// DPT (2 bytes, big-endian), the update GA (2 bytes), the external id bytes and the low
        /// byte of conversionID.
        /// </summary>
        private XBLNode CreateKNXConfigNode()
        {
            XBLNode result = new XBLNode(12, 0, null, true);
            XBLArray arrKNXObject = new XBLArray(1, 0, null, true,_enabledKnxObjects.Count);
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                arrKNXObject.items[i] = new List<XBLElement>();
                //Create DPT Node         
                byte[] rawDPT = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)(_enabledKnxObjects[i].dpt.value))), 0, rawDPT, 0, 2);
                XBLNode DPTNode = new XBLNode(1, (uint)rawDPT.Length, rawDPT, false);
                arrKNXObject.items[i].Add(DPTNode);
                //Create UpdateGA Node
                rawDPT = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)(_enabledKnxObjects[i].updateGA))), 0, rawDPT, 0, 2);
                XBLNode updateGANode = new XBLNode(2, (uint)rawDPT.Length, rawDPT, false);
                arrKNXObject.items[i].Add(updateGANode);
                //Create ObjectExternalId Node
                rawDPT = JalvirixBinaryOps.GetExternalIdBytes(_enabledKnxObjects[i].externalID, _enabledKnxObjects[i].useLinkTables);
                XBLNode externalIdNode = new XBLNode(3, (uint)rawDPT.Length, rawDPT, false);
                arrKNXObject.items[i].Add(externalIdNode);
                //Create ConversionId Node
                rawDPT = new byte[1];
                rawDPT[0] = BitConverter.GetBytes(_enabledKnxObjects[i].conversionID)[0];
                XBLNode conversionIDNode = new XBLNode(4, 1, rawDPT, false);
                arrKNXObject.items[i].Add(conversionIDNode);
                //update node length/array
                XBLParser.UpdateArrayLenghtAndData(ref arrKNXObject, i);
            }
            result.items.Add(arrKNXObject);
            XBLParser.UpdateNodeLenghtAndData(ref result);
            return result;
        }

        /// <summary>
        /// Node 10 holds a big-endian count followed by four bytes per association: the 1-based
        /// address index, then the 1-based object index. One association (2, 1) gives 00 01 00 02
        /// 00 01.
        /// </summary>
        private XBLNode CreateKNXAssocsNode()
        {
            MountAssociationsObject();
            // The array is sized after MountAssociationsObject, so it matches the rebuilt list.
            byte[] rawKNXAssoc = new byte[2 + (_associations.Count) * 4];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations.Count)), 0, rawKNXAssoc, 0, 2);
            for (int i = 0; i < _associations.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].addressIndex)), 0, rawKNXAssoc, 2 + i * 4, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_associations[i].goIndex)), 0, rawKNXAssoc, 4 + i * 4, 2);
            }
            XBLNode result = new XBLNode(10, (uint)(rawKNXAssoc.Length), rawKNXAssoc, false);
            return result;
        }

        /// <summary>
        /// Adds one association for the sending address and one per listening address of each
        /// enabled object, keyed by the object's position in _enabledKnxObjects.
        /// </summary>
        private void MountAssociationsObject()
        {
            _associations = new List<Association>();
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                CreateAssociation((short)i, _enabledKnxObjects[i].sendingAddress.address);
                foreach (GroupAddress gA in _enabledKnxObjects[i].listeningAddresses)
                {
                    CreateAssociation((short)i, gA.address);
                }
            }
        }

        /// <summary>
        /// Both indexes are 1-based: an address at table position 1 gives 2, and object position 0
        /// gives 1. An address missing from the table makes FindIndex return -1, which gives index
        /// 0.
        /// </summary>
        private void CreateAssociation(short configID, ushort address)
        {
            Association asc = new Association();
            Int16 index = 0;
            index = (short)_groupAddresses.FindIndex(x => x.address.Equals(address));
            asc.addressIndex = (short)(index + 1);
            asc.goIndex = (short)(configID + 1);
            // Repeated pairs, such as an object listening on its own sending address, are added
            // only once.
            if (!_associations.Exists(x => (x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex)))
                _associations.Add(asc);

        }

        /// <summary>
        /// Node 11 holds a big-endian count followed by two flag bytes per enabled object, in list
        /// order.
        /// </summary>
        private XBLNode CreateComObjectsNode()
        {
            byte[] rawKNXComObject = new byte[2 + _enabledKnxObjects.Count * 2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledKnxObjects.Count)), 0, rawKNXComObject, 0, 2);
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                // ConvertKNXFlagsToByte returns two bytes, which fill slot 2 + 2·i.
                Buffer.BlockCopy(ConvertKNXFlagsToByte(_enabledKnxObjects[i]), 0, rawKNXComObject, 2 + i * 2, 2);
            }
            XBLNode result = new XBLNode(11, (uint)(rawKNXComObject.Length), rawKNXComObject, false);
            return result;
        }

        /// <summary>
        /// First byte: U 0x80, T 0x40, Ri 0x20, W 0x10, R 0x08 and comm-enabled 0x04, with the
        /// priority OR-ed into the low bits. The second byte is the low byte of GetTypeFromDPT.
        /// Example: U, W, R, enabled and priority 3 give 0x9F. The priority must be 0–3 to stay
        /// within the two low bits.
        /// </summary>
        private byte[] ConvertKNXFlagsToByte(KNXComObject KNXObject)
        {
            byte[] result = new byte[2];
            byte temp = MAX_STRING_LENGTH;
            if (KNXObject.U)
                result[0] |= temp;
            temp = 0x40;
            if (KNXObject.T)
                result[0] |= temp;
            temp = 0x20;
            if (KNXObject.Ri)
                result[0] |= temp;
            temp = 0x10;
            if (KNXObject.W)
                result[0] |= temp;
            temp = 0x08;
            if (KNXObject.R)
                result[0] |= temp;
            temp = 0x04;
            if (KNXObject.commEnabled)
                result[0] |= temp;
            result[0] |= BitConverter.GetBytes(KNXObject.priority)[0];
            result[1] = BitConverter.GetBytes(JalvirixKNX.GetTypeFromDPT(KNXObject.dpt))[0];
            return result;
        }

        /// <summary>
        /// Node 8 holds the manufacturer ID (2 bytes, big-endian), order info (10), application
        /// version (5) and interface version (5), the sizes UpdateKNXParametersFromXBL reads back.
        /// </summary>
        private XBLNode CreateInterfaceObjectsNode()
        {
            XBLNode result = new XBLNode(8, 0, null, true);
            //manufacturerID
            XBLNode manufacturerIDNode = new XBLNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)manufacturerID)), false);
            //orderInfo
            XBLNode orderInfoNode = new XBLNode(2, 10, orderInfo,false);
            //applicationversion
            XBLNode applicationInfoNode = new XBLNode(3, 5, applicationVersion, false);
            //interfaceVersion
            XBLNode interfaceInfoNode = new XBLNode(4, 5, interfaceVersion, false);
            result.items.Add(manufacturerIDNode);
            result.items.Add(orderInfoNode);
            result.items.Add(applicationInfoNode);
            result.items.Add(interfaceInfoNode);
            XBLParser.UpdateNodeLenghtAndData(ref result);
            return result;
        }

        /// <summary>
        /// Collects every sending and listening address of the enabled objects once and sorts them
        /// in ascending order.
        /// </summary>
        private void MountGroupAddressesObject()
        {
            List<GroupAddress> tempGAddress = new List<GroupAddress>();
            foreach (KNXComObject knxObject in _enabledKnxObjects)
            {
                // Duplicates are matched on the numeric address only, so when one value has
                // differing addressString texts the first one seen is kept.
                if (!tempGAddress.Exists(x => x.address.Equals(knxObject.sendingAddress.address)))
                    tempGAddress.Add(knxObject.sendingAddress);
                foreach (GroupAddress ga in knxObject.listeningAddresses)
                {
                    if (!tempGAddress.Exists(x => x.address.Equals(ga.address)))
                        tempGAddress.Add(ga);
                }
            }
            // Ascending numeric order keeps the table, and thus the association indexes, the same
            // for the same set of addresses.
            _groupAddresses = tempGAddress.OrderBy(o => o.address).ToList();
        }

        /// <summary>
        /// Node 9 holds a big-endian count and the sorted addresses, two bytes each; this order
        /// defines the indexes associations use.
        /// </summary>
        private XBLNode CreateGroupAddressesNode()
        {
            MountGroupAddressesObject();
            byte[] rawKNXGroupAddress = new byte[2 + _groupAddresses.Count * 2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_groupAddresses.Count)), 0, rawKNXGroupAddress, 0, 2);
            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(_groupAddresses[i].address)), 0, rawKNXGroupAddress, 2 + i * 2, 2);
            }
            XBLNode result = new XBLNode(9, (uint)(rawKNXGroupAddress.Length), rawKNXGroupAddress, false);
            return result;
        }

        /// <summary>
        /// Returns true for the same eight columns GetVisibleColumns lists.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == this.COL_DPT)
                return true;
            if (index == this.COL_SENDING)
                return true;
            if (index == this.COL_LISTENING)
                return true;
            if (index == this.COL_R)
                return true;
            if (index == this.COL_RI)
                return true;
            if (index == this.COL_T)
                return true;
            if (index == this.COL_U)
                return true;
            if (index == this.COL_W)
                return true;
            return false;
        }
        /// <summary>
        /// Only the index column sorts numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_INDEX)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts every value.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
