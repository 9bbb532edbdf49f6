/*
 * Adapts a project that pairs an internal MBS side (mInternal) with an external MBUS side
 * (mExternal) to the JalvirixProject base class. The two sides keep parallel object lists: index i
 * in _mbsObjects and index i in _mbusObjects describe one signal row, so most methods here add,
 * remove, move or sort both lists together to keep them aligned. Grid rows are built with internal
 * cells first, external cells after offset mInternal.columnsCount, then a conversions cell. Before
 * export, PreXBLActions filters enabled objects, sorts them, cross-links their externalID fields,
 * assigns conversions and wires virtual control signals to devices. Form events are routed to
 * handlers that update one side and raise UpdateNeedSave or grid refresh events, and signal viewer
 * lines use the prefixes 0MS: and 1MU: to tell the sides apart.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Models;
using System.Xml;
using System.Globalization;
using QuameTix.Forms;
using QuameTix.ProtocolUtils;
using QuameTix.Controls;
using Ookii.Dialogs;
using QuameTix.FilterDataGridView;

namespace QuameTix
{
    /// <summary>
    /// Project type for an MBS internal side with an MBUS external side; each instance owns one
    /// InternalMBS and one ExternalMBUS, created in the constructor, and forwards most base-class
    /// calls to them.
    /// </summary>
    class JalvirixProjectMBSMBUS : JalvirixProject
    {
        /// <summary>
        /// The internal list must keep the same length and order as mExternal._mbusObjects, because
        /// PreXBLActions, PopulateSignalsGridView, DeleteObject and MoveRow all address both lists
        /// with the same index.
        /// </summary>
        InternalMBS mInternal;
        ExternalMBUS mExternal;

        /// <summary>
        /// CheckLicense returns one of these strings, or "OK", and CheckProject compares against
        /// them to pick the license message that names the exceeded limit.
        /// </summary>
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        const string ERROR_MAXDEVICES = "MAXDEVICES";

        /// <summary>
        /// UpdateProjectLicense applies its device table only while this is 0; this class reads it
        /// there and does not assign it, so it keeps its default of 0.
        /// </summary>
        int licenseType;
        /// <summary>
        /// Selects the low variant: it switches the value of CompatibilityID and is passed on to
        /// the internal form's LoadFormOptions.
        /// </summary>
        bool _isLow = false;
        public bool IsLowProject
        {
            get { return _isLow; }
            set { _isLow = value; }
        }
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeComms and handed to the external form by
        /// LoadExternalConfigOptions; it is null until InitializeComms has been called.
        /// </summary>
        SelroTor _mComm;
        /// <summary>
        /// The forwarding handlers below raise these events directly, so a subscriber must be
        /// attached before either side or a form reports a change.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// The value depends only on _isLow; the setter body is empty, so an assignment leaves the
        /// ID unchanged.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                if (_isLow)
                    return CompID.IBOX_MBTCP_MBUS;
                else
                    return CompID.IBOX_MBS_MBUS;
            }
            set
            {

            }
        }
        /// <summary>
        /// Wires the sides' events to this class's forwarding handlers, so changes raised inside
        /// InternalMBS or ExternalMBUS reach the grid through this project's own events.
        /// ExternalMBUS receives this project as a constructor argument.
        /// </summary>
        public JalvirixProjectMBSMBUS(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
            : base(_internal, _external)
        {
            mInternal = new InternalMBS(false);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            mExternal = new ExternalMBUS(this);
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            oemCodes.Add(0);
        }

        /// <summary>
        /// The parse, XML and XBL methods that follow each forward to one side: internal calls go
        /// to mInternal and external calls go to mExternal.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// The ref parameter is passed on by value, so the caller's variable is never reassigned
        /// here; only the returned element carries the result.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Prepares the enabled lists that the XBL export reads. Rows that are enabled internally
        /// and whose MBUS object belongs to an enabled device are split into real objects
        /// (_enabledMbusObjects) and virtual objects (_enabledMbusErrorObjects), and externalID
        /// briefly holds the position in the external list. The internal list is then sorted by
        /// address, real MBUS entries get a back-link to their sorted position, conversions are
        /// assigned, virtual control signals are attached to device slots, and UpdateMBSIndexes
        /// runs last.
        /// </summary>
        public override void PreXBLActions()
        {
            // Every call starts from new lists, so repeated exports never carry entries over from
            // an earlier run.
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledMbusObjects = new List<MBUSObject>();
            mExternal._enabledDevices = new List<MBUSDevice>();
            mExternal._enabledMbusErrorObjects = new List<MBUSObject>();
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                // Index i addresses both full lists at once, so this relies on _mbsObjects and
                // _mbusObjects having equal length and matching order.
                if (mInternal._mbsObjects[i].isEnabled && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                {
                    var tempObject = mInternal._mbsObjects[i];
                    if (!mInternal._mbsObjects[i].isVirtual)
                    {
                        var tempComplete = mExternal._mbusObjects[i];
                        // A real object and its MBUS partner both get the position the MBUS object
                        // is about to take in _enabledMbusObjects; for example, the third real
                        // object added gets 2.
                        tempComplete.externalID = (short)mExternal._enabledMbusObjects.Count;
                        tempObject.externalID = (short)mExternal._enabledMbusObjects.Count;
                        mExternal._enabledMbusObjects.Add(tempComplete);
                        mInternal._enabledMbsObjects.Add(tempObject);
                    }
                    else
                    {
                        // Virtual objects go to the error list instead, and externalID records
                        // their position there; the device wiring loop below reads it back to find
                        // the MBUS object again.
                        var tempComplete = mExternal._mbusObjects[i];
                        tempComplete.externalID = (short)mExternal._enabledMbusErrorObjects.Count;
                        tempObject.externalID = mExternal._enabledMbusErrorObjects.Count;
                        mExternal._enabledMbusErrorObjects.Add(tempComplete);
                        mInternal._enabledMbsObjects.Add(tempObject);
                    }
                }
            }

            // Two stable LINQ sorts, by bit and then by address, give an order by address with bit
            // as the tie-breaker. Example: (address 5, bit 1), (3, 0), (5, 0) become (3, 0), (5,
            // 0), (5, 1).
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();
            // After sorting, each real object's externalID still names its MBUS entry; that
            // entry's externalID is overwritten with i, the object's new position in the sorted
            // internal list. CreateConversionsTable and UpdateMBSIndexes use this back-link.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int extTempID = mInternal._enabledMbsObjects[i].externalID;
                // Virtual objects are skipped because their externalID points into the error list,
                // not into _enabledMbusObjects; entries holding -1 are skipped as well.
                if (extTempID != -1 && !mInternal._enabledMbsObjects[i].isVirtual)
                {
                    MBUSObject tempComplete = mExternal._enabledMbusObjects[extTempID];
                    tempComplete.externalID = (short)(i);
                    mExternal._enabledMbusObjects[extTempID] = tempComplete;
                }
            }

            // The device list is built before the wiring loop below because that loop searches
            // _enabledDevices, and conversions are built after the back-links because
            // CreateConversionsTable indexes the internal list with them.
            mExternal.CreateEnabledDevicesList();
            CreateConversionsTable();

            //fill reg addresses + add comm error

            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // Only virtual objects with an error-list position are wired; i is the object's
                // position in the sorted internal list, and that position is what the device slots
                // and idx fields receive.
                if (mInternal._enabledMbsObjects[i].isVirtual && mInternal._enabledMbsObjects[i].externalID != -1)
                {
                    var tmpObjectInternal = mInternal._enabledMbsObjects[i];
                    var tmpObjectExternal = mExternal._enabledMbusErrorObjects[tmpObjectInternal.externalID];
                    var tmpDeviceIndex = tmpObjectExternal.deviceIndex;
                    // FindIndex gives -1 when the object's device is not among the enabled
                    // devices, and the cases below treat that result differently per code.
                    var enabledDevIndex = mExternal._enabledDevices.FindIndex(x => x.index == tmpDeviceIndex);
                    switch (tmpObjectExternal.code)
                    {
                        case MBUSCode.COMM_ERR:
                            // A communication error signal without an enabled device is stored as
                            // the bus-level idxCommErr; with one, the position goes into that
                            // device's idxCommError. In both cases externalID keeps the error-list
                            // position.
                            if (enabledDevIndex == -1)
                            {
                                mExternal.idxCommErr = i;
                            }
                            else
                            {
                                var objDevice = mExternal._enabledDevices[enabledDevIndex];
                                objDevice.idxCommError = i;
                                mExternal._enabledDevices[enabledDevIndex] = objDevice;
                            }
                            break;
                        case MBUSCode.FORCE_BUS_READ:
                            // Force-bus-read and continuous-polling signals record their position
                            // and get a new externalID computed by JalvirixMBUS.GetExternalIdx
                            // from the code and the device index.
                            mExternal.idxForceBusReading = i;

                            tmpObjectInternal.externalID = JalvirixMBUS.GetExternalIdx(tmpObjectExternal.code, tmpObjectExternal.deviceIndex);
                            break;
                        case MBUSCode.CONT_POLLING:
                            mExternal.idxContPolling = i;

                            tmpObjectInternal.externalID = JalvirixMBUS.GetExternalIdx(tmpObjectExternal.code, tmpObjectExternal.deviceIndex);
                            break;
                        case MBUSCode.BUS_ACTIVITY:
                            mExternal.idxBusActivity = i;

                            // Bus activity is the only case that sets externalID to -1, so this
                            // signal carries no external index into the export.
                            tmpObjectInternal.externalID = -1;
                            break;
                        case MBUSCode.DEV_FORCE_READ:
                            // Device force-read stores its position only when the device is
                            // enabled but always gets a computed externalID; DEV_STATUS below
                            // changes externalID only when the device is enabled.
                            if (enabledDevIndex != -1)
                            {
                                var objDevice = mExternal._enabledDevices[enabledDevIndex];
                                objDevice.idxForceDevReading = i;
                                mExternal._enabledDevices[enabledDevIndex] = objDevice;
                            }
                            tmpObjectInternal.externalID = JalvirixMBUS.GetExternalIdx(tmpObjectExternal.code, tmpObjectExternal.deviceIndex);
                            break;
                        case MBUSCode.DEV_STATUS:

                            if (enabledDevIndex != -1)
                            {
                                var objDevice = mExternal._enabledDevices[enabledDevIndex];
                                objDevice.idxStatus = i;
                                mExternal._enabledDevices[enabledDevIndex] = objDevice;
                                tmpObjectInternal.externalID = JalvirixMBUS.GetExternalIdx(tmpObjectExternal.code, tmpObjectExternal.deviceIndex);
                            }
                            break;
                    }
                    // Writes the updated object back at position i in the sorted internal list.
                    mInternal._enabledMbsObjects[i] = tmpObjectInternal;
                }
            }


            // SortMBUSArray runs after every index above has been assigned, and UpdateMBSIndexes
            // comes last because it reads the back-links held in _enabledMbusObjects.
            mExternal.SortMBUSArray();
            UpdateMBSIndexes();
        }

        /// <summary>
        /// Reads the back-links written in PreXBLActions, so it must run after them; an MBUS entry
        /// whose externalID is -1 is skipped. Example: if _enabledMbusObjects[0].externalID is 4,
        /// _enabledMbsObjects[4] gets the marker, and internal objects that no MBUS entry points to
        /// keep the IDs set earlier.
        /// </summary>
        private void UpdateMBSIndexes()
        {
            //For the external handled objects, set their externalID to 65535
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int extTmpIndex = mExternal._enabledMbusObjects[i].externalID;
                if (extTmpIndex != -1)
                {
                    var tmpMbsObj = mInternal._enabledMbsObjects[extTmpIndex];
                    tmpMbsObj.externalID = 65535;
                    mInternal._enabledMbsObjects[extTmpIndex] = tmpMbsObj;
                }
            }
        }

        /// <summary>
        /// Resets activeConversions and activeMappings and gives each enabled object a
        /// conversionID. An object with no filters and no operations keeps 0xFF; otherwise
        /// JalvirixConversion.CreateConversionList receives the object's IDs together with the
        /// shared activeConversions list and returns the ID to store. Internal objects are handled
        /// before external ones, so they are passed to the shared list first.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int intConvID = 0xFF;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    intConvID = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                var objTempInt = mInternal._enabledMbsObjects[i];
                objTempInt.conversionID = (short)intConvID;
                mInternal._enabledMbsObjects[i] = objTempInt;
            }

            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int extConvID = 0xFF;
                // The back-link set in PreXBLActions selects the paired internal object, so an
                // external object also gets a conversion entry when its partner has filters, even
                // if it has none itself; the list is still built from the external object's own
                // filterIDs and operationIDs.
                int extTmpIndex = mExternal._enabledMbusObjects[i].externalID;
                if (mExternal._enabledMbusObjects[i].filterIDs.Count > 0 || mExternal._enabledMbusObjects[i].operationIDs.Count > 0 ||
                    mInternal._enabledMbsObjects[extTmpIndex].filterIDs.Count > 0)
                {
                    extConvID = JalvirixConversion.CreateConversionList(mExternal._enabledMbusObjects[i].filterIDs, mExternal._enabledMbusObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                var objTempExt = mExternal._enabledMbusObjects[i];
                objTempExt.conversionID = (short)extConvID;
                mExternal._enabledMbusObjects[i] = objTempExt;
            }
        }

        /// <summary>
        /// No work is done after XBL creation for this project type.
        /// </summary>
        public override void PostXBLActions()
        {
        }

        /// <summary>
        /// Parses appLicense as a device count and sets limits on both sides: 10, 20, 60 or 120
        /// devices allow 250, 500, 1500 or 3000 objects, that is 25 objects per device. Any other
        /// number sets all three limits to -1, which CheckLicense reads as no limit. A non-numeric
        /// string makes Convert.ToInt32 throw, and a null string converts to 0 and falls into the
        /// default case.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int licenseDeviceID = Convert.ToInt32(appLicense);


            if (licenseType == 0)
            {
                switch (licenseDeviceID)
                {
                    case 10:
                        mExternal.maxDevices = 10;
                        mInternal.maxObjects = 250;		//INT
                        mExternal.maxObjects = 250;		//EXT
                        break;
                    case 20:
                        mExternal.maxDevices = 20;
                        mInternal.maxObjects = 500;		//INT
                        mExternal.maxObjects = 500;		//EXT
                        break;
                    case 60:
                        mExternal.maxDevices = 60;
                        mInternal.maxObjects = 1500;	//INT
                        mExternal.maxObjects = 1500;	//EXT
                        break;
                    case 120:
                        mExternal.maxDevices = 120;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mExternal.maxDevices = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same table as UpdateProjectLicense but keyed by selectedIndex. For an unlisted
        /// value the limits are first cleared to -1, and then a non-null deviceLicense is parsed by
        /// UpdateProjectLicense, which can set real limits again. Example: selectedIndex 0 with
        /// deviceLicense "60" ends with 60 devices and 1500 objects.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 10:
                    mExternal.maxDevices = 10;
                    mInternal.maxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;
                case 20:
                    mExternal.maxDevices = 20;
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 60:
                    mExternal.maxDevices = 60;
                    mInternal.maxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 120:
                    mExternal.maxDevices = 120;
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mExternal.maxDevices = -1;
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        /// <summary>
        /// Counts enabled internal objects only; unlike PreXBLActions it does not check whether the
        /// MBUS object's device is enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int signalsCount = 0;
            foreach (MBSObject obj in mInternal._mbsObjects)
            {
                if (obj.isEnabled)
                    signalsCount++;
            }
            return signalsCount;
        }

        /// <summary>
        /// The object limit is read from the internal side; -1 means no license limit has been set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Gives a text summary of the same limits table used by UpdateProjectLicense and "-" for
        /// any other number; text that is not a number makes Convert.ToInt32 throw.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 10:
                    return "Max Obj=250 / Max MBUS Meters=10";
                case 20:
                    return "Max Obj=500 / Max MBUS Meters=20";
                case 60:
                    return "Max Obj=1500 / Max MBUS Meters=60";
                case 120:
                    return "Max Obj=3000 / Max MBUS Meters=120";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Re-raises the internal side's refresh request through this project's event, with an
        /// empty string as sender.
        /// </summary>
        void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender must be a CellModification, otherwise the cast throws; it is passed on as the
        /// sender of UpdateThisSignalGridView.
        /// </summary>
        void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification tmpMod = (CellModification)sender;

            UpdateThisSignalGridView(tmpMod, e);
        }

        void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Locks the cells of fixed objects: the internal ID, description, length, format and bit
        /// columns, the external device, code and register columns, and the conversions cell that
        /// follows both sides. The RW column is locked on every row. rowIndex -1 means the row's
        /// own Index is used, and callers pass an explicit index for rows not attached to a grid,
        /// whose Index is -1.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int colIndexChanged, int rowIndex = -1)
        {
            int index;
            if (rowIndex == -1)
            {
                index = dataGridViewRow.Index;
            }
            else
            {
                index = rowIndex;
            }
            if (mInternal._mbsObjects[index].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CODE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REGISTER].ReadOnly = true;
                // mInternal.columnsCount + mExternal.columnsCount is the first column after both
                // sides, which is the conversions cell added by PopulateExtraParameters.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;

            }
            dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per internal object: internal cells, then external cells, then the
        /// conversions cell, in the column order the other methods index by. General and virtual
        /// objects get their own back colors, and other objects get the default back color only
        /// when cell 1 reads true; the fore color grays out rows whose MBUS device is disabled. Any
        /// exception shows a message and returns an empty list instead of partial rows.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> fullRows = new List<DataGridViewRow>();
            try
            {
                for (int index = 0; index < mInternal.objectsCount; index++)
                {
                    DataGridViewRow tempDataRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref tempDataRow, index, false);
                    mExternal.PopulateRow(ref tempDataRow, index);
                    PopulateExtraParameters(ref tempDataRow, index);

                    Color forecolor;
                    if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[index]))
                        forecolor = JalvirixColors.FORE_CELL_DISABLED;
                    else
                        forecolor = JalvirixColors.FORE_CELL_ENABLED;
                    foreach (DataGridViewCell cell in tempDataRow.Cells)
                    {
                        if (mInternal._mbsObjects[index].isGeneral)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal._mbsObjects[index].isVirtual)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else
                        {
                            // Cell 1 is read as the enabled flag; rows where it is false or empty
                            // keep the back color that the sides' PopulateRow calls set.
                            bool isEnabled = Convert.ToBoolean(tempDataRow.Cells[1].Value);
                            if (isEnabled)
                                cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = forecolor;
                    }
                    fullRows.Add(tempDataRow);
                    // The row is not attached to a grid, so its position in fullRows is passed as
                    // the index; CheckThisRowSpecific changes the same row object that was already
                    // added to the list.
                    tempDataRow = CheckThisRowSpecific(tempDataRow, -1, fullRows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                fullRows.Clear();
            }
            return fullRows;
        }

        /// <summary>
        /// Appends the conversions cell. Its text is "Enabled" when either side of object i has any
        /// filter or operation and "-" otherwise, and virtual rows make it read-only. The button
        /// handler works on the row that is selected when it is clicked, taken from that row's ID
        /// cell, rather than on i.
        /// </summary>
        void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();
            cell = new DataGridViewTextButtonCell();
            cell.ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
            {
                // The clicked control is expected to sit two parents below the DataGridView; the
                // first selected cell's row holds a 1-based ID in cell 0, so a row showing 5 maps
                // to index 4 in both object lists.
                DataGridViewCell selectedCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                int tempIndex = Convert.ToInt32(selectedCell.OwningRow.Cells[0].Value) - 1;
                ConversionObject internalObj = JalvirixConversion.GetConversionObject(mInternal._mbsObjects[tempIndex]);
                ConversionObject externalObj = JalvirixConversion.GetConversionObject(mExternal._mbusObjects[tempIndex]);
                using (frmSelectConversion f = new frmSelectConversion(mFilters, mOperations, internalObj, externalObj, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.MBUS))
                {
                    f.ShowDialog();
                    // Objects are replaced only when the dialog sets saveResults; the cell text
                    // then follows the same rule as the initial value, showing "-" only when
                    // neither side has any filter or operation left.
                    if (f.saveResults)
                    {
                        mInternal._mbsObjects[tempIndex] = JalvirixConversion.ReplaceConversions(mInternal._mbsObjects[tempIndex], f.InternalObject);
                        mExternal._mbusObjects[tempIndex] = JalvirixConversion.ReplaceConversions(mExternal._mbusObjects[tempIndex], f.ExternalObject);
                        if (f.InternalObject.filterIDs.Count == 0 && f.InternalObject.operationIDs.Count == 0)
                        {
                            if (f.ExternalObject.filterIDs.Count == 0 && f.ExternalObject.operationIDs.Count == 0)
                                e.Text = "-";
                            else
                                e.Text = "Enabled";
                        }
                        else
                            e.Text = "Enabled";
                        UpdateNeedSave("", e);
                    }
                }
                // The click is marked handled whether or not the dialog saved anything.
                e.Handled = true;
            };

            if (mInternal._mbsObjects[i].filterIDs.Count != 0 || mInternal._mbsObjects[i].operationIDs.Count != 0)
                cell.Value = "Enabled";
            else
            {
                if (mExternal._mbusObjects[i].filterIDs.Count != 0 || mExternal._mbusObjects[i].operationIDs.Count != 0)
                    cell.Value = "Enabled";
                else
                    cell.Value = "-";
            }

            row.Cells.Add(cell);
            if (mInternal._mbsObjects[i].isVirtual)
                cell.ReadOnly = true;
        }

        /// <summary>
        /// Splits a grid row into two new rows, the first columnsInternal cells for the internal
        /// side and the next columnsExternal cells for the external side, and lets each side save
        /// its part. The object index comes from the 1-based ID in cell 0, so rowIndex is not used.
        /// Each cell is cloned and its value copied explicitly, because the original cells stay in
        /// the source row.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }
            mInternal.SaveThisRow(tempDataRow, index);

            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < (columnsInternal + columnsExternal); i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }
            mExternal.SaveThisRow(tempDataRow, index);
        }


        /// <summary>
        /// With indexRow -1 or an empty list, appends a default pair at the end (MEASURE code,
        /// device 255) and returns a filled row for it. Otherwise it calls IncrementIdxConfig on
        /// both sides, creates a pair whose configID is indexRow's configID + 1, re-sorts both
        /// lists by configID and returns an empty row. Example: inserting after configID 3 gives
        /// the new pair configID 4.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            if ((indexRow == -1) || (mInternal._mbsObjects.Count == 0))
            {
                mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, "", false, 0x10, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, 255, MBUSCode.MEASURE, 0, false, false, false);
                mExternal.objectsCount++;

                newDataRow = new DataGridViewRow();
                // Both counts were just raised together, so objectsCount - 1 on either side names
                // the new last object.
                mInternal.PopulateRow(ref newDataRow, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref newDataRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref newDataRow, mInternal.objectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int configId = mInternal._mbsObjects[indexRow].configID + 1;
                mInternal.CreateMBSObject(configId, configId, "", false, 0x10, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(configId, configId, 255, MBUSCode.MEASURE, 0, false, false, false);
                mExternal.objectsCount++;

                // Sorting both lists with the same key keeps index i pointing at matching objects
                // on each side.
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.configID).ToList();

                newDataRow = new DataGridViewRow();
            }
            return newDataRow;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow, numbered from indexRow's configID + 1, once
        /// IncrementIdxConfig has been called with count. Example: indexRow with configID 7 and
        /// count 3 creates IDs 8, 9 and 10. With indexRow -1 nothing is created.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int tempConfigID = mInternal._mbsObjects[indexRow].configID + 1;
                for (int i = tempConfigID; i < tempConfigID + count; i++)
                {
                    mInternal.CreateMBSObject(i, i, "", false, 0x10, 0, 0, 255, 0, false, false, false, -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(i, i, 255, MBUSCode.MEASURE, 0, false, false, false);
                    mExternal.objectsCount++;
                }


                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index from both lists and renumbers every remaining object so that
        /// configID and externalID equal its list position. Example: deleting index 2 of 5 leaves
        /// IDs 0 to 3, the former 3 and 4 becoming 2 and 3. Callers that delete several objects by
        /// configID therefore go from the highest ID down, as RemoveDevice and InitializeDevices
        /// do.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._mbusObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._mbusObjects.Count;
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                var obj = mInternal._mbsObjects[i];
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mInternal._mbsObjects[i] = obj;
            }
            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                var obj = mExternal._mbusObjects[i];
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mExternal._mbusObjects[i] = obj;
            }
        }

        /// <summary>
        /// Row flags are read from the internal object only; a fixed object cannot be removed.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._mbsObjects[index].isFixed)
                return false;
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._mbsObjects[index].isVirtual)
                return true;
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._mbsObjects[index].isGeneral)
                return true;
            return false;
        }
        /// <summary>
        /// Uses the same device rule and colors as PopulateSignalsGridView, so a single refreshed
        /// row matches a fully rebuilt grid.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {

            if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            else
                return JalvirixColors.FORE_CELL_ENABLED;
        }

        /// <summary>
        /// Swaps the pair at index with its neighbour below (moveDown) or above on both sides,
        /// moving each configID by one so IDs still follow list order, and sets externalID to the
        /// new configID. Example: moving index 2 down puts the old object 3 at index 2 with
        /// configID 2 and the old object 2 at index 3 with configID 3. The neighbour must exist:
        /// index 0 moved up or the last index moved down is out of range.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            MBSObject objectThis = mInternal._mbsObjects[index];
            MBUSObject objectExternalThis = mExternal._mbusObjects[index];
            if (moveDown)
            {
                MBSObject objectNext = mInternal._mbsObjects[index + 1];
                objectThis.configID = (short)(objectThis.configID + 1);
                objectThis.externalID = objectThis.configID;
                objectNext.configID = (short)(objectNext.configID - 1);
                objectNext.externalID = objectNext.configID;

                MBUSObject objectExternalNext = mExternal._mbusObjects[index + 1];
                objectExternalThis.configID = (short)(objectExternalThis.configID + 1);
                objectExternalThis.externalID = objectExternalThis.configID;
                objectExternalNext.configID = (short)(objectExternalNext.configID - 1);
                objectExternalNext.externalID = objectExternalNext.configID;

                mInternal._mbsObjects[index] = objectNext;
                mInternal._mbsObjects[index + 1] = objectThis;

                mExternal._mbusObjects[index] = objectExternalNext;
                mExternal._mbusObjects[index + 1] = objectExternalThis;
            }
            else
            {
                MBSObject objectPrev = mInternal._mbsObjects[index - 1];
                objectThis.configID = (short)(objectThis.configID - 1);
                objectThis.externalID = objectThis.configID;
                objectPrev.configID = (short)(objectPrev.configID + 1);
                objectPrev.externalID = objectPrev.configID;

                MBUSObject objectExternalPrev = mExternal._mbusObjects[index - 1];
                objectExternalThis.configID = (short)(objectExternalThis.configID - 1);
                objectExternalThis.externalID = objectExternalThis.configID;
                objectExternalPrev.configID = (short)(objectExternalPrev.configID + 1);
                objectExternalPrev.externalID = objectExternalPrev.configID;

                mInternal._mbsObjects[index] = objectPrev;
                mInternal._mbsObjects[index - 1] = objectThis;

                mExternal._mbusObjects[index] = objectExternalPrev;
                mExternal._mbusObjects[index - 1] = objectExternalThis;
            }
        }

        /// <summary>
        /// Checks in order: MBUS parameters, license limits, then object contents, returning the
        /// first failure's message. License messages append the exceeded limit to a resource text.
        /// Success is "0".
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!CheckMBUSParams())
                return "Error checking MBUS parameters";
            string err = CheckLicense();
            if (err == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (err == ERROR_MAXDEVICES)
            {
                return Properties.Resources.error_mbus_maxDevices + mExternal.maxDevices.ToString();
            }

            // The result depends on firstError: when it is still -1 after the object checks, "0"
            // is returned regardless of err, so callers pass it in as -1.
            err = CheckObjects(ref firstError);
            if (firstError == -1) //No errors -> Return of CheckProject
                return "0";
            else
                return err;
        }

        private bool CheckMBUSParams()
        {
            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose id is past the last index of mFilters or
        /// mOperations, on every object of both sides. The loops run backwards so RemoveAt does not
        /// shift entries that are still to be checked. Example: with 3 filters, ids 0 to 2 stay and
        /// an id of 3 is removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                var tmpInt = mInternal._mbsObjects[i];
                //Filters
                for (int j = tmpInt.filterIDs.Count; j > 0; j--)
                {
                    if (tmpInt.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tmpInt.filterIDs.RemoveAt(j - 1);
                    }
                }
                //Operations
                for (int j = tmpInt.operationIDs.Count; j > 0; j--)
                {
                    if (tmpInt.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tmpInt.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._mbsObjects[i] = tmpInt;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                var tmpInt = mExternal._mbusObjects[i];
                //Filters
                for (int j = tmpInt.filterIDs.Count; j > 0; j--)
                {
                    if (tmpInt.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tmpInt.filterIDs.RemoveAt(j - 1);
                    }
                }
                //Operations
                for (int j = tmpInt.operationIDs.Count; j > 0; j--)
                {
                    if (tmpInt.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tmpInt.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._mbusObjects[i] = tmpInt;
            }
        }

        /// <summary>
        /// Prepares the base internal form for embedding in a parent control: not top level,
        /// scrollable and filling its container, with UpdateInfo routed to UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS internalForm = (frmInternalMBS)GetInternalForm();
            internalForm.UpdateInfo += UpdateInfoInternal;
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;
            return internalForm;
        }

        /// <summary>
        /// Embeds the external form in the same way and routes its device events (modify, remove,
        /// add, initialize), register addition, update stop and timeout management to handlers in
        /// this class.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMBUS externalForm = (frmExternalMBUS)GetExternalForm();
            externalForm.UpdateInfo += UpdateInfoExternal;
            externalForm.ModifyDevice += ModifyDevice;
            externalForm.RemoveDevice += RemoveDevice;
            externalForm.AddDevice += AddDevice;
            externalForm.InitializeDevices += InitializeDevices;
            externalForm.AddRegisters += AddRegisters;
            externalForm.StopUpdate += StopUpdate;
            externalForm.ManageTimeouts += ManageTimeouts;
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;
            return externalForm;
        }

        /// <summary>
        /// Validates the enabled internal objects as a list first, then each enabled MBUS object
        /// one at a time, stopping at the first result other than "0". An MBUS object counts as
        /// enabled when the internal object at its configID is enabled, which needs configID to
        /// equal list position. The loop counts enabledObjectsMbs and indexes enabledObjectsMbus,
        /// so the two filtered lists are expected to have equal length.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MBSObject> enabledObjectsMbs = mInternal._mbsObjects.Where(x => x.isEnabled).ToList();
            List<MBUSObject> enabledObjectsMbus = mExternal._mbusObjects.Where(x => mInternal._mbsObjects[x.configID].isEnabled).ToList();

            string verify = mInternal.CheckProjectObjects(enabledObjectsMbs, ref firstError);
            if (verify != "0")
                return verify;

            for (int i = 0; i < enabledObjectsMbs.Count; i++)
            {
                verify = mExternal.CheckProjectObjects(enabledObjectsMbus[i], ref firstError);
                if (verify != "0")
                    return verify;
            }
            return "0";
        }

        /// <summary>
        /// Counts enabled objects and the devices they use and compares both against the license
        /// limits, where -1 disables a check. Object limits are tested before the device limit, so
        /// a project over both reports MAXOBJECTS. A device counts when any enabled MBUS object has
        /// a deviceIndex equal to its position in _mbusDevices.
        /// </summary>
        private string CheckLicense()
        {
            // The _enabled fields serve as working lists here; the external ones are cleared
            // before an "OK" return, and PreXBLActions rebuilds all of them before export.
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledMbusObjects = new List<MBUSObject>();
            mExternal._enabledDevices = new List<MBUSDevice>();

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                if (mInternal._mbsObjects[i].isEnabled)
                {
                    var tempObject = mInternal._mbsObjects[i];
                    tempObject.externalID = (short)mInternal._enabledMbsObjects.Count;
                    mInternal._enabledMbsObjects.Add(tempObject);
                    mExternal._enabledMbusObjects.Add(mExternal._mbusObjects[i]);
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                if (mExternal._enabledMbusObjects.FindIndex(x => x.deviceIndex == i) != -1)
                {
                    mExternal._enabledDevices.Add(mExternal._mbusDevices[i]);
                }
            }
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledMbsObjects.Count > mInternal.maxObjects || mExternal._enabledMbusObjects.Count > mExternal.maxObjects)
                { //MAXOBJECTS licencia
                    return ERROR_MAXOBJECTS;
                }
            }
            if (mExternal.maxDevices != -1)
            {
                if (mExternal._enabledDevices.Count > mExternal.maxDevices)
                {
                    return ERROR_MAXDEVICES;
                }
            }

            mExternal._enabledMbusObjects.Clear();
            mExternal._enabledDevices.Clear();
            return "OK";
        }

        /// <summary>
        /// Parses one change-of-value line of the form prefix:hexid=value, optionally followed by
        /// ';' and further fields. A leading "0" selects the internal side, where the hex id is a
        /// position among enabled internal objects and is mapped to that object's configID; any
        /// other prefix lets mExternal.GetConfigIndexFromDiagnostic resolve the hex text. Any
        /// exception is logged and sets both id and value to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0")) //Internal
                {
                    // Up to two trailing line-break characters are removed, so both "\r\n" and a
                    // single "\n" or "\r" are stripped.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    string[] arrSignal = line.Split('=');
                    // Example: "0MS:0000000A=12.5;x" reads hex 0A, so id becomes the configID of
                    // enabled internal object 10 and value becomes 12.5.
                    Int32 tempID = Int32.Parse(arrSignal[0].Split(':')[1], NumberStyles.HexNumber);
                    id = mInternal._enabledMbsObjects[tempID].configID;

                    // "f" or an empty value gives 0xff; "inf" returns after id has been set,
                    // leaving value as the caller passed it.
                    if (arrSignal[1] == "f" || arrSignal[1] == "")
                    {
                        value = 0xff;
                    }
                    else if (arrSignal[1].Split(';')[0] == "inf")
                    {
                        return;
                    }
                    else
                    {
                        // Only the text before the first ';' is parsed, and invariant culture
                        // makes '.' the decimal separator whatever the regional settings.
                        value = float.Parse(arrSignal[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else //External
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    string[] arrSignal = line.Split('=');
                    Int32 tempID = Int32.Parse(arrSignal[0].Split(':')[1], NumberStyles.HexNumber);
                    id = mExternal.GetConfigIndexFromDiagnostic(arrSignal[0].Split(':')[1]);
                    if (arrSignal[1] == "f" || arrSignal[1] == "")
                    {
                        value = 0xff;
                    }
                    else if (arrSignal[1].Split(';')[0] == "inf")
                    {
                        return;
                    }
                    else
                    {
                        value = float.Parse(arrSignal[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
            catch (Exception er)
            {
                JalvirixLog.WriteError(er);
                id = -1;
                value = -1;
            }
        }
        /// <summary>
        /// Builds a write line for the signal viewer. Column 1 addresses the internal side: the
        /// object's position among enabled internal objects, found by configID, goes to
        /// JalvirixModbus and the result gets prefix 0MS:. Any other column uses the MBUS
        /// diagnostic index and prefix 1MU:. An empty result from the builder, or any exception,
        /// gives an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 1)
                {
                    // When the object is not enabled, FindIndex returns -1 and that value is
                    // passed on to the line builder.
                    line = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[id], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[id].configID), value);
                    if (line == "")
                        return "";
                    line = "0MS:" + line;
                }
                else
                {
                    line = JalvirixMBUS.CreateSignalViewerLineNoPrefix(mExternal._mbusObjects[id], mExternal.GetDiagnosticIndex(mExternal._mbusObjects[id].configID), value);
                    if (line == "")
                        return "";
                    line = "1MU:" + line;
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds a read request ending in '?'. For column 1 the enabled-list position of the
        /// object with configID objectIndex is written as eight hex digits, so position 26 becomes
        /// 0MS:0000001A?; an object that is not enabled gives -1, whose hex form is FFFFFFFF. Other
        /// columns use the external diagnostic index as returned.
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string line;
                if (columnIndex == 1)
                {
                    string hexIndex = (mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex)).ToString("X");
                    hexIndex = hexIndex.PadLeft(8, '0');
                    line = "0MS:" + hexIndex + "?";
                }
                else
                {
                    string hexIndex = mExternal.GetDiagnosticIndex(objectIndex);
                    line = "1MU:" + hexIndex + "?";
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds both requests for one object at once, internal in lines[0] and external in
        /// lines[1], formatted as in CreateAskValueLine; on failure both entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] lines = new string[2];
                string hexIndex;

                hexIndex = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id).ToString("X");
                hexIndex = hexIndex.PadLeft(8, '0');
                lines[0] = "0MS:" + hexIndex + "?";

                hexIndex = mExternal.GetDiagnosticIndex(id);
                lines[1] = "1MU:" + hexIndex + "?";

                return lines;
            }
            catch (Exception ex)
            {
                string[] invalidarray = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return invalidarray;
            }
        }

        /// <summary>
        /// Loads objects from an imported grid, either appending to the current lists (addSignals)
        /// or replacing them. Both lists are copied into the ForRestore fields first; on any
        /// exception the copies are put back, counts are reset from them and a message names the
        /// failing row. On success the grid is refreshed and the copies cleared.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();
            mExternal._mbusObjectsForRestore = new List<MBUSObject>();
            mExternal._mbusObjectsForRestore = mExternal._mbusObjects.ToList();
            // While errorIndex is -1 the message carries no row number; appending reports the
            // zero-based row and replacing reports it one-based.
            int errorIndex = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIndex = i;
                        bool extIsInternal = false;
                        bool intIsInternal = false;
                        string tmpExtCode = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string tmpExtDevice = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();
                        // The code's first character and whether the device cell is "-" set the
                        // two flags passed to the internal extraction: 1, 2 or 3, or 0 without a
                        // device, set intIsInternal; 4 or 5, or 0 with a device, set
                        // extIsInternal; anything else sets neither. Since && binds tighter than
                        // ||, the "0" test pairs only with the device test.
                        if (tmpExtCode.StartsWith("0") && tmpExtDevice == "-" || tmpExtCode.StartsWith("1") ||
                            tmpExtCode.StartsWith("2") || tmpExtCode.StartsWith("3"))
                        {
                            intIsInternal = true;
                        }
                        else if (tmpExtCode.StartsWith("0") && tmpExtDevice != "-" || tmpExtCode.StartsWith("4") || tmpExtCode.StartsWith("5"))
                        {
                            extIsInternal = true;
                        }
                        MBSObject tempMbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, extIsInternal, intIsInternal);
                        MBUSObject tempMbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, false, false);
                        // The general, virtual and fixed flags come from the MBUS object, so both
                        // sides of the pair agree on them.
                        tempMbsObject.isGeneral = tempMbusObject.isGeneral;
                        tempMbsObject.isVirtual = tempMbusObject.isVirtual;
                        tempMbsObject.isFixed = tempMbusObject.isFixed;
                        mInternal._mbsObjects.Add(tempMbsObject);
                        mInternal.objectsCount++;
                        mExternal._mbusObjects.Add(tempMbusObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._mbsObjects.Clear();
                    mExternal._mbusObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIndex = i + 1;
                        bool extIsInternal = false;
                        bool intIsInternal = false;
                        string tmpExtCode = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string tmpExtDevice = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();
                        if (tmpExtCode.StartsWith("0") && tmpExtDevice == "-" || tmpExtCode.StartsWith("1") ||
                            tmpExtCode.StartsWith("2") || tmpExtCode.StartsWith("3"))
                        {
                            intIsInternal = true;
                        }
                        else if (tmpExtCode.StartsWith("0") && tmpExtDevice != "-" || tmpExtCode.StartsWith("4") || tmpExtCode.StartsWith("5"))
                        {
                            extIsInternal = true;
                        }
                        MBSObject tempMbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, extIsInternal, intIsInternal);
                        MBUSObject tempMbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, false, false);
                        tempMbsObject.isGeneral = tempMbusObject.isGeneral;
                        tempMbsObject.isVirtual = tempMbusObject.isVirtual;
                        tempMbsObject.isFixed = tempMbusObject.isFixed;
                        mInternal._mbsObjects.Add(tempMbsObject);
                        mInternal.objectsCount++;
                        mExternal._mbusObjects.Add(tempMbusObject);
                        mExternal.objectsCount++;
                    }
                }

                // Counts are taken from the lists again after the loop so they match the lists
                // exactly.
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;

                // The refresh is raised inside the try block, so an exception from a subscriber
                // also restores the saved lists.
                UpdateSignalsGridView("", new EventArgs());
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errorIndex == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + errorIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._mbusObjects = mExternal._mbusObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;

                mInternal._mbsObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks an imported row in two parts, internal columns first, and skips the external part
        /// when the internal result is ERROR. Otherwise it returns the larger of the two
        /// RowValidation values by enum order. Cells are cloned with values copied, as in
        /// UpdateObjectsFromRowInfo, and made editable in the copies.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation internalIntegrity = RowValidation.OK;
            DataGridViewRow tempNewDataRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                tempCell.Value = row.Cells[i].Value;
                tempNewDataRow.Cells.Add(tempCell);
                tempCell.ReadOnly = false;
            }
            internalIntegrity = mInternal.CheckThisExcelRow(tempNewDataRow, out errorMessage);
            if (internalIntegrity != RowValidation.ERROR)
            {
                tempNewDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
                {
                    DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                    tempCell.Value = row.Cells[i].Value;
                    tempNewDataRow.Cells.Add(tempCell);
                    tempCell.ReadOnly = false;
                }
                RowValidation externalIntegrity = mExternal.CheckThisExcelRow(tempNewDataRow, out errorMessage);
                if (externalIntegrity > internalIntegrity)
                    return externalIntegrity;
            }
            return internalIntegrity;
        }

        /// <summary>
        /// Copies one changed control from the internal settings form into mInternal, chosen by the
        /// control's Name, and raises UpdateNeedSave only when the stored value actually differs.
        /// Unknown names change nothing.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control tempControl = (Control)sender;
            bool valueChanged = false;

            switch (tempControl.Name)
            {
                case "cb_byteOrder":
                    ComboBox tempCbByteOrder = (ComboBox)tempControl;

                    if (mInternal.byteOrder != (short)tempCbByteOrder.SelectedIndex)
                    {
                        valueChanged = true;
                    }
                    mInternal.byteOrder = (short)tempCbByteOrder.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox tempCbMedia = (ComboBox)tempControl;

                    if (mInternal.media != (short)tempCbMedia.SelectedIndex)
                    {
                        valueChanged = true;
                    }
                    mInternal.media = (short)tempCbMedia.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox tempCbCon = (ComboBox)tempControl;

                    if (mInternal.connectionType != (short)tempCbCon.SelectedIndex)
                    {
                        valueChanged = true;
                    }
                    mInternal.connectionType = (short)tempCbCon.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox tempCbBaudRate = (ComboBox)tempControl;

                    // Baud rate, data bits and stop bits are parsed from the combo text, so their
                    // items must be numeric; the other combos store SelectedIndex.
                    if (mInternal.baudRate != Convert.ToInt32(tempCbBaudRate.Text))
                    {
                        valueChanged = true;
                    }
                    mInternal.baudRate = Convert.ToInt32(tempCbBaudRate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox tempCbDataBits = (ComboBox)tempControl;

                    if (mInternal.dataBits != Convert.ToInt32(tempCbDataBits.Text))
                    {
                        valueChanged = true;
                    }
                    mInternal.dataBits = Convert.ToInt32(tempCbDataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox tempCbParity = (ComboBox)tempControl;

                    if (mInternal.parity != tempCbParity.SelectedIndex)
                    {
                        valueChanged = true;
                    }
                    mInternal.parity = tempCbParity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox tempCbStopBits = (ComboBox)tempControl;

                    if (mInternal.stopBits != Convert.ToInt32(tempCbStopBits.Text))
                    {
                        valueChanged = true;
                    }
                    mInternal.stopBits = Convert.ToInt32(tempCbStopBits.Text);
                    break;
                // Every preset sets 8 data bits: index 0 gives parity 0 with 1 stop bit, 1 gives
                // parity 2, 2 gives parity 1, and 3 gives 2 stop bits with parity 0. The project
                // is marked changed for any index, including ones that change nothing.
                case "cb_dataType":
                    ComboBox cbinternalDataType = (ComboBox)tempControl;
                    switch (cbinternalDataType.SelectedIndex)
                    {
                        case 0:
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 0;
                            break;
                        case 1:
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 2;
                            break;
                        case 2:
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 1;
                            break;
                        case 3:
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 2;
                            mInternal.parity = 0;
                            break;
                    }
                    valueChanged = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown tempNbSlaveNumber = (NumericUpDown)tempControl;

                    // NumericUpDown.Value is a decimal; it is compared as decimal and truncated to
                    // int when stored.
                    if (mInternal.slaveNumber != tempNbSlaveNumber.Value)
                    {
                        valueChanged = true;
                    }
                    mInternal.slaveNumber = (int)tempNbSlaveNumber.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown tempNbPort = (NumericUpDown)tempControl;

                    if (mInternal.tcpPort != tempNbPort.Value)
                    {
                        valueChanged = true;
                    }
                    mInternal.tcpPort = (int)tempNbPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown keepAlive = (NumericUpDown)tempControl;

                    if (mInternal.keepAlive != keepAlive.Value)
                    {
                        valueChanged = true;
                    }
                    mInternal.keepAlive = (int)keepAlive.Value;
                    break;
                case "rb_updateCOV":
                    RadioButton rbUpdateCov = (RadioButton)sender;

                    if (mInternal.isUpdateCOV != rbUpdateCov.Checked)
                    {
                        valueChanged = true;
                    }
                    mInternal.isUpdateCOV = rbUpdateCov.Checked;
                    break;
                default:
                    break;
            }
            if (valueChanged)
                UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Replaces the device at the sender's index field with the sender; Args[0] of the
        /// MyEventArgs decides whether save and grid refresh events are raised.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            var tmpSender = (MBUSDevice)sender;
            var tmpArg1 = (bool)((MyEventArgs)e).Args[0];
            mExternal._mbusDevices[tmpSender.index] = tmpSender;
            if (tmpArg1)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Relays the form's stop request to the grid owner through StopUpdateSignalsGridView.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Appends the device and creates its three virtual signals using the device's index field
        /// rather than its list position; later lookups by deviceIndex expect the two to match.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            var tmpArg1 = (bool)((MyEventArgs)e).Args[0];
            var tmpSender = (MBUSDevice)sender;
            mExternal._mbusDevices.Add(tmpSender);
            int idx = tmpSender.index;
            CreateVirtualErrorSignals(idx);
            if (tmpArg1)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Appends three virtual pairs for device idxCreated, in the order COMM_ERR, DEV_FORCE_READ
        /// and DEV_STATUS, which PreXBLActions later attaches to that device's slots. Each pair
        /// takes configID equal to the current list count, and both counts are raised after each
        /// object, so the three pairs get consecutive IDs at the end of the list.
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            //Create Virtual signals to READ/WRITE device and Status
            mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, "Comm Error Device " + idxCreated.ToString(),
                    true, 0x01, 0xFF, mInternal.objectsCount, -1, 0, true, true, false, -1, false);
            mInternal.objectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.COMM_ERR, 0, true, true, false);
            mExternal.objectsCount++;

            mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, "Force reading Device " + idxCreated.ToString(),
                    true, 0x01, 0xFF, mInternal.objectsCount, -1, 2, true, true, false, -1, false);
            mInternal.objectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_FORCE_READ, 0, true, true, false);
            mExternal.objectsCount++;

            mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, "Status M-BUS Device " + idxCreated.ToString(),
                    true, 0x10, 0, mInternal.objectsCount, -1, 0, true, true, false, -1, false);
            mInternal.objectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_STATUS, 0, true, true, false);
            mExternal.objectsCount++;
        }

        /// <summary>
        /// Deletes the device's virtual signals, then the device itself. Afterwards every MBUS
        /// object that used the device gets deviceIndex 0xFF, and objects on later devices shift
        /// down by one. Example: removing device 2 of 0 to 4 turns deviceIndex 3 into 2 and 4 into
        /// 3, while objects already at 0xFF stay unchanged.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            var tmpSender = (MBUSDevice)sender;
            var tmpArg1 = (bool)((MyEventArgs)e).Args[0];
            //Check configID des signals que cal eliminar.
            var signalsToDelete = mExternal._mbusObjects.Where(x => x.isVirtual && x.deviceIndex == tmpSender.index);
            signalsToDelete = signalsToDelete.Where(x => x.deviceIndex == tmpSender.index);
            // ToList runs the query before any deletion, because enumerating it lazily while
            // DeleteObject changes _mbusObjects would make the enumeration fail; the descending
            // order keeps the remaining IDs valid.
            signalsToDelete = signalsToDelete.ToList().OrderByDescending(x => x.configID).ToList();
            foreach (MBUSObject tempObject in signalsToDelete)
            {
                // DeleteObject takes a list position, and configID equals position because
                // DeleteObject renumbers after every removal.
                DeleteObject(tempObject.configID);
            }
            mExternal.DeleteDevice(tmpSender);
            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                var modif = mExternal._mbusObjects[i];
                if (modif.deviceIndex != 0xFF)
                {
                    if (modif.deviceIndex == tmpSender.index)
                        modif.deviceIndex = 0xFF;
                    else if (modif.deviceIndex > tmpSender.index)
                        modif.deviceIndex--;
                }
                mExternal._mbusObjects[i] = modif;
            }
            if (tmpArg1)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Replaces the device list with the form's list and rebuilds signals from a register scan.
        /// Args carry a first-batch flag, the registers and an offset added to each register's
        /// meter index. Virtual non-general signals with a device are deleted and recreated as
        /// three per device; on the first batch real device-bound signals are deleted too, while a
        /// later batch with offset 0 detaches them by setting deviceIndex -1. Each register then
        /// becomes a new MEASURE pair at the end.
        /// </summary>
        private void InitializeDevices(object sender, EventArgs e)
        {
            var tmpSender = (List<MBUSDevice>)sender;
            var tmpArgs = ((MyEventArgs)e).Args;
            var tmpArg1 = (bool)tmpArgs[0];
            var arrayRegs = (List<MBUSRegister>)tmpArgs[1];
            int indexOffset = (int)tmpArgs[2];
            mExternal._mbusDevices = tmpSender.ToList();
            var offlineObjects = mExternal._mbusObjects.Where(x => x.deviceIndex != -1 && x.isVirtual && !x.isGeneral);
            offlineObjects = offlineObjects.ToList().OrderByDescending(x => x.configID).ToList();
            foreach (MBUSObject tempObject in offlineObjects)
            {
                DeleteObject(tempObject.configID);
            }
            // This list is collected after the virtual deletions, so its configIDs are already
            // renumbered, and the descending order lets the deletions below run without shifting
            // IDs still to be deleted.
            var MBUSobjects = mExternal._mbusObjects.Where(x => x.deviceIndex != -1 && !x.isVirtual && !x.isGeneral).ToList();
            MBUSobjects = MBUSobjects.OrderByDescending(x => x.configID).ToList();
            if (tmpArg1) //True if the first bulk of registers
            {
                foreach (var tmpObject in MBUSobjects)
                {
                    DeleteObject(tmpObject.configID);
                }
            }
            else if (indexOffset == 0)
            {
                for (int i = 0; i < MBUSobjects.Count; i++)
                {
                    // configID is used as the list position, which holds because nothing is
                    // deleted on this branch after the list was built.
                    var tmp = mExternal._mbusObjects[MBUSobjects[i].configID];
                    tmp.deviceIndex = -1;
                    mExternal._mbusObjects[MBUSobjects[i].configID] = tmp;
                }
            }

            // Virtual signals are recreated for each device by list position after all deletions,
            // so they get IDs at the end of the list.
            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                //Create Device Status and Read/WWrite signals
                CreateVirtualErrorSignals(i);
            }

            foreach (MBUSRegister tmpReg in arrayRegs)
            {
                int index = mInternal._mbsObjects.Count;
                mInternal.CreateMBSObject(index, index, tmpReg.description, true, 0x10, 0, 0, -1, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                // The offset places a later batch's meters after the devices already known; for
                // example, meterIndex 1 with offset 4 goes to device 5.
                mExternal.CreateMBUSObject(index, index, (tmpReg.meterIndex + indexOffset), MBUSCode.MEASURE, tmpReg.regNum, false, false, false);
                mExternal.objectsCount++;
            }
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Marks the project as changed only when the timeouts form reports a change.
        /// </summary>
        private void ManageTimeouts(object sender, EventArgs e)
        {
            if (mExternal.ManageTimeoutsForm())
            {
                UpdateNeedSave("", e);
            }
        }

        /// <summary>
        /// Appends one MEASURE pair per register, sorted by register number, with configID equal to
        /// the list position; unlike InitializeDevices it adds no offset to the meter index and
        /// raises no grid refresh.
        /// </summary>
        private void AddRegisters(object sender, EventArgs e)
        {
            var tmpSender = (List<MBUSRegister>)sender;
            foreach (MBUSRegister tmpReg in tmpSender.OrderBy(x => x.regNum).ToList())
            {
                int index = mInternal._mbsObjects.Count;
                mInternal.CreateMBSObject(index, index, tmpReg.description, true, 0x10, 0, 0, -1, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(index, index, tmpReg.meterIndex, MBUSCode.MEASURE, tmpReg.regNum, false, false, false);
                mExternal.objectsCount++;
            }
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Follows the pattern of UpdateInfoInternal for the MBUS settings: polling period,
        /// continuous polling, read and reset on start, reset subcode and baud rate, raising
        /// UpdateNeedSave only on a real change.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control tempControl = (Control)sender;
            bool valueChanged = false;

            switch (tempControl.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown npollPeriod = (NumericUpDown)tempControl;
                    if (mExternal.timePolling != npollPeriod.Value)
                    {
                        valueChanged = true;
                    }
                    mExternal.timePolling = (int)npollPeriod.Value;
                    break;
                case "cb_contPolling":
                    CheckBox cbcontPolling = (CheckBox)tempControl;
                    if (mExternal.continousPoll != cbcontPolling.Checked)
                    {
                        valueChanged = true;
                    }
                    mExternal.continousPoll = cbcontPolling.Checked;
                    break;
                case "cb_readOnStart":
                    CheckBox cbreadOnStart = (CheckBox)tempControl;
                    if (mExternal.readOnStart != cbreadOnStart.Checked)
                    {
                        valueChanged = true;
                    }
                    mExternal.readOnStart = cbreadOnStart.Checked;
                    break;
                case "cb_resetOnStart":
                    CheckBox cbresetOnStart = (CheckBox)tempControl;
                    if (mExternal.resetOnStart != cbresetOnStart.Checked)
                    {
                        valueChanged = true;
                    }
                    mExternal.resetOnStart = cbresetOnStart.Checked;
                    break;
                case "cb_resetSubcode":
                    CheckBox cbResetSubcode = (CheckBox)tempControl;
                    if (mExternal.enableResetSubcode != cbResetSubcode.Checked)
                    {
                        valueChanged = true;
                    }
                    mExternal.enableResetSubcode = cbResetSubcode.Checked;
                    break;
                case "cb_baudrate":
                    ComboBox cbBaud = (ComboBox)tempControl;

                    if (mExternal.baudrate != Convert.ToInt32(cbBaud.Text))
                    {
                        valueChanged = true;
                    }
                    // The baud rate is parsed from the combo text, so a non-numeric entry makes
                    // Convert.ToInt32 throw.
                    mExternal.baudrate = Convert.ToInt32(cbBaud.Text);
                    break;
                default:
                    break;
            }
            if (valueChanged)
                UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// External visible columns are offset by the internal column count so that they match
        /// positions in the combined grid.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> VisibleColumnList = new List<int>();
            int indexOffset = 0;
            mInternal.GetVisibleColumns(VisibleColumnList, indexOffset);
            indexOffset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(VisibleColumnList, indexOffset);
            return VisibleColumnList;
        }

        /// <summary>
        /// Returns the conversions column only when ConversionsEnabled is true, otherwise an empty
        /// list; the column is created hidden with a text box cell template.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> array = new List<DataGridViewColumn>();
            DataGridViewCell cellType = new DataGridViewTextBoxCell();
            if (!ConversionsEnabled()) return array;
            DataGridViewTextButtonColumn colModificationButton = new DataGridViewTextButtonColumn();
            colModificationButton.Name = Properties.Resources.column_conversions;
            colModificationButton.ReadOnly = false;
            colModificationButton.Width = 80;
            colModificationButton.SortMode = DataGridViewColumnSortMode.Automatic;
            colModificationButton.Visible = false;
            colModificationButton.CellTemplate = cellType;
            colModificationButton.ToolTipText = Properties.Resources.column_conversionTooltip;
            array.Add(colModificationButton);
            return array;
        }

        /// <summary>
        /// _isLow is passed on as the second argument of LoadFormOptions.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS formInternal = (frmInternalMBS)_form;
            if (_isLow)
                mInternal.LoadFormOptions(formInternal, true);
            else
                mInternal.LoadFormOptions(formInternal, false);
        }

        /// <summary>
        /// Fills the external form from mExternal and rebuilds the device tree under one root node.
        /// autoCheckNode is true while nodes are added and their check states set, and false again
        /// at the end, so it brackets the changes made by code. Each device node's Checked value
        /// decides its tri-state check.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMBUS formExternal = (frmExternalMBUS)_form;
            formExternal.InitializeDevicesArray(mExternal._mbusDevices);
            formExternal.autoCheckNode = true;
            formExternal.cb_contPolling.Checked = mExternal.continousPoll;
            formExternal.cb_readOnStart.Checked = mExternal.readOnStart;
            formExternal.cb_resetOnStart.Checked = mExternal.resetOnStart;
            formExternal.cb_resetSubcode.Checked = mExternal.enableResetSubcode;
            formExternal.nb_pollPeriod.Value = mExternal.timePolling;
            formExternal.cb_baudrate.Text = mExternal.baudrate.ToString();
            formExternal.tv_devices.Nodes.Clear();
            formExternal.tv_devices.Nodes.Add("M-Bus Devices");
            foreach (MBUSDevice device in mExternal._mbusDevices)
            {
                TreeNode tempNode = mExternal.GetDeviceTreeNode(device);
                formExternal.tv_devices.Nodes[0].Nodes.Add(tempNode);
                if (tempNode.Checked)
                {
                    formExternal.tv_devices.SetChecked(tempNode, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    formExternal.tv_devices.SetChecked(tempNode, TriStateTreeView.CheckState.Unchecked);
                }
            }
            formExternal.tv_devices.ExpandAll();
            formExternal.InitializeComms(_mComm);
            formExternal.autoCheckNode = false;
        }

        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls and hands it
        /// to the form now.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalMBUS formExternal = (frmExternalMBUS)_form;
            _mComm = commObject;
            formExternal.InitializeComms(_mComm);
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
        /// Hides the two auto-enumeration controls this project type does not use and subscribes
        /// AutoEnumRegister to the control's event.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        /// <summary>
        /// Tries the internal side first with column offset 0, and only when that returns false
        /// tries the external side with offset mInternal.columnsCount; a save is flagged when
        /// either succeeds.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoStruct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];

            bool result = mInternal.AutoEnumRegisters(autoStruct.startIndex, autoStruct.increment, cells, 0);
            if (!result)
                result = mExternal.AutoEnumRegisters(autoStruct.startIndex, autoStruct.increment, cells, mInternal.columnsCount);
            if (result)
                UpdateNeedSave(sender, e);
        }

        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                // Current row -1 y nextRow +1
                int tmpValue = Convert.ToInt32(thisRow.Cells[0].Value);
                // Swaps the IDs shown in cell 0 of the two rows and copies each into the first
                // external column so both sides show the same ID; for example, rows showing 4 and
                // 5 end with 5 and 4. Both directions perform the same swap.
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tmpValue.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tmpValue.ToString();
            }
            else
            {
                // Current row +1 y nextRow -1
                int tmpValue = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tmpValue.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tmpValue.ToString();

            }
        }

        /// <summary>
        /// Routes by column position: internal columns go to mInternal, the external range goes to
        /// mExternal with the grid index as it is, and any later column, such as conversions,
        /// allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allow = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allow = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if ((columnIndex >= mInternal.columnsCount) && (columnIndex < (mInternal.columnsCount + mExternal.columnsCount)))
            {
                allow = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return allow;
        }

        /// <summary>
        /// An object counts as enabled here when its MBUS device is enabled; the internal isEnabled
        /// flag is not consulted.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbusObjects[objectID]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only the internal side validates values; in every other case the result is true.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //Check Internal first
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version compversion = new Version(connectedDevice.appVersion);
                if (CompatibilityID == CompID.IBOX_MBS_MBUS && compversion <= new Version("1.0.2.0"))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                // An app version string that Version cannot parse lands here and is logged before
                // the check passes.
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                //Return true otherwise the download window will not appear
                return true;
            }
        }

        //Function to decide if the cell has border fon MBUS devices
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            // Returns true where the device differs between the object at cfgID and the one at
            // lastIndex, so borders separate groups of rows by device. cfgID equal to the object
            // count, one past the end, returns false, and other out-of-range indices throw, are
            // logged and also return false.
            try
            {
                if (cfgID == mExternal._mbusObjects.Count)
                    return false;
                if (mExternal._mbusObjects[cfgID].deviceIndex != mExternal._mbusObjects[lastIndex].deviceIndex)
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

        /// <summary>
        /// Row checks delegate to the matching side, with the external check also receiving whether
        /// the row is enabled.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// External columns are shifted by mInternal.columnsCount before validation so the side
        /// sees its own column numbers; with 10 internal columns, grid column 12 is checked as
        /// external column 2. Columns past both sides are accepted with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
