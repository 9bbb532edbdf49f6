/*
 * Keeps a set of centralized controllers, each with its groups, plus a flat list of signal
 * objects. It shows these as three grid columns, loads and saves them as XML, builds a nested
 * binary node tree, and encodes and decodes the "1ME:" text lines used at runtime.
 * ParseProtocolXML fills _g50List before _meObjects, and GetXMLProtocol writes the same elements
 * back in the same order. CreateExternalXBLNode walks _g50List and takes each group's signals from
 * _enabledMEObjects, which must be assigned beforehand. The controller comm-error id it writes is
 * the one last stored by UpdateG50CommError. Row methods index _meObjects by grid row, while the
 * line methods match on configID, controller and group within _enabledMEObjects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using QuameTix.Protocols;
using QuameTix.Properties;
using System.Xml;
using System.Net;

namespace QuameTix.Protocols.ME
{
    /// <summary>
    /// Protocol plug-in for the external protocol framework. The base-class overrides supply the
    /// grid columns, the form, the tab name and the binary node. The internal methods handle XML,
    /// rows and text lines for the same controller and signal lists.
    /// </summary>
    public class ExternalME : ExternalProtocol
    {
        /// <summary>
        /// Numbering of the signal kinds that signalIndex refers to. The shown code compares
        /// signalIndex against the literal 9 rather than these names, and 9 is
        /// SIGNALINDEX_ErrorSign_R.
        /// </summary>
        private const int SIGNALindex_Drive = 0;
        private const int SIGNALINDEX_Mode = 1;
        private const int SIGNALINDEX_FanSpeed = 2;
        private const int SIGNALINDEX_AirDirection = 3;
        private const int SIGNALINDEX_SetTemp = 4;
        private const int SIGNALINDEX_InletTemp = 5;
        private const int SIGNALINDEX_Ventilation = 6;
        private const int SIGNALINDEX_RemoCon = 7;
        private const int SIGNALINDEX_FanTime = 8;
        private const int SIGNALINDEX_ErrorSign_R = 9;
        private const int SIGNALINDEX_AlarmCode = 10;
        private const int SIGNALINDEX_ErrorSign_W = 11;
        private const int SIGNALINDEX_Model = 12;
        private const int SIGNALINDEX_DriveItem = 13;
        private const int SIGNALINDEX_ModeItem = 14;
        private const int SIGNALINDEX_SetTempItem = 15;
        private const int SIGNALINDEX_FilterItem = 16;
        private const int SIGNALINDEX_AirDirItem = 17;
        private const int SIGNALINDEX_FanSpeedItem = 18;
        private const int SIGNALINDEX_TimerItem = 19;
        private const int SIGNALINDEX_SetbackControl = 20;
        private const int SIGNALINDEX_CoolMin = 21;
        private const int SIGNALINDEX_CoolMax = 22;
        private const int SIGNALINDEX_HeatMin = 23;
        private const int SIGNALINDEX_HeatMax = 24;
        private const int SIGNALINDEX_AutoMin = 25;
        private const int SIGNALINDEX_AutoMax = 26;
        private const int SIGNALINDEX_SetTemp1 = 27;
        private const int SIGNALINDEX_SetTemp2 = 28;
        private const int SIGNALINDEX_SetTemp3 = 29;
        private const int SIGNALINDEX_SetTemp4 = 30;
        private const int SIGNALINDEX_SetTemp5 = 31;
        private const int SIGNALINDEX_RoomHumidity = 32;
        private const int SIGNALINDEX_Brightness = 33;
        private const int SIGNALINDEX_Occupancy = 34;
        private const int SIGNALINDEX_OutdoorTemp = 35;
        private const int SIGNALINDEX_FilterSign_R = 36;
        private const int SIGNALINDEX_FilterSign_W = 37;
        private const int SIGNALINDEX_AutoModeSWEx = 38;
        private const int SIGNALINDEX_internal_AmbTemp = 39;
        private const int SIGNALINDEX_internal_SetTemp = 40;
        private const int SIGNALINDEX_Mode_IC = 41;
        private const int SIGNALINDEX_Mode_LOSSNAY = 42;
        private const int SIGNALINDEX_Mode_ATW = 43;
        private const int SIGNALINDEX_FanSpeed_IC = 44;
        private const int SIGNALINDEX_FanSpeed_LOSSNAY = 45;
        private const int SIGNALINDEX_OnOff_Cool = 46;
        private const int SIGNALINDEX_OnOff_Heat = 47;
        private const int SIGNALINDEX_FanTime_LastDigitS = 48;
        /// <summary>
        /// COL_INDEX is never assigned, so it stays 0. Together with COL_GROUP 1 and COL_CONTROLLER
        /// 2, this matches the column order returned by GetExternalCols and the cell order added by
        /// PopulateRow.
        /// </summary>
        public int COL_INDEX;
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Created in the constructor only when initializeForm is true. Each call to GetMyForm
        /// replaces it.
        /// </summary>
        frmExternalMe _myForm;
        /// <summary>
        /// One entry per controller. Group and signal lookups use the list position, and
        /// CreateGroupsNode uses the controller's index field, so each controller's index must
        /// equal its position.
        /// </summary>
        public List<MeController> _g50List;
        /// <summary>
        /// All signals in grid row order. PopulateRow, SaveThisRow and GetWriteEnabled take a row
        /// index as the position in this list.
        /// </summary>
        public List<MeObject> _meObjects;
        /// <summary>
        /// Incremented only by ParseMEObjects. CreateMEObject adds to _meObjects without changing
        /// it.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// This class only reads this list. It must be assigned before CreateExternalXBLNode,
        /// UpdateG50CommError, ParseMEExternalID or GetSortedObject runs, because each of them
        /// reads it.
        /// </summary>
        public List<MeObject> _enabledMEObjects;
        public List<MeObject> _meObjectsForRestore;

        DataGridViewColumn ch_index;
        DataGridViewColumn ch_group;
        DataGridViewColumn ch_controller;


        public int COL_GROUP = 1;
        public int COL_CONTROLLER = 2;
        public int columnsCount = 3;


        private readonly string _myTabName = "Mitsubishi Electric";       // Unique public name
        private readonly string _myPrefix = "ME";   // Short unique name, for filtering and messages


        /// <summary>
        /// The first five values are stored in XML and in the binary. pollPeriod is cast to ushort,
        /// which wraps silently. The other four go through Convert.ToByte, which throws above 255
        /// or below 0, and CreateExternalXBLNode catches that and returns false.
        /// </summary>
        public int pollPeriod = 1;
        public int ansTimeout = 1;
        public int controllerTimeout = 1;
        public int readCyclesPerAlarm = 1;
        public int writeMaxBurst = 1;
        public int maxObjects = -1;
        /// <summary>
        /// maxGroups bounds the group number accepted by CheckThisExcelRow. maxControllers and
        /// maxGroups are both passed to the form by LoadFormOptions.
        /// </summary>
        public int maxControllers = 2;
        public int maxGroups = 100;

        /// <summary>
        /// Passing false builds an instance without any form, for example to load or write
        /// configuration only. The grid columns are created either way.
        /// </summary>
        public ExternalME(bool initializeForm = true)
        {
            if (initializeForm)
            {
                _myForm = new frmExternalMe();
            }
            _meObjects = new List<MeObject>();
            _g50List = new List<MeController>();
            InitializeDataColumns();
        }

        public override Form GetMyForm()
        {
            // A new form is built on every call, so settings held by an earlier form instance are
            // not reused.
            _myForm = new frmExternalMe();
            return _myForm;
        }

        /// <summary>
        /// The same three column objects are returned on each call. Their order fixes the column
        /// indexes used by COL_INDEX, COL_GROUP and COL_CONTROLLER.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>
                {
                    ch_index,
                    ch_group,
                    ch_controller
                };
        }

        public void InitializeDataColumns()
        {
            // One text-box cell template is shared by all three columns. The index column is
            // hidden, read-only and typed uint, while the group and controller columns are
            // visible.
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            ch_index = new DataGridViewColumn();
            this.ch_index.Name = Resources.me_index;
            this.ch_index.ReadOnly = true;
            this.ch_index.Width = 55;
            this.ch_index.ValueType = typeof(uint);
            this.ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_index.Visible = false;
            this.ch_index.CellTemplate = cell;
            this.ch_index.ToolTipText = Resources.me_indexTooltip;

            ch_group = new DataGridViewColumn();
            this.ch_group.Name = Resources.me_group;
            this.ch_group.Width = 95;
            this.ch_group.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_group.Visible = true;
            this.ch_group.CellTemplate = cell;
            this.ch_group.ToolTipText = Resources.me_groupTooltip;

            ch_controller = new DataGridViewColumn();
            this.ch_controller.Name = Resources.me_controller;
            this.ch_controller.Width = 95;
            this.ch_controller.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_controller.Visible = true;
            this.ch_controller.CellTemplate = cell;
            this.ch_controller.ToolTipText = Resources.me_controllerTooltip;
        }

        /// <summary>
        /// A row passes when it has exactly three cells, the index cell parses as an int, and the
        /// group cell is either "-" or a letter followed by a number from 1 to maxGroups. For
        /// example, "G5" passes with maxGroups 100, while "G0", "G101" and "5" fail because
        /// Substring(1) of "5" is empty. errorMessage is always left empty, and the cell values
        /// must be non-null.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out String errorMessage)
        {
            // Reused as scratch space: it first receives the parsed index and is then overwritten
            // by the group number.
            int auxGroup = 0;
            // set to empty message
            errorMessage = "";

            // check for invalid structure.
            if (tempRow.Cells.Count != this.columnsCount) { return RowValidation.ERROR; }

            // Check invalid index.
            if (Int32.TryParse(tempRow.Cells[COL_INDEX].Value.ToString(), out auxGroup) == false) { return RowValidation.ERROR; }

            if (tempRow.Cells[COL_GROUP].Value.ToString() != "-")
            {
                // The group cell is expected as "G" plus a number, so the first character is
                // dropped before parsing.
                if (Int32.TryParse(tempRow.Cells[COL_GROUP].Value.ToString().Substring(1), out auxGroup))
                {
                    if (auxGroup <= 0 || auxGroup > this.maxGroups)
                    { return RowValidation.ERROR; }
                }
                else { return RowValidation.ERROR; }
            }
            // Rows that pass all checks are accepted.
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds a parent node with five child values in a fixed order, then adds the controllers
        /// node. On any exception, including a bad IP string or a timing value that does not fit a
        /// byte, it logs the error, sets externalNode to null, and returns false with the resource
        /// message.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                //Create the initial nodes
                externalNode = new XblNode(8, 0, null, parent: true);
                // The ushort value goes through XBLParser.ReverseBytes before
                // BitConverter.GetBytes, the same treatment given to the controller port.
                XblNode node1 = new XblNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)pollPeriod)));
                externalNode.Items.Add(node1);

                byte[] auxData = new byte[1];
                auxData[0] = Convert.ToByte(ansTimeout);
                XblNode node2 = new XblNode(2, 1, auxData);
                externalNode.Items.Add(node2);

                auxData = new byte[1];
                auxData[0] = Convert.ToByte(controllerTimeout);
                XblNode node3 = new XblNode(3, 1, auxData);
                externalNode.Items.Add(node3);

                auxData = new byte[1];
                auxData[0] = Convert.ToByte(readCyclesPerAlarm);
                XblNode node4 = new XblNode(4, 1, auxData);
                externalNode.Items.Add(node4);

                auxData = new byte[1];
                auxData[0] = Convert.ToByte(writeMaxBurst);
                XblNode node5 = new XblNode(5, 1, auxData);
                externalNode.Items.Add(node5);

                // G50 Nodes
                XblNode g50sNode = CreateG50sNode();
                if (g50sNode != null)
                {
                    externalNode.Items.Add(g50sNode);
                }

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                externalNode = null;
                messageError = Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Writes one array entry per controller that has at least one enabled group. The filter
        /// counts system-component groups too, so a controller whose only enabled group is a system
        /// component still gets an entry with an empty groups array.
        /// </summary>
        private XblNode CreateG50sNode()
        {
            XblNode g50sNode = new XblNode(6, 0, null, parent: true);
            // Only controllers with at least one enabled group are written, so array positions in
            // the binary need not match _g50List positions.
            List<MeController> enabledControllers = this._g50List.Where(x => x.groups.FindIndex(y => y.enabled) != -1).ToList();
            XblArray g50NodeArray = new XblArray(1, 0, null, parent: true, lenght: enabledControllers.Count);
            for (int i = 0; i < enabledControllers.Count; i++)
            {
                g50NodeArray.items[i] = new List<XblElement>();
                //IP
                IPAddress ipConverter = IPAddress.Parse(enabledControllers[i].IP);
                XblNode ipNode = new XblNode(1, 4, ipConverter.GetAddressBytes());
                g50NodeArray.items[i].Add(ipNode);

                //PORT
                XblNode portNode = new XblNode(2, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)enabledControllers[i].port)));
                g50NodeArray.items[i].Add(portNode);

                //TYPE
                byte[] auxData = new byte[1];
                // Only the first byte of the little-endian Int16 is copied, so values above 255
                // are truncated to their low byte.
                Buffer.BlockCopy(BitConverter.GetBytes((Int16)enabledControllers[i].type), 0, auxData, 0, 1);
                XblNode typeNode = new XblNode(3, (uint)auxData.Length, auxData);
                g50NodeArray.items[i].Add(typeNode);

                //MODEL
                auxData = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((Int16)enabledControllers[i].model), 0, auxData, 0, 1);
                XblNode modelNode = new XblNode(4, (uint)auxData.Length, auxData);
                g50NodeArray.items[i].Add(modelNode);

                // The written flag is the inverse of compatibility: mode 0 writes 1 and any
                // non-zero mode writes 0.
                bool auxValue = !Convert.ToBoolean(enabledControllers[i].compatibility);
                //COMPATIBILITY MODE
                auxData = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes(auxValue), 0, auxData, 0, 1);
                XblNode compatibilityNode = new XblNode(5, (uint)auxData.Length, auxData);
                g50NodeArray.items[i].Add(compatibilityNode);

                //IDX COMMUNICATION ERROR READ
                auxData = new byte[2];
                // The comm-error index is stored in reversed byte order; if the high byte is zero
                // it is shrunk to one byte, e.g. 12 is sent as the single byte 0C, and -1 becomes
                // FFFF.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)enabledControllers[i].idxCommErr)), 0, auxData, 0, 2);
                if (auxData[0] == 0)
                {
                    auxData[0] = auxData[1];
                    Array.Resize(ref auxData, 1);
                }
                XblNode idxCommErrRead = new XblNode(6, (uint)auxData.Length, auxData);
                g50NodeArray.items[i].Add(idxCommErrRead);

                // Setpoint05 Support
                auxData = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((Int16)enabledControllers[i].setPoint05Support), 0, auxData, 0, 1);
                XblNode setpoint05Support = new XblNode(7, (uint)auxData.Length, auxData);
                g50NodeArray.items[i].Add(setpoint05Support);

                //GROUPS
                XblNode groupsNode = CreateGroupsNode(enabledControllers[i].index);
                if (groupsNode != null)
                {
                    g50NodeArray.items[i].Add(groupsNode);
                }

                // Called after every child of entry i has been added, once per entry.
                XBLParser.UpdateArrayLenghtAndData(ref g50NodeArray, i);
            }

            g50sNode.Items.Add(g50NodeArray);

            return g50sNode;
        }

        /// <summary>
        /// Each enabled group that is not a system component becomes one array entry holding its
        /// number, type, fan-speed count, dual-setpoint flag and URC flag. The external-id and
        /// conversion sub-nodes are added only when they are non-null. For example, a group with
        /// idx 2 is written as the byte 3.
        /// </summary>
        private XblNode CreateGroupsNode(int g50Index)
        {
            XblNode g50Group = new XblNode(8, 0, null, parent: true);
            // System component groups are never sent to the device even when enabled.
            List<MeGroup> enabledGroups = this._g50List[g50Index].groups.Where(x => x.enabled == true && x.type != MEGroupType.SYS_COMPONENT).ToList();
            XblArray groupNodeArray = new XblArray(1, 0, null, parent: true, lenght: enabledGroups.Count);
            for (int i = 0; i < enabledGroups.Count; i++)
            {
                groupNodeArray.items[i] = new List<XblElement>();
                //INDEX
                byte[] auxData = new byte[1];
                // Group numbers are one-based in the binary; only the low byte is kept, so indexes
                // above 254 wrap.
                auxData[0] = BitConverter.GetBytes(enabledGroups[i].idx + 1)[0];
                XblNode idxNode = new XblNode(1, 1, auxData);
                groupNodeArray.items[i].Add(idxNode);

                //TYPE
                byte[] auxData02 = new byte[1];
                // Only the low byte of the enum's int value is kept.
                auxData02[0] = BitConverter.GetBytes((int)enabledGroups[i].type)[0];
                XblNode typeNode = new XblNode(2, 1, auxData02);
                groupNodeArray.items[i].Add(typeNode);

                //NUM OF FANSPEEDS
                byte[] auxData03 = new byte[1];
                auxData03[0] = BitConverter.GetBytes(enabledGroups[i].fanSpeed)[0];
                XblNode fanspeedNode = new XblNode(3, 1, auxData03);
                groupNodeArray.items[i].Add(fanspeedNode);

                //DUAL SETPOINT
                XblNode setpointNode = new XblNode(4, 1, BitConverter.GetBytes(enabledGroups[i].dualSetPoint));
                groupNodeArray.items[i].Add(setpointNode);

                //URC
                XblNode urcNode = new XblNode(5, 1, BitConverter.GetBytes(enabledGroups[i].urc));
                groupNodeArray.items[i].Add(urcNode);

                //EXTERNAL IDs
                XblNode idsNode = CreateExternalIDsNode(g50Index, i, enabledGroups);
                if (idsNode != null)
                {
                    groupNodeArray.items[i].Add(idsNode);
                }
                //CONVERSIONS
                XblNode conversionsNode = CreateConversionsNode(g50Index, i, enabledGroups);
                if (conversionsNode != null)
                {
                    groupNodeArray.items[i].Add(conversionsNode);
                }

                XBLParser.UpdateArrayLenghtAndData(ref groupNodeArray, i);
            }

            g50Group.Items.Add(groupNodeArray);

            return g50Group;
        }

        /// <summary>
        /// Collects the status signals of one group on one controller. The group is matched by its
        /// idx field and the controller by controllerIdx against g50ID. For each signal,
        /// GetExternalIdBytes produces the data and GetSignalNodeNumber the tag, and the results
        /// become child nodes of a parent node.
        /// </summary>
        private XblNode CreateExternalIDsNode(int controllerIdx, int groupIdx, List<MeGroup> enabledGroups)
        {
            // _enabledMEObjects must be filled before building the binary, or this throws on a
            // null list.
            List<MeObject> enabledStatuses = this._enabledMEObjects.Where(x => x.groupID == enabledGroups[groupIdx].idx && x.g50ID == controllerIdx && x.isStatus).ToList();
            // Sorted by signal index so that, when several signals share a node number, the one
            // with the lowest index wins.
            enabledStatuses = enabledStatuses.OrderBy(x => x.signalIndex).ToList();
            if (enabledStatuses.Count == 0)
            {
                return null;
            }

            XblNode externalIDsNode = new XblNode(6, 0, null, parent: true);
            for (int i = 0; i < enabledStatuses.Count; i++)
            {
                //EXTERNAL ID
                byte[] auxData = JalvirixBinaryOps.GetExternalIdBytes(enabledStatuses[i].externalID, enabledStatuses[i].useLinkTable);
                int nodeNumber = JalvirixMe.GetSignalNodeNumber(enabledStatuses[i].signalIndex);
                bool existingNode = false;
                foreach (XblElement child in externalIDsNode.Items)
                {
                    // Only the first signal for each node number is kept; later ones with the same
                    // node are skipped.
                    if (((XblNode)child).tagId == nodeNumber)
                    {
                        existingNode = true;
                        break;
                    }
                }
                if (!existingNode)
                {
                    XblNode idsNode = new XblNode((uint)nodeNumber, (uint)auxData.Length, auxData);
                    externalIDsNode.Items.Add(idsNode);
                }

                // Runs after every signal, including ones that were skipped as duplicates.
                XBLParser.UpdateNodeLenghtAndData(ref externalIDsNode);
            }
            // Returns null when there is nothing to write, so the caller leaves out the empty
            // parent node.
            if (externalIDsNode.Items.Count == 0) { return null; }
            return externalIDsNode;
        }

        /// <summary>
        /// Uses the same filter and ordering as CreateExternalIDsNode, but writes the low byte of
        /// conversionID under each signal's node number. ParseMEObjects and CreateMEObject both set
        /// conversionID to 255, so those objects add nothing here unless conversionID is changed
        /// afterwards.
        /// </summary>
        private XblNode CreateConversionsNode(int controllerIdx, int groupIdx, List<MeGroup> enabledGroups)
        {
            List<MeObject> enabledStatuses = this._enabledMEObjects.Where(x => x.groupID == enabledGroups[groupIdx].idx && x.g50ID == controllerIdx && x.isStatus).ToList();
            enabledStatuses = enabledStatuses.OrderBy(x => x.signalIndex).ToList();
            XblNode signalsConversions = new XblNode(7, 0, null, parent: true);
            for (int i = 0; i < enabledStatuses.Count; i++)
            {
                // A conversion id of 255 means "no conversion" and produces no node.
                if (enabledStatuses[i].conversionID != 255)
                {
                    //EXTERNAL ID
                    byte[] auxData = new byte[1];
                    // Only the low byte of conversionID is written.
                    auxData[0] = BitConverter.GetBytes(enabledStatuses[i].conversionID)[0];
                    int nodeNumber = JalvirixMe.GetSignalNodeNumber(enabledStatuses[i].signalIndex);
                    bool existingNode = false;
                    foreach (XblElement child in signalsConversions.Items)
                    {

                        if (((XblNode)child).tagId == nodeNumber)
                        {
                            existingNode = true;
                            break;
                        }
                    }
                    if (!existingNode)
                    {
                        XblNode externalIdNode = new XblNode((uint)nodeNumber, (uint)auxData.Length, auxData);
                        signalsConversions.Items.Add(externalIdNode);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref signalsConversions);
                }
            }
            if (signalsConversions.Items.Count == 0) { return null; }
            return signalsConversions;
        }


        /// <summary>
        /// All five timing elements are required; a missing one makes SelectSingleNode return null
        /// and InnerText throw. G50List and Signals are optional. Controllers are parsed before
        /// signals because each signal refers to them by g50ID and groupID.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            this.pollPeriod = Convert.ToInt32(node.SelectSingleNode("PollPeriod").InnerText);
            this.ansTimeout = Convert.ToInt32(node.SelectSingleNode("AnsTimeout").InnerText);
            this.controllerTimeout = Convert.ToInt32(node.SelectSingleNode("ControllerTout").InnerText);
            this.readCyclesPerAlarm = Convert.ToInt32(node.SelectSingleNode("ReadCyclesPerAlarm").InnerText);
            this.writeMaxBurst = Convert.ToInt32(node.SelectSingleNode("WriteMaxBurst").InnerText);

            XmlNode auxNode = node.SelectSingleNode("G50List");
            ParseControllers(auxNode);

            auxNode = node.SelectSingleNode("Signals");
            ParseMEObjects(auxNode);
        }
        
        /// <summary>
        /// Every child element except Virtual must be present. Convert.ToInt16 throws
        /// OverflowException for ids above 32767, unlike CreateMEObject, which wraps them with a
        /// cast. Convert.ToBoolean accepts the "True"/"False" text that GetXMLProtocol writes.
        /// </summary>
        private void ParseMEObjects(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            XmlNodeList signalNodes = auxNode.SelectNodes("Signal");
            foreach (XmlNode singleauxNode in signalNodes)
            {
                MeObject me = new MeObject();
                me.configID = Convert.ToInt16(singleauxNode.SelectSingleNode("idxConfig").InnerText);
                me.externalID = Convert.ToInt16(singleauxNode.SelectSingleNode("idxExternal").InnerText);
                // IdxFilters and IdxOperations are read with the same parser, in the
                // "index,inverted;..." form that CreateObjectNode writes.
                me.filterIDs = JalvirixConversion.ParseConversionIDs(singleauxNode.SelectSingleNode("IdxFilters").InnerText);
                me.operationIDs = JalvirixConversion.ParseConversionIDs(singleauxNode.SelectSingleNode("IdxOperations").InnerText);
                // The conversion id is not kept in XML, so every loaded signal starts with 255,
                // meaning none.
                me.conversionID = 255;
                me.groupID = Convert.ToInt16(singleauxNode.SelectSingleNode("GroupIndex").InnerText);
                me.g50ID = Convert.ToInt16(singleauxNode.SelectSingleNode("G50Index").InnerText);
                me.isStatus = Convert.ToBoolean(singleauxNode.SelectSingleNode("IsStatus").InnerText);
                me.signalIndex = Convert.ToInt32(singleauxNode.SelectSingleNode("SignalIndex").InnerText);
                me.signalSpecIndex = Convert.ToInt32(singleauxNode.SelectSingleNode("SignalSpecIndex").InnerText);

                var auxVirtual = singleauxNode.SelectSingleNode("Virtual");
                // A signal without a Virtual element loads as neither virtual nor fixed.
                if (auxVirtual != null)
                {
                    me.isVirtual = Convert.ToBoolean(auxVirtual.Attributes["Status"].Value);
                    me.isFixed = Convert.ToBoolean(auxVirtual.Attributes["Fixed"].Value);
                }
                else
                {
                    me.isVirtual = false;
                    me.isFixed = false;
                }
                this._meObjects.Add(me);
                this.objectsCount++;
            }
        }

        /// <summary>
        /// Groups keep their XML order. PopulateCellGroupName indexes the list by groupID, while
        /// CreateGroupsNode and CreateExternalIDsNode match groupID against idx, so each group's
        /// Index attribute must equal its position.
        /// </summary>
        private List<MeGroup> ParseGroups(XmlNode auxNode)
        {
            List<MeGroup> groups = new List<MeGroup>();
            if (auxNode == null)
            {
                // A missing GroupList gives null groups, not an empty list, and later code that
                // walks groups will throw.
                return null;
            }
            XmlNodeList groupNodes = auxNode.SelectNodes("Group");
            foreach (XmlNode singleauxNode in groupNodes)
            {
                // MeGroup and MeController are built from default values and filled field by
                // field; every attribute or element read here must be present or the call throws.
                MeGroup group = default(MeGroup);
                group.idx = Convert.ToInt32(singleauxNode.Attributes["Index"].Value);
                group.enabled = Convert.ToBoolean(singleauxNode.Attributes["Enabled"].Value);
                group.g50Iindex = Convert.ToInt32(singleauxNode.Attributes["Controller"].Value);
                group.description = singleauxNode.Attributes["Description"].Value.ToString();
                group.type = (MEGroupType)Convert.ToInt32(singleauxNode.Attributes["Type"].Value);
                group.fanSpeed = Convert.ToInt32(singleauxNode.Attributes["NumOfFanSpeeds"].Value);
                group.dualSetPoint = Convert.ToBoolean(singleauxNode.Attributes["DualSetPoint"].Value);
                group.urc = Convert.ToBoolean(singleauxNode.Attributes["URC"].Value);
                groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// Each G50Controller element must contain every child read below, or the call throws. The
        /// controllers' order in the XML becomes their list position.
        /// </summary>
        private void ParseControllers(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            XmlNodeList g50Nodes = auxNode.SelectNodes("G50Controller");
            // Existing controllers are replaced, while ParseMEObjects appends to _meObjects, so
            // loading twice duplicates the signals.
            this._g50List = new List<MeController>();
            foreach (XmlNode singleauxNode in g50Nodes)
            {
                MeController controller = default(MeController);
                controller.index = Convert.ToInt32(singleauxNode.SelectSingleNode("ID").InnerText);
                controller.description = singleauxNode.SelectSingleNode("Description").InnerText;
                controller.enabled = Convert.ToBoolean(singleauxNode.SelectSingleNode("Enabled").InnerText);
                controller.IP = singleauxNode.SelectSingleNode("IP").InnerText;
                controller.port = Convert.ToInt32(singleauxNode.SelectSingleNode("Port").InnerText);
                controller.type = Convert.ToInt32(singleauxNode.SelectSingleNode("Type").InnerText);
                controller.model = (ControllerModel)Convert.ToInt32(singleauxNode.SelectSingleNode("Model").InnerText);
                controller.compatibility = (CompatibilityMode)Convert.ToInt32(singleauxNode.SelectSingleNode("Compatibility").InnerText);
                controller.setPoint05Support = Convert.ToInt32(singleauxNode.SelectSingleNode("Setpoint05Support").InnerText);
                // auxNode is reused for the group list; this does not affect the outer node list,
                // which was already selected.
                auxNode = singleauxNode.SelectSingleNode("GroupList");
                controller.groups = ParseGroups(auxNode);
                this._g50List.Add(controller);
            }
        }

        /// <summary>
        /// Refreshes each controller's idxCommErr from _enabledMEObjects. The loop position is used
        /// as the g50ID. For example, if the controller at position 1 has an enabled object with
        /// signalIndex 9, groupID -1 and externalID 40, it gets 40; otherwise it gets -1.
        /// </summary>
        internal void UpdateG50CommError()
        {
            for (int i = 0; i < this._g50List.Count; i++)
            {
                MeController mAux = this._g50List[i];
                // Signal index 9 with group -1 is the controller's communication-error signal; its
                // external id, or -1 if absent, is stored on the controller.
                int auxIdxCommErr = this._enabledMEObjects.FindIndex(x => x.g50ID == i && x.groupID == -1 && x.signalIndex == 9);
                if (auxIdxCommErr != -1)
                {
                    mAux.idxCommErr = this._enabledMEObjects[auxIdxCommErr].externalID;
                }
                else
                {
                    mAux.idxCommErr = -1;
                }
                // MeController is a value type, so the changed copy must be written back into the
                // list.
                this._g50List[i] = mAux;
            }
        }

        /// <summary>
        /// Appends the five timing values, every controller and every object in _meObjects (not
        /// only the enabled ones) to the given node, and returns that same node. The element names
        /// and their order mirror ParseProtocolXML.
        /// </summary>
        internal System.Xml.XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement protocolElement = xDoc.CreateElement("PollPeriod");
            protocolElement.InnerText = this.pollPeriod.ToString();
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("AnsTimeout");
            protocolElement.InnerText = this.ansTimeout.ToString();
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("ControllerTout");
            protocolElement.InnerText = this.controllerTimeout.ToString();
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("ReadCyclesPerAlarm");
            protocolElement.InnerText = this.readCyclesPerAlarm.ToString();
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("WriteMaxBurst");
            protocolElement.InnerText = this.writeMaxBurst.ToString();
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("G50List");
            for (int i = 0; i < this._g50List.Count; i++)
            {
                // The loop position i is passed, so the controllers are written in list order.
                XmlElement aux = CreateControllerNode(i, xDoc);
                protocolElement.AppendChild(aux);
            }
            node.AppendChild(protocolElement);

            protocolElement = xDoc.CreateElement("Signals");
            for (int i = 0; i < _meObjects.Count; i++)
            {
                XmlElement aux = CreateObjectNode(i, xDoc);
                protocolElement.AppendChild(aux);
            }
            node.AppendChild(protocolElement);

            return node;
        }

        /// <summary>
        /// Writes one controller with the child names ParseControllers reads. Model and
        /// compatibility are stored as their int values. description and IP must be non-null, and
        /// groups must be a list, or the ToString and Count calls throw.
        /// </summary>
        private XmlElement CreateControllerNode(int i, XmlDocument xDoc)
        {
            //controller
            XmlElement node = xDoc.CreateElement("G50Controller");
            //id
            XmlElement auxNode = xDoc.CreateElement("ID");
            auxNode.InnerText = this._g50List[i].index.ToString();
            node.AppendChild(auxNode);
            //description
            auxNode = xDoc.CreateElement("Description");
            auxNode.InnerText = this._g50List[i].description.ToString();
            node.AppendChild(auxNode);
            //enabled
            auxNode = xDoc.CreateElement("Enabled");
            auxNode.InnerText = this._g50List[i].enabled.ToString();
            node.AppendChild(auxNode);
            //ip
            auxNode = xDoc.CreateElement("IP");
            auxNode.InnerText = this._g50List[i].IP.ToString();
            node.AppendChild(auxNode);
            //port
            auxNode = xDoc.CreateElement("Port");
            auxNode.InnerText = this._g50List[i].port.ToString();
            node.AppendChild(auxNode);
            //type
            auxNode = xDoc.CreateElement("Type");
            auxNode.InnerText = this._g50List[i].type.ToString();
            node.AppendChild(auxNode);
            //model
            auxNode = xDoc.CreateElement("Model");
            auxNode.InnerText = ((int)this._g50List[i].model).ToString();
            node.AppendChild(auxNode);
            //compatibility
            auxNode = xDoc.CreateElement("Compatibility");
            auxNode.InnerText = ((int)this._g50List[i].compatibility).ToString();
            node.AppendChild(auxNode);
            //setpoint05support
            auxNode = xDoc.CreateElement("Setpoint05Support");
            auxNode.InnerText = this._g50List[i].setPoint05Support.ToString();
            node.AppendChild(auxNode);
            //group
            auxNode = xDoc.CreateElement("GroupList");
            for (int j = 0; j < this._g50List[i].groups.Count; j++)
            {
                XmlElement groupNode = CreateGroupNode(i, j, xDoc);
                auxNode.AppendChild(groupNode);
            }
            node.AppendChild(auxNode);
            return node;
        }

        private XmlElement CreateGroupNode(int idxController, int idxGroup, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("Group");
            // The attribute names match what ParseGroups reads. Type is saved as the int value of
            // the enum.
            node.SetAttribute("Index", this._g50List[idxController].groups[idxGroup].idx.ToString());
            node.SetAttribute("Enabled", this._g50List[idxController].groups[idxGroup].enabled.ToString());
            node.SetAttribute("Description", this._g50List[idxController].groups[idxGroup].description.ToString());
            node.SetAttribute("Controller", this._g50List[idxController].groups[idxGroup].g50Iindex.ToString());
            node.SetAttribute("Type", ((int)this._g50List[idxController].groups[idxGroup].type).ToString());
            node.SetAttribute("NumOfFanSpeeds", this._g50List[idxController].groups[idxGroup].fanSpeed.ToString());
            node.SetAttribute("DualSetPoint", this._g50List[idxController].groups[idxGroup].dualSetPoint.ToString());
            node.SetAttribute("URC", this._g50List[idxController].groups[idxGroup].urc.ToString());

            return node;
        }

        /// <summary>
        /// Writes one signal with the elements ParseMEObjects reads, plus an ID attribute that the
        /// parser does not use. conversionID is not saved, which is why loading resets it to 255.
        /// Both conversion lists must be non-null.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("Signal");
            node.SetAttribute("ID", this._meObjects[i].configID.ToString());

            XmlElement auxNode = xDoc.CreateElement("idxConfig");
            auxNode.InnerText = this._meObjects[i].configID.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("idxExternal");
            auxNode.InnerText = this._meObjects[i].externalID.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxOperations");
            string conversionIDs = "";
            for (int j = 0; j < this._meObjects[i].operationIDs.Count; j++)
            {
                // Conversions are saved as "index,inverted" pairs joined by ';', e.g. "3,0;7,1";
                // the same form is read back by ParseConversionIDs.
                conversionIDs += this._meObjects[i].operationIDs[j].ConversionIndex.ToString();
                if (this._meObjects[i].operationIDs[j].IsInverted)
                {
                    conversionIDs += ",1";
                }
                else
                {
                    conversionIDs += ",0";
                }
                if (j != this._meObjects[i].operationIDs.Count - 1)
                {
                    conversionIDs += ";";
                }
            }
            auxNode.InnerText = conversionIDs;
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxFilters");
            conversionIDs = "";
            // The filters use the same pair format as the operations above. An empty list produces
            // an empty element.
            for (int j = 0; j < this._meObjects[i].filterIDs.Count; j++)
            {
                conversionIDs += this._meObjects[i].filterIDs[j].ConversionIndex.ToString();
                if (this._meObjects[i].filterIDs[j].IsInverted)
                {
                    conversionIDs += ",1";
                }
                else
                {
                    conversionIDs += ",0";
                }
                if (j != this._meObjects[i].filterIDs.Count - 1)
                {
                    conversionIDs += ";";
                }
            }
            auxNode.InnerText = conversionIDs;
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("GroupIndex");
            auxNode.InnerText = this._meObjects[i].groupID.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("G50Index");
            auxNode.InnerText = this._meObjects[i].g50ID.ToString();
            node.AppendChild(auxNode);

            // Virtual is always written, so a saved and reloaded signal keeps its virtual and
            // fixed flags instead of falling back to false.
            auxNode = xDoc.CreateElement("Virtual");
            auxNode.SetAttribute("Status", this._meObjects[i].isVirtual.ToString());
            auxNode.SetAttribute("Fixed", this._meObjects[i].isFixed.ToString());
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IsStatus");
            auxNode.InnerText = this._meObjects[i].isStatus.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("SignalIndex");
            auxNode.InnerText = this._meObjects[i].signalIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("SignalSpecIndex");
            auxNode.InnerText = this._meObjects[i].signalSpecIndex.ToString();
            node.AppendChild(auxNode);

            return node;
        }

        /// <summary>
        /// The ids are narrowed to Int16, so values above 32767 wrap. A conversionID of -1 means
        /// none is added.
        /// </summary>
        public void CreateMEObject(int idxConfig, int idxExternal, int groupIndex, int g50Index, bool isVirtual, bool isFixed, bool isStatus, int signalGeneralIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted = false)
        {
            // Appends without checking for a duplicate configID and without changing objectsCount.
            // For example, conversionID 7 with conversionInverted true gives one operation entry
            // (7, inverted) and no filters.
            MeObject newObj = new MeObject();
            newObj.configID = (Int16)idxConfig;
            newObj.externalID = (Int16)idxExternal;
            newObj.groupID = groupIndex;
            newObj.g50ID = g50Index;
            newObj.filterIDs = new List<ConversionId>();
            newObj.operationIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                ConversionId newConvId = new ConversionId();
                newConvId.ConversionIndex = (Int16)conversionID;
                newConvId.IsInverted = conversionInverted;
                newObj.operationIDs.Add(newConvId);
            }
            newObj.conversionID = 255;
            newObj.isVirtual = isVirtual;
            newObj.isFixed = isFixed;
            newObj.isStatus = isStatus;
            newObj.signalIndex = signalGeneralIndex;
            newObj.signalSpecIndex = signalSpecIndex;
            this._meObjects.Add(newObj);
        }

        /// <summary>
        /// Adds the cells in the order index, group, controller, matching COL_INDEX, COL_GROUP and
        /// COL_CONTROLLER, so the row must start with no cells.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            PopulateCellConfigID(_meObjects[i], row);
            PopulateCellGroupName(_meObjects[i], row);
            PopulateCellControllerName(_meObjects[i], row);
        }

        private void PopulateCellControllerName(MeObject meObject, DataGridViewRow row)
        {
            DataGridViewCell controllerCellValue = new DataGridViewTextBoxCell();
            // A g50ID of -1 marks a signal not tied to any controller, shown as "-".
            if (meObject.g50ID == -1)
            {
                controllerCellValue.Value = "-";
            }
            else
            {
                // Controllers and groups are shown one-based, e.g. g50ID 0 is shown as "Controller
                // 1".
                controllerCellValue.Value = "Controller " + (meObject.g50ID + 1).ToString();
            }
            row.Cells.Add(controllerCellValue);
            controllerCellValue.ReadOnly = true;
        }

        private void PopulateCellGroupName(MeObject meObject, DataGridViewRow row)
        {
            DataGridViewCell groupCellValue = new DataGridViewTextBoxCell();
            if (meObject.groupID == -1)
            {
                groupCellValue.Value = "-";
            }
            else if (!String.IsNullOrEmpty(this._g50List[meObject.g50ID].groups[meObject.groupID].description))
            {
                groupCellValue.Value = "G" + (meObject.groupID + 1).ToString() + " - " + this._g50List[meObject.g50ID].groups[meObject.groupID].description;
            }
            else
            {
                groupCellValue.Value = "G" + (meObject.groupID + 1).ToString();
            }


            row.Cells.Add(groupCellValue);
            groupCellValue.ReadOnly = true;
        }

        private void PopulateCellConfigID(MeObject meObject, DataGridViewRow row)
        {
            DataGridViewCell dataCellValue = new DataGridViewTextBoxCell();
            row.HeaderCell.Value = meObject.configID.ToString();
            // The header holds the zero-based config id while the cell shows it one-based;
            // SaveThisRow subtracts one again.
            dataCellValue.Value = (meObject.configID + 1).ToString();
            dataCellValue.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(dataCellValue);
            dataCellValue.ReadOnly = true;
        }

        /// <summary>
        /// Returns the row it was given in every case and never changes isCorrect.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);
            DataGridViewRow auxRow = dataGridViewRow;

            if (indexChanged >= this.columnsCount || indexChanged <= 0) { return auxRow; }
            if (!(dataGridViewRow.Cells[indexChanged].Value == null))
            {
                String aux = (String)dataGridViewRow.Cells[indexChanged].Value;
            }

            return auxRow;
        }

        /// <summary>
        /// Every object is treated as enabled.
        /// </summary>
        internal bool IsEnabledDevice(MeObject meObject)
        {
            return true;
        }

        /// <summary>
        /// Replaces the object at rowIndex with a copy whose configID, group and controller come
        /// from the row's cells. For example, an index cell of "5" stores configID 4. externalID is
        /// left unchanged, and the object is always marked fixed and non-virtual.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            MeObject auxObject = new MeObject(this._meObjects[rowIndex]);
            // The grid shows one-based indexes, so one is taken off to get back the stored
            // configID.
            auxObject.configID = (Int16)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            auxObject.groupID = JalvirixMe.GetIndexFromGroupName(tempDataRow.Cells[COL_GROUP].Value.ToString());
            auxObject.g50ID = JalvirixMe.GetIndexFromControllerName(tempDataRow.Cells[COL_CONTROLLER].Value.ToString());

            auxObject.isFixed = true;
            auxObject.isVirtual = false;
            this._meObjects[rowIndex] = auxObject;
        }

        public override bool GetWriteEnabled(int index)
        {
            // Only a non-virtual status object with an assigned signalIndex can be written.
            if (this._meObjects[index].isStatus && this._meObjects[index].signalIndex != -1 && !this._meObjects[index].isVirtual)
            { return true; }
            return false;
        }

        /// <summary>
        /// Objects at positions up to and including offset are left unchanged. For example, with
        /// offset 2 and increment 1, an object at position 3 with configID 7 becomes configID 7 and
        /// externalID 8... wait, it becomes configID 8 and externalID 8. A negative increment
        /// shifts the ids down.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // Every object after offset is shifted by increment, and its external id is set equal
            // to its new config id.
            for (int i = offset + 1; i < _meObjects.Count; i++)
            {
                int auxIdxExt = this._meObjects[i].configID + increment;
                MeObject auxObject = new MeObject(_meObjects[i]);
                auxObject.configID = (Int16)auxIdxExt;
                auxObject.externalID = (Int16)auxIdxExt;
                this._meObjects[i] = auxObject;
            }
        }

        /// <summary>
        /// The configID comes from offsetCfgId, not from a cell, and externalID copies it.
        /// offsetColumn shifts the group and controller columns when the row has extra leading
        /// columns; for example, offset 3 reads the group from cell 4 and the controller from cell
        /// 5.
        /// </summary>
        internal MeObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            MeObject meObject = new MeObject();
            meObject.configID = offsetCfgId;
            meObject.externalID = (Int16)meObject.configID;
            meObject.groupID = JalvirixMe.GetIndexFromGroupName(row.Cells[this.COL_GROUP + offsetColumn].Value.ToString());
            meObject.g50ID = JalvirixMe.GetIndexFromControllerName(row.Cells[this.COL_CONTROLLER + offsetColumn].Value.ToString());
            meObject.isFixed = true;
            meObject.isVirtual = false;
            // Both lists are read from the second-to-last cell; the boolean flag selects filters
            // or operations.
            meObject.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            meObject.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());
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
        /// The index column is not added, which matches it being hidden. For example, offset 4 adds
        /// 5 and 6.
        /// </summary>
        internal void GetVisibleColumns(List<Int32> visibleCols, int offset)
        {
                visibleCols.Add(this.COL_GROUP + offset);
                visibleCols.Add(this.COL_CONTROLLER + offset);
        }

        internal Boolean CheckColumnMultiselect(Int32 columnIndex)
        {
            return true;
        }

        internal MeObject GetSortedObject(int objConfigID)
        {
            // The first enabled object with a matching configID is returned. FindIndex and Find
            // each scan the list.
            if (this._enabledMEObjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return this._enabledMEObjects.Find(x => x.configID == objConfigID);
            }
            else
            {
                // When no enabled object has this configID, objConfigID is used as a position in
                // _meObjects.
                return this._meObjects[objConfigID];
            }
        }

        /// <summary>
        /// Copies three timing values into the form and rebuilds the controller tree: one node per
        /// controller labelled with index + 1, each holding its groups. It then passes the
        /// controller list, the comms object and the licence limits to the form, after
        /// autoCheckNode has been cleared.
        /// </summary>
        internal void LoadFormOptions(frmExternalMe externalForm, SelroTor.V6CommObject mComm)
        {
            externalForm.nb_pollPeriod.Value = this.pollPeriod;
            externalForm.nb_ansTout.Value = this.ansTimeout;
            externalForm.nb_conTout.Value = this.controllerTimeout;

            // autoCheckNode is set while the tree is rebuilt, so that setting checks here is
            // marked as automatic.
            externalForm.autoCheckNode = true;
            externalForm.tv_g50.Nodes.Clear();
            foreach (MeController g50 in this._g50List)
            {
                externalForm.tv_g50.Nodes.Add("Centralized controller " + (g50.index + 1).ToString());
                foreach (MeGroup group in g50.groups)
                {
                    TreeNode treeGroup = GetGroupTreeNode(group);
                    // Controller nodes are looked up by index field, so each controller's index
                    // must match its position in the tree.
                    externalForm.tv_g50.Nodes[g50.index].Nodes.Add(treeGroup);
                    // Sets the tri-state check to match the Checked value that GetGroupTreeNode
                    // took from group.enabled.
                    if (treeGroup.Checked)
                    {
                        externalForm.tv_g50.SetChecked(treeGroup, TriStateTreeView.CheckState.Checked);
                    }
                    else
                    {
                        externalForm.tv_g50.SetChecked(treeGroup, TriStateTreeView.CheckState.Unchecked);
                    }
                }
            }
            externalForm.autoCheckNode = false;
            externalForm.InitializeUnitsArray(this._g50List);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(this.maxControllers, this.maxGroups);

        }

        /// <summary>
        /// Name is set equal to Text, so the node can be found by its label through the tree's key
        /// lookups.
        /// </summary>
        private TreeNode GetGroupTreeNode(MeGroup group)
        {
            TreeNode groupTreeNode = new TreeNode();
            // The tree label matches the group text shown in the grid, e.g. "G3 - Lobby" or "G3".
            if (group.description != "")
            {
                groupTreeNode.Name = "G" + (group.idx + 1).ToString() + " - " + group.description;
                groupTreeNode.Text = "G" + (group.idx + 1).ToString() + " - " + group.description;
            }
            else
            {
                groupTreeNode.Name = "G" + (group.idx + 1).ToString();
                groupTreeNode.Text = "G" + (group.idx + 1).ToString();
            }
            // The node is checked exactly when the group is enabled.
            groupTreeNode.Checked = group.enabled;
            return groupTreeNode;
        }

        /// <summary>
        /// aux[0] is the text before '=' and must contain ':' followed by hex digits. A missing ':'
        /// or bad hex is caught, logged and returned as -1. When found, the result is the configID
        /// of the first matching enabled object, and -1 otherwise.
        /// </summary>
        internal int ParseMEExternalID(String[] aux, bool useControlStatus = false)
        {
            try
            {
                // Expects the part after the first ':' to be hex; the bits are unpacked as
                // controller in bits 15-14, group in bits 13-8, a read/write flag in bit 7 and the
                // signal in bits 6-0. Example: 0x4205 gives controller 1, group 2, status, signal
                // 5.
                int dataIdx = int.Parse(aux[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                int g50Id = (dataIdx & 0xC000) >> 14;
                int groupID = (dataIdx & 0x3F00) >> 8;
                // A clear bit 7 means a status signal and a set bit means a control signal, so the
                // flag is inverted here.
                bool isStatus = !Convert.ToBoolean((dataIdx & 0x80) >> 7);
                int signalID = dataIdx & 0x7F;
                int index;
                if (useControlStatus)
                {
                    // The group number on the line is one-based while groupID is zero-based, hence
                    // groupID - 1; a zero group on the line maps to -1, the value used for
                    // controller-level signals.
                    index = this._enabledMEObjects.FindIndex(x => x.isStatus == isStatus && x.groupID == groupID - 1 && x.g50ID == g50Id && x.signalIndex == signalID);
                }
                else
                {
                    // Without useControlStatus, bit 7 is ignored, so the first object matching
                    // controller, group and signal is taken whether it is status or control.
                    index = this._enabledMEObjects.FindIndex(x => x.groupID == groupID - 1 && x.g50ID == g50Id && x.signalIndex == signalID);
                }
                if (index != -1)
                {
                    return this._enabledMEObjects[index].configID;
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

        public override bool SortByNumber(int index)
        {
            // Only the index column, column 0, sorts numerically.
            if (index == this.COL_INDEX)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every value in every column is accepted, with an empty message and OK.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out String errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "";
            errorRow = RowValidation.OK;
            return true;
        }

        /// <summary>
        /// id is set to -1 when no object matches, but the value is still parsed. A line without
        /// '=' throws IndexOutOfRangeException, which is not caught here. Parsing goes through
        /// float before widening to double, so "21.1" becomes 21.100000381469727.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, bool useReadDistinction = false)
        {
            String[] aux = line.Split('=');
            id = ParseMEExternalID(aux, useReadDistinction);
            // A bare "f" value is turned into 0xFF (255) rather than parsed as a number.
            if (aux[1] == "f")
            {
                value = 0xFF;
            }
            else
            {
                // Only the text before the first ';' is the value; invariant culture keeps '.' as
                // the decimal separator whatever the machine locale.
                String aux02 = aux[1].Split(';')[0];
                value = float.Parse(aux02, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            // objConfigID is matched first against enabled objects and otherwise used as a
            // position in _meObjects.
            MeObject sortedObject = GetSortedObject(objConfigID);

            // An empty line from the helper is passed through as empty so that no bare "1ME:"
            // prefix is sent.
            if (JalvirixMe.CreateSignalViewerLineNoPrefix(sortedObject, value) == "")
                return "";
            return ("1ME:" + JalvirixMe.CreateSignalViewerLineNoPrefix(sortedObject, value));
        }

        /// <summary>
        /// objConfigID is first used as a position in _meObjects. ToString("X") of a negative id
        /// already gives eight digits, for example FFFFFFFF, so the padding leaves it unchanged,
        /// and the trailing '?' ends the line.
        /// </summary>
        internal String CreateExternalAskValueLine(int objConfigID)
        {
            String ret;
            // Looks up the object by this object's configID, so an enabled copy with the same
            // configID takes precedence over the entry in _meObjects.
            int index = JalvirixMe.ConstructMEExternalID(GetSortedObject(this._meObjects[objConfigID].configID));
            ret = index.ToString("X");
            // The id is written as eight upper-case hex digits padded with zeros, e.g. 0x4205
            // becomes "00004205".
            ret = ret.PadLeft(8, '0');
            return ("1ME:" + ret + "?");
        }
    }
}
