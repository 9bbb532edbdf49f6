/*
 * Holds the DALI side of a protocol configuration: a list of ports, each with its ECGs, groups and
 * binary inputs, and a flat list of signal objects that point into them. The same state is read
 * from and written to project XML, built into a tree of numbered XBL tags, partly refreshed from
 * an XBL tree read back, and shown as device grid rows. The XBL builders read the enabled-object
 * and enabled-ECG lists, which are public fields set outside the class, so they must be filled
 * before building. Value-change lines with the "1DL:" prefix are parsed and built through those
 * same lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using SelroTor;
using C = QuameTix.Properties.Resources;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Contains Info About DALI protocol
    /// </summary>
    class ExternalDali : ExternalProtocol
    {
        #region Constants
        
        /// <summary>
        /// Positions inside the four DALI columns, in the order GetExternalCols returns them.
        /// Callers add an offset when base columns come first, as GetVisibleColumns and
        /// ExtractObjectInfoFromRow do.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_PORT = 1;
        public int COL_ECG = 2;
        public int COL_TRIGPOLL = 3;
        /// <summary>
        /// Count of DALI columns. CheckThisRow uses it as an upper bound and ignores edits to any
        /// column at or above it.
        /// </summary>
        public int columnsCount = 4;

        public const int MAX_STRING_LENGTH = 128;
        private readonly string _myTabName = "DALI";
        private readonly string _myPrefix = "DL";

        public int maxObjects = -1;
        /// <summary>
        /// maxECG and maxPorts are passed, together with the port count, to the form's license
        /// setup in LoadFormOptions.
        /// </summary>
        public int maxECG = 2;
        public int maxPorts = 2;

        #endregion

        #region Private Attributes

        private frmExternalDali _myForm;
        /// <summary>
        /// Ports in document order. A signal refers to a port through portIndex, and its ECG, group
        /// and binary input indices are positions inside that port's lists.
        /// </summary>
        public List<DaliPort> _portsList;
        /// <summary>
        /// Every signal object in configuration order. GetSortedObject's fallback treats configID
        /// as a position in this list.
        /// </summary>
        public List<DaliObject> _dlObjects;
        /// <summary>
        /// Read from the "Ports" element and zero until ParseProtocolXML runs. IsValidDevice checks
        /// port indices against this value, not against the list length.
        /// </summary>
        public int _portsCount;
        public int objectsCount;
        private DaliEcg defaultECG;

        /// <summary>
        /// Subset of objects used by the XBL builders and the value-change parsing. It is not
        /// filled in this class, so it must be set before those paths run.
        /// </summary>
        public List<DaliObject> _enabledDlbjects;
        /// <summary>
        /// One ECG list per port, indexed by port position in CreateECGsNode. It needs an entry for
        /// every port in _portsList.
        /// </summary>
        public List<List<DaliEcg>> _enabledDLECG;

        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_port;
        private DataGridViewColumn ch_ecg;
        private DataGridViewColumn ch_triggerPoll;

        private Internal_Protocol _internalProtocol;

        #endregion

        #region Public Attributes

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates empty port and object lists and the four grid columns. Passing false skips the
        /// form, which GetMyForm can build later.
        /// </summary>
        public ExternalDali(Internal_Protocol internalProtocol, bool initializeForm = true)
        {
            if (initializeForm)
            {
                // _portsCount is still zero at this point because no XML has been parsed yet.
                // GetMyForm builds a new form with the count current at that time.
                _myForm = new frmExternalDali(_portsCount);
            }

            _portsList = new List<DaliPort>();
            _dlObjects = new List<DaliObject>();
            _internalProtocol = internalProtocol;

            InitializeDataColumns();
        }
        public override Form GetMyForm()
        {
            // Every call replaces the stored form with a new one built from the current port
            // count.
            _myForm = new frmExternalDali(_portsCount);
            return _myForm;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            // Returns the columns in the order index, port, unit, trigger, which matches the COL_
            // values and the cell order in PopulateRow.
            return new List<DataGridViewColumn> { ch_index, ch_port, ch_ecg, ch_triggerPoll };
        }

        /// <summary>
        /// Create ONLY SPECIFIED COLUMNS, not base Columns (already created at base class init)
        /// </summary>
        public void InitializeDataColumns()
        {
            // One text box cell serves as the template for all four columns. The index column is
            // hidden, read-only and typed uint; the port, unit and trigger columns are visible.
            DataGridViewCell textBoxCell = new DataGridViewTextBoxCell();
            ch_index = new DataGridViewColumn();
            ch_index.Name = C.dl_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            ch_index.ValueType = typeof(uint);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = textBoxCell;
            ch_index.ToolTipText = C.dl_indexTooltip;

            ch_port = new DataGridViewColumn();
            ch_port.Name = C.dl_port;
            ch_port.Width = 95;
            ch_port.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_port.Visible = true;
            ch_port.CellTemplate = textBoxCell;
            ch_port.ToolTipText = C.dl_portTooltip;

            ch_ecg = new DataGridViewColumn();
            ch_ecg.Name = C.dl_unit;
            ch_ecg.Width = 95;
            ch_ecg.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_ecg.Visible = true;
            ch_ecg.CellTemplate = textBoxCell;
            ch_ecg.ToolTipText = C.dl_unitTooltip;

            ch_triggerPoll = new DataGridViewColumn();
            ch_triggerPoll.Name = C.dl_trigger;
            ch_triggerPoll.Width = 95;
            ch_triggerPoll.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_triggerPoll.Visible = true;
            ch_triggerPoll.CellTemplate = textBoxCell;
            ch_triggerPoll.ToolTipText = C.dl_triggerTooltip;


        }

        /// <summary>
        /// Checks the data when importing from excel. If cant be imported a valid object, ignore it.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // Every row passes: the message is empty and the result is OK, whatever the row holds.
            errorMessage = "";
            return RowValidation.OK;
        }

        #region XBL

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";

            try
            {
                // Root of the DALI tree, tag 11, a container with no raw data. It receives the
                // ports node only when at least one port exists.
                externalNode = new XblNode(11, 0, null, true);

                XblNode portsNode = CreatePortsNode();
                if (portsNode != null)
                {
                    externalNode.Items.Add(portsNode);
                }

                return true;
            }
            catch (Exception ex)
            {
                // On any exception while building, the error is logged, the out node is set to
                // null and false is returned with a resource message, so callers should check the
                // result rather than the node.
                JalvirixLog.WriteError(ex);
                externalNode = null;

                messageError = C.error_createExternalXBLNode;
                return false;
            }
        }

        private XblNode CreatePortsNode()
        {
            // The ports node is tag 1 and holds one array. Each array item is the element list of
            // one port: tag 1 channel, 2 update on init, 3 ECGs, 4 binary inputs, 5 power bus, 6
            // fail-safe level and 7 fail signal mode. Tags 3 and 4 are added only when their
            // builders return a node, and tags 6 and 7 only when those features are enabled.
            XblNode portsNode = new XblNode(1, 0, null, true);
            XblArray portsArray = new XblArray(1, 0, null, true, _portsList.Count);

            for (int i = 0; i < _portsList.Count; i++)
            {
                portsArray.items[i] = new List<XblElement>();

                // Only the first byte of the int is sent. On a little-endian host that is the low
                // byte, so channel 3 sends 0x03 and channel 258 sends 0x02.
                byte[] channelID = new byte[1] { BitConverter.GetBytes(_portsList[i].channelID)[0] };
                XblNode channelNode = new XblNode(1, 1, channelID, false);
                portsArray.items[i].Add(channelNode);

                // GetBytes of a bool returns a single byte, 1 for true and 0 for false.
                byte[] updateOnInitApp = new byte[1] { BitConverter.GetBytes(_portsList[i].updateOnInit)[0] };
                XblNode updateOnInitNode = new XblNode(2, 1, updateOnInitApp, false);
                portsArray.items[i].Add(updateOnInitNode);

                XblNode ecgNode = CreateECGsNode(i);
                if (ecgNode != null)
                {
                    portsArray.items[i].Add(ecgNode);
                }

                XblNode binaryInputNode = CreateBinaryInputsXBLNode(i);
                if (binaryInputNode != null)
                {
                    portsArray.items[i].Add(binaryInputNode);
                }

                byte[] powerBusFitted = new byte[1] { BitConverter.GetBytes(_portsList[i].powerBus)[0] };
                XblNode powerBusNode = new XblNode(5, 1, powerBusFitted, false);
                portsArray.items[i].Add(powerBusNode);

                if (_portsList[i].enabledFailsafe == true)
                {
                    // The level is sent in its full byte form, and the element length is whatever
                    // GetBytes returns for the field's type.
                    XblNode failSafeNode = new XblNode(6, (uint)BitConverter.GetBytes(_portsList[i].failSafeLevel).Length, BitConverter.GetBytes(_portsList[i].failSafeLevel), false);
                    portsArray.items[i].Add(failSafeNode);
                }

                // With Disabled mode, tag 7 is left out of the port entirely.
                if (_portsList[i].failSignalMode != DALIFailSignalMode.Disabled)
                {
                    byte[] failSignalMode = new byte[1] { BitConverter.GetBytes((int)_portsList[i].failSignalMode)[0] };
                    XblNode failSignalModeNode = new XblNode(7, 1, failSignalMode, false);
                    portsArray.items[i].Add(failSignalModeNode);
                }
                

                // Recomputes the array's length and data after each port item is complete, so the
                // totals include the children just added.
                XBLParser.UpdateArrayLenghtAndData(ref portsArray, i);
            }
            // With no ports, the array has zero items and null is returned, so the root node stays
            // empty.
            if (portsArray.items.Length == 0)
            {
                return null;
            }
            portsNode.Items.Add(portsArray);
            return portsNode;
        }

        private XblNode CreateBinaryInputsXBLNode(int portIndex)
        {
            // When the OEM flag for DALI binary inputs is off, tag 4 is left out of every port.
            if (!JalvirixOem.DALIBinaryInputsEnabled)
            {
                return null;
            }
            // Binary inputs are tag 4, holding one array with an item for every input of the port,
            // whether or not it has signals. Each item holds tag 1 with the config bytes from the
            // helper, then optionally tag 2 with external IDs and tag 3 with conversions.
            XblNode allBiNodes = new XblNode(4, 0, null, true);
            XblArray allBiArray = new XblArray(1, 0, null, true, _portsList[portIndex].binaryInputs.Count);

            // newBIIndex advances together with i, so both always name the same array slot.
            int newBIIndex = 0;
            for (int i = 0; i < _portsList[portIndex].binaryInputs.Count; i++)
            {
                allBiArray.items[newBIIndex] = new List<XblElement>();

                byte[] biConfig = JalvirixDali.GetBinaryConfigXBLArray(_portsList[portIndex].binaryInputs[i]);
                XblNode biNode = new XblNode(1, (uint)biConfig.Length, biConfig, false);
                allBiArray.items[newBIIndex].Add(biNode);

                XblNode externalIDsNode = CreateBinInputsExternalIDsNode(portIndex, i);
                if (externalIDsNode != null)
                {
                    allBiArray.items[newBIIndex].Add(externalIDsNode);
                }

                XblNode conversionsNode = CreateBinInputsConversionsNode(portIndex, i);
                if (conversionsNode != null)
                {
                    allBiArray.items[newBIIndex].Add(conversionsNode);
                }

                newBIIndex++;

                XBLParser.UpdateArrayLenghtAndData(ref allBiArray, i);
            }
            allBiNodes.Items.Add(allBiArray);

            return allBiNodes;
        }

        private XblNode CreateECGsNode(int portID)
        {
            // A port with no enabled ECGs returns null, which leaves tag 3 out of that port.
            if (_enabledDLECG[portID].Count == 0)
            {
                return null;
            }

            // ECGs are tag 3, holding one array. Each item holds tag 1 with the ECG type and tag 2
            // with the short address, each one byte, then optionally tag 3 with external IDs and
            // tag 4 with conversions.
            XblNode allECGNode = new XblNode(3, 0, null, true);
            XblArray allECGArray = new XblArray(1, 0, null, true, _enabledDLECG[portID].Count);

            for (int i = 0; i < _enabledDLECG[portID].Count; i++)
            {
                allECGArray.items[i] = new List<XblElement>();

                // Both values keep only their first byte. On a little-endian host a short address
                // of -1 becomes 0xFF.
                byte[] dalitype = new byte[1] { BitConverter.GetBytes((int)_enabledDLECG[portID][i].type)[0] };
                XblNode typeNode = new XblNode(1, 1, dalitype, false);
                allECGArray.items[i].Add(typeNode);

                byte[] addr = new byte[1] { BitConverter.GetBytes(_enabledDLECG[portID][i].addr)[0] };
                XblNode addrNode = new XblNode(2, 1, addr, false);
                allECGArray.items[i].Add(addrNode);

                XblNode externalIDsNode = CreateExternalIDsXBLNode(portID, i);
                if (externalIDsNode != null)
                {
                    allECGArray.items[i].Add(externalIDsNode);
                }

                XblNode conversionsNode = CreateConversionsXBLNode(portID, i);
                if (conversionsNode != null)
                {
                    allECGArray.items[i].Add(conversionsNode);
                }              

                XBLParser.UpdateArrayLenghtAndData(ref allECGArray, i);
            }
            allECGNode.Items.Add(allECGArray);
            return allECGNode;

        }

        private XblNode CreateExternalIDsXBLNode(int portIndex, int ecgIndex)
        {
            // Signals are sorted by signalIndex, so when two signals map to the same tag number
            // the one with the lower index is kept and the later ones are skipped. OrderBy is
            // stable, so signals with equal indices keep their list order.
            List<DaliObject> thisECGSignals = JalvirixDali.GetSignalsInUnit(portIndex, _enabledDlbjects, ecgIndex);
            thisECGSignals = thisECGSignals.OrderBy(x => x.signalIndex).ToList();

            XblNode externalIDsNode = new XblNode(3, 0, null, true);
            for (int i = 0; i < thisECGSignals.Count; ++i)
            {
                // The tag number comes from the signal index through the helper. The payload is
                // the external ID bytes, built according to useLinkTable.
                byte[] externalID = JalvirixBinaryOps.GetExternalIdBytes(thisECGSignals[i].externalID, thisECGSignals[i].useLinkTable);
                int tagID = JalvirixDali.GetSignalNodeNumber(thisECGSignals[i].signalIndex);
                bool exists = false;
                // Linear search of the children already added, looking for the same tag number.
                foreach( XblElement signalNode in externalIDsNode.Items)
                {
                    if (signalNode.tagId == tagID)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    XblNode signalNode = new XblNode((uint)tagID, (uint)externalID.Length, externalID, false);
                    externalIDsNode.Items.Add(signalNode);
                }


                // Length and data are refreshed on every pass, including passes that added
                // nothing.
                XBLParser.UpdateNodeLenghtAndData(ref externalIDsNode);
            }
            // With no signals, null is returned and the caller leaves tag 3 out of the ECG item.
            if (externalIDsNode.Items.Count == 0)
            {
                return null;
            }
            return externalIDsNode;
        }

        private XblNode CreateBinInputsExternalIDsNode(int portIndex, int biIndex)
        {
            // Same steps as CreateExternalIDsXBLNode, but for the signals of one binary input, and
            // under tag 2 to match the binary input item layout.
            List<DaliObject> thisECGSignals = JalvirixDali.GetSignalsBinInput(portIndex, _enabledDlbjects, biIndex);
            thisECGSignals = thisECGSignals.OrderBy(x => x.signalIndex).ToList();

            XblNode externalIDsNode = new XblNode(2, 0, null, true);
            for (int i = 0; i < thisECGSignals.Count; ++i)
            {
                byte[] externalID = JalvirixBinaryOps.GetExternalIdBytes(thisECGSignals[i].externalID, thisECGSignals[i].useLinkTable);
                int tagID = JalvirixDali.GetSignalNodeNumber(thisECGSignals[i].signalIndex);
                bool exists = false;
                foreach (XblElement signalNode in externalIDsNode.Items)
                {
                    if (signalNode.tagId == tagID)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    XblNode signalNode = new XblNode((uint)tagID, (uint)externalID.Length, externalID, false);
                    externalIDsNode.Items.Add(signalNode);
                }

                XBLParser.UpdateNodeLenghtAndData(ref externalIDsNode);
            }
            if (externalIDsNode.Items.Count == 0)
            {
                return null;
            }
            return externalIDsNode;
        }      

        private XblNode CreateConversionsXBLNode(int portIndex, int ecgIndex)
        {
            List<DaliObject> thisECGSignals = JalvirixDali.GetSignalsInUnit(portIndex, _enabledDlbjects, ecgIndex);
            thisECGSignals = thisECGSignals.OrderBy(x => x.signalIndex).ToList();

            // Tag 4 of an ECG item. It has one child per signal tag, and each child holds one byte
            // with the conversion ID.
            XblNode conversionsNode = new XblNode(4, 0, null, true);
            for (int i = 0; i < thisECGSignals.Count; ++i)
            {
                // Both loaders in this class set 255, so a signal adds a child here only after its
                // conversionID has been set to another value.
                if (thisECGSignals[i].conversionID != 255)//don't send undefined conversions
                {
                    // Only the first byte of the conversion ID is sent.
                    byte[] conversionID = new byte[1] { BitConverter.GetBytes(thisECGSignals[i].conversionID)[0] };
                    int tagID = JalvirixDali.GetSignalNodeNumber(thisECGSignals[i].signalIndex);
                    bool exists = false;
                    foreach (XblElement signalNode in conversionsNode.Items)
                    {
                        if (signalNode.tagId == tagID)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        XblNode signalNode = new XblNode((uint)tagID, (uint)conversionID.Length, conversionID, false);
                        conversionsNode.Items.Add(signalNode);
                    }
                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);
                }
            }
            // If every signal is skipped or there are no signals, null is returned and tag 4 is
            // omitted.
            if (conversionsNode.Items.Count == 0)
            {
                return null;
            }
            return conversionsNode;
        }

        private XblNode CreateBinInputsConversionsNode(int portIndex, int biIndex)
        {
            List<DaliObject> thisECGSignals = JalvirixDali.GetSignalsBinInput(portIndex, _enabledDlbjects, biIndex);
            thisECGSignals = thisECGSignals.OrderBy(x => x.signalIndex).ToList();

            // Tag 3 of a binary input item. It follows the same dedup and 255 rules as
            // CreateConversionsXBLNode.
            XblNode conversionsNode = new XblNode(3, 0, null, true);
            for (int i = 0; i < thisECGSignals.Count; ++i)
            {
                if (thisECGSignals[i].conversionID != 255)//don't send undefined conversions
                {
                    byte[] conversionID = new byte[1] { BitConverter.GetBytes(thisECGSignals[i].conversionID)[0] };
                    int tagID = JalvirixDali.GetSignalNodeNumber(thisECGSignals[i].signalIndex);
                    bool exists = false;

                    foreach (XblElement signalNode in conversionsNode.Items)
                    {
                        if (signalNode.tagId == tagID)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        XblNode signalNode = new XblNode((uint)tagID, (uint)conversionID.Length, conversionID, false);
                        conversionsNode.Items.Add(signalNode);
                    }
                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);
                }
            }
            if (conversionsNode.Items.Count == 0)
            {
                return null;
            }
            return conversionsNode;
        }

        /// <summary>
        /// Reads back only the ports subtree under tag 1 and skips every other top-level tag.
        /// Inside it, only the binary input lists are read, so channels, ECGs and fail-safe
        /// settings in the tree never change local state.
        /// </summary>
        internal void UpdateParametersFromXBL(XblNode daliXBL)
        {
            foreach (var tag in daliXBL.Items)
            {
                uint tagID = tag.tagId;
                switch (tagID)
                {
                    case 1:
                        // Get Main parameters
                        XblNode mainPortsNode = (XblNode)tag;
                        ExtractPortsInfoFromXBL(mainPortsNode);
                        break;
                    default:
                        break;
                }
            }
        }

        private void ExtractPortsInfoFromXBL(XblNode portsNode)
        {
            // Assumes the first child is the array built by CreatePortsNode. Array position i is
            // applied to _portsList[i], so the tree must list ports in the same order and no more
            // ports than the local list holds.
            XblArray portsArray = (XblArray)portsNode.Items[0];
            for (int i = 0; i < portsArray.items.Length; i++)
            {
                foreach (var portEntryTag in portsArray.items[i])
                {
                    // Elements that are not nodes fail the as-cast and are skipped.
                    XblNode portEntryNode = portEntryTag as XblNode;
                    if (portEntryNode != null)
                    {
                        switch (portEntryNode.tagId)
                        {
                            case 4:
                                ExtractBIInfoFromXBL(i, portEntryNode);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        private void ExtractBIInfoFromXBL(int portIndex, XblNode allBiNode)
        {
            // Array position i maps to binaryInputs[i] of the given port. Only tag 1 of each item,
            // the config block, is used.
            XblArray biArray = (XblArray)allBiNode.Items[0];
            for (int i = 0; i < biArray.items.Length; i++)
            {
                foreach (var biEntryTag in biArray.items[i])
                {
                    switch (biEntryTag.tagId)
                    {
                        case 1:
                            UpdateBIConfigFromXBL(portIndex, i, biEntryTag.rawContent);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a 16-byte block: 0 mode, 1 switch mode, 2–5 level as a float, 6 scene, 7 cyclic
        /// flag, 8–9 cyclic time, 10 dimmer mode, 11–12 time, 13 target, 14 group index, 15 short
        /// address. Multi-byte fields use host byte order. The work is done on a copy, so a short
        /// block throws before the write-back, the stored input stays unchanged, and only the log
        /// records the failure.
        /// </summary>
        private void UpdateBIConfigFromXBL(int portIndex, int binInputndex, byte[] rawContent)
        {
            try
            {
                DaliBinaryInput auxBI = new DaliBinaryInput(_portsList[portIndex].binaryInputs[binInputndex]);
                byte[] auxBytes = new byte[1];

                Buffer.BlockCopy(rawContent, 0, auxBytes, 0, 1);
                auxBI.workingMode = (DaliBiMode)Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 1, auxBytes, 0, 1);
                auxBI.switchMode = (DaliBiSwitchMode)Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[4]; // float has 4 bytes in C#
                Buffer.BlockCopy(rawContent, 2, auxBytes, 0, 4);
                auxBI.level = BitConverter.ToSingle(auxBytes, 0);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 6, auxBytes, 0, 1);
                auxBI.scene = Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 7, auxBytes, 0, 1);
                // Any non-zero byte reads as true.
                auxBI.cyclicSending = Convert.ToBoolean(auxBytes[0]);

                auxBytes = new byte[2];
                Buffer.BlockCopy(rawContent, 8, auxBytes, 0, 2);
                auxBI.cyclicTime = BitConverter.ToUInt16(auxBytes, 0);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 10, auxBytes, 0, 1);
                auxBI.dimmerMode = (DaliBiDimmerMode)Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[2];
                Buffer.BlockCopy(rawContent, 11, auxBytes, 0, 2);
                auxBI.time = BitConverter.ToUInt16(auxBytes, 0);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 13, auxBytes, 0, 1);
                auxBI.targetMode = (DaliBiTarget)Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 14, auxBytes, 0, 1);
                auxBI.groupIndex = Convert.ToInt32(auxBytes[0]);

                auxBytes = new byte[1];
                Buffer.BlockCopy(rawContent, 15, auxBytes, 0, 1);
                auxBI.shortAddress = Convert.ToInt32(auxBytes[0]);

                // The port's binary input is replaced only here, after every field has been
                // decoded.
                _portsList[portIndex].binaryInputs[binInputndex] = auxBI;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to UpdateBIConfigFromXBL. " + ex.StackTrace, 0);
            }
        }
        #endregion //XBL

        /// <summary>
        /// The default ECG is read before the ports because each parsed ECG starts as a copy of it.
        /// The Ports, DefaultECGParams and PortList elements must exist because they are used
        /// without a null check; Signals may be missing.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            // The count comes from its own element and is not compared with the number of Port
            // elements.
            _portsCount = Convert.ToInt32(node.SelectSingleNode("Ports").InnerText);

            XmlNode auxNode = node.SelectSingleNode("DefaultECGParams");
            defaultECG = ParseDefaultECGFromXML(auxNode);

            auxNode = node.SelectSingleNode("PortList");
            _portsList = ParseDaliPortsFromXML(auxNode, defaultECG);

            auxNode = node.SelectSingleNode("Signals");
            ParseDaliObjectsFromXML(auxNode);
        }

        private void ParseDaliObjectsFromXML(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            // Each Signal appends to _dlObjects and increments objectsCount, so parsing twice
            // without clearing first doubles the objects.
            XmlNodeList signalsNode = auxNode.SelectNodes("Signal");
            foreach (XmlNode node in signalsNode)
            {
                DaliObject obj = new DaliObject();

                // These child elements are required. SignalSpecIndex, PortIndex and BinInputIndex
                // fall back to -1, 0 and -1 when absent.
                obj.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                obj.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                obj.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                obj.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                obj.conversionID = 255;//Not in configuration
                obj.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                obj.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                obj.signalSpecIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "SignalSpecIndex", "-1"));
                obj.ecgIndex = Convert.ToInt32(node.SelectSingleNode("ECGIndex").InnerText);
                obj.portIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "PortIndex", "0"));
                obj.triggerPoll = (DaliReadType)Convert.ToInt32(node.SelectSingleNode("TriggerPoll").InnerText);
                obj.groupIndex = Convert.ToInt32(node.SelectSingleNode("GroupIndex").InnerText);
                obj.type = (DaliSignalType)Convert.ToInt32(node.SelectSingleNode("SignalType").InnerText);
                obj.biIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BinInputIndex", "-1"));
                // Without a Virtual element the signal is neither virtual nor fixed. When the
                // element exists, both its Status and Fixed attributes are required.
                XmlNode vNode = node.SelectSingleNode("Virtual");
                if (vNode != null)
                {
                    obj.isVirtual = Convert.ToBoolean(vNode.Attributes["Status"].Value);
                    obj.isFixed = Convert.ToBoolean(vNode.Attributes["Fixed"].Value);
                }
                else
                {
                    obj.isVirtual = false;
                    obj.isFixed = false;
                }
                _dlObjects.Add(obj);

                objectsCount++;
            }
        }

        private DaliEcg ParseDefaultECGFromXML(XmlNode auxNode)
        {
            // The calls are nested, so fluorescent settings go into a fresh ECG first, then
            // emergency, then LED. Each helper returns the updated ECG for the next one.
            return JalvirixDali.XMLReadConfigLED(JalvirixDali.XMLReadConfigEmergency(JalvirixDali.XMLReadConfigFluorescent(new DaliEcg(), auxNode.SelectSingleNode("Fluorescent")), auxNode.SelectSingleNode("EmergencyLight")), auxNode.SelectSingleNode("LED"));
        }

        private List<DaliPort> ParseDaliPortsFromXML(XmlNode auxNode, DaliEcg defaultECG)
        {
            // Ports are kept in document order. port.index comes from the Index attribute and is
            // not used to place the port in the list.
            List< DaliPort> portsList = new List<DaliPort>();
            XmlNodeList portsNodes = auxNode.SelectNodes("Port");
            foreach (XmlNode node in portsNodes)
            {
                DaliPort port = new DaliPort();

                port.index = Convert.ToInt32(node.Attributes["Index"].Value);
                port.channelID = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "ChannelID", port.index.ToString())); //Default value: port index, to mantain version compatibility, to avoid BC issues with DALI v1          
                port.updateOnInit = Convert.ToBoolean(node.SelectSingleNode("UpdateOnInit").InnerText.ToString());
                // Defaults for missing elements: power bus on, fail-safe level 100, fail-safe off
                // and fail signal mode 0. UpdateOnInit has no default and must exist.
                port.powerBus = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "PowerBus", "True"));
                port.failSafeLevel = Convert.ToSingle(JalvirixXML.GetInnerTextWithDefault(node, "FailSafeLevel", "100"));
                port.enabledFailsafe = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "FailSafeEnabled", "False"));
                port.failSignalMode = (DALIFailSignalMode)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "FailSignalMode", "0"));

                XmlNode auxXMLNode = node.SelectSingleNode("ECGList");
                // ECGList and GroupList must exist. A missing BinaryInputList gives the default
                // inputs.
                port.ecgList = ParseECGs(auxXMLNode, defaultECG);
                auxXMLNode = node.SelectSingleNode("GroupList");
                port.groupList = ParseDaliGroups(auxXMLNode);
                auxXMLNode = node.SelectSingleNode("BinaryInputList");
                port.binaryInputs = ParseDaliBinaryInputs(auxXMLNode);
                portsList.Add(port);
            }
            return portsList;
        }

        private List<DaliEcg> ParseECGs(XmlNode auxNode, DaliEcg defaultECG)
        {
            List<DaliEcg> ecgList = new List<DaliEcg>();
            XmlNodeList ecgNodes = auxNode.SelectNodes("ECG");
            foreach (XmlNode node in ecgNodes)
            {                
                // Each ECG starts as a copy of the default ECG, so any section not present under
                // this node keeps the default values. CreateECGNode writes a section only when it
                // differs from the default, so saving and reloading keeps the same settings.
                DaliEcg ecg = new DaliEcg(defaultECG);

                ecg.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                ecg.description = node.Attributes["Description"].Value;
                ecg.type = (DaliTypeEcg)Convert.ToInt32(node.Attributes["Type"].Value);
                // Port defaults to 0. Every other attribute read here is required.
                ecg.portType = (DaliPortType)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "Port", "0"));

                ecg.addr = Convert.ToInt32(node.Attributes["ShortAddress"].Value);
                ecg.groups = JalvirixDali.GetGroupsFromString(node.Attributes["Groups"].Value.ToString());
                ecg.minLevel = Convert.ToDouble(node.Attributes["MinLevel"].Value);
                ecg.maxLevel = Convert.ToDouble(node.Attributes["MaxLevel"].Value);
                ecg.powerDisabled = Convert.ToBoolean(node.Attributes["PowerDisabled"].Value);
                ecg.powerLevel = Convert.ToDouble(node.Attributes["PowerLevel"].Value);
                ecg.failDisabled = Convert.ToBoolean(node.Attributes["FailDisabled"].Value);
                ecg.failLevel = Convert.ToDouble(node.Attributes["FailLevel"].Value);
                ecg.physicalMin = Convert.ToDouble(node.Attributes["PhysicalMin"].Value);
                ecg.fadeRate = (DaliEcgFadeRate)Convert.ToInt32(node.Attributes["FadeRate"].Value);
                ecg.fadeTime = (DaliEcgFadeTime)Convert.ToInt32(node.Attributes["FadeTime"].Value);
                ecg.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                ecg.scenes = JalvirixDali.ParseScenesFromXML(node);
                // Each section present under this ECG overrides the defaults copied in above.
                if (node.SelectSingleNode("LED") != null)
                {
                    ecg = JalvirixDali.XMLReadConfigLED(ecg, node.SelectSingleNode("LED"));
                }
                if (node.SelectSingleNode("Fluorescent") != null)
                {
                    ecg = JalvirixDali.XMLReadConfigFluorescent(ecg, node.SelectSingleNode("Fluorescent"));
                }
                if (node.SelectSingleNode("EmergencyLight") != null)
                {
                    ecg = JalvirixDali.XMLReadConfigEmergency(ecg, node.SelectSingleNode("EmergencyLight"));
                }
                ecgList.Add(ecg);
            }
            return ecgList;
        }

        private List<DaliGroup> ParseDaliGroups(XmlNode auxNode)
        {
            List<DaliGroup> groupList = new List<DaliGroup>();
            XmlNodeList groupNodes = auxNode.SelectNodes("Group");
            foreach (XmlNode node in groupNodes)
            {
                DaliGroup group = new DaliGroup();

                group.index = Convert.ToInt32(node.Attributes["Index"].Value);
                group.description = node.Attributes["Description"].Value;
                group.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                group.port = (DaliPortType)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "Port", "0"));
                groupList.Add(group);
            }
            return groupList;
        }

        private List<DaliBinaryInput> ParseDaliBinaryInputs(XmlNode node)
        {
            // Starts from the default set and replaces entries by their position in the XML, not
            // by their Index attribute. The XML may therefore hold at most as many inputs as the
            // default set has.
            List<DaliBinaryInput> binaryInputList = JalvirixDali.GetDefaultBinaryInputs();

            if (node == null)
            {
                return binaryInputList;
            }

            XmlNodeList binaryInputNodes = node.SelectNodes("BinaryInput");
            for (int i = 0; i < binaryInputNodes.Count; i++)
            {
                DaliBinaryInput input = new DaliBinaryInput();

                // Index defaults to the position, PortIndex to 0, CyclicSending to False and
                // CyclicTime to 10. The other attributes are required.
                input.index = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputNodes[i], "Index", i.ToString()));
                input.portIndex = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputNodes[i], "PortIndex", "0"));
                input.workingMode = (DaliBiMode)Convert.ToInt32(binaryInputNodes[i].Attributes["Mode"].Value);
                input.level = Convert.ToDouble(binaryInputNodes[i].Attributes["Level"].Value);
                input.scene = Convert.ToInt32(binaryInputNodes[i].Attributes["Scene"].Value);
                input.switchMode = (DaliBiSwitchMode)Convert.ToInt32(binaryInputNodes[i].Attributes["SwitchingMode"].Value);
                input.cyclicSending = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(binaryInputNodes[i], "CyclicSending", "False"));
                input.cyclicTime = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputNodes[i], "CyclicTime", "10"));
                input.time = Convert.ToInt32(binaryInputNodes[i].Attributes["Time"].Value);
                input.dimmerMode = (DaliBiDimmerMode)Convert.ToInt32(binaryInputNodes[i].Attributes["DimmerMode"].Value);
                input.targetMode = (DaliBiTarget)Convert.ToInt32(binaryInputNodes[i].Attributes["TargetMode"].Value);
                input.shortAddress = Convert.ToInt32(binaryInputNodes[i].Attributes["ShortAddress"].Value);
                input.groupIndex = Convert.ToInt32(binaryInputNodes[i].Attributes["GroupIndex"].Value);
                binaryInputList[i] = input;
            }
            return binaryInputList;
        }

        /// <summary>
        /// Appends children to the given node in the order ParseProtocolXML reads them: Ports,
        /// DefaultECGParams, PortList, Signals. Returns that same node.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement auxNode;
            XmlElement xmlNode;

            auxNode = xDoc.CreateElement("Ports");
            auxNode.InnerText = _portsCount.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("DefaultECGParams");
            // The default parameters always include all three sections, so the reader finds each
            // one.
            auxNode.AppendChild(JalvirixDali.XMLWriteConfigFluorescent(defaultECG, xDoc));
            auxNode.AppendChild(JalvirixDali.XMLWriteConfigEmergency(defaultECG, xDoc));
            auxNode.AppendChild(JalvirixDali.XMLWriteConfigLED(defaultECG, xDoc));
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("PortList");
            for (int i = 0; i < _portsList.Count; i++)
            {
                xmlNode = CreatePortsListXMLNode(i, xDoc);
                auxNode.AppendChild(xmlNode);
            }
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Signals");
            for (int i = 0; i < _dlObjects.Count; i++)
            {
                xmlNode = CreateObjectNode(i, xDoc);
                auxNode.AppendChild(xmlNode);
            }
            node.AppendChild(auxNode);

            return node;
        }


        private XmlElement CreatePortsListXMLNode(int portIndex, XmlDocument xDoc)
        {
            XmlElement auxNode;
            XmlElement xmlNode;

            // Writes Index and ChannelID as attributes, then the child elements
            // ParseDaliPortsFromXML reads. The fail signal mode is written as an int.
            XmlElement node = xDoc.CreateElement("Port");
            node.SetAttribute("Index", _portsList[portIndex].index.ToString());
            node.SetAttribute("ChannelID", _portsList[portIndex].channelID.ToString());

            auxNode = xDoc.CreateElement("UpdateOnInit");
            auxNode.InnerText = _portsList[portIndex].updateOnInit.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("PowerBus");
            auxNode.InnerText = _portsList[portIndex].powerBus.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("FailSafeLevel");
            auxNode.InnerText = _portsList[portIndex].failSafeLevel.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("FailSafeEnabled");
            auxNode.InnerText = _portsList[portIndex].enabledFailsafe.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("FailSignalMode");
            auxNode.InnerText = ((int)(_portsList[portIndex].failSignalMode)).ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("ECGList");

            // Counts repeated ECG idx values: each idx group adds its size minus one, so idx
            // values 0,1,1,2,2,2 give 0+1+2=3. A non-zero count only shows a message box, and the
            // list is still written in full.
            int count = _portsList[portIndex].ecgList.GroupBy(s => s.idx).SelectMany(grp => grp.Skip(1)).Count();
            if (count > 0)
            {
                MessageBox.Show("Repeated idxs");
            }

            for (int j = 0; j < _portsList[portIndex].ecgList.Count; j++)
            {
                xmlNode = CreateECGNode(_portsList[portIndex].ecgList[j], xDoc);
                auxNode.AppendChild(xmlNode);
            }
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("GroupList");
            for (int j = 0; j < _portsList[portIndex].groupList.Count; j++)
            {
                xmlNode = CreateGroupNode(_portsList[portIndex].groupList[j], xDoc);
                auxNode.AppendChild(xmlNode);
            }
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("BinaryInputList");
            for (int j = 0; j < _portsList[portIndex].binaryInputs.Count; j++)
            {
                xmlNode = CreateBINode(_portsList[portIndex].binaryInputs[j], xDoc);
                auxNode.AppendChild(xmlNode);
            }
            node.AppendChild(auxNode);

            return node;
        }


        private XmlElement CreateECGNode(DaliEcg ecg, XmlDocument xDoc)
        {
            // Writes every attribute ParseECGs requires, with enums written as ints. Scenes are
            // appended only when the helper returns a node.
            XmlElement node = xDoc.CreateElement("ECG");
            node.SetAttribute("Index", ecg.idx.ToString());
            node.SetAttribute("Description", ecg.description.ToString());
            node.SetAttribute("Enabled", ecg.enabled.ToString());
            node.SetAttribute("Type", ((int)ecg.type).ToString());
            node.SetAttribute("Port", ((int)ecg.portType).ToString());
            node.SetAttribute("ShortAddress", ecg.addr.ToString());
            node.SetAttribute("PhysicalMin", ecg.physicalMin.ToString());
            node.SetAttribute("MinLevel", ecg.minLevel.ToString());
            node.SetAttribute("MaxLevel", ecg.maxLevel.ToString());
            node.SetAttribute("PowerDisabled", ecg.powerDisabled.ToString());
            node.SetAttribute("PowerLevel", ecg.powerLevel.ToString());
            node.SetAttribute("FailDisabled", ecg.failDisabled.ToString());
            node.SetAttribute("FailLevel", ecg.failLevel.ToString());
            node.SetAttribute("FadeRate", ((int)ecg.fadeRate).ToString());
            node.SetAttribute("FadeTime", ((int)ecg.fadeTime).ToString());
            node.SetAttribute("Groups", JalvirixDali.GetStringFromGroups(ecg.groups));

            XmlNode scenesNode = JalvirixDali.GetScenesXMLNode(ecg.scenes, xDoc);
            if (scenesNode != null)
            {
                node.AppendChild(scenesNode);
            }

            // Each section is written only when it differs from defaultECG. On reload, a missing
            // section is taken from the default.
            if (!JalvirixDali.ConfigFluorescentDefault(defaultECG, ecg))
            {
                node.AppendChild(JalvirixDali.XMLWriteConfigFluorescent(ecg, xDoc));
            }
            if (!JalvirixDali.ConfigEmergencyDefault(defaultECG, ecg))
            {
                node.AppendChild(JalvirixDali.XMLWriteConfigEmergency(ecg, xDoc));
            }
            if (!JalvirixDali.ConfigLEDDefault(defaultECG, ecg))
            {
                node.AppendChild(JalvirixDali.XMLWriteConfigLED(ecg, xDoc));
            }
            return node;
        }

        private XmlElement CreateGroupNode(DaliGroup group, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("Group");
            node.SetAttribute("Index", group.index.ToString());
            node.SetAttribute("Description", group.description.ToString());
            node.SetAttribute("Enabled", group.enabled.ToString());
            node.SetAttribute("Port", ((int)group.port).ToString());

            return node;
        }

        private XmlElement CreateBINode(DaliBinaryInput binaryInput, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("BinaryInput");
            node.SetAttribute("Index", binaryInput.index.ToString());
            node.SetAttribute("PortIndex", binaryInput.portIndex.ToString());
            node.SetAttribute("Mode", ((int)binaryInput.workingMode).ToString());
            node.SetAttribute("Level", binaryInput.level.ToString());
            node.SetAttribute("Scene", binaryInput.scene.ToString());
            node.SetAttribute("SwitchingMode", ((int)binaryInput.switchMode).ToString());
            node.SetAttribute("CyclicSending", binaryInput.cyclicSending.ToString());
            node.SetAttribute("CyclicTime", binaryInput.cyclicTime.ToString());
            node.SetAttribute("Time", binaryInput.time.ToString());
            node.SetAttribute("DimmerMode", ((int)binaryInput.dimmerMode).ToString());
            node.SetAttribute("TargetMode", ((int)binaryInput.targetMode).ToString());
            node.SetAttribute("ShortAddress", binaryInput.shortAddress.ToString());
            node.SetAttribute("GroupIndex", binaryInput.groupIndex.ToString());

            return node;
        }

        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            // The ID attribute repeats configID. The children are the ones ParseDaliObjectsFromXML
            // reads. conversionID is not written, so a reload sets it back to 255.
            XmlElement node = xDoc.CreateElement("Signal");
            node.SetAttribute("ID", _dlObjects[i].configID.ToString());

            XmlElement auxNode = xDoc.CreateElement("idxConfig");
            auxNode.InnerText = _dlObjects[i].configID.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("idxExternal");
            auxNode.InnerText = _dlObjects[i].externalID.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxOperations");
            // Each entry becomes "index,flag", with flag 1 for inverted, and entries are joined by
            // ';'. For example, index 3 plain and index 7 inverted give "3,0;7,1"; an empty list
            // gives empty text.
            StringBuilder auxString = new StringBuilder();
            for (int j = 0; j < _dlObjects[i].operationIDs.Count; j++)
            {
                auxString.Append(_dlObjects[i].operationIDs[j].ConversionIndex.ToString());
                auxString.Append(_dlObjects[i].operationIDs[j].IsInverted ? ",1" : ",0");
                if (j != _dlObjects[i].operationIDs.Count - 1) //dont add ; in the last index
                {
                    auxString.Append(";");
                }
            }
            auxNode.InnerText = auxString.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IdxFilters");
            // The same builder is cleared and reused for the filters.
            auxString.Clear();
            for (int j = 0; j < _dlObjects[i].filterIDs.Count; j++)
            {
                auxString.Append(_dlObjects[i].filterIDs[j].ConversionIndex.ToString());
                auxString.Append(_dlObjects[i].filterIDs[j].IsInverted ? ",1" : ",0");
                if (j != _dlObjects[i].filterIDs.Count - 1) //dont add ; in the last index
                {
                    auxString.Append(";");
                }
            }
            auxNode.InnerText = auxString.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("ECGIndex");
            auxNode.InnerText = _dlObjects[i].ecgIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("PortIndex");
            auxNode.InnerText = _dlObjects[i].portIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("TriggerPoll");
            auxNode.InnerText = ((int)_dlObjects[i].triggerPoll).ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("GroupIndex");
            auxNode.InnerText = _dlObjects[i].groupIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("BinInputIndex");
            auxNode.InnerText = _dlObjects[i].biIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("SignalType");
            auxNode.InnerText = ((int)_dlObjects[i].type).ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("Virtual");
            auxNode.SetAttribute("Status", _dlObjects[i].isVirtual.ToString());
            auxNode.SetAttribute("Fixed", _dlObjects[i].isFixed.ToString());
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("IsStatus");
            auxNode.InnerText = _dlObjects[i].isStatus.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("SignalIndex");
            auxNode.InnerText = _dlObjects[i].signalIndex.ToString();
            node.AppendChild(auxNode);

            auxNode = xDoc.CreateElement("SignalSpecIndex");
            auxNode.InnerText = _dlObjects[i].signalSpecIndex.ToString();
            node.AppendChild(auxNode);

            return node;
        }

        /// <summary>
        /// Appends a signal whose external ID equals its config ID and whose conversionID is 255. A
        /// conversionID argument other than -1 becomes a single operation entry, not the
        /// conversionID field. Filters start empty.
        /// </summary>
        public void CreateDaliObject(int idxConfig, int portIndex, int ecgIndex, int groupIndex, int binputIndex, bool isVirtual, bool isFixed, bool isStatus, int signalIndex, int signalSpecIndex, DaliSignalType signalType, DaliReadType triggerPoll = DaliReadType.NONE, int conversionID = -1, bool conversionInverted = false)
        {
            DaliObject newObject = new DaliObject();
            // Casting to short keeps only the low 16 bits of the index.
            newObject.configID = (short)idxConfig;
            newObject.externalID = (short)idxConfig;
            newObject.portIndex = portIndex;
            newObject.ecgIndex = ecgIndex;
            newObject.groupIndex = groupIndex;
            newObject.biIndex = binputIndex;

            newObject.type = signalType;

            newObject.triggerPoll = triggerPoll;
            newObject.filterIDs = new List<ConversionId>();
            newObject.operationIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                ConversionId auxConv = new ConversionId();
                auxConv.ConversionIndex = (short)conversionID;
                auxConv.IsInverted = conversionInverted;
                newObject.operationIDs.Add(auxConv);
            }
            newObject.conversionID = 255;
            newObject.isVirtual = isVirtual;
            newObject.isFixed = isFixed;
            newObject.isStatus = isStatus;
            newObject.signalIndex = signalIndex;
            newObject.signalSpecIndex = signalSpecIndex;
            _dlObjects.Add(newObject);
        }
        #endregion
        #region Device Table

        /// <summary>
        /// Populate Row of Device Table, when device is created
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            // Adds cells in the order index, port, unit, trigger, which matches the COL_
            // positions.
            DataGridViewCell auxCell = new DataGridViewTextBoxCell();

            int portIndex = _dlObjects[i].portIndex;

            //ROW HEADERS
            row.HeaderCell.Value = _dlObjects[i].configID.ToString();

            // Shows configID plus one, so configID 0 displays "1". SaveThisRow subtracts the one
            // again. The row header shows the raw configID.
            auxCell.Value = ((_dlObjects[i].configID + 1)).ToString();
            auxCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(auxCell);
            auxCell.ReadOnly = true;

            auxCell = new DataGridViewTextBoxCell();
            // The port cell comes from the port's channelID cast to DaliPortType, not from
            // portIndex.
            auxCell.Value = JalvirixDali.GetPortTypeString((DaliPortType)(_portsList[_dlObjects[i].portIndex].channelID));
            row.Cells.Add(auxCell);
            auxCell.ReadOnly = true;

            auxCell = new DataGridViewTextBoxCell();
            // The unit cell shows the first of ECG, group or binary input whose index is not -1,
            // checked in that order. If all three are -1 it shows "-".
            if (_dlObjects[i].ecgIndex != -1)
            {
                auxCell.Value = JalvirixDali.GetECGNameFromIndex(_dlObjects[i].ecgIndex, _portsList[portIndex].ecgList);
            }
            else if (_dlObjects[i].groupIndex != -1)
            {
                auxCell.Value = JalvirixDali.GetGroupNameFromIndex(_dlObjects[i].groupIndex, _portsList[portIndex].groupList);
            }
            else if (_dlObjects[i].biIndex != -1)
            {
                auxCell.Value = JalvirixDali.GetBINameFromIndex(_dlObjects[i].biIndex, _portsList[portIndex].binaryInputs);
            }
            else
            {
                auxCell.Value = "-";
            }
            row.Cells.Add(auxCell);
            auxCell.ReadOnly = true;

            auxCell = new DataGridViewTextBoxCell();
            auxCell.Value = JalvirixDali.GetStringFromReadType(_dlObjects[i].triggerPoll);
            row.Cells.Add(auxCell);
            auxCell.ReadOnly = true;

        }

        /// Called when any property of a DALI object changes.
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow tempRow = dataGridViewRow;

            int auxIndex = Convert.ToInt32(tempRow.Cells[COL_INDEX].Value);

            // Every path returns the same row unchanged. Out-of-range columns and empty cells just
            // return early.
            if (indexChanged >= columnsCount || indexChanged <= 0)
            {
                return tempRow;
            }
            if (dataGridViewRow.Cells[indexChanged].Value == null)
            {
                return tempRow;
            }
            string aux = (string)dataGridViewRow.Cells[indexChanged].Value;

            return tempRow;
        }

        /// <summary>
        /// Checks if dlObject is a device with enough parameters
        /// to be configured on Jalvirix-Side and enough memory-wise
        /// </summary>
        internal bool IsEnabledDevice(DaliObject dlObject)
        {
            // Only ECG and ERROR signals are checked: they are enabled when their ECG's short
            // address is not -1, and for them ecgIndex must be a valid position in the port's
            // list. Every other type counts as enabled.
            bool result = true;
            if (dlObject.type == DaliSignalType.ECG || dlObject.type == DaliSignalType.ERROR)
            {
                if (_portsList[dlObject.portIndex].ecgList[dlObject.ecgIndex].addr == -1)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks if a DaliObject match with any existing entity
        /// </summary>
        internal bool IsValidDevice(DaliObject dlObject)
        {
            // An index of -1 means that entity is not used. Each used index must fit in the
            // matching list of its port, and a used ECG must also have a short address other than
            // -1. The port index is checked against _portsCount before any list access.
            int portIndex = dlObject.portIndex;
            int ecgIndex = dlObject.ecgIndex;
            int groupIndex = dlObject.groupIndex;
            int biIndex = dlObject.biIndex;

            //We don't have that port enabled in our config
            if (portIndex < 0 || portIndex >= _portsCount)
            {
                return false;
            }

            if (ecgIndex != -1)//Is NOT a group
            {
                if (ecgIndex >= _portsList[portIndex].ecgList.Count) //We don't have that ECG enabled
                {
                    return false;
                }
                else // Is a device on the config, but does it have enough parameters?
                {
                    if (_portsList[portIndex].ecgList[ecgIndex].addr == -1) //Invalid Address to send to DALI
                    {
                        return false;
                    }
                }
            }

            if (groupIndex != -1)// Is Group
            {
                if (groupIndex >= _portsList[portIndex].groupList.Count)
                {
                    return false;
                }
            }

            if (biIndex != -1)// Is BinaryInput
            {
                if (biIndex >= _portsList[portIndex].binaryInputs.Count)
                {
                    return false;
                }
            }
            return true;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // Copies the stored object and takes only configID and trigger poll from the row. For
            // example, a displayed index of "5" stores configID 4.
            DaliObject newObject = new DaliObject(_dlObjects[rowIndex]);

            //Important!! The value displayed to as (index - 1),
            //but the real should be index
            newObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            newObject.triggerPoll = JalvirixDali.GetReadTypeFromString(tempDataRow.Cells[COL_TRIGPOLL].Value.ToString());
            newObject.isFixed = true; //After being edited, it isn't virtual anymore.
            newObject.isVirtual = false;

            _dlObjects[rowIndex] = newObject;
        }

        public override bool GetWriteEnabled(int index)
        {
            // Writing is enabled exactly when the object is a status signal.
            if (_dlObjects[index].isStatus != false)
            {
                return true;
            }
            return false;
        }
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // Shifts every object after position offset by increment and sets both configID and
            // externalID. With offset 2 and increment 1, configIDs 3 and 4 become 4 and 5, and
            // positions 0 to 2 stay as they are. Each object is replaced by a new one built with
            // the copy constructor.
            for (int i = offset + 1; i < _dlObjects.Count; i++)
            {
                int newID = _dlObjects[i].configID + increment;
                DaliObject newObj = new DaliObject(_dlObjects[i]);
                newObj.configID = (short)newID;
                newObj.externalID = (short)newID;
                _dlObjects[i] = newObj;
            }
        }
        internal DaliObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            // Only the config ID, ECG index, trigger poll, filters and operations are set.
            // offsetColumn shifts the DALI column positions when base columns come first. Port,
            // group and binary input keep their constructor values.
            DaliObject newObject = new DaliObject();

            newObject.configID = offsetCfgId;
            newObject.externalID = (short)newObject.configID;
            newObject.ecgIndex = JalvirixDali.GetIndexFromECGName(row.Cells[(COL_ECG+ offsetColumn)].Value.ToString());
            newObject.triggerPoll = JalvirixDali.GetReadTypeFromString(row.Cells[(COL_TRIGPOLL + offsetColumn)].Value.ToString());

            newObject.isFixed = true; //After being edited, it isn't virtual anymore.
            newObject.isVirtual = false;
            // Filters and operations are both parsed from the second-to-last cell. The two calls
            // differ only in the second flag passed.
            newObject.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            newObject.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            return newObject;
        }
        #endregion
        #region AUXILIAR


        public override string GetTabName()
        {
            return _myTabName;
        }
        public override string GetPrefix()
        {
            return _myPrefix;
        }

        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            // Only the unit and trigger columns are reported, shifted by the offset. The index and
            // port columns are left out.
            visibleCols.Add(COL_ECG + offset);
            visibleCols.Add(COL_TRIGPOLL + offset);
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Every DALI column allows multi-select.
            return true;
        }

        /// <summary>
        /// Gets object with the info we want, but needs to check sorted information from enabledObject list.
        /// </summary>
        internal DaliObject GetSortedObject(int objConfigID)
        {
            // Prefers the enabled-list entry with that configID. Otherwise it returns _dlObjects
            // at position objConfigID, which requires configID to equal the list position.
            if (_enabledDlbjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return _enabledDlbjects.Find(x => x.configID == objConfigID);
            }
            else
            {
                return _dlObjects[objConfigID];
            }

        }

        internal void LoadFormOptions(frmExternalDali externalForm, SelroTor.V6CommObject mComm)
        {
            // The form gets a new list holding the same port entries. autoCheckNode is true only
            // while FillECGTreeView runs.
            externalForm.InitializePortArray(_portsList.ToList());
            externalForm.InitializeInternalProtocol(_internalProtocol);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeLicense(maxECG, _portsCount, maxPorts);
            externalForm.autoCheckNode = true;
            externalForm.FillECGTreeView();
            externalForm.autoCheckNode = false;

        }

        internal void DeleteDevice(int portIndex, DaliEcg deletedECG)
        {
            // Removes the list entry at position deletedECG.idx, so idx must equal the ECG's
            // position. ECGs with a higher idx are then decremented to keep idx equal to position;
            // deleting idx 1 from 0,1,2,3 leaves 0,1,2. Signal objects' ecgIndex values are not
            // changed here.
            _portsList[portIndex].ecgList.RemoveAt(deletedECG.idx);

            for (int i = 0; i < _portsList[portIndex].ecgList.Count; i++)
            {
                if (_portsList[portIndex].ecgList[i].idx > deletedECG.idx)
                {
                    DaliEcg newEcg = _portsList[portIndex].ecgList[i];
                    newEcg.idx--;

                    _portsList[portIndex].ecgList[i] = newEcg;
                }
            }
        }

        public override bool SortByNumber(int index)
        {
            // Only the index column sorts numerically.
            if (index == COL_INDEX)
                return true;
            return false;
        }

        /// <summary>
        /// Not relevant. DALI doesn't have error properties
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            // Every value is accepted: the message is empty and the result is OK.
            errorMessage = "";
            bool isCorrect = true;
            errorRow = RowValidation.OK;
            return isCorrect;
        }
        #endregion

        #region COV External

        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            // Strips at most two trailing line-break characters, one per check. For a line ending
            // in "\r\n", the first check removes "\n" and the second removes "\r"; a third break
            // would remain.
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }

            //Endline Problems
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }
            // The helper sets id and value on success. On failure both are set to -1.
            if (JalvirixDali.ParseCOV(line, ref id, ref value, _enabledDlbjects, _portsList) == false)
            {
                id = -1;
                value = -1;
                return;
            }

        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            string auxString;
            DaliObject auxObject = GetSortedObject(objConfigID);

            // An empty result from the helper means no line is sent. Otherwise the same text is
            // returned with the "1DL:" prefix.
            if (JalvirixDali.CreateSignalViewerLineNoPrefix(auxObject, _portsList[auxObject.portIndex].channelID, value) == "")
            {
                return "";
            }

            auxString = "1DL:" + JalvirixDali.CreateSignalViewerLineNoPrefix(auxObject, _portsList[auxObject.portIndex].channelID, value);
            return auxString;
        }

        internal string CreateExternalAskValueLine(int objConfigID)
        {
            DaliObject auxObject = GetSortedObject(objConfigID);

            // Only status objects can be asked for their value. Any other object gives an empty
            // string.
            if (auxObject.isStatus == false)
            {
                return "";
            }
            // The external ID is formatted as uppercase hex and left-padded to 8 digits. For
            // example, 0x1A2B gives "00001A2B" and the line "1DL:00001A2B?".
            string auxString = JalvirixDali.ConstructDaliExternalID(auxObject, _portsList[auxObject.portIndex].channelID).ToString("X");

            auxString = auxString.PadLeft(8, '0');
            return "1DL:" + auxString + "?";
        }
        #endregion
    }
}
