/*
 * Keeps the list of ASCII signal objects for one internal protocol tab, together with its link
 * settings (media, command strings, serial and TCP parameters), and moves that data between
 * project XML, a binary XBL node tree, DataGridView rows and the settings form. XML comes in
 * through ParseProtocol, which fills the settings and then calls ParseASCIIObjects, and goes out
 * through GetXMLProtocol and CreateObjectNode. For binary output, CreateInternalXBLNode builds the
 * header nodes, then the serial or TCP block chosen by media, then one array element per entry of
 * _enabledAsciiObjects, which the caller must fill first. PopulateRow builds grid rows in the
 * COL_* order, and SaveThisRow reads edits back, turning the 1-based index shown in the grid into
 * the 0-based configID. Changes the grid must show are pushed out through the
 * UpdateObjectInDataGridView event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    class InternalASCII : InternalProtocol
    {
        /// <summary>
        /// GetMyForm replaces this with a fresh form on every call, so it holds the most recently
        /// handed-out form.
        /// </summary>
        private frmInternalASCII _myForm;
        /// <summary>
        /// Master list of every signal, enabled or not, from which XML output and grid rows are
        /// built. AutoASCIIString indexes it with the configID read from a row, and SaveThisRow
        /// indexes it with the row index, so both rely on list position matching configID.
        /// </summary>
        public List<ASCIIObject> _asciiObjects;
        /// <summary>
        /// Subset written to the binary XBL output; the constructor does not create it, so it must
        /// be assigned before CreateInternalXBLNode runs.
        /// </summary>
        public List<ASCIIObject> _enabledAsciiObjects;
        public List<ASCIIObject> _asciiObjectsForRestore;
        /// <summary>
        /// Incremented once for every object parsed from XML or from a v4 signals file; nothing
        /// here decrements or resets it.
        /// </summary>
        public int objectsCount;


        /// <summary>
        /// Column indices into a grid row, matching the order in which GetInternalCols and
        /// PopulateRow add cells; COL_CONFIGID keeps its default of 0. Methods that handle rows
        /// with extra leading columns add an offset to these.
        /// </summary>
        public int COL_CONFIGID;
        public int COL_ENABLED = 1;
        public int COL_DESCRIPTION = 2;
        public int COL_ASCIISTRING = 3;
        public int COL_READWRITE = 4;
        public int COL_SPONS = 5;
        public int COL_DIGITAL = 6;
        /// <summary>
        /// Returned unchanged by GetTabName and GetPrefix.
        /// </summary>
        private string _myTabName = "ASCII";
        private string _myPrefix = "AS";


        // Number of columns in data columns
        public int columnsCount = 7;

        //Internal protocol variables
        private DataGridViewColumn ch_configId, ch_active, ch_description, ch_asciiString, ch_rw, ch_spons, ch_digital;

        private const int MAX_ADDRESS_VALUE = 3000;
        /// <summary>
        /// Upper limit for the ASCII string: CheckProjectObjects rejects longer strings,
        /// PopulateRow caps cell input at it, and CreateSignalsNode passes it as the field size for
        /// each string.
        /// </summary>
        private const int MAX_ASCII_STRING = 32;
        /// <summary>
        /// Maximum input length for the description cell.
        /// </summary>
        private const int MAX_STRING_LENGTH = 200;

        /// <summary>
        /// Chooses the link block written to XBL: 1 skips the serial block, 0 skips the TCP block,
        /// and any other value keeps both.
        /// </summary>
        public int media;
        public bool customStrings;
        public bool answerRequired;
        public bool detectCOV;
        /// <summary>
        /// The command strings go to the XML, to the form's text boxes, and into XBL nodes 4 and 5
        /// through a conversion with sizes 3 and 3.
        /// </summary>
        public string writeCommand;
        public string readCommand;
        /// <summary>
        /// When true, CheckThisRow overwrites the string cell of each checked row with the value
        /// generated from its config id.
        /// </summary>
        public bool autoASCIIString;


        /// <summary>
        /// The serial fields feed CreateSerialConfigNode and the TCP fields feed
        /// CreateTCPConfigNode; formatExtra is only read from XML here.
        /// </summary>
        public int baudRate, parity, dataBits, stopBits, connectionType, tcpPort, keepAlive,formatExtra;

        public int maxObjects = -1; //Unlimited objects by default

        /// <summary>
        /// Raised by AutoASCIIString and UpdateASCIIString with a CellModification passed as the
        /// sender. It is invoked directly, so a handler must be attached before those methods run.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised from the string cell's options button with an ASCIIAutoEnumStruct (start 0,
        /// increment 1) passed as the sender.
        /// </summary>
        public event EventHandler AutoEnumASCIIString;

        /// <summary>
        /// Builds the form, an empty object list and the column definitions; the protocol settings
        /// stay at their field defaults unless defaultParams is true.
        /// </summary>
        public InternalASCII(bool defaultParams = false)
        {
            _myForm = new frmInternalASCII();
            _asciiObjects = new List<ASCIIObject>();


            InitializeDataColumns();
            if (defaultParams)
                SetDefaultParams();
        }

        /// <summary>
        /// Settings for a new protocol: media 0, answer required, change-of-value detection, '='
        /// and '?' commands, 9600 baud with 8 data bits, parity 0 and 1 stop bit, TCP port 502 and
        /// keep-alive 10. These are separate from the fallbacks ParseProtocol uses when XML
        /// elements are missing.
        /// </summary>
        private void SetDefaultParams()
        {
            media = 0;

            answerRequired = true;
            detectCOV = true;
            writeCommand = "=";
            readCommand = "?";

            baudRate = 9600;
            dataBits = 8;
            parity = 0;
            stopBits = 1;
            connectionType = 0;
            tcpPort = 502;
            keepAlive = 10;

        }

        /// <summary>
        /// Creates a new form on every call and stores it in _myForm, so earlier forms are not
        /// reused.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalASCII();
            return _myForm;
        }

        /// <summary>
        /// Returns the column objects built by InitializeDataColumns in the same order as the COL_*
        /// indices 0 to 6; reordering these Adds would misalign every index used to read row cells.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            List<DataGridViewColumn> outColumns = new List<DataGridViewColumn>();


            outColumns.Add(ch_configId);
            outColumns.Add(ch_active);
            outColumns.Add(ch_description);
            outColumns.Add(ch_asciiString);
            outColumns.Add(ch_rw);
            outColumns.Add(ch_spons);
            outColumns.Add(ch_digital);

            return outColumns;
        }

        /// <summary>
        /// Builds the seven column definitions once. Only the enabled column uses a checkbox column
        /// type; the others are plain columns with a text box cell template. Headers and tooltips
        /// come from resource strings, and the index column is read-only and typed as uint.
        /// </summary>
        public void InitializeDataColumns()
        {
            /***********************************************************************/
            // This section initializes columns to be shown in datatable /_data_table

            DataGridViewTextBoxCell cellTextBox = new DataGridViewTextBoxCell();
            DataGridViewImageCell cellImage = new DataGridViewImageCell();
            DataGridViewTextBoxCell cellNumRows = new DataGridViewTextBoxCell();
            DataGridViewButtonCell cellButton = new DataGridViewButtonCell();
            DataGridViewComboBoxCell cellComboBox = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell c_check = new DataGridViewCheckBoxCell();


            ch_configId = new DataGridViewColumn();
            ch_configId.Name = QuameTix.Properties.Resources.asc_col_index; ;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = cellTextBox;
            ch_configId.ToolTipText = QuameTix.Properties.Resources.asc_col_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = QuameTix.Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Visible = true;
            ch_active.Width = 50;
            ch_active.CellTemplate = c_check;
            ch_active.ToolTipText = QuameTix.Properties.Resources.asc_col_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = QuameTix.Properties.Resources.asc_col_desc;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = true;
            ch_description.CellTemplate = cellTextBox;
            ch_description.ToolTipText = QuameTix.Properties.Resources.asc_col_descTooltip;

            ch_asciiString = new DataGridViewColumn();
            ch_asciiString.Name = QuameTix.Properties.Resources.asc_col_ascString;
            ch_asciiString.Width = 130;
            ch_asciiString.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_asciiString.Visible = true;
            ch_asciiString.CellTemplate = cellTextBox;
            ch_asciiString.ToolTipText = QuameTix.Properties.Resources.asc_col_ascStringTooltip;


            ch_rw = new DataGridViewColumn();
            ch_rw.Name = QuameTix.Properties.Resources.asc_col_rw;
            ch_rw.Width = 60;
            ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_rw.Visible = true;
            ch_rw.CellTemplate = cellTextBox;
            ch_rw.ToolTipText = QuameTix.Properties.Resources.asc_col_rwTooltip;


            ch_spons = new DataGridViewColumn();
            ch_spons.Name = QuameTix.Properties.Resources.asc_col_spons;
            ch_spons.Width = 50;
            ch_spons.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_spons.Visible = true;
            ch_spons.CellTemplate = cellTextBox;
            ch_spons.ToolTipText = QuameTix.Properties.Resources.asc_col_sponsTooltip;

            ch_digital = new DataGridViewColumn();
            ch_digital.Name = QuameTix.Properties.Resources.asc_col_ad;
            ch_digital.Width = 80;
            ch_digital.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_digital.Visible = true;
            ch_digital.CellTemplate = cellTextBox;
            ch_digital.ToolTipText = QuameTix.Properties.Resources.asc_col_adTooltip;


            /***********************************************************************/
        }

        /// <summary>
        /// Checks an imported spreadsheet row column by column and returns at the first problem, so
        /// each row gets one result. The row must have exactly columnsCount cells, the index must
        /// parse as an int, enabled and spons must parse as bool, and read/write and digital must
        /// be '-' or text GetIndexFromString recognises. A string over MAX_ASCII_STRING bytes
        /// returns WARNING with a message straight away, so the read/write, spons and digital cells
        /// of that row are not checked.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int tempValue = 0;
            bool tempBoolValue = false;
            errorMessage = "";

            // A row with any other cell count is rejected before any cell is read.
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }

            if (!int.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out tempValue))
            {
                return RowValidation.ERROR;
            }

            if (!bool.TryParse(tempRow.Cells[COL_ENABLED].Value.ToString(), out tempBoolValue))
            {
                return RowValidation.ERROR;
            }


            if (!JalvirixUtils.CheckByteLength(tempRow.Cells[COL_ASCIISTRING].Value.ToString(), MAX_ASCII_STRING))
            {
                errorMessage = "The length of some text strings might change in order to adapt them to JalvirixBox MAPS format";
                return RowValidation.WARNING;
            }

            // '-' is accepted as an empty choice; any other text must map to an index other than
            // -1.
            if (!(tempRow.Cells[COL_READWRITE].Value.ToString() == "-"))
            {
                if (JalvirixASCII.GetIndexFromString(tempRow.Cells[COL_READWRITE].Value.ToString()) == -1)
                {
                    return RowValidation.ERROR;
                }
            }

            if (!bool.TryParse(tempRow.Cells[COL_SPONS].Value.ToString(), out tempBoolValue))
            {
                return RowValidation.ERROR;
            }

            if (!(tempRow.Cells[COL_DIGITAL].Value.ToString() == "-"))
            {
                if (JalvirixASCII.GetIndexFromString(tempRow.Cells[COL_DIGITAL].Value.ToString()) == -1)
                {
                    return RowValidation.ERROR;
                }
            }
            errorMessage = "";
            return RowValidation.OK;
        }


        /// <summary>
        /// Builds the protocol's binary node: header children with ids 1 to 5, then the serial node
        /// (id 6) and/or the TCP node (id 7) as chosen by media, then the signals node (id 8) when
        /// any object is enabled. The optional builders return null, and null parts are left out.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            XBLNode protocolNode = new XBLNode(14, 0, null, true);

            //Media
            byte[] data = new byte[1] { Convert.ToByte(media) };
            // Convert.ToByte turns a bool into 1 or 0, and throws if media lies outside 0 to 255.
            XBLNode nodeMedia = new XBLNode(1, 1, data, false);
            protocolNode.items.Add(nodeMedia);

            //Answer Required
            data = new byte[1] { Convert.ToByte(answerRequired) };
            XBLNode nodeAnswerRequired = new XBLNode(2, 1, data, false);
            protocolNode.items.Add(nodeAnswerRequired);

            //Detect COV
            data = new byte[1] { Convert.ToByte(detectCOV) };
            XBLNode nodeDetectCOV = new XBLNode(3, 1, data, false);
            protocolNode.items.Add(nodeDetectCOV);

            //Write Command
            data = XBLParser.ConvertStringToByteArrayNull(writeCommand, 3, 3);
            // The node length comes from the converted array rather than a constant, so it follows
            // whatever size the conversion returns.
            XBLNode nodeWriteCommand = new XBLNode(4, (uint)data.Length, data, false);
            protocolNode.items.Add(nodeWriteCommand);

            //Read Command
            data = XBLParser.ConvertStringToByteArrayNull(readCommand, 3, 3);
            XBLNode nodeReadCommand = new XBLNode(5, (uint)data.Length, data, false);
            protocolNode.items.Add(nodeReadCommand);


            // Serial is added before TCP; media 0 adds only the serial node and media 1 adds only
            // the TCP node.
            XBLNode tempConfigNode = CreateSerialConfigNode();
            if (tempConfigNode != null)
                protocolNode.items.Add(tempConfigNode);

            tempConfigNode = CreateTCPConfigNode();
            if(tempConfigNode != null)
                protocolNode.items.Add(tempConfigNode);
            
            XBLNode signalsNode = CreateSignalsNode();
            if (signalsNode != null)
                protocolNode.items.Add(signalsNode);

            // Runs after every child is added, so whatever it derives for the parent is based on
            // the complete set of children.
            XBLParser.UpdateNodeLenghtAndData(ref protocolNode);
            return protocolNode;
        }

        /// <summary>
        /// Returns null when media is 1. Otherwise builds the serial block: baud rate as a
        /// four-byte value passed through ReverseBytes, then data bits, parity, stop bits and
        /// connection type as one byte each.
        /// </summary>
        private XBLNode CreateSerialConfigNode()
        {
            if (media==1)
            {
                return null;
            }

            XBLNode nodeSerialConfig = new XBLNode(6, 0, null, true);
            //Element Baudrate
            XBLNode nodeBaudRate = new XBLNode(1, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudRate)), false);
            //Element dataBits
            byte[] data = new byte[1] { BitConverter.GetBytes(dataBits)[0] };
            // GetBytes(int)[0] keeps only the first byte, which is the low byte on a little-endian
            // host; values above 255 lose their upper bytes, so 257 becomes 1.
            XBLNode nodeDataBits = new XBLNode(2, 1, data, false);
            //Element parity
            data = new byte[1] { BitConverter.GetBytes(parity)[0] };
            XBLNode nodeParity = new XBLNode(3, 1, data, false);
            //Element stopBits
            data = new byte[1] { BitConverter.GetBytes(stopBits)[0] };
            XBLNode nodeStopBits = new XBLNode(4, 1, data, false);
            //Element Connection
            data = new byte[1] { BitConverter.GetBytes(connectionType)[0] };
            XBLNode nodeConnection = new XBLNode(5, 1, data, false);


            nodeSerialConfig.items.Add(nodeBaudRate);
            nodeSerialConfig.items.Add(nodeDataBits);
            nodeSerialConfig.items.Add(nodeParity);
            nodeSerialConfig.items.Add(nodeStopBits);
            nodeSerialConfig.items.Add(nodeConnection);

            XBLParser.UpdateNodeLenghtAndData(ref nodeSerialConfig);

            return nodeSerialConfig;
        }

        /// <summary>
        /// Returns null when media is 0. Otherwise writes the port and the keep-alive as two-byte
        /// values: each is cast to ushort, passed through ReverseBytes, and its first two bytes are
        /// copied, so only the lower 16 bits of a larger value survive.
        /// </summary>
        private XBLNode CreateTCPConfigNode()
        {
            if (media == 0)
                return null;

            XBLNode tcpNode = new XBLNode(7, 0, null, true);

            byte[] baudRateBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)tcpPort)), 0, baudRateBytes, 0, 2);
            XBLNode tcpPortNode = new XBLNode(1, (uint)baudRateBytes.Length, baudRateBytes, false);

            baudRateBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)keepAlive)), 0, baudRateBytes, 0, 2);
            XBLNode keepAliveNode = new XBLNode(2, (uint)baudRateBytes.Length, baudRateBytes, false);

            tcpNode.items.Add(tcpPortNode);
            tcpNode.items.Add(keepAliveNode);

            XBLParser.UpdateNodeLenghtAndData(ref tcpNode);

            return tcpNode;
        }


        /// <summary>
        /// Builds node 8 with one array element per enabled object, holding ids 1 to 7: the
        /// upper-cased string in a MAX_ASCII_STRING field, AD mode, spons flag, read/write mode,
        /// external id bytes, an optional conversion id and the config id. Returns null when no
        /// object is enabled, so the caller writes no signals node.
        /// </summary>
        private XBLNode CreateSignalsNode()
        {
            //Create the Signals node and all the array of objects
            XBLNode objectsNode = new XBLNode(8, 0, null, true);
            // The array is sized to the enabled count up front, and the loop fills each slot in
            // turn.
            XBLArray signalsArray = new XBLArray(1, 0, null, true, _enabledAsciiObjects.Count);

            for (int i = 0; i < _enabledAsciiObjects.Count; i++)
            {
                signalsArray.items[i] = new List<XBLElement>();

                // Strings are upper-cased only for encoding, so the list keeps the original case
                // while the binary output does not.
                byte[] data = XBLParser.ConvertStringToByteArrayNull(_enabledAsciiObjects[i].asciiString.ToUpper(), MAX_ASCII_STRING, MAX_ASCII_STRING);
                XBLNode asciiStringNode = new XBLNode(1, (uint)data.Length, data, false);
                signalsArray.items[i].Add(asciiStringNode);

                data = new byte[1];
                // Only the first byte of the enum value is copied, which is the low byte on a
                // little-endian host.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledAsciiObjects[i].adMode), 0, data, 0, 1);
                XBLNode adModeNode = new XBLNode(2, 1, data, false);
                signalsArray.items[i].Add(adModeNode);

                data = new byte[1];
                // GetBytes(bool) yields one byte: 1 for true, 0 for false.
                Buffer.BlockCopy(BitConverter.GetBytes(_enabledAsciiObjects[i].sponsEnabled), 0, data, 0, 1);
                XBLNode sponsEnabledNode = new XBLNode(3, 1, data, false);
                signalsArray.items[i].Add(sponsEnabledNode);



                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledAsciiObjects[i].rwMode), 0, data, 0, 1);
                XBLNode rwModeeNode = new XBLNode(4, (uint)data.Length, data, false);
                signalsArray.items[i].Add(rwModeeNode);

                // The id and the useLinkTable flag together decide these bytes, and the node
                // length follows whatever array comes back.
                data = JalvirixBinaryOps.GetExternalIdBytes(_enabledAsciiObjects[i].externalID, _enabledAsciiObjects[i].useLinkTable);
                XBLNode externalIdNode = new XBLNode(5, (uint)data.Length, data, false);
                signalsArray.items[i].Add(externalIdNode);

                //Conversion ID
                if (_enabledAsciiObjects[i].conversionID != 255)
                {
                    // A conversionID of 255 means the node is left out; objects built by
                    // CreateASCIIObject and ParseASCIIObjects always carry 255, so they take that
                    // path.
                    data = new byte[1];
                    data[0] = BitConverter.GetBytes(_enabledAsciiObjects[i].conversionID)[0];
                    XBLNode conversionIdNode = new XBLNode(6, 1, data, false);
                    signalsArray.items[i].Add(conversionIdNode);
                }

                //Idx Config is added last
                data = new byte[2];
                // Two bytes after ReverseBytes. When the first byte is zero, the second moves to
                // the front and the array is cut to one byte, so {0x00, 0x05} becomes {0x05} while
                // {0x01, 0x2C} stays two bytes long.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)(_enabledAsciiObjects[i].configID))), 0, data, 0, 2);
                if (data[0] == 0)
                {
                    data[0] = data[1];
                    Array.Resize(ref data, 1);
                }
                XBLNode configIDNode = new XBLNode(7, (uint)data.Length, data, false);
                signalsArray.items[i].Add(configIDNode);


                // Called once per element after all of its children are added, so element i is
                // finished before the next one is started.
                XBLParser.UpdateArrayLenghtAndData(ref signalsArray, i);
            }


            // Returning null instead of an empty node keeps an empty signals section out of the
            // output.
            if (_enabledAsciiObjects.Count > 0)
            {
                objectsNode.items.Add(signalsArray);
                return objectsNode;
            }
            else
                return null;
        }

 

        /// <summary>
        /// Appends a new object built from the arguments. A conversionID of -1 adds no operation;
        /// any other value becomes a single operation with the given inversion flag. The object's
        /// own conversionID is set to 255 in every case, the filter list starts empty, and the
        /// indices are narrowed to short.
        /// </summary>
        public void CreateASCIIObject(int idxConfig, int idxExternal, string description, bool enabled, string asciiString, ASCIIReadWrite rw, bool spons, ASCIIADMode adMode,
                                bool isFixed, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)

        {
            ASCIIObject objASCII = new ASCIIObject();

            objASCII.description = description;
            objASCII.configID = (short)idxConfig;
            objASCII.externalID = (short)idxExternal;

            objASCII.isEnabled = enabled;

            //Obj table
            objASCII.asciiString = asciiString;
            objASCII.rwMode = rw;
            objASCII.sponsEnabled = spons;

            objASCII.adMode = adMode;

            objASCII.operationIDs = new List<ConversionID>();
            objASCII.filterIDs = new List<ConversionID>();

            if (conversionID != -1)
            {
                ConversionID tmp = new ConversionID();
                tmp.id = (short)conversionID;
                tmp.isInverted = conversionInverted;
                objASCII.operationIDs.Add(tmp);
            }

            objASCII.conversionID = 255;

            objASCII.isFixed = isFixed;
            objASCII.isVirtual = isVirtual;
            objASCII.isGeneral = isGeneral;

            _asciiObjects.Add(objASCII);
        }

        /// <summary>
        /// Only the source name 'BACNET' is handled; any other name adds nothing.
        /// </summary>
        internal void ParseASCIIObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "BACNET")
                ParseObjectsFromBACProject(signalsFile);
        }

        /// <summary>
        /// Reads a tab-separated file in the system default encoding, skips the first four lines,
        /// and makes one object from each remaining line. It uses column 2 (a value starting with
        /// '999' makes the object fixed and virtual), 4 description, 6 string, 7 read/write, 8
        /// analog/digital, 9 spons and 10 enabled, where a flag is true if its text contains '1'.
        /// Both ids are the list count at that moment, so new objects are numbered after existing
        /// ones.
        /// </summary>
        private void ParseObjectsFromBACProject(string signalsFile)
        {
            string[] tempFile = File.ReadAllLines(signalsFile, Encoding.Default);

            int numLine = Convert.ToInt32(tempFile[2].Split('=')[1]);

            for (int i = 4; i < tempFile.Length; i++)
            {
                string[] elements = tempFile[i].Split('\t');
                string description = elements[4];
                string asciiString = elements[6];
                bool enabled = elements[10].Contains("1");
                bool spons = elements[9].Contains("1");

                //digital, rw, prio
                ASCIIReadWrite rw = JalvirixASCII.GetV4ReadWrite(elements[7]);
                ASCIIADMode ad = JalvirixASCII.GetV4AnalogDigital(elements[8]);

                // The string gets a 'D' prefix and is left-padded with zeros to four digits, so
                // '12' becomes 'D0012'; padding never shortens, so '12345' becomes 'D12345'.
                if(elements[2].StartsWith("999"))
                    CreateASCIIObject(_asciiObjects.Count, _asciiObjects.Count, description, enabled, "D"+asciiString.PadLeft(4, '0'),
                                       rw, spons, ad, true, true, false);
                else
                    CreateASCIIObject(_asciiObjects.Count, _asciiObjects.Count, description, enabled, "D" + asciiString.PadLeft(4, '0'),
                                       rw, spons, ad, false, false, false);
                objectsCount++;
            }

        }

        /// <summary>
        /// Loads the settings from the protocol's XML node, using the given fallback text for any
        /// missing element or attribute, and then loads the signals. FormatExtra is optional and
        /// falls back to 0. Objects are appended to the existing list, which is not cleared first.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            media = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "Media", "0"));
            answerRequired = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "AnswerRequired", "False"));
            customStrings = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "CustomStrings", "False"));
            detectCOV = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "DetectCOV", "False"));
            writeCommand = JalvirixXML.GetInnerTextWithDefault(node, "WriteCommand", "=");
            readCommand = JalvirixXML.GetInnerTextWithDefault(node, "ReadCommand", "?");
            autoASCIIString = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "AutoASCIIString", "False"));

            if (node.SelectSingleNode("FormatExtra") != null)
                formatExtra = Convert.ToInt32(node.SelectSingleNode("FormatExtra").InnerText);
            else
                formatExtra = 0;

            // Serial and TCP values are read from attributes of their own child elements.
            XmlNode serialConfig = node.SelectSingleNode("SerialConfig");
            baudRate = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialConfig, "Baudrate", "9600"));
            dataBits = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialConfig, "DataBits", "8"));
            parity = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialConfig, "Parity", "0"));
            stopBits = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialConfig, "StopBits", "0"));
            connectionType = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialConfig, "ConnType", "0"));

            XmlNode tcpConfig = node.SelectSingleNode("TCPConfig");
            tcpPort = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(tcpConfig, "Port", "9600"));
            keepAlive = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(tcpConfig, "KeepAlive", "8"));

            XmlNode signalsNodes = node.SelectSingleNode("Signals");
            ParseASCIIObjects(signalsNodes);
        }

        /// <summary>
        /// Appends one object for each Signal child. idxConfig, idxExternal, isEnabled, IdxFilters
        /// and IdxOperations are read without fallbacks, while the other fields use defaults. The
        /// Virtual element is optional: when present, its Status and Fixed attributes are read, and
        /// General only if it exists; otherwise isGeneral keeps the new object's default.
        /// </summary>
        internal void ParseASCIIObjects(XmlNode auxNode)
        {
            // A missing Signals section leaves the list untouched.
            if (auxNode == null)
                return;

            foreach (XmlNode signalNode in auxNode.SelectNodes("Signal"))
            {
                ASCIIObject tempObject = new ASCIIObject();
                tempObject.configID = Convert.ToInt16(signalNode.SelectSingleNode("idxConfig").InnerText);
                tempObject.externalID = Convert.ToInt16(signalNode.SelectSingleNode("idxExternal").InnerText);
                tempObject.isEnabled = Convert.ToBoolean(signalNode.SelectSingleNode("isEnabled").InnerText);
                tempObject.filterIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxFilters").InnerText);
                tempObject.operationIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxOperations").InnerText);
                tempObject.conversionID = 255; //Use to be necessary to check colours on table but this is no longer needed

                tempObject.description = JalvirixXML.GetInnerTextWithDefault(signalNode, "Description", "-");
                tempObject.asciiString = JalvirixXML.GetInnerTextWithDefault(signalNode, "ASCIIString", "-");
                // Read/write and AD modes are stored as integers and cast straight to their enums.
                tempObject.rwMode = (ASCIIReadWrite)Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "ReadWrite", "0"));
                tempObject.adMode = (ASCIIADMode)Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "ADMode", "0"));
                tempObject.sponsEnabled = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(signalNode, "SponsEnabled", "False"));

                XmlNode tempNode = signalNode.SelectSingleNode("Virtual");
                if (tempNode != null)
                {
                    tempObject.isVirtual = Convert.ToBoolean(tempNode.Attributes["Status"].Value);
                    tempObject.isFixed = Convert.ToBoolean(tempNode.Attributes["Fixed"].Value);

                    if (tempNode.Attributes["General"] != null)
                        tempObject.isGeneral = Convert.ToBoolean(tempNode.Attributes["General"].Value);
                }
                else
                {
                    tempObject.isVirtual = false;
                    tempObject.isFixed = false;
                }
                _asciiObjects.Add(tempObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Appends the settings and every object, enabled or not, under the given node using the
        /// element and attribute names ParseProtocol reads, and returns that same node.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            //Media
            XmlElement entry = xDoc.CreateElement("Media");
            entry.InnerText = media.ToString();
            node.AppendChild(entry);


            //AnswerRequired
            entry = xDoc.CreateElement("AnswerRequired");
            entry.InnerText = answerRequired.ToString();
            node.AppendChild(entry);


            //CustomConfigStrings
            entry = xDoc.CreateElement("CustomStrings");
            entry.InnerText = customStrings.ToString();
            node.AppendChild(entry);

            //DetectCOV
            entry = xDoc.CreateElement("DetectCOV");
            entry.InnerText = detectCOV.ToString();
            node.AppendChild(entry);

            //WriteCommand
            entry = xDoc.CreateElement("WriteCommand");
            entry.InnerText = writeCommand.ToString();
            node.AppendChild(entry);

            //ReadCommand
            entry = xDoc.CreateElement("ReadCommand");
            entry.InnerText = readCommand.ToString();
            node.AppendChild(entry);

            //AutoASCIIString
            entry = xDoc.CreateElement("AutoASCIIString");
            entry.InnerText = autoASCIIString.ToString();
            node.AppendChild(entry);

            //SerialConfig
            entry = xDoc.CreateElement("SerialConfig");
            entry.SetAttribute("Baudrate", baudRate.ToString());
            entry.SetAttribute("DataBits", dataBits.ToString());
            entry.SetAttribute("Parity", parity.ToString());
            entry.SetAttribute("StopBits", stopBits.ToString());
            entry.SetAttribute("ConnType", connectionType.ToString());
            node.AppendChild(entry);


            //TCPConfig
            entry = xDoc.CreateElement("TCPConfig");
            entry.SetAttribute("Port", tcpPort.ToString());
            entry.SetAttribute("KeepAlive", keepAlive.ToString());
            node.AppendChild(entry);


            //Objects
            entry = xDoc.CreateElement("Signals");
            // Objects are written in list order.
            for (int i = 0; i < _asciiObjects.Count; i++)
            {
                XmlElement tempObjectNode = CreateObjectNode(i, xDoc);
                entry.AppendChild(tempObjectNode);
            }
            node.AppendChild(entry);

            return node;
        }

        /// <summary>
        /// Builds one Signal element for the object at list position i; its config id is also set
        /// as the ID attribute.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {

            XmlElement objAux = xDoc.CreateElement("Signal");
            objAux.SetAttribute("ID", _asciiObjects[i].configID.ToString());
            XmlElement entry = xDoc.CreateElement("isEnabled");
            entry.InnerText = _asciiObjects[i].isEnabled.ToString();
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("idxConfig");
            entry.InnerText = _asciiObjects[i].configID.ToString();
            objAux.AppendChild(entry);


            entry = xDoc.CreateElement("idxExternal");
            entry.InnerText = _asciiObjects[i].configID.ToString();
            objAux.AppendChild(entry);

            // Operations and filters are flattened to 'id,flag' pairs joined by ';', with flag 1
            // meaning inverted. For example, ids 3 (inverted) and 7 give '3,1;7,0', and an empty
            // list gives an empty string.
            entry = xDoc.CreateElement("IdxOperations");
            string finalString = "";
            for (int j = 0; j < _asciiObjects[i].operationIDs.Count; j++)
            {
                finalString += _asciiObjects[i].operationIDs[j].id.ToString();
                if (_asciiObjects[i].operationIDs[j].isInverted == true)
                    finalString += ",1";
                else
                    finalString += ",0";

                // The separator goes only between pairs, never after the last one.
                if (j != _asciiObjects[i].operationIDs.Count - 1)
                    finalString += ";";
            }
            entry.InnerText = finalString;
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("IdxFilters");
            finalString = "";
            for (int j = 0; j < _asciiObjects[i].filterIDs.Count; j++)
            {
                finalString += _asciiObjects[i].filterIDs[j].id.ToString();
                if (_asciiObjects[i].filterIDs[j].isInverted == true)
                    finalString += ",1";
                else
                    finalString += ",0";

                if (j != _asciiObjects[i].filterIDs.Count - 1)
                    finalString += ";";
            }
            entry.InnerText = finalString;
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("Description");
            entry.InnerText = _asciiObjects[i].description;
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("ASCIIString");
            entry.InnerText = _asciiObjects[i].asciiString;
            objAux.AppendChild(entry);


            entry = xDoc.CreateElement("ReadWrite");
            // Enums are written as their integer values, which ParseASCIIObjects casts back.
            entry.InnerText = ((int)_asciiObjects[i].rwMode).ToString();
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("ADMode");
            entry.InnerText = ((int)_asciiObjects[i].adMode).ToString();
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("SponsEnabled");
            entry.InnerText = _asciiObjects[i].sponsEnabled.ToString();
            objAux.AppendChild(entry);

            entry = xDoc.CreateElement("Virtual");
            entry.SetAttribute("Status", _asciiObjects[i].isVirtual.ToString());
            entry.SetAttribute("Fixed", _asciiObjects[i].isFixed.ToString());
            entry.SetAttribute("General", _asciiObjects[i].isGeneral.ToString());
            objAux.AppendChild(entry);


            return objAux;
        }

        /// <summary>
        /// Copies an edited grid row back into the object at rowIndex. The index column shows
        /// configID + 1, so a cell showing '5' stores configID 4, and externalID is kept equal to
        /// it. Read/write and digital text become enum values through GetIndexFromString.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            ASCIIObject objASCII = _asciiObjects[rowIndex];

            objASCII.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1); //Convert to 0 too
            objASCII.externalID = (short)objASCII.configID;
            objASCII.isEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value.ToString());

            objASCII.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            objASCII.asciiString = tempDataRow.Cells[COL_ASCIISTRING].Value.ToString();

            objASCII.rwMode = (ASCIIReadWrite)JalvirixASCII.GetIndexFromString(tempDataRow.Cells[COL_READWRITE].Value.ToString());
            objASCII.adMode = (ASCIIADMode)JalvirixASCII.GetIndexFromString(tempDataRow.Cells[COL_DIGITAL].Value.ToString());
            objASCII.sponsEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_SPONS].Value);


            _asciiObjects[rowIndex] = objASCII;
        }


        /// <summary>
        /// Builds the cells of one grid row for the object at list position i, in COL_* order so
        /// that later index-based reads line up. The header shows the 0-based configID and the
        /// first cell shows it plus one, so configID 0 appears as '1'. The description is read-only
        /// for fixed objects, and both combos are always read-only with the drop-down hidden.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            DataGridViewCell cell_eachRow = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cell_textbox = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell cell_checkbox = new DataGridViewCheckBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();

            row.HeaderCell.Value = _asciiObjects[i].configID.ToString();
            cell_eachRow.Value = (_asciiObjects[i].configID + 1).ToString();
            cell_eachRow.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell_eachRow);
            cell_eachRow.ReadOnly = true;

            cell_checkbox = new DataGridViewCheckBoxCell();
            cell_checkbox.Value = _asciiObjects[i].isEnabled;
            cell_checkbox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell_checkbox);

            cell_textbox = new DataGridViewTextBoxCell();
            cell_textbox.Value = _asciiObjects[i].description.ToString();
            cell_textbox.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cell_textbox);


            if (_asciiObjects[i].isFixed)
            {
                cell_textbox.ReadOnly = true;
            }

            // The click lambda captures this cell variable, so it sets Tag on the button that was
            // clicked, then raises AutoEnumASCIIString with start 0 and increment 1.
            cellOptionsButton = new DataGridViewOptionsButtonCell
            {
                ButtonClickHandler = (o, e) => {
                    cellOptionsButton.Tag = true;
                    AutoEnumASCIIString(new ASCIIAutoEnumStruct {increment = 1, startIndex = 0 }, e);
                }
            };
            cellOptionsButton.Value = _asciiObjects[i].asciiString.ToString();
            cellOptionsButton.MaxInputLength = MAX_ASCII_STRING;
            row.Cells.Add(cellOptionsButton);

            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            // The helper returns the combo to use, and its result replaces the local before
            // styling.
            cellCombo = JalvirixASCII.AddRWModeToCombo(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixASCII.GetRWStringFromIndex(_asciiObjects[i].rwMode);
            row.Cells.Add(cellCombo);
            cellCombo.ReadOnly = true;

            cell_checkbox = new DataGridViewCheckBoxCell();
            cell_checkbox.Value = _asciiObjects[i].sponsEnabled;
            cell_checkbox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell_checkbox);

            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 100;
            cellCombo = JalvirixASCII.AddASCIIADToCombo(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixASCII.ConvertADToString(_asciiObjects[i].adMode);
            row.Cells.Add(cellCombo);
            cellCombo.ReadOnly = true;
        }

        /// <summary>
        /// Makes the index cell read-only and the enabled cell editable. When autoASCIIString is
        /// on, it also replaces the string cell with the value generated from the row's 0-based
        /// config id. It returns the same row object and leaves isCorrect unchanged.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow currentRow = oldDataRow;

            int correctConfigID = (Convert.ToInt32(currentRow.Cells[COL_CONFIGID].Value.ToString()) - 1); //Convert to 0 too
            currentRow.Cells[COL_CONFIGID].ReadOnly = true;

            currentRow.Cells[COL_ENABLED].ReadOnly = false;

            if ((indexChanged > 0) && (indexChanged < columnsCount))
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    string tempValue = oldDataRow.Cells[indexChanged].Value.ToString();
                }
            }

            if (autoASCIIString)
            {
                currentRow.Cells[COL_ASCIISTRING].Value = JalvirixASCII.GetAutoASCIIString(correctConfigID);
            }
            return oldDataRow;
        }

        /// <summary>
        /// On the first failure, sets firstError to the object's configID and returns a message;
        /// returns '0' when the string passes. Characters are checked before length, so a
        /// 40-character string containing a code of 256 or more reports the character error. Codes
        /// 0 to 255 pass, so Latin-1 characters such as accented letters are accepted.
        /// </summary>
        internal string CheckProjectObjects(ASCIIObject checkObject, ref int firstError)
        {

            string inputString = checkObject.asciiString;
            for (int i = 0; i < inputString.Length; i++)
            {
                if (inputString[i] >= 256)
                {
                    firstError = checkObject.configID;
                    return "ASCII String contains non valid characters";
                }
            }

            if (checkObject.asciiString.Length > MAX_ASCII_STRING)
            {
                firstError = checkObject.configID;
                return "ASCII String is too long";
            }

            return "0";
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        internal bool CheckMBSParams()
        {
            return true;
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            //It is allowed to multieddit all  the columns
            return true;

        }



        /// <summary>
        /// Adds increment to configID and externalID of every object after position offset, leaving
        /// offset and earlier objects alone. For example, with five objects whose ids equal their
        /// positions, offset 2 and increment 1, the objects at positions 3 and 4 move from ids 3
        /// and 4 to 4 and 5.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _asciiObjects.Count; i++)
            {
                int newIdx = _asciiObjects[i].configID + 1 * increment;
                ASCIIObject tempObject = _asciiObjects[i];
                tempObject.configID = (short)(newIdx);
                tempObject.externalID = (short)(newIdx);
                _asciiObjects[i] = tempObject;
            }
        }

        /// <summary>
        /// Builds a new object from a row whose cells may start offsetColumn columns after the
        /// COL_* indices; the config id comes from offsetCfgId, not from the row. isError marks the
        /// object fixed and virtual, and both conversion lists start empty.
        /// </summary>
        internal ASCIIObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isGeneral = false)
        {
            ASCIIObject itemASCII = new ASCIIObject();
            itemASCII.configID = (short)offsetCfgId;
            itemASCII.externalID = (short)itemASCII.configID;
            itemASCII.isEnabled = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            itemASCII.rwMode = (ASCIIReadWrite)JalvirixASCII.GetIndexFromString(row.Cells[COL_READWRITE + offsetColumn].Value.ToString());
            itemASCII.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            itemASCII.adMode = (ASCIIADMode)JalvirixASCII.GetIndexFromString(row.Cells[COL_DIGITAL + offsetColumn].Value.ToString());
            itemASCII.sponsEnabled = Convert.ToBoolean(row.Cells[COL_SPONS + offsetColumn].Value);

            itemASCII.asciiString = row.Cells[COL_ASCIISTRING + offsetColumn].Value.ToString();
            itemASCII.rwMode = (ASCIIReadWrite)JalvirixASCII.GetIndexFromString(row.Cells[COL_READWRITE + offsetColumn].Value.ToString());

            itemASCII.filterIDs = new List<ConversionID>();
            itemASCII.operationIDs = new List<ConversionID>();

            if (isError)
            {
                itemASCII.isFixed = true;
                itemASCII.isVirtual = true;
            }
            else
            {
                itemASCII.isFixed = false;
                itemASCII.isVirtual = false;
            }

            itemASCII.isGeneral = isGeneral;

            return itemASCII;
        }

        /// <summary>
        /// Returns an MBSObject with cfgID as both ids and fixed values: enabled, unsigned format,
        /// address 0, bit -1, 16 bits, read/write, no conversions and conversionID 255.
        /// </summary>
        internal MBSObject ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF)
        {
            MBSObject itemMBS = new MBSObject();

            itemMBS.configID = (short)cfgID;
            itemMBS.externalID = itemMBS.configID;

            itemMBS.description = "";
            itemMBS.isGeneral = false;
            itemMBS.isFixed = false;
            itemMBS.isVirtual = false;
            itemMBS.isEnabled = true;


            itemMBS.format = MBMObjectType.UNSIGNED;
            itemMBS.address = 0;
            itemMBS.bit = -1;
            itemMBS.lenbits = 16;
            itemMBS.readWrite = MBSReadWrite.READWRITE;

            itemMBS.filterIDs = new List<ConversionID>();
            itemMBS.operationIDs = new List<ConversionID>();
            itemMBS.conversionID = 255;


            return itemMBS;
        }

        internal void UpdateMBSParametersFromXBL(XBLNode mbsXBL)
        {
        }

        /// <summary>
        /// True only for READ_WRITE and WRITE; any other mode gives false.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_asciiObjects[index].rwMode == ASCIIReadWrite.READ_WRITE || _asciiObjects[index].rwMode == ASCIIReadWrite.WRITE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the column indices shown in a summary view, each shifted by offset.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_READWRITE + offset);
            visibleCols.Add(COL_DIGITAL + offset);
            visibleCols.Add(COL_SPONS + offset);
            visibleCols.Add(COL_ASCIISTRING + offset);
            visibleCols.Add(COL_READWRITE + offset);
        }

        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Renumbers the selected string cells as 'D' plus a four-digit counter, returning false
        /// before any change if a selected cell lies outside the string column. Cells are sorted by
        /// row, so numbering follows display order rather than selection order: start 10 and
        /// increment 5 over three rows give D0010, D0015 and D0020. Each object is found from the
        /// row's 1-based index cell minus one, updated in the list, and reported through
        /// UpdateObjectInDataGridView with objIndex -1 and the row index.
        /// </summary>
        internal bool AutoASCIIString(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            //Use LINQ to sort cells by row
            List<DataGridViewCell> selectedCell = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_ASCIISTRING + colOffset)
                {
                    return false; //This can not be performed on other columns than ASCII
                }
                selectedCell.Add(cell);
            }
            selectedCell = selectedCell.OrderBy(x => x.RowIndex).ToList();

            int newIncrement = startIndex;
            for (int i = 0; i < selectedCell.Count; i++)
            {
                int cfgID = Convert.ToInt32(selectedCell[i].OwningRow.Cells[COL_CONFIGID + colOffset].Value) - 1;
                ASCIIObject tempObject = _asciiObjects[cfgID];
                tempObject.asciiString = "D" + newIncrement.ToString().PadLeft(4, '0');
                _asciiObjects[cfgID] = tempObject;
                UpdateObjectInDataGridView(new CellModification { colIndex = COL_ASCIISTRING + colOffset, newValue = tempObject.asciiString, objIndex = -1, rowIndex = selectedCell[i].RowIndex }, new EventArgs());

                newIncrement += increment;
            }

            return true;

        }

        /// <summary>
        /// Copies the settings into the form's controls. With rtuDisabled, the media combo is
        /// forced to index 1 and locked, and media itself is set to 1, so later XBL output skips
        /// the serial block. The two update radio buttons are set as a pair from detectCOV.
        /// </summary>
        internal void LoadFormOptions(frmInternalASCII internalForm, bool rtuDisabled = false)
        {
            if (rtuDisabled)
            {
                internalForm.cb_media.SelectedIndex = 1;
                internalForm.cb_media.Enabled = false;
                media = 1;
            }
            else
            {
                internalForm.cb_media.SelectedIndex = media;
            }

            if (detectCOV)
            {

                internalForm.rb_updateCOV.Checked = true;
                internalForm.rb_updateAlways.Checked = false;
                
            }
            else
            {
                internalForm.rb_updateCOV.Checked = false;
                internalForm.rb_updateAlways.Checked = true;
            }

            internalForm.cb_ansRequired.Checked = answerRequired;
            internalForm.cb_useCustomStrings.Checked = !customStrings;
            internalForm.cb_useCustomStrings.Checked = customStrings;

            internalForm.tb_readCmd.Text = readCommand;
            internalForm.tb_writeCmd.Text = writeCommand;

            //Serial config
            internalForm.cb_baudrate.Text = baudRate.ToString();
            internalForm.cb_dataBits.Text = dataBits.ToString();
            internalForm.cb_parity.SelectedIndex = parity;
            internalForm.cb_stopBits.Text = stopBits.ToString();
            internalForm.cb_conType.SelectedIndex = connectionType;

            // Picks the frame preset from the three serial values: 8 data bits and 1 stop bit with
            // parity 0, 2 or 1 give indices 0, 1 and 2, and 8 data bits, parity 0 and 2 stop bits
            // give index 3. Any other combination leaves the preset combo as it was.
            if (dataBits == 8 && parity == 0 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 0;
            }
            else if (dataBits == 8 && parity == 2 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 1;
            }
            else if (dataBits == 8 && parity == 1 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 2;
            }
            else if (dataBits == 8 && parity == 0 && stopBits == 2)
            {
                internalForm.cb_dataType.SelectedIndex = 3;
            }

            //TCP config
            internalForm.nb_tcpPort.Value = tcpPort;
            // NumericUpDown.Value throws when set outside the control's Minimum and Maximum, so
            // the stored port and keep-alive must fall within them.
            internalForm.nb_keepAlive.Value = keepAlive;
        }

        /// <summary>
        /// True only for the string, read/write and spons columns (indices 3, 4 and 5).
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if(index == COL_ASCIISTRING || index == COL_READWRITE || index == COL_SPONS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raises one grid update per object, setting its string cell to the value generated from
        /// its list position i and addressing it by configID; the cells become read-only when auto
        /// is true. The list itself is not changed here.
        /// </summary>
        internal void UpdateASCIIString(bool auto)
        {
            for(int i = 0; i < _asciiObjects.Count; i++)
            {
                ASCIIObject tempObject = _asciiObjects[i];
                UpdateObjectInDataGridView(new CellModification
                {
                    colIndex = COL_ASCIISTRING,
                    newValue = JalvirixASCII.GetAutoASCIIString(i),
                    objIndex = tempObject.configID,
                    readOnnly = (auto) ? true : false
                }, new EventArgs());
            }
        }

        /// <summary>
        /// Only the index column (0) sorts numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if(index == COL_CONFIGID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts every value and returns an empty message.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
