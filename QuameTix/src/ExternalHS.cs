/*
 * Holds the configuration for a serial link to Hisense or Hitachi air-conditioning units and turns
 * it into three forms: XML for saving and loading, a binary XBL tree for the device, and grid rows
 * for the editor. ParseProtocol fills the link parameters, the unit list and the signal objects
 * from XML, and GetXMLProtocol writes them back under the same element names. Before
 * CreateExternalXBLNode or ParseHSExternalID runs, MountUnitsArray must have built the enabled
 * unit and outdoor-unit lists, and _enabledHIObjects must be filled. The XBL builders and the
 * external-ID lookup both depend on the order of those enabled lists, so positions in them act as
 * wire indexes.
 */
#region USES
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Net.Sockets;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using Ionic.Zip;
using MetroFramework.Controls;

#endregion

namespace QuameTix
{
    /// <summary>
    /// Protocol handler selected by the isHitachi flag; the flag changes only the tab name, the
    /// prefix and the form variant, while the data model and encoding stay the same.
    /// </summary>
    internal class ExternalHS : ExternalProtocol
    {
        #region VARIABLES

        /// <summary>
        /// Column positions inside the external block of a grid row; they match the order
        /// GetExternalCols returns and the order PopulateRow adds cells.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_UNIT = 1;
        public int COL_IU = 2;
        public int COL_OU = 3;
        /// <summary>
        /// Number of external columns; CheckThisRow only looks at changed column indexes from 1 up
        /// to but not including this value.
        /// </summary>
        public int columnsCount = 4;

        public const int MAX_STRING_LENGTH = 128;

        /// <summary>
        /// Replaced by a new form every time GetMyForm is called, so it holds only the most
        /// recently created form.
        /// </summary>
        private frmExternalHS _myForm = null;
        /// <summary>
        /// Every configured unit, enabled or not, in file order; PopulateRow and
        /// GetIndexFromGroupName treat a unit's idx as its position in this list.
        /// </summary>
        public List<HSUnit> _unitList;
        /// <summary>
        /// Every signal object in configuration order; grid row i is built from element i.
        /// </summary>
        public List<HSObject> _hiObjects;
        /// <summary>
        /// Counts only the objects added by ParseHIObjects, not those added through CreateHIObject.
        /// </summary>
        public int objectsCount = 0;
        /// <summary>
        /// Filled by MountUnitsArray with the enabled units in list order; ParseHSExternalID maps a
        /// wire unit position to a unit idx through this list.
        /// </summary>
        public List<HSUnit> _enabledUnitList;
        /// <summary>
        /// One entry per distinct outdoor address used by an enabled unit; an entry's position here
        /// is the outdoor index written into each indoor unit's XBL record.
        /// </summary>
        public List<HS_OUUnit> _enabledOUUnits;
        /// <summary>
        /// Subset of signal objects that the XBL builders, ParseHSExternalID and GetSortedObject
        /// search; it must be assigned before any of them is called.
        /// </summary>
        public List<HSObject> _enabledHIObjects;

        private string _myTabName = "Hisense";
        private string _myPrefix = "HS";
        public int maxObjects = -1;
        /// <summary>
        /// A value of -1 means no limit; CheckHIParams compares the count of enabled units against
        /// maxUnits only when it is not -1.
        /// </summary>
        public int maxUnits = -1;
        public List<HSObject> _hiObjectsForRestore;

        private DataGridViewColumn ch_index = null;
        private DataGridViewColumn ch_unit = null;
        private DataGridViewColumn ch_iu = null;
        private DataGridViewColumn ch_ou = null;



        
        /// <summary>
        /// Serial-link parameters; each one is read from and written to its own XML element and
        /// encoded as its own XBL tag in CreateExternalXBLNode.
        /// </summary>
        public bool isRS485 = false;
        public int baudrate;
        public int dataBits;
        public int parity = 0;
        public int checkDataPeriod;
        public int controlSystem = 0;
        public int controlAddress;
        public int basicPollPeriodDataReqOU;
        public int checkPollPeriodDataReqOU;
        public int dataRequePollPeriod;
        public int autoAddressInterval = 0;
        public int autoAddressTout03 = 0;
        public int autoAddressTout47 = 0;
        public int connConfirmSilenceInterval = 0;
        public int contProcessMaxInternal = 0;
        public int idxAddressingErr = 0;

        /// <summary>
        /// Selects the Hitachi form variant, prefix and tab name; only the bool constructor sets it
        /// to true.
        /// </summary>
        public bool _isHitachi = false;
        #endregion

        #region INITIALIZATION

        /// <summary>
        /// Default constructor, which always sets up the Hisense variant with prefix "HS" and tab
        /// "Hisense".
        /// </summary>
        public ExternalHS()
        {
            _myForm = new frmExternalHS(_isHitachi);
            _hiObjects = new List<HSObject>();
            _unitList = new List<HSUnit>();
            _enabledOUUnits = new List<HS_OUUnit>();
            _enabledUnitList = new List<HSUnit>();
            _isHitachi = false;
            InitializeDataColumns();
        }

        /// <summary>
        /// Creates the form with the argument directly, because the _isHitachi field is assigned
        /// only later in this constructor.
        /// </summary>
        public ExternalHS(bool isHitachi)
        {
            _myForm = new frmExternalHS(isHitachi);
            _hiObjects = new List<HSObject>();
            _unitList = new List<HSUnit>();
            _enabledOUUnits = new List<HS_OUUnit>();
            _enabledUnitList = new List<HSUnit>();
            InitializeDataColumns();
            _isHitachi = isHitachi;
            if (_isHitachi)
            {
                _myPrefix = "HI";
                _myTabName = "Hitachi";
            }
        }

        /// <summary>
        /// Builds a new form on each call using the current _isHitachi value, so callers get a
        /// fresh instance every time.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalHS(_isHitachi);
            return _myForm;
        }
        
