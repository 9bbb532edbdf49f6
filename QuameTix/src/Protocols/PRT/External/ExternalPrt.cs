/*
 * Keeps one protocol's list of signal objects and converts it between three forms: project XML
 * (ParseProtocolXML and GetXMLProtocol), grid rows (PopulateRow, SaveThisRow and
 * ExtractObjectInfoFromRow) and a binary XBL tree (CreateExternalXBLNode and its helpers).
 * Imported spreadsheet rows are checked column by column through CheckAllowedValue. Editing works
 * on _prtObjects. XBL generation, SortPRTArray and the signal-viewer line methods read
 * _enabledPRTObjects instead, which this class never creates, so it must be assigned before any of
 * them runs. The column constants tie cell positions together across column setup, row filling,
 * validation and saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameTix.JalvirixUtils;
using Resources = QuameTix.Properties.Resources;
using FileUtils = QuameTix.JalvirixUtils.FileUtils;

namespace QuameTix.Protocols.PRT.External
{
    /// <summary>
    /// ExternalProtocol_PRT implementation.
    /// </summary>
    internal class ExternalPrt : ExternalProtocol
    {
        #region Variables

        //Columns indexes
        const int _COL_INDEX = 0;
        /// <summary>
        /// Cell positions within a row. They must match the order of GetExternalCols and the order
        /// in which PopulateRow adds cells, because validation, saving and extraction index cells
        /// directly by these values.
        /// </summary>
        const int _COL_TYPE = 1;
        const int _COL_DIRECTION = 2;
        const int _COL_MIN = 3;
        const int _COL_MAX = 4;
        const int _COL_DEFAULT = 5;
        const int _COL_CYCLIC = 6;
        const int _COL_I_BYTEOFSSET = 7;
        const int _COL_I_BITOFSSET = 8;
        const int _COL_O_BYTEOFSSET = 9;
        const int _COL_O_BITOFSSET = 10;

        //Value limits
        public const int MAX_STRING_LENGTH = 128;

        /// <summary>
        /// Null when the constructor is called with false. GetMyForm replaces it on every call.
        /// </summary>
        private frmExternalPrt _myForm;
        /// <summary>
        /// The edited list. PopulateRow, SaveThisRow and GetWriteEnabled take a list position, and
        /// MoveRowByOne and IncrementIdxConfig keep configID in step with those positions.
        /// </summary>
        public List<PrtObject> _prtObjects;
        /// <summary>
        /// Not created here. CreateSignalsXBLNode, SortPRTArray and the signal-viewer methods use
        /// it without a null check. Positions in it are the addresses exchanged in signal-viewer
        /// lines.
        /// </summary>
        public List<PrtObject> _enabledPRTObjects;
        public List<PrtObject> _prtObjectsForRestore;
        /// <summary>
        /// Incremented once for each object read from XML. CreatePRTObject does not change it.
        /// </summary>
        public int objectsCount;

        //DGV columns
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_dataType;
        private DataGridViewColumn ch_direction;
        private DataGridViewColumn ch_min;
        private DataGridViewColumn ch_max;
        private DataGridViewColumn ch_default;
        private DataGridViewColumn ch_cyclic;
        private DataGridViewColumn ch_i_byteoffset;
        private DataGridViewColumn ch_i_bitoffset;
        private DataGridViewColumn ch_o_byteoffset;
        private DataGridViewColumn ch_o_bitoffset;

        //Class variables
        public string prtIPAddress;
        public string prtNetmask;
        public string prtGateway;
        public string prtPwd;
        public bool webServerEnabled;
        public bool hicpEnabled;
        public bool ftpEnabled;
        /// <summary>
        /// Stored as an integer in the ByteAlignment element and used directly as the combo box
        /// SelectedIndex in LoadFormOptions.
        /// </summary>
        public PrtOffsetMode alignmentMode;
        private int _inputBlobSize;
        private int _outputBlobSize;

        /// <summary>
        /// Stores any value. Nothing in this class checks it against MAX_INPUT_BLOB_VALUE or reads
        /// it when the blob nodes are built.
        /// </summary>
        public int InputBlobSize
        {
            get
            {
                return _inputBlobSize;
            }

            set
            {
                _inputBlobSize = value;
            }
        }

        public int OutputBlobSize
        {
            get
            {
                return _outputBlobSize;
            }

            set
            {
                _outputBlobSize = value;
            }
        }

        /// <summary>
        /// These properties expose the same constants as instance members. ExtractObjectInfoFromRow
        /// and GetVisibleColumns add a column offset to them when the protocol's cells sit after
        /// other cells in a wider row.
        /// </summary>
        public int COL_INDEX
        {
            get
            {
                return _COL_INDEX;
            }
        }

        public int COL_TYPE
        {
            get
            {
                return _COL_TYPE;
            }
        }

        public int COL_DIRECTION
        {
            get
            {
                return _COL_DIRECTION;
            }
        }

        public int COL_MIN
        {
            get
            {
                return _COL_MIN;
            }
        }

        public int COL_MAX
        {
            get
            {
                return _COL_MAX;
            }
        }

        public int COL_DEFAULT
        {
            get
            {
                return _COL_DEFAULT;
            }
        }

        public int COL_CYCLIC
        {
            get
            {
                return _COL_CYCLIC;
            }
        }

        public int COL_I_BYTEOFSSET
        {
            get
            {
                return _COL_I_BYTEOFSSET;
            }
        }

        public int COL_I_BITOFSSET
        {
            get
            {
                return _COL_I_BITOFSSET;
            }
        }

        public int COL_O_BYTEOFSSET
        {
            get
            {
                return _COL_O_BYTEOFSSET;
            }
        }

        public int COL_O_BITOFSSET
        {
            get
            {
                return _COL_O_BITOFSSET;
            }
        }

        /// <summary>
        /// Must equal the number of column constants and of columns returned by GetExternalCols.
        /// CheckThisExcelRow rejects any row whose cell count differs.
        /// </summary>
        public int columnsCount = 11;
        private string _myTabName = "PROFINET";
        private string _myPrefix = "PN";
        public int maxObjects = -1;
        public int MAX_INPUT_BLOB_VALUE = 249;
        public int MAX_OUTPUT_BLOB_VALUE = 249;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalPrt"/> class.
        /// </summary>
        /// <param name="initializeForm">if set to <c>true</c> [initialize form].</param>
        public ExternalPrt(bool initializeForm = true)
        {
            // Passing false skips creating the form, while the list and grid columns are still
            // built. _enabledPRTObjects is left unassigned either way.
            if (initializeForm)
            {
                _myForm = new frmExternalPrt();
            }

            _prtObjects = new List<PrtObject>();

            InitializeDataColumns();
        }

        #endregion Constructor

        /// <summary>
        /// A new form is built on every call and replaces the stored one. The previous instance is
        /// not disposed here.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalPrt();
            return _myForm;
        }

        /// <summary>
        /// Returns the column objects in column-index order. They are the same instances on every
        /// call until InitializeDataColumns runs again.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            List<DataGridViewColumn> textBoxList = new List<DataGridViewColumn>
            {
                ch_index,
                ch_dataType,
                ch_direction,
                ch_min,
                ch_max,
                ch_default,
                ch_cyclic,
                ch_i_byteoffset,
                ch_i_bitoffset,
                ch_o_byteoffset,
                ch_o_bitoffset
            };

            return textBoxList;
        }

        #region Initializers

        /// <summary>
        /// This function initializes the columns for the datagrid view that is shown in the project
        /// </summary>
        public void InitializeDataColumns()
        {
            // One text cell template is shared by all text columns. The grid clones a column's
            // template when it creates new cells, so sharing it does not link cell values.
            DataGridViewCell dataGridViewCell = new DataGridViewTextBoxCell();
            DataGridViewCell dateGridViewCellNumeric = new DataGridViewTextBoxCell();
            DataGridViewCell dataGridViewButtonCell = new DataGridViewButtonCell();
            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();

            #region Referenced Cells

            #region INDEX COLUMN

            // Assign Values
            ch_index = new DataGridViewColumn();
            // The index column stays hidden and read-only. PopulateRow fills it with the one-based
            // form of configID.
            ch_index.Name = Resources.ch_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 25;
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = dataGridViewCell;
            ch_index.ToolTipText = "COL_INDEX_TOOLTIP";

            #endregion INDEX COLUMN

            #region TYPE COLUMN

            // Assign Values
            ch_dataType = new DataGridViewTextBoxColumn();
            // Type and direction are visible, but PopulateRow marks their cells read-only, so a
            // type or direction only changes through a spreadsheet import or SaveThisRow.
            ch_dataType.Name = Resources.ch_dataType;
            ch_dataType.Width = 100;
            ch_dataType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_dataType.CellTemplate = dataGridViewCell;
            ch_dataType.ToolTipText = "COL_NAME_TOOLTIP";
            ch_dataType.Visible = true;

            #endregion TYPE COLUMN

            #region DIRECTION COLUMN

            // Assign Values
            ch_direction = new DataGridViewTextBoxColumn();
            ch_direction.Name = Resources.ch_direction;
            ch_direction.Width = 100;
            ch_direction.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_direction.CellTemplate = dataGridViewCell;
            ch_direction.ToolTipText = "COL_NAME_TOOLTIP";
            ch_direction.Visible = true;

            #endregion DIRECTION COLUMN

            #region MIN COLUMN

            // Assign Values
            ch_min = new DataGridViewTextBoxColumn();
            // Min, max and default are hidden, so their values travel with the objects but are not
            // shown or edited in the grid.
            ch_min.Name = Resources.ch_min;
            ch_min.Width = 100;
            ch_min.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_min.CellTemplate = dataGridViewCell;
            ch_min.ToolTipText = "COL_NAME_TOOLTIP";
            ch_min.Visible = false;

            #endregion MIN COLUMN

            #region MAX COLUMN

            // Assign Values
            ch_max = new DataGridViewTextBoxColumn();
            ch_max.Name = Resources.ch_max;
            ch_max.Width = 100;
            ch_max.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_max.CellTemplate = dataGridViewCell;
            ch_max.ToolTipText = "COL_NAME_TOOLTIP";
            ch_max.Visible = false;

            #endregion MAX COLUMN

            #region DEFAULT COLUMN

            // Assign Values
            ch_default = new DataGridViewTextBoxColumn();
            ch_default.Name = Resources.ch_default;
            ch_default.Width = 100;
            ch_default.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_default.CellTemplate = dataGridViewCell;
            ch_default.ToolTipText = "COL_NAME_TOOLTIP";
            ch_default.Visible = false;

            #endregion DEFAULT COLUMN

            #region CYCLIC COLUMN

            // Assign Values
            ch_cyclic = new DataGridViewColumn();
            // The cyclic column is the only one created with ReadOnly false, and PopulateRow also
            // leaves only the cyclic cell writable.
            ch_cyclic.Name = Resources.ch_cyclic;
            ch_cyclic.Width = 70;
            ch_cyclic.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_cyclic.CellTemplate = comboCell;
            ch_cyclic.ReadOnly = false;
            ch_cyclic.ToolTipText = "COL_CYCLIC_TOOLTIP";
            ch_cyclic.Visible = true;

            #endregion CYCLIC COLUMN

            #region I_BYTEOFSSET COLUMN

            // Assign Values
            ch_i_byteoffset = new DataGridViewTextBoxColumn();
            // The four offset columns are visible but filled from offsets that loading and
            // creation set to -1. They show assigned values only after some other code fills those
            // fields.
            ch_i_byteoffset.Name = Resources.ch_i_byteoffset;
            ch_i_byteoffset.Width = 100;
            ch_i_byteoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_i_byteoffset.CellTemplate = dataGridViewCell;
            ch_i_byteoffset.ToolTipText = "COL_NAME_TOOLTIP";
            ch_i_byteoffset.Visible = true;

            #endregion I_BYTEOFSSET COLUMN

            #region I_BITOFSSET COLUMN

            // Assign Values
            ch_i_bitoffset = new DataGridViewTextBoxColumn();
            ch_i_bitoffset.Name = Resources.ch_i_bitoffset;
            ch_i_bitoffset.Width = 100;
            ch_i_bitoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_i_bitoffset.CellTemplate = dataGridViewCell;
            ch_i_bitoffset.ToolTipText = "COL_NAME_TOOLTIP";
            ch_i_bitoffset.Visible = true;

            #endregion I_BITOFSSET COLUMN

            #region O_BYTEOFSSET COLUMN

            // Assign Values
            ch_o_byteoffset = new DataGridViewTextBoxColumn();
            ch_o_byteoffset.Name = Resources.ch_o_byteoffset;
            ch_o_byteoffset.Width = 100;
            ch_o_byteoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_o_byteoffset.CellTemplate = dataGridViewCell;
            ch_o_byteoffset.ToolTipText = "COL_NAME_TOOLTIP";
            ch_o_byteoffset.Visible = true;

            #endregion O_BYTEOFSSET COLUMN

            #region O_BITOFSSET COLUMN

            // Assign Values
            ch_o_bitoffset = new DataGridViewTextBoxColumn();
            ch_o_bitoffset.Name = Resources.ch_o_bitoffset;
            ch_o_bitoffset.Width = 100;
            ch_o_bitoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_o_bitoffset.CellTemplate = dataGridViewCell;
            ch_o_bitoffset.ToolTipText = "COL_NAME_TOOLTIP";
            ch_o_bitoffset.Visible = true;

            #endregion O_BITOFSSET COLUMN

            #endregion Referenced Cells
        }

        internal void LoadFormOptions(frmExternalPrt externalForm)
        {
            // SelectedIndex relies on the enum's integer values matching the order of items in the
            // alignment combo box.
            externalForm.cb_alignment.SelectedIndex = (int)alignmentMode;
            externalForm.cb_wsEnabled.Checked = webServerEnabled;
            externalForm.cb_hicpEnabled.Checked = hicpEnabled;
            externalForm.cb_ftpEnabled.Checked = ftpEnabled;
        }

        #endregion Initializers

        #region Common

        /// <summary>
        /// This function checks that a Input/Output protocols values (from Excel) are correct and that they are possible with the
        /// current BOX software features. If not returns an error line. This verification it is not done entirely, instead only
        /// basic operations are used. In order to verify that the protocol that is uploading to the box will work, make sure to
        /// "Check Project". This function is presented to making before the entire project has beend added, if not the program
        /// will shows errors instead of block availability.
        /// </summary>
        /// <param name="tempRow"></param>
        /// <param name="errorMessage"></param>
        /// <param name="errorColumn"></param>
        /// <returns></returns>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            // On a cell-count mismatch the error message stays empty and the index column is
            // reported, so callers cannot tell which cell caused the problem.
            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = _COL_INDEX;
                return RowValidation.ERROR;
            }

            // Columns are checked in index order, and the first failing column ends the loop with
            // that rule's result and its column number. errorColumn is -1 only when all columns
            // pass.
            for (int i = 0; i < columnsCount; i++)
            {
                errorColumn = i;
                // A null cell value is read as an empty string and validated like any other value.
                string value = Convert.ToString(tempRow.Cells[i].Value);
                
                RowValidation ruleCheck;
                if(!CheckAllowedValue(i, value, out errorMessage, out ruleCheck))
                {
                    return ruleCheck;
                }
            }

            errorColumn = -1;
            return RowValidation.OK;
        }

        internal void ParseProtocolXML(XmlNode node)
        {
            // Missing attributes fall back to WebServer False, HICP True and FTP True, and a
            // missing ByteAlignment falls back to 0. A missing ServerBits element is passed to the
            // helper as null.
            XmlNode auxNode = node.SelectSingleNode("ServerBits");
            webServerEnabled = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(auxNode, "WebServer", "False"));
            hicpEnabled = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(auxNode, "HICP", "True"));
            ftpEnabled = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(auxNode, "FTP", "True"));
            alignmentMode = (PrtOffsetMode)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "ByteAlignment", "0"));
            auxNode = node.SelectSingleNode("PRTObjectsList");
            // Objects are appended to the current list without clearing it, so parsing twice on
            // the same instance keeps the earlier objects.
            ParsePRTObjects(auxNode);
        }

        private void ParsePRTObjects(XmlNode auxNode)
        {
            // A missing list element leaves _prtObjects and objectsCount unchanged.
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode prtNode in auxNode.SelectNodes("PRTObject"))
            {
                PrtObject tempObject = new PrtObject();

                // Each of these child elements is required. SelectSingleNode returns null for a
                // missing one, so reading InnerText throws, and text that does not parse raises a
                // FormatException from Convert.
                tempObject.configID = Convert.ToInt16(prtNode.SelectSingleNode("IdxConfig").InnerText);
                tempObject.externalID = Convert.ToInt16(prtNode.SelectSingleNode("IdxExternal").InnerText);
                tempObject.useLinkTables = false; // It is not used in PRT component

                tempObject.filterIDs = JalvirixConversion.ParseConversionIDs(prtNode.SelectSingleNode("IdxFilters").InnerText);
                tempObject.operationIDs = JalvirixConversion.ParseConversionIDs(prtNode.SelectSingleNode("IdxOperations").InnerText);

                // Offsets and conversionID are not stored in the XML, so every load resets them to
                // -1 and offsets must be assigned again before they are meaningful.
                tempObject.conversionID = -1;
                tempObject.dataType = (AbDataType)Convert.ToInt32(prtNode.SelectSingleNode("DataType").InnerText);
                tempObject.direction = (PrtDirection)Convert.ToInt16(prtNode.SelectSingleNode("Direction").InnerText);
                tempObject.isCyclic = Convert.ToBoolean(prtNode.SelectSingleNode("Cyclic").InnerText);
                // Convert.ToSingle parses with the current culture, just as CreateObjectNode
                // writes with float.ToString, so the two must run under matching culture settings
                // to round-trip.
                tempObject.minValue = Convert.ToSingle(prtNode.SelectSingleNode("MinValue").InnerText);
                tempObject.maxValue = Convert.ToSingle(prtNode.SelectSingleNode("MaxValue").InnerText);
                tempObject.defValue = Convert.ToSingle(prtNode.SelectSingleNode("Default").InnerText);
                tempObject.outputByteOffset = -1;
                tempObject.outputBitOffset = -1;
                tempObject.inputByteOffset = -1;
                tempObject.inputBitOffset = -1;

                // The Virtual element is optional. When it is present, Status and Fixed are
                // required and General is optional. When General is absent, isGeneral keeps
                // whatever the PrtObject constructor gave it.
                XmlNode auxNode2 = prtNode.SelectSingleNode("Virtual");
                if (auxNode2 != null)
                {
                    tempObject.isVirtual = Convert.ToBoolean(auxNode2.Attributes["Status"].Value);
                    tempObject.isFixed = Convert.ToBoolean(auxNode2.Attributes["Fixed"].Value);

                    if (auxNode2.Attributes["General"] != null)
                    {
                        tempObject.isGeneral = Convert.ToBoolean(auxNode2.Attributes["General"].Value);
                    }
                }
                else
                {
                    tempObject.isVirtual = false;
                    tempObject.isFixed = false;
                }

                _prtObjects.Add(tempObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Writes the same elements that ParseProtocolXML reads and appends them to the given node,
        /// which is also returned. bool.ToString yields True or False, which Convert.ToBoolean
        /// reads back.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            //Web Server, HICP and FTP bits
            XmlElement auxElement = xDoc.CreateElement("ServerBits");
            auxElement.SetAttribute("WebServer", webServerEnabled.ToString());
            auxElement.SetAttribute("HICP", hicpEnabled.ToString());
            auxElement.SetAttribute("FTP", ftpEnabled.ToString());
            node.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("ByteAlignment");
            auxElement.InnerText = ((int)alignmentMode).ToString();
            node.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("PRTObjectsList");
            for (int i = 0; i < _prtObjects.Count; i++)
            {
                // i is the list position. CreateObjectNode reads the object at that position.
                XmlElement objectNode = CreateObjectNode(i, xDoc);
                auxElement.AppendChild(objectNode);
            }
            node.AppendChild(auxElement);

            return node;
        }

        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement objectNode = xDoc.CreateElement("PRTObject");
            // The ID attribute repeats configID. ParsePRTObjects reads IdxConfig instead and
            // ignores this attribute.
            objectNode.SetAttribute("ID", _prtObjects[i].configID.ToString());

            XmlElement auxElement = xDoc.CreateElement("IdxConfig");
            auxElement.InnerText = _prtObjects[i].configID.ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("IdxExternal");
            auxElement.InnerText = _prtObjects[i].externalID.ToString();
            objectNode.AppendChild(auxElement);

            //Operations
            auxElement = xDoc.CreateElement("IdxOperations");
            // Operations are written as index,flag pairs joined by semicolons, with 1 for
            // inverted. For example, entries (3, inverted) and (7, not inverted) give 3,1;7,0, and
            // an empty list gives empty text. ParseConversionIDs reads this format back.
            string conversionsText = "";
            for (int j = 0; j < _prtObjects[i].operationIDs.Count; j++)
            {
                conversionsText += _prtObjects[i].operationIDs[j].ConversionIndex.ToString();
                conversionsText += _prtObjects[i].operationIDs[j].IsInverted ? ",1" : ",0";

                if (j != _prtObjects[i].operationIDs.Count - 1)
                {
                    conversionsText += ";";
                }
            }
            auxElement.InnerText = conversionsText;
            objectNode.AppendChild(auxElement);

            //Filters
            auxElement = xDoc.CreateElement("IdxFilters");
            // Filters use the same pair format as operations.
            conversionsText = "";
            for (int j = 0; j < _prtObjects[i].filterIDs.Count; j++)
            {
                conversionsText += _prtObjects[i].filterIDs[j].ConversionIndex.ToString();
                conversionsText += _prtObjects[i].filterIDs[j].IsInverted ? ",1" : ",0";

                if (j != _prtObjects[i].filterIDs.Count - 1)
                {
                    conversionsText += ";";
                }
            }
            auxElement.InnerText = conversionsText;
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("DataType");
            auxElement.InnerText = ((int)_prtObjects[i].dataType).ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("Direction");
            auxElement.InnerText = ((int)_prtObjects[i].direction).ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("MinValue");
            auxElement.InnerText = _prtObjects[i].minValue.ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("MaxValue");
            auxElement.InnerText = _prtObjects[i].maxValue.ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("Default");
            auxElement.InnerText = _prtObjects[i].defValue.ToString();
            objectNode.AppendChild(auxElement);

            auxElement = xDoc.CreateElement("Cyclic");
            auxElement.InnerText = _prtObjects[i].isCyclic.ToString();
            objectNode.AppendChild(auxElement);

            // General is always written, even though the parser treats it as optional.
            auxElement = xDoc.CreateElement("Virtual");
            auxElement.SetAttribute("Status", _prtObjects[i].isVirtual.ToString());
            auxElement.SetAttribute("Fixed", _prtObjects[i].isFixed.ToString());
            auxElement.SetAttribute("General", _prtObjects[i].isGeneral.ToString());
            objectNode.AppendChild(auxElement);

            return objectNode;
        }

        /// <summary>
        /// The int IDs are narrowed to short. All use flags start false, so GetPropsXBLNode returns
        /// null for a new object until a flag is set. Offsets and conversionID get the same -1
        /// markers as parsed objects.
        /// </summary>
        public void CreatePRTObject(int idxConfig, int idxExternal, AbDataType dataType, PrtDirection direction, float minValue, float maxValue, float defValue, bool isCyclic, bool isVirtual, bool isFixed, bool isGeneral)
        {
            PrtObject tempObject = new PrtObject();

            tempObject.configID = (short)idxConfig;
            tempObject.externalID = (short)idxExternal;
            tempObject.dataType = dataType;
            tempObject.direction = direction;
            tempObject.isCyclic = isCyclic;
            tempObject.isFixed = isFixed;
            tempObject.isVirtual = isVirtual;
            tempObject.isGeneral = isGeneral;
            tempObject.minValue = minValue;
            tempObject.maxValue = maxValue;
            tempObject.defValue = defValue;
            tempObject.useMinValue = false;
            tempObject.useMaxValue = false;
            tempObject.useDefValue = false;
            tempObject.outputByteOffset = -1;
            tempObject.outputBitOffset = -1;
            tempObject.inputByteOffset = -1;
            tempObject.inputBitOffset = -1;
            tempObject.operationIDs = new List<ConversionId>();
            tempObject.filterIDs = new List<ConversionId>();
            tempObject.conversionID = -1;

            // Only the list grows here. objectsCount is not updated.
            _prtObjects.Add(tempObject);
        }

        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell textCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell comboCell;

            // The header shows the zero-based configID, while the index cell shows the one-based
            // value. For configID 4 the header reads 4 and the cell reads 5, and SaveThisRow
            // subtracts 1 to recover 4.
            row.HeaderCell.Value = _prtObjects[i].configID.ToString();

            //Index
            textCell.Value = (_prtObjects[i].configID + 1).ToString();
            textCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Cells are appended, so the row must start empty for each cell to land at its column
            // constant.
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            //Data type
            comboCell = new DataGridViewComboBoxCell();
            comboCell.DropDownWidth = 250;
            // The helper fills the combo's item list. The value set below must be one of those
            // item strings to display correctly.
            comboCell = JalvirixPrt.AddPRTTypesToCombo(comboCell);
            comboCell.FlatStyle = FlatStyle.Flat;
            comboCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            comboCell.Value = JalvirixAb.ConvertDataTypeToString(_prtObjects[i].dataType);
            row.Cells.Add(comboCell);
            comboCell.ReadOnly = true;

            //Direction
            comboCell = new DataGridViewComboBoxCell();
            comboCell.DropDownWidth = 100;
            comboCell = JalvirixPrt.AddPRTDirectionToCombo(comboCell);
            comboCell.FlatStyle = FlatStyle.Flat;
            comboCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            comboCell.Value = JalvirixPrt.ConvertDirectionToString(_prtObjects[i].direction);
            row.Cells.Add(comboCell);
            comboCell.ReadOnly = true;

            //Min
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = _prtObjects[i].minValue.ToString();
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            //Max
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = _prtObjects[i].maxValue.ToString();
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            //Default
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = _prtObjects[i].defValue.ToString();
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            //Cyclic
            textCell = new DataGridViewCheckBoxCell();
            textCell.Value = _prtObjects[i].isCyclic;
            textCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(textCell);
            textCell.ReadOnly = false;

            //Offsets
            textCell = new DataGridViewTextBoxCell();
            // Each offset is turned into display text by GetStringFromValue, including the -1
            // markers.
            textCell.Value = JalvirixPrt.GetStringFromValue(_prtObjects[i].inputByteOffset);
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            textCell = new DataGridViewTextBoxCell();
            textCell.Value = JalvirixPrt.GetStringFromValue(_prtObjects[i].inputBitOffset);
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            textCell = new DataGridViewTextBoxCell();
            textCell.Value = JalvirixPrt.GetStringFromValue(_prtObjects[i].outputByteOffset);
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;

            textCell = new DataGridViewTextBoxCell();
            textCell.Value = JalvirixPrt.GetStringFromValue(_prtObjects[i].outputBitOffset);
            row.Cells.Add(textCell);
            textCell.ReadOnly = true;
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The row is returned unchanged and isCorrect keeps the value the caller passed in.
            if (indexChanged != _COL_CYCLIC && indexChanged < columnsCount && indexChanged > 0 && dataGridViewRow.Cells[indexChanged].Value != null)
            {
                string newValue = (string)dataGridViewRow.Cells[indexChanged].Value;
            }

            return dataGridViewRow;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // The object is copied through the copy constructor and the list element is replaced.
            // Code holding the old object keeps the old values, and min, max, default and offsets
            // carry over from the copy.
            PrtObject tempObject = new PrtObject(_prtObjects[rowIndex]);

            // The one-based index cell becomes the zero-based configID, so 5 gives 4, and
            // externalID is forced to the same value. A null cell in any column read here throws
            // on ToString.
            tempObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[_COL_INDEX].Value.ToString()) - 1);
            tempObject.externalID = tempObject.configID;
            // Type and direction are stored as the index GetIndexFromString finds for the cell's
            // display text.
            tempObject.dataType = (AbDataType)JalvirixPrt.GetIndexFromString(tempDataRow.Cells[_COL_TYPE].Value.ToString());
            tempObject.direction = (PrtDirection)JalvirixPrt.GetIndexFromString(tempDataRow.Cells[_COL_DIRECTION].Value.ToString());
            tempObject.isCyclic = Convert.ToBoolean(tempDataRow.Cells[_COL_CYCLIC].Value);

            _prtObjects[rowIndex] = tempObject;
        }

        internal string CheckProjectObjects(PrtObject kNXComObject, ref int firstError)
        {
            // Always returns 0 and leaves firstError as passed in.
            return "0";
        }

        public override bool GetWriteEnabled(int index)
        {
            // Direction value 0 is read-only and every other direction is writable.
            // GetOffsetsXBLNode and GetFlagsXBLNode treat the same value 0 as the input side.
            if (_prtObjects[index].direction == 0)
            {
                return false;
            }

            return true;
        }

        internal void MoveRowByOne(int index, SignalsMove move)
        {
            // Each object's IDs are swapped with its neighbour's before the objects themselves
            // trade places, so IDs keep following list positions. Moving index 2 down gives that
            // object ID 3 and the former index 3 object ID 2. Any move value other than MOVE_DOWN
            // is handled as a move up.
            if (move == SignalsMove.MOVE_DOWN)
            {
                // There is no bounds check here. Moving the first row up or the last row down
                // indexes outside the list and throws.
                _prtObjects[index].configID++;
                _prtObjects[index].externalID++;

                _prtObjects[index + 1].configID--;
                _prtObjects[index + 1].externalID--;

                TypeUtils.SwapListItems(_prtObjects, index, index + 1);
            }
            else
            {
                _prtObjects[index].configID--;
                _prtObjects[index].externalID--;

                _prtObjects[index - 1].configID++;
                _prtObjects[index - 1].externalID++;

                TypeUtils.SwapListItems(_prtObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Only objects after offset are shifted, and the object at offset keeps its ID. With IDs 0
        /// to 4, offset 2 and increment 1, the IDs become 0,1,2,4,5, leaving 3 unused. A negative
        /// increment shifts them down. Objects are replaced with shifted copies.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _prtObjects.Count; i++)
            {
                int newIdxConfig = _prtObjects[i].configID;
                newIdxConfig += increment;

                PrtObject tempObject = new PrtObject(_prtObjects[i]);

                tempObject.configID = (short)newIdxConfig;
                tempObject.externalID = (short)newIdxConfig;

                _prtObjects[i] = tempObject;
            }
        }

        /// <summary>
        /// offsetColumn moves every column lookup right when the protocol's cells follow other
        /// cells in the row, and offsetCfgId becomes both IDs. Min, max, default and offsets keep
        /// the values the PrtObject constructor gives them.
        /// </summary>
        internal PrtObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0)
        {
            PrtObject tempObject = new PrtObject();

            tempObject.configID = (short)offsetCfgId;
            tempObject.externalID = tempObject.configID;
            tempObject.dataType = (AbDataType)JalvirixPrt.GetIndexFromString(row.Cells[COL_TYPE + offsetColumn].Value.ToString());
            tempObject.direction = (PrtDirection)JalvirixPrt.GetIndexFromString(row.Cells[COL_DIRECTION + offsetColumn].Value.ToString());
            tempObject.isCyclic = Convert.ToBoolean(row.Cells[COL_CYCLIC + offsetColumn].Value);
            tempObject.isFixed = false;
            tempObject.isVirtual = false;
            // Both lists are parsed from the same cell, the second-to-last in the row, and the
            // middle boolean argument selects which kind the helper extracts.
            tempObject.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            tempObject.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            return tempObject;
        }


        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            // Appends indices without clearing the list. With offset 3 it adds 4, 9, 10, 11, 12
            // and 13.
            visibleCols.Add(COL_TYPE + offset);
            visibleCols.Add(COL_CYCLIC + offset);
            visibleCols.Add(COL_I_BYTEOFSSET + offset);
            visibleCols.Add(COL_I_BITOFSSET + offset);
            visibleCols.Add(COL_O_BYTEOFSSET + offset);
            visibleCols.Add(COL_O_BITOFSSET + offset);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                // Every node that receives children is built with length 0, a null buffer and
                // true. Leaf nodes carry a buffer, its length and false.
                externalNode = new XblNode(15, 0, null, true);

                //Web Server, HICP and FTP bits
                byte[] valueBuffer = new byte[1] { Convert.ToByte(webServerEnabled) };
                XblNode node1 = new XblNode(1, 1, valueBuffer, false);
                externalNode.Items.Add(node1);

                valueBuffer = new byte[1] { Convert.ToByte(hicpEnabled) };
                XblNode node2 = new XblNode(2, 1, valueBuffer, false);
                externalNode.Items.Add(node2);

                valueBuffer = new byte[1] { Convert.ToByte(ftpEnabled) };
                XblNode node3 = new XblNode(3, 1, valueBuffer, false);
                externalNode.Items.Add(node3);

                //Blobs
                XblNode outputBlobNode = CreateOutputBlobXBLNode();
                if (outputBlobNode != null)
                {
                    externalNode.Items.Add(outputBlobNode);
                }

                XblNode inputBlobNode = CreateInputBlobXBLNode();
                if (inputBlobNode != null)
                {
                    externalNode.Items.Add(inputBlobNode);
                }

                XblNode signalsNode = CreateSignalsXBLNode();
                if (signalsNode != null)
                {
                    externalNode.Items.Add(signalsNode);
                }

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        private XblNode CreateSignalsXBLNode()
        {
            // Builds one array element per enabled object, in the list's current order, so
            // SortPRTArray must already have run if sorted order is wanted. Nodes 4, 5 and 8 are
            // optional for each object.
            XblNode signalsNode = new XblNode(6, 0, null, true);
            XblArray variables = new XblArray(1, 0, null, true, _enabledPRTObjects.Count);

            for (int i = 0; i < _enabledPRTObjects.Count; i++)
            {
                // The array starts with one empty slot per object, and each slot is filled here
                // with the object's list of leaf nodes.
                variables.items[i] = new List<XblElement>();

                //Name

                byte[] nameBuffer = XBLParser.ConvertStringToByteArrayNull(_enabledPRTObjects[i].name, 32, 33);

                XblNode node1 = new XblNode(1, (uint)nameBuffer.Length, nameBuffer, false);
                variables.items[i].Add(node1);

                //Flags
                XblNode node2 = GetFlagsXBLNode(_enabledPRTObjects[i]);
                variables.items[i].Add(node2);

                //Data Type
                byte[] valueBuffer = new byte[1] { BitConverter.GetBytes((int)_enabledPRTObjects[i].dataType)[0] };
                XblNode node3 = new XblNode(3, 1, valueBuffer, false);
                variables.items[i].Add(node3);

                //Conversion Properties

                XblNode node4 = GetPropsXBLNode(_enabledPRTObjects[i]);
                if (node4 != null)
                {
                    variables.items[i].Add(node4);
                }

                //Offsets
                XblNode node5 = GetOffsetsXBLNode(_enabledPRTObjects[i]);
                if (node5 != null)
                {
                    variables.items[i].Add(node5);
                }

                //External ID
                valueBuffer = JalvirixBinaryOps.GetExternalIdBytes(_enabledPRTObjects[i].externalID, _enabledPRTObjects[i].useLinkTables);
                XblNode node6 = new XblNode(6, (uint)valueBuffer.Length, valueBuffer, false);
                variables.items[i].Add(node6);


                //Config ID
                valueBuffer = new byte[2];
                // The two config ID bytes are copied after the byte reversal. When the first byte
                // is zero, only the second is kept. A buffer of [0x00, 0x05] therefore becomes the
                // single byte [0x05], while [0x01, 0x2C] keeps both bytes.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledPRTObjects[i].configID)), 0, valueBuffer, 0, 2);
                if (valueBuffer[0] == 0)
                {
                    valueBuffer[0] = valueBuffer[1];
                    Array.Resize(ref valueBuffer, 1);
                }
                XblNode node7 = new XblNode(7, (uint)valueBuffer.Length, valueBuffer, false);
                variables.items[i].Add(node7);


                //Conversion ID
                if (_enabledPRTObjects[i].conversionID != 255)
                {
                    valueBuffer = new byte[1] { BitConverter.GetBytes(_enabledPRTObjects[i].conversionID)[0] };
                    XblNode node8 = new XblNode(8, 1, valueBuffer, false);
                    variables.items[i].Add(node8);
                }

                //Update array element length and data
                XBLParser.UpdateArrayLenghtAndData(ref variables, i);
            }

            // With no enabled objects, the array is built but not attached, and null makes
            // CreateExternalXBLNode leave the signals node out.
            if (_enabledPRTObjects.Count > 0)
            {
                signalsNode.Items.Add(variables);
                return signalsNode;
            }
            else
            {
                return null; //Removes node if empty
            }
        }

        private XblNode GetPropsXBLNode(PrtObject prtObject)
        {
            byte[] valueBuffer = new byte[0];

            // This null test uses the same three flags as the props bit in GetFlagsXBLNode.
            if (prtObject.useMinValue == false && prtObject.useMaxValue == false && prtObject.useDefValue == false)
            {
                return null;
            }

            //Min - Max - Default
            switch (prtObject.dataType)
            {
                // Twelve bytes hold min, max and default as four-byte floats in that order, in
                // BitConverter's machine byte order. Unused bounds widen to the full float range,
                // and an unused default becomes 0.
                case AbDataType.ABP_FLOAT:
                    valueBuffer = new byte[12];
                    float maxF = prtObject.maxValue;
                    float minF = prtObject.minValue;
                    float defaultF = prtObject.defValue;
                    if (!prtObject.useMinValue) minF = float.MinValue;
                    if (!prtObject.useMaxValue) maxF = float.MaxValue;
                    if (!prtObject.useDefValue) defaultF = 0;
                    Buffer.BlockCopy(BitConverter.GetBytes(minF), 0, valueBuffer, 0, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes(maxF), 0, valueBuffer, 4, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes(defaultF), 0, valueBuffer, 8, 4);
                    break;

                // Six bytes hold min, max and default as two-byte values. The float-to-ushort cast
                // drops any fraction, so 12.7 becomes 12. An unused max becomes 65535.
                case AbDataType.ABP_UINT16:
                    valueBuffer = new byte[6];
                    ushort maxU = (ushort)prtObject.maxValue;
                    ushort minU = (ushort)prtObject.minValue;
                    ushort defaultU = (ushort)prtObject.defValue;
                    if (!prtObject.useMinValue) minU = 0;
                    if (!prtObject.useMaxValue) maxU = ushort.MaxValue;
                    if (!prtObject.useDefValue) defaultU = 0;
                    Buffer.BlockCopy(BitConverter.GetBytes(minU), 0, valueBuffer, 0, 2);
                    Buffer.BlockCopy(BitConverter.GetBytes(maxU), 0, valueBuffer, 2, 2);
                    Buffer.BlockCopy(BitConverter.GetBytes(defaultU), 0, valueBuffer, 4, 2);
                    break;

                // Three single bytes are written, each the first byte of the short's bytes, which
                // is the low byte on little-endian machines. An unused max becomes 1 and an unused
                // min and default become 0.
                case AbDataType.ABP_BIT1:
                    valueBuffer = new byte[3];
                    byte maxB = (byte)prtObject.maxValue;
                    byte minB = (byte)prtObject.minValue;
                    byte defaultB = (byte)prtObject.defValue;
                    if (!prtObject.useMinValue) minB = 0;
                    if (!prtObject.useMaxValue) maxB = 1;
                    if (!prtObject.useDefValue) defaultB = 0;
                    Buffer.BlockCopy(BitConverter.GetBytes((short)minB), 0, valueBuffer, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes((short)maxB), 0, valueBuffer, 1, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes((short)defaultB), 0, valueBuffer, 2, 1);
                    break;

                // Types other than these three get no property node, even when use flags are set.
                default:
                    return null;
            }

            return new XblNode(4, (uint)valueBuffer.Length, valueBuffer, false);
        }
        private XblNode GetOffsetsXBLNode(PrtObject prtObject)
        {
            // Non-cyclic objects get no offsets node.
            if (prtObject.isCyclic == false)
            {
                return null;
            }

            // The buffer holds a two-byte byte offset followed by a one-byte bit offset. Any
            // offset still at -1 is skipped and stays zero, so an unassigned offset encodes as 0.
            // For example, byte offset 10 and bit offset 3 give [0x0A, 0x00, 0x03] on
            // little-endian machines.
            byte[] valueBuffer = new byte[3];

            // Direction 0 takes the input offsets and every other direction takes the output
            // offsets.
            if (prtObject.direction == 0)
            {
                if (prtObject.inputByteOffset != -1)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes((ushort)prtObject.inputByteOffset), 0, valueBuffer, 0, 2);
                }

                if (prtObject.inputBitOffset != -1)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes((short)(byte)prtObject.inputBitOffset), 0, valueBuffer, 2, 1);
                }
            }
            else
            {
                if (prtObject.outputByteOffset != -1)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes((ushort)prtObject.outputByteOffset), 0, valueBuffer, 0, 2);
                }

                if (prtObject.outputBitOffset != -1)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes((short)(byte)prtObject.outputBitOffset), 0, valueBuffer, 2, 1);
                }
            }

            return new XblNode(5, (uint)valueBuffer.Length, valueBuffer, false);
        }
        private XblNode GetFlagsXBLNode(PrtObject prtObject)
        {
            // The flag byte adds 1 for cyclic, 2 when any use flag is set and 4 for direction 0. A
            // cyclic direction-0 object with a min value gives 7, and a non-cyclic object with
            // another direction and no props gives 0.
            bool propsNode = prtObject.useMinValue || prtObject.useMaxValue || prtObject.useDefValue;
            byte value = 0;

            if (prtObject.isCyclic)
            {
                value += 1;
            }

            if (propsNode)
            {
                value += 2;
            }

            if (prtObject.direction == 0)
            {
                value += 4;
            }

            return new XblNode(2, 1, new byte[1] { value }, false);
        }

        private XblNode CreateInputBlobXBLNode()
        {
            // The name, two-byte value and one-byte value here are fixed constants, so the node is
            // the same regardless of InputBlobSize or the MAX blob values.
            XblNode inputBlobNode = new XblNode(5, 0, null, true);

            byte[] valueBuffer = XBLParser.ConvertStringToByteArrayNull("INPUT_NAME", 32, 33);
            XblNode node1 = new XblNode(1, (uint)valueBuffer.Length, valueBuffer, false);
            inputBlobNode.Items.Add(node1);

            valueBuffer = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)0x5003));
            XblNode node2 = new XblNode(2, 2, valueBuffer, false);
            inputBlobNode.Items.Add(node2);

            valueBuffer = new byte[1] { BitConverter.GetBytes(250)[0] };
            XblNode node3 = new XblNode(3, 1, valueBuffer, false);
            inputBlobNode.Items.Add(node3);

            return inputBlobNode;
        }

        private XblNode CreateOutputBlobXBLNode()
        {
            // Built the same way as the input blob, with its own constants. CreateExternalXBLNode
            // adds it before the input blob.
            XblNode outputBlobNode = new XblNode(4, 0, null, true);

            byte[] valueBuffer = XBLParser.ConvertStringToByteArrayNull("OUTPUT_NAME", 32, 33);
            XblNode node1 = new XblNode(1, (uint)valueBuffer.Length, valueBuffer, false);
            outputBlobNode.Items.Add(node1);

            valueBuffer = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)0x5002));
            XblNode node2 = new XblNode(2, 2, valueBuffer, false);
            outputBlobNode.Items.Add(node2);

            valueBuffer = new byte[1] { BitConverter.GetBytes(250)[0] };
            XblNode node3 = new XblNode(3, 1, valueBuffer, false);
            outputBlobNode.Items.Add(node3);

            return outputBlobNode;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Allows multi-select for every column.
            return true;
        }
        internal void SortPRTArray()
        {
            // OrderByDescending is a stable sort, so the second sort makes direction the main key
            // and keeps cyclic-first order within each direction. The list reference is replaced,
            // and positions in the new list become the addresses used by the signal-viewer lines.
            _enabledPRTObjects = _enabledPRTObjects.OrderByDescending(x => x.isCyclic).ToList();
            _enabledPRTObjects = _enabledPRTObjects.OrderByDescending(x => x.direction).ToList();
        }


        #endregion Common

        #region Reports

        internal bool GenerateProfinetConfigReport(List<string> objectNames)
        {
            string fileName = null;

            try
            {
                // A cancelled or empty dialog result means no report is written and the method
                // still returns true.
                string saveProject = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.Excel), "Save file");
                if (!string.IsNullOrEmpty(saveProject))
                {
                    fileName = saveProject;
                }

                if (!string.IsNullOrEmpty(fileName))
                {
                    ProfinetReport report = new ProfinetReport(this, objectNames);
                    PrtReport_Error success;
                    // The error status is not inspected. True only means no exception escaped,
                    // while any exception, including one from the dialog, returns false.
                    report.GenerateReport(fileName, out success);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        internal bool GenerateProfinetTAGFile(List<string> objectNames)
        {
            string fileName = null;

            try
            {
                // Behaves like the report method: cancelling returns true, the status output is
                // not inspected and an exception returns false.
                string saveProject = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.Excel), "Save file");
                if (!String.IsNullOrEmpty(saveProject))
                {
                    fileName = saveProject;
                }

                if ( !string.IsNullOrEmpty(fileName))
                {
                    ProfinetTagGenerator tagFileGenerator = new ProfinetTagGenerator(this, objectNames);
                    PrtTagGeneratorError output;
                    tagFileGenerator.GenerateFile(fileName, out output);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        internal bool GenerateProfinetGSDFile(List<string> objectNames)
        {
            string fileName = null;

            // Check if the save dialog returns a result to continue
            fileName = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, FileUtils.EDialogFilter.XML, "Save file", true, "GSDML_V2_33_TORRELIO_JalvirixBox", new[] { "xml" });

            if (fileName != null)
            {
                try
                {
                    //Read template and create GSD xml file
                    Byte[] textEncoded = Encoding.UTF8.GetBytes(Resources.GSDML_V2_33_TORRELIO_JalvirixBox9_20180523);
                    File.WriteAllBytes(fileName, textEncoded);

                    // The confirmation box is owned by the first open form, so at least one form
                    // must be open.
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_gsdExportOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                catch (Exception EX)
                {
                    JalvirixLog.WriteError(EX);
                    return false;
                }
            }

            return false;
        }
        #endregion Reports

        #region KnxExcelData

        public override bool SortByNumber(int index)
        {
            // Only the index column is sorted numerically.
            if (index == _COL_INDEX)
                return true;
            else
                return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            // The message stays Invalid value even when the check passes, so callers should go by
            // the return value and error.
            errorMessage = "Invalid value";
            bool result;

            switch (columnIndex)
            {
                case _COL_TYPE:
                    // The (string) cast requires a string or null value. CheckThisExcelRow always
                    // passes the text form of the cell.
                    if (JalvirixAb.GetIndexFromTypeString((string)value) != null)
                        break; 

                    error = RowValidation.ERROR_FORMAT;
                    return false;

                case _COL_DIRECTION:
                    if (JalvirixPrt.GetIndexFromDirectionString((string)value) != null)
                        break; 

                    error = RowValidation.ERROR_FORMAT;
                    return false;

                case _COL_CYCLIC:

                    // The cyclic value may be a string or a bool, as long as
                    // TypeUtils.CheckBoolean accepts it as a boolean.
                    List<Type> valueTypes = new List<Type> { typeof(string), typeof(bool) };
                    if (!TypeUtils.CheckBoolean(value, out result, valueTypes))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                    break;
                case _COL_INDEX:
                case _COL_O_BYTEOFSSET:
                case _COL_O_BITOFSSET:
                case _COL_I_BYTEOFSSET:
                case _COL_I_BITOFSSET:
                case _COL_MIN:
                case _COL_MAX:
                case _COL_DEFAULT:
                // Index, offsets, min, max and default are accepted without any check.
                default:
                    break;
            }

            error = RowValidation.OK;
            return true;
        }

        #endregion KnxExcelData

        #region JalvirixManagerV3


        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            // The part before '=' is split at ':' and its second segment is read as hexadecimal,
            // giving a position in _enabledPRTObjects. For X:0A=12.5;y, the position is 10 and the
            // value is 12.5.
            string[] elements = line.Split('=');
            var address = Int32.Parse(elements[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

            // id receives the configID of the object at that position, so the list order must
            // match the order used when the addresses were produced.
            id = _enabledPRTObjects[address].configID;

            // An f or an empty value is reported as 255 instead of being parsed.
            if (elements[1] == "f" || elements[1] == "")
            {
                value = 255;
            }
            else
            {
                // Only the text before the first ';' is parsed as the value.
                string parsedValue = elements[1].Split(';')[0];
                value = TypeUtils.ParseDoubleFromValueString(parsedValue);
            }
        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            // The object and its position are found by configID. When no object matches, null and
            // -1 are passed to the helper.
            string textToSend = JalvirixPrt.CreateSignalViewerLineNoPrefix(this._enabledPRTObjects.Find(x => x.configID == objConfigID), this._enabledPRTObjects.FindIndex(x => x.configID == objConfigID), value);

            // An empty helper result is passed on as empty, with no prefix added.
            if (textToSend == "")
            {
                return "";
            }

            // The line becomes 1, the protocol prefix, a colon and then the helper's text, for
            // example 1PN: followed by that text.
            textToSend = "1" + this.GetPrefix() + ":" + textToSend;

            return textToSend;
        }

        internal string CreateExternalAskValueLine(int objConfigID)
        {
            // The position is written as uppercase hexadecimal padded to eight digits. Position 26
            // gives 1PN:0000001A?. An unknown configID gives position -1, which formats as
            // FFFFFFFF.
            string textToSend = this._enabledPRTObjects.FindIndex(x => x.configID == objConfigID).ToString("X");
            textToSend = textToSend.PadLeft(8, '0');
            textToSend = "1" + this.GetPrefix() + ":" + textToSend + "?";

            return textToSend;
        }

        #endregion JalvirixManagerV3
    }
}
