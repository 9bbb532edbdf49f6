/*
 * Holds the configuration and signal list of an internal ASCII protocol and moves them between
 * four forms: DataGridView rows, a saved XML node, a binary XblNode tree and text lines for live
 * values. Signals are AsciiObject entries in _asciiObjects. The grid shows each configID plus one,
 * so the paths that read the ID cell back (SaveThisRow, AutoASCIIString, CheckThisRow) subtract
 * one. XML loading (ParseProtocolXML, ParseASCIIObjects) and the tab-separated project imports
 * append to the same list, and GetXMLProtocol writes it back out. The binary tree and the
 * live-value lines use _enabledAsciiObjects instead. The constructor leaves that list null, so it
 * must be assigned before CreateInternalXBLNode, CreateInternalAskValueLine,
 * CreateInternalUpdateValueLine or ParseInternalChangeOfValue run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.ASCII.Internal {
    /// <summary>
    /// Clase que maneja la integración de protocolos internos en JalvirixBox MAPS
    /// </summary>
    internal class InternalAscii : InternalProtocol {
        /// <summary>
        /// Definición de columnas e índices
        /// </summary>
        #region InternalCols

        public int COL_CONFIGID = 0;
        /// <summary>
        /// Together with COL_CONFIGID above, these give the position of each of the seven cells in
        /// a row. They match the order in which GetInternalCols returns the columns and PopulateRow
        /// adds the cells. ExtractObjectInfoFromRow and GetVisibleColumns shift them by a column
        /// offset.
        /// </summary>
        public int COL_ENABLED = 1;
        public int COL_DESCRIPTION = 2;
        public int COL_ASCIISTRING = 3;
        public int COL_READWRITE = 4;
        public int COL_SPONS = 5;
        public int COL_DIGITAL = 6;

        #endregion InternalCols

        #region Private Constants

        /// <summary>
        /// Passed as MaxValue in the auto-enumeration request raised from the ASCII string cell's
        /// options button in PopulateRow.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 3000;

        //Maximum length of Ascii String
        private const int MAX_ASCII_STRING = 32;
        //Maximum length of any String (plus padding)
        private const int MAX_STRING_LENGTH = 200;

        #endregion Private Constants


        #region Private Members

        /// <summary>
        /// GetMyForm replaces this on every call; it stays null when the constructor is told not to
        /// initialize the form.
        /// </summary>
        private frmInternalAscii _myForm;
        private string _myTabName = "ASCII";
        /// <summary>
        /// Returned by GetPrefix; CreateInternalUpdateValueLine writes the same two letters after
        /// its leading 0.
        /// </summary>
        private string _myPrefix = "AS";

        /// <summary>
        /// Every configured signal, enabled or not, in grid order; GetXMLProtocol saves this list.
        /// AutoASCIIString looks objects up by the ID cell minus one, which relies on each object's
        /// configID matching its position.
        /// </summary>
        public List<AsciiObject> _asciiObjects;
        /// <summary>
        /// Subset used for the binary signals node and the live-value lines; positions in this
        /// list, not configIDs, are the indexes exchanged in those lines.
        /// </summary>
        public List<AsciiObject> _enabledAsciiObjects;
        public List<AsciiObject> _asciiObjectsForRestore;

        /// <summary>
        /// Incremented once per object by ParseASCIIObjects and by both tab-separated imports;
        /// CreateASCIIObject by itself leaves it unchanged.
        /// </summary>
        public int objectsCount;

        /// <summary>
        /// Built once by InitializeDataColumns and handed out by GetInternalCols.
        /// </summary>
        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;
        private DataGridViewColumn ch_description;
        private DataGridViewColumn ch_asciiString;
        private DataGridViewColumn ch_rw;
        private DataGridViewColumn ch_spons;
        private DataGridViewColumn ch_digital;

        /// <summary>
        /// In CreateInternalXBLNode, 0 leaves out the TCP node and 1 leaves out the serial node;
        /// any other value keeps both.
        /// </summary>
        public int media;
        public bool customStrings;
        public bool answerRequired;
        public bool detectCOV;
        public string writeCommand;
        public string readCommand;
        /// <summary>
        /// When true, CheckThisRow overwrites the ASCII string cell with
        /// JalvirixAscii.GetAutoASCIIString for the row's zero-based ID.
        /// </summary>
        public bool autoASCIIString;

        /// <summary>
        /// LoadFormOptions clamps baudRate and connectionType before showing them.
        /// CreateSerialConfigNode keeps only one byte of each of the last four values.
        /// </summary>
        public int baudRate;
        public int parity;
        public int dataBits;
        public int stopBits;
        public int connectionType;

        /// <summary>
        /// LoadFormOptions replaces a port outside 1..65535 with 5000 and a keepAlive outside
        /// 0..1440 with 10. CreateTCPConfigNode writes each value as two bytes.
        /// </summary>
        public int tcpPort;
        public int keepAlive;

        /// <summary>
        /// Read from the optional FormatExtra element, and 0 when that element is absent.
        /// </summary>
        public int formatExtra = 0;

        /// <summary>
        /// The exact cell count CheckThisExcelRow requires, one for each COL_ position.
        /// </summary>
        public int columnsCount = 7;

        public int maxObjects = -1;

        #endregion Private Members

        #region Public Interface

        /// <summary>
        /// Constructor de la clase interna de ASCII
        /// </summary>
        /// <param name="defaultParams">Indica si se quieren cargar los parámetros por defecto de la aplicación</param>
        /// <param name="initializeForm">Indica si quiere inicializar el formulario</param>
        public InternalAscii(bool defaultParams = false, bool initializeForm = true) {
            // Callers that only need data conversion can skip creating the form; _myForm then
            // stays null until GetMyForm is called.
            if(initializeForm)
                _myForm = new frmInternalAscii();
            // Starts empty; the XML and project parsers append to it.
            _asciiObjects = new List<AsciiObject>();
            // The columns are built even without a form, so GetInternalCols always has instances
            // to return.
            InitializeDataColumns();
            // Without defaultParams, every setting keeps its type default (0, false or null) until
            // ParseProtocolXML or a caller sets it.
            if(defaultParams)
                SetDefaultParams();
        }

        /// <summary>
        /// Restaura los parámetros por defecto para el protocolo interno ASCII
        /// </summary>
        private void SetDefaultParams() {
            // Media 0 makes CreateInternalXBLNode leave out the TCP node, so the defaults describe
            // a serial-only setup.
            media = 0;
            answerRequired = true;
            detectCOV = true;
            writeCommand = "=";
            readCommand = "?";
            // These serial values (8 data bits, parity 0, 1 stop bit) select data-type entry 0 in
            // LoadFormOptions.
            baudRate = 9600;
            dataBits = 8;
            parity = 0;
            stopBits = 1;
            connectionType = 0;
            // Both the port and the keep-alive fall inside the ranges LoadFormOptions accepts, so
            // it keeps them unchanged.
            tcpPort = 502;
            keepAlive = 10;
        }

        /// <summary>
        /// Obtener el formulario para el protocolo interno
        /// </summary>
        /// <returns></returns>
        public override Form GetMyForm() {
            // Creates a fresh form on every call, replacing any form made by the constructor.
            _myForm = new frmInternalAscii();
            return _myForm;
        }

        /// <summary>
        /// Propiedades y Getters y Setterss
        /// </summary>
        #region Properties

        /// <summary>
        /// Obtiene la estructura de los DataGridViewColumns del protocolo interno
        /// </summary>
        /// <returns></returns>
        public override List<DataGridViewColumn> GetInternalCols() {
            // Returns the same column instances built by InitializeDataColumns on every call, in
            // COL_ order.
            List<DataGridViewColumn> tempColumns = new List<DataGridViewColumn>();
            tempColumns.Add(ch_configId);
            tempColumns.Add(ch_active);
            tempColumns.Add(ch_description);
            tempColumns.Add(ch_asciiString);
            tempColumns.Add(ch_rw);
            tempColumns.Add(ch_spons);
            tempColumns.Add(ch_digital);

            return tempColumns;
        }

        /// <summary>
        /// Generación de las columnas visibles en el DataGridView especificas del protocolo ASCII
        /// </summary>
        public void InitializeDataColumns() {

            // DataGridView clones a column's CellTemplate for each new cell, so the single
            // TextCell instance can act as the template for several columns below.
            DataGridViewCell TextCell = new DataGridViewTextBoxCell();
            DataGridViewCell ImageCell = new DataGridViewImageCell();
            DataGridViewCell ComboCell = new DataGridViewTextBoxCell();
            DataGridViewCell cellOptionsButton = new DataGridViewButtonCell();
            DataGridViewCell comboboxCell2 = new DataGridViewComboBoxCell();
            DataGridViewCell CheckCell = new DataGridViewCheckBoxCell();

            // Typed uint and read-only; SortByNumber reports this column as the one that sorts
            // numerically.
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Properties.Resources.asc_col_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = TextCell;
            ch_configId.ToolTipText = Properties.Resources.asc_col_indexTooltip;

            // Created as a check-box column, so its cells hold a bool that SaveThisRow converts
            // back with Convert.ToBoolean.
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Visible = true;
            ch_active.Width = 50;
            ch_active.CellTemplate = CheckCell;
            ch_active.ToolTipText = Properties.Resources.asc_col_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.asc_col_desc;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = true;
            ch_description.CellTemplate = TextCell;
            ch_description.ToolTipText = Properties.Resources.asc_col_descTooltip;

            // PopulateRow fills this position with a DataGridViewOptionsButtonCell limited to
            // MAX_ASCII_STRING characters.
            ch_asciiString = new DataGridViewColumn();
            ch_asciiString.Name = Properties.Resources.asc_col_ascString;
            ch_asciiString.Width = 130;
            ch_asciiString.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_asciiString.Visible = true;
            ch_asciiString.CellTemplate = TextCell;
            ch_asciiString.ToolTipText = Properties.Resources.asc_col_ascStringTooltip;

            // The template here is text, but PopulateRow fills this position with a read-only
            // combo box cell that shows the mode string; the A/D column below is filled the same
            // way.
            ch_rw = new DataGridViewColumn();
            ch_rw.Name = Properties.Resources.asc_col_rw;
            ch_rw.Width = 60;
            ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_rw.Visible = true;
            ch_rw.CellTemplate = TextCell;
            ch_rw.ToolTipText = Properties.Resources.asc_col_rwTooltip;

            ch_spons = new DataGridViewColumn();
            ch_spons.Name = Properties.Resources.asc_col_spons; ;
            ch_spons.Width = 50;
            ch_spons.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_spons.Visible = true;
            ch_spons.CellTemplate = TextCell;
            ch_spons.ToolTipText = Properties.Resources.asc_col_sponsTooltip;

            ch_digital = new DataGridViewColumn();
            ch_digital.Name = Properties.Resources.asc_col_ad;
            ch_digital.Width = 80;
            ch_digital.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_digital.Visible = true;
            ch_digital.CellTemplate = TextCell;
            ch_digital.ToolTipText = Properties.Resources.asc_col_adTooltip;
        }
        #endregion Properties

        /// <summary>
        /// The checks run in a fixed order and the first failure decides the result: cell count,
        /// integer ID, boolean enabled flag, ASCII string byte length, read/write text, boolean
        /// spons flag, then A/D text. When JalvirixUtils.TypeUtils.CheckByteLength rejects the
        /// string against MAX_ASCII_STRING, the method returns WARNING with a message at once. The
        /// description cell is never examined.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage) {
            int aux;
            bool auxbool;
            errorMessage = "";
            //Check if the row has the correct columns
            if(tempRow.Cells.Count != columnsCount)
                return RowValidation.ERROR;
            if(!int.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out aux))
                return RowValidation.ERROR;
            if(!bool.TryParse(tempRow.Cells[COL_ENABLED].Value.ToString(), out auxbool))
                return RowValidation.ERROR;
            if(!JalvirixUtils.TypeUtils.CheckByteLength(tempRow.Cells[COL_ASCIISTRING].Value.ToString(), MAX_ASCII_STRING)) {
                errorMessage = "The length of some text strings might change in order to adapt them to JalvirixBox MAPS format";
                return RowValidation.WARNING;
            }
            // A dash is accepted as a placeholder. Any other text must map to an index through
            // JalvirixAscii.GetIndexFromString, and a result of -1 counts as an error.
            if((tempRow.Cells[COL_READWRITE].Value.ToString() != "-")
                && JalvirixAscii.GetIndexFromString(tempRow.Cells[COL_READWRITE].Value.ToString()) == -1)
                return RowValidation.ERROR;
            if(!bool.TryParse(tempRow.Cells[COL_SPONS].Value.ToString(), out auxbool))
                return RowValidation.ERROR;
            if(tempRow.Cells[COL_DIGITAL].Value.ToString() != "-" &&
                JalvirixAscii.GetIndexFromString(tempRow.Cells[COL_DIGITAL].Value.ToString()) == -1)
                return RowValidation.ERROR;
            errorMessage = "";
            return RowValidation.OK;
        }
        /// <summary>
        /// Crear el nodo interno para un protocolo
        /// </summary>
        /// <param name="internalNode">Nodo generado</param>
        /// <param name="messageError">Mensaje de error si lo hubiera</param>
        /// <returns></returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError) {
            // Builds the protocol tree with its children in a fixed order: media, answer-required,
            // detect-COV, write command, read command, then the serial, TCP and signals nodes
            // whenever their builders do not return null. Any exception, such as Convert.ToByte on
            // a media value above 255, is logged and turns into a false result with a null node
            // and a resource message.
            messageError = "";
            try {
                //Root Node
                internalNode = new XblNode(14, 0, null, true);
                byte[] tempData = new byte[1];
                XblNode tempMainNode;

                //MEDIA
                tempData[0] = Convert.ToByte(media);
                // For each single-value child, the second argument equals the length of the byte
                // array passed with it, here 1.
                tempMainNode = new XblNode(1, 1, tempData, false);
                internalNode.Items.Add(tempMainNode);
                //ANSWER REQUIRED
                tempData = new byte[1];
                // Convert.ToByte on a bool gives 1 for true and 0 for false.
                tempData[0] = Convert.ToByte(answerRequired);
                tempMainNode = new XblNode(2, 1, tempData, false);
                internalNode.Items.Add(tempMainNode);
                //DETECT COV
                tempData = new byte[1];
                tempData[0] = Convert.ToByte(detectCOV);
                tempMainNode = new XblNode(3, 1, tempData, false);
                internalNode.Items.Add(tempMainNode);
                //WRITE COMMAND
                byte[] tempData2 = XBLParser.ConvertStringToByteArrayNull(writeCommand, 3, 3);
                tempMainNode = new XblNode(4, (uint)tempData2.Length, tempData2, false);
                internalNode.Items.Add(tempMainNode);
                // READ COMMAND
                tempData2 = XBLParser.ConvertStringToByteArrayNull(readCommand, 3, 3);
                tempMainNode = new XblNode(5, (uint)tempData2.Length, tempData2, false);
                internalNode.Items.Add(tempMainNode);
                // Serial Config
                tempMainNode = CreateSerialConfigNode();
                // Null means the current media value excludes the serial settings.
                if(tempMainNode != null)
                    internalNode.Items.Add(tempMainNode);
                // TCP Config
                tempMainNode = CreateTCPConfigNode();
                if(tempMainNode != null)
                    internalNode.Items.Add(tempMainNode);
                // Signals
                tempMainNode = CreateSignalsNode();
                // Null means there are no enabled signals, so the tree then has no signals child.
                if(tempMainNode != null)
                    internalNode.Items.Add(tempMainNode);

                // Update Node
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);

                return true;
            }
            catch(Exception x) {
                internalNode = null;
                JalvirixLog.WriteError(x);
                messageError = QuameTix.Properties.Resources.error_createInternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Returns null when media is 1. Otherwise the baud rate is cast to uint, passed through
        /// XBLParser.ReverseBytes and stored as four bytes. Data bits, parity, stop bits and
        /// connection type each keep only the first byte of BitConverter.GetBytes, which on a
        /// little-endian machine is the low byte: 8 becomes 0x08, and a value such as 300 would
        /// become 0x2C.
        /// </summary>
        private XblNode CreateSerialConfigNode() {
            if(media == 1)
                return null;

            XblNode retNode = new XblNode(6, 0, null, true);

            //Baudrate
            XblNode subNode = new XblNode(1, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)this.baudRate)), false);
            retNode.Items.Add(subNode);
            //DataBits
            byte[] tempData = new byte[1];
            tempData[0] = BitConverter.GetBytes(dataBits)[0];
            subNode = new XblNode(2, 1, tempData, false);
            retNode.Items.Add(subNode);
            //Parity
            tempData = new byte[1];
            tempData[0] = BitConverter.GetBytes(parity)[0];
            subNode = new XblNode(3, 1, tempData, false);
            retNode.Items.Add(subNode);
            //Stop Bits
            tempData = new byte[1];
            tempData[0] = BitConverter.GetBytes(stopBits)[0];
            subNode = new XblNode(4, 1, tempData, false);
            retNode.Items.Add(subNode);
            //Connection Type
            tempData = new byte[1];
            tempData[0] = BitConverter.GetBytes(connectionType)[0];
            subNode = new XblNode(5, 1, tempData, false);
            retNode.Items.Add(subNode);

            XBLParser.UpdateNodeLenghtAndData(ref retNode);
            return retNode;
        }

        /// <summary>
        /// Returns null when media is 0. The port and the keep-alive are each cast to ushort,
        /// passed through XBLParser.ReverseBytes and copied as two bytes, so the cast cuts any
        /// value above 65535 to its low 16 bits.
        /// </summary>
        private XblNode CreateTCPConfigNode() {
            if(media == 0)
                return null;

            XblNode retNode = new XblNode(7, 0, null, true);

            //TCPPort
            byte[] tempData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this.tcpPort)), 0, tempData, 0, 2);
            XblNode subNode = new XblNode(1, (uint)tempData.Length, tempData, false);
            retNode.Items.Add(subNode);
            //Keep ALive
            tempData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this.keepAlive)), 0, tempData, 0, 2);
            subNode = new XblNode(2, (uint)tempData.Length, tempData, false);
            retNode.Items.Add(subNode);
            //Update Lenght of data
            XBLParser.UpdateNodeLenghtAndData(ref retNode);
            return retNode;
        }

        /// <summary>
        /// Builds one array entry per enabled object, each with up to seven children in this order:
        /// upper-cased ASCII string, A/D mode, spons flag, read/write mode, external ID, the
        /// optional conversion byte and the config ID. The array is sized from
        /// _enabledAsciiObjects.Count up front. The method returns null when that count is zero, so
        /// the caller leaves the signals child out.
        /// </summary>
        private XblNode CreateSignalsNode() {
            XblNode retNode = new XblNode(8, 0, null, true);
            XblArray subArray = new XblArray(1, 0, null, true, this._enabledAsciiObjects.Count);

            for(int i = 0; i < _enabledAsciiObjects.Count; i++) {
                subArray.items[i] = new List<XblElement>();
                // The string is upper-cased before conversion, with both length limits set to
                // MAX_ASCII_STRING (32).
                byte[] tempData = XBLParser.ConvertStringToByteArrayNull(_enabledAsciiObjects[i].asciiString
                        .ToUpper(), MAX_ASCII_STRING, MAX_ASCII_STRING);
                XblNode subNode = new XblNode(1, (uint)tempData.Length, tempData, false);
                subArray.items[i].Add(subNode);
                //AD Mode
                tempData = new byte[1];
                // The enum is cast to uint and only its first byte is copied, which on a
                // little-endian machine is the low byte.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledAsciiObjects[i].adMode), 0, tempData, 0, 1);
                subNode = new XblNode(2, 1, tempData, false);
                subArray.items[i].Add(subNode);
                //SPONS
                tempData = new byte[1];
                // BitConverter.GetBytes on a bool yields a single byte, 1 or 0.
                Buffer.BlockCopy(BitConverter.GetBytes(_enabledAsciiObjects[i].sponsEnabled), 0, tempData, 0, 1);
                subNode = new XblNode(3, 1, tempData, false);
                subArray.items[i].Add(subNode);
                //RW
                tempData = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledAsciiObjects[i].rwMode), 0, tempData, 0, 1);
                subNode = new XblNode(4, (uint)tempData.Length, tempData, false);
                subArray.items[i].Add(subNode);

                // External ID
                tempData = JalvirixBinaryOps.GetExternalIdBytes(_enabledAsciiObjects[i].externalID,
                    _enabledAsciiObjects[i].useLinkTable);
                // The length of the external ID bytes depends on useLinkTable and is set by that
                // helper, so the node length is taken from the array.
                subNode = new XblNode(5, (uint)tempData.Length, tempData, false);
                subArray.items[i].Add(subNode);

                //OPERATIONS -- OPTIONAL FIELD--
                if(_enabledAsciiObjects[i].conversionID != 255) {
                    // Written only when conversionID is not 255. CreateASCIIObject and
                    // ParseASCIIObjects always set 255, so objects from those paths carry no
                    // conversion byte.
                    tempData = new byte[1];
                    tempData[0] = BitConverter.GetBytes(_enabledAsciiObjects[i].conversionID)[0];
                    XblNode bacNode = new XblNode(6, 1, tempData, false);
                    subArray.items[i].Add(bacNode);
                }


                //CONFIG ID
                tempData = new byte[2];
                // The config ID is cast to ushort and passed through XBLParser.ReverseBytes before
                // being split into two bytes.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledAsciiObjects[i].configID)), 0, tempData, 0, 2);
                // A zero first byte is dropped by moving the second byte forward and shrinking the
                // array. For example, {0x00, 0x2A} becomes the one-byte {0x2A} and the node length
                // becomes 1; a non-zero first byte keeps both bytes.
                if(tempData[0] == 0) {
                    tempData[0] = tempData[1];
                    Array.Resize(ref tempData, 1);
                }
                subNode = new XblNode(7, (uint)tempData.Length, tempData, false);
                subArray.items[i].Add(subNode);

                // Finalizes entry i once all of its children are in place.
                XBLParser.UpdateArrayLenghtAndData(ref subArray, i);
            }
            //Only add signals node if an object exists
            if(_enabledAsciiObjects.Count > 0) {
                // The array is attached only here, after every entry has been filled.
                retNode.Items.Add(subArray);
                return retNode;
            }
            else
                return null;
        }

        /// <summary>
        /// Appends a new object whose external ID is the supplied value and whose filter and
        /// operation lists start empty. A conversionID other than -1 becomes a single operation
        /// entry with the given inversion flag, while the object's own conversionID field is always
        /// set to 255. The int IDs are cast to short, so values beyond the short range wrap.
        /// </summary>
        public void CreateASCIIObject(int idxConfig, int idxExternal, string description, bool enabled, string asciiString,
            AsciiReadWrite rw = AsciiReadWrite.READ, bool spons = false, AsciiAdMode adMode = AsciiAdMode.ANALOG, bool isFixed = false, bool isVirtual = false, bool isGeneral = false,
            int conversionID = -1, bool conversionInverted = false) {
            AsciiObject newObject = new AsciiObject();
            newObject.description = description;
            newObject.configID = (short)idxConfig;
            newObject.externalID = (short)idxExternal;
            newObject.isEnabled = enabled;
            newObject.asciiString = asciiString;
            newObject.rwMode = rw;
            newObject.sponsEnabled = spons;
            newObject.adMode = adMode;
            newObject.operationIDs = new List<ConversionId>();
            newObject.filterIDs = new List<ConversionId>();
            if(conversionID != -1) {
                ConversionId tempConversion = new ConversionId();
                tempConversion.ConversionIndex = (short)conversionID;
                tempConversion.IsInverted = conversionInverted;
                newObject.operationIDs.Add(tempConversion);
            }
            newObject.conversionID = 255;
            newObject.isFixed = isFixed;
            newObject.isVirtual = isVirtual;
            newObject.isGeneral = isGeneral;
            _asciiObjects.Add(newObject);
        }

        /// <summary>
        /// Dispatches by external protocol name. Only BACNET and KNX are handled; any other name
        /// leaves the list unchanged.
        /// </summary>
        internal void ParseASCIIObjectsFromV4(string signalsFile, string externalName) {
            switch(externalName) {
                // Active BACnet?
                case "BACNET":
                ParseObjectsFromBACProject(signalsFile);
                break;
                case "KNX":
                ParseObjectsFromKNXProject(signalsFile);
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// Reads the whole file with the system default encoding. Object rows start at line index 4
        /// and stop at the first line that is empty once tabs and spaces are removed. Each row is
        /// split on tabs: field 0 is the index, 1 the virtual flag, 3 the read/write mode, 4 the
        /// A/D mode, 5 spons, 6 the text, 7 the address and 14 the active flag.
        /// </summary>
        private void ParseObjectsFromKNXProject(string signalsFile) {
            string[] lines = System.IO.File.ReadAllLines(signalsFile, Encoding.Default);
            int objectsCount = System.Convert.ToInt32(lines[2].Split('=')[1]);
            for(int i = 4; i < lines.Length; i++) {
                if(string.IsNullOrEmpty(lines[i].Replace("\t", "").Trim()))
                    break;
                string[] objectData = lines[i].Split('\t');
                string index = "";
                string virt = "";
                string readWrite = "";
                string adMode = "";
                string spons = "";
                string text = "";
                string address = "";
                string isActive = "";
                if(objectData.Count() < 15) {
                    index = Convert.ToString(_asciiObjects.Count); // Autonumeration
                }
                else {
                    index = objectData[0];
                    virt = objectData[1];
                    readWrite = objectData[3];
                    adMode = objectData[4];
                    spons = objectData[5];
                    text = objectData[6];
                    address = objectData[7];

                    isActive = objectData[14];
                }
                AsciiObject tempObject = new AsciiObject();
                // These flags are true only when the field text starts with 1.
                tempObject.sponsEnabled = spons.StartsWith("1");
                tempObject.description = text;
                tempObject.isEnabled = isActive.StartsWith("1");
                tempObject.isGeneral = false;
                tempObject.isFixed = false;
                tempObject.isVirtual = false;
                // A virtual field starting with 0 marks the object both fixed and virtual;
                // anything else leaves both false.
                if(virt.StartsWith("0")) {
                    tempObject.isFixed = true;
                    tempObject.isVirtual = true;
                }
                // A failed conversion is logged and the row is skipped.
                try {
                    // Only the first character of the read/write and A/D fields is parsed as the
                    // enum's number, so a field "2 R/W" gives 2.
                    tempObject.rwMode = (AsciiReadWrite)Convert.ToInt32(readWrite.Substring(0, 1));
                    tempObject.adMode = (AsciiAdMode)Convert.ToInt32(adMode.Substring(0, 1));
                    tempObject.configID = Convert.ToInt32(index);
                    // The external ID mirrors the config ID.
                    tempObject.externalID = Convert.ToInt16(tempObject.configID);
                    // The address is left-padded to four digits and prefixed with D, so 17 becomes
                    // D0017; longer addresses are kept whole.
                    tempObject.asciiString = "D" + address.PadLeft(4, '0');
                }
                catch(Exception x) { JalvirixLog.WriteError(x); continue; }
                _asciiObjects.Add(tempObject);
                this.objectsCount++;
            }
        }

        /// <summary>
        /// Unlike the KNX import, every line from index 4 to the end is treated as an object row,
        /// with no stop at a blank line. Both the config ID and the external ID are the list count
        /// before the add, so imported objects continue numbering after any objects already in the
        /// list.
        /// </summary>
        private void ParseObjectsFromBACProject(string signalsFile) {
            string[] lines = System.IO.File.ReadAllLines(signalsFile, Encoding.Default);
            int objectsCount = System.Convert.ToInt32(lines[2].Split('=')[1]);
            for(int i = 4; i < lines.Length; i++) {
                string[] objectData = lines[i].Split('\t');      // All V4 projects must follow this scheme:
                // objectData[0] => Index (0, 1, 2...)
                // objectData[2] => 	Virtual Object	| Type (Digital object)	| Type	READ	| Format (ENUM)	| Spons	| Text (item1,item2,item3)
                // objectData[4] => Text
                // objectData[6] => Address (Modbus Address)
                // objectData[7] => Read/Write
                // objectData[8] => Analog/Digital
                // objectData[9] => Spons
                // objectData[10]=> isActive
                string description = objectData[4];
                string asciiString = objectData[6];
                // Contains, not StartsWith, decides these flags: any 1 anywhere in the field makes
                // them true.
                bool isEnabled = objectData[10].Contains("1");
                bool sponsChecked = objectData[9].Contains("1");
                AsciiReadWrite rw = JalvirixAscii.GetV4ReadWrite(objectData[7]); // Assumes valid "R", "W" or "R/W"
                AsciiAdMode adMode = JalvirixAscii.GetV4AnalogDigital(objectData[8]); // Assumes valid "A", "D" or "A+D"
                bool isVirtual = false;
                // A signal-type field starting with 999 makes the object both virtual and fixed.
                if(objectData[2].StartsWith("999")) // Assumes valid "Virtual Signal" or "Normal Signal"
                    isVirtual = true;

                // Uses the same D prefix and four-digit padding as the KNX import, so address 5
                // becomes D0005.
                CreateASCIIObject(_asciiObjects.Count, _asciiObjects.Count, description, isEnabled, "D" + asciiString.PadLeft(4, '0'),
                    rw, sponsChecked, adMode, isFixed: isVirtual, isVirtual: isVirtual, isGeneral: false);
                this.objectsCount++;
            }
        }

        /// <summary>
        /// Scalar settings are read from element text with defaults. The serial and TCP values come
        /// from attributes of the SerialConfig and TCPConfig elements. The Signals element is then
        /// appended through ParseASCIIObjects, and existing objects are not cleared first.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node) {
            media = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "Media", "0"));
            answerRequired = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "AnswerRequired", "False"));
            customStrings = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "CustomStrings", "False"));
            detectCOV = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "DetectCOV", "False"));
            writeCommand = JalvirixXML.GetInnerTextWithDefault(node, "WriteCommand", "=");
            readCommand = JalvirixXML.GetInnerTextWithDefault(node, "ReadCommand", "?");
            autoASCIIString = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "AutoASCIIString", "False"));
            // No default helper is used here, so an absent FormatExtra element is handled
            // explicitly as 0.
            if(node.SelectSingleNode("FormatExtra") != null)
                formatExtra = Convert.ToInt32(node.SelectSingleNode("FormatExtra").InnerText);
            else
                formatExtra = 0;
            // Serial Config
            XmlNode serialAuxNode = node.SelectSingleNode("SerialConfig");
            baudRate = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialAuxNode, "Baudrate", "9600"));
            dataBits = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialAuxNode, "DataBits", "8"));
            parity = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialAuxNode, "Parity", "0"));
            stopBits = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialAuxNode, "StopBits", "0"));
            connectionType = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(serialAuxNode, "ConnType", "0"));
            // TCP Config
            XmlNode tcpAuxNode = node.SelectSingleNode("TCPConfig");
            tcpPort = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(tcpAuxNode, "Port", "9600"));
            keepAlive = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(tcpAuxNode, "KeepAlive", "8"));
            // Signals
            XmlNode signalsNode = node.SelectSingleNode("Signals");
            ParseASCIIObjects(signalsNode);
        }

        /// <summary>
        /// Lee las señales ASCII guardadas en el nodo XML del protocolo
        /// </summary>
        /// <param name="auxNode">Nodo "Signals"</param>
        internal void ParseASCIIObjects(XmlNode auxNode) {
            // A null Signals element leaves the list untouched.
            if(auxNode == null)
                return;
            // Each Signal must have idxConfig, idxExternal, isEnabled, IdxFilters and
            // IdxOperations children, which are read without defaults. The other values fall back
            // to defaults, such as - for the texts and 0 for the enum numbers.
            foreach(XmlNode signalNode in auxNode.SelectNodes("Signal")) {
                AsciiObject tempObject = new AsciiObject();
                tempObject.configID = Convert.ToInt16(signalNode.SelectSingleNode("idxConfig").InnerText);
                tempObject.externalID = Convert.ToInt16(signalNode.SelectSingleNode("idxExternal").InnerText);
                tempObject.isEnabled = Convert.ToBoolean(signalNode.SelectSingleNode("isEnabled").InnerText);
                // Filter and operation text uses the index,flag;index,flag form that
                // CreateObjectNode writes.
                tempObject.filterIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxFilters").InnerText);
                tempObject.operationIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxOperations").InnerText);
                tempObject.conversionID = 255;
                tempObject.description = JalvirixXML.GetInnerTextWithDefault(signalNode, "Description", "-");
                tempObject.asciiString = JalvirixXML.GetInnerTextWithDefault(signalNode, "ASCIIString", "-");
                tempObject.rwMode = (AsciiReadWrite)Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "ReadWrite", "0"));
                tempObject.adMode = (AsciiAdMode)Convert.ToInt16(JalvirixXML.GetInnerTextWithDefault(signalNode, "ADMode", "0"));
                tempObject.sponsEnabled = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(signalNode, "SponsEnabled", "False"));
                // When a Virtual element is present, its Status and Fixed attributes are required
                // and General is optional. Without the element the object is neither virtual nor
                // fixed, and isGeneral is not set.
                XmlNode virtualNode = signalNode.SelectSingleNode("Virtual");
                if(virtualNode != null) {
                    tempObject.isVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                    tempObject.isFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                    if(virtualNode.Attributes["General"] != null)
                        tempObject.isGeneral = Convert.ToBoolean(virtualNode.Attributes["General"].Value);
                }
                else {
                    tempObject.isVirtual = false;
                    tempObject.isFixed = false;
                }
                // Objects are appended in document order, so the list order follows the saved
                // Signal order.
                _asciiObjects.Add(tempObject);
                objectsCount++;
            }
        }


        /// <summary>
        /// Convierte una clase a un formato XmlNode para el guardado de protocolo
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc) {
            // Writes the scalar settings as child elements with the same names ParseProtocolXML
            // reads, and the serial and TCP settings as attributes. Then it writes one Signal per
            // object in _asciiObjects, enabled or not. The given node is filled in place and also
            // returned.
            XmlElement xAttr = xDoc.CreateElement("Media");
            xAttr.InnerText = media.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("AnswerRequired");
            xAttr.InnerText = answerRequired.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("CustomStrings");
            xAttr.InnerText = customStrings.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("DetectCOV");
            xAttr.InnerText = detectCOV.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("WriteCommand");
            xAttr.InnerText = writeCommand.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("ReadCommand");
            xAttr.InnerText = readCommand.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("AutoASCIIString");
            xAttr.InnerText = autoASCIIString.ToString();
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("SerialConfig");
            xAttr.SetAttribute("Baudrate", baudRate.ToString());
            xAttr.SetAttribute("DataBits", dataBits.ToString());
            xAttr.SetAttribute("Parity", parity.ToString());
            xAttr.SetAttribute("StopBits", stopBits.ToString());
            xAttr.SetAttribute("ConnType", connectionType.ToString());
            node.AppendChild(xAttr);
            // TCP CONFIGURATION
            xAttr = xDoc.CreateElement("TCPConfig");
            xAttr.SetAttribute("Port", tcpPort.ToString());
            xAttr.SetAttribute("KeepAlive", keepAlive.ToString());
            node.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("Signals");
            // Populate the ASCII specific list...
            XmlElement xSignal;
            for(int i = 0; i < _asciiObjects.Count; i++) {
                xSignal = CreateObjectNode(i, xDoc);
                xAttr.AppendChild(xSignal);
            }
            node.AppendChild(xAttr);
            return node;
        }

        /// <summary>
        /// Serializes the object at position i of _asciiObjects. Operations and filters are each
        /// written as index,flag pairs separated by semicolons, with flag 1 for inverted. For
        /// example, operations (3 inverted, 7 not inverted) become 3,1;7,0, and an empty list gives
        /// an empty element.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc) {
            XmlElement xSignal;
            XmlElement xAttr;
            xSignal = xDoc.CreateElement("Signal");
            // The ID attribute repeats the config ID; ParseASCIIObjects reads the idxConfig
            // element instead.
            xSignal.SetAttribute("ID", _asciiObjects[i].configID.ToString());
            xAttr = xDoc.CreateElement("isEnabled");
            xAttr.InnerText = _asciiObjects[i].isEnabled.ToString();
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("idxConfig");
            xAttr.InnerText = _asciiObjects[i].configID.ToString();
            xSignal.AppendChild(xAttr);
            // idxExternal is written from configID, so after a reload the external ID equals the
            // config ID.
            xAttr = xDoc.CreateElement("idxExternal");
            xAttr.InnerText = _asciiObjects[i].configID.ToString();
            xSignal.AppendChild(xAttr);

            // Include the IDS.
            xAttr = xDoc.CreateElement("IdxOperations");
            StringBuilder SB = new StringBuilder();
            for(int j = 0; j < _asciiObjects[i].operationIDs.Count; j++) {
                SB.Append(_asciiObjects[i].operationIDs[j].ConversionIndex.ToString());
                SB.Append(_asciiObjects[i].operationIDs[j].IsInverted ? ",1" : ",0");
                // The separator is skipped after the last pair, so no trailing semicolon is
                // written.
                if(j != _asciiObjects[i].operationIDs.Count - 1)
                    SB.Append(";");
            }
            xAttr.InnerText = SB.ToString();
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("IdxFilters");

            // The same builder is reused after clearing, so the filter text never carries
            // operation pairs.
            SB.Clear();
            for(int j = 0; j < _asciiObjects[i].filterIDs.Count; j++) {
                SB.Append(_asciiObjects[i].filterIDs[j].ConversionIndex.ToString());
                SB.Append(_asciiObjects[i].filterIDs[j].IsInverted ? ",1" : ",0");
                if(j != _asciiObjects[i].filterIDs.Count - 1)
                    SB.Append(";");
            }
            xAttr.InnerText = SB.ToString();
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("Description");
            xAttr.InnerText = _asciiObjects[i].description;
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("ASCIIString");
            xAttr.InnerText = _asciiObjects[i].asciiString;
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("ReadWrite");
            // Enums are stored as their numbers, which ParseASCIIObjects casts back.
            xAttr.InnerText = ((int)_asciiObjects[i].rwMode).ToString();
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("ADMode");
            xAttr.InnerText = ((int)_asciiObjects[i].adMode).ToString();
            xSignal.AppendChild(xAttr);
            xAttr = xDoc.CreateElement("SponsEnabled");
            xAttr.InnerText = _asciiObjects[i].sponsEnabled.ToString();
            xSignal.AppendChild(xAttr);
            // All three attributes are written, so ParseASCIIObjects finds Status and Fixed, which
            // it requires once a Virtual element exists.
            xAttr = xDoc.CreateElement("Virtual");
            xAttr.SetAttribute("Status", _asciiObjects[i].isVirtual.ToString());
            xAttr.SetAttribute("Fixed", _asciiObjects[i].isFixed.ToString());
            xAttr.SetAttribute("General", _asciiObjects[i].isGeneral.ToString());
            xSignal.AppendChild(xAttr);
            return xSignal;
        }

        /// <summary>
        /// Guarda los valores de la fila del DataGridView en el objeto ASCII correspondiente
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="rowIndex"></param>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex) {
            // Edits a copy made with the AsciiObject copy constructor and writes it into the list
            // slot at the end, so the list entry is replaced as a whole.
            AsciiObject temp = new AsciiObject(_asciiObjects[rowIndex]);

            // The grid shows IDs one-based (PopulateRow adds 1), so 5 in the cell is stored as
            // configID 4, and the external ID follows it.
            temp.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            temp.externalID = (short)temp.configID;
            temp.isEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value.ToString());
            temp.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();

            temp.asciiString = tempDataRow.Cells[COL_ASCIISTRING].Value.ToString();
            temp.rwMode = (AsciiReadWrite)JalvirixAscii.GetIndexFromString(tempDataRow.Cells[COL_READWRITE].Value.ToString());
            temp.adMode = (AsciiAdMode)JalvirixAscii.GetIndexFromString(tempDataRow.Cells[COL_DIGITAL].Value.ToString());
            temp.sponsEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_SPONS].Value);

            _asciiObjects[rowIndex] = temp;
        }

        /// <summary>
        /// Permite generar una fila
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        internal void PopulateRow(ref DataGridViewRow row, int i, bool forceAddress = false) {
            // Adds seven cells in COL_ order for object i, and adds nothing when i is past the end
            // of the list.
            DataGridViewCell TextCell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell DescriptionCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell comboboxCell2 = new DataGridViewComboBoxCell();

            DataGridViewCheckBoxCell CheckCell = new DataGridViewCheckBoxCell();
            DataGridViewOptionsButtonCell cellOptionsButton = new DataGridViewOptionsButtonCell();

            if(i < _asciiObjects.Count) {
                AsciiObject tempObj = _asciiObjects[i];

                // The header keeps the zero-based ID while the first cell shows it plus one, so
                // configID 0 appears as 1.
                row.HeaderCell.Value = tempObj.configID.ToString();

                TextCell = new DataGridViewTextBoxCell();
                TextCell.Value = (tempObj.configID + 1).ToString();
                TextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                row.Cells.Add(TextCell);
                TextCell.ReadOnly = true;

                CheckCell = new DataGridViewCheckBoxCell();
                CheckCell.Value = tempObj.isEnabled;
                CheckCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                row.Cells.Add(CheckCell);

                DescriptionCell = new DataGridViewTextBoxCell();
                DescriptionCell.Value = tempObj.description.ToString();
                // Descriptions accept up to MAX_STRING_LENGTH (200) characters, and descriptions
                // of fixed objects cannot be edited.
                DescriptionCell.MaxInputLength = MAX_STRING_LENGTH;
                row.Cells.Add(DescriptionCell);
                if(tempObj.isFixed)
                    DescriptionCell.ReadOnly = true;

                cellOptionsButton = new DataGridViewOptionsButtonCell();
                // A click marks the cell through Tag and raises AutoEnumASCIIString with start 0,
                // step 1 and maximum MAX_ADDRESS_VALUE (3000).
                cellOptionsButton.ButtonClickHandler
                = (o, e) => {
                    cellOptionsButton.Tag = true;
                    AutoEnumASCIIString(new AsciiAutoEnumStruct() { Increment = 1, StartIndex = 0, MaxValue = MAX_ADDRESS_VALUE }, e);
                };
                cellOptionsButton.Value = tempObj.asciiString.ToString();
                // Typed ASCII strings are limited to MAX_ASCII_STRING (32) characters.
                cellOptionsButton.MaxInputLength = MAX_ASCII_STRING;
                row.Cells.Add(cellOptionsButton);

                comboboxCell2 = new DataGridViewComboBoxCell();
                comboboxCell2.DropDownWidth = 50;
                // The helper returns the cell it fills, so the reference is replaced by its
                // result.
                comboboxCell2 = JalvirixAscii.AddRWModeToCombo(comboboxCell2);
                comboboxCell2.FlatStyle = FlatStyle.Flat;
                comboboxCell2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                // The read/write cell shows the string for the mode and is made read-only once
                // added.
                comboboxCell2.Value = JalvirixAscii.GetRWStringFromIndex(tempObj.rwMode);
                row.Cells.Add(comboboxCell2);
                comboboxCell2.ReadOnly = true;

                CheckCell = new DataGridViewCheckBoxCell();
                CheckCell.Value = tempObj.sponsEnabled;
                CheckCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                row.Cells.Add(CheckCell);

                comboboxCell2 = new DataGridViewComboBoxCell();
                comboboxCell2.DropDownWidth = 100;
                comboboxCell2 = JalvirixAscii.AddASCIIADToCombo(comboboxCell2);
                // Makes the column of the datagridview to have a flat style (not 3d) [=FlatStyle.Flat]
                comboboxCell2.FlatStyle = FlatStyle.Flat;
                // hides the combobox button [=DataGridViewComboBoxDisplayStyle.Nothing]
                comboboxCell2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                // sets the value to the cell
                comboboxCell2.Value = JalvirixAscii.ConvertADToString(tempObj.adMode);
                row.Cells.Add(comboboxCell2);
                comboboxCell2.ReadOnly = true;
            }
        }

        /// <summary>
        /// Swaps an object with its neighbour and trades their IDs, so if IDs matched positions
        /// before the move, they still do afterwards. Moving index 3 down turns its configID 3 into
        /// 4 and the neighbour's 4 into 3, then the two list slots change places. MOVE_DOWN needs
        /// index + 1 inside the list; any other move value goes up and needs an index of at least
        /// 1.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move) {
            if(move == SignalsMove.MOVE_DOWN) {
                _asciiObjects[index].configID++;
                _asciiObjects[index].externalID++;
                _asciiObjects[index + 1].configID--;
                _asciiObjects[index + 1].externalID--;
                JalvirixUtils.TypeUtils.SwapListItems<AsciiObject>(_asciiObjects, index, index + 1);
            }
            else {
                _asciiObjects[index].configID--;
                _asciiObjects[index].externalID--;
                _asciiObjects[index - 1].configID++;
                _asciiObjects[index - 1].externalID++;
                JalvirixUtils.TypeUtils.SwapListItems<AsciiObject>(_asciiObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Comprueba los valores de la fila indicada por parámetro, en caso de estar mal, se modifica.
        /// </summary>
        /// <param name="oldDataRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="isCorrect"></param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect) {
            // Works on the same row instance it receives and returns it; isCorrect is left
            // unchanged. The one-based ID cell minus one gives the zero-based ID, so a cell
            // holding 3 passes 2 to GetAutoASCIIString.
            DataGridViewRow newRow = oldDataRow;

            int cfg_id = Convert.ToInt32((newRow.Cells[COL_CONFIGID].Value).ToString()) - 1;
            //Fix ID
            newRow.Cells[COL_CONFIGID].ReadOnly = true;

            // The ID stays read-only while the enabled check box is left editable.
            newRow.Cells[COL_ENABLED].ReadOnly = false;

            //Description doesn't need checks

            if(autoASCIIString) {
                newRow.Cells[COL_ASCIISTRING].Value = JalvirixAscii.GetAutoASCIIString(cfg_id);
            }
            return oldDataRow;
        }

        /// <summary>
        /// True when the list exists and at least one object is enabled; a null or empty list gives
        /// false.
        /// </summary>
        internal bool CheckMinimumObjectEnabled() {
            if(_asciiObjects != null) {
                if(_asciiObjects.Exists(x => x.isEnabled == true))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text 0 when the object passes; otherwise it sets firstError to the object's
        /// config ID and returns a message. The character check runs first, so a string that is too
        /// long and also holds a character at or above 0x100 reports the character problem. Length
        /// is counted in characters against MAX_ASCII_STRING (32).
        /// </summary>
        internal string CheckProjectObjects(AsciiObject checkObject, ref int firstError) {
            string asciiString = checkObject.asciiString;
            for(int i = 0; i < asciiString.Length; i++) {
                if(asciiString[i] >= 0x100) {
                    firstError = checkObject.configID;
                    return "ASCII String contains non valid characters";
                }
            }
            if(checkObject.asciiString.Length > MAX_ASCII_STRING) {
                firstError = checkObject.configID;
                return "ASCII String is too long";
            }
            return "0";
        }

        /// <summary>
        /// Always reports success.
        /// </summary>
        internal bool CheckMBSParams() {
            return true;
        }

        public override string GetTabName() {
            return _myTabName;
        }

        public override string GetPrefix() {
            return _myPrefix;
        }

        /// <summary>
        /// Raised by AutoASCIIString for each cell it changes, with a CellModificationModel as the
        /// sender.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised from the ASCII string cell's options button, with an AsciiAutoEnumStruct as the
        /// sender.
        /// </summary>
        public event EventHandler AutoEnumASCIIString;


        /// <summary>
        /// Every column accepts multi-selection.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex) {
            return true;
        }

        /// <summary>
        /// Shifts the IDs of every object after position offset by increment, replacing each object
        /// with an updated copy; the object at offset keeps its ID. With offset 2, increment 1 and
        /// five objects, the objects at positions 3 and 4 go from IDs 3 and 4 to 4 and 5. The sum
        /// is cast to short, and the external ID is set to the same value.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1) {
            //We have to increment the externalID and the configId of asciiObjects from IDx
            for(int j = offset + 1; j < _asciiObjects.Count; j++) {
                int incrementedConfigID = _asciiObjects[j].configID + increment;
                AsciiObject tempObject = new AsciiObject(_asciiObjects[j]);
                tempObject.configID = (short)incrementedConfigID;
                tempObject.externalID = (short)incrementedConfigID;
                _asciiObjects[j] = tempObject;
            }
        }

        /// <summary>
        /// Helper function that builds an ASCII object from the values of a row.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="offsetColumn"></param>
        /// <param name="offsetCfgId"></param>
        /// <param name="isError"></param>
        /// <param name="isGeneral"></param>
        /// <returns></returns>
        internal AsciiObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isGeneral = false) {
            // Every COL_ position is shifted by offsetColumn, so the row may come from a grid with
            // extra leading columns. The IDs come from offsetCfgId, not from the row.
            AsciiObject tempObject = new AsciiObject();
            tempObject.configID = offsetCfgId;
            tempObject.externalID = (short)tempObject.configID;
            tempObject.isEnabled = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            tempObject.rwMode = (AsciiReadWrite)JalvirixAscii.GetIndexFromString(row.Cells[COL_READWRITE + offsetColumn].Value.ToString());
            tempObject.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            tempObject.adMode = (AsciiAdMode)JalvirixAscii.GetIndexFromString(row.Cells[COL_DIGITAL + offsetColumn].Value.ToString());
            tempObject.sponsEnabled = Convert.ToBoolean(row.Cells[COL_SPONS + offsetColumn].Value);
            tempObject.asciiString = row.Cells[COL_ASCIISTRING + offsetColumn].Value.ToString();
            tempObject.rwMode = (AsciiReadWrite)JalvirixAscii.GetIndexFromString(row.Cells[COL_READWRITE + offsetColumn].Value.ToString());
            // Filters and operations are both parsed from the second-to-last cell; the two calls
            // differ only in their second flag.
            tempObject.filterIDs = JalvirixConversion.ConvertStringToConversion(true, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            tempObject.operationIDs = JalvirixConversion.ConvertStringToConversion(true, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            // With isError set, the object is marked fixed and virtual, as the imports do for
            // virtual signals.
            if(isError) {
                tempObject.isFixed = true;
                tempObject.isVirtual = true;
            }
            else {
                tempObject.isFixed = false;
                tempObject.isVirtual = false;
            }
            tempObject.isGeneral = isGeneral;
            return tempObject;
        }


        /// <summary>
        /// Builds a Modbus object that uses the given ID as both config and external ID. It is
        /// enabled, unsigned, 16 bits long, read/write, at address 0 with bit -1, with empty
        /// conversion lists and conversionID 255.
        /// </summary>
        internal Protocols.MB.MbsObject ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF) {
            Protocols.MB.MbsObject tempEsfObject = new Protocols.MB.MbsObject();
            tempEsfObject.configID = (short)cfgID;
            tempEsfObject.externalID = tempEsfObject.configID;
            tempEsfObject.description = "";
            tempEsfObject.isGeneral = false;
            tempEsfObject.isFixed = false;
            tempEsfObject.isVirtual = false;
            tempEsfObject.isEnabled = true;
            tempEsfObject.format = Protocols.MB.MbmObjectType.UNSIGNED;
            tempEsfObject.address = 0;
            tempEsfObject.bit = -1;
            tempEsfObject.dataLength = 16;
            tempEsfObject.readWrite = Protocols.MB.MbsReadWrite.READWRITE;
            tempEsfObject.filterIDs = new List<ConversionId>();
            tempEsfObject.operationIDs = new List<ConversionId>();
            tempEsfObject.conversionID = 255;
            return tempEsfObject;
        }

        internal void UpdateMBSParametersFromXBL(XblNode mbsXBL) {
        }

        /// <summary>
        /// True for the WRITE and READ_WRITE modes and false for any other mode; index is a list
        /// position.
        /// </summary>
        public override bool GetWriteEnabled(int index) {
            if(_asciiObjects[index].rwMode == AsciiReadWrite.READ_WRITE || _asciiObjects[index].rwMode == AsciiReadWrite.WRITE) {
                return true;
            }
            return false;
        }

        internal void GetVisibleColumns(List<int> visibleCols, int offset) {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_READWRITE + offset);
            visibleCols.Add(COL_DIGITAL + offset);
            visibleCols.Add(COL_SPONS + offset);
            visibleCols.Add(COL_ASCIISTRING + offset);
            visibleCols.Add(COL_READWRITE + offset);
        }

        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex) {
            return true;
        }

        /// <summary>
        /// Numbers the ASCII strings of the selected cells. If any selected cell is outside the
        /// ASCII string column, it returns false before changing anything. Otherwise the cells are
        /// sorted by row and given D addresses from startIndex in steps of increment: start 10 and
        /// step 5 over three rows give D0010, D0015 and D0020.
        /// </summary>
        internal bool AutoASCIIString(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset) {
            List<DataGridViewCell> selectedCells = new List<DataGridViewCell>();
            foreach(DataGridViewCell cell in cellCollection) {
                if(cell.ColumnIndex != COL_ASCIISTRING + colOffset)
                    return false;
                selectedCells.Add(cell);
            }
            //We must order the cell collection before iterating
            selectedCells = selectedCells.OrderBy(x => x.RowIndex).ToList();
            int aux = startIndex;
            for(int i = 0; i < selectedCells.Count; i++) {
                // The object is found from the row's one-based ID cell minus one, which relies on
                // configID matching the list position.
                int asciiIndex = Convert.ToInt32(selectedCells[i].OwningRow.Cells[COL_CONFIGID + colOffset].Value) - 1;
                AsciiObject tempObject = new AsciiObject(_asciiObjects[asciiIndex]);
                tempObject.asciiString = "D" + aux.ToString().PadLeft(4, '0');
                _asciiObjects[asciiIndex] = tempObject;
                // The grid learns of each change through UpdateObjectInDataGridView, which
                // receives the cell's row and column and the new string.
                UpdateObjectInDataGridView(new CellModificationModel() { ColIndex = COL_ASCIISTRING + colOffset, NewValue = tempObject.asciiString, ObjIndex = -1, RowIndex = selectedCells[i].RowIndex }, new EventArgs());
                aux += increment;
            }
            return true;
        }

        /// <summary>
        /// Copies the settings into the form. Before showing them it replaces out-of-range values
        /// in the fields themselves, so a call can change the configuration that is later saved.
        /// </summary>
        internal void LoadFormOptions(frmInternalAscii internalForm, bool rtuDisabled = false) {
            // With rtuDisabled, media is forced to 1, which also makes CreateInternalXBLNode leave
            // out the serial node, and the media selector is locked.
            if(rtuDisabled) {
                internalForm.cb_media.SelectedIndex = 1;
                internalForm.cb_media.Enabled = false;
                media = 1;
            }
            else {
                internalForm.cb_media.SelectedIndex = media;
            }
            // detectCOV chooses between the two radio buttons: one is checked and the other
            // cleared.
            if(detectCOV) {
                internalForm.rb_updateCOV.Checked = true;
                internalForm.rb_updateAlways.Checked = false;
            }
            else {
                internalForm.rb_updateCOV.Checked = false;
                internalForm.rb_updateAlways.Checked = true;
            }
            internalForm.cb_ansRequired.Checked = answerRequired;
            internalForm.cb_useCustomStrings.Checked = !customStrings;
            internalForm.cb_useCustomStrings.Checked = customStrings;
            internalForm.tb_readCmd.Text = readCommand;
            internalForm.tb_writeCmd.Text = writeCommand;

            // SERIAL CONFIG //
            if(baudRate < 1200 || baudRate > 115200)	// up to 115200 by standard
                baudRate = 19200;
            // A baud rate outside 1200 to 115200 has just been reset to 19200; a connection type
            // other than 0 or 1 becomes 0.
            if(connectionType < 0 || connectionType > 1)
                connectionType = 0;
            // Populate items
            internalForm.cb_baudrate.Text = baudRate.ToString();
            internalForm.cb_dataBits.Text = dataBits.ToString();
            internalForm.cb_parity.SelectedIndex = parity;
            internalForm.cb_stopBits.Text = stopBits.ToString();
            internalForm.cb_conType.SelectedIndex = connectionType;

            // The four known combinations of data bits, parity and stop bits select data-type
            // entries 0 to 3. Any other combination falls back to entry 0, the entry the defaults
            // also select.
            if(dataBits == 8 && parity == 0 && stopBits == 1)
                internalForm.cb_dataType.SelectedIndex = 0;
            else if(dataBits == 8 && parity == 2 && stopBits == 1)
                internalForm.cb_dataType.SelectedIndex = 1;
            else if(dataBits == 8 && parity == 1 && stopBits == 1)
                internalForm.cb_dataType.SelectedIndex = 2;
            else if(dataBits == 8 && parity == 0 && stopBits == 2)
                internalForm.cb_dataType.SelectedIndex = 3;
            else
                internalForm.cb_dataType.SelectedIndex = 0;

            // TCP CONFIG //
            if(tcpPort <= 0 || tcpPort >= 65536)
                tcpPort = 5000;
            // A port outside 1..65535 has just been reset to 5000. Keep-alive values outside 0 to
            // 1440 are reset to 10, the same value SetDefaultParams uses.
            if(keepAlive < 0 || keepAlive > 1440)
                keepAlive = 10;
            internalForm.nb_tcpPort.Value = tcpPort;
            internalForm.nb_keepAlive.Value = keepAlive;
        }

        /// <summary>
        /// Only the ASCII string, read/write and spons columns are shown in the summary.
        /// </summary>
        internal bool VisibleSummaryCol(int index) {
            bool ret = false;
            if(index == this.COL_ASCIISTRING)
                return true;
            if(index == this.COL_READWRITE)
                return true;
            if(index == this.COL_SPONS)
                return true;
            return ret;
        }

        /// <summary>
        /// Only the ID column sorts numerically; the others sort as text.
        /// </summary>
        public override bool SortByNumber(int index) {
            bool ret = false;
            //Set here the columns in which sorting will be by number instead of alphabetical
            if(index == COL_CONFIGID)
                return true;
            return ret;
        }

        /// <summary>
        /// Accepts every value with no message.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null) {
            errorMessage = "";
            error = RowValidation.OK;
            return true;
        }

        /// <summary>
        /// Reads a status line of the form prefix:hexIndex=value;... The hex index is a position in
        /// _enabledAsciiObjects, and id receives that object's config ID. For p:0000000A=12.5;x the
        /// index is 10 and the value text is 12.5. A value of f, or an empty value, gives 255
        /// instead.
        /// </summary>
        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id) {
            string[] splitResult = line.Split('=');
            // We can assume first half of the status line to be valid | Parse Object Index
            int objIndex = int.Parse(splitResult[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
            // The index must lie within _enabledAsciiObjects, otherwise the list indexer throws.
            id = _enabledAsciiObjects[objIndex].configID;
            // At this point we now the objIndex, do now assume the value is valid, could be empty...
            // However, if it's not empty, it must have a D-number already..

            if(splitResult[1] == "f" || splitResult[1] == "") {
                value = 255;
                return;
            }
            string[] splitAgain = splitResult[1].Split(';');
            string valueString = splitAgain[0];
            // Only the text before the first semicolon is parsed; the rest of the line is ignored.
            value = JalvirixUtils.TypeUtils.ParseDoubleFromValueString(valueString);
        }

        /// <summary>
        /// Finds the enabled object by config ID and passes it, its position and the value to the
        /// line builder. An empty line from the builder is returned empty; otherwise 0AS: is put in
        /// front.
        /// </summary>
        internal string CreateInternalUpdateValueLine(string value, int objConfigID) {
            int index = _enabledAsciiObjects.FindIndex(x => x.configID == objConfigID);
            string normalLine = JalvirixAscii.CreateSignalViewerLineNoPrefix(_enabledAsciiObjects[index], index, value);
            if(normalLine == "")
                return "";
            return "0AS:" + normalLine;
        }

        /// <summary>
        /// Sends the object's position in _enabledAsciiObjects as eight upper-case hex digits, so
        /// position 26 becomes 0000001A. The digits come after 0, the protocol prefix and a colon,
        /// and are followed by a question mark.
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID) {
            string tempString = _enabledAsciiObjects.FindIndex(x => x.configID == objConfigID).ToString("X");
            tempString = tempString.PadLeft(8, '0');
            // The ascii internal prefix is always the same   
            return "0" + JalvirixUtils.ProtocolUtils.GetProtocolPrefix(Internal_Protocol.ASCII) + ":" + tempString + "?";
        }

        #endregion Public Interface
    }
}
