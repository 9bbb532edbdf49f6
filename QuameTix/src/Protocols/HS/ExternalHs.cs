/*
 * Holds one external protocol's settings, a list of units with indoor and outdoor indexes, and a
 * list of signal objects (HsObject), and converts them between an XML protocol file, a binary XBL
 * node tree and DataGridView rows. ParseProtocolXML and GetXMLProtocol read and write the XML
 * form. CreateExternalXBLNode builds the binary tree. At runtime, text lines are decoded to config
 * IDs, and value request or update lines are built from config IDs. MountUnitsArray must run
 * before the XBL build and the line methods, because it fills _enabledUnitList and
 * _enabledOUUnits, which they index by position. _enabledHIObjects is never assigned in this
 * class, so the caller must set it before those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SelroTor;
using QuameTix.Protocols.HS;
using QuameTix.Properties;
using System.Data;
using Newtonsoft.Json.Linq;
using System.IO;

namespace QuameTix.Protocols.HS
{
    public class ExternalHs : ExternalProtocol
    {
        //Strings
        private String _myTabName = "Hisense";
        /// <summary>
        /// Prefix returned by GetPrefix. The constructor replaces it, together with _myTabName,
        /// when _isHitachi is true.
        /// </summary>
        private String _myPrefix = "HS";

        //Other Variables
        public int maxObjects = -1;
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// CheckHIParams treats -1 as no limit on the number of enabled units.
        /// </summary>
        public int maxUnits = -1;

        //Columns
        public int COL_INDEX = 0; //index
        /// <summary>
        /// Positions within the block of external columns, in the same order GetExternalCols
        /// returns them. GetVisibleColumns and ExtractObjectInfoFromRow shift them by an offset
        /// passed in by the caller.
        /// </summary>
        public int COL_UNIT = 1;
        public int COL_IU = 2;
        public int COL_OU = 3;
        /// <summary>
        /// Upper bound used by CheckThisRow: a changed column index counts only when it lies in
        /// 1..columnsCount-1.
        /// </summary>
        public int columnsCount = 4;

        /// <summary>
        /// Created by the constructor when initializeForm is true, and replaced by a fresh form on
        /// every GetMyForm call.
        /// </summary>
        private frmExternalHs _myForm;
        /// <summary>
        /// Every configured unit, disabled ones included. PopulateRow indexes this list directly
        /// with an object's unitID, so a unit's position is expected to equal its idx.
        /// </summary>
        public List<HsUnit> _unitList;
        /// <summary>
        /// All signal objects in config order. GetWriteEnabled, CreateObjectNode, PopulateRow and
        /// IncrementIdxConfig use positions in this list, not configIDs.
        /// </summary>
        public List<HsObject> _hiObjects;
        /// <summary>
        /// Incremented only by ParseHIObjects. CreateHIObject adds objects without changing it.
        /// </summary>
        public int objectsCount;

        /// <summary>
        /// Enabled units in _unitList order, appended by MountUnitsArray. A unit's position here is
        /// the relative IU index carried in external IDs, and the line parsers map it back to idx
        /// through this list.
        /// </summary>
        public List<HsUnit> _enabledUnitList;
        /// <summary>
        /// Distinct outdoor addresses of enabled units, in first-seen order. A position in this
        /// list is the OU number written into IU records and decoded from external IDs when the IU
        /// bit is clear.
        /// </summary>
        public List<Hs_OuUnit> _enabledOUUnits;
        /// <summary>
        /// Searched by the XBL builders, the line parsers and GetSortedObject. It is read but never
        /// assigned here.
        /// </summary>
        public List<HsObject> _enabledHIObjects;
        public List<HsObject> _hiObjectsForRestore;

        // Columns
        DataGridViewColumn ch_index;
        DataGridViewColumn ch_unit;
        DataGridViewColumn ch_iu;
        DataGridViewColumn ch_ou;

        /// <summary>
        /// Serial and timing settings. They round-trip through the XML element of the same name,
        /// and CreateExternalXBLNode writes each one as a child node. All except baudrate are cut
        /// to their low byte.
        /// </summary>
        public bool isRS485;
        public int baudrate;
        public int dataBits;
        public int parity;
        public int checkDataPeriod;
        public int controlSystem;
        public int controlAddress;
        public int basicPollPeriodDataReqOU;
        public int checkPollPeriodDataReqOU;
        public int dataRequePollPeriod;
        public int autoAddressInterval;
        public int autoAddressTout03;
        public int autoAddressTout47;
        public int connConfirmSilenceInterval;
        public int contProcessMaxInternal;
        public int idxAddressingErr;
        
        /// <summary>
        /// Selects the prefix and tab name, and is passed to the form, to the license setup and to
        /// GetHSHIPrefix when building lines.
        /// </summary>
        public bool _isHitachi;

        
        /// <summary>
        /// Starts the unit and object lists empty and builds the grid columns. With initializeForm
        /// false no form is created until GetMyForm is called. _enabledHIObjects and
        /// _hiObjectsForRestore stay null.
        /// </summary>
        public ExternalHs(bool isHitachi, bool initializeForm = true)
        {
            
            if(initializeForm)
                _myForm = new frmExternalHs(isHitachi);

            _hiObjects = new List<HsObject>();
            _unitList = new List<HsUnit>();
            _enabledOUUnits = new List<Hs_OuUnit>();
            _enabledUnitList = new List<HsUnit>();

            InitializeDataColumns();
            _isHitachi = isHitachi;

            if (_isHitachi)
            {
                _myPrefix = "HI";
                _myTabName = "Hitachi";
            }
            
        }

        /// <summary>
        /// Builds a new form every call, so any earlier form is no longer referenced by _myForm.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalHs(_isHitachi);
            return _myForm;
        }

        /// <summary>
        /// The list order matches COL_INDEX, COL_UNIT, COL_IU and COL_OU, which the rest of the
        /// class relies on when reading cells by index.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>() { ch_index, ch_unit, ch_iu, ch_ou};
        }

        /// <summary>
        /// All four columns share one text-box cell template. Only the index column is read-only,
        /// typed as UInt32 and hidden. The others keep default value types.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell CellTemplate1 = new DataGridViewTextBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Resources.sm_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            ch_index.ValueType = typeof(UInt32);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false; // hidden column as it only has as its value the row number - 1
            ch_index.CellTemplate = CellTemplate1;
            ch_index.ToolTipText = Resources.sm_indexTooltip;

            ch_unit = new DataGridViewColumn();
            ch_unit.Name = Resources.sm_unit; 
            ch_unit.Width = 95;
            ch_unit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unit.Visible = true;
            ch_unit.CellTemplate = CellTemplate1;
            ch_unit.ToolTipText = Resources.sm_unitTooltip;

            ch_iu = new DataGridViewColumn();
            ch_iu.Name = Resources.sm_iu; 
            ch_iu.Width = 95;
            ch_iu.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_iu.Visible = true;
            ch_iu.CellTemplate = CellTemplate1;
            ch_iu.ToolTipText = Resources.sm_IUTooltip;

            ch_ou = new DataGridViewColumn();
            ch_ou.Name = Resources.sm_ou; 
            ch_ou.Width = 95;
            ch_ou.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ou.Visible = true;
            ch_ou.CellTemplate = CellTemplate1;
            ch_ou.ToolTipText = Resources.sm_OUTooltip;
            
        }

        /// <summary>
        /// Accepts every row: it always returns OK with an empty message.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the protocol's binary tree under a root of tag 0x0D. It holds thirteen one-field
        /// settings (tags 0x01 to 0x0D), then the outdoor unit list (0x0E) and the indoor unit list
        /// (0x0F), then two more settings (0x10, 0x11), in that insertion order. Any exception is
        /// logged, and the method returns false with a null node and a resource message.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                externalNode = new XblNode(0x0D);

                var fieldType = new byte[1];
                // BitConverter.GetBytes on a bool yields one byte, 1 for true and 0 for false.
                fieldType[0] = BitConverter.GetBytes(isRS485)[0];
                var node = new XblNode(0x01, 0x01, fieldType);
                externalNode.Items.Add(node);

                // Only the baudrate keeps four bytes. The value passes through
                // XBLParser.ReverseBytes first, and BitConverter.GetBytes then lays it out in the
                // machine's byte order.
                var node2 = new XblNode(0x02, 0x04, BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)baudrate)));
                externalNode.Items.Add(node2);

                fieldType = new byte[1];
                // On a little-endian machine index 0 of GetBytes(int) is the low byte, so 300
                // (0x12C) would be stored as 0x2C. Each one-byte setting therefore needs to fit 0
                // to 255.
                fieldType[0] = BitConverter.GetBytes(dataBits)[0];
                var node3 = new XblNode(0x03, 0x01, fieldType);
                externalNode.Items.Add(node3);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(parity)[0];
                var node4 = new XblNode(0x04, 0x01, fieldType);
                externalNode.Items.Add(node4);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(controlSystem)[0];
                var node5 = new XblNode(0x05, 0x01, fieldType);
                externalNode.Items.Add(node5);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(controlAddress)[0];
                var node6 = new XblNode(0x06, 0x01, fieldType);
                externalNode.Items.Add(node6);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(checkDataPeriod)[0];
                var node7 = new XblNode(0x07, 0x01, fieldType);
                externalNode.Items.Add(node7);
                
                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(dataRequePollPeriod)[0];
                var node8 = new XblNode(0x08, 0x01, fieldType);
                externalNode.Items.Add(node8);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(autoAddressInterval)[0];
                var node9 = new XblNode(0x09, 0x01, fieldType);
                externalNode.Items.Add(node9);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(autoAddressTout03)[0];
                var node10 = new XblNode(0x0A, 0x01, fieldType);
                externalNode.Items.Add(node10);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(autoAddressTout47)[0];
                var node11 = new XblNode(0x0B, 0x01, fieldType);
                externalNode.Items.Add(node11);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(connConfirmSilenceInterval)[0];
                var node12 = new XblNode(0x0C, 0x01, fieldType);
                externalNode.Items.Add(node12);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(contProcessMaxInternal)[0];
                var node13 = new XblNode(0x0D, 0x01, fieldType);
                externalNode.Items.Add(node13);


                // The outdoor list is added before the indoor list. Each IU record carries a
                // position within _enabledOUUnits rather than an address.
                var outdoorUnitsNode = CreateOUnitsNode();
                if (outdoorUnitsNode != null)
                {
                    externalNode.Items.Add(outdoorUnitsNode);
                }
                var indoorUnitsNode = CreateIUnitsNode();
                if (indoorUnitsNode != null)
                {
                    externalNode.Items.Add(indoorUnitsNode);
                }

                fieldType = new byte[1];
                // These two OU poll periods come after the unit lists even though their tags are
                // higher than the list tags.
                fieldType[0] = BitConverter.GetBytes(basicPollPeriodDataReqOU)[0];
                var node14 = new XblNode(0x10, 0x01, fieldType);
                externalNode.Items.Add(node14);

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(checkPollPeriodDataReqOU)[0];
                var node15 = new XblNode(0x11, 0x01, fieldType);
                externalNode.Items.Add(node15);

                return true;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                externalNode = null;
                messageError = Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// The first pass copies enabled units in list order. The second pass collects each
        /// distinct outdoorUnit of enabled units, skipping -1. Example: enabled units with OU 2, 0
        /// and 2, plus a disabled unit with OU 5, give addresses [2, 0]. Both lists are only
        /// appended to, never cleared here.
        /// </summary>
        internal void MountUnitsArray()
        {
            foreach (HsUnit unit in _unitList)
            {
                if (unit.enabled)
                {
                    _enabledUnitList.Add(unit);
                }
            }

            foreach (HsUnit unit in _unitList) // I Gotta do this becaused on Hitachi, the port depends of the model. I Gotta see if I have any unit on OU Model, not dependent on the prot.
            {
                if (unit.enabled && (unit.outdoorUnit != -1) && (_enabledOUUnits.FindIndex(x => x.address == unit.outdoorUnit) == -1))
                {
                    Hs_OuUnit aux = default(Hs_OuUnit);
                    aux.address = unit.outdoorUnit;

                    _enabledOUUnits.Add(aux);
                }
               
            }
        }

        /// <summary>
        /// Writes one array element per entry of _enabledOUUnits. Each element holds the 1-based
        /// address (tag 0x01), then the optional external-ID node and the optional conversions
        /// node. An empty OU list still yields the 0x0E node with an empty array.
        /// </summary>
        private XblNode CreateOUnitsNode()
        {
            XblNode unitsNode = new XblNode(0x0E);
            // The array is sized from _enabledOUUnits.Count up front, and items[i] is filled for i
            // from 0 to Count-1.
            XblArray OUnitsArray = new XblArray(0x01, 0x00, null, true, _enabledOUUnits.Count);
            for (int i = 0; i < _enabledOUUnits.Count; i++)
            {
                OUnitsArray.items[i] = new List<XblElement>();

                var fieldType = new byte[1];

                fieldType = new byte[1];
                // Addresses are stored 1-based, so address 0 is written as 1.
                fieldType[0] = BitConverter.GetBytes(_enabledOUUnits[i].address + 1)[0];
                var node = new XblNode(0x01, 0x01, fieldType);
                OUnitsArray.items[i].Add(node);

                var OUIDsNode = CreateOUExternalIDsNode(i, _enabledOUUnits);

                if (OUIDsNode != null)
                {
                    OUnitsArray.items[i].Add(OUIDsNode);
                }

                var OUConversionsNode = CreateOUConversionsNode(i, _enabledOUUnits);
                if (OUConversionsNode != null)
                {
                    OUnitsArray.items[i].Add(OUConversionsNode);
                }
                // Called after each element so the array's length and data take in the element
                // just filled.
                XBLParser.UpdateArrayLenghtAndData(ref OUnitsArray, i);
            }

            unitsNode.Items.Add(OUnitsArray);
            return unitsNode;
        }

        /// <summary>
        /// Enabled units are filtered from _unitList again in the same order MountUnitsArray used,
        /// so position i here matches _enabledUnitList[i]. Each record holds type (0x01), OU
        /// position (0x02), 1-based indoor index (0x03), and the optional 0x04 and 0x05 children.
        /// </summary>
        private XblNode CreateIUnitsNode()
        {
            XblNode unitsNode = new XblNode(0x0F);
            var enabledUnits = _unitList.Where(x => x.enabled).ToList();
            XblArray IUnitsArray = new XblArray(0x01, 0x00, null, true, enabledUnits.Count);
            for (int i = 0; i < enabledUnits.Count; i++)
            {
                IUnitsArray.items[i] = new List<XblElement>();

                var fieldType = new byte[1];

                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes((int)enabledUnits[i].type)[0];
                var node = new XblNode(0x01, 0x01, fieldType);
                IUnitsArray.items[i].Add(node);

                // Position of the unit's outdoor address in _enabledOUUnits. With addresses [2,
                // 0], a unit on OU 0 gets 1. When the address is absent, FindIndex returns -1,
                // whose low byte is 0xFF.
                var OU = _enabledOUUnits.FindIndex(x => x.address == enabledUnits[i].outdoorUnit);
                fieldType = new byte[1];
                fieldType[0] = BitConverter.GetBytes(OU)[0];
                var node2 = new XblNode(0x02, 0x01, fieldType);
                IUnitsArray.items[i].Add(node2);

                fieldType = new byte[1];
                // An indoorUnit of -1 becomes 0 here; index 3 becomes 4.
                fieldType[0] = BitConverter.GetBytes(enabledUnits[i].indoorUnit + 1)[0];
                var node3 = new XblNode(0x03, 0x01, fieldType);
                IUnitsArray.items[i].Add(node3);

                var unitNodes = CreateExternalIDsNode(i, enabledUnits);

                if (unitNodes != null)
                {
                    IUnitsArray.items[i].Add(unitNodes);
                }

                var unitConversions = CreateConversionsNode(i, enabledUnits);
                if (unitConversions != null)
                {
                    IUnitsArray.items[i].Add(unitConversions);
                }

                XBLParser.UpdateArrayLenghtAndData(ref IUnitsArray, i);
            }

            unitsNode.Items.Add(IUnitsArray);
            return unitsNode;
        }

        /// <summary>
        /// Collects the status objects of the unit at unitIdx (matched by idx, not position),
        /// sorted by signalIndex. It emits one single-byte node per distinct signal tag for objects
        /// whose conversionID is not 255. Returns null when no node was added.
        /// </summary>
        private XblNode CreateConversionsNode(int unitIdx, List<HsUnit> enabledUnits)
        {
            var hiObjects = _enabledHIObjects.Where(x => x.unitID == enabledUnits[unitIdx].idx && x.isStatus).ToList(); //I DO NOT WANT Control STATUS
            hiObjects = hiObjects.OrderBy(x => x.signalIndex).ToList();
            XblNode conversionsNode = new XblNode(0x05);
            
            for (int i = 0; i < hiObjects.Count; i++)
            {
                if (hiObjects[i].conversionID != 255)
                {
                    var fieldType = new byte[1];
                    fieldType[0] = BitConverter.GetBytes(hiObjects[i].conversionID)[0];

                    // The true argument selects the indoor tag numbering. The two OU builders pass
                    // false for the same signal index.
                    int signalNodeNumber = JalvirixHs.GetSignalNodeNumber(hiObjects[i].signalIndex, true);
                    bool found = false;
                    // When two objects map to the same tag, the first one stays. Because of the
                    // sort, that is the one with the lower signalIndex.
                    foreach (XblElement element in conversionsNode.Items)
                    {
                        if (((XblNode)element).tagId == signalNodeNumber)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        var node = new XblNode((uint)signalNodeNumber, (uint)fieldType.Length, fieldType);
                        conversionsNode.Items.Add(node);
                    }
                    // The node's length and data are refreshed after every qualifying object,
                    // whether or not a child was added.
                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);
                }
            }
            if (conversionsNode.Items.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }

            return conversionsNode;
        }

         /// <summary>
         /// Same selection as CreateConversionsNode, but it returns null before building anything
         /// when the unit has no status objects. Each child's data is the byte form of the object's
         /// externalID and useLinkTable, and the child length follows that array.
         /// </summary>
         private XblNode CreateExternalIDsNode(int unitIdx, List<HsUnit> enabledUnits)
        {
            var hiObjects = _enabledHIObjects.Where(x => x.unitID == enabledUnits[unitIdx].idx && x.isStatus.Equals(true)).ToList();
            hiObjects = hiObjects.OrderBy(x => x.signalIndex).ToList();

            if (hiObjects.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }

            XblNode eIDNode = new XblNode(0x04);
            var fieldType = new byte[1];

            for (int i = 0; i < hiObjects.Count; i++)
            {
                fieldType = JalvirixBinaryOps.GetExternalIdBytes(hiObjects[i].externalID, hiObjects[i].useLinkTable);

                int signalNodeNumber = JalvirixHs.GetSignalNodeNumber(hiObjects[i].signalIndex, true);
                bool found = false;
                foreach (XblElement element in eIDNode.Items)
                {
                    if (((XblNode)element).tagId == signalNodeNumber)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    var node = new XblNode((uint)signalNodeNumber, (uint)fieldType.Length, fieldType);
                    eIDNode.Items.Add(node);
                }
                XBLParser.UpdateNodeLenghtAndData(ref eIDNode);
            }
            if (eIDNode.Items.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }
            return eIDNode;
        }

        /// <summary>
        /// Selects status objects with unitID -1 whose OUid equals this OU's address, and writes
        /// their conversions under tag 0x03 with the outdoor tag numbering. The parameter named
        /// _enabledOUUnits hides the field of the same name; the caller passes the field.
        /// </summary>
        private XblNode CreateOUConversionsNode(int unitIdx, List<Hs_OuUnit> _enabledOUUnits)
        {
            var hiObjects = _enabledHIObjects.Where(x => x.unitID == -1 && x.OUid == _enabledOUUnits[unitIdx].address && x.isStatus).ToList();
            hiObjects = hiObjects.OrderBy(x => x.signalIndex).ToList();
            XblNode conversionsNode = new XblNode(0x03);

            for (int i = 0; i < hiObjects.Count; i++)
            {
                if (hiObjects[i].conversionID != 255)
                {
                    var fieldType = new byte[1];
                    fieldType[0] = BitConverter.GetBytes(hiObjects[i].conversionID)[0];

                    int signalNodeNumber = JalvirixHs.GetSignalNodeNumber(hiObjects[i].signalIndex, false);
                    bool found = false;
                    foreach (XblElement element in conversionsNode.Items)
                    {
                        if (((XblNode)element).tagId == signalNodeNumber)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        var node = new XblNode((uint)signalNodeNumber, (uint)fieldType.Length, fieldType);
                        conversionsNode.Items.Add(node);
                    }
                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);
                }
            }
            if (conversionsNode.Items.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }

            return conversionsNode;
        }

       /// <summary>
       /// Outdoor counterpart of CreateExternalIDsNode, built under tag 0x02. As there, the first
       /// object per tag wins and null means no qualifying objects.
       /// </summary>
       private XblNode CreateOUExternalIDsNode(int unitIdx, List<Hs_OuUnit> _enabledOUUnits)
        {
            var hiObjects = _enabledHIObjects.Where(x => x.unitID == -1 && x.OUid == _enabledOUUnits[unitIdx].address &&  x.isStatus).ToList();
            hiObjects = hiObjects.OrderBy(x => x.signalIndex).ToList();

            if (hiObjects.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }

            XblNode eIDNode = new XblNode(0x02);
            var fieldType = new byte[1];

            for (int i = 0; i < hiObjects.Count; i++)
            {
                fieldType = JalvirixBinaryOps.GetExternalIdBytes(hiObjects[i].externalID, hiObjects[i].useLinkTable);
                int signalNodeNumber = JalvirixHs.GetSignalNodeNumber(hiObjects[i].signalIndex, false);
                bool found = false;
                foreach (XblElement element in eIDNode.Items)
                {
                    if (((XblNode)element).tagId == signalNodeNumber)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    var node = new XblNode((uint)signalNodeNumber, (uint)fieldType.Length, fieldType);
                    eIDNode.Items.Add(node);
                }
                XBLParser.UpdateNodeLenghtAndData(ref eIDNode);
            }
            if (eIDNode.Items.Count == 0)
            { //if there are no external IDs, then no external ID Node should be created.
                return null;
            }
            
            return eIDNode;
        }
        #region Protocol XML file generation

        /// <summary>
        /// Every element read with SelectSingleNode(...).InnerText is required: SelectSingleNode
        /// returns null when nothing matches, and reading InnerText then throws. Only the two OU
        /// poll periods fall back to a default. UnitsList replaces _unitList, while the signals are
        /// appended to the existing _hiObjects.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            isRS485 = Convert.ToBoolean(node.SelectSingleNode("RS485").InnerText);
            baudrate = Convert.ToInt32(node.SelectSingleNode("Baudrate").InnerText);
            dataBits = Convert.ToInt32(node.SelectSingleNode("DataBits").InnerText);
            parity = Convert.ToInt32(node.SelectSingleNode("Parity").InnerText);
            controlSystem = Convert.ToInt32(node.SelectSingleNode("ControlSystem").InnerText);
            controlAddress = Convert.ToInt32(node.SelectSingleNode("ControlAddress").InnerText);
            checkDataPeriod = Convert.ToInt32(node.SelectSingleNode("CheckDataPeriod").InnerText);
            dataRequePollPeriod = Convert.ToInt32(node.SelectSingleNode("DataReqPollPeriod").InnerText);
            autoAddressInterval = Convert.ToInt32(node.SelectSingleNode("AutoAddressInterval").InnerText);
            autoAddressTout03 = Convert.ToInt32(node.SelectSingleNode("Timeout03").InnerText);
            autoAddressTout47 = Convert.ToInt32(node.SelectSingleNode("Timeout47").InnerText);
            connConfirmSilenceInterval = Convert.ToInt32(node.SelectSingleNode("ConfirmSilenceInterval").InnerText);
            contProcessMaxInternal = Convert.ToInt32(node.SelectSingleNode("ControlProcessInterval").InnerText);
            basicPollPeriodDataReqOU = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BasicDataReqPollPeriodOU",Convert.ToString(20))); //Default Value of 20ms.
            checkPollPeriodDataReqOU = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "CheckDataReqPollPeriodOU", Convert.ToString(20))); 

            XmlNode auxNode;
           
            auxNode = node.SelectSingleNode("UnitsList");
            // A missing UnitsList element passes null to ParseUnits, which throws on SelectNodes.
            // A missing Signals element is allowed.
            _unitList = ParseUnits(auxNode);

            auxNode = node.SelectSingleNode("Signals");
            ParseHIObjects(auxNode);
        }

        /// <summary>
        /// Turns each Signal element into an HsObject with conversionID reset to 255. Virtual is
        /// optional, and both of its flags default to false without it. The LineIndex element and
        /// the ID attribute written by CreateObjectNode are not read back.
        /// </summary>
        private void ParseHIObjects(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode node in auxNode.SelectNodes("Signal"))
            {
                // HsObject is a value type, since fields are assigned right after default(), so
                // every object starts with all fields zeroed before these reads.
                HsObject hiObject = default(HsObject);

                // Convert.ToInt16 throws OverflowException for text outside -32768 to 32767.
                hiObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                hiObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText); //IDX Already ajusted when loading the XML
                // These strings use the "index,flag;index,flag" form that CreateObjectNode writes.
                hiObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                hiObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                hiObject.conversionID = 255; // used only in XML Generation
                hiObject.unitID = Convert.ToInt16(node.SelectSingleNode("UnitIndex").InnerText);
                hiObject.OUid = Convert.ToInt16(node.SelectSingleNode("OUIndex").InnerText);
                hiObject.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                hiObject.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                hiObject.signalSpecIndex = Convert.ToInt32(node.SelectSingleNode("SignalSpecIndex").InnerText); //AC_SignalSpecIndex y OU_SignalDifference

                XmlNode childNode = node.SelectSingleNode("Virtual");
                if (childNode != null)
                {
                    hiObject.isVirtual = Convert.ToBoolean(childNode.Attributes["Status"].Value);
                    hiObject.isFixed = Convert.ToBoolean(childNode.Attributes["Fixed"].Value);
                }
                else
                {
                    hiObject.isVirtual = false;
                    hiObject.isFixed = false;
                }

                _hiObjects.Add(hiObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Each Unit element must carry all six attributes; a missing one makes the indexer return
        /// null and the .Value read throw. Type is cast to HsUnitType without a range check.
        /// </summary>
        private List<HsUnit> ParseUnits(XmlNode auxNode)
        {
            var units = new List<HsUnit>();
            foreach (XmlNode node in auxNode.SelectNodes("Unit"))
            {
                HsUnit unit = new HsUnit();

                unit.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                unit.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                unit.description = node.Attributes["Description"].Value;
                unit.type = (HsUnitType)Convert.ToInt32(node.Attributes["Type"].Value);
                unit.indoorUnit = Convert.ToInt32(node.Attributes["IndoorUnit"].Value);
                unit.outdoorUnit = Convert.ToInt32(node.Attributes["OutdoorUnit"].Value);

                units.Add(unit);
            }

            return units;
        }

        /// <summary>
        /// Writes the same element names ParseProtocolXML reads. Because the reader looks elements
        /// up by name, the different write order does not matter. bool.ToString gives "True" or
        /// "False", which Convert.ToBoolean reads back. Returns the node that was passed in.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement childNode;

            childNode = xDoc.CreateElement("RS485");
            childNode.InnerText = isRS485.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("Baudrate");
            childNode.InnerText = baudrate.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("DataBits");
            childNode.InnerText = dataBits.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("Parity");
            childNode.InnerText = parity.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("ControlSystem");
            childNode.InnerText = controlSystem.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("ControlAddress");
            childNode.InnerText = controlAddress.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("CheckDataPeriod");
            childNode.InnerText = checkDataPeriod.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("DataReqPollPeriod");
            childNode.InnerText = dataRequePollPeriod.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("BasicDataReqPollPeriodOU");
            childNode.InnerText = basicPollPeriodDataReqOU.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("CheckDataReqPollPeriodOU");
            childNode.InnerText = checkPollPeriodDataReqOU.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("AutoAddressInterval");
            childNode.InnerText = autoAddressInterval.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("Timeout03");
            childNode.InnerText = autoAddressTout03.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("Timeout47");
            childNode.InnerText = autoAddressTout47.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("ConfirmSilenceInterval");
            childNode.InnerText = connConfirmSilenceInterval.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("ControlProcessInterval");
            childNode.InnerText = contProcessMaxInternal.ToString();
            node.AppendChild(childNode);

            childNode = xDoc.CreateElement("UnitsList");

            
            XmlElement auxNode;
            // One Unit element per entry of _unitList, disabled units included, in list order.
            for (int i = 0; i < _unitList.Count; i++)
            {
                auxNode = CreateUnitsNode(i, xDoc);
                childNode.AppendChild(auxNode);
            }

            node.AppendChild(childNode);
            
            childNode = xDoc.CreateElement("Signals");
            for (int i = 0; i < _hiObjects.Count; i++)
            {
                auxNode = CreateObjectNode(i, xDoc);
                childNode.AppendChild(auxNode);
            }
            node.AppendChild(childNode);


            return node;
        }

        /// <summary>
        /// Writes the six attributes ParseUnits expects. A unit whose description is null throws at
        /// the ToString call.
        /// </summary>
        private XmlElement CreateUnitsNode(int i, XmlDocument xDoc)
        {
            XmlElement unitsNode = xDoc.CreateElement("Unit");

            unitsNode.SetAttribute("Index", _unitList[i].idx.ToString());
            unitsNode.SetAttribute("Enabled", _unitList[i].enabled.ToString());
            unitsNode.SetAttribute("Description", _unitList[i].description.ToString());
            unitsNode.SetAttribute("Type", ((int)_unitList[i].type).ToString());
            unitsNode.SetAttribute("IndoorUnit", _unitList[i].indoorUnit.ToString());
            unitsNode.SetAttribute("OutdoorUnit", _unitList[i].outdoorUnit.ToString());

            return unitsNode;

        }


        /// <summary>
        /// Builds the Signal element for the object at list position i. The ID attribute and
        /// idxConfig both hold configID.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement signalNode = xDoc.CreateElement("Signal");

            signalNode.SetAttribute("ID", _hiObjects[i].configID.ToString());

            XmlElement childNode;
            childNode = xDoc.CreateElement("idxConfig");
            childNode.InnerText = _hiObjects[i].configID.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("idxExternal");
            childNode.InnerText = _hiObjects[i].externalID.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("IdxOperations");
            string str = "";
            // Joins each conversion as index then ",1" or ",0" for the inverted flag, with ";"
            // between entries and no trailing separator. Operations [(3, false), (7, true)] give
            // "3,0;7,1", and an empty list gives "".
            for (int a = 0; a < _hiObjects[i].operationIDs.Count; a++)
            {
                str += _hiObjects[i].operationIDs[a].ConversionIndex.ToString();
                //Also generate the Flag
                if (_hiObjects[i].operationIDs[a].IsInverted)
                {
                    str += ",1";
                }
                else
                {
                    str += ",0";
                }

                if (a != _hiObjects[i].operationIDs.Count - 1)
                {
                    str += ";";
                }
            }
            childNode.InnerText = str;
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("IdxFilters");
            str = "";
            for (int a = 0; a < _hiObjects[i].filterIDs.Count; a++)
            {
                str += _hiObjects[i].filterIDs[a].ConversionIndex.ToString();
                //Also generate the Flag
                if (_hiObjects[i].filterIDs[a].IsInverted)
                {
                    str += ",1";
                }
                else
                {
                    str += ",0";
                }

                if (a != _hiObjects[i].filterIDs.Count - 1)
                {
                    str += ";";
                }
            }
            childNode.InnerText = str;
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("UnitIndex");
            childNode.InnerText = _hiObjects[i].unitID.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("OUIndex");
            childNode.InnerText = _hiObjects[i].OUid.ToString();
            signalNode.AppendChild(childNode);

            // LineIndex is written with the OUid value.
            childNode = xDoc.CreateElement("LineIndex");// Doesnt matter for HITACHI
            childNode.InnerText = _hiObjects[i].OUid.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("Virtual");
            childNode.SetAttribute("Status", _hiObjects[i].isVirtual.ToString());
            childNode.SetAttribute("Fixed", _hiObjects[i].isFixed.ToString());
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("IsStatus");
            childNode.InnerText = _hiObjects[i].isStatus.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("SignalIndex");
            childNode.InnerText = _hiObjects[i].signalIndex.ToString();
            signalNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("SignalSpecIndex");
            childNode.InnerText = _hiObjects[i].signalSpecIndex.ToString();
            signalNode.AppendChild(childNode);

            return signalNode;
        }
        #endregion

        #region Creation of Hi Objects for Import Settings
        /// <summary>
        /// Adds an object built from import values. Filters start empty. A conversionID of -1 means
        /// no operation; any other value adds one operation with the given inverted flag. The int
        /// arguments for config and external ID are cast to short, keeping only the low 16 bits.
        /// </summary>
        public void CreateHIObject(int idxConfig, int idxExternal, int unitIndex, int ouIndex, bool isVirtual, bool isFixed, bool isStatus,int signalIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted =false)
        {
            HsObject hiObject = default(HsObject);

            hiObject.configID = (short)idxConfig;
            hiObject.externalID = (short)idxExternal; //IDX Already ajusted when loading the XML
            hiObject.unitID = unitIndex;
            hiObject.OUid = ouIndex;

            //Conversions
            hiObject.filterIDs = new List<ConversionId>(); //Stateless Convs will come at the end File
            hiObject.operationIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                var PointerConv = new ConversionId();
                PointerConv.ConversionIndex = (short)conversionID;
                
                //Flag
                PointerConv.IsInverted = conversionInverted;
                
                hiObject.operationIDs.Add(PointerConv);
            }

            // 255 is the value the XBL conversion builders skip.
            hiObject.conversionID = 255; // used only in XML Generation
            hiObject.isVirtual = isVirtual;
            hiObject.isFixed = isFixed;
            hiObject.isStatus = isStatus;
            hiObject.signalIndex = signalIndex;
            hiObject.signalSpecIndex = signalSpecIndex; //AC_SignalSpecIndex y OU_SignalDifference

            _hiObjects.Add(hiObject);
        }
        #endregion

        public void OpenMyFormAux() { }

 
        #region Populate Datagrid

        /// <summary>
        /// Appends four read-only text cells in COL order for the object at list position i. The
        /// row header shows the raw configID, while the index cell shows it 1-based.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell CellTemplate1 = new DataGridViewTextBoxCell();
            DataGridViewCell newCell;

            row.HeaderCell.Value = _hiObjects[i].configID.ToString(); //COL_INDEX


            newCell = new DataGridViewTextBoxCell();
            newCell.Value = (_hiObjects[i].configID + 1).ToString(); //Index Col
            newCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newCell);
            newCell.ReadOnly = true;

            newCell = new DataGridViewTextBoxCell(); //UNIT
            // unitID 2 with description "Hall" shows "Unit 3 - Hall"; with an empty description
            // just "Unit 3".
            if (_hiObjects[i].unitID == -1) //NO UNIT - ONLY OU
            {
                newCell.Value = "-"; 
            }
            else if (!string.IsNullOrEmpty(_unitList[_hiObjects[i].unitID].description))
            {
                newCell.Value = "Unit " + (_hiObjects[i].unitID + 1).ToString() + " - " + _unitList[_hiObjects[i].unitID].description;
            }
            else
            {
                newCell.Value = "Unit " + (_hiObjects[i].unitID + 1).ToString();
            }
            row.Cells.Add(newCell);
            newCell.ReadOnly = true;

            //IU
             newCell = new DataGridViewTextBoxCell();   
           
             if(_hiObjects[i].unitID == -1)
             {
                newCell.Value = "-";
             }
             else if(_unitList[_hiObjects[i].unitID].indoorUnit == -1)
             {
                newCell.Value = "-";
             }
             else
             {
                newCell.Value = (_unitList[_hiObjects[i].unitID].indoorUnit + 1).ToString();
             }
           
            row.Cells.Add(newCell);
            newCell.ReadOnly = true;

            //OU
            newCell = new DataGridViewTextBoxCell();
            // The object's own OUid takes priority. Otherwise the unit's outdoorUnit is shown
            // 1-based. Only when both unitID and OUid are -1 does the cell show "-".
            if (_hiObjects[i].OUid != -1)
            {
                newCell.Value = (_hiObjects[i].OUid + 1).ToString();
            }
            else if (_hiObjects[i].unitID != -1)
            {
                newCell.Value = (_unitList[_hiObjects[i].unitID].outdoorUnit + 1).ToString();
            }
            else
            {
                newCell.Value = "-";
            }
          
            row.Cells.Add(newCell);
            newCell.ReadOnly = true;          
        }

        #endregion

      #region Check Row

        /// <summary>
        /// On every path the same row object is returned with no cell changed, and isCorrect is
        /// left as the caller passed it.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            int idx;

            idx = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);
            DataGridViewRow row = dataGridViewRow;

            if (indexChanged >= columnsCount || indexChanged <= 0) {
                //No change
            }
            else if(row.Cells[indexChanged].Value != null)
            {
                var aux = (string)row.Cells[indexChanged].Value;
    
            }
            return row;
        }
        #endregion

        /// <summary>
        /// Every object counts as enabled.
        /// </summary>
        internal bool IsEnabledDevice(HsObject hiObject)
        {
            return true;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {

        }

        /// <summary>
        /// Looks up by position in _hiObjects. An object with both unitID and OUid at -1 is never
        /// writable; otherwise isStatus decides. For example, unitID 0 with isStatus true returns
        /// true.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if((_hiObjects[index].OUid == -1) && (_hiObjects[index].unitID == -1))
            {
                return false;
            }
            else if (_hiObjects[index].isStatus)
            {
                return true;
            }else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds increment to configID for every object after position offset, and sets externalID
        /// to the same new value. With configIDs 0 to 7, offset 4 and increment 1, positions 5, 6
        /// and 7 become 6, 7 and 8.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {

            for (int i = offset + 1; i < _hiObjects.Count; i++)
            {
                var aux = _hiObjects[i].configID + increment;
                // The list indexer returns a copy of the value-type HsObject, so the copy is
                // changed and written back.
                var hsObject = _hiObjects[i];
                hsObject.configID = (short)aux;
                hsObject.externalID = (short)aux;
                _hiObjects[i] = hsObject;
            }

        }

        /// <summary>
        /// Builds an object from a grid row. configID and externalID both come from offsetCfgId,
        /// and unitID comes from the text of the unit cell. Every other field not set here keeps
        /// its default. A null value in the cells read throws at ToString.
        /// </summary>
        internal HsObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            HsObject hiObject = default(HsObject);
            hiObject.configID = (short)offsetCfgId;
            hiObject.externalID = (short)hiObject.configID; //Used in Excel Import
            hiObject.unitID = JalvirixHs.GetIndexFromGroupName(row.Cells[COL_UNIT + offsetColumn].Value.ToString());
            hiObject.isFixed = true;
            hiObject.isVirtual = false;

            // Filters and operations are both parsed from the second-to-last cell; the two calls
            // differ only in their second flag.
            hiObject.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true,row.Cells[row.Cells.Count - 2].Value.ToString()); // Filters
            hiObject.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString()); //operation

            return hiObject;
        }
        /// <summary>
        /// Fails when the number of enabled units exceeds maxUnits, unless maxUnits is -1. It then
        /// fails when two enabled units on the same outdoor address from 0 to 62 share an
        /// indoorUnit. Units on different addresses may reuse an indoor index.
        /// </summary>
        internal bool CheckHIParams(out string errorMessage)
        {
            int count = 0;
            foreach (HsUnit unit in _unitList)
            {
                if (unit.enabled)
                {
                    count++;
                }
            }
            if(count > maxUnits && maxUnits != -1)
            {
                errorMessage = "Max Number of Hisense Air Units reached. Max = " + maxUnits.ToString();
                return false;
            }
            for (int i = 0; i < 63; i++)
            {
                // Grouping by indoorUnit and skipping the first of each group leaves only the
                // duplicates. Two enabled units on OU 1 with indoor index 4 leave one entry, so
                // the check fails.
                if (_unitList.Where(x => x.enabled && x.outdoorUnit == i).
                                     ToList().
                                     GroupBy(s => s.indoorUnit).
                                     SelectMany(grp => grp.Skip(1)).ToList().Count > 0)
                {
                    errorMessage = "IU Index must be unique, Please, check the Units configuration";
                    return false;
                }
            }

            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Decodes the hex after the first ':' in aux[0] and returns the matching object's
        /// configID, or -1. It also returns -1 on any exception, such as bad hex or an OU position
        /// beyond _enabledOUUnits.
        /// </summary>
        internal int ParseHSExternalID(string[] aux, bool useControlStatus)
        {
            try
            {
                int value = int.Parse(aux[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                // Layout: bit 15 OU object, bit 14 status, bit 13 clear when an indoor unit is
                // given, bits 6 to 12 unit index, bits 0 to 5 signal. Example 0x4085: bits 15 and
                // 13 clear, bit 14 set, unit 2, signal 5.
                bool isOUObject = ((value & 0x8000) >> 15) == 1;
                //Bit 14 - 1 if Control says so or if is a Stat and Only Stat is allowed
                bool isStatus = ((value & 0x4000) >> 14) == 1;
                bool isIUAvailable = ((value & 0x2000) >> 13) == 0;
                int unitIndex = (value & 0x1FC0) >> 6; 
                int signalIndex = (value & 0x3F);

                // A relative IU index at or beyond the enabled-unit count is kept as it is.
                if (isOUObject == false && unitIndex != -1 && isIUAvailable && _enabledUnitList.Count > unitIndex)
                { 
                   // IU has an idx relative to the number of enabled objects. Here we get it back
                    unitIndex = _enabledUnitList[unitIndex].idx;
                }
                

                int ret;
                // Without useControlStatus the first object matching unit and signal is taken,
                // whatever its status. With it, isStatus must also equal bit 14.
                if (useControlStatus == false)
                {
                    if (isOUObject) { 
                        ret = _enabledHIObjects.FindIndex(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
                    }
                    else if (isIUAvailable)
                    {
                        ret = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex);
                    }
                    else
                    {
                        // When bit 13 is set, the unit field is a position in _enabledOUUnits, and
                        // objects are matched on that entry's address.
                        ret = _enabledHIObjects.FindIndex(x => x.OUid == _enabledOUUnits[unitIndex].address && x.signalIndex == signalIndex);
                    }
                }
                else
                {
                    if (isOUObject){ 
                        ret = _enabledHIObjects.FindIndex(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                    else if (isIUAvailable)
                    {
                        ret = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                    else
                    {
                        ret = _enabledHIObjects.FindIndex(x => x.OUid == _enabledOUUnits[unitIndex].address && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                }
          

                if (ret != -1)
                {
                    return _enabledHIObjects[ret].configID;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return -1;
            }
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        /// <summary>
        /// Splits the line at '=', decodes the hex ID before it as in ParseHSExternalID, and sets
        /// id to the matching configID and value to the number after '='. Unlike ParseHSExternalID,
        /// it has no try/catch, so bad hex, a missing '=' or a bad OU position throws to the
        /// caller.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, bool useReadDistinction = false)
        {
            string[] newValue;
            newValue = line.Split('=');
            int ext = int.Parse(newValue[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
            bool isOUObject = ((ext & 0x8000) >> 15) == 1;
            //Bit 14 - Control Bit, 1 is read and 0 is write. But is not used in the Array
            bool isRead = ((ext & 0x4000) >> 14) == 1;
            bool isIUAvailable = ((ext & 0x2000) >> 13) == 0;
            int unitIndex = (ext & 0x1FC0) >> 6; 
            int signalIndex = (ext & 0x3F);

            if (isOUObject == false && unitIndex != -1 && isIUAvailable && _enabledUnitList.Count > unitIndex) 
            {
                // IU has an idx relative to the number of enabled objects. Here we get it back
                unitIndex = _enabledUnitList[unitIndex].idx;
            }
            
            HsObject hiObject;
            int found;
            if (isOUObject)
            {
                found = _enabledHIObjects.FindIndex(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
            }
            else if (isIUAvailable)
            {
                if (useReadDistinction) //Two signals instead of Read/Write state
                {
                    // Here a line with bit 14 set matches an object whose isStatus is false, and a
                    // clear bit matches a status object.
                    found = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus ==! isRead);
                }
                else
                {
                    found = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex);
                }
                
             } else
            {
                int aux = _enabledOUUnits[unitIndex].address;
                found = _enabledHIObjects.FindIndex(x => x.OUid == aux && x.signalIndex == signalIndex);
            }

            // When nothing matches, id becomes -1.
            hiObject = found != -1 ? _enabledHIObjects[found] : default(HsObject);
            id = found != -1 ? hiObject.configID : -1;
            // The value text "f" maps to 255. Otherwise only the text before the first ';' is
            // parsed with invariant culture, so "21.5;..." gives 21.5.
            if (newValue[1] == "f")
            {
                value = 255;
            }
            else
            {
                value = float.Parse(newValue[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// objConfigID is used as a position in _hiObjects, and that object's configID is then
        /// looked up through GetSortedObject. IU objects get a relative IU index and OU-only
        /// objects a relative OU index; the other index stays -1.
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            var aux = GetSortedObject(_hiObjects[objConfigID].configID);
            int IUid = -1;
            int OUid = -1;
            if (aux.unitID != -1)
            {
                IUid = JalvirixHs.GetRelativeIUIndex(aux, _enabledUnitList);
            }
            else if (aux.OUid != -1)
            {
                OUid = JalvirixHs.GetRelativeOUIndex(aux, _enabledOUUnits);
            }

            var hsExt = JalvirixHs.ConstructHSExternalID(aux, IUid, OUid).ToString("X");

            // ToString("X") gives uppercase hex without leading zeros, so 0x4085 becomes "4085"
            // and then "00004085".
            hsExt = hsExt.PadLeft(8, '0');
            return "1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":" + hsExt + "?";
        }

        internal string CreateExternalUpdateValueLine(string value, int id)
        {
            // Unlike CreateExternalAskValueLine, id is taken directly as a configID.
            HsObject aux = GetSortedObject(id);
            string line;
            int IUid = -1;
            int OUid = -1;

            if (aux.unitID != -1)
            {
                IUid = JalvirixHs.GetRelativeIUIndex(aux, _enabledUnitList);
            }
            else if(aux.OUid != -1)
            {
                OUid = JalvirixHs.GetRelativeOUIndex(aux, _enabledOUUnits);
            }

            line = JalvirixHs.CreateSignalViewerLineNoPrefix(aux, value, IUid, OUid);
            // An empty line from the helper is returned as "" without the "1" and prefix.
            if (line == "")
            {
                return "";
            }
            return  "1" +  JalvirixHs.GetHSHIPrefix(_isHitachi)  + ":" + line;
        }
        public override string GetPrefix()
        {
            return _myPrefix;
        }

        /// <summary>
        /// The hidden index column is left out; the three shown columns are added shifted by
        /// offset.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_UNIT + offset);
            visibleCols.Add(COL_IU + offset);
            visibleCols.Add(COL_OU + offset);
        }

        /// <summary>
        /// Multiselect is allowed for every column.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true; //All Checked
        }

        /// <summary>
        /// Objects in _enabledHIObjects take priority. When neither list holds the configID,
        /// List.Find returns default(HsObject), with every field zero.
        /// </summary>
        internal HsObject GetSortedObject(int objConfigID)
        {
            //Objects were sorted by Configuration ID and IDX is the same. This is not possible because of the use of JalvirixHs.AddConversionsAndSort
            if (_enabledHIObjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return _enabledHIObjects.Find(x => x.configID == objConfigID);
            }
            return _hiObjects.Find(x => x.configID == objConfigID);
        }

        /// <summary>
        /// InitializeUnitsArray, InitializeComms and InitializeLicense run before FillUnitsTable,
        /// and autoChangeTable is true only while FillUnitsTable runs.
        /// </summary>
        internal void LoadFormOptions(frmExternalHs externalForm, V6CommObject mComm)
        {
            externalForm.InitializeUnitsArray(_unitList);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(maxUnits, _isHitachi);
            externalForm.autoChangeTable = true;
            externalForm.FillUnitsTable();
            externalForm.autoChangeTable = false;
        }

        /// <summary>
        /// The index, IU and OU columns sort as numbers and the unit column as text. The index is
        /// compared against the COL values without an offset.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if(index == COL_INDEX)
            {
                return true;
            }
            if (index == COL_IU)
            {
                return true;
            }
            if (index == COL_OU)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts any value for any column, returning OK with an empty message.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, Object value, out string errorMessage, out RowValidation errorRow, List<Object> args = null)
        {
            errorMessage = "";
            errorRow = RowValidation.OK;
            return true;
        }
    }
}
