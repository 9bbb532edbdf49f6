/*
 * Holds the air units and signal objects of one external protocol tab and moves them between three
 * forms: project XML, grid rows of the configuration table, and a binary XblNode tree.
 * ParseProtocolXML and GetXMLProtocol read and write matching element names; PopulateRow,
 * CheckThisExcelRow and ExtractObjectInfoFromRow deal with grid rows; CreateExternalXBLNode builds
 * the binary tree. The binary build reads only the enabled lists, so MountUnitsArray must run
 * first: it fills _enabledIndoorUnits and _enabledOutdoorUnits and rewrites each enabled object's
 * airUnitID from a position in _airUnits to a position in the matching enabled list. At run time,
 * ParseFJExternalID maps text lines of the form prefix:hexID=value back to configuration IDs, and
 * query or update lines are built for a given configuration ID.
 */
using SelroTor;
using QuameTix.Properties;
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.FJ
{
    /// <summary>
    /// Grid row i corresponds to _fjObjects[i]: PopulateRow, GetWriteEnabled and IncrementIdxConfig
    /// all index the object list by row position.
    /// </summary>
    public class ExternalFj : ExternalProtocol
    {
        public const int MAX_STRING_LENGTH = 128;

        /// <summary>
        /// CreateExternalXBLNode writes only the lowest byte of this value, so values above 255
        /// lose their upper bits in the binary tree; the XML keeps the full integer.
        /// </summary>
        public int sourceSystem = 200;

        /// <summary>
        /// These column positions match the order in which PopulateRow adds cells and
        /// GetExternalCols returns columns. GetVisibleColumns and ExtractObjectInfoFromRow add an
        /// offset to them when the protocol columns follow other columns in the grid.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_UNITDESC = 1;
        public int COL_REFRIG = 2;
        public int COL_UNITID = 3;
        public int COL_UNITTYPE = 4;

        /// <summary>
        /// Number of protocol cells per row; CheckThisExcelRow rejects any row whose cell count
        /// differs from it.
        /// </summary>
        public int columnsCount = 5;

        private DataGridViewColumn ch_index, ch_unitDesc, ch_refrigerant, ch_unitID, ch_unitType;

        private readonly string _myTabName = "Fujitsu VRF";
        private readonly string _myPrefix = "FV";

        private frmExternalFj _myForm;
        /// <summary>
        /// Every configured unit in load order, enabled or not. An object's airUnitID is an index
        /// into this list until MountUnitsArray remaps the enabled copies.
        /// </summary>
        public List<FjAirUnit> _airUnits;
        /// <summary>
        /// Signal objects in grid-row order. ParseFJObjects appends to this list, and
        /// CreateFJObject adds one entry per call.
        /// </summary>
        public List<FJObject> _fjObjects;
        public int maxObjects = -1;
        /// <summary>
        /// ParseFJObjects increments this once for each Signal element it reads.
        /// </summary>
        public int objectsCount = 0;
        /// <summary>
        /// Default parameter set. ParseDefaultAirUnit replaces it and must run before ParseFJUnits,
        /// GetXMLProtocol or CreateAirUnitNode, because all three dereference it.
        /// </summary>
        public DefaultAirUnit defAirUnit;
        /// <summary>
        /// Copies of enabled indoor units, each with idx set to its position in this list.
        /// MountUnitsArray fills it and expects the list to exist already, since this class never
        /// creates it.
        /// </summary>
        public List<FjAirUnit> _enabledIndoorUnits;
        public List<FjAirUnit> _enabledOutdoorUnits;
        /// <summary>
        /// Objects used for the binary tree and for run-time lookups. They are filled outside this
        /// class; MountUnitsArray then rewrites their airUnitID values in place.
        /// </summary>
        public List<FJObject> _enabledFJObjects;
        public List<FJObject> _fjObjectsForRestore;
        /// <summary>
        /// CheckFJParams compares these limits with the count of all units of each kind, enabled or
        /// not.
        /// </summary>
        public int maxIndoorUnits = 128;
        public int maxOutdoorUnits = 128;
        public int maxRefrigerants = 32;
        /// <summary>
        /// CreateExternalXBLNode writes this as a single byte, and LoadFormOptions shows it in the
        /// form's nb_sourceNumber control.
        /// </summary>
        public int sourceUnitNumber;
        /// <summary>
        /// Stored as one byte in the binary tree, 1 for true and 0 for false, and mapped to
        /// combo-box index 1 or 0 by LoadFormOptions.
        /// </summary>
        public bool temperatureCelsius;


        /// <summary>
        /// Passing false skips form creation, so the object can be used for parsing and binary
        /// generation without a window. The grid columns are built either way because
        /// GetExternalCols returns them.
        /// </summary>
        public ExternalFj(bool initializeForm = true)
        {
            if (initializeForm)
                _myForm = new frmExternalFj();            
            _airUnits = new List<FjAirUnit>();
            _fjObjects = new List<FJObject>();
            InitializeDataColumns();
        }


        /// <summary>
        /// Creates a new form on every call and replaces the stored reference, so any form created
        /// by the constructor is dropped here.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalFj();

            return _myForm;
        }

        /// <summary>
        /// Returns the five column objects in COL_ order. InitializeDataColumns must have run
        /// first, which the constructor ensures.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols() {
            return new List<DataGridViewColumn>() { ch_index, ch_unitDesc, ch_refrigerant, ch_unitID, ch_unitType };
        }

        public void InitializeDataColumns()
        {
            // All five columns share one text-box cell template. The grid clones the template
            // whenever it creates a cell, so no column needs its own instance.
            DataGridViewCell cell1 = new DataGridViewTextBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Properties.Resources.fj_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            // The index column is hidden and read-only and holds the one-based index that
            // PopulateRow writes. SortByNumber marks it as the only column sorted by number.
            ch_index.ValueType = typeof(UInt32);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = cell1;
            ch_index.ToolTipText = Properties.Resources.fj_indexTooltip;

            // Description
            ch_unitDesc = new DataGridViewColumn();
            ch_unitDesc.Name = Properties.Resources.fj_desc;
            ch_unitDesc.Width = 95;
            ch_unitDesc.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unitDesc.Visible = true;
            ch_unitDesc.CellTemplate = cell1;
            ch_unitDesc.ToolTipText = Properties.Resources.fj_descTooltip;

            // Refrigerant
            ch_refrigerant = new DataGridViewColumn();
            ch_refrigerant.Name = Properties.Resources.fj_refrig;
            ch_refrigerant.Width = 95;
            ch_refrigerant.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_refrigerant.Visible = true;
            ch_refrigerant.CellTemplate = cell1;
            ch_refrigerant.ToolTipText = Properties.Resources.fj_refrigTooltip;

            // Unit ID
            ch_unitID = new DataGridViewColumn();
            ch_unitID.Name = Properties.Resources.fj_unitID;
            ch_unitID.Width = 95;
            ch_unitID.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unitID.Visible = true;
            ch_unitID.CellTemplate = cell1;
            ch_unitID.ToolTipText = Properties.Resources.fj_unitIDTooltip;            

            // Unit type
            ch_unitType = new DataGridViewColumn();
            ch_unitType.Name = Properties.Resources.fj_unitType;
            ch_unitType.Width = 95;
            ch_unitType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unitType.Visible = true;
            ch_unitType.CellTemplate = cell1;
            ch_unitType.ToolTipText = Properties.Resources.fj_unitTypeTooltip;
        }

        /// <summary>
        /// Checks a row read from a spreadsheet. It must have exactly columnsCount cells and an
        /// integer index, and its description must be either "-" or begin with a unit position
        /// before the first '_'. For "3_Hall" the text before '_' is "3", which passes only if
        /// _airUnits holds at least four units.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {            
            errorMessage = "";
            int val = 0;
            if (tempRow.Cells.Count != columnsCount)
                return RowValidation.ERROR;

            if (!int.TryParse(tempRow.Cells[COL_INDEX].Value.ToString(), out val))
                return RowValidation.ERROR;

            // A description with no '_' gives IndexOf -1, and Substring(0, -1) then throws
            // ArgumentOutOfRangeException, which this method does not catch. A null cell value
            // also throws.
            if (tempRow.Cells[COL_UNITDESC].Value.ToString() != "-")
                if (!int.TryParse(tempRow.Cells[COL_UNITDESC].Value.ToString().Substring(0, tempRow.Cells[COL_UNITDESC].Value.ToString().IndexOf('_')), out val)
                        || _airUnits.Count <= val)
                    return RowValidation.ERROR;

            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the root node with tag 5 and children tagged 1 to 6. Tags 1 to 3 hold source
        /// system, source unit number and the Celsius flag, one byte each. Tags 4 to 6 are the
        /// gateway, indoor and outdoor groups, each added only when its builder returns non-null.
        /// MountUnitsArray must fill and remap the enabled lists beforehand. Any exception,
        /// including one from a null enabled list, is logged and turned into false, with a null
        /// node and a resource message.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {            
            messageError = "";
            try
            {
                externalNode = new XblNode(5, 0, null, true);
                //Source System
                byte[] ssValue = new byte[1];
                // On a little-endian machine element 0 of GetBytes is the least significant byte,
                // so 200 gives 0xC8 and 300 (0x12C) gives 0x2C. The same truncation applies to
                // sourceUnitNumber below.
                ssValue[0] = BitConverter.GetBytes(sourceSystem)[0];
                XblNode sourceSystemNode = new XblNode(1, 0x01, ssValue, false);
                externalNode.Items.Add(sourceSystemNode);

                //Source unit number
                byte[] surValue = new byte[1];
                surValue[0] = BitConverter.GetBytes(sourceUnitNumber)[0];
                XblNode sourceUnitNumberNode = new XblNode(2, 0x01, surValue, false);
                externalNode.Items.Add(sourceUnitNumberNode);

                //Use Celsius
                byte[] tmValue = new byte[1];
                // Convert.ToByte maps true to 1 and false to 0.
                tmValue[0] = Convert.ToByte(temperatureCelsius);
                XblNode temperatureModeNode = new XblNode(3, 0x01, tmValue, false);
                externalNode.Items.Add(temperatureModeNode);

                //Gateway signals array
                XblNode GWSignalsNode = CreateGWSignalsNode();
                if (GWSignalsNode != null)
                    externalNode.Items.Add(GWSignalsNode);


                //Indoor unit array
                XblNode IUSignalsNode = CreateIUSignalsNode();
                if (IUSignalsNode != null)
                    externalNode.Items.Add(IUSignalsNode);

                //Outdoor unit array
                XblNode OUSignalsNode = CreateOUSignalsNode();
                if (OUSignalsNode != null)
                    externalNode.Items.Add(OUSignalsNode);

                // Recomputes the root's length and data after all children are added. Each child
                // builder has already done the same for its own node, so lengths are filled
                // bottom-up.
                XBLParser.UpdateNodeLenghtAndData(ref externalNode);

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

        /// <summary>
        /// Looks in turn for the first enabled object with signalIndex 0, 2 and 3, whatever its
        /// unit, and writes each found object's externalID as a two-byte child tagged 1, 2 and 3.
        /// The 16-bit value passes through XBLParser.ReverseBytes before BitConverter.GetBytes, and
        /// the first two bytes of that result are copied. Returns null when none of the three is
        /// found, so the caller leaves out tag 4.
        /// </summary>
        private XblNode CreateGWSignalsNode()
        {
            XblNode GWSignals = new XblNode(4, 0, null, true);
            int objFoundIndex = _enabledFJObjects.FindIndex(x => x.signalIndex == 0);
            if (objFoundIndex != -1)
            {
                byte[] siuidxValue = new byte[2];
                // externalID is cast to UInt16 first, so in the default unchecked context a value
                // of -1 becomes 0xFFFF before the byte reordering.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledFJObjects[objFoundIndex].externalID)), 0, siuidxValue, 0, 2);
                XblNode siuidxValueNode = new XblNode(1, 0x02, siuidxValue, false);
                GWSignals.Items.Add(siuidxValueNode);
            }

            objFoundIndex = _enabledFJObjects.FindIndex(x => x.signalIndex == 2);
            if (objFoundIndex != -1)
            {
                byte[] sciuidxValue = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledFJObjects[objFoundIndex].externalID)), 0, sciuidxValue, 0, 2);
                XblNode sciuidxValueNode = new XblNode(2, 0x02, sciuidxValue, false);
                GWSignals.Items.Add(sciuidxValueNode);
            }

            objFoundIndex = _enabledFJObjects.FindIndex(x => x.signalIndex == 3);
            if (objFoundIndex != -1)
            {
                byte[] sciuidxValue = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledFJObjects[objFoundIndex].externalID)), 0, sciuidxValue, 0, 2);
                XblNode sciuidxValueNode = new XblNode(3, 0x02, sciuidxValue, false);
                GWSignals.Items.Add(sciuidxValueNode);
            }

            // Lengths are updated before the empty check; an empty group is discarded either way.
            XBLParser.UpdateNodeLenghtAndData(ref GWSignals);

            if (GWSignals.Items.Count == 0)
                return null;

            return GWSignals;

        }

        /// <summary>
        /// Builds group tag 5, which holds one XblArray (tag 1) with one element per enabled indoor
        /// unit. Each element gets, in order: refrigerant (tag 1) and unit ID (tag 2) as single
        /// bytes, one node per distinct signal tag for the unit's enabled indoor status signals, 29
        /// extra-parameter bytes tagged 24 to 52, and an optional conversions node tagged 60.
        /// Returns null when no indoor unit is enabled.
        /// </summary>
        private XblNode CreateIUSignalsNode()
        {
            XblNode IUNodeGroup = new XblNode(5, 0, null, true);

            //Indoor Units
            XblArray IUNodeArray = new XblArray(0x01, 0, null, true, _enabledIndoorUnits.Count);
            // The array is sized before this check; with zero units it is discarded and the caller
            // leaves out tag 5.
            if (_enabledIndoorUnits.Count == 0)
                return null;

            for (int i = 0; i < _enabledIndoorUnits.Count; i++)
            {
                IUNodeArray.items[i] = new List<XblElement>();
                //Refrigerant
                byte[] riValue = new byte[1];
                riValue[0] = BitConverter.GetBytes(_enabledIndoorUnits[i].refrigID)[0];
                XblNode riNode = new XblNode(0x01, 0x01, riValue, false);
                IUNodeArray.items[i].Add(riNode);

                //UnitId
                byte[] uidValue = new byte[1];
                uidValue[0] = BitConverter.GetBytes(_enabledIndoorUnits[i].unitID)[0];
                XblNode uiNode = new XblNode(0x02, 0x01, uidValue, false);
                IUNodeArray.items[i].Add(uiNode);
                
                //Device Signals    
                List<FJObject> enabledIUSignals = _enabledFJObjects.Where(x => x.airUnitID == _enabledIndoorUnits[i].idx && x.isStatus && x.isIndoorSignal).ToList();
                //Sorting by signalIndex to ensure correct bit written in uint16 in case of duplication
                enabledIUSignals = enabledIUSignals.OrderBy(x => x.signalIndex).ToList();
                // Objects match this unit when their airUnitID equals the unit's idx, which holds
                // only after MountUnitsArray has rewritten airUnitID to positions in
                // _enabledIndoorUnits. The list is sorted by signalIndex ascending (OrderBy is
                // stable), and a tag already present is skipped. So when two signals map to the
                // same node number, the one with the lower signalIndex is written and the later
                // ones are dropped.
                for (int j = 0; j < enabledIUSignals.Count; j++)
                {
                    // The ID node's byte length is taken from the returned array, so it can vary
                    // with useLinkTable.
                    byte[] idValue = JalvirixBinaryOps.GetExternalIdBytes(enabledIUSignals[j].externalID, enabledIUSignals[j].useLinkTable);

                    int nodeTag = JalvirixFj.GetSignalNodeNumber(enabledIUSignals[j].signalIndex, _enabledIndoorUnits[i].isIndoor);
                    bool tagFound = false;
                    // The search covers every node already in this element, including the
                    // refrigerant and unit ID nodes added above.
                    foreach (XblElement item in IUNodeArray.items[i])
                    {
                        if (((XblNode)item).tagId == nodeTag)
                        {
                            tagFound = true;
                            break;
                        }
                    }
                    if (!tagFound)
                    {
                        XblNode idNode = new XblNode((uint)nodeTag, (uint)idValue.Length, idValue, false);
                        IUNodeArray.items[i].Add(idNode);
                    }
                }

                //Extra parameters                
                for (int j = 24; j <= 52; j++)
                {
                    // Tag j is paired with extraParameters[j - 24], so tags 24..52 read entries
                    // 0..28. The unit's parameter list must hold at least 29 entries, or this
                    // throws and CreateExternalXBLNode returns false. Only the lowest byte of each
                    // value is kept, so 260 becomes 4.
                    int paramValue = _enabledIndoorUnits[i].extraParameters[j - 24].value;
                    byte[] epValue = new byte[1];
                    epValue[0] = BitConverter.GetBytes(paramValue)[0];
                    XblNode epNode = new XblNode((uint)j, 0x01, epValue, false);
                    IUNodeArray.items[i].Add(epNode);
                }

                // The indoor conversions node uses tag 60; the outdoor builder uses 15.
                XblNode conversionsNode = CreateConversionsNode(i, _enabledIndoorUnits, 60, true);
                if (conversionsNode != null)
                    IUNodeArray.items[i].Add(conversionsNode);


                // Updates length and data for element i only, after all of its children are in
                // place.
                XBLParser.UpdateArrayLenghtAndData(ref IUNodeArray, i);
            }

            IUNodeGroup.Items.Add(IUNodeArray);

            return IUNodeGroup;
        }

        /// <summary>
        /// Collects the status objects of units[unitIdx] whose indoor flag equals isIndoor, sorted
        /// by signalIndex. For each one whose conversionID is not 255, it adds a one-byte
        /// conversion node keyed by the same node number as its signal. As in the signal loops, the
        /// first signal to claim a node number wins. Returns null when nothing is added, including
        /// when every object has conversionID 255, the value both ParseFJObjects and CreateFJObject
        /// assign.
        /// </summary>
        private XblNode CreateConversionsNode(int unitIdx, List<FjAirUnit> units, int tag, bool isIndoor)
        {
            List<FJObject> enabledUISignals = _enabledFJObjects.Where(x => x.airUnitID == units[unitIdx].idx && x.isIndoorSignal == isIndoor && x.isStatus).ToList();
            //Sorting by signalIndex to ensure correct bit written in uint16 in case of duplication
            enabledUISignals = enabledUISignals.OrderBy(x => x.signalIndex).ToList();
            XblNode conversionsNode = new XblNode((uint)tag, 0x00, null, true);
            for (int i = 0; i < enabledUISignals.Count; i++)
            {
                //Conversion
                if (enabledUISignals[i].conversionID != 255)
                {
                    byte[] coValue = new byte[1];
                    coValue[0] = BitConverter.GetBytes(enabledUISignals[i].conversionID)[0];

                    int nodeTag = JalvirixFj.GetSignalNodeNumber(enabledUISignals[i].signalIndex, isIndoor);
                    bool tagFound = false;
                    foreach (XblElement item in conversionsNode.Items)
                    {
                        if (((XblNode)item).tagId == nodeTag)
                        {
                            tagFound = true;
                            break;
                        }
                    }
                    if (!tagFound)
                    {
                        XblNode coNode = new XblNode((uint)nodeTag, (uint)coValue.Length, coValue, false);
                        conversionsNode.Items.Add(coNode);
                    }                    
                    // Recalculated after every qualifying signal, so the last call reflects all
                    // children added.
                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);

                }
            }

            if(conversionsNode.Items.Count == 0)
                return null;

            return conversionsNode;
        }


        /// <summary>
        /// Outdoor counterpart of CreateIUSignalsNode, producing group tag 6. Each element holds
        /// refrigerant (tag 1), an offset unit ID (tag 2), one node per distinct signal tag for
        /// outdoor status signals, seven extra parameters tagged 8 to 14, and a conversions node
        /// tagged 15. Returns null when no outdoor unit is enabled.
        /// </summary>
        private XblNode CreateOUSignalsNode()
        {
            XblNode OUNodeGroup = new XblNode(6, 0, null, true);

            //Outdoor Units            
            XblArray OUNodeArray = new XblArray(0x01, 0, null, true, _enabledOutdoorUnits.Count);
            if (_enabledOutdoorUnits.Count == 0)
                return null;

            for (int i = 0; i < _enabledOutdoorUnits.Count; i++)
            {
                OUNodeArray.items[i] = new List<XblElement>();
                //Refrigerant
                byte[] riValue = new byte[1];
                riValue[0] = BitConverter.GetBytes(_enabledOutdoorUnits[i].refrigID)[0];
                XblNode riNode = new XblNode(0x01, 0x01, riValue, false);
                OUNodeArray.items[i].Add(riNode);

                //UnitId
                byte[] uidValue = new byte[1];
                // The unit ID is offset by 0x41 before truncation to a byte, so unitID 3 is
                // written as 0x44. Indoor units are written without an offset.
                uidValue[0] = BitConverter.GetBytes(_enabledOutdoorUnits[i].unitID + 0x41)[0];
                XblNode uiNode = new XblNode(0x02, 0x01, uidValue, false);
                OUNodeArray.items[i].Add(uiNode);

                //Device Signals    
                List<FJObject> enabledOUSignals = _enabledFJObjects.Where(x => x.airUnitID == _enabledOutdoorUnits[i].idx && x.isStatus && !x.isIndoorSignal).ToList();
                //Sorting by signalIndex to ensure correct bit written in uint16 in case of duplication
                enabledOUSignals = enabledOUSignals.OrderBy(x => x.signalIndex).ToList();
                // Outdoor signals are selected by !isIndoorSignal. The airUnitID match relies on
                // MountUnitsArray having remapped them to positions in _enabledOutdoorUnits.
                for (int j = 0; j < enabledOUSignals.Count; j++)
                {
                    byte[] idValue = JalvirixBinaryOps.GetExternalIdBytes(enabledOUSignals[j].externalID, enabledOUSignals[j].useLinkTable);

                    // The node number is taken from the unit's isIndoor flag, which is false for
                    // every unit MountUnitsArray puts in this list.
                    int nodeTag = JalvirixFj.GetSignalNodeNumber(enabledOUSignals[j].signalIndex, _enabledOutdoorUnits[i].isIndoor);
                    bool tagFound = false;
                    foreach (XblElement item in OUNodeArray.items[i])
                    {
                        if (((XblNode)item).tagId == nodeTag)
                        {
                            tagFound = true;
                            break;
                        }
                    }
                    if (!tagFound)
                    {
                        XblNode idNode = new XblNode((uint)nodeTag, (uint)idValue.Length, idValue, false);
                        OUNodeArray.items[i].Add(idNode);
                    }
                }

                //Extra parameters                
                for (int j = 8; j <= 14; j++)
                {
                    // Tags 8..14 read extraParameters[29..35], the seven entries after the 29 used
                    // by indoor units, so the list must hold at least 36 entries. For tag 8 the
                    // index is 8 + 21 = 29.
                    int paramValue = _enabledOutdoorUnits[i].extraParameters[j + 21].value;
                    byte[] epValue = new byte[1];
                    epValue[0] = BitConverter.GetBytes(paramValue)[0];
                    XblNode epNode = new XblNode((uint)j, 0x01, epValue, false);
                    OUNodeArray.items[i].Add(epNode);
                }

                XblNode conversionsNode = CreateConversionsNode(i, _enabledOutdoorUnits, 15, false);
                if (conversionsNode != null)
                    OUNodeArray.items[i].Add(conversionsNode);

                XBLParser.UpdateArrayLenghtAndData(ref OUNodeArray, i);
            }

            OUNodeGroup.Items.Add(OUNodeArray);

            return OUNodeGroup;
        }

        internal void UpdateFJParametersFromXBL(XblNode xBLNode)
        {
           
        }


        /// <summary>
        /// Reads SystemNumber, UnitNumber and Celsius; each must exist, or InnerText on the missing
        /// node throws NullReferenceException. The three sections are then read in a fixed order:
        /// defaults first, because ParseFJUnits seeds every unit from defAirUnit, then units, then
        /// signals. Units replace _airUnits, while signals are appended to _fjObjects.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            sourceSystem = Convert.ToInt32(node.SelectSingleNode("SystemNumber").InnerText);
            sourceUnitNumber = Convert.ToInt32(node.SelectSingleNode("UnitNumber").InnerText);
            temperatureCelsius = Convert.ToBoolean(node.SelectSingleNode("Celsius").InnerText);

            XmlNode auxiliaryNode = node.SelectSingleNode("DefaultParameters");
            ParseDefaultAirUnit(auxiliaryNode);
            auxiliaryNode = node.SelectSingleNode("AirUnits");            
            ParseFJUnits(auxiliaryNode);
            auxiliaryNode = node.SelectSingleNode("Signals");
            ParseFJObjects(auxiliaryNode);
        }

        /// <summary>
        /// Copies each enabled unit into the enabled list of its kind, with idx set to its new
        /// position. It then rewrites to that position every enabled object whose airUnitID equals
        /// the unit's position i in _airUnits and whose indoor flag matches. Example: with
        /// _airUnits = [indoor enabled, indoor disabled, indoor enabled], units 0 and 2 become
        /// enabled indoor 0 and 1, and an indoor object with airUnitID 2 is changed to 1. Both
        /// enabled unit lists and _enabledFJObjects must already exist; units are appended to them.
        /// </summary>
        internal void MountUnitsArray()
        {
            //First indoor units to avoid duplication in devices
            for (int i = 0; i < _airUnits.Count; i++)
            {
                if (_airUnits[i].isIndoor && _airUnits[i].enabled)
                {
                    FjAirUnit newUnit = new FjAirUnit(_airUnits[i]);
                    newUnit.idx = _enabledIndoorUnits.Count;
                    _enabledIndoorUnits.Add(newUnit);
                    //Update FJObjects associated with this unit
                    for(int j = 0; j < _enabledFJObjects.Count; j++)
                    {
                        // A rewritten ID is at most i, so later iterations with a larger i never
                        // match it again. The indoor flag check keeps outdoor objects out of this
                        // pass.
                        if(_enabledFJObjects[j].airUnitID == i && _enabledFJObjects[j].isIndoorSignal)
                        {
                            // The element is read, changed and stored back, so the change lands in
                            // the list entry itself.
                            FJObject auxObj = _enabledFJObjects[j];
                            auxObj.airUnitID = _enabledIndoorUnits.Count - 1;
                            _enabledFJObjects[j] = auxObj;
                        }
                    }
                }
            }

            //Then outdoor units
            for (int i = 0; i < _airUnits.Count; i++)
            {
                if (!_airUnits[i].isIndoor && _airUnits[i].enabled)
                {                    
                    FjAirUnit newUnit = new FjAirUnit(_airUnits[i]);
                    newUnit.idx = _enabledOutdoorUnits.Count;
                    _enabledOutdoorUnits.Add(newUnit);

                    //Update FJObjects associated with this unit
                    for (int j = 0; j < _enabledFJObjects.Count; j++)
                    {
                        // Outdoor positions restart at zero, so an indoor and an outdoor object
                        // may end with the same airUnitID; the builders tell them apart by
                        // isIndoorSignal.
                        if (_enabledFJObjects[j].airUnitID == i && !_enabledFJObjects[j].isIndoorSignal)
                        {
                            FJObject auxObj = _enabledFJObjects[j];
                            auxObj.airUnitID = _enabledOutdoorUnits.Count - 1;
                            _enabledFJObjects[j] = auxObj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the given element the same child names ParseProtocolXML reads: SystemNumber,
        /// UnitNumber, Celsius, DefaultParameters with one Param per default, AirUnits with one
        /// Unit per entry of _airUnits, and Signals with one Signal per entry of _fjObjects. All
        /// units and objects are written, enabled or not. defAirUnit must be set, or the foreach
        /// throws.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement auxNode = xDoc.CreateElement("SystemNumber");
            auxNode.InnerText = sourceSystem.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("UnitNumber");
            auxNode.InnerText = sourceUnitNumber.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Celsius");
            auxNode.InnerText = temperatureCelsius.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("DefaultParameters");
            XmlElement eleNode;
            foreach(FJAirUnitParam param in defAirUnit.defaultParamArray)
            {
                eleNode = xDoc.CreateElement("Param");
                eleNode.SetAttribute("Name", param.paramName);
                eleNode.SetAttribute("Value", param.value.ToString());
                eleNode.SetAttribute("IsIndoor", param.isIndoor.ToString());
                auxNode.AppendChild(eleNode);
            }
            node.AppendChild(auxNode);

            //Air Units
            auxNode = xDoc.CreateElement("AirUnits");
            for (int i = 0; i < _airUnits.Count; i++)
            {
                eleNode = CreateAirUnitNode(i, xDoc);                                           
                auxNode.AppendChild(eleNode);                
            }
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Signals");
            for (int i = 0; i < _fjObjects.Count; i++)
            {
                eleNode = CreateObjectNode(i, xDoc);
                auxNode.AppendChild(eleNode);
            }
            node.AppendChild(auxNode);

            return node;
        }

        /// <summary>
        /// Does nothing when the Signals section is absent. The idxConfig, idxExternal, IdxFilters,
        /// IdxOperations, UnitIndex, IsStatus and SignalIndex elements are required. IsIndoor
        /// defaults to True, SignalSpecIndex defaults to -1, and a missing Virtual element leaves
        /// both of its flags false.
        /// </summary>
        internal void ParseFJObjects(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            XmlNodeList nodeList = auxNode.SelectNodes("Signal");

            foreach (XmlNode node in nodeList)
            {
                FJObject fjObject = new FJObject();
                // Convert.ToInt16 throws OverflowException for values outside -32768..32767.
                fjObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                fjObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                // The text read here has the form CreateObjectNode writes, for example "3,0;7,1".
                fjObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                fjObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                // CreateConversionsNode skips objects whose conversionID is 255.
                fjObject.conversionID = 255;
                fjObject.airUnitID = Convert.ToInt16(node.SelectSingleNode("UnitIndex").InnerText);
                fjObject.isIndoorSignal = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "IsIndoor", "True"));

                XmlNode virtualNode = node.SelectSingleNode("Virtual");
                if (virtualNode != null)
                {
                    // When a Virtual element exists, both its Status and Fixed attributes must be
                    // present.
                    fjObject.isVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                    fjObject.isFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                }
                else
                {
                    fjObject.isVirtual = false;
                    fjObject.isFixed = false;
                }
                fjObject.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                fjObject.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                fjObject.signalSpecIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "SignalSpecIndex", "-1"));

                _fjObjects.Add(fjObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Rebuilds _airUnits from the Unit elements; when the section is absent it returns and
        /// leaves the list unchanged. Each unit starts from defAirUnit.LoadDefaultParams(), and
        /// each listed Param is then applied by name. A unit therefore stores only its differences
        /// in XML but always carries the full parameter set in memory.
        /// </summary>
        internal void ParseFJUnits(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            XmlNodeList nodeList = auxNode.SelectNodes("Unit");
                        
            _airUnits = new List<FjAirUnit>();
            foreach (XmlNode node in nodeList)
            {
                FjAirUnit airUnit = new FjAirUnit();
                // Without an Index attribute, a unit takes its list position as idx, so the third
                // such unit gets 2.
                airUnit.idx = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "Index", _airUnits.Count.ToString()));
                airUnit.isIndoor = Convert.ToBoolean(node.Attributes["IsIndoor"].Value);                
                airUnit.refrigID = Convert.ToInt32(node.Attributes["Refrigerant"].Value);
                airUnit.unitID = Convert.ToInt32(node.Attributes["UnitID"].Value);
                airUnit.description = node.Attributes["Description"].Value;
                airUnit.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                airUnit.isMaster = Convert.ToBoolean(node.Attributes["IsMaster"].Value);
                // IsManual is optional and defaults to false. The other attributes read here are
                // required, and a missing one throws NullReferenceException.
                airUnit.isManual = false;
                if (node.Attributes["IsManual"] != null)
                    airUnit.isManual = Convert.ToBoolean(node.Attributes["IsManual"].Value);

                airUnit.masterID = Convert.ToInt32(node.Attributes["MasterID"].Value);
                // Each unit gets its own list from LoadDefaultParams, and each Param below
                // replaces it with UpdateParamsArray's result.
                airUnit.extraParameters = defAirUnit.LoadDefaultParams();
                XmlNode extraParametersNode = node.SelectSingleNode("ExtraParameters");
                if(extraParametersNode != null)
                {
                    if (extraParametersNode.HasChildNodes)
                    {
                        XmlNodeList epNodos = extraParametersNode.SelectNodes("Param");
                        foreach (XmlNode parNode in epNodos)
                        {
                            String parName = parNode.Attributes["Name"].Value;
                            int parVal = Convert.ToInt32(parNode.Attributes["Value"].Value.ToString());
                            airUnit.extraParameters = defAirUnit.UpdateParamsArray(airUnit.extraParameters, parName, parVal);
                        }
                    }
                }
                
                _airUnits.Add(airUnit);
            }
        }

        /// <summary>
        /// Always replaces defAirUnit with a new object and an empty parameter list, even when the
        /// section is missing, so later code that dereferences defAirUnit finds an object. Each
        /// Param needs Name and Value; IsIndoor is optional and defaults to false.
        /// </summary>
        internal void ParseDefaultAirUnit(XmlNode auxNode)
        {
            defAirUnit = new DefaultAirUnit();
            defAirUnit.defaultParamArray = new List<FJAirUnitParam>();
            if (auxNode == null)
                return;

            XmlNodeList nodeList = auxNode.SelectNodes("Param");

            foreach (XmlNode node in nodeList)
            {
                FJAirUnitParam temp = new FJAirUnitParam();

                temp.paramName = node.Attributes["Name"].Value;
                temp.value = Convert.ToInt32(node.Attributes["Value"].Value.ToString());
                if (node.Attributes["IsIndoor"] != null)
                    temp.isIndoor = Convert.ToBoolean(node.Attributes["IsIndoor"].Value);
                else
                    temp.isIndoor = false;

                defAirUnit.defaultParamArray.Add(temp);
            }
        }

        /// <summary>
        /// Writes unit i as a Unit element with the attributes ParseFJUnits reads. Extra parameters
        /// are written only when IsNonDefaultParam reports a difference from the defaults. The
        /// ExtraParameters element is left out when none differ, and ParseFJUnits then falls back
        /// to the defaults.
        /// </summary>
        internal XmlElement CreateAirUnitNode(int i, XmlDocument xDoc)
        {
            XmlElement auNode = xDoc.CreateElement("Unit");
            auNode.SetAttribute("Index", _airUnits[i].idx.ToString());
            auNode.SetAttribute("IsIndoor", _airUnits[i].isIndoor.ToString());            
            
            auNode.SetAttribute("Refrigerant", _airUnits[i].refrigID.ToString());                        
            auNode.SetAttribute("UnitID", _airUnits[i].unitID.ToString());            
            auNode.SetAttribute("Description", _airUnits[i].description);            
            auNode.SetAttribute("Enabled", _airUnits[i].enabled.ToString());            
            auNode.SetAttribute("IsMaster", _airUnits[i].isMaster.ToString());            
            auNode.SetAttribute("IsManual", _airUnits[i].isManual.ToString());
            auNode.SetAttribute("MasterID", _airUnits[i].masterID.ToString());

            //Extra parameters
            XmlElement epNode = xDoc.CreateElement("ExtraParameters");
            foreach (FJAirUnitParam param in _airUnits[i].extraParameters)
            {
                if (defAirUnit.IsNonDefaultParam(param.paramName, param.value))
                {
                    XmlElement paramNode = xDoc.CreateElement("Param");
                    paramNode.SetAttribute("Name", param.paramName);
                    paramNode.SetAttribute("Value", param.value.ToString());
                    epNode.AppendChild(paramNode);
                }
            }
            if (epNode.HasChildNodes)
                auNode.AppendChild(epNode);

            return auNode;
        }

        /// <summary>
        /// Builds the Signal element for _fjObjects[i], with an ID attribute and child elements
        /// named as ParseFJObjects expects.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {            
            
            XmlElement objNode = xDoc.CreateElement("Signal");
            XmlElement node;
            objNode.SetAttribute("ID", _fjObjects[i].configID.ToString());

            node = xDoc.CreateElement("idxConfig");
            node.InnerText = _fjObjects[i].configID.ToString();
            objNode.AppendChild(node);

            node = xDoc.CreateElement("idxExternal");
            node.InnerText = _fjObjects[i].configID.ToString();
            objNode.AppendChild(node);
            
            // Each conversion is written as its index, a comma, and 1 or 0 for the inversion flag,
            // with ';' between entries and none after the last. So [(3, false), (7, true)] gives
            // "3,0;7,1", and an empty list gives an empty string.
            node = xDoc.CreateElement("IdxOperations");
            string conversions = "";
            for (int j = 0; j < _fjObjects[i].operationIDs.Count; j++)
            {
                conversions += _fjObjects[i].operationIDs[j].ConversionIndex.ToString();
                if (_fjObjects[i].operationIDs[j].IsInverted)
                    conversions += ",1";
                else
                    conversions += ",0";
                if (j!= _fjObjects[i].operationIDs.Count - 1)
                    conversions += ";";
            }
            node.InnerText = conversions;
            objNode.AppendChild(node);

            node = xDoc.CreateElement("IdxFilters");
             conversions = "";
            for (int j = 0; j < _fjObjects[i].filterIDs.Count; j++)
            {
                conversions += _fjObjects[i].filterIDs[j].ConversionIndex.ToString();
                if (_fjObjects[i].filterIDs[j].IsInverted)
                    conversions += ",1";
                else
                    conversions += ",0";
                if (j != _fjObjects[i].filterIDs.Count - 1)
                    conversions += ";";
            }
            node.InnerText = conversions;
            objNode.AppendChild(node);

            node = xDoc.CreateElement("UnitIndex");
            node.InnerText = _fjObjects[i].airUnitID.ToString();
            objNode.AppendChild(node);

            node = xDoc.CreateElement("IsIndoor");
            node.InnerText = _fjObjects[i].isIndoorSignal.ToString();
            objNode.AppendChild(node);

            // Virtual is always written, so on reload both flags come from its attributes rather
            // than from the fallback.
            node = xDoc.CreateElement("Virtual");
            node.SetAttribute("Status", _fjObjects[i].isVirtual.ToString());
            node.SetAttribute("Fixed", _fjObjects[i].isFixed.ToString());
            objNode.AppendChild(node);

            node = xDoc.CreateElement("IsStatus");
            node.InnerText = _fjObjects[i].isStatus.ToString();
            objNode.AppendChild(node);

            node = xDoc.CreateElement("SignalIndex");
            node.InnerText = _fjObjects[i].signalIndex.ToString();
            objNode.AppendChild(node);

            node = xDoc.CreateElement("SignalSpecIndex");
            node.InnerText = _fjObjects[i].signalSpecIndex.ToString();
            objNode.AppendChild(node);
            return objNode;
        }

        /// <summary>
        /// Adds one object to _fjObjects with empty filter and operation lists. A conversionID
        /// argument other than -1 becomes the single operation, carrying its inversion flag. The
        /// object's own conversionID field is always set to 255, whatever the argument.
        /// </summary>
        public void CreateFJObject(int idxConfig, int idxExternal, int deviceIndex, bool isVirtual, bool isFixed, bool isStatus, int signalIndex, int signalSpecIndex, bool isIndoorSignal, int conversionID = -1, bool conversionInverted = false)
        {
            FJObject fjObject = new FJObject();

            // In the default unchecked context the casts to short drop the upper bits, so 70000
            // becomes 4464.
            fjObject.configID = (short)(idxConfig);
            fjObject.externalID = (short)idxExternal;
            fjObject.airUnitID = deviceIndex;
            fjObject.isIndoorSignal = isIndoorSignal;
            fjObject.filterIDs = new List<ConversionId>();           
            fjObject.operationIDs = new List<ConversionId>();
            if(conversionID != -1)
            {
                ConversionId conversion = new ConversionId();
                conversion.ConversionIndex = (short)conversionID;
                conversion.IsInverted = conversionInverted;

                fjObject.operationIDs.Add(conversion);
            }
            fjObject.conversionID = 255;
            fjObject.isVirtual = isVirtual;
            fjObject.isFixed = isFixed;
            fjObject.isStatus = isStatus;
            fjObject.signalIndex = signalIndex;
            fjObject.signalSpecIndex = signalSpecIndex;

            
            _fjObjects.Add(fjObject);
        }

        /// <summary>
        /// Fills an empty row with five read-only cells for _fjObjects[i], in COL_ order. The
        /// header shows the zero-based configID and the index cell shows configID + 1, for example
        /// 0 and "1". An airUnitID of -1 shows "-" for refrigerant and unit ID. Otherwise airUnitID
        /// indexes _airUnits directly, so it must be a position in that list, not in an enabled
        /// list.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            //Idx Config
            row.HeaderCell.Value = _fjObjects[i].configID.ToString();

            //Index
            cell.Value = (_fjObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Unit Desc
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixFj.GetAirUnitDescription(_fjObjects[i].airUnitID, _airUnits);
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Refrigerant
            cell = new DataGridViewTextBoxCell();
            if (_fjObjects[i].airUnitID == -1)
                cell.Value = "-";
            else
                cell.Value = _airUnits[_fjObjects[i].airUnitID].refrigID.ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = true;
            
            //Unit ID
            cell = new DataGridViewTextBoxCell();
            if (_fjObjects[i].airUnitID == -1)
                cell.Value = "-";
            else
                cell.Value = _airUnits[_fjObjects[i].airUnitID].unitID.ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            //Unit Type
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixFj.GetAirUnitTypeString(_fjObjects[i].airUnitID, _airUnits);
            row.Cells.Add(cell);
            cell.ReadOnly = true;                   
            
        }


        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            int idx = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);

            if (indexChanged < columnsCount && indexChanged > 0 
                    && dataGridViewRow.Cells[indexChanged].Value != null)
            {
                string val = (string)dataGridViewRow.Cells[indexChanged].Value;
            }
            
            return dataGridViewRow;
        }

        /// <summary>
        /// Returns false only when airUnitID is a valid position in _airUnits and that unit is
        /// disabled. 255, -1 and any other out-of-range value count as enabled.
        /// </summary>
        internal bool IsEnabledDevice(FJObject fjObject)
        {
            if (fjObject.airUnitID == 255)
                return true;

            if (fjObject.airUnitID < 0 || fjObject.airUnitID >= _airUnits.Count)
                return true;
            if (!_airUnits[fjObject.airUnitID].enabled )
            {
                return false;
            }
            return true;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            FJObject temp = _fjObjects[rowIndex];
            _fjObjects[rowIndex] = temp;
        }

        /// <summary>
        /// Virtual objects are never writable; among the others, only status objects are.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_fjObjects[index].isVirtual)
                return false;
            if (_fjObjects[index].isStatus)
                return true;

            return false;
        }

        /// <summary>
        /// Shifts every object after list position offset by increment, setting configID and
        /// externalID to the same new value. Example: offset 4 and increment 1 turn configIDs 5, 6,
        /// 7 at positions 5 to 7 into 6, 7, 8. The object at offset itself is left alone.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _fjObjects.Count; i++)
            {
                int idx = _fjObjects[i].configID + increment;
                FJObject temp = _fjObjects[i];
                temp.configID = (short)idx;
                temp.externalID = (short)idx;
                _fjObjects[i] = temp;
            }
        }
       
        /// <summary>
        /// Builds an object from a grid row. configID and externalID both take offsetCfgId, and the
        /// unit is looked up from the description cell shifted by offsetColumn. isFixed is always
        /// true and isVirtual mirrors isError.
        /// </summary>
        internal FJObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            FJObject temp = new FJObject();

            temp.configID = offsetCfgId;
            temp.externalID = (short)temp.configID;
            temp.airUnitID = JalvirixFj.GetAirUnitIndexFromString(row.Cells[COL_UNITDESC  + offsetColumn].Value.ToString(), _airUnits);
            temp.isFixed = true;
            temp.isVirtual = isError;
            temp.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            temp.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            return temp;
        }

        public override String GetTabName()
        {
            return _myTabName;
        }

        public override String GetPrefix()
        {
            return _myPrefix;
        }

        /// <summary>
        /// Adds the four visible protocol columns and leaves out the hidden index column; with
        /// offset 3 it adds 4, 5, 6 and 7.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {

            visibleCols.Add(COL_UNITDESC + offset);
            visibleCols.Add(COL_REFRIG + offset);
            visibleCols.Add(COL_UNITID + offset);
            visibleCols.Add(COL_UNITTYPE + offset);
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Prefers the copy in _enabledFJObjects, whose airUnitID MountUnitsArray has remapped, and
        /// falls back to _fjObjects. If neither list holds the configID, Find returns FJObject's
        /// default value.
        /// </summary>
        internal FJObject GetSortedObject(int objConfigID)
        {
            if (_enabledFJObjects.FindIndex(x => x.configID == objConfigID) != -1)
                return _enabledFJObjects.Find(x => x.configID == objConfigID);
            else
                return _fjObjects.Find(x => x.configID == objConfigID);
        }

        /// <summary>
        /// Counts every unit in _airUnits by kind, enabled or not, and compares each count with its
        /// limit. The indoor limit is checked first, so when both are exceeded only the indoor
        /// message is returned. With the default limit of 128, 129 indoor units fail.
        /// </summary>
        public bool CheckFJParams(out string errorMessage)
        {
            errorMessage = "";
            int numIndoorUnits = 0, numOutdoorUnits = 0;
            foreach (var unit in _airUnits)
            {
                if (unit.isIndoor)
                    numIndoorUnits++;
                else
                    numOutdoorUnits++;                
            }
            
            if(numIndoorUnits > maxIndoorUnits)
            {
                errorMessage = String.Format(Resources.licenseError_maxIU, maxIndoorUnits.ToString());
                return false;
            }

            if (numOutdoorUnits > maxOutdoorUnits)
            {
                errorMessage = String.Format(Resources.licenseError_maxOU, maxOutdoorUnits.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the hex text after ':' in aux[0] and splits it into bit 15 (indoor flag), bits 6
        /// to 14 (nine-bit unit) and bits 0 to 5 (signal). Example: 0x8085 gives indoor true, unit
        /// (0x8085 &amp; 0x7FC0) &gt;&gt; 6 = 2 and signal 5. Returns the configID of the first
        /// enabled object that matches, or -1 when none matches or parsing throws.
        /// </summary>
        internal int ParseFJExternalID(string[] aux, bool useControlStatus)
        {
            try
            {
                int extId = int.Parse(aux[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                bool isIndoor = Convert.ToBoolean((extId & 0x8000) >> 15);
                int unitID = (extId & 0x7FC0) >> 6;
                int signalID = extId & 0x003F;
                int idPosition;
                // The all-ones unit value 0x1FF selects objects with airUnitID -1, whatever their
                // indoor flag. Any other value is compared with airUnitID, which after
                // MountUnitsArray is a position in the enabled list of that kind.
                if (unitID == 0x1FF)
                    idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == -1 && x.signalIndex == signalID);
                else if (isIndoor)
                    idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == unitID
                        && x.signalIndex == signalID && x.isIndoorSignal);
                else
                    idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == unitID
                        && x.signalIndex == signalID && !x.isIndoorSignal);

                // When useControlStatus is set and no object carries the signal itself, the lookup
                // is retried with the signal that JalvirixFj.GetControlSignalFromStatus pairs with
                // it, under the same unit rules. A -1 from that helper means no retry.
                if (useControlStatus && idPosition == -1)
                {
                    int controlSignal = JalvirixFj.GetControlSignalFromStatus(signalID);
                    if (controlSignal != -1)
                    {
                        if (unitID == 0x1FF)
                            idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == -1 && x.signalIndex == controlSignal);
                        else if (isIndoor)
                            idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == unitID
                               && x.signalIndex == controlSignal && x.isIndoorSignal);
                        else
                            idPosition = _enabledFJObjects.FindIndex(x => x.airUnitID == unitID
                               && x.signalIndex == controlSignal && !x.isIndoorSignal);
                    }
                }

                if (idPosition != -1)
                    return _enabledFJObjects[idPosition].configID;
                else
                    return -1;
            }
            catch (Exception ex)
            {
                // Text without ':' or a value that is not hex ends up here and yields -1, the same
                // as an unmatched object.
                JalvirixLog.WriteError(ex);
                return -1;
            }
        }

        /// <summary>
        /// Only the index column is sorted by number.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_INDEX)
                return true;
            else
                return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "";
            errorRow = RowValidation.OK;
            
            return true;
        }

        /// <summary>
        /// Removes the unit at list position idxDeleted and decrements every idx above it, so idx
        /// values stay contiguous: deleting 2 from idx 0..3 leaves 0, 1, 2.
        /// </summary>
        internal void RemoveUnitFromList(int idxDeleted)
        {
            _airUnits.RemoveAt(idxDeleted);
            for (int i = 0; i < _airUnits.Count; i++)
            {
                if (_airUnits[i].idx > idxDeleted)
                {
                    _airUnits[i].idx--;
                }
            }
        }

        /// <summary>
        /// Copies the stored options into the form. These are the source unit number, the
        /// temperature mode as combo index 0 or 1, a new list holding the same units together with
        /// the defaults, and the communication object. autoCheckNode is true only while
        /// DrawUnitsTreeView(-1) runs and is reset afterwards.
        /// </summary>
        internal void LoadFormOptions(frmExternalFj externalForm, V6CommObject _mComm)
        {
            externalForm.nb_sourceNumber.Value = sourceUnitNumber;
            externalForm.cb_tempMode.SelectedIndex = Convert.ToInt32(temperatureCelsius);
            externalForm.InitializeUnitsArray(_airUnits.ToList<FjAirUnit>(), defAirUnit);

            externalForm.InitializeComms(_mComm);

            externalForm.autoCheckNode = true;
            externalForm.DrawUnitsTreeView(-1);
            externalForm.autoCheckNode = false;

        }

        /// <summary>
        /// Splits a change-of-value line at '='. The part before it goes to ParseFJExternalID for
        /// the configuration ID, which is -1 when unmatched. The text "f" gives 255; otherwise the
        /// part before the first ';' is parsed with invariant culture, so "21.5;x" gives 21.5
        /// whatever the system's decimal separator. A line without '=' throws
        /// IndexOutOfRangeException, which is not caught here.
        /// </summary>
        internal void PraseExternalChangeOfValue(string line, ref double value, ref int id, bool useControlStatus = false)
        {
            string[] aux = line.Split('=');

            id = ParseFJExternalID(aux, useControlStatus);
            if (aux[1] == "f")
                value = 255;
            else
                value = float.Parse(aux[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Returns an empty string when the helper produces none; otherwise the helper's text gets
        /// the "1FV:" prefix.
        /// </summary>
        internal string CreateExternalUpdateValueLine(string value, int objConfigID, bool forceStatusSignal = false)
        {
            string message = JalvirixFj.CreateSignalVieweLineNoPrefix(GetSortedObject(objConfigID), value, forceStatusSignal);
            if (message == "")
                return "";
            return "1FV:" + message;
        }

        /// <summary>
        /// Returns an empty string for objects that are neither status nor virtual. Otherwise the
        /// external ID is written as uppercase hex padded to eight digits, between the prefix and
        /// '?', so ID 0x8085 gives "1FV:00008085?".
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID, bool forceStatusSignal = false)
        {
            FJObject fjObject = GetSortedObject(objConfigID);
            if (!fjObject.isStatus && !fjObject.isVirtual)
                return "";
            string hex = JalvirixFj.ConstructFJExternalID(fjObject, forceStatusSignal).ToString("X");
            hex = (hex.PadLeft(8, '0'));
            return "1FV:" + hex + "?";
        }
    }

}
