/*
 * Holds one PA configuration and converts it between four forms: project XML, read-only grid rows,
 * a binary XBL tree, and short text lines for reading, writing and receiving signal values.
 * ParseProtocolXML fills _linesList, occupConfig and _paObjects. MountUnitsArray then builds each
 * line's enabled indoor and outdoor unit lists. Those lists, together with _enabledPAObjects,
 * which is assigned from outside, feed CreateExternalXBLNode and the value-line builders, so both
 * must be ready before those run. GetXMLProtocol writes the same elements back. PopulateRow fills
 * grid cells in the column order fixed by the _COL constants and GetExternalCols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using QuameTix.Protocols.PA.Models;

namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// Implements the ExternalProtocol overrides for PA. Most of the work reads or writes the
    /// shared lists below, so changing how one method fills them affects the XML, grid, XBL and
    /// value-line paths alike.
    /// </summary>
    public class ExternalPA : ExternalProtocol
    {
        /// <summary>
        /// Stays null when the constructor is called with initializeForm false. It is replaced by a
        /// fresh form on every GetMyForm call.
        /// </summary>
        private frmExternalPA _myForm;

        // Columns Names
        private const int _COL_INDEX = 0;
        /// <summary>
        /// These positions must match both the order of the list returned by GetExternalCols and
        /// the order in which PopulateRow adds cells. SortByNumber switches on these constants
        /// directly.
        /// </summary>
        private const int _COL_UNIT = 1;
        private const int _COL_IU = 2;
        private const int _COL_OU = 3;
        private const int _COL_LINE = 4;

        /// <summary>
        /// Created once by InitializeDataColumns and handed out as the same instances by every
        /// GetExternalCols call.
        /// </summary>
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_unit;
        private DataGridViewColumn ch_iu;
        private DataGridViewColumn ch_ou;
        private DataGridViewColumn ch_line;

        public const int MAX_STRING_LENGTH = 128; //max length for the External Protocol Name and Address
        /// <summary>
        /// Master list of signal objects, in the order they are written to the Signals XML element
        /// and shown in the grid. GetSortedObject falls back to indexing it by configID, so a list
        /// position is expected to equal that object's configID.
        /// </summary>
        public List<PAObject> _paObjects;
        public List<PALine> _linesList;
        /// <summary>
        /// Incremented only by ParsePAObjectsFromXML. CreatePAObject adds objects without changing
        /// it, so it can differ from _paObjects.Count.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// Read from and written to the Lines XML element as it stands. Nothing here derives it
        /// from _linesList.Count.
        /// </summary>
        public int _linesCount;
        /// <summary>
        /// Subset of objects used by the XBL builders, GetSortedObject and
        /// ParseExternalChangeOfValue. No method here assigns it, so it must be set before those
        /// are called; a null list makes the XBL build fail inside its try block.
        /// </summary>
        public List<PAObject> _enabledPAObjects;
        public List<PAObject> _paObjectsForRestore;
        /// <summary>
        /// Assigned only by ParseProtocolXML. Its setpoints are held in the unit chosen by
        /// temperatureMode and converted to Celsius only when the XBL tree is built.
        /// </summary>
        public PAOccupancyConfig occupConfig;
        /// <summary>
        /// Stored as its integer value in XML. When it is FAHRENHEIT, the XBL tree gets an extra
        /// flag node and setpoints are converted.
        /// </summary>
        public PATemperatureMode temperatureMode;


        /// <summary>
        /// The COL_ properties only expose the private constants, so callers and SortByNumber
        /// always agree on the same positions.
        /// </summary>
        public int COL_INDEX
        {
            get
            {
                return _COL_INDEX;
            }
        }
        public int COL_UNIT
        {
            get
            {
                return _COL_UNIT;
            }
        }
        public int COL_IU
        {
            get
            {
                return _COL_IU;
            }
        }
        public int COL_OU
        {
            get
            {
                return _COL_OU;
            }
        }
        public int COL_LINE
        {
            get
            {
                return _COL_LINE;
            }
        }

        /// <summary>
        /// Matches the five columns in GetExternalCols. CheckThisRow treats indexes from 1 up to
        /// columnsCount - 1 as editable positions.
        /// </summary>
        public int columnsCount = 5;

        //VARIABLES FOR PRO READER
        private string _myTabName = "Panasonic"; //name of the file
        private string _myPrefix = "PA"; //prefix of the external Ids
        /// <summary>
        /// -1 means no limit. CheckPAParams skips the maxUnits checks at -1 and tests maxLines only
        /// for the value 1.
        /// </summary>
        public int maxObjects = -1; //max number of Objects of the protocol
        public int maxUnits = -1;
        public int maxLines = -1;



        /*
         * * * CONSTRUCTOR
         */
        public ExternalPA(bool initializeForm = true)
        {
            // Passing false skips form creation, so this instance can be used for parsing and
            // serialising without any UI.
            if (initializeForm)
            {
                _myForm = new frmExternalPA();
            }
            _paObjects = new List<PAObject>();
            _linesList = new List<PALine>();

            InitializeDataColumns();
        }

        public override Form GetMyForm()
        {
            // Always builds a new form and replaces the stored one, discarding any form created by
            // the constructor.
            _myForm = new frmExternalPA();
            return _myForm;
        }
        public override List<DataGridViewColumn> GetExternalCols()
        {
            // The list order is the column order, which the _COL constants and PopulateRow rely
            // on.
            return new List<DataGridViewColumn>()
            {
                ch_index, ch_unit, ch_iu, ch_ou, ch_line
            };
        }
        public void InitializeDataColumns()
        {
            // This single text cell is the template for all five columns. Only the index column is
            // read-only, hidden and typed as uint.
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            //COLUMN INDEX
            ch_index = new DataGridViewColumn
            {
                Name = Resources.ch_index,
                ReadOnly = true,
                Width = 55,
                ValueType = typeof(uint),
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = false,
                CellTemplate = cell,
                ToolTipText = Resources.ch_index_tooltip
            };

            //COLUMN UNIT
            ch_unit = new DataGridViewColumn
            {
                Name = Resources.ch_unit,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cell,
                ToolTipText = Resources.ch_unit_tooltip
            };

            //COLUMN IU
            ch_iu = new DataGridViewColumn
            {
                Name = Resources.ch_iu,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cell,
                ToolTipText = Resources.ch_iu_tooltip
            };

            //COLUMN OU
            ch_ou = new DataGridViewColumn
            {
                Name = Resources.ch_ou,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cell,
                ToolTipText = Resources.ch_ou_tooltip
            };

            //COLUMN Line
            ch_line = new DataGridViewColumn
            {
                Name = Resources.ch_line,
                Width = 95,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Visible = true,
                CellTemplate = cell,
                ToolTipText = Resources.ch_line_tooltip
            };
        }

        /*
         * * * CHECK EXCEL METHODS
         */
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // Accepts every row: the message is always empty and the result is always OK.
            errorMessage = "";
            return RowValidation.OK;
        }

        /*
         * * * XBL METHODS
         */
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            // On success messageError stays empty. On failure externalNode is null and a resource
            // message is returned.
            messageError = "";
            try
            {
                // Root node; child order is lines, then occupancy config, then the optional
                // temperature flag.
                externalNode = new XblNode(18, 0);

                // Both builders read _linesList, the enabled unit lists and _enabledPAObjects. Any
                // exception from them, such as a null occupConfig or _enabledPAObjects, lands in
                // the catch below.
                externalNode.Items.Add(CreateLinesXBLNode());
                externalNode.Items.Add(CreateOccConfigXBLNode());

                // The flag node is added only for Fahrenheit; Celsius configurations carry no
                // temperature node at all.
                if (temperatureMode == PATemperatureMode.FAHRENHEIT)
                {
                    var temperatureModeNode = new XblNode(3, 1, new byte[] { 1 });
                    externalNode.Items.Add(temperatureModeNode);
                }
                return true;
            }
            catch (Exception eConfig)
            {
                // The error is logged and converted into a false return, so callers never see the
                // exception.
                JalvirixLog.WriteError(eConfig);
                externalNode = null;
                messageError = QuameTix.Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Create the XBL node for the Occupancy Config
        /// </summary>
        /// <returns>XBL node for the Occupancy Config</returns>
        private XblElement CreateOccConfigXBLNode()
        {
            // Built from occupConfig: four float setpoints, then three one-byte flags, then
            // optional external-ID and conversion children.
            XblNode occConfigNode = new XblNode(2, 0);
            //NODO 1

            float internalOccCoolSetpoint = occupConfig.Occ_coolSetpoint;
            float internalOccHeatSetpoint = occupConfig.Occ_heatSetpoint;
            float internalUnoccCoolSetpoint = occupConfig.Unocc_coolSetpoint;
            float internalUnoccHeatSetpoint = occupConfig.Unocc_heatSetpoint;

            // Setpoints are always encoded in Celsius. For example, with a Fahrenheit mode, an
            // occupied cool setpoint of 77 is passed through ConvertFahrenheitToCelsius before its
            // bytes are taken.
            if (temperatureMode == PATemperatureMode.FAHRENHEIT)
            {
                internalOccCoolSetpoint = (float)JalvirixPA.ConvertFahrenheitToCelsius(internalOccCoolSetpoint);
                internalOccHeatSetpoint = (float)JalvirixPA.ConvertFahrenheitToCelsius(internalOccHeatSetpoint);
                internalUnoccCoolSetpoint = (float)JalvirixPA.ConvertFahrenheitToCelsius(internalUnoccCoolSetpoint);
                internalUnoccHeatSetpoint = (float)JalvirixPA.ConvertFahrenheitToCelsius(internalUnoccHeatSetpoint);
            }

            // GetBytes yields the platform's byte order and Reverse flips it, so on a
            // little-endian machine each 4-byte float is written most-significant byte first. The
            // same pattern is repeated for all four setpoints.
            byte[] data = BitConverter.GetBytes(internalOccCoolSetpoint);
            Array.Reverse(data);
            XblNode node1 = new XblNode(1, 4, data);
            occConfigNode.Items.Add(node1);

            data = BitConverter.GetBytes(internalOccHeatSetpoint);
            Array.Reverse(data);
            XblNode node2 = new XblNode(2, 4, data);
            occConfigNode.Items.Add(node2);

            data = BitConverter.GetBytes(internalUnoccCoolSetpoint);
            Array.Reverse(data);
            XblNode node3 = new XblNode(3, 4, data);
            occConfigNode.Items.Add(node3);

            data = BitConverter.GetBytes(internalUnoccHeatSetpoint);
            Array.Reverse(data);
            XblNode node4 = new XblNode(4, 4, data);
            occConfigNode.Items.Add(node4);

            // Each of the three flags is declared with length 1 and uses the bytes GetBytes
            // returns for the occupancy value.
            XblNode node5 = new XblNode(5, 1, BitConverter.GetBytes(occupConfig.ContCheck));
            occConfigNode.Items.Add(node5);

            XblNode node6 = new XblNode(6, 1, BitConverter.GetBytes(occupConfig.StandbyUnoc));
            occConfigNode.Items.Add(node6);

            XblNode node7 = new XblNode(7, 1, BitConverter.GetBytes(occupConfig.ForceStartup));
            occConfigNode.Items.Add(node7);
            
            // Nodes 8 and 9 are added only when the builders return non-null, which they do only
            // if at least one child node was produced.
            XblNode node8 = CreateOccupancyExternalIDsXBLNode();

            if (node8 != null)
            {
                occConfigNode.Items.Add(node8);
            }

            XblNode node9 = CreateOccupancyConversionsXBLNode();
            if (node9 != null)
            {
                occConfigNode.Items.Add(node9);
            }

            return occConfigNode;
        }

        private XblNode CreateOccupancyExternalIDsXBLNode()
        {
            // Occupancy signals are the status objects with no line (lineIdx -1). Sorting by
            // signalIndex puts the children in ascending signal order; OrderBy is stable, so ties
            // keep their list order.
            List<PAObject> occupConfigObjects = _enabledPAObjects.Where(x => x.lineIdx == -1 && x.isStatus).ToList();
            occupConfigObjects = occupConfigObjects.OrderBy(x => x.signalIndex).ToList();

            if (occupConfigObjects.Count == 0)
            {
                return null;
            }

            // Constructed without a length; children are appended inside the loop below.
            XblNode externalIdsNode = new XblNode(8);

            for (int j = 0; j < occupConfigObjects.Count; j++)
            {
                //Data for Node 8.x
                byte[] data = JalvirixBinaryOps.GetExternalIdBytes(occupConfigObjects[j].externalID, occupConfigObjects[j].useLinkTable);

                //Node tag for Node8.x
                int nodoTag = JalvirixPA.GetSignalNodeNumber(occupConfigObjects[j].signalIndex, true);

                //Check for existing tag; if repeated, update first node lenght and data

                bool repeatedTag = false;

                // The tag comes from GetSignalNodeNumber, so two signals can map to the same tag.
                // Only the first signal in sorted order gets a node, and later ones with that tag
                // are dropped.
                foreach (XblElement item in externalIdsNode.Items)
                {
                    if ((item as XblNode).tagId == nodoTag)
                    {
                        repeatedTag = true;
                        break;
                    }
                }
                if (!repeatedTag)
                {
                    XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                    externalIdsNode.Items.Add(node10);
                }

                // Runs once for every signal, including those whose tag was already present.
                XBLParser.UpdateNodeLenghtAndData(ref externalIdsNode);

            }
            if (externalIdsNode.Items.Count == 0)
            {
                return null;
            }
            return externalIdsNode;
        }

        private XblNode CreateOccupancyConversionsXBLNode()
        {
            List<PAObject> occupConfigObjects = _enabledPAObjects.Where(x => x.lineIdx == -1 && x.isStatus).ToList();
            occupConfigObjects = occupConfigObjects.OrderBy(x => x.signalIndex).ToList();

            if (occupConfigObjects.Count == 0)
            {
                return null;
            }

            XblNode conversionsNode = new XblNode(9);

            for (int j = 0; j < occupConfigObjects.Count; j++)
            {
                // Objects left at _CONVERSION_NOT_USED produce no child. ParsePAObjectsFromXML and
                // CreatePAObject both start objects at that value, so a child appears only for
                // objects whose conversionID was changed after creation.
                if (occupConfigObjects[j].conversionID != JalvirixConversion._CONVERSION_NOT_USED)
                {
                    //Data for Node 9.X
                    byte[] data = new byte[1];
                    // Keeps only the first byte GetBytes returns, which on a little-endian machine
                    // is the low byte; for example, a conversionID of 300 (0x012C) is written as
                    // 0x2C.
                    data[0] = BitConverter.GetBytes(occupConfigObjects[j].conversionID)[0];

                    //Node tag for Node9.X
                    int nodoTag = JalvirixPA.GetSignalNodeNumber(occupConfigObjects[j].signalIndex, true);

                    //Check for existing tag; if repeated, update first node lenght and data

                    bool repeatedTag = false;

                    foreach (XblElement item in conversionsNode.Items)
                    {
                        if ((item as XblNode).tagId == nodoTag)
                        {
                            repeatedTag = true;
                            break;
                        }
                    }
                    if (!repeatedTag)
                    {
                        XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                        conversionsNode.Items.Add(node10);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref conversionsNode);

                }
            }
            // Needed here because, unlike the external-ID list, every selected object may be
            // skipped by the _CONVERSION_NOT_USED test, leaving node 9 empty.
            if (conversionsNode.Items.Count == 0)
            {
                return null;
            }
            return conversionsNode;
        }

        private XblElement CreateLinesXBLNode()
        {
            XblNode linesNode = new XblNode(1);

            //Node 1.1
            List<PALine> enabledLines = _linesList.Where(x => x._enabledUnitList.Any(o => o.enabled) || (x._enabledOUUnits.Count > 0)).ToList();

            // Only lines with at least one enabled indoor unit or one enabled outdoor unit are
            // encoded. Both lists come from MountUnitsArray, so without that call every line is
            // dropped and the array has zero entries. Array positions follow enabledLines, not the
            // lines' idx values.
            XblArray lines = new XblArray(1, 0, null, true, enabledLines.Count);

            //For each line
            for (int i = 0; i < enabledLines.Count; i++)
            {
                // Each array entry is its own element list: an optional gateway address, then the
                // outdoor-unit node, then the indoor-unit node.
                lines.items[i] = new List<XblElement>();

                //Node 1.1.1
                byte[] gatewayAddress = JalvirixPA.GetGWAddressByte(enabledLines[i].gatewayLine);

                // A null gateway address leaves the node out of this entry rather than failing the
                // build.
                if (gatewayAddress != null)
                {
                    XblNode gatewayAddressNode = new XblNode(1, 2, gatewayAddress);
                    lines.items[i].Add(gatewayAddressNode);
                }

                // The outdoor units are added before the indoor units. Each indoor entry refers to
                // an outdoor unit by its position in _enabledOUUnits, which is the same order used
                // for the outdoor array.
                XblNode ouNode = CreateOUnitsXBLNode(enabledLines[i]);

                if (ouNode != null)
                {
                    lines.items[i].Add(ouNode);
                }

                XblNode iuNode = CreateIUnitsXBLNode(enabledLines[i]);

                if (iuNode != null)
                {
                    lines.items[i].Add(iuNode);
                }

                // Called once per filled entry, after all of that entry's children have been
                // added.
                XBLParser.UpdateArrayLenghtAndData(ref lines, i);
            }

            linesNode.Items.Add(lines);

            return linesNode;

        }

        private XblNode CreateIUnitsXBLNode(PALine paLine)
        {
            XblNode iuNode = new XblNode(3);

            // One array entry per enabled indoor unit in _enabledUnitList order.
            // CreateExternalAskValueLine and CreateExternalUpdateValueLine work out relative
            // indexes against this same list.
            XblArray iuArray = new XblArray(1, 0, null, true, paLine._enabledUnitList.Count);

            for (int i = 0; i < paLine._enabledUnitList.Count; i++)
            {
                iuArray.items[i] = new List<XblElement>();

                //type
                byte[] data = new byte[1];
                // Only the first byte of the integer unit type is stored, which is the low byte on
                // a little-endian machine.
                data[0] = BitConverter.GetBytes((int)paLine._enabledUnitList[i].type)[0];
                XblNode iuTypeNode = new XblNode(1, 1, data);

                iuArray.items[i].Add(iuTypeNode);

                //OU Index

                int auxIndex = paLine._enabledOUUnits.FindIndex(x => x.address == paLine._enabledUnitList[i].outdoorUnit);

                data = new byte[1];
                // The position of the unit's outdoor unit in _enabledOUUnits, matched by address.
                // If no match is found, FindIndex returns -1, and its first byte is 0xFF.
                data[0] = BitConverter.GetBytes(auxIndex)[0];
                XblNode ouIndexNode = new XblNode(2, 1, data);


                iuArray.items[i].Add(ouIndexNode);

                //IU Index
                XblNode iuIndexNode = new XblNode(
                    3, 2,
                    JalvirixPA.ConvertIUOUIndexesToRaw(paLine._enabledUnitList[i].indoorUnit, paLine._enabledUnitList[i].outdoorUnit));

                // The 2-byte raw index is built by ConvertIUOUIndexesToRaw from both the indoor
                // and outdoor unit numbers, not from the unit's position in the list.
                iuArray.items[i].Add(iuIndexNode);

                //isVirtual: At this point, there are no virtual units, but this parameter is mandatory as of now

                XblNode isVirtualNode = new XblNode(4, 1, new byte[1]);


                // A new byte[1] is zero-filled, so every unit is encoded as not virtual.
                iuArray.items[i].Add(isVirtualNode);

                //Node 1.2.3.Y.6
                XblNode iuExNode = CreateIUExternalIDsXBLNode(paLine.idx, i, paLine._enabledUnitList);

                // External IDs (node 5) and conversions (node 6) are matched by the unit's idx,
                // not by its array position i; i is only used to pick the unit out of the list.
                if (iuExNode != null)
                {
                    iuArray.items[i].Add(iuExNode);
                }

                XblNode iuConvNode = CreateIUConversionsXBLNode(paLine.idx, i, paLine._enabledUnitList);
                if (iuConvNode != null)
                {
                    iuArray.items[i].Add(iuConvNode);
                }

                XBLParser.UpdateArrayLenghtAndData(ref iuArray, i);
            }

            iuNode.Items.Add(iuArray);

            return iuNode;
        }

        private XblNode CreateOUnitsXBLNode(PALine paLine)
        {
            XblNode ouNode = new XblNode(2);

            // One entry per outdoor unit collected by MountUnitsArray for this line.
            XblArray ouArray = new XblArray(1, 0, null, true, paLine._enabledOUUnits.Count);

            for (int i = 0; i < paLine._enabledOUUnits.Count; i++)
            {
                ouArray.items[i] = new List<XblElement>();

                //Node 1.2.1.Y.1
                XblNode ouAddressNode = new XblNode(1, 1, JalvirixPA.GetOUXBLAddress(paLine._enabledOUUnits[i].address));
                // A 1-byte node holding the address as returned by GetOUXBLAddress.
                ouArray.items[i].Add(ouAddressNode);

                //Node 1.2.1.Y.5

                XblNode ouExNode = CreateOUExternalIDsXBLNode(paLine.idx, i, paLine._enabledOUUnits);

                if (ouExNode != null)
                {
                    ouArray.items[i].Add(ouExNode);
                }

                XblNode ouConvNode = CreateOUConversionsXBLNode(paLine.idx, i, paLine._enabledOUUnits);
                if (ouConvNode != null)
                {
                    ouArray.items[i].Add(ouConvNode);
                }

                XBLParser.UpdateArrayLenghtAndData(ref ouArray, i);
            }

            ouNode.Items.Add(ouArray);

            return ouNode;
        }

        private XblNode CreateIUConversionsXBLNode(int lineIdx, int unitIdx, List<PAUnit> _enabledUnitList)
        {
            //the order of the unsorted signals
            List<PAObject> signalsIU = _enabledPAObjects.Where
                (x => x.lineIdx == lineIdx && x.unitID == _enabledUnitList[unitIdx].idx && x.isStatus).ToList();

            //the order of the sorted signals
            signalsIU = signalsIU.OrderBy(x => x.signalIndex).ToList();

            // Matches status objects on this line whose unitID equals the unit's idx, sorted by
            // signalIndex, and encodes their conversions under node 6. Indoor units pass true to
            // GetSignalNodeNumber.
            XblNode convNode3XY = new XblNode(6);

            //For each signal
            for (int j = 0; j < signalsIU.Count; j++)
            {
                // Signals without a conversion are skipped, so a unit with no converted signals
                // gets no node 6.
                if (signalsIU[j].conversionID != JalvirixConversion._CONVERSION_NOT_USED)
                {

                    //Data for Node 1.2.3.Y.6.X
                    byte[] data = new byte[1];
                    data[0] = BitConverter.GetBytes(signalsIU[j].conversionID)[0];

                    //Node tag for Node 1.2.3.Y.6.X
                    int nodoTag = JalvirixPA.GetSignalNodeNumber(signalsIU[j].signalIndex, true);

                    //Check for existing tag; if repeated, update first node lenght and data

                    bool repeatedTag = false;

                    foreach (XblElement item in convNode3XY.Items)
                    {
                        if ((item as XblNode).tagId == nodoTag)
                        {
                            repeatedTag = true;
                            break;
                        }
                    }
                    if (!repeatedTag)
                    {
                        XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                        convNode3XY.Items.Add(node10);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref convNode3XY);
                }
            }

            // Returning null tells CreateIUnitsXBLNode to leave node 6 out of the entry.
            if (convNode3XY.Items.Count == 0)
            {
                return null;
            }
            return convNode3XY;
        }

        private XblNode CreateOUConversionsXBLNode(int lineIdx, int unitIdx, List<PA_OUUnit> _enabledOUUnits)
        {
            // Outdoor-unit signals are status objects with unitID -1 whose ouID equals the unit's
            // address. The lookup is by address, not by array position.
            List<PAObject> signalsOU = _enabledPAObjects.Where
                (x => x.lineIdx == lineIdx && x.unitID == -1
                    && x.ouID == _enabledOUUnits[unitIdx].address
                    && x.isStatus).ToList();

            //the order of the sorted signals
            signalsOU = signalsOU.OrderBy(x => x.signalIndex).ToList();

            // Node 3 of an outdoor entry. GetSignalNodeNumber is called with false for outdoor
            // units, so the same signalIndex can give a different tag than it would for an indoor
            // unit.
            XblNode convNode2XY = new XblNode(3);

            //For each signal
            for (int j = 0; j < signalsOU.Count; j++)
            {
                // As with indoor units, only objects whose conversionID was changed from
                // _CONVERSION_NOT_USED produce a child.
                if (signalsOU[j].conversionID != JalvirixConversion._CONVERSION_NOT_USED)
                {

                    //Data for Node 1.2.1.Y.5.X
                    byte[] data = new byte[1];
                    data[0] = BitConverter.GetBytes(signalsOU[j].conversionID)[0];

                    //Node tag for Node 1.2.1.Y.5.X
                    int nodoTag = JalvirixPA.GetSignalNodeNumber(signalsOU[j].signalIndex, false);

                    //Check for existing tag; if repeated, update first node lenght and data
                    bool repeatedTag = false;

                    foreach (XblElement item in convNode2XY.Items)
                    {
                        if ((item as XblNode).tagId == nodoTag)
                        {
                            repeatedTag = true;
                            break;
                        }
                    }
                    if (!repeatedTag)
                    {
                        XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                        convNode2XY.Items.Add(node10);
                    }

                    XBLParser.UpdateNodeLenghtAndData(ref convNode2XY);
                }
            }

            if (convNode2XY.Items.Count == 0)
            {
                return null;
            }
            return convNode2XY;
        }

        private XblNode CreateIUExternalIDsXBLNode(int lineIdx, int unitIdx, List<PAUnit> _enabledUnitList)
        {
            //the order of the unsorted signals
            List<PAObject> signalsIU = _enabledPAObjects.Where
                (x => x.lineIdx == lineIdx && x.unitID == _enabledUnitList[unitIdx].idx && x.isStatus).ToList();

            //the order of the sorted signals
            signalsIU = signalsIU.OrderBy(x => x.signalIndex).ToList();

            // An indoor unit with no matching status signals gets no external-ID node.
            if (signalsIU.Count == 0)
            {
                return null;
            }
            // Node 5 of an indoor entry. Each child holds the bytes from GetExternalIdBytes for
            // that signal's externalID and useLinkTable.
            XblNode node6xy = new XblNode(5);

            //For each signal
            for (int j = 0; j < signalsIU.Count; j++)
            {
                //Data for Node 1.2.3.Y.6.X
                byte[] data = JalvirixBinaryOps.GetExternalIdBytes(signalsIU[j].externalID, signalsIU[j].useLinkTable); 

                //Node tag for Node 1.2.3.Y.6.X
                int nodoTag = JalvirixPA.GetSignalNodeNumber(signalsIU[j].signalIndex, true);

                //Check for existing tag; if repeated, update first node lenght and data

                bool repeatedTag = false;

                foreach (XblElement item in node6xy.Items)
                {
                    if ((item as XblNode).tagId == nodoTag)
                    {
                        repeatedTag = true;
                        break;
                    }
                }
                if (!repeatedTag)
                {
                    XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                    node6xy.Items.Add(node10);
                }

                XBLParser.UpdateNodeLenghtAndData(ref node6xy);

            }
            if (node6xy.Items.Count == 0)
            {
                return null;
            }
            return node6xy;
        }

        private XblNode CreateOUExternalIDsXBLNode(int lineIdx, int unitIdx, List<PA_OUUnit> _enabledOUUnits)
        {
            // Uses the same selection as CreateOUConversionsXBLNode, so the two nodes describe the
            // same signals.
            List<PAObject> signalsOU = _enabledPAObjects.Where
                (x => x.lineIdx == lineIdx && x.unitID == -1
                    && x.ouID == _enabledOUUnits[unitIdx].address
                    && x.isStatus).ToList();

            //the order of the sorted signals
            signalsOU = signalsOU.OrderBy(x => x.signalIndex).ToList();

            if (signalsOU.Count == 0)
            {
                return null;
            }

            // Node 2 of an outdoor entry. It is returned only if at least one signal matched.
            XblNode node5xy = new XblNode(2);

            //For each signal
            for (int j = 0; j < signalsOU.Count; j++)
            {
                //Data for Node 1.2.1.Y.5.X
                byte[] data = JalvirixBinaryOps.GetExternalIdBytes(signalsOU[j].externalID, signalsOU[j].useLinkTable);

                //Node tag for Node 1.2.1.Y.5.X
                int nodoTag = JalvirixPA.GetSignalNodeNumber(signalsOU[j].signalIndex, false);

                //Check for existing tag; if repeated, update first node lenght and data
                bool repeatedTag = false;

                foreach (XblElement item in node5xy.Items)
                {
                    if ((item as XblNode).tagId == nodoTag)
                    {
                        repeatedTag = true;
                        break;
                    }
                }
                if (!repeatedTag)
                {
                    XblNode node10 = new XblNode((uint)nodoTag, (uint)data.Length, data);
                    node5xy.Items.Add(node10);
                }

                XBLParser.UpdateNodeLenghtAndData(ref node5xy);
            }

            if (node5xy.Items.Count == 0)
            {
                return null;
            }

            return node5xy;
        }

        #region PARSE XML
        /*
         * * * PARSE XML READER
         * * *
         */
        internal void ParseProtocolXML(XmlNode node)
        {
            //Node for Number of Lines
            _linesCount = Convert.ToInt32(node.SelectSingleNode("Lines").InnerText);

            // The element is optional: when TemperatureMode is missing, the default "0" is cast to
            // the enum.
            temperatureMode = (PATemperatureMode)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "TemperatureMode", "0"));


            //Read the list of Lines.
            XmlNode auxNode = node.SelectSingleNode("LinesList");
            // Lines are parsed with empty enabled-unit lists. MountUnitsArray has to run before
            // the XBL or value-line paths can use them.
            _linesList = ParseLinesFromXML(auxNode);

            auxNode = node.SelectSingleNode("OccupancyConfig");
            // The OccupancyConfig element is handed to the PAOccupancyConfig constructor as found,
            // even when it is missing.
            occupConfig = new PAOccupancyConfig(auxNode);

            //Node for Objects
            auxNode = node.SelectSingleNode("Signals");
            // Signals are appended to the existing _paObjects. That list is not cleared here, so
            // parsing twice into one instance accumulates objects and objectsCount.
            ParsePAObjectsFromXML(auxNode);
        }

        private void ParsePAObjectsFromXML(XmlNode auxNode)
        {
            // A missing Signals element leaves _paObjects and objectsCount unchanged.
            if (auxNode == null)
            {
                return;
            }
            foreach (XmlNode node in auxNode.SelectNodes("Signal"))
            {
                // Every child element read below is required: a missing one makes SelectSingleNode
                // return null, and the InnerText access then throws.
                PAObject newObject = new PAObject();

                newObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                newObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                newObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                newObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                // The conversion is not stored in XML, so it always starts unused after loading.
                newObject.conversionID = JalvirixConversion._CONVERSION_NOT_USED;
                newObject.unitID = Convert.ToInt16(node.SelectSingleNode("UnitIndex").InnerText);
                newObject.ouID = Convert.ToInt16(node.SelectSingleNode("OUIndex").InnerText);
                newObject.lineIdx = Convert.ToInt16(node.SelectSingleNode("LineIndex").InnerText);
                newObject.isStatus = Convert.ToBoolean(node.SelectSingleNode("IsStatus").InnerText);
                newObject.signalIndex = Convert.ToInt32(node.SelectSingleNode("SignalIndex").InnerText);
                newObject.signalSpecIndex = Convert.ToInt32(node.SelectSingleNode("SignalSpecIndex").InnerText);

                //VIRTUAL
                XmlNode specificNode = node.SelectSingleNode("Virtual");

                // The Virtual element is optional. When it is present, both its Status and Fixed
                // attributes are required.
                if (specificNode != null)
                {
                    newObject.isVirtual = Convert.ToBoolean(specificNode.Attributes["Status"].Value);
                    newObject.isFixed = Convert.ToBoolean(specificNode.Attributes["Fixed"].Value);
                }
                else
                {
                    newObject.isVirtual = false;
                    newObject.isFixed = false;
                }

                _paObjects.Add(newObject);


                objectsCount++;
            }
        }

        private List<PALine> ParseLinesFromXML(XmlNode auxNode)
        {
            List<PALine> auxLinesList = new List<PALine>();

            // The Index, Enabled and GatewayLine attributes are required. The serial and timing
            // values fall back to defaults when their elements are missing.
            foreach (XmlNode node in auxNode.SelectNodes("Line"))
            {
                PALine newLineObj = new PALine();

                newLineObj.gatewayLine = Convert.ToInt32(node.Attributes["GatewayLine"].Value);

                //Atributos
                newLineObj.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                newLineObj.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                // Defaults are parsed as text the same way as stored values. For example, a line
                // without a Baudrate element gets 9600 and one without CheckDataPeriod gets 30.
                newLineObj.baudrate = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "Baudrate", "9600"));
                newLineObj.dataBits = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "DataBits", "8"));
                newLineObj.parity = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "Parity", "8"));
                newLineObj.checkDataPeriod = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "CheckDataPeriod", "30"));
                newLineObj.dataRequestPollPeriod = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "DataReqPollPeriod", "15"));
                newLineObj.connConfirmSilenceInterval = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "ConfirmSilenceInterval", "20"));
                newLineObj.contProcessMaxInterval = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "ControlProcessInterval", "32"));

                XmlNode auxNode2 = node.SelectSingleNode("UnitsList");
                newLineObj.unitsList = ParseUnitsFromXML(auxNode2);

                // Left empty until MountUnitsArray fills them from unitsList.
                newLineObj._enabledUnitList = new List<PAUnit>();
                newLineObj._enabledOUUnits = new List<PA_OUUnit>();

                auxLinesList.Add(newLineObj);
            }

            return auxLinesList;
        }

        /// <summary>
        /// Mount the enabled Units array inside the Lines
        /// </summary>
        internal void MountUnitsArray()
        {
            // Rebuilds both enabled lists from scratch for every line. The indoor list keeps
            // unitsList order. The outdoor list has one entry per distinct outdoorUnit among
            // enabled units, in order of first appearance, skipping -1.
            for (int i = 0; i < _linesList.Count; i++)
            {
                PALine paLine = _linesList[i];
                paLine._enabledUnitList = new List<PAUnit>();
                paLine._enabledOUUnits = new List<PA_OUUnit>();

                foreach (PAUnit iUnit in _linesList[i].unitsList)
                {
                    // Disabled units are left out, so later positions in _enabledUnitList differ
                    // from positions in unitsList. GetRelativeIUIndex and
                    // ParseExternalChangeOfValue translate between the two.
                    if (iUnit.enabled)
                    {
                        paLine._enabledUnitList.Add(iUnit);
                    }
                }

                foreach(PAUnit unit in _linesList[i].unitsList)
                {
                    // For example, enabled units with outdoorUnit values 2, 0, 2 and -1 give
                    // outdoor entries with addresses 2 and 0, in that order.
                    if (unit.enabled && unit.outdoorUnit != -1)
                    {
                        if (_linesList[i]._enabledOUUnits.FindIndex(x => x.address == unit.outdoorUnit) == -1)
                        {
                            PA_OUUnit ouUnit = new PA_OUUnit();
                            ouUnit.address = unit.outdoorUnit;
                            paLine._enabledOUUnits.Add(ouUnit);
                        }
                    }
                }
                // The updated line is stored back into the list so the next readers see the new
                // enabled lists.
                _linesList[i] = paLine;//because I cannot add new enabledOUUnit to the structure
            }
        }

        private List<PAUnit> ParseUnitsFromXML(XmlNode xmlNode)
        {
            List<PAUnit> auxUnitList = new List<PAUnit>();
            // Every Unit attribute is required except CCAddress, which defaults to an empty
            // string.
            foreach (XmlNode node in xmlNode.SelectNodes("Unit"))
            {
                PAUnit newIU = new PAUnit();

                newIU.idx = Convert.ToInt32(node.Attributes["Index"].Value);
                newIU.enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                newIU.description = node.Attributes["Description"].Value;
                newIU.type = (PAUnitType)Convert.ToInt32(node.Attributes["Type"].Value);
                newIU.indoorUnit = Convert.ToInt32(node.Attributes["IndoorUnit"].Value);
                newIU.outdoorUnit = Convert.ToInt32(node.Attributes["OutdoorUnit"].Value);
                newIU.isMaster = Convert.ToBoolean(node.Attributes["IsMaster"].Value);
                newIU.ccAddress = JalvirixXML.GetAttributeWithDefault(node, "CCAddress", "");

                auxUnitList.Add(newIU);
            }
            return auxUnitList;
        }
        #endregion

        #region GET XML
        /*
   * * * GET PROTOCOL XML
   * * *
   */
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            //Number of Lines
            XmlElement linesCountNode = xDoc.CreateElement("Lines");
            // The elements are written in the same names ParseProtocolXML reads. That method looks
            // them up by name, so their order here does not matter for loading.
            linesCountNode.InnerText = _linesCount.ToString();
            node.AppendChild(linesCountNode);

            linesCountNode = xDoc.CreateElement("TemperatureMode");
            linesCountNode.InnerText = ((int)temperatureMode).ToString();
            node.AppendChild(linesCountNode);

            /*              
             *              LINES
             */

            XmlElement linesListNode = xDoc.CreateElement("LinesList");
            // All lines are written, enabled or not, each with its full unitsList.
            for (int i = 0; i < _linesList.Count; i++)
            {
                XmlElement lineNode = CreateLineXMLNode(i, xDoc);
                linesListNode.AppendChild(lineNode);
            }

            node.AppendChild(linesListNode);

            /*              
            *              OCCUP CONFIG
            */

            XmlElement occConfNode = occupConfig.ToXML(xDoc);
            // The occupancy element comes from occupConfig.ToXML, so a null occupConfig fails
            // here.
            node.AppendChild(occConfNode);

            /*              
              *              SIGNALS
              */

            XmlElement signalsNode = xDoc.CreateElement("Signals");
            // Signals are written in _paObjects order. Their conversionID is not written.
            for (int i = 0; i < _paObjects.Count; i++)
            {
                XmlElement objectNode = CreateObjectNode(i, xDoc);
                signalsNode.AppendChild(objectNode);
            }
            node.AppendChild(signalsNode);

            return node;
        }

        private XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement thisNode = xDoc.CreateElement("Signal");
            // The ID attribute repeats configID. ParsePAObjectsFromXML ignores it and reads
            // idxConfig instead.
            thisNode.SetAttribute("ID", _paObjects[i].configID.ToString());

            XmlElement thisField = xDoc.CreateElement("idxConfig");
            thisField.InnerText = _paObjects[i].configID.ToString();
            thisNode.AppendChild(thisField);

            thisField = xDoc.CreateElement("idxExternal");
            thisField.InnerText = _paObjects[i].externalID.ToString();
            thisNode.AppendChild(thisField);

            thisField = xDoc.CreateElement("IdxOperations");
            string conversionString = "";

            // Each entry is "index,flag", with flag 1 when the entry is inverted, and entries are
            // joined by ";". For example, operations (3, not inverted) and (7, inverted) give
            // "3,0;7,1". An empty list gives an empty string.
            for (int j = 0; j < _paObjects[i].operationIDs.Count; j++)
            {
                conversionString += _paObjects[i].operationIDs[j].ConversionIndex.ToString();

                if (_paObjects[i].operationIDs[j].IsInverted)
                {
                    conversionString += ",1";
                }
                else
                {
                    conversionString += ",0";
                }

                if (j != _paObjects[i].operationIDs.Count - 1)
                {
                    conversionString += ";";
                }
            }

            thisField.InnerText = conversionString;
            thisNode.AppendChild(thisField);

            thisField = xDoc.CreateElement("IdxFilters");
            conversionString = "";

            for (int j = 0; j < _paObjects[i].filterIDs.Count; j++)
            {
                conversionString += _paObjects[i].filterIDs[j].ConversionIndex.ToString();

                if (_paObjects[i].filterIDs[j].IsInverted)
                {
                    conversionString += ",1";
                }
                else
                {
                    conversionString += ",0";
                }

                if (j != _paObjects[i].filterIDs.Count - 1)
                {
                    conversionString += ";";
                }
            }

            thisField.InnerText = conversionString;
            thisNode.AppendChild(thisField);

            //============================================================================
            //Panasonic Units

            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "UnitIndex", _paObjects[i].unitID.ToString(), xDoc);
            // The numeric and boolean values are written with ToString. Booleans come out as
            // "True" or "False", which Convert.ToBoolean reads back.
            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "OUIndex", _paObjects[i].ouID.ToString(), xDoc);
            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "LineIndex", _paObjects[i].lineIdx.ToString(), xDoc);
            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "IsStatus", _paObjects[i].isStatus.ToString(), xDoc);
            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "SignalIndex", _paObjects[i].signalIndex.ToString(), xDoc);
            thisNode = JalvirixXML.CreateInnerTextElement(thisNode, "SignalSpecIndex", _paObjects[i].signalSpecIndex.ToString(), xDoc);

            // Always written, so a saved signal always has the Virtual element that
            // ParsePAObjectsFromXML treats as optional.
            thisField = xDoc.CreateElement("Virtual");
            thisField.SetAttribute("Status", _paObjects[i].isVirtual.ToString());
            thisField.SetAttribute("Fixed", _paObjects[i].isFixed.ToString());
            thisNode.AppendChild(thisField);


            return thisNode;
        }

        private XmlElement CreateLineXMLNode(int lineIndex, XmlDocument xDoc)
        {
            XmlElement lineNode = xDoc.CreateElement("Line");
            // Attributes and child elements mirror what ParseLinesFromXML reads back.
            lineNode.SetAttribute("Index", _linesList[lineIndex].idx.ToString());
            lineNode.SetAttribute("Enabled", _linesList[lineIndex].enabled.ToString());
            lineNode.SetAttribute("GatewayLine", _linesList[lineIndex].gatewayLine.ToString());
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "Baudrate", _linesList[lineIndex].baudrate.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "DataBits", _linesList[lineIndex].dataBits.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "Parity", _linesList[lineIndex].parity.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "CheckDataPeriod", _linesList[lineIndex].checkDataPeriod.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "DataReqPollPeriod", _linesList[lineIndex].dataRequestPollPeriod.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "ConfirmSilenceInterval", _linesList[lineIndex].connConfirmSilenceInterval.ToString(), xDoc);
            lineNode = JalvirixXML.CreateInnerTextElement(lineNode, "ControlProcessInterval", _linesList[lineIndex].contProcessMaxInterval.ToString(), xDoc);

            XmlElement unitsListNode = xDoc.CreateElement("UnitsList");
            for (int j = 0; j < _linesList[lineIndex].unitsList.Count; j++)
            {
                XmlElement unitNode = CreateUnitsXMLNode(_linesList[lineIndex].unitsList[j], xDoc);
                unitsListNode.AppendChild(unitNode);
            }
            lineNode.AppendChild(unitsListNode);

            return lineNode;
        }

        private XmlElement CreateUnitsXMLNode(PAUnit unit, XmlDocument xDoc)
        {
            XmlElement unitNode = xDoc.CreateElement("Unit");
            unitNode.SetAttribute("Index", unit.idx.ToString());
            unitNode.SetAttribute("Enabled", unit.enabled.ToString());
            unitNode.SetAttribute("Description", unit.description.ToString());
            unitNode.SetAttribute("Type", ((int)unit.type).ToString());
            unitNode.SetAttribute("IndoorUnit", unit.indoorUnit.ToString());
            unitNode.SetAttribute("OutdoorUnit", unit.outdoorUnit.ToString());
            unitNode.SetAttribute("IsMaster", unit.isMaster.ToString());

            // A null or empty address is written as an empty attribute, which ParseUnitsFromXML
            // reads back as an empty string.
            if (string.IsNullOrEmpty(unit.ccAddress))
            {
                unitNode.SetAttribute("CCAddress", "");
            }
            else
            {
                unitNode.SetAttribute("CCAddress", unit.ccAddress.ToString());
            }
            return unitNode;
        }
        #endregion
        /// <summary>
        /// Appends one object to _paObjects without checking configID for duplicates or keeping the
        /// list in configID order. Callers that insert in the middle must shift the following IDs
        /// themselves, for example with IncrementIdxConfig.
        /// </summary>
        public void CreatePAObject(int idxConfig, int idxExternal, int lineIdx, int unitIndex, int ouIndex,
            bool isVirtual, bool isFixed, bool isStatus, int signalIndex, int signalSpecIndex, int conversionID = -1, bool conversionInverted = false)
        {
            PAObject newObject = new PAObject();
            // Values above 32767 wrap when cast to short; for example, 40000 becomes -25536.
            newObject.configID = (short)idxConfig;
            newObject.externalID = (short)idxExternal;
            newObject.unitID = unitIndex;
            newObject.lineIdx = lineIdx;
            newObject.ouID = ouIndex;
            newObject.filterIDs = new List<ConversionId>();
            newObject.operationIDs = new List<ConversionId>();

            // The conversionID argument becomes a single entry in operationIDs, with its inversion
            // flag. It is not stored in the object's conversionID field.
            if (conversionID != -1)
            {
                ConversionId signalOperation = new ConversionId();
                signalOperation.ConversionIndex = (short)conversionID;
                signalOperation.IsInverted = conversionInverted;

                newObject.operationIDs.Add(signalOperation);
            }

            // As in XML parsing, the object's own conversionID always starts unused.
            newObject.conversionID = JalvirixConversion._CONVERSION_NOT_USED;

            newObject.isVirtual = isVirtual;
            newObject.isFixed = isFixed;
            newObject.isStatus = isStatus;
            newObject.signalIndex = signalIndex;
            newObject.signalSpecIndex = signalSpecIndex;

            _paObjects.Add(newObject);
        }
        /// <summary>
        /// Cells must be added in the same order as the columns from GetExternalCols, because a
        /// row's cells are positional. The index passed in is a position in _paObjects.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            //COL_INDEX
            PopulateCellConfigID(_paObjects[i], row);

            //COL_UNIT
            PopulateCellUnitName(_paObjects[i], row);

            //COL_IU
            PopulateCellIU(_paObjects[i], row);

            //COL_OU
            PopulateCellOU(_paObjects[i], row);

            //COL_LINE
            PopulateCellLine(_paObjects[i], row);
        }

        private void PopulateCellLine(PAObject pAObject, DataGridViewRow row)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            if (pAObject.lineIdx == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = "Line " + (pAObject.lineIdx + 1);
            }

            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        private void PopulateCellOU(PAObject pAObject, DataGridViewRow row)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // An outdoor-unit signal shows its own ouID plus 1. An indoor-unit signal shows its
            // unit's outdoorUnit plus 1, which requires lineIdx and unitID to be valid positions
            // in _linesList and unitsList.
            if (pAObject.ouID != -1)
            {
                cell.Value = (pAObject.ouID + 1).ToString();
            }
            else if (pAObject.unitID != -1)
            {
                cell.Value = (_linesList[pAObject.lineIdx].unitsList[pAObject.unitID].outdoorUnit + 1).ToString();
            }
            else
            {
                cell.Value = "-";
            }

            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        private void PopulateCellIU(PAObject pAObject, DataGridViewRow row)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // The short-circuit matters: when unitID is -1, the unitsList lookup is skipped and no
            // lineIdx is needed.
            if (pAObject.unitID == -1 ||
                    _linesList[pAObject.lineIdx].unitsList[pAObject.unitID].indoorUnit == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = (_linesList[pAObject.lineIdx].unitsList[pAObject.unitID].indoorUnit + 1).ToString();
            }

            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        private void PopulateCellUnitName(PAObject pAObject, DataGridViewRow row)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // The text includes the 1-based unit number and, when present, the description; for
            // example, unitID 2 with description "Hall" shows "Unit 3 - Hall".
            if (pAObject.unitID == -1)
            {
                cell.Value = "-";
            }
            else if (!string.IsNullOrEmpty(_linesList[pAObject.lineIdx].unitsList[pAObject.unitID].description))
            {
                cell.Value = "Unit " + (pAObject.unitID + 1) + " - " + _linesList[pAObject.lineIdx].unitsList[pAObject.unitID].description;
            }
            else
            {
                cell.Value = "Unit " + (pAObject.unitID + 1);
            }

            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        private void PopulateCellConfigID(PAObject pAObject, DataGridViewRow row)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            // The row header shows the raw configID and the hidden index cell shows it 1-based, so
            // configID 0 gives header "0" and cell "1".
            row.HeaderCell.Value = pAObject.configID.ToString();
            cell.Value = (pAObject.configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        /// <summary>
        /// External function to check the value of a cell before updating its value.
        /// </summary>
        /// <param name="dataGridViewRow">The row to check</param>
        /// <param name="indexChanged">The column index of the value changed</param>
        /// <param name="isCorrect">Indicates if the value entered is correct</param>
        /// <returns>The row to be checked (with the correct values)</returns>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // Reads the index cell and the changed cell but returns the same row object unchanged.
            // isCorrect is never modified.
            int configID = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);

            DataGridViewRow row = dataGridViewRow;

            if (indexChanged < columnsCount && indexChanged > 0)
            {
                if (dataGridViewRow.Cells[indexChanged].Value != null)
                {
                    string column = ((string)dataGridViewRow.Cells[indexChanged].Value);
                }
            }
            return row;
        }


        /// <summary>
        /// Returns true for every object.
        /// </summary>
        internal bool IsEnabledDevice(PAObject hiObject)
        {
            return true;
        }

        /// <summary>
        /// External method called when saving an Excel row
        /// </summary>
        /// <param name="tempDataRow">Row to save in paObjects</param>
        /// <param name="rowIndex">Current index of the row</param>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {

        }

        /// <summary>
        /// Method to know if the index-th paObject (Row) is writeable
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override bool GetWriteEnabled(int index)
        {
            // Returns false for command objects. For status objects it returns false only for
            // LineReady on an outdoor-unit object, or for UnitState on any other object, including
            // global ones with unitID and ouID both -1.
            bool isStatus = true;
            // An outdoor-unit object is one with no unit but a valid outdoor index.
            bool isOUState = (this._paObjects[index].unitID == -1 && this._paObjects[index].ouID != -1);

            if (this._paObjects[index].isStatus == false)
            {
                isStatus = false;
            }
            else if (isOUState)
            {
                // Outdoor-unit signal indexes are compared against PALineParams.
                switch (this._paObjects[index].signalIndex)
                {
                    case (int)PALineParams.LineReady: isStatus = false; break;
                    default: isStatus = true; break;
                }
            }
            else
            {
                // All remaining objects are compared against PALineSpecParams.
                switch (this._paObjects[index].signalIndex)
                {
                    case (int)PALineSpecParams.UnitState: isStatus = false; break;
                    default: isStatus = true; break;
                }
            }

            return isStatus;
        }

        /// <summary>
        /// Change the ConfigID of all the rows below the offset
        /// </summary>
        /// <param name="offset">The row where the position of new the row..</param>
        /// <param name="increment">Offset the current value</param>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            // Works on list positions, not configID values. For example, with 10 objects, offset 4
            // and increment 1, positions 5 to 9 each get configID + 1, and externalID is set to
            // the same new value.
            for (int i = offset + 1; i < _paObjects.Count; i++)
            {
                int auxConfigID = _paObjects[i].configID + increment;
                PAObject auxObj = new PAObject(_paObjects[i]);
                auxObj.configID = (short)auxConfigID;
                // Each changed object is replaced in the list by a copy instead of being edited in
                // place.
                auxObj.externalID = (short)auxConfigID;
                _paObjects[i] = auxObj;
            }
        }

        /// <summary>
        /// Create a new signal from the params of the excel row
        /// </summary>
        /// <param name="row">Excel row with the data for the signal</param>
        /// <param name="offsetColumn">Extra column in the row</param>
        /// <param name="offsetCfgId">Number of signals already in the paObjects</param>
        /// <param name="isError">Passed boolean will return if it was an errorous row</param>
        /// <returns>PAObject created from row params</returns>
        internal PAObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false)
        {
            // configID and externalID both come from offsetCfgId. The externalID is cast to short,
            // so large values wrap.
            PAObject tempObject = new PAObject
            {
                configID = offsetCfgId
            };

            tempObject.externalID = (short)tempObject.configID;
            // Filters and operations are both parsed from the second-to-last cell; only the second
            // flag passed to ConvertStringToConversion differs. A null value in that cell throws
            // at ToString.
            tempObject.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            tempObject.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            return tempObject;
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure, returning its message. The
        /// order is: line licence, units on the first line, units on all lines, then duplicate
        /// indoor indexes. It expects _linesList to hold at least one line.
        /// </summary>
        internal bool CheckPAParams(out string errorMessage)
        {
            //COMPROBAMOS LOS PARAMETROS PA
            if(maxLines == 1 && _linesList.Count > 1 && _linesList[1].enabled)
            {
                // With a one-line licence, having a second line fails only when that line is
                // enabled.
                errorMessage = Resources.license_maxLines;
                return false;
            }
            // This check counts only enabled units in _linesList[0] and uses the resource message.
            // The next check counts every line.
            if(_linesList[0].unitsList.Count(x => x.enabled == true) > maxUnits && maxUnits != -1){
                errorMessage = String.Format(Resources.license_maxUnits, maxUnits);
                return false;
            }

            // For example, with maxUnits 16, two lines with 10 enabled units each give 20 and fail
            // here even when the first line alone passed.
            int enabledPUnits = 0;
            foreach(PALine line in _linesList)
            {
                foreach (PAUnit unit in line.unitsList)
                {
                    if (unit.enabled)
                    {
                        enabledPUnits++;
                    }
                }
            }
            if(enabledPUnits > maxUnits && maxUnits != -1)
            {
                errorMessage = "Max Number of Panasonic Units reached. Max = " + maxUnits;
                return false;
            }

            foreach(PALine line in _linesList)
            {
                // Outdoor indexes 0 to 62 are checked, each line separately. Units on other
                // outdoor values, including -1, are not compared.
                for (int i = 0; i < 63; i++)
                {
                    // Groups the enabled units of one outdoor index by indoorUnit and keeps every
                    // member after the first. For example, two enabled units on outdoor 0 both
                    // with indoor 4 leave one unit here and fail the check.
                    List<PAUnit> repeatedUnits = line.unitsList.Where(x => x.enabled && x.outdoorUnit == i).ToList().GroupBy(s => s.indoorUnit)
                    .SelectMany(grp => grp.Skip(1)).ToList();

                    if (repeatedUnits.Count > 0)
                    {
                        errorMessage = "IU Index must be unique, Please, check the Units configuration";
                        return false;
                    }
                }
            }

            errorMessage = "";
            return true;
        }

        /// <summary>
        /// All the getters for the variables accessed from the Protocol reader*+
        /// </summary>
        /// <returns></returns>
        public override string GetTabName()
        {
            //name of the file
            return _myTabName;
        }

        public override string GetPrefix()
        {
            //prefix for the commands
            return _myPrefix;
        }

        /// <summary>
        /// Only the unit column is reported, shifted by the caller's offset; for example, offset 3
        /// adds 4.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_UNIT + offset);
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        internal PAObject GetSortedObject(int objConfigID)
        {
            // Prefers the enabled object with this configID. If there is none, it falls back to
            // the master list at position objConfigID, which must then be a valid index.
            if (_enabledPAObjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return _enabledPAObjects.Find(x => x.configID == objConfigID);
            }

            return _paObjects[objConfigID];
        }



        /// <summary>
        /// Load the saved options from the CSV and XML readers inside the program
        /// </summary>
        /// <param name="externalForm"></param>
        /// <param name="mComm"></param>
        internal void LoadFormOptions(frmExternalPA externalForm, SelroTor.V6CommObject mComm)
        {
            // The form gets a new list holding the lines, so adding or removing lines in the form
            // does not change _linesList.
            externalForm.InitializeLinesArray(_linesList.ToList());

            externalForm.InitializeComms(mComm);

            externalForm.InitializeLicense(maxLines, maxUnits);

            externalForm.InitializeOccConfig(occupConfig);

            // Both flags stay set while the tree view, occupancy parameters and global parameters
            // are filled, and are cleared after all three.
            externalForm.autoChangeTable = true;
            externalForm.loadingForm = true;

            externalForm.FillLinesTreeView();

            //Ocupanncy config fill
            externalForm.LoadOccupancyParams();

            externalForm.LoadGlobalParams(temperatureMode);

            externalForm.loadingForm = false;
            externalForm.autoChangeTable = false;
        }

        /// <summary>
        /// Return if the info in the column can be sorted by number
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override bool SortByNumber(int index)
        {
            switch (index)
            {
                case _COL_INDEX:
                case _COL_OU:
                case _COL_IU:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// External method to check the value of the cell
        /// </summary>
        /// <param name="columnIndex">The column of the cell</param>
        /// <param name="value">The new value.</param>
        /// <param name="errorMessage">The string to show to the user when an error ocurre</param>
        /// <param name="args"> List of args to compara the value, eg the xls value of the cell</param>
        /// <returns>The result of checking the value</returns>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            // Every value is accepted, with an empty message and an OK result.
            errorMessage = "";

            errorRow = RowValidation.OK;

            return true;
        }

        internal string CreateExternalAskValueLine(int objConfigID)
        {

            // The object comes from GetSortedObject using the configID stored at this position,
            // while lineIdx is read from the master list at the same position.
            PAObject pObj = GetSortedObject(_paObjects[objConfigID].configID);

            int auxIUIdx = -1;
            int auxOUIdx = -1;
            int lineIdx = _paObjects[objConfigID].lineIdx;

            // An indoor-unit object uses its relative position among the enabled indoor units. An
            // outdoor-unit object uses its position among the enabled outdoor units. Global
            // objects keep both at -1.
            if (pObj.unitID != -1)
            {
                auxIUIdx = JalvirixPA.GetRelativeIUIndex(pObj, _linesList[lineIdx]._enabledUnitList);
            }
            else if (pObj.ouID != -1)
            {
                auxOUIdx = JalvirixPA.GetRelativeOUIndex(pObj, _linesList[lineIdx]._enabledOUUnits);
            }


            // The ID is written in hexadecimal and padded to eight digits; for example, an ID of
            // 0x2085 becomes "00002085", and the line "1PA:00002085?".
            string data = JalvirixPA.ConstructPAExternalID(pObj, auxIUIdx, auxOUIdx, false).ToString("X");
            data = data.PadLeft(8, '0');

            return "1PA:" + data + "?";

        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            string data;

            // Unlike CreateExternalAskValueLine, this looks the object up by configID directly and
            // takes lineIdx from that object.
            PAObject pObj = GetSortedObject(objConfigID);

            int auxIUIdx = -1;
            int auxOUIdx = -1;
            int lineIdx = pObj.lineIdx;

            if (pObj.unitID != -1)
            {
                auxIUIdx = JalvirixPA.GetRelativeIUIndex(pObj, _linesList[lineIdx]._enabledUnitList);
            }
            else if (pObj.ouID != -1)
            {
                auxOUIdx = JalvirixPA.GetRelativeOUIndex(pObj, _linesList[lineIdx]._enabledOUUnits);
            }

            data = JalvirixPA.CreateSignalViewerLineNoPrefix(pObj, value, auxIUIdx, auxOUIdx);

            // An empty result from the line builder is passed through without the "1PA:" prefix,
            // so callers can test for an empty string.
            if (data == "")
            {
                return "";
            }

            return "1PA:" + data;
        }

        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, bool useReadDistinction = false)
        {
            // Expects a line of the form "prefix:HEX=value", with an optional ";" and more text
            // after the value. A line without "=" or ":" throws on the array indexing below.
            string[] splitAux = line.Split('=');

            string tag = splitAux[0].Split(':')[1];

            int externalId = int.Parse(tag, System.Globalization.NumberStyles.HexNumber);
            // The 16-bit ID is split into fields. For example, tag "2085" is 0x2085: global 0,
            // read 0, bit 13 set so it is an outdoor-unit signal, link 0, unit position (0x0085 &
            // 0x0FC0) >> 6 = 2, and signal 0x0085 & 0x003F = 5.
            bool isGlobal = ((externalId & 0x8000) >> 15) == 1;
            bool isRead = ((externalId & 0x4000) >> 14) == 1;
            bool isUnit = ((externalId & 0x2000) >> 13) == 0;
            int linkNumber = ((externalId & 0x1000) >> 12);
            int unitIndex = (externalId & 0x0FC0) >> 6;
            int signalIndex = externalId & 0x003F;

            // For indoor-unit signals, the position in the line's enabled list is translated to
            // the unit's idx, which is what objects store as unitID. A position beyond the list is
            // left unchanged.
            if (!isGlobal && unitIndex != -1 && isUnit && (_linesList[linkNumber]._enabledUnitList.Count > unitIndex))
            {
                unitIndex = _linesList[linkNumber]._enabledUnitList[unitIndex].idx;
            }
            else if (!isGlobal && unitIndex != -1 && !isUnit)
            {
                int auxOUCount = _linesList[linkNumber]._enabledOUUnits.Count;
            }

            PAObject paObject;

            // Global objects are matched by signal index only, with unit and outdoor both -1; the
            // line is not compared.
            if (isGlobal)
            {
                paObject = _enabledPAObjects.Find(x => x.unitID == -1 && x.ouID == -1 && x.signalIndex == signalIndex);
            }
            else if (isUnit)
            {
                // With read distinction on, a set read bit selects the non-status object for that
                // signal, and a clear bit selects the status object.
                if (useReadDistinction)
                {
                    paObject = _enabledPAObjects.Find(x => x.lineIdx == linkNumber &&
                    x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == !isRead);
                }
                else
                {
                    paObject = _enabledPAObjects.Find(x => x.lineIdx == linkNumber &&
                    x.unitID == unitIndex && x.signalIndex == signalIndex);
                }
            }
            else
            {
                // For outdoor-unit signals, the position is used to index _enabledOUUnits, and
                // objects are matched by that unit's address. A position beyond the list throws.
                int auxOUAddress = _linesList[linkNumber]._enabledOUUnits[unitIndex].address;
                paObject = _enabledPAObjects.Find(x => x.lineIdx == linkNumber &&
                    x.ouID == auxOUAddress && x.signalIndex == signalIndex);
            }

            // If no object matched, Find returns null and this line throws. id and value are only
            // written after a match is found.
            id = paObject.configID;

            // A payload of exactly "f" is reported as _CONVERSION_NOT_USED. Anything else is
            // parsed as a float up to the first ";", with invariant culture; for example, "21.5;x"
            // gives 21.5.
            if (splitAux[1] == "f")
            {
                value = JalvirixConversion._CONVERSION_NOT_USED;
            }
            else
            {
                string valueAux = splitAux[1].Split(';')[0];
                value = float.Parse(valueAux, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        internal int GetIdToInsert(int iuIndex, int ouIndex, int lineIdx)
        {
            // Objects with no line are inserted at configID 0.
            if(lineIdx == -1)
            {
                return 0;
            }

            if (ouIndex != -1)
            {
                var enabledObjects = _paObjects.Where(x => x.lineIdx < lineIdx ||
                                                            (x.lineIdx == lineIdx && x.unitID == -1 && x.ouID < ouIndex)).ToList();

                if (enabledObjects.Count > 0)
                {
                    var objectWithBiggestId = enabledObjects.OrderByDescending(x => x.configID).First();

                    return objectWithBiggestId.configID + 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (iuIndex != -1)
            {
                // For an indoor-unit insert, the preceding objects are those on earlier lines plus
                // any object on this line with a lower unitID. Line-level objects with unitID -1
                // count as preceding.
                var enabledObjects = _paObjects.Where(x => x.lineIdx < lineIdx ||
                                                            (x.lineIdx == lineIdx && x.unitID < iuIndex)).ToList();
                if (enabledObjects.Count > 0)
                {
                    var objectWithBiggestId = enabledObjects.OrderByDescending(x => x.configID).First();

                    return objectWithBiggestId.configID + 1;
                }
                else
                {
                    return 0;
                }
            }
            // Returns -1 when a line is given but both ouIndex and iuIndex are -1.
            return -1;
        }
    }
}
