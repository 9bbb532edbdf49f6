/*
 * Holds the settings for one external protocol: a list of centralized controllers, each with its
 * groups, and a flat list of signal objects that point to a controller and a group by position.
 * ParseProtocol fills these lists from XML, and GetXMLProtocol with its Create*Node helpers writes
 * them back under the same element names. CreateExternalXBLNode builds a tagged binary tree of
 * settings, controllers, groups, signal IDs and conversions, using only enabled controllers,
 * enabled groups and _enabledMEObjects. The grid methods turn each object into three text cells
 * (1-based index, "G<n>" or "-", "Controller <n>" or "-") and parse those cells back. Controller
 * and group index fields are assumed to equal their list positions, and the caller must assign
 * _enabledMEObjects before binary generation, UpdateG50CommError or the lookups run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;
using XBL_DLL;

namespace QuameTix
{
    class ExternalME : ExternalProtocol
    {
        /// <summary>
        /// Consecutive signal positions 0 to 48, one per signal kind. ParseMEExternalID reuses
        /// SIGNALINDEX_ModeItem (value 14) as the shift that moves the controller bits down.
        /// </summary>
        const int SIGNALindex_Drive = 0;
        const int SIGNALINDEX_Mode = 1;
        const int SIGNALINDEX_FanSpeed = 2;
        const int SIGNALINDEX_AirDirection = 3;
        const int SIGNALINDEX_SetTemp = 4;
        const int SIGNALINDEX_InletTemp = 5;
        const int SIGNALINDEX_Ventilation = 6;
        const int SIGNALINDEX_RemoCon = 7;
        const int SIGNALINDEX_FanTime = 8;
        const int SIGNALINDEX_ErrorSign_R = 9;
        const int SIGNALINDEX_AlarmCode = 10;
        const int SIGNALINDEX_ErrorSign_W = 11;
        const int SIGNALINDEX_Model = 12;
        const int SIGNALINDEX_DriveItem = 13;
        const int SIGNALINDEX_ModeItem = 14;
        const int SIGNALINDEX_SetTempItem = 15;
        const int SIGNALINDEX_FilterItem = 16;
        const int SIGNALINDEX_AirDirItem = 17;
        const int SIGNALINDEX_FanSpeedItem = 18;
        const int SIGNALINDEX_TimerItem = 19;
        const int SIGNALINDEX_SetbackControl = 20;
        const int SIGNALINDEX_CoolMin = 21;
        const int SIGNALINDEX_CoolMax = 22;
        const int SIGNALINDEX_HeatMin = 23;
        const int SIGNALINDEX_HeatMax = 24;
        const int SIGNALINDEX_AutoMin = 25;
        const int SIGNALINDEX_AutoMax = 26;
        const int SIGNALINDEX_SetTemp1 = 27;
        const int SIGNALINDEX_SetTemp2 = 28;
        const int SIGNALINDEX_SetTemp3 = 29;
        const int SIGNALINDEX_SetTemp4 = 30;
        const int SIGNALINDEX_SetTemp5 = 31;
        const int SIGNALINDEX_RoomHumidity = 32;
        const int SIGNALINDEX_Brightness = 33;
        const int SIGNALINDEX_Occupancy = 34;
        const int SIGNALINDEX_OutdoorTemp = 35;
        const int SIGNALINDEX_FilterSign_R = 36;
        const int SIGNALINDEX_FilterSign_W = 37;
        const int SIGNALINDEX_AutoModeSWEx = 38;
        const int SIGNALINDEX_internal_AmbTemp = 39;
        const int SIGNALINDEX_internal_SetTemp = 40;
        const int SIGNALINDEX_Mode_IC = 41;
        const int SIGNALINDEX_Mode_LOSSNAY = 42;
        const int SIGNALINDEX_Mode_ATW = 43;
        const int SIGNALINDEX_FanSpeed_IC = 44;
        const int SIGNALINDEX_FanSpeed_LOSSNAY = 45;
        const int SIGNALINDEX_OnOff_Cool = 46;
        const int SIGNALINDEX_OnOff_Heat = 47;
        const int SIGNALINDEX_FanTime_LastDigitS = 48;



        /// <summary>
        /// Grid column positions 0, 1 and 2 follow the order in which GetExternalCols returns the
        /// columns. COL_INDEX is left at its default of 0.
        /// </summary>
        public int COL_INDEX;
        public int COL_GROUP = 1;
        public int COL_CONTROLLER = 2;
        /// <summary>
        /// CheckThisExcelRow requires an imported row to have exactly this many cells.
        /// </summary>
        public int columnsCount = 3;
        string _myTabName = "Mitsubishi Electric";
        string _myPrefix = "ME";

        /// <summary>
        /// Protocol timing settings start at 1 until ParseProtocol overwrites them.
        /// CreateExternalXBLNode serialises pollPeriod as two bytes and each of the other four as
        /// one byte, so those four must stay within 0..255 or Convert.ToByte throws.
        /// </summary>
        public int pollPeriod = 1;
        public int ansTimeout = 1;
        public int controllerTimeout = 1;
        public int readCyclesPerAlarm = 1;
        public int writeMaxBurst = 1;

        public int maxObjects = -1;
        /// <summary>
        /// The controller and group limits are handed to the form through InitializeLicense in
        /// LoadFormOptions.
        /// </summary>
        public int maxControllers = 2;
        public int maxGroups = 100;

        public const int MAX_STRING_LENGTH = 128;

        frmExternalME _myForm;
        /// <summary>
        /// The controller list in position order. CreateGroupsNode, LoadFormOptions and
        /// UpdateG50CommError all treat a controller's list position as its index.
        /// </summary>
        public List<MEController> _g50List;
        /// <summary>
        /// Every signal object, indexed by grid row: SaveThisRow, GetWriteEnabled and PopulateRow
        /// all address it by row number.
        /// </summary>
        public List<MEObject> _meObjects;
        public int objectsCount;
        /// <summary>
        /// The subset of objects used for binary output and ID lookups. It is not filled in this
        /// class, so it has to be assigned before those methods run.
        /// </summary>
        public List<MEObject> _enabledMEObjects;
        public List<MEObject> _meObjectsForRestore;

        DataGridViewColumn ch_index;
        DataGridViewColumn ch_group;
        DataGridViewColumn ch_controller;
        
        /// <summary>
        /// The constructor creates the lists and the grid column definitions before any parsing.
        /// ParseControllers later replaces _g50List, but ParseMEObjects only appends to _meObjects.
        /// </summary>
        public ExternalME()
        {
            _myForm = new frmExternalME();
            _meObjects = new List<MEObject>();
            _g50List = new List<MEController>();
            InitializeDataColumns();
        }

        /// <summary>
        /// Each call creates a new form and keeps it as _myForm, which drops the one made in the
        /// constructor.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalME();
            return _myForm;
        }


        public override List<DataGridViewColumn> GetExternalCols()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>
            {
                ch_index,
                ch_group,
                ch_controller
            };

            return cols;
        }
        
        public void InitializeDataColumns()
        {
            // One text-box cell is shared as the CellTemplate of all three columns; the grid
            // clones a template for each new cell.
            DataGridViewCell templateCell = new DataGridViewTextBoxCell();

            //ID
            ch_index = new DataGridViewColumn();
            // The index column is read-only, hidden and typed as uint, so it is still kept and
            // sorted but never shown.
            ch_index.Name = Resources.me_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = templateCell;
            ch_index.ToolTipText = Resources.me_indexTooltip;
            
            
            //GROUP
            ch_group = new DataGridViewColumn();
            ch_group.Name = Resources.me_group;
            ch_group.Width = 95;
            ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_group.Visible = true;
            ch_group.CellTemplate = templateCell;
            ch_group.ToolTipText = Resources.me_groupTooltip;
            
            //CONTROLLER
            ch_controller = new DataGridViewColumn();
            ch_controller.Name = Resources.me_controller;
            ch_controller.Width = 95;
            ch_controller.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_controller.Visible = true;
            ch_controller.CellTemplate = templateCell;
            ch_controller.ToolTipText = Resources.me_controllerTooltip;
            
        }

        /// <summary>
        /// Validates an imported row. It needs exactly three cells, an integer index, and a group
        /// cell that is either "-" or a letter followed by 1..50. For example, "G12" passes, while
        /// "G0", "G51" and "Gx" return ERROR. The controller cell is not checked. A null cell Value
        /// throws at ToString.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int value = 0;

            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }
            if (!Int32.TryParse((string)tempRow.Cells[COL_INDEX].Value.ToString(), out value))
                
            {
                return RowValidation.ERROR; 
            }
            if (tempRow.Cells[COL_GROUP].Value.ToString() != "-")
            {
                // Substring(1) drops the first character without checking it, so any leading
                // letter is accepted before the number.
                if (Int32.TryParse(tempRow.Cells[COL_GROUP].Value.ToString().Substring(1), out value))
                {
                    // This local limit of 50 hides the maxGroups field (100) for the range check
                    // below.
                    int maxGroups = 50;

                    if ((Convert.ToInt32(tempRow.Cells[COL_GROUP].Value.ToString().Substring(1)) < 1) || (Convert.ToInt32(tempRow.Cells[COL_GROUP].Value.ToString().Substring(1)) > maxGroups))
                    {
                        return RowValidation.ERROR;
                    }
                }
                else
                {
                    return RowValidation.ERROR;
                }
            }

            return RowValidation.OK;
        }


       
        /// <summary>
        /// Root tag 8 holds children 1..5 for poll period, answer timeout, controller timeout, read
        /// cycles per alarm and write burst, followed by tag 6 for the controllers. Only the poll
        /// period takes two bytes; it is cast to ushort, so larger values wrap.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            XBLNode xblNode = new XBLNode(8, 0, null, true);

            XBLNode aux = new XBLNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)pollPeriod)));
            xblNode.items.Add(aux);

            byte[] val = new byte[1] { Convert.ToByte(ansTimeout) };
            aux = new XBLNode(2, 1, val);
            xblNode.items.Add(aux);

            val = new byte[1] { Convert.ToByte(controllerTimeout) };
            aux = new XBLNode(3, 1, val);
            xblNode.items.Add(aux);

            val = new byte[1] { Convert.ToByte(readCyclesPerAlarm) };
            aux = new XBLNode(4, 1, val);
            xblNode.items.Add(aux);

            val = new byte[1] { Convert.ToByte(writeMaxBurst) };
            aux = new XBLNode(5, 1, val);
            xblNode.items.Add(aux);
           
            aux = CreateG50sNode();
            if (aux != null)
            {
                xblNode.items.Add(aux);
            }
            return xblNode;
        }

        /// <summary>
        /// Keeps only controllers that have at least one enabled group; the controller's own
        /// enabled flag is not consulted. Each array entry carries IP (4 bytes), port, type, model,
        /// compatibility, comm-error index, set-point step and a nested groups node.
        /// </summary>
        private XBLNode CreateG50sNode()
        {
            XBLNode xblNode = new XBLNode(6, 0, null, true);

            // FindIndex on groups throws if a controller was parsed without a GroupList, because
            // ParseGroups returns null in that case.
            List<MEController> enabledG50s = _g50List.Where<MEController>(x => x.groups.FindIndex(y => (y.enabled == true)) != -1).ToList<MEController>();

            XBLArray xblArray = new XBLArray(1, 0, null, true, enabledG50s.Count);
            for (int g50Idx = 0; g50Idx < enabledG50s.Count; g50Idx++)
            {
                xblArray.items[g50Idx] = new List<XBLElement>();
                //ip
                IPAddress ip = IPAddress.Parse(enabledG50s[g50Idx].IP);
                XBLNode aux = new XBLNode(1, 4, ip.GetAddressBytes());
                xblArray.items[g50Idx].Add(aux);
                //port
                aux = new XBLNode(2, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)enabledG50s[g50Idx].port)));
                xblArray.items[g50Idx].Add(aux);
                //type
                byte[] val = new byte[1];
                // BlockCopy of one byte takes the first byte of BitConverter's output, which on a
                // little-endian machine is the low byte. For example, type 258 (0x0102) is sent as
                // 0x02.
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)(enabledG50s[g50Idx].type)), 0, val, 0, 1);
                aux = new XBLNode(3, (uint)val.Length, val);
                xblArray.items[g50Idx].Add(aux);

                //model
                val = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)enabledG50s[g50Idx].model), 0, val, 0, 1);
                aux = new XBLNode(4, (uint)val.Length, val);
                xblArray.items[g50Idx].Add(aux);

                //compatibility
                bool comp = !Convert.ToBoolean((int)enabledG50s[g50Idx].compatibility);
                val = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((comp)), 0, val, 0, 1);
                aux = new XBLNode(5, (uint)val.Length, val);
                xblArray.items[g50Idx].Add(aux);

                //idxCommErr
                val = new byte[2];
                // The comm-error index is written as two bytes. When the first byte is zero it is
                // shortened to the second byte alone, so the node length is 1 instead of 2. When
                // there is no comm-error object, -1 becomes 0xFFFF and stays two bytes.
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)XBLParser.ReverseBytes((ushort)enabledG50s[g50Idx].idxCommErr)), 0, val, 0, 2);
                if (val[0] == 0)
                {
                    val[0] = val[1];
                    Array.Resize<byte>(ref val, 1);
                }
                aux = new XBLNode(6, (uint)val.Length, val);
                xblArray.items[g50Idx].Add(aux);

               
                //setPoint step
                val = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)enabledG50s[g50Idx].setPoint05Support), 0, val, 0, 1);
                aux = new XBLNode(7, (uint)val.Length, val);
                xblArray.items[g50Idx].Add(aux);

                //groups
                aux = CreateGroupsNode(enabledG50s[g50Idx].index);
                if (aux != null)
                {
                    xblArray.items[g50Idx].Add(aux);
                }
                // Called after each entry is complete so that the array's recorded length and data
                // include that entry's nodes.
                XBLParser.UpdateArrayLenghtAndData(ref xblArray, g50Idx);
            }
            xblNode.items.Add(xblArray);
            return xblNode;
        }

        /// <summary>
        /// Builds tag 8 for one controller. Each enabled group that is not SYS_COMPONENT becomes an
        /// entry holding a 1-based index, type, fan speed count, dual set point flag, URC flag, and
        /// optional signal-ID and conversion nodes.
        /// </summary>
        private XBLNode CreateGroupsNode(int g50Index)
        {
            XBLNode xblNode = new XBLNode(8, 0, null, true);

            // g50Index is used as a position in _g50List, so a controller whose index field
            // differs from its position would read another controller's groups.
            List<MEGroup> enabledGroups = _g50List[g50Index].groups.Where<MEGroup>(x => { return x.enabled == true && x.type != MEGroupType.SYS_COMPONENT; }).ToList();
            XBLArray xblArray = new XBLArray(1, 0, null, true, enabledGroups.Count);

            for (int groupIdx = 0; groupIdx < enabledGroups.Count; groupIdx++)
            {
                xblArray.items[groupIdx] = new List<XBLElement>();

                //INDEX
                byte[] val = new byte[1];
                // The group index is sent 1-based in one byte, taken from the low byte of idx+1.
                // For example, idx 4 is sent as 5, and anything above 254 wraps.
                val[0] = BitConverter.GetBytes(enabledGroups[groupIdx].idx + 1)[0];
                XBLNode xblNode3 = new XBLNode(1, 1, val);
                xblArray.items[groupIdx].Add(xblNode3);

                //TYPE
                byte[] val2 = new byte[1];
                val2[0] = BitConverter.GetBytes((int)enabledGroups[groupIdx].type)[0];
                XBLNode xblNode4 = new XBLNode(2, 1, val2);
                xblArray.items[groupIdx].Add(xblNode4);

                //FAN SPEED
                byte[] val3 = new byte[1];
                val3[0] = BitConverter.GetBytes((int)enabledGroups[groupIdx].fanSpeed)[0];
                XBLNode xblNode5 = new XBLNode(3, 1, val3);
                xblArray.items[groupIdx].Add(xblNode5);

                // BitConverter.GetBytes(bool) returns exactly one byte, which matches the declared
                // length of 1.
                XBLNode xblNode6 = new XBLNode(4, 1, BitConverter.GetBytes(enabledGroups[groupIdx].dualSetPoint));
                xblArray.items[groupIdx].Add(xblNode6);

                XBLNode xblNode7 = new XBLNode(5, 1, BitConverter.GetBytes(enabledGroups[groupIdx].urc));
                xblArray.items[groupIdx].Add(xblNode7);

                //OBJECT CHANNELS
                XBLNode aux = CreateExternalIDsNode(g50Index, groupIdx, enabledGroups);
                if (aux != null)
                {
                    xblArray.items[groupIdx].Add(aux);
                }
                //CONVERSIONS
                aux = CreateConversionsNode(g50Index, groupIdx, enabledGroups);
                if (aux != null)
                {
                    xblArray.items[groupIdx].Add(aux);
                }
                XBLParser.UpdateArrayLenghtAndData(ref xblArray, groupIdx);
            }
            xblNode.items.Add(xblArray);
            return xblNode;
        }

        /// <summary>
        /// Collects status objects for this controller and group, ordered by signalIndex, and adds
        /// one child per signal node number carrying the external ID bytes. Returns null when
        /// nothing matches, so the caller leaves the node out.
        /// </summary>
        private XBLNode CreateExternalIDsNode(int controllerIdx, int groupIdx, List<MEGroup> enabledGroups)
        {
            // controllerIdx is compared with g50ID, so an object's g50ID has to hold the
            // controller's index field.
            List<MEObject> signalList = _enabledMEObjects.Where<MEObject>(x => { return x.groupID == enabledGroups[groupIdx].idx && x.g50ID == controllerIdx && x.isStatus == true; }).ToList();
            signalList = signalList.OrderBy<MEObject, int>(x => { return x.signalIndex; }).ToList();
            if (signalList.Count == 0)
                return null;

            XBLNode xblNode = new XBLNode(6, 0, null, true);

            for (int b = 0; b < signalList.Count; b++)
            {
                byte[] val = JalvirixBinaryOps.GetExternalIdBytes(signalList[b].externalID, signalList[b].useLinkTable);
                int signalNodeNumber = JalvirixME.GetSignalNodeNumber(signalList[b].signalIndex);
                bool found = false;
                // Several signal indexes can map to the same node number. Because the list is
                // sorted, the lowest signalIndex claims the tag and any later duplicates are
                // skipped.
                foreach (XBLNode element in xblNode.items)
                {
                    if ((int)element.tagId == signalNodeNumber)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    XBLNode xblNodeAux = new XBLNode((uint)signalNodeNumber, (uint)val.Length, val);
                    xblNode.items.Add(xblNodeAux);
                }
                // Refreshes the parent's length and data after each signal so that the node stays
                // consistent as children are added.
                XBLParser.UpdateNodeLenghtAndData(ref xblNode);
            }
            if (xblNode.items.Count == 0)
                return null;
            else
                return xblNode;
        }

        /// <summary>
        /// Uses the same selection and ordering as CreateExternalIDsNode, but emits one byte per
        /// signal carrying its conversionID. Signals marked 255 are skipped, and when every signal
        /// is skipped the method returns null.
        /// </summary>
        private XBLNode CreateConversionsNode(int controllerIdx, int groupIdx, List<MEGroup> enabledGroups)
        {
            List<MEObject> signalList = _enabledMEObjects.Where<MEObject>(x => { return x.groupID == enabledGroups[groupIdx].idx && x.g50ID == controllerIdx && x.isStatus == true; }).ToList();
            signalList = signalList.OrderBy<MEObject, int>(x => { return x.signalIndex; }).ToList();

            XBLNode xblNode = new XBLNode(7, 0, null, true);

            for (int b = 0; b < signalList.Count; b++)
            {
                // The value 255 means no conversion. Both ParseMEObjects and CreateMEObject set it
                // on every object they create.
                if (signalList[b].conversionID != 255)
                {
                    byte[] val = new byte[1];
                    // Only the low byte of the conversion ID is sent.
                    val[0] = BitConverter.GetBytes(signalList[b].conversionID)[0];
                    int signalNodeNumber = JalvirixME.GetSignalNodeNumber(signalList[b].signalIndex);
                    bool found = false;
                    foreach (XBLNode element in xblNode.items)
                    {
                        if ((int)element.tagId == signalNodeNumber)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        XBLNode xblNodeAux = new XBLNode((uint)signalNodeNumber, (uint)val.Length, val);
                        xblNode.items.Add(xblNodeAux);
                    }
                    XBLParser.UpdateNodeLenghtAndData(ref xblNode);
                }
            }
            if (xblNode.items.Count == 0)
                return null;
            else
                return xblNode;
        }

        /// <summary>
        /// Reads the five numeric settings, then the controllers, then the signals. A missing
        /// numeric element throws NullReferenceException, while a missing G50List or Signals
        /// element is skipped.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            pollPeriod = Convert.ToInt32(node.SelectSingleNode("PollPeriod").InnerText);
            ansTimeout = Convert.ToInt32(node.SelectSingleNode("AnsTimeout").InnerText);
            controllerTimeout = Convert.ToInt32(node.SelectSingleNode("ControllerTout").InnerText);
            readCyclesPerAlarm = Convert.ToInt32(node.SelectSingleNode("ReadCyclesPerAlarm").InnerText);
            writeMaxBurst = Convert.ToInt32(node.SelectSingleNode("WriteMaxBurst").InnerText);
            XmlNode auxNode = node.SelectSingleNode("G50List");
            ParseControllers(auxNode);
            auxNode = node.SelectSingleNode("Signals");
            ParseMEObjects(auxNode);
        }

        /// <summary>
        /// Appends to _meObjects and raises objectsCount without clearing either first, unlike
        /// ParseControllers, which starts a new list. IdxFilters and IdxOperations use the
        /// "id,flag;id,flag" text that CreateObjectNode writes.
        /// </summary>
        private void ParseMEObjects(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            XmlNodeList signalNodes = auxNode.SelectNodes("Signal");

            foreach (XmlNode node in signalNodes)
            {
                MEObject aux = new MEObject();
                aux.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                aux.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                aux.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                aux.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                aux.conversionID = 255;
                aux.groupID = Convert.ToInt16(node.SelectSingleNode("GroupIndex").InnerText);
                aux.g50ID = Convert.ToInt16(node.SelectSingleNode("G50Index").InnerText);
                aux.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                aux.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                aux.signalSpecIndex = Convert.ToInt32(node.SelectSingleNode("SignalSpecIndex").InnerText);
                // The Virtual element is optional; when it is absent, both flags default to false.
                XmlNode virtualNode = node.SelectSingleNode("Virtual");
                if (virtualNode != null)
                {
                    aux.isVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                    aux.isFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                }
                else
                {
                    aux.isVirtual = false;
                    aux.isFixed = false;
                }
                _meObjects.Add(aux);
               
                objectsCount++;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the GroupList element is missing. When it is
        /// present but has no Group children, the list is empty.
        /// </summary>
        private List<MEGroup> ParseGroups(XmlNode auxNode)
        {
            List<MEGroup> groupList = new List<MEGroup>();
            if (auxNode == null)
            {
                return null;
            }

            XmlNodeList signalNodes = auxNode.SelectNodes("Group");
            foreach (XmlNode node in signalNodes)
            {
                MEGroup aux = new MEGroup();
                // Group fields are XML attributes, not child elements. A missing attribute throws
                // NullReferenceException on .Value.
                aux.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                aux.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                aux.g50Iindex = Convert.ToInt32(node.Attributes["Controller"].Value);
                aux.description = node.Attributes["Description"].Value;
                aux.type = (MEGroupType)Convert.ToInt32(node.Attributes["Type"].Value);
                aux.fanSpeed = Convert.ToInt32(node.Attributes["NumOfFanSpeeds"].Value);
                aux.dualSetPoint = Convert.ToBoolean(node.Attributes["DualSetPoint"].Value);
                aux.urc = Convert.ToBoolean(node.Attributes["URC"].Value);

                groupList.Add(aux);
               
            }
            return groupList;
        }

        private void ParseControllers(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            XmlNodeList g50ListNodes = auxNode.SelectNodes("G50Controller");
            _g50List = new List<MEController>();
            foreach (XmlNode node in g50ListNodes)
            {
                MEController g50Aux = new MEController();
                g50Aux.index = Convert.ToInt32(node.SelectSingleNode("ID").InnerText);
                g50Aux.description = node.SelectSingleNode("Description").InnerText;
                g50Aux.enabled = Convert.ToBoolean(node.SelectSingleNode("Enabled").InnerText);
                g50Aux.IP = node.SelectSingleNode("IP").InnerText;
                g50Aux.port = Convert.ToInt32(node.SelectSingleNode("Port").InnerText);
                g50Aux.type = Convert.ToInt32(node.SelectSingleNode("Type").InnerText);
                g50Aux.model = (ControllerModel) Convert.ToInt32(node.SelectSingleNode("Model").InnerText);
                g50Aux.compatibility = (CompatibilityMode)Convert.ToInt32(node.SelectSingleNode("Compatibility").InnerText);
                g50Aux.setPoint05Support = Convert.ToInt32(node.SelectSingleNode("Setpoint05Support").InnerText);
                // auxNode is reused for the group list; the controller node list was already taken
                // from it, so the loop is unaffected.
                auxNode = node.SelectSingleNode("GroupList");
                g50Aux.groups = ParseGroups(auxNode);

                _g50List.Add(g50Aux);
            }
        }

        /// <summary>
        /// For each controller position, finds the enabled object with groupID -1 and signalIndex
        /// -1 and stores its externalID as idxCommErr, or -1 when there is none. CreateG50sNode
        /// later sends this value.
        /// </summary>
        internal void UpdateG50CommError()
        {
            for (int g50Idx = 0; g50Idx < _g50List.Count; g50Idx++)
            {
                MEController aux = _g50List[g50Idx];
                int index = _enabledMEObjects.FindIndex(x => x.g50ID == g50Idx && x.groupID == -1 && x.signalIndex == -1);
                if(index != -1)
                    aux.idxCommErr = _enabledMEObjects[index].externalID;
                else
                    aux.idxCommErr = -1;

                // Writes aux back into the list slot so that the controller entry carries the new
                // idxCommErr.
                _g50List[g50Idx] = aux;
            }
        }

        /// <summary>
        /// Writes the same element names that ParseProtocol reads, in the same order, so a saved
        /// file loads back into the same settings, controllers and signals.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("PollPeriod");
            aux.InnerText = pollPeriod.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("AnsTimeout");
            aux.InnerText = ansTimeout.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("ControllerTout");
            aux.InnerText = controllerTimeout.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("ReadCyclesPerAlarm");
            aux.InnerText = readCyclesPerAlarm.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("WriteMaxBurst");
            aux.InnerText = writeMaxBurst.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("G50List");

            for (int i = 0; i < _g50List.Count; i++)
            {
                XmlElement auxNode = CreateControllerNode(i, xDoc);
                aux.AppendChild(auxNode);
            }
            node.AppendChild(aux);

            aux = xDoc.CreateElement("Signals");

            for (int i = 0; i < _meObjects.Count; i++)
            {
                XmlElement auxNode = CreateObjectNode(i, xDoc);
                aux.AppendChild(auxNode);
            }
            node.AppendChild(aux);

            return node;
        }

        /// <summary>
        /// Writes a controller as child elements plus a GroupList with one Group element per group,
        /// including disabled ones, so that nothing is lost on reload.
        /// </summary>
        private XmlElement CreateControllerNode(int i, XmlDocument xDoc)
        {
            XmlElement g50Node = xDoc.CreateElement("G50Controller");

            XmlElement aux = xDoc.CreateElement("ID");
            aux.InnerText = _g50List[i].index.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Description");
            aux.InnerText = _g50List[i].description.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Enabled");
            aux.InnerText = _g50List[i].enabled.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("IP");
            aux.InnerText = _g50List[i].IP.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Port");
            aux.InnerText = _g50List[i].port.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Type");
            aux.InnerText = _g50List[i].type.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Model");
            aux.InnerText = ((int)_g50List[i].model).ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Compatibility");
            aux.InnerText = ((int)_g50List[i].compatibility).ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("Setpoint05Support");
            aux.InnerText = _g50List[i].setPoint05Support.ToString();
            g50Node.AppendChild(aux);

            aux = xDoc.CreateElement("GroupList");
            for (int j = 0; j < _g50List[i].groups.Count; j++)
            {
                XmlElement groupNode = CreateGroupNode(i, j, xDoc);
                aux.AppendChild(groupNode);
            }
            g50Node.AppendChild(aux);
            return g50Node;
        }

        /// <summary>
        /// Groups are stored as attributes, matching what ParseGroups reads. Enum type is written
        /// as its integer value.
        /// </summary>
        private XmlElement CreateGroupNode(int idxController, int idxGroup, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("Group");
            aux.SetAttribute("Index", _g50List[idxController].groups[idxGroup].idx.ToString());
            aux.SetAttribute("Enabled", _g50List[idxController].groups[idxGroup].enabled.ToString());
            aux.SetAttribute("Description", _g50List[idxController].groups[idxGroup].description.ToString());
            aux.SetAttribute("Controller", _g50List[idxController].groups[idxGroup].g50Iindex.ToString());
            aux.SetAttribute("Type", ((int)_g50List[idxController].groups[idxGroup].type).ToString());
            aux.SetAttribute("NumOfFanSpeeds", _g50List[idxController].groups[idxGroup].fanSpeed.ToString());
            aux.SetAttribute("DualSetPoint", _g50List[idxController].groups[idxGroup].dualSetPoint.ToString());
            aux.SetAttribute("URC", _g50List[idxController].groups[idxGroup].urc.ToString());
            return aux;
        }

        /// <summary>
        /// Writes one Signal element. The ID attribute repeats idxConfig and is not read by
        /// ParseMEObjects. conversionID is not written, because loading resets it to 255.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement parentNode = xDoc.CreateElement("Signal");
            parentNode.SetAttribute("ID", _meObjects[i].configID.ToString());

            XmlElement childNode = xDoc.CreateElement("idxConfig");
            childNode.InnerText = _meObjects[i].configID.ToString();
            parentNode.AppendChild(childNode);
            childNode = xDoc.CreateElement("idxExternal");
            childNode.InnerText = _meObjects[i].externalID.ToString();
            parentNode.AppendChild(childNode);
            childNode = xDoc.CreateElement("IdxOperations");
            // Each conversion becomes "id,1" when inverted or "id,0" otherwise, and entries are
            // joined by ";". For example, [{3, inverted}, {7, not}] gives "3,1;7,0", and an empty
            // list gives "".
            string aux = "";
            for (int idxOperations = 0; idxOperations < _meObjects[i].operationIDs.Count; idxOperations++)
            {
                aux += _meObjects[i].operationIDs[idxOperations].id.ToString();
                if (_meObjects[i].operationIDs[idxOperations].isInverted)
                {
                    aux += ",1";
                }
                else
                {
                    aux += ",0";
                }
                if (idxOperations != _meObjects[i].operationIDs.Count - 1)
                {
                    aux += ";";
                }
            }
            childNode.InnerText = aux;
            parentNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("IdxFilters");
            aux = "";
            for (int idxFilters = 0; idxFilters < _meObjects[i].filterIDs.Count; idxFilters++)
            {
                aux += _meObjects[i].filterIDs[idxFilters].id.ToString();
                if (_meObjects[i].filterIDs[idxFilters].isInverted)
                {
                    aux += ",1";
                }
                else
                {
                    aux += ",0";
                }
                if (idxFilters != _meObjects[i].filterIDs.Count - 1)
                {
                    aux += ";";
                }
            }
            childNode.InnerText = aux;
            parentNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("GroupIndex");
            childNode.InnerText = _meObjects[i].groupID.ToString();
            parentNode.AppendChild(childNode);
            childNode = xDoc.CreateElement("G50Index");
            childNode.InnerText = _meObjects[i].g50ID.ToString();
            parentNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("Virtual");
            childNode.SetAttribute("Status", _meObjects[i].isVirtual.ToString());
            childNode.SetAttribute("Fixed", _meObjects[i].isFixed.ToString());
            parentNode.AppendChild(childNode);


            childNode = xDoc.CreateElement("IsStatus");
            childNode.InnerText = _meObjects[i].isStatus.ToString();
            parentNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("SignalIndex");
            childNode.InnerText = _meObjects[i].signalIndex.ToString();
            parentNode.AppendChild(childNode);

            childNode = xDoc.CreateElement("SignalSpecIndex");
            childNode.InnerText = _meObjects[i].signalSpecIndex.ToString();
            parentNode.AppendChild(childNode);

            return parentNode;
        }

        /// <summary>
        /// Adds a new object to _meObjects. A conversionID of -1 means none; any other value is
        /// stored as an operation entry with its inverted flag. The separate conversionID field is
        /// still set to 255. The int-to-short casts keep only the low 16 bits.
        /// </summary>
        public void CreateMEObject(int idxConfig, int idxExternal, int groupIndex, int g50Index, bool isVirtual, bool isFixed, bool isStatus, int signalGeneralIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted = false)
        {
            MEObject newObject = new MEObject();
            newObject.configID = (short)idxConfig;
            newObject.externalID = (short)idxExternal;
            newObject.groupID = groupIndex;
            newObject.g50ID = g50Index;
            newObject.filterIDs = new List<ConversionID>();
            newObject.operationIDs = new List<ConversionID>();

            if (conversionID != -1)
            {
                // ConversionID is a struct, which lets its fields be assigned without new.
                ConversionID convAux;
                convAux.id = (short)conversionID;
                convAux.isInverted = conversionInverted;
                newObject.operationIDs.Add(convAux);
            }
            newObject.conversionID = 255;
            newObject.isVirtual = isVirtual;
            newObject.isFixed = isFixed;
            newObject.isStatus = isStatus;
            newObject.signalIndex = signalGeneralIndex;
            newObject.signalSpecIndex = signalSpecIndex;

            _meObjects.Add(newObject);
        }

        /// <summary>
        /// Appends three read-only text cells. The header shows the 0-based configID, while the
        /// first cell shows it 1-based. Group and controller cells use "-" for -1, otherwise "G"
        /// plus groupID+1 and "Controller " plus g50ID+1. For example, groupID 4 and g50ID 0 give
        /// "G5" and "Controller 1".
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell templateCell = new DataGridViewTextBoxCell();
            new DataGridViewTextBoxCell();
            row.HeaderCell.Value = _meObjects[i].configID.ToString();
            templateCell.Value = (_meObjects[i].configID + 1).ToString();
            templateCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(templateCell);
            templateCell.ReadOnly = true;

            templateCell = new DataGridViewTextBoxCell();
            if (_meObjects[i].groupID == -1)
            {
                templateCell.Value = "-";
            }
            else
            {
                templateCell.Value = "G" + (_meObjects[i].groupID + 1).ToString();
            }
            row.Cells.Add(templateCell);
            templateCell.ReadOnly = true;

            templateCell = new DataGridViewTextBoxCell();
            if (_meObjects[i].g50ID == -1)
            {
                templateCell.Value = "-";
            }
            else
            {
                templateCell.Value = "Controller " + (_meObjects[i].g50ID + 1).ToString();
            }
            row.Cells.Add(templateCell);
            templateCell.ReadOnly = true;      
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            int idxRow = Convert.ToInt32(oldDataRow.Cells[COL_INDEX].Value);
            DataGridViewRow newRow = oldDataRow;
            if (indexChanged < columnsCount && indexChanged > 0)
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    string valueString = (string)oldDataRow.Cells[indexChanged].Value;
                }
            }
            return newRow;
        }

        internal bool IsEnabledDevice(MEObject meObject)
        {
            return true;
        }

        /// <summary>
        /// Reverses PopulateRow's text: the 1-based index becomes configID-1, and the group and
        /// controller cells go through the name parsers. Saving marks the object fixed and not
        /// virtual; externalID and the signal fields are left unchanged.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            MEObject tempObject = _meObjects[rowIndex];
            tempObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[(Int32)COL_INDEX].Value.ToString()) - 1);
            tempObject.groupID = GetIndexFromGroupName(tempDataRow.Cells[COL_GROUP].Value.ToString());
            tempObject.g50ID = GetIndexFromControllerName(tempDataRow.Cells[COL_CONTROLLER].Value.ToString());

            tempObject.isFixed = true;
            tempObject.isVirtual = false;
            _meObjects[rowIndex] = tempObject;
        }

        /// <summary>
        /// Only status objects with a real signal index are writable. The signalIndex -1 marks the
        /// comm-error object that UpdateG50CommError looks up.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_meObjects[index].isStatus && _meObjects[index].signalIndex != -1)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Inverse of the group text in PopulateRow: "-" gives -1 and "G5" gives 4. Text with no
        /// number after the first character throws FormatException.
        /// </summary>
        short GetIndexFromGroupName(string s)
        {
            if (s == "-")
            {
                return -1;
            }
            return (short)(Convert.ToInt16(s.Substring(1)) - 1);
        }

        /// <summary>
        /// Takes the second space-separated word, so "Controller 2" gives 1. Text without a space
        /// throws IndexOutOfRangeException.
        /// </summary>
        short GetIndexFromControllerName(string s)
        {
            if (s == "-")
            {
                return -1;
            }
            return (short)(Convert.ToInt16(s.Split(' ')[1]) - 1);
        }

        /// <summary>
        /// Shifts every object after position offset by increment, and sets externalID equal to the
        /// new configID rather than shifting it separately. For example, with offset 2 and
        /// increment 1, an object at position 3 with configID 3 ends up with configID and
        /// externalID of 4.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _meObjects.Count; i++)
            {
                int aux = (_meObjects[i].configID + increment);
                MEObject tempObject = _meObjects[i];
                tempObject.configID = (short)aux;
                tempObject.externalID = (short)aux;
                _meObjects[i] = tempObject;
            }
        }

        /// <summary>
        /// Builds a fresh object from a row whose ME columns may begin offsetColumn cells in. The
        /// conversion lists start empty, and the object is marked fixed and not virtual, as in
        /// SaveThisRow.
        /// </summary>
        internal MEObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            MEObject meObject = new MEObject();
            meObject.configID = (short)(Convert.ToInt32(row.Cells[(Int32)COL_INDEX + offsetColumn].Value.ToString()) - 1);
            meObject.groupID = GetIndexFromGroupName(row.Cells[COL_GROUP + offsetColumn].Value.ToString());
            meObject.g50ID = GetIndexFromControllerName(row.Cells[COL_CONTROLLER + offsetColumn].Value.ToString());

            meObject.isFixed = true;
            meObject.isVirtual = false;
            meObject.filterIDs = new List<ConversionID>();
            meObject.operationIDs = new List<ConversionID>();

            return meObject;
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
        /// Of the three columns, only the group column is reported as visible, shifted by the
        /// caller's offset.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_GROUP + offset);;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {            
            return true;
        }

        /// <summary>
        /// Virtual objects are returned unchanged. Others are replaced by the enabled object with
        /// the same configID, and Find yields default(MEObject) when none matches.
        /// </summary>
        internal MEObject GetSortedObject(MEObject meObject)
        {
            if (meObject.isVirtual)
            {
                return meObject;
            }
            else
            {
                return _enabledMEObjects.Find(x => x.configID == meObject.configID);
            }
        }

        /// <summary>
        /// Copies the timing settings into the form's numeric boxes and rebuilds the controller
        /// tree. Each group becomes a child node whose tri-state check mirrors group.enabled.
        /// autoCheckNode stays set while the tree is filled and is cleared before the units, comms
        /// and license setup.
        /// </summary>
        internal void LoadFormOptions(frmExternalME externalForm, SelroTor mComm)
        {
            externalForm.nb_pollPeriod.Value = pollPeriod;
            externalForm.nb_ansTout.Value = ansTimeout;
            externalForm.nb_conTout.Value = controllerTimeout;

            externalForm.autoCheckNode = true;
            externalForm.tv_g50.Nodes.Clear();
            foreach (MEController g50 in _g50List)
            {
                externalForm.tv_g50.Nodes.Add("Centralized controller " + (g50.index + 1).ToString());
                foreach (MEGroup group in g50.groups)
                {
                    TreeNode tn = GetGroupTreeNode(group);
                    // Tree nodes are added in list order but looked up by g50.index, so each
                    // controller's index must equal its position in _g50List.
                    externalForm.tv_g50.Nodes[g50.index].Nodes.Add(tn);
                    if (tn.Checked == true)
                    {
                        externalForm.tv_g50.SetChecked(tn, TriStateTreeView.CheckState.Checked);
                    }
                    else
                    {
                        externalForm.tv_g50.SetChecked(tn, TriStateTreeView.CheckState.Unchecked);
                    }
                }

            }
            
            externalForm.autoCheckNode = false;
            externalForm.InitializeUnitsArray(_g50List);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(maxControllers, maxGroups);
        }

        /// <summary>
        /// The node's Name and Text are both "G" plus the 1-based index, with "_" and the
        /// description appended when the description is not empty. For example, idx 4 with
        /// description "Lobby" gives "G5_Lobby".
        /// </summary>
        private TreeNode GetGroupTreeNode(MEGroup group)
        {
            TreeNode auxNode = new TreeNode();
            if (group.description != "")
            {
                auxNode.Name = "G" + (group.idx + 1).ToString() + "_" + group.description;
                auxNode.Text = "G" + (group.idx + 1).ToString() + "_" + group.description;
            }
            else
            {
                auxNode.Name = "G" + (group.idx + 1).ToString();
                auxNode.Text = "G" + (group.idx + 1).ToString();
            }
            auxNode.Checked = group.enabled;
            return auxNode;
        }

        /// <summary>
        /// Parses the hex text after the first ':' in aux[0]. Bits 14-15 give the controller, bits
        /// 8-13 the 1-based group, bit 7 is clear for status, and bits 0-6 give the signal. For
        /// example, 0xC305 gives controller 3, group 3 (groupID 2), status, signal 5. Returns the
        /// matching enabled object's configID, or -1.
        /// </summary>
        internal int ParseMEExternalID(string[] aux, bool useControlStatus)
        {
            try
            {
                int externalID = Int32.Parse(aux[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                int g50Id = (externalID & 0xC000) >> SIGNALINDEX_ModeItem; //(bits 14-15)
                int groupID = (externalID & 0x3F00) >> 8; //(bits 8-13)
                bool isStatus = !Convert.ToBoolean((externalID & 0x80) >> 7); //bit 7
                int signalID = (externalID & 0x7F); //bits 0-6

                int iSelectedIndex;
                // When useControlStatus is false, the status bit is ignored, and the first enabled
                // object with the same group, controller and signal is returned.
                if (useControlStatus)
                {
                    iSelectedIndex = _enabledMEObjects.FindIndex(x => x.isStatus == isStatus && x.groupID == (groupID - 1) 
                                                                    && x.g50ID == g50Id && x.signalIndex == signalID); 
                }
                else
                {
                    iSelectedIndex = _enabledMEObjects.FindIndex(x => x.groupID == (groupID - 1)
                                                                    && x.g50ID == g50Id && x.signalIndex == signalID); 
                }

                if (iSelectedIndex != -1)
                {
                    return _enabledMEObjects[iSelectedIndex].configID;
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

        /// <summary>
        /// Only the index column sorts numerically; the group and controller columns hold text such
        /// as "G5".
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_INDEX)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
