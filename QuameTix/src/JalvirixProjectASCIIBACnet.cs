/*
 * Pairs an ASCII object list (mInternal) with a BACnet client object list (mExternal) so that
 * entry i of each forms one signal row in the grid. A grid row is split by position: the first
 * columnsInternal cells go to the ASCII side and the next columnsExternal cells to the BACnet
 * side. Inserts, deletes and moves change both lists together and renumber configID to match list
 * position. PreXBLActions builds sorted, cross-linked enabled lists, which the value-line helpers
 * then address by position. Device events from the BACnet form add, rebuild or remove each
 * device's virtual error signal and remap device indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using System.Threading;
using System.Xml;
using System.Drawing;

namespace QuameTix
{
    class JalvirixProjectASCIIBACnet : JalvirixProject
    {
        /// <summary>
        /// ASCII side of the project; its _asciiObjects list must stay the same length and order as
        /// mExternal._bacObjects, since most methods read both lists with one index.
        /// </summary>
        InternalASCII mInternal;
        /// <summary>
        /// BACnet side of the project; holds the device list, the per-row BACnet objects and the
        /// enabled lists that PreXBLActions rebuilds before generation.
        /// </summary>
        ExternalBacNet mExternal;

        /// <summary>
        /// Sentinel returned by CheckLicense and compared in CheckProject to pick the max-objects
        /// error message.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        private int licenseType; //0: No dongle; 1: Dongle

        /// <summary>
        /// These events are raised through the private forwarding handlers below, so the grid owner
        /// only subscribes to this project and not to mInternal or mExternal.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler AutoEnumASCIIColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        #region Constructor

        /// <summary>
        /// Always reports the ASCII/BACnet pairing; the setter discards any value, so the ID cannot
        /// be changed from outside.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                return CompID.IBOX_ASCII_BAC;
            }
            set
            {
            }
        }

        /// <summary>
        /// Hooks the row-update and auto-numbering events of both protocol objects to forwarding
        /// handlers, so changes made inside either side reach the grid through this class's events.
        /// </summary>
        public JalvirixProjectASCIIBACnet(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
            : base(_internal, _external)
        {
            mInternal = new InternalASCII(false);
            mInternal.UpdateSignalsGridViewInternal += new System.EventHandler(this.UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new System.EventHandler(this.UpdateThisSignal);
            mInternal.AutoEnumASCIIString += new System.EventHandler(this.AutoEnumASCIIString);
            mExternal = new ExternalBacNet(INTERNAL_PROTOCOLS.MBS);
            mExternal.UpdateObjectInDataGridView += new System.EventHandler(this.UpdateThisSignal);
            mExternal.AutoEnumRegistersHandler += new System.EventHandler(this.AutoEnumRegistersHandler);
            oemCodes.Add(0);
        }
        #endregion
        #region Project management

        #region Parse And Create XML project

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion Parse And Create XML project

        #region Parse And Create Projects from v4 software
        /// <summary>
        /// Reads the ASCII settings from the ASCI-INT section of an old INI file and fills the
        /// others with fixed values: connection type 0, "=" to write, "?" to read and keep-alive
        /// 30. The externalName argument is replaced by the INI file's first section name before
        /// the signal file is parsed.
        /// </summary>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            mInternal.baudRate = Convert.ToInt32(JalvirixUtils.ExtractV4Value(true, iniFile.IniReadValue("ASCI-INT", "Baudios", "")));
            mInternal.media = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "RS_TCP", "")));
            mInternal.connectionType = 0;
            mInternal.tcpPort = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "Port", "")));
            mInternal.writeCommand = "=";
            mInternal.readCommand = "?";
            mInternal.keepAlive = 30;
            externalName = iniFile.GetSectionNames()[0];
            mInternal.ParseASCIIObjectsFromV4(signalsFile, externalName);
        }

        /// <summary>
        /// Loads BACnet settings and the device list from the BACNET section of an old INI file,
        /// then parses the signal file. Any value that Convert.ToInt32 cannot parse, such as an
        /// empty string for a missing key, throws to the caller.
        /// </summary>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            mExternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
            mExternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", ""));
            mExternal.seqComms = iniFile.IniReadValue("BACNET", "SecuencialComms", "") != "0";
            #region Read devices
            int machinesCount = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Maquinas", ""));
            // Device keys are numbered from 1 in the INI file while device.index starts at 0; for
            // example, i = 0 reads keys such as "M1-Nombre" and stores the device at index 0.
            for (int i = 0; i < machinesCount; i++)
            {
                BACnetDevice device = JalvirixBACnet.CreateDefaultDevice();
                device.index = i;
                device.enabled = iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-Activada", "").Contains("1");
                device.name = iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-Nombre", "");
                device.recipientInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-Device", ""));
                device.recipientAddressIP = iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-IP", "");
                device.recipientAddressPort = Convert.ToInt32(iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-Port", ""));
                device.readType = JalvirixBACnet.ParseReadTypeV4(iniFile.IniReadValue("BACNET", "M" + (i + 1).ToString() + "-Lectura", ""));
                // SendWhoIs2DirectIp is one setting for the whole section, so when it is "1" every
                // device read in this loop gets the IP-address recipient type.
                if (iniFile.IniReadValue("BACNET", "SendWhoIs2DirectIp", "") == "1")
                {
                    device.recipientType = BACRecipientType.ADDRESS_IP;
                }
                mExternal._bacDevices.Add(device);
            }
            #endregion Read devices
            mExternal.ParseBACnetObjectsFromV4(signalsFile, externalName);
        }
        #endregion Parse And Create Projects from v4 software

        #region Parse And Create XBL
        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Rebuilds the enabled ASCII, BACnet, virtual BACnet and device lists that XBL generation
        /// uses, then builds the conversion table. Only rows that are enabled and whose BACnet
        /// device is enabled are kept. Each kept ASCII object's externalID ends up as the position
        /// of its BACnet partner in the enabled list, and each BACnet object's externalID as the
        /// position of its ASCII partner. Because both lists are re-sorted, the links are written
        /// first and then corrected after each sort.
        /// </summary>
        public override void PreXBLActions()
        {
            // Clear enabled lists
            mInternal._enabledAsciiObjects = new List<ASCIIObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();
            mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
            mExternal._enabledBacDevices = new List<BACnetDevice>();
            #region Fill enabled lists for generation
            // The loop relies on _asciiObjects[i] and _bacObjects[i] being the same row; it reads
            // _bacObjects at every index of the ASCII list.
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                if (mInternal._asciiObjects[i].isEnabled && !mInternal._asciiObjects[i].isVirtual
                    && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                {
                    ASCIIObject ascii = mInternal._asciiObjects[i];
                    BACNetClientObject bac = mExternal._bacObjects[i];
                    // Each index is set before either Add, so it equals the position the partner
                    // will get; for example, with two pairs already added, both objects of the
                    // third pair get 2.
                    bac.externalID = (short)mInternal._enabledAsciiObjects.Count;
                    ascii.externalID = (short)mExternal._enabledBacObjects.Count;
                    mExternal._enabledBacObjects.Add(bac);
                    mInternal._enabledAsciiObjects.Add(ascii);
                }
                else if (mInternal._asciiObjects[i].isEnabled && mInternal._asciiObjects[i].isVirtual
                    && mExternal.IsEnabledDevice(mExternal._bacObjects[i])) //Adding virtual
                {
                    // A virtual row keeps its ASCII object in the enabled ASCII list but puts its
                    // BACnet object in the separate virtual list, with cross-links into that
                    // virtual list.
                    ASCIIObject internalAscii = mInternal._asciiObjects[i];
                    // For xbl external id is the index in the xbl array for internal
                    internalAscii.externalID = (short)mExternal._enabledVirtualBacObjects.Count;
                    mInternal._enabledAsciiObjects.Add(internalAscii);
                    BACNetClientObject externalBacNet = mExternal._bacObjects[i];
                    // For xbl external id is the index in the xbl array of internal
                    externalBacNet.externalID = (short)(mInternal._enabledAsciiObjects.Count - 1);
                    mExternal._enabledVirtualBacObjects.Add(externalBacNet);
                }
            }
            // Order the internal ascii objects according to the string
            mInternal._enabledAsciiObjects = mInternal._enabledAsciiObjects.OrderBy(x => x.asciiString, StringComparer.Ordinal).ToList();
            // Correct the indexes of externals and internals on both sides
            for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
            {
                int objectID = mInternal._enabledAsciiObjects[i].externalID;
                if (objectID != -1 && !mInternal._enabledAsciiObjects[i].isVirtual)
                {
                    BACNetClientObject temp = mExternal._enabledBacObjects[objectID];
                    temp.externalID = (short)i;
                    mExternal._enabledBacObjects[objectID] = temp;
                }
                else if (objectID != -1 && mInternal._enabledAsciiObjects[i].isVirtual)
                {
                    BACNetClientObject temp = mExternal._enabledVirtualBacObjects[objectID];
                    temp.externalID = (short)i;
                    mExternal._enabledVirtualBacObjects[objectID] = temp;
                    //Virtual in internal does not have strcture in xbl no motive to keep there index now update it to -1
                    ASCIIObject tempInternal = mInternal._enabledAsciiObjects[i];
                    tempInternal.externalID = -1;
                    mInternal._enabledAsciiObjects[i] = tempInternal;
                }
            }
            // SortBACObjectsArray reorders _enabledBacObjects, so the ASCII links set above point
            // to old BACnet positions until the next loop fixes them.
            mExternal.MountDevicesArray();
            // Order the bacnet objects according to the devIndex and bacInstance
            mExternal.SortBACObjectsArray();
            // Refresh internal index of external objects
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int objectID = mExternal._enabledBacObjects[i].externalID;
                if (objectID != -1)
                { 
                    ASCIIObject temp = mInternal._enabledAsciiObjects[objectID];
                    temp.externalID = (short)i;
                    mInternal._enabledAsciiObjects[objectID] = temp;
                }
            }
            // Refresh internal index of virtual external objects
            for (int i = 0; i < mExternal._enabledVirtualBacObjects.Count; i++)
            {
                int activeDevice = mExternal._enabledVirtualBacObjects[i].devIndex;
                BACnetDevice temp = mExternal._enabledBacDevices[activeDevice];
                temp.errExternalID = mExternal._enabledVirtualBacObjects[i].externalID;
                mExternal._enabledBacDevices[activeDevice] = temp;
            }
            #endregion Fill enabled lists for generation

            CreateConversionsTable();
        }

        /// <summary>
        /// Gives every enabled object a conversionID: the value returned by
        /// JalvirixConversion.CreateConversionList when the object has filters or operations, else
        /// 255. Both sides append to the same activeConversions list, so internal and external
        /// objects share one table. The result is stored as a short.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            //Internal
            for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
            {
                int conversionID = 255;
                if (mInternal._enabledAsciiObjects[i].filterIDs.Count > 0 || mInternal._enabledAsciiObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledAsciiObjects[i].filterIDs,
                        mInternal._enabledAsciiObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                ASCIIObject tmp = mInternal._enabledAsciiObjects[i];
                tmp.conversionID = (short)conversionID;
                mInternal._enabledAsciiObjects[i] = tmp;
            }
            //External
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int conversionID = 255;
                if (mExternal._enabledBacObjects[i].filterIDs.Count > 0 || mExternal._enabledBacObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[i].filterIDs,
                        mExternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                BACNetClientObject tmp = mExternal._enabledBacObjects[i];
                tmp.conversionID = (short)conversionID;
                mExternal._enabledBacObjects[i] = tmp;
            }
        }

        // Action on modifications after the generation of xbl
        public override void PostXBLActions()
        {
        }

        /// <summary>
        /// Only the fourth XBL element (index 3) is read, and it is handed to the BACnet side as an
        /// XBLNode; a missing element or a failed cast or update is logged and reported as false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                mExternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }
        #endregion Parse And Create XBL

        #region Signals

        /// <summary>
        /// Maps a license number to the maximum object counts of both sides. An unlisted number
        /// sets both limits to -1, which CheckLicense treats as no limit. A non-numeric license
        /// string makes Convert.ToInt32 throw before any limit is changed.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);

            // Update Licences if there is no dongle
            if (licenseType == 0)
            {
                switch (license)
                {
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 250;                        
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }
        // User has selected a license manually from the drop-down list
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        /// <summary>
        /// Counts ASCII objects flagged enabled, whatever the state of their BACnet device, so the
        /// result can be higher than the number of objects PreXBLActions keeps.
        /// </summary>
        public override int GetActiveSignals()
        {
            int signalsCount = 0;
            foreach( ASCIIObject obj in mInternal._asciiObjects)
            {
                if (obj.isEnabled)
                    signalsCount++;
            }
            return signalsCount;
        }

        /// <summary>
        /// Returns only the ASCII-side limit; -1 means no limit is set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Unlisted license numbers return a dash; a non-numeric string throws in Convert.ToInt32.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 100:
                    return "";
                case 250:
                    return "";
                case 600:
                    return "";
                case 1200:
                    return "";
                case 3000:
                    return "";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Validates an edited grid row in three passes: the ASCII checker on the first
        /// columnsInternal cells, the BACnet checker on the following columnsExternal cells, then
        /// CheckThisRowSpecific on the whole row. The returned row is the same object as
        /// oldDataRow, not a copy. If the BACnet pass fails, the ASCII values and read-only flags
        /// are already written into the row when null is returned.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow tmp = oldDataRow;
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // Cell 1 holds the row's enabled check box; its value is passed to the BACnet checker.
            bool isChecked = Convert.ToBoolean(oldDataRow.Cells[1].Value);
            for (int i = 0; i < columnsInternal; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                // Cloned cells are collected into a detached row, so each checker sees a row that
                // starts at column 0 and the grid row is not touched until the check passes.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            tempDataRow = mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            if (!isCorrect)
            {
                return null;
            }
            for (int i = 0; i < columnsInternal; i++)
            {
                tmp.Cells[i].Value = tempDataRow.Cells[i].Value;
                tmp.Cells[i].ReadOnly = tempDataRow.Cells[i].ReadOnly;
            }
            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // The changed column index is shifted to the BACnet side's own numbering; for example,
            // with 8 internal columns, grid column 10 becomes BACnet column 2.
            tempDataRow = mExternal.CheckThisRow(tempDataRow, indexChanged - columnsInternal, ref isCorrect, isChecked);
            if (!isCorrect)
            {
                return null;
            }
            for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
            {
                tmp.Cells[i].Value = tempDataRow.Cells[i - columnsInternal].Value;
                tmp.Cells[i].ReadOnly = tempDataRow.Cells[i - columnsInternal].ReadOnly;
            }
            tmp = CheckThisRowSpecific(tmp, indexChanged);
            return tmp;
        }

        /// <summary>
        /// These four handlers only forward events from mInternal and mExternal to this project's
        /// events. UpdateThisSignal casts the sender to CellModification, so it requires that
        /// sender type.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView(String.Empty, e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification tempCellModif = (CellModification)sender;
            UpdateThisSignalGridView(tempCellModif, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        private void AutoEnumASCIIString(object sender, EventArgs e)
        {
            AutoEnumASCIIColMainHandler(sender, e);
        }

        /// <summary>
        /// Builds one grid row per object: ASCII cells, then BACnet cells, then the conversions
        /// button cell. Text color comes from the state of the row's BACnet device. Virtual rows
        /// get the virtual back color and enabled rows a white background. If any row fails, an
        /// error box is shown and an empty list is returned instead of a partial one.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow newRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref newRow, i);

                    //User parameters
                    mExternal.PopulateRow(ref newRow, i);

                    //Extra info
                    PopulateExtraParameters(ref newRow, i);

                    // Set the color according to the state of the device
                    Color foreColor;
                    if(!mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    foreach (DataGridViewCell cell in newRow.Cells)
                    {
                        if(mInternal._asciiObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if(Convert.ToBoolean(newRow.Cells[1].Value) == true)
                        {
                            cell.Style.BackColor = Color.White;
                        }
                        cell.Style.ForeColor = foreColor;
                    }
                    // Add the rows
                    rows.Add(newRow);

                    //Check if new device enables signals and change behavior for new device signals
                    newRow = CheckThisRowSpecific(newRow, -1, rows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rows.Clear();
            }
            return rows;
        }

        /// <summary>
        /// Derives the ASCII columns from the BACnet type in the same row and sets which cells can
        /// be edited. Binary types make the row digital and all others analog. Output types become
        /// write, input types become read, and the remaining types become read/write. Outputs also
        /// have the spontaneous flag cleared and locked. Cell 0 holds a 1-based object number used
        /// to look up the ASCII object, so row 1 maps to _asciiObjects[0].
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            #region ASCII AND BACNET
            #region Set ascii object based on bacnet type
            BACNetType val;
            // BACnet columns are addressed as mInternal.columnsCount plus the BACnet side's own
            // column index, because BACnet cells follow the ASCII cells in the row.
            val = (BACNetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].Value.ToString());
            if (JalvirixBACnet.TypeIsBinary(val))
            {
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].Value = JalvirixASCII.ConvertADToString(ASCIIADMode.DIGITAL);
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].Value = JalvirixASCII.ConvertADToString(ASCIIADMode.ANALOG);
            }
            if (JalvirixBACnet.TypeIsOutput(val))
            {
                dataGridViewRow.Cells[mInternal.COL_READWRITE].Value = JalvirixASCII.GetRWStringFromIndex(ASCIIReadWrite.WRITE);
            }
            else if (JalvirixBACnet.TypeIsInput(val))
            {
                dataGridViewRow.Cells[mInternal.COL_READWRITE].Value = JalvirixASCII.GetRWStringFromIndex(ASCIIReadWrite.READ);
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_READWRITE].Value = JalvirixASCII.GetRWStringFromIndex(ASCIIReadWrite.READ_WRITE);
            }
            if (JalvirixBACnet.TypeIsOutput(val))
            {
                dataGridViewRow.Cells[mInternal.COL_SPONS].Value = false;
                dataGridViewRow.Cells[mInternal.COL_SPONS].ReadOnly = true;
            }
            else
            {
                //Unlocks the SPONS cell if the bacnet type is not an output
                dataGridViewRow.Cells[mInternal.COL_SPONS].ReadOnly = false;
            }
            #endregion
            #region Lock or unlock fields in ASCII and Bacnet
            int objectID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // Virtual rows lock their ID, description, mode and BACnet addressing cells, plus the
            // cell right after the BACnet columns, which is the conversions cell in rows built by
            // PopulateExtraParameters. Other rows lock only the derived mode and read/write cells.
            if (mInternal._asciiObjects[objectID].isVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                //ASCII params
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_READWRITE].ReadOnly = true;
                // BACnet
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_READWRITE].ReadOnly = true;
            }
            // When automatic ASCII strings are on, the string cell is locked so only the
            // auto-numbering can set it.
            dataGridViewRow.Cells[mInternal.COL_ASCIISTRING].ReadOnly = mInternal.autoASCIIString;
            #endregion
            #endregion
            return dataGridViewRow;
        }

        /// <summary>
        /// Adds the conversions button cell at the end of a row. The text is "Enabled" when either
        /// side of the row has filters or operations, else "-". The button is read-only for virtual
        /// rows.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell button = new DataGridViewTextButtonCell();

            button = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // get the active cell
                    DataGridViewCell cell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    // Get the corresponding row
                    i = ((Convert.ToInt32(cell.OwningRow.Cells[0].Value)) - 1); //The column number of external row

                    ConversionObject internalConversionObject = JalvirixConversion.GetConversionObject(mInternal._asciiObjects[i]);
                    ConversionObject externalConversionObject = JalvirixConversion.GetConversionObject(mExternal._bacObjects[i]);

                    using (frmSelectConversion dlg = new frmSelectConversion(mFilters, mOperations, internalConversionObject, externalConversionObject, INTERNAL_PROTOCOLS.ASCII, EXTERNAL_PROTOCOLS.BACNET))
                    {
                        dlg.ShowDialog();
                        // Only a saved dialog changes the objects; the button text is worked out
                        // from the dialog's results, and UpdateNeedSave is raised.
                        if (dlg.saveResults)
                        {
                            mInternal._asciiObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._asciiObjects[i], dlg.InternalObject);
                            mExternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[i], dlg.ExternalObject);
                            if (dlg.InternalObject.filterIDs.Count != 0 || dlg.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (dlg.ExternalObject.filterIDs.Count != 0 || dlg.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            UpdateNeedSave(String.Empty, e);
                        }
                    }
                    e.Handled = true;
                }
            };
            if (mInternal._asciiObjects[i].filterIDs.Count != 0 || mInternal._asciiObjects[i].operationIDs.Count != 0 )
            {
                button.Value = "Enabled";
            }
            else if (mExternal._bacObjects[i].filterIDs.Count != 0 || mExternal._bacObjects[i].operationIDs.Count != 0 )
            {
                button.Value = "Enabled";
            }
            else
            {
                button.Value = "-";
            }
            row.Cells.Add(button);
            if (mInternal._asciiObjects[i].isVirtual)
            {
                button.ReadOnly = true;
            }

        }

        /// <summary>
        /// Copies a grid row back into both object lists, split at columnsInternal like
        /// CheckThisRow. The target index comes from the 1-based number in cell 0, not from
        /// rowIndex, so it follows the object even when the grid is sorted.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            int objectIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }
            mInternal.SaveThisRow(tempDataRow, objectIndex);
            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < (columnsInternal + columnsExternal); i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(tempDataRow, objectIndex);
        }

        /// <summary>
        /// With indexRow -1 or an empty list, a default object pair is appended and its filled row
        /// returned. The defaults use the current count: with 7 objects the new ASCII object is
        /// "Obj_7" with string "D0007" and the BACnet object is an AI with device -1. For an insert
        /// in the middle, an empty row is returned and the caller must rebuild the grid from the
        /// lists.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();
            if (indexRow == -1 || mInternal._asciiObjects.Count == 0)
            {
                // Add to the end of the array
                mInternal.CreateASCIIObject(mInternal._asciiObjects.Count, mInternal._asciiObjects.Count, "Obj_" + mInternal._asciiObjects.Count.ToString(), false, "D" + mInternal._asciiObjects.Count.ToString().PadLeft(4, '0'), ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, false, false, false);
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, -1, BACNetType.AI, -1, false, false, false, false);
                mExternal.objectsCount++;
                row = new DataGridViewRow();
                // Both counts were just incremented together, so mExternal.objectsCount - 1 and
                // mInternal.objectsCount - 1 are the same new index.
                mInternal.PopulateRow(ref row, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref row, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);
            }
            else
            {
                // we are creating a new entry in the middle of the list
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // The new object's ID is one past the configID of the row at indexRow; after both
                // lists are re-sorted by configID, the new pair sits among the existing objects in
                // the same position in each list.
                int id = mInternal._asciiObjects[indexRow].configID + 1;
                mInternal.CreateASCIIObject(id, id, "Obj_" + id.ToString(), false, "D" + id.ToString().PadLeft(4, '0'), ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, false, false, false );
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(id, id, -1, BACNetType.AI, -1, false, false, false, false );
                mExternal.objectsCount++;
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
                // We will refresh all rows
                row = new DataGridViewRow();
            }
            return row;
        }

        /// <summary>
        /// Inserts count default object pairs after indexRow, with IDs from that row's configID + 1
        /// up to configID + count; for example, configID 4 and count 3 creates IDs 5, 6 and 7. Both
        /// lists are sorted with the same key so each index still pairs an ASCII and a BACnet
        /// object. An indexRow of -1 does nothing.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                // we are creating a new entry in the middle of the list
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int id = mInternal._asciiObjects[indexRow].configID + 1;
                for (int i = id; i < (id + count); i++)
                {
                    mInternal.CreateASCIIObject(i, i, "Obj_" + i.ToString(), false, "D" + i.ToString().PadLeft(4, '0'), ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, false, false, false );
                    mInternal.objectsCount++;
                    mExternal.CreateBACnetObject(i, i, -1, BACNetType.AI, -1, false, false, false, false );
                    mExternal.objectsCount++;
                }
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes one row from both lists and renumbers every remaining object so configID and
        /// externalID equal list position. For example, deleting index 2 from five rows moves old
        /// rows 3 and 4 down to 2 and 3. Because of this, callers that delete several rows by
        /// configID delete the highest first.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._asciiObjects.RemoveAt(index);
            mExternal._bacObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                ASCIIObject newObj = mInternal._asciiObjects[i];
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mInternal._asciiObjects[i] = newObj;
            }
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject newObj = mExternal._bacObjects[i];
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mExternal._bacObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Fixed objects, such as the device error signals created by CreateErrorSignal, cannot be
        /// removed.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._asciiObjects[index].isFixed)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._asciiObjects[index].isVirtual)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Disabled-device rows get the disabled color; others are plain black here, while
        /// PopulateSignalsGridView uses JalvirixColors.FORE_CELL_ENABLED.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// Swaps the row at index with its neighbor below (moveDown) or above, in both lists. The
        /// two configIDs are swapped and each externalID is set to its new configID. For example,
        /// moving row 3 down with configIDs 3 and 4 leaves the old row 3 at position 4 with
        /// configID 4. An index at either end of the list makes the neighbor lookup throw.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            ASCIIObject mine = mInternal._asciiObjects[index];
            BACNetClientObject mineExt = mExternal._bacObjects[index];
            if (moveDown)
            {
                ASCIIObject theirs = mInternal._asciiObjects[index + 1];
                mine.configID = (short)(mine.configID + 1);
                mine.externalID = (short)mine.configID;
                theirs.configID = (short)(theirs.configID - 1);
                theirs.externalID = (short)theirs.configID;
                BACNetClientObject theirsExt = mExternal._bacObjects[index + 1];
                mineExt.configID = (short)(mineExt.configID + 1);
                mineExt.externalID = mineExt.configID;
                theirsExt.configID = (short)(theirsExt.configID - 1);
                theirsExt.externalID = theirsExt.configID;
                mInternal._asciiObjects[index] = theirs;
                mInternal._asciiObjects[index + 1] = mine;
                mExternal._bacObjects[index] = theirsExt;
                mExternal._bacObjects[index + 1] = mineExt;
            }
            else
            {
                ASCIIObject theirs = mInternal._asciiObjects[index - 1];
                mine.configID = (short)(mine.configID - 1);
                mine.externalID = (short)mine.configID;
                theirs.configID = (short)(theirs.configID + 1);
                theirs.externalID = (short)theirs.configID;
                BACNetClientObject theirsExt = mExternal._bacObjects[index - 1];
                mineExt.configID = (short)(mineExt.configID - 1);
                mineExt.externalID = mineExt.configID;
                theirsExt.configID = (short)(theirsExt.configID + 1);
                theirsExt.externalID = theirsExt.configID;
                mInternal._asciiObjects[index] = theirs;
                mInternal._asciiObjects[index - 1] = mine;
                mExternal._bacObjects[index] = theirsExt;
                mExternal._bacObjects[index - 1] = mineExt;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: BACnet parameters, then the object limit, then the objects.
        /// The first failure returns its message. "0" means success, and is returned only when
        /// firstError is still -1 after CheckObjects, so the caller must pass firstError set to -1.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            #region Check BACnet Parameters
            if (!mExternal.CheckBACnetParams(isDHCP))
            {
                return "Error checking BACnet parameters";
            }
            #endregion Check BACnet Parameters
            #region Check License
            string licenseResult = CheckLicense();
            if (licenseResult == ERROR_MAXOBJECTS)
            {
                return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            #endregion Check Licence
            #region Check Objects
            licenseResult = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                return "0";
            }
            return licenseResult;
            #endregion Check Objects
        }

        /// <summary>
        /// Drops filter and operation references whose id is past the end of mFilters or
        /// mOperations, for example after a conversion was deleted. The loops run backwards so
        /// RemoveAt does not shift items not yet checked: with 3 filters, ids {0, 4, 2} become {0,
        /// 2}.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                ASCIIObject temp = mInternal._asciiObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j-1].id > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(j-1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j-1].id > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(j-1);
                    }
                }
                mInternal._asciiObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject temp = mExternal._bacObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j-1].id > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(j-1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j-1].id > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(j-1);
                    }
                }
                mExternal._bacObjects[i] = temp;
            }
        }
        #endregion

        #region Update Info

        /// <summary>
        /// The form is embedded as a child control (not top level) filling its container; its
        /// UpdateInfo event feeds UpdateInfoInternal.
        /// </summary>
        public override System.Windows.Forms.Form LoadInternalForm()
        {
            frmInternalASCII frm = (frmInternalASCII)GetInternalForm();
            frm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = System.Windows.Forms.DockStyle.Fill;
            return frm;
        }

        /// <summary>
        /// Subscribes this project to every device and object event of the BACnet form before
        /// returning it for embedding.
        /// </summary>
        public override System.Windows.Forms.Form LoadExternalForm()
        {
            frmExternalBacnet frm = (frmExternalBacnet)GetExternalForm();
            frm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            frm.ModifyDevice += new EventHandler(ModifyDevice);
            frm.CreateDevice += new EventHandler<MyEventArgs>(CreateDevice);
            frm.RemoveDevice += new EventHandler<MyEventArgs>(RemoveDevice);
            frm.ModifyDeviceUpdate += new EventHandler<MyEventArgs>(ModifyDeviceUpdate);
            frm.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            frm.AddObjects += new EventHandler<MyEventArgs>(AddObjects);
            frm.IntializeAllDevices += new EventHandler<MyEventArgs>(IntializeAllDevices);
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = System.Windows.Forms.DockStyle.Fill;
            return frm;
        }

        /// <summary>
        /// Checks only enabled rows whose BACnet device is enabled. The ASCII strings must be
        /// unique, and each pair must pass both protocol checks, with "0" meaning the pair passed.
        /// The two active lists are read with one index, which assumes each BACnet object's
        /// configID gives the position of its ASCII partner. On a repeated string, firstError is
        /// set to that object's position in the active list.
        /// </summary>
        string CheckObjects(ref int firstError)
        {
            List<ASCIIObject> activeInternalObjects = mInternal._asciiObjects.Where(x => x.isEnabled && IsEnabledObject(x.configID))
                .ToList();
            List<BACNetClientObject> activeExternalObjects = mExternal._bacObjects.Where(x => mInternal._asciiObjects[x.configID].isEnabled
                && IsEnabledObject(x.configID)).ToList();
            foreach (ASCIIObject obj in activeInternalObjects)
            {
                string asciiStr = obj.asciiString;
                int tmp = activeInternalObjects.FindIndex(x => asciiStr == x.asciiString && x.configID != obj.configID);
                if (tmp != -1)
                {
                    firstError = tmp;
                    return "ASCII String repeated";
                }
            }
            for (int i = 0; i < (activeInternalObjects.Count); i++)
            {
                string licenseResult = mInternal.CheckProjectObjects(activeInternalObjects[i], ref firstError);
                if (licenseResult != "0")
                {
                    return licenseResult;
                }

                licenseResult = mExternal.CheckProjectObjects(activeExternalObjects[i], ref firstError);
                if (licenseResult != "0")
                {
                    return licenseResult;
                }
            }
            return "0";
        }

        /// <summary>
        /// Counts enabled rows on both sides against the limits without keeping the result: the
        /// enabled lists are rebuilt here and then cleared. This wipes what PreXBLActions built, so
        /// generation must run PreXBLActions after any check. A limit of -1 skips the count check.
        /// </summary>
        string CheckLicense()
        {
            mInternal._enabledAsciiObjects = new List<ASCIIObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                if (mInternal._asciiObjects[i].isEnabled)
                {
                    ASCIIObject newObj = mInternal._asciiObjects[i];
                    newObj.externalID = (short)mInternal._asciiObjects.Count;
                    mInternal._enabledAsciiObjects.Add(newObj);
                    mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);
                }
            }
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledAsciiObjects.Count > mInternal.maxObjects || 
                    mExternal._enabledBacObjects.Count > mExternal.maxObjects )
                {
                    return ERROR_MAXOBJECTS;
                }
            }
            mInternal._enabledAsciiObjects.Clear();
            mExternal._enabledBacObjects.Clear();
            return "OK";
        }

        /// <summary>
        /// Parses a value line from the device. A line starting with "0" is an ASCII value and
        /// anything else is a BACnet value. Up to two trailing CR or LF characters are removed,
        /// which covers "\r\n". The text between ':' and '=' is a hex position in the matching
        /// enabled list. For example, "0AS:0000001A=12.5" gives position 26, sets id to that
        /// object's configID and value to 12.5. Any parse or index error is logged, and id and
        /// value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0"))
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    // On ASCII Protocol
                    #region ASCII
                    string intBLN = line;
                    string[] res = intBLN.Split('=');
                    string hexValue = res[0].Split(':')[1];
                    int intValIndex = int.Parse(hexValue, NumberStyles.HexNumber);
                    id = mInternal._enabledAsciiObjects[intValIndex].configID;
                    // An "f" or empty value is reported as 255. An "inf" value returns with id
                    // already set but value left as passed in.
                    if (res[1] == "f" || res[1]=="") //Value to take to NC NA Sensor signals
                    {
                        value = 255;
                    }
                    else
                    {
                        if(res[1].Split(';')[0] == "inf")
                        {
                            return;
                        }
                        value = float.Parse(res[1].Split(';')[0], (IFormatProvider)CultureInfo.InvariantCulture.NumberFormat);
                    }
                    return;
                    #endregion ASCII
                }
                else
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    // On BACnet Protocol
                    #region BACnet
                    string intBLN = line;
                    string[] res = intBLN.Split('=');
                    string hexValue = res[0].Split(':')[1];
                    int intValIndex = int.Parse(hexValue, NumberStyles.HexNumber);
                    BACNetClientObject temp = mExternal._enabledBacObjects[intValIndex];
                    id = temp.configID;
                    if (res[1] == "f") //Value to take to NC NA Sensor signals
                    {
                        value = 255;
                    }
                    else
                    {
                        value = float.Parse(res[1].Split(';')[0], (IFormatProvider)CultureInfo.InvariantCulture.NumberFormat);
                    }
                    // When the value part has three ';'-separated fields, the third is returned in
                    // optParam1; for example, "1BC:00000003=1.0;a;2" gives value 1.0 and optParam1
                    // 2.
                    if(res[1].Split(';').Length == 3)
                    {
                        optParam1 = Convert.ToInt32(res[1].Split(';')[2]);
                    }
                    return;
                    #endregion BACnet
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds a write line for one grid cell. Column 1 writes the ASCII side with the "0AS:"
        /// prefix, and any other column writes the BACnet side with "1BC:" and the given priority.
        /// id is the index in the full object list, and the object's position in the matching
        /// enabled list is looked up by configID. An empty result from the builder, or any
        /// exception, returns "".
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string xblValue = "";
            try
            {
                if (columnIndex == 1)
                {
                    xblValue = JalvirixASCII.CreateSignalViewerLineNoPrefix(mInternal._asciiObjects[id], mInternal._enabledAsciiObjects.FindIndex(x=>x.configID == mInternal._asciiObjects[id].configID), value);
                    if (xblValue == "")
                    {
                        return "";
                    }
                    xblValue = "0AS:" + xblValue;
                }
                else
                {
                    xblValue = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mExternal._bacObjects[id], mExternal._enabledBacObjects.FindIndex(x => x.configID == mExternal._bacObjects[id].configID), value, priority);
                    if (xblValue == "")
                    {
                        return "";
                    }
                    xblValue = "1BC:" + xblValue;
                }
                return xblValue;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds a read request "&lt;prefix&gt;:&lt;8 hex digits&gt;?" whose number is the
        /// object's position in the enabled list, for example position 26 becomes "1BC:0000001A?".
        /// The ASCII side finds that position by configID and the BACnet side by objectID. The
        /// enabled lists must be current (see PreXBLActions); a position of -1 formats as
        /// "FFFFFFFF".
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string xblValue;
                if (columnIndex == 1)
                {
                    string objID = (mInternal._enabledAsciiObjects.FindIndex(x => x.configID == objectIndex)).ToString("X");
                    objID = objID.PadLeft(8, '0');
                    xblValue = "0" + JalvirixUtils.GetProtocolPrefix(INTERNAL_PROTOCOLS.ASCII) + ":" + objID + "?";;
                }
                else
                {
                    string objID = mExternal._bacObjects[objectIndex].configID.ToString("X");
                    int enabledobjID = mExternal._enabledBacObjects.FindIndex(x => x.objectID == mExternal._bacObjects[objectIndex].objectID);
                    objID = enabledobjID.ToString("X");
                    objID = objID.PadLeft(8, '0');
                    xblValue = "1BC:" + objID + "?";
                }
                return xblValue;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds both read requests for one row in a single call: element 0 for the ASCII side and
        /// element 1 for the BACnet side. Any exception returns two empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] xblValues = new string[2];
                string objID = (mInternal._enabledAsciiObjects.FindIndex(x => x.configID == id)).ToString("X");
                objID = objID.PadLeft(8, '0');
                xblValues[0] = "0" + JalvirixUtils.GetProtocolPrefix(INTERNAL_PROTOCOLS.ASCII) + ":" + objID + "?";

                objID = mExternal._bacObjects[id].configID.ToString("X");
                int enabledobjID = mExternal._enabledBacObjects.FindIndex(x => x.objectID == mExternal._bacObjects[id].objectID);
                objID = enabledobjID.ToString("X");
                objID = objID.PadLeft(8, '0');
                xblValues[1] = "1BC:" + objID + "?";
                return xblValues;
            }
            catch (Exception ex)
            {
                string[] xblValues = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return xblValues;
            }
        }

        /// <summary>
        /// Loads rows from an imported grid, either appended to the current objects (addSignals) or
        /// replacing them. Both lists are copied first, so a failure on any row restores them and
        /// shows which row failed. The reported number is i in append mode but i + 1 in replace
        /// mode. In replace mode, a "-" in column 10 marks the imported row as disabled.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._asciiObjectsForRestore = new List<ASCIIObject>();
            mInternal._asciiObjectsForRestore = mInternal._asciiObjects.ToList();
            mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
            mExternal._bacObjectsForRestore = mExternal._bacObjects.ToList();
            int errorIndex = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIndex = i;
                        bool disabled = false;
                        ASCIIObject tempInternal = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, disabled, false);
                        mInternal._asciiObjects.Add(tempInternal);
                        mInternal.objectsCount = mInternal.objectsCount + 1;
                        // The BACnet part of each imported row starts at mInternal.columnsCount,
                        // the same split used for grid rows.
                        BACNetClientObject tempExternal= mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                            mInternal.columnsCount, mExternal.objectsCount, disabled, false);
                        mExternal._bacObjects.Add(tempExternal);
                        mExternal.objectsCount = mExternal.objectsCount + 1;
                    }
                }
                else
                {
                    mInternal._asciiObjects.Clear();
                    mExternal._bacObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIndex = i + 1;
                        bool disabled = false;
                        if (dgv_excel.Rows[i].Cells[10].Value.ToString() == "-")
                        {
                            disabled = true;
                        }
                        ASCIIObject tempInternal = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0,
                            mInternal.objectsCount, disabled, false);
                        mInternal._asciiObjects.Add(tempInternal);
                        mInternal.objectsCount = mInternal.objectsCount + 1;
                        BACNetClientObject tempExternal= mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                            mInternal.columnsCount, mExternal.objectsCount, disabled, false);
                        mExternal._bacObjects.Add(tempExternal);
                        mExternal.objectsCount = mExternal.objectsCount + 1;
                    }
                }
                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                UpdateSignalsGridView(String.Empty, new EventArgs());
                mInternal._asciiObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errorIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + errorIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                mInternal._asciiObjects = mInternal._asciiObjectsForRestore.ToList();
                mExternal._bacObjects = mExternal._bacObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                mInternal._asciiObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks an imported row in two parts, using the same column split as CheckThisRow. The
        /// BACnet part is checked only when the ASCII part is not ERROR. When both are checked, the
        /// greater RowValidation value is returned, so the enum order decides which result wins.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation result = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            result = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);
            if (result != RowValidation.ERROR)
            {
                tempDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                RowValidation tmp = mExternal.CheckThisExcelRow(tempDataRow, out errorMessage);
                if (tmp > result)
                {
                    return tmp;
                }
            }
            return result;
        }

        /// <summary>
        /// Applies one changed control of the ASCII settings form, chosen by the control's Name.
        /// Most cases raise UpdateNeedSave only when the stored value really changes. The data-type
        /// combo always raises it, and it sets data bits, stop bits and parity together for entries
        /// 0 to 3.
        /// </summary>
        void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control frm = (Control)sender;
            bool needSave = false;
            switch (frm.Name)
            {
                // The sender is cast straight to the control type its name implies, so a control
                // with one of these names but another type throws.
                case "rb_updateCOV":
                    {
                        RadioButton rb_updateCOV = (RadioButton)sender;
                        if (mInternal.detectCOV != rb_updateCOV.Checked)
                        {
                            needSave = true;
                        }
                        mInternal.detectCOV = rb_updateCOV.Checked;
                    }
                    break;
                case "cb_ansRequired":
                    {
                        CheckBox cb_ansRequired = (CheckBox)frm;
                        if (mInternal.answerRequired != cb_ansRequired.Checked)
                        {
                            needSave = true;
                        }
                        mInternal.answerRequired = cb_ansRequired.Checked;
                    }
                    break;
                case "cb_useCustomStrings":
                    {
                        CheckBox cb_useCustomStrings = (CheckBox)frm;
                        if (mInternal.customStrings != cb_useCustomStrings.Checked)
                        {
                            needSave = true;
                        }
                        mInternal.customStrings = cb_useCustomStrings.Checked;
                    }
                    break;
                case "tb_readCmd":
                    {
                        if (mInternal.readCommand != frm.Text)
                        {
                            needSave = true;
                        }
                        mInternal.readCommand = frm.Text;
                    }
                    break;
                case "tb_writeCmd":
                    {
                        if (mInternal.writeCommand != frm.Text)
                        {
                            needSave = true;
                        }
                        mInternal.writeCommand = frm.Text;
                    }
                    break;
                case "cb_media":
                    {
                        ComboBox cb_media = (ComboBox)frm;
                        if (mInternal.media != (short)cb_media.SelectedIndex)
                        {
                            needSave = true;
                        }
                        mInternal.media = (short)cb_media.SelectedIndex;
                    }
                    break;
                case "cb_conType":
                    {
                        ComboBox cb_conType = (ComboBox)frm;
                        if (mInternal.connectionType != (short)cb_conType.SelectedIndex)
                        {
                            needSave = true;
                        }
                        mInternal.connectionType = (short)cb_conType.SelectedIndex;
                    }
                    break;
                case "cb_baudrate":
                    {
                        ComboBox cb_baudrate = (ComboBox)frm;
                        if (mInternal.baudRate != Convert.ToInt32(cb_baudrate.Text))
                        {
                            needSave = true;
                        }
                        mInternal.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    }
                    break;
                case "cb_dataBits":
                    {
                        ComboBox cb_dataBits = (ComboBox)frm;
                        if (mInternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                        {
                            needSave = true;
                        }
                        mInternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    }
                    break;
                case "cb_parity":
                    {
                        ComboBox cb_parity = (ComboBox)frm;
                        if (mInternal.parity != cb_parity.SelectedIndex)
                        {
                            needSave = true;
                        }
                        mInternal.parity = cb_parity.SelectedIndex;
                    }
                    break;
                case "cb_stopBits":
                    {
                        ComboBox cb_stopBits = (ComboBox)frm;
                        if (mInternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                        {
                            needSave = true;
                        }
                        mInternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    }
                    break;
                case "cb_dataType":
                    {
                        ComboBox cb_dataType = (ComboBox)frm;
                        if (cb_dataType.SelectedIndex == 0)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 0;
                        }
                        else if (cb_dataType.SelectedIndex == 1)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 2;
                        }
                        else if (cb_dataType.SelectedIndex == 2)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 1;
                        }
                        else if (cb_dataType.SelectedIndex == 3)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 2;
                            mInternal.parity = 0;
                        }
                        needSave = true;
                    }
                    break;
                case "nb_tcpPort":
                    {
                        NumericUpDown nb_tcpPort = (NumericUpDown)frm;
                        if (mInternal.tcpPort != nb_tcpPort.Value)
                        {
                            needSave = true;
                        }
                        mInternal.tcpPort = (int)nb_tcpPort.Value;
                    }
                    break;
                case "nb_keepAlive":
                    {
                        NumericUpDown nb_keepAlive = (NumericUpDown)frm;
                        if (mInternal.keepAlive != nb_keepAlive.Value)
                        {
                            needSave = true;
                        }
                        mInternal.keepAlive = (int)nb_keepAlive.Value;
                    }
                    break;
            }
            if(needSave)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Applies one changed control of the BACnet settings form, chosen by the control's Name,
        /// and raises UpdateNeedSave only when a stored value changes. Text fields go through
        /// Convert.ToInt32, so non-numeric text throws. The BDT table updates its values without
        /// raising UpdateNeedSave.
        /// </summary>
        void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control frm = (Control)sender;
            bool needSave = false;
            switch (frm.Name)
            {
                case "tb_udpPort":
                    {
                        if (mExternal.udpPort != (ushort)Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        // The UDP port is also copied into the BBMD settings, so both use the same
                        // port.
                        mExternal.udpPort = (ushort)Convert.ToInt32(frm.Text);
                        mExternal.UpdateBBMDPort(mExternal.udpPort);
                    }
                    break;
                case "tb_bbmdIP":
                    {
                        if (mExternal.bbmdIP != frm.Text)
                        {
                            needSave = true;
                        }
                        mExternal.bbmdIP = frm.Text;
                    }
                    break;
                case "tb_registrationTTL":
                    {
                        if (mExternal.registrationTTL != (short)Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        mExternal.registrationTTL = (short)Convert.ToInt32(frm.Text);
                    }
                    break;
                case "tb_deviceName":
                    {
                        if (mExternal.devName != frm.Text)
                        {
                            needSave = true;
                        }
                        mExternal. devName= frm.Text;
                    }
                    break;
                case "tb_maxMasters":
                    {
                        if (mExternal.maxMasters != (short)Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        mExternal.maxMasters = (short)Convert.ToInt32(frm.Text);
                    }
                    break;
                case "tb_maxInfoFrames":
                    {
                        if (mExternal.maxInfoFrames != (short)Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        mExternal.maxInfoFrames = (short)Convert.ToInt32(frm.Text);
                    }
                    break;
                case "nb_MAC":
                    {
                        if (mExternal.macAddress != Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        mExternal.macAddress = Convert.ToInt32(frm.Text);
                    }
                    break;
                case "cb_baudrate":
                    {
                        ComboBox cb_baudrate= (ComboBox)frm;
                        if (mExternal.baudRate != (short)cb_baudrate.SelectedIndex)
                        {
                            needSave = true;
                        }
                        mExternal.baudRate = (short)cb_baudrate.SelectedIndex;
                    }
                    break;
                case "tb_pwd":
                    {
                        if (mExternal.password != frm.Text)
                        {
                            needSave = true;
                        }
                        mExternal.password = frm.Text;
                    }
                    break;
                case "rb_IP":
                    {
                        RadioButton rb_IP= (RadioButton)frm;
                        // Both media radio buttons write the same field: rb_IP stores its Checked
                        // state as 1 or 0 and rb_MSTP stores the opposite, so either event leaves
                        // the field set the same way.
                        if ((int)mExternal.media != Convert.ToInt32(rb_IP.Checked))
                        {
                            needSave = true;
                        }
                        mExternal.media = (MediaType)Convert.ToInt32(rb_IP.Checked);
                    }
                    break;
                case "rb_MSTP":
                    {
                        RadioButton rb_MSTP = (RadioButton)frm;
                        if ((int)mExternal.media != Convert.ToInt32(rb_MSTP.Checked == false))
                        {
                            needSave = true;
                        }
                        mExternal.media = (MediaType)Convert.ToInt32(rb_MSTP.Checked == false);
                    }
                    break;
                case "nb_devInstance":
                    {
                        if (mExternal.devInstance != Convert.ToInt32(frm.Text))
                        {
                            needSave = true;
                        }
                        mExternal.devInstance = Convert.ToInt32(frm.Text);
                    }
                    break;
                case "cb_networkRole":
                    {
                        ComboBox cb_networkRole = (ComboBox)frm;
                        // Network role entry 2 makes the device a BBMD, entry 1 a foreign device,
                        // and any other entry neither; a save is flagged only when this pair of
                        // flags changes.
                        if (cb_networkRole.SelectedIndex == 2)
                        {
                            if (mExternal.isBBMD && !mExternal.foreignDevice)
                            {
                                // No change
                            }
                            else
                            {
                                needSave = true;
                            }

                            mExternal.isBBMD = true;
                            mExternal.foreignDevice = false;
                        }
                        else if (cb_networkRole.SelectedIndex == 1)
                        {
                            if (!mExternal.isBBMD && mExternal.foreignDevice)
                            {
                                // No change
                            }
                            else
                            {
                                needSave = true;
                            }
                            mExternal.isBBMD = false;
                            mExternal.foreignDevice = true;
                        }
                        else
                        {
                            if (!mExternal.isBBMD && !mExternal.foreignDevice)
                            {
                                // No change
                            }
                            else
                            {
                                needSave = true;
                            }
                            mExternal.isBBMD = false;
                            mExternal.foreignDevice = false;
                        }
                    }
                    break;
                case "dgv_bdt":
                    {
                        DataGridView bdtTable = (DataGridView)frm;
                        mExternal.UpdateBDTValues(bdtTable);
                    }
                    break;
                case "cb_seqComms":
                    {
                        CheckBox cb_useSeqComms = (CheckBox)frm;
                        if (mExternal.seqComms != cb_useSeqComms.Checked)
                        {
                            needSave = true;
                        }
                        mExternal.seqComms = cb_useSeqComms.Checked;
                    }
                    break;
            }
            if (needSave)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Adds a device sent by the form and inserts its virtual error signal. Grid refresh and
        /// UpdateNeedSave are raised only when the first event argument is true, so callers adding
        /// several devices can skip the refresh until the last one.
        /// </summary>
        void CreateDevice(object sender, EventArgs e)
        {
            BACnetDevice newDevice = (BACnetDevice)sender;
            bool update = (bool)((MyEventArgs)e).Args[0];
            mExternal._bacDevices.Add(newDevice);
            CreateDeviceVirtualSignals(newDevice, newDevice.index);
            if (update)
            {
                UpdateNeedSave(String.Empty, e);
                UpdateSignalsGridView(String.Empty, e);                
            }
        }

        /// <summary>
        /// Replaces the whole device list with discovered devices. In NEW_PROJECT mode, all objects
        /// are cleared first; otherwise existing objects stay and the discovered ones are appended.
        /// For each device, its old virtual signals are removed, a new error signal is inserted,
        /// and then its objects are added in bacInstance order, each with a matching ASCII object
        /// named from the object description.
        /// </summary>
        void IntializeAllDevices(object sender, EventArgs e)
        {
            List<BACnetDevice> allDevices = (List<BACnetDevice>)sender;
            MyEventArgs customEventArgs = (MyEventArgs)e;
            List<BACNetClientObject> allObjects = (List<BACNetClientObject>)customEventArgs.Args[0];
            BACnetDiscoverImportMode mode = (BACnetDiscoverImportMode)customEventArgs.Args[1];
            mExternal._bacDevices.Clear();
            if (mode == BACnetDiscoverImportMode.NEW_PROJECT)
            {
                mInternal._asciiObjects.Clear();
                mExternal._bacObjects.Clear();
            }
            for (int i = 0; i < allDevices.Count; i++)
            {
                mExternal._bacDevices.Add(allDevices[i]);
                DeleteDeviceVirtualSignals(allDevices[i]);
                CreateDeviceVirtualSignals(allDevices[i], allDevices[i].index);
                // All bac objects that belongs to this device ordered by instance
                List<BACNetClientObject> objects = allObjects
                    .Where(x=>x.devIndex == allDevices[i].index)
                    .OrderBy(x=>x.bacInstance).ToList();
                for (int j = 0; j < objects.Count; j++)
                {
                    // Each new ASCII object's ID equals the current list count, so its string is
                    // "D" plus the ID padded to four digits, for example ID 12 gives "D0012".
                    int id = mInternal._asciiObjects.Count;
                    mInternal.CreateASCIIObject(id, id, objects[j].description,
                        true, "D" + id.ToString().PadLeft(4, '0'),
                        ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, false, false, false);
                    mInternal.objectsCount++;
                    mExternal.CreateBACnetObject(mExternal._bacObjects.Count,  mExternal._bacObjects.Count, objects[j].devIndex, objects[j].typeIndex, objects[j].bacInstance, 
                        false, false, false, false);
                    mExternal.objectsCount++;
                }
            }
            UpdateNeedSave(String.Empty, e);
            UpdateSignalsGridView(String.Empty, e);
        }

        /// <summary>
        /// Appends one object pair per object the form sends, in instance order, with IDs
        /// continuing from the current count. UpdateNeedSave is raised but the grid is not
        /// refreshed here.
        /// </summary>
        void AddObjects(object sender, EventArgs e)
        {
            List<EDEObject> objects = ((List<EDEObject>)sender).OrderBy(x=>x.instance).ToList();
            foreach (EDEObject bacObj in objects)
            {
                int id = mInternal._asciiObjects.Count;
                mInternal.CreateASCIIObject(id, id, bacObj.bacName, true, "D" + id.ToString().PadLeft(4, '0'), ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, false, false, false);
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(id, id, bacObj.devIndex, bacObj.type, bacObj.instance, false, false, false, false);
                mExternal.objectsCount++;
            }
            UpdateNeedSave(String.Empty, e);
        }


        /// <summary>
        /// Replaces the selected device and rebuilds its virtual error signal. A device index past
        /// the end of the list is ignored.
        /// </summary>
        void ModifyDeviceUpdate(object sender, MyEventArgs e)
        {
            BACnetDevice newDevice = (BACnetDevice)sender;
            int selectedDevice = (int)e.Args[0];
            bool update = (bool)e.Args[1];
            if (selectedDevice >= mExternal._bacDevices.Count)
            {
                return;
            }
            mExternal._bacDevices[selectedDevice] = newDevice;
            // Virtual objects are deleted from the highest configID down, because DeleteObject
            // renumbers everything after the removed row; deleting a lower one first would shift
            // the IDs still to be deleted.
            foreach (BACNetClientObject bacObj in mExternal._bacObjects.Where(x => x.devIndex == selectedDevice && x.isVirtual).ToList().OrderByDescending(o => o.configID).ToList())
            {
                DeleteObject(bacObj.configID);
            }
            CreateDeviceVirtualSignals(mExternal._bacDevices[selectedDevice], selectedDevice);
            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
            
            if (update)
            {
                UpdateSignalsGridView(String.Empty, e);
                UpdateNeedSave(String.Empty, e);
            }
        }

        /// <summary>
        /// Inserts a device's error signal right after the existing virtual signals, so virtual
        /// rows stay grouped at the top of the list. The existing rows are shifted by one from id -
        /// 1 onward, the pair is created with configID id, and both lists are re-sorted by
        /// configID. A negative index skips the device.
        /// </summary>
        void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
        {
            if (enabledIndex < 0)
            {
                return;
            }

            int id = CalculteIdToInsertSignal(device);
            int numberToAdd = 1;
            mInternal.IncrementIdxConfig(id - 1, numberToAdd);
            mExternal.IncrementIdxConfig(id - 1, numberToAdd);
            //Add error signal
            CreateErrorSignal(device, id);
            mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
            mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
        }

        /// <summary>
        /// Returns 0 when no virtual signals exist, else one past the highest virtual configID; for
        /// example, virtual signals at configIDs 0 and 1 give 2.
        /// </summary>
        int CalculteIdToInsertSignal(BACnetDevice device)
        {
            List<BACNetClientObject> virtualSignals = mExternal._bacObjects.Where(x=> x.isVirtual).ToList();
            if (virtualSignals.Count == 0)
            {
                return 0;
            }
            else
            {
                // If there are signals from other devices, we insert after the last signal of the previous devices
                return virtualSignals.OrderByDescending(x => x.configID).First().configID + 1;
            }
        }

        /// <summary>
        /// Creates the fixed, virtual error-signal pair for a device: an ASCII object named "Comm
        /// Error" and a BI BACnet object on the device. Its ASCII string adds the device index
        /// after the padded ID, so ID 2 on device 1 gives "D00021". A configID of -1 appends the
        /// pair at the end of the lists.
        /// </summary>
        void CreateErrorSignal(BACnetDevice device, int configID = -1)
        {
            int id;
            if (configID == -1)
            {
                id = mInternal._asciiObjects.Count;
            }
            else
            {
                id = configID;
            }
            mInternal.CreateASCIIObject(id, id, "Comm Error", true, "D" + id.ToString().PadLeft(4, '0') + device.index.ToString(), ASCIIReadWrite.READ, false, ASCIIADMode.ANALOG, true, true, false);
            bool extFixed = true;
            bool extVirtual = true;
            bool extVirtualError = true;
            bool extReliability = false;
            if (configID == -1)
            {
                id = mExternal._bacObjects.Count;
            }
            else
            {
                id = configID;
            }
            mExternal.CreateBACnetObject(id, id, device.index, BACNetType.BI, -1, extVirtual, extVirtualError, extFixed, extReliability);
            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
        }

        /// <summary>
        /// Replaces the stored device at the index given in the event and flags a save; unlike
        /// ModifyDeviceUpdate, it does not check the index or rebuild virtual signals.
        /// </summary>
        void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs customEventArgs = (MyEventArgs)e;
            BACnetDevice newDevice = (BACnetDevice)sender;
            int selectedDevice = (int)customEventArgs.Args[0];
            mExternal._bacDevices[selectedDevice] = newDevice;
            UpdateNeedSave(String.Empty, e);
        }
        /// <summary>
        /// Removes a device and its virtual signals, then remaps device indexes on the remaining
        /// objects. Objects of the removed device get -1, which leaves them with no device, and
        /// higher indexes move down by one; for example, removing device 1 turns devIndex 1 into -1
        /// and 3 into 2.
        /// </summary>
        void RemoveDevice(object sender, EventArgs e)
        {
            BACnetDevice newDevice = (BACnetDevice)sender;
            bool update = (bool)((MyEventArgs)e).Args[0];
            DeleteDeviceVirtualSignals(newDevice);
            mExternal.DeleteDevice(newDevice);
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject temp = mExternal._bacObjects[i];
                if (temp.devIndex != -1)
                {
                    if (temp.devIndex == newDevice.index)
                    {
                        temp.devIndex = -1;
                    }
                    else if (temp.devIndex > newDevice.index)
                    {
                        temp.devIndex = (short)(temp.devIndex - 1);
                    }
                }
                mExternal._bacObjects[i] = temp;
            }
            if (update)
            {
                UpdateNeedSave(String.Empty, e);
                UpdateSignalsGridView(String.Empty, e);
            }
        }

        void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView(String.Empty, e);
        }

        /// <summary>
        /// Remove the virtual signals of a device. If the index is -1 the index of the given device is used
        /// </summary>
        /// <param name="newDevice"></param>
        /// <param name="index"></param>
        void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
        {
            if (index == -1)
            {
                index = newDevice.index;
            }
            // The list is taken in descending configID order for the same reason as in
            // ModifyDeviceUpdate: DeleteObject renumbers the rows after each removal.
            List<BACNetClientObject> oldObjects = mExternal._bacObjects.Where(x => x.devIndex == index && x.isVirtual).ToList().OrderByDescending(o => o.configID).ToList();
            foreach (BACNetClientObject oldBac in oldObjects)
            {
                DeleteObject(oldBac.configID);
            }
        }

        /// <summary>
        /// BACnet column indexes are offset by the ASCII column count so the list holds grid-wide
        /// column positions.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int visibleBegin = 0;
            mInternal.GetVisibleColumns(visibleCols, visibleBegin);
            visibleBegin = visibleBegin + mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, visibleBegin);
            return visibleCols;
        }

        /// <summary>
        /// The conversions column is added only when conversions are enabled and starts hidden; its
        /// cells are filled by PopulateExtraParameters.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columnList = new List<DataGridViewColumn>();
            DataGridViewCell textCell = new DataGridViewTextBoxCell();
            if (!ConversionsEnabled())
            {
                return columnList;
            }
            DataGridViewTextButtonColumn col_conversions = new DataGridViewTextButtonColumn();
            col_conversions.Name = QuameTix.Properties.Resources.column_conversions;
            col_conversions.ReadOnly = false;
            col_conversions.Width = 80;
            col_conversions.SortMode = DataGridViewColumnSortMode.Automatic;
            col_conversions.Visible = false;
            col_conversions.CellTemplate = textCell;
            col_conversions.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;
            columnList.Add(col_conversions);
            return columnList;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalASCII form = (frmInternalASCII)_form;
            mInternal.LoadFormOptions(form, false);
        }

        /// <summary>
        /// Passes the communication object stored by InitializeComms; before that call it is still
        /// null.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalBacnet form = (frmExternalBacnet)_form;
            mExternal.LoadFormOptions(form, _mComm );
        }

        /// <summary>
        /// Set by InitializeComms and later handed to the BACnet form options.
        /// </summary>
        SelroTor _mComm;
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalBacnet form = (frmExternalBacnet)_form;
            _mComm = commObject;
            form.InitializeComms(_mComm);
            form.InitializeLicense(mExternal.maxDevices);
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
        /// Hides the automatic BACnet name, automatic instance and automatic ASCII string controls,
        /// and attaches this project's auto-numbering handlers to the tab.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.cb_autoASCIIString.Visible = false;
            control.AutoEnumASCII += new EventHandler<MyEventArgs>(AutoEnumASCII);
            control.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            return control;
        }

        /// <summary>
        /// ASCII auto-numbering works on the selected cells with no column offset; UpdateNeedSave
        /// is raised only when the numbering reports success.
        /// </summary>
        void AutoEnumASCII(object sender, MyEventArgs e)
        {
            ASCIIAutoEnumStruct _struct = (ASCIIAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoASCIIString(_struct.startIndex, _struct.increment, selectedCells, 0))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        void UpdateAutoASCIIString(object sender, EventArgs e)
        {
           
        }


        /// <summary>
        /// Register auto-numbering is done by the BACnet side, so the selected cells are read with
        /// the ASCII column count as offset.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct _struct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mExternal.AutoEnumRegisters(_struct.startIndex, _struct.increment, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps the row numbers shown in cell 0 and in the first BACnet cell between two rows,
        /// keeping both ID cells of a row equal after a move.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                int temp = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = temp.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = temp.ToString();
            }
            else
            {
                int temp = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = temp.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = temp.ToString();
            }
        }

        /// <summary>
        /// Routes the column to the side that owns it, in that side's own numbering; columns past
        /// both sides allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool res = true;
            if (columnIndex < mInternal.columnsCount)
                res = mInternal.CheckColumnMultiselect(columnIndex);
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
                res = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            return res;
        }

        /// <summary>
        /// A row counts as enabled here only by the state of its BACnet object's device, not by the
        /// row's own enabled flag.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._bacObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both sides must accept the value; the BACnet check gets the column shifted into its own
        /// numbering.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if(!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, (columnIndex - mInternal.columnsCount)))
            {
                return false;
            }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// The new IP is passed on to the BBMD settings, and the method always reports success.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mExternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Returns true when the object at cfgID belongs to a different device than the object at
        /// lastIndex, so a border can mark where one device's rows end. cfgID equal to the list
        /// count returns false, and any exception is logged and returns false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._bacObjects.Count)
                {
                    return false;
                }
                else if (mExternal._bacObjects[cfgID].devIndex != mExternal._bacObjects[lastIndex].devIndex)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }
        #endregion
        #endregion

        /// <summary>
        /// Validates a cell by the side that owns its column, with the BACnet column shifted to its
        /// own numbering; columns past both sides are always accepted with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // Cell > column 0
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            else
            {
                return true;
            }
        }
    }
}
