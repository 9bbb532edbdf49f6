/*
 * Holds the DALI side of an external protocol configuration. It keeps a list of ports, each with
 * ECGs, groups and binary inputs, in _portsList, and a list of signal objects in _dlObjects.
 * ParseProtocol fills both from project XML, and GetXMLProtocol writes them back under the same
 * element names; per-ECG type sections are written only where they differ from the shared
 * defaultECG. CreateExternalXBLNode turns the ports, together with the enabled ECG and signal
 * lists, into a tagged XBL tree. UpdateParametersFromXBL reads such a tree back but applies only
 * binary-input configuration. The remaining overrides drive a four-column DataGridView: they fill
 * rows from _dlObjects and save edited rows back into it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Implements the ExternalProtocol overrides for the DALI tab. Most of its state sits in public
    /// fields, so it can be set from outside as well as by ParseProtocol.
    /// </summary>
    class ExternalDALI : ExternalProtocol
    {
        /// <summary>
        /// Grid column positions match the order GetExternalCols returns: index 0 (COL_INDEX keeps
        /// the int default), port 1, ECG 2, trigger/poll 3. SaveThisRow, ExtractObjectInfoFromRow
        /// and SortByNumber address cells by these numbers.
        /// </summary>
        public int COL_INDEX;
        public int COL_PORT = 1;
        public int COL_ECG = 2;
        public int COL_TRIGPOLL = 3;

        public const int MAX_STRING_LENGTH = 128;

        /// <summary>
        /// Replaced by a new instance each time GetMyForm is called.
        /// </summary>
        private frmExternalDALI my_form;

        /// <summary>
        /// Returned as is by GetTabName, and my_prefix by GetPrefix.
        /// </summary>
        private string my_tabName = "DALI";
        private string my_prefix = "DL";

        /// <summary>
        /// One DaliPort per configured port. A signal's portIndex and the XBL port array both
        /// select a port by its position in this list, not by its Index value.
        /// </summary>
        public List<DaliPort> _portsList;
        /// <summary>
        /// Every signal shown in the grid; row i corresponds to _dlObjects[i] in PopulateRow,
        /// SaveThisRow, GetWriteEnabled and CreateObjectNode.
        /// </summary>
        public List<DaliObject> _dlObjects;

        /// <summary>
        /// Read from the Ports element and written back by GetXMLProtocol. IsValidDevice bounds
        /// port indices by it, and LoadFormOptions passes it to the form's license setup.
        /// </summary>
        public int _portsCount;
        /// <summary>
        /// Incremented once for each Signal element parsed from XML.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// Baseline ECG settings. Each parsed ECG starts from this value, and CreateECGNode writes
        /// a type-specific section only when an ECG differs from it.
        /// </summary>
        private DaliECG defaultECG;

        //Variables from ExternalDALIForm
        public List<DaliObject> _enabledDlbjects;
        /// <summary>
        /// Indexed first by port position, then by ECG position within that port's XBL ECG array.
        /// CreateECGsNode needs an entry for every port in _portsList.
        /// </summary>
        public List<List<DaliECG>> _enabledDLECG;

        /// <summary>
        /// Built once by InitializeDataColumns and handed out in a fixed order by GetExternalCols.
        /// </summary>
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_port;
        private DataGridViewColumn ch_ecg;
        private DataGridViewColumn ch_triggerPoll;

        /// <summary>
        /// Stored only to be passed on to the form in LoadFormOptions.
        /// </summary>
        INTERNAL_PROTOCOLS internalProtocol;

        /// <summary>
        /// Exclusive upper bound for the column index that CheckThisRow inspects.
        /// </summary>
        public int columnsCount = 4;
        public int maxObjects = -1;
        /// <summary>
        /// maxECG and maxPorts are passed, together with _portsCount, to the form's
        /// InitializeLicense.
        /// </summary>
        public int maxECG = 2;
        public int maxPorts = 2;


        /// <summary>
        /// Sets up empty lists and the grid columns. _portsCount is still 0 at this point, so this
        /// first form receives 0, while GetMyForm later builds a new form with whatever count
        /// parsing has stored since.
        /// </summary>
        public ExternalDALI(INTERNAL_PROTOCOLS internalProtocol)
        {
            this.my_form = new frmExternalDALI(this._portsCount);
            this._portsList = new List<DaliPort>();
            this._dlObjects = new List<DaliObject>();
            this.internalProtocol = internalProtocol;
            this.InitializeDataColumns();
        }

        /// <summary>
        /// Each call creates a new form from the current _portsCount and stores it in my_form
        /// before returning it.
        /// </summary>
        public override Form GetMyForm()
        {
            this.my_form = new frmExternalDALI(this._portsCount);
            return (Form)this.my_form;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            // The order of this list sets the column positions that COL_INDEX through COL_TRIGPOLL
            // refer to.
            return new List<DataGridViewColumn>() { this.ch_index, this.ch_port, this.ch_ecg, this.ch_triggerPoll };
        }

        public void InitializeDataColumns()
        {
            // A single cell template instance is shared by all four columns.
            DataGridViewCell textCell = new DataGridViewTextBoxCell();

            // The index column is hidden and read-only. PopulateRow still fills it with the
            // one-based configID, which SaveThisRow converts back to zero-based.
            ch_index = new DataGridViewColumn
            {
                Name = Properties.Resources.dl_index,
                ReadOnly = true,
                Width = 55,
                ValueType = typeof(UInt32),
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = false,
                CellTemplate = textCell,
                ToolTipText = Properties.Resources.dl_indexTooltip
            };

            // The port, ECG and trigger columns are visible and sort automatically. PopulateRow
            // marks each of their cells read-only.
            ch_port = new DataGridViewColumn
            {
                Name = Properties.Resources.dl_port,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = textCell,
                ToolTipText = Properties.Resources.dl_portTooltip
            };

            ch_ecg = new DataGridViewColumn
            {
                Name = Properties.Resources.dl_unit,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = textCell,
                ToolTipText = Properties.Resources.dl_unitTooltip
            };

            ch_triggerPoll = new DataGridViewColumn
            {
                Name = Properties.Resources.dl_trigger,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = textCell,
                ToolTipText = Properties.Resources.dl_triggerTooltip
            };
        }

        /// <summary>
        /// Accepts every imported row: errorMessage is set to empty and the result is always OK.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Creates the top-level DALI node with tag 11. The first XBLNode argument is the tag that
        /// reading methods such as UpdateParametersFromXBL switch on. The ports child is left out
        /// when CreatePortsNode returns null.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            XBLNode externalXBL = new XBLNode(11, 0, null, true);
            XBLNode portsXBL = CreatePortsNode();
            if (portsXBL != null)
                externalXBL.items.Add(portsXBL);

            return externalXBL;
        }

        /// <summary>
        /// Builds tag 1, which holds one array element per entry in _portsList. Inside each element
        /// the tags are added in this order: 1 channel ID, 2 update-on-init, 3 ECGs, 4 binary
        /// inputs, 5 power bus. Tags 3 and 4 are omitted when their builders return null.
        /// </summary>
        private XBLNode CreatePortsNode()
        {
            XBLNode portsNode = new XBLNode(1, 0, null, true);

            // The array is sized up front to the port count, so the loop must fill element i for
            // every i.
            XBLArray portsArray = new XBLArray(1, 0, null, true, _portsList.Count);
            for (int i = 0; i < _portsList.Count; i++)
            {
                portsArray.items[i] = new List<XBLElement>();

                //adding channel ID
                byte[] channelID = new byte[1];
                // Only the first byte of BitConverter's output is kept. On a little-endian machine
                // that is the low byte, so a channelID of 258 is written as 2.
                channelID[0] = BitConverter.GetBytes(_portsList[i].channelID)[0];
                XBLNode channelIDXBL = new XBLNode(1, 1, channelID, false);
                portsArray.items[i].Add(channelIDXBL);

                //adding update on init
                byte[] updateOnInit = new byte[1];
                // BitConverter.GetBytes on a bool yields one byte, 1 for true and 0 for false.
                updateOnInit[0] = BitConverter.GetBytes(_portsList[i].updateOnInit)[0];
                XBLNode updateOnInitXBL = new XBLNode(2, 1, updateOnInit, false);
                portsArray.items[i].Add(updateOnInitXBL);

                //adding ECGs
                XBLNode ecgNode = CreateECGsNode(i);
                // CreateECGsNode returns null when the port has no enabled ECGs, and the element
                // then simply has no tag 3.
                if (ecgNode != null)
                    portsArray.items[i].Add(ecgNode);

                //adding BinaryInputs
                XBLNode binInputsNode = this.CreateBinaryInputsXBLNode(i);
                if (binInputsNode != null)
                    portsArray.items[i].Add(binInputsNode);

                //Adding Power Bus
                byte[] powerBus = new byte[1];
                powerBus[0] = BitConverter.GetBytes(_portsList[i].powerBus)[0];
                XBLNode powerBusXBL = new XBLNode(5, 1, powerBus, false);
                portsArray.items[i].Add(powerBusXBL);

                // Refreshes the array's bookkeeping for element i once all of that element's
                // children have been added.
                XBLParser.UpdateArrayLenghtAndData(ref portsArray, i);
            }

            // With zero ports the array stays empty, and CreateExternalXBLNode then leaves out tag
            // 1 entirely.
            if (portsArray.items.Length == 0)
            {
                return null;
            }

            portsNode.items.Add(portsArray);

            return portsNode;
        }

        /// <summary>
        /// Builds tag 4 for one port, with one array element per binary input. Each element holds
        /// tag 1 config bytes, then tag 2 external IDs and tag 3 conversions when signals exist for
        /// that input.
        /// </summary>
        private XBLNode CreateBinaryInputsXBLNode(int portIndex)
        {
            // JalvirixOEM.DALIBinaryInputsEnabled switches tag 4 off for all ports at once.
            if (!JalvirixOEM.DALIBinaryInputsEnabled)
                return null;

            XBLNode binInputsNode = new XBLNode(4, 0, null, true);

            // Sized to the port's full binaryInputs list, including inputs that still hold their
            // default values.
            XBLArray binInputsArray = new XBLArray(1, 0, null, true, _portsList[portIndex].binaryInputs.Count);
            // Every input is added, so insertedBinInputs advances in step with i and equals it on
            // each pass.
            int insertedBinInputs = 0;
            for (int i = 0; i < _portsList[portIndex].binaryInputs.Count; i++)
            {
                binInputsArray.items[insertedBinInputs] = new List<XBLElement>();

                // The config byte layout comes from JalvirixDALI.GetBinaryConfigXBLArray.
                // UpdateBIConfigFromXBL reads this same tag back at fixed offsets.
                byte[] biConfigBytes = JalvirixDALI.GetBinaryConfigXBLArray(_portsList[portIndex].binaryInputs[i]);
                XBLNode configBIXBL = new XBLNode(1, (uint)biConfigBytes.Length, biConfigBytes, false);
                binInputsArray.items[insertedBinInputs].Add(configBIXBL);

                XBLNode biExternalIdsNode = this.CreateBinInputsExternalIDsNode(portIndex, i);
                if (biExternalIdsNode != null)
                    binInputsArray.items[insertedBinInputs].Add(biExternalIdsNode);

                XBLNode biConversionsNode = CreateBinInputsConversionsNode(portIndex, i);
                if (biConversionsNode != null)
                    binInputsArray.items[insertedBinInputs].Add(biConversionsNode);

                insertedBinInputs++;

                // Uses i as the array position, which here always equals insertedBinInputs.
                XBLParser.UpdateArrayLenghtAndData(ref binInputsArray, i);
            }

            binInputsNode.items.Add(binInputsArray);

            return binInputsNode;
        }

        /// <summary>
        /// Builds tag 3 for one port from _enabledDLECG[portID] rather than from the port's
        /// ecgList. Each element carries tag 1 type and tag 2 short address, then optional tag 3
        /// external IDs and tag 4 conversions.
        /// </summary>
        private XBLNode CreateECGsNode(int portID)
        {
            // Returns null for a port whose list is empty, so no empty ECG array is written.
            if (_enabledDLECG[portID].Count == 0)
            {
                return null;
            }

            XBLNode ecgsNode = new XBLNode(3, 0, null, true);

            XBLArray ecgArray = new XBLArray(1, 0, null, true, _enabledDLECG[portID].Count);
            for (int i = 0; i < _enabledDLECG[portID].Count; i++)
            {
                ecgArray.items[i] = new List<XBLElement>();


                //adding ECG type
                byte[] ecgType = new byte[1];
                // The enum value is cast to int and truncated to its first byte, in the same way
                // as the port fields.
                ecgType[0] = BitConverter.GetBytes((int)_enabledDLECG[portID][i].type)[0];
                XBLNode ecgIdXBL = new XBLNode(1, 1, ecgType, false);
                ecgArray.items[i].Add(ecgIdXBL);

                //adding ecg address
                byte[] ecgAddr = new byte[1];
                ecgAddr[0] = BitConverter.GetBytes(_enabledDLECG[portID][i].addr)[0];
                XBLNode ecgAddrXBL = new XBLNode(2, 1, ecgAddr, false);
                ecgArray.items[i].Add(ecgAddrXBL);

                //ExternalIDs
                XBLNode externalIdsNode = CreateExternalIDsXBLNode(portID, i);
                if (externalIdsNode != null)
                    ecgArray.items[i].Add(externalIdsNode);

                //Conversions
                XBLNode conversionNode = CreateConversionsXBLNode(portID, i);
                if (conversionNode != null)
                    ecgArray.items[i].Add(conversionNode);

                XBLParser.UpdateArrayLenghtAndData(ref ecgArray, i);
            }
            ecgsNode.items.Add(ecgArray);

            return ecgsNode;
        }

        /// <summary>
        /// Collects the signals of one ECG, sorted by signalIndex. It adds one child per distinct
        /// signal node number, with that number as the tag and the external ID bytes as content.
        /// Returns null if no signal produced a child.
        /// </summary>
        private XBLNode CreateExternalIDsXBLNode(int portIndex, int ecgIndex)
        {
            List<DaliObject> signalsInUnit = JalvirixDALI.GetSignalsInUnit(portIndex, this._enabledDlbjects, ecgIndex);
            // Sorting first decides which signal wins when two signals map to the same node
            // number: the one with the lower signalIndex supplies the bytes, and the later one is
            // dropped.
            signalsInUnit = signalsInUnit.OrderBy(x => x.signalIndex).ToList();

            XBLNode externalsIDsXBL = new XBLNode(3, 0, null, true);
            for (int i = 0; i < signalsInUnit.Count; i++)
            {
                byte[] externalID = JalvirixBinaryOps.GetExternalIdBytes(signalsInUnit[i].externalID, signalsInUnit[i].useLinkTable);
                int signalNodeNumber = JalvirixDALI.GetSignalNodeNumber(signalsInUnit[i].signalIndex);

                bool listed = false;
                // Linear scan for an existing child with the same tag. If signals with signalIndex
                // 0 and 3 both map to node number 5, only the one with signalIndex 0 is written.
                foreach (XBLElement node in externalsIDsXBL.items)
                {
                    if ((int)node.tagId == signalNodeNumber)
                    {
                        listed = true;
                        break;
                    }
                }
                if (!listed)
                {
                    // The tag is the signal node number, and the length is the byte count returned
                    // by GetExternalIdBytes, which also receives the signal's useLinkTable flag.
                    XBLNode externalIdXBL = new XBLNode((uint)signalNodeNumber, (uint)externalID.Length, externalID, false);
                    externalsIDsXBL.items.Add(externalIdXBL);
                }

                // Node length and data are recomputed after every signal, including signals
                // skipped as duplicates.
                XBLParser.UpdateNodeLenghtAndData(ref externalsIDsXBL);
            }

            if (externalsIDsXBL.items.Count == 0)
            {
                return null;
            }

            return externalsIDsXBL;
        }

        /// <summary>
        /// Follows the same pattern as CreateExternalIDsXBLNode, but for the signals attached to
        /// one binary input. It sits under tag 2 to fit the binary-input element layout.
        /// </summary>
        private XBLNode CreateBinInputsExternalIDsNode(int portIndex, int biIndex)
        {
            List<DaliObject> signalsInUnit = JalvirixDALI.GetSignalsBinInput(portIndex, this._enabledDlbjects, biIndex);
            signalsInUnit = signalsInUnit.OrderBy(x => x.signalIndex).ToList();

            XBLNode externalsIDsXBL = new XBLNode(2, 0, null, true);
            for (int i = 0; i < signalsInUnit.Count; i++)
            {
                byte[] externalID = JalvirixBinaryOps.GetExternalIdBytes(signalsInUnit[i].externalID, signalsInUnit[i].useLinkTable);
                int signalNodeNumber = JalvirixDALI.GetSignalNodeNumber(signalsInUnit[i].signalIndex);

                bool listed = false;
                foreach (XBLElement node in externalsIDsXBL.items)
                {
                    if ((int)node.tagId == signalNodeNumber)
                    {
                        listed = true;
                        break;
                    }
                }
                if (!listed)
                {
                    XBLNode externalIdXBL = new XBLNode((uint)signalNodeNumber, (uint)externalID.Length, externalID, false);
                    externalsIDsXBL.items.Add(externalIdXBL);
                }

                XBLParser.UpdateNodeLenghtAndData(ref externalsIDsXBL);
            }

            if (externalsIDsXBL.items.Count == 0)
            {
                return null;
            }

            return externalsIDsXBL;
        }

        /// <summary>
        /// Builds tag 4 of an ECG element: one single-byte conversion ID per distinct signal node
        /// number. ParseDaliObjectsFromXML and CreateDaliObject both set conversionID to 255, so
        /// signals created by those methods add nothing here.
        /// </summary>
        private XBLNode CreateConversionsXBLNode(int portIndex, int ecgIndex)
        {
            List<DaliObject> signalsInUnit = JalvirixDALI.GetSignalsInUnit(portIndex, this._enabledDlbjects, ecgIndex);
            signalsInUnit = signalsInUnit.OrderBy(x => x.signalIndex).ToList();

            XBLNode conversionsXBL = new XBLNode(4, 0, null, true);
            for (int i = 0; i < signalsInUnit.Count; i++)
            {
                // A conversionID of 255 is skipped. The node-length refresh inside this branch
                // runs only for signals that pass the check.
                if (signalsInUnit[i].conversionID != 255)
                {
                    byte[] converionID = new byte[1];
                    converionID[0] = BitConverter.GetBytes(signalsInUnit[i].conversionID)[0];

                    int signalNodeNumber = JalvirixDALI.GetSignalNodeNumber(signalsInUnit[i].signalIndex);

                    bool listed = false;
                    foreach (XBLElement node in conversionsXBL.items)
                    {
                        if ((int)node.tagId == signalNodeNumber)
                        {
                            listed = true;
                            break;
                        }
                    }
                    if (!listed)
                    {
                        XBLNode conversionXBL = new XBLNode((uint)signalNodeNumber, (uint)converionID.Length, converionID, false);
                        conversionsXBL.items.Add(conversionXBL);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref conversionsXBL);
                }
            }

            if (conversionsXBL.items.Count == 0)
            {
                return null;
            }

            return conversionsXBL;
        }

        /// <summary>
        /// Binary-input counterpart of CreateConversionsXBLNode, placed under tag 3 of the
        /// binary-input element.
        /// </summary>
        private XBLNode CreateBinInputsConversionsNode(int portIndex, int biIndex)
        {
            List<DaliObject> signalsInUnit = JalvirixDALI.GetSignalsBinInput(portIndex, this._enabledDlbjects, biIndex);
            signalsInUnit = signalsInUnit.OrderBy(x => x.signalIndex).ToList();

            XBLNode conversionsXBL = new XBLNode(3, 0, null, true);
            for (int i = 0; i < signalsInUnit.Count; i++)
            {
                if (signalsInUnit[i].conversionID != 255)
                {
                    byte[] converionID = new byte[1];
                    converionID[0] = BitConverter.GetBytes(signalsInUnit[i].conversionID)[0];

                    int signalNodeNumber = JalvirixDALI.GetSignalNodeNumber(signalsInUnit[i].signalIndex);

                    bool listed = false;
                    foreach (XBLElement node in conversionsXBL.items)
                    {
                        if ((int)node.tagId == signalNodeNumber)
                        {
                            listed = true;
                            break;
                        }
                    }
                    if (!listed)
                    {
                        XBLNode conversionXBL = new XBLNode((uint)signalNodeNumber, (uint)converionID.Length, converionID, false);
                        conversionsXBL.items.Add(conversionXBL);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref conversionsXBL);
                }
            }

            if (conversionsXBL.items.Count == 0)
            {
                return null;
            }

            return conversionsXBL;
        }

        /// <summary>
        /// Reads a DALI XBL tree back into this object. Only tag 1 (ports) is handled; any other
        /// top-level tag is ignored.
        /// </summary>
        internal void UpdateParametersFromXBL(XBLNode daliXBL)
        {
            foreach (XBLElement node in daliXBL.items)
            {
                switch (node.tagId)
                {
                    case 1:
                        XBLNode dlPorts = (XBLNode)node;

                        this.ExtractPortsInfoFromXBL(dlPorts);

                        break;

                    default: break;
                }
            }
        }

        /// <summary>
        /// Expects the ports node's first child to be the port array, and applies array element n
        /// to _portsList[n] by position. Within each port only tag 4 (binary inputs) is read, so
        /// channel, power bus and ECG data in the tree leave the model unchanged.
        /// </summary>
        private void ExtractPortsInfoFromXBL(XBLNode portsNode)
        {
            XBLArray allPorts = (XBLArray)portsNode.items[0];
            // LINQ Count() over the array of element lists gives the number of ports present in
            // the tree.
            int numPorts = allPorts.items.Count();
            for (int port = 0; port < numPorts; port++)
            {
                // The foreach casts each child to XBLNode. Tags 1, 2, 3 and 5 fall through to the
                // default branch.
                foreach (XBLNode portConfig in allPorts.items[port])
                {
                    switch (portConfig.tagId)
                    {
                        case 4:
                            this.ExtractBIInfoFromXBL(port, portConfig);
                            break;

                        default: break;
                    }

                }
            }
        }

        /// <summary>
        /// Applies each binary-input element's tag 1 config to the input at the same position in
        /// the port's binaryInputs list. Tags 2 and 3 are ignored.
        /// </summary>
        private void ExtractBIInfoFromXBL(int portIndex, XBLNode allBiNode)
        {
            XBLArray allBis = (XBLArray)allBiNode.items[0];
            int numBIs = allBis.items.Count();
            for (int biIndex = 0; biIndex < numBIs; biIndex++)
            {
                foreach (XBLElement biConfig in allBis.items[biIndex])
                {
                    switch (biConfig.tagId)
                    {
                        case 1:
                            this.UpdateBIConfigFromXBL(portIndex, biIndex, biConfig.rawContent);
                            break;

                        default: break;
                    }

                }
            }
        }

        /// <summary>
        /// Decodes 16 bytes of rawContent at these offsets: 0 working mode, 1 switch mode, 2-5
        /// float level, 6 scene, 7 cyclic sending, 8-9 cyclic time, 10 dimmer mode, 11-12 time, 13
        /// target mode, 14 group index, 15 short address. Multi-byte values go through
        /// BitConverter, so they follow the machine's byte order.
        /// </summary>
        private void UpdateBIConfigFromXBL(int portIndex, int binInputndex, byte[] rawContent)
        {
            // Any failure is logged with its stack trace and not rethrown. Examples are rawContent
            // shorter than 16 bytes, or a port or input index outside its list.
            try
            {
                DALIBinaryInput tempInput = this._portsList[portIndex].binaryInputs[binInputndex];


                byte[] bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 0, bm, 0, sizeof(byte));
                // Single bytes are widened to int and cast to the enum without a range check, so
                // any byte value from 0 to 255 is accepted.
                tempInput.workingMode = (DALIBIMode)Convert.ToInt32(bm[0]);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 1, bm, 0, sizeof(byte));
                tempInput.switchMode = (DALIBISwitchMode)Convert.ToInt32(bm[0]);

                byte[] tb = new byte[sizeof(float)];
                Buffer.BlockCopy(rawContent, 2, tb, 0, sizeof(float));
                // Reads four bytes from offset 2 as a single-precision float, whereas XML stores
                // level as a double.
                tempInput.level = BitConverter.ToSingle(tb, 0);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 6, bm, 0, sizeof(byte));
                tempInput.scene = Convert.ToInt32(bm[0]);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 7, bm, 0, sizeof(byte));
                // Convert.ToBoolean turns any non-zero byte into true.
                tempInput.cyclicSending = Convert.ToBoolean(bm[0]);

                bm = new byte[sizeof(ushort)];
                Buffer.BlockCopy(rawContent, 8, bm, 0, sizeof(ushort));
                // For example, bytes 0x0A and 0x00 at offsets 8-9 give a cyclic time of 10 on a
                // little-endian machine.
                tempInput.cyclicTime = BitConverter.ToUInt16(bm, 0);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 10, bm, 0, sizeof(byte));
                tempInput.dimmerMode = (DALIBIDimmerMode)Convert.ToInt32(bm[0]);

                bm = new byte[sizeof(ushort)];
                Buffer.BlockCopy(rawContent, 11, bm, 0, sizeof(ushort));
                tempInput.time = BitConverter.ToUInt16(bm, 0);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 13, bm, 0, sizeof(byte));
                tempInput.targetMode = (DALIBITarget)Convert.ToInt32(bm[0]);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 14, bm, 0, sizeof(byte));
                tempInput.groupIndex = Convert.ToInt32(bm[0]);

                bm = new byte[sizeof(byte)];
                Buffer.BlockCopy(rawContent, 15, bm, 0, sizeof(byte));
                tempInput.shortAddress = Convert.ToInt32(bm[0]);

                // Written back only after every field has been decoded, so an exception above
                // skips this assignment.
                this._portsList[portIndex].binaryInputs[binInputndex] = tempInput;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to UpdateBIConfigFromXBL. " + e.StackTrace);
            }
        }

        /// <summary>
        /// Loads the DALI configuration from its XML element. Order matters here: defaultECG is
        /// parsed before PortList because every ECG starts from it. Ports and PortList are read
        /// separately, so _portsCount need not equal the number of Port elements.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            // If the Ports element is missing, SelectSingleNode returns null and the InnerText
            // access throws.
            this._portsCount = Convert.ToInt32(node.SelectSingleNode("Ports").InnerText);

            XmlNode auxNode = node.SelectSingleNode("DefaultECGParams");
            this.defaultECG = this.ParseDefaultECGFromXML(auxNode);

            auxNode = node.SelectSingleNode("PortList");
            this._portsList = this.ParseDaliPortsFromXML(auxNode, defaultECG);

            auxNode = node.SelectSingleNode("Signals");
            // Parsed signals are appended to the existing _dlObjects rather than replacing it.
            this.ParseDaliObjectsFromXML(auxNode);
        }

        /// <summary>
        /// Parses each Signal element into a DaliObject and leaves the list unchanged when there is
        /// no Signals element. PortIndex and BinInputIndex are optional, with defaults 0 and -1;
        /// every other element read here must be present.
        /// </summary>
        private void ParseDaliObjectsFromXML(XmlNode auxNode)
        {
            if(auxNode == null)
            {
                return;
            }

            DaliObject daliObject;
            foreach (XmlNode node in auxNode.SelectNodes("Signal"))
            {
                daliObject = new DaliObject();

                daliObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                daliObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                daliObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                daliObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                // The conversion ID is not stored in XML, so every loaded signal starts with 255,
                // which the XBL conversion builders skip.
                daliObject.conversionID = 255;
                daliObject.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                daliObject.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                daliObject.ecgIndex = Convert.ToInt32(node.SelectSingleNode("ECGIndex").InnerText);
                daliObject.portIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "PortIndex", "0"));
                daliObject.triggerPoll = (DALIReadType)Convert.ToInt32(node.SelectSingleNode("TriggerPoll").InnerText);
                daliObject.groupIndex = Convert.ToInt32(node.SelectSingleNode("GroupIndex").InnerText);
                daliObject.type = (DALISignalType)Convert.ToInt32(node.SelectSingleNode("SignalType").InnerText);
                // A biIndex of -1 means no binary input, which is how IsValidDevice and
                // PopulateRow treat it.
                daliObject.biIndex = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BinInputIndex", "-1"));

                // Without a Virtual element the signal is neither virtual nor fixed. When the
                // element is present, both its Status and Fixed attributes are required.
                XmlNode virtaulNode = node.SelectSingleNode("Virtual");
                if (virtaulNode != null)
                {
                    daliObject.isVirtual = Convert.ToBoolean(virtaulNode.Attributes["Status"].Value);
                    daliObject.isFixed = Convert.ToBoolean(virtaulNode.Attributes["Fixed"].Value);
                }
                else
                {
                    daliObject.isVirtual = false;
                    daliObject.isFixed = false;
                }


                this._dlObjects.Add(daliObject);
                this.objectsCount++;
            }
        }

        /// <summary>
        /// Fills one DaliECG from the Fluorescent, EmergencyLight and LED children of
        /// DefaultECGParams. Each reader returns the updated ECG, which is then passed to the next
        /// reader.
        /// </summary>
        private DaliECG ParseDefaultECGFromXML(XmlNode auxNode)
        {
            DaliECG ecg = new DaliECG();

            XmlNode newNode;

            newNode = auxNode.SelectSingleNode("Fluorescent");
            ecg = JalvirixDALI.XMLReadConfigFluorescent(ecg, newNode);

            newNode = auxNode.SelectSingleNode("EmergencyLight");
            ecg = JalvirixDALI.XMLReadConfigEmergency(ecg, newNode);

            newNode = auxNode.SelectSingleNode("LED");
            ecg = JalvirixDALI.XMLReadConfigLED(ecg, newNode);

            return ecg;
        }

        /// <summary>
        /// Builds a new port list from the Port elements. ChannelID defaults to the port's own
        /// Index and PowerBus to True when absent. UpdateOnInit, ECGList and GroupList are read
        /// without defaults.
        /// </summary>
        private List<DaliPort> ParseDaliPortsFromXML(XmlNode auxNode, DaliECG defaultECG)
        {
            List<DaliPort> tempList = new List<DaliPort>();
            // Port elements are taken in document order, and that list position decides which port
            // a signal's portIndex selects.
            foreach (XmlNode node in auxNode.SelectNodes("Port"))
            {
                DaliPort portInfo = new DaliPort();

                portInfo.index = Convert.ToInt32(node.Attributes["Index"].Value);
                portInfo.channelID = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "ChannelID", portInfo.index.ToString()));
                portInfo.updateOnInit = Convert.ToBoolean(node.SelectSingleNode("UpdateOnInit").InnerText.ToString());
                portInfo.powerBus = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "PowerBus", "True"));

                XmlNode auxNode2 = node.SelectSingleNode("ECGList");
                portInfo.ecgList = ParseECGs(auxNode2, defaultECG);

                auxNode2 = node.SelectSingleNode("GroupList");
                portInfo.groupList = this.ParseDaliGroups(auxNode2);

                auxNode2 = node.SelectSingleNode("BinaryInputList");
                // BinaryInputList may be missing, in which case ParseDaliBinaryInputs returns the
                // default inputs.
                portInfo.binaryInputs = ParseDaliBinaryInputs(auxNode2);

                tempList.Add(portInfo);
            }
            return tempList;
        }

        /// <summary>
        /// Each ECG begins as defaultECG and then takes its own attributes, all of which are
        /// required except Port. The LED, Fluorescent and EmergencyLight children override the
        /// default settings only when present, which matches CreateECGNode omitting sections that
        /// equal the default.
        /// </summary>
        private List<DaliECG> ParseECGs(XmlNode auxNode, DaliECG defaultECG)
        {
            List<DaliECG> tempList = new List<DaliECG>();

            foreach (XmlNode node in auxNode.SelectNodes("ECG"))
            {
                DaliECG ecg = defaultECG;

                ecg.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                ecg.description = node.Attributes["Description"].Value;
                ecg.type = (DALITypeECG)Convert.ToInt32(node.Attributes["Type"].Value);
                // The Port attribute defaults to 0 when absent.
                ecg.portType = (DALIPortType)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "Port", "0"));
                ecg.addr = Convert.ToInt32(node.Attributes["ShortAddress"].Value);
                // The Groups attribute holds the string produced by GetStringFromGroups when
                // saving.
                ecg.groups = JalvirixDALI.GetGroupsFromString(node.Attributes["Groups"].Value.ToString());
                ecg.minLevel = Convert.ToDouble(node.Attributes["MinLevel"].Value);
                ecg.maxLevel = Convert.ToDouble(node.Attributes["MaxLevel"].Value);
                ecg.powerDisabled = Convert.ToBoolean(node.Attributes["PowerDisabled"].Value);
                ecg.powerLevel = Convert.ToDouble(node.Attributes["PowerLevel"].Value);
                ecg.failDisabled = Convert.ToBoolean(node.Attributes["FailDisabled"].Value);
                ecg.failLevel = Convert.ToDouble(node.Attributes["FailLevel"].Value);
                ecg.physicalMin = Convert.ToDouble(node.Attributes["PhysicalMin"].Value);
                ecg.fadeRate = (DALIECGFadeRate)Convert.ToInt32(node.Attributes["FadeRate"].Value);
                ecg.fadeTime = (DALIECGFadeTime)Convert.ToInt32(node.Attributes["FadeTime"].Value);
                ecg.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);

                ecg.scenes = JalvirixDALI.ParseScenesFromXML(node);

                if (node.SelectSingleNode("LED") != null)
                    ecg = JalvirixDALI.XMLReadConfigLED(ecg, node.SelectSingleNode("LED"));

                if (node.SelectSingleNode("Fluorescent") != null)
                    ecg = JalvirixDALI.XMLReadConfigFluorescent(ecg, node.SelectSingleNode("Fluorescent"));

                if (node.SelectSingleNode("EmergencyLight") != null)
                    ecg = JalvirixDALI.XMLReadConfigEmergency(ecg, node.SelectSingleNode("EmergencyLight"));

                tempList.Add(ecg);
            }

            return tempList;
        }

        /// <summary>
        /// Parses Group elements. Port defaults to 0, and Index, Description and Enabled are
        /// required.
        /// </summary>
        private List<DaliGroup> ParseDaliGroups(XmlNode auxNode)
        {
            List<DaliGroup> tempList = new List<DaliGroup>();
            foreach (XmlNode node in auxNode.SelectNodes("Group"))
            {
                DaliGroup group = new DaliGroup();

                group.index = Convert.ToInt32(node.Attributes["Index"].Value);
                group.description = node.Attributes["Description"].Value;
                group.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                group.port = (DALIPortType)Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(node, "Port", "0"));

                tempList.Add(group);
            }
            return tempList;
        }

        /// <summary>
        /// Starts from the default binary-input list and overwrites position i with the i-th
        /// BinaryInput element. The list therefore keeps its default length, and inputs without an
        /// element keep their defaults. Index defaults to the element's position, PortIndex to 0,
        /// CyclicSending to False and CyclicTime to 10.
        /// </summary>
        private List<DALIBinaryInput> ParseDaliBinaryInputs(XmlNode node)
        {
            List<DALIBinaryInput> tempList = JalvirixDALI.GetDefaultBinaryInputs();
            if (node == null)
            {
                return tempList;
            }


            XmlNodeList binaryInputList = node.SelectNodes("BinaryInput");
            for (int i = 0; i < binaryInputList.Count; i++)
            {
                DALIBinaryInput binaryInput = new DALIBinaryInput();

                binaryInput.index = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputList[i], "Index", i.ToString()));
                binaryInput.portIndex = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputList[i], "PortIndex", "0")); 
                binaryInput.workingMode = (DALIBIMode)Convert.ToInt32(binaryInputList[i].Attributes["Mode"].Value);
                binaryInput.level = Convert.ToDouble(binaryInputList[i].Attributes["Level"].Value);
                binaryInput.scene = Convert.ToInt32(binaryInputList[i].Attributes["Scene"].Value);
                binaryInput.switchMode = (DALIBISwitchMode)Convert.ToInt32(binaryInputList[i].Attributes["SwitchingMode"].Value);
                binaryInput.cyclicSending = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(binaryInputList[i], "CyclicSending", "False"));
                binaryInput.cyclicTime = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(binaryInputList[i], "CyclicTime", "10"));
                binaryInput.time = Convert.ToInt32(binaryInputList[i].Attributes["Time"].Value);
                binaryInput.dimmerMode = (DALIBIDimmerMode)Convert.ToInt32(binaryInputList[i].Attributes["DimmerMode"].Value);
                binaryInput.targetMode = (DALIBITarget)Convert.ToInt32(binaryInputList[i].Attributes["TargetMode"].Value);
                binaryInput.shortAddress = Convert.ToInt32(binaryInputList[i].Attributes["ShortAddress"].Value);
                binaryInput.groupIndex = Convert.ToInt32(binaryInputList[i].Attributes["GroupIndex"].Value);

                // Assigning through the list indexer replaces an entry and never appends. An
                // element index beyond the default count throws ArgumentOutOfRangeException.
                tempList[i] = binaryInput;
            }

            return tempList;
        }

        /// <summary>
        /// Writes the counterpart of what ParseProtocol reads, in this order: Ports,
        /// DefaultECGParams with all three type sections, PortList and Signals. Returns the same
        /// node it was given.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            // Written from _portsCount, not from the number of entries in _portsList.
            XmlElement internalNode = xDoc.CreateElement("Ports");
            internalNode.InnerText = this._portsCount.ToString();
            node.AppendChild(internalNode);

            //DefaultECG
            internalNode = xDoc.CreateElement("DefaultECGParams");
            internalNode.AppendChild(JalvirixDALI.XMLWriteConfigFluorescent(this.defaultECG, xDoc));
            internalNode.AppendChild(JalvirixDALI.XMLWriteConfigEmergency(this.defaultECG, xDoc));
            internalNode.AppendChild(JalvirixDALI.XMLWriteConfigLED(this.defaultECG, xDoc));
            node.AppendChild(internalNode);

            //Port List
            internalNode = xDoc.CreateElement("PortList");
            // Ports are written in list order, so reloading restores the same positions that
            // portIndex relies on.
            for (int i = 0; i < this._portsList.Count; i++)
            {
                var ecgNode = CreatePortsListXMLNode(i, xDoc);
                internalNode.AppendChild(ecgNode);
            }
            node.AppendChild(internalNode);


            internalNode = xDoc.CreateElement("Signals");
            // Signals are written in list order, which is also the grid row order.
            for (int i = 0; i < this._dlObjects.Count; i++)
            {
                var ecgNode = CreateObjectNode(i, xDoc);
                internalNode.AppendChild(ecgNode);
            }
            node.AppendChild(internalNode);

            return node;
        }

        /// <summary>
        /// Writes one Port element with Index and ChannelID attributes and UpdateOnInit, PowerBus,
        /// ECGList, GroupList and BinaryInputList children. Each list element is written even when
        /// it is empty.
        /// </summary>
        private XmlElement CreatePortsListXMLNode(int portIndex, XmlDocument xDoc)
        {
            //Port PX
            XmlElement innerNode, innerNodeChild;

            innerNode = xDoc.CreateElement("Port");
            innerNode.SetAttribute("Index", this._portsList[portIndex].index.ToString());
            innerNode.SetAttribute("ChannelID", this._portsList[portIndex].channelID.ToString());

            innerNodeChild = xDoc.CreateElement("UpdateOnInit");
            // bool.ToString gives True or False, which Convert.ToBoolean accepts when the value is
            // read back.
            innerNodeChild.InnerText = this._portsList[portIndex].updateOnInit.ToString();         
            innerNode.AppendChild(innerNodeChild);
            
            innerNodeChild = xDoc.CreateElement("PowerBus");
            innerNodeChild.InnerText = this._portsList[portIndex].powerBus.ToString();
            innerNode.AppendChild(innerNodeChild);

            innerNodeChild = xDoc.CreateElement("ECGList");
            for (int i = 0; i < this._portsList[portIndex].ecgList.Count; i++)
            {
                var ecgNode = CreateECGNode(this._portsList[portIndex].ecgList[i], xDoc);
                innerNodeChild.AppendChild(ecgNode);
            }
            innerNode.AppendChild(innerNodeChild);

            innerNodeChild = xDoc.CreateElement("GroupList");
            for (int i = 0; i < this._portsList[portIndex].groupList.Count; i++)
            {
                var groupNode = this.CreateGroupNode(this._portsList[portIndex].groupList[i], xDoc);
                innerNodeChild.AppendChild(groupNode);
            }
            innerNode.AppendChild(innerNodeChild);

            innerNodeChild = xDoc.CreateElement("BinaryInputList");
            for (int i = 0; i < this._portsList[portIndex].binaryInputs.Count; i++)
            {
                var binaryInputNode = this.CreateBINode(this._portsList[portIndex].binaryInputs[i], xDoc);
                innerNodeChild.AppendChild(binaryInputNode);
            }
            innerNode.AppendChild(innerNodeChild);

            return innerNode;
        }

        /// <summary>
        /// Writes one ECG as attributes plus optional scenes and type sections. A type section is
        /// written only when the matching ConfigXDefault check says it differs from defaultECG. An
        /// ECG whose section was omitted therefore picks up whatever defaultECG holds when it is
        /// reloaded.
        /// </summary>
        private XmlElement CreateECGNode(DaliECG ecg, XmlDocument xDoc)
        {
            XmlElement innerNode;
            innerNode = xDoc.CreateElement("ECG");

            innerNode.SetAttribute("Index", ecg.idx.ToString());
            innerNode.SetAttribute("Description", ecg.description.ToString());
            innerNode.SetAttribute("Enabled", ecg.enabled.ToString());
            innerNode.SetAttribute("Type", ((int)ecg.type).ToString());
            innerNode.SetAttribute("Port", ((int)ecg.portType).ToString());
            innerNode.SetAttribute("ShortAddress", ecg.addr.ToString());
            innerNode.SetAttribute("PhysicalMin", ecg.physicalMin.ToString());
            innerNode.SetAttribute("MinLevel", ecg.minLevel.ToString());
            innerNode.SetAttribute("MaxLevel", ecg.maxLevel.ToString());
            innerNode.SetAttribute("PowerDisabled", ecg.powerDisabled.ToString());
            innerNode.SetAttribute("PowerLevel", ecg.powerLevel.ToString());
            innerNode.SetAttribute("FailDisabled", ecg.failDisabled.ToString());
            innerNode.SetAttribute("FailLevel", ecg.failLevel.ToString());
            innerNode.SetAttribute("FadeRate", ((int)ecg.fadeRate).ToString());
            innerNode.SetAttribute("FadeTime", ((int)ecg.fadeTime).ToString());
            innerNode.SetAttribute("Groups", JalvirixDALI.GetStringFromGroups(ecg.groups));

            XmlNode dataNode = JalvirixDALI.GetScenesXMLNode(ecg.scenes, xDoc);
            if (dataNode != null)
                innerNode.AppendChild(dataNode);

            if (!JalvirixDALI.ConfigFluorescentDefault(this.defaultECG, ecg))
                innerNode.AppendChild(JalvirixDALI.XMLWriteConfigFluorescent(ecg, xDoc));

            if (!JalvirixDALI.ConfigEmergencyDefault(this.defaultECG, ecg))
                innerNode.AppendChild(JalvirixDALI.XMLWriteConfigEmergency(ecg, xDoc));

            if (!JalvirixDALI.ConfigLEDDefault(this.defaultECG, ecg))
                innerNode.AppendChild(JalvirixDALI.XMLWriteConfigLED(ecg, xDoc));

            return innerNode;
        }

        /// <summary>
        /// Writes the four attributes ParseDaliGroups reads, with Port as the enum's integer value.
        /// </summary>
        private XmlElement CreateGroupNode(DaliGroup group, XmlDocument xDoc)
        {
            XmlElement innerNode;
            innerNode = xDoc.CreateElement("Group");

            innerNode.SetAttribute("Index", group.index.ToString());
            innerNode.SetAttribute("Description", group.description.ToString());
            innerNode.SetAttribute("Enabled", group.enabled.ToString());
            innerNode.SetAttribute("Port", ((int)group.port).ToString());

            return innerNode;
        }

        /// <summary>
        /// Writes every attribute ParseDaliBinaryInputs reads, including the optional ones, so a
        /// saved input reloads without falling back on defaults.
        /// </summary>
        private XmlElement CreateBINode(DALIBinaryInput binaryInput, XmlDocument xDoc)
        {
            XmlElement innerNode;
            innerNode = xDoc.CreateElement("BinaryInput");

            innerNode.SetAttribute("Index", binaryInput.index.ToString());
            innerNode.SetAttribute("PortIndex", binaryInput.portIndex.ToString());
            innerNode.SetAttribute("Mode", ((int)binaryInput.workingMode).ToString());
            innerNode.SetAttribute("Level", binaryInput.level.ToString());
            innerNode.SetAttribute("Scene", binaryInput.scene.ToString());
            innerNode.SetAttribute("SwitchingMode", ((int)binaryInput.switchMode).ToString());
            innerNode.SetAttribute("CyclicSending", binaryInput.cyclicSending.ToString());
            innerNode.SetAttribute("CyclicTime", binaryInput.cyclicTime.ToString());
            innerNode.SetAttribute("Time", binaryInput.time.ToString());
            innerNode.SetAttribute("DimmerMode", ((int)binaryInput.dimmerMode).ToString());
            innerNode.SetAttribute("TargetMode", ((int)binaryInput.targetMode).ToString());
            innerNode.SetAttribute("ShortAddress", binaryInput.shortAddress.ToString());
            innerNode.SetAttribute("GroupIndex", binaryInput.groupIndex.ToString());

            return innerNode;
        }

        /// <summary>
        /// Builds the Signal element for _dlObjects[i]. Operation and filter lists are written as
        /// id,flag pairs separated by ';', with flag 1 for inverted. Operations {5 inverted, 7 not
        /// inverted} give "5,1;7,0", and an empty list gives an empty string. The ID attribute
        /// repeats idxConfig and is not read by ParseDaliObjectsFromXML.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement dlNode, innernode;
            dlNode = xDoc.CreateElement("Signal");

            dlNode.SetAttribute("ID", this._dlObjects[i].configID.ToString());

            innernode = xDoc.CreateElement("idxConfig");
            innernode.InnerText = this._dlObjects[i].configID.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("idxExternal");
            innernode.InnerText = this._dlObjects[i].externalID.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("IdxOperations");
            string data = "";
            for (int j = 0; j < this._dlObjects[i].operationIDs.Count; j++)
            {
                data += this._dlObjects[i].operationIDs[j].id.ToString();
                if (this._dlObjects[i].operationIDs[j].isInverted)
                {
                    data += ",1";
                }
                else
                {
                    data += ",0";
                }

                // No separator is written after the last pair.
                if (j != (this._dlObjects[i].operationIDs.Count - 1))
                {
                    data += ";";
                }
            }
            innernode.InnerText = data;
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("IdxFilters");
            data = "";
            for (int j = 0; j < this._dlObjects[i].filterIDs.Count; j++)
            {
                data += this._dlObjects[i].filterIDs[j].id.ToString();
                if (this._dlObjects[i].filterIDs[j].isInverted)
                {
                    data += ",1";
                }
                else
                {
                    data += ",0";
                }

                if (j != (this._dlObjects[i].filterIDs.Count - 1))
                {
                    data += ";";
                }
            }
            innernode.InnerText = data;
            dlNode.AppendChild(innernode);


            innernode = xDoc.CreateElement("ECGIndex");
            innernode.InnerText = this._dlObjects[i].ecgIndex.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("PortIndex");
            innernode.InnerText = this._dlObjects[i].portIndex.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("TriggerPoll");
            innernode.InnerText = ((int)this._dlObjects[i].triggerPoll).ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("GroupIndex");
            innernode.InnerText = this._dlObjects[i].groupIndex.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("BinInputIndex");
            innernode.InnerText = this._dlObjects[i].biIndex.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("SignalType");
            innernode.InnerText = ((int)this._dlObjects[i].type).ToString();
            dlNode.AppendChild(innernode);

            // Virtual is always written, so reloading never falls back to the false/false default.
            innernode = xDoc.CreateElement("Virtual");
            innernode.SetAttribute("Status", this._dlObjects[i].isVirtual.ToString());
            innernode.SetAttribute("Fixed", this._dlObjects[i].isFixed.ToString());
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("IsStatus");
            innernode.InnerText = this._dlObjects[i].isStatus.ToString();
            dlNode.AppendChild(innernode);

            innernode = xDoc.CreateElement("SignalIndex");
            innernode.InnerText = this._dlObjects[i].signalIndex.ToString();
            dlNode.AppendChild(innernode);

            return dlNode;
        }

        /// <summary>
        /// Appends a new signal whose externalID is set equal to configID. A conversionID other
        /// than -1 becomes the single entry of operationIDs, flagged with conversionInverted. The
        /// conversionID field itself is set to 255 regardless of the parameter.
        /// </summary>
        public void CreateDaliObject(int idxConfig, int portIndex, int ecgIndex, int groupIndex, int binputIndex, bool isVirtual, bool isFixed, bool isStatus, int signalIndex, DALISignalType signalType, DALIReadType triggerPoll, int conversionID = -1, bool conversionInverted = false)
        {
            DaliObject temp = new DaliObject();

            temp.configID = (short)idxConfig;
            temp.externalID = (short)idxConfig;

            temp.portIndex = portIndex;
            temp.ecgIndex = ecgIndex;
            temp.groupIndex = groupIndex;
            temp.biIndex = binputIndex;
            temp.type = signalType;
            temp.triggerPoll = triggerPoll;

            temp.filterIDs = new List<ConversionID>();
            temp.operationIDs = new List<ConversionID>();

            if (conversionID != -1)
            {
                var auxConv = new ConversionID();
                auxConv.id = (short)conversionID;
                auxConv.isInverted = conversionInverted;
                temp.operationIDs.Add(auxConv);
            }
            temp.conversionID = 255;

            temp.isVirtual = isVirtual;
            temp.isFixed = isFixed;
            temp.isStatus = isStatus;
            temp.signalIndex = signalIndex;

            this._dlObjects.Add(temp);
        }

        /// <summary>
        /// Appends four cells to the row in column order: index, port, ECG, trigger. The header
        /// shows the zero-based configID and the index cell shows configID + 1, so configID 0
        /// appears as header 0 and index 1. SaveThisRow and ExtractObjectInfoFromRow subtract 1 to
        /// get back to zero-based.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            var textcell = new DataGridViewTextBoxCell();

            var emptyCell = new DataGridViewTextBoxCell();

            int auxportIndex = this._dlObjects[i].portIndex;

            row.HeaderCell.Value = this._dlObjects[i].configID.ToString();
            textcell.Value = (this._dlObjects[i].configID + 1).ToString();
            textcell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(textcell);
            textcell.ReadOnly = true;


            textcell = new DataGridViewTextBoxCell();
            // The port text comes from the channelID of the port selected by the signal's
            // portIndex, cast to DALIPortType. A portIndex outside _portsList throws here.
            textcell.Value = JalvirixDALI.GetPortTypeString((DALIPortType)this._portsList[this._dlObjects[i].portIndex].channelID);
            row.Cells.Add(textcell);
            textcell.ReadOnly = true;

            textcell = new DataGridViewTextBoxCell();
            // The target name is chosen in this order: ECG, then group, then binary input, with -1
            // meaning unused. With ecgIndex -1, groupIndex 2 and biIndex 0 the group name is
            // shown; with all three at -1 the cell shows "-".
            if (this._dlObjects[i].ecgIndex != -1)
            {
                textcell.Value = JalvirixDALI.GetECGNameFromIndex(this._dlObjects[i].ecgIndex, this._portsList[auxportIndex].ecgList);
            }
            else if (this._dlObjects[i].groupIndex != -1)
            {
                textcell.Value = JalvirixDALI.GetGroupNameFromIndex(this._dlObjects[i].groupIndex, this._portsList[auxportIndex].groupList);
            }
            else if (this._dlObjects[i].biIndex != -1)
            {
                textcell.Value = JalvirixDALI.GetBINameFromIndex(this._dlObjects[i].biIndex, this._portsList[auxportIndex].binaryInputs);
            }
            else
            {
                textcell.Value = "-";
            }
            row.Cells.Add(textcell);
            textcell.ReadOnly = true;

            textcell = new DataGridViewTextBoxCell();
            textcell.Value = JalvirixDALI.GetStringFromReadType(this._dlObjects[i].triggerPoll);
            row.Cells.Add(textcell);
            textcell.ReadOnly = true;

        }

        /// <summary>
        /// Returns the incoming row itself, leaving isCorrect and every cell unchanged.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            Convert.ToInt32(oldDataRow.Cells[COL_INDEX].Value);
            DataGridViewRow tempDataRow = oldDataRow;

            if (indexChanged < this.columnsCount && indexChanged > 0 && oldDataRow.Cells[indexChanged].Value != null)
            {
                string tempColTitle = (string)oldDataRow.Cells[indexChanged].Value;
            }
            return tempDataRow;
        }

        /// <summary>
        /// Every object counts as enabled.
        /// </summary>
        internal bool IsEnabledDevice(DaliObject smObject)
        {
            return true;
        }
        /// <summary>
        /// Checks that the signal's references exist. portIndex must lie in 0.._portsCount-1, and
        /// each of ecgIndex, groupIndex and biIndex must be -1 or inside the matching list of that
        /// port. For example, ecgIndex 3 on a port holding 3 ECGs returns false.
        /// </summary>
        internal bool IsValidDevice(DaliObject dlObject)
        {
            int portIndex = dlObject.portIndex;
            int ecgIndex = dlObject.ecgIndex;
            int groupIndex = dlObject.groupIndex;
            int binputIndex = dlObject.biIndex;

            // The port bound uses _portsCount rather than the length of _portsList.
            if (portIndex < 0 || portIndex >= this._portsCount)
            {
                return false;
            }

            if (ecgIndex != -1)
            {
                if (ecgIndex >= _portsList[portIndex].ecgList.Count)
                {
                    return false;
                }
                // An ECG whose addr is -1 fails the check even when its index is in range.
                if (_portsList[portIndex].ecgList[ecgIndex].addr == -1)
                {
                    return false;
                }
            }

            if (groupIndex != -1)
            {
                if (groupIndex >= _portsList[portIndex].groupList.Count)
                {
                    return false;
                }
            }

            if (binputIndex != -1)
            {
                if (binputIndex >= _portsList[portIndex].binaryInputs.Count)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies only configID and triggerPoll from the grid into _dlObjects[rowIndex] and marks
        /// the signal fixed and not virtual. The index cell is one-based, so a value of 4 stores
        /// configID 3.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            DaliObject tempObject = this._dlObjects[rowIndex];

            tempObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            tempObject.triggerPoll = JalvirixDALI.GetReadTypeFromString(tempDataRow.Cells[COL_TRIGPOLL].Value.ToString());
            tempObject.isFixed = true;
            tempObject.isVirtual = false;

            this._dlObjects[rowIndex] = tempObject;
        }

        /// <summary>
        /// A signal is writable exactly when it is a status signal.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (this._dlObjects[index].isStatus)
                return true;

            return false;
        }

        /// <summary>
        /// Shifts configID by increment for every signal after position offset and sets externalID
        /// to the same new value. For example, offset 2 with increment 1 moves the signal at
        /// position 3 from configID 3 to 4, while positions 0 to 2 are untouched. A negative
        /// increment shifts downward.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < this._dlObjects.Count; i++)
            {
                int temp = this._dlObjects[i].configID + increment;

                DaliObject tempobject = this._dlObjects[i];
                tempobject.configID = (short)temp;
                tempobject.externalID = (short)temp;

                this._dlObjects[i] = tempobject;
            }
        }

        /// <summary>
        /// Builds a new signal from a grid row whose columns may be shifted by offsetColumn; with
        /// offsetColumn 2 it reads cells 2, 4 and 5. It takes configID (the one-based cell minus
        /// 1), ecgIndex (from the ECG name) and triggerPoll. Port, group and binary-input fields
        /// keep their default values.
        /// </summary>
        internal DaliObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            DaliObject tempObject = new DaliObject();
            tempObject.configID = (short)(Convert.ToInt32(row.Cells[COL_INDEX + offsetColumn].Value.ToString()) - 1);
            tempObject.ecgIndex = JalvirixDALI.GetIndexFromECGName(row.Cells[COL_ECG + offsetColumn].Value.ToString());
            tempObject.triggerPoll = JalvirixDALI.GetReadTypeFromString(row.Cells[COL_TRIGPOLL + offsetColumn].Value.ToString());

            tempObject.isFixed = true;
            tempObject.isVirtual = false;

            tempObject.filterIDs = new List<ConversionID>();
            tempObject.operationIDs = new List<ConversionID>();

            return tempObject;
        }

        /// <summary>
        /// Returns the fixed tab title held in my_tabName.
        /// </summary>
        public override string GetTabName()
        {
            return my_tabName;
        }

        public override string GetPrefix()
        {
            return my_prefix;
        }

        /// <summary>
        /// Adds only the ECG column, shifted by offset, to the caller's list.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_ECG + offset);
        }

        /// <summary>
        /// Every column allows multiselect.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Virtual signals are returned as given. Others are looked up in _enabledDlbjects by
        /// configID, and List.Find yields the type's default value when nothing matches.
        /// </summary>
        internal DaliObject GetSortedObject(DaliObject daliObject)
        {
            if (daliObject.isVirtual)
                return daliObject;

            return _enabledDlbjects.Find(x => x.configID == daliObject.configID);
        }

        /// <summary>
        /// Passes ports, comms, protocol and license limits to the form before filling its ECG
        /// tree. autoCheckNode is set only for the duration of FillECGTreeView and reset
        /// afterwards.
        /// </summary>
        internal void LoadFormOptions(frmExternalDALI externalForm, SelroTor mComm)
        {
            externalForm.InitializePortArray(_portsList);
            externalForm.InitializeComms(mComm);
            externalForm.InitializeInternalProtocol(this.internalProtocol);

            externalForm.InitializeLicense(this.maxECG, this._portsCount, this.maxPorts);
            externalForm.autoCheckNode = true;
            externalForm.FillECGTreeView();
            externalForm.autoCheckNode = false;
        }

        /// <summary>
        /// Removes the ECG at list position deletedECG.idx, then decrements idx of every later ECG
        /// so that idx keeps matching list position. For example, idx 0,1,2,3 with 1 deleted leaves
        /// 0,1,2. The method relies on idx equalling list position before the call, and signals
        /// that refer to ECGs by ecgIndex are not adjusted.
        /// </summary>
        internal void DeleteDevice(int portIndex, DaliECG deletedECG)
        {
            this._portsList[portIndex].ecgList.RemoveAt(deletedECG.idx);

            for (int i = 0; i < this._portsList[portIndex].ecgList.Count; i++)
            {
                if (this._portsList[portIndex].ecgList[i].idx > deletedECG.idx)
                {
                    DaliECG ecg = this._portsList[portIndex].ecgList[i];
                    ecg.idx--;
                    this._portsList[portIndex].ecgList[i] = ecg;
                }
            }
        }

        /// <summary>
        /// Only the index column is sorted as a number.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == this.COL_INDEX)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every value in every column is accepted with an empty message.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
