/*
 * Joins an ASCII internal protocol to a KNX external protocol in one project. Each signal is an
 * ASCII object in mInternal._asciiObjects that pairs, by list position, with a KNX com object in
 * mExternal._knxObjects, and adding, inserting, deleting, moving and importing always change both
 * lists together. A grid row holds the internal columns first, then the external columns, then two
 * conversion cells, so many methods split or shift column indexes by mInternal.columnsCount.
 * Before an XBL build, PreXBLActions copies the enabled objects, sorts them by ASCII string, links
 * their external IDs and assigns conversion IDs. The settings forms report changes through
 * handlers that raise UpdateNeedSave only when a stored value really differs.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.ASCII;
using QuameTix.Protocols.ASCII.Internal;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.External;
using MetroFramework;
#endregion

namespace QuameTix.Projects
{
    public class JalvirixProjectAsciiKnx : JalvirixProject
    {
        #region attributes

        /// <summary>
        /// Holds the ASCII objects, the serial and TCP settings and the object limit; entry i here
        /// is the partner of entry i in mExternal.
        /// </summary>
        private InternalAscii mInternal;
        /// <summary>
        /// Holds the KNX com objects and the KNX settings; its object lists are kept the same
        /// length and order as those of mInternal.
        /// </summary>
        private ExternalKnx mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// Read by UpdateProjectLicense: a license string from the device sets the object limits
        /// only while this is 0.
        /// </summary>
        private int licenseType = 0;

        #endregion //attributes

        #region events

        /// <summary>
        /// Raised with an empty-string sender when the whole signals grid has to be rebuilt, for
        /// example after an import.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Raised with a CellModificationModel as sender, so the grid can refresh a single cell.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        /// <summary>
        /// Raised when project data changed and the project needs saving again.
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Re-raised from the ASCII protocol's auto-enumeration of ASCII strings.
        /// </summary>
        public override event EventHandler AutoEnumASCIIColMainHandler;

        /// <summary>
        /// Re-raised from the KNX protocol's auto-enumeration of group addresses.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;

        #endregion //events

        public override CompId CompatibilityID { get { return CompId.IBOX_ASCII_KNX; } }

        /// <summary>
        /// Checked by CheckProject right after the minimum-object check; when false, the project
        /// fails with a general KNX-parameter error.
        /// </summary>
        bool CheckKNXParams = true;

        /// <summary>
        /// Creates both protocol handlers and sends their grid-update and auto-enumeration events
        /// on through this project's own events; initializeForm goes to the base class and to both
        /// handlers.
        /// </summary>
        public JalvirixProjectAsciiKnx(bool initializeForm = true) : base(Internal_Protocol.ASCII, External_Protocol.KNX, initializeForm)
        {
            mInternal = new InternalAscii(false, initializeForm);
            // The three ASCII events are re-raised as UpdateSignalsGridView,
            // UpdateThisSignalGridView and AutoEnumASCIIColMainHandler.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals; mInternal.UpdateObjectInDataGridView += UpdateThisSignal; mInternal.AutoEnumASCIIString += AutoEnumASCIIString;
            // KNX objects use the COMMON datapoint-type selection.
            mExternal = new ExternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mExternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress; mExternal.UpdateObjectInDataGridView += UpdateThisSignal;

            OemCodes.Add(0);
        }

        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            // Invoke on an event with no subscriber throws NullReferenceException, so the main
            // form has to attach a handler before any KNX auto-enumeration is raised.
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        //***************** XML Methods *****************//

        public override void ParseInternalProtocol(XmlNode node)
        {
            // XML loading and saving for each side is handed entirely to the matching protocol
            // object.
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        //***************** V4 Methods *****************//

        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            // Imports the internal side of an older V4 project from its INI file and its signals
            // file. Any exception, such as a non-numeric INI value, is swallowed and returns
            // false, and the fields already assigned stay as they are.
            try
            {
                //Serial Configuration
                mInternal.baudRate = Convert.ToInt32(V4Utils.ExtractV4Value(true, iniFile.IniReadValue("ASCI-INT", "Baudios", "")));
                mInternal.media = Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "RS_TCP", "0")));
                // The connection type, the read and write commands and the keep-alive of 30 are
                // fixed defaults for V4 imports and are not read from the INI file.
                mInternal.connectionType = 0;
                mInternal.tcpPort = Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "Port", "0")));

                //ASCII Configuration
                mInternal.writeCommand = "=";
                mInternal.readCommand = "?";
                mInternal.keepAlive = 30;

                //Get external comport to identify EXT_PROTOCOL
                externalName = iniFile.GetSectionNames()[0];

                //Fill Objects
                mInternal.ParseASCIIObjectsFromV4(signalsFile, "KNX");
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Imports the KNX side of a V4 project: the physical address from the KNX section, fixed
        /// key values, then the KNX objects from the signals file. conversions is returned as null
        /// on every path, and any exception gives false.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            bool _ret = false;
            conversions = null;

            try
            {
                // The PhyAdd text is converted to the integer form kept in physicalAddress; if
                // this throws, the import stops before any objects are read.
                mExternal.physicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("KNX", "PhyAdd", ""));
                mExternal.key1 = "0001";
                mExternal.key2 = "0002";
                mExternal.key3 = "0003";

                mExternal.ParseKNXObjectsFromBACV4(signalsFile);
                _ret = true;
            }
            catch { }

            return _ret;
        }

        //******************************** XBL Methods ***********************************************//

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Prepares the enabled objects for an XBL build in three passes, then builds the
        /// conversion table. Pass one copies each enabled ASCII object with externalID set to its
        /// place in the enabled list and appends the KNX object at the same index. The ASCII list
        /// is then sorted, and passes two and three rewrite the IDs so each side points at its
        /// partner's new position. Any exception is logged and becomes false with a resource
        /// message.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                mInternal._enabledAsciiObjects = new List<AsciiObject>();
                mExternal._enabledKnxObjects = new List<KnxComObject>();
                // A new link table is created on every call, replacing any earlier one.
                mLinkTable = new LinkTable();

                for (int i = 0; i < mInternal._asciiObjects.Count; i++)
                {
                    if(mInternal._asciiObjects[i].isEnabled)
                    {
                        // A copy is changed and stored, so the objects in _asciiObjects keep their
                        // own externalID values.
                        AsciiObject aux = new AsciiObject(mInternal._asciiObjects[i]);

                        // Example: if objects 0, 2 and 3 are enabled, they get externalID 0, 1 and
                        // 2, and the KNX list becomes [k0, k2, k3].
                        aux.externalID = (short)mInternal._enabledAsciiObjects.Count;
                        mInternal._enabledAsciiObjects.Add(aux);
                        mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                    }
                }

                // Ordinal order compares raw character codes, independent of culture, so "B" sorts
                // before "a". With strings B, A, C for objects 0, 2, 3, the list becomes [obj2 ext
                // 1, obj0 ext 0, obj3 ext 2], while the KNX list keeps its order.
                mInternal._enabledAsciiObjects = mInternal._enabledAsciiObjects.OrderBy(x => x.asciiString, StringComparer.Ordinal).ToList();

                for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
                {
                    // externalID still holds the position before sorting, which is the partner's
                    // index in the KNX list; in the example, i=0 reads 1, so k2 gets ExternalID 0.
                    int exID = mInternal._enabledAsciiObjects[i].externalID;

                    if(exID != -1)
                    {
                        KnxComObject aux = new KnxComObject(mExternal._enabledKnxObjects[exID]);

                        aux.ExternalID = (short)i;
                        mExternal._enabledKnxObjects[exID] = aux;
                    }
                }

                // Points each ASCII partner back at this KNX index. In the example, k0 has
                // ExternalID 1, so the ASCII entry at 1 (obj0) gets externalID 0; afterwards the
                // two lists index each other both ways.
                for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
                {
                    int exID = mExternal._enabledKnxObjects[i].ExternalID;

                    if(exID != -1)
                    {
                        AsciiObject aux = new AsciiObject(mInternal._enabledAsciiObjects[exID]);

                        aux.externalID = (short)i;
                        mInternal._enabledAsciiObjects[exID] = aux;
                    }
                }

                //CreateConversionsTable
                CreateConversionsTable();
            }
            catch(Exception ex)
            {
                // The error is logged, and the caller gets only the generic pre-XBL message.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives every enabled object a conversion ID. An object with filters or operations gets
        /// the index returned by CreateConversionList, which receives the shared activeConversions
        /// list; any other object gets 255. It reads the enabled lists, so PreXBLActions must have
        /// built and linked them first.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            // activeMappings is reset here but not filled by this method.
            activeMappings = new List<RemapLut>();

            for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
            {
                // 255 is kept when the object has neither filters nor operations.
                int conversionID = 255;

                if (mInternal._enabledAsciiObjects[i].filterIDs.Count > 0 || mInternal._enabledAsciiObjects[i].operationIDs.Count > 0)
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledAsciiObjects[i].filterIDs, mInternal._enabledAsciiObjects[i].operationIDs, mFilters, mOperations, activeConversions);

                AsciiObject aux = new AsciiObject(mInternal._enabledAsciiObjects[i]);

                // The ID is cast to short and set on a copy that replaces the list entry.
                aux.conversionID = (short)conversionID;
                mInternal._enabledAsciiObjects[i] = aux;
            }

            // The KNX pass hands CreateConversionList the same activeConversions list the ASCII
            // pass used.
            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                int conversionID = 255;

                if (mExternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mExternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledKnxObjects[i].FilterIDs, mExternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);

                KnxComObject aux = new KnxComObject(mExternal._enabledKnxObjects[i]);

                aux.ConversionID = (short)conversionID;
                mExternal._enabledKnxObjects[i] = aux;
            }
        }

        /// <summary>
        /// This project has nothing to do after an XBL build, so it always succeeds.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Only the fourth XBL element is used, cast to XblNode, to refresh the KNX parameters; a
        /// shorter list or another element type throws, is logged and returns false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XblInfo)
        {
            try
            {
                mExternal.UpdateKNXParametersFromXBL((XblNode)XblInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets both object limits from a device license string when licenseType is 0. The values
        /// 600 and 3000 become the limit; any other number sets -1, which CheckLicense treats as no
        /// limit. A non-numeric string makes Convert.ToInt32 throw out of this method.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int _license = Convert.ToInt32(appLicense);

            //License comes from device
            if (licenseType == 0)
            {
                switch (_license)
                {
                    case 600:
                        // Both sides get the same limit because each ASCII object has exactly one
                        // KNX partner.
                        mInternal.maxObjects = mExternal.maxObjects = _license;   
                        break;
                    case 3000:
                        mInternal.maxObjects = mExternal.maxObjects = _license;
                        break;
                    default:
                        mInternal.maxObjects = mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a license picked in a selector: index 1 gives 600, index 2 gives 3000, and any
        /// other index first sets the limit to -1, then applies the device license string through
        /// UpdateProjectLicense when one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = mExternal.maxObjects = 600;
                    break;
                case 2:
                    mInternal.maxObjects = mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = mExternal.maxObjects = -1;

                    //We must use the license read from the device, no user input (UNLIMITED option)
                    if (deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        /// <summary>
        /// Counts the enabled objects in the full ASCII list; the KNX list is not counted.
        /// </summary>
        public override int GetActiveSignals()
        {
            int ret = 0;

            foreach (AsciiObject item in mInternal._asciiObjects)
            {
                if (item.isEnabled)
                    ret++;
            }

            return ret;
        }

        /// <summary>
        /// Returns the internal limit; -1 means no limit is set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Maps a license value to display text in which the association limit is twice the
        /// group-address limit; any other number gives "-", and a non-numeric string throws.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 600:
                    return "Max GA=600 / Max Associations=1200";
                case 3000:
                    return "Max GA=3000 / Max Associations=6000";
                default:
                    return "-";
            }
        }

        #region Excel

        /// <summary>
        /// Checks an edited grid row in three stages: internal cells, external cells, then project
        /// rules. Each protocol stage works on cloned cells in a scratch row, so its check sees
        /// column indexes from 0, and the results are copied back into the same row. If either
        /// check clears isCorrect, the method returns null at once, and any internal values already
        /// copied back stay in the row.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow _dataRow = oldDataRow;
            DataGridViewRow tempDataRow = new DataGridViewRow();

            //Extract isVirtual from enable checkbox value
            bool isVirtual = !Convert.ToBoolean(oldDataRow.Cells[1].Value);

            //Internal
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // The original cell and its clone are both unlocked; the protocol check decides
                // the final ReadOnly state, which is copied back afterwards.
                oldDataRow.Cells[i].ReadOnly = false;

                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value; tempDataRow.Cells.Add(auxCell); auxCell.ReadOnly = false;
            }

            tempDataRow = mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);

            if (!isCorrect)
                return null;
            else
            {
                for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
                {
                    _dataRow.Cells[i].Value = tempDataRow.Cells[i].Value;
                    _dataRow.Cells[i].ReadOnly = tempDataRow.Cells[i].ReadOnly;
                }
            }

            tempDataRow = new DataGridViewRow();

            //External
            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value; tempDataRow.Cells.Add(auxCell); auxCell.ReadOnly = false;
            }

            // indexChanged is shifted into the external range. For example, with 8 internal
            // columns an edit at grid column 10 is reported as external column 2, and an internal
            // edit gives a negative number.
            tempDataRow = mExternal.CheckThisRow(tempDataRow, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);

            if (!isCorrect)
                return null;

            int step = mInternal.GetInternalCols().Count;

            for (int i = step; i < mExternal.GetExternalCols().Count + step; i++)
            {
                DataGridViewCell auxCell = tempDataRow.Cells[i - step];

                // Cells the external check left null are skipped, so the grid keeps those values.
                if (auxCell != null)
                {
                    _dataRow.Cells[i].Value = auxCell.Value;
                    _dataRow.Cells[i].ReadOnly = auxCell.ReadOnly;
                }
            }

            //Specific project checks
            _dataRow = CheckThisRowSpecific(_dataRow, indexChanged);

            return _dataRow;
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The sender is replaced by an empty string, so listeners receive only the event
            // arguments.
            UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; any other type throws
            // InvalidCastException.
            CellModificationModel args = (CellModificationModel)sender;

            UpdateThisSignalGridView.Invoke(args, e);
        }

        private void AutoEnumASCIIString(object sender, EventArgs e)
        {
            AutoEnumASCIIColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Builds one grid row per object: internal cells, external cells, then the conversion text
        /// and button. Rows are coloured and then given the project's ReadOnly rules. Any exception
        /// discards all rows and returns false with the exception message appended.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> _rows = new List<DataGridViewRow>();

            try
            {
                // objectsCount serves as the length of both object lists, so it has to match each
                // of them.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref tempRow, i, false);
                    mExternal.PopulateRow(ref tempRow, i);

                    //Populate Conversion parameters
                    PopulateExtraParameters(ref tempRow, i);

                    //For editable area, the foreground is black
                    Color _foreColor = JalvirixColors.FORE_CELL_ENABLED;

                    foreach (DataGridViewCell dc in tempRow.Cells)
                    {
                        //Independently of ReadOnly state, we have to modify the color for virtual objects
                        if (mInternal._asciiObjects[i].isVirtual)
                        {
                            // Virtual takes precedence: a virtual row is never painted white, even
                            // when its enable cell is set.
                            dc.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(tempRow.Cells[1].Value) == true)
                        {
                            dc.Style.BackColor = System.Drawing.Color.White;
                        }

                        // Rows that are neither virtual nor enabled keep their default background;
                        // only the text colour is set.
                        dc.Style.ForeColor = _foreColor;
                    }

                    // The row is added before the later passes; those passes change the same row
                    // object, so the list entry reflects them.
                    _rows.Add(tempRow);

                    //Apply specifics 
                    ApplyRowVisualization(tempRow, i);

                    //Specific project checks
                    tempRow = CheckThisRowSpecific(tempRow, -1, _rows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;

                return false;
            }

            rows = _rows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Applies rules that hold only for the ASCII-to-KNX pairing. The ASCII read/write and
        /// digital cells are first derived from the KNX flags and datapoint type, which is why
        /// those two cells are read-only on every row. Virtual objects also lock the config ID,
        /// description and conversion cells. The object is found from the one-based ID in cell 0:
        /// ID 1 is _asciiObjects[0].
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            //Modify ASCIIObjectType from KNX
            dataGridViewRow = ModifyASCIIObjectTypeFromKNX(dataGridViewRow);

            int index = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            if (mInternal._asciiObjects[index].isVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_READWRITE].ReadOnly = true;
                // The first column after both protocol blocks is the conversion text cell added by
                // PopulateExtraParameters.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true; //Conversions
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_READWRITE].ReadOnly = true; 
            }

            //We must ensure that ASCII String can only be modified when autoASCIIString is not enabled
            dataGridViewRow.Cells[mInternal.COL_ASCIISTRING].ReadOnly = mInternal.autoASCIIString;

            return dataGridViewRow;
        }

        /// <summary>
        /// Derives the ASCII direction and the digital or analog mode from the KNX columns of the
        /// row. T or R set gives WRITE, or READ_WRITE if W or U is also set; only W or U gives
        /// READ; no flag at all leaves READ. Example: T="T", R empty, W="W" gives READ_WRITE.
        /// </summary>
        private DataGridViewRow ModifyASCIIObjectTypeFromKNX(DataGridViewRow row)
        {
            AsciiReadWrite readWrite = AsciiReadWrite.READ; AsciiAdMode adMode;

            int step = mInternal.GetInternalCols().Count;

            // Each flag cell is compared with its own letter, and any other text counts as unset;
            // a null cell value throws here.
            string t = row.Cells[step + mExternal.COL_T].Value.ToString();
            string r = row.Cells[step + mExternal.COL_R].Value.ToString();
            string w = row.Cells[step + mExternal.COL_W].Value.ToString();
            string u = row.Cells[step + mExternal.COL_U].Value.ToString();
            string dpt = row.Cells[step + mExternal.COL_DPT].Value.ToString();

            if (t == "T" || r == "R")
            {
                if (w == "W" || u == "U")
                    readWrite = AsciiReadWrite.READ_WRITE;
                else
                    readWrite = AsciiReadWrite.WRITE;
            }
            else if (w == "W" || u == "U")
                readWrite = AsciiReadWrite.READ;

            // Datapoint types starting with "1.", the one-bit KNX types such as "1.001: switch",
            // are digital; all others are analog.
            if (dpt.StartsWith("1."))
                adMode = AsciiAdMode.DIGITAL;
            else
                adMode = AsciiAdMode.ANALOG;

            row.Cells[mInternal.COL_READWRITE].Value = JalvirixAscii.GetRWStringFromIndex(readWrite);
            row.Cells[mInternal.COL_DIGITAL].Value = JalvirixAscii.ConvertADToString(adMode);

            return row;
        }

        /// <summary>
        /// Appends the conversion text cell and the button cell to a row. Clicking the button opens
        /// the conversion dialog for that row's ASCII and KNX objects and writes the result into
        /// both object lists and the text cell.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell oCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell eCell = new DataGridViewTextBoxCell();
            eCell.Value = "";

            oCell = new DataGridViewTextButtonCell() { ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                var control = (Control)o;
                // The row is found at click time from the grid's first selected cell and its
                // one-based ID in cell 0, not from the index the row was built with; the button's
                // parent's parent must be the grid.
                DataGridViewCell fromButton = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                i = Convert.ToInt32(fromButton.OwningRow.Cells[0].Value) - 1;
                // The text cell is the column just left of the button. The grid row is fetched by
                // object index, so grid row i must show object i.
                DataGridViewCell textCell = ((DataGridView)control.Parent.Parent).Rows[i].Cells[fromButton.ColumnIndex - 1];

                //Conversions
                ConversionObject internalObj = JalvirixConversion.GetConversionObject(mInternal._asciiObjects[i]);
                ConversionObject externalObj = JalvirixConversion.GetConversionObject(mExternal._knxObjects[i]);

                using (frmSelectConversion _frm = new frmSelectConversion(mFilters, mOperations, internalObj, externalObj, Internal_Protocol.ASCII, External_Protocol.KNX))
                {
                    _frm.ShowDialog();

                    // Nothing changes unless the dialog set saveResults.
                    if (_frm.saveResults)
                    {
                        //Update ascii object and KNX object with new conversions
                        mInternal._asciiObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._asciiObjects[i], _frm.InternalObject);
                        mExternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._knxObjects[i], _frm.ExternalObject);

                        //Update cell value
                        if (_frm.InternalObject.filterIDs.Count != 0 || _frm.InternalObject.operationIDs.Count != 0 ||
                            _frm.ExternalObject.filterIDs.Count != 0 || _frm.ExternalObject.operationIDs.Count != 0)
                        {
                            // The summary text covers the internal and external filters and
                            // operations together and the button shows "Enabled"; with none on
                            // either side the text is cleared and the button shows "-".
                            textCell.Value = JalvirixConversion.CreateStringFromConversions(_frm.InternalObject.filterIDs, _frm.InternalObject.operationIDs,
                                                                                           _frm.ExternalObject.filterIDs, _frm.ExternalObject.operationIDs, -1);
                            e.Text = "Enabled";
                        }
                        else
                        {
                            textCell.Value = "";
                            e.Text = "-";
                        }

                        //SaveNeeded
                        UpdateNeedSave.Invoke("", e);
                    }
                }

                // The click is marked handled whether or not anything was saved.
                e.Handled = true;
            } };

            if (mInternal._asciiObjects[i].filterIDs.Count != 0 || mInternal._asciiObjects[i].operationIDs.Count != 0 ||
                mExternal._knxObjects[i].FilterIDs.Count != 0 || mExternal._knxObjects[i].OperationIDs.Count != 0)
            {
                eCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._asciiObjects[i].filterIDs, mInternal._asciiObjects[i].operationIDs, mExternal._knxObjects[i].FilterIDs, mExternal._knxObjects[i].OperationIDs, -1);
                oCell.Value = "Enabled";
            }
            else oCell.Value = "-";

            row.Cells.Add(eCell);
            row.Cells.Add(oCell);

            // Virtual objects cannot open the conversion dialog.
            if(mInternal._asciiObjects[i].isVirtual)
            {
                oCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Saves an edited row into the objects. The cells of each side are cloned into a scratch
        /// row so the protocol save sees columns from 0, and both saves receive the zero-based
        /// index taken from the one-based ID in cell 0.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow _dataRow = new DataGridViewRow();
            int objConfigID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            //Internal
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                System.Windows.Forms.DataGridViewCell auxCell = (System.Windows.Forms.DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value; _dataRow.Cells.Add(auxCell);
            }

            mInternal.SaveThisRow(_dataRow, objConfigID);

            _dataRow = new DataGridViewRow();

            //External
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                System.Windows.Forms.DataGridViewCell auxCell = (System.Windows.Forms.DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value; _dataRow.Cells.Add(auxCell);
            }

            mExternal.SaveThisRow(_dataRow, objConfigID);
        }

        /// <summary>
        /// Adds one signal pair with default settings. With indexRow -1 or an empty list, it
        /// appends at the end and returns a filled row; otherwise it inserts after indexRow,
        /// re-sorts both lists and returns a row with no cells.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow _returnRow = new DataGridViewRow();

            // Example for the append path with 5 existing objects: the new object gets config and
            // external ID 5, name "Obj_5" and string "D0005".
            if (indexRow == -1 || mInternal._asciiObjects.Count == 0)
            {
                //Internal
                mInternal.CreateASCIIObject(mInternal._asciiObjects.Count, mInternal._asciiObjects.Count, "Obj_" + mInternal._asciiObjects.Count.ToString(), false, "D" + mInternal._asciiObjects.Count.ToString().PadLeft(4, '0'),
                                AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false, -1, false);

                // objectsCount is kept in step by hand here rather than read from the list length.
                mInternal.objectsCount++;

                //External
                mExternal.CreateKNXObject(mExternal._knxObjects.Count, mExternal._knxObjects.Count, "1.001: switch", "",
                                        true, false, false, true, false, true, 3, 0, 0, null, "");
                mExternal.objectsCount++;

                //Update table
                _returnRow = new DataGridViewRow();
                // Both counts are equal at this point, so either gives the index of the new pair.
                mInternal.PopulateRow(ref _returnRow, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref _returnRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref _returnRow, mInternal.objectsCount - 1);
            }
            else
            {
                //Increment all Objs id under indexRow
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);

                // The new ID is one past the object at indexRow; inserting after configID 2 gives
                // ID 3, name "Obj_3" and string "D0003".
                int aux = mInternal._asciiObjects[indexRow].configID + 1;

                //Internal
                mInternal.CreateASCIIObject(aux, aux, "Obj_" + aux.ToString(), false, "D" + aux.ToString().PadLeft(4, '0'),
                                AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false, -1, false);

                mInternal.objectsCount++;

                //External
                mExternal.CreateKNXObject(aux, aux, "1.001: switch", "",
                                        true, false, false, true, false, true, 3, 0, 0, null, "");
                mExternal.objectsCount++;

                //Sort List
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                // Sorting by config ID moves the new objects into place; both lists are sorted the
                // same way, so index i still pairs the two sides.
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();
            }

            return _returnRow;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow, with consecutive IDs; with indexRow -1,
        /// nothing is created. Example: after configID 4 with count 3, the new IDs are 5, 6 and 7.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            //Create multiple objects
            if (indexRow != -1)
            {
                //Increment all Objs id under indexRow
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                int aux = mInternal._asciiObjects[indexRow].configID + 1;

                for (int i = aux; i < aux + count; i++)
                {
                    //Internal
                    mInternal.CreateASCIIObject(i, i, "Obj_" + i.ToString(), false, "D" + i.ToString().PadLeft(4, '0'),
                                    AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false, -1, false);

                    mInternal.objectsCount++;

                    //External
                    mExternal.CreateKNXObject(i, i, "1.001: switch", "",
                                            true, false, false, true, false, true, 3, 0, 0, null, "");
                    mExternal.objectsCount++;
                }

                //Sort List
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index, then renumbers each remaining object so its configID and
        /// externalID equal its new list position. Example: deleting index 1 from four objects
        /// turns IDs 0, 2, 3 into 0, 1, 2.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._asciiObjects.RemoveAt(index);
            mExternal._knxObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._knxObjects.Count;

            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                AsciiObject aux = new AsciiObject(mInternal._asciiObjects[i]);
                aux.configID = (short)i; aux.externalID = (short)i;
                mInternal._asciiObjects[i] = aux;
            }

            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KnxComObject aux = new KnxComObject(mExternal._knxObjects[i]);
                aux.ConfigID = (short)i; aux.ExternalID = (short)i;
                mExternal._knxObjects[i] = aux;
            }
        }

        /// <summary>
        /// Fixed objects cannot be removed; every other object can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._asciiObjects[index].isFixed)
                return false;
            else
                return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._asciiObjects[index].isVirtual)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Always moves one place and reports a count of 1.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            // Both lists move together, so the pairing by index is kept.
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure: at least one enabled
        /// object, the KNX parameter flag, the license limit, then the per-object checks. Success
        /// depends on firstError being -1 after CheckObjects, so callers pass it in as -1.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            //Min
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            //Project specific parameters
            if (!CheckKNXParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }

            //Max
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString(); 
                return false;
            }

            errorMessage = CheckObjects(ref firstError);

            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            else
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
        }

        /// <summary>
        /// Drops filter and operation references whose ConversionIndex lies past the end of
        /// mFilters or mOperations. Example: with 3 filters, indexes 3 and above are removed and 0
        /// to 2 are kept.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                AsciiObject aux = new AsciiObject(mInternal._asciiObjects[i]);

                // The loop runs backwards, so RemoveAt does not shift entries that have not been
                // visited yet.
                for (int j = aux.filterIDs.Count; j > 0; j--)
                {
                    if (aux.filterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                        aux.filterIDs.RemoveAt(j - 1);
                }

                for (int j = aux.operationIDs.Count; j > 0; j--)
                {
                    if (aux.operationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                        aux.operationIDs.RemoveAt(j - 1);
                }

                mInternal._asciiObjects[i] = aux;
            }

            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KnxComObject aux = new KnxComObject(mExternal._knxObjects[i]);

                for (int j = aux.FilterIDs.Count; j > 0; j--)
                {
                    if (aux.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                        aux.FilterIDs.RemoveAt(j - 1);
                }

                for (int j = aux.OperationIDs.Count; j > 0; j--)
                {
                    if (aux.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                        aux.OperationIDs.RemoveAt(j - 1);
                }

                mExternal._knxObjects[i] = aux;
            }
        }

        /// <summary>
        /// Returns the ASCII settings form ready to embed: a child control (TopLevel false) that
        /// fills its container and scrolls, with its UpdateInfo event attached to
        /// UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalAscii _frm = (frmInternalAscii)GetInternalForm();
            _frm.UpdateInfo += UpdateInfoInternal;
            _frm.TopLevel = false;
            _frm.AutoScroll = true;
            _frm.Dock = DockStyle.Fill;

            return _frm;
        }

        /// <summary>
        /// Same set-up for the KNX form, with UpdateInfo attached to UpdateInfoExternal.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalKnx _frm = (frmExternalKnx)GetExternalForm();
            _frm.UpdateInfo += UpdateInfoExternal;
            _frm.TopLevel = false;
            _frm.AutoScroll = true;
            _frm.Dock = DockStyle.Fill;

            return _frm;
        }

        /// <summary>
        /// Checks the enabled objects for repeated ASCII strings, then runs each protocol's own
        /// object checks. Returns "0" when all pass, otherwise the first error text.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<AsciiObject> aux = mInternal._asciiObjects.Where(x => x.isEnabled && IsEnabledObject(x.configID)).ToList();
            // KNX objects are filtered by the enabled flag of their ASCII partner at ConfigID, so
            // aux2[i] matches aux[i] as long as ConfigID equals the list position.
            List<KnxComObject> aux2 = mExternal._knxObjects.Where(x => mInternal._asciiObjects[x.ConfigID].isEnabled && IsEnabledObject(x.ConfigID)).ToList();

            foreach (AsciiObject obj in aux)
            {
                string str = obj.asciiString;

                 // Any other enabled object with the same string, compared case-sensitively with
                 // ==, counts as a repeat. The reported index is the position in the filtered
                 // list: enabled strings D0001, D0002, D0001 report index 2 on the first pass.
                 int indx = aux.FindIndex(delegate (AsciiObject x)
                 {
                     return str == x.asciiString && ((x.configID != obj.configID));
                 });

                if(indx != -1)
                {
                    firstError = indx;
                    return "ASCII String repeated";
                }
            }

            // The protocol checks report success with the string "0"; the first other string stops
            // the loop.
            for (int i = 0; i < aux.Count; i++)
            {
                string error = mInternal.CheckProjectObjects(aux[i], ref firstError);
                if (error != "0")
                    return error;

                error = mExternal.CheckProjectObjects(aux2[i], ref firstError);
                if (error != "0")
                    return error;
            }

            return "0";
        }

        /// <summary>
        /// Builds the enabled lists only to count them against the limits; a limit of -1 skips the
        /// comparison. When the counts are within the limits, the lists are emptied again before
        /// returning true.
        /// </summary>
        private bool CheckLicense()
        {
            //Check enabled objects for limitations
            mInternal._enabledAsciiObjects = new List<AsciiObject>();
            mExternal._enabledKnxObjects = new List<KnxComObject>();

            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                if (mInternal._asciiObjects[i].isEnabled)
                {
                    AsciiObject aux = new AsciiObject(mInternal._asciiObjects[i]);

                    aux.externalID = (short)mInternal._asciiObjects.Count;
                    mInternal._enabledAsciiObjects.Add(aux);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                }
            }

            if (mInternal.maxObjects != -1)
            {
                if ((mInternal._enabledAsciiObjects.Count > mInternal.maxObjects) || (mExternal._enabledKnxObjects.Count > mExternal.maxObjects))
                    return false;
            }

            mInternal._enabledAsciiObjects.Clear();
            mExternal._enabledKnxObjects.Clear();

            return true;
        }

        /// <summary>
        /// Handles a change-of-value line. It strips up to two trailing line-break characters, so a
        /// line ending in "\r\n" loses both, one per check. Lines starting with "0" go to the ASCII
        /// parser and all others to the KNX parser, which fill id and value. On any exception, both
        /// are logged and set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                //Clean String
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                //Is ASCII CoV, else is KNX
                if (line.StartsWith("0"))
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                else
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);

                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 is the ASCII value column, and any other column builds a KNX update line;
        /// errors are logged and give an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            try
            {
                string retString = "";

                //InternalProtocol
                if(columnIndex == 1)
                    retString = mInternal.CreateInternalUpdateValueLine(value, id);
                else
                    retString = mExternal.CreateExternalUpdateValueLine(id, rowIndex, value);

                return retString;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Same column rule as CreateUpdateValueLine, for read requests.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string ret;

                if(columnIndex == 1)
                    ret = mInternal.CreateInternalAskValueLine(objConfigID);
                else
                    ret = mExternal.CreateExternalAskValueLine(objConfigID);

                return ret;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns the ASCII request at [0] and the KNX request at [1]; if either call throws, both
        /// come back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] ret = new string[2];

                ret[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                ret[1] = mExternal.CreateExternalAskValueLine(objConfigID);

                return ret;
            }
            catch (Exception ex)
            {
                string[] ret = new string[2] {"", ""};

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return ret;
            }
        }

        /// <summary>
        /// Loads objects from an imported grid, either added to the current lists or replacing
        /// them. The current lists are copied first. On any exception, a message box names the
        /// failing row, the copies are put back and the counts are reset from them.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._asciiObjectsForRestore = new List<AsciiObject>();
            // ToList makes a separate list, so later adds and clears on _asciiObjects do not reach
            // the copy.
            mInternal._asciiObjectsForRestore = mInternal._asciiObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KnxComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            // i records the row in progress for the error message; -1 means the failure came
            // before any row was read.
            int i = -1;

            try
            {
                if (addSignals)
                {
                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        // Append mode records the zero-based row; replace mode below records the
                        // row number plus one.
                        i = j;
                        bool isVirtual = false;

                        // Rows imported in append mode are never virtual. Each row yields an ASCII
                        // object from its first columns and a KNX object from the columns after
                        // mInternal.columnsCount.
                        AsciiObject _asciiObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, isVirtual, false); mInternal._asciiObjects.Add(_asciiObj);
                        mInternal.objectsCount++;
                        KnxComObject _knxObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount); mExternal._knxObjects.Add(_knxObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    // Replace mode empties both lists first; on failure, the copies bring them
                    // back.
                    mInternal._asciiObjects.Clear();
                    mExternal._knxObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        i = j + 1;
                        bool isVirtual = false;

                        // A "-" in column 10 marks the imported row as virtual.
                        if(dgv_excel.Rows[j].Cells[10].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }

                        AsciiObject _asciiObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, isVirtual, false); mInternal._asciiObjects.Add(_asciiObj);
                        mInternal.objectsCount++;
                        KnxComObject _knxObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount); mExternal._knxObjects.Add(_knxObj);
                        mExternal.objectsCount++;
                    }
                }

                // The counts are set from the list lengths, whatever the loop did to them.
                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                // The grid is rebuilt only once both lists are complete.
                UpdateSignalsGridView.Invoke("", new EventArgs());

                mInternal._asciiObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);

                //Exception on the first row - Message box for the header row
                if (i == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + (i).ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // ToList copies the saved lists, so clearing them just below does not empty the
                // restored lists.
                mInternal._asciiObjects = mInternal._asciiObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                mInternal._asciiObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks one imported row. RowValidation values are compared as integers, and the larger
        /// value is the worse result. The internal part is checked first; unless it is ERROR, the
        /// external part is checked, and its result and message win if worse. The conversion check
        /// is returned last if it is worse than the external result.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retVal = RowValidation.OK;

            //Internal
            DataGridViewRow tempDataRow = new DataGridViewRow();

            for (int j = 0; j < mInternal.columnsCount; j++)
            {
                System.Windows.Forms.DataGridViewCell auxCell = (System.Windows.Forms.DataGridViewCell)row.Cells[j].Clone();
                auxCell.Value = row.Cells[j].Value; tempDataRow.Cells.Add(auxCell); auxCell.ReadOnly = false;
            }

            retVal = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);

            if (retVal != RowValidation.ERROR)
            {
                //External
                tempDataRow = new DataGridViewRow();

                for (int j = mInternal.GetInternalCols().Count; j < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; j++)
                {
                    System.Windows.Forms.DataGridViewCell auxCell = (System.Windows.Forms.DataGridViewCell)row.Cells[j].Clone();
                    auxCell.Value = row.Cells[j].Value; tempDataRow.Cells.Add(auxCell); auxCell.ReadOnly = false;
                }

                int _externalIndex; string _extErrorMsg;
                RowValidation _buffer = mExternal.CheckThisExcelRow(tempDataRow, out _extErrorMsg, out _externalIndex);

                if ((int)_buffer > (int)retVal)
                {
                    errorMessage = _extErrorMsg;
                    return _buffer;
                }

                //Check conversions
                RowValidation conv = CheckConversionRowIntegrity(row, null);

                if ((int)conv > (int)_buffer)
                    return conv;
            }

            return retVal;
        }

        //If changes are made here, remember to check frmMain - InitializeDataGridView method
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            // Copies one setting from the ASCII settings form into mInternal, chosen by the
            // control's Name, and raises UpdateNeedSave only if the stored value differed. Unknown
            // names are ignored, so the names here must match the form's controls exactly.
            Control indexControl = (Control)sender;
            bool hasChanged = false;

            switch (indexControl.Name)
            {
                case "rb_updateCOV":
                    {
                        RadioButton readCB = (RadioButton)sender;

                        if (mInternal.detectCOV != readCB.Checked)
                            hasChanged = true;

                        mInternal.detectCOV = readCB.Checked;
                    }
                    break;
                case "cb_ansRequired":
                    {
                        CheckBox readCB = (CheckBox)indexControl;

                        if (mInternal.answerRequired != readCB.Checked)
                            hasChanged = true;

                        mInternal.answerRequired = readCB.Checked;
                    }
                    break;
                case "cb_useCustomStrings":
                    {
                        CheckBox readCB = (CheckBox)indexControl;

                        if (mInternal.customStrings != readCB.Checked)
                            hasChanged = true;

                        mInternal.customStrings = readCB.Checked;
                    }
                    break;
                case "tb_readCmd":
                    if (mInternal.readCommand != indexControl.Text)
                        hasChanged = true;

                    mInternal.readCommand = indexControl.Text;
                    break;
                case "tb_writeCmd":
                    if (mInternal.writeCommand != indexControl.Text)
                        hasChanged = true;

                    mInternal.writeCommand = indexControl.Text;
                    break;
                case "cb_media":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        if (mInternal.media != (short)auxCB.SelectedIndex)
                            hasChanged = true;

                        mInternal.media = (short)auxCB.SelectedIndex;
                    }
                    break;
                case "cb_conType":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        if (mInternal.connectionType != (short)auxCB.SelectedIndex)
                            hasChanged = true;

                        mInternal.connectionType = (short)auxCB.SelectedIndex;
                    }
                    break;
                case "cb_baudrate":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        // Baud rate, data bits and stop bits are parsed from the combo text;
                        // non-numeric text throws out of the handler.
                        if (mInternal.baudRate != Convert.ToInt32(auxCB.Text))
                            hasChanged = true;

                        mInternal.baudRate = Convert.ToInt32(auxCB.Text);
                    }
                    break;
                case "cb_dataBits":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        if (mInternal.dataBits != Convert.ToInt32(auxCB.Text))
                            hasChanged = true;

                        mInternal.dataBits = Convert.ToInt32(auxCB.Text);
                    }
                    break;
                case "cb_parity":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        if (mInternal.parity != auxCB.SelectedIndex)
                            hasChanged = true;

                        mInternal.parity = auxCB.SelectedIndex;
                    }
                    break;
                case "cb_stopBits":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;

                        if (mInternal.stopBits != Convert.ToInt32(auxCB.Text))
                            hasChanged = true;

                        mInternal.stopBits = Convert.ToInt32(auxCB.Text);
                    }
                    break;
                case "cb_dataType":
                    {
                        ComboBox auxCB = (ComboBox)indexControl;
                        // An index outside 0 to 3 leaves all three values as they were, so it
                        // counts as no change.
                        int oldDataBits = mInternal.dataBits, oldStopBits = mInternal.stopBits, oldParity = mInternal.parity;

                        // Data format presets. Parity 0 is none, 2 even and 1 odd, as the labels
                        // show. A preset counts as a change when one of its values differs.
                        switch (auxCB.SelectedIndex)
                        {
                            //8N1
                            case 0:
                                mInternal.dataBits = 8;
                                mInternal.stopBits = 1;
                                mInternal.parity = 0;
                                break;
                            //8E1
                            case 1:
                                mInternal.dataBits = 8;
                                mInternal.stopBits = 1;
                                mInternal.parity = 2;
                                break;
                            //8O1
                            case 2:
                                mInternal.dataBits = 8;
                                mInternal.stopBits = 1;
                                mInternal.parity = 1;
                                break;
                            //8N2
                            case 3:
                                mInternal.dataBits = 8;
                                mInternal.stopBits = 2;
                                mInternal.parity = 0;
                                break;
                        }

                        if (mInternal.dataBits != oldDataBits || mInternal.stopBits != oldStopBits || mInternal.parity != oldParity)
                            hasChanged = true;
                    }
                    break;
                case "nb_tcpPort":
                    {
                        NumericUpDown auxNB = (NumericUpDown)indexControl;

                        // The decimal Value is compared with the int field, and the stored value
                        // is truncated by the cast.
                        if (mInternal.tcpPort != auxNB.Value)
                            hasChanged = true;

                        mInternal.tcpPort = (int)auxNB.Value;
                    }
                    break;
                case "nb_keepAlive":
                    {
                        NumericUpDown auxNB = (NumericUpDown)indexControl;

                        if (mInternal.keepAlive != auxNB.Value)
                            hasChanged = true;

                        mInternal.keepAlive = (int)auxNB.Value;
                    }
                    break;
                default:
                    break;
            }

            if (hasChanged)
                UpdateNeedSave.Invoke(sender, e);
        }

        //If changes are made here, remember to check frmMain - InitializeDataGridView method
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            // Same pattern for the KNX form. The address text is converted before comparing, so
            // two texts that convert to the same integer count as no change.
            Control indexControl = (Control)sender;
            bool hasChanged = false;

            switch (indexControl.Name)
            {
                case "tb_physicalAddress":
                    {
                        int auxAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(indexControl.Text);

                        if (mExternal.physicalAddress != auxAddress)
                            hasChanged = true;

                        mExternal.physicalAddress = auxAddress;
                    }
                    break;
                case "cb_useExtAddresses":
                    {
                        CheckBox readCB = (CheckBox)indexControl;

                        if (mExternal.useExtendedAddresses != readCB.Checked)
                            hasChanged = true;

                        mExternal.useExtendedAddresses = readCB.Checked;
                    }
                    break;
                default:
                    break;
            }

            if (hasChanged)
                UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Collects the visible column indexes for the whole row: the internal ones from 0, the
        /// external ones with firstIndex set to mInternal.columnsCount.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> ret = new List<int>();
            int firstIndex = 0;

            mInternal.GetVisibleColumns(ret, firstIndex);

            firstIndex += mInternal.columnsCount;

            mExternal.GetVisibleColumns(ret, firstIndex);

            return ret;
        }

        /// <summary>
        /// Conversion column headers are added only when conversions are enabled.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> ret = new List<DataGridViewColumn>();

            if (ConversionsEnabled())
            {
                ret.AddRange(JalvirixConversion.GetColumnHeaders());
            }

            return ret;
        }

        //If changes are made here, remember to check frmMain - InitializeDataGridView method
        public override void LoadInternalConfigOptions(Control _form)
        {
            // ASCII settings are loaded into the form by mInternal itself, while the KNX form
            // below is filled directly here.
            frmInternalAscii _frm = (frmInternalAscii)_form;
            mInternal.LoadFormOptions(_frm, false);
        }

        //If changes are made here, remember to check frmMain - InitializeDataGridView method
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalKnx _frm = (frmExternalKnx)_form;

            // The integer physical address is shown as text, the reverse of the conversion in
            // UpdateInfoExternal.
            _frm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mExternal.physicalAddress);
            _frm.cb_useExtAddresses.Checked = mExternal.useExtendedAddresses;
        }

        /// <summary>
        /// Only columns strictly past mInternal.columnsCount get a flag value from the KNX side,
        /// with the column made relative to the external block; all other columns return two
        /// spaces. Example: with 8 internal columns, column 12 asks for external column 4. The
        /// value must be a string or null, or the cast throws.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string buttonValue = "  ";
            string _value = (string)value;

            if (columnIndex > mInternal.columnsCount)
            {
                //External
                buttonValue = mExternal.GetNextFlagValue(_value, columnIndex - mInternal.columnsCount);
            }
            return buttonValue;
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides four auto-enumeration controls and subscribes to the ASCII and KNX
        /// auto-enumeration events.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false; control.b_autoEnumBacInstance.Visible = false; control.cb_autoASCIIString.Visible = false; control.b_enum.Visible = false;
            control.AutoEnumASCII += AutoEnumASCII; control.AutoEnumKNX += AutoEnumKNX;

            return control;
        }

        private void AutoEnumKNX(object sender, MyEventArgs e)
        {
            // The sender carries the enumeration settings and Args[0] the selected grid cells;
            // UpdateNeedSave is raised only if the enumeration reports success.
            KnxAutoEnumStruct _struct = (KnxAutoEnumStruct)sender;

            DataGridViewSelectedCellCollection _selCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mExternal.AutoEnumGroupAddresses(_struct.StartAddress, _struct.Increment, _struct.Level, _selCells, mInternal.columnsCount))
                return;

            UpdateNeedSave.Invoke(sender, e);
        }

        private void AutoEnumASCII(object sender, MyEventArgs e)
        {
            AsciiAutoEnumStruct _struct = (AsciiAutoEnumStruct)sender;

            DataGridViewSelectedCellCollection _selCells = (DataGridViewSelectedCellCollection)e.Args[0];

            // ASCII enumeration gets offset 0 and KNX enumeration gets mInternal.columnsCount,
            // matching where each block starts in the row.
            if (!mInternal.AutoASCIIString(_struct.StartIndex, _struct.Increment, _selCells, 0))
                return;

            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Swaps the IDs of two rows being moved. Cell 0 and the first external cell (index
        /// mInternal.columnsCount) both carry the ID, so both are exchanged; rows with IDs 4 and 3
        /// end up with 3 and 4.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int tempID = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value; dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = tempID.ToString(); prevRow.Cells[mInternal.columnsCount].Value = tempID.ToString();
        }

        /// <summary>
        /// Columns after both protocol blocks, such as the conversion cells, allow multi-change by
        /// default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            //Select protocol
            bool allowMultiChange = true;

            //Internal
            if (columnIndex < mInternal.columnsCount)
                allowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
                allowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);

            return allowMultiChange;
        }

        /// <summary>
        /// Only the internal protocol takes part in this check.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;

            return true;
        }

        #endregion //Excel

        public override Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Sends the check to the protocol that owns the column, with the index made relative for
        /// the external side; columns after both blocks always pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            RowValidation retVal;
            errorMessage = "";

            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out retVal, null);
            }
            else
            {
                if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
                {
                    return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out retVal, null);
                }
            }

            return true;
        }

        /// <summary>
        /// Only the KNX datapoint-type column uses custom combo box drawing.
        /// </summary>
        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            if (columnIndex == (mInternal.columnsCount + mExternal.COL_DPT))
                return true;

            return false;
        }
    }
}
