/*
 * Holds the Fujitsu VRF integration settings: the air units, the signal objects bound to them, and
 * the default air-unit parameters. It moves them between an XML project file, the two protocol
 * columns of the grid, and a binary XBL node tree. ParseProtocol must read the default parameters
 * before the units, because every parsed unit starts from a copy of those defaults.
 * CreateExternalXBLNode reads the filtered enabled lists rather than the full lists, so those
 * lists must be assigned before it runs. GetXMLProtocol writes the same element names that
 * ParseProtocol reads, so a saved project loads back into the same units, signals and settings.
 */
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Fujitsu VRF protocol, exposing a two-column block (index, device) to the shared signal grid.
    /// </summary>
    class ExternalFJ : ExternalProtocol
    {
        /// <summary>
        /// Column positions are relative to this protocol's block, so callers such as
        /// GetVisibleColumns and ExtractObjectInfoFromRow add an offset to them.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_DEVICE = 1;
        public const int MAX_STRING_LENGTH = 128;

        private frmExternalFJ _myForm;
        private string _myTabName = "Fujitsu VRF";
        private string _myPrefix = "FV";
        /// <summary>
        /// Must equal the number of columns returned by GetExternalCols; CheckThisExcelRow rejects
        /// any row with a different cell count, and CheckThisRow uses it as the upper bound.
        /// </summary>
        public int columnsCount = 2;

        public List<AirUnit> _airUnits = null;      // All air units defined and connected on the Fujitsu VRF system
        public List<FJObject> _fjObjects = null;    // All objects configured for integration with the Fujitsu VRF system
        /// <summary>
        /// Only ParseFJObjects increases this count, and CreateFujitsuObject does not, so it counts
        /// signals read from XML on top of its previous value.
        /// </summary>
        public int objectsCount = 0;

        /// <summary>
        /// Stays null until ParseDefaultAirUnit runs; ParseFJUnits, GetXMLProtocol and
        /// CreateAirUnitNode all dereference it.
        /// </summary>
        public DefaultAirUnit defAirUnit = null;

        //Filtered lists of Outdoor units, Indoor units, Error signals and FJObjects enabled for communication (used in Export Settings and Load to Gateway)
        public List<AirUnit> _enabledIndoorUnits = null;
        /// <summary>
        /// These enabled lists start as null, and the XBL builders index into them directly, so
        /// they must hold lists before CreateExternalXBLNode is called.
        /// </summary>
        public List<AirUnit> _enabledOutdoorUnits = null;
        public List<FJObject> _enabledErrorSignals = null;
        public List<FJObject> _enabledFJObjects = null;

        public List<FJObject> _fjObjectsForRestore = null;

        //List of protocol columns
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_device;

        /// <summary>
        /// Only the lowest byte of this value reaches the XBL tree, so anything above 255 is cut to
        /// its low byte.
        /// </summary>
        public int sourceSystem = 200;
        public int sourceUnitNumber = 0;
        public bool temperatureCelsius = false;

        public int maxObjects = -1;
        public int maxIndoorUnits = 128;
        public int maxOutdoorUnits = 128;
        public int maxRefrigerants = 32;

        /// <summary>
        /// Creates the form, the empty unit and object lists and the grid columns; defAirUnit and
        /// the enabled lists remain null here.
        /// </summary>
        public ExternalFJ()
        {
            _myForm = new frmExternalFJ();
            _airUnits = new List<AirUnit>();
            _fjObjects = new List<FJObject>();
            InitializeDataColumns();
        }

        /// <summary>
        /// Each call builds a new form and replaces the one made by the constructor.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalFJ();
            return _myForm;
        }

        /// <summary>
        /// Returns the same two column instances on every call; they are built once, in
        /// InitializeDataColumns.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>() { ch_index, ch_device };
        }

        /// <summary>
        /// Both columns share the single cell template c0.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell c0 = new DataGridViewTextBoxCell();

            //Initialize the index col
            ch_index = new DataGridViewColumn();
            ch_index.Name = QuameTix.Properties.Resources.mbm_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            // A uint value type lets automatic sorting of the hidden index column compare numbers
            // rather than text.
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = c0;
            ch_index.ToolTipText = Properties.Resources.fj_indexTooltip;

            //Initialize the device col
            ch_device = new DataGridViewColumn();
            ch_device.Name = Properties.Resources.mbm_device;
            ch_device.Width = 95;
            ch_device.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_device.Visible = true;
            ch_device.CellTemplate = c0;
            ch_device.ToolTipText = Properties.Resources.fj_deviceTooltip;
        }

        /// <summary>
        /// Validates an imported row. The index cell must parse as an integer. The device cell must
        /// be either "-" or text whose part before the first '_' parses to an integer below
        /// _airUnits.Count. errorMessage is always returned empty.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            int tempVal = 0;

            //Check row has correct # of columns
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }

            //Check protocol index
            if (!Int32.TryParse(tempRow.Cells[COL_INDEX].Value.ToString(), out tempVal))
            {
                return RowValidation.ERROR;
            }

            //Check Air Unit index
            if (tempRow.Cells[COL_DEVICE].Value.ToString() != "-")
            {
                // Example: with three air units, "2_Hall" parses 2 and passes, while "3_Hall"
                // fails because 3 is not below the count; text with no '_' fails because
                // separatorIndex is -1.
                int separatorIndex = tempRow.Cells[COL_DEVICE].Value.ToString().IndexOf('_');
                if (separatorIndex < 0 || !Int32.TryParse(tempRow.Cells[COL_DEVICE].Value.ToString().Substring(0, separatorIndex), out tempVal) || _airUnits.Count <= tempVal)
                {
                    return RowValidation.ERROR;
                }
            }

            return RowValidation.OK;
        }

        /// <summary>
        /// Builds container node 5. It first adds one-byte children 1 (system), 2 (unit number) and
        /// 3 (Celsius flag), then the gateway, indoor and outdoor subtrees as children 4, 5 and 6.
        /// A subtree is left out when its builder returns null.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            XBLNode FJNode = new XBLNode(5, 0, null, true);
            byte[] tempData;
            XBLNode tempNode;

            //Source system
            tempData = new byte[1] { BitConverter.GetBytes(sourceSystem)[0] };
            tempNode = new XBLNode(1, 1, tempData);
            FJNode.items.Add(tempNode);

            //Source unit number
            tempData = new byte[1] { BitConverter.GetBytes(sourceUnitNumber)[0] };
            tempNode = new XBLNode(2, 1, tempData);
            FJNode.items.Add(tempNode);

            //Celsius
            tempData = new byte[1] { Convert.ToByte(temperatureCelsius) };
            tempNode = new XBLNode(3, 1, tempData);
            FJNode.items.Add(tempNode);

            XBLNode FJGWSignalNode = CreateGWSignalsNode();
            if (FJGWSignalNode != null)
            {
                FJNode.items.Add(FJGWSignalNode);
            }

            XBLNode FJIUSignalNode = CreateIUSignalsNode();
            if (FJIUSignalNode != null)
            {
                FJNode.items.Add(FJIUSignalNode);
            }

            XBLNode FJOUSignalNode = CreateOUSignalsNode();
            if (FJOUSignalNode != null)
            {
                FJNode.items.Add(FJOUSignalNode);
            }

            // The length is recalculated only after all children are attached, so it covers
            // whichever optional subtrees were added.
            XBLParser.UpdateNodeLenghtAndData(ref FJNode);
            return FJNode;
        }

        /// <summary>
        /// Maps gateway error signals with signalIndex 1, 2 and 3 to children 1, 2 and 3. Each
        /// child carries that signal's externalID as two bytes, passed through
        /// XBLParser.ReverseBytes. FindIndex takes only the first match for each index. Returns
        /// null when none of the three is enabled.
        /// </summary>
        private XBLNode CreateGWSignalsNode()
        {
            XBLNode GW_SignalsNode = new XBLNode(4, 0, null, true);
            byte[] data;
            XBLNode tempNode;
            int tempIndex;

            //Communication OK
            tempIndex = _enabledErrorSignals.FindIndex(x => x.signalIndex == 1);
            if (tempIndex != -1)
            {
                data = new byte[2];
                // The externalID is cast to ushort, so only its low 16 bits are sent.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledErrorSignals[tempIndex].externalID)), 0, data, 0, 2);
                tempNode = new XBLNode(1, 2, data);
                GW_SignalsNode.items.Add(tempNode);
            }

            //Error Code
            tempIndex = _enabledErrorSignals.FindIndex(x => x.signalIndex == 2);
            if (tempIndex != -1)
            {
                data = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledErrorSignals[tempIndex].externalID)), 0, data, 0, 2);
                tempNode = new XBLNode(2, 2, data);
                GW_SignalsNode.items.Add(tempNode);
            }

            //Error Source
            tempIndex = _enabledErrorSignals.FindIndex(x => x.signalIndex == 3);
            if (tempIndex != -1)
            {
                data = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledErrorSignals[tempIndex].externalID)), 0, data, 0, 2);
                tempNode = new XBLNode(3, 2, data);
                GW_SignalsNode.items.Add(tempNode);
            }

            XBLParser.UpdateNodeLenghtAndData(ref GW_SignalsNode);
            // The emptiness check comes after the length update but still returns null, so
            // CreateExternalXBLNode leaves out an empty child 4.
            if (GW_SignalsNode.items.Count == 0)
            {
                return null;
            }
            return GW_SignalsNode;
        }

        /// <summary>
        /// Builds node 5 around an XBL array with one element per enabled indoor unit. Each element
        /// holds child 1 (refrigerant), child 2 (unit ID), then one two-byte child per matching
        /// status signal, then the 29 one-byte extra parameters as children 24 to 52. Returns null
        /// when there are no enabled indoor units.
        /// </summary>
        private XBLNode CreateIUSignalsNode()
        {
            XBLNode IU_SignalsNode = new XBLNode(5, 0, null, true);

            //Array of indoor units
            XBLArray iuArray = new XBLArray(1, 0, null, true, _enabledIndoorUnits.Count);
            if (_enabledIndoorUnits.Count == 0)
            {
                return null;
            }

            Byte[] data;
            XBLNode tempNode;
            List<FJObject> enabledObjs;
            for (int i = 0; i < _enabledIndoorUnits.Count; i++)
            {
                //Create array element
                iuArray.items[i] = new List<XBLElement>();

                //Refrigerant ID
                data = new byte[1] { BitConverter.GetBytes(_enabledIndoorUnits[i].refrigID)[0] };
                tempNode = new XBLNode(1, 1, data, false);
                iuArray.items[i].Add(tempNode);

                //Air Unit ID
                data = new byte[1] { BitConverter.GetBytes(_enabledIndoorUnits[i].unitID)[0] };
                tempNode = new XBLNode(2, 1, data);
                iuArray.items[i].Add(tempNode);

                //Create array of signals for IU
                enabledObjs = _enabledFJObjects.Where(x => x.airUnitID == i && x.isStatus && x.isIndoorSignal).ToList();
                enabledObjs = enabledObjs.OrderBy(x => x.signalIndex).ToList();
                for (int j = 0; j < enabledObjs.Count; j++)
                {
                    data = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)enabledObjs[j].externalID)), 0, data, 0, 2);
                    // Signal child numbers are the table position plus 3, so indoor signals occupy
                    // children 3 to 23; for example signalIndex 13 maps to 7 and becomes child 10.
                    tempNode = new XBLNode((uint)(GetSignalNodeNumber(enabledObjs[j].signalIndex, _enabledIndoorUnits[i].isIndoor) + 3), 2, data);
                    iuArray.items[i].Add(tempNode);
                }

                //Create extra parameters
                for (int j = 24; j <= 52; j++)
                {
                    int val = _enabledIndoorUnits[i].extraParameters[j - 24].value;
                    data = new byte[1] { BitConverter.GetBytes(val)[0] };
                    tempNode = new XBLNode((uint)j, 1, data);
                    iuArray.items[i].Add(tempNode);
                }

                // Each element's length is finalised after all of its children are added, once per
                // unit.
                XBLParser.UpdateArrayLenghtAndData(ref iuArray, i);
            }

            IU_SignalsNode.items.Add(iuArray);
            return IU_SignalsNode;
        }

        /// <summary>
        /// Outdoor version of CreateIUSignalsNode, wrapped in node 6. It differs in three ways: the
        /// unit ID is offset by 65, the signals are the non-indoor status objects, and the extra
        /// parameters are children 8 to 14.
        /// </summary>
        private XBLNode CreateOUSignalsNode()
        {
            XBLNode OU_SignalsNode = new XBLNode(6, 0, null, true);

            //Array of outdoor units
            XBLArray ouArray = new XBLArray(1, 0, null, true, _enabledOutdoorUnits.Count);
            if (_enabledOutdoorUnits.Count == 0)
            {
                return null;
            }

            Byte[] data;
            XBLNode tempNode;
            List<FJObject> enabledObjs;
            for (int i = 0; i < _enabledOutdoorUnits.Count; i++)
            {
                //Create array element
                ouArray.items[i] = new List<XBLElement>();

                //Refrigerant ID
                data = new byte[1] { BitConverter.GetBytes(_enabledOutdoorUnits[i].refrigID)[0] };
                tempNode = new XBLNode(1, 1, data, false);
                ouArray.items[i].Add(tempNode);

                //Air Unit ID
                data = new byte[1] { BitConverter.GetBytes(_enabledOutdoorUnits[i].unitID + 65)[0] };       // N1 for external = 1 internal + 65
                tempNode = new XBLNode(2, 1, data);
                ouArray.items[i].Add(tempNode);

                //Create array of signals for OU
                enabledObjs = _enabledFJObjects.Where(x => x.airUnitID == i && x.isStatus && !x.isIndoorSignal).ToList();
                enabledObjs = enabledObjs.OrderBy(x => x.signalIndex).ToList();
                for (int j = 0; j < enabledObjs.Count; j++)
                {
                    data = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)enabledObjs[j].externalID)), 0, data, 0, 2);
                    // Outdoor signal positions 0 to 4 become children 3 to 7, just below the first
                    // extra-parameter child, 8.
                    tempNode = new XBLNode((uint)(GetSignalNodeNumber(enabledObjs[j].signalIndex, _enabledOutdoorUnits[i].isIndoor) + 3), 2, data);
                    ouArray.items[i].Add(tempNode);
                }

                //Create extra parameters
                for (int j = 8; j <= 14; j++)
                {
                    // Children 8 to 14 read extraParameters[29] to [35], the seven entries after
                    // the 29 used by indoor units, so the list needs at least 36 entries.
                    int val = _enabledOutdoorUnits[i].extraParameters[j + 21].value;
                    data = new byte[1] { BitConverter.GetBytes(val)[0] };
                    tempNode = new XBLNode((uint)j, 1, data);
                    ouArray.items[i].Add(tempNode);
                }

                XBLParser.UpdateArrayLenghtAndData(ref ouArray, i);
            }

            OU_SignalsNode.items.Add(ouArray);
            return OU_SignalsNode;
        }

        /// <summary>
        /// Turns a signal index into its compact position within a unit's signal children. Indoor
        /// units use a 21-entry table giving 0 to 20, and outdoor units a 5-entry table giving 0 to
        /// 4. Index 6 appears in both tables, so its meaning depends on isIndoor. Any other index
        /// returns -1.
        /// </summary>
        private int GetSignalNodeNumber(int signalIndex, bool isIndoor)
        {
            if (isIndoor)
            {
                switch (signalIndex)
                {
                    case 0: return 0;
                    case 2: return 1;
                    case 4: return 2;
                    case 6: return 3;
                    case 8: return 4;
                    case 10: return 5;
                    case 12: return 6;
                    case 13: return 7;
                    case 15: return 8;
                    case 17: return 9;
                    case 19: return 10;
                    case 20: return 11;
                    case 21: return 12;
                    case 22: return 13;
                    case 24: return 14;
                    case 26: return 15;
                    case 28: return 16;
                    case 30: return 17;
                    case 32: return 18;
                    case 34: return 19;
                    case 36: return 20;
                    default: return -1;
                }
            }
            else
            {
                switch (signalIndex)
                {
                    case 1: return 0;
                    case 3: return 1;
                    case 5: return 2;
                    case 6: return 3;
                    case 7: return 4;
                    default: return -1;
                }
            }
        }

        internal void UpdateFJParametersFromXBL(XBLNode xBLNode)
        {

        }

        /// <summary>
        /// Defaults are parsed before units because ParseFJUnits seeds each unit from defAirUnit.
        /// SystemNumber, UnitNumber and Celsius are required: SelectSingleNode returns null when
        /// one is missing, and reading InnerText then throws.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            sourceSystem = Convert.ToInt32(node.SelectSingleNode("SystemNumber").InnerText);
            sourceUnitNumber = Convert.ToInt32(node.SelectSingleNode("UnitNumber").InnerText);
            temperatureCelsius = Convert.ToBoolean(node.SelectSingleNode("Celsius").InnerText);

            XmlNode auxNode = node.SelectSingleNode("DefaultParameters");
            ParseDefaultAirUnit(auxNode);

            auxNode = node.SelectSingleNode("AirUnits");
            ParseFJUnits(auxNode);

            auxNode = node.SelectSingleNode("Signals");
            ParseFJObjects(auxNode);
        }

        /// <summary>
        /// Appends the settings, default parameters, units and signals to the given element and
        /// returns that same element, using the names ParseProtocol expects. defAirUnit must
        /// already be set.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement xmlae;

            xmlae = xDoc.CreateElement("SystemNumber");
            xmlae.InnerText = sourceSystem.ToString();
            node.AppendChild(xmlae);

            xmlae = xDoc.CreateElement("UnitNumber");
            xmlae.InnerText = sourceUnitNumber.ToString();
            node.AppendChild(xmlae);

            xmlae = xDoc.CreateElement("Celsius");
            xmlae.InnerText = temperatureCelsius.ToString();
            node.AppendChild(xmlae);

            xmlae = xDoc.CreateElement("DefaultParameters");
            XmlElement xe;
            // IsIndoor is written with each default so that ParseDefaultAirUnit can restore it;
            // when it is missing on load, it is read back as false.
            foreach (AirUnitParam defAUPar in defAirUnit.defaultParamArray)
            {
                xe = xDoc.CreateElement("Param");
                xe.SetAttribute("Name", defAUPar.paramName);
                xe.SetAttribute("Value", defAUPar.value.ToString());
                xe.SetAttribute("IsIndoor", defAUPar.isIndoor.ToString());
                xmlae.AppendChild(xe);
            }
            node.AppendChild(xmlae);

            xmlae = xDoc.CreateElement("AirUnits");
            for (int i = 0; i < _airUnits.Count(); i++)
            {
                xe = CreateAirUnitNode(i, xDoc);
                xmlae.AppendChild(xe);
            }
            node.AppendChild(xmlae);

            xmlae = xDoc.CreateElement("Signals");
            for (int i = 0; i < _fjObjects.Count(); i++)
            {
                xe = CreateObjectNode(i, xDoc);
                xmlae.AppendChild(xe);
            }
            node.AppendChild(xmlae);

            return node;
        }

        /// <summary>
        /// Appends every Signal element to _fjObjects without clearing the list first, unlike
        /// ParseFJUnits, which replaces _airUnits. conversionID is always set to 255.
        /// isIndoorSignal is not read from XML, so it is not set here.
        /// </summary>
        internal void ParseFJObjects(XmlNode auxNode)
        {
            if (auxNode == null) return;
            XmlNodeList XmlNl = auxNode.SelectNodes("Signal");
            foreach (XmlNode xmlN in XmlNl)
            {
                FJObject fo = new FJObject();
                fo.configID = Convert.ToInt16(xmlN.SelectSingleNode("idxConfig").InnerText);
                fo.externalID = Convert.ToInt16(xmlN.SelectSingleNode("idxExternal").InnerText);
                // The filter and operation texts use the "id,flag;id,flag" form that
                // CreateObjectNode writes.
                fo.filterIDs = JalvirixConversion.ParseConversionIDs(xmlN.SelectSingleNode("IdxFilters").InnerText);
                fo.operationIDs = JalvirixConversion.ParseConversionIDs(xmlN.SelectSingleNode("IdxOperations").InnerText);
                fo.conversionID = 255;
                fo.airUnitID = Convert.ToInt16(xmlN.SelectSingleNode("UnitIndex").InnerText);

                XmlNode XmlTemp;
                // The Virtual element is optional; without it the object is treated as neither
                // virtual nor fixed.
                XmlTemp = xmlN.SelectSingleNode("Virtual");
                if (XmlTemp != null)
                {
                    fo.isVirtual = Convert.ToBoolean(XmlTemp.Attributes["Status"].Value);
                    fo.isFixed = Convert.ToBoolean(XmlTemp.Attributes["Fixed"].Value);
                }
                else
                {
                    fo.isVirtual = false;
                    fo.isFixed = false;
                }

                fo.isStatus = Convert.ToBoolean(xmlN.SelectSingleNode("IsStatus").InnerText);
                fo.signalIndex = Convert.ToInt32(xmlN.SelectSingleNode("SignalIndex").InnerText);

                _fjObjects.Add(fo);
                objectsCount += 1;
            }
        }

        /// <summary>
        /// Replaces _airUnits with the units found under AirUnits. Every attribute except IsManual
        /// is required, and IsManual defaults to false when absent.
        /// </summary>
        internal void ParseFJUnits(XmlNode auxNode)
        {
            if (auxNode == null) return;
            XmlNodeList XmlNl = auxNode.SelectNodes("Unit");
            _airUnits = new List<AirUnit>();
            foreach (XmlNode xmlN in XmlNl)
            {
                AirUnit tempAirUnit = new AirUnit();

                tempAirUnit.isIndoor = Convert.ToBoolean(xmlN.Attributes["IsIndoor"].Value);
                tempAirUnit.refrigID = Convert.ToInt32(xmlN.Attributes["Refrigerant"].Value);
                tempAirUnit.unitID = Convert.ToInt32(xmlN.Attributes["UnitID"].Value);
                tempAirUnit.description = xmlN.Attributes["Description"].Value.ToString();
                tempAirUnit.enabled = Convert.ToBoolean(xmlN.Attributes["Enabled"].Value);
                tempAirUnit.isMaster = Convert.ToBoolean(xmlN.Attributes["IsMaster"].Value);
                if (xmlN.Attributes["IsManual"] != null)
                {
                    tempAirUnit.isManual = Convert.ToBoolean(xmlN.Attributes["IsManual"].Value);
                }
                else
                {
                    tempAirUnit.isManual = false;
                }
                tempAirUnit.masterID = Convert.ToInt32(xmlN.Attributes["MasterID"].Value);

                //Load default parameters
                tempAirUnit.extraParameters = defAirUnit.LoadDefaultParams();

                //Load non-default parameters
                XmlNode tempNode = xmlN.SelectSingleNode("ExtraParameters");
                if (tempNode != null)
                {
                    if (tempNode.HasChildNodes == true)
                    {
                        XmlNodeList paramNodes = tempNode.SelectNodes("Param");
                        for (int i = 0; i < paramNodes.Count; i++)
                        {
                            string tempName = paramNodes[i].Attributes["Name"].Value;
                            int tempVal = Convert.ToInt32(paramNodes[i].Attributes["Value"].Value.ToString());
                            // Each saved Param overrides the default entry of the same name
                            // through UpdateParamsArray.
                            tempAirUnit.extraParameters = defAirUnit.UpdateParamsArray(tempAirUnit.extraParameters, tempName, tempVal);
                        }
                    }
                }

                _airUnits.Add(tempAirUnit);
            }
        }

        /// <summary>
        /// Always creates a new defAirUnit with an empty list, even when the node is missing, so
        /// later unit parsing has an object to read from.
        /// </summary>
        internal void ParseDefaultAirUnit(XmlNode auxNode)
        {
            defAirUnit = new DefaultAirUnit();
            defAirUnit.defaultParamArray = new List<AirUnitParam>();

            if (auxNode == null) return;

            XmlNodeList XmlNl = auxNode.SelectNodes("Param");
            foreach (XmlNode xmlN in XmlNl)
            {
                AirUnitParam tempAirUnitParam = new AirUnitParam();
                tempAirUnitParam.paramName = xmlN.Attributes["Name"].Value;
                tempAirUnitParam.value = Convert.ToInt32(xmlN.Attributes["Value"].Value.ToString());
                if (xmlN.Attributes["IsIndoor"] != null)
                {
                    tempAirUnitParam.isIndoor = Convert.ToBoolean(xmlN.Attributes["IsIndoor"].Value);
                }
                else
                {
                    tempAirUnitParam.isIndoor = false;
                }
                
                defAirUnit.defaultParamArray.Add(tempAirUnitParam);
            }
        }

        /// <summary>
        /// Writes one unit as attributes. Extra parameters are saved only when IsNonDefaultParam
        /// reports that they differ from the defaults, and the ExtraParameters element is left out
        /// when no parameter differs.
        /// </summary>
        internal XmlElement CreateAirUnitNode(int i, XmlDocument xDoc)
        {
            XmlElement xe;
            XmlElement xl;

            xe = xDoc.CreateElement("Unit");
            xe.SetAttribute("IsIndoor", _airUnits[i].isIndoor.ToString());
            xe.SetAttribute("Refrigerant", _airUnits[i].refrigID.ToString());
            xe.SetAttribute("UnitID", _airUnits[i].unitID.ToString());
            xe.SetAttribute("Description", _airUnits[i].description);
            xe.SetAttribute("Enabled", _airUnits[i].enabled.ToString());
            xe.SetAttribute("IsMaster", _airUnits[i].isMaster.ToString());
            xe.SetAttribute("IsManual", _airUnits[i].isManual.ToString());
            xe.SetAttribute("MasterID", _airUnits[i].masterID.ToString());

            xl = xDoc.CreateElement("ExtraParameters");
            foreach (AirUnitParam param in _airUnits[i].extraParameters)
            {
                if (defAirUnit.IsNonDefaultParam(param.paramName, param.value))
                {
                    XmlElement xp = xDoc.CreateElement("Param");
                    xp.SetAttribute("Name", param.paramName);
                    xp.SetAttribute("Value", param.value.ToString());
                    xl.AppendChild(xp);
                }
            }
            if (xl.HasChildNodes)
            {
                xe.AppendChild(xl);
            }

            return xe;
        }

        /// <summary>
        /// Writes one signal with the element names ParseFJObjects reads back.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement xe;
            XmlElement xsub;
            string items;

            xe = xDoc.CreateElement("Signal");
            xe.SetAttribute("ID", _fjObjects[i].configID.ToString());

            xsub = xDoc.CreateElement("idxConfig");
            xsub.InnerText = _fjObjects[i].configID.ToString();
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("idxExternal");
            xsub.InnerText = _fjObjects[i].configID.ToString();
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("IdxOperations");
            items = "";
            // Example: operations with ids 4 (inverted) and 7 (not inverted) produce "4,1;7,0",
            // with no trailing separator.
            for (int j = 0; j < _fjObjects[i].operationIDs.Count; j++)
            {
                items += _fjObjects[i].operationIDs[j].id.ToString();
                if (_fjObjects[i].operationIDs[j].isInverted == true)
                {
                    items += ",1";
                }
                else
                {
                    items += ",0";
                }
                if (j != (_fjObjects[i].operationIDs.Count - 1))
                {
                    items += ";";
                }
            }
            xsub.InnerText = items;
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("IdxFilters");
            items = "";
            for (int j = 0; j < _fjObjects[i].filterIDs.Count; j++)
            {
                items += _fjObjects[i].filterIDs[j].id.ToString();
                if (_fjObjects[i].filterIDs[j].isInverted == true)
                {
                    items += ",1";
                }
                else
                {
                    items += ",0";
                }
                if (j != (_fjObjects[i].filterIDs.Count - 1))
                {
                    items += ";";
                }
            }
            xsub.InnerText = items;
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("UnitIndex");
            xsub.InnerText = _fjObjects[i].airUnitID.ToString();
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("Virtual");
            xsub.SetAttribute("Status", _fjObjects[i].isVirtual.ToString());
            xsub.SetAttribute("Fixed", _fjObjects[i].isFixed.ToString());
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("IsStatus");
            xsub.InnerText = _fjObjects[i].isStatus.ToString();
            xe.AppendChild(xsub);

            xsub = xDoc.CreateElement("SignalIndex");
            xsub.InnerText = _fjObjects[i].signalIndex.ToString();
            xe.AppendChild(xsub);
            
            return xe;
        }

        /// <summary>
        /// Appends a new object with empty filter and operation lists and conversionID 255. The int
        /// arguments are cast to short, so values outside that range wrap. objectsCount is not
        /// changed.
        /// </summary>
        public void CreateFujitsuObject(int idxConfig, int idxExternal, int deviceIndex, bool isVirtual, bool isFixed, bool isStatus, int signalIndex, bool isIndoorSignal)
        {
            FJObject fo = new FJObject();
            fo.configID = (short)idxConfig;
            fo.externalID = (short)idxExternal;
            fo.airUnitID = deviceIndex;
            fo.isIndoorSignal = isIndoorSignal;
            fo.filterIDs = new List<ConversionID>();
            fo.operationIDs = new List<ConversionID>();
            fo.conversionID = 255;
            fo.isVirtual = isVirtual;
            fo.isFixed = isFixed;
            fo.isStatus = isStatus;
            fo.signalIndex = signalIndex;
            _fjObjects.Add(fo);
        }

        /// <summary>
        /// Fills a grid row for object i. The header shows the zero-based configID and the index
        /// cell shows configID + 1; for example configID 0 shows as "0" in the header and "1" in
        /// the cell. ExtractObjectInfoFromRow subtracts the 1 again.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell tempCell = new DataGridViewTextBoxCell();
            DataGridViewRowHeaderCell headerCell1;

            headerCell1 = row.HeaderCell;
            headerCell1.Value = _fjObjects[i].configID.ToString();

            //Index
            tempCell.Value = (_fjObjects[i].configID + 1).ToString();
            tempCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;

            //AirUnit
            tempCell = new DataGridViewTextBoxCell();
            // The device cell text comes from JalvirixFJ.GetStringFromAirUnitIndex, the
            // counterpart of GetAirUnitIndexFromString in ExtractObjectInfoFromRow.
            tempCell.Value = JalvirixFJ.GetStringFromAirUnitIndex(_fjObjects[i].airUnitID, _airUnits);
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;
        }

        /// <summary>
        /// Returns the same row object it was given and leaves isCorrect as passed in.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            int ExternalID = Convert.ToInt32(oldDataRow.Cells[COL_INDEX].Value);

            DataGridViewRow dataRow = oldDataRow;
            if (indexChanged < columnsCount && indexChanged > 0)
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    string Device = (string)oldDataRow.Cells[indexChanged].Value;
                }
            }
            return dataRow;
        }

        /// <summary>
        /// Returns false only when airUnitID points at an existing unit whose enabled flag is
        /// false. An ID of 255, a negative ID or an ID past the end of _airUnits counts as enabled.
        /// </summary>
        internal Boolean IsEnabledDevice(FJObject fjObject)
        {
            if (fjObject.airUnitID == 255)
            {
                return true;
            }

            if (fjObject.airUnitID < 0 || fjObject.airUnitID >= _airUnits.Count)
            {
                return true;
            }

            if (_airUnits[fjObject.airUnitID].enabled == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes back the object already stored at rowIndex, so edits made in the grid are not
        /// copied into _fjObjects.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            FJObject fjo = _fjObjects[rowIndex];        // Get reference to point to list item

            //Nothing should have changed

            _fjObjects[rowIndex] = fjo;
        }

        /// <summary>
        /// Returns the object's isStatus flag.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_fjObjects[index].isStatus == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds increment to the configID of every object after position offset and sets externalID
        /// to the same new value. Example: offset 2 and increment 1 turn configIDs 3 and 4 at
        /// positions 3 and 4 into 4 and 5. A negative increment shifts them down.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            int tempIdx = 0;

            for (int i = offset + 1; i < _fjObjects.Count; i++)
            {
                tempIdx = _fjObjects[i].configID + increment;
                FJObject temp = _fjObjects[i];
                temp.configID = (short)tempIdx;
                temp.externalID = (short)tempIdx;
                _fjObjects[i] = temp;
            }
        }

        /// <summary>
        /// Rebuilds an object from a grid row by turning the one-based index back into a zero-based
        /// configID ("5" becomes 4) and the device text back into a unit index. The result is
        /// always fixed, virtual only when isError is true, and starts with empty filter and
        /// operation lists.
        /// </summary>
        internal FJObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            FJObject tempFujitsuObject = new FJObject();
            tempFujitsuObject.configID = (short)(Convert.ToInt32(row.Cells[COL_INDEX + offsetColumn].Value.ToString()) - 1);
            tempFujitsuObject.airUnitID = JalvirixFJ.GetAirUnitIndexFromString(row.Cells[COL_DEVICE + offsetColumn].Value.ToString(), _airUnits);
            tempFujitsuObject.isFixed = true;
            tempFujitsuObject.isVirtual = isError;
            tempFujitsuObject.filterIDs = new List<ConversionID>();
            tempFujitsuObject.operationIDs = new List<ConversionID>();
            return tempFujitsuObject;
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
        /// Only the device column is added, since the index column is created hidden.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_DEVICE + offset);
        }

        internal Boolean CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Virtual objects are returned as they are. Any other object is replaced by the first
        /// enabled object with the same configID, or null when List.Find finds none.
        /// </summary>
        internal FJObject GetSortedObject(FJObject fjObject)
        {
            if (fjObject.isVirtual == true)
            {
                return fjObject;
            }
            return _enabledFJObjects.Find(x => x.configID == fjObject.configID);
        }

        /// <summary>
        /// Only the index column sorts numerically; every other column returns false.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_INDEX)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts every value and returns an empty message.
        /// </summary>
        public override Boolean CheckAllowedValue(int columnIndex, Object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
