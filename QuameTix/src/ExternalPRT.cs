/*
 * Holds the PROFINET side of a configuration: network settings, module option flags and a list of
 * PRTObject signal entries. ParseProtocol fills the settings and appends objects read from XML,
 * and GetXMLProtocol and CreateObjectNode write them back. PopulateRow and SaveThisRow move an
 * object to and from an eleven-cell grid row addressed by the COL_ indexes. CreateExternalXBLNode
 * encodes the option flags, two fixed blob descriptors and one entry per object in
 * _enabledPRTObjects into a nested XBLNode tree. Nothing here fills _enabledPRTObjects, so a
 * caller must assign it before SortPRTArray or CreateExternalXBLNode runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{

    /// <summary>
    /// The override members answer the ExternalProtocol contract: tab name, prefix, columns and
    /// per-cell checks. The internal members load, save, display and encode the object list.
    /// </summary>
    class ExternalPRT : ExternalProtocol
    {
        #region "Columns definition"
        /// <summary>
        /// Cell positions within a row built by PopulateRow. They match the order of the list
        /// returned by GetExternalCols, so moving one index means changing both the cell order in
        /// PopulateRow and that list.
        /// </summary>
        public int          COL_INDEX       = 0;
        public int          COL_TYPE        = 1;
        public int          COL_DIRECTION   = 2;
        public int          COL_MIN         = 3;
        public int          COL_MAX         = 4;
        public int          COL_DEFAULT     = 5;
        public int          COL_CYCLIC      = 6;
        public int          COL_I_BYTEOFSSET = 7;
        public int          COL_I_BITOFSSET = 8;
        public int          COL_O_BYTEOFSSET = 9;
        public int          COL_O_BITOFSSET = 10;

        /// <summary>
        /// Equals the number of COL_ indexes and of columns in GetExternalCols. CheckThisRow uses
        /// it as the exclusive upper bound for a column index.
        /// </summary>
        public int          columnsCount    = 11;

        #endregion

        public const int MAX_STRING_LENGTH = 128;

        private frmExternalPRT _myForm;
        private string      _myTabName  = "PROFINET";
        private string      _myPrefix   = "PN";

        // PRT Individual Objects Configuration List - Order sequence is not important, so using generic List
        public List<PRTObject> _prtObjects;
        /// <summary>
        /// Subset of objects that CreateSignalsXBLNode and SortPRTArray work on. The constructor
        /// does not create it, so it stays null until a caller assigns it, and both methods throw
        /// NullReferenceException if they run first.
        /// </summary>
        public List<PRTObject> _enabledPRTObjects;
        public List<PRTObject> _prtObjectsForRestore;
        /// <summary>
        /// Incremented once per object read in ParsePRTObjects. CreatePRTObject adds to _prtObjects
        /// without changing this count, so the count can differ from _prtObjects.Count.
        /// </summary>
        public int objectsCount = 0;            // Indicates how many NetX objects have been declared in configuration

        public int maxObjects = -1;

        public int MAX_INPUT_BLOB_VALUE = 249;      // Max offset - Max Length = 500 - 1 - 250
        public int MAX_OUTPUT_BLOB_VALUE = 249;     // Max offset - Max Length = 500 - 250 - 1

        #region "Columns"
        /// <summary>
        /// Column objects built by InitializeDataColumns and returned, in COL_ order, by
        /// GetExternalCols.
        /// </summary>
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
        #endregion

        // PROFINET Module Parameters
        public string prtIPAddress, prtNetmask, prtGateway, prtPwd;
        /// <summary>
        /// Module options that CreateExternalXBLNode encodes as one byte each, 1 when true and 0
        /// when false. ParseProtocol and GetXMLProtocol do not read or write them.
        /// </summary>
        public bool webServerEnabled, hcipEnabled, ftpEnabled;
        /// <summary>
        /// Read from and written to the ByteAlignment element as its integer value.
        /// </summary>
        public PRTOffsetMode alignmentMode;

        //############################################################################
        // Constructor
        public ExternalPRT()
        {
            // Create the specific form for this protocol
            _myForm = new frmExternalPRT();

            // Initialize the data structures for the objects
            _prtObjects                 = new List<PRTObject>();

            // Initialize Column Templates
            InitializeDataColumns();
        }
        //############################################################################

        //############################################################################
        /// <summary>
        /// Returns the form associated with the external protocol
        /// </summary>
        /// <returns></returns>
        public override Form GetMyForm()
        {
            // Each call builds a new form and replaces _myForm, including the form the constructor
            // built, so every caller gets a fresh instance.
            _myForm = new frmExternalPRT();
            return _myForm;
        }
        //############################################################################

        //############################################################################
        /// <summary>
        /// Returns a list of columns used in the module tables
        /// </summary>
        /// <returns></returns>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            // Each call builds a new list, but it holds the same column objects until
            // InitializeDataColumns runs again. Their order defines the COL_ indexes.
            return new List<DataGridViewColumn>() { ch_index, ch_dataType, ch_direction, ch_min, ch_max, ch_default, ch_cyclic, ch_i_byteoffset, ch_i_bitoffset, ch_o_byteoffset, ch_o_bitoffset };
        }
        //############################################################################


        //############################################################################
        // Re-initializes the columns for the module grid views
        public void InitializeDataColumns()
        {
            // The index column and every text column share ch_name_cell as their template. Only
            // the Cyclic column uses the combo box template.
            DataGridViewCell ch_name_cell           = new DataGridViewTextBoxCell();
            DataGridViewCell ch_functcode_cell      = new DataGridViewTextBoxCell();
            DataGridViewCell ch_donotdelete_cell    = new DataGridViewButtonCell();
            DataGridViewCell ch_cyclic_cell         = new DataGridViewComboBoxCell();

            // The index column is hidden, read-only and typed as uint, and SortByNumber marks it
            // for numeric sorting. PopulateRow fills it with configID + 1.
            ch_index                = new DataGridViewColumn();
            ch_index.Name           = "Index";
            ch_index.ReadOnly       = true;
            ch_index.Width          = 25;
            ch_index.ValueType      = typeof(uint);
            ch_index.SortMode       = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible        = false;
            ch_index.CellTemplate   = ch_name_cell;
            ch_index.ToolTipText    = "COL_INDEX_TOOLTIP";

            ch_dataType             = new DataGridViewTextBoxColumn();
            ch_dataType.Name        = "Data Type";
            ch_dataType.Width       = 100;
            ch_dataType.SortMode    = DataGridViewColumnSortMode.Automatic;
            ch_dataType.CellTemplate= ch_name_cell;
            ch_dataType.ToolTipText = "COL_NAME_TOOLTIP";

            ch_direction            = new DataGridViewTextBoxColumn();
            ch_direction.Name       = "Direction";
            ch_direction.Width      = 100;
            ch_direction.SortMode   = DataGridViewColumnSortMode.Automatic;
            ch_direction.CellTemplate = ch_name_cell;
            ch_direction.ToolTipText = "COL_NAME_TOOLTIP";

            ch_min                  = new DataGridViewTextBoxColumn();
            ch_min.Name             = "Min.";
            ch_min.Width            = 100;
            ch_min.SortMode         = DataGridViewColumnSortMode.Automatic;
            ch_min.CellTemplate     = ch_name_cell;
            ch_min.ToolTipText      = "COL_NAME_TOOLTIP";

            ch_max                  = new DataGridViewTextBoxColumn();
            ch_max.Name             = "Max.";
            ch_max.Width            = 100;
            ch_max.SortMode         = DataGridViewColumnSortMode.Automatic;
            ch_max.CellTemplate     = ch_name_cell;
            ch_max.ToolTipText      = "COL_NAME_TOOLTIP";

            ch_default              = new DataGridViewTextBoxColumn();
            ch_default.Name         = "Default";
            ch_default.Width        = 100;
            ch_default.SortMode     = DataGridViewColumnSortMode.Automatic;
            ch_default.CellTemplate = ch_name_cell;
            ch_default.ToolTipText  = "COL_NAME_TOOLTIP";

            // Cyclic is the only column left editable here. Its template is a combo box cell,
            // while PopulateRow puts a check box cell in this position.
            ch_cyclic               = new DataGridViewColumn();
            ch_cyclic.Name          = "Cyclic";
            ch_cyclic.Width         = 70;
            ch_cyclic.SortMode      = DataGridViewColumnSortMode.Automatic;
            ch_cyclic.CellTemplate  = ch_cyclic_cell;
            ch_cyclic.ReadOnly      = false;
            ch_cyclic.ToolTipText   = "COL_CYCLIC_TOOLTIP";

            ch_i_byteoffset         = new DataGridViewTextBoxColumn();
            ch_i_byteoffset.Name    = "Inp. Byte Offset";
            ch_i_byteoffset.Width   = 100;
            ch_i_byteoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_i_byteoffset.CellTemplate = ch_name_cell;
            ch_i_byteoffset.ToolTipText = "COL_NAME_TOOLTIP";


            ch_i_bitoffset          = new DataGridViewTextBoxColumn();
            ch_i_bitoffset.Name     = "Inp. Bit Offset";
            ch_i_bitoffset.Width    = 100;
            ch_i_bitoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_i_bitoffset.CellTemplate = ch_name_cell;
            ch_i_bitoffset.ToolTipText = "COL_NAME_TOOLTIP";

            ch_o_byteoffset         = new DataGridViewTextBoxColumn();
            ch_o_byteoffset.Name    = "Outp. Byte Offset";
            ch_o_byteoffset.Width   = 100;
            ch_o_byteoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_o_byteoffset.CellTemplate = ch_name_cell;
            ch_o_byteoffset.ToolTipText = "COL_NAME_TOOLTIP";

            ch_o_bitoffset          = new DataGridViewTextBoxColumn();
            ch_o_bitoffset.Name     = "Outp. Bit Offset";
            ch_o_bitoffset.Width    = 100;
            ch_o_bitoffset.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_o_bitoffset.CellTemplate = ch_name_cell;
            ch_o_bitoffset.ToolTipText = "COL_NAME_TOOLTIP";

        }
        //############################################################################



        //############################################################################
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // Every row gets ERROR with an empty message.
            errorMessage = "";
            return RowValidation.ERROR;
        }
        //############################################################################


        //############################################################################
        /// <summary>
        /// Parses the protocol XML section and gets the fundamental protocol info (IP/Mask/GW...)
        /// </summary>
        /// <param name="node"></param>
        internal void ParseProtocol(XmlNode node)
        {
            // The third argument is the default text that GetInnerTextWithDefault can return in
            // place of the element's text.
            prtIPAddress    = JalvirixXML.GetInnerTextWithDefault(node, "IP", "192.168.100.246");
            prtNetmask      = JalvirixXML.GetInnerTextWithDefault(node, "Netmask", "255.255.255.0");
            prtGateway      = JalvirixXML.GetInnerTextWithDefault(node, "Gateway", "192.168.100.1");
            prtPwd          = JalvirixXML.GetInnerTextWithDefault(node, "Pwd", "admin");

            // The text is converted to int and cast to PRTOffsetMode. Non-numeric text makes
            // Convert.ToInt32 throw FormatException, and a number with no matching enum member is
            // kept unchanged because an enum cast does not validate.
            alignmentMode    = (PRTOffsetMode) Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "ByteAlignment", "0"));

            // When PRTObjectsList is absent, SelectSingleNode returns null and ParsePRTObjects
            // returns without adding any objects.
            XmlNode auxNode = node.SelectSingleNode("PRTObjectsList");
            ParsePRTObjects(auxNode);
        }
        //############################################################################


        //############################################################################
        // In this function we parse the configuration values of the PRT objects located in the Config.xml file
        private void ParsePRTObjects(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            // Objects are appended to _prtObjects without clearing it first, so parsing twice on
            // one instance leaves duplicates. Every child element read through
            // SelectSingleNode(...).InnerText must exist, because a missing one yields null and
            // then a NullReferenceException.
            XmlNodeList objectNodes = auxNode.SelectNodes("PRTObject");
            foreach (XmlElement objectNode in objectNodes)
            {
                // PRTObject must be a value type, since its fields are assigned right after
                // default(PRTObject). Fields not set below keep their defaults: name stays null,
                // and useMinValue, useMaxValue and useDefValue stay false.
                PRTObject subItem = default(PRTObject);

                subItem.configID        = Convert.ToInt16(objectNode.SelectSingleNode("IdxConfig").InnerText);
                subItem.externalID      = Convert.ToInt16(objectNode.SelectSingleNode("IdxExternal").InnerText);
                subItem.useLinkTables   = false;
                subItem.filterIDs       = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxFilters").InnerText);
                subItem.operationIDs    = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxOperations").InnerText);
                // conversionID is not stored in the file. -1 never equals 255, so
                // CreateSignalsXBLNode emits a struct-member node for objects loaded here.
                subItem.conversionID    = -1;

                // The stored integers are cast straight to the enums without range checks. A value
                // must match an ABDataType or PRTDirection member for the grid and the encoders to
                // treat it as one.
                subItem.dataType        = (ABDataType)Convert.ToInt32(objectNode.SelectSingleNode("DataType").InnerText);
                subItem.direction       = (PRTDirection)Convert.ToInt16(objectNode.SelectSingleNode("Direction").InnerText);
                // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString writes
                // in CreateObjectNode. Convert.ToSingle here and float.ToString there both use the
                // current culture, so a file saved under one decimal separator may not read back
                // under another.
                subItem.isCyclic        = Convert.ToBoolean(objectNode.SelectSingleNode("Cyclic").InnerText);

                subItem.minValue        = Convert.ToSingle(objectNode.SelectSingleNode("MinValue").InnerText);
                subItem.maxValue        = Convert.ToSingle(objectNode.SelectSingleNode("MaxValue").InnerText);
                subItem.defValue        = Convert.ToSingle(objectNode.SelectSingleNode("Default").InnerText);

                // Offsets are not part of the saved XML. Every loaded object starts with -1 in all
                // four, the value GetOffsetsXBLNode and PopulateRow treat as unset.
                subItem.outputByteOffset = -1;
                subItem.outputBitOffset = -1;
                subItem.inputByteOffset = -1;
                subItem.inputBitOffset  = -1;

                // Read Virtual attributes
                XmlNode attribNode  = objectNode.SelectSingleNode("Virtual");
                // Virtual is optional. When it is present, its Status and Fixed attributes are
                // required (a missing one throws NullReferenceException) and General is optional.
                // When General or the whole element is absent, isGeneral keeps its default of
                // false.
                if (attribNode != null)
                {
                    subItem.isVirtual   = Convert.ToBoolean(attribNode.Attributes["Status"].Value);
                    subItem.isFixed     = Convert.ToBoolean(attribNode.Attributes["Fixed"].Value);
                    if (attribNode.Attributes["General"] != null)
                        subItem.isGeneral = Convert.ToBoolean(attribNode.Attributes["General"].Value);
                }
                else
                {
                    subItem.isVirtual   = false;
                    subItem.isFixed     = false;
                }

                _prtObjects.Add(subItem);

                objectsCount++;
            }
        }
        //############################################################################


        //############################################################################
        /// <summary>
        /// Generates the XML code that represents all the configuration info associated to the protocol: 
        /// ip, mask, gateway, etc, and the declared objects
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            // Each setting is written with ToString, so prtIPAddress, prtNetmask, prtGateway and
            // prtPwd must be non-null before this runs, or a NullReferenceException follows.
            XmlElement auxNode = xDoc.CreateElement("IP");
            auxNode.InnerText = prtIPAddress.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Netmask");
            auxNode.InnerText = prtNetmask.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Gateway");
            auxNode.InnerText = prtGateway.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Pwd");
            auxNode.InnerText = prtPwd.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("ByteAlignment");
            // The enum is written as its integer, the form ParseProtocol reads back with
            // Convert.ToInt32.
            auxNode.InnerText = ((int)alignmentMode).ToString();
            node.AppendChild(auxNode);

            // Objects are written in list order. The list element is appended even when
            // _prtObjects is empty, which gives an empty PRTObjectsList.
            auxNode = xDoc.CreateElement("PRTObjectsList");
            for (int i = 0; i < _prtObjects.Count; i++)
            {
                XmlElement prtObject;
                prtObject = CreateObjectNode(i, xDoc);
                auxNode.AppendChild(prtObject);
            }
            node.AppendChild(auxNode);

            // Returns the node it was given, now with these children appended.
            return node;
        }
        //############################################################################

        //############################################################################
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            // The ID attribute repeats configID. ParsePRTObjects reads the IdxConfig and
            // IdxExternal children and never reads this attribute.
            XmlElement objectNode = xDoc.CreateElement("PRTObject");
            objectNode.SetAttribute("ID", _prtObjects[i].configID.ToString());

            XmlElement auxNode;

            auxNode = xDoc.CreateElement("IdxConfig");
            auxNode.InnerText = _prtObjects[i].configID.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxExternal");
            auxNode.InnerText = _prtObjects[i].configID.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxOperations");
            string idxTempStr = "";
            // Pairs are written as "id,inverted;id,inverted", for example "3,1;7,0". There is no
            // trailing separator, and an empty list gives an empty string. This text goes back
            // through JalvirixConversion.ParseConversionIDs when the file is read.
            for (int j = 0; j < _prtObjects[i].operationIDs.Count; j++)
            {
                idxTempStr += _prtObjects[i].operationIDs[j].id.ToString();
                if (_prtObjects[i].operationIDs[j].isInverted)
                    idxTempStr += ",1";
                else
                    idxTempStr += ",0";
                if (j != _prtObjects[i].operationIDs.Count-1)
                    idxTempStr += ";";
            }
            // Debug.WriteLine output appears only in builds where the DEBUG symbol is defined.
            System.Diagnostics.Debug.WriteLine("GetXMLProtocol operations: "+ idxTempStr);
            auxNode.InnerText = idxTempStr;
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxFilters");
            idxTempStr = "";
            // Filters use the same id,flag;id,flag layout as the operations above.
            for (int j = 0; j < _prtObjects[i].filterIDs.Count; j++)
            {
                idxTempStr += _prtObjects[i].filterIDs[j].id.ToString();
                if (_prtObjects[i].filterIDs[j].isInverted)
                    idxTempStr += ",1";
                else
                    idxTempStr += ",0";
                if (j != _prtObjects[i].filterIDs.Count -1)
                    idxTempStr += ";";
            }
            System.Diagnostics.Debug.WriteLine("GetXMLProtocol filters: " + idxTempStr);
            auxNode.InnerText = idxTempStr;
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("DataType");
            // Enums are stored as integers to match the casts in ParsePRTObjects.
            auxNode.InnerText = ((int)_prtObjects[i].dataType).ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Direction");
            auxNode.InnerText = ((int)_prtObjects[i].direction).ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("MinValue");
            auxNode.InnerText = _prtObjects[i].minValue.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("MaxValue");
            auxNode.InnerText = _prtObjects[i].maxValue.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Default");
            auxNode.InnerText = _prtObjects[i].defValue.ToString();
            objectNode.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Cyclic");
            auxNode.InnerText = _prtObjects[i].isCyclic.ToString();
            objectNode.AppendChild(auxNode);

            // Insert virtual attributes
            auxNode = xDoc.CreateElement("Virtual");
            auxNode.SetAttribute("Status", _prtObjects[i].isVirtual.ToString());
            auxNode.SetAttribute("Fixed", _prtObjects[i].isFixed.ToString());
            auxNode.SetAttribute("General", _prtObjects[i].isGeneral.ToString());
            objectNode.AppendChild(auxNode);


            return objectNode;
        }
        //############################################################################


        //############################################################################
        // In this function we insert a PROFINET object into the structure of objects
        public void CreatePRTObject(int idxConfig, int idxExternal, ABDataType dataType, PRTDirection direction, 
                                    float minValue, float maxValue, float defValue, bool isCyclic, bool isVirtual, bool isFixed, bool isGeneral)
        {
            // The value range is kept but all three use flags are false. GetPropsXBLNode therefore
            // returns null, and GetFlagsXBLNode leaves bit 0x2 clear, until a caller sets a flag.
            PRTObject prtObject = default(PRTObject);

            // Casting to short wraps silently, in the default unchecked context, for indexes
            // outside -32768..32767.
            prtObject.configID      = (short)idxConfig;
            prtObject.externalID    = (short)idxExternal;
            prtObject.dataType      = dataType;
            prtObject.direction     = direction;
            prtObject.isCyclic      = isCyclic;
            prtObject.isFixed       = isFixed;
            prtObject.isVirtual     = isVirtual;
            prtObject.isGeneral     = isGeneral;

            prtObject.minValue      = minValue;
            prtObject.maxValue      = maxValue;
            prtObject.defValue      = defValue;

            prtObject.useMinValue   = false;
            prtObject.useMaxValue   = false;
            prtObject.useDefValue   = false;

            prtObject.outputByteOffset  = -1;
            prtObject.outputBitOffset   = -1;
            prtObject.inputByteOffset   = -1;
            prtObject.inputBitOffset    = -1;

            prtObject.operationIDs  = new List<ConversionID>();
            prtObject.filterIDs     = new List<ConversionID>();
            prtObject.conversionID  = -1;

            _prtObjects.Add(prtObject);

        }
        //############################################################################



        //############################################################################
        // Populates a row of the table with the attributes of a given object of _prtObjects
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            // Cells are added in COL_ order (index, type, direction, min, max, default, cyclic,
            // then the four offsets), eleven in all. The row must start with no cells for the COL_
            // indexes to line up.
            DataGridViewTextBoxCell tempCell2 = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell tempCell3 = new DataGridViewComboBoxCell();

            // Column Index - Header Cell
            DataGridViewRowHeaderCell c = row.HeaderCell;
            // The header shows the zero-based configID, while the visible index cell shows
            // configID + 1. SaveThisRow subtracts 1 to recover it: configID 4 shows "5" and saves
            // back as 4.
            c.Value = _prtObjects[i].configID.ToString();

            // Visible Index
            tempCell2.Value = (_prtObjects[i].configID + 1).ToString();
            tempCell2.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(tempCell2);

            // Data Type
            tempCell3 = new DataGridViewComboBoxCell();
            tempCell3.DropDownWidth = 250;
            // The cell returned by AddPRTTypesToCombo is the one used from here on. Its Value is
            // the text from ConvertDataTypeToString, which SaveThisRow turns back into an enum
            // with GetIndexFromString.
            tempCell3 = JalvirixPRT.AddPRTTypesToCombo(tempCell3);
            tempCell3.FlatStyle = FlatStyle.Flat;
            // DisplayStyle Nothing shows no drop-down button. Together with ReadOnly, set after
            // the cell is added, this makes type and direction fixed labels.
            tempCell3.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            tempCell3.Value = JalvirixAB.ConvertDataTypeToString(_prtObjects[i].dataType);
            row.Cells.Add(tempCell3);
            tempCell3.ReadOnly = true;

            // Direction
            tempCell3 = new DataGridViewComboBoxCell();
            tempCell3.DropDownWidth = 100;
            tempCell3 = JalvirixPRT.AddPRTDirectionToCombo(tempCell3);
            tempCell3.FlatStyle = FlatStyle.Flat;
            tempCell3.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            tempCell3.Value = JalvirixPRT.ConvertDirectionToString(_prtObjects[i].direction);
            row.Cells.Add(tempCell3);
            tempCell3.ReadOnly = true;

            // Min Value
            tempCell2 = new DataGridViewTextBoxCell();
            tempCell2.Value = _prtObjects[i].minValue.ToString();
            row.Cells.Add(tempCell2);
            tempCell2.ReadOnly = true;

            // Max Value
            tempCell2 = new DataGridViewTextBoxCell();
            tempCell2.Value = _prtObjects[i].maxValue.ToString();
            row.Cells.Add(tempCell2);
            tempCell2.ReadOnly = true;

            // Default Value
            tempCell2 = new DataGridViewTextBoxCell();
            tempCell2.Value = _prtObjects[i].defValue.ToString();
            row.Cells.Add(tempCell2);
            tempCell2.ReadOnly = true;

            // Cyclic
            DataGridViewCheckBoxCell chkCell = new DataGridViewCheckBoxCell();
            // The check box holds the bool itself, and SaveThisRow reads it with
            // Convert.ToBoolean. It is the only cell in this method not set read-only.
            chkCell.Value = _prtObjects[i].isCyclic;
            chkCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(chkCell);

			// Input Byte Offset
			tempCell2 = new DataGridViewTextBoxCell();
			// Offsets of -1 are stored here as well. Their display text comes from
			// JalvirixPRT.GetStringFromValue.
			tempCell2.Value = JalvirixPRT.GetStringFromValue(_prtObjects[i].inputByteOffset);
			row.Cells.Add(tempCell2);
			tempCell2.ReadOnly = true;

			// Input Bit Offset
			tempCell2 = new DataGridViewTextBoxCell();
			tempCell2.Value = JalvirixPRT.GetStringFromValue(_prtObjects[i].inputBitOffset);
			row.Cells.Add(tempCell2);
			tempCell2.ReadOnly = true;

			// Output Byte Offset
			tempCell2 = new DataGridViewTextBoxCell();
			tempCell2.Value = JalvirixPRT.GetStringFromValue(_prtObjects[i].outputByteOffset);
			row.Cells.Add(tempCell2);
			tempCell2.ReadOnly = true;

			// Output Bit Offset
			tempCell2 = new DataGridViewTextBoxCell();
			tempCell2.Value = JalvirixPRT.GetStringFromValue(_prtObjects[i].outputBitOffset);
			row.Cells.Add(tempCell2);
			tempCell2.ReadOnly = true;

		}
		//############################################################################


		//############################################################################
		public override string GetTabName()
        {
            // Both values come from the field initializers, and nothing in this class changes
            // them.
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }
        //############################################################################

        //############################################################################
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            // The row comes back unchanged for every column, and isCorrect is never assigned. Only
            // non-Cyclic columns in 1..columnsCount-1 with a value are cast to string, so the
            // Cyclic check box's bool is never cast.
            if (indexChanged != COL_CYCLIC)
            {
                if (indexChanged < columnsCount && indexChanged > 0 && oldDataRow.Cells[indexChanged].Value != null)
                {
                    string aux = (string)oldDataRow.Cells[indexChanged].Value;
                }
            }

            return oldDataRow;
        }
        //############################################################################


        //############################################################################
        // Save the status of a given row to the PRT Objects database, in the indicated index
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // Only the index, type, direction and cyclic cells are read; the min, max, default and
            // offset cells are not saved. PRTObject is a value type, so the element is copied out,
            // changed and stored back on the last line; without that store the list would keep its
            // old values.
            PRTObject prtObject = _prtObjects[rowIndex];

            // Get function code types
            prtObject.configID      = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            prtObject.externalID    = prtObject.configID;
            // GetIndexFromString turns the displayed text back into the numeric enum value. The
            // same helper serves both type and direction.
            prtObject.dataType      = (ABDataType)JalvirixPRT.GetIndexFromString(tempDataRow.Cells[COL_TYPE].Value.ToString());
            prtObject.direction     = (PRTDirection)JalvirixPRT.GetIndexFromString(tempDataRow.Cells[COL_DIRECTION].Value.ToString());
            prtObject.isCyclic      = Convert.ToBoolean(tempDataRow.Cells[COL_CYCLIC].Value);

            _prtObjects[rowIndex] = prtObject;
        }
        //############################################################################

        internal string CheckProjectObjects(PRTObject kNXComObject, ref int firstError)
        {
            // Returns "0" for any object and leaves firstError as it was passed.
            return "0";
        }


        //############################################################################
        // Forces write to be false if the object does not allow write access
        public override bool GetWriteEnabled(int index)
        {
            // Only Input objects report false; every other direction reports true.
            if (_prtObjects[index].direction == PRTDirection.Input)
                return false;

            return true;
        }
        //############################################################################



        //############################################################################
        // Modifies all the idxConfig of PRT Objects greater than the Offset by one
        internal void IncrementIdxConfig(int offset, int increment=1)
        {
            // The loop starts at offset + 1, so the object at list position offset and those
            // before it keep their ids. With offset 2 and increment 1, five objects with configIDs
            // 0..4 become 0,1,2,4,5, leaving 3 free. externalID is set to the new configID as
            // well.
            for (int i = offset + 1; i < _prtObjects.Count; i++)
            {
                int tempValue = _prtObjects[i].configID + increment;
                // The struct is copied, changed and written back, because assigning
                // _prtObjects[i].configID directly would not compile for a value type in a List.
                PRTObject temp = _prtObjects[i];
                temp.configID = (short)tempValue;
                temp.externalID = (short)tempValue;
                _prtObjects[i] = temp;
            }
        }
        //############################################################################

        //############################################################################
        // Extract protocol-specific data from Data GridView Row to PRTObject structure
        internal PRTObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn=0, int offsetCfgId=0)
        {
            // Only configID and externalID (both offsetCfgId) and two empty lists are set, and row
            // and offsetColumn are not read. Every other field keeps its default, so the offsets
            // are 0 rather than the -1 that CreatePRTObject and ParsePRTObjects use.
            PRTObject prtObject = default(PRTObject);

            prtObject.configID = (short)offsetCfgId;
            prtObject.externalID = prtObject.configID;

            prtObject.filterIDs = new List<ConversionID>(); ;
            prtObject.operationIDs = new List<ConversionID>(); ;
            return prtObject;
        }



        //############################################################################
        // Selects which columns are visible on the protocol configuration
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            // Adds grid positions shifted by offset for the type, cyclic and four offset columns.
            // The index, direction, min, max and default columns are not added. With offset 3 this
            // adds 4, 9, 10, 11, 12 and 13.
            visibleCols.Add(COL_TYPE + offset);
            visibleCols.Add(COL_CYCLIC + offset);
            visibleCols.Add(COL_I_BYTEOFSSET + offset);
            visibleCols.Add(COL_I_BITOFSSET + offset);
            visibleCols.Add(COL_O_BYTEOFSSET + offset);
            visibleCols.Add(COL_O_BITOFSSET + offset);
        }
        //############################################################################

        public override XBLNode CreateExternalXBLNode()
        {
            const int ID_EXTERNAL_ATTRIBUTES = 15;
            const int ID_EXTERNAL_WEBSERVER = 1;
            const int ID_EXTERNAL_HCIP = 2;
            const int ID_EXTERNAL_FTP = 3;

            // Every node here that has children is created with no data and true as its last
            // argument. Leaf nodes pass false along with their length and bytes.
            XBLNode externalsNode = new XBLNode(ID_EXTERNAL_ATTRIBUTES, 0, null, true);

            // Convert.ToByte(bool) gives 1 for true and 0 for false, so each option becomes a
            // one-byte leaf.
            byte[] xBLContents = { System.Convert.ToByte(webServerEnabled) };
            XBLNode webServerNode = new XBLNode(ID_EXTERNAL_WEBSERVER, 1, xBLContents, false);
            externalsNode.items.Add(webServerNode);

            xBLContents = new byte[] { System.Convert.ToByte(hcipEnabled) };
            XBLNode hcipNode = new XBLNode(ID_EXTERNAL_HCIP, 1, xBLContents, false);
            externalsNode.items.Add(hcipNode);

            xBLContents = new byte[] { System.Convert.ToByte(ftpEnabled) };
            XBLNode ftpNode = new XBLNode(ID_EXTERNAL_FTP, 1, xBLContents, false);
            externalsNode.items.Add(ftpNode);

            // The two blob builders in this class never return null, so both blob nodes are always
            // added. The signals node is null when _enabledPRTObjects is empty, and is then left
            // out.
            XBLNode outputBlobNode = CreateOutputBlobXBLNode();
            if (outputBlobNode != null)
                externalsNode.items.Add(outputBlobNode);

            XBLNode inputBlobNode = CreateInputBlobXBLNode();
            if (inputBlobNode != null)
                externalsNode.items.Add(inputBlobNode);

            XBLNode signalNode = CreateSignalsXBLNode();
            if (signalNode != null)
                externalsNode.items.Add(signalNode);

            return externalsNode;
        }

        private XBLNode CreateSignalsXBLNode()
        {
            // Ids for the signal container, each array element and its leaf children. The child
            // ids 2, 4 and 5 are defined in GetFlagsXBLNode, GetPropsXBLNode and
            // GetOffsetsXBLNode.
            int ID_SIGNAL = 6;
            int ID_SIGNAL_ITEM = 1;
            int ID_NAME = 1;
            int ID_TYPE = 3;
            int ID_EXTID = 6;
            int ID_MAPPINGID = 7;
            int ID_STRUCT_MEMBER = 8;

            XBLNode signalNode = new XBLNode((uint)ID_SIGNAL, 0, null, true);

            // The array is sized to _enabledPRTObjects.Count up front, and each slot i gets its
            // own list of child nodes.
            XBLArray signalArrayNode = new XBLArray((uint)ID_SIGNAL_ITEM, 0, null, true, _enabledPRTObjects.Count);

            // For each object, children are added in this order: name, flags, type, optional
            // properties, optional offsets, external id, mapping id and optional struct member.
            // UpdateArrayLenghtAndData is called after each slot is filled.
            for (int i = 0; i < _enabledPRTObjects.Count; i++)
            {
                byte[] xBLContents;
                signalArrayNode.items[i] = new List<XBLElement>();

                // The node length is the length of the array returned by
                // ConvertStringToByteArrayNull. The blob descriptors below build their names
                // through the same call with the same arguments.
                xBLContents = XBLParser.ConvertStringToByteArrayNull(_enabledPRTObjects[i].name, 32, 33);
                XBLNode nameNode = new XBLNode((uint)ID_NAME, (uint)xBLContents.Length, xBLContents, false);
                signalArrayNode.items[i].Add(nameNode);

                XBLNode flagsNode = GetFlagsXBLNode(_enabledPRTObjects[i]);
                signalArrayNode.items[i].Add(flagsNode);

                // Only the first byte of the int is kept. On a little-endian machine BitConverter
                // puts the low byte first, so only data type values up to 255 are carried intact.
                xBLContents = new byte[] { System.BitConverter.GetBytes((int)_enabledPRTObjects[i].dataType)[0] };
                XBLNode typeNode = new XBLNode((uint)ID_TYPE, 1, xBLContents, false);
                signalArrayNode.items[i].Add(typeNode);

                XBLNode propertiesNode = GetPropsXBLNode(_enabledPRTObjects[i]);
                if (propertiesNode != null)
                    signalArrayNode.items[i].Add(propertiesNode);

                XBLNode offsetsNode = GetOffsetsXBLNode(_enabledPRTObjects[i]);
                if (offsetsNode != null)
                    signalArrayNode.items[i].Add(offsetsNode);

                // The node length follows the array GetExternalIdBytes returns for externalID and
                // useLinkTables, so it can vary from object to object.
                xBLContents = JalvirixBinaryOps.GetExternalIdBytes(_enabledPRTObjects[i].externalID, _enabledPRTObjects[i].useLinkTables);
                XBLNode clientNode = new XBLNode((uint)ID_EXTID, (uint)xBLContents.Length, xBLContents, false);
                signalArrayNode.items[i].Add(clientNode);

                // configID is cast to UInt16, passed through ReverseBytes and copied as two bytes.
                // When the first of those bytes is 0, the array shrinks to one byte holding the
                // second, so the node length becomes 1 instead of 2.
                xBLContents = new byte[2];
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledPRTObjects[i].configID)), 0, xBLContents, 0, 2);
                if (xBLContents[0] == 0) // Zero index byte swap -  0000 0001 BECOMES 0100 0000 from HEX representation
                {
                    xBLContents[0] = xBLContents[1];
                    Array.Resize(ref xBLContents, 1);
                }
                XBLNode mappingidNode = new XBLNode((uint)ID_MAPPINGID, (uint)xBLContents.Length, xBLContents, false);
                signalArrayNode.items[i].Add(mappingidNode);
                // The struct-member node is left out only when conversionID is 255. Otherwise only
                // the first BitConverter byte of conversionID is written.
                if (_enabledPRTObjects[i].conversionID != 255)
                {
                    xBLContents = new byte[] { System.BitConverter.GetBytes(_enabledPRTObjects[i].conversionID)[0] };
                    XBLNode conversionidNode = new XBLNode((uint)ID_STRUCT_MEMBER, 1, xBLContents, false);
                    signalArrayNode.items[i].Add(conversionidNode);
                }
                XBLParser.UpdateArrayLenghtAndData(ref signalArrayNode, i);
            }
            // With no enabled objects the empty array is discarded and null is returned, which
            // CreateExternalXBLNode takes as no signals node.
            if (_enabledPRTObjects.Count > 0)
            {
                signalNode.items.Add(signalArrayNode);
                return signalNode;
            }
            return null;

        }

        private XBLNode GetPropsXBLNode(PRTObject prtObject)
        {
            int ID_PROPERTIES = 4;
            byte[] xBLContents = new byte[0];
            // Returns null unless at least one of the three use flags is set. Otherwise min, max
            // and default are packed back to back in that order, each in the size of the data
            // type.
            if (!prtObject.useMinValue && !prtObject.useMaxValue && !prtObject.useDefValue)
                return null;

            switch (prtObject.dataType)
            {
                case ABDataType.ABP_FLOAT:
                    xBLContents = new byte[12];

                    float maxvalue = prtObject.maxValue;
                    float minvalue = prtObject.minValue;
                    float defvalue = prtObject.defValue;

                    // Unused bounds widen to the full range of the type, and an unused default
                    // becomes 0. A float with only useMaxValue set and maxValue 10 packs
                    // float.MinValue, 10 and 0 into 12 bytes.
                    if (!prtObject.useMinValue)
                        minvalue = float.MinValue;
                    if (!prtObject.useMaxValue)
                        maxvalue = float.MaxValue;
                    if (!prtObject.useDefValue)
                        defvalue = 0;

                    System.Buffer.BlockCopy(BitConverter.GetBytes(minvalue), 0, xBLContents, 0, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(maxvalue), 0, xBLContents, 4, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(defvalue), 0, xBLContents, 8, 4);
                    break;

                case ABDataType.ABP_UINT16:
                    xBLContents = new byte[6];

                    // The float values are cast to ushort before the flags are checked, and the
                    // cast truncates fractions, so 12.7 becomes 12.
                    UInt16 maxvalueUI = (ushort)prtObject.maxValue;
                    UInt16 minvalueUI = (ushort)prtObject.minValue;
                    UInt16 defvalueUI = (ushort)prtObject.defValue;

                    if (!prtObject.useMinValue)
                        minvalueUI = UInt16.MinValue;
                    if (!prtObject.useMaxValue)
                        maxvalueUI = UInt16.MaxValue;
                    if (!prtObject.useDefValue)
                        defvalueUI = 0;

                    System.Buffer.BlockCopy(BitConverter.GetBytes(minvalueUI), 0, xBLContents, 0, 2);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(maxvalueUI), 0, xBLContents, 2, 2);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(defvalueUI), 0, xBLContents, 4, 2);
                    break;
                case ABDataType.ABP_BIT1:
                    xBLContents = new byte[3];

                    Byte maxvalueBit = (byte)prtObject.maxValue;
                    Byte minvalueBit = (byte)prtObject.minValue;
                    Byte defvalueBit = (byte)prtObject.defValue;

                    if (!prtObject.useMinValue)
                        minvalueBit = 0;
                    if (!prtObject.useMaxValue)
                        maxvalueBit = 1;
                    if (!prtObject.useDefValue)
                        defvalueBit = 0;

                    // Each byte value is widened to Int16 and only the first of its two
                    // BitConverter bytes is copied, giving one byte per value and three in all. An
                    // unused max becomes 1, so the default range is 0..1.
                    System.Buffer.BlockCopy(BitConverter.GetBytes((Int16)minvalueBit), 0, xBLContents, 0, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes((Int16)maxvalueBit), 0, xBLContents, 1, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes((Int16)defvalueBit), 0, xBLContents, 2, 1);
                    break;
                // Types other than FLOAT, UINT16 and BIT1 get no properties node even when use
                // flags are set.
                default:
                    return null;
            }

            XBLNode propertiesNode = new XBLNode((uint)ID_PROPERTIES, (uint)xBLContents.Length, xBLContents, false);
            return propertiesNode;

        }
        private XBLNode GetOffsetsXBLNode(PRTObject prtObject)
        {
            int ID_OFFSETS = 5;
            // Only cyclic objects get an offsets node. Its three bytes hold the byte offset in two
            // bytes and the bit offset in one. Input objects use the input offsets and every other
            // direction uses the output ones; an offset of -1 leaves its bytes at 0.
            if (prtObject.isCyclic)
            {
                byte[] xBLContents = new byte[3];
                if (prtObject.direction == PRTDirection.Input)
                {
                    if (prtObject.inputByteOffset != -1)
                        System.Buffer.BlockCopy(BitConverter.GetBytes((UInt16)prtObject.inputByteOffset), 0, xBLContents, 0, 2);
                    if (prtObject.inputBitOffset != -1)
                        System.Buffer.BlockCopy(BitConverter.GetBytes((Int16)(byte)prtObject.inputBitOffset), 0, xBLContents, 2, 1);
                }
                else
                {
                    if (prtObject.outputByteOffset != -1)
                        System.Buffer.BlockCopy(BitConverter.GetBytes((UInt16)prtObject.outputByteOffset), 0, xBLContents, 0, 2);
                    if (prtObject.outputBitOffset != -1)
                        System.Buffer.BlockCopy(BitConverter.GetBytes((Int16)(byte)prtObject.outputBitOffset), 0, xBLContents, 2, 1);
                }
                XBLNode offsetsNode = new XBLNode((uint)ID_OFFSETS, (uint)xBLContents.Length, xBLContents, false);
                return offsetsNode;
            }
            return null;
        }

        private XBLNode GetFlagsXBLNode(PRTObject prtObject)
        {
            int ID_FLAGS = 2;
            // Flag bits: 0x1 for cyclic, 0x2 for any of the three use flags, 0x4 for Input
            // direction. A cyclic Input object with no limits gives 0x5; a non-cyclic object of
            // another direction with useMinValue set gives 0x2.
            bool usevalues = prtObject.useMinValue || prtObject.useMaxValue || prtObject.useDefValue;

            byte flagval = 0;
            if (prtObject.isCyclic)
                flagval += 0x1;
            if (usevalues)
                flagval += 0x2;
            if (prtObject.direction == PRTDirection.Input)
                flagval += 0x4;

            XBLNode flagsNode = new XBLNode((uint)ID_FLAGS, 1, new byte[] { flagval }, false);
            return flagsNode;
        }
        /// <summary>
        /// Builds a fixed descriptor: a name, a two-byte size taken from a constant passed through
        /// ReverseBytes, and a one-byte offset. Nothing in it depends on the objects or settings.
        /// </summary>
        private XBLNode CreateInputBlobXBLNode()
        {
            const int ID_INPUT_BLOB = 5;
            const int ID_NAME =1;
            const int ID_SIZE = 2;
            const int ID_OFFSET = 3;

            XBLNode inputBlobNode = new XBLNode((uint)ID_INPUT_BLOB, 0, null, true);
            byte[] xBLContents = XBLParser.ConvertStringToByteArrayNull("INPUT_NAME", 32, 33);
            XBLNode nameNode = new XBLNode((uint)ID_NAME, (uint)xBLContents.Length, xBLContents, false);
            inputBlobNode.items.Add(nameNode);
            xBLContents = System.BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)20483));
            XBLNode sizeNode = new XBLNode((uint)ID_SIZE, 2, xBLContents, false);
            inputBlobNode.items.Add(sizeNode);
            // GetBytes(250)[0] is the low byte on a little-endian machine, which is 250 itself
            // because the value fits in one byte.
            xBLContents = new byte[] { System.BitConverter.GetBytes(250)[0] };
            XBLNode offsetNode = new XBLNode((uint)ID_OFFSET, 1, xBLContents, false);
            inputBlobNode.items.Add(offsetNode);

            return inputBlobNode;
        }

        /// <summary>
        /// Same layout as CreateInputBlobXBLNode, with its own id, name and size constant.
        /// </summary>
        private XBLNode CreateOutputBlobXBLNode()
        {
            const int ID_OUTPUT_BLOB = 4;
            const int ID_NAME = 1;
            const int ID_SIZE = 2;
            const int ID_OFFSET = 3;

            XBLNode outputBlobNode = new XBLNode((uint)ID_OUTPUT_BLOB, 0, null, true);
            byte[] xBLContents = XBLParser.ConvertStringToByteArrayNull("OUTPUT_NAME", 32, 33);
            XBLNode nameNode = new XBLNode((uint)ID_NAME, (uint)xBLContents.Length, xBLContents, false);
            outputBlobNode.items.Add(nameNode);
            xBLContents = System.BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)20482));
            XBLNode sizeNode = new XBLNode((uint)ID_SIZE, 2, xBLContents, false);
            outputBlobNode.items.Add(sizeNode);
            xBLContents = new byte[] { System.BitConverter.GetBytes(250)[0] };
            XBLNode offsetNode = new XBLNode((uint)ID_OFFSET, 1, xBLContents, false);
            outputBlobNode.items.Add(offsetNode);

            return outputBlobNode;
        }


        //############################################################################
        // Determines if the given column allows multiselect and copy to other cells
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Every column is reported as allowing multiselect and copy.
            return true;
        }

        //############################################################################


        //############################################################################
        // Sorts the PRT array  Digital Inputs, Digital Outputs so Cyclic blocks are formed from the start of the block
        internal void SortPRTArray()
        {

            // LINQ ordering is stable, so the second sort groups by direction (highest
            // PRTDirection value first) and keeps the cyclic-first order inside each group. With
            // directions D1 < D2, the items (D1, not cyclic), (D2, cyclic), (D1, cyclic) end as
            // (D2, cyclic), (D1, cyclic), (D1, not cyclic). Swapping the two lines would put all
            // cyclic objects first instead.
            _enabledPRTObjects = _enabledPRTObjects.OrderByDescending(x => x.isCyclic).ToList();
            _enabledPRTObjects = _enabledPRTObjects.OrderByDescending(x => x.direction).ToList();


        }
        //############################################################################



        //############################################################################
        // Determines if the control is visible, has to be sorted by number (TRUE) or can be sorted by method (FALSE)
        public override bool SortByNumber(int index)
        {
            // Only the index column sorts numerically; every other column returns false.
            if (index == COL_INDEX)
                return true;

            return false;
        }
        //############################################################################


        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            // Any value in any column is accepted with an empty message.
            errorMessage = "";
            return true;
        }


        //############################################################################
    }
    //#############################################################################

}