        /// <summary>
        /// Returns the four columns built in InitializeDataColumns in index, unit, IU, OU order,
        /// which is the order the COL_ constants assume.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn> { ch_index, ch_unit, ch_iu, ch_ou };
        }
        /// <summary>
        /// Builds the four external grid columns; the constructors call it, so GetExternalCols
        /// never returns null columns.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell tempCell = new DataGridViewTextBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Properties.Resources.sm_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            // The index column is typed as uint and hidden, so the 1-based index appears only
            // where the caller shows the column.
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = tempCell;
            ch_index.ToolTipText = Properties.Resources.sm_indexTooltip;
            
            ch_unit = new DataGridViewColumn();
            ch_unit.Name = Properties.Resources.sm_unit;
            ch_unit.Width = 95;
            ch_unit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_unit.Visible = true;
            ch_unit.CellTemplate = tempCell;
            ch_unit.ToolTipText = Properties.Resources.sm_unitTooltip;
            
            ch_iu = new DataGridViewColumn();
            ch_iu.Name = Properties.Resources.sm_iu;
            ch_iu.Width = 95;
            ch_iu.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_iu.Visible = true;
            ch_iu.CellTemplate = tempCell;
            ch_iu.ToolTipText = Properties.Resources.sm_IUTooltip;
            
            ch_ou = new DataGridViewColumn();
            ch_ou.Name = Properties.Resources.sm_ou;
            ch_ou.Width = 95;
            ch_ou.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ou.Visible = true;
            ch_ou.CellTemplate = tempCell;
            ch_ou.ToolTipText = Properties.Resources.sm_OUTooltip;
        }

        /// <summary>
        /// Accepts every imported spreadsheet row without checks and always returns an empty
        /// message.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        #endregion

        #region XBL_FUNCTIONS
        /// <summary>
        /// Builds the XBL container with tag 13. Tags 1–13 carry the link parameters, 14 and 15
        /// carry the outdoor and indoor unit trees, and 16–17 carry the outdoor poll periods. Every
        /// parameter except the baud rate is sent as one byte.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            #region XBL

            // Container node with no own payload; each child node is added below in tag order.
            XBLNode tempNode = new XBLNode(13, 0x00, null, true);

            //PARAMETERS

            //RS485
            byte[] value = new byte[1];
            // BitConverter.GetBytes on a bool yields a single byte, 1 or 0. The baud rate that
            // follows is the one four-byte field; it goes through XBLParser.ReverseBytes before
            // conversion.
            value[0] = BitConverter.GetBytes(isRS485)[0];
            XBLNode obj1 = new XBLNode(1, 1, value, false);
            tempNode.items.Add(obj1);

            //BAUDRATE
            XBLNode obj2 = new XBLNode(2, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudrate)), false);
            tempNode.items.Add(obj2);

            //BYTESIZE
            value = new byte[1];
            // Only byte [0] of the int is kept, which is the low-order byte on little-endian
            // machines; for example 300 becomes 44, because 300 − 256 = 44.
            value[0] = BitConverter.GetBytes(dataBits)[0];
            XBLNode obj3 = new XBLNode(3, 1, value, false);
            tempNode.items.Add(obj3);

            //PARITY
            value = new byte[1];
            value[0] = BitConverter.GetBytes(parity)[0];
            XBLNode obj4 = new XBLNode(4, 1, value, false);
            tempNode.items.Add(obj4);

            //CONTROL SYSTEM
            value = new byte[1];
            value[0] = BitConverter.GetBytes(controlSystem)[0];
            XBLNode obj5 = new XBLNode(5, 1, value, false);
            tempNode.items.Add(obj5);

            //CONTROL ADDRESS
            value = new byte[1];
            value[0] = BitConverter.GetBytes(controlAddress)[0];
            XBLNode obj6 = new XBLNode(6, 1, value, false);
            tempNode.items.Add(obj6);

            //CHECK DATA PERIOD
            value = new byte[1];
            value[0] = BitConverter.GetBytes(checkDataPeriod)[0];
            XBLNode obj8 = new XBLNode(7, 1, value, false);
            tempNode.items.Add(obj8);

            //DATA REQ POLL PERIOD
            value = new byte[1];
            value[0] = (byte)BitConverter.GetBytes(dataRequePollPeriod)[0];
            XBLNode obj13 = new XBLNode(8, 1, value, false);
            tempNode.items.Add(obj13);

            //AUTO ADDRESS INTERVAL
            value = new byte[1];
            value[0] = BitConverter.GetBytes(autoAddressInterval)[0];
            XBLNode obj14 = new XBLNode(9, 1, value, false);
            tempNode.items.Add(obj14);

            //AUTO ADDRESS TOUT03
            value = new byte[1];
            value[0] = BitConverter.GetBytes(autoAddressTout03)[0];
            XBLNode obj15 = new XBLNode(10, 1, value, false);
            tempNode.items.Add(obj15);

            //AUTO ADDRESS TOUT47
            value = new byte[1];
            value[0] = BitConverter.GetBytes(autoAddressTout47)[0];
            XBLNode obj16 = new XBLNode(11, 1, value, false);
            tempNode.items.Add(obj16);

            //CONNECT CONFIRM SILENCE INTERVAL
            value = new byte[1];
            value[0] = BitConverter.GetBytes(connConfirmSilenceInterval)[0];
            XBLNode obj17 = new XBLNode(12, 1, value, false);
            tempNode.items.Add(obj17);

            //CONTROL PROCESS INTERVAL
            value = new byte[1];
            value[0] = BitConverter.GetBytes(contProcessMaxInternal)[0];
            XBLNode obj18 = new XBLNode(13, 1, value, false);
            tempNode.items.Add(obj18);

            // Outdoor units go before indoor units; both builders read _enabledOUUnits, so
            // MountUnitsArray must already have run.
            XBLNode nOUnits = CreateOUnitsNode();
            if (nOUnits != null)
                tempNode.items.Add(nOUnits);

            XBLNode nIUnits = CreateIUnitsNode();
            if (nIUnits != null)
                tempNode.items.Add(nIUnits);

            // The two outdoor poll periods come after the unit trees as tags 16 and 17, even
            // though the XML stores them next to DataReqPollPeriod.
            value = new byte[1];
            value[0] = BitConverter.GetBytes(basicPollPeriodDataReqOU)[0];
            XBLNode obj19 = new XBLNode(16, 1, value, false);
            tempNode.items.Add(obj19);

            value = new byte[1];
            value[0] = BitConverter.GetBytes(checkPollPeriodDataReqOU)[0];
            XBLNode obj20 = new XBLNode(17, 1, value, false);
            tempNode.items.Add(obj20);

            #endregion

            return tempNode;
        }

        


        /// <summary>
        /// Derives the enabled lists from _unitList in two passes. Both lists are appended to here,
        /// not cleared.
        /// </summary>
        internal void MountUnitsArray()
        {

            foreach (var unit in _unitList)
            {
                if (unit.enabled)
                {
                    _enabledUnitList.Add(unit);
                }
            }

            // Second pass collects distinct outdoor addresses in first-seen order, leaving out -1.
            // For example, enabled units with outdoor units 2, 0, 2 and -1 give the list [2, 0].
            foreach (var unit in _unitList)
            {
                if (unit.enabled)
                {
                    if ((unit.outdoorUnit != -1) && (_enabledOUUnits.FindIndex(x => x.address == unit.outdoorUnit) == -1))
                    {
                        HS_OUUnit au = new HS_OUUnit();
                        au.address = unit.outdoorUnit;
                        _enabledOUUnits.Add(au);
                    }
                }
            }
        }

        /// <summary>
        /// Encodes each enabled outdoor unit as one array element holding its 1-based address, then
        /// its external-ID node and conversion node when these are not null.
        /// </summary>
        private XBLNode CreateOUnitsNode()
        {
            XBLNode tempNode = new XBLNode(14, 0x00, null, true);

            // The array is sized to the enabled outdoor count up front, and each slot i is filled
            // in the loop.
            XBLArray x_ouUnits = new XBLArray(1, 0x00, null, true, _enabledOUUnits.Count);
            for (int i = 0; i < _enabledOUUnits.Count; i++)
            {
                x_ouUnits.items[i] = new List<XBLElement>();
                byte[] nodeData;

                nodeData = new byte[1];
                // Writes address + 1, so address 0 goes out as 1; only the low byte is kept.
                nodeData[0] = BitConverter.GetBytes(_enabledOUUnits[i].address + 1)[0];
                XBLNode n_uAddress = new XBLNode(1, 1, nodeData, false);
                x_ouUnits.items[i].Add(n_uAddress);
                
                // Externals for this outdoor unit
                XBLNode ox_ouExternalIDs = CreateOUExternalIDsNode(i, _enabledOUUnits);
                // Outdoor-level signals are those with unitID -1 whose OUid equals this outdoor
                // address.
                if (ox_ouExternalIDs != null)
                    x_ouUnits.items[i].Add(ox_ouExternalIDs);

                XBLNode ox_ouConversions = CreateOUConversionsNode(i, _enabledOUUnits);
                if (ox_ouConversions != null)
                    x_ouUnits.items[i].Add(ox_ouConversions);
                
                // Called once per filled element, after all of that element's children have been
                // added.
                XBLParser.UpdateArrayLenghtAndData(ref x_ouUnits, i);
            }
            tempNode.items.Add(x_ouUnits);

            return tempNode;
        }

        /// <summary>
        /// Encodes each enabled indoor unit as type, outdoor position, 1-based indoor address, and
        /// then optional external-ID and conversion nodes. The enabled set is recomputed from
        /// _unitList here instead of taken from _enabledUnitList.
        /// </summary>
        private XBLNode CreateIUnitsNode()
        {            
            XBLNode tempNode = new XBLNode(15, 0x00, null, true);
            var enabledUnits = _unitList.Where(x => x.enabled == true).ToList();

            XBLArray x_units = new XBLArray(1, 0x00, null, true, enabledUnits.Count);
            for (int i = 0; i < enabledUnits.Count; i++)
            {
                x_units.items[i] = new List<XBLElement>();
                byte[] nodeData;

                //Unit type
                nodeData = new byte[1];
                // The unit type enum is cast to int, and only its low byte is sent.
                nodeData[0] = BitConverter.GetBytes((int)enabledUnits[i].type)[0];
                XBLNode n_uType = new XBLNode(1, 1, nodeData, false);
                x_units.items[i].Add(n_uType);
                
                //OUTDOOR UNIT
                var ouPos = _enabledOUUnits.FindIndex(x => x.address == enabledUnits[i].outdoorUnit);
                // ouPos is the position in _enabledOUUnits, not the address. If the outdoor
                // addresses are [0, 3], a unit on outdoor 3 sends 1. A unit with no match gets -1,
                // whose low byte is 0xFF.
                nodeData = new byte[1];
                nodeData[0] = BitConverter.GetBytes(ouPos)[0];
                XBLNode n_ouAddress = new XBLNode(2, 1, nodeData, false);
                x_units.items[i].Add(n_ouAddress);
                
                //INDOOR UNIT
                nodeData = new byte[1];
                // Indoor address is sent 1-based, so 0 goes out as 1.
                nodeData[0] = BitConverter.GetBytes(enabledUnits[i].indoorUnit + 1)[0];
                XBLNode n_iuAddress = new XBLNode(3, 1, nodeData, false);
                x_units.items[i].Add(n_iuAddress);

                //Add externals and conversions
                XBLNode x_externalIDs = CreateExternalIDsNode(i, enabledUnits);
                if (x_externalIDs != null)
                    x_units.items[i].Add(x_externalIDs);


                XBLNode x_conversions = CreateConversionsNode(i, enabledUnits);
                if (x_conversions != null)
                    x_units.items[i].Add(x_conversions);

                XBLParser.UpdateArrayLenghtAndData(ref x_units, i);
            }
            tempNode.items.Add(x_units);

            return tempNode;
        }

        /// <summary>
        /// Collects the status signals of one indoor unit, sorted by signalIndex, and emits one
        /// one-byte conversion child per node tag. Objects whose conversionID is 255 are skipped,
        /// and if every object is skipped the method returns null.
        /// </summary>
        private XBLNode CreateConversionsNode(int unitIdx, List<HSUnit> enabledUnits)
        {
            List<HSObject> sorted = _enabledHIObjects.Where(x => x.unitID == enabledUnits[unitIdx].idx && x.isStatus == true).ToList();
            sorted = sorted.OrderBy(x => x.signalIndex).ToList();

            XBLNode tempNode = new XBLNode(5, 0x00, null, true);

            for (int i = 0; i < sorted.Count; i++)
            {
                // 255 marks "no conversion"; ParseHIObjects and CreateHIObject both set
                // conversionID to this value.
                if (sorted[i].conversionID != 255)
                {
                    byte[] nodeData = new byte[1];
                    nodeData[0] = System.BitConverter.GetBytes(sorted[i].conversionID) [0];

                    // Several signal indexes can map to the same tag. Because the list is sorted,
                    // the first object in signalIndex order wins, and later objects with the same
                    // tag are dropped.
                    var tag = JalvirixHS.GetSignalNodeNumber(sorted[i].signalIndex);
                    bool tagExists = false;
                    foreach (XBLElement node in tempNode.items)
                    {
                        if (((XBLNode) node).tagId == tag)
                        {
                            tagExists = true;
                            break;
                        }
                    }
                    if (tagExists == false)
                    {
                        XBLNode obj = new XBLNode((uint)tag, (uint)(nodeData.Length), nodeData, false);
                        tempNode.items.Add(obj);
                    }


                    // Runs for every object that passes the 255 check, including when the tag
                    // already existed and no child was added.
                    XBLParser.UpdateNodeLenghtAndData(ref tempNode);
                }
            }
            if (tempNode.items.Count == 0)
                return null;
            return tempNode;
        }

        /// <summary>
        /// Same filtering, sorting and per-tag deduplication as CreateConversionsNode, but each
        /// child carries the bytes from JalvirixBinaryOps.GetExternalIdBytes for the object's
        /// external ID and link-table flag. There is no 255 filter, so the method returns null only
        /// when the unit has no status signals.
        /// </summary>
        private XBLNode CreateExternalIDsNode(int unitIdx, List<HSUnit> enabledUnits)
        {
            List<HSObject> sorted = _enabledHIObjects.Where(x => x.unitID == enabledUnits[unitIdx].idx && x.isStatus == true).ToList();
            sorted = sorted.OrderBy(x => x.signalIndex).ToList();

            if (sorted.Count == 0)
                return null;

            XBLNode tempNode = new XBLNode(4, 0x00, null, true);

            for (int i = 0; i < sorted.Count; i++)
            {
                // The child's length is taken from whatever byte count GetExternalIdBytes returns,
                // so the payload width is not fixed here.
                byte[] nodeData = JalvirixBinaryOps.GetExternalIdBytes(sorted[i].externalID, sorted[i].useLinkTable);
                var tag = JalvirixHS.GetSignalNodeNumber(sorted[i].signalIndex);
                bool tagExists = false;
                foreach (XBLElement node in tempNode.items)
                {
                    if (((XBLNode) node).tagId == tag)
                    {
                        tagExists = true;
                        break;
                    }
                }
                if (tagExists == false)
                {
                    XBLNode obj = new XBLNode((uint)tag, (uint)(nodeData.Length), nodeData, false);
                    tempNode.items.Add(obj);
                }


                XBLParser.UpdateNodeLenghtAndData(ref tempNode);
            }

            if (tempNode.items.Count == 0)
                return null;
            return tempNode;
        }

        /// <summary>
        /// Outdoor-unit variant of CreateConversionsNode. It selects status signals with unitID -1
        /// and this outdoor address, and it builds tags with GetSignalNodeNumber(..., false), so
        /// the numbering can differ from the indoor variant.
        /// </summary>
        private XBLNode CreateOUConversionsNode(int unitIdx, List<HS_OUUnit> _enabledOUUnits)
        {
            List<HSObject> sorted = _enabledHIObjects.Where(x => x.unitID == -1 && x.OUid == _enabledOUUnits[unitIdx].address && x.isStatus == true).ToList();
            sorted = sorted.OrderBy(x => x.signalIndex).ToList();

            XBLNode tempNode = new XBLNode(3, 0x00, null, true);

            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i].conversionID != 255)
                {
                    byte[] nodeData = new byte[1];
                    nodeData[0] = System.BitConverter.GetBytes(sorted[i].conversionID )[0];

                    // The false argument is the only difference from the indoor tag lookup;
                    // matching uses the resulting tag in the same first-wins way.
                    var tag = JalvirixHS.GetSignalNodeNumber(sorted[i].signalIndex, false);
                    bool tagExists = false;
                    foreach (XBLElement node in tempNode.items)
                    {
                        if (((XBLNode)node).tagId == tag)
                        {
                            tagExists = true;
                            break;
                        }
                    }
                    if (tagExists == false)
                    {
                        XBLNode obj = new XBLNode((uint)tag, (uint)(nodeData.Length), nodeData, false);
                        tempNode.items.Add(obj);
                    }


                    XBLParser.UpdateNodeLenghtAndData(ref tempNode);
                }
            }
            if (tempNode.items.Count == 0)
                return null;
            return tempNode;
        }

        /// <summary>
        /// Outdoor-unit variant of CreateExternalIDsNode; it uses tag 2 for the container and
        /// GetSignalNodeNumber(..., false) for the children.
        /// </summary>
        private XBLNode CreateOUExternalIDsNode(int unitIdx, List<HS_OUUnit> _enabledOUUnits)
        {
            // The parameter shadows the field of the same name, but callers pass that field, so
            // both refer to the same list.
            List<HSObject> sorted = _enabledHIObjects.Where(x => x.unitID == -1 && x.OUid == _enabledOUUnits[unitIdx].address && x.isStatus == true).ToList();
            sorted = sorted.OrderBy(x => x.signalIndex).ToList();            

            if (sorted.Count == 0)
                return null;

            XBLNode tempNode = new XBLNode(2, 0x00, null, true);

            for (int i = 0; i < sorted.Count; i++)
            {
                byte[] nodeData = JalvirixBinaryOps.GetExternalIdBytes(sorted[i].externalID, sorted[i].useLinkTable);
                var tag = JalvirixHS.GetSignalNodeNumber(sorted[i].signalIndex, false);
                bool tagExists = false;
                foreach (XBLElement node in tempNode.items)
                {
                    if (((XBLNode)node).tagId == tag)
                    {
                        tagExists = true;
                        break;
                    }
                }
                if (tagExists == false)
                {
                    XBLNode obj = new XBLNode((uint)tag, (uint)(nodeData.Length), nodeData, false);
                    tempNode.items.Add(obj);
                }                

                XBLParser.UpdateNodeLenghtAndData(ref tempNode);
            }

            if (tempNode.items.Count == 0)
                return null;
            return tempNode;
        }

        #endregion

        #region PARSING

        /// <summary>
        /// Loads the link parameters, units and signals from a protocol XML node. Any of the first
        /// thirteen elements that is missing makes SelectSingleNode return null, and reading
        /// InnerText then throws.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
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
            // These two values are read with a fallback of "20", so files without them still load.
            basicPollPeriodDataReqOU = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BasicDataReqPollPeriodOU", "20"));
            checkPollPeriodDataReqOU = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "CheckDataReqPollPeriodOU", "20"));

            // The units list replaces _unitList entirely, while signals are appended to
            // _hiObjects.
            XmlNode tmpNode = node.SelectSingleNode("UnitsList");
            _unitList = ParseUnits(tmpNode);

            tmpNode = node.SelectSingleNode("Signals");
            ParseHIObjects(tmpNode);
        }

        /// <summary>
        /// Appends one HSObject per Signal element and counts each one in objectsCount. A missing
        /// Signals node is allowed and simply adds nothing.
        /// </summary>
        private void ParseHIObjects(XmlNode auxNode)
        {
            if(auxNode == null)
                return;

            foreach (XmlNode xNode in auxNode.SelectNodes("Signal"))
            {
                HSObject hiObject = new HSObject();
                hiObject.configID = Convert.ToInt16(xNode.SelectSingleNode("idxConfig").InnerText);
                hiObject.externalID = Convert.ToInt16(xNode.SelectSingleNode("idxExternal").InnerText);
                hiObject.filterIDs = JalvirixConversion.ParseConversionIDs(xNode.SelectSingleNode("IdxFilters").InnerText);
                hiObject.operationIDs = JalvirixConversion.ParseConversionIDs(xNode.SelectSingleNode("IdxOperations").InnerText);
                // The file does not store a conversion ID; every loaded object starts at 255,
                // which the XBL conversion builders treat as "none".
                hiObject.conversionID = 255;
                hiObject.unitID = Convert.ToInt16(xNode.SelectSingleNode("UnitIndex").InnerText);
                hiObject.OUid = Convert.ToInt16(xNode.SelectSingleNode("OUIndex").InnerText);
                hiObject.isStatus = Convert.ToBoolean(xNode.SelectSingleNode("IsStatus").InnerText);
                hiObject.signalIndex = Convert.ToInt32(xNode.SelectSingleNode("SignalIndex").InnerText);
                hiObject.signalSpecIndex = Convert.ToInt32(xNode.SelectSingleNode("SignalSpecIndex").InnerText);

                // The Virtual element is optional. When it is present, both its Status and Fixed
                // attributes must exist, and when it is absent both flags default to false.
                XmlNode auxXnode = xNode.SelectSingleNode("Virtual");
                if (auxXnode != null)
                {
                    hiObject.isVirtual = Convert.ToBoolean(auxXnode.Attributes["Status"].Value);
                    hiObject.isFixed = Convert.ToBoolean(auxXnode.Attributes["Fixed"].Value);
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
        /// Builds a new list with one HSUnit per Unit element. Every attribute is required, and a
        /// null auxNode or a missing attribute throws.
        /// </summary>
        private List<HSUnit> ParseUnits(XmlNode auxNode)
        {
            List<HSUnit> units = new List<HSUnit>();
            foreach (XmlNode xNode in auxNode.SelectNodes("Unit"))
            {
                HSUnit iUnit = new HSUnit();
                iUnit.idx = Convert.ToInt32(xNode.Attributes["Index"].Value);
                iUnit.enabled = Convert.ToBoolean(xNode.Attributes["Enabled"].Value);
                iUnit.description = xNode.Attributes["Description"].Value;
                // Type is stored as its integer value and cast back to the enum here, which is the
                // reverse of CreateUnitsNode.
                iUnit.type = (HSUnitType)Convert.ToInt32(xNode.Attributes["Type"].Value);
                iUnit.indoorUnit = Convert.ToInt32(xNode.Attributes["IndoorUnit"].Value);
                iUnit.outdoorUnit = Convert.ToInt32(xNode.Attributes["OutdoorUnit"].Value);

                units.Add(iUnit);
            }

            return units;
        }

        #endregion

        #region WRITE XML

        /// <summary>
        /// Writes the parameters, units and signals as children of node, using the same element
        /// names ParseProtocol reads, so a saved file loads back into the same values. The
        /// conversion ID is not written.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement Attribute;

            Attribute = xDoc.CreateElement("RS485");
            Attribute.InnerText = isRS485.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("Baudrate");
            Attribute.InnerText = baudrate.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("DataBits");
            Attribute.InnerText = dataBits.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("Parity");
            Attribute.InnerText = parity.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("ControlSystem");
            Attribute.InnerText = controlSystem.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("ControlAddress");
            Attribute.InnerText = controlAddress.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("CheckDataPeriod");
            Attribute.InnerText = checkDataPeriod.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("DataReqPollPeriod");
            Attribute.InnerText = dataRequePollPeriod.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("BasicDataReqPollPeriodOU");
            Attribute.InnerText = basicPollPeriodDataReqOU.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("CheckDataReqPollPeriodOU");
            Attribute.InnerText = checkPollPeriodDataReqOU.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("AutoAddressInterval");
            Attribute.InnerText = autoAddressInterval.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("Timeout03");
            Attribute.InnerText = autoAddressTout03.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("Timeout47");
            Attribute.InnerText = autoAddressTout47.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("ConfirmSilenceInterval");
            Attribute.InnerText = connConfirmSilenceInterval.ToString();
            node.AppendChild(Attribute);

            Attribute = xDoc.CreateElement("ControlProcessInterval");
            Attribute.InnerText = contProcessMaxInternal.ToString();
            node.AppendChild(Attribute);

            XmlElement Child;

            // Units are written in list order, one Unit element each, with all attributes as text.
            Attribute = xDoc.CreateElement("UnitsList");
            for (int i = 0; i < _unitList.Count; i++)
            {
                Child = CreateUnitsNode(i, xDoc);
                Attribute.AppendChild(Child);
            }
            node.AppendChild(Attribute);

            // Every object in _hiObjects is written, enabled or not.
            Attribute = xDoc.CreateElement("Signals");
            for (int i = 0; i < _hiObjects.Count; i++)
            {
                Child = CreateObjectNode(i, xDoc);
                Attribute.AppendChild(Child);
            }
            node.AppendChild(Attribute);

            return node;
        }

        /// <summary>
        /// Serialises unit i as attributes; Type is written as its integer value so ParseUnits can
        /// cast it back.
        /// </summary>
        private XmlElement CreateUnitsNode(int i, XmlDocument xDoc)
        {
            XmlElement iSignal;
            iSignal = xDoc.CreateElement("Unit");

            iSignal.SetAttribute("Index", _unitList[i].idx.ToString());
            iSignal.SetAttribute("Enabled", _unitList[i].enabled.ToString());
            iSignal.SetAttribute("Description", _unitList[i].description.ToString());
            iSignal.SetAttribute("Type", ((int)_unitList[i].type).ToString());
            iSignal.SetAttribute("IndoorUnit", _unitList[i].indoorUnit.ToString());
            iSignal.SetAttribute("OutdoorUnit", _unitList[i].outdoorUnit.ToString());

            return iSignal;
        }

        /// <summary>
        /// Serialises object i. Filters and operations are written as "id,flag" pairs separated by
        /// ";", with flag 1 for inverted. For example, operations {5, not inverted} and {7,
        /// inverted} become "5,0;7,1", and an empty list gives "".
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement iSignal;
            iSignal = xDoc.CreateElement("Signal");

            // The ID attribute repeats idxConfig; ParseHIObjects reads only the idxConfig element.
            iSignal.SetAttribute("ID", _hiObjects[i].configID.ToString());

            XmlElement idxConfig;
            idxConfig = xDoc.CreateElement("idxConfig");
            idxConfig.InnerText = (_hiObjects[i].configID).ToString();
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("idxExternal");
            idxConfig.InnerText = (_hiObjects[i].externalID).ToString();
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("IdxOperations");
            string saux = "";

            for (int j = 0; j < _hiObjects[i].operationIDs.Count; j++)
            {
                saux += _hiObjects[i].operationIDs[j].id.ToString();
                if (_hiObjects[i].operationIDs[j].isInverted)
                    saux += ",1";
                else
                    saux += ",0";
                if (j != _hiObjects[i].operationIDs.Count - 1)
                    saux += ";";
            }

            idxConfig.InnerText = saux;
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("IdxFilters");
            saux = "";

            for (int j = 0; j < _hiObjects[i].filterIDs.Count; j++)
            {
                saux += _hiObjects[i].filterIDs[j].id.ToString();
                if (_hiObjects[i].filterIDs[j].isInverted)
                    saux += ",1";
                else
                    saux += ",0";
                if (j != _hiObjects[i].filterIDs.Count - 1)
                    saux += ";";
            }

            idxConfig.InnerText = saux;
            iSignal.AppendChild(idxConfig);
            
            idxConfig = xDoc.CreateElement("UnitIndex");
            idxConfig.InnerText = (_hiObjects[i].unitID).ToString();
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("OUIndex");
            idxConfig.InnerText = (_hiObjects[i].OUid).ToString();
            iSignal.AppendChild(idxConfig);

            // Virtual is always written, with both attributes, even when both flags are false.
            idxConfig = xDoc.CreateElement("Virtual");
            idxConfig.SetAttribute("Status", _hiObjects[i].isVirtual.ToString());
            idxConfig.SetAttribute("Fixed", _hiObjects[i].isFixed.ToString());
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("IsStatus");
            idxConfig.InnerText = (_hiObjects[i].isStatus).ToString();
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("SignalIndex");
            idxConfig.InnerText = (_hiObjects[i].signalIndex).ToString();
            iSignal.AppendChild(idxConfig);

            idxConfig = xDoc.CreateElement("SignalSpecIndex");
            idxConfig.InnerText = (_hiObjects[i].signalSpecIndex).ToString();
            iSignal.AppendChild(idxConfig);
            


            return iSignal;
        }

        #endregion

        #region GUI

        /// <summary>
        /// Appends a new signal object. A conversionID of -1 means no operation is attached; any
        /// other value becomes the only entry in operationIDs, with the given inversion flag.
        /// </summary>
        public void CreateHIObject(int idxConfig, int idxExternal, int unitIndex, int ouIndex, bool isVirtual, bool isFixed, bool isStatus, int signalIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted = false)
        {
            HSObject hiObj = new HSObject();
            hiObj.configID = (short)idxConfig;
            hiObj.externalID = (short)idxExternal;
            hiObj.unitID = unitIndex;
            hiObj.OUid = ouIndex;
            hiObj.filterIDs = new List<ConversionID>();
            hiObj.operationIDs = new List<ConversionID>();
            if (conversionID != -1)
            {
                ConversionID convId = new ConversionID();
                convId.id = (short) conversionID;
                convId.isInverted = conversionInverted;
                hiObj.operationIDs.Add(convId);
            }
            // The XBL conversion ID always starts at 255 here; the conversionID argument goes into
            // operationIDs instead.
            hiObj.conversionID = 255;
            hiObj.isVirtual = isVirtual;
            hiObj.isFixed = isFixed;
            hiObj.isStatus = isStatus;
            hiObj.signalIndex = signalIndex;
            hiObj.signalSpecIndex = signalSpecIndex;
            
            _hiObjects.Add(hiObj);
        }

        /// <summary>
        /// Adds four read-only cells in the COL_ order for object i. The index column and the
        /// header both come from configID, but the header shows it 0-based while the first cell
        /// shows configID + 1.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell tempCell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell tempNumCell = new DataGridViewTextBoxCell();

            row.HeaderCell.Value = _hiObjects[i].configID.ToString();

            //Column 1
            tempCell.Value = (_hiObjects[i].configID + 1).ToString();
            tempCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;

            //Column 2
            tempCell = new DataGridViewTextBoxCell();
            // Unit text is "Unit N" with N 1-based, or "-" when the object has no unit;
            // GetIndexFromGroupName parses this format back.
            if (_hiObjects[i].unitID == -1)
            {
                tempCell.Value = "-";
            }
            else
            {
                tempCell.Value = "Unit " + (_hiObjects[i].unitID + 1).ToString();
            }
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;


            //Column 3
            tempCell = new DataGridViewTextBoxCell();
            // Looks up the unit by using unitID as a position in _unitList, so a unit's idx must
            // equal its list position.
            if (_hiObjects[i].unitID == -1 || _unitList[_hiObjects[i].unitID].indoorUnit == -1)
            {
                tempCell.Value = "-";
            }
            else
            {
                tempCell.Value = (_unitList[_hiObjects[i].unitID].indoorUnit + 1).ToString();
            }
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;


            //Column 4
            tempCell = new DataGridViewTextBoxCell();
            // An object's own outdoor ID takes priority. Otherwise the unit's outdoor unit is
            // used, and if neither exists the cell shows "-". All numbers are shown 1-based.
            if (_hiObjects[i].OUid != -1)
            {
                tempCell.Value = (_hiObjects[i].OUid + 1).ToString();
            }
            else if (_hiObjects[i].unitID != -1)
            {
                tempCell.Value = (_unitList[_hiObjects[i].unitID].outdoorUnit + 1).ToString();
            }
            else
            {
                tempCell.Value = "-";
            }
            row.Cells.Add(tempCell);
            tempCell.ReadOnly = true;
        }

        /// <summary>
        /// Returns the same row object it was given; only a change in columns 1 to columnsCount − 1
        /// with a non-null value is read, as a string.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            int cfgIndex = Convert.ToInt32(oldDataRow.Cells[COL_INDEX].Value);
            DataGridViewRow tempDataRow = oldDataRow;

            if ((indexChanged < columnsCount) && (indexChanged > 0))
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    string auxNewValue = (string)oldDataRow.Cells[indexChanged].Value;                    
                }
            }
            return tempDataRow;
        }

        internal bool IsEnabledDevice(HSObject hiObject)
        {            
            return true;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
        }

        /// <summary>
        /// True only for status objects attached to an outdoor unit or an indoor unit;
        /// control-system signals with both IDs at -1 return false.
        /// </summary>
        public override Boolean GetWriteEnabled(int index)
        {            
            if ((_hiObjects[index].OUid != -1) || (_hiObjects[index].unitID != -1))
                if (_hiObjects[index].isStatus == true)
                    return true;

            return false;
        }
        /// <summary>
        /// Reverses the "Unit N" text from PopulateRow: "Unit 3" gives "3" after the first five
        /// characters, and the result is 2. "-" gives -1.
        /// </summary>
        private short GetIndexFromGroupName(string s)
        {
            if (s == "-") return -1;
            
            return (short) (Convert.ToInt16(s.Substring(5)) - 1);
        }

        /// <summary>
        /// Shifts configID and sets externalID to the same shifted value for every object after
        /// position offset. With offset 2 and increment 1, objects at positions 3 and later move up
        /// by one.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment=1)
        {
            for (int i = offset + 1; i < _hiObjects.Count; i++)
            {
                int tmpNum =  _hiObjects[i].configID + increment;
                HSObject hiObj = _hiObjects[i];
                hiObj.configID = (short)tmpNum;
                hiObj.externalID = (short)tmpNum;
                // The modified copy is stored back into the list, so the change sticks whether
                // HSObject is a class or a struct.
                _hiObjects[i] = hiObj;                
            }
        }
        
        /// <summary>
        /// Rebuilds a fixed, non-virtual object from a grid row. The 1-based index goes back to the
        /// 0-based configID, and the unit text goes back through GetIndexFromGroupName;
        /// offsetColumn moves both reads when the external block starts later in the row.
        /// </summary>
        internal HSObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            HSObject hiObject = new HSObject();

            hiObject.configID = (short)(Convert.ToInt32(row.Cells[COL_INDEX + offsetColumn].Value.ToString()) - 1);
            hiObject.unitID = GetIndexFromGroupName(row.Cells[COL_UNIT + offsetColumn].Value.ToString());
            hiObject.isFixed = true;
            hiObject.isVirtual = false;
            hiObject.filterIDs = new List<ConversionID>();
            hiObject.operationIDs = new List<ConversionID>();

            return hiObject;
}

        /// <summary>
        /// Returns "0" when the unit set is valid, or else an error message: either too many
        /// enabled units or an indoor index repeated under the same outdoor unit.
        /// </summary>
        internal string CheckHIParams(ref int firstError)
        {
            int unitsCount = 0;
            foreach (var unit in _unitList)
            {
                if(unit.enabled)
                        unitsCount++;
            }

            // For example, with maxUnits 4 and five enabled units the limit message is returned,
            // and the duplicate check is skipped.
            if (unitsCount > maxUnits && maxUnits != -1)
            {
                return "Max Number of Hisense Air Units reached. Max = " + maxUnits;
            }
            
            //  CHECK IU INDEX BY OU
            for(int i = 0; i < 63; i++)
            {
                // Only outdoor addresses 0 to 62 are checked; units on other addresses are never
                // compared.
                var iEnabledUnits =
                _unitList.Where(x => x.enabled == true && x.outdoorUnit == i).ToList();
                // GroupBy on the indoor index, followed by Skip(1) on each group, leaves only the
                // extra members. Two enabled units with indoor index 1 on outdoor 0 leave one
                // extra, which triggers the message.
                var cGroups =
                    iEnabledUnits.GroupBy(s => (s.indoorUnit)).SelectMany(grp => grp.Skip(1)).ToList();
                if (cGroups.Count > 0)
                {
                    return "IU Index must be unique, Please, check the Units configuration";
                }
            }

            return "0";
        }

        /// <summary>
        /// Decodes the hex text after the first ':' in aux[0] into flags and indexes, then returns
        /// the configID of the matching enabled object, or -1. Any exception, such as bad hex, a
        /// missing colon or an outdoor position out of range, is logged and also gives -1.
        /// </summary>
        internal int ParseHSExternalID(string[] aux, bool useControlStatus)
        {
            try
            {
                int extId = int.Parse(aux[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

                // Bit layout: bit 15 is the control-system flag, bit 14 the status flag, bit 13 is
                // 0 for an indoor unit, bits 6–12 hold the unit position and bits 0–5 the signal
                // index. For example, 0x4085 decodes to status, indoor unit, position 2, signal 5.
                bool isCS = ((extId & 0x8000) >> 15) == 1;
                bool isStatus = ((extId & 0x4000) >> 14) == 1;
                bool isUnit = ((extId & 0x2000) >> 13) == 0;
                int unitIndex = (extId & 0x1FC0) >> 6;
                int signalIndex = extId & 0x3F;
                // For indoor units the position within the enabled list becomes that unit's idx,
                // which is the value stored in each object's unitID. A position beyond the list is
                // left unchanged.
                if(isCS == false && unitIndex != -1 && isUnit == true && _enabledUnitList.Count > unitIndex)
                    unitIndex = _enabledUnitList[unitIndex].idx;
                int pos;
                // Without useControlStatus the status bit is ignored, so the first object matching
                // the unit and signal wins, whether it is status or not.
                if (useControlStatus == false)
                {
                    if (isCS == true)
                    {
                        pos = _enabledHIObjects.FindIndex(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
                    }
                    else if (isUnit == true)
                    {
                        pos = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex);
                    }
                    else
                    {
                        // For outdoor IDs the decoded position selects an entry in
                        // _enabledOUUnits, and its address is what gets compared with OUid.
                        pos = _enabledHIObjects.FindIndex(x => x.OUid == _enabledOUUnits[unitIndex].address && x.signalIndex == signalIndex);
                    }
                }
                else
                {
                    if (isCS == true)
                    {
                        pos = _enabledHIObjects.FindIndex(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                    else if (isUnit == true)
                    {
                        pos = _enabledHIObjects.FindIndex(x => x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                    else
                    {
                        pos = _enabledHIObjects.FindIndex(x => x.OUid == _enabledOUUnits[unitIndex].address && x.signalIndex == signalIndex && x.isStatus == isStatus);
                    }
                }
                // FindIndex gives the first match in _enabledHIObjects order.
                if (pos != -1)
                {
                    return _enabledHIObjects[pos].configID;
                }

                return -1;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return -1;
            }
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
        /// Only the unit column is added, shifted by the offset of the external block in the row.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_UNIT + offset);
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {            
            return true;
        }

        /// <summary>
        /// Virtual objects are returned unchanged. Any other object is replaced by the enabled
        /// object with the same configID, or by default(HSObject) when no enabled object has it.
        /// </summary>
        internal HSObject GetSortedObject(HSObject hiObject)
        {
            HSObject output;
            if (hiObject.isVirtual)
            {
                return hiObject;
            }
            output = _enabledHIObjects.Find(x => x.configID == hiObject.configID);
            return output;
        }

        /// <summary>
        /// Passes units, communications and licence limits to the form before it fills its table.
        /// The form's autoChangeTable flag is true only during FillUnitsTable.
        /// </summary>
        internal void LoadFormOptions(frmExternalHS externalForm, SelroTor mComm)
        {
            externalForm.InitializeUnitsArray(_unitList);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(maxUnits, _isHitachi);
            externalForm.autoChangeTable = true;
            externalForm.FillUnitsTable();
            externalForm.autoChangeTable = false;
        }

        /// <summary>
        /// Builds a checked or unchecked tree node labelled "Unit N" with N 1-based, adding
        /// "_description" when the description is not empty; Name and Text are set to the same
        /// string.
        /// </summary>
        TreeNode GetUnitTreeNode(HSUnit unit)
        {
            TreeNode auxNode = new TreeNode();
            if (unit.description != "")
            {
                auxNode.Name = "Unit " + (unit.idx + 1).ToString() + "_" + unit.description;
                auxNode.Text = "Unit " + (unit.idx + 1).ToString() + "_" + unit.description;
            }
            else
            {
                auxNode.Name = "Unit " + (unit.idx + 1).ToString();
                auxNode.Text = "Unit " + (unit.idx + 1).ToString();
            }
            auxNode.Checked = unit.enabled;
            return auxNode;
        }

        #endregion
    
        /// <summary>
        /// Index, IU and OU columns sort as numbers; the unit column holds "Unit N" text and sorts
        /// as text.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if ((index == COL_INDEX) ||
                (index == COL_IU) ||
                (index == COL_OU))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every value is accepted for every column, and the error message is always empty.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, Object value, out string errorMessage)
        {
            errorMessage = "";
            return true;            
        }
    }
}
