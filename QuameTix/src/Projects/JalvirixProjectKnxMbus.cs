/*
 * Pairs a list of KNX communication objects with a list of M-Bus meter registers, so that position
 * i in both lists forms one row of the signals grid. Grid edits, row insertion and deletion,
 * moves, Excel import and device events from the M-Bus form all change both lists at the same
 * position, and keep ConfigID equal to the list position, because later code indexes the lists by
 * ConfigID. Device add, clone, template and rebuild events also create three virtual status
 * signals for each device, then raise UpdateNeedSave and UpdateSignalsGridView. CheckProject
 * validates parameters, license limits and objects. PreXBLActions builds the enabled-object lists,
 * the conversion table and the index links from which the XBL nodes are made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MetroFramework;
using QuameTix.Protocols;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.MBUS;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Protocols.MBUS.External;
using QuameTix.Projects;
using QuameTix.Common;
using TextButton;
using SelroTor;
using System.Xml.Serialization;
using ClosedXML.Excel;
using QuameTix.Properties;
using Newtonsoft.Json;

namespace QuameTix.Projects
{
    /// <summary>
    /// Keeps no object list of its own: each grid row is the pair at one position of
    /// mInternal._knxObjects and mExternal._mbusObjects. Every method here that adds, removes,
    /// sorts or moves objects does so on both lists at the same position, so the two lists stay
    /// parallel.
    /// </summary>
    public class JalvirixProjectKnxMbus : JalvirixProject
    {
        /// <summary>
        /// Raised with an empty string as sender each time the whole grid has to be rebuilt, after
        /// KNX updates, device changes, template imports and Excel imports.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        /// <summary>
        /// Raised with the CellModificationModel from either protocol side as sender, so that one
        /// grid row can be redrawn without a full rebuild.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;
        /// <summary>
        /// Raised when a setting or object list has changed and the project has unsaved changes;
        /// the sender is either the changed control or an empty string.
        /// </summary>
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Re-raised from the M-Bus side's register auto-numbering event, with its sender and
        /// arguments passed through unchanged.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;
        /// <summary>
        /// Raised when the M-Bus form's StopUpdate event fires, always with an empty string as
        /// sender.
        /// </summary>
        public override event EventHandler StopUpdateSignalsGridView;
        /// <summary>
        /// Re-raised from the KNX side's group address auto-numbering event, with its sender and
        /// arguments unchanged.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;
        /// <summary>
        /// KNX side: holds the full and enabled KNX object lists, group addresses, associations,
        /// license limits and the KNX column layout of the grid.
        /// </summary>
        private InternalKnx mInternal;
        /// <summary>
        /// M-Bus side: holds the M-Bus object list parallel to the KNX list, the device list, the
        /// enabled lists and the polling settings.
        /// </summary>
        private ExternalMbus mExternal;
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";
        /// <summary>
        /// UpdateProjectLicense maps a license number to limits only while this is 0.
        /// </summary>
        private int licenseType;
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;


        /// <summary>
        /// Set by InitializeExternalComms and handed to the M-Bus form again each time
        /// LoadExternalConfigOptions fills it.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// Always reports the KNX/M-Bus compatibility ID, whatever the protocols given to the
        /// constructor.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                return CompId.IBOX_KNX_MBUS;
            }
        }

        /// <summary>
        /// Builds both protocol sides and points their events at the private forwarding handlers
        /// below, which re-raise this class's events. initializeForm is passed on to the base class
        /// and to both sides.
        /// </summary>
        public JalvirixProjectKnxMbus(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            // The KNX side is built with the COMMON DPT selection, and the M-Bus side gets this
            // project as its owner.
            mInternal = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mExternal = new ExternalMbus(this, initializeForm);
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            // Both sides' UpdateObjectInDataGridView events go to the same handler, which casts
            // the sender to CellModificationModel, so both sides must raise it with that type.
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;

            // Adds OEM code 0 to the base class's list of OEM codes.
            OemCodes.Add(0);
        }

        /// <summary>
        /// Forwards the KNX group address auto-numbering event unchanged.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// XML parsing and saving, and XBL node creation, are handed to the matching protocol side
        /// with no extra work here.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return (mInternal.GetXMLProtocol(node, xDoc));
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return (mExternal.GetXMLProtocol(node, xDoc));
        }

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Rebuilds the enabled lists from the full lists and builds the conversion table. It then
        /// records where each virtual status object sits, globally or on its device, and marks the
        /// KNX partners of regular M-Bus objects. Any exception is logged and turned into the
        /// resource error message with a false result; the enabled lists may then be left
        /// part-built.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // All four enabled lists start empty, so a repeated call never keeps entries from
                // an earlier run.
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                mExternal._enabledMbusObjects = new List<MbusObject>();
                mExternal._enabledDevices = new List<MbusDevice>();
                mExternal._enabledMbusErrorObjects = new List<MbusObject>();

                // Loops over the KNX count but also reads _mbusObjects[i], which relies on both
                // lists having the same length and order.
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    // A row is exported only when its KNX object is enabled and its M-Bus object's
                    // device counts as enabled. A disabled device therefore drops all its rows,
                    // even rows whose KNX objects are enabled.
                    if (mInternal._knxObjects[i].Enabled && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                    {
                        // Regular rows go to _enabledMbusObjects and virtual rows go to
                        // _enabledMbusErrorObjects. The two lists are numbered separately, while
                        // the KNX enabled list holds both kinds.
                        if (!mInternal._knxObjects[i].IsVirtual)       //Condition on a regular device
                        {
                            //Add KNX object to enabled objects
                            KnxComObject knxObject = new KnxComObject(mInternal._knxObjects[i]);
                            // Cross-links the pair. The KNX copy stores the M-Bus copy's future
                            // position, and the M-Bus copy stores the KNX copy's position.
                            // Example: if virtual objects sit at enabled KNX positions 0 to 2, the
                            // first regular row gets KNX ExternalID 0 and M-Bus ExternalID 3.
                            knxObject.ExternalID = (short)mExternal._enabledMbusObjects.Count;
                            mInternal._enabledKnxObjects.Add(knxObject);
                            //Add MBUS object to enabled objects
                            MbusObject mbusObject = new MbusObject(mExternal._mbusObjects[i]);
                            mbusObject.ExternalID = (short)(mInternal._enabledKnxObjects.Count - 1);
                            mExternal._enabledMbusObjects.Add(mbusObject);
                        }
                        else //Condition on a virtual object
                        {
                            KnxComObject knxObject = new KnxComObject(mInternal._knxObjects[i]);
                            // For a virtual row, the KNX ExternalID is a position in
                            // _enabledMbusErrorObjects; the loop below reads it back there before
                            // replacing it.
                            knxObject.ExternalID = (short)mExternal._enabledMbusErrorObjects.Count;
                            mInternal._enabledKnxObjects.Add(knxObject);
                            MbusObject mbusObject = new MbusObject(mExternal._mbusObjects[i]);
                            mbusObject.ExternalID = (short)(mInternal._enabledKnxObjects.Count - 1);
                            mExternal._enabledMbusErrorObjects.Add(mbusObject);
                        }
                    }
                }

                // The loop below searches _enabledDevices, which was emptied above, so the enabled
                // device list has to be built first.
                mExternal.CreateEnabledDevicesList();

                //Mounting Conversion Lookup Table (idx filters and operations)
                CreateConversionsTable();

                //To Add Index IDs to Virtual Objects
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    // Here ExternalID still holds the position in _enabledMbusErrorObjects that
                    // was set in the first loop, and i is the object's position in the KNX enabled
                    // list.
                    if (mInternal._enabledKnxObjects[i].IsVirtual && mInternal._enabledKnxObjects[i].ExternalID != -1)
                    {
                        KnxComObject tempKnxObject = new KnxComObject(mInternal._enabledKnxObjects[i]);
                        MbusObject mbusInfo = new MbusObject(mExternal._enabledMbusErrorObjects[tempKnxObject.ExternalID]);

                        int deviceID = mbusInfo.DeviceIndex;
                        // index is -1 when no enabled device has the object's DeviceIndex.
                        int index = mExternal._enabledDevices.FindIndex(x => x.Index == deviceID);

                        // Each virtual code stores the KNX enabled position i, either on the M-Bus
                        // side as a global index or on its device. Most codes also replace the KNX
                        // ExternalID with a value computed by JalvirixMbus.GetExternalIdx from the
                        // code and device index.
                        switch (mbusInfo.Code)
                        {
                            case MbusCode.COMM_ERR:
                                // A comm error object with no enabled device becomes the single
                                // global comm error index. Otherwise it is stored on its device.
                                // Its ExternalID keeps the error list position.
                                if (index == -1)
                                {
                                    mExternal.idxCommErr = i;
                                }
                                else
                                {
                                    // Devices, like objects throughout this class, are changed by
                                    // copying the entry, editing the copy and storing it back at
                                    // the same position.
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[index]);
                                    tempDevice.IdxCommError = i;
                                    mExternal._enabledDevices[index] = tempDevice;
                                }                                
                                break;
                            case MbusCode.FORCE_BUS_READ:
                                mExternal.idxForceBusReading = i;
                                tempKnxObject.ExternalID = (short)JalvirixMbus.GetExternalIdx(mbusInfo.Code, mbusInfo.DeviceIndex);
                                break;
                            case MbusCode.CONT_POLLING:
                                mExternal.idxContPolling = i;
                                tempKnxObject.ExternalID = (short)JalvirixMbus.GetExternalIdx(mbusInfo.Code, mbusInfo.DeviceIndex);
                                break;
                            case MbusCode.BUS_ACTIVITY:
                                mExternal.idxBusActivity = i;
                                // Bus activity keeps no external link: its ExternalID becomes -1.
                                tempKnxObject.ExternalID = -1;
                                break;
                            case MbusCode.DEV_FORCE_READ:
                                // Device force-read gets a computed ExternalID even when its
                                // device is not enabled; only storing the index on the device
                                // needs an enabled device.
                                if (index != -1)
                                {
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[index]);
                                    tempDevice.IdxForceDevReading = i;
                                    mExternal._enabledDevices[index] = tempDevice;
                                }
                                tempKnxObject.ExternalID = (short)JalvirixMbus.GetExternalIdx(mbusInfo.Code, mbusInfo.DeviceIndex);
                                break;
                            case MbusCode.DEV_STATUS:
                                // Device status changes its ExternalID only when its device is
                                // enabled; otherwise it keeps the error list position.
                                if (index != -1)
                                {
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[index]);
                                    tempDevice.IdxStatus = i;
                                    mExternal._enabledDevices[index] = tempDevice;
                                    tempKnxObject.ExternalID = (short)JalvirixMbus.GetExternalIdx(mbusInfo.Code, mbusInfo.DeviceIndex);
                                }
                                break;
                            // Any other code keeps its ExternalID and stores no index.
                            default:
                                break;
                        }                        

                        // The copy is written back even when no case changed it.
                        mInternal._enabledKnxObjects[i] = tempKnxObject;
                    }
                }

                // The sort runs after the virtual links are set. The loop below reads the sorted
                // list, but it uses only each entry's ExternalID, not its position.
                mExternal.SortMBUSArray();

                //To mount GA imports
                for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
                {
                    // For a regular M-Bus object, ExternalID is the position of its KNX partner in
                    // _enabledKnxObjects, as set in the first loop.
                    int index = mExternal._enabledMbusObjects[i].ExternalID;
                    if (index != -1)
                    {
                        KnxComObject tempObj = new KnxComObject(mInternal._enabledKnxObjects[index]);
                        // Each KNX object paired with a regular M-Bus object ends with ExternalID
                        // 65535. Virtual objects keep the values set in the loop above.
                        tempObj.ExternalID = 65535;
                        mInternal._enabledKnxObjects[index] = tempObj;
                    }
                }

                return true; 

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_preXBLActions;
                return false;
            }
        }

        /// <summary>
        /// Resets the base class's activeConversions and activeMappings, then stamps a ConversionID
        /// on every enabled KNX object and then on every enabled M-Bus object. Both passes add to
        /// the same activeConversions list, using the project-wide mFilters and mOperations.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();

            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                // 255 is the value kept when the object has neither filters nor operations;
                // otherwise the index returned by CreateConversionList is stored.
                int conversionIndex = 255;

                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    conversionIndex = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                KnxComObject o = new KnxComObject(mInternal._enabledKnxObjects[i]);
                o.ConversionID = (short)conversionIndex;
                mInternal._enabledKnxObjects[i] = o;
            }

            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int conversionIndex = 255;

                if (mExternal._enabledMbusObjects[i].FilterIDs.Count > 0 || mExternal._enabledMbusObjects[i].OperationIDs.Count > 0)
                {
                    conversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledMbusObjects[i].FilterIDs, mExternal._enabledMbusObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                MbusObject o = new MbusObject(mExternal._enabledMbusObjects[i]);
                o.ConversionID = (short)conversionIndex;
                mExternal._enabledMbusObjects[i] = o;
            }
        }

        /// <summary>
        /// Nothing is done after XBL creation; the call always succeeds with an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Parses the license number with Convert.ToInt32, which throws on non-numeric text and
        /// turns null into 0. Values 10, 20, 60 and 120 set the device limit to that number,
        /// objects and group addresses to 25 times it, and associations to twice that. Example:
        /// "60" gives 60 devices, 1500 objects and group addresses, and 3000 associations. Any
        /// other value sets -1 everywhere, which CheckLicense reads as no limit.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);

            if (licenseType == 0)
            {
                switch (license)
                {
                    case 10:
                        mInternal.maxObjects = 250; mInternal.maxGAddress = 250; mInternal.maxAssociations = 500; mExternal.maxDevices = 10; mExternal.maxObjects = 250; break;
                    case 20:
                        mInternal.maxObjects = 500; mInternal.maxGAddress = 500; mInternal.maxAssociations = 1000; mExternal.maxDevices = 20; mExternal.maxObjects = 500; break;
                    case 60:
                        mInternal.maxObjects = 1500; mInternal.maxGAddress = 1500; mInternal.maxAssociations = 3000; mExternal.maxDevices = 60; mExternal.maxObjects = 1500; break;
                    case 120:
                        mInternal.maxObjects = 3000; mInternal.maxGAddress = 3000; mInternal.maxAssociations = 6000; mExternal.maxObjects = 3000; mExternal.maxDevices = 120; break;
                    default:
                        mInternal.maxObjects = -1; mInternal.maxGAddress = -1; mInternal.maxAssociations = -1; mExternal.maxObjects = -1; mExternal.maxDevices = -1; break;
                }
            }
        }

        /// <summary>
        /// Selections 1 to 4 set the same four tiers that UpdateProjectLicense uses for 10, 20, 60
        /// and 120. Any other selection, including 0, first clears every limit to -1 and then, if a
        /// device license string is given, applies it through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 250; mInternal.maxGAddress = 250; mInternal.maxAssociations = 500; mExternal.maxDevices = 10; mExternal.maxObjects = 250;
                    break;
                case 2:
                    mInternal.maxObjects = 500; mInternal.maxGAddress = 500; mInternal.maxAssociations = 1000; mExternal.maxDevices = 20; mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 1500; mInternal.maxGAddress = 1500; mInternal.maxAssociations = 3000; mExternal.maxDevices = 60; mExternal.maxObjects = 1500;
                    break;
                case 4:
                    mInternal.maxObjects = 3000; mInternal.maxGAddress = 3000; mInternal.maxAssociations = 6000; mExternal.maxObjects = 3000; mExternal.maxDevices = 120;
                    break;
                default:
                    mInternal.maxObjects = -1; mInternal.maxGAddress = -1; mInternal.maxAssociations = -1; mExternal.maxObjects = -1; mExternal.maxDevices = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }                    
                    break;
            }
        }

        /// <summary>
        /// Counts enabled KNX objects in the full list, virtual ones included, whatever the state
        /// of their M-Bus device.
        /// </summary>
        public override int GetActiveSignals()
        {
            int tempObjects = 0;
            foreach (KnxComObject comObject in mInternal._knxObjects)
            {
                if (comObject.Enabled)
                {
                    tempObjects++;
                }
            }
            return tempObjects;
        }

        /// <summary>
        /// Returns the KNX object limit, which is -1 when no license tier applies.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Turns a license value into the text shown for it. Values other than the five listed give
        /// "-", and non-numeric text throws from Convert.ToInt32.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            int intValue = Convert.ToInt32(license);
            switch (intValue)
            {
                case 100: return "Max GA=100 / Max Associations=200";
                case 250: return "Max GA=250 / Max MBUS Meters=10";
                case 500: return "Max GA=600 / Max MBUS Meters=20";
                case 1500: return "Max GA=1200 / Max MBUS Meters=60";
                case 3000: return "Max GA=3000 /  Max MBUS Meters=120";
                default: return "-";
            }
        }

        /// <summary>
        /// Every full grid rebuild is raised with an empty string as sender, whatever the original
        /// sender was.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender must be a CellModificationModel; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel model = (CellModificationModel)sender;
            UpdateThisSignalGridView(model, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Column 0 holds the one-based ConfigID, so the value minus one indexes _knxObjects. The
        /// KNX flag columns and the M-Bus index and code columns are read-only on every row.
        /// Virtual rows also lock the DPT, device, register and the first cell after both protocol
        /// blocks.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int colIndexChanged, int rowIndex = -1)
        {
            int index = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CODE].ReadOnly = true;

            if (mInternal._knxObjects[index].IsVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REGISTER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }

            return dataGridViewRow;

        }

        /// <summary>
        /// Builds one grid row per object: the KNX cells, then the M-Bus cells, then the two
        /// conversion cells. Each row is then coloured, its visibility set and its read-only cells
        /// applied. Any exception ends the run with null rows, false, and a message made of the
        /// resource text and the exception message.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> rawRows = new List<DataGridViewRow>();

            try
            {
                // Uses the KNX objectsCount as the row count, so it must equal the length of both
                // object lists.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataGridViewRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref dataGridViewRow, i);
                    mExternal.PopulateRow(ref dataGridViewRow, i);
                    PopulateExtraParameters(ref dataGridViewRow, i);

                    Color foreColor;
                    // Rows whose M-Bus device is not enabled get the disabled text colour in every
                    // cell.
                    if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    // Background order: general rows first, then virtual rows, and the default
                    // colour only when cell 1 converts to true. Virtual status signals are created
                    // as general, so they take the general colour. A row that matches none of
                    // these keeps each cell's existing background.
                    foreach (DataGridViewCell cell in dataGridViewRow.Cells)
                    {
                        if (mInternal._knxObjects[i].IsGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._knxObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(dataGridViewRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }

                        cell.Style.ForeColor = foreColor;
                    }

                    // The row is stored before the last two calls. Both change this same row
                    // object, so the stored row gets their changes.
                    rawRows.Add(dataGridViewRow);

                    ApplyRowVisualization(dataGridViewRow, i);

                    // The position in rawRows is passed as the row index, although
                    // CheckThisRowSpecific finds the object from column 0.
                    dataGridViewRow = this.CheckThisRowSpecific(dataGridViewRow, -1, rawRows.Count - 1);
                }

            }
            catch (Exception ex)
            {
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = rawRows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Appends two cells after the protocol blocks: a text cell holding the conversion
        /// description, and a text-button cell showing "Enabled" or "-". Clicking the button opens
        /// the conversion dialog for that row's KNX and M-Bus objects.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell dataCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            textCell.Value = "";

            dataCell = new DataGridViewTextButtonCell();
            // The click handler runs later, from the grid, and finds its row again from the
            // selection instead of using i.
            dataCell.ButtonClickHandler +=
                (object o, TextButton.TextButtonEventArgs e) =>
                {
                    Control htb = (Control)o;
                    // The cast expects the button control's grandparent to be the DataGridView.
                    // The first selected cell is taken as the clicked one.
                    DataGridViewCell cell = ((DataGridView)htb.Parent.Parent).SelectedCells[0];
                    int rowIndex = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    // Looks up the grid row at the ConfigID taken from column 0, so grid position
                    // and ConfigID must match. The conversion text cell is the column just left of
                    // the button.
                    DataGridViewCell convCell = ((DataGridView)htb.Parent.Parent).Rows[rowIndex].Cells[cell.ColumnIndex - 1];
                    ConversionObject tempConversionInternal = JalvirixConversion.GetConversionObject(mInternal._knxObjects[rowIndex]);
                    ConversionObject tempConversionExternal = JalvirixConversion.GetConversionObject(mExternal._mbusObjects[rowIndex]);
                    // The dialog receives the row's current KNX and M-Bus filters and operations,
                    // plus the project-wide filter and operation lists.
                    using (frmSelectConversion fsel = new frmSelectConversion(mFilters, mOperations, tempConversionInternal, tempConversionExternal, Internal_Protocol.KNX, External_Protocol.MBUS))
                    {
                        fsel.ShowDialog();
                        // When the dialog is closed without saving, the objects, the cells and the
                        // save flag are left unchanged.
                        if (fsel.saveResults)
                        {
                            mInternal._knxObjects[rowIndex] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[rowIndex], fsel.InternalObject);
                            mExternal._mbusObjects[rowIndex] = JalvirixConversion.ReplaceConversions(mExternal._mbusObjects[rowIndex], fsel.ExternalObject);
                            // If any of the four lists is non-empty, the text cell shows the
                            // combined description and the button shows "Enabled". If all four are
                            // empty, the text is cleared and the button shows "-".
                            if (fsel.InternalObject.filterIDs.Count != 0 || fsel.InternalObject.operationIDs.Count != 0 || fsel.ExternalObject.filterIDs.Count != 0 || fsel.ExternalObject.operationIDs.Count != 0)
                            {
                                convCell.Value = JalvirixConversion.CreateStringFromConversions(fsel.InternalObject.filterIDs, fsel.InternalObject.operationIDs, fsel.ExternalObject.filterIDs, fsel.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                convCell.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave("", new EventArgs());
                        }
                    }
                    // Marked handled whether or not the dialog saved anything.
                    e.Handled = true;
                };

            // Same test as in the click handler, applied to the stored objects to set the starting
            // display.
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 || mExternal._mbusObjects[i].FilterIDs.Count != 0 || mExternal._mbusObjects[i].OperationIDs.Count != 0)
            {
                textCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._mbusObjects[i].FilterIDs, mExternal._mbusObjects[i].OperationIDs);
                dataCell.Value = "Enabled";
            }
            else
            {
                dataCell.Value = "-";
            }

            row.Cells.Add(textCell);    //We have to add the conversion text to be used when Exporting to Excel
            row.Cells.Add(dataCell);

            // Buttons on virtual rows are read-only, so their conversions cannot be changed from
            // the grid.
            if (mInternal._knxObjects[i].IsVirtual)
            {
                dataCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits a grid row into its KNX block (the first GetInternalCols().Count cells) and the
        /// M-Bus block after it, and saves each block into its side. Both are stored at the
        /// ConfigID taken from column 0 minus one, not at the grid position.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            int rowID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // A DataGridViewCell can belong to only one row, so each cell is cloned before it
                // joins the temporary row, and its value is copied onto the clone.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }

            mInternal.SaveThisRow(tempDataRow, rowID);

            tempDataRow = new DataGridViewRow();

            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }

            mExternal.SaveThisRow(tempDataRow, rowID);
        }

        /// <summary>
        /// With indexRow -1, or an empty list, a default pair is appended at the end, and a filled
        /// row is returned for it. Otherwise later objects are shifted, the new pair is placed
        /// after indexRow, and an empty row is returned, so the caller gets no cells for the
        /// inserted object.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();

            if (indexRow == -1 || mInternal._knxObjects.Count == 0)
            {
                // The defaults are the DPT "9.x" 2-byte float, the t and r flags set, enabled, and
                // priority 3. ConfigID and ExternalID equal the current count, so the new object's
                // position equals its ConfigID.
                mInternal.CreateKNXObject(
                    mInternal._knxObjects.Count,        //configID
                    mInternal._knxObjects.Count,        //externalID
                    "9.x: (2-byte, Float Value)",       //dpt
                    "",                                 //description
                    false,                              //u
                    true,                               //t
                    false,                              //ri
                    false,                              //w
                    true,                               //r
                    true,                               //enabled
                    3,                                  //priority
                    0,                                  //remarp
                    null,                               //updateGA
                    "",                                 //sendingGA
                    false,                              //isGeneral
                    false,                              //isVirtual
                    false                               //isFixed
                    );
                this.mInternal.objectsCount++;

                // Device index 255 is the same value RemoveDevice gives objects whose device was
                // removed, and the code defaults to MEASURE with register 0.
                mExternal.CreateMBUSObject(
                    mExternal._mbusObjects.Count,       //configID
                    mExternal._mbusObjects.Count,       //externalID
                    255,                                //deviceIdx
                    MbusCode.MEASURE,                   //Code
                    0,                                  //register
                    false,                              //isVirtual
                    false,                              //isGeneral
                    false                               //isFixed
                    );
                this.mExternal.objectsCount++;

                row = new DataGridViewRow();
                // Both objectsCount fields were just incremented, so each index below is the new
                // last position, even though each call uses the other side's count.
                this.mInternal.PopulateRow(ref row, mExternal.objectsCount - 1);
                this.mExternal.PopulateRow(ref row, this.mInternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // cfgID is read after IncrementIdxConfig, so it is the ConfigID of the object at
                // indexRow after that call, plus one. Example: if object 2 kept ConfigID 2, the
                // new pair gets ConfigID 3 and the sort below places it at position 3.
                int cfgID = mInternal._knxObjects[indexRow].ConfigID + 1;

                mInternal.CreateKNXObject(
                   cfgID,                     //configID
                   cfgID,                     //externalID
                   "9.x: (2-byte, Float Value)",       //dpt
                   "",                                 //description
                   false,                              //u
                   true,                               //t
                   false,                              //ri
                   false,                              //w
                   true,                               //r
                   true,                               //enabled
                   3,                                  //priority
                   0,                                  //remarp
                   null,                               //updateGA
                   "",                                 //sendingGA
                   false,                              //isGeneral
                   false,                              //isVirtual
                   false                               //isFixed
                   );
                this.mInternal.objectsCount++;

                mExternal.CreateMBUSObject(
                    cfgID,                              //configID
                    cfgID,                              //externalID
                    255,                                //deviceIdx
                    MbusCode.MEASURE,                   //Code
                    0,                                  //register
                    false,                              //isVirtual
                    false,                              //isGeneral
                    false                               //isFixed
                    );
                this.mExternal.objectsCount++;

                // Sorting both lists by ConfigID moves the new pair from the end to its place,
                // keeping position equal to ConfigID.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();

                row = new DataGridViewRow();
            }

            return row;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow with consecutive ConfigIDs; indexRow -1 does
        /// nothing. Example: if the object at indexRow has ConfigID 2 after shifting and count is
        /// 3, ConfigIDs 3, 4 and 5 are created, and both lists are re-sorted.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int initCfgID = mInternal._knxObjects[indexRow].ConfigID + 1;
                for (int cfgID = initCfgID; cfgID < initCfgID + count; cfgID++)
                {
                    mInternal.CreateKNXObject(
                        cfgID,                              //configID
                        cfgID,                              //externalID
                        "9.x: (2-byte, Float Value)",       //dpt
                        "",                                 //description
                        false,                              //u
                        true,                               //t
                        false,                              //ri
                        false,                              //w
                        true,                               //r
                        true,                               //enabled
                        3,                                  //priority
                        0,                                  //remarp
                        null,                               //updateGA
                        "",                                 //sendingGA
                        false,                              //isGeneral
                        false,                              //isVirtual
                        false                               //isFixed
                        );
                    this.mInternal.objectsCount++;

                    mExternal.CreateMBUSObject(
                        cfgID,                              //configID
                        cfgID,                              //externalID
                        255,                                //deviceIdx
                        MbusCode.MEASURE,                   //Code
                        0,                                  //register
                        false,                              //isVirtual
                        false,                              //isGeneral
                        false                               //isFixed
                        );
                    this.mExternal.objectsCount++;
                }

                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at one position, then renumbers ConfigID and ExternalID on both sides
        /// to each object's new position. Example: deleting position 1 of four objects turns
        /// ConfigIDs 2 and 3 into 1 and 2. Callers that delete several objects go in descending
        /// ConfigID order, so earlier deletions never shift targets they still have to reach.
        /// </summary>
        public override void DeleteObject(int index)
        {
            this.mInternal._knxObjects.RemoveAt(index);
            this.mExternal._mbusObjects.RemoveAt(index);

            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject tempObj = new KnxComObject(mInternal._knxObjects[i]);
                tempObj.ConfigID = (short)i;
                tempObj.ExternalID = (short)i;
                this.mInternal._knxObjects[i] = tempObj;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MbusObject tempObj = new MbusObject(mExternal._mbusObjects[i]);
                tempObj.ConfigID = (short)i;
                tempObj.ExternalID = (short)i;
                this.mExternal._mbusObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Only fixed objects refuse removal; the flag is read from the KNX object.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._knxObjects[index].IsFixed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The virtual flag is read from the KNX object, which Excel import copies from its M-Bus
        /// partner.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual)
            {
                return true;
            }

            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].IsGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rows whose M-Bus device is not enabled get the disabled colour, and all other rows get
        /// plain black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// Every move shifts the row by exactly one place, so 1 is always returned.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            this.MoveRowByOne(index, move);
            return 1;
        }

        /// <summary>
        /// Both sides are moved with the same index and direction so that the lists stay parallel.
        /// </summary>
        private void MoveRowByOne(int index, SignalsMove move)
        {
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);

        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure: at least one enabled object,
        /// KNX parameters, M-Bus parameters, license limits, then each object. A missing signal
        /// gives no message text. Success depends only on firstError being -1 after CheckObjects.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            //FIRST; check General and Basic Configuration        
            errorMessage = "";

            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if (!mInternal.CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }

            if (!CheckMBUSParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBUS parameters";
                return false;
            }

            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            //THIRD; check signal items
            errorMessage = this.CheckObjects(ref  firstError);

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
        /// Always returns true, so the M-Bus parameter branch of CheckProject never fails.
        /// </summary>
        private bool CheckMBUSParams()
        {
            return true;
        }

        /// <summary>
        /// Removes filter and operation references whose ConversionIndex points past the end of
        /// mFilters or mOperations, on both sides. Example: with 3 filters, references to 0, 2 and
        /// 5 keep 0 and 2. Each list is walked backwards, so RemoveAt never shifts an entry that
        /// has not been checked yet.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject tempObj = new KnxComObject(mInternal._knxObjects[i]);
                for (int j = tempObj.FilterIDs.Count; j > 0; j--)
                {
                    if (tempObj.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObj.FilterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = tempObj.OperationIDs.Count; j > 0; j--)
                {
                    if (tempObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObj.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._knxObjects[i] = tempObj;
            }


            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MbusObject tempObj = new MbusObject(mExternal._mbusObjects[i]);
                for (int j = tempObj.FilterIDs.Count; j > 0; j--)
                {
                    if (tempObj.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObj.FilterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = tempObj.OperationIDs.Count; j > 0; j--)
                {
                    if (tempObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObj.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._mbusObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Takes the KNX form from the base class, hooks its setting changes to UpdateInfoInternal,
        /// and makes it a docked child control rather than a top-level window.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX _internal = (frmInternalKNX)GetInternalForm();

            _internal.UpdateInfo += UpdateInfoInternal;
            _internal.TopLevel = false;
            _internal.AutoScroll = true;
            _internal.Dock = DockStyle.Fill;

            return _internal;
        }

        /// <summary>
        /// Hooks every device, template, timeout and setting event of the M-Bus form to the
        /// handlers below, then embeds the form as a docked child control.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMbus _external = (frmExternalMbus)GetExternalForm();

            _external.UpdateInfo += UpdateInfoExternal;
            _external.ModifyDevice += ModifyDevice;
            _external.RemoveDevice += RemoveDevice;
            _external.AddDevice += AddDevice;
            _external.CloneDevice += CloneDevice;
            _external.InitializeDevices += InitializeDevices;
            _external.StopUpdate += StopUpdate;
            _external.ManageTimeouts += ManageTimeouts;
            _external.CreateTemplate += CreateTemplate;
            _external.AddTemplate += AddTemplate;

            _external.TopLevel = false;
            _external.AutoScroll = true;
            _external.Dock = DockStyle.Fill;

            return _external;
        }

        /// <summary>
        /// Checks each enabled KNX object and then each M-Bus object whose KNX partner is enabled,
        /// and returns the first result other than "0"; "0" means all passed. The M-Bus filter
        /// indexes _knxObjects by ConfigID, so it relies on ConfigID equalling the list position.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<KnxComObject> enabledObjects = mInternal._knxObjects.Where(x => x.Enabled).ToList();
            List<MbusObject> enabledMbusObjects = mExternal._mbusObjects.Where(x => mInternal._knxObjects[x.ConfigID].Enabled).ToList();
            string result;

            for (int i = 0; i < enabledObjects.Count; i++)
            {
                result = mInternal.CheckProjectObjects(enabledObjects[i], ref firstError);
                if (result != "0")
                {
                    return result;
                }
            }
            
            for (int i = 0; i < enabledMbusObjects.Count; i++)
            {
                result = mExternal.CheckProjectObjects(enabledMbusObjects[i], ref firstError);
                if (result != "0")
                {
                    return result;
                }
            }
            return "0";
        }

        /// <summary>
        /// Builds temporary enabled lists from every enabled KNX object, whatever its device, and
        /// compares group addresses, associations, objects and devices with the license limits; a
        /// limit of -1 skips its check. At the end the M-Bus enabled lists are cleared, while the
        /// KNX enabled list and the mounted group addresses and associations remain. Example: with
        /// the 10-device tier, 251 enabled objects give error_maxObjects followed by 250.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledMbusObjects = new List<MbusObject>();
            mExternal._enabledDevices = new List<MbusDevice>();

            for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled)
                {
                    KnxComObject obj = new KnxComObject(mInternal._knxObjects[i]);
                    // Here ExternalID is the object's position in the enabled list; PreXBLActions
                    // later rebuilds these lists with its own numbering.
                    obj.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(obj);
                    mExternal._enabledMbusObjects.Add(mExternal._mbusObjects[i]);
                }
            }

            // Group addresses are mounted only after the enabled KNX list is built, and the count
            // of _groupAddresses is then compared with the limit.
            mInternal.MountGroupAddressesObject();


            if (mInternal.maxGAddress != -1)
            {
                if (mInternal._groupAddresses.Count > mInternal.maxGAddress)
                {
                    errorMessage = Resources.error_maxGA + mInternal.maxGAddress.ToString();
                    return false;
                }
            }

            // Associations are mounted only after the group address check has passed.
            mInternal.MountAssociationsObject();

            if (mInternal.maxAssociations != -1)
            {
                if (mInternal._associations.Count > mInternal.maxAssociations)
                {
                    errorMessage = Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                    return false;
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                // Matches objects to devices by list position i, which assumes that a device's
                // position equals the DeviceIndex stored in its objects. A device counts only when
                // at least one enabled object uses it and the device itself is enabled.
                if (mExternal._enabledMbusObjects.FindIndex(x => x.DeviceIndex == i) != -1 && mExternal._mbusDevices[i].Enabled)
                {
                    mExternal._enabledDevices.Add(mExternal._mbusDevices[i]);
                }
            }

            if (mInternal.maxObjects != -1)
            {
                // Both object counts are checked only when the KNX limit is set. The license code
                // always sets the KNX and M-Bus limits together, but the message shows only the
                // KNX limit.
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects || mExternal._enabledMbusObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }

            if (mExternal.maxDevices != -1)
            {
                if (mExternal._enabledDevices.Count > mExternal.maxDevices)
                {
                    errorMessage = Resources.error_mbus_maxDevices + mExternal.maxDevices.ToString();
                    return false;
                }
            }

            mExternal._enabledMbusObjects.Clear();
            mExternal._enabledDevices.Clear();
            mExternal._enabledDevices.Clear();
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Strips up to two trailing line-break characters, so a "\r\n" ending is removed
        /// completely. A line starting with "0" goes to the KNX parser and every other line goes to
        /// the M-Bus parser. Any exception, including one from a null line, is logged and leaves id
        /// and value at -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }

            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 builds a KNX update line, and every other column builds an M-Bus line. Failures
        /// are logged and give an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, id, rowIndex);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, id);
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
        /// Column 1 asks the KNX side and every other column asks the M-Bus side. Failures are
        /// logged and give an empty string.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {

            try
            {
                string line;
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    line = mExternal.CreateExternalAskValueLine(objConfigID);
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
        /// Returns the KNX line first and the M-Bus line second. If either one throws, both entries
        /// come back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                String[] value = {
                    mInternal.CreateInternalAskValueLine(objConfigID),
                    mExternal.CreateExternalAskValueLine(objConfigID)
                };

                return value;
            }
            catch (Exception ex)
            {
                String[] value = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return value;
            }
        }

        /// <summary>
        /// With addSignals set, the imported rows are appended; otherwise both lists are cleared
        /// and replaced. A copy of both lists is taken first, so any exception restores the project
        /// as it was, shows a message with the failing row, and leaves the counts matching the
        /// restored lists.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            this.mInternal._knxObjectsForRestore = new List<KnxComObject>();
            // ToList makes a new list, so clearing or adding to _knxObjects below leaves this
            // restore copy unchanged.
            this.mInternal._knxObjectsForRestore = this.mInternal._knxObjects.ToList();

            this.mExternal._mbusObjectsForRestore = new List<MbusObject>();
            this.mExternal._mbusObjectsForRestore = this.mExternal._mbusObjects.ToList();

            // -1 means the failure came before any row was read. Append mode records the row as
            // zero-based and replace mode as one-based, and the error message shows that number.
            int lastIteration = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        lastIteration = i;
                        bool includeVirtual = false;
                        // A null cell in the code or device column throws here, which sends the
                        // import to the restore path.
                        string mbusCode = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_CODE].Value.ToString();
                        string deviceName = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_DEVICE].Value.ToString();
                        // The net effect: includeVirtual is true when the code starts with "0" and
                        // the device is not "-", or when the code starts with "4" or "5". Example:
                        // "0…" with device "-" gives false, "0…" with a named device gives true,
                        // and "1…" gives false.
                        if (!mbusCode.StartsWith("0") || deviceName != "-")
                        {
                            if (!mbusCode.StartsWith("1") && !mbusCode.StartsWith("2") && !mbusCode.StartsWith("3"))
                            {
                                if (mbusCode.StartsWith("0") && deviceName != "-" || mbusCode.StartsWith("4") || mbusCode.StartsWith("5"))
                                {
                                    includeVirtual = true;
                                }
                            }
                        }

                        // New objects get the current objectsCount as their ConfigID base, so
                        // appended rows continue the numbering after the existing objects.
                        KnxComObject knxObject = new KnxComObject(this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, includeVirtual));
                        MbusObject mbusObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, false, false);

                        // The KNX object takes its general, virtual and fixed flags from its M-Bus
                        // partner, so both halves of the row agree.
                        knxObject.IsGeneral = mbusObject.IsGeneral;
                        knxObject.IsVirtual = mbusObject.IsVirtual;
                        knxObject.IsFixed = mbusObject.IsFixed;

                        this.mInternal._knxObjects.Add(knxObject);
                        this.mInternal.objectsCount++;

                        this.mExternal._mbusObjects.Add(mbusObject);
                        this.mExternal.objectsCount++;
                    }
                }
                else
                {
                    this.mInternal._knxObjects.Clear();
                    this.mExternal._mbusObjects.Clear();

                    this.mInternal.objectsCount = 0;
                    this.mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        lastIteration = i + 1;
                        bool includeVirtual = false;
                        string mbusCode = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_CODE].Value.ToString();
                        string deviceName = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_DEVICE].Value.ToString();
                        if (!mbusCode.StartsWith("0") || deviceName != "-")
                        {
                            if (!mbusCode.StartsWith("1") && !mbusCode.StartsWith("2") && !mbusCode.StartsWith("3"))
                            {
                                if (mbusCode.StartsWith("0") && deviceName != "-" || mbusCode.StartsWith("4") || mbusCode.StartsWith("5"))
                                {
                                    includeVirtual = true;
                                }
                            }
                        }

                        KnxComObject knxObject = new KnxComObject(this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, includeVirtual));
                        MbusObject mbusObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, false, false);

                        knxObject.IsGeneral = mbusObject.IsGeneral;
                        knxObject.IsVirtual = mbusObject.IsVirtual;
                        knxObject.IsFixed = mbusObject.IsFixed;

                        this.mInternal._knxObjects.Add(knxObject);
                        this.mInternal.objectsCount++;

                        this.mExternal._mbusObjects.Add(mbusObject);
                        this.mExternal.objectsCount++;
                    }
                }

                // The counts are reset to the list lengths before the grid is rebuilt, and the
                // restore copies are dropped only after the rebuild succeeds.
                this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
                this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;
                UpdateSignalsGridView("", new EventArgs());
                this.mInternal._knxObjectsForRestore.Clear();
                this.mExternal._mbusObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (lastIteration == -1)
                {
                    // The first open form is used as the owner of the message box.
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + lastIteration.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                this.mInternal._knxObjects = this.mInternal._knxObjectsForRestore.ToList();
                this.mExternal._mbusObjects = this.mExternal._mbusObjectsForRestore.ToList();

                this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
                this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;

                this.mInternal._knxObjectsForRestore.Clear();
                this.mExternal._mbusObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates a row read from Excel in three steps: the KNX block, then, unless that gave
        /// ERROR, the M-Bus block, then the conversion cells. Results are compared by enum value,
        /// and the M-Bus result is returned if it is larger than the KNX result. Otherwise the
        /// conversion result is returned only if it exceeds the M-Bus result, and in that case it
        /// carries the KNX error message.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rowv = RowValidation.OK;
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each cell is cloned, because a cell can belong to only one row, and the clones
                // are made editable before validation.
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                dataGridViewRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            int indexChanged;
            rowv = mInternal.CheckThisExcelRow(dataGridViewRow, out errorMessage, out indexChanged);

            if (rowv != RowValidation.ERROR)
            {
                dataGridViewRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    dataGridViewRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                string externalErrorMessage;
                RowValidation rowv2 = mExternal.CheckThisExcelRow(dataGridViewRow, out externalErrorMessage);
                if (rowv2 > rowv)
                {
                    errorMessage = externalErrorMessage;
                    return rowv2;
                }

                RowValidation rowv3 = CheckConversionRowIntegrity(row);
                if (rowv3 > rowv2)
                {
                    return rowv3;
                }
            }

            return rowv;
        }

        /// <summary>
        /// Stores the KNX physical address or the extended-address option from the control that
        /// changed, chosen by control name. The value is always stored, but UpdateNeedSave is
        /// raised only when it differs from the old one. Other control names are ignored.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control htb = (Control)sender;
            bool neesSaved = false;

            switch (htb.Name)
            {
                case "tb_physicalAddress":
                    int phyAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(htb.Text);
                    if (mInternal.physicalAddress != phyAddress)
                    {
                        neesSaved = true;
                    }
                    mInternal.physicalAddress = phyAddress;
                    break;
                case "cb_useExtAddresses":
                    CheckBox chb = (CheckBox)htb;
                    if (mInternal.useExtendedAddresses != chb.Checked)
                    {
                        neesSaved = true;
                    }
                    mInternal.useExtendedAddresses = chb.Checked;
                    break;
                default:
                    break;
            }

            if (neesSaved)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// The sender is the edited device and Args[0] says whether to mark the project dirty and
        /// rebuild the grid. The device replaces the entry at its own Index, so Index must equal
        /// its list position.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MbusDevice dev = new MbusDevice((MbusDevice)sender);
            bool updateData = (bool)((MyEventArgs)e).Args[0];

            this.mExternal._mbusDevices[dev.Index] = dev;
            if (updateData)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Appends a copy of the device and then adds its three virtual status signals at the end
        /// of both object lists.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            bool updateData = (bool)((MyEventArgs)e).Args[0];

            MbusDevice dev = new MbusDevice((MbusDevice)sender);
            this.mExternal._mbusDevices.Add(dev);
            int idxCreated = dev.Index;

            CreateVirtualErrorSignals(idxCreated);

            if (updateData)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// The sender is the new device, Args[0] the refresh flag, and Args[1] the device being
        /// cloned. The new device and its status signals are appended, and then every non-virtual
        /// object of the source device is copied onto the new device at the end of both lists.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MbusDevice mainDevice = new MbusDevice((MbusDevice)sender);
            MyEventArgs args = (MyEventArgs)e;
            bool updateData = (bool)args.Args[0];
            MbusDevice clonedDevice = new MbusDevice((MbusDevice)args.Args[1]);


            this.mExternal._mbusDevices.Add(mainDevice);
            int idxCreated = mainDevice.Index;

            CreateVirtualErrorSignals(idxCreated);

            // ToList takes a snapshot before the loop, because the loop appends to _mbusObjects,
            // and enumerating a list while adding to it throws InvalidOperationException.
            foreach (MbusObject oldMbusObj in mExternal._mbusObjects.Where(x => x.DeviceIndex == clonedDevice.Index && !x.IsVirtual).ToList())
            {
                // The source KNX partner is found by the M-Bus object's ConfigID, which must equal
                // its position.
                KnxComObject oldKnxObj = new KnxComObject(mInternal._knxObjects[oldMbusObj.ConfigID]);
                // The next free position becomes both the ConfigID and the ExternalID, so the
                // appended pair keeps position equal to ConfigID.
                int cfgID = mInternal._knxObjects.Count;

                mInternal.CreateKNXObject(
                    cfgID,                                  //configID
                    cfgID,                                  //externalID
                    JalvirixKnx.ConvertDPTValueToString(oldKnxObj.Dpt),      //dpt
                    oldKnxObj.Description,                  //description
                    oldKnxObj.U,                            //u
                    oldKnxObj.T,                            //t
                    oldKnxObj.Ri,                           //ri
                    oldKnxObj.W,                            //w
                    oldKnxObj.R,                            //r
                    oldKnxObj.Enabled,                      //enabled
                    oldKnxObj.Priority,                     //priority
                    oldKnxObj.UpdateGA,                     //RemaRp
                    oldKnxObj.SendingGA.AddressString,      //updateGA
                    "",                                     //sendingGA
                    false,                                  //isGeneral
                    false,                                  //isVirtual
                    false                                   //isFixed
                    );
                this.mInternal.objectsCount++;

                KnxComObject newKnxObj = new KnxComObject(mInternal._knxObjects[mInternal._knxObjects.Count - 1]);
                // CreateKNXObject has no conversion parameters, so the source's filters and
                // operations are set on the created object afterwards.
                newKnxObj.FilterIDs = oldKnxObj.FilterIDs;
                newKnxObj.OperationIDs = oldKnxObj.OperationIDs;
                mInternal._knxObjects[mInternal._knxObjects.Count - 1] = newKnxObj;

                mExternal.CreateMBUSObject(
                    cfgID,                                  //configID
                    cfgID,                                  //externalID
                    idxCreated,                             //deviceIdx
                    oldMbusObj.Code,                        //Code
                    oldMbusObj.Register,                    //register
                    false,                                  //isVirtual
                    false,                                  //isGeneral
                    false                                   //isFixed
                    );

                MbusObject newMbusObj = new MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                newMbusObj.FilterIDs = oldMbusObj.FilterIDs;
                newMbusObj.OperationIDs = oldMbusObj.OperationIDs;
                mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = newMbusObj;

                this.mExternal.objectsCount++;
            }

            if (updateData)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// The sender is the template and Args[0] the device it is applied to. The device and its
        /// three status signals are appended, the template's conversions are merged into the
        /// project, and then each template row whose KNX object is enabled, or every row when
        /// ImportDisabled is set, becomes an enabled MEASURE pair on the new device.
        /// </summary>
        public override void AddTemplate(object sender, EventArgs e)
        {
            MbusTemplate template = (MbusTemplate)sender;
            MbusDevice dev = new MbusDevice((MbusDevice)((MyEventArgs)e).Args[0]);
            this.mExternal._mbusDevices.Add(dev);

            int idxCreated = dev.Index;
            CreateVirtualErrorSignals(idxCreated);

            List<MbusObject> tempMBUSObjects = template.MBUSObjects();
            List<KnxComObject> tempKNXObjects = template.KNXObjects;

            // Has to run before the loop, so that the filter and operation indexes copied from the
            // template objects point into mFilters and mOperations.
            AddTemplateConversionsToProject(template, tempMBUSObjects, tempKNXObjects);

            // The loop runs over the M-Bus template list but also indexes the KNX template list,
            // so that list needs at least as many entries.
            for (int i = 0; i < tempMBUSObjects.Count; i++)
            {
                int objectCfgID = mInternal._knxObjects.Count;
                if (tempKNXObjects[i].Enabled || template.ImportDisabled) {
                    mInternal.CreateKNXObject(
                        objectCfgID,                                //configID
                        objectCfgID,                                //externalID
                        JalvirixKnx.ConvertDPTValueToString(tempKNXObjects[i].Dpt),          //dpt
                        tempKNXObjects[i].Description,              //description
                        tempKNXObjects[i].U,                        //u
                        tempKNXObjects[i].T,                        //t
                        tempKNXObjects[i].Ri,                       //ri
                        tempKNXObjects[i].W,                        //w
                        tempKNXObjects[i].R,                        //r
                        true,                                       //enabled
                        tempKNXObjects[i].Priority,                 //priority
                        tempKNXObjects[i].UpdateGA,                 //remarp
                        tempKNXObjects[i].SendingGA.AddressString,  //updateGA
                        "",                                         //sendingGA
                        false,                                      //isGeneral
                        false,                                      //isVirtual
                        false                                       //isFixed
                        );

                    KnxComObject KNXTemp = new KnxComObject(mInternal._knxObjects[mInternal._knxObjects.Count - 1]);
                    KNXTemp.FilterIDs = tempKNXObjects[i].FilterIDs;
                    KNXTemp.OperationIDs = tempKNXObjects[i].OperationIDs;
                    mInternal._knxObjects[mInternal._knxObjects.Count - 1] = KNXTemp;

                    this.mInternal.objectsCount++;

                    mExternal.CreateMBUSObject(
                        objectCfgID,                                //configID
                        objectCfgID,                                //externalID
                        idxCreated,                                 //deviceIdx
                        MbusCode.MEASURE,                           //Code
                        tempMBUSObjects[i].Register,                //register
                        false,                                      //isVirtual
                        false,                                      //isGeneral
                        false                                       //isFixed
                        );

                    MbusObject MBUSTemp = new MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                    MBUSTemp.FilterIDs = tempMBUSObjects[i].FilterIDs;
                    MBUSTemp.OperationIDs = tempMBUSObjects[i].OperationIDs;
                    mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = MBUSTemp;

                    this.mExternal.objectsCount++;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Appends three virtual, general pairs for one device, each at the current end of both
        /// lists: comm error (COMM_ERR), force reading (DEV_FORCE_READ, which also has the u and w
        /// flags) and status (DEV_STATUS). PreXBLActions finds them again by these codes. Example:
        /// with 10 objects, device 2 gets ConfigIDs 10, 11 and 12.
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            mInternal.CreateKNXObject(
                mInternal._knxObjects.Count,                                //configID
                mInternal._knxObjects.Count,                                //externalID
                "1.005: alarm",                                      //dpt
                "Comm Error Device " + idxCreated.ToString(),      //description
                false,                                      //u
                true,                                       //t
                false,                                      //ri
                false,                                      //w
                true,                                       //r
                true,                                       //enabled
                3,                                          //priority
                0,                                          //remarp
                null,                                       //updateGA
                "",                                         //sendingGA
                true,                                       //isGeneral
                true,                                       //isVirtual
                false);

            this.mInternal.objectsCount++;

            mExternal.CreateMBUSObject(
                mExternal._mbusObjects.Count,                               //configID
                mExternal._mbusObjects.Count,                               //externalID
                idxCreated,                                                 //deviceIdx
                MbusCode.COMM_ERR,                                          //Code
                0,                                                          //register
                true,                                                       //isVirtual
                true,                                                       //isGeneral
                false                                                       //isFixed
                );
            this.mExternal.objectsCount++;

            mInternal.CreateKNXObject(
                mInternal._knxObjects.Count,                                //configID
                mInternal._knxObjects.Count,                                //externalID
                "1.010: start/stop",                                 //dpt
                "Force reading Device " + idxCreated.ToString(),   //description
                true,                                       //u
                true,                                       //t
                false,                                      //ri
                true,                                       //w
                true,                                       //r
                true,                                       //enabled
                3,                                          //priority
                0,                                          //remarp
                null,                                       //updateGA
                "",                                         //sendingGA
                true,                                       //isGeneral
                true,                                       //isVirtual
                false                                       //isFixed
                );
            this.mInternal.objectsCount++;

            mExternal.CreateMBUSObject(
                mExternal._mbusObjects.Count,                               //configID
                mExternal._mbusObjects.Count,                               //externalID
                idxCreated,                                                 //deviceIdx
                MbusCode.DEV_FORCE_READ,                                    //Code
                0,                                                          //register
                true,                                                       //isVirtual
                true,                                                       //isGeneral
                false                                                       //isFixed
                );
            this.mExternal.objectsCount++;

            mInternal.CreateKNXObject(
                mInternal._knxObjects.Count,                                //configID
                mInternal._knxObjects.Count,                                //externalID
                "5.010: counter pulses (0..255)",                    //dpt
                "Status M-BUS Device " + idxCreated.ToString(),    //description
                false,                                      //u
                true,                                       //t
                false,                                      //ri
                false,                                      //w
                true,                                       //r
                true,                                       //enabled
                3,                                          //priority
                0,                                          //remarp
                null,                                       //updateGA
                "",                                         //sendingGA
                true,                                       //isGeneral
                true,                                       //isVirtual
                false                                       //isFixed
                );
            this.mInternal.objectsCount++;

            mExternal.CreateMBUSObject(
                mExternal._mbusObjects.Count,                               //configID
                mExternal._mbusObjects.Count,                               //externalID
                idxCreated,                                                 //deviceIdx
                MbusCode.DEV_STATUS,                                        //Code
                0,                                                          //register
                true,                                                       //isVirtual
                true,                                                       //isGeneral
                false                                                       //isFixed
                );
            this.mExternal.objectsCount++;
        }

        /// <summary>
        /// Merges the template's filters and then its operations into mFilters and mOperations. An
        /// entry already found is reused at its existing index, and a new one is appended. The
        /// template's KNX and M-Bus objects are then renumbered from template index j to project
        /// index. Example: template filters A and B, with B already at 4 and six filters in the
        /// project: A is appended at 6, so 0 becomes 6 and 1 becomes 4.
        /// </summary>
        private void AddTemplateConversionsToProject(MbusTemplate template, List<MbusObject> tempMBUSObjects, List<KnxComObject> tempKNXObjects)
        {
            List<int> tempKNXInt = new List<int>();
            List<int> tempMBUSInt = new List<int>();

            for (int j = 0; j < template.Filters.Count; j++)
            {
                int index = -1;

                if (JalvirixConversion.ConversionContained(template.Filters[j], mFilters, out index))
                {
                    JalvirixKnx.UpdateConversionIdxObjects(j, index, tempKNXObjects, tempKNXInt, true);
                    JalvirixMbus.UpdateConversionIdxObjects(j, index, tempMBUSObjects, tempMBUSInt, true);
                }
                else
                {
                    mFilters.Add(template.Filters[j]);
                    index = mFilters.Count - 1;
                    JalvirixKnx.UpdateConversionIdxObjects(j, index, tempKNXObjects, tempKNXInt, true);
                    JalvirixMbus.UpdateConversionIdxObjects(j, index, tempMBUSObjects, tempMBUSInt, true);
                }
            }

            // The tracking lists are shared across all filters and cleared before the operations
            // pass; the last argument, true for filters and false for operations, selects which ID
            // lists are renumbered.
            tempKNXInt.Clear();
            tempMBUSInt.Clear();

            for (int j = 0; j < template.Operations.Count; j++)
            {
                int index = -1;

                if (JalvirixConversion.ConversionContained(template.Operations[j], mOperations, out index))
                {
                    JalvirixKnx.UpdateConversionIdxObjects(j, index, tempKNXObjects, tempKNXInt, false);
                    JalvirixMbus.UpdateConversionIdxObjects(j, index, tempMBUSObjects, tempMBUSInt, false);
                }
                else
                {
                    mOperations.Add(template.Operations[j]);
                    index = mOperations.Count - 1;
                    JalvirixKnx.UpdateConversionIdxObjects(j, index, tempKNXObjects, tempKNXInt, false);
                    JalvirixMbus.UpdateConversionIdxObjects(j, index, tempMBUSObjects, tempMBUSInt, false);
                }
            }
        }

        /// <summary>
        /// Builds a template from the device and from copies of the object, filter and operation
        /// lists, and shows a success message only when generation returns true; a false result
        /// produces no message here.
        /// </summary>
        private void CreateTemplate(object sender, EventArgs e)
        {
            MbusDevice dev = new MbusDevice((MbusDevice)sender);
            MbusTemplate mbusTemplate = new MbusTemplate();
            if (mbusTemplate.GenerateTemplate(this, dev, mInternal._knxObjects.ToList(), mExternal._mbusObjects.ToList(), mFilters.ToList(), mOperations.ToList()))
            {
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Protocols.MB.External.Resources.export_template_success, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The sender is the removed device. Its virtual objects are deleted first, from the
        /// highest ConfigID down, and then the device itself. The remaining objects' DeviceIndex
        /// values are then updated.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MbusDevice mbusDev = new MbusDevice((MbusDevice)sender);
            bool updateData = (bool)((MyEventArgs)e).Args[0];

            // ToList fixes the targets before deleting, and the descending order keeps each
            // remaining ConfigID valid while DeleteObject renumbers the positions after it.
            foreach (MbusObject mbObj in mExternal._mbusObjects.Where(o => o.IsVirtual && o.DeviceIndex == mbusDev.Index).ToList().OrderByDescending(x => x.ConfigID).ToList())
            {
                DeleteObject(mbObj.ConfigID);
            }

            this.mExternal.DeleteDevice(mbusDev);

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MbusObject mbObj = new MbusObject(mExternal._mbusObjects[i]);
                // Objects already at 255 are left alone. Those of the removed device move to 255,
                // and higher indexes drop by one. Example: removing device 1 leaves device 0's
                // objects unchanged, moves device 1's objects to 255 and device 2's objects to 1.
                if (mbObj.DeviceIndex != 255)
                {
                    if (mbObj.DeviceIndex == mbusDev.Index)
                    {
                        mbObj.DeviceIndex = 255;
                    }
                    else if (mbObj.DeviceIndex > mbusDev.Index)
                    {
                        mbObj.DeviceIndex--;
                    }
                }
                mExternal._mbusObjects[i] = mbObj;
            }

            if (updateData)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// The sender is the new device list, and Args holds the refresh flag, the new registers
        /// and an offset added to each register's meter index. The device list is replaced, virtual
        /// non-general objects are deleted, and regular objects are deleted or detached. Status
        /// signals are then created for every device position, followed by one default pair per
        /// register. The project is always marked dirty and the grid rebuilt.
        /// </summary>
        private void InitializeDevices(object sender, EventArgs e)
        {
            List<MbusDevice> devices = (List<MbusDevice>)sender;
            MyEventArgs args = ((MyEventArgs)e);
            bool updateData = (bool)args.Args[0];
            List<MbusRegister> newRegs = (List<MbusRegister>)args.Args[1];
            int idxColl = (int)args.Args[2];

            mExternal._mbusDevices = devices.ToList();

            // Only virtual objects that are not general are deleted here. The status signals made
            // by CreateVirtualErrorSignals are general, so this filter does not pick them up.
            List<MbusObject> objects = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && x.IsVirtual && !x.IsGeneral).ToList();
            // Deleting from the highest ConfigID down keeps the lower ConfigIDs still to be
            // deleted valid.
            objects = objects.OrderByDescending(x => x.ConfigID).ToList();

            foreach (MbusObject mbObj in objects)
            {
                DeleteObject(mbObj.ConfigID);
            }

            objects = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && !x.IsVirtual && !x.IsGeneral).ToList();
            objects = objects.OrderByDescending(x => x.ConfigID).ToList();

            if (updateData)
            {
                foreach (MbusObject mbObj in objects)
                {
                    DeleteObject(mbObj.ConfigID);
                }
            }
            else
            {
                // Without the refresh flag, regular objects are kept, and they lose their device
                // (DeviceIndex -1) only when the offset is 0.
                if (idxColl == 0)
                {
                    for (int i = 0; i < objects.Count; i++)
                    {
                        // Indexes _mbusObjects by ConfigID, so it relies on position equalling
                        // ConfigID.
                        MbusObject newObj = new MbusObject(mExternal._mbusObjects[objects[i].ConfigID]);
                        newObj.DeviceIndex = -1;
                        mExternal._mbusObjects[objects[i].ConfigID] = newObj;
                    }
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                // Status signals are created by list position, so device i must carry Index i to
                // match.
                CreateVirtualErrorSignals(i);
            }

            foreach (MbusRegister reg in newRegs)
            {
                int objectCfgID = mInternal._knxObjects.Count;
                mInternal.CreateKNXObject(
                    objectCfgID,                //configID
                    objectCfgID,                //externalID
                    "9.x: (2-byte, Float Value)",                                       //dpt
                    reg.description,                                 //description
                    false,                      //u
                    true,                       //t
                    false,                      //ri
                    false,                      //w
                    true,                       //r
                    true,                       //enabled
                    3,                          //priority
                    0,                          //remarp
                    null,                       //updateGA
                    "",                         //sendingGA
                    false,                      //isGeneral
                    false,                      //isVirtual
                    false                       //isFixed
                    );
                this.mInternal.objectsCount++;

                mExternal.CreateMBUSObject(
                    objectCfgID,                                        //configID
                    objectCfgID,                                        //externalID
                    reg.meterIndex + idxColl,                           //deviceIdx
                    MbusCode.MEASURE,                                   //Code
                    reg.regNum,                                         //register
                    false,                                              //isVirtual
                    false,                                              //isGeneral
                    false                                               //isFixed
                    );
                this.mExternal.objectsCount++;

            }


            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);

        }

        /// <summary>
        /// Marks the project dirty only when the timeouts form reports a change.
        /// </summary>
        private void ManageTimeouts(object sender, EventArgs e)
        {
            if (mExternal.ManageTimeoutsForm())
            {
                UpdateNeedSave("", e);
            }
        }

        /// <summary>
        /// Stores the M-Bus setting from the control that changed, chosen by control name: polling
        /// period, continuous polling, read or reset on start, reset subcode, or baud rate. The
        /// value is always stored, but UpdateNeedSave is raised only on a real change. Baud rate
        /// text that is not numeric throws from Convert.ToInt32.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control htb = (Control)sender;
            bool neesSaved = false;

            switch (htb.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown nupd = (NumericUpDown)htb;
                    if ((int)mExternal.timePolling != nupd.Value)
                    {
                        neesSaved = true;
                    }
                    mExternal.timePolling = (int)nupd.Value;
                    break;
                case "cb_contPolling":
                    CheckBox cbx = (CheckBox)htb;
                    if (mExternal.continousPoll != cbx.Checked)
                    {
                        neesSaved = true;
                    }
                    mExternal.continousPoll = cbx.Checked;
                    break;
                case "cb_readOnStart":
                    CheckBox cbxRead = (CheckBox)htb;
                    if (mExternal.readOnStart != cbxRead.Checked)
                    {
                        neesSaved = true;
                    }
                    mExternal.readOnStart = cbxRead.Checked;
                    break;
                case "cb_resetOnStart":
                    CheckBox cbxReset = (CheckBox)htb;
                    if (mExternal.resetOnStart != cbxReset.Checked)
                    {
                        neesSaved = true;
                    }
                    mExternal.resetOnStart = cbxReset.Checked;
                    break;
                case "cb_resetSubcode":
                    CheckBox cbxSubcode = (CheckBox)htb;
                    if (mExternal.enableResetSubcode != cbxSubcode.Checked)
                    {
                        neesSaved = true;
                    }
                    mExternal.enableResetSubcode = cbxSubcode.Checked;
                    break;
                case "cb_baudrate":
                    ComboBox cbxBaud = (ComboBox)htb;
                    if (mExternal.baudrate != Convert.ToInt32(cbxBaud.Text))
                    {
                        neesSaved = true;
                    }
                    mExternal.baudrate = Convert.ToInt32(cbxBaud.Text);
                    break;
                default:
                    break;
            }

            if (neesSaved)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// KNX visible columns are numbered from 0, and M-Bus ones are offset by the KNX column
        /// count, so the result holds grid column positions.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> tempList = new List<int>();

            int index = 0;
            mInternal.GetVisibleColumns(tempList, index);

            index += mInternal.columnsCount;
            mExternal.GetVisibleColumns(tempList, index);

            return tempList;
        }

        /// <summary>
        /// Conversion column headers are added only when conversions are enabled on the base
        /// project.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> tempList = new List<DataGridViewColumn>();

            if (ConversionsEnabled())
            {
                tempList.AddRange(JalvirixConversion.GetColumnHeaders());
            }

            return tempList;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX _internalForm = (frmInternalKNX)_form;

            _internalForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            _internalForm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
        }

        /// <summary>
        /// Copies the stored polling and start options and the device list into the M-Bus form, and
        /// rebuilds the device tree under one root node. Each device's tri-state check follows its
        /// node's Checked value. autoCheckNode is true while the form is filled and false again at
        /// the end.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMbus _external = (frmExternalMbus)_form;
            _external.InitializeDevicesArray(mExternal._mbusDevices);
            _external.InitializeInternalProtocol(_internalProtocol);
            _external.autoCheckNode = true;
            _external.cb_contPolling.Checked = mExternal.continousPoll;
            _external.cb_readOnStart.Checked = mExternal.readOnStart;
            _external.cb_resetOnStart.Checked = mExternal.resetOnStart;
            _external.cb_resetSubcode.Checked = mExternal.enableResetSubcode;
            _external.nb_pollPeriod.Value = (int)mExternal.timePolling;
            _external.cb_baudrate.Text = mExternal.baudrate.ToString();

            _external.tv_devices.Nodes.Clear();
            _external.tv_devices.Nodes.Add("M-Bus Devices");
            foreach (MbusDevice dev in mExternal._mbusDevices)
            {
                TreeNode tvNode = mExternal.GetDeviceTreeNode(dev);
                _external.tv_devices.Nodes[0].Nodes.Add(tvNode);

                if (tvNode.Checked)
                {
                    _external.tv_devices.SetChecked(tvNode, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    _external.tv_devices.SetChecked(tvNode, TriStateTreeView.CheckState.Unchecked);
                }
            }
            _external.tv_devices.ExpandAll();
            _external.InitializeComms(_mComm);
            _external.autoCheckNode = false;
        }

        /// <summary>
        /// Only KNX columns, the flag columns, produce a next value; any other column gives two
        /// spaces. value must be a string or null, or the cast throws.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string cncValue = "  ";
            string valS = (string)value;

            if (columnIndex < mInternal.columnsCount)
            {
                cncValue = mInternal.GetNextFlagValue(valS, columnIndex);
            }

            return cncValue;
        }

        /// <summary>
        /// The comm object is stored so that LoadExternalConfigOptions can hand the same object to
        /// the form later.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalMbus _externalForm = (frmExternalMbus)_form;
            _mComm = commObject;
            _externalForm.InitializeComms(_mComm);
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
        /// Hides cb_autoBacName and b_autoEnumBacInstance and hooks the register and group-address
        /// auto-numbering events to this project.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;

            control.AutoEnumRegister += AutoEnumRegister;
            control.AutoEnumKNX += AutoEnumKNX;
            return control;
        }

        /// <summary>
        /// The sender carries the start index and increment, and Args[0] the selected cells. The
        /// KNX column count is passed so the M-Bus side can locate its own columns. The project is
        /// marked dirty only when numbering succeeds.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct auto = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selColl = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mExternal.AutoEnumRegisters(auto.StartIndex, auto.Increment, selColl, mInternal.columnsCount))
            {
                return;
            }

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Same pattern as AutoEnumRegister for group addresses, with a start address, increment
        /// and level.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct auto = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selColl = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumGroupAddresses(auto.StartAddress, auto.Increment, auto.Level, selColl, mInternal.columnsCount))
            {
                return;
            }

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps the ConfigID text between two rows in column 0 and in the first M-Bus column,
        /// which also holds it. Example: rows showing 4 and 5 end up showing 5 and 4 in both
        /// columns.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            int objConfigID = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = nextRow.Cells[0].Value;
            thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;

            nextRow.Cells[0].Value = objConfigID.ToString();
            nextRow.Cells[mInternal.columnsCount].Value = objConfigID.ToString();
        }

        /// <summary>
        /// KNX columns ask the KNX side and M-Bus columns ask the M-Bus side; columns after both
        /// blocks always allow changing several cells at once.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allow = true;

            if (columnIndex < mInternal.columnsCount)
            {
                allow = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allow = mExternal.CheckColumnMultiselect(columnIndex);
            }

            return allow;

        }

        public override bool IsEnabledObject(int objectID)
        {
            return true;
        }

        /// <summary>
        /// On a flag column, a row whose code is not CONT_POLLING gets false at once. A
        /// CONT_POLLING row gets true at once for RI and U, while T, W and R go on to both side
        /// checks. Other columns pass through both sides, with the M-Bus side using its own column
        /// numbering.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex == mInternal.COL_U || columnIndex == mInternal.COL_T || columnIndex == mInternal.COL_RI || columnIndex == mInternal.COL_W || columnIndex == mInternal.COL_R)
            {
                if (mExternal._mbusObjects[rowIndex].Code == MbusCode.CONT_POLLING)
                {
                    if (columnIndex == mInternal.COL_RI || columnIndex == mInternal.COL_U)
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }

            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
            {
                return false;
            }
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
        }

        /// <summary>
        /// Returns the KNX side as the base InternalProtocol type.
        /// </summary>
        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version appVersion = new Version(connectedDevice.appVersion);
                Version checkVersion = new Version("1.0.1.0");
                if (appVersion < checkVersion)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Draws a border after a row when the next object's device differs from the one at
        /// lastIndex. A cfgID equal to the object count means there is no next row, and an
        /// out-of-range index is logged and gives false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._mbusObjects.Count)
                {
                    return false;
                }

                if (mExternal._mbusObjects[cfgID].DeviceIndex != mExternal._mbusObjects[lastIndex].DeviceIndex)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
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
        /// Routes the value to the side that owns the column, shifting M-Bus columns to their own
        /// numbering. Columns after both blocks are accepted with an empty message, and the
        /// validation level from either side is discarded.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rowv;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowv);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rowv);
            }

            return true;
        }

        /// <summary>
        /// Only the KNX DPT column uses custom combo box item drawing.
        /// </summary>
        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            if (columnIndex == mInternal.COL_DPT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With HideDisabledRows set, a row stays visible only while its M-Bus device counts as
        /// enabled; objCfgId indexes _mbusObjects directly.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._mbusObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
