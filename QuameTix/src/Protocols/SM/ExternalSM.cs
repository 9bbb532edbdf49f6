/*
 * Holds the configuration of one external bus protocol: serial settings, a list of indoor units
 * with their outdoor addresses, and a list of signals. It converts that configuration between the
 * signal grid, the project XML, a tagged binary node tree and text value lines. ParseProtocolXML
 * fills the settings, _unitList and _smObjects, and GetXMLProtocol writes the same elements back.
 * Before the binary build or any value line, _enabledSMObjects must hold a list and
 * MountUnitsArray must run, because MountUnitsArray fills _enabledUnitList, _enabledOUUnits and
 * idxAddressingErr. CreateExternalXBLNode then writes the settings, the outdoor list and the
 * indoor list, and the value-line methods translate between configIDs and bus addresses through
 * those same enabled lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Properties;
using SelroTor;

namespace QuameTix.Protocols.SM
{
    public class ExternalSM : ExternalProtocol
    {
        private readonly string _myTabName = "Samsung NASA";
        private readonly string _myPrefix = "SM";

        public int maxObjects = -1; //Max object number. -1 for unlimited
        public int maxUnits = -1; //Max unit number. -1 for unlimited

        public const int MAX_STRING_LENGTH = 128;
        
        /// <summary>
        /// Column positions inside this protocol's part of a grid row. They follow the order of
        /// GetExternalCols and the order in which PopulateRow appends cells. GetVisibleColumns and
        /// ExtractObjectInfoFromRow add a caller-supplied offset to them.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_UNIT = 1;
        public int COL_IU = 2;
        public int COL_OU = 3;

        /// <summary>
        /// Upper bound for the changed-column index in CheckThisRow; only columns 1 to columnsCount
        /// - 1 are read there.
        /// </summary>
        public int columnsCount = 4;

        /// <summary>
        /// Created by the constructor when initializeForm is true, and replaced by a new form on
        /// every GetMyForm call.
        /// </summary>
        private frmExternalSM _myForm;

        /// <summary>
        /// Every configured unit in XML order, enabled or not. PopulateRow indexes this list
        /// directly with SMObject.unitID.
        /// </summary>
        public List<SMUnit> _unitList = null;
        /// <summary>
        /// Every signal, in the order used as the row index by PopulateRow, SaveThisRow,
        /// GetWriteEnabled and CreateObjectNode.
        /// </summary>
        public List<SMObject> _smObjects = null;
        public int objectsCount = 0;

        //helper arrays
        public List<SMUnit> _enabledUnitList = null;
        /// <summary>
        /// One entry per distinct outdoor address referenced by an enabled unit. An entry's
        /// position is the outdoor link index written into the indoor list and used in value-line
        /// addresses.
        /// </summary>
        public List<SM_OUUnit> _enabledOUUnits = null;
        /// <summary>
        /// Starts null and is not filled in this class. MountUnitsArray, the binary build and every
        /// value-line method read it.
        /// </summary>
        public List<SMObject> _enabledSMObjects = null;
        public List<SMObject> _smObjectsForRestore = null;

        //column definition
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_unit;
        private DataGridViewColumn ch_iu;
        private DataGridViewColumn ch_ou;

        /// <summary>
        /// Serial and polling settings. They are read in ParseProtocolXML and written both to XML
        /// in GetXMLProtocol and to the binary tree in CreateExternalXBLNode.
        /// </summary>
        public bool isRS485;
        public int baudrate;
        public int dataBits;
        public int parity;
        public int pollingPeriod;
        public int toutResponse;
        public int trackPeriod;
        public int toutRspInCheck;
        public int maxMissingRspPerUnit;
        /// <summary>
        /// ExternalID of the global addressing-error signal, or -1 when there is none.
        /// MountUnitsArray sets it, and it is not stored in XML.
        /// </summary>
        public int idxAddressingErr;

        /// <summary>
        /// Builds the editing form only when initializeForm is true, so an instance can also be
        /// used without a UI. The four lists created here start empty, while _enabledSMObjects and
        /// _smObjectsForRestore stay null.
        /// </summary>
        public ExternalSM(bool initializeForm = true) : base()
        {
            if (initializeForm)
            {
                _myForm = new frmExternalSM();
            }
            _smObjects = new List<SMObject>();
            _unitList = new List<SMUnit>();
            _enabledOUUnits = new List<SM_OUUnit>();
            _enabledUnitList = new List<SMUnit>();
            InitializeDataColumns();
        }

        public override Form GetMyForm()
        {
            // Each call makes a fresh form and drops the reference to any earlier one.
            _myForm = new frmExternalSM();
            return _myForm;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            // The order must match COL_INDEX, COL_UNIT, COL_IU and COL_OU.
            return new List<DataGridViewColumn> { ch_index, ch_unit, ch_iu, ch_ou };
        }

        public void InitializeDataColumns()
        {
            // All four columns share this one text-box cell template.
            var temp = new DataGridViewTextBoxCell();
            ch_index = new DataGridViewColumn();
            ch_index.Name = Resources.sm_index;
            // Only the index column is read-only and hidden, and only it has a uint value type;
            // the other three hold text.
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = temp;
            ch_index.ToolTipText = Resources.sm_indexTooltip;

            ch_unit = new DataGridViewColumn();
            ch_unit.Name = Resources.sm_unit;
            ch_unit.Width = 95;
            ch_unit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unit.Visible = true;
            ch_unit.CellTemplate = temp;
            ch_unit.ToolTipText = Resources.sm_unitTooltip;

            ch_iu = new DataGridViewColumn();
            ch_iu.Name = Resources.sm_iu;
            ch_iu.Width = 95;
            ch_iu.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_iu.Visible = true;
            ch_iu.CellTemplate = temp;
            ch_iu.ToolTipText = Resources.sm_IUTooltip;

            ch_ou = new DataGridViewColumn();
            ch_ou.Name = Resources.sm_ou;
            ch_ou.Width = 95;
            ch_ou.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ou.Visible = true;
            ch_ou.CellTemplate = temp;
            ch_ou.ToolTipText = Resources.sm_OUTooltip;
        }

        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // Every Excel row is accepted with an empty message.
            errorMessage = "";
            return RowValidation.OK;
        }
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {   //External Object
                // The container node is filled in a fixed order: serial and polling settings, the
                // optional addressing-error index, the outdoor list, then the indoor list.
                externalNode = new XblNode((int)XBLParser.XblExternalTags.MODBUS_ID, 0, null, true);
                //is RS485 check
                var tempValue = BitConverter.GetBytes(isRS485);
                var tempArray = new byte[] {tempValue[0]};
                var tempNode = new XblNode((uint)XBLParser.XBL_tags.MB_ISRS485, 1, tempArray);
                externalNode.Items.Add(tempNode);
                //Baudrate
                tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudrate));
                tempNode = new XblNode((uint)XBLParser.XBL_tags.MB_BAUDRATE, 4, tempValue);
                externalNode.Items.Add(tempNode);
                //Databits
                tempValue = BitConverter.GetBytes(dataBits);
                tempArray = new byte[] { tempValue[0] };
                tempNode = new XblNode((uint)XBLParser.XBL_tags.MB_DATABIT, 1, tempArray);
                externalNode.Items.Add(tempNode);
                //Parity
                tempValue = BitConverter.GetBytes(parity);
                tempArray = new byte[] { tempValue[0] };
                tempNode = new XblNode((uint)XBLParser.XBL_tags.MB_PARITY, 1, tempArray);
                externalNode.Items.Add(tempNode);
                //Poll Period
                tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)pollingPeriod));
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_POLLPER, 2, tempValue);
                externalNode.Items.Add(tempNode);
                //Respone Timeout
                tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)toutResponse));
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_TOUTRESP, 2, tempValue);
                externalNode.Items.Add(tempNode);
                //Track Period
                tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)trackPeriod));
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_TRACKPER, 2, tempValue);
                externalNode.Items.Add(tempNode);
                //Check Timeout
                tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)toutRspInCheck));
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_TOUTINCHECK, 2, tempValue);
                externalNode.Items.Add(tempNode);
                //Missing Responses
                tempValue = BitConverter.GetBytes(maxMissingRspPerUnit);
                tempArray = new byte[] { tempValue[0] };
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_NUMRETRIES, 1, tempArray);
                externalNode.Items.Add(tempNode);
                //Addressing Error
                if (idxAddressingErr != -1)
                {
                    // ReverseBytes puts the value in big-endian order. A zero high byte is
                    // dropped, so an index below 256 goes out as one byte: 5 becomes {0x05}, and
                    // 300 stays {0x01,0x2C}.
                    tempValue = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)idxAddressingErr));
                    tempArray = new byte[tempValue.Length];
                    Buffer.BlockCopy(tempValue, 0, tempArray, 0, tempValue.Length);
                    if (tempArray[0] == 0)
                    {
                        tempArray[0] = tempArray[1];
                        Array.Resize(ref tempArray, 1);
                    }
                    tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_ADDRERR, (uint)tempArray.Length, tempArray);
                    externalNode.Items.Add(tempNode);
                }
                // OUs
                var nodeOUnits = CreateOUnitsNode();
                
                if (nodeOUnits != null)
                {
                    externalNode.Items.Add(nodeOUnits);
                }
                // IUs
                var nodeIUnits = CreateIUnitsNode();
                if(nodeIUnits != null)
                {
                    externalNode.Items.Add(nodeIUnits);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception during the build, including one caused by a helper list that is
                // still null, is logged and reported as a false return with a null node.
                JalvirixLog.WriteError(e);
                externalNode = null;
                messageError = Resources.error_createExternalXBLNode;
                return false;
            }
        }
        /// <summary>
        /// Fills the helper lists used for the binary build and for live values. It only appends,
        /// so calling it twice gives duplicate entries. _enabledSMObjects must already be set, or
        /// the FindIndex calls throw.
        /// </summary>
        internal void MountUnitsArray()
        {
            // This pass keeps _unitList order, so a unit's position here is the relative unit
            // index used in value lines. ParseExternalChangeOfValue maps that position back to
            // idx.
            foreach (var unit in _unitList)
            {
                if (unit.enabled)
                {
                    _enabledUnitList.Add(unit);
                }
            }

            foreach (var unit in _unitList)
            {
                if (unit.enabled)
                {
                    // Each outdoor address gets one entry, in the order units first reference it.
                    // That position becomes the outdoor link index written for indoor units.
                    if (unit.outdoorUnit != -1 &&
                        _enabledOUUnits.FindIndex(x => x.address == unit.outdoorUnit) == -1)
                    {
                        var ou = new SM_OUUnit();
                        ou.address = unit.outdoorUnit;
                        // An outdoor unit's comm-error signal is the enabled signal with no unit
                        // (unitID -1) and OUid equal to that address.
                        var index = _enabledSMObjects.FindIndex(x => x.unitID == -1 && x.OUid == unit.outdoorUnit);
                        // Without a matching signal, idxCommErr is -1, and CreateOUnitsNode then
                        // leaves out SM_IDXERR for this outdoor unit.
                        if (index != -1)
                        {
                            ou.idxCommErr = _enabledSMObjects[index].externalID;
                        }
                        else
                        {
                            ou.idxCommErr = -1;
                        }
                        _enabledOUUnits.Add(ou);
                    }
                }
            }
            //Addressing error
            var idxAddrErr = _enabledSMObjects.FindIndex(x => x.unitID == -1 && x.signalIndex == 0 &&
                                                                    x.OUid == -1);
            if (idxAddrErr != -1)
            {
                idxAddressingErr = _enabledSMObjects[idxAddrErr].externalID;
            }
            else
            {
                idxAddressingErr = -1;
            }
        }
        private XblNode CreateOUnitsNode()
        {
            // A node is always returned. When there are no outdoor units it holds an empty array.
            var node = new XblNode((uint)XBLParser.XBL_tags.SM_OULIST, 0, null, true);
            var array = new XblArray((uint)XBLParser.XBL_tags.SM_OU, 0, null, true, _enabledOUUnits.Count);
            byte[] tempArray;
            XblNode tempNode;
            for (int i = 0; i < _enabledOUUnits.Count; i++)
            {
                array.items[i] = new List<XblElement>();

                tempArray = new byte[sizeof(byte)];
                // Only the low byte of the address is written, so 0x12 becomes {0x12}.
                tempArray[0] = BitConverter.GetBytes(_enabledOUUnits[i].address)[0];
                tempNode = new XblNode((uint)XBLParser.XBL_tags.MB_ADDRESS, (uint)tempArray.Length, tempArray);
                array.items[i].Add(tempNode);

                if (_enabledOUUnits[i].idxCommErr != -1)
                {
                    // Same shortening as the addressing-error index: an index below 256 is written
                    // as one byte.
                    tempArray = BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledOUUnits[i].idxCommErr));
                    var tempArray2 = new byte[2];
                    Buffer.BlockCopy(tempArray, 0, tempArray2, 0, 2);
                    if (tempArray2[0] == 0)
                    {
                        tempArray2[0] = tempArray2[1];
                        Array.Resize(ref tempArray2, 1);
                    }
                    tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_IDXERR, (uint)tempArray2.Length, tempArray2);
                    array.items[i].Add(tempNode);
                }
                // Called after each element's children are added, so the recorded length includes
                // the optional error index.
                XBLParser.UpdateArrayLenghtAndData(ref array, i);
            }
            node.Items.Add(array);
            return node;
        }

        private XblNode CreateIUnitsNode()
        {
            var node = new XblNode((uint)XBLParser.XBL_tags.SM_IULIST, 0, null, true);
            // This filters _unitList again in the same order as _enabledUnitList, so indoor
            // element i matches relative unit index i.
            var enabledUnits = _unitList.Where(x => x.enabled).ToList();
            var array = new XblArray((uint)XBLParser.XBL_tags.SM_IU, 0, null, true, enabledUnits.Count);
            byte[] tempArray;
            XblNode tempNode;
            for (int i = 0; i < enabledUnits.Count; i++)
            {
                array.items[i] = new List<XblElement>();

                //Unit Type
                tempArray = new byte[1];
                // The unit type's enum value is written as a single byte.
                tempArray[0] = BitConverter.GetBytes((int)enabledUnits[i].type)[0];
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_TYPE, (uint)tempArray.Length, tempArray);
                array.items[i].Add(tempNode);
                //Outdoor Unit Link
                var idxOU = _enabledOUUnits.FindIndex(x => x.address == enabledUnits[i].outdoorUnit);
                tempArray = BitConverter.GetBytes(idxOU);
                tempArray = new byte[] { tempArray[0] };
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_OUUNIT, (uint)tempArray.Length, tempArray);
                
                array.items[i].Add(tempNode);

                //Indoor Unit
                tempArray = BitConverter.GetBytes(enabledUnits[i].indoorUnit);
                tempArray = new byte[] { tempArray[0] };
                tempNode = new XblNode((uint)XBLParser.XBL_tags.SM_IUUNIT, (uint)tempArray.Length, tempArray);
                array.items[i].Add(tempNode);
                //External IDs
                var extIDsnode = CreateExternalIDsNode(i, enabledUnits);
                if (extIDsnode != null)
                {
                    array.items[i].Add(extIDsnode);
                }
                //Conversions
                var convIDsnode = CreateConversionsNode(i, enabledUnits);
                if (convIDsnode != null)
                {
                    array.items[i].Add(convIDsnode);
                }
                //Temp sensor
                var optFlagsNode = CreateOptFlagsNode(enabledUnits[i]);
                if (optFlagsNode != null)
                {
                    array.items[i].Add(optFlagsNode);
                }

                XBLParser.UpdateArrayLenghtAndData(ref array, i);
            }
            node.Items.Add(array);
            return node;
        }

        /// <summary>
        /// Emitted only for EHS units with the temperature sensor enabled. The reversed two-byte
        /// array becomes {0x00,0x01}.
        /// </summary>
        private XblNode CreateOptFlagsNode(SMUnit unit)
        {
            var array = new byte[2];
            if (unit.tempSensor == SmTempSensor.ENABLED && unit.type == SmUnitType.EHS)
            {
                array[0] = 0x01;
            }
            else
            {
                return null;
            }
            Array.Reverse(array);

            return new XblNode((uint)XBLParser.XBL_tags.SM_OPTFLAGS, (uint)array.Length, array);
        }

        private XblNode CreateConversionsNode(int unitIdx, List<SMUnit> enabledUnits)
        {
            // Signals are sorted by signalIndex. When several map to the same node number, only
            // the first keeps its value.
            var signals = _enabledSMObjects.Where(x => x.unitID == enabledUnits[unitIdx].idx && x.isStatus).ToList();
            signals = signals.OrderBy(x => x.signalIndex).ToList();
            var node = new XblNode((uint)XBLParser.XBL_tags.SM_CONV_ID, 0, null, true);
            for (int i = 0; i < signals.Count; i++)
            {
                // 255 means no conversion. SMObjects built here and loaded from XML always get
                // 255, so this node stays empty unless something else sets conversionID.
                if (signals[i].conversionID != 255)
                {
                    // Only the low byte of conversionID is kept.
                    var tempValue = new byte[] { BitConverter.GetBytes(signals[i].conversionID)[0] };
                    var cleanIndex = JalvirixSM.GetSignalNodeNumber(signals[i].signalIndex);
                    bool valExists = false;
                    foreach (var nd in node.Items)
                    {
                        if (((XblNode)nd).tagId == cleanIndex)
                        {
                            valExists = true;
                            break;
                        }
                    }
                    if (!valExists)
                    {
                        var tempNode = new XblNode((uint)cleanIndex,
                            (uint)tempValue.Length, tempValue);
                        node.Items.Add(tempNode);
                    }

                    // The node's length is recomputed after each accepted value, so its size is
                    // correct whenever the loop ends.
                    XBLParser.UpdateNodeLenghtAndData(ref node);
                }
            }
            // An empty node is returned as null so that no empty element is written.
            if (node.Items.Count == 0)
            {
                return null;
            }
            return node;
        }

        private XblNode CreateExternalIDsNode(int i, List<SMUnit> enabledUnits)
        {
            // This uses the same selection and ordering as CreateConversionsNode: the unit's
            // status signals sorted by signalIndex.
            var signals = _enabledSMObjects.Where(x => x.unitID == enabledUnits[i].idx && x.isStatus).ToList();
            signals = signals.OrderBy(x => x.signalIndex).ToList();
            // A unit with no status signals writes no external-ID node.
            if (signals.Count == 0)
            {
                return null;
            }

            var node = new XblNode((uint)XBLParser.XBL_tags.SM_IDXS, 0, null, true);
            for (int j = 0; j < signals.Count; j++)
            {
                // Each child is tagged with the signal's node number and holds that signal's
                // external-ID bytes, formatted according to useLinkTable.
                var tempValue = JalvirixBinaryOps.GetExternalIdBytes(signals[j].externalID, signals[j].useLinkTable);
                var cleanIndex = JalvirixSM.GetSignalNodeNumber(signals[j].signalIndex);
                // Signals that share a node number keep only the first one, which is the one with
                // the lowest signalIndex.
                bool valExists = false;
                foreach (var nd in node.Items)
                {
                    if (((XblNode) nd).tagId == cleanIndex)
                    {
                        valExists = true;
                        break;
                    }
                }
                if (!valExists)
                {
                    var tempNode = new XblNode((uint) cleanIndex, (uint) tempValue.Length, tempValue);
                    node.Items.Add(tempNode);
                }

                XBLParser.UpdateNodeLenghtAndData(ref node);
            }
            if (node.Items.Count == 0)
            {
                return null;
            }
            return node;
        }
        internal void ParseProtocolXML(XmlNode node)
        {
            // Each settings element is required, and a missing one makes InnerText throw on null.
            // Boolean text must be "True" or "False", which is what GetXMLProtocol writes.
            isRS485 = Convert.ToBoolean(node.SelectSingleNode("RS485").InnerText);
            baudrate = Convert.ToInt32(node.SelectSingleNode("Baudrate").InnerText);
            dataBits = Convert.ToInt32(node.SelectSingleNode("DataBits").InnerText);
            parity = Convert.ToInt32(node.SelectSingleNode("Parity").InnerText);
            pollingPeriod = Convert.ToInt32(node.SelectSingleNode("PollPeriod").InnerText);
            toutResponse = Convert.ToInt32(node.SelectSingleNode("TimeoutResponse").InnerText);
            trackPeriod = Convert.ToInt32(node.SelectSingleNode("TrackPeriod").InnerText);
            toutRspInCheck = Convert.ToInt32(node.SelectSingleNode("TimeoutRspInCheck").InnerText);
            maxMissingRspPerUnit = Convert.ToInt32(node.SelectSingleNode("MaxMissingRspPerUnit").InnerText);

            var auxNode = node.SelectSingleNode("UnitsList");
            // The unit list is replaced, while signals are appended to the existing _smObjects.
            // Parsing into a populated instance therefore keeps the old signals.
            _unitList = ParseUnits(auxNode);

            auxNode = node.SelectSingleNode("Signals");
            ParseSMObjects(auxNode);
        }

        private void ParseSMObjects(XmlNode auxNode)
        {
            if (auxNode == null)
                return;
            var nodes = auxNode.SelectNodes("Signal");
            foreach (XmlNode itemNode in nodes)
            {
                var smObject = new SMObject();

                // These fields are parsed as Int16, so text outside the short range throws
                // OverflowException.
                smObject.configID = Convert.ToInt16(itemNode.SelectSingleNode("idxConfig").InnerText);
                smObject.externalID = Convert.ToInt16(itemNode.SelectSingleNode("idxExternal").InnerText);
                // Filters and operations use the "index,inverted" pairs joined by ';' that
                // CreateObjectNode writes.
                smObject.filterIDs =
                    JalvirixConversion.ParseConversionIDs(itemNode.SelectSingleNode("IdxFilters").InnerText);
                smObject.operationIDs =
                    JalvirixConversion.ParseConversionIDs(itemNode.SelectSingleNode("IdxOperations").InnerText);
                // Conversion IDs are not kept in the XML and always restart at 255.
                smObject.conversionID = 255;
                smObject.unitID = Convert.ToInt16(itemNode.SelectSingleNode("UnitIndex").InnerText);
                smObject.OUid = Convert.ToInt16(itemNode.SelectSingleNode("OUIndex").InnerText);
                smObject.isStatus = Convert.ToBoolean(itemNode.SelectSingleNode("IsStatus").InnerText);
                smObject.signalIndex = Convert.ToInt32(itemNode.SelectSingleNode("SignalIndex").InnerText);
                smObject.signalSpecIndex = Convert.ToInt32(itemNode.SelectSingleNode("SignalSpecIndex").InnerText);
                // Older files may lack the Virtual element; both flags then default to false.
                var aux = itemNode.SelectSingleNode("Virtual");
                if (aux != null)
                {
                    // When the Virtual element exists, both its Status and Fixed attributes are
                    // required.
                    smObject.isVirtual = Convert.ToBoolean(aux.Attributes["Status"].Value);
                    smObject.isFixed = Convert.ToBoolean(aux.Attributes["Fixed"].Value);
                }
                else
                {
                    smObject.isVirtual = false;
                    smObject.isFixed = false;
                }

                _smObjects.Add(smObject);
                // objectsCount is only counted up here and is never reset by a reload.
                objectsCount++;
            }
        }

        private List<SMUnit> ParseUnits(XmlNode auxNode)
        {
            List<SMUnit> smUnits = new List<SMUnit>();

            // auxNode is not null-checked, so a file without UnitsList throws here, unlike
            // Signals.
            var nodes = auxNode.SelectNodes("Unit");
            foreach (XmlNode unitNode in nodes)
            {
                var unit = new SMUnit();
                // Every attribute except TempSensor is required. The Type number is cast to the
                // enum without a range check.
                unit.idx = Convert.ToInt32(unitNode.Attributes["Index"].Value);
                unit.enabled = Convert.ToBoolean(unitNode.Attributes["Enabled"].Value);
                unit.description = unitNode.Attributes["Description"].Value;
                unit.type = (SmUnitType) Convert.ToInt32(unitNode.Attributes["Type"].Value);
                unit.indoorUnit = Convert.ToInt32(unitNode.Attributes["IndoorUnit"].Value);
                unit.outdoorUnit = Convert.ToInt32(unitNode.Attributes["OutdoorUnit"].Value);
                // TempSensor is optional and defaults to 0 when missing.
                unit.tempSensor = (SmTempSensor)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(unitNode, "TempSensor", "0"));

                smUnits.Add(unit);
            }
            return smUnits;
        }

        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            // Element names and their order mirror what ParseProtocolXML reads. The given node is
            // filled and returned, not copied.
            var elem = xDoc.CreateElement("RS485");
            elem.InnerText = isRS485.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("Baudrate");
            elem.InnerText = baudrate.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("DataBits");
            elem.InnerText = dataBits.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("Parity");
            elem.InnerText = parity.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("PollPeriod");
            elem.InnerText = pollingPeriod.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("TimeoutResponse");
            elem.InnerText = toutResponse.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("TrackPeriod");
            elem.InnerText = trackPeriod.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("TimeoutRspInCheck");
            elem.InnerText = toutRspInCheck.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("MaxMissingRspPerUnit");
            elem.InnerText = maxMissingRspPerUnit.ToString();
            node.AppendChild(elem);

            elem = xDoc.CreateElement("UnitsList");
            XmlElement child;
            // Every unit is written, enabled or not, in list order.
            for (int i = 0; i < _unitList.Count; i++)
            {
                child = CreateUnitsNode(i, xDoc);
                elem.AppendChild(child);
            }
            node.AppendChild(elem);

            elem = xDoc.CreateElement("Signals");
            // Every signal is written in list order. conversionID and useLinkTable are not among
            // the saved fields.
            for (int i = 0; i < _smObjects.Count; i++)
            {
                child = CreateObjectNode(i, xDoc);
                elem.AppendChild(child);
            }
            node.AppendChild(elem);

            return node;
        }

        private XmlElement CreateUnitsNode(int i, XmlDocument xDoc)
        {
            var childElement = xDoc.CreateElement("Unit");

            // Attribute names must match what ParseUnits reads back.
            childElement.SetAttribute("Index", _unitList[i].idx.ToString());
            childElement.SetAttribute("Enabled", _unitList[i].enabled.ToString());
            childElement.SetAttribute("Description", _unitList[i].description.ToString());
            childElement.SetAttribute("Type", ((int)_unitList[i].type).ToString());
            childElement.SetAttribute("IndoorUnit", _unitList[i].indoorUnit.ToString());
            childElement.SetAttribute("OutdoorUnit", _unitList[i].outdoorUnit.ToString());
            childElement.SetAttribute("TempSensor", ((int)_unitList[i].tempSensor).ToString());

            return childElement;
        }

        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            var childElement = xDoc.CreateElement("Signal");                            //Signal node
            // The ID attribute repeats configID; ParseSMObjects reads idxConfig instead and
            // ignores this attribute.
            childElement.SetAttribute("ID", _smObjects[i].configID.ToString());
            var childElement2 = xDoc.CreateElement("idxConfig");                        //Config node
            childElement2.InnerText = _smObjects[i].configID.ToString();
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("idxExternal");                          //External node
            childElement2.InnerText = _smObjects[i].externalID.ToString();
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("IdxOperations");
            // Conversions are stored as "index,inverted" pairs joined by ';', for example
            // "3,1;7,0".
            string temp = "";   
            // No separator follows the last pair, and an empty list gives empty text.
            for (int j = 0; j < _smObjects[i].operationIDs.Count; j++)                   //Operations node
            {
                temp += _smObjects[i].operationIDs[j].ConversionIndex.ToString();
                if (_smObjects[i].operationIDs[j].IsInverted)
                {
                    temp += ",1";
                }
                else
                {
                    temp += ",0";
                }
                if (j != _smObjects[i].operationIDs.Count - 1)
                {
                    temp += ";";
                }
            }
            childElement2.InnerText = temp;
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("IdxFilters");                   
            temp = "";
            // Filters use the same pair format as operations.
            for (int j = 0; j < _smObjects[i].filterIDs.Count; j++)                      //Filters node
            {
                temp += _smObjects[i].filterIDs[j].ConversionIndex.ToString();
                if (_smObjects[i].filterIDs[j].IsInverted)
                {
                    temp += ",1";
                }
                else
                {
                    temp += ",0";
                }
                if (j != _smObjects[i].filterIDs.Count - 1)
                {
                    temp += ";";
                }
            }
            childElement2.InnerText = temp;
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("UnitIndex");
            childElement2.InnerText = _smObjects[i].unitID.ToString();                  //Unit index node
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("OUIndex");
            childElement2.InnerText = _smObjects[i].OUid.ToString();                  //OU index node
            childElement.AppendChild(childElement2);
            // The Virtual element is always written, so files saved here always carry both flags.
            childElement2 = xDoc.CreateElement("Virtual");
            childElement2.SetAttribute("Status", _smObjects[i].isVirtual.ToString());   //isVirtual node
            childElement2.SetAttribute("Fixed", _smObjects[i].isFixed.ToString());      //isFixed attribute
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("IsStatus");                             
            childElement2.InnerText = _smObjects[i].isStatus.ToString();                //isStatus node
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("SignalIndex");                          
            childElement2.InnerText = _smObjects[i].signalIndex.ToString();             //Signal index node
            childElement.AppendChild(childElement2);
            childElement2 = xDoc.CreateElement("SignalSpecIndex");
            childElement2.InnerText = _smObjects[i].signalSpecIndex.ToString();             //Signal spec index node
            childElement.AppendChild(childElement2);
            return childElement;
        }
        /// <summary>
        /// A conversionID of -1 means none. Otherwise it becomes the single operation entry, and
        /// conversionID is left at 255.
        /// </summary>
        public void CreateSMObject(int idxConfig, int idxExternal, int unitIndex, bool isVirtual, bool isFixed,
            bool isStatus, int signalIndex, int signalSpecIndex, int ouIndex = -1, int conversionID = -1,
            bool conversionInverted = false)
        {
            var SMObject = new SMObject();
            // The config and external indexes are cast to short, keeping only their low 16 bits.
            SMObject.configID = (short)idxConfig;
            SMObject.externalID = (short)idxExternal;
            SMObject.unitID = unitIndex;
            SMObject.OUid = ouIndex;
            SMObject.filterIDs = new List<ConversionId>();
            SMObject.operationIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                ConversionId cid = new ConversionId();
                cid.ConversionIndex = (short)conversionID;
                cid.IsInverted = conversionInverted;
                SMObject.operationIDs.Add(cid);
            }
            SMObject.conversionID = 255;
            SMObject.isVirtual = isVirtual;
            SMObject.isFixed = isFixed;
            SMObject.isStatus = isStatus;
            SMObject.signalIndex = signalIndex;
            SMObject.signalSpecIndex = signalSpecIndex;
            // The new signal is appended at the end, and no other signal is renumbered; the caller
            // chooses idxConfig.
            _smObjects.Add(SMObject);
        }
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            // The four cells are appended in column order, so the row must start with no cells of
            // this protocol, and every cell ends up read-only.
            var cell = new DataGridViewTextBoxCell();
            row.HeaderCell.Value = _smObjects[i].configID.ToString();
            
            // The grid shows a 1-based index, while the header keeps the 0-based configID.
            cell.Value = (_smObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            // unitID is used directly as an index into _unitList, so it must equal the unit's list
            // position.
            if (_smObjects[i].unitID == -1)
            {
                cell.Value = "-";
            }
            else
            {
                if (!String.IsNullOrEmpty(_unitList[_smObjects[i].unitID].description))
                {
                    cell.Value = "Unit " + (_smObjects[i].unitID + 1).ToString() + " - " +
                                 _unitList[_smObjects[i].unitID].description;
                }
                else
                {
                    cell.Value = "Unit " + (_smObjects[i].unitID + 1).ToString();
                }
            }
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            // unitID is tested for -1 first, so _unitList is never indexed with -1.
            if (_smObjects[i].unitID == -1 || _unitList[_smObjects[i].unitID].indoorUnit == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = _unitList[_smObjects[i].unitID].indoorUnit.ToString();
            }
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            // A signal bound directly to an outdoor unit shows its own OUid before the unit's
            // outdoor address.
            if (_smObjects[i].OUid != -1)
            {
                cell.Value = _smObjects[i].OUid.ToString();
            }
            else if(_smObjects[i].unitID == -1 || _unitList[_smObjects[i].unitID].outdoorUnit == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = _unitList[_smObjects[i].unitID].outdoorUnit.ToString();
            }
            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The index and the new value are read, but the row is returned unchanged and
            // isCorrect is not modified.
            int index = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);
            string newValue = "";
            if (indexChanged < columnsCount && indexChanged > 0)
            {
                if (dataGridViewRow.Cells[indexChanged].Value != null)
                {
                    newValue = (string)dataGridViewRow.Cells[indexChanged].Value;
                }
            }
            return dataGridViewRow;
        }

        internal bool IsEnabledDevice(SMObject smObject)
        {
            // Every signal counts as belonging to an enabled device.
            return true;

        }
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // A copy of the stored signal is edited and then written back into the list, instead
            // of the stored object being changed in place.
            var oldSmObject = new SMObject(_smObjects[rowIndex]);
            // The index cell is 1-based, so 1 is taken away to get configID.
            oldSmObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            // The unit index comes from the group name shown in the unit column.
            oldSmObject.unitID = JalvirixSM.GetIndexFromGroupName(tempDataRow.Cells[COL_UNIT].Value.ToString());
            // A saved row is always marked fixed and not virtual.
            oldSmObject.isFixed = true;
            oldSmObject.isVirtual = false;
            _smObjects[rowIndex] = oldSmObject;
        }        

        public override bool GetWriteEnabled(int index)
        {
            // Only non-virtual status signals can be written; commands and virtual signals return
            // false.
            if (!_smObjects[index].isVirtual && _smObjects[index].isStatus)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shifts every object after offset by increment, and keeps externalID equal to configID.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // The entry at offset itself is unchanged. With offset 2 and increment 1, entries from
            // position 3 onward move up by one, so configID 7 becomes 8. A negative increment
            // moves them down.
            for (int i = offset + 1; i < _smObjects.Count; i++)
            {
                var newIdx = _smObjects[i].configID + increment;
                var newSM = new SMObject(_smObjects[i]);
                newSM.configID = (short)newIdx;
                newSM.externalID = (short)newIdx;
                _smObjects[i] = newSM;
            }
        }

        internal SMObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            var newObj = new SMObject();
            // configID comes from offsetCfgId, not from the row's index cell.
            newObj.configID = offsetCfgId;
            newObj.externalID = (short)newObj.configID;
            newObj.unitID = JalvirixSM.GetIndexFromGroupName(row.Cells[COL_UNIT + offsetColumn].Value.ToString());
            newObj.isFixed = true;
            newObj.isVirtual = false;
            // Filters and operations are both parsed from the second-to-last cell of the row; the
            // boolean arguments select which list is extracted.
            newObj.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            newObj.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            return newObj;
        }

        internal bool CheckSMParams(out string errorMessage)
        {
            var enabledUnits = 0;
            foreach (var unit in _unitList)
            {
                if (unit.enabled)
                {
                    enabledUnits++;
                }
            }
            // maxUnits of -1 means no limit.
            if(enabledUnits > maxUnits && maxUnits != -1)
            {
                errorMessage = "Max Number of Samsung Air Units reached. Max = " + maxUnits.ToString();
                return false;
            }

            errorMessage = "";
            return true;
        }

        public override String GetTabName()
        {
            return _myTabName;
        }

        /// <summary>
        /// The prefix appears in value lines as "1SM:".
        /// </summary>
        public override string GetPrefix() { return _myPrefix; }

        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            // The index column is left out, matching its Visible = false setting.
            visibleCols.Add(COL_UNIT + offset);
            visibleCols.Add(COL_IU + offset);
            visibleCols.Add(COL_OU + offset);
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Every column allows multiple selection.
            return true;
        }

        /// <summary>
        /// The enabled copy is preferred because it holds the state used for live values.
        /// </summary>
        internal SMObject GetSortedObject(int objConfigID)
        {
            // This returns null when neither list holds the configID. _enabledSMObjects must not
            // be null here.
            if (_enabledSMObjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return _enabledSMObjects.Find(x => x.configID == objConfigID);
            }
            return _smObjects.Find(x => x.configID == objConfigID);
        }

        internal void LoadFormOptions(frmExternalSM externalForm, V6CommObject mComm)
        {
            // The form receives a new list holding the same units, not _unitList itself.
            externalForm.InitializeUnitsArray(_unitList.ToList());
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(maxUnits);

            // autoChangeTable is set only for the FillUnitsTable call and cleared immediately
            // afterwards.
            externalForm.autoChangeTable = true;
            externalForm.FillUnitsTable();
            externalForm.autoChangeTable = false;
        }

        public override bool SortByNumber(int index)
        {
            // The index, indoor and outdoor columns sort as numbers, while the unit column sorts
            // as text.
            if (index == COL_INDEX)
                return true;
            if (index == COL_IU)
                return true;
            if (index == COL_OU)
                return true;
            return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<Object> args = null)
        {
            // Every value is accepted in every column.
            errorMessage = "";
            errorRow = RowValidation.OK;
            return true;
        }

        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, bool useReadDistinction = false)
        {
            // For example, "1SM:2085=21.5;x" gives address 0x2085 and value text "21.5".
            var elements = line.Split('=');
            // Expects lines like "<prefix>:<hex address>=<value>[;comment]"; a line with no ':' or
            // no '=' throws IndexOutOfRangeException.
            var addressPiece = elements[0].Split(':')[1];
            var address = Int32.Parse(addressPiece, System.Globalization.NumberStyles.HexNumber);

            // The address is a bit field: bit 15 is the global flag, bit 14 read, bit 13 the
            // outdoor-unit flag, bits 6-12 the unit index, bits 0-5 the signal index. For example
            // 0x2085 gives sc = 1, unitIndex = 2, signalIndex = 5.
            var gc = (address & 0x008000) >> 15;
            // With useReadDistinction, a set read bit selects the signal whose isStatus is false,
            // and a clear bit selects the status signal.
            var isRead = ((address & 0x004000) >> 14) == 1;
            var sc = (address & 0x002000) >> 13;
            var unitIndex = (address & 0x001FC0) >> 6;
            var signalIndex = address & 0x00003F;

            // The unit index in the line is a position among enabled units; here it is mapped back
            // to the unit's own idx so it matches SMObject.unitID. If it is out of range it stays
            // as received.
            if (gc == 0 && unitIndex != -1 && sc == 0)
            {
                if (_enabledUnitList.Count > unitIndex)
                {
                    unitIndex = _enabledUnitList[unitIndex].idx;
                }
            }

            SMObject tempObj;
            // Global signals are matched by signal index alone, among signals that have neither a
            // unit nor an outdoor unit.
            if (gc != 0)
                tempObj = _enabledSMObjects.Find(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
            else if (sc == 0)
            {
                if(useReadDistinction)
                    tempObj = _enabledSMObjects.Find(x => x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == !isRead);
                else
                    tempObj = _enabledSMObjects.Find(x => x.unitID == unitIndex && x.signalIndex == signalIndex);
            }
            else
            {
                // With sc set, the index points into _enabledOUUnits, so MountUnitsArray must have
                // run first; an index past the list throws.
                var ouIndex = _enabledOUUnits[unitIndex].address;
                tempObj = _enabledSMObjects.Find(x => x.OUid == ouIndex && x.signalIndex == signalIndex);
                
            }//External ID obtained
            // Find returns null when no enabled signal matches, and this line then throws
            // NullReferenceException.
            id = tempObj.configID;

            // A value of "f" is reported as 255.
            if (elements[1] == "f")
                value = 255;
            else
            {
                // Anything after ';' is dropped before parsing.
                var valueWithoutComments = elements[1].Split(';');
                // Parsed with the invariant culture so '.' is the decimal separator whatever the
                // Windows locale is.
                value = float.Parse(valueWithoutComments[0], CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            var resultLine = "";
            // The enabled copy of the signal is preferred, so the relative indexes match the live
            // enabled lists.
            var signal = GetSortedObject(objConfigID);
            var unitRelativeIndex = -1;
            var ouRelativeIndex = -1;

            // A unit link takes precedence over an outdoor link. A global signal keeps -1 for both
            // indexes.
            if (signal.unitID != -1)
            {
                unitRelativeIndex = JalvirixSM.GetRelativeIUIndex(signal, _enabledUnitList);
            }
            else if(signal.OUid != -1)
            {
                ouRelativeIndex = JalvirixSM.GetRelativeOUIndex(signal, _enabledOUUnits);
            }
            
            resultLine = JalvirixSM.CreateSignalViewerLineNoPrefix(signal, value, unitRelativeIndex, ouRelativeIndex);
            if (resultLine == "")
            {
                resultLine = "";
            }
            else
            {
                // An empty line from the helper stays empty, and no prefix is added to it.
                resultLine = "1" + _myPrefix + ":" + resultLine;
            }

            return resultLine;
        }
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            var sm = GetSortedObject(objConfigID);
            // Only status signals are polled, so commands return an empty line.
            if (sm.isStatus == false)  //Only statuses are asked
            {
                return ""; 
            }
            var unitRelativeIndex = -1;
            var ouRelativeIndex = -1;
            if (sm.unitID != -1)
            {
                // This uses the same rule as the update line: the unit index is used when present,
                // otherwise the outdoor index.
                unitRelativeIndex = JalvirixSM.GetRelativeIUIndex(sm, _enabledUnitList);
            }
            else if (sm.OUid != -1)
            {
                ouRelativeIndex = JalvirixSM.GetRelativeOUIndex(sm, _enabledOUUnits);
            }
            //Create Line
            var signalAddress = JalvirixSM.ConstructSMExternalID(sm, unitRelativeIndex, ouRelativeIndex, false);
            // The address is sent as 8 uppercase hex digits, for example 0x2085 becomes
            // "00002085", followed by '?'.
            var result = signalAddress.ToString("X");
            // PadLeft only adds zeros and never shortens, so a hex string longer than 8 digits
            // stays as it is.
            result = result.PadLeft(8, '0');
            result = "1" + _myPrefix + ":" + result + "?";

            return result;
        }
    }
}
