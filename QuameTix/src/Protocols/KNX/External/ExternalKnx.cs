/*
 * Adapts KNX communication objects to the protocol grid, to several import formats and to a binary
 * XBL export. The shared state is the list `_knxObjects`. It is filled from saved XML, from
 * tab-separated signal files, from parsed project rows or from grid rows, edited row by row
 * through CheckThisRow and SaveThisRow, and written back as XML or as an XBL node tree. For the
 * binary export, `_enabledKnxObjects` must hold the objects before CreateExternalXBLNode runs; it
 * then builds a sorted table of distinct group addresses, association pairs that point into that
 * table, and a per-object config array, in that order. Grid cells follow the COL_* positions, and
 * the events hand progress and cell updates back to whoever owns the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.BAC;
using MetroFramework;
using System.Xml;
using System.Linq;
using System.IO;
using System.Text;
using XBL = QuameTix;

namespace QuameTix.Protocols.KNX.External
{
    /// <summary>
    /// Holds the KNX state of one external protocol and implements the ExternalProtocol hooks for
    /// its grid tab, which is named by GetTabName and GetPrefix.
    /// </summary>
    public class ExternalKnx : ExternalProtocol
    {

        /// <summary>
        /// Cell positions of an object row in the grid. They are const so the switch statements in
        /// CheckThisRow and CheckAllowedValue can use them as case labels.
        /// </summary>
        private const int _COL_INDEX = 0;
        private const int _COL_DPT = 1;
        private const int _COL_SENDING = 2;
        private const int _COL_LISTENING = 3;
        private const int _COL_U = 4;
        private const int _COL_T = 5;
        private const int _COL_RI = 6;
        private const int _COL_W = 7;
        private const int _COL_R = 8;
        private const int _COL_PRIORITY = 9;
        private const int _COL_CONVERSION = 10;

        public const int MAX_STRING_LENGTH = 128;

        // Position in Data Grid
        public int COL_INDEX => _COL_INDEX;
        /// <summary>
        /// These properties expose the positions read-only; several methods add an offset to them
        /// for grids that have extra leading columns.
        /// </summary>
        public int COL_DPT => _COL_DPT;
        public int COL_SENDING => _COL_SENDING;
        public int COL_LISTENING => _COL_LISTENING;
        public int COL_U => _COL_U;
        public int COL_T => _COL_T;
        public int COL_RI => _COL_RI;
        public int COL_W => _COL_W;
        public int COL_R => _COL_R;
        public int COL_PRIORITY => _COL_PRIORITY;
        public int COL_CONVERSION => _COL_CONVERSION;

        /// <summary>
        /// Number of cells a grid row must have for CheckThisExcelRow, which validates positions 0
        /// to 9; COL_CONVERSION at 10 lies outside that range.
        /// </summary>
        public int columnsCount = 10;         // total cols in form

        /// <summary>
        /// Returned unchanged by GetTabName and GetPrefix.
        /// </summary>
        private readonly string _myTabName = "KNX";
        private readonly string _myPrefix = "KX";

        public int maxObjects = -1;
        public int maxGAddress = -1;
        public int maxAssociations = -1;

        /* Vendor changes*/
        public short manufacturerID = 119;

        /// <summary>
        /// Together with manufacturerID, these arrays form the interface-objects node of the
        /// export. UpdateKNXParametersFromXBL replaces them with buffers of exactly 10, 5 and 5
        /// bytes, while CreateInterfaceObjectsNode writes whatever length they currently have.
        /// </summary>
        public byte[] orderInfo = new byte[10];       // 10 bytes
        public byte[] applicationVersion = new byte[5];
        public byte[] interfaceVersion = new byte[5];

        /// <summary>
        /// Raised from the sending-address button built in PopulateRow, with a KnxAutoEnumStruct
        /// (start 0, increment 1) passed as the sender.
        /// </summary>
        public event EventHandler AutoEnumKNXGroupAddress;
        /// <summary>
        /// Raised once per renumbered cell by AutoEnumGroupAddresses; the sender is a
        /// CellModificationModel carrying the row, the column and the new address text.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Relays the project parser's progress through UpdateReceptionProgressBar;
        /// ExtractRowsFromKnxProj also raises it directly with text of the form "current;total;0".
        /// </summary>
        public event EventHandler IncrementImportData;
        /// <summary>
        /// Raised with a resource message string as the sender before each phase of a project
        /// import.
        /// </summary>
        public event EventHandler ResetProgressBarAndSetText;

        /// <summary>
        /// Created only when the constructor is asked for it, or by GetMyForm.
        /// </summary>
        frmExternalKnx _myForm;
        /// <summary>
        /// Main object list. CreateExternalAskValueLine and CreateExternalUpdateValueLine index it
        /// directly by ConfigID, so each position should equal that object's ConfigID; MoveRowByOne
        /// and IncrementIdxConfig keep the two aligned.
        /// </summary>
        public List<KnxComObject> _knxObjects;
        /// <summary>
        /// Subset used by the export and by value requests. It is read but never assigned in this
        /// class. Its positions, not ConfigID, become the 1-based object numbers in associations
        /// and request lines.
        /// </summary>
        public List<KnxComObject> _enabledKnxObjects;
        public List<KnxComObject> _knxObjectsForRestore;
        /// <summary>
        /// Counts the objects added by the XML and signal-file parsers; CreateKNXObject itself does
        /// not change it.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// Rebuilt by MountGroupAddressesObject on each export. Its sorted order defines the
        /// 1-based address indexes stored in associations.
        /// </summary>
        public List<GroupAddress> _groupAddresses;
        /// <summary>
        /// Rebuilt on each export by MountAssociationsObject.
        /// </summary>
        public List<Association> _associations;

        //Data structure
        private DataGridViewColumn ch_number;
        private DataGridViewColumn ch_DPT;
        private DataGridViewColumn ch_group;
        private DataGridViewColumn ch_addressGroup;
        private DataGridViewColumn ch_r;
        private DataGridViewColumn ch_w;
        private DataGridViewColumn ch_t;
        /// <summary>
        /// Declared with a different column type from the other flag columns, although
        /// InitializeDataColumns gives it the same button cell template.
        /// </summary>
        private DataGridViewDisableButtonColumn ch_u;
        private DataGridViewColumn ch_ri;
        private DataGridViewColumn ch_priority;

        //Parameters
        public int physicalAddress;
        /// <summary>
        /// Three key strings. The export writes the first four UTF-8 bytes of each, and the import
        /// reads back four bytes per key.
        /// </summary>
        public string key1;
        /// <summary>
        /// When true, CheckProjectObjects accepts group addresses above 32767. It is saved in the
        /// XML and falls back to false when the element is missing.
        /// </summary>
        public bool useExtendedAddresses;
        public string key2;
        public string key3;

        /// <summary>
        /// Passing false for initializeForm skips creating the form, so the object can be used for
        /// parsing and export alone. The DPT selection is written to a static member of
        /// JalvirixKnx, so it is shared by every instance and the most recent constructor call
        /// decides it.
        /// </summary>
        public ExternalKnx(bool initializeForm = true, DPTSpecificSelection dptSelection = DPTSpecificSelection.COMMON)
        {
            if (initializeForm)
            {
                _myForm = new frmExternalKnx();
            }
            _knxObjects = new List<KnxComObject>();
            _associations = new List<Association>();

            JalvirixKnx.dptSpecificSelection = dptSelection;

            // Columns are built here so that GetExternalCols can return them before any form
            // exists.
            InitializeDataColumns();
        }

        /// <summary>
        /// Creates a fresh form on each call and replaces any earlier one held in `_myForm`.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalKnx();
            return _myForm;
        }
        /// <summary>
        /// Returns the columns in COL_* order, with the hidden index column first; there is no
        /// column for COL_CONVERSION.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>()
            { ch_number, ch_DPT, ch_group, ch_addressGroup, ch_u, ch_t, ch_ri, ch_w, ch_r , ch_priority};
        }

        /// <summary>
        /// Builds every grid column. The text, button and combo templates are each reused by
        /// several columns, and each column sets its own name, width, tooltip and read-only state.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewCell cellButton = new DataGridViewButtonCell();
            DataGridViewCell cellComboBox = new DataGridViewComboBoxCell();

            ch_number = new DataGridViewColumn();
            ch_number.Name = Properties.Resources.knx_index;
            ch_number.ReadOnly = true;
            ch_number.Width = 25;
            // Hidden, read-only index column; PopulateRow fills it with ConfigID plus one.
            ch_number.ValueType = typeof(UInt32);
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Visible = false;
            ch_number.CellTemplate = cell;
            ch_number.ToolTipText = Properties.Resources.knx_indexTooltip;



            ch_DPT = new DataGridViewColumn();
            ch_DPT.Name = Properties.Resources.knx_dpt;
            ch_DPT.Width = 200;
            ch_DPT.SortMode = DataGridViewColumnSortMode.Automatic;
            // Combo template whose items are filled per row by PopulateRow with every DPT name.
            ch_DPT.CellTemplate = cellComboBox;
            ch_DPT.ReadOnly = false;
            ch_DPT.ToolTipText = Properties.Resources.knx_dptTooltip;


            ch_group = new DataGridViewColumn();
            ch_group.Name = Properties.Resources.knx_sending;
            ch_group.Width = 100;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.CellTemplate = cell;
            ch_group.ToolTipText = Properties.Resources.knx_sendingTooltip;


            ch_addressGroup = new DataGridViewColumn();
            ch_addressGroup.Name = Properties.Resources.knx_listening;
            ch_addressGroup.Width = 130;
            ch_addressGroup.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_addressGroup.CellTemplate = cell;
            ch_addressGroup.ToolTipText = Properties.Resources.knx_listeningTooltip;

            ch_u = new DataGridViewDisableButtonColumn();
            ch_u.Name = Properties.Resources.knx_U;
            ch_u.Width = 25;
            ch_u.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_u.CellTemplate = cellButton;
            // The flag columns are read-only, so their text is set by code rather than typed;
            // GetNextFlagValue supplies the toggled value.
            ch_u.ReadOnly = true;
            ch_u.ToolTipText = Properties.Resources.knx_UTooltip;

            ch_t = new DataGridViewButtonColumn();
            ch_t.Name = Properties.Resources.knx_T;
            ch_t.Width = 25;
            ch_t.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_t.CellTemplate = cellButton;
            ch_t.ReadOnly = true;
            ch_t.ToolTipText = Properties.Resources.knx_TTooltip;

            ch_ri = new DataGridViewButtonColumn();
            ch_ri.Name = Properties.Resources.knx_Ri;
            ch_ri.Width = 25;
            ch_ri.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ri.CellTemplate = cellButton;
            ch_ri.ReadOnly = true;
            ch_ri.ToolTipText = Properties.Resources.knx_RiTooltip;

            ch_w = new DataGridViewButtonColumn();
            ch_w.Name = Properties.Resources.knx_W;
            ch_w.Width = 25;
            ch_w.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_w.CellTemplate = cellButton;
            ch_w.ReadOnly = true;
            ch_w.ToolTipText = Properties.Resources.knx_WTooltip;

            ch_r = new DataGridViewButtonColumn();
            ch_r.Name = Properties.Resources.knx_R;
            ch_r.Width = 25;
            ch_r.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_r.CellTemplate = cellButton;
            ch_r.ReadOnly = true;
            ch_r.ToolTipText = Properties.Resources.knx_RTooltip;

            ch_priority = new DataGridViewColumn();
            ch_priority.Name = Properties.Resources.knx_priority;
            ch_priority.Width = 70;
            ch_priority.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_priority.CellTemplate = cellComboBox;
            ch_priority.ReadOnly = false;
            // Priority starts hidden; PopulateRow adds its four items to each row.
            ch_priority.Visible = false;
            ch_priority.ToolTipText = Properties.Resources.knx_priorityTooltip;

        }

        /// <summary>
        /// Requires exactly columnsCount cells, then runs CheckAllowedValue on positions 0 to
        /// columnsCount-1 and stops at the first rejected cell. On a wrong cell count, errorColumn
        /// is 0 and errorMessage is empty. Otherwise a failure leaves errorColumn at the failing
        /// position and errorMessage at the checker's text, and success sets errorColumn to -1.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {


            errorMessage = "";
            errorColumn = 0;
            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = _COL_INDEX;
                return RowValidation.ERROR;
            }

            for (int i = 0; i < columnsCount; i++)
            {
                errorColumn = i;
                // ToString is called on every cell value, so each cell must be non-null.
                string value = tempRow.Cells[i].Value.ToString();
                RowValidation returnValue;
                if (!CheckAllowedValue(i, value, out errorMessage, out returnValue))
                    return returnValue;

            }

            errorColumn = -1;
            return RowValidation.OK;
        }

        /// <summary>
        /// Shows the password dialog modally. password is overwritten only when the dialog ends
        /// with OK, and the return value tells the caller whether to keep retrying.
        /// </summary>
        private bool GetKNXProjPassword(ref string password)
        {
            using (frmSetPwd frm = new frmSetPwd())
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.TopLevel = true;
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    password = frm.pwd;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads a project file into import rows, one for each communication object that
        /// CreateKNXPROJextractionRow accepts. rows is reset to an empty list first, so every false
        /// return leaves it empty. Any exception is logged and also returns false.
        /// </summary>
        public bool ExtractRowsFromKnxProj(string filename, string internalName, ref List<DataGridViewRow> rows, string pwd = null, bool showPwdForm = true)
        {
            rows = new List<DataGridViewRow>();
            try
            {
                ResetProgressBarAndSetText?.Invoke(Properties.Resources.message_readingDataKNXPRJ, new EventArgs());
                KnxProjectParser knxProjParser = new KnxProjectParser();
                // The parser's own progress events are forwarded to IncrementImportData.
                knxProjParser.IncrementImportData += UpdateReceptionProgressBar;

                if (!knxProjParser.InitializeKNXProject(filename, out Knx_Project_Parser_Error errorImport))
                    return false;

                // If a password is needed but showPwdForm is false, no unpacking is attempted and
                // loading goes ahead directly.
                if (knxProjParser.NeedPassword && showPwdForm)
                {
                    bool isCorrect = false;
                    // A supplied password gets a single attempt, and a wrong one ends the import
                    // with false.
                    if (pwd != null)
                    {
                        if (!knxProjParser.UnCompressFile(pwd, out errorImport))
                            return false;
                    }
                    else
                    {
                        // Prompts repeatedly; the loop ends once UnCompressFile succeeds or the
                        // dialog is closed without OK.
                        bool retry = true;
                        while (!isCorrect & retry)
                        {
                            retry = GetKNXProjPassword(ref pwd);
                            isCorrect = knxProjParser.UnCompressFile(pwd, out errorImport);
                        }
                    }
                }

                if (!knxProjParser.LoadKNXProject())
                {
                    JalvirixLog.WriteError("Unable to Load KNX Project");
                    rows = new List<DataGridViewRow>();
                    return false;
                }

                // The group-address level read from the project controls how the address value and
                // listening addresses are formatted in each row.
                int addressLevel = knxProjParser.ExtractGALevel();
                knxProjParser.PopulateKNXObjects();
                List<KnxProjComObject> comObjects = knxProjParser.comObjects;
                List<KnxProjGroupAddress> gAddresses = knxProjParser.GAddresses;

                ResetProgressBarAndSetText?.Invoke(Properties.Resources.message_generatingKNXObj, new EventArgs());
                int count = 0;

                foreach (var knxObject in comObjects)
                {
                    // Progress text is "current;total;0"; for example, "3;40;0" for the third of
                    // 40 objects.
                    UpdateReceptionProgressBar($"{++count};{comObjects.Count};{0}", new EventArgs());
                    var dgvRow = CreateKNXPROJextractionRow(knxProjParser, knxObject, gAddresses, internalName, addressLevel);
                    // Objects for which the row builder returns null are dropped without stopping
                    // the import.
                    if (dgvRow != null)
                        rows.Add(dgvRow);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to Import KNXProj: " + ex.Message);
                rows = new List<DataGridViewRow>();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one import row with cells in this order: import checkbox, three names looked up
        /// from the sending name, description, address value, DPT text, listening addresses, an
        /// optional extra cell chosen by internalName, then the five flags. Returns null when the
        /// object size has no DPT mapping or when any step throws, and the caller then skips the
        /// object.
        /// </summary>
        private DataGridViewRow CreateKNXPROJextractionRow(KnxProjectParser knxProjParser, KnxProjComObject obj, List<KnxProjGroupAddress> gAddresses, string internalName,int addressLevel)
        {
            DataGridViewRow row = new DataGridViewRow();

            try
            {
                DataGridViewCheckBoxCell importObjBoxCell = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell objSizeCell = new DataGridViewTextBoxCell();

                //Empezamos por la Indication to Import
                importObjBoxCell = new DataGridViewCheckBoxCell();
                importObjBoxCell.Value = true;                                                                                                                                              //OBJ to Import
                importObjBoxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                row.Cells.Add(importObjBoxCell);
                importObjBoxCell.ReadOnly = false;

                textCell = new DataGridViewTextBoxCell();
                // The three name cells, the address value and the DPT text are all looked up by
                // the object's sending name in gAddresses.
                textCell.Value = knxProjParser.ExtractGPNameOfThisAddress(gAddresses, obj.sendingName);
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = knxProjParser.ExtractGSNameOfThisAddress(gAddresses, obj.sendingName);
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = knxProjParser.ExtractGANameOfThisAddress(gAddresses, obj.sendingName);
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = obj.description;
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = knxProjParser.ExtractGAValueOfThisAddress(gAddresses, obj.sendingName,addressLevel);
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                objSizeCell = new DataGridViewTextBoxCell();
                // A declared dataType takes precedence. Otherwise the DPT text is derived from the
                // object size, and a size with no mapping drops the object.
                if (!string.IsNullOrEmpty(obj.dataType))
                {
                    objSizeCell.Value = knxProjParser.GetValueFromKNXProjDPTType(obj.dataType, obj.sendingName, gAddresses);
                }
                else
                {
                    objSizeCell.Value = knxProjParser.GetValueFromKNXProjObjSize(obj.objectSize, obj.sendingName, gAddresses);
                    if (objSizeCell.Value == null)
                    {
                        JalvirixLog.WriteWarning($"Object size '{obj.objectSize}' is not supported by MAPS.");
                        return null;
                    }
                }

                row.Cells.Add(objSizeCell);
                objSizeCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                // Listening addresses are looked up by the object's listening name rather than its
                // sending name.
                textCell.Value = knxProjParser.ExtractSendingAddresses(gAddresses, obj.listeningName, addressLevel);
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                // internalName decides whether an extra cell goes at index 8: a type combo from
                // JalvirixBACnet for "BS", an empty read-only text cell for "MS", and nothing
                // otherwise. With no extra cell, the flag cells move one position to the left.
                if (internalName == "BS")
                {
                    DataGridViewComboBoxCell bacTypeCell = new DataGridViewComboBoxCell();
                    bacTypeCell = JalvirixBACnet.PopulateTypesComboBox(bacTypeCell, false, null);
                    // Cell 6 is the DPT text added above; its type is derived from that text and
                    // parsed into the combo value. If that text is null, the call throws and the
                    // row is dropped in the catch.
                    bacTypeCell.Value = JalvirixBACnet.ParseBacTypeString(JalvirixKnx.GetBACTypeFromKNXEIS(row.Cells[6].Value.ToString()));
                    row.Cells.Add(bacTypeCell);
                    bacTypeCell.FlatStyle = FlatStyle.Flat;
                }
                else if (internalName == "MS")
                {
                    textCell = new DataGridViewTextBoxCell();
                    textCell.Value = "";
                    row.Cells.Add(textCell);
                    textCell.ReadOnly = true;
                }

                textCell = new DataGridViewTextBoxCell();
                // Here a cleared flag is a single space, whereas PopulateRow uses two spaces.
                // ExtractObjectInfoFromESFRow compares only against the letters, so either form
                // reads as off.
                textCell.Value = JalvirixKnx.ReturnFlag(obj.U, "U", " ");
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = JalvirixKnx.ReturnFlag(obj.T, "T", " ");
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = JalvirixKnx.ReturnFlag(obj.Ri, "Ri", " ");
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = JalvirixKnx.ReturnFlag(obj.W, "W", " ");
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                textCell = new DataGridViewTextBoxCell();
                textCell.Value = JalvirixKnx.ReturnFlag(obj.R, "R", " ");
                row.Cells.Add(textCell);
                textCell.ReadOnly = true;

                // A DPT text that is empty or ends in ": " marks an object that cannot be
                // imported, so its row is greyed, unchecked and locked.
                if (string.IsNullOrEmpty(objSizeCell.Value.ToString()) || objSizeCell.Value.ToString().EndsWith(": "))
                {
                    row.DefaultCellStyle.ForeColor = Color.DarkGray;
                    row.DefaultCellStyle.BackColor = Color.LightGray;
                    importObjBoxCell.Value = false;
                    row.ReadOnly = true;
                    importObjBoxCell.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                row = null;
            }
            return row;
        }


        internal void ParseKNXObjectsFromBACV4(string signalsFile)
        {
            string[] lines = File.ReadAllLines(signalsFile);
            int totalNumAnalog = Convert.ToInt32(lines[2].Split('=')[1]);

            for (int i = 4; i < lines.Length; i++)
            {
                string[] val = lines[i].Split('\t');
                if (val[1].StartsWith("1"))
                {
                    int idxConfig = Convert.ToInt32(val[0]) - 2;
                    string dptString = JalvirixKnx.GetDPTDefaultFromEIS((V4EisValue)Convert.ToInt32(val[3].Split('-')[0]));
                    bool priority = val[13].Contains("1");
                    bool readEnable = val[6].Contains("R");
                    bool writeEnable = val[7].Contains("W");
                    bool transmit = val[8].Contains("T");
                    bool actuator = val[9].Contains("U");
                    string sendingAddress = val[4];
                    string listeningAddress = val[5];
                    // The test on column 13 is passed in the enabled argument position; priority
                    // is fixed at 3 and Ri at false.
                    CreateKNXObject(idxConfig, idxConfig, dptString, "", actuator, transmit, false, writeEnable, readEnable, priority, 3, 0, 0, sendingAddress, listeningAddress);
                    objectsCount++;

                }
            }
        }

        /// <summary>
        /// Same layout as ParseKNXObjectsFromBACV4 with two differences: every object gets the DPT
        /// "1.001: switch", and the "1" test moves from column 13 to column 14 on lines that have
        /// more than 14 columns.
        /// </summary>
        internal void ParseKNXObjectsFromMBSV4(string signalsFile)
        {
            string[] lines = File.ReadAllLines(signalsFile);
            int totalNumAnalog = Convert.ToInt32(lines[2].Split('=')[1]);
            for (int i = 4; i < lines.Length; i++)
            {
                string[] val = lines[i].Split('\t');
                if (val[1].StartsWith("1"))
                {
                    int idxConfig = Convert.ToInt32(val[0]) - 2;
                    bool readEnable = val[6].Contains("R");
                    bool writeEnable = val[7].Contains("W");
                    bool transmit = val[8].Contains("T");
                    bool actuator = val[9].Contains("U");
                    bool priority;
                    if (val.Length > 14)
                    {
                        priority = val[14].Contains("1");
                    }
                    else
                    {
                        priority = val[13].Contains("1");
                    }

                    string sendingAddress = val[4];
                    string listeningAddress = val[5];


                    CreateKNXObject(idxConfig, idxConfig, "1.001: switch", "", actuator, transmit, false, writeEnable, readEnable, priority, 3, 0, 0, sendingAddress, listeningAddress);
                    objectsCount++;

                }
            }
        }

        /// <summary>
        /// Reads the saved protocol element: the IndAddress text as an integer, the three Key
        /// attributes of Keys, the optional UseExtendedAddresses flag, and every KNXObject child.
        /// Objects are appended to the existing list and counted rather than replacing it, so a
        /// second call adds them again.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            /* physical Address*/
            physicalAddress = Convert.ToInt32(node.SelectSingleNode("IndAddress").InnerText);

            /* Keys*/
            key1 = node.SelectSingleNode("Keys").Attributes["Key1"].Value;
            key2 = node.SelectSingleNode("Keys").Attributes["Key2"].Value;
            key3 = node.SelectSingleNode("Keys").Attributes["Key3"].Value;

            // A missing element means false, so XML without it still loads.
            if (node.SelectSingleNode("UseExtendedAddresses") != null)
            {
                useExtendedAddresses = Convert.ToBoolean(node.SelectSingleNode("UseExtendedAddresses").InnerText);
            }
            else
            {
                useExtendedAddresses = false;
            }

            /* KNX Objects */
            XmlNodeList objectsNodes = node.SelectNodes("KNXObject");
            ParseKNXObjects(objectsNodes);
        }

        /// <summary>
        /// Writes the same elements that ParseProtocolXML reads, in the same order, then one
        /// element per object from KnxComObject.ToXML, and returns node.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement element = xDoc.CreateElement("IndAddress");
            element.InnerText = physicalAddress.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("Keys");
            element.SetAttribute("Key1", key1);
            element.SetAttribute("Key2", key2);
            element.SetAttribute("Key3", key3);
            node.AppendChild(element);

            XmlElement extAddrEmenent = xDoc.CreateElement("UseExtendedAddresses");
            extAddrEmenent.InnerText = useExtendedAddresses.ToString();
            node.AppendChild(extAddrEmenent);

            foreach (var knxObj in _knxObjects)
            {
                node.AppendChild(knxObj.ToXML(xDoc));
            }

            return node;
        }

        /// <summary>
        /// Builds each object with the KnxComObject XML constructor and increments objectsCount
        /// once per node.
        /// </summary>
        internal void ParseKNXObjects(XmlNodeList _objects)
        {
            foreach (XmlNode knxObject in _objects)
            {
                _knxObjects.Add(new KnxComObject(knxObject));
                objectsCount++;
            }
        }

        /// <summary>
        /// Serialises object i as a KNXObject element. It holds the DPT value, the sending address
        /// as number and string, each listening address, the five flags plus Enabled as "Ce",
        /// priority, UpdateGA, the external and config indexes, the operation and filter lists, and
        /// three state attributes under "Virtual". ConfigID is written both as the ID attribute and
        /// as IdxConfig.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement xKNXObject = xDoc.CreateElement("KNXObject");
            xKNXObject.SetAttribute("ID", _knxObjects[i].ConfigID.ToString());

            XmlElement xDPT = xDoc.CreateElement("DPT");
            xDPT.SetAttribute("Value", _knxObjects[i].Dpt.Value.ToString());
            xKNXObject.AppendChild(xDPT);

            XmlElement xSending = xDoc.CreateElement("SendingAddress");
            xSending.SetAttribute("Value", _knxObjects[i].SendingGA.Address.ToString());
            xSending.SetAttribute("String", _knxObjects[i].SendingGA.AddressString);
            xKNXObject.AppendChild(xSending);

            XmlElement xListening = xDoc.CreateElement("ListeningAddresses");
            XmlElement xAddress = xDoc.CreateElement("Address");
            foreach (GroupAddress groupAddress in _knxObjects[i].ListeningGAList)
            {
                xAddress = xDoc.CreateElement("Address");
                xAddress.SetAttribute("Value", groupAddress.Address.ToString());
                xAddress.SetAttribute("String", groupAddress.AddressString);
                xListening.AppendChild(xAddress);
            }
            xKNXObject.AppendChild(xListening);

            XmlElement xFlags = xDoc.CreateElement("Flags");
            xFlags.SetAttribute("U", _knxObjects[i].U.ToString());
            xFlags.SetAttribute("T", _knxObjects[i].T.ToString());
            xFlags.SetAttribute("Ri", _knxObjects[i].Ri.ToString());
            xFlags.SetAttribute("W", _knxObjects[i].W.ToString());
            xFlags.SetAttribute("R", _knxObjects[i].R.ToString());
            xFlags.SetAttribute("Ce", _knxObjects[i].Enabled.ToString());
            xKNXObject.AppendChild(xFlags);

            XmlElement xPriority = xDoc.CreateElement("Priority");
            xPriority.InnerText = _knxObjects[i].Priority.ToString();
            xKNXObject.AppendChild(xPriority);

            XmlElement xUpdateGA = xDoc.CreateElement("UpdateGA");
            xUpdateGA.InnerText = _knxObjects[i].UpdateGA.ToString();
            xKNXObject.AppendChild(xUpdateGA);

            XmlElement xIdxExt = xDoc.CreateElement("IdxExternal");
            xIdxExt.InnerText = _knxObjects[i].ExternalID.ToString();
            xKNXObject.AppendChild(xIdxExt);

            XmlElement xIdxConf = xDoc.CreateElement("IdxConfig");
            xIdxConf.InnerText = _knxObjects[i].ConfigID.ToString();
            xKNXObject.AppendChild(xIdxConf);

            XmlElement xOpIdx = xDoc.CreateElement("IdxOperations");

            // Each conversion is written as "index,inverted", with entries joined by ";". For
            // example, index 3 not inverted and index 7 inverted give "3,0;7,1", and an empty list
            // gives empty text.
            string newString = "";
            for (int j = 0; j < _knxObjects[i].OperationIDs.Count; j++)
            {
                newString += _knxObjects[i].OperationIDs[j].ConversionIndex.ToString();
                if (_knxObjects[i].OperationIDs[j].IsInverted)
                {
                    newString += ",1";
                }
                else
                {
                    newString += ",0";
                }

                if (j != _knxObjects[i].OperationIDs.Count - 1)
                {
                    newString += ";";
                }

            }

            xOpIdx.InnerText = newString;

            xKNXObject.AppendChild(xOpIdx);


            // Filters use the same text format under IdxFilters.
            xOpIdx = xDoc.CreateElement("IdxFilters");

            newString = "";
            for (int j = 0; j < _knxObjects[i].FilterIDs.Count; j++)
            {
                newString += _knxObjects[i].FilterIDs[j].ConversionIndex.ToString();
                if (_knxObjects[i].FilterIDs[j].IsInverted)
                {
                    newString += ",1";
                }
                else
                {
                    newString += ",0";
                }

                if (j != _knxObjects[i].FilterIDs.Count - 1)
                {
                    newString += ";";
                }

            }

            xOpIdx.InnerText = newString;

            xKNXObject.AppendChild(xOpIdx);

            xFlags = xDoc.CreateElement("Virtual");
            xFlags.SetAttribute("Status", _knxObjects[i].IsVirtual.ToString());
            xFlags.SetAttribute("Fixed", _knxObjects[i].IsFixed.ToString());
            xFlags.SetAttribute("General", _knxObjects[i].IsGeneral.ToString());
            xKNXObject.AppendChild(xFlags);

            return xKNXObject;

        }

        /// <summary>
        /// Enabled is stored from the enabled argument. If the sending address does not parse, the
        /// next free group address after the existing objects is chosen and formatted with three
        /// levels.
        /// </summary>
        public void CreateKNXObject(int idxConfig, int idxExternal, string dptString, string description, bool U, bool T, bool Ri, bool W, bool R, bool enabled, int priority, int type, int updateGA, string sendingAddress = null, string listeningAddress = "")
        {
            // The IDs are cast to short, so values above 32767 wrap to negative numbers.
            KnxComObject item = new KnxComObject();
            item.ConfigID = (short)idxConfig;
            item.ExternalID = (short)idxExternal;
            item.Dpt = JalvirixKnx.ConvertStringToDPTValue(dptString);
            item.U = U;
            item.T = T;
            item.Ri = Ri;
            item.W = W;
            item.R = R;
            item.Enabled = enabled;
            item.Priority = priority;
            item.UpdateGA = (short)updateGA;
            item.OperationIDs = new List<ConversionId>();
            item.ListeningGAList = new List<GroupAddress>();
            GroupAddress sendingGroupAddress = new GroupAddress();
            ushort address = 1;
            if (JalvirixKnx.ConvertStringToKNXAddress(sendingAddress, out address))
            {
                sendingGroupAddress.Address = address;
                sendingGroupAddress.AddressString = sendingAddress;
            }
            else
            {
                sendingGroupAddress.Address = JalvirixKnx.GetNextGA(_knxObjects);
                sendingGroupAddress.AddressString = JalvirixKnx.ConvertKNXAddressToString(sendingGroupAddress.Address, 3, useExtendedAddresses);
            }
            item.SendingGA = sendingGroupAddress;
            item.ListeningGAList = new List<GroupAddress>();
            // An empty listening string leaves the list empty; any other string is split at commas
            // by ExtractGroupAddress.
            if (listeningAddress != "")
            {
                item.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAddress, ',');
            }
            item.FilterIDs = new List<ConversionId>();
            // 255 is the ConversionID every new object starts with; CreateKNXConfigNode writes it
            // as a single byte.
            item.ConversionID = 255;
            item.FilterIDs = new List<ConversionId>();
            item.OperationIDs = new List<ConversionId>();
            item.ConversionID = 255;
            // The object is appended at the end, so idxConfig should equal its new position to
            // keep lookups by ConfigID correct.
            _knxObjects.Add(item);

        }

        /// <summary>
        /// Swaps an object with its neighbour in the given direction and exchanges their ConfigID
        /// and ExternalID by adding or subtracting one, so list order and IDs stay in step.
        /// Example: moving index 2 down turns IDs 2 and 3 into 3 and 2, then swaps the two list
        /// items. The index must have a neighbour in that direction, or the list access throws.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            if (move == SignalsMove.MOVE_DOWN)
            {
                _knxObjects[index].ConfigID = (short)(_knxObjects[index].ConfigID + 1);
                _knxObjects[index].ExternalID = (short)(_knxObjects[index].ExternalID + 1);

                _knxObjects[index + 1].ConfigID = (short)(_knxObjects[index + 1].ConfigID - 1);
                _knxObjects[index + 1].ExternalID = (short)(_knxObjects[index + 1].ExternalID - 1);
                TypeUtils.SwapListItems(_knxObjects, index, index + 1);
            }
            else
            {
                _knxObjects[index].ConfigID = (short)(_knxObjects[index].ConfigID - 1);
                _knxObjects[index].ExternalID = (short)(_knxObjects[index].ExternalID - 1);

                _knxObjects[index - 1].ConfigID = (short)(_knxObjects[index - 1].ConfigID + 1);
                _knxObjects[index - 1].ExternalID = (short)(_knxObjects[index - 1].ExternalID + 1);
                TypeUtils.SwapListItems(_knxObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Appends cells to row in COL_* order: index, DPT combo, sending address with options
        /// button, listening text, the five flags and the priority combo. That makes the
        /// columnsCount cells CheckThisExcelRow expects.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cb = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();


            // The header shows the 0-based ConfigID while the index cell shows it plus one;
            // SaveThisRow and AutoEnumGroupAddresses subtract the one again.
            row.HeaderCell.Value = _knxObjects[i].ConfigID.ToString();

            /* Index */
            cell.Value = (_knxObjects[i].ConfigID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);

            /* DPT */
            cb = new DataGridViewComboBoxCell();
            cb.DropDownWidth = 250;

            cb = JalvirixKnx.AddAllDPTItemsToCombo(cb);

            cb.FlatStyle = FlatStyle.Flat;
            // The drop-down arrow is hidden, and the cell shows the object's DPT as text.
            cb.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cb.Value = JalvirixKnx.ConvertDPTValueToString(_knxObjects[i].Dpt);
            row.Cells.Add(cb);

            /* Sending Address*/
            cellOptionsButton = new DataGridViewOptionsButtonCell();
            // The handler captures this particular cell, so each row's button raises the event for
            // its own cell.
            cellOptionsButton.ButtonClickHandler = (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                // Tag marks this cell as the one whose button was pressed before the event is
                // raised.
                cellOptionsButton.Tag = true;
                AutoEnumKNXGroupAddress?.Invoke(new KnxAutoEnumStruct() { Increment = 1, StartAddress = 0 }, e);
            };

            cellOptionsButton.Value = _knxObjects[i].SendingGA.AddressString;
            row.Cells.Add(cellOptionsButton);
            // Fixed objects keep their sending address because the cell is locked.
            if (_knxObjects[i].IsFixed)
            {
                cellOptionsButton.ReadOnly = true;
            }

            cell = new DataGridViewTextBoxCell();
            // Listening addresses are joined with commas and no spaces, so three addresses a, b
            // and c give "a,b,c"; SaveThisRow splits that text at the same comma.
            if (_knxObjects[i].ListeningGAList != null && _knxObjects[i].ListeningGAList.Count > 0)
            { 
                cell.Value = "";
                foreach (GroupAddress groupAddress in _knxObjects[i].ListeningGAList)
                {
                    if ((string)cell.Value == "")
                    {
                        cell.Value = cell.Value + groupAddress.AddressString;
                    }
                    else
                    {
                        cell.Value = cell.Value + "," + groupAddress.AddressString;
                    }
                }
            }
            else
            {
                cell.Value = "";
            }
            row.Cells.Add(cell);

            /* U Flag*/
            cell = new DataGridViewTextBoxCell();
            // Two spaces mean a cleared flag, the same value CheckThisRow compares against and
            // GetNextFlagValue returns.
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].U, "U", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            /* T Flag*/
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].T, "T", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            /* Ri Flag*/
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].Ri, "Ri", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            /* W Flag*/
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].W, "W", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            /* R Flag*/
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixKnx.ReturnFlag(_knxObjects[i].R, "R", "  ");
            row.Cells.Add(cell);
            cell.ReadOnly = true;


            /* Priority*/
            cb = new DataGridViewComboBoxCell();
            cb.DropDownWidth = 50;
            // GetPriorityString has to return one of these four exact texts for the cell to show a
            // selection.
            cb.Items.Add(@"0: System");
            cb.Items.Add(@"1: Normal");
            cb.Items.Add(@"2: Urgent");
            cb.Items.Add(@"3: Low");

            cb.FlatStyle = FlatStyle.Flat;
            cb.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cb.Value = _knxObjects[i].GetPriorityString();
            row.Cells.Add(cb);
        }

        /// <summary>
        /// Assigns consecutive sending addresses to the selected cells. Every selected cell must be
        /// in the sending column (COL_SENDING plus colOffset); otherwise the method returns false
        /// before changing anything. Cells are processed top to bottom by row index, and each
        /// object is found from the first cell of its row, which holds ConfigID plus one.
        /// </summary>
        internal bool AutoEnumGroupAddresses(int startIndex, int increment, int level, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> cellCollectionSorted = new List<DataGridViewCell>();

            foreach (DataGridViewCell itemCell in cellCollection)
            {
                if (itemCell.ColumnIndex != COL_SENDING + colOffset)
                    return false;

                cellCollectionSorted.Add(itemCell);
            }

            cellCollectionSorted = cellCollectionSorted.OrderBy(x => x.RowIndex).ToList();

            int nextGA = startIndex;

            for (int i = 0; i < cellCollectionSorted.Count; i++)
            {
                int idx = Convert.ToInt32(cellCollectionSorted[i].OwningRow.Cells[0].Value) - 1;

                // A copy is edited and then stored back, so the instance it replaces is left
                // unchanged.
                KnxComObject knxObject = new KnxComObject(_knxObjects[idx]);
                // Virtual objects are skipped and do not use up an address. With start 2049,
                // increment 1 and a virtual middle row, the three rows get 2049, nothing and 2050.
                if (!knxObject.IsVirtual)
                {
                    
                    GroupAddress sendingAdress = new GroupAddress();
                    sendingAdress.Address = (ushort)nextGA;
                    // The text uses the requested level with extended addresses off.
                    sendingAdress.AddressString = JalvirixKnx.ConvertKNXAddressToString(nextGA,level,false);
                    knxObject.SendingGA = sendingAdress;
                    
                    _knxObjects[idx] = knxObject;
                    UpdateObjectInDataGridView?.Invoke(new CellModificationModel() { RowIndex = cellCollectionSorted[i].RowIndex, ColIndex = COL_SENDING + colOffset, NewValue = knxObject.SendingGA.AddressString, ObjIndex = -1}, new EventArgs()); ;
                    nextGA += increment;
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
        /// Validates an edited row and applies the flag rules. isCorrect is only ever set to false,
        /// so the caller must start it at true. An empty sending address is accepted, but a
        /// non-empty one must parse, and the listening text must pass CheckKNXAddresses whichever
        /// column changed.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            if (indexChanged < columnsCount && indexChanged > _COL_INDEX && dataGridViewRow.Cells[indexChanged].Value != null)
            {
                _ = (string)dataGridViewRow.Cells[indexChanged].Value;
            }

            string value = "";
            if (dataGridViewRow.Cells[COL_SENDING].Value != null)
            {
                value = (string)dataGridViewRow.Cells[COL_SENDING].Value;
            }

            ushort groupAddress = 0;
            if (!string.IsNullOrEmpty(value))
            {
                if (!JalvirixKnx.ConvertStringToKNXAddress(value, out groupAddress))
                {
                    isCorrect = false;
                }
            }

            value = "";
            if (dataGridViewRow.Cells[COL_LISTENING].Value != null)
            {
                value = (string)dataGridViewRow.Cells[COL_LISTENING].Value;
            }

            if (!JalvirixKnx.CheckKNXAddresses(value))
            {
                isCorrect = false;
            }

            // Flag rules for the changed column: clearing U also clears Ri, setting Ri clears R
            // and sets U, and setting R clears Ri. Applied edit by edit, these rules keep Ri from
            // being on without U or together with R.
            switch (indexChanged)
            {
                case _COL_U:

                    if (dataGridViewRow.Cells[COL_U].Value.ToString() == "  ")
                        dataGridViewRow.Cells[COL_RI].Value = "  ";

                    break;
                case _COL_RI:
                    if (dataGridViewRow.Cells[COL_RI].Value.ToString() != "  ")
                    {
                        dataGridViewRow.Cells[COL_R].Value = "  ";
                        dataGridViewRow.Cells[COL_U].Value = "U";
                    }
                    break;

                case _COL_R:
                    if (dataGridViewRow.Cells[COL_R].Value.ToString() == "R")
                    {
                        dataGridViewRow.Cells[COL_RI].Value = "  ";
                    }

                    break;
            }

            // The flag cells are locked again after every check so they cannot be typed into.
            dataGridViewRow.Cells[COL_R].ReadOnly = true;
            dataGridViewRow.Cells[COL_W].ReadOnly = true;
            dataGridViewRow.Cells[COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[COL_T].ReadOnly = true;
            dataGridViewRow.Cells[COL_U].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Rebuilds object rowIndex from the row, starting from a copy so that fields the grid does
        /// not show (filters, operations, virtual state, ExternalID, UpdateGA) keep their values.
        /// ConfigID is the index cell minus one, Enabled is forced true, and a flag is on only when
        /// its cell holds exactly its letter.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            KnxComObject obj = new KnxComObject(_knxObjects[rowIndex]);

            obj.ConfigID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            obj.Dpt = JalvirixKnx.ConvertStringToDPTValue(tempDataRow.Cells[COL_DPT].Value.ToString());
            string SendingAdd = "";
            if (tempDataRow.Cells[COL_SENDING].Value != null)
            {
                SendingAdd = tempDataRow.Cells[COL_SENDING].Value.ToString();
            }
            // The converted number is stored whether or not the text parsed, alongside the text as
            // typed.
            ushort sendingGroupAddress; JalvirixKnx.ConvertStringToKNXAddress(SendingAdd, out sendingGroupAddress);
            obj.SendingGA.Address = sendingGroupAddress;
            obj.SendingGA.AddressString = SendingAdd;

            string listeningAdd = "";
            if (tempDataRow.Cells[COL_LISTENING].Value != null)
            {
                 listeningAdd = tempDataRow.Cells[COL_LISTENING].Value.ToString();
            }

            obj.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAdd, ',');
            obj.U = (string)tempDataRow.Cells[COL_U].Value == "U";
            obj.T = (string)tempDataRow.Cells[COL_T].Value == "T";
            obj.Ri = (string)tempDataRow.Cells[COL_RI].Value == "Ri";
            obj.W = (string)tempDataRow.Cells[COL_W].Value == "W";
            obj.R = (string)tempDataRow.Cells[COL_R].Value == "R";
            obj.Enabled = true;
            // The priority cell must be non-null because ToString is called on it.
            obj.Priority = JalvirixKnx.GetPriorityFromString(tempDataRow.Cells[COL_PRIORITY].Value.ToString());

            _knxObjects[rowIndex] = obj;
        }

        /// <summary>
        /// Checks one object before export. It returns "0" if the object passes; otherwise it
        /// returns the message of the first failing rule and sets firstError to the object's
        /// ConfigID. Rules run in this order: at least one flag is on; U or W is on when listening
        /// addresses exist; then the sending and listening addresses must be non-zero and not above
        /// 32767 unless extended addresses are on. For example, 32768 fails when extended addresses
        /// are off.
        /// </summary>
        internal string CheckProjectObjects(KnxComObject kNXComObject, ref int firstError)
        {
            string strToReturn = "0";
            if (!kNXComObject.U && !kNXComObject.T && !kNXComObject.W && !kNXComObject.R && !kNXComObject.Ri)
            {
                firstError = kNXComObject.ConfigID;
                return "Enable one KNX flag at least";
            }

            if (kNXComObject.ListeningGAList.Count > 0 && !kNXComObject.W && !kNXComObject.U)
            {
                firstError = kNXComObject.ConfigID;
                return "Flag 'U' or 'W' must be enabled if there are listening addresses configured";
            }

            /* Sending add */
            if (kNXComObject.SendingGA.Address <= 0)
            {
                firstError = kNXComObject.ConfigID;
                return "Invalid Sending Address";
            }

            if (kNXComObject.SendingGA.Address > 32767 && !useExtendedAddresses)
            {
                firstError = kNXComObject.ConfigID;
                return "Invalid Sending Address";
            }


            foreach (GroupAddress item in kNXComObject.ListeningGAList)
            {
                if (item.Address == 0)
                {
                    firstError = kNXComObject.ConfigID;
                    return "Invalid Listening Address";
                }

                if (item.Address > 32767 && !useExtendedAddresses)
                {
                    firstError = kNXComObject.ConfigID;
                    return "Invalid Listening Address";
                } 
            }

            return strToReturn;

        }

        /// <summary>
        /// An object counts as writable when W or U is on.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (!_knxObjects[index].W && !_knxObjects[index].U)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists the ConfigIDs of objects whose sending address equals the parsed text; more than
        /// one entry means the address is shared. Listening addresses are not compared.
        /// </summary>
        internal List<int> CheckIfGAExist(string GAAddress)
        {
            List<int> configIDs = new List<int>();


            ushort address = 0;
            JalvirixKnx.ConvertStringToKNXAddress(GAAddress, out address);

            foreach (var item in _knxObjects)
            {
                if (item.SendingGA.Address == address)
                {
                    configIDs.Add((int)item.ConfigID);
                }
            }

            return configIDs;
        }

        /// <summary>
        /// Creates an object from an imported row and appends it through CreateKNXObject with
        /// ConfigID and ExternalID both set to cfgID, enabled on, priority 3 and UpdateGA 0. Rows
        /// not marked isESF have one extra leading position, so every index shifts by one. Any
        /// failed cell read is logged and returns false.
        /// </summary>
        internal bool ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF)
        {
            try
            {
                int extendedIndex = 0;
                if (!isESF)
                {
                    extendedIndex = 1;
                }

                // With the shift of one, positions 5, 6, 7 and 9 to 13 are where
                // CreateKNXPROJextractionRow puts the address value, DPT, listening addresses and
                // flags when internalName adds its extra cell.
                string dpt = row.Cells[5 + extendedIndex].Value.ToString();
                bool U = (string)row.Cells[8 + extendedIndex].Value == "U";
                bool T = (string)row.Cells[9 + extendedIndex].Value == "T";
                bool Ri = (string)row.Cells[10 + extendedIndex].Value == "Ri";
                bool W = (string)row.Cells[11 + extendedIndex].Value == "W";
                bool R = (string)row.Cells[12 + extendedIndex].Value == "R";

                string sendingAddr = "";
                if (row.Cells[4 + extendedIndex].Value != null)
                {
                    sendingAddr = row.Cells[4 + extendedIndex].Value.ToString();
                }
                string listAddr = "";
                if (row.Cells[6 + extendedIndex].Value != null)
                {
                    listAddr = row.Cells[6 + extendedIndex].Value.ToString();
                }
                CreateKNXObject(cfgID, cfgID, dpt, "", U, T, Ri, W, R, true, 3, 0, 0, sendingAddr, listAddr);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Overwrites object objectID from an imported row. It starts from a copy, so ConfigID,
        /// ExternalID, priority and conversion settings are kept. The description is built from the
        /// chosen name cells with maxSize -1, and the same isESF shift as in
        /// ExtractObjectInfoFromESFRow applies to the other cells.
        /// </summary>
        internal void ReplaceObjectFromESFRow(DataGridViewRow row, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, int objectID, bool isESF)
        {
            KnxComObject knxObj = new KnxComObject(_knxObjects[objectID]);

            int extendedIndex = 0;
            if (!isESF)
            {
                extendedIndex = 1;
            }

            knxObj.Description = ExtractDescriptionFromESF(row, descGP, descGS, descGA, descObjName, separator, -1);
            knxObj.Dpt = JalvirixKnx.ConvertStringToDPTValue(row.Cells[5 + extendedIndex].Value.ToString());
            string sendingAddr = "";
            if (row.Cells[4 + extendedIndex].Value != null)
            {
                sendingAddr = row.Cells[4 + extendedIndex].Value.ToString();
            }

            ushort sendingGroupAddress; JalvirixKnx.ConvertStringToKNXAddress(sendingAddr, out sendingGroupAddress);
            knxObj.SendingGA.Address = sendingGroupAddress;
            knxObj.SendingGA.AddressString = sendingAddr;

            string listeningAdd = "";
            if (row.Cells[6 + extendedIndex].Value != null)
            {
                listeningAdd = row.Cells[6 + extendedIndex].Value.ToString();
            }
            knxObj.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAdd, ',');
            knxObj.U = (string)row.Cells[8 + extendedIndex].Value == "U";
            knxObj.T = (string)row.Cells[9 + extendedIndex].Value == "T";
            knxObj.Ri = (string)row.Cells[10 + extendedIndex].Value == "Ri";
            knxObj.W = (string)row.Cells[11 + extendedIndex].Value == "W";
            knxObj.R = (string)row.Cells[12 + extendedIndex].Value == "R";

            _knxObjects[objectID] = knxObj;
        }

        /// <summary>
        /// Joins the chosen cells 1 to 4 in that order and adds separator only once some text has
        /// been collected. Example: with cells "Floor", "Room" and "Light", descGP and descGA on
        /// and separator "-", the result is "Floor-Light"; if cell 1 were empty, it would be
        /// "Light" with no leading separator. The result then passes through
        /// TypeUtils.GetStringWithTruncate with maxSize.
        /// </summary>
        public string ExtractDescriptionFromESF(DataGridViewRow row, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, int maxSize)
        {
            string desc = "";

            if (descGP)
            {
                desc = row.Cells[1].Value.ToString();
            }

            if (descGS)
            {
                if (desc != "")
                {
                    desc += separator + row.Cells[2].Value.ToString();
                }
                else
                {
                    desc += row.Cells[2].Value.ToString();
                }
            }

            if (descGA)
            {
                if (desc != "")
                {
                    desc += separator + row.Cells[3].Value.ToString();
                }
                else
                {
                    desc += row.Cells[3].Value.ToString();
                }
            }

            if (descObjName)
            {
                if (desc != "")
                {
                    desc += separator + row.Cells[4].Value.ToString();
                }
                else
                {
                    desc += row.Cells[4].Value.ToString();
                }
            }

            return TypeUtils.GetStringWithTruncate(desc, maxSize);
        }

        /// <summary>
        /// Adds increment to ConfigID and ExternalID of every object after position offset and
        /// leaves offset itself alone. Example: IDs 0 to 4 with offset 1 and increment 2 become 0,
        /// 1, 4, 5, 6, which opens a gap of two after offset. Each object is replaced by an edited
        /// copy.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _knxObjects.Count; i++)
            {
                int nextIdxConfig = _knxObjects[i].ConfigID + increment;
                KnxComObject aux = new KnxComObject(_knxObjects[i]);
                aux.ConfigID = (short)nextIdxConfig;
                aux.ExternalID = nextIdxConfig;
                _knxObjects[i] = aux;
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty, so both " " and "  " read as off; the value must
        /// not be null.
        /// </summary>
        private bool flagValueIsEmpty(string value)
        {
            return String.IsNullOrEmpty(value.Trim());
        }

        /// <summary>
        /// Toggles a flag cell: empty text gives the column's letter, and anything else gives two
        /// spaces. A column that is not a flag column also gives two spaces.
        /// </summary>
        internal string GetNextFlagValue(string actualValue, int flagIndex)
        {
            if (flagValueIsEmpty(actualValue))
            {
                if (flagIndex == COL_U) { return "U"; };
                if (flagIndex == COL_R) { return "R"; };
                if (flagIndex == COL_RI) { return "Ri"; };
                if (flagIndex == COL_W) { return "W"; };
                if (flagIndex == COL_T) { return "T"; };
            }
            return "  ";
        }

        /// <summary>
        /// Builds a new object from a grid row whose COL_* positions are shifted by offsetColumn,
        /// with ConfigID and ExternalID both set to offsetCfgId. The DPT, priority and
        /// second-to-last cells must be non-null.
        /// </summary>
        internal KnxComObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0)
        {

            KnxComObject knxComObj = new KnxComObject();

            knxComObj.ConfigID = (short)offsetCfgId;
            knxComObj.ExternalID = knxComObj.ConfigID;
            knxComObj.Dpt = JalvirixKnx.ConvertStringToDPTValue(row.Cells[COL_DPT + offsetColumn].Value.ToString());
            string SendingAdd = "";
            if (row.Cells[COL_SENDING + offsetColumn].Value != null)
            {
                SendingAdd = row.Cells[COL_SENDING + offsetColumn].Value.ToString();
            }
            ushort sendingGroupAddress; JalvirixKnx.ConvertStringToKNXAddress(SendingAdd, out sendingGroupAddress);
            knxComObj.SendingGA.Address = sendingGroupAddress;
            knxComObj.SendingGA.AddressString = SendingAdd;

            string listeningAdd = "";
            if (row.Cells[COL_LISTENING + offsetColumn].Value != null)
            {
                listeningAdd = row.Cells[COL_LISTENING + offsetColumn].Value.ToString();
            }

            knxComObj.ListeningGAList = JalvirixKnx.ExtractGroupAddress(listeningAdd, ',');
            knxComObj.U = (string)row.Cells[COL_U + offsetColumn].Value == "U";
            knxComObj.T = (string)row.Cells[COL_T + offsetColumn].Value == "T";
            knxComObj.Ri = (string)row.Cells[COL_RI + offsetColumn].Value == "Ri";
            knxComObj.W = (string)row.Cells[COL_W + offsetColumn].Value == "W";
            knxComObj.R = (string)row.Cells[COL_R + offsetColumn].Value == "R";

            knxComObj.Enabled = true;
            knxComObj.UpdateGA = 0;
            knxComObj.Priority = JalvirixKnx.GetPriorityFromString(row.Cells[COL_PRIORITY + offsetColumn].Value.ToString());

            // Filters and operations are both parsed from the second-to-last cell, with different
            // flag arguments.
            knxComObj.FilterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            knxComObj.OperationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            return knxComObj;

        }
        /// <summary>
        /// Reads back the items that CreateExternalXBLNode writes, by position: item 0 holds the
        /// address, item 1 the 12 key bytes, and item 2 the interface objects, followed by the
        /// group-address item. Values are copied into new fixed-size buffers, so raw content
        /// shorter than 2, 12, 10 or 5 bytes makes the reads throw.
        /// </summary>
        internal void UpdateKNXParametersFromXBL(XBL.XblNode knxXBL)
        {
            // The physical address is stored big-endian, as CreateExternalXBLNode writes it, so its
            // bytes are reversed back.
            physicalAddress = XBL.XBLParser.ReverseBytes(BitConverter.ToUInt16(knxXBL.Items[0].rawContent, 0));

            // The 12 key bytes are split into three 4-byte UTF-8 strings, in the same order the
            // export writes them.
            key1 = System.Text.Encoding.UTF8.GetString(knxXBL.Items[1].rawContent, 0, 4);
            key2 = System.Text.Encoding.UTF8.GetString(knxXBL.Items[1].rawContent, 4, 4);
            key3 = System.Text.Encoding.UTF8.GetString(knxXBL.Items[1].rawContent, 8, 4);


            XBL.XblNode tempNode = (XBL.XblNode)knxXBL.Items[2];

            // Reverses the raw bytes in place, which turns the big-endian field into host order on
            // a little-endian machine; the node's content stays reversed afterwards.
            Array.Reverse(tempNode.Items[0].rawContent);
            manufacturerID = BitConverter.ToInt16(tempNode.Items[0].rawContent, 0);

            orderInfo = new byte[10];
            Buffer.BlockCopy(tempNode.Items[1].rawContent, 0, orderInfo, 0, 10);

            applicationVersion = new byte[5];
            Buffer.BlockCopy(tempNode.Items[2].rawContent, 0, applicationVersion, 0, 5);

            interfaceVersion = new byte[5];
            Buffer.BlockCopy(tempNode.Items[3].rawContent, 0, interfaceVersion, 0, 5);

            ExtractKNXComObjectsList(knxXBL);
        }

        internal void UpdateXMLNodeFromXBL(XmlNode xmlNode, XBL.XblNode xBLNode)
        {

        }

        /// <summary>
        /// Only the group-address item at position 3 is decoded here.
        /// </summary>
        private void ExtractKNXComObjectsList(XBL.XblNode knxXBL)
        {

            ExtractGroupAddressesFromXBL(knxXBL.Items[3].rawContent);

        }

        /// <summary>
        /// Decodes the layout CreateGroupAddressesNode writes: a 2-byte big-endian count followed
        /// by that many 2-byte big-endian addresses. Example: bytes 00 02 08 01 08 02 give 0x0801
        /// and 0x0802. Only the numeric Address is set, and a count that reads as negative gives an
        /// empty list.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddressesFromXBL(byte[] GAData)
        {
            List<GroupAddress> groupAddresses = new List<GroupAddress>();

            byte[] quantityBytes = new byte[2];

            Buffer.BlockCopy(GAData, 0, quantityBytes, 0, 2);

            Array.Reverse(quantityBytes);   // Big endian to little endian

            Int16 quantity = BitConverter.ToInt16(quantityBytes, 0);

            for (int i = 0; i < quantity; i++)
            {
                GroupAddress groupAddress = new GroupAddress();
                byte[] groupAddressBytes = new byte[2];

                Buffer.BlockCopy(GAData, 2 + i * 2, groupAddressBytes, 0, 2);

                Array.Reverse(groupAddressBytes);   // Big endian to little endian
                
                groupAddress.Address = BitConverter.ToUInt16(groupAddressBytes, 0);

                groupAddresses.Add(groupAddress);

            }

            return groupAddresses;
        }

        /// <summary>
        /// Adds the DPT, address and flag positions, each shifted by offset; the index and priority
        /// columns are left out.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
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
        /// Adds a sheet named KNX with a bold "DPT" header in A1 and every DPT name from
        /// AddAllDPTItemsToCombo below it, one per row starting at row 2. A throwaway combo cell is
        /// used only to collect that list.
        /// </summary>
        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet sheet = wb.Worksheets.Add("KNX");
            sheet.Cell(1, 1).Value = "DPT";
            sheet.Cell(1, 1).Style.Font.Bold = true;
            sheet.Cell(1, 1).WorksheetColumn().Width = 100;
            DataGridViewComboBoxCell cellCombobox = new DataGridViewComboBoxCell();
            cellCombobox = JalvirixKnx.AddAllDPTItemsToCombo(cellCombobox);
            for (int i = 0; i < cellCombobox.Items.Count; i++)
            {
                sheet.Cell(i + 2, 1).Value = cellCombobox.Items[i];
            }
            return sheet;
        }


        //Metodos XBL Import Export
        public override bool CreateExternalXBLNode(out XBL.XblNode externalNode, out string messageError)
        {
            // The parent node gets seven children in a fixed order that UpdateKNXParametersFromXBL
            // relies on by position: physical address, keys, interface objects, group addresses,
            // com objects, associations and config.
            messageError = "";
            try
            {

                // The physical address is stored as two bytes, swapped by ReverseBytes so the
                // stored order is big-endian on a little-endian host.
                XBL.XblNode parameters = new XBL.XblNode(6, 2, BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)physicalAddress)), false);

                byte[] auxKeys = new byte[12];
                // Each key must encode to at least four UTF-8 bytes, because BlockCopy throws when
                // the source is shorter, and longer keys are cut to four bytes. The exception is
                // caught below and reported as a failed export.
                System.Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(key1), 0, auxKeys, 0, 4);
                System.Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(key2), 0, auxKeys, 4, 4);
                System.Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(key3), 0, auxKeys, 8, 4);

                XBL.XblNode keys = new XBL.XblNode(7, (uint)auxKeys.Length, auxKeys,false);
                XBL.XblNode interObjs = CreateInterfaceObjectsNode();
                // Group addresses must be built before associations, because CreateAssociation
                // looks up indexes in the `_groupAddresses` list that this call rebuilds.
                XBL.XblNode groupAddresses = CreateGroupAddressesNode();
                XBL.XblNode knxObjects = JalvirixKnx.CreateComObjectsNode(_enabledKnxObjects);
                XBL.XblNode knxAssocs = CreateKNXAssocsNode();
                XBL.XblNode knxConfig = CreateKNXConfigNode();

                externalNode = new XBL.XblNode(4, 0, null, true);
                
                externalNode.Items.Add(parameters);
                externalNode.Items.Add(keys);
                externalNode.Items.Add(interObjs);
                externalNode.Items.Add(groupAddresses);
                externalNode.Items.Add(knxObjects);
                externalNode.Items.Add(knxAssocs);
                externalNode.Items.Add(knxConfig);

                // The parent's length and data are recomputed once all its children are in place.
                XBL.XBLParser.UpdateNodeLenghtAndData(ref externalNode);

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
        /// Every column allows multiple selection.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }
        /// <summary>
        /// Builds one array entry per enabled object, in list order. Each entry has four child
        /// nodes: the DPT and UpdateGA as 2-byte big-endian values, the external ID bytes from
        /// JalvirixBinaryOps (which also take UseLinkTables into account), and a single conversion
        /// byte.
        /// </summary>
        private XBL.XblNode CreateKNXConfigNode()
        {
            XBL.XblNode knxConfigNode = new XBL.XblNode(12, 0, null, true);
            XBL.XblArray knxConfigArray = new XBL.XblArray(1, 0, null, true, _enabledKnxObjects.Count);

            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                knxConfigArray.items[i] = new List<XBL.XblElement>();

                //DPT
                byte[] rawContent = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes(_enabledKnxObjects[i].Dpt.Value)), 0, rawContent, 0, 2);
                XBL.XblNode tempNode = new XBL.XblNode(1, (uint)rawContent.Length, rawContent, false);
                knxConfigArray.items[i].Add(tempNode);
                //Update GA
                rawContent = new byte[2];
                
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)(_enabledKnxObjects[i].UpdateGA))), 0, rawContent, 0, 2);
                tempNode = new XBL.XblNode(2, (uint)rawContent.Length, rawContent, false);
                knxConfigArray.items[i].Add(tempNode);
                //External ID  
                rawContent = JalvirixBinaryOps.GetExternalIdBytes(_enabledKnxObjects[i].ExternalID, _enabledKnxObjects[i].UseLinkTables);
                tempNode = new XBL.XblNode(3, (uint)rawContent.Length, rawContent, false);
                knxConfigArray.items[i].Add(tempNode);
                //Conversion
                rawContent = new byte[1];
                // Only the first byte of BitConverter's output is kept, which is the low byte on a
                // little-endian host, so the default 255 is stored as the single byte 0xFF.
                rawContent[0] = BitConverter.GetBytes(_enabledKnxObjects[i].ConversionID)[0];
                tempNode = new XBL.XblNode(4, 1, rawContent, false);
                knxConfigArray.items[i].Add(tempNode);
                // Each entry's length is updated after its four children have been added.
                XBL.XBLParser.UpdateArrayLenghtAndData(ref knxConfigArray, i);
            }
            knxConfigNode.Items.Add(knxConfigArray);
            XBL.XBLParser.UpdateNodeLenghtAndData(ref knxConfigNode);
            return knxConfigNode;
        }

        /// <summary>
        /// Writes the association table: a 2-byte big-endian count, then 4 bytes per pair, address
        /// index first and object index second, both big-endian. For example, 3 pairs take 2 + 3*4
        /// = 14 bytes.
        /// </summary>
        private XBL.XblNode CreateKNXAssocsNode()
        {
            MountAssociationsObject();
            byte[] knxAssocsRaw = new byte[2 + _associations.Count * 4];
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)(_associations.Count))), 0, knxAssocsRaw, 0, 2);

            for (int i = 0; i < _associations.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)(_associations[i].addressIndex))), 0, knxAssocsRaw, 2 + i * 4, 2);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)(_associations[i].goIndex))), 0, knxAssocsRaw, 4 + i * 4, 2);
            }

            return new XBL.XblNode(10, (uint)knxAssocsRaw.Length, knxAssocsRaw, false);
        }

        /// <summary>
        /// Pairs each enabled object with its sending address and then with each of its listening
        /// addresses, using the object's position in `_enabledKnxObjects`.
        /// </summary>
        private void MountAssociationsObject()
        {
            _associations = new List<Association>();
            for (int i = 0; i < _enabledKnxObjects.Count; i++)
            {
                CreateAssociation((short)i, _enabledKnxObjects[i].SendingGA.Address);

                foreach (GroupAddress item in _enabledKnxObjects[i].ListeningGAList)
                {
                    CreateAssociation((short)i, item.Address);
                }
            }

        }

        /// <summary>
        /// Both indexes are 1-based. addressIndex is the address's position in the sorted
        /// `_groupAddresses` plus one, and goIndex is the object's position plus one. An address
        /// missing from `_groupAddresses` gets FindIndex's -1 and so an addressIndex of 0. A pair
        /// already in the list is not added again. Example: with sorted addresses [0x0801, 0x0802],
        /// object 0 sending on 0x0801 and listening on 0x0802 yields (1,1) and (2,1).
        /// </summary>
        private void CreateAssociation(short configID, UInt16 address)
        {
            Int16 index = 0;
            index = (Int16)_groupAddresses.FindIndex(x => x.Address == address);
            Association asc = new Association();
            asc.addressIndex = (short)(index + 1);
            asc.goIndex = (short)(configID + 1);
            if (!_associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
            {
                _associations.Add(asc);

            }
        }

        /// <summary>
        /// Writes the manufacturer ID as 2 big-endian bytes, then orderInfo, applicationVersion and
        /// interfaceVersion at their current lengths.
        /// </summary>
        private XBL.XblNode CreateInterfaceObjectsNode()
        {
            XBL.XblNode interfaceObjectsNode = new XBL.XblNode(8, 0, null, true);

            //Manufacturer ID
            XBL.XblNode manufacturerIDnode = new XBL.XblNode(1, 2, BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)manufacturerID)), false);
            XBL.XblNode orderInformationNode = new XBL.XblNode(2, (uint)orderInfo.Length, orderInfo, false);
            XBL.XblNode applVersionNode = new XBL.XblNode(3, (uint)applicationVersion.Length, applicationVersion, false);
            XBL.XblNode interfaceVersionNode = new XBL.XblNode(4, (uint)interfaceVersion.Length, interfaceVersion, false);

            interfaceObjectsNode.Items.Add(manufacturerIDnode);
            interfaceObjectsNode.Items.Add(orderInformationNode);
            interfaceObjectsNode.Items.Add(applVersionNode);
            interfaceObjectsNode.Items.Add(interfaceVersionNode);

            XBL.XBLParser.UpdateNodeLenghtAndData(ref interfaceObjectsNode);

            return interfaceObjectsNode;
        }
        /// <summary>
        /// Collects every sending and listening address of the enabled objects, keeps the first
        /// GroupAddress seen for each number, then sorts by number. Associations refer to this
        /// sorted position, so this must run before MountAssociationsObject.
        /// </summary>
        private void MountGroupAddressesObject()
        {
            List<GroupAddress> groupAddressesList = new List<GroupAddress>();
            foreach (KnxComObject knxObject in _enabledKnxObjects)
            {
                                                
                if (!groupAddressesList.Exists(x => x.Address == knxObject.SendingGA.Address))
                {
                    groupAddressesList.Add(knxObject.SendingGA);
                }
                foreach (GroupAddress ga in knxObject.ListeningGAList)
                {
                    if (!groupAddressesList.Exists(x => x.Address == ga.Address))
                    {
                        groupAddressesList.Add(ga);
                    }
                }

            }

            // Sorting makes the table, and therefore the association indexes, independent of
            // object order.
            _groupAddresses = groupAddressesList.OrderBy(o => o.Address).ToList();
        }

        /// <summary>
        /// Same count-plus-addresses layout that ExtractGroupAddressesFromXBL reads; for example, 3
        /// addresses take 2 + 3*2 = 8 bytes.
        /// </summary>
        private XBL.XblNode CreateGroupAddressesNode()
        {
            MountGroupAddressesObject();
            byte[] comGroupAddressesRaw = new byte[2 + _groupAddresses.Count * 2];
            System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes((UInt16)(_groupAddresses.Count))), 0, comGroupAddressesRaw, 0, 2);

            for (int i = 0; i < _groupAddresses.Count; i++)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBL.XBLParser.ReverseBytes(_groupAddresses[i].Address)), 0, comGroupAddressesRaw, 2 + i * 2, 2);
            }

            return new XBL.XblNode(9, (uint)comGroupAddressesRaw.Length, comGroupAddressesRaw, false);
        }

        /// <summary>
        /// Returns true for the DPT, address and flag columns; the index, priority and any other
        /// column are left out of the summary.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == this.COL_DPT)
            {
                return true;
            }

            if (index == this.COL_SENDING)
            {
                return true;
            }

            if (index == this.COL_LISTENING)
            {
                return true;
            }

            if (index == this.COL_R)
            {
                return true;
            }

            if (index == this.COL_RI)
            {
                return true;
            }
            if (index == this.COL_T)
            {
                return true;
            }
            if (index == this.COL_U)
            {
                return true;
            }
            if (index == this.COL_W)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Only the index column sorts as a number.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_INDEX) { return true; }
            return false;
        }

        /// <summary>
        /// Validates one cell value by column. value is cast to string, so a non-string value
        /// throws. The default message "Invalid value" is kept for DPT, flag and priority failures,
        /// while the address columns set their own resource text. The index column is always
        /// accepted, and positions outside the switch, including COL_CONVERSION, are rejected.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                //Config Index doesn't need to be validated, it's computed in code
                case _COL_INDEX:
                    break;
                //Validate DPT. Not empty allowed
                case _COL_DPT:
                    if (!JalvirixKnx.IsValidDPT((string)value))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                //Empty allowed
                case _COL_SENDING:
                    {
                        ushort result;

                        // Empty text is accepted for the sending address; anything else has to
                        // convert.
                        if (!string.IsNullOrEmpty((string)value) && !JalvirixKnx.ConvertStringToKNXAddress((string)value, out result))
                        {
                            errorMessage = Resources.col_error_KNXSending;
                            errorRow = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    }
                    break;
                case _COL_LISTENING:
                    if (!JalvirixKnx.ValidKNXAddresses((string)value))
                    {
                        errorMessage = Resources.col_error_KNXListening;
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_U:
                    if ((!JalvirixKnx.IsValidFlag((string)value, "U")))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_T:
                    if ((!JalvirixKnx.IsValidFlag((string)value, "T")))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_RI:
                    if ((!JalvirixKnx.IsValidFlag((string)value, "Ri")))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_W:
                    if ((!JalvirixKnx.IsValidFlag((string)value, "W")))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_R:
                    if ((!JalvirixKnx.IsValidFlag((string)value, "R")))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_PRIORITY:
                    // -1 from GetPriorityFromString marks text it could not match.
                    if ((JalvirixKnx.GetPriorityFromString((string)value) == -1))
                    {
                        errorRow = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                //Unknown column index: return formatError for safe
                default:
                    errorRow = RowValidation.ERROR_FORMAT;
                    return false;

            }

            errorRow = RowValidation.OK;
            return true;

        }

        /// <summary>
        /// Parses a value-change line. After the first ":", the first four hex digits are a 1-based
        /// object number and id becomes that number minus one. The part after "=" gives the value:
        /// "f" or empty becomes 255. Otherwise the text before the first ";" is parsed. Example:
        /// "x:0003000A=21.5;y" gives id 2 and the value parsed from "21.5".
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            string[] lineParts = line.Split('=');
            string idString = lineParts[0].Split(':')[1];
           
            int sendingID = int.Parse(idString.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
            int listID = int.Parse(idString.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);

            id = sendingID - 1;

            if (lineParts[1] == "f" || lineParts[1] == "")
            {
                value = 255;
                return;
            }
            string val = lineParts[1].Split(';')[0];

            value = TypeUtils.ParseDoubleFromValueString(val);

        }

        /// <summary>
        /// Builds a value-update line for object id through JalvirixKnx. Any message it returns is
        /// shown in a box over the first open form. A non-empty result gets the "1KX:" prefix, and
        /// an empty result returns empty text.
        /// </summary>
        internal string CreateExternalUpdateValueLine(int id, int rowIndex, string value)
        {
            string result = JalvirixKnx.CreateSignalViewerLineNoPrefix(_knxObjects[id], rowIndex, value, out string message);
            if (message != "")
            {
                MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (result == "")
            {
                return "";
            }
            return "1KX:" + result;
        }

        /// <summary>
        /// Builds a value request: "1KX:", then the object number and the sending address as
        /// 4-digit uppercase hex, then "?". The object number is the position in
        /// `_enabledKnxObjects` plus one, while the address is read from `_knxObjects` at index
        /// objConfigID. Example: enabled position 2 with address 2563 gives "1KX:00030A03?".
        /// Returns empty text when no enabled object has that ConfigID.
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            var idx = _enabledKnxObjects.FindIndex(x => x.ConfigID == objConfigID);
            if (idx == -1)
                return "";

            string newCfgID = (idx + 1).ToString("X");
            newCfgID = newCfgID.PadLeft(4, '0');
            string GADDress = _knxObjects[objConfigID].SendingGA.Address.ToString("X");
            GADDress = GADDress.PadLeft(4, '0');
            return "1KX:" + newCfgID + GADDress + "?";
        }

        /// <summary>
        /// Forwards the project parser's progress to IncrementImportData with sender and arguments
        /// unchanged.
        /// </summary>
        void UpdateReceptionProgressBar(object s, EventArgs e)
        {
            IncrementImportData?.Invoke(s, e);
        }
    }
}
